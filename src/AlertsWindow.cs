/*
 * Builds and shows a list of in-game alerts for the local player: command station hits, marauders,
 * mining golem and rebel colony timers, traders, devourers, insta-kills, inbound waves and a
 * summary for the current planet. PerformPreGUILogic rebuilds the shared list
 * Game.Instance.incomingWaveInfo at most once per game second and sets visibility from whether
 * that list is empty. SubclassPreRender then sizes the button set to the widest message and up to
 * 16 rows, hands it the same list and places the window under ResourceWindow. Clicking an entry
 * calls Game.Instance.SetPlanet on that entry's planet.
 */
using System.Collections.Generic;
using System;
using System.Reflection.Emit;
using System.CodeDom;
using System.CodeDom.Compiler;
using Ionic.Zip;
using System.Security.Cryptography;
using Lidgren.Network;

/// <summary>
/// Singleton window: the constructor is private and Instance is the object the rest of the code
/// uses.
/// </summary>
public class AlertsWindow : AbstractZenmevelWindow
{
    /// <summary>
    /// Sits in the bottom window tier as a palette-style window that cannot be dragged.
    /// </summary>
    private AlertsWindow()
            : base(WindowOrderTier.Bottom)
    {
        this.IsPaletteStyleWindow = true;
        this.AllowsDragging = false;
    }
    public static AlertsWindow Instance = new AlertsWindow();
    private ZenmevelButtonSet<IncomingWaveInfo> buttonSet;
    /// <summary>
    /// Nothing to reset here, because the alert list lives on Game.Instance and is rebuilt from
    /// game state.
    /// </summary>
    protected override void SubclassReinitializeForNewGame()
    {
    }
    #region Init
    protected override void SubclassInit()
    {
        // Creates the list control for IncomingWaveInfo items; the first delegate handles clicks
        // and the second turns an item into display content.
        this.buttonSet = AddButtonSet(300, 200, 16, null,
            delegate(IncomingWaveInfo ClickedItem, bool IsDoubleClick)
            {
                // Clicks are ignored while no game or alert list exists.
                if (Game.Instance == null || Game.Instance.incomingWaveInfo == null)
                    return;

                // Button 0 (left) and button 1 (right) both jump to the clicked planet and differ
                // only in the third SetPlanet argument; other buttons do nothing.
                if (UnityEngine.Event.current.button == 0)
                {
                    Game.Instance.SetPlanet(ClickedItem.Planet, false, true);
                }
                else if (UnityEngine.Event.current.button == 1)
                {
                    Game.Instance.SetPlanet(ClickedItem.Planet, false, false);
                }
            },
 delegate(IncomingWaveInfo ItemToDisplay)
 {
     // Takes a content object from GetNextFree and fills it with the alert's message and font.
     ZenmevelGUIContent content = ZenmevelGUIContent.GetNextFree();

     content.Text = ItemToDisplay.Message;
     content.TextFont = ItemToDisplay.MessageFont;

     return content;
 });
        this.buttonSet.AlwaysShowScrollbar = false;
        this.buttonSet.CenterTextHorizontally = false;

        // Every row uses the yellow panel style, whatever the item.
        this.buttonSet.SetGetGUIStyleForItemDelegate(delegate(IncomingWaveInfo a)
        {
            return MainCameraLogic.Instance.CurrentSkin.customStyles[Game.STYLE_PANEL_YELLOW];
        });


        SetFromControls();
    }
    #endregion

