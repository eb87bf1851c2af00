using System.Collections.Generic;
using System.Linq;

/***************************************************************
	Class PlanetarySummaryItemDetailWindow
	
	The hover for a ship in the Summary list of friendly ships.
***************************************************************/
public class PlanetarySummaryItemDetailWindow : AbstractZenmevelWindow
{
  public ShipTypeSummary SummaryItem;
  public ShipTypeSummary lastRenderedSummaryItem; // The last rendered shipSummary.

  /// <summary>
  /// Reused between rebuilds; mouseOverLines holds the rendered tooltip and persists across frames
  /// until a rebuild.
  /// </summary>
  private readonly List<TextLine> mouseOverLines = new List<TextLine>(); //ideally, don't recreate a new list for each getter call
  private readonly List<TextLine> workingLines = new List<TextLine>(); //Same as the above

  private PlanetarySummaryItemDetailWindow() : base(WindowOrderTier.Top)
  {
    this.IsPaletteStyleWindow = true;
    this.AllowsDragging = false; //useless, since these aren't true windows
    this.ShouldConsumeMouseClicksWithinThemBeforeGameDoes = false;
  }
  public static PlanetarySummaryItemDetailWindow Instance = new PlanetarySummaryItemDetailWindow();

  protected override void SubclassReinitializeForNewGame()
  {
    // SummaryItem is also nulled after every render, so the hover delegate must set it again each
    // frame to keep the window visible.
    this.SummaryItem = null; //this will hide the window on the next frame
    this.mouseOverLines.Clear();
    this.workingLines.Clear();
    this.lastRenderedSummaryItem = null;
  }

  protected override void SubclassInit()
  {
    // Width is fixed large; only the height follows the content.
    this.SetSize(740, 300); //the huge width is so it doesn't clip-cycle
  }

