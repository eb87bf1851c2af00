using System.Collections.Generic;

/***************************************************************
	Class PlanetarySummaryWindow
	
	The window that displays the ship icons at the right side of the screen
***************************************************************/
public class PlanetarySummaryWindow : AbstractZenmevelWindow
{
  /// <summary>
  /// Button cell size in pixels; the grid's columns and rows are derived from these.
  /// </summary>
  public const int BUTTON_WIDTH = 32;
  public const int BUTTON_HEIGHT = 44;
  public const int TOP = 190;

  private ZenmevelButtonSetSelfRender buttonSet;
  public bool HasHadMouseoverEvent;
  private readonly List<ForegroundObject> tempList_clickRelatedObjects = new List<ForegroundObject>();

  private PlanetarySummaryWindow() : base(WindowOrderTier.Bottom)
  {
    this.IsPaletteStyleWindow = true;
    this.AllowsDragging = false; //useless, since these aren't true windows
  }
  public static PlanetarySummaryWindow Instance = new PlanetarySummaryWindow();

  private static readonly List<GameButton> tempButtonList = new List<GameButton>();

  protected override void SubclassReinitializeForNewGame()
  {
    if (this.buttonSet != null)
      this.buttonSet.ClearItems();
    if (PlanetarySummaryWindow.tempButtonList != null)
      PlanetarySummaryWindow.tempButtonList.Clear();
    this.tempList_clickRelatedObjects.Clear();
  }

  protected override void SubclassInit()
  {
    // Left or right click only. Shift-like modifier deselects this type; otherwise it selects or
    // pans to matching units, right click pans.
    this.buttonSet = this.AddButtonSetSelfRender(200,400, PlanetarySummaryWindow.BUTTON_HEIGHT,null, (item,isDoubleClick)=>
    {
      // Padding buttons carry ForegroundObjectType.None; null items are ignored.
      if (item == null)
        return;
      ShipTypeSummary clickedItem = item as ShipTypeSummary;
      if (UnityEngine.Event.current.button != 0 && UnityEngine.Event.current.button != 1)
        return; //ignore middle click

      if (clickedItem.ControlGroupNumber > 9)
        return; //don't handle that button, yet

      List<ForegroundObject>[] units = Game.Instance.CurrentPlanet.AllUnitLists;
      if (Game.Instance.ActiveKeyBinds[(int)KeyBind.Alt]) //then we're multiselecting
      {
        foreach (List<ForegroundObject> list in units)
        {
          foreach (ForegroundObject unit in list)
          {
            if (unit.GroupIdentifierField != clickedItem.ProtoType.GroupIdentifierField)
              continue;
            if (unit.IsSelected)
              unit.IsSelected = false;
          }
        }
      }
      else
      {
        int localPlayer = Game.Instance.LocalPlayerNumber;

        //we also need to do an additional pass through, in order
        //to make sure we don't get into an infinite loop between
        //the control groups and various button presses
        this.tempList_clickRelatedObjects.Clear();
        this.tempList_clickRelatedObjects.Clear();
        // Only a non-right click gathers and selects our own or allied units here.
        if (UnityEngine.Event.current.button != 1) //if it's right click, we're going to just immediately go to them anyway
        {
          foreach (List<ForegroundObject> list in units)
            foreach (ForegroundObject unit in list)
              if ((unit.PlayerNumber == localPlayer && clickedItem.TotalMy > 0) //local player
                  ||
                  (Player.AreSameTeam(unit.PlayerNumber, localPlayer) &&
                   clickedItem.TotalAllies > 0) //allies                  
                )
                if (unit.ActionStatus != ActionStatus.MinorFaction)
                  if ((clickedItem.IsControlGroup //if it's a control group, great
                       && unit.ControlGroup != null && unit.ControlGroup[clickedItem.ControlGroupNumber])
                      || (!clickedItem.IsControlGroup && unit.GroupIdentifierField == clickedItem.ProtoType.GroupIdentifierField))
                    this.tempList_clickRelatedObjects.Add(unit);
          Game.Instance.GotoNextSelectedFromGroup(this.tempList_clickRelatedObjects,
                                                  Game.Instance.CurrentPlanet.FgPlayerUnits,
                                                  Game.Instance.ActiveKeyBinds[(int)KeyBind.SelectionModifier_SelectAll]
                                                  || UnityEngine.Event.current.button != 1,
                                                  Game.Instance.ActiveKeyBinds[(int)KeyBind.SelectionModifier_AddToSelection],
                                                  UnityEngine.Event.current.button == 1, true);
        }

        // Falls back to every visible unit of the type on the side the item has had since reset,
        // and just pans to one of them.
        if (this.tempList_clickRelatedObjects.Count == 0 //if we failed to set up any selections above
            && !clickedItem.IsControlGroup //and it's not a control group
            && clickedItem.ProtoType != null) //our WTF safety
        {
          //somehow this shipType has no selectable units of ours,
          //so just gather the units of the type we had, period
          foreach (List<ForegroundObject> list in units)
            foreach (ForegroundObject unit in list)
              if (unit.GroupIdentifierField != clickedItem.ProtoType.GroupIdentifierField)
                continue;
              else if (clickedItem.HasMySinceReset)
              {
                if (unit.PlayerNumber == Game.Instance.LocalPlayerNumber
                    && unit.ActionStatus != ActionStatus.MinorFaction)
                  this.tempList_clickRelatedObjects.Add(unit);
              }
              else if (clickedItem.HasAllySinceReset)
              {
                if ((unit.PlayerNumber != Game.Instance.LocalPlayerNumber
                     && Player.AreSameTeam(unit.PlayerNumber, Game.Instance.LocalPlayerNumber)
                     && unit.ActionStatus != ActionStatus.MinorFaction)
                    || (unit.ActionStatus == ActionStatus.MinorFaction
                        && (unit.UnitData.MinorFactionStance == MinorFactionStance.PlayerAlly
                            || unit.UnitData.MinorFactionStance == MinorFactionStance.AllyToAll)))
                  this.tempList_clickRelatedObjects.Add(unit);
              }
              else // enemy
              {
                if (!Player.AreSameTeam(unit.PlayerNumber, Game.Instance.LocalPlayerNumber)
                    || (unit.ActionStatus == ActionStatus.MinorFaction
                        && (unit.UnitData.MinorFactionStance == MinorFactionStance.EnemyToAll
                            || unit.UnitData.MinorFactionStance == MinorFactionStance.AIAlly)))
                  if (unit.CloakingLevel != CloakingLevel.Full)
                    this.tempList_clickRelatedObjects.Add(unit);
              }

          Game.Instance.GotoNextOnScreenFromGroup(this.tempList_clickRelatedObjects); //just pan to any of them
        }
        // Emptied after use so no unit references remain between clicks.
        this.tempList_clickRelatedObjects.Clear();
      }
    });

    this.buttonSet.SetWidthPerItem(PlanetarySummaryWindow.BUTTON_WIDTH);
    this.buttonSet.AlwaysShowScrollbar = false;
    this.buttonSet.NeverShowScrollbar = true;
    this.buttonSet.MouseoverCorrectionType = ZenmevelButtonSetSelfRenderMouseoverCorrectionType.ForPlanetarySummaryWindow;
    // Hovering hands the item to the detail window, which clears it after each render, so hover
    // must keep setting it.
    this.buttonSet.SetItemMouseoverDelegate((Item) =>
    {
      this.HasHadMouseoverEvent = true;
      PlanetarySummaryItemDetailWindow.Instance.SummaryItem = Item as ShipTypeSummary;
    });

    this.SetFromControls();
  }

