using System;
using System.Collections.Generic;
using System.IO;

using UnityEngine;
using Math = System.Math;

public partial class Game
{
    #region viewport and zoom
    /// <summary>
    /// The center of the view stays within this many game units of the origin on each axis, the
    /// extent of a planet's map: the minimap maps its rim to 60000 and the planet backdrop scrolls
    /// over the same range.
    /// </summary>
    private const int VIEWPORT_CENTER_LIMIT = 60000;

    /// <summary>
    /// Left edge of the view, in game units.
    /// </summary>
    public int ViewportX
    {
        get
        {
            return viewportX;
        }
    }
    /// <summary>
    /// Top edge of the view, in game units.
    /// </summary>
    public int ViewportY
    {
        get
        {
            return viewportY;
        }
    }
    /// <summary>
    /// Width of the view in game units: the screen width divided by the zoom.
    /// </summary>
    public int ViewportWidth
    {
        get
        {
            return viewportWidth;
        }
    }
    public int ViewportHeight
    {
        get
        {
            return viewportHeight;
        }
    }
    /// <summary>
    /// Width of the view in screen pixels, whatever the zoom.
    /// </summary>
    public int ViewportBaseWidth
    {
        get
        {
            return viewportBaseWidth;
        }
    }
    public int ViewportBaseHeight
    {
        get
        {
            return viewportBaseHeight;
        }
    }
    /// <summary>
    /// The game-unit point shown at the middle of the screen.
    /// </summary>
    public int ViewportCenterX
    {
        get
        {
            return viewportCenterX;
        }
    }
    public int ViewportCenterY
    {
        get
        {
            return viewportCenterY;
        }
    }
    /// <summary>
    /// Screen pixels per game unit: 1 is the closest view, MaxZoom the farthest. While a zoom
    /// with speed runs, this is the value reached so far, not the target.
    /// </summary>
    public FInt Zoom
    {
        get
        {
            return zoom;
        }
    }

    /// <summary>
    /// Sets the size of the screen area the view fills, in pixels. The center stays where it is.
    /// </summary>
    public void SetViewportSize(int Width, int Height)
    {
        viewportBaseWidth = Width;
        viewportBaseHeight = Height;
        RecalculateViewport();
    }

    /// <summary>
    /// Moves the view so that the given game-unit point is at the middle of the screen. The point
    /// is held within VIEWPORT_CENTER_LIMIT on each axis.
    /// </summary>
    public void SetViewportCenter(int X, int Y)
    {
        if (X < -VIEWPORT_CENTER_LIMIT)
            X = -VIEWPORT_CENTER_LIMIT;
        else if (X > VIEWPORT_CENTER_LIMIT)
            X = VIEWPORT_CENTER_LIMIT;
        if (Y < -VIEWPORT_CENTER_LIMIT)
            Y = -VIEWPORT_CENTER_LIMIT;
        else if (Y > VIEWPORT_CENTER_LIMIT)
            Y = VIEWPORT_CENTER_LIMIT;
        viewportCenterX = X;
        viewportCenterY = Y;
        RecalculateViewport();
    }

    /// <summary>
    /// Derives the game-unit size and corner of the view from the screen size, the center and the
    /// zoom. PointFromCursor and PointToCursor depend on these staying consistent.
    /// </summary>
    private void RecalculateViewport()
    {
        viewportWidth = ((FInt)viewportBaseWidth / zoom).IntValue;
        viewportHeight = ((FInt)viewportBaseHeight / zoom).IntValue;
        viewportX = viewportCenterX - viewportWidth / 2;
        viewportY = viewportCenterY - viewportHeight / 2;
    }

    /// <summary>
    /// Starts a zoom toward NewZoom, held between MaxZoom and 1. With IsInstant, or a speed of
    /// zero or less, the zoom is set at once; otherwise CheckZoom moves it Speed zoom units per
    /// real second until it arrives. CenterZoom keeps the middle of the screen in place; without
    /// it, the game point under the cursor at the time of this call stays under that screen point.
    /// </summary>
    public void SetZoomWithSpeed(FInt NewZoom, bool IsInstant, bool CenterZoom, FInt Speed)
    {
        if (NewZoom < MaxZoom)
            NewZoom = MaxZoom;
        else if (NewZoom > Mat.One)
            NewZoom = Mat.One;

        isCenterZooming = CenterZoom;
        if (!CenterZoom)
            nonCenterZoomScreenPoint = ZenmevelMouseInput.NonGUIInstance.ScreenPoint;

        targetZoom = NewZoom;
        if (IsInstant || Speed <= Mat.Zero)
        {
            targetZoomSpeed = Mat.Zero;
            isTargetZooming = false;
            ApplyZoom(NewZoom);
        }
        else
        {
            targetZoomSpeed = Speed;
            isTargetZooming = true;
        }
    }

