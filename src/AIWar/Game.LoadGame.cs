/*
 * Loads a saved game by reading a text file line by line and replaying each line through
 * ClientReceivingEncodedData, then checks the save version, enabled expansions and ship
 * populations before handing play to the lobby. The flags FreezeGameLoop, IsLoadingSavegame,
 * IsGameHost and MustFullSyncAfterLoad are shared across these steps, and host status is granted
 * only after the loaded data passes validation. The same class also routes planet control requests
 * by host status, queues client game commands with redundant ones pruned, guards entry into ship
 * placement mode, and turns keys and screen-edge mouse positions into viewport panning and zoom.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
namespace AIWar
{
    public partial class Game : Form
    {
        public void SendPlanetControlRequest(int PlanetNumber, int ControllingPlayer) { }
        public void SendPlanetControlChangeNotice(int PlanetNumber, int ControllingPlayer) { }
        public void QueryAllPlanetControl() { }
        /// <summary>
        /// A non-host client only sends a request and stops; the host skips the request and sends
        /// the change notice itself. Both calls go through Instance rather than this.
        /// </summary>
        public void RequestPlanetControl(int PlanetNumber, int Player)
        {
            if (!Instance.IsGameHost) { Instance.SendPlanetControlRequest(PlanetNumber, Player); return; }
            Instance.SendPlanetControlChangeNotice(PlanetNumber, Player);
        }
        public void DoLoadGame(string Filename)
        {
            this.HideAllWindows();
            AIWar.Windows.LoadingWindow.Instance.Show();
            AIWar.Windows.LoadingWindow.Instance.SetStatusAndDoEvents(Language.Current.GetValue("LoadingGame1"));
            string[] array = null;
            int num = 0;
            // Cleared first so a flag left from an earlier load cannot trigger a sync; only the
            // multi-human check further down sets it.
            this.MustFullSyncAfterLoad = false;
            try
            {
                try
                {
                    // While lines are replayed, the game loop is frozen and this instance is
                    // treated as a non-host local player 0. Host status is restored only on the
                    // success path.
                    this.FreezeGameLoop = true;
                    this.IsLoadingSavegame = true;
                    Instance.IsGameHost = false;
                    Instance.LocalPlayerNumber = 0;
                    AIWar.Windows.LoadingWindow.Instance.SetStatusAndDoEvents(Language.Current.GetValue("LoadingGame2"));
                    // Players are reset before the file is read so that loaded data is not merged
                    // into the previous session's state.
                    foreach (Player Player2 in this.players)
                    {
                        Player2.Reset(true);
                    }
                    array = File.ReadAllLines(Filename);
                    AIWar.Windows.LoadingWindow.Instance.SetStatusAndDoEvents(Language.Current.GetValue("LoadingGame3"));
                    try
                    {
                        // The header line holds the save version and, optionally, a second field
                        // that is later passed to CheckPlayerPopulation. For "7|3", num9 is 7 and
                        // num is 3. An unparsable version leaves num9 at 0, which never exceeds
                        // GameVersion, so the load goes on. An empty file makes array[0] throw,
                        // the surrounding catch swallows it, and the empty-planet check below
                        // sends the user back to the load screen.
                        string[] array3 = array[0].Split('|');
                        int num9 = 0;
                        try
                        {
                            num9 = Convert.ToInt32(array3[0]);
                        }
                        catch
                        {
                        }
                        // Saves written by a newer version are refused. The return still runs the
                        // finally block, which clears IsLoadingSavegame.
                        if (num9 > Game.GameVersion)
                        {
                            AIWar.Windows.StartGame.Instance.Show();
                            this.ShowModelessPopup(Language.Current.GetValue("LoadFailedT"), Language.Current.GetValue("LoadFailed1") + Environment.NewLine + Language.Current.GetValue("LoadFailed2") + num9.ToString() + Language.Current.GetValue("LoadFailed3") + Game.GameVersion.ToString() + Language.Current.GetValue("LoadFailed4") + num9.ToString() + Language.Current.GetValue("LoadFailed5"));
                            return;
                        }
                        if (array3.Length > 1)
                        {
                            num = Convert.ToInt32(array3[1]);
                        }
                    }
                    catch
                    {
                    }
                    int num10 = 0;
                    string[] array4 = array;
                    for (int i = 0; i < array4.Length; i++)
                    {
                        string text2 = array4[i];
                        this.ClientReceivingEncodedData(text2);
                        num10 = checked(num10 + 1);
                        if (num10 >= 1500)
                        {
                            Application.DoEvents();
                            num10 = 0;
                        }
                    }
                    // Wave names are rebuilt only after all lines are decoded, so that every wave
                    // sees the fully loaded state.
                    foreach (Planet planet in Instance.planets)
                    {
                        foreach (InboundWave wave in planet.InboundWaves)
                        {
                            wave.SetWaveName();
                        }
                    }
                    // text3 gathers one line for each expansion enabled in the save whose status
                    // is unknown or is anything other than TrialOnly or Available.
                    string text3 = "";
                    if (this.Options.EnabledExpansions.Count > 0)
                    {
                        foreach (int current in this.Options.EnabledExpansions.Keys)
                        {
                            if (Game.ExpansionStatuses.ContainsKey(current))
                            {
                                switch (Game.ExpansionStatuses[current])
                                {
                                    case ExpansionsStatus.TrialOnly:
                                    case ExpansionsStatus.Available:
                                        break;
                                    default:
                                        if (text3 != "")
                                        {
                                            text3 += Environment.NewLine;
                                        }
                                        text3 = text3 + Language.Current.GetValue("Expansion" + current.ToString() + "NameFull") + Language.Current.GetValue("ExpansionStartNotInstalled");
                                        break;
                                }
                            }
                            else
                            {
                                if (text3 != "")
                                {
                                    text3 += Environment.NewLine;
                                }
                                text3 = text3 + Language.Current.GetValue("Expansion" + current.ToString() + "NameFull") + Language.Current.GetValue("ExpansionStartNotInstalled");
                            }
                        }
                    }
                    // If an expansion is missing, or the replay produced no planets, the game is
                    // cleared and the load screen is shown again. The expansion popup appears only
                    // in the first case.
                    if (text3 != "" || this.planets.Count == 0)
                    {
                        AILoop.Instance.IsAIRunning = false;
                        this.ClearEntireGame(true, true);
                        this.SetRunStatus(RunStatus.GameStart, false);
                        this.HideAllWindows();
                        AIWar.Windows.LoadGame.Instance.StartDisplay();
                        Application.DoEvents();
                        if (text3 != "")
                        {
                            Instance.ShowModelessPopup(Language.Current.GetValue("ExpansionStartTitle"), text3);
                        }
                        return;
                    }
                    else
                    {
                        // Host status is granted before the population checks, which run as the
                        // host.
                        Instance.IsGameHost = true;
                        AIWar.Windows.LoadingWindow.Instance.SetStatusAndDoEvents(Language.Current.GetValue("LoadingGame4"));
                        // The generator is seeded from the map seed and its first 100 values are
                        // discarded. Capturable population checks therefore depend on both the
                        // seed and this fixed skip count.
                        MersenneTwister Random = new MersenneTwister(this.MapRandomSeed);
                        for (int num11 = 0; num11 < 100; num11 = checked(num11 + 1))
                        {
                            Random.Next();
                        }
                        // num13 counts human players. num14 records the object count before
                        // cleanup, so that any change made by the checks can be detected
                        // afterwards.
                        int num13 = 0;
                        int num14 = Instance.globalFgObjectsInternal.Count;
                        AIStartup.CleanupErroneousShipPopulationsFromPreviousVersions();
                        Player[] array5 = Instance.players;
                        for (int i = 0; i < array5.Length; i++)
                        {
                            Player Player = array5[i];
                            if (Player.Type == PlayerType.Player)
                            {
                                num13 = checked(num13 + 1);
                            }
                            // Every player that is not of AI type gets the player population
                            // check, using the header's second field. AI players get the
                            // capturable check, which uses the seeded generator.
                            if (Player.Type != PlayerType.AI)
                            {
                                AIStartup.CheckPlayerPopulation(Player, num);
                            }
                            else
                            {
                                AIStartup.CheckCapturablePopulation(Player, Random);
                            }
                        }
                        // A full sync is flagged only when there is more than one human player and
                        // the cleanup or checks changed the number of global objects.
                        if (num13 > 1 && num14 != Instance.globalFgObjectsInternal.Count)
                        {
                            this.MustFullSyncAfterLoad = true;
                        }
                    }
                    AIWar.Windows.LoadingWindow.Instance.SetStatusAndDoEvents(Language.Current.GetValue("LoadingGame10"));
                }
                catch (Exception ex)
                {
                    // On any load failure the game loop is unfrozen, host status is dropped, and
                    // the start screen is shown together with the exception text.
                    this.FreezeGameLoop = false;
                    Instance.IsGameHost = false;
                    AIWar.Windows.StartGame.Instance.Show();
                    this.ShowModelessPopup(Language.Current.GetValue("LoadFailedT"), Language.Current.GetValue("LoadFailed1") + Environment.NewLine + ex.ToString());
                    return;
                }
            }
            finally
            {
                // Runs on every exit, including the early returns for version, expansion or
                // empty-map problems.
                this.IsLoadingSavegame = false;
            }
            // Reached only after a successful load. The lobby begins the game first, the full sync
            // runs if it was flagged, and the flag is then reset.
            AIWar.Windows.Lobby.Instance.BeginGameAfterFullSync();
            if (this.MustFullSyncAfterLoad)
            {
                this.DoFullSync(false, false, true, false, -1);
            }
            this.MustFullSyncAfterLoad = false;
        }
        public void DoSaveGame(string Filename, bool ShowDialogs)
        {
        }
        public void DoFullSync(bool IsForSave, bool IsForDump, bool ShowDialogs, bool SendBeginFromLobby, int JustForPlayerNumber)
        {
        }
        public void SendTurnStarting(int OverridingTurn, bool SkipRandom)
        {
        }
        /// <summary>
        /// Nothing is queued while the unit relative chart is being exported. Otherwise, every
        /// queued command that reports itself as redundant with the new one is removed before the
        /// new command is appended at the end.
        /// </summary>
        public void RequestGameCommand(GameCommand Command)
        {
            if (this.IsExportingUnitRelativeChart)
            {
                return;
            }
            int i = 0;
            // The index advances only when nothing is removed, because RemoveAt shifts the next
            // element into slot i.
            while (i < this.ClientRequestedCommands.Count)
            {
                GameCommand CURTarget = this.ClientRequestedCommands[i];
                if (CURTarget.IsRedundantCommand(Command))
                {
                    this.ClientRequestedCommands.RemoveAt(i);
                    // The statistic wraps to 0 above 2,000,000,000, so the checked increment
                    // cannot overflow.
                    if (Game.RedundantCommandCount > 2000000000)
                    {
                        Game.RedundantCommandCount = 0;
                    }
                    Game.RedundantCommandCount = checked(Game.RedundantCommandCount + 1);
                }
                else
                {
                    i = checked(i + 1);
                }
            }
            this.ClientRequestedCommands.Add(Command);
        }
        public void PingServer()
        {
        }
        public InputMode InputMode
        {
            get
            {
                return this.inputMode;
            }
            set
            {
                // Leaving ship placement clears the default template's first placement and makes
                // the default the active template again.
                if (this.inputMode == InputMode.ShipPlacement && this.inputMode != value)
                {
                    this.DefaultSinglePlacementConstructionTemplate.UnitPlacements[0].RightItem = ForegroundObjectType.None;
                    this.ShipPlacementConstructionTemplate = this.DefaultSinglePlacementConstructionTemplate;
                }
                // Entering ship placement is silently refused unless the active template has a
                // first placement with a real item. Right after leaving that mode the default
                // template's first item is None, so a caller must set a template before switching
                // back.
                if (value == InputMode.ShipPlacement && (this.ShipPlacementConstructionTemplate == null || this.ShipPlacementConstructionTemplate.UnitPlacements.Count <= 0 || this.ShipPlacementConstructionTemplate.UnitPlacements[0].RightItem == ForegroundObjectType.None))
                {
                    return;
                }
                // The popup list is cleared on every accepted assignment, even when the value does
                // not change.
                if (this.PopupListbox != null)
                {
                    this.PopupListbox.ClearItems();
                }
                this.inputMode = value;
            }
        }
        public void ScrollHandling()
        {
            // Keyboard and edge scrolling run only while the form has focus and the in-game menu
            // is hidden.
            if (!this.Focused || AIWar.Windows.InGameMenu.Instance.Visible)
            {
                return;
            }
            // Each held key is handled on its own, so holding up and right at the same time pans
            // diagonally in one call.
            if (DirectInputWrapper.KeyDownUp)
            {
                this.KeyScroll(0, -1);
            }
            if (DirectInputWrapper.KeyDownDown)
            {
                this.KeyScroll(0, 1);
            }
            if (DirectInputWrapper.KeyDownLeft)
            {
                this.KeyScroll(-1, 0);
            }
            if (DirectInputWrapper.KeyDownRight)
            {
                this.KeyScroll(1, 0);
            }
            if (DirectInputWrapper.KeyDownPgDown)
            {
                // Both zoom keys use the same step, and the boolean selects the direction.
                this.DoZoom(FInt.FromParts(0, 500), true);
            }
            if (DirectInputWrapper.KeyDownPgUp)
            {
                this.DoZoom(FInt.FromParts(0, 500), false);
            }
            if (DirectInputWrapper.KeyDownSpace)
            {
                this.SetViewportCenteredOnSelectedUnits();
            }
            // Edge panning is also checked on every call that passes the focus test.
            this.MouseScroll();
        }
        public void MouseScroll()
        {
            // Edge panning is skipped in galaxy view, when the setting is off, or before the game
            // has progressed.
            if (!this.ContainsFocus || this.ShowGalaxyView || !this.GameSettings.AllowEdgePanning)
            {
                return;
            }
            if (this.RunStatus == RunStatus.BeforeProgress)
            {
                return;
            }
            Point p = Cursor.Position;
            // Pan distance shrinks as zoom grows. For example, a base speed of 40 at zoom 2 gives
            // 20, and holding shift doubles it to 40; ReversePanSpeed inverts what shift means.
            int Amount = (this.GameSettings.BasePanSpeed / Direct3DWrapper.Zoom).IntValue;
            if ((!this.GameSettings.ReversePanSpeed && DirectInputWrapper.KeyDownShift) || (this.GameSettings.ReversePanSpeed && !DirectInputWrapper.KeyDownShift))
            {
                Amount = checked(Amount * 2);
            }
            int X = Direct3DWrapper.ViewportCenterX;
            int Y = Direct3DWrapper.ViewportCenterY;
            // The cursor counts as being at an edge within 10 pixels of the form's bounds. On each
            // axis the left or top edge is tested first and wins.
            if (p.X <= checked(this.Left + 10))
            {
                X = checked(X - Amount);
            }
            else if (p.X >= checked(this.Right - 10))
            {
                X = checked(X + Amount);
            }
            if (p.Y <= checked(this.Top + 10))
            {
                Y = checked(Y - Amount);
            }
            else if (p.Y >= checked(this.Bottom - 10))
            {
                Y = checked(Y + Amount);
            }
            if (X != Direct3DWrapper.ViewportCenterX || Y != Direct3DWrapper.ViewportCenterY)
            {
                Direct3DWrapper.SetViewportCenter(X, Y);
            }
            // A synthetic mouse move is sent on every call, even when the view did not pan, so the
            // move handler sees the current cursor position.
            this.GameForm_MouseMove(null, new MouseEventArgs(MouseButtons.None, 0, p.X, p.Y, 0));
        }
    }
}
