/*
 * Builds a context-menu page that chooses which galaxy layout the local player views by setting
 * one game-wide index: -1 for the official layout, the local player's number for their own
 * alternate, or a chosen player ordinal. Each option takes effect on a left click only.
 */
namespace AIWar {
	public class SwitchGalaxyLayoutMenuDisplay : FloatingInGameDisplay {
		public static SwitchGalaxyLayoutMenuDisplay Instance = null;

		private SwitchGalaxyLayoutMenuDisplay()
			: base(Language.Current.GetValue("ContextMenu_SwitchDisplayedLayout"), 200, 200) {}

		public static void Initialize() {
			Instance = new SwitchGalaxyLayoutMenuDisplay();
			FloatingInGameDisplay.AllDisplays.Add(Instance);
			FloatingInGameDisplay.ContextMenuDisplays.Add(Instance);
		}


		protected override void OnShow_Subclass() {
			AddTextLine(Language.Current.GetValue("ContextMenu_SwitchToOfficial"), false, (Buttons) => {
				if (Buttons == System.Windows.Forms.MouseButtons.Left) {
					Game.Instance.IndexOfAlternateGalaxyLayoutViewInUseByLocalPlayer = -1;
				}
				return null;
			});
			AddTextLine(Language.Current.GetValue("ContextMenu_SwitchToMyAlternateLayout"), false, (Buttons) => {
				if (Buttons == System.Windows.Forms.MouseButtons.Left) {
					Game.Instance.IndexOfAlternateGalaxyLayoutViewInUseByLocalPlayer = Game.Instance.LocalPlayerNumber;
				}
				return null;
			});
			// Labels count from 1 while the stored index counts from 0, so the line labelled 1
			// selects ordinal 0. The index copy gives each callback its own value, because the for
			// variable is shared across iterations.
			for (int i = 0; i < 8; ++i) {
				int indexForDelegate = i;
				AddTextLine(Language.Current.GetValue("ContextMenu_SwitchToAlternateLayoutForPlayer") + " " + (i + 1), false, (Buttons) => {
					if (Buttons == System.Windows.Forms.MouseButtons.Left) {
						Game.Instance.IndexOfAlternateGalaxyLayoutViewInUseByLocalPlayer = indexForDelegate;
					}
					return null;
				});
			}
			AddTextLine(Language.Current.GetValue("ContextMenu_Back"), false, (Buttons) => {
				if (Buttons == System.Windows.Forms.MouseButtons.Left) {
					SwitchToDisplay(GalaxyLayoutMenuDisplay.Instance);
				}
				return null;
			});
		}


		protected override void OnHide_Subclass() {}
	}
}
