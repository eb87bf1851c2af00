/*
 * Builds a context-menu page that lets the local player pick other players as recipients and send
 * them metal and crystal. Initialize creates the single instance and registers it in both display
 * lists. Each show rebuilds clickable lines whose callbacks change the marks and amounts held on
 * that instance, so choices carry over between showings. The Execute line turns them into one
 * give-resources command per marked player.
 */
using System;

namespace AIWar {
	public class GiveResourcesMenuDisplay : FloatingInGameDisplay {
		/// <summary>
		/// Null until Initialize runs.
		/// </summary>
		public static GiveResourcesMenuDisplay Instance = null;

		/// <summary>
		/// Click handlers keep both amounts between 0 and 600000. The full amounts go to every
		/// marked player and are not split among them.
		/// </summary>
		int amountOfMetalToGive = 0;
		int amountOfCrystalToGive = 0;

		/// <summary>
		/// One mark per player ordinal, 0 to 7. Marks carry over between showings because only a
		/// click on a player line toggles them and nothing clears them.
		/// </summary>
		bool[] isIndicated_ByPlayerOrdinal = new bool[8];

		private GiveResourcesMenuDisplay()
			: base(Language.Current.GetValue("ContextMenu_GiveResources"), 200, 200) {}

		public static void Initialize() {
			Instance = new GiveResourcesMenuDisplay();
			FloatingInGameDisplay.AllDisplays.Add(Instance);
			FloatingInGameDisplay.ContextMenuDisplays.Add(Instance);
		}

		protected override void OnShow_Subclass() {
			// Lists each slot other than the local player that is human or AI-controlled, or that
			// has a nonzero score.
			for (int i = 0; i < 8; ++i) {
				if (i != Game.Instance.LocalPlayerNumber) {
					Player p = Game.Instance.players[i];
					if ((p.Type == PlayerType.Player || p.Type == PlayerType.AI) || p.Score != 0) {
						// A for-loop variable is shared by all iterations, so without these copies
						// every callback would see the final index 8.
						int indexForDelegate = i;
						Player playerForDelegate = p;
						// A leading asterisk marks a chosen recipient. A left click toggles the
						// mark, and the callback returns the rebuilt label.
						AddTextLine((isIndicated_ByPlayerOrdinal[i] ? "*" : "") + Language.Current.GetValue("ContextMenu_Player") + " " + i + " (" + p.Name + ")", false, Buttons => {
							if (Buttons == System.Windows.Forms.MouseButtons.Left) {
								isIndicated_ByPlayerOrdinal[indexForDelegate] = !isIndicated_ByPlayerOrdinal[indexForDelegate];
							}
							return (isIndicated_ByPlayerOrdinal[indexForDelegate] ? "*" : "") + Language.Current.GetValue("ContextMenu_Player") + " " + indexForDelegate + " (" + playerForDelegate.Name + ")";
						});
					}
				}
			}
			AddTextLine(Language.Current.GetValue("ContextMenu_MetalToGive") + " " + amountOfMetalToGive, false, Buttons => {
				if (Buttons == System.Windows.Forms.MouseButtons.Left) {
					// Alt is tested before Ctrl, so holding both steps by 100000. Example: 595000
					// plus a Ctrl-click gives 605000, which is clamped to 600000.
					if (Game.Instance.ActiveKeyBinds[(int)KeyBind.Alt]) {
						amountOfMetalToGive += 100000;
					} else if (Game.Instance.ActiveKeyBinds[(int)KeyBind.Ctrl]) {
						amountOfMetalToGive += 10000;
					} else {
						amountOfMetalToGive += 1000;
					}
					if (amountOfMetalToGive > 600000) {
						amountOfMetalToGive = 600000;
					}
				} else if (Buttons == System.Windows.Forms.MouseButtons.Right) {
					// A right click steps down by the same sizes. For example, 500 minus 1000
					// gives -500, which is clamped to 0.
					if (Game.Instance.ActiveKeyBinds[(int)KeyBind.Alt]) {
						amountOfMetalToGive -= 100000;
					} else if (Game.Instance.ActiveKeyBinds[(int)KeyBind.Ctrl]) {
						amountOfMetalToGive -= 10000;
					} else {
						amountOfMetalToGive -= 1000;
					}
					if (amountOfMetalToGive < 0) {
						amountOfMetalToGive = 0;
					}
				}
				return Language.Current.GetValue("ContextMenu_MetalToGive") + " " + amountOfMetalToGive;
			});
			// Uses the same stepping and clamping as metal, on the crystal amount.
			AddTextLine(Language.Current.GetValue("ContextMenu_CrystalToGive") + " " + amountOfCrystalToGive, false, Buttons => {
				if (Buttons == System.Windows.Forms.MouseButtons.Left) {
					if (Game.Instance.ActiveKeyBinds[(int)KeyBind.Alt]) {
						amountOfCrystalToGive += 100000;
					} else if (Game.Instance.ActiveKeyBinds[(int)KeyBind.Ctrl]) {
						amountOfCrystalToGive += 10000;
					} else {
						amountOfCrystalToGive += 1000;
					}
					if (amountOfCrystalToGive > 600000) {
						amountOfCrystalToGive = 600000;
					}
				} else if (Buttons == System.Windows.Forms.MouseButtons.Right) {
					if (Game.Instance.ActiveKeyBinds[(int)KeyBind.Alt]) {
						amountOfCrystalToGive -= 100000;
					} else if (Game.Instance.ActiveKeyBinds[(int)KeyBind.Ctrl]) {
						amountOfCrystalToGive -= 10000;
					} else {
						amountOfCrystalToGive -= 1000;
					}
					if (amountOfCrystalToGive < 0) {
						amountOfCrystalToGive = 0;
					}
				}
				return Language.Current.GetValue("ContextMenu_CrystalToGive") + " " + amountOfCrystalToGive;
			});
			AddTextLine(Language.Current.GetValue("ContextMenu_Execute"), false, Buttons => {
				if (Buttons == System.Windows.Forms.MouseButtons.Left) {
					// Issues one GiveResources command for each marked ordinal, passing the local
					// player number, the target ordinal and both amounts. Marks and amounts stay
					// as they are afterwards.
					for (int i = 0; i < isIndicated_ByPlayerOrdinal.Length; ++i) {
						if (isIndicated_ByPlayerOrdinal[i]) {
							GameCommand c = GameCommand.Create(GameCommandType.GiveResources, false);
							c.Fill(Game.Instance.LocalPlayerNumber, i, amountOfMetalToGive, amountOfCrystalToGive);
							Game.Instance.RequestGameCommand(c);
						}
					}
				}
				return null;
			});
			AddTextLine(Language.Current.GetValue("ContextMenu_Back"), false, Buttons => {
				if (Buttons == System.Windows.Forms.MouseButtons.Left) {
					SwitchToDisplay(ContextMenuWindow.Instance);
				}
				return null;
			});
		}
		protected override void OnHide_Subclass() {}
	}
}
