/*
 * Draws a top-tier panel that describes a unit type and the tech that unlocks it. Callers set
 * Item, Tech and the two flags, and PerformPreGUILogic shows the window only while Item is set and
 * the game is in ordinary play. The custom render clears Item after drawing, so the panel
 * disappears unless Item is set again for the next frame. The text lines are rebuilt only when one
 * of the four inputs changed since the last rebuild. The window is then resized to the drawn
 * height and placed just above the visible global and buy-or-tech button windows.
 */
using System.Collections.Generic;

public class TechTypeDetailWindow : AbstractZenmevelWindow {
  public ForegroundUnitType Item;
  public Tech Tech;
  public bool ParentButtonIsEnabled;
  public bool IsAlreadyUnlocked;

  private List<TextLine> workingLines;

  /// <summary>
  /// Caches the lines across repaints. They are rebuilt only when an input differs from its
  /// lastRendered copy.
  /// </summary>
  private readonly List<TextLine> mouseOverLines = new List<TextLine>();
  private ForegroundUnitType lastRenderedItem;
  private Tech lastRenderedTech;
  private bool lastRenderedParentButtonIsEnabled;
  private bool lastRenderedIsAlreadyUnlocked;

  private TechTypeDetailWindow() : base(WindowOrderTier.Top) {
    this.IsPaletteStyleWindow=true;
    this.AllowsDragging=false;
    this.ShouldConsumeMouseClicksWithinThemBeforeGameDoes=false;
  }

  public static TechTypeDetailWindow Instance = new TechTypeDetailWindow();
  #region SubclassReinitializeForNewGame
  /// <summary>
  /// Clears the inputs and the cache so a new game cannot reuse lines from the previous one.
  /// </summary>
  protected override void SubclassReinitializeForNewGame() {
    this.Item = null;
    this.Tech = null;
    this.ParentButtonIsEnabled = false;
    this.IsAlreadyUnlocked = false;
    this.workingLines = null;
    this.mouseOverLines.Clear();
    this.lastRenderedItem = null;
    this.lastRenderedTech = null;
    this.lastRenderedParentButtonIsEnabled = false;
    this.lastRenderedIsAlreadyUnlocked = false;
  }
  #endregion

  #region SubclassInit
  protected override void SubclassInit() {
    this.SetSize(740, 300);
  }
  #endregion

  #region PerformPreGUILogic
  public override void PerformPreGUILogic() {
    // Hides the window in the lobby, during chart export, at game start, in galaxy view, with no
    // Item set, or while a HUD-suppressing window is open.
    if (Game.Instance == null || Game.Instance.InLobby || Game.Instance.IsExportingUnitRelativeChart || Game.Instance.RunStatus == RunStatus.GameStart || Game.Instance.ShowGalaxyView || this.Item == null || ZenmevelGUIManager.Instance.GetHasOpenGameHUDSuppressingWindow()) {
      ShouldBeDrawnNextGUIFrame = false;
      return;
    } else {
      ShouldBeDrawnNextGUIFrame = true;
    }
  }
  #endregion

