/*
 * Gathers clickable items under a title, then shows them through ContextMenuWindow and maps clicks
 * back to items by row. The expected order is StartAddingItems, then AddItem for each entry, then
 * EndAddingItems. EndAddingItems stores the popup point, sizes the bounds upward from it and sets
 * IsVisible. IsClicked and HasMouseOver answer only while IsVisible is set. ClearItems hides the
 * list and empties it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameListbox
{
    public const int ITEM_HEIGHT = 16;

    private ZenmevelRectangle bounds;
    public ZenmevelRectangle Bounds { get { return bounds; } }
    private ZenmevelPoint popupPosition;
    public void RecalculateBounds()
    {

        int MaxWidth = this.TitleWidth;
        foreach (GameListboxItem item in Items)
        {
            if (item.TextWidth > MaxWidth)
                MaxWidth = item.TextWidth;
        }
        // Rows stack upward from the popup point, so the rectangle starts one full list height
        // above it and is as wide as the widest of the title and the items. For example, 3 items
        // give a height of 48 starting at popupPosition.Y - 48.
        this.bounds = ZenmevelRectangle.Create(popupPosition.X, popupPosition.Y - (Items.Count * ITEM_HEIGHT),
            MaxWidth, Items.Count * ITEM_HEIGHT);
    }
    public bool IsVisible = false;
    public int TitleWidth = 0;
    public string Title = string.Empty;
    public IGameButton ButtonThatSpawnedThisListbox = null;
    public ZenmevelProcedureDelegate DelegateThatSpawnedThisListbox = null;
    public List<GameListboxItem> Items;
    public GameListbox()
    {
        this.Items = new List<GameListboxItem>(); 
    }
    /// <summary>
    /// One static list is shared by every instance and is refilled on each EndAddingItems call
    /// before being passed to Show.
    /// </summary>
    private static readonly List<ContextMenuItem> tempContextMenuItemList = new List<ContextMenuItem>();
    public void StartAddingItems(string Title, IGameButton SpawningButton)
    {
        StartAddingItems(Title, true, SpawningButton);
    }
    public void StartAddingItems(string Title, bool ClearSelected, IGameButton SpawningButton)
    {
        // Passing true also deselects every player unit on the current planet, when there is one.
        if (ClearSelected && Game.Instance.CurrentPlanet != null)
        {
            foreach (ForegroundObject fO in Game.Instance.CurrentPlanet.FgPlayerUnits)
            {
                fO.IsSelected = false;
            }
        }
        this.ClearItems();
        this.Title = Title;
        this.TitleWidth = Game.Instance.renderer.MeasureGUIText(this.Title, FontType.SmallInfo).Width;
        
        this.ButtonThatSpawnedThisListbox = SpawningButton;
    }
    public void ClearItems()
    {
        this.IsVisible = false;
        this.Items.Clear();
        // Besides emptying the list, this stops the context menu window being drawn on the next
        // GUI frame.
        ContextMenuWindow.Instance.ShouldBeDrawnNextGUIFrame = false;
    }
    static Color ListboxBackgroundColor = ColorMath.FromARGB(220, 10, 50, 10);
    public void AddItem(GameListboxItem Item)
    {
        // Each new item goes to the front, so index 0 is always the last item added.
        this.Items.Insert(0, Item);
    }
    public void EndAddingItems(ZenmevelPoint PopupPosition, bool ShouldSnapToTopOfGlobalGameButtonWindow)
    {
        this.popupPosition = PopupPosition;
        RecalculateBounds();

        //we're done
        this.IsVisible = true;

        tempContextMenuItemList.Clear();
        // Walking backwards undoes the front insertion, so the context menu lists the items in the
        // order they were added.
        for (int i = this.Items.Count - 1; i >= 0; i--)
        {
            tempContextMenuItemList.Add(new LegacyPopupListboxContextMenuItem(this.Items[i]));
        }
        if (ShouldSnapToTopOfGlobalGameButtonWindow)
        {
            // The default is 5 above the screen height. Each Global window found replaces it with
            // 10 above that window's yMin, so the last such window wins.
            int yPosition = Game.Instance.ActualHeight - 5;
            foreach (GameButtonWindow window in GameButtonWindow.Instances)
            {
                if (window.GameButtonCategory == GameButtonCategory.Global)
                    yPosition = (int)(window.Bounds.yMin) - 10;
            }
            this.popupPosition.Y = yPosition;
            ContextMenuWindow.Instance.Show(this.popupPosition.X, this.popupPosition.Y, tempContextMenuItemList, true);
        }
        else
        {
            ContextMenuWindow.Instance.Show(this.popupPosition.X, this.popupPosition.Y, tempContextMenuItemList, true);
        }
    }
    public bool IsClicked(ZenmevelPoint MousePoint, bool IsLeftClick)
    {
        if (!this.IsVisible)
            return false;
        if (!this.Bounds.ContainsPoint(MousePoint))
            return false;
        int CoordOffsetFromBottom = (this.popupPosition.Y) - MousePoint.Y; //note that the result has a bottom of zero, rather than any real coordinate, so it may end up negative easily
        // Integer division turns the distance below the popup point into a row. For example, with
        // popupPosition.Y = 200 and a mouse y of 170, the offset is 30 and 30 / 16 picks Items[1].
        int ItemOffset = CoordOffsetFromBottom / ITEM_HEIGHT;
        if (ItemOffset < 0 || ItemOffset >= Items.Count)
            return false;
        // The list is closed only when the item reports true. Any hit on a row still counts as
        // handled.
        if (this.Items[ItemOffset].DoTypeClicked(IsLeftClick))
            this.ClearItems();
        return true;
    }
    public bool HasMouseOver(ZenmevelPoint MousePoint)
    {
        if (!this.IsVisible)
            return false;
        if (!this.Bounds.ContainsPoint(MousePoint))
            return false;
        return true;
    }
    public void Render(UnityRenderer R)
    {

    }
    /// <summary>
    /// Shows the list at the given point, without snapping it to the global button row.
    /// </summary>
    public void EndAddingItems(ZenmevelPoint PopupPosition)
    {
        EndAddingItems(PopupPosition, false);
    }
}
