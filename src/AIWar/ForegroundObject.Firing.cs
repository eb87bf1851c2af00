/*
 * Handles how a unit picks up, chases and leaves its target, resolves a single attack, and applies
 * on-death effects. CheckRetreatToGuardPost and CheckIfIShouldStopChasing decide when a unit
 * should stop pursuing. ChaseObjectToKill moves the unit toward ObjectToKill, or away from it, and
 * caches the hit chance in LastChaseObjectToKillHitPercent. FireAtObject sends each shot down one
 * of three paths (counter, force field, or direct hit), creates pooled shot objects, applies side
 * effects and calls SetRecharge. DyingActions runs when self-damage kills the firer. Chase checks
 * are throttled to once per game second through their own last-second fields.
 */
using System;

namespace AIWar
{
    public partial class ForegroundObject
    {
        #region Targeting

        /// <summary>
        /// Acts only while guarding, with enemies in the current rollup, on a planet whose command
        /// station has not been angered in the last 30 game seconds. Past 13000 units from the
        /// guarded object, the unit either drops guard duty to keep following its target or is sent
        /// back to the guarded object.
        /// </summary>
        private void CheckRetreatToGuardPost()
		{
			if (GuardingObject == null)
				return;
			if (CurrentRollup == null || CurrentRollup.EnemyUnits.Count == 0)
				return;
			if (CurrentPlanet == null)
				return;
			if (CurrentPlanet.OrbitalCommandStation != null &&
				CurrentPlanet.OrbitalCommandStation.LastAngeredGameSecond >= (Game.Instance.GameSecond - 30))
				return;

			// The guard radius and the third argument to the distance call are the same 13000, so
			// only a distance above 13000 triggers the retreat or release below.
			if (Mat.ApproxDistanceBetweenPointsFast(this.LocationCenter, this.GuardingObject.LocationCenter, 13000) > 13000)
			{
				// Guard duty is broken when the target is not a minor faction and its unit data
				// sets ShipsBreakGuardToFollow. It is also broken when the rollup holds any
				// human-followable ships.
				if ( (this.ObjectToKill != null && this.ObjectToKill.ActionStatus != ActionStatus.MinorFaction && this.ObjectToKill.UnitData.ShipsBreakGuardToFollow) ||
					(this.CurrentRollup != null && this.CurrentRollup.HumanPlayerFollowableShips.Count > 0) )
				{
					// Clearing the guarded object ends guard duty, so later calls return at the
					// first check and the chase goes on.
					this.SetGuardingObject(null);
				}
				else
				{
					// Clears the current commands first, so the unit is left with only the
					// destination back to the guarded object's center.
					this.ClearCommands(true, false, false);
					this.SetDestination(this.GuardingObject.LocationCenter, false, false);
				}
			}
		}

		/// <summary>
		/// Runs at most once per game second. It clears the destination of a unit that was chasing
		/// a target it no longer needs to chase. IWasChasingSomethingLastTimeIChecked remembers
		/// whether the last run saw a chase.
		/// </summary>
		public void CheckIfIShouldStopChasing()
		{
			if (this.GameSecondOfLast_CheckIfIShouldStopChasing >= Game.Instance.GameSecond)
				return;
			this.GameSecondOfLast_CheckIfIShouldStopChasing = Game.Instance.GameSecond;


			//  Skip these guys; their destinations matter
			if (this.Player.Type == PlayerType.AI || this.ActionStatus != default(ActionStatus))
				return;
			// The flag is set when DestinationPoint is empty, when an attack-move or gather point
			// exists, or when a wormhole or transport target is set. It is also set when the first
			// queued command is not Attack.
			bool hasOtherDestination = false;
			
			if (Mat.IsPointEmpty(this.DestinationPoint))
				hasOtherDestination = true;
			if (!Mat.IsPointEmpty(this.AttackMovePoint) || !Mat.IsPointEmpty(this.GatherPoint))
				hasOtherDestination = true;
			if (this.targetWormhole != null)
				hasOtherDestination = true;
			if (this.ObjectToTransport != null)
				hasOtherDestination = true;

			if (this.CurrentCommands != null && this.CurrentCommands.Count > 0 && this.CurrentCommands[0].Type != UnitCommandType.Attack)
				hasOtherDestination = true;

			// Resetting the flag here means a later run will not clear a destination that this
			// chase logic did not create.
			if (hasOtherDestination)
			{
                this.IWasChasingSomethingLastTimeIChecked = false;
				return;                
			}

            if (this.ObjectToKill != null && this.ShouldChaseObjectToKill && this.ObjectToKill.Health > 0 && this.ObjectToKill.ToBeRemoved == false)
            {
                // The target is still worth chasing while its health after in-flight shots is
                // above minus AttackPowerOuter. With AttackPowerOuter 50, a value of -30 keeps
                // chasing and -60 does not.
                if ( (this.UnitData.ShotIsSniper ? this.ObjectToKill.HealthAfterSniperShots : this.ObjectToKill.HealthAfterNonSniperShots) > (0 - this.UnitData.AttackPowerOuter))
                {
					this.IWasChasingSomethingLastTimeIChecked = true;
					return;
                }
            }

            // The destination is cleared only on the first run after a chase ends, so the unit
            // stops heading toward a finished target.
            if (this.IWasChasingSomethingLastTimeIChecked == true)
            {
                this.ClearDestination(true);
                this.IWasChasingSomethingLastTimeIChecked = false;
            }
        }

