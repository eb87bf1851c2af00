/*
 * Keeps, for one player on one planet, sorted lists of that player's units by role, plus lists of
 * units owned by allied and enemy players on the same planet. AddShip files a unit into this
 * rollup's own lists and then pushes it into the matching lists of every enemy and allied rollup.
 * RemoveShip reverses that filing. Per-type counts and a running firepower sum are updated
 * alongside the lists. The cap methods read the command-station and command-post lists, which
 * include allies' units, to size how many ships, mines and turrets the planet should hold.
 */
using System;
using System.Collections.Generic;

namespace AIWar
{
    /// <summary>
    /// Works as a two-way index: each rollup owns its player's units and also receives entries from
    /// sibling rollups. So one list can mix the player's own units with allies' or enemies' units.
    /// </summary>
    public class AIUnitRollup : IAIData
    {
        public static bool LOG_AIDEFENSIVE = false;

        /// <summary>
        /// Source of the sibling rollups; Planet.Units is scanned once to build Enemies and Allies.
        /// </summary>
        public AIPlanet Planet;
        /// <summary>
        /// Only units whose PlayerNumber matches this value are accepted by AddShip and RemoveShip;
        /// the constructor replaces the -1 default.
        /// </summary>
        public int PlayerNumber = -1;

        #region put Commands stations in both places, while commands posts just go in ships.. but need separate list for just command posts
        /// <summary>
        /// Gets the player's own command stations, allies' and enemies' through AddShip, so it can
        /// be longer than CommandStations.
        /// </summary>
        public List<AIUnit> AllCommandStations = new List<AIUnit>();
        /// <summary>
        /// Holds own and allied command stations only; GetShipCap, GetMineCap and GetTurretCap
        /// count it.
        /// </summary>
        public List<AIUnit> CommandStations = new List<AIUnit>();

        public List<AIUnit> CommandPostsAll = new List<AIUnit>();
        /// <summary>
        /// Same as CommandPostsAll minus WormholeCommandPost units; this is the post list the cap
        /// methods count.
        /// </summary>
        public List<AIUnit> CommandPostsNonWormhole = new List<AIUnit>();
        #endregion

        #region make individual lists of different tactic units
        public List<AIUnit> AntiStarships = new List<AIUnit>();
        public List<AIUnit> MyStarships = new List<AIUnit>();
        public List<AIUnit> ColonyShips = new List<AIUnit>();
        public List<AIUnit> WarpGatesWave = new List<AIUnit>();
        public List<AIUnit> WarpGatesReinforce = new List<AIUnit>();
        public List<AIUnit> MilitaryShips = new List<AIUnit>();
        public List<AIUnit> ExtendedMobileMilitary = new List<AIUnit>();
        public List<AIUnit> ForceFields = new List<AIUnit>();

        public List<AIUnit> CounterMissiles = new List<AIUnit>();
        public List<AIUnit> CounterSnipers = new List<AIUnit>();
        public List<AIUnit> CounterNegativeEnergy = new List<AIUnit>();
        public List<AIUnit> LaserReducers = new List<AIUnit>();

        /// <summary>
        /// Units whose type attracts all incoming shots, own and allied.
        /// </summary>
        public List<AIUnit> CounterAll = new List<AIUnit>();
        #endregion

        #region separate out MyExperimental and Engineers to facilitate priority behavior for them
        public List<AIUnit> Engineers = new List<AIUnit>();
        public List<AIUnit> MyExperimental = new List<AIUnit>();
        #endregion

        #region base ships and remains rebuilders need separation
        public List<AIUnit> BaseShips = new List<AIUnit>();
        public List<AIUnit> RemainsRebuilders = new List<AIUnit>();
        #endregion

        #region all units, mines, turrets and support corps
        /// <summary>
        /// Master list of this player's units; membership here is what AddShip and RemoveShip test
        /// to decide whether a unit is already filed.
        /// </summary>
        public List<AIUnit> Units = new List<AIUnit>();
        /// <summary>
        /// Own units that can move (MoveSpeed above zero) and whose type uses non-combat tactics.
        /// </summary>
        public List<AIUnit> NonCombatUnits = new List<AIUnit>();

        public List<AIUnit> MyMines = new List<AIUnit>();
        public List<AIUnit> MyTurrets = new List<AIUnit>();
        public List<AIUnit> MySupportCorpsShips = new List<AIUnit>();
        #endregion

