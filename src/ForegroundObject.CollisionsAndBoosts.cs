using System;
using System.Collections.Generic;

public partial class ForegroundObject
{
    #region Collisions
    /// <summary>
    /// Moves this unit off the first unit it overlaps on its planet (or cold storage planet), and
    /// returns true when it had to move. A unit that overlaps nothing is marked as settled and is
    /// not checked again until it moves. A unit blocks this one when its collision priority is at
    /// least this one's or it is of the same type; lower ones are expected to get out of the way,
    /// and with CanPushOthers they are told to check again themselves. With SameTeamOnly, units of
    /// other teams never block. A unit that is being placed, or cannot move on its own, is put
    /// straight beside the blocker; a moving unit is sent there. The number of units looked at is
    /// added to PerformanceThrottling.ApproximateCostOfLastCollisionCheck, which the next
    /// collision-check deduction charges.
    /// </summary>
    public bool RunCollisionDetection(bool CanPushOthers, bool IsBeingPlaced, bool SameTeamOnly)
    {
        Planet planet = this.CurrentPlanet != null ? this.CurrentPlanet : this.ColdStoragePlanet;
        if (planet == null || this.ToBeRemoved || this.UnitData.ShouldNeverBeConsideredForCollisionChecks)
        {
            this.IsSettledAtLocation = true;
            return false;
        }
        // Units that cannot move are only ever moved aside when they are placed.
        if (this.UnitData.MoveSpeed <= 0 && !IsBeingPlaced)
        {
            this.IsSettledAtLocation = true;
            return false;
        }

        int unitsChecked = 0;
        ForegroundObject blocker = this.FindCollidingUnit(planet.FgPlayerUnits, CanPushOthers, SameTeamOnly, ref unitsChecked);
        if (blocker == null)
            blocker = this.FindCollidingUnit(planet.FgColdStorageUnits, CanPushOthers, SameTeamOnly, ref unitsChecked);
        PerformanceThrottling.ApproximateCostOfLastCollisionCheck += unitsChecked;
        if (blocker == null)
        {
            this.IsSettledAtLocation = true;
            return false;
        }

        ZenmevelPoint blockerCenter = blocker.GetCollisionLocationCenter(this);
        int gap = this.UnitData.LoneUnitRadius + blocker.UnitData.LoneUnitRadius + 1;
        ZenmevelPoint freePoint;
        if (this.LocationCenter == blockerCenter)
        {
            // Units on the very same spot step out at an angle taken from the object number, so a
            // stack of them fans out instead of all leaving the same way.
            FInt angle = Mat.DegreesToRadiansF((FInt)((this.FGObjectNumber * 37) % 360));
            freePoint = this.LocationCenter;
            freePoint.X += (gap * Mat.Cos(angle)).IntValue;
            freePoint.Y += (gap * Mat.Sin(angle)).IntValue;
        }
        else
            freePoint = Mat.GetPointOnLine(blockerCenter, this.LocationCenter, gap);

        if (IsBeingPlaced || this.CurrentPlanet == null || this.EffectiveMoveSpeed <= 0)
            this.LocationCenter = freePoint;
        else
            this.SetDestination(freePoint, false, false);
        return true;
    }

    private ForegroundObject FindCollidingUnit(List<ForegroundObject> Units, bool CanPushOthers, bool SameTeamOnly, ref int UnitsChecked)
    {
        if (Units == null)
            return null;
        for (int i = 0; i < Units.Count; i++)
        {
            ForegroundObject other = Units[i];
            UnitsChecked++;
            if (other == this || other.ToBeRemoved || other.UnitData.ShouldNeverBeConsideredForCollisionChecks)
                continue;
            // Modules ride on their ship and are never pushed about.
            if (other.ParentShip == this || this.ParentShip == other || other.UnitData.ShipType == ShipType.ShipModule)
                continue;
            if (SameTeamOnly && !global::Player.AreSameTeam(other.PlayerNumber, this.PlayerNumber))
                continue;
            int reach = this.UnitData.LoneUnitRadius + other.UnitData.LoneUnitRadius;
            if (Mat.ApproxDistanceBetweenPointsFast(this.LocationCenter, other.GetCollisionLocationCenter(this), reach) >= reach)
                continue;
            if (other.Type != this.Type && other.UnitData.CollisionPriority < this.UnitData.CollisionPriority)
            {
                // The lower one makes room; a settled one would never look again.
                if (CanPushOthers && other.UnitData.MoveSpeed > 0)
                    other.IsSettledAtLocation = false;
                continue;
            }
            return other;
        }
        return null;
    }
    #endregion

