/*
 * Two context submenus for the in-game floating display, each a single instance that a static
 * Initialize creates and registers in both the AllDisplays and ContextMenuDisplays lists.
 * OnShow_Subclass builds each menu's lines with AddTextLine, and every line's handler acts only on
 * a left click. The galaxy layout menu only moves to another display. The split menu keeps its
 * toggles in instance fields that its lines flip and relabel. Its Execute line turns the chosen
 * groups and the selected units into UnsetControlGroup and then SetControlGroup commands requested
 * through Game.Instance.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace AIWar {
	/// <summary>
	/// Context submenu for galaxy layouts. Initialize must run before Instance is used.
	/// </summary>
	public class GalaxyLayoutMenuDisplay : FloatingInGameDisplay {
		/// <summary>
		/// Assigned only by Initialize, so it stays null until that runs.
		/// </summary>
		public static GalaxyLayoutMenuDisplay Instance;

		/// <summary>
		/// Private, so Initialize is the only way an instance is made; the title text comes from
		/// the current language table.
		/// </summary>
		private GalaxyLayoutMenuDisplay()
			: base(Language.Current.GetValue("ContextMenu_GalaxyLayouts"), 200, 200) {
		}

		/// <summary>
		/// Each call adds another instance to both lists, and Instance then points to the newest
		/// one.
		/// </summary>
		public static void Initialize() {
			Instance = new GalaxyLayoutMenuDisplay();
			FloatingInGameDisplay.AllDisplays.Add(Instance);
			FloatingInGameDisplay.ContextMenuDisplays.Add(Instance);
		}

		protected override void OnShow_Subclass() {
			// Any button other than left is ignored, and the handler returns null either way.
			AddTextLine(Language.Current.GetValue("ContextMenu_SwitchDisplayedLayout"), false, delegate(MouseButtons Buttons) {
				if (Buttons == MouseButtons.Left) {
					SwitchToDisplay(SwitchGalaxyLayoutMenuDisplay.Instance);
				}
				return null;
			});
			// Back leads to the top-level context menu.
			AddTextLine(Language.Current.GetValue("ContextMenu_Back"), false, delegate(MouseButtons Buttons) {
				if (Buttons == MouseButtons.Left) {
					SwitchToDisplay(ContextMenuWindow.Instance);
				}
				return null;
			});
		}

		protected override void OnHide_Subclass() {
		}
	}

	/// <summary>
	/// Submenu that spreads the selected ships over the chosen control groups (0–9). The toggles
	/// persist between showings because the instance is reused.
	/// </summary>
	public class SplitSelectionAcrossControlGroupsMenuDisplay : FloatingInGameDisplay {
		public static SplitSelectionAcrossControlGroupsMenuDisplay Instance;

		/// <summary>
		/// Sent as the third argument of every SetControlGroup command that Execute requests.
		/// </summary>
		private bool shouldRemoveShipsFromTheirCurrentControlGroups;
		/// <summary>
		/// When set, Execute collects the current members of each chosen group for
		/// UnsetControlGroup commands.
		/// </summary>
		private bool shouldClearTargetControlGroups;


		/// <summary>
		/// One flag per control group, indexed by group number 0 to 9, and kept between showings.
		/// </summary>
		private bool[] isIndicated_ByControlGroupOrdinal = new bool[10];

		private SplitSelectionAcrossControlGroupsMenuDisplay()
			: base(Language.Current.GetValue("ContextMenu_SplitSelectionAcrossControlGroups"), 200, 200) {
		}

		public static void Initialize() {
			Instance = new SplitSelectionAcrossControlGroupsMenuDisplay();
			FloatingInGameDisplay.AllDisplays.Add(Instance);
			FloatingInGameDisplay.ContextMenuDisplays.Add(Instance);
		}

		/// <summary>
		/// Labels are built from the current toggle state, so a group left on shows '*' when the
		/// menu reopens.
		/// </summary>
		protected override void OnShow_Subclass() {
			for (int i = 0; i < 10; ++i) {
				// A per-iteration copy, so each delegate toggles its own group rather than the
				// final value of i.
				int IndexForDelegate = i;
				AddTextLine(
					(isIndicated_ByControlGroupOrdinal[i] ? "*" : "") + Language.Current.GetValue("ContextMenu_ControlGroup") + " " + i,
					false,
					delegate(MouseButtons Buttons) {
						if (Buttons == MouseButtons.Left) {
							this.isIndicated_ByControlGroupOrdinal[IndexForDelegate] = !this.isIndicated_ByControlGroupOrdinal[IndexForDelegate];
						}

						// The returned text becomes the line's new label, with '*' marking an
						// active toggle.
						return (isIndicated_ByControlGroupOrdinal[IndexForDelegate] ? "*" : "") + Language.Current.GetValue("ContextMenu_ControlGroup") + " " + IndexForDelegate;
					}
				);
			}
			AddTextLine(
				(shouldRemoveShipsFromTheirCurrentControlGroups ? "*" : "") + Language.Current.GetValue("ContextMenu_ShouldRemoveShipsFromCurrentControlGroups"),
				false,
				delegate(MouseButtons Buttons) {
					if (Buttons == MouseButtons.Left) {
						this.shouldRemoveShipsFromTheirCurrentControlGroups = !this.shouldRemoveShipsFromTheirCurrentControlGroups;
					}
					return (shouldRemoveShipsFromTheirCurrentControlGroups ? "*" : "") + Language.Current.GetValue("ContextMenu_ShouldRemoveShipsFromCurrentControlGroups");
				}
			);
			AddTextLine(
				(shouldClearTargetControlGroups ? "*" : "") + Language.Current.GetValue("ContextMenu_ShouldClearTargetControlGroups"),
				false,
				delegate(MouseButtons Buttons) {
					if (Buttons == MouseButtons.Left) {
						this.shouldClearTargetControlGroups = !this.shouldClearTargetControlGroups;
					}
					return (shouldClearTargetControlGroups ? "*" : "") + Language.Current.GetValue("ContextMenu_ShouldClearTargetControlGroups");
				}
			);

			this.AddTextLine(Language.Current.GetValue("ContextMenu_Execute"), false, delegate(MouseButtons Buttons) {
				if (Buttons == MouseButtons.Left) {
					// Chosen group numbers in ascending order, which fixes the round-robin order
					// used below.
					List<int> ActualIndices = new List<int>();
					for (int i = 0; i < isIndicated_ByControlGroupOrdinal.Length; ++i) {
						if (isIndicated_ByControlGroupOrdinal[i]) {
							ActualIndices.Add(i);
						}
					}
					// With no group chosen nothing is sent, and ActualIndices is never indexed
					// while empty.
					if (ActualIndices.Count > 0) {
						Dictionary<int, List<int>> ClearingControlGroups = new Dictionary<int, List<int>>();
						// Every group 0–9 gets a list up front, so indexing by any chosen group
						// cannot miss.
						for (int i = 0; i < 10; ++i) {
							ClearingControlGroups[i] = new List<int>();
						}
						Dictionary<int, List<int>> AddingControlGroups = new Dictionary<int, List<int>>();
						for (int i = 0; i < 10; ++i) {
							AddingControlGroups[i] = new List<int>();
						}

						if (this.shouldClearTargetControlGroups) {
							// Only the local player's control groups are read when clearing.
							Player LocalPlayer = Game.Instance.players[Game.Instance.LocalPlayerNumber];
							foreach (int ActualIndex in ActualIndices) {
								// ControlGroups is indexed by group number, the same ordinal as
								// the toggles.
								foreach (ForegroundObject fgObj in LocalPlayer.ControlGroups[ActualIndex]) {
									ClearingControlGroups[ActualIndex].Add(fgObj.FGObjectNumber);
								}
							}
						}

						// Only units flagged IsSelected in the current planet's player units are
						// assigned.
						List<ForegroundObject> SelectedPlayerUnits =
							Game.Instance.CurrentPlanet.FgPlayerUnits;
						Dictionary<ForegroundObjectType, int> TargetsUsedPerType = new Dictionary<ForegroundObjectType, int>();
						// Round-robin per ship type. With groups 2, 5 and 7 chosen, four selected
						// fighters go to 2, 5, 7, 2. Each type restarts at the first group, so
						// every type is spread evenly.
						foreach (ForegroundObject fgObj in SelectedPlayerUnits) {
							if (fgObj.IsSelected) {
								if (!TargetsUsedPerType.ContainsKey(fgObj.Type)) {
									TargetsUsedPerType[fgObj.Type] = 0;
								}

								// The per-type counter always stays below ActualIndices.Count,
								// because it resets to 0 as soon as it reaches that count.
								AddingControlGroups[ActualIndices[TargetsUsedPerType[fgObj.Type]]].Add(fgObj.FGObjectNumber);

								TargetsUsedPerType[fgObj.Type]++;
								if (TargetsUsedPerType[fgObj.Type] >= ActualIndices.Count) {
									TargetsUsedPerType[fgObj.Type] = 0;
								}
							}
						}

						// Unset commands are requested before the set commands, so clearing a
						// target group does not strip the ships just assigned to it.
						foreach (KeyValuePair<int, List<int>> kvp in ClearingControlGroups) {
							// Groups with no ids get no command, so unchosen groups are untouched.
							if (kvp.Value.Count > 0) {
								// Ids are joined with commas, for example objects 12, 40 and 41
								// give "12,40,41".
								string delimitedSelectionIds = Configuration.ConvertCollectionToDelimitedString(kvp.Value, ",");
								if (delimitedSelectionIds != "") {
									GameCommand UnsetControlGroup = GameCommand.Create(GameCommandType.UnsetControlGroup, false);
									UnsetControlGroup.Fill(kvp.Key, delimitedSelectionIds);
									Game.Instance.RequestGameCommand(UnsetControlGroup);
								}
							}
						}

						foreach (KeyValuePair<int, List<int>> kvp in AddingControlGroups) {
							if (kvp.Value.Count > 0) {
								string delimitedSelectionIds = Configuration.ConvertCollectionToDelimitedString(kvp.Value, ",");
								if (delimitedSelectionIds != "") {
									GameCommand SetControlGroup = GameCommand.Create(GameCommandType.SetControlGroup, false);
									// Each command carries one group number, the ids to add and
									// the remove-from-current-groups flag.
									SetControlGroup.Fill(kvp.Key, delimitedSelectionIds, this.shouldRemoveShipsFromTheirCurrentControlGroups);
									Game.Instance.RequestGameCommand(SetControlGroup);
								}
							}
						}
					}
				}
				// Execute keeps its label, and the toggles stay as they were after it runs.
				return null;
			});
			// Back returns to the selection manipulation menu rather than the top-level context
			// menu.
			AddTextLine(Language.Current.GetValue("ContextMenu_Back"), false, delegate(MouseButtons Buttons) {
				if (Buttons == MouseButtons.Left) {
					SwitchToDisplay(SelectionManipulationMenuDisplay.Instance);
				}
				return null;
			});
		}

		/// <summary>
		/// No state is released when the menu hides, which is why the toggles persist.
		/// </summary>
		protected override void OnHide_Subclass() {
		}
	}
}
