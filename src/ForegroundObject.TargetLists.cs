using System;
using System.Collections.Generic;

public partial class ForegroundObject {

  public void CheckForTargetListUpdate() {
    // Second gap since the list was last received; a gap of 0 or 1 means no refresh this call, so
    // each unit refreshes at most every other game second.
    int diffSinceLastFetched = Game.Instance.GameSecond - GameSecondWhenTargetListWasReceived;
    if (diffSinceLastFetched > 1) {
      // These units keep whatever target list they have and skip the refresh entirely, including
      // the aggregation and throttle steps below.
      if (UnitData.HasExoticCheckForTargetListUpdateCase) {
        if (UnitData.ExplosionRange > 0         && !IsAttackMoving && !IsFreeRoaming && !UnitData.AutoTargetsClosest //borer torp
         || UnitData.ExplosionsEqualsDeath      && !UnitData.AutoTargetsClosest
         || UnitData.HasCloaking && this.CloakingLevel == CloakingLevel.Full && this.Player.Type == PlayerType.AI //Trinode forays, and full cloaked Assassins
         || UnitData.ShotIsBlades && !IsAttackMoving && !IsFreeRoaming && IsDestinationSetByPlayer && !Mat.IsPointEmpty(DestinationPoint) //TK minings
         || UnitData.ShotIsBlades && this.CurrentCommands != null && this.CurrentCommands.Count > 0 && CurrentCommands[0].Type == UnitCommandType.Wormhole //TK wormhole goings
         || UnitData.MustBeManuallyTargeted
        ) {
          return;
        }
      }
    } else {
      return;
    }
    // A unit that has subscribers of its own acts as a leader, so it drops any source it was
    // following and decrements that source's subscriber count, keeping the count in step with the
    // number of followers.
    if (this.AggregateTargettingDataSubscriberCount > 0
     && this.AggregateTargettingDataSource != null 
    ) {
      this.AggregateTargettingDataSource.AggregateTargettingDataSubscriberCount--;
      this.AggregateTargettingDataSource = null;
    }
    bool hasBestObjectsToKill = this.BestObjectsToKillAll != null && this.BestObjectsToKillAll.Count > 0
                                 || this.BestObjectsToKillInRange != null && this.BestObjectsToKillInRange.Count > 0;
    bool hasBestObjectsInRange = this.BestObjectsToKillInRange != null && this.BestObjectsToKillInRange.Count > 0;
    bool hasNonOverkillableTarget = !this.IntentionallyOverkilling && !this.IntentionallyOverkillingEngines;
    // A list counts as recent when fewer than 10 seconds have passed since it was received; older
    // lists raise the priority of the refresh.
    bool targetListIsShort = diffSinceLastFetched < 10;
    ActionThrottlingCategory desiredCategory;
    ActionThrottlingCategory loweredCategory; //for actions that can't do the full thing this second, this lower category is used instead
    // Normal units pick a throttle category by need: no list at all first, then no in-range
    // targets, then only overkill targets (leaders only), then an old list, and everyone else
    // last.
    if ( this.ActionStatus == ActionStatus.Normal) {
      loweredCategory = ActionThrottlingCategory.FindAggregateDataSource;
      if (this.AggregateTargettingDataSubscriberCount > 0) {
        if (!hasBestObjectsToKill)
          desiredCategory = ActionThrottlingCategory.GetTargets_AGGREGATE_LEADER_WITH_NO_TARGET_LIST;
        else if (!hasBestObjectsInRange)
          desiredCategory = ActionThrottlingCategory.GetTargets_AGGREGATE_LEADER_WITH_NO_IN_RANGE_TARGET_LIST;
        else if (!hasNonOverkillableTarget)
          desiredCategory = ActionThrottlingCategory.GetTargets_AGGREGATE_LEADER_WITH_ONLY_OVERKILL_TARGETS;
        else if (!targetListIsShort)
          desiredCategory = ActionThrottlingCategory.GetTargets_AGGREGATE_LEADER_WITH_OLD_TARGET_LIST;
        else
          desiredCategory = ActionThrottlingCategory.GetTargets_EVERYONE_ELSE;
      } else if ( this.AggregateTargettingDataSource != null ) {
        if ( !hasBestObjectsToKill )
          desiredCategory = ActionThrottlingCategory.UpdateFromAggregate_AGGREGATE_SUBSCRIBER_WITH_NO_TARGET_LIST;
        else if ( !hasBestObjectsInRange )
          desiredCategory = ActionThrottlingCategory.UpdateFromAggregate_AGGREGATE_SUBSCRIBER_WITH_NO_IN_RANGE_TARGET_LIST;
        else if (!targetListIsShort )
          desiredCategory = ActionThrottlingCategory.UpdateFromAggregate_AGGREGATE_SUBSCRIBER_WITH_OLD_TARGET_LIST;
        else
          desiredCategory = ActionThrottlingCategory.UpdateFromAggregate_AGGREGATE_SUBSCRIBER_WITH_CURRENT_TARGET_LIST;
      } else if ( !hasBestObjectsToKill ) {
        desiredCategory = ActionThrottlingCategory.GetTargets_NON_AGGREGATED_WITH_NO_TARGET_LIST;
      } else if (!targetListIsShort ) {
        desiredCategory = ActionThrottlingCategory.GetTargets_NON_AGGREGATED_WITH_OLD_TARGET_LIST;
      } else {
        desiredCategory = ActionThrottlingCategory.GetTargets_EVERYONE_ELSE;
      }
    } else {
      // Zombies and minor factions share one category set and never use the leader or subscriber
      // ranking.
      loweredCategory = ActionThrottlingCategory.FindAggregateDataSource_MINOR_FACTION;
      if (this.ActionStatus == ActionStatus.Zombie ) { //Zombies don't do aggregation
        desiredCategory = ActionThrottlingCategory.GetTargets_MINOR_FACTION;
      } else if ( AggregateTargettingDataSubscriberCount > 0 ) {
        desiredCategory = ActionThrottlingCategory.GetTargets_MINOR_FACTION;
      } else if (this.AggregateTargettingDataSource != null) {
        desiredCategory = ActionThrottlingCategory.UpdateFromAggregate_MINOR_FACTION;
      } else { 
        desiredCategory = ActionThrottlingCategory.GetTargets_MINOR_FACTION;
      }
    }
    bool iAmNotAg = AggregateTargettingDataSubscriberCount <= 0;
    bool alreadyHasAggregateTargeting = AggregateTargettingDataSource != null;
    // canGetTargets is fixed before the aggregation attempt below, so a unit that only just joined
    // an aggregate source in this call can still do a full fetch this second.
    bool canGetTargets = !alreadyHasAggregateTargeting && PerformanceThrottling.GetThrottlePermits(this.playerNumber, desiredCategory);

    // Non-normal units check permits here without deducting; the deduction happens in the
    // aggregation or fetch steps below.
    if (this.ActionStatus != ActionStatus.Normal
      && PerformanceThrottling.GetThrottlePermits(this.playerNumber, desiredCategory)) {
      UpdateZombieOrMinorFactionTargetList();
    }


    // Only non-leaders look for an aggregate source; if the desired category is out of permits the
    // cheaper lowered category is tried, and one unit is charged either way.
    if (iAmNotAg && PerformanceThrottling.GetThrottlePermits(this.playerNumber, desiredCategory)) {
      PerformanceThrottling.DeductFromThrottle(this.playerNumber, desiredCategory, 1);
      // The receive second is only updated when a source was actually found, so a failed search
      // leaves the unit due again next second.
      if (AggregateTargetting.SetAggregateTargeting(this, true))
        GameSecondWhenTargetListWasReceived = Game.Instance.GameSecond;
    } else if (iAmNotAg && PerformanceThrottling.GetThrottlePermits(this.playerNumber, loweredCategory) ) {
      PerformanceThrottling.DeductFromThrottle(this.playerNumber, loweredCategory, 1);
      if (AggregateTargetting.SetAggregateTargeting(this, true))
        GameSecondWhenTargetListWasReceived = Game.Instance.GameSecond;
    }

    if (canGetTargets) {
      GameSecondWhenTargetListWasReceived = Game.Instance.GameSecond;
      // The charge is the cost returned by UpdateTargetList, between 1 and 50 units, so large
      // target sets consume more of this second's budget.
      PerformanceThrottling.DeductFromThrottle(this.playerNumber, desiredCategory, this.UpdateTargetList());
    }
  }

