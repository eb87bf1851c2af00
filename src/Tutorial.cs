/*
 * Runs scripted tutorials: a static list of Tutorial objects, each holding a queue of TutorialStep
 * objects that is worked through from the front. Initialize fills the list, and its order decides
 * which tutorial follows which. On each call Process runs the first step and drops it once it
 * reports complete, while OnEnterKeyPressed drops a step that waits for Enter. When the queue is
 * empty, Process marks the tutorial complete and offers the next one in the list through a confirm
 * popup. Start resets the shared Game state, players and options, builds a fixed map for
 * TutorialLevel, and starts play with this tutorial as current.
 */
using System.Collections.Generic;

public class Tutorial
{
    public int InternalTutorialNumber;
    /// <summary>
    /// Reset creates MaxStepNumber + 1 steps numbered 0 through MaxStepNumber inclusive, so 30
    /// gives 31 steps.
    /// </summary>
    public int MaxStepNumber;

    public bool IsComplete;

    private string TutorialName = string.Empty;

    /// <summary>
    /// Picks the map layout in Start (cases 0 and 1) and is passed to every step; any other value
    /// adds no planets.
    /// </summary>
    public int TutorialLevel;

    /// <summary>
    /// Pending steps only: index 0 is the current step and finished steps are removed, so an empty
    /// list means the tutorial is done.
    /// </summary>
    public List<TutorialStep> Steps = new List<TutorialStep>();

    /// <summary>
    /// Filled in by Process when the tutorial completes; it stays null for the last tutorial in the
    /// list.
    /// </summary>
    public Tutorial NextTutorial;

    public Tutorial(int InternalTutorialNumber, string TutorialName, int TutorialLevel, int MaxStepNumber)
    {
        this.InternalTutorialNumber = InternalTutorialNumber;
        this.TutorialName = TutorialName;
        this.TutorialLevel = TutorialLevel;
        this.MaxStepNumber = MaxStepNumber;

        // Called here so the step queue exists as soon as the object is built.
        Reset();
    }

    /// <summary>
    /// Insertion order defines the chain of next tutorials searched in Process.
    /// </summary>
    public static List<Tutorial> Tutorials = new List<Tutorial>();

    /// <summary>
    /// Clears the completion flag and rebuilds every step, so a replay starts again at step 0;
    /// NextTutorial is left as it was.
    /// </summary>
    public void Reset()
    {
        IsComplete = false;
        Steps.Clear();
        for (int i = 0; i <= MaxStepNumber; i++)
        {
            Steps.Add(new TutorialStep(InternalTutorialNumber, TutorialLevel, i));
        }
    }

    public override string ToString()
    {
        return TutorialName;
    }

    /// <summary>
    /// Appends to the list without clearing it, so a second call adds duplicates. Names are read
    /// from Language.Current at this point, so it must be set first. Three level-0 tutorials come
    /// first, then one level-1 tutorial.
    /// </summary>
    public static void Initialize()
    {
        Tutorials.Add(new Tutorial(0, Language.Current.GetValue("BasicTutorial1"), 0, 30));
        Tutorials.Add(new Tutorial(1, Language.Current.GetValue("BasicTutorial2"), 0, 30));
        Tutorials.Add(new Tutorial(2, Language.Current.GetValue("BasicTutorial3"), 0, 30));
        Tutorials.Add(new Tutorial(3, Language.Current.GetValue("IntTutorial"), 1, 30));
    }

