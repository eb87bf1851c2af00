/*
 * Draws a vertical list of TextLine rows as IMGUI buttons, optionally inside a scroll view. Each
 * row is as tall as the item's TextSize.Height and as wide as the control minus 20. Callers fill
 * the list with SetItems or AddItem and plug in delegates that turn an item into content, pick its
 * style, and receive clicks and mouseovers. Each Render call lays out the rows and records which
 * ones were clicked while enabled. It draws up to three stacked images and two text strings per
 * row. Only after the scroll view closes does it call the click delegate for each recorded item,
 * with a double-click flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class ZenmevelButtonTextlineSet : AbstractZenmevelControl
{
    /// <summary>
    /// Backing list that GetItems returns directly, so edits made through it change what the next
    /// Render draws.
    /// </summary>
    private List<TextLine> items = new List<TextLine>(); 

    /// <summary>
    /// When true, rows are drawn straight at the control's bounds and no GUI scroll view is opened.
    /// </summary>
    public bool NeverShowScrollbar;

    public bool CenterTextHorizontally = true;
    public bool CenterTextVertically = true;
    public bool CenterSecondaryTextHorizontally = true;
    public bool CenterSecondaryTextVertically = true;

    public Vector2 ImageOffset = new Vector2(0, 0);
    public Vector2 TextOffset = new Vector2(0, 0);
    public Vector2 SecondaryTextOffset = new Vector2(0, 0);

    /// <summary>
    /// One-shot flag that Render consumes: it moves the scroll position to the content's far corner
    /// and then clears itself.
    /// </summary>
    public bool ScrollToBottomOnNextDraw;
    /// <summary>
    /// Passed to GUI.BeginScrollView as the argument that always shows the vertical scrollbar.
    /// </summary>
    public bool AlwaysShowScrollbar = true;

    private ZenmevelButtonSetItemClicked<TextLine> itemClickedDelegate;
    private ZenmevelButtonSetItemToGUIContentDelegate<TextLine> itemToGUIContentDelegate;
    private ZenmevelButtonSetItemMouseoverDelegate<TextLine> itemMouseoverDelegate;
    private ZenmevelGetGUIStyleForItemDelegate<TextLine> getGUIStyleForItemDelegate;

    /// <summary>
    /// Set by ResetScrollPosition. It is cleared only when a Render pass sees BeginScrollView
    /// return 0,0, so the reset is reapplied every frame until it takes hold.
    /// </summary>
    private bool resetScrollPositionNext = false;
    private Rect scrollViewRect;
    private Vector2 scrollPosition;
    /// <summary>
    /// Time.time of the last frame that produced clicks, compared against 0.3 seconds to detect a
    /// double click.
    /// </summary>
    private float lastClicked = 0;

    /// <summary>
    /// Cleared at the start of every Render. Clicks are collected here during the row loop and sent
    /// to the delegate only after EndScrollView.
    /// </summary>
    private List<TextLine> clickedItems = new List<TextLine>();

    public ZenmevelButtonTextlineSet() { }

    /// <summary>
    /// Returns the live list, not a copy.
    /// </summary>
    public List<TextLine> GetItems()
    {
        return items;
    }

    /// <summary>
    /// Passing null leaves the list empty.
    /// </summary>
    public void SetItems(IEnumerable<TextLine> Items)
    {
        items.Clear();
        if (Items != null)
        {
            items.AddRange(Items);
        }
    }

    public void AddItem(TextLine NewItem)
    {
        items.Add(NewItem);
    }

    public void ClearItems()
    {
        items.Clear();
    }

    /// <summary>
    /// List.Remove takes out only the first element equal to the argument, so later duplicates stay
    /// in the list.
    /// </summary>
    public void RemoveItem(TextLine ItemToRemove)
    {
        if (items.Contains(ItemToRemove))
        {
            items.Remove(ItemToRemove);
        }
    }

    public void SetItemClickedDelegate(ZenmevelButtonSetItemClicked<TextLine> NewItemClickedDelegate)
    {
        this.itemClickedDelegate = NewItemClickedDelegate;
    }

    public void SetItemToGUIContentDelegate(ZenmevelButtonSetItemToGUIContentDelegate<TextLine> NewItemToGUIContentDelegate)
    {
        this.itemToGUIContentDelegate = NewItemToGUIContentDelegate;
    }

    public void SetItemMouseoverDelegate(ZenmevelButtonSetItemMouseoverDelegate<TextLine> NewItemMouseoverDelegate)
    {
        this.itemMouseoverDelegate = NewItemMouseoverDelegate;
    }

    public void SetGetGUIStyleForItemDelegate(ZenmevelGetGUIStyleForItemDelegate<TextLine> NewGetGUIStyleForItemDelegate)
    {
        this.getGUIStyleForItemDelegate = NewGetGUIStyleForItemDelegate;
    }

    /// <summary>
    /// Only sets a flag. The scroll position changes on the next Render.
    /// </summary>
    public void ResetScrollPosition()
    {
        resetScrollPositionNext = true;
    }

    /// <summary>
    /// Sums every item's TextSize.Height to get the scroll content height. For example, three rows
    /// of 18 give 54, and an empty list gives 0.
    /// </summary>
    public float GetTotalHeightOfItems()
    {
        float totalHeight = 0;
        foreach (TextLine item in items)
        {
            totalHeight += item.TextSize.Height;
        }
        return totalHeight;
    }

    public override void Render(Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft)
    {
        Rect r = GetBounds(ParentBounds);
        Rect absoluteBounds = GetAbsoluteBounds(ParentBounds);
        // The window origin, used below to move row rects into the same space as
        // MousePositionFromTopLeft for mouseover tests.
        Rect windowRect = LastDrawnInWindow.Bounds;
        float xMin = 0;
        float yMin = 0;

        // Content width leaves 20 units for the scrollbar. Content height is the rows' total, but
        // never less than the visible height; for example, rows totalling 54 in a 200-high control
        // give a content height of 200.
        if (!NeverShowScrollbar)
        {
            scrollViewRect.width = childBounds.width - 20;
            scrollViewRect.height = GetTotalHeightOfItems();
            if (scrollViewRect.height < r.height)
            {
                scrollViewRect.height = r.height;
            }
            if (ScrollToBottomOnNextDraw)
            {
                scrollPosition = new Vector2(scrollViewRect.width, scrollViewRect.height);
                ScrollToBottomOnNextDraw = false;
            }
            // Checked after scroll-to-bottom, so when both flags are set in the same frame, the
            // reset wins.
            if (resetScrollPositionNext)
            {
                scrollPosition = new Vector2(0, 0);
            }
            {
                scrollPosition = GUI.BeginScrollView(r, scrollPosition, scrollViewRect, false, this.AlwaysShowScrollbar);
            }
            if (resetScrollPositionNext && scrollPosition.x == 0 && scrollPosition.y == 0)
            {
                resetScrollPositionNext = false;
            }
        }
        else
        {
            // Without a scroll view, rows start at the control's own top-left in parent
            // coordinates. Inside one, they start at 0,0 of the content.
            xMin = r.x;
            yMin = r.y;
        }

        float currX = xMin;
        float currY = yMin;
        // Rows also leave 20 units free on the right when NeverShowScrollbar is set.
        float width = r.width - 20;
        clickedItems.Clear();
        ZenmevelGUIContent content;
        GUIStyle style;
        int itemIndex = 0;
        Rect buttonRect;
        for (int i = 0; i < items.Count; i++)
        {
            TextLine item = items[i];
            // With no content delegate, content comes from item.ToString() through GetNextFree,
            // and the default button style is used.
            if (itemToGUIContentDelegate == null)
            {
                content = ZenmevelGUIContent.GetNextFree(item.ToString());
            }
            else
            {
                content = itemToGUIContentDelegate(item);
            }
            if (getGUIStyleForItemDelegate == null)
            {
                style = null;
            }
            else
            {
                style = getGUIStyleForItemDelegate(item);
            }
            // Row height comes from each item, so rows can differ in height. currY advances by
            // this height after the row is drawn.
            buttonRect = new Rect(currX, currY, width, item.TextSize.Height);
            if (style == null)
            {
                // GUI.Button runs first, so the button is drawn and handles input even when the
                // control is disabled, but a disabled click is not recorded. Its label is empty
                // because text is drawn on top separately.
                if (GUI.Button(buttonRect, string.Empty) && this.IsEnabled)
                {
                    this.clickedItems.Add(item);
                }
            }
            else
            {
                if (GUI.Button(buttonRect, string.Empty, style) && this.IsEnabled)
                {
                    this.clickedItems.Add(item);
                }
            }

            // Images are drawn only on the pass flagged by
            // Game.IsLastOnGUICallBeforeActualRepaint. The bottom, middle and top layers all go at
            // one spot: 4 units in from the row's top-left plus ImageOffset, at the texture's own
            // size.
            if (content.BottomImage != null && Game.IsLastOnGUICallBeforeActualRepaint)
            {
                Rect imgDrawRect = new Rect(buttonRect.xMin + 4 + this.ImageOffset.x, buttonRect.yMin + 4 + this.ImageOffset.y,
                    content.BottomImage.width, content.BottomImage.height);
                GUI.DrawTexture(imgDrawRect, content.BottomImage, ScaleMode.ScaleAndCrop, true);
                // A non-white diffuse color draws a second, tinted copy from
                // GetTextureByColorAndSideLength over the plain image. The cast requires the image
                // to be a Texture2D.
                if (content.BottomImageDiffuseColor != ColorMath.White)
                {
                    Texture tinted = ZenmevelGUIContent.GetTextureByColorAndSideLength((Texture2D)content.BottomImage,
                        content.BottomImageDiffuseColor, content.BottomImage.width);
                    GUI.DrawTexture(imgDrawRect, tinted, ScaleMode.ScaleAndCrop, true);
                }
            }
            if (content.MiddleImage != null && Game.IsLastOnGUICallBeforeActualRepaint)
            {
                Rect imgDrawRect = new Rect(buttonRect.xMin + 4 + this.ImageOffset.x, buttonRect.yMin + 4 + this.ImageOffset.y,
                    content.MiddleImage.width, content.MiddleImage.height);
                GUI.DrawTexture(imgDrawRect, content.MiddleImage, ScaleMode.ScaleAndCrop, true);
                if (content.MiddleImageDiffuseColor != ColorMath.White)
                {
                    Texture tinted = ZenmevelGUIContent.GetTextureByColorAndSideLength((Texture2D)content.MiddleImage,
                        content.MiddleImageDiffuseColor, content.MiddleImage.width);
                    GUI.DrawTexture(imgDrawRect, tinted, ScaleMode.ScaleAndCrop, true);
                }
            }
            if (content.TopImage != null && Game.IsLastOnGUICallBeforeActualRepaint)
            {
                Rect imgDrawRect = new Rect(buttonRect.xMin + 4 + this.ImageOffset.x, buttonRect.yMin + 4 + this.ImageOffset.y,
                    content.TopImage.width, content.TopImage.height);
                GUI.DrawTexture(imgDrawRect, content.TopImage, ScaleMode.ScaleAndCrop, true);
                if (content.TopImageDiffuseColor != ColorMath.White)
                {
                    Texture tinted = ZenmevelGUIContent.GetTextureByColorAndSideLength((Texture2D)content.TopImage,
                        content.TopImageDiffuseColor, content.TopImage.width);
                    GUI.DrawTexture(imgDrawRect, tinted, ScaleMode.ScaleAndCrop, true);
                }
            }

            // Text covers the whole row rect shifted by TextOffset and is centred according to the
            // CenterText flags.
            if (content.Text != null && content.Text != string.Empty)
            {
                float drawX = buttonRect.xMin + this.TextOffset.x;
                float drawY = buttonRect.yMin + this.TextOffset.y;
                ZenmevelGUIManager.Instance.DrawTextViaRenderer(
                    new Rect(drawX, drawY, buttonRect.width, buttonRect.height), content.Text, content.TextFont,
                    CenterTextHorizontally, CenterTextVertically, content.TextMainColor);
            }
            // Secondary text uses its own offset, font, color and centering flags over the same
            // row size.
            if (content.SecondaryText != null && content.SecondaryText != string.Empty)
            {
                float drawX = buttonRect.xMin + this.SecondaryTextOffset.x;
                float drawY = buttonRect.yMin + this.SecondaryTextOffset.y;
                ZenmevelGUIManager.Instance.DrawTextViaRenderer(
                    new Rect(drawX, drawY, buttonRect.width, buttonRect.height), content.SecondaryText, content.SecondaryTextFont,
                    CenterSecondaryTextHorizontally, CenterSecondaryTextVertically, content.SecondaryTextMainColor);
            }
            itemIndex++;
            // currY advances before buttonRect is shifted below, because that shift changes
            // buttonRect into screen space for the hit test only.
            currY += buttonRect.height;
            buttonRect.x += windowRect.x;
            buttonRect.y += windowRect.y;
            if (!NeverShowScrollbar)
            {
                // Inside a scroll view rows start at 0,0, so the control offset is added here.
                buttonRect.x += childBounds.x;
                buttonRect.y += childBounds.y;
                // Subtracting the vertical scroll maps content y to screen y. For example, a row
                // at y 36 in window y 100, control y 50, scrolled 20, gives 166. Horizontal scroll
                // is not subtracted.
                buttonRect.y -= scrollPosition.y;
            }
            // The mouseover delegate fires during the loop, before any click delegate runs in this
            // pass.
            if (itemMouseoverDelegate != null && buttonRect.Contains(MousePositionFromTopLeft))
            {
                itemMouseoverDelegate(item);
            }
        } //end all items loop

        // Closes the scroll view opened above. It is skipped when none was opened.
        if (!NeverShowScrollbar)
        {
            GUI.EndScrollView();
        }

        // The double-click flag is true when the previous clicking frame was less than 0.3 s ago;
        // for example, clicks at 10.0 and 10.2 mark the second as a double click. All items
        // clicked in one frame share the flag.
        if (clickedItems.Count > 0)
        {
            bool isDoubleClick = false;
            if (Time.time - lastClicked < 0.3)
            {
                isDoubleClick = true;
            }
            for (int i = 0; i < clickedItems.Count; i++)
            {
                TextLine item = this.clickedItems[i];
                if (itemClickedDelegate != null)
                {
                    itemClickedDelegate(item, isDoubleClick);
                }
            }
            // Updated even when no click delegate is set.
            lastClicked = Time.time;
        }
    }
}
