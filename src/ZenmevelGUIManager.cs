using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This is the class that oversees everything to do with IMGUI in general, which is a legacy bit of Unity that I didn't really want to use for this game, but with which
/// I had many years of experience anyway. Rather than use any of their default window frameworking, I simply used the primitive buttons, labels, and textfields they
/// provide (and that only after using some custom rendering for my own buttons and picture labels), which is used to build actual compound windows, which are basically
/// vertical scrolling areas of all these custom controls. Previously, I had drawn everything myself and had a grand old time of it, but having back-button handling built
/// into Unity's primitive buttons was too great a feature to ignore. This class tries to cover all that back button handling, and various other control prioritization
/// handling. It also has its own handling for all the windows being shown over the main game, which was necessary back when Unity was still at version 4 and all the
/// cool spiffy stuff that let other things play decoupled from the OnGUI events was at version 5 only. Now, it's all artifacts of the past.
/// </summary>
public class ZenmevelGUIManager
{
    // Singleton pattern, to avoid having to reference junk from all kinds of other places
    private ZenmevelGUIManager() { }
    public static ZenmevelGUIManager Instance = new ZenmevelGUIManager();

    public const int SCROLLBAR_WIDTH = 20; //this is really only important to be accurate on the X axis portion of it, as that matters for all our 'how wide should this control be' calculations. people's vertical scroll size can vary, mostly based on screen response times, but we just don't care about that all that much
    public const int SCROLLBAR_HEIGHT = 20;

    public const int NECESSARY_SPACE_BETWEEN_SCREEN_EDGE_AND_WINDOW = 10;
    public const int NECESSARY_SPACE_BETWEEN_WINDOWS = 15;

    /// <summary>
    /// Indexed by (int)WindowOrderTier, so the enum must have no more than two values starting at
    /// zero or GetNextWindowIDForTier will index out of range.
    /// </summary>
    private static int[] NextWindowIDsByTier = new int[2]; //one for each tier

    /// <summary>
    /// A dropdown window has just a single global ID, but regular windows use a tier/group based system because of how Unity renders stuff and what that means for the
    /// back buttons. The window ID is computed by taking parseInt(tier), then multiplying by MAX_WINDOW_IDS_PER_TIER and adding to that the next window id for that tier in order.
    /// </summary>
    private const int MAX_WINDOW_IDS_PER_TIER = 1000000;

    public float DeltaTimeSinceLastRepaint = 0f;
    public AbstractZenmevelWindow LastShownWindow = null;
    private GUISkin lastSkinSet = null;

    public List<AbstractZenmevelControl> FloatingControls = new List<AbstractZenmevelControl>();
    /// <summary>
    /// The list of every window that exists in the game. The windows may or may not be drawn. This list is re-sorted every frame as one of the first things.
    /// </summary>
    public List<AbstractZenmevelWindow> AllWindows = new List<AbstractZenmevelWindow>();
    /// <summary>
    /// All the current windows visible on screen when an action is used to 'show all windows that are currently hidden', like when leaving a game. This is used to bring
    /// those windows back when the game is started back up again. Just a transient holding space.
    /// </summary>
    private readonly List<AbstractZenmevelWindow> lastPushedWindowSet = new List<AbstractZenmevelWindow>();


    /// <summary>
    /// On occasion, we gotta turn this OFF, but in 99% of cases, it will be turned ON.  This includes every tooltip, every window, every dropdown,
    /// everything.  This is because the editor level grid really, really likes to use overlapping rects and throw a bunch of extra clicks into it otherwise.
    /// Even though the draw order is defined, the clicks all come in anyway.  We gotta be better about this.
    /// </summary>
    public bool ShouldRenderAnyGUI = true;

    private bool shouldShowFloatingControls = true;

    /// <summary>
    /// There is only a single dropdown window ID globally, and so we don't resort, and don't need all the AllWindows stuff to track it.
    /// This value is arbitrarily chosen to be an unlikely value to just ever randomly be used, and unlikely enough to not get mistaken for an actual window ID
    /// </summary>
    public int ExpandedDropdownWindowID = -1;
    public AbstractZenmevelControl ExpandedDropdown = null;
    public bool RenderedExpandedDropdownLastFrame = false;
    /// <summary>
    /// This will be the size of whatever and where it is, putting it over the top of the other stuff
    /// </summary>
    public Rect ExpandedDropdownWindowBounds = new Rect();

    /// <summary>
    /// This method is called on Layout callbacks, so it itself should not do anything that writes out values
    /// </summary>
    public UnityEngine.GUI.WindowFunction ExpandedDropdownWindowFunction;

    private string NextToolTipText = string.Empty;
    private int NextToolTipAnchorX = 0;
    private int NextToolTipAnchorY = 0;
    private FontType NextToolTipFont = FontType.LightNormal;
    private string CurrentToolTipText = string.Empty;
    private FontType CurrentToolTipFont = FontType.LightNormal;
    private int CurrentToolTipAnchorX = 0;
    private int CurrentToolTipAnchorY = 0;
    /// <summary>
    /// This is similar to the ExpandedDropdownWindowID, but is only used for tooltips, and we don't even really need it other than for metadata purposes.
    /// As with that, this value is an arbitrary one unlikely to ever get used accidentally.
    /// </summary>
    public int TooltipWindowID = -1;

    private Rect tooltipWindowBoxBounds = new Rect(-1,-1,-1,-1);
    /// <summary>
    /// This method is called on Layout callbacks, so it itself should not do anything that writes out values
    /// </summary>
    private UnityEngine.GUI.WindowFunction tooltipWindowFunction;
    private ZenmevelSize tooltipSize;

