/*
 * Holds the main game object's user-interface, selection, timing, logging and music state, and
 * builds the window and runtime services when it is constructed. The constructor reads
 * command-line switches, detects a second running copy, picks the player profile, and checks the
 * license and each expansion's key. It then sets the UI culture from a vendor file, initializes
 * language, the form, Direct3D and input, and loads the logo and icon. Other members shut a game
 * down and record its result, work out which units on each planet have supply, and push a full
 * state resync to the AI loop. They also switch the current and hovered planet, remembering the
 * viewport and planning a route between them. The static lists at the end are scratch buffers that
 * later path and scouting queries reuse rather than allocate.
 */
using System;
using System.IO;
using System.Text;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.Collections.Generic;
using AIWar.Windows;

namespace AIWar
{
    public partial class Game
    {
        #region MainMenuItems (text in red rectangle)
        StringBuilder imagesNotFoundList = new StringBuilder();
        public List<GameCommand> ClientRequestedCommands = new List<GameCommand>();
        /// <summary>
        /// Gates second-instance detection in the constructor: only while this is true does another
        /// running process with the same name make this copy use the "second" settings addendum and
        /// the second monitor.
        /// </summary>
        public static bool DEBUG_MODE = true;
        public static bool IsSecondGameOnMachine = false;
        public static string StartingDirectory = "";
       
        public List<string> ServerReceivingDataLog = new List<string>();
        public StringBuilder ClientReceivingDataLog = new StringBuilder();
        public StringBuilder ClientServerReceivingDataLog = new StringBuilder();
        public StringBuilder ClientMessagesSentToServer = new StringBuilder();

        /// <summary>
        /// These counters are static, so every Game instance in the process shares one count.
        /// </summary>
        public static int RedundantCommandCount = 0;
        public static int CommandSentCount = 0;
        public static int AICommandSentCount = 0;

        /// <summary>
        /// Starts at construction time so any elapsed-since-ping check has a defined starting point
        /// before the first real ping.
        /// </summary>
        DateTime LastServerPing = DateTime.Now; //just a base value

        public int PlanetPriorityLevel = -1;

        /// <summary>
        //These values help us figure out where the tips go when we set a field in the game which might be obscured by tips
        /// </summary>
        internal static readonly TipData lobbyTip = new TipData(Tip.LobbyShipType, TipSide.Bottom);

        /// <summary>
        /// SetYesNoText shows a prompt only while the input mode is Normal, so any other mode
        /// suppresses yes/no prompts.
        /// </summary>
        InputMode inputMode = InputMode.Normal;

        /// <summary>
        /// Created with every coordinate at -1, a value that sets it apart from any rectangle
        /// actually dragged on screen.
        /// </summary>
        public ZenmevelRectangle SelectionRectangle = ZenmevelRectangle.Create(-1, -1, -1, -1);
        public ZenmevelPoint SelectionOrigin = ZenmevelPoint.Create(0, 0);

        public ZenmevelPoint SelectedCenter = ZenmevelPoint.Create(0, 0);
        public ZenmevelPoint MiddleMouseDownOnPoint = ZenmevelPoint.Create(0, 0);

        DateTime lastZoomTime = DateTime.Now;

        /// <summary>
        /// Two per-key timestamp maps, one for the latest press and one for the press before it.
        /// </summary>
        Dictionary<Keys, DateTime> lastButtonDownFirst = new Dictionary<Keys, DateTime>();
        Dictionary<Keys, DateTime> nextToLastButtonDownFirst = new Dictionary<Keys, DateTime>();

        List<ForegroundObject> oldOnScreenFGList = new List<ForegroundObject>();
        List<OtherObject> oldOnScreenOtherList = new List<OtherObject>();


        /// <summary>
        /// Export state used in the UI-less "runsim" mode; the index starts at -1 before any unit
        /// type group has been processed.
        /// </summary>
        List<ForegroundUnitType[]> UnitTypesToExport = new List<ForegroundUnitType[]>();
        List<UnitRelativeStrengthResult> UnitRelativeStrengthResults = new List<UnitRelativeStrengthResult>();
        List<ForegroundObject> UnitRelativeObjectsToRemove = new List<ForegroundObject>();
        int unitTypesForExportIndex = -1;
        string UnitTypesCoreFilename = "";

        public ZenmevelPoint CursorPosition = ZenmevelPoint.Create(-1, -1);

        public CurrentOptions Options = new CurrentOptions();

        /// <summary>
        /// Arrays are reference types, so this field and ShapeMoveFunctions.WormholeExitOffsets
        /// share one array; writing an element through either name changes both.
        /// </summary>
        public ZenmevelPoint[] CircularShipPostionOffsets = ShapeMoveFunctions.WormholeExitOffsets;
        public List<NextTurnData> NextTurns = new List<NextTurnData>();
        public int LastBarracksPlanetIndexSim = -1;
        /// <summary>
        /// Turn numbering starts at 1, not 0.
        /// </summary>
        public int Turn = 1;
        public bool DoFullRunOnCurrentTurn = true;

        /// <summary>
        /// For ease of the development team
        /// </summary>
        public int ShowGuideForMark = -1;


        public bool ShowScore = true;

        public int GameSpeed = 1;

        public int CurrentAISyncCycle = 1;
        public int OverallShipCap = 100;
        public DateTime LastTurnEnd = DateTime.Now;

