/*
 * Mirrors a game-side ForegroundObject into an AI-side AIUnit. On the game host, SendStateToAI
 * copies a snapshot of the object into an AIUnitData and queues it as a "Unit" AI command keyed by
 * the object number. SendMissionDataToAI queues the object's subroutine missions as one joined
 * string. ReadStateAtAI then applies a snapshot to an AIUnit: it moves the unit between planet
 * rollups and resolves guard, target and wormhole numbers into AIUnit and AIPlanet references
 * through AILoop.Instance. RecalculateIsProtectedBy derives protection flags and nearby firepower
 * from the current planet's rollup, and the attack helpers combine UnitType stats with this unit's
 * state to score targets.
 */
using System;
using System.Collections.Generic;


namespace AIWar
{
    public class AIUnit : IAIData
    {
        /// <summary>
        /// Builds an AIUnitData snapshot from obj and queues it for the AI loop. The refresh flag
        /// is cleared before any early return, so unowned, dead or to-be-removed objects, and calls
        /// on a non-host, all count as handled and are not retried until the flag is set again.
        /// </summary>
        public static void SendStateToAI( ForegroundObject obj )
        {
            if ( obj == null ) return;
            obj.IsAIRefreshNeeded = false; //As soon as the receipt is made, then don't send again_
            if ( obj.PlayerNumber < 0 ) return;
            if ( !Game.Instance.IsGameHost ) return; //If you're not the game host, then don't bother - the other data you might possibly use won't be there
            if ( obj.Health <= 0 || obj.ToBeRemoved ) return; //Don't bother sending these objects
            AIUnitData unitData = new AIUnitData();
            unitData.PlayerNumber = obj.PlayerNumber;
            unitData.Type = obj.Type;
            unitData.LocationCenter = obj.LocationCenter;
            unitData.DestinationPoint = obj.DestinationPoint;
            // A unit in cold storage reports that planet ahead of its current one. With neither,
            // -1 is sent, and the PlanetNumber setter on the AI side then finds no planet.
            unitData.PlanetNumber = obj.ColdStoragePlanet != null ? obj.ColdStoragePlanet.PlanetNumber : ( obj.CurrentPlanet == null ? -1 : obj.CurrentPlanet.PlanetNumber );
            unitData.CloakingLevel = obj.CloakingLevel;
            unitData.ActionStatus = obj.ActionStatus;
            // Only a player-chosen target is sent; an automatically chosen target is reported as
            // -1, the same as having no target.
            unitData.ObjectToKillNumber = ( obj.ObjectToKill == null || !obj.ObjectToKillSetByPlayer ) ? -1 : obj.ObjectToKill.FGObjectNumber;
            unitData.Health = obj.Health;
            int CurrentForceFieldRadius = obj.CurrentForceFieldRadius; //We need to save this just before sending it over.  In terms of performance and race condition avoidance, this is safest
            unitData.CurrentForceFieldRadius = CurrentForceFieldRadius;
            unitData.GuardingObjectNumber = ( obj.GuardingObject == null ) ? -1 : obj.GuardingObject.FGObjectNumber;
            unitData.BeingCoordinatedByGuardedObject = obj.CoordinatingShip != null && obj.CoordinatingShip == obj.GuardingObject; //If something is coordinating this object, and that something is the object I'm guarding - basically if I have a partner that goes with me
            unitData.NumberOfCoordinatedShips = ( obj.CoordinatedShips == null ) ? 0 : obj.CoordinatedShips.Count;
            unitData.CurrentCommandCount = ( obj.CurrentCommands == null ) ? 0 : obj.CurrentCommands.Count;
            unitData.IsSpecialForces = obj.IsSpecialForces;
            unitData.IsDestinationAIBlocking = obj.IsDestinationAIBlocking;
            unitData.EngineDamage = obj.EngineDamage;
            unitData.EffectiveMoveSpeed = obj.EffectiveMoveSpeed;
            unitData.EffectiveShieldBoostedCount = obj.EffectiveShieldBoostedCount;
            unitData.IsForceFieldOn = obj.IsForceFieldOn;
            unitData.IsSettledAtLocation = obj.IsSettledAtLocation;
            unitData.HasUnitsInTractorBeam = obj.TractorBeamObjects != null && obj.TractorBeamObjects.Count > 0;
            // The AI side's LastDamagedGameSecond is fed from the object's LastAngeredGameSecond.
            unitData.LastDamagedGameSecond = obj.LastAngeredGameSecond;
            // Only the first queued command is examined. It yields a planet number only when it is
            // a wormhole command whose target planet differs from the current planet; otherwise
            // the result is -1.
            if ( obj.CurrentCommands == null || obj.CurrentCommands.Count == 0 ) {
                unitData.NextWormholePathPlanetNumber = -1;
            } else { // We get the target_planet of the currently wormhole_command 
                UnitCommand wormholeCommand = obj.CurrentCommands[ 0 ];
                if ( wormholeCommand.Type == UnitCommandType.Wormhole && wormholeCommand.TargetPlanet != null &&
                    wormholeCommand.TargetPlanet != obj.CurrentPlanet ) {
                    unitData.NextWormholePathPlanetNumber = wormholeCommand.TargetPlanet.PlanetNumber;
                } else {
                    unitData.NextWormholePathPlanetNumber = -1;
                }
            }
            unitData.WaitPoint = obj.WaitPoint;
            unitData.IsFreeRoaming = obj.IsFreeRoaming;
            unitData.IsAttackMoving = obj.IsAttackMoving;
            unitData.IsSelfBuilding = obj.IsSelfBuilding;
            unitData.IsBuyQueueEnabled = obj.IsBuyQueueEnabled;
            unitData.IsProtectedByExoShield = obj.ProtectingExoShield != null && obj.ProtectingExoShield.IsForceFieldOn;
            unitData.SubroutineType = obj.SubroutineType;
            // Module types are sent only for units with a subroutine, and each empty module slot
            // becomes None so indexes line up with obj.Modules. Without modules, ModuleTypes stays
            // null, which ReadStateAtAI treats as keep-previous.
            if ( unitData.SubroutineType != AISubroutineType.None ) {
                if ( obj.Modules != null && obj.Modules.Length > 0 ) {
                    unitData.ModuleTypes = new ForegroundObjectType[ obj.Modules.Length ];
                    for ( int i = 0; i < obj.Modules.Length; i++ ) {
                        ForegroundObject thisModule = obj.Modules[ i ];
                        if ( thisModule == null )
                            unitData.ModuleTypes[ i ] = ForegroundObjectType.None;
                        else
                            unitData.ModuleTypes[ i ] = thisModule.Type;
                    }
                }
            }
            AILoop.Instance.QueueAICommand( AICommand.Create( "Unit", obj.FGObjectNumber, unitData ) );
        }
        /// <summary>
        /// Applies a snapshot from SendStateToAI to this unit. The owner block runs first because
        /// the PlanetNumber setter files the ship under Units[PlayerNumber], so this order keeps
        /// the unit in its new owner's rollup. After copying the plain fields, numbers are resolved
        /// to references, and the method throws if UnitType still could not be set.
        /// </summary>
        public void ReadStateAtAI( AIUnitData unitData )
        {
            if ( unitData == null ) return;

            int newOwner = unitData.PlayerNumber;
            // A changed owner, or a unit still of Type None, moves the unit from the old owner's
            // rollup on its current planet to the new owner's rollup. It also refreshes UnitType
            // from that owner's unit type table.
            if ( this.PlayerNumber != newOwner || this.Type == ForegroundObjectType.None )
            {
                if ( this.CurrentPlanet != null )
                    this.CurrentPlanet.Units[ this.PlayerNumber ].RemoveShip( this );
                this.PlayerNumber = newOwner;
                this.Type = unitData.Type;
                // UnitType is only looked up for a non-negative owner that has a player entry.
                // Otherwise it keeps its previous value, possibly null, which the check near the
                // end turns into an exception.
                if ( this.PlayerNumber >= 0 && AILoop.Instance.players[ this.PlayerNumber ] != null )
                    this.UnitType = AILoop.Instance.players[ this.PlayerNumber ].UnitTypes[ this.Type ];
                if ( this.CurrentPlanet != null )
                    this.CurrentPlanet.Units[ this.PlayerNumber ].AddShip( this );
            }
            // This comparison runs before PlanetNumber is assigned below, so the timestamp marks
            // the game second the unit arrived at a different planet.
            if ( this.PlanetNumber != unitData.PlanetNumber )
            {
                this.LastCurrentPlanetSetGameSecond = AILoop.Instance.GameSecond;
            }
            this.LocationCenter = unitData.LocationCenter;
            this.DestinationPoint = unitData.DestinationPoint;
            this.CloakingLevel = unitData.CloakingLevel;
            this.ActionStatus = unitData.ActionStatus;
            this.ObjectToKillNumber = unitData.ObjectToKillNumber;
            this.Health = unitData.Health;
            this.CurrentForceFieldRadius = unitData.CurrentForceFieldRadius;
            this.GuardingObjectNumber = unitData.GuardingObjectNumber;
            this.BeingCoordinatedByGuardedObject = unitData.BeingCoordinatedByGuardedObject;
            this.NumberOfCoordinatedShips = unitData.NumberOfCoordinatedShips;
            this.CurrentCommandCount = unitData.CurrentCommandCount;
            this.IsSpecialForces = unitData.IsSpecialForces;
            this.IsDestinationAIBlocking = unitData.IsDestinationAIBlocking;
            // Goes through the PlanetNumber setter, which moves the unit between planet rollups.
            this.PlanetNumber = unitData.PlanetNumber;
            this.EngineDamage = unitData.EngineDamage;
            this.EffectiveMoveSpeed = unitData.EffectiveMoveSpeed;
            this.EffectiveShieldBoostedCount = unitData.EffectiveShieldBoostedCount;
            this.IsForceFieldOn = unitData.IsForceFieldOn;
            this.IsSettledAtLocation = unitData.IsSettledAtLocation;
            this.HasUnitsInTractorBeam = unitData.HasUnitsInTractorBeam;
            this.LastDamagedGameSecond = unitData.LastDamagedGameSecond;
            this.IsFreeRoaming = unitData.IsFreeRoaming;
            this.IsAttackMoving = unitData.IsAttackMoving;
            this.IsSelfBuilding = unitData.IsSelfBuilding;
            this.IsBuyQueueEnabled = unitData.IsBuyQueueEnabled;
            this.IsProtectedByExoShield = unitData.IsProtectedByExoShield;
            this.SubroutineType = unitData.SubroutineType;
            // A null or empty ModuleTypes leaves the previous array in place.
            if ( unitData.ModuleTypes != null && unitData.ModuleTypes.Length > 0 )
                this.ModuleTypes = unitData.ModuleTypes;

            // Registers this unit in the guarded unit's ObjectsGuardingThis list, which is created
            // on first use. The Contains check keeps repeated reads from adding duplicates, and
            // this method only ever adds entries.
            this.GuardingObject = AILoop.Instance.TryGetAIUnit( this.GuardingObjectNumber );
            if ( this.GuardingObject != null )
            {
                if ( this.GuardingObject.ObjectsGuardingThis == null )
                    this.GuardingObject.ObjectsGuardingThis = new List<AIUnit>();
                if ( !this.GuardingObject.ObjectsGuardingThis.Contains( this ) )
                    this.GuardingObject.ObjectsGuardingThis.Add( this );
            }
            else
            {
                // With no resolvable guard target, the unit is treated as guarding itself.
                // Coordination with a guarded object is cleared because there is none.
                this.GuardingObject = this;
                this.BeingCoordinatedByGuardedObject = false;
            }

            this.ObjectToKill = AILoop.Instance.TryGetAIUnit( this.ObjectToKillNumber );
            if ( this.ObjectToKill != null )
            {
                // Flags targets whose ship type is Command_Station or whose type is SuperFortress.
                this.IsAttackingCommandStation = this.ObjectToKill.UnitType.ShipType == ShipType.Command_Station || this.ObjectToKill.UnitType.Type == ForegroundObjectType.SuperFortress;
            }
            else
            {
                this.IsAttackingCommandStation = false;
            }

            NextWormholePathPlanetNumber = unitData.NextWormholePathPlanetNumber;
            NextWormholePathPlanet = AILoop.Instance.TryGetAIPlanet( NextWormholePathPlanetNumber );
            WaitPoint = unitData.WaitPoint;
            // A remembered done-waiting planet is cleared once the unit is on a different planet;
            // -1 means none.
            if (DoneWaitingOnPlanetNumber >= 0 && DoneWaitingOnPlanetNumber != PlanetNumber) {
                DoneWaitingOnPlanetNumber = -1;
            }
            if ( UnitType == null )
                throw new Exception( "UnitType null on ship " + FGObjectNumber + ", of type " + Type + ", belonging to player " + PlayerNumber );

            // LastAICommand is reset to 0 on every state update.
            LastAICommand = 0;
        }

