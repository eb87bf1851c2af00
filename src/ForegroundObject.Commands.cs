/*
 * Manages a unit's queue of orders and the two-way links it keeps with other objects: its attack
 * target, assist target, guarded object, coordinator, carrier, tractor-beam holds, buy queue,
 * stored build resources and engine damage. AddCommand parses each new command against the current
 * last one and appends it only if parsing succeeds. CheckExecCommands works on the front command
 * alone: it executes it once, then checks its completion until the command is flagged and removed.
 * Most setters update both sides of a link (a reference on this unit and a list or counter on the
 * other object) and set IsAIRefreshNeeded. ObjectToMoveTowards caches its wormhole choice for one
 * game second, and its getter can remove the front command.
 */
using System.Collections.Generic;

public partial class ForegroundObject
{
    #region Wormhole Navigation
    /// <summary>
    /// Returns the wormhole to fly toward for an executed front Wormhole command, or null. The
    /// getter is not read-only: it can drop stale caches and remove the front command when that
    /// command is finished or cannot be carried out.
    /// </summary>
    public OtherObject ObjectToMoveTowards
    {
        get
        {
            // A unit that is not on a planet (for example, one being carried) never has a wormhole
            // target.
            if (CurrentPlanet == null)
                return null;

            // ShouldChaseObjectToKill is decided in SetObjectToKill, so a chased target always
            // takes priority over wormhole travel.
            if (ObjectToKill != null
                    && ShouldChaseObjectToKill)
                return null;
            //so we don't scan for wormholes in the middle of a chase

            if (CurrentCommands != null && CurrentCommands.Count > 0
                    && CurrentCommands[0].Type != UnitCommandType.Wormhole)
                return null;

            // Any non-empty WaitPoint makes the getter return null before either cache is read or
            // changed.
            if (!Mat.IsPointEmpty(WaitPoint))
                return null;

            // A cached object left behind on another planet is discarded. Resetting the timestamp
            // to 0 makes the check below recompute on this call whenever GameSecond is above zero.
            if (lastObjectToMoveTowards != null
                    && lastObjectToMoveTowards.CurrentPlanet != CurrentPlanet)
            {
                lastObjectToMoveTowards = null;
                lastObjectToMoveTowardsGameSecond = 0;
            }
            if (targetWormhole != null
                    && targetWormhole.CurrentPlanet != CurrentPlanet)
            {
                targetWormhole = null;
                lastObjectToMoveTowardsGameSecond = 0;
            }

            // Results are recomputed at most once per game second. For example, if the wormhole
            // was computed during second 42, every call in second 42 returns the cached value, and
            // the first call in second 43 recomputes it.
            if (lastObjectToMoveTowardsGameSecond < Game.Instance.GameSecond)
            {
                lastObjectToMoveTowards = null;
                if (CurrentCommands != null && CurrentCommands.Count > 0)
                {
                    UnitCommand UC = CurrentCommands[0];

                    // These early returns skip the timestamp update at the end, so the next call
                    // recomputes again instead of reusing a null result.
                    if (UC.Type != UnitCommandType.Wormhole
                            || !UC.HasBeenExecuted)
                        return null;

                    // The unit has reached the destination planet, or there is none, so the
                    // command is complete and is removed.
                    if (UC.TargetPlanet == CurrentPlanet
                            || UC.TargetPlanet == null)
                    {
                        RemoveCommand(UC);
                        return null;
                    }
                    // The planet's wormhole list is scanned only when the cached wormhole does not
                    // lead to the command's target planet.
                    if (targetWormhole == null
                            || targetWormhole.WormholeEndpoint != UC.TargetPlanet)
                    {
                        if (UC.TargetPlanet != null)
                            targetWormhole = GetWormholeToPlanet(UC.TargetPlanet);
                    }

                    lastObjectToMoveTowards = targetWormhole;
                    // If no wormhole on this planet leads to the target, the command cannot
                    // proceed and is dropped. The null result is still cached for the rest of the
                    // second.
                    if (targetWormhole == null
                            || targetWormhole.CurrentPlanet != CurrentPlanet)
                    {
                        RemoveCommand(UC);
                    }
                }
                lastObjectToMoveTowardsGameSecond = Game.Instance.GameSecond;
            }
            return lastObjectToMoveTowards;
        }
    }

    /// <summary>
    /// Scans CurrentPlanet.FgWormholes in order and returns the first wormhole whose endpoint is
    /// TargetPlanet, or null if none matches. CurrentPlanet must not be null.
    /// </summary>
    public OtherObject GetWormholeToPlanet(Planet TargetPlanet)
    {
        for (int i = 0; i < CurrentPlanet.FgWormholes.Count; i++)
        {
            OtherObject OO = CurrentPlanet.FgWormholes[i];
            if (OO.WormholeEndpoint == TargetPlanet)
                return OO;
        }
        return null;
    }
    #endregion

    /// <summary>
    /// User-issued commands are refused for units that cannot take player commands, and for
    /// minor-faction units unless the call comes from the AI thread. AI-issued calls skip this
    /// gate.
    /// </summary>
    public void AddCommand( UnitCommand UC, bool IsFromUser, bool IsFromAIThread )
    {
        if ( IsFromUser )
        {
            if ( !UnitData.CanBeIssuedPlayerCommands ||
                    ( ActionStatus == ActionStatus.MinorFaction && !IsFromAIThread ) )
                return; //this is secondary protection, the first should probably be in the client shared logic with one neat function that does the job for the realtime mode (and delayed mode, eventually)
        }

        // The list is created lazily, so a unit that never receives a command keeps a null queue.
        // Every reader in this file checks for null first.
        if ( CurrentCommands == null )
            CurrentCommands = new List<UnitCommand>();

        //parse it
        if ( CurrentCommands.Count > 0 )
            UC.Parse( CurrentCommands[CurrentCommands.Count - 1], this );
        else
            UC.Parse( null, this );

        // Parse receives the current last command as context, or null when the queue is empty.
        // Only a command that parsed and is not flagged for removal is appended; any other command
        // is left out of the queue.
        if ( UC.HasBeenParsed && !UC.ToBeRemoved )
        {
            CurrentCommands.Add( UC ); //add it

            IsAIRefreshNeeded = true;
        }
    }