        /// <summary>
        /// Runs at most once per game second. HitPercentToUse below zero means "compute it here".
        /// The unit backs off if it is inside its minimum range, snipers with a minimum range stop
        /// there, and otherwise it closes in according to its unit data.
        /// </summary>
        public void ChaseObjectToKill(int HitPercentToUse)
        {
            if (this.LastChaseObjectToKillGameSecond >= Game.Instance.GameSecond)
                return;
            this.LastChaseObjectToKillGameSecond = Game.Instance.GameSecond;

            // Uses the same overkill test as CheckIfIShouldStopChasing, written with a strict
            // less-than.
            if (this.ObjectToKill == null || this.ShouldChaseObjectToKill == false || this.ObjectToKill.Health <= 0 || this.ObjectToKill.ToBeRemoved ||
				(this.UnitData.ShotIsSniper ? this.ObjectToKill.HealthAfterSniperShots : this.ObjectToKill.HealthAfterNonSniperShots) < (0 - this.UnitData.AttackPowerOuter))
                return;

			// A pending wait point is reset to (0,0) so the chase is not held at it.
			if (Mat.IsPointEmpty(this.WaitPoint) == false)
				this.WaitPoint = ZenmevelPoint.Create(0, 0);

			// Minimum range is counted edge to edge. With AttackMinRange 300 and radii 20 and 30,
			// minRange is 350, so at distance 200 the unit retreats.
			if (this.UnitData.AttackMinRange > 0)
			{
				int distance = Mat.VeryBasicWrongRange(this.LocationCenter, this.ObjectToKill.LocationCenter);
				int minRange = this.UnitData.AttackMinRange + this.UnitData.LoneUnitRadius + this.ObjectToKill.UnitData.LoneUnitRadius;
				if (distance < minRange)
				{
                    //sometimes, with how the targeting works, the target is just on top of the firer.  To deal with that, pick a point at the minimum range along the angle away from the target.
                    ZenmevelPoint rangedDestination;

                    // The angle points from the target toward this unit, so moving along it
                    // increases the separation.
                    FInt rangedDestinationAngle = Mat.AngleBetweenPointsRadians(this.ObjectToKill.LocationCenter, this.LocationCenter);

					// Below 10 units the two centers nearly coincide. The point is then built from
					// this unit's own center, offset by minRange along the angle, instead of along
					// a line between the two points.
					if (distance < 10)
					{
						rangedDestination = this.LocationCenter;
						rangedDestination.Y = rangedDestination.Y + ((minRange) * Mat.Sin(rangedDestinationAngle)).IntValue;
						rangedDestination.X = rangedDestination.X + ((minRange) * Mat.Cos(rangedDestinationAngle)).IntValue;
					}
					else
					{
						// Places the destination minRange from the target's center, on the
						// target's side of the line through this unit.
						rangedDestination = Mat.GetPointOnLine(this.ObjectToKill.LocationCenter, this.LocationCenter, minRange);
					}
					

                    this.SetDestination(rangedDestination, false, false);
				}
				else if (this.UnitData.ShotIsSniper)
				{
					this.ClearDestination(true);
				}
			}

			// Snipers with a minimum range never use the approach logic below.
			if (this.UnitData.AttackMinRange > 0 && this.UnitData.ShotIsSniper)
				return;

			ForegroundObject forceField;

			// Explosive units skip the hit-percent cache, so LastChaseObjectToKillHitPercent keeps
			// whatever value an earlier call left.
			if (this.UnitData.ExplosionRange <= 0)
			{
				this.LastChaseObjectToKillHitPercent = HitPercentToUse;
				if (this.LastChaseObjectToKillHitPercent < 0)
				{
					// A force field protecting the target sets the hit chance, unless this unit is
					// immune to fields.
					forceField = (this.UnitData.IsImmuneToForceFields) ? null : this.ObjectToKill.ProtectingForceField;
					if (forceField != null)
					{
						this.LastChaseObjectToKillHitPercent = forceField.GetForceFieldHitPercent(this);
					}
					else
					{
						this.LastChaseObjectToKillHitPercent = this.ObjectToKill.GetHitPercent(this, true);
					}
				}

				// A negative hit chance means this unit cannot damage the target, so it does not
				// move toward it.
				if (this.LastChaseObjectToKillHitPercent < 0)
					return;
			}
			
			

			// AI units with AIClosesOnTargets move in while the edge-to-edge gap is larger than
			// AttackRangeQuarter.
			if (this.UnitData.AIClosesOnTargets && this.Player.Type == PlayerType.AI &&
				(Mat.VeryBasicWrongRange(this.LocationCenter, this.ObjectToKill.LocationCenter) - (this.UnitData.LoneUnitRadius + this.ObjectToKill.UnitData.LoneUnitRadius) > this.UnitData.AttackRangeQuarter))
			{
				//close to a quarter way until you are within range, if going by AI control
				this.SetDestination(this.ObjectToKill.LocationCenter, false, false);
				return;
			}

			// ClosesAttackDistanceTo compares center to center, with no radii subtracted, and
			// moves the unit whenever it is farther away than that.
			if (this.UnitData.ClosesAttackDistanceTo > 0)
			{
				if (Mat.VeryBasicWrongRange(this.LocationCenter, this.ObjectToKill.LocationCenter) > this.UnitData.ClosesAttackDistanceTo)
				{
					this.SetDestination(this.ObjectToKill.LocationCenter, false, false);
					return;
				}
			}
			else //they don't auto close
			{

				// Units with an explosion range always head for the target's center.
				if (this.UnitData.ExplosionRange > 0)
				{
					this.SetDestination(this.ObjectToKill.LocationCenter, false, false);
					return;
				}
				else if (this.LastChaseObjectToKillHitPercent < 90 ||
					(this.TractorBeamObjects != null &&
					ObjectToKill.UnitData.IsImmuneToTractorBeams == false &&
					ObjectToKill.HeldByTractorBeam == null &&
					this.UnitData.NumberTractorBeams > this.TractorBeamObjects.Count))
				{
					// This branch runs when the hit chance is under 90, or when a tractor beam
					// slot is free and the target can be grabbed. An AttackRange at or below -1000
					// makes the unit always approach. Otherwise it approaches while the edge gap
					// exceeds 400, but only if ObjectToKill survived the teleport rule.
					bool attackRangeRulesInEffect = this.UnitData.AttackRange <= -1000;
					int smartDistance = Mat.ApproxDistanceBetweenPointsFast(this.LocationCenter, this.ObjectToKill.LocationCenter, this.UnitData.AttackRange);

					if (this.ObjectToKill.UnitData.UsesTeleportation && smartDistance > this.UnitData.AttackRange) //if the object to kill here uses teleportation, only fire if it is within our range, for now.  This is the "long range" check rule
					{
						//But we only clear it if we are NOT a player ship, since we might have it as our current objecttokill via an attack command
						if (!this.IsFreeRoaming || (this.Player != null && (this.Player.Type == PlayerType.AI || this.ActionStatus != default(ActionStatus))))
						{
							// The teleporting target is dropped only when BestObjectsToKillWorking
							// holds at least one non-teleporting candidate. A unit facing only
							// teleporters keeps its target.
							bool foundAnyNonSpacewarpingObject = false;
							if (this.BestObjectsToKillWorking != null)
							{
								for (int i = 0; i < this.BestObjectsToKillWorking.Count; i++)
								{
									if (this.BestObjectsToKillWorking[i].UnitData.UsesTeleportation == false)
									{
										foundAnyNonSpacewarpingObject = true;
										break;
									}
								}
							}
							if (foundAnyNonSpacewarpingObject)
							{
								// After this, ObjectToKill is null, which the approach test just
								// below checks for.
								this.SetObjectToKill(null, false, "tpt", true);
							}
						}
					}
					

					//if we have attack range rules, just always approach, no matter how close we are
					if (this.ObjectToKill != null && (attackRangeRulesInEffect || (smartDistance - (this.UnitData.LoneUnitRadius + this.ObjectToKill.UnitData.LoneUnitRadius)) > 400))
						this.SetDestination(this.ObjectToKill.LocationCenter, false, false);
				}
				else
				{
					// Good odds and no tractor work to do mean the unit should stop moving and
					// fire from where it is.
					if (Mat.IsPointEmpty(this.DestinationPoint) == false)
					{
						this.ClearDestination(true);
						this.IsAIRefreshNeeded = true; //because this recalcs its strafe points
					}
				}
			}


		}


