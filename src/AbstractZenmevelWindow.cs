/*
 * Provides the base for a GUI window that positions child controls with a moving layout cursor,
 * sizes itself from them, and draws them each frame through Unity's immediate-mode GUI. Subclasses
 * build content in SubclassInit by calling the Add methods, which all pass through AddControl.
 * AddControl places each control according to the current row, column, vertical-group,
 * scrollable-area or unioned-area state and then advances the cursors. Setting
 * ShouldBeDrawnNextGUIFrame flags NeedsPreShow, and PreShow runs Init once before SubclassPreShow.
 * Render then calls GUI.Window with WindowFunctionCall, which draws the toolbar text and renders
 * every visible control, wrapping the recorded index range in a scroll view. It also widens the
 * tracked content extents as controls grow.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class AbstractZenmevelWindow
{
    /// <summary>
    /// Sentinel for the within-row cursors while no row is open. EndRow and
    /// ClearAndResetWindowContent store it, and Init and BeginRow replace it with real coordinates.
    /// </summary>
    private const int INVALID_COORDINATE_VALUE = -999;
    /// <summary>
    /// The padding automatically applied between all added controls, horizontally and vertically.<br />
    /// If you draw them at (0,0) and have them draw at 20x20, the first will be from (2,2)->(22, 22), and the second will be from (24, 2) -> (24, 44).
    /// </summary>
    public const int LAYOUT_PADDING = 2;
    /// <summary>
    /// The four window paddings surround bounds to form windowBoxBounds, the rectangle handed to
    /// GUI.Window. With all four at 6, a 300x200 content area at (100,50) gives a 312x212 box at
    /// (94,44).
    /// </summary>
    public const int WINDOW_TOP_PADDING = 6;
    public const int WINDOW_LEFT_PADDING = 6;
    public const int WINDOW_BOTTOM_PADDING = 6;
    public const int WINDOW_RIGHT_PADDING = 6;
    public const int TOOLTIP_Y_PADDING = 30;
    /// <summary>
    /// Layout order is also render order. The scroll-area indices below are positions in this list,
    /// so inserting or removing controls shifts which ones are drawn inside the scroll view.
    /// </summary>
    protected readonly List<AbstractZenmevelControl> controls = new List<AbstractZenmevelControl>();
    /// <summary>
    /// Controls here are also added to controls by AddFreestandingButton, so this is a second
    /// reference list, and both lists are cleared together.
    /// </summary>
    protected readonly List<ZenmevelButton> freestandingButtons = new List<ZenmevelButton>();

    /// <summary>
    /// Inner content rectangle in screen coordinates, excluding the window paddings. In the
    /// standard drawn mode, Render copies x/y back from windowBoxBounds after GUI.Window, so
    /// dragging moves it.
    /// </summary>
    private Rect bounds = new Rect( 0, 0, 0, 0);
    /// <summary>
    /// Cursor used when no row is open, where each control stacks below the last. It is also the
    /// origin BeginRow starts each row from.
    /// </summary>
    protected int nextRowOfControlsXMin, nextRowOfControlsYMin;
    /// <summary>
    /// Cursor for the next control inside an open row or vertical group. It holds the sentinel
    /// between rows.
    /// </summary>
    protected int nextControlWithinRowXMin = INVALID_COORDINATE_VALUE, nextControlWithinRowYMin = INVALID_COORDINATE_VALUE;

    /// <summary>
    /// Zero or less means no cap. Otherwise SetFromControls clamps the computed width to this
    /// value.
    /// </summary>
    protected int MaxAutosizeWidth = 0;
    /// <summary>
    /// Measured size of toolbarText, or 0x0 when the text is empty. Its height is added to the
    /// window height and pushes the content area down.
    /// </summary>
    private ZenmevelSize toolbarSize;
    /// <summary>
    /// Largest right and bottom edges of added or rendered controls. EndVerticallyScrollableArea
    /// forces the Y value to the scroll area's visible bottom, so scrolled content does not enlarge
    /// the window.
    /// </summary>
    private float controlXMax, controlYMax;

    private string toolbarText = String.Empty;

    public bool IsAlwaysOnTop;
    public bool IsPopupAndShouldPreventOtherInput;
    
    //a palette-style window, is assumed to function a bit like toolbar/minibar stuff
    //and thus not be a game window or whatever other sort of window
    //that means it is always rendered, but is on top of game windows
    //when a game window is opened, all palettes are forcibly closed, though
    public bool IsPaletteStyleWindow;
    public bool SkipsRenderDuringGameOverAnimations;
    //exempts it from the normal rendering function, and be handled very specially, rendered right before the tooltip
    public bool IsTooltipStyleWindow;
    //Says that this window is "Centered Darkness" which means it will be drawn totally differently, as a "darkening" of the rest of the game.
    //The game continues in the background, and the box itself is then built as normal, but in the center of the screen.
    public int CenteringOffsetX;
    public bool IsCenteredDarkness;

    /// <summary>
    /// Set to true by AddControl whenever a single-line or multiline textbox is added.
    /// </summary>
    public bool ContainsTextbox = false;

    public bool AllowsTitleScreenWindowOpeningButtons;
 
    public bool AllowsSettingsButton;
    public bool IsInterruptWindow;
    public bool SuppressesGameHUD;

    public bool CanBeAutoClosed = true;
    public bool CountsAsMainMenuWindow = true;
    /// <summary>
    /// Backing field for ShouldBeDrawnNextGUIFrame, whose setter also maintains NeedsPreShow.
    /// </summary>
    private bool isVisible = false; 
    /// <summary>
    /// Cleared by PreShow and by hiding the window.
    /// </summary>
    public bool NeedsPreShow; //this is only true the first frame it is brought to front, do not set it explicitly
    /// <summary>
    /// Set to true by Render each time GUI.Window is called for this window. Nothing here sets it
    /// back to false.
    /// </summary>
    public bool WasDrawnLastNonInterruptRepaint;
    /// <summary>
    /// When false, Render skips GUI.Window and calls WindowFunctionCall directly. The toolbar text
    /// and dragging are then skipped as well.
    /// </summary>
    public bool IsWindowBackgroundDrawn = true;
    public bool ShouldConsumeMouseClicksWithinThemBeforeGameDoes = true;
    /// <summary>
    /// In the standard drawn mode this enables GUI.DragWindow. In centered-darkness mode it decides
    /// whether the rectangle returned by GUI.Window is kept.
    /// </summary>
    public bool AllowsDragging = true;

    public FontType ToolbarTextFont = FontType.BlackSemiSmall;
    /// <summary>
    /// Assigned per tier by the manager in the constructor. It is passed to GUI.Window, FocusWindow
    /// and the manager's drawn-window report.
    /// </summary>
    public int WindowID;
    public WindowOrderTier OrderingTier;
    /// <summary>
    /// Created lazily on first Render and then reused, so GUI.Window gets the same delegate each
    /// frame.
    /// </summary>
    UnityEngine.GUI.WindowFunction windowFunction;

    /// <summary>
    /// Scroll view position relative to the content area. WindowFunctionCall offsets it by the
    /// content origin when opening the view.
    /// </summary>
    private Rect vertical_ScrollAreaOnScreen = new Rect();
    private Vector2 vertical_CurrentScrollPosition = Vector2.zero;
    /// <summary>
    /// Virtual plane the scroll view scrolls across. Its width is reserved 20 pixels narrower than
    /// the on-screen width for the scrollbar.
    /// </summary>
    private Rect vertical_ScrollAreaInternalPlane = new Rect();
    /// <summary>
    /// Index of the first control drawn inside the scroll view, or -1 for none; the render loop
    /// index never equals -1, so no view opens. Only one scrollable area is tracked, so a second
    /// Begin/End pair overwrites these values.
    /// </summary>
    private int vertical_ScrollAreaFirstEnclosedControlIndex = -1;
    protected int vertical_ScrollAreaLastEnclosedControlIndex = -1;
    /// <summary>
    /// Bottom edge of the scroll area's on-screen box, which EndVerticallyScrollableArea writes
    /// into controlYMax.
    /// </summary>
    private int vertical_currentScrollableAreaMaxY = -1;
    /// <summary>
    /// Row cursor saved at BeginVerticallyScrollableArea and restored by
    /// EndVerticallyScrollableArea. It is -1 outside an area.
    /// </summary>
    private int vertical_savedForScroll_nextRowOfControlsXMin = -1;
    private int vertical_savedForScroll_nextRowOfControlsYMin = -1;
    /// <summary>
    /// Set by PreShow after the first Init, so later shows skip Init.
    /// </summary>
    private bool hasInitialized = false;

    /// <summary>
    /// True between BeginRow and EndRow. AddControl then places controls left to right instead of
    /// stacking them.
    /// </summary>
    private bool addingControlsToRow;
    private bool addingControlsToVerticalGroupWithinRow;
    /// <summary>
    /// Widest span in the current column, grown by stacked controls and by EndRow.
    /// EndLayoutColumnAndStartAnother shifts X by this amount.
    /// </summary>
    private int widthOfCurrentColumn;
    /// <summary>
    /// Y that the next column resets to. EndLayoutHorizontalSectionAndStartAnother sets it so new
    /// columns start below the previous section.
    /// </summary>
    private int nextRowOfControlsYMinAfterNextEndLayoutColumnAndStartAnother;
    private int heightOfCurrentRow;
    private int widthOfCurrentVerticalGroupWithinRow;

    /// <summary>
    /// Snapshot of the layout state taken by BeginUnionedArea.
    /// StartNewAlternateContentForUnionedArea rewinds to it so each alternate starts from the same
    /// origin.
    /// </summary>
    private float topOfUnionedArea_ControlXMax, topOfUnionedArea_ControlYMax;
    private int topOfUnionedArea_NextRowOfControlsXMin, topOfUnionedArea_NextRowOfControlsYMin;
    private int topOfUnionedArea_NextControlWithinRowXMin = INVALID_COORDINATE_VALUE, topOfUnionedArea_NextControlWithinRowYMin = INVALID_COORDINATE_VALUE;
    private int topOfUnionedArea_WidthOfCurrentColumn;
    private int topOfUnionedArea_HeightOfCurrentRow;
    private int topOfUnionedArea_NextRowOfControlsYMinAfterNextEndLayoutColumnAndStartAnother;
    /// <summary>
    /// Running per-field maximum over the alternates of a unioned area. EndUnionedArea resumes
    /// layout from it, below the largest alternate.
    /// </summary>
    private float bottomOfUnionedArea_ControlXMax, bottomOfUnionedArea_ControlYMax;
    private int bottomOfUnionedArea_NextRowOfControlsXMin, bottomOfUnionedArea_NextRowOfControlsYMin;
    private int bottomOfUnionedArea_NextControlWithinRowXMin = INVALID_COORDINATE_VALUE, bottomOfUnionedArea_NextControlWithinRowYMin = INVALID_COORDINATE_VALUE;
    private int bottomOfUnionedArea_WidthOfCurrentColumn;
    private int bottomOfUnionedArea_HeightOfCurrentRow;
    private int bottomOfUnionedArea_NextRowOfControlsYMinAfterNextEndLayoutColumnAndStartAnother;

    /// <summary>
    /// When true, AddControl logs the cursors and the resulting bounds of each control to the Unity
    /// console.
    /// </summary>
    protected bool OutputBoundsComputationDebug = false;
    /// <summary>
    /// If set, GUI.Window draws the box with this style instead of the skin default.
    /// </summary>
    protected GUIStyle OverrideGUIStyle;

    /// <summary>
    /// Mouse position passed to the last Render. WindowFunctionCall converts it into control
    /// coordinates.
    /// </summary>
    private Vector3 lastMousePositionFromTopLeft;
    /// <summary>
    /// A negative width means the box is not computed yet, and Render rebuilds it from bounds.
    /// CenterWindow resets it to this value.
    /// </summary>
    public Rect windowBoxBounds = new Rect(-1,-1,-1,-1);
    /// <summary>
    /// Cached result of SubclassPreRender. It is refreshed only on the last OnGUI call before a
    /// repaint, so the other event passes of that frame reuse it.
    /// </summary>
    private bool shouldRender = true;
    private bool shouldRepositionAutomaticallyWithChangeInControlSize;
    /// <summary>
    /// Set by SetFocus and consumed by the next Render, which calls GUI.FocusWindow once.
    /// </summary>
    private bool ShouldSetFocusOnNextRender;
    #region public methods
    /// <summary>
    /// Every window registers itself with the manager on construction, after taking the next ID for
    /// its tier.
    /// </summary>
    protected AbstractZenmevelWindow(WindowOrderTier Tier)
    {
        OrderingTier = Tier;
        WindowID = ZenmevelGUIManager.GetNextWindowIDForTier(Tier);
        ZenmevelGUIManager.Instance.AllWindows.Add(this);
    }
    //for retrieval
    public Rect Bounds
    {
        get
        {
            // Rect is a struct, so callers get a copy. Changing it does not move the window; use
            // SetPosition or the other setters.
            return this.bounds;
        }
    }
    public int ToolbarHeight
    {
        get
        {
            // Zero while ToolbarText is empty.
            return this.toolbarSize.Height;
        }
    }
    public int ToolbarWidth
    {
        get
        {
            return this.toolbarSize.Width;
        }
    }
    public bool ShouldBeDrawnNextGUIFrame
    {
        // Reading returns the flag. Writing also maintains NeedsPreShow and may hide other
        // windows.
        get 
        {
            return this.isVisible;
        }
        set
        {   
            // Runs before the NeedsPreShow check below, so that check sees isVisible as
            // HideAllWindows left it. Palette windows open without hiding anything.
            if (value && !this.IsPaletteStyleWindow)
                ZenmevelGUIManager.Instance.HideAllWindows();
            // NeedsPreShow becomes true only on a hidden-to-shown change. Setting true again while
            // visible leaves it alone, and hiding drops a pending PreShow.
            if (!value)
                NeedsPreShow = false;
            else if (!this.isVisible)
                NeedsPreShow = true;
            this.isVisible = value;

        }
    }

    /// <summary>
    /// Called on all windows when the window language is changed (at end of frame).
    /// If you need something to happen on top of that (recalc some strings, for instance),
    /// then override SubclassReinitializeForNewGame, reinit your controls, then call base.SubclassReinitializeForNewGame.
    /// 
    /// Also, use this function for any one-time stuff.
    /// </summary>
    public void Init()
    {
        // Replaces the sentinel with the padding origin before SubclassInit lays out its controls.
        nextControlWithinRowXMin = LAYOUT_PADDING;
        nextControlWithinRowYMin = LAYOUT_PADDING;
        SubclassInit();
    }
    /// <summary>
    /// The coordinates are reset before Init is called, so SubclassInit lays out from a clean
    /// starting position.
    /// </summary>
    public void ClearAndResetWindowContent()
    {
        // The scroll indices return to -1 so the rebuilt content does not reopen a scroll view at
        // a stale index.
        this.controls.Clear();
        this.freestandingButtons.Clear();
        this.vertical_ScrollAreaFirstEnclosedControlIndex = -1;
        this.vertical_ScrollAreaLastEnclosedControlIndex = -1;
        this.controlXMax = this.controlYMax = 0;
        this.nextRowOfControlsXMin = this.nextRowOfControlsYMin = 0;
        this.nextControlWithinRowXMin = this.nextControlWithinRowYMin = INVALID_COORDINATE_VALUE;
        // Runs SubclassInit again so the subclass re-adds its controls from the reset cursors.
        // hasInitialized is left unchanged.
        Init();
    }
    public bool HasInitialized
    {
        get
        {
            return this.hasInitialized;
        }
    }
    /// <summary>
    /// The first call runs Init, and later calls only run SubclassPreShow. Either way NeedsPreShow
    /// is cleared first.
    /// </summary>
    public void PreShow()
    {
        if (!this.hasInitialized)
        {
            this.Init();
            this.hasInitialized = true;
        }
        this.NeedsPreShow = false;
        this.SubclassPreShow();
    }

    protected virtual void SubclassPreShow()
    {
    }
    /// <summary>
    /// Returning false stops Render from drawing the window. It is consulted only on the last OnGUI
    /// pass before a repaint, and the answer holds for the rest of that frame.
    /// </summary>
    protected virtual bool SubclassPreRender()
    {
        return true;
    }

    //if you actually wan to very specifically render something, this is it
    protected virtual void SubclassCustomRender(UnityRenderer R)
    {
    }

    /// <summary>
    /// Empty hook for subclasses to override.
    /// </summary>
    public virtual void PerformPreGUILogic()
    {
    }
    /// <summary>
    /// Delegates to the subclass. Nothing in the base layout state is reset here.
    /// </summary>
    public void ReinitializeForNewGame()
    {
        this.SubclassReinitializeForNewGame();
    }
    protected abstract void SubclassInit();
    /// <summary>
    /// Called on all windows when the window language is changed (at end of frame).
    /// </summary>
    protected abstract void SubclassReinitializeForNewGame();
    #endregion
    #region layout methods
    // Layout
    // a Rect is defined as x, y, width, height aka  X=x, Y=y, X2=x+width-1 (ugh inclusive), Y2=y+height-1
    #region SetSize, SetBounds, SetFromControls
    protected void SetBounds(Rect ZenmevelRectangle)
    {
        // Replaces position and size together but leaves windowBoxBounds as it is. Render rebuilds
        // the box only while its width is negative.
        this.bounds = ZenmevelRectangle;
    }
    protected void SetSize(int Width, int Height)
    {
        // Also moves the window to the origin. windowBoxBounds is not recomputed.
        this.bounds = new Rect(0, 0, Width, Height);
    }
    protected void SetPosition(float NewX, float NewY)
    {
        // Compares against the rounded current position, so with x at 10.4 a call with 10 counts
        // as unchanged and nothing moves, including the box.
        if (NewX == Mathf.RoundToInt(this.bounds.x) && NewY == Mathf.RoundToInt(this.bounds.y)) return;

        this.bounds = new Rect(NewX, NewY, this.bounds.width, this.bounds.height);
        // The box is rebuilt here so GUI.Window draws at the new place on the next Render.
        this.windowBoxBounds = new Rect(this.bounds.x - WINDOW_LEFT_PADDING, this.bounds.y - WINDOW_TOP_PADDING, this.bounds.width + WINDOW_LEFT_PADDING + WINDOW_RIGHT_PADDING, this.bounds.height + WINDOW_TOP_PADDING + WINDOW_BOTTOM_PADDING);
    }
    /// <summary>
    /// Moves the window inward along each axis by the amount it sticks out, limited by the free
    /// space on the opposite side. With permitted X 0 and Right 800, a box at X -50 with Right 250
    /// shifts by 50. If its Right were 830, there is no room on the right, so it stays put.
    /// </summary>
    protected void SetPositionSuchThatWillRemainFullyWithinRectangle(int NewX, int NewY, ZenmevelRectangle PermittedRectangle)
    {
        ZenmevelRectangle NewBox = ZenmevelRectangle.Create(NewX, NewY, (int)this.bounds.width, (int)this.bounds.height);
        int OffsetX = 0;
        int OffsetY = 0;

        //Horizontal
        if (NewBox.X < PermittedRectangle.X)
        {
            //overlapping left
            int OverhangAmount = PermittedRectangle.X - NewBox.X;
            if (OverhangAmount > 0)
            {
                // Free space on the far side. Shifting further than this would push the opposite
                // edge out instead.
                int OverhangPermission = PermittedRectangle.Right - NewBox.Right;
                if (OverhangPermission > 0)
                {
                    // Takes the smaller of overhang and free space. An overhang of 50 with 550
                    // free shifts by 50, while 50 with 30 free shifts by 30.
                    if (OverhangAmount < OverhangPermission)
                        OffsetX = OverhangAmount;
                    else
                        OffsetX = OverhangPermission;
                }
            }
        }
        else if (NewBox.Right > PermittedRectangle.Right)
        {
            //overlapping right
            int OverhangAmount = NewBox.Right - PermittedRectangle.Right;
            if (OverhangAmount > 0)
            {
                // Mirror case: the left-side slack limits how far the box may move left.
                int OverhangPermission = NewBox.X - PermittedRectangle.X;
                if (OverhangPermission > 0)
                {
                    if (OverhangAmount < OverhangPermission)
                        OffsetX = -OverhangAmount;
                    else
                        OffsetX = -OverhangPermission;
                }
            }
        }

        //Vertical
        if (NewBox.Y < PermittedRectangle.Y)
        {
            //overlapping top
            int OverhangAmount = PermittedRectangle.Y - NewBox.Y;
            if (OverhangAmount > 0)
            {
                // Same rule vertically. An overhang above is corrected downward, limited by the
                // space below the box.
                int OverhangPermission = PermittedRectangle.Bottom - NewBox.Bottom;
                if (OverhangPermission > 0)
                {
                    if (OverhangAmount < OverhangPermission)
                        OffsetY = OverhangAmount;
                    else
                        OffsetY = OverhangPermission;
                }
            }
        }
        else if (NewBox.Bottom > PermittedRectangle.Bottom)
        {
            //overlapping bottom
            int OverhangAmount = NewBox.Bottom - PermittedRectangle.Bottom;
            if (OverhangAmount > 0)
            {
                // Space above the box limits how far it may move up.
                int OverhangPermission = NewBox.Y - PermittedRectangle.Y;
                if (OverhangPermission > 0)
                {
                    if (OverhangAmount < OverhangPermission)
                        OffsetY = -OverhangAmount;
                    else
                        OffsetY = -OverhangPermission;
                }
            }
        }

        // Goes through SetPosition, so windowBoxBounds follows and an unchanged result returns
        // early.
        this.SetPosition(NewX + OffsetX, NewY + OffsetY);
    }
    public void SetY(int NewY)
    {
        if (NewY == Mathf.RoundToInt(this.bounds.y)) return;
        
        // The cast truncates x, so an x of 10.7 becomes 10 and also shifts by the fraction.
        this.SetPosition((int)this.bounds.x, NewY);
    }
    public void SetX(int NewX)
    {
        if (NewX == Mathf.RoundToInt(this.bounds.x)) return;
        
        // The cast truncates y, so a fractional y shifts slightly as well.
        this.SetPosition(NewX, (int)this.bounds.y);
    }
    public void SetWidth(int NewWidth)
    {
        if (NewWidth == Mathf.RoundToInt(this.bounds.width)) return;
        
        // The box is rebuilt at once, even if it was reset to -1 by CenterWindow.
        this.bounds.width = NewWidth;
        this.windowBoxBounds = new Rect(this.bounds.x - WINDOW_LEFT_PADDING, this.bounds.y - WINDOW_TOP_PADDING, this.bounds.width + WINDOW_LEFT_PADDING + WINDOW_RIGHT_PADDING, this.bounds.height + WINDOW_TOP_PADDING + WINDOW_BOTTOM_PADDING);
    }
    public void SetHeight(int NewHeight)
    {
        if (NewHeight == Mathf.RoundToInt(this.bounds.height)) return;
        
        // Same as SetWidth: height changes in place and the padded box is rebuilt.
        this.bounds.height = NewHeight;
        this.windowBoxBounds = new Rect(this.bounds.x - WINDOW_LEFT_PADDING, this.bounds.y - WINDOW_TOP_PADDING, this.bounds.width + WINDOW_LEFT_PADDING + WINDOW_RIGHT_PADDING, this.bounds.height + WINDOW_TOP_PADDING + WINDOW_BOTTOM_PADDING);
    }
    /// <summary>
    /// Call it after adding all the controls, so that we can grab the width/height just like children in WPF.
    /// 
    /// BTW, everything in life takes inner-size.
    /// </summary>
    protected void SetFromControls()
    {
        // Content size is the furthest right and bottom edge of any control, measured from the
        // content origin, so the left and top offsets count. A toolbar 120x20 and controls
        // reaching 300 by 180 give width 300 and height 200.
        float FoundMaxWidth = this.toolbarSize.Width;
        float FoundMaxHeight = this.toolbarSize.Height;

        AbstractZenmevelControl Control;
        for (int i = 0; i < controls.Count; i++)
        {
            Control = controls[i];
            if (Control.childBounds.xMax > FoundMaxWidth)
                FoundMaxWidth = Control.childBounds.xMax;
            if (Control.childBounds.yMax > FoundMaxHeight)
                FoundMaxHeight = Control.childBounds.yMax;
        }

        this.bounds.width = FoundMaxWidth;
        this.bounds.height = FoundMaxHeight + this.toolbarSize.Height;

        // Example: MaxAutosizeWidth 250 with a computed width of 300 gives 250. A width of 200
        // stays at 200.
        if (MaxAutosizeWidth > 0 && MaxAutosizeWidth < this.bounds.width)
            this.bounds.width = MaxAutosizeWidth;
        // The box is only resized when it already exists. While it is still -1, Render builds it
        // fresh from the new bounds. Its position is not touched.
        if (this.windowBoxBounds.width > 0)
        {
            this.windowBoxBounds.width = this.bounds.width + WINDOW_LEFT_PADDING + WINDOW_RIGHT_PADDING;
            this.windowBoxBounds.height = this.bounds.height + WINDOW_TOP_PADDING + WINDOW_BOTTOM_PADDING;
        }
    }
    protected void CenterWindow()
    {
        // Centers the content and then moves it back by the left and top padding. A 1920 screen
        // with width 300 gives x = 960 - 150 - 6 = 804.
        this.bounds = new Rect(Game.Instance.ActualWidth / 2 - this.bounds.width / 2 - WINDOW_LEFT_PADDING,
            Game.Instance.ActualHeight / 2 - this.bounds.height / 2 - WINDOW_TOP_PADDING, this.bounds.width, this.bounds.height);

        // Resets the box so the next Render rebuilds it around the new position.
        if (this.windowBoxBounds.width > 0)
            this.windowBoxBounds = new Rect(-1, -1, -1, -1);
    }
    protected void FillScreen()
    {
        // The box is not updated here. It follows only if its width is negative or a setter
        // rebuilds it.
        this.bounds = new Rect(0, 0, Game.Instance.ActualWidth, Game.Instance.ActualHeight);
    }


    public string ToolbarText
    {
        get
        {
            return this.toolbarText;
        }
        set
        {
            // The text is measured only when it changes. The measurement uses ToolbarTextFont at
            // the time of assignment, so set the font before the text.
            if (this.toolbarText != value)
            {
                this.toolbarText = value;
                if(value == String.Empty)
                {
                    toolbarSize.Width = 0;
                    toolbarSize.Height = 0;
                }
                else
                {
                    this.toolbarSize = Game.Instance.renderer.MeasureGUIText(toolbarText, this.ToolbarTextFont);
                }
            }
        }
    }
    #endregion
    #region Layout Positioning

    /// <summary>
    /// Used to begin a new "column" of controls. A column being a vertical section of the window.
    /// Culmulative, can be used to layout horizontal sections of controls arranged in the above mentioned vertical sections.
    /// </summary>
    protected void EndLayoutColumnAndStartAnother()
    {
        // Moves right by the widest thing placed in this column, for example 202 for a 200-wide
        // label plus padding. It then returns to the stored starting Y, which is 0 unless a
        // horizontal section set it.
        this.nextRowOfControlsXMin += this.widthOfCurrentColumn;
        this.widthOfCurrentColumn = 0;
        this.nextRowOfControlsYMin = this.nextRowOfControlsYMinAfterNextEndLayoutColumnAndStartAnother;
    }

    /// <summary>
    /// Used to reset the position of the "next thing to be added" back to "topleft minus padding".
    /// </summary>
    protected void EndLayoutHorizontalSectionAndStartAnother()
    {
        // Stores the current bottom so the following columns start below this section. Example:
        // after stacking to Y 150, new columns begin at 150 and X returns to 0.
        this.nextRowOfControlsYMinAfterNextEndLayoutColumnAndStartAnother = this.nextRowOfControlsYMin;
        this.EndLayoutColumnAndStartAnother();
        this.nextRowOfControlsXMin = 0;
    }
    /// <summary>
    /// The row starts at the column cursor. Controls then advance the within-row cursor rightward
    /// until EndRow.
    /// </summary>
    protected void BeginRow()
    {
        this.addingControlsToRow = true;
        this.heightOfCurrentRow = 0;
        this.nextControlWithinRowXMin = this.nextRowOfControlsXMin;
        this.nextControlWithinRowYMin = this.nextRowOfControlsYMin;
    }
    /// <summary>
    /// Moves the column cursor down by the tallest control plus padding. It widens the column to
    /// the span the row used: two 50-wide controls from X 0 leave the cursor at 104, so the column
    /// becomes at least 104.
    /// </summary>
    protected void EndRow()
    {
        this.addingControlsToRow = false;
        this.nextRowOfControlsYMin += this.heightOfCurrentRow;
        this.heightOfCurrentRow = 0;
        if (this.widthOfCurrentColumn < this.nextControlWithinRowXMin - this.nextRowOfControlsXMin)
            this.widthOfCurrentColumn = this.nextControlWithinRowXMin - this.nextRowOfControlsXMin;
        // Sentinel marks that no row is open.
        this.nextControlWithinRowXMin = INVALID_COORDINATE_VALUE;
        this.nextControlWithinRowYMin = INVALID_COORDINATE_VALUE;
    }
    /// <summary>
    /// Must be called inside a row. Later controls stack downward at the current X until
    /// EndVerticalGroupWithinRow.
    /// </summary>
    protected void BeginVerticalGroupWithinRow()
    {
        this.addingControlsToVerticalGroupWithinRow = true;
        this.widthOfCurrentVerticalGroupWithinRow = 0;
    }
    /// <summary>
    /// Moves right by the widest control in the group and returns the within-row Y to the row's
    /// top, which is the column cursor's Y.
    /// </summary>
    protected void EndVerticalGroupWithinRow()
    {
        this.addingControlsToVerticalGroupWithinRow = false;
        this.nextControlWithinRowXMin += this.widthOfCurrentVerticalGroupWithinRow;
        this.widthOfCurrentVerticalGroupWithinRow = 0;
        this.nextControlWithinRowYMin = this.nextRowOfControlsYMin;
    }
    #endregion
    #region Vertically Scrollable Area
    /// <summary>
    /// Later controls are drawn inside a scroll view at (XOffset, YOffset) in content coordinates,
    /// until EndVerticallyScrollableArea. HeightOfInternalPlane is the scrollable height. Stacked
    /// controls keep using the column cursor, which is moved down by the padding only.
    /// </summary>
    protected void BeginVerticallyScrollableArea(int XOffset, int YOffset, int ExpectedWidth, int HeightOnScreen, int HeightOfInternalPlane)
    {
        this.vertical_CurrentScrollPosition = Vector2.zero;

        // Example: column cursor at 40 and HeightOnScreen 200 give a visible bottom of 242.
        this.vertical_currentScrollableAreaMaxY = this.nextRowOfControlsYMin + HeightOnScreen + LAYOUT_PADDING;

        this.nextRowOfControlsYMin += LAYOUT_PADDING;

        int RealWidth = ExpectedWidth;

        this.vertical_ScrollAreaOnScreen = new Rect(XOffset, YOffset, RealWidth, HeightOnScreen);
        // The plane starts at x 0 and is 20 narrower than the view to leave room for the
        // scrollbar.
        this.vertical_ScrollAreaInternalPlane = new Rect(0, YOffset, RealWidth - 20, HeightOfInternalPlane);
        // The next control added gets this index and is the first one drawn inside the scroll
        // view.
        this.vertical_ScrollAreaFirstEnclosedControlIndex = this.controls.Count;
        this.vertical_savedForScroll_nextRowOfControlsXMin = this.nextRowOfControlsXMin;
        this.nextControlWithinRowXMin = 0;
        this.vertical_savedForScroll_nextRowOfControlsYMin = this.nextRowOfControlsYMin;
        this.nextControlWithinRowYMin = 0;
    }
    protected void EndVerticallyScrollableArea()
    {
        // The window's content height stops at the visible bottom of the area, not at the full
        // height of the content inside it.
        this.controlYMax = this.vertical_currentScrollableAreaMaxY;
        // Marks the last control rendered before the scroll view closes. End must follow Begin so
        // this index is set, or the view opened during render stays open.
        this.vertical_ScrollAreaLastEnclosedControlIndex = this.controls.Count - 1;

        //pop the stored coordinate info
        this.nextRowOfControlsXMin = this.vertical_savedForScroll_nextRowOfControlsXMin;
        this.vertical_savedForScroll_nextRowOfControlsXMin = -1;
        // Layout resumes below the visible area plus five paddings. A saved Y of 42 with height
        // 200 gives 252.
        this.nextRowOfControlsYMin = this.vertical_savedForScroll_nextRowOfControlsYMin + (int)this.vertical_ScrollAreaOnScreen.height + LAYOUT_PADDING * 5;
        this.vertical_savedForScroll_nextRowOfControlsYMin = -1;
    }
    protected void AmendVerticallyScrollableYOffset(int CorrectedYOffset)
    {
        // Moves both the view and the plane so the scrolled content stays aligned with the new
        // offset.
        this.vertical_ScrollAreaOnScreen.y = CorrectedYOffset;
        this.vertical_ScrollAreaInternalPlane.y = CorrectedYOffset;
    }
    protected void AmendVerticallyScrollableAreaHeightOfInternalPlane(int CorrectedHeightOfInternalPlane)
    {
        this.vertical_ScrollAreaInternalPlane.height = CorrectedHeightOfInternalPlane;
    }
    #endregion
    #region Unioned Area
    /// <summary>
    /// Records the layout state so several alternate content sets can be laid out over the same
    /// region. Layout afterwards resumes below the largest of them.
    /// </summary>
    protected void BeginUnionedArea()
    {
        this.topOfUnionedArea_ControlXMax = this.controlXMax;
        this.topOfUnionedArea_ControlYMax = this.controlYMax;
        this.topOfUnionedArea_NextRowOfControlsXMin = this.nextRowOfControlsXMin;
        this.topOfUnionedArea_NextRowOfControlsYMin = this.nextRowOfControlsYMin;
        this.topOfUnionedArea_NextControlWithinRowXMin = this.nextControlWithinRowXMin;
        this.topOfUnionedArea_NextControlWithinRowYMin = this.nextControlWithinRowYMin;
        this.topOfUnionedArea_WidthOfCurrentColumn = this.widthOfCurrentColumn;
        this.topOfUnionedArea_HeightOfCurrentRow = this.heightOfCurrentRow;
        this.topOfUnionedArea_NextRowOfControlsYMinAfterNextEndLayoutColumnAndStartAnother = this.nextRowOfControlsYMinAfterNextEndLayoutColumnAndStartAnother;
    }
    /// <summary>
    /// Folds the previous alternate's extents into the maxima, then rewinds to the snapshot. X
    /// cursors return to 0 rather than to their saved values.
    /// </summary>
    protected void StartNewAlternateContentForUnionedArea()
    {
        this.UpdateBottomOfUnionedArea();
        this.controlXMax = 0;
        this.controlYMax = this.topOfUnionedArea_ControlYMax;
        this.nextRowOfControlsXMin = 0;
        this.nextRowOfControlsYMin = this.topOfUnionedArea_NextRowOfControlsYMin;
        this.nextControlWithinRowXMin = 0;
        this.nextControlWithinRowYMin = this.topOfUnionedArea_NextControlWithinRowYMin;
        this.widthOfCurrentColumn = this.topOfUnionedArea_WidthOfCurrentColumn;
        this.heightOfCurrentRow = this.topOfUnionedArea_HeightOfCurrentRow;
        this.nextRowOfControlsYMinAfterNextEndLayoutColumnAndStartAnother = this.topOfUnionedArea_NextRowOfControlsYMinAfterNextEndLayoutColumnAndStartAnother;
    }
    /// <summary>
    /// Keeps the larger of the stored and current value for each field independently, so the result
    /// can mix extents from different alternates.
    /// </summary>
    private void UpdateBottomOfUnionedArea()
    {
        if (this.bottomOfUnionedArea_ControlXMax < this.controlXMax)
            this.bottomOfUnionedArea_ControlXMax = this.controlXMax;
        if (this.bottomOfUnionedArea_ControlYMax < this.controlYMax)
            this.bottomOfUnionedArea_ControlYMax = this.controlYMax;
        if (this.bottomOfUnionedArea_NextRowOfControlsXMin < this.nextRowOfControlsXMin)
            this.bottomOfUnionedArea_NextRowOfControlsXMin = this.nextRowOfControlsXMin;
        if (this.bottomOfUnionedArea_NextRowOfControlsYMin < this.nextRowOfControlsYMin)
            this.bottomOfUnionedArea_NextRowOfControlsYMin = this.nextRowOfControlsYMin;
        if (this.bottomOfUnionedArea_NextControlWithinRowXMin < this.nextControlWithinRowXMin)
            this.bottomOfUnionedArea_NextControlWithinRowXMin = this.nextControlWithinRowXMin;
        if (this.bottomOfUnionedArea_NextControlWithinRowYMin < this.nextControlWithinRowYMin)
            this.bottomOfUnionedArea_NextControlWithinRowYMin = this.nextControlWithinRowYMin;
        if (this.bottomOfUnionedArea_WidthOfCurrentColumn < this.widthOfCurrentColumn)
            this.bottomOfUnionedArea_WidthOfCurrentColumn = this.widthOfCurrentColumn;
        if (this.bottomOfUnionedArea_HeightOfCurrentRow < this.heightOfCurrentRow)
            this.bottomOfUnionedArea_HeightOfCurrentRow = this.heightOfCurrentRow;
        if (this.bottomOfUnionedArea_NextRowOfControlsYMinAfterNextEndLayoutColumnAndStartAnother < this.nextRowOfControlsYMinAfterNextEndLayoutColumnAndStartAnother)
            this.bottomOfUnionedArea_NextRowOfControlsYMinAfterNextEndLayoutColumnAndStartAnother = this.nextRowOfControlsYMinAfterNextEndLayoutColumnAndStartAnother;
    }
    /// <summary>
    /// Folds in the last alternate and continues from the maxima. X cursors return to 0, as in
    /// StartNewAlternateContentForUnionedArea.
    /// </summary>
    protected void EndUnionedArea()
    {
        this.UpdateBottomOfUnionedArea();
        this.controlXMax = 0;
        this.controlYMax = this.bottomOfUnionedArea_ControlYMax;
        this.nextRowOfControlsXMin = 0;
        this.nextRowOfControlsYMin = this.bottomOfUnionedArea_NextRowOfControlsYMin;
        this.nextControlWithinRowXMin = 0;
        this.nextControlWithinRowYMin = this.bottomOfUnionedArea_NextControlWithinRowYMin;
        this.widthOfCurrentColumn = this.bottomOfUnionedArea_WidthOfCurrentColumn;
        this.heightOfCurrentRow = this.bottomOfUnionedArea_HeightOfCurrentRow;
        this.nextRowOfControlsYMinAfterNextEndLayoutColumnAndStartAnother = this.bottomOfUnionedArea_NextRowOfControlsYMinAfterNextEndLayoutColumnAndStartAnother;
    }
    #endregion
    #endregion
    #region control creation and retrieval
    /// <summary>
    /// Places the control at the current cursor, gives it its bounds, updates the extents and
    /// appends it. How the cursors advance depends on whether a row and a vertical group are open.
    /// </summary>
    private void AddControl(AbstractZenmevelControl ControlToAdd, int Width, int Height)
    {
        if (ControlToAdd is ZenmevelTextbox || ControlToAdd is ZenmevelMultilineTextbox)
            this.ContainsTextbox = true;

        if (this.OutputBoundsComputationDebug)
        {
            Debug.Log("Start");
            Debug.Log(this.nextRowOfControlsXMin);
            Debug.Log(this.nextRowOfControlsYMin);
            Debug.Log(this.nextControlWithinRowXMin);
            Debug.Log(this.nextControlWithinRowYMin);
        }

        int X, Y;
        // Outside a row, controls stack down. A 20-high control at Y 0 moves the cursor to 22, and
        // the column widens to width plus padding.
        if (!this.addingControlsToRow)
        {
            X = this.nextRowOfControlsXMin;
            Y = this.nextRowOfControlsYMin;
            this.nextRowOfControlsYMin += Height + LAYOUT_PADDING;
            if (this.widthOfCurrentColumn < Width + LAYOUT_PADDING)
                this.widthOfCurrentColumn = Width + LAYOUT_PADDING;
        }
        else if (!this.addingControlsToVerticalGroupWithinRow)
        {
            // In a row, controls go left to right. The row height tracks the control's offset
            // below the row top, plus its height and padding, so the tallest control decides it.
            X = this.nextControlWithinRowXMin;
            Y = this.nextControlWithinRowYMin;
            this.nextControlWithinRowXMin += Width + LAYOUT_PADDING;
            if (this.heightOfCurrentRow < (Y - this.nextRowOfControlsYMin) + Height + LAYOUT_PADDING)
                this.heightOfCurrentRow = (Y - this.nextRowOfControlsYMin) + Height + LAYOUT_PADDING;
        }
        else
        {
            // In a vertical group, controls stack down at the group's X. The row height here adds
            // no padding term, unlike plain row placement.
            X = this.nextControlWithinRowXMin;
            Y = this.nextControlWithinRowYMin;
            this.nextControlWithinRowYMin += Height + LAYOUT_PADDING;
            if (this.widthOfCurrentVerticalGroupWithinRow < Width + LAYOUT_PADDING)
                this.widthOfCurrentVerticalGroupWithinRow = Width + LAYOUT_PADDING;
            if (this.heightOfCurrentRow < (Y - this.nextRowOfControlsYMin) + Height)
                this.heightOfCurrentRow = (Y - this.nextRowOfControlsYMin) + Height;

        }
        Rect ControlBounds = new Rect(X, Y, Width, Height);
        if (this.OutputBoundsComputationDebug)
            Debug.Log(ControlBounds);
        // Extents are read from childBounds after SetBounds, so any size adjustment the control
        // makes there is included.
        ControlToAdd.SetBounds(ControlBounds);
        if (ControlToAdd.childBounds.xMax > this.controlXMax)
            controlXMax = ControlToAdd.childBounds.xMax;
        if (ControlToAdd.childBounds.yMax > this.controlYMax)
            controlYMax = ControlToAdd.childBounds.yMax;
        this.controls.Add(ControlToAdd);
        if (this.OutputBoundsComputationDebug)
            Debug.Log("Stop");
    }
    public ZenmevelLabel AddLabel(int Width, int Height, string Text)
    {
        ZenmevelLabel NewControl = new ZenmevelLabel();
        // This overload always uses the LightNormal font.
        NewControl.SetText(Text, FontType.LightNormal);
        this.AddControl(NewControl, Width, Height);
        return NewControl;
    }
    public ZenmevelLabel AddLabel(int Width, int Height, string Text, FontType FontType)
    {
        ZenmevelLabel NewControl = new ZenmevelLabel();
        NewControl.SetText(Text, FontType);
        this.AddControl(NewControl, Width, Height);
        return NewControl;
    }
    public ZenmevelLabel AddLabel(int Width, int Height, string Text, FontType FontType, bool CenterVertically)
    {
        ZenmevelLabel NewControl = new ZenmevelLabel();
        // CenterVertically is set before SetText, as the control receives it.
        NewControl.CenterVertically = CenterVertically;
        NewControl.SetText(Text, FontType);
        this.AddControl(NewControl, Width, Height);
        return NewControl;
    }
    /// <summary>
    /// Only works on one-lines. Will also VERY likely go off the sides of a window...be careful!
    /// </summary>
    public ZenmevelLabel AddAutosizedOneLineLabel(string Text)
    {
        ZenmevelLabel NewControl = new ZenmevelLabel();
        NewControl.SetText(Text, FontType.LightNormal);
        ZenmevelSize Size = NewControl.GetTextSize();
        // Width is the measured text width plus 6. Height is fixed at 26 whatever the font.
        this.AddControl(NewControl, Size.Width + 6, 26);
        return NewControl;
    }
    /// <summary>
    /// Only works on one-lines. Will also VERY likely go off the sides of a window...be careful!
    /// </summary>
    public ZenmevelLabel AddAutosizedOneLineLabel(string Text, FontType FontType)
    {
        ZenmevelLabel NewControl = new ZenmevelLabel();
        NewControl.SetText(Text, FontType);
        ZenmevelSize Size = NewControl.GetTextSize();
        // Same sizing as the default-font overload, but the text is measured in the chosen font.
        this.AddControl(NewControl, Size.Width + 6, 26);
        return NewControl;
    }
    /// <summary>
    /// Only for one line of text! And kind of dumb...
    ///
    /// This is the single highest cost child type of control, so for heavens sakes cache it!
    /// However, to change it...
    /// Change the controls themselves via 
    /// <code>
    /// SetText(NewText);
    /// ....Bounds.width = 330;
    /// </code>
    /// ... etc. The internal text renderer only updates when needed, just be sure to update the sizes as above, at what points you see fit.
    /// </summary>
    public ZenmevelLabel AddAutosizedMultiLineLabel(string Text, FontType FontType, int MaximumWidth)
    {
        // Text is measured wrapped at MaximumWidth. The control is 6 larger each way, so 300x40
        // text yields a 306x46 control.
        ZenmevelSize TextSize = ZenmevelGUIManager.Instance.MeasureTextViaRenderer(Text, FontType, MaximumWidth);
        ZenmevelLabel NewControl = new ZenmevelLabel();
        NewControl.SetText(Text, FontType);
        AddControl(NewControl, TextSize.Width + 6, TextSize.Height + 6);
        return NewControl;
    }
    public ZenmevelDoubleBufferedLabel AddDoubleBufferedLabel(int Width, int Height, FontType FontType)
    {
        ZenmevelDoubleBufferedLabel NewControl = new ZenmevelDoubleBufferedLabel();
        // Only the font is set. The text is supplied later through the returned control.
        NewControl.SetFontType(FontType);
        this.AddControl(NewControl, Width, Height);
        return NewControl;
    }
    public ZenmevelDoubleBufferedLabel AddDoubleBufferedLabel(int Width, int Height, FontType FontType, bool CenterVertically)
    {
        ZenmevelDoubleBufferedLabel NewControl = new ZenmevelDoubleBufferedLabel();
        NewControl.CenterVertically = CenterVertically;
        NewControl.SetFontType(FontType);
        this.AddControl(NewControl, Width, Height);
        return NewControl;
    }
    public ZenmevelTextbox AddTextbox(int Width, int Height)
    {
        // Starts the textbox empty.
        return this.AddTextbox(Width, Height, String.Empty);
    }
    public ZenmevelTextbox AddTextbox(int Width, int Height, string InitialText)
    {
        ZenmevelTextbox NewControl = new ZenmevelTextbox();
        NewControl.SetText(InitialText);
        this.AddControl(NewControl, Width, Height);
        return NewControl;
    }
    /// <summary>
    /// Be careful how much you use multiline textboxes. They ARE more costly than normal textboxes!
    /// </summary>
    public ZenmevelMultilineTextbox AddMultilineTextbox(int Width, int Height, string InitialText)
    {
        ZenmevelMultilineTextbox NewControl = new ZenmevelMultilineTextbox();
        this.AddControl(NewControl, Width, Height);
        // Unlike AddTextbox, the text is set after the control is placed.
        NewControl.SetText(InitialText);
        return NewControl;
    }
    public ZenmevelButton AddButton(int Width, int Height, string Text, ZenmevelButtonClickDelegate ClickDelegate)
    {
        ZenmevelButton NewControl = new ZenmevelButton();
        NewControl.SetText(Text);
        // The delegate is attached before placement. The returned button can still be restyled.
        NewControl.SetClickDelegate(ClickDelegate);
        this.AddControl(NewControl, Width, Height);
        return NewControl;
    }
    /// <summary>
    /// Be very careful with these.
    ///
    /// If ButtonStyle is >= 0, then the button will be the size of the regular button and the passed-in size will be ignored, and styled appropriately.
    /// Currently, do not use anything other than 3, because it's the only style button which has been made.
    /// If ButtonStyle is < 0, then the button will take the passed-in size, and be styled appropriately, and can otherwise be styled via SetTextColor etc.
    /// 
    /// TextColor *must* be specified, as these are special and don't take their style from the engine.
    /// </summary>
    public ZenmevelButton AddFreestandingButton(string Text, int ButtonStyle, Color TextColor, ZenmevelButtonClickDelegate ClickDelegate)
    {
        ZenmevelButton NewControl = new ZenmevelButton();
        NewControl.FontType = FontType.BlackSemiSmall;
        NewControl.SetText(Text);
        NewControl.TextColor = TextColor;
        NewControl.SetClickDelegate(ClickDelegate);

        // The size is 200x60 for every style except 3, which becomes 134x44. A non-negative style
        // also replaces the button's style with the skin's custom style at that index.
        int Width = 200, Height = 60;
        if(ButtonStyle >= 0)
        {
            NewControl.Style = MainCameraLogic.Instance.CurrentSkin.customStyles[ButtonStyle];
            switch(ButtonStyle)
            {
                case 3://root menu
                    Width = 134;
                    Height = 44;
                    break;
            }
        }
        // Kept in both lists. freestandingButtons is a second reference, and placement still goes
        // through AddControl.
        this.freestandingButtons.Add(NewControl);
        this.AddControl(NewControl, Width, Height);
        return NewControl;
    }
    public ZenmevelCustomButton AddCustomButton(int Width, int Height)
    {
        ZenmevelCustomButton NewControl = new ZenmevelCustomButton();
        this.AddControl(NewControl, Width, Height);
        return NewControl;
    }
    public ZenmevelToggle AddToggle(int Width, int Height, string LabelText)
    {
        // With no delegate, the toggle reports no changes.
        return this.AddToggle(Width, Height, LabelText, null);
    }
    public ZenmevelToggle AddToggle(int Width, int Height, string LabelText, ZenmevelToggleChangedDelegate ChangedDelegate)
    {
        ZenmevelToggle NewControl = new ZenmevelToggle();
        NewControl.SetLabelText(LabelText);
        NewControl.SetChangedDelegate(ChangedDelegate);
        this.AddControl(NewControl, Width, Height);
        return NewControl;
    }
    /// <summary>
    /// Dear skinner: Note that toggles, when clicked *should be animated in place*. ust below that label text.
    /// </summary>
    public ZenmevelToggle AddSimpleToggle(ZenmevelToggleChangedDelegate ChangedDelegate)
    {
        ZenmevelToggle NewControl = new ZenmevelToggle();
        NewControl.SetLabelText(String.Empty);
        NewControl.SetChangedDelegate(ChangedDelegate);
        // Fixed 20x20 size with empty label text.
        this.AddControl(NewControl, 20, 20);
        return NewControl;
    }
    public ZenmevelSingleSelectDropdown<ItemType> AddSingleSelect<ItemType>(int Width, int Height, IEnumerable<ItemType> Items,
        ZenmevelSingleSelectSelectionChangedDelegate<ItemType> SelectionChangedDelegate,
        ZenmevelSingleSelectItemDelegate<ItemType> ItemDelegate)
    {
        ZenmevelSingleSelectDropdown<ItemType> NewControl = new ZenmevelSingleSelectDropdown<ItemType>();
        NewControl.SetItems(Items);
        NewControl.SetSelectionChangedDelegate(SelectionChangedDelegate);
        NewControl.SetItemDelegate(ItemDelegate);
        // The same Height is both the closed control's height and the height of each dropdown
        // item.
        NewControl.SetHeightPerItem(Height);
        this.AddControl(NewControl, Width, Height);
        return NewControl;
    }
    public ZenmevelHorizontalSlider<ItemType> AddHorizontalSlider<ItemType>(int Width, int Height, int ValueDisplayWidth, IEnumerable<ItemType> Items)
    {
        return this.AddHorizontalSlider(Width, Height, ValueDisplayWidth, Items, null, null);
    }
    public ZenmevelHorizontalSlider<ItemType> AddHorizontalSlider<ItemType>(int Width, int Height, int ValueDisplayWidth, IEnumerable<ItemType> Items,
        ZenmevelHorizontalSliderSelectionChangedDelegate<ItemType> SelectionChangedDelegate,
        ZenmevelHorizontalSliderItemDelegate<ItemType> ItemToStringDelegate)
    {
        ZenmevelHorizontalSlider<ItemType> NewControl = new ZenmevelHorizontalSlider<ItemType>();
        NewControl.SetItems(Items);
        NewControl.SetValueDisplayWidth(ValueDisplayWidth);
        NewControl.SetSelectionChangedDelegate(SelectionChangedDelegate);
        NewControl.SetItemDelegate(ItemToStringDelegate);
        this.AddControl(NewControl, Width, Height);
        return NewControl;
    }
    public ZenmevelButtonTextlineSet AddButtonTextlineSet(int Width, int Height, IEnumerable<TextLine> Items,
        ZenmevelButtonSetItemClicked<TextLine> ItemClickedDelegate, ZenmevelButtonSetItemToGUIContentDelegate<TextLine> ItemToStringDelegate)
    {
        // The requested width grows by 20 before layout, so 200 takes 220 and the cursor advances
        // by 222.
        Width += 20; //account for scrollbar
        ZenmevelButtonTextlineSet NewControl = new ZenmevelButtonTextlineSet();
        NewControl.SetItems(Items);
        NewControl.SetItemClickedDelegate(ItemClickedDelegate);
        NewControl.SetItemToGUIContentDelegate(ItemToStringDelegate);

        this.AddControl(NewControl, Width, Height);
        return NewControl;
    }
    public ZenmevelButtonFileDataSet AddButtonFileDataSet(int Width, int Height, ZenmevelSize SizePerItem, IEnumerable<ZenmevelButtonFileDataSet.FileData> Items,
        ZenmevelButtonSetItemClicked<ZenmevelButtonFileDataSet.FileData> ItemClickedDelegate)
    {
        Width += 20; //account for scrollbar
        ZenmevelButtonFileDataSet NewControl = new ZenmevelButtonFileDataSet();
        NewControl.SetItems(Items);
        NewControl.SetItemClickedDelegate(ItemClickedDelegate);

        this.AddControl(NewControl, Width, Height);
        // The per-item size is applied after placement, once the control has its bounds.
        NewControl.SetSizePerItem(SizePerItem);
        return NewControl;
    }
    public ZenmevelButtonSet<ItemType> AddButtonSet<ItemType>(int Width, int Height, int HeightPerItem, IEnumerable<ItemType> Items,
        ZenmevelButtonSetItemClicked<ItemType> ItemClickedDelegate, ZenmevelButtonSetItemToGUIContentDelegate<ItemType> ItemToStringDelegate)
    {
        return this.AddButtonSet(Width, Height, HeightPerItem, Items, ItemClickedDelegate, ItemToStringDelegate, false);
    }
    public ZenmevelButtonSet<ItemType> AddButtonSet<ItemType>(int Width, int Height, int HeightPerItem, IEnumerable<ItemType> Items,
        ZenmevelButtonSetItemClicked<ItemType> ItemClickedDelegate, ZenmevelButtonSetItemToGUIContentDelegate<ItemType> ItemToStringDelegate, bool OmitRoomForScrollbar)
    {
        // Passing true keeps the requested width exactly.
        if(!OmitRoomForScrollbar)
            Width += 20; //account for scrollbar
        ZenmevelButtonSet<ItemType> NewControl = new ZenmevelButtonSet<ItemType>();
        NewControl.SetItems(Items);
        NewControl.SetItemClickedDelegate(ItemClickedDelegate);
        NewControl.SetItemToGUIContentDelegate(ItemToStringDelegate);
        NewControl.SetHeightPerItem(HeightPerItem); //this MUST happen after the delegate or items is set!

        this.AddControl(NewControl, Width, Height);
        return NewControl;
    }
    public ZenmevelButtonSetSelfRender AddButtonSetSelfRender(int Width, int Height, int HeightPerItem, IEnumerable<IBoundedSelfRenderer> Items, ZenmevelButtonSetItemClicked<IBoundedSelfRenderer> ItemClickedDelegate)
    {
        return AddButtonSetSelfRender(Width, Height, HeightPerItem, Items, ItemClickedDelegate, false);
    }
    public ZenmevelButtonSetSelfRender AddButtonSetSelfRender(int Width, int Height, int HeightPerItem, IEnumerable<IBoundedSelfRenderer> Items, ZenmevelButtonSetItemClicked<IBoundedSelfRenderer> ItemClickedDelegate, bool OmitRoomForScrollbar)
    {
        // Same scrollbar allowance as AddButtonSet.
        if (!OmitRoomForScrollbar)
            Width += 20; //account for scrollbar
        ZenmevelButtonSetSelfRender NewControl = new ZenmevelButtonSetSelfRender();
        NewControl.SetItems(Items);
        NewControl.SetItemClickedDelegate(ItemClickedDelegate);
        NewControl.SetHeightPerItem(HeightPerItem); //this MUST happen after the delegate or items is set!

        this.AddControl(NewControl, Width, Height);
        return NewControl;
    }
    public ZenmevelButtonToggleSet<ItemType> AddButtonToggleSet<ItemType>(int Width, int Height, ZenmevelSize SizePerItem, IEnumerable<ItemType> Items,
        ZenmevelButtonSetItemClicked<ItemType> ItemClickedDelegate, ZenmevelButtonSetItemToGUIContentDelegate<ItemType> ItemToGUIContentDelegate)
    {
        // The width grows by 20 for the scrollbar, and the per-item size is set before placement.
        Width += 20; //account for scrollbar
        ZenmevelButtonToggleSet<ItemType> NewControl = new ZenmevelButtonToggleSet<ItemType>();
        NewControl.SetItems(Items);
        NewControl.SetItemClickedDelegate(ItemClickedDelegate);
        NewControl.SetItemToGUIContentDelegate(ItemToGUIContentDelegate);
        NewControl.SetSizePerItem(SizePerItem);
        this.AddControl(NewControl, Width, Height);
        return NewControl;
    }

    public ZenmevelMutiSelectToggleSet<ItemType> AddZenmevelMultiSelectToggleSet<ItemType>(int Width, int Height, int HeightPerItem, IEnumerable<ItemType> Items, 
        ZenmevelMultiSelectionChangedDelegate<ItemType> SelectionChangedDelegate, ZenmevelItemToStringDelegate<ItemType> ItemToContentDelegate,
        ZenmevelItemMouseoverDelegate<ItemType> ItemMouseoverDelegate)
    {
        // The width grows by 20, and the per-item height is set last, after the items and
        // delegates.
        Width += 20; //account for scrollbar
        ZenmevelMutiSelectToggleSet<ItemType> NewControl = new ZenmevelMutiSelectToggleSet<ItemType>();
        NewControl.SetItems(Items);
        NewControl.SetSelectionChangedDelegate(SelectionChangedDelegate);
        NewControl.SetItemToGUIContentDelegate(ItemToContentDelegate);
        NewControl.SetItemMouseoverDelegate(ItemMouseoverDelegate);
        NewControl.SetHeightPerItem(HeightPerItem); //this MUST happen after the delegate or items is set!
        this.AddControl(NewControl, Width, Height);
        return NewControl;
    }
    public ZenmevelGrid AddZenmevelGrid(int Width, int Height)
    {
        // The width grows by 20 for the scrollbar. The grid is added empty.
        Width += 20; //account for scrollbar
        ZenmevelGrid NewControl = new ZenmevelGrid();
        this.AddControl(NewControl, Width, Height);
        return NewControl;
    }
    #endregion
    /// <summary>
    /// Rearranges the already added controls into a staircase, from the bottom-right corner going
    /// up and left. It writes childBounds directly, so the layout cursors and extents are left
    /// unchanged. Controls are placed from the last to the first, optionally in side-by-side pairs,
    /// and hidden ones can be skipped.
    /// </summary>
    protected void StaggerControlsFromBottomBottomRight(int Bottom, int Right, int UpperMin, int XSpacer, int YSpacer, int ControlWidth, int ControlHeight, bool UseMainMenuOffsets, bool GroupControlPairsOnSameRow, bool IgnoreInvisibleControls)
    {
        if (this.controls.Count == 0)
            return;
        // The top limit is at least 160, and the bottom and right edges stay 5 pixels inside the
        // screen.
        if (UpperMin < 160) UpperMin = 160;
        if (Bottom > Game.Instance.ActualHeight - 5) Bottom = Game.Instance.ActualHeight - 5;
        if (Right > Game.Instance.ActualWidth - 5) Right = Game.Instance.ActualWidth - 5;
        // Example: Right 1000, width 200, five controls and spacer 20 give 700. With Right 300 and
        // ten controls, 300 - 200 - 200 is below 10, so the spacer shrinks to (300 - 200 - 10) /
        // 10 = 9.
        int CurrentX = Right - ControlWidth - this.controls.Count * XSpacer;
        if (CurrentX < 10)
        {
            XSpacer = ((Right - ControlWidth - 10) / this.controls.Count);
            CurrentX = Right - ControlWidth - this.controls.Count * XSpacer;
            if (CurrentX < 10)
                CurrentX = 10;
        }

        int TotalHeightOfControls = 0;
        float RowMaxHeight = 0;
        // In pair mode, each two visible controls add the taller of the two. A trailing unpaired
        // control adds nothing to the total.
        bool TurnedOver = true;
        AbstractZenmevelControl Control;
        for (int i = 0; i < this.controls.Count; i++)
        {
            Control = this.controls[i];
            if (IgnoreInvisibleControls && !Control.IsVisible)
                continue;
            if (GroupControlPairsOnSameRow)
            {
                if (TurnedOver)
                {
                    RowMaxHeight = Control.childBounds.height;
                    TurnedOver = false;
                }
                else
                {
                    if (RowMaxHeight < Control.childBounds.height)
                        RowMaxHeight = Control.childBounds.height;
                    TotalHeightOfControls += Mathf.RoundToInt(RowMaxHeight);
                    TurnedOver = true;
                }
            }
            else
            {
                TotalHeightOfControls += Mathf.RoundToInt(Control.childBounds.height);
            }
        }
        // Spare height per control, using the count of all controls, hidden ones included.
        // Example: Bottom 700, UpperMin 160 and total 300 with six controls give 40, which caps
        // YSpacer and is never below 1.
        int HeightEachButtonWillMove = (Bottom - UpperMin - TotalHeightOfControls) / this.controls.Count;
        if (HeightEachButtonWillMove < 1) HeightEachButtonWillMove = 1;
        if (HeightEachButtonWillMove < YSpacer)
            YSpacer = HeightEachButtonWillMove;

        // Stack height including spacing, where pairs count as one step each. If it is shorter
        // than the available span, the bottom moves up by half the gap. A span of 540 with a stack
        // of 360 raises Bottom by 90.
        int WithCurrentSpaceOnRightWidth = TotalHeightOfControls + YSpacer * (GroupControlPairsOnSameRow ? this.controls.Count / 2 : this.controls.Count);
        if (WithCurrentSpaceOnRightWidth < Bottom - UpperMin)
        {
            Bottom -= (((Bottom - UpperMin) - WithCurrentSpaceOnRightWidth) / 2);
        }
        CurrentX = Right - ControlWidth;
        int CurrentY = Bottom;
        Control = null;
        AbstractZenmevelControl PreviousButton = null;
        TurnedOver = true;
        // Walks backward so the last control sits lowest and furthest right, and each earlier step
        // moves up and left.
        for (int i = this.controls.Count - 1; i >= 0; i--)
        {
            Control = this.controls[i];
            if (IgnoreInvisibleControls && !Control.IsVisible)
                continue;
            if (GroupControlPairsOnSameRow)
            {
                if (TurnedOver)
                {
                    // The first control met in a pair sets the row's Y and sits at the current X.
                    CurrentY -= Mathf.RoundToInt(Control.childBounds.height);
                    Control.childBounds.x = CurrentX;
                    Control.childBounds.y = CurrentY;
                    TurnedOver = false;
                }
                else
                {
                    // The earlier-indexed control of the pair goes to the right of its partner,
                    // with a 6-pixel gap. The staircase steps only after the pair is complete.
                    if (PreviousButton == null)
                        Control.childBounds.x = CurrentX;
                    else
                        Control.childBounds.x = CurrentX + 6 + PreviousButton.childBounds.width;
                    Control.childBounds.y = CurrentY;
                    CurrentX -= XSpacer;
                    CurrentY -= YSpacer;
                    TurnedOver = true;
                }
            }
            else
            {
                // A single control moves up by its own height, then the next step moves left by
                // XSpacer and up by YSpacer.
                CurrentY -= Mathf.RoundToInt(Control.childBounds.height);
                Control.childBounds.x = CurrentX;
                Control.childBounds.y = CurrentY;
                CurrentX -= XSpacer;
                CurrentY -= YSpacer;
            }
            PreviousButton = Control;
        }
    }
    
    #region update logic
    /// <summary>
    /// This occurs ***BEFORE THE CONTROLS ARE RENDERS***, which means it's too late for things like
    /// callbacks. However, it'll preserve any single-frame events...like clicks. But don't assume
    /// that things are finished rendering via this; use PreGUILogic for that.
    /// </summary>
    public virtual void HandleKeyDown(KeyCode KeyCode, EventModifiers EventModifiers)
    {
    }
    
    #endregion
    #region render
    public void Render(Vector3 MousePositionFromTopLeft)
    {
        // The focus request is consumed once, at the start of the next Render.
        if (this.ShouldSetFocusOnNextRender)
        {
            GUI.FocusWindow(WindowID);
            ShouldSetFocusOnNextRender = false;
        }
        this.lastMousePositionFromTopLeft = MousePositionFromTopLeft;
        // Other OnGUI passes reuse the last answer, so a window hidden by SubclassPreRender stays
        // hidden for the whole frame.
        if (Game.IsLastOnGUICallBeforeActualRepaint)
            this.shouldRender = this.SubclassPreRender();
        if (!this.shouldRender) return;
        if(IsCenteredDarkness)
        {
            // Recenters every frame and stretches the box over the whole screen with the darkness
            // style. WindowFunctionCall centers the toolbar and content inside it.
            this.CenterWindow();
            this.windowBoxBounds = new Rect(0, 0, Game.Instance.ActualWidth, Game.Instance.ActualHeight);
            if (this.windowFunction == null)
                this.windowFunction = new UnityEngine.GUI.WindowFunction(this.WindowFunctionCall);
            Rect Result = GUI.Window(this.WindowID, this.windowBoxBounds, this.windowFunction, String.Empty, MainCameraLogic.Instance.CurrentSkin.customStyles[Game.STYLE_PANEL_DARKNESS]);
            // The returned rectangle is kept only when dragging is allowed.
            if (this.AllowsDragging)
                this.windowBoxBounds = Result;
            ZenmevelGUIManager.Instance.ReportWindowIDAsHavingBeenDrawn(this.WindowID);
            this.WasDrawnLastNonInterruptRepaint = true;
        }
        else
        {
            if (this.IsWindowBackgroundDrawn)
            {
                // Builds the padded box from bounds when it is unset, either at first or after
                // CenterWindow.
                if (this.windowBoxBounds.width < 0)
                    this.windowBoxBounds = new Rect(this.bounds.x - WINDOW_LEFT_PADDING, this.bounds.y - WINDOW_TOP_PADDING, this.bounds.width + WINDOW_LEFT_PADDING + WINDOW_RIGHT_PADDING, this.bounds.height + WINDOW_TOP_PADDING + WINDOW_BOTTOM_PADDING);

                if (this.windowFunction == null)
                    this.windowFunction = new UnityEngine.GUI.WindowFunction(this.WindowFunctionCall);
                if (this.OverrideGUIStyle != null)
                {
                    // GUI.Window returns the box as moved by any drag in its window function.
                    this.windowBoxBounds = GUI.Window(this.WindowID, this.windowBoxBounds, this.windowFunction, String.Empty,
                        this.OverrideGUIStyle);
                }
                else
                {
                    this.windowBoxBounds = GUI.Window(this.WindowID, this.windowBoxBounds, this.windowFunction, String.Empty);
                }
                ZenmevelGUIManager.Instance.ReportWindowIDAsHavingBeenDrawn(this.WindowID);
                this.WasDrawnLastNonInterruptRepaint = true;
                // Bounds follows the box, keeping the content origin one padding inside its
                // top-left.
                this.bounds.x = this.windowBoxBounds.x + WINDOW_LEFT_PADDING;
                this.bounds.y = this.windowBoxBounds.y + WINDOW_TOP_PADDING;
            }
            else
            {
                // Draws straight into the current GUI area. The -1 argument is not read, and
                // dragging is skipped because IsWindowBackgroundDrawn is false.
                this.WindowFunctionCall(-1);
            }
        }
    }
    protected bool ShouldRepositionAutomaticallyWithChangeInControlSize
    {
        get { return this.shouldRepositionAutomaticallyWithChangeInControlSize; }
        set { this.shouldRepositionAutomaticallyWithChangeInControlSize = value; }
    }
    /// <summary>
    /// Runs inside the window, where coordinates are relative to the box. It draws the toolbar,
    /// renders the visible controls in list order (opening and closing the scroll view at the
    /// recorded indices), then runs the subclass render and optional resize.
    /// </summary>
    void WindowFunctionCall(int WindowID)
    {
        // Nothing is drawn until a MainCameraLogic instance exists.
        if(MainCameraLogic.Instance == null)
        {
            return;
        }
        //extended the height of the toolbar, for side padding
        Rect ToolbarPoints = new Rect(0, 0, this.bounds.width, this.toolbarSize.Height + WINDOW_TOP_PADDING);
        // Centers the toolbar in the full-screen box. Box width 1920, offset 0 and content width
        // 400 give x 760.
        if (this.IsCenteredDarkness)
        {
            ToolbarPoints.x += (this.windowBoxBounds.width + this.CenteringOffsetX - this.bounds.width)/2;
            ToolbarPoints.y += (this.windowBoxBounds.height - this.bounds.height) / 2;
        }
        if (this.IsWindowBackgroundDrawn)
            if (this.toolbarText != String.Empty)
                ZenmevelGUIManager.Instance.DrawTextViaRenderer(ToolbarPoints, this.toolbarText, this.ToolbarTextFont, true, true);

        // Culling rectangle at the origin with the content size. Controls whose scroll-adjusted
        // bounds fall wholly outside it are skipped.
        Rect WindowAreaToRender = new Rect(0, 0, this.bounds.width, this.bounds.height);
        // Content starts after the left padding and below the toolbar plus top padding, so a
        // 20-high toolbar gives y 26.
        Rect WindowArea = new Rect(WINDOW_LEFT_PADDING, this.toolbarSize.Height + WINDOW_TOP_PADDING, this.bounds.width, this.bounds.height);
        if(this.IsCenteredDarkness)
        {
            WindowArea.x = (this.windowBoxBounds.width + this.CenteringOffsetX  - this.bounds.width) / 2;
            WindowArea.y = (this.windowBoxBounds.height - this.bounds.height) / 2;
        }

        // The extents before rendering are captured so any growth during rendering can be measured
        // afterward.
        bool Grow = true;
        float FoundMaxWidth = this.controlXMax;
        float FoundMaxHeight = this.controlYMax;
        AbstractZenmevelControl Control;

        Vector2 ModifiedCoordinatesMousePosition = (Vector2)this.lastMousePositionFromTopLeft;
        Vector2 ModifiedCoordinatesMousePositionForScrolling = ModifiedCoordinatesMousePosition;

        float ScrollableViewOffset = 0;
        Rect EffectiveControlArea = new Rect();
        Rect EffectiveWindowArea = WindowArea;
        Rect EffectiveScrollAreaOnScreen = new Rect();

        for (int i = 0; i < this.controls.Count; i++)
        {
            Control = this.controls[i];
            if (i == this.vertical_ScrollAreaFirstEnclosedControlIndex)
            {
                // The scroll view opens just before the first enclosed control, placed relative to
                // the content origin.
                Rect ScrollSubArea = new Rect(this.vertical_ScrollAreaOnScreen.x, this.vertical_ScrollAreaOnScreen.y, this.vertical_ScrollAreaOnScreen.width, this.vertical_ScrollAreaOnScreen.height);
                ScrollSubArea.x += WindowArea.x;
                ScrollSubArea.y += WindowArea.y;
                this.vertical_CurrentScrollPosition = GUI.BeginScrollView(ScrollSubArea, this.vertical_CurrentScrollPosition, this.vertical_ScrollAreaInternalPlane);
                ScrollableViewOffset = this.vertical_CurrentScrollPosition.y;
                EffectiveWindowArea = this.vertical_ScrollAreaInternalPlane;
                ModifiedCoordinatesMousePositionForScrolling = ModifiedCoordinatesMousePosition; 
                // Maps the mouse into plane coordinates. A mouse y of 300 with scroll 50, view y
                // 100 and plane y 10 gives 300 + 50 - 100 + 10 = 260.
                ModifiedCoordinatesMousePositionForScrolling.y += this.vertical_CurrentScrollPosition.y;
                ModifiedCoordinatesMousePositionForScrolling.x -= ScrollSubArea.x;
                ModifiedCoordinatesMousePositionForScrolling.y -= ScrollSubArea.y;
                ModifiedCoordinatesMousePositionForScrolling.x += this.vertical_ScrollAreaInternalPlane.x;
                ModifiedCoordinatesMousePositionForScrolling.y += this.vertical_ScrollAreaInternalPlane.y;
                EffectiveScrollAreaOnScreen = this.vertical_ScrollAreaOnScreen;
                EffectiveScrollAreaOnScreen.height -= 40;
            }
            EffectiveControlArea.x = Control.childBounds.x;
            // The scroll offset is subtracted so culling uses the position actually visible.
            EffectiveControlArea.y = Control.childBounds.y - ScrollableViewOffset;
            EffectiveControlArea.width = Control.childBounds.width;
            EffectiveControlArea.height = Control.childBounds.height;
            if(Control.IsVisible && DoRectanglesIntersect(WindowAreaToRender, EffectiveControlArea))
            {
                // Each control records the window it was last drawn in.
                Control.LastDrawnInWindow = this;
                Control.Render(EffectiveWindowArea, this.vertical_CurrentScrollPosition, ModifiedCoordinatesMousePositionForScrolling);
                // Only growth of more than one pixel counts, so rounding jitter does not resize
                // the window.
                if (Control.childBounds.xMax - this.controlXMax > 1)
                {
                    Grow = true;
                    this.controlXMax = Control.childBounds.xMax;
                }
                if (Control.childBounds.yMax - this.controlYMax > 1)
                {
                    Grow = true;
                    this.controlYMax = Control.childBounds.yMax;
                }

            }
            // Closes the scroll view after the last enclosed control and restores the unscrolled
            // mouse position and drawing area.
            if (i == this.vertical_ScrollAreaLastEnclosedControlIndex)
            {
                GUI.EndScrollView();
                ModifiedCoordinatesMousePositionForScrolling = ModifiedCoordinatesMousePosition; 
                EffectiveWindowArea = WindowArea;
                ScrollableViewOffset = 0;
            }
        }
        // A renderer is created on demand so SubclassCustomRender always receives one.
        if (Game.Instance.renderer == null)
            Game.Instance.renderer = new UnityRenderer();

        this.SubclassCustomRender(Game.Instance.renderer);

        // Refits the size and moves the window back by half the growth, keeping it centered.
        // Growth from 300 to 340 moves x left by 20.
        if(Grow && this.ShouldRepositionAutomaticallyWithChangeInControlSize)
        {
            this.SetFromControls();
            this.bounds.x -= (this.controlXMax - FoundMaxWidth)/2;
            this.bounds.y -= (this.controlYMax - FoundMaxHeight) / 2;
        }
        // The drag handle is the toolbar strip when there is toolbar text, and the whole window
        // otherwise. It is never used in centered-darkness mode.
        if (this.IsWindowBackgroundDrawn && !this.IsCenteredDarkness && this.WindowID >= 0)
            if (this.AllowsDragging)
            {
                if (this.toolbarText != String.Empty)
                    GUI.DragWindow(ToolbarPoints);
                else
                    GUI.DragWindow();
            }
    }

    /// <summary>
    /// Edges are inclusive, so rectangles that only touch count as overlapping. An xMax of 100
    /// against an xMin of 100 intersects.
    /// </summary>
    static bool DoRectanglesIntersect(Rect Rectangle1, Rect Rectangle2)
    {
        // If one rectangle is on left side of other
        if (Rectangle1.xMax < Rectangle2.xMin || Rectangle2.xMax < Rectangle1.xMin)
            return false;

        // If one rectangle is above other
        if (Rectangle1.yMax < Rectangle2.yMin || Rectangle2.yMax < Rectangle1.yMin)
            return false;

        return true;
    }
    #endregion
    #region shared controls
    protected ZenmevelLabel AddSizedLabelForScrollArea(string Text, FontType FType, int ScrollAreaWidth, Color InnerColor, int PaddingAmount, ref float nextY)
    {
        // Measures wrapped at 40 less than the area width. AddLabel places the label and advances
        // the cursors as usual, and the x and y below then override that position.
        ZenmevelSize ControlSize = ZenmevelGUIManager.Instance.MeasureTextViaRenderer(Text, FType, ScrollAreaWidth - 40);
        ZenmevelLabel NewControl = this.AddLabel(ControlSize.Width, ControlSize.Height, Text, FType);
        // Centers horizontally and stacks from nextY. Width 400 with a 300-wide label gives x 50,
        // and a bottom of 80 with padding 4 sets nextY to 84.
        NewControl.childBounds.x = (ScrollAreaWidth - NewControl.childBounds.width) / 2;
        NewControl.childBounds.y = nextY;
        NewControl.InnerColor = InnerColor;
        nextY = NewControl.childBounds.yMax + PaddingAmount;
        return NewControl;
    }
    #endregion
    public void SetFocus()
    {
        // Deferred: the next Render calls GUI.FocusWindow during its GUI pass.
        ShouldSetFocusOnNextRender = true;
    }
    public int GetTooltipAnchorX()
    { 
        // An open dropdown's popup takes precedence, so every window then anchors tooltips to that
        // popup instead of to itself.
        if (ZenmevelGUIManager.Instance.ExpandedDropdown != null)
        {
            return (int)ZenmevelGUIManager.Instance.ExpandedDropdown.GetLastPopupContentBounds().xMin;
        }
        else
        {
            return (int)this.Bounds.xMin;
        }
    }
    public int GetTooltipAnchorY()
    {
        // Same rule vertically: popup top first, otherwise this window's top.
        if (ZenmevelGUIManager.Instance.ExpandedDropdown != null)
        {
            return (int)ZenmevelGUIManager.Instance.ExpandedDropdown.GetLastPopupContentBounds().yMin;
        }
        else
        {
            return (int)this.Bounds.yMin;
        }
    }
}