    /// <summary>
    /// Does nothing for a command that is not in this unit's queue. A queued command is taken out
    /// and passed to UnitCommand.DiscardAndReuse, and none of the callers in this file use it after
    /// that.
    /// </summary>
    public void RemoveCommand( UnitCommand UC )
    {
        if ( CurrentCommands == null )
            return;

        if ( CurrentCommands.Contains( UC ) )
        {
            CurrentCommands.Remove( UC );
            UnitCommand.DiscardAndReuse( UC );

            IsAIRefreshNeeded = true;
        }
    }

    /// <summary>
    /// Applies the same user gate as AddCommand. When ClearCommandsThemselves is false, the queue
    /// is kept but targets, movement points, flags and the target-candidate lists are still reset.
    /// </summary>
    public void ClearCommands( bool ClearCommandsThemselves, bool IsFromUser, bool IsFromAIThread )
    {
        if ( IsFromUser )
            if (!UnitData.CanBeIssuedPlayerCommands ||
                ( ActionStatus == ActionStatus.MinorFaction && !IsFromAIThread ) )
                return;

        if (ClearCommandsThemselves && CurrentCommands != null)
        {
            // Always removes index 0, because RemoveCommand shrinks the list on each pass. The
            // loop ends once the queue is empty.
            while ( CurrentCommands.Count > 0 )
                RemoveCommand(CurrentCommands[0]);
        }

        ClearDestination(false);
        lastObjectToMoveTowards = null;
        targetWormhole = null;

        IsAIRefreshNeeded = true;
        // Clears the attack target through SetObjectToKill, so the old target's TargetedBy count
        // and chase state are updated along with it.
        SetObjectToKill( null, false, "clr", true );
        // Each point is reset to (0,0) only when it is not already empty. The same holds for the
        // gather and attack-move points below.
        if (!Mat.IsPointEmpty(WaitPoint))
            WaitPoint = ZenmevelPoint.Create(0, 0);
        if (!Mat.IsPointEmpty(GatherPoint))
            GatherPoint = ZenmevelPoint.Create(0, 0);
        OverridingSpeed = 0;
        IsAttackMoving = false;
        IsFreeRoaming = false;
        SetObjectToAssist( null, "cc", false );
        ObjectToTransport = null;
        if ( !Mat.IsPointEmpty( AttackMovePoint ) )
            AttackMovePoint = ZenmevelPoint.Create( 0, 0 );

        if ( BestObjectsToKillAll != null )
            BestObjectsToKillAll.Clear();
        if ( BestObjectsToKillInRange != null )
            BestObjectsToKillInRange.Clear();
        if ( BestObjectsToKillWorking != null )
            BestObjectsToKillWorking.Clear();
    }

    /// <summary>
    /// The index only moves past the kept command. A removed entry shifts the rest down, so the
    /// same index is examined again. For example, with [A,B,C] keeping B: A is removed, giving
    /// [B,C]; B is kept and i becomes 1; C is removed, giving [B].
    /// </summary>
    public void ClearCommandsExcept(UnitCommand Command)
    {
        if (CurrentCommands != null)
        {
            int i = 0;

            while (CurrentCommands.Count > i)
            {
                UnitCommand UnitCmd = CurrentCommands[i];

                if (UnitCmd == Command)
                    i++;
                else
                    RemoveCommand(UnitCmd);
            }
        }
    }

    /// <summary>
    /// Uses the same index walk as ClearCommandsExcept, but keeps every command of type UCType and
    /// removes the rest.
    /// </summary>
    public void ClearCommandsExceptType(UnitCommandType UCType)
    {
        if (CurrentCommands != null)
        {
            int i = 0;

            while (CurrentCommands.Count > i)
            {
                UnitCommand UnitCmd = CurrentCommands[i];

                if (UnitCmd.Type == UCType)
                    i++;
                else
                    RemoveCommand(UnitCmd);
            }
        }
    }

    /// <summary>
    /// The reverse of ClearCommandsExceptType: commands of type UCType are removed, and all others
    /// are stepped over and kept.
    /// </summary>
    public void ClearCommandsOfType(UnitCommandType UCType)
    {
        if (CurrentCommands != null)
        {
            int i = 0;

            while (CurrentCommands.Count > i)
            {
                UnitCommand UnitCmd = CurrentCommands[i];

                if (UnitCmd.Type != UCType)
                    i++;
                else
                    RemoveCommand(UnitCmd);
            }
        }
    }

    /// <summary>
    /// Only the front command is touched each call, so queued commands run strictly in order. The
    /// first call executes it, later calls check for completion, and it is removed once it flags
    /// itself ToBeRemoved.
    /// </summary>
    public void CheckExecCommands()
    {
        if ( CurrentCommands != null && CurrentCommands.Count > 0 )
        {
            UnitCommand UC = CurrentCommands[0];
            if ( !UC.HasBeenExecuted )
                UC.Execute( this );
            else
                UC.CheckCompletion( this, true );

            if ( UC.ToBeRemoved )
                RemoveCommand( UC );
        }
    }