        /// <summary>
        /// For the performance report
        /// </summary>
        public DateTime MaxProcessCycleTime = DateTime.Now;
        /// <summary>
        /// Each maximum is seeded with the construction time, so the first measured cycle has a
        /// value to compare against.
        /// </summary>
        public DateTime MaxMoveOtherCycleTime = DateTime.Now;
        public DateTime MaxCollisionCycleTime = DateTime.Now;
        public DateTime MaxMusicCycleTime = DateTime.Now;
        public DateTime MaxRenderTime = DateTime.Now;

        /// <summary>
        /// Commands to send to the client, server-ordained
        /// </summary>
        public List<GameCommand> ServerCommands = new List<GameCommand>();

        /// <summary>
        /// For performance analysis
        /// </summary>
        public Stopwatch turnSWFull = new Stopwatch();
        public Stopwatch turnSWPart = new Stopwatch();

        /// <summary>
        /// For performance analysis
        /// </summary>
        public List<ForegroundObject> removingFG = new List<ForegroundObject>();
        public List<OtherObject> removingOther = new List<OtherObject>();

        /// <summary>
        /// For performance analysis
        /// </summary>
        Stopwatch swProcessing = new Stopwatch();
        private Stopwatch debugTimer = new Stopwatch();

        /// <summary>
        /// For performance analysis
        /// </summary>
        long[] lastProcessingTimeByPlanet = new long[500];

        public ZenmevelPoint LastShipPlacementModePoint = ZenmevelPoint.Create(0, 0);
        public DateTime LastShipPlacementModeTime = DateTime.Now;
        public string LastShipPlacementModeRedReason = "";

        public List<ForegroundObject> selectedObjs = new List<ForegroundObject>();
        /// <summary>
        /// Both arrays have one flag per ForegroundUnitType value, so a unit type cast to int
        /// indexes its slot; readonly fixes the array reference, but its elements stay writable.
        /// </summary>
        public readonly bool[] selectedObjIconsMy = new bool[(int)ForegroundUnitType.ForegroundUnitTypeCount];
        public readonly bool[] selectedObjIconsAllies = new bool[(int)ForegroundUnitType.ForegroundUnitTypeCount];
        
        /// <summary>
        /// Keyed by control group number, so each group appears at most once however many selected
        /// units belong to it.
        /// </summary>
        public Dictionary<int, bool> selectedObjControlGroups = new Dictionary<int, bool>();
        /// <summary>
        /// SetDebugText writes only DebugText; NextDebugText is held separately.
        /// </summary>
        public string DebugText = "";
        public string NextDebugText = "";

        #region StructuresIconsAndTechTree

        public bool IsHUDEnabled = true;

        public int LastLocalPlayerHomeHit = -1;
        public int LastScoreY = 700; //just a base value
       
        #endregion

        /// <summary>
        /// These static images stay null until something assigns them, so readers must allow for
        /// null.
        /// </summary>
        public static GameImage knowledgeImageSmall = null;
        public static GameImage metalImageSmall = null;
        public static GameImage aiLevelImageSmall = null;
        #endregion

        #region Unit details
        public List<IncomingWaveInfo> incomingWaveInfo = new List<IncomingWaveInfo>();
        public string YesNoText = "";
        public ZenmevelSize YesNoTextSize = ZenmevelSize.Create(0, 0);

        /// <summary>
        /// Reusable working lists, kept as fields so repeated layout passes can clear and refill
        /// them instead of allocating new ones.
        /// </summary>
        List<TextLine> workingLines = new List<TextLine>();
        List<int> workingInts = new List<int>();
        List<ForegroundObject> workingForegoundObjects = new List<ForegroundObject>();

        
        #endregion

        #region Victory and defeat

        ZenmevelRectangle AlertBoxBounds = ZenmevelRectangle.Create(0, 0, 0, 0);
        /// <summary>
        /// Fixed room for 32 alert focal planets.
        /// </summary>
        Planet[] AlertFocalPoints = new Planet[32];

        #endregion

        #region Music
        public List<string> titleMusicTracks = new List<string>();
        /// <summary>
        /// Music paths are relative and use backslashes; titleMusic starts empty and is filled in
        /// later, as its note says.
        /// </summary>
        public string titleMusic = ""; //will get set later
        public string victoryMusic = "Music\\Victory.ogg";
        public string defeatMusic = "Music\\Defeat.ogg";
        #endregion Music


        /// <summary>
        /// -1 means no map is set; ShutdownGame puts it back to -1 when returning to the start
        /// screen rather than exiting.
        /// </summary>
        public int MapRandomSeed = -1;
        public int BaseStarfieldStyle = 1;

        public int IndexOfAlternateGalaxyLayoutViewInUseByLocalPlayer = -1;

        //for galaxy mode setup
        public List<GameSmallButton> SmallButtons = new List<GameSmallButton>();

        public List<GameSmallButton> GalaxySmallButtons = new List<GameSmallButton>();
        //for path visualization
        public List<Planet> HoverPlanetPath = new List<Planet>();

        public int LastCurrentPlanetShipTypesGameSecond = -1;
        /// <summary>
        /// Starts below -1000, as its note requires, so a real-millisecond value of 0 is already
        /// 1001 ms later and counts as more than a second since the last update.
        /// </summary>
        public int LastPausedPlanetarySummaryUpdateRealMillisecond = -1001; //just needs to be before -1000