    /// <summary>
    /// Sets the zoom and moves the view as isCenterZooming asks.
    /// </summary>
    private void ApplyZoom(FInt NewZoom)
    {
        if (isCenterZooming)
        {
            zoom = NewZoom;
            RecalculateViewport();
            return;
        }
        // The game point under the zoom's screen point is found with the old zoom, and the view
        // is then placed so that the same point lies under it with the new zoom.
        ZenmevelPoint worldPoint = PointFromCursor(nonCenterZoomScreenPoint);
        zoom = NewZoom;
        int left = worldPoint.X - GetWorldDistanceFromScreenDistance(nonCenterZoomScreenPoint.X);
        int top = worldPoint.Y - GetWorldDistanceFromScreenDistance(nonCenterZoomScreenPoint.Y);
        SetViewportCenter(left + ((FInt)viewportBaseWidth / zoom).IntValue / 2,
                          top + ((FInt)viewportBaseHeight / zoom).IntValue / 2);
    }

    /// <summary>
    /// The zoom that a further step in the given direction counts from: the target of the zoom
    /// still running when it goes the same way, so quick steps add up, otherwise the current zoom.
    /// </summary>
    public FInt GetEffectiveAdditiveZoom(bool IsZoomingIn)
    {
        if (isTargetZooming)
        {
            if (IsZoomingIn && targetZoom > zoom)
                return targetZoom;
            if (!IsZoomingIn && targetZoom < zoom)
                return targetZoom;
        }
        return zoom;
    }

    /// <summary>
    /// True once the zoom is at or below the level from which units show as icons
    /// (GameSettings.ShowIconsAtLevel).
    /// </summary>
    public bool GetIsFarZoom()
    {
        return zoom <= GameSettings.ShowIconsAtLevel;
    }

    /// <summary>
    /// Run once a frame with the scrolling. The held smooth-zoom keys step through the zoom table
    /// at KeyboardZoomSpeed steps a second, and a zoom started with a speed moves on by this
    /// frame's share.
    /// </summary>
    public void CheckZoom()
    {
        bool zoomIn = ActiveKeyBinds[(int)KeyBind.SmoothZoomIn];
        bool zoomOut = ActiveKeyBinds[(int)KeyBind.SmoothZoomOut];
        if (zoomIn != zoomOut && !ShowGalaxyView)
        {
            // Steps are whole table entries; the part of a step left over carries into the next
            // frame.
            accumulatedCheckZoomTicks += RealDeltaTime * GameSettings.KeyboardZoomSpeed;
            int ticks = (int)accumulatedCheckZoomTicks;
            if (ticks > 0)
            {
                accumulatedCheckZoomTicks -= ticks;
                DoZoom(ticks, zoomOut, !GameSettings.ZoomInHotkeysCenterOnCursor, GameSettings.KeyboardDirectZoomSpeed);
            }
        }
        else
            accumulatedCheckZoomTicks = 0.0f;

        if (!isTargetZooming)
            return;
        FInt step = targetZoomSpeed * FInt.CreateFromDoubleNonSim(RealDeltaTime);
        FInt next;
        if (zoom < targetZoom)
        {
            next = zoom + step;
            if (next > targetZoom)
                next = targetZoom;
        }
        else
        {
            next = zoom - step;
            if (next < targetZoom)
                next = targetZoom;
        }
        ApplyZoom(next);
        if (zoom == targetZoom)
            isTargetZooming = false;
    }

    /// <summary>
    /// Draws that follow take game units and are scaled by the zoom.
    /// </summary>
    public void ApplyZoomTransform()
    {
        renderer.RenderScale = zoom.ToFloatNonSim();
        renderer.UseRenderScale = true;
    }

    /// <summary>
    /// Draws that follow are not scaled: screen-sized icons, text and the interface.
    /// </summary>
    public void ApplyNoZoomTransform()
    {
        renderer.RenderScale = zoom.ToFloatNonSim();
        renderer.UseRenderScale = false;
    }
    #endregion

    #region drawing
    /// <summary>
    /// The lobby's background: the galaxy map as it stands, with its links and the starting
    /// planets.
    /// </summary>
    public void DrawLobby()
    {
        ApplyNoZoomTransform();
        Starfield.RenderGalaxyView(renderer, true);
        if (planets == null)
            return;
        foreach (Planet planet in planets)
            planet.RenderGalaxyViewCircle(renderer, true);
        foreach (Planet planet in planets)
            planet.RenderGalaxyView(renderer, true);
    }

    /// <summary>
    /// Draws the minimap over the planet view and notes that it was drawn this frame.
    /// </summary>
    public void DrawMinimap()
    {
        if (miniMap == null)
            return;
        IsDrawingMinimap = true;
        ApplyNoZoomTransform();
        miniMap.Render(renderer);
        miniMap.DrewMiniMapLastFrame = true;
        IsDrawingMinimap = false;
    }

