/*
 * Keeps one player's units on one planet sorted into many lists, with running counts by unit type
 * and by ship type and a summed firepower figure, for AI decisions. AddShip and RemoveShip
 * classify a unit into this rollup's lists and also push it into the rollups of the other players
 * on the same planet. Opposing rollups get it in their Enemy lists, and same-team rollups get it
 * in shared lists such as command stations, warp gates and counters. Because of that, many lists
 * here hold other players' units, while Units holds only this player's own. The cap methods turn
 * command post and station counts into ship, mine and turret limits, and GetCanReinforce compares
 * Units.Count with the ship limit.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
///    Keeps the per-player rollup of the units on one planet, along with the allied and enemy tallies that depend on them.
/// </summary>
public class AIUnitRollup: IAIData
{

    /// <summary>
    /// Set once by the constructor; its Units array is where AddShip finds the other players'
    /// rollups, and its home and core flags shape the caps.
    /// </summary>
    public AIPlanet Planet;


    /// <summary>
    /// Replaced by the constructor argument; AddShip and RemoveShip ignore any unit whose
    /// PlayerNumber differs from this value.
    /// </summary>
    public int PlayerNumber = -1;

        // empire totals
    public List<AIUnit> AllCommandStations = new List<AIUnit>();
    /// <summary>
    /// Holds this player's command stations plus those pushed in by same-team rollups;
    /// AllCommandStations also receives enemy stations from opposing rollups.
    /// </summary>
    public List<AIUnit> CommandStations = new List<AIUnit>();
    public List<AIUnit> CommandPostsAll = new List<AIUnit>();
    /// <summary>
    /// Leaves out the WormholeCommandPost type; together with CommandStations its count drives the
    /// ship, mine and turret caps.
    /// </summary>
    public List<AIUnit> CommandPostsNonWormhole = new List<AIUnit>();
    public List<AIUnit> Guardians = new List<AIUnit>();
    public List<AIUnit> AntiStarships = new List<AIUnit>();
    public List<AIUnit> MyStarships = new List<AIUnit>();
    public List<AIUnit> ColonyShips = new List<AIUnit>();
    public List<AIUnit> WarpGatesWave = new List<AIUnit>();
    public List<AIUnit> WarpGatesReinforce = new List<AIUnit>();
    /// <summary>
    /// A unit counts as military when its AttackPower is above zero and its ShipType is not Scout;
    /// allied military units are added here too.
    /// </summary>
    public List<AIUnit> MilitaryShips = new List<AIUnit>();
    public List<AIUnit> ExtendedMobileMilitary = new List<AIUnit>();
    public List<AIUnit> ForceFields = new List<AIUnit>();
    public List<AIUnit> CounterMissiles = new List<AIUnit>();
    public List<AIUnit> CounterSnipers = new List<AIUnit>();
    public List<AIUnit> CounterNegativeEnergy = new List<AIUnit>();
    public List<AIUnit> LaserReducers = new List<AIUnit>();
    public List<AIUnit> CounterAll = new List<AIUnit>();
    public List<AIUnit> BaseShips = new List<AIUnit>();
    /// <summary>
    /// Only this player's units; it is the membership test that makes a second AddShip or
    /// RemoveShip of the same unit do nothing.
    /// </summary>
    public List<AIUnit> Units = new List<AIUnit>();
    /// <summary>
    /// Filled only with units that can move (MoveSpeed above zero) and whose data asks for
    /// non-combat tactics.
    /// </summary>
    public List<AIUnit> NonCombatUnits = new List<AIUnit>();
    

    /// <summary>
    /// Never written by this rollup's own AddShip; opposing rollups on the planet add their units
    /// here, and the other Enemy lists below, when they add them.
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
    /// <summary>
    /// Receives only ScienceLabIII units from opposing rollups.
    /// </summary>
    public List<AIUnit> EnemySuperThreatUnits = new List<AIUnit>();

    public List<AIUnit> Engineers = new List<AIUnit>();
    public List<AIUnit> MyExperimental = new List<AIUnit>();
    public List<AIUnit> MySupportCorpsShips = new List<AIUnit>();

    public List<AIUnit> RemainsRebuilders = new List<AIUnit>();
    public List<AIUnit> MyMines = new List<AIUnit>();
    public List<AIUnit> MyTurrets = new List<AIUnit>();

    /// <summary>
    /// Counts per unit Type; an entry is created at zero on the first add of that type and only
    /// decremented afterwards, so it may sit at zero.
    /// </summary>
    public Dictionary<ForegroundObjectType, int> ShipTypeCounts = new Dictionary<ForegroundObjectType, int>();
    public Dictionary<ShipType, int> ShipShipTypeCounts = new Dictionary<ShipType, int>();

    /// <summary>
    /// Written by this rollup and also pushed into by both allied and opposing rollups, so it can
    /// hold units of any player on the planet with a reinforce bonus above zero.
    /// </summary>
    public List<AIUnit> ReinforceAccelerate = new List<AIUnit>();
    public List<AIUnit> AttacksForceFields = new List<AIUnit>();

    public List<AIUnit> UnitsWithUniqueBehavior = new List<AIUnit>();

    /// <summary>
    /// Running sum of own units' BasicFirePower; adding units worth 10 and 25 gives 35, and
    /// removing the 10 leaves 25.
    /// </summary>
    public FInt BasicFirepowerRating = Mat.Zero;
    public FInt WorkingAlliedFirepower = Mat.Zero;
    public FInt WorkingEnemyFirepower = Mat.Zero;

    /// <summary>
    /// Null until the first AddShip, which fills it from Planet.Units; RemoveShip reads it without
    /// a null check.
    /// </summary>
    public List<AIUnitRollup> Enemies;
    /// <summary>
    /// Built the same way as Enemies, from rollups on the same team as this player.
    /// </summary>
    public List<AIUnitRollup> Allies;
    public bool WorkingWasReinforced;



    /// <summary>
    /// Builds no Enemies or Allies lists; those wait for the first AddShip, so Planet.Units should
    /// hold the other players' rollups before then.
    /// </summary>
    public AIUnitRollup(int PlayerNumber, AIPlanet Planet)
    {
        this.PlayerNumber = PlayerNumber;
        this.Planet = Planet;
    }


    public static bool LOG_AIDEFENSIVE = false;

    
    /// <summary>
    ///    Only add a ship if we don't already see it.
    /// </summary>
    public void AddShip(AIUnit unit)
    {
        // Units owned by another player are ignored, so each unit lands only in its owner's rollup
        // and is pushed to the others from there.
        if (unit == null || unit.PlayerNumber != PlayerNumber)
            return;

        // Guards against double counting: without it a repeated add would raise the type counts
        // and firepower again and add the unit to the lists that skip their own Contains check.
        if (Units.Contains(unit))
            return;


        // The opponent list is built once, on the first add, from the slots in Planet.Units,
        // skipping empty slots and this rollup; a rollup placed into Planet.Units later is not
        // picked up.
        if (Enemies == null)
        {
            Enemies = new List<AIUnitRollup>();
            
            for (int EnemyPass = 0; EnemyPass < Planet.Units.Length; EnemyPass++)
            {
                AIUnitRollup Enemy = Planet.Units[EnemyPass];
                if (Enemy == null || Enemy == this)
                    continue;

                if (!AIPlayer.AreSameTeam(PlayerNumber, Enemy.PlayerNumber))
                    Enemies.Add(Enemy);
            }
        }

        // Built in the same single pass style; a rollup counts as an ally when
        // AIPlayer.AreSameTeam holds for the two player numbers.
        if (Allies == null)
        {
            Allies = new List<AIUnitRollup>();

            for (int AllyPass = 0; AllyPass < Planet.Units.Length; AllyPass++)
            {
                AIUnitRollup Ally = Planet.Units[AllyPass];
                if (Ally == null || Ally == this)
                    continue;

                if (AIPlayer.AreSameTeam(PlayerNumber, Ally.PlayerNumber))
                    Allies.Add(Ally);
            }
        }

        // No Contains check is used here because only the owner writes this list and the Units
        // guard above already stops a repeated add.
        if (unit.UnitData.IsStarship)
            MyStarships.Add(unit);

        if (unit.Type == ForegroundObjectType.AntiStarshipArachnid)
            AntiStarships.Add(unit);

        if (unit.UnitData.ShipType == ShipType.Guardian)
            Guardians.Add(unit);

        // A command station goes into both station lists, so allied and enemy views can be kept
        // apart in CommandStations and AllCommandStations.
        if (unit.UnitData.ShipType == ShipType.Command_Station)
        {
            CommandStations.Add(unit);
            AllCommandStations.Add(unit);
        }

        // Every command post goes into CommandPostsAll, but only non-wormhole posts count toward
        // the caps through CommandPostsNonWormhole.
        if (unit.UnitData.ShipType == ShipType.Command_Post)
        {
            CommandPostsAll.Add(unit);
            if (unit.Type != ForegroundObjectType.WormholeCommandPost)
                CommandPostsNonWormhole.Add(unit);
        }

        // Units built by direct placement are kept as base ships, whatever their ShipType.
        if (unit.UnitData.BuiltViaDirectPlacement)
            BaseShips.Add(unit);

        // Transports are grouped with colony ships.
        if (unit.UnitData.ShipType == ShipType.Colony_Ship || unit.UnitData.ShipType == ShipType.Transport)
            ColonyShips.Add(unit);

        // These lists check Contains before adding because allied rollups also write into them.
        if (unit.UnitData.CreatesForceField && !this.ForceFields.Contains(unit))
            this.ForceFields.Add(unit);

        if(unit.UnitData.FiresCounterMissiles && !this.CounterMissiles.Contains(unit))
            this.CounterMissiles.Add(unit);

        if (unit.UnitData.FiresCounterSniperFlares && !this.CounterSnipers.Contains(unit))
            this.CounterSnipers.Add(unit);

        if (unit.UnitData.FiresCounterDarkMatterFlares && !this.CounterNegativeEnergy.Contains(unit))
            this.CounterNegativeEnergy.Add(unit);

        if (unit.UnitData.ReducesLazers && !this.LaserReducers.Contains(unit))
            this.LaserReducers.Add(unit);

        if (unit.UnitData.AttractsAllIncomingShots && !CounterAll.Contains(unit))
            CounterAll.Add(unit);

        if (unit.UnitData.IsWarpGateReinforce && !WarpGatesReinforce.Contains(unit))
            WarpGatesReinforce.Add(unit);

        if (unit.UnitData.IsWarpGateWave && !WarpGatesWave.Contains(unit))
            WarpGatesWave.Add(unit);

        if (unit.UnitData.AIReinforceBonus > 0 && !ReinforceAccelerate.Contains(unit))
            ReinforceAccelerate.Add(unit);

        if (unit.UnitData.AIAttacksForceFields && !AttacksForceFields.Contains(unit))
            AttacksForceFields.Add(unit);

        if (unit.UnitData.AIUniqueBehavior && !UnitsWithUniqueBehavior.Contains(unit))
            UnitsWithUniqueBehavior.Add(unit);

        // MineLayer is grouped with the remains rebuilders, and each mine kind is counted along
        // with its remains form.
        switch (unit.Type)
        {
            case ForegroundObjectType.EngineerDrone:
            case ForegroundObjectType.EngineerDroneII:
            case ForegroundObjectType.EngineerDroneIII:
            case ForegroundObjectType.ExperimentalEngineer:

                if (!this.Engineers.Contains(unit))
                    this.Engineers.Add(unit);
                break;

            case ForegroundObjectType.MineLayer:
            case ForegroundObjectType.RemainsRebuilderNonCloaked:

                if (!this.RemainsRebuilders.Contains(unit))
                    this.RemainsRebuilders.Add(unit);

                break;

            case ForegroundObjectType.EMPMine:
            case ForegroundObjectType.EMPMineRemains:
            case ForegroundObjectType.AreaMine:
            case ForegroundObjectType.AreaMineRemains:
            case ForegroundObjectType.Mine:
            case ForegroundObjectType.MineRemains:

                if (!this.MyMines.Contains(unit))
                    this.MyMines.Add(unit);

                break;

        }

        // Turret membership comes from the IsTurret flag, not from a unit type.
        if (unit.UnitData.IsTurret && !MyTurrets.Contains(unit))
            MyTurrets.Add(unit);

        
        switch (unit.UnitData.ShipType)
        {
            case ShipType.Experimental:
          
                if (!this.MyExperimental.Contains(unit))
                    this.MyExperimental.Add(unit);

                break;
        }

        if (unit.UnitData.IsSupportShip)
            this.MySupportCorpsShips.Add(unit);


        // Units is added to only after the classification above; from here on Units.Contains
        // returns true, so another AddShip of this unit returns early.
        this.Units.Add(unit);
        if (unit.UnitData.MoveSpeed > 0 && unit.UnitData.AIUsesNonCombatTactics)
            this.NonCombatUnits.Add(unit);

        // Same military test that is applied again for allies further down.
        if (unit.UnitData.AttackPower > 0 && unit.UnitData.ShipType != ShipType.Scout)
        {
            if (!this.MilitaryShips.Contains(unit))
                this.MilitaryShips.Add(unit);
        }

        if (unit.UnitData.IsExtendedMobileMilitary && !ExtendedMobileMilitary.Contains(unit))
            ExtendedMobileMilitary.Add(unit);

        // get our numbers by ship type
        if (!this.ShipTypeCounts.ContainsKey(unit.Type)) this.ShipTypeCounts[unit.Type] = 0;
        // The count entry was seeded with zero just above on the first unit of this type; three
        // adds of the same Type leave it at 3.
        this.ShipTypeCounts[unit.Type]++;

        
        if (!this.ShipShipTypeCounts.ContainsKey(unit.UnitData.ShipType)) this.ShipShipTypeCounts[unit.UnitData.ShipType] = 0;
        // Same seeding and counting, keyed by ShipType instead of unit Type.
        this.ShipShipTypeCounts[unit.UnitData.ShipType]++;

        
        // Added to BasicFirepowerRating before the push to other rollups, and subtracted again by
        // RemoveShip.
        this.BasicFirepowerRating += unit.UnitData.BasicFirePower;

        // update all of the enemies
        for(int Pass=0;Pass<this.Enemies.Count;Pass++)
        {
            // Each opposing rollup receives this unit in its threat lists; a force field is listed
            // there only when it is not flagged as weak.
            var enemy = this.Enemies[Pass];

            if (!enemy.EnemyUnits.Contains(unit))
                enemy.EnemyUnits.Add(unit);

            if (unit.UnitData.IsStarship && !enemy.EnemyStarships.Contains(unit))
                enemy.EnemyStarships.Add(unit);

            if (unit.UnitData.IsMajorWeapon && !enemy.EnemyMajorWeapons.Contains(unit))
                enemy.EnemyMajorWeapons.Add(unit);

            if (unit.UnitData.IsWarpJammer && !enemy.EnemyWarpJammers.Contains(unit))
                enemy.EnemyWarpJammers.Add(unit);

            if (unit.UnitData.ShotIsSniper && !enemy.EnemySnipers.Contains(unit))
                enemy.EnemySnipers.Add(unit);

            if (unit.UnitData.ShotIsMissile && !enemy.EnemyMissileShips.Contains(unit))
                enemy.EnemyMissileShips.Add(unit);

            // Enemy command stations go only into the opponent's AllCommandStations, never into
            // its CommandStations.
            if (unit.UnitData.ShipType == ShipType.Command_Station && !enemy.AllCommandStations.Contains(unit))
                enemy.AllCommandStations.Add(unit);

            if (unit.UnitData.CreatesForceField && !unit.UnitData.IsWeakForceField && !enemy.EnemyForceFields.Contains(unit))
                enemy.EnemyForceFields.Add(unit);

            if (unit.UnitData.AIIsIrreplaceable && !enemy.EnemyIrreplaceables.Contains(unit))
                enemy.EnemyIrreplaceables.Add(unit);

            // Opposing rollups also track units with a reinforce bonus, in the same list the owner
            // and its allies use.
            if (unit.UnitData.AIReinforceBonus > 0 && !enemy.ReinforceAccelerate.Contains(unit))
                enemy.ReinforceAccelerate.Add(unit);

            // Both radar jammer types are listed as jammers; ScienceLabIII is the only type listed
            // as a super threat.
            switch (unit.Type)
            {
                case ForegroundObjectType.RadarJammer:
                case ForegroundObjectType.RadarJammerII:
                    if (!enemy.EnemyRadarJammers.Contains(unit))
                        enemy.EnemyRadarJammers.Add(unit);
                    break;

                case ForegroundObjectType.ScienceLabIII:
                    if (!enemy.EnemySuperThreatUnits.Contains(unit))
                        enemy.EnemySuperThreatUnits.Add(unit);
                    break;
            }

        }

        // update all of the allies
        for(int Pass=0;Pass<this.Allies.Count;Pass++)
        {
            // Allies receive only a subset of the lists: warp gates, reinforce and force field
            // helpers, counters, stations, posts, military, engineers and rebuilders; starships,
            // mines, turrets and experimentals stay with the owner.
            var ally = this.Allies[Pass];

            if (unit.UnitData.IsWarpGateReinforce && !ally.WarpGatesReinforce.Contains(unit))
                ally.WarpGatesReinforce.Add(unit);

            if (unit.UnitData.AIReinforceBonus > 0 && !ally.ReinforceAccelerate.Contains(unit))
                ally.ReinforceAccelerate.Add(unit);

            if (unit.UnitData.AIAttacksForceFields && !ally.AttacksForceFields.Contains(unit))
                ally.AttacksForceFields.Add(unit);

            if (unit.UnitData.IsWarpGateWave && !ally.WarpGatesWave.Contains(unit))
                ally.WarpGatesWave.Add(unit);

            if (unit.UnitData.CreatesForceField && !ally.ForceFields.Contains(unit))
                ally.ForceFields.Add(unit);

            if (unit.UnitData.FiresCounterMissiles && !ally.CounterMissiles.Contains(unit))
                ally.CounterMissiles.Add(unit);

            if (unit.UnitData.FiresCounterSniperFlares && !ally.CounterSnipers.Contains(unit))
                ally.CounterSnipers.Add(unit);

            if (unit.UnitData.FiresCounterDarkMatterFlares && !ally.CounterNegativeEnergy.Contains(unit))
                ally.CounterNegativeEnergy.Add(unit);

            if (unit.UnitData.ReducesLazers && !ally.LaserReducers.Contains(unit))
                ally.LaserReducers.Add(unit);

            if (unit.UnitData.AttractsAllIncomingShots && !ally.CounterAll.Contains(unit))
                ally.CounterAll.Add(unit);
            
            if (unit.UnitData.ShipType == ShipType.Command_Station && !ally.CommandStations.Contains(unit))
                ally.CommandStations.Add(unit);

            if (unit.UnitData.ShipType == ShipType.Command_Station && !ally.AllCommandStations.Contains(unit))
                ally.AllCommandStations.Add(unit);

            // The non-wormhole list is only updated inside this branch, so it is reached only when
            // the post was not yet in the ally's CommandPostsAll.
            if (unit.UnitData.ShipType == ShipType.Command_Post && !ally.CommandPostsAll.Contains(unit))
            {
                ally.CommandPostsAll.Add(unit);                

                if (unit.Type != ForegroundObjectType.WormholeCommandPost && !ally.CommandPostsNonWormhole.Contains(unit))
                    ally.CommandPostsNonWormhole.Add(unit);
            }            

            if (unit.UnitData.AttackPower > 0 && unit.UnitData.ShipType != ShipType.Scout && !ally.MilitaryShips.Contains(unit))
                ally.MilitaryShips.Add(unit);

            switch (unit.Type)
            {
                case ForegroundObjectType.EngineerDrone:
                case ForegroundObjectType.EngineerDroneII:
                case ForegroundObjectType.EngineerDroneIII:
                case ForegroundObjectType.ExperimentalEngineer:

                    if (!ally.Engineers.Contains(unit))
                        ally.Engineers.Add(unit);
                    break;

                case ForegroundObjectType.MineLayer:
                case ForegroundObjectType.RemainsRebuilderNonCloaked:

                    if (!ally.RemainsRebuilders.Contains(unit))
                        ally.RemainsRebuilders.Add(unit);

                    break;

            }
        }

 
    }

    /// <summary>
    /// Returns early unless the unit was added before; a unit in Units means AddShip has already
    /// run and built Enemies and Allies, which the loops below rely on.
    /// </summary>
    public void RemoveShip(AIUnit unit)
    {
        if (unit == null || unit.PlayerNumber != PlayerNumber)
            return;

        if (!Units.Contains(unit))
            return;

        // Most own lists are cleared by membership alone, so a unit is removed from them whatever
        // its data flags are now.
        if (this.MyStarships.Contains(unit))
            this.MyStarships.Remove(unit);

        if (AntiStarships.Contains(unit))
            AntiStarships.Remove(unit);

        if (this.Guardians.Contains(unit))
            this.Guardians.Remove(unit);

        if (this.CommandStations.Contains(unit))
            this.CommandStations.Remove(unit);

        if (this.AllCommandStations.Contains(unit))
            this.AllCommandStations.Remove(unit);

        if (this.CommandPostsAll.Contains(unit))
            this.CommandPostsAll.Remove(unit);

        if (CommandPostsNonWormhole.Contains(unit))
            this.CommandPostsNonWormhole.Remove(unit);

        if (this.BaseShips.Contains(unit))
            this.BaseShips.Remove(unit);

        if (this.ColonyShips.Contains(unit))
            this.ColonyShips.Remove(unit);

        if (this.ForceFields.Contains(unit))
            this.ForceFields.Remove(unit);

        if (this.CounterMissiles.Contains(unit))
            this.CounterMissiles.Remove(unit);

        if (this.CounterSnipers.Contains(unit))
            this.CounterSnipers.Remove(unit);

        if (this.CounterNegativeEnergy.Contains(unit))
            this.CounterNegativeEnergy.Remove(unit);

        if (this.LaserReducers.Contains(unit))
            this.LaserReducers.Remove(unit);

        if (this.CounterAll.Contains(unit))
            this.CounterAll.Remove(unit);

        if (this.MilitaryShips.Contains(unit))
            this.MilitaryShips.Remove(unit);

        if (this.ExtendedMobileMilitary.Contains(unit))
            this.ExtendedMobileMilitary.Remove(unit);

        if (this.WarpGatesReinforce.Contains(unit))
            this.WarpGatesReinforce.Remove(unit);

        if (this.WarpGatesWave.Contains(unit))
            this.WarpGatesWave.Remove(unit);

        if (this.ReinforceAccelerate.Contains(unit))
            ReinforceAccelerate.Remove(unit);

        if (this.AttacksForceFields.Contains(unit))
            AttacksForceFields.Remove(unit);

        if (UnitsWithUniqueBehavior.Contains(unit))
          UnitsWithUniqueBehavior.Remove(unit);

        switch (unit.Type)
        {
            case ForegroundObjectType.EngineerDrone:
            case ForegroundObjectType.EngineerDroneII:
            case ForegroundObjectType.EngineerDroneIII:
            case ForegroundObjectType.ExperimentalEngineer:

                if (this.Engineers.Contains(unit))
                    this.Engineers.Remove(unit);
                break;

            case ForegroundObjectType.MineLayer:
            case ForegroundObjectType.RemainsRebuilderNonCloaked:

                if (this.RemainsRebuilders.Contains(unit))
                    this.RemainsRebuilders.Remove(unit);

                break;

            case ForegroundObjectType.EMPMine:
            case ForegroundObjectType.EMPMineRemains:
            case ForegroundObjectType.AreaMine:
            case ForegroundObjectType.AreaMineRemains:
            case ForegroundObjectType.Mine:
            case ForegroundObjectType.MineRemains:

                if (this.MyMines.Contains(unit))
                    this.MyMines.Remove(unit);

                break;

            case ForegroundObjectType.RadarJammer:

                if (this.EnemyRadarJammers.Contains(unit))
                    this.EnemyRadarJammers.Remove(unit);

                break;

        }

        // Turret removal also depends on the IsTurret flag, unlike most lists above.
        if (unit.UnitData.IsTurret && MyTurrets.Contains(unit))
            MyTurrets.Remove(unit);        

        switch (unit.UnitData.ShipType)
        {
            case ShipType.Experimental:

                if (this.MyExperimental.Contains(unit))
                    this.MyExperimental.Remove(unit);

                break;
        }

        // List.Remove returns false when the unit is absent, so no Contains check is needed here.
        if (unit.UnitData.IsSupportShip)
            this.MySupportCorpsShips.Remove(unit);


        // Taking the unit out of Units makes a later RemoveShip of it return early and lets a
        // later AddShip accept it again.
        this.Units.Remove(unit);
        if (this.NonCombatUnits.Contains(unit))
            this.NonCombatUnits.Remove(unit);

        // get our numbers by ship type
        if (this.ShipTypeCounts.ContainsKey(unit.Type)) this.ShipTypeCounts[unit.Type]--;
        // Counts go down but their keys stay, so a type whose last unit left reads 0, the same
        // value GetNumberShipsOfType returns for a type never seen.
        if (this.ShipShipTypeCounts.ContainsKey(unit.UnitData.ShipType)) this.ShipShipTypeCounts[unit.UnitData.ShipType]--;
        // Mirrors the addition in AddShip using the unit's current BasicFirePower.
        this.BasicFirepowerRating -= unit.UnitData.BasicFirePower;


         // update all of the enemies
        for(int Pass=0;Pass<this.Enemies.Count;Pass++)
        {
            // Opposing rollups lose this unit from every list it could have been pushed into,
            // checked by membership only.
            var enemy = this.Enemies[Pass];

            if (enemy.EnemyUnits.Contains(unit))
                enemy.EnemyUnits.Remove(unit);

            if (enemy.EnemyStarships.Contains(unit))
                enemy.EnemyStarships.Remove(unit);

            if (enemy.EnemyMajorWeapons.Contains(unit))
                enemy.EnemyMajorWeapons.Remove(unit);

            if (enemy.EnemyWarpJammers.Contains(unit))
                enemy.EnemyWarpJammers.Remove(unit);

            if (enemy.EnemySnipers.Contains(unit))
                enemy.EnemySnipers.Remove(unit);

            if (enemy.EnemyMissileShips.Contains(unit))
                enemy.EnemyMissileShips.Remove(unit);

            if (enemy.AllCommandStations.Contains(unit))
                enemy.AllCommandStations.Remove(unit);

            if (enemy.EnemyForceFields.Contains(unit))
                enemy.EnemyForceFields.Remove(unit);

            if (enemy.EnemyIrreplaceables.Contains(unit))
                enemy.EnemyIrreplaceables.Remove(unit);

            if (enemy.ReinforceAccelerate.Contains(unit))
                enemy.ReinforceAccelerate.Remove(unit);

            switch (unit.Type)
            {

                case ForegroundObjectType.RadarJammer:
                case ForegroundObjectType.RadarJammerII:
                    if (enemy.EnemyRadarJammers.Contains(unit))
                        enemy.EnemyRadarJammers.Remove(unit);

                    break;

                case ForegroundObjectType.ScienceLabIII:

                    if (enemy.EnemySuperThreatUnits.Contains(unit))
                        enemy.EnemySuperThreatUnits.Remove(unit);

                    break;
            }
    
        }


        // update all of the allies
        for(int Pass=0;Pass<this.Allies.Count;Pass++)
        {
            // Same-team rollups lose the unit from each shared list it could have been added to.
            var ally = this.Allies[Pass];
            
            if (ally.WarpGatesReinforce.Contains(unit))
                ally.WarpGatesReinforce.Remove(unit);

            if (ally.WarpGatesWave.Contains(unit))
                ally.WarpGatesWave.Remove(unit);

            if (ally.ReinforceAccelerate.Contains(unit))
                ally.ReinforceAccelerate.Remove(unit);

            if (ally.AttacksForceFields.Contains(unit))
                ally.AttacksForceFields.Remove(unit);

            if (ally.ForceFields.Contains(unit))
                ally.ForceFields.Remove(unit);

            if (ally.CounterMissiles.Contains(unit))
                ally.CounterMissiles.Remove(unit);

            if (ally.CounterSnipers.Contains(unit))
                ally.CounterSnipers.Remove(unit);

            if (ally.CounterNegativeEnergy.Contains(unit))
                ally.CounterNegativeEnergy.Remove(unit);

            if (ally.LaserReducers.Contains(unit))
                ally.LaserReducers.Remove(unit);

            if (ally.CounterAll.Contains(unit))
                ally.CounterAll.Remove(unit);

            if (ally.CommandStations.Contains(unit))
                ally.CommandStations.Remove(unit);

            if (ally.AllCommandStations.Contains(unit))
                ally.AllCommandStations.Remove(unit);

            if (ally.CommandPostsAll.Contains(unit))
                ally.CommandPostsAll.Remove(unit);

            if (ally.CommandPostsNonWormhole.Contains(unit))
                ally.CommandPostsNonWormhole.Remove(unit);

            if (ally.MilitaryShips.Contains(unit))
                ally.MilitaryShips.Remove(unit);

            switch (unit.Type)
            {
                case ForegroundObjectType.EngineerDrone:
                case ForegroundObjectType.EngineerDroneII:
                case ForegroundObjectType.EngineerDroneIII:
                case ForegroundObjectType.ExperimentalEngineer:

                    if (ally.Engineers.Contains(unit))
                        ally.Engineers.Remove(unit);
                    break;

                case ForegroundObjectType.MineLayer:
                case ForegroundObjectType.RemainsRebuilderNonCloaked:

                    if (ally.RemainsRebuilders.Contains(unit))
                        ally.RemainsRebuilders.Remove(unit);

                    break;

                case ForegroundObjectType.RadarJammer:

                    if (ally.EnemyRadarJammers.Contains(unit))
                        ally.EnemyRadarJammers.Remove(unit);

                    break;

            }
        }

    }


    /// <summary>
    /// Returns 0 both for a type never added and for a type whose units were all removed.
    /// </summary>
    public int GetNumberShipsOfType(ForegroundObjectType ShipType)
    {
        if (this.ShipTypeCounts.ContainsKey(ShipType))
            return this.ShipTypeCounts[ShipType];

        return 0;
    }


    /// <summary>
    /// Post count mixes non-wormhole posts and stations, allied ones included; with 3 such
    /// buildings and a per-post scale of 20 the cap starts at 60, is raised to the minimum if
    /// lower, then clamped to the core-or-home maximum or the normal maximum.
    /// </summary>
    public int GetShipCap(AIPlayer Player)
    {
        bool IsSpecial = this.Planet != null && (this.Planet.WasOriginallyHomePlanet || this.Planet.IsCoreAIPlanet);
        int PostCount = this.CommandPostsNonWormhole.Count + this.CommandStations.Count;

        int Ret = PostCount * AILoop.Instance.UnitCapScale.AIShipCapPerPost;

        if (Ret < AILoop.Instance.UnitCapScale.AIShipCapMinimum)
            Ret = AILoop.Instance.UnitCapScale.AIShipCapMinimum;

        if (IsSpecial)
        {
            if (Ret > AILoop.Instance.UnitCapScale.AIShipCapMaxCoreOrHome)
                Ret = AILoop.Instance.UnitCapScale.AIShipCapMaxCoreOrHome;
        }
        else if (Ret > AILoop.Instance.UnitCapScale.AIShipCapMaxNormal)
            Ret = AILoop.Instance.UnitCapScale.AIShipCapMaxNormal;

        // cap is higher for home planets
        if (this.Planet.WasOriginallyHomePlanet)
        {
            // The home planet floor is applied after the maximum clamp, so it can lift the cap
            // above that maximum: difficulty 9 or more gives at least 1000, 8 gives 800, 7 gives
            // 600, 6 gives 400, 4 or 5 gives 300, and below 4 no floor.
            if (Player.AIDifficulty >= 9)
            {
                if (Ret < 1000)
                    Ret = 1000;
            }
            else if (Player.AIDifficulty >= 8)
            {
                if (Ret < 800)
                    Ret = 800;
            }
            else if (Player.AIDifficulty >= 7)
            {
                if (Ret < 600)
                    Ret = 600;
            }
            else if (Player.AIDifficulty >= 6)
            {
                if (Ret < 400)
                    Ret = 400;
            }
            else if (Player.AIDifficulty >= 4)
            {
                if (Ret < 300)
                    Ret = 300;
            }
        }



        return Ret;
    }


    /// <summary>
    /// With CalculateMax the post count is fixed at 100, so the product of 1000 is always clamped
    /// down to the ceiling: 100 on home or core planets, 50 elsewhere.
    /// </summary>
    public int GetMineCap(AIPlayer Player, bool CalculateMax)
    {
        bool IsSpecial = this.Planet != null && (this.Planet.WasOriginallyHomePlanet || this.Planet.IsCoreAIPlanet);

        int PostCount;
        if (CalculateMax)
            PostCount = 100;   // for supporting naval mine hollow replanting
        else
            PostCount = this.CommandPostsNonWormhole.Count + this.CommandStations.Count;

        // Each post allows 10 mines; 3 posts give 30, raised to AIShipCapMinimum if that is
        // larger, then clamped to 100 or 50.
        int Ret = PostCount * 10;

        if (Ret < AILoop.Instance.UnitCapScale.AIShipCapMinimum)
            Ret = AILoop.Instance.UnitCapScale.AIShipCapMinimum;

        if(IsSpecial)
        {
            if (Ret > 100)
                Ret = 100;
        }
        else if (Ret > 50)
            Ret = 50;

        // A Mine_Enthusiast AI ignores the sum above and gets a flat 300 on home or core planets
        // and 150 elsewhere, even above the usual ceilings.
        switch (Player.AIType)
        {
            case AIType.Mine_Enthusiast:
                if (IsSpecial)
                    Ret = 300;
                else
                    Ret = 150;
                break;
        }

        return Ret;
    }

    /// <summary>
    /// Uses the same arithmetic as GetMineCap, with 10 per post, the same minimum and ceilings, and
    /// the same Mine_Enthusiast override.
    /// </summary>
    public int GetTurretCap(AIPlayer Player, bool CalculateMax)
    {
        bool IsSpecial = this.Planet != null && (this.Planet.WasOriginallyHomePlanet || this.Planet.IsCoreAIPlanet);

        int PostCount;
        if (CalculateMax)
            PostCount = 100;
        else
            PostCount = this.CommandPostsNonWormhole.Count + this.CommandStations.Count;

        int Ret = PostCount * 10;

        if (Ret < AILoop.Instance.UnitCapScale.AIShipCapMinimum)
            Ret = AILoop.Instance.UnitCapScale.AIShipCapMinimum;

        if (IsSpecial)
        {
            if (Ret > 100)
                Ret = 100;
        }
        else if (Ret > 50)
            Ret = 50;

        switch (Player.AIType)
        {
            case AIType.Mine_Enthusiast:
                if (IsSpecial)
                    Ret = 300;
                else
                    Ret = 150;
                break;
        }

        return Ret;
    }


    /// <summary>
    ///   Counts the ships here; if we've got too many ships, we need to stop building more ships.
    /// </summary>
    /// <returns></returns>
    public bool GetCanReinforce(AIPlayer Player)
    {            

         // Compares only this player's own units with a cap that counts allied posts too; the test
         // is strictly greater, so with a cap of 300 reinforcing is still allowed at 300 units and
         // refused at 301.
         if (this.Units.Count > this.GetShipCap(Player))
            return false;


        return true;        
    }



	
}