    #region Queued orders
    /// <summary>
    /// Moves the unit's order queue on: finished orders at the front are dropped, and the next
    /// order that has not run yet is carried out. Returns true when that gave the unit a new
    /// destination, so the caller leaves its movement alone this time.
    /// </summary>
    public bool CheckWaypoints()
    {
        while (this.CurrentCommands != null && this.CurrentCommands.Count > 0)
        {
            UnitCommand UC = this.CurrentCommands[0];
            if (UC.HasBeenExecuted)
            {
                UC.CheckCompletion(this, true);
                if (!UC.ToBeRemoved)
                    return false;
                this.RemoveCommand(UC);
                continue;
            }
            ZenmevelPoint oldDestination = this.DestinationPoint;
            UC.Execute(this);
            if (UC.ToBeRemoved)
                this.RemoveCommand(UC);
            return this.DestinationPoint != oldDestination;
        }
        return false;
    }

    /// <summary>
    /// A coordinator keeps its group with it: each coordinated ship on its planet that is idle
    /// (no destination, and not chasing a target) and has fallen more than its attack range
    /// behind is sent to where the coordinator is going, or to where it is.
    /// </summary>
    public void CheckForCoordinatedShipsThatNeedMoveOrders()
    {
        if (this.CoordinatedShips == null || this.CurrentPlanet == null)
            return;
        ZenmevelPoint goal = Mat.IsPointEmpty(this.DestinationPoint) ? this.LocationCenter : this.DestinationPoint;
        for (int i = 0; i < this.CoordinatedShips.Count; i++)
        {
            ForegroundObject ship = this.CoordinatedShips[i];
            if (ship.CoordinatingShip != this || ship.Health <= 0 || ship.ToBeRemoved || ship.CurrentPlanet != this.CurrentPlanet)
                continue;
            if (ship.EffectiveMoveSpeed <= 0 || !Mat.IsPointEmpty(ship.DestinationPoint))
                continue;
            if (ship.ObjectToKill != null && ship.ShouldChaseObjectToKill)
                continue;
            int keep = this.UnitData.LoneUnitRadius + ship.UnitData.LoneUnitRadius + ship.UnitData.AttackRange;
            if (Mat.ApproxDistanceBetweenPointsFast(ship.LocationCenter, goal, keep) > keep)
                ship.SetDestination(goal, false, false);
        }
    }
    #endregion

    #region Transports
    /// <summary>
    /// Puts down up to NumberToUnload of the carried units beside the transport. With an unload
    /// queue, only the types and amounts it lists come out, and unloading stops once the queue is
    /// used up (entries for types no longer aboard are dropped).
    /// </summary>
    public void ProgressGradualTransportUnloading(int NumberToUnload)
    {
        if (this.TransportObjects == null || this.CurrentPlanet == null)
            return;
        bool hasQueue = this.TransportUnloadQueue != null && this.TransportUnloadQueue.Count > 0;
        int unloaded = 0;
        for (int i = this.TransportObjects.Count - 1; i >= 0 && unloaded < NumberToUnload; i--)
        {
            if (i >= this.TransportObjects.Count)
                continue;
            ForegroundObject carried = this.TransportObjects[i];
            if (hasQueue)
            {
                TransportUnloadQueueItem item = null;
                for (int j = 0; j < this.TransportUnloadQueue.Count; j++)
                {
                    if (this.TransportUnloadQueue[j].Type == carried.Type && this.TransportUnloadQueue[j].AmountToUnload > 0)
                    {
                        item = this.TransportUnloadQueue[j];
                        break;
                    }
                }
                if (item == null)
                    continue;
                item.AmountToUnload--;
                if (item.AmountToUnload <= 0)
                    this.TransportUnloadQueue.Remove(item);
            }
            if (this.UnloadObjectFromRegenerationChamber(carried, false))
                unloaded++;
        }
        if (!hasQueue)
            return;
        for (int j = this.TransportUnloadQueue.Count - 1; j >= 0; j--)
        {
            bool isAboard = false;
            for (int i = 0; i < this.TransportObjects.Count; i++)
            {
                if (this.TransportObjects[i].Type == this.TransportUnloadQueue[j].Type)
                {
                    isAboard = true;
                    break;
                }
            }
            if (!isAboard)
                this.TransportUnloadQueue.RemoveAt(j);
        }
        if (this.TransportUnloadQueue.Count == 0)
            this.Unloading = false;
    }
    #endregion

