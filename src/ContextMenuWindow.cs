/*
 * Shows a draggable, top-tier context menu whose rows come either from a fixed item list or from a
 * ContextMenuItemSet that rebuilds its own items. Show and SwitchTo choose the source, empty the
 * button set, resize and clamp the window to the screen. Each frame PerformPreGUILogic may veto
 * drawing, and then SubclassPreRender asks the current set to fill the button set, forcing a full
 * rebuild when the set differs from the one drawn last frame. The window also holds multi-stage
 * input state (destination, circle points, painted areas, text prompt, snap flags) that item sets
 * such as SpecialMoveContextMenuItemSet write and read, and this state is cleared whenever the
 * window hides or the set changes. Clicks reach ContextMenuItem.HandleClick through the button-set
 * delegate, with mouse-button flags taken from the current Unity event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public class ContextMenuWindow : AbstractZenmevelWindow
{
    #region instance methods
    /// <summary>
    /// Private, so the static Instance is the only window; it sits in the top order tier and can be
    /// dragged.
    /// </summary>
    private ContextMenuWindow() : base( WindowOrderTier.Top )
    {
        this.AllowsDragging = true;
    }
    #region subclassing
    #region instance
    /// <summary>
    /// Shared singleton, reached directly by item sets and click delegates to hide the window,
    /// switch sets or read the shared input fields.
    /// </summary>
    public static ContextMenuWindow Instance = new ContextMenuWindow();
    #endregion

    #region reinitialization
    /// <summary>
    /// Resets the same fields as ClearMultiStageInputFields, and also nulls Menu and lastDrawnMenu,
    /// so the first render in the new game counts as a menu change.
    /// </summary>
    protected override void SubclassReinitializeForNewGame()
    {
        this.Menu = null;
        this.lastDrawnMenu = null;

        this.ShouldDrawDestination = false;
        this.SettingDestination = false;
        this.DestinationPoint = ZenmevelPoint.Create( 0, 0 );

        this.ShouldDrawArcRadius = false;
        this.SettingCircleOrigin = false;
        this.CircleOrigin = ZenmevelPoint.Create( 0, 0 );
        this.SettingPointOnCircle = false;
        this.PointOnCircle = ZenmevelPoint.Create( 0, 0 );

        this.ShouldDrawPaintedAreas = false;
        this.PaintedAreas.Clear();
        
        this.TextReceivingDelegate = null;
        this.TextReceivingPrompt = null;

        this.ShouldCheckForSnap = false;
        this.ShouldCheckForSnapIfShiftKeyHeld = false;
        this.SnapToSignificantObject = false;
    }
    #endregion

    #region buttons and post-load

    /// <summary>
    /// Cap on visible rows; at 26 pixels per row the list is at most 20 * 26 = 520 pixels tall.
    /// </summary>
    private const int maxButtonsToShowAtOnce = 20;
    private ZenmevelButtonSet<ContextMenuItem> buttonSet;
    protected override void SubclassInit()
    {
        // Button set is 400 wide with 26-pixel rows. The click delegate turns Unity's current
        // mouse button index (0 left, 1 right, 2 middle) into ContextMenuClickData, so only one of
        // the three flags is set per click; the double-click flag is passed through as given. The
        // content delegate builds each row from the item's display string.
        this.buttonSet = this.AddButtonSet<ContextMenuItem>( 400, maxButtonsToShowAtOnce * 26, 26, null,
                delegate( ContextMenuItem Item, bool IsDoubleClick )
                {
                    Item.HandleClick( ContextMenuClickData.Create( UnityEngine.Event.current.button == 0, IsDoubleClick, UnityEngine.Event.current.button == 1, UnityEngine.Event.current.button == 2 ) );
                },
                delegate( ContextMenuItem Item )
                {
                    return ZenmevelGUIContent.GetNextFree( Item.GetStringForDisplay() );
                } );
        // Mouseover is handed to the item; the base ContextMenuItem implementation does nothing.
        this.buttonSet.SetItemMouseoverDelegate(
                delegate( ContextMenuItem Item )
                {
                    Item.HandleMouseover();
                } );
        // Same call Resize ends with, made once the button set exists.
        this.SetFromControls();
    }
    #endregion

    #region refreshing menu
    /// <summary>
    /// When the window is hidden, lastDrawnMenu is nulled so that reshowing any set forces a full
    /// rebuild, and the multi-stage input is cleared so no stale destination or snap state
    /// survives. When it is meant to be shown, it cancels itself with no game, in the lobby, during
    /// chart export, at game start, or while a HUD-suppressing window is open; the clearing then
    /// happens on the next frame through the first branch.
    /// </summary>
    public override void PerformPreGUILogic()
    {
        if ( !this.ShouldBeDrawnNextGUIFrame )
        {
            this.lastDrawnMenu = null;
            this.ClearMultiStageInputFields();
            return;
        }
        else
        {
            if ( Game.Instance == null
                    || Game.Instance.InLobby
                    || Game.Instance.IsExportingUnitRelativeChart
                    || Game.Instance.RunStatus == RunStatus.GameStart
                    || ZenmevelGUIManager.Instance.GetHasOpenGameHUDSuppressingWindow() )
            {
                this.ShouldBeDrawnNextGUIFrame = false;
            }
        }
    }
    #endregion

    #region rendering
    protected override void SubclassPreShow()
    {
    }
    protected override bool SubclassPreRender()
    {
        // Only a set-backed menu is refreshed here; a plain list from Show(List) leaves Menu null
        // and keeps its items as given.
        if ( this.Menu != null )
        {
            // The flag is true on the first frame after a switch or reshow, because Menu then
            // differs from lastDrawnMenu; on later frames the set decides for itself whether to
            // rebuild.
            this.Menu.PopulateButtonSet( this.buttonSet, this.Menu != this.lastDrawnMenu );

            // For example, the top-level selection set clears its items when nothing is selected,
            // so the window hides itself and this frame is skipped.
            if ( this.buttonSet.GetItems().Count <= 0 )
            {
                //no contents, so cancel the frame
                this.ShouldBeDrawnNextGUIFrame = false;
                return false;
            }

            // The row count may have changed, so the height is recomputed and the current position
            // is clamped again with the new size.
            this.Resize(); //need to do a resize to fit the new count of stuff
            this.TryForPosition( (int)this.Bounds.x, (int)this.Bounds.y, false );
        }
        // Recorded so that next frame passes false to PopulateButtonSet unless Menu is changed in
        // between.
        this.lastDrawnMenu = this.Menu;
        return true;
    }
    #endregion

    #endregion

    #region showing menu
    /// <summary>
    /// Shows a fixed list: Menu is set to null so SubclassPreRender never repopulates it, and the
    /// multi-stage input is always cleared.
    /// </summary>
    public void Show( int DesiredX, int DesiredY, List<ContextMenuItem> MenuItems, bool PositionIsForBottomLeft )
    {
        // Initializes the window first if needed, because the steps below use the button set.
        if ( !this.HasInitialized )
            this.PreShow();

        this.ClearMultiStageInputFields();

        this.Menu = null; //no set to use
        this.buttonSet.ClearItems();
        this.buttonSet.SetItems( MenuItems );

        this.Resize();
        this.TryForPosition( DesiredX, DesiredY, PositionIsForBottomLeft );
        this.ShouldBeDrawnNextGUIFrame = true;
    }
    public void Show( int DesiredX, int DesiredY, ContextMenuItemSet Menu, bool PositionIsForBottomLeft )
    {
        if ( !this.HasInitialized )
            this.PreShow();

        // Input state is cleared only when switching to a different set, so reshowing the same set
        // keeps an in-progress destination or toggles.
        if ( this.Menu != Menu )
            this.ClearMultiStageInputFields();

        this.Menu = Menu;
        // Left empty, so Resize sizes to one row here; the first render fills the rows and resizes
        // again.
        this.buttonSet.ClearItems(); //the set itself will populate things
        
        this.Resize();
        this.TryForPosition( DesiredX, DesiredY, PositionIsForBottomLeft );
        this.ShouldBeDrawnNextGUIFrame = true;
    }
    /// <summary>
    /// Switches to only showing the given menu. This is meant to be safe to do
    /// while the current menu is open.
    /// </summary>
    public void SwitchTo( ContextMenuItemSet Menu )
    {
        if ( !this.HasInitialized )
            this.PreShow();

        // isNew is true only when no set was active, including after a plain-list Show; only then
        // is the window placed at the mouse, otherwise it stays where it is.
        bool isNew = false;
        if ( this.Menu == null )
            isNew = true;

        if ( this.Menu != Menu )
            this.ClearMultiStageInputFields();

        this.Menu = Menu;
        this.buttonSet.ClearItems(); //the set itself will populate things

        this.Resize();
        if ( isNew )
            this.TryForPosition( ZenmevelMouseInput.NonGUIInstance.ScreenPoint.X, ZenmevelMouseInput.NonGUIInstance.ScreenPoint.Y, false );

        this.ShouldBeDrawnNextGUIFrame = true;
    }
    /// <summary>
    /// Opens the top-level selection menu only when nothing is already drawn, the game is past
    /// start, and at least one object is selected.
    /// </summary>
    public void ShowDefaultIfAny( int DesiredX, int DesiredY, bool PositionIsForBottomLeft )
    {
        if ( this.ShouldBeDrawnNextGUIFrame )
            return;
        if ( Game.Instance.RunStatus == RunStatus.GameStart )
            return;

        if ( Game.Instance.selectedObjs != null && Game.Instance.selectedObjs.Count > 0 )
        {
            Show( DesiredX, DesiredY, GenericForegroundObjectTopLevelContextMenuItemSet.Instance, PositionIsForBottomLeft );
        }
    }
    #endregion

    #region positioning

    /// <summary>
    /// Row count is clamped to 1..20 before sizing: 0 items gives 26 pixels, 7 gives 182, 35 gives
    /// 520.
    /// </summary>
    private void Resize()
    {
        int heightCount = this.buttonSet.GetItems().Count;
        if ( heightCount > maxButtonsToShowAtOnce )
            heightCount = maxButtonsToShowAtOnce;
        if ( heightCount < 1 )
            heightCount = 1;
        this.buttonSet.SetHeight( heightCount * 26 );

        this.SetFromControls();
    }
    /// <summary>
    /// Keeps a 10-pixel margin from the right and bottom edges by shifting the window left or up.
    /// Example: width 400, X 1700, ActualWidth 1920 gives right 2100, overflow 2100 - 1910 = 190,
    /// so newX is 1510. With PositionIsForBottomLeft, Y is treated as the bottom edge, so the
    /// height is subtracted before the bottom check.
    /// </summary>
    private void TryForPosition( int X, int Y, bool PositionIsForBottomLeft )
    {
        int width = (int)this.Bounds.width;

        int newX = X;
        int right = newX + width;
        int rightOverflow = right - ( Game.Instance.ActualWidth - 10 );
        if ( rightOverflow > 0 )
        {
            newX -= rightOverflow;
        }
        int height = (int)this.Bounds.height;

        int newY = Y;

        if ( PositionIsForBottomLeft )
        {
            newY -= height;
        }

        int bottom = newY + height;
        int bottomOverflow = bottom - ( Game.Instance.ActualHeight - 10 );
        if ( bottomOverflow > 0 )
        {
            newY -= bottomOverflow;
        }

        this.SetPosition( newX, newY );
    }
    #endregion

    #region maintaining other state

    /// <summary>
    /// Menu is the active set, or null when a plain list is shown; lastDrawnMenu is the set seen at
    /// the last render and is used to detect switches.
    /// </summary>
    public ContextMenuItemSet Menu;
    private ContextMenuItemSet lastDrawnMenu;

    /// <summary>
    /// Multi-stage input shared with item sets; the special move set, for instance, turns on
    /// destination drawing and reads DestinationPoint when issuing orders.
    /// </summary>
    public bool ShouldDrawDestination;
    public bool SettingDestination;
    public bool ShouldDrawArcRadius;
    public bool SettingCircleOrigin;
    public bool SettingPointOnCircle;
    public bool ShouldDrawPaintedAreas;
    public ContextMenuCaptureTextInputDelegate TextReceivingDelegate;
    public string TextReceivingPrompt;
    public bool ShouldCheckForSnap;
    public bool ShouldCheckForSnapIfShiftKeyHeld;
    public bool SnapToSignificantObject;

    public ZenmevelPoint DestinationPoint = ZenmevelPoint.Create( 0, 0 );
    public ZenmevelPoint CircleOrigin = ZenmevelPoint.Create( 0, 0 );
    public ZenmevelPoint PointOnCircle = ZenmevelPoint.Create( 0, 0 );
    /// <summary>
    /// Readonly, so it is cleared in place rather than replaced.
    /// </summary>
    public readonly List<ZenmevelRectangle> PaintedAreas = new List<ZenmevelRectangle>();

    /// <summary>
    /// Called when the window hides, on every plain-list Show, and whenever a different set becomes
    /// active.
    /// </summary>
    private void ClearMultiStageInputFields()
    {
        this.ShouldDrawDestination = false;
        this.SettingDestination = false;
        this.DestinationPoint = ZenmevelPoint.Create( 0, 0 );
        
        this.ShouldDrawArcRadius = false;
        this.SettingCircleOrigin = false;
        this.CircleOrigin = ZenmevelPoint.Create( 0, 0 );
        this.SettingPointOnCircle = false;
        this.PointOnCircle = ZenmevelPoint.Create( 0, 0 );

        this.ShouldDrawPaintedAreas = false;
        this.PaintedAreas.Clear();
        
        this.TextReceivingDelegate = null;
        this.TextReceivingPrompt = null;

        this.ShouldCheckForSnap = false;
        this.ShouldCheckForSnapIfShiftKeyHeld = false;
        this.SnapToSignificantObject = false;
    }

    #endregion

    #region handling events
    /// <summary>
    /// Forwards a mouse-down outside the window to the active set; true means the set consumed it.
    /// With no set nothing is consumed.
    /// </summary>
    public bool CheckOutsideMouseDownEvent( ClickType ClickType )
    {
        if ( this.Menu != null )
        {
            if ( this.Menu.CheckOutsideMouseDownEvent( ClickType ) )
                return true;
        }

        return false;
    }

    #endregion

    #region some popup lists

    /// <summary>
    /// Fills the popup listbox with one entry per GalaxyDisplayMode from Normal up to, but not
    /// including, Length, each labelled by looking up the enum name. Bounds are recalculated before
    /// EndAddingItems opens the list at the given point.
    /// </summary>
    public void ShowGalaxyDisplayContextMenu( ZenmevelPoint WindowOpeningPoint )
    {
        Game.Instance.PopupListbox.StartAddingItems( Language.MMapModes, false, null );
        for ( GalaxyDisplayMode i = GalaxyDisplayMode.Normal; i < GalaxyDisplayMode.Length; i++ )
        {
            Game.Instance.PopupListbox.AddItem( new GameListboxItem( ListboxItemType.ChangeGalaxyDisplay,
                        i, null, Language.CurrentGalaxyDisplay.GetValue( i.ToString() ) ) );
        }
        Game.Instance.PopupListbox.RecalculateBounds();
        Game.Instance.PopupListbox.EndAddingItems( WindowOpeningPoint, false );
    }
    /// <summary>
    /// Same pattern as the display-mode list, over GalaxyDisplayFilter values from All up to, but
    /// not including, Length.
    /// </summary>
    public void ShowGalaxyFilterContextMenu( ZenmevelPoint WindowOpeningPoint )
    {
        Game.Instance.PopupListbox.StartAddingItems( Language.MMapFilters, false, null );
        for ( GalaxyDisplayFilter i = GalaxyDisplayFilter.All; i < GalaxyDisplayFilter.Length; i++ )
        {
            Game.Instance.PopupListbox.AddItem( new GameListboxItem( ListboxItemType.ChangeGalaxyFilter,
                        i, null, Language.CurrentGalaxyDisplayFilter.GetValue( i.ToString() ) ) );
        }
        Game.Instance.PopupListbox.RecalculateBounds();
        Game.Instance.PopupListbox.EndAddingItems( WindowOpeningPoint, false );
    }

    #endregion

    #endregion
}

/// <summary>
/// One row of the menu; its display string is asked for when the button set builds the row's
/// content.
/// </summary>
public abstract class ContextMenuItem
{
    public abstract void HandleClick( ContextMenuClickData ClickData );
    public abstract string GetStringForDisplay();
    protected ContextMenuItem()
    {
    }
    public virtual void HandleMouseover()
    {
    }
}

public abstract class ContextMenuItemSet
{
    #region instance creation
    /// <summary>
    /// Built lazily on first request and then reused; it holds three set singletons, and
    /// MapButtonContextMenuItemSet is not among them.
    /// </summary>
    private static List<ContextMenuItemSet> instances = null;
    public static List<ContextMenuItemSet> GetInstances()
    {
        if ( instances == null )
        {
            instances = new List<ContextMenuItemSet>();
            instances.Add( SpecialUnloadContextMenuItemSet.Instance );
            instances.Add( GenericForegroundObjectTopLevelContextMenuItemSet.Instance );
            instances.Add( SpecialMoveContextMenuItemSet.Instance );
        }
        return instances;
    }
    #endregion
    /// <summary>
    /// Each concrete set assigns its own InputContext in its constructor.
    /// </summary>
    public InputContext InputContext;
    /// <summary>
    /// Returns true when MenuItems was rebuilt, which tells PopulateButtonSet to copy the items
    /// again.
    /// </summary>
    public abstract bool Refresh( bool ForceFullRefresh );
    public abstract void PopulateButtonSet( ZenmevelButtonSet<ContextMenuItem> ButtonSet, bool ForceFullRefresh );
    //this returns true if the message was handled and should not be passed along to anyone else
    public virtual bool CheckOutsideMouseDownEvent( ClickType ClickType )
    {
        return false;
    }
    protected ContextMenuItemSet()
    {
    }
}
public abstract class ContextMenuItemSet<ItemType> : ContextMenuItemSet
    where ItemType : ContextMenuItem
{
    public readonly List<ItemType> MenuItems = new List<ItemType>();
    /// <summary>
    /// Refresh runs first on every call so the set can update its own state; the button set is
    /// refilled only when Refresh reports a rebuild or a refresh is forced, and otherwise keeps its
    /// rows.
    /// </summary>
    public override void PopulateButtonSet( ZenmevelButtonSet<ContextMenuItem> ButtonSet, bool ForceFullRefresh )
    {
        if ( this.Refresh( ForceFullRefresh ) || ForceFullRefresh )
        {
            ButtonSet.ClearItems();
            foreach ( ItemType Item in this.MenuItems )
            {
                ButtonSet.AddItem( Item );
            }
        }
    }
    protected ContextMenuItemSet()
    {
    }
}
#region general menu items
/// <summary>
/// Wraps a popup listbox item so it can be shown as a context menu row.
/// </summary>
public class LegacyPopupListboxContextMenuItem : ContextMenuItem
{
    private readonly GameListboxItem internalItem;
    public LegacyPopupListboxContextMenuItem( GameListboxItem Item )
    {
        this.internalItem = Item;
    }
    public override void HandleClick( ContextMenuClickData ClickData )
    {
        // Only the left-click flag is passed on; when the wrapped item reports the click as
        // handled, the popup listbox is emptied.
        if ( this.internalItem.DoTypeClicked( ClickData.IsLeftClick ) )
            Game.Instance.PopupListbox.ClearItems();
    }
    public override string GetStringForDisplay()
    {
        return this.internalItem.Text;
    }
}
#endregion

#region specific sets
public class GenericForegroundObjectTopLevelContextMenuItemSet : ContextMenuItemSet<ContextMenuItem>
{
    #region instance creation
    /// <summary>
    /// Singleton; its constructor binds the top-level selection input context.
    /// </summary>
    public readonly static GenericForegroundObjectTopLevelContextMenuItemSet Instance = new GenericForegroundObjectTopLevelContextMenuItemSet();
    private GenericForegroundObjectTopLevelContextMenuItemSet()
    {
        this.InputContext = InputContext.ContextMenu_Selection_TopLevel;
    }
    #endregion
    #region getting the items
    /// <summary>
    /// With an empty selection, items are cleared and true is returned, so the button set empties
    /// and the window hides itself. With a selection, items are built only on a forced refresh, so
    /// the list is built once per show or switch.
    /// </summary>
    public override bool Refresh( bool ForceFullRefresh )
    {
        List<ForegroundObject> selected = Game.Instance.selectedObjs;
        if ( selected == null || selected.Count == 0 )
        {
            this.MenuItems.Clear();
            return true;
        }

        if ( ForceFullRefresh )
        {
            this.MenuItems.Clear();

            this.MenuItems.Add( new KeyBindContextMenuItem( KeyBind.SelectionContextMenuTop_OpenMoveContextMenu, Language.Current.GetValue( "ContextMenu_SpecialMove" ) ) );
            this.MenuItems.Add( new KeyBindContextMenuItem( KeyBind.SelectionContextMenuTop_Stop, Language.Current.GetValue( "ContextMenu_Stop" ) ) );

            bool hasScouts = false;
            bool hasExtractors = false;
            bool hasEligibleForConstructionTemplates = false;
            // An object counts as an extractor when it has positive knowledge production and can
            // move. The scan stops early once all three flags are set.
            foreach ( ForegroundObject obj in selected )
            {
                if ( obj.UnitData.IsScout )
                    hasScouts = true;
                if ( obj.UnitData.IsEligibleForConstructionTemplates )
                    hasEligibleForConstructionTemplates = true;
                if ( obj.UnitData.BaseKnowledgeProduction > 0 && obj.UnitData.MoveSpeed > 0 )
                    hasExtractors = true;
                if ( hasScouts && hasEligibleForConstructionTemplates && hasExtractors )
                    break; //nothing more for us to gain by iterating them
            }

            if ( hasScouts )
                this.MenuItems.Add( new KeyBindContextMenuItem( KeyBind.SelectionContextMenuTop_SetAutoExplore, Language.Current.GetValue( "ContextMenu_SetAutoExplore" ) ) );

            if ( hasExtractors )
                this.MenuItems.Add( new KeyBindContextMenuItem( KeyBind.SelectionContextMenuTop_SetAutoGatherKnowledge, Language.Current.GetValue( "ContextMenu_SetAutoGatherKnowledge" ) ) );

            this.MenuItems.Add( new KeyBindContextMenuItem( KeyBind.SelectionContextMenuTop_OpenReferenceForShip, KeyBindData.GetDataForBind( KeyBind.SelectionContextMenuTop_OpenReferenceForShip ).Name ) );
            
            {
                //figure out what they're fighting, if anything
                ForegroundObject whatIFight = null;
                // A target-reference row is added when some selected object has a kill target
                // whose Type is not None; the scan stops at the first such object.
                for ( int i = 0; i < Game.Instance.selectedObjs.Count; i++ )
                {
                    ForegroundObject fgo = Game.Instance.selectedObjs[i];
                    if ( fgo.ObjectToKill != null && fgo.ObjectToKill.Type != ForegroundObjectType.None )
                    {
                        whatIFight = fgo.ObjectToKill;
                        break;
                    }
                }
                if ( whatIFight != null )
                    this.MenuItems.Add( new KeyBindContextMenuItem( KeyBind.SelectionContextMenuTop_OpenReferenceForTarget, KeyBindData.GetDataForBind( KeyBind.SelectionContextMenuTop_OpenReferenceForTarget ).Name ) );
            }

            return true;
        }
        return false;
    }
    #endregion
}

public class MapButtonContextMenuItemSet : ContextMenuItemSet<ContextMenuItem>
{
    /// <summary>
    /// Set true by the minimap row; nothing in this class clears it.
    /// </summary>
    public bool ForcingMinimapOpen = false;

    #region instance creation
    public readonly static MapButtonContextMenuItemSet Instance = new MapButtonContextMenuItemSet();
    private MapButtonContextMenuItemSet()
    {
        this.InputContext = InputContext.ContextMenu_MapButton;
    }
    #endregion
    #region getting the items
    /// <summary>
    /// Always returns false, so PopulateButtonSet copies items only on forced refreshes, that is,
    /// on the first frame after a show or switch. Planet view gets minimap and galaxy-map rows, and
    /// galaxy view gets a planet-view row. Each delegate checks the view again at click time
    /// because the view can change while the menu stays open.
    /// </summary>
    public override bool Refresh( bool ForceFullRefresh )
    {
        if ( ForceFullRefresh )
        {
            this.MenuItems.Clear();

            if ( !Game.Instance.ShowGalaxyView )
            {
                //these two are planet view only, so add only to the planet view
                this.MenuItems.Add( new ClickDelegateContextMenuItem( delegate( ContextMenuClickData ClickData )
                    {
                        if ( !Game.Instance.ShowGalaxyView )
                        {
                            Game.Instance.PlaySound( "TabChange", SoundType.Interface );
                            ForcingMinimapOpen = true;
                            ContextMenuWindow.Instance.ShouldBeDrawnNextGUIFrame = false;
                        }
                    }, Language.Current.GetValue("ContextMenu_Minimap") ) );
                this.MenuItems.Add( new ClickDelegateContextMenuItem( delegate( ContextMenuClickData ClickData )
                    {
                        if ( !Game.Instance.ShowGalaxyView )
                        {
                            Game.Instance.PlaySound( "TabChange", SoundType.Interface );
                            Game.Instance.SwitchBetweenPlanetAndGalaxyView();
                            ContextMenuWindow.Instance.ShouldBeDrawnNextGUIFrame = false;
                        }
                    }, Language.Current.GetValue("ContextMenu_OpenGalaxyMap") ) );
            }
            else
            {
                this.MenuItems.Add( new ClickDelegateContextMenuItem( delegate( ContextMenuClickData ClickData )
                    {
                        if ( Game.Instance.ShowGalaxyView )
                        {
                            Game.Instance.PlaySound( "TabChange", SoundType.Interface );
                            Game.Instance.SwitchBetweenPlanetAndGalaxyView();
                            ContextMenuWindow.Instance.ShouldBeDrawnNextGUIFrame = false;
                        }
                    }, Language.Current.GetValue("ContextMenu_PlanetView") ) );
            }
        }
        return false;
    }
    #endregion
}

public class SpecialMoveContextMenuItemSet : ContextMenuItemSet<ContextMenuItem>
{
    #region instance creation
    public readonly static SpecialMoveContextMenuItemSet Instance = new SpecialMoveContextMenuItemSet();
    private SpecialMoveContextMenuItemSet()
    {
        this.InputContext = InputContext.ContextMenu_SpecialMove;
    }
    #endregion
    #region getting the items
    /// <summary>
    /// A forced refresh turns on destination drawing, resets the destination, and loads the move
    /// flags from the selected ships unless modes are being remembered. Otherwise items are rebuilt
    /// only when one of the seven flags differs from its snapshot. For example, toggling
    /// IsQueuedMove from false to true makes it differ from LastIsQueuedMove, so the queued row is
    /// rebuilt with its "*" marker.
    /// </summary>
    public override bool Refresh( bool ForceFullRefresh )
    {
        List<ForegroundObject> selected = Game.Instance.selectedObjs;
        if ( selected == null || selected.Count == 0 )
        {
            this.MenuItems.Clear();
            return true;
        }

        bool doFullRefresh;
        if ( ForceFullRefresh )
        {
            doFullRefresh = true;
            ContextMenuWindow.Instance.ShouldDrawDestination = true;
            ContextMenuWindow.Instance.DestinationPoint = ZenmevelPoint.Create( 0, 0 );
            if ( !this.IsRememberingModes )
                Game.Instance.SetMoveFlagsFromSelectedShips( out this.IsGroupMove, out this.IsFormationMove, out this.IsAttackMove, out this.IsFreeRoamingDefenderMove );
        }
        else
        {
            doFullRefresh = this.LastIsGroupMove != this.IsGroupMove
                || this.LastIsFormationMove != this.IsFormationMove
                || this.LastIsAttackMove != this.IsAttackMove
                || this.LastIsFreeRoamingDefenderMove != this.IsFreeRoamingDefenderMove
                || this.LastIsQueuedMove != this.IsQueuedMove
                || this.LastIsCatchingRightClicks != this.IsCatchingRightClicks
                || this.LastIsRememberingModes != this.IsRememberingModes
            ;
        }

        // The snapshot is taken after the comparison, so the next frame compares against this
        // frame's values.
        this.LastIsGroupMove = this.IsGroupMove;
        this.LastIsFormationMove = this.IsFormationMove;
        this.LastIsAttackMove = this.IsAttackMove;
        this.LastIsFreeRoamingDefenderMove = this.IsFreeRoamingDefenderMove;
        this.LastIsQueuedMove = this.IsQueuedMove;
        this.LastIsCatchingRightClicks = this.IsCatchingRightClicks;
        this.LastIsRememberingModes = this.IsRememberingModes;

        if ( doFullRefresh )
        {
            this.MenuItems.Clear();

            this.MenuItems.Add( new KeyBindContextMenuItem( KeyBind.ContextMenu_Move_SetDestination, Language.Current.GetValue( "ContextMenu_SetDestination" ) ) );
            // A leading "*" marks each toggle that is currently on.
            this.MenuItems.Add( new KeyBindContextMenuItem( KeyBind.ContextMenu_Move_ToggleGroupMove, ( this.IsGroupMove ? "*" : string.Empty ) + Language.Current.GetValue( "ContextMenu_GroupMove" ) ) );
            this.MenuItems.Add( new KeyBindContextMenuItem( KeyBind.ContextMenu_Move_ToggleFormationMove, ( this.IsFormationMove ? "*" : string.Empty ) + Language.Current.GetValue( "ContextMenu_FormationMove" ) ) );
            // Stance label precedence: free-roaming defender, then attack, then fire-while-moving;
            // the order Fill uses the same precedence.
            this.MenuItems.Add( new KeyBindContextMenuItem( KeyBind.ContextMenu_Move_ToggleMoveStance, Language.Current.GetValue( this.IsFreeRoamingDefenderMove ? "ContextMenu_FreeRoamingDefenderMove" : this.IsAttackMove ? "ContextMenu_AttackMove" : "ContextMenu_FireWhileMoving" ) ) );
            this.MenuItems.Add( new KeyBindContextMenuItem( KeyBind.ContextMenu_Move_ToggleQueuedMove, ( this.IsQueuedMove ? "*" : string.Empty ) + Language.Current.GetValue("ContextMenu_QueuedMove")) );
            this.MenuItems.Add( new KeyBindContextMenuItem( KeyBind.ContextMenu_Move_Execute, Language.Current.GetValue( "ContextMenu_Execute" ) ) );
            this.MenuItems.Add( new KeyBindContextMenuItem( KeyBind.ContextMenu_Move_ToggleTreatRightClickAsShiftExecute, ( this.IsCatchingRightClicks ? "*" : string.Empty ) + KeyBindData.GetDataForBind(KeyBind.ContextMenu_Move_ToggleTreatRightClickAsShiftExecute).Name ) );
            this.MenuItems.Add( new KeyBindContextMenuItem( KeyBind.ContextMenu_Move_ToggleRememberModes, ( this.IsRememberingModes ? "*" : string.Empty ) + KeyBindData.GetDataForBind(KeyBind.ContextMenu_Move_ToggleRememberModes).Name ) );
            // Back reacts only to a left click; switching to the top-level set also clears the
            // shared input, since the set changes.
            this.MenuItems.Add( new ClickDelegateContextMenuItem( delegate( ContextMenuClickData ClickData )
                    {
                        if ( ClickData.IsLeftClick )
                        {
                            Game.Instance.PlaySound( "TabChange", SoundType.Interface );
                            ContextMenuWindow.Instance.SwitchTo( GenericForegroundObjectTopLevelContextMenuItemSet.Instance );
                        }
                    }, Language.Current.GetValue("ContextMenu_Back") ) );
            return true;
        }
        return false;
    }

    //this returns true if the message was handled and should not be passed along to anyone else
    public override bool CheckOutsideMouseDownEvent( ClickType ClickType )
    {
        // A left click while a destination is being set captures the world point under the mouse
        // and consumes the click.
        if ( ClickType == ClickType.Left )
        {
            if ( ContextMenuWindow.Instance.SettingDestination )
            {
                ContextMenuWindow.Instance.DestinationPoint = ZenmevelMouseInput.NonGUIInstance.WorldPoint;
                ContextMenuWindow.Instance.SettingDestination = false;
                return true;
            }
        }
        else if ( ClickType == ClickType.Right )
        {
            // When right clicks are being caught, the click sets the destination and issues the
            // order at once, but returns false so the click still passes on to others.
            if ( this.IsCatchingRightClicks )
            {
                ContextMenuWindow.Instance.DestinationPoint = ZenmevelMouseInput.NonGUIInstance.WorldPoint;
                ContextMenuWindow.Instance.SettingDestination = false;
                this.IssueSpecialMoveOrder();
                return false;
            }
            else if ( ContextMenuWindow.Instance.SettingDestination )
            {
                ContextMenuWindow.Instance.SettingDestination = false;
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Sends nothing unless Mat.IsPointEmpty reports the destination as not empty and at least one
    /// selected ship is written to the list. The fleet number is kept only for group moves and is
    /// zeroed otherwise. Stance, queued flag (1 or 0) and fleet number are passed to Fill; the
    /// formation command also gets a trailing 1.
    /// </summary>
    public void IssueSpecialMoveOrder()
    {
        if ( !Mat.IsPointEmpty( ContextMenuWindow.Instance.DestinationPoint ) )
        {
            StringBuilder sb = new StringBuilder();
            int fleetNumber = 0;
            Game.Instance.GetSelectedShipsAsCommaDelimitedFGObjectNumberList( sb, ref fleetNumber, false, false );

            if ( !this.IsGroupMove )
                fleetNumber = 0;

            if ( sb.Length > 0 )
            {
                GameCommand command;
                if ( this.IsFormationMove )
                {
                    command = GameCommand.Create( GameCommandType.SetFormation, false );
                    command.Fill( sb, ContextMenuWindow.Instance.DestinationPoint.X, ContextMenuWindow.Instance.DestinationPoint.Y,
                                                 this.IsFreeRoamingDefenderMove ? (int)FormationEndOrderStance.FreeRoamingDefender :
                                                 ( this.IsAttackMove ? (int)FormationEndOrderStance.Attack : (int)FormationEndOrderStance.FireWhileMoving ),
                                                 this.IsQueuedMove ? 1 : 0, fleetNumber, 1 );
                }
                else
                {
                    command = GameCommand.Create( GameCommandType.SetMoveDestination, false );
                    command.Fill( sb, ContextMenuWindow.Instance.DestinationPoint.X, ContextMenuWindow.Instance.DestinationPoint.Y,
                                                 this.IsFreeRoamingDefenderMove ? (int)FormationEndOrderStance.FreeRoamingDefender :
                                                 ( this.IsAttackMove ? (int)FormationEndOrderStance.Attack : (int)FormationEndOrderStance.FireWhileMoving ),
                                                 this.IsQueuedMove ? 1 : 0, fleetNumber );
                }

                Game.Instance.RequestGameCommand( command );
            }
        }
    }

    /// <summary>
    /// Current move modes, changed from outside through the key-bound rows; the Last fields hold
    /// the snapshot Refresh compares against.
    /// </summary>
    public bool IsGroupMove = false;
    public bool IsFormationMove = false;
    public bool IsAttackMove = false;
    public bool IsFreeRoamingDefenderMove = false;
    public bool IsQueuedMove = false;
    public bool IsCatchingRightClicks = false;
    public bool IsRememberingModes = false;
    private bool LastIsGroupMove = false;
    private bool LastIsFormationMove = false;
    private bool LastIsAttackMove = false;
    private bool LastIsFreeRoamingDefenderMove = false;
    private bool LastIsQueuedMove = false;
    private bool LastIsCatchingRightClicks = false;
    private bool LastIsRememberingModes = false;
    
    #endregion
}
#endregion

#region generic clickable item
/// <summary>
/// Runs a supplied delegate on click; a null delegate makes the row inert. DisplayText is public,
/// so the label can be changed after the row is built.
/// </summary>
public class ClickDelegateContextMenuItem : ContextMenuItem
{
    private readonly ContextMenuClickDelegate clickDelegate;
    public string DisplayText;
    public ClickDelegateContextMenuItem( ContextMenuClickDelegate ClickDelegate, string DisplayText )
    {
        this.clickDelegate = ClickDelegate;
        this.DisplayText = DisplayText;
    }
    public override void HandleClick( ContextMenuClickData ClickData )
    {
        if ( this.clickDelegate != null )
            this.clickDelegate( ClickData );
    }
    public override string GetStringForDisplay()
    {
        return this.DisplayText;
    }
}
#endregion
#region helper structs
/// <summary>
/// Mouse-button flags for one click, built from Unity's current event by the window's click
/// delegate.
/// </summary>
public struct ContextMenuClickData
{
    public bool IsLeftClick;
    public bool IsDoubleLeftClick;
    public bool IsRightClick;
    public bool IsMiddleClick;
    public static ContextMenuClickData Create( bool IsLeftClick, bool IsDoubleLeftClick, bool IsRightClick, bool IsMiddleClick )
    {
        // Every field is assigned before the local struct is returned, which C# requires for an
        // unconstructed struct local.
        ContextMenuClickData data;
        data.IsLeftClick = IsLeftClick;
        data.IsDoubleLeftClick = IsDoubleLeftClick;
        data.IsRightClick = IsRightClick;
        data.IsMiddleClick = IsMiddleClick;
        return data;
    }
}
#endregion
