/*
 * Keeps the AI side's copy of one game unit and the rules it uses to score that unit in combat. On
 * the host, SendStateToAI copies a live ForegroundObject into an AIUnitUpdate value and queues it
 * with AILoop. Later, ParseDataIntoAILoop finds or creates the matching AIUnit, handles a change
 * of owner, and calls ReadStateAtAI. ReadStateAtAI copies the fields and turns the unit and planet
 * numbers back into object references. RecalculateIsProtectedBy, GetAttackPowerAgainstThis and
 * GetHasAttackPenaltyAgainstThis then read this copied state together with the planet rollups,
 * which the PlanetNumber setter keeps up to date.
 */
using System.Collections.Generic;
using UnityEngine;

public class AIUnit : IAIData {
    public ForegroundObjectType Type;
    public AIPlanet CurrentPlanet;
    public bool BeingCoordinatedByGuardedObject;
    public int NumberOfCoordinatedShips;
    public AIBehaviorType AIBehaviorType;
    public bool IsDestinationAIBlocking;
    public bool IsForceFieldOn;
    public bool HasUnitsInTractorBeam;
    public bool IsFreeRoaming;
    public bool IsAttackMoving;
    public bool IsSelfBuilding;
    public bool IsBuyQueueEnabled;
    public bool IsProtectedByExoShield;

    /// <summary>
    /// The -1 defaults on the numbers below mean "not known yet" or "none", the same marker
    /// ReadStateAtAI and SendStateToAI use for a missing planet, guard or target.
    /// </summary>
    public int FGObjectNumber = -1;
    public int PlayerNumber = -1;
    public ZenmevelPoint LocationCenter = ZenmevelPoint.Create(0, 0);
    public ZenmevelPoint DestinationPoint = ZenmevelPoint.Create(0, 0);
    public ZenmevelPoint WaitPoint = ZenmevelPoint.Create(0, 0);
    public int LastCurrentPlanetSetGameSecond;
    public int LastDamagedGameSecond;
    public int CurrentForceFieldRadius;
    public int EffectiveMoveSpeed;
    public int EffectiveArmorBoostedCount;
    public CloakingLevel CloakingLevel;
    public ActionStatus ActionStatus;
    public AIUnit GuardingObject;
    public AIUnit ObjectToKill;
    public List<AIUnit> ObjectsGuardingThis;
    public AIPlanet NextWormholePathPlanet;
    public ForegroundUnitType UnitData;
    /// <summary>
    /// The AI files name the unit's type data UnitType; it is the same object as UnitData.
    /// </summary>
    public ForegroundUnitType UnitType { get { return this.UnitData; } }
    /// <summary>
    /// The AI files ask IsSpecialForces; a special forces unit is one whose AIBehaviorType is
    /// SpecialForces.
    /// </summary>
    public bool IsSpecialForces { get { return this.AIBehaviorType == AIBehaviorType.SpecialForces; } }
    public bool IsProtectedByCounterMissiles = false;
    public bool IsProtectedByCounterSnipers = false;
    public bool IsProtectedByCounterDarkMatter = false;
    public bool IsProtectedByLaserReducers = false;
    public bool IsProtectedByCounterAll = false;
    /// <summary>
    /// Holds the unit whose strong force field covers this one, not just a flag, so callers can
    /// reach the covering unit. It stays null when no field covers it.
    /// </summary>
    public AIUnit ProtectedByStrongForceField = null;
    public bool IsSettledAtLocation = false;
    public bool IsAttackingCommandStation = false;
    public bool IsRadarJammed = false;
    /// <summary>
    /// A sum of the BasicFirePower raw values of nearby military ships, rebuilt by
    /// RecalculateIsProtectedBy only when that call asks for it.
    /// </summary>
    public FInt NearbyMilitaryUnitPower = Mat.Zero;

