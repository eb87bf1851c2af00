/*
 * Draws an object's on-screen extras and writes its saved state as one line of text. RenderHealth
 * is the entry point. With IsForHealthBarsOnly set it draws the forcefield, health and recharge
 * bars through RenderBars. Otherwise it draws debug and hover text, then the icons and captions in
 * RenderOverlays, which calls RenderStatusText for same-team objects. Cloaked objects of another
 * team stop before either pass. CreateStateString appends a newline-ended line of two-character
 * prefixed entries to a shared StringBuilder. Every entry goes through AppendStateStringPrefix,
 * which uses the builder length at the start of the line to decide whether a pipe separator is
 * needed.
 */
using System;
using System.Text;
using UnityEngine;

public partial class ForegroundObject {
    /// <summary>
    /// One call does either the bar pass or the overlay pass, never both; the debug and damage text
    /// below belong to the overlay pass only.
    /// </summary>
    public void RenderHealth( UnityRenderer R, bool IsForHealthBarsOnly ) {
        if ( !IsForHealthBarsOnly ) {
            if ( Game.Instance.ShowShipTargetingInfoDisplay ) {
                if ( Game.Instance.DebugOutputOn ) {
                    // Debug text is hidden for cloaked objects unless test mode is on. That
                    // applies to own units too, since this check ignores team.
                    if ( this.CloakingLevel == CloakingLevel.None || Game.Instance.TestMode ) {
                        ZenmevelPoint debugPoint = GetTopOfImageScreenPoint();
                        debugPoint.X += 10;
                        // Prints "S:-1/", then FailedToFindAttackTarget, then LastAISyncCycle on a
                        // second line, 10 screen pixels right of the top-centre of the image.
                        R.DrawDelayedGUIText( "S:-1/" + FailedToFindAttackTarget + "\nAI:" + LastAISyncCycle, debugPoint.X, debugPoint.Y, ColorMath.LightGreen, FontType.MediumInfo, DrawIn.ScreenUnits );
                    }
                } else if ( IsSelected || CursorIsOver ) {
                    // The damage hint needs a current target and an object on the local player's
                    // team. The number comes from ObjectToKill.GetAttackPowerAgainstThis(this),
                    // and "#,##0" adds thousands separators, so 12345 shows as "12,345".
                    if ( ObjectToKill != null && Player.AreSameTeam( PlayerNumber, Game.Instance.LocalPlayerNumber ) ) {
                        int damage = ObjectToKill.GetAttackPowerAgainstThis( this );
                        ZenmevelPoint damagePoint = GetTopOfImageScreenPoint();
                        R.DrawDelayedGUIText( Language.HoverDamage + damage.ToString( "#,##0" ), damagePoint.X, damagePoint.Y, ColorMath.HitChanceGT70, FontType.TinyBold, DrawIn.ScreenUnits );
                    }
                }
            }
            // This runs whether or not debug output or the targeting display is on. It also runs
            // before the cloaking check below, so any non-empty DebugText is drawn at the image's
            // upper-left corner.
            if ( DebugText.Length > 0 ) {
                ZenmevelPoint debugTextPoint = Game.Instance.PointToCursor( locationCenter.X - Animator.Image.ImageHalfSize, locationCenter.Y - Animator.Image.ImageHalfSize );
                R.DrawDelayedGUIText( DebugText, debugTextPoint.X, debugTextPoint.Y, ColorMath.LightRed, FontType.TinyBold, DrawIn.ScreenUnits );
            }
        }

        //cloaked enemies give nothing away
        if ( this.CloakingLevel != CloakingLevel.None && !Player.AreSameTeam( PlayerNumber, Game.Instance.LocalPlayerNumber ) )
            return;

        // Reached only by uncloaked objects or objects on the local team.
        if ( IsForHealthBarsOnly )
            RenderBars( R );
        else
            RenderOverlays( R );
    }

    /// <summary>
    /// Converts the top-centre of the image (centre Y minus half the image size) from game units to
    /// screen units. It is the anchor for almost every caption in this file.
    /// </summary>
    private ZenmevelPoint GetTopOfImageScreenPoint() {
        return Game.Instance.PointToCursor( locationCenter.X, locationCenter.Y - Animator.Image.ImageHalfSize );
    }