        #region things that enemies own
        /// <summary>
        /// Filled only by enemy rollups calling AddShip, never by this rollup for its own units.
        /// </summary>
        public List<AIUnit> EnemyUnits = new List<AIUnit>();
        public List<AIUnit> EnemyStarships = new List<AIUnit>();
        public List<AIUnit> EnemyForceFields = new List<AIUnit>();
        public List<AIUnit> EnemyIrreplaceables = new List<AIUnit>();
        public List<AIUnit> EnemyWarpJammers = new List<AIUnit>();
        public List<AIUnit> EnemySnipers = new List<AIUnit>();
        public List<AIUnit> EnemyMissileShips = new List<AIUnit>();
        public List<AIUnit> EnemyMajorWeapons = new List<AIUnit>();
        public List<AIUnit> EnemyRadarJammers = new List<AIUnit>();
        public List<AIUnit> EnemySuperThreatUnits = new List<AIUnit>();
        #endregion

        #region things that enemies might own which allies need to track
        /// <summary>
        /// Mixed list: gets own units, allied units and enemy units whose type has a positive
        /// AIReinforceBonus.
        /// </summary>
        public List<AIUnit> ReinforceAccelerate = new List<AIUnit>();
        public List<AIUnit> AttacksForceFields = new List<AIUnit>();
        public List<AIUnit> UnitsWithUniqueBehavior = new List<AIUnit>();
        #endregion

        /// <summary>
        /// Counts by object type; a key stays in the dictionary at zero after its last unit is
        /// removed.
        /// </summary>
        public Dictionary<ForegroundObjectType, int> ShipTypeCounts = new Dictionary<ForegroundObjectType, int>();
        /// <summary>
        /// Same counting scheme keyed by the unit type's ShipType category.
        /// </summary>
        public Dictionary<ShipType, int> ShipShipTypeCounts = new Dictionary<ShipType, int>();

        /// <summary>
        /// Running sum of BasicFirePower over own units, raised by AddShip and lowered by
        /// RemoveShip.
        /// </summary>
        public FInt BasicFirepowerRating = Mat.Zero;
        public FInt WorkingAlliedFirepower = Mat.Zero;
        public FInt WorkingEnemyFirepower = Mat.Zero;

        public bool WorkingWasReinforced = false;

        #region allies and enemies
        /// <summary>
        /// Both lists stay null until the first accepted AddShip fills them from Planet.Units; they
        /// are not rebuilt afterwards.
        /// </summary>
        public List<AIUnitRollup> Enemies;
        public List<AIUnitRollup> Allies;
        #endregion

        /// <summary>
        /// Only stores the owner and planet; ally and enemy links are built lazily in AddShip once
        /// the planet's rollups exist.
        /// </summary>
        public AIUnitRollup(int PlayerNumber, AIPlanet Planet)
        {
            this.PlayerNumber = PlayerNumber;
            this.Planet = Planet;
        }