    //planet
    int planetNumber = -1;
    /// <summary>
    /// Setting the planet also moves the unit between planet rollups. It is removed from the old
    /// planet's rollup for PlayerNumber and added to the new one's. PlayerNumber must already be
    /// correct before assigning, because both lookups index Units by it.
    /// </summary>
    public int PlanetNumber {
        get {
            return this.planetNumber;
        } set {
            // Returning early on an unchanged value stops a repeated update from removing and
            // re-adding the unit, which would rebuild the rollup for no reason.
            if (this.planetNumber == value) {
                return;
            }
            if (this.CurrentPlanet != null) {
                this.CurrentPlanet.Units[this.PlayerNumber].RemoveShip(this);
            }
            this.planetNumber = value;
            // An unknown planet number, such as -1, leaves CurrentPlanet null, so the unit belongs
            // to no rollup.
            this.CurrentPlanet = AILoop.Instance.TryGetAIPlanet(this.planetNumber);
            if (this.CurrentPlanet != null) {
                this.CurrentPlanet.Units[this.PlayerNumber].AddShip(this);
            }
        }
    }

    //special
    public int LastAICommand = 0;
    public AISubroutineType SubroutineType;
    public List<AISubroutineMissionDescription> SubroutineMissions;
    public ForegroundObjectType[] ModuleTypes;
    public int WorkingRange;
    public int WorkingHitChance;
    public int WorkingGuardianCount = 0;
    public int WorkingDistanceBetweenPart;
    public int WorkingDistanceBetweenFull;
    public bool WorkingIsInAttackRange = false;
    public bool WorkingHasAttackPenaltyAgainstThis = false;
    public double WorkingDamagePercent = 0;
    public int WorkingAttackPowerAgainstThis = 0;
    public int WorkingAttackPowerAgainstEnemy = 0;
    public int ObjectToKillNumber = -1;
    public int GuardingObjectNumber = -1;
    public int AttackedByCount = 0;
    public int Health = -1;
    public int CurrentCommandCount = 0;
    public int EngineDamage = -1;
    public int NextWormholePathPlanetNumber = -1;
    public int DoneWaitingOnPlanetNumber = -1;

    public AIUnit(int FGObjectNumber) {
        this.FGObjectNumber = FGObjectNumber;
    }

    /// <summary>
    /// The mission is added to the local list first and then sent to the game as a command, so the
    /// AI sees it before the round trip completes. SubroutineMissions must be non-null here.
    /// </summary>
    public void AppendMission(AISubroutineMissionDescription Mission) {
        this.SubroutineMissions.Add(Mission);
        GameCommand GC = GameCommand.Create( GameCommandType.AppendAISubroutineMission, true );
        GC.Fill(this.FGObjectNumber, Mission.SerializeToString());
        AILoop.Instance.RequestCommand(GC);
    }

