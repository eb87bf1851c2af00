/*
 * Startup, display and session plumbing for the game singleton. LoadFirstCriticalData runs once:
 * it resolves the RuntimeData folder for the current platform, then loads settings and checks the
 * base license and expansion state from them. UpdateDisplay redraws each frame, picking lobby,
 * in-game or starfield drawing, and tracks render timings. Changing the current or hovered planet
 * resets cached view state, and ShutdownGame logs the result before clearing the session or
 * exiting.
 */
using UnityEngine;
using System.IO;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Linq;

public partial class Game {
    public Planet HoverPlanet {
        get {
            return this.hoverPlanet;
        }
        // The path is rebuilt only when the hovered planet actually changes, so repeatedly
        // assigning the same planet each frame costs nothing.
        set {
            if ( this.hoverPlanet == value )
                return;
            this.hoverPlanet = value;

            this.RecalculateHoverPlanetPath();
        }
    }

    /// <summary>
    /// Leaves HoverPlanetPath empty when there is no hover, no origin, or the hover is the origin;
    /// otherwise it holds the origin followed by the shortest path to the hovered planet.
    /// </summary>
    private void RecalculateHoverPlanetPath() {
        this.HoverPlanetPath.Clear();

        Planet p = this.currentPlanet;
        // Before a game starts there is no current planet, so the origin is the first planet in
        // the list controlled by the local player; it is cached in currentPlanetLobby.
        if ( this.RunStatus == RunStatus.GameStart ) {
            this.currentPlanetLobby = null;
            foreach (Planet planet in this.planets) {
                if ( planet.ControllingPlayer == this.LocalPlayerNumber ) {
                    this.currentPlanetLobby = planet;
                    break;
                }
            } //if we don't have a planet at this point, I guess the path is just going to be what it is then
            p = this.currentPlanetLobby;
        }
        if ( hoverPlanet == null || p == null || this.hoverPlanet == p )
            return; //no need for a path when we hover our current planet

        this.HoverPlanetPath = this.FindShortestPathBetweenPlanetsNonSim( p, this.hoverPlanet, true, true );
        // The path search result does not start with the origin, so it is prepended to make the
        // path begin where the player is.
        this.HoverPlanetPath.Insert( 0, p );
    }

    public bool HasTagTeamerAI {
        get {
            // The player scan runs once; after the flag is set, later reads return the cached
            // answer even if the players change.
            if ( !this.HasCheckedForTagTeamerAI ) {
                foreach (Player p in Game.Instance.players) {
                    if ( p.AIType == AIType.TagTeamer ) {
                        this.RawHasTagTeamerAI = true;
                        break;
                    }
                }
                this.HasCheckedForTagTeamerAI = true;
            }
            return this.RawHasTagTeamerAI;
        }
    }

    public MiniMapDisplayMode MiniMapDisplayEffective {
        get {
            return this.MiniMapDisplay;
        }
    }

    public void SetCurrentPlanet(Planet P, bool RestoreOldSettings) {
        // This is raised even when the planet is unchanged, so callers re-selecting the same
        // planet still trigger a selection refresh.
        SelectedChanged = true;
        if (this.currentPlanet == P)
            return;
		
		// The outgoing planet remembers the camera centre and zoom so that returning to it later
		// can restore the same view.
		if (this.currentPlanet != null) {
            this.currentPlanet.HasLastLocalPlayerPositions = true;
            this.currentPlanet.LastLocalPlayerViewportCenter = ZenmevelPoint.Create( this.ViewportCenterX, this.ViewportCenterY );
            this.currentPlanet.LastLocalPlayerZoom = this.Zoom;
		}

        this.currentPlanet = P;

        // The view is restored only if the caller asks for it and this planet was viewed before;
        // otherwise the camera stays where it is.
        if ( this.currentPlanet != null && this.currentPlanet.HasLastLocalPlayerPositions && RestoreOldSettings ) {
            SetZoomWithSpeed( currentPlanet.LastLocalPlayerZoom, true, false, Mat.Zero );
            SetViewportCenter( currentPlanet.LastLocalPlayerViewportCenter.X, currentPlanet.LastLocalPlayerViewportCenter.Y );
        }
        this.HoverPlanetPath.Clear();
        // The cached game-second is set to -1 so it cannot match any real game second for the new
        // planet.
        this.LastCurrentPlanetShipTypesGameSecond = -1;
        if ( Game.planetarySummary != null )
            Game.planetarySummary.Reset( true ); //after reassigning variables so it can update for the new planet
        System.GC.Collect();
    }

