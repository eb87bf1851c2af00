/*
 * Shows a lobby tooltip panel listing a bonus ship prototype's stats. Callers set
 * BonusShipPrototype. PerformPreGUILogic shows the window only in the lobby while LobbyOptions is
 * visible and a prototype is set. The custom render draws the filtered text lines top to bottom,
 * resizes the window to fit and pins it to the top-left corner of LobbyOptions.
 */
using System.Collections.Generic;
using System.Reflection.Emit;
using System.CodeDom;
using System.CodeDom.Compiler;
using Ionic.Zip;
using System.Security.Cryptography;
using Lidgren.Network;

public class BonusShipTypeDetailWindow : AbstractZenmevelWindow
{
    private BonusShipTypeDetailWindow()
            : base(WindowOrderTier.Top)
    {
        this.IsPaletteStyleWindow = true;
        this.AllowsDragging = false;
        this.ShouldConsumeMouseClicksWithinThemBeforeGameDoes = false;
    }
    public static BonusShipTypeDetailWindow Instance = new BonusShipTypeDetailWindow();
    public ForegroundObject BonusShipPrototype;
    private ForegroundObject lastRenderedBonusShipPrototype;
    private List<TextLine> mouseOverLines = new List<TextLine>();
    /// <summary>
    /// Clears the prototype and the cached lines so nothing carries over into a new game.
    /// </summary>
    protected override void SubclassReinitializeForNewGame()
    {
        this.BonusShipPrototype = null;
        this.mouseOverLines.Clear();
        this.lastRenderedBonusShipPrototype = null;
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
        if (Game.Instance == null || !Game.Instance.InLobby || this.BonusShipPrototype == null || !LobbyOptions.Instance.ShouldBeDrawnNextGUIFrame)
        {
            this.ShouldBeDrawnNextGUIFrame = false;
        }
        else
        {
            this.ShouldBeDrawnNextGUIFrame = true;
        }
    }
    protected override void SubclassCustomRender(UnityRenderer R)
    {
        // Draws only on Repaint events, so layout and input passes do no work.
        if (UnityEngine.Event.current.type != UnityEngine.EventType.Repaint)
            return;

        //these are not necessarily the lines that we'll render; we might filter
        //more in various places
        if (this.BonusShipPrototype == null)
            return;

        // Rebuilds the line cache when the prototype differs from lastRenderedBonusShipPrototype,
        // dropping lines whose descriptor is "St" or "Wr".
        if (this.lastRenderedBonusShipPrototype != this.BonusShipPrototype)
        {
            List<TextLine> lines = this.BonusShipPrototype.UnitData.GetTextLines(Game.Instance.renderer, false);

            //now filter out the ones that we should not include for tooltips
            mouseOverLines.Clear();
            foreach (TextLine line in lines)
            {
                if (line.Descriptor == "St" || line.Descriptor == "Wr")
                    continue;

                this.mouseOverLines.Add(line);
            }
        }

        int currentY = 5;
        foreach (TextLine line in mouseOverLines)
        {
            string text;
            // Lines with purpose ID 1 show the unit type's cost string instead of their own text.
            if (line.UnitTypePurposeID == 1)
            {
                text = line.UnitType.GetCostLineAsString();
            }
            else
            {
                text = line.DrawnText + line.AddedText;
            }

            int width = (int)this.Bounds.width - 10;
            Game.Instance.renderer.DrawGUIText(text, 5, currentY, width, 10000, line.InnerColor, FontType.MediumTooltip);

            // Each line advances Y by its measured wrapped height, starting at 5, and the final Y
            // becomes the window height; e.g. lines of 18, 36 and 18 give 77.
            ZenmevelSize size = Game.Instance.renderer.MeasureGUIText(text, width, FontType.MediumTooltip);
            currentY += size.Height;
        }

        SetHeight(currentY);

        this.SetPosition(LobbyOptions.Instance.Bounds.xMin, LobbyOptions.Instance.Bounds.yMin);
    }
    #endregion
}