    private void RenderBars( UnityRenderer R ) {
        // A game setting can turn all bars off while the renderer is at far zoom.
        if ( Game.Instance.GameSettings.HideShipBarsInFarZoom && R.IsFarZoom )
            return;

        // At far zoom the bars are laid out around the screen-converted centre, so they are drawn
        // in screen units; otherwise they stay in game units.
        DrawIn barDrawIn = R.IsFarZoom ? DrawIn.ScreenUnits : DrawIn.GameUnits;

        //forcefields projected by attached modules
        if ( Modules != null && Modules.Length > 0 ) {
            // Totals over every attachment slot of the modules that create a forcefield: the sum
            // of their maximum health and the sum of their current health.
            int maxForceField = 0;
            int currentForceField = 0;
            for ( int i = 0; i < Modules.Length; i++ ) {
                ForegroundObject module = Modules[i];
                // An empty slot still counts toward the maximum when the module type last mapped
                // to it creates a forcefield, but it adds nothing to the current total. For
                // example, two 1000-health shield modules with one destroyed and the other full
                // give 1000 of 2000, a half bar.
                if ( module == null ) {
                    if ( LastModuleTypeToAttachmentPointMappings != null && LastModuleTypeToAttachmentPointMappings.Length > i ) {
                        ForegroundObjectType lostModuleType = LastModuleTypeToAttachmentPointMappings[i];
                        if ( lostModuleType != ForegroundObjectType.None && this.Player != null && this.Player.UnitTypes.ContainsKey( lostModuleType ) ) {
                            ForegroundUnitType lostModuleData = this.Player.UnitTypes[lostModuleType];
                            if ( lostModuleData.CreatesForceField )
                                maxForceField += lostModuleData.MaxHealth;
                        }
                    }
                } else if ( module.UnitData.CreatesForceField ) {
                    maxForceField += module.UnitData.MaxHealth;
                    currentForceField += module.Health;
                }
            }
            // No bar is drawn when no module creates a forcefield, when the current total is zero,
            // or when the forcefield is full.
            if ( maxForceField != 0 && currentForceField != 0 && currentForceField != maxForceField ) {
                int left, right, barY, filledWidth;
                // true places this bar above the health bar.
                GetStatusBarLayout( R, (FInt)currentForceField / (FInt)maxForceField, true, out left, out right, out barY, out filledWidth );
                R.DrawLineHorizontal( left, right, barY, 1.5f, ColorMath.ShipBasedForcefieldStrengthOuter, barDrawIn );
                // The inner line starts one unit inside the outer line. Its width, barWidth minus
                // 2 times the fraction, keeps it within the outer line's span.
                left++;
                R.DrawLineHorizontal( left, left + filledWidth, barY, 0.5f, ColorMath.ShipBasedForcefieldStrengthInner, barDrawIn );
            }
        }

        // The health bar appears only while health differs from the unit type's maximum.
        if ( Health != UnitData.MaxHealth ) {
            // Same centre and image size as GetStatusBarLayout, so the health bar and the thin
            // bars line up on one centre.
            ZenmevelPoint barCenter = R.IsFarZoom ? Game.Instance.PointToCursor( LocationCenter ) : LocationCenter;
            int imageSize = R.IsFarZoom ? Animator.FarZoomImage.ImageSize : UnitData.LoneUnitRadius2X;
            // The top and width are fixed fractions, FInt.FromParts(0, 400) and FInt.FromParts(0,
            // 700), of the image size. Far zoom uses the far-zoom image size and near zoom uses
            // the unit's LoneUnitRadius2X.
            int barTop = barCenter.Y - ( imageSize * FInt.FromParts( 0, 400 ) ).IntValue;
            int barWidth = ( (FInt)imageSize * FInt.FromParts( 0, 700 ) ).IntValue;
            // Caps the bar at 60 units however large the unit is.
            if ( barWidth > 60 )
                barWidth = 60;
            // Reduces the health ratio to whole tenths to choose a texture. For example, 430 of
            // 1000 health gives 4.3, which rounds to 4.
            int healthTenths = Mathf.RoundToInt( (float)Health / (float)UnitData.MaxHealth * 10f );
            // The render scale is switched on only for the game-unit draw and switched back off
            // right after, so later draws are not scaled.
            if ( !R.IsFarZoom )
                R.UseRenderScale = true;
            // barWidth >> 1 halves the width to centre the bar horizontally on the unit.
            R.DrawImage( ColorMath.GetHealthBarTexture( barWidth, healthTenths ), barCenter.X - ( barWidth >> 1 ), barTop, R.IsFarZoom ? DrawFrom.UpperLeftScreen : DrawFrom.UpperLeftGameUnits );
            if ( !R.IsFarZoom )
                R.UseRenderScale = false;
        }

        // Needs remaining recharge, a full recharge longer than 2 seconds, and the setting that
        // shows recharge bars.
        if ( RechargeSeconds > 0 && FullRechargeSeconds > 2 && Game.Instance.GameSettings.ShowShipRechargeBars ) {
            int left, right, barY, filledWidth;
            // The filled part is RechargeSeconds over FullRechargeSeconds. For example, 5 of 20
            // fills a quarter of the inner width. false places the bar below the health bar.
            GetStatusBarLayout( R, (FInt)RechargeSeconds / (FInt)FullRechargeSeconds, false, out left, out right, out barY, out filledWidth );
            R.DrawLineHorizontal( left, right, barY, 1.5f, ColorMath.RechargeOuter, barDrawIn );
            left++;
            R.DrawLineHorizontal( left, left + filledWidth, barY, 0.5f, ColorMath.RechargeInner, barDrawIn );
        }
    }