    /// <summary>
    /// Every flag and total is reset before any early return. A unit with no planet, no rollup or
    /// no enemy units therefore ends with all protections off and zero nearby power, not with
    /// values left over from an earlier call.
    /// </summary>
    public void RecalculateIsProtectedBy(bool CalculateNearbyUnitFirepower) {
        this.IsProtectedByCounterMissiles = false;
        this.IsProtectedByCounterSnipers = false;
        this.IsProtectedByCounterDarkMatter = false;
        this.IsProtectedByLaserReducers = false;
        this.IsProtectedByCounterAll = false;
        this.ProtectedByStrongForceField = null;
        this.NearbyMilitaryUnitPower = Mat.Zero;
        this.AttackedByCount = 0;
        this.IsRadarJammed = false;
        if (this.CurrentPlanet == null) {
            return;
        }
        AIUnitRollup rollup = this.CurrentPlanet.Units[this.PlayerNumber];
        if (rollup == null) {
            return;
        }
        // Radar jamming is worked out before the enemy-count check, so it can still be true when
        // the rollup lists no enemy units.
        this.IsRadarJammed = rollup.EnemyRadarJammers.Count > 0;
        if (rollup.EnemyUnits.Count == 0) {
            return;
        }
        AIUnit otherObj;

        // Each of the five counter lists below is scanned in the same way. Units that are still
        // self-building or have the buy queue disabled are skipped. The first unit whose
        // CounterShooterRadius reaches this unit's center sets the flag and ends that scan.
        List<AIUnit> list = rollup.CounterMissiles;
        for (int i = 0; i < list.Count; i++) {
            otherObj = list[i];
            if (otherObj.IsSelfBuilding || !otherObj.IsBuyQueueEnabled) {
                continue;
            }
            if (Mat.ApproxDistanceBetweenPointsFast(otherObj.LocationCenter, this.LocationCenter, otherObj.UnitData.CounterShooterRadius) <= otherObj.UnitData.CounterShooterRadius) {
                this.IsProtectedByCounterMissiles = true;
                break;
            }
        }

        list = rollup.CounterSnipers;
        for (int i = 0; i < list.Count; i++) {
            otherObj = list[i];
            if (otherObj.IsSelfBuilding || !otherObj.IsBuyQueueEnabled) {
                continue;
            }
            if (Mat.ApproxDistanceBetweenPointsFast(otherObj.LocationCenter, this.LocationCenter, otherObj.UnitData.CounterShooterRadius) <= otherObj.UnitData.CounterShooterRadius) {
                this.IsProtectedByCounterSnipers = true;
                break;
            }
        }

        list = rollup.CounterNegativeEnergy;
        for (int i = 0; i < list.Count; i++) {
            otherObj = list[i];
            if (otherObj.IsSelfBuilding || !otherObj.IsBuyQueueEnabled) {
                continue;
            }
            if (Mat.ApproxDistanceBetweenPointsFast(otherObj.LocationCenter, this.LocationCenter, otherObj.UnitData.CounterShooterRadius) <= otherObj.UnitData.CounterShooterRadius) {
                this.IsProtectedByCounterDarkMatter = true;
                break;
            }
        }

        list = rollup.LaserReducers;
        for (int i = 0; i < list.Count; i++) {
            otherObj = list[i];
            if (otherObj.IsSelfBuilding || !otherObj.IsBuyQueueEnabled) {
                continue;
            }
            if (Mat.ApproxDistanceBetweenPointsFast(otherObj.LocationCenter, this.LocationCenter, otherObj.UnitData.CounterShooterRadius) <= otherObj.UnitData.CounterShooterRadius) {
                this.IsProtectedByLaserReducers = true;
                break;
            }
        }

        list = rollup.CounterAll;
        for (int i = 0; i < list.Count; i++) {
            otherObj = list[i];
            if (otherObj.IsSelfBuilding || !otherObj.IsBuyQueueEnabled) {
                continue;
            }
            if (Mat.ApproxDistanceBetweenPointsFast(otherObj.LocationCenter, this.LocationCenter, otherObj.UnitData.CounterShooterRadius) <= otherObj.UnitData.CounterShooterRadius) {
                this.IsProtectedByCounterAll = true;
                break;
            }
        }

        // A unit that creates its own force field never records another field's protection, so
        // ProtectedByStrongForceField stays null for it.
        if (!this.UnitData.CreatesForceField) {
            list = rollup.ForceFields;
            for (int i = 0; i < list.Count; i++) {
                otherObj = list[i];
                // Weak force fields never count here. Other fields only count while
                // they are on.
                if (!otherObj.IsForceFieldOn || otherObj.UnitData.IsWeakForceField) {
                    continue;
                }
                if (otherObj.IsSelfBuilding || !otherObj.IsBuyQueueEnabled) {
                    continue;
                }
                // Coverage here is measured against the field's current radius as reported by the
                // game, not against a fixed radius from the unit type.
                if (Mat.ApproxDistanceBetweenPointsFast(otherObj.LocationCenter, this.LocationCenter, otherObj.CurrentForceFieldRadius) <= otherObj.CurrentForceFieldRadius) {
                    this.ProtectedByStrongForceField = otherObj;
                    break;
                }
            }
        }

        if (CalculateNearbyUnitFirepower) {
            
            // Ships count when both the X and the Y gap are at most 12000, so the area is a
            // square, not a circle. For example, a ship 12000 away on both axes still counts, even
            // though it is about 16970 away in a straight line.
            List<AIUnit> objectList = rollup.MilitaryShips;
            int ObjectCount = rollup.MilitaryShips.Count;
            int Xstart = this.LocationCenter.X;
            int Ystart = this.LocationCenter.Y;

            for (int index = 0; index < ObjectCount; index++) {
                otherObj = objectList[index] as AIUnit;

                int intDistance;
                intDistance = otherObj.LocationCenter.X - Xstart;
                if (intDistance < 0) {
                    intDistance = -intDistance;
                }
                if (intDistance > 12000) {
                    continue;
                }
                intDistance = otherObj.LocationCenter.Y - Ystart;
                if (intDistance < 0) {
                    intDistance = -intDistance;
                }
                if (intDistance > 12000) {
                    continue;
                }

                //exclude cloaked objects
                if (otherObj.CloakingLevel == CloakingLevel.Full) {
                    continue;
                }
                if (otherObj.IsSelfBuilding) {
                    continue;
                }
                // The raw values are summed directly, which avoids a fixed-point conversion for
                // every ship.
                this.NearbyMilitaryUnitPower.RawValue += otherObj.UnitData.BasicFirePower.RawValue;
            }
        }
    }

