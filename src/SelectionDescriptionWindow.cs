/*
 * Shows the current selection as one button per unit type with a count, and a click narrows the
 * selection. Each frame PerformPreGUILogic decides whether the window is visible.
 * SubclassPreRender then recounts selectedObjs into the shared static dictionary, sorts its keys
 * into the button set, resizes the set and places the window near the bottom-right. The display
 * delegate reads that same dictionary, so counts must be rebuilt before the buttons draw.
 */
using System;
using System.Collections.Generic;

public class SelectionDescriptionWindow : AbstractZenmevelWindow
{
    public const int LINE_HEIGHT = 16;

    #region Variables

    //Button sets
    private ZenmevelButtonSet<ForegroundUnitType> buttonSet;
    /// <summary>
    /// Height cap for the button list, set to 90 in SubclassInit and used once five or more types
    /// are listed.
    /// </summary>
    private int maxButtonSetHeight;

    #endregion

    #region Constructors

    /// <summary>
    /// The constructor is private, so the only instance is the static Instance field.
    /// </summary>
    private SelectionDescriptionWindow()
        : base(WindowOrderTier.Bottom)
    {
        IsPaletteStyleWindow = true;
        AllowsDragging = false;
    }

    #endregion

    #region Instance and Tier

    public static SelectionDescriptionWindow Instance = new SelectionDescriptionWindow();

    /// <summary>
    /// Static scratch collections are reused every frame to avoid allocations, and the display
    /// delegate reads the counts from here.
    /// </summary>
    private static readonly Dictionary<ForegroundUnitType, int> workingCountByUnitType = new Dictionary<ForegroundUnitType, int>();
    private static readonly List<ForegroundUnitType> tempKeysList = new List<ForegroundUnitType>();

    #endregion

    #region SubclassReinitializeForNewGame

    protected override void SubclassReinitializeForNewGame()
    {
        // buttonSet stays null until SubclassInit has run.
        if (buttonSet != null)
        {
            buttonSet.ClearItems();
        }
        if (tempKeysList != null)
            tempKeysList.Clear();
        workingCountByUnitType.Clear();
    }

    #endregion

    #region SubclassInit

    protected override void SubclassInit()
    {
        ToolbarTextFont = FontType.BlackSmall;
        ToolbarText = Language.WindowHeader_Selection;

        maxButtonSetHeight = 90;

        // Click rules: Shift deselects every selected object of the clicked type. Ctrl keeps only
        // objects sharing the clicked ShipType. A plain click keeps only the clicked type. Shift
        // is tested first, so Shift+Ctrl acts as Shift.
        buttonSet = AddButtonSet<ForegroundUnitType>(
                200, maxButtonSetHeight, LINE_HEIGHT, null, delegate (ForegroundUnitType ClickedItem, bool IsDoubleClick)
                {
                    if (Game.Instance == null || Game.Instance.selectedObjs == null)
                        return;

                    foreach (ForegroundObject fgo in Game.Instance.selectedObjs)
                    {
                        if ( Game.Instance.ActiveKeyBinds[(int)KeyBind.Shift] ) //shift
                        {
                            if ( fgo.UnitData == ClickedItem )
                                fgo.IsSelected = false;
                        }
                        else if ( Game.Instance.ActiveKeyBinds[(int)KeyBind.Ctrl] ) //allow individual ships
                        {
                            if (fgo.UnitData.ShipType != ClickedItem.ShipType)
                                fgo.IsSelected = false;
                        }
                        else
                        {
                            if (fgo.UnitData != ClickedItem)
                            {
                                fgo.IsSelected = false;
                            }
                        }
                    }
                },
                            delegate (ForegroundUnitType ItemToDisplay)
                            {
                                ZenmevelGUIContent output = ZenmevelGUIContent.GetNextFree();
                                // Example: three selected objects of one type give the short name
                                // followed by "     x3". A type absent from the dictionary shows
                                // only its name.
                                if (workingCountByUnitType.ContainsKey(ItemToDisplay))
                                    output.Text = ItemToDisplay.ShortName + "     x" + workingCountByUnitType[ItemToDisplay];
                                else
                                    output.Text = ItemToDisplay.ShortName;
                                output.TextFont = FontType.SmallInfo;
                                return output;
                            }
                        );

        buttonSet.AlwaysShowScrollbar = false;
        buttonSet.SetGetGUIStyleForItemDelegate(
            delegate (ForegroundUnitType Item)
            {
                return MainCameraLogic.Instance.CurrentSkin.customStyles[Game.STYLE_CUSTOM_BUTTON];
            }
        );

        this.SetFromControls();

    }