        /// <summary>
        /// Queues obj's subroutine missions as one string, each serialized and separated by '|';
        /// for example, two missions serializing to A and B give "A|B". It shares the guards and
        /// flag clearing of SendStateToAI and sends nothing when the mission list is null or empty.
        /// </summary>
        public static void SendMissionDataToAI( ForegroundObject obj )
        {
            if ( obj == null ) return;
            obj.IsAIRefreshNeeded = false; //As soon as the receipt is made, then don't send again_
            if ( obj.PlayerNumber < 0 ) return;
            if ( !Game.Instance.IsGameHost ) return; //If you're not the game host, then don't bother - the other data you might possibly use won't be there
            if ( obj.Health <= 0 || obj.ToBeRemoved ) return; //Don't bother sending these objects

            if ( obj.SubroutineMissions != null && obj.SubroutineMissions.Count > 0 )
            {
                string missionStr = "";
                // isFirst places the separator only between entries, not before the first one.
                bool isFirst = true;
                foreach ( AISubroutineMissionDescription desc in obj.SubroutineMissions )
                {
                    if ( isFirst )
                        isFirst = false;
                    else
                        missionStr += "|";
                    missionStr += desc.SerializeToString();
                }
                if ( missionStr != "" )
                    AILoop.Instance.QueueAICommand( AICommand.Create( "SetInitialMissionsForUnit", obj.FGObjectNumber, missionStr ) );
            }
        }