        #endregion

        #region Firing

        /// <summary>
        /// Returns -1 when no attack happens: null or cloaked target, a different planet, a
        /// self-damaging unit too weak to fire, or any outcome of the counter path. Returns 100
        /// when the target is already dead or overkilled. Otherwise it returns the computed hit
        /// percent, even when the roll missed. SetRecharge is called only when a shot object is
        /// created.
        /// </summary>
        private int FireAtObject(ForegroundObject ObjectToFireAt, int OffsetAmount, FInt OffsetAngle, int EmissionDelayInCycles)
        {
            if (ObjectToFireAt == null)
                return -1;

            if (ObjectToFireAt.CloakingLevel == CloakingLevel.Full)
            {
                // A fully cloaked target can be fired on only by an instakiller of cloaked ships,
                // and only if the target allows cloaking instakills.
                if (!this.UnitData.InstaKillsCloakedShips || !ObjectToFireAt.UnitData.CanBeCloakingInstaKilled)
                    return -1;
            }

            // IntentionallyOverkilling skips the check on in-flight shots, so extra shots can be
            // spent on a target that is already doomed.
            if (ObjectToFireAt.Health <= 0 || ObjectToFireAt.ToBeRemoved ||
                (this.IntentionallyOverkilling == false && (this.UnitData.ShotIsSniper ? ObjectToFireAt.HealthAfterSniperShots : ObjectToFireAt.HealthAfterNonSniperShots) < (0 - this.UnitData.AttackPowerOuter)))
                return 100; //nothing left to do

            if (this.UnitData.IsSelfDamaging)
            {
				// Self-damaging units that must be manually targeted, or that raise AI progression
				// on death, refuse a shot that would cost more than their health. With Health 40
				// and AttackPower 100, the unit drops its target and returns -1.
				if (this.UnitData.MustBeManuallyTargeted || this.UnitData.PositiveAIProgressionOnDeath > 0)
				{
					if (this.UnitData.AttackPower > this.Health)
					{
						SetObjectToKill(null, false, "sd", false);
						return -1;
					}
				}
            }


            int hitPercent = 0;
            bool isHit = false;


			// Shots are only exchanged between units on the same planet.
			if (ObjectToFireAt.CurrentPlanet != this.CurrentPlanet)
				return -1; //can't


            ForegroundObject forceField = null;
            ForegroundObject counter = null;
            ForegroundObject forceFieldButCounterAttracts = null;

            // A counter that matches the shot kind is looked up first. A force field is used only
            // when no counter was found. ProtectingCounterAll is the last fallback, reached only
            // when neither was found.
            if (this.UnitData.ShotCanBeCountered)
            {
                if (this.UnitData.ShotIsMissile)
                    counter = ObjectToFireAt.ProtectingCounterMissile;
                else if (this.UnitData.ShotIsDarkMatter)
                    counter = ObjectToFireAt.ProtectingCounterDarkMatter;
                else if (this.UnitData.ShotIsSniperBlockable)
                    counter = ObjectToFireAt.ProtectingCounterSniper;
            }
            if (counter == null && this.UnitData.IsImmuneToForceFields == false)
                forceField = ObjectToFireAt.ProtectingForceField;
            if (counter == null && forceField == null && this.UnitData.ShotIsMissile && this.UnitData.ShotCanBeCountered) //for counters that counter everything
                counter = ObjectToFireAt.ProtectingCounterMissile;
            if (counter == null && forceField == null && this.UnitData.ShotCanBeCountered) //for counters that counter everything
                counter = ObjectToFireAt.ProtectingCounterAll;

            // forceField is always null when a counter was found, so clearing counter sends the
            // shot down the direct branch. For non-immune firers, the attracting unit is kept and
            // later takes the hit there.
            if (counter != null && counter.UnitData.AttractsAllIncomingShots)
            {
                if (this.UnitData.IsImmuneToForceFields == false)
                {
                    forceFieldButCounterAttracts = counter;
                    counter = null;
                }
                else
                {
                    counter = null; //this is important, and was just overlooked
                }
            }


			// Counter path: the firer's shot flies at the target with zero damage and is blocked
			// inside the counter's CounterShooterRadius. The counter fires its own shot at the
			// firer's shot. The method then returns -1.
			if (counter != null)
            {
                // During the unit chart export, no counter shots are made and -1 is returned.
                if (Game.Instance.IsExportingUnitRelativeChart)
                    return -1;//do not interdict here

                hitPercent = ObjectToFireAt.GetHitPercent(this, true);
                if (hitPercent < 0)
                    return -1; //the sniper shots cannot touch it


                // Railguns return here before any shot is made, so no recharge is set.
                if (this.UnitData.ShotType == ForegroundObjectType.ShotRailgun)
                    return -1; //railguns don't interdict

                hitPercent = -1; //this one completely misses, with the snipers hitting the counter

                isHit = false; //the missile always misses, since the sniper (or whatever) shot is hitting the counter


                OtherObject shot = DatabaseContent.GetNewReusableObject(this.LocationCenter.X, this.LocationCenter.Y, this.CurrentPlanet, this.UnitData.ShotType);

                shot.DestinationPoint = ObjectToFireAt.LocationCenter;

                // Zero damage and zero engine damage are passed, so this shot can only be blocked.
                shot.SetShotObjectToKill(ObjectToFireAt, null, true, 0, 0, null); //we intentionally hit this, but it will do no real damage (damage is done by the counter shot)            
                shot.ShotFrom = shot.LocationCenter;
                shot.ShotBy = this;
				shot.RemainingEmissionDelayInCycles = EmissionDelayInCycles;
                shot.ShotAttackRange = this.UnitData.AttackRange + this.UnitData.LoneUnitRadius;

                shot.ShotBlockedCenter = counter.LocationCenter;
                shot.ShotBlockedRadius = counter.UnitData.CounterShooterRadius;

                // The counter's shot is credited to the protected unit, not the counter, and takes
                // its range from that unit's data.
                OtherObject counterShot = DatabaseContent.GetNewReusableObject(counter.LocationCenter.X, counter.LocationCenter.Y, counter.CurrentPlanet, counter.UnitData.ShotType);

                // The counter shot aims at the firer's shot position before the offset below moves
                // it.
                counterShot.DestinationPoint = shot.LocationCenter;

                counterShot.SetShotObjectToKill(null, shot, false, 0, 0, null); //this one is the counter
                counterShot.ShotFrom = counter.LocationCenter;
                counterShot.ShotBy = ObjectToFireAt;
				counterShot.RemainingEmissionDelayInCycles = EmissionDelayInCycles;
				counterShot.ShotAttackRange = ObjectToFireAt.UnitData.AttackRange + ObjectToFireAt.UnitData.LoneUnitRadius;

                if (counter.UnitData.RotatesToTarget)
                    counter.Rotation = Mat.AngleBetweenPointsRadians(counter.LocationCenter, shot.LocationCenter);

                // OffsetAngle is in degrees and is converted to radians with PI/180. For amount 20
                // at 90 degrees, the x offset is 0 and the y offset is 20. ShotFrom was already
                // set, so it stays at the firer's center.
                if (OffsetAmount > 0)
                {
                    ZenmevelPoint locationCopy = shot.LocationCenter;
                    int xOffset = (OffsetAmount * Mat.Cos((Mat.PI * OffsetAngle) / 180)).IntValue;
                    int yOffset = (OffsetAmount * Mat.Sin((Mat.PI * OffsetAngle) / 180)).IntValue;
                    locationCopy.X = locationCopy.X + xOffset;
                    locationCopy.Y = locationCopy.Y + yOffset;
                    shot.LocationCenter = locationCopy;
                }


                // Sounds play only on the planet being viewed. The "Enemy" variant is chosen per
                // shooter, by checking that shooter's team against the local player's.
                if (this.CurrentPlanet == Game.Instance.CurrentPlanet)
                {
                    string shotSound = shot.GetShotSound();
                    if (Player.AreSameTeam(Game.Instance.LocalPlayerNumber, this.PlayerNumber) == false)
                        Game.Instance.PlaySound(shotSound + "Enemy", SoundType.Weapon);
                    else
                        Game.Instance.PlaySound(shotSound, SoundType.Weapon);

                    shotSound = counterShot.GetShotSound();
                    if (Player.AreSameTeam(Game.Instance.LocalPlayerNumber, counter.PlayerNumber) == false)
                        Game.Instance.PlaySound(shotSound + "Enemy", SoundType.Weapon);
                    else
                        Game.Instance.PlaySound(shotSound, SoundType.Weapon);
                }


                // The firer drops the target it just tried to hit, with reason "canh", and only if
                // the target was its ObjectToKill.
                if (this.ObjectToKill == ObjectToFireAt)
                    SetObjectToKill(null, false, "canh", true);

                SetRecharge(true);
            }
            else if (forceField != null)
            {
                // - this is also the path for the sniper shots getting hit by a regular force field, including sniper shots hitting ships in strong force fields as well as ships in normal fields
                // - it's also the path where the missile shots will appear to hit the regular force field ship, but will do no real damage, since the counter-shot is doing the real damage

				hitPercent = forceField.GetForceFieldHitPercent(this);
				// Any positive field hit chance counts as a hit, with no random roll. Otherwise no
				// shot or recharge follows, and that non-positive value is returned.
				isHit = hitPercent > 0;

				if (isHit)
				{
					// Damage to the field is capped at the field's MaxHealth. The quartering below
					// depends on the firer's own ProtectingStrongForceField, so 90 becomes 22
					// through integer division.
					int attackPowerAgainstThis = forceField.GetAttackPowerAgainstThis(this);

					if (attackPowerAgainstThis > forceField.UnitData.MaxHealth)
						attackPowerAgainstThis = forceField.UnitData.MaxHealth; //cannot kill more than their max health in one shot


                    //if it's going through a strong force field, weaken shots to only 1/4 power
                    if (this.ProtectingStrongForceField != null
                            && this.ProtectingStrongForceField.UnitData.IsShipBasedForceField == false)
                        attackPowerAgainstThis = attackPowerAgainstThis / 4; //divide by four

					// The shot flies to the field's center but still carries ObjectToFireAt as its
					// target, with forceField passed as the last argument.
					OtherObject shot = DatabaseContent.GetNewReusableObject(this.LocationCenter.X, this.LocationCenter.Y, this.CurrentPlanet, this.UnitData.ShotType);
					shot.DestinationPoint = forceField.LocationCenter;
					//only deal damage if not blades and not beam and not railgun.  The more specific cases are dealt with below
					shot.SetShotObjectToKill(ObjectToFireAt, null, false, attackPowerAgainstThis, 0, forceField);
					shot.ShotFrom = shot.LocationCenter;
					shot.ShotBy = this;
					shot.RemainingEmissionDelayInCycles = EmissionDelayInCycles;
					shot.ShotAttackRange = this.UnitData.AttackRange + this.UnitData.LoneUnitRadius;
					// Field generators block shots at their current field radius. Other protectors
					// block at the target's own radius around the target's center.
					if (forceField.UnitData.CreatesForceField)
					{
						shot.ShotBlockedRadius = forceField.CurrentForceFieldRadius;
						shot.ShotBlockedCenter = forceField.LocationCenter;
					}
					else
					{
						shot.ShotBlockedRadius = ObjectToFireAt.UnitData.LoneUnitRadius;
						shot.ShotBlockedCenter = ObjectToFireAt.LocationCenter; //this is a thing that can happen with shots versus shields, which would otherwise make it think the moth was affected
					}

					if (OffsetAmount > 0)
					{
						ZenmevelPoint locationCopy = shot.LocationCenter;
						int xOffset = (OffsetAmount * Mat.Cos((Mat.PI * OffsetAngle) / 180)).IntValue;
						int yOffset = (OffsetAmount * Mat.Sin((Mat.PI * OffsetAngle) / 180)).IntValue;
						locationCopy.X = locationCopy.X + xOffset;
						locationCopy.Y = locationCopy.Y + yOffset;
						shot.LocationCenter = locationCopy;
					}

					// Vampire units gain health equal to the damage sent. No cap is applied here.
					if (this.UnitData.IsVampire && attackPowerAgainstThis > 0)
					{
						int health_copy = this.Health;
						this.Health = health_copy + attackPowerAgainstThis;
					}

					if (this.UnitData.IsSelfDamaging && this.Health > 0 && attackPowerAgainstThis > 0)
					{
						// the object does damage to itself equal to the damage it does to the target
						int amtToSubtract = attackPowerAgainstThis;
						// Self-damage is capped at the force field's remaining health, so overkill
						// does not hurt the firer more than the damage the field could take.
						if (amtToSubtract > forceField.Health)
							amtToSubtract = forceField.Health;
						// If the firer dies, the target's player gets the score and the kill
						// credit, and that player's number goes to DyingActions.
						this.Health = this.Health - amtToSubtract;
						if (this.Health <= 0)
						{
							this.Explode();
							this.SetToBeRemoved(true, true);
							if (ObjectToFireAt.ActionStatus != ActionStatus.MinorFaction)
							{
								ObjectToFireAt.Player.Score += this.UnitData.KillScore;
								ObjectToFireAt.Player.Stats.LogKilledShip(this.Type, ObjectToFireAt.Type);
							}
							if (this.ActionStatus != ActionStatus.MinorFaction)
							{
								this.Player.Stats.LogLostShip(this.Type);
							}
							DyingActions(ObjectToFireAt.PlayerNumber);
						}
					}
					

					// Blades, beams, railguns and chart export resolve at once: the hit is applied
					// and the shot is removed. Only its sound is read after that.
					if (this.UnitData.ShotIsBlades || this.UnitData.ShotIsBeamWeapon || this.UnitData.ShotIsRailgun || Game.Instance.IsExportingUnitRelativeChart)
					{
						shot.DoShotHit();
						Game.Instance.RemoveOtherObject(shot);
					}

					if (this.CurrentPlanet == Game.Instance.CurrentPlanet)
					{
						string shotSound = shot.GetShotSound();
						if (Player.AreSameTeam(Game.Instance.LocalPlayerNumber, this.PlayerNumber) == false)
							Game.Instance.PlaySound(shotSound + "Enemy", SoundType.Weapon);
						else
							Game.Instance.PlaySound(shotSound, SoundType.Weapon);
					}
					
					SetRecharge(true);
				}
            }
			else
			{
				hitPercent = ObjectToFireAt.GetHitPercent(this, true);
				// Next(1, 101) returns 1 to 100. With hitPercent 70, a roll of 70 hits and 71
				// misses. At hitPercent 0, the roll never hits.
				int randomPercent = Game.Instance.GameRandom.Next(1, 101); //1 - 100
                
                // For ranges at or below -1000, anything under 100 becomes 0. Such attacks either
                // always hit or make no shot at all.
                if(this.UnitData.AttackRange <= -1000) //for weird cases of ranged deathray attacks
                {
                    if (hitPercent < 100)
                    {
						hitPercent = 0;
                    }
                }

				
				isHit = (hitPercent == 100 || !(randomPercent > hitPercent));


				int damageToDo = 0;

				int engineDamageToDo = 0;

				bool didInstaKill = false;

				if (isHit)
				{
					// Damage is capped at the target's MaxHealth. It is then quartered when the
					// firer sits in a strong force field that is not ship-based, except for
					// blades.
					damageToDo = ObjectToFireAt.GetAttackPowerAgainstThis(this);
					if (damageToDo > ObjectToFireAt.UnitData.MaxHealth)
						damageToDo = ObjectToFireAt.UnitData.MaxHealth; //cannot kill more than their max health in one shot

					//if it's going through a strong force field, weaken shots to only 1/4 power
					// not blades, not deathray, but only beam or normal like explosives
					// this is how blades and deathray go through strong force fields with full damage, unscathed by the field
					if (damageToDo > 0 && this.ProtectingStrongForceField != null && this.UnitData.ShotIsBlades == false && this.ProtectingStrongForceField.UnitData.IsShipBasedForceField == false)
						damageToDo = damageToDo / 4; //divide by four

                    // Damage was computed against the original target. From here on, engine
                    // damage, instakill checks, the self-damage cap and the shot all use the
                    // attracting unit.
                    if (forceFieldButCounterAttracts != null && forceFieldButCounterAttracts.Health > 0 && forceFieldButCounterAttracts.ToBeRemoved == false)
                        ObjectToFireAt = forceFieldButCounterAttracts;

					// Engine damage stops at EngineDamagePercentFloor. With EngineHealth 1000, 0.5
					// left after shots and a floor of 0.2, at most 300 is dealt. A small positive
					// margin that rounds to 0 still allows 1.
					engineDamageToDo = this.UnitData.EngineDamageStrength;
					if (engineDamageToDo > 0 && this.UnitData.EngineDamagePercentFloor != Mat.Zero)
					{
						FInt currentPercent = ObjectToFireAt.EngineHealthPercentageAfterShots - this.UnitData.EngineDamagePercentFloor;
						if (currentPercent < 0)
							engineDamageToDo = 0;
						else
						{
							int maxDamage = ((FInt)(ObjectToFireAt.UnitData.EngineHealth) * currentPercent).ToInt();
							if (maxDamage == 0 && currentPercent != Mat.Zero)
								maxDamage = 1;
							if (engineDamageToDo > maxDamage)
								engineDamageToDo = maxDamage;
						}
					}


                    if (damageToDo > 0)
                    {
                        //apply instakills
                        if ((this.UnitData.InstaKillsLowerShips && ObjectToFireAt.UnitData.InstaKillShipLevel <= this.UnitData.ShipLevel) ||
                            (this.UnitData.InstaKillsCloakedShips && ObjectToFireAt.UnitData.CanBeCloakingInstaKilled) ||
                            (this.UnitData.InstaKillsWarheads && ObjectToFireAt.UnitData.ShipType == ShipType.Launched_Missile))
                        {
                            // Instakill damage is twice the current health. It is set after the
                            // MaxHealth cap, so it is not capped.
                            damageToDo = ObjectToFireAt.Health + ObjectToFireAt.Health;
							didInstaKill = true;
							// The instakiller drops its target, with reason "ghp", as the existing
							// note explains.
							SetObjectToKill(null, false, "ghp", true); //this is so the insta-killer isn't given time to chase an object being insta-killed, since it'd be long gone
                        }
                    }

                    // The vampire gain includes the doubled instakill damage.
                    if (this.UnitData.IsVampire && damageToDo > 0)
                    {
                        int health_copy = this.Health;
                        this.Health = health_copy + damageToDo;
                    }

                    if (this.UnitData.IsSelfDamaging && this.Health > 0 && damageToDo > 0)
                    {
                        // the object does damage to itself equal to the damage it does to the target
                        int amtToSubtract = damageToDo;
                        // Self-damage is capped at the damaged unit's current health.
                        if (amtToSubtract > ObjectToFireAt.Health)
                            amtToSubtract = ObjectToFireAt.Health;
                        this.Health = this.Health - amtToSubtract;
                        if (this.Health <= 0)
                        {
                            this.Explode();
                            this.SetToBeRemoved(true, true);
                            if (ObjectToFireAt.ActionStatus != ActionStatus.MinorFaction)
                            {
                                ObjectToFireAt.Player.Score += this.UnitData.KillScore;
                                ObjectToFireAt.Player.Stats.LogKilledShip(this.Type, ObjectToFireAt.Type);
                            }

							DyingActions(ObjectToFireAt.PlayerNumber);
							if (this.ActionStatus != ActionStatus.MinorFaction)
							{
								this.Player.Stats.LogLostShip(this.Type);
							}
						}
                    }

					//Replication cares how much damage was actually done of course
					if(this.UnitData.ReplicatesAtPointCount > 0)
					{
						this.BuildPointsGathered += damageToDo;
						if(this.HasEnoughBuildPointsToReplicate() && this.HasEnoughHealthToReplicate())
						{
							this.BuildPointsGathered -= this.GetEffectiveBuildPointsToReplicate();
							if(Game.Instance.IsGameHost && this.Player != null)
							{
								if(this.Player.Type != PlayerType.AI || Configuration.PermanentRandom.Next(0,100) >= 10)
								{
									GameCommand cmd = GameCommand.Create(GameCommandType.ReplicateUnit, false);
									cmd.Fill(-1, this.FGObjectNumber);
									Game.Instance.RequestGameCommand(cmd);
								}
							}
						}
					}
                }

				// A miss with a positive hit chance still creates a shot flagged as missing. A
				// zero-chance miss creates nothing and sets no recharge.
				if (hitPercent > 0 || isHit)
				{
					OtherObject shot = DatabaseContent.GetNewReusableObject(this.LocationCenter.X, this.LocationCenter.Y, this.CurrentPlanet, this.UnitData.ShotType);
					shot.DestinationPoint = ObjectToFireAt.LocationCenter;
					shot.ShotBy = this;
					shot.RemainingEmissionDelayInCycles = EmissionDelayInCycles;
					shot.SetShotObjectToKill(ObjectToFireAt, null, isHit == false, damageToDo, engineDamageToDo, null);
					shot.ShotFrom = shot.LocationCenter;
					shot.ShotAttackRange = this.UnitData.AttackRange + this.UnitData.LoneUnitRadius;
					shot.IsInstaKilling = didInstaKill;

					if (OffsetAmount > 0)
					{
						ZenmevelPoint locationCopy = shot.LocationCenter;
						int xOffset = (OffsetAmount * Mat.Cos((Mat.PI * OffsetAngle) / 180)).IntValue;
						int yOffset = (OffsetAmount * Mat.Sin((Mat.PI * OffsetAngle) / 180)).IntValue;
						locationCopy.X = locationCopy.X + xOffset;
						locationCopy.Y = locationCopy.Y + yOffset;
						shot.LocationCenter = locationCopy;
					}

					if (this.UnitData.ShotIsBlades || this.UnitData.ShotIsBeamWeapon || this.UnitData.ShotIsRailgun || Game.Instance.IsExportingUnitRelativeChart)
					{
						shot.DoShotHit(); //these three always hit, and actually deal their damage immediately, rather than waiting to be retrospective about what they hit
						Game.Instance.RemoveOtherObject(shot);
					}

					if (this.CurrentPlanet == Game.Instance.CurrentPlanet)
					{
						string shotSound = shot.GetShotSound();
						if (Player.AreSameTeam(Game.Instance.LocalPlayerNumber, this.PlayerNumber) == false)
							Game.Instance.PlaySound(shotSound + "Enemy", SoundType.Weapon);
						else
							Game.Instance.PlaySound(shotSound, SoundType.Weapon);
					}

					SetRecharge(true);
				}
			}

			return hitPercent;
		}

