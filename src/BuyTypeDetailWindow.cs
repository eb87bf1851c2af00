/*
 * Shows the detail tooltip for a unit type being bought or placed during a game. Callers assign
 * Item along with the template, placement and button-state flags, and PerformPreGUILogic shows the
 * window while Item is set. The render rebuilds the filtered text lines only when one of those
 * inputs changes, draws them and sizes the window. It places the window in the bottom-right corner
 * for the reference tab, or else above the buy buttons. The render clears Item at its end, so a
 * caller must set it again before the next pre-logic check or the window hides.
 */
using System.Collections.Generic;
using System;
using System.Reflection.Emit;
using System.CodeDom;
using System.CodeDom.Compiler;
using Ionic.Zip;
using System.Security.Cryptography;
using Lidgren.Network;

public class BuyTypeDetailWindow : AbstractZenmevelWindow
{
    private BuyTypeDetailWindow()
            : base(WindowOrderTier.Top)
    {
        this.IsPaletteStyleWindow = true;
        this.AllowsDragging = false;
        this.ShouldConsumeMouseClicksWithinThemBeforeGameDoes = false;
    }
    public static BuyTypeDetailWindow Instance = new BuyTypeDetailWindow();
    /// <summary>
    /// Set by callers on each frame the tooltip should show, and cleared at the end of each repaint
    /// render.
    /// </summary>
    public ForegroundUnitType Item;
    /// <summary>
    /// Index into Item.ModularShipTemplates; -1 adds no template line.
    /// </summary>
    public int TemplateIndex = -1;
    public bool IsForShipPlacement;
    public bool ParentButtonIsEnabled;
    public bool AreAllButtonsDisabled;
    /// <summary>
    /// workingLines holds the unit type's lines plus any added "tmp" lines; mouseOverLines is the
    /// filtered subset that actually gets drawn.
    /// </summary>
    private List<TextLine> workingLines = new List<TextLine>();
    private List<TextLine> mouseOverLines = new List<TextLine>();
    /// <summary>
    /// The lastRendered fields hold the inputs of the last rebuild; any mismatch triggers a new
    /// rebuild.
    /// </summary>
    private ForegroundUnitType lastRenderedItem;
    private int lastRenderedTemplateIndex = -1;
    private bool lastRenderedIsForShipPlacement;
    private bool lastRenderedParentButtonIsEnabled;
    private bool lastRenderedAreAllButtonsDisabled;
    private bool lastRenderedForReferenceTab;
    /// <summary>
    /// Resets the inputs and cached lines so the first render in a new game rebuilds from scratch.
    /// </summary>
    protected override void SubclassReinitializeForNewGame()
    {
        this.Item = null;
        this.TemplateIndex = -1;
        this.IsForShipPlacement = false;
        this.ParentButtonIsEnabled = false;
        this.AreAllButtonsDisabled = false;
        this.workingLines.Clear();
        this.mouseOverLines.Clear();
        this.lastRenderedItem = null;
        this.lastRenderedTemplateIndex = -1;
        this.lastRenderedIsForShipPlacement = false;
        this.lastRenderedParentButtonIsEnabled = false;
        this.lastRenderedAreAllButtonsDisabled = false;
    }
    #region Init
    protected override void SubclassInit()
    {
        this.SetSize(740, 300);
    }
    #endregion

    #region Prelogic
    public override void PerformPreGUILogic()
    {
        // Hidden in the lobby, during chart export, at game start, in galaxy view or with no Item.
        // A HUD-suppressing window hides it too, unless InGameStatsWindow is showing, which is the
        // reference-tab case.
        if (Game.Instance == null || Game.Instance.InLobby || Game.Instance.IsExportingUnitRelativeChart
            || Game.Instance.RunStatus == RunStatus.GameStart || Game.Instance.ShowGalaxyView || this.Item == null
            || (ZenmevelGUIManager.Instance.GetHasOpenGameHUDSuppressingWindow() && !InGameStatsWindow.Instance.ShouldBeDrawnNextGUIFrame))
        {
            this.ShouldBeDrawnNextGUIFrame = false;
        }
        else
        {
            this.ShouldBeDrawnNextGUIFrame = true;
        }
    }
    #endregion