    /// <summary>
    /// Shows DebugText at the top left of the screen. A text left unchanged for ten seconds is
    /// cleared.
    /// </summary>
    public void DrawDebugText()
    {
        if (DebugText != lastDebugText)
        {
            lastDebugText = DebugText;
            lastDebugTextTime = DateTime.Now;
        }
        if (DebugText == string.Empty)
            return;
        if ((DateTime.Now - lastDebugTextTime).TotalSeconds > 10)
        {
            DebugText = string.Empty;
            lastDebugText = string.Empty;
            return;
        }
        renderer.DrawDelayedGUIText(DebugText, 2, 30, ColorMath.White, FontType.SmallInfo, DrawIn.ScreenUnits);
    }

    /// <summary>
    /// Draws the current planet's moving objects that are not units: with IsShotsAndExplosions
    /// its shots and explosions, otherwise the other moving objects. Objects outside the view are
    /// skipped, and in the wormholes-only view nothing is drawn.
    /// </summary>
    public void RenderOtherMoving(bool IsShotsAndExplosions)
    {
        if (CurrentPlanet == null || this.currentVis == FoWVisibilityType.WormholesOnly)
            return;
        List<OtherObject> list = IsShotsAndExplosions ? CurrentPlanet.FgOtherShotsExplosions : CurrentPlanet.FgOtherMoving;
        ApplyZoomTransform();
        int xPlus = ViewportX + ViewportWidth;
        int yPlus = ViewportY + ViewportHeight;
        for (int i = 0; i < list.Count; i++)
        {
            OtherObject mt = list[i];
            mt.DidRender = false;
            if (mt.IsShot && GameSettings.HideShots)
                continue;
            if (IsShotsAndExplosions && !mt.IsShot && GameSettings.HideExplosions)
                continue;
            ZenmevelRectangle bounds = mt.CalculateDisplayBounds();
            if (bounds.Right < ViewportX || bounds.Bottom < ViewportY || bounds.X > xPlus || bounds.Y > yPlus)
                continue;
            mt.DidRender = true;
            mt.Render(renderer);
        }
    }

    /// <summary>
    /// Draws the order lines and the beams between units (repair, tractor, boosts and the rest)
    /// for the units drawn this frame and the selected ones. Each unit culls its own lines.
    /// </summary>
    private void RenderShipToShipLines(List<ForegroundObject>[] UnitLists)
    {
        ApplyZoomTransform();
        for (int j = 0; j < UnitLists.Length; j++)
        {
            List<ForegroundObject> fgList = UnitLists[j];
            for (int i = 0; i < fgList.Count; i++)
            {
                ForegroundObject fg = fgList[i];
                if (!fg.DidRender && !fg.IsSelected)
                    continue;
                fg.RenderShipToShipLines(renderer);
            }
        }
    }

    /// <summary>
    /// Picks up the pictures the interface keeps in static fields: the small resource icons, the
    /// three energy frames and the gather point frames. The pictures themselves load when first
    /// drawn.
    /// </summary>
    public void InitializeImages()
    {
        knowledgeImageSmall = LoadImage("KnowledgeSmall", false);
        metalImageSmall = LoadImage("MetalSmall", false);
        aiLevelImageSmall = LoadImage("AILevelSmall", false);
        crystalImageSmall = LoadImage("CrystalSmall", false);

        energyImages = new GameImage[3];
        for (int i = 0; i < energyImages.Length; i++)
            energyImages[i] = LoadImage("Energy" + (i + 1), false);

        // Frames 1 to 5, the ones LoadImages lists for the gather point.
        gatherPointImages = new GameImage[5];
        for (int i = 0; i < gatherPointImages.Length; i++)
            gatherPointImages[i] = LoadImage("Resources/GatherPoint/" + (i + 1), false);
    }
    #endregion

    /// <summary>
    /// Set when the full sync being read carries C_BeginGameFromLobby. The game is then begun from
    /// the lobby, otherwise it is begun after the sync.
    /// </summary>
    private bool fullSyncBeginsFromLobby = false;

    #region run cycle
    /// <summary>
    /// Called once per frame. One simulation cycle runs per call; the flag keeps a cycle from
    /// starting while the last one is still running.
    /// </summary>
    public void gameLoop()
    {
        if ( IsRunningCycle )
            return; //skip if something really slowed our timer and we got behind

        IsRunningCycle = true;
        RunNextCycle( true );
        IsRunningCycle = false;
    }
    #endregion