    /// <summary>
    /// Changes the attack target while keeping each target's TargetedBy count and this unit's chase
    /// and destination state consistent.
    /// </summary>
    public void SetObjectToKill( ForegroundObject Target, bool SetByPlayer, string Source, bool ClearDestination )
    {
        // A unit with its buy queue disabled or without supply is forced to a null target, which
        // clears any target it already has.
        if (!IsBuyQueueEnabled || !HasSupply)
        {
            Target = null; //can't have a target
        }
        // Setting the same target again returns early, so timestamps, flags and counters are left
        // untouched.
        if ( ObjectToKill == Target )
            return;
        // A refused target returns early and leaves the current target in place. Fully cloaked
        // targets are refused unless the unit insta-kills cloaked ships.
        if ( Target != null )
        {
            if ((Target.CloakingLevel == CloakingLevel.Full && !UnitData.InstaKillsCloakedShips) ||
                Target.Health <= 0 || Target.ToBeRemoved )
                return; //probe ships should not be locked onto
            if ( !UnitData.CanSetObjectToKill )
                return;
        }
        // UnhittableTypes is indexed by the target's type as an int.
        if ( ( Target != null && UnitData.UnhittableTypes[(int)Target.Type] ) )
            return;

        // The old target loses one from TargetedBy and is dropped from the working candidate list
        // before the new target is counted below.
        if ( ObjectToKill != null )
        {
            ObjectToKill.TargetedBy--;
            if ( BestObjectsToKillWorking != null && BestObjectsToKillWorking.Contains( ObjectToKill ) )
                BestObjectsToKillWorking.Remove( ObjectToKill );
        }
        if ( ObjectToKill != Target )
            LastTargetSetGameSecond = Game.Instance.GameSecond;
        ObjectToKill = Target;
        // Any new target restarts the record of continuous firing.
        HasBeenFiringAtSameTargetSinceSecond = 0;
        if ( ObjectToKill != null )
            ObjectToKill.TargetedBy++;

        // The previous flag is saved before it is overwritten, because the destination check below
        // depends on how the old target was set.
        bool WasPlayerSetObjectToKill = ObjectToKillSetByPlayer;
        ObjectToKillSetByPlayer = SetByPlayer;

        IsAIRefreshNeeded = true;

        if ( ObjectToKill != null )
        {
            FailedToFindAttackTarget = false;
            // For AI players, a new target clears WaitPoint and stamps LastAlertedGameSecond on
            // the guarded object, or on this unit when it guards nothing, provided that object has
            // guards.
            if ( Player != null && Player.Type == PlayerType.AI )
            {
                WaitPoint = ZenmevelPoint.Create( 0, 0 );
                ForegroundObject GuardingObjectToUse = GuardingObject != null ? GuardingObject : this;
                if ( GuardingObjectToUse.GuardingObjects != null && GuardingObjectToUse.GuardingObjects.Count > 0 )
                    GuardingObjectToUse.LastAlertedGameSecond = Game.Instance.GameSecond;
            }
        }

        // Attack-moving or free-roaming units treat any target as player-set, which makes them
        // chase it below.
        if ( IsAttackMoving || IsFreeRoaming )
            ObjectToKillSetByPlayer = true; //meh


        // The destination is cleared only when requested, the previous target was player-set, and
        // either the unit has no player or it belongs to a non-AI player and now has a target.
        if ( ClearDestination )
            if (WasPlayerSetObjectToKill)
                if (Player == null || ( Player.Type != PlayerType.AI && ObjectToKill != null ))
                    this.ClearDestination(true);

        // Player-set targets are always chased. Auto-picked targets are chased only by
        // AutoTargetsClosest units whose front command is not a Wormhole.
        if ( ObjectToKill != null )
        {
            ShouldChaseObjectToKill = ObjectToKillSetByPlayer;
            if ( !ShouldChaseObjectToKill)
                if ( UnitData.AutoTargetsClosest )
                {
                    if ( CurrentCommands != null && CurrentCommands.Count > 0 )
                    {
                        if ( CurrentCommands[0].Type == UnitCommandType.Wormhole )
                            ShouldChaseObjectToKill = false; //don't do it, we have a wormhole command
                        else
                            ShouldChaseObjectToKill = true;
                    }
                    else
                        ShouldChaseObjectToKill = true;
                }
        }
        else
            ShouldChaseObjectToKill = false;

        if ( ShouldChaseObjectToKill && ObjectToKill != null )
            ChaseObjectToKill( -1 );
    }

