/*
 * Manages small draggable in-game windows that show a title and a list of clickable text lines,
 * and one such window for setting up arc moves of the selected ships. Each subclass builds one
 * instance and registers it in the static AllDisplays list from Initialize. ShowDisplay and
 * HideDisplay clear the lines and call the subclass hooks, which rebuild the lines with one click
 * delegate per line. Each frame RenderFloatingDisplays lays out and draws every visible display,
 * while the static mouse handlers send screen input to the topmost visible display under the
 * cursor, or else to CaptureOtherClickDelegate.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace AIWar {
    public abstract class FloatingInGameDisplay {
        /// <summary>
        /// Vertical gap in pixels added below each text line in both layout and hit testing, and
        /// below the title when drawing.
        /// </summary>
        private const int LINE_SPACING = 4;
        /// <summary>
        /// Height kept free under the title for the divider; text-line hit testing starts below it.
        /// </summary>
        private const int DIVIDER_BAR_HEIGHT = 2;
        /// <summary>
        /// Margin in pixels around the contents; Render adds it twice to both the window width and
        /// the window height.
        /// </summary>
        private const int WINDOW_PADDING = 4;

        private string title;
        public string Title {
            get {
                return title;
            }
            set {
                // Only a changed value marks the layout stale, so setting the same title on every
                // show costs no re-measure.
                if( title != value ) {
                    NeedsSizeRecalc = true;
                    title = value;
                }
            }
        }

        /// <summary>
        /// TextLines and TextLineClickDelegates are parallel lists: every add, insert and clear
        /// touches both, so index i in one matches index i in the other; a null delegate makes that
        /// line ignore clicks.
        /// </summary>
        private readonly List<string> TextLines = new List<string>();
        private ZenmevelSize TitleSize;
        /// <summary>
        /// Sizes cached by Render while NeedsSizeRecalc is set; TextLineSizes holds at most
        /// MaximumLinesToDisplay entries and can lag behind TextLines until the next render.
        /// </summary>
        private readonly List<ZenmevelSize> TextLineSizes = new List<ZenmevelSize>();
        private readonly List<ContextMenuClickDelegate> TextLineClickDelegates = new List<ContextMenuClickDelegate>();
        /// <summary>
        /// Caps how many lines are measured, drawn and clickable; lines past it stay in TextLines
        /// but never appear.
        /// </summary>
        protected int MaximumLinesToDisplay = 30;

        /// <summary>
        /// Set by every change that affects size (title, lines, minimizing); Render re-measures and
        /// then clears it.
        /// </summary>
        private bool NeedsSizeRecalc;

        /// <summary>
        /// Lets a display with no lines still count as visible and draw its title bar.
        /// </summary>
        protected bool ShowIfNoContents = false;

        /// <summary>
        /// Top-left corner in screen pixels; OnShow and dragging move it, and SwitchToDisplay hands
        /// it to the next display so menus replace each other in place.
        /// </summary>
        protected int X;
        protected int Y;
        /// <summary>
        /// Computed in Render and zero until the first render, so before being drawn a display
        /// contains only its corner point.
        /// </summary>
        private int WindowWidth;
        private int WindowHeight;
        private bool isVisible = false;
        public bool IsVisible {
            // Needs both a show call and either some lines or ShowIfNoContents; a shown menu
            // emptied by Ctrl+Alt+right click stops drawing and stops taking input.
            get { return isVisible && ( ShowIfNoContents || TextLines.Count > 0 ); }
        }
        /// <summary>
        /// Grab position inside the window, relative to X and Y, where a left-button drag on the
        /// title began.
        /// </summary>
        private ZenmevelPoint DragStartPoint;
        private bool Dragging = false;

        protected bool ClearOnCtrlAltRightClick = true;
        /// <summary>
        /// When set, Render sizes the window to the title alone and skips the lines; right-clicking
        /// the title toggles it.
        /// </summary>
        private bool IsMinimized;

        protected abstract void OnHide_Subclass();
        protected abstract void OnShow_Subclass();
        public void OnHide() {
            // Lines are cleared before the subclass hook runs, so a hidden display keeps no stale
            // menu entries.
            ClearTextLines();
            isVisible = false;
            OnHide_Subclass();
        }
        public void OnShow( ZenmevelPoint ScreenPoint ) {
            // Clearing has to come first because OnShow_Subclass rebuilds the whole line list;
            // without it each show would append another copy of the menu.
            ClearTextLines();
            X = ScreenPoint.X;
            Y = ScreenPoint.Y;
            isVisible = true;
            OnShow_Subclass();
        }
        /// <summary>
        /// Starts hidden; it draws nothing until ShowDisplay, and only if it has also been added to
        /// AllDisplays.
        /// </summary>
        protected FloatingInGameDisplay( string Title, int InitialX, int InitialY ) {
            this.Title = Title;
            X = InitialX;
            Y = InitialY;
            NeedsSizeRecalc = true;
            isVisible = false;
        }

        protected void AddTextLine( string NewTextLine, bool AddToFront, ContextMenuClickDelegate ClickDelegate ) {
            // Front insertion shifts every existing line and its delegate down one index; sizes
            // are re-measured on the next Render.
            if( AddToFront ) {
                TextLines.Insert( 0, NewTextLine );
                TextLineClickDelegates.Insert( 0, ClickDelegate );
            }
            else {
                TextLines.Add( NewTextLine );
                TextLineClickDelegates.Add( ClickDelegate );
            }
            NeedsSizeRecalc = true;
        }
        protected void ClearTextLines() {
            TextLines.Clear();
            TextLineClickDelegates.Clear();
            NeedsSizeRecalc = true;
        }

        /// <summary>
        /// Inclusive on all four edges, in screen coordinates: with X = 100 and WindowWidth = 88,
        /// screen X from 100 through 188 is inside.
        /// </summary>
        private bool WindowContainsPoint( ZenmevelPoint Point ) {
            if( Point.X < X || Point.Y < Y )
                return false;
            if( Point.X > X + WindowWidth || Point.Y > Y + WindowHeight )
                return false;
            return true;
        }
        /// <summary>
        /// Turns a screen point into one relative to the window's top-left corner, the form all the
        /// instance handlers expect.
        /// </summary>
        private ZenmevelPoint OverallGameWindowPointToDisplayPoint( ZenmevelPoint Point ) {
            return ZenmevelPoint.Create( Point.X - X, Point.Y - Y );
        }
        private bool TitleBarContainsPoint( ZenmevelPoint Point ) {
            // Callers pass only points already inside the window, so only Y matters: the bar
            // covers the title height plus one padding.
            if( Point.Y < TitleSize.Height + WINDOW_PADDING ) {
                return true;
            }
            return false;
        }
        private int GetIndexOfTextLineContainingPoint( ZenmevelPoint Point ) {
            int CurrentY = TitleSize.Height + WINDOW_PADDING + DIVIDER_BAR_HEIGHT;
            if( Point.Y < CurrentY ) {
                return -1;
            }
            int TextLineIndex = 0;
            foreach( ZenmevelSize TextSize in TextLineSizes ) {
                if( Point.Y >= CurrentY && Point.Y < CurrentY + TextSize.Height ) {
                    return TextLineIndex;
                }
                CurrentY += TextSize.Height + LINE_SPACING;
                TextLineIndex++;
            }
            return -1;
        }
        /// <summary>
        /// Title clicks drag, clear or minimize; the text-line check still runs afterwards but
        /// gives -1 for a title point, because lines start below the divider.
        /// </summary>
        private void OnMouseDown_Instance( ZenmevelPoint PointInDisplay, System.Windows.Forms.MouseButtons Buttons ) {
            //First, is the mouse on the title?
            if( TitleBarContainsPoint( PointInDisplay ) ) {
                if( Buttons == System.Windows.Forms.MouseButtons.Left ) {
                    // Stored so OnMouseMove_Instance can keep this point under the cursor.
                    DragStartPoint = PointInDisplay;
                    Dragging = true;
                }
                else if( Buttons == System.Windows.Forms.MouseButtons.Right ) {
                    // With the flag on and both Ctrl and Alt held, a right click empties the
                    // display, which makes IsVisible false unless ShowIfNoContents is set;
                    // otherwise it toggles minimizing.
                    if(ClearOnCtrlAltRightClick && Game.Instance.ActiveKeyBinds[(int)KeyBind.Alt] 
                        && Game.Instance.ActiveKeyBinds[(int)KeyBind.Ctrl]) {
                        ClearTextLines();
                    }
                    else {
                        IsMinimized = !IsMinimized;
                    }
                    // Needed for both branches, since clearing and minimizing both change the
                    // window size.
                    NeedsSizeRecalc = true;
                }
            }
            //Now, what text lines are there?
            int i = GetIndexOfTextLineContainingPoint( PointInDisplay );
            if( i != -1 ) {
                // The delegate returns replacement text for its own line, or null to leave it as
                // is; delegates that act elsewhere, such as Execute and Back, return null.
                if( TextLineClickDelegates[i] != null ) {
                    string ret = TextLineClickDelegates[i]( Buttons );
                    if( ret != null ) {
                        TextLines[i] = ret;
                        NeedsSizeRecalc = true;
                    }
                }
            }
        }
        private void OnMouseUp_Instance( ZenmevelPoint PointInDisplay, System.Windows.Forms.MouseButtons Buttons ) {
            // Only a left release ends a drag; the static handler still reports other buttons as
            // handled.
            if( Buttons == System.Windows.Forms.MouseButtons.Left ) {
                Dragging = false;
            }
        }
        private int lastMouseoverTextline = -1;
        private void OnMouseMove_Instance(ZenmevelPoint PointInDisplay) {
            if(Dragging) {
                // PointInDisplay is relative to the old X and Y, so moving by start minus current
                // keeps the grab point under the cursor: grabbing at (10,5) and reaching (15,5)
                // gives DeltaX = -5, and X grows by 5.
                int DeltaX = DragStartPoint.X - PointInDisplay.X;
                int DeltaY = DragStartPoint.Y - PointInDisplay.Y;
                X = X - DeltaX;
                Y = Y - DeltaY;
            }
            // Updated on every move so Render can draw the hovered line with a red border; -1 over
            // the title or a gap.
            lastMouseoverTextline = GetIndexOfTextLineContainingPoint(PointInDisplay);
        }
        private void Render( Direct3DRenderer Renderer ) {
            // Re-measures only when flagged, then draws the box, the divider under the title, the
            // title and, unless minimized, each line up to the cap.
            if( NeedsSizeRecalc ) {
                TitleSize = Renderer.MeasureText( Title, FontType.SmallInfo );
                TextLineSizes.Clear();
                for( int i = 0; i < TextLines.Count && i < MaximumLinesToDisplay; i++ ) {
                    TextLineSizes.Add( Renderer.MeasureText( TextLines[i], FontType.SmallInfo ) );
                }

                WindowHeight = TitleSize.Height + WINDOW_PADDING * 2;
                WindowWidth = TitleSize.Width;
                if( !IsMinimized ) {
                    for( int i = 0; i < TextLineSizes.Count && i < MaximumLinesToDisplay; i++ ) {
                        WindowHeight += TextLineSizes[i].Height + LINE_SPACING;
                        if( WindowWidth < TextLineSizes[i].Width ) {
                            WindowWidth = TextLineSizes[i].Width;
                        }
                    }
                }
                WindowWidth += WINDOW_PADDING * 2;
                NeedsSizeRecalc = false;
            }
            if( TextLines.Count > 0 || ShowIfNoContents ) {
                int halfWidth = WindowWidth / 2;
                int centerX = X + halfWidth;
                // The box is drawn as a vertical line down the window's middle, with half the
                // window width passed as its fourth argument.
                Renderer.DrawLineVertical( centerX, Y, Y + WindowHeight, halfWidth,
                    Configuration.ColorFloatingDisplayBox, false );
                Renderer.DrawLineHorizontal( X, X + WindowWidth, Y + TitleSize.Height + WINDOW_PADDING, 1f,
                    Configuration.ColorFloatingDisplayHeaderDivider, false );

                int CurrentY = Y + WINDOW_PADDING;
                Renderer.DrawTextBordered( Title, X + WINDOW_PADDING, CurrentY, 10000, 10000,
                    Configuration.ColorWhite, Configuration.ColorGreen, FontType.SmallInfo, false );
                CurrentY += TitleSize.Height + LINE_SPACING;
                if( !IsMinimized ) {
                    for( int i = 0; i < TextLines.Count && i < MaximumLinesToDisplay; i++ ) {
                        // Rows advance by the cached sizes, so drawn rows follow the same heights
                        // that the hit test walks.
                        Renderer.DrawTextBordered( TextLines[i], X + WINDOW_PADDING, CurrentY, 10000, 10000,
                            Configuration.ColorWhite, i == lastMouseoverTextline ? Configuration.ColorRed : Configuration.ColorGreen, FontType.SmallInfo, false );
                        CurrentY += TextLineSizes[i].Height + LINE_SPACING;
                    }
                }
            }
        }

        /// <summary>
        /// Registration order is drawing order; the mouse handlers walk the list backwards, so a
        /// display drawn later gets input first.
        /// </summary>
        protected static readonly List<FloatingInGameDisplay> AllDisplays = new List<FloatingInGameDisplay>();
        /// <summary>
        /// Receives any mouse event that no visible display took, with flags for down, up or move;
        /// returning true consumes it. Menus set it to catch world clicks and clear it when done.
        /// </summary>
        protected static ContextMenuCaptureOtherClickDelegate CaptureOtherClickDelegate = null;

        public static void RenderFloatingDisplays( Direct3DRenderer Renderer ) {
            foreach( FloatingInGameDisplay display in AllDisplays ) {
                if( !display.IsVisible )
                    continue;
                display.Render( Renderer );
            }
        }
        /// <summary>
        /// Does not register the display; it must already be in AllDisplays to be drawn or clicked.
        /// </summary>
        public static void ShowDisplay( FloatingInGameDisplay Display, ZenmevelPoint ScreenPoint ) {
            Display.OnShow( ScreenPoint );
        }
        protected void SwitchToDisplay( FloatingInGameDisplay NewDisplay ) {
            HideDisplay( this );
            // Reuses this display's position so the next one opens where this one stood.
            ShowDisplay( NewDisplay, ZenmevelPoint.Create( X, Y ) );
        }
        /// <summary>
        /// Back to the main context menu, which the built window shows.
        /// </summary>
        protected void SwitchToDisplay( ContextMenuWindow NewDisplay ) {
            HideDisplay( this );
            NewDisplay.Show( X, Y, GenericForegroundObjectTopLevelContextMenuItemSet.Instance, false );
        }
        protected void ReloadDisplay() {
            // Hiding and then showing the same display clears its lines and rebuilds them from the
            // subclass's current fields.
            SwitchToDisplay( this );
        }
        public static void HideDisplay( FloatingInGameDisplay Display ) {
            Display.OnHide();
        }

        public static bool OnMouseDown( ZenmevelPoint MouseScreenPoint, ZenmevelPoint MouseWorldPoint, System.Windows.Forms.MouseButtons ButtonsDown ) {
            // Returns true when a display or the capture delegate took the click, so the caller
            // can skip its own handling; the first visible display holding the point wins and
            // later ones are not asked.
            for( int i = AllDisplays.Count - 1; i >= 0; i-- ) {
                FloatingInGameDisplay Display = AllDisplays[i];
                if( !Display.IsVisible )
                    continue;
                if( !Display.WindowContainsPoint( MouseScreenPoint ) ) {
                    continue;
                }
                ZenmevelPoint PointInDisplay = Display.OverallGameWindowPointToDisplayPoint( MouseScreenPoint );
                Display.OnMouseDown_Instance( PointInDisplay, ButtonsDown );
                return true;
            }
            if( CaptureOtherClickDelegate != null && CaptureOtherClickDelegate( MouseScreenPoint, MouseWorldPoint, ButtonsDown, true, false, false ) ) {
                return true;
            }

            return false;
        }
        public static bool OnMouseUp( ZenmevelPoint MouseScreenPoint, ZenmevelPoint MouseWorldPoint, System.Windows.Forms.MouseButtons ButtonsDown ) {
            for( int i = AllDisplays.Count - 1; i >= 0; i-- ) {
                FloatingInGameDisplay Display = AllDisplays[i];
                if( !Display.IsVisible )
                    continue;
                // A display being dragged still gets the release after the cursor has left it, so
                // the drag can end.
                if( !Display.WindowContainsPoint( MouseScreenPoint ) && !Display.Dragging ) {
                    continue;
                }
                ZenmevelPoint PointInDisplay = Display.OverallGameWindowPointToDisplayPoint( MouseScreenPoint );
                Display.OnMouseUp_Instance( PointInDisplay, ButtonsDown );
                return true;
            }
            if( CaptureOtherClickDelegate != null && CaptureOtherClickDelegate( MouseScreenPoint, MouseWorldPoint, ButtonsDown, false, true, false ) ) {
                return true;
            }

            return false;
        }
        public static bool OnMouseMove( ZenmevelPoint MouseScreenPoint, ZenmevelPoint MouseWorldPoint ) {
            for( int i = AllDisplays.Count - 1; i >= 0; i-- ) {
                FloatingInGameDisplay Display = AllDisplays[i];
                if( !Display.IsVisible ) {
                    continue;
                }
                // Leaving a display clears its hover highlight; a dragged display keeps getting
                // moves, so a drag that outruns the window still moves it.
                if( !Display.WindowContainsPoint( MouseScreenPoint ) && !Display.Dragging ) {
                    Display.lastMouseoverTextline = -1;
                    continue;
                }
                ZenmevelPoint PointInDisplay = Display.OverallGameWindowPointToDisplayPoint( MouseScreenPoint );
                Display.OnMouseMove_Instance( PointInDisplay );
                
                return true;
            }
            // Moves reach the capture delegate with MouseButtons.None.
            if( CaptureOtherClickDelegate != null && CaptureOtherClickDelegate( MouseScreenPoint, MouseWorldPoint, System.Windows.Forms.MouseButtons.None, false, false, true ) ) {
                return true;
            }

            return false;
        }

        //ContextMenu Code
        protected static readonly List<FloatingInGameDisplay> ContextMenuDisplays = new List<FloatingInGameDisplay>();

        /// <summary>
        /// Each call builds one subclass instance and registers it; the order here sets drawing
        /// order and, reversed, input priority.
        /// </summary>
        public static void Initialize() {
            JournalDisplay.Initialize();
            ContextMenuWindow.Instance.ReinitializeForNewGame();
            SpecialMoveMenuDisplay.Initialize();
            ArcMoveMenuDisplay.Initialize();
            ContextMenuWindow.Instance.ReinitializeForNewGame();
            ArcPlaceMenuDisplay.Initialize();
            CreateConstructionTemplateMenuDisplay.Initialize();
            BuildFromConstructionTemplateMenuDisplay.Initialize();
            DeleteConstructionTemplateMenuDisplay.Initialize();
            SelectionManipulationMenuDisplay.Initialize();
            SelectPercentageByTypeMenuDisplay.Initialize();
            SplitSelectionAcrossControlGroupsMenuDisplay.Initialize();
            GalaxyLayoutMenuDisplay.Initialize();
            SwitchGalaxyLayoutMenuDisplay.Initialize();
            GiveResourcesMenuDisplay.Initialize();
        }
        
        public static void ReinitializeForNewGame() {
            // Hides every registered display and drops any pending world-click capture and text
            // input delegate.
            CaptureOtherClickDelegate = null;
            foreach( FloatingInGameDisplay Display in AllDisplays ) {
                HideDisplay( Display );
            }
            ContextMenuWindow.Instance.TextReceivingDelegate = null;

        }

        public static void HideAllContextMenus() {
            CaptureOtherClickDelegate = null;
            // Touches only displays registered as context menus, so the journal stays as it is.
            foreach( FloatingInGameDisplay Display in ContextMenuDisplays ) {
                HideDisplay( Display );
            }
            ContextMenuWindow.Instance.TextReceivingDelegate = null;
        }
    }
    /// <summary>
    /// Floating window that shows one journal entry's title and text; it starts at 100,100 and is
    /// not a context menu.
    /// </summary>
    public class JournalDisplay : FloatingInGameDisplay {
        public static JournalDisplay Instance;
        private JournalDisplay()
            : base( Language.Current.GetValue( "JournalDisplay" ), 100, 100 ) { }
        public static void Initialize() {
            Instance = new JournalDisplay();
            AllDisplays.Add( Instance );
        }
        public void ShowJournal(JournalEntry epilogueEntry) {
            // ShowDisplay clears the lines first, so the entry's text replaces any earlier one;
            // passing X and Y keeps the window where it was last dragged.
            ShowDisplay(this, ZenmevelPoint.Create(X, Y));
            Title = epilogueEntry.Title;
            AddTextLine( epilogueEntry.Text, true, null );
        }

        protected override void OnShow_Subclass() {
        }
        protected override void OnHide_Subclass() {
        }
        public void Clear() {
            ClearTextLines();
        }
    }
    /// <summary>
    /// Menu that gathers a circle center, a point on the circle, an arc width and move flags for
    /// the selected ships, then requests an ArcMove command.
    /// </summary>
    public class ArcMoveMenuDisplay : FloatingInGameDisplay {
        /// <summary>
        /// The arc width moves in steps of 30 degrees between 30 and 360.
        /// </summary>
        private const int DEGREES_OF_ARC_INCREMENT = 30;
        private const int MAX_DEGREES = 360;
        private const int MIN_DEGREES = DEGREES_OF_ARC_INCREMENT;

        public static ArcMoveMenuDisplay Instance;
        private ArcMoveMenuDisplay()
            : base( Language.Current.GetValue( "ArcMove" ), 200, 200 ) { }
        public static void Initialize() {
            Instance = new ArcMoveMenuDisplay();
            AllDisplays.Add( Instance );
            ContextMenuDisplays.Add( Instance );
        }

        /// <summary>
        /// These fields belong to the single instance and OnShow_Subclass does not reset them, so
        /// arc width, filled arc and queued move carry over between showings; the other move flags
        /// are reloaded on each show.
        /// </summary>
        private int degreesOfArc = MAX_DEGREES;

        private bool filledArc = false;
        private bool isGroupMove = false;
        private bool isFormationMove = false;
        private bool isAttackMove = false;
        private bool isFreeRoamingDefenderMove = false;
        private bool isQueuedMove = false;
        protected override void OnShow_Subclass() {
            ContextMenuWindow.Instance.ShouldDrawArcRadius = true;
            // Both circle points start out equal, so Execute does nothing until both have been
            // picked at different spots.
            ContextMenuWindow.Instance.CircleOrigin = Mat.ZeroPoint;
            ContextMenuWindow.Instance.PointOnCircle = ContextMenuWindow.Instance.CircleOrigin;

            // Seeds the group, attack and free-roaming flags from the current selection; the
            // formation flag is then forced off, and this menu has no line to change it.
            Game.Instance.SetMoveFlagsFromSelectedShips( out isGroupMove, out isFormationMove, out isAttackMove, out isFreeRoamingDefenderMove );
            isFormationMove = false;

            // Left click arms a two-step capture: the next left click outside any display sets the
            // circle center, the one after sets the point on the circle and removes the capture,
            // and a right click cancels either step.
            AddTextLine( Language.Current.GetValue( "ArcMove_SetPointOnCircle" ), false, delegate ( System.Windows.Forms.MouseButtons Buttons ) {
                if( Buttons == System.Windows.Forms.MouseButtons.Left ) {
                    ContextMenuWindow.Instance.SettingCircleOrigin = true;
                    CaptureOtherClickDelegate = delegate ( ZenmevelPoint CursorScreenPoint, ZenmevelPoint CursorWorldPoint, System.Windows.Forms.MouseButtons ClickedButtons, bool IsMouseDown, bool IsMouseUp, bool IsMouseMove ) {
                        if(IsMouseDown) {
                            if( ClickedButtons == System.Windows.Forms.MouseButtons.Left) {
                                // These two flags on the shared menu window track which world
                                // click is expected next.
                                if( ContextMenuWindow.Instance.SettingCircleOrigin ) {
                                    ContextMenuWindow.Instance.CircleOrigin = CursorWorldPoint;
                                    ContextMenuWindow.Instance.SettingCircleOrigin = false;
                                    ContextMenuWindow.Instance.SettingPointOnCircle = true;
                                }
                                else if( ContextMenuWindow.Instance.SettingPointOnCircle ) {
                                    ContextMenuWindow.Instance.PointOnCircle = CursorWorldPoint;
                                    ContextMenuWindow.Instance.SettingPointOnCircle = false;
                                    CaptureOtherClickDelegate = null;
                                }
                                else {
                                    //Huh, this ought to never happen, as something up above should be preventing it. We'll be safe, though, and abort.
                                    ContextMenuWindow.Instance.SettingCircleOrigin = false;
                                    ContextMenuWindow.Instance.SettingPointOnCircle = false;
                                    CaptureOtherClickDelegate = null;
                                }
                                return true;
                            }
                            else if( ClickedButtons == System.Windows.Forms.MouseButtons.Right ) {
                                ContextMenuWindow.Instance.SettingCircleOrigin = false;
                                ContextMenuWindow.Instance.SettingPointOnCircle = false;
                                CaptureOtherClickDelegate = null;
                                return true;
                            }
                        }
                        return true; //I always return true if the mouse button might be down somehow, so that things don't trigger outside the menus while setting values.
                    };
                }
                // Returns null so the line text stays unchanged.
                return null;
            } );
            // Left raises and right lowers by 30 with clamping: 360 plus 30 stays 360, and 30
            // minus 30 stays 30. The returned text replaces the line.
            AddTextLine( Language.Current.GetValue( "ArcMove_DegreesOfArc" ) + " " + degreesOfArc.ToString(), false, delegate ( System.Windows.Forms.MouseButtons Buttons ) {
                if( Buttons == System.Windows.Forms.MouseButtons.Left ) {
                    degreesOfArc += DEGREES_OF_ARC_INCREMENT;
                    if( degreesOfArc > MAX_DEGREES ) {
                        degreesOfArc = MAX_DEGREES;
                    }
                }
                else if( Buttons == System.Windows.Forms.MouseButtons.Right ) {
                    degreesOfArc -= DEGREES_OF_ARC_INCREMENT;
                    if( degreesOfArc < MIN_DEGREES ) {
                        degreesOfArc = MIN_DEGREES;
                    }

                }
                return Language.Current.GetValue( "ArcMove_DegreesOfArc" ) + " " + degreesOfArc.ToString();
            } );
            // An asterisk prefix marks an enabled toggle; each delegate returns the relabeled
            // line.
            AddTextLine( ( filledArc ? "*" : "" ) + Language.Current.GetValue( "ArcMove_FilledArc" ), false, delegate ( System.Windows.Forms.MouseButtons Buttons ) {
                if( Buttons == System.Windows.Forms.MouseButtons.Left ) {
                    filledArc = !filledArc;
                }
                return ( filledArc ? "*" : "" ) + Language.Current.GetValue( "ArcMove_FilledArc" );
            } );

            AddTextLine( ( isGroupMove ? "*" : "" ) + Language.Current.GetValue( "ContextMenu_GroupMove" ), false, delegate ( System.Windows.Forms.MouseButtons Buttons ) {
                if( Buttons == System.Windows.Forms.MouseButtons.Left ) {
                    isGroupMove = !isGroupMove;
                }
                return ( isGroupMove ? "*" : "" ) + Language.Current.GetValue( "ContextMenu_GroupMove" );
            } );
            // Cycles fire while moving, then attack move, then free-roaming defender, then back;
            // Execute sends these as 0, 1 and 2.
            AddTextLine( Language.Current.GetValue( isFreeRoamingDefenderMove ? "ContextMenu_FreeRoamingDefenderMove" : isAttackMove ? "ContextMenu_AttackMove" : "ContextMenu_FireWhileMoving" ), false, delegate ( System.Windows.Forms.MouseButtons Buttons ) {
                if( Buttons == System.Windows.Forms.MouseButtons.Left ) {
                    if( !isAttackMove && !isFreeRoamingDefenderMove ) {
                        isAttackMove = true;
                        isFreeRoamingDefenderMove = false;
                    }
                    else if( isAttackMove ) {
                        isAttackMove = false;
                        isFreeRoamingDefenderMove = true;
                    }
                    else if( isFreeRoamingDefenderMove ) {
                        isAttackMove = false;
                        isFreeRoamingDefenderMove = false;
                    }
                }
                return Language.Current.GetValue( isFreeRoamingDefenderMove ? "ContextMenu_FreeRoamingDefenderMove" : isAttackMove ? "ContextMenu_AttackMove" : "ContextMenu_FireWhileMoving" );
            } );
            AddTextLine( ( isQueuedMove ? "*" : "" ) + Language.Current.GetValue( "ContextMenu_QueuedMove" ), false, delegate ( System.Windows.Forms.MouseButtons Buttons ) {
                if( Buttons == System.Windows.Forms.MouseButtons.Left ) {
                    isQueuedMove = !isQueuedMove;
                }
                return ( isQueuedMove ? "*" : "" ) + Language.Current.GetValue( "ContextMenu_QueuedMove" );
            } );

            AddTextLine( Language.Current.GetValue( "ContextMenu_Execute" ), false, delegate ( System.Windows.Forms.MouseButtons Buttons ) {
                // Sends the command only when both circle points are set and differ, and some ship
                // is selected; it returns null and leaves the menu open.
                if( Buttons == System.Windows.Forms.MouseButtons.Left ) {
                    if( Mat.IsPointEmpty( ContextMenuWindow.Instance.CircleOrigin ) ) {
                        return null;
                    }
                    if( Mat.IsPointEmpty( ContextMenuWindow.Instance.PointOnCircle ) ) {
                        return null;
                    }
                    if( ContextMenuWindow.Instance.CircleOrigin.X == ContextMenuWindow.Instance.PointOnCircle.X && ContextMenuWindow.Instance.CircleOrigin.Y == ContextMenuWindow.Instance.PointOnCircle.Y ) {
                        return null;
                    }

                    StringBuilder ListBuilder = new StringBuilder();
                    int GroupNumber = 0;
                    // Appends the selected ships' numbers to ListBuilder and fills GroupNumber;
                    // the number is kept only for a group move.
                    Game.Instance.GetSelectedShipsAsCommaDelimitedFGObjectNumberList( ListBuilder, ref GroupNumber, false, false );

                    if( !isGroupMove )
                        GroupNumber = 0;

                    if( ListBuilder.Length > 0 ) {
                        // The circle goes out as center, radius and the angle from the center to
                        // the picked point, so the second click sets both the size and the
                        // direction.
                        int Distance = Mat.DistanceBetweenPoints( ContextMenuWindow.Instance.CircleOrigin, ContextMenuWindow.Instance.PointOnCircle );
                        int AngleInDegrees = Mat.AngleBetweenPointsDegrees( ContextMenuWindow.Instance.CircleOrigin, ContextMenuWindow.Instance.PointOnCircle ).IntValue;

                        GameCommand PlayerCommand = GameCommand.Create( GameCommandType.ArcMove, false );
                        // Argument order follows the command's fields: ships, center X and Y, move
                        // mode, queued, group, formation, radius, angle, arc width, filled.
                        PlayerCommand.Fill(
                            ListBuilder,
                            ContextMenuWindow.Instance.CircleOrigin.X,
                            ContextMenuWindow.Instance.CircleOrigin.Y,
                            (isFreeRoamingDefenderMove ? 2 : (isAttackMove ? 1 : 0)),
                            (isQueuedMove ? 1 : 0),
                            GroupNumber,
                            (isFormationMove ? 1 : 0),
                            Distance,
                            AngleInDegrees,
                            degreesOfArc,
                            (filledArc ? 1 : 0) );
                        Game.Instance.RequestGameCommand( PlayerCommand );

                    }
                }
                return null;

            } );


            AddTextLine( Language.Current.GetValue( "ContextMenu_Back" ), false, delegate ( System.Windows.Forms.MouseButtons Buttons ) {
                if( Buttons == System.Windows.Forms.MouseButtons.Left ) {
                    // Hides this menu and reopens the main context menu at the same position.
                    SwitchToDisplay( ContextMenuWindow.Instance );
                }
                return null;
            } );
        }

        protected override void OnHide_Subclass() {
            // Stops the arc preview when the menu is hidden or switched away.
            ContextMenuWindow.Instance.ShouldDrawArcRadius = false;
        }
    }
}
