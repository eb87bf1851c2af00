/*
 * Lays out the game's action buttons as one bottom-left palette window per button category, each
 * stacked above the windows listed before it. Initialize creates the windows, and SubclassInit
 * gives each one a fixed number of horizontal button sets. Every frame PerformPreGUILogic decides
 * whether the window is drawn. SubclassPreRender then copies this category's visible buttons from
 * Game.Instance.ButtonRows into the sets, keeping blank slots for hidden buttons, and sizes and
 * positions the window. Click and mouseover on a slot are forwarded to the GameButton in it.
 */
using System.Collections.Generic;

public class GameButtonWindow : AbstractZenmevelWindow {
    /// <summary>
    /// One window per category, in category enum order; the stacking in SubclassPreRender relies on
    /// this order.
    /// </summary>
    public static List<GameButtonWindow> Instances = new List<GameButtonWindow>();
    /// <summary>
    /// Shared scratch list for all instances, cleared before each row is built.
    /// </summary>
    private static readonly List<IBoundedSelfRenderer> tempButtonList = new List<IBoundedSelfRenderer>();
    
    public readonly GameButtonCategory GameButtonCategory;
    private readonly List<ZenmevelButtonSetSelfRender> buttonSets = new List<ZenmevelButtonSetSelfRender>();
    /// <summary>
    /// Upper limit on how many button rows this window can show, since SubclassInit creates one
    /// button set per row.
    /// </summary>
    private readonly int MaxRows;
    
    private GameButtonWindow( GameButtonCategory GameButtonCategory ) : base( WindowOrderTier.Bottom ) {
        this.IsPaletteStyleWindow = true;
        this.AllowsDragging = false;
        this.GameButtonCategory = GameButtonCategory;
        // BuyOrTech gets six rows and the other three categories one row each. Any other value
        // throws.
        switch ( GameButtonCategory ) {
            case global::GameButtonCategory.Global:
                MaxRows = 1;
                break;
            case global::GameButtonCategory.ShipSpecific:
                MaxRows = 1;
                break;
            case global::GameButtonCategory.BuyOrTech:
                MaxRows = 6;
                break;
            case global::GameButtonCategory.BuyQueue:
                MaxRows = 1;
                break;
            default:
                throw new System.Exception( "GameButtonWindow.ctor: invalid GameButtonCategory" );
        }
    }
    
    public static void Initialize() {
        // Repeated calls do nothing once the windows exist.
        if ( Instances.Count > 0 ) {
            return;
        }
        for ( GameButtonCategory g = GameButtonCategory.Global; g < GameButtonCategory.Length; g++ ) { //g is for Game Button Category
            Instances.Add( new GameButtonWindow( g ) );
        }
    }
    
    protected override void SubclassReinitializeForNewGame() {
    }
    
    protected override void SubclassInit() {
        // Creates MaxRows button sets, each 40 units per item, with scrolling disabled.
        for ( int i = MaxRows-1; i >= 0; i-- ) {
            ZenmevelButtonSetSelfRender buttonSet = this.AddButtonSetSelfRender(800,48,35, null, HandleButtonClick);
            buttonSet.SetWidthPerItem(40);
            buttonSet.AlwaysShowScrollbar = false;
            buttonSet.NeverShowScrollbar = true;
            buttonSet.MouseoverCorrectionType = ZenmevelButtonSetSelfRenderMouseoverCorrectionType.ForGameButtonWindow;
            buttonSet.SetItemMouseoverDelegate(HandleButtonMouseover);
            this.buttonSets.Add( buttonSet );
        }
        this.SetFromControls();
    }
    
    public override void PerformPreGUILogic () {
        //do we actually want to draw this frame?
        if ( Game.Instance == null || Game.Instance.InLobby || Game.Instance.IsExportingUnitRelativeChart || 
             Game.Instance.RunStatus == RunStatus.GameStart || ZenmevelGUIManager.Instance.GetHasOpenGameHUDSuppressingWindow() ||
             ( Game.Instance.ShowGalaxyView && this.GameButtonCategory != GameButtonCategory.Global ) ) {
            this.ShouldBeDrawnNextGUIFrame = false;
            return;
        }
        bool hasVisibleButton = false;
        // In each row only the first visible button is examined, then the row is left. The window
        // is drawn once a row's first visible button belongs to this category.
        for ( int rowIndex = 0; rowIndex < Game.Instance.ButtonRows.Count; rowIndex++ ) {
            foreach ( GameButton gameButton in Game.Instance.ButtonRows[rowIndex] ) {
                if ( gameButton.IsVisible ) { //logic can be shortcut using the fact that buttons are not shown out of turn
                    if ( GameButtonTypeData.Dictionary[gameButton.Type].Category == this.GameButtonCategory ) {
                        hasVisibleButton = true;
                    }
                    break;
                }
            }
            if (hasVisibleButton) {
                break; //don't need to look at other window types
            }
        }
        // Assigns only when the value changes.
        if ( hasVisibleButton != this.ShouldBeDrawnNextGUIFrame ) {
            this.ShouldBeDrawnNextGUIFrame = hasVisibleButton;
        }
    }
    