        #endregion

        #region DyingActions

        /// <summary>
        /// Does nothing without a planet or during chart export. Ship spawning and drops run only
        /// on the host. Resources are granted on every peer whenever KillingPlayer is at least 0.
        /// </summary>
        public void DyingActions(int KillingPlayer)
        {
            if (this.CurrentPlanet == null || Game.Instance.IsExportingUnitRelativeChart)
                return;
			if (UnitData.SpawnsShipsOnDeath && KillingPlayer >= 0 && Game.Instance.IsGameHost) //need the kill check there, to stop from spawning ships from battlewagon boom, etc    it also can be set to -1 for the orbital command station self destruct
			{
				Player player = Game.Instance.players[KillingPlayer];
				Buy buy = null;
				// The spawn budget is 600 cap units. Each random pick costs 1, or
				// 1/ShipCapMultiplier for capped types, so a multiplier of 2 costs 0.5 per ship.
				// Only the five Zenith reserve types map to a buy category.
				FInt spawnstoCreate = 600;
				switch (Type)
				{
					case ForegroundObjectType.ZenithReserveShipsI: buy = DatabaseContent.BuyCategories[BuyCategory.ZenithI];break;
					case ForegroundObjectType.ZenithReserveShipsII: buy = DatabaseContent.BuyCategories[BuyCategory.ZenithII];break;
					case ForegroundObjectType.ZenithReserveShipsIII: buy = DatabaseContent.BuyCategories[BuyCategory.ZenithIII];break;
					case ForegroundObjectType.ZenithReserveShipsIV: buy = DatabaseContent.BuyCategories[BuyCategory.ZenithIV];break;
					case ForegroundObjectType.ZenithReserveShipsV: buy = DatabaseContent.BuyCategories[BuyCategory.ZenithV];break;
				}
				
				if (buy != null)
				{
					ForegroundUnitType type = null;
					FInt increment = Mat.One;
					while (spawnstoCreate > 0)
					{
						// Picks are drawn from the killing player's unit types. Each pick becomes
						// an AIBuyShip request for that player at the dying unit's position.
						type = player.UnitTypes[buy.SubTypes[Configuration.PermanentRandom.Next(0, buy.SubTypes.Count)]];
						if (type.UsesShipCap == false)
							spawnstoCreate -= increment;
						else if (type.ShipCapMultiplier != Mat.One)
							spawnstoCreate -= increment / type.ShipCapMultiplier;
						else
							spawnstoCreate -= increment;
						
						GameCommand command = GameCommand.Create(GameCommandType.AIBuyShip, false);
						command.Fill(-1, (int)type.Type, player.Number, CurrentPlanet.PlanetNumber, LocationCenter.X, LocationCenter.Y, -33); //-33 signals infinite seconds from last AggressiveAIProcessingIsNeeded check
						Game.Instance.RequestGameCommand(command);
					        
					}
				}
			}

			if (this.UnitData.SpawnsResourcesOnDeath && KillingPlayer >= 0)
			{
				int metal = 0, crystal = 0;
	            switch(this.Type)
	            {
	                case ForegroundObjectType.DistributionNode:
		                // Next(10000, 100000) gives 10000 to 99999. Next(0, 100) > 80 is true for
		                // 81 to 99, 19 in 100. In that case both amounts become negative, the
		                // "Trojan" case.
		                metal = Game.Instance.GameRandom.Next(10000, 100000);
			            crystal = Game.Instance.GameRandom.Next(10000, 100000);
	                    if (Game.Instance.GameRandom.Next(0,100) > 80)
	                    {
	                            metal = metal * -1;
	                            crystal = crystal * -1;
	                            // The message goes to the local player's list, whoever the killer
	                            // is.
	                            Game.Instance.players[Game.Instance.LocalPlayerNumber].Messages.Add(new TextLine("", Language.Current.GetValue("TrojanDistributionFound") + metal.ToString("#,##0") + " " + Language.Metal + Language.Current.GetValue("DistributionFoundAnd") + crystal.ToString("#,##0") + " " + Language.Crystal, FontType.ChatText, Configuration.ColorGold, Configuration.ColorDarkSlateGray, Game.Instance.renderer));
	                    }
	                    else
	                    {
	                            Game.Instance.players[Game.Instance.LocalPlayerNumber].Messages.Add(new TextLine("", Language.Current.GetValue("DistributionFound") + metal.ToString("#,##0") + " " + Language.Metal + Language.Current.GetValue("DistributionFoundAnd") + crystal.ToString("#,##0") + " " + Language.Crystal, FontType.ChatText, Configuration.ColorGold, Configuration.ColorDarkSlateGray, Game.Instance.renderer));
	                    }
	                    break;
	            }

				// Other types that spawn resources reach this line with metal and crystal still 0.
				Player pPlayerKiller = Game.Instance.players[KillingPlayer];
				pPlayerKiller.StoredMetal += metal;
				pPlayerKiller.StoredCrystal += crystal;
			}

			if (this.UnitData.DropsOnDeath != default(ForegroundObjectType) && Game.Instance.IsGameHost)
			{
				GameCommand command = GameCommand.Create(GameCommandType.AIBuyShip, false);
				// The drop belongs to the dying unit's own player, not the killer.
				command.Fill(-1, (int)this.UnitData.DropsOnDeath, this.PlayerNumber, this.CurrentPlanet.PlanetNumber, this.LocationCenter.X, this.LocationCenter.Y, -1); //-1 always allows drops, otherwise things would get confusing with other random stuff, dyson plants, etc
				Game.Instance.RequestGameCommand(command);
			}

        }
        #endregion