    #region Prelogic
    public override void PerformPreGUILogic()
    {
        // Hides the window and skips the rebuild in the lobby, while exporting the unit chart, at
        // game start or while a HUD-suppressing window is open.
        if (Game.Instance == null || Game.Instance.InLobby || Game.Instance.IsExportingUnitRelativeChart
            || Game.Instance.RunStatus == RunStatus.GameStart || ZenmevelGUIManager.Instance.GetHasOpenGameHUDSuppressingWindow())
        {
            this.ShouldBeDrawnNextGUIFrame = false;
            return;
        }
        // In galaxy view a window that is already visible keeps refreshing, but a hidden one stays
        // hidden and its list is left as it is.
        if (Game.Instance.ShowGalaxyView && !this.ShouldBeDrawnNextGUIFrame)
            return;

        if (Game.Instance.incomingWaveInfo == null)
            Game.Instance.incomingWaveInfo = new List<IncomingWaveInfo>();
        // LastWaveInfoGameSecond records the second of the last rebuild, so later frames within
        // the same second reuse the list.
        if (Game.Instance.LastWaveInfoGameSecond < Game.Instance.GameSecond)
        {
            Game.Instance.LastWaveInfoGameSecond = Game.Instance.GameSecond;

            // infoCount lets the wave section stop at 16 entries; trader, devourer and presence
            // alerts are added without raising it.
            int infoCount = 0;

            // The list is rebuilt from scratch, so an alert disappears once its condition stops
            // holding.
            Game.Instance.incomingWaveInfo.Clear();

            foreach (Planet p in Game.Instance.planets)
            {
                // A command station hit within the last 12 game seconds; e.g. at GameSecond 50,
                // hits from second 38 to 50 count, and negative values are excluded.
                if (p.LastLocalPlayerCommandHit >= 0 && p.LastLocalPlayerCommandHit >= Game.Instance.GameSecond - 12)
                {
                    // Three wordings: the controlling player's home planet, a planet whose command
                    // station is gone, or one whose station is still there.
                    if (p.PlayerHomePlanet == p.ControllingPlayer && p.ControllingPlayer >= 0)
                    {
                        Game.Instance.incomingWaveInfo.Add(new IncomingWaveInfo(Language.Warn_Home + " (" + p.Name + ")", true, p));
                    }
                    else if (p.OrbitalCommandStation == null)
                    {
                        Game.Instance.incomingWaveInfo.Add(new IncomingWaveInfo(p.Name + " " + Language.Warn_CmdLost, true, p));
                    }
                    else
                    {
                        Game.Instance.incomingWaveInfo.Add(new IncomingWaveInfo(p.Name + " " + Language.Warn_CmdAttack, true, p));
                    }
                    infoCount++;
                }
                // Icon and border mark the planet as held by the local player, a teammate or
                // anyone else; the planet alerts below reuse them.
                GameImage icon, border;
                if (p.ControllingPlayer == Game.Instance.LocalPlayerNumber)
                {
                    icon = ScoreDisplay.playerMeImage;
                    border = ScoreDisplay.playerMeBorderImage;
                }
                else if (Player.AreSameTeam(p.ControllingPlayer, Game.Instance.LocalPlayerNumber))
                {
                    icon = ScoreDisplay.playerAllyImage;
                    border = ScoreDisplay.playerAllyBorderImage;
                }
                else
                {
                    icon = ScoreDisplay.playerEnemyImage;
                    border = ScoreDisplay.playerEnemyBorderImage;
                }

                // Marauder alerts are raised only for planets held by the local player's team,
                // using the local player's unit rollup there.
                if (Player.AreSameTeam(p.ControllingPlayer, Game.Instance.LocalPlayerNumber))
                {
                    PlanetUnitRollup rollup = p.Units[Game.Instance.LocalPlayerNumber];
                    if (rollup.EnemyMarauders.Count > 0)
                    {
                        // A ControllingPlayer below 0 gets white instead of a player color; the
                        // other planet alerts follow the same rule.
                        Game.Instance.incomingWaveInfo.Add(new IncomingWaveInfo(
                            rollup.EnemyMarauders.Count + " " + Language.Warn_Marauders + " " + p.Name,
                                icon, border, p.ControllingPlayer < 0 ? ColorMath.White : Game.Instance.players[p.ControllingPlayer].Color, null, null, ColorMath.White, p));
                        infoCount++;
                    }
                }

                if (p.FgMiningGolems.Count > 0)
                {
                    foreach (ForegroundObject fgo in p.FgMiningGolems)
                    {
                        // Remaining time = NuclearExplosionAfterSeconds - (GameSecond -
                        // ExistedSinceGameSecond); e.g. 300 - (500 - 420) = 220 seconds, formatted
                        // by ToMinutesString. One alert is added per golem.
                        Game.Instance.incomingWaveInfo.Add(new IncomingWaveInfo(
                            Language.Warn_MiningGolem1 + p.Name + Language.Warn_MiningGolem2 + Configuration.ToMinutesString(fgo.UnitData.NuclearExplosionAfterSeconds - (Game.Instance.GameSecond - fgo.ExistedSinceGameSecond)),
                                icon, border, p.ControllingPlayer < 0 ? ColorMath.White : Game.Instance.players[p.ControllingPlayer].Color, null, null, ColorMath.White, p));
                        infoCount++;
                    }
                }

                if (p.FgRebellingColonies.Count > 0)
                {
                    int remainingTimer = 0;
                    foreach (ForegroundObject fgo in p.FgRebellingColonies)
                    {
                        // A colony with no cloak failures yet produces no alert.
                        if (fgo.InvisibilityCloakFailCount == 0)
                        {
                            continue;
                        }
                        // Counts down as failures rise; e.g. a timer of 60 with 45 failures leaves
                        // 15. At 0 or below, the alert switches from a countdown to the colony's
                        // health.
                        remainingTimer = fgo.UnitData.InvisibilityCloakTimer - fgo.InvisibilityCloakFailCount;
                        if (remainingTimer > 0)
                        { 
                            Game.Instance.incomingWaveInfo.Add(new IncomingWaveInfo(
                                Language.Warn_RebelColony1 + p.Name + Language.Warn_RebelColony2 + Configuration.ToMinutesString(remainingTimer),
                                    icon, border, p.ControllingPlayer < 0 ? ColorMath.White : Game.Instance.players[p.ControllingPlayer].Color, null, null, ColorMath.White, p));
                        }
                        else
                        { 
                            // Health percent in FInt arithmetic, truncated by IntValue; e.g. 250
                            // of 1000 health gives 25%.
                            Game.Instance.incomingWaveInfo.Add(new IncomingWaveInfo(
                                Language.Warn_RebelColony1 + p.Name + Language.Warn_RebelColonyHealth2 + (((FInt)fgo.Health / (FInt)fgo.UnitData.MaxHealth) * (FInt)100).IntValue + "%",
                                    icon, border, p.ControllingPlayer < 0 ? ColorMath.White : Game.Instance.players[p.ControllingPlayer].Color, null, null, ColorMath.White, p));
                        }
                        infoCount++;
                    }
                }

                // The trader alert needs a command station on the planet owned by a non-AI player.
                if (p.FgTraders.Count > 0 && p.OrbitalCommandStation != null && p.OrbitalCommandStation.Player.Type != PlayerType.AI)
                {
                    Game.Instance.incomingWaveInfo.Add(new IncomingWaveInfo(Language.Warn_Traders + p.Name, 
                        icon, border, p.ControllingPlayer < 0 ? ColorMath.White : Game.Instance.players[p.ControllingPlayer].Color, null, null, ColorMath.White, p));
                }

                if (p.FgDevourers.Count > 0)
                {
                    // The devourer alert shows when this planet or any linked planet has a command
                    // station owned by a non-AI player; the search stops at the first match.
                    bool showWarn = p.OrbitalCommandStation != null && p.OrbitalCommandStation.Player.Type != PlayerType.AI;
                    if (!showWarn)
                    {
                        foreach (Planet planet in p.LinkedPlanets)
                        {
                            if (planet.OrbitalCommandStation != null && planet.OrbitalCommandStation.Player.Type != PlayerType.AI)
                            {
                                showWarn = true;
                                break;
                            }
                        }
                    }
                    if (showWarn)
                    {
                        Game.Instance.incomingWaveInfo.Add(new IncomingWaveInfo(Language.Warn_Devourer + p.Name,
                            icon, border, p.ControllingPlayer < 0 ? ColorMath.White : Game.Instance.players[p.ControllingPlayer].Color, null, null, ColorMath.White, p));
                    }
                }

                if (p.PresenceAlertLocaValues.Count > 0)
                {
                    // Each presence alert string is put directly before the planet name.
                    foreach (string s in p.PresenceAlertLocaValues)
                    {
                        Game.Instance.incomingWaveInfo.Add(new IncomingWaveInfo(s + p.Name,
                            icon, border, p.ControllingPlayer < 0 ? ColorMath.White : Game.Instance.players[p.ControllingPlayer].Color, null, null, ColorMath.White, p));
                    }
                }
            }

            // Wave warnings are left out entirely when the NoWaveWarnings AI modifier is set.
            if (!Game.Instance.Options.AIMods.ContainsKey(AIModifier.NoWaveWarnings))
            {
                if (Game.Instance.InboundWavesSorted == null)
                    Game.Instance.InboundWavesSorted = new List<InboundWave>();
                // InboundWavesSorted is a separate list that gets re-sorted, so InboundWaves keeps
                // its own order.
                Game.Instance.InboundWavesSorted.Clear();
                foreach (InboundWave wave in Game.Instance.InboundWaves)
                    Game.Instance.InboundWavesSorted.Add(wave);

                Game.Instance.InboundWavesSorted.Sort(delegate(InboundWave s1, InboundWave s2)
                {
                    // Earliest emergence comes first; waves due in the same second are ordered by
                    // target planet name, so the order holds between refreshes.
                    int compare = s1.GameSecondToEmerge.CompareTo(s2.GameSecondToEmerge);
                    if (compare == 0)
                        compare = s1.ToPlanet.Name.CompareTo(s2.ToPlanet.Name);

                    return compare;
                });

                IncomingWaveInfo waveInfo;
                int count;
                int time;
                foreach (InboundWave wave in Game.Instance.InboundWavesSorted)
                {
                    // Same ownership icons as above, judged by the wave's target planet.
                    GameImage icon, border;
                    if (wave.ToPlanet.ControllingPlayer == Game.Instance.LocalPlayerNumber)
                    {
                        icon = ScoreDisplay.playerMeImage;
                        border = ScoreDisplay.playerMeBorderImage;
                    }
                    else if (Player.AreSameTeam(wave.ToPlanet.ControllingPlayer, Game.Instance.LocalPlayerNumber))
                    {
                        icon = ScoreDisplay.playerAllyImage;
                        border = ScoreDisplay.playerAllyBorderImage;
                    }
                    else
                    {
                        icon = ScoreDisplay.playerEnemyImage;
                        border = ScoreDisplay.playerEnemyBorderImage;
                    }

                    // The target planet's wormhole that leads to the wave's source planet is
                    // marked active only if the local team has an advanced warp detector at the
                    // target.
                    foreach (OtherObject oo in wave.ToPlanet.FgWormholes)
                    {
                        if (oo.WormholeEndpoint == wave.FromPlanet)
                        {
                            oo.IsWormholeActive = wave.ToPlanet.DoesPlayersTeamHaveAdvancedWarpDetectorHere(Game.Instance.LocalPlayerNumber);
                            break;
                        }
                    }

                    // Cross-planet attacks report WaveSize, other waves the number of entries in
                    // TypesToAdd.
                    count = wave.IsCrossPlanetAttack ? (int) wave.WaveSize : (int) wave.TypesToAdd.Count;
                    // Seconds until emergence, clamped to 0 in the message once the wave is due;
                    // e.g. emerging at 130 with GameSecond 100 gives 30.
                    time = wave.GameSecondToEmerge - Game.Instance.GameSecond;
                    // Full details (target name, target owner icon and color, attached planet)
                    // need a warp detector for the local team at the target, test mode, or a
                    // cross-planet attack.
                    if (wave.ToPlanet.DoesPlayersTeamHaveWarpDetectorHere(Game.Instance.LocalPlayerNumber) || Game.Instance.TestMode || wave.IsCrossPlanetAttack)
                    {
                        // A count of 0 drops the number; otherwise it gets thousands separators,
                        // e.g. 1234 becomes "1,234". Cross-planet attacks still attach no planet.
                        waveInfo = new IncomingWaveInfo(
                            (count > 0 ? count.ToString("#,##0") + " " : string.Empty) +
                            (wave.IsCrossPlanetAttack ? Language.Warn_Attack + " " : wave.WaveName + Language.Wave_To + wave.ToPlanet.Name) +
                            Language.Wave_In +
                            Configuration.ToMinutesString(time > 0 ? time : 0),
                                icon,
                                border,
                                wave.ToPlanet.ControllingPlayer < 0 ? ColorMath.White : Game.Instance.players[wave.ToPlanet.ControllingPlayer].Color,
                                ScoreDisplay.playerEnemyImage,
                                ScoreDisplay.playerEnemyBorderImage,
                                Game.Instance.players[wave.PlayerNumber].Color, 
                                wave.IsCrossPlanetAttack ? null : wave.ToPlanet);
                    }
                    else
                    {
                        // Without detection the target shows as "???", enemy icons replace the
                        // target owner's, and no planet is attached; the sending player's color
                        // still shows.
                        waveInfo = new IncomingWaveInfo(
                            (count > 0 ? count.ToString("#,##0") + " " : string.Empty) +
                            (wave.IsCrossPlanetAttack ? Language.Warn_Attack + " " : wave.WaveName + Language.Wave_To + "???") +
                            Language.Wave_In +
                            Configuration.ToMinutesString(time > 0 ? time : 0),
                                ScoreDisplay.playerEnemyImage,
                                ScoreDisplay.playerEnemyBorderImage,
                                ColorMath.White,
                                ScoreDisplay.playerEnemyImage,
                                ScoreDisplay.playerEnemyBorderImage,
                                Game.Instance.players[wave.PlayerNumber].Color,
                                null);
                    }

                    Game.Instance.incomingWaveInfo.Add(waveInfo);
                    infoCount++;
                    // Stops adding waves once 16 counted alerts exist; e.g. 10 earlier counted
                    // alerts leave room for 6 waves.
                    if (infoCount >= 16)
                    {
                        break;
                    }
                }
            }

            // Insta-kill warnings stay for 4 game seconds; the threshold is clamped at 0 so it
            // never goes negative early in a game.
            int minWarnFrame = Game.Instance.GameSecond - 4;
            if (minWarnFrame < 0)
                minWarnFrame = 0;
            foreach (Planet p in Game.Instance.planets)
            {
                if (p.LocalPlayerLastInstaKilled < minWarnFrame)
                    continue;

                // Planets whose insta-kill type has a null entry are skipped.
                ForegroundUnitType instaType = DatabaseContent.UnitTypes[p.LocalPlayerLastInstaKilledByType];

                if (instaType == null)
                    continue;

                // Mines get their own wording; other types are named by the killer's WaveName.
                if (instaType.ShipType == ShipType.Mine)
                {
                    Game.Instance.incomingWaveInfo.Add(new IncomingWaveInfo(Language.Warn_Mines + " " + p.Name, true, p));
                }
                else
                {
                    Game.Instance.incomingWaveInfo.Add(new IncomingWaveInfo(Language.Warn_Insta + " " + instaType.WaveName + " " + Language.son + " " + p.Name, true, p));
                }
                infoCount++;
            }

            // Builds one combined alert for the current planet from the enemy ship count, the wave
            // bonus and the reinforcement bonus, joined by ", ".
            if (Game.Instance.CurrentPlanet != null)
            {
                PlanetUnitRollup rollup = Game.Instance.CurrentPlanet.Units[Game.Instance.LocalPlayerNumber];
                string warnMessage = string.Empty;

                if (Game.Instance.CurrentPlanet != null)
                {
                    bool isFriendlyPlanet = Player.AreSameTeam(Game.Instance.CurrentPlanet.ControllingPlayer, Game.Instance.LocalPlayerNumber);
                    // The enemy ship count is shown on team-held planets, or on other planets when
                    // the local player has allied human scouts there.
                    if (isFriendlyPlanet)
                    {
                        int enemyShipCount = Game.Instance.CurrentPlanet.GetDangerousEnemyShipCount(Game.Instance.LocalPlayerNumber);
                        if (enemyShipCount > 0)
                            warnMessage += enemyShipCount.ToString("#,##0");
                    }
                    else if (rollup.HumanAlliedScouts.Count > 0)
                    {
                        int enemyShipCount = Game.Instance.CurrentPlanet.GetDangerousEnemyShipCount(Game.Instance.LocalPlayerNumber);
                        if (enemyShipCount > 0)
                            warnMessage += enemyShipCount.ToString("#,##0");
                    }

                    // Warn_EnemyShips is appended only after a count was written, so it always
                    // follows a number.
                    if (warnMessage != string.Empty)
                        warnMessage += Language.Warn_EnemyShips;
                }

                rollup = Game.Instance.CurrentPlanet.Units[8];
                int multiplier = 1;
                // Multiplies the AIWaveBonus of each object in EnemyWaveMultipliers, skipping
                // objects with no player or an AI player; e.g. bonuses 2 and 3 give 6, and with
                // none the product stays 1.
                foreach (ForegroundObject fgo in rollup.EnemyWaveMultipliers)
                {
                    if (fgo.Player == null || fgo.Player.Type == PlayerType.AI)
                        continue;

                    multiplier *= fgo.UnitData.AIWaveBonus;
                }
                int multiplier2 = 1;
                // Same product for reinforcements, using AIReinforceBonus.
                foreach (ForegroundObject fgo in rollup.EnemyReinforcementMultipliers)
                {
                    if (fgo.Player == null || fgo.Player.Type == PlayerType.AI)
                        continue;

                    multiplier2 *= fgo.UnitData.AIReinforceBonus;
                }

                // A product of 1 adds nothing to the message.
                if (multiplier > 1)
                {
                    if (warnMessage != string.Empty)
                        warnMessage += ", ";
                    warnMessage += multiplier + Language.Warn_WaveBonus;
                }
                if (multiplier2 > 1)
                {
                    if (warnMessage != string.Empty)
                        warnMessage += ", ";
                    warnMessage += multiplier2 + Language.Warn_ReinforceBonus;
                }

                if (warnMessage != string.Empty)
                {
                    Game.Instance.incomingWaveInfo.Add(new IncomingWaveInfo(warnMessage, false, Game.Instance.CurrentPlanet));
                }
            }
        }

        // Visibility follows the list on every call, including calls that reuse the list from an
        // earlier rebuild.
        if (Game.Instance.incomingWaveInfo.Count == 0)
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
    /// <summary>
    /// Width is the widest message, at least 100, plus 20; e.g. messages 80 and 240 wide give 260.
    /// </summary>
    protected override bool SubclassPreRender()
    {
        int maxWidth = 100;
        foreach (IncomingWaveInfo info in Game.Instance.incomingWaveInfo)
        {
            if (info.MessageWidth > maxWidth)
                maxWidth = info.MessageWidth;
        }
        this.buttonSet.SetWidth(maxWidth + 20);
        int itemCount = Game.Instance.incomingWaveInfo.Count;
        // Height covers at most 16 rows, although the button set still receives every item.
        if (itemCount > 16)
            itemCount = 16;
        this.buttonSet.SetHeight(this.buttonSet.GetHeightPerItem() * itemCount);
        this.buttonSet.SetItems(Game.Instance.incomingWaveInfo);
        // Anchors the window 15 pixels below the resource window's bottom-left corner.
        this.SetPosition(ResourceWindow.Instance.Bounds.x, ResourceWindow.Instance.Bounds.yMax + 15);

        SetFromControls();

        return true;
    }
    #endregion
}