    #region Modules
    /// <summary>
    /// Keeps each attached module on its attachment point: the point's offset is turned with the
    /// ship, unless the ship's type ignores the offsets, in which case modules sit on its centre.
    /// Modules also follow the ship to its planet and face the way it faces.
    /// </summary>
    public void MovePlayerUnitModules()
    {
        if (this.Modules == null || this.UnitData.ShipAttachmentPoints == null)
            return;
        FInt cos = Mat.Cos(this.RotationRadians);
        FInt sin = Mat.Sin(this.RotationRadians);
        for (int i = 0; i < this.Modules.Length && i < this.UnitData.ShipAttachmentPoints.Length; i++)
        {
            ForegroundObject module = this.Modules[i];
            if (module == null || module.ToBeRemoved)
                continue;
            if (module.CurrentPlanet != this.CurrentPlanet)
                module.SetCurrentPlanet(this.CurrentPlanet, true, true);
            if (this.CurrentPlanet == null)
                continue;
            ZenmevelPoint point = this.LocationCenter;
            if (!this.UnitData.IgnoresAttachmentPointOffset)
            {
                ShipAttachmentPoint attachmentPoint = this.UnitData.ShipAttachmentPoints[i];
                point.X += (attachmentPoint.XOffset * cos - attachmentPoint.YOffset * sin).IntValue;
                point.Y += (attachmentPoint.XOffset * sin + attachmentPoint.YOffset * cos).IntValue;
            }
            if (module.LocationCenter != point)
                module.LocationCenter = point;
            if (!module.UnitData.RotatesToTarget || module.ObjectToKill == null)
                module.RotationRadians = this.RotationRadians;
        }
    }

    /// <summary>
    /// An AI ship whose type rebuilds its modules asks for a new module in the first empty slot
    /// that lost one (the slot still records the lost type). At most once a game second; only the
    /// host sends the order, but every machine records the second.
    /// </summary>
    public void CheckForModuleRebuild()
    {
        if (this.Modules == null || this.LastModuleTypeToAttachmentPointMappings == null || this.CurrentPlanet == null)
            return;
        if (this.Player == null || this.Player.Type != PlayerType.AI || !this.UnitData.AIAutoRebuildModules)
            return;
        if (this.LastRebuildGameSecond >= Game.Instance.GameSecond || this.IsSelfBuilding)
            return;
        for (int i = 0; i < this.Modules.Length && i < this.LastModuleTypeToAttachmentPointMappings.Length; i++)
        {
            ForegroundObjectType lostType = this.LastModuleTypeToAttachmentPointMappings[i];
            if (this.Modules[i] != null || lostType == ForegroundObjectType.None)
                continue;
            this.LastRebuildGameSecond = Game.Instance.GameSecond;
            if (Game.Instance.IsGameHost)
            {
                GameCommand command = GameCommand.Create(GameCommandType.AIReplaceModule, false);
                command.Fill(-1, this.FGObjectNumber, i, (int)ForegroundObjectType.None, (int)lostType);
                Game.Instance.RequestGameCommand(command);
            }
            return;
        }
    }
    #endregion