        //------------------------------------------------------------------
        public int FGObjectNumber = -1;
        public int PlayerNumber = -1;
        public ForegroundObjectType Type;
        public ZenmevelPoint LocationCenter = ZenmevelPoint.Create( 0, 0 );
        public ZenmevelPoint DestinationPoint = ZenmevelPoint.Create( 0, 0 );
        public ZenmevelPoint WaitPoint = ZenmevelPoint.Create( 0, 0 );
        /// <summary>
        /// Backing field for PlanetNumber, where -1 means no planet. Write through the property so
        /// CurrentPlanet and the rollups stay in step.
        /// </summary>
        private int planetNumber = -1;
        /// <summary>
        /// Set by the PlanetNumber setter from AILoop.Instance.TryGetAIPlanet.
        /// </summary>
        public AIPlanet CurrentPlanet;
        public bool BeingCoordinatedByGuardedObject;
        public int NumberOfCoordinatedShips;
        public bool IsSpecialForces;
        public bool IsDestinationAIBlocking;
        public bool IsForceFieldOn;
        public bool HasUnitsInTractorBeam;
        public bool IsFreeRoaming;
        public bool IsAttackMoving;
        public bool IsSelfBuilding;
        public bool IsBuyQueueEnabled;
        public bool IsProtectedByExoShield;
        public ActionStatus ActionStatus; //This is now the action status of the CurrentCommands[0], not always what you were last doing, and perhaps not even what you're doing 'now'
        public int LastCurrentPlanetSetGameSecond;
        public int ObjectToKillNumber = -1;
        public int GuardingObjectNumber = -1;
        public int Health = -1;
        public int LastDamagedGameSecond;
        public int CurrentForceFieldRadius;
        public int EffectiveMoveSpeed;
        public int EffectiveShieldBoostedCount;
        public CloakingLevel CloakingLevel;
        public int EngineDamage = -1;
        /// <summary>
        /// Resolved from GuardingObjectNumber in ReadStateAtAI. It falls back to this unit itself,
        /// so it is not null after a read.
        /// </summary>
        public AIUnit GuardingObject;
        public AIUnit ObjectToKill;
        public List<AIUnit> ObjectsGuardingThis; // only set up for objects that are being guarded
        public AIPlanet NextWormholePathPlanet;
        public int NextWormholePathPlanetNumber = -1;