  public override void PerformPreGUILogic()
  {
    if (Game.Instance == null
        || Game.Instance.InLobby
        || Game.Instance.IsExportingUnitRelativeChart
        || Game.Instance.RunStatus == RunStatus.GameStart
        || Game.Instance.CurrentPlanet == null
        || Game.Instance.ShowGalaxyView
        || Game.planetarySummary == null
        || Game.planetarySummary.CurrentPlanetShipTypes == null
        || Game.planetarySummary.CurrentPlanetShipTypes.Count == 0
        || ZenmevelGUIManager.Instance.GetHasOpenGameHUDSuppressingWindow())
    {
      this.ShouldBeDrawnNextGUIFrame = false;
      return;
    }
    bool shouldShow = false;
    // Shown only when at least one non-null ship type exists.
    for (int i = 0; i < Game.planetarySummary.CurrentPlanetShipTypes.Count; i++)
    {
      ShipTypeSummary shipType = Game.planetarySummary.CurrentPlanetShipTypes[i];
      if (shipType == null)
        continue;
      shouldShow = true;
      break;
    }
    if (shouldShow != this.ShouldBeDrawnNextGUIFrame)
    {
      this.ShouldBeDrawnNextGUIFrame = shouldShow;
    }
  }

  protected override bool SubclassPreRender()
  {
    // The grid is rebuilt from the current summary every frame.
    this.buttonSet.ClearItems();

    for (int i = 0; i < Game.planetarySummary.CurrentPlanetShipTypes.Count; i++)
    {
      ShipTypeSummary summary = Game.planetarySummary.CurrentPlanetShipTypes[i];
      if (summary == null)
        continue;
      this.buttonSet.AddItem(summary);
    }

    int rawItems = this.buttonSet.GetItems().Count;
    if (rawItems != 0) //making sure we have at least one
    {
      // At most 10 rows: columns are the item count divided by 10, rounded up; rows are count
      // divided by columns, rounded up. For 23 items, 3 columns and 8 rows, 24 slots, 1 padding
      // item.
      int buttonsWide = rawItems / 10;
      if (buttonsWide * 10 != rawItems)
        buttonsWide++;
      int buttonsHigh = rawItems / buttonsWide;
      if (buttonsHigh * buttonsWide != rawItems)
        buttonsHigh++;

      int totalSlots = buttonsWide * buttonsHigh;
      int spacesToAdd = totalSlots - rawItems;
      //this way, we won't have blank holes in the button grid.  
      //Instead, it'll have a slightly lopsided look, but that's totally fine!
      for (int i = 0; i < spacesToAdd; i++)
        this.buttonSet.AddItem(new ShipTypeSummary(ForegroundObjectType.None, 0, 0));

      int newWidth_forwindow = buttonsWide * PlanetarySummaryWindow.BUTTON_WIDTH;
      int newHeight_forwindow = buttonsHigh * PlanetarySummaryWindow.BUTTON_HEIGHT;

      this.SetSize(newWidth_forwindow + 4, newHeight_forwindow + 4); //+4, so the scrollbar won't appear
      //10 pixels is for padding
      this.SetPosition(Game.Instance.ActualWidth - this.Bounds.width - 10, PlanetarySummaryWindow.TOP);
      this.buttonSet.SetWidth(newWidth_forwindow);
      this.buttonSet.SetHeight(newHeight_forwindow);
      //if we didn't set width per item, we wouldn't have rounded corners!
      this.buttonSet.SetWidthPerItem(PlanetarySummaryWindow.BUTTON_WIDTH);
    }
    return true;
  }
}
