/*
 * A dropdown that selects one item from a generic list. Each item is shown as text, a Texture2D or
 * a row of GameImages, depending on what the item delegate returns. Render draws the closed box
 * and, when clicked, makes this control the expanded dropdown in ZenmevelGUIManager.
 * RenderPopupContent then sizes and places the popup on screen and hands the manager a window ID,
 * bounds and a cached window function. WindowFunctionCall draws the scrollable item list inside
 * that window and also handles selection and mouseover. The selection is an index into items,
 * where -1 means nothing is selected.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
public class ZenmevelSingleSelectDropdown<ItemType> : AbstractZenmevelControl
{
    public int AmountToAddToPopupWidth = 0;
    /// <summary>
    /// Text colour overrides keyed by item index; an index with no entry is drawn in white.
    /// </summary>
    public Dictionary<int, Color> ItemTextColors = null;
    private bool autoSizesWidthToItems;
    public bool IncludeClearingButtonInDropdown = false;
    private ZenmevelSingleSelectSelectionChangedDelegate<ItemType> selectionChangedDelegate;
    private ZenmevelSingleSelectItemDelegate<ItemType> itemDelegate;
    private ZenmevelSingleSelectItemMouseoverDelegate<ItemType> itemMouseoverDelegate;

    /// <summary>
    /// On-screen bounds of the closed box from the last Render, with the scroll offset removed;
    /// popup placement is based on this.
    /// </summary>
    private Rect lastAbsBounds;
    /// <summary>
    /// The mouse position saved during Render, because the window function does not receive it.
    /// </summary>
    private Vector3 lastMousePositionFromTopLeft;
    public int InternalContentDrawingOffsetX = 0;
    public int InternalContentDrawingOffsetY = 0;

    private List<ItemType> items = new List<ItemType>();
    private int selectedIndex = -1;
    private int heightPerItem = -1;

    private Rect scrollViewRect;
    private Vector2 scrollPosition;
    /// <summary>
    /// Window ID reserved once per instance in the top window tier; it is published to the manager
    /// while the popup is open.
    /// </summary>
    public int DropdownWindowID;

    /// <summary>
    /// Full height of the list including the optional clear row, before the popup is clipped to the
    /// screen.
    /// </summary>
    private int maxPossibleHeight;
    private Rect popupBounds;
    private GUI.WindowFunction windowFunction;
    private Rect windowBoxBounds;

    public ZenmevelSingleSelectDropdown()
    {
        this.DropdownWindowID = ZenmevelGUIManager.GetNextWindowIDForTier( WindowOrderTier.Top );
    }
    public void SetItems( IEnumerable<ItemType> Items )
    {
        this.items.Clear();
        if ( Items != null )
            this.items.AddRange( Items );
        // Replacing the items always clears the selection, even when the same items are passed
        // again.
        this.selectedIndex = -1;

        // Autosizing uses itemDelegate, so set the delegate before calling SetItems. Width and
        // height are maximised separately, which means one item can set the width and another the
        // height.
        if ( this.AutoSizesToItems )
        {
            float longestWidth = 0;
            float longestHeight = 0;
            foreach ( ItemType item in this.items )
            {
                object realItem;
                // A delegate can return objects of other types; these do not affect the size.
                if ( this.itemDelegate != null )
                    realItem = this.itemDelegate( item );
                else
                    realItem = item != null ? item.ToString() : (object)null;
               
                if ( realItem != null )
                {
                    if ( realItem is Texture2D )
                    {
                        Texture2D asTexture = (Texture2D)realItem;
                        if ( longestWidth < asTexture.width )
                        longestWidth = asTexture.width;
                        if ( longestHeight < asTexture.height )
                        longestHeight = asTexture.height;
                    }
                    else if ( realItem is GameImage[] )
                    {
                        GameImage[] asGameImages = (GameImage[])realItem;
                        if ( asGameImages.Length > 0 && asGameImages[0].Texture != null )
                        {
                            //assume that all of them are about the same size
                            float totalWidth = asGameImages[0].Texture.width * asGameImages.Length;
                            float totalHeight = asGameImages[0].Texture.height;
                            if ( longestWidth < totalWidth )
                            longestWidth = totalWidth;
                            if ( longestHeight < totalHeight )
                            longestHeight = totalHeight;
                        }
                    }
                    else if ( realItem is string )
                    {
                        Vector2 dims = Game.Instance.renderer.MeasureButtonText((string)realItem);
                        if ( longestWidth < dims.x )
                            longestWidth = dims.x;
                        if ( longestHeight < dims.y )
                            longestHeight = dims.y;
                    }            
                }
            }
            // With no items, or none of a measurable type, both width and height become 0.
            this.SetWidth( longestWidth );
            this.SetHeight( longestHeight );
        }
    }
    public List<ItemType> GetItems()
    {
        return this.items;
    }
    public void SetSelectedItem( ItemType NewSelectedItem )
    {
        // If the list holds duplicates, IndexOf picks the first one, so equal items always resolve
        // to the lowest index.
        if ( this.items.Contains(NewSelectedItem) )
            this.selectedIndex = this.items.IndexOf(NewSelectedItem);
        else
            this.selectedIndex = -1;
    }
    public void SetSelectedItemByIndex( int NewIndex )
    {
        // No range check is done here; GetSelectedItem returns default for an index at or past the
        // end of the list.
        this.selectedIndex = NewIndex;
    }

    public void SetSelectedItemToRandom()
    {
        if ( this.items.Count == 0 )
            return;
        
        this.selectedIndex = Configuration.PermanentRandom.Next( 0, this.items.Count - 1 );
    }

    public void SetSelectionToFirstItemIfCurrentlyNull()
    {
        if ( this.selectedIndex == -1 && this.items.Count > 0 )
            this.selectedIndex = 0;
    }

    public void ClearSelectedItem()
    {
        this.selectedIndex = -1;
    }
    
    public ItemType GetSelectedItem()
    {
        // Both "nothing selected" and an index beyond the list give default(ItemType), which is
        // indistinguishable from a stored default-valued item.
        if ( this.selectedIndex == -1 || this.selectedIndex >= this.items.Count )
            return default(ItemType);
        
        return this.items[this.selectedIndex];
    }
    public int GetIndexOfSelection()
    {
        return this.selectedIndex;
    }
    public bool HasSelectedItem()
    {
        //yes, we use selectedIndex and not GetSelectedItem(). Be careful what you're using the results of this for.
        return this.selectedIndex != -1;
    }

    public void SetHeightPerItem( int HeightPerItem )
    {
        this.heightPerItem = HeightPerItem;
    }

    public bool AutoSizesToItems
    {
        get { return this.autoSizesWidthToItems; }
        set { this.autoSizesWidthToItems = value; }
    }

    public void SetSelectionChangedDelegate( ZenmevelSingleSelectSelectionChangedDelegate<ItemType> NewSelectionChangedDelegate )
    {
        this.selectionChangedDelegate = NewSelectionChangedDelegate;
    }

    /// <summary>
    /// Lets callers notify listeners after changing the selection in code, because the setters do
    /// not call the delegate themselves.
    /// </summary>
    public void FireSelectionChangedEvent()
    {
        if ( selectionChangedDelegate != null )
        {
            if ( this.selectedIndex >= 0 && this.selectedIndex < this.items.Count )
                selectionChangedDelegate( this.items[this.selectedIndex] );
            else
                selectionChangedDelegate( default(ItemType) );
        }
    }

    public void SetItemDelegate( ZenmevelSingleSelectItemDelegate<ItemType> NewItemDelegate )
    {
        this.itemDelegate = NewItemDelegate;
    }
    
    public void SetItemMouseoverDelegate( ZenmevelSingleSelectItemMouseoverDelegate<ItemType> NewItemMouseoverDelegate )
    {
        this.itemMouseoverDelegate = NewItemMouseoverDelegate;
    }

	public override void Render( Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft )
	{
        Rect controlBounds = this.GetBounds(ParentBounds);
        Rect absControlBounds = this.GetAbsoluteBounds( ParentBounds );

        // Popup placement needs the box's position on screen, so the parent's scroll offset is
        // subtracted here.
        this.lastAbsBounds = absControlBounds;
        this.lastAbsBounds.x -= EffectiveScrollPosition.x;
        this.lastAbsBounds.y -= EffectiveScrollPosition.y;
        this.lastMousePositionFromTopLeft = MousePositionFromTopLeft;

        object content = null;
        Texture2D texture = null;
        GameImage[] images = null;
        // The label shown in the box is "none selected" text, the item's ToString, or whatever the
        // item delegate returns.
        if ( this.selectedIndex == -1 )
            content = Language.NoneSelected;
        else if ( this.itemDelegate == null )
            content = this.items[this.selectedIndex].ToString();
        else
        {
            content = this.itemDelegate( this.items[this.selectedIndex] );
            if ( content is Texture2D )
                texture = (Texture2D)content;
            else if ( content is GameImage[] )
                images = (GameImage[])content;
        }

        // The button has no label of its own; text and images are drawn on top of it afterwards.
        bool clicked = GUI.Button(controlBounds, string.Empty, GUI.skin.customStyles[Game.STYLE_SINGLE_SELECT_LABEL]);
        clicked = this.IsEnabled && clicked;
        if ( clicked )
        {
            // A second click on an open dropdown closes it. Either way the window ID is reset, and
            // RenderPopupContent sets it again while this dropdown stays expanded.
            if ( ZenmevelGUIManager.Instance.ExpandedDropdown == this )
            {
                ZenmevelGUIManager.Instance.ExpandedDropdown = null;
                ZenmevelGUIManager.Instance.ExpandedDropdownWindowID = -1;
            }
            else
            {
                ZenmevelGUIManager.Instance.ExpandedDropdown = this;
                ZenmevelGUIManager.Instance.ExpandedDropdownWindowID = -1;
            }
        }
        if ( content is string )
        {
            Color textColor = ColorMath.White;
            // The colour is looked up by selectedIndex, so the "none selected" text uses the entry
            // at -1 if one exists.
            if (this.ItemTextColors != null && this.ItemTextColors.ContainsKey( this.selectedIndex ) )
                textColor = this.ItemTextColors[this.selectedIndex];
            ZenmevelGUIManager.Instance.DrawTextViaRenderer( controlBounds, content.ToString(), FontType.LightNormalNowrap, true, true, textColor );
        }

        // Textures are drawn only on the OnGUI call that actually repaints, 2 pixels in from the
        // box edge. The single-texture case also adds the InternalContentDrawingOffset values.
        if (Game.IsLastOnGUICallBeforeActualRepaint)
        {
          if ( texture != null )
            GUI.DrawTexture( new Rect(controlBounds.xMin + 2 + this.InternalContentDrawingOffsetX, controlBounds.yMin + 2 + this.InternalContentDrawingOffsetY, texture.width, texture.height), texture, ScaleMode.ScaleAndCrop, true );
          else if ( images != null )
          {
              float currentX = controlBounds.xMin + 2;
              // Images are laid out left to right at their own widths, and a null texture takes up
              // no space.
              foreach ( GameImage image in images )
              {
                if ( image.Texture != null )
                {
                  GUI.DrawTexture( new Rect(currentX, controlBounds.yMin + 2, image.Texture.width, image.Texture.height), image.Texture, ScaleMode.ScaleAndCrop, true );
                  currentX += image.Texture.width;
                }
              }
          }
        }
        this.TryMouseoverEvent( ParentBounds, MousePositionFromTopLeft );
        // The item mouseover fires only while something is selected and the mouse is inside the
        // box.
        if ( this.itemMouseoverDelegate != null ) //have to manually do this here
        {
            if ( absControlBounds.Contains( MousePositionFromTopLeft ) )
            {
                if ( this.selectedIndex != -1 )
                    this.itemMouseoverDelegate( this.items[this.selectedIndex] );
            }
        }
	}

    public override Rect GetLastPopupContentBounds()
    {
        return this.popupBounds;
    }

    public override void RenderPopupContent()
    {
        const int SPACING_BETWEEN_CONTROL_BOX_AND_POPUP = 12;

        // One heightPerItem row per item, plus one for the clear row; for example 5 items at 30
        // pixels with the clear row gives 180.
        this.maxPossibleHeight = (this.heightPerItem * (this.items.Count) ) + (this.IncludeClearingButtonInDropdown ? heightPerItem : 0);
        
        popupBounds = this.lastAbsBounds;
        popupBounds.height = this.maxPossibleHeight;
        // The extra 20 pixels match the 20 that WindowFunctionCall takes off the content width for
        // the scrollbar.
        popupBounds.width += 20 + this.AmountToAddToPopupWidth;
        if ( popupBounds.height > Game.Instance.ActualHeight - 30 )
            popupBounds.height = Game.Instance.ActualHeight - 30;

        // Screen y grows downward, so spaceAbove actually holds the room beneath the box and
        // spaceBelow the room over it. With a screen height of 800, a box spanning y 500 to 530
        // and a 300-pixel popup: spaceAbove is 258, which is too small, and spaceBelow is 488, so
        // the popup goes above at y = 500 - 12 - 300 = 188.
        int spaceAbove = Game.Instance.ActualHeight - (int)lastAbsBounds.yMax - SPACING_BETWEEN_CONTROL_BOX_AND_POPUP;
        int spaceBelow = (int)lastAbsBounds.yMin - SPACING_BETWEEN_CONTROL_BOX_AND_POPUP;
        if ( popupBounds.height < spaceAbove )
            popupBounds.y = lastAbsBounds.yMax + SPACING_BETWEEN_CONTROL_BOX_AND_POPUP; //it fits below
        else if ( popupBounds.height < spaceBelow )
            popupBounds.y = lastAbsBounds.yMin - SPACING_BETWEEN_CONTROL_BOX_AND_POPUP - popupBounds.height; //it fits above
        else if ( spaceAbove > spaceBelow )
        {
            popupBounds.y = lastAbsBounds.yMax + SPACING_BETWEEN_CONTROL_BOX_AND_POPUP; //it fits neither, so place it below and shrink it to the screen
            popupBounds.height = Game.Instance.ActualHeight - SPACING_BETWEEN_CONTROL_BOX_AND_POPUP - popupBounds.yMin;
        }
        else
        {
            // This branch pins the popup 12 pixels from the top of the screen and sizes it so its
            // bottom meets the top of the box.
            popupBounds.y = SPACING_BETWEEN_CONTROL_BOX_AND_POPUP;
            popupBounds.height = lastAbsBounds.yMin - SPACING_BETWEEN_CONTROL_BOX_AND_POPUP;
        }

        if ( popupBounds.xMax > Game.Instance.ActualWidth ) //fit width on screen, roughly speaking, but keep the size
            popupBounds.x = Game.Instance.ActualWidth - popupBounds.width;

        // The delegate is created once and reused every frame.
        if ( windowFunction == null )
            windowFunction = new GUI.WindowFunction( WindowFunctionCall );

        // A value of -1 means no limit; otherwise the popup is cut so its bottom edge stops at
        // that y.
        if ( this.RestrictExpandedDropdownToBeAboveThisY != -1 )
        {
            if ( popupBounds.yMax > this.RestrictExpandedDropdownToBeAboveThisY )
                popupBounds.height = this.RestrictExpandedDropdownToBeAboveThisY - popupBounds.y;
        }

        // The window box is the popup grown by 6 pixels on each side, which matches the 6-pixel
        // inset of the scroll view in WindowFunctionCall.
        windowBoxBounds = new Rect(popupBounds.x - 6, popupBounds.y - 6, popupBounds.width + 12, popupBounds.height + 12 );
        ZenmevelGUIManager.Instance.ExpandedDropdownWindowID = this.DropdownWindowID;
        ZenmevelGUIManager.Instance.ExpandedDropdownWindowBounds = windowBoxBounds;
        ZenmevelGUIManager.Instance.ExpandedDropdownWindowFunction = windowFunction;
    }

    void WindowFunctionCall( int WindowID )
    {
        // The content rectangle is the full list height but never shorter than the popup, so a
        // short list still fills the window.
        this.scrollViewRect.width = this.popupBounds.width - 20;
        this.scrollViewRect.height = this.maxPossibleHeight;
        if ( scrollViewRect.height < this.popupBounds.height )
            scrollViewRect.height = popupBounds.height;

        Rect scrollViewAdjustedRectBounds = new Rect(6, 6, this.popupBounds.width, this.popupBounds.height);
        this.scrollPosition = GUI.BeginScrollView(scrollViewAdjustedRectBounds, this.scrollPosition, scrollViewRect);

        scrollViewAdjustedRectBounds.width -= 20;
        float yCoord = 0;
        object realContent;
        Texture2D texture = null;
        GameImage[] images = null;
        Rect asDrawn;

        // The part of the list currently visible, expressed in content coordinates, used to skip
        // mouseover checks for rows that are scrolled out of view.
        Rect internalScrollBounds = new Rect(this.scrollPosition.x, this.scrollPosition.y, scrollViewAdjustedRectBounds.width, scrollViewAdjustedRectBounds.height);

        // The clear row sits above the items; it clears the selection, notifies listeners with
        // default, and closes the dropdown.
        if ( this.IncludeClearingButtonInDropdown )
        {
            asDrawn = new Rect(0, yCoord, scrollViewAdjustedRectBounds.width, this.heightPerItem);
            if ( GUI.Button(asDrawn, string.Empty, GUI.skin.customStyles[Game.STYLE_SINGLE_SELECT_DROPDOWN] ) )
            {
                this.ClearSelectedItem();
                if ( this.selectionChangedDelegate != null )
                    this.selectionChangedDelegate( default(ItemType) );
                ZenmevelGUIManager.Instance.ExpandedDropdown = null;
            }
            ZenmevelGUIManager.Instance.DrawTextViaRenderer( asDrawn, Language.Current.GetValue("ClearSelection"), FontType.LightNormalNowrap, true, true );
            yCoord += asDrawn.height;
        }
        // Counts item rows only, not the clear row, so the index matches the keys used for
        // selectedIndex and ItemTextColors.
        int buttonIndex = -1;
        foreach ( ItemType item in this.items )
        {
            realContent = null;
            texture = null;
            images = null;
            buttonIndex++;
            if ( this.itemDelegate == null )
                realContent = item.ToString();
            else
            {
                realContent = this.itemDelegate( item );
                if ( realContent is Texture2D )
                    texture = (Texture2D)realContent;
                else if ( realContent is GameImage[] )
                    images = (GameImage[])realContent;
            }
            asDrawn = new Rect(0, yCoord, scrollViewAdjustedRectBounds.width, this.heightPerItem);
            if ( GUI.Button(asDrawn, string.Empty, GUI.skin.customStyles[Game.STYLE_SINGLE_SELECT_DROPDOWN] ) )
            {
                // Selection goes through SetSelectedItem, so clicking a duplicate selects its
                // first occurrence, while the delegate receives the clicked item.
                this.SetSelectedItem( item );
                if ( this.selectionChangedDelegate != null )
                    this.selectionChangedDelegate( item );
                ZenmevelGUIManager.Instance.ExpandedDropdown = null;
            }
            if (Game.IsLastOnGUICallBeforeActualRepaint)
            {
              if ( texture != null )
      					GUI.DrawTexture( new Rect(asDrawn.xMin + 2 + this.InternalContentDrawingOffsetX, asDrawn.yMin + 2 + this.InternalContentDrawingOffsetY, texture.width, texture.height), texture, ScaleMode.ScaleAndCrop, true );
              else if ( images != null )
              {
                  float currentX = asDrawn.xMin + 2;
      					  foreach ( GameImage image in images )
      					  {
      							if ( image.Texture != null )
      							{
      							  GUI.DrawTexture( new Rect(currentX, asDrawn.yMin + 2, image.Texture.width, image.Texture.height), image.Texture, ScaleMode.ScaleAndCrop, true );
                      currentX += image.Texture.width;
      							}
      					  }
              }
            }
            if (realContent is string)
            {
                Color textColor = ColorMath.White;
                if (this.ItemTextColors != null && this.ItemTextColors.ContainsKey(buttonIndex))
                    textColor = this.ItemTextColors[buttonIndex];
                ZenmevelGUIManager.Instance.DrawTextViaRenderer(asDrawn, realContent.ToString(), FontType.LightNormalNowrap, true, true, textColor);
            }
            yCoord += asDrawn.height;
            if ( this.itemMouseoverDelegate != null ) //have to manually do this here
            {
                Vector2 topLeft = new Vector2(asDrawn.xMin, asDrawn.yMin);
                Vector2 bottomRight = new Vector2(asDrawn.xMax, asDrawn.yMax);
                // A row is tested only when one of its corners is in the visible area; it is then
                // moved to screen coordinates by the window box origin minus the scroll offset.
                if ( internalScrollBounds.Contains( topLeft ) || internalScrollBounds.Contains( bottomRight ) )
                {
                    asDrawn.x += windowBoxBounds.x - scrollPosition.x;
                    asDrawn.y += windowBoxBounds.y - scrollPosition.y;
                    if ( asDrawn.Contains( this.lastMousePositionFromTopLeft ) )
                    {
                        // The mouse must also be inside the window box, so a partly hidden row
                        // fires only on the part that is visible.
                        if ( windowBoxBounds.Contains( this.lastMousePositionFromTopLeft ) )
                            this.itemMouseoverDelegate( item );
                    }
                }
            }
        }
        GUI.EndScrollView ();
    }
}
