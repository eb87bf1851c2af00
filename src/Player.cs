using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// One of the ten player slots of a game. Slots 0 to 7 are humans (or closed/open slots) and slots 8
/// and 9 are the two AI players. A player holds its economy (metal, crystal, knowledge, energy), its
/// units sorted into the lists the interface and the simulation read, what it has unlocked, and for
/// the AI players their progression and buy lists.
/// </summary>
public class Player
{
    /// <summary>
    /// Size of every per-player array: eight human slots followed by the two AI slots.
    /// </summary>
    public const int MaximumPlayerCount = 10;
    /// <summary>
    /// Number of human slots. Player numbers from this value up belong to the AI.
    /// </summary>
    public const int MaximumPlayers = 8;

    /// <summary>
    /// The colours a player can pick. The first entries are for humans; the last three are kept
    /// for the two AI players and the neutral side (GameSettings takes the AI colours from the end).
    /// </summary>
    public static Color[] AvailableColors = new Color[]
    {
        ColorMath.RoyalBlue, ColorMath.Green, ColorMath.Yellow, ColorMath.Orange, ColorMath.Cyan,
        ColorMath.HotPink, ColorMath.Purple, ColorMath.LimeGreen, ColorMath.Gold, ColorMath.SkyBlue,
        ColorMath.Tan, ColorMath.Turquoise, ColorMath.Orchid, ColorMath.SeaGreen, ColorMath.SandyBrown,
        ColorMath.Red, ColorMath.Crimson, ColorMath.White
    };

    /// <summary>
    /// Knowledge that can be taken from one planet by one player.
    /// </summary>
    private const int KNOWLEDGE_PER_PLANET = 3000;
    /// <summary>
    /// Metal and crystal stores stop growing here; income past it is counted as unused.
    /// </summary>
    private const int MAXIMUM_STORED_RESOURCE = 999999;

    #region Identity and lobby
    public int Number;
    public string Name = string.Empty;
    public PlayerType Type = PlayerType.Closed;
    /// <summary>
    /// Team 0 means no team. AI players are always on one side whatever this holds.
    /// </summary>
    public int Team = 1;
    public Color Color = ColorMath.White;
    /// <summary>
    /// A percentage added to (or taken from) the player's production.
    /// </summary>
    public int Handicap;
    public AIType AIType;
    public FInt AIDifficulty = Mat.One;
    public bool IsReadyToStart;
    public bool IsTrialPlayer;
    public bool IsUpdatingFromData;
    public Dictionary<int, bool> AvailableExpansions = new Dictionary<int, bool>();
    #endregion

    #region Connection and turn state
    public bool IsConnected;
    public bool IsBeingWaitedOn;
    public bool HasDesync;
    public int LastStartedTurn;
    public bool IsLastStartedTurnSet;
    public string LastScoreString = string.Empty;
    public string LastFullScoreString = string.Empty;
    public string LoadStatus = string.Empty;
    public int OutstandingMessages;
    #endregion

    #region Settings shared with the other machines
    public PlayerGalaxySettings GalaxySettings = new PlayerGalaxySettings();
    public PlayerSyncedLocalData SyncedLocalData = new PlayerSyncedLocalData();
    public Dictionary<int, PlayerPlanetSettings> PerPlanetSettings = new Dictionary<int, PlayerPlanetSettings>();
    #endregion

    #region Score and results
    public int Score;
    public bool HasWon;
    public bool IsOmnipotent;
    public PlayerStats Stats = new PlayerStats();
    #endregion

    #region Economy
    public FInt StoredMetal = Mat.Zero;
    public FInt StoredCrystal = Mat.Zero;
    public int StoredKnowledge;
    /// <summary>
    /// Stores as they were at the last resource event, for display. A negative value means not
    /// yet set.
    /// </summary>
    public FInt LastStoredMetal = (FInt)(-1);
    public FInt LastStoredCrystal = (FInt)(-1);
    /// <summary>
    /// Income of the last resource event from producing units, and the (negative) part taken by
    /// units whose production is below zero.
    /// </summary>
    public FInt MetalInPerEvent = Mat.Zero;
    public FInt MetalInReductionPerEvent = Mat.Zero;
    public FInt CrystalInPerEvent = Mat.Zero;
    public FInt CrystalInReductionPerEvent = Mat.Zero;
    /// <summary>
    /// What construction took from the stores during the last game second.
    /// </summary>
    public FInt LastActualMetalOutPerEvent = Mat.Zero;
    public FInt LastActualCrystalOutPerEvent = Mat.Zero;
    /// <summary>
    /// Income of the last resource event that found the store full.
    /// </summary>
    public int LastUnusedMetal;
    public int LastUnusedCrystal;
    public int LastKnowledgePerEvent;
    /// <summary>
    /// Knowledge the player's collectors could not take because their planets were used up.
    /// </summary>
    public int LastExhaustedKnowledge;
    /// <summary>
    /// Knowledge taken so far, by planet number. A planet gives each player at most 3000.
    /// </summary>
    public Dictionary<int, int> KnowledgeFromPlanets = new Dictionary<int, int>();
    public int LastMetalHarvesterCount;
    public int LastCrystalHarvesterCount;
    public int NetEnergy;
    public int PositiveEnergy;
    public int NegativeEnergy;
    /// <summary>
    /// True while a finished build waits because its energy use is more than the net energy.
    /// </summary>
    public bool IsShortOnEnergy;
    public bool HasHadResourceEvent;

    private FInt metalSpentThisSecond = Mat.Zero;
    private FInt crystalSpentThisSecond = Mat.Zero;
    private int lastConstructionGameSecond = -1;
    private bool wasShortOnEnergyThisSecond;
    #endregion

    #region Units
    public Dictionary<ForegroundObjectType, ForegroundUnitType> UnitTypes = new Dictionary<ForegroundObjectType, ForegroundUnitType>();
    public Dictionary<ForegroundObjectType, int> UnitTypeCounts = new Dictionary<ForegroundObjectType, int>();
    public Dictionary<ShipType, int> ShipTypeCounts = new Dictionary<ShipType, int>();
    public List<ForegroundObject>[] ControlGroups = new List<ForegroundObject>[10];

    public List<ForegroundObject> AllMyShips = new List<ForegroundObject>();
    public List<ForegroundObject> CommandShipsHome = new List<ForegroundObject>();
    public List<ForegroundObject> CommandShipsIdle = new List<ForegroundObject>();
    public List<ForegroundObject> ColonyShips = new List<ForegroundObject>();
    public List<ForegroundObject> Engineers = new List<ForegroundObject>();
    public List<ForegroundObject> MobileBuilders = new List<ForegroundObject>();
    public List<ForegroundObject> ScienceLabs = new List<ForegroundObject>();
    public List<ForegroundObject> SpaceDocks = new List<ForegroundObject>();
    public List<ForegroundObject> Reactors = new List<ForegroundObject>();
    public List<ForegroundObject> Manufactories = new List<ForegroundObject>();
    public List<ForegroundObject> ScoutsAndMissiles = new List<ForegroundObject>();
    /// <summary>
    /// Units whose buy queue is switched off, so they draw only their low-power energy.
    /// </summary>
    public List<ForegroundObject> LowPower = new List<ForegroundObject>();
    public List<ForegroundObject> EnergyProducers = new List<ForegroundObject>();
    public List<ForegroundObject> MetalProducers = new List<ForegroundObject>();
    public List<ForegroundObject> CrystalProducers = new List<ForegroundObject>();
    /// <summary>
    /// Filled by PreCompileConstructionEventData: units building themselves, and units with a
    /// running buy queue.
    /// </summary>
    public List<ForegroundObject> SelfBuilders = new List<ForegroundObject>();
    public List<ForegroundObject> BuildQueues = new List<ForegroundObject>();
    public List<ForegroundObject> Fabricators = new List<ForegroundObject>();
    public List<ForegroundObject> AdvancedFactories = new List<ForegroundObject>();
    public List<ForegroundObject> AdvancedResearchStations = new List<ForegroundObject>();
    public List<ForegroundObject> DataCenters = new List<ForegroundObject>();
    public List<ForegroundObject> DistributionNodes = new List<ForegroundObject>();
    public List<ForegroundObject> ReserveCaches = new List<ForegroundObject>();
    public List<ForegroundObject> BrokenGolems = new List<ForegroundObject>();
    public List<ForegroundObject> CaptiveSettlements = new List<ForegroundObject>();
    public List<ForegroundObject> AICoProcessors = new List<ForegroundObject>();
    public List<ForegroundObject> AISuperTerminals = new List<ForegroundObject>();
    public List<ForegroundObject> MarkIShips = new List<ForegroundObject>();
    public List<ForegroundObject> MarkIIShips = new List<ForegroundObject>();
    public List<ForegroundObject> MarkIIIShips = new List<ForegroundObject>();
    public List<ForegroundObject> MarkIVShips = new List<ForegroundObject>();
    public List<ForegroundObject> MarkVShips = new List<ForegroundObject>();
    #endregion