    //the forcefield bar sits above the health bar, the recharge bar below it
    private void GetStatusBarLayout( UnityRenderer R, FInt Fraction, bool IsAboveHealthBar, out int Left, out int Right, out int Y, out int FilledWidth ) {
        ZenmevelPoint barCenter = R.IsFarZoom ? Game.Instance.PointToCursor( LocationCenter ) : LocationCenter;
        int imageSize = R.IsFarZoom ? Animator.FarZoomImage.ImageSize : UnitData.LoneUnitRadius2X;
        // Only negative fractions are clamped; the caller's values decide the upper end.
        if ( Fraction < 0 )
            Fraction = Mat.Zero;
        Y = barCenter.Y - ( imageSize * FInt.FromParts( 0, 400 ) ).IntValue;
        int barWidth = ( imageSize * FInt.FromParts( 0, 700 ) ).IntValue;
        if ( barWidth > 60 )
            barWidth = 60;
        // Uses barWidth minus 2 so the inner line, which the callers start one unit right of Left,
        // fits inside the outer line. For example, a 60-wide bar at half fraction gives about 29.
        FilledWidth = ( (FInt)( barWidth - 2 ) * Fraction ).IntValue;
        // The gap from the health bar is fixed at 4 at far zoom. Otherwise it is 7 times (2 minus
        // Zoom): 7 at Zoom 1, and it grows as Zoom drops, about 10 at Zoom 0.5.
        int spacing = R.IsFarZoom ? 4 : ( 7 * ( 1 + ( 1 - Game.Instance.Zoom ) ) ).IntValue;
        if ( IsAboveHealthBar )
            Y -= spacing;
        else
            Y += spacing;
        // Integer halving drops one unit from an odd width, so the span can be one narrower than
        // barWidth.
        Left = barCenter.X - barWidth / 2;
        Right = barCenter.X + barWidth / 2;
    }

    private void RenderOverlays( UnityRenderer R ) {
        // The control-group icons show only for the local player's own units while KeyBind.ShowControlGroupAssignments is
        // active.
        if ( PlayerNumber == Game.Instance.LocalPlayerNumber && Game.Instance.ActiveKeyBinds[(int)KeyBind.ShowControlGroupAssignments] ) {
            // ShipLevelImagesToDraw is a field reused on every call, so it is cleared before being
            // refilled.
            ShipLevelImagesToDraw.Clear();
            if ( ControlGroup != null ) {
                // ControlGroup holds ten flags, indexes 0 to 9, each mapped to the icon at the
                // same index in ControlGroupImages.
                for ( int group = 0; group < 10; group++ ) {
                    if ( ControlGroup[group] )
                        ShipLevelImagesToDraw.Add( ControlGroupImages[group] );
                }
            }
            // Icons start at the unit's left edge and are laid out in a row 7 units above the top
            // of the image, 16 units apart.
            int offsetX = -UnitData.LoneUnitRadius;
            for ( int i = 0; i < ShipLevelImagesToDraw.Count; i++ ) {
                ZenmevelPoint imagePoint = Game.Instance.PointToCursor( locationCenter.X + offsetX, locationCenter.Y - Animator.Image.ImageHalfSize - 7 );
                R.DrawImage( ShipLevelImagesToDraw[i], imagePoint.X, imagePoint.Y, DrawFrom.UpperLeftScreen );
                offsetX += 16;
            }
        }

        // While KeyBind.HideAllShipTextPopups is active, every overlay below is hidden.
        if ( Game.Instance.ActiveKeyBinds[(int)KeyBind.HideAllShipTextPopups] )
            return;

        // Status text is shown only for objects on the local player's team whose ActionStatus is
        // Normal.
        if ( Player.AreSameTeam( PlayerNumber, Game.Instance.LocalPlayerNumber ) && this.ActionStatus == ActionStatus.Normal )
            RenderStatusText( R );

        if ( UnitData.ShowRechargeCountdown ) {
            ZenmevelPoint countdownPoint = GetTopOfImageScreenPoint();
            // The countdown sits 18 pixels below the top-of-image point, with RechargeSeconds
            // formatted by Configuration.ToMinutesString.
            R.DrawDelayedGUITextAutosized( Configuration.ToMinutesString( RechargeSeconds ), countdownPoint.X, countdownPoint.Y + 18, 10000, AnchorLocation.Up, ColorMath.White, FontType.IngameOverlay, DrawIn.ScreenUnits, 6 );
        }

        // A transport type on the local team shows its load, for example "(2 / 5)", with a null
        // TransportObjects counted as 0. Otherwise a non-null barracks list shows its count, for
        // any team.
        if ( UnitData.TransportCapacity > 0 && Player.AreSameTeam( PlayerNumber, Game.Instance.LocalPlayerNumber ) ) {
            int transportedCount = TransportObjects == null ? 0 : TransportObjects.Count;
            ZenmevelPoint cargoPoint = GetTopOfImageScreenPoint();
            R.DrawDelayedGUITextAutosized( "(" + transportedCount + " / " + UnitData.TransportCapacity + ")", cargoPoint.X, cargoPoint.Y + 18, 10000, AnchorLocation.Up, ColorMath.SkyBlue, FontType.IngameOverlay, DrawIn.ScreenUnits, 6 );
        } else if ( BarracksContainedUnits != null ) {
            ZenmevelPoint barracksPoint = GetTopOfImageScreenPoint();
            R.DrawDelayedGUITextAutosized( "(" + BarracksContainedUnits.Count + ")", barracksPoint.X, barracksPoint.Y + 18, 10000, AnchorLocation.Up, ColorMath.SkyBlue, FontType.IngameOverlay, DrawIn.ScreenUnits, 6 );
        }

        // The gather marker is shown only while the object is selected and has a non-empty
        // GatherPoint.
        if ( IsSelected && !Mat.IsPointEmpty( GatherPoint ) ) {
            GameImage gatherImage = Game.gatherPointImage;
            if ( gatherImage != null ) {
                ZenmevelPoint gatherScreenPoint = Game.Instance.PointToCursor( GatherPoint.X, GatherPoint.Y );
                // Shifts back by half the image size so the marker is centred on the gather point.
                gatherScreenPoint.X -= gatherImage.ImageHalfSize;
                gatherScreenPoint.Y -= gatherImage.ImageHalfSize;
                R.DrawImage( gatherImage, gatherScreenPoint.X, gatherScreenPoint.Y, ColorMath.White, ShaderType.Normal, 0f, DrawFrom.UpperLeftScreen );
            }
        }
    }