    /// <summary>
    /// Hands the unit-type calculation this unit's location and armor boost and the attacker's
    /// radar-jammed state, so the result reflects the current positions and protections.
    /// </summary>
    public int GetHitPercent( AIUnit AttackingUnit ) {
        return this.UnitType.GetHitPercent( AttackingUnit.UnitType, AttackingUnit.LocationCenter, this.LocationCenter, true, this.EffectiveArmorBoostedCount,
            AttackingUnit.IsRadarJammed,
            false, false );
    }

    /// <summary>
    /// Starts from the unit type's base attack power and applies each multiplier in turn. For
    /// example, a base of 10 against a target with square-root armor 3 and an armor boost count of
    /// 2, from an attacker whose attack scales with armor, gives 10 * 3 * 2 = 60. With type bonuses
    /// on, a home orbital command station makes that 900.
    /// </summary>
    public int GetAttackPowerAgainstThis(AIUnit AttackingObject, bool IncludeTypeBonuses) {
        int result = this.UnitData.GetAttackPowerAgainstThis(AttackingObject, this.EffectiveArmorBoostedCount);
        if (AttackingObject.UnitData.AttackMultipliedByTargetArmor && this.UnitData.SquareRootOfArmorRating > 0) {
            // A negative boost count matches neither branch, so the armor multiplier is skipped
            // then.
            if (this.EffectiveArmorBoostedCount > 0) {
                result *= this.UnitData.SquareRootOfArmorRating * this.EffectiveArmorBoostedCount;
            } else if (this.EffectiveArmorBoostedCount == 0) {
                result *= this.UnitData.SquareRootOfArmorRating;
            }
        }
        if (AttackingObject.UnitData.AttackHealthPercentageMultiplier > 0) {
            // The multiplier falls as the target's health percent rises. With a multiplier of 150
            // and health 40 of a max 100, the percent is 40 and the factor is (150 - 40) * 10 =
            // 1100. The long arithmetic keeps Health * 100 from overflowing an int. This needs
            // MaxHealth to be nonzero.
            result *= (AttackingObject.UnitData.AttackHealthPercentageMultiplier - (int)(this.Health * 100L / this.UnitData.MaxHealth)) * 10;
        }
        if (IncludeTypeBonuses) {
            switch (this.Type) {
                case ForegroundObjectType.OrbitalCommandStationHome:
                    result *= 15;
                    break;
                case ForegroundObjectType.OrbitalCommandStation:
                case ForegroundObjectType.AdvancedFactory:
                    result *= 5;
                    break;
                case ForegroundObjectType.SpaceDock:
                case ForegroundObjectType.StarshipConstructor:
                case ForegroundObjectType.MissileSilo:
                    result *= 3;
                    break;
            }
            if (this.UnitData.ShipType == ShipType.Resource) {
                result *= 2;
            }
        }
        // Laser reducers cut laser damage to a quarter after all the other multipliers. The
        // integer division drops any remainder, so a result of 7 becomes 1.
        if (this.IsProtectedByLaserReducers == true && AttackingObject.UnitData.ShotIsLazer == true) {
            result /= 4;
        }
        return result;
    }