    #region Receiving
    /// <summary>
    /// Everything the host sends reaches this: over the network on a client, directly on the host
    /// for the messages it also sends to itself, and line by line when a save or a full sync is
    /// read back. The fields of each message are '|'-separated in the order the sender wrote them.
    /// </summary>
    public void ClientReceivingData(NetworkMessageType Type, string Message)
    {
        try
        {
            switch (Type)
            {
                #region joining
                case NetworkMessageType.C_LobbyPlayerNameCheck:
                    // The host asks who is connecting: name, trial flag and the expansions this
                    // machine has.
                    NetworkClientWrapper.Instance.SendMessageToServer(NetworkMessageType.S_LobbyPlayerConnecting,
                        GameSettings.CurrentPlayerName + "|" + Game.IsTrialMode + "|" + GetUsableExpansionsString());
                    break;
                case NetworkMessageType.C_LobbyVersionCheck:
                    {
                        // Host version, then the expansions its game uses (empty while it is in
                        // the lobby, where the start checks them).
                        string[] fields = Message.Split('|');
                        int hostVersion = 0;
                        try
                        {
                            hostVersion = Convert.ToInt32(fields[0]);
                        }
                        catch { }
                        if (hostVersion != GameVersion)
                        {
                            StopJoining(Language.Current.GetValue("VersionMismatchT"), Language.Current.GetValue("VersionMismatch1") + fields[0] + Language.Current.GetValue("VersionMismatch2"));
                            break;
                        }
                        if (fields.Length > 1)
                        {
                            Dictionary<int, bool> enabledExpansions = new Dictionary<int, bool>();
                            CurrentOptions.GetEnabledExpansionsFromString(enabledExpansions, fields[1]);
                            string missingExpansionNames = string.Empty;
                            foreach (int expansionNumber in enabledExpansions.Keys)
                            {
                                if (expansionNumber >= 0 && expansionNumber <= MaxExpansionNumber && IsExpansionUsable(expansionNumber))
                                    continue;
                                if (missingExpansionNames != string.Empty)
                                    missingExpansionNames += "\n";
                                missingExpansionNames += Language.Current.GetValue("Expansion" + expansionNumber + "NameFull") + Language.Current.GetValue("ExpansionStartNotInstalled");
                            }
                            if (missingExpansionNames != string.Empty)
                                StopJoining(Language.Current.GetValue("ExpansionStartTitle"), missingExpansionNames);
                        }
                    }
                    break;
                case NetworkMessageType.C_LobbyPlayerNumberAssigned:
                    {
                        // A seat in the host's lobby: the number comes first. This machine tells
                        // the host its colour, name, trial flag and expansions.
                        string[] fields = Message.Split('|');
                        LocalPlayerNumber = Convert.ToInt32(fields[0]);
                        ConnectionStatusWindow.Instance.ShouldBeDrawnNextGUIFrame = false;
                        FindLANGameWindow.Instance.ShouldBeDrawnNextGUIFrame = false;
                        HideAllWindows();
                        InLobby = true;
                        NetworkClientWrapper.Instance.SendMessageToServer(NetworkMessageType.S_LobbyPlayerInit,
                            ColorMath.SerializeToInt(GameSettings.CurrentPreferredColor) + "|" + GameSettings.CurrentPlayerName + "|" + Game.IsTrialMode + "|" + GetUsableExpansionsString());
                    }
                    break;
                case NetworkMessageType.C_ReconnectPlayer:
                    {
                        // Back into a game in progress in the seat of the same name; the host
                        // then sends the whole game.
                        string[] fields = Message.Split('|');
                        LocalPlayerNumber = Convert.ToInt32(fields[0]);
                        ConnectionStatusWindow.Instance.SetStatus(Language.Current.GetValue("SyncingGame2"));
                        NetworkClientWrapper.Instance.SendMessageToServer(NetworkMessageType.S_RequestFullSync, string.Empty);
                    }
                    break;
                case NetworkMessageType.C_LobbyGameIsFull:
                    StopJoining(Language.Current.GetValue("CannotConnect"), Language.Current.GetValue("CannotConnect") + "\n" + Message);
                    break;
                case NetworkMessageType.C_ForceDisconnect:
                    // Kicked from the lobby by the host.
                    InLobby = false;
                    ClientDisconnectedFromServer(Message);
                    break;
                #endregion

                #region lobby
                case NetworkMessageType.S_LobbyPlayerUpdate:
                case NetworkMessageType.C_LobbyPlayerUpdate:
                    {
                        // Number, type, colour, name, AI difficulty, AI type, handicap, trial flag
                        // (SendPlayerUpdate).
                        string[] fields = Message.Split('|');
                        Player player = players[Convert.ToInt32(fields[0])];
                        player.Type = (PlayerType)Convert.ToInt32(fields[1]);
                        player.Color = ColorMath.DeserializeFromInt(Convert.ToInt32(fields[2]));
                        player.Name = fields[3];
                        player.AIDifficulty = FInt.Create(Convert.ToInt64(fields[4]), false);
                        player.AIType = (AIType)Convert.ToInt32(fields[5]);
                        player.Handicap = Convert.ToInt32(fields[6]);
                        player.IsTrialPlayer = Convert.ToBoolean(fields[7]);
                        // The lobby asks for all of this again when it opens, so an update that
                        // comes before it is only kept in the player.
                        if (LobbyPlayer.Instance.ShouldBeDrawnNextGUIFrame)
                            LobbyPlayer.Instance.UpdatePlayerDisplayFromData(player.Number);
                    }
                    break;
                case NetworkMessageType.S_LobbyReadinessUpdate:
                case NetworkMessageType.C_LobbyReadinessUpdate:
                    {
                        string[] fields = Message.Split('|');
                        Player player = players[Convert.ToInt32(fields[0])];
                        player.IsReadyToStart = Convert.ToBoolean(fields[1]);
                        if (LobbyPlayer.Instance.ShouldBeDrawnNextGUIFrame)
                            LobbyPlayer.Instance.UpdatePlayerReadinessFromData(player.Number);
                    }
                    break;
                case NetworkMessageType.C_LobbyMapUpdate:
                    {
                        // Planet count, seed, first-map flag, style (SendLobbyMapUpdate). The host
                        // has made the map already.
                        if (IsGameHost || !LobbyOptions.Instance.HasInitialized)
                            break;
                        string[] fields = Message.Split('|');
                        LobbyOptions.Instance.GenerateMap(Convert.ToInt32(fields[1]), Convert.ToInt32(fields[0]), (MapStyle)Convert.ToInt32(fields[3]), Convert.ToBoolean(fields[2]));
                    }
                    break;
                case NetworkMessageType.C_LobbyGameOptionsUpdate:
                    if (!IsGameHost)
                        Options.ReadStateString(Message, LobbyOptions.Instance.HasInitialized);
                    break;
                case NetworkMessageType.C_LobbyPlanetControlChange:
                    {
                        string[] fields = Message.Split('|');
                        int planetNumber = Convert.ToInt32(fields[0]);
                        if (planetNumber < planets.Count)
                            planets[planetNumber].SetControllingPlayer(Convert.ToInt32(fields[1]));
                    }
                    break;
                case NetworkMessageType.S_LobbyChatMessage:
                    AddLobbyMessage(Message, false);
                    break;
                case NetworkMessageType.C_GameBeingGeneratedByHost:
                    if (!IsGameHost)
                    {
                        HideAllWindows();
                        ConnectionStatusWindow.Instance.SetStatus(Language.Current.GetValue("HostGenerating"));
                    }
                    break;
                #endregion

                #region full sync
                case NetworkMessageType.C_PreSync:
                    // The length of the compressed sync that follows in pieces; the client wrapper
                    // puts the pieces back together. The host hands it to itself whole.
                    if (!IsGameHost)
                    {
                        NetworkClientWrapper.Instance.workingMessageData = string.Empty;
                        NetworkClientWrapper.Instance.workingExpectedMessageLength = Convert.ToInt32(Message);
                        NetworkClientWrapper.Instance.workingExpectedMessageLabelText = Language.Current.GetValue("SyncingGame2");
                        ConnectionStatusWindow.Instance.SetStatus(NetworkClientWrapper.Instance.workingExpectedMessageLabelText);
                    }
                    break;
                case NetworkMessageType.C_FullSync:
                    {
                        // The whole game as the lines DoFullSync logged, one "type|message" a line,
                        // compressed. Each line is read as if it had come alone.
                        string log = Compressor.DecompressStringBig(Message).Replace("\r", string.Empty);
                        AILoop.Instance.IsAIRunning = false;
                        FreezeGameLoop = true;
                        fullSyncBeginsFromLobby = false;
                        foreach (string line in log.Split('\n'))
                        {
                            ClientReceivingEncodedData(line);
                        }
                        ConnectionStatusWindow.Instance.ShouldBeDrawnNextGUIFrame = false;
                        if (fullSyncBeginsFromLobby)
                            fullSyncBeginsFromLobby = false;
                        else
                            LobbyPlayer.Instance.BeginGameAfterFullSync();
                    }
                    break;
                case NetworkMessageType.C_ClearEntireGame:
                    // Every machine uses the host's seed base from here on.
                    Configuration.RandomSeedBase = Convert.ToInt32(Message);
                    ClearEntireGame(true, true);
                    break;
                case NetworkMessageType.C_SyncOptions:
                    Options.ReadStateString(Message, false);
                    break;
                case NetworkMessageType.C_SyncPlayer:
                    Player.ReadStateString(Message);
                    break;
                case NetworkMessageType.C_SyncPlanet:
                    {
                        Planet planet = new Planet(-1, -1, -1, PlanetType.None, 1, false);
                        planet.ReadStateString(Message);
                        if (planets.Count > planet.PlanetNumber)
                            planets[planet.PlanetNumber].ReadStateString(Message);
                        else
                            AddPlanet(planet);
                    }
                    break;
                case NetworkMessageType.C_SyncJournalEntry:
                    {
                        JournalEntry journalEntry = JournalEntry.ReadFromStateString(Message);
                        if (journalEntry != null)
                            JournalEntries.Add(journalEntry);
                    }
                    break;
                case NetworkMessageType.C_SyncForegroundObjects:
                    {
                        // Compressed for the network and in saves, plain in dumps. The first line
                        // names the version of the unit records.
                        string records;
                        try
                        {
                            records = Compressor.DecompressStringBig(Message);
                        }
                        catch
                        {
                            records = Message;
                        }
                        bool isFirstLine = true;
                        int versionFound = 0;
                        foreach (string record in records.Split('\n'))
                        {
                            if (isFirstLine)
                            {
                                isFirstLine = false;
                                if (record.StartsWith("Version"))
                                {
                                    versionFound = Convert.ToInt32(record.Replace("Version", string.Empty));
                                    continue;
                                }
                            }
                            ForegroundObject fgObject = new ForegroundObject();
                            // Empty records and unit types dropped on load are not added.
                            if (!fgObject.ReadStateString(record, versionFound))
                                continue;
                            RemoveFgObject(TryGetFgObject(fgObject.FGObjectNumber), false);
                            AddFgObject(fgObject);
                        }
                        if (versionFound < 3)
                        {
                            int humanCount = 0;
                            foreach (Player player in players)
                            {
                                if (player.Type == PlayerType.Player)
                                    humanCount++;
                            }
                            if (humanCount > 1)
                                MustFullSyncAfterLoad = true;
                        }
                    }
                    break;
                case NetworkMessageType.C_SyncComplete:
                    FinishSync(Message);
                    break;
                case NetworkMessageType.C_BeginGameFromLobby:
                    fullSyncBeginsFromLobby = true;
                    InLobby = false;
                    LobbyPlayer.Instance.BeginGameFromLobby();
                    break;
                #endregion

                #region in game
                case NetworkMessageType.C_TurnTimer:
                    NextTurns.Add(new NextTurnData(Message));
                    break;
                case NetworkMessageType.C_ReportPause:
                    // "1" pauses once the turn in hand is done, "0" resumes.
                    if (Message == "1")
                        IsPausing = true;
                    else
                        SetRunStatus(RunStatus.Running, false);
                    break;
                case NetworkMessageType.C_SetNetworkChange:
                    {
                        // Extra cycles per turn for slow connections, kept within 0 to 18.
                        int proposed = AddedNetworkCycles + Convert.ToInt32(Message);
                        if (proposed < 0) proposed = 0;
                        if (proposed > 18) proposed = 18;
                        AddedNetworkCycles = proposed;
                    }
                    break;
                case NetworkMessageType.C_PingResponse:
                    // The answer only shows that the host is still there.
                    break;
                case NetworkMessageType.C_LoadProgress:
                    {
                        // "<player number>,<percent>" from a player who is loading a sync.
                        string[] fields = Message.Split(',');
                        players[Convert.ToInt32(fields[0])].LoadStatus = fields[1];
                    }
                    break;
                case NetworkMessageType.S_ChatMessage:
                    AddIngameChatMessageRaw(Message, false);
                    break;
                #endregion

                default:
                    DebugText = "Unknown client message type:" + Type + "|" + Message;
                    break;
            }
        }
        catch (Exception e)
        {
            DebugText = "ERROR! " + e.ToString();
            File.AppendAllText(Configuration.GetLocalApplicationDataFolder() + "ClientReceivingData.txt", DateTime.Now + "\n-----------------------------------" + e.ToString() + "\n");
        }
    }

