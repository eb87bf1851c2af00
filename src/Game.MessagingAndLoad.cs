/*
 * Builds pipe-delimited lobby and in-game network messages and routes them through the server
 * wrapper when this machine hosts, or the client wrapper when it does not. It also drives
 * multi-stage processes that run one step per frame. StartMultiStageProcess arms a process,
 * SetLastGUIMultiStageProcess records which step has been drawn, and ContinueMultiStageProcess
 * only advances once that record matches, ending the process when a step returns false. Save
 * loading uses this driver: DoLoadGame resets the load fields and ContinueLoadingGame then walks
 * steps 0 to 16. StartGameFromLobby checks the lobby before launching its own process.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Diagnostics;
using Lidgren.Network;
using System.IO;
// This is the main game object that encompasses everything. It's a singleton.

public partial class Game {

    #region Messaging

    #region Sending 
    /// <summary>
    /// Sends only when the host speaks for a non-human slot, when the slot is the local player, or
    /// when DefinitelySend forces it. The payload is number|type|color|name|difficulty|AI
    /// type|handicap|trial flag. A host sends to one player when ToPlayer &gt;= 0 and broadcasts
    /// when it is negative; a client always sends to the server and ignores ToPlayer.
    /// </summary>
    public void SendPlayerUpdate(int PlayerNumber, int ToPlayer, bool DefinitelySend) {
        Player p = players[PlayerNumber];
        if ((this.IsGameHost && p.Type != PlayerType.Player) || this.LocalPlayerNumber == p.Number || DefinitelySend) {
            string m = PlayerNumber + "|" + ((int)(p.Type)) + "|" + ColorMath.SerializeToInt(p.Color) + "|" + p.Name + "|" + p.AIDifficulty.RawValue + "|" + ((int)p.AIType)
                + "|" + p.Handicap + "|" + p.IsTrialPlayer;
            if (IsGameHost) {
                if (ToPlayer >= 0) {
                    NetworkServerWrapper.Instance.SendPerPlayerMessage(false, NetworkMessageType.S_LobbyPlayerUpdate, m, ToPlayer);
                } else {
                    NetworkServerWrapper.Instance.SendGlobalMessage(true, NetworkMessageType.S_LobbyPlayerUpdate, m);
                }
            } else {
                NetworkClientWrapper.Instance.SendMessageToServer(NetworkMessageType.S_LobbyPlayerUpdate, m);
            }
        }
    }
    /// <summary>
    /// Uses the same gating and routing as SendPlayerUpdate. The payload is number|readiness; for
    /// player 3 being ready, bool formatting gives "3|True".
    /// </summary>
    public void SendReadinessUpdate(int PlayerNumber, int ToPlayer, bool DefinitelySend) {
        Player p = players[PlayerNumber];
        if ((this.IsGameHost && p.Type != PlayerType.Player) || this.LocalPlayerNumber == p.Number || DefinitelySend) {
            string m = PlayerNumber + "|" + p.IsReadyToStart;
            if (IsGameHost) {
                if (ToPlayer >= 0) {
                    NetworkServerWrapper.Instance.SendPerPlayerMessage(false, NetworkMessageType.S_LobbyReadinessUpdate, m, ToPlayer);
                } else {
                    NetworkServerWrapper.Instance.SendGlobalMessage(true, NetworkMessageType.S_LobbyReadinessUpdate, m);
                }
            } else {
                NetworkClientWrapper.Instance.SendMessageToServer(NetworkMessageType.S_LobbyReadinessUpdate, m);
            }
        }
    }
    /// <summary>
    /// Always goes through the server wrapper. The payload is planets|seed|IsFirst|style as an int,
    /// e.g. 40|12345|True|2. A ToPlayer of -1 broadcasts to everyone.
    /// </summary>
    public void SendLobbyMapUpdate(int NumberPlanets, int MapSeed, MapStyle MapStyle, int ToPlayer, bool IsFirst) {
        if (ToPlayer >= 0) {
            NetworkServerWrapper.Instance.SendPerPlayerMessage(false, NetworkMessageType.C_LobbyMapUpdate, NumberPlanets + "|" + MapSeed + 
                "|" + IsFirst + "|" + ((int)MapStyle), ToPlayer);
        } else {
            NetworkServerWrapper.Instance.SendGlobalMessage(false, NetworkMessageType.C_LobbyMapUpdate, NumberPlanets + "|" + MapSeed +
                "|" + IsFirst + "|" + ((int)MapStyle));
        }

    }
    /// <summary>
    /// Sends the options' full state string, either to one player or to all players when ToPlayer
    /// is negative.
    /// </summary>
    public void SendLobbyGameOptionsUpdate(int ToPlayer) {
        if (ToPlayer >= 0) {
            NetworkServerWrapper.Instance.SendPerPlayerMessage(false, NetworkMessageType.C_LobbyGameOptionsUpdate, this.Options.CreateStateString(), ToPlayer);
        } else {
            NetworkServerWrapper.Instance.SendGlobalMessage(false, NetworkMessageType.C_LobbyGameOptionsUpdate, this.Options.CreateStateString());
        }
    }
    /// <summary>
    /// Empty text is dropped, and nothing happens unless the lobby will be drawn next GUI frame.
    /// When broadcasting, the text goes out through SendLobbyChat with SendToSelf true. Otherwise
    /// it is only appended to the local chat list.
    /// </summary>
    public void AddLobbyMessage(string Message, bool SendToAllPlayers) {
        if (Message.Length == 0) return;
        if (LobbyPlayer.Instance.ShouldBeDrawnNextGUIFrame) {
            if (SendToAllPlayers) {
                SendLobbyChat(Message, true);
            } else {
                LobbyPlayer.Instance.ChatMessages.Add(Message);
            }
        }
		
    }
    public void AddIngameChatMessageRaw(string Message, bool SendToAllPlayers) {
        // Expects "playerNumber|text", as built by ComposeAndSendIngameChat. Input is dropped if
        // it is empty, has no pipe, or a tutorial is running.
        if (Message == string.Empty || Message.IndexOf("|") < 0 || CurrentTutorial != null) return;
        // Convert.ToInt32 throws if the text before the first pipe is not numeric. For "2|Bob:
        // hi", the sender is 2 and the shown line is the local short time, then " - Bob:    hi".
        int PlayerNumber = Convert.ToInt32(Message.Substring(0, Message.IndexOf("|")));
        string FinalMessage = DateTime.Now.ToShortTimeString() + " - " + Message.Substring(Message.IndexOf("|") + 1);

        // Messages from players outside the local player's team are discarded.
        if (!Player.AreSameTeam(Instance.LocalPlayerNumber, PlayerNumber)) return;
        if (renderer == null) return;
        TextLine newMessage = new TextLine(string.Empty, FinalMessage, FontType.ChatText, ColorMath.White);
        ZenmevelGUIManager.Instance.AddLocalMessage(newMessage);
    }
    /// <summary>
    /// Only the host acts. It tells the player to disconnect, resets that slot, then broadcasts the
    /// slot with DefinitelySend so the update passes the gating in SendPlayerUpdate.
    /// </summary>
    public void KickPlayer(int PlayerNumber) {
        if (IsGameHost) {
            NetworkServerWrapper.Instance.SendPerPlayerMessage(false, NetworkMessageType.C_ForceDisconnect, String.Empty, PlayerNumber);
            Player p = players[PlayerNumber];
            p.Reset(true);
            SendPlayerUpdate(p.Number, -1, true);
        }
    }
    public void SendLobbyChat(string Message, bool SendToSelf) {
        if (IsGameHost) {
            // A host broadcasts directly, and SendToSelf decides whether it also receives its own
            // message. A client relays through the server.
            NetworkServerWrapper.Instance.SendGlobalMessage(SendToSelf, NetworkMessageType.S_LobbyChatMessage, Message);
        } else {
            NetworkClientWrapper.Instance.SendMessageToServer(NetworkMessageType.S_LobbyChatMessage, Message);
        }

    }
    public void SendIngameChat(string Message, bool SendToSelf) {
        if (IsGameHost) {
            NetworkServerWrapper.Instance.SendGlobalMessage(SendToSelf, NetworkMessageType.S_ChatMessage, Message);
        } else {
            NetworkClientWrapper.Instance.SendMessageToServer(NetworkMessageType.S_ChatMessage, Message);
        }
    }
    /// <summary>
    /// Creates chat message from input and sends it
    /// </summary>
    /// <param name="InputText"></param>
    public void ComposeAndSendIngameChat(string InputText) {
        // Builds "localNumber|name:    text" so receivers can split off the sender number. If
        // Cheats.CheckCheat matches the text, a localized cheat suffix is appended before sending
        // to everyone, self included.
        if (InputText == null || InputText == string.Empty) return;
        bool IsCheat = Cheats.CheckCheat(InputText);
        SendIngameChat(LocalPlayerNumber.ToString() + "|" + players[LocalPlayerNumber].Name + ":    " + InputText + (IsCheat ? Language.Current.GetValue("Cheat") : string.Empty), true);
        
    }

    /// <summary>
    /// This is used to tell the host that you want to take control of a planet.
    /// It will lock control as of Game Start.
    /// </summary>
    public void SendPlanetControlRequest(int PlanetNumber, int ControllingPlayer) {
        // Only clients send this request, with payload planet|player.
        if (IsGameHost) return;
        NetworkClientWrapper.Instance.SendMessageToServer(NetworkMessageType.S_PlanetControlChangeRequest, PlanetNumber.ToString() + "|" + ControllingPlayer.ToString());
    }

    /// <summary>
    /// This tells the entire network that the host has changed control of a controller.
    /// It does NOT lock control -- those clients are still free to send a new control change request.
    /// It should only be SENT by the host.
    /// </summary>
    public void SendPlanetControlChangeNotice(int PlanetNumber, int ControllingPlayer) {
        // Broadcast includes the host itself so its own view applies the same change.
        if (!IsGameHost) return;
        NetworkServerWrapper.Instance.SendGlobalMessage(true, NetworkMessageType.C_LobbyPlanetControlChange, PlanetNumber.ToString() + "|" + ControllingPlayer.ToString());
    }

    /// <summary>
    /// This allows a client to request up-to-date information on control of all planets.
    /// </summary>
    public void QueryAllPlanetControl() {
        if (IsGameHost) return;
        // After asking the host, every local planet is set to controller -1 so only the host's
        // replies repopulate control.
        NetworkClientWrapper.Instance.SendMessageToServer(NetworkMessageType.S_LobbyQueryAllPlanetControl, string.Empty);
        foreach (Planet p in planets) {
            p.SetControllingPlayer(-1);
        }
    }

    /// <summary>
    /// This allows a client to request up-to-date information on settings and the like.
    /// </summary>
    public void QueryAllLobbyData() {
        // Clients only, with an empty payload; the host decides what to send back.
        if (IsGameHost) return;
        NetworkClientWrapper.Instance.SendMessageToServer(NetworkMessageType.S_LobbyQueryAllData, String.Empty);
    }


    /// <summary>
    /// This is immediate from a user's perspective, but in the background it sends a networked request
    /// Other clients should not ever use this, unless they have a mouse attached to a non-host PC, which shouldn't be possible.
    /// </summary>
    public void RequestPlanetControl(int PlanetNumber, int Player) {
        // A client asks the host, while the host applies the change by broadcasting it directly.
        if (!Game.Instance.IsGameHost) {
            Game.Instance.SendPlanetControlRequest(PlanetNumber, Player);
        } else {
            Game.Instance.SendPlanetControlChangeNotice(PlanetNumber, Player);
        }
    }
    #endregion
    #endregion

    #region Multi-Stage Process
    public void StartMultiStageProcess(MultiStageProcessType Process) {
        // Only one process may run at a time; a second start just plays a buzz sound.
        if (CurrentMultiStageProcess != MultiStageProcessType.None) {
            Game.Instance.PlaySound("Buzz", SoundType.Interface);
            return;
        }
        CurrentMultiStageProcess = Process;
        CurrentMultiStageProcessStep = 0;
        // None with step -1 never matches the new process at step 0, so the first step waits until
        // a frame has been drawn.
        LastGUIMultiStageProcess = MultiStageProcessType.None;
        LastGUIMultiStageProcessStep = -1;
    }

    public void StopMultiStageProcess() {
        CurrentMultiStageProcess = MultiStageProcessType.None;
        // Step -1 marks the process as idle.
        CurrentMultiStageProcessStep = -1;
    }

    public void ContinueMultiStageProcess() {
        if (LastGUIMultiStageProcess != CurrentMultiStageProcess || LastGUIMultiStageProcessStep != CurrentMultiStageProcessStep) {
            return; //we are waiting until at least one frame is drawn before continuing the process, it makes it look smoother
        }
        // Each Continue method returns false to end its process, whether it finished or failed.
        switch (CurrentMultiStageProcess) {
            case MultiStageProcessType.GameInit:
                if (!ContinueInitializeGame()) { StopMultiStageProcess(); }
                break;
            case MultiStageProcessType.LoadSavegame:
                if (!ContinueLoadingGame()) StopMultiStageProcess();
                break;
            case MultiStageProcessType.StartGameFromLobby:
                if (!ContinueStartingGameFromLobby()) StopMultiStageProcess();
                break;
            default:
                // Any process type without a case here throws.
                throw new Exception(CurrentMultiStageProcess + " not defined!");
        }
        // The step is only bumped while a process still runs, so a stop leaves it at -1. A step
        // that decremented itself is rerun on the next frame.
        if (CurrentMultiStageProcess != MultiStageProcessType.None) {
            CurrentMultiStageProcessStep++;
        }
        // Forces a generation-0 collection after every step.
        GC.Collect(0);
    }

    /// <summary>
    /// Records the process and step just shown, which unblocks the next ContinueMultiStageProcess
    /// call.
    /// </summary>
    public void SetLastGUIMultiStageProcess() {
        LastGUIMultiStageProcess = CurrentMultiStageProcess;
        LastGUIMultiStageProcessStep = CurrentMultiStageProcessStep;
    }
    #endregion

    #region Load Game
    public void DoLoadGame(string Filename) {
        HideAllWindows();
        // If another process is already running this start is refused, but the loading fields
        // below are still overwritten.
        this.StartMultiStageProcess(MultiStageProcessType.LoadSavegame);
        this.LoadingGameFilename = Filename;
        this.CurrentMultiStageProcessMessage = Language.Current.GetValue("LoadingGame1");

        this.MustFullSyncAfterLoad = false;
        this.LoadingGameMessages = null;
        this.LoadingVersionInternal = 0;
        this.MessageParsingIndex = 0;
    }
    /// <summary>
    /// Each call runs one step and returns true to continue or false to stop. Any exception inside
    /// a step is caught below and ends the load.
    /// </summary>
    private bool ContinueLoadingGame() {
        if (this.CurrentMultiStageProcess != MultiStageProcessType.LoadSavegame) return false;

        try {
            switch (this.CurrentMultiStageProcessStep) {
                case 0:
                    // The game loop freezes, and during parsing this machine acts as a non-host
                    // with local player 0.
                    this.FreezeGameLoop = true;
                    Instance.IsGameHost = false;
                    this.LocalPlayerNumber = 0;
                    this.CurrentMultiStageProcessMessage = Language.Current.GetValue("LoadingGame2a");
                    return true;
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                case 9:
                case 10:
                    // Steps 1 through 10 reset one player slot each: step 1 resets players[0] and
                    // step 10 resets players[9].
                    players[this.CurrentMultiStageProcessStep - 1].Reset(true);
                    return true;
                case 11:
                    // Reads the whole save into memory, one encoded message per line.
                    this.LoadingGameMessages = System.IO.File.ReadAllLines(LoadingGameFilename);
                    this.CurrentMultiStageProcessMessage = Language.Current.GetValue("LoadingGame3");
                    return true;
                case 12:
                    // The first line is version|internal version. An unparsable version is treated
                    // as 0 and accepted, while a version above GameVersion aborts with a popup.
                    string[] ParsedHeader = this.LoadingGameMessages[0].Split('|');
                    int HeaderVersion = 0;
                    try {
                        HeaderVersion = Convert.ToInt32(ParsedHeader[0]);
                    }catch {}
                    if (HeaderVersion > GameVersion) {
                        ShowModelessPopup(Language.Current.GetValue("LoadFailedT"), Language.Current.GetValue("LoadFailed1") + "\n" +
                            Language.Current.GetValue("LoadFailed2") + HeaderVersion + Language.Current.GetValue("LoadFailed3") + GameVersion + 
                            Language.Current.GetValue("LoadFailed4") + HeaderVersion + Language.Current.GetValue("LoadFailed5"));
                        return false;
                    }

                    // The internal version is optional and stays 0 when it is absent. If it is
                    // present but not numeric, the exception ends the load through the outer
                    // catch.
                    if (ParsedHeader.Length > 1) {
                        LoadingVersionInternal = Convert.ToInt32(ParsedHeader[1]);
                    }
                    return true;
                case 13:
                    int ParsedMessagesThisFrame = 0;
                    // Each line is replayed through ClientReceivingEncodedData, starting at index
                    // 0 so the header line is passed too. Parsing stops after 1500 lines per
                    // frame; 4000 lines take three frames handling 1500, 1500 and 1000.
                    while (MessageParsingIndex < LoadingGameMessages.Length) {
                        this.ClientReceivingEncodedData(LoadingGameMessages[MessageParsingIndex]);
                        MessageParsingIndex++;
                        ParsedMessagesThisFrame++;
                        if (ParsedMessagesThisFrame >= 1500) {
                            // This cancels the increment in ContinueMultiStageProcess so the step
                            // stays 13. MessageParsingIndex keeps the position between frames.
                            CurrentMultiStageProcessStep--; //rerun this step next frame
                            CurrentMultiStageProcessMessage = Language.Current.GetValue("LoadingGame3a") + " " +
                                MessageParsingIndex + " / " + LoadingGameMessages.Length;
                            ParsedMessagesThisFrame = 0;
                            break;
                        }
                    }
                    return true;
                case 14:
                    // Drops the loaded lines and rebuilds names for every inbound wave now that
                    // all data is present.
                    this.LoadingGameMessages = null;
                    
                    foreach (Planet p in Game.Instance.planets) {
                        foreach (InboundWave iw in p.InboundWaves) {
                            iw.SetWaveName();
                        }
                    }


                    string FullMessage = string.Empty;
                    if (Options.EnabledExpansions.Count > 0) {
                        foreach (int w in Options.EnabledExpansions.Keys) {
                            // Any enabled expansion whose status is neither TrialOnly nor
                            // Available adds one line to the missing-expansion message.
                            switch (ExpansionStatuses[w]) {
                                case ExpansionsStatus.TrialOnly:
                                case ExpansionsStatus.Available:
                                    break;
                                default:
                                    if (FullMessage != string.Empty) FullMessage += "\n";
                                    FullMessage += Language.Current.GetValue("Expansion" + w + "NameFull") + Language.Current.GetValue("ExpansionStartNotInstalled");
                                    break;
                            }
                        }
                    }
                    // A missing expansion or an empty map abandons the load. Networking and the AI
                    // stop, the game is cleared, and the status returns to GameStart. Only the
                    // expansion case shows a popup.
                    if (FullMessage != string.Empty || planets.Count == 0) { //NOTE: hardcoded exclusion of planets having 0 count
                        NetworkServerWrapper.Instance.ShutDown(false);
                        NetworkClientWrapper.Instance.ShutDown(false);
                        AILoop.Instance.IsAIRunning = false;
                        ClearEntireGame(true, true);
                        SetRunStatus(global::RunStatus.GameStart, false);
                        HideAllWindows();

                        if (FullMessage != string.Empty) Instance.ShowModelessPopup(Language.Current.GetValue("ExpansionStartTitle"), FullMessage);
                        return false;
                    }
                    
                    this.CurrentMultiStageProcessMessage = Language.Current.GetValue("LoadingGame4");
                    return true;
                case 15:
                    // This machine now hosts the loaded game. The map random is seeded from
                    // MapRandomSeed and advanced by 100 draws before use.
                    Instance.IsGameHost = true;
                    MersenneTwister mapRandom = new MersenneTwister(MapRandomSeed);
                    for (int r = 0; r < 100; r++) mapRandom.Next(); //get mapRandom far from the start

                    int NumberHumanPlayers = 0;
                    int oldFgCount = Instance.globalFgObjectsInternal.Count;
                    AIStartup.CleanupErroneousShipPopulationsFromPreviousVersions();
                    foreach (Player player in Instance.players) {
                        if (player.Type == PlayerType.Player) NumberHumanPlayers++;
                        // Non-AI players get a population check that depends on the loaded
                        // internal version, while AI players get a capturable-population check
                        // using mapRandom.
                        if (player.Type != PlayerType.AI) {
                            AIStartup.CheckPlayerPopulation(player, LoadingVersionInternal);
                        } else {
                            AIStartup.CheckCapturablePopulation(player, mapRandom);
                        }
                    }
                    // A full sync is needed only if there is more than one human and the checks
                    // changed the number of global foreground objects.
                    if (NumberHumanPlayers > 1 && oldFgCount != Instance.globalFgObjectsInternal.Count) MustFullSyncAfterLoad = true;

                    this.CurrentMultiStageProcessMessage = Language.Current.GetValue("LoadingGame10");
                    return true;
                case 16:
                    // The server is started unless this is a second game on the same machine or a
                    // tutorial is running.
                    if (!IsSecondGameOnMachine && CurrentTutorial==null) NetworkServerWrapper.Instance.StartServer();
                    
                    foreach (Player player in Instance.players) {
                        if (player.Type != PlayerType.Player || player.Number == LocalPlayerNumber) continue;
                        // Registers each remote human's number and name with the server; the local
                        // player is skipped.
                        NetworkServerWrapper.Instance.SendPerConnectionIndexMessage(false, NetworkMessageType.S_RememberPlayerConnection, player.Number + "|" + player.Name, -1);
                    }

                    LobbyPlayer.Instance.BeginGameAfterFullSync();
                    if (MustFullSyncAfterLoad) {
                        DoFullSync(false, false, true, false, -1);
                    }
                    // Always returns false, which ends the load process after the game begins and
                    // any required full sync has been sent.
                    MustFullSyncAfterLoad = false;
                    return false;
            }
        } catch (Exception ex) {
            // Any exception unfreezes the loop, drops host status, logs the stack trace and shows
            // it in a popup.
            FreezeGameLoop = false;
            Instance.IsGameHost = false;
            UnityEngine.Debug.Log(ex.Message + "\n-----------------\n" + ex.StackTrace);
            ShowModelessPopup(Language.Current.GetValue("LoadFailedT"), Language.Current.GetValue("LoadFailed1") + "\n" + ex);
            return false; //error occured
        }
        return true;
    }
    #endregion

    #region Start Game from Lobby
    public void StartGameFromLobby() {
        // Refuses to start without planets. Rejection notices here go through AddLobbyMessage,
        // which only sends while the lobby is being drawn.
        if (Game.Instance.planets.Count == 0) { AddLobbyMessage(Language.Current.GetValue("NoMap1"), true); return; }
        Dictionary<Color, bool> Colors = new Dictionary<Color, bool>();
        int PlayerCount = 0;
        bool NotReady = false;
        foreach (Player player in Game.Instance.players) {
            if (player.Type == PlayerType.Player || player.Type == PlayerType.AI) {
                // Humans and AIs must all have distinct colors; the first duplicate found stops
                // the start.
                if (Colors.ContainsKey(player.Color)) { AddLobbyMessage(Language.Current.GetValue("ColorConflictM"), true); return; }
                Colors[player.Color] = true;
            }
            if (player.Type == PlayerType.Player) {
                PlayerCount++;
                if (!player.IsReadyToStart) NotReady = true;
            }
        }
        // Readiness is only required when more than one human is present, so a single human may
        // start without being ready.
        if (PlayerCount > 1 && NotReady) { AddLobbyMessage(Language.Current.GetValue("NotReadyM"), true); return; }

        HideAllWindows();
        // Creates the map random for the later steps of the start process before that process
        // begins.
        StartGameFromLobby_mapRandom = new MersenneTwister(Instance.MapRandomSeed);
        this.StartMultiStageProcess(MultiStageProcessType.StartGameFromLobby);
        CurrentMultiStageProcessMessage = Language.Current.GetValue("MultiStage_StartGameFromLobby_1");
    }
        
    #endregion
}
