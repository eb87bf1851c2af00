/*
 * Counts how many empty attachment points on a ship can take a given module type.
 * GetLowestModuleCapAmongShips takes the smallest such count over a list of ships, using
 * GetNumberOfAttachmentPointsAvailableForModuleType for each. When its flag is false,
 * FillWorkingReservedAttachmentPointList first reserves the points that module builds still
 * waiting in the ship's buy queue would occupy, and those points are skipped. When the flag is
 * true, the reserved list is simply cleared. The reserved indices live in one static list that is
 * rebuilt at the start of every count, so calls must not overlap.
 */
using System;
using System.Collections.Generic;

namespace AIWar {
	public static class ShipModuleFunctions {

		private static List<int> WorkingReservedAttachmentPointList = new List<int>();

		/// <summary>
		/// Meant for visualizers to test if a module would fit on all selected ships.  Only really a valid check when one module type is selected at a time.
		/// </summary>
		public static int GetLowestModuleCapAmongShips( List<ForegroundObject> parentShips, ForegroundObjectType moduleType, bool countPointsThatWouldBeUsedByModulesInBuyQueue ) {
			// -1 means no ship has been counted yet. With an empty list it survives the loop, and
			// the method returns 0. With counts 3, 1 and 2 the result is 1.
			int lowestSelectedShipCount = -1;
			int selectedShipCount;
			foreach ( ForegroundObject ship in parentShips ) {
				selectedShipCount = ShipModuleFunctions.GetNumberOfAttachmentPointsAvailableForModuleType( ship, moduleType, countPointsThatWouldBeUsedByModulesInBuyQueue );
				if ( lowestSelectedShipCount == -1 || lowestSelectedShipCount > selectedShipCount )
					lowestSelectedShipCount = selectedShipCount;
			}

			if ( lowestSelectedShipCount != -1 )
				return lowestSelectedShipCount;
			return 0;
		}

		public static int GetNumberOfAttachmentPointsAvailableForModuleType( ForegroundObject parentShip, ForegroundObjectType moduleType, bool countPointsThatWouldBeUsedByModulesInBuyQueue ) {
			// Ships without attachment points or without a Modules array can mount nothing.
			if ( parentShip.UnitData.ShipAttachmentPoints == null ||
				parentShip.UnitData.ShipAttachmentPoints.Length == 0
				|| parentShip.Modules == null )
				return 0;
			int count = 0;

            // The flag true clears the reserved list, so queued modules do not lower the count.
            // False reserves their points first, so they are excluded.
            if ( countPointsThatWouldBeUsedByModulesInBuyQueue )
                WorkingReservedAttachmentPointList.Clear();
            else
                FillWorkingReservedAttachmentPointList(parentShip);

			// Modules[i] and ShipAttachmentPoints[i] refer to the same point. A point counts only
			// if it is empty, not reserved, and able to mount moduleType.
			for ( int i = 0; i < parentShip.Modules.Length; i++ )
				if ( parentShip.Modules[i] == null
					&& !WorkingReservedAttachmentPointList.Contains(i)
					&& parentShip.UnitData.ShipAttachmentPoints[i].CanMountModule( moduleType ) )
					count++;
			
			return count;
		}

        /// <summary>
        /// Places each unbuilt queued module in turn on the first empty, unreserved point that can
        /// mount it, and records that point's index. An item with 3 scheduled and 1 built reserves
        /// up to 2 points. Queue entries that are not known ShipModule unit types are skipped, and
        /// a module with no free fitting point reserves nothing.
        /// </summary>
        private static void FillWorkingReservedAttachmentPointList(ForegroundObject parentShip)
        {
            WorkingReservedAttachmentPointList.Clear();
            if ( parentShip.BuyQueue == null )
                return;
            foreach (BuyQueueItem item in parentShip.BuyQueue ) {
                if (DatabaseContent.UnitTypes.ContainsKey(item.TypeToBuild) && DatabaseContent.UnitTypes[item.TypeToBuild].ShipType == ShipType.ShipModule)
                {
                    for ( int ii = 0; ii < item.NumberScheduled - item.NumberBuilt; ii++ )
                        for ( int i = 0; i < parentShip.Modules.Length; i++ )
                            if ( parentShip.Modules[i] == null
                                && !WorkingReservedAttachmentPointList.Contains(i)
                                && parentShip.UnitData.ShipAttachmentPoints[i].CanMountModule( item.TypeToBuild ) ) {
                                WorkingReservedAttachmentPointList.Add( i );
                                break;
                            }                    
                }
            }
        }
	}
}