    private void RenderStatusText( UnityRenderer R ) {
        // The energy figure is for the local player's own objects after a resource event. It shows
        // when net energy is under 2000 and the energy display is off, or when net energy is 2000
        // or more and the display is on.
        if ( playerNumber == Game.Instance.LocalPlayerNumber && ( this.Player.NetEnergy < 2000 ) != Game.Instance.ShowEnergyDisplay && this.Player.HasHadResourceEvent ) {
            // Counts full EnergyUse while the buy queue is enabled and LowPowerEnergyUse
            // otherwise, then adds each passenger's use by the same rule.
            int energyUse = IsBuyQueueEnabled ? UnitData.EnergyUse : UnitData.LowPowerEnergyUse;
            if ( TransportObjects != null ) {
                for ( int i = 0; i < TransportObjects.Count; i++ ) {
                    ForegroundObject passenger = TransportObjects[i];
                    energyUse += passenger.IsBuyQueueEnabled ? passenger.UnitData.EnergyUse : passenger.UnitData.LowPowerEnergyUse;
                }
            }
            // Totals under 500 are not shown.
            if ( energyUse >= 500 ) {
                ZenmevelPoint energyPoint = GetTopOfImageScreenPoint();
                R.DrawDelayedGUITextAutosized( energyUse.ToString( "#,##0" ), energyPoint.X, energyPoint.Y, 10000, AnchorLocation.Up, ColorMath.EnergyInner, FontType.IngameOverlay, DrawIn.ScreenUnits, 6 );
            }
        }

        // Only one caption from this chain is drawn, in this order: poor efficiency (last output
        // below the type's production), exhausted resource, paused constructor, then knowledge or
        // attack modifier.
        if ( LastEnergyProduced > 0 && UnitData.EnergyProduction > LastEnergyProduced ) {
            ZenmevelPoint efficiencyPoint = GetTopOfImageScreenPoint();
            R.DrawDelayedGUITextAutosized( Language.PoorEfficiency, efficiencyPoint.X, efficiencyPoint.Y, 10000, AnchorLocation.Up, ColorMath.LightRed, FontType.IngameOverlay, DrawIn.ScreenUnits, 6 );
        } else if ( IsResourceExhausted && !IsSelfBuilding ) {
            ZenmevelPoint exhaustedPoint = GetTopOfImageScreenPoint();
            R.DrawDelayedGUITextAutosized( Language.Exhausted, exhaustedPoint.X, exhaustedPoint.Y, 10000, AnchorLocation.Up, ColorMath.LightRed, FontType.IngameOverlay, DrawIn.ScreenUnits, 6 );
        } else if ( !IsSelfBuilding && BuyQueue != null && BuyQueue.Count > 0 && this.Player.GalaxySettings.PauseAllConstructors ) {
            ZenmevelPoint pausedPoint = GetTopOfImageScreenPoint();
            R.DrawDelayedGUITextAutosized( Language.HoverPauseAll, pausedPoint.X, pausedPoint.Y, 10000, AnchorLocation.Up, ColorMath.LightRed, FontType.IngameOverlay, DrawIn.ScreenUnits, 6 );
        } else {
            // Knowledge is shown for a producing unit that is on a planet and not self-building.
            // The planet must also allow it: the type may gather on enemy planets, or there is no
            // orbital command station, or the station is on this unit's team.
            if ( UnitData.EffectiveKnowledgeProduction > 0 && CurrentPlanet != null && this.Player != null && !IsSelfBuilding &&
                ( UnitData.CanGatherKnowledgeOnEnemyPlanet || CurrentPlanet.OrbitalCommandStation == null || Player.AreSameTeam( PlayerNumber, CurrentPlanet.OrbitalCommandStation.PlayerNumber ) ) ) {
                // Falls back to "0" when the player has no knowledge entry for this planet.
                string knowledgeText = "0";
                if ( this.Player.KnowledgeFromPlanets.ContainsKey( CurrentPlanet.PlanetNumber ) )
                    knowledgeText = this.Player.KnowledgeFromPlanets[CurrentPlanet.PlanetNumber].ToString( "#,##0" );
                ZenmevelPoint knowledgePoint = GetTopOfImageScreenPoint();
                // Moves the text left 5 pixels per character, so "1,250" moves 25 pixels.
                knowledgePoint.X -= knowledgeText.Length * 5;
                R.DrawDelayedGUITextAutosized( knowledgeText, knowledgePoint.X, knowledgePoint.Y, 10000, AnchorLocation.Up, ColorMath.KnowledgeInner, FontType.IngameOverlay, DrawIn.ScreenUnits, 6 );
                // Returning here means the knowledge figure always replaces the attack modifier
                // caption.
                return;
            }
            // A weakened modifier (below 1) always shows, while a boosted one shows only while
            // KeyBind.ShowAttackPowerModifiers is active. For example, 0.75 is drawn as "75%" in red.
            if ( LastAttackModifier > 0 && ( Game.Instance.ActiveKeyBinds[(int)KeyBind.ShowAttackPowerModifiers] || LastAttackModifier < 1 ) ) {
                // Rounds to a whole percent, so 1.25 becomes "125%", drawn in green.
                string modifierText = ( LastAttackModifier.ToDoubleNonSim() * 100d ).ToString( "0" ) + "%";
                ZenmevelPoint modifierPoint = GetTopOfImageScreenPoint();
                modifierPoint.X -= modifierText.Length * 5;
                R.DrawDelayedGUIText( modifierText, modifierPoint.X, modifierPoint.Y, LastAttackModifier > 1 ? ColorMath.LightGreen : ColorMath.LightRed, FontType.MediumInfo, DrawIn.ScreenUnits );
            }
        }
    }