    /// <summary>
    /// True when this machine can play the expansion, in full or as a trial.
    /// </summary>
    private static bool IsExpansionUsable(int ExpansionNumber)
    {
        return ExpansionStatuses[ExpansionNumber] == ExpansionsStatus.TrialOnly || ExpansionStatuses[ExpansionNumber] == ExpansionsStatus.Available;
    }

    /// <summary>
    /// The numbers of the expansions this machine can play, joined by '-', as the host reads them
    /// (AssignNumberToPlayer).
    /// </summary>
    private static string GetUsableExpansionsString()
    {
        string expansions = string.Empty;
        for (int i = 1; i <= MaxExpansionNumber; i++)
        {
            if (!IsExpansionUsable(i))
                continue;
            if (expansions != string.Empty)
                expansions += "-";
            expansions += i;
        }
        return expansions;
    }

    /// <summary>
    /// A join that cannot go on: the connection is closed and the machine goes back to finding a
    /// game, with a popup saying why.
    /// </summary>
    private void StopJoining(string Title, string Text)
    {
        AILoop.Instance.IsAIRunning = false;
        NetworkClientWrapper.Instance.ShutDown(false);
        HideAllWindows();
        ConnectionStatusWindow.Instance.ShouldBeDrawnNextGUIFrame = false;
        FindLANGameWindow.Instance.ShouldBeDrawnNextGUIFrame = true;
        ShowModelessPopup(Title, Text);
    }