  public override void PerformPreGUILogic()
  {
    // Shown only in planet view with normal input, while the summary button grid is visible and a
    // hovered item with a prototype is set.
    if (Game.Instance == null
        || Game.Instance.InLobby
        || Game.Instance.IsExportingUnitRelativeChart
        || Game.Instance.RunStatus == RunStatus.GameStart
        || Game.Instance.ShowGalaxyView
        || Game.Instance.InputMode != InputMode.Normal
        || this.SummaryItem == null
        || this.SummaryItem.ProtoType == null
        || ZenmevelGUIManager.Instance.GetHasOpenGameHUDSuppressingWindow()
        || !PlanetarySummaryWindow.Instance.ShouldBeDrawnNextGUIFrame)
    {
      this.ShouldBeDrawnNextGUIFrame = false;
      return;
    }
    //else
    this.ShouldBeDrawnNextGUIFrame = true;
  }
  protected override void SubclassCustomRender(UnityRenderer R)
  {
    if (UnityEngine.Event.current.type != UnityEngine.EventType.Repaint)
      return;

    if (this.SummaryItem == null) return;

    //first, make sure we've got the sprites up top
    if (this.SummaryItem.unitTypes == null
        || Game.Instance.RunStatus == RunStatus.Paused
        || this.SummaryItem.LastRenderGameSecond < Game.Instance.GameSecond)
    {
      // Picks the first player on the local team, or the first off it when the item has had
      // enemies, to look up unit types from; the loop assumes one such player exists.
      Player playerToLookFor = null;
      foreach (Player player in Game.Instance.players)
      {
        if (Player.AreSameTeam(player.Number, Game.Instance.LocalPlayerNumber) == this.SummaryItem.HasEnemySinceReset)
          continue; //shouldn't find an enemy-enemy unit group
        playerToLookFor = player;
        break;
      }
      if (this.SummaryItem.unitTypes == null)
        this.SummaryItem.unitTypes = new List<ForegroundUnitType>();
      else
        this.SummaryItem.unitTypes.Clear();

      // foregroundObjectTypes is read up to the first None entry, which acts as a terminator.
      foreach (ForegroundObjectType type in this.SummaryItem.foregroundObjectTypes)
      {
        if (type == ForegroundObjectType.None)
          break;
        this.SummaryItem.unitTypes.Add(playerToLookFor.UnitTypes[type]);
      }

      // If no types, add the type in proto.
      if (this.SummaryItem.unitTypes.Count <= 0
          && this.SummaryItem.ProtoType != null
          && this.SummaryItem.ProtoType.Type != ForegroundObjectType.None)
      {
        this.SummaryItem.unitTypes.Add(playerToLookFor.UnitTypes[this.SummaryItem.ProtoType.Type]);
      }

      if (this.SummaryItem.IsControlGroup)
      {
        // Sort by name, then by ship level.
        this.SummaryItem.unitTypes.Sort((ForegroundUnitType d1, ForegroundUnitType d2) =>
        {
          int name = d1.ShortName.CompareTo(d2.ShortName); // Name.
          if (name == 0)
            name = d2.ShipLevel.CompareTo(d1.ShipLevel); // ShipLevel, from high to low.
          return name;
        });
      }
      else // Not control group.
      {
        // Sort by ship level, then by name.
        this.SummaryItem.unitTypes.Sort((ForegroundUnitType d1, ForegroundUnitType d2) =>
        {
          int shipLevel = d2.ShipLevel.CompareTo(d1.ShipLevel); // ShipLevel, from high to low.
          if (shipLevel == 0)
            shipLevel = d1.ShortName.CompareTo(d2.ShortName); // Name.
          return shipLevel;
        });
      }
    }

    // The text is rebuilt only when the item changes, a game second passes, or the game is paused;
    // otherwise the cached lines are redrawn.
    if (this.lastRenderedSummaryItem != this.SummaryItem
        || this.SummaryItem.LastRenderGameSecond < Game.Instance.GameSecond
        || Game.Instance.RunStatus == RunStatus.Paused)
    {
      this.SummaryItem.LastRenderGameSecond = Game.Instance.GameSecond;
      this.lastRenderedSummaryItem = this.SummaryItem; //Assign so we don't rerender per frame.
      this.mouseOverLines.Clear();
      if (this.SummaryItem.IsControlGroup)
      {
        // Control group.
        this.mouseOverLines.Add(new TextLine("Nm", Language.ControlGroup + this.SummaryItem.ControlGroupNumber,
                                      FontType.MediumTooltip, ColorMath.DarkSlateGray));
      } else if (this.SummaryItem.ControlGroupNumber == 10) {
        this.mouseOverLines.Add(new TextLine("Nm", Language.CloakedEnemyShips, FontType.MediumTooltip, ColorMath.DarkSlateGray));
      }

      this.workingLines.Clear();
      int maxWidth = 0;
      bool first = true;
      // Add the correct data to the tooltip for EVERY UnitType in the list.
      foreach (ForegroundUnitType unitType in this.SummaryItem.unitTypes) {
        // Blank line between unitTypes.
        if (this.mouseOverLines.Count > 0 && !this.SummaryItem.IsControlGroup)
          this.mouseOverLines.Add(new TextLine(string.Empty, string.Empty, FontType.TinyBold, ColorMath.Black));

        // Get the totals, add a line for each positive one.
		int currentMy = this.SummaryItem.GetMy(unitType.Type);
		int currentAlly = this.SummaryItem.GetAlly(unitType.Type);
		int currentEnemy = this.SummaryItem.GetEnemy(unitType.Type);
		int currentElsewhere = this.SummaryItem.GetElsewhere(unitType.Type);

        // ControlGroup only shows the TypeName and totals in detail.
        if (this.SummaryItem.IsControlGroup) {
          // Get TypeName line.
          TextLine typeNameLine = new TextLine("Nm", unitType.TypeName, FontType.MediumTooltip, ColorMath.SlateGray);
          // Might add it to maxWidth
          if (typeNameLine.TextSize.Width > maxWidth) { maxWidth = typeNameLine.TextSize.Width; }
          // Add it.
          this.mouseOverLines.Add(typeNameLine);
          // Type name lines are tracked so they can all be widened to the widest name plus 40
          // pixels below.
          this.workingLines.Add(typeNameLine);

          this.mouseOverLines.Add(new TextLine("LCt", Language.GroupLocation1 + currentMy.ToString("#,##0"),
                                     FontType.MediumTooltip, ColorMath.YouBlue, false));
          this.mouseOverLines.Add(new TextLine("LCt", Language.GroupLocation2 + currentElsewhere.ToString("#,##0"),
                                     FontType.MediumTooltip, ColorMath.A80Gray, false));

			// The third location line is the sum of here and elsewhere; for 3 here and 5 elsewhere
			// it shows 8.
			this.mouseOverLines.Add(new TextLine("LCt", Language.GroupLocation3 + (currentElsewhere + currentMy).ToString("#,##0"), FontType.MediumTooltip, ColorMath.A40Gray, false));
        } else {
          // Get type details.
          List<TextLine> unitTypeLines = unitType.GetTextLines(R, true);

          // Markers.
          bool typeNameThenType = true;
          bool firstTimeReplaceSpaces = true;
          bool skipIt = true;

          // Add the details. Modify TypeNameLine.
          foreach (TextLine line in unitTypeLines) {
            // skipIt true means the line is added; for every unit type after the first, the skip
            // flags drop the detail lines they cover.
            skipIt = true;

            // Only show duplicate details if they are not supposed to be skipped.
            if (first == false) {
              // Skip all details but the first 'Nm' line.
              if (unitType.SkipDetailsExceptOfFirstIconInPlanetarySummary && line.Descriptor != "Nm")
                skipIt = false;

              // Skip all non-desc details but the first 'Nm' and 'Dsc'lines.
              if (unitType.SkipNonDescriptionDetailsExceptOfFirstIconInPlanetarySummary && line.Descriptor != "Nm" && line.Descriptor != "Dsc")
                skipIt = false;
            }

            // Now add the line, if not skipped.
            if (skipIt)
              this.mouseOverLines.Add(line);
          
            // Totals.
            if (typeNameThenType) {
              // Total reset.
              typeNameThenType = false;
              // With this cleared first, every count line gets the 15 space indent.
              firstTimeReplaceSpaces = false;

              // Add non-zero count strings.
              if (currentMy > 0) {
                this.mouseOverLines.Add(new TextLine("MCt", (firstTimeReplaceSpaces ? string.Empty : "               ") + Language.ShipTotals1 + currentMy.ToString("#,##0"),
                                           FontType.MediumTooltip, ColorMath.YouBlue, firstTimeReplaceSpaces));
                firstTimeReplaceSpaces = false;
              }

              if (currentAlly > 0) {
                this.mouseOverLines.Add(new TextLine("ACt", (firstTimeReplaceSpaces ? string.Empty : "               ") + Language.ShipTotals2 + currentAlly.ToString("#,##0"),
                                           FontType.MediumTooltip, ColorMath.AlliesYellow, firstTimeReplaceSpaces));
                firstTimeReplaceSpaces = false;
              }

              if (currentEnemy > 0) {
                this.mouseOverLines.Add(new TextLine("ECt", (firstTimeReplaceSpaces ? string.Empty : "               ") + Language.ShipTotals3 + (Game.planetarySummary.HasScouts ? currentEnemy.ToString("#,##0") : Language.ShipTotals4),
                                           FontType.MediumTooltip, ColorMath.EnemyRed, firstTimeReplaceSpaces));
                firstTimeReplaceSpaces = false;
              }

              // All zeros, add the seen string.
              if (currentMy == 0 && currentAlly == 0 && currentEnemy == 0 && this.SummaryItem.LastHadGameSecond > 0) {
                UnityEngine.Color color = ColorMath.DarkSlateGray;
                string prefix = string.Empty;

                // Set up default things.
                if (this.SummaryItem.MaxTotalMy > 0) {
                  prefix = Language.ShipTotals1 + "0    ";
                  color = ColorMath.YouBlue;
                } else if (this.SummaryItem.MaxTotalAllies > 0) {
                  prefix = Language.ShipTotals2 + "0    ";
                  color = ColorMath.AlliesYellow;
                } else if (this.SummaryItem.MaxTotalEnemy > 0) {
                  prefix = Language.ShipTotals3 + "0    ";
                  color = ColorMath.EnemyRed;
                }
                // Actually add it.
                this.mouseOverLines.Add(new TextLine("LS", (firstTimeReplaceSpaces ? string.Empty : "               ") + prefix + Language.ShipTotals5 + (Game.Instance.GameSecond - this.SummaryItem.LastHadGameSecond) + Language.ShipTotals6,
                                           FontType.MediumTooltip, color, firstTimeReplaceSpaces));
                firstTimeReplaceSpaces = false; // no longer first.
              }
            }
          } // end foreach.
        } // end non-controlGroup.
        // The first unit type shows its full details; later ones are subject to the skip flags.
        if (first) { first = false; }
      } // end foreach unitType.

	  // Makes them bigger.
      if (maxWidth > 0 && this.workingLines.Count > 0) {
        maxWidth += 40;
        foreach (TextLine tooltipLine in this.workingLines) {
          tooltipLine.TextSize.Width = maxWidth;
        }
        this.workingLines.Clear();
      }

      // Calculate the width.
      int maxLineActualWidth = 0;
      foreach (TextLine tooltipLine in this.mouseOverLines) {
        if (tooltipLine.DropsToNextLine) {
          maxLineActualWidth = tooltipLine.GetLastDisplayActualWidth();
        } else {
          maxLineActualWidth += tooltipLine.GetLastDisplayActualWidth();
        }
      }
    }

    // Rendering.
    int curY = 5;
    int lastHeight = 0;
    foreach (TextLine tooltipLine in this.mouseOverLines) {
      // Cost lines draw their own row and then advance curY by the previous line's height rather
      // than measuring themselves.
      bool hasCostLine = tooltipLine.UnitTypePurposeID == 1 && tooltipLine.UnitType != null;
      if (hasCostLine) {
        tooltipLine.UnitType.RenderCostLine(Game.Instance.renderer, 5, curY, Game.Instance.selectedObjs);
      }
      string text = tooltipLine.DrawnText + tooltipLine.AddedText;
      int width = (int)this.Bounds.width - 10;
      Game.Instance.renderer.DrawGUIText(text, 5, curY, width, 10000, tooltipLine.InnerColor, FontType.MediumTooltip);
      if (hasCostLine) {
        curY += lastHeight;
      } else {
        lastHeight = Game.Instance.renderer.MeasureGUIText(text, width, FontType.MediumTooltip).Height;
        curY += lastHeight;
      }
    }
    this.SetHeight(curY);

    // How far the window would overflow the bottom of the screen.
    int curValue = (int)PlanetarySummaryWindow.Instance.Bounds.yMin + (int)this.Bounds.height - (Game.Instance.ActualHeight - 10);

    int hardcoded_horizontalPlacing;
    // Aligns with the summary window when it fits, otherwise shifts up by the overflow, and pins
    // to y=10 when the shift would go above that.
    if (curValue < 0) {
      hardcoded_horizontalPlacing = (int)PlanetarySummaryWindow.Instance.Bounds.yMin;
    } else if (curValue < (int)PlanetarySummaryWindow.Instance.Bounds.yMin - 10) {
      hardcoded_horizontalPlacing = (int)PlanetarySummaryWindow.Instance.Bounds.yMin - curValue;
    } else {
      hardcoded_horizontalPlacing = 10;
    }

    // Placed 15 pixels to the left of the summary window.
    this.SetPosition(PlanetarySummaryWindow.Instance.Bounds.xMin - this.Bounds.width - 15, hardcoded_horizontalPlacing);
    this.SummaryItem = null; // Wipe it, to trigger rebuild next time around.
  }
}