        /// <summary>
        /// The per-owner unit type looked up in ReadStateAtAI. The helpers below dereference it
        /// without a null check.
        /// </summary>
        public ForegroundUnitType UnitType;
        public FInt NearbyMilitaryUnitPower = Mat.Zero;
        public bool IsProtectedByCounterMissiles;
        public bool IsProtectedByCounterSnipers;
        public bool IsProtectedByCounterDarkMatter;
        public bool IsProtectedByLaserReducers;
        public bool IsProtectedByCounterAll;
        /// <summary>
        /// Set by RecalculateIsProtectedBy to the first strong force field covering this unit, or
        /// null when there is none.
        /// </summary>
        public AIUnit ProtectedByStrongForceField = null;
        public int DoneWaitingOnPlanetNumber = -1;
        public bool IsSettledAtLocation;
        public bool IsAttackingCommandStation;
        public bool IsRadarJammed;
        public AISubroutineType SubroutineType;
        public List<AISubroutineMissionDescription> SubroutineMissions;
        public ForegroundObjectType[] ModuleTypes;
        
        /// <summary>
        /// Recomputes per-pass values from the current planet's rollup for this unit's owner.
        /// Everything is reset first, so each early return (no planet, no rollup, no enemy units)
        /// leaves the unit unprotected with zero nearby power. Each protector list stops at the
        /// first member that has finished building, has its buy queue enabled and lies within its
        /// own type's CounterShooterRadius of this unit.
        /// </summary>
        public void RecalculateIsProtectedBy(bool CalculateNearbyUnitFirepower) //True if a CounterMissile, CounterSniper, CounterDarkMatter or LaserReducer is within range
        {
            //Reset all values back to false.
            this.IsProtectedByCounterMissiles = false;
            this.IsProtectedByCounterSnipers = false;
            this.IsProtectedByCounterDarkMatter = false;
            this.IsProtectedByLaserReducers = false;
            this.IsProtectedByCounterAll = false;
            this.ProtectedByStrongForceField = null;
            this.NearbyMilitaryUnitPower = Mat.Zero; //Reset to 0 to recalculate.
            this.AttackedByCount = 0; //this is reset here since this is the first loop examining all units one at a time and is always called at the beginning of a loop so there's never a phase of looping when this would incorrectly be zero.
            this.IsRadarJammed = false;

            if ( this.CurrentPlanet == null ) return;
            AIUnitRollup rollup = this.CurrentPlanet.Units[ PlayerNumber ];
            if ( rollup == null ) return;
            // Radar jamming is set before the enemy-unit check, so it is still reported when the
            // rollup lists jammers but no enemy units.
            this.IsRadarJammed = rollup.EnemyRadarJammers.Count > 0;
            if ( rollup.EnemyUnits.Count == 0 ) return; //there's nothing we can be affected by here, so don't even check the individual members

            List<AIUnit> unitList = rollup.CounterMissiles;
            foreach ( AIUnit unit in unitList ) {
                if ( !unit.IsSelfBuilding && unit.IsBuyQueueEnabled && Mat.ApproxDistanceBetweenPointsFast( unit.LocationCenter, this.LocationCenter, unit.UnitType.CounterShooterRadius ) <= unit.UnitType.CounterShooterRadius ) {
                    this.IsProtectedByCounterMissiles = true;
                    break;
                }
            }
            unitList = rollup.CounterSnipers;
            foreach ( AIUnit unit in unitList ) {
                if ( !unit.IsSelfBuilding && unit.IsBuyQueueEnabled && Mat.ApproxDistanceBetweenPointsFast( unit.LocationCenter, this.LocationCenter, unit.UnitType.CounterShooterRadius ) <= unit.UnitType.CounterShooterRadius ) {
                    this.IsProtectedByCounterSnipers = true;
                    break;
                }
            }
            unitList = rollup.CounterNegativeEnergy;
            foreach ( AIUnit unit in unitList ) {
                if ( !unit.IsSelfBuilding && unit.IsBuyQueueEnabled && Mat.ApproxDistanceBetweenPointsFast( unit.LocationCenter, this.LocationCenter, unit.UnitType.CounterShooterRadius ) <= unit.UnitType.CounterShooterRadius ) {
                    this.IsProtectedByCounterDarkMatter = true;
                    break;
                }
            }
            unitList = rollup.LaserReducers;
            foreach ( AIUnit unit in unitList ) {
                if ( !unit.IsSelfBuilding && unit.IsBuyQueueEnabled && Mat.ApproxDistanceBetweenPointsFast( unit.LocationCenter, this.LocationCenter, unit.UnitType.CounterShooterRadius ) <= unit.UnitType.CounterShooterRadius ) {
                    this.IsProtectedByLaserReducers = true;
                    break;
                }
            }
            unitList = rollup.CounterAll;
            foreach ( AIUnit unit in unitList ) {
                if ( !unit.IsSelfBuilding && unit.IsBuyQueueEnabled && Mat.ApproxDistanceBetweenPointsFast( unit.LocationCenter, this.LocationCenter, unit.UnitType.CounterShooterRadius ) <= unit.UnitType.CounterShooterRadius ) {
                    this.IsProtectedByCounterAll = true;
                    break;
                }
            }
            // Units that create force fields themselves skip this search, which leaves
            // ProtectedByStrongForceField null. For other units, only fields that are switched on
            // and not weak count, and range comes from each field's current radius rather than its
            // type.
            if ( !UnitType.CreatesForceField ) {
                //Strong force field shields can block this and I can't myself create them, which means that weak force fields shouldn't protect me.
                unitList = rollup.ForceFields;
                foreach ( AIUnit unit in unitList ) {
                    //weak force fields are never visited here; otherwise we can return IsProtectedByStrongForceField true erroneously
                    if ( unit.IsForceFieldOn && !unit.UnitType.IsWeakForceField ) {
                        if ( !unit.IsSelfBuilding && unit.IsBuyQueueEnabled && Mat.ApproxDistanceBetweenPointsFast( unit.LocationCenter, this.LocationCenter, unit.CurrentForceFieldRadius ) <= unit.CurrentForceFieldRadius ) {
                            this.ProtectedByStrongForceField = unit;
                            break;
                        }
                    }
                }
            }

            // Sums the BasicFirePower of military ships within 20000 on both X and Y, which is a
            // square rather than a circle, skipping fully cloaked and self-building ships. This
            // unit is not excluded, so if it appears in MilitaryShips its own firepower is
            // included.
            if ( CalculateNearbyUnitFirepower ) {
                unitList = rollup.MilitaryShips;
                int count = rollup.MilitaryShips.Count;

                int unitX = this.LocationCenter.X;
                int unitZ = this.LocationCenter.Y;

                for ( int i = 0; i < count; i++ ) {
                    AIUnit otherUnit = unitList[ i ];
                    int diffOnX = otherUnit.LocationCenter.X - unitX;
                    if ( diffOnX < 0 ) diffOnX = 0 - diffOnX;
                    if ( diffOnX > 20000 ) continue;

                    int diffOnZ = otherUnit.LocationCenter.Y - unitZ;
                    if ( diffOnZ < 0 ) diffOnZ = 0 - diffOnZ;
                    if ( diffOnZ > 20000 ) continue;

                    if ( otherUnit.CloakingLevel == CloakingLevel.Full || otherUnit.IsSelfBuilding ) continue;

                    this.NearbyMilitaryUnitPower += otherUnit.UnitType.BasicFirePower;
                }
            }
        }