    /// <summary>
    /// The last sync line: turn, game second, tutorial flag, tutorial number, step number, turn,
    /// 0, map seed, "A" and the options (DoFullSync). Once every planet and unit is in, the links
    /// between them that the records hold as numbers are made.
    /// </summary>
    private void FinishSync(string Message)
    {
        string[] fields = Message.Split('|');
        Turn = Convert.ToInt32(fields[0]);
        ProcessingTurn = Turn;
        IsFullStatisticsAndColdStorageTurn = ProcessingTurn % 2 == 0;
        ProcessCycle = 0;
        GameSecond = Convert.ToInt32(fields[1]);
        GameRandom = new MersenneTwister(Convert.ToInt32(fields[2]));
        MapRandomSeed = Convert.ToInt32(fields[7]);
        if (fields.Length > 9 && fields[8] == "A")
            Options.ReadStateString(fields[9], false);

        // Each planet links to the lower numbers it lists; the higher ones link back when their
        // own list is read, and AddLinkedPlanet sets both sides.
        foreach (Planet planet in planets)
        {
            foreach (int linkedPlanetId in planet.LinkedPlanetIds)
            {
                if (linkedPlanetId <= planet.PlanetNumber)
                    planet.AddLinkedPlanet(planets[linkedPlanetId]);
            }
            planet.LinkedPlanetIds.Clear();
        }

        removingFG.Clear();
        foreach (ForegroundObject fg in globalFgObjectsInternal.Values)
        {
            ForegroundObject foundFg = TryGetFgObject(fg.LoadedObjectToKillNumber);
            if (foundFg != null)
                fg.SetObjectToKill(foundFg, true, string.Empty, false);

            foundFg = TryGetFgObject(fg.LoadedObjectToAssistNumber);
            if (foundFg != null)
                fg.SetObjectToAssist(foundFg, "ld", true);

            foundFg = TryGetFgObject(fg.LoadedGuardingObjectNumber);
            if (foundFg != null)
            {
                if (fg.LoadedGuardingIsObjectCoordinator)
                    fg.AssignToCoordinator(foundFg);
                else
                    fg.SetGuardingObject(foundFg, false);
            }

            foundFg = TryGetFgObject(fg.LoadedObjectToTransportNumber);
            if (foundFg != null)
                fg.ObjectToTransport = foundFg;

            if (fg.LoadedTractorBeamObjects != null)
            {
                foreach (int toGet in fg.LoadedTractorBeamObjects)
                {
                    foundFg = TryGetFgObject(toGet);
                    if (foundFg != null)
                        fg.AddTractorBeamObject(foundFg);
                }
            }

            if (fg.LoadedPlanet != null)
            {
                fg.SetCurrentPlanet(fg.LoadedPlanet, false, true);
                fg.PutInColdStorage();
            }

            if (fg.LoadedUnitCommands != null)
            {
                foreach (UnitCommand unitCommand in fg.LoadedUnitCommands)
                    fg.AddCommand(unitCommand, false, false);
            }

            if (fg.LoadedTransportObjects != null)
            {
                foreach (int toGet in fg.LoadedTransportObjects)
                {
                    foundFg = TryGetFgObject(toGet);
                    if (foundFg != null)
                        foundFg.TransportingObject = fg;
                }
            }

            if (fg.UnitData.ShipAttachmentPoints != null && fg.LoadingState_ShipAttachmentPointToFGObjectMappings != null)
            {
                for (int i = 0; i < fg.LoadingState_ShipAttachmentPointToFGObjectMappings.Length; i++)
                {
                    foundFg = TryGetFgObject(fg.LoadingState_ShipAttachmentPointToFGObjectMappings[i]);
                    if (foundFg != null)
                    {
                        fg.Modules[i] = foundFg;
                        foundFg.ParentShip = fg;
                        if (fg.LastModuleTypeToAttachmentPointMappings[i] == ForegroundObjectType.None)
                            fg.LastModuleTypeToAttachmentPointMappings[i] = foundFg.Type;
                    }
                }
            }

            if (fg.UnitData.HasCloaking)
                fg.CloakingLevel = CloakingLevel.Full;
            else if (fg.CurrentRollup != null && fg.CurrentRollup.AlliedPlanetaryCloakers.Count > 0)
                fg.CloakingLevel = CloakingLevel.Full;

            // Units on no planet, in no transport and not in cold storage are removed below.
            if (fg.CurrentPlanet == null && fg.TransportingObject == null && fg.ColdStoragePlanet == null)
                removingFG.Add(fg);
        }

        foreach (ForegroundObject fg in removingFG)
        {
            if (fg.CurrentPlanet == null && fg.TransportingObject == null && fg.ColdStoragePlanet == null)
                RemoveFgObject(fg, true);
        }
        removingFG.Clear();

        foreach (OtherObject oo in removingOther)
        {
            if (oo.IsShot)
                oo.DoShotHit();
            RemoveOtherObject(oo);
        }
        removingOther.Clear();

        CalculatePlanetsSupply();

        // Speeds, protection and the like are worked out again for every unit out of cold
        // storage; boost targets are found by the units' own runs.
        foreach (ForegroundObject fg in globalFgObjectsInternal.Values)
        {
            if (fg.ColdStoragePlanet != null)
                continue;
            fg.DoRecalculations(true, false);
            if (fg.CurrentRollup != null && fg.UnitData.CanBeProtected)
                fg.TryProtections(true);
        }

        PopulateJunk(true, 1);

        foreach (Planet planet in planets)
        {
            if (planet.IsDestroyed)
                planet.DestroyPlanet(true, false, false, false, false);
        }

        Player localPlayer = players[LocalPlayerNumber];
        localPlayer.LastStartedTurn = ProcessingTurn;
        localPlayer.IsLastStartedTurnSet = true;

        CurrentTutorial = null;
        if (Convert.ToInt32(fields[2]) == 1)
        {
            int tutorialNumber = Convert.ToInt32(fields[3]);
            int stepNumber = Convert.ToInt32(fields[4]);
            foreach (Tutorial tutorial in Tutorial.Tutorials)
            {
                if (tutorial.InternalTutorialNumber == tutorialNumber)
                {
                    CurrentTutorial = tutorial;
                    break;
                }
            }
            if (CurrentTutorial != null)
            {
                CurrentTutorial.Reset();
                while (CurrentTutorial.Steps.Count > 0 && CurrentTutorial.Steps[0].InternalStepNumber != stepNumber)
                    CurrentTutorial.Steps.RemoveAt(0);
            }
        }

        // The ship cap is not in the sync. A lesson has the cap Tutorial.Start gives it; otherwise
        // each of the 8 human seats without an original home planet adds 14.
        if (CurrentTutorial != null)
        {
            OverallShipCap = 196;
        }
        else
        {
            int homePlanetCount = 0;
            foreach (Planet planet in planets)
            {
                if (planet.WasOriginallyHomePlanet)
                    homePlanetCount++;
            }
            homePlanetCount -= 2;
            OverallShipCap = 100 + (8 - homePlanetCount) * 14;
        }
        foreach (Player player in players)
        {
            player.ResetUnitTypes();
        }
    }
    #endregion

