/*
 * Shows a hover tooltip for the unit under the cursor. PerformPreGUILogic decides each frame
 * whether the window is drawn. SubclassCustomRender takes the unit type's text lines, or a single
 * cloaked notice, and adds live status to the "Nm" line. It then measures the lines, builds a
 * bottom line of health, engine and movement state, sends debug and damage text to the GUI
 * manager's next tooltip, and draws the lines while stacking their heights into the window height.
 * SubclassPreRender then pins the window to the bottom-left corner using that height. The static
 * working lists and the debug buffer are reused on every render and are cleared on a new game.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Top-tier palette window with one shared instance; it is drawn above other windows and cannot be
/// dragged.
/// </summary>
public class ShipDetailWindow : AbstractZenmevelWindow
{
    /// <summary>
    /// The constructor is private, so Instance is the only object of this class.
    /// </summary>
    private ShipDetailWindow()
        : base(WindowOrderTier.Top)
    {
        this.IsPaletteStyleWindow = true;
        this.AllowsDragging = false;
        // Lets clicks through this tooltip reach the game.
        this.ShouldConsumeMouseClicksWithinThemBeforeGameDoes = false;
    }

    public static ShipDetailWindow Instance = new ShipDetailWindow();

    /// <summary>
    /// Debug text is appended here piece by piece with chained Add calls and then handed to the
    /// tooltip as one string.
    /// </summary>
    private ZenmevelCharacterBuffer debugInfoForTooltipBuffer = new ZenmevelCharacterBuffer();

    private static readonly Dictionary<ForegroundUnitType, int> workingCountByUnitType = new Dictionary<ForegroundUnitType, int>();
    /// <summary>
    /// This static list is handed out as the line list for cloaked units, so its contents are only
    /// valid until the next render clears it.
    /// </summary>
    private static List<TextLine> workingLines = new List<TextLine>();
    #region SubclassReinitializeForNewGame

    /// <summary>
    /// Empties the shared collections and buffer so nothing from the previous game carries over.
    /// </summary>
    protected override void SubclassReinitializeForNewGame()
    {
        workingCountByUnitType.Clear();
        workingLines.Clear();
        debugInfoForTooltipBuffer.Clear();
    }

    #endregion

    #region SubclassInit

    /// <summary>
    /// The width of 740 matters, because render wraps each line at Bounds.width - 10, which is 730.
    /// The height of 300 is only a start value, since render replaces it with SetHeight.
    /// </summary>
    protected override void SubclassInit()
    {
        this.SetSize(740, 300);
    }

    #endregion

    #region PerformPreGUILogic

    /// <summary>
    /// Each of these checks can hide the tooltip for the frame. Passing them all also means render
    /// can read objectWithCursorOver as non-null on entry.
    /// </summary>
    public override void PerformPreGUILogic()
    {
        // Hidden while the cursor is over or just left a GUI window, or while another detail
        // window, the minimap or a non-normal input mode owns the cursor.
        if (Game.Instance == null || Game.Instance.InLobby || Game.Instance.RunStatus == RunStatus.GameStart || Game.Instance.IsExportingUnitRelativeChart ||
            ZenmevelMouseInput.NonGUIInstance.InsideGUIWindow || ZenmevelMouseInput.NonGUIInstance.PreviousUpdateWasInsideGUIWindow || Game.Instance.ShowGalaxyView ||
            Game.Instance.objectWithCursorOver == null || ZenmevelGUIManager.Instance.GetHasOpenGameHUDSuppressingWindow() || BuyTypeDetailWindow.Instance.ShouldBeDrawnNextGUIFrame ||
            TechTypeDetailWindow.Instance.ShouldBeDrawnNextGUIFrame || Game.miniMap.DrewMiniMapLastFrame || Game.Instance.InputMode != InputMode.Normal)
        {
            this.ShouldBeDrawnNextGUIFrame = false;
            return;
        }
        this.ShouldBeDrawnNextGUIFrame = true;
    }

    #endregion

    #region SubclassCustomRender

    /// <summary>
    /// Runs only while the window is drawn. The order matters: lines are decorated and measured
    /// first, then the bottom line is built, then the lines are drawn and the height is set, and
    /// finally any inserted line is removed.
    /// </summary>
    protected override void SubclassCustomRender(UnityRenderer R)
    {
        /*Custom tooltip*/
        if (Game.Instance.InputMode != InputMode.Normal)
            return;

        // A hovered button, no hovered object, or test mode skips the whole tooltip, and the
        // window keeps its last height.
        if (!Game.Instance.HadButtonMouseOver && Game.Instance.objectWithCursorOver != null && !Game.Instance.TestMode)
        {
            // A cloaked unit on the local player's own team is still shown in full; only other
            // teams see the notice.
            var cloaked = false;

            //If cloaked except for us, merely display "cloaked"
            if (Game.Instance.objectWithCursorOver.CloakingLevel != CloakingLevel.None &&
                (!Player.AreSameTeam(Game.Instance.objectWithCursorOver.PlayerNumber, Game.Instance.LocalPlayerNumber)))
                cloaked = true;

            // Starts true only when something is selected, because the damage range later is
            // computed over selectedObjs.
            var showOffensiveData = Game.Instance.selectedObjs.Count > 0;

            // Offensive data shows only while something is selected. A minor faction unit keeps
            // that value; any other unit keeps it only when it is not on the local team.
            if (showOffensiveData)
            {
                if (Game.Instance.objectWithCursorOver.ActionStatus == ActionStatus.MinorFaction)
                {
                    switch (Game.Instance.objectWithCursorOver.UnitData.MinorFactionStance)
                    {
                        case MinorFactionStance.EnemyToAll:
                        case MinorFactionStance.AIAlly:
                            showOffensiveData = true;
                            break;
                    }
                }
                else
                    showOffensiveData = !Player.AreSameTeam(Game.Instance.objectWithCursorOver.PlayerNumber, Game.Instance.LocalPlayerNumber);
            }

            // Points either at the shared workingLines or at the list from the unit type's
            // GetTextLines, so changes made to it below reach that list.
            List<TextLine> lines;

            // A cloaked unit outside the local team shows only a notice, built in the shared
            // workingLines list and cleared before each use.
            if (cloaked)
            {
                workingLines.Clear();
                lines = workingLines;
                workingLines.Add(new TextLine("CloakedEnemyShipNotice", Language.CloakedEnemyShip, FontType.MediumTooltip, ColorMath.Salmon));
            }
            else
                lines = Game.Instance.objectWithCursorOver.UnitData.GetTextLines(R, false);

            // left is the x offset used for drawing every text line.
            int left = 4;
            int totalHeight = 0;
            int maxWidth = 0;
            int currentY;
            int originalY = 0;
            // Remembers whether a line was inserted so the insert can be undone after drawing.
            bool addInsufficientEnergy = false;

            // Adds a warning line when a unit makes some energy, but less than its type can
            // produce, and is not building itself. It goes in at index 1, right under the first
            // line.
            if ((!cloaked) && Game.Instance.objectWithCursorOver.LastEnergyProduced >= 0
                 && !Game.Instance.objectWithCursorOver.IsSelfBuilding && Game.Instance.objectWithCursorOver.LastEnergyProduced < Game.Instance.objectWithCursorOver.UnitData.EnergyProduction)
            {
                addInsufficientEnergy = true;
                // The energy line is inserted into the list GetTextLines returns. It is removed at
                // the end of the render.
                lines.Insert(1, new TextLine("Pr", (Game.Instance.objectWithCursorOver.IsBuyQueueEnabled ? Language.Ship_EnerEffDown : Language.Ship_ResEffDown) + "    " +
                Game.Instance.objectWithCursorOver.LastEnergyProduced.ToString("#,##0") + " " + Language.Energy, FontType.MediumTooltip, ColorMath.Salmon));
            }

            // Each line's TextSize goes into the total height and the widest width. TextSize is
            // read after AddedText is changed in the switch.
            foreach (TextLine tl in lines)
            {
                // Lines are matched by their Descriptor string, so the name line must use exactly
                // "Nm" to get status text.
                switch (tl.Descriptor)
                {
                    // Only the "Nm" line gets extra status text; every other line is only
                    // measured.
                    case "Nm":
                        // Normal units show their owner's name, looked up in players by
                        // PlayerNumber; any other status shows localized text keyed by the enum's
                        // name.
                        if (Game.Instance.objectWithCursorOver.ActionStatus == ActionStatus.Normal)
                            tl.AddedText = " - " + Game.Instance.players[Game.Instance.objectWithCursorOver.PlayerNumber].Name;
                        else
                            tl.AddedText = " - " + Language.CurrentActionStatus.GetValue(Game.Instance.objectWithCursorOver.ActionStatus.ToString());
                            
                        // Build points appear only when positive, so a unit with zero points adds
                        // nothing here.
                        if (Game.Instance.objectWithCursorOver.InternalBuildPoints > 0)
                        {
                            // Units that replicate show points as "current / needed"; all others
                            // show only the current points.
                            if (Game.Instance.objectWithCursorOver.UnitData.ReplicatesAtBuildPointCount != 0)
                            {
                                // With 12 points and 40 needed to replicate, this appends " (12 /
                                // 40 BP)", and then the health warning if the unit cannot
                                // replicate yet.
                                tl.AddedText += " (" + Game.Instance.objectWithCursorOver.InternalBuildPoints + " / " + Game.Instance.objectWithCursorOver.GetEffectiveBuildPointsToReplicate() + " " + Language.BP + ")";
                                if (!Game.Instance.objectWithCursorOver.HasEnoughHealthToReplicate())
                                    tl.AddedText += " " + Language.InsufficientHealthToReplicate;
                            }
                            else
                                tl.AddedText += " (" + Game.Instance.objectWithCursorOver.InternalBuildPoints + " " + Language.BP + ")";
                        }

                        // Stored metal and crystal each appear as whole numbers, and only when
                        // above zero.
                        if (Game.Instance.objectWithCursorOver.StoredBuildMetal > Mat.Zero)
                            tl.AddedText += " (" + Game.Instance.objectWithCursorOver.StoredBuildMetal.IntValue + " " + Language.M + ")";
                        if (Game.Instance.objectWithCursorOver.StoredBuildCrystal > Mat.Zero)
                            tl.AddedText += " (" + Game.Instance.objectWithCursorOver.StoredBuildCrystal.IntValue + " " + Language.C + ")";

                        // Remaining build time is shown only for a self-building unit, and only
                        // when no damage data is shown.
                        if (!showOffensiveData && Game.Instance.objectWithCursorOver.IsSelfBuilding)
                        {
                            // The estimate takes into account the units assisting and the metal
                            // and crystal already stored.
                            int seconds = Game.Instance.objectWithCursorOver.UnitData.GetBuildSecondsDisplayOnly(Game.Instance.objectWithCursorOver.AssistingObjects, 
                                Game.Instance.objectWithCursorOver.StoredBuildMetal, Game.Instance.objectWithCursorOver.StoredBuildCrystal);
                            tl.AddedText += " (" + Language.BuildTimeRemain + ": " + Configuration.ToMinutesString(seconds) + ")";
                        }

                        // The boost amount is shown as a multiplier of amount plus one; a boost of
                        // 0.5 shows as "1.50x".
                        if (Game.Instance.objectWithCursorOver.EffectiveMunitionsBoostedAmount > 0)
                            tl.AddedText += " (" + Language.AttackBoosted + " " + (Game.Instance.objectWithCursorOver.EffectiveMunitionsBoostedAmount + Mat.One).ToDoubleNonSim().ToString("0.00") + "x)";

                        // count stays 0 unless the case below fills it.
                        int count = 0;
                        switch (Game.Instance.objectWithCursorOver.UnitData.ShipType)
                        {
                            // Only an AI-owned command station that has a current planet with
                            // shielding guard posts gets a count.
                            case ShipType.Command_Station:
                                if (Game.Instance.objectWithCursorOver.Player.Type == PlayerType.AI)
                                {
                                    if (Game.Instance.objectWithCursorOver.CurrentPlanet != null && Game.Instance.objectWithCursorOver.CurrentPlanet.FgAICommandShieldingGuardPosts.Count > 0)
                                        count = Game.Instance.objectWithCursorOver.CurrentPlanet.FgAICommandShieldingGuardPosts.Count;
                                }
                                break;
                        }

                        // Guard post protection goes first, then an armor boost, then armor
                        // inhibition; only one of these shows. Armor count 2 displays as "3x".
                        if (count > 0)
                            tl.AddedText += " (" + Language.ExternalInvincibilityProvided + " " + count + "x)";
                        else if (Game.Instance.objectWithCursorOver.EffectiveArmorBoostedCount > 0)
                            tl.AddedText += " (" + Language.ArmorBoosted + " " + (Game.Instance.objectWithCursorOver.EffectiveArmorBoostedCount+1) + "x)";
                        else if (Game.Instance.objectWithCursorOver.EffectiveArmorBoostedCount < 0)
                            tl.AddedText += " (" + Language.ArmorInhibited + ")";
                        // The cloaking boost does not depend on the guard post and armor choice
                        // above, so it can appear alongside any of them.
                        if (Game.Instance.objectWithCursorOver.CloakingBoostedCount > 0)
                            tl.AddedText += " (" + Language.CloakingBoosted + ")";
                        break;
                }
                // Every line is counted here, including lines the switch left unchanged.
                totalHeight += tl.TextSize.Height;
                if (tl.TextSize.Width > maxWidth)
                    maxWidth = tl.TextSize.Width;
            }

            // Stays empty, with a zero size, for cloaked units and for types with
            // ShowMinimumHoverInfo.
            string bottomLine = string.Empty;
            ZenmevelSize bottomLineSize = ZenmevelSize.Create(0, 0);

            if (!Game.Instance.objectWithCursorOver.UnitData.ShowMinimumHoverInfo && !cloaked)
            {
                // This format groups thousands with no decimals, so 12345 shows as "12,345".
                string decimalFormat = "#,##0";
                // Health shows current/max and a whole percent computed in FInt; 450 of 600 gives
                // 75. Engine health is a fraction scaled to a percent. Paralysis time shows only
                // while it is above zero. With the buy queue disabled, two energy figures are
                // added: the low-power use, and the rest of EnergyUse needed to re-enable (100 -
                // 20 = 80). A unit with no supply gets different text for the local team than for
                // others.
                bottomLine = Language.Health + ":    " + ((int)(Game.Instance.objectWithCursorOver.Health)).ToString(decimalFormat) + "/"
                    + Game.Instance.objectWithCursorOver.UnitData.MaxHealth.ToString(decimalFormat) + " ("
                    + (((FInt)Game.Instance.objectWithCursorOver.Health / (FInt)Game.Instance.objectWithCursorOver.UnitData.MaxHealth) * 100).IntValue + ")%        "
                    + Language.Engine + ":    " + (Game.Instance.objectWithCursorOver.EngineHealthRemaining.ToDoubleNonSim() * 100).ToString("##0") + "%"
                    + (Game.Instance.objectWithCursorOver.ParalysisSeconds > 0 ? ("        " + Language.Paralysis + ":    " +
                        Configuration.ToMinutesString(Game.Instance.objectWithCursorOver.ParalysisSeconds)) : string.Empty)
                    + (!Game.Instance.objectWithCursorOver.IsBuyQueueEnabled ? ("        " + Language.LowPowerEnergy + ":    " + Game.Instance.objectWithCursorOver.UnitData.LowPowerEnergyUse.ToString("#,##0")) : string.Empty)
                    + (!Game.Instance.objectWithCursorOver.IsBuyQueueEnabled ? ("        " + Language.NeededEnergyReenable + ": " + (Game.Instance.objectWithCursorOver.UnitData.EnergyUse - Game.Instance.objectWithCursorOver.UnitData.LowPowerEnergyUse).ToString("#,##0")) : string.Empty)
                    + (!Game.Instance.objectWithCursorOver.HasSupply ? ("        " + (Game.Instance.objectWithCursorOver.Player != null && Player.AreSameTeam(Game.Instance.objectWithCursorOver.PlayerNumber, Game.Instance.LocalPlayerNumber) ? Language.NoSupply : Language.NoSupplyAI)) : string.Empty);

                // Speed changes are left out while the unit is paralyzed.
                if (Game.Instance.objectWithCursorOver.ParalysisSeconds <= 0)
                {
                    // When the effective speed differs from the base speed, it is labeled as group
                    // speed if a positive override speed equals it; otherwise it is labeled as
                    // speed down or speed up.
                    if (Game.Instance.objectWithCursorOver.EffectiveMoveSpeed < Game.Instance.objectWithCursorOver.MoveSpeed)
                        bottomLine += "    " + (Game.Instance.objectWithCursorOver.OverridingSpeed > 0 && Game.Instance.objectWithCursorOver.OverridingSpeed == Game.Instance.objectWithCursorOver.EffectiveMoveSpeed
                        ? Language.GroupSpeed + ": " : Language.SpeedDown + ": ") + Game.Instance.objectWithCursorOver.EffectiveMoveSpeed;
                    else if (Game.Instance.objectWithCursorOver.EffectiveMoveSpeed > Game.Instance.objectWithCursorOver.MoveSpeed)
                        bottomLine += "    " + (Game.Instance.objectWithCursorOver.OverridingSpeed > 0 && Game.Instance.objectWithCursorOver.OverridingSpeed == Game.Instance.objectWithCursorOver.EffectiveMoveSpeed
                        ? Language.GroupSpeed + ": " : Language.SpeedUp + ": ") + Game.Instance.objectWithCursorOver.EffectiveMoveSpeed;
                }

                // Free roaming wins over attack move, so only one of the two shows.
                if (Game.Instance.objectWithCursorOver.IsFreeRoaming)
                    bottomLine += "    " + Language.FreeRoaming;
                else if (Game.Instance.objectWithCursorOver.IsAttackMoving)
                    bottomLine += "    " + Language.AttackMove;

                // The count of carried units is shown only when the transport list is non-empty.
                if (Game.Instance.objectWithCursorOver.TransportObjects != null && Game.Instance.objectWithCursorOver.TransportObjects.Count > 0)
                    bottomLine += "    " + Language.Transporting + " " + Game.Instance.objectWithCursorOver.TransportObjects.Count;

                // Debug details are not drawn in this window; they are sent as an extra line of
                // the next tooltip.
                if (Game.Instance.DebugOutputOn)
                {
                    // The buffer is shared, so it is cleared before each tooltip is built.
                    debugInfoForTooltipBuffer.Clear();
                    // Starts the buffer with the object number and the game second it has existed
                    // since, for example " (# 57,S 120)".
                    debugInfoForTooltipBuffer.Add(" (# ").Add(Game.Instance.objectWithCursorOver.FGObjectNumber).Add(",S").Add(Game.Instance.objectWithCursorOver.ExistedSinceGameSecond).Add(')');
                    debugInfoForTooltipBuffer.Add(Game.Instance.objectWithCursorOver.AIBehaviorType != AIBehaviorType.None ? "    " + Game.Instance.objectWithCursorOver.AIBehaviorType : string.Empty);
                    debugInfoForTooltipBuffer.Add(Game.Instance.objectWithCursorOver.GuardingObject != null ? "    [Guarding " + Game.Instance.objectWithCursorOver.GuardingObject.UnitData.ShortName + "]" : string.Empty);
                    debugInfoForTooltipBuffer.Add(Game.Instance.objectWithCursorOver.ObjectToKill != null ? "    [Attacking " + Game.Instance.objectWithCursorOver.ObjectToKill.UnitData.ShortName + "]" : string.Empty);
                    debugInfoForTooltipBuffer.Add(Game.Instance.objectWithCursorOver.ObjectToAssist != null ? "    [Assisting " + Game.Instance.objectWithCursorOver.ObjectToAssist.UnitData.ShortName + "]" : string.Empty);
                    debugInfoForTooltipBuffer.Add(Game.Instance.objectWithCursorOver.CurrentCommands != null ? "    [CMD " + Game.Instance.objectWithCursorOver.CurrentCommands.Count + "]" : string.Empty);

                    //Hyperjump stuff
                    if (Game.Instance.objectWithCursorOver.CurrentCommands != null && Game.Instance.objectWithCursorOver.CurrentCommands.Count > 0 && Game.Instance.objectWithCursorOver.CurrentPlanet != null)
                    {
                        // Becomes true at the first wormhole command, so the "[Wm" prefix is
                        // written once.
                        var breakNeeded = false;
                        // Lists the target planet of each wormhole command after "[Wm <current
                        // planet>->"; the bracket is closed only when one such command was found.
                        foreach (UnitCommand uc in Game.Instance.objectWithCursorOver.CurrentCommands)
                        {
                            if (uc.Type != UnitCommandType.Wormhole) continue;

                            if (!breakNeeded)
                            {
                                debugInfoForTooltipBuffer.Add("    [Wm ").Add(Game.Instance.objectWithCursorOver.CurrentPlanet.PlanetNumber).Add("->");
                                breakNeeded = true;
                            }
                            // Each target is followed by a comma, so targets 5 and 7 from planet 3
                            // produce "[Wm 3->5,7,]".
                            debugInfoForTooltipBuffer.Add(uc.TargetPlanet.PlanetNumber).Add(',');
                        }
                        if (breakNeeded)
                        {
                            debugInfoForTooltipBuffer.Add(']');
                        }
                    }
                    // Each bracketed field appears only when its value is set or differs from the
                    // plain state, for example when projected health differs from current health.
                    debugInfoForTooltipBuffer.Add((Game.Instance.objectWithCursorOver.ObjectToMoveTowards != null ? "    [OMT " + Game.Instance.objectWithCursorOver.ObjectToMoveTowards.Type + "]" : string.Empty) +
                        (Game.Instance.objectWithCursorOver.IsDestinationAIBlocking ? "    [AIB]" : string.Empty) +
                        (!Mat.IsPointEmpty(Game.Instance.objectWithCursorOver.DestinationPoint) ? "    [Dest " + Game.Instance.objectWithCursorOver.DestinationPoint + "]" : string.Empty) +
                        (Game.Instance.objectWithCursorOver.HealthAfterNonSniperShots != Game.Instance.objectWithCursorOver.Health ?
                            "    [HANSS " + Game.Instance.objectWithCursorOver.HealthAfterNonSniperShots.ToString("#,##0") + "]" : string.Empty) +
                        (Game.Instance.objectWithCursorOver.HealthAfterSniperShots != Game.Instance.objectWithCursorOver.Health ?
                            "    [HASS " + Game.Instance.objectWithCursorOver.HealthAfterSniperShots.ToString("#,##0") + "]" : string.Empty) +
                        (!Mat.IsPointEmpty(Game.Instance.objectWithCursorOver.WaitPoint) ? "    [Wait " + Game.Instance.objectWithCursorOver.WaitPoint + "]" : string.Empty) +
                        (Game.Instance.objectWithCursorOver.BestObjectsToKillWorking != null && Game.Instance.objectWithCursorOver.BestObjectsToKillWorking.Count > 0 ?
                            "    [BOK " + Game.Instance.objectWithCursorOver.BestObjectsToKillWorking.Count + "]" : string.Empty) +
                        (Game.Instance.objectWithCursorOver.HeldByTractorBeam != null ? " (Trac " + Game.Instance.objectWithCursorOver.HeldByTractorBeam.Type + "," +
                        (Game.Instance.objectWithCursorOver.HeldByTractorBeam.CurrentPlanet == Game.Instance.objectWithCursorOver.CurrentPlanet) + ")" : string.Empty));

                    // Subroutine type and maturity are followed by one "[SubM ...]" entry for each
                    // mission.
                    if (Game.Instance.objectWithCursorOver.SubroutineType != AISubroutineType.None)
                    {
                        debugInfoForTooltipBuffer.Add(" [Subroutine ").Add(Game.Instance.objectWithCursorOver.SubroutineType.ToString()).Add(',').Add(Game.Instance.objectWithCursorOver.SubroutineMaturityExperiencePoints).Add(']');
                        if (Game.Instance.objectWithCursorOver.SubroutineMissions != null)
                        {
                            foreach (AISubroutineMissionDescription aism in Game.Instance.objectWithCursorOver.SubroutineMissions)
                            {
                                debugInfoForTooltipBuffer.Add(" [SubM ").Add(aism.MissionType.ToString()).Add(',').Add(aism.MissionLocationPlanetNumber).Add(',').Add(aism.ObjectTypeToConstruct.ToString()).Add(']');
                            }
                        }
                    }
                    ZenmevelGUIManager.Instance.AddLineToNextTooltip(debugInfoForTooltipBuffer.ToString(), FontType.LightSmall, TooltipLinePriorityType.Normal);
                }

                // The preferred target appears only for units on the local team. It starts a new
                // line, so the measured bottom line becomes two lines tall.
                if (Game.Instance.objectWithCursorOver.PreferredTargetUnitType != null && Player.AreSameTeam(Game.Instance.objectWithCursorOver.PlayerNumber, Game.Instance.LocalPlayerNumber))
                {
                    bottomLine += '\n' + Language.PreferredTarget + ' ' + Game.Instance.objectWithCursorOver.PreferredTargetUnitType.TypeName
                        + ", " + ShipTypeData.Dictionary[Game.Instance.objectWithCursorOver.PreferredTargetUnitType.ShipType].Name;
                }

                // Measured only after every part has been appended, so the size includes the
                // preferred-target line.
                bottomLineSize = R.MeasureGUIText(bottomLine, FontType.MediumTooltip);
                if (bottomLineSize.Width > maxWidth)
                    maxWidth = bottomLineSize.Width;
            }

            // Top padding in pixels; both the name line and the text cursor start here.
            int purchaseHeight = 4;

            if (!Game.Instance.objectWithCursorOver.UnitData.ShowMinimumHoverInfo && !cloaked)
            {
                // Height is grown by one more line of the first-line height when damage is shown,
                // plus the height of the bottom line.
                totalHeight += (showOffensiveData ? lines[0].TextSize.Height : 0) + bottomLineSize.Height;
            }

            // typeY is one first-line height below the name line.
            int nameY = purchaseHeight;
            int typeY = nameY + lines[0].TextSize.Height;
            // The bottom line goes below the first two lines when damage data shows; otherwise it
            // goes straight after the first line.
            int dpsY = typeY + lines[0].TextSize.Height;
            // With no damage data the reserved second line is dropped, so the bottom line sits
            // right after the first line.
            if (!showOffensiveData)
                dpsY = typeY;

            // Marks the first line drawn, after which room for the bottom line is skipped.
            bool first = true;
            currentY = purchaseHeight;
            if (!Game.Instance.objectWithCursorOver.UnitData.ShowMinimumHoverInfo && !cloaked)
            {
                // Sends the hovered type name and the damage figure for the current selection to
                // the next tooltip.
                if (showOffensiveData)
                {
                    // minDamage starts at one million so the first selected unit always lowers it.
                    int minDamage = 1000000, maxDamage = 0, thisDamage = 0;
                    // Each selected unit contributes the value of the hovered unit's
                    // GetAttackPowerAgainstThis, called with that selected unit.
                    foreach (ForegroundObject fgo in Game.Instance.selectedObjs)
                    {
                        thisDamage = Game.Instance.objectWithCursorOver.GetAttackPowerAgainstThis(fgo);
                        if (thisDamage > 0 && fgo.ProtectingStrongForceField != null && !fgo.ProtectingStrongForceField.UnitData.IsShipBasedForceField)
                        {
                            // A positive value is quartered with integer division when the
                            // selected unit is under a strong force field that is not ship-based;
                            // 1,000 becomes 250.
                            thisDamage /= 4;
                        }
                        if (minDamage > thisDamage)
                            minDamage = thisDamage;
                        if (maxDamage < thisDamage)
                            maxDamage = thisDamage;
                    }
                    // Equal minimum and maximum show one figure; otherwise a range such as "250 -
                    // 1,000" is shown.
                    ZenmevelGUIManager.Instance.AddLineToNextTooltip(Game.Instance.objectWithCursorOver.UnitData.TypeName + "\n" + Language.DamageToDo + ": " + (minDamage == maxDamage ? minDamage.ToString("#,##0")
                    : minDamage.ToString("#,##0") + " - " + maxDamage.ToString("#,##0")) + " " + Language.Damage, FontType.LightSmall, TooltipLinePriorityType.Normal);
                }

                // The bottom line is drawn at x 31 with its measured width and height, at the y
                // chosen above.
                R.DrawGUIText(bottomLine, 31, dpsY, bottomLineSize.Width, bottomLineSize.Height, ColorMath.ExtraTextF, FontType.MediumTooltip);
            }

            // Holds the height of the last measured line; cost lines add it instead of their own
            // height.
            int lastHeight = 0;
            foreach (TextLine tl in lines)
            {
                // A cost line draws its resources and adds the height of the line before it
                // instead of measuring itself.
                var upOne = tl.UnitTypePurposeID == 1 && tl.UnitType != null;
                if (upOne)
                    tl.UnitType.RenderCostLine(Game.Instance.renderer, 5, currentY, Game.Instance.selectedObjs);

                // Drawn and measured text is the line's base text plus any status added in the
                // first loop.
                var checkText = tl.DrawnText + tl.AddedText;
                // The wrap width follows the window width, so 740 gives 730.
                int limit = (int)this.Bounds.width - 10;
                // A height of 10000 keeps long wrapped text from being cut off vertically.
                Game.Instance.renderer.DrawGUIText(checkText, left, currentY, limit, 10000, tl.InnerColor, FontType.MediumTooltip);

                if (upOne)
                    currentY += lastHeight;
                else
                {
                    // Measured at the same wrap width used for drawing, so a wrapped line adds the
                    // full height of all its rows.
                    lastHeight = Game.Instance.renderer.MeasureGUIText(checkText, limit, FontType.MediumTooltip).Height;
                    // After the first line, currentY skips the space held by the bottom line, plus
                    // one more line when damage shows.
                    if (first)
                    {
                        first = false;
                        // For a type with ShowMinimumHoverInfo no bottom line or damage line was
                        // drawn, so only the first line's own height is added.
                        if (!Game.Instance.objectWithCursorOver.UnitData.ShowMinimumHoverInfo)
                            currentY += (lastHeight * ((showOffensiveData ? 2 : 1))) + bottomLineSize.Height;
                        else
                            currentY += lastHeight;
                        // Records where the body lines start after the header block.
                        originalY = currentY;
                    }
                    else
                        currentY += lastHeight;
                }
            }

            // The window height follows the laid-out text, so it is set again on every render.
            SetHeight(currentY);
            // Takes back the line inserted at index 1, so the list returned by GetTextLines is
            // left as it was.
            if (addInsufficientEnergy)
                lines.RemoveAt(1);
        }
    }
    #endregion

    #region SubclassPreRender

    /// <summary>
    /// Runs before drawing. Bounds.height here comes from the most recent SetHeight in render.
    /// </summary>
    protected override bool SubclassPreRender()
    {
        // The bottom edge sits 10 pixels above the bottom of the screen.
        float bottom = Game.Instance.ActualHeight - 10;
        // Held 10 from the left edge and 10 from the bottom, so the window grows upward as its
        // height changes.
        SetPosition(10, bottom - (int)Bounds.height);

        return true;
    }
    #endregion
}