    protected override bool SubclassPreRender() {
        int bi = 0; //button index
        int si = 0; //set index
        GameButton[] button;
        ZenmevelButtonSetSelfRender buttonSet;
        int x;
        int x2;
        int largestX = 0;
        bool fixedIndent = false;
        // Each button row of the game fills the next unused button set, but only if the row holds
        // a visible button of this category. Rows beyond the available sets are ignored.
        for ( ; bi < Game.Instance.ButtonRows.Count && si < buttonSets.Count; bi++ )  {
            button = Game.Instance.ButtonRows[bi];
            buttonSet = buttonSets[si];
            tempButtonList.Clear();
            x = 0;
            x2 = 0;
            bool hasContent = false;
            for ( int i = 0; i < button.Length; i++ ) {
                var gb = button[i];
                if ( gb.IsVisible ) {
                    if ( GameButtonTypeData.Dictionary[gb.Type].Category == this.GameButtonCategory ) {
                        tempButtonList.Add( gb );
                        x++;
                        // x counts slots up to the last shown button, including the hidden ones
                        // between shown buttons. For a row of A shown, B hidden, C shown and D
                        // hidden, the list is A, null, C, null and x is 3, so the set is 120 units
                        // wide. The trailing null is listed but not counted.
                        x += x2; //gaps since the last shown button count as slots too
                        x2 = 0;
                        fixedIndent = true;
                        hasContent = true;
                    }
                } else if ( tempButtonList.Count > 0 || fixedIndent ) {
                    tempButtonList.Add( null );
                    x2++;
                }
            }
            if ( tempButtonList.Count > 0 && hasContent ) {
                buttonSet.SetItems( tempButtonList );
                buttonSet.SetWidth( 40 * x );
                si++;
                if ( largestX < x ) {
                    largestX = x;
                }
            }
        }
        
        // The first filled set goes lowest and later sets go 50 units higher each; with si = 3
        // their y values are 110, 60 and 10.
        int yStartLevel = 10 + 50 * (si-1);
        for ( int i = 0; i < buttonSets.Count; i++) {
            buttonSet = buttonSets[i];
            if ( i >= si ) {
                buttonSet.IsVisible = false;
                // Unused sets are hidden and moved to y 0 so that they do not extend the bounds
                // computed by SetFromControls.
                buttonSet.childBounds.y = 0; //don't even let it participate here
            } else {
                buttonSet.IsVisible = true;
                buttonSet.childBounds.y = yStartLevel;
                yStartLevel -= 50;
            }
        }
        this.SetFromControls();
        SetWidth( 40 * largestX );
        int yStart = Game.Instance.ActualHeight - 10;
        
        int yThis;
        GameButtonWindow that;
        // The bottom edge starts 10 units above the screen bottom. It moves up to 15 units above
        // the top of any drawn window listed earlier in Instances, so each window sits above those
        // before it.
        for ( int i = 0; i < Instances.Count; i++ ) {
            that = Instances[i];
            if ( that == this ) { //we don't want to include our own window in this calculation obviously
                break;
            }
            yThis = (int)that.Bounds.yMin - 15;
            if ( that.ShouldBeDrawnNextGUIFrame && yThis < yStart ) {
                yStart = yThis;
            }
        }
        this.SetPosition( 10, yStart - this.Bounds.height );
        return true;
    }
    
    #region Internal Methods
    private void HandleButtonClick( IBoundedSelfRenderer ClickedBaseItem, bool IsDoubleClick ) {
        // Null items are the gap slots added in SubclassPreRender.
        if ( ClickedBaseItem == null ) {
            return;
        }
        GameButton gameButton = ( GameButton )ClickedBaseItem;
        // The mouse button of the current Unity event decides whether the click counts as a left
        // click.
        ClickType isLeftClick = (ClickType)UnityEngine.Event.current.button;
        gameButton.DoTypeClicked( isLeftClick == ClickType.Left, true );
    }
    
    private void HandleButtonMouseover( IBoundedSelfRenderer BaseItem ) {
        if ( BaseItem == null ) {
            return;
        }
        GameButton gameButton = ( GameButton )BaseItem;
        gameButton.HandleMouseover();
    }
    
    /// <summary>
    /// Returns the top edge of the Global window, or 0 if no Global window exists.
    /// </summary>
    public static int GetTopYOfGlobalGameButtonWindow() {
        int yStart = 0;
        GameButtonWindow that;
        for ( int i = 0; i < Instances.Count; i++ ) {
            that = Instances[i];
            if ( that.GameButtonCategory == GameButtonCategory.Global ) {
                yStart = (int)that.Bounds.yMin;
            }
        }
        return yStart;
    }
    #endregion Internal Methods
}