    public void CreateStateString( StringBuilder Builder ) {
        // Objects with a negative FGObjectNumber write nothing at all, not even the newline.
        if ( FGObjectNumber < 0 )
            return;

        // Marks where this object's line starts. The prefix helpers compare against it so that the
        // first entry gets no leading pipe.
        int startLength = Builder.Length;
        bool isFirst;

        // A cold-storage planet takes precedence over the current planet. With neither, -1 is
        // written.
        int planetNumber = ColdStoragePlanet != null ? ColdStoragePlanet.PlanetNumber : ( CurrentPlanet == null ? -1 : CurrentPlanet.PlanetNumber );
        // Entry "00" is always written first, with eight colon-separated values. For example,
        // object 17 at (1200, -340) on planet 3 gives "0017:1200:-340:3:…".
        AddStateStringValues( Builder, startLength, "00", FGObjectNumber, locationCenter.X, locationCenter.Y, planetNumber, (int)Type, PlayerNumber, ExistedSinceGameSecond );

        // Each later entry is written only when its condition holds, so an absent prefix means the
        // condition was false.
        if ( GuardingObject != null )
            AddStateStringValue( Builder, startLength, "01", GuardingObject.FGObjectNumber );
        if ( CloakingPartialSeconds > 0 || CloakingRechargeSeconds > 0 )
            AddStateStringValues( Builder, startLength, "02", CloakingPartialSeconds, CloakingRechargeSeconds );
        // Rotation is written, as the fixed-point raw value, only for moving units that neither
        // rotate to a target nor have a rotation speed.
        if ( UnitData.MoveSpeed > 0 && !UnitData.RotatesToTarget && UnitData.RotationSpeed == Mat.Zero )
            AddStateStringValue( Builder, startLength, "03", RotationRadians.RawValue );
        // Health is written when below maximum, or when the type has a non-zero starting health
        // that current health differs from.
        if ( Health < UnitData.MaxHealth || ( UnitData.StartingHealth != 0 && Health != UnitData.StartingHealth ) )
            AddStateStringValue( Builder, startLength, "04", Health );
        if ( RechargeSeconds > 0 )
            AddStateStringValue( Builder, startLength, "05", RechargeSeconds );
        // Flag entries such as "06" write just the prefix with an empty value; their presence
        // alone carries the meaning.
        if ( IsSelfBuilding )
            AddStateStringValue( Builder, startLength, "06", string.Empty );
        // The long overload keeps the full raw fixed-point values of the stored metal and crystal.
        if ( InternalBuildPoints > 0 || StoredBuildMetal > Mat.Zero || StoredBuildCrystal > Mat.Zero )
            AddStateStringValues( Builder, startLength, "07", new long[] { InternalBuildPoints, StoredBuildMetal.RawValue, StoredBuildCrystal.RawValue } );
        if ( nextBuildType != ForegroundObjectType.None )
            AddStateStringValue( Builder, startLength, "08", (int)nextBuildType );
        if ( !isBuyQueueEnabled )
            AddStateStringValue( Builder, startLength, "09", string.Empty );

        // Entry "10" carries the first queue item after the prefix, then the rest joined by
        // colons. Each item supplies its own text through GetCommaString.
        if ( BuyQueue != null && BuyQueue.Count > 0 ) {
            isFirst = true;
            for ( int i = 0; i < BuyQueue.Count; i++ ) {
                if ( isFirst ) {
                    isFirst = false;
                    AddStateStringValue( Builder, startLength, "10", BuyQueue[i].GetCommaString() );
                } else {
                    Builder.Append( ":" );
                    Builder.Append( BuyQueue[i].GetCommaString() );
                }
            }
        }

        // Entry "11" lists the set control-group indexes, so groups 0 and 3 give "110:3".
        if ( ControlGroup != null ) {
            isFirst = true;
            for ( int group = 0; group < 10; group++ ) {
                if ( !ControlGroup[group] )
                    continue;
                if ( isFirst ) {
                    isFirst = false;
                    AddStateStringValue( Builder, startLength, "11", group );
                } else {
                    Builder.Append( ":" );
                    Builder.Append( group );
                }
            }
        }

        if ( IsBuyQueueLooping )
            AddStateStringValue( Builder, startLength, "12", string.Empty );
        if ( !Mat.IsPointEmpty( GatherPoint ) )
            AddStateStringValues( Builder, startLength, "13", GatherPoint.X, GatherPoint.Y );
        // Targets and assist objects are saved only when the player set them.
        if ( ObjectToKill != null && ObjectToKillSetByPlayer )
            AddStateStringValue( Builder, startLength, "14", ObjectToKill.FGObjectNumber );
        if ( ObjectToAssist != null && ObjectToAssistSetByPlayer )
            AddStateStringValue( Builder, startLength, "15", ObjectToAssist.FGObjectNumber );

        if ( TractorBeamObjects != null ) {
            isFirst = true;
            for ( int i = 0; i < TractorBeamObjects.Count; i++ ) {
                if ( isFirst ) {
                    isFirst = false;
                    AddStateStringValue( Builder, startLength, "16", TractorBeamObjects[i].FGObjectNumber );
                } else {
                    Builder.Append( ":" );
                    Builder.Append( TractorBeamObjects[i].FGObjectNumber );
                }
            }
        }

        // The last shot is kept only if it was fired within the past 6 game seconds.
        if ( LastShotFiredGameSecond > 0 && LastShotFiredGameSecond >= Game.Instance.GameSecond - 6 )
            AddStateStringValue( Builder, startLength, "17", LastShotFiredGameSecond );
        if ( LastAngeredGameSecond > 0 ) {
            // AI-owned objects remember being angered for 30 seconds; all other objects, including
            // those with no player, remember for 6.
            int angerMemorySeconds = ( this.Player == null || this.Player.Type != PlayerType.AI ) ? 6 : 30;
            if ( LastAngeredGameSecond >= Game.Instance.GameSecond - angerMemorySeconds )
                AddStateStringValue( Builder, startLength, "18", LastAngeredGameSecond );
        }
        if ( !Mat.IsPointEmpty( DestinationPoint ) )
            AddStateStringValues( Builder, startLength, "19", DestinationPoint.X, DestinationPoint.Y );
        if ( this.AIBehaviorType != AIBehaviorType.None )
            AddStateStringValue( Builder, startLength, "20", (int)this.AIBehaviorType );
        if ( IsDestinationAIBlocking )
            AddStateStringValue( Builder, startLength, "21", string.Empty );
        if ( EngineDamage > 0 )
            AddStateStringValue( Builder, startLength, "22", EngineDamage );
        if ( IsSettledAtLocation && UnitData.MoveSpeed > 0 )
            AddStateStringValue( Builder, startLength, "23", string.Empty );
        if ( IsAttackMoving )
            AddStateStringValue( Builder, startLength, "24", string.Empty );
        if ( IsDestinationSetByPlayer )
            AddStateStringValue( Builder, startLength, "25", string.Empty );
        if ( !Mat.IsPointEmpty( AttackMovePoint ) )
            AddStateStringValues( Builder, startLength, "26", AttackMovePoint.X, AttackMovePoint.Y );

        //AI commands are not kept
        if ( CurrentCommands != null && ( this.Player == null || this.Player.Type != PlayerType.AI ) ) {
            // Each command writes its own text, led by "|27" if it is the first to write and ":"
            // after that. The hard-coded pipe always fits, because "00" has already been written.
            isFirst = true;
            for ( int i = 0; i < CurrentCommands.Count; i++ ) {
                int lengthBefore = Builder.Length;
                CurrentCommands[i].CreateStateString( Builder, isFirst ? "|27" : ":" );
                // A command that wrote nothing leaves isFirst set, so the next command still opens
                // the "27" entry.
                if ( Builder.Length != lengthBefore )
                    isFirst = false;
            }
        }

        if ( ParalysisSeconds > 0 )
            AddStateStringValue( Builder, startLength, "28", ParalysisSeconds );
        if ( OverridingSpeed > 0 )
            AddStateStringValue( Builder, startLength, "29", OverridingSpeed );
        if ( IsFreeRoaming )
            AddStateStringValue( Builder, startLength, "30", string.Empty );

        if ( TransportObjects != null ) {
            isFirst = true;
            for ( int i = 0; i < TransportObjects.Count; i++ ) {
                if ( isFirst ) {
                    isFirst = false;
                    AddStateStringValue( Builder, startLength, "31", TransportObjects[i].FGObjectNumber );
                } else {
                    Builder.Append( ":" );
                    Builder.Append( TransportObjects[i].FGObjectNumber );
                }
            }
        }

        if ( ObjectToTransport != null )
            AddStateStringValue( Builder, startLength, "32", ObjectToTransport.FGObjectNumber );
        if ( !Mat.IsPointEmpty( WaitPoint ) )
            AddStateStringValues( Builder, startLength, "33", WaitPoint.X, WaitPoint.Y );
        if ( NextBuildFGObjectNumber > 0 )
            AddStateStringValue( Builder, startLength, "34", NextBuildFGObjectNumber );
        if ( PreferredTargetType != ForegroundObjectType.None )
            AddStateStringValue( Builder, startLength, "35", (int)PreferredTargetType );
        if ( this.ActionStatus != ActionStatus.Normal )
            AddStateStringValue( Builder, startLength, "36", (int)this.ActionStatus );
        if ( ToBeRegeneratedOnAnotherPlanet )
            AddStateStringValue( Builder, startLength, "37", string.Empty );
        if ( LastPerPlanetTimerStarted > 0 )
            AddStateStringValue( Builder, startLength, "38", LastPerPlanetTimerStarted );
        if ( InvisibilityCloakFailCount > 0 )
            AddStateStringValue( Builder, startLength, "39", InvisibilityCloakFailCount );
        if ( FormationOffsetX != 0 || FormationOffsetY != 0 )
            AddStateStringValues( Builder, startLength, "40", FormationOffsetX, FormationOffsetY );

        // Entry "42" has one value per Modules slot, with SERIALIZED_NULL for empty slots, so slot
        // positions are kept. Entry "43" lists the module type last mapped to each slot.
        if ( UnitData.ShipAttachmentPoints != null && UnitData.ShipAttachmentPoints.Length > 0 ) {
            isFirst = true;
            for ( int i = 0; i < Modules.Length; i++ ) {
                ForegroundObject module = Modules[i];
                string moduleText = module == null ? SERIALIZED_NULL : module.FGObjectNumber.ToString();
                if ( isFirst ) {
                    isFirst = false;
                    AddStateStringValue( Builder, startLength, "42", moduleText );
                } else {
                    Builder.Append( ":" );
                    Builder.Append( moduleText );
                }
            }

            isFirst = true;
            for ( int i = 0; i < LastModuleTypeToAttachmentPointMappings.Length; i++ ) {
                int moduleType = (int)LastModuleTypeToAttachmentPointMappings[i];
                if ( isFirst ) {
                    isFirst = false;
                    AddStateStringValue( Builder, startLength, "43", moduleType );
                } else {
                    Builder.Append( ":" );
                    Builder.Append( moduleType );
                }
            }
        }

        if ( Unloading )
            AddStateStringValue( Builder, startLength, "44", string.Empty );
        // Flag "46" marks that the coordinating ship is the same object being guarded.
        if ( CoordinatingShip != null && CoordinatingShip == GuardingObject )
            AddStateStringValue( Builder, startLength, "46", string.Empty );
        if ( SubroutineType != AISubroutineType.None )
            AddStateStringValue( Builder, startLength, "47", (int)SubroutineType );

        if ( SubroutineMissions != null && SubroutineMissions.Count > 0 ) {
            isFirst = true;
            for ( int i = 0; i < SubroutineMissions.Count; i++ ) {
                if ( isFirst ) {
                    isFirst = false;
                    AddStateStringValue( Builder, startLength, "48", SubroutineMissions[i].SerializeToString() );
                } else {
                    // Append returns the builder, so the separator and the mission text chain in
                    // one statement.
                    Builder.Append( ":" ).Append( SubroutineMissions[i].SerializeToString() );
                }
            }
        }

        if ( SubroutineMaturityExperiencePoints != 0 )
            AddStateStringValue( Builder, startLength, "49", SubroutineMaturityExperiencePoints );

        if ( BarracksContainedUnits != null && BarracksContainedUnits.Count > 0 ) {
            isFirst = true;
            for ( int i = 0; i < BarracksContainedUnits.Count; i++ ) {
                string unitTypeText = ( (int)BarracksContainedUnits[i] ).ToString();
                if ( isFirst ) {
                    isFirst = false;
                    AddStateStringValue( Builder, startLength, "50", unitTypeText );
                } else {
                    Builder.Append( ":" );
                    Builder.Append( unitTypeText );
                }
            }
        }

        // Mine damage is kept only if it happened within the past 10 game seconds.
        if ( LastDamagedByMineGameSecond > 0 && LastDamagedByMineGameSecond >= Game.Instance.GameSecond - 10 )
            AddStateStringValue( Builder, startLength, "51", LastDamagedByMineGameSecond );

        // Entry "52" writes each unload item as type, comma, amount. Items are separated by
        // colons, for example "5212,3:7,1" for type 12 with 3 units and type 7 with 1.
        if ( TransportUnloadQueue != null && TransportUnloadQueue.Count > 0 ) {
            isFirst = true;
            for ( int i = 0; i < TransportUnloadQueue.Count; i++ ) {
                TransportUnloadQueueItem unloadItem = TransportUnloadQueue[i];
                string unitTypeText = ( (int)unloadItem.Type ).ToString();
                if ( isFirst ) {
                    isFirst = false;
                    AddStateStringValue( Builder, startLength, "52", unitTypeText );
                } else {
                    Builder.Append( ":" );
                    Builder.Append( unitTypeText );
                }
                Builder.Append( "," );
                Builder.Append( unloadItem.AmountToUnload.ToString() );
            }
        }

        // The newline ends this object's line, so one object's state never spans lines.
        Builder.Append( "\n" );
    }

