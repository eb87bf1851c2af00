/*
 * A grid of selectable buttons for items of any type, each a fixed size per item, wrapped into
 * rows inside a scroll view. Selection lives in selectionStates, a list matched to items by index.
 * SetItems, AddItem and ClearItems keep both lists the same length, and the selection methods set
 * entries by position or by Equals. Render draws selected buttons with the highlighted skin style
 * and yellow text and flips an item's state on click. After closing the scroll view, it calls the
 * click delegate for each clicked item with a double-click flag. MemorizeSelectionStates and
 * RecallSelectionStates carry selections across a SetItems call, keyed by item.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class ZenmevelButtonToggleSet<ItemType> : AbstractZenmevelControl
{
    /// <summary>
    /// Holds the items that were selected at the last MemorizeSelectionStates call. Only true is
    /// ever stored, so having a key means selected, and matching uses ItemType's equality and
    /// hashing.
    /// </summary>
    private Dictionary<ItemType, bool> rememberedSelectionStates;

    private List<ItemType> items = new List<ItemType>();
    /// <summary>
    /// Entry i is the selection state of items[i]. Render and the selection methods index both
    /// lists with the same i.
    /// </summary>
    private List<bool> selectionStates = new List<bool>();

    public bool AllowMultiSelect = true;

    public bool AlwaysShowScrollbar;

    private ZenmevelButtonSetItemClicked<ItemType> itemClickedDelegate;
    private ZenmevelButtonSetItemToGUIContentDelegate<ItemType> itemToGUIContentDelegate;
    private ZenmevelButtonSetItemMouseoverDelegate<ItemType> itemMouseoverDelegate;
    private Rect scrollViewRect;
    private Vector2 scrollPosition;
    private float lastClicked = 0;
    /// <summary>
    /// Zero until SetSizePerItem is called. With a zero width or height, Render falls back to a
    /// content height of 10.
    /// </summary>
    private ZenmevelSize sizePerItem = ZenmevelSize.Create(0, 0);

    private List<ItemType> clickedItems = new List<ItemType>();

    public ZenmevelButtonToggleSet() { }

    /// <summary>
    /// Replaces the items and resets every state to false, so selections are lost unless memorized
    /// first. Passing null leaves both lists empty.
    /// </summary>
    public void SetItems(IEnumerable<ItemType> Items)
    {
        items.Clear(); selectionStates.Clear();
        if (Items != null)
        {
            items.AddRange(Items);
            while (selectionStates.Count < items.Count)
            {
                selectionStates.Add(false);
            }
        }
    }

    /// <summary>
    /// Records selections by item value rather than index, so they can be matched again after
    /// SetItems changes the order. Equal items share one key.
    /// </summary>
    public void MemorizeSelectionStates()
    {
        if (rememberedSelectionStates == null)
        {
            rememberedSelectionStates = new Dictionary<ItemType, bool>();
        }
        else {
            rememberedSelectionStates.Clear();
        }
        for (int i = 0; i < selectionStates.Count; i++)
        {
            if (selectionStates[i])
            {
                rememberedSelectionStates[this.items[i]] = true;
            }
        }
    }

    /// <summary>
    /// Only turns states on: items already selected stay selected, and AllowMultiSelect is not
    /// checked. Does nothing if MemorizeSelectionStates was never called.
    /// </summary>
    public void RecallSelectionStates()
    {
        if (rememberedSelectionStates == null)
        {
            return;
        }
        for(int i = 0; i < items.Count; i++)
        {
            if(rememberedSelectionStates.ContainsKey(items[i]))
            {
                this.selectionStates[i] = true;
            }
        }
    }

    /// <summary>
    /// In single-select mode, clears the selection first. Then it marks every position whose item
    /// Equals the argument, so duplicates are all selected. If nothing matches, nothing is
    /// selected.
    /// </summary>
    public void AddSelectedItem(ItemType NewSelectedItem)
    {
        if (!AllowMultiSelect)
        {
            ClearSelection();
        }
        for (int i = 0; i < this.items.Count; i++)
        {
            if (items[i].Equals(NewSelectedItem))
            {
                this.selectionStates[i] = true;
            }
        }
    }
    /// <summary>
    /// In single-select mode, each call clears the selection, so only the last matched value
    /// remains selected.
    /// </summary>
    public void AddSelectedItems(IEnumerable<ItemType> NewSelectedItem)
    {
        foreach (ItemType thing in NewSelectedItem)
        {
            AddSelectedItem(thing);
        }
    }

    /// <summary>
    /// Deselects every position whose item Equals the argument. If nothing matches, nothing
    /// changes.
    /// </summary>
    public void RemoveSelectedItem(ItemType NewSelectedItem)
    {
        for (int i = 0; i < this.items.Count; i++)
        {
            if (items[i].Equals(NewSelectedItem))
            {
                this.selectionStates[i] = false;
            }
        }
    }

    public void ClearSelection()
    {
        for (int i = 0; i < this.items.Count; i++)
        {
            this.selectionStates[i] = false;
        }
    }

    public void SetAllSelected()
    {
        for (int i = 0; i < this.items.Count; i++)
        {
            this.selectionStates[i] = true;
        }
    }

    /// <summary>
    /// Each state is drawn independently from Configuration.PermanentRandom, whatever
    /// AllowMultiSelect is set to.
    /// </summary>
    public void RandomizeSelection()
    {
        for (int i = 0; i < this.items.Count; i++)
        {
            this.selectionStates[i] = Configuration.PermanentRandom.NextBool();
        }
    }

    public List<ItemType> GetItems()
    {
        return items;
    }

    public void ClearItems()
    {
        items.Clear(); selectionStates.Clear();
    }

    public void AddItem(ItemType Item)
    {
        items.Add(Item); selectionStates.Add(false);
    }

    /// <summary>
    /// Lazy iterator: states are read during enumeration, so changes made after the call but before
    /// enumeration are seen.
    /// </summary>
    public IEnumerable<ItemType> GetSelectedItems()
    {
        int i = 0;
        while (i < items.Count)
        {
            if (selectionStates[i])
            {
                yield return items[i];
            }
            i++;
        }

        yield break;
    }

    public int SelectedItemCount
    {
        get
        {
            int numSelected = 0;
            for (int i = 0; i < items.Count; i++)
            {
                if(this.selectionStates[i])
                {
                    numSelected++;
                }
            }
            return numSelected;
        }
    }

    public int TotalItemCount
    {
        get
        {
            return items.Count;
        }
    }

    /// <summary>
    /// Render uses this for both each button's size and the grid layout.
    /// </summary>
    public void SetSizePerItem(ZenmevelSize SizePerItem)
    {
        this.sizePerItem = SizePerItem;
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

    public override void Render(
            //this is the bounds of where the control is drawn, given its parent window realtive to 0,0
            Rect ParentBounds, Vector2 EffectiveScrollPosition,
            //mouse position precalculated
            Vector3 MousePositionFromTopLeft)
    {
        Rect r = GetBounds(ParentBounds);
        Rect absoluteBounds = GetAbsoluteBounds(ParentBounds);
        // Rows = ceil(count / floor(contentWidth / itemWidth)). For example, a 320-wide control
        // gives 300, items 64 wide fit 4 per row, and 10 items need 3 rows, so the content is 3
        // item heights tall.
        this.scrollViewRect.width = childBounds.width - 20;
        if (this.sizePerItem.Width > 0 && sizePerItem.Height > 0)
        {
            float numItemsPerRow = Mathf.Floor(scrollViewRect.width / sizePerItem.Width);
            int numTotalRows = Mathf.CeilToInt(items.Count / numItemsPerRow);
            scrollViewRect.height = sizePerItem.Height * numTotalRows;
        }
        else {
            scrollViewRect.height = 10;
        }
        if (scrollViewRect.height < r.height)
        {
            scrollViewRect.height = r.height;
        }
        // Button positions below are in content coordinates, starting at 0,0.
        scrollPosition = GUI.BeginScrollView(r, scrollPosition, scrollViewRect, false, this.AlwaysShowScrollbar);
        float width = r.width - 20;
        float currY = 0;
        float currX = 0;
        this.clickedItems.Clear();
        ZenmevelGUIContent content;
        int itemIndex = 0;
        bool isSelected = false;
        // Selected items use the skin's highlighted custom style. Unselected items use the default
        // button style.
        GUIStyle selectedStyle = GUI.skin.customStyles[Game.STYLE_BUTTON_HIGHLIGHTED];
        Color selectedStyleMultiplyColor = ColorMath.Yellow;
        Rect buttonRect;
        Rect buttonAbsRect;
        // The visible part of the content, used to skip mouseover tests for buttons scrolled out
        // of view.
        Rect scrollBounds = new Rect(scrollPosition.x, scrollPosition.y,
            r.width, r.height);
        for (int i = 0; i < items.Count; i++)
        {
            ItemType item = items[i];
            if (itemToGUIContentDelegate == null)
            {
                content = ZenmevelGUIContent.GetNextFree(item.ToString());
            }
            else {
                content = itemToGUIContentDelegate(item);
            }
            // itemIndex advances with i, so it picks this item's state.
            isSelected = this.selectionStates[itemIndex];
            buttonRect = new Rect(currX, currY, this.sizePerItem.Width, this.sizePerItem.Height);
            // The style reflects the state before this frame's click, so a toggle shows from the
            // next frame.
            if (isSelected ? GUI.Button(buttonRect, string.Empty, selectedStyle) : GUI.Button(buttonRect, string.Empty))
            {
                if (this.IsEnabled)
                {
                    // wasSelected is read before ClearSelection, so in single-select mode clicking
                    // the selected item clears everything. Clicking another item clears the rest
                    // and selects only that one.
                    bool wasSelected = this.selectionStates[itemIndex];
                    if (!AllowMultiSelect)
                    {
                        ClearSelection();
                    }
                    this.selectionStates[itemIndex] = !wasSelected;
                    this.clickedItems.Add(item);
                }
            }
            // Only the bottom image is drawn, centred at its native size, and only on the final
            // pass before repaint.
            if(content.BottomImage != null && Game.IsLastOnGUICallBeforeActualRepaint)
            {
                // centered
                float drawX = buttonRect.xMin + ((buttonRect.width - content.BottomImage.width) / 2);
                float drawY = buttonRect.yMin + ((buttonRect.height - content.BottomImage.height) / 2);
                GUI.DrawTexture(new Rect(drawX, drawY, content.BottomImage.width, content.BottomImage.height),
                    content.BottomImage, ScaleMode.ScaleAndCrop, true);
            }

            if (content.Text != null &&
                content.Text != string.Empty)
            {
                // Text uses a fixed font and is yellow when the item was selected before this
                // frame's click.
                ZenmevelGUIManager.Instance.DrawTextViaRenderer(buttonRect, content.Text, FontType.LightNormal, true, true, isSelected ? selectedStyleMultiplyColor : ColorMath.White);
            }
            // Wraps to a new row when another button would pass the width. For example, with width
            // 300 and items 64 wide, currX reaches 256, 256 + 64 exceeds 300, and the next item
            // moves down a row.
            currX += this.sizePerItem.Width;
            if (currX + this.sizePerItem.Width > width)
            {
                currX = 0;
                currY += this.sizePerItem.Height;
            }
            itemIndex++;
            if (itemMouseoverDelegate != null)
            {
                // buttonRect is still this item's rect, because only currX and currY moved. The
                // button counts as visible if its top-left or bottom-right corner is within
                // scrollBounds.
                Vector2 buttonMin = new Vector2(buttonRect.xMin, buttonRect.yMin),
                         buttonMax = new Vector2(buttonRect.xMax, buttonRect.yMax);
                if(scrollBounds.Contains(buttonMin) || scrollBounds.Contains(buttonMax))
                {
                    buttonAbsRect = buttonRect;
                    // Moved to screen space by adding the control's absolute origin and
                    // subtracting the scroll. The mouse must be inside both this rect and the
                    // control itself.
                    buttonAbsRect.x += absoluteBounds.x - this.scrollPosition.x;
                    buttonAbsRect.y += absoluteBounds.y - this.scrollPosition.y;
                    if (buttonAbsRect.Contains(MousePositionFromTopLeft) && absoluteBounds.Contains(MousePositionFromTopLeft))
                    {
                        itemMouseoverDelegate(item);
                    }
                }
            }
        }

        // Closed before the click delegate runs, so callbacks happen outside the scroll view.
        GUI.EndScrollView();

        // Same 0.3 s double-click rule as the flag below. Selection states are already toggled
        // when the delegate runs, and items clicked in one frame share the flag.
        if (clickedItems.Count > 0)
        {
            bool isDoubleClick = false;
            if (Time.time - lastClicked < 0.3)
            {
                isDoubleClick = true;
            }
            for (int i = 0; i < this.clickedItems.Count; i++)
            {
                ItemType item = this.clickedItems[i];
                if (itemClickedDelegate != null)
                {
                    itemClickedDelegate(item, isDoubleClick);
                }
            }
            lastClicked = Time.time;
        }
    }
}
