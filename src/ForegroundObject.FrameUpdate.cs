/*
 * Advances one unit by one frame of simulation: moving, fading through wormholes, healing or
 * attrition, and collision with enemy mines. Once per game second, a block updates the timers,
 * regeneration, attrition and healing of carried ships, and paralysis can end the frame there.
 * Frames with a full recalculation also refresh speed caps, navigation targets, command
 * completion, transport pickup, tractor beams, regenerator search and assist behaviour. The final
 * step moves toward DestinationPoint. Fields shared between frames (FullRecalculateSkipCount,
 * lastDest, LastMovedX/Y, CurrentAcceleration) let cheap frames reuse the step computed on the
 * last expensive frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

//wild mathematical craziness is happening inside this file, as it turns out

/// <summary>
/// This is the main, more dynamic part of the data for a unit. It exists on top of the UnitData portions
/// and wraps up all the game state for this unit
/// </summary>
public partial class ForegroundObject
{
    /// <summary>
    /// RecalculateFull asks for the costly retargeting and path work. RecalcualteMiddling gates the
    /// enemy mine scan after a move. The method can force RecalculateFull on and can also drop it
    /// for the movement step. It returns early in several places: on paralysis inside the
    /// per-second block, for self-building units, on every frame of a fade-out, when a transport
    /// pickup finds no current planet, and at the end of the movement branch.
    /// </summary>
    public void MovePlayerUnit( bool RecalculateFull, bool RecalcualteMiddling )
    {
        // A performance mode change forces a full pass. The count of 100 is at least 6, so the
        // skip shortcut in the movement step cannot swallow this pass. That step sees the high
        // count, runs the full pass and resets the count to 0.
        if ( this.lastPerformanceMode != Game.Instance.Options.Performance.Mode )
        {
            RecalculateFull = true;
            this.lastPerformanceMode = Game.Instance.Options.Performance.Mode;
            this.FullRecalculateSkipCount = 100;
        }
        if ( this.CurrentCommands != null )
        {
            // A change in the number of queued commands also forces a full pass. The count of 10
            // likewise defeats the skip shortcut. The stored count is only updated while
            // CurrentCommands is non-null, so a list that becomes null keeps the last count.
            if ( this.NumberGameCommandsOnLastMove != this.CurrentCommands.Count )
            {
                RecalculateFull = true;
                this.FullRecalculateSkipCount = 10;
            }
            this.NumberGameCommandsOnLastMove = this.CurrentCommands.Count;
        }
        // Storing the current GameSecond makes this block run on the first frame of each game
        // second and on no other frame in that second.
        if ( this.lastPerSecondRecalculations < Game.Instance.GameSecond )
        {
            this.lastPerSecondRecalculations = Game.Instance.GameSecond;
            // Paralysis spends one second of its count and drops the force field, then ends the
            // call. Commands, navigation and movement are all skipped for this frame.
            if ( this.ParalysisSeconds > 0 )
            {
                //if it is paralyzed, don't do anything this frame
                this.ParalysisSeconds--;
                this.IsForceFieldOn = false;

                //but DO fade in
                if ( this.FadeInAmount < 255 )
                {
                    // Fade-in still advances while paralysed and is clamped at 255. For example,
                    // 250 plus a per-frame speed of 10 gives 260, which is clamped to 255.
                    this.FadeInAmount += Game.Instance.Options.Performance.FadeInSpeedPerFrame;
                    if ( this.FadeInAmount > 255 )
                        this.FadeInAmount = 255;
                }

                return;
            }
            // These cooldowns drop by one per game second and stop at zero, so a value of 3 clears
            // after three per-second passes.
            if ( this.RechargeSeconds > 0 )
                this.RechargeSeconds--;
            if ( this.CloakingRechargeSeconds > 0 )
                this.CloakingRechargeSeconds--;
            if ( this.CloakingPartialSeconds > 0 )
                this.CloakingPartialSeconds--;
            switch ( this.Type )
            {
                // A regeneration chamber heals only while its buy queue is enabled and it has
                // supply. Carried ships qualify when they can use the regenerator and their
                // RegenPerSecond10X is negative. Subtracting that negative value raises health:
                // 500 minus -30 gives 530.
                case ForegroundObjectType.NeinzulRegenerationChamber:
                    {
                        if ( this.TransportObjects != null && this.IsBuyQueueEnabled && this.HasSupply )
                        {
                            ForegroundObject ship;
                            for ( int i = 0; i < this.TransportObjects.Count; i++ )
                            {
                                ship = this.TransportObjects[i];
                                if ( ship.UnitData.CanUseNeinzulRegenerator &&
                                    ship.UnitData.RegenPerSecond10X < 0 )
                                {
                                    if ( ship.Health < ship.UnitData.MaxHealth )
                                    {
                                        ship.SetHealth( ship.Health - ship.UnitData.RegenPerSecond10X, false, false, null );
                                    }
                                    else
                                    {
                                        // A ship already at MaxHealth is unloaded and set
                                        // free-roaming toward its old destination. After a
                                        // successful unload, i is decremented so the loop re-reads
                                        // the same index, which holds the next ship when the
                                        // unload has removed this one from TransportObjects.
                                        if ( this.UnloadObjectFromRegenerationChamber( ship, false ) )
                                        {
                                            ship.IsFreeRoaming = true;
                                            ship.IsAttackMoving = false;
                                            ship.AttackMovePoint = ship.DestinationPoint;
                                            i--;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    break;
                // This transport heals every damaged carried ship each second but never unloads
                // any of them. Regenerator-capable ships with a negative RegenPerSecond10X get
                // that faster rate. All others get the flat BaseRegenPerSecond.
                case ForegroundObjectType.TransportShipII:
                    {
                        if ( this.TransportObjects != null && this.IsBuyQueueEnabled && this.HasSupply )
                        {
                            ForegroundObject ship;
                            for ( int i = 0; i < this.TransportObjects.Count; i++ )
                            {
                                ship = this.TransportObjects[i];
                                if ( ship.Health < ship.UnitData.MaxHealth )
                                {
                                    if ( ship.UnitData.CanUseNeinzulRegenerator &&
                                        ship.UnitData.RegenPerSecond10X < 0 )
                                        ship.SetHealth( ship.Health - ship.UnitData.RegenPerSecond10X, false, false, null );
                                    else
                                        ship.SetHealth( ship.Health + ForegroundUnitType.BaseRegenPerSecond, false, false, null );
                                }
                            }
                        }
                    }
                    break;
            }

            // Self-building units neither regenerate nor suffer their own attrition. A positive
            // RegenPerSecond heals only below MaxHealth. If the unit type requires it, the unit
            // must also sit on a supplied planet controlled by its own team.
            if ( this.UnitData.RegenPerSecond != 0 && this.IsSelfBuilding == false )
            {
                if ( this.UnitData.RegenPerSecond > 0 )
                {
                    if ( this.UnitData.RequiresFriendlyPlanetWithSupplyToRegen == false ||
                         ( this.CurrentPlanet != null &&
                           this.CurrentRollup != null &&
                           Player.AreSameTeam( this.PlayerNumber, this.CurrentPlanet.ControllingPlayer ) &&
                           this.CurrentRollup.PlanetHasSupply ) )
                    {
                        if ( this.Health < this.UnitData.MaxHealth )
                        {
                            //don't regen while mad
                            if ( this.LastAngeredGameSecond + ( this.Player == null || this.Player.Type != PlayerType.AI ? 6 : 30 ) < Game.Instance.GameSecond )
                                this.SetHealth( this.Health + this.UnitData.RegenPerSecond, false, false, null );
                        }
                    }
                }
                else
                {//normally this is a negative, so this is attrition
                    // A negative rate drains health every second. At 1 health or less, golems are
                    // pinned at 1, while any other unit explodes and is marked for removal.
                    this.SetHealth( this.Health + this.UnitData.RegenPerSecond, false, false, null );
                    if ( this.Health <= 1 )
                    {
                        if ( this.UnitData.ShipType == ShipType.Golem )
                        {//never get below 1 hp.
                            this.SetHealth( 1, false, false, null );
                        }
                        else
                        {
                            this.Explode();
                            this.SetToBeRemoved( true, false );
                        }
                    }
                }
            }

            // Each enemy attrition emitter costs 20 health per second, so 3 emitters cost 60. The
            // damage is credited to the first emitter in the list. AI units that give positive AI
            // progression when they die are exempt.
            if ( this.CurrentRollup.EnemyAttritionEmitters.Count > 0 )
            {
                if ( this.Player == null || this.Player.Type != PlayerType.AI ||
                     ( this.UnitData.PositiveAIProgressionOnDeath <= 0 &&
                       this.UnitData.PositiveAIProgressionOnDeathAIOnly <= 0 ) )
                {
                    //attrition
                    this.SetHealth( this.Health - this.CurrentRollup.EnemyAttritionEmitters.Count * 20, true, true, this.CurrentRollup.EnemyAttritionEmitters[0] );
                }
            }

            // The unit loses SelfAttritionHealthAmount each second whenever the rollup holds no
            // preventer of the configured type. Unlike regeneration, this does not explode the
            // unit at low health.
            if ( this.UnitData.SelfAttritionIfNotNearThisType != ForegroundObjectType.None )
            {

                if ( this.CurrentRollup.GetNumberOfSelfAttritionPreventersOfType( this.UnitData.SelfAttritionIfNotNearThisType ) == 0 )
                {
                    //attrition
                    this.SetHealth( this.Health - this.UnitData.SelfAttritionHealthAmount, false, false, null );
                }
            }

            // For cloak-timer units, the count rises by one for every game second spent on a
            // planet its team does not control. It returns to 0 as soon as the controller is on
            // its team.
            if ( UnitData.InvisibilityCloakTimer > 0 )
            {
                if ( Player.AreSameTeam( this.CurrentPlanet.ControllingPlayer, this.PlayerNumber ) )
                    this.InvisibilityCloakFailCount = 0;
                else
                    this.InvisibilityCloakFailCount++;
            }
        }

        // Self-building units stop here on every frame, after the per-second work. They are never
        // in assistance range and never execute commands or move.
        if ( this.IsSelfBuilding )
        {
            this.IsInAssistanceRange = false;
            return;
        }
        //we don't care that commands execute every frame because we'll set a cooldown mechanism inside that
        //method to see if it should really execute for real
        this.CheckExecCommands();

        // The slowest applicable speed cap is rebuilt only on full passes, where 0 means no cap.
        // Gravity drills on the planet impose 8. Active, supplied gravitation units then lower the
        // cap when the unit is inside their CounterShooterRadius. For example, with drills present
        // (cap 8), an in-range beam with max speed 4 sets 4, and a later one with max speed 10 is
        // skipped because 10 >= 4.
        if ( RecalculateFull && this.CurrentPlanet != null )
        {
            //this looks for the currently slowest speed, it will be used later for polishing our speed down
            this.LastSpeedCap = 0;
            if ( CurrentPlanet.FgGravityDrills.Count > 0 )
                LastSpeedCap = 8;
            for ( int i = 0; i < this.CurrentPlanet.FgGravitations.Count; i++ )
            {
                ForegroundObject gravitation = this.CurrentPlanet.FgGravitations[i];
                if ( gravitation.IsSelfBuilding || !gravitation.IsBuyQueueEnabled ||
                     !gravitation.HasSupply )
                    continue;
                if ( gravitation.UnitData.GravitationalBeamMaxSpeed >= this.LastSpeedCap &&
                     this.LastSpeedCap != 0 )
                    continue;
                // The unit counts as in range when the approximate distance does not exceed the
                // gravitation unit's CounterShooterRadius, which is also passed as the distance
                // call's limit.
                if ( gravitation.UnitData.CounterShooterRadius >= Mat.ApproxDistanceBetweenPointsFast( this.LocationCenter, gravitation.LocationCenter, gravitation.UnitData.CounterShooterRadius ) )
                    this.LastSpeedCap = gravitation.UnitData.GravitationalBeamMaxSpeed;
            }
        }

        // On every frame of a fade-out the fade drops and the call returns before any movement.
        // OverridingSpeed is captured first and restored at the end, so nothing in the arrival
        // sequence can leave it changed.
        if ( this.IsFadingOut || this.FadingOutToWormhole != null )
        {
            int oldSpeed = this.OverridingSpeed;
            this.FadeInAmount -= Game.Instance.Options.Performance.FadeInSpeedPerFrame;
            // At zero the fade ends and an AI refresh is requested. A plain fade-out stops here. A
            // fade into a wormhole runs the whole arrival sequence on the far side.
            if ( this.FadeInAmount <= 0 )
            {
                this.FadeInAmount = 0;
                this.IsFadingOut = false;
                this.IsAIRefreshNeeded = true;
                if ( this.FadingOutToWormhole != null )
                {
                    //arrive at the destination
                    Planet oldPlanet = this.FadingOutToWormhole.CurrentPlanet;
                    this.ClearDestination( true );
                    //we don't want to be paralyzed anymore, even on the side of the wormhole where things
                    //would normally be paralyzed
                    this.ParalysisSeconds = 0;
                    LastPerPlanetTimerStarted = 0;
                    // This runs while CurrentPlanet is still the planet being left, so the sound
                    // plays only when the viewed planet is the one the unit departs.
                    if ( this.CurrentPlanet == Game.Instance.CurrentPlanet )
                    {
                        if ( Player.AreSameTeam( Game.Instance.LocalPlayerNumber, this.PlayerNumber ) )
                            Game.Instance.PlaySound( "WarpIn", SoundType.ShipSounds );
                        else
                            Game.Instance.PlaySound( "WarpInEnemy", SoundType.ShipSounds );
                    }
                    // The roaming flags are saved here because the rally-post and free-roam
                    // branches below restore them after calling SetDestination.
                    bool wasFreeRoaming = this.IsFreeRoaming;
                    bool wasAttackMoving = this.IsAttackMoving;
                    this.SetCurrentPlanet( this.FadingOutToWormhole.WormholeEndpoint, true, true );
                    this.FadingOutToWormhole = null;
                    // Landing on a planet without supply costs a fraction of MaxHealth per hop.
                    // With MaxHealth 1000 and a rate of 0.1, the unit loses 100 health. If that
                    // empties its health, the unit explodes and is removed.
                    if ( this.UnitData.AttritionRatePerWormholeHopToPlanetOutOfSupply != Mat.Zero &&
                         this.CurrentRollup != null &&
                         this.CurrentRollup.PlanetHasSupply == false )
                    {
                        this.SetHealth( this.Health - ( this.UnitData.MaxHealth * this.UnitData.AttritionRatePerWormholeHopToPlanetOutOfSupply ).ToInt(), false, false, null );
                        if ( this.Health <= 0 )
                        {
                            this.Explode();
                            this.SetToBeRemoved( true, false );
                        }
                    }
                    this.IsAIRefreshNeeded = true;

                    if ( oldPlanet != this.CurrentPlanet )
                    {
                        switch ( this.Type )
                        {
                            // A Zenith trade ship leaving an AI-held planet has an 11 in 1000
                            // chance (results 0 through 10 of Next(0, 1000)) of giving that AI a
                            // random trader-category ship at its command station. Both random
                            // draws happen before the IsGameHost check, so every machine makes
                            // them, but only the host issues the buy command.
                            case ForegroundObjectType.ZenithTradeShip:
                                if ( ( oldPlanet.OrbitalCommandStation != null &&
                                       oldPlanet.OrbitalCommandStation.Player != null &&
                                       oldPlanet.OrbitalCommandStation.Player.Type == PlayerType.AI ) )
                                {
                                    ZenmevelPoint where = oldPlanet.OrbitalCommandStation.LocationCenter;
                                    Buy category = oldPlanet.OrbitalCommandStation.Player.AIBuyCategoriesBase[BuyCategory.TradersAI];
                                    if ( category.SubTypes.Count > 0 &&
                                         Game.Instance.GameRandom.Next( 0, 1000 ) <= 10 )
                                    {
                                        ForegroundObjectType buyType = category.SubTypes[Game.Instance.GameRandom.Next( 0, category.SubTypes.Count )];
                                        if ( Game.Instance.IsGameHost )
                                        {
                                            GameCommand command = GameCommand.Create( GameCommandType.AIBuyShip, false );
                                            command.Fill( -1, (int)buyType, oldPlanet.OrbitalCommandStation.Player.Number, oldPlanet.PlanetNumber, where.X, where.Y, -34 );
                                            Game.Instance.RequestGameCommand( command );
                                        }
                                    }
                                }
                                break;
                        }
                    }
                    // CurrentPlanet is now the destination, so this second sound plays when the
                    // viewed planet is the one the unit arrives at.
                    if ( this.CurrentPlanet == Game.Instance.CurrentPlanet )
                    {
                        if ( Player.AreSameTeam( Game.Instance.LocalPlayerNumber, this.PlayerNumber ) )
                            Game.Instance.PlaySound( "WarpOut", SoundType.ShipSounds );
                        else
                            Game.Instance.PlaySound( "WarpOutEnemy", SoundType.ShipSounds );
                    }

                    // The unit appears on the wormhole that leads back to the planet it left, or
                    // at the origin if no such wormhole exists. Objects held in its tractor beams
                    // are moved to the same spot.
                    OtherObject otherObject = this.GetWormholeToPlanet( oldPlanet );
                    if ( otherObject != null )
                        this.LocationCenter = otherObject.LocationCenter;
                    else
                        this.LocationCenter = ZenmevelPoint.Create( 0, 0 );

                    //bring associated gravity objects along as well
                    if ( this.TractorBeamObjects != null && this.TractorBeamObjects.Count > 0 )
                    {
                        for ( int j = 0; j < this.TractorBeamObjects.Count; j++ )
                        {
                            ForegroundObject tractorObject = this.TractorBeamObjects[j];
                            tractorObject.LocationCenter = this.LocationCenter;
                        }
                    }


                    // The flag is set when any queued Wormhole command points at a planet other
                    // than this one, which means the journey continues. In that case no local
                    // destination is chosen unless the unit was free-roaming or attack-moving.
                    bool cancelDestinationChange = false;
                    if ( this.CurrentCommands != null && this.CurrentCommands.Count > 0 )
                    {
                        for ( int c = 0; c < this.CurrentCommands.Count; c++ )
                        {
                            UnitCommand command = this.CurrentCommands[c];
                            if ( command.Type == UnitCommandType.Wormhole &&
                                command.TargetPlanet != this.CurrentPlanet )
                            {
                                cancelDestinationChange = true;
                                break;
                            }
                        }
                    }
                    if ( !cancelDestinationChange || wasFreeRoaming || wasAttackMoving )
                    {
                        // Evading units head straight outward from the origin along the angle of
                        // their arrival point, to radius 80000. Arriving at (1000, 0) gives angle
                        // 0 and a destination of (80000, 0). Auto-exploring units never evade. A
                        // unit on a friendly planet evades only when
                        // NoEvadeBehaviorOnFriendlyPlanets is off.
                        if ( this.UnitData.EvadeAtWormholeEnds && !this.IsAutoExploring &&
                             ( this.Player == null ||
                               this.CurrentPlanet == null ||
                               Player.AreSameTeam( this.PlayerNumber, this.CurrentPlanet.ControllingPlayer ) == false ||
                               this.Player.GalaxySettings.NoEvadeBehaviorOnFriendlyPlanets == false ) )
                        {
                            FInt rads = Mat.AngleBetweenPointsRadians( ZenmevelPoint.Create( 0, 0 ), this.LocationCenter );
                            ZenmevelPoint plz = ZenmevelPoint.Create( 0, 0 );
                            plz.Y += ( 80000 * Mat.Sin( rads ) ).IntValue;
                            plz.X += ( 80000 * Mat.Cos( rads ) ).IntValue;
                            this.SetDestination( plz, false, false );
                        }
                        else if ( ( this.CurrentRollup != null && this.Player != null &&
                                    ( ( this.Player.GalaxySettings.NoRallyingToAlliedRallyPost == false &&
                                      this.CurrentRollup.AlliedRallyPosts.Count > 0 ) ||
                                    ( this.Player.GalaxySettings.NoRallyingToAlliedRallyPost &&
                                      this.CurrentRollup.MyRallyPosts.Count > 0 ) ) ) )
                        {
                            //find a random allied rally post to run towards
                            ZenmevelPoint here;
                            if ( this.Player.GalaxySettings.NoRallyingToAlliedRallyPost )
                                here = this.CurrentRollup.MyRallyPosts[Game.Instance.GameRandom.Next( 0, this.CurrentRollup.MyRallyPosts.Count )].LocationCenter;
                            else
                                here = this.CurrentRollup.AlliedRallyPosts[Game.Instance.GameRandom.Next( 0, this.CurrentRollup.AlliedRallyPosts.Count )].LocationCenter;
                            if ( wasFreeRoaming || wasAttackMoving )
                                this.AttackMovePoint = here;
                            this.SetDestination( here, false, false );
                            this.IsFreeRoaming = wasFreeRoaming;
                            this.IsAttackMoving = wasAttackMoving;
                            if ( this.IsFreeRoaming || this.IsAttackMoving )
                                this.AttackMovePoint = here;
                        }
                        else if ( wasFreeRoaming || wasAttackMoving )
                        {
                            // A roaming unit with no rally post re-anchors its roaming on a
                            // friendly command station, or else on its own landing spot.
                            if ( this.CurrentPlanet != null &&
                                this.CurrentPlanet.OrbitalCommandStation != null &&
                                Player.AreSameTeam( this.CurrentPlanet.OrbitalCommandStation.PlayerNumber, this.PlayerNumber ) )
                            {
                                //if it has the planet orbital station as its freeroam point, head back to it instead
                                this.AttackMovePoint = this.CurrentPlanet.OrbitalCommandStation.LocationCenter;
                            }
                            else
                            {
                                this.AttackMovePoint = this.LocationCenter;
                            }
                            this.IsFreeRoaming = wasFreeRoaming;
                            this.IsAttackMoving = wasAttackMoving;
                        }
                        else if ( otherObject != null )
                        {//if we go too fast, we might arrive at the same place at the same time, which means two wormholes might stare at each other
                            // Each wormhole hands out exit spots in turn from a shared circular
                            // offset table, so units arriving together spread out. The index
                            // restarts at 0 if the wormhole has not been used for more than 20
                            // game seconds. It also wraps at the table's end: with a length of 8,
                            // index 7 is used and then reset to 0.
                            if ( otherObject.LastGameSecondReset_NextWormholeExitOffsetIndex + 20 < Game.Instance.GameSecond )
                                otherObject.NextWormholeExitOffsetIndex = 0;
                            ZenmevelPoint otherLocation = Game.Instance.CircularShipPostionOffsets[otherObject.NextWormholeExitOffsetIndex];
                            otherLocation.X += otherObject.LocationCenter.X;
                            otherLocation.Y += otherObject.LocationCenter.Y;
                            //run away from the wormhole immediately
                            this.SetDestination( otherLocation, false, false );
                            otherObject.LastGameSecondReset_NextWormholeExitOffsetIndex = Game.Instance.GameSecond;
                            otherObject.NextWormholeExitOffsetIndex++;
                            if ( otherObject.NextWormholeExitOffsetIndex >= Game.Instance.CircularShipPostionOffsets.Length )
                                otherObject.NextWormholeExitOffsetIndex = 0;
                        }
                    }

                    // Only the host queues these commands, one SendReinforcementsToPlanet per
                    // point of AIReinforcesWhenEntersAIPlanet. Each is scheduled 10 game seconds
                    // ahead, using the command station owner's effective progression and tech
                    // level.
                    if ( this.UnitData.AIReinforcesWhenEntersAIPlanet > 0 &&
                         this.CurrentPlanet != null &&
                         this.CurrentPlanet.OrbitalCommandStation != null &&
                         this.CurrentPlanet.OrbitalCommandStation.Player != null &&
                         this.CurrentPlanet.OrbitalCommandStation.Player.Type == PlayerType.AI &&
                         Game.Instance.IsGameHost )
                    {
                        for ( int i = 0; i < this.UnitData.AIReinforcesWhenEntersAIPlanet; i++ )
                        {
                            AILoop.Instance.QueueAICommand( AICommand.Create( AICommandType.SendReinforcementsToPlanet,
                                    this.CurrentPlanet.OrbitalCommandStation.PlayerNumber,
                                    Game.Instance.GameSecond + 10,
                                    this.CurrentPlanet.OrbitalCommandStation.Player.AIProgressionLevelEffective,
                                    this.CurrentPlanet.OrbitalCommandStation.Player.AITechLevel,
                                    this.CurrentPlanet.PlanetNumber ) );
                        }
                    }

                    // When the journey ends here, some unit kinds head to a home base. Astro
                    // trains go to the first AstroTrainStation, Zenith trade ships go to the
                    // command station, and special forces go to the first command post. The
                    // destination is marked as not player-set and as AI-blocking.
                    if ( !cancelDestinationChange )
                    {
                        ForegroundObject homeBase = null;
                        if ( this.UnitData.ShipType == ShipType.Astro_Train )
                        {
                            for ( int i = 0; i < this.CurrentPlanet.FgPlayerUnits.Count; i++ )
                            {
                                ForegroundObject ugh = this.CurrentPlanet.FgPlayerUnits[i];
                                if ( ugh.Type == ForegroundObjectType.AstroTrainStation )
                                {
                                    homeBase = ugh;
                                    break;
                                }
                            }
                        }
                        else if ( this.UnitData.Type == ForegroundObjectType.ZenithTradeShip )
                        {
                            homeBase = this.CurrentPlanet.OrbitalCommandStation;
                        }
                        else if ( this.AIBehaviorType == AIBehaviorType.SpecialForces )
                        {
                            for ( int i = 0; i < this.CurrentPlanet.FgPlayerUnits.Count; i++ )
                            {
                                ForegroundObject ugh = this.CurrentPlanet.FgPlayerUnits[i];
                                if ( ugh.Type == ForegroundObjectType.SpecialForcesCommandPost )
                                {
                                    homeBase = ugh;
                                    break;
                                }
                            }
                        }
                        if ( homeBase != null )
                        {
                            this.IsDestinationSetByPlayer = false;
                            this.SetDestination( homeBase.LocationCenter, false, false );
                            this.IsDestinationAIBlocking = true;
                        }
                    }
                }
            }
            // The speed captured at the start of the fade branch is restored on every fade frame,
            // whether or not the fade completed.
            this.OverridingSpeed = oldSpeed;
            return;
        }

        // Once visible and not fading out, the unit fades in by the per-frame speed up to the 255
        // ceiling.
        if ( this.FadeInAmount < 255 )
        {
            this.FadeInAmount += Game.Instance.Options.Performance.FadeInSpeedPerFrame;
            if ( this.FadeInAmount > 255 )
                this.FadeInAmount = 255;
        }

        // Units with a nonzero RotationSpeed spin steadily, unless they rotate toward a target and
        // currently have one. Camouflaged units and units with the buy queue disabled hold still.
        // A step that lands exactly on PI, half PI or three-halves PI takes one more step. Passing
        // two PI restarts the angle at RotationSpeed.
        if ( this.UnitData.RotationSpeed.RawValue != 0 )
        {
            if ( !this.UnitData.RotatesToTarget || this.ObjectToKill == null )
            {
                if ( this.IsBuyQueueEnabled && !this.IsCamouflaged )
                {
                    this.RotationRadians += this.UnitData.RotationSpeed;
                    if ( this.RotationRadians == Mat.PI ||
                         this.RotationRadians == Mat.HalfPIF ||
                         this.RotationRadians == Mat.ThreeHalfPIF )
                        this.RotationRadians += this.UnitData.RotationSpeed;
                    if ( this.RotationRadians > Mat.TwoPIF )
                        this.RotationRadians = this.UnitData.RotationSpeed;
                }
            }
        }

        if ( this.UnitData.HasExoticMoveCase )
        {
            // Beam time drains by the fraction of a second that one frame represents.
            if ( this.BeamWeaponSecondsRemaining > 0 )
                this.BeamWeaponSecondsRemaining -= Game.Instance.Options.Performance.PercentOfSecondPerFrame;
            // Blade units that are recharged and not following a player order steer straight at
            // their target every frame.
            if ( this.UnitData.ShotIsBlades && this.ObjectToKill != null && this.RechargeSeconds <= 0 &&
                 !this.IsDestinationSetByPlayer )
                this.DestinationPoint = this.ObjectToKill.LocationCenter;
            // Units that die by exploding trigger when within the target's radius. For targets
            // with a radius below 256, their own radius plus 100 is added. A target radius of 150
            // with an own radius of 80 gives a reach of 330. Inside that reach the unit zeroes its
            // health and is removed. Outside it, the unit keeps homing on the target.
            if ( this.UnitData.ExplosionsEqualsDeath && this.ObjectToKill != null )
            {
                int boom = this.ObjectToKill.UnitData.LoneUnitRadius;
                if ( boom < 256 ) //be generous in uncommon situations
                    boom += this.UnitData.LoneUnitRadius + 100;

                if ( Mat.BasicRangeCheck( this.LocationCenter, this.ObjectToKill.LocationCenter, boom ) )
                {
                    this.SetHealth( 0, false, false, null );
                    this.SetToBeRemoved( true, false );
                }
                else
                    this.DestinationPoint = this.ObjectToKill.LocationCenter;
            }
        }

        // On full passes, navigation picks one goal in priority order: a WaitPoint, then
        // waypoints, then ObjectToMoveTowards on the same planet, then returning to the
        // attack-move point.
        if ( RecalculateFull )
        {
            if ( !Mat.IsPointEmpty( WaitPoint ) )
            {//wait where you are
                // A waiting unit is re-sent to WaitPoint only after drifting more than 6000 away
                // by approximate distance, so small pushes do not re-issue the order every pass.
                int distanceSquared = Mat.ApproxDistanceBetweenPointsFast( this.LocationCenter, WaitPoint, 6000 );
                if ( distanceSquared > 6000 )
                    this.SetDestination( WaitPoint, false, false );
            }
            else
            {
                if ( this.CheckWaypoints() )
                {
                    //don't do anything if checkwaypoints changes things!
                }
                else if ( this.ObjectToMoveTowards != null && //objecttomovetowards wins over attackmovewhatever
                     this.ObjectToMoveTowards.CurrentPlanet == this.CurrentPlanet )
                {
                    this.IsDestinationSetByPlayer = false;
                    this.SetDestination( this.ObjectToMoveTowards.LocationCenter, false, false );
                }
                else if ( !Mat.IsPointEmpty( this.AttackMovePoint ) )
                {
                    // Only an idle unit returns to its attack-move point. That means it is not
                    // chasing a target, assisting, transporting or holding tractored objects, and
                    // it either failed to find a target or has no attack power.
                    if ( ( this.ObjectToKill == null || this.ShouldChaseObjectToKill == false ) &&
                         this.ObjectToAssist == null &&
                         this.ObjectToTransport == null &&
                         ( this.FailedToFindAttackTarget ||
                           this.UnitData.AttackPower <= 0 ) &&
                         ( this.TractorBeamObjects == null || this.TractorBeamObjects.Count == 0 ) )
                    {
                        // The destination is reset only when the current destination (or the
                        // location, if there is none) is more than 2000 from the point. This keeps
                        // the order from being re-issued on every pass. A unit that is not
                        // roaming, or that follows a coordinating ship, has its point cleared
                        // instead.
                        if ( ( this.IsAttackMoving || this.IsFreeRoaming ) &&
                             this.CoordinatingShip == null )
                        {//go back to where we wanted to go to here
                            if ( Mat.ApproxDistanceBetweenPointsFast( Mat.IsPointEmpty( this.DestinationPoint ) ? this.LocationCenter : this.DestinationPoint,
                                                          this.AttackMovePoint, 2000 ) > 2000 )
                                this.SetDestination( this.AttackMovePoint, false, false );
                        }
                        else
                            this.AttackMovePoint = ZenmevelPoint.Create( 0, 0 );
                    }
                }
            }

            // Each command checks whether it is done, and only the first command is told it is
            // first. The index advances only when the command stays, so after RemoveCommand the
            // same index is read again.
            if ( this.CurrentCommands != null && this.CurrentCommands.Count > 0 )
            {
                for ( int i = 0; i < this.CurrentCommands.Count; )
                {
                    UnitCommand command = this.CurrentCommands[i];
                    command.CheckCompletion( this, ( i == 0 ) );
                    if ( command.ToBeRemoved )
                        RemoveCommand( command );
                    else
                        i++;
                }
            }

            // A transport target that is removed, dead, or on another planet is dropped.
            if ( this.ObjectToTransport != null )
            {
                if ( this.ObjectToTransport.ToBeRemoved || this.ObjectToTransport.Health <= 0 ||
                     this.ObjectToTransport.CurrentPlanet != this.CurrentPlanet )
                {
                    this.ObjectToTransport = null;
                }
                else
                {
                    // The pickup reach is the sum of both radii, raised to at least 100 and
                    // multiplied by 10 for teleporting units. Radii of 30 and 40 give 70, which is
                    // raised to 100, or 1000 for a teleporter.
                    int distanceSquaredRange = ( this.UnitData.LoneUnitRadius + this.ObjectToTransport.UnitData.LoneUnitRadius );
                    if ( distanceSquaredRange < 100 )
                        distanceSquaredRange = 100;
                    if ( this.UnitData.UsesTeleportation )
                        distanceSquaredRange *= 10;
                    bool yep;
                    // Outside the reach, the transport steers to the target only if it has no
                    // destination or its current destination is itself out of reach of the target.
                    // This leaves a path already ending near the target alone.
                    if ( Mat.ApproxDistanceBetweenPointsFast( this.LocationCenter, this.ObjectToTransport.LocationCenter, distanceSquaredRange ) > distanceSquaredRange )
                    {
                        if ( Mat.IsPointEmpty( this.DestinationPoint ) )
                        {
                            //if no point, then just go there directly
                            this.SetDestination( this.ObjectToTransport.LocationCenter, false, true );
                        }
                        else if ( Mat.ApproxDistanceBetweenPointsFast( this.DestinationPoint, this.ObjectToTransport.LocationCenter, distanceSquaredRange ) > distanceSquaredRange )
                        {
                            //if the new one is wayyyy out of the way, take it
                            this.SetDestination( this.ObjectToTransport.LocationCenter, false, true );
                        }
                        yep = false;
                    }
                    else
                        yep = true;
                    if ( yep )
                    {
                        // Inside the reach, the target becomes the carried object and the pending
                        // request is cleared.
                        this.TransportingObject = this.ObjectToTransport;
                        this.ObjectToTransport = null;
                        if ( this.CurrentPlanet == null )
                        {
                            //When a wormhole is part of the queue, it can actually fade out immediately, which means the CurrentPlanet was cleared already
                            //when this next line ocurred. This next line will prevent an error at the end of this TransportedObject function
                            //when it looks at CurrentPlanet.OrbitalCommand and so forth, when CurrentPlanet is null
                            //and as such we want to exit early here
                            this.ClearCommands( true, false, false );
                            return;
                        }
                    }
                }
            }

            if ( this.TractorBeamObjects != null && this.TractorBeamObjects.Count > 0 )
            {
                // A tractored object that drifts farther than the beam range plus both radii is
                // pulled back to that distance. With range 500, own radius 50 and held radius 20,
                // the limit is 570. An object 600 away gives 570 - 600 = -30, so it is pulled in.
                int reachSquared = this.UnitData.TractorBeamRange + this.UnitData.LoneUnitRadius;
                for ( int i = 0; i < this.TractorBeamObjects.Count; i++ )
                {
                    ForegroundObject tractor = this.TractorBeamObjects[i];
                    int distanceSquaredRange = reachSquared + tractor.UnitData.LoneUnitRadius;
                    distanceSquaredRange -= Mat.ApproxDistanceBetweenPointsFast( tractor.LocationCenter, this.LocationCenter, reachSquared );
                    if ( distanceSquaredRange < 0 )
                        tractor.LocationCenter = Mat.BringPointsTogether( tractor.LocationCenter, this.LocationCenter, reachSquared + tractor.UnitData.LoneUnitRadius, tractor.UnitData.LoneUnitRadius );
                }
            }

            // At 30 percent health or less, a regenerator-capable unit looks for a regenerator,
            // but not before its retry second. The search is suppressed when the first command is
            // a GetInTransport, or a Wormhole to a planet where this player already has allied
            // regenerators.
            if ( this.UnitData.CanUseNeinzulRegenerator &&
                 this.HealthPercentAsInteger <= 30 &&
                 Game.Instance.GameSecond >= this.FindNeinzulRegenerator_EarliestGameSecondToRetry )
            {
                bool allowNewRegenStuff = true;
                //only allow this to occur if command doesn't prevent it
                if ( this.CurrentCommands != null && this.CurrentCommands.Count > 0 )
                {
                    switch ( this.CurrentCommands[0].Type )
                    {
                        case UnitCommandType.GetInTransport:
                            allowNewRegenStuff = false;
                            break;
                        case UnitCommandType.Wormhole:
                            if ( this.CurrentCommands[0].TargetPlanet != null &&
                                 this.CurrentCommands[0].TargetPlanet.Units[this.PlayerNumber] != null &&
                                 this.CurrentCommands[0].TargetPlanet.Units[this.PlayerNumber].AlliedNeinzulRegenerators.Count > 0 )
                                allowNewRegenStuff = false;
                            else
                                allowNewRegenStuff = true;
                            break;
                    }
                }
                if ( allowNewRegenStuff )
                    this.FindNeinzulRegenerator();
            }
            if ( this.ObjectToAssist != null )
            {
                // Assist range is measured edge to edge: the approximate distance minus both
                // radii. It is compared against the EngineeringRange, else the TractorBeamRange,
                // else 500. A distance of 900 with radii 50 and 60 gives 790, which is more than
                // 500, so the unit moves closer.
                if ( Mat.ApproxDistanceBetweenPointsFast( this.LocationCenter, this.ObjectToAssist.LocationCenter, -1 ) -
                     ( this.UnitData.LoneUnitRadius + this.ObjectToAssist.UnitData.LoneUnitRadius ) >
                     ( this.UnitData.EngineeringRange <= 0 ?
                       ( this.UnitData.TractorBeamRange <= 0 ? 500 : this.UnitData.TractorBeamRange ) :
                       this.UnitData.EngineeringRange ) )
                {
                    ZenmevelPoint destination = this.ObjectToAssist.LocationCenter;
                    // An assisted object at (0, 0) is aimed at (1, 1) instead, because a
                    // destination of (0, 0) counts as no destination in the movement step.
                    if ( Mat.IsPointEmpty( destination ) )
                        destination = ZenmevelPoint.Create( 1, 1 );
                    this.SetDestination( destination, false, false );
                    this.IsInAssistanceRange = false;
                }
                else
                {
                    // Once in range, a destination aimed exactly at the assisted object is cleared
                    // so the unit stops beside it.
                    this.IsInAssistanceRange = true;
                    if ( this.DestinationPoint == this.ObjectToAssist.LocationCenter )
                        this.ClearDestination( true );
                    // Engineers that can cloak, or are boosted to cloak, keep their cloak recharge
                    // at least as long as their attack recharge while assisting.
                    if ( this.UnitData.EngineeringRange > 0 )
                    {
                        if ( this.UnitData.HasCloaking ||
                             this.CloakingBoostedCount > 0 )
                        {
                            int delay = this.UnitData.AttackRechargeSeconds;
                            if ( delay > this.CloakingRechargeSeconds )
                                this.CloakingRechargeSeconds = delay;
                        }
                    }
                    else if ( this.UnitData.RebuildsShips )
                    {
                        // Rebuilders act at most once per game second and only when recharged. The
                        // host alone requests the RebuildShip command. A target that is gone, dead
                        // or elsewhere ends the assist.
                        if ( this.LastRebuildGameSecond < Game.Instance.GameSecond &&
                            this.RechargeSeconds <= 0 )
                        {
                            if ( this.ObjectToAssist.CurrentPlanet == this.CurrentPlanet &&
                                 this.ObjectToAssist.Health > 0 &&
                                 this.ObjectToAssist.ToBeRemoved == false )
                            {
                                this.LastRebuildGameSecond = Game.Instance.GameSecond;
                                if ( Game.Instance.IsGameHost )
                                {
                                    GameCommand command = GameCommand.Create( GameCommandType.RebuildShip, false );
                                    command.Fill( -1, this.ObjectToAssist.FGObjectNumber, this.FGObjectNumber );
                                    Game.Instance.RequestGameCommand( command );
                                }
                            }
                            else
                                this.SetObjectToAssist( null, "rs", false );
                        }
                    }
                    else if ( this.UnitData.CleansUpRemains && this.RechargeSeconds <= 0 )
                    {
                        // Cleanup units remove enemy remains. They also remove enemy mines, but
                        // only on a planet whose completed command station belongs to their own
                        // team. The target is marked for removal, its health zeroed, and the
                        // unit's recharge set. The assist is then cleared whether or not anything
                        // was removed.
                        if ( ( this.ObjectToAssist.UnitData.ShipType == ShipType.Remains ||
                               ( this.ObjectToAssist.UnitData.ShipType == ShipType.Mine &&
                                 this.CurrentPlanet != null &&
                                 this.CurrentPlanet.OrbitalCommandStation != null &&
                                 this.CurrentPlanet.OrbitalCommandStation.IsSelfBuilding == false &&
                                 Player.AreSameTeam( this.CurrentPlanet.OrbitalCommandStation.PlayerNumber,
                                    this.PlayerNumber ) ) ) &&
                             Player.AreSameTeam( this.ObjectToAssist.PlayerNumber, this.PlayerNumber ) == false &&
                             this.ObjectToAssist.CurrentPlanet == this.CurrentPlanet &&
                             this.ObjectToAssist.Health > 0 &&
                             this.ObjectToAssist.ToBeRemoved == false )
                        {
                            this.ObjectToAssist.SetToBeRemoved( true, false );
                            this.ObjectToAssist.SetHealth( 0, false, false, null );
                            this.SetRecharge( false, true );
                        }
                        this.SetObjectToAssist( null, "cur", false );
                    }
                }
            }
        }

        // A destination of (0, 0) means none. Movement needs a positive speed, or a fade-in still
        // in progress, and the unit must not be held in another unit's tractor beam.
        if ( this.DestinationPoint.X != 0 || this.DestinationPoint.Y != 0 )
        {//if it has a destination point
            if ( this.EffectiveMoveSpeed > 0 || this.FadeInAmount < 255 )
            {
                if ( this.HeldByTractorBeam == null )
                {
                    int newX = this.locationCenter.X;
                    int newY = this.locationCenter.Y;
                    ZenmevelPoint currentLocation = this.LocationCenter;
                    int distanceSquared = Mat.VeryBasicWrongRange( currentLocation, this.DestinationPoint );
                    int speed = this.EffectiveMoveSpeed;
                    // Teleporting requires the unit type to support it, no gravity drills on the
                    // planet, no enemy teleport preventers in the rollup, and the teleport option
                    // turned on.
                    bool doingTeleport = this.UnitData.UsesTeleportation &&
                        this.CurrentPlanet.FgGravityDrills.Count == 0 &&
                        this.CurrentRollup != null && this.CurrentRollup.EnemyTeleportPreventers.Count == 0 &&
                        Game.Instance.Options.HasTeleporting;
                    bool overridesCheck = false;
                    // While fading in, the unit crawls at a fixed speed of 16 without teleporting.
                    // overridesCheck forces a fresh step every frame.
                    if ( FadeInAmount < 255 )
                    {
                        doingTeleport = false;
                        speed = 16;
                        CurrentAcceleration = 16;
                        overridesCheck = true;
                    }
                    else if ( !doingTeleport && EffectiveAcceleration > 0 )
                    {
                        bool toDecelerate = false;
                        if ( !UnitData.SkipsDeceleration &&
                             ( CurrentCommands == null || CurrentCommands.Count == 0 || CurrentCommands[0].Type != UnitCommandType.Move ) )//only move commands decelerate
                        {
                            switch ( EffectiveAcceleration )
                            {
                                case 1://slow
                                    toDecelerate = distanceSquared <= DatabaseContent.DecelerationRangeTable1[CurrentAcceleration];
                                    break;
                                case 2://mid
                                    toDecelerate = distanceSquared <= DatabaseContent.DecelerationRangeTable2[CurrentAcceleration];
                                    break;
                                case 3://fast
                                    toDecelerate = distanceSquared <= DatabaseContent.DecelerationRangeTable3[CurrentAcceleration];
                                    break;
                            }
                        }
                        if ( toDecelerate == false )
                        {
                            // For example, with speed 20, acceleration 2 and CurrentAcceleration
                            // 15, the value goes 17, 19, then 21, which is capped at 20. Braking
                            // lowers it by the same step but never below 3. Any value other than
                            // speed replaces speed for this frame.
                            CurrentAcceleration += EffectiveAcceleration;
                            if ( CurrentAcceleration > speed )
                                CurrentAcceleration = speed;
                        }
                        else
                        {
                            CurrentAcceleration -= EffectiveAcceleration;
                            //ALWAYS move at 3 (well, 2 really) or higher when being commanded to move
                            if ( CurrentAcceleration < 3 )
                                CurrentAcceleration = 3;
                        }
                        if ( speed != CurrentAcceleration )
                        {
                            overridesCheck = true;
                            speed = CurrentAcceleration;
                        }
                    }


                    // speed is used as an index into a per-performance speed table. Units of human
                    // players use the player table, except during unit chart export and for minor
                    // factions. AI units and player-less units use the AI table.
                    if ( this.Player != null && this.Player.Type != PlayerType.AI &&
                         Game.Instance.IsExportingUnitRelativeChart == false && //but only for non-exports
                         this.ActionStatus != ActionStatus.MinorFaction ) //and not for minors
                        speed = Game.Instance.Options.Performance.PlayerMoveSpeedTable[speed];
                    else
                        speed = Game.Instance.Options.Performance.AIMoveSpeedTable[speed];

                    // Combat style doubles or quadruples the table speed, and full cold storage
                    // doubles it again. A table value of 12 under Blitz gives 48, or 96 in cold
                    // storage.
                    switch ( Game.Instance.Options.CurrentCombatStyle )
                    {
                        case CombatStyle.FastAndDangerous:
                            speed *= 2;
                            break;
                        case CombatStyle.Blitz:
                            speed *= 4;
                            break;
                    }
                    if ( CurrentPlanet.IsFullColdStorage )
                        speed += speed;//x2 for cold storage

                    //note that this optimization shortcuts recalculating stuff!
                    //only do this, though, on those 4 of 5 frames on which we are not going to recalculate stuff
                    if ( RecalculateFull )
                    {
                        // When the count is below 6 and DestinationPoint still equals lastDest,
                        // the full flag is dropped for the rest of this call and the count rises.
                        // Once the count reaches 6, or was set to 10 or 100 above, the next full
                        // pass runs and the count returns to 0.
                        if ( this.FullRecalculateSkipCount < 6 && this.lastDest == this.DestinationPoint )
                        {
                            //we'll skip this frame
                            this.FullRecalculateSkipCount++;
                            RecalculateFull = false;//reset this here
                            this.lastDest = this.DestinationPoint;
                        }
                        else
                        {
                            this.FullRecalculateSkipCount = 0;
                        }
                    }
                    // A fresh step is computed on the first move, on full passes, near arrival
                    // (distance below speed + 50), when teleporting, or when the speed was
                    // overridden. With speed 40, a distance of 80 is below 90, so the step is
                    // recomputed. Other frames reuse the last delta.
                    if ( ( ( this.LastMovedX == 0 && this.LastMovedY == 0 ) || //always run the first time, we need a real move
                           RecalculateFull || distanceSquared < speed + 50 || doingTeleport || overridesCheck ) &&
                         true )
                    {

                        ZenmevelPoint myDestination = this.DestinationPoint;

                        if ( doingTeleport )
                        {
                            // The huge speed guarantees that reachedDestination is true below. The
                            // axis moves also stay equal to the full distances, so the unit jumps
                            // straight onto the destination.
                            speed = 2000000000;
                            // The teleport sound plays only on the viewed planet with a UI. The
                            // unit must be on the local team or not fully cloaked, and either
                            // selected or have display bounds overlapping the viewport.
                            if ( Game.Instance.CurrentPlanet == this.CurrentPlanet &&
                                 !Game.IsUILess )
                            {
                                if ( Player.AreSameTeam( this.PlayerNumber, Game.Instance.LocalPlayerNumber ) ||
                                     this.CloakingLevel != CloakingLevel.Full )
                                {
                                    if ( this.IsSelected )
                                        Game.Instance.PlaySound( "Teleport", SoundType.ShipSounds );
                                    else
                                    {
                                        ZenmevelRectangle rect = this.CalculateDisplayBounds();
                                        if ( rect.Right >= Game.Instance.ViewportX &&
                                             rect.Bottom >= Game.Instance.ViewportY &&
                                             rect.X <= ( Game.Instance.ViewportX + Game.Instance.ViewportWidth ) &&
                                             rect.Y <= ( Game.Instance.ViewportY + Game.Instance.ViewportHeight ) )
                                            Game.Instance.PlaySound( "Teleport", SoundType.ShipSounds );
                                    }
                                }
                            }
                            // Unofficial mobile military pay for a teleport with paralysis equal
                            // to the distance divided by 24000, rounded and capped at 5. A
                            // distance of 30000 gives 1.25, so 1 second. A distance of 200000
                            // gives 8, which is capped to 5.
                            if ( this.UnitData.IsUnofficialMobileMilitary )
                            {
                                int toAdd = Mathf.RoundToInt( distanceSquared / 24000f );
                                if ( toAdd > 5 )
                                    toAdd = 5;
                                this.ParalysisSeconds += toAdd;
                            }
                        }
                        int xDistance = Math.Abs( currentLocation.X - myDestination.X );
                        int yDistance = Math.Abs( currentLocation.Y - myDestination.Y );

                        int moveX = xDistance;
                        int moveY = yDistance;

                        //slope intercept method, more or less
                        if ( !doingTeleport )
                        {
                            int speedMoveX;
                            int speedMoveY;
                            if ( moveX == 0 )
                            {
                                speedMoveX = 0;
                                speedMoveY = speed;
                            }
                            else
                            {
                                FInt boostedSpeed = (FInt)speed;
                                FInt slopeCheckDistance = (FInt)Mat.ApproxDistanceBetweenPointsFast( currentLocation, myDestination, -1 );
                                //when calculating x, scale the speed by the x distance over the total distance
                                speedMoveX = ( boostedSpeed * moveX / slopeCheckDistance ).ToInt();
                                //and when calculating y, scale the speed by the y distance over the total distance
                                speedMoveY = ( boostedSpeed * moveY / slopeCheckDistance ).ToInt();
                            }

                            // An axis already closer than its share keeps its full remaining
                            // distance, so the step never overshoots. A share that rounds to 0 on
                            // a nonzero speed becomes 1, so shallow lines still advance.
                            if ( moveX > speedMoveX )
                            {
                                if ( speedMoveX == 0 && speed != 0 )
                                    moveX = 1;
                                else
                                    moveX = speedMoveX;
                            }
                            if ( moveY > speedMoveY )
                            {
                                if ( speedMoveY == 0 && speed != 0 )
                                    moveY = 1;
                                else
                                    moveY = speedMoveY;
                            }
                        }


                        bool xMovingPlus = currentLocation.X < myDestination.X;
                        bool yMovingPlus = currentLocation.Y < myDestination.Y;
                        //rotate us to face the direction we are going,
                        //except stop trying to rotate when we are close, since we start to look goofy
                        if ( distanceSquared > this.UnitData.LoneUnitRadius &&
                             this.UnitData.RotationSpeed == 0 &&
                             !this.UnitData.NeverRotates &&
                            ( !this.UnitData.RotatesToTarget ||
                              this.LastShotFiredGameSecond + 6 < Game.Instance.GameSecond ) )
                        {
                            // Pure axis moves take fixed angles: +Y is 90, -Y is 270, +X is 0 and
                            // -X is 180. A zero-length move faces 0.
                            if ( xDistance == 0 )
                            {
                                if ( yDistance == 0 ) this.RotationRadians = Mat.CommonRotationAngleRadians_0;
                                else if ( yMovingPlus ) this.RotationRadians = Mat.CommonRotationAngleRadians_90;
                                else this.RotationRadians = Mat.CommonRotationAngleRadians_270;
                            }
                            else if ( yDistance == 0 )
                            {
                                if ( xMovingPlus ) this.RotationRadians = Mat.CommonRotationAngleRadians_0;
                                else this.RotationRadians = Mat.CommonRotationAngleRadians_180;
                            }
                            else
                            {
                                // A diagonal move picks one of eight octant base angles. It then
                                // adds the table entry for the raw value of a slope between 0 and
                                // 1: either the smaller distance over the larger, or One minus the
                                // larger over the smaller. With dx 400 and dy 100 moving +X +Y,
                                // the slope is 0.25 on the base of 0. Equal distances take the 45
                                // base plus the entry for 0.
                                bool yLessThanX = ( yDistance < xDistance );
                                FInt newRotation;
                                if ( yMovingPlus )
                                {
                                    if ( xMovingPlus )
                                    {
                                        if ( yLessThanX )
                                        {
                                            newRotation = Mat.CommonRotationAngleRadians_0;
                                            newRotation.RawValue += Mat.SlopeToAngleConversionTable_InRawFIntUnits[( (FInt)yDistance / ( (FInt)( xDistance ) ) ).RawValue];
                                        }
                                        else
                                        {
                                            newRotation = Mat.CommonRotationAngleRadians_45;
                                            newRotation.RawValue += Mat.SlopeToAngleConversionTable_InRawFIntUnits[( Mat.One - ( (FInt)xDistance / ( (FInt)( yDistance ) ) ) ).RawValue];
                                        }
                                    }
                                    else
                                    {
                                        if ( !yLessThanX )
                                        {
                                            newRotation = Mat.CommonRotationAngleRadians_90;
                                            newRotation.RawValue += Mat.SlopeToAngleConversionTable_InRawFIntUnits[( (FInt)xDistance / ( (FInt)( yDistance ) ) ).RawValue];
                                        }
                                        else
                                        {
                                            newRotation = Mat.CommonRotationAngleRadians_135;
                                            newRotation.RawValue += Mat.SlopeToAngleConversionTable_InRawFIntUnits[( Mat.One - ( (FInt)yDistance / ( (FInt)( xDistance ) ) ) ).RawValue];
                                        }
                                    }
                                }
                                else
                                {//if yMovingPlus == false
                                    if ( !xMovingPlus )
                                    {
                                        if ( yLessThanX )
                                        {
                                            newRotation = Mat.CommonRotationAngleRadians_180;
                                            newRotation.RawValue += Mat.SlopeToAngleConversionTable_InRawFIntUnits[( (FInt)yDistance / ( (FInt)( xDistance ) ) ).RawValue];
                                        }
                                        else
                                        {
                                            newRotation = Mat.CommonRotationAngleRadians_225;
                                            newRotation.RawValue += Mat.SlopeToAngleConversionTable_InRawFIntUnits[( Mat.One - ( (FInt)xDistance / ( (FInt)( yDistance ) ) ) ).RawValue];
                                        }
                                    }
                                    else
                                    {
                                        if ( !yLessThanX )
                                        {
                                            newRotation = Mat.CommonRotationAngleRadians_270;
                                            newRotation.RawValue += Mat.SlopeToAngleConversionTable_InRawFIntUnits[( (FInt)xDistance / ( (FInt)( yDistance ) ) ).RawValue];
                                        }
                                        else
                                        {
                                            newRotation = Mat.CommonRotationAngleRadians_315;
                                            newRotation.RawValue += Mat.SlopeToAngleConversionTable_InRawFIntUnits[( Mat.One - ( (FInt)yDistance / ( (FInt)( xDistance ) ) ) ).RawValue];
                                        }
                                    }
                                }
                                this.RotationRadians = newRotation;
                            }
                        }

                        // The step is applied in the signs found above. An axis with equal
                        // coordinates has a zero step, so its sign does not matter.
                        if ( xMovingPlus )
                            newX += moveX;
                        else
                            newX -= moveX;

                        if ( yMovingPlus )
                            newY += moveY;
                        else
                            newY -= moveY;

                        //now handle teleporting in definitively
                        OtherObject destObj = this.ObjectToMoveTowards;
                        // An ObjectToMoveTowards on another planet is ignored for the rest of this
                        // step.
                        if ( destObj != null && destObj.CurrentPlanet != this.CurrentPlanet ) destObj = null;
                        bool movingTowardsWormholeAndWaitingPointIsClear = destObj != null &&
                                                                           destObj.WormholeEndpoint != null &&
                                                                           Mat.IsPointEmpty( this.WaitPoint );
                        // Arrival means standing exactly on the destination, being closer than one
                        // step, or teleporting.
                        bool reachedDestination = ( this.LocationCenter == this.DestinationPoint ||
                                                    distanceSquared < speed ||
                                                    doingTeleport );
                        bool transportDestinationClose = false;
                        if ( movingTowardsWormholeAndWaitingPointIsClear )
                        {
                            // An enemy black hole machine blocks wormhole travel for non-immune
                            // units and cancels their wormhole commands. Idle normal AI units then
                            // target the first machine, provided GetAttackPowerAgainstThis on its
                            // data for this unit is above zero and the unit is mobile or within
                            // its AttackRange.
                            if ( this.CurrentRollup != null && this.CurrentRollup.EnemyBlackHoleMachines.Count > 0 &&
                                 !this.UnitData.IsImmuneToBlackHoleMachines )
                            {
                                this.ClearCommandsOfType( UnitCommandType.Wormhole );
                                movingTowardsWormholeAndWaitingPointIsClear = false;
                                if ( this.Player != null && this.Player.Type == PlayerType.AI && this.ActionStatus == ActionStatus.Normal &&
                                     this.ObjectToKill == null &&
                                     this.CurrentRollup.EnemyBlackHoleMachines[0].UnitData.GetAttackPowerAgainstThis( this, 0 ) > 0 )
                                {
                                    if ( this.EffectiveMoveSpeed > 0 || Mat.VeryBasicWrongRange( this.LocationCenter, this.CurrentRollup.EnemyBlackHoleMachines[0].LocationCenter ) <= this.UnitData.AttackRange )
                                        this.SetObjectToKill( this.CurrentRollup.EnemyBlackHoleMachines[0], false, "kbh", true );
                                }
                            }
                            else
                            {
                                // The unit is at the wormhole when within its own radius of it, or
                                // when its destination is the wormhole position and it has
                                // arrived.
                                int effectiveDistanceSquared = Mat.VeryBasicWrongRange( this.LocationCenter, destObj.LocationCenter );
                                if ( effectiveDistanceSquared < this.UnitData.LoneUnitRadius )
                                {//kinda can only happen, because we check this sort of thing for all commands later
                                    transportDestinationClose = true;
                                }
                                else if ( this.DestinationPoint == destObj.LocationCenter && reachedDestination )
                                {
                                    transportDestinationClose = true;
                                }
                            }
                        }
                        if ( reachedDestination || transportDestinationClose )
                        {
                            this.IsDestinationSetByPlayer = false;
                            // Entering a wormhole starts the fade-out, snaps the unit onto the
                            // wormhole and records it in FadingOutToWormhole. The fade branch near
                            // the top of the method finishes the jump on later frames.
                            if ( transportDestinationClose )
                            {
                                this.IsFadingOut = true;
                                if ( this.FadeInAmount > 0 )
                                    this.FadeInAmount -= Game.Instance.Options.Performance.FadeInSpeedPerFrame;
                                this.FadingOutToWormhole = destObj;

                                this.ClearDestination( true );
                                newX = destObj.LocationCenter.X;
                                newY = destObj.LocationCenter.Y;
                            }
                            else
                            {//otherwise, just clear the destination
                                // A normal arrival immediately runs commands and waypoints again
                                // so the next leg can start this frame. If nothing sets a new
                                // destination, acceleration drops to 1.
                                this.ClearDestination( false );
                                this.CheckExecCommands();
                                this.CheckWaypoints();
                                if ( Mat.IsPointEmpty( this.DestinationPoint ) )
                                    this.CurrentAcceleration = 1; //so we start back up again nice and slow
                            }
                        }
                        else if ( distanceSquared > 30 &&
                                  destObj != null &&
                                  destObj.CurrentPlanet == this.CurrentPlanet &&
                                  destObj.LocationCenter != this.DestinationPoint )
                        {
                            // While following a moving object on this planet, the destination is
                            // re-aimed whenever the object has moved and the unit is still more
                            // than 30 away.
                            this.SetDestination( destObj.LocationCenter, false, true );
                        }

                        // The delta is stored so that frames which skip recomputation can repeat
                        // it, and IsMoving keeps its value on those frames.
                        this.IsMoving = ( newX != this.locationCenter.X || newY != this.locationCenter.Y );

                        this.LastMovedX = newX - this.locationCenter.X;
                        this.LastMovedY = newY - this.locationCenter.Y;
                    }
                    else
                    {
                        // A cheap frame repeats the previous frame's delta unchanged, with no
                        // arrival or facing checks.
                        newX += this.LastMovedX;
                        newY += this.LastMovedY;
                    }
                    if ( IsMoving )
                    {
                        // Mines are checked only on middling frames, for units without mine
                        // avoidance that are alive and not already hit by a mine this game second.
                        this.SetPosition( newX, newY );
                        if ( this.UnitData.HasMineAvoidance == false &&
                             RecalcualteMiddling && !this.ToBeRemoved && this.Health > 0 &&
                             this.LastDamagedByMineGameSecond < Game.Instance.GameSecond )
                        {
                            List<ForegroundObject> enemyMines = this.CurrentRollup.EnemyMines;
                            int mineRangeSquared = 0;
                            for ( int i = 0; i < enemyMines.Count; i++ )
                            {
                                ForegroundObject mine = enemyMines[i];
                                if ( mine.IsSelfBuilding || mine.ToBeRemoved || mine.ParalysisSeconds > 0 || mine.Health <= 0 )
                                    continue;
                                // A mine triggers when the distance is within both radii summed.
                                // Its damage is capped at current health: 300 mine damage against
                                // 120 health deals 120, and that capped value is used for
                                // everything after.
                                mineRangeSquared = mine.UnitData.LoneUnitRadius + this.UnitData.LoneUnitRadius;
                                if ( Mat.ApproxDistanceBetweenPointsFast( mine.LocationCenter, this.LocationCenter, mineRangeSquared ) < mineRangeSquared )
                                {
                                    int mineDamage = mine.UnitData.MineDamage;
                                    if ( mineDamage > this.Health )
                                        mineDamage = this.Health;
                                    this.SetHealth( this.Health - mineDamage, true, true, mine );
                                    this.LastDamagedByMineGameSecond = Game.Instance.GameSecond;
                                    switch ( mine.Type )
                                    {
                                        case ForegroundObjectType.EMPMine:
                                        case ForegroundObjectType.AreaMine:
                                            // EMP and area mines also blast every enemy of the
                                            // mine's owner within 300, skipping this unit, dead or
                                            // removed targets, and invincible targets. Mines owned
                                            // by human players skip targets whose auto-target
                                            // level is None, while AI mines hit them all.
                                            if ( mine.Player != null && mine.CurrentPlanet != null )
                                            {
                                                bool allTargets = mine.Player.Type == PlayerType.AI;
                                                List<ForegroundObject> targets = mine.CurrentPlanet.Units[mine.PlayerNumber].EnemyUnits;
                                                int blastRadius = 300;
                                                for ( int j = 0; j < targets.Count; j++ )
                                                {
                                                    ForegroundObject target = targets[j];
                                                    if ( target.Health <= 0 || target.ToBeRemoved || target.UnitData.IsInvincible || target == this )
                                                        continue;
                                                    if ( !allTargets )
                                                    {
                                                        if ( target.UnitData.PlayerAutoTargetLevel == PlayerAutoTargetLevel.None )
                                                            continue;
                                                    }
                                                    if ( Mat.ApproxDistanceBetweenPointsFast( mine.LocationCenter, target.LocationCenter, blastRadius ) > blastRadius )
                                                        continue;

                                                    switch ( mine.Type )
                                                    {
                                                        case ForegroundObjectType.EMPMine:
                                                            if ( !target.UnitData.IsImmuneToParalysisAttacks )
                                                            {
                                                                // EMP adds the mine's paralysis seconds, capped at
                                                                // 180 in total, to targets that are not immune.
                                                                target.ParalysisSeconds += mine.UnitData.AttackParalysisSeconds;
                                                                if ( target.ParalysisSeconds > 180 )
                                                                    target.ParalysisSeconds = 180;
                                                            }
                                                            break;
                                                        case ForegroundObjectType.AreaMine:
                                                            // Area mines deal the same capped damage. They pass
                                                            // the pre-hit health to KillTargetFromShotHit so it
                                                            // can settle a kill.
                                                            int oldHealth = target.Health;
                                                            target.SetHealth( target.Health - mineDamage, true, true, mine );
                                                            OtherObject.KillTargetFromShotHit( mine,
                                                                oldHealth, target, false );
                                                            break;
                                                    }
                                                }

                                                //always animate something, since this could be in a faraway planet when at instant mode
                                                if ( mine.CurrentPlanet == Game.Instance.CurrentPlanet )
                                                    Game.Instance.PlaySound( "ShipExplode", SoundType.Explosion );
                                                OtherObject.AddSpecialCentralExplosionShot( this.locationCenter.X, this.locationCenter.Y, this.PlayerNumber,
                                                    this.CurrentPlanet, ForegroundObjectType.ExplosionGrenade, blastRadius );
                                            }
                                            break;
                                    }
                                    // If the unit dies, it explodes and is removed. Score and kill
                                    // statistics are logged only for sides that are not minor
                                    // factions. A surviving unit still shows an explosion.
                                    if ( this.Health <= 0 )
                                    {
                                        this.Explode();
                                        this.SetToBeRemoved( true, true );
                                        if ( mine.ActionStatus != ActionStatus.MinorFaction )
                                        {
                                            mine.Player.Score += UnitData.KillScore;
                                            mine.Player.Stats.LogKilledShip( this.Type, mine.Type );
                                        }
                                        this.DyingActions( mine.PlayerNumber );
                                        if ( this.ActionStatus != ActionStatus.MinorFaction )
                                            this.Player.Stats.LogLostShip( this.Type );
                                    }
                                    else
                                    {
                                        this.Explode();
                                    }
                                    // The mine takes the same capped damage back from the unit and
                                    // is destroyed, with the matching statistics, when its health
                                    // runs out.
                                    mine.SetHealth( mine.Health - mineDamage, true, true, this );
                                    if ( mine.Health <= 0 )
                                    {
                                        if ( mine.ActionStatus != ActionStatus.MinorFaction )
                                            mine.Player.Stats.LogLostShip( mine.Type );
                                        if ( this.ActionStatus != ActionStatus.MinorFaction )
                                            this.Player.Stats.LogKilledShip( mine.Type, this.Type );
                                        mine.Explode();
                                        mine.SetToBeRemoved( true, false );
                                        mine.DyingActions( this.PlayerNumber );
                                    }
                                    // A local player's unit hit by a mine records the time and
                                    // mine type on its planet.
                                    if ( this.PlayerNumber == Game.Instance.LocalPlayerNumber &&
                                         this.ActionStatus != ActionStatus.MinorFaction )
                                    {
                                        this.CurrentPlanet.LocalPlayerLastInstaKilled = Game.Instance.GameSecond;
                                        this.CurrentPlanet.LocalPlayerLastInstaKilledByType = mine.Type;
                                    }

                                    // The break stops the scan after the first mine that triggers,
                                    // so at most one mine hits per frame.
                                    break;
                                }
                            }
                        }
                    }
                    // After a movement frame the call ends here, so IsMoving and
                    // IsDestinationAIBlocking keep the values set above.
                    return;
                }
            }
        }

        // With no destination, no speed, or a tractor beam holding it, the unit reports motion
        // only when its holder is moving.
        if ( HeldByTractorBeam != null )
            IsMoving = HeldByTractorBeam.IsMoving;
        else
            IsMoving = false;

        // The AI-blocking mark survives only while the unit is still travelling. It is cleared on
        // any frame that reaches this point.
        IsDestinationAIBlocking = false;
    }
}