    private readonly List<int> WindowIDsDrawnThisGUIFrame = new List<int>();

    private readonly Vector2 FloatingControlsScrollArea = new Vector2(0,0);

    //These aren't serialized because objects need to call OnEnable or whatever to set their EffectManagers, and that happens without this class's knowledge
    private readonly List<AbstractZenmevelWindow> bottomLayerWindows = new List<AbstractZenmevelWindow>();
    private readonly List<AbstractZenmevelWindow> popupWindows = new List<AbstractZenmevelWindow>();
    private readonly List<AbstractZenmevelWindow> psuedoTooltipWindows = new List<AbstractZenmevelWindow>();
    private readonly List<AbstractZenmevelWindow> interruptWindows = new List<AbstractZenmevelWindow>();

    public readonly List<TextLine> LocalMessages = new List<TextLine>();

    public void EnsureSkinIsSet( GUISkin Skin )
    {
        // Comparing against GUI.skin as well reapplies the skin if something else replaced it
        // since the last call.
        if ( lastSkinSet != Skin ||
             GUI.skin != Skin ) //just in case, back us up
        {
            GUI.skin = Skin;
            lastSkinSet = Skin;
        }
    }

    public void ShowWindow( AbstractZenmevelWindow Window )
    {
        if ( Window == null ) return;
        Window.ShouldBeDrawnNextGUIFrame = true;
    }
    /// <summary>
    /// The given window is only used when no window was last shown; it is not null-checked, unlike
    /// ShowWindow.
    /// </summary>
    public void ShowLastShownWindowOrThis( AbstractZenmevelWindow Window )
    {
        if ( LastShownWindow != null )
            LastShownWindow.ShouldBeDrawnNextGUIFrame = true;
        else
            Window.ShouldBeDrawnNextGUIFrame = true;
    }

    /// <summary>
    /// Saves the windows flagged for drawing so PopAndShowLastPushedWindowSet can restore them; a
    /// second push overwrites the first, and a pop empties the set.
    /// </summary>
    public void PushCurrentVisibleWindowSet()
    {
        lastPushedWindowSet.Clear();
        for ( int index = 0; index < AllWindows.Count; index++ )
        {
            AbstractZenmevelWindow window = AllWindows[index];
            if ( window.ShouldBeDrawnNextGUIFrame )
                lastPushedWindowSet.Add( window );
        }
    }
    
    public void PopAndShowLastPushedWindowSet()
    {
        for ( int index = 0; index < lastPushedWindowSet.Count; index++ )
        {
            AbstractZenmevelWindow window = lastPushedWindowSet[index];
            ShowWindow( window );
        }
        lastPushedWindowSet.Clear();
    }

    public void HideAllWindows()
    {
        HideAllWindows( false );
    }

    /// <summary>
    /// Only windows that allow auto closing are hidden unless the force flag is set; the expanded
    /// dropdown is always closed.
    /// </summary>
    public void HideAllWindows( bool ReallyForceCloseEverything )
    {
        for ( int index = 0; index < AllWindows.Count; index++ )
        {
            AbstractZenmevelWindow window = AllWindows[index];
            if ( window.ShouldBeDrawnNextGUIFrame )
            {
                if ( window.CanBeAutoClosed ||
                     ReallyForceCloseEverything )
                {
                    window.ShouldBeDrawnNextGUIFrame = false;
                }
            }
        }
        CloseExpandedDropdown();
    }

    public void HideAnyVisibleInterruptWindows()
    {
        for ( int index = 0; index < AllWindows.Count; index++ )
        {
            AbstractZenmevelWindow window = AllWindows[index];
            if ( window.ShouldBeDrawnNextGUIFrame &&
                 window.IsInterruptWindow )
            {
                window.ShouldBeDrawnNextGUIFrame = false;
            }
        }
    }

    public bool GetIsPopupBlockingOtherInput()
    {
        for ( int index = 0; index < AllWindows.Count; index++ )
        {
            AbstractZenmevelWindow window = AllWindows[index];
            if ( window.ShouldBeDrawnNextGUIFrame &&
                 window.IsPopupAndShouldPreventOtherInput )
            {
                return true;
            }
        }
        return false;
    }

    public void HideFloatingControls()
    {
        shouldShowFloatingControls = false;
    }
    public void ShowFloatingControls()
    {
        shouldShowFloatingControls = true;
    }

