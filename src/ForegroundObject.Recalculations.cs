/*
 * Recalculates a ship's derived state each time it is called: cloaking, speed and acceleration,
 * build-queue flags, force fields, armor and munitions boosts, supply, booster and protector
 * links, incoming shot damage, and type-specific spawning or self-destruct behavior. With
 * RecalculateFull false only the quick steps run (fold-outs are skipped, the build queue may be
 * enabled, assistability, speed and the auto-create-inside counter); the rest waits for a full
 * pass. Several flags set late in a full pass, such as PlayerHasNegativeEnergy, IsCamouflaged and
 * HasSupply, are read by earlier steps, so those steps see the value left by the previous pass.
 * Game commands that create or transform units are only requested when this instance is the game
 * host.
 */
using System;
using System.Collections.Generic;

public partial class ForegroundObject {
    /// <summary>
    /// Recalculates various aspects of the ship, such as speed, after reloading a data object or in between moves.
    /// </summary>
    public void DoRecalculations(bool RecalculateFull, bool AllowAddingUnitsToFgPlayerUnits) {

        // Nothing here works without an owning player, so an ownerless object keeps all of its
        // previous derived values.
        if (this.Player == null) {
            return;
        }

        if (RecalculateFull) {

            // cloaking
            CloakingLevel OriginalCloakingLevel = this.CloakingLevel;
            // Cloaking is rebuilt from None each full pass, and the branches below are tried in
            // priority order: timer-based invisibility, camouflage, an allied planetary cloaker in
            // the rollup, then the unit's own cloak. A paralysed or self-building unit stays
            // uncloaked whatever else applies.
            this.CloakingLevel = CloakingLevel.None;
            if (this.ParalysisSeconds == 0 && !IsSelfBuilding) {
                // When a unit has an invisibility timer, that timer alone decides: it stays fully
                // cloaked only while InvisibilityCloakFailCount is below the timer, and no later
                // branch is tried even once the timer runs out.
                if (UnitData.InvisibilityCloakTimer > 0) {
                    // time-based invisibility
                    if (InvisibilityCloakFailCount < UnitData.InvisibilityCloakTimer) {
                        this.CloakingLevel = CloakingLevel.Full;
                    }
                } else if (IsCamouflaged) {
                    // IsCamouflaged is set further down in this same method, so this reads the
                    // value from the previous full pass.
                    this.CloakingLevel = CloakingLevel.Full;
                } else if (CurrentRollup != null && CurrentRollup.AlliedPlanetaryCloakers.Count > 0) {
                    // A planetary cloaker hides allies in its rollup but never itself, so it stays
                    // at None here and no later branch is tried for it.
                    if (Type != ForegroundObjectType.PlanetaryCloaker) {
                        this.CloakingLevel = CloakingLevel.Full;
                    }
                } else if ((UnitData.HasCloaking || this.CloakingBoostedCount != 0) &&
                    this.CloakingRechargeSeconds <= 0 && this.EngineHealthRemaining > 0 && !PlayerHasNegativeEnergy) {

                    // A positive CloakingPartialSeconds only gives a partial cloak. The
                    // cloaking-booster loop further down resets that value to 0 for units in a
                    // booster's range, which upgrades them to a full cloak on the next pass.
                    if (CloakingPartialSeconds > 0) {
                        this.CloakingLevel = CloakingLevel.Partial;
                    } else {
                        this.CloakingLevel = CloakingLevel.Full;
                    }
                }
            }

            // Any change of cloak level, in either direction, flags the unit so its AI targeting
            // is re-evaluated.
            if (OriginalCloakingLevel != this.CloakingLevel) {
                IsAIRefreshNeeded = true;
            }

            if (this.AIBehaviorType == AIBehaviorType.PlantaryRoamer) {
                // A roaming unit keeps its special behavior only while its planet has a command
                // station held by its own team; losing the planet, the station or the team match
                // drops it back to Normal.
                if (CurrentPlanet == null || CurrentPlanet.OrbitalCommandStation == null || !Player.AreSameTeam(CurrentPlanet.OrbitalCommandStation.PlayerNumber, PlayerNumber)) {
                    this.AIBehaviorType = AIBehaviorType.Normal;
                }
            }

            if (GuardingObjects != null) {
                // Only the first two living Guardians in GuardingObjects, in list order, survive.
                // Each further living Guardian is set to zero health, so a list holding four live
                // Guardians loses the third and fourth.
                int GuardianCount = 0;
                foreach (ForegroundObject GuardedByObject in GuardingObjects) {
                    if (GuardedByObject.UnitData.ShipType == ShipType.Guardian && GuardedByObject.Health > 0) {
                        GuardianCount++;
                        if (GuardianCount > 2) {
                            GuardedByObject.SetHealth(0, false, false);
                        }
                    }
                }
            }

        }

        // Invincible units never take this despawn path, and it only runs on a full pass.
        if (UnitData.IsInvincible == false && RecalculateFull == true) {

            // if cap/supply enabled remains/gate after planet captured, despawn it
            switch (UnitData.ShipType) {
                case ShipType.Gate:
                case ShipType.Remains:

                    // An AI-owned gate or remains is exploded and removed once the planet's
                    // controlling player is not on its team.
                    if (this.Player != null && this.Player.Type == PlayerType.AI && CurrentPlanet != null && Player.AreSameTeam(CurrentPlanet.ControllingPlayer, PlayerNumber) == false) {
                        Explode();
                        SetToBeRemoved(true, false);
                    }

                    break;
            }

        }

        // Units marked to skip all processing stop here, after the cloaking, guardian and despawn
        // steps above have already run for them on a full pass.
        if (UnitData.IsAllProcessingSkipped == true) {
            return;
        }

        // Fold outs for capped units
        if (UnitData.FoldsOutIntoOneOfThesePerExtraPlayerOnceCaptured != ForegroundObjectType.None && this.Player != null
            && this.Player.Type != PlayerType.AI && RecalculateFull && gameSecondLastCheckedFoldouts + 10 <= Game.Instance.GameSecond) {
            // Fold-outs are checked at most once every 10 game seconds per unit. For example,
            // after a check at second 100 the next one can happen at second 110 or later.
            EnsureOneFoldoutPerHumanPlayerForCapturable();
            gameSecondLastCheckedFoldouts = Game.Instance.GameSecond;
        }

        // enable build queue if applies
        if (ActionStatus == ActionStatus.Normal && IsBuyQueueEnabled == false && UnitData.CanPauseProduction == false && IsSelfBuilding == false) {
            // A unit that cannot pause production turns its queue on once it is in Normal status
            // and built, but only if it has no build queue or no buy categories. Units that do
            // have a queue and categories are left untouched here.
            if (UnitData.HasBuildQueue == false || UnitData.BuyCategories.Length == 0) {
                IsBuyQueueEnabled = true;
            }
        }

        // evaluate whether build queue is assistable
        if (this.Player != null && this.Player.GalaxySettings.PauseAllConstructors) {
            // The galaxy-wide constructor pause wins over everything else and makes every queue
            // non-assistable.
            HasAssistableBuildQueue = false;
        } else if (UnitData.BuyCategories.Length > 0 && UnitData.HasBuildQueue == true) {
            HasAssistableBuildQueue = IsBuyQueueEnabled;
            if (HasAssistableBuildQueue == true) {

                ForegroundUnitType buildType;
                // An empty or missing queue, or a player in negative energy, means nothing can be
                // assisted. PlayerHasNegativeEnergy is refreshed later in a full pass, so this
                // uses the previous value.
                if (BuyQueue == null || BuyQueue.Count == 0 || PlayerHasNegativeEnergy == true) {
                    HasAssistableBuildQueue = false;
                } else {
                    // The queue starts as not assistable, and items are scanned in order until one
                    // decides the result. An affordable item whose energy use exceeds the player's
                    // net energy stops the scan as not assistable. A module with a free attachment
                    // point, or a ship type with cap room left, stops it as assistable. If no item
                    // decides, the result stays false.
                    HasAssistableBuildQueue = false;
                    bool checkEnergy = true;
                    foreach (BuyQueueItem bqi in BuyQueue) {
                        buildType = this.Player.UnitTypes[bqi.TypeToBuild];
                        if (checkEnergy && StoredBuildMetal >= buildType.MetalCost && StoredBuildCrystal >= buildType.CrystalCost && buildType.EnergyUse > this.Player.NetEnergy) {
                            HasAssistableBuildQueue = false;
                            break;
                        }

                        if (buildType.ShipType == ShipType.ShipModule) {
                            if (ShipModuleFunctions.GetNumberOfAttachmentPointsAvailableForModuleType(this, bqi.TypeToBuild, true) > 0) {
                                HasAssistableBuildQueue = true;
                                break;
                            }
                        } else if (buildType.ShipCapRemaining > 0) {
                            HasAssistableBuildQueue = true;
                            break;
                        }
                    }
                }

            }
        }

        // evaluate whether speed boost is applicable
        if (UnitData.MoveSpeed > 0) {
            // A paralysed unit cannot move at all, and none of the boosts or caps below are
            // applied to it.
            if (ParalysisSeconds > 0) {
                this.EffectiveMoveSpeed = 0;
            } else {
                int AvailableMoveSpeed = 0;
                // Any engine damage switches to the separately kept damagedMoveSpeed rather than
                // scaling MoveSpeed here.
                if (engineDamage == 0) {
                    AvailableMoveSpeed = MoveSpeed;
                } else {
                    AvailableMoveSpeed = damagedMoveSpeed;
                }

                // An override only ever slows the unit down. An override of 0, or one above the
                // available speed, is ignored.
                if (OverridingSpeed > 0 && OverridingSpeed < AvailableMoveSpeed)
                    AvailableMoveSpeed = OverridingSpeed;

                // With gravity drills on the planet or enemy teleport preventers in the rollup, a
                // teleporting unit is forced to LastSpeedCap even when the cap is above its normal
                // speed. For other units the cap only applies when it is lower.
                if (LastSpeedCap > 0) {
                    // the speed cap applies if it is lower, or if gravity drills or teleport preventers stop a teleporting unit
                    if (LastSpeedCap < AvailableMoveSpeed || ((CurrentPlanet != null && CurrentPlanet.FgGravityDrills.Count > 0) || (CurrentRollup != null && CurrentRollup.EnemyTeleportPreventers.Count > 0)) && UnitData.UsesTeleportation) {
                        EffectiveMoveSpeed = LastSpeedCap;
                    } else {
                        EffectiveMoveSpeed = AvailableMoveSpeed;
                    }
                } else {
                    EffectiveMoveSpeed = AvailableMoveSpeed;
                }

                // speed changes effected by rollups from other foreground units
                if (UnitData.ImmuneToSpeedBoosting == false && (UnitData.UsesTeleportation == false || CurrentPlanet == null ||
                    CurrentPlanet.FgGravityDrills.Count != 0 || CurrentRollup == null || CurrentRollup.EnemyTeleportPreventers.Count != 0 || !Game.Instance.Options.HasTeleporting)) {
                    // Minor-faction units skip every boost and the 150 ceiling below.
                    if (this.ActionStatus != ActionStatus.MinorFaction) {
                        if (EffectiveMoveSpeed > 0) {
                            // AI personalities set speed floors. A SpeedRacer unit moves at least
                            // 100 everywhere, and a TagTeamer unit moves at least 40 on planets
                            // its team controls. For example, a TagTeamer at 25 on its own planet
                            // becomes 40 but stays 25 elsewhere.
                            if (Player != null && Player.Type == PlayerType.AI) {
                                switch (Player.AIType) {
                                    case AIType.SpeedRacer:
                                        if (EffectiveMoveSpeed < 100) {
                                            EffectiveMoveSpeed = 100;
                                        }
                                        break;
                                    case AIType.TagTeamer:
                                        if (CurrentPlanet != null) {
                                            if (EffectiveMoveSpeed < 40 && Player.AreSameTeam(CurrentPlanet.ControllingPlayer, PlayerNumber)) {
                                                EffectiveMoveSpeed = 40;
                                            }
                                        }
                                        break;
                                }
                            }

                            if (CurrentRollup != null) {
                                if (CurrentRollup.AlliedSpeedBoostCount > 0) {
                                    // On enemy planets boosting is limited to twice the base
                                    // MoveSpeed. With base 30 and current 50, a boost count of 20
                                    // gives 70, which is clamped to 60. A unit already above 60
                                    // gets no boost there at all, and on friendly planets there is
                                    // no limit.
                                    bool EnemyPlanet = CurrentPlanet != null && !Player.AreSameTeam(this.Player.Number, CurrentPlanet.ControllingPlayer) && this.ActionStatus != ActionStatus.MinorFaction;
                                    // in a speed zone, allow only 2x speed change on enemy planets
                                    if ((EnemyPlanet == false || EffectiveMoveSpeed <= (UnitData.MoveSpeed << 1))) {
                                        EffectiveMoveSpeed = EffectiveMoveSpeed + CurrentRollup.AlliedSpeedBoostCount;
                                        if (EnemyPlanet == true && EffectiveMoveSpeed > (UnitData.MoveSpeed << 1)) {
                                            EffectiveMoveSpeed = (UnitData.MoveSpeed << 1);
                                        }
                                    }
                                }
                                // Any enemy speed halver in the rollup halves the speed once,
                                // however many there are, so 70 becomes 35. A speed of 1 is left
                                // alone so the unit never stops completely.
                                if (CurrentRollup.EnemySpeedHalvers.Count > 0) {
                                    if (EffectiveMoveSpeed > 1) {
                                        EffectiveMoveSpeed = EffectiveMoveSpeed >> 1; // quick divide by 2
                                    }
                                }
                            }
                        }

                        // The 150 ceiling applies after all AI floors, boosts and halving, so a
                        // SpeedRacer floor of 100 plus a large boost still ends at 150.
                        if (this.EffectiveMoveSpeed > 150) {
                            this.EffectiveMoveSpeed = 150;
                        }
                    }
                }

                // make sure our logic unit move speed remains as passed to it by its controller
                if (CoordinatingShip != null && EffectiveMoveSpeed != CoordinatingShip.EffectiveMoveSpeed + 10) {
                    // A unit tied to a coordinating ship ignores every earlier adjustment,
                    // including the 150 ceiling. It is set to the coordinator's speed plus 10 when
                    // USE_TESTING_VALUES_FOR_HYBRIDS is true, or plus 5 otherwise.
                    EffectiveMoveSpeed = CoordinatingShip.EffectiveMoveSpeed + (SpecialAISubroutineLogic.USE_TESTING_VALUES_FOR_HYBRIDS == true ? 10 : 5);
                }
            }

            // far away human ship move speed cap to prevent locks
            if (this.Player != null && this.Player.Type == PlayerType.Player && this.ActionStatus == ActionStatus.Normal) {
                // The distance from the map origin is measured with Mat.VeryBasicWrongRange, and
                // human units in Normal status are slowed in steps the farther out they are. Above
                // 80000 the speed becomes at most 16, above 100000 at most 8, and above 160000 at
                // most 1. Because this runs last, it also limits coordinated units.
                int veryBasicWrongRange = Mat.VeryBasicWrongRange(this.LocationCenter, Mat.ZeroPoint);
                if (veryBasicWrongRange > 160000 && EffectiveMoveSpeed > 1) {
                    EffectiveMoveSpeed = 1;
                } else if (veryBasicWrongRange > 100000 && EffectiveMoveSpeed > 8) {
                    EffectiveMoveSpeed = 8;
                } else if (veryBasicWrongRange > 80000 && EffectiveMoveSpeed > 16) {
                    EffectiveMoveSpeed = 16;
                }
            }

            // set acceleration value
            if (EffectiveMoveSpeed >= 40) {
                // Acceleration follows the final speed in three bands: 40 or more gives 3, 18 to
                // 39 gives 2, and anything slower gives 1. For example, a speed of 35 gets
                // acceleration 2.
                EffectiveAcceleration = 3;
            } else if (EffectiveMoveSpeed >= 18) {
                EffectiveAcceleration = 2;
            } else {
                EffectiveAcceleration = 1; // low acceleration
            }
        }

        // This unit creates another unit inside it
        if (UnitData.AutoCreatesInside != ForegroundObjectType.None && LastRebuildGameSecond < Game.Instance.GameSecond && IsBuyQueueEnabled == true) {
            // Points accrue at most once per game second, and only while the queue is enabled, up
            // to AutoCreateAtBuildPointCount. This method never resets them, so while they stay at
            // the threshold the host requests the command again each new game second.
            LastRebuildGameSecond = Game.Instance.GameSecond;
            if (this.InternalBuildPoints < UnitData.AutoCreateAtBuildPointCount) {
                this.InternalBuildPoints++;
            }

            // Only the host turns a full counter into a command. Other instances only advance the
            // counter.
            if (Game.Instance.IsGameHost && this.InternalBuildPoints >= UnitData.AutoCreateAtBuildPointCount) {
                GameCommand gc = GameCommand.Create(GameCommandType.AutoCreateUnitInside);
                gc.Fill(-1, this.FGObjectNumber);
                Game.Instance.RequestGameCommand(gc);
            }
        }

        if (RecalculateFull) {
            // force field available status

            bool IsExoShield = this.UnitData.ExoShieldTypes.Count > 0;
            // Force fields and exo shields share one on/off rule. The field is off when the unit
            // has no planet, is still self-building, has negative energy, has its queue disabled,
            // is fully cloaked or lacks supply. An enemy armor inhibitor in the rollup also turns
            // it off.
            if (UnitData.CreatesForceField || IsExoShield) {

                bool IsForceFieldOn = true;
                // HasSupply and PlayerHasNegativeEnergy are updated later in this pass, so this
                // reads their values from the previous full pass.
                if (CurrentPlanet == null || this.IsSelfBuilding || PlayerHasNegativeEnergy || IsBuyQueueEnabled == false || this.CloakingLevel == CloakingLevel.Full || !HasSupply) {
                    IsForceFieldOn = false;
                }

                if (IsForceFieldOn && CurrentRollup != null && CurrentRollup.EnemyPlanetArmorInhibitors.Count > 0) {
                    IsForceFieldOn = false;
                }

                // Despawn exoshields that lose their owner
                if (IsExoShield && GuardingObject == null) {
                    // An exo shield exists only for its owner. Once GuardingObject is gone, the
                    // shield is set to zero health and marked for removal.
                    this.SetHealth(0, false, false);
                    SetToBeRemoved(true, false);
                }
                // Work is done only on a change. Turning the field on re-applies the unit's
                // current position, and any change flags this unit, and an exo shield's owner, for
                // an AI refresh.
                if (IsForceFieldOn != this.IsForceFieldOn) {
                    this.IsForceFieldOn = IsForceFieldOn;

                    if (IsForceFieldOn == true) {
                        SetPosition(locationCenter.X, locationCenter.Y);
                    }
                    IsAIRefreshNeeded = true;
                    if (IsExoShield && GuardingObject != null)
                        GuardingObject.IsAIRefreshNeeded = true;
                }
            }

            // Evaluate force field range
            switch (UnitData.ShipType) {
                case ShipType.Command_Station:
                    // Command stations always keep their field on at the LoneUnitRadius size. This
                    // runs after the general evaluation above, so it overrides any off result for
                    // them.
                    this.IsForceFieldOn = true;
                    this.CurrentForceFieldRadius = UnitData.LoneUnitRadius;
                    break;
            }

            // evaluate armor boost status
            int EffectiveBoostCount = this.InternalArmorBoostedCount + this.InternalArmorBoostedCount;
            if (this.ActionStatus == ActionStatus.MinorFaction) {
                // no boost
                EffectiveBoostCount = 0;
            } else if (CurrentRollup != null) {
                if (CurrentRollup.EnemyPlanetArmorInhibitors.Count > 0) {
                    EffectiveBoostCount = -2;
                } else if (CurrentRollup.AlliedPlanetArmorBoosters.Count > 0) {
                    EffectiveBoostCount += CurrentRollup.AlliedPlanetArmorBoosters.Count + CurrentRollup.AlliedPlanetArmorBoosters.Count;
                }
            }
            if (EffectiveBoostCount > 2) {
                // do not allow triple armor boost
                EffectiveBoostCount = 2;
            }
            if (EffectiveArmorBoostedCount != EffectiveBoostCount) {
                EffectiveArmorBoostedCount = EffectiveBoostCount;
                IsAIRefreshNeeded = true;
            }

            // evaluate munitions boost status
            FInt EffectiveBoostAmount = this.InternalMunitionsBoostedAmount;
            // Each allied inter-planet munitions source adds 1 to the personal amount, and the sum
            // is clamped to the unit's MaximumPersonalMunitionsBoost. A change flags the unit for
            // an AI refresh.
            if (CurrentRollup != null && CurrentRollup.AlliedInterPlanetMunitions.Count > 0) {
                EffectiveBoostAmount += CurrentRollup.AlliedInterPlanetMunitions.Count;
            }
            if (EffectiveBoostAmount > UnitData.MaximumPersonalMunitionsBoost) {
                // do not allow stacked munitions boost beyond the personal max
                EffectiveBoostAmount = UnitData.MaximumPersonalMunitionsBoost;
            }
            if (this.EffectiveMunitionsBoostedAmount != EffectiveBoostAmount) {
                this.EffectiveMunitionsBoostedAmount = EffectiveBoostAmount;
                IsAIRefreshNeeded = true;
            }

            // determine of const ship can take action
            if (Player != null && Player.Type != PlayerType.AI && Player.HasHadResourceEvent && ActionStatus == ActionStatus.Normal) {
                // Negative energy is only re-evaluated for non-AI units in Normal status after
                // their player has had a resource event; in every other case the flag keeps its
                // old value. Net energy has to fall below -30000 to count, and units marked as
                // unaffected are never flagged.
                if (this.Player.NetEnergy < -30000) {
                    if (UnitData == null || UnitData.IsUnaffectedByNegativeEnergy == false) {
                        PlayerHasNegativeEnergy = true;
                    } else {
                        PlayerHasNegativeEnergy = false;
                    }
                } else {
                    PlayerHasNegativeEnergy = false;
                }
            }

            // Camouflage is active only while stationary and recharged.
            if (UnitData.UsesCamouflageWhenNotMoving || Player.AIType == AIType.Camouflager) {
                // Camouflage needs the unit to be standing still, recharged, non-teleporting and
                // able to move. The cloaking step reads this value on the next full pass.
                IsCamouflaged = !this.IsMoving && this.RechargeSeconds <= 0 && EffectiveMoveSpeed > 0 && !UnitData.UsesTeleportation;
                if (CamouflageImage == null)
                {
                    // Each unit gets a fixed image picked from its object number modulo 38, with 0
                    // and any negative result raised to 1. Object 41 uses image 3, and object 76
                    // uses image 1.
                    int ImageNumber = FGObjectNumber % 38;
                    if (ImageNumber < 1)
                        ImageNumber = 1;
                    CamouflageImage = Game.Instance.GetGameImage("Junk/" + ImageNumber);
                }
            }

            // Evaluate if planet has supply for a unit
            if (CurrentRollup != null) {
                // Supply is only recomputed while the unit is in a rollup, otherwise the old value
                // stays. Non-Normal units always count as supplied, and units that need supply
                // only to operate ignore the requirement while self-building. Requiring an AI warp
                // gate nearby overrides all of this with false when the gate is absent.
                if (ActionStatus != ActionStatus.Normal) {
                    this.HasSupply = true;
                } else if (UnitData.RequiresSupply == true) {
                    this.HasSupply = CurrentRollup.PlanetHasSupply;
                } else if (UnitData.RequiresSupplyToOperate && IsSelfBuilding == false) {
                    this.HasSupply = CurrentRollup.PlanetHasSupply;
                } else {
                    this.HasSupply = true;
                }

                if (UnitData.RequiresProximityOfAIWarpGate && !CurrentRollup.PlanetHasProximityToAIWarpGate) {
                    HasSupply = false;
                }
            }

            // munitions boosters outside
            if (MunitionsBoostObjects != null && MunitionsBoostObjects.Count > 0) {
                // Linked munitions targets are dropped once they are dead, marked for removal, on
                // another planet or out of range; a range of 100000 or more skips the distance
                // test. A dropped target's personal boost is reset to zero, and the index steps
                // back so the element shifted into this slot is not skipped.
                for (int tempXFor = 0; tempXFor < MunitionsBoostObjects.Count; tempXFor++) {
                    ForegroundObject mobFG;
                    mobFG = MunitionsBoostObjects[tempXFor];
                    if (mobFG.Health <= 0 || mobFG.ToBeRemoved == true || mobFG.CurrentPlanet != this.CurrentPlanet || (UnitData.MunitionsBoostRange < 100000 && Mat.ApproxDistanceBetweenPointsFast(LocationCenter, mobFG.LocationCenter, UnitData.MunitionsBoostRange) > UnitData.MunitionsBoostRange)) {
                        // remove from the list
                        MunitionsBoostObjects.RemoveAt(tempXFor);
                        mobFG.InternalMunitionsBoostedAmount = Mat.Zero;
                        tempXFor--;
                        continue;
                    }
                }
            }

            // armor boosters outside
            if (ArmorBoostObjects != null && ArmorBoostObjects.Count > 0) {
                for (int tempXFor2 = 0; tempXFor2 < ArmorBoostObjects.Count; tempXFor2++) {
                    ForegroundObject mobFG2;
                    mobFG2 = ArmorBoostObjects[tempXFor2];
                    // Armor targets are dropped under the same dead, removed, other-planet or
                    // out-of-range rules using ShieldBoostRange, with no unlimited-range
                    // exception. Each drop lowers the target's boost count by one and flags its AI
                    // for refresh.
                    if (mobFG2.Health <= 0 || mobFG2.ToBeRemoved == true || mobFG2.CurrentPlanet != this.CurrentPlanet || Mat.ApproxDistanceBetweenPointsFast(LocationCenter, mobFG2.LocationCenter, UnitData.ShieldBoostRange) > UnitData.ShieldBoostRange) {
                        // remove from the list
                        ArmorBoostObjects.RemoveAt(tempXFor2);
                        mobFG2.InternalArmorBoostedCount--;
                        mobFG2.IsAIRefreshNeeded = true;
                        tempXFor2--;
                        continue;
                    }
                }
            }

            // Cloaking boosters outside
            if (CloakingBoostObjects != null && CloakingBoostObjects.Count > 0) {
                for (int tempXFor3 = 0; tempXFor3 < CloakingBoostObjects.Count; tempXFor3++) {
                    ForegroundObject mobFG3;
                    mobFG3 = CloakingBoostObjects[tempXFor3];
                    // Cloaking targets that leave range lose one from their boost count. Those
                    // still in range have their partial-cloak time cleared, which makes their
                    // cloak full on their next full pass.
                    if (mobFG3.Health <= 0 || mobFG3.ToBeRemoved == true || mobFG3.CurrentPlanet != this.CurrentPlanet || Mat.ApproxDistanceBetweenPointsFast(LocationCenter, mobFG3.LocationCenter, UnitData.CloakingBoostRange) > UnitData.CloakingBoostRange) {
                        // remove from the list
                        CloakingBoostObjects.RemoveAt(tempXFor3);
                        mobFG3.CloakingBoostedCount--;
                        tempXFor3--;
                        continue;
                    } else {
                        // in range of a cloaking booster
                        mobFG3.CloakingPartialSeconds = 0;
                    }
                }
            }

            // Incoming damage is re-summed at most once per game second, starting from zero each
            // time.
            if (LastTotalIncomingShotDamageSetGameSecond < Game.Instance.GameSecond) {
                // sum up incoming shot damage
                LastTotalIncomingShotDamageSetGameSecond = Game.Instance.GameSecond;
                SniperIncomingShotDamage = 0;
                NonSniperIncomingShotDamage = 0;
                IncomingEngineDamage = 0;

                if (TargetedByShots != null) {
                    OtherObject TargettingShot;
                    for (int shotXFor = 0; shotXFor < TargetedByShots.Count; shotXFor++) {
                        TargettingShot = TargetedByShots[shotXFor];

                        // A shot stops counting once it is on another planet, marked for removal,
                        // no longer aimed at this unit (directly or via its blocking force field),
                        // or has LastShotObjectToKillSetGameSecond below 3. Such a shot has its
                        // target cleared, is marked for removal and is taken off the list.
                        if (TargettingShot.CurrentPlanet != this.CurrentPlanet || TargettingShot.ToBeRemoved == true || (TargettingShot.FGObjectToKill != this && TargettingShot.ShotBlockedForceField != this) || TargettingShot.LastShotObjectToKillSetGameSecond < 3) {
                            TargettingShot.SetShotObjectToKill(null, null, false, 0, 0);
                            TargettingShot.ToBeRemoved = true;
                            if (TargetedByShots.Contains(TargettingShot)) TargetedByShots.Remove(TargettingShot);

                            shotXFor--;
                            continue;
                        }

                        // Shots with an attack range above 10000000 are tallied as sniper damage
                        // and all others as non-sniper damage. Engine damage is summed for both
                        // kinds.
                        if (TargettingShot.ShotAttackRange > 10000000) {
                            this.SniperIncomingShotDamage += TargettingShot.ShotDamage;
                        } else {
                            this.NonSniperIncomingShotDamage += TargettingShot.ShotDamage;
                        }
                        this.IncomingEngineDamage += TargettingShot.ShotEngineDamage;
                    }
                }

                RecalculateHealthAfter(); // recalculate the rest in this case
            }

            if (ProtectingStrongForceField != null) {
                // free the ship to move again
                if (ProtectingStrongForceField.Health <= 0 || ProtectingStrongForceField.ToBeRemoved == true || ProtectingStrongForceField.CurrentPlanet != this.CurrentPlanet || Mat.BasicRangeCheck(this.LocationCenter, ProtectingStrongForceField.LocationCenter, ProtectingStrongForceField.CurrentForceFieldRadius) == false) {
                    if (this.ProtectingForceField == ProtectingStrongForceField) {
                        this.ProtectingForceField = null;
                    }

                    this.ProtectingStrongForceField = null;
                    if (UnitData.RetryProtectionsImmediatelyAfterLosingForcefieldProtections) {
                        NeedsToRetryProtectionsRegardlessOfPerformanceImpact = true;
                    }
                }
            }
            // The regular protector is only checked when it differs from the strong one, since the
            // strong-field check above already handled the shared case.
            if (ProtectingForceField != null && ProtectingForceField != ProtectingStrongForceField) {
                // free the ship to move again
                if (ProtectingForceField.Health <= 0 || ProtectingForceField.ToBeRemoved == true || ProtectingForceField.CurrentPlanet != this.CurrentPlanet || Mat.BasicRangeCheck(this.LocationCenter, ProtectingForceField.LocationCenter, ProtectingForceField.CurrentForceFieldRadius) == false) {
                    this.ProtectingForceField = null;
                    if (UnitData.RetryProtectionsImmediatelyAfterLosingForcefieldProtections) {
                        NeedsToRetryProtectionsRegardlessOfPerformanceImpact = true;
                    }
                }
            }
            if (ProtectingExoShield != null) {
                // free the ship to move again
                if (ProtectingExoShield.Health <= 0 || ProtectingExoShield.ToBeRemoved == true) {
                    if (this.ProtectingForceField == ProtectingExoShield) {
                        this.ProtectingForceField = null;
                    }

                    this.ProtectingExoShield = null;
                } else {
                    this.ProtectingForceField = ProtectingExoShield;
                }
            }
            if (ProtectingCounterMissile != null) {
                // free the ship to target missiles again
                if (ProtectingCounterMissile.Health <= 0 || ProtectingCounterMissile.ToBeRemoved == true || ProtectingCounterMissile.CurrentPlanet != this.CurrentPlanet || Mat.BasicRangeCheck(this.LocationCenter, ProtectingCounterMissile.LocationCenter, ProtectingCounterMissile.UnitData.CounterShooterRadius) == false) {
                    this.ProtectingCounterMissile = null;
                }
            }
            if (ProtectingCounterDarkMatter != null) {
                // free the ship to target dark matter again
                if (ProtectingCounterDarkMatter.Health <= 0 || ProtectingCounterDarkMatter.ToBeRemoved == true || ProtectingCounterDarkMatter.CurrentPlanet != this.CurrentPlanet || Mat.BasicRangeCheck(this.LocationCenter, ProtectingCounterDarkMatter.LocationCenter, ProtectingCounterDarkMatter.UnitData.CounterShooterRadius) == false) {
                    this.ProtectingCounterDarkMatter = null;
                }
            }
            if (ProtectingCounterSniper != null) {
                // free the ship to target sniper shots again
                if (ProtectingCounterSniper.Health <= 0 || ProtectingCounterSniper.ToBeRemoved == true || ProtectingCounterSniper.CurrentPlanet != this.CurrentPlanet || Mat.BasicRangeCheck(this.LocationCenter, ProtectingCounterSniper.LocationCenter, ProtectingCounterSniper.UnitData.CounterShooterRadius) == false) {
                    this.ProtectingCounterSniper = null;
                }
            }
            if (ProtectingLaserReducer != null) {
                // release the laser reducer protection
                if (ProtectingLaserReducer.Health <= 0 || ProtectingLaserReducer.ToBeRemoved == true || ProtectingLaserReducer.CurrentPlanet != this.CurrentPlanet || Mat.BasicRangeCheck(this.LocationCenter, ProtectingLaserReducer.LocationCenter, ProtectingLaserReducer.UnitData.CounterShooterRadius) == false) {
                    this.ProtectingLaserReducer = null;
                }
            }
            if (ProtectingCounterAll != null) {
                // release the counter-all protection
                if (ProtectingCounterAll.Health <= 0 || ProtectingCounterAll.ToBeRemoved == true || ProtectingCounterAll.CurrentPlanet != this.CurrentPlanet || Mat.BasicRangeCheck(this.LocationCenter, ProtectingCounterAll.LocationCenter, ProtectingCounterAll.UnitData.CounterShooterRadius) == false) {
                    this.ProtectingCounterAll = null;
                }
            }
            if (ProtectingDecoyMissile != null) {
                // free the ship to stop charging at its decoy enemy
                if (ProtectingDecoyMissile.Health <= 0 || ProtectingDecoyMissile.ToBeRemoved == true || ProtectingDecoyMissile.CurrentPlanet != this.CurrentPlanet || Mat.BasicRangeCheck(this.LocationCenter, ProtectingDecoyMissile.LocationCenter, ProtectingDecoyMissile.UnitData.CounterShooterRadius) == false) {
                    this.ProtectingDecoyMissile = null;
                }
            }

            // Self destruct after the configured time
            if (UnitData.NuclearExplosionAfterSeconds > 0 && Game.Instance.GameSecond - ExistedSinceGameSecond > UnitData.NuclearExplosionAfterSeconds) {
                // Once a unit has existed longer than NuclearExplosionAfterSeconds, it destroys
                // its current planet and sets its own health to zero.
                CurrentPlanet.DestroyPlanet(true, true, true, false, true);
                this.SetHealth(0, false, false);
            }

            // Earn scouting bonus
            if (CurrentPlanet != null && this.Player.Type != PlayerType.AI && this.ActionStatus == ActionStatus.Normal) {
                if (UnitData.IsScout) {
                    // The intel sound plays only the first time a non-AI scout reaches a planet,
                    // while LastScoutedGameSecond is still negative. Each later full pass just
                    // refreshes the timestamp.
                    if (CurrentPlanet.LastScoutedGameSecond < 0) {
                        Game.Instance.PlaySound("NewPlanetIntel", SoundType.Interface);
                    }
                    CurrentPlanet.LastScoutedGameSecond = Game.Instance.GameSecond;
                    if (CurrentPlanet.HasEverBeenSeen == false) {
                        CurrentPlanet.HasEverBeenSeen = true;
                    }
                }
            }

            // Units that transform at full health
            if (UnitData.BecomesAtFullHealth != ForegroundObjectType.None && this.Health >= UnitData.MaxHealth && this.Player != null) {
                bool PreventMetamorphosis = false;
                // For human players, metamorphosis waits while the target type's positive energy
                // use exceeds net energy. AI units only transform if the unit assists construction
                // automatically, and other player types are never blocked.
                if (this.Player.Type == PlayerType.Player) {

                    ForegroundUnitType MetaUnit = this.Player.UnitTypes[UnitData.BecomesAtFullHealth];
                    if (MetaUnit.EnergyUse > 0 && MetaUnit.EnergyUse > this.Player.NetEnergy) {
                        PreventMetamorphosis = true;
                    }
                } else if (this.Player.Type == PlayerType.AI && !UnitData.AIAutomaticallyAssistsConstruction) {
                    PreventMetamorphosis = true;
                }

                if (Game.Instance.IsGameHost && !PreventMetamorphosis) {
                    GameCommand gc = GameCommand.Create(GameCommandType.MetamorphoseUnit);
                    gc.Fill(-1, this.FGObjectNumber);
                    Game.Instance.RequestGameCommand(gc);
                }
            }

            switch (this.Type) {
                case ForegroundObjectType.RaidEngine:

                    if (CurrentPlanet != null && this.Player != null && this.RechargeSeconds <= 0 && Game.Instance.IsExportingUnitRelativeChart == false) {
                        bool FoundTarget = false;

                        // Waves are sent at the higher of the player's AI tech level and the
                        // planet's original AI tech level.
                        int aiLevel = Player.AITechLevel;
                        if (CurrentPlanet.AIOriginalTechLevel > aiLevel) {
                            aiLevel = CurrentPlanet.AIOriginalTechLevel;
                        }

                        for (int linkXFor = 0; linkXFor < CurrentPlanet.LinkedPlanets.Count; linkXFor++) {
                            Planet LinkedPlanet = CurrentPlanet.LinkedPlanets[linkXFor];

                            // Each linked planet gets a wave unless its command station is
                            // AI-owned and it holds fewer than 100 enemy human units. Waves are
                            // queued to fire 60 seconds later at twice NextWaveSize, launched from
                            // the current planet.
                            if (LinkedPlanet.OrbitalCommandStation != null && LinkedPlanet.OrbitalCommandStation.Player != null && LinkedPlanet.OrbitalCommandStation.Player.Type == PlayerType.AI && LinkedPlanet.Units[PlayerNumber].EnemyHumanUnits.Count < 100) {
                                continue;
                            }

                            FoundTarget = true;
                            AILoop.Instance.QueueAICommand(AICommand.Create(AICommandType.SendMixedWaveToPlanet, this.PlayerNumber, Game.Instance.GameSecond + 60, Player.AIProgressionLevelEffective, aiLevel, LinkedPlanet.PlanetNumber, CurrentPlanet.PlanetNumber, (this.Player.NextWaveSize * 2).RawValue));
                        }

                        // The engine's own planet is also targeted when it holds more than 100
                        // enemy human units or is not held by an AI command station. The engine
                        // only goes into recharge when at least one wave was queued.
                        if (CurrentPlanet.Units[PlayerNumber].EnemyHumanUnits.Count > 100 || CurrentPlanet.OrbitalCommandStation == null || CurrentPlanet.OrbitalCommandStation.Player == null || CurrentPlanet.OrbitalCommandStation.Player.Type != PlayerType.AI) {
                            FoundTarget = true;
                            AILoop.Instance.QueueAICommand(AICommand.Create(AICommandType.SendMixedWaveToPlanet, this.PlayerNumber, Game.Instance.GameSecond + 60, Player.AIProgressionLevelEffective, aiLevel, CurrentPlanet.PlanetNumber, CurrentPlanet.PlanetNumber, (this.Player.NextWaveSize * 2).RawValue));
                        }

                        if (FoundTarget) {
                            SetRecharge(false, true);
                        }
                    }

                    break;
                case ForegroundObjectType.AIWarpCounterattackGuardPost:
                case ForegroundObjectType.AIWarpCounterattackGuardPostII:
                case ForegroundObjectType.AIWarpCounterattackGuardPostIII:
                case ForegroundObjectType.AIWarpCounterattackGuardPostIV:
                case ForegroundObjectType.AIWarpCounterattackGuardPostV:

                    // Counterattack guard posts self-destruct as soon as their planet's controller
                    // is not on their team.
                    if (CurrentPlanet != null && Player.AreSameTeam(CurrentPlanet.ControllingPlayer, PlayerNumber) == false) {
                        Explode();
                        SetToBeRemoved(true, false);
                    }

                    break;
                case ForegroundObjectType.AIBarracks:

                    if (CurrentPlanet != null && this.Player != null && BarracksContainedUnits != null && BarracksContainedUnits.Count > 0) {
                        // Contained units are released when the barracks is damaged or its
                        // planet's controller is not on its team. The alert is raised on every
                        // instance, but only the host requests the ships. The list is cleared
                        // everywhere so the release happens once.
                        if (this.Health < UnitData.MaxHealth || Player.AreSameTeam(this.Player.Number, CurrentPlanet.ControllingPlayer) == false) {
                            //if shot at/stolen, release the offspring
                            Player.AddGeneralTextAlert(Language.Current.GetValue("AIBarracksDeployed") + BarracksContainedUnits.Count.ToString("#,##0") + " - " + CurrentPlanet.Name);
                            foreach (ForegroundObjectType fght in BarracksContainedUnits) {
                                if (Game.Instance.IsGameHost) {
                                    GameCommand gc = GameCommand.Create(GameCommandType.AIBuyShip);
                                    gc.Fill(-1, (int)fght, this.Player.Number, CurrentPlanet.PlanetNumber, this.LocationCenter.X, this.LocationCenter.Y, -33);
                                    Game.Instance.RequestGameCommand(gc);
                                }
                            }
                            BarracksContainedUnits.Clear();
                        }
                    }

                    break;
                case ForegroundObjectType.AISuperTerminal:

                    // super terminals on an enemy-held planet spawn a mixture of units
                    if (CurrentPlanet != null && this.Player != null && this.RechargeSeconds <= 0 && CurrentPlanet.OrbitalCommandStation != null && !CurrentPlanet.OrbitalCommandStation.IsSelfBuilding && Player.AreSameTeam(CurrentPlanet.OrbitalCommandStation.PlayerNumber, PlayerNumber) == false
                        && Game.Instance.IsExportingUnitRelativeChart == false) {

                        // The terminal recharges first, which stops the next full pass from firing
                        // again until the recharge ends.
                        this.SetRecharge(false, true);

                        Player.IncrementAIProgression(1, Language.Current.GetValue("AIPChangeDescription_SuperTerminal"));

                        FInt invalOffsetBoost = Mat.Zero;

                        Player.AddAIProgressionAlert(-2, Game.Instance.GameSecond, Language.Current.GetValue("AIPChangeDescription_SuperTerminal"));
                        // Each player's negative AI progression offset grows by 2, and the largest
                        // resulting offset, doubled, becomes the spawn budget.
                        foreach (Player playy in Game.Instance.players) {
                            playy.NegativeAIProgressionOffset += 2;
                            if (playy.NegativeAIProgressionOffset > invalOffsetBoost) {
                                invalOffsetBoost = (FInt)playy.NegativeAIProgressionOffset;
                            }
                        }

                        invalOffsetBoost *= 2;
                        int provlin = 1;
                        // Every 150 of budget above 150 moves up one unit tier, up to tier 5, and
                        // the remainder is capped at 500. An offset of 100 gives 200, then 50 at
                        // tier 2 (category II). An offset of 400 gives 800, then steps down
                        // through 650, 500 and 350 to 200 at tier 5 (Core).
                        while (invalOffsetBoost > 150 && provlin < 5) {
                            invalOffsetBoost -= 150;
                            provlin++;
                        }
                        if (invalOffsetBoost > 500) {
                            invalOffsetBoost = (FInt)500;
                        }

                        Buy proCat = null;
                        switch (provlin) {
                            case 1:
                                proCat = DatabaseContent.BuyCategories[BuyCategory.I];
                                break;
                            case 2:
                                proCat = DatabaseContent.BuyCategories[BuyCategory.II];
                                break;
                            case 3:
                                proCat = DatabaseContent.BuyCategories[BuyCategory.III];
                                break;
                            case 4:
                                proCat = DatabaseContent.BuyCategories[BuyCategory.IV];
                                break;
                            default:
                                proCat = DatabaseContent.BuyCategories[BuyCategory.Core];
                                break;
                        }
                        if (proCat != null) {

                            ForegroundUnitType fghp = null;
                            FInt shipCapCost = Mat.One;
                            // Random subtypes from the chosen category are spawned until the
                            // budget is spent. Each unit costs 1, or 1 divided by its
                            // ShipCapMultiplier when that multiplier is not 1, so a multiplier of
                            // 2 costs half a point.
                            while (invalOffsetBoost > 0) {

                                fghp = Player.UnitTypes[proCat.SubTypes[Configuration.PermanentRandom.Next(0, proCat.SubTypes.Count)]];

                                if (fghp.UsesShipCap == false) {
                                    invalOffsetBoost -= shipCapCost;
                                } else if (fghp.ShipCapMultiplier != Mat.One) {
                                    invalOffsetBoost -= shipCapCost / fghp.ShipCapMultiplier;
                                } else {
                                    invalOffsetBoost -= shipCapCost;
                                }

                                if (Game.Instance.IsGameHost) {
                                    GameCommand gc = GameCommand.Create(GameCommandType.AIBuyShip);
                                    gc.Fill(-1, (int)fghp.Type, this.Player.Number, CurrentPlanet.PlanetNumber, this.LocationCenter.X, this.LocationCenter.Y, -33);
                                    Game.Instance.RequestGameCommand(gc);
                                }
                            }
                        }
                    }
                    break;
                case ForegroundObjectType.AIEye:
                    // spawn defenders when enemy human units outnumber allied units
                    if (CurrentPlanet != null && this.Player != null && Game.Instance.IsExportingUnitRelativeChart == false && this.CurrentRollup != null && CurrentRollup.EnemyHumanUnits.Count > CurrentRollup.AlliedUnits.Count + CurrentRollup.AlliedUnits.Count) {

                        // The eye reacts only when enemy human units exceed twice the allied
                        // units, and it spawns half of the excess. For example, 25 enemies against
                        // 5 allies gives (25 - 10) / 2 = 7 units.
                        int proHalf = CurrentRollup.EnemyHumanUnits.Count - (CurrentRollup.AlliedUnits.Count + CurrentRollup.AlliedUnits.Count);
                        proHalf /= 2;
                        int aiLevel = Player.AITechLevel + 1;
                        Buy proCat = null;

                        switch (aiLevel) {
                            case 1:
                                proCat = DatabaseContent.BuyCategories[BuyCategory.I];
                                break;
                            case 2:
                                proCat = DatabaseContent.BuyCategories[BuyCategory.II];
                                break;
                            case 3:
                                proCat = DatabaseContent.BuyCategories[BuyCategory.III];
                                break;
                            case 4:
                                proCat = DatabaseContent.BuyCategories[BuyCategory.IV];
                                break;
                            default:
                                proCat = DatabaseContent.BuyCategories[BuyCategory.Core];
                                break;
                        }
                        if (proCat != null) {
                            ForegroundUnitType fghp = null;
                            while (proHalf > 0) {

                                fghp = Player.UnitTypes[proCat.SubTypes[Configuration.PermanentRandom.Next(0, proCat.SubTypes.Count)]];
                                proHalf--;

                                if (Game.Instance.IsGameHost) {
                                    GameCommand gc = GameCommand.Create(GameCommandType.AIBuyShip);
                                    gc.Fill(-1, (int)fghp.Type, this.Player.Number, CurrentPlanet.PlanetNumber, this.LocationCenter.X, this.LocationCenter.Y, -33);
                                    Game.Instance.RequestGameCommand(gc);
                                }
                            }
                        }
                    }
                    break;
                case ForegroundObjectType.RebellingHumanColony:

                    // turn the enemy military against the colony
                    if (CurrentRollup != null && InvisibilityCloakFailCount > UnitData.InvisibilityCloakTimer) {

                        List<ForegroundObject> filld = CurrentRollup.EnemyMilitary;
                        foreach (ForegroundObject fff in filld) {
                            if (fff.AIBehaviorType != AIBehaviorType.None) {
                                fff.AIBehaviorType = AIBehaviorType.Normal;
                                fff.ClearCommands(true, false, false);
                                fff.SetObjectToKill(this, true, "rhc", true);
                            }
                        }
                    }

                    break;
                case ForegroundObjectType.DysonSphereGolem:

                    // Summon shield bearers into the system at most every 20 seconds.

                    if (CurrentRollup != null && CurrentPlanet != null && Game.Instance.GameSecond - LastRebuildGameSecond > 20) {
                        LastRebuildGameSecond = Game.Instance.GameSecond;

                        if (Game.Instance.IsGameHost) {

                            if (CurrentPlanet.OrbitalCommandStation != null) {
                                // With an AI-held or unowned command station, one ShieldBearer is
                                // spawned for player number 0, and only if the rollup holds allied
                                // non-minor-faction units. A station held by anyone else instead
                                // brings five ShieldBearerII for player number 8. A planet with no
                                // station gets one ShieldBearerIII for player number 0.
                                if (CurrentPlanet.OrbitalCommandStation.Player == null || CurrentPlanet.OrbitalCommandStation.Player.Type == PlayerType.AI) {
                                    if (CurrentRollup.AlliedNonMinorFaction.Count > 0) {
                                        GameCommand gc = GameCommand.Create(GameCommandType.AIBuyShip);
                                        gc.Fill(-1, (int)ForegroundObjectType.ShieldBearer, 0, CurrentPlanet.PlanetNumber, this.LocationCenter.X, this.LocationCenter.Y, -97);
                                        Game.Instance.RequestGameCommand(gc);
                                    }
                                } else {
                                    // Fight the player who took the command station
                                    for (int tempXFor = 0; tempXFor < 5; tempXFor++) {
                                        GameCommand gc = GameCommand.Create(GameCommandType.AIBuyShip);
                                        gc.Fill(-1, (int)ForegroundObjectType.ShieldBearerII, 8, CurrentPlanet.PlanetNumber, this.LocationCenter.X, this.LocationCenter.Y, -97);
                                        Game.Instance.RequestGameCommand(gc);
                                    }
                                }
                            } else {
                                GameCommand gc = GameCommand.Create(GameCommandType.AIBuyShip);
                                gc.Fill(-1, (int)ForegroundObjectType.ShieldBearerIII, 0, CurrentPlanet.PlanetNumber, this.LocationCenter.X, this.LocationCenter.Y, -97);
                                Game.Instance.RequestGameCommand(gc);
                            }
                        }
                    }
                    break;
            }
        }
    }
}