    /// <summary>
    /// This is only to be used when you want to set to the absolute best target, not when you just want a good one
    /// </summary>
    public void SetBestObjectToKill()
    {
        // Without a working candidate list there is nothing to choose from, and the current target
        // is left as it is.
        if ( BestObjectsToKillWorking == null )
            return;

        ForegroundObject BestObjectToKill = null;
        int PresentTargetedBy;
        bool CurrentlyHasBestTarget = false;
        bool NewTargetHasBestTarget = false;

        // Dead, removed, off-planet or fully cloaked candidates are pruned in place. The i-- step
        // revisits the index that the next entry shifts into.
        for ( int i = 0; i < BestObjectsToKillWorking.Count; i++ )
        {
            ForegroundObject FGObject = BestObjectsToKillWorking[i];
            if ( FGObject.ToBeRemoved || FGObject.Health <= 0 || FGObject.CurrentPlanet != CurrentPlanet
                    || ( FGObject.CloakingLevel == CloakingLevel.Full && !UnitData.InstaKillsCloakedShips ) )
            {
                BestObjectsToKillWorking.RemoveAt( i );
                i--;
                continue;
            }

            // A candidate counts here when incoming shots already take its health to zero or
            // below, or, for engine-prioritizing units, when its engine health after shots is at
            // or below EngineDamagePercentFloor.
            NewTargetHasBestTarget = ( FGObject.HealthAfterSniperShots <= 0 ||
                ( UnitData.PrioritizesEngineDamage && !( FGObject.EngineHealthPercentageAfterShots.RawValue > UnitData.EngineDamagePercentFloor.RawValue ) ) );

            // The first surviving candidate seeds the pick.
            if ( BestObjectToKill == null )
            {
                BestObjectToKill = FGObject;
                CurrentlyHasBestTarget = NewTargetHasBestTarget;
            }
            else if ( CurrentlyHasBestTarget || !NewTargetHasBestTarget )
            {
                // The pick switches only when the current pick meets the condition and this
                // candidate does not. Otherwise list order decides, and the breaks below only end
                // the scan early, which also skips pruning the remaining entries.
                if ( CurrentlyHasBestTarget && !NewTargetHasBestTarget )
                {
                    BestObjectToKill = FGObject;
                    CurrentlyHasBestTarget = NewTargetHasBestTarget;
                }
                else
                {
                    PresentTargetedBy = BestObjectToKill.TargetedBy;
                    int TargetedByTest = PresentTargetedBy - FGObject.TargetedBy;
                    if ( TargetedByTest == 0 )
                        continue;

                    if ( !UnitData.ShotIsBlades && !CurrentlyHasBestTarget )
                        break;
                }
            }

            // When the aggressive focus-fire setting is off, the scan stops at a pick that does
            // not meet the condition and has at most 5 attackers.
            if ( !useAggressiveFocusFiringAlgorithm && BestObjectToKill != null )
                if ( !CurrentlyHasBestTarget && BestObjectToKill.TargetedBy <= 5 )
                    break;
        }

        // Overkill is flagged when the pick's health after incoming shots is at or below minus
        // AttackPower2x. For example, with AttackPower2x 100, a value of -150 sets it and -50 does
        // not.
        IntentionallyOverkilling = BestObjectToKill != null && BestObjectToKill.HealthAfterSniperShots <= -UnitData.AttackPower2x;
        if ( UnitData.PrioritizesEngineDamage )
            IntentionallyOverkillingEngines = BestObjectToKill == null ? false : !( BestObjectToKill.EngineHealthAfterShots > 0 );


        // The choice is recorded as not player-set. A null pick, for example when every candidate
        // was pruned, clears the target.
        SetObjectToKill( BestObjectToKill, false, "sbo", true );
    }

    public void SetPreferredTargetType( ForegroundObjectType PType )
    {
        // The type must appear in the owning player's unit types, so a unit without a player never
        // gets a preferred type.
        if ( Player == null || !Player.UnitTypes.ContainsKey( PType ) )
            return;

        ForegroundUnitType FGUT = Player.UnitTypes[PType];
        // Types whose auto-target level is None cannot become the preferred target type.
        if ( FGUT.PlayerAutoTargetLevel == PlayerAutoTargetLevel.None )
            return;

        // The type and its unit data are stored together so they always refer to the same entry.
        PreferredTargetType = PType;
        PreferredTargetUnitType = FGUT;
    }

    /// <summary>
    /// Assigning a carrier moves this unit into the carrier's TransportObjects list. Clearing it
    /// removes the unit from that list but does not put the unit back on a planet; the caller must
    /// do that.
    /// </summary>
    public ForegroundObject TransportingObject
    {
        get
        {
            return transportingObject;
        }
        set
        {
            if ( transportingObject == value )
                return;

            // Ship modules never change carrier.
            if ( UnitData.ShipType == ShipType.ShipModule )
                return;

            if ( transportingObject != null )
            {
                if ( transportingObject.TransportObjects != null )
                    if ( transportingObject.TransportObjects.Contains( this ) )
                        transportingObject.TransportObjects.Remove( this );
            }

            transportingObject = value;
            if ( transportingObject != null )
            {
                if ( transportingObject.TransportObjects == null )
                    transportingObject.TransportObjects = new List<ForegroundObject>();
                // The unit boards only if the carrier is below TransportCapacity. For example,
                // with capacity 4 and 4 aboard, the value is dropped and transportingObject ends
                // up null.
                if ( transportingObject.TransportObjects.Count < transportingObject.UnitData.TransportCapacity )
                {
                    transportingObject.TransportObjects.Add( this );
                    // Boarding takes the unit and each of its modules off their planet.
                    SetCurrentPlanet( null, true, true );
                    if ( Modules != null )
                        foreach ( ForegroundObject FGO in Modules )
                            if ( FGO != null )
                                FGO.SetCurrentPlanet( null, true, true );
                }
                else
                    transportingObject = null;
            }
        }
    }

    /// <summary>
    /// Returns false without changes if nothing is aboard, the carrier is not on a planet, or the
    /// object is not aboard. Otherwise it places the object back on the carrier's planet and sends
    /// it a short distance away.
    /// </summary>
    public bool UnloadObjectFromRegenerationChamber( ForegroundObject ObjectToUnload, bool IsFromAIThread )
    {
        if ( this.TransportObjects == null )
            return false;

        if ( this.CurrentPlanet == null )
            return false;

        if ( !TransportObjects.Contains( ObjectToUnload ) )
            return false;

        TransportObjects.Remove( ObjectToUnload );

        // The unloaded object starts at the carrier's center, with its fade-in reset and fading
        // out stopped.
        ObjectToUnload.LocationCenter = LocationCenter;
        ObjectToUnload.FadeInAmount = 0;
        ObjectToUnload.IsFadingOut = false;
        ObjectToUnload.ObjectToTransport = null;
        ObjectToUnload.TransportingObject = null;
        ObjectToUnload.SetCurrentPlanet(CurrentPlanet, true, true);

        // Picks a random angle in degrees, converts it to radians and offsets the object by the
        // carrier's LoneUnitRadius plus 20. For example, with radius 30 at 90 degrees, EndX is 0
        // and EndY is 50.
        FInt Radians = (FInt)Game.Instance.GameRandom.Next(0, 360);
        Radians = Mat.DegreesToRadiansF(Radians);
        int EndX = ( ( UnitData.LoneUnitRadius + 20 ) * Mat.Cos( Radians ) ).IntValue;
        int EndY = ( ( UnitData.LoneUnitRadius + 20 ) * Mat.Sin( Radians ) ).IntValue;
        // Passes IsFromUser as true, so a unit that cannot take player commands keeps its old
        // queue. The new destination is still set.
        ObjectToUnload.ClearCommands(true, true, IsFromAIThread);
        ObjectToUnload.SetDestination( ZenmevelPoint.Create( LocationCenter.X + EndX, LocationCenter.Y + EndY ), false, true );

        return true;
    }