        /// <summary>
        /// Files one own unit into every matching list here and in sibling rollups. Foreign units,
        /// null and units already in Units are ignored, so a repeat call for the same unit changes
        /// nothing.
        /// </summary>
        public void AddShip(AIUnit unit)
        {
            // A unit owned by another player is left for that player's rollup, which will push it
            // here as an ally or enemy unit.
            if (unit == null || unit.PlayerNumber != PlayerNumber)
                return;

            // This guard is what keeps own-only lists like MyStarships free of duplicates, since
            // they are added to without a Contains check.
            if (Units.Contains(unit))
                return;

            #region initialize allies and enemies
            // Built on first use rather than in the constructor. Any rollup added to Planet.Units
            // after this point is missed by this rollup's Enemies and Allies.
            if (Enemies == null)
            {
                Enemies = new List<AIUnitRollup>();

                // Teams are decided by AIPlayer.AreSameTeam; this rollup itself and null slots are
                // skipped.
                foreach (AIUnitRollup otherUnit in Planet.Units)
                    if (otherUnit != null && otherUnit != this && !AIPlayer.AreSameTeam(PlayerNumber, otherUnit.PlayerNumber))
                        Enemies.Add(otherUnit);
            }

            if (Allies == null)
            {
                Allies = new List<AIUnitRollup>();

                foreach (AIUnitRollup otherUnit in Planet.Units)
                    if (otherUnit != null && otherUnit != this && AIPlayer.AreSameTeam(PlayerNumber, otherUnit.PlayerNumber))
                        Allies.Add(otherUnit);
            }

            #endregion

            #region put tactic type units in seperate lists for low cost tactical analysis during execution
            // A unit can land in many of these lists at once, because each test below runs
            // independently.
            if (unit.UnitType.IsStarship)
                MyStarships.Add(unit);

            if (unit.Type == ForegroundObjectType.AntiStarshipArachnid)
                AntiStarships.Add(unit);

            // Own stations go into both lists; enemies later get them only in AllCommandStations.
            if (unit.UnitType.ShipType == ShipType.Command_Station)
            {
                CommandStations.Add(unit);
                AllCommandStations.Add(unit);
            }

            if (unit.UnitType.ShipType == ShipType.Command_Post)
            {
                CommandPostsAll.Add(unit);
                if (unit.Type != ForegroundObjectType.WormholeCommandPost)
                    CommandPostsNonWormhole.Add(unit);
            }

            // Units built by direct placement count as base ships.
            if (unit.UnitType.BuiltViaDirectPlacement)
                BaseShips.Add(unit);

            if (unit.UnitType.ShipType == ShipType.Colony_Ship || unit.UnitType.ShipType == ShipType.Transport)
                ColonyShips.Add(unit);

            // The Contains checks here matter because an allied rollup may already have pushed
            // entries into the same lists.
            if (unit.UnitType.CreatesForceField && !ForceFields.Contains(unit))
                ForceFields.Add(unit);

            if (unit.UnitType.FiresCounterMissiles && !CounterMissiles.Contains(unit))
                CounterMissiles.Add(unit);

            if (unit.UnitType.FiresCounterSniperFlares && !CounterSnipers.Contains(unit))
                CounterSnipers.Add(unit);

            if (unit.UnitType.FiresCounterDarkMatterFlares && !CounterNegativeEnergy.Contains(unit))
                CounterNegativeEnergy.Add(unit);

            if (unit.UnitType.ReducesLazers && !LaserReducers.Contains(unit))
                LaserReducers.Add(unit);

            if (unit.UnitType.AttractsAllIncomingShots && !CounterAll.Contains(unit))
                CounterAll.Add(unit);

            if (unit.UnitType.IsWarpGateReinforce && !WarpGatesReinforce.Contains(unit))
                WarpGatesReinforce.Add(unit);

            if (unit.UnitType.IsWarpGateWave && !WarpGatesWave.Contains(unit))
                WarpGatesWave.Add(unit);

            if (unit.UnitType.AIReinforceBonus > 0 && !ReinforceAccelerate.Contains(unit))
                ReinforceAccelerate.Add(unit);

            if (unit.UnitType.AIAttacksForceFields && !AttacksForceFields.Contains(unit))
                AttacksForceFields.Add(unit);

            if (unit.UnitType.AIUniqueBehavior && !UnitsWithUniqueBehavior.Contains(unit))
                UnitsWithUniqueBehavior.Add(unit);

            // Matches exact object types, so a new mine or engineer variant has to be added here
            // and in the matching case of RemoveShip.
            switch (unit.Type)
            {
                case ForegroundObjectType.Mine:
                case ForegroundObjectType.EMPMine:
                case ForegroundObjectType.AreaMine:
                case ForegroundObjectType.MineRemains:
                case ForegroundObjectType.EMPMineRemains:
                case ForegroundObjectType.AreaMineRemains:
                    if (!MyMines.Contains(unit))
                        MyMines.Add(unit);
                    break;

                case ForegroundObjectType.EngineerDrone:
                case ForegroundObjectType.EngineerDroneII:
                case ForegroundObjectType.EngineerDroneIII:
                case ForegroundObjectType.ExperimentalEngineer:
                    if (!Engineers.Contains(unit))
                        Engineers.Add(unit);
                    break;

                case ForegroundObjectType.MineLayer:
                case ForegroundObjectType.RemainsRebuilderNonCloaked:
                    if(!RemainsRebuilders.Contains(unit))
                        RemainsRebuilders.Add(unit);
                    break;
            }

            if (unit.UnitType.IsTurret && !MyTurrets.Contains(unit))
                MyTurrets.Add(unit);

            switch (unit.UnitType.ShipType)
            {
                case ShipType.Experimental:
                    if (!MyExperimental.Contains(unit))
                        MyExperimental.Add(unit);
                    break;
            }

            if (unit.UnitType.IsSupportShip)
                MySupportCorpsShips.Add(unit);

            #endregion

            #region put all units in the main list for general purpose logic
            // Added only after the role lists, but Units.Contains at the top has already blocked
            // duplicates, so the order does not change the outcome.
            Units.Add(unit);

            #region general lists
            // Needs both movement and the non-combat tactic flag; a stationary unit with the flag
            // is left out.
            if (unit.UnitType.MoveSpeed > 0 && unit.UnitType.AIUsesNonCombatTactics)
                NonCombatUnits.Add(unit);

            // Scouts are excluded even when they have attack power.
            if (unit.UnitType.AttackPower > 0 && unit.UnitType.ShipType != ShipType.Scout && !MilitaryShips.Contains(unit))
                MilitaryShips.Add(unit);

            if (unit.UnitType.IsExtendedMobileMilitary && !ExtendedMobileMilitary.Contains(unit))
                ExtendedMobileMilitary.Add(unit);
            #endregion

            #region count of various types of things
            // A missing key starts at zero so the first unit of a type gives a count of 1.
            if (!ShipTypeCounts.ContainsKey(unit.Type))
                ShipTypeCounts[unit.Type] = 0;
            ShipTypeCounts[unit.Type]++;

            if (!ShipShipTypeCounts.ContainsKey(unit.UnitType.ShipType))
                ShipShipTypeCounts[unit.UnitType.ShipType] = 0;
            ShipShipTypeCounts[unit.UnitType.ShipType]++;
            #endregion

            #region calculate basic firepower rating
            // Uses the type's BasicFirePower, so two units of one type add that value twice.
            BasicFirepowerRating += unit.UnitType.BasicFirePower;
            #endregion

            #region put things in various lists for units of other players
            // Each enemy rollup sees this unit in its Enemy* lists; all categories are checked
            // separately, so one unit can show up in several.
            foreach (AIUnitRollup otherUnit in Enemies)
            {
                // Every own unit is listed as an enemy unit for each enemy rollup, whatever its
                // role.
                if (!otherUnit.EnemyUnits.Contains(unit))
                    otherUnit.EnemyUnits.Add(unit);

                if (unit.UnitType.IsStarship && !otherUnit.EnemyStarships.Contains(unit))
                    otherUnit.EnemyStarships.Add(unit);

                if (unit.UnitType.IsMajorWeapon && !otherUnit.EnemyMajorWeapons.Contains(unit))
                    otherUnit.EnemyMajorWeapons.Add(unit);

                if (unit.UnitType.IsWarpJammer && !otherUnit.EnemyWarpJammers.Contains(unit))
                    otherUnit.EnemyWarpJammers.Add(unit);

                if (unit.UnitType.ShotIsSniper && !otherUnit.EnemySnipers.Contains(unit))
                    otherUnit.EnemySnipers.Add(unit);

                if (unit.UnitType.ShotIsMissile && !otherUnit.EnemyMissileShips.Contains(unit))
                    otherUnit.EnemyMissileShips.Add(unit);

                if (unit.UnitType.ShipType == ShipType.Command_Station && !otherUnit.AllCommandStations.Contains(unit))
                    otherUnit.AllCommandStations.Add(unit);

                // Force fields flagged as weak are not reported to enemies, though allies still
                // receive them below.
                if(unit.UnitType.CreatesForceField && !unit.UnitType.IsWeakForceField && !otherUnit.EnemyForceFields.Contains(unit))
                    otherUnit.EnemyForceFields.Add(unit);

                if (unit.UnitType.AIIsIrreplaceable && !otherUnit.EnemyIrreplaceables.Contains(unit))
                    otherUnit.EnemyIrreplaceables.Add(unit);

                if (unit.UnitType.AIReinforceBonus > 0 && !otherUnit.ReinforceAccelerate.Contains(unit))
                    otherUnit.ReinforceAccelerate.Add(unit);

                switch (unit.Type)
                {
                    case ForegroundObjectType.RadarJammer:
                    case ForegroundObjectType.RadarJammerII:
                        if (!otherUnit.EnemyRadarJammers.Contains(unit))
                            otherUnit.EnemyRadarJammers.Add(unit);
                        break;

                    case ForegroundObjectType.ScienceLabIII:
                        if (!otherUnit.EnemySuperThreatUnits.Contains(unit))
                            otherUnit.EnemySuperThreatUnits.Add(unit);
                        break;
                }
            }
            #endregion

            #region put things in various lists for units of allies
            // Allies receive this unit in the shared support lists, so each rollup's ForceFields,
            // Counter* and MilitaryShips lists cover the whole team on this planet.
            foreach (AIUnitRollup otherUnit in Allies)
            {
                if (unit.UnitType.IsWarpGateReinforce && !otherUnit.WarpGatesReinforce.Contains(unit))
                    otherUnit.WarpGatesReinforce.Add(unit);

                if (unit.UnitType.AIReinforceBonus > 0 && !otherUnit.ReinforceAccelerate.Contains(unit))
                    otherUnit.ReinforceAccelerate.Add(unit);

                if (unit.UnitType.AIAttacksForceFields && !otherUnit.AttacksForceFields.Contains(unit))
                    otherUnit.AttacksForceFields.Add(unit);

                if (unit.UnitType.IsWarpGateWave && !otherUnit.WarpGatesWave.Contains(unit))
                    otherUnit.WarpGatesWave.Add(unit);

                // The Contains checks keep a unit from being listed twice when several allied
                // rollups share lists.
                if (unit.UnitType.CreatesForceField && !otherUnit.ForceFields.Contains(unit))
                    otherUnit.ForceFields.Add(unit);

                if (unit.UnitType.FiresCounterMissiles && !otherUnit.CounterMissiles.Contains(unit))
                    otherUnit.CounterMissiles.Add(unit);

                if (unit.UnitType.FiresCounterSniperFlares && !otherUnit.CounterSnipers.Contains(unit))
                    otherUnit.CounterSnipers.Add(unit);

                if (unit.UnitType.FiresCounterDarkMatterFlares && !otherUnit.CounterNegativeEnergy.Contains(unit))
                    otherUnit.CounterNegativeEnergy.Add(unit);

                if (unit.UnitType.ReducesLazers && !otherUnit.LaserReducers.Contains(unit))
                    otherUnit.LaserReducers.Add(unit);

                if (unit.UnitType.AttractsAllIncomingShots && !otherUnit.CounterAll.Contains(unit))
                    otherUnit.CounterAll.Add(unit);

                // Allied command stations enter both lists, so each allied rollup's caps rise with
                // its allies' stations.
                if (unit.UnitType.ShipType == ShipType.Command_Station && !otherUnit.CommandStations.Contains(unit))
                    otherUnit.CommandStations.Add(unit);

                if (unit.UnitType.ShipType == ShipType.Command_Station && !otherUnit.AllCommandStations.Contains(unit))
                    otherUnit.AllCommandStations.Add(unit);

                // The non-wormhole list is only updated when the post is new to CommandPostsAll.
                if (unit.UnitType.ShipType == ShipType.Command_Post && !otherUnit.CommandPostsAll.Contains(unit))
                {
                    otherUnit.CommandPostsAll.Add(unit);
                    if (unit.Type != ForegroundObjectType.WormholeCommandPost && !otherUnit.CommandPostsNonWormhole.Contains(unit))
                        otherUnit.CommandPostsNonWormhole.Add(unit);
                }

                if (unit.UnitType.AttackPower > 0 && unit.UnitType.ShipType != ShipType.Scout && !otherUnit.MilitaryShips.Contains(unit))
                    otherUnit.MilitaryShips.Add(unit);

                switch (unit.Type)
                {
                    case ForegroundObjectType.EngineerDrone:
                    case ForegroundObjectType.EngineerDroneII:
                    case ForegroundObjectType.EngineerDroneIII:
                    case ForegroundObjectType.ExperimentalEngineer:
                        if(!otherUnit.Engineers.Contains(unit))
                            otherUnit.Engineers.Add(unit);
                        break;

                    case ForegroundObjectType.MineLayer:
                    case ForegroundObjectType.RemainsRebuilderNonCloaked:
                        if(!otherUnit.RemainsRebuilders.Contains(unit))
                            otherUnit.RemainsRebuilders.Add(unit);
                        break;
                }
            }
            #endregion
            #endregion
        }

