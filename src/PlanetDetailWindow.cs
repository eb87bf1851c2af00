/*
 * Shows a hover tooltip summarizing the planet under the mouse in the galaxy view. Each frame
 * PerformPreGUILogic decides from game state whether the window is shown. On Repaint events,
 * SubclassCustomRender asks the hovered planet for its summary lines and draws them top to bottom.
 * Lines tagged "IST" or "ISB" also get a row of unit icons with counts above their text. The
 * window is then resized to fit the content and pinned near the bottom of the screen, moving to
 * the right edge when the mouse is near the left.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/***************************************************************
	Class PlanetDetailWindow

	The hover summary that tells you what a planet contains.
***************************************************************/
public class PlanetDetailWindow : AbstractZenmevelWindow
{
  /// <summary>
  /// Only the width is fixed; the starting height of 300 is replaced by SetHeight on every render.
  /// </summary>
  public const int PLANETARY_SUMMARY_WIDTH = 450;

  /// <summary>
  /// The constructor is private, so the static Instance is the only window; clicks inside it still
  /// reach the game.
  /// </summary>
  private PlanetDetailWindow() : base(WindowOrderTier.Top)
  {
    this.IsPaletteStyleWindow = true;
    this.AllowsDragging = false; //useless, since these aren't true windows
    this.ShouldConsumeMouseClicksWithinThemBeforeGameDoes = false;
  }
  public static PlanetDetailWindow Instance = new PlanetDetailWindow();

  protected override void SubclassReinitializeForNewGame()
  {
  }

  protected override void SubclassInit()
  {
    this.SetSize(PLANETARY_SUMMARY_WIDTH, 300); 
  }

  public override void PerformPreGUILogic()
  {
    // The tooltip is hidden if any one of these holds, including while the minimap was drawn last
    // frame; otherwise it is shown.
    if (Game.Instance == null
        || Game.Instance.InLobby
        || Game.Instance.RunStatus == RunStatus.GameStart
        || Game.Instance.IsExportingUnitRelativeChart
        || !Game.Instance.ShowGalaxyView
        || Game.Instance.HoverPlanet == null
        || ZenmevelGUIManager.Instance.GetHasOpenGameHUDSuppressingWindow()
        || Game.miniMap.DrewMiniMapLastFrame)
    {
      this.ShouldBeDrawnNextGUIFrame = false;
      return;
    }
    //else
    this.ShouldBeDrawnNextGUIFrame = true;
  }
  protected override void SubclassCustomRender(UnityRenderer R)
  {
    // Non-Repaint IMGUI events return early, so the trays and text are drawn once per repaint.
    if (UnityEngine.Event.current.type != EventType.Repaint)
      return;

    // HoverPlanet is read again here because it can be null by render time even after the pre-GUI
    // check.
    if (Game.Instance.HoverPlanet == null)
    {
      return;
    }

    // Write the planet details.
    List<TextLine> lines = Game.Instance.HoverPlanet.GetPlanetSummary(Game.Instance.renderer);
    // curX only offsets the icon trays; text lines are always drawn at x 5.
    int curY = 5;
    int curX = 5;
    for (int i = 0; i < lines.Count; i++)
    {
      TextLine line = lines[i];
      // This resets on each line, so every tray starts at the left margin.
      int relX_iconTray = 0;
      switch (line.Descriptor)
      {
        // Each icon advances x by its ImageSize plus 4, so 32-pixel icons land at x 5, 41 and 77;
        // after the tray, y moves down a fixed 40.
        case "IST":
          {
            if (Game.Instance.HoverPlanet.IntelSummaryTopList.Count > 0)
            {
              // A: Iterate through the tray.
              for (int itemIndex = 0; itemIndex < Game.Instance.HoverPlanet.IntelSummaryTopList.Count; itemIndex++)
              {
                ForegroundObjectAnimatorDisplay fgAnim = Game.Instance.HoverPlanet.IntelSummaryTopList[itemIndex];

                // A.1) Render the image.
                Game.Instance.renderer.DrawGUIImage(fgAnim.Animator.FarZoomImageSmall, curX + relX_iconTray, curY);

                // A.2) Render the tray border.
                Game.Instance.renderer.DrawGUIImage(fgAnim.Animator.FarZoomBorderImageSmall, curX + relX_iconTray, curY);

                // A.3) Render the quantity.
                Game.Instance.renderer.DrawGUITextWithBox("x" + fgAnim.Count, curX + relX_iconTray, curY + 1,
                                                          10000, ColorMath.White, FontType.TinyBold, 6);

                // A.9) Increment by 4 pixels + image width.
                relX_iconTray += fgAnim.Animator.FarZoomImageSmall.ImageSize + 4;
              }

              // B) Move Y down, due to icon tray.
              curY += 40;
            }
            break;
          }
        case "ISB":
          {
            //Same thing as above
            if (Game.Instance.HoverPlanet.IntelSummaryBottomList.Count > 0)
            {
              for (int itemIndex = 0; itemIndex < Game.Instance.HoverPlanet.IntelSummaryBottomList.Count; itemIndex++)
              {
                ForegroundObjectAnimatorDisplay fgAnim = Game.Instance.HoverPlanet.IntelSummaryBottomList[itemIndex];
                Game.Instance.renderer.DrawGUIImage(fgAnim.Animator.FarZoomImageSmall, curX + relX_iconTray, curY);
                Game.Instance.renderer.DrawGUIImage(fgAnim.Animator.FarZoomBorderImageSmall, curX + relX_iconTray, curY);
                Game.Instance.renderer.DrawGUITextWithBox("x" + fgAnim.Count, curX + relX_iconTray, curY + 1,
                                                          10000, ColorMath.White, FontType.TinyBold, 6);
                relX_iconTray += fgAnim.Animator.FarZoomImageSmall.ImageSize + 4;
              }
              curY += 40;
            }
            break;
          }
      }

      // Draw it.
      string text = line.DrawnText + line.AddedText;
      // This leaves a 5-pixel margin on each side of the window.
      int width = (int)this.Bounds.width - 10;
      Game.Instance.renderer.DrawGUIText(text, 5, curY, width, 10000, line.InnerColor, FontType.MediumTooltip);
      // The measured wrapped height is added, so a line that wraps pushes later lines down.
      curY += Game.Instance.renderer.MeasureGUIText(text, width, FontType.MediumTooltip).Height;
    }

    // Resize it.
    this.SetHeight(curY + 8);

    // Correct placement of the planetary summary tooltip.
    int windowStartY = Game.Instance.ActualHeight - 10 - (int)this.Bounds.height; //10 pixel distance above screen edge hardcoded
    // windowStartY uses the height set just above, putting the bottom edge 10 pixels above the
    // screen bottom; x defaults to 10.
    int paddingLeft = 10; //10 pixel hardcoded padding
    // With a width of 450, a mouse x below 550 moves the window to x = ActualWidth - 460, against
    // the right edge.
    if (ZenmevelMouseInput.NonGUIInstance.ScreenPoint.X < (int)this.Bounds.width + 100) // 100 = hardcoded
    {
      paddingLeft = Game.Instance.ActualWidth - 10 - (int)this.Bounds.width;
    }
    this.SetPosition(paddingLeft, windowStartY);
  }
}