  #region SubclassCustomRender
  protected override void SubclassCustomRender(UnityRenderer R) {
    // Only the repaint event draws. Other GUI events return early, which keeps Item set until the
    // repaint pass clears it.
    if (UnityEngine.Event.current.type != UnityEngine.EventType.Repaint) return;
    if (this.Item == null) return;
    // Inputs are compared by reference for Item and Tech and by value for the flags.
    if (this.lastRenderedItem != this.Item ||
        this.lastRenderedTech != this.Tech ||
        this.lastRenderedParentButtonIsEnabled != this.ParentButtonIsEnabled ||
        this.lastRenderedIsAlreadyUnlocked != this.IsAlreadyUnlocked) {
      this.lastRenderedItem = this.Item;
      this.lastRenderedTech = this.Tech;
      this.lastRenderedParentButtonIsEnabled = this.ParentButtonIsEnabled;
      this.lastRenderedIsAlreadyUnlocked = this.IsAlreadyUnlocked;

      //Store line stats
      this.mouseOverLines.Clear();
      // The unit's own lines are copied below starting at index 1, so its first line is replaced
      // by the four header lines added here.
      workingLines = this.Item.GetTextLines(R, false);
      this.mouseOverLines.Add(new TextLine(string.Empty, this.Tech.NameFull+(this.IsAlreadyUnlocked?Language.AlreadyUnlocked:string.Empty), FontType.MediumTooltip, ColorMath.DarkMagenta));
      // TechType.None shows "---" instead of a prerequisite name.
      this.mouseOverLines.Add(new TextLine(string.Empty, Language.Prereq+(this.Tech.Prerequisite == TechType.None ? "---" : DatabaseContent.TechPrototypes[this.Tech.Prerequisite].NameFull), FontType.MediumTooltip, ColorMath.YouBlue));
      // Shows the effective ship cap when the unit uses one and the unlimited text otherwise,
      // followed by the text for before or after unlocking.
      this.mouseOverLines.Add(new TextLine(string.Empty, (Item.UsesShipCap ? this.Item.EffectiveShipCap.ToString() : Language.Unlimited)+(this.IsAlreadyUnlocked ? Language.AvailPostLock : Language.AvailPreLock), FontType.MediumTooltip, ColorMath.YouBlue));
      this.mouseOverLines.Add(new TextLine(string.Empty, this.Item.TypeName+Language.ShipDetails, FontType.MediumTooltip, ColorMath.SlateGray));
      for (int i=1;i<this.workingLines.Count;i++) this.mouseOverLines.Add(this.workingLines[i]);
      int height = 0;
      int width = 0;
      foreach (TextLine line in this.mouseOverLines) {
        height += line.TextSize.Height;
        if (line.TextSize.Width>width) width=line.TextSize.Width;
      }
      height += this.mouseOverLines[0].TextSize.Height*2;

      int boundaryBelowWhichWeDoNotPermitRenderingLongerLists = Game.Instance.BaseInfoY - 10;
      int ourActualYWeInitiallyUseToDetectIssues = boundaryBelowWhichWeDoNotPermitRenderingLongerLists - height;
      int ourActualYWeStartRenderingAt = ourActualYWeInitiallyUseToDetectIssues + this.mouseOverLines[0].TextSize.Height;
    }

    //Render
    int permYIter = 5;
    int lineHeight = 0;
    int lineIndex = 0;
    int knowledgeCostY = 0;
    foreach (TextLine line in this.mouseOverLines) {
      // A cost line has purpose ID 1 and a unit type. It draws the unit's cost row at the current
      // y, then advances by the last measured text height instead of measuring itself.
      bool isUnitCostLine = line.UnitTypePurposeID == 1 && line.UnitType != null;
      if (isUnitCostLine) {
        line.UnitType.RenderCostLine(Game.Instance.renderer, 5, permYIter, Game.Instance.selectedObjs);
      }

      string addText = line.DrawnText + line.AddedText;
      int maxWidth = (int)this.Bounds.width-10;
      Game.Instance.renderer.DrawGUIText(addText, 5, permYIter, maxWidth, 10000, line.InnerColor, FontType.MediumTooltip);
      if (!isUnitCostLine) {
        lineHeight = Game.Instance.renderer.MeasureGUIText(addText, maxWidth, FontType.MediumTooltip).Height;
        if (lineIndex == 0) {
          knowledgeCostY = permYIter + lineHeight;
          permYIter += lineHeight * 2;
        } else if (lineIndex == 2) {
          permYIter += lineHeight * 2;
        } else {
          permYIter += lineHeight;
        }
      } else {
        permYIter += lineHeight;
      }
      lineIndex++;
    }

    // The knowledge cost is drawn only when the icon texture is loaded. The icon sits 10 pixels
    // above the text's y.
    if (Game.knowledgeImageSmall.Texture != null) {
      Game.Instance.renderer.DrawGUIImage(Game.knowledgeImageSmall, 5, knowledgeCostY - 10);
      // "#,###0" adds group separators, so 12345 is shown as 12,345.
      Game.Instance.renderer.DrawGUIText(Language.ReqKnowledge + this.Tech.PurchaseCost.ToString("#,###0"), 5 + Game.knowledgeImageSmall.ImageSize + 2, knowledgeCostY, 10000, 10000, ColorMath.KnowledgeOuter, FontType.MediumInfo);
    }

    // The height becomes the final y after the last line.
    this.SetHeight(permYIter);
    // Starts 10 pixels above the screen bottom and moves up to 15 pixels above the top of any
    // drawn Global or BuyOrTech button window. For example, a 1080-high screen with such a window
    // at y 900 gives 885.
    float bottomExtremity = Game.Instance.ActualHeight - 10f;
    foreach (GameButtonWindow window in GameButtonWindow.Instances) {
      if (!window.ShouldBeDrawnNextGUIFrame) continue;

      switch (window.GameButtonCategory) {
        case GameButtonCategory.Global:
        case GameButtonCategory.BuyOrTech:
          if (window.Bounds.yMin - 15f < bottomExtremity)
            bottomExtremity = window.Bounds.yMin - 15f;
          break;
      }
    }
    // The left edge stays at 10, and the panel's bottom lands on bottomExtremity.
    this.SetPosition(10f, bottomExtremity - (int)Bounds.height);

    //Have to refresh next pass, this is a only-while-being-drawn window
    this.Item = null;
  }
  #endregion
}
