/*
 * Draws a fixed strip of small square buttons down the left side while the galaxy view is showing.
 * The button objects live in Game.Instance.GalaxySmallButtons. SubclassPreShow fills that list
 * once and copies it into the button set the first time the set is empty. For each button the set
 * calls GetContentForButton, which also recomputes IsEnabled so that the option already in effect
 * is drawn grayed out. Clicks and mouseovers are handed back to the button itself. SubclassInit
 * must run before SubclassPreShow, because SubclassPreShow reads buttonSet.
 */
using UnityEngine;

public class GameSmallButtonWindow : AbstractZenmevelWindow
{
	/// <summary>
	/// Created in SubclassInit and filled on first show with the GameSmallButton objects taken from
	/// Game.Instance.GalaxySmallButtons.
	/// </summary>
	private ZenmevelButtonSet<GameSmallButton> buttonSet;

	/// <summary>
	/// Single shared instance; the private constructor prevents any other instance of this window.
	/// </summary>
	public static GameSmallButtonWindow Instance = new GameSmallButtonWindow();

	private GameSmallButtonWindow()
		: base(WindowOrderTier.Bottom)
	{
		base.IsPaletteStyleWindow = true;
		// Dragging is off because SubclassPreShow sets the position itself every time the window
		// is shown.
		base.AllowsDragging = false;
	}

	/// <summary>
	/// No per-game state is kept here, since the button list lives on Game.Instance.
	/// </summary>
	protected override void SubclassReinitializeForNewGame()
	{
	}

	protected override void SubclassInit()
	{
		// Registers the click handler and the per-item content builder. SubclassPreShow later
		// sizes the set to fit every button, so the scrollbar is switched off below.
		buttonSet = AddButtonSet<GameSmallButton>(23, 600, 23, null, HandleButtonClick, GetContentForButton, true);
		buttonSet.AlwaysShowScrollbar = false;
		buttonSet.NeverShowScrollbar = true;
		buttonSet.SetHeightPerItem(23);
		buttonSet.SetWidthPerItem(23);
		// Offsets each button's image by -8 on both axes within its 23-pixel cell.
		buttonSet.ImageOffset.x = -8f;
		buttonSet.ImageOffset.y = -8f;
		buttonSet.SetItemMouseoverDelegate(HandleButtonMouseover);
		SetFromControls();
	}

	public override void PerformPreGUILogic()
	{
		// Shown only in the galaxy view. It is hidden when there is no game, in the lobby, while
		// exporting the unit chart, at game start, or while a HUD-suppressing window is open.
		if (Game.Instance == null || Game.Instance.InLobby || Game.Instance.IsExportingUnitRelativeChart || Game.Instance.RunStatus == RunStatus.GameStart || ZenmevelGUIManager.Instance.GetHasOpenGameHUDSuppressingWindow() || !Game.Instance.ShowGalaxyView)
		{
			base.ShouldBeDrawnNextGUIFrame = false;
		}
		else
		{
			base.ShouldBeDrawnNextGUIFrame = true;
		}
	}

