/*
 * Picks the opponent car for each race mode, and for daily races a player car as well, then rates
 * how hard the matchup is. Training opponents come from pools per tier and difficulty, loaded from
 * Resources in Awake. Ladder opponents come from per-tier lists that are loaded on first use and
 * sorted by ladder index. Crew bosses are loaded by a path built from tier and progress, and daily
 * races clone one car from a higher tier's list for both sides. Each resolve method writes the
 * shared _enemyCar, and the resolve…Difficult methods compare the persisted selected car against
 * it through Matcher, so a training opponent must be resolved before its difficulty is asked for.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.Xml.Serialization;

public class MatchupManager : Singleton<MatchupManager> {

    public enum RaceType { NONE, TRAIN, LADDER, DAILY, CREW, MISSION }
    public enum TrainDifficulty { ROOKIE, ADVANCED, PRO}

    public TrainDifficulty trainDifficulty;
    public RaceType raceType;

    [SerializeField]
    List<ScriptableCar> _tier1LadderDetails;
    [SerializeField]
    List<ScriptableCar> _tier2LadderDetails;
    [SerializeField]
    List<ScriptableCar> _tier3LadderDetails;

    [SerializeField]
    ScriptableCar[] _tier1Bosses;
    [SerializeField]
    ScriptableCar[] _tier2Bosses;
    [SerializeField]
    ScriptableCar[] _tier3Bosses;

    /// <summary>
    /// Keyed by tier 1 to 3 and filled once in Awake, so a training request for any other tier
    /// throws KeyNotFoundException.
    /// </summary>
    Dictionary<int, ScriptableCar[]> easyCars = new Dictionary<int, ScriptableCar[]>();
    Dictionary<int, ScriptableCar[]> mediumCars = new Dictionary<int, ScriptableCar[]>();
    Dictionary<int, ScriptableCar[]> hardCars = new Dictionary<int, ScriptableCar[]>();

    /// <summary>
    /// On a null list this loads the tier's ladder through resolveLadderOpponent, which can also
    /// change the current enemy car as a side effect of reading the count.
    /// </summary>
    public int Tier1LadderSteps
    {
        get
        {
            if (_tier1LadderDetails == null)
            {
                resolveLadderOpponent(1);
            }
            return _tier1LadderDetails.Count;
        }
    }
    public int Tier2LadderSteps
    {
        get
        {
            if (_tier2LadderDetails == null)
            {
                resolveLadderOpponent(2);
            }
            return _tier2LadderDetails.Count;
        }
    }
    public int Tier3LadderSteps
    {
        get
        {
            if (_tier3LadderDetails == null)
            {
                resolveLadderOpponent(3);
            }
            return _tier3LadderDetails.Count;
        }
    }
   

    /// <summary>
    /// The result of the most recent resolve call of any mode; each mode overwrites the one before
    /// it.
    /// </summary>
    private ScriptableCar _enemyCar;
    /// <summary>
    /// Set only by resolveDailyCars; GetPlayerCar returns the persisted selection instead of this
    /// field.
    /// </summary>
    private ScriptableCar _playerCar;

    public ScriptableCar enemyCar
    {
        get
        {
            return _enemyCar;
        }

    }

    public ScriptableCar playerCar
    {
        get
        {
            return _playerCar;
        }
    }

    int _userCarTier = 1;
    int _mapTier = 1;
    /// <summary>
    /// The tier that resolveLadderDifficult and resolveCrewDifficult read when picking their
    /// opponent.
    /// </summary>
    public int selectedTier
    {
        get { return _mapTier;  }
        set { _mapTier = value; }
    }

    private void Awake()
    {
        easyCars.Add(1, Resources.LoadAll<ScriptableCar>("Cars/Tier1/train/0Easy/"));
        easyCars.Add(2, Resources.LoadAll<ScriptableCar>("Cars/Tier2/train/0Easy/"));
        easyCars.Add(3, Resources.LoadAll<ScriptableCar>("Cars/Tier3/train/0Easy/"));
        mediumCars.Add(1, Resources.LoadAll<ScriptableCar>("Cars/Tier1/train/1Medium/"));
        mediumCars.Add(2, Resources.LoadAll<ScriptableCar>("Cars/Tier2/train/1Medium/"));
        mediumCars.Add(3, Resources.LoadAll<ScriptableCar>("Cars/Tier3/train/1Medium/"));
        hardCars.Add(1, Resources.LoadAll<ScriptableCar>("Cars/Tier1/train/2Hard/"));
        hardCars.Add(2, Resources.LoadAll<ScriptableCar>("Cars/Tier2/train/2Hard/"));
        hardCars.Add(3, Resources.LoadAll<ScriptableCar>("Cars/Tier3/train/2Hard/"));
    }

    public ScriptableCar getEasyEnemy(int tier)
    {
        // An empty pool gives Random.Range(0, 0) = 0, and indexing it then throws.
        int rand = Random.Range(0, easyCars[tier].Length);
        Debug.Log("Easy Train Opponent: " + rand);
        // Rerolls until the index differs from the last training opponent; a pool of one car has
        // no other index to reroll to.
        while (easyCars[tier].Length > 1 && rand == Singleton<PersistentValues>.Instance.playerData.lastTrainOpponentIndex)
        {
            rand = Random.Range(0, easyCars[tier].Length);
            Debug.Log("Easy Train Opponent: " + rand);
        }
       
        // The last-opponent index is shared by all difficulties and tiers, so an easy pick of
        // index 2 also keeps a following hard pick from landing on index 2.
        Singleton<PersistentValues>.Instance.playerData.lastTrainOpponentIndex = rand;

        return easyCars[tier][rand];
    }

    public ScriptableCar getMediumEnemy(int tier)
    {
        int rand = Random.Range(0, mediumCars[tier].Length);
        Debug.Log("Medium Train Opponent: " + rand);
        while (mediumCars[tier].Length > 1 && rand == Singleton<PersistentValues>.Instance.playerData.lastTrainOpponentIndex)
        {
            rand = Random.Range(0, mediumCars[tier].Length);
            Debug.Log("Medium Train Opponent: " + rand);
        }

        Singleton<PersistentValues>.Instance.playerData.lastTrainOpponentIndex = rand;

        return mediumCars[tier][rand];
    }

    public ScriptableCar getHardEnemy(int tier)
    {
        int rand = Random.Range(0, hardCars[tier].Length);
        Debug.Log("Hard Train Opponent: " + rand);
        while (hardCars[tier].Length > 1 && rand == Singleton<PersistentValues>.Instance.playerData.lastTrainOpponentIndex)
        {
            rand = Random.Range(0, hardCars[tier].Length);
            Debug.Log("Hard Train Opponent: " + rand);
        }

        Singleton<PersistentValues>.Instance.playerData.lastTrainOpponentIndex = rand;

        return hardCars[tier][rand];
    }

    public ScriptableCar GetPlayerCar()
    {
        return Singleton<PersistentValues>.Instance.userSelectedCar;
    }

    public void resolveTrainOpponent(int mapTier, string difficultySelected)
    {
        // Matching is case-insensitive ("Pro" matches). A string that matches none of the three
        // leaves _enemyCar unchanged, and a null string throws.
        if (difficultySelected.ToLower().Equals("rookie"))
        {
            _enemyCar = getEasyEnemy(mapTier);
        }
        if (difficultySelected.ToLower().Equals("advanced"))
        {
            _enemyCar = getMediumEnemy(mapTier);
        }
        if (difficultySelected.ToLower().Equals("pro"))
        {
            _enemyCar = getHardEnemy(mapTier);
        }
    }

    public void resolveDailyCars(int mapTier)
    {
        List<ScriptableCar> carList = new List<ScriptableCar>();
        // A tier 1 car races from the tier 2 list, and a tier 2 or 3 car from the tier 3 list. Any
        // other tier leaves the list empty, and carList[0] then throws.
        if (Singleton<PersistentValues>.Instance.userSelectedCar.Tier == 1)
        {
            carList = Singleton<PersistentValues>.Instance.Tier2Cars;
        }
        else if (Singleton<PersistentValues>.Instance.userSelectedCar.Tier == 2)
        {
            carList = Singleton<PersistentValues>.Instance.Tier3Cars;
            
        }
        else if (Singleton<PersistentValues>.Instance.userSelectedCar.Tier == 3)
        {
            carList = Singleton<PersistentValues>.Instance.Tier3Cars;
        }
        // Sorted by ascending rating, so the pick below is one of the three weakest cars, or of
        // fewer if the list is shorter. Range's integer upper bound is exclusive, so Range(0, 3)
        // gives 0, 1 or 2.
        carList = carList.OrderBy(x => x.FittedRating).ToList();
        int rand = 0;
        if (carList.Count >= 3)
        {
            rand = UnityEngine.Random.Range(0, 3);
        }
        else if (carList.Count >= 2)
        {
            rand = UnityEngine.Random.Range(0, 2);
        }
        // Instantiate clones the ScriptableObject, so setting upgrades below does not change the
        // shared asset. Player and enemy get separate clones of the same car.
        ScriptableCar newPlayerCar = Instantiate(carList[rand]) as ScriptableCar;
        newPlayerCar.setFittedUpgrade(BaseUpgrade.TYPE.BODY, -1);
        newPlayerCar.setFittedUpgrade(BaseUpgrade.TYPE.ENGINE, -1);
        newPlayerCar.setFittedUpgrade(BaseUpgrade.TYPE.INTAKE, -1);
        // This nitro value of 0 is the only upgrade where the player car differs from the enemy
        // car, which uses -1 for nitro too.
        newPlayerCar.setFittedUpgrade(BaseUpgrade.TYPE.NITRO, 0);
        newPlayerCar.setFittedUpgrade(BaseUpgrade.TYPE.TIRES, -1);
        newPlayerCar.setFittedUpgrade(BaseUpgrade.TYPE.TRANSMISION, -1);
        newPlayerCar.setFittedUpgrade(BaseUpgrade.TYPE.TURBO, -1);
        // Recomputed after all upgrades are set so that FittedRating reflects them.
        newPlayerCar.calculateFittedRating();
        _playerCar = newPlayerCar;

        ScriptableCar newEnemyCar = Instantiate(carList[rand]) as ScriptableCar;
        newEnemyCar.setFittedUpgrade(BaseUpgrade.TYPE.BODY, -1);
        newEnemyCar.setFittedUpgrade(BaseUpgrade.TYPE.ENGINE, -1);
        newEnemyCar.setFittedUpgrade(BaseUpgrade.TYPE.INTAKE, -1);
        newEnemyCar.setFittedUpgrade(BaseUpgrade.TYPE.NITRO, -1);
        newEnemyCar.setFittedUpgrade(BaseUpgrade.TYPE.TIRES, -1);
        newEnemyCar.setFittedUpgrade(BaseUpgrade.TYPE.TRANSMISION, -1);
        newEnemyCar.setFittedUpgrade(BaseUpgrade.TYPE.TURBO, -1);
        newEnemyCar.calculateFittedRating();
        _enemyCar = newEnemyCar;

    }

    /// <summary>
    /// Gets the ladder reward of the car at the given step of a tier's ladder
    /// </summary>
    /// <returns>returned LadderPrice is reward for that step</returns>

    public int getLadderRacePrice(int tier, int step)
    {
        // Each branch loads the ladder on first use. A tier outside 1 to 3 returns 0, and a step
        // at or past the ladder length throws.
        if (tier == 1)
        {
            if (_tier1LadderDetails == null)
            {
                resolveLadderOpponent(tier);
            }

            return _tier1LadderDetails[step].ladderReward;
        }
        else if (tier == 2)
        {
            if (_tier2LadderDetails == null)
            {
                resolveLadderOpponent(tier);
            }
            return _tier2LadderDetails[step].ladderReward;
        }
        else if (tier == 3)
        {
            if (_tier3LadderDetails == null)
            {
                resolveLadderOpponent(tier);
            }
            return _tier3LadderDetails[step].ladderReward;
        }
        return 0;
    }

    /// <summary>
    /// In tier x Details get car for set LadderLevel
    /// </summary>

    public void resolveLadderOpponent(int mapTier)
    {
        // Each tier loads its ladder once and sets the enemy to the car at the player's saved
        // progress on that ladder.
        if(mapTier == 1)
        {
            if (_tier1LadderDetails == null)
            {
                _tier1LadderDetails = new List<ScriptableCar>();
                _tier1LadderDetails =  Resources.LoadAll<ScriptableCar>("Cars/Tier1/ladder").ToList<ScriptableCar>();
                // After sorting, a car's position in the list is its ladder step. Progress 0 gives
                // the car with the lowest ladderIndex.
                _tier1LadderDetails = _tier1LadderDetails.OrderBy(x => x.ladderIndex).ToList();
            }
            // On an empty ladder this logs and returns, leaving _enemyCar as it was.
            if(_tier1LadderDetails.Count() == 0)
            {
                Debug.LogError("Tier 1 Ladder Has No Cars Setted!");
                return;
            }
            // Progress equal to or past the count, which means the whole ladder has been beaten,
            // leaves _enemyCar unchanged.
            if (Singleton<PersistentValues>.Instance.playerData.tier1LadderProgress < _tier1LadderDetails.Count)
            {
                _enemyCar = _tier1LadderDetails[Singleton<PersistentValues>.Instance.playerData.tier1LadderProgress];
            }

        }
        else if(mapTier == 2)
        {
            if (_tier2LadderDetails == null)
            {
                _tier2LadderDetails = new List<ScriptableCar>();
                _tier2LadderDetails = Resources.LoadAll<ScriptableCar>("Cars/Tier2/ladder").ToList<ScriptableCar>();
                _tier2LadderDetails = _tier2LadderDetails.OrderBy(x => x.ladderIndex).ToList();

            }
            if (_tier2LadderDetails.Count() == 0)
            {
                Debug.LogError("Tier 2 Ladder Has No Cars Setted!");
                return;
            }
            if (Singleton<PersistentValues>.Instance.playerData.tier2LadderProgress < _tier2LadderDetails.Count)
            {
                _enemyCar = _tier2LadderDetails[Singleton<PersistentValues>.Instance.playerData.tier2LadderProgress];
            }
        }
        else if(mapTier == 3)
        {
            if (_tier3LadderDetails == null)
            {
                _tier3LadderDetails = new List<ScriptableCar>();
                _tier3LadderDetails = Resources.LoadAll<ScriptableCar>("Cars/Tier3/ladder").ToList<ScriptableCar>();
                _tier3LadderDetails = _tier3LadderDetails.OrderBy(x => x.ladderIndex).ToList();
            }
            if (_tier3LadderDetails.Count() == 0)
            {
                Debug.LogError("Tier 3 Ladder Has No Cars Setted!");
                return;
            }
            if (Singleton<PersistentValues>.Instance.playerData.tier3LadderProgress < _tier3LadderDetails.Count)
            {
                _enemyCar = _tier3LadderDetails[Singleton<PersistentValues>.Instance.playerData.tier3LadderProgress];
            }
        }
    }

    public void resolveCrewOpponent(int tier, int bossToChallenge)
    {
        // Values of 5 and up are lowered by one, so 4 and 5 both load "Boss 5", 6 loads "Boss 6",
        // and 0 loads "Boss 1". A path with no asset gives a null enemy.
        if (bossToChallenge >= 5)
        {
            bossToChallenge--;
        }
        // For tier 2 and bossToChallenge 2 the path is "Cars/Tier2/Bosses/Boss 3".
        _enemyCar = Resources.Load<ScriptableCar>("Cars/Tier" + tier + "/Bosses/Boss " + (bossToChallenge + 1));

    }
 

    public Matcher.DIFFICULTY resolveLadderDifficult()
    {
        // The opponent is resolved first so that the comparison sees the car for the current
        // ladder progress.
        resolveLadderOpponent(selectedTier);
        return Singleton<Matcher>.Instance.compareCars(Singleton<PersistentValues>.Instance.userSelectedCar, _enemyCar, ConstantValues.LADDER_COMPARE_CRITERIA);
    }

    public Matcher.DIFFICULTY resolveTrainDifficult(TrainDifficulty difficult)
    {
        // Compares against whatever enemy is current, so resolveTrainOpponent must run first. The
        // difficult argument is not read.
        return Singleton<Matcher>.Instance.compareCars(Singleton<PersistentValues>.Instance.userSelectedCar, Singleton<MatchupManager>.Instance.enemyCar, ConstantValues.TRAIN_COMPARE_CRITERIA);
    }

    public Matcher.DIFFICULTY resolveDailyDifficult()
    {
        // Daily matchups are rated MEDIUM without comparing the two cars.
        return Matcher.DIFFICULTY.MEDIUM;
    }

    public Matcher.DIFFICULTY resolveCrewDifficult()
    {
        // The boss index is defeated bosses plus boss wins for the tier. With tier 1, 2 defeated
        // and 1 win, the index is 3 and "Cars/Tier1/Bosses/Boss 4" is loaded. A tier outside 1 to
        // 5 keeps the previous enemy.
        if(selectedTier == 1)
        {
            resolveCrewOpponent(selectedTier, Singleton<PersistentValues>.Instance.playerData.tier1DefeatedBoss + Singleton<PersistentValues>.Instance.playerData.tier1BossWins);
        }
        else if (selectedTier == 2)
        {
            resolveCrewOpponent(selectedTier, Singleton<PersistentValues>.Instance.playerData.tier2DefeatedBoss + Singleton<PersistentValues>.Instance.playerData.tier2BossWins);
        }
        else if (selectedTier == 3)
        {
            resolveCrewOpponent(selectedTier, Singleton<PersistentValues>.Instance.playerData.tier3DefeatedBoss + Singleton<PersistentValues>.Instance.playerData.tier3BossWins);
        }
        else if (selectedTier == 4)
        {
            resolveCrewOpponent(selectedTier, Singleton<PersistentValues>.Instance.playerData.tier4DefeatedBoss + Singleton<PersistentValues>.Instance.playerData.tier4BossWins);
        }
        else if (selectedTier == 5)
        {
            resolveCrewOpponent(selectedTier, Singleton<PersistentValues>.Instance.playerData.tier5DefeatedBoss + Singleton<PersistentValues>.Instance.playerData.tier5BossWins);
        }
        // Uses the persisted selected car, not _playerCar, as the player's side.
        return Singleton<Matcher>.Instance.compareCars(Singleton<PersistentValues>.Instance.userSelectedCar, enemyCar, ConstantValues.CREW_COMPARE_CRITERIA);    

    }

}