    #region Host side
    /// <summary>
    /// Host only: gives a connecting machine a seat. In the lobby that is the first open human
    /// seat; in a game in progress it is the human seat of the same name, taken back. Otherwise
    /// the machine is told the game is full.
    /// </summary>
    public void AssignNumberToPlayer(int ConnectionIndex, string PlayerName, bool IsTrialPlayer, string AvailableExpansions)
    {
        if (RunStatus == RunStatus.Running || RunStatus == RunStatus.Paused)
        {
            foreach (Player player in players)
            {
                if (player.Type != PlayerType.Player || player.Number == LocalPlayerNumber || player.Name != PlayerName)
                    continue;
                // The server wrapper turns this into "game is full" if the seat is still
                // connected.
                NetworkServerWrapper.Instance.SendPerConnectionIndexMessage(false, NetworkMessageType.C_ReconnectPlayer, player.Number + "|" + player.Name, ConnectionIndex);
                return;
            }
        }
        else if (InLobby)
        {
            // Seats 8 and 9 are the AI players.
            for (int i = 0; i < 8 && i < players.Length; i++)
            {
                Player player = players[i];
                if (player.Type != PlayerType.Open)
                    continue;
                player.Reset(true);
                player.Type = PlayerType.Player;
                player.Name = PlayerName;
                player.IsTrialPlayer = IsTrialPlayer;
                if (AvailableExpansions != string.Empty)
                {
                    foreach (string expansionNumber in AvailableExpansions.Split('-'))
                        player.AvailableExpansions[Convert.ToInt32(expansionNumber)] = true;
                }
                // The number goes first: the server wrapper reads it to tie the connection to
                // the seat.
                NetworkServerWrapper.Instance.SendPerConnectionIndexMessage(false, NetworkMessageType.C_LobbyPlayerNumberAssigned, player.Number + "|" + player.Name, ConnectionIndex);
                SendPlayerUpdate(player.Number, -1, true);
                return;
            }
        }
        NetworkServerWrapper.Instance.SendPerConnectionIndexMessage(false, NetworkMessageType.C_LobbyGameIsFull, Language.Current.GetValue("InProgress"), ConnectionIndex);
    }
    #endregion
}