        /// <summary>
        /// Setting a new value removes the unit from its current planet's rollup for PlayerNumber,
        /// resolves the new planet and adds the unit there; assigning the same value does nothing.
        /// A number with no matching planet leaves CurrentPlanet null and the unit in no rollup.
        /// </summary>
        public int PlanetNumber {
            get { return planetNumber; }
            set {
                if ( this.planetNumber == value ) return;
                if ( this.CurrentPlanet != null )
                    this.CurrentPlanet.Units[ this.PlayerNumber ].RemoveShip( this );
                this.planetNumber = value;
                this.CurrentPlanet = AILoop.Instance.TryGetAIPlanet( planetNumber );
                if ( this.CurrentPlanet != null )
                    this.CurrentPlanet.Units[ this.PlayerNumber ].AddShip( this );
            }
        }

        /// <summary>
        /// Adds the mission locally, then asks the game through an AppendAISubroutineMission
        /// command to append its serialized form to the real unit. SubroutineMissions must already
        /// be non-null.
        /// </summary>
        public void AppendMission( AISubroutineMissionDescription Mission ) {
            this.SubroutineMissions.Add( Mission );
            GameCommand command = GameCommand.Create( GameCommandType.AppendAISubroutineMission, true );
            command.Fill( new object[] { this.FGObjectNumber, Mission.SerializeToString() } );
            AILoop.Instance.RequestCommand( command );
        }

