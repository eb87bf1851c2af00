/*
 * Handles unit removal, movement orders, replication checks and first-time setup for foreground
 * objects. When a mobile ship would be removed, SetToBeRemoved may instead heal it and send it
 * back to a healthy allied regenerator, which pays the ship's max health unless the AI
 * reinforcement shortcut applies. Real removal unhooks targeting and icon links, removes fold-outs
 * and modules, and frees the module's slot on its parent. SetDestination and ClearDestination
 * share SetDestinationInner, and (0,0) marks no destination. The replication methods compare build
 * points against a cost that rises once a ship type is over its cap.
 */
using System;

public partial class ForegroundObject {
	public void SetToBeRemoved( bool ToBeRemoved, bool CanBeRegenerated )
    {
        // Repeating the current state does nothing, so none of the cleanup below runs twice.
        if ( this.ToBeRemoved == ToBeRemoved )
            return;

        // Only mobile, non-module ships on a planet with allied regenerators present can be saved
        // from removal.
        if ( CanBeRegenerated &&
            this.CurrentRollup != null &&
            this.CurrentRollup.AlliedRegenerators.Count > 0 &&
            this.CurrentPlanet != null &&
            this.UnitData.MoveSpeed > 0 &&
            this.UnitData.ShipType != ShipType.ShipModule )
        {
            //find the one with the most hp that we can cover this damage

            ForegroundObject BestRegenerator = null;
            for ( int i = 0; i < this.CurrentRollup.AlliedRegenerators.Count; i++ )
            {
                ForegroundObject testRegenerator = this.CurrentRollup.AlliedRegenerators[i];
                // A regenerator must have strictly more health than this ship's max health to pay
                // for it.
                if ( testRegenerator.Health <= this.UnitData.MaxHealth )
                    continue;

                if ( !testRegenerator.IsBuyQueueEnabled )
                    continue;

                if ( !testRegenerator.HasSupply )
                    continue;

                // After paying, the regenerator must keep at least its MinRegenerationHealth. For
                // example, with health 5000, a ship max health of 1000 and a minimum of 3000, 4000
                // remains, so it qualifies.
                if ( testRegenerator.Health - this.UnitData.MaxHealth < testRegenerator.UnitData.MinRegenerationHealth )
                    continue;

                if ( BestRegenerator == null )
                    BestRegenerator = testRegenerator;
                else
                {
                    // The strictly greater test keeps the first regenerator found when health is
                    // tied.
                    if ( testRegenerator.Health > BestRegenerator.Health )
                        BestRegenerator = testRegenerator;
                }
            }

            //if we have one, then put that ship into this one
            if ( BestRegenerator != null )
            {
                bool IsSuicideReinforcementShuffle = false;
                // An AI ship (not a minor faction) with no enemy military besides mines in its
                // rollup gets regenerated for free. The regenerator's health is left untouched.
                if ( this.Player != null &&
                    this.Player.Type == PlayerType.AI &&
                    this.ActionStatus != ActionStatus.MinorFaction &&
                    this.CurrentRollup.EnemyMilitaryNonMines.Count == 0 )
                    IsSuicideReinforcementShuffle = true;

                // The saved ship comes back at full health.
                this.SetHealth( this.UnitData.MaxHealth, false, false, null );

                if ( !IsSuicideReinforcementShuffle )
                    BestRegenerator.SetHealth( BestRegenerator.Health - this.UnitData.MaxHealth, false, false, null );

                //handle tractor beams
                if ( this.HeldByTractorBeam != null )
                {
                    this.HeldByTractorBeam.RemoveTractorBeamObject( this );
                }
                if ( this.TractorBeamObjects != null )
                {
                    // The loop depends on RemoveTractorBeamObject taking the entry out of
                    // TractorBeamObjects, because it always removes index 0 until the list is
                    // empty.
                    while ( this.TractorBeamObjects.Count > 0 )
                    {
                        RemoveTractorBeamObject( this.TractorBeamObjects[0] );
                    }
                }

                bool IsNonEnemyAIIdleSituation = this.Player != null &&
                    this.Player.Type == PlayerType.AI &&
                    this.Player.CommandShipsIdle.Count > 0 &&
                    !IsSuicideReinforcementShuffle;

                // Idle AI command ships flag the unit to come back on another planet instead of
                // moving it to the regenerator. A free reinforcement shuffle never takes this
                // path.
                if ( IsNonEnemyAIIdleSituation )
                    this.ToBeRegeneratedOnAnotherPlanet = true;
                else
                    this.LocationCenter = BestRegenerator.LocationCenter;

                this.IsSettledAtLocation = false;//can lead to weird shiny flashes if we leave this as true
                
                // A paid regeneration drops the guard duty. If the guarded object is also the
                // coordinating ship, leaving coordination is enough.
                if ( !IsSuicideReinforcementShuffle && this.GuardingObject != null )
                {
                    if ( this.CoordinatingShip == this.GuardingObject )
                        this.RemoveFromCoordination();
                    else
                        this.SetGuardingObject( null, true );
                }
                // Returning here skips the assignment at the end, so the ship stays alive and
                // ToBeRemoved keeps its old value.
                return;
            }
        }


		if (ToBeRemoved)
		{
            // Takes the object out of the aggregate targeting list it may lead, and clears the
            // link so the removal runs only once.
            if ( this.IsPotentialLeaderInThisAggregateTargettingList != null )
            {
                this.IsPotentialLeaderInThisAggregateTargettingList.EnsureRemoved( this );
                this.IsPotentialLeaderInThisAggregateTargettingList = null;
            }
            if ( this.AggregateTargettingDataSource != null )
                this.AggregateTargettingDataSource.AggregateTargettingDataSubscriberCount--;

            // The far-zoom icon group needs different handling when the object removed is the
            // group's leader.
            if ( this.WorkingIconGroup != null )
            {
                if ( this.WorkingIconGroup.FirstFGObject == this )
                    FarZoomIconCombination.HandleRemovalOfGroupLeader(this);
                else
                    FarZoomIconCombination.HandleRemovalOfGroupNonLeader( this );
            }

            if ( this.UnitData.FoldsOutIntoOneOfThesePerExtraPlayerOnceCaptured != ForegroundObjectType.None &&
                this.CurrentPlanet != null )
            {
                //kill all the fold outs as well
                ForegroundObject[] foldouts = this.CurrentPlanet.FgFoldouts.ToArray();
                for ( int i = 0; i < foldouts.Length; i++ )
                {
                    ForegroundObject testObj = foldouts[ i ];
                    if ( testObj.Type == this.UnitData.FoldsOutIntoOneOfThesePerExtraPlayerOnceCaptured )
                        testObj.SetToBeRemoved(true, false);
                }
            }
            
            if ( this.UnitData.ShipAttachmentPoints != null &&
                this.Modules != null )
            {
                foreach ( ForegroundObject module in this.Modules )
                {
                    if ( module == null || module.ToBeRemoved )
                        continue;
                    // Modules blow up with their host. Passing false for CanBeRegenerated means no
                    // module can be saved by a regenerator here.
                    module.Explode();
                    module.SetToBeRemoved( true, false );
                }
            }

            if ( this.UnitData.ShipType == ShipType.ShipModule &&
                this.ParentShip != null )
            {
                // A lost module changes the parent's abilities, so the parent's AI is marked for a
                // refresh.
                this.ParentShip.IsAIRefreshNeeded = true;
                if ( this.ParentShip.Modules != null )
                {
                    for ( int i = 0; i < this.ParentShip.Modules.Length; i++ )
                    {
                        if ( this.ParentShip.Modules[ i ] == this )
                        {
                            this.ParentShip.Modules[ i ] = null;
                            // Only a scrapped module also clears the parent's record of which
                            // module type used that slot. A destroyed module keeps that record.
                            if ( this.WasScrapped &&
                                this.ParentShip.LastModuleTypeToAttachmentPointMappings != null )
                                this.ParentShip.LastModuleTypeToAttachmentPointMappings[ i ] = ForegroundObjectType.None;
                        }
                    }
                }
            }

		}
		// Also reached with false, which clears the flag without any of the cleanup.
		this.ToBeRemoved = ToBeRemoved;
	}
    public bool SetDestination( ZenmevelPoint Destination, bool PlaySound, bool DestinationSetByPlayer )
    {
		// Returns false whenever the order is refused or changes nothing, and true once the
		// destination has actually been changed.
		if ( this.DestinationPoint == Destination )
			return false;

        // A destination set by the player can only be replaced by another player order, never by
        // the AI.
        if ( this.IsDestinationSetByPlayer && !DestinationSetByPlayer )
            return false;

        if ( this.FadeInAmount < 255 && this.IsFadingOut )
            return false; //dying ships can't have their destinations changed.
		
		// A new destination resets HasCheckedDestination so the next AI pass checks the new point
		// again.
		this.SetDestinationInner( Destination, true );
		this.IsDestinationAIBlocking = false;
        this.IsAIRefreshNeeded = true;
        this.IsDestinationSetByPlayer = DestinationSetByPlayer;

		if (PlaySound)
		{
            // The move sound plays only for the local player's units. Units that teleport play it
            // only while the game is paused or teleporting is switched off in the options.
            if ( !this.UnitData.UsesTeleportation ||
                 Game.Instance.RunStatus == RunStatus.Paused ||
                 !Game.Instance.Options.HasTeleporting )
            {
                if ( this.PlayerNumber == Game.Instance.LocalPlayerNumber )
                    Game.Instance.PlaySound( "MoveCommand", SoundType.Interface );
            }
		}

        // Unless the unit is attack-moving or free-roaming, the attack-move point is reset to
        // (0,0), the empty point.
        if ( !this.IsAttackMoving && !this.IsFreeRoaming )
            this.AttackMovePoint = ZenmevelPoint.Create( 0, 0 );//we don't want that much complication, I don't think

        return true;
	}
    private void SetDestinationInner( ZenmevelPoint P, bool ResetHasChecked )
    {
        this.DestinationPoint = P;
        if ( ResetHasChecked ) this.HasCheckedDestination = false;
    }
    public void ClearDestination( bool ClearAcceleration )
    {
        // (0,0) means no destination. Unlike SetDestination, this passes false, so
        // HasCheckedDestination is left as it was.
        if ( !Mat.IsPointEmpty( this.DestinationPoint ) )
            this.SetDestinationInner( ZenmevelPoint.Create( 0, 0 ), false );

        this.IsDestinationAIBlocking = false;
        this.IsAIRefreshNeeded = true;

        // Setting CurrentAcceleration to 1 resets acceleration to its starting value.
        if ( ClearAcceleration )
            this.CurrentAcceleration = 1;
	}
    public bool HasEnoughHealthToReplicate()
    {
        // For example, a max health of 1000 and a minimum of 0.5 give a threshold of 500.
        return this.Health >= ( this.UnitData.MaxHealth * this.UnitData.ReplicationHealthPercentMinimum ).IntValue;
    }
    public int GetEffectiveBuildPointsToReplicate()
    {
        if ( this.CurrentRollup != null )
        {
            int ImmediateRawPoints = this.UnitData.ReplicatesAtBuildPointCount;
            int ShipTypesAboveCap;
            if ( this.CurrentRollup.ShipTypeCounts.ContainsKey( this.Type ) )
                ShipTypesAboveCap = this.CurrentRollup.ShipTypeCounts[ this.Type ] - this.UnitData.EffectiveShipCap;
            else
                ShipTypesAboveCap = 0;

            // Cost grows with the share above the cap. For example, with 100 base points, a cap of
            // 10, 15 ships and a factor of 1, 5 are above the cap, so the factor is 5/10 + 1 = 1.5
            // and the cost is 150.
            if ( this.UnitData.ReplicationCostScalingFactor != Mat.Zero && ShipTypesAboveCap > 0 )
            {
                FInt Percentage = ( ( FInt ) ShipTypesAboveCap / ( FInt ) this.UnitData.EffectiveShipCap ) + Mat.One;
                FInt FinalFactor = Percentage * this.UnitData.ReplicationCostScalingFactor;
                // The cast to int truncates toward zero.
                ImmediateRawPoints = ( int )( ( FInt ) ImmediateRawPoints * FinalFactor );
                return ImmediateRawPoints;
            }
            else
                return ImmediateRawPoints;
        }
        else
            return this.InternalBuildPoints + 1000;//pick a number that is guaranteed to be bigger than the starting ones. this is just done for UI reasons
    }
    public bool HasEnoughBuildPointsToReplicate()
    {
        // Checks the unscaled count first, before looking up the rollup-based scaled cost.
        if ( this.InternalBuildPoints < this.UnitData.ReplicatesAtBuildPointCount )
            return false;

        return this.InternalBuildPoints >= this.GetEffectiveBuildPointsToReplicate();
    }