    #endregion

    #region PerformPreGUILogic

    public override void PerformPreGUILogic()
    {
        // Hidden in the lobby, at game start, with no selection, behind a HUD-suppressing window
        // or in galaxy view. SubclassPreRender relies on this to find selectedObjs non-null.
        if (Game.Instance == null || Game.Instance.InLobby || Game.Instance.RunStatus == RunStatus.GameStart || Game.Instance.selectedObjs == null || Game.Instance.selectedObjs.Count == 0 ||
            ZenmevelGUIManager.Instance.GetHasOpenGameHUDSuppressingWindow() || Game.Instance.ShowGalaxyView)
        {
            this.ShouldBeDrawnNextGUIFrame = false;
            return;
        }
        this.ShouldBeDrawnNextGUIFrame = true;
    }

    #endregion

    #region SubclassPreRender

    protected override bool SubclassPreRender()
    {
        // Header shows the total number of selected objects, not the number of types.
        ToolbarText = Language.WindowHeader_Selection + Game.Instance.selectedObjs.Count;

        //Build the massed counts
        workingCountByUnitType.Clear();
        foreach (ForegroundObject fgo in Game.Instance.selectedObjs)
        {
            if (!workingCountByUnitType.ContainsKey(fgo.UnitData))
                workingCountByUnitType[fgo.UnitData] = 1;
            else
                workingCountByUnitType[fgo.UnitData]++;
        }

        //Sort the list
        tempKeysList.Clear();
        tempKeysList.AddRange(workingCountByUnitType.Keys);
        // Orders by ship type name, then by ascending level, then by type name. Names are compared
        // only when the underlying values differ.
        tempKeysList.Sort(delegate (ForegroundUnitType Left, ForegroundUnitType Right)
        {
            if (Left.ShipType != Right.ShipType)
                return Left.ShipTypeName.CompareTo(Right.ShipTypeName);
            if (Left.ShipLevel != Right.ShipLevel)
                return Left.ShipLevel.CompareTo(Right.ShipLevel);
            if (Left.Type != Right.Type)
                return Left.TypeName.CompareTo(Right.TypeName);
            return 0;
        });

        // Rows take 18 px each below five types, so three types give 54. At five or more the
        // height is capped at 90, which is exactly five rows, and the list scrolls beyond that.
        buttonSet.SetItems(tempKeysList);
        /*Custom sizing (to avoid scrollbars if possible)*/
        if (tempKeysList.Count >= 5)
            buttonSet.SetHeight(maxButtonSetHeight);
        else
            buttonSet.SetHeight(18 * tempKeysList.Count);

        // Called after resizing so Bounds has the new height before it is used for positioning.
        SetFromControls();

        /*Set window in position*/
        if (PlanetarySummaryWindow.Instance.ShouldBeDrawnNextGUIFrame)
            SetPosition(PlanetarySummaryWindow.Instance.Bounds.x - Bounds.width - 15, (Game.Instance.ActualHeight - Bounds.height) - 10);
        else
            SetPosition((Game.Instance.ActualWidth - Bounds.width) - 10, (Game.Instance.ActualHeight - Bounds.height) - 10);

        return true;
    }
    #endregion
}