    /// <summary>
    /// Objects already held by any beam, or with no move speed, are ignored. Otherwise both sides
    /// of the link are set.
    /// </summary>
    public void AddTractorBeamObject( ForegroundObject obj )
    {
        if ( obj.HeldByTractorBeam != null )
            return;
        if ( obj.UnitData.MoveSpeed <= 0 )
            return;

        if ( TractorBeamObjects == null )
            TractorBeamObjects = new List<ForegroundObject>();

        obj.HeldByTractorBeam = this;
        TractorBeamObjects.Add( obj );

        IsAIRefreshNeeded = true;
    }
    /// <summary>
    /// The held object's back-reference is cleared only if it points to this holder. Both sides are
    /// marked for an AI refresh.
    /// </summary>
    public void RemoveTractorBeamObject( ForegroundObject obj )
    {
        if ( TractorBeamObjects == null )
            return;
        if ( TractorBeamObjects.Contains( obj ) )
            TractorBeamObjects.Remove( obj );
        if ( obj.HeldByTractorBeam == this )
            obj.HeldByTractorBeam = null;

        IsAIRefreshNeeded = true;
        obj.IsAIRefreshNeeded = true;
    }
    public ForegroundObject ObjectToAssist
    {
        get
        {
            return this.objectToAssist;
        }
    }

    /// <summary>
    /// Changes the assist target and keeps the target's AssistingObjects list in step.
    /// </summary>
    public void SetObjectToAssist( ForegroundObject Target, string Source, bool SetByPlayer)
    {
        if ( objectToAssist == Target )
            return;
        // A unit that others are assisting cannot assist anyone itself. Its target is forced to
        // null, which drops any current assist target.
        if ( AssistingObjects != null && AssistingObjects.Count > 0 )
            Target = null;

        if ( Target != null )
        {
            // Refuses a target that is itself assisting a damaged object, unless it is
            // self-building. Also refuses targets that cannot be repaired, are not self-building
            // and have no assistable build queue.
            if ( Target.ObjectToAssist != null && Target.ObjectToAssist.Health < Target.ObjectToAssist.UnitData.MaxHealth && !Target.IsSelfBuilding )
                return;

            else if ( !Target.UnitData.CanBeRepaired && !Target.IsSelfBuilding && !Target.HasAssistableBuildQueue )
                return;
        }

        // Units with RepairsAllNearby return here and never take a single assist target.
        if ( UnitData.RepairsAllNearby )
            return;

        if ( objectToAssist != null )
            if ( objectToAssist.AssistingObjects != null )
                if ( objectToAssist.AssistingObjects.Contains( this ) )
                    objectToAssist.AssistingObjects.Remove( this );

        if( Target != null && Target.AssistingObjects == null )
            Target.AssistingObjects = new List<ForegroundObject>();

        objectToAssist = Target;
        if ( objectToAssist != null )
            if (!objectToAssist.AssistingObjects.Contains(this))
                objectToAssist.AssistingObjects.Add( this );

        // Every change resets the assist state to failing and out of range. Only SetByPlayer marks
        // the link as player-set.
        ObjectToAssistSetByPlayer = false;
        IsFailingToAssist = true;
        IsInAssistanceRange = false;

        if ( SetByPlayer )
            ObjectToAssistSetByPlayer = true;
    }

