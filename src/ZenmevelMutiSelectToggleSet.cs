/*
 * A vertical list of checkboxes over a generic item list, allowing any number of items to be
 * selected at once. Items and their on/off states sit in two parallel lists kept at the same
 * length by SetItems, and every selection method walks them by index. Render draws one toggle per
 * item, keeps changes only while enabled, calls the per-item mouseover delegate for the row under
 * the mouse, and calls the selection-changed delegate at most once per pass.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
public class ZenmevelMutiSelectToggleSet<ItemType> : AbstractZenmevelControl
{
    private ZenmevelMultiSelectionChangedDelegate<ItemType> selectionChangedDelegate;
    private ZenmevelItemToStringDelegate<ItemType> itemToStringDelegate;
    private ZenmevelItemMouseoverDelegate<ItemType> itemMouseoverDelegate;
  
    private List<ItemType> items = new List<ItemType>();
    /// <summary>
    /// Parallel to items: selectionStates[i] is the state of items[i].
    /// </summary>
    private List<bool> selectionStates = new List<bool>();
    /// <summary>
    /// Row height in pixels; it stays -1 until SetHeightPerItem is called.
    /// </summary>
    private int heightPerItem = -1;
    
    public ZenmevelMutiSelectToggleSet()
    {

    }
    public void SetItems( IEnumerable<ItemType> Items )
    {
        this.items.Clear();
        this.selectionStates.Clear();
        // A null sequence leaves the control empty rather than throwing.
        if ( Items == null )
            return;
        foreach ( ItemType item in Items )
        {
            this.items.Add( item );
            this.selectionStates.Add( false );
        }
    }
    public void AddSelectedItem( ItemType NewSelectedItem )
    {
        for ( int i = 0; i < this.items.Count; i++ )
        {
            // Every entry equal to the argument is marked, so duplicates are selected together; an
            // item not in the list is ignored.
            if ( this.items[i].Equals(NewSelectedItem) )
                this.selectionStates[i] = true;
        }
    }
    public void AddSelectedItems( IEnumerable<ItemType> NewSelectedItem )
    {
        foreach ( ItemType item in NewSelectedItem )
            this.AddSelectedItem( item );
    }
    public void RemoveSelectedItem( ItemType NewSelectedItem )
    {
        for ( int i = 0; i < this.items.Count; i++ )
        {
            if ( this.items[i].Equals(NewSelectedItem) )
                this.selectionStates[i] = false;
        }
    }
    public void ClearSelection()
    {
        for ( int i = 0; i < this.items.Count; i++ )
        {
            this.selectionStates[i] = false;
        }
    }
    public void RandomizeSelection()
    {
        for ( int i = 0; i < this.items.Count; i++ )
        {
            // Each item is flipped independently, so anywhere from none to all of them may end up
            // selected.
            this.selectionStates[i] = Configuration.PermanentRandom.NextBool();
        }
    }
    /// <summary>
    /// The sequence is lazy and reads the states when it is enumerated, not when this method is
    /// called.
    /// </summary>
    public IEnumerable<ItemType> GetSelectedItems()
    {
        for ( int i = 0; i < this.items.Count; i++ )
        {
            if ( this.selectionStates[i] )
                yield return this.items[i];
        }
    }
    public int SelectedItemCount
    {
        get
        {
            int count = 0;
            for ( int i = 0; i < this.items.Count; i++ )
            {
                if ( this.selectionStates[i] )
                    count++;
            }
            return count;
        }
    }
    public void SetHeightPerItem( int HeightPerItem )
    {
        this.heightPerItem = HeightPerItem;
    }
    public void SetSelectionChangedDelegate( ZenmevelMultiSelectionChangedDelegate<ItemType> NewSelectionChangedDelegate )
    {
        this.selectionChangedDelegate = NewSelectionChangedDelegate;
    }
    public void SetItemToGUIContentDelegate( ZenmevelItemToStringDelegate<ItemType> NewItemToStringDelegate )
    {
        this.itemToStringDelegate = NewItemToStringDelegate;
    }
    public void SetItemMouseoverDelegate( ZenmevelItemMouseoverDelegate<ItemType> NewItemMouseoverDelegate )
    {
        this.itemMouseoverDelegate = NewItemMouseoverDelegate;
    }
    public override void Render( Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft )
    {
        Rect controlBounds = this.GetBounds( ParentBounds );
        Rect absControlBounds = this.GetAbsoluteBounds( ParentBounds );

        float width = controlBounds.width;
        float xCoord = controlBounds.x;
        float yCoord = controlBounds.y;

        string content;
        bool somethingChanged = false;
        for ( int i = 0; i < this.items.Count; i++ )
        {
            ItemType item = this.items[i];
            if ( this.itemToStringDelegate == null )
                content = item.ToString();
            else
                content = itemToStringDelegate.Invoke( item );

            // Rows stack downward from the control's top; with y at 10 and heightPerItem at 24
            // they start at 10, 34, 58.
            Rect bounds = new Rect(xCoord, yCoord, width, this.heightPerItem );
            bool initialState = this.selectionStates[i];
            this.selectionStates[i] = GUI.Toggle(bounds, initialState, content);
            // A click on a disabled control is reverted, so it never counts as a change.
            if ( !this.IsEnabled )
                this.selectionStates[i] = initialState;
            somethingChanged = somethingChanged || this.selectionStates[i] != initialState;

            yCoord += bounds.height;

            // Shifts the row from parent-relative to absolute coordinates so it can be compared
            // with the mouse position.
            bounds.x += absControlBounds.x - controlBounds.x;
            bounds.y += absControlBounds.y - controlBounds.y;
            if ( this.itemMouseoverDelegate != null && bounds.Contains( MousePositionFromTopLeft ) )
                this.itemMouseoverDelegate( item );
        }

        // The delegate receives the lazy selection sequence after every row has been updated.
        if ( somethingChanged && this.selectionChangedDelegate != null )
            this.selectionChangedDelegate( this.GetSelectedItems() );
    }
}
