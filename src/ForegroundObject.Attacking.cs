/*
 * Runs a unit's attack cycle: TryAttack checks or replaces the current target, fires the primary
 * shot, spends secondary shots, sets off area explosions and ends with the guard-post leash.
 * CompareTargetsForBestToKill is a chain of tie-breakers in which the first rule that separates
 * two candidates decides, so earlier rules outrank later ones. The steps of TryAttack share state
 * through ObjectToKill, which any step may clear, and through the lists BestObjectsToKillInRange
 * and ObjectsShotSoFarInCycle, which the secondary-shot loops edit while they walk them.
 * TryHitTargetWithAreaDamage deals one explosion hit and may move it onto a protecting force
 * field. CheckRetreatToGuardPost pulls a guard back when it strays too far while enemies are
 * present.
 */
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;
using System;
using System.IO;
using Ionic.Zip;
using System.Linq;

public partial class ForegroundObject {
    /// <summary>
    /// Sort comparison of two candidate targets from this unit's point of view: a negative result
    /// ranks s1 ahead, a positive one ranks s2 ahead, and 0 leaves them tied. The rules run in a
    /// fixed order and return on the first difference, so moving a block changes priorities. Many
    /// rules read the candidates' working fields (WorkingIsNotOverkill, WorkingRange,
    /// WorkingShotsToKill and others) as they stand, so those values need to be current for this
    /// attacker when the sort runs.
    /// </summary>
    public int CompareTargetsForBestToKill(ForegroundObject s1, ForegroundObject s2)
    {
        // A low-priority target ranks below any normal target. When both are low priority, or
        // neither is, the next rule decides.
        if (s1.UnitData.IsGeneralLowPriorityTarget)
        {
            if (!s2.UnitData.IsGeneralLowPriorityTarget) return 1;
        }
        else if (s2.UnitData.IsGeneralLowPriorityTarget) return -1;

        //This is the key line for best to kill stuff
        //If the first object is not an overkill, and the second is, then we want to use the non overkill one
        if (s1.WorkingIsNotOverkill)
        {
            if (!s2.WorkingIsNotOverkill) return -1;
        }
        //Conversely here, if the first one is and the second one isn't, then we want the second one
        else if (s2.WorkingIsNotOverkill) return 1;

        // Only attackers flagged with an uncommon case run this longer rule set. The else branch
        // repeats its counter-all, decoy, force-field and preferred-type rules without the
        // weapon-specific checks.
        if (UnitData.HasAnUncommonAutotargetingComparisonCase)
        {
            //The following if block is designed specifically for [Blades]
            if (UnitData.ShotIsBlades)
            {
                // Blades favour the candidate that more units already target. This is the opposite
                // of the spread-fire TargetedBy rule further down.
                if (s1.TargetedBy > s2.TargetedBy) return -1;
                if (s2.TargetedBy > s1.TargetedBy) return 1;
            }

            // A candidate without a ProtectingCounterAll ranks ahead of one that has it.
            if (s1.ProtectingCounterAll == null && s2.ProtectingCounterAll != null) return -1;
            if (s2.ProtectingCounterAll == null && s1.ProtectingCounterAll != null) return 1;

            if (UnitData.ShotIsMissile)
            {
                // Missile shooters also prefer targets that have no ProtectingDecoyMissile.
                if (s1.ProtectingDecoyMissile == null && s2.ProtectingDecoyMissile != null) return -1;
                if (s2.ProtectingDecoyMissile == null && s1.ProtectingDecoyMissile != null) return 1;
            }

            if (UnitData.InstaKillsCloakedShips)
            {
                // Attackers that insta-kill cloaked ships prefer candidates whose
                // CanBeCloakingInstaKilled flag is set.
                if (s1.UnitData.CanBeCloakingInstaKilled && !s2.UnitData.CanBeCloakingInstaKilled) return -1;
                if (s2.UnitData.CanBeCloakingInstaKilled && !s1.UnitData.CanBeCloakingInstaKilled) return 1;
            }

            if (UnitData.InstaKillsLowerShips)
            {
                // A candidate counts as insta-killable when its InstaKillShipLevel is at most this
                // unit's ShipLevel. With ShipLevel 3, a level-2 s1 beats a level-4 s2. When both
                // qualify, the higher level wins, then the higher combined metal and crystal cost.
                if (s1.UnitData.InstaKillShipLevel <= UnitData.ShipLevel && s2.UnitData.InstaKillShipLevel > UnitData.ShipLevel) return -1;
                if (s2.UnitData.InstaKillShipLevel <= UnitData.ShipLevel && s1.UnitData.InstaKillShipLevel > UnitData.ShipLevel) return 1;

                if (s1.UnitData.InstaKillShipLevel <= UnitData.ShipLevel && s2.UnitData.InstaKillShipLevel <= UnitData.ShipLevel)
                {
                    if (s1.UnitData.InstaKillShipLevel > s2.UnitData.InstaKillShipLevel) return -1;
                    if (s2.UnitData.InstaKillShipLevel > s1.UnitData.InstaKillShipLevel) return 1;

                    if (s1.UnitData.MetalCost + s1.UnitData.CrystalCost > s2.UnitData.MetalCost + s2.UnitData.CrystalCost) return -1;
                    if (s2.UnitData.MetalCost + s2.UnitData.CrystalCost > s1.UnitData.MetalCost + s1.UnitData.CrystalCost) return 1;
                }
            }

            if (UnitData.AttackParalysisSeconds > 0)
            {
                // Paralysis attackers prefer a target that has supply, is not immune and has less
                // than 10 seconds of paralysis over one that fails any of these. A target at 10
                // seconds or more is ranked as if it were immune.
                if (s1.HasSupply && !s1.UnitData.IsImmuneToParalysisAttacks && s1.ParalysisSeconds < 10)
                    if (!s2.HasSupply || s2.UnitData.IsImmuneToParalysisAttacks || s2.ParalysisSeconds >= 10) return -1;

                if (s2.HasSupply && !s2.UnitData.IsImmuneToParalysisAttacks && s2.ParalysisSeconds < 10)
                    if (!s1.HasSupply || s1.UnitData.IsImmuneToParalysisAttacks || s1.ParalysisSeconds >= 10) return 1;
            }

            if (!UnitData.IsImmuneToForceFields)
            {
                // Unless this unit ignores force fields, candidates without a strong force field
                // rank ahead.
                if (s1.ProtectingStrongForceField == null && s2.ProtectingStrongForceField != null) return -1;
                if (s2.ProtectingStrongForceField == null && s1.ProtectingStrongForceField != null) return 1;
            }

            //Now some customized preferences
            if (PreferredTargetType != ForegroundObjectType.None)
            {
                // Custom preferences: a matching object type ranks first, then a ship type equal
                // to PreferredTargetUnitType's ShipType.
                if (s1.Type == PreferredTargetType && s2.Type != PreferredTargetType) return -1;
                if (s2.Type == PreferredTargetType && s1.Type != PreferredTargetType) return 1;
            }
            if (PreferredTargetUnitType != null)
            {
                if (s1.UnitData.ShipType == PreferredTargetUnitType.ShipType && s2.UnitData.ShipType != PreferredTargetUnitType.ShipType) return -1;
                if (s2.UnitData.ShipType == PreferredTargetUnitType.ShipType && s1.UnitData.ShipType != PreferredTargetUnitType.ShipType) return 1;
            }
            if (UnitData.AlwaysPrefersStarships)
            {
                // Real starships come first, then objects that count as starships for
                // autotargeting. The two flags are compared in separate steps.
                if (s1.UnitData.IsStarship && !s2.UnitData.IsStarship) return -1;
                if (s2.UnitData.IsStarship && !s1.UnitData.IsStarship) return 1;
                if (s1.UnitData.CountsAsStarshipForAutotargetingPurposes && !s2.UnitData.CountsAsStarshipForAutotargetingPurposes) return -1;
                if (s2.UnitData.CountsAsStarshipForAutotargetingPurposes && !s1.UnitData.CountsAsStarshipForAutotargetingPurposes) return 1;
            }
        }
        else
        {
            // The same protection and preference rules as the uncommon branch, without the blades,
            // insta-kill, paralysis and starship checks.
            if (s1.ProtectingCounterAll == null && s2.ProtectingCounterAll != null) return -1;
            if (s2.ProtectingCounterAll == null && s1.ProtectingCounterAll != null) return 1;

            if (UnitData.ShotIsMissile)
            {
                if (s1.ProtectingDecoyMissile == null && s2.ProtectingDecoyMissile != null) return -1;
                if (s2.ProtectingDecoyMissile == null && s1.ProtectingDecoyMissile != null) return 1;
            }

            if (!UnitData.IsImmuneToForceFields)
            {
                if (s1.ProtectingStrongForceField == null && s2.ProtectingStrongForceField != null) return -1;
                if (s2.ProtectingStrongForceField == null && s1.ProtectingStrongForceField != null) return 1;
            }

            //Now some customized preferences
            if (PreferredTargetType != ForegroundObjectType.None)
            {
                if (s1.Type == PreferredTargetType && s2.Type != PreferredTargetType) return -1;
                if (s2.Type == PreferredTargetType && s1.Type != PreferredTargetType) return 1;
            }
            if (PreferredTargetUnitType != null)
            {
                if (s1.UnitData.ShipType == PreferredTargetUnitType.ShipType && s2.UnitData.ShipType != PreferredTargetUnitType.ShipType) return -1;
                if (s2.UnitData.ShipType == PreferredTargetUnitType.ShipType && s1.UnitData.ShipType != PreferredTargetUnitType.ShipType) return 1;
            }
        }

        // Reflecting targets are ranked last when this unit is not immune to reflection.
        if (s1.UnitData.ReflectsIncomingAttacks ||
            s2.UnitData.ReflectsIncomingAttacks)
        {
            if (!UnitData.IsImmuneToShotReflection)
            {
                if (!s1.UnitData.ReflectsIncomingAttacks && s2.UnitData.ReflectsIncomingAttacks) return -1;
                if (!s2.UnitData.ReflectsIncomingAttacks && s1.UnitData.ReflectsIncomingAttacks) return 1;
            }
        }
        if (UnitData.PrioritizesEngineDamage)
        {
            // Engine-focused attackers rank targets in this order: finite engine health (below
            // INFINITE_ENGINE_HEALTH) first, then a projected engine percentage still above
            // EngineDamagePercentFloor, then the lower projected percentage. FInt values are
            // compared through RawValue.
            if (s1.UnitData.EngineHealth < INFINITE_ENGINE_HEALTH && s2.UnitData.EngineHealth >= INFINITE_ENGINE_HEALTH) return -1;
            if (s2.UnitData.EngineHealth < INFINITE_ENGINE_HEALTH && s1.UnitData.EngineHealth >= INFINITE_ENGINE_HEALTH) return 1;
            if (s1.EngineHealthPercentageAfterShots.RawValue > UnitData.EngineDamagePercentFloor.RawValue && s2.EngineHealthPercentageAfterShots.RawValue <= UnitData.EngineDamagePercentFloor.RawValue) return -1;
            if (s2.EngineHealthPercentageAfterShots.RawValue > UnitData.EngineDamagePercentFloor.RawValue && s1.EngineHealthPercentageAfterShots.RawValue <= UnitData.EngineDamagePercentFloor.RawValue) return 1;
            if (s1.EngineHealthPercentageAfterShots.RawValue < s2.EngineHealthPercentageAfterShots.RawValue) return -1;
            if (s2.EngineHealthPercentageAfterShots.RawValue < s1.EngineHealthPercentageAfterShots.RawValue) return 1;
            // The last engine tie-breaker favours the farther target by a margin of 500.
            // WorkingRange 2000 against 1400 gives 1500 > 1400, so s1 wins; 1800 against 1400
            // falls through.
            if (s1.WorkingRange - 500 > s2.WorkingRange) return -1;
            if (s2.WorkingRange - 500 > s1.WorkingRange) return 1;
        }

        if ( useAggressiveFocusFiringAlgorithm )
        {
            // Aggressive focus fire picks the candidate that needs clearly fewer shots. Its
            // WorkingShotsToKill must be positive and more than one whole shot (Mat.One) below the
            // other's: 2 against 3.5 wins, 2 against 2.5 does not.
            if (s1.WorkingShotsToKill.RawValue > 0 && s1.WorkingShotsToKill.RawValue + Mat.One.RawValue < s2.WorkingShotsToKill.RawValue)
                return -1;
            if (s2.WorkingShotsToKill.RawValue > 0 && s2.WorkingShotsToKill.RawValue + Mat.One.RawValue < s1.WorkingShotsToKill.RawValue)
                return 1;
        }

        // Engine damagers that do not put structural damage first prefer the lower projected
        // engine health, with a margin of 10. 30 beats 45 because 40 < 45; 38 against 45 falls
        // through.
        if (UnitData.EngineDamageStrength > 0 && !UnitData.PrioritizesStructuralDamageOverEngineDamage)
        {
            if (s1.EngineHealthAfterShots + 10 < s2.EngineHealthAfterShots) return -1;
            if (s2.EngineHealthAfterShots + 10 < s1.EngineHealthAfterShots) return 1;
        }

        if (IsFreeRoaming)
        {
            if (!UnitData.UsesTeleportation)
            {
                // A free roamer that does not teleport ranks a teleporting candidate with
                // WorkingRange above 40000 last. A teleporter within 40000 is treated like any
                // other target.
                if ((!s1.UnitData.UsesTeleportation || s1.WorkingRange <= 40000) &&
                    s2.UnitData.UsesTeleportation && s2.WorkingRange > 40000) return -1;
                if ((!s2.UnitData.UsesTeleportation || s2.WorkingRange <= 40000) &&
                    s1.UnitData.UsesTeleportation && s1.WorkingRange > 40000) return 1;
            }

            // The target with the smaller quad range wins, checked the same way in both
            // directions.
            if (s1.WorkingQuadRange < s2.WorkingQuadRange) return -1;
            // A tie on quad range falls through to damage.
            if (s2.WorkingQuadRange < s1.WorkingQuadRange) return 1;

            // s1 wins only when its WorkingDamage exceeds s2's WorkingDamage10X, and the same
            // holds the other way round for s2.
            if (s1.WorkingDamage > s2.WorkingDamage10X) return -1;
            if (s2.WorkingDamage > s1.WorkingDamage10X) return 1;

            // The parent's or coordinator's current target wins a remaining tie. The s1 != s2 test
            // keeps an object compared with itself at 0.
            if (s1 == WorkingTargetOfParentOrCoordinatorShip && s1 != s2) return -1;
            if (s2 == WorkingTargetOfParentOrCoordinatorShip && s1 != s2) return 1;

            if (!useAggressiveFocusFiringAlgorithm)
            {
                // Spread fire: a candidate that at least six fewer units target wins. 2 against 8
                // wins because 7 < 8; 2 against 7 falls through. The same test repeats after this
                // branch with the same outcome.
                if (s1.TargetedBy + 5 < s2.TargetedBy) return -1;
                if (s2.TargetedBy + 5 < s1.TargetedBy) return 1;
            }

            // Moving targets come before stationary ones. After that the nearer target wins by a
            // margin of 500, the opposite direction to the engine rule above.
            if (s1.MoveSpeed > 0 && s2.MoveSpeed <= 0) return -1;
            if (s2.MoveSpeed > 0 && s1.MoveSpeed <= 0) return 1;
            if (s1.WorkingRange + 500 < s2.WorkingRange) return -1;
            if (s2.WorkingRange + 500 < s1.WorkingRange) return 1;
        }
        else
        {
            // Units that are not free roaming compare damage first. Beam weapons then prefer a
            // target more than 500 farther, and then hit chance decides with a margin of 50.
            if (s1.WorkingDamage > s2.WorkingDamage10X) return -1;
            if (s2.WorkingDamage > s1.WorkingDamage10X) return 1;
            if (UnitData.ShotIsBeamWeapon)
            {
                if (s1.WorkingRange > s2.WorkingRange + 500) return -1;
                if (s2.WorkingRange > s1.WorkingRange + 500) return 1;
            }
            if (s1.WorkingHitPercent > s2.WorkingHitPercent + 50) return -1;
            if (s2.WorkingHitPercent > s1.WorkingHitPercent + 50) return 1;

            // The coordinator's target also wins here, but only when one is set.
            if (WorkingTargetOfParentOrCoordinatorShip != null &&
                s1 != s2)
            {
                if (s1 == WorkingTargetOfParentOrCoordinatorShip) return -1;
                else if (s2 == WorkingTargetOfParentOrCoordinatorShip) return 1;
            }
        }

        // Engine damagers that put structural damage first use the engine-health margin only after
        // the range and damage rules above.
        if (UnitData.EngineDamageStrength != 0 && UnitData.PrioritizesStructuralDamageOverEngineDamage)
        {
            if (s1.EngineHealthAfterShots + 10 < s2.EngineHealthAfterShots) return -1;
            if (s2.EngineHealthAfterShots + 10 < s1.EngineHealthAfterShots) return 1;
        }

        if (!useAggressiveFocusFiringAlgorithm)
        {
            if (s1.TargetedBy + 5 < s2.TargetedBy) return -1;
            if (s2.TargetedBy + 5 < s1.TargetedBy) return 1;
        }

        // Final tie-breaker on the buy-queue flags. A candidate with the flag beats one without,
        // and 0 means no rule told the two apart.
        if (s1.IsBuyQueueEnabled)
        {
            if (!s2.isBuyQueueEnabled)
                return -1;
        }
        else
        {
            if (s2.isBuyQueueEnabled)
                return 1;
            return 0;
        }

        return 0;
    }
    /// <summary>
    /// One attack cycle for this unit. The held target is checked first, then queued attack
    /// commands, then the best-target list may supply a new one, and only after that are shots
    /// fired. This order lets every firing step see the target chosen in this cycle.
    /// </summary>
    public void TryAttack()
    {
        // Kept so that a change of target after selection can request an AI refresh.
        ForegroundObject oldKill = ObjectToKill;
        if (ObjectToKill != null)
        {
            // The target is dropped when it is dead, being removed, on another planet, fully
            // cloaked without a usable cloak insta-kill, or already pushed below minus
            // AttackPower2x by pending shots. Engine-focused units also drop it when its projected
            // engine percentage is at or under the floor, unless engines are being overkilled on
            // purpose. The string argument tags the reason.
            if (ObjectToKill.Health <= 0 ||
                ObjectToKill.ToBeRemoved ||
                ObjectToKill.CurrentPlanet != CurrentPlanet ||
                (ObjectToKill.CloakingLevel == CloakingLevel.Full &&
                 (!UnitData.InstaKillsCloakedShips ||
                  ObjectToKill.UnitData.ImmuneToBeingInstaKilled)) ||
                ((UnitData.ShotIsSniper ? ObjectToKill.HealthAfterSniperShots :
                     ObjectToKill.HealthAfterNonSniperShots)
                 < -UnitData.AttackPower2x) ||
                (UnitData.PrioritizesEngineDamage &&
                !IntentionallyOverkillingEngines &&
                ObjectToKill.EngineHealthPercentageAfterShots.RawValue <= UnitData.EngineDamagePercentFloor.RawValue))
            { SetObjectToKill(null, false, "cinv", true); }
        }
        // With no target, attack commands at the front of the queue are read in order. Stale ones
        // are removed, and the first valid one becomes the target. Any other command type at the
        // front stops the scan.
        if (ObjectToKill == null &&
            CurrentCommands != null &&
            CurrentCommands.Count > 0)
        {
            UnitCommand uc = null;
            // The loop always reads index 0, so it advances only because RemoveCommand takes uc
            // off the front.
            while (CurrentCommands.Count > 0)
            {
                uc = CurrentCommands[0];
                if (uc.Type == UnitCommandType.Attack)
                {
                    if (uc.TargetObject == null ||
                        uc.TargetObject.ToBeRemoved ||
                        uc.TargetObject.Health <= 0 ||
                        uc.TargetObject.CurrentPlanet != CurrentPlanet ||
                        ((UnitData.ShotIsSniper ? uc.TargetObject.HealthAfterSniperShots :
                            uc.TargetObject.HealthAfterNonSniperShots)
                        < -UnitData.AttackPower2x))
                    { RemoveCommand(uc); }
                    else
                    {
                        SetObjectToKill(uc.TargetObject, true, "gtn", true);
                        break;
                    }
                }
                else
                    break;
            }
        }
        // Blade units drop their target while a wormhole command is next in the queue.
        if (ObjectToKill != null &&
            UnitData.ShotIsBlades &&
            CurrentCommands != null &&
            CurrentCommands.Count > 0 &&
            CurrentCommands[0].Type == UnitCommandType.Wormhole)
        { SetObjectToKill(null, false, "bldw", true); }

        // The lists are created on first use. ObjectsShotSoFarInCycle is emptied every cycle
        // because it only tracks hits made in this cycle.
        if (BestObjectsToKillAll == null) BestObjectsToKillAll = new List<ForegroundObject>();
        if (BestObjectsToKillInRange == null) BestObjectsToKillInRange = new List<ForegroundObject>();

        if (ObjectsShotSoFarInCycle == null) ObjectsShotSoFarInCycle = new List<ForegroundObject>();
        else ObjectsShotSoFarInCycle.Clear();

        // A unit that found nothing last cycle and patrols at random picks a new destination when
        // it has none, if its owner is an AI or it is not in normal action status. The pick is a
        // random command post when the planet has more than one, otherwise a random point with
        // each coordinate drawn from -60000 to 60000. The destination also becomes the attack-move
        // point.
        if (FailedToFindAttackTarget &&
            UnitData.PatrolsAtRandomWhenNoTargets &&
            Player != null &&
            (Player.Type == PlayerType.AI ||
            ActionStatus != ActionStatus.Normal) &&
            Mat.IsPointEmpty(DestinationPoint))
        {
            if (CurrentPlanet.CommandPosts.Count > 1)
            {
                ForegroundObject go = CurrentPlanet.CommandPosts[
                    Game.Instance.GameRandom.Next(0,CurrentPlanet.CommandPosts.Count)];
                SetDestination(go.LocationCenter) ;
            }
            else
            {
                SetDestination(ZenmevelPoint.Create(
                    Game.Instance.GameRandom.Next(-60000, 60000),
                    Game.Instance.GameRandom.Next(-60000, 60000))) ;
            }
            AttackMovePoint = DestinationPoint;
        }

        // With no enemies the cycle ends here and skips firing, explosions and the guard-post
        // check.
        if (CurrentRollup.EnemyUnits.Count == 0)
        {
            FailedToFindAttackTarget = true;
            return;
        }

        // The prepared working list is turned into a target choice only while there is still no
        // target.
        if (ObjectToKill == null &&
            BestObjectsToKillWorking != null &&
            BestObjectsToKillWorking.Count > 0)
        {
            //Now what we do here is transfer that list into the list we want to actually use
            SetBestObjectToKill();
            // While the unit relative chart is being exported, ObjectToKillSetByPlayer is set,
            // which sends secondary shots down the focus-fire path.
            if (Game.Instance.IsExportingUnitRelativeChart)
                ObjectToKillSetByPlayer = true;
        }

        // This flag feeds the random patrol check in the next cycle.
        FailedToFindAttackTarget = (ObjectToKill == null);
        if (ObjectToKill != oldKill)
            IsAIRefreshNeeded = true;

        if (ObjectToKill != null &&
            ObjectToKill.CurrentPlanet != CurrentPlanet)
        { SetObjectToKill(null, false, "np", true); }

        int nextBaseRotation = 0;
        // Primary and secondary shots both need the weapon off cooldown. chargingPrimaryWeapon
        // starts true and is cleared only when the primary shot fired and put the unit on
        // recharge. While it stays true, one extra secondary shot is granted later.
        bool canFireNormalWeapons = RechargeSeconds <= 0;
        bool chargingPrimaryWeapon = canFireNormalWeapons;
        if (ObjectToKill != null && canFireNormalWeapons)
        {
            // Rotation is updated only when the target is more than 100 away. The computed angle
            // is offset by 90 degrees before it becomes RotationRadians.
            if (UnitData.RotatesToTarget &&
                Mat.ApproxDistanceBetweenPointsFast(LocationCenter, ObjectToKill.LocationCenter,
                    100) > 100)
            {
                FInt facing = Mat.AngleBetweenPointsRadians(LocationCenter, ObjectToKill.LocationCenter);
                facing += Mat.DegreesToRadiansF(90);
                RotationRadians = facing;
            }

            int primaryShotReturnValue = 0;
            //Actually fire from here if we can
            if (UnitData.ExplosionRange == 0 &&
                !UnitData.ExplosionsEqualsDeath)
            {
                primaryShotReturnValue = FireAtObject(ObjectToKill, 0, Mat.Zero, Mat.Zero);
                nextBaseRotation += 30;
            }
            else
            {
                primaryShotReturnValue = ObjectToKill.GetHitPercent(this, -1, true);
            }
            if (ObjectToKill != null)
            {
                // Insta-kill weapons and negative returns release the target after one shot, so
                // the next cycle chooses again.
                if (UnitData.InstaKillsLowerShips ||
                    UnitData.InstaKillsCloakedShips ||
                    UnitData.InstaKillsWarheads ||
                    primaryShotReturnValue < 0)
                { SetObjectToKill(null, false, "ic", true); }
            }
            
            if (primaryShotReturnValue >= 1 &&
                RechargeSeconds > 0) //this means we actually fired, but something else caused a massive cooldown spike, like overkill
                chargingPrimaryWeapon = false;

            //if it died, figure out if we want to shoot other stuff in the best objects to kill list 
            if (ObjectToKill != null)
            {
                // Threshold for calling the target finished: the larger of minus AttackPower2x and
                // minus the target's MaxHealth. With AttackPower2x 400 and MaxHealth 300 the
                // threshold is -300, so projected health below -300 drops the target.
                int minSecondaryAttackToKillPower = -UnitData.AttackPower2x;
                if (-ObjectToKill.UnitData.MaxHealth > minSecondaryAttackToKillPower)
                    minSecondaryAttackToKillPower = -ObjectToKill.UnitData.MaxHealth;
                // A non-positive return drops the target when the unit cannot move, or when it is
                // a human player's unit that is not attack-moving, not free roaming and not set to
                // chase. A zero return also drops it when chasing is off and the unit does not
                // autotarget the closest enemy. A positive hit that leaves the target alive and
                // not overkilled records it for reuse by secondary shots.
                if (primaryShotReturnValue <= 0 &&
                    (EffectiveMoveSpeed == 0 ||
                        (!IsAttackMoving && !IsFreeRoaming
                    && !ShouldChaseObjectToKill &&
                    Player != null && Player.Type != PlayerType.AI)))
                { SetObjectToKill(null, false, "as", true); }
                else if (primaryShotReturnValue == 0 && !ShouldChaseObjectToKill &&
                    !UnitData.AutoTargetsClosest)
                { SetObjectToKill(null, false, "as2", true); }

                else if (primaryShotReturnValue < 0 ||
                    ObjectToKill.Health <= 0)
                { SetObjectToKill(null, false, "as2", true); }
                else if ((UnitData.ShotIsSniper ? ObjectToKill.HealthAfterSniperShots :
                     ObjectToKill.HealthAfterNonSniperShots)
                 < minSecondaryAttackToKillPower ||
                    (UnitData.PrioritizesEngineDamage &&
                !IntentionallyOverkillingEngines &&
                ObjectToKill.EngineHealthPercentageAfterShots.RawValue <= UnitData.EngineDamagePercentFloor.RawValue))
                { SetObjectToKill(null, false, "as2", true); }
                else if (primaryShotReturnValue > 0)
                    ObjectsShotSoFarInCycle.Add(ObjectToKill);

                // Runs with the primary return value even when the target was just cleared above.
                ChaseObjectToKill(primaryShotReturnValue);
            }
        }

        if (canFireNormalWeapons)
        {
            int totalShotsLeft = UnitData.NumberSecondaryShots;
            if (chargingPrimaryWeapon)
                totalShotsLeft++;
            bool useDelays = UnitData.EmissionDelayBetweenSecondaryShots > 0;
            // Start delay for staggered secondary shots: the delay times (NumberSecondaryShots -
            // totalShotsLeft + 1). With 3 secondary shots the multiplier is 0 when the extra
            // charging shot was added (4 left) and 1 otherwise, so after a fired primary the first
            // secondary shot waits one interval.
            FInt nextDelay = UnitData.EmissionDelayBetweenSecondaryShots * (
                UnitData.NumberSecondaryShots - totalShotsLeft + 1);

            if (CloakingLevel == CloakingLevel.Full &&
                Player.Type == PlayerType.AI)
            //we do this because if an AI player's unit goes on cloak, they stop wasting their time shooting
                totalShotsLeft = 0;

            // Blades and explosive units get no secondary shots.
            if (UnitData.ShotIsBlades ||
                UnitData.ExplosionsEqualsDeath ||
                UnitData.ExplosionRange > 0)
                totalShotsLeft = 0;

            // Focus-fire path: every secondary shot goes into ObjectToKill while it stays valid.
            // It runs only after the primary shot actually fired (chargingPrimaryWeapon false) and
            // only for player-set targets or units that concentrate their shots.
            if (ObjectToKill != null &&
                !chargingPrimaryWeapon &&
                totalShotsLeft > 0)
            {
                //There are two ways for this to work

                //1) focus fire style where it targets what the unit is also targeting
                if (ObjectToKillSetByPlayer ||
                    UnitData.ConcentratesSecondaryShots)
                {
                    //we want to make can fire normal weapons on the check here, because we're bypassing some basic checks on whether or not we _should_ fire
                    //Hopefully the check immediately above will have caught any dumbasses
                    if (canFireNormalWeapons)
                    {
                        // ia steps the shot angle by 30 degrees. Past 360 it restarts at 30, and
                        // the base rotation turns another 30.
                        int ia = 30;
                        while (ObjectToKill != null && totalShotsLeft > 0)
                        {
                            int value = FireAtObject(ObjectToKill, nextBaseRotation, ia, nextDelay);
                            if (useDelays)
                                nextDelay += UnitData.EmissionDelayBetweenSecondaryShots;

                            totalShotsLeft--;
                            if (ObjectToKill != null)
                            {
                                int minSecondaryAttackToKillPower = -UnitData.AttackPower2x;
                                if (-ObjectToKill.UnitData.MaxHealth > minSecondaryAttackToKillPower)
                                    minSecondaryAttackToKillPower = -ObjectToKill.UnitData.MaxHealth;
                                // Projected health is recalculated after each shot so that the
                                // overkill test includes the shot just fired.
                                ObjectToKill.RecalculateHealthAfter();
                                // The target is released on any insta-kill weapon, a failed shot,
                                // death, removal, overkill, a full cloak that cannot be
                                // insta-killed, or, for engine-focused units, engines at the
                                // floor. Releasing it ends this loop.
                                if (UnitData.InstaKillsLowerShips ||
                                    UnitData.InstaKillsCloakedShips ||
                                    UnitData.InstaKillsWarheads ||
                                    value < 0 ||
                                    ObjectToKill.Health <= 0 ||
                                    ObjectToKill.ToBeRemoved ||
                                    ((UnitData.ShotIsSniper ? ObjectToKill.HealthAfterSniperShots :
                                     ObjectToKill.HealthAfterNonSniperShots)
                                        < minSecondaryAttackToKillPower ||
                                    (ObjectToKill.CloakingLevel == CloakingLevel.Full &&
                                        (!UnitData.InstaKillsCloakedShips ||
                                        !ObjectToKill.UnitData.CanBeCloakingInstaKilled)) ||
                                        (UnitData.PrioritizesEngineDamage &&
                                        !IntentionallyOverkillingEngines &&
                                        ObjectToKill.EngineHealthPercentageAfterShots.RawValue <= UnitData.EngineDamagePercentFloor.RawValue)
                                       )
                                    )
                                { SetObjectToKill(null, false, "ss", true); }
                            }
                            ia += 30;
                            if (ia > 360)
                            {
                                ia = 30;
                                nextBaseRotation += 30;
                            }
                        }
                    }
                }
            }


            //2) Or use the ones we have set as BestObjectsToKillInRange
            if (totalShotsLeft > 0 &&
                BestObjectsToKillInRange.Count > 0)
            {
                if (nextBaseRotation == 0) //This means we didn't use the nextBaseRotation above, so set it to 30
                    nextBaseRotation = 30;
                // Spread path: the remaining shots cycle through BestObjectsToKillInRange, and
                // each pass walks the list from the front.
                int shotsSoFar = 0;
                int iNext = 0;
                ForegroundObject go = null;
                int returnV = 0;
                int rotationDegrees = 30;
                bool waitedPreviousRound = false;
                while (shotsSoFar < totalShotsLeft && BestObjectsToKillInRange.Count > 0)
                {
                    // Reaching the end of the list starts another pass only if a shot in the last
                    // pass fired and triggered recharge. Otherwise the loop stops and the unspent
                    // shots carry over to the reuse loop below.
                    if (iNext >= BestObjectsToKillInRange.Count)
                    {
                        //We learnbcified that if the object can't shoot it has to wait into the next loop so just wait when everything is on cooldown
                        if (!waitedPreviousRound)
                            break;
                        waitedPreviousRound = false;
                        iNext = 0;
                    }
                    go = BestObjectsToKillInRange[iNext];
                    returnV = FireAtObject(go, nextBaseRotation, rotationDegrees, nextDelay);
                    if (useDelays)
                        nextDelay += UnitData.EmissionDelayBetweenSecondaryShots;
                    // Only positive returns count against the budget and are remembered for the
                    // reuse loop.
                    if (returnV > 0)
                    {
                        ObjectsShotSoFarInCycle.Add(go);
                        shotsSoFar++;
                    }
                    if (BestObjectsToKillInRange.Count > 0)
                    {
                        int minSecondaryAttackToKillPower = -UnitData.AttackPower2x;
                        if (-go.UnitData.MaxHealth > minSecondaryAttackToKillPower)
                            minSecondaryAttackToKillPower = -go.UnitData.MaxHealth;
                        go.RecalculateHealthAfter();
                        // Failed, dead, removed or cloaked targets that cannot be insta-killed
                        // leave the list. iNext stays the same because the next entry has shifted
                        // into its slot.
                        if (returnV <= 0 ||
                            go.Health <= 0 ||
                            go.ToBeRemoved ||
                            (go.CloakingLevel == CloakingLevel.Full &&
                            (!UnitData.InstaKillsCloakedShips ||
                              !go.UnitData.CanBeCloakingInstaKilled)))
                        {
                            BestObjectsToKillInRange.RemoveAt(iNext);
                        }
                        else if ((UnitData.ShotIsSniper ? go.HealthAfterSniperShots :
                                     go.HealthAfterNonSniperShots)
                                        < minSecondaryAttackToKillPower ||
                            (UnitData.PrioritizesEngineDamage &&
                            go.EngineHealthPercentageAfterShots.RawValue <= UnitData.EngineDamagePercentFloor.RawValue))
                        {
                            //Then remove this from the list and readd it at the end
                            BestObjectsToKillInRange.RemoveAt(iNext);
                            // An overkilled target moves to the back so other targets get the next
                            // shots. It can still be shot again on a later pass.
                            BestObjectsToKillInRange.Add(go);
                        }
                        else
                            iNext++;
                    }
                    else
                        break;
                    //If it is set to stagger burst fire, then we should move on to the next volley

                    if (returnV > 0 &&
                        RechargeSeconds > 0)
                    {
                        // A shot that fired and caused recharge allows another pass. It also turns
                        // the emission angle by 30 degrees, wrapping at 360 like the focus loop.
                        waitedPreviousRound = true;
                        rotationDegrees += 30;
                        if (rotationDegrees > 360)
                        {
                            rotationDegrees = 30;
                            nextBaseRotation += 30;
                        }
                    }
                }
                // Shots still unspent go back into targets already hit this cycle, with the same
                // removal rules. Here any positive return counts and allows another pass, whether
                // or not recharge followed.
                iNext = 0;
                while (shotsSoFar < totalShotsLeft && //so we haven't hit our quota of shots in this unit
                    ObjectsShotSoFarInCycle.Count > 0)
                {
                    if (iNext >= ObjectsShotSoFarInCycle.Count) //This is the same logic as above
                    {
                        if (!waitedPreviousRound)
                            break;
                        waitedPreviousRound = false;
                        iNext = 0;
                    }
                    go = ObjectsShotSoFarInCycle[iNext];
                    returnV = FireAtObject(go, nextBaseRotation, rotationDegrees, nextDelay);
                    if (useDelays)
                        nextDelay += UnitData.EmissionDelayBetweenSecondaryShots;
                    if (ObjectsShotSoFarInCycle.Count > 0)
                    {
                        int minSecondaryAttackToKillPower = -UnitData.AttackPower2x;
                        if (-go.UnitData.MaxHealth > minSecondaryAttackToKillPower)
                            minSecondaryAttackToKillPower = -go.UnitData.MaxHealth;
                        if (returnV <= 0 ||
                            go.Health <= 0 ||
                            go.ToBeRemoved ||
                            (go.CloakingLevel == CloakingLevel.Full &&
                            (!UnitData.InstaKillsCloakedShips ||
                            !go.UnitData.CanBeCloakingInstaKilled)))
                        {
                            ObjectsShotSoFarInCycle.RemoveAt(iNext);
                        }
                        else if ((UnitData.ShotIsSniper ? go.HealthAfterSniperShots :
                                     go.HealthAfterNonSniperShots)
                                    < minSecondaryAttackToKillPower ||
                            (UnitData.PrioritizesEngineDamage &&
                            !IntentionallyOverkillingEngines &&
                            go.EngineHealthPercentageAfterShots.RawValue <= UnitData.EngineDamagePercentFloor.RawValue))
                        {
                            //Then remove this from the list and readd it at the end
                            ObjectsShotSoFarInCycle.RemoveAt(iNext);
                            ObjectsShotSoFarInCycle.Add(go);
                        }
                        else
                            iNext++;
                    }
                    if (returnV > 0)
                    {
                        waitedPreviousRound = true;

                        shotsSoFar++;
                        rotationDegrees += 30;
                        if (rotationDegrees > 360)
                        {
                            rotationDegrees = 30;
                            nextBaseRotation += 30;
                        }
                    }
                }
            }
        }

        // Area explosion for units with an ExplosionRange that do not die when they explode. It
        // needs the weapon ready, a zero delay in the planet's stagger slot for its stagger type
        // (or no charge time), and a throttle permit for the owning player.
        if (!UnitData.ExplosionsEqualsDeath &&
            UnitData.ExplosionRange > 0 &&
            canFireNormalWeapons &&
            (UnitData.AreaOfEffectPlanetChargeTime == 0 ||
             CurrentRollup.CurrentAreaOfEffectPlanetDelay[(int)UnitData.AreaOfEffectPlanetChargeStaggerType] == 0) &&
             PerformanceThrottling.GetThrottlePermits(playerNumber, ActionThrottlingCategory.FireExplosion))
        {
            List<ForegroundObject> enemies = CurrentRollup.GetEnemyAutoUnitsForObject(this, false);
            if (enemies.Count > 0)
            {
                bool fired = false;
                int maxRange = UnitData.ExplosionRange;
                ForegroundObject eachUnit;
                // Every enemy in range is hit except the current target. The current target is hit
                // once after the loop, so it is not struck twice.
                for (int index = 0; index < enemies.Count; index++)
                {
                    eachUnit = enemies[index];
                    if (eachUnit == ObjectToKill)
                        continue;
                    // Fully cloaked enemies and enemies out of range are skipped.
                    if (eachUnit.CloakingLevel == CloakingLevel.Full ||
                        !Mat.BasicRangeCheck(eachUnit.LocationCenter, LocationCenter, maxRange))
                        continue;
                        // For a human player's unit in normal action status, the blast leaves out
                        // enemies whose PlayerAutoTargetLevel is not Normal.
                        if (Player != null && //so we're autonomous
                            Player.Type != PlayerType.AI &&
                        ActionStatus == ActionStatus.Normal &&
                        eachUnit.UnitData.PlayerAutoTargetLevel != PlayerAutoTargetLevel.Normal //and the target has manual set on it
                        )
                        continue;
                    if (TryHitTargetWithAreaDamage(eachUnit, maxRange))
                        fired = true;
                }
                if (TryHitTargetWithAreaDamage(ObjectToKill, maxRange))
                    fired = true;
                // A blast that hit anything uses a throttle permit, adds the charge time to the
                // planet's stagger slot, starts recharge and plays the central explosion. A blast
                // that hit nothing costs none of these.
                if (fired)
                {
                    PerformanceThrottling.DeductFromThrottle(playerNumber, ActionThrottlingCategory.FireExplosion);
                    if (CurrentRollup != null &&
                        UnitData.AreaOfEffectPlanetChargeStaggerType != AreaOfEffectStaggerType.None)
                        CurrentRollup.CurrentAreaOfEffectPlanetDelay[(int)UnitData.AreaOfEffectPlanetChargeStaggerType] += UnitData.AreaOfEffectPlanetChargeTime;

                    SetRecharge(true, true); //Here we're doing the cooldown for explosion after it has launched, so the animation won't involve a cooldown
                    AddSpecialCentralExplosion(CurrentPlanet, UnitData.ExplosionType);
                }
            }
        }
        // Runs whenever enemies are present, even when nothing fired.
        CheckRetreatToGuardPost();
    }