    #region Render
    protected override void SubclassCustomRender(UnityRenderer R)
    {
        if (UnityEngine.Event.current.type != UnityEngine.EventType.Repaint)
            return;

        //these are not necessarily the lines that we'll render; we might filter
        //more in various places
        if (this.Item == null)
            return;

        // forReferenceTab is true while InGameStatsWindow is drawn; it changes how locked items
        // read and where the window goes.
        bool forReferenceTab = InGameStatsWindow.Instance.ShouldBeDrawnNextGUIFrame;

        //track these various intermediary vars, because we re-render when we 
        //resize, and we need to re-filter base upon them
        if (this.lastRenderedItem != this.Item
            || this.lastRenderedTemplateIndex != this.TemplateIndex
            || this.lastRenderedIsForShipPlacement != this.IsForShipPlacement
            || this.lastRenderedParentButtonIsEnabled != this.ParentButtonIsEnabled
            || this.lastRenderedAreAllButtonsDisabled != this.AreAllButtonsDisabled
            || this.lastRenderedForReferenceTab != forReferenceTab)
        {
            this.lastRenderedItem = this.Item;
            this.lastRenderedTemplateIndex = this.TemplateIndex;
            this.lastRenderedIsForShipPlacement = this.IsForShipPlacement;
            this.lastRenderedParentButtonIsEnabled = this.ParentButtonIsEnabled;
            this.lastRenderedAreAllButtonsDisabled = this.AreAllButtonsDisabled;
            this.lastRenderedForReferenceTab = forReferenceTab;

            List<ForegroundObject> sels = Game.Instance.selectedObjs;

                int maxWidth = 550;

                this.mouseOverLines.Clear();

                this.workingLines = this.Item.GetTextLines(R, false);

                int prepassY = 0;

                // Extra hint lines use the "tmp" descriptor, which keeps them visible in every
                // mode.
                if (this.Item.CanAutoPlaceAtPlanet)
                {
                    this.workingLines.Add(new TextLine("tmp", Language.CtrlClickBuild1 + this.Item.TypeName + Language.CtrlClickBuild2, 
                        FontType.MediumTooltip, ColorMath.DarkBlue));
                }

                // The template line needs an index inside the template array; -1 or an
                // out-of-range index adds nothing.
                if (this.TemplateIndex != -1 && this.Item.ModularShipTemplates != null && this.TemplateIndex < this.Item.ModularShipTemplates.Length)
                {
                    ModularShipTemplate template = this.Item.ModularShipTemplates[this.TemplateIndex];
                    this.workingLines.Add(new TextLine("tmp", Language.ModularShipTemplate + ": " + template.DisplayName + "\n" + template.Description, 
                        FontType.MediumTooltip, ColorMath.DarkBlue));
                }

                if (this.IsForShipPlacement)
                {
                    // The placement failure reason appears only when placement mode is red and the
                    // reason string is not empty.
                    if (Game.Instance.LastShipPlacementModeRed)
                    {
                        if (Game.Instance.LastShipPlacementModeRedReason != string.Empty)
                        {
                            this.workingLines.Add(new TextLine("tmp", Language.CannotPlace + Game.Instance.LastShipPlacementModeRedReason, 
                                FontType.MediumTooltip, ColorMath.DarkRed));
                        }
                    }
                }

                switch (this.Item.Type)
                {
                    case ForegroundObjectType.EnergyReactor:
                    case ForegroundObjectType.EnergyReactorII:
                    case ForegroundObjectType.EnergyReactorIII:
                        // Counts the local player's existing reactors of this exact type on the
                        // current planet.
                        int numberOfExistingBuildingsOfTypeAtThisPlanetForLocalPlayer = 0;
                        int energyProductionForThisPlanet = this.Item.EnergyProduction;
                        Player localPlayer = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                        foreach (ForegroundObject fgo in localPlayer.EnergyProducers)
                        {
                            if (fgo.Type != this.Item.Type)
                                continue;
                            if (fgo.CurrentPlanet != Game.Instance.CurrentPlanet)
                                continue;
                            numberOfExistingBuildingsOfTypeAtThisPlanetForLocalPlayer++;
                        }

                        switch (this.Item.Type)
                        {
                            case ForegroundObjectType.EnergyReactor:
                                for (int i = 0; i < numberOfExistingBuildingsOfTypeAtThisPlanetForLocalPlayer; i++)
                                {
                                    energyProductionForThisPlanet = (energyProductionForThisPlanet * 8) / 10;
                                }
                                break;
                            case ForegroundObjectType.EnergyReactorII:
                                for (int i = 0; i < numberOfExistingBuildingsOfTypeAtThisPlanetForLocalPlayer; i++)
                                {
                                    energyProductionForThisPlanet = (energyProductionForThisPlanet * 6) / 10;
                                }
                                break;
                            case ForegroundObjectType.EnergyReactorIII:
                                for (int i = 0; i < numberOfExistingBuildingsOfTypeAtThisPlanetForLocalPlayer; i++)
                                {
                                    energyProductionForThisPlanet = (energyProductionForThisPlanet * 2) / 10;
                                }
                                break;
                        }

                        // Output is floored at a tenth of the base; e.g. type III with two
                        // existing goes 1000, 200, 40, then is raised to 100.
                        if (energyProductionForThisPlanet < this.Item.EnergyProduction / 10)
                            energyProductionForThisPlanet = this.Item.EnergyProduction / 10;

                        // The low-efficiency line appears only when output is below the base, so
                        // the first reactor on a planet adds none.
                        if (energyProductionForThisPlanet < this.Item.EnergyProduction)
                        {
                            this.workingLines.Add(new TextLine("tmp", Language.LowEfficiencyA1 + energyProductionForThisPlanet.ToString("#,##0") + Language.LowEfficiencyA2,
                                FontType.MediumTooltip, ColorMath.Maroon));
                        }
                        break;
                }

                foreach (TextLine line in this.workingLines)
                {
                    //filter out the various things we don't need or want for mousing over,
                    //as well as for ship tooltips for instances where
                    //we don't have valid data which we can gather
                    switch (line.Descriptor)
                    {
                        // The name line gets the ships-in-service text in AddedText, which the
                        // draw loop appends; with a ship cap it reads as used count,
                        // ShipsInService1, cap, ShipsInService2.
                        case "Nm":
                            //have the buy limit be the current local player's cap
                            if (this.ParentButtonIsEnabled)
                            {
                                //For multiple selection, we need to keep track of how many this player has and no more
                                int capForThisPlayer;
                                // If the first selected object asks for the local player's cap,
                                // the non-sim local count is used; otherwise ShipCapUsed, or 0
                                // when PlayerNumber is below 0.
                                if (sels != null && sels.Count > 0 && sels[0].UnitData.NeedToDisplayLocalPlayerShipCapOnBuyUI)
                                {
                                    capForThisPlayer = this.Item.ShipCapUsedByLocalPlayer_NonSimOnly;
                                }
                                else
                                {
                                    if (this.Item.PlayerNumber >= 0)
                                    {
                                        capForThisPlayer = this.Item.ShipCapUsed;
                                    }
                                    else
                                    {
                                        capForThisPlayer = 0;
                                    }
                                }

                                line.AddedText = "                    ("
                                    + (this.Item.UsesShipCap ? capForThisPlayer + Language.ShipsInService1 + this.Item.EffectiveShipCap : capForThisPlayer.ToString())
                                    + Language.ShipsInService2;
                            }
                            else
                            {
                                // For a disabled button there is no suffix on the reference tab or
                                // when all buttons are disabled; otherwise the Locked label is
                                // shown.
                                if (forReferenceTab)
                                {
                                    line.AddedText = string.Empty;
                                }
                                else
                                {
                                    line.AddedText = this.AreAllButtonsDisabled ? string.Empty : Language.Locked;
                                }
                            }
                            break;
                        case "tmp":
                            //always render these items
                            break;
                        default:
                            // During ship placement, lines other than "Nm" and "tmp" are skipped
                            // in this pass.
                            if (this.IsForShipPlacement)
                                continue;
                            break;
                    }
                    prepassY += line.TextSize.Height;
                    if (line.TextSize.Width > maxWidth)
                        maxWidth = line.TextSize.Width;
                }

                int baseY = Game.Instance.BaseInfoY - 10;
                int startY = baseY - prepassY;
                int currentY = startY;

                foreach (TextLine line in this.workingLines)
                {
                    switch (line.Descriptor)
                    {
                        case "Nm":
                        case "tmp":
                            //allow these to be rendered at mouseover
                            break;
                        default:
                            if (this.IsForShipPlacement)
                                continue;
                            break;
                    }
                    this.mouseOverLines.Add(line);
                }
                // Drops trailing "tmp" lines from workingLines; mouseOverLines keeps its own
                // references to them, so they are still drawn.
                while (this.workingLines[workingLines.Count - 1].Descriptor == "tmp")
                    this.workingLines.RemoveAt(workingLines.Count - 1);

        }
        int currentY2 = 5;
        int lastLineHeight = 0;

        foreach (TextLine line in this.mouseOverLines)
        {
            string text = line.DrawnText + line.AddedText;
            // Buy cost lines draw the graphical cost row through RenderCostLine and also draw
            // their text at the same Y.
            bool isBuyCosts = line.UnitTypePurposeID == 1 && line.UnitType != null;
            if (isBuyCosts)
            {
                line.UnitType.RenderCostLine(Game.Instance.renderer, 5, currentY2, Game.Instance.selectedObjs);
            }

            int width = (int)this.Bounds.width - 10;
            Game.Instance.renderer.DrawGUIText(text, 5, currentY2, width, 10000, line.InnerColor, FontType.MediumTooltip);

            // Cost lines advance by the previous line's measured height rather than their own;
            // e.g. after an 18-pixel line they advance 18, and as the first line they advance 0.
            if (isBuyCosts)
            {
                currentY2 += lastLineHeight;
            }
            else
            {
                ZenmevelSize size = Game.Instance.renderer.MeasureGUIText(text, width, FontType.MediumTooltip);
                lastLineHeight = size.Height;
                currentY2 += lastLineHeight;
            }
        }

        // The window height equals the final Y, which includes 5 pixels of top padding.
        SetHeight(currentY2);

        if (forReferenceTab)
        {
            // On the reference tab the window sits in the bottom-right corner with a 10-pixel
            // margin.
            this.SetPosition(Game.Instance.ActualWidth - 10 - (int)this.Bounds.width,
                            Game.Instance.ActualHeight - 10 - (int)this.Bounds.height);
        }
        else
        {
            // Otherwise the window sits at x 10, 15 pixels above the highest visible Global,
            // BuyOrTech or BuyQueue button, or 10 pixels above the screen bottom when none is
            // visible.
            float highestButtonY = Game.Instance.ActualHeight - 10;
            foreach (GameButtonWindow gbw in GameButtonWindow.Instances)
            {
                if (!gbw.ShouldBeDrawnNextGUIFrame)
                    continue;

                switch (gbw.GameButtonCategory)
                {
                    case GameButtonCategory.Global:
                    case GameButtonCategory.BuyOrTech:
                    case GameButtonCategory.BuyQueue:
                        if (gbw.Bounds.yMin - 15 < highestButtonY)
                            highestButtonY = gbw.Bounds.yMin - 15;
                        break;
                }
            }

            this.SetPosition(10, highestButtonY - (int)this.Bounds.height);
        }

        // Consumes the request: callers must set Item again for the window to stay visible next
        // frame.
        this.Item = null;
    }
    #endregion
}