    /// <summary>
    /// The current index selects one entry of the image array; the index must be in range of that
    /// array.
    /// </summary>
    public static GameImage energyImage { get { return energyImages[currentEnergyImage]; } }
    public static GameImage gatherPointImage { get { return gatherPointImages[currentGatherPointImage]; } }


    public void DoFirstFixedUpdateInitialization() {
        string[] Args = System.Environment.GetCommandLineArgs();
        // Every argument is checked, including the executable path. An argument such as "core3"
        // sets UnitTypesCoreIndex to 3; text after "core" that is not an integer makes
        // Convert.ToInt32 throw here, uncaught.
        if (Args.Length > 0) {
            foreach (string s in Args) {
                switch (s) {
                    case "runsim":
                        IsUILess = true;
                        IsExportingUnitRelativeChart = true;
                        break;
                    case "steam":
                        IS_STEAM_VERSION = true;
                        break;
                    default:
                        if ( s.StartsWith( "core" ) ) {
                            string substr = s.Replace( "core", string.Empty );
                            this.UnitTypesCoreIndex = Convert.ToInt32( substr );
                        }
                        break;
                }
            }
        }
    }

    public void LoadFirstCriticalData() {
        // The flag is set before any work, so if a later step throws, a second call will not
        // retry.
        if ( this.hasLoadedFirstCriticalData )
            return;
        this.hasLoadedFirstCriticalData = true;

        try {
            Game.Instance.MainThread = Thread.CurrentThread;
            //determine what folder to use for assets
            Configuration.CurrentDirectory = UnityEngine.Application.dataPath;
            Configuration.CurrentDirectory = Configuration.CurrentDirectory.Replace( "/", "/" );
            bool setDirectFolder = false;
            // The platform checks below compare against suffixes ending in "/", so the path is
            // normalised to end with one.
            if ( !Configuration.CurrentDirectory.EndsWith( "/" ) )
                Configuration.CurrentDirectory += "/";
            switch ( UnityEngine.Application.platform ) {
                case RuntimePlatform.OSXEditor: //macos editor, we're using a debug environment, so load out of the runtime data
                case RuntimePlatform.WindowsEditor: //windowsf editor, we're using a debug environment, so load out of the runtime data
                    if ( Configuration.CurrentDirectory.EndsWith( "Assets/" ) ) {
                        // Example: ".../Project/Assets/" becomes ".../Project/" and then
                        // ".../Project/RuntimeData/".
                        Configuration.CurrentDirectory = Configuration.CurrentDirectory.Substring( 0, Configuration.CurrentDirectory.LastIndexOf( "Assets/" ) );
                        Configuration.CurrentDirectory += "RuntimeData/";
                        setDirectFolder = true;
                    }
                    break;
                case RuntimePlatform.WindowsPlayer: //windows player, load out of the runtime data directory
                    if ( Configuration.CurrentDirectory.EndsWith( "AIWar_Data/" ) ) {
                        Configuration.CurrentDirectory = Configuration.CurrentDirectory.Substring( 0, Configuration.CurrentDirectory.LastIndexOf( "AIWar_Data/" ) );
                        Configuration.CurrentDirectory += "RuntimeData/";
                        setDirectFolder = true;
                    }
                    break;
                case RuntimePlatform.OSXPlayer:
                    if ( Configuration.CurrentDirectory.EndsWith( "AIWar.app/Contents/" ) ) {
                        Configuration.CurrentDirectory = Configuration.CurrentDirectory.Substring( 0, Configuration.CurrentDirectory.LastIndexOf( "AIWar.app/Contents/" ) );
                        Configuration.CurrentDirectory += "RuntimeData/";
                        setDirectFolder = true;
                    }
                    break;
                case RuntimePlatform.WindowsWebPlayer:
                case RuntimePlatform.OSXWebPlayer:
                case RuntimePlatform.OSXDashboardPlayer:
                case RuntimePlatform.WiiPlayer:
                    //do nothing; we don't load data on this runtime platform; it's all embedded, with the exception of maybe some images
                    setDirectFolder = false;
                    break;
                default: //do nothing; unknown platform
                    break;
            }
            // Unknown platforms, or known ones whose path lacked the expected suffix, fall back to
            // RuntimeData under the process working directory.
            if ( !setDirectFolder ) {
                Configuration.CurrentDirectory = Path.GetFullPath( "RuntimeData/" );
                Configuration.CurrentDirectory = Configuration.CurrentDirectory.Replace( "/", "/" );
            }
            // Example: "/a/b/c/d/RuntimeData/" loses its trailing slash, then "RuntimeData", then
            // "d", giving "/a/b/c", then "/a/b/c/RuntimeData/". A path with fewer than three
            // slashes makes Substring throw, which lands in the catch below.
            if ( !Directory.Exists( Configuration.CurrentDirectory ) ) {
                //if we were on the weird "bundle" structure this would have found it, but it doesn't exist
                //so try to figure it out going up and adding RuntimeData
                for ( int i = 0; i < 3; i++ ) {
                    Configuration.CurrentDirectory = Configuration.CurrentDirectory.Substring( 0, Configuration.CurrentDirectory.LastIndexOf( "/" ) );
                }
                Configuration.CurrentDirectory += "/RuntimeData/";
            }
            // The base directory is the data directory with its RuntimeData segment removed, e.g.
            // "/a/b/c/RuntimeData/" gives "/a/b/c/".
            Configuration.CurrentBaseDirectory = Configuration.CurrentDirectory.Replace( "/RuntimeData", string.Empty );
        } catch ( Exception e ) {
            // Failures are logged and startup carries on, so later steps may run with a partly set
            // directory.
            MainCameraLogic.Instance.LogWritten( "Load error: " + e.ToString(), e.StackTrace, LogType.Error, e );
        }

        Language.Initialize( "en" );


        PerformanceModeData.Initialize();
        UnitCapScaleData.Initialize();

        Game.Instance.Options = new CurrentOptions();

        // Settings must be loaded before the license and expansion checks below, which read keys
        // and disabled flags from them.
        this.GameSettings = GameSettings.LoadFromDisk();
        if ( !Game.IsUILess ) {
            Steamworks.Initialize();

            //go through license keys
            MersenneTwister ran = new MersenneTwister( 7 );
            // Fills licenseKeys to 1000 entries from a generator with a fixed seed, so the same
            // set is produced on every run; each key is three hyphen-joined numbers from
            // ran.Next(100, 9999).
            while (licenseKeys.Count < 1000) {
                StringBuilder licenseKey = new StringBuilder();
                for (int i = 0; i < 3; i++) {
                    if (i > 0)
                        licenseKey.Append("-");
                    licenseKey.Append(ran.Next(100, 9999));
                }
                this.licenseKeys[licenseKey.ToString()] = true;
            }
            // The license check is skipped entirely when running without UI, so trial mode is only
            // set here in UI runs.
            if ( !this.IsValidLicenseKey( this.GameSettings.LicenseKey ) )
                Game.IsTrialMode = true;
        }

        if ( Instance.GameSettings.ExpansionLicenseKeys == null )
            Instance.GameSettings.ExpansionLicenseKeys = new Dictionary<int, string>();

        // Expansions 1 and 2 are checked. Each ends up Missing, Available, DisabledFull, TrialOnly
        // or DisabledTrial, depending on whether its Version.txt exists, whether its saved key is
        // valid, and whether it is disabled in settings.
        for ( int i = 1; i <= 2; i++ ) {
            //first, look and see if they have that expansion by just scanning for a version text file in that directory
            if ( File.Exists( Configuration.CurrentDirectory + "/Expansions/" + i + "/Version.txt" ) ) {
                //determine trial vs full by comparing their settings license key
                if ( Instance.GameSettings.ExpansionLicenseKeys.ContainsKey( i ) && Instance.IsValidExpansionKey( Instance.GameSettings.ExpansionLicenseKeys[i], i, true ) ) {
                    //legit full
                    Game.ExpansionStatuses[i] = ExpansionsStatus.Available;
                    //But, if they have disabled it...
                    if ( Instance.GameSettings.ExpansionsDisabled.ContainsKey( i ) && Instance.GameSettings.ExpansionsDisabled[i] )
                        Game.ExpansionStatuses[i] = ExpansionsStatus.DisabledFull;
                } else {
                    // An enabled expansion without a valid key puts the whole game into trial mode
                    // and marks the trial as expansion-caused, unless trial mode was already on
                    // from the base license.
                    Game.ExpansionStatuses[i] = ExpansionsStatus.TrialOnly;
                    //But, if they have disabled it...
                    if ( Instance.GameSettings.ExpansionsDisabled.ContainsKey( i ) && Instance.GameSettings.ExpansionsDisabled[i] )
                        Game.ExpansionStatuses[i] = ExpansionsStatus.DisabledTrial;
                    else 
                    if ( !Game.IsTrialMode ) {
                        Game.IsTrialMode = true;
                        Game.IsExpansionTrial = true;
                    }
                }
                //either way, load its version number real fast, why not
                string[] versionText = File.ReadAllLines( Configuration.CurrentDirectory + "/Expansions/" + i + "/Version.txt" );
                // Only the first line of Version.txt is used; an empty file leaves no version
                // recorded for that expansion.
                if ( versionText.Length > 0 )
                    Game.ExpansionVersions[i] = versionText[0];
            } else {
                //Nope! This one isn't available at all.
                Game.ExpansionStatuses[i] = ExpansionsStatus.Missing;
            }
        }

        Game.ClearErrorFileIfExists( "LocalizationMissingErrors.txt" );

        string vendorPath = Configuration.CurrentDirectory + "vendor.dat";
        if ( File.Exists( vendorPath ) ) {
            try {
                // Any read failure, including an empty file indexing [0], is swallowed, so
                // VendorCode keeps whatever value it had.
                Game.VendorCode = File.ReadAllLines( vendorPath )[0];
            } catch { }
        }

        // Two vendor codes switch the UI culture of the current thread, to German ("de") or
        // Russian ("ru"); any other code leaves the culture unchanged.
        switch (Game.VendorCode) {
            case "TGC":
                System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("de");
                break;
            case "NOVIY":
                System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("ru");
                break;
        }

        Starfield.Initialize();

        this.DefaultSinglePlacementConstructionTemplate = new ConstructionTemplate();
        // The default template places a single unit at the origin with no foreground object, for
        // single-unit placement.
        this.DefaultSinglePlacementConstructionTemplate.UnitPlacements.Add(
            new RefPair<ZenmevelPoint, ForegroundObjectType>( ZenmevelPoint.Create( 0, 0 ), ForegroundObjectType.None ) );
    }

