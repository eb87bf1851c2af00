/*
 * Lays out self-rendering items as buttons in rows that wrap downward, normally inside a vertical
 * scroll view. Row sizing, click collection and double-click timing work as in the generic button
 * set. Here, though, each item supplies its own button style. For the mouseover test, the mouse
 * position is moved into window-relative coordinates rather than each item's rectangle being
 * shifted by the window position.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Same row-wrapped button list as ZenmevelButtonSet, but each item draws itself on top of its
/// button through RenderSelf.
/// </summary>
public class ZenmevelButtonSetSelfRender : AbstractZenmevelControl
{
    public bool NeverShowScrollbar = false;
    /// <summary>
    /// Chooses an extra fixed shift for the mouse position before the mouseover test.
    /// </summary>
    public ZenmevelButtonSetSelfRenderMouseoverCorrectionType MouseoverCorrectionType;

    private ZenmevelButtonSetItemClicked<IBoundedSelfRenderer> itemClickedDelegate;
    private ZenmevelButtonSetItemMouseoverDelegate<IBoundedSelfRenderer> itemMouseoverDelegate;

    private Rect scrollViewRect;
    private Vector2 scrollPosition;

    private List<IBoundedSelfRenderer> items = new List<IBoundedSelfRenderer>();

    /// <summary>
    /// -1 means unset; an unset width makes items span the control's width less 20.
    /// </summary>
    private int heightPerItem = -1, widthPerItem = -1;
    private int itemsPerRow = 1;

    public bool AlwaysShowScrollbar = true;

    private float lastClicked;

    private List<IBoundedSelfRenderer> clickedItems = new List<IBoundedSelfRenderer>();

    public ZenmevelButtonSetSelfRender()
        : base()
    {

    }

    #region Items (Gettings and Setting)
    public void SetItems(IEnumerable<IBoundedSelfRenderer> Items)
    {
        this.items.Clear();

        if (Items != null)
            this.items.AddRange(Items);
    }

    public List<IBoundedSelfRenderer> GetItems()
    {
        return this.items;
    }

    public void AddItem(IBoundedSelfRenderer NewItem)
    {
        this.items.Add(NewItem);
    }

    public void ClearItems()
    {
        this.items.Clear();
    }

    public void RemoveItem(IBoundedSelfRenderer ItemToRemove)
    {
        if (this.items.Contains(ItemToRemove))
        {
            this.items.Remove(ItemToRemove);
        }
    }

    public int GetHeightPerItem()
    {
        return heightPerItem;
    }
    #endregion

    public void SetHeightPerItem(int HeightPerItem)
    {
        this.heightPerItem = HeightPerItem;
    }

    public void SetWidthPerItem(int WidthPerItem)
    {
        this.widthPerItem = WidthPerItem;
        // For example, 400-wide bounds with 120-wide items give floor(400 / 120) = 3 per row; the
        // result is kept at 1 or more, and childBounds is read at call time.
        this.itemsPerRow = (int)Math.Floor(childBounds.width / this.widthPerItem);

        if (this.itemsPerRow < 1)
            this.itemsPerRow = 1;
    }

    public void SetItemClickedDelegate(ZenmevelButtonSetItemClicked<IBoundedSelfRenderer> NewItemClickedDelegate)
    {
        this.itemClickedDelegate = NewItemClickedDelegate;
    }

    public void SetItemMouseoverDelegate(ZenmevelButtonSetItemMouseoverDelegate<IBoundedSelfRenderer> NewItemMouseoverDelegate)
    {
        this.itemMouseoverDelegate = NewItemMouseoverDelegate;
    }

    public override void Render(Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft)
    {
        Rect effBound = this.GetBounds(ParentBounds);
        Rect dif = LastDrawnInWindow.Bounds;

        float xCoord = 0, yCoord = 0;

        if (!this.NeverShowScrollbar)
        {
            //Setup the scroll bar
            //Put us at max left, max top
            scrollViewRect.width = childBounds.width - 20;

            // Row count by integer ceiling: 5 items at 2 per row give (5 + 1) / 2 = 3 rows of
            // heightPerItem.
            scrollViewRect.height = heightPerItem * ((items.Count + this.itemsPerRow - 1) / this.itemsPerRow);

            //If we are too small to contain the button...
            if (scrollViewRect.height < effBound.height)
                scrollViewRect.height = effBound.height;

            scrollPosition = GUI.BeginScrollView(effBound, scrollPosition, scrollViewRect, false, this.AlwaysShowScrollbar);
        }
        else
        {
            xCoord = effBound.x;
            yCoord = effBound.y;
        }

        float renderX = xCoord;
        float renderY = yCoord;

        float rightAnchor = effBound.width - 20;

        clickedItems.Clear();

        GUIStyle style;

        int itemsInRow = 0;
        int rowsTotal = 0;

        Rect byItem;
        Vector2 correctedMousePosition = new Vector2();
        // Subtracting the window position puts the mouse in the same frame as the item rectangles,
        // so the rectangles need no window offset below.
        correctedMousePosition.x = MousePositionFromTopLeft.x - dif.x;
        correctedMousePosition.y = MousePositionFromTopLeft.y - dif.y;
        switch (MouseoverCorrectionType){
          // This window type needs the mouse shifted by a further (6, 10); any other value leaves
          // the position unchanged.
          case ZenmevelButtonSetSelfRenderMouseoverCorrectionType.ForGameButtonWindow:
            correctedMousePosition.x += 6;
            correctedMousePosition.y += 10;
            break;
          case ZenmevelButtonSetSelfRenderMouseoverCorrectionType.ForPlanetarySummaryWindow:
            //This no longer needs correction
            break;
        }

        foreach (IBoundedSelfRenderer selfRenderer in items)
        {
            byItem = new Rect(renderX, renderY, this.widthPerItem != -1 ? this.widthPerItem : rightAnchor, this.heightPerItem);

            // A null entry still takes a slot in the layout, but it draws no button and cannot be
            // clicked.
            if (selfRenderer != null)
            {
                style = selfRenderer.Style;
                if (style == null)
                {
                    if (GUI.Button(byItem, string.Empty) && this.IsEnabled)
                        clickedItems.Add(selfRenderer);
                }
                else
                {
                    if (GUI.Button(byItem, string.Empty, style) && this.IsEnabled)
                        clickedItems.Add(selfRenderer);
                }

                // Drawn after the button so the item's content lies on top; it receives the button
                // rectangle in content coordinates along with the enabled state.
                selfRenderer.RenderSelf(byItem, IsEnabled);
            }

            itemsInRow++;
            renderX += byItem.width;

            if (itemsInRow >= this.itemsPerRow)
            {
                rowsTotal++;
                renderY += byItem.height;

                itemsInRow = 0;
                renderX = xCoord;
            }

            // Only the control's offset and the vertical scroll are added here, because the window
            // offset was already removed from the mouse position. A null slot under the mouse
            // still calls the mouseover delegate, passing null.
            if (!this.NeverShowScrollbar)
            {
                byItem.x += childBounds.x;
                byItem.y += childBounds.y - scrollPosition.y;
            }

            //Set mouseover text if the mouse is over this button
            if (this.itemMouseoverDelegate != null && byItem.Contains(correctedMousePosition))
                this.itemMouseoverDelegate(selfRenderer);
        }

        if (!this.NeverShowScrollbar)
            GUI.EndScrollView();

        //Do client handling of it
        if (clickedItems.Count > 0)
        {
            // The same 0.3-second double-click rule applies, and all items clicked in one pass
            // share the flag.
            var double_clicked = false;

            //Just assume if the single delegate says the items were a DC
            if (Time.time - lastClicked < 0.3)
                double_clicked = true;

            foreach (IBoundedSelfRenderer clickedItem in clickedItems)
            {
                if (itemClickedDelegate != null)
                    itemClickedDelegate(clickedItem, double_clicked);
            }

            lastClicked = Time.time;
        }
    }

}