    #region Unlocks
    public Dictionary<TechType, bool> UnlockedTechTypes = new Dictionary<TechType, bool>();
    public Dictionary<ShipType, bool> UnlockedBonusShipTypes = new Dictionary<ShipType, bool>();
    public Dictionary<ForegroundObjectType, bool> UnlockedCoreBonusTypes = new Dictionary<ForegroundObjectType, bool>();
    #endregion

    #region AI
    public Dictionary<BuyCategory, Buy> AIBuyCategoriesBase = new Dictionary<BuyCategory, Buy>();
    private Dictionary<BuyCategory, Buy> aiBuyCategoriesWave = new Dictionary<BuyCategory, Buy>();
    /// <summary>
    /// Capturable unit types the host has already placed for this AI player, so they are placed
    /// only once.
    /// </summary>
    public Dictionary<ForegroundObjectType, bool> AIUnitCapturablePopulation = new Dictionary<ForegroundObjectType, bool>();
    /// <summary>
    /// Every increase of AI progression is added here; reductions are kept apart in
    /// NegativeAIProgressionOffset.
    /// </summary>
    public int AIProgressionLevelTotal;
    /// <summary>
    /// Progression that reductions cannot go below: the time-based increases.
    /// </summary>
    public int AIProgressionLevelFloor;
    public int NegativeAIProgressionOffset;
    public int LastAutoAIProgressIncrementGameSecond;
    public bool ForceWaveOnNextCheck;
    public int ForceWaveAmount = -1;
    public ForegroundObjectType ForceWaveFGObjectType;
    public bool ForceCPAOnNextCheck;
    public bool ForceMassiveCPA;
    public bool ForceMarauderSpawnOnNextCheck;
    public bool ForceResistanceSpawnOnNextCheck;
    private int nextWaveGameSecond = -1;
    #endregion

    public Player(int Number)
    {
        this.Number = Number;
        for (int i = 0; i < this.ControlGroups.Length; i++)
            this.ControlGroups[i] = new List<ForegroundObject>();
        this.Reset(true);
    }

    #region Teams
    /// <summary>
    /// Player numbers under 8 are humans and 8 or more are AI. Negative numbers, such as neutral,
    /// never match. Two AI players are always on one side; two humans are only when they share a
    /// non-zero team.
    /// </summary>
    public static bool AreSameTeam(int PlayerNumber1, int PlayerNumber2)
    {
        if (PlayerNumber1 < 0 || PlayerNumber2 < 0)
            return false;
        if (PlayerNumber1 == PlayerNumber2)
            return true;
        bool player1IsHuman = PlayerNumber1 < MaximumPlayers;
        bool player2IsHuman = PlayerNumber2 < MaximumPlayers;
        if (player1IsHuman != player2IsHuman)
            return false;
        if (!player1IsHuman)
            return true;
        Player player1 = Game.Instance.players[PlayerNumber1];
        Player player2 = Game.Instance.players[PlayerNumber2];
        if (player1 == null || player2 == null)
            return false;
        if (player1.Team == 0 || player2.Team == 0)
            return false;
        return player1.Team == player2.Team;
    }
    #endregion

    #region Reset
    /// <summary>
    /// Empties the slot for a new game. With ResetIdentity the slot also loses its name, type,
    /// colour and lobby choices.
    /// </summary>
    public void Reset(bool ResetIdentity)
    {
        if (ResetIdentity)
        {
            this.Name = string.Empty;
            this.Type = PlayerType.Closed;
            this.Team = 1;
            this.Color = ColorMath.White;
            this.Handicap = 0;
            this.AIDifficulty = Mat.One;
            this.IsReadyToStart = false;
            this.IsTrialPlayer = false;
            this.AvailableExpansions.Clear();
        }
        this.IsUpdatingFromData = false;
        this.IsConnected = false;
        this.IsBeingWaitedOn = false;
        this.HasDesync = false;
        this.LastStartedTurn = 0;
        this.IsLastStartedTurnSet = false;
        this.LastScoreString = string.Empty;
        this.LastFullScoreString = string.Empty;
        this.LoadStatus = string.Empty;
        this.OutstandingMessages = 0;
        this.GalaxySettings = new PlayerGalaxySettings();
        this.SyncedLocalData = new PlayerSyncedLocalData();
        this.PerPlanetSettings.Clear();
        this.Score = 0;
        this.HasWon = false;
        this.IsOmnipotent = false;
        this.Stats = new PlayerStats();

        this.StoredMetal = Mat.Zero;
        this.StoredCrystal = Mat.Zero;
        this.StoredKnowledge = 0;
        this.LastStoredMetal = (FInt)(-1);
        this.LastStoredCrystal = (FInt)(-1);
        this.MetalInPerEvent = Mat.Zero;
        this.MetalInReductionPerEvent = Mat.Zero;
        this.CrystalInPerEvent = Mat.Zero;
        this.CrystalInReductionPerEvent = Mat.Zero;
        this.LastActualMetalOutPerEvent = Mat.Zero;
        this.LastActualCrystalOutPerEvent = Mat.Zero;
        this.LastUnusedMetal = 0;
        this.LastUnusedCrystal = 0;
        this.LastKnowledgePerEvent = 0;
        this.LastExhaustedKnowledge = 0;
        this.KnowledgeFromPlanets.Clear();
        this.LastMetalHarvesterCount = 0;
        this.LastCrystalHarvesterCount = 0;
        this.NetEnergy = 0;
        this.PositiveEnergy = 0;
        this.NegativeEnergy = 0;
        this.IsShortOnEnergy = false;
        this.HasHadResourceEvent = false;
        this.metalSpentThisSecond = Mat.Zero;
        this.crystalSpentThisSecond = Mat.Zero;
        this.lastConstructionGameSecond = -1;
        this.wasShortOnEnergyThisSecond = false;

        this.ResetShips();

        this.UnlockedTechTypes.Clear();
        this.UnlockedBonusShipTypes.Clear();
        this.UnlockedCoreBonusTypes.Clear();

        this.AIBuyCategoriesBase.Clear();
        this.aiBuyCategoriesWave.Clear();
        this.AIUnitCapturablePopulation.Clear();
        this.AIProgressionLevelTotal = 0;
        this.AIProgressionLevelFloor = 0;
        this.NegativeAIProgressionOffset = 0;
        this.LastAutoAIProgressIncrementGameSecond = 0;
        this.ForceWaveOnNextCheck = false;
        this.ForceWaveAmount = -1;
        this.ForceCPAOnNextCheck = false;
        this.ForceMassiveCPA = false;
        this.ForceMarauderSpawnOnNextCheck = false;
        this.ForceResistanceSpawnOnNextCheck = false;
        this.nextWaveGameSecond = -1;
    }

    /// <summary>
    /// Empties the unit lists, counts and control groups; a game reset does this for every slot.
    /// </summary>
    public void ResetShips()
    {
        this.UnitTypeCounts.Clear();
        this.ShipTypeCounts.Clear();
        for (int i = 0; i < this.ControlGroups.Length; i++)
            this.ControlGroups[i].Clear();
        this.AllMyShips.Clear();
        this.CommandShipsHome.Clear();
        this.CommandShipsIdle.Clear();
        this.ColonyShips.Clear();
        this.Engineers.Clear();
        this.MobileBuilders.Clear();
        this.ScienceLabs.Clear();
        this.SpaceDocks.Clear();
        this.Reactors.Clear();
        this.Manufactories.Clear();
        this.ScoutsAndMissiles.Clear();
        this.LowPower.Clear();
        this.EnergyProducers.Clear();
        this.MetalProducers.Clear();
        this.CrystalProducers.Clear();
        this.SelfBuilders.Clear();
        this.BuildQueues.Clear();
        this.Fabricators.Clear();
        this.AdvancedFactories.Clear();
        this.AdvancedResearchStations.Clear();
        this.DataCenters.Clear();
        this.DistributionNodes.Clear();
        this.ReserveCaches.Clear();
        this.BrokenGolems.Clear();
        this.CaptiveSettlements.Clear();
        this.AICoProcessors.Clear();
        this.AISuperTerminals.Clear();
        this.MarkIShips.Clear();
        this.MarkIIShips.Clear();
        this.MarkIIIShips.Clear();
        this.MarkIVShips.Clear();
        this.MarkVShips.Clear();
    }