        /// <summary>
        /// Reverses AddShip for one own unit. It removes the unit from any list that holds it, both
        /// here and in sibling rollups. It relies on Enemies and Allies being set; that holds
        /// whenever the unit reached Units through AddShip.
        /// </summary>
        public void RemoveShip(AIUnit unit)
        {
            if (unit == null || unit.PlayerNumber != PlayerNumber)
                return;

            // Units that were never filed, or were already removed, end the call here, so a double
            // removal does not decrement counts or firepower twice.
            if (!Units.Contains(unit))
                return;

            #region remove tactic type units from seperate lists for low cost tactical analysis during execution
            // Each removal is guarded by Contains, so list membership decides the outcome rather
            // than the type flags used by AddShip.
            if (MyStarships.Contains(unit))
                MyStarships.Remove(unit);

            if (AntiStarships.Contains(unit))
                AntiStarships.Remove(unit);

            if (CommandStations.Contains(unit))
                CommandStations.Remove(unit);

            if (AllCommandStations.Contains(unit))
                AllCommandStations.Remove(unit);

            if (CommandPostsAll.Contains(unit))
                CommandPostsAll.Remove(unit);

            if (CommandPostsNonWormhole.Contains(unit))
                CommandPostsNonWormhole.Remove(unit);

            if (BaseShips.Contains(unit))
                BaseShips.Remove(unit);

            if (ColonyShips.Contains(unit))
                ColonyShips.Remove(unit);

            if (ForceFields.Contains(unit))
                ForceFields.Remove(unit);

            if (CounterMissiles.Contains(unit))
                CounterMissiles.Remove(unit);

            if (CounterSnipers.Contains(unit))
                CounterSnipers.Remove(unit);

            if (CounterNegativeEnergy.Contains(unit))
                CounterNegativeEnergy.Remove(unit);

            if (LaserReducers.Contains(unit))
                LaserReducers.Remove(unit);

            if (CounterAll.Contains(unit))
                CounterAll.Remove(unit);

            if (MilitaryShips.Contains(unit))
                MilitaryShips.Remove(unit);

            if (ExtendedMobileMilitary.Contains(unit))
                ExtendedMobileMilitary.Remove(unit);

            if (WarpGatesReinforce.Contains(unit))
                WarpGatesReinforce.Remove(unit);

            if (WarpGatesWave.Contains(unit))
                WarpGatesWave.Remove(unit);

            if (ReinforceAccelerate.Contains(unit))
                ReinforceAccelerate.Remove(unit);

            if (AttacksForceFields.Contains(unit))
                AttacksForceFields.Remove(unit);

            if (UnitsWithUniqueBehavior.Contains(unit))
                UnitsWithUniqueBehavior.Remove(unit);

            // The cases follow the object types used in AddShip, so a type added there needs its
            // matching removal here.
            switch (unit.Type)
            {
                case ForegroundObjectType.Mine:
                case ForegroundObjectType.EMPMine:
                case ForegroundObjectType.AreaMine:
                case ForegroundObjectType.MineRemains:
                case ForegroundObjectType.EMPMineRemains:
                case ForegroundObjectType.AreaMineRemains:
                    if (MyMines.Contains(unit))
                        MyMines.Remove(unit);
                    break;

                case ForegroundObjectType.EngineerDrone:
                case ForegroundObjectType.EngineerDroneII:
                case ForegroundObjectType.EngineerDroneIII:
                case ForegroundObjectType.ExperimentalEngineer:
                    if (Engineers.Contains(unit))
                        Engineers.Remove(unit);
                    break;

                case ForegroundObjectType.MineLayer:
                case ForegroundObjectType.RemainsRebuilderNonCloaked:
                    if (RemainsRebuilders.Contains(unit))
                        RemainsRebuilders.Remove(unit);
                    break;

                case ForegroundObjectType.RadarJammer:
                    if (EnemyRadarJammers.Contains(unit))
                        EnemyRadarJammers.Remove(unit);
                    break;
            }

            if (unit.UnitType.IsTurret && MyTurrets.Contains(unit))
                MyTurrets.Remove(unit);

            switch (unit.UnitType.ShipType)
            {
                case ShipType.Experimental:
                    if (MyExperimental.Contains(unit))
                        MyExperimental.Remove(unit);
                    break;
            }

            if (unit.UnitType.IsSupportShip)
                MySupportCorpsShips.Remove(unit);

            #endregion

            #region remove all units in the main list for general purpose logic
            // Dropping the unit from Units is what makes a later AddShip for the same unit take
            // effect again.
            Units.Remove(unit);

            #region remove things in general lists
            if (NonCombatUnits.Contains(unit))
                NonCombatUnits.Remove(unit);

            #endregion

            #region remove count of various types of things
            // Counts are lowered but the key is kept, so GetNumberShipsOfType can return 0 from a
            // stored entry.
            if (ShipTypeCounts.ContainsKey(unit.Type))
                ShipTypeCounts[unit.Type]--;

            if (ShipShipTypeCounts.ContainsKey(unit.UnitType.ShipType))
                ShipShipTypeCounts[unit.UnitType.ShipType]--;
            #endregion

            #region remove basic firepower rating
            // Subtracts the same per-type value AddShip added, so the sum returns to its earlier
            // value.
            BasicFirepowerRating -= unit.UnitType.BasicFirePower;
            #endregion

            #region remove things in various lists for units of other players
            // Enemy lists are cleared by membership alone, without testing the unit's flags again.
            foreach (AIUnitRollup otherUnit in Enemies)
            {
                if (otherUnit.EnemyUnits.Contains(unit))
                    otherUnit.EnemyUnits.Remove(unit);

                if (otherUnit.EnemyStarships.Contains(unit))
                    otherUnit.EnemyStarships.Remove(unit);

                if (otherUnit.EnemyMajorWeapons.Contains(unit))
                    otherUnit.EnemyMajorWeapons.Remove(unit);

                if (otherUnit.EnemyWarpJammers.Contains(unit))
                    otherUnit.EnemyWarpJammers.Remove(unit);

                if (otherUnit.EnemySnipers.Contains(unit))
                    otherUnit.EnemySnipers.Remove(unit);

                if (otherUnit.EnemyMissileShips.Contains(unit))
                    otherUnit.EnemyMissileShips.Remove(unit);

                if (otherUnit.AllCommandStations.Contains(unit))
                    otherUnit.AllCommandStations.Remove(unit);

                if (otherUnit.EnemyForceFields.Contains(unit))
                    otherUnit.EnemyForceFields.Remove(unit);

                if (otherUnit.EnemyIrreplaceables.Contains(unit))
                    otherUnit.EnemyIrreplaceables.Remove(unit);

                if (otherUnit.ReinforceAccelerate.Contains(unit))
                    otherUnit.ReinforceAccelerate.Remove(unit);

                switch (unit.Type)
                {
                    case ForegroundObjectType.RadarJammer:
                    case ForegroundObjectType.RadarJammerII:
                        if (otherUnit.EnemyRadarJammers.Contains(unit))
                            otherUnit.EnemyRadarJammers.Remove(unit);
                        break;

                    case ForegroundObjectType.ScienceLabIII:
                        if (otherUnit.EnemySuperThreatUnits.Contains(unit))
                            otherUnit.EnemySuperThreatUnits.Remove(unit);
                        break;
                }
            }
            #endregion

            #region remove things in various lists for units of allies
            // Clears the shared team lists of each ally so they stop listing this unit.
            foreach (AIUnitRollup otherUnit in Allies)
            {
                if (otherUnit.WarpGatesReinforce.Contains(unit))
                    otherUnit.WarpGatesReinforce.Remove(unit);

                if (otherUnit.WarpGatesWave.Contains(unit))
                    otherUnit.WarpGatesWave.Remove(unit);

                if (otherUnit.ReinforceAccelerate.Contains(unit))
                    otherUnit.ReinforceAccelerate.Remove(unit);

                if (otherUnit.AttacksForceFields.Contains(unit))
                    otherUnit.AttacksForceFields.Remove(unit);

                if (otherUnit.ForceFields.Contains(unit))
                    otherUnit.ForceFields.Remove(unit);

                if (otherUnit.CounterMissiles.Contains(unit))
                    otherUnit.CounterMissiles.Remove(unit);

                if (otherUnit.CounterSnipers.Contains(unit))
                    otherUnit.CounterSnipers.Remove(unit);

                if (otherUnit.CounterNegativeEnergy.Contains(unit))
                    otherUnit.CounterNegativeEnergy.Remove(unit);

                if (otherUnit.LaserReducers.Contains(unit))
                    otherUnit.LaserReducers.Remove(unit);

                if (otherUnit.CounterAll.Contains(unit))
                    otherUnit.CounterAll.Remove(unit);

                if (otherUnit.CommandStations.Contains(unit))
                    otherUnit.CommandStations.Remove(unit);

                if (otherUnit.AllCommandStations.Contains(unit))
                    otherUnit.AllCommandStations.Remove(unit);

                if (otherUnit.CommandPostsAll.Contains(unit))
                    otherUnit.CommandPostsAll.Remove(unit);

                if (otherUnit.CommandPostsNonWormhole.Contains(unit))
                    otherUnit.CommandPostsNonWormhole.Remove(unit);

                if (otherUnit.MilitaryShips.Contains(unit))
                    otherUnit.MilitaryShips.Remove(unit);

                switch (unit.Type)
                {
                    case ForegroundObjectType.EngineerDrone:
                    case ForegroundObjectType.EngineerDroneII:
                    case ForegroundObjectType.EngineerDroneIII:
                    case ForegroundObjectType.ExperimentalEngineer:
                        if (otherUnit.Engineers.Contains(unit))
                            otherUnit.Engineers.Remove(unit);
                        break;

                    case ForegroundObjectType.MineLayer:
                    case ForegroundObjectType.RemainsRebuilderNonCloaked:
                        if (otherUnit.RemainsRebuilders.Contains(unit))
                            otherUnit.RemainsRebuilders.Remove(unit);
                        break;

                    case ForegroundObjectType.RadarJammer:
                        if (otherUnit.EnemyRadarJammers.Contains(unit))
                            otherUnit.EnemyRadarJammers.Remove(unit);
                        break;
                }
            }
            #endregion
            #endregion
        }