    /// <summary>
    /// True when the attacker's type bonus against this unit is below one, or when its attack power
    /// is zero or less. Otherwise it is true when more than 50 hits would be needed. For example,
    /// health 6000 against power 100 gives 60, so the result is true; power 200 gives 30, so it is
    /// false.
    /// </summary>
    public bool GetHasAttackPenaltyAgainstThis(AIUnit AttackingObject) {
        FInt attackBonus = this.UnitData.GetAttackBonusAgainstThis(AttackingObject.UnitData);
        if (attackBonus < Mat.One) {
            return true;
        }

        int enemyAttackPower = this.UnitData.GetAttackPowerAgainstThis(AttackingObject, this.EffectiveArmorBoostedCount);

        if (enemyAttackPower <= 0) {
            return true;
        }

        FInt damagePercentIfHit = (FInt)this.Health / (FInt)enemyAttackPower;

        return damagePercentIfHit.IntValue > 50;
    }


    /// <summary>
    /// The refresh flag is cleared before any of the checks below. Objects with no player, clients
    /// that are not the host, and dead or removed objects are therefore dropped without being
    /// flagged again.
    /// </summary>
    public static void SendStateToAI(ForegroundObject obj) {
        if (obj == null) {
            return;
        }

        obj.IsAIRefreshNeeded = false;
        if (obj.PlayerNumber < 0) {
            return;
        }
        if (!Game.Instance.IsGameHost) {
            return;
        }
        if (obj.Health <= 0 || obj.ToBeRemoved == true) {
            return;
        }

        AIUnitUpdate unitUpdate = new AIUnitUpdate();

        #region Unit Update
        unitUpdate.PlayerNumber = obj.PlayerNumber;
        unitUpdate.FgObjectNumber = obj.FGObjectNumber;
        unitUpdate.Type = obj.Type;
        unitUpdate.LocationCenter = obj.LocationCenter;
        unitUpdate.DestinationPoint = obj.DestinationPoint;
        // A unit in cold storage reports that planet ahead of its current one. It falls back to -1
        // when neither is set.
        unitUpdate.PlanetNumber = (obj.ColdStoragePlanet != null) ? obj.ColdStoragePlanet.PlanetNumber : ((obj.CurrentPlanet == null) ? -1 : obj.CurrentPlanet.PlanetNumber);
        unitUpdate.CloakingLevel = obj.CloakingLevel;
        unitUpdate.ActionStatus = obj.ActionStatus;
        // A target is passed on only when the player chose it. Targets picked up automatically are
        // sent as -1.
        unitUpdate.ObjectToKillNumber = (obj.ObjectToKill == null || !obj.ObjectToKillSetByPlayer) ? -1 : obj.ObjectToKill.FGObjectNumber;
        unitUpdate.Health = obj.Health;
        unitUpdate.CurrentForceFieldRadius = obj.CurrentForceFieldRadius;
        unitUpdate.GuardingObjectNumber = (obj.GuardingObject == null) ? -1 : obj.GuardingObject.FGObjectNumber;
        // True only when the ship coordinating this unit is also the one it guards.
        unitUpdate.BeingCoordinatedByGuardedObject = ((obj.CoordinatingShip != null) && (obj.CoordinatingShip == obj.GuardingObject));
        unitUpdate.NumberOfCoordinatedShips = (obj.CoordinatedShips == null) ? 0 : obj.CoordinatedShips.Count;
        unitUpdate.CurrentCommandCount = (obj.CurrentCommands == null) ? 0 : obj.CurrentCommands.Count;
        unitUpdate.AIBehaviorType = obj.AIBehaviorType;
        unitUpdate.IsDestinationAIBlocking = obj.IsDestinationAIBlocking;
        unitUpdate.EngineDamage = obj.EngineDamage;
        unitUpdate.EffectiveMoveSpeed = obj.EffectiveMoveSpeed;
        unitUpdate.EffectiveArmorBoostedCount = obj.EffectiveArmorBoostedCount;
        unitUpdate.IsForceFieldOn = obj.IsForceFieldOn;
        unitUpdate.IsSettledAtLocation = obj.IsSettledAtLocation;
        unitUpdate.HasUnitsInTractorBeam = obj.TractorBeamObjects != null && obj.TractorBeamObjects.Count > 0;
        unitUpdate.LastDamagedGameSecond = obj.LastAngeredGameSecond;
        // A next wormhole planet is reported only when the first queued command is a wormhole move
        // to a planet other than the current one. In every other case it is -1.
        if (obj.CurrentCommands == null || obj.CurrentCommands.Count == 0) {
            unitUpdate.NextWormholePathPlanetNumber = -1;
        } else {
            UnitCommand command = obj.CurrentCommands[0];
            if (command.Type == UnitCommandType.Wormhole && command.TargetPlanet != null && command.TargetPlanet != obj.CurrentPlanet) {
                unitUpdate.NextWormholePathPlanetNumber = command.TargetPlanet.PlanetNumber;
            } else {
                unitUpdate.NextWormholePathPlanetNumber = -1;
            }
        }
        unitUpdate.WaitPoint = obj.WaitPoint;

        unitUpdate.IsFreeRoaming = obj.IsFreeRoaming;
        unitUpdate.IsAttackMoving = obj.IsAttackMoving;
        unitUpdate.IsSelfBuilding = obj.IsSelfBuilding;
        unitUpdate.IsBuyQueueEnabled = obj.IsBuyQueueEnabled;
        unitUpdate.IsProtectedByExoShield = obj.ProtectingExoShield != null && obj.ProtectingExoShield.IsForceFieldOn;

        unitUpdate.SubroutineType = obj.SubroutineType;
        // Module types are sent only for units with a subroutine and at least one module slot.
        // Empty slots become None, so index i still matches module slot i.
        if (unitUpdate.SubroutineType == AISubroutineType.None || obj.Modules == null || obj.Modules.Length <= 0) {
            unitUpdate.ModuleTypes = null;
        } else {
            unitUpdate.ModuleTypes = new ForegroundObjectType[obj.Modules.Length];
            for (int i = 0; i < obj.Modules.Length; i++) {
                ForegroundObject module = obj.Modules[i];
                if (module == null) {
                    unitUpdate.ModuleTypes[i] = ForegroundObjectType.None;
                } else {
                    unitUpdate.ModuleTypes[i] = module.Type;
                }
            }
        }
        #endregion

        AILoop.Instance.QueueAIUnitUpdate(unitUpdate);
    }