    /// <summary>
    /// Builds this player's own copy of every unit type. A type reads the player's unlocks,
    /// handicap and AI type when it is built, so this runs again whenever those change.
    /// </summary>
    public void ResetUnitTypes()
    {
        this.UnitTypes.Clear();
        List<ForegroundUnitType> created = new List<ForegroundUnitType>();
        foreach (ForegroundObjectType type in DatabaseContent.UnitTypes.Keys)
        {
            ForegroundUnitType unitType = new ForegroundUnitType(type, this.Number, false);
            if (!unitType.IsInitialized)
                continue;
            this.UnitTypes[type] = unitType;
            created.Add(unitType);
        }
        // Which types cannot hit which is worked out once every type exists.
        ForegroundUnitType[] all = created.ToArray();
        foreach (ForegroundUnitType unitType in all)
            unitType.CalculateUnhittableTypes(all);
        // The units already in the game keep a reference to the old type objects.
        foreach (ForegroundObject unit in this.AllMyShips)
            unit.SetUnitDataFromPlayer();
    }
    #endregion

    #region Units
    /// <summary>
    /// Puts a new unit of this player in every list it belongs to. The lists are read by the
    /// interface and by the resource and construction events.
    /// </summary>
    public void AddShip(ForegroundObject Unit)
    {
        if (Unit == null || this.AllMyShips.Contains(Unit))
            return;
        this.AllMyShips.Add(Unit);
        if (!this.UnitTypeCounts.ContainsKey(Unit.Type))
            this.UnitTypeCounts[Unit.Type] = 0;
        this.UnitTypeCounts[Unit.Type]++;
        ShipType shipType = Unit.UnitData.ShipType;
        if (!this.ShipTypeCounts.ContainsKey(shipType))
            this.ShipTypeCounts[shipType] = 0;
        this.ShipTypeCounts[shipType]++;
        foreach (List<ForegroundObject> list in this.GetListsFor(Unit))
            list.Add(Unit);
        if (!Unit.IsBuyQueueEnabled && this.Type != PlayerType.AI && !this.LowPower.Contains(Unit))
            this.LowPower.Add(Unit);
        if (Unit.ControlGroup != null)
        {
            for (int i = 0; i < this.ControlGroups.Length; i++)
            {
                if (Unit.ControlGroup[i] && !this.ControlGroups[i].Contains(Unit))
                    this.ControlGroups[i].Add(Unit);
            }
        }
    }

    public void RemoveShip(ForegroundObject Unit)
    {
        if (Unit == null || !this.AllMyShips.Remove(Unit))
            return;
        if (this.UnitTypeCounts.ContainsKey(Unit.Type))
            this.UnitTypeCounts[Unit.Type]--;
        ShipType shipType = Unit.UnitData.ShipType;
        if (this.ShipTypeCounts.ContainsKey(shipType))
            this.ShipTypeCounts[shipType]--;
        foreach (List<ForegroundObject> list in this.GetListsFor(Unit))
            list.Remove(Unit);
        this.LowPower.Remove(Unit);
        this.SelfBuilders.Remove(Unit);
        this.BuildQueues.Remove(Unit);
        for (int i = 0; i < this.ControlGroups.Length; i++)
            this.ControlGroups[i].Remove(Unit);
    }

    /// <summary>
    /// The lists a unit belongs to, from its type data. AddShip and RemoveShip both use this, so a
    /// unit always leaves the same lists it joined.
    /// </summary>
    private List<List<ForegroundObject>> GetListsFor(ForegroundObject Unit)
    {
        List<List<ForegroundObject>> result = new List<List<ForegroundObject>>();
        ForegroundUnitType data = Unit.UnitData;
        switch (Unit.Type)
        {
            case ForegroundObjectType.OrbitalCommandStationHome:
            case ForegroundObjectType.OrbitalCommandStationHomeCore:
            case ForegroundObjectType.OrbitalCommandStationHomeCoreII:
            case ForegroundObjectType.OrbitalCommandStationHomeCoreIII:
            case ForegroundObjectType.AIHomeCommandStation:
                result.Add(this.CommandShipsHome);
                break;
            case ForegroundObjectType.SpaceDock:
            case ForegroundObjectType.MercenarySpaceDock:
                result.Add(this.SpaceDocks);
                break;
            case ForegroundObjectType.MobileBuilder:
                result.Add(this.MobileBuilders);
                break;
            case ForegroundObjectType.AdvancedFactory:
            case ForegroundObjectType.AdvancedFactoryCore:
                result.Add(this.AdvancedFactories);
                break;
        }
        switch (data.ShipType)
        {
            case ShipType.Command_Station:
            case ShipType.Command_Station_Core:
                result.Add(this.CommandShipsIdle);
                break;
            case ShipType.Colony_Ship:
                result.Add(this.ColonyShips);
                break;
            case ShipType.Engineer:
                result.Add(this.Engineers);
                break;
            case ShipType.Science:
                result.Add(this.ScienceLabs);
                break;
            case ShipType.Energy:
                result.Add(this.Reactors);
                break;
            case ShipType.Manufactory:
                result.Add(this.Manufactories);
                break;
            case ShipType.Scout:
            case ShipType.Scout_Starship:
            case ShipType.Launched_Missile:
                result.Add(this.ScoutsAndMissiles);
                break;
            case ShipType.FabricatorCore:
            case ShipType.FabricatorExperimental:
            case ShipType.FabricatorExperimentalStarship:
                result.Add(this.Fabricators);
                break;
            case ShipType.Advanced_Research:
                result.Add(this.AdvancedResearchStations);
                break;
            case ShipType.Data_Center:
                result.Add(this.DataCenters);
                break;
            case ShipType.DistributionNode:
                result.Add(this.DistributionNodes);
                break;
            case ShipType.ZenithReserve:
                result.Add(this.ReserveCaches);
                break;
            case ShipType.BrokenGolem:
                result.Add(this.BrokenGolems);
                break;
            case ShipType.Captive_Settlement:
                result.Add(this.CaptiveSettlements);
                break;
            case ShipType.AICoProcessor:
                result.Add(this.AICoProcessors);
                break;
            case ShipType.AISuperTerminal:
                result.Add(this.AISuperTerminals);
                break;
        }
        if (data.EnergyProduction > 0)
            result.Add(this.EnergyProducers);
        if (data.EffectiveMetalProduction != 0)
            result.Add(this.MetalProducers);
        if (data.EffectiveCrystalProduction != 0)
            result.Add(this.CrystalProducers);
        switch (data.ShipLevel)
        {
            case 1: result.Add(this.MarkIShips); break;
            case 2: result.Add(this.MarkIIShips); break;
            case 3: result.Add(this.MarkIIIShips); break;
            case 4: result.Add(this.MarkIVShips); break;
            case 5: result.Add(this.MarkVShips); break;
        }
        return result;
    }

    public int GetUnitTypeCount(ForegroundObjectType Type)
    {
        int count;
        if (this.UnitTypeCounts.TryGetValue(Type, out count))
            return count;
        return 0;
    }

    /// <summary>
    /// For AI players: 1 for the first AI slot and 2 for the second. Other players give 0.
    /// </summary>
    public int GetAINumber()
    {
        if (this.Type != PlayerType.AI || this.Number < MaximumPlayers)
            return 0;
        return this.Number - MaximumPlayers + 1;
    }
    #endregion