    public void SetUnitDataFromPlayer()
    {
        // UnitData that is already set is never replaced.
        if ( this.UnitData != null )
            return;//nothing to do!

        if (this.Player != null)
        {
            //A missing type will happen for some very very random enemy ships that are planted on the map directly from the database, so don't complain about it.
            if ( this.Player.UnitTypes.ContainsKey( this.Type ) )
                this.UnitData = this.Player.UnitTypes[ this.Type ];
        }
        else
        {
            // This branch runs only when Player is null, so Player.UnitTypes is read only after a
            // null check.
            if ( this.PlayerNumber >= 0 && this.UnitData == null && this.Player != null && this.Player.UnitTypes.ContainsKey( this.Type ) )
                this.UnitData = this.Player.UnitTypes[ this.Type ];
        }
    }

	public void InitializeDependentVariables(int X, int Y)
	{
        // Raises the game-wide highest object number so it covers this object's number.
        if ( FGObjectNumber > Game.Instance.GlobalLastFGObjectNumber )
            Game.Instance.GlobalLastFGObjectNumber = FGObjectNumber;

		this.SetUnitDataFromPlayer();
        // Setup cannot go on without initialized unit data, so it fails fast and names the type.
        if ( this.UnitData == null || !this.UnitData.IsInitialized )
            throw new Exception("Null UnitData for " + this.Type );

        // The location is written both before and after InitializeType, so whatever InitializeType
        // does to locationCenter, the object ends at (X, Y).
        this.locationCenter.X = X;
        this.locationCenter.Y = Y;
        this.InitializeType();
        this.locationCenter.X = X;
        this.locationCenter.Y = Y;

        // Starts with no destination and acceleration reset.
        this.ClearDestination(true);
        //do a basic stat setup based on the starting health
        this.SetHealth(this.UnitData.StartingHealth, false, false, null);
        this.MoveSpeed = this.UnitData.MoveSpeed;

        this.GroupIdentifierField = GroupIdentifier.GetGroupIdentifier( this );

		if ( !Game.IsUILess )
            this.LoneUnitRadiusCircle = Circle.Sizes[ this.UnitData.LoneUnitRadius ];

        // Objects that skip all processing are made fully faded in from the start.
        if ( this.UnitData.IsAllProcessingSkipped )
            this.FadeInAmount = 255;

        if ( this.UnitData.ShipAttachmentPoints != null )
        {
            this.LoadingState_ShipAttachmentPointToFGObjectMappings = new int[ this.UnitData.ShipAttachmentPoints.Length ];
            this.Modules = new ForegroundObject[ this.UnitData.ShipAttachmentPoints.Length ];
            this.LastModuleTypeToAttachmentPointMappings = new ForegroundObjectType[ this.UnitData.ShipAttachmentPoints.Length ];

            for ( int i = 0; i < this.UnitData.ShipAttachmentPoints.Length; i++ )
            {
                // -1 marks a slot with no module mapping in the loading state. Modules start
                // empty, and their last types start as None.
                this.LoadingState_ShipAttachmentPointToFGObjectMappings[i] = -1;
                this.Modules[i] = null;
                this.LastModuleTypeToAttachmentPointMappings[i] = ForegroundObjectType.None;
            }
        }

        //if the unit has a subroutine of any kind, we will update it on the next AI tick
        if ( this.UnitData.DefaultSubroutine != AISubroutineType.None)
            this.SubroutineType = AISubroutineType.Neophyte;

        // This check runs after all other setup, so the throw happens on an otherwise initialized
        // object.
        if ( this.Animator == null )
        {
            throw new Exception("No Animator set for " + this.Type + "!");
        }
	}
}