    /// <summary>
    /// Copies one update into this unit and rebuilds the links that depend on it. PlayerNumber is
    /// settled before PlanetNumber is assigned, because the PlanetNumber setter uses it to find the
    /// right rollup.
    /// </summary>
    public void ReadStateAtAI(AIUnitUpdate unitUpdate) {
       int playerNumber = unitUpdate.PlayerNumber;
        // A negative player number from the update is stored as 8.
        if (playerNumber < 0) {
            playerNumber = 8;

        }
        // The unit-type data is looked up again only when the owner changes or the type or data is
        // still missing. A unit whose player has no AIPlayer entry keeps its UnitData, which may
        // be null.
        if (this.PlayerNumber != playerNumber || this.Type == ForegroundObjectType.None || this.UnitData == null) {
            this.PlayerNumber = playerNumber;
            this.Type = unitUpdate.Type;
            if (this.PlayerNumber >= 0 && AILoop.Instance.players[this.PlayerNumber] != null) {
                this.UnitData = AILoop.Instance.players[this.PlayerNumber].UnitTypes[this.Type];
            }
        }

        // This compares against the old planet before the PlanetNumber assignment below. The
        // timestamp therefore marks the moment the planet actually changed.
        if (this.PlanetNumber != unitUpdate.PlanetNumber) {
            this.LastCurrentPlanetSetGameSecond = AILoop.Instance.GameSecond;
        }
        this.LocationCenter = unitUpdate.LocationCenter;
        this.DestinationPoint = unitUpdate.DestinationPoint;
        this.CloakingLevel = unitUpdate.CloakingLevel;
        this.ActionStatus = unitUpdate.ActionStatus;
        this.ObjectToKillNumber = unitUpdate.ObjectToKillNumber;
        this.Health = unitUpdate.Health;
        this.CurrentForceFieldRadius = unitUpdate.CurrentForceFieldRadius;
        this.GuardingObjectNumber = unitUpdate.GuardingObjectNumber;
        this.BeingCoordinatedByGuardedObject = unitUpdate.BeingCoordinatedByGuardedObject;
        this.NumberOfCoordinatedShips = unitUpdate.NumberOfCoordinatedShips;
        this.CurrentCommandCount = unitUpdate.CurrentCommandCount;
        this.AIBehaviorType = unitUpdate.AIBehaviorType;
        this.IsDestinationAIBlocking = unitUpdate.IsDestinationAIBlocking;
        this.PlanetNumber = unitUpdate.PlanetNumber;
        this.EngineDamage = unitUpdate.EngineDamage;
        this.EffectiveMoveSpeed = unitUpdate.EffectiveMoveSpeed;
        this.EffectiveArmorBoostedCount = unitUpdate.EffectiveArmorBoostedCount;
        this.IsForceFieldOn = unitUpdate.IsForceFieldOn;
        this.IsSettledAtLocation = unitUpdate.IsSettledAtLocation;
        this.HasUnitsInTractorBeam = unitUpdate.HasUnitsInTractorBeam;
        this.LastDamagedGameSecond = unitUpdate.LastDamagedGameSecond;
        this.IsFreeRoaming = unitUpdate.IsFreeRoaming;
        this.IsAttackMoving = unitUpdate.IsAttackMoving;
        this.IsSelfBuilding = unitUpdate.IsSelfBuilding;
        this.IsBuyQueueEnabled = unitUpdate.IsBuyQueueEnabled;
        this.IsProtectedByExoShield = unitUpdate.IsProtectedByExoShield;
        this.SubroutineType = unitUpdate.SubroutineType;
        // An update with no module types leaves the earlier array in place. A non-empty array is
        // stored as the same array object the update holds.
        if (unitUpdate.ModuleTypes != null && unitUpdate.ModuleTypes.Length > 0) {
            this.ModuleTypes = unitUpdate.ModuleTypes;
        }
        this.GuardingObject = AILoop.Instance.TryGetAIUnit(this.GuardingObjectNumber);
        // Links this unit into its guard target's list of guarding units, with no duplicates.
        if (this.GuardingObject != null) {
            if (this.GuardingObject.ObjectsGuardingThis == null) {
                this.GuardingObject.ObjectsGuardingThis = new List<AIUnit>();
            }
            if (!this.GuardingObject.ObjectsGuardingThis.Contains(this)) {
                this.GuardingObject.ObjectsGuardingThis.Add(this);
            }
        } else {
            // A unit with no known guard target is treated as guarding itself, so GuardingObject
            // is never null after this call. It cannot be coordinated by a guarded object in that
            // case.
            this.GuardingObject = this;
            this.BeingCoordinatedByGuardedObject = false;
        }
        this.ObjectToKill = AILoop.Instance.TryGetAIUnit(this.ObjectToKillNumber);
        if (this.ObjectToKill == null) {
            this.IsAttackingCommandStation = false;
        } else {
            // Counts as attacking a command station when the target's ship type is Command_Station
            // or the target is a SuperFortress.
            this.IsAttackingCommandStation = (this.ObjectToKill.UnitData.ShipType == ShipType.Command_Station || this.ObjectToKill.UnitData.Type == ForegroundObjectType.SuperFortress);
        }

        this.NextWormholePathPlanetNumber = unitUpdate.NextWormholePathPlanetNumber;
        this.NextWormholePathPlanet = AILoop.Instance.TryGetAIPlanet(this.NextWormholePathPlanetNumber);
        this.WaitPoint = unitUpdate.WaitPoint;
        // A record of having finished waiting on a planet is cleared once the unit is on a
        // different planet. A value of -1 means no record.
        if (this.DoneWaitingOnPlanetNumber >= 0 && this.DoneWaitingOnPlanetNumber != this.PlanetNumber) {
            this.DoneWaitingOnPlanetNumber = -1;
        }

        if (this.UnitData == null) {
            Debug.Log("UnitData null on ship " + this.FGObjectNumber + ", of type " + this.Type + ", belonging to player " + this.PlayerNumber);
        }

        this.LastAICommand = 0; //set this to 0 so that it will process the next time it is looked at
    }