    #region Energy and resources
    /// <summary>
    /// Energy made by the player's units less the energy they use. A unit with its buy queue off
    /// uses only its low-power amount, and what a unit carries counts as its own use. Units still
    /// building themselves neither make nor use energy. With StoreTotals the two sums are kept in
    /// PositiveEnergy and NegativeEnergy for display.
    /// </summary>
    public int CalculateNetEnergy(bool StoreTotals)
    {
        int positive = 0;
        int negative = 0;
        for (int i = 0; i < this.AllMyShips.Count; i++)
        {
            ForegroundObject unit = this.AllMyShips[i];
            if (unit.IsSelfBuilding || unit.ToBeRemoved || unit.CurrentPlanet == null)
                continue;
            if (unit.UnitData.EnergyProduction > 0)
                positive += unit.UnitData.EnergyProduction;
            negative += unit.IsBuyQueueEnabled ? unit.UnitData.EnergyUse : unit.UnitData.LowPowerEnergyUse;
            if (unit.TransportObjects != null)
            {
                for (int j = 0; j < unit.TransportObjects.Count; j++)
                {
                    ForegroundObject passenger = unit.TransportObjects[j];
                    negative += passenger.IsBuyQueueEnabled ? passenger.UnitData.EnergyUse : passenger.UnitData.LowPowerEnergyUse;
                }
            }
        }
        if (StoreTotals)
        {
            this.PositiveEnergy = positive;
            this.NegativeEnergy = negative;
        }
        return positive - negative;
    }

    /// <summary>
    /// Once per game second: producers add metal and crystal (production below zero takes some
    /// away), knowledge collectors take knowledge from their planets, and the figures shown for the
    /// last second are stored. Stores above 999999 do not grow; the rest counts as unused.
    /// </summary>
    public void DoResourceEvent()
    {
        if (this.Type == PlayerType.Closed || this.Type == PlayerType.Open)
            return;
        FInt metalIn = Mat.Zero;
        FInt metalReduction = Mat.Zero;
        FInt crystalIn = Mat.Zero;
        FInt crystalReduction = Mat.Zero;
        int knowledgeIn = 0;
        int knowledgeExhausted = 0;
        int metalHarvesters = 0;
        int crystalHarvesters = 0;
        for (int i = 0; i < this.AllMyShips.Count; i++)
        {
            ForegroundObject unit = this.AllMyShips[i];
            if (unit.IsSelfBuilding || unit.ToBeRemoved || unit.CurrentPlanet == null || !unit.HasSupply)
                continue;
            ForegroundUnitType data = unit.UnitData;
            if (data.EffectiveMetalProduction > 0)
            {
                metalIn += data.EffectiveMetalProduction;
                metalHarvesters++;
            }
            else if (data.EffectiveMetalProduction < 0)
                metalReduction += data.EffectiveMetalProduction;
            if (data.EffectiveCrystalProduction > 0)
            {
                crystalIn += data.EffectiveCrystalProduction;
                crystalHarvesters++;
            }
            else if (data.EffectiveCrystalProduction < 0)
                crystalReduction += data.EffectiveCrystalProduction;
            if (data.EffectiveKnowledgeProduction > 0)
            {
                Planet planet = unit.CurrentPlanet;
                // Knowledge is gathered only on planets held by the player's team or without a
                // station, unless the unit can gather on enemy planets.
                if (!data.CanGatherKnowledgeOnEnemyPlanet && planet.OrbitalCommandStation != null &&
                    !AreSameTeam(this.Number, planet.OrbitalCommandStation.PlayerNumber))
                    continue;
                int already = this.GetKnowledgeFromPlanet(planet.PlanetNumber);
                int taken = data.EffectiveKnowledgeProduction;
                if (already + taken > KNOWLEDGE_PER_PLANET)
                    taken = KNOWLEDGE_PER_PLANET - already;
                if (taken < 0)
                    taken = 0;
                knowledgeExhausted += data.EffectiveKnowledgeProduction - taken;
                unit.IsResourceExhausted = taken == 0;
                if (taken > 0)
                {
                    this.KnowledgeFromPlanets[planet.PlanetNumber] = already + taken;
                    knowledgeIn += taken;
                }
            }
        }

        this.MetalInPerEvent = metalIn;
        this.MetalInReductionPerEvent = metalReduction;
        this.CrystalInPerEvent = crystalIn;
        this.CrystalInReductionPerEvent = crystalReduction;
        this.LastMetalHarvesterCount = metalHarvesters;
        this.LastCrystalHarvesterCount = crystalHarvesters;
        if (this.Type == PlayerType.Player)
            Game.Instance.NumberOfHumanControlledExtractors += metalHarvesters + crystalHarvesters;

        this.LastUnusedMetal = this.AddToStore(ref this.StoredMetal, metalIn + metalReduction);
        this.LastUnusedCrystal = this.AddToStore(ref this.StoredCrystal, crystalIn + crystalReduction);
        this.StoredKnowledge += knowledgeIn;
        this.LastKnowledgePerEvent = knowledgeIn;
        this.LastExhaustedKnowledge = knowledgeExhausted;

        this.Stats.MetalGatheredTotal += (metalIn + metalReduction).IntValue;
        this.Stats.CrystalGatheredTotal += (crystalIn + crystalReduction).IntValue;
        this.Stats.KnowledgeGathered += knowledgeIn;
        if ((metalIn + metalReduction).IntValue > this.Stats.BestMetalRate)
            this.Stats.BestMetalRate = (metalIn + metalReduction).IntValue;
        if ((crystalIn + crystalReduction).IntValue > this.Stats.BestCrystalRate)
            this.Stats.BestCrystalRate = (crystalIn + crystalReduction).IntValue;
        if (knowledgeIn > this.Stats.BestKnowledgeRate)
            this.Stats.BestKnowledgeRate = knowledgeIn;

        // Spending is counted by the construction event; the second just ended is shown now.
        this.LastActualMetalOutPerEvent = this.metalSpentThisSecond;
        this.LastActualCrystalOutPerEvent = this.crystalSpentThisSecond;
        this.metalSpentThisSecond = Mat.Zero;
        this.crystalSpentThisSecond = Mat.Zero;
        this.IsShortOnEnergy = this.wasShortOnEnergyThisSecond;
        this.wasShortOnEnergyThisSecond = false;

        this.LastStoredMetal = this.StoredMetal;
        this.LastStoredCrystal = this.StoredCrystal;
        this.HasHadResourceEvent = true;

        // One point for the graphs each minute.
        if (Game.Instance.GameSecond % 60 == 0 && (this.Type == PlayerType.Player || this.Type == PlayerType.AI))
            this.Stats.LogPlayerSnapshot(this);

        if (this.Type == PlayerType.AI)
            this.CheckForWave();
    }

    /// <summary>
    /// Adds Amount to Store (which never goes below zero) and returns the whole part of what did
    /// not fit under the cap.
    /// </summary>
    private int AddToStore(ref FInt Store, FInt Amount)
    {
        Store += Amount;
        if (Store < Mat.Zero)
            Store = Mat.Zero;
        if (Store > MAXIMUM_STORED_RESOURCE)
        {
            int unused = (Store - MAXIMUM_STORED_RESOURCE).IntValue;
            Store = (FInt)MAXIMUM_STORED_RESOURCE;
            return unused;
        }
        return 0;
    }

    public int GetKnowledgeFromPlanet(int PlanetNumber)
    {
        int amount;
        if (this.KnowledgeFromPlanets.TryGetValue(PlanetNumber, out amount))
            return amount;
        return 0;
    }
    #endregion

    #region Construction
    /// <summary>
    /// First of the three construction passes: collects the units that build this second, those
    /// building themselves and those with a running buy queue. Every player collects before any
    /// player builds.
    /// </summary>
    public void PreCompileConstructionEventData()
    {
        this.SelfBuilders.Clear();
        this.BuildQueues.Clear();
        if (this.Type == PlayerType.Closed || this.Type == PlayerType.Open)
            return;
        for (int i = 0; i < this.AllMyShips.Count; i++)
        {
            ForegroundObject unit = this.AllMyShips[i];
            if (unit.ToBeRemoved || unit.CurrentPlanet == null)
                continue;
            if (unit.IsSelfBuilding)
            {
                this.SelfBuilders.Add(unit);
                continue;
            }
            // The front of the queue is what a unit builds next, once the one before it is done.
            if (unit.BuyQueue != null && unit.BuyQueue.Count > 0 && unit.NextBuildType == ForegroundObjectType.None)
                unit.NextBuildType = unit.BuyQueue[0].TypeToBuild;
            if (!unit.IsBuyQueueEnabled || unit.BuyQueue == null || unit.BuyQueue.Count == 0 || unit.NextBuildUnitData == null)
                continue;
            if (this.GalaxySettings.PauseAllConstructors || unit.PlayerHasNegativeEnergy || !unit.HasSupply)
                continue;
            this.BuildQueues.Add(unit);
        }
    }

