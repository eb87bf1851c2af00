/*
 * Each instance is one row of the shared popup listbox. It holds display text, that text's
 * measured width, a type tag, and up to two related objects whose meaning depends on the tag.
 * DoTypeClicked switches on the tag, casts the related objects to match, and acts on the game. It
 * returns whether the popup should close, and some branches refill Game.Instance.PopupListbox with
 * new rows of this class to build a drill-down menu. Render draws a translucent background band
 * under the row's bordered text. Both constructors need Game.Instance.renderer to exist, because
 * they measure the text.
 */
using System;
using System.Collections.Generic;
namespace AIWar {
    public class GameListboxItem {
        public string Text = "";
        /// <summary>
        /// Measured only in the constructors, with the SmallInfo font that Render also draws with,
        /// so it matches Text as set at construction.
        /// </summary>
        public int TextWidth = 0;
        /// <summary>
        /// Selects the branch DoTypeClicked runs, and so decides what RelatedObject and
        /// RelatedObject2 must hold.
        /// </summary>
        public ListboxItemType Type;
        /// <summary>
        /// Cast according to Type: ForegroundObject for GotoShip, Player for GiftShips,
        /// ForegroundObjectType for SelectShipType, a display mode or filter enum, ShipType,
        /// ForegroundUnitType, or a ZenmevelProcedureDelegate.
        /// </summary>
        public object RelatedObject = null;
        /// <summary>
        /// Holds the button that opened the popup: a GameButton for SelectShipType and a
        /// GameSmallButton for the display, filter and find cases.
        /// </summary>
        public object RelatedObject2 = null;

        /// <summary>
        /// Leaves RelatedObject2 null, so use it only for types whose click branch never casts
        /// RelatedObject2.
        /// </summary>
        public GameListboxItem( ListboxItemType Type, object RelatedObject, string Text ) {
            this.Type = Type;
            this.RelatedObject = RelatedObject;
            this.Text = Text;
            this.TextWidth = Game.Instance.renderer.MeasureText( this.Text, FontType.SmallInfo ).Width;
        }
        public GameListboxItem( ListboxItemType Type, object RelatedObject, object RelatedObject2, string Text ) {
            this.Type = Type;
            this.RelatedObject = RelatedObject;
            this.RelatedObject2 = RelatedObject2;
            this.Text = Text;
            this.TextWidth = Game.Instance.renderer.MeasureText( this.Text, FontType.SmallInfo ).Width;
        }