        /// <summary>
        /// -1 is earlier than any real game second, so the first check always sees a new second.
        /// </summary>
        public int LastScoreGameSecond = -1;

        public TechType LastTechType = TechType.CategoryIIthruIII;
        public Dictionary<string, BuyCategory> LastBuyGroupCategories = new Dictionary<string, BuyCategory>();

        public int GameVersionInternal = 1; //convenience in case we patch this and need to alter things

        /// <summary>
        /// Filled with 1000 distinct keys in the constructor, and only when the game has a UI.
        /// </summary>
        public Dictionary<string, bool> licenseKeys = new Dictionary<string, bool>();
        /// <summary>
        /// Upper bound of the expansion scan in the constructor, which checks expansions 1 through
        /// this value inclusive.
        /// </summary>
        public int MaxExpansionNumber = 2;

        public Game()
        {
            // Instance is set before anything else so that code reached through Instance during
            // construction, such as GameSettings and expansion state, already sees this object.
            Instance = this;
            // GetCommandLineArgs includes the program path as its first element; it matches no
            // switch and is simply skipped unless it begins with "core".
            string[] args = Environment.GetCommandLineArgs();
            if (args.Length > 0)
            {
                foreach (string arg in args)
                {
                    switch (arg)
                    {
                        // "runsim" runs the unit-strength export with no UI, so later steps skip
                        // the cursor, window layout, Direct3D, input, the license table, the logo
                        // and the icon.
                        case "runsim":
                            IsUILess = true;
                            IsExportingUnitRelativeChart = true;
                            // continue skips the "core" prefix test for switches that were already
                            // handled.
                            continue;
                        case "steam":
                            IS_STEAM_VERSION = true;
                            continue;
                    }
                    // For example "core3" becomes "3" and sets UnitTypesCoreIndex to 3; "core" on
                    // its own or "corex" leaves a non-number, and Convert.ToInt32 then throws a
                    // FormatException.
                    if (arg.StartsWith("core"))
                    {
                        string coreIndex = arg.Replace("core", "");
                        UnitTypesCoreIndex = Convert.ToInt32(coreIndex);
                    }
                }
            }

            // CreateAnimatedCursor throws if the cursor file can't be loaded, so this line needs
            // that file to be present in UI mode.
            if (!IsUILess)
                this.Cursor = CreateAnimatedCursor(AppDomain.CurrentDomain.BaseDirectory + "Images\\Cursor\\Normal.ani");

            // GetProcessesByName also counts this process, so a length above 1 means another copy
            // is already running.
            IsSecondGameOnMachine = DEBUG_MODE && Process.GetProcessesByName("AIWar").Length > 1;
            if (IsSecondGameOnMachine)
                AIWar.GameSettings.FileAddendum = "second";

            // Picks the profile whose ProfileIndex matches the stored index; if none matches,
            // CurrentProfile keeps whatever value it already had.
            foreach (PlayerProfile profile in this.GameSettings.PlayerProfiles)
            {
                if (profile.ProfileIndex == this.GameSettings.CurrentProfileIndex)
                {
                    this.GameSettings.CurrentProfile = profile;
                    break;
                }
            }
            // The stored index is reset to -1 once the lookup has run, whether or not a profile
            // was found.
            this.GameSettings.CurrentProfileIndex = -1;

            if (!IsUILess)
            {
                // Accessibility shortcut keys are switched off here and switched back on in
                // GameForm_FormClosing.
                Configuration.ToggleAccessibilityShortcutKeys(false);
                Steamworks.Initialize();
                // The generator gets a fixed seed, so it builds the same key table on every run.
                MersenneTwister keyRandom = new MersenneTwister(7);
                // Assigning through the indexer overwrites a repeated key instead of adding it, so
                // the loop keeps going until 1000 distinct keys exist.
                while (licenseKeys.Count < 1000)
                {
                    string key = "";
                    for (int i = 0; i < 3; i++)
                    {
                        if (i > 0)
                            key += "-";
                        key += keyRandom.Next(100, 9999);
                    }
                    licenseKeys[key] = true;
                }
                // A stored key that IsValidLicenseKey rejects puts the whole game into trial mode.
                if (!IsValidLicenseKey(this.GameSettings.LicenseKey))
                    IsTrialMode = true;
            }

            // Saved settings may have no expansion-key map, so an empty one is created before it
            // is read below.
            if (Instance.GameSettings.ExpansionLicenseKeys == null)
                Instance.GameSettings.ExpansionLicenseKeys = new Dictionary<int, string>();

            // An expansion counts as installed when its Version.txt exists under the Expansions
            // folder.
            for (int expansion = 1; expansion <= MaxExpansionNumber; expansion++)
            {
                string versionFile = AppDomain.CurrentDomain.BaseDirectory + "\\Expansions\\" + expansion + "\\Version.txt";
                if (File.Exists(versionFile))
                {
                    // Stored expansion keys are kept GZip-compressed and are decompressed before
                    // validation.
                    if (Instance.GameSettings.ExpansionLicenseKeys.ContainsKey(expansion) &&
                        IsValidExpansionKey(Compressor.DecompressStringGZip(Instance.GameSettings.ExpansionLicenseKeys[expansion]), expansion))
                    {
                        // A valid key gives Available, or DisabledFull if the player has disabled
                        // that expansion.
                        ExpansionStatuses[expansion] = ExpansionsStatus.Available;
                        if (Instance.GameSettings.ExpansionsDisabled.ContainsKey(expansion) && Instance.GameSettings.ExpansionsDisabled[expansion])
                            ExpansionStatuses[expansion] = ExpansionsStatus.DisabledFull;
                    }
                    else
                    {
                        // Without a valid key the status is TrialOnly, or DisabledTrial if
                        // disabled.
                        ExpansionStatuses[expansion] = ExpansionsStatus.TrialOnly;
                        if (Instance.GameSettings.ExpansionsDisabled.ContainsKey(expansion) && Instance.GameSettings.ExpansionsDisabled[expansion])
                            ExpansionStatuses[expansion] = ExpansionsStatus.DisabledTrial;
                        else if (!IsTrialMode)
                        {
                            IsTrialMode = true;
                            IsExpansionTrial = true;
                        }
                    }
                    // The first line of Version.txt is taken as the version string; an empty file
                    // leaves no entry, and the empty string is filled in below.
                    string[] versionLines = File.ReadAllLines(versionFile);
                    if (versionLines.Length > 0)
                        ExpansionVersions[expansion] = versionLines[0];
                }
                else
                {
                    ExpansionStatuses[expansion] = ExpansionsStatus.Missing;
                }

                // Guarantees every expansion number from 1 up has a version entry, so later
                // lookups by number always find a key.
                if (!ExpansionVersions.ContainsKey(expansion))
                    ExpansionVersions[expansion] = "";

                // MaxInstalledExpansion ends as the highest-numbered expansion that is TrialOnly
                // or Available. For example, expansion 1 Available and expansion 2 Missing gives
                // 1, and a disabled expansion never counts.
                ExpansionsStatus status = ExpansionStatuses[expansion];
                if (status == ExpansionsStatus.TrialOnly || status == ExpansionsStatus.Available)
                    MaxInstalledExpansion = expansion;
            }

            // Removes the previous run's localization error file from the local application data
            // folder.
            ClearErrorFileIfExists("LocalizationMissingErrors.txt");

            string vendorFile = AppDomain.CurrentDomain.BaseDirectory + "vendor.dat";
            if (File.Exists(vendorFile))
            {
                try
                {
                    // Only the first line is used. Any failure, such as an empty file indexing
                    // past the end, is swallowed and leaves VendorCode as it was.
                    VendorCode = File.ReadAllLines(vendorFile)[0];
                }
                catch
                {
                }
            }

            // Two vendor codes switch the thread's UI culture to German or Russian; this happens
            // before Language.Initialize and InitializeComponent run.
            switch (VendorCode)
            {
                case "TGC":
                    Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("de");
                    break;
                case "NOVIY":
                    Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("ru");
                    break;
            }

            Language.Initialize("en");
            FloatingInGameDisplay.Initialize();
            InitializeComponent();
            MaximizeBox = false;

            if (!IsUILess)
            {
                // With these Windows Forms styles the form paints everything itself inside
                // WM_PAINT and skips background erasing, leaving drawing to the renderer.
                this.SetStyle(ControlStyles.Opaque, true);
                this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
                this.SetStyle(ControlStyles.UserPaint, true);
                this.MinimumSize = new Size(1024, 600);
                if (this.GameSettings.ShowWindowToolbar)
                    FormBorderStyle = FormBorderStyle.Fixed3D;
                else
                    FormBorderStyle = FormBorderStyle.None;

                // The window covers the primary screen, or the second monitor for a second copy.
                // With only one monitor, a second copy returns here and never sets up Direct3D,
                // input, the logo, the icon, the title or the default construction template.
                Rectangle screenBounds = Screen.PrimaryScreen.Bounds;
                if (IsSecondGameOnMachine)
                {
                    if (Screen.AllScreens.Length > 1)
                        screenBounds = Screen.AllScreens[1].Bounds;
                    else
                        return;
                }
                this.Size = screenBounds.Size;
                ShowInTaskbar = true;
                this.Top = screenBounds.Top;
                this.Left = screenBounds.Left;
                // Saved dimensions replace the screen size, but the window keeps the screen's
                // top-left corner.
                if (this.GameSettings.SizeWindow)
                {
                    this.Width = this.GameSettings.WindowWidth;
                    this.Height = this.GameSettings.WindowHeight;
                }
                // Processes pending window messages so the new size and position take effect
                // before Direct3D binds to the form.
                Application.DoEvents();

                try
                {
                    // If Direct3D fails, the error is shown and the constructor returns, skipping
                    // fonts, input and everything after it.
                    Direct3DWrapper.Initialize(this);
                }
                catch (Exception e)
                {
                    MessageBox.Show(Language.Current.GetValue("CouldNotInitDirectX") + Environment.NewLine + e.ToString());
                    return;
                }
                Direct3DRenderer.InitFonts(false);
                DirectInputWrapper.Initialize();
            }

            // Activate runs in both UI and UI-less modes.
            Activate();

            if (!IsUILess)
            {
                try
                {
                    // The logo comes from the highest installed expansion when there is one,
                    // otherwise from the base Images folder; load failures are ignored and leave
                    // GameLogo unset.
                    if (MaxInstalledExpansion > 0)
                        GameLogo = LoadNonGameImage(AppDomain.CurrentDomain.BaseDirectory + "Expansions\\" + MaxInstalledExpansion + "\\Images\\Logo.png");
                    else
                        GameLogo = LoadNonGameImage(AppDomain.CurrentDomain.BaseDirectory + "Images\\Logo.png");
                }
                catch
                {
                }
                try
                {
                    // A missing or unreadable icon is ignored and the form keeps its default icon.
                    Icon = new Icon(AppDomain.CurrentDomain.BaseDirectory + "Images\\Game.ico");
                }
                catch
                {
                }
                this.Text = Language.Current.GetValue("AIWar");
            }

            // The default template places exactly one unit at offset (0,0) with type None.
            DefaultSinglePlacementConstructionTemplate = new ConstructionTemplate();
            DefaultSinglePlacementConstructionTemplate.UnitPlacements.Add(new RefPair<ZenmevelPoint, ForegroundObjectType>(ZenmevelPoint.Create(0, 0), ForegroundObjectType.None));
        }

