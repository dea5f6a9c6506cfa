/*
 * Holds a car's upgrade catalogue as seven lists of BaseUpgrade, one per upgrade type, and builds
 * them from fixed per-tier tables. fillUpgrades clears each list and refills it through
 * chargeUpgrade, which copies value, normal cost, premium cost, import minutes and import cost
 * into a new BaseUpgrade. Callers then query by BaseUpgrade.TYPE: getUpgrades hands back the list
 * itself, while getUpgradesAmnt and getUpgradeStages report its last index. The lists are public
 * fields, so their contents are serialized with the asset and stay until fillUpgrades or other
 * code changes them.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ScriptableUpgrades : ScriptableObject {
    /// <summary>
    /// Tagged with ShowOnlyAttribute, which declares no members of its own.
    /// </summary>
    [ShowOnly]
    public string Name;
    /// <summary>
    /// Each list is ordered by stage from index 0; in every table fillUpgrades writes, normal cost
    /// rises with each index.
    /// </summary>
    public List<BaseUpgrade> BodyUpgrades = new List<BaseUpgrade>();
    public List<BaseUpgrade> EngineUpgrades = new List<BaseUpgrade>();
    public List<BaseUpgrade> IntakeUpgrades = new List<BaseUpgrade>();
    public List<BaseUpgrade> NitroUpgrades = new List<BaseUpgrade>();
    public List<BaseUpgrade> TiresUpgrades = new List<BaseUpgrade>();
    public List<BaseUpgrade> TransmitionUpgrades = new List<BaseUpgrade>();
    public List<BaseUpgrade> TurboUpgrades = new List<BaseUpgrade>();

    /// <summary>
    /// Each Amount property returns Count - 1, the index of the last stage: five stages give 4, an
    /// empty list gives -1, so a loop over all stages runs from 0 to this value inclusive.
    /// </summary>
    public int EngineUpgradesAmount {
        get { return EngineUpgrades.Count-1; }
    }
    public int TurboUpgradesAmount {
        get { return TurboUpgrades.Count - 1; }
    }

    public int IntakeUpgradesAmount {
        get { return IntakeUpgrades.Count-1; }
    }

    public int TiresUpgradesAmount {
        get { return TiresUpgrades.Count - 1; }
    }
    public int BodyUpgradesAmount {
        get {return BodyUpgrades.Count - 1; }
    }

    public int NitroUpgradesAmount {
        get {return NitroUpgrades.Count - 1; }
    }

    public int TransmitionUpgradesAmount {
        get { return TransmitionUpgrades.Count - 1; }
    }

	/// <summary>
	/// Maps a type to its Amount property; for every listed type the result equals
	/// getUpgradeStages.
	/// </summary>
	public int getUpgradesAmnt(BaseUpgrade.TYPE upgradeType) {
        if (upgradeType == BaseUpgrade.TYPE.BODY) {
            return BodyUpgradesAmount;
        }
        else if (upgradeType == BaseUpgrade.TYPE.ENGINE) {
            return EngineUpgradesAmount;
        }
        else if (upgradeType == BaseUpgrade.TYPE.INTAKE) {
            return IntakeUpgradesAmount;
        }
        else if (upgradeType == BaseUpgrade.TYPE.NITRO) {
            return NitroUpgradesAmount;
        }
        else if (upgradeType == BaseUpgrade.TYPE.TIRES) {
            return TiresUpgradesAmount;
        }
        else if (upgradeType == BaseUpgrade.TYPE.TRANSMISION) {
            return TransmitionUpgradesAmount;
        }
        else if (upgradeType == BaseUpgrade.TYPE.TURBO) {
            return TurboUpgradesAmount;
        }
        // An unlisted type yields 0, which looks the same as a list holding exactly one stage.
        return 0;
    }

    /// <summary>
    /// Same Count - 1 result, read from the lists directly instead of through the Amount
    /// properties.
    /// </summary>
    public int getUpgradeStages(BaseUpgrade.TYPE upgradeType) {
        if (upgradeType == BaseUpgrade.TYPE.BODY) {
            return BodyUpgrades.Count-1;
        }
        else if (upgradeType == BaseUpgrade.TYPE.ENGINE) {
            return EngineUpgrades.Count-1;
        }
        else if (upgradeType == BaseUpgrade.TYPE.INTAKE) {
            return IntakeUpgrades.Count - 1;
        }
        else if (upgradeType == BaseUpgrade.TYPE.NITRO) {
            return NitroUpgrades.Count - 1;
        }
        else if (upgradeType == BaseUpgrade.TYPE.TIRES) {
            return TiresUpgrades.Count - 1;
        }
        else if (upgradeType == BaseUpgrade.TYPE.TRANSMISION) {
            return TransmitionUpgrades.Count - 1;
        }
        else if (upgradeType == BaseUpgrade.TYPE.TURBO) {
            return TurboUpgrades.Count - 1;
        }
        // An unlisted type yields -1, the same value an empty list gives.
        return -1;
    }

    /// <summary>
    /// Returns the field's own list, so adding or removing through the result changes this asset's
    /// catalogue.
    /// </summary>
    public List<BaseUpgrade> getUpgrades(BaseUpgrade.TYPE upgradeType) {
        if (upgradeType == BaseUpgrade.TYPE.BODY) {
            return BodyUpgrades;
        }
        else if (upgradeType == BaseUpgrade.TYPE.ENGINE) {
            return EngineUpgrades;
        }
        else if (upgradeType == BaseUpgrade.TYPE.INTAKE) {
            return IntakeUpgrades;
        }
        else if (upgradeType == BaseUpgrade.TYPE.NITRO) {
            return NitroUpgrades;
        }
        else if (upgradeType == BaseUpgrade.TYPE.TIRES) {
            return TiresUpgrades;
        }
        else if (upgradeType == BaseUpgrade.TYPE.TRANSMISION) {
            return TransmitionUpgrades;
        }
        else if (upgradeType == BaseUpgrade.TYPE.TURBO) {
            return TurboUpgrades;
        }
        // Any type not listed above gets null, so callers must check before iterating.
        return null;
    }




    /// <summary>
    /// Rebuilds all seven lists for one tier. Each list is cleared just before its tier branch, so
    /// a tier other than 1, 2 or 3 leaves every list empty and every Amount property at -1, and
    /// calling twice with the same tier still gives five stages per list, not ten.
    /// </summary>
    public void fillUpgrades(int Tier) {
        EngineUpgrades.Clear();
        // Both locals stay 0 throughout; passing them gives a stage no premium cost or no import
        // time.
        int premiumCost = 0;
        int minutesToImport = 0;
        if (Tier == 1) {
            // Arguments are type, value, normal cost, premium cost, import minutes and an optional
            // import cost; the value is stored unchanged, and its unit depends on the type.
            EngineUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.ENGINE, 4, 1570, premiumCost, minutesToImport)); /* normal 1570 */
            EngineUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.ENGINE, 5, 2381, premiumCost, minutesToImport));
            EngineUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.ENGINE, 8, 3405, premiumCost, minutesToImport));
            // In every table the fourth and fifth stages pass import minutes (2 in tier 1, 6 in
            // tier 2, 12 in tier 3) and an import cost (1, 2, 3), so chargeUpgrade flags them as
            // imported parts.
            EngineUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.ENGINE, 10, 6439, premiumCost, 2, 1));
            // Traced: this stage stores NormalCost 9207, PremiumCost 5, MinutesToImport 2,
            // ImportCost 1 and ImportedPart true.
            EngineUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.ENGINE, 12, 9207, 5, 2, 1));
        }
        else if (Tier == 2) {
            EngineUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.ENGINE, 6, 3146, premiumCost, minutesToImport));
            EngineUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.ENGINE, 8, 6414, premiumCost, minutesToImport));
            // Premium cost is set here without import time, so it does not depend on the import
            // columns; stage three of the tier 2 and 3 tables carries a premium cost in every
            // category.
            EngineUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.ENGINE, 10, 9991, 4, minutesToImport));
            EngineUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.ENGINE, 12, 21462, 5, 6, 2));
            EngineUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.ENGINE, 14, 30529, 7, 6, 2));
        } else if (Tier == 3) {
            EngineUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.ENGINE, 6, 9875, premiumCost, minutesToImport));
            EngineUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.ENGINE, 8, 19737, premiumCost, minutesToImport));
            EngineUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.ENGINE, 10, 29595, 4, minutesToImport));
            EngineUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.ENGINE, 12, 47344, 5, 12, 3));
            EngineUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.ENGINE, 14, 54175, 7, 12, 3));
        }
        // Same layout as the engine table: the list is cleared first, then five stages per tier,
        // with imports on the last two.
        TurboUpgrades.Clear();
        if (Tier == 1) {
            TurboUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.TURBO, 3, 1860, premiumCost, minutesToImport)); /* normal 1860 */
            TurboUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.TURBO, 6, 2895, premiumCost, minutesToImport));
            TurboUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.TURBO, 7, 4072, premiumCost, minutesToImport));
            TurboUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.TURBO, 9, 8211, premiumCost, 2, 1));
            TurboUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.TURBO, 11, 11210, 6, 2, 1));
        } else if (Tier == 2) {
            TurboUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.TURBO, 4, 3932, premiumCost, minutesToImport));
            TurboUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.TURBO, 7, 8017, premiumCost, minutesToImport));
            TurboUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.TURBO, 9, 12489, 5, minutesToImport));
            TurboUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.TURBO, 11, 26828, 7, 6, 2));
            TurboUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.TURBO, 13, 38160, 9, 6, 2));
        } else if (Tier == 3) {
            TurboUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.TURBO, 4, 12341, premiumCost, minutesToImport));
            TurboUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.TURBO, 8, 24667, premiumCost, minutesToImport));
            TurboUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.TURBO, 9, 36995, 5, minutesToImport));
            TurboUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.TURBO, 10, 59181, 7, 12, 3));
            TurboUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.TURBO, 13, 73968, 9, 12, 3));
        }
        IntakeUpgrades.Clear();
        if (Tier == 1) {
            IntakeUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.INTAKE, 2, 375, premiumCost, minutesToImport)); /* normal 375 */
            IntakeUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.INTAKE, 4, 500, premiumCost, minutesToImport));
            IntakeUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.INTAKE, 6, 990, premiumCost, minutesToImport));
            IntakeUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.INTAKE, 8, 2742, premiumCost, 2, 1));
            IntakeUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.INTAKE, 10, 5203, 4, 2, 1));
        } else if (Tier == 2) {
            IntakeUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.INTAKE, 3, 629, premiumCost, minutesToImport));
            IntakeUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.INTAKE, 5, 1282, premiumCost, minutesToImport));
            IntakeUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.INTAKE, 7, 2664, 1, minutesToImport));
            IntakeUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.INTAKE, 9, 9390, 2, 6, 2));
            IntakeUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.INTAKE, 11, 24423, 3, 6, 2));
        } else if (Tier == 3) {
            IntakeUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.INTAKE, 3, 1989, premiumCost, minutesToImport));
            IntakeUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.INTAKE, 5, 3961, premiumCost, minutesToImport));
            IntakeUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.INTAKE, 7, 7905, 1, minutesToImport));
            IntakeUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.INTAKE, 9, 20723, 2, 12, 3));
            IntakeUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.INTAKE, 11, 42341, 3, 12, 3));
        }
        TiresUpgrades.Clear();
        if (Tier == 1) {
            TiresUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.TIRES, 35, 1720, premiumCost, minutesToImport));
            TiresUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.TIRES, 50, 2594, premiumCost, minutesToImport));
            TiresUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.TIRES, 70, 3858, premiumCost, minutesToImport));
            TiresUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.TIRES, 85, 7723, premiumCost, 2, 1));
            TiresUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.TIRES, 100, 10104, premiumCost, 2, 1));
        } else if (Tier == 2) {
            TiresUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.TIRES, 32, 3538, premiumCost, minutesToImport));
            TiresUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.TIRES, 62, 7216, premiumCost, minutesToImport));
            TiresUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.TIRES, 82, 11240, 5, minutesToImport));
            TiresUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.TIRES, 112, 24145, 6, 6, 2));
            TiresUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.TIRES, 132, 34235, 8, 6, 2));
        } else if (Tier == 3) {
            TiresUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.TIRES, 32, 11109, premiumCost, minutesToImport));
            TiresUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.TIRES, 62, 22202, premiumCost, minutesToImport));
            TiresUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.TIRES, 82, 33294, 5, minutesToImport));
            TiresUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.TIRES, 112, 53260, 6, 12, 3));
            TiresUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.TIRES, 132, 66570, 8, 12, 3));
        }
        BodyUpgrades.Clear();
        if (Tier == 1) {
            BodyUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.BODY, 50, 1690, premiumCost, minutesToImport));
            BodyUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.BODY, 85, 2900, premiumCost, minutesToImport));
            BodyUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.BODY, 115, 4190, premiumCost, minutesToImport));
            BodyUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.BODY, 136, 7582, premiumCost, 2, 1));
            BodyUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.BODY, 170, 10203, premiumCost, 2, 1));
        } else if (Tier == 2) {
            BodyUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.BODY, 100, 3460, premiumCost, minutesToImport));
            BodyUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.BODY, 130, 7055, premiumCost, minutesToImport));
            BodyUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.BODY, 160, 10990, 4, minutesToImport));
            BodyUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.BODY, 180, 23608, 6, 6, 2));
            BodyUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.BODY, 210, 33273, 7, 6, 2));
        } else if (Tier == 3) {
            BodyUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.BODY, 100, 10863, premiumCost, minutesToImport));
            BodyUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.BODY, 130, 21708, premiumCost, minutesToImport));
            BodyUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.BODY, 160, 32558, 4, minutesToImport));
            BodyUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.BODY, 180, 52073, 6, 12, 3));
            BodyUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.BODY, 210, 61092, 7, 12, 3));
        }
        NitroUpgrades.Clear();
        if (Tier == 1) {
            // Nitro values drop below 1 from stage three in every tier; chargeUpgrade stores
            // whatever float it is given, so the code that reads Value decides what each one
            // means.
            NitroUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.NITRO, 1.5f, 1260, premiumCost, minutesToImport));
            NitroUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.NITRO, 2.5f, 2025, premiumCost, minutesToImport));
            NitroUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.NITRO, 0.1f, 3210, 3, minutesToImport));
            NitroUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.NITRO, 0.2f, 6860, 6, 2, 1));
            NitroUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.NITRO, 0.35f, 7812, 2, 2, 1));
        } else if (Tier == 2) {
            NitroUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.NITRO, 1.5f, 2359, premiumCost, minutesToImport));
            NitroUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.NITRO, 2.5f, 4811, premiumCost, minutesToImport));
            NitroUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.NITRO, 0.07f, 8326, 3, minutesToImport));
            NitroUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.NITRO, 0.1f, 36828, 8, 6, 2));
            NitroUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.NITRO, 0.15f, 48160, 10, 6, 2));
        } else if (Tier == 3) {
            NitroUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.NITRO, 1.5f, 7415, premiumCost, minutesToImport));
            NitroUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.NITRO, 2.5f, 14807, premiumCost, minutesToImport));
            NitroUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.NITRO, 0.1f, 24667, 3, minutesToImport));
            NitroUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.NITRO, 0.2f, 75304, 8, 12, 3));
            NitroUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.NITRO, 0.25f, 90015, 10, 12, 3));
        }
        // Transmission stages use the TRANSMISION type constant and go into TransmitionUpgrades,
        // the list that getUpgrades returns for that type.
        TransmitionUpgrades.Clear();
        if (Tier == 1) {
            TransmitionUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.TRANSMISION, 35, 800, premiumCost, minutesToImport));
            TransmitionUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.TRANSMISION, 70, 1080, premiumCost, minutesToImport));
            TransmitionUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.TRANSMISION, 100, 1613, premiumCost, minutesToImport));
            TransmitionUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.TRANSMISION, 130, 4097, premiumCost, 2, 1));
            TransmitionUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.TRANSMISION, 170, 7369, 2, 2, 1));
        } else if (Tier == 2) {
            TransmitionUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.TRANSMISION, 35, 1179, premiumCost, minutesToImport));
            TransmitionUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.TRANSMISION, 70, 2406, premiumCost, minutesToImport));
            TransmitionUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.TRANSMISION, 100, 4996, 1, minutesToImport));
            TransmitionUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.TRANSMISION, 130, 13414, 2, 6, 2));
            TransmitionUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.TRANSMISION, 170, 22897, 3, 6, 2));
        } else if (Tier == 3) {
            TransmitionUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.TRANSMISION, 35, 3715, premiumCost, minutesToImport));
            TransmitionUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.TRANSMISION, 70, 7412, premiumCost, minutesToImport));
            TransmitionUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.TRANSMISION, 100, 14806, 1, minutesToImport));
            TransmitionUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.TRANSMISION, 130, 29598, 2, 12, 3));
            TransmitionUpgrades.Add(chargeUpgrade(BaseUpgrade.TYPE.TRANSMISION, 170, 41387, 3, 12, 3));
        }
    }

   

    /// <summary>
    /// Copies each argument into a new BaseUpgrade; importCost defaults to 0 when the caller leaves
    /// it out, as every non-imported stage above does.
    /// </summary>
    BaseUpgrade chargeUpgrade(BaseUpgrade.TYPE type, float value, int cost, int premiumCost, int minutesToImport, int importCost = 0) {
        BaseUpgrade bup = new BaseUpgrade();
        bup.UpgradeType = type;
        bup.Value = value;
        bup.NormalCost = cost;
        bup.PremiumCost = premiumCost;
        bup.MinutesToImport = minutesToImport;
        // ImportedPart is only ever set to true here; for zero or negative minutes it keeps
        // whatever value the new BaseUpgrade starts with.
        if (minutesToImport > 0) {
            bup.ImportedPart = true;
        }
        // Import cost is stored even when minutes are 0, though every call above that passes a
        // nonzero import cost also passes nonzero minutes.
        bup.ImportCost = importCost;
        return bup;
    }
}