    /// <summary>
    /// Second pass: each collected unit takes its build rate (raised by assistants in range) from
    /// the stores, once per game second. When the stores hold less than all builders want, each
    /// gets the same share. A unit that has everything it needs is finished: a self-builder is
    /// done, a buy queue hands out its next unit once the host has given it an object number.
    /// Repairs come first (DoRepairs).
    /// </summary>
    public void DoConstructionEvent()
    {
        if (this.lastConstructionGameSecond == Game.Instance.GameSecond)
            return;
        this.lastConstructionGameSecond = Game.Instance.GameSecond;
        this.DoRepairs();
        if (this.SelfBuilders.Count == 0 && this.BuildQueues.Count == 0)
            return;

        List<ForegroundObject> builders = new List<ForegroundObject>(this.SelfBuilders.Count + this.BuildQueues.Count);
        builders.AddRange(this.SelfBuilders);
        builders.AddRange(this.BuildQueues);
        FInt[] wantedMetal = new FInt[builders.Count];
        FInt[] wantedCrystal = new FInt[builders.Count];
        FInt totalMetal = Mat.Zero;
        FInt totalCrystal = Mat.Zero;
        for (int i = 0; i < builders.Count; i++)
        {
            ForegroundObject builder = builders[i];
            ForegroundUnitType building = builder.IsSelfBuilding ? builder.UnitData : builder.NextBuildUnitData;
            FInt boost = Mat.One;
            if (builder.AssistingObjects != null)
            {
                foreach (ForegroundObject assistant in builder.AssistingObjects)
                {
                    if (assistant.IsInAssistanceRange && assistant.IsBuyQueueEnabled && !assistant.IsSelfBuilding)
                        boost += assistant.UnitData.BuildAssistBoostRate;
                }
            }
            wantedMetal[i] = Clamp(building.BuildMetalPerSecond * boost, (FInt)building.MetalCost - builder.StoredBuildMetal);
            wantedCrystal[i] = Clamp(building.BuildCrystalPerSecond * boost, (FInt)building.CrystalCost - builder.StoredBuildCrystal);
            totalMetal += wantedMetal[i];
            totalCrystal += wantedCrystal[i];
        }

        // The share given to each builder, the same for metal and crystal so builds keep pace.
        FInt share = Mat.One;
        if (totalMetal > this.StoredMetal && totalMetal > Mat.Zero)
            share = this.StoredMetal / totalMetal;
        if (totalCrystal > this.StoredCrystal && totalCrystal > Mat.Zero && this.StoredCrystal / totalCrystal < share)
            share = this.StoredCrystal / totalCrystal;

        for (int i = 0; i < builders.Count; i++)
        {
            ForegroundObject builder = builders[i];
            FInt metal = wantedMetal[i] * share;
            FInt crystal = wantedCrystal[i] * share;
            if (metal > this.StoredMetal) metal = this.StoredMetal;
            if (crystal > this.StoredCrystal) crystal = this.StoredCrystal;
            this.StoredMetal -= metal;
            this.StoredCrystal -= crystal;
            this.metalSpentThisSecond += metal;
            this.crystalSpentThisSecond += crystal;
            this.Stats.MetalSpentTotal += metal.IntValue;
            this.Stats.CrystalSpentTotal += crystal.IntValue;
            builder.SetStoredBuildResources(builder.StoredBuildMetal + metal, builder.StoredBuildCrystal + crystal, false);
            this.FinishIfComplete(builder);
        }
    }

    /// <summary>
    /// Damaged units of this player are repaired by each assistant in range (an engineer), and
    /// the allies that this player's units repairing all nearby have found: per repairer, the
    /// unit's RepairHealthPerSecond times the repairer's RepairBoostRate, paid from the stores
    /// at the unit's repair costs. A repair the stores cannot pay waits.
    /// </summary>
    private void DoRepairs()
    {
        for (int i = 0; i < this.AllMyShips.Count; i++)
        {
            ForegroundObject unit = this.AllMyShips[i];
            if (unit.ToBeRemoved)
                continue;
            if (unit.AssistingObjects != null && !unit.IsSelfBuilding)
            {
                foreach (ForegroundObject assistant in unit.AssistingObjects)
                {
                    if (assistant.IsInAssistanceRange && assistant.IsBuyQueueEnabled && !assistant.IsSelfBuilding)
                        this.Repair(unit, assistant.UnitData.RepairBoostRate);
                }
            }
            if (unit.MultiRepairObjects != null)
            {
                foreach (ForegroundObject other in unit.MultiRepairObjects)
                    this.Repair(other, unit.UnitData.RepairBoostRate);
            }
        }
    }

    private void Repair(ForegroundObject Unit, FInt Rate)
    {
        if (Rate <= Mat.Zero || Unit.ToBeRemoved || Unit.Health <= 0 || Unit.Health >= Unit.UnitData.MaxHealth)
            return;
        FInt metal = Unit.UnitData.RepairMetalPerSecond * Rate;
        FInt crystal = Unit.UnitData.RepairCrystalPerSecond * Rate;
        if (metal > this.StoredMetal || crystal > this.StoredCrystal)
            return;
        this.StoredMetal -= metal;
        this.StoredCrystal -= crystal;
        this.metalSpentThisSecond += metal;
        this.crystalSpentThisSecond += crystal;
        int health = Unit.Health + (Unit.UnitData.RepairHealthPerSecond * Rate).IntValue;
        if (health > Unit.UnitData.MaxHealth)
            health = Unit.UnitData.MaxHealth;
        Unit.SetHealth(health, false, false, null);
    }

    private static FInt Clamp(FInt Wanted, FInt Remaining)
    {
        if (Remaining < Mat.Zero)
            Remaining = Mat.Zero;
        if (Wanted > Remaining)
            return Remaining;
        return Wanted;
    }

    private void FinishIfComplete(ForegroundObject Builder)
    {
        ForegroundUnitType building = Builder.IsSelfBuilding ? Builder.UnitData : Builder.NextBuildUnitData;
        if (building == null)
            return;
        if (Builder.StoredBuildMetal < building.MetalCost || Builder.StoredBuildCrystal < building.CrystalCost)
            return;
        if (Builder.IsSelfBuilding)
        {
            Builder.IsSelfBuilding = false;
            Builder.SetStoredBuildResources(Mat.Zero, Mat.Zero, false);
            Builder.SetHealth(Builder.UnitData.MaxHealth, false, false, null);
            Builder.IsAIRefreshNeeded = true;
            // A command station takes its planet once it is built, not while it builds.
            if (Builder.UnitData.ShipType == ShipType.Command_Station && Builder.CurrentPlanet != null)
                Builder.CurrentPlanet.SetControllingPlayer(Builder.PlayerNumber);
            this.Stats.LogBuiltShip(Builder.Type);
            return;
        }
        // A finished unit waits while it would use more energy than the player has, or while
        // the player is at the cap for that type.
        if (building.EnergyUse > 0 && building.EnergyUse > this.NetEnergy)
        {
            this.wasShortOnEnergyThisSecond = true;
            return;
        }
        if (building.ShipType != ShipType.ShipModule && building.ShipCapRemaining <= 0)
            return;
        if (Builder.NextBuildFGObjectNumber <= 0 || Game.Instance.TryGetFgObject(Builder.NextBuildFGObjectNumber) != null)
        {
            // The object number must be the same on every machine, so only the host asks for one
            // and the answer comes back as an order.
            Builder.NextBuildFGObjectNumber = -1;
            if (Game.Instance.IsGameHost)
            {
                GameCommand command = GameCommand.Create(GameCommandType.AllocateFgObjectNumber, false);
                command.Fill(-1, Builder.FGObjectNumber);
                Game.Instance.RequestGameCommand(command);
            }
            return;
        }
        int templateIndex = Builder.BuyQueue != null && Builder.BuyQueue.Count > 0 ? Builder.BuyQueue[0].TemplateIndex : -1;
        ForegroundObject built = Builder.BuyNextItemInQueue(Builder.NextBuildFGObjectNumber, building.Type, templateIndex);
        if (built != null)
            this.Stats.LogBuiltShip(built.Type);
    }