  private int UpdateTargetList() {
    int units = 1; //used to log performance hitches

    if (this.BestObjectsToKillAll == null) this.BestObjectsToKillAll = new List<ForegroundObject>();
    if (this.BestObjectsToKillInRange == null) this.BestObjectsToKillInRange = new List<ForegroundObject>();
    this.useAggressiveFocusFiringAlgorithm = this.ActionStatus == ActionStatus.Normal
        && this.Player != null
        && (   this.Player.GalaxySettings.NonSniperFocusFire
            || (this.UnitData.ShotIsSniper && this.Player.GalaxySettings.SniperFocusFire)
        );

    List<ForegroundObject> allPossibleTargetsByPlanet = this.CurrentRollup.GetEnemyAutoUnitsForObject( this, false );
    // Cost is one unit per 50 candidates, clamped to 1..50; for example 730 candidates gives 14
    // and 4000 gives 50.
    units = allPossibleTargetsByPlanet.Count / 50;
    if (units < 1) units = 1;
    if (units > 50) //if it was a lot of stuff, spread it out over the whole second
      units = 50;

    // The working list is reset before the two lists are cleared, because it may point at one of
    // them.
    this.BestObjectsToKillWorking = null;
    this.BestObjectsToKillInRange.Clear();
    this.BestObjectsToKillAll.Clear();

    int SortRange = UnitData.AttackRange;
    int myLCX = this.LocationCenter.X;
    int myLCY = this.LocationCenter.Y;
    bool isExportingUnitRelativeChart = Game.Instance.IsExportingUnitRelativeChart;
    bool eitherIsGuarderOrIsFakeGuarderWhoIsTooCloseToTheirPlanet = false;
    bool isExportingUnitRelativeChartTwoPart = Game.Instance.IsExportingUnitRelativeChart;

    // AI units and chart exports turn free roaming on if they can move, and off if they can't move
    // or skip free roaming; free roaming starts attack-moving from the current position.
    if (this.IsFreeRoaming) {
      if (this.Player.Type == PlayerType.AI || isExportingUnitRelativeChartTwoPart) {
        if (this.EffectiveMoveSpeed <= 0 || UnitData.SkipsMinorFactionFRD)
          this.IsFreeRoaming = false;
      }
    } else if (this.Player.Type == PlayerType.AI || isExportingUnitRelativeChartTwoPart) { //AI Ships will hit things that get close by
      if (this.EffectiveMoveSpeed > 0 && !UnitData.SkipsMinorFactionFRD) {
        if (Game.Instance.CurrentTutorial == null
          || Game.Instance.CurrentTutorial.InternalTutorialNumber != 2 //autopilot droids will remain on their planets until told otherwise by the player
        ) {
          this.IsFreeRoaming = true;
          AttackMovePoint = this.LocationCenter;
        }
      }
    }

    // An AI unit with queued commands stops free roaming so it follows those commands.
    if (this.IsFreeRoaming && this.Player.Type == PlayerType.AI 
        && this.CurrentCommands != null && this.CurrentCommands.Count > 0) {
      this.IsFreeRoaming = false;
      //AI ships that are carrying out a command stop free roaming
    }
    
    // Snipers get a max attack range of 0, which turns off the attack-move range cut-off further
    // down.
    int maxAttackRange = UnitData.AttackRangeOuterAndRadius;
    if (UnitData.ShotIsSniper)
      maxAttackRange = 0;

    //initial checks that only need to happen once
    //if the AI command station of this planet has been angered, AI ships go after the angerers
    bool isEnemyShipGoingAfterAngerer = false;
    if (this.CurrentPlanet != null && this.CurrentPlanet.OrbitalCommandStation != null) {
      ForegroundObject fgoAngeredGuarder = this.CurrentPlanet.OrbitalCommandStation;
      if (fgoAngeredGuarder.Player != null && fgoAngeredGuarder.Player.Type == PlayerType.AI) {
        if (fgoAngeredGuarder.CurrentRollup != null && fgoAngeredGuarder.CurrentRollup.EnemyAICommandStationAngerers.Count > 0) { //max anger time, till defense dies or expires
          isEnemyShipGoingAfterAngerer = true;
        } else {
          // Without recorded angerers, AI ships still go after angerers for 30 seconds after the
          // station was last angered.
          isEnemyShipGoingAfterAngerer = fgoAngeredGuarder.LastAngeredGameSecond >= Game.Instance.GameSecond - 30;
        }
      }
    }


    //for player ships on an owned planet, update the working range of enemy guarded units against us
    if (!UnitData.ShotIsSniper //we are not a sniper
     && this.Player.Type != PlayerType.AI //we are a player ship
     && this.CurrentPlanet.OrbitalCommandStation != null //the planet we are on belongs to someone
     && this.ActionStatus != ActionStatus.MinorFaction
     && !isEnemyShipGoingAfterAngerer
     && !Game.Instance.HasTagTeamerAI
    ) { 
      // This flag lets the target loop skip the units whose guard is out of range, by each
      // guard's range worked out once here.
      eitherIsGuarderOrIsFakeGuarderWhoIsTooCloseToTheirPlanet = true;
      List<ForegroundObject> mightGuardThis = this.CurrentRollup.EnemyGuardedUnits;
      int workingRangeRefValue = UnitData.AttackRangeGuardOuter;
      ForegroundObject fgo = null;
      for (int i = 0; i < mightGuardThis.Count; i++) { //quickly update the work values of guarded ships
        fgo = mightGuardThis[i];
        fgo.WorkingRange = Mat.ApproxDistanceBetweenPointsFast(fgo.LocationCenter, this.LocationCenter, workingRangeRefValue);
        // A guard farther away than the guard-outer range is marked -1, and its guarded units are
        // skipped in the loop.
        if (fgo.WorkingRange > workingRangeRefValue) fgo.WorkingRange = -1;
      }
    }

    #region This is an attempt to follow when the enemy chases the player's units.
    // Without a chase order, a target fired at for more than 15 seconds is dropped so the unit can
    // retarget.
    if (!this.ShouldChaseObjectToKill && this.ObjectToKill != null
     && this.HasBeenFiringAtSameTargetSinceSecond > 0 
     && this.HasBeenFiringAtSameTargetSinceSecond < Game.Instance.GameSecond - 15) { //don't keep firing at the same target forever, this expires after 15 seconds
      SetObjectToKill( null, false, "tol", true );
    }
    #endregion

    // Player-set targets are never dropped here; auto targets are dropped once the engine goal is
    // met or the target is paralysed for over 10 seconds.
    if (!this.ObjectToKillSetByPlayer && this.ObjectToKill != null) {
      if (     !UnitData.PrioritizesStructuralDamageOverEngineDamage //we are defending something, or generally want to not kill engines first
            && UnitData.EngineDamageStrength > 0 && this.ObjectToKill.EffectiveMoveSpeed == 0) {
        //this is generally a player unit set to have autobehavior of "defend", which wants to go after the engines
        SetObjectToKill( null, false, "eds", true );
      } else if (UnitData.PrioritizesEngineDamage //ie, we are a sniper who is going after the engines of the target specifically (despite the above, this is a high priority competing flag)
        && this.ObjectToKill.EngineHealthPercentageAfterShots.RawValue <= UnitData.EngineDamagePercentFloor.RawValue // if the thing's engines will have been dropped to the relevant level in the next shot from this sniper or player-autoship
      ) {
        SetObjectToKill( null, false, "eds", true );
      } else if (this.ObjectToKill.ParalysisSeconds > 10)
        SetObjectToKill( null, false, "par", true );
    }

    bool freeRoamersWithADestinationAreOnWormholes = this.IsFreeRoaming && this.ActionStatus == ActionStatus.Normal && this.Player.GalaxySettings.FRDLimitedTo80000 && !UnitData.ShotIsSniper;
    bool thisUnitIsNotAggroTowardsAnyoneButOwnerAndWantsToStay = !this.IsFreeRoaming
        || ((this.Player.Type == PlayerType.AI) && this.GuardingObject != null);
    if (UnitData.ShotIsSniper) {
      thisUnitIsNotAggroTowardsAnyoneButOwnerAndWantsToStay = false; //snipers are not like this
    } else {
      if (this.Player.Type == PlayerType.AI && (this.CurrentCommands == null || this.CurrentCommands.Count == 0)) {
        if (this.Player.AIType == AIType.TagTeamer || isEnemyShipGoingAfterAngerer) {
          thisUnitIsNotAggroTowardsAnyoneButOwnerAndWantsToStay = false;
        }
      }
      if (this.EffectiveMoveSpeed == 0) { //units that can't move always stay
        thisUnitIsNotAggroTowardsAnyoneButOwnerAndWantsToStay = true;
      }
    }


    // AI guards moving with a guardee look at most 11000 out unless their own max attack range is
    // larger; everyone else uses the max attack range, which is 0 for snipers.
    int maximumRangeToLookAgainst = maxAttackRange > 11000 || this.Player.Type != PlayerType.AI || this.GuardingObject == null || this.EffectiveMoveSpeed == 0
                                        ? maxAttackRange: 11000; //AI ships guard at range 11000 if not too far from their assigned guardee
    bool iAmAnAIOrInAFreeRoamOrInAnAttackMove =
      this.Player.Type == PlayerType.AI || this.IsAttackMoving || this.IsFreeRoaming;
    bool iAmFreeroamerDroneAndNotGuardingSomething =
      !thisUnitIsNotAggroTowardsAnyoneButOwnerAndWantsToStay
      && this.IsFreeRoaming
      ;

    // Units that aren't active guards also consider anything within collision range, unless they
    // stay put and their look range already covers it.
    int minimumRangeForEnemyToBeCollidedWith =
      (UnitData.AIIsActiveGuard ? 0 : MAX_COLLISION_RANGE);
    if (thisUnitIsNotAggroTowardsAnyoneButOwnerAndWantsToStay
        && minimumRangeForEnemyToBeCollidedWith <= maximumRangeToLookAgainst) {
      minimumRangeForEnemyToBeCollidedWith = 0; //we don't want this to kick in unless it's really lower
    }
    ZenmevelPoint myLC = this.LocationCenter;
    int myLCX2 = myLC.X;
    int myLCY2 = myLC.Y;
    ForegroundObject fgo2 = null;
    for (int index = 0; index < allPossibleTargetsByPlanet.Count; index++) {
      fgo2 = allPossibleTargetsByPlanet[index];

      //quick sanity checks that we can safely skip all other templates and don't need to even consider this thing
      if ( thisUnitIsNotAggroTowardsAnyoneButOwnerAndWantsToStay 
        && !Mat.BasicRangeCheck( myLCX2, myLCY2, fgo2.locationCenter.X, fgo2.locationCenter.Y, maximumRangeToLookAgainst ) ) 
        continue; //not close enough, and we have a defined min range
      // Targets with buy queues enabled skip the collision-range check.
      if (!fgo2.isBuyQueueEnabled
    && minimumRangeForEnemyToBeCollidedWith > 0
          && !Mat.BasicRangeCheck( myLCX2, myLCY2, fgo2.locationCenter.X, fgo2.locationCenter.Y, minimumRangeForEnemyToBeCollidedWith )) 
        continue; //not close enough to consider the very low range things
      if (fgo2.Health <= 0)
        continue;
      else if ( fgo2.ToBeRemoved )
        continue;
      else if (fgo2.FadeInAmount < 255)
        continue;
      else if ( this.UnitData.UnhittableTypes[(int)fgo2.Type] )
        continue; 
      else if ( fgo2.UnitData.ExoShieldTypes.Count > 0 )
        continue;
      else if ( UnitData.ShotIsSniper && null != fgo2.ProtectingCounterSniper )
        continue; //can never hit snipers while the counter sniper still stands
      else if ( UnitData.ShotIsMissile && null != fgo2.ProtectingCounterMissile ) 
        continue; //can never hit missiles or dark matters either, while the counters still stand
      else if ( UnitData.ShotIsDarkMatter && null != fgo2.ProtectingCounterDarkMatter ) 
        continue;
      else if ( fgo2.CloakingLevel == CloakingLevel.Full && ( !UnitData.InstaKillsCloakedShips || fgo2.UnitData.ImmuneToBeingInstaKilled ) ) //can never hit cloaked things, with the exception of Basis stuff
        continue;
      else if (fgo2.UnitData.VeryLowPriorityTarget == true ) 
        continue;
      else if (fgo2.UnitData.PlayerAutoTargetLevel != PlayerAutoTargetLevel.Normal && this.Player.Type != PlayerType.AI && this.ActionStatus == ActionStatus.Normal)
        continue; //a player's own ships pick only Normal-level targets; the others wait for a direct order, or a capture
      else if (fgo2.UnitData.IsInvincible == true )
        continue;
      else if (fgo2.UnitData.ShipType == ShipType.Command_Station ) {
        if (fgo2.Player.Type == PlayerType.AI && fgo2.CurrentPlanet != null && fgo2.CurrentPlanet.FgAICommandShieldingGuardPosts.Count > 0 )
           continue; //if it's an AI command station and its planet still intact, we don't want to kill it directly, even if another weapon can
      } else if (fgo2.UnitData.ShipType == ShipType.ShipModule) {
        if (!fgo2.UnitData.IsModuleWorthDestroying) continue;
      }

      // OPTIMIZATION

      if (UnitData.ShotIsSniper) {
        //don't bother calculating, because range increases aren't godlike for snipers now
        fgo2.WorkingRange = 100;
      } else {
        // With the 80000 galaxy setting, normal free roamers ignore anything beyond 80000.
        if (freeRoamersWithADestinationAreOnWormholes
            && !Mat.BasicRangeCheck(this.LocationCenter, fgo2.LocationCenter, 80000)) {
          continue;
        }

        if (eitherIsGuarderOrIsFakeGuarderWhoIsTooCloseToTheirPlanet
            && !this.IsFreeRoaming     //again, not guard set with free-roaming on
            && fgo2.GuardingObject != null //it is already being guarded by someone
            && !isExportingUnitRelativeChart //for the exporting, we want to just look at everyone to calculate this
           ) {
          if (fgo2.GuardingObject.WorkingRange < 0)
            continue;
        }
        fgo2.WorkingRange
          = Mat.ApproxDistanceBetweenPointsFast(fgo2.LocationCenter, this.LocationCenter, UnitData.AttackRangeOuterAndRadius10X);
      }

      if (this.IsFreeRoaming) { //if free roaming, use quad range
        // Quad range is four times the working range; for example 250 gives 1000.
        fgo2.WorkingQuadRange = fgo2.WorkingRange + fgo2.WorkingRange;
        fgo2.WorkingQuadRange += fgo2.WorkingQuadRange;
      } else if (this.IsAttackMoving && maxAttackRange > 0 && fgo2.WorkingRange > maxAttackRange) continue; //attack moving and not close

      //some sanity checks that take any remaining object out of the running
      if (UnitData.AutoTargetsClosest) {
        //these just find whoever is closest, ignoring hit percent.
        fgo2.WorkingHitPercent = -fgo2.WorkingRange; //the must be negative to ensure that the auto targeting only works when the thing is well and firmly within range
        if (!isExportingUnitRelativeChart && 
          this.Player.Type != PlayerType.AI 
          && !this.IsFreeRoaming //free drones ignore the seek range entirely
          && this.UnitData.TargetSeekRange > 0 && UnitData.TargetSeekRange < -fgo2.WorkingHitPercent 
          ) continue; //skip it if it's out of its own target seek range, as we have this data available
      } else if (iAmAnAIOrInAFreeRoamOrInAnAttackMove) {
        //no call to hit probability for AIs or when roaming, we always just go for the thing
        fgo2.WorkingHitPercent = 100;
      } else {
        fgo2.WorkingHitPercent = fgo2.GetHitPercent(this, fgo2.WorkingRange, false);
        if (fgo2.WorkingHitPercent <= 0)
          continue; //no chance to hit, no sense in considering it then
      }

      fgo2.WorkingDamage = fgo2.GetAttackPowerAgainstThis( this ); // this takes into account stuff like exo shield damage percents and k shields, and counter snipers
      if (fgo2.WorkingDamage == 0)
        continue; //if we can't do any damage to it, then why bother?

      // Damage above MaximumWorkingDamageValueToMultiply is not multiplied by 10, so very high
      // values don't overflow.
      if (fgo2.WorkingDamage > MaximumWorkingDamageValueToMultiply) {
        fgo2.WorkingDamage10X = fgo2.WorkingDamage; //for very high damages
      } else {
        fgo2.WorkingDamage10X = fgo2.WorkingDamage * 10; //used for determining true damage - all else being equal, do target with highest true damage
      }

      if (this.useAggressiveFocusFiringAlgorithm) {
        if (fgo2.WorkingDamage == 0 || fgo2.WorkingHitPercent == 0) {
          fgo2.WorkingShotsToKill = (FInt)fgo2.HealthAfterSniperShots;
        } else {
          // Expected damage per shot is damage times hit chance over 100, floored at one; for
          // example 40 damage at 25 percent gives 10, so 95 health needs 9.5 shots.
          FInt WorkingAverageDamage = (FInt)fgo2.WorkingDamage * ((FInt)fgo2.WorkingHitPercent / (FInt)100);
          if (WorkingAverageDamage < Mat.One) WorkingAverageDamage = Mat.One;
          fgo2.WorkingShotsToKill = (FInt)fgo2.HealthAfterSniperShots / WorkingAverageDamage;
        }
      }

      //NOTE although it is conceptually cleaner to use the attacker's own properties to set WorkingTargetOfParentOrCoordinatorShip, we can't do that here
      //because of how copied lists are sorted (only the master list is sorted, so only properties of the victim unit get updated)
      //required for adapting to PriorityShipTargetList
      if (this.Player.Type == PlayerType.AI) {
        if (this.ParentShip != null ) {
          this.WorkingTargetOfParentOrCoordinatorShip = ParentShip.ObjectToKill;
        } else if (this.CoordinatingShip != null) {
          this.WorkingTargetOfParentOrCoordinatorShip = CoordinatingShip.ObjectToKill;
        } else {
          this.WorkingTargetOfParentOrCoordinatorShip = null;
        }
      } else {
        this.WorkingTargetOfParentOrCoordinatorShip = null;
      }

      // Overkill means the target's health after the shots already on their way is zero; snipers
      // and non-snipers use separate counts.
      fgo2.WorkingIsNotOverkill =  (UnitData.ShotIsSniper ? fgo2.HealthAfterSniperShots : fgo2.HealthAfterNonSniperShots) > 0;

      BestObjectsToKillAll.Add(fgo2);


      // free roamers that are not guarding anything only count targets within attack range
      if ( !iAmFreeroamerDroneAndNotGuardingSomething || Mat.BasicRangeCheck( fgo2.LocationCenter, this.LocationCenter, maxAttackRange ) ) {
        BestObjectsToKillInRange.Add( fgo2 );
      }
    } //end loop through list

    //now that we know what's what, we can sort both lists
    if (BestObjectsToKillInRange.Count < 50 && BestObjectsToKillAll.Count > BestObjectsToKillInRange.Count) { 
      //in the simple case of a few things, just work with the full turret target set so that we can pick something out
      //of a very narrow bit of credible targets, e.g. for prefering wormholes while needing to be in a one sided sliver
      this.BestObjectsToKillWorking = this.BestObjectsToKillAll;
    } else {
      this.BestObjectsToKillWorking = this.BestObjectsToKillInRange;
      BestObjectsToKillAll.Clear();
    }
    if (this.BestObjectsToKillWorking != null && this.BestObjectsToKillWorking.Count > 1) { 
      BestObjectsToKillWorking.Sort( CompareTargetsForBestToKill );
    }
    return units;
  }