    /// <summary>
    /// Deals one area hit to obj and returns whether damage was dealt. It returns false for null,
    /// dead, removed, invincible or area-immune targets, for targets not fully faded in
    /// (FadeInAmount under 255), and for remains.
    /// </summary>
    private bool TryHitTargetWithAreaDamage(ForegroundObject obj, int maxRange)
    {
        if (obj == null) return false;
        ForegroundObject s1 = this;
        ForegroundObject actualObj = null;
        // The object that set off the blast skips the force-field redirect and the range test. The
        // marker is cleared on first use, so it applies to a single hit.
        if (ObjectThatTriggeredAreaDamage != null &&
            obj == ObjectThatTriggeredAreaDamage)
        {
            actualObj = ObjectThatTriggeredAreaDamage;
            ObjectThatTriggeredAreaDamage = null; //clear this flag immediately upon proc
            if (actualObj.Health <= 0 ||
                actualObj.ToBeRemoved ||
                actualObj.UnitData.IsInvincible ||
                actualObj.FadeInAmount < 255 ||
                actualObj.UnitData.IsImmuneToAreaOfEffectDamage) return false;
        }
        else
        {
            // For any other object, a protecting force field takes the hit instead of obj unless
            // this unit ignores force fields. Eligibility and range are still judged on obj
            // itself.
            actualObj = (obj.ProtectingForceField != null && (s1 == null || !s1.UnitData.IsImmuneToForceFields)) ?
                obj.ProtectingForceField : obj;
            if (obj.Health <= 0 ||
                obj.ToBeRemoved ||
                obj.UnitData.IsInvincible ||
                obj.FadeInAmount < 255 ||
                obj.UnitData.IsImmuneToAreaOfEffectDamage) return false;
            if (obj.UnitData.ShipType == ShipType.Remains) return false;
            if (Mat.ApproxDistanceBetweenPointsFast(LocationCenter, obj.LocationCenter,
                    maxRange) > maxRange)
                return false;
        }

        int attackValue, cur;
        switch (actualObj.UnitData.ShipType)
        {
            case ShipType.Command_Station:
                // An AI command station is spared while its planet still has guard posts shielding
                // it.
                if (actualObj.Player.Type == PlayerType.AI &&
                    actualObj.CurrentPlanet != null &&
                    actualObj.CurrentPlanet.FgAICommandShieldingGuardPosts.Count > 0)
                    return false;
                break;
        }
        // The damage value comes from the target's own calculation against this attacker.
        attackValue = actualObj.GetAttackPowerAgainstThis(s1);

        if (s1.UnitData.AttackParalysisSeconds > 0 &&
            !actualObj.UnitData.IsImmuneToParalysisAttacks)
        {
            // Paralysis stacks with each hit but is capped at 180 seconds: 170 plus 20 becomes
            // 180.
            actualObj.ParalysisSeconds += s1.UnitData.AttackParalysisSeconds;
            if (actualObj.ParalysisSeconds > 180) actualObj.ParalysisSeconds = 180;
        }
        // Engine damage builds up only on targets whose engine health is below
        // INFINITE_ENGINE_HEALTH.
        if (s1.UnitData.EngineDamageStrength > 0 && actualObj.UnitData.EngineHealth < INFINITE_ENGINE_HEALTH)
            actualObj.EngineDamage += s1.UnitData.EngineDamageStrength;

        // The health before the hit is passed to KillTargetFromShotHit together with the damaged
        // object.
        cur = actualObj.Health;
        actualObj.SetHealth(actualObj.Health - attackValue, true, true, this);
        OtherObject.KillTargetFromShotHit(s1, cur, actualObj, false);
        return true;
    }

    /// <summary>
    /// Leash for guarding units: while enemies are present on its planet, a guard more than 13000
    /// from GuardingObject clears its commands and heads back. No retreat happens if the planet's
    /// orbital command station was angered within the last 30 game seconds.
    /// </summary>
    private void CheckRetreatToGuardPost()
    {
        if (GuardingObject == null) return;

        if (CurrentRollup == null || CurrentRollup.EnemyUnits.Count == 0) return;

        if (CurrentPlanet == null) return;

        if (CurrentPlanet.OrbitalCommandStation != null &&
            CurrentPlanet.OrbitalCommandStation.LastAngeredGameSecond >= Game.Instance.GameSecond - 30)
            return; //no fleeing if the station is angered

        if (Mat.ApproxDistanceBetweenPointsFast(LocationCenter, GuardingObject.LocationCenter,
                13000) > 13000)
        {
            ClearCommands(true, false);
            SetDestination(GuardingObject.LocationCenter);
        }
    }
}