        /// <summary>
        /// Asks this unit's type for the hit chance of AttackingUnit's type from the attacker's
        /// position, passing this unit's shield boosts and the attacker's radar jamming.
        /// </summary>
        public int GetHitPercent( AIUnit AttackingUnit ) {
            return this.UnitType.GetHitPercent( AttackingUnit.UnitType, AttackingUnit.LocationCenter, this.LocationCenter, true, this.EffectiveShieldBoostedCount,
                AttackingUnit.IsRadarJammed,
                false, false );
        }

        /// <summary>
        /// Starts from the type's base attack power and scales it. Shield-multiplied attacks
        /// multiply by ShieldRating times (boosts + 1), e.g. rating 3 with 2 boosts gives x9, or by
        /// the rating alone with no boosts; a negative boost count gets no shield factor. A
        /// health-percentage attack multiplies by (multiplier - health percent) * 10, e.g.
        /// multiplier 120 at 50 of 100 health gives x700.
        /// </summary>
        public int GetAttackPowerAgainstThis( AIUnit AttackingObject, bool IncludeTypeBonuses ) {
            int power = this.UnitType.GetAttackPowerAgainstThis( AttackingObject );
            if ( AttackingObject.UnitType.AttackMultipliedByTargetShields && this.UnitType.ShieldRating > 0 ) {
                if ( this.EffectiveShieldBoostedCount > 0 )
                    power *= ( this.UnitType.ShieldRating * ( this.EffectiveShieldBoostedCount + 1 ) );
                else if ( this.EffectiveShieldBoostedCount == 0 ) {
                    power *= this.UnitType.ShieldRating;
                }
            }
            if ( AttackingObject.UnitType.AttackHealthPercentageMultiplier > 0 ) {
                // The long cast keeps Health * 100 from overflowing int before the division by
                // MaxHealth.
                power *= ( AttackingObject.UnitType.AttackHealthPercentageMultiplier - (int)( ( (long)this.Health * 100L ) / this.UnitType.MaxHealth ) ) * 10;
            }

            // The Type switch and the ShipType switch are independent, so a unit matching both
            // gets both factors, e.g. x3 and x2 for x6 in total.
            if ( IncludeTypeBonuses ) {
                switch ( this.Type ) {
                    case ForegroundObjectType.OrbitalCommandStationHome: power *= 15; break;
                    case ForegroundObjectType.OrbitalCommandStation:
                    case ForegroundObjectType.AdvancedFactory: power *= 5; break;
                    case ForegroundObjectType.SpaceDock:
                    case ForegroundObjectType.StarshipConstructor:
                    case ForegroundObjectType.MissileSilo: power *= 3; break;
                }
                switch ( this.UnitType.ShipType ) {
                    case ShipType.Resource: power *= 2; break;
                }
            }

            if ( this.IsProtectedByLaserReducers && AttackingObject.UnitType.ShotIsLazer )
                power /= 4; //This is a conservative estimate, as while it's always 1/4 the actual damage when protected, often the effective damage is greater

            return power;
        }