    public static int GetNextWindowIDForTier( WindowOrderTier Tier )
    {
        // Window IDs are partitioned by tier: tier index times MAX_WINDOW_IDS_PER_TIER plus a
        // per-tier counter, so tier 0 yields 0, 1, 2... and tier 1 yields 1000000, 1000001...
        // Sorting by ID therefore also groups windows by tier. Counters only grow and are static,
        // so IDs are never reused while the process runs.
        int windowID = NextWindowIDsByTier[(int)Tier] + ( (int)Tier * MAX_WINDOW_IDS_PER_TIER );
        // The counter is advanced after computing the ID, so the first ID in a tier is exactly its
        // base value.
        NextWindowIDsByTier[(int)Tier]++;
        return windowID;
    }

    
    /// <summary>
    /// Tooltip-style windows never count. Each flag set to false excludes windows having that
    /// property; with all flags true any shown non-tooltip window counts.
    /// </summary>
    public bool GetHasOpenWindow( bool IncludePaletteStyleWindows, bool IncludeWindowsThatAllowTitleScreenWindowOpeningButtons, bool IncludeWindwosThatAllowSettingsButton )
    {
        for ( int index = 0; index < AllWindows.Count; index++ )
        {
            AbstractZenmevelWindow window = AllWindows[index];
            if ( window.ShouldBeDrawnNextGUIFrame &&
                !window.IsTooltipStyleWindow )
            {
                if ( IncludePaletteStyleWindows ||
                     !window.IsPaletteStyleWindow )
                {
                    if ( IncludeWindowsThatAllowTitleScreenWindowOpeningButtons ||
                         !window.AllowsTitleScreenWindowOpeningButtons )
                    {
                        if ( IncludeWindwosThatAllowSettingsButton ||
                             !window.AllowsSettingsButton )
                        {
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }

    public bool GetHasOpenInterruptWindow()
    {
        for ( int index = 0; index < AllWindows.Count; index++ )
        {
            AbstractZenmevelWindow window = AllWindows[index];
            if ( window.ShouldBeDrawnNextGUIFrame &&
                window.IsInterruptWindow )
            {
                return true;
            }
        }
        return false;
    }

    public bool GetHasOpenDarknessWindow()
    {
        for ( int index = 0; index < AllWindows.Count; index++ )
        {
            AbstractZenmevelWindow window = AllWindows[index];
            if ( window.ShouldBeDrawnNextGUIFrame &&
                 window.IsCenteredDarkness )
            {
                return true;
            }
        }
        return false;
    }

    public bool GetHasOpenTextboxWindow()
    {
        for ( int index = 0; index < AllWindows.Count; index++ )
        {
            AbstractZenmevelWindow window = AllWindows[index];
            if ( window.ShouldBeDrawnNextGUIFrame &&
                 window.ContainsTextbox )
            {
                return true;
            }
        }
        return false;
    }
    public bool GetHasOpenGameHUDSuppressingWindow()
    {
        // A disabled HUD counts as suppressed even when no window asks for it.
        if ( !Game.Instance.IsHUDEnabled )
            return true;
        for ( int index = 0; index < AllWindows.Count; index++ )
        {
            AbstractZenmevelWindow window = AllWindows[index];
            if ( window.ShouldBeDrawnNextGUIFrame &&
                 window.SuppressesGameHUD )
            {
                return true;
            }
        }
        return false;
    }

    public void ReOpenOpenWindows()
    {
        for ( int index = 0; index < AllWindows.Count; index++ )
        {
            AbstractZenmevelWindow window = AllWindows[index];
            if ( window.ShouldBeDrawnNextGUIFrame )
            {
                // Setting the flag false then true passes each shown window through both states,
                // for any side effects the property setter has.
                window.ShouldBeDrawnNextGUIFrame = false;
                window.ShouldBeDrawnNextGUIFrame = true;
            }
        }        
    }


    /// <summary>
    /// Used to decide whether a point belongs to the interface rather than the game world. Windows
    /// count only if they consume clicks; floating controls count only while they are shown and
    /// visible. Nothing counts when all GUI rendering is off.
    /// </summary>
    public bool GetIsPointWithinAShownWindow( Vector2 Point )
    {
        if ( !ShouldRenderAnyGUI )
            return false;

        for ( int index = 0; index < AllWindows.Count; index++ )
        {
            AbstractZenmevelWindow window = AllWindows[index];
            if ( !window.ShouldBeDrawnNextGUIFrame )
                continue;
            if ( !window.ShouldConsumeMouseClicksWithinThemBeforeGameDoes )
                continue;

            if ( window.Bounds.Contains( Point ) )
                return true;
        }

        // The dropdown content is tested even when floating controls are hidden.
        if ( ExpandedDropdown != null )
        {
            if ( ExpandedDropdown.GetLastPopupContentBounds().Contains( Point ) )
            {
                return true;
            }
        }
        if ( !shouldShowFloatingControls )
            return false;

        for ( int index = 0; index < FloatingControls.Count; index++ )
        {
            AbstractZenmevelControl control = FloatingControls[index];
            if ( !control.IsVisible )
                continue;

            if ( control.childBounds.Contains( Point ) )
                return true;
        }
        return false;
    }
    public bool GetIsZenmevelPointWithinAShownWindow( ZenmevelPoint ZenmevelPoint )
    {
        return GetIsPointWithinAShownWindow( new Vector2( ZenmevelPoint.X, ZenmevelPoint.Y ) );
    }

    public void CloseExpandedDropdown()
    {
        ExpandedDropdown = null;
        ExpandedDropdownWindowID = -1;
    }


    public void AddLineToNextTooltip( string Line, TooltipLinePriorityType PriorityType )
    {
        AddLineToNextTooltip( Line, FontType.LightNormal, PriorityType, 0, 0 );
    }
    public void AddLineToNextTooltip( string Line, TooltipLinePriorityType PriorityType, int AnchorX, int AnchorY )
    {
        AddLineToNextTooltip( Line, FontType.LightNormal, PriorityType, AnchorX, AnchorY );
    }
    public void AddLineToNextTooltip( string Line, FontType Font, TooltipLinePriorityType PriorityType )
    {
        AddLineToNextTooltip( Line, Font, PriorityType, 0, 0 );
    }
    public void AddLineToNextTooltip( string Line, FontType Font, TooltipLinePriorityType PriorityType, int AnchorX, int AnchorY )
    {
        // The first non-dropdown line written in a pass wins; later non-dropdown lines are dropped
        // until DrawGUI clears NextToolTipText at the end of the pass. Dropdown item lines bypass
        // this and are appended.
        if ( PriorityType != TooltipLinePriorityType.DropdownItem &&
             NextToolTipText != null &&
             NextToolTipText != string.Empty )
        {
            //don't allow other tooltips to overwrite higher priority ones manually. in practice, this generally shouldn't matter,
            //but back buttons, right mouse clicks, and actual errors *ought* to be able to trump the less important ones
            return;
        }
        if ( PriorityType != TooltipLinePriorityType.DropdownItem &&
             RenderedExpandedDropdownLastFrame )
        {
            //if a dropdown is open, the per-control stuff doesn't matter
            return;
        }
        // An empty line returns before font and anchor are touched, so it can't change the
        // settings of text already queued. A null line is not rejected here.
        if ( Line == string.Empty ) return;
        // Font and anchor are overwritten by each accepted line, so the last accepted line decides
        // them for the whole tooltip.
        NextToolTipFont = Font;
        NextToolTipAnchorX = AnchorX;
        NextToolTipAnchorY = AnchorY;
        if ( NextToolTipText == null ||
             NextToolTipText.Length == 0 )
        {
            NextToolTipText = Line;
        }
        else
        {
            NextToolTipText = NextToolTipText + "\n" + Line;
        }
    }
    private void TooltipWindowFunctionCall( int WindowID )
    {
        //this is a call from Unity's GUI windowing stuff, which per-frame can involve any number of layout calls mixed in
        //the key thing is that even though this has to be inline with how that system tries to do things, we need our own
        //handling of the tooltips and their sizes that aren't 'controls'. Therefore, it can't be mixed with actual controls, and this is the one place in the code that
        //I don't use ZenmevelControlScaler to handle rendering. All the rest of that logic done for other controls and measuring their size does work, however.
        if ( Game.Instance.renderer == null )
            Game.Instance.renderer = new UnityRenderer(); //set this if we're in the mainmenu screen or editor

        // The text is copied from the next-tooltip fields during DrawGUI, and tooltipSize was
        // measured there with the same width, so drawing here uses the already computed size.
        if ( CurrentToolTipText != string.Empty &&
             CurrentToolTipText != null &&
             ContainsNonWhitespace( CurrentToolTipText ) )
        {
            Game.Instance.renderer.DrawGUIText( CurrentToolTipText,
                6,6, //label offset
                tooltipSize.Width, tooltipSize.Height,
                Color.white,
                CurrentToolTipFont );
        }
    }
    /// <summary>
    /// Only tab, newline and space count as whitespace; a carriage return or other blank character
    /// makes the text count as visible.
    /// </summary>
    private bool ContainsNonWhitespace( string text )
    {
        for ( int index = 0; index < text.Length; index++ )
        {
            char ch = text[index];
            switch ( ch )
            {
                case '\t':
                case '\n':
                case ' ':
                    break;
                default:
                    return true;
            }
        }
        return false;
    }

    public void ReportWindowIDAsHavingBeenDrawn( int WindowID )
    {
        //this is important, as you CANNOT pass Unity window IDs it hasn't been asked to draw in that frame, or it will report an error
        if ( !WindowIDsDrawnThisGUIFrame.Contains( WindowID ) )
        {
            WindowIDsDrawnThisGUIFrame.Add( WindowID );
        }
    }
    private void UpdateDrawnWindowIDListsForNewGUIFrame()
    {
        WindowIDsDrawnThisGUIFrame.Clear();
    }
    private bool GetIsReasonablySafeToPassToUnity( int WindowID )
    {
        bool foundFlagged = WindowIDsDrawnThisGUIFrame.Contains( WindowID );
        return foundFlagged;
    }
    private bool GetIsSafeToTreatAsNotVisible( int WindowID )
    {
        bool foundFlagged = WindowIDsDrawnThisGUIFrame.Contains( WindowID );
        return !foundFlagged;
    }

    public void ZenmevelBringToFront( int WindowID )
    {
        // Negative IDs, such as the -1 used for no dropdown or no tooltip, are never passed to
        // Unity.
        if ( WindowID >= 0 ) GUI.BringWindowToFront( WindowID );
    }
    public void ZenmevelBringToBack( int WindowID )
    {
        if ( WindowID >= 0 ) GUI.BringWindowToBack( WindowID );
    }


    /// <summary>
    /// This is meant to be used very, very, very, very carefully, if at ALL.  Like, once per window, definitely not once per control. I really don't want this becoming a thing.
    /// Basically not legal to use if you are in an OnGUI
    /// </summary>
    public void DrawTextViaRenderer( Rect Bounds, string Text, FontType FontType, bool CenterHorizontally, bool CenterVertically )
    {
        DrawTextViaRenderer( Bounds, Text, FontType, CenterHorizontally, CenterVertically, ColorMath.AlmostWhite );
    }

    /// <summary>
    /// Centering rounds to whole pixels: a 100 wide text in a 301 wide box at x 0 starts at 100.5,
    /// rounded to 100.
    /// </summary>
    public void DrawTextViaRenderer( Rect Bounds, string Text, FontType FontType, bool CenterHorizontally, bool CenterVertically, Color Inner )
    {
        ZenmevelSize textMeasurement = Game.Instance.renderer.MeasureGUIText( Text, FontType );
        int desiredX,
            desiredY;

        if ( CenterHorizontally )
            desiredX = (int)Mathf.Round( Bounds.x + ( ( Bounds.width - textMeasurement.Width ) / 2 ) );
        else
            desiredX = (int)Mathf.Round( Bounds.x );
        if ( CenterVertically )
            desiredY = (int)Mathf.Round( Bounds.y + ( ( Bounds.height - textMeasurement.Height ) / 2 ) );
        else
            desiredY = (int)Mathf.Round( Bounds.y );

        Game.Instance.renderer.DrawGUIText( Text,
            desiredX, desiredY,
            Bounds.width, Bounds.height,
            Inner, FontType );

    }
    public ZenmevelSize MeasureTextViaRenderer( string Text, FontType FontType )
    {
        return Game.Instance.renderer.MeasureGUIText( Text, FontType );
    }
    public ZenmevelSize MeasureTextViaRenderer( string Text, FontType FontType, int MaxWidth )
    {
        return Game.Instance.renderer.MeasureGUIText( Text, MaxWidth, FontType );
    }

    

    #region DrawGUI

    /// <summary>
    /// This is intended to be called from any class's OnGUI, so that we can render our (presumably custom) GUI in addition to anything that
    /// the class is already doing
    /// </summary>
    public void DrawGUI()
    {
        
        if ( !ShouldRenderAnyGUI ) return;



        Vector3 currentMousePosition = Event.current.mousePosition;
        
        bool isAnyInterruptWindowOpen = GetHasOpenInterruptWindow();

        // Floating controls are drawn across the whole screen, but not while a darkness or
        // interrupt window is open.
        if ( shouldShowFloatingControls &&
            !GetHasOpenDarknessWindow() &&
            !isAnyInterruptWindowOpen )
        {
            Rect box = new Rect( 0, 0, Game.Instance.ActualWidth, Game.Instance.ActualHeight );
            for ( int index = 0; index < FloatingControls.Count; index++ )
            {
                AbstractZenmevelControl control = FloatingControls[index];
                if ( !control.IsVisible )
                    continue;

                control.Render( box, FloatingControlsScrollArea, currentMousePosition );
            }
        }

        // The window layer lists are filled once, on the first DrawGUI call, after the windows'
        // singletons exist.
        if ( bottomLayerWindows.Count == 0 )
        {
            if ( GameButtonWindow.Instances.Count == 0 )
                GameButtonWindow.Initialize();

            bottomLayerWindows.Add( AlertsWindow.Instance );
            bottomLayerWindows.Add( MessagesWindow.Instance );
            bottomLayerWindows.Add( ResourceWindow.Instance );
            bottomLayerWindows.Add( PlanetarySummaryWindow.Instance );

            foreach ( AbstractZenmevelWindow window in GameButtonWindow.Instances )
            {
                bottomLayerWindows.Add( window );
            }

            bottomLayerWindows.Add( GameSmallButtonWindow.Instance );
            bottomLayerWindows.Add( SelectionDescriptionWindow.Instance );

            bottomLayerWindows.Add( LobbyOptions.Instance );
            bottomLayerWindows.Add( LobbyPlayer.Instance );

            //the game menu windows

            popupWindows.Add( InGameStatsWindow.Instance );
            popupWindows.Add( InGameMenu.Instance );
            popupWindows.Add( SaveGameMenu.Instance );
            popupWindows.Add( SettingsMenu.Instance );
            popupWindows.Add( InputBindingsMenu.Instance );
            popupWindows.Add( ChatPopup.Instance );
            popupWindows.Add( TextboxInputPopup.Instance );
            popupWindows.Add( PlanetNotesWindow.Instance );
            popupWindows.Add( PerPlayerControlsWindow.Instance );

            //the main menu windows
            popupWindows.Add( ProfileMenu.Instance );
            popupWindows.Add( EditProfileWindow.Instance );
            popupWindows.Add( DirectConnectWindow.Instance );
            popupWindows.Add( FindLANGameWindow.Instance );
            popupWindows.Add( LoadGameMenu.Instance );
            popupWindows.Add( UpdateProgress.Instance );
            popupWindows.Add( LicenseKeysWindow.Instance );

            popupWindows.Add( ContextMenuWindow.Instance );

            //other tooltip-ish things that appear as their own window
            psuedoTooltipWindows.Add( BonusShipTypeDetailWindow.Instance );
            psuedoTooltipWindows.Add( PlanetarySummaryItemDetailWindow.Instance );
            psuedoTooltipWindows.Add( ShipDetailWindow.Instance );
            psuedoTooltipWindows.Add( BuyTypeDetailWindow.Instance );
            psuedoTooltipWindows.Add( TechTypeDetailWindow.Instance );
            psuedoTooltipWindows.Add( PlanetDetailWindow.Instance );

            //the interrupt level of windows
            interruptWindows.Add( ConfirmPopup.Instance );
            interruptWindows.Add( ConnectionStatusWindow.Instance );
            interruptWindows.Add( Popup.Instance );
            interruptWindows.Add( LoadingWindow.Instance );
        }

        // Pre-GUI logic runs once per repaint, on the last OnGUI call before the actual repaint,
        // not on every pass.
        if ( Game.IsLastOnGUICallBeforeActualRepaint )
        {
            LoadingWindow.Instance.PerformPreGUILogic();
            LobbyPlayer.Instance.PerformPreGUILogic();
            LobbyOptions.Instance.PerformPreGUILogic();

            BonusShipTypeDetailWindow.Instance.PerformPreGUILogic();

            AlertsWindow.Instance.PerformPreGUILogic();
            MessagesWindow.Instance.PerformPreGUILogic();
            PlanetarySummaryWindow.Instance.PerformPreGUILogic();
            PlanetarySummaryItemDetailWindow.Instance.PerformPreGUILogic();
            ResourceWindow.Instance.PerformPreGUILogic();
            SelectionDescriptionWindow.Instance.PerformPreGUILogic();
            ShipDetailWindow.Instance.PerformPreGUILogic();
            BuyTypeDetailWindow.Instance.PerformPreGUILogic();
            TechTypeDetailWindow.Instance.PerformPreGUILogic();
            PlanetDetailWindow.Instance.PerformPreGUILogic();
            ManagePlayersMenu.Instance.PerformPreGUILogic();
            ContextMenuWindow.Instance.PerformPreGUILogic();
            MessageLogButtonWindow.Instance.PerformPreGUILogic();
            GalaxyMapHelperWindow.Instance.PerformPreGUILogic();
            for ( int index = 0; index < GameButtonWindow.Instances.Count; index++ )
            {
                GameButtonWindow window = GameButtonWindow.Instances[index];
                window.PerformPreGUILogic();
            }
            GameSmallButtonWindow.Instance.PerformPreGUILogic();
            MainMenu.Instance.PerformPreGUILogic();
        }

        bool shouldDrawWindowOver = true;

        //We sort by WindowID number: AlwaysOnTop always go later to be on top of things, modeless always go earlier to be below other regular stuff
        //In all other cases, we sort by WindowID number within the GUILayout.Window call, so we correspondingly need to call GUILayout.Window in
        //WindowID number order to avoid things on the same level popping (in reality, some very modal things like the tooltips and world map can be ignored
        //for this purpose, but we can worry about that issue at a later date)
        AllWindows.Sort( delegate ( AbstractZenmevelWindow Left, AbstractZenmevelWindow Right )
        {
            if ( Left.WindowID < Right.WindowID )
                return -1;
            if ( Left.WindowID > Right.WindowID )
                return 1;
            return 0;
        } );
        

        // The drawn-ID list is cleared only on the first OnGUI call of a GUI frame, so IDs
        // reported by any of the several OnGUI passes in that frame remain valid for the
        // bring-to-front calls later in the same frame.
        if ( Game.IsFirstOnGUICallOfGUIFrame )
        {
            UpdateDrawnWindowIDListsForNewGUIFrame();
        }


        //draw the actual windows and all their contents
        for ( int index = 0; index < AllWindows.Count; index++ )
        {
            AbstractZenmevelWindow window = AllWindows[index];

            // Reset happens only on the first pass and only while no interrupt window is open, so
            // an interrupt window leaves the previous non-interrupt drawn state untouched.
            if ( Game.IsFirstOnGUICallOfGUIFrame &&
                 !isAnyInterruptWindowOpen )
            {
                window.WasDrawnLastNonInterruptRepaint = false;
            }
            if ( window.ShouldBeDrawnNextGUIFrame )
            {
                // While any interrupt window is open, only interrupt windows are rendered; every
                // other shown window stays flagged but is skipped.
                if ( !isAnyInterruptWindowOpen ||
                     window.IsInterruptWindow )
                {
                    if ( window.NeedsPreShow )
                        window.PreShow();

                    //correct window position stuff
                    if ( window.Bounds.y < 0 )
                    {
                        window.SetY( 0 );
                    }
                    else if ( window.Bounds.y > Game.Instance.ActualHeight - 30 ) //minimum size limit
                    {
                        window.SetY( Game.Instance.ActualHeight - 30 );
                        }
                    if ( window.Bounds.x < 0 )
                    {
                        window.SetX( 0 );
                    }
                    else if ( window.Bounds.x > Game.Instance.ActualWidth - 30 ) //minimum size limit
                    {
                        window.SetX( Game.Instance.ActualWidth - 30 );
                    }

                    //actually draw the window
                    window.Render( currentMousePosition );

                    // Key events reach every window rendered in this pass, not only the focused
                    // one.
                    if ( Event.current.keyCode != KeyCode.None )
                    {
                        window.HandleKeyDown( Event.current.keyCode, Event.current.modifiers );
                    }

                    // An always-on-top window suppresses the dropdown and tooltip windows for this
                    // pass, because shouldDrawWindowOver gates both.
                    if ( window.IsAlwaysOnTop )
                        shouldDrawWindowOver = false;
                }
            }
        }



        // A dropdown is drawn over an interrupt window only when the window it was last drawn in
        // is itself an interrupt window.
        bool shouldDrawDropdownWindow = ( ( ExpandedDropdown != null ) &&
                                         ( !isAnyInterruptWindowOpen || ExpandedDropdown.LastDrawnInWindow.IsInterruptWindow ) &&
                                         ( shouldDrawWindowOver ) );

        bool shouldDrawTooltipWindow = ( ( NextToolTipText != null ) &&
                                        ( ContainsNonWhitespace( NextToolTipText ) ) &&
                                        ( shouldDrawWindowOver ) );

        //draw the dropdown window, if there is one
        if ( shouldDrawDropdownWindow )
        {
            // This flag is read by AddLineToNextTooltip on the next pass to reject non-dropdown
            // tooltip lines while a dropdown is showing.
            RenderedExpandedDropdownLastFrame = true;
            ExpandedDropdown.RenderPopupContent();
        }
        else
        {
            RenderedExpandedDropdownLastFrame = false;
        }

        //draw the tooltip, if there is one
        if ( shouldDrawTooltipWindow )
        {
            CurrentToolTipText = NextToolTipText;
            CurrentToolTipFont = NextToolTipFont;
            CurrentToolTipAnchorX = NextToolTipAnchorX;
            CurrentToolTipAnchorY = NextToolTipAnchorY;
            if ( Game.Instance.renderer == null )
                Game.Instance.renderer = new UnityRenderer(); //set this if we're in the mainmenu screen or editor


            // The tooltip takes a top-tier ID on first use; ReinitializeForNewGame resets both the
            // ID and the function, so a fresh ID is taken afterwards.
            if ( tooltipWindowFunction == null )
            {
                TooltipWindowID = GetNextWindowIDForTier( WindowOrderTier.Top );
                tooltipWindowFunction = new UnityEngine.GUI.WindowFunction( TooltipWindowFunctionCall );
            }

            // An anchor of exactly (0, 0) means no anchor; the overloads without anchor arguments
            // pass zeros, so a real anchor at the screen origin can't be expressed.
            bool isAnchored = ( CurrentToolTipAnchorX != 0 ) ||
                ( CurrentToolTipAnchorY != 0 );
            bool isRight = true;
            int maxSpace = -1;

            //we anchor off another window if the mouse is over it. but if not, we use the mouse cursor
            if ( !isAnchored )
            {
                bool anchorOnWindow = false;
                Rect anchorWindowRect = ZenmevelRectangle.UnityRect_Empty;
                // Tooltips are anchored beside the dropdown or context menu only when that window
                // was reported as drawn this GUI frame and the mouse is over it; otherwise the
                // mouse cursor is used.
                if ( !GetIsSafeToTreatAsNotVisible( ExpandedDropdownWindowID ) &&
                     ExpandedDropdownWindowBounds.Contains( currentMousePosition ) )
                {
                    anchorOnWindow = true;
                    anchorWindowRect = ExpandedDropdownWindowBounds;
                }
                else if ( !GetIsSafeToTreatAsNotVisible( ContextMenuWindow.Instance.WindowID ) )
                {
                    if ( ContextMenuWindow.Instance.Bounds.Contains( currentMousePosition ) )
                    {
                        anchorOnWindow = true;
                        anchorWindowRect = ContextMenuWindow.Instance.Bounds;
                    }
                }


                if ( anchorOnWindow )
                {
                    isAnchored = true;
                    //we pick which is the larger side of these, based on the current anchoring situation
                    int leftSpace = (int)anchorWindowRect.x - NECESSARY_SPACE_BETWEEN_SCREEN_EDGE_AND_WINDOW;
                    int rightSpace = Game.Instance.ActualWidth - NECESSARY_SPACE_BETWEEN_SCREEN_EDGE_AND_WINDOW - (int)anchorWindowRect.xMax;
                    if ( rightSpace > leftSpace )
                    {
                        CurrentToolTipAnchorX = (int)anchorWindowRect.xMax + 5;
                        isRight = false;
                        maxSpace = rightSpace;
                    }
                    else
                    {
                        CurrentToolTipAnchorX = (int)anchorWindowRect.x - 5;
                        isRight = true;
                        maxSpace = leftSpace;
                    }

                    CurrentToolTipAnchorY = (int)currentMousePosition.y;
                }
            }

            int innerWidth;
            if ( isAnchored )
            {
                //then we're anchored to a point, and should present the tooltip to one side of it
                if ( isRight )
                {
                    // Left-side placement ends the box 6 pixels before the anchor for a 250 wide
                    // body; it is recomputed from the measured width further down.
                    tooltipWindowBoxBounds.x = CurrentToolTipAnchorX - 250 - 6;
                }
                else
                {
                    tooltipWindowBoxBounds.x = CurrentToolTipAnchorX;
                }
                tooltipWindowBoxBounds.y = CurrentToolTipAnchorY + 30;
                innerWidth = 250;

                if ( maxSpace >= 0 && innerWidth > maxSpace )
                    innerWidth = maxSpace;
            }
            else
            {
                tooltipWindowBoxBounds.x = currentMousePosition.x - 6;
                tooltipWindowBoxBounds.y = currentMousePosition.y + 30;
                // Unanchored tooltips may use the width from the cursor to the screen edge minus 6
                // pixels padding on each side, but never less than 250. With x at 1500 on a 1920
                // screen that is 1920 - 1494 - 12 = 414.
                innerWidth = Game.Instance.ActualWidth - Mathf.RoundToInt( tooltipWindowBoxBounds.x ) - 6 - 6;
                if ( innerWidth < 250 )
                    innerWidth = 250;
            }

            tooltipSize = Game.Instance.renderer.MeasureGUIText( CurrentToolTipText,
                innerWidth, CurrentToolTipFont ); //6 pixels of padding

            // Tall tooltips are widened in steps of 500, 400 and 300 and measured again, but only
            // if the current width is smaller and any side limit from an anchor window allows it.
            // Only one step is tried, the first whose height threshold is exceeded.
            if ( tooltipSize.Height > 500 && innerWidth < 500 &&
                 ( maxSpace < 0 || maxSpace >= 500 ) )
            {
                innerWidth = 500;
                tooltipSize = Game.Instance.renderer.MeasureGUIText( CurrentToolTipText,
                    innerWidth, CurrentToolTipFont );
            }
            else if ( tooltipSize.Height > 400 && innerWidth < 400 &&
                      ( maxSpace < 0 || maxSpace >= 400 ) )
            {
                innerWidth = 400;
                tooltipSize = Game.Instance.renderer.MeasureGUIText( CurrentToolTipText,
                    innerWidth, CurrentToolTipFont );
            }
            else if ( tooltipSize.Height > 300 && innerWidth < 300 &&
                      ( maxSpace < 0 || maxSpace >= 300 ) )
            {
                innerWidth = 300;
                tooltipSize = Game.Instance.renderer.MeasureGUIText( CurrentToolTipText,
                    innerWidth, CurrentToolTipFont );
            }


            // The 6 pixel padding on each side matches the 6,6 label offset used in
            // TooltipWindowFunctionCall.
            tooltipWindowBoxBounds.width = tooltipSize.Width + 6 + 6; //magic number for spacing for now
            tooltipWindowBoxBounds.height = tooltipSize.Height + 6 + 6;


            if ( isAnchored )
            {
                if ( isRight )
                {
                    // When extending leftward, the box is pulled back so its right edge sits at
                    // the anchor point regardless of the measured width.
                    if ( tooltipWindowBoxBounds.xMax > CurrentToolTipAnchorX )
                    {
                        tooltipWindowBoxBounds.x = CurrentToolTipAnchorX - tooltipWindowBoxBounds.width;
                    }
                }
            }
            else
            {
                // Unanchored tooltips are shifted left to stay on screen; the bottom edge is
                // clamped for both cases next.
                if ( tooltipWindowBoxBounds.xMax > Game.Instance.ActualWidth )
                {
                    tooltipWindowBoxBounds.x = Game.Instance.ActualWidth - tooltipWindowBoxBounds.width;
                }
            }
            if ( tooltipWindowBoxBounds.yMax > Game.Instance.ActualHeight )
            {
                tooltipWindowBoxBounds.y = Game.Instance.ActualHeight - tooltipWindowBoxBounds.height;
            }


            // If the box ended up under the cursor region, it is flipped above the cursor with a
            // 30 pixel gap, unless that would push it off the top, in which case it stays
            // overlapping.
            if ( tooltipWindowBoxBounds.y < ( currentMousePosition.y + 30 ) ) //we're overlapping with the mouse cursor
            {
                float newYToUse = currentMousePosition.y - 30 - tooltipWindowBoxBounds.height;
                if ( newYToUse > 0 ) //unless we're overlapping this way, too
                {
                    tooltipWindowBoxBounds.y = newYToUse;
                }
            }
        }

        // Cleared every pass whether or not a tooltip was drawn, so tooltip lines must be added
        // again on each OnGUI pass to stay visible.
        NextToolTipText = string.Empty;

        if ( shouldDrawWindowOver )
        {

            // Make a window for the dropdown stuff, using its own ID because it NEEDS to be unique
            // This also has NO skin at present, which may or may not end up being an issue later.
            if ( shouldDrawDropdownWindow )
            {
                // The dropdown window keeps its own global ID and no skin; it is reported as drawn
                // so the bring-to-front call and the anchoring test can use it.
                GUI.Window( ExpandedDropdownWindowID,
                    ExpandedDropdownWindowBounds, ExpandedDropdownWindowFunction, string.Empty ); // dropdown window
                ReportWindowIDAsHavingBeenDrawn( ExpandedDropdownWindowID );
            }
            //render the tooltip box, too


            if ( shouldDrawTooltipWindow )
            {
                GUI.Window( TooltipWindowID,
                    tooltipWindowBoxBounds, tooltipWindowFunction, string.Empty, MainCameraLogic.Instance.CurrentSkin.customStyles[Game.STYLE_PANEL_TRANS] ); // tooltip box
                ReportWindowIDAsHavingBeenDrawn( TooltipWindowID );
            }
        }

        // Window reordering waits until more than 20 OnGUI calls have passed since focus returned.
        // Each ID is passed to Unity only if it was reported as drawn this GUI frame, because
        // Unity reports an error for a window ID it was not asked to draw.
        if ( Game.OnGUICallsSinceApplicationLastGotFocus > 20 )
        {


            // Order matters: tooltip then dropdown are raised, bottom tier lowered, then top tier
            // windows raised last so they end up above the tooltip and dropdown.
            if ( GetIsReasonablySafeToPassToUnity( TooltipWindowID ) )
                ZenmevelBringToFront( TooltipWindowID );
            if ( GetIsReasonablySafeToPassToUnity( ExpandedDropdownWindowID ) )
                ZenmevelBringToFront( ExpandedDropdownWindowID );
            for ( int index = 0; index < AllWindows.Count; index++ )
            {
                AbstractZenmevelWindow window = AllWindows[index];
                if ( window.OrderingTier == WindowOrderTier.Bottom )
                {
                    if ( GetIsReasonablySafeToPassToUnity( window.WindowID ) )
                        ZenmevelBringToBack( window.WindowID );
                }
            }
            for ( int index = 0; index < AllWindows.Count; index++ )
            {
                AbstractZenmevelWindow window = AllWindows[index];
                if ( window.OrderingTier == WindowOrderTier.Top )
                {
                    if ( GetIsReasonablySafeToPassToUnity( window.WindowID ) )
                        ZenmevelBringToFront( window.WindowID );
                }
            }
        }

        if ( Game.IsLastOnGUICallBeforeActualRepaint )
        {
            DeltaTimeSinceLastRepaint = 0f;
        }
    }
    #endregion

    public void ReinitializeForNewGame()
    {
        LocalMessages.Clear();
        for ( int index = 0; index < AllWindows.Count; index++ )
        {
            AbstractZenmevelWindow window = AllWindows[index];
            window.ReinitializeForNewGame();

            // The lobby windows stay visible across a new game; all others are hidden.
            if ( window != LobbyOptions.Instance &&
                 window != LobbyPlayer.Instance )
            {
                window.ShouldBeDrawnNextGUIFrame = false;
            }
        }
        TooltipWindowID = -1;
        tooltipWindowFunction = null;
        CloseExpandedDropdown();
        MapButtonContextMenuItemSet.Instance.ForcingMinimapOpen = false;
    }
    public bool HasNewMessage
    {
        get
        {
            for ( int index = 0; index < LocalMessages.Count; index++ )
            {
                TextLine tl = LocalMessages[index];
                if ( tl.IsNew )
                    return true;
            }
            return false;
        }
    }
    public void AddLocalMessage( TextLine MessageTextLine )
    {
        // New messages are marked new and flag the stats window so its log display can show that
        // chat arrived.
        MessageTextLine.IsNew = true;
        LocalMessages.Add( MessageTextLine );
        InGameStatsWindow.Instance.ChatLineHasComeInSinceLastLogDisplay = true;
    }
    public void AddLocalMessage( string MessageText )
    {
        TextLine line = new TextLine( string.Empty, MessageText, FontType.LightNormal, ColorMath.LightBlue );
        AddLocalMessage( line );
    }
}