        private void updateController_ShutdownRequested(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // An external shutdown request is treated as an application exit, with no windows
            // shown.
            ShutdownGame(true, false);
        }

        public void ClearErrorFileIfExists(string ErrorFilename)
        {
            // The file name is appended directly, so the folder returned must end with a path
            // separator.
            string path = Configuration.GetLocalApplicationDataFolder() + ErrorFilename;
            if (File.Exists(path))
                File.Delete(path);
        }

        public GameImage GetGameImage(string Type)
        {
            // Returns null, never throws, for an unloaded image map, a null or empty key, or an
            // unknown key.
            if (gameImages == null || Type == "" || Type == null)
                return null;
            if (gameImages.ContainsKey(Type))
                return gameImages[Type];
            return null;
        }

        public Dictionary<string, GameImage>.ValueCollection GetGameImageValues()
        {
            // Returns a live view of the map's values rather than a copy. Unlike GetGameImage it
            // has no null guard, so the image map must already be loaded.
            return gameImages.Values;
        }

        public void ShowPopup(string Caption, string Text)
        {
            // Blocks until dismissed; MessageBox.Show takes the text first and the caption second,
            // the reverse of this method's parameters.
            MessageBox.Show(Text, Caption);
        }

        public void ShowModelessPopup(string Caption, string Text)
        {
            // Non-blocking counterpart of ShowPopup; it returns at once.
            ModelessMessage.Instance.StartDisplay(Text, Caption);
        }