    /// <summary>
    /// Each single-value overload writes the separator and prefix, then the value's text.
    /// </summary>
    private void AddStateStringValue( StringBuilder Builder, int StartingBuilderLength, string Prefix, int Value ) {
        AppendStateStringPrefix( Builder, StartingBuilderLength, Prefix );
        Builder.Append( Value.ToString() );
    }

    private void AddStateStringValue( StringBuilder Builder, int StartingBuilderLength, string Prefix, long Value ) {
        AppendStateStringPrefix( Builder, StartingBuilderLength, Prefix );
        Builder.Append( Value.ToString() );
    }

    private void AddStateStringValue( StringBuilder Builder, int StartingBuilderLength, string Prefix, string Value ) {
        AppendStateStringPrefix( Builder, StartingBuilderLength, Prefix );
        Builder.Append( Value.ToString() );
    }

    /// <summary>
    /// Writes the values colon-separated after one prefix, so prefix "13" with (50, -20) on a
    /// started line gives "|1350:-20".
    /// </summary>
    private void AddStateStringValues( StringBuilder Builder, int StartingBuilderLength, string Prefix, params int[] Values ) {
        AppendStateStringPrefix( Builder, StartingBuilderLength, Prefix );
        for ( int i = 0; i < Values.Length; i++ ) {
            if ( i > 0 )
                Builder.Append( ":" );
            Builder.Append( Values[i].ToString() );
        }
    }

    /// <summary>
    /// Same layout as the int version for long values, used for raw fixed-point numbers.
    /// </summary>
    private void AddStateStringValues( StringBuilder Builder, int StartingBuilderLength, string Prefix, params long[] Values ) {
        AppendStateStringPrefix( Builder, StartingBuilderLength, Prefix );
        for ( int i = 0; i < Values.Length; i++ ) {
            if ( i > 0 )
                Builder.Append( ":" );
            Builder.Append( Values[i].ToString() );
        }
    }

    //every entry but the first of an object's line is separated by a pipe, and every prefix is exactly two characters
    private void AppendStateStringPrefix( StringBuilder Builder, int StartingBuilderLength, string Prefix ) {
        // A pipe is added only when something has already been written since the start of this
        // object's line.
        if ( StartingBuilderLength < Builder.Length )
            Builder.Append( "|" );
        // A prefix of the wrong length throws an Exception, and by then the pipe may already be in
        // the builder.
        if ( Prefix.Length != 2 )
            throw new Exception( "Invalid prefix '" + Prefix + "'!" );
        Builder.Append( Prefix );
    }
}
