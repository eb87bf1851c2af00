/*
 * Decides, for one unit per update, which allied units an engineer repairs or assists, which enemy
 * mobile units it holds with tractor beams, and which nearby allies protect it with force fields
 * and counter-shooters. Each routine reads the lists gathered in CurrentRollup and writes its
 * choice into fields on this object or on the chosen target, such as MultiRepairObjects,
 * ObjectToAssist, TractorBeamObjects and the Protecting* fields. TryProtections also spreads out
 * crowds of units that share one destination point, using the shared scratch collections
 * sameDestinationObjects, sameDestinationSet and sameDestinationLastPoints, which it clears before
 * and after use. Every routine returns an integer work tally that grows with the number of
 * candidates examined. Both engineer searches skip targets angered within the last 30 game seconds
 * when AI-owned and 6 otherwise.
 */
using System;
using UnityEngine;

using Random = UnityEngine.Random;
using System.Collections.Generic;

public partial class ForegroundObject
{
    #region Methods

    #region state update methods

    /// <summary>
    /// Rebuilds MultiRepairObjects from the allied units in CurrentRollup. It keeps those within
    /// EngineeringRange that are damaged or have engine damage, have not been angered recently, and
    /// pass the settings and AI filters. Returns 1 when the allied list was scanned and 0 when it
    /// was not (negative energy or no allies). On every path the list ends up cleared or refilled,
    /// so stale targets never carry over from an earlier call.
    /// </summary>
    private int TryFindMultiRepairTargets(bool isFRDRangeLimited)
    {
        int work = 0;

        // No targets when Negative Energy is present
        if (this.PlayerHasNegativeEnergy)
        {
            // Negative energy drops every repair target; the list stays allocated but empty.
            if (this.MultiRepairObjects != null)
                this.MultiRepairObjects.Clear();
        }
        else
        {
            // Lazy allocation, so later code in this branch can call Clear and Add without null
            // checks.
            if (this.MultiRepairObjects == null)
                this.MultiRepairObjects = new List<ForegroundObject>();

            var allied = this.CurrentRollup.AlliedUnits;

            if (allied.Count > 0)
            {
                // The list is rebuilt from scratch on each scan rather than updated in place.
                this.MultiRepairObjects.Clear();

                var checkDist = this.UnitData.EngineeringRange;

                // The work tally is a flat 1 for the scan, however many allies are examined.
                work = 1;

                // The settings are read once outside the loop; they apply to every candidate in
                // this call.
                var shouldNotRepairAllies = this.Player.GalaxySettings.EngineersDoNotAutoAssistAllies;
                var isAiPlayer = this.Player.Type == PlayerType.AI;

                for (var i = 0; i < allied.Count; i++)
                {
                    // The cap test that follows runs before any filtering. With
                    // SimultaneousRepairCap 3, the loop stops once three targets have been added;
                    // a cap of 0 means no limit.
                    var other = allied[i];

                    // This unit has a maximum capacity for repairs and is repairing at full capacity, stop looking for more repair targets
                    if (this.UnitData.SimultaneousRepairCap != 0 && this.MultiRepairObjects.Count >= this.UnitData.SimultaneousRepairCap)
                        break;

                    // Dead units, units pending removal, units that can't be repaired and units
                    // still building themselves are never repair targets.
                    if (other.Health <= 0 || other.ToBeRemoved || !other.UnitData.CanBeRepaired || other.IsSelfBuilding)
                        continue;

                    // This target is already fully repaired, and has no Engine Damage, skip it
                    if (other.Health >= other.UnitData.MaxHealth && other.EngineDamage == 0)
                        continue;

                    // This target was recently attacked, skip it
                    if (other.LastAngeredGameSecond + (other.Player != null && other.Player.Type == PlayerType.AI ?
                        30 :
                        6) >=
                        Game.Instance.GameSecond)
                    {
                        // Example: an AI-owned target angered at second 100 is skipped up to and
                        // including second 130, because the test uses >=. A non-AI target angered
                        // at second 100 is skipped through second 106.
                        continue;
                    }

                    // This target's something useless, skip it
                    if (other.UnitData.ShipType == ShipType.Remains)
                        continue;

                    // Player 'GalaxySettings' option for engineers to not assist special allies like NAPs
                    if (shouldNotRepairAllies && other.PlayerNumber != this.PlayerNumber)
                        continue;

                    // For AI owners, this engineer's own AIAutomaticallyAssistsConstruction flag
                    // decides. When it is false, every ally is skipped and the list stays empty.
                    if (isAiPlayer && !this.UnitData.AIAutomaticallyAssistsConstruction)
                        continue;

                    // The same EngineeringRange is passed as the helper's third argument and used
                    // as the cutoff; anything farther away is dropped.
                    if (Mat.ApproxDistanceBetweenPointsFast(this.LocationCenter, other.LocationCenter, checkDist) > checkDist)
                        continue;

                    // The fixed 80 * 1000 limit is an extra cap that applies only when the caller
                    // passes isFRDRangeLimited.
                    if (isFRDRangeLimited &&
                        !Mat.BasicRangeCheck(this.LocationCenter, other.LocationCenter, 80 * 1000))
                        continue;

                    // Targets are added in the order of AlliedUnits, so when a cap is set, allies
                    // earlier in that list win the slots.
                    this.MultiRepairObjects.Add(other);
                }
            }
            else
                this.MultiRepairObjects.Clear();
        }

        return work;
    }