    /// <summary>
    /// Uses the same guards as SendStateToAI. It queues the unit's missions only when there are
    /// any, sent as an array copy of the list.
    /// </summary>
    public static void SendMissionDataToAI(ForegroundObject obj) {
        if (obj == null) {
            return;
        }
        obj.IsAIRefreshNeeded = false;
        if (obj.PlayerNumber < 0) {
            return;
        }
        if (!Game.Instance.IsGameHost) {
            return;
        }
        if (obj.Health <= 0 || obj.ToBeRemoved == true) {
            return;
        }
        if (obj.SubroutineMissions != null && obj.SubroutineMissions.Count > 0) {
            AILoop.Instance.QueueAICommand(AICommand.Create(AICommandType.SetInitialMissionsForUnit, new object[] {
                obj.FGObjectNumber,
                obj.SubroutineMissions.ToArray()
            }));
        }
    }

    /// <summary>
    /// A value snapshot of one unit, filled on the host and read once by ParseDataIntoAILoop on the
    /// AI side.
    /// </summary>
    public struct AIUnitUpdate {
        public int PlayerNumber;
        public int FgObjectNumber;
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
        public AIBehaviorType AIBehaviorType;
        public bool IsDestinationAIBlocking;
        public int EngineDamage;
        public int EffectiveMoveSpeed;
        public int EffectiveArmorBoostedCount;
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

