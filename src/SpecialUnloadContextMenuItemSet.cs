/*
 * Rebuilds the unload menu from the currently selected ships each time Refresh runs. Item 0 is the
 * All entry, created on a full refresh. Every other entry is one transported type, whose
 * TransportedCount is recounted from the ships' cargo. Types no longer carried are removed, and
 * after any change the list is sorted by name.
 */
using System.Collections.Generic;

public class SpecialUnloadContextMenuItemSet : ContextMenuItemSet<SpecialUnloadContextMenuItem> {
    private bool needsFullRefresh = true;
    
    /// <summary>
    /// Scratch list of selected ships that carry at least one unit; it is filled and cleared within
    /// Refresh.
    /// </summary>
    private readonly List<ForegroundObject> tempTransportingObjects = new List<ForegroundObject>();
    
    private SpecialUnloadContextMenuItemSet() {
        this.InputContext = InputContext.ContextMenu_SpecialUnload;
    }
    
    public static readonly SpecialUnloadContextMenuItemSet Instance = new SpecialUnloadContextMenuItemSet();
    
    #region Refresh
    public override bool Refresh( bool ForceFullRefresh ) {
        List<ForegroundObject> selectedObjs = Game.Instance.selectedObjs; //this is the main list in Game, but this logic involves no writing to it
        if ( selectedObjs == null ) {
            // With no selection, or no carrying ship, the menu is emptied.
            this.MenuItems.Clear();
            return true;
        }

        this.tempTransportingObjects.Clear();
        foreach ( ForegroundObject fg in selectedObjs ) {
            if ( fg.TransportObjects != null && fg.TransportObjects.Count > 0 ) {
                this.tempTransportingObjects.Add( fg );
            }
        }
        if ( this.tempTransportingObjects.Count == 0 ) {
            this.MenuItems.Clear();
            return true;
        }
        
        bool hadModification = false;
        
        if ( this.needsFullRefresh || ForceFullRefresh ) {
            this.MenuItems.Clear();
            this.MenuItems.Add( new SpecialUnloadContextMenuItem( null ) ); //initial default item
            hadModification = true;
        }

        // Counts are reset so that existing entries can be recounted without being recreated.
        foreach ( SpecialUnloadContextMenuItem it in this.MenuItems ) {
            it.TransportedCount = 0;
        }
            
        bool isNew;
        foreach ( ForegroundObject sourceShip in this.tempTransportingObjects ) {
            foreach ( ForegroundObject transported in sourceShip.TransportObjects ) {
                // Every carried unit adds to the All entry and to its type's entry. For ships
                // carrying two of one type and one of another, the entries read x3, x2 and x1.
                this.MenuItems[0].TransportedCount++;
                isNew = true;
                // Matching compares the type of the unit, and a type seen for the first time gets
                // a new entry built from that unit's data.
                for ( int i = 1; i < this.MenuItems.Count; i++ ) { //skip item 0
                    if ( this.MenuItems[i].TransportedType.Type == transported.Type )  {
                        this.MenuItems[i].TransportedCount++;
                        isNew = false;
                        break;
                    }
                }
                if (isNew) {
                    this.MenuItems.Add( new SpecialUnloadContextMenuItem( transported.UnitData ) );
                    hadModification = true;
                }
            }
        }
        this.tempTransportingObjects.Clear();

        // Iterates backwards so that RemoveAt does not shift entries that are still to be checked.
        for ( int i = this.MenuItems.Count - 1; i >= 0; i-- ) {
            if ( this.MenuItems[i].TransportedCount == 0 ) {
                this.MenuItems.RemoveAt( i );
                hadModification = true;
            }
        }
        
        if ( hadModification && this.MenuItems.Count > 1 ) {
            // The null All entry sorts first, so it stays at index 0, where the counting loop
            // expects it; the other entries are ordered by ShortName.
            this.MenuItems.Sort( delegate ( SpecialUnloadContextMenuItem Left, SpecialUnloadContextMenuItem Right ) {
                if ( Left.TransportedType == null ) {
                    if ( Right.TransportedType == null ) {
                        return 0;
                    }
                    return -1;
                } else if ( Right.TransportedType == null ) {
                    return 1;
                }
                return Left.TransportedType.ShortName.CompareTo( Right.TransportedType.ShortName ); //the null pops up front!
            } );
        }
        
        return true;
    }
    #endregion Refresh
}