    /// <summary>
    /// Returns true while steps remain and false once the queue is empty.
    /// </summary>
    public bool Process()
    {
        if (this.Steps.Count == 0)
        {
            // The IsComplete guard makes the completion search and popup happen once per run,
            // until Reset clears it.
            if (!this.IsComplete)
            {
                this.IsComplete = true;
                bool breakIt = false;
                // Sets a flag on reaching this tutorial and takes the element after it. Given
                // Initialize's list, finishing tutorial 1 selects tutorial 2. If this is last, or
                // not in the list, NextTutorial keeps its earlier value.
                foreach (Tutorial tut in Tutorials)
                {
                    if (breakIt)
                    {
                        this.NextTutorial = tut;
                        break;
                    }
                    if (tut == this)
                    {
                        breakIt = true;
                    }
                }
                if (this.NextTutorial != null)
                {
                    // GoToNextTutorial is the confirm callback, and the other callback is null.
                    ConfirmPopup.Instance.Show(Language.Current.GetValue("TutorialComplete1") + this.NextTutorial.TutorialName + Language.Current.GetValue("TutorialComplete2"), this.GoToNextTutorial, null);
                }
            }
            return false;
        }

        TutorialStep step = this.Steps[0];
        step.ProcessStep();
        // Set after ProcessStep, so the first ProcessStep call still sees the value the flag had
        // before.
        step.IsProcessing = true;

        //CHECK TO SEE IF THE STEP IS COMPLETE
        if (step.IsComplete)
        {
            // Removing the head advances to the next step, and the messages and scroll position
            // are reset so its text starts fresh.
            this.Steps.RemoveAt(0);
            ZenmevelGUIManager.Instance.LocalMessages.Clear();
            MessagesWindow.Instance.ResetScrollPosition();
        }

        return true;
    }

    private void GoToNextTutorial()
    {
        if (this.NextTutorial == null) return;
        this.NextTutorial.Start();
    }

    /// <summary>
    /// Advances only when the current step waits for Enter, using the same removal and message
    /// reset as Process.
    /// </summary>
    public void OnEnterKeyPressed()
    {
        if (this.Steps.Count == 0) return;

        if (this.Steps[0].IsWaitingForEnterKey)
        {
            this.Steps.RemoveAt(0);
            ZenmevelGUIManager.Instance.LocalMessages.Clear();
            MessagesWindow.Instance.ResetScrollPosition();
        }
    }

