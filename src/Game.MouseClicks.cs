/*
 * Turns keyboard and mouse input into game actions. Key state is kept in ActiveKeyBinds and read
 * everywhere as modifiers, and InputMode selects what a click means: normal selection and orders,
 * planet priority, notes, flares, ship finding or ship placement. MouseDown does most of the work
 * in galaxy view and starts the selection rectangle in planet view. MouseUp finishes selection or
 * placement, or handles start-position picking while the lobby options window shows. The two share
 * SkipNextMouseUp, which lets a press consume its own release, and IsMouseDownGalaxyView, which
 * drops a release if the view changed after the press. Orders leave as GameCommand objects through
 * RequestGameCommand, and FilterNewSelection trims units that a click has just selected.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public partial class Game {
   //Sets the flag to draw context menu to false so that it closes when nothing is being hovered
   public void CheckForContextMenuAutoClose() {
      // Holding the SuppressContextMenuAutoClose bind keeps the menu open. MouseDown calls this
      // when a press lands outside the menu and the menu does not take the press itself.
      if ( this.ActiveKeyBinds[(int)KeyBind.SuppressContextMenuAutoClose] == false )
         ContextMenuWindow.Instance.ShouldBeDrawnNextGUIFrame = false;
   }

   /// <summary>
   /// Builds one comma-separated string of object numbers. Each selected object is followed by one
   /// entry per module slot, with -1 for an empty slot. For example, object 12 with modules [null,
   /// 40] followed by object 7 gives "12,-1,40,7".
   /// </summary>
   public void IssueOrderToSelection_Stop() {
      GameCommand command;
      StringBuilder builder = new StringBuilder();
      foreach ( ForegroundObject obj in this.selectedObjs ) {
         // The builder is empty only before the first object, so the comma goes between objects
         // and never in front of the first one.
         if ( builder.Length > 0 )
            builder.Append( "," );
         builder.Append( obj.FGObjectNumber );
         if ( obj.Modules != null ) {
            foreach ( ForegroundObject module in obj.Modules ) {
               builder.Append( "," ).Append( module == null ? -1 : module.FGObjectNumber );
            }
         }
      }
      // An empty builder means nothing is selected, and no command is sent.
      if ( builder.Length > 0 ) {
         command = GameCommand.Create( GameCommandType.StopUnit, false );
         command.Fill( new object[] { builder.ToString() } );
         RequestGameCommand( command );
      }
   }

   /// <summary>
   /// Sends only the selected units whose UnitData marks them as scouts. Other units are skipped
   /// without any feedback. The isFirst flag puts commas between the numbers that are kept.
   /// </summary>
   public void IssueOrderToSelection_SetAutoExplore() {
      StringBuilder builder = new StringBuilder();
      bool isFirst = true;
      foreach ( ForegroundObject obj in Game.Instance.selectedObjs ) {
         if ( !obj.UnitData.IsScout )
            continue;
         if ( isFirst )
            isFirst = false;
         else
            builder.Append( "," );
         builder.Append( obj.FGObjectNumber );
      }
      // If no scout is selected, the builder stays empty and no command is requested.
      if ( builder.Length > 0 ) {
         GameCommand command = GameCommand.Create( GameCommandType.SetAutoExplore, false );
         command.Fill( new object[] { builder } );
         Game.Instance.RequestGameCommand( command );
      }
   }
   /// <summary>
   /// Keeps only selected units that produce knowledge and can also move, since both values must be
   /// above zero. The list is built and sent the same way as in
   /// IssueOrderToSelection_SetAutoExplore.
   /// </summary>
   public void IssueOrderToSelection_SetAutoGatherKnowledge() {
      StringBuilder builder = new StringBuilder();
      bool isFirst = true;
      foreach ( ForegroundObject obj in Game.Instance.selectedObjs ) {
         //More than 0
         if ( obj.UnitData.BaseKnowledgeProduction <= 0 )
            continue;

         //MoveSpeed also has to be higher than 0
         if ( obj.UnitData.MoveSpeed <= 0 )
            continue;
         
         if ( isFirst )
            isFirst = false;
         else
            builder.Append( "," );
         builder.Append( obj.FGObjectNumber );
      }
      if ( builder.Length > 0 ) {
         GameCommand command = GameCommand.Create( GameCommandType.SetAutoExplore, false );
         command.Fill( new object[] { builder } );
         Game.Instance.RequestGameCommand( command );
      }
   }

   /// <summary>
   /// Entering galaxy view also hides the alerts window, but leaving it does not bring the window
   /// back. The context menu and the forced minimap are closed in both directions.
   /// </summary>
   public void SwitchBetweenPlanetAndGalaxyView() {
      this.ShowGalaxyView = !this.ShowGalaxyView;
      if ( this.ShowGalaxyView ) {
         AlertsWindow.Instance.ShouldBeDrawnNextGUIFrame = false;
      }
      ContextMenuWindow.Instance.ShouldBeDrawnNextGUIFrame = false;
      MapButtonContextMenuItemSet.Instance.ForcingMinimapOpen = false;
      // This goes through the InputMode setter, so a pending ship placement is cancelled and the
      // popup listbox is cleared.
      this.InputMode = InputMode.Normal;
   }

   /// <summary>
   /// Only the press is recorded here, by setting the bind's slot in ActiveKeyBinds.
   /// </summary>
   public void LogKeyDown(KeyBind Bind) {
      // Ctrl, Alt and Shift are recorded even while a menu is showing, so modifier state stays
      // correct once the menu closes. All other binds are ignored while a menu is up.
      switch ( Bind ) {
         case KeyBind.Ctrl:
         case KeyBind.Alt:
         case KeyBind.Shift:
            this.ActiveKeyBinds[(int)Bind] = true;
            break;
      }
      if ( Game.Instance.IsMenuShowing )
         return;
      this.ActiveKeyBinds[(int)Bind] = true;
   }

   /// <summary>
   /// The setter keeps one rule: ShipPlacement can only be entered with a usable placement
   /// template. It also handles cleanup when leaving that mode.
   /// </summary>
   public InputMode InputMode {
      get {
         return this.inputMode;
      }
      set {
         //If we ARE changing out of ShipPlacementMode, then clear out the construction template, so that we don't
         //accidentally go into it later with the wrong one even though we're expecting it to be the right one
         //We do need to take care here because there are actually multiple opportunities to let the game know that
         //the user has moved on, and we also don't want to get into an infinite loop. Therefore, we check if we
         //are actually leaving ShipPlacementMode
         if ( this.inputMode == InputMode.ShipPlacement &&
               this.inputMode != value ) {
            // Leaving placement empties the shared default template and makes it the active one
            // again.
            this.DefaultSinglePlacementConstructionTemplate.UnitPlacements[0].RightItem = ForegroundObjectType.None;
            this.ShipPlacementConstructionTemplate = this.DefaultSinglePlacementConstructionTemplate;
         }

         //Check to see if we need to not set it at all, because we would not be changing away from Normal into ShipPlacement
         if ( value == InputMode.ShipPlacement ) {
            if ( this.ShipPlacementConstructionTemplate == null || 
                 this.ShipPlacementConstructionTemplate.UnitPlacements.Count <= 0 ||
                 this.ShipPlacementConstructionTemplate.UnitPlacements[0].RightItem == ForegroundObjectType.None )
               return;
         }

         // Each accepted mode change clears any open popup listbox.
         if ( this.PopupListbox != null ) 
            this.PopupListbox.ClearItems();

         this.inputMode = value;
      }
   }

   /// <summary>
   /// Each held scroll bind moves the view one KeyScroll step. Zoom is checked next, then centering
   /// on the selection, and edge panning runs last.
   /// </summary>
   public void ScrollHandling() {
      if ( this.ActiveKeyBinds[(int)KeyBind.ScrollUp] ) this.KeyScroll( 0, -1 );
      if ( this.ActiveKeyBinds[(int)KeyBind.ScrollDown] ) this.KeyScroll( 0, 1 );
      if ( this.ActiveKeyBinds[(int)KeyBind.ScrollLeft] ) this.KeyScroll( -1, 0 );
      if ( this.ActiveKeyBinds[(int)KeyBind.ScrollRight] ) this.KeyScroll( 1, 0 );

      this.CheckZoom();

      if ( this.ActiveKeyBinds[(int)KeyBind.CenterOnSelection_UKB1] )
         this.SetViewportCenteredOnSelectedUnits();

      this.MouseScroll();
   }

   /// <summary>
   /// Edge panning moves the view when the cursor is within 10 pixels of a screen edge. The step is
   /// BasePanSpeed times RealDeltaTime divided by Zoom, cut to an integer. For example, speed 600
   /// and delta 0.05 give 30 at zoom 1 and 15 at zoom 2. A very short frame can round down to 0 and
   /// move nothing.
   /// </summary>
   public void MouseScroll() {
      if ( this.ShowGalaxyView ) //The mouse menu will accidentally move the view if you close it in the galaxy view
         return;
      if ( !this.GameSettings.AllowEdgePanning )
         return;
      if ( this.RunStatus == RunStatus.GameStart )
         return;
      int scroll = ( FInt.CreateFromDoubleNonSim( this.GameSettings.BasePanSpeed.ToDoubleNonSim() * Game.Instance.RealDeltaTime ) / this.Zoom ).IntValue;
      // Shift doubles the step. With ReversePanSpeed turned on, the step is doubled when Shift is
      // not held instead.
      if ( this.GameSettings.ReversePanSpeed ) {
         if ( !this.ActiveKeyBinds[(int)KeyBind.Shift] )
            scroll *= 2;
      } else {
         if ( this.ActiveKeyBinds[(int)KeyBind.Shift] )
            scroll *= 2;
      }
      int x = this.ViewportCenterX;
      int y = this.ViewportCenterY;
      // The left edge wins over the right edge, and the top wins over the bottom. In a corner,
      // both axes move at once.
      if ( ZenmevelMouseInput.NonGUIInstance.ScreenPoint.X <= 10 )
         x -= scroll;
      else if ( ZenmevelMouseInput.NonGUIInstance.ScreenPoint.X >= ActualWidth - 10 )
         x += scroll;
      if ( ZenmevelMouseInput.NonGUIInstance.ScreenPoint.Y <= 10 )
         y -= scroll;
      else if ( ZenmevelMouseInput.NonGUIInstance.ScreenPoint.Y >= ActualHeight - 10 )
         y += scroll;
      // SetViewportCenter is called only when the center actually changed.
      if ( x != this.ViewportCenterX || y != this.ViewportCenterY )
         this.SetViewportCenter( x, y );
   }

   /// <summary>
   /// Handles a press. In galaxy view it acts on the planet under the cursor. In planet view it
   /// issues right-click orders, starts a box selection or runs a double-click selection. Many
   /// branches set SkipNextMouseUp so the matching MouseUp does nothing.
   /// </summary>
   private void MouseDown( ClickType ClickType, bool IsDoubleClick ) {
      if ( IsUILess )
         return;
      // MouseUp compares this with the view at release, so a click whose press and release happen
      // in different views is dropped.
      this.IsMouseDownGalaxyView = this.ShowGalaxyView;
      // This is set before the GameStart check, so it is set on every left press, even during game
      // start.
      if ( ClickType == ClickType.Left )
         this.IsMouseDownLeftOnEmpty = true;
      if ( this.RunStatus == RunStatus.GameStart )
         return;
      this.SkipNextMouseUp = false;

      // With this bind held, a right press only opens the default context menu at the cursor.
      // SkipNextMouseUp is left false.
      if ( this.ActiveKeyBinds[(int)KeyBind.OpenDefaultContextMenuWhenHeldWithRightClick] && ClickType == ClickType.Right ) {
         ContextMenuWindow.Instance.ShowDefaultIfAny( ZenmevelMouseInput.NonGUIInstance.ScreenPoint.X,
                                                      ZenmevelMouseInput.NonGUIInstance.ScreenPoint.Y, false );
         return;
      }

      //Check to see if a context menu is showing, if it is, we want to check if clicking outside of it means closing it
      if ( ContextMenuWindow.Instance.ShouldBeDrawnNextGUIFrame ) {
         // Presses inside the menu are not handled here. Outside it, the menu may consume the
         // press, and then the release is skipped as well.
         if ( !ContextMenuWindow.Instance.Bounds.Contains( ZenmevelMouseInput.NonGUIInstance.ScreenPoint.ToVector2() ) ) {
            if ( ContextMenuWindow.Instance.CheckOutsideMouseDownEvent( ClickType ) ) {
               this.SkipNextMouseUp = true;
               return;
            } else {
               this.CheckForContextMenuAutoClose();
            }
         }
      }

      // Galaxy view acts on planets, so the empty-space press state does not apply here.
      if ( this.ShowGalaxyView ) {
         this.IsMouseDownLeftOnEmpty = false;
         if ( this.PopupListbox.IsVisible )
            this.PopupListbox.ClearItems();

         Planet planet;
         bool IsOneUnselected = false;
         // Scans planets from last to first. The break after the first hit means the highest-index
         // planet under the cursor is the one used. Planets unknown to humans and obstacle planets
         // cannot be clicked.
         for ( int i = this.planets.Count - 1; i >= 0; i-- ) {
            planet = this.planets[i];
            if ( !planet.KnownToHumans() )
               continue;

            //If we have a theoretical alternate galaxy view in progress, we don't want to be changing
            //the game logic during that time. So we need to cancel out anything else we're doing that
            //would normally take control. This includes not only clicking, but not even modeset changes
            bool isAlternateGalaxyViewInProgress = false;

            if ( Mat.ApproxDistanceBetweenPointsFast( ZenmevelMouseInput.NonGUIInstance.ScreenPoint,
                     planet.DisplayOnly_EffectiveGalaxyLocationCenter,
                     Planet.GalaxyRadius ) <= Planet.GalaxyRadius && !planet.IsObstacle ) {
               // Records that a planet was hit, so the reset to Normal after the loop is skipped.
               IsOneUnselected = true;
               // In the local player's alternate galaxy layout, a left press with Alt pulls in
               // chains, and with Shift it starts dragging the planet. Either one skips all
               // input-mode handling for that press. A right press with a modifier still falls
               // through to the normal handling.
               if ( Game.Instance.IndexOfAlternateGalaxyLayoutViewInUseByLocalPlayer == Game.Instance.LocalPlayerNumber ) {
                  if ( this.ActiveKeyBinds[(int)KeyBind.Alt] ||
                        this.ActiveKeyBinds[(int)KeyBind.Shift] ) {
                     switch ( ClickType ) {
                        case ClickType.Left:
                           isAlternateGalaxyViewInProgress = true;
                           if ( this.ActiveKeyBinds[(int)KeyBind.Alt] )
                              planet.DisplayOnly_AlternateLayoutOperation_PullInChains();
                           if ( this.ActiveKeyBinds[(int)KeyBind.Shift] )
                              Game.Instance.PlanetCurrentlyBeingDragged = planet;
                           break;
                     }
                  }
               }

               if ( isAlternateGalaxyViewInProgress == false ) {
                  switch ( this.InputMode ) {
                     // In Normal mode, a left press on a planet selects it through SetPlanet, and
                     // a right press sends the selection toward that planet with
                     // SendWormholeCommand.
                     case InputMode.Normal:
                        if ( ClickType == ClickType.Left )
                           this.SetPlanet( planet, false, true );
                        else if ( ClickType == ClickType.Right ) { // SEND WORMHOLE
                           this.SendWormholeCommand( planet, true );
                        }
                        break;
                     // A left press applies the current PlanetPriorityLevel, and a right press
                     // sends -1. For example, with level 3 a left press sends (local player, 3,
                     // planet number). Holding Shift keeps the mode for more planets.
                     case InputMode.PlanetPriority:
                        int priority = -1;
                        if ( ClickType == ClickType.Left ) {
                           priority = this.PlanetPriorityLevel;
                        }
                        GameCommand command = GameCommand.Create( GameCommandType.SetPlanetPriority, false );
                        command.Fill( new object[] { Game.Instance.LocalPlayerNumber, priority, planet.PlanetNumber } );
                        this.RequestGameCommand( command );
                        if ( !this.ActiveKeyBinds[(int)KeyBind.Shift] )
                           this.InputMode = InputMode.Normal;
                        break;
                     // A left press opens the notes window for the planet. Any other click leaves
                     // notes mode.
                     case InputMode.PlanetNotes:
                        if ( ClickType == ClickType.Left ) {
                           PlanetNotesWindow.Instance.Show( planet );
                        } else {
                           this.InputMode = InputMode.Normal;
                        }
                        break;
                     // The galaxy-view flare passes the same fixed value as both coordinates,
                     // because no point inside the planet is known here. Holding Shift keeps flare
                     // mode. Any other click cancels it.
                     case InputMode.Flare:
                        if ( ClickType == ClickType.Left ) {
                           command = GameCommand.Create( GameCommandType.CreateFlare, false );
                           int SOME_ZENMEVEL_NUMBER = 600000;
                           command.Fill( new object[] { Game.Instance.LocalPlayerNumber, SOME_ZENMEVEL_NUMBER, SOME_ZENMEVEL_NUMBER, planet.PlanetNumber, } );
                           this.RequestGameCommand( command );
                           if ( !this.ActiveKeyBinds[(int)KeyBind.Shift] )
                              this.InputMode = InputMode.Normal;
                        } else {
                           this.InputMode = InputMode.Normal;
                        }
                        break;
                     // Ship finding has two forms. One matches a ShipType and the other matches a
                     // specific object type, which is held in FindShipType. A left press toggles
                     // the planet's IsFindSelected mark. A right press sends the matching local
                     // units from every marked planet with a nonzero FindCount to the clicked
                     // planet.
                     case InputMode.FindShips:
                        if ( this.IsFindByShipShipType ) {
                           if ( ClickType == ClickType.Left ) {
                              planet.IsFindSelected = !planet.IsFindSelected;
                           } else if ( ClickType == ClickType.Right ) {
                              List<ForegroundObject> units;
                              string waypoints = string.Empty;
                              GameCommand command2;
                              // The movement flag is 2 with the free-roaming defender modifier and
                              // 1 with the attack-move modifier. The defender modifier wins when
                              // both are held.
                              int production = this.ActiveKeyBinds[(int)KeyBind.FreeRoamingDefenderMoveModifier] ? 2 : this.ActiveKeyBinds[(int)KeyBind.AttackMove_Modifier] ? 1 : 0;

                              foreach ( Planet other in planets ) {
                                 if ( other.FindCount <= 0 || !other.IsFindSelected )
                                    continue;
                                 waypoints = string.Empty;
                                 units = other.Units[this.LocalPlayerNumber].Units;
                                 foreach ( ForegroundObject unit in units ) {
                                    if ( unit.UnitData.ShipType != this.FindShipShipType )
                                       continue;
                                    // The route is built once for each source planet, when the
                                    // first matching unit is found, and is reused for the rest of
                                    // that planet's units. It lists planet numbers joined by
                                    // colons, for example "4:9:12". When the source is the clicked
                                    // planet itself, the route is just that planet's number.
                                    if ( waypoints == string.Empty ) {
                                       if ( other == planet ) {
                                          waypoints = planet.PlanetNumber.ToString();
                                       } else {
                                          List<Planet> path = this.FindShortestPathBetweenPlanetsNonSim( other, planet, true, true );
                                          foreach ( Planet possible in path ) {
                                             if ( waypoints != string.Empty )
                                                waypoints += ":";
                                             waypoints += possible.PlanetNumber;
                                          }
                                       }

                                    }
                                    command2 = GameCommand.Create( GameCommandType.SetWormholePath, false );
                                    command2.Fill( new object[] { unit.FGObjectNumber, waypoints, production, 0, -1 } );
                                    this.RequestGameCommand( command2 );
                                 }
                              }
                              // After a right press sends its orders, all find state is reset and
                              // the mode returns to Normal.
                              this.InputMode = InputMode.Normal;
                              this.FindShipType = null;
                              this.IsFindByShipShipType = false;
                              this.FindShipShipType = ShipType.None;
                           }
                        } else {
                           // When FindShipType is null, clicks in this form of find mode do
                           // nothing.
                           if ( this.FindShipType != null ) {
                              if ( ClickType == ClickType.Left ) {
                                 planet.IsFindSelected = !planet.IsFindSelected;
                              } else if ( ClickType == ClickType.Right ) {
                                 List<ForegroundObject> units;
                                 string waypoints = string.Empty;
                                 GameCommand command2;
                                 int production = this.ActiveKeyBinds[(int)KeyBind.FreeRoamingDefenderMoveModifier] ? 2 : this.ActiveKeyBinds[(int)KeyBind.AttackMove_Modifier] ? 1 : 0;

                                 foreach ( Planet other in planets ) {
                                    if ( other.FindCount <= 0 || !other.IsFindSelected )
                                       continue;
                                    waypoints = string.Empty;
                                    units = other.Units[this.LocalPlayerNumber].Units;
                                    foreach ( ForegroundObject unit in units ) {
                                       bool canMove = true;
                                       // Units are matched by their exact object type rather than
                                       // by ShipType.
                                       if ( unit.Type != this.FindShipType.Type )
                                          continue;
                                       if ( waypoints == string.Empty ) {
                                          if ( other == planet ) {
                                             waypoints = planet.PlanetNumber.ToString();
                                          } else {
                                             List<Planet> path = this.FindShortestPathBetweenPlanetsNonSim( other, planet, true, true );
                                             Planet last = null;
                                             foreach ( Planet possible in path ) {
                                                // The route stops at the first link humans cannot
                                                // see. The path is cleared and not sent, so the
                                                // units after it rebuild it and are skipped the
                                                // same way.
                                                if ( last != null && !last.HumansCanSeeLinkTo( possible ) ) {
                                                   canMove = false;
                                                   waypoints = string.Empty;
                                                   break;
                                                }
                                                if ( waypoints != string.Empty )
                                                   waypoints += ":";
                                                waypoints += possible.PlanetNumber;
                                                last = possible;
                                             }
                                          }

                                       }
                                       // A unit is sent only when its route reached the target
                                       // through links that humans can see.
                                       if ( canMove ) {
                                          command2 = GameCommand.Create( GameCommandType.SetWormholePath, false );
                                          command2.Fill( new object[] { unit.FGObjectNumber, waypoints, production, 0, -1 } );
                                          this.RequestGameCommand( command2 );
                                       }
                                    }
                                 }
                                 // Only FindShipType needs resetting here, because
                                 // IsFindByShipShipType is already false in this branch.
                                 this.InputMode = InputMode.Normal;
                                 this.FindShipType = null;
                              }
                           }
                        }
                        break;
                  }
               }
               break;
            }
         }
         // A left press on empty galaxy space cancels any special mode.
         if ( ClickType == ClickType.Left && !IsOneUnselected ) {
            this.InputMode = InputMode.Normal;
         }
      } else {
         // Planet view needs a current planet, or the press is ignored.
         if ( this.CurrentPlanet == null )
            return;
         bool IsFarZoom = this.GetIsFarZoom();

         // A press handled by the minimap is consumed completely, including its release.
         if ( Game.miniMap != null && Game.miniMap.CheckForMouseEvent() ) {
            this.SkipNextMouseUp = true;
            this.IsMouseDownLeftOnEmpty = false;
            return;
         }

         if ( this.PopupListbox.IsVisible )
            this.PopupListbox.ClearItems();

         switch ( this.InputMode ) {
            case InputMode.Normal:
               Planet wormholeTarget = null;
               // Wormhole clicks are checked only while the GoThroughWormhole bind is held. Only
               // the first wormhole with an endpoint that is under the cursor counts.
               if ( this.ActiveKeyBinds[(int)KeyBind.GoThroughWormhole] ) {
                  #region Wormholes
                  OtherObject wormhole;
                  for ( int i = 0; i < this.CurrentPlanet.FgWormholes.Count; i++ ) {
                     wormhole = this.CurrentPlanet.FgWormholes[i];
                     if ( wormhole.WormholeEndpoint == null )
                        continue;
                     // This updates CursorIsOver for the current zoom before it is read on the
                     // next line.
                     wormhole.SetCursorIsOver( IsFarZoom, true );
                     if ( wormhole.CursorIsOver ) {
                        // A left press on a wormhole switches to the planet at its endpoint, but
                        // only if humans can see the link. It returns either way, so no selection
                        // starts and SetSelectedCenter is skipped.
                        if ( ClickType == ClickType.Left ) {
                           if ( this.CurrentPlanet.HumansCanSeeLinkTo( wormhole.WormholeEndpoint ) )
                              this.SetPlanet( wormhole.WormholeEndpoint, true, false );
                           return;
                        } else if ( ClickType == ClickType.Right ) {
                           // A right press remembers the endpoint so that the unit-order code
                           // below sends the selection through the wormhole.
                           wormholeTarget = wormhole.WormholeEndpoint;
                        }
                        break;
                     }
                  }
                  #endregion
               }

               List<ForegroundObject> units = this.CurrentPlanet.FgPlayerUnits;
               #region Unit Commands
               if ( ClickType == ClickType.Right ) {
                  ForegroundObject unit;
                  bool UnitFound = false;
                  bool playerUnitFound = false;
                  ForegroundObject playerShip = null;

                  //Find stuff to target:
                  for ( int i = units.Count - 1; i >= 0; i-- ) {
                     unit = units[i];
                     if ( unit.Health <= 0 || unit.ToBeRemoved || unit.UnitData.IsInvincible )
                        continue;
                        if ( unit.IsSelected ) {
                           playerUnitFound = true;
                        }
                        unit.SetCursorIsOver( IsFarZoom, true );
                        if ( unit.CursorIsOver ) {
                           // For minor factions, the stance decides the result. Allied stances
                           // make the unit a move target, and hostile stances make it an attack
                           // target unless it is fully cloaked.
                           if ( unit.ActionStatus == ActionStatus.MinorFaction ) {
                              switch ( unit.UnitData.MinorFactionStance ) {
                                 case MinorFactionStance.PlayerAlly:
                                 case MinorFactionStance.AllyToAll:
                                    playerShip = unit;
                                    break;
                                 case MinorFactionStance.EnemyToAll:
                                 case MinorFactionStance.AIAlly:
                                    if ( unit.CloakingLevel != CloakingLevel.Full )
                                       UnitFound = true;
                                    break;
                              }
                           } else if ( Player.AreSameTeam( unit.PlayerNumber, this.LocalPlayerNumber ) ) {
                              playerShip = unit;
                           } else if ( unit.CloakingLevel != CloakingLevel.Full && unit.UnitData.PlayerAutoTargetLevel != PlayerAutoTargetLevel.None ) {
                              UnitFound = true;
                           }
                        }
                        // Once a selected unit exists and a wormhole or attack target is known,
                        // the move target can no longer matter, so the scan stops early.
                        if ( playerUnitFound == true && ( wormholeTarget != null || UnitFound ) ) {
                           break;
                     }
                  }

                  // Right-click orders only go out when at least one unit is selected. A wormhole
                  // target comes before attack, and attack comes before move.
                  if ( playerUnitFound ) {
                     if ( wormholeTarget != null ) {
                        this.SendWormholeCommand( wormholeTarget, false );
                     } else if ( UnitFound ) {
                        this.SendAttackCommand( ZenmevelMouseInput.NonGUIInstance.WorldPoint );
                     } else {
                        // playerShip is the friendly unit under the cursor, or null if there is
                        // none.
                        this.SendMoveCommand( ZenmevelMouseInput.NonGUIInstance.WorldPoint, playerShip );
                     }
                  }
               }
               #endregion
               #region Left Mouse
               if ( ClickType == ClickType.Left ) {
                  #region Double Click Events
                  // A double click selects every unit of the same type as objectWithCursorOver
                  // whose display bounds reach into the viewport. With Alt held, it deselects them
                  // instead.
                  if ( IsDoubleClick ) {
                     int endX = this.ViewportX + this.ViewportWidth;
                     int endY = this.ViewportY + this.ViewportHeight;
                     ForegroundObject unit;
                     for ( int i = units.Count - 1; i >= 0; i-- ) {
                        unit = units[i];
                        if ( unit.IsSelected )
                           unit.IsSelected = true;
                     }
                     ZenmevelRectangle unitBounds;
                     if ( objectWithCursorOver != null ) {
                        bool objectIsSelectedOriginally = false;
                        foreach ( ForegroundObject unit2 in units ) {
                           if ( unit2.Type == objectWithCursorOver.Type ) {
                              unitBounds = unit2.CalculateDisplayBounds();
                              // Units whose bounds lie fully to the left of, above, to the right
                              // of, or below the viewport are left unchanged.
                              if ( unitBounds.Right < this.ViewportX || unitBounds.Bottom < this.ViewportY || unitBounds.X > endX || unitBounds.Y > endY )
                                 continue;
                              objectIsSelectedOriginally = unit2.IsSelected;
                              unit2.IsSelected = !this.ActiveKeyBinds[(int)KeyBind.Alt];
                              // The selection sound plays only when a unit's selection state
                              // actually changed, and only if the sound is not already playing.
                              if ( objectIsSelectedOriginally != unit2.IsSelected ) {
                                 this.PlaySoundIfNotPlaying( "SelectUnits", SoundType.Interface );
                              }
                           }
                        }
                        // The release is skipped so it does not redo a single-unit selection.
                        // MouseUp also ignores double-click releases.
                        this.SkipNextMouseUp = true;
                     }
                  }
                  #endregion
                  else {
                     // A single press starts a 1x1 rectangle at the world point. MouseUp stretches
                     // it to the release point.
                     this.SelectionRectangle = ZenmevelRectangle.Create( ZenmevelMouseInput.NonGUIInstance.WorldPoint.X, ZenmevelMouseInput.NonGUIInstance.WorldPoint.Y, 1, 1 );
                     this.SelectionOrigin = ZenmevelMouseInput.NonGUIInstance.WorldPoint;
                  }
               }
               #endregion
               break;
            // A planet-view flare is placed at the world point on the current planet. Holding
            // Shift keeps flare mode, and a right press cancels it.
            case InputMode.Flare:
               if ( ClickType == ClickType.Left ) {
                  if ( CurrentPlanet != null ) {
                     GameCommand command = GameCommand.Create( GameCommandType.CreateFlare, false );
                     command.Fill( new object[] { Game.Instance.LocalPlayerNumber, ZenmevelMouseInput.NonGUIInstance.WorldPoint.X, ZenmevelMouseInput.NonGUIInstance.WorldPoint.Y, this.CurrentPlanet.PlanetNumber } );
                     this.RequestGameCommand( command );
                     if ( !this.ActiveKeyBinds[(int)KeyBind.Shift] )
                        this.InputMode = InputMode.Normal;
                  }
               } else {
                  this.InputMode = InputMode.Normal;
               }
               break;
         }
         // The selection may have changed, so its center is recalculated after every press that
         // reaches this point.
         this.SetSelectedCenter();
      }
   }

   /// <summary>
   /// Handles a release. While the lobby options window shows, it only claims or releases start
   /// planets. Otherwise, in planet view, it finishes a selection or places ships.
   /// </summary>
   private void MouseUp( ClickType ClickType, bool IsDoubleClick ) {
      if ( LobbyOptions.Instance.ShouldBeDrawnNextGUIFrame ) {
         Planet newPlanet = null;
         int playerNumber = Game.Instance.LocalPlayerNumber;
         List<Planet> allPlanets = Game.Instance.planets;
         // The loop has no break, so when planet circles overlap, the lowest-index planet under
         // the cursor is the one chosen. Unlike the galaxy press, this check ignores obstacles and
         // whether the planet is known.
         for ( int i = allPlanets.Count - 1; i >= 0; i-- ) {
            Planet planet = allPlanets[i];
            if ( Mat.ApproxDistanceBetweenPointsFast( ZenmevelMouseInput.NonGUIInstance.ScreenPoint,
                     planet.DisplayOnly_EffectiveGalaxyLocationCenter,
                     Planet.GalaxyRadius ) <= Planet.GalaxyRadius )
               newPlanet = planet;
         }
         if ( newPlanet == null )
            return;

         if ( !newPlanet.IsValidStartingPosition )
            return;

         Player planetPlayer = null;
         if ( newPlanet.ControllingPlayer >= 0 ) {
            planetPlayer = Game.Instance.players[newPlanet.ControllingPlayer];
         }

         // A left click claims a valid, unclaimed start planet for the local player, and a right
         // click on the player's own planet releases it, with -1 meaning no owner. The host sends
         // the change directly, and a client requests it.
         if ( Game.Instance.IsGameHost ) {
            if ( ClickType == ClickType.Left ) {
               if ( planetPlayer == null )
                  Game.Instance.SendPlanetControlChangeNotice( newPlanet.PlanetNumber, playerNumber );
               //Client can't change players on planets they aren't controlling
            }else if ( ClickType == ClickType.Right && ( planetPlayer != null && planetPlayer.Number == playerNumber ) ) {
               Game.Instance.SendPlanetControlChangeNotice( newPlanet.PlanetNumber, -1 );
            }
         } else {
            if ( ClickType == ClickType.Left ) {
               if ( planetPlayer == null )
                  Game.Instance.RequestPlanetControl( newPlanet.PlanetNumber, playerNumber );
            }else if ( ClickType == ClickType.Right && ( newPlanet.ControllingPlayer == playerNumber ) ) {
               Game.Instance.RequestPlanetControl( newPlanet.PlanetNumber, -1 );
            }
         }
         // In the lobby, handling always ends here and ordinary release handling never runs.
         return;
      }

      // The empty-press state and any planet drag end on every left release, before any of the
      // early returns.
      if ( ClickType == ClickType.Left ) {
         this.IsMouseDownLeftOnEmpty = false;
         this.PlanetCurrentlyBeingDragged = null;
      }

      if ( this.RunStatus == RunStatus.GameStart || IsUILess )
         return;
      
      // A release skipped by its press only clears the flag.
      if ( this.SkipNextMouseUp ) {
         this.SkipNextMouseUp = false;
         return;
      }

      if ( this.IsMouseDownGalaxyView != this.ShowGalaxyView )
         return; //Don't click UnitObjects if this came from a UnitObject click with an artamyic switch

      // Galaxy-view presses were fully handled in MouseDown, so the release does nothing.
      if ( this.ShowGalaxyView ) {
         #region Galaxy View
         return;
      } else {
         //This will be /inside/ the given planet instead of just clicking on that planet's galaxy location
         if ( this.CurrentPlanet == null )
            return;
         // Double clicks were handled completely on press.
         if ( IsDoubleClick )
            return;
         List<ForegroundObject> units = this.CurrentPlanet.FgPlayerUnits;
         switch ( this.InputMode ) {
            case InputMode.Normal:
               #region Left Click
               if ( ClickType == ClickType.Left ) {
                  // This stretches the rectangle from the press origin to the release point. A
                  // click that did not move leaves it with zero size.
                  this.SetSelectionRectangleFromPoint( ZenmevelMouseInput.NonGUIInstance.ScreenPoint );
                  bool isPoint = this.SelectionRectangle.Width == 0 && this.SelectionRectangle.Height == 0;
                  // A zero-size click is widened to 1 so the rectangle tests below still work.
                  // isPoint has already recorded that it was a click.
                  if ( this.SelectionRectangle.Width == 0 )
                     this.SelectionRectangle.Width = 1;
                  if ( this.SelectionRectangle.Height == 0 )
                     this.SelectionRectangle.Height = 1;

                  ForegroundObject unit;
                  bool oldSelected = false;
                  List<ForegroundObject> objsSelected = new List<ForegroundObject>();
                  List<ForegroundObject> allSelectedObjs = new List<ForegroundObject>();
                  bool IsFarZoom = this.GetIsFarZoom();
                  bool intercepts;
                  bool hasShiftUnselected = false;
                  for ( int i = units.Count - 1; i >= 0; i-- ) {
                     unit = units[i];
                     oldSelected = unit.IsSelected;
                     // A click tests the cursor against each unit. A drag tests whether the
                     // rectangle touches the unit's circle of LoneUnitRadius around its center.
                     if ( isPoint ) {
                        unit.SetCursorIsOver( IsFarZoom, true );
                        intercepts = unit.CursorIsOver;
                     } else {
                        intercepts = Mat.RectIntersectsCircle( this.SelectionRectangle, unit.LocationCenter, unit.UnitData.LoneUnitRadius );
                     }
                     // Alt removes touched units from the selection. A drag removes all of them,
                     // and a click removes only the first one found.
                     if ( this.ActiveKeyBinds[(int)KeyBind.Alt] ) {
                        if ( unit.IsSelected ) {
                           if ( !isPoint || !hasShiftUnselected ) {
                              if ( intercepts ) {
                                 unit.IsSelected = false;
                                 hasShiftUnselected = true;
                              }
                           }
                        }
                     } else if ( this.ActiveKeyBinds[(int)KeyBind.Shift] ) {
                        if ( intercepts && !unit.IsSelected ) {
                           if ( !isPoint || objsSelected.Count == 0 )
                              unit.IsSelected = true;
                        }
                     } else {
                        // With no modifier, the selection is replaced by exactly the touched
                        // units.
                        unit.IsSelected = intercepts;
                     }

                     #region Adding or Removing From objsSelected
                     // objsSelected collects only the newly selected units, which are the ones
                     // FilterNewSelection may drop. allSelectedObjs collects every unit selected
                     // after this pass.
                     if ( unit.IsSelected ) {
                        if ( !oldSelected )
                           objsSelected.Add( unit );
                        allSelectedObjs.Add( unit );
                     }
                     #endregion
                  }
                  this.FilterNewSelection( objsSelected, true );

                  // A plain click that touches several overlapping units keeps only the closest
                  // one. The first unit is always taken, and a later one replaces it only if
                  // strictly closer. With returned distances 50, 30 and 30, the second unit ends
                  // up as the only one selected.
                  if ( isPoint ) {
                     #region Select Only One Single Closest Object
                     if ( allSelectedObjs.Count > 0 ) {
                        if ( !ActiveKeyBinds[(int)KeyBind.Shift] &&
                              !ActiveKeyBinds[(int)KeyBind.Alt] ) {
                           ForegroundObject closest = null;
                           int closestDistance = -1;
                           int dist;
                           for ( int i = 0; i < allSelectedObjs.Count; i++ ) {
                              unit = allSelectedObjs[i];
                              unit.IsSelected = false;
                              dist = Mat.ApproxDistanceBetweenPointsFast( ZenmevelMouseInput.NonGUIInstance.WorldPoint, unit.LocationCenter, closestDistance );
                              if ( dist < closestDistance || closestDistance == -1 ) {
                                 if ( closest != null )
                                    closest.IsSelected = false;
                                 closestDistance = dist;
                                 unit.IsSelected = true;
                                 closest = unit;
                              } else {
                                 unit.IsSelected = false;
                              }
                           }
                           this.PlaySound( "SelectUnits", SoundType.Interface );
                        }
                     }
                     #endregion
                  } else if ( objsSelected.Count > 0 ) {
                     this.PlaySound( "SelectUnits", SoundType.Interface );
                  }
               }
               // The rectangle is reset after every Normal-mode release, whether left or right.
               this.SelectionRectangle = ZenmevelRectangle.Create( -1, -1, -1, -1 );
               #endregion
               break;
            case InputMode.ShipPlacement:
               #region Left Click
               if ( ClickType == ClickType.Left ) {
                  // Clicks within 300 ms of LastShipPlacementModeTime are ignored.
                  if ( ( DateTime.Now - this.LastShipPlacementModeTime ).TotalMilliseconds > 300 ) { //Slow it down to prevent spam clicking on buildings causing double placement
                     // A position marked invalid gives a buzz and places nothing. Placement mode
                     // stays active.
                     if ( this.LastShipPlacementModeRed ) {
                        this.PlaySound( "Buzz", SoundType.Interface );
                        return;
                     }
                     this.LastShipPlacementModeTime = DateTime.Now;
                     // Casting to object makes this a reference comparison. It tells a multi-ship
                     // construction template apart from the shared single-ship default.
                     if ( (object)Game.Instance.ShipPlacementConstructionTemplate != (object)Game.Instance.DefaultSinglePlacementConstructionTemplate ) {
                        //Using an OrderModule, probably. Or at least a construction template.
                        if ( Game.Instance.ShipPlacementConstructionTemplate != null ) {
                           foreach ( RefPair<ZenmevelPoint, ForegroundObjectType> placement in Game.Instance.ShipPlacementConstructionTemplate.UnitPlacements ) {
                              GameCommand command = GameCommand.Create( GameCommandType.PlaceNewShip, false );
                              // Each ship goes to the snapped cursor position plus its offset in
                              // the template. The flag after the 0 is 1 when the template holds
                              // more than one ship.
                              command.Fill( new object[] { -1, this.buildingObject != null ? this.buildingObject.FGObjectNumber : -1, (int)(placement.RightItem), this.relatedPlayer, this.CurrentPlanet.PlanetNumber, (this.SnappedCursorPosition.X + placement.LeftItem.X), (this.SnappedCursorPosition.Y + placement.LeftItem.Y), 0, Game.Instance.ShipPlacementConstructionTemplate.UnitPlacements.Count > 1 ? 1 : 0, 0, 1 } );
                              Game.Instance.RequestGameCommand( command );
                           }
                        }
                     } else {
                        // Build5 gives 5 copies and Build10 gives 10, with Build5 winning if both
                        // are held. All copies are placed at the raw mouse world point, not the
                        // snapped position.
                        int spawnCount = ActiveKeyBinds[(int)KeyBind.BuildModifier_Build5] ? 5 : ActiveKeyBinds[(int)KeyBind.BuildModifier_Build10] ? 10 : 1;
                        for ( int i = 0; i < spawnCount; i++ ) {
                           GameCommand command = GameCommand.Create( GameCommandType.PlaceNewShip, false );
                           command.Fill( new object[] { -1, this.buildingObject != null ? this.buildingObject.FGObjectNumber : -1, (int)Game.Instance.DefaultSinglePlacementConstructionTemplate.UnitPlacements[0].RightItem, this.relatedPlayer, this.CurrentPlanet.PlanetNumber, ZenmevelMouseInput.NonGUIInstance.WorldPoint.X, ZenmevelMouseInput.NonGUIInstance.WorldPoint.Y, 0, ( spawnCount > 1 ? 1 : 0 ) } );
                           Game.Instance.RequestGameCommand( command );
                        }
                     }
                     // Moving the timestamp five minutes back lets the very next click pass the
                     // 300 ms check.
                     this.LastShipPlacementModeTime = DateTime.Now.AddMinutes( -5 );
                     // Holding Shift keeps placement mode and the current template for more
                     // placements. Otherwise the mode ends and the default template is emptied.
                     if ( !this.ActiveKeyBinds[(int)KeyBind.Shift] ) {
                        this.InputMode = InputMode.Normal;
                        Game.Instance.DefaultSinglePlacementConstructionTemplate.UnitPlacements[0].RightItem = ForegroundObjectType.None;
                        Game.Instance.ShipPlacementConstructionTemplate = Game.Instance.DefaultSinglePlacementConstructionTemplate;
                     }
                  }
               }
               #endregion
               #region Right Click
               // A right release cancels placement and empties the default template.
               if ( ClickType == ClickType.Right ) {
                  this.InputMode = InputMode.Normal;
                  Game.Instance.DefaultSinglePlacementConstructionTemplate.UnitPlacements[0].RightItem = ForegroundObjectType.None;
                  Game.Instance.ShipPlacementConstructionTemplate = Game.Instance.DefaultSinglePlacementConstructionTemplate;
               }
               #endregion
               break;
         }
         this.SetSelectedCenter();
      }
      #endregion
   }

   /// <summary>
   ///    If the user is holding down a particular key (F2, F3, etc.) then we need to filter to only that subset.
   /// </summary>
   public void FilterNewSelection( List<ForegroundObject> NewlySelected, bool TryFilterToMilitary ) {
      //Level selection
      bool[] Allowed = new bool[6];
      bool IsTrue = false;
      // The level keys mark which levels to keep. Levels with no key held stay true in Allowed,
      // and units at those levels are deselected. For example, holding only the level-2 key keeps
      // level-2 units and drops all the others. ShipLevel must be between 0 and 5 to index
      // Allowed.
      if ( this.ActiveKeyBinds[(int)KeyBind.ActivateSelectionFilter_UKB1] ) {
         if ( this.ActiveKeyBinds[(int)KeyBind.FilterMarkLevel0_UKB1] || this.ActiveKeyBinds[(int)KeyBind.FilterMarkLevel1_UKB1] || this.ActiveKeyBinds[(int)KeyBind.FilterMarkLevel2_UKB1] || this.ActiveKeyBinds[(int)KeyBind.FilterMarkLevel3_UKB1] || this.ActiveKeyBinds[(int)KeyBind.FilterMarkLevel4_UKB1] || this.ActiveKeyBinds[(int)KeyBind.FilterMarkLevel5_UKB1] ) {
            IsTrue = true;
            for ( int i = 0; i < Allowed.Length; i++ ) {
               Allowed[i] = true;
            }
            if ( this.ActiveKeyBinds[(int)KeyBind.FilterMarkLevel0_UKB1] ) Allowed[0] = false;
            if ( this.ActiveKeyBinds[(int)KeyBind.FilterMarkLevel1_UKB1] ) Allowed[1] = false;
            if ( this.ActiveKeyBinds[(int)KeyBind.FilterMarkLevel2_UKB1] ) Allowed[2] = false;
            if ( this.ActiveKeyBinds[(int)KeyBind.FilterMarkLevel3_UKB1] ) Allowed[3] = false;
            if ( this.ActiveKeyBinds[(int)KeyBind.FilterMarkLevel4_UKB1] ) Allowed[4] = false;
            if ( this.ActiveKeyBinds[(int)KeyBind.FilterMarkLevel5_UKB1] ) Allowed[5] = false;
         }
      }
      if ( IsTrue ) {
         foreach ( ForegroundObject e in NewlySelected ) {
            if ( Allowed[e.UnitData.ShipLevel] )
               e.IsSelected = false;
         }
      }

      //Engine Damage seleciton
      if ( this.ActiveKeyBinds[(int)KeyBind.ActivateSelectionFilter_UKB1] && this.ActiveKeyBinds[(int)KeyBind.FilterHasEngineDamage_UKB1] ) {
         foreach ( ForegroundObject unit in NewlySelected ) {
            // With the reverse filter key, engine-damaged units are dropped; without it, only engine-damaged
            // units remain.
            if ( this.ActiveKeyBinds[(int)KeyBind.ReverseEngineDamageFilter_UKB1] ) {
               if ( unit.EngineDamage > 0 )
                  unit.IsSelected = false;
            } else {
               if ( unit.EngineDamage <= 0 )
                  unit.IsSelected = false;
            }
         }
      }

      //Health Selection
      FInt ShipHealthCutoff = Mat.Zero;
      if ( this.ActiveKeyBinds[(int)KeyBind.ActivateSelectionFilter_UKB1] ) {
         // The two cutoffs stand for a third and two thirds of full health, and the third wins if
         // both keys are held. A unit whose Health over MaxHealth is above the cutoff is
         // deselected. For example, 400 out of 900 is about 0.44, which is dropped under the third
         // cutoff and kept under two thirds.
         if ( this.ActiveKeyBinds[(int)KeyBind.FilterLessThanThirdHealth_UKB1] ) ShipHealthCutoff = FInt.FromParts( 0, 333 );
         else if ( this.ActiveKeyBinds[(int)KeyBind.FilterLessThanTwoThirdsHealth_UKB1] ) ShipHealthCutoff = FInt.FromParts( 0, 666 );
      }
      if ( ShipHealthCutoff > Mat.Zero ) {
         foreach ( ForegroundObject unit in NewlySelected ) {
            if ( (FInt)unit.Health / (FInt)unit.UnitData.MaxHealth > ShipHealthCutoff )
               unit.IsSelected = false;
         }
      }

      //Hysterically Pretty Photo Mode
      if ( ActiveKeyBinds[(int)KeyBind.SkipMilitaryRelatedExclusionWithDragSelection] ) {
         TryFilterToMilitary = false;
      }
      // An active health filter also turns off the military filter, so damaged non-combat units
      // can still be picked.
      if ( ShipHealthCutoff > Mat.Zero )
         TryFilterToMilitary = false;

      bool HasAnOffensiveShip = false;
      // Counts as offensive only if it has attack power, can move, is not a listing scout or a
      // launched missile, and can go through wormholes.
      if ( TryFilterToMilitary ) {
         foreach ( ForegroundObject unit in NewlySelected ) {
            if ( unit.UnitData.AttackPower > 0 && unit.UnitData.MoveSpeed > 0 &&
                     !unit.UnitData.IsScoutForListings && unit.UnitData.ShipType != ShipType.Launched_Missile && unit.UnitData.CanGoThroughWormholes ) {
               HasAnOffensiveShip = true;
               break;
            }
         }
      }
      // If even one offensive unit was newly selected, every non-offensive new unit is dropped. A
      // box holding only non-offensive units keeps all of them.
      if ( HasAnOffensiveShip ) {
         foreach ( ForegroundObject unit in NewlySelected ) {
            if ( unit.UnitData.AttackPower == 0 || unit.UnitData.MoveSpeed == 0 || unit.UnitData.IsScoutForListings || unit.UnitData.ShipType == ShipType.Launched_Missile || !unit.UnitData.CanGoThroughWormholes )
               unit.IsSelected = false;
         }
      }
   }
}