  private void UpdateZombieOrMinorFactionTargetList() {
    // Preservation wardens and roaming enclaves keep their own routing and are skipped.
    if (UnitData.IsPreservationWarden || UnitData.IsRoamingEnclave) return;
    switch ( this.ActionStatus ) {
      case ActionStatus.Zombie:
      case ActionStatus.MinorFaction:
        //first find the target, so we then know where to route to get to that target
        if ( !UnitData.SkipsMinorFactionFRD ) {
          if (UnitData.MinorFactionGetsDistractedInFRD //always update the attack move destination
           || this.CurrentCommands == null 
           || this.CurrentCommands.Count == 0
          ) { //most zombies are free roaming at all times, but move around randomly while on player territory
            if (!FailedToFindAttackTarget) {
              // The point (1,1) is used here as an attack-move marker and is only reassigned when
              // it differs, unless an earlier target search failed.
              if (this.AttackMovePoint.X != 1
               || this.AttackMovePoint.Y != 1
              ) {
                this.AttackMovePoint = ZenmevelPoint.Create( 1, 1 );
              }
            }
            this.IsFreeRoaming = true;

            if (this.CurrentRollup.EnemyAutoMobile.Count > 0
             && UnitData.MinorFactionGetsDistractedInFRD
             && this.CurrentCommands != null 
             && this.CurrentCommands.Count > 0
            ) { //a living enemy, and one that attacks units this way. Clear its commands so that it will switch to the FRD command
              this.ClearCommands(true, false, false);
            }
          }
          this.IsBuyQueueEnabled = true;

          // The 600-second escape timer starts once, the first time a unit that can use wormholes
          // gets here; without it, the timer is treated as 10000 seconds away.
          if (UnitData.CanGoThroughWormholes && this.LastPerPlanetTimerStarted == 0 && UnitData.MinorFactionCanGoThroughWormholes) {
            this.LastPerPlanetTimerStarted = Game.Instance.GameSecond;
          }
          int secondsLeftTillDone = this.LastPerPlanetTimerStarted + 600 - Game.Instance.GameSecond;
          if (this.LastPerPlanetTimerStarted <= 0) secondsLeftTillDone = 10000;

          if ( secondsLeftTillDone <= 0 || (this.CurrentCommands != null && this.CurrentCommands.Count > 0)
           ) { //the timer has run out, or there are commands to follow
            this.IsFreeRoaming = false;
            this.IsAttackMoving = false;
          }

          // A unit also escapes when every enemy around it is fully cloaked, since it could never
          // hit them.
          bool defaultToEscape = secondsLeftTillDone <= 0;
          if (!defaultToEscape) {
            //first check to see if it's actually going after cloaked stuff only, and if so, then it should be escaping too!
            bool hasSomethingInRangeNonCloaked = false;
            List<ForegroundObject> objs = this.CurrentRollup.GetEnemyAutoUnitsForObject(this, false);
            for (int i = 0; i < objs.Count; i++) {
              ForegroundObject fgo = objs[i];
              if (fgo.CloakingLevel != CloakingLevel.Full) {
                hasSomethingInRangeNonCloaked = true; break;
              }
            }
            if (!hasSomethingInRangeNonCloaked)
              defaultToEscape = true;
          }

          if (defaultToEscape) {
            if (this.CurrentCommands == null || this.CurrentCommands.Count == 0) {
              if (!UnitData.CanGoThroughWormholes || !UnitData.MinorFactionCanGoThroughWormholes) {
                if (this.ActionStatus == ActionStatus.Zombie) {
                  this.ToBeRemoved = true;
                  this.Explode();
                }
              } else {
                // The search starts at a random planet and steps forward in order, so only one
                // random number is drawn, keeping the game's random sequence the same on every
                // machine.
                int targetPlanNum = Game.Instance.GameRandom.Next(0, Game.Instance.planets.Count);
                int targetPlanNum_Orig = targetPlanNum;
                Planet targetPlanet = Game.Instance.planets[targetPlanNum];
                while (targetPlanet.IsObstacle
                    || (targetPlanet.ControllingPlayer < 0 || Player.AreSameTeam( targetPlanet.ControllingPlayer, this.PlayerNumber ))
                    || targetPlanet == this.CurrentPlanet) { //no obstacles, unowned or allied planets, or our own planet
                  targetPlanNum++; //can't use GameRandom.Next because it would be double-random
                  if (targetPlanNum >= Game.Instance.planets.Count)
                    targetPlanNum = 0;
                  // After a full pass with no hostile, owned, non-obstacle planet, the unit
                  // destroys itself.
                  if (targetPlanNum_Orig == targetPlanNum) {
                    this.ToBeRemoved = true;
                    this.Explode();
                    return;
                  }
                  targetPlanet = Game.Instance.planets[targetPlanNum];
                }

                List<Planet> autoRoutePlanets = Game.Instance.FindShortestPathBetweenPlanetsSim(this.CurrentPlanet, targetPlanet,
                  this.PlayerNumber, false, false, false);

                // An empty route means the target can't be reached, so the unit is removed and the
                // switch is left.
                if (autoRoutePlanets.Count <= 0) { //cannot route to it
                  this.ToBeRemoved = true;
                  this.Explode();
                  break; //nothing to process
                }

                // One adjacent-wormhole command is queued for each planet on the route, in route
                // order.
                for (int i = 0; i < autoRoutePlanets.Count; i++) {
                  Planet plan = autoRoutePlanets[i];

                  UnitCommand command = UnitCommand.Create(UnitCommandType.Wormhole);
                  command.Fill(new object[] { plan.PlanetNumber, 0, -1 });
                  this.AddCommand(command, false, false);
                }
              }
            } //if no commands, gotta go through
          } // if defaultToEscape
        }
        break;
    }
  } //end UpdateZombieTargetList
  /// <summary>
  /// Sorts a given list for this attacker in place. Targets that can never be hit are removed,
  /// while those with no hit chance or no damage stay in the list with their working values.
  /// </summary>
  public static void SortPredeterminedTargetListForAttackingType( ForegroundObject Attacker, List<ForegroundObject> TargetList ) {
    Attacker.useAggressiveFocusFiringAlgorithm = Attacker.ActionStatus == ActionStatus.Normal
        && Attacker.Player != null
        && (   Attacker.Player.GalaxySettings.NonSniperFocusFire
            || (Attacker.UnitData.ShotIsSniper && Attacker.Player.GalaxySettings.SniperFocusFire)
        );

    int SortRange = Attacker.UnitData.AttackRange;
    int myLCX = Attacker.LocationCenter.X;
    int myLCY = Attacker.LocationCenter.Y;

    int maxAttackRange = Attacker.UnitData.AttackRangeOuterAndRadius;
    if (Attacker.UnitData.ShotIsSniper)
      maxAttackRange = 0;


    for (int index = 0; index < TargetList.Count; index++) {
      ForegroundObject fgo = TargetList[index];

      //quick sanity checks that we can safely skip all other templates and don't need to even consider this thing
      if ( fgo.Health <= 0
          || fgo.ToBeRemoved == true
          || fgo.FadeInAmount < 255
          || Attacker.UnitData.UnhittableTypes[(int)fgo.Type]
          || fgo.UnitData.ExoShieldTypes.Count > 0 
          || (Attacker.UnitData.ShotIsSniper && null != fgo.ProtectingCounterSniper )
          || (Attacker.UnitData.ShotIsMissile && null != fgo.ProtectingCounterMissile )
          || (Attacker.UnitData.ShotIsDarkMatter && null != fgo.ProtectingCounterDarkMatter )
          || (fgo.CloakingLevel == CloakingLevel.Full && ( !Attacker.UnitData.InstaKillsCloakedShips || fgo.UnitData.ImmuneToBeingInstaKilled ) )
          || fgo.UnitData.IsInvincible == true ) {
        // The index steps back after removal so the next element, which moved into this slot, is
        // not skipped.
        TargetList.RemoveAt( index );
        index--;
        continue;
      } else if ( fgo.UnitData.ShipType == ShipType.Command_Station ) {
        if ( fgo.Player.Type == PlayerType.AI && fgo.CurrentPlanet != null && fgo.CurrentPlanet.FgAICommandShieldingGuardPosts.Count > 0 ) {
          TargetList.RemoveAt( index );
          index--;
          continue; //if it's an AI command station and its planet still intact, we don't want to kill it directly, even if another weapon can
        }
      }
      
      ///OPTIMIZATION

      if (Attacker.UnitData.ShotIsSniper) {
        //don't bother calculating, because range increases aren't godlike for snipers now
        fgo.WorkingRange = 100; 
      } else {
        fgo.WorkingRange = Mat.ApproxDistanceBetweenPointsFast(fgo.LocationCenter, Attacker.LocationCenter, Attacker.UnitData.AttackRangeOuterAndRadius10X);
      }

      if (Attacker.IsFreeRoaming) { //if free roaming, use quad range
        fgo.WorkingQuadRange = fgo.WorkingRange + fgo.WorkingRange;
        fgo.WorkingQuadRange += fgo.WorkingQuadRange;
      }
      
      
      //some sanity checks that take any remaining object out of the running
      if (Attacker.UnitData.AutoTargetsClosest) {
        //these just find whoever is closest, ignoring hit percent.
        fgo.WorkingHitPercent = -fgo.WorkingRange; //the must be negative to ensure that the auto targeting only works when the thing is well and firmly within range
      } else {
        fgo.WorkingHitPercent = fgo.GetHitPercent( Attacker, fgo.WorkingRange, false );
        // Unlike UpdateTargetList, targets skipped here stay in the list, but their damage and
        // shots-to-kill values are not updated this pass.
        if ( fgo.WorkingHitPercent <= 0 ) continue; //no chance to hit, no sense in considering it then
      }

      fgo.WorkingDamage = fgo.GetAttackPowerAgainstThis( Attacker ); // this takes into account stuff like exo shield damage percents and k shields, and counter snipers
      if (fgo.WorkingDamage == 0) continue; //if we can't do any damage to it, then why bother?
        
      if (fgo.WorkingDamage > MaximumWorkingDamageValueToMultiply) {
        fgo.WorkingDamage10X = fgo.WorkingDamage; //for very high damages
      } else {
        fgo.WorkingDamage10X = fgo.WorkingDamage * 10; //used for determining true damage - all else being equal, do target with highest true damage
      }

      if (Attacker.useAggressiveFocusFiringAlgorithm) {
        if (fgo.WorkingDamage == 0 || fgo.WorkingHitPercent == 0) {
          fgo.WorkingShotsToKill = (FInt)fgo.HealthAfterSniperShots;
        } else {
          FInt WorkingAverageDamage = (FInt)fgo.WorkingDamage * ((FInt)fgo.WorkingHitPercent / (FInt)100);
          if (WorkingAverageDamage < Mat.One) WorkingAverageDamage = Mat.One;
          fgo.WorkingShotsToKill = (FInt)fgo.HealthAfterSniperShots / WorkingAverageDamage;
        }
      }

    } //end target list loop, property updater


    //now that we know what's what, we can sort the list
    if (TargetList.Count > 1) {
      TargetList.Sort( Attacker.CompareTargetsForBestToKill );
    }
  }
}