    /// <summary>
    /// Checks the current ObjectToAssist and drops it when it is no longer suitable. Then, if this
    /// engineer has no target or only holds one provisionally, and no other unit is assisting this
    /// engineer, it scans allied units for a best target and may switch to it. Returns 0 when no
    /// scan ran; otherwise it returns 1 plus the allied count.
    /// </summary>
    private int TryFindAssistTarget(bool isFRDRangeLimited)
    {
        int work = 0;

        // Get Player 'GalaxySettings' options
        var shouldNotAssistBuildQueues = this.Player.GalaxySettings.EngineersDoNotAutoAssistQueues;
        // When set, non-military candidates win the tie-breaks below and stop a military best
        // target from being replaced by another military unit.
        var shouldPreferNonMilitary = this.Player.GalaxySettings.EngineersPreferNonMilitary;
        // When true, the scan skips any candidate whose IsBuyQueueEnabled is false.
        var shouldAssistLowPower = this.Player.GalaxySettings.EngineersDoNotAutoAssistLowPowerShips;

            // The current target is dropped when any of these holds: it is dead; it is on another
            // planet; it is itself assisting a damaged unit while it has no assistable queue and
            // is not self-building; it is self-building with its buy queue off; or, for targets
            // not set by the player, it was angered inside the 30 or 6 second window. Because &&
            // binds tighter than ||, each of these clauses stands on its own.
            if (this.ObjectToAssist != null &&
                (this.ObjectToAssist.Health <= 0 ||
                 this.ObjectToAssist.CurrentPlanet != this.CurrentPlanet ||
                 this.ObjectToAssist.ObjectToAssist != null &&
                 this.ObjectToAssist.ObjectToAssist.Health < this.ObjectToAssist.ObjectToAssist.UnitData.MaxHealth &&
                 !this.ObjectToAssist.HasAssistableBuildQueue &&
                 !this.ObjectToAssist.IsSelfBuilding ||
                (this.ObjectToAssist.IsSelfBuilding &&
                 !this.ObjectToAssist.IsBuyQueueEnabled ||
                 // The unit that was assigned as an assistance target has been attacked by another player and won't or
                 // can't continue construction for a specified amount of time
                 !this.ObjectToAssistSetByPlayer &&
                     this.ObjectToAssist.LastAngeredGameSecond +
                     (this.ObjectToAssist.Player != null &&
                      this.ObjectToAssist.Player.Type == PlayerType.AI ?
                      30 :
                      6)
                         >= Game.Instance.GameSecond)))
            {
                // Clearing the target here lets the search further down run in this same call,
                // since that search tests ObjectToAssist == null.
                this.SetObjectToAssist(null, "fsta", false);
                // Remove AI destinations when AIs otherwise would get stuck in assist loops with a withdraw destination
                if (this.Player.Type == PlayerType.AI)
                    this.ClearDestination(true);
            }

        // An already set assistance target may need a switch of tasks or the assistance is no longer needed or required
        var keepAssistTarget = false;
        // A fully healed target with no engine damage is re-examined: it may still be worth
        // keeping for its build queue, or it may be released.
        if (this.ObjectToAssist != null &&
            this.ObjectToAssist.Health >= this.ObjectToAssist.UnitData.MaxHealth &&
            this.ObjectToAssist.EngineDamage <= 0)
        {
            // Remains owned by another team skip the inner checks, so such a target is kept,
            // keepAssistTarget stays false and no new search runs.
            if (!(this.ObjectToAssist.UnitData.ShipType == ShipType.Remains &&
                  !global::Player.AreSameTeam(this.ObjectToAssist.PlayerNumber, this.PlayerNumber)))
            {
                // Once healed, only units with buy categories and a build queue can remain
                // targets; any other healed target is dropped in the else branch.
                if (this.ObjectToAssist.UnitData.BuyCategories.Length > 0 &&
                    this.ObjectToAssist.UnitData.HasBuildQueue)
                {
                    // Change assist target if current has nothing left to build
                    if (!this.ObjectToAssistSetByPlayer)
                    {
                        // A target set by the player is not touched here either way.
                        // keepAssistTarget stays false, so the search below does not replace it.
                        if (!this.ObjectToAssist.HasAssistableBuildQueue)
                        {
                            this.SetObjectToAssist(null, "pus1", false);
                            // Remove AI destinations when AIs otherwise would get stuck in assist loops with a withdraw destination
                            if (this.Player.Type == PlayerType.AI)
                                this.ClearDestination(true);
                        }
                        else
                        {
                            // keepAssistTarget lets the search below run while the current target
                            // is still held. The switch rules at the end decide whether to move to
                            // a damaged ally instead.
                            keepAssistTarget = true;
                        }
                    }
                }
                else
                {
                    // A healed unit with no build queue leaves nothing to do, so the target is
                    // released.
                    this.SetObjectToAssist(null, "pus2", false);
                    // Remove AI destinations when AIs otherwise would get stuck in assist loops with a withdraw destination
                    if (this.Player.Type == PlayerType.AI)
                        this.ClearDestination(true);
                }
            }
        }

        // Search for an assistance target if stationary or player order to assist completed
        if (this.ObjectToAssist == null || keepAssistTarget)
        {
            // An engineer that other units are currently assisting does not look for a new target.
            if (this.AssistingObjects == null || this.AssistingObjects.Count == 0)
            {
                var allied = this.CurrentRollup.AlliedUnits;

                var isAi = this.Player.Type == PlayerType.AI;

                // A checkDist of 0 turns off the range filters below. It stays 0 for AI owners,
                // free-roaming units, units with no engineering range, and while the unit-relative
                // chart is being exported.
                var checkDist = 0;
                if (!isAi &&
                    !this.IsFreeRoaming &&
                    this.UnitData.EngineeringRange > 0 &&
                    !Game.Instance.IsExportingUnitRelativeChart)
                {
                    checkDist = this.UnitData.EngineeringRange;
                }

                work = 1;

                // Example: with isFRDRangeLimited set, a checkDist of 0 or 120000 becomes 80000,
                // while a checkDist of 50000 is left as it is.
                if (isFRDRangeLimited)
                {
                    if (checkDist == 0 || checkDist > 80 * 1000)
                        checkDist = 80 * 1000;
                }

                var shouldNotAssistAllies = this.Player.GalaxySettings.EngineersDoNotAutoAssistAllies;

                // A teleporting engineer may serve moving allies only when the teleporting game
                // option is on, this planet has no gravity drills and the rollup has no enemy
                // teleport preventers. The same flag switches the ranking below from distance to
                // health fraction.
                var allowMobileTargets = this.UnitData.UsesTeleportation &&
                    Game.Instance.Options.HasTeleporting &&
                    this.CurrentPlanet.FgGravityDrills.Count == 0 &&
                    this.CurrentRollup.EnemyTeleportPreventers.Count == 0;

                var isAiPlayer = this.Player.Type == PlayerType.AI;

                // The tally counts every ally, even though the loop may break out early.
                work += allied.Count;

                ForegroundObject bestTarget = null;
                for (var i = 0; i < allied.Count; i++)
                {
                    var other = allied[i];

                    // Skips this unit itself, dead or departing units, units moving when this
                    // engineer can't follow them, and units already assisting a damaged unit
                    // unless they are building themselves.
                    if (other.Health <= 0 ||
                        other.ToBeRemoved ||
                        other == this ||
                        (other.IsMoving && !allowMobileTargets) ||
                        (other.ObjectToAssist != null &&
                         other.ObjectToAssist.Health < other.ObjectToAssist.UnitData.MaxHealth &&
                         !other.IsSelfBuilding))
                    {
                        continue;
                    }

                    // A self-building unit qualifies only while its buy queue is enabled and its
                    // unit data does not opt out of auto-assist during self-building.
                    if (other.IsSelfBuilding &&
                        (!other.IsBuyQueueEnabled || other.UnitData.ShouldNotBeAutoAssistedDuringSelfBuilding))
                    {
                        continue;
                    }

                    // Unit we're considering doesn't need to construct or repair, skip it
                    if (other.Health >= other.UnitData.MaxHealth &&
                        other.EngineDamage == 0 &&
                        (!other.HasAssistableBuildQueue || shouldNotAssistBuildQueues))
                    {
                        continue;
                    }

                    // Units that can't be repaired are kept only if they are building themselves
                    // or have an assistable queue.
                    if (!other.UnitData.CanBeRepaired &&
                        !other.IsSelfBuilding &&
                        !other.HasAssistableBuildQueue)
                    {
                        continue;
                    }

                    if (shouldAssistLowPower && !other.IsBuyQueueEnabled)
                        continue;

                    // This target was recently attacked, skip it
                    if (other.LastAngeredGameSecond +
                        (other.Player != null && other.Player.Type == PlayerType.AI ?
                            30 :
                            6) >=
                        Game.Instance.GameSecond)
                    {
                        // This is the same recently-attacked window as in the repair scan: 30 game
                        // seconds for AI-owned targets, 6 otherwise, inclusive.
                        continue;
                    }

                    // Remains are never picked by this scan.
                    if (other.UnitData.ShipType == ShipType.Remains)
                        continue;

                    // Player 'GalaxySettings' option for engineers to not repair special allies like NAPs
                    if (shouldNotAssistAllies && other.PlayerNumber != this.PlayerNumber)
                        continue;

                    // Here the candidate's own AIAutomaticallyAssistsConstruction flag decides;
                    // the repair scan checks this engineer's flag instead.
                    if (isAiPlayer && !other.UnitData.AIAutomaticallyAssistsConstruction)
                        continue;

                    // We have a repair range and the ally is too far away to care about, skip it
                    if (checkDist > 0 && !Mat.BasicRangeCheck(this.LocationCenter, other.LocationCenter, checkDist))
                        continue;

                    // Once the best target has an enabled buy queue, candidates without one can no
                    // longer replace it.
                    if (bestTarget != null &&
                        bestTarget.IsBuyQueueEnabled &&
                        !other.IsBuyQueueEnabled)
                    {
                        continue;
                    }

                    // With the non-military preference on, a non-military best target is never
                    // replaced by a military candidate.
                    if (bestTarget != null &&
                        shouldPreferNonMilitary &&
                        !bestTarget.UnitData.IsUnofficialMobileMilitary &&
                        other.UnitData.IsUnofficialMobileMilitary)
                    {
                        continue;
                    }

                    // The ranking key is cached on the candidate itself: health fraction for
                    // teleporting engineers, approximate distance otherwise. These Working* fields
                    // are scratch values that any later scan overwrites.
                    if (allowMobileTargets)
                    {
                        // Example: 300 of 1200 health gives 0.25, and a lower fraction ranks
                        // higher below.
                        other.WorkingHealthPercent = (FInt)other.Health / (FInt)other.UnitData.MaxHealth;
                    }
                    else
                    {
                        other.WorkingDistance = Mat.ApproxDistanceBetweenPointsFast(this.LocationCenter, other.LocationCenter, checkDist);
                        // This rechecks the range with the fast approximate distance, on top of
                        // BasicRangeCheck above.
                        if (checkDist > 0 && checkDist < other.WorkingDistance)
                            continue;
                    }

                    // The rules are tried in order and the first match wins. They prefer
                    // non-military over military when that setting is on, then fewer assisting
                    // engineers (or none at all against a best target that has a list), then lower
                    // health fraction or shorter distance, then an enabled buy queue.
                    if (bestTarget == null)
                    {
                        // This is the first eligible target on the list so it'll do until we find something better
                        bestTarget = other;
                    }
                    else if (shouldPreferNonMilitary &&
                             bestTarget.UnitData.IsUnofficialMobileMilitary &&
                             !other.UnitData.IsUnofficialMobileMilitary)
                    {
                        bestTarget = other;
                    }
                    else if (other.AssistingObjects != null && bestTarget.AssistingObjects != null &&
                             other.AssistingObjects.Count < bestTarget.AssistingObjects.Count ||
                             other.AssistingObjects == null && bestTarget.AssistingObjects != null)
                    {
                        // Example: a candidate with 1 assisting engineer replaces a best target
                        // with 3, before distance or health is compared.
                        bestTarget = other;
                    }
                    else if (allowMobileTargets && other.WorkingHealthPercent < bestTarget.WorkingHealthPercent)
                    {
                        bestTarget = other;
                    }
                    else if (!allowMobileTargets && other.WorkingDistance < bestTarget.WorkingDistance)
                    {
                        bestTarget = other;
                    }
                    else if (!bestTarget.IsBuyQueueEnabled &&
                             other.IsBuyQueueEnabled)
                    {
                        bestTarget = other;
                    }

                    // Complete if option to prefer assisting non-military isn't set
                    if ((!shouldPreferNonMilitary || !bestTarget.UnitData.IsUnofficialMobileMilitary) &&
                        (bestTarget.AssistingObjects == null || bestTarget.AssistingObjects.Count == 0))
                    {
                        // The scan stops at the first best target that nobody assists yet, unless
                        // the non-military preference is on and that target is military. Allies
                        // later in the list are never examined, so list order matters.
                        break;
                    }
                }

                // Both lists are allocated here so that the Count comparisons in the switch test
                // below never read null.
                if (bestTarget != null && bestTarget.AssistingObjects == null)
                    bestTarget.AssistingObjects = new List<ForegroundObject>();

                if (this.ObjectToAssist != null && this.ObjectToAssist.AssistingObjects == null)
                    this.ObjectToAssist.AssistingObjects = new List<ForegroundObject>();

                // With no current target, the best target is taken. Otherwise a switch happens
                // only for a target not set by the player that differs from the best, and only if
                // the current target has more than 6 extra assisting engineers, or if it is merely
                // being kept and the best target needs repair. Example: 9 engineers on the current
                // target against 2 on the best; 9 > 2 + 6, so it switches.
                if (bestTarget != null &&
                    (this.ObjectToAssist == null ||
                     !this.ObjectToAssistSetByPlayer &&
                     bestTarget != this.ObjectToAssist &&
                     (this.ObjectToAssist.AssistingObjects.Count > bestTarget.AssistingObjects.Count + 6 ||
                      keepAssistTarget && (bestTarget.Health < bestTarget.UnitData.MaxHealth ||
                                           bestTarget.EngineDamage > 0))))
                {
                    this.SetObjectToAssist(bestTarget, "ft", false);
                }
            }
        }

        return work;
    }