    /// <summary>
    /// Order matters: the game is cleared and this tutorial is made current and reset before
    /// players, map and options are set up.
    /// </summary>
    public void Start()
    {
        //HIDE ALL WINDOWS
        Game.Instance.HideAllWindows();
        Game.Instance.ClearEntireGame(true, true);
        Game.Instance.SetRunStatus(RunStatus.GameStart, false);

        //TURN TUTORIAL MODE ON
        Game.Instance.CurrentTutorial = this;
        Game.Instance.CurrentTutorial.Reset();

        //RESET PLAYER
        Game.Instance.IsGameHost = true;
        // The tutorial is a local hosted game, so client and server networking are shut down and
        // the AI loop is switched off.
        NetworkClientWrapper.Instance.ShutDown(false);
        NetworkServerWrapper.Instance.ShutDown(false);
        AILoop.Instance.IsAIRunning = false;

        Game.Instance.OverallShipCap = 196;
        foreach (Player play in Game.Instance.players)
        {
            play.ResetUnitTypes();
        }

        Game.Instance.Options.FowType = FogOfWarType.Full;
        Game.Instance.Options.AvailableShips = ShipDifficulty.Complex;
        Game.Instance.LocalPlayerNumber = 0;
        // Player 0 is the local human on team 2, and player 1 is the opponent on team 1.
        Game.Instance.players[0].Type = PlayerType.Player;
        Game.Instance.players[0].Team = 2;
        Game.Instance.players[0].IsConnected = true;
        Game.Instance.players[0].Name = Language.Current.GetValue("TutorialPlayerName");
        Game.Instance.players[0].Color = ColorMath.Yellow;
        Game.Instance.players[1].Type = PlayerType.Player;
        Game.Instance.players[1].Team = 1;
        Game.Instance.players[1].IsConnected = true;
        Game.Instance.players[1].Name = Language.Current.GetValue("TutorialEnemyName");
        Game.Instance.players[1].Color = ColorMath.Red;
        // A fixed seed gives the game's random sequence the same values on every run.
        Game.Instance.GameRandom = new MersenneTwister(1);

        //SETUP MAP
        switch (this.TutorialLevel)
        {
            // Six planets: planet 0 is the player's home and current planet, and planet 1 is the
            // enemy home.
            case 0:
                Game.Instance.MapRandomSeed = 7;
                Game.Instance.AddPlanet(0, 200, 280, PlanetType.TethysRings, 1);
                Game.Instance.AddPlanet(1, 180, 120, PlanetType.Neptune, 1);
                Game.Instance.AddPlanet(2, 50, 70, PlanetType.Europa, 1);
                Game.Instance.AddPlanet(3, 250, 370, PlanetType.GasGiant, 1);
                Game.Instance.AddPlanet(4, 290, 570, PlanetType.Iapetus, 1);
                Game.Instance.AddPlanet(5, 690, 530, PlanetType.Rings, 1);

                // A second generator seeded 7 drives the names, colours and starting units, so the
                // map looks the same each time.
                MersenneTwister r = new MersenneTwister(7);
                foreach (Planet planet in Game.Instance.planets) { planet.SetRandomName(r); planet.SetRandomColor(r); }

                Game.Instance.SetCurrentPlanet(Game.Instance.planets[0], false);
                Game.Instance.planets[0].SetControllingPlayer(0);
                Game.Instance.planets[0].PlayerHomePlanet = 0;
                Game.Instance.planets[0].WasOriginallyHomePlanet = true;

                Game.Instance.planets[1].SetControllingPlayer(1);
                Game.Instance.planets[1].PlayerHomePlanet = 1;
                Game.Instance.planets[1].WasOriginallyHomePlanet = true;

                List<Planet> tempPlanets = new List<Planet>();
                MapGenerator.EnsureAllPlanetsConnectedTo(tempPlanets, Game.Instance.planets[0], MapStyle.Realistic, false, false);

                // Explicit links 0-2, 0-3, 0-5 and 1-5 mean the two homes meet only through planet
                // 5.
                Game.Instance.planets[0].AddLinkedPlanet(Game.Instance.planets[2]);
                Game.Instance.planets[0].AddLinkedPlanet(Game.Instance.planets[3]);
                Game.Instance.planets[0].AddLinkedPlanet(Game.Instance.planets[5]);
                Game.Instance.planets[1].AddLinkedPlanet(Game.Instance.planets[5]);

                // Player 1 is typed as AI only while junk and starting units are made, set back to
                // Player afterwards, and set to AI again after the options below.
                Game.Instance.players[1].Type = PlayerType.AI;
                Game.Instance.PopulateJunk(true, 1);

                AIStartup.CreateStartingUnits(0, Game.Instance.planets[0], r, true, false);
				AIStartup.CreateStartingUnits(1, Game.Instance.planets[1], r, true, false);

                Game.Instance.players[1].Type = PlayerType.Player;

                break;
            // Eleven planets: 0 to 5 form a chained row at y 200, and 6 to 10 sit below it. The
            // enemy home 8 is reached only through 7, which links to 3 and 4.
            case 1:
                Game.Instance.MapRandomSeed = 14;
                Game.Instance.AddPlanet(0, 200, 200, PlanetType.Iapetus, 1);
                Game.Instance.AddPlanet(1, 250, 200, PlanetType.Neptune, 1);
                Game.Instance.AddPlanet(2, 300, 200, PlanetType.TethysRings, 1);
                Game.Instance.AddPlanet(3, 350, 200, PlanetType.GasGiant, 1);
                Game.Instance.AddPlanet(4, 400, 200, PlanetType.Europa, 1);
                Game.Instance.AddPlanet(5, 450, 200, PlanetType.Rings, 1);
                Game.Instance.AddPlanet(6, 275, 250, PlanetType.Pluto, 1);
                Game.Instance.AddPlanet(7, 350, 250, PlanetType.Dione, 1);
                Game.Instance.AddPlanet(8, 425, 250, PlanetType.Europa, 1);
                Game.Instance.AddPlanet(9, 325, 290, PlanetType.Neptune, 1);
                Game.Instance.AddPlanet(10, 160, 290, PlanetType.Neptune, 1);

                MersenneTwister rr = new MersenneTwister(14);
                foreach (Planet planet in Game.Instance.planets) { planet.SetRandomName(rr); planet.SetRandomColor(rr); }

                Game.Instance.planets[0].AddLinkedPlanet(Game.Instance.planets[1]);
                Game.Instance.planets[1].AddLinkedPlanet(Game.Instance.planets[2]);
                Game.Instance.planets[2].AddLinkedPlanet(Game.Instance.planets[3]);
                Game.Instance.planets[3].AddLinkedPlanet(Game.Instance.planets[4]);
                Game.Instance.planets[4].AddLinkedPlanet(Game.Instance.planets[5]);

                Game.Instance.planets[0].AddLinkedPlanet(Game.Instance.planets[6]);
                Game.Instance.planets[1].AddLinkedPlanet(Game.Instance.planets[6]);
                Game.Instance.planets[2].AddLinkedPlanet(Game.Instance.planets[6]);
                Game.Instance.planets[3].AddLinkedPlanet(Game.Instance.planets[7]);
                Game.Instance.planets[4].AddLinkedPlanet(Game.Instance.planets[7]);
                Game.Instance.planets[7].AddLinkedPlanet(Game.Instance.planets[8]);
                Game.Instance.planets[9].AddLinkedPlanet(Game.Instance.planets[6]);
                Game.Instance.planets[9].AddLinkedPlanet(Game.Instance.planets[3]);
                Game.Instance.planets[10].AddLinkedPlanet(Game.Instance.planets[0]);

                // The current planet and both homes are set after the links are built, not before
                // as in level 0.
                Game.Instance.SetCurrentPlanet(Game.Instance.planets[0], false);
                Game.Instance.planets[0].SetControllingPlayer(0);
                Game.Instance.planets[0].PlayerHomePlanet = 0;
                Game.Instance.planets[0].WasOriginallyHomePlanet = true;

                Game.Instance.planets[8].SetControllingPlayer(1);
                Game.Instance.planets[8].PlayerHomePlanet = 1;
                Game.Instance.planets[8].WasOriginallyHomePlanet = true;

                Game.Instance.players[1].Type = PlayerType.AI;
                Game.Instance.PopulateJunk(true, 1);

                AIStartup.CreateStartingUnits(0, Game.Instance.planets[0], rr, true, true);
				AIStartup.CreateStartingUnits(1, Game.Instance.planets[8], rr, true, true);

				Game.Instance.players[1].Type = PlayerType.Player;

                break;
        }
        // These options apply to both levels after the map exists; AvailableShips is assigned
        // again here.
        Game.Instance.Options.CurrentCombatStyle = CombatStyle.FastAndDangerous;
        Game.Instance.Options.AvailableShips = ShipDifficulty.Complex;
        Game.Instance.Options.HasCloaking = true;
        Game.Instance.Options.HasHeavyDefense = true;
        Game.Instance.Options.HasMines = true;
        Game.Instance.Options.HasParasites = true;
        Game.Instance.Options.HasStarships = true;
        Game.Instance.Options.HasTeleporting = true;
        Game.Instance.Options.HasTractorBeams = true;
        Game.Instance.Options.HasTurrets = true;

        Game.Instance.players[1].Type = PlayerType.AI;
        Game.Instance.SetViewportCenteredOnFriendlyUnits();
        Game.Instance.ShowGalaxyView = false;
        // The first call goes to StartingScenicZoom with speed Mat.Zero, and the second moves to
        // Mat.One at the configured ScenicZoomSpeed.
        Game.Instance.SetZoomWithSpeed(Game.Instance.StartingScenicZoom, true, true, Mat.Zero);
        Game.Instance.SetZoomWithSpeed(Mat.One, false, true, Game.Instance.GameSettings.ScenicZoomSpeed);

        //FINISH SETTING UP THE GAME
        Game.Instance.SetIsGameOver(false);
        Game.Instance.ShowScore = true;
        // Turn and second counters are zeroed so per-second event checks start from game second 0.
        Game.Instance.ConsecutiveTurnCount = 0;
        Game.Instance.GameSecond = 0;

        Game.Instance.LastGameSecondCheckedPerGameSecondEvents = 0;
        Game.Instance.IsSimulatingFirstCycleOfThisGameSecond = false;
        Game.Instance.NextServerGameSecond = 0;

        //START THE GAME
        Game.Instance.SetRunStatus(RunStatus.Running, false);
        Game.Instance.SendTurnStarting(Game.Instance.Turn, true);
        Game.Instance.ResetLatency();
        Game.Instance.DoFullSync(false, false, true, false, -1);
    }
}
