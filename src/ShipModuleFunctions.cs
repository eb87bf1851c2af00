/*
 * Counts how many empty attachment points on a ship, or on the worst of several ships, can still
 * take a given module type. The per-ship count walks the module slots and skips filled slots,
 * slots reserved for queued purchases, and slots whose attachment point rejects the type.
 * Reservations live in one shared static list that each count refills, so calls must not overlap.
 */
using UnityEngine;
using System.Collections.Generic;

public static class ShipModuleFunctions {
  private static List<int> WorkingReservedAttachmentPointList = new List<int> (); // Cached for performance of GetNumberOfAttachmentPointsAvailableForModuleType()
  
  /// <summary>
  /// Returns the smallest count across the ships: counts 3, 1 and 2 give 1. An empty list leaves
  /// the -1 sentinel, which becomes 0.
  /// </summary>
  public static int GetLowestModuleCapAmongShips ( List<ForegroundObject> parentShips, ForegroundObjectType moduleType, bool countPointsThatWouldBeUsedByModulesInBuyQueue ) {
    int retVal = -1;
    
    foreach (ForegroundObject fo in parentShips) {
      int capNumber = GetNumberOfAttachmentPointsAvailableForModuleType (fo, moduleType, countPointsThatWouldBeUsedByModulesInBuyQueue);
      if (retVal == -1 || retVal > capNumber) {
        retVal = capNumber;
      }
    }
    
    return retVal == -1 ? 0 : retVal;
  }
  
  public static int GetNumberOfAttachmentPointsAvailableForModuleType ( ForegroundObject parentShip, ForegroundObjectType moduleType, bool countPointsThatWouldBeUsedByModulesInBuyQueue ) {
    if ( parentShip.UnitData.ShipAttachmentPoints == null || parentShip.UnitData.ShipAttachmentPoints.Length == 0
      || parentShip.Modules == null ) {
      return 0;
    }
    
    int retVal = 0;
    
    // When true, slots that queued modules would take still count as free. Otherwise those slots
    // are reserved first and excluded from the count.
    if (countPointsThatWouldBeUsedByModulesInBuyQueue) {
      WorkingReservedAttachmentPointList.Clear ();
    }else{
      FillWorkingReservedAttachmentPointList (parentShip);
    }
    
    // Modules and ShipAttachmentPoints are read with the same index, so slot i in one matches
    // point i in the other.
    for ( int i = 0; i < parentShip.Modules.Length; i++ ) {
      if ( parentShip.Modules[i] != null ) continue;
      if (WorkingReservedAttachmentPointList.Contains (i)) continue;
      if ( !parentShip.UnitData.ShipAttachmentPoints[i].CanMountModule( moduleType ) ) continue;
      retVal++;
    }
    
    return retVal;
  }
  
  static void FillWorkingReservedAttachmentPointList(ForegroundObject parentShip) {
    WorkingReservedAttachmentPointList.Clear ();

    if (parentShip.BuyQueue == null) return; //crash fix
    foreach (BuyQueueItem item in parentShip.BuyQueue) {

      if ( !DatabaseContent.UnitTypes.ContainsKey( item.TypeToBuild ) ) continue; //crash fix
      // Only queue items whose unit type is a ship module reserve slots.
      if ( DatabaseContent.UnitTypes[ item.TypeToBuild ].ShipType != ShipType.ShipModule ) continue;
      
      // Each unbuilt unit (NumberScheduled minus NumberBuilt) claims the first empty, unreserved
      // slot that accepts its type, in slot order. For example, 3 scheduled and 1 built reserve up
      // to two slots. A unit that finds no fitting slot reserves nothing.
      for ( int i = 0; i < item.NumberScheduled - item.NumberBuilt; i++ ) {
        for ( int j = 0; j < parentShip.Modules.Length; j++ ) {
          if ( parentShip.Modules[j] != null ) continue;
          if ( WorkingReservedAttachmentPointList.Contains (j) ) continue;
          if ( !parentShip.UnitData.ShipAttachmentPoints[j].CanMountModule( item.TypeToBuild ) ) continue;
          WorkingReservedAttachmentPointList.Add( j );
          break;
        }
      }
    }
  }
}