        public void ShowConfirmPopup(string Caption, string Text, ModelessConfirmResult ResultEvent)
        {
            // The answer arrives later through ResultEvent rather than as a return value.
            ModelessConfirm.Instance.StartDisplay(Text, Caption, ResultEvent);
        }

        public void ShowConfirmPopupLarge(string Caption, string Text, ModelessConfirmResult ResultEvent)
        {
            ModelessConfirmLarge.Instance.StartDisplay(Text, Caption, ResultEvent);
        }

        /// <summary>
        /// Ignored while the galaxy view is shown, on the start screen, or when input is not in
        /// Normal mode.
        /// </summary>
        public void SetYesNoText(string Text, EventHandler Callback, bool NOnlyExits)
        {
            if (ShowGalaxyView)
                return;
            if (RunStatus == RunStatus.GameStart || InputMode != AIWar.InputMode.Normal)
                return;

            YesNoNOnlyExits = NOnlyExits;
            // Appends one of two localized hint lines, chosen by NOnlyExits, then measures the
            // whole text with the MediumInfo font for layout; this needs the renderer to exist.
            YesNoText = Text + Environment.NewLine + (YesNoNOnlyExits ? Language.Current.GetValue("YesNoA") : Language.Current.GetValue("YesNoB"));
            YesNoTextSize = renderer.MeasureText(YesNoText, FontType.MediumInfo);
            YesNoCallback = Callback;
        }

        private void GameForm_Activated(object sender, EventArgs e)
        {
            // When SnapCursor is on, the mouse is confined to the window's bounds each time the
            // window becomes active.
            if (this.GameSettings != null && this.GameSettings.SnapCursor)
                Cursor.Clip = this.Bounds;
            this.BringToFront();
        }

        private void GameForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only a user-initiated close asks for confirmation, and not during an exit already
            // under way or in UI-less mode; choosing Cancel keeps the window open.
            if (e.CloseReason == CloseReason.UserClosing && !IsApplicationExiting && !IsUILess &&
                MessageBox.Show(Language.Current.GetValue("ToolbarExit1"), Language.Current.GetValue("ToolbarExitT"), MessageBoxButtons.OKCancel) == DialogResult.Cancel)
            {
                e.Cancel = true;
                return;
            }
            // Order matters here: record and shut the game down, restore the accessibility keys
            // turned off at startup, then exit the application.
            ShutdownGame(true, false);
            if (!IsUILess)
                Configuration.ToggleAccessibilityShortcutKeys(true);
            Application.Exit();
        }

        public static Cursor CreateAnimatedCursor(string filename)
        {
            // LoadCursorFromFile returns a zero handle on failure, which becomes an
            // ApplicationException naming the file.
            IntPtr handle = LoadCursorFromFile(filename);
            if (handle != IntPtr.Zero)
                return new Cursor(handle);
            throw new ApplicationException(Language.Current.GetValue("err_Cursor") + filename);
        }

