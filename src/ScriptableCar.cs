/*
 * Defines a car asset that pairs catalogue data with the upgrade stages fitted to it and the stats
 * those stages produce. The catalogue data covers tier, ID, ratings, times, and import and
 * purchase costs. setCarStats and setUpgradesValues load the base stats and the tier's upgrade
 * tables from Resources. calculateCarStats and calculateFittedRating both read those two objects,
 * so the loads, or direct assignment of the fields, must come first. Fitted stages are stored per
 * upgrade type, with -1 meaning none. The getCarWith methods clone the asset, set stages on the
 * clone and recalculate it. TimeCombination records one set of fitted stages, which
 * fitCombinationTime applies.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TimeCombination
{
    public float requestedTime;
    public float supposedTime;
    public float realTime;
    public int fittedEngine;
    public float engineTime;
    public int fittedTurbo;
    public float turboTime;
    public int fittedIntake;
    public float intakeTime;
    public int fittedTires;
    public float tiresTime;
    public int fittedBody;
    public float bodyTime;
    public int fittedNitro;
    public float nitroTime;
    public int fittedTransmition;
    public float transmitionTime;
    public bool calculateThis;
}

[Serializable]
public class ScriptableCar : ScriptableObject
{
    [ShowOnly]
    public string CarName;
    [ShowOnly]
    public int Tier;
    [ShowOnly]
    public int ID;
    [ShowOnly]
    public int ExcelID;
    [ShowOnly]
    public float timeData;
    [ShowOnly]
    [SerializeField]
    public float timeWithoutUpgrades;
    [ShowOnly]
    [SerializeField]
    public float timeWithAllUpgrades;
    [SerializeField]
    [ShowOnly]
    public float timeWithFittedUpgrades;
    [ShowOnly]
    [SerializeField]
    public float time100;

    [ShowOnly]
    [SerializeField]
    public int maxVelocityInRace;

    [SerializeField]
    [ShowOnly]
    public int BasicRating;
    [ShowOnly]
    [SerializeField]
    public int FittedRating;

    public Color forcedColor = ColorUtilities.NullColor();
    public int ladderIndex;
    public int ladderReward;
    public ScriptableDecals.Decal[] availableDecals;
    public bool CalcTimeWithoutUpgrades = true;
    public bool CalcTimeWithAllUpgrades = true;
    public bool CalcTimeWithFittedUpgrades = true;
    public bool CalcDefinedTimes = true;
    public bool CalcTimeOfUpgrades = true;
    /// <summary>
    /// Initialised here so a newly created asset starts with an empty list instead of null.
    /// </summary>
    public List<TimeCombination> TimeCombinations = new List<TimeCombination>();

    /// <summary>
    /// Assigned by setCarStats. calculateCarStats writes BasePower back into this object, and a
    /// clone made with Instantiate still points at the same asset, so every car sharing it sees
    /// that write.
    /// </summary>
    public ScriptableBaseStats BaseStats;
    /// <summary>
    /// Assigned per Tier by setUpgradesValues. Each upgrade list in it is indexed by fitted stage
    /// number.
    /// </summary>
    public ScriptableUpgrades Upgrade_values;

    public Texture forcedDecal;

    /// <summary>
    /// The private computed stats are not serialized by Unity. calculateCarStats rebuilds them from
    /// BaseStats on every call, so they hold meaningful values only after that method has run.
    /// </summary>
    private float _upgradedPower;
    private float _upgradedGrip;
    private int _upgradedWeigth;
    private float _upgradedTransmition;
    public float _nitroBoostDuration;
    public float _nitroBoostPower;
    private int _upgradednM, _upgradedRPMmax;

    public float[] EngineTime;
    public bool[] CalculateEngine;
    public float[] TurboTime;
    public bool[] CalculateTurbo;
    public float[] IntakeTime;
    public bool[] CalculateIntake;
    public float[] TiresTime;
    public bool[] CalculateTires;
    public float[] BodyTime;
    public bool[] CalculateBody;
    public float[] NitroTime;
    public bool[] CalculateNitro;
    public float[] TransmisionTime;
    public bool[] CalculateTransmision;

    /// <summary>
    /// The setters let other code overwrite a computed stat directly. The next calculateCarStats
    /// call resets all of them from BaseStats and the fitted stages, discarding such edits.
    /// </summary>
    public float upgradedPower
    {
        get
        {
            return _upgradedPower;
        }
        set
        {
            _upgradedPower = value;
        }
    }
    public float upgradedGrip
    {
        get
        {
            return _upgradedGrip;
        }
        set
        {
            _upgradedGrip = value;
        }
    }
    public int upgradedWeigth
    {
        get
        {
            return _upgradedWeigth;
        }
        set
        {
            _upgradedWeigth = value;
        }
    }
    public float upgradedTransmition
    {
        get
        {
            return _upgradedTransmition;
        }
        set
        {
            _upgradedTransmition = value;
        }
    }

    /// <summary>
    /// These two properties wrap public fields, so the field and the property read and write the
    /// same value.
    /// </summary>
    public float nitroBoostDuration
    {
        get
        {
            return _nitroBoostDuration;
        }
        set
        {
            _nitroBoostDuration = value;
        }
    }
    public float nitroBoostPower
    {
        get
        {
            return _nitroBoostPower;
        }
        set
        {
            _nitroBoostPower = value;
        }
    }
    /// <summary>
    /// Has no setter; only calculateCarStats assigns it, and upgradedPower is computed from it
    /// together with upgradedRPMmax.
    /// </summary>
    public int upgradednM
    {
        get
        {
            return _upgradednM;
        }
    }
    public int upgradedRPMmax
    {
        get
        {
            return _upgradedRPMmax;
        }
    }

    /// <summary>
    /// Fitted stage per upgrade type, serialized so it is stored with the asset and copied by
    /// Instantiate. A value of -1 means nothing is fitted, and every check in this class treats
    /// only values above -1 as fitted.
    /// </summary>
    [SerializeField]
    int _fittedEngine = -1;
    [SerializeField]
    int _fittedTurbo = -1;
    [SerializeField]
    int _fittedIntake = -1;
    [SerializeField]
    int _fittedTires = -1;
    [SerializeField]
    int _fittedBody = -1;
    [SerializeField]
    int _fittedNitro = -1;
    [SerializeField]
    int _fittedTransmition = -1;

    /// <summary>
    /// Purchased stages use the same -1 convention. Because they are private and lack
    /// SerializeField, Unity does not store them with the asset.
    /// </summary>
    int _purchasedEngine = -1;
    int _purchasedTurbo = -1;
    int _purchasedIntake = -1;
    int _purchasedTires = -1;
    int _purchasedBody = -1;
    int _purchasedNitro = -1;
    int _purchasedTransmition = -1;

    public int ImportCost = 0;
    public int DaysToImport = 0;
    /// <summary>
    /// Range only limits the value offered in the inspector; code can still assign any int.
    /// </summary>
    [Range(0, 24)]
    public int HoursToImport = 0;
    [Range(0, 60)]
    public int MinutesToImport = 0;
    [Range(0, 60)]
    public int SecondsToImport = 0;

    public bool Purchased = false;
    public int NormalCost;
    public int PremiumCost;

    /// <summary>
    /// A type matched by no branch changes nothing.
    /// </summary>
    public void setPurchasedUpgradeStage(BaseUpgrade.TYPE upgradeType, int stage)
    {
        if (upgradeType == BaseUpgrade.TYPE.BODY)
        {
            _purchasedBody = stage;
        }
        else if (upgradeType == BaseUpgrade.TYPE.ENGINE)
        {
            _purchasedEngine = stage;
        }
        else if (upgradeType == BaseUpgrade.TYPE.INTAKE)
        {
            _purchasedIntake = stage;
        }
        else if (upgradeType == BaseUpgrade.TYPE.NITRO)
        {
            _purchasedNitro = stage;
        }
        else if (upgradeType == BaseUpgrade.TYPE.TIRES)
        {
            _purchasedTires = stage;
        }
        else if (upgradeType == BaseUpgrade.TYPE.TRANSMISION)
        {
            _purchasedTransmition = stage;
        }
        else if (upgradeType == BaseUpgrade.TYPE.TURBO)
        {
            _purchasedTurbo = stage;
        }
    }
    public void setUpgradesValues()
    {
        // Tier 2 loads "Cars/_UPGRADESVALUES/upgrades Tier 2". Resources.Load returns null when no
        // asset of that type is at the path, which leaves Upgrade_values null.
        Upgrade_values = Resources.Load<ScriptableUpgrades>("Cars/_UPGRADESVALUES/upgrades Tier " + Tier);
    }
    public void setCarStats()
    {
        // Tier 1 and ID 7 give "Cars/_STATS/t1 7". The as cast yields null when the asset is
        // missing or is not a ScriptableBaseStats.
        BaseStats = Resources.Load("Cars/_STATS/" + "t" + Tier + " " + ID) as ScriptableBaseStats;
    }
    void OnEnable()
    {
    }
    /// <summary>
    /// Sets all seven fitted stages from the combination without recalculating. Order does not
    /// matter, since each call sets an independent field. Run calculateCarStats afterwards for the
    /// stats to reflect the new stages.
    /// </summary>
    public void fitCombinationTime(TimeCombination comb)
    {
        setFittedUpgrade(BaseUpgrade.TYPE.BODY, comb.fittedBody);
        setFittedUpgrade(BaseUpgrade.TYPE.ENGINE, comb.fittedEngine);
        setFittedUpgrade(BaseUpgrade.TYPE.INTAKE, comb.fittedIntake);
        setFittedUpgrade(BaseUpgrade.TYPE.NITRO, comb.fittedNitro);
        setFittedUpgrade(BaseUpgrade.TYPE.TIRES, comb.fittedTires);
        setFittedUpgrade(BaseUpgrade.TYPE.TRANSMISION, comb.fittedTransmition);
        setFittedUpgrade(BaseUpgrade.TYPE.TURBO, comb.fittedTurbo);
    }
    public ScriptableCar getCarWithMaxUpgrades()
    {
        // Instantiate works on a copy, so this asset's fitted stages stay as they were. BaseStats
        // and Upgrade_values remain shared with the copy.
        ScriptableCar newCar = Instantiate(this) as ScriptableCar;
        // Each type is fitted at whatever getUpgradeStages returns for it from this car's upgrade
        // tables.
        newCar.setFittedUpgrade(BaseUpgrade.TYPE.BODY, Upgrade_values.getUpgradeStages(BaseUpgrade.TYPE.BODY));
        newCar.setFittedUpgrade(BaseUpgrade.TYPE.ENGINE, Upgrade_values.getUpgradeStages(BaseUpgrade.TYPE.ENGINE));
        newCar.setFittedUpgrade(BaseUpgrade.TYPE.INTAKE, Upgrade_values.getUpgradeStages(BaseUpgrade.TYPE.INTAKE));
        newCar.setFittedUpgrade(BaseUpgrade.TYPE.NITRO, Upgrade_values.getUpgradeStages(BaseUpgrade.TYPE.NITRO));
        newCar.setFittedUpgrade(BaseUpgrade.TYPE.TIRES, Upgrade_values.getUpgradeStages(BaseUpgrade.TYPE.TIRES));
        newCar.setFittedUpgrade(BaseUpgrade.TYPE.TRANSMISION, Upgrade_values.getUpgradeStages(BaseUpgrade.TYPE.TRANSMISION));
        newCar.setFittedUpgrade(BaseUpgrade.TYPE.TURBO, Upgrade_values.getUpgradeStages(BaseUpgrade.TYPE.TURBO));

        newCar.calculateCarStats();
        return newCar;
    }
    public ScriptableCar getCarWithCustomUpgrades(int bodylvl, int enginelvl, int intakelvl, int nitrolvl, int tireslvl, int transmisionlvl, int turbolvl)
    {
        // The copy starts with this car's serialized fields, including its fitted stages, and
        // every one is then replaced. Levels are stored as given, so -1 leaves a type unfitted.
        ScriptableCar newCar = Instantiate(this) as ScriptableCar;
        newCar.setFittedUpgrade(BaseUpgrade.TYPE.BODY, bodylvl);
        newCar.setFittedUpgrade(BaseUpgrade.TYPE.ENGINE, enginelvl);
        newCar.setFittedUpgrade(BaseUpgrade.TYPE.INTAKE, intakelvl);
        newCar.setFittedUpgrade(BaseUpgrade.TYPE.NITRO, nitrolvl);
        newCar.setFittedUpgrade(BaseUpgrade.TYPE.TIRES, tireslvl);
        newCar.setFittedUpgrade(BaseUpgrade.TYPE.TRANSMISION, transmisionlvl);
        newCar.setFittedUpgrade(BaseUpgrade.TYPE.TURBO, turbolvl);

        // Only the upgraded stats of the copy are recalculated. FittedRating is not recomputed, so
        // it still holds the value copied from this car.
        newCar.calculateCarStats();
        return newCar;
    }
    public ScriptableCar getCarWithOneUpgrade(BaseUpgrade.TYPE upgrade, int level)
    {
        ScriptableCar newCar = Instantiate(this) as ScriptableCar;
        // Clearing every type first makes the copy's stats reflect only the one requested upgrade,
        // whatever this car had fitted.
        newCar.setFittedUpgrade(BaseUpgrade.TYPE.BODY, -1);
        newCar.setFittedUpgrade(BaseUpgrade.TYPE.ENGINE, -1);
        newCar.setFittedUpgrade(BaseUpgrade.TYPE.INTAKE, -1);
        newCar.setFittedUpgrade(BaseUpgrade.TYPE.NITRO, -1);
        newCar.setFittedUpgrade(BaseUpgrade.TYPE.TIRES, -1);
        newCar.setFittedUpgrade(BaseUpgrade.TYPE.TRANSMISION, -1);
        newCar.setFittedUpgrade(BaseUpgrade.TYPE.TURBO, -1);
        newCar.setFittedUpgrade(upgrade, level);

        newCar.calculateCarStats();
        return newCar;
    }

    /// <summary>
    /// Returns -1 both for a type that has not been bought and for a type no branch matches.
    /// </summary>
    public int getPurchasedUpgradeStage(BaseUpgrade.TYPE upgradeType)
    {
        if (upgradeType == BaseUpgrade.TYPE.BODY)
        {
            return _purchasedBody;
        }
        else if (upgradeType == BaseUpgrade.TYPE.ENGINE)
        {
            return _purchasedEngine;
        }
        else if (upgradeType == BaseUpgrade.TYPE.INTAKE)
        {
            return _purchasedIntake;
        }
        else if (upgradeType == BaseUpgrade.TYPE.NITRO)
        {
            return _purchasedNitro;
        }
        else if (upgradeType == BaseUpgrade.TYPE.TIRES)
        {
            return _purchasedTires;
        }
        else if (upgradeType == BaseUpgrade.TYPE.TRANSMISION)
        {
            return _purchasedTransmition;
        }
        else if (upgradeType == BaseUpgrade.TYPE.TURBO)
        {
            return _purchasedTurbo;
        }

        return -1;
    }
    /// <summary>
    /// Falls back to -1 for an unmatched type, just as getPurchasedUpgradeStage does.
    /// </summary>
    public int getFittedUpgradeStage(BaseUpgrade.TYPE upgradeType)
    {
        if (upgradeType == BaseUpgrade.TYPE.BODY)
        {
            return _fittedBody;
        }
        else if (upgradeType == BaseUpgrade.TYPE.ENGINE)
        {
            return _fittedEngine;
        }
        else if (upgradeType == BaseUpgrade.TYPE.INTAKE)
        {
            return _fittedIntake;
        }
        else if (upgradeType == BaseUpgrade.TYPE.NITRO)
        {
            return _fittedNitro;
        }
        else if (upgradeType == BaseUpgrade.TYPE.TIRES)
        {
            return _fittedTires;
        }
        else if (upgradeType == BaseUpgrade.TYPE.TRANSMISION)
        {
            return _fittedTransmition;
        }
        else if (upgradeType == BaseUpgrade.TYPE.TURBO)
        {
            return _fittedTurbo;
        }

        return -1;
    }
    /// <summary>
    /// Only stores the stage. Stats and rating stay as they were until calculateCarStats or
    /// calculateFittedRating runs.
    /// </summary>
    public void setFittedUpgrade(BaseUpgrade.TYPE upgradeType, int stage)
    {
        if (upgradeType == BaseUpgrade.TYPE.BODY)
        {
            _fittedBody=stage;
        }
        else if (upgradeType == BaseUpgrade.TYPE.ENGINE)
        {
            _fittedEngine = stage;
        }
        else if (upgradeType == BaseUpgrade.TYPE.INTAKE)
        {
            _fittedIntake = stage;
        }
        else if (upgradeType == BaseUpgrade.TYPE.NITRO)
        {
            _fittedNitro = stage;
        }
        else if (upgradeType == BaseUpgrade.TYPE.TIRES)
        {
            _fittedTires = stage;
        }
        else if (upgradeType == BaseUpgrade.TYPE.TRANSMISION)
        {
            _fittedTransmition = stage;
        }
        else if (upgradeType == BaseUpgrade.TYPE.TURBO)
        {
            _fittedTurbo = stage;
        }
    }
    /// <summary>
    /// FittedRating is BasicRating plus points looked up by Tier, upgrade type and fitted stage.
    /// Only stages 0 to 4 add points, and a Tier other than 1, 2 or 3 adds none. For example, in
    /// Tier 1 an engine stage of 2 adds 10 and a nitro stage of 0 adds 6, so a BasicRating of 50
    /// becomes 66.
    /// </summary>
    public void calculateFittedRating()
    {
        int extra = 0;
        if (Tier == 1)
        {
            // Because of the && order, Upgrade_values is read only for fitted stages. With every
            // stage at -1, it may be null without this method touching it.
            if (_fittedEngine > -1 && Upgrade_values.EngineUpgrades.Count >= _fittedEngine)
            {
                if (_fittedEngine == 0)
                {
                    extra += 5;
                }
                else if (_fittedEngine == 1)
                {
                    extra += 7;
                }
                else if (_fittedEngine == 2)
                {
                    extra += 10;
                }
                else if (_fittedEngine == 3)
                {
                    extra += 12;

                }
                else if (_fittedEngine == 4)
                {
                    extra += 14;
                }
            }
            if (_fittedTurbo > -1 && Upgrade_values.TurboUpgrades.Count >= _fittedTurbo)
            {
                if (_fittedTurbo == 0)
                {
                    extra += 4;
                }
                else if (_fittedTurbo == 1)
                {
                    extra += 6;
                }
                else if (_fittedTurbo == 2)
                {
                    extra += 7;
                }
                else if (_fittedTurbo == 3)
                {
                    extra += 11;
                }
                else if (_fittedTurbo == 4)
                {
                    extra += 13;
                }
            }
            if (_fittedIntake > -1 && Upgrade_values.IntakeUpgrades.Count >= _fittedIntake)
            {
                if (_fittedIntake == 0)
                {
                    extra += 2;
                }
                else if (_fittedIntake == 1)
                {
                    extra += 5;
                }
                else if (_fittedIntake == 2)
                {
                    extra += 7;
                }
                else if (_fittedIntake == 3)
                {
                    extra += 10;
                }
                else if (_fittedIntake == 4)
                {
                    extra += 12;
                }
            }
            if (_fittedTires > -1 && Upgrade_values.TiresUpgrades.Count >= _fittedTires)
            {
                if (_fittedTires == 0)
                {
                    extra += 6;
                }
                else if (_fittedTires == 1)
                {
                    extra += 8;
                }
                else if (_fittedTires == 2)
                {
                    extra += 12;
                }
                else if (_fittedTires == 3)
                {
                    extra += 14;
                }
                else if (_fittedTires == 4)
                {
                    extra += 17;
                }
            }
            if (_fittedBody > -1 && Upgrade_values.BodyUpgrades.Count >= _fittedBody)
            {
                if (_fittedBody == 0)
                {
                    extra += 4;
                }
                else if (_fittedBody == 1)
                {
                    extra += 8;
                }
                else if (_fittedBody == 2)
                {
                    extra += 10;
                }
                else if (_fittedBody == 3)
                {
                    extra += 12;
                }
                else if (_fittedBody == 4)
                {
                    extra += 15;
                }
            }
            if (_fittedNitro > -1 && Upgrade_values.NitroUpgrades.Count >= _fittedNitro)
            {
                if (_fittedNitro == 0)
                {
                    extra += 6;
                }
                else if (_fittedNitro == 1)
                {
                    extra += 9;
                }
                else if (_fittedNitro == 2)
                {
                    extra += 14;
                }
                else if (_fittedNitro == 3)
                {
                    extra += 18;
                }
                else if (_fittedNitro == 4)
                {
                    extra += 25;
                }
            }
            if (_fittedTransmition > -1 && Upgrade_values.TransmitionUpgrades.Count >= _fittedTransmition)
            {
                if (_fittedTransmition == 0)
                {
                    extra += 1;
                }
                else if (_fittedTransmition == 1)
                {
                    extra += 4;
                }
                else if (_fittedTransmition == 2)
                {
                    extra += 5;
                }
                else if (_fittedTransmition == 3)
                {
                    extra += 7;
                }
                else if (_fittedTransmition == 4)
                {
                    extra += 10;
                }
            }
        }
        else if(Tier==2)
        {
            // The Tier 2 and Tier 3 tables give identical nitro and transmission points but differ
            // in every other type.
            if (_fittedEngine > -1 && Upgrade_values.EngineUpgrades.Count >= _fittedEngine)
            {
                if (_fittedEngine == 0)
                {
                    extra += 5;
                }
                else if (_fittedEngine == 1)
                {
                    extra += 7;
                }
                else if (_fittedEngine == 2)
                {
                    extra += 9;
                }
                else if (_fittedEngine == 3)
                {
                    extra += 11;

                }
                else if (_fittedEngine == 4)
                {
                    extra += 13;
                }
            }
            if (_fittedTurbo > -1 && Upgrade_values.TurboUpgrades.Count >= _fittedTurbo)
            {
                if (_fittedTurbo == 0)
                {
                    extra += 4;
                }
                else if (_fittedTurbo == 1)
                {
                    extra += 6;
                }
                else if (_fittedTurbo == 2)
                {
                    extra += 9;
                }
                else if (_fittedTurbo == 3)
                {
                    extra += 10;
                }
                else if (_fittedTurbo == 4)
                {
                    extra += 12;
                }
            }
            if (_fittedIntake > -1 && Upgrade_values.IntakeUpgrades.Count >= _fittedIntake)
            {
                if (_fittedIntake == 0)
                {
                    extra += 3;
                }
                else if (_fittedIntake == 1)
                {
                    extra += 5;
                }
                else if (_fittedIntake == 2)
                {
                    extra += 6;
                }
                else if (_fittedIntake == 3)
                {
                    extra += 9;
                }
                else if (_fittedIntake == 4)
                {
                    extra += 10;
                }
            }
            if (_fittedTires > -1 && Upgrade_values.TiresUpgrades.Count >= _fittedTires)
            {
                if (_fittedTires == 0)
                {
                    extra += 4;
                }
                else if (_fittedTires == 1)
                {
                    extra += 8;
                }
                else if (_fittedTires == 2)
                {
                    extra += 10;
                }
                else if (_fittedTires == 3)
                {
                    extra += 14;
                }
                else if (_fittedTires == 4)
                {
                    extra += 16;
                }
            }
            if (_fittedBody > -1 && Upgrade_values.BodyUpgrades.Count >= _fittedBody)
            {
                if (_fittedBody == 0)
                {
                    extra += 8;
                }
                else if (_fittedBody == 1)
                {
                    extra += 11;
                }
                else if (_fittedBody == 2)
                {
                    extra += 13;
                }
                else if (_fittedBody == 3)
                {
                    extra += 15;
                }
                else if (_fittedBody == 4)
                {
                    extra += 19;
                }
            }
            if (_fittedNitro > -1 && Upgrade_values.NitroUpgrades.Count >= _fittedNitro)
            {
                if (_fittedNitro == 0)
                {
                    extra += 12;
                }
                else if (_fittedNitro == 1)
                {
                    extra += 20;
                }
                else if (_fittedNitro == 2)
                {
                    extra += 22;
                }
                else if (_fittedNitro == 3)
                {
                    extra += 24;
                }
                else if (_fittedNitro == 4)
                {
                    extra += 26;
                }
            }
            if (_fittedTransmition > -1 && Upgrade_values.TransmitionUpgrades.Count >= _fittedTransmition)
            {
                if (_fittedTransmition == 0)
                {
                    extra += 2;
                }
                else if (_fittedTransmition == 1)
                {
                    extra += 3;
                }
                else if (_fittedTransmition == 2)
                {
                    extra += 5;
                }
                else if (_fittedTransmition == 3)
                {
                    extra += 7;
                }
                else if (_fittedTransmition == 4)
                {
                    extra += 9;
                }
            }
        }
        else if(Tier==3)
        {
            if (_fittedEngine > -1 && Upgrade_values.EngineUpgrades.Count >= _fittedEngine)
            {
                if (_fittedEngine == 0)
                {
                    extra += 5;
                }
                else if (_fittedEngine == 1)
                {
                    extra += 6;
                }
                else if (_fittedEngine == 2)
                {
                    extra += 8;
                }
                else if (_fittedEngine == 3)
                {
                    extra += 9;

                }
                else if (_fittedEngine == 4)
                {
                    extra += 11;
                }
            }
            if (_fittedTurbo > -1 && Upgrade_values.TurboUpgrades.Count >= _fittedTurbo)
            {
                if (_fittedTurbo == 0)
                {
                    extra += 4;
                }
                else if (_fittedTurbo == 1)
                {
                    extra += 6;
                }
                else if (_fittedTurbo == 2)
                {
                    extra += 7;
                }
                else if (_fittedTurbo == 3)
                {
                    extra += 8;
                }
                else if (_fittedTurbo == 4)
                {
                    extra += 10;
                }
            }
            if (_fittedIntake > -1 && Upgrade_values.IntakeUpgrades.Count >= _fittedIntake)
            {
                if (_fittedIntake == 0)
                {
                    extra += 3;
                }
                else if (_fittedIntake == 1)
                {
                    extra += 4;
                }
                else if (_fittedIntake == 2)
                {
                    extra += 6;
                }
                else if (_fittedIntake == 3)
                {
                    extra += 7;
                }
                else if (_fittedIntake == 4)
                {
                    extra += 9;
                }
            }
            if (_fittedTires > -1 && Upgrade_values.TiresUpgrades.Count >= _fittedTires)
            {
                if (_fittedTires == 0)
                {
                    extra += 4;
                }
                else if (_fittedTires == 1)
                {
                    extra += 7;
                }
                else if (_fittedTires == 2)
                {
                    extra += 10;
                }
                else if (_fittedTires == 3)
                {
                    extra += 13;
                }
                else if (_fittedTires == 4)
                {
                    extra += 15;
                }
            }
            if (_fittedBody > -1 && Upgrade_values.BodyUpgrades.Count >= _fittedBody)
            {
                if (_fittedBody == 0)
                {
                    extra += 6;
                }
                else if (_fittedBody == 1)
                {
                    extra += 8;
                }
                else if (_fittedBody == 2)
                {
                    extra += 9;
                }
                else if (_fittedBody == 3)
                {
                    extra += 10;
                }
                else if (_fittedBody == 4)
                {
                    extra += 12;
                }
            }
            if (_fittedNitro > -1 && Upgrade_values.NitroUpgrades.Count >= _fittedNitro)
            {
                if (_fittedNitro == 0)
                {
                    extra += 12;
                }
                else if (_fittedNitro == 1)
                {
                    extra += 20;
                }
                else if (_fittedNitro == 2)
                {
                    extra += 22;
                }
                else if (_fittedNitro == 3)
                {
                    extra += 24;
                }
                else if (_fittedNitro == 4)
                {
                    extra += 26;
                }
            }
            if (_fittedTransmition > -1 && Upgrade_values.TransmitionUpgrades.Count >= _fittedTransmition)
            {
                if (_fittedTransmition == 0)
                {
                    extra += 2;
                }
                else if (_fittedTransmition == 1)
                {
                    extra += 3;
                }
                else if (_fittedTransmition == 2)
                {
                    extra += 5;
                }
                else if (_fittedTransmition == 3)
                {
                    extra += 7;
                }
                else if (_fittedTransmition == 4)
                {
                    extra += 9;
                }
            }
        }
        // extra stays 0 when nothing is fitted, so FittedRating then equals BasicRating.
        FittedRating = BasicRating + extra;
    }
    /// <summary>
    /// Rebuilds every upgraded stat from BaseStats, adds each fitted stage's Value, then derives
    /// upgradedPower. Both BaseStats and Upgrade_values must already be assigned.
    /// </summary>
    public void calculateCarStats()
    {
        // Writes into the shared BaseStats asset, so every car using it sees the new BasePower.
        // The calculation goes through Car_Stats_Calcs with no rounding, not through
        // ScriptableBaseStats.calculatePower.
        BaseStats.BasePower = Car_Stats_Calcs.calculatePower(BaseStats.nM, BaseStats.RPMmax, Car_Stats_Calcs.calculateGearRatio(BaseStats), Tier, MathVeltenix.RoundCriteria.notRound);
        // Starting every upgraded stat from the base values on each call keeps repeated
        // recalculations from stacking upgrades.
        _upgradednM = BaseStats.nM;
        _upgradedRPMmax = BaseStats.RPMmax;
        _upgradedGrip = BaseStats.BaseGrip;
        _upgradedWeigth = BaseStats.BaseWeigth;
        _upgradedTransmition = BaseStats.BaseTransmition;
        _nitroBoostDuration = BaseStats.BaseNitrousDuration;
        _nitroBoostPower = BaseStats.BaseNitrousPower;

        //ADD
        if (_fittedEngine > -1 && Upgrade_values.EngineUpgrades.Count > _fittedEngine)  //engine
        {
            // The casts bind before the multiply. A Value of 12.7 therefore adds 12 to torque and
            // 12 times the truncated RPM modifier to max RPM. Turbo and intake follow the same
            // rule, so the gains of all three add up.
            _upgradednM += (int)Upgrade_values.EngineUpgrades[_fittedEngine].Value;
            _upgradedRPMmax += (int)Upgrade_values.EngineUpgrades[_fittedEngine].Value * (int)ConstantValues.RPM_MODIFIER_FOR_UPDATES_VALUES;
        }
        if (_fittedTurbo > -1 && Upgrade_values.TurboUpgrades.Count > _fittedTurbo) //turbo
        {
            _upgradednM += (int)Upgrade_values.TurboUpgrades[_fittedTurbo].Value;
            _upgradedRPMmax += (int)Upgrade_values.TurboUpgrades[_fittedTurbo].Value * (int)ConstantValues.RPM_MODIFIER_FOR_UPDATES_VALUES;
        }
        if (_fittedIntake > -1 && Upgrade_values.getUpgradesAmnt(BaseUpgrade.TYPE.INTAKE) >= _fittedIntake)
        {
            _upgradednM += (int)Upgrade_values.IntakeUpgrades[_fittedIntake].Value;
            _upgradedRPMmax += (int)Upgrade_values.IntakeUpgrades[_fittedIntake].Value * (int)ConstantValues.RPM_MODIFIER_FOR_UPDATES_VALUES;
        }
        if (_fittedTires > -1 && Upgrade_values.TiresUpgrades.Count > _fittedTires)
        {
            // Grip is a float, so the tire Value is added without the truncation that torque gets.
            _upgradedGrip += Upgrade_values.TiresUpgrades[_fittedTires].Value;
        }

        if (_fittedBody > -1 && Upgrade_values.BodyUpgrades.Count > _fittedBody) 
        {
            // Body and transmission subtract their Value: weight loses the truncated body Value,
            // while transmission loses the full float.
            _upgradedWeigth -= (int)Upgrade_values.BodyUpgrades[_fittedBody].Value;
        }
        if (_fittedTransmition > -1 && Upgrade_values.TransmitionUpgrades.Count > _fittedTransmition)
        {
            _upgradedTransmition -= Upgrade_values.TransmitionUpgrades[_fittedTransmition].Value;
        }
        if (_fittedNitro > -1 && Upgrade_values.NitroUpgrades.Count > _fittedNitro)
        {
            // Stages 0 and 1 lengthen the boost by their own Value. From stage 2 on, duration gets
            // stage 1's Value and power gets the fitted stage's Value. So stage 3 adds
            // NitroUpgrades[1] to duration and NitroUpgrades[3] to power. The Count check already
            // guarantees index 1 exists in that branch.
            if (_fittedNitro <= 1)
            {
                _nitroBoostDuration += Upgrade_values.NitroUpgrades[_fittedNitro].Value;

            }
            else
            {
                _nitroBoostDuration += Upgrade_values.NitroUpgrades[1].Value;
                _nitroBoostPower += Upgrade_values.NitroUpgrades[_fittedNitro].Value;
            }
        }

        // Uses the upgraded torque and max RPM but the unchanged gear ratios from BaseStats.
        // Transmission upgrades therefore alter upgradedTransmition without affecting this power.
        _upgradedPower = Car_Stats_Calcs.calculatePower(upgradednM, upgradedRPMmax, Car_Stats_Calcs.calculateGearRatio(BaseStats), Tier, MathVeltenix.RoundCriteria.notRound);
    }
}
