/*
 * Runs a single palette window beside the bottom-left game button window while the galaxy view is
 * shown, with a tab of display and filter buttons and a tab that shows the ship type being
 * searched for. SubclassInit builds each tab's controls once, recording them per tab in
 * tabSpecificControls. Each frame PerformPreGUILogic decides whether to draw and picks the Find
 * tab while a find ship type is set, else the default tab. SwitchToTab hides every recorded
 * control and shows only the chosen tab's. SubclassPreRender then positions the window and
 * refreshes the visible tab's text from the game state.
 */
using System;
using System.Collections.Generic;

public class GalaxyMapHelperWindow : AbstractZenmevelWindow {
    public enum GalaxyViewHelperWindowTab { DisplayAndFilter, Find, Length }
    /// <summary>
    /// Tab shown whenever no ship type is being searched for; PerformPreGUILogic and
    /// SubclassPreRender both compare against it.
    /// </summary>
    const GalaxyMapHelperWindow.GalaxyViewHelperWindowTab DEFAULT_TAB = GalaxyMapHelperWindow.GalaxyViewHelperWindowTab.DisplayAndFilter;
    
    /// <summary>
    /// The only instance, since the constructor is private.
    /// </summary>
    public static GalaxyMapHelperWindow Instance = new GalaxyMapHelperWindow();

    #region Member Variables
    /// <summary>
    /// Starts as DisplayAndFilter, the enum's zero value, which equals DEFAULT_TAB.
    /// </summary>
    GalaxyMapHelperWindow.GalaxyViewHelperWindowTab currentTab;
    /// <summary>
    /// Target list for AddControlToCurrentTab; set by StartAddingControlsToTab, so that must be
    /// called first.
    /// </summary>
    GalaxyMapHelperWindow.GalaxyViewHelperWindowTab tabCurrentlyAddingControlsTo;
    
    ZenmevelButton galaxyDisplayButton;
    ZenmevelButton galaxyFilterButton;
    ZenmevelLabel  findLabel;

    /// <summary>
    /// Maps each tab to the controls whose visibility SwitchToTab toggles; filled only during
    /// SubclassInit.
    /// </summary>
    Dictionary<GalaxyMapHelperWindow.GalaxyViewHelperWindowTab, List<AbstractZenmevelControl>> tabSpecificControls = new Dictionary<GalaxyMapHelperWindow.GalaxyViewHelperWindowTab, List<AbstractZenmevelControl>>();
    #endregion Member Variables
    
    /// <summary>
    /// Drawn in the bottom window tier, and cannot be dragged because SubclassPreRender repositions
    /// it every frame.
    /// </summary>
    private GalaxyMapHelperWindow() : base( WindowOrderTier.Bottom ) {
        this.IsPaletteStyleWindow = true;
        this.AllowsDragging = false;
    }
        
    protected override void SubclassReinitializeForNewGame() {
    }
    
    /// <summary>
    /// IsForPreShow forces the hide-and-show pass even when NewTab is already current. Hiding every
    /// tab's controls before showing the new tab's leaves exactly one tab visible.
    /// </summary>
    private void SwitchToTab( GalaxyMapHelperWindow.GalaxyViewHelperWindowTab NewTab, bool IsForPreShow ) {
        if ( currentTab != NewTab || IsForPreShow ) {
            currentTab = NewTab;
            HideAllTabSpecificElements();
            ZenmevelGUIManager.Instance.CloseExpandedDropdown(); //always try to close the ddown when we switch to a new tab, just in case
            ShowElementsForTab(currentTab);
        }
    }
    
    /// <summary>
    /// Creates the tab's list only on first use, so calling this twice for a tab appends to the
    /// same list. It also starts a new alternate content in the unioned area for the controls that
    /// follow.
    /// </summary>
    private void StartAddingControlsToTab(GalaxyMapHelperWindow.GalaxyViewHelperWindowTab Tab) {
        tabCurrentlyAddingControlsTo = Tab;
        if ( !tabSpecificControls.ContainsKey( tabCurrentlyAddingControlsTo ) ) {
            tabSpecificControls.Add( tabCurrentlyAddingControlsTo, new List<AbstractZenmevelControl>() );
        }
        StartNewAlternateContentForUnionedArea();
    }
    
    /// <summary>
    /// Throws if StartAddingControlsToTab has not registered tabCurrentlyAddingControlsTo yet.
    /// </summary>
    private void AddControlToCurrentTab(AbstractZenmevelControl Control) {
        tabSpecificControls[tabCurrentlyAddingControlsTo].Add(Control);
    }
    
    private void HideAllTabSpecificElements() {
        foreach(KeyValuePair<GalaxyMapHelperWindow.GalaxyViewHelperWindowTab, List<AbstractZenmevelControl>> pair in tabSpecificControls) {
            foreach(AbstractZenmevelControl control in pair.Value) {
                control.IsVisible = false;
            }
        }
    }
    
    /// <summary>
    /// The indexer throws for a tab that received no controls in SubclassInit; both enum tabs used
    /// here do receive some.
    /// </summary>
    private void ShowElementsForTab( GalaxyMapHelperWindow.GalaxyViewHelperWindowTab Tab) {
        List<AbstractZenmevelControl> controlList = tabSpecificControls[Tab];
        foreach(AbstractZenmevelControl control in controlList) {
            control.IsVisible = true;
        }
    }
    
