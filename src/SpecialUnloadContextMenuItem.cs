/*
 * Provides the entries of the transport unload context menu. Each entry stands for one transported
 * unit type, or for all types when TransportedType is null. A left click shares the requested
 * number of units across the selected transports and sends one unload command per ship.
 * TransportUnloadQueueItem pairs an object type with an unload amount.
 */
using System.Collections.Generic;

public class SpecialUnloadContextMenuItem : ContextMenuItem {
    public readonly ForegroundUnitType TransportedType; //NULL for initial "ALL" button
    /// <summary>
    /// Set by SpecialUnloadContextMenuItemSet.Refresh and shown by GetStringForDisplay.
    /// </summary>
    public int TransportedCount;
    
    public SpecialUnloadContextMenuItem(
            ForegroundUnitType TransportedType ) {
        this.TransportedType = TransportedType;
        this.TransportedCount = 0;
    }
    
    #region HandleClick
    /// <summary>
    /// Shared scratch map from each selected transport to a pair of units it still has available
    /// (left) and units assigned to unload (right). It is cleared on each click.
    /// </summary>
    private static readonly Dictionary<ForegroundObject, RefPair<int,int>> temp_HandleClick_transportAvailableAndActualCounts = new Dictionary<ForegroundObject, RefPair<int,int>>();
    public override void HandleClick( ContextMenuClickData ClickData ) {
        if ( ClickData.IsLeftClick ) {
            Game.Instance.PlaySound ( "TabChange", SoundType.Interface );
            
            // A plain click unloads one unit; the 50 and 10 keys take priority over the all key
            // (99999).
            int amountToUnload = 1;
            if ( Game.Instance.ActiveKeyBinds[(int)KeyBind.SpecialUnload_MakeUnload_All] ) {
                amountToUnload = 99999;
            }
            if ( Game.Instance.ActiveKeyBinds[(int)KeyBind.SpecialUnload_MakeUnload_50] ) {
                amountToUnload = 50;
            } else if ( Game.Instance.ActiveKeyBinds[(int)KeyBind.SpecialUnload_MakeUnload_10] ) {
                amountToUnload = 10;
            }
            
            int transp;
            // The All entry passes ForegroundObjectType.None, which counts every carried unit.
            ForegroundObjectType transportedType = (TransportedType == null) ? ForegroundObjectType.None : TransportedType.Type;
            temp_HandleClick_transportAvailableAndActualCounts.Clear();
            
            foreach ( ForegroundObject ship in Game.Instance.selectedObjs ) {
                if ( ship.TransportObjects != null && ship.TransportObjects.Count > 0 ) {
                    if ( transportedType == ForegroundObjectType.None ) {
                        transp = ship.TransportObjects.Count;
                    } else {
                        transp = 0;
                        foreach ( ForegroundObject transported in ship.TransportObjects ) {
                            if (transported.Type == transportedType) {
                                transp++;
                            }
                        }
                    }
                    // Ships carrying none of the chosen type are left out, so every entry in the
                    // map has at least one unit available.
                    if (transp <= 0) {
                        continue;
                    }
                    temp_HandleClick_transportAvailableAndActualCounts.Add( ship, RefPair<int,int>.Create( transp, 0 ) );
                }
            }
            
            // Units are handed out round-robin, one per ship per pass. With ships holding 3 and 1
            // units and 10 requested, the first ship unloads 3 and the second 1; the loop stops
            // when a pass assigns nothing.
            while ( amountToUnload > 0 ) {
                bool wasAnyActionPerformedHere = false;
                foreach ( KeyValuePair<ForegroundObject, RefPair<int,int>> kv in temp_HandleClick_transportAvailableAndActualCounts ) {
                    if ( kv.Value.LeftItem <= 0 ) {
                        continue;
                    }
                    // The pair objects are updated in place through kv.Value, so the counts
                    // persist between passes.
                    kv.Value.LeftItem--;
                    kv.Value.RightItem++;
                    amountToUnload--;
                    wasAnyActionPerformedHere = true;
                    if ( amountToUnload <= 0 ) {
                        break;
                    }
                }
                if (!wasAnyActionPerformedHere) { //assume we've hit the limit of the ships that are unloading
                    break;
                }
            }
            GameCommand command;
            foreach ( KeyValuePair<ForegroundObject, RefPair<int,int>> kv in temp_HandleClick_transportAvailableAndActualCounts ) {
                // Ships that were assigned nothing get no command.
                if ( kv.Value.RightItem <= 0 ) {
                    continue;
                }
                command = GameCommand.Create( GameCommandType.UnloadTransport, false );
                // Each command carries the ship number, the type as an int (None for All), and the
                // number of units to unload.
                command.Fill( kv.Key.FGObjectNumber, (int)transportedType, kv.Value.RightItem );
                Game.Instance.RequestGameCommand( command );
            }
        }
    }
    #endregion HandleClick
    
    public override string GetStringForDisplay () {
        if ( TransportedType == null ) {
            return Language.Current.GetValue ( "TransportUnloadUnits" ) + " x" + TransportedCount;
        }
        return TransportedType.ShortName + " x" + TransportedCount;
    }
}

public class TransportUnloadQueueItem {
    public ForegroundObjectType Type;
    public int AmountToUnload;
    
    public TransportUnloadQueueItem( ForegroundObjectType Type, int AmountToUnload ) {
        this.Type = Type;
        this.AmountToUnload = AmountToUnload;
    }
}