    /// <summary>
    /// Searches this planet first (i = -1, through CurrentRollup), then each linked planet in
    /// order. It stops at the first planet with a usable regenerator.
    /// </summary>
    public void FindNeinzulRegenerator()
    {
        ForegroundObject BestFGO = null;
        List<ForegroundObject> List;
        int i;
        for ( i = -1; i < CurrentPlanet.LinkedPlanets.Count; i++ )
        {
            if ( i == -1 )
                List = CurrentRollup.AlliedNeinzulRegenerators;
            else
                List = CurrentPlanet.LinkedPlanets[i].Units[PlayerNumber].AlliedNeinzulRegenerators;

            // A single regenerator is checked directly, including HasSupply and free transport
            // capacity.
            if ( List.Count == 1 )
            {
                BestFGO = List[0];

                if ( BestFGO != null )
                    if ( BestFGO.Health <= 0 || BestFGO.ToBeRemoved || BestFGO.IsSelfBuilding || !BestFGO.IsBuyQueueEnabled || !BestFGO.HasSupply || 
                            ( BestFGO.TransportObjects != null && BestFGO.TransportObjects.Count >= BestFGO.UnitData.TransportCapacity ) )
                        BestFGO = null;
            }
            else if ( List.Count > 0 )
            {
                // WorkingDistance is filled in and the nearest valid entry is taken.
                // This path skips the HasSupply check that the single-entry path makes.
                foreach ( ForegroundObject FGO in List )
                {
                    if ( FGO.Health <= 0 || FGO.ToBeRemoved || FGO.IsSelfBuilding || !FGO.IsBuyQueueEnabled || ( FGO.TransportObjects != null && FGO.TransportObjects.Count >= FGO.UnitData.TransportCapacity ) )
                        continue;

                    // WorkingDistance is written onto each candidate object as a side effect.
                    FGO.WorkingDistance = Mat.ApproxDistanceBetweenPointsFast( LocationCenter, FGO.LocationCenter );

                    if ( BestFGO == null || FGO.WorkingDistance < BestFGO.WorkingDistance )
                        BestFGO = FGO;
                }
            }

            if ( BestFGO != null )
                break;
        }

        if ( BestFGO != null )
        {
            // A regenerator on a linked planet leads to a Wormhole command toward that planet. One
            // on this planet leads to a GetInTransport command aimed at it.
            if (i != -1)
            {
                if (i < CurrentPlanet.LinkedPlanets.Count)
                {
                    // These commands are issued as user commands, so the player-command gate in
                    // ClearCommands and AddCommand applies.
                    ClearCommands(true, true, false);
                    UnitCommand W = UnitCommand.Create(UnitCommandType.Wormhole);
                    W.Fill(new object[] { CurrentPlanet.LinkedPlanets[i].PlanetNumber, 0, -1 });
                    AddCommand(W, true, false);
                }
            }
            else
            {
                ClearCommands( true, true, false );
                UnitCommand UC = UnitCommand.Create( UnitCommandType.GetInTransport );
                UC.Fill( new object[] { BestFGO.FGObjectNumber, 0, -1 } );
                AddCommand( UC, true, false );
            }
        }

        // The retry time is pushed 10 game seconds ahead whether or not a regenerator was found.
        FindNeinzulRegenerator_EarliestGameSecondToRetry = Game.Instance.GameSecond + 10;
    }

    /// <summary>
    /// Keeps the guarded object's GuardingObjects list and its ProtectingExoShield link in step
    /// with this unit's GuardingObject.
    /// </summary>
    public void SetGuardingObject(ForegroundObject ObjectToGuard, bool CanCauseGuardiansToStopGuarding)
    {
        if (GuardingObject == ObjectToGuard)
            return;
        // While the coordinator is also the guarded object, guard changes are ignored.
        // RemoveFromCoordination clears CoordinatingShip before calling this method so that it
        // gets through.
        if (CoordinatingShip != null && CoordinatingShip == GuardingObject)
            return; //hack; just leave it alone

        // Guardian ships refuse to stop guarding unless the caller allows it.
        if (!CanCauseGuardiansToStopGuarding && ObjectToGuard == null && UnitData.ShipType == ShipType.Guardian)
            return; //refused

        if( ObjectToGuard != null )
        {
            if ( ObjectToGuard.Type == ForegroundObjectType.SpecialForcesCommandPost && UnitData.MoveSpeed > 0 )
            {
                //to be defensive, we're going to compensate for this then set us into free roaming aggressive mode.  It should only matter for player units
                this.AIBehaviorType = AIBehaviorType.SpecialForces;
                IsAIRefreshNeeded = true;
                return; //but don't set anything else -- just leave as-is
            }
        }

        if ( !UnitData.CanGuard )
            return;


        // Unlinks from the old guarded object, including its exo-shield link if that link pointed
        // to this unit.
        if (GuardingObject != null)
        {
            if ( GuardingObject.GuardingObjects != null )
                if ( GuardingObject.GuardingObjects.Contains( this ) )
                    GuardingObject.GuardingObjects.Remove( this );
            if ( GuardingObject.ProtectingExoShield == this )
                GuardingObject.ProtectingExoShield = null;
        }

        GuardingObject = ObjectToGuard;

        if (GuardingObject != null)
        {
            if ( GuardingObject.GuardingObjects == null )
                GuardingObject.GuardingObjects = new List<ForegroundObject>();
            if ( !GuardingObject.GuardingObjects.Contains( this ) )
                GuardingObject.GuardingObjects.Add( this );

            // If this unit's exo-shield types include the guarded object's type, it becomes that
            // object's protecting shield and replaces any previous one.
            if ( UnitData.ExoShieldTypes.ContainsKey(GuardingObject.Type) )
                GuardingObject.ProtectingExoShield = this;
        }

        IsAIRefreshNeeded = true;
    }

    /// <summary>
    /// The guard is set before CoordinatingShip. Once CoordinatingShip equals GuardingObject,
    /// SetGuardingObject would refuse the change.
    /// </summary>
    public void AssignToCoordinator( ForegroundObject Coordinator )
    {
        if ( GuardingObject == Coordinator && CoordinatingShip == Coordinator )
            return;
        if (CoordinatingShip != null && CoordinatingShip == GuardingObject)
            return; //hack: just leave it alone

        SetGuardingObject( Coordinator, true );

        CoordinatingShip = Coordinator;
        if ( CoordinatingShip != null )
        {
            if ( CoordinatingShip.CoordinatedShips == null )
                CoordinatingShip.CoordinatedShips = new List<ForegroundObject>();

            if ( !CoordinatingShip.CoordinatedShips.Contains( this ) )
                CoordinatingShip.CoordinatedShips.Add( this );
            CoordinatingShip.IsAIRefreshNeeded = true;
        }

        IsAIRefreshNeeded = true;
    }

    /// <summary>
    /// Acts only when the coordinator is also the guarded object. Both sides are refreshed, and the
    /// guard link is cleared last.
    /// </summary>
    public void RemoveFromCoordination()
    {
        if ( CoordinatingShip == null )
            return;
        if ( CoordinatingShip != GuardingObject )
            return;

        if ( CoordinatingShip.CoordinatedShips.Contains( this ) )
            CoordinatingShip.CoordinatedShips.Remove( this );

        IsPreferredInCoordinationGroup = false;
        CoordinatingShip.IsAIRefreshNeeded = true;
        CoordinatingShip = null;

        SetGuardingObject( null, true );

        IsAIRefreshNeeded = true;
    }

