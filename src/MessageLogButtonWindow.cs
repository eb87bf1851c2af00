/// <summary>
/// Singleton window with one 100 by 26 button that opens the in-game stats window on its chat tab.
/// It is hidden under the same game-state conditions as the other HUD windows, but unlike the
/// small-button strip it also appears outside the galaxy view.
/// </summary>
public class MessageLogButtonWindow : AbstractZenmevelWindow
{
	private MessageLogButtonWindow()
		: base(WindowOrderTier.Bottom)
	{
		base.IsPaletteStyleWindow = true;
		base.AllowsDragging = false;
	}

	public static MessageLogButtonWindow Instance = new MessageLogButtonWindow();

	protected override void SubclassReinitializeForNewGame()
	{
	}

	protected override void SubclassInit()
	{
		AddButton(100, 26, Language.Current.GetValue("OpenMessageLog"), delegate
		{
			InGameStatsWindow.Instance.Show(InGameStatsWindow.StatsWindowTab.Chat);
		});
		SetFromControls();
	}

	public override void PerformPreGUILogic()
	{
		if (Game.Instance == null || Game.Instance.InLobby || Game.Instance.IsExportingUnitRelativeChart || Game.Instance.RunStatus == RunStatus.GameStart || ZenmevelGUIManager.Instance.GetHasOpenGameHUDSuppressingWindow())
		{
			base.ShouldBeDrawnNextGUIFrame = false;
		}
		else
		{
			base.ShouldBeDrawnNextGUIFrame = true;
		}
	}

	protected override bool SubclassPreRender()
	{
		float x = Game.Instance.ActualWidth - base.Bounds.width - 10f;
		float y = 10f;
		// It normally sits 10 pixels in from the top-right corner. If that would overlap the
		// resource window horizontally, it moves below that window instead. In the galaxy view, or
		// when it would reach the messages window, it moves to y = -400, off screen.
		if (x < ResourceWindow.Instance.Bounds.xMax)
		{
			if (Game.Instance.ShowGalaxyView)
			{
				y = -400f;
			}
			else
			{
				y = ResourceWindow.Instance.Bounds.yMax + 15f;
				if (MessagesWindow.Instance.ShouldBeDrawnNextGUIFrame && y + base.Bounds.height > MessagesWindow.Instance.Bounds.yMin)
				{
					y = -400f;
				}
			}
		}
		SetPosition(x, y);
		return true;
	}
}