        public void LogGameResult()
        {
            // Records a result only for a game actually in progress: a current planet, at least
            // one consecutive turn, and an active profile.
            if (CurrentPlanet != null && ConsecutiveTurnCount > 0 && this.GameSettings.CurrentProfile != null)
            {
                // The adjusted score and the raw total are posted to two separate leaderboards,
                // then the result is added to the profile and the settings are saved.
                PlayerGameResult result = new PlayerGameResult(MapRandomSeed, Options, players, LocalPlayerNumber, GameSecondDisplay, IsGameOver);
                Steamworks.LogScoreToLeaderboard("AI War Ranked", result.AdjustedScore);
                Steamworks.LogScoreToLeaderboard("AI War Raw Scores", result.TotalPlayerScore);
                this.GameSettings.CurrentProfile.LogGameResult(result);
                this.GameSettings.SaveToDisk();
            }
        }

        public void ShutdownGame(bool IsForApplicationExit, bool ShowWindows)
        {
            // The result is logged first, while the game state it reads still exists.
            LogGameResult();
            if (!IsForApplicationExit)
            {
                // Returning to the start screen resets the seed and tutorial, switches the run
                // status, and clears all game objects; a full application exit only shuts
                // Steamworks down.
                MapRandomSeed = -1;
                CurrentTutorial = null;
                SetRunStatus(RunStatus.GameStart, ShowWindows);
                Instance.ClearEntireGame(true, true);
                Application.DoEvents();
            }
            else
            {
                Steamworks.Shutdown();
            }
            // Both paths give up hosting and stop the AI loop.
            Instance.IsGameHost = false;
            AILoop.Instance.IsAIRunning = false;
            Application.DoEvents();
        }

