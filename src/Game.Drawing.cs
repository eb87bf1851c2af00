/*
 * Builds one full frame of the game screen from the current game state, in a fixed back-to-front
 * order. It picks a fog-of-war visibility level, draws the starfield, then either the current
 * planet (resources, wormholes, units, force fields and the ship placement preview) or the galaxy
 * map, then the HUD text, the selection box and the whiteout flash. Per-object DidRender flags and
 * the per-frame selectedObjs list are filled by the earlier passes and read by the later ones, so
 * passes cannot be reordered freely. ApplyZoomTransform and ApplyNoZoomTransform switch between
 * game-unit and screen-unit drawing before each pass. The UI section at the end also derives
 * buildingObject, relatedPlayer and button states from the units selected this frame.
 */
using System;
using System.Collections.Generic;

using Mathf = UnityEngine.Mathf;

public partial class Game {
    /// <summary>
    /// Renders one frame. A call made while another call is still inside the try block returns at
    /// once because IsRendering is still true; the finally block clears the flag when the frame
    /// ends, even if a drawing step throws.
    /// </summary>
    public void DrawGame() {
        if ( IsRendering ) return;
        IsRendering = true;
        // While paused, unless the music setting keeps play going, every later draw gets a bluish
        // diffuse offset. The offset stays on until UseDiffuseOffset is cleared before the planet
        // names and again before the UI, so only the world layers are tinted.
        if ( this.RunStatus == RunStatus.Paused && !GameSettings.KeepPlayingMusicWhilePaused ) { renderer.DiffuseOffsets = ColorMath.FromRGB( 80, 80, 120 ); renderer.UseDiffuseOffset = true; }

        #region Z index for buttons
        //go through all buttons and see which of them should be drawn this frame
        HighestVisibleGameButton = null;
        // Finds the visible game button with the smallest Bounds.y, which in GUI coordinates is
        // the one closest to the top of the screen. Buttons that will not be drawn next GUI frame
        // are ignored, so hidden windows do not push the info line up.
        for ( int i = 0; i < GameButtonWindow.Instances.Count; i++ ) {
            GameButtonWindow gbw = GameButtonWindow.Instances[i];
            if ( gbw.ShouldBeDrawnNextGUIFrame ) {
                if ( HighestVisibleGameButton == null ) {
                    HighestVisibleGameButton = gbw;
                } else {
                    // Strict less-than keeps the first button found when two share the same y.
                    if ( gbw.Bounds.y < HighestVisibleGameButton.Bounds.y )
                        HighestVisibleGameButton = gbw;
                }
            }
        }
        // BaseInfoY is the baseline for the galaxy-view info text drawn near the end of this
        // method. Example: a top button at y = 700.4 rounds to 700 and gives 694; with no visible
        // button and a base height of 1080 it becomes 1070.
        if ( HighestVisibleGameButton != null ) {
            this.BaseInfoY = Mathf.RoundToInt( HighestVisibleGameButton.Bounds.y ) - 6;
        } else {
            this.BaseInfoY = this.ViewportBaseHeight - 10;
        }
        #endregion

        try {
            #region Layout prep
            // Visibility is Normal when there is no planet, in test mode or when fog of war is
            // off. Otherwise it is Normal only while the local player has at least one allied
            // non-blind human unit here; a planet scouted at some time (LastScoutedGameSecond
            // above zero) falls back to wormholes and resources, and an unscouted one to wormholes
            // only. Every later pass reads currentVis to decide what may be shown.
            if ( CurrentPlanet != null && !TestMode && Options.FowType != FogOfWarType.None ) {
                var playersUnits = CurrentPlanet.Units[ this.LocalPlayerNumber ];
                if ( playersUnits.HumanAlliedNonBlind.Count > 0 )
                    this.currentVis = FoWVisibilityType.Normal;
                else {
                    if ( CurrentPlanet.LastScoutedGameSecond > 0 )
                        this.currentVis = FoWVisibilityType.WormholesAndResources;
                    else
                        this.currentVis = FoWVisibilityType.WormholesOnly;
                }
            } else {
                this.currentVis = FoWVisibilityType.Normal;
            }
            // The galaxy view is forced off while the game is still in its start state, so the
            // first frames always show the planet layout.
            if ( this.RunStatus == RunStatus.GameStart && ShowGalaxyView ) ShowGalaxyView = false;
            #endregion

            #region Layout foreground
            // The galaxy view draws its own background without the zoom transform; the planet view
            // uses the current planet's starfield style, or BaseStarfieldStyle when no planet is
            // set.
            if ( ShowGalaxyView ) {
                ApplyNoZoomTransform();
                Starfield.RenderGalaxyView( this.renderer, false );
            } else {
                int starfieldStyle = BaseStarfieldStyle;
                if ( CurrentPlanet != null )
                    starfieldStyle = CurrentPlanet.StarfieldStyle;
                Starfield.RenderStarfield( this.renderer, starfieldStyle, false );
            }
            // Draws two horizontal bands at the top and bottom of the screen whose size grows as
            // the zoom moves away from MaxZoom. Example: when MaxZoom / Zoom is 2, maxFramingSide
            // is 80, so bands are drawn at y = 79 and at ViewportBaseHeight - 79, each with 80 as
            // the thickness argument; at Zoom equal to MaxZoom the value is 40.
            if ( !ShowGalaxyView ) {
                ApplyNoZoomTransform();
                int maxFramingSide = ( MaxZoom / Zoom * 40 ).IntValue;
                renderer.DrawLineHorizontal( 0, ViewportBaseWidth, maxFramingSide - 1, maxFramingSide, ColorMath.ZoomIndicator, DrawIn.ScreenUnits );
                renderer.DrawLineHorizontal( 0, ViewportBaseWidth, ViewportBaseHeight - ( maxFramingSide - 1 ), maxFramingSide, ColorMath.ZoomIndicator, DrawIn.ScreenUnits );
            }
            // xPlus and yPlus are the right and bottom edges of the viewport in game units. Every
            // culling test below skips an object only when its bounds lie wholly left of
            // ViewportX, above ViewportY, right of xPlus or below yPlus. Example: ViewportX 1000
            // and width 2000 give xPlus 3000, so bounds starting at X 3100 are culled.
            int xPlus = ViewportX + ViewportWidth;
            int yPlus = ViewportY + ViewportHeight;
            #endregion

            #region Below planet
            // selectedObjs is rebuilt every frame: the unit passes below, or the galaxy-view
            // block, add the selected units, and the UI section then reads it for the build
            // buttons, control groups and path lines.
            selectedObjs.Clear();
            if ( CurrentPlanet != null && !ShowGalaxyView ) {
                ApplyZoomTransform();
                CurrentPlanet.Render( renderer );
                var allUnitsLists = CurrentPlanet.AllUnitLists;
                var playersUnits = CurrentPlanet.Units[ LocalPlayerNumber ];
                // Both values are read from the key-bind state once per frame, so a key change
                // mid-frame does not split the passes.
                bool showRanges = ActiveKeyBinds[ (int)KeyBind.ShowRanges ];
                bool suppressShowRangesFilter = ActiveKeyBinds[ (int)KeyBind.SuppressShowRangesFilter ];
                List<ForegroundObject> fgList = null;
                ForegroundObject fg = null;
                #region Render unit attack ranges
                // Attack range data is cleared before any range is drawn this frame, so ranges
                // from the last frame are not carried over.
                ForegroundObject.ResetAttackRangeData();
                if ( showRanges ) {
                    ApplyZoomTransform();
                    bool isShipPlacemntMode = this.InputMode == InputMode.ShipPlacement;
                    fg = null;
                    // Outside ship placement mode, a counter-shooter's range shows only when it is
                    // selected, or hovered when the cursor key bind is off; holding
                    // DisplayShowRangesAtCursor limits it to selected ones. In placement mode
                    // every allied counter-shooter range is drawn so the player can see coverage
                    // while placing.
                    for ( int i = 0; i < playersUnits.HumanRenderAlliedCounterShooters.Count; i++ ) {
                        fg = playersUnits.HumanRenderAlliedCounterShooters[i];
                        if ( !isShipPlacemntMode ) {
                            if ( ActiveKeyBinds[(int)KeyBind.DisplayShowRangesAtCursor] ) {
                                if ( !fg.IsSelected )
                                    continue;
                            } else {
                                if ( !fg.CursorIsOver && !fg.IsSelected )
                                    continue;
                            }
                        }
                        fg.RenderCounterShotRange( this.renderer, true );
                    }
                    if ( isShipPlacemntMode ) {
                        fg = null;
                        // In placement mode, force fields that are already finished and switched
                        // on are skipped; only those still self-building or switched off get their
                        // range drawn.
                        for ( int i = 0; i < playersUnits.HumanRenderAlliedAllForceFields.Count; i++ ) {
                            fg = playersUnits.HumanRenderAlliedAllForceFields[i];
                            if ( !fg.IsSelfBuilding && fg.IsForceFieldOn )
                                continue;
                            fg.RenderCounterShotRange( this.renderer, true );
                        }
                    }
                }
                #endregion
                #region Render destination marker
                if ( ContextMenuWindow.Instance.ShouldDrawDestination ) {
                    ApplyNoZoomTransform();
                    ZenmevelPoint destinationPoint;
                    // While the destination is being set, the marker follows the mouse in screen
                    // units; otherwise the stored world point is converted to screen units with
                    // PointToCursor. The fallback point when no destination is stored still passes
                    // through the emptiness check below before any drawing.
                    if ( ContextMenuWindow.Instance.SettingDestination ) {
                        destinationPoint = ZenmevelMouseInput.NonGUIInstance.ScreenPoint;
                    } else {
                        if ( !Mat.IsPointEmpty( ContextMenuWindow.Instance.DestinationPoint ) )
                            destinationPoint = this.PointToCursor( ContextMenuWindow.Instance.DestinationPoint );
                        else
                            destinationPoint = ZenmevelPoint.Create( 0, 0 );
                    }
                    if ( !Mat.IsPointEmpty( destinationPoint ) ) {
                        // Draws an X of two 2-unit-wide diagonals, 25 units out from the point in
                        // each direction. Example: a point at (400, 300) gives lines from (375,
                        // 275) to (425, 325) and from (425, 275) to (375, 325).
                        int size = 25;
                        renderer.DrawLineAngled( destinationPoint.X - size, destinationPoint.Y - size, destinationPoint.X + size, destinationPoint.Y + size, 2f, ColorMath.Blue, DrawIn.ScreenUnits );
                        renderer.DrawLineAngled( destinationPoint.X + size, destinationPoint.Y - size, destinationPoint.X - size, destinationPoint.Y + size, 2f, ColorMath.Blue, DrawIn.ScreenUnits );
                    }
                }
                #endregion
                #region junk rocks render
                // Junk rocks are hidden entirely on planets the player has never scouted and when
                // the setting disables them. DidRender is reset before the cull and set only after
                // it passes, so later passes can trust the flag for this frame.
                if ( this.currentVis != FoWVisibilityType.WormholesOnly && !this.GameSettings.DisableJunkRockDisplay ) {
                    ApplyZoomTransform();
                    for ( int i = 0; i < CurrentPlanet.FgOther.Count; i++ ) {
                        OtherObject mt = CurrentPlanet.FgOther[i];
                        ZenmevelRectangle bounds = mt.CalculateDisplayBounds();
                        mt.DidRender = false;
                        if ( bounds.Right < ViewportX || bounds.Bottom < ViewportY || bounds.X > xPlus || bounds.Y > yPlus )
                            continue;
                        mt.DidRender = true;
                        mt.Render( renderer );
                    }
                }
                #endregion
                #region Render resources
                // Both flags start from the same ShowWormholesOnTopOfShips key. The
                // AlwaysDisplayWormholeNamesTopmost setting inverts only the name flag, so with
                // the setting on, the names go topmost when the key is not held;
                // suppressWormholesGlobally decides whether the wormhole sprites move above the
                // ships.
                bool hideWormholeNamesToggled = ActiveKeyBinds[ (int)KeyBind.ShowWormholesOnTopOfShips ];
                bool suppressWormholesGlobally = ActiveKeyBinds[ (int)KeyBind.ShowWormholesOnTopOfShips ];
                if ( this.GameSettings.AlwaysDisplayWormholeNamesTopmost )
                    hideWormholeNamesToggled = !hideWormholeNamesToggled;
                // Resources with a far-zoom image are drawn in screen units when the renderer is
                // in far zoom, so their icon keeps a fixed size; in near zoom they use the
                // game-unit transform.
                if ( renderer.IsFarZoom )
                    ApplyNoZoomTransform();
                else
                    ApplyZoomTransform();
                #region bottom layer
                // The bottom layer handles only resources that have a far-zoom image; those
                // without one are drawn in the zoomed top layer below. On an unscouted planet only
                // wormholes pass, and when wormholes are suppressed here they are drawn again
                // after the units.
                foreach ( OtherObject mt in CurrentPlanet.FgResources ) {
                    if ( mt.Animator.FarZoomImage == null )
                        continue;
                    ZenmevelRectangle bounds = mt.CalculateDisplayBounds();
                    mt.DidRender = false;
                    if ( bounds.Right < ViewportX || bounds.Bottom < ViewportY || bounds.X > xPlus || bounds.Y > yPlus )
                        continue;
                    if ( this.currentVis == FoWVisibilityType.WormholesOnly && !mt.IsWormhole )
                        continue;
                    if ( suppressWormholesGlobally && mt.Type == ForegroundObjectType.Wormhole )
                        continue;
                    mt.DidRender = true;
                    mt.Render( renderer );
                }
                fg = null;
                // AI wormholes are skipped entirely on unscouted planets and when wormholes are
                // suppressed; the suppressed case is redrawn after the units when visibility is
                // Normal. They use drawing layer 1.
                for ( int i = 0; i < CurrentPlanet.FgAIWormholes.Count; i++ ) {
                    fg = CurrentPlanet.FgAIWormholes[i];
                    if ( fg.Animator.FarZoomImage == null )
                        continue;
                    ZenmevelRectangle bounds = fg.CalculateDisplayBounds();
                    fg.DidRender = false;
                    if ( bounds.Right < ViewportX || bounds.Bottom < ViewportY || bounds.X > xPlus || bounds.Y > yPlus )
                        continue;
                    if ( this.currentVis == FoWVisibilityType.WormholesOnly )
                        continue;
                    if ( suppressWormholesGlobally )
                        continue;
                    fg.DidRender = true;
                    fg.Render( renderer, 1 );
                }
                #endregion
                #region top zoomed layer
                // Resources without a far-zoom image are always drawn in game units, with the same
                // culling and visibility rules as the bottom layer.
                ApplyZoomTransform();
                foreach ( OtherObject mt in CurrentPlanet.FgResources ) {
                    if ( mt.Animator.FarZoomImage != null )
                        continue;
                    ZenmevelRectangle bounds = mt.CalculateDisplayBounds();
                    mt.DidRender = false;
                    if ( bounds.Right < ViewportX || bounds.Bottom < ViewportY || bounds.X > xPlus || bounds.Y > yPlus )
                        continue;
                    if ( this.currentVis == FoWVisibilityType.WormholesOnly && !mt.IsWormhole )
                        continue;
                    if ( suppressWormholesGlobally && mt.Type == ForegroundObjectType.Wormhole )
                        continue;
                    mt.DidRender = true;
                    mt.Render( renderer );
                }
                #endregion
                // Names and AI wormhole health are drawn only for objects whose DidRender was set
                // this frame. When the name flag is on, wormhole names and AI wormhole health bars
                // are left out here and drawn after the units instead.
                if ( IsHUDEnabled ) {
                    #region Text overlay
                    ApplyNoZoomTransform();
                    foreach ( OtherObject mt in CurrentPlanet.FgResources ) {
                        if ( !mt.DidRender ) continue;
                        if ( hideWormholeNamesToggled && mt.Type == ForegroundObjectType.Wormhole )
                            continue;
                        mt.RenderTextOverlay( renderer );
                    }
                    #endregion
                    #region Health bars for AI wormholes
                    fg = null;
                    for ( int i = 0; i < CurrentPlanet.FgAIWormholes.Count; i++ ) {
                        fg = CurrentPlanet.FgAIWormholes[i];
                        if ( !fg.DidRender )
                            continue;
                        if ( hideWormholeNamesToggled && fg.Type == ForegroundObjectType.Wormhole )
                            continue;
                        fg.RenderHealth( renderer, false );
                    }
                    #endregion
                }
                #endregion
                // Camouflage images follow the junk rock setting and are hidden on unscouted
                // planets. DidRender is reset and set here as well, but the unit passes below
                // reset it again for every unit.
                if ( this.currentVis != FoWVisibilityType.WormholesOnly && !this.GameSettings.DisableJunkRockDisplay ) {
                    #region Render camouflages
                    ApplyZoomTransform();
                    fgList = null;
                    fg = null;
                    for ( int j = 0; j < allUnitsLists.Length; j++ ) {
                        fgList = allUnitsLists[j];
                        fg = null;
                        for ( int i = 0; i < fgList.Count; i++ ) {
                            fg = fgList[i];
                            if ( fg.CamouflageImage == null || !fg.IsCamouflaged )
                                continue;
                            ZenmevelRectangle bounds = fg.CalculateDisplayBounds();
                            fg.DidRender = false;
                            if ( bounds.Right < ViewportX || bounds.Bottom < ViewportY || bounds.X > xPlus || bounds.Y > yPlus )
                                continue;
                            // Under limited visibility a camouflage is hidden for units that can
                            // move, for ship modules, and for units that appeared after the last
                            // scouting of both their current and cold-storage planets (a missing
                            // planet counts as newer). Only older static structures seen during
                            // scouting stay visible.
                            if ( this.currentVis != FoWVisibilityType.Normal && ( fg.UnitData.MoveSpeed > 0 || fg.UnitData.ShipType == ShipType.ShipModule || ( ( fg.CurrentPlanet == null || fg.ExistedSinceGameSecond > fg.CurrentPlanet.LastScoutedGameSecond ) && ( fg.ColdStoragePlanet == null || fg.ExistedSinceGameSecond > fg.ColdStoragePlanet.LastScoutedGameSecond ) ) ) )
                                continue;
                            //at this point, we know we can render it
                            fg.DidRender = true;
                            // The camouflage image is drawn centred on the unit, scaled by the
                            // renderer's RenderScale and rotated by the unit's display-only
                            // rotation.
                            this.renderer.DrawImageScaled( fg.CamouflageImage, fg.LocationCenter.X, fg.LocationCenter.Y, ColorMath.White, ShaderType.Normal, fg.rotationDegreesNonSim, this.renderer.RenderScale, DrawFrom.CenterGameUnits );
                        }
                    }
                    #endregion
                }
                // In far zoom the true-flagged RenderOtherMoving pass is drawn here, under the
                // units; in near zoom the same pass runs after the units instead.
                if ( renderer.IsFarZoom )
                    this.RenderOtherMoving( true );
                #region attack range for vision far zoom mode
                // Far-zoom attack ranges are drawn only with full visibility. With
                // DisplayShowRangesAtCursor held, a unit qualifies only if it or its parent ship
                // is selected; otherwise hovered units also qualify, and holding
                // SuppressShowRangesFilter adds every unit not on the local team.
                if ( showRanges && Instance.currentVis == FoWVisibilityType.Normal ) {
                    ApplyNoZoomTransform();
                    fgList = null;
                    fg = null;
                    for ( int j = 0; j < allUnitsLists.Length; j++ ) {
                        fgList = allUnitsLists[j];
                        fg = null;
                        for ( int i = 0; i < fgList.Count; i++ ) {
                            fg = fgList[i];
                            if ( ActiveKeyBinds[ (int)KeyBind.DisplayShowRangesAtCursor ] ) {
                                if ( !fg.IsSelected
                                    && ( fg.ParentShip == null || !fg.ParentShip.IsSelected ) )
                                    continue;
                            } else {
                                if ( !fg.IsSelected
                                    && ( fg.ParentShip == null || !fg.ParentShip.IsSelected )
                                    && !( suppressShowRangesFilter && !Player.AreSameTeam( LocalPlayerNumber, fg.PlayerNumber ) )
                                    && !fg.CursorIsOver
                                    )
                                    continue;
                            }
                            // The second argument passes whether the cursor is over this unit.
                            fg.RenderAttackRange( renderer, fg.CursorIsOver );
                        }
                    }
                }
                #endregion
                #region Units and shipToShipLink lines render and cursor-pointing
                // The hover target and the six selection-rectangle counters are reset before the
                // unit passes recount them. The screen bounds add a 60-unit margin on every side,
                // so far-zoom icons whose centre is slightly off screen are still drawn.
                objectWithCursorOver = null;
                SelectionRectangleAllMy = 0;
                SelectionRectangleAllAllied = 0;
                SelectionRectangleAllEnemy = 0;
                SelectionRectangleMilitaryMy = 0;
                SelectionRectangleMilitaryAllied = 0;
                SelectionRectangleMilitaryEnemy = 0;
                // Units are counted only once the drag rectangle is larger than 10 in both width
                // and height; a 5 by 200 drag counts nothing.
                bool bigSelectionRectangle = SelectionRectangle.Width > 10 && SelectionRectangle.Height > 10;
                int screenLeftBound = -60;
                int screenTopBound = -60;
                int screenRightBound = ViewportBaseWidth + 60;
                int screenBottomBound = ViewportBaseHeight + 60;
                // Far zoom with icon grouping enabled uses the grouped-icon path; every other case
                // handles units one by one.
                if ( renderer.IsFarZoom && Instance.GameSettings.IconGroupingDistance != 0 ) {
                    fgList = null;
                    fg = null;
                    for ( int j = 0; j < allUnitsLists.Length; j++ ) {
                        fgList = allUnitsLists[j];
                        fg = null;
                        for ( int i = 0; i < fgList.Count; i++ ) {
                            fg = fgList[i];
                            fg.DidRender = false;
                            // The same fog rule as for camouflage, except units on the local team
                            // that are not minor factions are always shown.
                            if ( this.currentVis != FoWVisibilityType.Normal
                                && ( !Player.AreSameTeam( fg.PlayerNumber, LocalPlayerNumber )
                                    || fg.ActionStatus == ActionStatus.MinorFaction )
                                && ( fg.UnitData.MoveSpeed > 0
                                    || fg.UnitData.ShipType == ShipType.ShipModule
                                    || ( ( fg.CurrentPlanet == null || fg.ExistedSinceGameSecond > fg.CurrentPlanet.LastScoutedGameSecond )
                                        && ( fg.ColdStoragePlanet == null || fg.ExistedSinceGameSecond > fg.ColdStoragePlanet.LastScoutedGameSecond ) ) ) )
                                continue;
                            // In the grouped path, modules are never marked for rendering; only
                            // top-level units can become group icons.
                            if ( fg.UnitData.ShipType == ShipType.ShipModule )
                                continue;
                            //at this point, we know we can render it
                            if ( renderer.IsFarZoom )
                                fg.WorkingScreenCenter = Instance.PointToCursor( fg.LocationCenter );
                            // Selected units go into selectedObjs whether on screen or not; in
                            // this grouped branch only unselected units that pass culling get
                            // DidRender set.
                            if ( fg.IsSelected ) {
                                selectedObjs.Add( fg );
                            } else {
                                if ( renderer.IsFarZoom ) {
                                    if ( fg.WorkingScreenCenter.X < screenLeftBound || fg.WorkingScreenCenter.X > screenRightBound )
                                        continue;
                                    if ( fg.WorkingScreenCenter.Y < screenTopBound || fg.WorkingScreenCenter.Y > screenBottomBound )
                                        continue;
                                } else {
                                    ZenmevelRectangle bounds = fg.CalculateDisplayBounds();
                                    // An off-screen unit is kept only while ShowAllMyShipPathLines
                                    // is held, it has a destination with a non-negative X, and it
                                    // is on the local team, so its path line can still be drawn
                                    // from the screen edge.
                                    if ( bounds.Right < ViewportX || bounds.Bottom < ViewportY || bounds.X > xPlus || bounds.Y > yPlus ) {
                                        if ( !ActiveKeyBinds[ (int)KeyBind.ShowAllMyShipPathLines ]
                                            || fg.DestinationPoint.X < 0
                                            || !Player.AreSameTeam( fg.PlayerNumber, LocalPlayerNumber ) )
                                            continue;
                                    }
                                }
                                fg.DidRender = true;
                            }
                        }
                    }
                    // Group data is reset for this planet, rebuilt from all unit lists after
                    // DidRender was set above, and then asked for the selection counts, which
                    // replace the per-unit counting done in the other branch.
                    FarZoomIconCombination.ResetIconGroupDataForNextCycle( CurrentPlanet.PlanetNumber );
                    FarZoomIconCombination.UpdateIconGroups( allUnitsLists );
                    FarZoomIconCombination.GetSelectionCountsByAllegiance( bigSelectionRectangle );
                } else {
                    fgList = null;
                    fg = null;
                    for ( int j = 0; j < allUnitsLists.Length; j++ ) {
                        fgList = allUnitsLists[j];
                        fg = null;
                        for ( int i = 0; i < fgList.Count; i++ ) {
                            fg = fgList[i];
                            fg.DidRender = false;
                            if ( this.currentVis != FoWVisibilityType.Normal
                                && ( !Player.AreSameTeam( fg.PlayerNumber, LocalPlayerNumber )
                                    || fg.ActionStatus == ActionStatus.MinorFaction )
                                && ( fg.UnitData.MoveSpeed > 0
                                    || fg.UnitData.ShipType == ShipType.ShipModule
                                    || ( ( fg.CurrentPlanet == null || fg.ExistedSinceGameSecond > fg.CurrentPlanet.LastScoutedGameSecond )
                                        && ( fg.ColdStoragePlanet == null || fg.ExistedSinceGameSecond > fg.ColdStoragePlanet.LastScoutedGameSecond ) ) ) )
                                continue;
                            // Counting uses the unit's lone radius against the rectangle and
                            // leaves modules out. Military counts include only units with
                            // AttackPower above zero. Example: three of the player's ships inside
                            // the box, two of them armed, give AllMy 3 and MilitaryMy 2.
                            if ( bigSelectionRectangle && fg.UnitData.ShipType != ShipType.ShipModule
                                && Mat.RectIntersectsCircle( SelectionRectangle, fg.LocationCenter, fg.UnitData.LoneUnitRadius ) ) {
                                // Minor factions are sorted by stance rather than by owner.
                                // Enemy-to-all and AI-allied factions count as enemies, and
                                // player- or all-allied factions count as allies; any other stance
                                // is not counted.
                                if ( fg.ActionStatus == ActionStatus.MinorFaction ) {
                                    switch ( fg.UnitData.MinorFactionStance ) {
                                        case MinorFactionStance.EnemyToAll:
                                        case MinorFactionStance.AIAlly:
                                            SelectionRectangleAllEnemy++;
                                            if ( fg.UnitData.AttackPower > 0 )
                                                SelectionRectangleMilitaryEnemy++;
                                            break;
                                        case MinorFactionStance.PlayerAlly:
                                        case MinorFactionStance.AllyToAll:
                                            SelectionRectangleAllAllied++;
                                            if ( fg.UnitData.AttackPower > 0 )
                                                SelectionRectangleMilitaryAllied++;
                                            break;
                                    }
                                } else if ( fg.PlayerNumber == LocalPlayerNumber ) {
                                    SelectionRectangleAllMy++;
                                    if ( fg.UnitData.AttackPower > 0 )
                                        SelectionRectangleMilitaryMy++;
                                } else if ( Player.AreSameTeam( fg.PlayerNumber, LocalPlayerNumber ) ) {
                                    SelectionRectangleAllAllied++;
                                    if ( fg.UnitData.AttackPower > 0 )
                                        SelectionRectangleMilitaryAllied++;
                                } else if ( fg.CloakingLevel != CloakingLevel.Full ) {
                                    //don't include a fully cloaked enemy!
                                    SelectionRectangleAllEnemy++;
                                    if ( fg.UnitData.AttackPower > 0 )
                                        SelectionRectangleMilitaryEnemy++;
                                }
                            }
                            //don't including module graphics in a far zoom, just ignore them
                            if ( renderer.IsFarZoom && fg.UnitData.ShipType == ShipType.ShipModule )
                                continue;
                            //at this point, we know we can render it
                            if ( renderer.IsFarZoom )
                                fg.WorkingScreenCenter = Instance.PointToCursor( fg.LocationCenter );
                            if ( fg.IsSelected ) {
                                selectedObjs.Add( fg );
                            } else {
                                if ( renderer.IsFarZoom ) {
                                    if ( fg.WorkingScreenCenter.X < screenLeftBound || fg.WorkingScreenCenter.X > screenRightBound )
                                        continue;
                                    if ( fg.WorkingScreenCenter.Y < screenTopBound || fg.WorkingScreenCenter.Y > screenBottomBound )
                                        continue;
                                } else {
                                    ZenmevelRectangle bounds = fg.CalculateDisplayBounds();
                                    if ( bounds.Right < ViewportX || bounds.Bottom < ViewportY || bounds.X > xPlus || bounds.Y > yPlus ) {
                                        if ( !ActiveKeyBinds[ (int)KeyBind.ShowAllMyShipPathLines ]
                                            || fg.DestinationPoint.X < 0
                                            || !Player.AreSameTeam( fg.PlayerNumber, LocalPlayerNumber ) )
                                            continue;
                                    }
                                }
                            }
                            // Every unit that reaches this point, selected or on screen, has its
                            // hover state updated and is marked DidRender; the render, health and
                            // shadow passes below rely on that flag.
                            fg.SetCursorIsOver( renderer.IsFarZoom, true );
                            fg.DidRender = true;
                        }
                    }
                }

                // In grouped far zoom, ship-to-ship lines are drawn first and the combined icons
                // over them; the individual path draws the units first and the lines over them.
                if ( renderer.IsFarZoom && Instance.GameSettings.IconGroupingDistance != 0 ) {
                    #region Ship to ship lines
                    RenderShipToShipLines( allUnitsLists );
                    #endregion
                    #region Far zoom icons
                    FarZoomIconCombination.RenderIconGroups( renderer );
                    #endregion
                } else {
                    #region Proper warzone sorting, render foregrounds
                    // Units are drawn in screen units in far zoom and game units otherwise,
                    // matching how their positions were culled above.
                    if ( renderer.IsFarZoom )
                        ApplyNoZoomTransform();
                    else
                        ApplyZoomTransform();
                    {
                        fgList = null;
                        fg = null;
                        for ( int j = 0; j < allUnitsLists.Length; j++ ) {
                            fgList = allUnitsLists[j];
                            fg = null;
                            for ( int i = 0; i < fgList.Count; i++ ) {
                                fg = fgList[i];
                                if ( !fg.DidRender ) continue;
                                fg.Render( renderer, 0 );
                                // The hover target is the first hovered unit found, unless a
                                // module is hovered later, which replaces a non-module. If the
                                // current target is on the local team, any later hovered unit
                                // replaces it; once a module is chosen it stays.
                                if ( fg.CursorIsOver ) {
                                    //note that we need to add any module ultimately
                                    if ( objectWithCursorOver == null ) {
                                        objectWithCursorOver = fg;
                                    } else if ( objectWithCursorOver.UnitData.ShipType != ShipType.ShipModule ) {
                                        if ( fg.UnitData.ShipType == ShipType.ShipModule ) {
                                            objectWithCursorOver = fg;
                                        } else if ( Player.AreSameTeam( objectWithCursorOver.PlayerNumber, LocalPlayerNumber ) ) {
                                            objectWithCursorOver = fg;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    #endregion
                    #region Lines for seeing how ships are connected
                    RenderShipToShipLines( allUnitsLists );
                    #endregion
                    #region Proper warzone sorting, render shadows and minimod module sprites (which are attached directly to a ship and thus can't defy sorting order)
                    // With ship texture sorting on, or in far zoom, layer 1 of every top-level
                    // unit is drawn before any layer 2, so these layers do not cut into units
                    // drawn earlier. Child modules are skipped on their own and drawn with their
                    // parent.
                    if ( this.GameSettings.SortShipTextures || renderer.IsFarZoom ) {
                        if ( renderer.IsFarZoom )
                            ApplyNoZoomTransform();
                        else
                            ApplyZoomTransform();
                        {
                            fgList = null;
                            fg = null;
                            for ( int j = 0; j < allUnitsLists.Length; j++ ) {
                                fgList = allUnitsLists[j];
                                fg = null;
                                for ( int i = 0; i < fgList.Count; i++ ) {
                                    fg = fgList[i];
                                    if ( !fg.DidRender ) continue;
                                    if ( fg.ParentShip != null ) continue; //has no shadow or minimod
                                    fg.Render( renderer, 1 );
                                    // In far zoom only layer 1 is drawn and module sprites are
                                    // left out.
                                    if ( !renderer.IsFarZoom && fg.Modules != null ) { //don't include a minimod module graphics if we're on the strategic map
                                        foreach ( ForegroundObject submod in fg.Modules ) {
                                            if ( submod == null ) continue;
                                            submod.Render( renderer, 1 );
                                        }
                                    }
                                }
                            }
                        }

                        if ( !renderer.IsFarZoom ) {
                            ApplyZoomTransform();
                            {
                                fgList = null;
                                fg = null;
                                for ( int j = 0; j < allUnitsLists.Length; j++ ) {
                                    fgList = allUnitsLists[j];
                                    fg = null;
                                    for ( int i = 0; i < fgList.Count; i++ ) {
                                        fg = fgList[i];
                                        if ( !fg.DidRender ) continue;
                                        if ( fg.ParentShip != null ) continue; //has no shadow or minimod
                                        fg.Render( renderer, 2 );
                                        if ( fg.Modules != null ) {
                                            foreach ( ForegroundObject submod in fg.Modules ) {
                                                if ( submod == null ) continue;
                                                submod.Render( renderer, 2 );
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    } else {
                        // Without sorting, each unit draws layer 1 and then layer 2 before the
                        // next unit, and child modules are drawn by their own entries in the unit
                        // lists.
                        if ( renderer.IsFarZoom )
                            ApplyNoZoomTransform();
                        else
                            ApplyZoomTransform();
                        {
                            fgList = null;
                            fg = null;
                            for ( int j = 0; j < allUnitsLists.Length; j++ ) {
                                fgList = allUnitsLists[j];
                                fg = null;
                                for ( int i = 0; i < fgList.Count; i++ ) {
                                    fg = fgList[i];
                                    if ( !fg.DidRender ) continue;
                                    fg.Render( renderer, 1 );
                                    fg.Render( renderer, 2 );
                                }
                            }
                        }
                    }
                    #endregion
                }
                // The false-flagged pass always follows the units; the true-flagged pass follows
                // them only in near zoom, since far zoom drew it earlier.
                this.RenderOtherMoving( false );
                if ( !renderer.IsFarZoom )
                    this.RenderOtherMoving( true );
                if ( IsHUDEnabled ) {
                    #region Unit health bars
                    // Grouped far zoom draws health bars per icon group; otherwise bars are drawn
                    // per unit in two full passes, so every bar from the first pass sits under
                    // every bar from the second.
                    if ( renderer.IsFarZoom && Instance.GameSettings.IconGroupingDistance != 0 ) {
                        FarZoomIconCombination.RenderIconGroupHealthBars( renderer );
                    } else {
                        //do it the old way!
                        {
                            #region Yellow or red health bars
                            ApplyNoZoomTransform();
                            fgList = null;
                            fg = null;
                            for ( int j = 0; j < allUnitsLists.Length; j++ ) {
                                fgList = allUnitsLists[j];
                                fg = null;
                                for ( int i = 0; i < fgList.Count; i++ ) {
                                    fg = fgList[i];
                                    if ( !fg.DidRender ) continue;
                                    fg.RenderHealth( renderer, true );
                                }
                            }
                            #endregion
                            #region Green health bars
                            ApplyNoZoomTransform();
                            fgList = null;
                            fg = null;
                            for ( int j = 0; j < allUnitsLists.Length; j++ ) {
                                fgList = allUnitsLists[j];
                                fg = null;
                                for ( int i = 0; i < fgList.Count; i++ ) {
                                    fg = fgList[i];
                                    if ( !fg.DidRender ) continue;
                                    fg.RenderHealth( renderer, false );
                                }
                            }
                            #endregion
                        }
                    }
                    #endregion
                }
                #endregion
            #region Force field group render
            // Ship-based force fields are drawn as one group before the individual ones. They are
            // shown under full visibility, or when owned by the local team and not a minor
            // faction. The viewport bottom and right edges are passed in.
            ApplyZoomTransform();
            {
                fgList = null;
                fg = null;
                for ( int j = 0; j < allUnitsLists.Length; j++ ) {
                    fgList = allUnitsLists[j];
                    fg = null;
                    for ( int i = 0; i < fgList.Count; i++ ) {
                        fg = fgList[i];
                        if ( !fg.UnitData.IsShipBasedForceField )
                            continue;
                        if ( this.currentVis == FoWVisibilityType.Normal
                            || ( Player.AreSameTeam( fg.PlayerNumber, LocalPlayerNumber ) && fg.ActionStatus != ActionStatus.MinorFaction ) ) {
                            fg.RenderForceField( this.renderer, yPlus, xPlus );
                        }
                    }
                }
            }
            #endregion
            #region Force field individual render, then transparency effects
            ApplyZoomTransform();
            // Transparent blending is switched on here and not switched off in this method, so
            // later drawing this frame also runs with it enabled.
            Direct3DWrapper.EnableTransparentBlending();
            {
                fgList = null;
                fg = null;
                for ( int j = 0; j < allUnitsLists.Length; j++ ) {
                    fgList = allUnitsLists[j];
                    fg = null;
                    for ( int i = 0; i < fgList.Count; i++ ) {
                        fg = fgList[i];
                        // A unit is drawn here if it is a command station, or if it creates a
                        // force field or has exo shield types and is not ship-based; ship-based
                        // fields were already drawn in the group pass. The owner and visibility
                        // rule matches the group pass.
                        if ( fg.UnitData.ShipType != ShipType.Command_Station
                            && ( !fg.UnitData.CreatesForceField
                            && fg.UnitData.ExoShieldTypes.Count <= 0
                            || fg.UnitData.IsShipBasedForceField ) )
                            continue;
                        if ( this.currentVis == FoWVisibilityType.Normal
                            || ( Player.AreSameTeam( fg.PlayerNumber, LocalPlayerNumber ) && fg.ActionStatus != ActionStatus.MinorFaction ) ) {
                            fg.RenderForceField( this.renderer, yPlus, xPlus );
                        }
                    }
                }
            }
            #endregion
                #region Flares
                // Flares are hidden while HideAllShipTextPopups is active and shown only when sent
                // by a player on the local team.
                if ( this.CurrentPlanet.Flares.Count > 0 && !ActiveKeyBinds[ (int)KeyBind.HideAllShipTextPopups ] ) {
                    ApplyNoZoomTransform();
                    foreach ( Flare flare in this.CurrentPlanet.Flares ) {
                        if ( !Player.AreSameTeam( flare.FromPlayer, LocalPlayerNumber ) ) continue;//only show flares to allies
                        flare.Render( renderer );
                    }
                }
                #endregion
                #region Attrition color beams
                // With full visibility and at least one enemy attrition emitter reported for the
                // local player, a band in the cycling attrition colour is drawn at alpha 80.
                // attritionColors is advanced once per frame here, so the colour changes only
                // while this band is shown.
                if (this.currentVis == FoWVisibilityType.Normal && CurrentPlanet != null && CurrentPlanet.Units[LocalPlayerNumber].EnemyAttritionEmitters.Count > 0){
                    ApplyNoZoomTransform();
                    attritionColors.Update();
                    renderer.DrawLineVertical(ViewportBaseWidth / 2, 0, ViewportBaseWidth, ViewportBaseWidth, ColorMath.FromARGB(80, attritionColors.CurrentColor), DrawIn.ScreenUnits);
                }
                #endregion
                #region Fog of war cross
                // Under limited visibility on the planet view, a fog-of-war band is drawn across
                // the screen width, with the horizontal centre value used for its position
                // arguments.
                if ( !ShowGalaxyView && this.currentVis != FoWVisibilityType.Normal ) {
                    ApplyNoZoomTransform();
                    int centerX = this.ViewportBaseWidth / 2;
                    renderer.DrawLineHorizontal( 0, ViewportBaseWidth, centerX, centerX + 10, ColorMath.FogOfWar, DrawIn.ScreenUnits );
                }
                #endregion
                #region Ship placement preview
                // The placement preview runs only in ship placement mode with a template whose
                // first entry names a unit type other than zero. Validity is recomputed only when
                // the snapped cursor position differs from the last checked point; otherwise the
                // cached red flag and reason are reused.
                if ( this.InputMode == InputMode.ShipPlacement && Instance.ShipPlacementConstructionTemplate != null && Instance.ShipPlacementConstructionTemplate.UnitPlacements.Count > 0 && Instance.ShipPlacementConstructionTemplate.UnitPlacements[ 0 ].RightItem != 0 ) {
                    Player player = this.players[ this.relatedPlayer ];
                    SnappedCursorPosition = ZenmevelMouseInput.NonGUIInstance.WorldPoint;

                    // Checks run in order and each one is skipped once an earlier one turned the
                    // placement red, so the reason shown is the first failure found. The whole
                    // template shares a single flag, so any failing unit turns every preview red.
                    if ( this.LastShipPlacementModePoint != this.SnappedCursorPosition ) {
                        this.LastShipPlacementModePoint = this.SnappedCursorPosition;

                        this.LastShipPlacementModeHarvestPoint = null;
                        this.LastShipPlacementModeRed = false;
                        this.LastShipPlacementModeRedReason = String.Empty;
                        //figure out if it's green or red!
                        if ( this.buildingObject == null || !this.buildingObject.HasSupply || this.buildingObject.CurrentPlanet == null ||
                            ( !this.buildingObject.CurrentPlanet.Units[ this.relatedPlayer ].PlanetHasSupply
                                && ( this.buildingObject == null
                                    || !this.buildingObject.UnitData.ProvidesSelfSupply ) )
                            ) {
                            this.LastShipPlacementModeRed = true;
                            this.LastShipPlacementModeRedReason = Language.Place_Supply;
                        }

                        foreach ( RefPair<ZenmevelPoint,ForegroundObjectType> kv in Instance.ShipPlacementConstructionTemplate.UnitPlacements ) {
                            ForegroundUnitType fgUnitToCreate = this.players[ this.relatedPlayer ].UnitTypes[ kv.RightItem ];
                            ForegroundObject prototype = DatabaseContent.FgPrototypes[ kv.RightItem ];
                            ZenmevelPoint locationCenter = ZenmevelPoint.Create( this.LastShipPlacementModePoint.X + kv.LeftItem.X, this.LastShipPlacementModePoint.Y + kv.LeftItem.Y );
                            if ( !this.LastShipPlacementModeRed ) {
                                // Harvesters snap to the closest free deposit within 600 of the
                                // unit's spot. Sites already holding a harvester at their centre
                                // are skipped. Example: free capsules at 300 and 450 away pick the
                                // one at 300, and the placement point moves to its centre; with
                                // none free the placement turns red.
                                if ( fgUnitToCreate.Type == ForegroundObjectType.MetalHarvester
                                    || fgUnitToCreate.Type == ForegroundObjectType.MetalHarvesterII
                                    || fgUnitToCreate.Type == ForegroundObjectType.MetalHarvesterIII ) {
                                    this.LastShipPlacementModeHarvestPoint = null;
                                    foreach ( OtherObject metalSite in CurrentPlanet.FgEnergyCapsules ) {
                                        // The distance helper is called with a cap of 600, so
                                        // anything beyond the cap is dropped by the next test;
                                        // ties with the current best keep the later site.
                                        metalSite.WorkingDistance = Mat.ApproxDistanceBetweenPointsFast( metalSite.LocationCenter, locationCenter, 600 ); //get distance to cursor for sorting purposes, capped
                                        if ( metalSite.WorkingDistance > 600 )
                                            continue; //can't be too far away from the cursor anyhows
                                        if ( this.LastShipPlacementModeHarvestPoint != null && this.LastShipPlacementModeHarvestPoint.WorkingDistance < metalSite.WorkingDistance )
                                            continue; //isn't closer, so skip it.
                                        if ( Configuration.ObjectInListHasCenterAtLocation( metalSite.LocationCenter, CurrentPlanet.FgMetalHarvesters ) )
                                            continue; //don't render it if there's already a harvester there.
                                        this.LastShipPlacementModeHarvestPoint = metalSite;
                                    }
                                    this.LastShipPlacementModeRed = this.LastShipPlacementModeHarvestPoint == null;
                                    if ( this.LastShipPlacementModeHarvestPoint != null ) {
                                        this.LastShipPlacementModePoint = this.LastShipPlacementModeHarvestPoint.LocationCenter;
                                    }
                                    if ( this.LastShipPlacementModeRed ) {
                                        this.LastShipPlacementModeRedReason = Language.Place_Harvester;
                                    }
                                } else if ( fgUnitToCreate.Type == ForegroundObjectType.CrystalHarvester
                                    || fgUnitToCreate.Type == ForegroundObjectType.CrystalHarvesterII
                                    || fgUnitToCreate.Type == ForegroundObjectType.CrystalHarvesterIII ) {
                                    this.LastShipPlacementModeHarvestPoint = null;
                                    foreach ( OtherObject crystalSite in CurrentPlanet.FgCrystalDeposits ) {
                                        crystalSite.WorkingDistance = Mat.ApproxDistanceBetweenPointsFast( crystalSite.LocationCenter, locationCenter, 600 ); //get distance to cursor for sorting purposes
                                        if ( crystalSite.WorkingDistance > 600 )
                                            continue; //can't be too far away from the cursor anyhows
                                        if ( this.LastShipPlacementModeHarvestPoint != null && this.LastShipPlacementModeHarvestPoint.WorkingDistance < crystalSite.WorkingDistance )
                                            continue; //isn't closer, so skip it.
                                        if ( Configuration.ObjectInListHasCenterAtLocation( crystalSite.LocationCenter, CurrentPlanet.FgCrystalHarvesters ) )
                                            continue; //don't render it if there's already a harvester there.
                                        this.LastShipPlacementModeHarvestPoint = crystalSite;
                                    }
                                    this.LastShipPlacementModeRed = this.LastShipPlacementModeHarvestPoint == null;
                                    if ( this.LastShipPlacementModeHarvestPoint != null ) {
                                        this.LastShipPlacementModePoint = this.LastShipPlacementModeHarvestPoint.LocationCenter;
                                    }
                                    if ( this.LastShipPlacementModeRed ) {
                                        this.LastShipPlacementModeRedReason = Language.Place_Harvester;
                                    }
                                }
                            }
                            // Harvesters, apart from the exo shield kind, also go red when their
                            // spot (the snapped deposit centre if one was found) collides with a
                            // command post using the extra clearance argument passed here.
                            if ( !this.LastShipPlacementModeRed && fgUnitToCreate.Type != ForegroundObjectType.HarvesterExoShield ) {
                                if ( fgUnitToCreate.Type == ForegroundObjectType.CrystalHarvester
                                || fgUnitToCreate.Type == ForegroundObjectType.CrystalHarvesterII
                                || fgUnitToCreate.Type == ForegroundObjectType.CrystalHarvesterIII
                                    || fgUnitToCreate.Type == ForegroundObjectType.MetalHarvester
                                    || fgUnitToCreate.Type == ForegroundObjectType.MetalHarvesterII
                                    || fgUnitToCreate.Type == ForegroundObjectType.MetalHarvesterIII ) {
                                    this.LastShipPlacementModeRed = null != Configuration.ObjectCollidesWithList( this.LastShipPlacementModeHarvestPoint != null ? this.LastShipPlacementModeHarvestPoint.LocationCenter : locationCenter, fgUnitToCreate.LoneUnitRadius, CurrentPlanet.CommandPosts, 60, false );
                                    if ( this.LastShipPlacementModeRed ) {
                                        this.LastShipPlacementModeRedReason = Language.Place_HarvesterBlocked;
                                    }
                                }
                            }
                            // The prototype's position is set on each pass so the range and image
                            // drawing below start from the same spot.
                            prototype.LocationCenter = locationCenter;
                            if ( !this.LastShipPlacementModeRed ) {
                                // Red when the ship cap option is on and none remain, or when the
                                // unit uses energy and the player's net energy is below that use.
                                // Example: net energy 500 and an energy use of 800 turn it red.
                                this.LastShipPlacementModeRed = ( fgUnitToCreate.ShipCapRemaining <= 0 && Options.UseShipCap ) || player.NetEnergy < fgUnitToCreate.EnergyUse && fgUnitToCreate.EnergyUse > 0;
                                if ( this.LastShipPlacementModeRed ) {
                                    this.LastShipPlacementModeRedReason = Language.Place_Resources;
                                }
                            }
                            // The distance from the map origin must stay at or below 59000 minus
                            // twice the unit's lone radius. Example: a LoneUnitRadius2X of 200
                            // allows up to 58800.
                            if ( !this.LastShipPlacementModeRed && Mat.ApproxDistanceBetweenPointsFast( locationCenter, ZenmevelPoint.Create( 0, 0 ), -1 ) > 59000 - fgUnitToCreate.LoneUnitRadius2X ) {
                                this.LastShipPlacementModeRed = true;
                                this.LastShipPlacementModeRedReason = Language.Place_Center;
                            }
                            if ( !this.LastShipPlacementModeRed ) {
                                if ( fgUnitToCreate.Type == ForegroundObjectType.MetalHarvester
                                || fgUnitToCreate.Type == ForegroundObjectType.MetalHarvesterII
                                || fgUnitToCreate.Type == ForegroundObjectType.MetalHarvesterIII
                                || fgUnitToCreate.Type == ForegroundObjectType.CrystalHarvester
                                || fgUnitToCreate.Type == ForegroundObjectType.CrystalHarvesterII
                                || fgUnitToCreate.Type == ForegroundObjectType.CrystalHarvesterIII ) {
                                    // Harvesters need the planet to be controlled by the related
                                    // player's team, and the count of existing harvesters must
                                    // stay below the count of matching deposits. Example: four
                                    // metal harvesters on a planet with four energy capsules turn
                                    // it red.
                                    this.LastShipPlacementModeRed = !Player.AreSameTeam( CurrentPlanet.ControllingPlayer, this.relatedPlayer );
                                    if ( !this.LastShipPlacementModeRed ) {
                                        if ( fgUnitToCreate.Type == ForegroundObjectType.MetalHarvester
                                            || fgUnitToCreate.Type == ForegroundObjectType.MetalHarvesterII
                                            || fgUnitToCreate.Type == ForegroundObjectType.MetalHarvesterIII
                                            ) {
                                            this.LastShipPlacementModeRed = CurrentPlanet.FgMetalHarvesters.Count >= CurrentPlanet.FgEnergyCapsules.Count;
                                        } else if ( fgUnitToCreate.Type == ForegroundObjectType.CrystalHarvester
                                            || fgUnitToCreate.Type == ForegroundObjectType.CrystalHarvesterII
                                            || fgUnitToCreate.Type == ForegroundObjectType.CrystalHarvesterIII
                                            ) {
                                            this.LastShipPlacementModeRed = CurrentPlanet.FgCrystalHarvesters.Count >= CurrentPlanet.FgCrystalDeposits.Count;
                                        }
                                        if ( this.LastShipPlacementModeRed ) {
                                            this.LastShipPlacementModeRedReason = Language.Place_HarvesterMany;
                                        }
                                    } else {
                                        this.LastShipPlacementModeRedReason = Language.Place_HarvesterOther;
                                    }
                                }
                            }
                            ForegroundObject objectCollidedWith = null;
                            if ( !this.LastShipPlacementModeRed ) {
                                // A collision with a player unit is allowed only when the collided
                                // type is one the new unit can shield and that unit has no
                                // guarding objects yet. With no collision, a unit that has exo
                                // shield types is red, since it has nothing to attach to.
                                objectCollidedWith = Configuration.ObjectCollidesWithList( locationCenter, fgUnitToCreate.LoneUnitRadius, CurrentPlanet.FgPlayerUnits, false, this.relatedPlayer, fgUnitToCreate.Type, fgUnitToCreate.CollisionPriority, false );
                                if ( objectCollidedWith != null ) {
                                    if ( !fgUnitToCreate.ExoShieldTypes.ContainsKey( objectCollidedWith.Type ) ) {
                                        this.LastShipPlacementModeRed = true;
                                    } else if ( objectCollidedWith.GuardingObjects != null && objectCollidedWith.GuardingObjects.Count > 0 ) {
                                        this.LastShipPlacementModeRed = true;
                                    }
                                    if ( this.LastShipPlacementModeRed ) {
                                        this.LastShipPlacementModeRedReason = Language.Place_Coll;
                                    }
                                } else {
                                    if ( fgUnitToCreate.ExoShieldTypes.Count > 0 ) {
                                        this.LastShipPlacementModeRed = true;
                                    }
                                    if ( this.LastShipPlacementModeRed ) {
                                        this.LastShipPlacementModeRedReason = Language.Place_ExoNoColl;
                                    }
                                }
                            }
                            if ( !this.LastShipPlacementModeRed ) {
                                // Units must keep clear of wormholes, with the extra clearance
                                // argument passed here.
                                this.LastShipPlacementModeRed = null != Configuration.ObjectCollidesWithList( locationCenter, fgUnitToCreate.LoneUnitRadius, CurrentPlanet.FgWormholes, 120, false );
                                if ( this.LastShipPlacementModeRed ) {
                                    this.LastShipPlacementModeRedReason = Language.Place_Worm;
                                }
                            }
                            // Non-harvesters must keep clear of both deposit kinds; metal
                            // harvesters skip only the capsule check and crystal harvesters only
                            // the deposit check, so each may sit on its own resource. The exo
                            // shield harvester skips both.
                            if ( !this.LastShipPlacementModeRed && fgUnitToCreate.Type != ForegroundObjectType.HarvesterExoShield ) {
                                if ( !this.LastShipPlacementModeRed && fgUnitToCreate.Type != ForegroundObjectType.MetalHarvester
                                    && fgUnitToCreate.Type != ForegroundObjectType.MetalHarvesterII
                                    && fgUnitToCreate.Type != ForegroundObjectType.MetalHarvesterIII
                                    ) {
                                    this.LastShipPlacementModeRed = null != Configuration.ObjectCollidesWithList( locationCenter, fgUnitToCreate.LoneUnitRadius, CurrentPlanet.FgEnergyCapsules, 60, false );
                                    if ( this.LastShipPlacementModeRed ) {
                                        this.LastShipPlacementModeRedReason = Language.Place_ResourceClose;
                                    }
                                }
                                if ( !this.LastShipPlacementModeRed && fgUnitToCreate.Type != ForegroundObjectType.CrystalHarvester
                                    && fgUnitToCreate.Type != ForegroundObjectType.CrystalHarvesterII
                                    && fgUnitToCreate.Type != ForegroundObjectType.CrystalHarvesterIII ) {
                                    this.LastShipPlacementModeRed = null != Configuration.ObjectCollidesWithList( locationCenter, fgUnitToCreate.LoneUnitRadius, CurrentPlanet.FgCrystalDeposits, 60, false );
                                    if ( this.LastShipPlacementModeRed ) {
                                        this.LastShipPlacementModeRedReason = Language.Place_ResourceClose;
                                    }
                                }
                            }
                        }
                    }
                    #region Circle coloration
                    // Counter-shot and engineering ranges are drawn in game units for prototypes
                    // that have either. The second argument is true only when the template places
                    // a single unit.
                    ApplyNoZoomTransform();
                    foreach ( RefPair<ZenmevelPoint,ForegroundObjectType> kv in Instance.ShipPlacementConstructionTemplate.UnitPlacements ) {
                        ForegroundUnitType fgUnitToCreate = this.players[ this.relatedPlayer ].UnitTypes[ kv.RightItem ];
                        ForegroundObject prototype = DatabaseContent.FgPrototypes[ kv.RightItem ];

                        ZenmevelPoint locationCenter = ZenmevelPoint.Create( this.LastShipPlacementModePoint.X + kv.LeftItem.X, this.LastShipPlacementModePoint.Y + kv.LeftItem.Y );
                        if ( prototype.UnitData.CounterShooterRadius > 0 || prototype.UnitData.EngineeringRange > 0 ) {
                            ApplyZoomTransform();
                            prototype.PlayerColor = player.Color;
                            prototype.LocationCenter = locationCenter;
                            prototype.RenderCounterShotRange( renderer, Instance.ShipPlacementConstructionTemplate.UnitPlacements.Count <= 1 );
                        }
                    }
                    ApplyNoZoomTransform();
                    foreach ( RefPair<ZenmevelPoint,ForegroundObjectType> kv in Instance.ShipPlacementConstructionTemplate.UnitPlacements ) {
                        ForegroundUnitType fgUnitToCreate = this.players[ this.relatedPlayer ].UnitTypes[ kv.RightItem ];
                        ForegroundObject prototype = DatabaseContent.FgPrototypes[ kv.RightItem ];

                        ZenmevelPoint locationCenter = ZenmevelPoint.Create( this.LastShipPlacementModePoint.X + kv.LeftItem.X, this.LastShipPlacementModePoint.Y + kv.LeftItem.Y );
                        // Attack ranges are drawn in screen units for armed prototypes whose
                        // AttackRange is above -1000 and that have no exo shield types.
                        if ( prototype.UnitData.AttackPower > 0 && prototype.UnitData.AttackRange > -1000 && prototype.UnitData.ExoShieldTypes.Count == 0 ) {
                            prototype.PlayerColor = player.Color;
                            prototype.LocationCenter = locationCenter;
                            prototype.RenderAttackRange( renderer, Instance.ShipPlacementConstructionTemplate.UnitPlacements.Count <= 1 );
                        }
                    }
                    #endregion
                    #region Ship Images
                    foreach ( RefPair<ZenmevelPoint,ForegroundObjectType> kv in Instance.ShipPlacementConstructionTemplate.UnitPlacements ) {
                        ApplyNoZoomTransform();
                        ForegroundUnitType fgUnitToCreate = this.players[ this.relatedPlayer ].UnitTypes[ kv.RightItem ];
                        ForegroundObject prototype = DatabaseContent.FgPrototypes[ kv.RightItem ];

                        ZenmevelPoint locationCenter = ZenmevelPoint.Create( this.LastShipPlacementModePoint.X + kv.LeftItem.X, this.LastShipPlacementModePoint.Y + kv.LeftItem.Y );
                        prototype.LocationCenter = locationCenter;
                        // In far zoom a prototype with a far-zoom image is drawn as a screen icon,
                        // shifted up and left by half its size so it is centred, with an optional
                        // border. Otherwise its radius circle and full image are drawn in game
                        // units with a red or green tint at alpha 220.
                        if ( renderer.IsFarZoom && prototype.Animator.FarZoomImage != null ) {
                            ZenmevelPoint offset = this.PointToCursor( locationCenter );
                            offset.X -= prototype.Animator.FarZoomImage.ImageHalfSize;
                            offset.Y -= prototype.Animator.FarZoomImage.ImageHalfSize;
                            renderer.DrawImage( prototype.Animator.FarZoomImage, offset.X, offset.Y, LastShipPlacementModeRed ? ColorMath.PlacementIconRed : ColorMath.PlacementIconGreen, ShaderType.Normal, 0, DrawFrom.UpperLeftScreen );
                            if ( prototype.Animator.FarZoomBorderImage != null ) {
                                renderer.DrawImage( prototype.Animator.FarZoomBorderImage, offset.X, offset.Y, LastShipPlacementModeRed ? ColorMath.PlacementBorderRed : ColorMath.PlacementBorderGreen, ShaderType.Normal, 0, DrawFrom.UpperLeftScreen );
                            }
                        } else {
                            ApplyZoomTransform();
                            prototype.LoneUnitRadiusCircle.Render( renderer, prototype.LocationCenter, ColorMath.White, true, DrawFrom.CenterGameUnits );
                            renderer.DrawImage( prototype.Animator.Image, prototype.LocationCenter.X, prototype.LocationCenter.Y, LastShipPlacementModeRed ? ColorMath.FromARGB( 220, 255, 60, 60 ) : ColorMath.FromARGB( 220, 60, 255, 60 ), ShaderType.Normal, 0, DrawFrom.CenterGameUnits );
                        }
                    }
                    #endregion
                    #region Red reason string(s)
                    ApplyNoZoomTransform();
                    foreach ( RefPair<ZenmevelPoint,ForegroundObjectType> kv in Instance.ShipPlacementConstructionTemplate.UnitPlacements ) {
                        ForegroundUnitType fgUnitToCreate = this.players[ this.relatedPlayer ].UnitTypes[ kv.RightItem ];
                        ForegroundObject prototype = DatabaseContent.FgPrototypes[ kv.RightItem ];
                        switch ( prototype.Type ) {
                            case ForegroundObjectType.EnergyReactor:
                            case ForegroundObjectType.EnergyReactorII:
                            case ForegroundObjectType.EnergyReactorIII:
                                // The loop stops at the first matching producer, so count is only
                                // 0 or 1. Any existing reactor of the same type on the current
                                // planet shows the poor efficiency text above the preview, 28
                                // units left of the image centre.
                                int count = 0;
                                Player playerObj = Instance.players[ this.relatedPlayer ];
                                ForegroundObject fgInner = null;
                                for ( int i = 0; i < playerObj.EnergyProducers.Count; i++ ) {
                                    fgInner = playerObj.EnergyProducers[ i ];
                                    if ( fgInner.Type != prototype.Type || fgInner.CurrentPlanet != Instance.CurrentPlanet )
                                        continue;
                                    count++;
                                    break;
                                }
                                if ( count > 0 ) {
                                    ZenmevelPoint offset = PointToCursor( prototype.LocationCenter.X, prototype.LocationCenter.Y - prototype.Animator.Image.ImageHalfSize );
                                    offset.X -= 28;
                                    renderer.DrawDelayedGUIText( Language.PoorEfficiency, offset.X, offset.Y, ColorMath.LightRed, FontType.MediumInfo, DrawIn.ScreenUnits );
                                }
                                break;
                        }
                    }
                    #endregion
                }
                #endregion
                #region wormhole render
                // When wormholes were held back from the resource pass, they are drawn here above
                // the units. AI wormholes are redrawn only under full visibility, and DidRender is
                // reset so the name pass below reflects this draw.
                if ( suppressWormholesGlobally ) {
                    if ( renderer.IsFarZoom )
                        ApplyNoZoomTransform();
                    else
                        ApplyZoomTransform();
                    #region render top again
                    for ( int i = 0; i < CurrentPlanet.FgResources.Count; i++ ) {
                        OtherObject mt = CurrentPlanet.FgResources[ i ];
                        if ( mt.Animator.FarZoomImage == null )
                            continue;
                        if ( mt.Type != ForegroundObjectType.Wormhole )
                            continue;
                        ZenmevelRectangle bounds = mt.CalculateDisplayBounds();
                        mt.DidRender = false;
                        if ( bounds.Right < ViewportX || bounds.Bottom < ViewportY || bounds.X > xPlus || bounds.Y > yPlus )
                            continue;
                        mt.DidRender = true;
                        mt.Render( renderer );
                    }
                    if ( this.currentVis == FoWVisibilityType.Normal ) {
                        fg = null;
                        for ( int i = 0; i < CurrentPlanet.FgAIWormholes.Count; i++ ) {
                            fg = CurrentPlanet.FgAIWormholes[ i ];
                            if ( fg.Animator.FarZoomImage == null )
                                continue;
                            ZenmevelRectangle bounds = fg.CalculateDisplayBounds();
                            fg.DidRender = false;
                            if ( bounds.Right < ViewportX || bounds.Bottom < ViewportY || bounds.X > xPlus || bounds.Y > yPlus )
                                continue;
                            fg.DidRender = true;
                            fg.Render( renderer, 1 );
                        }
                    }
                    #endregion
                }
                // With the name flag on, names of wormholes that rendered this frame and AI
                // wormhole health bars are drawn after everything else on the planet view.
                if ( IsHUDEnabled && hideWormholeNamesToggled ) {
                    #region render text again
                    ApplyNoZoomTransform();
                    for ( int i = 0; i < CurrentPlanet.FgWormholes.Count; i++ ) {
                        OtherObject mt = CurrentPlanet.FgWormholes[ i ];
                        if ( !mt.DidRender ) continue;
                        mt.RenderTextOverlay( renderer );
                    }
                    fg = null;
                    for ( int i = 0; i < CurrentPlanet.FgAIWormholes.Count; i++ ) {
                        fg = CurrentPlanet.FgAIWormholes[ i ];
                        if ( !fg.DidRender )
                            continue;
                        fg.RenderHealth( renderer, false );
                    }
                    #endregion
                }
                #endregion
            }
            #endregion
            #region overlaid map
            // In the galaxy view the unit passes do not run, so selected player units on the
            // current planet are gathered here for the path lines and the UI section.
            if (ShowGalaxyView) {
                #region Link paths
                if ( CurrentPlanet != null ) {
                    List<ForegroundObject> units = CurrentPlanet.FgPlayerUnits;
                    ForegroundObject fgObj = null;
                    for ( int i = 0; i < units.Count; i++ ) {
                        fgObj = units[ i ];
                        if ( fgObj.IsSelected ) {
                            selectedObjs.Add( fgObj );
                        }
                    }
                }
                ApplyNoZoomTransform();
                {
                    #region Obstacle planets
                    // Obstacle planets and the link circles are drawn first so that paths and the
                    // other planets, drawn afterwards, sit on top.
                    foreach ( Planet planet in planets ) {
                        if ( !planet.IsObstacle ) continue;
                        planet.RenderGalaxyView( renderer, false );
                    }
                    #endregion
                    #region Simple lines
                    foreach ( Planet planet in planets ) {
                        planet.RenderGalaxyViewCircle( renderer, false );
                    }
                    #endregion
                }
                #region Hover adjacent link path
                // The hovered path is drawn only if every consecutive pair is linked and the link
                // is visible to humans; one failing pair suppresses the whole path. It is not
                // drawn while all path lines are shown or in find ships mode.
                if ( HoverPlanetPath.Count > 0 && !ActiveKeyBinds[ (int)KeyBind.ShowAllMyShipPathLines ] && inputMode != InputMode.FindShips ) {
                    //this is more complex than it would seem at first, because the links may not actually always work because of toggles
                    Planet prevPlanet = null;
                    bool allOKToRender = true;
                    foreach ( Planet planet in HoverPlanetPath ) {
                        if ( prevPlanet != null ) {
                            if ( !prevPlanet.LinkedPlanets.Contains( planet ) || !prevPlanet.HumansCanSeeLinkTo( planet ) ) {
                                allOKToRender = false;
                                break;
                            }
                        }
                        prevPlanet = planet;
                    }
                    if ( allOKToRender ) {
                        prevPlanet = null;
                        foreach ( Planet planet in HoverPlanetPath ) {
                            if ( prevPlanet != null ) {
                                renderer.DrawLineAngled( prevPlanet.DisplayOnly_EffectiveGalaxyLocationCenter.X, prevPlanet.DisplayOnly_EffectiveGalaxyLocationCenter.Y,
                                    planet.DisplayOnly_EffectiveGalaxyLocationCenter.X, planet.DisplayOnly_EffectiveGalaxyLocationCenter.Y, 2f, ColorMath.HoverPlanetPath, ShaderType.AdditiveDouble );
                            }
                            prevPlanet = planet;
                        }
                    }
                } else if ( HoverPlanet != null ) {
                    // Without a hover path, the hovered planet's visible links are drawn when it
                    // is the current planet, when all path lines are shown, or in find ships mode.
                    if ( HoverPlanet == CurrentPlanet
                        || ActiveKeyBinds[ (int)KeyBind.ShowAllMyShipPathLines ]
                        || inputMode == InputMode.FindShips ) {
                        foreach ( Planet subPlanet in HoverPlanet.LinkedPlanets ) {
                            if ( HoverPlanet.HumansCanSeeLinkTo( subPlanet ) ) {
                                renderer.DrawLineAngled( HoverPlanet.DisplayOnly_EffectiveGalaxyLocationCenter.X, HoverPlanet.DisplayOnly_EffectiveGalaxyLocationCenter.Y,
                                    subPlanet.DisplayOnly_EffectiveGalaxyLocationCenter.X, subPlanet.DisplayOnly_EffectiveGalaxyLocationCenter.Y, 2f, ColorMath.HoverPlanetAdjacent, ShaderType.AdditiveDouble );
                            }
                        }
                    }
                }
                #endregion
                #region Selected path planet
                if ( ActiveKeyBinds[ (int)KeyBind.ShowAllMyShipPathLines ] && selectedObjs.Count > 0 ) {
                    if ( lastPlanetPaths == null )
                        lastPlanetPaths = new Dictionary<Planet, List<Planet>>();
                    // The cache is also reset by a selection change, where
                    // LastPlanetPathsGameSecond is set to zero, and it is rebuilt on every frame
                    // while the game is not running.
                    if ( LastPlanetPathsGameSecond < GameSecond || this.RunStatus != RunStatus.Running ) { //don't need to redo calcs if the gamesecond hasn't passed
                        LastPlanetPathsGameSecond = GameSecond;
                        lastPlanetPaths.Clear();
                        Planet startPlanet = null;
                        ForegroundObject fgObj = null;
                        for ( int i = 0; i < selectedObjs.Count; i++ ) {
                            fgObj = selectedObjs[ i ];
                            if ( fgObj.CurrentCommands == null || fgObj.CurrentCommands.Count == 0 )
                                continue;
                            startPlanet = fgObj.CurrentPlanet;
                            if ( startPlanet == null )
                                continue;
                            // Each unit's wormhole commands are chained from its current planet.
                            // Example: a unit on A ordered through B then to C adds B under A and
                            // C under B; a destination already listed under a start planet is not
                            // added twice.
                            foreach ( UnitCommand command in fgObj.CurrentCommands ) {
                                if ( command.Type != UnitCommandType.Wormhole || command.TargetPlanet == null )
                                    continue;
                                if ( !lastPlanetPaths.ContainsKey( startPlanet ) ) lastPlanetPaths[ startPlanet ] = new List<Planet>();
                                List<Planet> planetList = lastPlanetPaths[ startPlanet ];
                                if ( !planetList.Contains( command.TargetPlanet ) ) {
                                    planetList.Add( command.TargetPlanet );
                                }
                                startPlanet = command.TargetPlanet;
                            }
                        }
                    }
                    if ( lastPlanetPaths.Count > 0 ) {
                        foreach ( KeyValuePair<Planet, List<Planet>> kv in lastPlanetPaths ) {
                            if ( kv.Key != null ) {
                                bool allOKToRender = true;
                                // If any destination from a start planet is not visible to humans,
                                // no line from that start planet is drawn.
                                foreach ( Planet endPlanet in kv.Value ) {
                                    if ( endPlanet == null ) continue;
                                    if ( !kv.Key.HumansCanSeeLinkTo( endPlanet ) ) {
                                        allOKToRender = false;
                                        break;
                                    }
                                }
                                if ( allOKToRender ) {
                                    foreach ( Planet endPlanet in kv.Value ) {
                                        if ( endPlanet == null ) continue;
                                        renderer.DrawLineAngled( kv.Key.DisplayOnly_EffectiveGalaxyLocationCenter.X, kv.Key.DisplayOnly_EffectiveGalaxyLocationCenter.Y,
                                            endPlanet.DisplayOnly_EffectiveGalaxyLocationCenter.X, endPlanet.DisplayOnly_EffectiveGalaxyLocationCenter.Y, 2f, ColorMath.HoverPlanetSelectedPath, ShaderType.AdditiveDouble );
                                    }
                                }
                            }
                        }
                    }
                }
                #endregion
                #endregion
                #region other planets
                foreach ( Planet planet in planets ) {
                    if ( planet.IsObstacle ) continue;
                    planet.RenderGalaxyView( renderer, false );
                }
                #endregion
                #region overlaid planet names
                // The pause tint is switched off before the names so they stay readable.
                renderer.UseDiffuseOffset = false;
                // Names show when the key bind and the AlwaysShowPlanetNames setting differ, or
                // when the popup list box exists and is empty; otherwise only the hovered planet's
                // name is skipped as well.
                bool toggledNameRender = ActiveKeyBinds[ (int)KeyBind.ShowAllPlanetNames ];
                if ( this.GameSettings.AlwaysShowPlanetNames )
                    toggledNameRender = !toggledNameRender;
                if ( (PopupListbox != null && PopupListbox.Items.Count == 0) || toggledNameRender ) {
                    Planet newHoverPlanet = null;
                    ApplyNoZoomTransform();
                    {
                        foreach ( Planet planet in planets ) {
                            if ( !planet.ShowGalaxyTextAbove && !toggledNameRender ) continue;
                            if ( planet.IsObstacle ) continue;
                            if ( !planet.KnownToHumans() ) continue;
                            string planetName = planet.Name;
                            // For the hovered planet the name gets a hop count when the hover path
                            // is fully visible. Example: a three-planet path adds " (2 hops)" with
                            // the localised word.
                            if ( planet.ShowGalaxyTextAbove ) {
                                newHoverPlanet = planet;
                                if ( HoverPlanetPath.Count > 0 ) {
                                    bool allOKToRender = true;
                                    Planet prevPlanet = null;
                                    foreach ( Planet subPlanet in HoverPlanetPath ) {
                                        if ( prevPlanet != null && !prevPlanet.HumansCanSeeLinkTo( subPlanet ) ) {
                                            allOKToRender = false;
                                            break;
                                        }
                                        prevPlanet = subPlanet;
                                    }
                                    if ( allOKToRender && HoverPlanetPath.Count > 1 )
                                        planetName += " (" + ( HoverPlanetPath.Count - 1 ) + " " + Language.Hops + ")";
                                }
                            }
                            UnityEngine.Color drawColor = ColorMath.White;
                            // The colour applies only when the local player has a known controller
                            // for the planet. The local team gives green; otherwise enemy wave
                            // warp gates on a planet without warp jammers give red, and any other
                            // controlled planet gives salmon.
                            if ( planet.LastKnownControllingPlayers[ this.LocalPlayerNumber ] >= 0 ) {
                                if ( Player.AreSameTeam( planet.ControllingPlayer, this.LocalPlayerNumber ) ) {
                                    drawColor = ColorMath.LightGreen;
                                } else {
                                    bool hasWormholesFromEnemy = false;
                                    if ( planet.FgWarpJammers.Count == 0 ) {
                                        ForegroundObject gate = null;
                                        for ( int j = 0; j < planet.FgWarpGatesWave.Count; j++ ) {
                                            gate = planet.FgWarpGatesWave[ j ];
                                            if ( Player.AreSameTeam( gate.PlayerNumber, this.LocalPlayerNumber ) )
                                                continue;
                                            hasWormholesFromEnemy = true;
                                            break;
                                        }
                                    }
                                    if ( hasWormholesFromEnemy ) {
                                        drawColor = ColorMath.LightRed;
                                    } else if ( planet.ControllingPlayer >= 0 ) {
                                        drawColor = ColorMath.LightSalmon;
                                    }
                                }
                            }
                            // The start offset comes from the text width and MAX_ONSCREEN_ALERTS,
                            // then is clamped. Past the right edge the text is shifted to end at
                            // the screen width; if it would start left of x 40 it starts there.
                            // Example: width 1920, centre x 1850 and text width 120 give an offset
                            // of 50, so the text starts at 1800.
                            int size = renderer.MeasureGUIText( planetName, FontType.SmallInfo ).Width;
                            int offset = ( size - MAX_ONSCREEN_ALERTS ) / 2;
                            if ( planet.DisplayOnly_EffectiveGalaxyLocationCenter.X + size > this.ViewportBaseWidth )
                                offset = size - ( this.ViewportBaseWidth - planet.DisplayOnly_EffectiveGalaxyLocationCenter.X );
                            if ( planet.DisplayOnly_EffectiveGalaxyLocationCenter.X - offset < 40 )
                                offset = planet.DisplayOnly_EffectiveGalaxyLocationCenter.X - 40;
                            renderer.DrawDelayedGUITextAutosized( planetName, planet.DisplayOnly_EffectiveGalaxyLocationCenter.X - offset, planet.DisplayOnly_EffectiveGalaxyLocationCenter.Y - 30, 10000, AnchorLocation.Down, drawColor, FontType.SmallInfo, DrawIn.ScreenUnits, 6 );
                        }
                    }
                    // HoverPlanet becomes the last planet flagged with ShowGalaxyTextAbove, or
                    // null when none is flagged; it is only updated while names are being drawn.
                    HoverPlanet = newHoverPlanet;
                }
                #endregion
            }
            if ( ShowGalaxyView )
                ApplyNoZoomTransform();
            renderer.UseDiffuseOffset = false;
            #endregion

            #region UI
            // The building object is the first selected unit with an owner that is in normal
            // status or is a minor faction merchant. relatedPlayer is its owner, except for
            // merchants or an empty selection, which use the local player.
            this.buildingObject = null;
            {
                //see who we should be buying things for
                ForegroundObject fgObj = null;
                for ( int i = 0; i < selectedObjs.Count; i++ ) {
                    fgObj = selectedObjs[ i ];
                    if ( fgObj.PlayerNumber >= 0 ) { //check this first
                        if ( fgObj.ActionStatus == ActionStatus.Normal || fgObj.UnitData.IsMinorFactionMerchant ) {
                            this.buildingObject = fgObj;
                            break;
                        }
                    }
                }
            }
            if ( this.buildingObject != null && !this.buildingObject.UnitData.IsMinorFactionMerchant ) {
                relatedPlayer = this.buildingObject.PlayerNumber;
            } else {
                relatedPlayer = LocalPlayerNumber;
            }

            // The group icon flags are cleared and set again from the selection, split between the
            // local player's units and everyone else's, using each unit's GroupIdentifierField as
            // the index.
            for ( int i = 0; i < selectedObjIconsMy.Length; i++ ) {
                selectedObjIconsMy[ i ] = false;
            }
            for ( int i = 0; i < selectedObjIconsAllies.Length; i++ ) {
                selectedObjIconsAllies[ i ] = false;
            }
            ForegroundObject so = null;
            for ( int i = 0; i < selectedObjs.Count; i++ ) {
                so = selectedObjs[ i ];
                if ( so.PlayerNumber == LocalPlayerNumber ) {
                    selectedObjIconsMy[ so.GroupIdentifierField ] = true;
                } else {
                    selectedObjIconsAllies[ so.GroupIdentifierField ] = true;
                }
            }
            selectedObjControlGroups.Clear();
            so = null;
            for ( int i = 0; i < selectedObjs.Count; i++ ) {
                so = selectedObjs[ i ];
                // A control group is marked for each of the ten slots that any selected unit
                // belongs to.
                for ( int j = 0; j < 10; j++ ) {
                    if ( so.ControlGroup != null && so.ControlGroup[ j ] ) {
                        selectedObjControlGroups[ j ] = true;
                    }
                }
            }

            renderer.UseDiffuseOffset = false;
            ApplyNoZoomTransform();

            // The HUD messages stack down from the default offset of 60, or 10 below the messages
            // window when it is shown. yOffset grows by each drawn message's measured height so
            // the next one sits below it.
            if ( this.RunStatus != RunStatus.GameStart ) {
                #region In-game messages and details window
                int defaultLastMessageOffset = 60;
                if ( MessagesWindow.Instance.ShouldBeDrawnNextGUIFrame ) {
                    defaultLastMessageOffset = Mathf.RoundToInt( MessagesWindow.Instance.Bounds.yMax ) + 10;
                }
                // The waiting flag is cleared on every frame and set only while the waiting
                // message is actually drawn.
                InGameStatsWindow.Instance.WaitingForPlayersMessageIsShowing = false;
                if ( IsHUDEnabled && !IsExportingUnitRelativeChart ) {
                    int yOffset = 0;

                    // The trial message appears once the game second reaches 3 * 60 * 60 = 10800
                    // outside a tutorial. Each message picks between two colours depending on
                    // whether energyImage is currently the first of energyImages.
                    if ( this.IsTrialModeEffective && this.GameSecond >= 3 * 60 * 60 && this.CurrentTutorial == null ) {
                        renderer.DrawDelayedGUITextAutosized( Language.TrialExpired, ViewportBaseWidth / 2, defaultLastMessageOffset + LastMessageYOffset + yOffset, 10000, AnchorLocation.Down, energyImage == energyImages[ 0 ] ? ColorMath.Red : ColorMath.White, FontType.Normal, DrawIn.ScreenUnits, 6 );
                        yOffset += renderer.MeasureGUIText( Language.TrialExpired, FontType.Normal ).Height;
                    } else if ( IsGameOver ) {
                        if ( players[ LocalPlayerNumber ].HasWon ) {
                            renderer.DrawDelayedGUITextAutosized( Language.Win, ViewportBaseWidth / 2, 70 + LastMessageYOffset + yOffset, 10000, AnchorLocation.Down, energyImage == energyImages[ 0 ] ? ColorMath.Green : ColorMath.LightGreen, FontType.WinLossGiant, DrawIn.ScreenUnits, -1 );
                            yOffset += renderer.MeasureGUIText( Language.Win, FontType.WinLossGiant ).Height;
                        } else {
                            renderer.DrawDelayedGUITextAutosized( Language.Lost, ViewportBaseWidth / 2, 70 + LastMessageYOffset + yOffset, 10000, AnchorLocation.Down, energyImage == energyImages[ 0 ] ? ColorMath.Red : ColorMath.LightRed, FontType.WinLossGiant, DrawIn.ScreenUnits, -1 );
                            yOffset += renderer.MeasureGUIText( Language.Lost, FontType.WinLossGiant ).Height;
                        }
                    } else if ( DisconnectedFromServer ) {
                        renderer.DrawDelayedGUITextAutosized( Language.ConnectionLost, ViewportBaseWidth / 2, defaultLastMessageOffset + LastMessageYOffset + yOffset, 10000, AnchorLocation.Down, energyImage == energyImages[ 0 ] ? ColorMath.Red : ColorMath.White, FontType.Normal, DrawIn.ScreenUnits, 6 );
                        yOffset += renderer.MeasureGUIText( Language.ConnectionLost, FontType.Normal ).Height;
                    }

                    if ( this.IsPausing ) {
                        renderer.DrawDelayedGUITextAutosized( Language.Pausing, ViewportBaseWidth / 2, defaultLastMessageOffset + LastMessageYOffset + yOffset, 10000, AnchorLocation.Down, energyImage == energyImages[ 0 ] ? ColorMath.Red : ColorMath.White, FontType.Normal, DrawIn.ScreenUnits, 6 );
                        yOffset += renderer.MeasureGUIText( Language.Pausing, FontType.Normal ).Height;
                    } else if ( RunStatus == RunStatus.Paused ) {
                        renderer.DrawDelayedGUITextAutosized( Language.Paused, ViewportBaseWidth / 2, defaultLastMessageOffset + LastMessageYOffset + yOffset, 10000, AnchorLocation.Down, energyImage == energyImages[ 0 ] ? ColorMath.Red : ColorMath.White, FontType.Normal, DrawIn.ScreenUnits, 6 );
                        yOffset += renderer.MeasureGUIText( Language.Paused, FontType.Normal ).Height;
                    } else if ( WaitingOnNextTurn ) {
                        // The waiting message appears only after 3 seconds of real time since
                        // LastTurnEnd, so short waits between turns show nothing.
                        if ( System.DateTime.Now.Subtract( LastTurnEnd ).TotalSeconds >= 3.0 ) {
                            InGameStatsWindow.Instance.WaitingForPlayersMessageIsShowing = true;
                            renderer.DrawDelayedGUITextAutosized( Language.Waiting, ViewportBaseWidth / 2, defaultLastMessageOffset + LastMessageYOffset + yOffset, 10000, AnchorLocation.Down, energyImage == energyImages[ 0 ] ? ColorMath.Red : ColorMath.White, FontType.Normal, DrawIn.ScreenUnits, 6 );
                            yOffset += renderer.MeasureGUIText( Language.Waiting, FontType.Normal ).Height;
                        }
                    }

                    if ( this.CurrentTutorial != null && CurrentTutorial.IsComplete ) {
                        renderer.DrawDelayedGUITextAutosized( Language.TutorialEnd, ViewportBaseWidth / 2, defaultLastMessageOffset + LastMessageYOffset + yOffset, 10000, AnchorLocation.Down, energyImage == energyImages[ 0 ] ? ColorMath.Cyan : ColorMath.White, FontType.Normal, DrawIn.ScreenUnits, 6 );
                        yOffset += renderer.MeasureGUIText( Language.TutorialEnd, FontType.Normal ).Height;
                    }
                    if ( MapButtonContextMenuItemSet.Instance.ForcingMinimapOpen ) {
                        renderer.DrawDelayedGUITextAutosized( Language.ShowingMinimap, ViewportBaseWidth / 2, this.ActualHeight - 120, 10000, AnchorLocation.Down, energyImage == energyImages[ 0 ] ? ColorMath.Red : ColorMath.White, FontType.Normal, DrawIn.ScreenUnits, 6 );
                    }
                }
                #endregion
                #region GameSmallButtons init
                if ( !ShowGalaxyView ) {
                    // The small buttons are created only once, when SmallButtons is still empty.
                    if ( SmallButtons.Count == 0 ) {
                        new GameSmallButton( 0, 0, GameSmallButtonType.Zoom0, renderer, GameSmallButtonSize.Half );
                        new GameSmallButton( 0, 0, GameSmallButtonType.Zoom1, renderer, GameSmallButtonSize.Half );
                        new GameSmallButton( 0, 0, GameSmallButtonType.Zoom2, renderer, GameSmallButtonSize.Half );
                        new GameSmallButton( 0, 0, GameSmallButtonType.Zoom3, renderer, GameSmallButtonSize.Half );
                        SmallButtons.Add( new GameSmallButton( 0, 0, GameSmallButtonType.DisplayMinimap, renderer, GameSmallButtonSize.Half ) );
                        SmallButtons.Add( new GameSmallButton( 0, 0, GameSmallButtonType.Map, renderer, GameSmallButtonSize.Normal ) );
                        SmallButtons.Add( new GameSmallButton( 0, 0, GameSmallButtonType.Flare, renderer, GameSmallButtonSize.Half ) );
                        SmallButtons.Add( new GameSmallButton( 0, 0, GameSmallButtonType.MinimapPlus, renderer, GameSmallButtonSize.Normal ) );
                        SmallButtons.Add( new GameSmallButton( 0, 0, GameSmallButtonType.MinimapMinus, renderer, GameSmallButtonSize.Normal ) );
                    }
                }
                #endregion
                #region display network increased
                if ( !ShowGalaxyView && IsHUDEnabled && planetarySummary != null && AddedNetworkCycles > 0 ) {
                    renderer.DrawDelayedGUIText( "Network +" + AddedNetworkCycles, (int)PlanetarySummaryWindow.Instance.Bounds.x - 80, (int)PlanetarySummaryWindow.Instance.Bounds.y + 42, ColorMath.White, FontType.SmallInfo, DrawIn.ScreenUnits );
                }
                #endregion
                if ( IsHUDEnabled ) {
                    PopupListbox.Render( renderer );
                }
                // A selection change resets the planet path cache and disables the action buttons;
                // the buy button section below enables the ones that apply in this same frame.
                if ( this.SelectedChanged ) {
                    this.LastPlanetPathsGameSecond = 0;
                    this.BuyTechButton.IsEnabled = false;
                    this.GiveButton.IsEnabled = false;
                    this.ProductionPlayPauseButton.IsEnabled = false;
                    this.UnloadButton.IsEnabled = false;
                    this.SelectedChanged = false;
                }
                // When a ship's pause state changes, an open popup list box is closed and reopened
                // through the delegate or button that spawned it, so its contents are rebuilt.
                if ( this.ShipPauseChanged ) {
                    if ( Instance.PopupListbox.IsVisible ) {
                        if ( Instance.PopupListbox.ButtonThatSpawnedThisListbox != null || Instance.PopupListbox.DelegateThatSpawnedThisListbox != null ) {
                            Instance.PopupListbox.IsVisible = false;
                            Instance.PopupListbox.Title = string.Empty;
                            Instance.PopupListbox.ClearItems();
                            if ( Instance.PopupListbox.DelegateThatSpawnedThisListbox != null ) Instance.PopupListbox.DelegateThatSpawnedThisListbox();
                            else Instance.PopupListbox.ButtonThatSpawnedThisListbox.DoTypeClicked( true, true );
                        }
                    }
                    this.ShipPauseChanged = false;
                }
                #region buy buttons
                if ( !ShowGalaxyView ) {
                    // CanBuy needs every selected unit to share the first unit's type, and that
                    // first unit must have buy categories and either be finished or have a build
                    // queue. CanTech needs every unit to have tech types and none still
                    // self-building. CanUnload needs every unit to have transport capacity.
                    // Example: two finished factories of one type with buy categories allow
                    // buying.
                    bool allSame = false, allBuilding = false, allBuy = false, allPauseBuild = false;
                    if ( selectedObjs.Count > 0 ) {
                        ForegroundObjectType firstType = selectedObjs[ 0 ].Type;
                        if ( selectedObjs[ 0 ].UnitData.BuyCategories.Length > 0 ) { //if we are looking at a building that can buy things if we selected all of its type
                            if ( !selectedObjs[ 0 ].IsSelfBuilding || selectedObjs[ 0 ].UnitData.HasBuildQueue ) {
                                allSame = true;
                            }
                        }
                        bool techable = true;
                        bool selfBuilder = true;
                        allBuy = true;
                        ForegroundObject fg;
                        for ( int i = 0; i < selectedObjs.Count; i++ ) {
                            fg = selectedObjs[ i ];
                            if ( fg.UnitData.AvailableTechTypes.Length == 0 || fg.IsSelfBuilding ) {
                                techable = false;
                            }
                            if ( !fg.UnitData.CanPauseProduction && !fg.IsSelfBuilding )
                                selfBuilder = false;
                            if ( fg.UnitData.TransportCapacity <= 0 )
                                allBuy = false;
                            if ( allSame ) {
                                if ( fg.Type != firstType || ( selectedObjs[ 0 ].IsSelfBuilding && !selectedObjs[ 0 ].UnitData.HasBuildQueue ) ) {
                                    allSame = false;
                                }
                            }
                        }
                        allBuilding = techable;
                        allPauseBuild = selfBuilder;
                    }
                    this.CanBuy = allSame;
                    this.CanTech = allBuilding;
                    this.CanUnload = allBuy;
                    this.CanGive = selectedObjs.Count > 0;

                    // Tech takes priority: when the selection can research, the shared button
                    // becomes the tech button, otherwise it is the buy button enabled by CanBuy.
                    if ( CanTech ) {
                        BuyTechButton.Type = GameButtonType.Tech;
                        BuyTechButton.IsEnabled = true;
                    } else {
                        BuyTechButton.Type = GameButtonType.Buy;
                        BuyTechButton.IsEnabled = CanBuy;
                    }
                    if ( allPauseBuild ) {
                        // The pause button is enabled for the first selected unit when every unit
                        // can pause or is self-building, and either buying is not possible or the
                        // first unit has at least as many buy categories as ButtonRows[1] has
                        // buttons.
                        if ( !CanBuy || selectedObjs[ 0 ].UnitData.BuyCategories.Length >= Instance.ButtonRows[ 1 ].Length ) {
                            ForegroundObject selectedFG = selectedObjs[ 0 ];
                            if ( selectedFG.UnitData.CanPauseProduction || selectedFG.IsSelfBuilding ) {
                                ProductionPlayPauseButton.Tag = selectedFG;
                                ProductionPlayPauseButton.SecondaryTag = null;
                                ProductionPlayPauseButton.IsEnabled = true;
                            }
                        }
                    }
                    GiveButton.IsEnabled = CanGive;
                    UnloadButton.IsEnabled = CanUnload;

                    // Disabled buttons get type None instead of keeping their normal type.
                    GiveButton.Type = GiveButton.IsEnabled ? GameButtonType.Give : GameButtonType.None;
                    ProductionPlayPauseButton.Type = ProductionPlayPauseButton.IsEnabled ? GameButtonType.ProductionPlayPause : GameButtonType.None;
                    UnloadButton.Type = UnloadButton.IsEnabled ? GameButtonType.Unload : GameButtonType.None;
                    #region Ship placement label
                    if ( IsHUDEnabled ) {
                        bool removeInstead = false;
                        if ( this.InputMode == InputMode.ShipPlacement && !removeInstead ) {
                            bool renderedSP = false;
                            // Searches button rows from index 2 for the buy button matching a
                            // single-unit template, draws the placement label beside it, and stops
                            // at the first match.
                            for ( int j = 2; j < ButtonRows.Count; j++ ) {
                                GameButton[] row = ButtonRows[ j ];
                                for ( int i = 0; i < row.Length; i++ ) {
                                    GameButton button = row[ i ];
                                    if ( button.Type == GameButtonType.BuyType && button.Tag != null && button.Tag is ForegroundUnitType ) {
                                        if ( Instance.ShipPlacementConstructionTemplate != null && Instance.ShipPlacementConstructionTemplate.UnitPlacements.Count == 1 && Instance.ShipPlacementConstructionTemplate.UnitPlacements[ 0 ].RightItem == ( (ForegroundUnitType)( button.Tag ) ).Type ) {
                                            renderedSP = true;
                                            int xForText = button.DrawBuyTypeText( (ForegroundUnitType)button.Tag, renderer, selectedObjs, false, true, -1 );
                                            renderer.DrawDelayedGUIText( Language.ShipPlacement, LAYER_HIDDEN, xForText - 18, Circle.UseAltColorForBuilding ? ColorMath.LightGreen : ColorMath.White, FontType.MediumInfo, DrawIn.ScreenUnits );
                                        }
                                    }
                                    if ( renderedSP ) break;
                                }
                                if ( renderedSP ) break;
                            }
                        }
                    }
                    #endregion
                }
                #endregion
                if ( miniMap == null )
                    miniMap = new MiniMap();
                if ( planetarySummary == null ) {
                    planetarySummary = new PlanetarySummary();
                }
                if ( missionSummary == null ) {
                    missionSummary = new MissionSummary();
                }
                //don't update this very often
                if ( LastCurrentPlanetShipTypesGameSecond < GameSecond || ( this.RunStatus == RunStatus.Paused && LastPausedPlanetarySummaryUpdateRealMillisecond + 1000 < Environment.TickCount ) ) {
                    LastCurrentPlanetShipTypesGameSecond = GameSecond;
                    planetarySummary.Recalculate();
                    missionSummary.Recalculate( renderer );
                    if ( this.RunStatus == RunStatus.Paused )
                        LastPausedPlanetarySummaryUpdateRealMillisecond = Environment.TickCount;
                }
            }

            if ( IsHUDEnabled ) {
                if ( this.ShowGalaxyView ) {
                    if ( this.inputMode == InputMode.FindShips ) {
                        renderer.DrawDelayedGUIText( Language.FindInstructions, 54, BaseInfoY - LAYER_NORMAL, Circle.UseAltColorForBuilding ? ColorMath.LightGreen : ColorMath.LightRed, FontType.TinyBold, DrawIn.ScreenUnits );
                    } else {
                        // An index of -1 means no alternate galaxy layout is in use; the label
                        // says "yours" for the local player and otherwise shows the one-based
                        // player number.
                        if ( Instance.IndexOfAlternateGalaxyLayoutViewInUseByLocalPlayer != -1 ) {
                            renderer.DrawDelayedGUIText( (Instance.IndexOfAlternateGalaxyLayoutViewInUseByLocalPlayer == Instance.LocalPlayerNumber ? Language.AlternateGalaxyLayout_Your + " " : Language.StatPlayer + " " + ( Instance.IndexOfAlternateGalaxyLayoutViewInUseByLocalPlayer + 1 ) + " ") + Language.AlternateGalaxyLayout, ViewportBaseWidth - 300, BaseInfoY - MAX_INPROGRESS_WWW, Circle.UseAltColorForBuilding ? ColorMath.LightGreen : ColorMath.LightRed, FontType.TinyBold, DrawIn.ScreenUnits );
                        }
                        string fow = string.Empty;
                        switch ( Options.FowType ) {
                            case FogOfWarType.None: fow = Language.Fow_None; break;
                            case FogOfWarType.Full: fow = Language.Fow_Full; break;
                            case FogOfWarType.PlanetOwnershipAlwaysVisible: fow = Language.Fow_PO; break;
                            case FogOfWarType.Extra: fow = Language.Fow_Extra; break;
                        }
                        renderer.DrawDelayedGUIText( fow, 54, BaseInfoY - MAX_INPROGRESS_WWW, ColorMath.White, FontType.TinyBold, DrawIn.ScreenUnits );
                    }
                    if ( inputMode == InputMode.PlanetPriority ) {
                        int priorityLevel = PlanetPriorityLevel;
                        // The priority text is drawn only for a non-negative level, which also
                        // indexes the colour array.
                        if ( priorityLevel >= 0 )
                            renderer.DrawDelayedGUIText( Language.Current.GetValue( "CursorPriority" ) + priorityLevel.ToString(), ZenmevelMouseInput.NonGUIInstance.ScreenPoint.X - MAX_INPROGRESS_WWW, ZenmevelMouseInput.NonGUIInstance.ScreenPoint.Y - MAX_INPROGRESS_WWW, Planet.PlanetPriorityColorsInner[ priorityLevel ], FontType.TinyBold, DrawIn.ScreenUnits );
                    } else if ( inputMode == InputMode.PlanetNotes ) {
                        renderer.DrawDelayedGUIText( Language.Header_notes, ZenmevelMouseInput.NonGUIInstance.ScreenPoint.X - MAX_INPROGRESS_WWW, ZenmevelMouseInput.NonGUIInstance.ScreenPoint.Y - MAX_INPROGRESS_WWW, ColorMath.White, FontType.TinyBold, DrawIn.ScreenUnits );
                    }
                }
                if ( this.inputMode == InputMode.Flare ) {
                    // The tiny flare image is shifted 16 left and up from the cursor.
                    renderer.DrawImage( Flare.flareImageTiny, ZenmevelMouseInput.NonGUIInstance.ScreenPoint.X - 16, ZenmevelMouseInput.NonGUIInstance.ScreenPoint.Y - 16, ShaderType.Normal, Circle.RotationDegreesFloatNonSim, DrawFrom.UpperLeftScreen );
                }
            }
            #region Selection box render if we are dragging
            // The selection box is drawn in game units, and the counts are shown next to the
            // cursor, 10 above it. Each group shows the armed count with the unarmed rest in
            // brackets. Example: 2 armed and 1 unarmed show as "2 (1)" after the localised prefix.
            if ( IsHUDEnabled && SelectionRectangle.Width > 0 && !ShowGalaxyView ) {
                ApplyNoZoomTransform();
                UnityEngine.Color boxColor = ColorMath.SelectionBox;
                renderer.DrawLineHorizontal( SelectionRectangle.X, SelectionRectangle.Right, SelectionRectangle.Y, 1f, boxColor, DrawIn.GameUnits );
                renderer.DrawLineHorizontal( SelectionRectangle.X, SelectionRectangle.Right, SelectionRectangle.Bottom, 1f, boxColor, DrawIn.GameUnits );
                renderer.DrawLineVertical( SelectionRectangle.X, SelectionRectangle.Y, SelectionRectangle.Bottom, 1f, boxColor, DrawIn.GameUnits );
                renderer.DrawLineVertical( SelectionRectangle.Right, SelectionRectangle.Y, SelectionRectangle.Bottom, 1f, boxColor, DrawIn.GameUnits );

                ZenmevelPoint displayPoint = ZenmevelMouseInput.NonGUIInstance.ScreenPoint;
                displayPoint.Y -= 10;
                string myDisplay = string.Empty;
                string alliedDisplay = string.Empty;
                string enemyDisplay = string.Empty;
                int mySize = 0;
                int alliedSize = 0;
                int enemySize = 0;
                if ( SelectionRectangleAllMy > 0 ) {
                    int other = SelectionRectangleAllMy - SelectionRectangleMilitaryMy;
                    myDisplay += Language.Selection_My + SelectionRectangleMilitaryMy.ToString( "#,##0" ) + ( other > 0 ? " (" + other.ToString( "#,##0" ) + ")" : string.Empty );
                    mySize = renderer.MeasureGUIText( myDisplay, FontType.TinyBold ).Width;
                }
                if ( SelectionRectangleAllAllied > 0 ) {
                    if ( myDisplay.Length > 0 )
                        alliedDisplay += "    ";
                    int other = SelectionRectangleAllAllied - SelectionRectangleMilitaryAllied;
                    alliedDisplay += Language.Selection_Allied + SelectionRectangleMilitaryAllied.ToString( "#,##0" ) + ( other > 0 ? " (" + other.ToString( "#,##0" ) + ")" : string.Empty );
                    alliedSize = renderer.MeasureGUIText( alliedDisplay, FontType.TinyBold ).Width;
                }
                if ( SelectionRectangleAllEnemy > 0 ) {
                    // Enemy counts are visible when fog of war is off. Otherwise they need the
                    // planet to be controlled by the local team or an allied scout present, and
                    // then at least one non-blind allied unit; failing that, "???" replaces the
                    // numbers.
                    bool enemyVisible = Instance.Options.FowType == FogOfWarType.None;
                    if ( !enemyVisible && CurrentPlanet != null ) {
                        enemyVisible = Player.AreSameTeam( CurrentPlanet.ControllingPlayer, this.LocalPlayerNumber );
                        var planetPlayerData = CurrentPlanet.Units[ this.LocalPlayerNumber ];
                        if ( !enemyVisible && planetPlayerData.HumanAlliedScouts.Count > 0 )
                            enemyVisible = true;
                        if ( enemyVisible && Instance.Options.FowType != FogOfWarType.None ) {
                            enemyVisible = planetPlayerData.HumanAlliedNonBlind.Count > 0;
                        }
                    }
                    if ( myDisplay.Length > 0 || alliedDisplay.Length > 0 )
                        enemyDisplay += "    ";
                    int other = SelectionRectangleAllEnemy - SelectionRectangleMilitaryEnemy;
                    enemyDisplay += Language.Selection_Enemy + ( enemyVisible ? SelectionRectangleMilitaryEnemy.ToString( "#,##0" ) + ( other > 0 ? " (" + other.ToString( "#,##0" ) + ")" : string.Empty ) : "???" );
                    enemySize = renderer.MeasureGUIText( enemyDisplay, FontType.TinyBold ).Width;
                }
                // When the cursor is closer to the rectangle's right edge than its left, the text
                // is moved left by its total width so it ends at the cursor instead of starting
                // there.
                if ( Math.Abs( ZenmevelMouseInput.NonGUIInstance.WorldPoint.X - SelectionRectangle.X ) > Math.Abs( ZenmevelMouseInput.NonGUIInstance.WorldPoint.X - SelectionRectangle.Right ) ) {
                    displayPoint.X -= mySize + alliedSize + enemySize;
                }
                if ( myDisplay != string.Empty ) {
                    renderer.DrawDelayedGUIText( myDisplay, displayPoint.X, displayPoint.Y, ColorMath.YouBlue, FontType.TinyBold, DrawIn.ScreenUnits );
                    displayPoint.X += mySize;
                }
                if ( alliedDisplay != string.Empty ) {
                    renderer.DrawDelayedGUIText( alliedDisplay, displayPoint.X, displayPoint.Y, ColorMath.AlliesYellow, FontType.TinyBold, DrawIn.ScreenUnits );
                    displayPoint.X += alliedSize;
                }
                if ( enemyDisplay != string.Empty ) {
                    renderer.DrawDelayedGUIText( enemyDisplay, displayPoint.X, displayPoint.Y, ColorMath.EnemyRed, FontType.TinyBold, DrawIn.ScreenUnits );
                    displayPoint.X += enemySize;
                }
            }
            #endregion
            #region whiteout
            // The whiteout is drawn as a vertical band centred on the screen's horizontal middle,
            // with all four colour channels set to WhiteoutAmount, which drops by one per frame
            // drawn. Example: a value of 255 fades out over 255 frames.
            if ( !ShowGalaxyView && CurrentPlanet != null && CurrentPlanet.WhiteoutAmount > 0 ) {
                ApplyNoZoomTransform();
                renderer.DrawLineVertical( ViewportBaseWidth / 2, 0, ViewportBaseWidth, ViewportBaseWidth, ColorMath.FromARGB( CurrentPlanet.WhiteoutAmount, CurrentPlanet.WhiteoutAmount, CurrentPlanet.WhiteoutAmount, CurrentPlanet.WhiteoutAmount ), DrawIn.ScreenUnits );
                CurrentPlanet.WhiteoutAmount--;
            } 
            if ( this.RunStatus != RunStatus.GameStart && resourceDisplay != null )
                resourceDisplay.RenderMouseOver( renderer );
            
            #endregion
            #endregion
        } finally {
            // Cleared in finally so a drawing exception does not leave later frames blocked by the
            // re-entry check.
            IsRendering = false;
        }
    }
}