    public static void ClearErrorFileIfExists(string ErrorFilename) {
        // The file is looked up in the local application data folder, not the RuntimeData
        // directory.
        string fullPath = Configuration.GetLocalApplicationDataFolder() + ErrorFilename;
        if ( File.Exists( fullPath ) )
            File.Delete( fullPath );
    }

    public Dictionary<string, GameImage>.ValueCollection GetGameImageValues() {
        return this.GameImages.Values;
    }

    public void ShowPopup(string Caption, string Text) {
        Popup.Instance.Show( Caption + "\n" + Text );
    }

    public void ShowModelessPopup(string Caption, string Text) {
        Popup.Instance.Show( Caption + "\n"+ Text );
    }

    public void LogGameResult() {
        //first, do the log
        if ( this.CurrentPlanet != null && this.ConsecutiveTurnCount > 0 && this.GameSettings.CurrentProfile != null ) {
            PlayerGameResult r = new PlayerGameResult( this.MapRandomSeed, this.Options, this.players, this.LocalPlayerNumber, this.GameSecondDisplay, this.IsGameOver );
            Steamworks.LogScoreToLeaderboard( "AI War Ranked", r.AdjustedScore );
            Steamworks.LogScoreToLeaderboard( "AI War Raw Scores", r.TotalPlayerScore );
            // The result goes to two Steam leaderboards (adjusted and raw score) and to the
            // profile, and then the settings are saved to disk so it persists.
            this.GameSettings.CurrentProfile.LogGameResult( r );
            this.GameSettings.SaveToDisk();
        }
    }

