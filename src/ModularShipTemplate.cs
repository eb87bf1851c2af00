/*
 * Holds one named module layout for a parent ship type. It looks up its full name, description and
 * abbreviation in the current language table and keeps the module type array it was given.
 */
using UnityEngine;

public class ModularShipTemplate {
  public const int NO_TEMPLATE = -1;
  public readonly string DisplayName;
  public readonly string Description;
  public readonly string Abbreviation;
  public readonly ForegroundObjectType[] ModuleTypes;

  public ModularShipTemplate( ForegroundObjectType parentShipType, int templateIndex,  ForegroundObjectType[] ModuleTypes ) {
    // Keys are the parent type's name plus "_Template_", the index and a suffix. Index 2, for
    // example, gives keys ending "_Template_2_Full", "_Template_2_Desc" and "_Template_2_Abbr".
    this.DisplayName = Language.Current.GetValue(parentShipType.ToString() + "_Template_" + templateIndex.ToString() +  "_Full");     
    this.Description = Language.Current.GetValue(parentShipType.ToString() + "_Template_" + templateIndex.ToString() +  "_Desc");
    this.Abbreviation = Language.Current.GetValue(parentShipType.ToString() + "_Template_" + templateIndex.ToString() +  "_Abbr");
    this.ModuleTypes = ModuleTypes;
  }
}
