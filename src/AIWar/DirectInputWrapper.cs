/*
 * Tracks keyboard state for the game by hooking the game window's KeyDown and KeyUp events,
 * copying a fixed set of keys and the Alt, Shift and Control modifiers into static flags that
 * other code can poll, and passing each key on to Game.Instance through ButtonDown,
 * ButtonDownFirst and ButtonUp. The keysDownPrior set tells a fresh press from auto-repeat.
 * Initialize must run before any key flags are meaningful, and ClearAllKeys resets every flag and
 * the held-key set.
 */
#region using
using System.Collections.Generic;
using System.Windows.Forms;
#endregion

namespace AIWar
{
    public sealed class DirectInputWrapper
    {		
		/// <summary>
		/// Keys seen as held: added on KeyDown, removed on KeyUp. Only whether a key is present is
		/// checked; the stored value is not read.
		/// </summary>
		public static Dictionary<Keys, bool> keysDownPrior = new Dictionary<Keys, bool>();
		public static bool KeyDownAlt = false, KeyDownShift = false, KeyDownControl=false, KeyDownI = false, KeyDownA=false, KeyDownE = false, KeyDownG = false,
			KeyDownV = false, KeyDownX = false, KeyDownJ=false, KeyDownQ=false;
		public static bool KeyDownUp = false, KeyDownDown = false, KeyDownLeft = false, KeyDownRight = false, KeyDownPgDown=false, KeyDownPgUp=false, KeyDownSpace=false;

		public static void Initialize()
		{
			Game.Instance.KeyDown += new KeyEventHandler(Instance_KeyDown);
			Game.Instance.KeyUp += new KeyEventHandler(Instance_KeyUp);
		}

		public static void Instance_KeyDown(object sender, KeyEventArgs e)
		{
			// While the Steam overlay is active, a press is dropped entirely: no flags change and
			// nothing reaches Game.
			if (Steamworks.IsOverlayActive)
				return;
			// With one of these windows visible, the key goes to Game but no flags change and
			// keysDownPrior is not updated, so ButtonDownFirst is called on every repeat event
			// too.
			if (Windows.SendInGameMessage.Instance.Visible || Windows.EditPlanetNotes.Instance.Visible || Windows.Settings.Instance.Visible || Windows.GameEditPlayers.Instance.Visible)
			{				
				Game.Instance.ButtonDown(e.KeyCode);
				if (!keysDownPrior.ContainsKey(e.KeyCode))
					Game.Instance.ButtonDownFirst(e.KeyCode);
				return;
			}
			// Modifiers are read from each event, so they reflect the state at the latest key
			// event rather than being tracked separately.
			KeyDownAlt = e.Alt; KeyDownShift = e.Shift; KeyDownControl = e.Control;
			// Keys.Next and Keys.Prior are Page Down and Page Up. Keys not listed here only reach
			// Game.
			switch (e.KeyCode)
			{
				case Keys.Up:
					KeyDownUp = true;
					break;
				case Keys.Down:
					KeyDownDown = true;
					break;
				case Keys.Left:
					KeyDownLeft = true;
					break;
				case Keys.Right:
					KeyDownRight = true;
					break;
				case Keys.Next:
					KeyDownPgDown = true;
					break;
				case Keys.Prior:
					KeyDownPgUp = true;
					break;
				case Keys.Space:
					KeyDownSpace = true;
					break;
				case Keys.A:
					KeyDownA = true;
					break;
				case Keys.I:
					KeyDownI = true;
					break;
				case Keys.E:
					KeyDownE = true;
					break;
				case Keys.G:
					KeyDownG = true;
					break;
				case Keys.V:
					KeyDownV = true;
					break;
				case Keys.X:
					KeyDownX = true;
					break;
				case Keys.J:
					KeyDownJ = true;
					break;
				case Keys.Q:
					KeyDownQ = true;
					break;
			}
			Game.Instance.ButtonDown(e.KeyCode);
			// Holding A: the first KeyDown calls ButtonDown and ButtonDownFirst and stores A; each
			// auto-repeat then calls only ButtonDown.
			if (!keysDownPrior.ContainsKey(e.KeyCode))
				Game.Instance.ButtonDownFirst(e.KeyCode);
			keysDownPrior[e.KeyCode] = true;
		}

		/// <summary>
		/// Key releases are not blocked by the overlay or open windows, so a release always clears
		/// its flag.
		/// </summary>
		public static void Instance_KeyUp(object sender, KeyEventArgs e)
		{
			KeyDownAlt = e.Alt; KeyDownShift = e.Shift; KeyDownControl = e.Control;
			switch (e.KeyCode)
			{
				case Keys.Up:
					KeyDownUp = false;
					break;
				case Keys.Down:
					KeyDownDown = false;
					break;
				case Keys.Left:
					KeyDownLeft = false;
					break;
				case Keys.Right:
					KeyDownRight = false;
					break;
				case Keys.Next:
					KeyDownPgDown = false;
					break;
				case Keys.Prior:
					KeyDownPgUp = false;
					break;
				case Keys.Space:
					KeyDownSpace = false;
					break;
				case Keys.A:
					KeyDownA = false;
					break;
				case Keys.I:
					KeyDownI = false;
					break;
				case Keys.E:
					KeyDownE = false;
					break;
				case Keys.G:
					KeyDownG = false;
					break;
				case Keys.V:
					KeyDownV = false;
					break;
				case Keys.X:
					KeyDownX = false;
					break;
				case Keys.J:
					KeyDownJ = false;
					break;
				case Keys.Q:
					KeyDownQ = false;
					break;
			}
			// Removing the key lets its next press count as a first press again.
			keysDownPrior.Remove(e.KeyCode);
			Game.Instance.ButtonUp(e.KeyCode);
		}

        #region Helper Logic

        /// <summary>
        /// Resets every flag and the held-key set without calling ButtonUp for the keys that were
        /// down.
        /// </summary>
        public static void ClearAllKeys()
        {
			KeyDownAlt = false; KeyDownShift = false; KeyDownControl = false; KeyDownI = false; KeyDownA = false; KeyDownE = false; KeyDownG = false; KeyDownV = false;
			KeyDownX = false; KeyDownJ = false; KeyDownQ = false;
			KeyDownUp = false; KeyDownDown = false; KeyDownLeft = false; KeyDownRight = false; KeyDownPgDown = false; KeyDownPgUp = false; KeyDownSpace = false;
			keysDownPrior.Clear();
        }

		/// <summary>
		/// Only clears key state; the KeyDown and KeyUp handlers stay attached.
		/// </summary>
		public static void Dispose()
		{
			ClearAllKeys();
		}

        #endregion
    }
}