        /// <summary>
        /// Returns true when the attacker's type bonus against this unit is below one, when its
        /// attack power is zero or less, or when this unit's health divided by that power exceeds
        /// 50. For example, 600 health against power 10 gives 60, which counts.
        /// </summary>
        public bool GetHasAttackPenaltyAgainstThis( AIUnit AttackingObject ) {
            //targets with an attack penalty should be highly ranked destruction t0rgets
            FInt bonus = this.UnitType.GetAttackBonusAgainstThis( AttackingObject.UnitType );
            if ( bonus < Mat.One )
                return true;

            //targets that can barely hurt the attacker should also be highly ranked
            int attackPower = this.UnitType.GetAttackPowerAgainstThis( AttackingObject );
            if ( attackPower <= 0 ) return true;
            if ( ( (FInt)Health / (FInt)attackPower ).IntValue > 50 )
                // >50 arbitrarily decided here (original purpose; 6 would mean 6 turns to kill, two rings away from changing)
                // I'm changing it since now the system just depends on getting close to the same direction; once planets get too small to account for obstacles, it's more useful to have targets that will be killed in one shot
                return true;
            return false;
        }

        /// <summary>
        /// Only the object number is set here. The first ReadStateAtAI fills in the rest and, while
        /// Type is None, files the unit under its owner.
        /// </summary>
        public AIUnit( int FGObjectNumber ) {
            this.FGObjectNumber = FGObjectNumber;
        }