        /// <summary>
        /// Returns true to close the popup, including every branch that ends with break. Returns
        /// false when the click was refused, when the popup was refilled with new rows, or when
        /// this method already closed it.
        /// </summary>
        public bool DoTypeClicked( bool IsLeftClick ) { //returns true if we should close it
            switch ( this.Type ) {
                case ListboxItemType.GotoShip:
                    {
                        ForegroundObject fgo = (ForegroundObject) RelatedObject;
                        // With Shift held, a unit that has a build queue, can pause production or
                        // builds itself gets its buy queue toggled. The command carries 1 when the
                        // queue is now disabled and 0 when it is enabled. Any other unit falls
                        // through to break and closes the popup without acting.
                        if ( DirectInputWrapper.KeyDownShift ) {
                            if ( fgo.UnitData.HasBuildQueue || fgo.UnitData.CanPauseProduction || fgo.IsSelfBuilding ) {
                                GameCommand QueueGC = GameCommand.Create( GameCommandType.SetBuyQueueEnabled, false/*not a default*/ );
                                QueueGC.Fill( fgo.FGObjectNumber, fgo.IsBuyQueueEnabled ? 0/*false*/ : 1 /*true*/ );
                                Game.Instance.RequestGameCommand( QueueGC );
                                return false; //do not close
                            }
                        } else {
                            // Refuses with a buzz and keeps the list open if the unit is dead, or
                            // if neither the unit nor a transport carrying it is on a planet.
                            if ( ( fgo.CurrentPlanet==null && (fgo.TransportingObject == null || fgo.TransportingObject.CurrentPlanet == null ) )|| fgo.Health <= 0 ) {
                                Game.Instance.PlaySound( "Buzz", SoundType.Interface );
                                return false; //do not close
                            }
                            // Clears the selection on the planet being left, so after the jump
                            // only the target is selected among those units.
                            foreach ( ForegroundObject fgo2 in Game.Instance.CurrentPlanet.FgPlayerUnits )
                                fgo2.IsSelected = false;
                            // A carried unit cannot be shown directly, so the view moves to its
                            // transport's planet and centers on the transport, which is selected
                            // instead.
                            if ( fgo.TransportingObject != null ) {
                                Game.Instance.SetCurrentPlanet( fgo.TransportingObject.CurrentPlanet, false );
                                fgo.TransportingObject.IsSelected = true;
                                Direct3DWrapper.SetViewportCenter( fgo.TransportingObject.LocationCenter.X, fgo.TransportingObject.LocationCenter.Y );
                            } else {
                                Game.Instance.SetCurrentPlanet( fgo.CurrentPlanet, false );
                                fgo.IsSelected = true;
                                Direct3DWrapper.SetViewportCenter( fgo.LocationCenter.X, fgo.LocationCenter.Y );
                            }
                        }
                    }
                    break;
                case ListboxItemType.GiftShips:
                    {
                        Player p = (Player) RelatedObject;
                        // Only asks for confirmation; the Player's GiftingToCallback receives the
                        // answer, and the list closes.
                        Game.Instance.SetYesNoText( Language.Current.GetValue( "ReallyGift" ), p.GiftingToCallback, false );
                    }
                    break;
                case ListboxItemType.SelectShipType:
                    {
                        ForegroundObjectType fot = (ForegroundObjectType) RelatedObject;
                        ForegroundUnitType fut = DatabaseContent.UnitTypes[fot];
                        // Trims the current selection. A left click keeps only selected units of
                        // this form type, or with Shift and a known unit type, every unit of the
                        // same ship type. A right click deselects units of this form type.
                        // Example: selected units of types A, A, B; a left click on A leaves the
                        // two A units selected.
                        foreach ( ForegroundObject fgo in Game.Instance.CurrentPlanet.FgPlayerUnits ) {
                            if ( IsLeftClick ) { //add to selection
                                if ( DirectInputWrapper.KeyDownShift && fut != null ) { //select all of the same ship type, not just form type
                                    if ( fgo.IsSelected && fgo.UnitData.ShipType != fut.ShipType )
                                        fgo.IsSelected = false;
                                } else {
                                    if ( fgo.IsSelected && fgo.Type != fot )
                                        fgo.IsSelected = false;
                                }
                            } else { //right click
                                if ( fgo.IsSelected && fgo.Type == fot )
                                    fgo.IsSelected = false;
                            }
                        }
                        // Closes and clears the popup here, then has the button select all of that
                        // type. Returning false avoids closing the popup a second time.
                        if ( DirectInputWrapper.KeyDownShift ) { //immediately select all of that type, instead of the next one
                            Game.Instance.PopupListbox.IsVisible = false;
                            Game.Instance.PopupListbox.Title = "";
                            Game.Instance.PopupListbox.ClearItems();
                            ( (GameButton) RelatedObject2 ).DoTypeClicked(true, true );
                            return false; //don't bother closing as we already did so
                        }
                    }
                    break;
                case ListboxItemType.ChangeGalaxyDisplay:
                    {
                        GalaxyDisplayMode gdm = (GalaxyDisplayMode) RelatedObject;
                        // The galaxy display mode and filter are saved to disk on every click, and
                        // the button's popup text is rebuilt to name the new choice.
                        Game.Instance.GalaxyDisplay = gdm;
                        Game.Instance.GameSettings.LastGalaxyDisplay = gdm;
                        Game.Instance.GameSettings.SaveToDisk();
                        ( (GameSmallButton) RelatedObject2 ).PopupText = Language.DMapModes + "   " + Language.CurrentGalaxyDisplay.GetValue( gdm.ToString() );
                    }
                    break;
                case ListboxItemType.ChangeGalaxyFilter:
                    {
                        GalaxyDisplayFilter gdf = (GalaxyDisplayFilter) RelatedObject;
                        Game.Instance.GalaxyFilter = gdf;
                        Game.Instance.GameSettings.LastGalaxyFilter = gdf;
                        Game.Instance.GameSettings.SaveToDisk();
                        ( (GameSmallButton) RelatedObject2 ).PopupText = Language.DMapFilters + "   " + Language.CurrentGalaxyDisplayFilter.GetValue( gdf.ToString() );
                    }
                    break;
                case ListboxItemType.ChangeMinimapDisplay:
                    {
                        MiniMapDisplayMode gdm = (MiniMapDisplayMode) RelatedObject;
                        // Unlike the galaxy display and filter, the minimap mode is only set in
                        // memory and not written to GameSettings.
                        Game.Instance.MiniMapDisplay = gdm;
                        ( (GameSmallButton) RelatedObject2 ).PopupText = Language.DMinimapModes + "   " + Language.CurrentMinimapDisplay.GetValue( gdm.ToString() );
                    }
                    break;
                case ListboxItemType.GalaxyFindMobileMilitary:
                    {
                        GameSmallButton gsb = (GameSmallButton) RelatedObject2;
                        // Reuses the same popup for a second level. It lists one row per ship type
                        // that the local player owns at least one of and that appears in
                        // MobileMilitaryShipTypes, sorted by name. Each row is a
                        // GalaxyFindShipShipType item that carries the same button.
                        Game.Instance.PopupListbox.StartAddingItems( Language.Current.GetValue("MFindMilitaryT"), false , gsb );
                        Player p = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                        List<ShipTypeText> SortedList = new List<ShipTypeText>();
                        foreach ( KeyValuePair<ShipType, int> kv in p.ShipTypeCounts ) {
                            if ( kv.Value <= 0 ) continue;
                            if ( !DatabaseContent.MobileMilitaryShipTypes.ContainsKey(kv.Key)) continue;
                            SortedList.Add( new ShipTypeText( kv.Key, ShipTypeData.Dictionary[ kv.Key ].Name ) );
                        }
                        // string.CompareTo orders the names by the current culture, not by ordinal
                        // value.
                        SortedList.Sort( delegate( ShipTypeText s1, ShipTypeText s2 ) { return s1.Text.CompareTo( s2.Text ); } );
                        foreach ( ShipTypeText stt in SortedList )
                            Game.Instance.PopupListbox.AddItem( new GameListboxItem( ListboxItemType.GalaxyFindShipShipType, stt.Type, gsb, stt.Text ) );
                        Game.Instance.PopupListbox.RecalculateBounds();
                        // RecalculateBounds must run first so that Height reflects the new rows.
                        // The anchor sits 10 pixels right of the button at button Y + 20 + list
                        // height. Example: a button at Y=100 and a list 150 pixels high give
                        // Y=270.
                        Game.Instance.PopupListbox.EndAddingItems( ZenmevelPoint.Create( gsb.Bounds.Right + 10, gsb.Bounds.Y + 20 + Game.Instance.PopupListbox.Bounds.Height ) );
                        return false; //don't close
                    }
                case ListboxItemType.GalaxyFindShipType:
                    {
                        GameSmallButton gsb = (GameSmallButton) RelatedObject2;
                        ShipType st = (ShipType) RelatedObject;
                        // Lists the local player's unit types that have a positive count and this
                        // ship type, sorted by TypeName, each as a GalaxyFindShip row.
                        Game.Instance.PopupListbox.StartAddingItems( Language.Current.GetValue( "MFindShipsT" ) + ShipTypeData.Dictionary[ st ].Name, false, gsb );
                        Player p = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                        List<ForegroundUnitType> SortedList = new List<ForegroundUnitType>();
                        foreach ( KeyValuePair<ForegroundObjectType, int> kv in p.UnitTypeCounts ) {
                            if ( kv.Value <= 0 ) continue;
                            ForegroundUnitType fut = p.UnitTypes[kv.Key];
                            if ( fut.ShipType != st ) continue;
                            SortedList.Add( fut );
                        }
                        SortedList.Sort( delegate( ForegroundUnitType s1, ForegroundUnitType s2 ) { return s1.TypeName.CompareTo( s2.TypeName ); } );
                        foreach ( ForegroundUnitType st2 in SortedList )
                            Game.Instance.PopupListbox.AddItem( new GameListboxItem( ListboxItemType.GalaxyFindShip, st2, RelatedObject2, st2.TypeName ) );
                        Game.Instance.PopupListbox.RecalculateBounds();
                        Game.Instance.PopupListbox.EndAddingItems( ZenmevelPoint.Create( gsb.Bounds.Right + 10, gsb.Bounds.Y + 20 + Game.Instance.PopupListbox.Bounds.Height ) );
                        return false; //don't close
                    }
                case ListboxItemType.GalaxyFindShip:
                    // Enters find mode for a single unit type, then resets every planet's find
                    // counters and marks every planet as find-selected before the search fills
                    // them.
                    Game.Instance.InputMode = InputMode.FindShips;
                    Game.Instance.IsFindByShipShipType = false;
                    Game.Instance.FindShipType = (ForegroundUnitType) RelatedObject;
                    foreach ( Planet p in Game.Instance.planets ) {
                        p.FindCount = 0;
                        p.TransportFindCount = 0;
                        p.IsFindSelected = true;
                    }
                    Game.Instance.PlaySound( "TabChange", SoundType.Interface );
                    break;
                case ListboxItemType.GalaxyFindShipShipType:
                    // Same reset as GalaxyFindShip, but the search matches by ship type because
                    // IsFindByShipShipType is true.
                    Game.Instance.InputMode = InputMode.FindShips;
                    Game.Instance.IsFindByShipShipType = true;
                    Game.Instance.FindShipShipType = (ShipType) RelatedObject;
                    foreach ( Planet p in Game.Instance.planets ) {
                        p.FindCount = 0;
                        p.TransportFindCount = 0;
                        p.IsFindSelected = true;
                    }
                    Game.Instance.PlaySound( "TabChange", SoundType.Interface );
                    break;
                case ListboxItemType.ExecuteDelegate:
                    // Runs the delegate, then records it on the popup as the one that spawned it;
                    // returning false leaves the popup as the delegate left it.
                    ZenmevelProcedureDelegate apd = (ZenmevelProcedureDelegate) RelatedObject;
                    apd();
                    Game.Instance.PopupListbox.DelegateThatSpawnedThisListbox = apd;
                    return false; //don't close
            }
            return true;
        }

