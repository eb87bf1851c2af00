/*
 * Maps the position of a Unity horizontal slider to an index in a list of items and draws the
 * selected item's label to the right of the slider. Callers fill the list with SetItems and may
 * then pick a selection. A selectedIndex of -1 means nothing is selected. On each Render the new
 * slider value is read, and if the control is enabled and the value lands on a valid index, that
 * item becomes the selection and the selection-changed delegate gets it.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sliders represent a list of choices in a horizontal line from left to right, with the label
/// of the selected element displayed beside the slider.
/// </summary>
public class ZenmevelHorizontalSlider<ItemType> : AbstractZenmevelControl {
    public ZenmevelHorizontalSlider ( ) {
    }

    private         ZenmevelHorizontalSliderSelectionChangedDelegate<ItemType>   selectionChangedDelegate;

    private         ZenmevelHorizontalSliderItemDelegate<ItemType>               itemDelegate;

    private         List<ItemType>      items = new List<ItemType>();
    /// <summary>
    /// -1 means no selection; it can also go past the end after SetItems shrinks the list, so
    /// readers check both cases.
    /// </summary>
    private         int                 selectedIndex = -1;

    private         int                 sliderValueDisplayWidth = 30;


    /// <summary>
    /// The slider does NOT track its own positions, colors, and sizes. All items should be set ahead of time.
    /// The selected index is left as it is.
    /// </summary>
    public void SetItems ( IEnumerable<ItemType> Items ) {
        this.items.Clear();
        if ( Items != null )
            this.items.AddRange( Items );
    }

    /// <summary>
    /// Tries to set the slider to the given selection. If it's not available, clears the selection.
    /// </summary>
    public void SetSelectedItem ( ItemType NewSelectedItem ) {
        // If the list holds equal items, IndexOf picks the first one, so the index can differ from
        // the slider position that chose it.
        if ( this.items.Contains( NewSelectedItem ) )
            this.selectedIndex = this.items.IndexOf( NewSelectedItem );
        else
            this.selectedIndex = -1;
    }

    public void SetSelectedItemToRandom() {
        if ( this.items.Count == 0 ) return;

        this.selectedIndex = Configuration.PermanentRandom.Next( 0, this.items.Count - 1 );
    }

    public void SetSelectionToFirstItemIfCurrentlyNull() {
        if ( this.selectedIndex == -1 && this.items.Count > 0 ) {
            this.selectedIndex = 0;
        }
    }

    public ItemType GetSelectedItem() {
        // Returns default when there is no selection or the index is past the end of the list.
        if ( this.selectedIndex == -1 || this.selectedIndex >= this.items.Count) return default(ItemType);

        return this.items[ this.selectedIndex ];
    }

    public bool HasSelection() {
        return this.selectedIndex != -1;
    }

    /// <summary>
    /// Defaults to 30.
    /// </summary>
    public void SetValueDisplayWidth ( int NewValueDisplayWidth ) {
        this.sliderValueDisplayWidth = NewValueDisplayWidth;
    }

    public void SetSelectionChangedDelegate ( ZenmevelHorizontalSliderSelectionChangedDelegate<ItemType> NewSelectionChangedDelegate ) {
        this.selectionChangedDelegate = NewSelectionChangedDelegate;
    }

    public void SetItemDelegate ( ZenmevelHorizontalSliderItemDelegate<ItemType> NewItemDelegate) {
        this.itemDelegate = NewItemDelegate;
    }

    public override void Render( Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft ) {
        if ( this.items.Count > 0 ) {
            Rect bounds = this.GetBounds( ParentBounds );
            Rect innerSlider = new Rect ( bounds.xMin, bounds.yMin, bounds.width - this.sliderValueDisplayWidth, bounds.height );
            // The label sits 2 pixels right of the slider, inside the reserved display width, and
            // 6 pixels higher.
            Rect innerSliderValue = new Rect ( innerSlider.xMax + 2, innerSlider.yMin - 6f, this.sliderValueDisplayWidth - 2, innerSlider.height);

            float newValInSlider = GUI.HorizontalSlider( innerSlider, this.selectedIndex, 0, this.items.Count );
            // The slider range runs up to Count, so a thumb at the far right is pulled back to the
            // last index. For example, with 3 items a value of 3.0 becomes 2.
            if ( newValInSlider >= this.items.Count && newValInSlider > 0 ) newValInSlider = this.items.Count - 1;

            string selectedLabel;
            if ( this.selectedIndex == -1 || this.selectedIndex >= this.items.Count ) {
                selectedLabel = Language.NoneSelected;
            } else {
                // Without an item delegate the label comes from the item's ToString.
                if ( this.itemDelegate == null ) {
                    selectedLabel = this.items[ this.selectedIndex ].ToString();
                } else {
                    selectedLabel = this.itemDelegate( this.items[ this.selectedIndex ] );
                }
            }
            ZenmevelGUIManager.Instance.DrawTextViaRenderer( innerSliderValue, selectedLabel, FontType.LightNormal, false, true );

            if ( this.IsEnabled &&
                 newValInSlider != this.selectedIndex &&
                 newValInSlider >= 0 &&
                 newValInSlider < this.items.Count
            ) {
                // The cast truncates the value, so 1.6 selects item 1.
                this.SetSelectedItem(this.items[(int) newValInSlider]);
                if (this.selectionChangedDelegate != null) this.selectionChangedDelegate(this.items[this.selectedIndex]);
            }

            // Runs only while the list has items, because an empty list skips the whole body.
            TryMouseoverEvent( ParentBounds, MousePositionFromTopLeft );
        }
    }
}