        /// <summary>
        /// Updates in flight for a unit already in globalUnitsRemoved are ignored, so a removed
        /// unit is not brought back.
        /// </summary>
        public void ParseDataIntoAILoop() {
            if ( AILoop.Instance.globalUnitsRemoved.ContainsKey(FgObjectNumber) ) {
                return;
            }
            AIPlayer player = AILoop.Instance.players[this.PlayerNumber];
            if (player == null) {
                return;
            }
            AIUnit aiUnit = AILoop.Instance.TryGetAIUnit(this.FgObjectNumber);
            bool isNew = false;
            if (aiUnit == null) {
                // A first-seen unit is registered in both the lookup table and the list before its
                // state is read, and is added to its player in the step below.
                aiUnit = new AIUnit(this.FgObjectNumber);
                AILoop.Instance.globalUnitsInternal[this.FgObjectNumber] = aiUnit;
                AILoop.Instance.globalUnitsList.Add(aiUnit);

                isNew = true;
            } else if (aiUnit.PlayerNumber != player.PlayerNumber) {
                // A captured unit: it leaves its old owner's lists and planet rollup as a removed
                // unit does, and joins the new owner's below as a new one.
                aiUnit.PlanetNumber = -1;
                AILoop.Instance.players[aiUnit.PlayerNumber].RemoveShip(aiUnit);
                isNew = true;
            }
            // The subroutine type is kept from before the read so a change can be detected
            // afterward.
            AISubroutineType oldRoutine = aiUnit.SubroutineType;
            aiUnit.ReadStateAtAI(this);
            AISubroutineType newRoutine = aiUnit.SubroutineType;

            // Only new or captured units are added to their player. Their initial missions are
            // taken from InitialMissionTable, removing each entry as it is used and setting the
            // table to null once it is empty.
            if (isNew && aiUnit.PlayerNumber >= 0) {
                if (SpecialAISubroutineLogic.InitialMissionTable != null && SpecialAISubroutineLogic.InitialMissionTable.ContainsKey(aiUnit.FGObjectNumber)) {
                    aiUnit.SubroutineMissions = SpecialAISubroutineLogic.InitialMissionTable[aiUnit.FGObjectNumber];
                    SpecialAISubroutineLogic.InitialMissionTable.Remove(aiUnit.FGObjectNumber);
                    if (SpecialAISubroutineLogic.InitialMissionTable.Count <= 0) {
                        SpecialAISubroutineLogic.InitialMissionTable = null;
                    }
                }
                player.AddShip(aiUnit);
            }

            // When an existing unit's subroutine type changes, its old missions are cleared. A new
            // unit keeps the missions it was just given.
            if (!isNew && aiUnit.SubroutineMissions != null && oldRoutine != newRoutine) {
                aiUnit.SubroutineMissions.Clear();
            }
        }
    }
}
