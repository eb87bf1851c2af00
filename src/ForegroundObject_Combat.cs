/*
 * Handles a unit's combat: whether a player unit keeps chasing its target, moving toward or away
 * from that target, resolving one shot, effects on death, weapon recharge, and a build-point
 * factory that spawns ships once angered. CheckIfIShouldStopChasing and ChaseObjectToKill each run
 * at most once per game second, using their own timestamp fields. FireAtObject picks one blocker
 * in front of the target, either a counter-shooter or a force field, or else hits the target
 * directly. It builds the shot objects, applies vampire, self-damage and replication effects, and
 * calls SetRecharge after any shot it creates. When self-damage kills the attacker, the path goes
 * through DyingActions. Spawns, drops and replication are sent through
 * Game.Instance.RequestGameCommand, and most of those requests are made only on the game host.
 */
using System;
public partial class ForegroundObject { public void CheckIfIShouldStopChasing()
{
    // Once-per-game-second throttle; the timestamp is written before the filters below, so a call
    // that returns early still uses up this second.
    if ( this.GameSecondOfLast_CheckIfIShouldStopChasing >= Game.Instance.GameSecond )
        return;
    this.GameSecondOfLast_CheckIfIShouldStopChasing = Game.Instance.GameSecond;

    // AI units and units whose action status is not Normal are never evaluated here, so their
    // IWasChasingSomethingLastTimeIChecked keeps whatever value it last had.
    if ( this.Player.Type == PlayerType.AI || this.ActionStatus != ActionStatus.Normal )
        return;

    // Each test marks the current movement as belonging to something other than a chase: no
    // destination at all, an attack-move or gather point, a wormhole target, a transport job, or a
    // queued first command that is not Attack; once one test matches, the later ones are skipped.
    Boolean alreadyDecided = false;
    if ( !alreadyDecided && Mat.IsPointEmpty( this.DestinationPoint ) )
        alreadyDecided = true; //no need to decide
    if ( !alreadyDecided && ( !Mat.IsPointEmpty( this.AttackMovePoint ) || !Mat.IsPointEmpty( this.GatherPoint ) ) )
        alreadyDecided = true;
    if ( !alreadyDecided && this.targetWormhole != null )
        alreadyDecided = true;
    if ( !alreadyDecided && this.ObjectToTransport != null )
        alreadyDecided = true;
    // A null or empty command queue does not decide anything; only a queue whose head is a
    // non-Attack command does.
    if ( !alreadyDecided && this.CurrentCommands != null && this.CurrentCommands.Count > 0 && this.CurrentCommands[ 0 ].Type != UnitCommandType.Attack )
        alreadyDecided = true;

    // Movement owned by another order resets the flag, so losing a target later cannot clear that
    // order's destination.
    if ( alreadyDecided )
    {
        this.IWasChasingSomethingLastTimeIChecked = false;
        return;
    }
    //i still want to be killing something