    #region Support targets
    /// <summary>
    /// Finds what this unit's support abilities work on: repair targets for units that repair
    /// everything nearby, an assist target for engineers, rebuilders and remains cleaners, and
    /// the units in reach of its armour, munitions and cloaking boosters and of its tachyon beam.
    /// Boosts need energy. Free-roaming units look no further than 80000 for repairs and assists.
    /// </summary>
    public void TryFindOtherTargets()
    {
        if (this.CurrentPlanet == null || this.CurrentRollup == null || this.Player == null)
            return;
        int work = 0;
        bool isFRDRangeLimited = this.IsFreeRoaming;
        if (this.UnitData.RepairsAllNearby)
            work += this.TryFindMultiRepairTargets(isFRDRangeLimited);
        else if (this.UnitData.EngineeringRange > 0 || this.UnitData.RebuildsShips || this.UnitData.CleansUpRemains)
            work += this.TryFindAssistTarget(isFRDRangeLimited);

        if (!this.PlayerHasNegativeEnergy && !this.IsSelfBuilding)
        {
            if (this.UnitData.ShieldBoostRange > 0)
                work += this.TryFindArmorBoostTargets();
            if (this.UnitData.MunitionsBoostRange > 0)
                work += this.TryFindMunitionsBoostTargets();
            if (this.UnitData.CloakingBoostRange > 0)
                work += this.TryFindCloakingBoostTargets();
        }
        if (this.UnitData.TachyonBeamRange > 0)
            work += this.TryFindTachyonBeamTargets();
        PerformanceThrottling.ApproximateCostOfLastTryFindOther = work;
    }

    /// <summary>
    /// Allies in range that the booster may take on: alive, not this unit, not a minor faction.
    /// Range 100000 and above reaches the whole planet.
    /// </summary>
    private bool IsBoostCandidate(ForegroundObject Other, int Range)
    {
        if (Other == this || Other.Health <= 0 || Other.ToBeRemoved || Other.CurrentPlanet != this.CurrentPlanet)
            return false;
        if (Other.ActionStatus == ActionStatus.MinorFaction)
            return false;
        if (Range >= 100000)
            return true;
        return Mat.ApproxDistanceBetweenPointsFast(this.LocationCenter, Other.LocationCenter, Range) <= Range;
    }

    /// <summary>
    /// Each ally taken on counts one more armour boost. The booster covers as many as fit in its
    /// boost area, counting each ally by its own area.
    /// </summary>
    private int TryFindArmorBoostTargets()
    {
        if (this.ArmorBoostObjects == null)
            this.ArmorBoostObjects = new List<ForegroundObject>();
        int usedArea = 0;
        for (int i = 0; i < this.ArmorBoostObjects.Count; i++)
            usedArea += this.ArmorBoostObjects[i].UnitData.LoneUnitCircularAreaForPurposesOfBoostCapacityCalculation;
        List<ForegroundObject> allies = this.CurrentRollup.AlliedUnits;
        for (int i = 0; i < allies.Count; i++)
        {
            ForegroundObject other = allies[i];
            if (other.UnitData.ImmuneToShieldBoosting || this.ArmorBoostObjects.Contains(other))
                continue;
            if (!this.IsBoostCandidate(other, this.UnitData.ShieldBoostRange))
                continue;
            int area = other.UnitData.LoneUnitCircularAreaForPurposesOfBoostCapacityCalculation;
            if (this.UnitData.ShieldBoostCircularArea > 0 && usedArea + area > this.UnitData.ShieldBoostCircularArea)
                continue;
            usedArea += area;
            this.ArmorBoostObjects.Add(other);
            other.InternalArmorBoostedCount++;
            other.IsAIRefreshNeeded = true;
        }
        return allies.Count;
    }