    public void ShutdownGame( bool IsForApplicationExit, bool ShowWindows ) {
        // The result is logged first, while players, seed and timer still describe the finished
        // game, before they are cleared below.
        LogGameResult();

        // Leaving a game resets to the start screen and clears the game; exiting the application
        // instead only shuts down Steam.
        if ( !IsForApplicationExit ) {
            this.MapRandomSeed = -1;
            this.CurrentTutorial = null;
            SetRunStatus( RunStatus.GameStart, ShowWindows );
            Game.Instance.ClearEntireGame(true, true);
        } else {
            Steamworks.Shutdown();
        }
        // Both paths drop host status and shut down the server, client, AI loop and discovery.
        Game.Instance.IsGameHost = false;
        NetworkServerWrapper.Instance.ShutDown(true);
        NetworkClientWrapper.Instance.ShutDown(true);
        AILoop.Instance.IsAIRunning = false;
        NetworkClientWrapper.Instance.IsDiscovering = false;
    }

    public void UpdateDisplay( bool IsFullVisualUpdate ) {
        // Headless runs skip all drawing.
        if ( !IsUILess ) {
            DelayedRenderer.ResetUsage();
            DelayedGUIText.ResetUsage();

            ClearDisplay();
            this.renderer.Reset();

            this.IsDrawingMinimap = false;

            System.Diagnostics.Stopwatch timer = new System.Diagnostics.Stopwatch();
            timer.Start();

            // The lobby takes priority when it is due to draw; otherwise a running game is drawn,
            // and the start screen shows only the starfield.
            if ( LobbyOptions.Instance != null && LobbyOptions.Instance.ShouldBeDrawnNextGUIFrame )
                this.DrawLobby();
            else if ( Game.Instance.RunStatus != RunStatus.GameStart ) {
                this.DrawGame();
                miniMap.DrewMiniMapLastFrame = false;
                // The minimap is drawn if its toggle key is active, a context menu forces it open,
                // or the middle mouse is held while the minimap-scale scrolling bind is active.
                if ( this.ActiveKeyBinds[(int)KeyBind.ToggleMinimap] || MapButtonContextMenuItemSet.Instance.ForcingMinimapOpen || ( ZenmevelMouseInput.NonGUIInstance.MiddleBeingHeldDown && this.ActiveKeyBinds[(int)KeyBind.MakeMiddleMouseScrollingUseMiniMapScale] ) )
                    this.DrawMinimap();
            } else
                Starfield.RenderStarfield( renderer, this.BaseStarfieldStyle, true );

            DrawDebugText();
            // On the start screen a status line is drawn at (2, 2), with version, trial,
            // server/client port, host, and Steam persona parts added as each applies.
            if ( Game.Instance.RunStatus == RunStatus.GameStart )
                this.renderer.DrawDelayedGUIText( Language.Start_version + " " + GameVersionString + ( Game.Instance.IsTrialModeEffective ? Language.Trial : string.Empty )
                + ( NetworkServerWrapper.Instance.IsServerRunning ? " (" + Language.Start_server + " " + Game.Instance.GameSettings.NetworkPort + ")" : string.Empty )
                + ( NetworkClientWrapper.Instance.IsClientRunning ? " (" + Language.Start_client + " " + Game.Instance.GameSettings.NetworkPort + ")" : string.Empty )
                + ( Game.Instance.IsGameHost ? " " + Language.Start_host : string.Empty )
                + ( Game.Instance.IsTrialModeEffective ? "\n" + Language.Start_trial : string.Empty )
                + ( Game.Instance.IsTrialModeEffective && IsExpansionTrial ? "\n" + Language.Start_trial_expansion : string.Empty )
                + ( Game.IS_STEAM_VERSION || Steamworks.IsRunning ? "\n" + Language.Start_Steam + " (" + Steamworks.PersonaName + ")" : string.Empty ), 2, 2, ColorMath.White, FontType.LightSmall, DrawIn.ScreenUnits );
            timer.Stop();

            timer.Stop();
            this.LastRenderMS = (int)timer.ElapsedMilliseconds;

            this.TotalTurnRenderMS += this.LastRenderMS;

            // A new peak records its time. Once 10 seconds pass with no new peak, the render and
            // turn maxima reset to 0; e.g. a 40 ms spike stays reported for 10 seconds after it.
            if ( this.LastRenderMS > this.MaxRenderMS ) {
                this.MaxRenderMS = this.LastRenderMS;
                this.MaxRenderTime = DateTime.Now;
            } else if ( ( DateTime.Now - this.MaxRenderTime ).TotalSeconds > 10 ) {
                //if it's been 10 seconds, reset it all
                this.MaxRenderMS = 0;
                this.MaxTurnFullMS = 0;
                this.MaxTurnPartMS = 0;
            }
            DelayedRenderer.SortToOptimize();
        }
    }