        /// <summary>
        /// Returns 0 for types never seen on this planet instead of throwing on a missing key.
        /// </summary>
        public int GetNumberShipsOfType(ForegroundObjectType ShipType)
        {
            if (ShipTypeCounts.ContainsKey(ShipType))
                return ShipTypeCounts[ShipType];
            else
                return 0;
        }

        /// <summary>
        /// Returns the ship count above which GetCanReinforce says no. It starts from command posts
        /// and stations, then clamps, then may raise the result on original home planets by
        /// difficulty.
        /// </summary>
        public int GetShipCap(AIPlayer Player)
        {
            // Core AI planets and original home planets get the higher upper limit.
            bool hqPlanet = Planet != null && (Planet.WasOriginallyHomePlanet || Planet.IsCoreAIPlanet);
            // Both lists include allied structures, so allies' posts and stations raise this
            // player's cap too.
            int ComNum = CommandPostsNonWormhole.Count + CommandStations.Count;
            int ret = ComNum * 150;

            // Example: 1 command post gives 150, raised to the floor of 200; no command structures
            // also gives 200.
            if (ret < 200)
                ret = 200;

            // Example: 10 structures give 1500, cut to 1300 on an hq planet or 1000 elsewhere.
            if (hqPlanet)
            {
                if (ret > 1300)
                    ret = 1300;
            }
            else 
                if (ret > 1000)
                    ret = 1000;

            // Only original home planets get these difficulty floors, and they only raise the
            // value. Example: 3 structures give 450; at difficulty 8 that becomes 800. At
            // difficulty 3 or below nothing changes.
            if (Planet.WasOriginallyHomePlanet)
            {
                if (Player.AIDifficulty >= 9)
                {
                    if (ret < 1000)
                        ret = 1000;
                }
                else
                    if (Player.AIDifficulty >= 8)
                    {
                        if (ret < 800)
                            ret = 800;
                    }
                    else
                        if (Player.AIDifficulty >= 7)
                        {
                            if (ret < 600)
                                ret = 600;
                        }
                        else
                            if (Player.AIDifficulty >= 6)
                            {
                                if (ret < 400)
                                    ret = 400;
                            }
                            else
                                if (Player.AIDifficulty >= 4)
                                {
                                    if (ret < 300)
                                        ret = 300;
                                }
            }

            return ret;
        }