        /// <summary>
        /// The unit is ready to fire only when RechargeCount is exactly 0.
        /// </summary>
        public bool RechargeCheck()
        {
            return (this.RechargeCount == 0);
        }

        /// <summary>
        /// Records the firing time, and the start of a firing streak if none is set. A pending
        /// recharge at or above AttackRecharge is left alone, so it is never shortened. Otherwise
        /// it sets AttackRecharge plus 0 to 19 and copies that into FullRechargeCount.
        /// </summary>
        public void SetRecharge(bool SetLastShotFired)
        {
            if (SetLastShotFired)
            {
                this.LastShotFiredGameSecond = Game.Instance.GameSecond;
                if (this.HasBeenFiringAtSameTargetSinceSecond == 0)
                    this.HasBeenFiringAtSameTargetSinceSecond = Game.Instance.GameSecond;
            }

			if (this.RechargeCount >= this.UnitData.AttackRecharge)
				return; //ignore an attempt to reduce my recharge ever

			int tempRraw = this.UnitData.AttackRecharge;
			if (Game.Instance.IsExportingUnitRelativeChart)
				this.RechargeCount = tempRraw;
			else
				this.RechargeCount = tempRraw + Game.Instance.GameRandom.Next(0, 20); //scramble the recharge so stuff isn't in sync
			this.FullRechargeCount = this.RechargeCount;
			

			// The cloak delay is FullRechargeCount plus 160 and is only ever raised. With
			// AttackRecharge 40 and a roll of 7, the recharge is 47 and the cloak delay is 207.
			if (this.UnitData.HasCloaking || this.CloakingBoostedCount > 0)
            {
                int newCount = (this.FullRechargeCount) + 160;
                if (newCount > this.CloakingRechargeCount)
                    this.CloakingRechargeCount = newCount;
            }
        }
    }
}
