/*
 * Shows a list of files as buttons laid out column by column, inside a horizontally scrolling
 * view. Each button shows the file name on the left and the last-updated date and time on the
 * right. Selection is kept in selectionStates, which runs parallel to items by index, so every
 * method here that adds or clears items updates both lists. Clicking toggles an item's selection,
 * clearing the others in single-select mode. The clicked items go to the click delegate after the
 * scroll view ends, flagged as a double click when they follow the previous click within 0.3
 * seconds. Selection can be memorized and re-applied after the item list is replaced.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ZenmevelButtonFileDataSet : AbstractZenmevelControl
{
    /// <summary>
    /// FileData overrides neither Equals nor GetHashCode, so the selection methods and the
    /// remembered-selection dictionary match entries by reference, not by file name.
    /// </summary>
    public class FileData
    {
        public string Filename;
        public DateTime LastUpdated;

        public FileData(string Filename, DateTime LastUpdated)
        {
            this.Filename = Filename;
            this.LastUpdated = LastUpdated;
        }
    }

    #region Properties
    private List<FileData> items = new List<FileData>();
    /// <summary>
    /// Has the same length as items; entry i is the selection state of items[i].
    /// </summary>
    private List<bool> selectionStates = new List<bool>();

    /// <summary>
    /// Holds only the items selected at the last MemorizeSelectionStates call; it is null until the
    /// first call.
    /// </summary>
    private Dictionary<FileData, bool> rememberedSelectionStates;

    private ZenmevelButtonSetItemClicked<FileData> itemClickedDelegate;
    private ZenmevelButtonSetItemMouseoverDelegate<FileData> itemMouseoverDelegate;

    public bool AllowMultiSelect = true,
                AlwaysShowScrollbar = true;


    /// <summary>
    /// The number of items that fit down one column; SetSizePerItem recomputes it and keeps it at 1
    /// or more.
    /// </summary>
    private int itemsPerColumn = 1;
    private ZenmevelSize sizePerItem = ZenmevelSize.Create(0, 0);

    private float xPadding = 4f;

    private List<FileData> clickedItems = new List<FileData>();
    #endregion

    private Rect scrollViewRect;
    private Vector2 scrollPosition;

    /// <summary>
    /// Time.time of the last pass that produced a click, used to detect a double click.
    /// </summary>
    private float lastClicked;

    public ZenmevelButtonFileDataSet()
        : base()
    {

    }

    #region Items (Getting and setting)
    /// <summary>
    /// Replaces the items and deselects all of them; a null argument leaves the list empty.
    /// </summary>
    public void SetItems(IEnumerable<FileData> Items)
    {
        this.items.Clear();
        this.selectionStates.Clear();

        if (Items != null)
        {
            this.items.AddRange(Items);

            while (this.selectionStates.Count < this.items.Count)
            {
                this.selectionStates.Add(false);
            }
        }
    }

    /// <summary>
    /// Records the selected items so that RecallSelectionStates can restore them after SetItems
    /// replaces the list.
    /// </summary>
    public void MemorizeSelectionStates()
    {
        if (this.rememberedSelectionStates == null)
            this.rememberedSelectionStates = new Dictionary<FileData, bool>();
        else
            this.rememberedSelectionStates.Clear();

        for (int i = 0; i < this.selectionStates.Count; i++)
        {
            if (this.selectionStates[i])
                this.rememberedSelectionStates[this.items[i]] = true;
        }
    }

    /// <summary>
    /// Recall only adds selections: items already selected stay selected, and an item matches only
    /// if it is the same instance that was memorized.
    /// </summary>
    public void RecallSelectionStates()
    {
        if (this.rememberedSelectionStates == null)
            return;

        for (int i = 0; i < this.items.Count; i++)
        {
            if (this.rememberedSelectionStates.ContainsKey(this.items[i]))
                this.selectionStates[i] = true;
        }
    }

    public void AddSelectedItem(FileData NewSelectedItem)
    {
        // In single-select mode the new item replaces any earlier selection.
        if (!this.AllowMultiSelect)
        {
            this.ClearSelection(); //Clear selections for SS
        }

        // Every entry equal to the argument is selected, so an item listed twice is selected at
        // both positions; an item not in the list changes nothing beyond the clearing above.
        for (int i = 0; i < this.items.Count; i++)
        {
            if (this.items[i].Equals(NewSelectedItem))
            {
                this.selectionStates[i] = true;
            }
        }
    }

    public void AddSelectedItems(IEnumerable<FileData> NewSelectedItem)
    {
        foreach(FileData file in NewSelectedItem)
        {
            this.AddSelectedItem(file);
        }
    }

    public void RemoveSelectedItem(FileData NewSelectedItem)
    {
        for (int i = 0; i < this.items.Count; i++)
        {
            if (this.items[i].Equals(NewSelectedItem))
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

    public void RandomizeSelection()
    {
        for (int i = 0; i < this.items.Count; i++)
        {
            this.selectionStates[i] = Configuration.PermanentRandom.NextBool();
        }
    }

    /// <summary>
    /// Returns the live list; changing it directly does not add or remove the matching
    /// selectionStates entries.
    /// </summary>
    public List<FileData> GetItems()
    {
        return this.items;
    }

    public void ClearItems()
    {
        this.items.Clear();
        this.selectionStates.Clear();
    }

    public void AddItem(FileData Item)
    {
        this.items.Add(Item);
        this.selectionStates.Add(false);
    }

    public IEnumerable<FileData> GetSelectedItems()
    {
        for (int i = 0; i < this.items.Count; i++)
        {
            if (this.selectionStates[i])
                yield return this.items[i];
        }
    }

    public int SelectedItemCount
    {
        get
        {
            int count = 0;

            for (int i = 0; i < this.items.Count; i++)
            {
                if (this.selectionStates[i])
                    count++;
            }

            return count;
        }
    }

    public int TotalItemCount
    {
        get { return this.items.Count; }
    }
    #endregion Getting and setting

    public void SetSizePerItem(ZenmevelSize SizePerItem)
    {
        this.sizePerItem = SizePerItem;
        // Reads childBounds at call time and reserves 20 for the horizontal scrollbar: a 220-high
        // area with 40-high items gives floor(200 / 40) = 5 per column. Call this again if the
        // bounds change.
        this.itemsPerColumn = Mathf.FloorToInt((childBounds.height - 20) / this.sizePerItem.Height);

        if (this.itemsPerColumn < 1)
            this.itemsPerColumn = 1;
    }

    public void SetItemClickedDelegate(ZenmevelButtonSetItemClicked<FileData> NewItemClickedDelegate)
    {
        this.itemClickedDelegate = NewItemClickedDelegate;
    }

    public void SetItemMouseoverDelegate(ZenmevelButtonSetItemMouseoverDelegate<FileData> NewItemMouseoverDelegate)
    {
        this.itemMouseoverDelegate = NewItemMouseoverDelegate;
    }

    public override void Render(Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft)
    {
        Rect effBound = this.GetBounds(ParentBounds);
        Rect winBound = this.GetAbsoluteBounds(ParentBounds);
        Rect dif = LastDrawnInWindow.Bounds;

        float xCoord = 0, yCoord = 0;

        // The content is as tall as the visible area minus the scrollbar and as wide as all
        // columns: 11 items at 5 per column need ceil(11 / 5) = 3 columns of item width.
        scrollViewRect.height = childBounds.height - 20;
        scrollViewRect.width = this.sizePerItem.Width * Mathf.CeilToInt((float)this.items.Count / (float)this.itemsPerColumn);

        if (scrollViewRect.width < effBound.width)
            scrollViewRect.width = effBound.width;

        // AlwaysShowScrollbar is passed as the horizontal flag, and the vertical bar is not
        // forced, because items wrap into new columns instead.
        scrollPosition = GUI.BeginScrollView(effBound, scrollPosition, scrollViewRect, this.AlwaysShowScrollbar, false);

        float renderX = xCoord;
        float renderY = yCoord;

        this.clickedItems.Clear();
        int columnsTotal = 0;
        int itemsInColumn = 0;

        Rect byItem;

        float textX, textY;

        bool isSelected = false;

        GUIStyle style = GUI.skin.customStyles[Game.STYLE_BUTTON_HIGHLIGHTED];
        Color selectedCol = ColorMath.Yellow;

        int index = 0;
        FileData file;

        // index advances in step with averageIndex, so both address the same item.
        for (int averageIndex = 0; averageIndex < this.items.Count; averageIndex++)
        {
            file = this.items[averageIndex];
            isSelected = this.selectionStates[index];
            
            // These coordinates lie inside the scroll view's content; a selected item is drawn
            // with the highlighted style.
            byItem = new Rect(renderX, renderY, this.sizePerItem.Width, this.sizePerItem.Height);

            //Replace the background with one that looks selected
            if ((isSelected ? GUI.Button(byItem, string.Empty, style) : GUI.Button(byItem, string.Empty)) && this.IsEnabled)
            {
                //Toggle for multi-selection
                bool currentSelected = this.selectionStates[index];

                // In single-select mode the other selections are cleared, but the toggle uses the
                // value read before clearing, so clicking a selected item deselects it.
                if (!this.AllowMultiSelect)
                    this.ClearSelection();

                this.selectionStates[index] = !currentSelected;

                this.clickedItems.Add(file);
            }

            // The date is measured first so the file name's rectangle can stop short of it and the
            // two texts do not overlap.
            var date = file.LastUpdated.ToShortDateString() + " " + file.LastUpdated.ToShortTimeString();
            var dateTextSize = Game.Instance.renderer.MeasureGUIText( date , FontType.LightSmall );

            textX = byItem.xMin + xPadding;
            textY = byItem.yMin;

            ZenmevelGUIManager.Instance.DrawTextViaRenderer(new Rect(textX, textY, byItem.width - dateTextSize.Width - xPadding, byItem.height), file.Filename, FontType.LightNormal, false, true, ColorMath.White);

            textX = byItem.xMax - dateTextSize.Width - xPadding;

            ZenmevelGUIManager.Instance.DrawTextViaRenderer(new Rect(textX, textY, 10000, byItem.height), date, FontType.LightSmall, false, true, ColorMath.Thistle);

            index++;

            itemsInColumn++;
            renderY += byItem.height;

            // Column wrap: after itemsPerColumn items, move one item width to the right and back
            // to the top.
            if (itemsInColumn >= this.itemsPerColumn)
            {
                columnsTotal++;
                renderX += byItem.width;

                itemsInColumn = 0;
                renderY = yCoord;
            }

            //reinitialize byItem for MouseOverDelegate
            byItem.x += dif.x + childBounds.x;
            byItem.y += dif.y + childBounds.y;
            // Removing the scroll offset, after adding the window and control offsets, turns the
            // content rectangle into the coordinates of the mouse position.
            byItem.y -= scrollPosition.y;
            byItem.x -= scrollPosition.x;

            //Set mouseover text if the mouse is over this button
            if (this.itemMouseoverDelegate != null && byItem.Contains(MousePositionFromTopLeft))
                this.itemMouseoverDelegate(file);
        }

        // Click handling runs after the scroll view closes and after the loop, so delegates that
        // change the items or the selection cannot disturb this pass's layout.
        GUI.EndScrollView();

        //Do client handling of it
        if (this.clickedItems.Count > 0)
        {
            // A click less than 0.3 seconds after the previous click pass counts as a double
            // click, and every item clicked in this pass receives the same flag.
            var double_clicked = false;

            //Just assume if the single delegate says the items were a DC
            if (Time.time - lastClicked < 0.3)
                double_clicked = true;

            foreach (var clickedItem in this.clickedItems)
            {
                if (this.itemClickedDelegate != null)
                    this.itemClickedDelegate(clickedItem, double_clicked);
            }

            // Passes without a click leave this timestamp unchanged.
            lastClicked = Time.time;
        }
    }
}