        /// <summary>
        /// Mine cap from command structures with a floor and a planet-based upper limit. The
        /// Mine_Enthusiast AI type replaces the result outright.
        /// </summary>
        public int GetMineCap(AIPlayer Player, bool CalculateMax)
        {
            bool hqPlanet = Planet != null && (Planet.WasOriginallyHomePlanet || Planet.IsCoreAIPlanet);
            // With CalculateMax the structure count is fixed at 100 instead of being read from the
            // lists.
            int ComNum = CalculateMax ? 100 : CommandPostsNonWormhole.Count + CommandStations.Count;
            int ret = ComNum * 10;

            // Example: 2 structures give 20, raised to 200. The cap below then brings it to 100 on
            // an hq planet or 50 elsewhere.
            if (ret < 200)
                ret = 200;

            // Upper limit is 100 on home or core planets and 50 elsewhere.
            if (hqPlanet)
            {
                if (ret > 100)
                    ret = 100;
            }
            else
                if (ret > 50)
                    ret = 50;

            // For Mine_Enthusiast AIs the clamped value is discarded: 300 on hq planets, 150
            // elsewhere.
            switch (Player.AIType)
            {
                case AIType.Mine_Enthusiast:
                    if (hqPlanet)
                        ret = 300;
                    else
                        ret = 150;
                    break;
            }

            return ret;
        }

