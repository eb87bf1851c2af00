/*
 * Shows a generic list of items as equal-sized buttons that fill rows from left to right and wrap
 * downward, normally inside a vertically scrolling view. For each item, one delegate supplies the
 * content (up to three layered images and two text lines) and another can supply the button style.
 * Without them, the item's ToString text and the default button style are used. Clicks are
 * collected while drawing and passed to the click delegate after the view ends, with a
 * double-click flag. The mouseover delegate is called for the item under the mouse. Call
 * SetHeightPerItem before Render, and call SetWidthPerItem once the control's bounds are known,
 * because it derives the row length from them.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ZenmevelButtonSet<ItemType> : AbstractZenmevelControl
{
    /// <summary>
    /// When true, items are drawn straight at this control's position in parent coordinates, with
    /// no scroll view.
    /// </summary>
    public bool NeverShowScrollbar = false;

    private ZenmevelButtonSetItemClicked<ItemType> itemClickedDelegate;
    private ZenmevelButtonSetItemToGUIContentDelegate<ItemType> itemToGUIContentDelegate;
    private ZenmevelButtonSetItemMouseoverDelegate<ItemType> itemMouseoverDelegate;
    private ZenmevelGetGUIStyleForItemDelegate<ItemType> getGUIStyleForItemDelegate;

    private Rect scrollViewRect;
    private Vector2 scrollPosition;

    private List<ItemType> items = new List<ItemType>();

    public bool CenterTextHorizontally = true,
                CenterTextVertically = true,
                CenterSecondaryTextHorizontally = true,
                CenterSecondaryTextVertically = true;

    /// <summary>
    /// -1 means unset; an unset width makes each item span the control's width less 20.
    /// </summary>
    private int heightPerItem = -1, widthPerItem = -1;
    /// <summary>
    /// Stays 1 until SetWidthPerItem computes it.
    /// </summary>
    private int itemsPerRow = 1;

    public Vector2 ImageOffset = new Vector2(0, 0);

    public Vector2 TextOffset = new Vector2(0, 0);
    public Vector2 SecondaryTextOffset = new Vector2(0, 0);

    public bool AlwaysShowScrollbar = true;

    private float lastClicked;

    private List<ItemType> clickedItems = new List<ItemType>();

    public ZenmevelButtonSet()
        : base()
    {

    }

    #region Items (Gettings and Setting)
    public void SetItems(IEnumerable<ItemType> Items)
    {
        this.items.Clear();

        if (Items != null)
            this.items.AddRange(Items);
    }

    public List<ItemType> GetItems()
    {
        return this.items;
    }

    public void AddItem(ItemType NewItem)
    {
        this.items.Add(NewItem);
    }

    public void ClearItems()
    {
        this.items.Clear();
    }

    /// <summary>
    /// List.Remove drops only the first equal item, so duplicates stay in the list.
    /// </summary>
    public void RemoveItem(ItemType ItemToRemove)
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
        // floor(childBounds.width / item width), kept at 1 or more: a 400-wide area with 120-wide
        // items gives 3 per row. childBounds is read now, so call this after the bounds are set.
        this.itemsPerRow = (int)Math.Floor(childBounds.width / this.widthPerItem);

        if (this.itemsPerRow < 1)
            this.itemsPerRow = 1;
    }

    public void SetItemClickedDelegate(ZenmevelButtonSetItemClicked<ItemType> NewItemClickedDelegate)
    {
        this.itemClickedDelegate = NewItemClickedDelegate;
    }

    public void SetItemToGUIContentDelegate(ZenmevelButtonSetItemToGUIContentDelegate<ItemType> NewItemToGUIContentDelegate)
    {
        this.itemToGUIContentDelegate = NewItemToGUIContentDelegate;
    }

    public void SetItemMouseoverDelegate(ZenmevelButtonSetItemMouseoverDelegate<ItemType> NewItemMouseoverDelegate)
    {
        this.itemMouseoverDelegate = NewItemMouseoverDelegate;
    }

    public void SetGetGUIStyleForItemDelegate(ZenmevelGetGUIStyleForItemDelegate<ItemType> NewGetGUIStyleForItemDelegate)
    {
        this.getGUIStyleForItemDelegate = NewGetGUIStyleForItemDelegate;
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

            // The integer ceiling of count / itemsPerRow gives the row count: 7 items at 3 per row
            // give (7 + 2) / 3 = 3 rows, so the content is 3 item heights tall, and the next check
            // keeps it no shorter than the visible area.
            scrollViewRect.height = heightPerItem * ((items.Count + this.itemsPerRow - 1) / this.itemsPerRow);

            //If we are too small to contain the button...
            if (scrollViewRect.height < effBound.height)
                scrollViewRect.height = effBound.height;

            // AlwaysShowScrollbar is the vertical flag here and the horizontal bar is not forced;
            // the content is 20 narrower than childBounds to leave room for the vertical bar.
            scrollPosition = GUI.BeginScrollView(effBound, scrollPosition, scrollViewRect, false, this.AlwaysShowScrollbar);
        }
        else
        {
            // Without a scroll view there is no content origin, so layout starts from the
            // control's own position.
            xCoord = effBound.x;
            yCoord = effBound.y;
        }

        float renderX = xCoord;
        float renderY = yCoord;

        // Item width used when widthPerItem is unset, leaving 20 for the scrollbar.
        float rightAnchor = effBound.width - 20;

        clickedItems.Clear();

        ZenmevelGUIContent content;
        GUIStyle style;

        int itemsInRow = 0;
        int rowsTotal = 0;

        Rect byItem;

        float textX;
        float textY;

        Rect graphicsPosition;
        Texture2D colorSwappedTexture;

        foreach (ItemType item in items)
        {
            // Falls back to the item's ToString text, placed in a content object obtained from
            // GetNextFree.
            if (this.itemToGUIContentDelegate == null)
                content = ZenmevelGUIContent.GetNextFree(item.ToString());
            else
                content = this.itemToGUIContentDelegate(item);

            if (this.getGUIStyleForItemDelegate == null)
                style = null;
            else
                style = this.getGUIStyleForItemDelegate(item);

            byItem = new Rect(renderX, renderY, this.widthPerItem != -1 ? this.widthPerItem : rightAnchor, this.heightPerItem);

            // The button's label is empty; the images and text are drawn over it afterward.
            if (style == null)
            {
                if (GUI.Button(byItem, string.Empty) && this.IsEnabled)
                    clickedItems.Add(item);
            }
            else
            {
                if (GUI.Button(byItem, string.Empty, style) && this.IsEnabled)
                    clickedItems.Add(item);
            }

            // Textures are drawn only on the last GUI call before the actual repaint, while the
            // button itself is handled on every pass so its clicks are still detected.
            if (content.BottomImage != null && Game.IsLastOnGUICallBeforeActualRepaint)
            {
                // Each image sits 4 pixels in from the button's top-left corner plus ImageOffset,
                // at the texture's own pixel size.
                graphicsPosition = new Rect(byItem.xMin + 4 + this.ImageOffset.x, byItem.yMin + 4 + this.ImageOffset.y, content.BottomImage.width, content.BottomImage.height);
                GUI.DrawTexture(graphicsPosition, content.BottomImage, ScaleMode.ScaleAndCrop, true);

                // A non-white diffuse color draws a tinted copy of the texture over the original,
                // in the same rectangle.
                if (content.BottomImageDiffuseColor != ColorMath.White)
                {
                    colorSwappedTexture = ZenmevelGUIContent.GetTextureByColorAndSideLength((Texture2D)content.BottomImage, content.BottomImageDiffuseColor, content.BottomImage.width);
                    GUI.DrawTexture(graphicsPosition, colorSwappedTexture, ScaleMode.ScaleAndCrop, true);
                }
            }

            // The middle and top images use the same placement and are drawn after the bottom one,
            // so each later image covers the earlier ones.
            if (content.MiddleImage != null && Game.IsLastOnGUICallBeforeActualRepaint)
            {
                graphicsPosition = new Rect(byItem.xMin + 4 + this.ImageOffset.x, byItem.yMin + 4 + this.ImageOffset.y, content.MiddleImage.width, content.MiddleImage.height);
                GUI.DrawTexture(graphicsPosition, content.MiddleImage, ScaleMode.ScaleAndCrop, true);

                if (content.MiddleImageDiffuseColor != ColorMath.White)
                {
                    colorSwappedTexture = ZenmevelGUIContent.GetTextureByColorAndSideLength((Texture2D)content.MiddleImage, content.MiddleImageDiffuseColor, content.MiddleImage.width);
                    GUI.DrawTexture(graphicsPosition, colorSwappedTexture, ScaleMode.ScaleAndCrop, true);
                }
            }

            if (content.TopImage != null && Game.IsLastOnGUICallBeforeActualRepaint)
            {
                graphicsPosition = new Rect(byItem.xMin + 4 + this.ImageOffset.x, byItem.yMin + 4 + this.ImageOffset.y, content.TopImage.width, content.TopImage.height);
                GUI.DrawTexture(graphicsPosition, content.TopImage, ScaleMode.ScaleAndCrop, true);

                if (content.TopImageDiffuseColor != ColorMath.White)
                {
                    colorSwappedTexture = ZenmevelGUIContent.GetTextureByColorAndSideLength((Texture2D)content.TopImage, content.TopImageDiffuseColor, content.TopImage.width);
                    GUI.DrawTexture(graphicsPosition, colorSwappedTexture, ScaleMode.ScaleAndCrop, true);
                }
            }

            // Each text line gets the full button rectangle shifted by its own offset; its Center
            // flags choose how it is aligned within that rectangle.
            if (content.Text != null && content.Text != string.Empty)
            {
                textX = byItem.xMin + this.TextOffset.x;
                textY = byItem.yMin + this.TextOffset.y;

                ZenmevelGUIManager.Instance.DrawTextViaRenderer(new Rect(textX, textY, byItem.width, byItem.height), content.Text, content.TextFont, this.CenterTextHorizontally, this.CenterTextVertically, content.TextMainColor);

            }

            if (content.SecondaryText != null && content.SecondaryText != string.Empty)
            {
                textX = byItem.xMin + this.SecondaryTextOffset.x;
                textY = byItem.yMin + this.SecondaryTextOffset.y;

                ZenmevelGUIManager.Instance.DrawTextViaRenderer(new Rect(textX, textY, byItem.width, byItem.height), content.SecondaryText, content.SecondaryTextFont, this.CenterSecondaryTextHorizontally, this.CenterSecondaryTextVertically, content.SecondaryTextMainColor);
            }

            itemsInRow++;
            renderX += byItem.width;

            // Row wrap: after itemsPerRow items, move down one item height and back to the left
            // edge.
            if (itemsInRow >= this.itemsPerRow)
            {
                rowsTotal++;
                renderY += byItem.height;

                itemsInRow = 0;
                renderX = xCoord;
            }

            // Moves the rectangle into window coordinates for the mouse test. In scroll mode the
            // control's offset and the vertical scroll also apply; without the scroll view, the
            // rectangle already includes the control's position.
            byItem.x += dif.x;
            byItem.y += dif.y;

            if (!this.NeverShowScrollbar)
            {
                byItem.x += childBounds.x;
                byItem.y += childBounds.y - scrollPosition.y;
            }

            //Set mouseover text if the mouse is over this button
            if (this.itemMouseoverDelegate != null && byItem.Contains(MousePositionFromTopLeft))
                this.itemMouseoverDelegate(item);
        }

        if (!this.NeverShowScrollbar)
            GUI.EndScrollView();

        //Do client handling of it
        if (clickedItems.Count > 0)
        {
            // Every item clicked in this pass gets the same flag; a click less than 0.3 seconds
            // after the previous click pass counts as a double click.
            var double_clicked = false;

            //Just assume if the single delegate says the items were a DC
            if (Time.time - lastClicked < 0.3)
                double_clicked = true;

            foreach (ItemType clickedItem in clickedItems)
            {
                if (itemClickedDelegate != null)
                    itemClickedDelegate(clickedItem, double_clicked);
            }

            // Only passes that produced a click update this timestamp.
            lastClicked = Time.time;
        }
    }
}