	protected override void SubclassPreShow()
	{
		// Buttons are created only when the shared list is empty, so a list that is already filled
		// keeps its contents and order. Buttons sit at x = 8, starting at y = 90 and stepping down
		// 26 pixels each. There are ten priority buttons (0 to 9), then notes, flare, find,
		// display and filter, fifteen in all, so the last one sits at y = 90 + 14 × 26 = 454.
		if (Game.Instance.GalaxySmallButtons.Count <= 0)
		{
			int x = 8;
			int y = 90;
			Game.Instance.GalaxySmallButtons.Add(new GameSmallButton(x, y, GameSmallButtonType.Priority0, Game.Instance.renderer, GameSmallButtonSize.Normal));
			y += 26;
			Game.Instance.GalaxySmallButtons.Add(new GameSmallButton(x, y, GameSmallButtonType.Priority1, Game.Instance.renderer, GameSmallButtonSize.Normal));
			y += 26;
			Game.Instance.GalaxySmallButtons.Add(new GameSmallButton(x, y, GameSmallButtonType.Priority2, Game.Instance.renderer, GameSmallButtonSize.Normal));
			y += 26;
			Game.Instance.GalaxySmallButtons.Add(new GameSmallButton(x, y, GameSmallButtonType.Priority3, Game.Instance.renderer, GameSmallButtonSize.Normal));
			y += 26;
			Game.Instance.GalaxySmallButtons.Add(new GameSmallButton(x, y, GameSmallButtonType.Priority4, Game.Instance.renderer, GameSmallButtonSize.Normal));
			y += 26;
			Game.Instance.GalaxySmallButtons.Add(new GameSmallButton(x, y, GameSmallButtonType.Priority5, Game.Instance.renderer, GameSmallButtonSize.Normal));
			y += 26;
			Game.Instance.GalaxySmallButtons.Add(new GameSmallButton(x, y, GameSmallButtonType.Priority6, Game.Instance.renderer, GameSmallButtonSize.Normal));
			y += 26;
			Game.Instance.GalaxySmallButtons.Add(new GameSmallButton(x, y, GameSmallButtonType.Priority7, Game.Instance.renderer, GameSmallButtonSize.Normal));
			y += 26;
			Game.Instance.GalaxySmallButtons.Add(new GameSmallButton(x, y, GameSmallButtonType.Priority8, Game.Instance.renderer, GameSmallButtonSize.Normal));
			y += 26;
			Game.Instance.GalaxySmallButtons.Add(new GameSmallButton(x, y, GameSmallButtonType.Priority9, Game.Instance.renderer, GameSmallButtonSize.Normal));
			y += 26;
			Game.Instance.GalaxySmallButtons.Add(new GameSmallButton(x, y, GameSmallButtonType.NotesGalaxy, Game.Instance.renderer, GameSmallButtonSize.Normal));
			y += 26;
			Game.Instance.GalaxySmallButtons.Add(new GameSmallButton(x, y, GameSmallButtonType.FlareGalaxy, Game.Instance.renderer, GameSmallButtonSize.Normal));
			y += 26;
			Game.Instance.GalaxySmallButtons.Add(new GameSmallButton(x, y, GameSmallButtonType.FindGalaxy, Game.Instance.renderer, GameSmallButtonSize.Normal));
			y += 26;
			Game.Instance.GalaxySmallButtons.Add(new GameSmallButton(x, y, GameSmallButtonType.DisplayGalaxy, Game.Instance.renderer, GameSmallButtonSize.Normal));
			y += 26;
			Game.Instance.GalaxySmallButtons.Add(new GameSmallButton(x, y, GameSmallButtonType.FilterGalaxy, Game.Instance.renderer, GameSmallButtonSize.Normal));
			y += 26;
		}
		// The shared list is copied into the set only while the set is empty, so buttons added to
		// the list later are not picked up. The height is 23 per button: 15 buttons give 345
		// pixels, which is why no scrollbar is needed.
		if (buttonSet.GetItems().Count == 0)
		{
			foreach (GameSmallButton galaxySmallButton in Game.Instance.GalaxySmallButtons)
			{
				buttonSet.AddItem(galaxySmallButton);
			}
			buttonSet.SetHeight(23 * Game.Instance.GalaxySmallButtons.Count);
			SetFromControls();
		}
		// Placed 15 pixels below the resource window's current bottom edge on every show.
		SetPosition(10f, ResourceWindow.Instance.Bounds.yMax + 15f);
	}

	private void HandleButtonClick(GameSmallButton ClickedItem, bool IsDoubleClick)
	{
		if (ClickedItem != null)
		{
			// Reads the mouse button from the current Unity event; only a left click passes true,
			// and any other button passes false.
			ClickType clickType = (ClickType)Event.current.button;
			ClickedItem.DoTypeClicked(clickType == ClickType.Left, true);
		}
	}

	private void HandleButtonMouseover(GameSmallButton Item)
	{
		if (Item != null)
		{
			Item.RenderTypeMouseOver(Game.Instance.renderer);
		}
	}