        /// <summary>
        /// Applies the same steps and numbers as GetMineCap, including the Mine_Enthusiast
        /// override.
        /// </summary>
        public int GetTurretCap(AIPlayer Player, bool CalculateMax)
        {

            bool hqPlanet = Planet != null && (Planet.WasOriginallyHomePlanet || Planet.IsCoreAIPlanet);
            int ComNum = CalculateMax ? 100 : CommandPostsNonWormhole.Count + CommandStations.Count;
            int ret = ComNum * 10;

            if (ret < 200)
                ret = 200;

            if (hqPlanet)
            {
                if (ret > 100)
                    ret = 100;
            }
            else
                if (ret > 50)
                    ret = 50;

            switch (Player.AIType)
            {
                case AIType.Mine_Enthusiast:
                    if (hqPlanet)
                        ret = 300;
                    else
                        ret = 150;
                    break;
            }

            return ret;
        }

        /// <summary>
        /// Reinforcement is allowed while the player's own unit count is at or below the ship cap.
        /// </summary>
        public bool GetCanReinforce(AIPlayer Player)
        {
            // Example: with a cap of 200, 200 units still allow reinforcing and 201 do not. Units
            // counts only this player's units, while the cap also counts allied structures.
            if (Units.Count > GetShipCap(Player))
                return false;
            else
                return true;
        }
    }

}
