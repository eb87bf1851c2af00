/***
Could come from db too, but I'm keeping it flexible for recompile modding without needing to do full new db content yet.
***/

using UnityEngine;

public class ShipAttachmentPoint {
  public readonly int XOffset;
  public readonly int YOffset;
  public readonly ForegroundObjectType[] AllowedObjectTypes;

  public ShipAttachmentPoint( int XOffset, int YOffset, ForegroundObjectType[] AllowedObjectTypes ) {
    this.XOffset = XOffset;
    this.YOffset = YOffset;
    this.AllowedObjectTypes = AllowedObjectTypes;
  }

  /// <summary>
  /// Linear scan of the allowed types; an empty array allows no module.
  /// </summary>
  public bool CanMountModule( ForegroundObjectType moduleType ) {
    for ( int i = 0; i < this.AllowedObjectTypes.Length; i++ ) {
      if ( this.AllowedObjectTypes[i] == moduleType ) {
        return true;
      }
    }
    return false;
  }

}