    /// <summary>
    /// Armed allies in range get this booster's munitions amount (a unit keeps the largest amount
    /// it is given). The booster takes on no more than its simultaneous cap, when it has one, and
    /// no more than fit in its boost area.
    /// </summary>
    private int TryFindMunitionsBoostTargets()
    {
        if (this.MunitionsBoostObjects == null)
            this.MunitionsBoostObjects = new List<ForegroundObject>();
        int usedArea = 0;
        for (int i = 0; i < this.MunitionsBoostObjects.Count; i++)
        {
            ForegroundObject boosted = this.MunitionsBoostObjects[i];
            usedArea += boosted.UnitData.LoneUnitCircularAreaForPurposesOfBoostCapacityCalculation;
            // Another booster that lost this unit set its amount back to zero.
            if (boosted.InternalMunitionsBoostedAmount < this.UnitData.MunitionsBoostAmount)
                boosted.InternalMunitionsBoostedAmount = this.UnitData.MunitionsBoostAmount;
        }
        List<ForegroundObject> allies = this.CurrentRollup.AlliedUnits;
        for (int i = 0; i < allies.Count; i++)
        {
            if (this.UnitData.SimultaneousMunitionsBoostCap > 0 && this.MunitionsBoostObjects.Count >= this.UnitData.SimultaneousMunitionsBoostCap)
                break;
            ForegroundObject other = allies[i];
            if (other.UnitData.AttackPower <= 0 || other.UnitData.ImmuneToMunitionsBoosting || this.MunitionsBoostObjects.Contains(other))
                continue;
            if (!this.IsBoostCandidate(other, this.UnitData.MunitionsBoostRange))
                continue;
            int area = other.UnitData.LoneUnitCircularAreaForPurposesOfBoostCapacityCalculation;
            if (this.UnitData.MunitionsBoostCircularArea > 0 && usedArea + area > this.UnitData.MunitionsBoostCircularArea)
                continue;
            usedArea += area;
            this.MunitionsBoostObjects.Add(other);
            if (other.InternalMunitionsBoostedAmount < this.UnitData.MunitionsBoostAmount)
                other.InternalMunitionsBoostedAmount = this.UnitData.MunitionsBoostAmount;
            other.LastMunitionsBoostedBy = this;
        }
        return allies.Count;
    }

    /// <summary>
    /// Each ally taken on counts one more cloaking boost, up to the booster's count when it has
    /// one.
    /// </summary>
    private int TryFindCloakingBoostTargets()
    {
        if (this.CloakingBoostObjects == null)
            this.CloakingBoostObjects = new List<ForegroundObject>();
        List<ForegroundObject> allies = this.CurrentRollup.AlliedUnits;
        for (int i = 0; i < allies.Count; i++)
        {
            if (this.UnitData.CloakingBoosterCount > 0 && this.CloakingBoostObjects.Count >= this.UnitData.CloakingBoosterCount)
                break;
            ForegroundObject other = allies[i];
            if (this.CloakingBoostObjects.Contains(other))
                continue;
            if (!this.IsBoostCandidate(other, this.UnitData.CloakingBoostRange))
                continue;
            this.CloakingBoostObjects.Add(other);
            other.CloakingBoostedCount++;
            other.IsAIRefreshNeeded = true;
        }
        return allies.Count;
    }

    /// <summary>
    /// Enemies in range that cloak (by themselves or boosted) and are not immune are held at
    /// partial cloak while the beam is on them. The list is rebuilt on every search.
    /// </summary>
    private int TryFindTachyonBeamTargets()
    {
        if (this.TachyonBeamObjects == null)
            this.TachyonBeamObjects = new List<ForegroundObject>();
        this.TachyonBeamObjects.Clear();
        List<ForegroundObject> enemies = this.CurrentRollup.EnemyUnits;
        for (int i = 0; i < enemies.Count; i++)
        {
            ForegroundObject other = enemies[i];
            if (other.Health <= 0 || other.ToBeRemoved || other.UnitData.IsImmuneToTachyonBeams)
                continue;
            if (!other.UnitData.HasCloaking && other.CloakingBoostedCount <= 0)
                continue;
            if (this.UnitData.TachyonBeamRange < 100000 &&
                Mat.ApproxDistanceBetweenPointsFast(this.LocationCenter, other.LocationCenter, this.UnitData.TachyonBeamRange) > this.UnitData.TachyonBeamRange)
                continue;
            this.TachyonBeamObjects.Add(other);
            // Partial cloak seconds run down once a game second, so two keep it between searches.
            if (other.CloakingPartialSeconds < 2)
                other.CloakingPartialSeconds = 2;
        }
        return enemies.Count;
    }
    #endregion

    #region Loading
    /// <summary>
    /// Unit records from before format version 1. Their layout is not known to this program, so
    /// such a save cannot be loaded: the load stops with this error rather than making up units.
    /// </summary>
    private bool ReadStateStringOld(string StateString)
    {
        throw new Exception("Unit record from a save before format version 1 cannot be read: " +
            (StateString.Length > 40 ? StateString.Substring(0, 40) + "..." : StateString));
    }
    #endregion
}