        /// <summary>
        /// Packed ARGB ints, computed once by the static constructor. Both use alpha 80 of 255, so
        /// the band is translucent; the two colors alternate between rows.
        /// </summary>
        static int ItemBGColor, ItemBGAltColor;
        static GameListboxItem() {
            System.Drawing.Color c = System.Drawing.Color.FromArgb( 80, 32, 123, 30 );
            GameListboxItem.ItemBGColor = c.ToArgb();
            GameListboxItem.ItemBGAltColor = System.Drawing.Color.FromArgb( 80, 2, 93, 0 ).ToArgb();
        }
        public void Render( Direct3DRenderer R, ZenmevelPoint Position, bool IsAltColor, int Width ) {
            // Checked arithmetic throws OverflowException instead of wrapping when a coordinate is
            // near int.MaxValue.
            int yChange = checked(Position.Y + 7);
            // Draws the row background as an 8-pixel-thick horizontal line at Y + 7, spanning
            // Width pixels from Position.X.
            R.DrawLineHorizontal( Position.X, checked( Position.X + Width ), yChange, 8, IsAltColor ? ItemBGAltColor : ItemBGColor, false );
            R.DrawTextBordered( this.Text, Position.X, Position.Y, 10000, 10000, Configuration.ColorWhite, Configuration.ColorDarkSlateGray, FontType.SmallInfo, false );
        }
    }
}