    protected override void SubclassInit(){
        #region All Tab Specific Elements
        // Both tabs' controls sit inside one unioned area, and each StartAddingControlsToTab call
        // opens an alternate content within it.
        this.BeginUnionedArea();
        this.StartAddingControlsToTab( GalaxyViewHelperWindowTab.DisplayAndFilter );
        //displaying:
        this.AddControlToCurrentTab( this.AddLabel( 200, 20, Language.Current.GetValue ( "GalaxyMapHelperWindow_Displaying" )) );
        // Starts with empty text, which SubclassPreRender fills each frame. The click opens the
        // display menu at the button's corner, found by adding the button's offset inside the
        // window to the window's origin, each truncated to int.
        this.AddControlToCurrentTab( galaxyDisplayButton = this.AddButton( 200, 26, string.Empty, delegate{
                ZenmevelPoint pt = ZenmevelPoint.Create( (int)this.Bounds.x + (int)galaxyDisplayButton.childBounds.x, (int)this.Bounds.y + (int)galaxyDisplayButton.childBounds.y );
                ContextMenuWindow.Instance.ShowGalaxyDisplayContextMenu( pt );
            }));
        this.EndLayoutColumnAndStartAnother();
        // Empty 30-wide label placed in its own column as a spacer between the display and filter
        // columns.
        this.AddControlToCurrentTab( this.AddLabel( 30, 20, string.Empty ) );
        this.EndLayoutColumnAndStartAnother();
        //filter
        this.AddControlToCurrentTab( this.AddLabel( 200, 20, Language.Current.GetValue ( "GalaxyMapHelperWindow_Filter" ) ) ); 
        this.AddControlToCurrentTab( galaxyFilterButton = this.AddButton( 200, 26, string.Empty, delegate{
                ZenmevelPoint pt = ZenmevelPoint.Create( (int)this.Bounds.x + (int)galaxyFilterButton.childBounds.x, (int)this.Bounds.y + (int)galaxyFilterButton.childBounds.y );
                ContextMenuWindow.Instance.ShowGalaxyFilterContextMenu( pt );
            }));
        
        // The Find tab has only a label, whose text SubclassPreRender sets.
        this.StartAddingControlsToTab( GalaxyViewHelperWindowTab.Find );
        this.AddControlToCurrentTab( this.findLabel = this.AddLabel( 400, 40, string.Empty ) );
        this.EndUnionedArea();
        #endregion
        
        SetFromControls();
    }
    
    public override void PerformPreGUILogic () {
        // The window is hidden without a running game, in the lobby, while exporting a chart, at
        // game start, while a HUD-suppressing window is open, or outside the galaxy view.
        if ( Game.Instance == null || Game.Instance.InLobby || Game.Instance.IsExportingUnitRelativeChart || 
             Game.Instance.RunStatus == RunStatus.GameStart || ZenmevelGUIManager.Instance.GetHasOpenGameHUDSuppressingWindow() ||
             !Game.Instance.ShowGalaxyView ) {
            this.ShouldBeDrawnNextGUIFrame = false;
            return;
        }
        this.ShouldBeDrawnNextGUIFrame = true;
        // A set find ship type whose Type is not None takes priority over the default tab. The
        // currentTab checks avoid calling SwitchToTab every frame.
        if ( Game.Instance.FindShipType != null && Game.Instance.FindShipType.Type != ForegroundObjectType.None ) {
            if ( currentTab != GalaxyViewHelperWindowTab.Find ) {
                this.SwitchToTab( GalaxyViewHelperWindowTab.Find, false );
            }
        } else if ( currentTab != DEFAULT_TAB ) {
            this.SwitchToTab( DEFAULT_TAB, false );
        }
    }
    
    protected override bool SubclassPreRender()  {
        // Instances[0] is the Global category window, because GameButtonWindow.Initialize adds
        // windows starting from Global.
        AbstractZenmevelWindow gameButtonWindow = GameButtonWindow.Instances[0];
        // Places this window 15 units right of that window, with both bottom edges aligned.
        this.SetPosition( gameButtonWindow.Bounds.xMax + 15, gameButtonWindow.Bounds.yMax - this.Bounds.height );
        if ( currentTab == DEFAULT_TAB ) {
            // Button captions are looked up in the localized display and filter tables, keyed by
            // the enum name of the current setting.
            this.galaxyDisplayButton.SetText ( Language.CurrentGalaxyDisplay.GetValue ( Game.Instance.GalaxyDisplay.ToString() ) );
            this.galaxyFilterButton.SetText ( Language.CurrentGalaxyDisplayFilter.GetValue ( Game.Instance.GalaxyFilter.ToString() ) );
        } else if ( currentTab == GalaxyViewHelperWindowTab.Find ) {
            if ( Game.Instance.FindShipType != null && Game.Instance.FindShipType.Type != ForegroundObjectType.None ) {
                // Rechecks the find type here as well, in case it was cleared after the tab
                // switch.
                this.findLabel.SetText ( Language.Current.GetValue ( "GalaxyMapHelperWindow_Finding" ) + " " + Game.Instance.FindShipType.ShortName );
            } else {
                this.findLabel.SetText ( string.Empty );
            }
        }
        return true;
    }
}