	/// <summary>
	/// Builds fresh draw content for one button on every call, and refreshes that button's
	/// IsEnabled as a side effect.
	/// </summary>
	private ZenmevelGUIContent GetContentForButton(GameSmallButton ItemToDisplay)
	{
		if (ItemToDisplay == null)
		{
			// A null item still gets a fresh content object with nothing set on it, rather than
			// null.
			return ZenmevelGUIContent.GetNextFree();
		}
		ZenmevelGUIContent nextFree = ZenmevelGUIContent.GetNextFree();
		// The three panel images are static on GameSmallButton and shared by every button. Each is
		// fetched once and queued for loading if its texture is not ready yet.
		if (GameSmallButton.panelTop == null)
		{
			GameSmallButton.panelTop = Game.Instance.GetGameImage("ButtonSmallPanelTop");
			if (GameSmallButton.panelTop.Texture == null)
			{
				GameSmallButton.panelTop.QueueForLoading();
			}
		}
		if (GameSmallButton.panelCenter == null)
		{
			GameSmallButton.panelCenter = Game.Instance.GetGameImage("ButtonSmallPanelCenter");
			if (GameSmallButton.panelCenter.Texture == null)
			{
				GameSmallButton.panelCenter.QueueForLoading();
			}
		}
		if (GameSmallButton.panelBottom == null)
		{
			GameSmallButton.panelBottom = Game.Instance.GetGameImage("ButtonSmallPanelBottom");
			if (GameSmallButton.panelBottom.Texture == null)
			{
				GameSmallButton.panelBottom.QueueForLoading();
			}
		}
		// Hidden buttons get content with nothing set, but only after the panel images have been
		// requested.
		if (!ItemToDisplay.IsVisible)
		{
			return nextFree;
		}
		// Each case disables the button whose action is already in effect, which grays it out
		// further down. For example, with InputMode.PlanetPriority and PlanetPriorityLevel 3, only
		// Priority3 is disabled; in any other input mode all ten priority buttons stay enabled.
		// Types not listed here keep whatever IsEnabled they had.
		switch (ItemToDisplay.Type)
		{
		case GameSmallButtonType.Zoom0:
			ItemToDisplay.IsEnabled = Game.Instance.Zoom != 1;
			break;
		case GameSmallButtonType.Zoom1:
			ItemToDisplay.IsEnabled = Game.Instance.Zoom != FInt.FromParts(0, 290);
			break;
		case GameSmallButtonType.Zoom2:
			ItemToDisplay.IsEnabled = Game.Instance.Zoom != FInt.FromParts(0, 100);
			break;
		case GameSmallButtonType.Zoom3:
			ItemToDisplay.IsEnabled = Game.Instance.Zoom != Game.Instance.MaxZoom;
			break;
		case GameSmallButtonType.Priority0:
			ItemToDisplay.IsEnabled = Game.Instance.InputMode != InputMode.PlanetPriority || Game.Instance.PlanetPriorityLevel != 0;
			break;
		case GameSmallButtonType.Priority1:
			ItemToDisplay.IsEnabled = Game.Instance.InputMode != InputMode.PlanetPriority || Game.Instance.PlanetPriorityLevel != 1;
			break;
		case GameSmallButtonType.Priority2:
			ItemToDisplay.IsEnabled = Game.Instance.InputMode != InputMode.PlanetPriority || Game.Instance.PlanetPriorityLevel != 2;
			break;
		case GameSmallButtonType.Priority3:
			ItemToDisplay.IsEnabled = Game.Instance.InputMode != InputMode.PlanetPriority || Game.Instance.PlanetPriorityLevel != 3;
			break;
		case GameSmallButtonType.Priority4:
			ItemToDisplay.IsEnabled = Game.Instance.InputMode != InputMode.PlanetPriority || Game.Instance.PlanetPriorityLevel != 4;
			break;
		case GameSmallButtonType.Priority5:
			ItemToDisplay.IsEnabled = Game.Instance.InputMode != InputMode.PlanetPriority || Game.Instance.PlanetPriorityLevel != 5;
			break;
		case GameSmallButtonType.Priority6:
			ItemToDisplay.IsEnabled = Game.Instance.InputMode != InputMode.PlanetPriority || Game.Instance.PlanetPriorityLevel != 6;
			break;
		case GameSmallButtonType.Priority7:
			ItemToDisplay.IsEnabled = Game.Instance.InputMode != InputMode.PlanetPriority || Game.Instance.PlanetPriorityLevel != 7;
			break;
		case GameSmallButtonType.Priority8:
			ItemToDisplay.IsEnabled = Game.Instance.InputMode != InputMode.PlanetPriority || Game.Instance.PlanetPriorityLevel != 8;
			break;
		case GameSmallButtonType.Priority9:
			ItemToDisplay.IsEnabled = Game.Instance.InputMode != InputMode.PlanetPriority || Game.Instance.PlanetPriorityLevel != 9;
			break;
		case GameSmallButtonType.Flare:
			ItemToDisplay.IsEnabled = Game.Instance.InputMode != InputMode.Flare;
			break;
		case GameSmallButtonType.FlareGalaxy:
			ItemToDisplay.IsEnabled = Game.Instance.InputMode != InputMode.Flare;
			break;
		case GameSmallButtonType.NotesGalaxy:
			ItemToDisplay.IsEnabled = Game.Instance.InputMode != InputMode.PlanetNotes;
			break;
		case GameSmallButtonType.Map:
			ItemToDisplay.IsEnabled = true;
			break;
		case GameSmallButtonType.MinimapPlus:
			// With MinimapSize 3 only the minus button is enabled, with 1 only plus, and with 2
			// both.
			ItemToDisplay.IsEnabled = Game.Instance.GameSettings.MinimapSize < 3;
			break;
		case GameSmallButtonType.MinimapMinus:
			ItemToDisplay.IsEnabled = Game.Instance.GameSettings.MinimapSize > 1;
			break;
		case GameSmallButtonType.FindGalaxy:
			ItemToDisplay.IsEnabled = Game.Instance.InputMode != InputMode.FindShips;
			break;
		case GameSmallButtonType.DisplayMinimap:
			ItemToDisplay.IsEnabled = true;
			break;
		case GameSmallButtonType.DisplayGalaxy:
		case GameSmallButtonType.FilterGalaxy:
			ItemToDisplay.IsEnabled = true;
			break;
		}
		// The alternate image is used only while the button is flashing and
		// Circle.UseAltColorForBuilding is true.
		GameImage gameImage = ((!ItemToDisplay.IsFlashing || !Circle.UseAltColorForBuilding) ? ItemToDisplay.Image : ItemToDisplay.ImageAlt);
		if (gameImage != null)
		{
			// An unloaded texture is queued, and the button draws without a middle image this
			// time. A later call uses the texture once it has loaded, because the check repeats on
			// every call.
			if (gameImage.Texture == null)
			{
				gameImage.QueueForLoading();
			}
			else
			{
				nextFree.MiddleImage = gameImage.Texture;
			}
		}
		if (!ItemToDisplay.IsEnabled)
		{
			// Disabled buttons are tinted with GrayedOutButton rather than hidden, so the active
			// option stays visible.
			nextFree.MiddleImageDiffuseColor = GameSmallButton.GrayedOutButton;
		}
		// Only non-empty center text is drawn, in white small bold.
		if (ItemToDisplay.CenterText != string.Empty)
		{
			nextFree.Text = ItemToDisplay.CenterText;
			nextFree.TextMainColor = ColorMath.White;
			nextFree.TextFont = FontType.SmallBold;
		}
		switch (ItemToDisplay.Type)
		{
		case GameSmallButtonType.FilterGalaxy:
		{
			// Defaults to the all label, so any filter value not listed below shows that label.
			string filterLabel = Language.BFilterAll;
			switch (Game.Instance.GalaxyFilter)
			{
			case GalaxyDisplayFilter.My:
				filterLabel = Language.BFilterMy;
				break;
			case GalaxyDisplayFilter.MyAndAllied:
				filterLabel = Language.BFilterTeam;
				break;
			case GalaxyDisplayFilter.Allied:
				filterLabel = Language.BFilterAllied;
				break;
			case GalaxyDisplayFilter.MobileMilitary:
				filterLabel = Language.BFilterMilitary;
				break;
			}
			nextFree.SecondaryText = filterLabel;
			nextFree.SecondaryTextMainColor = ColorMath.White;
			nextFree.SecondaryTextFont = FontType.TinyBold;
			break;
		}
		case GameSmallButtonType.DisplayMinimap:
		{
			string empty = string.Empty;
			switch (Game.Instance.MiniMapDisplayEffective)
			{
			case MiniMapDisplayMode.ResourcesAndWormholes:
				empty = Language.BMinimapResWorm;
				break;
			case MiniMapDisplayMode.MilitaryShips:
				empty = Language.BMinimapMilitary;
				break;
			case MiniMapDisplayMode.EnemyShips:
				empty = Language.BMinimapEnemy;
				break;
			case MiniMapDisplayMode.Normal:
				empty = Language.BMinimapNormal;
				break;
			}
			// Minimap modes not listed leave the label empty, and then no secondary text is set.
			if (empty != string.Empty)
			{
				nextFree.SecondaryText = empty;
				nextFree.SecondaryTextMainColor = ColorMath.DarkSlateGray;
				nextFree.SecondaryTextFont = FontType.TinyBold;
			}
			break;
		}
		}
		return nextFree;
	}
}