    /// <summary>
    /// Third pass: what stays after all players have built. Builders whose queue has run empty are
    /// taken off the queue list.
    /// </summary>
    public void PostCompileConstructionEventData()
    {
        for (int i = this.BuildQueues.Count - 1; i >= 0; i--)
        {
            ForegroundObject builder = this.BuildQueues[i];
            if (builder.BuyQueue == null || builder.BuyQueue.Count == 0 || builder.ToBeRemoved)
                this.BuildQueues.RemoveAt(i);
        }
        for (int i = this.SelfBuilders.Count - 1; i >= 0; i--)
        {
            if (!this.SelfBuilders[i].IsSelfBuilding || this.SelfBuilders[i].ToBeRemoved)
                this.SelfBuilders.RemoveAt(i);
        }
    }
    #endregion

    #region Research and unlocks
    /// <summary>
    /// Unlocks a tech. Unless IsFree, the tech's knowledge cost is paid first, and nothing happens
    /// without enough knowledge or without the tech it needs.
    /// </summary>
    public void ResearchTech(TechType Type, bool IsFree)
    {
        if (this.UnlockedTechTypes.ContainsKey(Type))
            return;
        Tech tech;
        if (!DatabaseContent.TechPrototypes.TryGetValue(Type, out tech))
            return;
        if (!IsFree)
        {
            if (tech.Prerequisite != TechType.None && !this.UnlockedTechTypes.ContainsKey(tech.Prerequisite))
                return;
            if (this.StoredKnowledge < tech.PurchaseCost)
                return;
            this.StoredKnowledge -= tech.PurchaseCost;
            this.Stats.KnowledgeSpent += tech.PurchaseCost;
        }
        this.UnlockedTechTypes[Type] = true;
        this.Stats.LogTechTime(Type);
        this.ResetUnitTypes();
        AILoop.Instance.QueueAICommand(AICommand.Create(AICommandType.Tech, this.Number, (int)Type));
    }

    /// <summary>
    /// Returns false when the type was already unlocked, so callers can keep drawing until
    /// something new comes up.
    /// </summary>
    public bool UnlockBonusShipType(ShipType Type)
    {
        if (this.UnlockedBonusShipTypes.ContainsKey(Type))
            return false;
        this.UnlockedBonusShipTypes[Type] = true;
        AILoop.Instance.QueueAICommand(AICommand.Create(AICommandType.ShipType, this.Number, (int)Type));
        return true;
    }

    public bool UnlockCoreBonusType(ForegroundObjectType Type)
    {
        if (this.UnlockedCoreBonusTypes.ContainsKey(Type))
            return false;
        this.UnlockedCoreBonusTypes[Type] = true;
        return true;
    }
    #endregion

    #region AI progression
    /// <summary>
    /// Total progression less the reductions, never below the floor.
    /// </summary>
    public int AIProgressionLevelEffective
    {
        get
        {
            int effective = this.AIProgressionLevelTotal - this.NegativeAIProgressionOffset;
            if (effective < this.AIProgressionLevelFloor)
                effective = this.AIProgressionLevelFloor;
            if (effective < 0)
                effective = 0;
            return effective;
        }
    }

    /// <summary>
    /// The mark level the AI sends and builds: one level for each 100 of effective progression,
    /// from I up to IV. Mark V is never reached this way.
    /// </summary>
    public int AITechLevel
    {
        get
        {
            int level = 1 + this.AIProgressionLevelEffective / 100;
            if (level > 4)
                level = 4;
            return level;
        }
    }

    /// <summary>
    /// Highest mark the AI takes from other planets when it gathers an attack: one above its own
    /// level at the hardest difficulties, its own level otherwise.
    /// </summary>
    public int AIMaxCrossPlanetTechLevel
    {
        get
        {
            int level = this.AITechLevel;
            if (this.AIDifficulty >= 9 && level < 5)
                level++;
            return level;
        }
    }

    /// <summary>
    /// Size of the next wave: effective progression times difficulty over ten, and at least one.
    /// </summary>
    public FInt NextWaveSize
    {
        get
        {
            FInt size = (FInt)this.AIProgressionLevelEffective * this.AIDifficulty / 10;
            if (size < Mat.One)
                size = Mat.One;
            return size;
        }
    }

    /// <summary>
    /// Difficulty used when the AI's starting forces are placed: the chosen difficulty raised by
    /// the handicap percentage.
    /// </summary>
    public FInt StartupEffectiveAIDifficulty
    {
        get
        {
            FInt difficulty = this.AIDifficulty;
            if (this.Handicap != 0)
                difficulty += difficulty * this.Handicap / 100;
            if (difficulty < Mat.One)
                difficulty = Mat.One;
            return difficulty;
        }
    }

    /// <summary>
    /// Score with the handicap taken back out, so players with different handicaps compare.
    /// </summary>
    public int AdjustedScore
    {
        get
        {
            if (this.Handicap == 0)
                return this.Score;
            return (int)((long)this.Score * 100 / (100 + this.Handicap));
        }
    }

    /// <summary>
    /// Raises (or, with a negative amount, lowers) the progression of every AI player and shows
    /// the change to the players.
    /// </summary>
    public static void IncrementAIProgression(int Amount, string Description)
    {
        foreach (Player player in Game.Instance.players)
        {
            if (player.Type == PlayerType.AI)
                player.AIProgressionLevelTotal += Amount;
        }
        if (!Game.IsUILess)
            AddAIProgressionAlert(Amount, Game.Instance.GameSecond, Description);
    }

    /// <summary>
    /// The time-based increase: every AI player gains Amount, which also raises the floor, and the
    /// time of the increase is kept by every player.
    /// </summary>
    public static void ProcessAutoAIProgressionIncrement(int Amount)
    {
        foreach (Player player in Game.Instance.players)
        {
            if (player.Type == PlayerType.AI)
            {
                player.AIProgressionLevelTotal += Amount;
                player.AIProgressionLevelFloor += Amount;
            }
            player.LastAutoAIProgressIncrementGameSecond = Game.Instance.GameSecond;
        }
    }

    public static void AddAIProgressionAlert(int Amount, int GameSecond, string Description)
    {
        AddGeneralTextAlert(new TimeSpan(0, 0, GameSecond).ToString() + " " + (Amount > 0 ? "+" : string.Empty) + Amount + " " + Description);
    }

    public static void AddGeneralTextAlert(string Text)
    {
        if (Game.IsUILess || Game.Instance.renderer == null)
            return;
        ZenmevelGUIManager.Instance.AddLocalMessage(new TextLine(string.Empty, Text, FontType.ChatText, ColorMath.White));
    }
    #endregion

    #region AI setup and waves
    /// <summary>
    /// Prepares an AI slot for a game: its unit types and the lists of what it may buy for bases
    /// and for waves. A bonus ship type only appears in those lists once it is unlocked. With
    /// IsNewGame the progression starts again from the difficulty. A random AI type from the lobby
    /// first becomes one of the types it stands for.
    /// </summary>
    public void InitializeAIType(bool IsNewGame)
    {
        this.ResolveRandomAIType();
        if (IsNewGame)
        {
            this.AIProgressionLevelTotal = 0;
            this.AIProgressionLevelFloor = 0;
            this.NegativeAIProgressionOffset = 0;
            this.nextWaveGameSecond = -1;
        }
        this.ResetUnitTypes();
        this.AIBuyCategoriesBase.Clear();
        this.aiBuyCategoriesWave.Clear();
        foreach (KeyValuePair<BuyCategory, Buy> pair in DatabaseContent.BuyCategories)
        {
            Buy forBase = CopyForThisPlayer(pair.Value, false);
            Buy forWave = CopyForThisPlayer(pair.Value, true);
            this.AIBuyCategoriesBase[pair.Key] = forBase;
            this.aiBuyCategoriesWave[pair.Key] = forWave;
        }
    }

