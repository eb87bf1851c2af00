/*
 * Files each unit on one planet, relative to one player, into lists and counters that other code
 * reads directly. AddShip chooses once whether a unit is that player's own, an ally's or an
 * enemy's. It tests the unit's type data, stores the chosen lists in a Membership and only then
 * adds the unit to them. RemoveShip replays that record in reverse, so an add and its remove must
 * be paired through the same rollup. Recalculate counts down the area-of-effect delays each cycle.
 * GetEnemyAutoUnitsForObject and GetNumberOfSelfAttritionPreventersOfType filter the filed lists
 * on demand. ClearAllReferencesToTheHeap empties everything when the rollup is retired.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// The units on one planet as one player sees them: its own, its allies' and its enemies', each
/// sorted into the lists that targeting, boosts, alerts and the galaxy display read. Every unit on
/// the planet passes through the rollup of every player, and each rollup files it relative to its
/// own player. The two AI slots share one rollup, built for player 8.
/// </summary>
public class PlanetUnitRollup
{
    /// <summary>
    /// The lists one unit was put in, and what it added to the counters, so that removing it
    /// undoes exactly what adding it did even if its type data changed in between.
    /// </summary>
    private class Membership
    {
        /// <summary>
        /// References to this rollup's own public list fields, not copies, in the order AddShip
        /// picked them. Each list appears at most once, so one Remove per list takes the unit out
        /// completely.
        /// </summary>
        public List<List<ForegroundObject>> Lists = new List<List<ForegroundObject>>();
        /// <summary>
        /// What the unit added to AlliedSpeedBoostCount. It stays 0 for enemies, so removing an
        /// enemy subtracts nothing.
        /// </summary>
        public int SpeedBoost;
        /// <summary>
        /// Set only when the unit belongs to this rollup's player, or to any AI player for the AI
        /// rollup. Only then does removal lower the two type counters.
        /// </summary>
        public bool IsMine;
        public ForegroundObjectType Type;
        public ShipType ShipType;
    }

    public Planet Planet;
    /// <summary>
    /// The player the lists are relative to. Any number at or above Player.MaximumPlayers makes
    /// this the AI rollup.
    /// </summary>
    public int BasicPlayerNumber;
    public bool PlanetHasSupply;
    public bool PlanetHasProximityToAIWarpGate;
    /// <summary>
    /// Allied units lost on this planet, for the taunt when a side has lost everything there.
    /// </summary>
    public int LostAlliedUnits;
    /// <summary>
    /// Cycles left, per area-of-effect stagger type, before the next unit of that type may fire.
    /// </summary>
    public int[] CurrentAreaOfEffectPlanetDelay = new int[(int)AreaOfEffectStaggerType.Length];
    /// <summary>
    /// The sum of SpeedBoostCount over filed allied units. Each unit's share is stored when it is
    /// added and subtracted on removal, so later changes to its type data cannot leave the total
    /// off.
    /// </summary>
    public int AlliedSpeedBoostCount;

    /// <summary>
    /// A unit is filed exactly when it is a key here. AddShip and RemoveShip use this map to ignore
    /// repeat adds and unknown removes.
    /// </summary>
    private Dictionary<ForegroundObject, Membership> memberships = new Dictionary<ForegroundObject, Membership>();
    /// <summary>
    /// The one buffer GetEnemyAutoUnitsForObject clears and returns on every call.
    /// </summary>
    private List<ForegroundObject> workingAutoUnits = new List<ForegroundObject>();

    #region Own units
    public List<ForegroundObject> Units = new List<ForegroundObject>();
    /// <summary>
    /// Counts of own units per object type and per ship type. A count goes back to 0 when its last
    /// unit leaves, but the key stays in the dictionary.
    /// </summary>
    public Dictionary<ForegroundObjectType, int> ShipTypeCounts = new Dictionary<ForegroundObjectType, int>();
    public Dictionary<ShipType, int> ShipShipTypeCounts = new Dictionary<ShipType, int>();
    public List<ForegroundObject> MyRallyPosts = new List<ForegroundObject>();
    #endregion

    #region Allied units (own units included)
    /// <summary>
    /// Own units pass the allied test too, so every unit in Units is also in AlliedUnits and in the
    /// matching Allied lists.
    /// </summary>
    public List<ForegroundObject> AlliedUnits = new List<ForegroundObject>();
    public List<ForegroundObject> AlliedMilitary = new List<ForegroundObject>();
    public List<ForegroundObject> AlliedMobileMilitary = new List<ForegroundObject>();
    public List<ForegroundObject> AlliedNonMinorFaction = new List<ForegroundObject>();
    public List<ForegroundObject> AlliedForceFields = new List<ForegroundObject>();
    public List<ForegroundObject> AlliedCounterMissiles = new List<ForegroundObject>();
    public List<ForegroundObject> AlliedCounterSniper = new List<ForegroundObject>();
    public List<ForegroundObject> AlliedCounterNegativeEnergy = new List<ForegroundObject>();
    public List<ForegroundObject> AlliedCounterAll = new List<ForegroundObject>();
    public List<ForegroundObject> AlliedLaserReducers = new List<ForegroundObject>();
    public List<ForegroundObject> AlliedDecoyMissiles = new List<ForegroundObject>();
    public List<ForegroundObject> AlliedRegenerators = new List<ForegroundObject>();
    public List<ForegroundObject> AlliedNeinzulRegenerators = new List<ForegroundObject>();
    public List<ForegroundObject> AlliedHybridHives = new List<ForegroundObject>();
    public List<ForegroundObject> AlliedRallyPosts = new List<ForegroundObject>();
    public List<ForegroundObject> AlliedInterPlanetMunitions = new List<ForegroundObject>();
    public List<ForegroundObject> AlliedPlanetArmorBoosters = new List<ForegroundObject>();
    public List<ForegroundObject> AlliedPlanetaryCloakers = new List<ForegroundObject>();
    public List<ForegroundObject> AlliedWarpDetectors = new List<ForegroundObject>();
    public List<ForegroundObject> AlliedAdvancedWarpDetectors = new List<ForegroundObject>();
    /// <summary>
    /// Despite its name, only allied units reach this list: mobile ones that do not use
    /// teleportation.
    /// </summary>
    public List<ForegroundObject> MobileNonTeleportingUnits = new List<ForegroundObject>();
    #endregion

    #region Enemy units
    /// <summary>
    /// Units that are neither the player's own nor on its team. For the AI rollup this means non-AI
    /// units that AreSameTeam does not pair with the AI's number.
    /// </summary>
    public List<ForegroundObject> EnemyUnits = new List<ForegroundObject>();
    public List<ForegroundObject> EnemyHumanUnits = new List<ForegroundObject>();
    public List<ForegroundObject> EnemyMobile = new List<ForegroundObject>();
    public List<ForegroundObject> EnemyAutoMobile = new List<ForegroundObject>();
    public List<ForegroundObject> EnemyMilitary = new List<ForegroundObject>();
    public List<ForegroundObject> EnemyMilitaryNonMines = new List<ForegroundObject>();
    public List<ForegroundObject> EnemyExtendedMobileMilitary = new List<ForegroundObject>();
    public List<ForegroundObject> EnemyMines = new List<ForegroundObject>();
    public List<ForegroundObject> EnemyStarships = new List<ForegroundObject>();
    public List<ForegroundObject> EnemyMajorWeapons = new List<ForegroundObject>();
    public List<ForegroundObject> EnemyDangerousUnits = new List<ForegroundObject>();
    public List<ForegroundObject> EnemyGuardedUnits = new List<ForegroundObject>();
    public List<ForegroundObject> EnemyMarauders = new List<ForegroundObject>();
    public List<ForegroundObject> EnemyStrongForceFields = new List<ForegroundObject>();
    public List<ForegroundObject> EnemyAttritionEmitters = new List<ForegroundObject>();
    public List<ForegroundObject> EnemyBlackHoleMachines = new List<ForegroundObject>();
    public List<ForegroundObject> EnemySpeedHalvers = new List<ForegroundObject>();
    public List<ForegroundObject> EnemyTeleportPreventers = new List<ForegroundObject>();
    public List<ForegroundObject> EnemySupplyInterferers = new List<ForegroundObject>();
    public List<ForegroundObject> EnemyPlanetArmorInhibitors = new List<ForegroundObject>();
    public List<ForegroundObject> EnemyPlanetaryCloakers = new List<ForegroundObject>();
    public List<ForegroundObject> EnemyAICommandStationAngerers = new List<ForegroundObject>();
    public List<ForegroundObject> EnemyWaveMultipliers = new List<ForegroundObject>();
    public List<ForegroundObject> EnemyReinforcementMultipliers = new List<ForegroundObject>();
    #endregion

    #region Display lists, kept only for human players
    /// <summary>
    /// Filled only in rollups whose player number is below Player.MaximumPlayers, and only from
    /// allied units. In the AI rollup they stay empty.
    /// </summary>
    public List<ForegroundObject> HumanAlliedNonBlind = new List<ForegroundObject>();
    public List<ForegroundObject> HumanAlliedScouts = new List<ForegroundObject>();
    public List<ForegroundObject> HumanAlliedMobileScouts = new List<ForegroundObject>();
    public List<ForegroundObject> HumanMyMobileScouts = new List<ForegroundObject>();
    public List<ForegroundObject> HumanAlliedStarships = new List<ForegroundObject>();
    public List<ForegroundObject> HumanMyStarships = new List<ForegroundObject>();
    public List<ForegroundObject> HumanAlliedConstructors = new List<ForegroundObject>();
    public List<ForegroundObject> HumanMyConstructors = new List<ForegroundObject>();
    public List<ForegroundObject> HumanAlliedUnofficialMobileMilitary = new List<ForegroundObject>();
    public List<ForegroundObject> HumanMyUnofficialMobileMilitary = new List<ForegroundObject>();
    public List<ForegroundObject> HumanAlliedTransports = new List<ForegroundObject>();
    public List<ForegroundObject> HumanMyScienceLabs = new List<ForegroundObject>();
    public List<ForegroundObject> HumanRenderAlliedAllForceFields = new List<ForegroundObject>();
    public List<ForegroundObject> HumanRenderAlliedCounterShooters = new List<ForegroundObject>();
    #endregion

    /// <summary>
    /// All lists start empty, and units enter only through AddShip.
    /// </summary>
    public PlanetUnitRollup(int PlayerNumber, Planet Planet)
    {
        this.BasicPlayerNumber = PlayerNumber;
        this.Planet = Planet;
    }

    public bool IsAIPlayer
    {
        get { return this.BasicPlayerNumber >= Player.MaximumPlayers; }
    }

    /// <summary>
    /// Files a unit that arrived on the planet. A unit already filed is left alone, so one unit is
    /// counted once however often it is added (the shared AI rollup is offered each unit twice).
    /// </summary>
    public void AddShip(ForegroundObject Unit)
    {
        // Null and already filed units are ignored, so offering the same unit twice changes no
        // list or count.
        if (Unit == null || this.memberships.ContainsKey(Unit))
            return;
        Membership membership = new Membership();
        ForegroundUnitType data = Unit.UnitData;
        // The type and ship type are saved now, so RemoveShip lowers the same counter entries even
        // if the unit's data changes later.
        membership.Type = Unit.Type;
        membership.ShipType = data.ShipType;
        // In a human rollup, only the exact player number counts as own, and a teammate's unit is
        // allied but not own. In the AI rollup, a unit of any AI-numbered player counts as own.
        membership.IsMine = this.IsAIPlayer ? Unit.PlayerNumber >= Player.MaximumPlayers : Unit.PlayerNumber == this.BasicPlayerNumber;
        bool isAllied = membership.IsMine || Player.AreSameTeam(this.BasicPlayerNumber, Unit.PlayerNumber);
        // For example, a scout with attack power 5 is not military, yet an enemy one that moves
        // still lands in EnemyAutoMobile, which tests attack power alone.
        bool isMilitary = data.AttackPower > 0 && data.ShipType != ShipType.Scout;
        bool isMobile = data.MoveSpeed > 0;

        // Own units are filed here and then again by the allied block below, which they always
        // enter.
        if (membership.IsMine)
        {
            membership.Lists.Add(this.Units);
            if (data.ShipType == ShipType.RallyPost)
                membership.Lists.Add(this.MyRallyPosts);
            Increment(this.ShipTypeCounts, Unit.Type, 1);
            Increment(this.ShipShipTypeCounts, data.ShipType, 1);
        }

        if (isAllied)
        {
            membership.Lists.Add(this.AlliedUnits);
            if (isMilitary) membership.Lists.Add(this.AlliedMilitary);
            if (data.IsExtendedMobileMilitary) membership.Lists.Add(this.AlliedMobileMilitary);
            if (Unit.ActionStatus != ActionStatus.MinorFaction) membership.Lists.Add(this.AlliedNonMinorFaction);
            if (data.CreatesForceField) membership.Lists.Add(this.AlliedForceFields);
            if (data.FiresCounterMissiles) membership.Lists.Add(this.AlliedCounterMissiles);
            if (data.FiresCounterSniperFlares) membership.Lists.Add(this.AlliedCounterSniper);
            if (data.FiresCounterDarkMatterFlares) membership.Lists.Add(this.AlliedCounterNegativeEnergy);
            if (data.AttractsAllIncomingShots) membership.Lists.Add(this.AlliedCounterAll);
            if (data.ReducesLazers) membership.Lists.Add(this.AlliedLaserReducers);
            if (data.ShipType == ShipType.Launched_Missile && data.CounterShooterRadius > 0) membership.Lists.Add(this.AlliedDecoyMissiles);
            if (data.IsRegenerator) membership.Lists.Add(this.AlliedRegenerators);
            if (data.ShipType == ShipType.RegenChamber) membership.Lists.Add(this.AlliedNeinzulRegenerators);
            if (data.AutoCreatesShipsOfThisTechLevelForHybridHives > 0) membership.Lists.Add(this.AlliedHybridHives);
            if (data.ShipType == ShipType.RallyPost) membership.Lists.Add(this.AlliedRallyPosts);
            if (data.ShipType == ShipType.InterplanetaryMunitions) membership.Lists.Add(this.AlliedInterPlanetMunitions);
            if (data.ShipType == ShipType.PlanetShieldBooster) membership.Lists.Add(this.AlliedPlanetArmorBoosters);
            if (data.ShipType == ShipType.Planetary_Cloaker) membership.Lists.Add(this.AlliedPlanetaryCloakers);
            if (data.HasWarpDetection) membership.Lists.Add(this.AlliedWarpDetectors);
            if (data.HasAdvancedWarpDetection) membership.Lists.Add(this.AlliedAdvancedWarpDetectors);
            if (isMobile && !data.UsesTeleportation) membership.Lists.Add(this.MobileNonTeleportingUnits);
            // Only allies add to the speed-boost total.
            membership.SpeedBoost = data.SpeedBoostCount;
            this.AlliedSpeedBoostCount += membership.SpeedBoost;

            if (!this.IsAIPlayer)
            {
                // A unit counts as a constructor only if it has a build queue and a non-empty list
                // of buy categories. A null list fails the test and does not throw.
                bool hasQueue = data.HasBuildQueue && data.BuyCategories != null && data.BuyCategories.Length > 0;
                if (!data.IsBlind) membership.Lists.Add(this.HumanAlliedNonBlind);
                if (data.IsScout) membership.Lists.Add(this.HumanAlliedScouts);
                if (data.IsScout && isMobile) membership.Lists.Add(this.HumanAlliedMobileScouts);
                if (data.IsStarship) membership.Lists.Add(this.HumanAlliedStarships);
                if (hasQueue) membership.Lists.Add(this.HumanAlliedConstructors);
                if (data.IsUnofficialMobileMilitary) membership.Lists.Add(this.HumanAlliedUnofficialMobileMilitary);
                if (data.TransportCapacity > 0) membership.Lists.Add(this.HumanAlliedTransports);
                if (data.CreatesForceField) membership.Lists.Add(this.HumanRenderAlliedAllForceFields);
                if (data.CounterShooterRadius > 0) membership.Lists.Add(this.HumanRenderAlliedCounterShooters);
                // Each My list is the own-unit subset of the Human Allied list of the same kind,
                // added alongside it.
                if (membership.IsMine)
                {
                    if (data.IsScout && isMobile) membership.Lists.Add(this.HumanMyMobileScouts);
                    if (data.IsStarship) membership.Lists.Add(this.HumanMyStarships);
                    if (hasQueue) membership.Lists.Add(this.HumanMyConstructors);
                    if (data.IsUnofficialMobileMilitary) membership.Lists.Add(this.HumanMyUnofficialMobileMilitary);
                    if (data.ShipType == ShipType.Science) membership.Lists.Add(this.HumanMyScienceLabs);
                }
            }
        }
        else
        {
            membership.Lists.Add(this.EnemyUnits);
            // Negative player numbers and AI numbers are left out, so only units of human slots
            // count here.
            if (Unit.PlayerNumber >= 0 && Unit.PlayerNumber < Player.MaximumPlayers) membership.Lists.Add(this.EnemyHumanUnits);
            if (isMobile) membership.Lists.Add(this.EnemyMobile);
            if (isMobile && data.AttackPower > 0) membership.Lists.Add(this.EnemyAutoMobile);
            if (isMilitary) membership.Lists.Add(this.EnemyMilitary);
            // Mines count as military but are split off here, and listed on their own in
            // EnemyMines below.
            if (isMilitary && data.ShipType != ShipType.Mine) membership.Lists.Add(this.EnemyMilitaryNonMines);
            if (data.IsExtendedMobileMilitary) membership.Lists.Add(this.EnemyExtendedMobileMilitary);
            if (data.ShipType == ShipType.Mine) membership.Lists.Add(this.EnemyMines);
            if (data.IsStarship) membership.Lists.Add(this.EnemyStarships);
            if (data.IsMajorWeapon) membership.Lists.Add(this.EnemyMajorWeapons);
            if (data.IsDangerousShip) membership.Lists.Add(this.EnemyDangerousUnits);
            if (data.IsGuardedUnit) membership.Lists.Add(this.EnemyGuardedUnits);
            if (data.ShipType == ShipType.Marauder) membership.Lists.Add(this.EnemyMarauders);
            // Force fields marked weak go to EnemyUnits and the other lists they qualify for, but
            // not to this one.
            if (data.CreatesForceField && !data.IsWeakForceField) membership.Lists.Add(this.EnemyStrongForceFields);
            if (data.ShipType == ShipType.Attrition_Emitter) membership.Lists.Add(this.EnemyAttritionEmitters);
            if (data.ShipType == ShipType.BlackHoleMachine) membership.Lists.Add(this.EnemyBlackHoleMachines);
            if (data.HalvesEnemyMoveSpeed) membership.Lists.Add(this.EnemySpeedHalvers);
            if (data.PreventsEnemyTeleportation) membership.Lists.Add(this.EnemyTeleportPreventers);
            if (data.InterferesWithSupply) membership.Lists.Add(this.EnemySupplyInterferers);
            if (data.ShipType == ShipType.PlanetShieldInhibitor) membership.Lists.Add(this.EnemyPlanetArmorInhibitors);
            if (data.ShipType == ShipType.Planetary_Cloaker) membership.Lists.Add(this.EnemyPlanetaryCloakers);
            if (data.AngersAICommandStations) membership.Lists.Add(this.EnemyAICommandStationAngerers);
            if (data.AIWaveBonus > 0) membership.Lists.Add(this.EnemyWaveMultipliers);
            if (data.AIReinforceBonus > 0) membership.Lists.Add(this.EnemyReinforcementMultipliers);
        }

        // The unit joins its lists only after every test has run. The record is stored next, so a
        // filed unit and its record always agree.
        for (int i = 0; i < membership.Lists.Count; i++)
            membership.Lists[i].Add(Unit);
        this.memberships[Unit] = membership;
    }

    /// <summary>
    /// Takes a unit that left the planet out of every list it was filed in. A unit not filed here
    /// changes nothing.
    /// </summary>
    public void RemoveShip(ForegroundObject Unit)
    {
        Membership membership;
        // Unknown or null units are ignored, so an extra remove changes nothing.
        if (Unit == null || !this.memberships.TryGetValue(Unit, out membership))
            return;
        // The record is dropped first, so the unit can be added again later and be filed fresh.
        this.memberships.Remove(Unit);
        for (int i = 0; i < membership.Lists.Count; i++)
            membership.Lists[i].Remove(Unit);
        // The stored share is subtracted, not the unit's current SpeedBoostCount.
        this.AlliedSpeedBoostCount -= membership.SpeedBoost;
        if (membership.IsMine)
        {
            Increment(this.ShipTypeCounts, membership.Type, -1);
            Increment(this.ShipShipTypeCounts, membership.ShipType, -1);
        }
    }

    /// <summary>
    /// Adds Amount to the count for Key. A missing key reads as 0, so the first add of a type gives
    /// 1 and its removal brings it back to 0.
    /// </summary>
    private static void Increment<T>(Dictionary<T, int> Counts, T Key, int Amount)
    {
        int count;
        Counts.TryGetValue(Key, out count);
        Counts[Key] = count + Amount;
    }

    /// <summary>
    /// Once per cycle: the area-of-effect delays count down.
    /// </summary>
    public void Recalculate()
    {
        for (int i = 0; i < this.CurrentAreaOfEffectPlanetDelay.Length; i++)
        {
            // Values stop at zero: a delay of 3 reads 2, 1, then 0 on the next three cycles and
            // then stays 0.
            if (this.CurrentAreaOfEffectPlanetDelay[i] > 0)
                this.CurrentAreaOfEffectPlanetDelay[i]--;
        }
    }

    /// <summary>
    /// The enemies here that Unit could fire at on its own: alive and hittable by its shots. Fully
    /// cloaked enemies are left out unless Unit kills cloaked ships or IncludeCloaked is set (an
    /// explosion hits whatever is near). The list is reused by the next call.
    /// </summary>
    public List<ForegroundObject> GetEnemyAutoUnitsForObject(ForegroundObject Unit, bool IncludeCloaked)
    {
        // Clearing the shared buffer empties the list returned by the previous call, so callers
        // must not keep that list.
        this.workingAutoUnits.Clear();
        // A per-type table indexed by the enemy's object type. Null means Unit can hit every type.
        bool[] unhittable = Unit.UnitData.UnhittableTypes;
        for (int i = 0; i < this.EnemyUnits.Count; i++)
        {
            ForegroundObject enemy = this.EnemyUnits[i];
            // EnemyUnits can still hold dead units or units marked for removal until RemoveShip
            // runs, so they are skipped here.
            if (enemy.Health <= 0 || enemy.ToBeRemoved)
                continue;
            if (unhittable != null && unhittable[(int)enemy.Type])
                continue;
            // A fully cloaked enemy is dropped only if both IncludeCloaked and
            // InstaKillsCloakedShips are false. Partly cloaked enemies always pass this test.
            if (!IncludeCloaked && enemy.CloakingLevel == CloakingLevel.Full && !Unit.UnitData.InstaKillsCloakedShips)
                continue;
            this.workingAutoUnits.Add(enemy);
        }
        return this.workingAutoUnits;
    }

    /// <summary>
    /// How many allied units of the given type here keep units from wearing down on their own.
    /// </summary>
    public int GetNumberOfSelfAttritionPreventersOfType(ForegroundObjectType Type)
    {
        int count = 0;
        // AlliedUnits includes the player's own units, so its own preventers count too. Dead units
        // and units marked for removal are skipped.
        for (int i = 0; i < this.AlliedUnits.Count; i++)
        {
            ForegroundObject ally = this.AlliedUnits[i];
            if (ally.Type == Type && ally.UnitData.IsSelfAttritionPreventer && ally.Health > 0 && !ally.ToBeRemoved)
                count++;
        }
        return count;
    }

    /// <summary>
    /// Drops every reference so the planet and its units can be collected once the planet goes.
    /// </summary>
    public void ClearAllReferencesToTheHeap()
    {
        // Each recorded list is a public field of this rollup, so clearing it through the record
        // empties the field itself. A list shared by many units is cleared again for each, which
        // costs time but does nothing more.
        foreach (Membership membership in this.memberships.Values)
        {
            for (int i = 0; i < membership.Lists.Count; i++)
                membership.Lists[i].Clear();
            membership.Lists.Clear();
        }
        this.memberships.Clear();
        this.workingAutoUnits.Clear();
        this.ShipTypeCounts.Clear();
        this.ShipShipTypeCounts.Clear();
        this.AlliedSpeedBoostCount = 0;
        // After this the rollup no longer points at its planet or at any unit.
        this.Planet = null;
    }
}