    public void ClearDisplay() {
        Game.Instance.MainCameraCamera.backgroundColor = Color.black;
    }

    public void ShowExternalPopup(string Header, string Text) {
        // The popup is hidden before its text changes and shown again afterwards, so its header
        // and content are both set before it is shown.
        if ( Popup.Instance.ShouldBeDrawnNextGUIFrame )
            Popup.Instance.ShouldBeDrawnNextGUIFrame = false;

        // A null or empty header falls back to the localised "GeneralNotice" text.
        if ( Header != null && Header != string.Empty )
            Popup.Instance.ToolbarText = Header;
        else
            Popup.Instance.ToolbarText = Language.Current.GetValue( "GeneralNotice" );
        Popup.Instance.Content = Text;

        Popup.Instance.ShouldBeDrawnNextGUIFrame = true;
    }

    public void ShowInternalPopup(string Header, string Text) {
        // The popup is hidden, refilled and shown again, with the same header fallback as
        // ShowExternalPopup.
        if ( Popup.Instance.ShouldBeDrawnNextGUIFrame )
            Popup.Instance.ShouldBeDrawnNextGUIFrame = false;

        if ( Header != null && Header != string.Empty )
            Popup.Instance.ToolbarText = Header;
        else
            Popup.Instance.ToolbarText = Language.Current.GetValue( "GeneralNotice" );
        Popup.Instance.Content = Text;

        Popup.Instance.ShouldBeDrawnNextGUIFrame = true;
    }