    /// <summary>
    /// Replaces a Random_* AI type by one drawn from the types it covers, the same lists TipWindow
    /// shows for it (Random_All_Non_Technologist: all but the technologists). The draw comes from
    /// Configuration.PermanentRandom, like the lobby's other draws made before the game's seeded
    /// random starts, so the seeded sequence is the same whichever AI type was picked. A type
    /// that is not random, or whose list is empty, is kept.
    /// </summary>
    private void ResolveRandomAIType()
    {
        switch (this.AIType)
        {
            case AIType.Random_Easier:
                AITypeData.FillWorkingList(true, false, false, false, false, false);
                break;
            case AIType.Random_Moderate:
                AITypeData.FillWorkingList(false, true, false, false, false, false);
                break;
            case AIType.Random_Moderate_And_Easier:
                AITypeData.FillWorkingList(true, true, false, false, false, false);
                break;
            case AIType.Random_Harder:
                AITypeData.FillWorkingList(false, false, true, true, false, false);
                break;
            case AIType.Random_Harder_Non_Technologist:
                AITypeData.FillWorkingList(false, false, true, false, false, false);
                break;
            case AIType.Random_All:
                AITypeData.FillWorkingList(true, true, true, true, false, false);
                break;
            case AIType.Random_All_Non_Technologist:
                AITypeData.FillWorkingList(true, true, true, false, false, false);
                break;
            default:
                return;
        }
        if (AITypeData.WorkingList.Count > 0)
            this.AIType = AITypeData.WorkingList[Configuration.PermanentRandom.Next(0, AITypeData.WorkingList.Count)].AIType;
    }

    private Buy CopyForThisPlayer(Buy Source, bool IsForWave)
    {
        Buy copy = new Buy();
        copy.Type = Source.Type;
        copy.Name = Source.Name;
        copy.Description = Source.Description;
        copy.ButtonText = Source.ButtonText;
        copy.Group = Source.Group;
        copy.SubCategories = Source.SubCategories;
        copy.SubTypes = new List<ForegroundObjectType>();
        foreach (ForegroundObjectType type in Source.SubTypes)
        {
            ForegroundUnitType unitType;
            if (!this.UnitTypes.TryGetValue(type, out unitType))
                continue;
            if (unitType.ShipLevel < 5 && DatabaseContent.BonusShipTypeDictionary.ContainsKey(unitType.ShipType) &&
                !this.UnlockedBonusShipTypes.ContainsKey(unitType.ShipType))
                continue;
            // Waves take only units that can move.
            if (IsForWave && unitType.MoveSpeed <= 0)
                continue;
            copy.SubTypes.Add(type);
        }
        return copy;
    }

    public void SendBuyTypesToAI()
    {
        if (this.Type != PlayerType.AI)
            return;
        AILoop.Instance.QueueAICommand(AICommand.Create(AICommandType.AIBuyWave, this.Number, new Dictionary<BuyCategory, Buy>(this.aiBuyCategoriesWave)));
        AILoop.Instance.QueueAICommand(AICommand.Create(AICommandType.AIBuyBase, this.Number, new Dictionary<BuyCategory, Buy>(this.AIBuyCategoriesBase)));
    }

    public void SendPlotsToAI()
    {
        if (this.Type != PlayerType.AI)
            return;
        foreach (AIPlot plot in Enum.GetValues(typeof(AIPlot)))
        {
            if (Game.Instance.Options.GetPlayerHasPlot(this.Number, plot))
                AILoop.Instance.QueueAICommand(AICommand.Create(AICommandType.AddPlot, this.Number, (int)plot));
        }
    }

    /// <summary>
    /// For an AI player on the host, once a second: sends a wave when its time has come or one was
    /// forced, and carries out the forced spawns. The time between waves shrinks with difficulty:
    /// 600 seconds less 40 per difficulty point, never under 120.
    /// </summary>
    private void CheckForWave()
    {
        if (!Game.Instance.IsGameHost || Game.Instance.IsExportingUnitRelativeChart)
            return;
        int interval = 600 - (this.AIDifficulty * 40).IntValue;
        if (interval < 120)
            interval = 120;
        if (this.nextWaveGameSecond < 0)
            this.nextWaveGameSecond = Game.Instance.GameSecond + interval;
        if (this.ForceWaveOnNextCheck || Game.Instance.GameSecond >= this.nextWaveGameSecond)
        {
            FInt size = this.ForceWaveAmount > 0 ? (FInt)this.ForceWaveAmount : this.NextWaveSize;
            ForegroundObjectType forcedType = this.ForceWaveOnNextCheck && this.ForceWaveAmount > 0 ? this.ForceWaveFGObjectType : ForegroundObjectType.None;
            AILoop.Instance.QueueAICommand(AICommand.Create(AICommandType.SendWave, this.Number, Game.Instance.GameSecond + 60,
                this.AIProgressionLevelEffective, this.AITechLevel, CurrentOptions.GetStringFromAIMods(Game.Instance.Options.AIMods),
                size.RawValue, (int)forcedType));
            this.ForceWaveOnNextCheck = false;
            this.nextWaveGameSecond = Game.Instance.GameSecond + interval;
        }
        if (this.ForceCPAOnNextCheck)
        {
            this.ForceCPAOnNextCheck = false;
            // A counterattack sends reinforcements to every AI planet at once, twice as many when
            // massive.
            int amount = this.ForceMassiveCPA ? 2 : 1;
            this.ForceMassiveCPA = false;
            AILoop.Instance.QueueAICommand(AICommand.Create(AICommandType.SendReinforcements, this.Number, Game.Instance.GameSecond + 60,
                this.AIProgressionLevelEffective, this.AITechLevel, amount));
        }
        if (this.ForceMarauderSpawnOnNextCheck)
        {
            this.ForceMarauderSpawnOnNextCheck = false;
            Planet planet = this.GetRandomPlanetForSpawn();
            if (planet != null)
            {
                int amount = 100;
                this.SpawnMarauders(planet, ref amount, amount, 80000);
            }
        }
        if (this.ForceResistanceSpawnOnNextCheck)
        {
            this.ForceResistanceSpawnOnNextCheck = false;
            Planet planet = this.GetRandomPlanetForSpawn();
            if (planet != null)
            {
                int amount = 100;
                this.SpawnResistanceFighters(planet, ref amount, amount, 80000);
            }
        }
    }

    private Planet GetRandomPlanetForSpawn()
    {
        List<Planet> candidates = new List<Planet>();
        foreach (Planet planet in Game.Instance.planets)
        {
            if (!planet.IsObstacle && planet.ControllingPlayer >= 0 && planet.ControllingPlayer < MaximumPlayers)
                candidates.Add(planet);
        }
        if (candidates.Count == 0)
            return null;
        return candidates[Configuration.PermanentRandom.Next(0, candidates.Count)];
    }

    /// <summary>
    /// Minor-faction raiders appear at random spots within Radius of the planet's centre: up to
    /// MaximumThisTime ships, each taken from Amount, which keeps what is left.
    /// </summary>
    public void SpawnMarauders(Planet Planet, ref int Amount, int MaximumThisTime, int Radius)
    {
        this.SpawnMinorFaction(Planet, ShipType.Marauder, ref Amount, MaximumThisTime, Radius);
    }

    public void SpawnResistanceFighters(Planet Planet, ref int Amount, int MaximumThisTime, int Radius)
    {
        this.SpawnMinorFaction(Planet, ShipType.ResistanceFighter, ref Amount, MaximumThisTime, Radius);
    }

    public void SpawnRebelColony(Planet Planet)
    {
        this.SpawnMinorFactionUnit(Planet, ForegroundObjectType.RebellingHumanColony, 20000);
    }

    public void SpawnMiningGolem(Planet Planet)
    {
        this.SpawnMinorFactionUnit(Planet, ForegroundObjectType.MiningGolem, 20000);
    }

    private void SpawnMinorFaction(Planet Planet, ShipType Kind, ref int Amount, int MaximumThisTime, int Radius)
    {
        if (Planet == null || !Game.Instance.IsGameHost)
            return;
        List<ForegroundObjectType> types = new List<ForegroundObjectType>();
        foreach (ForegroundUnitType unitType in this.UnitTypes.Values)
        {
            if (unitType.ShipType == Kind)
                types.Add(unitType.Type);
        }
        if (types.Count == 0)
            return;
        for (int i = 0; i < MaximumThisTime && Amount > 0; i++)
        {
            ForegroundObjectType type = types[Configuration.PermanentRandom.Next(0, types.Count)];
            this.SpawnMinorFactionUnit(Planet, type, Radius);
            Amount--;
        }
    }

    /// <summary>
    /// Asks for one minor-faction unit of this player at a random spot on the planet. Only the host
    /// asks, and the unit is made on every machine when the order comes back.
    /// </summary>
    private void SpawnMinorFactionUnit(Planet Planet, ForegroundObjectType Type, int Radius)
    {
        if (Planet == null || !Game.Instance.IsGameHost)
            return;
        ZenmevelPoint placement = Mat.GetRandomPointFromCircleCenter(Configuration.PermanentRandom, ZenmevelPoint.Create(0, 0), 0, Radius);
        Cheats.BuyShipMinorFaction(Type, this.Number, Planet.PlanetNumber, placement);
    }
    #endregion

