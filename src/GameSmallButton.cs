/*
 * Builds a small square on-screen button whose image, panel style, center label, popup text, click
 * sound and registration in a static Game slot all depend on its GameSmallButtonType, and turns
 * clicks on it into game actions. The constructor sizes the button from GameSmallButtonSize, then
 * calls InitializeType, then loads three panel images held in static fields shared by every
 * instance. InitializeType can run again later to rebuild the per-type state, for example to
 * refresh popup text that quotes the current galaxy display mode. DoTypeClicked screens out
 * invisible or disabled buttons, resets input mode on player clicks, acts on left clicks by type,
 * and then plays the click sound.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameSmallButton : IGameButton {
	/// <summary>
	/// Side length used for Normal buttons; Half buttons use 14 instead.
	/// </summary>
	public const int BUTTON_SIDE_LENGTH = 23;
	public ZenmevelPoint DrawTopOffset;
	public static Color GrayedOutButton = ColorMath.A80Gray;

	public ButtonPanel PanelDisplay;
	public GameImage Image, ImageAlt;

	public bool hasMouseOver = false;
	public bool IsEnabled = true;

	public bool IsFlashing = false;
	/// <summary>
	/// Visibility depends only on Image, which InitializeType clears first, so a Type with no
	/// matching case leaves the button invisible and DoTypeClicked ignores it.
	/// </summary>
	public bool IsVisible {
		get { return ( Image != null ); }
	}

	/// <summary>
	/// Shared by every instance and loaded lazily by whichever constructor first finds each one
	/// null.
	/// </summary>
	public static GameImage panelTop = null, panelCenter = null, panelBottom = null;

	public string CenterText = string.Empty, PopupText;
	public ZenmevelSize PopupTextSize;
	public ZenmevelPoint CenterTextPoint;

	private string ClickSound = string.Empty;

	private static Color PopupBGColor = ColorMath.FromARGB( 180, 80, 80, 80 );

	/// <summary>
	/// One value serves as both width and height because the button is square.
	/// </summary>
	public int WidthHeight;
	public GameSmallButtonType Type;
	private GameSmallButtonSize Size;

	/// <summary>
	/// Size must be handled before InitializeType, and Type must be assigned before it, because
	/// InitializeType switches on Type. A Size other than Normal or Half leaves WidthHeight at 0
	/// and DrawTopOffset at its default.
	/// </summary>
	public GameSmallButton(int X, int Y, GameSmallButtonType Type, UnityRenderer R, GameSmallButtonSize Size) {
		this.Size = Size;
		switch(this.Size) {
			case GameSmallButtonSize.Normal:
				WidthHeight = BUTTON_SIDE_LENGTH;
				DrawTopOffset = ZenmevelPoint.Create( 4, 4 );
				break;
			case GameSmallButtonSize.Half:
				WidthHeight = 14;
				DrawTopOffset = ZenmevelPoint.Create( 8, 8 );
				break;
		}
		this.Type = Type;
		InitializeType( R );

		// The panel images are loaded after InitializeType, which does not read them.
		if ( panelTop == null )
			panelTop = Game.Instance.GetGameImage( "ButtonSmallPanelTop" );
		if ( panelCenter == null )
			panelCenter = Game.Instance.GetGameImage( "ButtonSmallPanelCenter" );
		if ( panelBottom == null )
			panelBottom = Game.Instance.GetGameImage( "ButtonSmallPanelBottom" );
    }

	/// <summary>
	/// Rebuilds all per-type state. Most types store this button in a static Game slot such as
	/// Game.zoom0 or Game.priority3, so the most recently initialized button of a type owns that
	/// slot. DisplayMinimap, FindGalaxy, Map, MinimapPlus and MinimapMinus register nowhere.
	/// </summary>
	public void InitializeType(UnityRenderer R) {
		Image = null;
		PanelDisplay = ButtonPanel.None;
		CenterText = string.Empty;
		// Priority0 gets the Top panel, the other priority buttons and most galaxy buttons get
		// Center, and Zoom, Flare, DisplayMinimap, Map and the minimap size buttons keep None.
		switch ( Type ) {
			case GameSmallButtonType.Zoom0:
				Image = Game.Instance.GetGameImage( "MapButton" );
				PopupText = string.Empty;
				Game.zoom0 = this;
				ClickSound = "TabChange";
				break;
			case GameSmallButtonType.Zoom1:
				Image = Game.Instance.GetGameImage( "MapButton" );
				PopupText = string.Empty;
				Game.zoom1 = this;
				ClickSound = "TabChange";
				break;
			case GameSmallButtonType.Zoom2:
				Image = Game.Instance.GetGameImage( "MapButton" );
				PopupText = string.Empty;
				Game.zoom2 = this;
				ClickSound = "TabChange";
				break;
			case GameSmallButtonType.Zoom3:
				Image = Game.Instance.GetGameImage( "MapButton" );
				PopupText = string.Empty;
				Game.zoom3 = this;
				ClickSound = "TabChange";
				break;
			case GameSmallButtonType.Priority0:
				PanelDisplay = ButtonPanel.Top;
				CenterText = Language.BPriority0;
				Image = Game.Instance.GetGameImage( "ButtonGalaxyBlank" );
				PopupText = Language.DPriority0;
				Game.priority0 = this;
				ClickSound = "TabChange";
				break;
			case GameSmallButtonType.Priority1:
				PanelDisplay = ButtonPanel.Center;
				CenterText = Language.BPriority1;
				Image = Game.Instance.GetGameImage( "ButtonGalaxyBlank" );
				PopupText = Language.DPriority1;
				Game.priority1 = this;
				ClickSound = "TabChange";
				break;
			case GameSmallButtonType.Priority2:
				PanelDisplay = ButtonPanel.Center;
				CenterText = Language.BPriority2;
				Image = Game.Instance.GetGameImage( "ButtonGalaxyBlank" );
				PopupText = Language.DPriority2;
				Game.priority2 = this;
				ClickSound = "TabChange";
				break;
			case GameSmallButtonType.Priority3:
				PanelDisplay = ButtonPanel.Center;
				CenterText = Language.BPriority3;
				Image = Game.Instance.GetGameImage( "ButtonGalaxyBlank" );
				PopupText = Language.DPriority3;
				Game.priority3 = this;
				ClickSound = "TabChange";
				break;
			case GameSmallButtonType.Priority4:
				PanelDisplay = ButtonPanel.Center;
				CenterText = Language.BPriority4;
				Image = Game.Instance.GetGameImage( "ButtonGalaxyBlank" );
				PopupText = Language.DPriority4;
				Game.priority4 = this;
				ClickSound = "TabChange";
				break;
			case GameSmallButtonType.Priority5:
				PanelDisplay = ButtonPanel.Center;
				CenterText = Language.BPriority5;
				Image = Game.Instance.GetGameImage( "ButtonGalaxyBlank" );
				PopupText = Language.DPriority5;
				Game.priority5 = this;
				ClickSound = "TabChange";
				break;
			case GameSmallButtonType.Priority6:
				PanelDisplay = ButtonPanel.Center;
				CenterText = Language.BPriority6;
				Image = Game.Instance.GetGameImage( "ButtonGalaxyBlank" );
				PopupText = Language.DPriority6;
				Game.priority6 = this;
				ClickSound = "TabChange";
				break;
			case GameSmallButtonType.Priority7:
				PanelDisplay = ButtonPanel.Center;
				CenterText = Language.BPriority7;
				Image = Game.Instance.GetGameImage( "ButtonGalaxyBlank" );
				PopupText = Language.DPriority7;
				Game.priority7 = this;
				ClickSound = "TabChange";
				break;
			case GameSmallButtonType.Priority8:
				PanelDisplay = ButtonPanel.Center;
				CenterText = Language.BPriority8;
				Image = Game.Instance.GetGameImage( "ButtonGalaxyBlank" );
				PopupText = Language.DPriority8;
				Game.priority8 = this;
				ClickSound = "TabChange";
				break;
			case GameSmallButtonType.Priority9:
				PanelDisplay = ButtonPanel.Center;
				CenterText = Language.BPriority9;
				Image = Game.Instance.GetGameImage( "ButtonGalaxyBlank" );
				PopupText = Language.DPriority9;
				Game.priority9 = this;
				ClickSound = "TabChange";
				break;
			case GameSmallButtonType.FlareGalaxy:
				PanelDisplay = ButtonPanel.Center;
				Image = Game.Instance.GetGameImage( "ButtonFlareGalaxy" );
				PopupText = Language.DFlareGalMap;
				Game.flareGalaxy = this;
				ClickSound = "TabChange";
				break;
			case GameSmallButtonType.Flare:
				Image = Game.Instance.GetGameImage( "ButtonFlare" );
				PopupText = Language.DFlarePlanet;
				Game.flare = this;
				ClickSound = "TabChange";
				break;
			case GameSmallButtonType.DisplayGalaxy:
				PanelDisplay = ButtonPanel.Center;
				Image = Game.Instance.GetGameImage( "ButtonDisplayGalaxy" );
				// The popup joins a fixed prefix with the language-table name of the current mode,
				// so it goes stale after the mode changes unless InitializeType is called again.
				GalaxyDisplayMode GDisplayMode = Game.Instance.GalaxyDisplay;
				PopupText = Language.DMapModes + Language.CurrentGalaxyDisplay.GetValue( GDisplayMode.ToString() );
				ClickSound = "TabChange";
				Game.dispGalaxy = this;
				break;
			case GameSmallButtonType.FilterGalaxy:
				PanelDisplay = ButtonPanel.Center;
				Image = Game.Instance.GetGameImage( "ButtonGalaxyBlank" );
				GalaxyDisplayFilter GDisplayFilter = Game.Instance.GalaxyFilter;
				PopupText = Language.DMapFilters + Language.CurrentGalaxyDisplayFilter.GetValue( GDisplayFilter.ToString() );
				ClickSound = "TabChange";
				Game.filterGalaxy = this;
				break;
			case GameSmallButtonType.DisplayMinimap:
				Image = Game.Instance.GetGameImage( "ButtonDisplayMinimap" );
				MiniMapDisplayMode MMDisplayMode = Game.Instance.MiniMapDisplayEffective;
				PopupText = Language.DMinimapModes + Language.CurrentMinimapDisplay.GetValue( MMDisplayMode.ToString() );
				ClickSound = "TabChange";
				break;
			case GameSmallButtonType.FindGalaxy:
				PanelDisplay = ButtonPanel.Center;
				Image = Game.Instance.GetGameImage( "ButtonFindGalaxy" );
				PopupText = Language.DFind;
				ClickSound = "TabChange";
				break;
			case GameSmallButtonType.NotesGalaxy:
				PanelDisplay = ButtonPanel.Center;
				Image = Game.Instance.GetGameImage( "ButtonNotesGalaxy" );
				PopupText = Language.DNotes;
				ClickSound = "TabChange";
				Game.notes = this;
				break;
			case GameSmallButtonType.Map:
				Image = Game.Instance.GetGameImage( "MapButton" );
				PopupText = Language.DGalMap;
				ClickSound = "TabChange";
				break;
			case GameSmallButtonType.MinimapPlus:
				Image = Game.Instance.GetGameImage( "MiniMapPlus" );
				PopupText = Language.DMinimapPlus;
				ClickSound = "TabChange";
				break;
			case GameSmallButtonType.MinimapMinus:
				Image = Game.Instance.GetGameImage( "MiniMapMinus" );
				PopupText = Language.DMinimapMinus;
				ClickSound = "TabChange";
				break;
		}
		// Centers the label in a 32 by 32 box using integer division. With the fallback size 10 by
		// 14 the point is ((32-10)/2, (32-14)/2) = (11, 9). A width of 9 gives 23/2 = 11,
		// truncated.
		if ( CenterText != string.Empty ) {
			// Falls back to a fixed 10 by 14 size when the Game renderer is null. The renderer R
			// passed in is not consulted here.
			ZenmevelSize cText = ( Game.Instance.renderer == null
				? ZenmevelSize.Create( 10, 14 ) : Game.Instance.renderer.MeasureGUIText( CenterText, FontType.SmallBold ) );
			CenterTextPoint = ZenmevelPoint.Create( ( 32 - cText.Width ) / 2, ( 32 - cText.Height ) / 2 );
		}
		// The popup size is measured through R on every call, including when PopupText is empty.
		PopupTextSize = R.MeasureGUIText( PopupText, FontType.MediumInfo );
	}

	/// <summary>
	/// Returns with no sound when the button is invisible, disabled, or there is no current planet.
	/// A player click resets InputMode to Normal before any type handling, so a right click by the
	/// player only cancels the active mode, and a left click on a mode button sets the mode anew.
	/// Clicks where IsPlayerClick is false leave the input mode alone.
	/// </summary>
	public void DoTypeClicked(bool IsLeftClick, bool IsPlayerClick) {
		if (!IsVisible || !IsEnabled || Game.Instance.CurrentPlanet == null) return;

		if (IsPlayerClick)
			Game.Instance.InputMode = InputMode.Normal;

		if (!IsLeftClick) return;
		
		switch (Type) {
			case GameSmallButtonType.Zoom0:
				// The third argument is true when the ZoomInHotkeysCenterOnCursor setting is off
				// or the click came from the player. It is false only for non-player clicks while
				// that setting is on. Zoom0 uses Mat.One, Zoom3 uses MaxZoom, and Zoom1 and Zoom2
				// use fixed levels built with FInt.FromParts.
				Game.Instance.SetZoomWithSpeed(Mat.One, false, (!Game.Instance.GameSettings.ZoomInHotkeysCenterOnCursor || IsPlayerClick), Game.Instance.GameSettings.WheelZoomSpeed);
				break;
			case GameSmallButtonType.Zoom1:
				Game.Instance.SetZoomWithSpeed(FInt.FromParts(0, 290), false, (!Game.Instance.GameSettings.ZoomInHotkeysCenterOnCursor || IsPlayerClick), Game.Instance.GameSettings.WheelZoomSpeed);
				break;
			case GameSmallButtonType.Zoom2:
				Game.Instance.SetZoomWithSpeed(FInt.FromParts(0, 025), false, (!Game.Instance.GameSettings.ZoomInHotkeysCenterOnCursor || IsPlayerClick), Game.Instance.GameSettings.WheelZoomSpeed);
				break;
			case GameSmallButtonType.Zoom3:
				Game.Instance.SetZoomWithSpeed(Game.Instance.MaxZoom, false, (!Game.Instance.GameSettings.ZoomInHotkeysCenterOnCursor || IsPlayerClick), Game.Instance.GameSettings.WheelZoomSpeed);
				break;
			// Each priority button stores its digit in PlanetPriorityLevel together with the
			// PlanetPriority input mode, so the same 0 to 9 value is what that mode works with.
			case GameSmallButtonType.Priority0:
				Game.Instance.InputMode = InputMode.PlanetPriority;
				Game.Instance.PlanetPriorityLevel = 0;
				break;
			case GameSmallButtonType.Priority1:
				Game.Instance.InputMode = InputMode.PlanetPriority;
				Game.Instance.PlanetPriorityLevel = 1;
				break;
			case GameSmallButtonType.Priority2:
				Game.Instance.InputMode = InputMode.PlanetPriority;
				Game.Instance.PlanetPriorityLevel = 2;
				break;
			case GameSmallButtonType.Priority3:
				Game.Instance.InputMode = InputMode.PlanetPriority;
				Game.Instance.PlanetPriorityLevel = 3;
				break;
			case GameSmallButtonType.Priority4:
				Game.Instance.InputMode = InputMode.PlanetPriority;
				Game.Instance.PlanetPriorityLevel = 4;
				break;
			case GameSmallButtonType.Priority5:
				Game.Instance.InputMode = InputMode.PlanetPriority;
				Game.Instance.PlanetPriorityLevel = 5;
				break;
			case GameSmallButtonType.Priority6:
				Game.Instance.InputMode = InputMode.PlanetPriority;
				Game.Instance.PlanetPriorityLevel = 6;
				break;
			case GameSmallButtonType.Priority7:
				Game.Instance.InputMode = InputMode.PlanetPriority;
				Game.Instance.PlanetPriorityLevel = 7;
				break;
			case GameSmallButtonType.Priority8:
				Game.Instance.InputMode = InputMode.PlanetPriority;
				Game.Instance.PlanetPriorityLevel = 8;
				break;
			case GameSmallButtonType.Priority9:
				Game.Instance.InputMode = InputMode.PlanetPriority;
				Game.Instance.PlanetPriorityLevel = 9;
				break;
			// Both flare buttons enter the same input mode; they differ only in image, panel and
			// popup text.
			case GameSmallButtonType.Flare:
			case GameSmallButtonType.FlareGalaxy:
				Game.Instance.InputMode = InputMode.Flare;
				break;
			case GameSmallButtonType.DisplayGalaxy:
				// The context menu is anchored at the bottom-right corner of the
				// GameSmallButtonWindow bounds, with the float coordinates truncated by the int
				// cast.
				ZenmevelPoint ScreenPoint = ZenmevelPoint.Create((int)GameSmallButtonWindow.Instance.Bounds.xMax,
					(int)GameSmallButtonWindow.Instance.Bounds.yMax);
				ContextMenuWindow.Instance.ShowGalaxyDisplayContextMenu(ScreenPoint);
				break;
			case GameSmallButtonType.FilterGalaxy:
				ZenmevelPoint ScreenPoint3 = ZenmevelPoint.Create((int)GameSmallButtonWindow.Instance.Bounds.xMax,
					(int)GameSmallButtonWindow.Instance.Bounds.yMax);
				ContextMenuWindow.Instance.ShowGalaxyFilterContextMenu(ScreenPoint3);
				break;
			case GameSmallButtonType.DisplayMinimap:
				// Adds one entry per MiniMapDisplayMode from Normal up to, but not including,
				// Length. Each entry is labeled through the language table.
				Game.Instance.PopupListbox.StartAddingItems(Language.MMinimapModes, false, this);
				for ( MiniMapDisplayMode i = MiniMapDisplayMode.Normal; i < MiniMapDisplayMode.Length; i++ )
					Game.Instance.PopupListbox.AddItem( new GameListboxItem( ListboxItemType.ChangeMinimapDisplay, i, this, Language.CurrentMinimapDisplay.GetValue( i.ToString() ) ) );
				// RecalculateBounds must run before EndAddingItems, because the position below
				// reads the listbox's Bounds. The list's right edge sits 10 pixels left of the
				// window's x, and its y is the window's y plus the list height.
				Game.Instance.PopupListbox.RecalculateBounds();
				Game.Instance.PopupListbox.EndAddingItems( ZenmevelPoint.Create(
					Mathf.RoundToInt( GameSmallButtonWindow.Instance.Bounds.x ) - 10 - Game.Instance.PopupListbox.Bounds.Width,
					Mathf.RoundToInt( GameSmallButtonWindow.Instance.Bounds.y ) + Game.Instance.PopupListbox.Bounds.Height ), false );
				break;
			case GameSmallButtonType.FindGalaxy:
				Game.Instance.PopupListbox.StartAddingItems( Language.MFind, false, this );
				// Only ship types with a positive count for the local player are listed. For
				// counts {A: 0, B: 3} only B appears.
				Player localPlayer = Game.Instance.players[ Game.Instance.LocalPlayerNumber ];
				List<ShipTypeText> Texts = new List<ShipTypeText>();
				bool AddMilitary = false;
				foreach ( KeyValuePair<ShipType, int> kvp in localPlayer.ShipTypeCounts ) {
					if ( kvp.Value <= 0 )
						continue;
					// The mobile military entry is added once, ahead of every ship type, if any
					// listed type is in MobileMilitaryShipTypes.
					if ( !AddMilitary && DatabaseContent.MobileMilitaryShipTypes.ContainsKey( kvp.Key ) )
						AddMilitary = true;
					Texts.Add( new ShipTypeText( kvp.Key, ShipTypeData.Dictionary[ kvp.Key ].Name ) );
				}
				// Ship types are sorted by display name using string.CompareTo, which is
				// culture-sensitive.
				Texts.Sort( ( ShipTypeText s1, ShipTypeText s2 ) => {
					return s1.Text.CompareTo( s2.Text );
				} );
				if ( AddMilitary )
					Game.Instance.PopupListbox.AddItem( new GameListboxItem( ListboxItemType.GalaxyFindMobileMilitary, null, this, Language.MFindMilitary ) );
				foreach ( ShipTypeText sText in Texts )
					Game.Instance.PopupListbox.AddItem( new GameListboxItem( ListboxItemType.GalaxyFindShipType, sText.Type, this, sText.Text ) );
				Game.Instance.PopupListbox.RecalculateBounds();
				Game.Instance.PopupListbox.EndAddingItems( ZenmevelPoint.Create( (int)GameSmallButtonWindow.Instance.Bounds.xMax, 
					(int)GameSmallButtonWindow.Instance.Bounds.yMax ), false );
				break;
			case GameSmallButtonType.NotesGalaxy:
				Game.Instance.InputMode = InputMode.PlanetNotes;
				break;
			case GameSmallButtonType.Map:
				if ( !IsLeftClick ) return;
				// Opens the galaxy view only if it is not already shown, and suppresses the alerts
				// and context menu windows for the next GUI frame.
				if ( !Game.Instance.ShowGalaxyView ) {
					Game.Instance.ShowGalaxyView = true;
					AlertsWindow.Instance.ShouldBeDrawnNextGUIFrame = false;
					ContextMenuWindow.Instance.ShouldBeDrawnNextGUIFrame = false;
				}
				break;
			case GameSmallButtonType.MinimapPlus:
				if ( !IsLeftClick ) return;
				// MinimapSize stays within 1 to 3 and is saved to disk after every change. At the
				// limit a Buzz plays. Because the case then breaks out normally, the TabChange
				// click sound also plays, so pressing plus at size 3 gives Buzz followed by
				// TabChange.
				if ( Game.Instance.GameSettings.MinimapSize < 3 ) {
					Game.Instance.GameSettings.MinimapSize++;
					Game.Instance.GameSettings.SaveToDisk();
				} else {
					Game.Instance.PlaySound( "Buzz", SoundType.Interface );
				}
				break;
			case GameSmallButtonType.MinimapMinus:
				if ( !IsLeftClick ) return;
				if ( Game.Instance.GameSettings.MinimapSize > 1 ) {
					Game.Instance.GameSettings.MinimapSize--;
					Game.Instance.GameSettings.SaveToDisk();
				} else {
					Game.Instance.PlaySound( "Buzz", SoundType.Interface );
				}
				break;
		}
		// Every left click that passes the guards reaches this line, whatever its type. Right
		// clicks have already returned above, so they never play the click sound.
		if ( ClickSound != string.Empty )
			Game.Instance.PlaySound( ClickSound, SoundType.Interface );
	}

	/// <summary>
	/// Does nothing while the context menu is set to be drawn on the next GUI frame.
	/// </summary>
	public void RenderTypeMouseOver(UnityRenderer R) {
		if ( ContextMenuWindow.Instance.ShouldBeDrawnNextGUIFrame ) return;
	}
}