    /// <summary>
    /// Changing the type clears the cached build image and unit data, then reloads both for any
    /// type other than None. Player must be set in that case.
    /// </summary>
    public ForegroundObjectType NextBuildType
    {
        get
        {
            return this.nextBuildType;
        }
        set
        {
            if ( this.nextBuildType == value )
                return;

            this.nextBuildType = value;
            this.BuildImage = null;
            this.NextBuildUnitData = null;
            IsAIRefreshNeeded = true;

            if ( value != ForegroundObjectType.None )
            {
                this.BuildImage = Game.Instance.GetGameImage( "Ships/" + value.ToString() + "/1" );
                this.NextBuildUnitData = Player.UnitTypes[value];
            }

            // Selected units flag the selection as changed so the shown build state is updated.
            if ( this.IsSelected )
                Game.Instance.SelectedChanged = true;
        }
    }
    /// <summary>
    /// For units of non-AI players, disabling the buy queue adds the unit to Player.LowPower and
    /// enabling it removes the unit. Contains checks prevent duplicates.
    /// </summary>
    public bool IsBuyQueueEnabled
    {
        get { return isBuyQueueEnabled; }
        set {
            if ( value == isBuyQueueEnabled )
                return;

            isBuyQueueEnabled = value;
            IsAIRefreshNeeded = true;

            if ( Player != null )
                if ( Player.Type != PlayerType.AI )
                {
                    if ( isBuyQueueEnabled )
                    {
                        if ( Player.LowPower.Contains( this ) )
                            Player.LowPower.Remove( this );
                    }
                    else
                    {
                        if ( !Player.LowPower.Contains( this ) )
                            Player.LowPower.Add( this );
                    }
                }
        } }
    /// <summary>
    /// Uses template index -1, the same value the matching AdjustBuyQueuePosition overload passes.
    /// </summary>
    public void AdjustBuyQueue( ForegroundObjectType TargetType, int AdjustmentAmount )
    {
        AdjustBuyQueue( TargetType, AdjustmentAmount, -1 );
    }

    /// <summary>
    /// Entries are matched by both type and template index.
    /// </summary>
    public void AdjustBuyQueue( ForegroundObjectType TargetType, int AdjustmentAmount, int TemplateIndex )
    {
        if ( IsSelected )
            Game.Instance.SelectedChanged = true;

        if ( this.BuyQueue == null )
            this.BuyQueue = new List<BuyQueueItem>();

        BuyQueueItem BQI = null;

        for ( int i = 0; i < this.BuyQueue.Count; i++ )
        {
            BuyQueueItem CurrentBQI = this.BuyQueue[i];
            if ( CurrentBQI.TypeToBuild == TargetType && CurrentBQI.TemplateIndex == TemplateIndex)
            {
                BQI = CurrentBQI;
                break;
            }
        }

        if ( BQI == null )
        {
            // A missing entry cannot be reduced, and the queue holds at most 16 entries. In either
            // case the local player hears a buzz and nothing changes.
            if ( AdjustmentAmount < 0 || this.BuyQueue.Count >= 16 )
            {
                if ( PlayerNumber == Game.Instance.LocalPlayerNumber )
                    Game.Instance.PlaySound( "Buzz", SoundType.Interface );
                return; //not allowed
            }

            BQI = new BuyQueueItem( this, AdjustmentAmount, 0, TargetType, TemplateIndex );
            this.BuyQueue.Add( BQI );
        }
        else
        {
            // A negative adjustment that drops the count to zero or below removes the entry. The
            // front entry gives back what was put into its build, and the next entry is built in
            // its place.
            BQI.NumberScheduled += AdjustmentAmount;
            // For example, with 3 scheduled, an adjustment of -5 leaves -2, and the entry is
            // removed.
            if ( BQI.NumberScheduled <= 0 )
            {
                if ( BuyQueue[0] == BQI && NextBuildUnitData != null )
                {
                    // The stored metal and crystal go back to the player and are zeroed before the
                    // next build type is cleared.
                    NextBuildUnitData.ReturnCostsToPlayer( Player, StoredBuildMetal, StoredBuildCrystal );
                    SetStoredBuildResources( Mat.Zero, Mat.Zero, false );
                    NextBuildType = ForegroundObjectType.None;
                }
                BuyQueue.Remove( BQI );
            }
        }
    }

    /// <summary>
    /// Counts one completed build against the front entry, but only when it matches the type that
    /// was being built, unless ForceNextType is set.
    /// </summary>
    public void AfterBuyQueueBuild( bool ForceNextType )
    {
        ForegroundObjectType TypeBuilt = NextBuildType;

        this.NextBuildType = ForegroundObjectType.None;
        if ( BuyQueue == null || BuyQueue.Count == 0 )
            return;

        BuyQueueItem BQI = BuyQueue[0];

        if ( BQI.TypeToBuild != TypeBuilt && !ForceNextType )
            return;

        BQI.NumberBuilt++;

        // For example, with 3 scheduled, the entry leaves the front when NumberBuilt reaches 3. A
        // looping queue appends it again with NumberBuilt reset to 0.
        if ( BQI.NumberBuilt >= BQI.NumberScheduled || ForceNextType )
        {
            BuyQueue.RemoveAt( 0 );
            if ( IsBuyQueueLooping )
            { //if it is looping, just throw it back on the end
                BQI.NumberBuilt = 0;
                BuyQueue.Add( BQI );
            }
        }

        if ( IsSelected )
            Game.Instance.SelectedChanged = true;
    }