    #region Gifts
    /// <summary>
    /// Confirmation of a gift to this player: the local player's selected units that can be given
    /// are handed over through one order.
    /// </summary>
    public void GiftingToCallback()
    {
        StringBuilder units = new StringBuilder();
        int count = 0;
        foreach (ForegroundObject unit in Game.Instance.selectedObjs)
        {
            if (unit.PlayerNumber != Game.Instance.LocalPlayerNumber || unit.PlayerNumber == this.Number || unit.ToBeRemoved)
                continue;
            if (units.Length > 0)
                units.Append(",");
            units.Append(unit.FGObjectNumber);
            count++;
        }
        if (count == 0)
            return;
        GameCommand command = GameCommand.Create(GameCommandType.GiveUnits, false);
        // The first value asks the host for one new object number per unit.
        command.Fill(-count, units.ToString(), this.Number);
        Game.Instance.RequestGameCommand(command);
    }
    #endregion

    #region State strings
    /// <summary>
    /// The player on one line, fields separated by '|': number, type, colour, AI type, AI
    /// difficulty (raw), handicap, team, score, stored metal and crystal (raw), stored knowledge,
    /// AI progression total, floor and offset, last time-based increase, resource event flag,
    /// trial flag, won flag, techs, bonus ship types, core bonus types, knowledge by planet,
    /// capturables placed, expansions, statistics, galaxy settings, planet settings, and last the
    /// name, which may itself hold '|'.
    /// </summary>
    public string CreateStateString()
    {
        StringBuilder builder = new StringBuilder();
        builder.Append(this.Number).Append('|');
        builder.Append((int)this.Type).Append('|');
        builder.Append(ColorMath.SerializeToInt(this.Color)).Append('|');
        builder.Append((int)this.AIType).Append('|');
        builder.Append(this.AIDifficulty.RawValue).Append('|');
        builder.Append(this.Handicap).Append('|');
        builder.Append(this.Team).Append('|');
        builder.Append(this.Score).Append('|');
        builder.Append(this.StoredMetal.RawValue).Append('|');
        builder.Append(this.StoredCrystal.RawValue).Append('|');
        builder.Append(this.StoredKnowledge).Append('|');
        builder.Append(this.AIProgressionLevelTotal).Append('|');
        builder.Append(this.AIProgressionLevelFloor).Append('|');
        builder.Append(this.NegativeAIProgressionOffset).Append('|');
        builder.Append(this.LastAutoAIProgressIncrementGameSecond).Append('|');
        builder.Append(this.HasHadResourceEvent).Append('|');
        builder.Append(this.IsTrialPlayer).Append('|');
        builder.Append(this.HasWon).Append('|');
        AppendKeys(builder, this.UnlockedTechTypes.Keys); builder.Append('|');
        AppendKeys(builder, this.UnlockedBonusShipTypes.Keys); builder.Append('|');
        AppendKeys(builder, this.UnlockedCoreBonusTypes.Keys); builder.Append('|');
        bool isFirst = true;
        foreach (KeyValuePair<int, int> pair in this.KnowledgeFromPlanets)
        {
            if (!isFirst) builder.Append(',');
            isFirst = false;
            builder.Append(pair.Key).Append(':').Append(pair.Value);
        }
        builder.Append('|');
        AppendKeys(builder, this.AIUnitCapturablePopulation.Keys); builder.Append('|');
        AppendKeys(builder, this.AvailableExpansions.Keys); builder.Append('|');
        builder.Append(this.Stats.GetCommaString()).Append('|');
        builder.Append(this.GalaxySettings.SerializeToString()).Append('|');
        isFirst = true;
        foreach (KeyValuePair<int, PlayerPlanetSettings> pair in this.PerPlanetSettings)
        {
            if (!isFirst) builder.Append(';');
            isFirst = false;
            builder.Append(pair.Key).Append(':').Append(pair.Value.SerializeToString());
        }
        builder.Append('|');
        builder.Append(this.Name);
        return builder.ToString();
    }

    private static void AppendKeys<T>(StringBuilder Builder, IEnumerable<T> Keys)
    {
        bool isFirst = true;
        foreach (T key in Keys)
        {
            if (!isFirst) Builder.Append(',');
            isFirst = false;
            Builder.Append(Convert.ToInt32(key));
        }
    }

    private static List<int> ReadNumbers(string Text)
    {
        List<int> result = new List<int>();
        if (Text == string.Empty)
            return result;
        foreach (string part in Text.Split(','))
            result.Add(Convert.ToInt32(part));
        return result;
    }

    /// <summary>
    /// Reads what CreateStateString wrote into the player slot it names.
    /// </summary>
    public static void ReadStateString(string StateString)
    {
        string[] fields = StateString.Split(new char[] { '|' }, 28);
        Player player = Game.Instance.players[Convert.ToInt32(fields[0])];
        player.Type = (PlayerType)Convert.ToInt32(fields[1]);
        player.Color = ColorMath.DeserializeFromInt(Convert.ToInt32(fields[2]));
        player.AIType = (AIType)Convert.ToInt32(fields[3]);
        player.AIDifficulty = FInt.Create(Convert.ToInt64(fields[4]), false);
        player.Handicap = Convert.ToInt32(fields[5]);
        player.Team = Convert.ToInt32(fields[6]);
        player.Score = Convert.ToInt32(fields[7]);
        player.StoredMetal = FInt.Create(Convert.ToInt64(fields[8]), false);
        player.StoredCrystal = FInt.Create(Convert.ToInt64(fields[9]), false);
        player.StoredKnowledge = Convert.ToInt32(fields[10]);
        player.AIProgressionLevelTotal = Convert.ToInt32(fields[11]);
        player.AIProgressionLevelFloor = Convert.ToInt32(fields[12]);
        player.NegativeAIProgressionOffset = Convert.ToInt32(fields[13]);
        player.LastAutoAIProgressIncrementGameSecond = Convert.ToInt32(fields[14]);
        player.HasHadResourceEvent = Convert.ToBoolean(fields[15]);
        player.IsTrialPlayer = Convert.ToBoolean(fields[16]);
        player.HasWon = Convert.ToBoolean(fields[17]);
        player.UnlockedTechTypes.Clear();
        foreach (int value in ReadNumbers(fields[18]))
            player.UnlockedTechTypes[(TechType)value] = true;
        player.UnlockedBonusShipTypes.Clear();
        foreach (int value in ReadNumbers(fields[19]))
            player.UnlockedBonusShipTypes[(ShipType)value] = true;
        player.UnlockedCoreBonusTypes.Clear();
        foreach (int value in ReadNumbers(fields[20]))
            player.UnlockedCoreBonusTypes[(ForegroundObjectType)value] = true;
        player.KnowledgeFromPlanets.Clear();
        if (fields[21] != string.Empty)
        {
            foreach (string pair in fields[21].Split(','))
            {
                string[] parts = pair.Split(':');
                player.KnowledgeFromPlanets[Convert.ToInt32(parts[0])] = Convert.ToInt32(parts[1]);
            }
        }
        player.AIUnitCapturablePopulation.Clear();
        foreach (int value in ReadNumbers(fields[22]))
            player.AIUnitCapturablePopulation[(ForegroundObjectType)value] = true;
        player.AvailableExpansions.Clear();
        foreach (int value in ReadNumbers(fields[23]))
            player.AvailableExpansions[value] = true;
        PlayerStats stats = PlayerStats.ReadCommaString(fields[24]);
        player.Stats = stats != null ? stats : new PlayerStats();
        player.GalaxySettings = PlayerGalaxySettings.DeserializeFromString(fields[25]);
        player.PerPlanetSettings.Clear();
        if (fields[26] != string.Empty)
        {
            foreach (string entry in fields[26].Split(';'))
            {
                int split = entry.IndexOf(':');
                player.PerPlanetSettings[Convert.ToInt32(entry.Substring(0, split))] = PlayerPlanetSettings.DeserializeFromString(entry.Substring(split + 1));
            }
        }
        player.Name = fields.Length > 27 ? fields[27] : string.Empty;
        if (player.Type == PlayerType.AI)
            player.InitializeAIType(false);
        else
            player.ResetUnitTypes();
    }
    #endregion
}
