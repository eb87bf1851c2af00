/*
 * Target selection and firing for a unit during combat. TryAttack first drops an ObjectToKill that
 * is no longer worth shooting and, if none remains, takes one from the head of CurrentCommands or
 * from SetBestObjectToKill. It then fires the primary shot and spreads secondary shots across
 * three pools in turn: the focus target, BestObjectsToKillInRange, and ObjectsShotSoFarInCycle.
 * Last it handles any explosion, which TryHitTargetWithAreaDamage applies to each enemy in range,
 * and calls CheckRetreatToGuardPost. CompareTargetsForBestToKill is a comparison on this unit's
 * point of view, where a negative result ranks s1 ahead of s2 in an ascending sort.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;


namespace AIWar
{
    public partial class ForegroundObject
    {
    /// <summary>
    /// Works as an ordered chain of tie-breakers, and the first rule that separates the two targets
    /// decides. Several rules only fire when the gap exceeds a margin (500 range, 10 engine health,
    /// 5 attackers, 50 hit percent), so near-equal targets fall through to later rules. Returns 0
    /// when no rule separates them.
    /// </summary>
    public int CompareTargetsForBestToKill(
      ForegroundObject s1,
      ForegroundObject s2)
    {
      // Low-priority targets sort after all others, and this test decides only when exactly one of
      // the pair is flagged.
      if (s1.UnitData.IsGeneralLowPriorityTarget)
      {
        if (!s2.UnitData.IsGeneralLowPriorityTarget)
          return 1;
      }
      else if (s2.UnitData.IsGeneralLowPriorityTarget)
        return -1;
      // A target that would not be overkilled ranks ahead of one that would.
      if (s1.WorkingIsNotOverkill)
      {
        if (!s2.WorkingIsNotOverkill)
          return -1;
      }
      else if (s2.WorkingIsNotOverkill)
        return 1;
      // Units with an uncommon targeting case run the longer chain below. The else branch repeats
      // only its counter, decoy, force-field and preferred-type checks.
      if (UnitData.HasAnUncommonAutotargetingComparisonCase)
      {
        if (UnitData.ShotIsBlades)
        {
          // Blade units prefer the target already targeted by more attackers, which is the
          // opposite of the spreading rule at the end.
          if (s1.TargetedBy > s2.TargetedBy)
            return -1;
          if (s2.TargetedBy > s1.TargetedBy)
            return 1;
        }
        // Targets not covered by a counter-all protector come first. The same pattern follows for
        // decoys (missile shots only) and for strong force fields (units that are not immune).
        if (s1.ProtectingCounterAll == null && s2.ProtectingCounterAll != null)
          return -1;
        if (s2.ProtectingCounterAll == null && s1.ProtectingCounterAll != null)
          return 1;
        if (UnitData.ShotIsMissile)
        {
          if (s1.ProtectingDecoyMissile == null && s2.ProtectingDecoyMissile != null)
            return -1;
          if (s2.ProtectingDecoyMissile == null && s1.ProtectingDecoyMissile != null)
            return 1;
        }
        if (UnitData.InstaKillsCloakedShips)
        {
          if (s1.UnitData.CanBeCloakingInstaKilled && !s2.UnitData.CanBeCloakingInstaKilled)
            return -1;
          if (s2.UnitData.CanBeCloakingInstaKilled && !s1.UnitData.CanBeCloakingInstaKilled)
            return 1;
        }
        if (UnitData.InstaKillsLowerShips)
        {
          // A target counts as insta-killable when its InstaKillShipLevel is at most this unit's
          // ShipLevel, and killable targets rank first. Between two killable ones, the higher
          // level wins, then the higher metal plus crystal cost. For example, on a level-3 unit, a
          // level-2 target beats a level-1 target, and two level-2 targets costing 800 and 500
          // rank the 800 one first.
          if (s1.UnitData.InstaKillShipLevel <= UnitData.ShipLevel && s2.UnitData.InstaKillShipLevel > UnitData.ShipLevel)
            return -1;
          if (s2.UnitData.InstaKillShipLevel <= UnitData.ShipLevel && s1.UnitData.InstaKillShipLevel > UnitData.ShipLevel)
            return 1;
          if (s1.UnitData.InstaKillShipLevel <= UnitData.ShipLevel && s2.UnitData.InstaKillShipLevel <= UnitData.ShipLevel)
          {
            if (s1.UnitData.InstaKillShipLevel > s2.UnitData.InstaKillShipLevel)
              return -1;
            if (s2.UnitData.InstaKillShipLevel > s1.UnitData.InstaKillShipLevel)
              return 1;
            if (checked (s1.UnitData.MetalCost + s1.UnitData.CrystalCost > s2.UnitData.MetalCost + s2.UnitData.CrystalCost))
              return -1;
            if (checked (s2.UnitData.MetalCost + s2.UnitData.CrystalCost > s1.UnitData.MetalCost + s1.UnitData.CrystalCost))
              return 1;
          }
        }
        if (UnitData.AttackParalysisTime > 0)
        {
          // Paralysis attackers prefer a target that has supply, is not immune and has
          // ParalysisCount under 200, over one that fails any of these.
          if (s1.HasSupply && !s1.UnitData.IsImmuneToParalysisAttacks && s1.ParalysisCount < 200 && (!s2.HasSupply || s2.UnitData.IsImmuneToParalysisAttacks || s2.ParalysisCount >= 200))
            return -1;
          if (s2.HasSupply && !s2.UnitData.IsImmuneToParalysisAttacks && s2.ParalysisCount < 200 && (!s1.HasSupply || s1.UnitData.IsImmuneToParalysisAttacks || s1.ParalysisCount >= 200))
            return 1;
        }
        if (!UnitData.IsImmuneToForceFields)
        {
          if (s1.ProtectingStrongForceField == null && s2.ProtectingStrongForceField != null)
            return -1;
          if (s2.ProtectingStrongForceField == null && s1.ProtectingStrongForceField != null)
            return 1;
        }
        // The preferred object type, then the preferred ship type, win when set. A value of None
        // or null skips its check.
        if (PreferredTargetType != ForegroundObjectType.None)
        {
          if (s1.Type == PreferredTargetType && s2.Type != PreferredTargetType)
            return -1;
          if (s2.Type == PreferredTargetType && s1.Type != PreferredTargetType)
            return 1;
        }
        if (PreferredTargetUnitType != null)
        {
          if (s1.UnitData.ShipType == PreferredTargetUnitType.ShipType && s2.UnitData.ShipType != PreferredTargetUnitType.ShipType)
            return -1;
          if (s2.UnitData.ShipType == PreferredTargetUnitType.ShipType && s1.UnitData.ShipType != PreferredTargetUnitType.ShipType)
            return 1;
        }
        // Real starships come first, then units flagged to count as starships for targeting.
        if (UnitData.AlwaysPrefersStarships)
        {
          if (s1.UnitData.IsStarship && !s2.UnitData.IsStarship)
            return -1;
          if (s2.UnitData.IsStarship && !s1.UnitData.IsStarship)
            return 1;
          if (s1.UnitData.CountsAsStarshipForAutotargetingPurposes && !s2.UnitData.CountsAsStarshipForAutotargetingPurposes)
            return -1;
          if (s2.UnitData.CountsAsStarshipForAutotargetingPurposes && !s1.UnitData.CountsAsStarshipForAutotargetingPurposes)
            return 1;
        }
      }
      else
      {
        if (s1.ProtectingCounterAll == null && s2.ProtectingCounterAll != null)
          return -1;
        if (s2.ProtectingCounterAll == null && s1.ProtectingCounterAll != null)
          return 1;
        if (UnitData.ShotIsMissile)
        {
          if (s1.ProtectingDecoyMissile == null && s2.ProtectingDecoyMissile != null)
            return -1;
          if (s2.ProtectingDecoyMissile == null && s1.ProtectingDecoyMissile != null)
            return 1;
        }
        if (!UnitData.IsImmuneToForceFields)
        {
          if (s1.ProtectingStrongForceField == null && s2.ProtectingStrongForceField != null)
            return -1;
          if (s2.ProtectingStrongForceField == null && s1.ProtectingStrongForceField != null)
            return 1;
        }
        if (PreferredTargetType != ForegroundObjectType.None)
        {
          if (s1.Type == PreferredTargetType && s2.Type != PreferredTargetType)
            return -1;
          if (s2.Type == PreferredTargetType && s1.Type != PreferredTargetType)
            return 1;
        }
        if (PreferredTargetUnitType != null)
        {
          if (s1.UnitData.ShipType == PreferredTargetUnitType.ShipType && s2.UnitData.ShipType != PreferredTargetUnitType.ShipType)
            return -1;
          if (s2.UnitData.ShipType == PreferredTargetUnitType.ShipType && s1.UnitData.ShipType != PreferredTargetUnitType.ShipType)
            return 1;
        }
      }
      // Reflecting targets are ranked last when this unit is not immune to reflection.
      if (s1.UnitData.ReflectsIncomingAttacks || s2.UnitData.ReflectsIncomingAttacks)
      {
        if (!UnitData.IsImmuneToShotReflection)
        {
          if (!s1.UnitData.ReflectsIncomingAttacks && s2.UnitData.ReflectsIncomingAttacks)
            return -1;
          if (!s2.UnitData.ReflectsIncomingAttacks && s1.UnitData.ReflectsIncomingAttacks)
            return 1;
        }
      }
      // Engine-damage units first prefer targets with finite engine health. Next come targets
      // whose projected engine percentage is still above the floor, then the lower projected
      // percentage.
      if (UnitData.PrioritizesEngineDamage)
      {
        if (s1.UnitData.EngineHealth < INFINITE_ENGINE_HEALTH && s2.UnitData.EngineHealth >= INFINITE_ENGINE_HEALTH)
          return -1;
        if (s2.UnitData.EngineHealth < INFINITE_ENGINE_HEALTH && s1.UnitData.EngineHealth >= INFINITE_ENGINE_HEALTH)
          return 1;
        if (s1.EngineHealthPercentageAfterShots.RawValue > UnitData.EngineDamagePercentFloor.RawValue && s2.EngineHealthPercentageAfterShots.RawValue <= UnitData.EngineDamagePercentFloor.RawValue)
          return -1;
        if (s2.EngineHealthPercentageAfterShots.RawValue > UnitData.EngineDamagePercentFloor.RawValue && s1.EngineHealthPercentageAfterShots.RawValue <= UnitData.EngineDamagePercentFloor.RawValue)
          return 1;
        if (s1.EngineHealthPercentageAfterShots.RawValue < s2.EngineHealthPercentageAfterShots.RawValue)
          return -1;
        if (s2.EngineHealthPercentageAfterShots.RawValue < s1.EngineHealthPercentageAfterShots.RawValue)
          return 1;
        // A target ranks first only when its WorkingRange exceeds the other's by more than 500.
        // For example, 2000 against 1400 gives 1500 > 1400, so s1 wins, while 1800 against 1400
        // falls through.
        if (checked (s1.WorkingRange - 500) > s2.WorkingRange)
          return -1;
        if (checked (s2.WorkingRange - 500) > s1.WorkingRange)
          return 1;
      }
      if (useAggressiveFocusFiringAlgorithm)
      {
        // Aggressive focus prefers the target needing fewer shots, but only by more than one whole
        // shot in raw units, and only when its own count is positive. For example, 2 shots against
        // 4 gives 3 < 4, so s1 wins. Against 2.5 shots it falls through.
        if (s1.WorkingShotsToKill.RawValue > 0L && checked (s1.WorkingShotsToKill.RawValue + Mat.One.RawValue) < s2.WorkingShotsToKill.RawValue)
          return -1;
        if (s2.WorkingShotsToKill.RawValue > 0L && checked (s2.WorkingShotsToKill.RawValue + Mat.One.RawValue) < s1.WorkingShotsToKill.RawValue)
          return 1;
      }
      if (UnitData.EngineDamageStrength > 0 && !UnitData.PrioritizesStructuralDamageOverEngineDamage)
      {
        // A projected engine health lower by more than 10 wins here, before the position rules.
        // The block at 259 runs the same test after them when structural damage is prioritised.
        if (checked (s1.EngineHealthAfterShots + 10) < s2.EngineHealthAfterShots)
          return -1;
        if (checked (s2.EngineHealthAfterShots + 10) < s1.EngineHealthAfterShots)
          return 1;
      }
      // Free-roaming units rank by position and reach. Other units rank by damage, beam range, hit
      // chance and the coordinator's target.
      if (IsFreeRoaming)
      {
        if (!UnitData.UsesTeleportation)
        {
          // A unit that cannot teleport pushes back teleporting targets more than 40000 away. The
          // check is written both ways so that only a mixed pair decides.
          if (!s1.UnitData.UsesTeleportation || s1.WorkingRange <= 40000)
          {
            if (s2.UnitData.UsesTeleportation && s2.WorkingRange > 40000)
              return -1;
          }
          if (!s2.UnitData.UsesTeleportation || s2.WorkingRange <= 40000)
          {
            if (s1.UnitData.UsesTeleportation && s1.WorkingRange > 40000)
              return 1;
          }
        }
        // The smaller quad range ranks first.
        if (s1.WorkingQuadRange < s2.WorkingQuadRange)
          return -1;
        if (s2.WorkingQuadRange < s1.WorkingQuadRange)
          return 1;
        // Each target's WorkingDamage is compared against the other's WorkingDamage10X, not
        // against its WorkingDamage.
        if (s1.WorkingDamage > s2.WorkingDamage10X)
          return -1;
        if (s2.WorkingDamage > s1.WorkingDamage10X)
          return 1;
        // The target of the parent or coordinator ship wins. The s1 != s2 test keeps a
        // self-comparison from returning -1.
        if (s1 == WorkingTargetOfParentOrCoordinatorShip && s1 != s2)
          return -1;
        if (s2 == WorkingTargetOfParentOrCoordinatorShip && s1 != s2)
          return 1;
        // Outside aggressive focus, fire spreads to a target with more than 5 fewer attackers.
        if (!useAggressiveFocusFiringAlgorithm && checked (s1.TargetedBy + 5) < s2.TargetedBy)
          return -1;
        if (!useAggressiveFocusFiringAlgorithm && checked (s2.TargetedBy + 5) < s1.TargetedBy)
          return 1;
        // Moving targets rank ahead of stationary ones, then the closer target wins by more than
        // 500.
        if (s1.MoveSpeed > 0 && s2.MoveSpeed <= 0)
          return -1;
        if (s2.MoveSpeed > 0 && s1.MoveSpeed <= 0)
          return 1;
        if (checked (s1.WorkingRange + 500) < s2.WorkingRange)
          return -1;
        if (checked (s2.WorkingRange + 500) < s1.WorkingRange)
          return 1;
      }
      else
      {
        if (s1.WorkingDamage > s2.WorkingDamage10X)
          return -1;
        if (s2.WorkingDamage > s1.WorkingDamage10X)
          return 1;
        // Beam weapons prefer the target more than 500 farther away.
        if (UnitData.ShotIsBeamWeapon)
        {
          if (s1.WorkingRange > checked (s2.WorkingRange + 500))
            return -1;
          if (s2.WorkingRange > checked (s1.WorkingRange + 500))
            return 1;
        }
        // The hit percent must be higher by more than 50 to decide.
        if (s1.WorkingHitPercent > checked (s2.WorkingHitPercent + 50))
          return -1;
        if (s2.WorkingHitPercent > checked (s1.WorkingHitPercent + 50))
          return 1;
        if (WorkingTargetOfParentOrCoordinatorShip != null && s1 != s2)
        {
          if (s1 == WorkingTargetOfParentOrCoordinatorShip)
            return -1;
          if (s2 == WorkingTargetOfParentOrCoordinatorShip)
            return 1;
        }
      }
      if (UnitData.EngineDamageStrength != 0 && UnitData.PrioritizesStructuralDamageOverEngineDamage)
      {
        if (checked (s1.EngineHealthAfterShots + 10) < s2.EngineHealthAfterShots)
          return -1;
        if (checked (s2.EngineHealthAfterShots + 10) < s1.EngineHealthAfterShots)
          return 1;
      }
      // Last rule, shared by both branches: under normal focus, the target with more than 5 fewer
      // attackers wins.
      if (!useAggressiveFocusFiringAlgorithm && checked (s1.TargetedBy + 5) < s2.TargetedBy)
        return -1;
      if (!useAggressiveFocusFiringAlgorithm && checked (s2.TargetedBy + 5) < s1.TargetedBy)
        return 1;
      return 0;
    }
        /// <summary>
        /// Runs one attack step. The focus target is validated or replaced, then primary and
        /// secondary shots are fired and any explosion is applied, in that order.
        /// </summary>
        public void TryAttack()
        {
            // Kept so that any change of target made during this call sets IsAIRefreshNeeded
            // further down.
            ForegroundObject previousObjectToKill = ObjectToKill;
            // The current target is dropped if it is dead, removed, on another planet, or fully
            // cloaked (unless this unit insta-kills cloaked ships and the target is not immune).
            // It is also dropped if shots already in flight push its projected health below
            // -AttackPowerOuter, or if engine-priority units have already pushed its engine
            // percentage to the floor.
            if (ObjectToKill != null && (ObjectToKill.Health <= 0 || ObjectToKill.ToBeRemoved || ObjectToKill.CurrentPlanet != CurrentPlanet || ObjectToKill.CloakingLevel == CloakingLevel.Full && (!UnitData.InstaKillsCloakedShips || ObjectToKill.UnitData.ImmuneToBeingInstaKilled) || (UnitData.ShotIsSniper ? ObjectToKill.HealthAfterSniperShots : ObjectToKill.HealthAfterNonSniperShots) < checked (0 - UnitData.AttackPowerOuter) || UnitData.PrioritizesEngineDamage && !IntentionallyOverkillingEngines && ObjectToKill.EngineHealthPercentageAfterShots.RawValue <= UnitData.EngineDamagePercentFloor.RawValue))
                SetObjectToKill(null, false, "cinv", true);
            // Attack commands are consumed from the head of the queue. Stale ones are removed, the
            // first valid one becomes the target, and the loop stops at the first command that is
            // not an attack.
            if (ObjectToKill == null && CurrentCommands != null && CurrentCommands.Count > 0)
            {
                UnitCommand unitCommand = null;
                while (CurrentCommands.Count > 0)
                {
                    unitCommand = CurrentCommands[0];
                    if (unitCommand.Type != UnitCommandType.Attack)
                        break;
                    if (unitCommand.TargetObject == null || unitCommand.TargetObject.ToBeRemoved || unitCommand.TargetObject.Health <= 0 || unitCommand.TargetObject.CurrentPlanet != CurrentPlanet || (UnitData.ShotIsSniper ? unitCommand.TargetObject.HealthAfterSniperShots : unitCommand.TargetObject.HealthAfterNonSniperShots) < checked (0 - UnitData.AttackPowerOuter))
                        RemoveCommand(unitCommand);
                    else
                    {
                        SetObjectToKill(unitCommand.TargetObject, true, "gtn", true);
                        break;
                    }
                }
            }
            // Blade units give up their target when the next command is a wormhole move.
            if (ObjectToKill != null && UnitData.ShotIsBlades && CurrentCommands != null && CurrentCommands.Count > 0 && CurrentCommands[0].Type == UnitCommandType.Wormhole)
                SetObjectToKill(null, false, "bldw", true);
            if (BestObjectsToKillAll == null)
                BestObjectsToKillAll = new List<ForegroundObject>();
            if (BestObjectsToKillInRange == null)
                BestObjectsToKillInRange = new List<ForegroundObject>();
            // Cleared on every call, so the third secondary-shot pass only re-fires at targets hit
            // during this call.
            if (ObjectsShotSoFarInCycle == null)
                ObjectsShotSoFarInCycle = new List<ForegroundObject>();
            else
                ObjectsShotSoFarInCycle.Clear();
            // FailedToFindAttackTarget still holds the previous call's result here, because it is
            // only rewritten further down.
            if (FailedToFindAttackTarget && UnitData.PatrolsAtRandomWhenNoTargets && this.Player != null)
            {
                // AI units, and units not in Normal action status, with no destination wander.
                // They pick a random command post when the planet has more than one, otherwise a
                // random point in the ±60000 square. Copying it to AttackMovePoint makes the move
                // an attack move.
                if ((this.Player.Type == PlayerType.AI || this.ActionStatus != ActionStatus.Normal) && Mat.IsPointEmpty(DestinationPoint))
                {
                    if (CurrentPlanet.CommandPosts.Count > 1)
                    {
                        ForegroundObject commandPost = CurrentPlanet.CommandPosts[Game.Instance.GameRandom.Next(0, CurrentPlanet.CommandPosts.Count)];
                        SetDestination(commandPost.LocationCenter, false, false);
                    }
                    else
                        SetDestination(ZenmevelPoint.Create(Game.Instance.GameRandom.Next(-60000, 60000), Game.Instance.GameRandom.Next(-60000, 60000)), false, false);
                    AttackMovePoint = DestinationPoint;
                }
            }
            // With no enemies in the rollup, nothing below runs, including firing and the
            // guard-post retreat check.
            if (CurrentRollup.EnemyUnits.Count == 0)
            {
                FailedToFindAttackTarget = true;
            }
            else
            {
                // A new best target is only chosen when none survived validation or came from a
                // command.
                if (ObjectToKill == null && BestObjectsToKillWorking != null && BestObjectsToKillWorking.Count != 0)
                {
                    SetBestObjectToKill();
                    if (Game.Instance.IsExportingUnitRelativeChart)
                        ObjectToKillSetByPlayer = true;
                }
                FailedToFindAttackTarget = ObjectToKill == null;
                if (ObjectToKill != previousObjectToKill)
                    IsAIRefreshNeeded = true;
                if (ObjectToKill != null && ObjectToKill.CurrentPlanet != CurrentPlanet)
                    SetObjectToKill(null, false, "np", true);
                // shotOffset grows by 30 for the primary shot and after each full sweep of line
                // values, and is passed with every shot fired below.
                int shotOffset = 0;
                bool canFire = RechargeCheck();
                // Starts equal to canFire. It is cleared when the primary shot hits and
                // RechargeCount is positive. While it stays true, one extra secondary shot is
                // allowed.
                bool rechargesAfterShooting = canFire;
                if (ObjectToKill != null && canFire)
                {
                    // Rotation is only updated when the target is more than 100 away. The extra 90
                    // degrees is added to the angle toward the target.
                    if (UnitData.RotatesToTarget && Mat.ApproxDistanceBetweenPointsFast(LocationCenter, ObjectToKill.LocationCenter, 100) > 100)
                    {
                        FInt targetAngle = Mat.AngleBetweenPointsRadians(LocationCenter, ObjectToKill.LocationCenter);
                        FInt angle = targetAngle + Mat.DegreesToRadiansF((FInt)90);
                        this.Rotation = angle;
                    }
                    int hitPercent = 0;
                    // Non-explosive units fire the primary shot here. Explosive units only read
                    // the hit percent, and their damage is dealt in the explosion block below.
                    if (UnitData.ExplosionRange == 0 && !UnitData.ExplosionsEqualsDeath)
                    {
                        hitPercent = FireAtObject(ObjectToKill, 0, Mat.Zero, 0);
                        shotOffset = checked (shotOffset + 30);
                    }
                    else
                        hitPercent = ObjectToKill.GetHitPercent(this, true);
                    // Insta-kill weapons, and a negative hit result, always release the target
                    // after one primary shot.
                    if (ObjectToKill != null && (UnitData.InstaKillsLowerShips || UnitData.InstaKillsCloakedShips || UnitData.InstaKillsWarheads || hitPercent < 0))
                        SetObjectToKill(null, false, "ic", true);
                    if (hitPercent >= 1 && RechargeCount > 0)
                        rechargesAfterShooting = false;
                    if (ObjectToKill != null)
                    {
                        // The floor is the larger of -AttackPowerOuter and -MaxHealth. For
                        // example, with AttackPowerOuter 500 and MaxHealth 300, the floor is -300,
                        // so the target is released once its projected health drops below -300.
                        int healthFloor = checked (0 - UnitData.AttackPowerOuter);
                        if (checked (0 - ObjectToKill.UnitData.MaxHealth) > healthFloor)
                            healthFloor = checked (0 - ObjectToKill.UnitData.MaxHealth);
                        // A miss releases the target when this unit cannot move, or when it is a
                        // non-AI unit that is not attack-moving, roaming or chasing.
                        if (hitPercent <= 0 && (EffectiveMoveSpeed == 0 || !IsAttackMoving && !IsFreeRoaming && !ShouldChaseObjectToKill && this.Player != null && this.Player.Type != PlayerType.AI))
                            SetObjectToKill(null, false, "as", true);
                        else if (hitPercent == 0 && !ShouldChaseObjectToKill && !UnitData.AutoTargetsClosest || hitPercent < 0 || ObjectToKill.Health <= 0)
                            SetObjectToKill(null, false, "as2", true);
                        else if ((UnitData.ShotIsSniper ? ObjectToKill.HealthAfterSniperShots : ObjectToKill.HealthAfterNonSniperShots) < healthFloor || UnitData.PrioritizesEngineDamage && !IntentionallyOverkillingEngines && ObjectToKill.EngineHealthPercentageAfterShots.RawValue <= UnitData.EngineDamagePercentFloor.RawValue)
                            SetObjectToKill(null, false, "as2", true);
                        else if (hitPercent > 0)
                            ObjectsShotSoFarInCycle.Add(ObjectToKill);
                        // Called with the hit percent even when the chain above has just cleared
                        // ObjectToKill.
                        ChaseObjectToKill(hitPercent);
                    }
                }
                if (canFire)
                {
                    // Example: with NumberSecondaryShots 3 and a delay of 5, count 3 gives a
                    // starting delay of 5 and count 4 gives 0. The extra shot therefore leaves
                    // with no delay.
                    int count = UnitData.NumberSecondaryShots;
                    if (rechargesAfterShooting)
                        ++count;
                    bool hasEmissionDelay = UnitData.EmissionDelayBetweenSecondaryShots > 0;
                    int emissionDelay = checked (UnitData.EmissionDelayBetweenSecondaryShots * (UnitData.NumberSecondaryShots - count + 1));
                    // Fully cloaked AI units, blade units and explosive units fire no secondary
                    // shots.
                    if (CloakingLevel == CloakingLevel.Full && this.Player.Type == PlayerType.AI)
                        count = 0;
                    if (UnitData.ShotIsBlades || UnitData.ExplosionsEqualsDeath || UnitData.ExplosionRange > 0)
                        count = 0;
                    // Focused secondary fire requires rechargesAfterShooting to be false, which
                    // with canFire true means the primary shot hit while RechargeCount was
                    // positive.
                    if (ObjectToKill != null && !rechargesAfterShooting && count > 0 && (ObjectToKillSetByPlayer || UnitData.ConcentratesSecondaryShots) && canFire)
                    {
                        // The line value steps 30, 60 … 360 across shots. After 360 it returns to
                        // 30 and shotOffset grows by 30, so twelve shots share each offset.
                        int line = 30;
                        while (ObjectToKill != null && count > 0)
                        {
                            int hitResult = FireAtObject(ObjectToKill, shotOffset, (FInt)line, emissionDelay);
                            if (hasEmissionDelay)
                                emissionDelay = checked (emissionDelay + UnitData.EmissionDelayBetweenSecondaryShots);
                            count = checked (count - 1);
                            if (ObjectToKill != null)
                            {
                                int healthFloor = checked (0 - UnitData.AttackPowerOuter);
                                if (checked (0 - ObjectToKill.UnitData.MaxHealth) > healthFloor)
                                    healthFloor = checked (0 - ObjectToKill.UnitData.MaxHealth);
                                // Projected health is refreshed after every shot so the overkill
                                // test below sees the shot just fired.
                                ObjectToKill.RecalculateHealthAfter();
                                if (UnitData.InstaKillsLowerShips || UnitData.InstaKillsCloakedShips || UnitData.InstaKillsWarheads || hitResult < 0 || ObjectToKill.Health <= 0 || ObjectToKill.ToBeRemoved || (UnitData.ShotIsSniper ? ObjectToKill.HealthAfterSniperShots : ObjectToKill.HealthAfterNonSniperShots) < healthFloor || ObjectToKill.CloakingLevel == CloakingLevel.Full && (!UnitData.InstaKillsCloakedShips || !ObjectToKill.UnitData.CanBeCloakingInstaKilled) || UnitData.PrioritizesEngineDamage && !IntentionallyOverkillingEngines && ObjectToKill.EngineHealthPercentageAfterShots.RawValue <= UnitData.EngineDamagePercentFloor.RawValue)
                                    SetObjectToKill(null, false, "ss", true);
                            }
                            line = checked (line + 30);
                            if (line > 360)
                            {
                                line = 30;
                                shotOffset = checked (shotOffset + 30);
                            }
                        }
                    }
                    // Remaining shots go to targets in range. A zero offset is raised to 30 before
                    // they start.
                    if (count > 0 && BestObjectsToKillInRange.Count > 0)
                    {
                        if (shotOffset == 0)
                            shotOffset = 30;
                        int shotsFired = 0;
                        int targetIndex = 0;
                        ForegroundObject target = null;
                        int line = 30;
                        bool canWrapAround = false;
                        // Only hits count toward shotsFired, so the loop ends through misses
                        // removing targets, through the list emptying, or by reaching the end of
                        // the list with no wrap allowed.
                        while (shotsFired < count && BestObjectsToKillInRange.Count > 0)
                        {
                            // Reaching the end restarts from index 0 only if a hit with positive
                            // RechargeCount happened since the last restart. Otherwise the pass
                            // ends.
                            if (targetIndex >= BestObjectsToKillInRange.Count)
                            {
                                if (canWrapAround)
                                {
                                    canWrapAround = false;
                                    targetIndex = 0;
                                }
                                else
                                    break;
                            }
                            target = BestObjectsToKillInRange[targetIndex];
                            int hitResult = FireAtObject(target, shotOffset, (FInt)line, emissionDelay);
                            if (hasEmissionDelay)
                                emissionDelay = checked (emissionDelay + UnitData.EmissionDelayBetweenSecondaryShots);
                            if (hitResult > 0)
                            {
                                ObjectsShotSoFarInCycle.Add(target);
                                shotsFired = checked (shotsFired + 1);
                            }
                            if (BestObjectsToKillInRange.Count <= 0)
                                break;
                            int healthFloor = checked (0 - UnitData.AttackPowerOuter);
                            if (checked (0 - target.UnitData.MaxHealth) > healthFloor)
                                healthFloor = checked (0 - target.UnitData.MaxHealth);
                            target.RecalculateHealthAfter();
                            // Missed, dead, removed or fully cloaked targets leave the list.
                            if (hitResult <= 0 || target.Health <= 0 || target.ToBeRemoved || target.CloakingLevel == CloakingLevel.Full && (!UnitData.InstaKillsCloakedShips || !target.UnitData.CanBeCloakingInstaKilled))
                                BestObjectsToKillInRange.RemoveAt(targetIndex);
                            else if ((UnitData.ShotIsSniper ? target.HealthAfterSniperShots : target.HealthAfterNonSniperShots) < healthFloor || UnitData.PrioritizesEngineDamage && target.EngineHealthPercentageAfterShots.RawValue <= UnitData.EngineDamagePercentFloor.RawValue)
                            {
                                // An overkilled target is moved to the end instead of removed.
                                // targetIndex then already points at the next entry, and the
                                // target can still be shot again after a wrap.
                                BestObjectsToKillInRange.RemoveAt(targetIndex);
                                BestObjectsToKillInRange.Add(target);
                            }
                            else
                                targetIndex = checked (targetIndex + 1);
                            // In this pass the line value advances only for hits while
                            // RechargeCount is positive. The next pass advances it on every hit.
                            if (hitResult > 0 && RechargeCount > 0)
                            {
                                canWrapAround = true;
                                line = checked (line + 30);
                                if (line > 360)
                                {
                                    line = 30;
                                    shotOffset = checked (shotOffset + 30);
                                }
                            }
                        }
                        // Shots still left are re-fired at targets hit earlier this call, using
                        // the same index, wrap and move-to-end rules. canWrapAround carries over
                        // from the previous pass.
                        int shotIndex = 0;
                        while (shotsFired < count && ObjectsShotSoFarInCycle.Count > 0)
                        {
                            if (shotIndex >= ObjectsShotSoFarInCycle.Count)
                            {
                                if (canWrapAround)
                                {
                                    canWrapAround = false;
                                    shotIndex = 0;
                                }
                                else
                                    break;
                            }
                            target = ObjectsShotSoFarInCycle[shotIndex];
                            int hitResult = FireAtObject(target, shotOffset, (FInt)line, emissionDelay);
                            if (hasEmissionDelay)
                                emissionDelay = checked (emissionDelay + UnitData.EmissionDelayBetweenSecondaryShots);
                            if (ObjectsShotSoFarInCycle.Count > 0)
                            {
                                int healthFloor = checked (0 - UnitData.AttackPowerOuter);
                                if (checked (0 - target.UnitData.MaxHealth) > healthFloor)
                                    healthFloor = checked (0 - target.UnitData.MaxHealth);
                                if (hitResult <= 0 || target.Health <= 0 || target.ToBeRemoved || target.CloakingLevel == CloakingLevel.Full && (!UnitData.InstaKillsCloakedShips || !target.UnitData.CanBeCloakingInstaKilled))
                                    ObjectsShotSoFarInCycle.RemoveAt(shotIndex);
                                else if ((UnitData.ShotIsSniper ? target.HealthAfterSniperShots : target.HealthAfterNonSniperShots) < healthFloor || UnitData.PrioritizesEngineDamage && !IntentionallyOverkillingEngines && target.EngineHealthPercentageAfterShots.RawValue <= UnitData.EngineDamagePercentFloor.RawValue)
                                {
                                    ObjectsShotSoFarInCycle.RemoveAt(shotIndex);
                                    ObjectsShotSoFarInCycle.Add(target);
                                }
                                else
                                    shotIndex = checked (shotIndex + 1);
                            }
                            if (hitResult > 0)
                            {
                                canWrapAround = true;
                                shotsFired = checked (shotsFired + 1);
                                line = checked (line + 30);
                                if (line > 360)
                                {
                                    line = 30;
                                    shotOffset = checked (shotOffset + 30);
                                }
                            }
                        }
                    }
                }
                // Explosions need a charged weapon, a zero planet-wide area delay for this unit's
                // stagger type (or no charge time), and a throttle permit for this player.
                if (!UnitData.ExplosionsEqualsDeath && UnitData.ExplosionRange > 0 && canFire && (UnitData.AreaOfEffectPlanetChargeTime == 0 || CurrentRollup.CurrentAreaOfEffectPlanetDelay[(int)UnitData.AreaOfEffectPlanetChargeStaggerType] == 0) && PerformanceThrottling.GetThrottlePermits(playerNumber, ActionThrottlingCategory.FireExplosion))
                {
                    List<ForegroundObject> enemyAutoUnitsForObject = CurrentRollup.GetEnemyAutoUnitsForObject(this);
                    if (enemyAutoUnitsForObject.Count > 0)
                    {
                        bool hitAny = false;
                        int maxRange = UnitData.ExplosionRange;
                        foreach (ForegroundObject enemy in enemyAutoUnitsForObject)
                        {
                            // AI units, and units not in Normal action status, hit every
                            // non-cloaked enemy in range except the focus target. Other units only
                            // hit enemies whose PlayerAutoTargetLevel is None.
                            if (enemy != ObjectToKill && enemy.CloakingLevel != CloakingLevel.Full && Mat.BasicRangeCheck(enemy.LocationCenter, LocationCenter, maxRange) && ((this.Player == null || this.Player.Type == PlayerType.AI || this.ActionStatus != ActionStatus.Normal || enemy.UnitData.PlayerAutoTargetLevel == PlayerAutoTargetLevel.None) && this.TryHitTargetWithAreaDamage(enemy, maxRange)))
                                hitAny = true;
                        }
                        // The focus target is always tried last. A null target returns false.
                        if (this.TryHitTargetWithAreaDamage(ObjectToKill, maxRange))
                            hitAny = true;
                        // Throttle, planet delay, recharge and the central explosion effect are
                        // only applied when at least one unit was hit.
                        if (hitAny)
                        {
                            PerformanceThrottling.DeductFromThrottle(playerNumber, ActionThrottlingCategory.FireExplosion);
                            if (CurrentRollup != null && UnitData.AreaOfEffectPlanetChargeStaggerType != AreaOfEffectStaggerType.None)
                            {
                                CurrentRollup.CurrentAreaOfEffectPlanetDelay[(int)UnitData.AreaOfEffectPlanetChargeStaggerType] += UnitData.AreaOfEffectPlanetChargeTime;
                            }
                            SetRecharge(true);
                            AddSpecialCentralExplosion(CurrentPlanet, UnitData.ExplosionType);
                        }
                    }
                }
                CheckRetreatToGuardPost();
            }
        }

        /// <summary>
        /// Applies one area hit to obj and returns whether damage was dealt. A DamageToDo of -1
        /// means the damage comes from GetAttackPowerAgainstThis.
        /// </summary>
        private bool TryHitTargetWithAreaDamage(ForegroundObject obj, int maxRange, bool UseBeam = false, bool BeamStrengthAblatesWithDamage = false, int DamageToDo = -1)
        {
            if (obj == null)
                return false;
            ForegroundObject attacker = this;
            ForegroundObject target = null;
            // The triggering object is consumed once. It takes the damage itself, with no range
            // check and no force-field redirect.
            if (ObjectThatTriggeredAreaDamage != null && obj == ObjectThatTriggeredAreaDamage)
            {
                target = ObjectThatTriggeredAreaDamage;
                ObjectThatTriggeredAreaDamage = null;
                if (target.Health <= 0 || target.ToBeRemoved || (target.UnitData.IsInvincible || target.FadeInAmount < byte.MaxValue) || target.UnitData.IsImmuneToAreaOfEffectDamage)
                    return false;
            }
            else
            {
                // Damage is redirected to the protecting force field unless the attacker is immune
                // to force fields. The eligibility checks still test obj itself.
                target = obj.ProtectingForceField == null || attacker != null && attacker.UnitData.IsImmuneToForceFields ? obj : obj.ProtectingForceField;
                if (obj.Health <= 0 || obj.ToBeRemoved || (obj.UnitData.IsInvincible || obj.FadeInAmount < byte.MaxValue) || obj.UnitData.IsImmuneToAreaOfEffectDamage)
                    return false;
                if (obj.UnitData.ShipType == ShipType.Remains)
                    return false;
                // Beam hits that ablate skip the range and line checks here. Non-ablating beams
                // need obj within range and on the line from this unit to ObjectToKill.
                if (UseBeam)
                {
                    if (!BeamStrengthAblatesWithDamage)
                    {
                        if (Mat.ApproxDistanceBetweenPointsFast(attacker.LocationCenter, obj.LocationCenter, maxRange) > maxRange)
                            return false;
                        if (!Mat.LineIntersectsCircle(attacker.LocationCenter, ObjectToKill.LocationCenter, obj.LocationCenter, obj.UnitData.LoneUnitRadius))
                            return false;
                    }
                }
                else if (Mat.ApproxDistanceBetweenPointsFast(LocationCenter, obj.LocationCenter, maxRange) > maxRange)
                    return false;
            }
            // AI command stations are unharmed while their planet still has shielding guard posts.
            if (target.UnitData.ShipType == ShipType.Command_Station && target.Player.Type == PlayerType.AI && target.CurrentPlanet != null && target.CurrentPlanet.FgAICommandShieldingGuardPosts.Count > 0)
                return false;
            if (DamageToDo == -1)
                DamageToDo = target.GetAttackPowerAgainstThis(attacker);
            if (attacker.UnitData.AttackParalysisTime > 0 && !target.UnitData.IsImmuneToParalysisAttacks)
            {
                // Paralysis accumulates per hit and is capped at 3600.
                target.ParalysisCount = checked (target.ParalysisCount + attacker.UnitData.AttackParalysisTime);
                if (target.ParalysisCount > 3600)
                    target.ParalysisCount = 3600;
            }
            // Engine damage is only added to targets with finite engine health.
            if (attacker.UnitData.EngineDamageStrength > 0 && target.UnitData.EngineHealth < INFINITE_ENGINE_HEALTH)
                target.EngineDamage = checked (target.EngineDamage + attacker.UnitData.EngineDamageStrength);
            int healthBefore = target.Health;
            target.Health = checked (target.Health - DamageToDo);
            // The pre-hit health is passed along with the target so KillTargetFromShotHit can tell
            // what this hit changed.
            OtherObject.KillTargetFromShotHit(attacker, healthBefore, target);
            return true;
        }
    }
}