    public void SetOrthographicPerfect() {
        // Runs only when the window size changed since the last call.
        if ( this.LastWidth != this.ActualWidth || this.LastHeight != this.ActualHeight ) {
            //the primary goal of this was to make the text pixel perfect, but it should do the same to other things
            this.LastWidth = this.ActualWidth;
            this.LastHeight = this.ActualHeight;
            // Orthographic size is half the pixel height, so one world unit equals one screen
            // pixel; e.g. at 1920x1080 the size is 540 and the camera sits at (960, 540, -1),
            // showing x 0 to 1920 and y 0 to 1080.
            Game.Instance.MainCameraCamera.orthographicSize = Game.Instance.MainCameraCamera.pixelHeight / 2.0f;
            Vector3 v = new Vector3( Game.Instance.MainCameraCamera.pixelWidth / 2.0f, Game.Instance.MainCameraCamera.pixelHeight / 2.0f, -1.0f );
            Game.Instance.MainCameraCamera.transform.position = v;
            // Audio objects are moved to the same position as the camera.
            if ( Game.Instance.audioObj != null )
                Game.Instance.audioObj.transform.position = v;
            foreach ( GameObject o in this.audioObjects )
                o.transform.position = v;
            this.SetViewportSize( this.ActualWidth, this.ActualHeight );
        }
    }
}