        /// <summary>
        /// Scratch fields that this class does not compute; only LastAICommand is touched here,
        /// reset to 0 by ReadStateAtAI.
        /// </summary>
        public int WorkingRange;
        public int LastAICommand;
        public int WorkingDistanceBetweenPart;
        public int WorkingDistanceBetweenFull;
        public int WorkingHitChance;
        public bool WorkingIsInAttackRange;
        public bool WorkingHasAttackPenaltyAgainstThis;
        public double WorkingDamagePercent;
        public int WorkingAttackPowerAgainstThis;
        public int WorkingAttackPowerAgainstEnemy;

        /// <summary>
        /// Reset to 0 at the start of RecalculateIsProtectedBy.
        /// </summary>
        public int AttackedByCount;
        public int CurrentCommandCount;

        /// <summary>
        /// Snapshot handed from SendStateToAI to ReadStateAtAI through the AI command queue, where
        /// -1 in the number fields means none. ModuleTypes is null unless the unit has both a
        /// subroutine and modules.
        /// </summary>
        public class AIUnitData
        {
            public AIUnitData() { }
            public int PlayerNumber;
            public ForegroundObjectType Type;
            public ZenmevelPoint LocationCenter;
            public ZenmevelPoint DestinationPoint;
            public int PlanetNumber;
            public CloakingLevel CloakingLevel;
            public ActionStatus ActionStatus;
            public int ObjectToKillNumber;
            public int Health;
            public int CurrentForceFieldRadius;
            public int GuardingObjectNumber;
            public bool BeingCoordinatedByGuardedObject;
            public int NumberOfCoordinatedShips;
            public int CurrentCommandCount;
            public bool IsSpecialForces;
            public bool IsDestinationAIBlocking;
            public int EngineDamage;
            public int EffectiveMoveSpeed;
            public int EffectiveShieldBoostedCount;
            public bool IsForceFieldOn;
            public bool IsSettledAtLocation;
            public bool HasUnitsInTractorBeam;
            public bool IsFreeRoaming;
            public bool IsAttackMoving;
            public int LastDamagedGameSecond;
            public int NextWormholePathPlanetNumber;
            public ZenmevelPoint WaitPoint;
            public bool IsSelfBuilding;
            public bool IsBuyQueueEnabled;
            public bool IsProtectedByExoShield;
            public AISubroutineType SubroutineType;
            public ForegroundObjectType[] ModuleTypes;
        }
    }
}