    public void AdjustBuyQueuePosition( ForegroundObjectType TargetType, bool SendToFront )
    {
        AdjustBuyQueuePosition( TargetType, SendToFront, -1 );
    }

    /// <summary>
    /// Moves a matching entry to the front or the back, refunding any stored build resources of the
    /// entry that loses its place at the front.
    /// </summary>
    public void AdjustBuyQueuePosition( ForegroundObjectType TargetType, bool SendToFront, int TemplateIndex )
    {
        if ( IsSelected )
            Game.Instance.SelectedChanged = true;

        if ( BuyQueue == null )
            return;
        if ( BuyQueue.Count < 1 )
            return;

        BuyQueueItem BQI = null;

        int index = 0;
        for ( int i = 0; i < BuyQueue.Count; i++ )
        {
            BuyQueueItem CurrentBQI = BuyQueue[i];
            if (CurrentBQI.TypeToBuild == TargetType && CurrentBQI.TemplateIndex == TemplateIndex)
            {
                BQI = CurrentBQI;
                break;
            }
            index++;
        }

        if ( BQI == null )
            return;
        // An entry already at the front has nowhere to move up to.
        if ( SendToFront && index == 0 )
            return;

        // Sending an entry to the front refunds the old front entry, and sending the front entry
        // to the back refunds that entry. Moving any other entry to the back refunds nothing.
        BuyQueueItem ToRefund = null;
        if ( SendToFront )
            ToRefund = BuyQueue[0];
        else if ( index == 0 )
            ToRefund = BQI;

        if ( ToRefund != null )
        {
            DatabaseContent.FgPrototypes[ ToRefund.TypeToBuild ].UnitData.ReturnCostsToPlayer(Player, StoredBuildMetal, StoredBuildCrystal );
            SetStoredBuildResources(Mat.Zero, Mat.Zero, false );
        }

        // For example, sending C in [A,B,C] to the front refunds A and gives [C,A,B], with C next
        // to build. Sending A to the back gives [B,C,A], with B next.
        BuyQueue.RemoveAt( index );
        if ( SendToFront )
            BuyQueue.Insert( 0, BQI );
        else
            BuyQueue.Add( BQI );

        NextBuildType = BuyQueue[0].TypeToBuild;
    }

    public FInt StoredBuildMetal
    {
        get
        {
            return storedBuildMetal;
        }
    }
    public FInt StoredBuildCrystal
    {
        get
        {
            return storedBuildCrystal;
        }
    }

    /// <summary>
    /// For self-building units, health tracks build progress through the larger cost component, and
    /// ties use crystal. For example, with MetalCost 200, CrystalCost 50, MaxHealth 1000 and 50
    /// metal stored, health becomes 250.
    /// </summary>
    public void SetStoredBuildResources(FInt Metal, FInt Crystal, bool IsSetDownFromDamage )
    {
        storedBuildMetal = Metal;
        storedBuildCrystal = Crystal;
        if ( IsSelfBuilding )
        {
            //now update the health property if this is primarily metal or primarily crystal of our storage
            if ( UnitData.MetalCost > UnitData.CrystalCost )
            {
                if ( storedBuildMetal >= UnitData.MetalCost )
                    health = UnitData.MaxHealth;
                else if (UnitData.MetalCost > 0)
                    health = ((storedBuildMetal / UnitData.MetalCost) * UnitData.MaxHealth).IntValue;
            }
            else
            {
                if ( storedBuildCrystal >= UnitData.CrystalCost )
                    health = UnitData.MaxHealth;
                else if (UnitData.CrystalCost > 0)
                    health = ((storedBuildCrystal / UnitData.CrystalCost) * UnitData.MaxHealth).IntValue;
            }
            // Any stored resource guarantees at least 1 health, and so does any call not caused by
            // damage. Only the damage path can leave health at zero or below.
            if ( storedBuildMetal > Mat.Zero || storedBuildCrystal > Mat.Zero )
                if ( health <= 0 )
                    health = 1; //full cost, no health?  1 hp it is
            if ( !IsSetDownFromDamage )
                if (health <= 0 )
                    health = 1; //set from elsewhere, what the heck?
            HealthCalculations();
        }
    }
    /// <summary>
    /// Ignored for immobile units and for units whose engine health is at or above
    /// INFINITE_ENGINE_HEALTH. Otherwise damage is clamped to the range 0 to EngineHealth.
    /// </summary>
    public int EngineDamage
    {
        get
        {
            return engineDamage;
        }
        set
        {
            if ( engineDamage == value )
                return;

            if ( UnitData.MoveSpeed <= 0 )
                return;
            if ( UnitData.EngineHealth >= INFINITE_ENGINE_HEALTH )
                return; //never set, let there be infinity!
            engineDamage = value;
            if ( engineDamage > 0 )
            {
                if ( engineDamage > UnitData.EngineHealth )
                    engineDamage = UnitData.EngineHealth;
                // For example, with EngineHealth 400 and 100 damage, EngineHealthRemaining is
                // 0.75, so a MoveSpeed of 200 gives damagedMoveSpeed 150.
                EngineHealthRemaining = Mat.One - ( (FInt)engineDamage / (FInt)UnitData.EngineHealth );
                damagedMoveSpeed = ( EngineHealthRemaining * MoveSpeed ).IntValue;
            }
            else
            {
                // With zero or negative damage, the value is stored as 0, remaining engine health
                // is full and damagedMoveSpeed is 0.
                if ( engineDamage < 0 )
                    engineDamage = 0;
                EngineHealthRemaining = Mat.One;
                damagedMoveSpeed = 0;
            }

            IsAIRefreshNeeded = true;
        }
    }
}