    if (this.ObjectToKill != null
        && this.ShouldChaseObjectToKill 
        && this.ObjectToKill.Health > 0
        && !this.ObjectToKill.ToBeRemoved
        && (this.UnitData.ShotIsSniper ? this.ObjectToKill.HealthAfterSniperShots : this.ObjectToKill.HealthAfterNonSniperShots) > -this.UnitData.AttackPower2x
        )
    { 
        // Reached only for a live target that is not being removed and whose projected health
        // after shots already in flight is above -AttackPower2x; e.g. with AttackPower2x 200, a
        // projection of -150 keeps the chase and -250 does not.
        this.IWasChasingSomethingLastTimeIChecked = true;
        return; //sure, off chasin'
    }
    // Only a destination that was set while chasing gets cleared; a destination from a plain move
    // order left the flag false and survives.
    if ( this.IWasChasingSomethingLastTimeIChecked )
    { //what was it chasing... and then it isn't anymore, so
        this.ClearDestination( true );
        this.IWasChasingSomethingLastTimeIChecked = false;
    }
}} partial class ForegroundObject { public void ChaseObjectToKill(Int32 HitPercentToUse)
{
    // Same once-per-game-second throttle as CheckIfIShouldStopChasing, but it uses its own
    // timestamp, so both can run in the same second.
    if (this.LastChaseObjectToKillGameSecond >= Game.Instance.GameSecond)
        return;
    this.LastChaseObjectToKillGameSecond = Game.Instance.GameSecond;

    // Same worthiness test as the chase check, written as its negation; a projection exactly equal
    // to -AttackPower2x passes this one.
    if (this.ObjectToKill == null
        || !this.ShouldChaseObjectToKill
        || this.ObjectToKill.Health <= 0
        || this.ObjectToKill.ToBeRemoved
        || ( (this.UnitData.ShotIsSniper ? this.ObjectToKill.HealthAfterSniperShots : this.ObjectToKill.HealthAfterNonSniperShots) < -this.UnitData.AttackPower2x ))
        return;

    // Any wait point is replaced with a (0, 0) point, because the unit is about to act on its
    // target.
    if (!Mat.IsPointEmpty(this.WaitPoint))
        this.WaitPoint = ZenmevelPoint.Create( 0, 0 );

    // Units with a RetreatRange keep a distance made of that range plus both units' lone-unit
    // radii; e.g. 500 + 40 + 60 keeps them 600 apart.
    if (this.UnitData.RetreatRange > 0)
    {
        Int32 distance = Mat.VeryBasicWrongRange(LocationCenter, ObjectToKill.LocationCenter);
        Int32 rangeToKeep = UnitData.RetreatRange + UnitData.LoneUnitRadius + ObjectToKill.UnitData.LoneUnitRadius;
        if (distance < rangeToKeep)
        {
            //yet they're too close to the target, so go ahead and move!
            ZenmevelPoint newDestination;
            // Under 10 units apart, the new point is built from the angle between the two centers,
            // offset from this unit's own center by rangeToKeep through sin and cos; otherwise
            // Mat.GetPointOnLine gives the point rangeToKeep along the line from the target's
            // center toward this unit.
            if (distance < 10)
            {
                FInt angle = Mat.AngleBetweenPointsRadians(ObjectToKill.LocationCenter, LocationCenter);
                newDestination = LocationCenter;
                newDestination.Y += (rangeToKeep * Mat.Sin(angle)).IntValue;
                newDestination.X += (rangeToKeep * Mat.Cos(angle)).IntValue;
            }
            else
                newDestination = Mat.GetPointOnLine(ObjectToKill.LocationCenter, LocationCenter, rangeToKeep);
            // A unit that is too close moves this tick and skips all of the attack handling below.
            SetDestination(newDestination, false, false);
            return;
        }
        else
        {
            //OK, they're in a good place, so we're done
            if (UnitData.ShotIsSniper)
                ClearDestination(true); //sniper shots do not need to go about chasing
        }
    }

    //now handle actual attack cases
    if (!this.UnitData.ShotIsSniper)//but for sniper shots, this is handled above because we perhaps don't want to attack too close
    {
        // Explosive units skip the hit-percent step, so LastChaseObjectToKillHitPercent keeps its
        // older value when the later branches read it.
        if (this.UnitData.ExplosionRange <= 0) //for explosions, we don't care about hit percent
        {
            // A negative argument means the hit percent must be worked out now, against the
            // target's protecting force field unless this unit is immune to force fields.
            if (HitPercentToUse < 0)
            {
                var ff = (this.UnitData.IsImmuneToForceFields) ? null : this.ObjectToKill.ProtectingForceField;
                if (ff != null)
                    this.LastChaseObjectToKillHitPercent = ff.GetForceFieldHitPercent(this, -1);
                else
                    this.LastChaseObjectToKillHitPercent = this.ObjectToKill.GetHitPercent(this, -1, false);
            }
            else
                this.LastChaseObjectToKillHitPercent = HitPercentToUse;
            // A negative hit percent ends this step with no movement.
            if (this.LastChaseObjectToKillHitPercent < 0)
                return;
        }

        // The branches are exclusive and the first match wins; AI units with AIClosesOnTargets
        // head straight in while the gap between edges (center distance minus both radii) exceeds
        // AttackRangeQuarter.
        if (this.UnitData.AIClosesOnTargets && this.Player.Type == PlayerType.AI && Mat.VeryBasicWrongRange(LocationCenter, ObjectToKill.LocationCenter) - (UnitData.LoneUnitRadius + ObjectToKill.UnitData.LoneUnitRadius) > UnitData.AttackRangeQuarter)
            SetDestination(ObjectToKill.LocationCenter, false, false);
        else if (this.UnitData.ClosesAttackDistanceTo > 0)
        {
            // Unlike the branch above, this compares raw center distance, with no radii
            // subtracted.
            if (Mat.VeryBasicWrongRange(LocationCenter, ObjectToKill.LocationCenter) > UnitData.ClosesAttackDistanceTo)
                SetDestination(ObjectToKill.LocationCenter, false, false);
        }
        else if (this.UnitData.ExplosionRange > 0 && UnitData.ExplosionsEqualsDeath)
            SetDestination(ObjectToKill.LocationCenter, false, false);
        else if (this.LastChaseObjectToKillHitPercent < 90
            || ( this.TractorBeamObjects != null
            && !this.ObjectToKill.UnitData.IsImmuneToTractorBeams
            && this.ObjectToKill.HeldByTractorBeam == null
            && this.UnitData.NumberTractorBeams > this.TractorBeamObjects.Count ))
        {
            //keep on chasing it with ANY amount of damage. Or with a tractor beam
            Boolean ignoreAttackRange = this.UnitData.AttackRange <= -1000;
            // Reached when the hit percent is under 90, or when a tractor beam slot is free and
            // the target can be grabbed; an AttackRange of -1000 or below sets ignoreAttackRange,
            // which forces the move below at any distance.
            Int32 distance = Mat.ApproxDistanceBetweenPointsFast( this.LocationCenter, this.ObjectToKill.LocationCenter, this.UnitData.AttackRange );
            // A teleporting target that is out of range is dropped only when the unit is not
            // free-roaming (or is AI-owned or not in Normal status), and only if
            // BestObjectsToKillWorking holds at least one target that does not teleport.
            if (ObjectToKill.UnitData.UsesTeleportation && distance > this.UnitData.AttackRange)
            { //they're not in our range, and can teleport anyway
                if ((!this.IsFreeRoaming || (this.Player != null && (this.Player.Type == PlayerType.AI || this.ActionStatus != ActionStatus.Normal))))
				{ //unless it is a free roaming ship, in which case we want it to wait forever, because otherwise it gets confused and spends ages chasing an enemy ship
					Boolean hasOtherTargets = false;
					if (this.BestObjectsToKillWorking != null)
					{
						for (Int32 i = 0; i < this.BestObjectsToKillWorking.Count; i++)
						{
							if (!this.BestObjectsToKillWorking[i].UnitData.UsesTeleportation)
							{
								hasOtherTargets = true;
								break;
							}
						}
					}
					if (hasOtherTargets)
						this.SetObjectToKill(null, false, "tpt", true);
				}
            }
            // The ObjectToKill null check guards against the target having been cleared just
            // above; example: center distance 900 with radii 200 and 250 leaves a 450 gap, which
            // is over 400, so the unit moves.
            if (this.ObjectToKill != null && (ignoreAttackRange || distance - (this.UnitData.LoneUnitRadius + this.ObjectToKill.UnitData.LoneUnitRadius) > 400))
            {
                this.SetDestination(this.ObjectToKill.LocationCenter, false, false);
            }
        }
        else
        {
            // A hit percent of 90 or more with no tractor-beam work left means the unit fires from
            // where it stands: any destination is dropped and an AI refresh is flagged.
            if ( !Mat.IsPointEmpty( this.DestinationPoint ) )
            {
                //we have a good attack, so ignore that movement destination, if there was one [but when we don't have a good attack we want to pursue anyway]
                this.ClearDestination( true );
                this.IsAIRefreshNeeded = true;
            }
        }
    }
}} partial class ForegroundObject { private Int32 FireAtObject(ForegroundObject ObjectToFireAt, Int32 OffsetAmount, FInt OffsetAngle, FInt EmissionDelayInPartOfASecond)
{
    // Returns -1 when no shot can be made, 100 when the target is already doomed, -1 after a
    // countered shot, and otherwise the hit percent from the force-field or direct branch, which
    // can be 0 or less on a miss.
    if (ObjectToFireAt == null)
        return -1;
    // A fully cloaked target can be fired at only by a unit that insta-kills cloaked ships, and
    // only when the target allows cloaking insta-kills.
    if (ObjectToFireAt.CloakingLevel == CloakingLevel.Full)
        if (!this.UnitData.InstaKillsCloakedShips || !ObjectToFireAt.UnitData.CanBeCloakingInstaKilled)
            return -1;

    // Same overkill test used when chasing, skipped while IntentionallyOverkilling; the 100 return
    // fires nothing and starts no recharge.
    if (ObjectToFireAt.Health <= 0 || ObjectToFireAt.ToBeRemoved
        || (!this.IntentionallyOverkilling && (this.UnitData.ShotIsSniper ? ObjectToFireAt.HealthAfterSniperShots : ObjectToFireAt.HealthAfterNonSniperShots) < -this.UnitData.AttackPower2x) )
    { //already dead, we had some great pewpew, perhaps by someone else
        return 100;
    }

    // A self-damaging unit that is manually targeted, or that grants positive AI progression on
    // death, refuses any shot whose AttackPower exceeds its own health, and also drops its target.
    if (this.UnitData.IsSelfDamaging)
        if (this.UnitData.MustBeManuallyTargeted || this.UnitData.PositiveAIProgressionOnDeath > 0)
            if ( this.UnitData.AttackPower > this.Health )
            {
                SetObjectToKill(null, false, "sd", false);
                return -1;
            }

    // Each shot adds its own random fractional part to the emission delay, so shots fired in the
    // same tick do not all share the given delay.
    EmissionDelayInPartOfASecond += FInt.FromParts(0, Game.Instance.GameRandom.Next(100, 800));
    Int32 hitPercent = 0;
    Boolean forceFieldHit = false;
    // A target on another planet gets no shot, and no recharge is started.
    if (ObjectToFireAt.CurrentPlanet != this.CurrentPlanet)
        return -1;
    ForegroundObject forceFieldToUse = null;
    ForegroundObject counterShooterToUse = null;
    ForegroundObject counterShooterOrigin = null;
    // Blocker order: the counter-shooter for this shot type first, then the target's force field
    // unless this unit is immune, then the counter-missile again, then ProtectingCounterAll for
    // any counterable shot.
    if (this.UnitData.ShotCanBeCountered)
    {
        if (this.UnitData.ShotIsMissile)
            counterShooterToUse = ObjectToFireAt.ProtectingCounterMissile;
        else if (this.UnitData.ShotIsDarkMatter)
            counterShooterToUse = ObjectToFireAt.ProtectingCounterDarkMatter;
        else if (this.UnitData.ShotIsSniperBlockable)
            counterShooterToUse = ObjectToFireAt.ProtectingCounterSniper;
    }
    if (counterShooterToUse == null
        && !this.UnitData.IsImmuneToForceFields)
        forceFieldToUse = ObjectToFireAt.ProtectingForceField;
    if (counterShooterToUse == null
        && forceFieldToUse == null
        && this.UnitData.ShotIsMissile
        && this.UnitData.ShotCanBeCountered)
        counterShooterToUse = ObjectToFireAt.ProtectingCounterMissile;
    // Both fallbacks require no force field, so at most one of counterShooterToUse and
    // forceFieldToUse ends up set.
    if (counterShooterToUse == null
        && forceFieldToUse == null
        && this.UnitData.ShotCanBeCountered)
        counterShooterToUse = ObjectToFireAt.ProtectingCounterAll;

    // Because the force field was looked up only when no counter was found, clearing a
    // shot-attracting counter here sends the shot to the direct-hit branch; for units that force
    // fields affect, that counter is kept as counterShooterOrigin to receive the damage.
    if (counterShooterToUse != null && counterShooterToUse.UnitData.AttractsAllIncomingShots) {
        if (!this.UnitData.IsImmuneToForceFields) {//this one can be taken by a target or its force field
            counterShooterOrigin = counterShooterToUse;
            counterShooterToUse = null;
        } else
            counterShooterToUse = null;
    }

    // A countered shot builds two objects, the attacker's shot aimed at the target and the
    // counter-shooter's bash aimed at that shot; neither carries damage here.
    if (counterShooterToUse != null)
    {
            // Countered shots are not simulated while the unit chart is being exported.
            if (Game.Instance.IsExportingUnitRelativeChart)
                return -1;
            // This hit percent only decides whether anything is fired; a negative value means no
            // shot.
            hitPercent = ObjectToFireAt.GetHitPercent(this, -1, true);
            if (hitPercent < 0)
                return -1;

            // Railguns return before any object is created, so they start no recharge either.
            if (this.UnitData.ShotType == ForegroundObjectType.ShotRailgun) {
                return -1;
            }
            // The method reports -1 after a countered shot, whatever hit percent was found.
            hitPercent = -1;
            forceFieldHit = false;

            OtherObject shot = DatabaseContent.GetNewReusableObject( this.LocationCenter.X, this.LocationCenter.Y, this.CurrentPlanet, this.UnitData.ShotType );
            shot.DestinationPoint = ObjectToFireAt.LocationCenter;
            shot.SetShotObjectToKill( ObjectToFireAt, null, true, 0, 0, null );
            shot.ShotFrom = shot.LocationCenter;
            shot.ShotBy = this;
            shot.RemainingEmissionDelayInPartsOfASecond = EmissionDelayInPartOfASecond;

            // The shot's range is the attack range plus this unit's own radius.
            shot.ShotAttackRange = this.UnitData.AttackRange + this.UnitData.LoneUnitRadius;

            shot.ShotBlockedCenter = counterShooterToUse.LocationCenter;
            shot.ShotBlockedRadius = counterShooterToUse.UnitData.CounterShooterRadius;

            OtherObject counterShooterBash = DatabaseContent.GetNewReusableObject(counterShooterToUse.LocationCenter.X, counterShooterToUse.LocationCenter.Y, counterShooterToUse.CurrentPlanet, counterShooterToUse.UnitData.ShotType);
            counterShooterBash.DestinationPoint = shot.LocationCenter;
            // The second argument makes the bash target the shot object instead of a unit.
            counterShooterBash.SetShotObjectToKill(null, shot, false, 0, 0, null);
            counterShooterBash.ShotFrom = counterShooterToUse.LocationCenter;
            // The bash is credited to the defended target, and its range uses that target's attack
            // range and radius.
            counterShooterBash.ShotBy = ObjectToFireAt;
            counterShooterBash.RemainingEmissionDelayInPartsOfASecond = EmissionDelayInPartOfASecond;

            counterShooterBash.ShotAttackRange = ObjectToFireAt.UnitData.AttackRange + ObjectToFireAt.UnitData.LoneUnitRadius;

            if (counterShooterToUse.UnitData.RotatesToTarget)
                counterShooterToUse.RotationRadians = Mat.AngleBetweenPointsRadians( counterShooterToUse.LocationCenter, shot.LocationCenter );

            // OffsetAngle is in degrees, converted by PI/180; e.g. OffsetAmount 20 at 90 degrees
            // moves the start by (0, 20); ShotFrom was set before this, so it stays at the
            // unoffset center.
            if (OffsetAmount > 0)
            {
                ZenmevelPoint result = shot.LocationCenter;
                Int32 xOffset = ( OffsetAmount * Mat.Cos( Mat.PI * OffsetAngle / 180 ) ).IntValue;
                Int32 yOffset = ( OffsetAmount * Mat.Sin( Mat.PI * OffsetAngle / 180 ) ).IntValue;
                result.X += xOffset;
                result.Y += yOffset;
                shot.LocationCenter = result;
            }

            // Sounds play only for the planet being viewed; a shooter not on the local player's
            // team uses the sound name with an "Enemy" suffix, and each of the two shots is judged
            // on its own.
            if ( this.CurrentPlanet == Game.Instance.CurrentPlanet && !Game.Instance.IsExportingUnitRelativeChart )
            {
                var shotSound = shot.GetShotSound();
                if ( !Player.AreSameTeam(Game.Instance.LocalPlayerNumber, this.PlayerNumber ) )
                    Game.Instance.PlaySound( shotSound + "Enemy", SoundType.Weapon );
                else
                    Game.Instance.PlaySound( shotSound, SoundType.Weapon );
                shotSound = counterShooterBash.GetShotSound();
                if ( !Player.AreSameTeam( Game.Instance.LocalPlayerNumber, counterShooterToUse.PlayerNumber ) )
                    Game.Instance.PlaySound( shotSound + "Enemy", SoundType.Weapon );
                else
                    Game.Instance.PlaySound( shotSound, SoundType.Weapon );
            }

            // Once countered, the attacker lets go of this target if it was its ObjectToKill.
            if ( this.ObjectToKill == ObjectToFireAt )
                this.SetObjectToKill( null, false, "canh", true );

            this.SetRecharge( true, true );
    }
    else if (forceFieldToUse != null)
    {
        // The hit percent is taken against the force field; only a positive value counts as a hit,
        // and a miss creates nothing and starts no recharge.
        hitPercent = forceFieldToUse.GetForceFieldHitPercent(this, -1);
        forceFieldHit = hitPercent > 0; //this is valid for checking the AI's state, but not anything else!
        if (forceFieldHit)
        {
            // The shield's health is read here because it caps self-damage further down.
            Int32 originalShield = forceFieldToUse.Health;
            Int32 damage = forceFieldToUse.GetAttackPowerAgainstThis(this);
            // Damage is capped at the field's MaxHealth; e.g. power 5000 against a field with 3000
            // max gives 3000, which drops to 750 when the attacker sits under a strong field that
            // is not ship-based.
            if (damage > forceFieldToUse.UnitData.MaxHealth)
                damage = forceFieldToUse.UnitData.MaxHealth;
            if (this.ProtectingStrongForceField != null && !this.ProtectingStrongForceField.UnitData.IsShipBasedForceField)
                damage /= 4; //things protected by a tesseract field take less damage from the force field

            //create the "shot" locally
            OtherObject shot = DatabaseContent.GetNewReusableObject(this.LocationCenter.X, this.LocationCenter.Y, this.CurrentPlanet, this.UnitData.ShotType);
            shot.DestinationPoint = forceFieldToUse.LocationCenter;
            shot.ShotAttackRange = this.UnitData.AttackRange + this.UnitData.LoneUnitRadius;
            // The shot still names ObjectToFireAt as its target, passes forceFieldToUse as the
            // field being hit, and carries no engine drain.
            shot.SetShotObjectToKill(ObjectToFireAt, null, false, damage, 0, forceFieldToUse);
            shot.ShotFrom = shot.LocationCenter;
            shot.ShotBy = this;
            shot.RemainingEmissionDelayInPartsOfASecond = EmissionDelayInPartOfASecond;

            // The blocking circle is the field's current radius for units that create force
            // fields; for other protectors it is the target's own radius and center.
            if (forceFieldToUse.UnitData.CreatesForceField) {
                shot.ShotBlockedRadius = forceFieldToUse.CurrentForceFieldRadius;
                shot.ShotBlockedCenter = forceFieldToUse.LocationCenter;
            } else {
                shot.ShotBlockedRadius = ObjectToFireAt.UnitData.LoneUnitRadius;
                shot.ShotBlockedCenter = ObjectToFireAt.LocationCenter;
            }

            if (OffsetAmount > 0)
            {
                ZenmevelPoint result = shot.LocationCenter;
                Int32 xOffset = (OffsetAmount * Mat.Cos(Mat.PI * OffsetAngle / 180)).IntValue;
                Int32 yOffset = (OffsetAmount * Mat.Sin(Mat.PI * OffsetAngle / 180)).IntValue;
                result.X += xOffset;
                result.Y += yOffset;
                shot.LocationCenter = result;
            }

            // Vampire healing uses the full calculated damage at fire time, before the shot lands.
            if (this.UnitData.IsVampire && damage > 0)
            {
                Int32 oldHealth = this.Health;
                this.SetHealth(this.Health + damage, false);
            }

            // Example: damage 800 against a shield with 300 health costs the attacker 300; if that
            // kills it, the target's player gets the score and kill stat (unless that target is a
            // minor faction), and DyingActions runs with the target's player as killer.
            if (this.UnitData.IsSelfDamaging && this.Health > 0 && damage > 0)
            {
                Int32 selfDamage = damage;
                // Self damage is limited to the force field's remaining health, which the shot hits.
                if (selfDamage > originalShield)
                    selfDamage = originalShield;
                this.SetHealth(this.Health - selfDamage, false);
                if (this.Health <= 0)
                {
                    this.Explode();
                    this.SetToBeRemoved(true, true);
                    if (ObjectToFireAt.ActionStatus != ActionStatus.MinorFaction)
                    {
                        ObjectToFireAt.Player.Score += this.UnitData.KillScore;
                        ObjectToFireAt.Player.Stats.LogKilledShip(Type, ObjectToFireAt.Type);
                    }
                    if ( this.ActionStatus != ActionStatus.MinorFaction )
                        this.Player.Stats.LogLostShip( this.Type );
                    DyingActions(ObjectToFireAt.PlayerNumber);
                }
            }

            // Instant weapons (blades, beams, railguns) and chart export resolve the hit at once
            // and remove the shot object; other shots are left to travel.
            if (this.UnitData.ShotIsBlades || this.UnitData.ShotIsBeamWeapon || this.UnitData.ShotIsRailgun || Game.Instance.IsExportingUnitRelativeChart)
            {
                shot.DoShotHit();
                Game.Instance.RemoveOtherObject(shot);
            }

            if (this.CurrentPlanet == Game.Instance.CurrentPlanet && !Game.Instance.IsExportingUnitRelativeChart)
            {
                var shotSound = shot.GetShotSound();
                if (!Player.AreSameTeam(Game.Instance.LocalPlayerNumber, this.PlayerNumber))
                    Game.Instance.PlaySound(shotSound + "Enemy", SoundType.Weapon);
                else
                    Game.Instance.PlaySound(shotSound, SoundType.Weapon);
            }

            SetRecharge(true, true);
        }
    }
    else
    { //no blockers between us and it, so just attack
        // Direct hit: the hit percent comes from the target itself, and a value of 0 or below
        // creates no shot and starts no recharge.
        hitPercent = ObjectToFireAt.GetHitPercent(this, -1, true);
        forceFieldHit = hitPercent > 0; //this is valid for checking the AI's state, but not anything else!

        Int32 damage = 0;
        Int32 drain = 0;
        Boolean isInstaKilling = false;
        if (forceFieldHit)
        {
            // Damage is capped at the target's MaxHealth and quartered under a strong
            // non-ship-based field around the attacker, except for blades.
            damage = ObjectToFireAt.GetAttackPowerAgainstThis(this);
            if (damage > ObjectToFireAt.UnitData.MaxHealth)
                damage = ObjectToFireAt.UnitData.MaxHealth;
            if (damage > 0 && this.ProtectingStrongForceField != null && !this.UnitData.ShotIsBlades && !this.ProtectingStrongForceField.UnitData.IsShipBasedForceField)
                damage /= 4; 

	        //This handles moving the shot over to the direct hit launcher
            if ( counterShooterOrigin != null && counterShooterOrigin.Health > 0 && !counterShooterOrigin.ToBeRemoved )
			{
                // The damage was already worked out against the original target; only the
                // recipient changes, and the checks below read the new recipient.
                ObjectToFireAt = counterShooterOrigin;
			}

            // With a nonzero floor, drain is limited to the engine health left above that floor;
            // e.g. EngineHealth 1000, 0.30 left after in-flight shots and a 0.25 floor give a cap
            // of 50, so a strength of 80 becomes 50.
            drain = this.UnitData.EngineDamageStrength;
            if (drain > 0 && this.UnitData.EngineDamagePercentFloor != Mat.Zero)
            {
                FInt realDrain = ObjectToFireAt.EngineHealthPercentageAfterShots - this.UnitData.EngineDamagePercentFloor;
                if (realDrain < Mat.Zero)
                    drain = 0;
                else
                {
                    Int32 cappedDrain = ( (FInt)ObjectToFireAt.UnitData.EngineHealth * realDrain ).ToInt();
                    // A positive remainder that rounds down to 0 still allows a drain of 1; a
                    // remainder of exactly zero allows none.
                    if (cappedDrain == 0 && realDrain != Mat.Zero)
                        cappedDrain = 1;
                    if (drain > cappedDrain)
                        drain = cappedDrain;
                }
            }
            // Any of the three insta-kill rules sets damage to twice the recipient's current
            // health, marks the shot, and drops the attacker's target.
            if (damage > 0)
                if ((this.UnitData.InstaKillsLowerShips && ObjectToFireAt.UnitData.InstaKillShipLevel <= this.UnitData.ShipLevel)
                    || ( (this.UnitData.InstaKillsCloakedShips && ObjectToFireAt.UnitData.CanBeCloakingInstaKilled) 
                    || (this.UnitData.InstaKillsWarheads && ObjectToFireAt.UnitData.ShipType == ShipType.Launched_Missile) ) )
                {
                    damage = ObjectToFireAt.Health + ObjectToFireAt.Health; 
                    isInstaKilling = true; //don't bother targeting this thing anymore -- it will die anyway.
                    SetObjectToKill(null, false, "ghp", true);
                }

            if (this.UnitData.IsVampire && damage > 0)
            {
                Int32 oldHealth = this.Health;
                this.SetHealth(this.Health + damage, false);
            }

            // Self-damage here is capped at the recipient's current health; e.g. an insta-kill on
            // a 400-health target deals 800 but costs the attacker only 400.
            if (this.UnitData.IsSelfDamaging && this.Health > 0 && damage > 0)
            {
                Int32 selfDamage = damage;
                if (selfDamage > ObjectToFireAt.Health)
                    selfDamage = ObjectToFireAt.Health;
                this.SetHealth(this.Health - selfDamage, false);
                if (this.Health <= 0)
                {
                    this.Explode();
                    this.SetToBeRemoved(true, true);
                    if (ObjectToFireAt.ActionStatus != ActionStatus.MinorFaction)
                    {
                        ObjectToFireAt.Player.Score += this.UnitData.KillScore;
                        ObjectToFireAt.Player.Stats.LogKilledShip(Type, ObjectToFireAt.Type);
                    }
                    DyingActions(ObjectToFireAt.PlayerNumber);
                    if (this.ActionStatus != ActionStatus.MinorFaction)
                        this.Player.Stats.LogLostShip(this.Type);
                }
            }

            // Replicators bank each hit's damage, doubled insta-kill values included, as build
            // points; the cost is subtracted even when no command is sent, and AI-owned units skip
            // the request whenever the random draw is under 10.
            if (this.UnitData.ReplicatesAtBuildPointCount > 0)
            {
                this.InternalBuildPoints += damage;
                if (this.HasEnoughBuildPointsToReplicate() && this.HasEnoughHealthToReplicate())
                {
                    this.InternalBuildPoints -= this.GetEffectiveBuildPointsToReplicate();
                    //do the replicate now!
                    if (Game.Instance != null && Game.Instance.IsGameHost && this.Player != null)
                    {
                        if ( this.Player.Type != PlayerType.AI || Configuration.PermanentRandom.Next( 0, 100 ) >= 10 )
                        {
                            GameCommand command = GameCommand.Create(GameCommandType.ReplicateUnit, false);
                            command.Fill(-1, this.FGObjectNumber);
                            Game.Instance.RequestGameCommand(command);
                        }
                    }

                }
            }
        }
        // Damage is only computed when forceFieldHit is true, so a miss skips this block entirely
        // and the method returns the non-positive percent.
        if ((damage > 0 || forceFieldHit)) //treat force field hits, even with no power, as a full hit
        { //handle on-hit weapons fire below, using an other-object
            OtherObject shot = DatabaseContent.GetNewReusableObject(LocationCenter.X, LocationCenter.Y, CurrentPlanet, UnitData.ShotType);
            shot.DestinationPoint = ObjectToFireAt.LocationCenter;
            shot.ShotBy = this;
            shot.RemainingEmissionDelayInPartsOfASecond = EmissionDelayInPartOfASecond;
            shot.ShotAttackRange = this.UnitData.AttackRange + this.UnitData.LoneUnitRadius;
            shot.SetShotObjectToKill(ObjectToFireAt, null, !forceFieldHit, damage, drain, null);
            shot.ShotFrom = shot.LocationCenter;

            // Carries the insta-kill mark onto the shot.
            shot.IsInstaKilling = isInstaKilling;

            if (OffsetAmount > 0)
            {
                ZenmevelPoint result = shot.LocationCenter;
                Int32 xOffset = (OffsetAmount * Mat.Cos(Mat.PI * OffsetAngle / 180)).IntValue;
                Int32 yOffset = (OffsetAmount * Mat.Sin(Mat.PI * OffsetAngle / 180)).IntValue;
                result.X += xOffset;
                result.Y += yOffset;
                shot.LocationCenter = result;
            }

            if (this.UnitData.ShotIsBlades || this.UnitData.ShotIsBeamWeapon || this.UnitData.ShotIsRailgun || Game.Instance.IsExportingUnitRelativeChart)
            {
                shot.DoShotHit();
                Game.Instance.RemoveOtherObject(shot);
            }

            if (this.CurrentPlanet == Game.Instance.CurrentPlanet && !Game.Instance.IsExportingUnitRelativeChart)
            {
                var shotSound = shot.GetShotSound();
                if (!Player.AreSameTeam(Game.Instance.LocalPlayerNumber, this.PlayerNumber))
                    Game.Instance.PlaySound(shotSound + "Enemy", SoundType.Weapon);
                else
                    Game.Instance.PlaySound(shotSound, SoundType.Weapon);
            }

            SetRecharge(true, true);
        }
    }
    return hitPercent;
}} partial class ForegroundObject { public void DyingActions(Int32 KillingPlayer)
{
    // Objects with no planet, and chart export, get no death effects.
    if (this.CurrentPlanet == null || Game.Instance.IsExportingUnitRelativeChart)
        return;

    // Reserve-ship spawning needs a valid killer and runs only on the host; the ships are bought
    // for the killing player.
    if (UnitData.SpawnsShipsOnDeath && KillingPlayer >= 0 && Game.Instance.IsGameHost )
    {
        Player ply = Game.Instance.players[KillingPlayer];
        Buy buyCategory = null;
		
        // The budget is 600 cap points; a ship that uses ship cap with a multiplier of 2 costs
        // 0.5, so a category of only such types would spawn 1200 ships.
        FInt shipCap = (FInt)600;
        switch (Type)
        {
            case ForegroundObjectType.ZenithReserveShipsI:
                buyCategory = DatabaseContent.BuyCategories[BuyCategory.ZenithI];
                break;
            case ForegroundObjectType.ZenithReserveShipsII:
                buyCategory = DatabaseContent.BuyCategories[BuyCategory.ZenithII];
                break;
            case ForegroundObjectType.ZenithReserveShipsIII:
                buyCategory = DatabaseContent.BuyCategories[BuyCategory.ZenithIII];
                break;
            case ForegroundObjectType.ZenithReserveShipsIV:
                buyCategory = DatabaseContent.BuyCategories[BuyCategory.ZenithIV];
                break;
            case ForegroundObjectType.ZenithReserveShipsV:
                buyCategory = DatabaseContent.BuyCategories[BuyCategory.ZenithV];
                break;
            default:
                break;
        }
        // Types outside the five reserve cases leave buyCategory null, and nothing spawns.
        if (buyCategory != null)
        {
            ForegroundUnitType fgType = null;
			
			FInt shipCapDecrement = Mat.One;
            // The loop ends once shipCap reaches zero or below.
            while (shipCap > 0)
            {
				// Each spawn picks a random subtype of the category from the killer's unit types.
				fgType = ply.UnitTypes[buyCategory.SubTypes[Configuration.PermanentRandom.Next(0, buyCategory.SubTypes.Count)]];

				if ( !fgType.UsesShipCap )
					shipCap -= shipCapDecrement;
				else if ( fgType.ShipCapMultiplier != Mat.One )
					shipCap -= shipCapDecrement / fgType.ShipCapMultiplier;
				else
					shipCap -= shipCapDecrement;
				
                GameCommand command = GameCommand.Create(GameCommandType.AIBuyShip, false);
                // Each ship is requested at this object's planet and center.
                command.Fill(-1, (Int32)fgType.Type, ply.Number, CurrentPlanet.PlanetNumber, LocationCenter.X, LocationCenter.Y, -33);

                Game.Instance.RequestGameCommand(command);
            }
        }
    }
    // Unlike the spawns above, this is not limited to the host, and it writes straight into the
    // killer's stores; only DistributionNode produces nonzero amounts, and other types add 0.
    if (UnitData.SpawnsResourcesOnDeath && KillingPlayer >= 0)
    {
        Int32 metal = 0;
        Int32 crystal = 0;
        switch (Type)
        {
            case ForegroundObjectType.DistributionNode:
                metal = Game.Instance.GameRandom.Next(MAX_COLLISION_RANGE, 200000);
                crystal = Game.Instance.GameRandom.Next(MAX_COLLISION_RANGE, 200000);
                // A draw above 80 flips both amounts to negative halves, e.g. 120000 metal becomes
                // -60000, and the message shows the signed values.
                if (Game.Instance.GameRandom.Next(0, 100) > 80)
                { // funny
                    metal = -metal / 2;
                    crystal = -crystal / 2;
                    ZenmevelGUIManager.Instance.AddLocalMessage(new TextLine(string.Empty, Language.Current.GetValue("TrojanDistributionFound") + metal.ToString("#,##0") + " " + Language.Metal + Language.Current.GetValue("DistributionFoundAnd") + crystal.ToString("#,##0") + " " + Language.Crystal, FontType.ChatText, ColorMath.Gold));
                }
                else
                {
                    ZenmevelGUIManager.Instance.AddLocalMessage(new TextLine(string.Empty, Language.Current.GetValue("DistributionFound") + metal.ToString("#,##0") + " " + Language.Metal + Language.Current.GetValue("DistributionFoundAnd") + crystal.ToString("#,##0") + " " + Language.Crystal, FontType.ChatText, ColorMath.Gold));
                }
                break;
        }
        Player p = Game.Instance.players[KillingPlayer];
        p.StoredMetal += metal;
        p.StoredCrystal += crystal;
    }

    // The dropped unit belongs to this object's own player, not the killer, and appears at its
    // center.
    if (this.UnitData.DropsOnDeath != ForegroundObjectType.None && Game.Instance.IsGameHost)
    {
        GameCommand command = GameCommand.Create(GameCommandType.AIBuyShip, false);
        command.Fill(-1, (Int32)this.UnitData.DropsOnDeath, this.PlayerNumber, CurrentPlanet.PlanetNumber, this.LocationCenter.X, this.LocationCenter.Y, -1);  //special form of death kill code
        Game.Instance.RequestGameCommand(command);
    }
}} partial class ForegroundObject { public void SetRecharge(Boolean SetLastShotFired, Boolean ShouldSuspendCloaking)
{
    // HasBeenFiringAtSameTargetSinceSecond is set only while it is 0, so it keeps the first second
    // of a firing streak.
    if (SetLastShotFired)
    {
        this.LastShotFiredGameSecond = Game.Instance.GameSecond;
        if (this.HasBeenFiringAtSameTargetSinceSecond == 0)
            this.HasBeenFiringAtSameTargetSinceSecond = Game.Instance.GameSecond;
    }
    // Recharge is only raised to the full AttackRechargeSeconds, never shortened; if it is already
    // there, cloaking is left alone too.
    if (this.RechargeSeconds >= this.UnitData.AttackRechargeSeconds)
        return;
    this.RechargeSeconds = this.UnitData.AttackRechargeSeconds;
    this.FullRechargeSeconds = this.RechargeSeconds;
    if (ShouldSuspendCloaking)
    {
        if (this.UnitData.HasCloaking || this.CloakingBoostedCount > 0)
        {
            // Cloaking stays suspended for the recharge plus 8 seconds, e.g. 3 + 8 = 11, and an
            // existing longer suspension is kept.
            Int32 suspension = this.FullRechargeSeconds + 8;
            if (suspension > this.CloakingRechargeSeconds)
                this.CloakingRechargeSeconds = suspension;
        }
    }
}} partial class ForegroundObject { public void ProcessAbstractedAutoFactoryLogic()
{
    if (this.CurrentPlanet == null)
        return;

    // Points grow by one step per call while below the stored maximum, so the last step can
    // overshoot it; e.g. a warden in full cold storage with 6 human extractors gains 100 + 12.
    if (this.InternalBuildPoints < this.UnitData.AbstractedAutoFactoryMaxBuildPointsStored)
    {
        if (this.CurrentPlanet.IsFullColdStorage)
        {
            this.InternalBuildPoints += 100;
            if (this.UnitData.IsPreservationWarden)
                this.InternalBuildPoints += Game.Instance.LastNumberOfHumanControlledExtractors * 2;
        }
        else
        {
            this.InternalBuildPoints += 50;
            if (this.UnitData.IsPreservationWarden)
                this.InternalBuildPoints += Game.Instance.LastNumberOfHumanControlledExtractors;
        }
    }

    // Integer division; e.g. 1250 points at 300 per ship gives 4 ships, which must reach the
    // minimum before anything can spawn.
    Int32 numberToSpawn = this.InternalBuildPoints / this.UnitData.AbstractedAutoFactoryBuildPointsPerShip;
    if (numberToSpawn >= this.UnitData.AbstractedAutoFactoryMinimumShipsForSpawn)
    {
        // The early returns here and below leave the banked points untouched.
        if (this.CurrentRollup == null)
            return;

        // With no enemy military (other than mines) present and none of the special anger
        // triggers, the factory stays idle.
        if (this.CurrentRollup.EnemyMilitaryNonMines.Count <= 0
            && !this.UnitData.IsAngeredByAllyDeathOnPlanetOrLinkedPlanet
            && !this.UnitData.IsAngeredByAdjacentNonAIPlanet
            && !this.UnitData.IsAngeredByScoutProximity
            && !this.UnitData.IsPreservationWarden
            && !this.UnitData.IsRoamingEnclave
            )
            return;

        // Recent anger, either its own or its guarded object's within the last 10 seconds, counts
        // only after game second 11.
        Boolean isAngry = this.UnitData.IsAlwaysAngry;
        if (!isAngry && Game.Instance.GameSecond > 11)
        {
            if ( (Game.Instance.GameSecond - this.LastAngeredGameSecond ) < 10 )
                isAngry = true;
            if (this.GuardingObject != null)
                if ((Game.Instance.GameSecond - this.GuardingObject.LastAngeredGameSecond) < 10)
                    isAngry = true;
        }

        // Roaming enclaves and wardens become angry whenever they, or the object they guard, have
        // a target, and this also refreshes the anger timestamp.
        if (this.UnitData.IsRoamingEnclave || this.UnitData.IsPreservationWarden)
        {
            if (this.ObjectToKill != null)
            {
                isAngry = true;
                this.LastAngeredGameSecond = Game.Instance.GameSecond;
            }
            if (this.GuardingObject!=null && this.GuardingObject.ObjectToKill != null) {
                isAngry = true;
                this.LastAngeredGameSecond = Game.Instance.GameSecond;
            }
        }

        
        if (!isAngry)
        {
            // Any enemy in Normal status that is not fully cloaked and lies within 4000 causes
            // anger; listing scouts count only for units angered by scout proximity.
            ForegroundObject f;
            for (Int32 i = 0; i < this.CurrentRollup.EnemyMilitaryNonMines.Count; i++)
            {
                f = this.CurrentRollup.EnemyMilitaryNonMines[i];
                if (f.ActionStatus != ActionStatus.Normal)
                    continue;
                if (f.CloakingLevel == CloakingLevel.Full)
                    continue;
                if (f.UnitData.IsScoutForListings && !this.UnitData.IsAngeredByScoutProximity)
                    continue;

                if ( Mat.BasicRangeCheck( f.LocationCenter, this.LocationCenter, 4000 ) )
                {
                    isAngry = true;
                    this.LastAngeredGameSecond = Game.Instance.GameSecond;
                    break;
                }
            }
        }

        // thisPlayerNumber is the team identity passed to Player.AreSameTeam below; a
        // Normal-status unit with no player stops here.
        if ( !isAngry && ( this.UnitData.IsAngeredByAllyDeathOnPlanetOrLinkedPlanet || this.UnitData.IsAngeredByAdjacentNonAIPlanet || this.UnitData.IsPreservationWarden ) )
        {
            Int32 thisPlayerNumber;
            if ( this.ActionStatus == ActionStatus.Normal )
            {
                if ( this.Player == null )
                    return;
                thisPlayerNumber = this.Player.Number;
            }
            else if ( this.UnitData.MinorFactionStance == MinorFactionStance.AIAlly
                || this.UnitData.MinorFactionStance == MinorFactionStance.EnemyToAll
                || this.UnitData.MinorFactionStance == MinorFactionStance.AllyToAll )
                thisPlayerNumber = 8;
            else
                thisPlayerNumber = 0;

            Boolean isAngeredByAdjacentNonAIPlanet = this.UnitData.IsAngeredByAdjacentNonAIPlanet;

            Planet p;
            Int32 secondTemp;
            // Index -1 visits the current planet first, then each linked planet.
            for (Int32 i = -1; i < this.CurrentPlanet.LinkedPlanets.Count; i++)
            {
                if ( i == -1 )
                    p = this.CurrentPlanet;
                else
                    p = this.CurrentPlanet.LinkedPlanets[i];

                // The adjacency rule takes precedence for each planet; only when it does not fire
                // do the ally-death or warden checks run.
                if (isAngeredByAdjacentNonAIPlanet
                    && !Player.AreSameTeam(thisPlayerNumber, p.ControllingPlayer))
                { //they're the enemy
                    isAngry = true;
                    this.LastAngeredGameSecond = Game.Instance.GameSecond;
                    break;
                }
                else if (this.UnitData.IsAngeredByAllyDeathOnPlanetOrLinkedPlanet)
                {
                    if (this.Player.Type == PlayerType.AI)
                    { //currently ignores minor factions, so that it's not too depressing when the dude you're protecting dies
                        // Only slots 8 and 9 of the per-player death seconds are read, and a
                        // violent death in the last 10 seconds causes anger.
                        for( Int32 j = 8; j < 10; j++ )
                        {
                            secondTemp = p.GameSecondOfLastViolentUnitDeathByControllingPlayer[j];

                            if ( secondTemp > 0
                                && ( Game.Instance.GameSecond - secondTemp ) < 10 )
                            {
                                isAngry = true;
                                this.LastAngeredGameSecond = Game.Instance.GameSecond;
                                break;
                            }
                        }
                        if ( isAngry )
                            break;
                    }
                } else if (this.UnitData.IsPreservationWarden)
                {
                    // Wardens become angry at any crystal harvester or metal producer on the
                    // checked planets.
                    if (p.FgCrystalHarvesters.Count > 0
                        || p.FgMetalProducers.Count > 0)
                    {
                        isAngry = true;
                        this.LastAngeredGameSecond = Game.Instance.GameSecond;
                        break;
                    }
                }
            }
        }

        if (isAngry)
        {
            // The count is capped at the quasi-stored maximum, and only the host sends the
            // request.
            if (numberToSpawn > this.UnitData.AbstractedAutoFactoryMaxShipsQuasiStored)
                numberToSpawn = this.UnitData.AbstractedAutoFactoryMaxShipsQuasiStored;
            //not actually planning on likely delaying this to each host - if the host processes first in all cases, that's fine
            if (Game.Instance.IsGameHost)
            {
                GameCommand command = GameCommand.Create(GameCommandType.AutoCreateUnitOutside, false);
                command.Fill(-numberToSpawn, this.FGObjectNumber);
                Game.Instance.RequestGameCommand(command);
            }
            // Points reset on every peer, even after capping; e.g. 10 possible ships with a cap of
            // 6 spawn 6, and the surplus is lost.
            this.InternalBuildPoints = 0;
        }
    }
}}