    /// <summary>
    /// Unless the first queued command is already a Wormhole move, this fetches a path to the
    /// nearest friendly planet and hands it to SetWormholePathForShip. Returns true only when a new
    /// path was set; an empty path or an existing Wormhole command returns false.
    /// </summary>
    private bool CheckForAIEngineerRetreat()
    {
        // Not handling unit commands, try withdraw
        if (this.CurrentCommands == null ||
            this.CurrentCommands.Count == 0 ||
            this.CurrentCommands[0].Type != UnitCommandType.Wormhole)
        {
            var path = Game.Instance.GetPathToNearestFriendlyPlanetSimOnly(this, false);
            if (path.Count != 0)
            {
                Game.Instance.SetWormholePathForShip(this, path);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Maintains TractorBeamObjects. Under negative energy it releases every beam. Otherwise, when
    /// not fully cloaked, it drops held targets that died, cloaked, are still fading in, can't move
    /// or sit under a force field, pulls strays back to this planet, and fills free slots from
    /// nearby enemy mobile units up to NumberTractorBeams. A fully cloaked unit leaves its beams
    /// untouched. Work starts at 1.
    /// </summary>
    public int TryTractorBeams()
    {
        var work = 1;

        // Tractor beams do nothing when the energy income is less than 0
        if (this.PlayerHasNegativeEnergy)
        {
            if (this.TractorBeamObjects != null)
            {
                // The i-- re-reads slot i after each removal, so entries that shifted down into it
                // are not skipped.
                for (var i = 0; i < this.TractorBeamObjects.Count; i++)
                {
                    this.RemoveTractorBeamObject(this.TractorBeamObjects[i]);
                    i--;
                }
            }
        }
        else if (this.CloakingLevel != CloakingLevel.Full)
        {
            if (this.TractorBeamObjects == null)
                this.TractorBeamObjects = new List<ForegroundObject>();

            // Establish tractor beam targets
            work += this.TractorBeamObjects.Count;
            {
                // The same index-rewind pattern lets the list shrink while it is being walked.
                for (var i = 0; i < this.TractorBeamObjects.Count; i++)
                {
                    var target = this.TractorBeamObjects[i];

                    if (target.Health <= 0 ||
                        target.CloakingLevel == CloakingLevel.Full ||
                        target.ToBeRemoved ||
                        target.FadeInAmount < 255 ||
                        target.EffectiveMoveSpeed <= 0 ||
                        target.ProtectingForceField != null)
                    {
                        this.RemoveTractorBeamObject(target);
                        // Losing a held target flags this unit for an AI refresh.
                        this.IsAIRefreshNeeded = true;
                        i--;
                    }
                    else if (target.CurrentPlanet != this.CurrentPlanet)
                    {
                        // The target is not on the same planet as this unit; this happens when warping out
                        // pull them to the planet or else it freezes
                        target.SetCurrentPlanet(this.CurrentPlanet, true, true);
                    }
                }
            }

            var enemyMobile = this.CurrentRollup.EnemyMobile;

            var isAiPlayer = this.Player.Type == PlayerType.AI;
            // The search of enemy units runs only when at least one beam slot is free and there
            // are enemy mobile units in the rollup.
            if (this.TractorBeamObjects.Count < this.UnitData.NumberTractorBeams &&
                enemyMobile.Count > 0)
            {
                // Spend intense work to find something to beam
                var maxBeams = this.UnitData.NumberTractorBeams;

                var checkDist = this.UnitData.TractorBeamRange;

                var i = 0;
                ForegroundObject other;
                var cp = this.CurrentPlanet;
                for (; i < enemyMobile.Count; i++)
                {
                    other = enemyMobile[i];

                    // Skips enemies already held by any beam, immune or immobile ones, fully
                    // cloaked ones, ones still fading in, ones under a force field, ones due to
                    // regenerate elsewhere, and ones on another planet.
                    if (other.Health <= 0 ||
                        other.ToBeRemoved ||
                        other.CloakingLevel == CloakingLevel.Full ||
                        other.HeldByTractorBeam != null ||
                        other.UnitData.IsImmuneToTractorBeams ||
                        other.EffectiveMoveSpeed <= 0 ||
                        other.FadeInAmount < 255 ||
						other.ProtectingForceField != null ||
						other.ToBeRegeneratedOnAnotherPlanet ||
                        other.CurrentPlanet != cp)
                    {
                        continue;
                    }

                    // The tractor range doubles as the helper's third argument and as the cutoff.
                    if (checkDist <
                        Mat.ApproxDistanceBetweenPointsFast(this.LocationCenter, other.LocationCenter, checkDist))
                    {
                        continue;
                    }

                    // The break below relies on TractorBeamObjects.Count growing after each add.
                    this.AddTractorBeamObject(other);

                    if (this.TractorBeamObjects.Count >= maxBeams)
                        break;
                }

                // i counts the enemies examined; when the loop breaks, the enemy that filled the
                // last slot is not counted. Example: a break at index 4 adds 4.
                work += i;
            }
        }

        return work;
    }

    /// <summary>
    /// Examines other objects in our area to see if some of those objects should be protecting us
    /// </summary>
    /// <param name="IsInitialLoad"></param>
    public int TryProtections(bool IsInitialLoad)
    {
        // The method runs in stages. It drops every assist, repair and boost link when unpowered
        // or out of supply (except on initial load), spreads out crowds heading to the same point,
        // then picks the protecting force fields and counter-shooters. The work tally grows with
        // every list scanned.
        var work = 1;

        // Losing either power (buy queue disabled) or supply triggers the full teardown below.
        if (!this.IsBuyQueueEnabled || !this.HasSupply)
        {
            if (!IsInitialLoad)
            {
                //clear ALL protections and targets, because we don't have a power/supply to sustain us. We might get it again later though!
                work++;
                // On initial load the teardown is skipped, so links restored from the load survive
                // until a later call.
                if (this.ObjectToAssist != null)
                    this.SetObjectToAssist(null, "ns", false);
                if(this.MultiRepairObjects != null &&
                    this.MultiRepairObjects.Count > 0)
                        this.MultiRepairObjects.Clear();

                    // Beams are released one by one through RemoveTractorBeamObject, with the same
                    // index rewind used in TryTractorBeams.
                    if (this.TractorBeamObjects != null)
                    {
                        work += this.TractorBeamObjects.Count;
                        for (var i = 0; i < this.TractorBeamObjects.Count; i++)
                        {
                            var other = this.TractorBeamObjects[i];
                            this.RemoveTractorBeamObject(other);
                            i--;
                        }
                    }
                    // Tachyon targets are simply forgotten; no per-target counter is adjusted.
                    if(this.TachyonBeamObjects != null)
                        this.TachyonBeamObjects.Clear();
                    if (this.CloakingBoostObjects != null)
                    {
                        // Each cloak-boosted target keeps a count, so it is decremented once per
                        // booster before the list is cleared. Clearing first would leave the
                        // counts raised.
                        work += this.CloakingBoostObjects.Count;
                        for (var i = 0; i < this.CloakingBoostObjects.Count; i++)
                        {
                            var other = this.CloakingBoostObjects[i];
                            other.CloakingBoostedCount--;
                        }
                        this.CloakingBoostObjects.Clear();
                    }
                    if (this.MunitionsBoostObjects != null)
                    {
                        work += this.MunitionsBoostObjects.Count;
                        for (var i = 0; i < this.MunitionsBoostObjects.Count; i++)
                        {
                            var other = this.MunitionsBoostObjects[i];
                            // The munitions boost is a stored amount, which is reset to Mat.Zero
                            // rather than decremented.
                            other.InternalMunitionsBoostedAmount = Mat.Zero;
                        }
                        this.MunitionsBoostObjects.Clear();
                    }
                    if (this.ArmorBoostObjects != null)
                    {
                        work += this.ArmorBoostObjects.Count;
                        for (var i = 0; i < this.ArmorBoostObjects.Count; i++)
                        {
                            var other = this.ArmorBoostObjects[i];
                            // The armor boost is a counter like the cloak boost, and each affected
                            // target is also flagged for an AI refresh.
                            other.InternalArmorBoostedCount--;
                            other.IsAIRefreshNeeded = true;
                        }
                        this.ArmorBoostObjects.Clear();
                    }
            }
        }

        // HasCheckedDestination keeps the spacing pass from repeating for the same destination.
        // Units gathered into a crowd below also get it set, so only one unit of the crowd
        // rearranges everyone.
        if (!this.HasCheckedDestination && !Mat.IsPointEmpty(this.DestinationPoint) && this.CurrentRollup != null)
        {
            // Units chasing a kill target do not take part, since their destination follows that
            // target.
            if (!this.ShouldChaseObjectToKill || this.ObjectToKill == null)
            {
                if (this.ObjectToMoveTowards == null && !IsInitialLoad)
                {
                    work++;
                    // The flag is set even when the bunching check below is skipped, so this
                    // destination is not examined again.
                    this.HasCheckedDestination = true;

                    // Groups don't work very well if the ships are assisting or being overridden
                        // Prevents clusters of carriers during assist engineers and AI
                        var shouldCheckBunching =
                            this.CoordinatingShip == null &&
                            (this.CurrentCommands == null ||
                             this.CurrentCommands.Count == 0 ||
                             // Carriers are also ignored when in a Wormhole in hopes of getting them all through
                             // the retreat sooner
                             this.CurrentCommands[0].Type != UnitCommandType.Assist &&
                             this.CurrentCommands[0].Type != UnitCommandType.GetInTransport &&
                             this.CurrentCommands[0].Type != UnitCommandType.Wormhole);

                        // Coordinated groups, and units whose first command is Assist,
                        // GetInTransport or Wormhole, keep their destination unchanged.
                        if (shouldCheckBunching)
                        {
                            // These collections are shared scratch space. They are emptied before
                            // use and again at the end.
                            sameDestinationObjects.Clear();
                            sameDestinationSet.Clear();
                            sameDestinationLastPoints.Clear();

                            // This is a copy of this unit's destination; matching against it is by
                            // exact point equality.
                            var defaultOriginalPoint = this.DestinationPoint;

                            work += this.CurrentRollup.MobileNonTeleportingUnits.Count;

                            ForegroundObject other;

                            // Collect the units that have the same destination
                            for (var i = 0; i < this.CurrentRollup.MobileNonTeleportingUnits.Count; i++)
                            {
                                // The first skip test reads this.ObjectToMoveTowards, which is
                                // already null here, so in effect only units chasing a kill target
                                // are skipped by it.
                                other = this.CurrentRollup.MobileNonTeleportingUnits[i];

                                // This should affect other mobile units with the same timing chasing the same target
                                if (other.ShouldChaseObjectToKill && other.ObjectToKill != null || this.ObjectToMoveTowards != null)
                                    continue;

                                // Those being controlled together should stay together
                                if (other.CoordinatingShip != null && other.CoordinatingShip == this.CoordinatingShip)
                                    continue;

                                // Can't redirect oneself
                                if (other == this)
                                    continue;

                                // Only exact matches are gathered; units merely near the same
                                // point are not.
                                if (other.DestinationPoint == defaultOriginalPoint)
                                {
                                    // Marking a gathered unit keeps it from starting its own
                                    // spacing pass for this destination.
                                    other.HasCheckedDestination = true;
                                    sameDestinationObjects.Add(other);
                                    other.WorkingToBeSkipped = false;
                                }
                            }

                            // Redirect units when more than 10 have the same destination, try to form up into a circle with this ship at the center
                            if (sameDestinationObjects.Count > 10)
                            {
                                // With 11 or more other units gathered, this unit joins them; for
                                // example, 11 matches give 12 units to reposition.
                                sameDestinationObjects.Add(this);

                                work += this.CurrentRollup.MobileNonTeleportingUnits.Count;

                                // sameDestinationSet holds every mobile unit in the rollup that
                                // has a destination, minus this coordinating group. These are the
                                // obstacles that new points must keep clear of.
                                for (var i = 0; i < this.CurrentRollup.MobileNonTeleportingUnits.Count; i++)
                                {
                                    other = this.CurrentRollup.MobileNonTeleportingUnits[i];

                                    if (other.CoordinatingShip != null && other.CoordinatingShip == this.CoordinatingShip)
                                        continue;
                                    if (!Mat.IsPointEmpty(other.DestinationPoint)) sameDestinationSet.Add(other);
                                }

                                // Reduce the need for ships to stack by adding some random angular rotation
                                FInt randDegree = (FInt)Game.Instance.GameRandom.Next(0, 360);
                                randDegree = Mat.DegreesToRadiansF(randDegree);

                                ForegroundObject search = null;

                                int distB;
                                int hitCount;
                                // The product is computed in long so that large crowds can't
                                // overflow int, and the tally is clamped to 32767. Example: 12
                                // units and 200 obstacles give 12 + 2400 = 2412.
                                long totalPoints = sameDestinationObjects.Count + ((long)sameDestinationSet.Count *
                                                                                   sameDestinationObjects.Count);
                                if (totalPoints < 32767)
                                {
                                    work += (int) totalPoints;
                                }
                                else
                                {
                                    work += 32767;
                                }

                                for (var i = 0; i < sameDestinationObjects.Count; i++)
                                {
                                    other = sameDestinationObjects[i];

                                    // Each unit draws a new whole-degree angle, so there are at
                                    // most 360 distinct keys in sameDestinationLastPoints.
                                    randDegree = (FInt)Game.Instance.GameRandom.Next(0, 360);
                                    randDegree = Mat.DegreesToRadiansF(randDegree);

                                    // sameDestinationLastPoints remembers where the last unit with
                                    // this same angle ended up. A later unit with that angle
                                    // continues outward from there instead of starting again at
                                    // the shared point.
                                    if (sameDestinationLastPoints.ContainsKey(randDegree.RawValue))
                                    {
                                        other.WorkingDestination = sameDestinationLastPoints[randDegree.RawValue];
                                    }
                                    else
                                    {
                                        other.WorkingDestination = defaultOriginalPoint;
                                    }

                                    // The first step out is twice the unit's LoneUnitRadius.
                                    distB = other.UnitData.LoneUnitRadius;
                                    distB += distB;
                                    hitCount = 0;

                                    // The per-obstacle scratch state is reset for each unit being
                                    // placed.
                                    for (var j = 0; j < sameDestinationSet.Count; j++)
                                    {
                                        search = sameDestinationSet[j];
                                        search.WorkingToBeSkipped = false;
                                        search.WorkingDistance = -1;
                                    }

                                    // Repeats until no obstacle's destination sits on or near the
                                    // working point. Each hit pushes the point further along the
                                    // chosen angle.
                                    while (true)
                                    {
                                        search = null;

                                        work += sameDestinationSet.Count;

                                        for (var j = 0; j < sameDestinationSet.Count; j++)
                                        {
                                            var candidate = sameDestinationSet[j];
                                            // An exact match on a destination point is taken
                                            // before the skip flag is checked, so exact overlaps
                                            // are always resolved.
                                            if (candidate == other) continue;
                                            else if (candidate.DestinationPoint == other.WorkingDestination)
                                            {
                                                search = candidate;
                                                break;
                                            }

                                            if (candidate.WorkingToBeSkipped)
                                                continue;

                                            // The clearance is the candidate's LoneUnitRadius plus
                                            // this unit's own.
                                            var checkDist = candidate.UnitData.LoneUnitRadius +
                                                this.UnitData.LoneUnitRadius;
                                            var d = Mat.ApproxDistanceBetweenPointsFast(candidate.DestinationPoint,
                                                other.WorkingDestination, checkDist);

                                            if (d < checkDist)
                                            {
                                                candidate.WorkingDistance = d;
                                                search = candidate;
                                                break;
                                            }
                                            else
                                            {
                                                // A candidate whose distance grew since the last
                                                // pass is marked and ignored from then on, because
                                                // each push moves along a fixed angle. Example: 500
                                                // and then 620 marks it.
                                                if (d > candidate.WorkingDistance && candidate.WorkingDistance >= 0)
                                                    candidate.WorkingToBeSkipped = true;

                                                candidate.WorkingDistance = d;
                                            }
                                        }

                                        if (search != null)
                                        {
                                            // The offset is (obstacle radius + 20 + distB) along
                                            // the angle. Example: radius 30, distB 60 and angle 0
                                            // give xDiff 110 and yDiff 0.
                                            var xDiff = ((search.UnitData.LoneUnitRadius + 20 + distB) *
                                                         Mat.Cos(randDegree)).IntValue;
                                            var yDiff = ((search.UnitData.LoneUnitRadius + 20 + distB) *
                                                         Mat.Sin(randDegree)).IntValue;

                                            other.WorkingDestination.X += xDiff;
                                            other.WorkingDestination.Y += yDiff;
                                            hitCount++;

                                            // Every third hit widens the step by LoneUnitRadius,
                                            // so dense crowds spread out faster.
                                            if (hitCount > 2)
                                            {
                                                hitCount = 0;
                                                distB += other.UnitData.LoneUnitRadius;
                                            }
                                        }
                                        else
                                        {
                                            // The free point is stored under this angle for the
                                            // next unit that draws it.
                                            sameDestinationLastPoints[randDegree.RawValue] = other.WorkingDestination;
                                            break;
                                        }
                                    }

                                    // If the unit has a move order to its old destination, point that order at the new one
                                    if (other.CurrentCommands != null && other.CurrentCommands.Count > 0)
                                    {
                                        var cmd = other.CurrentCommands[0];
                                        // Only a Move command aimed at the old point is
                                        // retargeted; other commands keep their target points.
                                        if (cmd.Type == UnitCommandType.Move && cmd.TargetPoint == other.DestinationPoint)
                                        {
                                            cmd.TargetPoint = other.WorkingDestination;
                                        }
                                    }

                                    // The new destination is applied to the unit, which is then
                                    // flagged for an AI refresh.
                                    other.SetDestinationInner(other.WorkingDestination, false);
                                    other.IsAIRefreshNeeded = true;
                                }
                            }

                            // Cleared again so no references stay in the shared collections
                            // between calls.
                            sameDestinationObjects.Clear();
                            sameDestinationSet.Clear();
                            sameDestinationLastPoints.Clear();
                        }
                    }
                
            }
        }

        if (this.CurrentRollup != null)
        {
            #region Strong Force Fields
            // Check for strong (gold) force fields
            {
                // Reset on every call. This unit counts as its own protector if it creates a
                // strong field that is switched on.
                this.ProtectingStrongForceField = null;
                if (this.UnitData.CreatesForceField &&
                    this.IsForceFieldOn &&
                    !this.UnitData.IsWeakForceField)
                {
                    this.ProtectingStrongForceField = this;
                }

                // The loop below looks only at strong fields; weak ones are handled in the next
                // block.
                var allied = this.CurrentRollup.AlliedForceFields;

                ForegroundObject best = null;

                work += allied.Count;

                for (var i = 0; i < allied.Count; i++)
                {
                    var other = allied[i];
                    if (other.UnitData.IsWeakForceField ||
                        !other.IsForceFieldOn)
                    {
                        continue;
                    }

                    // A field qualifies only when this unit lies within that field's current
                    // radius.
                    if (Mat.ApproxDistanceBetweenPointsFast(other.LocationCenter, this.LocationCenter,
                        other.CurrentForceFieldRadius) > other.CurrentForceFieldRadius)
                    {
                        continue;
                    }

                    // The ranking prefers non-ship-based fields over ship-based ones. Between two
                    // of the same kind, the candidate wins when best's circle lies inside the
                    // candidate's. Example: centres 100 apart, best radius 300 and candidate
                    // radius 500 give 400 < 500, so the candidate wins.
                    if (best == null)
                    {
                        best = other;
                    }
                    else if (best.UnitData.IsShipBasedForceField && !other.UnitData.IsShipBasedForceField)
                    {
                        best = other;
                    }
                    else if (!best.UnitData.IsShipBasedForceField && other.UnitData.IsShipBasedForceField)
                    {
                        continue;
                    }
                    else if (Mat.ApproxDistanceBetweenPointsFast(other.LocationCenter, best.LocationCenter, -1) +
                             best.CurrentForceFieldRadius < other.CurrentForceFieldRadius)
                    {
                        best = other;
                    }
                }

                // A strong field found in the rollup replaces the self value set above; if none is
                // found, the self value stays.
                if (best != null) this.ProtectingStrongForceField = best;
            }
            #endregion

            #region Force Fields

            // Check for any force field, weak or strong
            this.ProtectingForceField = null;
            // The starting choice goes in this order: a strong field, then an active exo shield,
            // then this unit's own field of either type.
            if (this.ProtectingStrongForceField != null)
            {
                this.ProtectingForceField = this.ProtectingStrongForceField;
            }
            else if (this.ProtectingExoShield != null && this.ProtectingExoShield.IsForceFieldOn)
            {
                this.ProtectingForceField = this.ProtectingExoShield;
            }
            else if (this.UnitData.CreatesForceField && this.IsForceFieldOn)
            {
                this.ProtectingForceField = this;
            }

            {
                // Any weak field found here replaces the choice made above, including a strong
                // field.
                var allied = this.CurrentRollup.AlliedForceFields;
                ForegroundObject best = null;

                work += allied.Count;

                for (var i = 0; i < allied.Count; i++)
                {
                    var other = allied[i];
                    if (!other.UnitData.IsWeakForceField ||
                        !other.IsForceFieldOn)
                    {
                        continue;
                    }

                    if (Mat.ApproxDistanceBetweenPointsFast(other.LocationCenter, this.LocationCenter,
                        other.CurrentForceFieldRadius) > other.CurrentForceFieldRadius)
                    {
                        continue;
                    }

                    if (best == null)
                    {
                        best = other;
                    }
                    else if (Mat.ApproxDistanceBetweenPointsFast(other.LocationCenter, best.LocationCenter, -1) +
                             best.CurrentForceFieldRadius < other.CurrentForceFieldRadius)
                    {
                        best = other;
                    }
                }

                // If no weak field covers this unit, the choice from above stands.
                if (best != null)
                    this.ProtectingForceField = best;
            }
            #endregion
        }

        #region Counter-Missiles
        // Check fo counter missiles
        if (this.UnitData.FiresCounterMissiles &&
            !this.IsSelfBuilding &&
            this.IsBuyQueueEnabled &&
            this.HasSupply)
        {
            // A unit that fires counter missiles itself, is built, powered and supplied, is its
            // own protector, and the allied scan is skipped.
            this.ProtectingCounterMissile = this;
        }
        else if (this.CurrentRollup != null)
        {
            this.ProtectingCounterMissile = null;
            // The first qualifying ally in the list wins; there is no ranking by distance or
            // strength.
            var allied = this.CurrentRollup.AlliedCounterMissiles;

            work += allied.Count;

            for (var i = 0; i < allied.Count; i++)
            {
                var other = allied[i];
                if (other.Health <= 0 ||
                    other.ToBeRemoved ||
                    other.IsSelfBuilding ||
                    !other.IsBuyQueueEnabled ||
                    !other.HasSupply)
                {
                    continue;
                }

                // The protector's CounterShooterRadius decides coverage, not anything on this
                // unit.
                if (Mat.ApproxDistanceBetweenPointsFast(other.LocationCenter, this.LocationCenter,
                    other.UnitData.CounterShooterRadius) > other.UnitData.CounterShooterRadius)
                {
                    continue;
                }

                this.ProtectingCounterMissile = other;
                break;
            }
        }
        #endregion

        #region CounterDarkMatterFlares
        // Check for counter dark matter flares
        if (this.UnitData.FiresCounterDarkMatterFlares &&
            !this.IsSelfBuilding &&
            this.IsBuyQueueEnabled &&
            this.HasSupply)
        {
            // This follows the same pattern as counter missiles: the unit protects itself first,
            // otherwise the first built, powered and supplied ally in range is taken.
            this.ProtectingCounterDarkMatter = this;
        }
        else if (this.CurrentRollup != null)
        {
            this.ProtectingCounterDarkMatter = null;
            // The allies are read from AlliedCounterNegativeEnergy.
            var allied = this.CurrentRollup.AlliedCounterNegativeEnergy;

            work += allied.Count;

            for (var i = 0; i < allied.Count; i++)
            {
                var other = allied[i];
                if (other.Health <= 0 ||
                    other.ToBeRemoved ||
                    other.IsSelfBuilding ||
                    !other.IsBuyQueueEnabled ||
                    !other.HasSupply)
                {
                    continue;
                }

                if (Mat.ApproxDistanceBetweenPointsFast(other.LocationCenter, this.LocationCenter,
                    other.UnitData.CounterShooterRadius) > other.UnitData.CounterShooterRadius)
                {
                    continue;
                }

                this.ProtectingCounterDarkMatter = other;
                break;
            }
        }
        #endregion

        #region Counter-Snipes
        // Check for counter snipers
        this.ProtectingCounterSniper = null;
        // Counter snipers have no self case; the field is always reset and filled only from
        // allies.
        if (this.CurrentRollup != null)
        {
            var allied = this.CurrentRollup.AlliedCounterSniper;

            work += allied.Count;

            for (var i = 0; i < allied.Count; i++)
            {
                var other = allied[i];
                if (other.Health <= 0 ||
                    other.ToBeRemoved ||
                    other.IsSelfBuilding ||
                    !other.IsBuyQueueEnabled ||
                    !other.HasSupply)
                {
                    continue;
                }

                if (Mat.ApproxDistanceBetweenPointsFast(other.LocationCenter, this.LocationCenter,
                    other.UnitData.CounterShooterRadius) > other.UnitData.CounterShooterRadius)
                {
                    continue;
                }

                this.ProtectingCounterSniper = other;
                break;
            }
        }
        #endregion

        #region Counter-Lasers
        // Check for Laser Reducers
        if (this.UnitData.ReducesLazers &&
            !this.IsSelfBuilding &&
            this.IsBuyQueueEnabled &&
            this.HasSupply)
        {
            // A built, powered and supplied laser reducer protects itself; otherwise the first
            // qualifying ally in range is taken.
            this.ProtectingLaserReducer = this;
        }
        else if (this.CurrentRollup != null)
        {
            this.ProtectingLaserReducer = null;
            var allied = this.CurrentRollup.AlliedLaserReducers;

            work += allied.Count;

            for (var i = 0; i < allied.Count; i++)
            {
                var other = allied[i];
                if (other.Health <= 0 ||
                    other.ToBeRemoved ||
                    other.IsSelfBuilding ||
                    !other.IsBuyQueueEnabled ||
                    !other.HasSupply)
                {
                    continue;
                }

                if (Mat.ApproxDistanceBetweenPointsFast(other.LocationCenter, this.LocationCenter,
                    other.UnitData.CounterShooterRadius) > other.UnitData.CounterShooterRadius)
                {
                    continue;
                }

                this.ProtectingLaserReducer = other;
                break;
            }
        }
        #endregion

        #region Counter-All/Anti-area
        // Check for Counter-All
        if (this.UnitData.AttractsAllIncomingShots &&
            !this.IsSelfBuilding &&
            this.IsBuyQueueEnabled &&
            this.HasSupply)
        {
            // A unit that attracts all incoming shots, and is built, powered and supplied,
            // protects itself; otherwise the first qualifying ally in range is taken.
            this.ProtectingCounterAll = this;
        }
        else if (this.CurrentRollup != null)
        {
            this.ProtectingCounterAll = null;
            var allied = this.CurrentRollup.AlliedCounterAll;

            work += allied.Count;

            for (var i = 0; i < allied.Count; i++)
            {
                var other = allied[i];
                if (other.Health <= 0 ||
                    other.ToBeRemoved ||
                    other.IsSelfBuilding ||
                    !other.IsBuyQueueEnabled ||
                    !other.HasSupply)
                {
                    continue;
                }

                if (Mat.ApproxDistanceBetweenPointsFast(other.LocationCenter, this.LocationCenter,
                    other.UnitData.CounterShooterRadius) > other.UnitData.CounterShooterRadius)
                {
                    continue;
                }

                this.ProtectingCounterAll = other;
                break;
            }
        }
        #endregion

        #region Decoy Missiles
        // Check for Decoy missile
        if (this.UnitData.AttractsAllIncomingShots &&
            !this.IsSelfBuilding &&
            this.IsBuyQueueEnabled &&
            this.HasSupply)
        {
            // The self test uses AttractsAllIncomingShots, the same flag as the Counter-All block,
            // so such a unit becomes its own protector in both blocks.
            this.ProtectingDecoyMissile = this;
        }
        else if (this.CurrentRollup != null)
        {
            this.ProtectingDecoyMissile = null;
            // Allies are read from AlliedDecoyMissiles and filtered the same way as the other
            // counter lists.
            var allied = this.CurrentRollup.AlliedDecoyMissiles;

            work += allied.Count;

            for (var i = 0; i < allied.Count; i++)
            {
                var other = allied[i];
                if (other.Health <= 0 ||
                    other.ToBeRemoved ||
                    other.IsSelfBuilding ||
                    !other.IsBuyQueueEnabled ||
                    !other.HasSupply)
                {
                    continue;
                }

                if (Mat.ApproxDistanceBetweenPointsFast(other.LocationCenter, this.LocationCenter,
                    other.UnitData.CounterShooterRadius) > other.UnitData.CounterShooterRadius)
                {
                    continue;
                }

                this.ProtectingDecoyMissile = other;
                break;
            }
        }
        #endregion

        // The total includes the base 1, any teardown counts, the spacing work and every protector
        // list scanned.
        return work;
    }
    #endregion

    #endregion
}
