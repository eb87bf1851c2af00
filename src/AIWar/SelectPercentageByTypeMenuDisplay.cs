/*
 * Builds a context-menu page that thins the current selection on the current planet so that,
 * within each unit type, only a chosen percentage stays selected. The percentage is picked from a
 * fixed table on the singleton and carries over between showings. Execute counts the selected
 * units of each type, works out how many of each type to drop, and deselects them in list order.
 */
using System;
using System.Collections.Generic;

namespace AIWar {
	public class SelectPercentageByTypeMenuDisplay : FloatingInGameDisplay {
		public static SelectPercentageByTypeMenuDisplay Instance = null;
		/// <summary>
		/// The table is in ascending order, so moving the index up always raises the retained
		/// share.
		/// </summary>
		static readonly int[] Percents = new int[] { 10, 20, 25, 33, 50, 66, 75, 80, 90 };
		/// <summary>
		/// Starts at the last entry, 90%.
		/// </summary>
		int percentIndex = Percents.Length - 1;

		private SelectPercentageByTypeMenuDisplay()
			: base(Language.Current.GetValue("ContextMenu_SelectPercentageByType"), 200, 200) {}

		public static void Initialize() {
			Instance = new SelectPercentageByTypeMenuDisplay();
			FloatingInGameDisplay.AllDisplays.Add(Instance);
			FloatingInGameDisplay.ContextMenuDisplays.Add(Instance);
		}

		protected override void OnShow_Subclass() {
			AddTextLine(Language.Current.GetValue("ContextMenu_PercentToRetain") + " " + Percents[percentIndex] + "%", false, Buttons => {
				// A left click moves up and a right click moves down, stopping at either end of
				// the table without wrapping.
				if (Buttons == System.Windows.Forms.MouseButtons.Left && percentIndex < Percents.Length - 1) {
					++percentIndex;
				} else if (Buttons == System.Windows.Forms.MouseButtons.Right && 0 < percentIndex) {
					--percentIndex;
				}
				return Language.Current.GetValue("ContextMenu_PercentToRetain") + " " + Percents[percentIndex] + "%";
			});
			AddTextLine(Language.Current.GetValue("ContextMenu_Execute"), false, Buttons => {
				if (Buttons == System.Windows.Forms.MouseButtons.Left) {
					var selectedUnits = new List<ForegroundObject>();
					foreach (ForegroundObject o in Game.Instance.CurrentPlanet.FgPlayerUnits) {
						if (o.IsSelected) {
							selectedUnits.Add(o);
						}
					}
					var unitCounts = new Dictionary<ForegroundObjectType, int>();
					foreach (ForegroundObject o in Game.Instance.CurrentPlanet.FgPlayerUnits) {
						if (o.IsSelected) {
							if (unitCounts.ContainsKey(o.Type)) {
								++unitCounts[o.Type];
							} else {
								unitCounts[o.Type] = 1;
							}
						}
					}
					var unitsRequiredToBeUnselected = new Dictionary<ForegroundObjectType, int>();
					foreach (var kvp in unitCounts) {
						// The retained count rounds down and the rest are dropped. Example: 7
						// selected units of one type at 33% keeps floor(2.31) = 2 and deselects 5,
						// while a single unit at 50% keeps none.
						unitsRequiredToBeUnselected[kvp.Key] = kvp.Value - (int)Math.Floor(kvp.Value * (Percents[percentIndex] / 100.0));
					}
					// Walks the snapshot taken before any change and deselects the earliest units
					// of each type until that type's quota reaches zero.
					foreach (ForegroundObject o in selectedUnits) {
						if (unitsRequiredToBeUnselected.ContainsKey(o.Type) && 0 < unitsRequiredToBeUnselected[o.Type]) {
							o.IsSelected = false;
							--unitsRequiredToBeUnselected[o.Type];
						}
					}
				}
				return null;
			});
			AddTextLine(Language.Current.GetValue("ContextMenu_Back"), false, Buttons => {
				if (Buttons == System.Windows.Forms.MouseButtons.Left) {
					SwitchToDisplay(SelectionManipulationMenuDisplay.Instance);
				}
				return null;
			});
		}

		protected override void OnHide_Subclass() {}
	}
}