        public void CalculatePlanetsSupply()
        {
            // Declared outside the loop but reassigned for every planet, so no planet inherits the
            // previous planet's value.
            bool theseUnitsCanHaveSupply = false;
            foreach (Planet p in planets)
            {
                // With fog of war off, every planet counts as scouted in the current game second.
                if (Options.FowType == FogOfWarType.None)
                    p.LastScoutedGameSecond = Instance.GameSecond;
                if(IsExportingUnitRelativeChart)
                {
                    // During unit-strength export every planet counts as near an AI warp gate, and
                    // every unit gets supply below.
                    theseUnitsCanHaveSupply = true; //we cheat
                }
                else
                {
                    theseUnitsCanHaveSupply = false;
                    foreach (ForegroundObject warpFg in p.FgWarpGatesWave)
                    {
                        // A warp gate counts only if it has a player and that player is AI; gates
                        // with no player are skipped.
                        if (warpFg.Player != null && warpFg.Player.Type == PlayerType.AI)
                        {
                            theseUnitsCanHaveSupply = true;
                            break;
                        }
                    }
                    if (!theseUnitsCanHaveSupply)
                    {
                        foreach (Planet linkedPlanet in p.LinkedPlanets)
                        {
                            // The inner break only leaves the gate loop. This check leaves the
                            // linked-planet loop too: if link A has an AI gate, the flag is set
                            // and the next link is never scanned.
                            if (theseUnitsCanHaveSupply) //by the time we get in here, maybe one of the links set it to true
                                break;
                            foreach (ForegroundObject warpFg in linkedPlanet.FgWarpGatesWave)
                            {
                                if (warpFg.Player != null && warpFg.Player.Type == PlayerType.AI)
                                {
                                    theseUnitsCanHaveSupply = true;
                                    break;
                                }
                            }
                        }
                    }
                }
                foreach (PlanetUnitRollup unitType in p.Units)
                {
                    // Null entries in the unit rollup are skipped.
                    if (unitType == null) //place holder
                        continue;
                    // Set for every rollup first; export mode then overrides it to true.
                    unitType.PlanetHasProximityToAIWarpGate = theseUnitsCanHaveSupply;
                    if (IsExportingUnitRelativeChart)
                    {
                        unitType.PlanetHasSupply = true;
                        unitType.PlanetHasProximityToAIWarpGate = true;
                    }
                    else if (p.IsDestroyed || unitType.EnemySupplyInterferers.Count > 0)
                    {
                        // A destroyed planet, or any enemy supply interferer on it, cuts supply
                        // whatever the ownership.
                        unitType.PlanetHasSupply = false;
                    }
                    else
                    {
                        // A unit has supply when its team controls this planet. Failing that, any
                        // directly linked, non-destroyed planet controlled by its team is enough.
                        // For example, player 1's units on an AI-held planet next to a
                        // teammate-held planet have supply.
                        unitType.PlanetHasSupply = Player.AreSameTeam(unitType.BasicPlayerNumber, p.ControllingPlayer);
                        if (!unitType.PlanetHasSupply)
                        {
                            foreach (Planet linkedPlanet in p.LinkedPlanets)
                            {
                                if (!linkedPlanet.IsDestroyed && Player.AreSameTeam(unitType.BasicPlayerNumber, linkedPlanet.ControllingPlayer))
                                {
                                    unitType.PlanetHasSupply = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the frame that currentEnergyImage selects; the array is null until images are
        /// loaded.
        /// </summary>
        public static GameImage energyImage { get { return energyImages[currentEnergyImage]; } }
        static GameImage[] energyImages = null;
        static int currentEnergyImage = 0;
        public static GameImage zenmevelLogo = null;
        public static GameImage vendorLogo = null;
        /// <summary>
        /// Cycles between two colors.
        /// </summary>
        public static readonly ColorCycle attritionColors = new ColorCycle(new int[] { Color.Firebrick.ToArgb(), Color.DarkOrange.ToArgb() });
        public static readonly Counter energyImageCounter = new Counter(6);
        public static GameImage gatherPointImage { get { return gatherPointImages[currentGatherPointImage]; } }
        static GameImage[] gatherPointImages = null;
        static int currentGatherPointImage = 0;
        static bool gatherPointCountingUp = true;
        public static readonly Counter gatherPointCounter = new Counter(4);

        /// <summary>
        /// Commands are forwarded one by one in array order, so they are requested in the order
        /// given.
        /// </summary>
        public void RequestAICommands(GameCommand[] Commands)
        {
            foreach (GameCommand command in Commands)
                RequestGameCommand(command);
        }
        public AIPlayer InitAIPlayer(int PlayerNumber)
        {
            // PlayerNumber indexes players directly, so it must be a valid index.
            return new AIPlayer(players[PlayerNumber]);
        }

        public void SetDebugText(string Text)
        {
            DebugText = Text;
        }

        public void DoFullAISync()
        {
            try
            {
                // The sync runs in a fixed order: drop pending and queued AI commands, send every
                // planet, then the PlanetSyncComplete marker, then every unit's mission and state,
                // then each player's buy types and plots, then FullSyncComplete, and finally send
                // the queue. The markers separate these phases for the receiving side.
                LastFullAISyncGameSecond = GameSecond;
                AILoop.Instance.AcquireAICommands(true, 10000).Clear();
                AILoop.Instance.ReleaseAICommands(true);
                AILoop.Instance.QueuedCommands.Clear();

                foreach (Planet p in planets)
                    AIPlanet.SendStateToAI(p);
                AILoop.Instance.QueueAICommand(AICommand.Create("PlanetSyncComplete"));

                foreach (ForegroundObject fg in globalFgObjectsInternal.Values)
                {
                    AIUnit.SendMissionDataToAI(fg);
                    AIUnit.SendStateToAI(fg);
                    // Clearing the refresh flag after the full send marks each unit as up to date.
                    fg.IsAIRefreshNeeded = false;
                }

                foreach (Player player in Instance.players)
                {
                    player.SendBuyTypesToAI();
                    player.SendPlotsToAI();
                }
                AILoop.Instance.QueueAICommand(AICommand.Create("FullSyncComplete"));

                AILoop.Instance.SendAllQueuedAICommands(false);
            }
            catch (Exception e)
            {
                // Rethrows as a plain Exception whose message holds the original's full text and
                // stack trace, so callers no longer see the original exception type.
                throw new Exception(e.ToString());
            }
        }
        public void SendAIVoiceCommand(AIVoiceCommand Command)
        {
            GameCommand command = GameCommand.Create(GameCommandType.PlayAIVoiceCommandServer, false);
            // The voice command's enum value is sent as an int inside a server command.
            command.Fill((int)Command);
            RequestGameCommand(command);
        }

        public ForegroundObject TryGetFgObject(int FgObjectNumber)
        {
            // Negative numbers return null before the dictionary is looked up; unknown numbers
            // also return null.
            if (FgObjectNumber < 0)
                return null;
            ForegroundObject ret;
            if (globalFgObjectsInternal.TryGetValue(FgObjectNumber, out ret))
                return ret;
            return null;
        }

        public Planet CurrentPlanet { get { return currentPlanet; } }
        public void SetCurrentPlanet(Planet P, bool RestoreOldSettings)
        {
            // SelectedChanged is set even when the planet doesn't change, but the early return
            // then skips the rest.
            SelectedChanged = true;
            if (currentPlanet == P)
                return;

            if(currentPlanet != null)
            {
                // The planet being left stores its viewport center, truncated to ints, and its
                // zoom, so they can be restored on a later return to it.
                currentPlanet.HasLastLocalPlayerPositions = true;
                currentPlanet.LastLocalPlayerViewportCenter = ZenmevelPoint.Create((int)Direct3DWrapper.ViewportCenterX, (int)Direct3DWrapper.ViewportCenterY);
                currentPlanet.LastLocalPlayerZoom = Direct3DWrapper.Zoom;
            }
            currentPlanet = P;

            // Saved settings are restored only if the new planet has them and RestoreOldSettings
            // is true.
            if (currentPlanet != null && currentPlanet.HasLastLocalPlayerPositions)
            {
                if (RestoreOldSettings)
                {
                    Direct3DWrapper.SetZoom(currentPlanet.LastLocalPlayerZoom, true, false, Mat.Zero);
                    Direct3DWrapper.SetViewportCenter(currentPlanet.LastLocalPlayerViewportCenter.X, currentPlanet.LastLocalPlayerViewportCenter.Y);
                }
            }

            HoverPlanetPath.Clear();
            // Reset to -1 so the next check sees a different game second and rebuilds the
            // ship-type data for the new planet.
            LastCurrentPlanetShipTypesGameSecond = -1;
            if (planetarySummary != null)
                planetarySummary.Reset(true);
            // Forces a garbage collection on every real planet change.
            GC.Collect();
        }

        public Planet HoverPlanet
        {
            get
            {
                return hoverPlanet;
            }
            set
            {
                // Setting the same planet again does nothing; only a real change recomputes the
                // path.
                if (hoverPlanet == value)
                    return;
                hoverPlanet = value;
                RecalculateHoverPlanetPath();
            }
        }

        /// <summary>
        /// Builds the route shown on hover, with the origin planet added first so the list runs
        /// from origin to target. It is left empty when either end is null or both are the same
        /// planet.
        /// </summary>
        private void RecalculateHoverPlanetPath()
        {
            HoverPlanetPath.Clear();
            Planet currentPlanet = CurrentPlanet;

            //This is a special edge case that causes the path from your last location to wherever you are in the lobby to be calculated wonkily
            if (RunStatus == RunStatus.GameStart)
            {
                // On the start screen the origin is the first planet, in list order, that the
                // local player controls.
                currentPlanetLobby = null;
                foreach (Planet planet in planets)
                {
                    if (planet.ControllingPlayer == LocalPlayerNumber)
                    {
                        currentPlanetLobby = planet;
                        break;
                    }
                }
                currentPlanet = currentPlanetLobby;
            }

            if (hoverPlanet == null || currentPlanet == null || hoverPlanet == currentPlanet)
                return;

            // This assigns a new list instance, so code holding the old HoverPlanetPath reference
            // still sees the cleared old list.
            HoverPlanetPath = FindShortestPathBetweenPlanetsNonSim(currentPlanet, hoverPlanet, true, true);
            HoverPlanetPath.Insert(0,currentPlanet);
        }

        bool RawHasTagTeamerAI = false;
        bool HasCheckedForTagTeamerAI = false;
        /// <summary>
        /// Computed once, on first read, then cached; a TagTeamer AI added to players afterwards is
        /// not picked up.
        /// </summary>
        public bool HasTagTeamerAI { get {
            if(!HasCheckedForTagTeamerAI)
            {
                foreach (Player player in Instance.players)
                {
                    if (player.AIType == AIType.TagTeamer)
                    {
                        RawHasTagTeamerAI = true;
                        break;
                    }
                }
                HasCheckedForTagTeamerAI = true;
            }
            return RawHasTagTeamerAI;
        } }

        public MiniMapDisplayMode MiniMapDisplayEffective { get {
            // Holding F5, F6 or F7 overrides the minimap mode while held. F5 is checked first, so
            // it wins if several of these keys are held.
            if (DirectInputWrapper.keysDownPrior.ContainsKey(Keys.F5)) return MiniMapDisplayMode.MilitaryShips;
            if (DirectInputWrapper.keysDownPrior.ContainsKey(Keys.F6)) return MiniMapDisplayMode.ResourcesAndWormholes;
            if (DirectInputWrapper.keysDownPrior.ContainsKey(Keys.F7)) return MiniMapDisplayMode.EnemyShips;

            return MiniMapDisplay;
        } }

        #region Classes
        #region LineSubclasses
        #endregion

        #endregion
        /// <summary>
        /// For trial mode. Narrows the view of the map a bit so we don't need as high a quality level for the planets
        /// </summary>
        public bool IsTrialModeEffective { get {
            // True if the game itself is in trial mode or any player is a trial player.
            if (IsTrialMode)
                return true;
            foreach (Player p in players)
            {
                if (p.IsTrialPlayer)
                    return true;
            }
            return false;
        } }

        static bool DESYNC_LOG = false;
        static bool COMMAND_LOG = false;

        static readonly int MAX_RELATIVE_TIME = 500;
        
       


        /// <summary>
        /// Static pools of planet lists with a next-index counter, so repeated path queries can
        /// reuse lists; being static, they are shared by every Game instance.
        /// </summary>
        static List<List<Planet>> WorkingSet_GetPathToNearestFriendlyPlanetSimOnly = new List<List<Planet>>();
        static int nextRawIndex_GetPathToNearestFriendlyPlanetSimOnly = 0;

        static List<List<Planet>> WorkingSet_GetPathToNearestUnexploredPlanetSimOnly = new List<List<Planet>>();
        static int nextRawIndex_GetPathToNearestUnexploredPlanetSimOnly = 0;

        static List<List<Planet>> WorkingSet_GetPathToNearestPlanetInList = new List<List<Planet>>();
        static int nextRawIndex_GetPathToNearestPlanetInListSim = 0;

        /// <summary>
        /// Stores the result of GetTemporaryListOfPlanetsInLeastScoutedTimeBracket
        /// Should never go more than a frame without being used up
        /// </summary>
        static List<Planet> Result_GetTemporaryListOfPlanetsInLeastScoutedTimeBracket = new List<Planet>();

        /// <summary>
        /// Stores the list of planets to calculate the result out of without sorting
        /// Should never go more than a frame without being used up
        /// </summary>
        static List<Planet> WorkingSet_GetTemporaryListOfPlanetsInLeastScoutedTimeBracket = new List<Planet>();

        /// <summary>
        /// Stores the list of planets to check for whether they are friendly and connected to this planet
        /// Should never go more than a frame without being used up
        /// </summary>
        static List<Planet> WorkingSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets = new List<Planet>();

        /// <summary>
        /// Holds planets already ruled out during the connected-friendly search, alongside the
        /// working and filtered sets.
        /// </summary>
        static List<Planet> WorkingDiscardedSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets = new List<Planet>();

        /// <summary>
        /// Stores the list of planets to return from GetFriendlyPlanetsConnectedToThisByFriendlyPlanets
        /// Should never go more than a frame without being used up
        /// </summary>
        static List<Planet> WorkingFilteredSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets = new List<Planet>();
    }
}
