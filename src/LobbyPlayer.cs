/*
 * Runs the single lobby window: on init it lays out a logo header, eight human seat rows for
 * player numbers 0 to 7, two AI seat rows for 8 and 9, a scrolling chat log with an entry box, and
 * Start and Exit buttons. Before each show it resets the seats, with the host taking seat 0, the
 * other human seats starting Open with hidden controls, and the AI seats restoring the last-used
 * settings from GameSettings. Each frame it copies readiness from Game.Instance.players into the
 * toggles and rebuilds the chat text when the message count changes. Incoming player data reaches
 * the controls through UpdatePlayerDisplayFromData. Starting checks expansions and multiple home
 * planets before asking Game to start, and the two Begin methods choose a starting planet and set
 * the game running.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class LobbyPlayer : AbstractZenmevelWindow
{
    private ZenmevelLabel chatLogDisplay;
    public ZenmevelTextbox chatTextBox;
    public ZenmevelButton btnStartGame;
    private ZenmevelLabel headerLabel;

    /// <summary>
    /// Index i holds the controls for player number i (0 to 7).
    /// </summary>
    public readonly List<LobbyHumanPlayerControlSet> HumanPlayerControlSets = new List<LobbyHumanPlayerControlSet>();
    /// <summary>
    /// Index i holds the controls for player number i + 8.
    /// </summary>
    public readonly List<LobbyAIPlayerControlSet> AIPlayerControlSets = new List<LobbyAIPlayerControlSet>();
    public readonly List<string> ChatMessages = new List<string>();
    /// <summary>
    /// -1 never equals a list count, so the first render after a reset always rebuilds the chat
    /// text.
    /// </summary>
    private int numberOfChatMessagesAtLastRender = -1;

    /// <summary>
    /// Private, so the static Instance is the only lobby window.
    /// </summary>
    private LobbyPlayer() : base(WindowOrderTier.Bottom)
    {
        this.IsPaletteStyleWindow = true;
        this.AllowsDragging = false;
    }
    public static LobbyPlayer Instance = new LobbyPlayer();

    protected override void SubclassReinitializeForNewGame() { }
    protected override void SubclassInit()
    {
        this.headerLabel = this.AddLabel(380, 150, string.Empty);
        this.headerLabel.TextureOffsetX = -8;

        // One row per human seat; the player numbers passed here are the indexes used later into
        // Game.Instance.players.
        for (int i = 0; i < 8; i++)
        {
            this.BeginRow();
            this.HumanPlayerControlSets.Add(new LobbyHumanPlayerControlSet(this, i));
            this.EndRow();
        }

        for (int i = 8; i < 10; i++)
        {
            this.BeginRow();
            this.AIPlayerControlSets.Add(new LobbyAIPlayerControlSet(this, i));
            this.EndRow();
        }

        this.chatLogDisplay = this.AddLabel(380, 200, string.Empty);
        this.chatLogDisplay.UseScrolling = true;

        this.BeginRow();
        this.chatTextBox = this.AddTextbox(300, 26, string.Empty);
        this.AddButton(78, 26, Language.Current.GetValue("Send"), delegate {
            this.SendLobbyChatMessage();
        });
        this.EndRow();

        this.BeginRow();
        this.btnStartGame = this.AddButton(100, 40, Language.Current.GetValue("StartGame"), delegate
        {
            this.HandleClick_StartGame();
        });
        this.AddButton(100, 40, Language.Current.GetValue("Exit"), delegate
        {
            // The same shutdown sequence as Escape in HandleKeyDown: the lobby flags are cleared
            // before the game is cleared and both network wrappers are shut down.
            Game.Instance.IsGameHost = false;
            Game.Instance.InLobby = false;
            Game.Instance.ClearEntireGame(true, true);
            NetworkServerWrapper.Instance.ShutDown(false);
            NetworkClientWrapper.Instance.ShutDown(false);
        });
        this.EndRow();
        
        this.SetFromControls();
    }
    protected override void SubclassPreShow()
    {
        // AI control sets are initialized before their selections are restored further down.
        foreach (LobbyAIPlayerControlSet data in AIPlayerControlSets)
        {
            data.Initialize();
        }

        GameSettings settings = Game.Instance.GameSettings;

        if (Game.Instance.IsGameHost)
        {
            // The host always occupies seat 0, using the current profile's name and preferred
            // color, and counts as ready.
            Game.Instance.LocalPlayerNumber = 0;
            Player localPlayer = Game.Instance.players[0];
            localPlayer.Reset(true);
            localPlayer.Type = PlayerType.Player;
            localPlayer.Name = settings.CurrentPlayerName;
            localPlayer.Color = settings.CurrentProfile.PreferredColor;
            localPlayer.IsReadyToStart = true;
        }

        //Player 1
        this.HumanPlayerControlSets[0].SlotStateSelect.SetSelectedItem(LobbyHumanPlayerControlSet.LobbyHumanPlayerSlotState.Open);
        // Seat 0's toggle starts on for everyone; only the host then refreshes seat 0 from its
        // player record.
        this.HumanPlayerControlSets[0].PlayerIsReadyToggle.SetIsOn(true);
        if (Game.Instance.IsGameHost)
        {
            Game.Instance.LocalPlayerNumber = 0;
            UpdatePlayerDisplayFromData(0);
        }

        //Players 2-n
        for (int i = 1; i < this.HumanPlayerControlSets.Count; i++)
        {
            this.HumanPlayerControlSets[i].SlotStateSelect.SetSelectedItem(LobbyHumanPlayerControlSet.LobbyHumanPlayerSlotState.Open);
            // SetSelectedItem runs no handler; on the host the handler opens the seat's data too.
            this.HumanPlayerControlSets[i].SlotStateSelect.FireSelectionChangedEvent();
            // Other seats start unready with handicap 0 and their player controls hidden and
            // disabled, until data for a joined player changes them.
            this.HumanPlayerControlSets[i].PlayerIsReadyToggle.SetIsOn(false);
            this.HumanPlayerControlSets[i].PlayerColorSelect.SetSelectionToFirstItemIfCurrentlyNull();
            this.HumanPlayerControlSets[i].PlayerHandicapSelect.SetSelectedItem(0);

            // Only the host may open or close the other seats.
            this.HumanPlayerControlSets[i].SlotStateSelect.IsEnabled = Game.Instance.IsGameHost;
            this.HumanPlayerControlSets[i].PlayerIsReadyToggle.IsEnabled = false;
            this.HumanPlayerControlSets[i].PlayerIsReadyToggle.IsVisible = false;
            this.HumanPlayerControlSets[i].PlayerColorSelect.IsEnabled = false;
            this.HumanPlayerControlSets[i].PlayerColorSelect.IsVisible = false;
            this.HumanPlayerControlSets[i].PlayerHandicapSelect.IsEnabled = false;
            this.HumanPlayerControlSets[i].PlayerHandicapSelect.IsVisible = false;
        }

        //AI Player 1
        if (AITypeData.Dictionary.ContainsKey(Game.Instance.GameSettings.LastAI1Type))
            this.AIPlayerControlSets[0].PlayerAITypeSelect.SetSelectedItem(AITypeData.Dictionary[Game.Instance.GameSettings.LastAI1Type]);
        this.AIPlayerControlSets[0].PlayerAITypeSelect.SetSelectionToFirstItemIfCurrentlyNull();
        this.AIPlayerControlSets[0].PlayerAIDifficultySelect.SetSelectedItemByIndex(Game.Instance.GameSettings.LastAI1Difficulty);
        this.AIPlayerControlSets[0].PlayerColorSelect.SetSelectedItem(Game.Instance.GameSettings.LastAI1Color);
        this.AIPlayerControlSets[0].PlayerHandicapSelect.SetSelectedItem(Game.Instance.GameSettings.LastAI1Handicap);

        // AI seat settings can be changed only by the host; clients see them read-only.
        this.AIPlayerControlSets[0].PlayerAITypeSelect.IsEnabled = Game.Instance.IsGameHost;
        this.AIPlayerControlSets[0].PlayerAIDifficultySelect.IsEnabled = Game.Instance.IsGameHost;
        this.AIPlayerControlSets[0].PlayerColorSelect.IsEnabled = Game.Instance.IsGameHost;
        this.AIPlayerControlSets[0].PlayerHandicapSelect.IsEnabled = Game.Instance.IsGameHost;
        this.AIPlayerControlSets[0].HandleChangeToAIPlayer();

        //AI Player 2
        if (AITypeData.Dictionary.ContainsKey(Game.Instance.GameSettings.LastAI2Type))
            this.AIPlayerControlSets[1].PlayerAITypeSelect.SetSelectedItem(AITypeData.Dictionary[Game.Instance.GameSettings.LastAI2Type]);
        this.AIPlayerControlSets[1].PlayerAITypeSelect.SetSelectionToFirstItemIfCurrentlyNull();
        this.AIPlayerControlSets[1].PlayerAIDifficultySelect.SetSelectedItemByIndex(Game.Instance.GameSettings.LastAI2Difficulty);
        this.AIPlayerControlSets[1].PlayerColorSelect.SetSelectedItem(Game.Instance.GameSettings.LastAI2Color);
        this.AIPlayerControlSets[1].PlayerHandicapSelect.SetSelectedItem(Game.Instance.GameSettings.LastAI2Handicap);

        this.AIPlayerControlSets[1].PlayerAITypeSelect.IsEnabled = Game.Instance.IsGameHost;
        this.AIPlayerControlSets[1].PlayerAIDifficultySelect.IsEnabled = Game.Instance.IsGameHost;
        this.AIPlayerControlSets[1].PlayerColorSelect.IsEnabled = Game.Instance.IsGameHost;
        this.AIPlayerControlSets[1].PlayerHandicapSelect.IsEnabled = Game.Instance.IsGameHost;
        this.AIPlayerControlSets[1].HandleChangeToAIPlayer();

        //Chat
        this.ChatMessages.Clear();
        // Reset together with the message list, so the welcome line is rendered even if the count
        // happens to match the previous one.
        this.numberOfChatMessagesAtLastRender = -1;
        this.ChatMessages.Add(Language.Current.GetValue("WelcomeLobby"));
        this.chatTextBox.SetText(string.Empty);

        //Start button
        this.btnStartGame.IsEnabled = Game.Instance.IsGameHost;

        Game.Instance.QueryAllLobbyData();
    }

    public override void PerformPreGUILogic()
    {
        // The window is drawn only while the game is in the lobby and LobbyOptions is drawn and
        // initialized; the flag is written only when it actually changes.
        if (Game.Instance == null || Game.Instance.InLobby == false || Instance == null || LobbyOptions.Instance.ShouldBeDrawnNextGUIFrame == false || LobbyOptions.Instance.HasInitialized == false || LobbyOptions.Instance.HasInitializedSinceLastNonDraw == false)
        {
            if (this.ShouldBeDrawnNextGUIFrame)
                this.ShouldBeDrawnNextGUIFrame = false;
        }
        else if (this.ShouldBeDrawnNextGUIFrame == false)
            this.ShouldBeDrawnNextGUIFrame = true;
    }

    protected override bool SubclassPreRender()
    {
        // The logo texture is assigned once, on the first frame it is available.
        if (this.headerLabel.GetTexture() == null && Game.gameLogo != null && Game.gameLogo.Texture != null)
            this.headerLabel.SetTexture(Game.gameLogo.Texture);

        //Update readiness if necessary
        for (int i = 0; i < 8; i++)
        {
            LobbyHumanPlayerControlSet controlSet = this.HumanPlayerControlSets[i];
            Player forPlayer = Game.Instance.players[i];

            if (controlSet.PlayerIsReadyToggle.GetIsOn() != forPlayer.IsReadyToStart)
                controlSet.PlayerIsReadyToggle.SetIsOn(forPlayer.IsReadyToStart);
        }

        // Keeps the window anchored 10 pixels from the top-right corner as the screen width
        // changes.
        this.SetPosition(Game.Instance.ActualWidth - (int)this.Bounds.width - 10, 10);

        //Chat
        if (this.numberOfChatMessagesAtLastRender != this.ChatMessages.Count)
        { //intentionally based also on count.  If we another one goes and it pops off/on an old one, this will trigger a rerender, but that's fine
            StringBuilder builder = new StringBuilder();

            // The whole log is rebuilt from every stored message, one line each, and then scrolled
            // to the bottom.
            for (int i = 0; i < ChatMessages.Count; i++)
            {
                builder.AppendLine(ChatMessages[i]);
            }
            this.chatLogDisplay.SetText(builder.ToString());
            this.chatLogDisplay.ScrollToBottomOnNextDraw = true;
            this.numberOfChatMessagesAtLastRender = this.ChatMessages.Count;
        }

        return true; //we did draw something
    }

    public override void HandleKeyDown(KeyCode KeyCode, EventModifiers EventModifiers)
    {
        switch (KeyCode)
        {
            case KeyCode.Escape:
                //close (same as cancel button)
                Game.Instance.IsGameHost = false;
                Game.Instance.InLobby = false;
                Game.Instance.ClearEntireGame(true, true);
                NetworkServerWrapper.Instance.ShutDown(false);
                NetworkClientWrapper.Instance.ShutDown(false);
                break;

            case KeyCode.Return:
                this.SendLobbyChatMessage();
                break;
        }
    }


    private void SendLobbyChatMessage()
    {
        string newMessage = this.chatTextBox.GetText();
        // Only an exactly empty box is ignored; whitespace-only text is still sent.
        if (newMessage == string.Empty)
            return;

        // The message is prefixed with the profile's player name and a colon, and the box is
        // cleared after sending.
        Game.Instance.SendLobbyChat(Game.Instance.GameSettings.CurrentProfile.PlayerName + ": " + newMessage, true);
        this.chatTextBox.SetText(string.Empty);
    }

    /// <summary>
    /// Host only: any lobby change un-readies everyone so nobody starts on settings they have not
    /// seen.
    /// </summary>
    public void ClearPlayerReadiness()
    {
        // Acts only while the lobby is drawn and only on the host.
        if (this.ShouldBeDrawnNextGUIFrame && Game.Instance.IsGameHost)
        {
            int humanPlayerCount = 0;
            foreach (Player player in Game.Instance.players)
            {
                if (player.Type == PlayerType.Player)
                    humanPlayerCount++;
            }
            // For example, a host alone in the lobby keeps its readiness; with two humans seated,
            // every ready player, the host included, is un-readied.
            if (humanPlayerCount <= 1) //don't clear if there's only you as a player
                return;

            foreach (Player forPlayer in Game.Instance.players)
            {
                // Only players who are currently ready get a readiness update, so unchanged
                // players send nothing.
                if (!forPlayer.IsReadyToStart)
                    continue;

                forPlayer.IsReadyToStart = false;
                Game.Instance.SendReadinessUpdate(forPlayer.Number, -1, true);
            }
        }
    }

    private void HandleClick_StartGame()
    {
        Game.Instance.PlaySound("TabChange", SoundType.Interface);

        string errorMessage = string.Empty;
        // For each enabled expansion, adds a line if it is not available locally and a line for
        // each other human player who lacks it; all lines are collected before deciding.
        foreach (int expansionNumber in Game.Instance.Options.EnabledExpansions.Keys)
        {
            // Available and TrialOnly allow the start; any other status adds a not-installed line.
            switch (Game.ExpansionStatuses[expansionNumber])
            {
                case ExpansionsStatus.Available:
                case ExpansionsStatus.TrialOnly:
                    break;
                default:
                    if (errorMessage != String.Empty)
                        errorMessage += "\n";
                    errorMessage += Language.Current.GetValue("Expansion" + expansionNumber + "NameFull") + Language.Current.GetValue("ExpansionStartNotInstalled");
                    break;
            }
            foreach (Player player in Game.Instance.players)
            {
                // The local player and non-human seats are skipped in the per-player check.
                if (player.Number == Game.Instance.LocalPlayerNumber || player.Type != PlayerType.Player)
                    continue;
                if (!player.AvailableExpansions.ContainsKey(expansionNumber))
                {
                    if (errorMessage != String.Empty)
                        errorMessage += "\n";
                    errorMessage += Language.Current.GetValue("Expansion" + expansionNumber + "NameFull") + Language.Current.GetValue("ExpansionStartOtherMissing") + player.Name;
                }
            }
        }
        // Any collected line blocks the start and is shown in a popup.
        if (errorMessage != String.Empty)
        {
            Game.Instance.ShowModelessPopup(Language.Current.GetValue("ExpansionStartTitle"), errorMessage);
            return;
        }

        //Find players that control more than one planet...
        bool[] homes = new bool[8];
        foreach (Planet planet in Game.Instance.planets)
        {
            if (planet.ControllingPlayer >= 0)
            {
                // For example, planets held by players 0, 2 and 0: the third one finds homes[0]
                // already set, so the popup is shown and the scan stops.
                if (homes[planet.ControllingPlayer])
                {
                    ConfirmPopup.Instance.Show(Language.Current.GetValue("MultipleHomesT") + "\n" + Language.Current.GetValue("MultipleHomes1") + "\n\n" + Language.Current.GetValue("MultipleHomes2") + Language.Current.GetValue("MultipleHomes3") + Language.Current.GetValue("MultipleHomes4") + Language.Current.GetValue("MultipleHomes5"), delegate
                    {
                        this.StartGame();
                    }, null);
                    return;
                }
                homes[planet.ControllingPlayer] = true;
            }
        }

        this.StartGame();
    }
    public void StartGame()
    {
        Game.Instance.StartGameFromLobby();
    }

    public void BeginGameFromLobby()
    {
        int localPlayerNumber = Game.Instance.LocalPlayerNumber;

        List<Planet> planets = Game.Instance.planets;
        foreach (Planet planet in planets)
        {
            // The first planet held by the local player becomes the current planet; if there is
            // none, the current planet is left unchanged.
            if (planet.ControllingPlayer == localPlayerNumber)
            {
                Game.Instance.SetCurrentPlanet(planet, false);
                break;
            }
        }

        Game.Instance.HideAllWindows();
        Game.Instance.SetViewportCenteredOnFriendlyUnits();
        Game.Instance.ShowGalaxyView = false;
        // The game starts at turn 1, so ProcessingTurn is 1, which is odd, and
        // IsFullStatisticsAndColdStorageTurn starts false.
        Game.Instance.Turn = 1;
        Game.Instance.ProcessingTurn = Game.Instance.Turn;
        Game.Instance.IsFullStatisticsAndColdStorageTurn = (Game.Instance.ProcessingTurn % 2 == 0);
        Game.Instance.ProcessCycle = 0;
        Game.Instance.CurrentCyclesPerTurn = Game.Instance.Options.Performance.BaseCyclesPerTurn;
        // Zoom is set to the starting scenic zoom at speed zero, then moves toward Mat.One at the
        // configured scenic speed.
        Game.Instance.SetZoomWithSpeed(Game.Instance.StartingScenicZoom, true, true, Mat.Zero);
        Game.Instance.SetZoomWithSpeed(Mat.One, false, true, Game.Instance.GameSettings.ScenicZoomSpeed);
        Game.Instance.SetIsGameOver(false);
        Game.Instance.ShowScore = Game.Instance.GameSettings.ShowScoreByDefault;
        Game.Instance.SetRunStatus(RunStatus.Running, false);
        AILoop.Instance.EnsureAIRunning();
        // The queue gets a Clear command before anything is sent to the AI.
        AILoop.Instance.QueueAICommand(AICommand.Create(AICommandType.Clear));
        AILoop.Instance.SendAllQueuedAICommands(true); //this starts AILoop processing too

        Game.Instance.SendTurnStarting(Game.Instance.Turn, true);
        Game.Instance.ResetLatency();

        // The same four Update calls also run at the end of BeginGameAfterFullSync.
        DatabaseContent.Update(1);
        DatabaseContent.Update(2);
        DatabaseContent.Update(3);
        DatabaseContent.Update(4);

        // The game loop is unfrozen only after all of the state above has been set.
        Game.Instance.FreezeGameLoop = false;
    }

    /// <summary>
    /// Unlike BeginGameFromLobby, this keeps the current Turn, resets ConsecutiveTurnCount and
    /// clears InLobby.
    /// </summary>
    public void BeginGameAfterFullSync()
    {
        int localPlayerNumber = Game.Instance.LocalPlayerNumber;

        List<Planet> planets = Game.Instance.planets;
        //first, see if this player has a PlayerHomePlanet
        foreach (Planet planet in planets)
        {
            // Searches in order: home planet, then a controlled planet, then any planet with the
            // local player's units, then a planet held by a teammate; each later search runs only
            // while no current planet is set.
            if (planet.PlayerHomePlanet == localPlayerNumber)
            {
                Game.Instance.SetCurrentPlanet(planet, false);
                break;
            }
        }
        //if not, then see if there's a spot where this is the controlling player
        if (Game.Instance.CurrentPlanet == null)
        {
            foreach (Planet planet in planets)
            {
                if (planet.ControllingPlayer == localPlayerNumber)
                {
                    Game.Instance.SetCurrentPlanet(planet, false);
                    break;
                }
            }
        }
        //still null?  Let's try to find a planet with any units
        if (Game.Instance.CurrentPlanet == null)
        {
            foreach (Planet planet in planets)
            {
                // Units is indexed by player number, so this checks only the local player's units
                // on each planet.
                if (planet.Units[localPlayerNumber].Units.Count > 0)
                {
                    Game.Instance.SetCurrentPlanet(planet, false);
                    break;
                }
            }
        }
        //still null?  Let's try to find a planet controlled by a teammate
        if (Game.Instance.CurrentPlanet == null)
        {
            foreach (Planet planet in planets)
            {
                if (Player.AreSameTeam(localPlayerNumber, planet.ControllingPlayer))
                {
                    Game.Instance.SetCurrentPlanet(planet, false);
                    break;
                }
            }
        }

        Game.Instance.InLobby = false;
        Game.Instance.SetViewportCenteredOnFriendlyUnits();
        Game.Instance.ShowGalaxyView = false;
        Game.Instance.SetZoomWithSpeed(Game.Instance.StartingScenicZoom, true, true, Mat.Zero);
        Game.Instance.SetZoomWithSpeed(Mat.One, false, true, Game.Instance.GameSettings.ScenicZoomSpeed);
        Game.Instance.SetIsGameOver(false);
        Game.Instance.ShowScore = Game.Instance.GameSettings.ShowScoreByDefault;
        Game.Instance.ConsecutiveTurnCount = 0;
        Game.Instance.SetRunStatus(RunStatus.Running, false);
        AILoop.Instance.EnsureAIRunning();
        AILoop.Instance.QueueAICommand(AICommand.Create(AICommandType.Clear));
        AILoop.Instance.SendAllQueuedAICommands(true); //this starts AILoop processing too

        Game.Instance.SendTurnStarting(Game.Instance.Turn, true);
        Game.Instance.ResetLatency();

        DatabaseContent.Update(1);
        DatabaseContent.Update(2);
        DatabaseContent.Update(3);
        DatabaseContent.Update(4);

        Game.Instance.FreezeGameLoop = false;
    }

    public void UpdatePlayerReadinessFromData(int PlayerNumber)
    {
        Player player = Game.Instance.players[PlayerNumber];
        // Only human seats have a ready toggle; AI player numbers 8 and above are ignored.
        if (PlayerNumber < 8)
        {
            LobbyHumanPlayerControlSet led = this.HumanPlayerControlSets[PlayerNumber];
            led.PlayerIsReadyToggle.SetIsOn(player.IsReadyToStart);
        }
    }
    public void UpdatePlayerDisplayFromData(int PlayerNumber)
    {
        Player player = Game.Instance.players[PlayerNumber];
        if (PlayerNumber < 8)
        {
            LobbyHumanPlayerControlSet led = this.HumanPlayerControlSets[PlayerNumber];
            // IsUpdatingFromData stays true while the controls are set from the record and is
            // cleared at the end of this method.
            player.IsUpdatingFromData = true;
            led.PlayerColorSelect.SetSelectedItem(player.Color);
            led.PlayerHandicapSelect.SetSelectedItem(player.Handicap);

            switch (player.Type)
            {
                case PlayerType.Player:
                    led.SlotStateSelect.SetSelectedItem(LobbyHumanPlayerControlSet.LobbyHumanPlayerSlotState.Open);
                    led.PlayerIsReadyToggle.IsVisible = true;
                    led.PlayerHandicapSelect.IsVisible = true;
                    led.PlayerColorSelect.IsVisible = true;

                    led.PlayerIsReadyToggle.IsEnabled = PlayerNumber == Game.Instance.LocalPlayerNumber;
                    led.PlayerHandicapSelect.IsEnabled = PlayerNumber == Game.Instance.LocalPlayerNumber;
                    led.PlayerColorSelect.IsEnabled = PlayerNumber == Game.Instance.LocalPlayerNumber;
                    // Seat 0, the host's own seat, can never be closed from here; other occupied
                    // seats can be changed only by the host.
                    led.SlotStateSelect.IsEnabled = Game.Instance.IsGameHost && PlayerNumber > 0;
                    break;
                case PlayerType.Open:
                    led.SlotStateSelect.SetSelectedItem(LobbyHumanPlayerControlSet.LobbyHumanPlayerSlotState.Open);
                    led.PlayerIsReadyToggle.IsVisible = false;
                    led.PlayerHandicapSelect.IsVisible = false;
                    led.PlayerColorSelect.IsVisible = false;

                    led.PlayerIsReadyToggle.IsEnabled = false;
                    led.PlayerHandicapSelect.IsEnabled = false;
                    led.PlayerColorSelect.IsEnabled = false;
                    led.SlotStateSelect.IsEnabled = Game.Instance.IsGameHost;
                    break;
                case PlayerType.Closed:
                    led.SlotStateSelect.SetSelectedItem(LobbyHumanPlayerControlSet.LobbyHumanPlayerSlotState.Closed);
                    led.PlayerIsReadyToggle.IsVisible = false;
                    led.PlayerHandicapSelect.IsVisible = false;
                    led.PlayerColorSelect.IsVisible = false;

                    led.PlayerIsReadyToggle.IsEnabled = false;
                    led.PlayerHandicapSelect.IsEnabled = false;
                    led.PlayerColorSelect.IsEnabled = false;
                    led.SlotStateSelect.IsEnabled = Game.Instance.IsGameHost;
                    break;
            }
        }
        else
        { //AI data
            // AI seats map to index PlayerNumber - 8; for example, player 9 uses
            // AIPlayerControlSets[1].
            LobbyAIPlayerControlSet led = this.AIPlayerControlSets[PlayerNumber - 8];
            player.IsUpdatingFromData = true;
            led.PlayerColorSelect.SetSelectedItem(player.Color);
            led.PlayerHandicapSelect.SetSelectedItem(player.Handicap);
            led.PlayerAIDifficultySelect.SetSelectedItem(player.AIDifficulty);
            // The player's AIType must be a key in AITypeData.Dictionary.
            led.PlayerAITypeSelect.SetSelectedItem(AITypeData.Dictionary[player.AIType]);

            led.PlayerAITypeSelect.IsEnabled = Game.Instance.IsGameHost;
            led.PlayerAIDifficultySelect.IsEnabled = Game.Instance.IsGameHost;
            led.PlayerColorSelect.IsEnabled = Game.Instance.IsGameHost;
            led.PlayerHandicapSelect.IsEnabled = Game.Instance.IsGameHost;
        }

        // While the lobby is shown, every applied data change also runs ClearPlayerReadiness,
        // which acts only on the host when more than one human is seated.
        if (this.ShouldBeDrawnNextGUIFrame)
            this.ClearPlayerReadiness();

        player.IsUpdatingFromData = false;
    }
}
