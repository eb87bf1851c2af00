using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Diagnostics;
using System.IO;

namespace AIWar.Windows
{
    /// <summary>
    /// Singleton holding lobby state shared by both lobby windows; handlers reach the controls
    /// through LobbyOptions.Instance and LobbySidebar.Instance instead of fields of their own, so
    /// any method here can run from either window's events.
    /// </summary>
    public class Lobby
    {
        /// <summary>
        /// Item type stored in each slot's cboPlayer list. ToString returns Text, so the combo
        /// shows Text and handlers compare against it, while TypeData carries the AI type read by
        /// GetAIType, SetAIType, StartGame and cboPlayer_SelectedIndexChanged. Open and Closed
        /// entries are built with the string constructor and leave TypeData null, so code reading
        /// TypeData.AIType must only meet entries of an AI slot.
        /// </summary>
        public class PlayerSlot
        {
            public string Text;
            public AITypeData TypeData;

            public PlayerSlot(string Text)
            {
                this.Text = Text;
            }

            /// <summary>
            /// Builds an AI entry whose Text is "AI - " plus the type's name, led by AI_PREFIX when
            /// HasPrefix is true. FillPlayerSlot passes !IsRandom, so a named type X shows as three
            /// spaces then "AI - X", while a random choice starts directly with "AI";
            /// cboPlayer_SelectedIndexChanged accepts both forms.
            /// </summary>
            public PlayerSlot(bool HasPrefix, AITypeData TypeData)
            {
                this.Text = (HasPrefix ? AI_PREFIX : "") + "AI - " + TypeData.Name;
                this.TypeData = TypeData;
            }

            public override string ToString()
            {
                return Text;
            }
        }

        /// <summary>
        /// Three spaces that indent non-random AI entries; cboPlayer_SelectedIndexChanged tests for
        /// this exact prefix, so the two places must agree.
        /// </summary>
        public const string AI_PREFIX = "   ";

        /// <summary>
        /// Shared instance; Initialize, StartDisplay and several handlers call back through
        /// Lobby.Instance rather than this.
        /// </summary>
        public static Lobby Instance = new Lobby();
        /// <summary>
        /// Static and loaded only while null, so Initialize reads the image from disk once and
        /// later calls reuse it.
        /// </summary>
        public static Image ImageButtonNewSeed = null;

        /// <summary>
        /// Combo whose list was opened most recently, set by cbo_DropDown_Internal.
        /// </summary>
        public ComboBox lastComboBox = null;
        /// <summary>
        /// Count of open dropdown lists, raised on DropDown and lowered on DropDownClosed;
        /// cbo_DrawItem_Internal schedules per-item tips only while it is above zero, so items
        /// painted while every list is closed don't pop tips.
        /// </summary>
        public int numberDropdownsOpen = 0;

        /// <summary>
        /// Slot controls indexed by player number; Initialize fills them from the sidebar and pairs
        /// each with Game.Instance.players at the same index. Throughout this class the last two
        /// indices are the AI slots and lower ones are human, open or closed.
        /// </summary>
        public LobbyPlayer[] LobbyPlayers = new LobbyPlayer[Player.MaximumPlayerCount];
        public List<ComboBox> AllOptionsCombos = new List<ComboBox>();
        public List<ComboBox> AllSidebarCombos = new List<ComboBox>();
        /// <summary>
        /// True while SetPregame loads saved values. GenerateMap, ClearPlayerReadiness,
        /// chkGameOption_CheckedChanged, chkReady_Clicked and the Set... helpers check it, so the
        /// many programmatic selection changes made then neither build a map nor clear readiness.
        /// </summary>
        public bool IsSettingPregame = false;
        /// <summary>
        /// Raised in StartGame just before the loading window appears and lowered once AI units and
        /// command posts exist, right before the full sync.
        /// </summary>
        public bool IsStartingNewGame = false;
        /// <summary>
        /// Seed and planet count of the latest GenerateMap call, -1 before any map. StartGame
        /// refreshes LastNumberOfPlanets from the combo and uses it to scale how many AI planets
        /// get extra tech.
        /// </summary>
        public int LastMapSeed = -1;
        public int LastNumberOfPlanets = -1;
        /// <summary>
        /// Scratch set for ResetMinorAITypes to carry checked faction names across a rebuild; it is
        /// cleared before and after each use, so it holds nothing between calls.
        /// </summary>
        public Dictionary<string, bool> WorkingStrings = new Dictionary<string, bool>();

        /// <summary>
        /// Reads the selected MapStyleEntry; with no selection, or an item of another type, it
        /// returns MapStyle.Simple, so callers get a style in either case.
        /// </summary>
        public MapStyle CurrentMapStyle
        {
            get
            {
                object o = LobbyOptions.Instance.cboMapStyle.SelectedItem;
                if (o != null && o is MapStyleEntry)
                {
                    return ((MapStyleEntry)o).Style;
                }
                else
                {
                    return MapStyle.Simple;
                }
            }
        }

        /// <summary>
        /// Getter is true only when both lobby windows are visible; the setter shows or hides both
        /// together. Several Set... methods and UpdatePlayerDisplayFromData test it to skip map
        /// regeneration and readiness clearing while the lobby is off screen.
        /// </summary>
        public bool Visible
        {
            get
            {
                return LobbyOptions.Instance.Visible && LobbySidebar.Instance.Visible;
            }
            set
            {
                LobbyOptions.Instance.Visible = value;
                LobbySidebar.Instance.Visible = value;
            }
        }

        public void Hide()
        {
            Visible = false;
        }

        #region Initialization
        /// <summary>
        /// One-time setup of both windows: loads the seed button image, subscribes the handlers,
        /// pairs slots with players, fills the fixed lists and localizes labels. Each call
        /// subscribes the handlers again, so a second call would make every event run its handler
        /// twice; it also has to run before StartDisplay, which relies on LobbyPlayers being
        /// filled.
        /// </summary>
        public void Initialize()
        {
            LobbySidebar.Instance.pictureBox1.Image = Game.GameLogo;

            if (ImageButtonNewSeed == null)
            {
                // The image is looked for beside the executable first; when it isn't there a fixed
                // absolute directory is tried instead, and that path is cached in the static
                // field.
                string ImagesPath = AppDomain.CurrentDomain.BaseDirectory + @"Images\Menu\";
                if (!File.Exists(ImagesPath + "ButtonNewSeed.png")) ImagesPath = @"C:\vcprojs\AIWar\bin\Debug\Images\Menu\";
                ImageButtonNewSeed = Game.LoadNonGameImage(ImagesPath + "ButtonNewSeed.png");
            }

            LobbyOptions.Instance.btnNewSeed.Image = ImageButtonNewSeed;

            // Every control, whichever window holds it, reports to a handler on this one instance.
            // The eleven game-option checkboxes share chkGameOption_CheckedChanged, which reads
            // all eleven boxes whenever any one changes.
            LobbySidebar.Instance.txtChatEntry.KeyDown += new KeyEventHandler(this.txtChatEntry_KeyDown);
            LobbySidebar.Instance.btnChatSend.Click += new EventHandler(this.btnChatSend_Click);
            LobbyOptions.Instance.btnStartGame.Click += new EventHandler(this.btnStartGame_Click);
            LobbyOptions.Instance.btnExit.Click += new EventHandler(this.btnExit_Click);
            LobbyOptions.Instance.cboPlanetCount.SelectedIndexChanged += new EventHandler(this.cboPlanetCount_SelectedIndexChanged);
            LobbyOptions.Instance.txtMapSeed.TextChanged += new EventHandler(this.txtMapSeed_TextChanged);
            LobbyOptions.Instance.btnNewSeed.Click += new EventHandler(this.btnNewSeed_Click);
            LobbyOptions.Instance.btnGenerate.Click += new EventHandler(this.btnGenerate_Click);
            LobbyOptions.Instance.chkEnableCheats.CheckedChanged += new EventHandler(this.chkGameOption_CheckedChanged);
            LobbyOptions.Instance.chkShowsNonScoutedWormholeLinks.CheckedChanged += new EventHandler(this.chkGameOption_CheckedChanged);
            LobbyOptions.Instance.cboCombatStyle.SelectedIndexChanged += new EventHandler(this.cboCombatStyle_SelectedIndexChanged);
            LobbyOptions.Instance.cboAvailableShips.SelectedIndexChanged += new EventHandler(this.cboAvailableShips_SelectedIndexChanged);
            LobbyOptions.Instance.chkTractorBeams.CheckedChanged += new EventHandler(this.chkGameOption_CheckedChanged);
            LobbyOptions.Instance.chkHeavyDefense.CheckedChanged += new EventHandler(this.chkGameOption_CheckedChanged);
            LobbyOptions.Instance.chkAstroTrains.CheckedChanged += new EventHandler(this.chkGameOption_CheckedChanged);
            LobbyOptions.Instance.chkMines.CheckedChanged += new EventHandler(this.chkGameOption_CheckedChanged);
            LobbyOptions.Instance.chkStarships.CheckedChanged += new EventHandler(this.chkGameOption_CheckedChanged);
            LobbyOptions.Instance.chkParasites.CheckedChanged += new EventHandler(this.chkGameOption_CheckedChanged);
            LobbyOptions.Instance.chkTeleporting.CheckedChanged += new EventHandler(this.chkGameOption_CheckedChanged);
            LobbyOptions.Instance.chkTurrets.CheckedChanged += new EventHandler(this.chkGameOption_CheckedChanged);
            LobbyOptions.Instance.chkCloaking.CheckedChanged += new EventHandler(this.chkGameOption_CheckedChanged);
            LobbyOptions.Instance.btnMinimize.Click += new EventHandler(this.btnMinimize_Click);
            LobbyOptions.Instance.cboMapStyle.SelectedIndexChanged += new EventHandler(cboMapStyle_SelectedIndexChanged);
            LobbyOptions.Instance.cboExpansions.ItemCheck += new EventHandler(this.cboExpansions_ItemCheck);
            LobbyOptions.Instance.cboVisibility.SelectedIndexChanged += new EventHandler(this.cboVisibility_SelectedIndexChanged);
            LobbyOptions.Instance.cboAIProgressMinutes.SelectedIndexChanged += new EventHandler(this.cboAIProgressMinutes_SelectedIndexChanged);
            LobbyOptions.Instance.cboAIProgressAmount.SelectedIndexChanged += new EventHandler(this.cboAIProgressAmount_SelectedIndexChanged);
            LobbyOptions.Instance.cboMinorFactions.ItemCheck += new EventHandler(this.cboMinorFactions_ItemCheck);
            LobbyOptions.Instance.cboAIModifier.ItemCheck += new EventHandler(this.cboAIModifier_ItemCheck);
            LobbyOptions.Instance.cboFirstAIPlayerPlot.ItemCheck += new EventHandler(this.cboFirstAIPlayerPlot_ItemCheck);
            LobbyOptions.Instance.cboSecondAIPlayerPlot.ItemCheck += new EventHandler(this.cboSecondAIPlayerPlot_ItemCheck);

            LobbyPlayers[0] = LobbySidebar.Instance.lobbyPlayer1;
            LobbyPlayers[1] = LobbySidebar.Instance.lobbyPlayer2;
            LobbyPlayers[2] = LobbySidebar.Instance.lobbyPlayer3;
            LobbyPlayers[3] = LobbySidebar.Instance.lobbyPlayer4;
            LobbyPlayers[4] = LobbySidebar.Instance.lobbyPlayer5;
            LobbyPlayers[5] = LobbySidebar.Instance.lobbyPlayer6;
            LobbyPlayers[6] = LobbySidebar.Instance.lobbyPlayer7;
            LobbyPlayers[7] = LobbySidebar.Instance.lobbyPlayer8;
            LobbyPlayers[8] = LobbySidebar.Instance.lobbyPlayer9;
            LobbyPlayers[9] = LobbySidebar.Instance.lobbyPlayer10;
            // Creates the player array on first use and a Player for any empty index, so each slot
            // ends up with a non-null Player whose LobbyPlayer points back at the slot.
            if (Game.Instance.players == null) Game.Instance.players = new Player[Player.MaximumPlayerCount];
            Player p = null;
            LobbyPlayer LP = null;
            for (int I = 0; I < Player.MaximumPlayerCount; I++)
            {
                p = Game.Instance.players[I];
                if (p == null)
                {
                    Game.Instance.players[I] = new Player(I);
                    p = Game.Instance.players[I];
                }
                LP = LobbyPlayers[I];
                p.LobbyPlayer = LP;
                // The slot's Tag holds its player number; every per-slot handler recovers the
                // player through Convert.ToInt32 of the parent LobbyPlayer's Tag.
                LP.Tag = I;

                // Gray is the neutral handicap color; SetHandicap later shades lower entries pink
                // and higher ones yellow.
                LP.cboHandicap.ForeColor = Color.Gray;

                LP.cboPlayer.SelectedIndexChanged += new EventHandler(this.cboPlayer_SelectedIndexChanged);
                LP.cboColor.SelectedIndexChanged += new EventHandler(this.cboColor_SelectedIndexChanged);
                LP.cboHandicap.SelectedIndexChanged += new EventHandler(this.cboHandicap_SelectedIndexChanged);
                LP.cboDifficulty.SelectedIndexChanged += new EventHandler(this.cboDifficulty_SelectedIndexChanged);
                LP.chkReady.Click += new EventHandler(this.chkReady_Clicked);
                // SetReadyChecked stores the state in the label's Tag as well as choosing its
                // image, so IsReadyChecked reads false for every slot after this.
                SetReadyChecked(LP.chkReady, false);

                LP.cboHandicap.Tag = new TipData(Tip.LobbyHandicap, TipSide.Left);
                LP.cboDifficulty.Tag = new TipData(Tip.LobbyAIDifficulty, TipSide.Left);
                // Only the last two slots, the AI slots, get a tip on the player dropdown; that
                // TipData tag also makes those two combos owner-drawn in the loop further down.
                if (I >= Player.MaximumPlayerCount - 2)
                    LP.cboPlayer.Tag = new TipData(Tip.LobbyAIType, TipSide.Left);
            }

            LobbyOptions.Instance.cboMapStyle.Items.Add(new MapStyleEntry(MapStyle.Simple));
            LobbyOptions.Instance.cboMapStyle.Items.Add(new MapStyleEntry(MapStyle.Simple_Hubs));
            LobbyOptions.Instance.cboMapStyle.Items.Add(new MapStyleEntry(MapStyle.Realistic));
            LobbyOptions.Instance.cboMapStyle.Items.Add(new MapStyleEntry(MapStyle.Realistic_Hubs));
            LobbyOptions.Instance.cboMapStyle.Items.Add(new MapStyleEntry(MapStyle.EXP1_Tree));
            LobbyOptions.Instance.cboMapStyle.Items.Add(new MapStyleEntry(MapStyle.EXP1_Spokes));
            LobbyOptions.Instance.cboMapStyle.Items.Add(new MapStyleEntry(MapStyle.EXP1_Snake));
            LobbyOptions.Instance.cboMapStyle.Items.Add(new MapStyleEntry(MapStyle.EXP1_Vines));
            LobbyOptions.Instance.cboMapStyle.Items.Add(new MapStyleEntry(MapStyle.EXP1_Grid));
            LobbyOptions.Instance.cboMapStyle.Items.Add(new MapStyleEntry(MapStyle.EXP2_ConcentricCircles));
            LobbyOptions.Instance.cboMapStyle.Items.Add(new MapStyleEntry(MapStyle.EXP2_XShaped));
            for (int I = 0; I < LobbyOptions.Instance.cboMapStyle.Items.Count; I++)
            {
                if (!((MapStyleEntry)LobbyOptions.Instance.cboMapStyle.Items[I]).IsEnabled)
                {
                    LobbyOptions.Instance.cboMapStyle.Items.RemoveAt(I);
                    I--;
                }
            }

            // A TipData in a combo's Tag chooses the tip and the side it appears on, and it is
            // also the marker that makes the combo owner-drawn in the loops below, so these
            // assignments must precede them.
            LobbyOptions.Instance.txtMapSeed.Tag = new TipData(Tip.LobbyMapSeed, TipSide.Right);
            LobbyOptions.Instance.cboPlanetCount.Tag = new TipData(Tip.LobbyNumberOfPlanets, TipSide.Right);
            LobbyOptions.Instance.cboMapStyle.Tag = new TipData(Tip.LobbyMapStyle, TipSide.Right);

            LobbyOptions.Instance.cboVisibility.Tag = new TipData(Tip.LobbyFow, TipSide.Right);
            LobbyOptions.Instance.cboAIModifier.Tag = new TipData(Tip.LobbyAIModifier, TipSide.Right);
            LobbyOptions.Instance.cboFirstAIPlayerPlot.Tag = new TipData(Tip.LobbyAIPlot, TipSide.Right);
            LobbyOptions.Instance.cboSecondAIPlayerPlot.Tag = new TipData(Tip.LobbyAIPlot, TipSide.Right);
            LobbyOptions.Instance.cboMinorFactions.Tag = new TipData(Tip.LobbyAIMinorFaction, TipSide.Right);
            LobbyOptions.Instance.cboExpansions.Tag = new TipData(Tip.LobbyExpansions, TipSide.Right);

            LobbyOptions.Instance.cboAvailableShips.Tag = new TipData(Tip.LobbyAvailableShips, TipSide.Right);
            LobbyOptions.Instance.cboCombatStyle.Tag = new TipData(Tip.LobbyCombatStyle, TipSide.Right);
            LobbyOptions.Instance.cboAIProgressAmount.Tag = new TipData(Tip.LobbyAutoAIProgressAmount, TipSide.Top);
            LobbyOptions.Instance.cboAIProgressMinutes.Tag = new TipData(Tip.LobbyAutoAIProgressMinutes, TipSide.Top);
            LobbyOptions.Instance.chkAstroTrains.Tag = new TipData(Tip.LobbyAstroTrains, TipSide.Right);
            LobbyOptions.Instance.chkCloaking.Tag = new TipData(Tip.LobbyCloaking, TipSide.Right);
            LobbyOptions.Instance.chkHeavyDefense.Tag = new TipData(Tip.LobbyHeavyDefense, TipSide.Right);
            LobbyOptions.Instance.chkMines.Tag = new TipData(Tip.LobbyMines, TipSide.Right);
            LobbyOptions.Instance.chkParasites.Tag = new TipData(Tip.LobbyParasites, TipSide.Right);
            LobbyOptions.Instance.chkStarships.Tag = new TipData(Tip.LobbyStarships, TipSide.Right);
            LobbyOptions.Instance.chkTeleporting.Tag = new TipData(Tip.LobbyTeleporting, TipSide.Right);
            LobbyOptions.Instance.chkTractorBeams.Tag = new TipData(Tip.LobbyTractorBeams, TipSide.Right);
            LobbyOptions.Instance.chkTurrets.Tag = new TipData(Tip.LobbyTurrets, TipSide.Right);
            LobbyOptions.Instance.chkEnableCheats.Tag = new TipData(Tip.LobbyEnableCheats, TipSide.Right);
            LobbyOptions.Instance.chkShowsNonScoutedWormholeLinks.Tag = new TipData(Tip.LobbyShowsNonScoutedWormholeLinks, TipSide.Right);

            // Collects every combo in each window, including ones nested in tab pages and panels,
            // so all of them count open dropdowns; only those tagged with TipData are switched to
            // owner drawing.
            FindAllComboBoxes(LobbyOptions.Instance, AllOptionsCombos);
            FindAllComboBoxes(LobbySidebar.Instance, AllSidebarCombos);
            foreach (ComboBox cbo in AllOptionsCombos)
            {
                if (cbo.Tag is TipData)
                {
                    cbo.DrawMode = DrawMode.OwnerDrawFixed;
                    cbo.DrawItem += new DrawItemEventHandler(cbo_DrawItem_LobbyOptions);
                }
                cbo.DropDown += new EventHandler(cbo_DropDown_LobbyOptions);
                cbo.DropDownClosed += new EventHandler(cbo_DropDownClosed_LobbyOptions);
            }
            foreach (ComboBox cbo in AllSidebarCombos)
            {
                if (cbo.Tag is TipData)
                {
                    cbo.DrawMode = DrawMode.OwnerDrawFixed;
                    cbo.DrawItem += new DrawItemEventHandler(cbo_DrawItem_LobbySidebar);
                }
                cbo.DropDown += new EventHandler(cbo_DropDown_LobbySidebar);
                cbo.DropDownClosed += new EventHandler(cbo_DropDownClosed_LobbySidebar);
            }

            // Lists are rebuilt from localized strings, and their order is a contract: the combat
            // and ship handlers map by index (ships 0 Simple, 1 Normal, 2 Complex; combat 0
            // Normal, 1 FastAndDangerous), and SetAvailableShips and SetCombatStyle select by the
            // same indices.
            LobbyOptions.Instance.cboCombatStyle.Items.Clear();
            LobbyOptions.Instance.cboCombatStyle.Items.AddRange(new object[] { Language.Current.GetValue("NormalSpeed"), Language.Current.GetValue("FastAndDangerous") });

            LobbyOptions.Instance.cboAvailableShips.Items.Clear();
            LobbyOptions.Instance.cboAvailableShips.Items.AddRange(new object[] { Language.Current.GetValue("SimpleShips"), Language.Current.GetValue("NormalShips"), Language.Current.GetValue("ComplexShips") });
            //AIModifier
            LobbyOptions.Instance.cboAIModifier.Controls.Clear();
            // The modifier list holds localized names only; cboAIModifier_ItemCheck and
            // SetAIModifier map a box back to an AIModifier by comparing its text with
            // Language.CurrentAIMods for each enum value, so a box whose text matches no value is
            // ignored.
            LobbyOptions.Instance.cboAIModifier.AddItemRange(new string[] { Language.CurrentAIMods.GetValue("Schizophrenic"), Language.CurrentAIMods.GetValue("RevealRandomAITypes"), Language.CurrentAIMods.GetValue("DoubleWaves"), Language.CurrentAIMods.GetValue("HalfWaves"), Language.CurrentAIMods.GetValue("NoWaves"), Language.CurrentAIMods.GetValue("NuclearCommandStations"), Language.CurrentAIMods.GetValue("NoWaveWarnings"), Language.CurrentAIMods.GetValue("CrossPlanetWaves") });

            // Items of these checked lists are child CheckBox controls (GetCheckedItems and
            // SetItemChecked work on Controls), so clearing Controls empties the list.
            LobbyOptions.Instance.cboFirstAIPlayerPlot.Controls.Clear();
            LobbyOptions.Instance.cboSecondAIPlayerPlot.Controls.Clear();
            //AIPlot
            foreach (AIPlotData item in AIPlotData.ListOfAll)
            {
                // A plot is listed when it belongs to no expansion (0) or to an expansion whose
                // local status is Available or TrialOnly; both AI plot lists receive the same
                // entries.
                if (item.AssociatedExpansion == 0 ||
                    (item.AssociatedExpansion > 0 && Game.ExpansionStatuses.ContainsKey(item.AssociatedExpansion) && (Game.ExpansionStatuses[item.AssociatedExpansion] == ExpansionsStatus.Available || Game.ExpansionStatuses[item.AssociatedExpansion] == ExpansionsStatus.TrialOnly)))
                {
                    LobbyOptions.Instance.cboFirstAIPlayerPlot.AddItem(item.Name);
                    LobbyOptions.Instance.cboSecondAIPlayerPlot.AddItem(item.Name);
                }
            }
            // Builds the minor faction list; nothing is checked yet on this first run, so no ticks
            // are carried over.
            ResetMinorAITypes();
            
            // Entries 0 to 3 here are the indices SetFowType selects, and
            // cboVisibility_SelectedIndexChanged maps them back by comparing the same localized
            // strings.
            LobbyOptions.Instance.cboVisibility.Items.Clear();
            LobbyOptions.Instance.cboVisibility.Items.AddRange(new object[] { Language.Current.GetValue("CompleteVis"), Language.Current.GetValue("PlanetColorVis"), Language.Current.GetValue("FullFogVis"), Language.Current.GetValue("ExtraFogVis") });

            // Handlers that match items by text (visibility, modifiers, plots, expansions) rely on
            // the Language lookups returning the same strings later as they do here.
            LobbyOptions.Instance.btnStartGame.Text = Language.Current.GetValue("StartGame");
            LobbyOptions.Instance.btnExit.Text = Language.Current.GetValue("Exit");
            LobbySidebar.Instance.btnChatSend.Text = Language.Current.GetValue("Send");
            LobbyOptions.Instance.label2.Text = Language.Current.GetValue("MapSeed");
            LobbyOptions.Instance.btnNewSeed.Text = Language.Current.GetValue("NewSeed");
            LobbyOptions.Instance.btnGenerate.Text = Language.Current.GetValue("GenerateMap");
            LobbyOptions.Instance.chkEnableCheats.Text = Language.Current.GetValue("EnableCheats");
            LobbyOptions.Instance.chkShowsNonScoutedWormholeLinks.Text = Language.Current.GetValue("ShowsNonScoutedWormholeLinks");
            LobbyOptions.Instance.label9.Text = Language.Current.GetValue("AutoAIProgress3");
            LobbyOptions.Instance.label8.Text = Language.Current.GetValue("AutoAIProgress2");
            LobbyOptions.Instance.label7.Text = Language.Current.GetValue("AutoAIProgress1");
            LobbyOptions.Instance.label6.Text = Language.Current.GetValue("CombatStyle");
            LobbyOptions.Instance.label5.Text = Language.Current.GetValue("AvailableShips");
            LobbyOptions.Instance.chkTractorBeams.Text = Language.Current.GetValue("TTractorBeams");
            LobbyOptions.Instance.chkHeavyDefense.Text = Language.Current.GetValue("THeavyDefense");
            LobbyOptions.Instance.chkAstroTrains.Text = Language.Current.GetValue("TAstroTrains");
            LobbyOptions.Instance.chkMines.Text = Language.Current.GetValue("TMines");
            LobbyOptions.Instance.chkStarships.Text = Language.Current.GetValue("TStarships");
            LobbyOptions.Instance.chkParasites.Text = Language.Current.GetValue("TParasites");
            LobbyOptions.Instance.chkTeleporting.Text = Language.Current.GetValue("TTeleporting");
            LobbyOptions.Instance.chkTurrets.Text = Language.Current.GetValue("TTurrets");
            LobbyOptions.Instance.chkCloaking.Text = Language.Current.GetValue("TCloaking");
            LobbyOptions.Instance.label4.Text = Language.Current.GetValue("AIModifier");
            LobbyOptions.Instance.lblMinorFactions.Text = Language.Current.GetValue("IncludedMinorFactions");
            LobbyOptions.Instance.lblExpansions.Text = Language.Current.GetValue("Expansions");
            LobbyOptions.Instance.btnMinimize.Text = Language.Current.GetValue("Minimize");
            LobbyOptions.Instance.label1.Text = Language.Current.GetValue("NumPlanets");
            LobbyOptions.Instance.tabMap.Text = Language.Current.GetValue("MapTab");
            LobbyOptions.Instance.label10.Text = Language.Current.GetValue("MapStyle");
            LobbyOptions.Instance.tabShips.Text = Language.Current.GetValue("ShipsTab");
            LobbyOptions.Instance.tabGameOptions.Text = Language.Current.GetValue("GameOptionsTab");
            LobbyOptions.Instance.labelAIPlotsFirstAI.Text = Language.Current.GetValue("FirstAI");
            LobbyOptions.Instance.labelAIPlotsSecondAI.Text = Language.Current.GetValue("SecondAI");
            LobbyOptions.Instance.label3.Text = Language.Current.GetValue("Visibility");
        }
        #endregion

        #region Combo Boxes & Tips
        /// <summary>
        /// Thin wrapper so the shared drawing code knows which window holds the combo; that control
        /// is passed on to ScheduledTipData.
        /// </summary>
        public void cbo_DrawItem_LobbySidebar(object sender, DrawItemEventArgs e)
        {
            cbo_DrawItem_Internal(sender, e, LobbySidebar.Instance);
        }

        public void cbo_DrawItem_LobbyOptions(object sender, DrawItemEventArgs e)
        {
            cbo_DrawItem_Internal(sender, e, LobbyOptions.Instance);
        }

        /// <summary>
        /// Paints one owner-drawn item as plain text with the standard background and focus
        /// rectangle. When the item being drawn is the highlighted one and some dropdown is open,
        /// it first schedules the combo's tip with the item, its index, the combo and the
        /// containing window, so moving down an open list updates the tip entry by entry. Index -1
        /// arrives when there is no item to draw and returns before Items is indexed.
        /// </summary>
        private void cbo_DrawItem_Internal(object sender, DrawItemEventArgs e, Control ContainingControl)
        {
            ComboBox cbo = (ComboBox)sender;

            if (e.Index < 0) return;

            object o = cbo.Items[e.Index];
            string Item = cbo.GetItemText(o);
            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected && numberDropdownsOpen > 0)
            {
                if (cbo != null && cbo.Tag != null && cbo.Tag is TipData)
                {
                    TipData tip = (TipData)cbo.Tag;

                    TipWindow.Instance.SetScheduledDisplay(new ScheduledTipData(tip, true, o, e.Index, cbo, ContainingControl));
                }
            }
            e.DrawBackground();
            // The brush is created from e.ForeColor, which already reflects the item's selected or
            // unselected state, and is disposed after each item.
            using (SolidBrush brush = new SolidBrush(e.ForeColor))
            {
                e.Graphics.DrawString(Item, e.Font, brush, e.Bounds);
            }
            e.DrawFocusRectangle();
        }


        /// <summary>
        /// Wrapper that tags the close with the sidebar window.
        /// </summary>
        public void cbo_DropDownClosed_LobbySidebar(object sender, EventArgs e)
        {
            cbo_DropDownClosed_Internal(sender, e, LobbySidebar.Instance);
        }

        public void cbo_DropDownClosed_LobbyOptions(object sender, EventArgs e)
        {
            cbo_DropDownClosed_Internal(sender, e, LobbyOptions.Instance);
        }

        /// <summary>
        /// Lowers the open-list count, which stops per-item tips in cbo_DrawItem_Internal once it
        /// reaches zero, and schedules a tip update labelled with the event name.
        /// </summary>
        private void cbo_DropDownClosed_Internal(object sender, EventArgs e, Control ContainingControl)
        {
            numberDropdownsOpen--;
            TipWindow.Instance.SetScheduledDisplay(new ScheduledTipData(true, "cbo_DropDownClosed"));
        }

        /// <summary>
        /// Wrapper that tags the open with the sidebar window.
        /// </summary>
        public void cbo_DropDown_LobbySidebar(object sender, EventArgs e)
        {
            cbo_DropDown_Internal(sender, e, LobbySidebar.Instance);
        }

        public void cbo_DropDown_LobbyOptions(object sender, EventArgs e)
        {
            cbo_DropDown_Internal(sender, e, LobbyOptions.Instance);
        }

        /// <summary>
        /// Remembers the combo and raises the open-list count that enables per-item tips while this
        /// list is down.
        /// </summary>
        private void cbo_DropDown_Internal(object sender, EventArgs e, Control ContainingControl)
        {
            lastComboBox = (ComboBox)sender;
            numberDropdownsOpen++;
            TipWindow.Instance.SetScheduledDisplay(new ScheduledTipData(true, "cbo_DropDown"));
        }

        /// <summary>
        /// Depth-first walk of the control tree that adds each ComboBox found and also searches the
        /// children of every control that has any, including combos. Boxes is appended to, not
        /// cleared, so each call on the same list adds the combos again.
        /// </summary>
        public void FindAllComboBoxes(Control c, List<ComboBox> Boxes)
        {
            foreach (Control item in c.Controls)
            {
                if (item is ComboBox)
                    Boxes.Add(item as ComboBox);
                if (item.Controls.Count > 0)
                    FindAllComboBoxes(item, Boxes);
            }
        }
        #endregion

        #region StartDisplay & Pregame
        /// <summary>
        /// Opens the lobby as host or client. The host flag is set first because the Enabled lines
        /// below and SetPregame read it; the AI loop is stopped; the expansion list is rebuilt from
        /// locally usable expansions; and the windows are shown only after SetPregame has loaded
        /// saved values and a map has been generated.
        /// </summary>
        public void StartDisplay(bool IsHost)
        {
            Game.Instance.IsGameHost = IsHost;

            AILoop.Instance.IsAIRunning = false;

            // Expansions are numbered 1 to MaxExpansionNumber and listed only when the local
            // status is TrialOnly or Available; cboExpansions_ItemCheck and SetEnabledExpansions
            // map entries back to numbers by this same localized NamePart text.
            LobbyOptions.Instance.cboExpansions.Controls.Clear();
            for (int I = 1; I <= Game.Instance.MaxExpansionNumber; I++)
            {
                if (Game.ExpansionStatuses.ContainsKey(I))
                {
                    ExpansionsStatus status = Game.ExpansionStatuses[I];
                    if (status == ExpansionsStatus.TrialOnly || status == ExpansionsStatus.Available)
                    {
                        LobbyOptions.Instance.cboExpansions.AddItem(Language.Current.GetValue("Expansion" + I + "NamePart"));
                    }
                }
            }

            // Map and game settings can be changed only on the host; on a client these controls
            // stay disabled and change only through code such as GenerateMap's client branch.
            LobbyOptions.Instance.cboPlanetCount.Enabled = Game.Instance.IsGameHost;
            LobbyOptions.Instance.cboMapStyle.Enabled = Game.Instance.IsGameHost;
            LobbyOptions.Instance.txtMapSeed.Enabled = Game.Instance.IsGameHost;
            LobbyOptions.Instance.btnNewSeed.Enabled = Game.Instance.IsGameHost;
            LobbyOptions.Instance.btnGenerate.Enabled = Game.Instance.IsGameHost;
            LobbyOptions.Instance.btnStartGame.Enabled = Game.Instance.IsGameHost;
            LobbyOptions.Instance.cboVisibility.Enabled = Game.Instance.IsGameHost;
            LobbyOptions.Instance.cboAIModifier.Enabled = Game.Instance.IsGameHost;
            LobbyOptions.Instance.cboFirstAIPlayerPlot.Enabled = Game.Instance.IsGameHost;
            LobbyOptions.Instance.cboSecondAIPlayerPlot.Enabled = Game.Instance.IsGameHost;
            LobbyOptions.Instance.cboMinorFactions.Enabled = Game.Instance.IsGameHost;
            LobbyOptions.Instance.cboExpansions.Enabled = Game.Instance.IsGameHost;
            LobbyOptions.Instance.cboAIProgressAmount.Enabled = Game.Instance.IsGameHost;
            LobbyOptions.Instance.cboAIProgressMinutes.Enabled = Game.Instance.IsGameHost;
            LobbyOptions.Instance.cboAvailableShips.Enabled = Game.Instance.IsGameHost;
            LobbyOptions.Instance.cboCombatStyle.Enabled = Game.Instance.IsGameHost;
            LobbyOptions.Instance.chkAstroTrains.Enabled = Game.Instance.IsGameHost;
            LobbyOptions.Instance.chkCloaking.Enabled = Game.Instance.IsGameHost;
            LobbyOptions.Instance.chkTeleporting.Enabled = Game.Instance.IsGameHost;
            LobbyOptions.Instance.chkHeavyDefense.Enabled = Game.Instance.IsGameHost;
            LobbyOptions.Instance.chkMines.Enabled = Game.Instance.IsGameHost;
            LobbyOptions.Instance.chkParasites.Enabled = Game.Instance.IsGameHost;
            LobbyOptions.Instance.chkStarships.Enabled = Game.Instance.IsGameHost;
            LobbyOptions.Instance.chkTurrets.Enabled = Game.Instance.IsGameHost;
            LobbyOptions.Instance.chkTractorBeams.Enabled = Game.Instance.IsGameHost;
            LobbyOptions.Instance.chkEnableCheats.Enabled = Game.Instance.IsGameHost;
            LobbyOptions.Instance.chkShowsNonScoutedWormholeLinks.Enabled = Game.Instance.IsGameHost;

            // Windows are hidden and positioned before SetPregame runs and shown last, after the
            // map exists.
            Game.Instance.HideAllWindows();
            Game.Instance.SetControlPositionWithinThis(LobbySidebar.Instance, false);
            Game.Instance.SetControlPositionWithinThis(LobbyOptions.Instance, false);
            SetPregame();
            // Generation is forced here because during SetPregame every map request returns early
            // in GenerateMap; by this point IsSettingPregame is false again.
            Lobby.Instance.btnGenerate_Click(null, EventArgs.Empty);
            LobbyOptions.Instance.Show();
            LobbySidebar.Instance.Show();
        }

        /// <summary>
        /// Clears the game and reloads every lobby control from GameSettings. IsSettingPregame
        /// stays raised for the whole method, so the SelectedIndex, Text and Checked changes it
        /// makes don't build maps or clear readiness; it is lowered at the end. Slot 0 becomes the
        /// local human, slots 1 to MaximumPlayerCount-3 become open or closed slots, and the last
        /// two are filled by ResetAIPlayerDropdowns.
        /// </summary>
        public void SetPregame()
        {
            IsSettingPregame = true;
            Game.Instance.ClearEntireGame(true, true);
            // The host is always player 0; a client's LocalPlayerNumber is left unchanged.
            if (Game.Instance.IsGameHost) Game.Instance.LocalPlayerNumber = 0;

            GameSettings GS = Game.Instance.GameSettings;

            // Every slot starts with no player, color or handicap selected and difficulty at index
            // 0; the code below selects values from this blank state.
            for (int I = 0; I < Player.MaximumPlayerCount; I++)
            {
                LobbyPlayers[I].cboPlayer.SelectedIndex = -1;
                LobbyPlayers[I].cboColor.SelectedIndex = -1;
                LobbyPlayers[I].cboHandicap.SelectedIndex = -1;
                LobbyPlayers[I].cboDifficulty.SelectedIndex = 0;
            }

            LobbyOptions.Instance.lblClickPlanets.Text = Language.Current.GetValue("StartPositions");

            Player p = Game.Instance.players[0];
            LobbyPlayer LP = LobbyPlayers[0];
            p.Reset(true);
            p.Type = PlayerType.Player;
            p.Name = GS.CurrentPlayerName;
            LP.cboPlayer.Items.Clear();
            // The only entry is the player's name led by one space, with a trial suffix when this
            // player or the whole game is in trial mode; UpdatePlayerDisplayFromData builds the
            // same text for human slots.
            LP.cboPlayer.Items.Add(" " + p.Name + ((p.IsTrialPlayer || Game.IsTrialMode) ? Language.Current.GetValue("TrialPlayer") : ""));
            LP.cboPlayer.SelectedIndex = 0;
            // Index 30 is the default handicap throughout this class, the entry SetHandicap shows
            // in gray.
            LP.cboHandicap.SelectedIndex = 30;
            LP.cboColor.SetSelectedColor(GS.CurrentPreferredColor);
            LP.cboDifficulty.Visible = false;
            LP.cboDifficulty.SelectedIndex = 0;
            LP.chkReady.Visible = true;
            // The local player starts ready both in the label and in the Player data;
            // ClearPlayerReadiness can clear it later once two or more humans are present.
            SetReadyChecked(LP.chkReady, true);
            p.IsReadyToStart = true;

            //find which expansions we have installed
            Dictionary<int, bool> installed = new Dictionary<int, bool>();
            // Gathers the expansions usable on this machine and enables all of them;
            // SetEnabledExpansions writes them to Options and ticks the boxes, while its refresh
            // of the AI and faction lists is skipped because IsSettingPregame is set.
            for (int I = 1; I <= Game.Instance.MaxExpansionNumber; I++)
            {
                if (Game.ExpansionStatuses.ContainsKey(I))
                {
                    ExpansionsStatus status = Game.ExpansionStatuses[I];
                    if (status == ExpansionsStatus.TrialOnly || status == ExpansionsStatus.Available)
                    {
                        installed[I] = true;
                    }
                }
            }
            SetEnabledExpansions(installed, true);
            Application.DoEvents();

            // The AI slot lists and minor factions are rebuilt after the expansion set is applied,
            // as cboExpansions_ItemCheck also does when expansions change; the saved choices below
            // then select within these lists.
            ResetAIPlayerDropdowns();
            ResetMinorAITypes();
            // Setting SelectedItem and Text raises their handlers: the planet-count handler
            // requests a map that GenerateMap refuses during pregame, and txtMapSeed_TextChanged
            // checks the saved seed and, on the host, clears the current map.
            LobbyOptions.Instance.cboPlanetCount.SelectedItem = GS.LastNumberOfPlanets.ToString();
            LobbyOptions.Instance.txtMapSeed.Text = GS.LastMapSeed.ToString();
            SetFowType(GS.LastFowType);
            SetAIModifier(GS.LastAIMods, true);
            SetAIPlot(GS.LastFirstAIPlayerPlots, true, true);
            SetAIPlot(GS.LastSecondAIPlayerPlots, false, true);
            SetAIMinorFaction(GS.LastAIMinorFactions, true);
            SetAvailableShips(GS.LastShipDifficulty);
            SetAutoAIProgressAmount(GS.LastAutoAIProgressAmount);
            SetAutoAIProgressMinutes(GS.LastAutoAIProgressMinutes);
            SetCombatStyle(GS.LastCombatStyle);
            // SetMapStyle selects the saved style's entry; if that style was removed in Initialize
            // as not enabled, the selection stays as it was while Options.MapStyle still takes the
            // saved value.
            SetMapStyle(GS.LastMapStyle);
            // Options are written first and SetGameOptionCheckboxes then copies them into the
            // boxes; the CheckedChanged handler those changes raise returns at once during
            // pregame, so the boxes can't overwrite the values just loaded.
            Game.Instance.Options.HasAstroTrains = GS.LastHasAstroTrains;
            Game.Instance.Options.HasCloaking = GS.LastHasCloaking;
            Game.Instance.Options.HasTeleporting = GS.LastHasTeleporting;
            Game.Instance.Options.HasHeavyDefense = GS.LastHasHeavyDefense;
            Game.Instance.Options.HasMines = GS.LastHasMines;
            Game.Instance.Options.HasParasites = GS.LastHasParasites;
            Game.Instance.Options.HasStarships = GS.LastHasStarships;
            Game.Instance.Options.HasTurrets = GS.LastHasTurrets;
            Game.Instance.Options.HasTractorBeams = GS.LastHasTractorBeams;
            Game.Instance.Options.EnableCheats = GS.LastEnableCheats;
            Game.Instance.Options.ShowsNonScoutedWormholeLinks = GS.LastShowsNonScoutedWormholeLinks;
            SetGameOptionCheckboxes(false);


            // Middle slots become open or closed slots with handicap, color and difficulty hidden.
            // Selecting index 0 picks the Open entry, and on the host that raises
            // cboPlayer_SelectedIndexChanged, which marks the player Open and renames it "???".
            for (int I = 1; I < Player.MaximumPlayerCount - 2; I++)
            {
                p = Game.Instance.players[I];
                LP = LobbyPlayers[I];
                p.Reset(true);
                
                LP.cboPlayer.Items.Clear();
                FillPlayerSlot(LP.cboPlayer, false);
                LP.cboPlayer.SelectedIndex = 0;
                LP.cboHandicap.SelectedIndex = 30;
                LP.chkReady.Visible = false;
                SetReadyChecked(LP.chkReady, false);
                LP.cboDifficulty.SelectedIndex = 0;
                LP.cboDifficulty.Visible = false;
                LP.cboHandicap.Enabled = false;
                LP.cboHandicap.Visible = false;
                LP.cboColor.Enabled = false;
                LP.cboColor.Visible = false;
            }

            IsSettingPregame = false;
        }

        /// <summary>
        /// Rebuilds the minor faction list from AIMinorFactionData.WorkingList while keeping ticks
        /// by name: checked texts are stashed in WorkingStrings, the list is cleared and refilled,
        /// and each new item whose name was checked before is ticked again. A faction no longer in
        /// the working list loses its tick, and StartGame removes such factions from Options as
        /// well.
        /// </summary>
        public void ResetMinorAITypes()
        {
            WorkingStrings.Clear();
            List<CheckBox> Items = LobbyOptions.Instance.cboMinorFactions.GetCheckedItems();
            foreach (CheckBox item in Items)
            {
                WorkingStrings[item.Text] = true;
            }

            LobbyOptions.Instance.cboMinorFactions.Controls.Clear();
            AIMinorFactionData.FillWorkingList();
            foreach (AIMinorFactionData item in AIMinorFactionData.WorkingList)
            {
                LobbyOptions.Instance.cboMinorFactions.AddItem(item.Name);
                if (WorkingStrings.ContainsKey(item.Name))
                    LobbyOptions.Instance.cboMinorFactions.SetItemChecked(LobbyOptions.Instance.cboMinorFactions.Controls.Count - 1, true);
            }

            WorkingStrings.Clear();
        }

        /// <summary>
        /// Host-only rebuild of the two AI slot lists. For each slot it reads the current AI type,
        /// refills the list and tries to select the same type; if that type is no longer listed,
        /// SetAIType has fallen back to index 0 and the saved LastAI1Type or LastAI2Type is tried
        /// instead. During pregame it also resets both players to AI and loads color, difficulty,
        /// handicap and type from GameSettings. On a client nothing happens.
        /// </summary>
        public void ResetAIPlayerDropdowns()
        {
            Player p;
            LobbyPlayer LP;
            GameSettings GS = Game.Instance.GameSettings;

            if (Game.Instance.IsGameHost)
            {
                AIType Type = AIType.None;
                for (int I = Player.MaximumPlayerCount - 2; I < Player.MaximumPlayerCount; I++)
                {
                    p = Game.Instance.players[I];
                    LP = LobbyPlayers[I];
                    if (IsSettingPregame)
                    {
                        p.Reset(true);
                        p.Type = PlayerType.AI;
                    }
                    // The current type must be read before Items.Clear, which drops the selection.
                    Type = GetAIType(LP);
                    LP.cboPlayer.Items.Clear();
                    FillPlayerSlot(LP.cboPlayer, true);
                    if (!SetAIType(LP, Type))
                    {
                        if (I == Player.MaximumPlayerCount - 2)
                            SetAIType(LP, GS.LastAI1Type);
                        else
                            SetAIType(LP, GS.LastAI2Type);
                    }
                    
                    if (IsSettingPregame)
                    {
                        // Index 0 is only a placeholder until SetAIType below picks the saved
                        // type. Saved difficulty is one-based because StartGame stores
                        // SelectedIndex + 1, so difficulty 1 maps back to index 0.
                        LP.cboPlayer.SelectedIndex = 0;
                        LP.cboDifficulty.Visible = true;
                        LP.chkReady.Visible = false;
                        SetReadyChecked(LP.chkReady, false);
                        if (I == Player.MaximumPlayerCount - 2)
                        {
                            LP.cboColor.SetSelectedColor(GS.LastAI1Color);
                            LP.cboDifficulty.SelectedIndex = GS.LastAI1Difficulty - 1;
                            SetHandicap(LP, GS.LastAI1Handicap);
                            SetAIType(LP, GS.LastAI1Type);
                        }
                        else
                        {
                            LP.cboColor.SetSelectedColor(GS.LastAI2Color);
                            LP.cboDifficulty.SelectedIndex = GS.LastAI2Difficulty - 1;
                            SetHandicap(LP, GS.LastAI2Handicap);
                            SetAIType(LP, GS.LastAI2Type);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// First stage of starting. It stops with one popup listing every problem when an enabled
        /// expansion isn't usable here or another human lacks it. If then a player number controls
        /// more than one planet, it asks for confirmation and continues in
        /// AfterMultiplePlanetsConfirm; otherwise it calls StartGame directly.
        /// </summary>
        public void btnStartGame_Click(object sender, EventArgs e)
        {
            Game.Instance.PlaySound("TabChange", SoundType.Interface);

            string Errors = "";
            // Each enabled expansion adds an error line when its local status is absent or neither
            // TrialOnly nor Available, plus one line per other human whose AvailableExpansions
            // lacks it. Lines are joined with new lines, and an empty string means there is
            // nothing to report.
            foreach (int expNum in Game.Instance.Options.EnabledExpansions.Keys)
            {
                if (Game.ExpansionStatuses.ContainsKey(expNum))
                {
                    ExpansionsStatus status = Game.ExpansionStatuses[expNum];
                    if (status == ExpansionsStatus.TrialOnly || status == ExpansionsStatus.Available)
                    {
                        //all good!
                    }
                    else
                    {
                        if (Errors != "") Errors += Environment.NewLine;
                        Errors += Language.Current.GetValue("Expansion" + expNum + "NameFull") + Language.Current.GetValue("ExpansionStartNotInstalled");
                    }
                }
                else
                {
                    if (Errors != "") Errors += Environment.NewLine;
                    Errors += Language.Current.GetValue("Expansion" + expNum + "NameFull") + Language.Current.GetValue("ExpansionStartNotInstalled");
                }

                //now check to see if any other player hasn't enabled these ones
                foreach (Player player in Game.Instance.players)
                {
                    // Only other human players are checked; AI, open and closed slots don't need
                    // the expansion.
                    if (player.Number != Game.Instance.LocalPlayerNumber && player.Type == PlayerType.Player)
                    {
                        if (!player.AvailableExpansions.ContainsKey(expNum))
                        {
                            if (Errors != "") Errors += Environment.NewLine;
                            Errors += Language.Current.GetValue("Expansion" + expNum + "NameFull") + Language.Current.GetValue("ExpansionStartOtherMissing") + player.Name;
                        }
                    }
                }
            }
            

            if (Errors != "")
            {
                Game.Instance.ShowModelessPopup(Language.Current.GetValue("ExpansionStartTitle"), Errors);
                return;
            }

            // One flag per player number, indexed by ControllingPlayer: the first planet owned by
            // a number sets its flag and a second one opens the confirm dialog. For example, if
            // player 0 has picked two start planets, the second planet found opens the dialog and
            // StartGame waits for the answer.
            bool[] alreadyHasHomePlanet = new bool[Player.MaximumPlayers];
            foreach (Planet planet in Game.Instance.planets)
            {
                if (planet.ControllingPlayer >= 0)
                {
                    if (alreadyHasHomePlanet[planet.ControllingPlayer])
                    {
                        Game.Instance.ShowConfirmPopup(Language.Current.GetValue("MultipleHomesT"), Language.Current.GetValue("MultipleHomes1") + Environment.NewLine + Environment.NewLine + Language.Current.GetValue("MultipleHomes2") + Language.Current.GetValue("MultipleHomes3") + Language.Current.GetValue("MultipleHomes4") + Language.Current.GetValue("MultipleHomes5"), AfterMultiplePlanetsConfirm);
                        return;
                    }
                    else
                    {
                        alreadyHasHomePlanet[planet.ControllingPlayer] = true;
                    }
                }
            }

            StartGame();
        }

        /// <summary>
        /// Callback for the multiple-homes dialog; answering no leaves everyone in the lobby with
        /// their picks unchanged.
        /// </summary>
        public void AfterMultiplePlanetsConfirm(bool IsYes)
        {
            if (IsYes) StartGame();
            return;
        }

        /// <summary>
        /// Validates the lobby, saves the choices to GameSettings and builds the opening state in a
        /// fixed order: human homes, two AI homes, division of the remaining planets between the
        /// AIs, AI strength, core and tech planets, junk, human units, bonus ship types, AI tech
        /// levels, capturable population, AI units and command posts, then a full sync. After
        /// planet naming, each random choice comes from GameRandom seeded with the map seed, so the
        /// outcome depends on the seed and on the exact order of GameRandom calls; inserting or
        /// moving one call changes everything after it.
        /// </summary>
        public void StartGame()
        {
            //check for matching colors
            if (Game.Instance.planets.Count == 0)
            {
                Game.Instance.ShowModelessPopup(Language.Current.GetValue("NoMapT"), Language.Current.GetValue("NoMap1"));
                return;
            }
            // Colors are compared as ARGB ints among human and AI players only; the first repeat
            // stops the start, announces it in chat to everyone and shows a popup. Readiness is
            // checked only when more than one human is present, so a lone host can start
            // regardless of the ready box.
            Dictionary<int, bool> Colors = new Dictionary<int, bool>();
            int PlayerSlotCount = 0;
            bool HasPlayersNotReady = false;
            foreach (Player player in Game.Instance.players)
            {
                if (player.Type == PlayerType.Player || player.Type == PlayerType.AI)
                {
                    if (Colors.ContainsKey(player.Color))
                    {
                        AddMessage(Language.Current.GetValue("ColorConflictM"), true);
                        Game.Instance.ShowModelessPopup(Language.Current.GetValue("ColorConflictT"), Language.Current.GetValue("ColorConflict1"));
                        return;
                    }
                    Colors[player.Color] = true;
                }
                if (player.Type == PlayerType.Player)
                {
                    PlayerSlotCount++;
                    if (!player.IsReadyToStart)
                        HasPlayersNotReady = true;
                }
            }
            if (PlayerSlotCount > 1 && HasPlayersNotReady)
            {
                AddMessage(Language.Current.GetValue("NotReadyM"), true);
                Game.Instance.ShowModelessPopup(Language.Current.GetValue("NotReadyT"), Language.Current.GetValue("NotReady1"));
                return;
            }

            if (Game.FalsePlayerCount > 0) PlayerSlotCount = Game.FalsePlayerCount;

            // Refreshes the working list and drops from Options any chosen minor faction not in
            // it, so Options and the saved settings below keep only factions usable now.
            AIMinorFactionData.FillWorkingList();

            foreach (AIMinorFactionData item in AIMinorFactionData.List)
            {
                if (!AIMinorFactionData.WorkingList.Contains(item) && Game.Instance.Options.AIMinorFactions.ContainsKey(item.Type))
                {
                    Game.Instance.Options.AIMinorFactions.Remove(item.Type);
                }
            }


            // Saving begins here; these values change in memory now and reach disk only at
            // SaveToDisk further down, so an early return for a bad seed leaves them changed but
            // unsaved.
            GameSettings GS = Game.Instance.GameSettings;
            GS.LastNumberOfPlanets = Convert.ToInt32(LobbyOptions.Instance.cboPlanetCount.SelectedItem);
            GS.LastMapStyle = CurrentMapStyle;
            LastNumberOfPlanets = GS.LastNumberOfPlanets;
            GS.LastFowType = Game.Instance.Options.FowType;
            GS.LastAIMods.Clear();
            foreach (AIModifier mod in Game.Instance.Options.AIMods.Keys)
            {
                GS.LastAIMods[mod] = true;
            }
            GS.LastFirstAIPlayerPlots.Clear();
            foreach (AIPlot plot in Game.Instance.Options.FirstAIPlayerPlots.Keys)
            {
                GS.LastFirstAIPlayerPlots[plot] = true;
            }
            // When AdvancedSubroutines is saved, Subroutines is saved with it, so a later
            // SetAIPlot ticks both; only the saved copy gains the extra plot, not the live
            // Options.
            if (GS.LastFirstAIPlayerPlots.ContainsKey(AIPlot.EXP2_AdvancedSubroutines) && GS.LastFirstAIPlayerPlots[AIPlot.EXP2_AdvancedSubroutines])
            {
                GS.LastFirstAIPlayerPlots[AIPlot.EXP2_Subroutines] = true;
            }
            GS.LastSecondAIPlayerPlots.Clear();
            foreach (AIPlot plot in Game.Instance.Options.SecondAIPlayerPlots.Keys)
            {
                GS.LastSecondAIPlayerPlots[plot] = true;
            }
            if (GS.LastSecondAIPlayerPlots.ContainsKey(AIPlot.EXP2_AdvancedSubroutines) && GS.LastSecondAIPlayerPlots[AIPlot.EXP2_AdvancedSubroutines])
            {
                GS.LastSecondAIPlayerPlots[AIPlot.EXP2_Subroutines] = true;
            }
            GS.LastAIMinorFactions.Clear();
            foreach (AIMinorFaction mod in Game.Instance.Options.AIMinorFactions.Keys)
            {
                GS.LastAIMinorFactions[mod] = true;
            }
            GS.LastShipDifficulty = Game.Instance.Options.AvailableShips;
            GS.LastCombatStyle = Game.Instance.Options.CurrentCombatStyle;
            GS.LastAutoAIProgressAmount = Game.Instance.Options.AutoAIProgressAmount;
            GS.LastAutoAIProgressMinutes = Game.Instance.Options.AutoAIProgressMinutes;
            // The two AI slots' values come straight from their controls. Difficulty is stored as
            // index + 1 and handicap text loses "+" and "%" before parsing, so "+10%" becomes 10
            // and "-5%" becomes -5; these reads need a selection in each of those combos.
            LobbyPlayer LP = LobbyPlayers[Player.MaximumPlayerCount - 2];
            GS.LastAI1Color = ((Color)LP.cboColor.SelectedItem).ToArgb();
            GS.LastAI1Difficulty = LP.cboDifficulty.SelectedIndex + 1;
            GS.LastAI1Handicap = Convert.ToInt32(LP.cboHandicap.SelectedItem.ToString().Replace("+", "").Replace("%", ""));
            GS.LastAI1Type = ((PlayerSlot)LP.cboPlayer.SelectedItem).TypeData.AIType;
            LP = LobbyPlayers[Player.MaximumPlayerCount - 1];
            GS.LastAI2Color = ((Color)LP.cboColor.SelectedItem).ToArgb();
            GS.LastAI2Difficulty = LP.cboDifficulty.SelectedIndex + 1;
            GS.LastAI2Handicap = Convert.ToInt32(LP.cboHandicap.SelectedItem.ToString().Replace("+", "").Replace("%", ""));
            GS.LastAI2Type = ((PlayerSlot)LP.cboPlayer.SelectedItem).TypeData.AIType;
            GS.LastHasAstroTrains = Game.Instance.Options.HasAstroTrains;
            GS.LastHasCloaking = Game.Instance.Options.HasCloaking;
            GS.LastHasTeleporting = Game.Instance.Options.HasTeleporting;
            GS.LastHasHeavyDefense = Game.Instance.Options.HasHeavyDefense;
            GS.LastHasMines = Game.Instance.Options.HasMines;
            GS.LastHasParasites = Game.Instance.Options.HasParasites;
            GS.LastHasStarships = Game.Instance.Options.HasStarships;
            GS.LastHasTurrets = Game.Instance.Options.HasTurrets;
            GS.LastHasTractorBeams = Game.Instance.Options.HasTractorBeams;
            GS.LastEnableCheats = Game.Instance.Options.EnableCheats;
            GS.LastShowsNonScoutedWormholeLinks = Game.Instance.Options.ShowsNonScoutedWormholeLinks;
            // A seed that doesn't parse as an Int32 stops the start with a popup, with the
            // settings above still changed in memory.
            try
            {
                GS.LastMapSeed = Convert.ToInt32(LobbyOptions.Instance.txtMapSeed.Text);
            }
            catch
            {
                Game.Instance.ShowModelessPopup(Language.Current.GetValue("InvalidSeedT"), Language.Current.GetValue("InvalidSeed1"));
                return;
            }



            
            // Collects the valid start positions that human capitals may be drawn from below.
            List<Planet> PlanetsToCheck = new List<Planet>();
            List<Planet> CorePlanets = Game.Instance.planets;
            int BiggestDistance = 0;
            foreach (Planet planet in CorePlanets)
            {
                if (planet.IsValidStartingPosition) PlanetsToCheck.Add(planet);
                if (planet.DistanceFromFirstPlanet > BiggestDistance) BiggestDistance = planet.DistanceFromFirstPlanet;
            }
            bool HasPlayerCapital;

            
            // Each human without a capital among the valid start positions gets a random one. The
            // draw uses Configuration.PermanentRandom, not GameRandom, so this pick doesn't follow
            // the map seed, and it repeats until it lands on a planet with no owner that isn't an
            // obstacle, so at least one such position has to remain.
            foreach (Player p in Game.Instance.players)
            {
                if (p.Type == PlayerType.Player)
                {
                    HasPlayerCapital = false;
                    foreach (Planet planet in PlanetsToCheck)
                    {
                        if (planet.ControllingPlayer == p.Number)
                        {
                            HasPlayerCapital = true;
                            break;
                        }
                    }
                    if (!HasPlayerCapital)
                    {
                        Planet correctPlanet;
                        do
                        {
                            correctPlanet = PlanetsToCheck[Configuration.PermanentRandom.Next(0, PlanetsToCheck.Count)];
                        }
                        while (correctPlanet.ControllingPlayer >= 0 || correctPlanet.IsObstacle);
                        correctPlanet.SetControllingPlayer(p.Number);
                    }
                }
            }

            
            // Settings are written and content refreshed before the loading window appears; each
            // player's unit types are reset before Options.SetStartingData and again after bonus
            // types are unlocked.
            GS.SaveToDisk();
            DatabaseContent.Update();
            IsStartingNewGame = true;
            Game.Instance.HideAllWindows();
            LoadingWindow.Instance.Show();
            LoadingWindow.Instance.SetStatusAndDoEvents(Language.Current.GetValue("StartingGame1"));
            foreach (Player item in Game.Instance.players)
            {
                item.ResetUnitTypes();
            }

            Game.Instance.Options.SetStartingData();
            // The two AI players are initialized from their chosen types before any planet is
            // handed to them and before the bonus-ship switch below reads player.AIType.
            Game.Instance.players[Player.MaximumPlayerCount - 2].InitializeAIType(true);
            Game.Instance.players[Player.MaximumPlayerCount - 1].InitializeAIType(true);

            //name the planets
            MersenneTwister NameRandom = new MersenneTwister(Game.Instance.MapRandomSeed); //every game starts with NameRandom initialized with the seed - don't ever add on to it after being set here!
            // Names use their own generator, so naming draws don't shift GameRandom; each planet
            // takes a name from the prepared list in planet order.
            Planet.PrepareAltNamesList();
            foreach (Planet planet in Game.Instance.planets)
            {
                planet.SetAltNameFromList(NameRandom);
            }
            //use the GameRandom for the rest of this method - and eventually for all synced random calls
            MersenneTwister GameRandom = new MersenneTwister(Game.Instance.MapRandomSeed); //every game starts with GameRandom initialized with the seed - don't ever add on to it after being set here!
            // Stored on Game so that later code draws from this same sequence.
            Game.Instance.GameRandom = GameRandom;
            for (int I = 0; I < 100; I++)
            {
                GameRandom.Next(); //burn the first 100 values, because sometimes they are not as random as we want
            }


            LoadingWindow.Instance.SetStatusAndDoEvents(Language.Current.GetValue("StartingGame2"));
            // Every planet owned by a player number below Player.MaximumPlayers becomes that
            // player's home and gets WasOriginallyHomePlanet set.
            foreach (Planet planet in CorePlanets)
            {
                if (planet.ControllingPlayer >= 0 && planet.ControllingPlayer < Player.MaximumPlayers)
                {
                    planet.PlayerHomePlanet = planet.ControllingPlayer;
                    planet.WasOriginallyHomePlanet = true;
                }
            }

            LoadingWindow.Instance.SetStatusAndDoEvents(Language.Current.GetValue("StartingGame3"));
            Planet farthestPlanet;
            // Planets owned by numbers in the human range go to PPlanets and all others to
            // Neutral; FindDistancesFromOtherPlanetsNeutral then fills DistanceFromOtherPlanet
            // relative to the human planets.
            List<Planet> PPlanets = new List<Planet>();
            List<Planet> Neutral = new List<Planet>();
            foreach (Planet planet in Game.Instance.planets)
            {
                if (planet.ControllingPlayer >= 0 && planet.ControllingPlayer < Player.MaximumPlayers)
                {
                    PPlanets.Add(planet);
                }
                else
                {
                    Neutral.Add(planet);
                }
            }
            MapGenerator.FindDistancesFromOtherPlanetsNeutral(PPlanets.ToArray());
            // The first AI home is the unowned, non-obstacle planet in Neutral with the largest
            // DistanceFromOtherPlanet, with Neutral[0] as the starting candidate; the strict
            // comparison keeps the earlier planet on ties. It goes to slot MaximumPlayerCount-2
            // and becomes that AI's home.
            farthestPlanet = Neutral[0];
            foreach (Planet planet in Neutral)
            {
                if (!planet.IsObstacle && planet.ControllingPlayer < 0 && planet.DistanceFromOtherPlanet > farthestPlanet.DistanceFromOtherPlanet)
                    farthestPlanet = planet;
            }
            Planet AIPlanet1 = farthestPlanet;
            AIPlanet1.SetControllingPlayer(Player.MaximumPlayerCount - 2);
            AIPlanet1.PlayerHomePlanet = AIPlanet1.ControllingPlayer;
            AIPlanet1.WasOriginallyHomePlanet = true;
            // Distances are recomputed with the first AI home placed at the front of the set, so
            // the second AI home is the free planet with the largest distance counting both the
            // human planets and the first AI home; Neutral[1] only seeds the comparison, and the
            // winner goes to slot MaximumPlayerCount-1.
            Planet[] PPlanets2 = new Planet[PPlanets.Count + 1];
            PPlanets2[0] = AIPlanet1;
            for (int I = 0; I < PPlanets.Count; I++) PPlanets2[I + 1] = PPlanets[I];
            MapGenerator.FindDistancesFromOtherPlanetsNeutral(PPlanets2);
            farthestPlanet = Neutral[1];
            foreach (Planet planet in Neutral)
            {
                if (!planet.IsObstacle && planet.ControllingPlayer < 0 && planet.DistanceFromOtherPlanet > farthestPlanet.DistanceFromOtherPlanet)
                    farthestPlanet = planet;
            }
            Planet AIPlanet2 = farthestPlanet;
            AIPlanet2.SetControllingPlayer(Player.MaximumPlayerCount - 1);
            AIPlanet2.PlayerHomePlanet = AIPlanet2.ControllingPlayer;
            AIPlanet2.WasOriginallyHomePlanet = true;

            LoadingWindow.Instance.SetStatusAndDoEvents(Language.Current.GetValue("StartingGame4"));
            // Remaining unowned planets, in list order, go to one AI and then alternate. A coin
            // flip picks which AI starts, and ChangeIfNonZero (0 to 9) is how many extra planets
            // it takes first. Example: starting with the first AI and ChangeIfNonZero 3, the first
            // four unowned planets go to it (the counter runs 3, 2, 1, 0 and flips on the fourth),
            // the fifth to the second AI, the sixth back to the first, and so on.
            bool AssignFirstToPlayer1 = GameRandom.Next(0, 2) == 1;
            int ChangeIfNonZero = GameRandom.Next(0, 10);
            foreach (Planet planet in CorePlanets)
            {
                if (planet.ControllingPlayer < 0)
                {
                    planet.SetControllingPlayer(AssignFirstToPlayer1 ? Player.MaximumPlayerCount - 2 : Player.MaximumPlayerCount - 1);
                    if (ChangeIfNonZero > 0)
                        ChangeIfNonZero--;
                    else
                        AssignFirstToPlayer1 = !AssignFirstToPlayer1;
                }
            }


            LoadingWindow.Instance.SetStatusAndDoEvents(Language.Current.GetValue("StartingGame5"));
            // Strength is computed only after every planet has an owner, since it scans each AI's
            // whole holding.
            CalculateAIStrengthsForPlanetOwnerSimOnly(AIPlanet1);
            CalculateAIStrengthsForPlanetOwnerSimOnly(AIPlanet2);

            LoadingWindow.Instance.SetStatusAndDoEvents(Language.Current.GetValue("StartingGame6"));
            // Neighbours of each AI home that aren't themselves homes and belong to one of the two
            // AI slots become core planets.
            foreach (Planet planet in AIPlanet1.LinkedPlanets)
            {
                if (planet.PlayerHomePlanet < 0 && planet.ControllingPlayer >= Player.MaximumPlayerCount - 2)
                {
                    planet.IsCoreAIPlanet = true;
                }
            }
            foreach (Planet planet in AIPlanet2.LinkedPlanets)
            {
                if (planet.PlayerHomePlanet < 0 && planet.ControllingPlayer >= Player.MaximumPlayerCount - 2)
                {
                    planet.IsCoreAIPlanet = true;
                }
            }

            LoadingWindow.Instance.SetStatusAndDoEvents(Language.Current.GetValue("StartingGame7"));
            Dictionary<Planet, bool> MoreTech = new Dictionary<Planet, bool>();
            Dictionary<Planet, bool> MostTech = new Dictionary<Planet, bool>();
            // Tech planet counts come from the highest AI difficulty: great is its integer value,
            // plus 2 above 3 and 2 more at 9 or above; good is four times the difficulty. More
            // than 80 planets scales both by planets/60, fewer than 80 by planets/160, and exactly
            // 80 leaves them unchanged. Example: difficulty 8 gives great 10 and good 32; with 120
            // planets the ratio is 2, giving 20 and 64.
            FInt difficultyLevel = Mat.Zero;
            foreach (Player item in Game.Instance.players)
            {
                if (item.Type == PlayerType.AI && item.AIDifficulty > difficultyLevel)
                    difficultyLevel = item.AIDifficulty;
            }
            int NumberOfGreat = difficultyLevel.IntValue;
            int NumberOfGood = (difficultyLevel * 4).IntValue;
            if (difficultyLevel > 3) NumberOfGreat += 2;
            if (difficultyLevel >= 9) NumberOfGreat += 2;
            if (LastNumberOfPlanets > 80)
            {
                FInt ratio = (FInt)LastNumberOfPlanets / (FInt)60;
                NumberOfGreat = (NumberOfGreat * ratio).IntValue;
                NumberOfGood = (NumberOfGood * ratio).IntValue;
            }
            else if (LastNumberOfPlanets < 80)
            {
                FInt ratio = (FInt)LastNumberOfPlanets / (FInt)160;
                NumberOfGreat = (NumberOfGreat * ratio).IntValue;
                NumberOfGood = (NumberOfGood * ratio).IntValue;
            }
            bool IsInRange = false;
            int Attempts = 0;
            Planet AIPlanet;
            // Great picks are random AI-held, non-home, non-obstacle planets not linked to an AI
            // home, given upgrade amount 2; good picks are others not linked to any home, given 1.
            // Both loops share one Attempts counter capped at 10000, so a map with too few
            // eligible planets ends with fewer upgrades instead of looping on, and attempts spent
            // by the first loop are gone for the second.
            while (MostTech.Count < NumberOfGreat && Attempts < 10000)
            {
                Attempts++;
                AIPlanet = CorePlanets[GameRandom.Next(0, CorePlanets.Count)];
                if (!MostTech.ContainsKey(AIPlanet) && AIPlanet.ControllingPlayer >= Player.MaximumPlayerCount - 2 && AIPlanet.PlayerHomePlanet < 0 && !AIPlanet.IsObstacle)
                {
                    IsInRange = false;
                    foreach (Planet surround in AIPlanet.LinkedPlanets)
                    {
                        if (surround.PlayerHomePlanet >= Player.MaximumPlayerCount - 2)
                        {
                            IsInRange = true;
                            break;
                        }
                    }
                    if (!IsInRange)
                    {
                        MostTech.Add(AIPlanet, true);
                        AIPlanet.AIUpgradeTechLevelAmount = 2;
                    }
                }
            }
            while (MoreTech.Count < NumberOfGood && Attempts < 10000)
            {
                Attempts++;
                AIPlanet = CorePlanets[GameRandom.Next(0, CorePlanets.Count)];
                if (!MostTech.ContainsKey(AIPlanet) && !MoreTech.ContainsKey(AIPlanet) && AIPlanet.ControllingPlayer >= Player.MaximumPlayerCount - 2 && AIPlanet.PlayerHomePlanet < 0 && !AIPlanet.IsObstacle)
                {
                    IsInRange = false;
                    foreach (Planet surround in AIPlanet.LinkedPlanets)
                    {
                        if (surround.PlayerHomePlanet >= 0)
                        {
                            IsInRange = true;
                            break;
                        }
                    }
                    if (!IsInRange)
                    {
                        MoreTech.Add(AIPlanet, true);
                        AIPlanet.AIUpgradeTechLevelAmount = 1;
                    }
                }
            }

            LoadingWindow.Instance.SetStatusAndDoEvents(Language.Current.GetValue("StartingGame8"));
            Game.Instance.PopulateJunk(false);

            LoadingWindow.Instance.SetStatusAndDoEvents(Language.Current.GetValue("StartingGame9"));
            // Human homes (numbers below MaximumPlayers) get their starting units now; AI planets
            // get theirs later, after tech levels are set.
            foreach (Planet planet in CorePlanets)
            {
                if (planet.PlayerHomePlanet >= 0 && planet.PlayerHomePlanet < Player.MaximumPlayers)
                {
                    AIStartup.CreateStartingUnits(planet.PlayerHomePlanet, planet, GameRandom, false);
                }
            }

            LoadingWindow.Instance.SetStatusAndDoEvents(Language.Current.GetValue("StartingGame10"));
            // Bonus ship types for every home, human or AI. A planet's StartingBonusShipType takes
            // precedence; otherwise GameRandom is advanced PlanetNumber times, then
            // Game.TestAIType is unlocked when it isn't None, or else random types are drawn until
            // UnlockBonusShipType reports success.
            foreach (Planet planet in CorePlanets)
            {
                if (planet.PlayerHomePlanet >= 0)
                {
                    Player player = Game.Instance.players[planet.PlayerHomePlanet];
                    if (planet.StartingBonusShipType != ShipType.None)
                    {
                        player.UnlockBonusShipType(planet.StartingBonusShipType);
                    }
                    else
                    {
                        for (int I = 0; I < planet.PlanetNumber; I++)
                            GameRandom.Next(); //this is in an effort to get better distribution of good or bad random proc's - for some reason the early ones are hugely biased good or bad!
                        if (Game.TestAIType != AIType.None)
                        {
                            player.UnlockBonusShipType(Game.TestAIType);
                        }
                        else
                        {
                            while (!player.UnlockBonusShipType(DatabaseContent.AllBonusShipTypes[GameRandom.Next(0, DatabaseContent.AllBonusShipTypes.Length)])) ;
                            // AI players also get ship and core types tied to their AI type; types
                            // whose case only breaks get nothing extra here, and The_Core unlocks
                            // every core bonus type.
                            if (player.Type == PlayerType.AI)
                            {
                                switch (player.AIType)
                                {
                                    case AIType.Vicious_Raider:
                                    case AIType.Technologist_Raider:
                                        player.UnlockBonusShipType(ShipType.Raider);
                                        player.UnlockCoreBonusType(ForegroundObjectType.CoreRaider);
                                        break;
                                    case AIType.Mad_Bomber:
                                        player.UnlockBonusShipType(ShipType.Cutlass);
                                        player.UnlockCoreBonusType(ForegroundObjectType.CoreBomber);
                                        break;
                                    case AIType.Feeding_Parasite:
                                    case AIType.Technologist_Parasite:
                                        player.UnlockBonusShipType(ShipType.Parasite);
                                        player.UnlockBonusShipType(ShipType.Vampire);
                                        player.UnlockCoreBonusType(ForegroundObjectType.CoreLeech);
                                        player.UnlockCoreBonusType(ForegroundObjectType.CoreDemonHand);
                                        break;
                                    case AIType.Stealth_Master:
                                    case AIType.Shadow_Master:
                                        player.UnlockBonusShipType(ShipType.Plane);
                                        player.UnlockBonusShipType(ShipType.Raptor);
                                        player.UnlockBonusShipType(ShipType.Autocannon);
                                        player.UnlockBonusShipType(ShipType.EtherJet);
                                        player.UnlockCoreBonusType(ForegroundObjectType.CoreAstroPlane);
                                        player.UnlockCoreBonusType(ForegroundObjectType.CorePredator);
                                        break;
                                    case AIType.Special_Forces_Captain:
                                        break;
                                    case AIType.Train_Master:
                                        break;
                                    case AIType.Teleporter_Turtle:
                                        player.UnlockBonusShipType(ShipType.Teleport_Raider);
                                        player.UnlockBonusShipType(ShipType.Teleport_Station);
                                        break;
                                    case AIType.Counter_Spy:
                                        break;
                                    case AIType.Scorched_Earth:
                                        break;
                                    case AIType.The_Tank:
                                        player.UnlockBonusShipType(ShipType.Tank);
                                        player.UnlockBonusShipType(ShipType.Armored);
                                        player.UnlockCoreBonusType(ForegroundObjectType.CoreArmorShip);
                                        break;
                                    case AIType.Random_Moderate_And_Easier:
                                        break;
                                    case AIType.The_Core:
                                        foreach (ForegroundObjectType item in DatabaseContent.CoreBonusTypes)
                                        {
                                            player.UnlockCoreBonusType(item);
                                        }
                                        break;
                                    case AIType.ZenithDescendant:
                                        player.UnlockBonusShipType(ShipType.ZenithAutoBomb);
                                        player.UnlockBonusShipType(ShipType.ZenithBeamFrigate);
                                        player.UnlockBonusShipType(ShipType.ZenithBombardment);
                                        player.UnlockBonusShipType(ShipType.ZenithChameleon);
                                        player.UnlockBonusShipType(ShipType.ZenithElectricBomber);
                                        player.UnlockBonusShipType(ShipType.ZenithMirror);
                                        player.UnlockBonusShipType(ShipType.ZenithParalyzer);
                                        player.UnlockBonusShipType(ShipType.ZenithPolarizer);
                                        player.UnlockBonusShipType(ShipType.ZenithViralShredder);
                                        break;
                                    case AIType.NeinzulYoungster:
                                        player.UnlockBonusShipType(ShipType.YounglingCommando);
                                        player.UnlockBonusShipType(ShipType.YounglingTiger);
                                        player.UnlockBonusShipType(ShipType.YounglingVulture);
                                        player.UnlockBonusShipType(ShipType.YounglingWeasel);
                                        player.UnlockBonusShipType(ShipType.YounglingNanoswarm);
                                        break;
                                }
                            }
                            // Random core bonus types are drawn until the player holds at least
                            // two, and an AI at difficulty 7 or above then gets one more random
                            // bonus ship type.
                            while (player.UnlockedCoreBonusTypes.Count < 2)
                                player.UnlockCoreBonusType(DatabaseContent.CoreBonusTypes[GameRandom.Next(0, DatabaseContent.CoreBonusTypes.Length)]);
                            if (player.Type == PlayerType.AI && player.AIDifficulty >= 7)
                            {
                                while (!player.UnlockBonusShipType(DatabaseContent.AllBonusShipTypes[GameRandom.Next(0, DatabaseContent.AllBonusShipTypes.Length)])) ;
                            }
                        }
                    }
                }
            }

            LoadingWindow.Instance.SetStatusAndDoEvents(Language.Current.GetValue("StartingGame11"));
            // Second reset, now that bonus types are unlocked; the first one ran before any
            // unlocks.
            foreach (Player item in Game.Instance.players)
            {
                item.ResetUnitTypes();
            }

            LoadingWindow.Instance.SetStatusAndDoEvents(Language.Current.GetValue("StartingGame12"));
            // Each planet held by one of the two AI slots gets its tech level from AIStartup,
            // drawing from GameRandom in planet order.
            foreach (Planet planet in CorePlanets)
            {
                if (planet.ControllingPlayer >= Player.MaximumPlayerCount - 2)
                {
                    AIStartup.SetAITechLevel(planet.ControllingPlayer, planet, GameRandom);
                }
            }

            LoadingWindow.Instance.SetStatusAndDoEvents(Language.Current.GetValue("StartingGame13"));
            foreach (Player item in Game.Instance.players)
            {
                if (item.Type == PlayerType.AI)
                {
                    AIStartup.CheckCapturablePopulation(item, GameRandom);
                }
            }


            LoadingWindow.Instance.SetStatusAndDoEvents(Language.Current.GetValue("StartingGame14"));
            foreach (Planet planet in CorePlanets)
            {
                if (planet.ControllingPlayer >= Player.MaximumPlayerCount - 2)
                {
                    LoadingWindow.Instance.SetStatusAndDoEvents(Language.Current.GetValue("StartingGame15") + planet.PlanetNumber + ")...");
                    AIStartup.CreateStartingUnits(planet.ControllingPlayer, planet, GameRandom, false);
                }
            }
            
            LoadingWindow.Instance.SetStatusAndDoEvents(Language.Current.GetValue("StartingGame16"));
            AIStartup.PopulateCommandPosts(GameRandom);

            LoadingWindow.Instance.SetStatusAndDoEvents(Language.Current.GetValue("StartingGame17"));
            // Slots still open at this point are closed for the game.
            foreach (Player p in Game.Instance.players)
            {
                if (p.Type == PlayerType.Open)
                    p.Type = PlayerType.Closed;
            }
            IsStartingNewGame = false;

            LoadingWindow.Instance.SetStatusAndDoEvents(Language.Current.GetValue("StartingGame18"));
            // Ends by sending a full sync of the newly built state.
            Game.Instance.DoFullSync(false, false, true, true);
        }

        #region Starting Values for AI Planets
        /// <summary>
        /// Gives each planet of OwnerPlanet's AI an AIStrengthLevel from 0 to 100 from its
        /// DistanceFromOtherPlanet d, as filled by FindDistancesFromOtherPlanetsSim against the
        /// human-held planets. With MaxDistance the largest d among that AI's planets, the level is
        /// 100 minus min(100, max(2, MaxDistance - d) / MaxDistance * 100). Example with
        /// MaxDistance 4: d 0 gives 4, 100, level 0; d 1 gives 3, 75, level 25; d 4 gives 0 raised
        /// to 2, 50, level 50.
        /// </summary>
        public void CalculateAIStrengthsForPlanetOwnerSimOnly(Planet OwnerPlanet)
        {
            List<Planet> PlayerPlanets = new List<Planet>();
            foreach (Planet planet in Game.Instance.planets)
            {
                if (planet.ControllingPlayer >= 0 && planet.ControllingPlayer < Player.MaximumPlayers)
                    PlayerPlanets.Add(planet);
            }

            int Owner = OwnerPlanet.ControllingPlayer;
            List<Planet> CorePlanets = Game.Instance.planets;
            MapGenerator.FindDistancesFromOtherPlanetsSim(OwnerPlanet.ControllingPlayer, false, false, PlayerPlanets.ToArray());

            int MaxDistance = 0;
            foreach (Planet planet in CorePlanets)
            {
                if (planet.ControllingPlayer == Owner && MaxDistance < planet.DistanceFromOtherPlanet)
                    MaxDistance = planet.DistanceFromOtherPlanet;
            }

            int Distance = 0;
            foreach (Planet planet in CorePlanets)
            {
                if (planet.ControllingPlayer == Owner)
                {
                    Distance = MaxDistance - planet.DistanceFromOtherPlanet;
                    if (Distance < 2) Distance = 2;
                    planet.AIStrengthLevel = ((FInt)Distance / (FInt)MaxDistance * 100).IntValue;
                    if (planet.AIStrengthLevel > 100) planet.AIStrengthLevel = 100;
                    planet.AIStrengthLevel = 100 - planet.AIStrengthLevel;
                }
            }
        }
        #endregion
        #endregion

        #region Begin Game From Lobby
        /// <summary>
        /// Switches from lobby to a running game at turn 1: views the first planet the local player
        /// controls, resets turn counters and zoom, clears and sends the AI command queue,
        /// announces the turn and unfreezes the game loop as the last step.
        /// </summary>
        public void BeginGameFromLobby()
        {
            int owner = Game.Instance.LocalPlayerNumber;
            List<Planet> CorePlanets = Game.Instance.planets;
            foreach (Planet planet in CorePlanets)
            {
                if (planet.ControllingPlayer == owner)
                {
                    Game.Instance.SetCurrentPlanet(planet);
                    break;
                }
            }
            Game.Instance.HideAllWindows();
            Application.DoEvents();
            Game.Instance.SetViewportCenteredOnFriendlyUnits();
            Game.Instance.ShowGalaxyView = false;
            Game.Instance.Turn = 1;
            Game.Instance.ProcessingTurn = Game.Instance.Turn;
            // Turn 1 is odd, so the first turn is not a full statistics and cold storage turn.
            Game.Instance.IsFullStatisticsAndColdStorageTurn = Game.Instance.ProcessingTurn % 2 == 0;
            Game.Instance.ProcessCycle = 0;
            Game.Instance.CurrentCyclesPerTurn = 4;
            Direct3DWrapper.SetZoom( FInt.FromParts( 0, 250 ), true, true, Mat.Zero );
            Direct3DWrapper.SetZoom( Mat.One, false, true, FInt.FromParts( 0, 20 ) );
            Game.Instance.SetIsGameOver(false);
            Game.Instance.ShowScore = Game.Instance.GameSettings.ShowScoreByDefault;
            Game.Instance.SetRunStatus(RunStatus.Running);
            // A Clear command is queued and the whole queue is sent at once before the turn-start
            // notice goes out.
            AILoop.Instance.QueueAICommand(AICommand.Create("Clear"));
            AILoop.Instance.SendAllQueuedAICommands(true);
            Application.DoEvents();
            Game.Instance.SendTurnStarting(Game.Instance.Turn, true);
            Game.Instance.ResetLatency();
            DatabaseContent.Update();
            Game.Instance.FreezeGameLoop = false;
        }
        /// <summary>
        /// Same start-up as BeginGameFromLobby but keeps the current turn and resets
        /// ConsecutiveTurnCount. The view planet is chosen by fallback: the local player's home,
        /// then a planet it controls, then one holding its units, then one held by its team; each
        /// later search runs only while CurrentPlanet is still null.
        /// </summary>
        public void BeginGameAfterFullSync()
        {
            int owner = Game.Instance.LocalPlayerNumber;
            List<Planet> CorePlanets = Game.Instance.planets;
            foreach (Planet planet in CorePlanets)
            {
                if (planet.PlayerHomePlanet == owner)
                {
                    Game.Instance.SetCurrentPlanet(planet);
                    break;
                }
            }
            //if we still don't have one, then look for one that's ours currently
            if (Game.Instance.CurrentPlanet == null)
            {
                foreach (Planet planet in CorePlanets)
                {
                    if (planet.ControllingPlayer == owner)
                    {
                        Game.Instance.SetCurrentPlanet(planet);
                        break;
                    }
                }
            }
            //and what the heck, if we don't even have one then look for one where we have units
            if (Game.Instance.CurrentPlanet == null)
            {
                foreach (Planet planet in CorePlanets)
                {
                    if (planet.Units[owner].Units.Count > 0)
                    {
                        Game.Instance.SetCurrentPlanet(planet);
                        break;
                    }
                }
            }
            //failing that, look for one held by our team
            if (Game.Instance.CurrentPlanet == null)
            {
                foreach (Planet planet in CorePlanets)
                {
                    if (Player.AreSameTeam(owner, planet.ControllingPlayer))
                    {
                        Game.Instance.SetCurrentPlanet(planet);
                        break;
                    }
                }
            }
            Game.Instance.HideAllWindows();
            Application.DoEvents();
            Game.Instance.SetViewportCenteredOnFriendlyUnits();
            Game.Instance.ShowGalaxyView = false;
            Direct3DWrapper.SetZoom(FInt.FromParts(0, 250), true, true, Mat.Zero);
            Direct3DWrapper.SetZoom(Mat.One, false, true, FInt.FromParts(0, 20));
            Game.Instance.SetIsGameOver(false);
            Game.Instance.ShowScore = Game.Instance.GameSettings.ShowScoreByDefault;
            Game.Instance.ConsecutiveTurnCount = 0;
            Game.Instance.SetRunStatus(RunStatus.Running);
            AILoop.Instance.QueueAICommand(AICommand.Create("Clear"));
            AILoop.Instance.SendAllQueuedAICommands(true);
            Application.DoEvents();
            Game.Instance.SendTurnStarting(Game.Instance.Turn, true);
            Game.Instance.ResetLatency();
            DatabaseContent.Update();
            Game.Instance.FreezeGameLoop = false;
        }
        #endregion

        #region Buttons
        /// <summary>
        /// Returns to the start screen after stopping the AI loop; the lobby's game state isn't
        /// cleared here.
        /// </summary>
        public void btnExit_Click(object sender, EventArgs e)
        {
            Game.Instance.PlaySound("TabChange", SoundType.Interface);

            AILoop.Instance.IsAIRunning = false;
            Game.Instance.HideAllWindows();
            AIWar.Windows.StartGame.Instance.Show();
        }

        /// <summary>
        /// A new random seed from 1 to 1999999999 (upper bound exclusive) stays under the
        /// 2000000000 cap in txtMapSeed_TextChanged; setting Text runs that handler, which on the
        /// host clears the map before the regeneration call below.
        /// </summary>
        public void btnNewSeed_Click(object sender, EventArgs e)
        {
            LobbyOptions.Instance.txtMapSeed.Text = Configuration.PermanentRandom.Next(1, 2000000000).ToString();
            Application.DoEvents();
            Lobby.Instance.btnGenerate_Click(null, EventArgs.Empty);
        }

        /// <summary>
        /// Host only: a new planet count discards the current map and generates another; on a
        /// client this handler does nothing.
        /// </summary>
        public void cboPlanetCount_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (Game.Instance.IsGameHost)
            {
                Game.Instance.ClearEntireGame(false, false);
                Lobby.Instance.btnGenerate_Click(null, EventArgs.Empty);
            }
        }

        public void cboMapStyle_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (Game.Instance.IsGameHost)
            {
                Game.Instance.ClearEntireGame(false, false);
                Lobby.Instance.btnGenerate_Click(null, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Last seed accepted by txtMapSeed_TextChanged, used to restore the box; -1 means unset,
        /// and the handler then takes GameSettings.LastMapSeed.
        /// </summary>
        public int pastMapSeedValue = -1;
        /// <summary>
        /// Keeps the seed box to whole numbers up to 2000000000. Text that doesn't parse, including
        /// an empty box, or a value above the cap is replaced by the last accepted seed, which
        /// raises this handler again with valid text; typing 3000000000 restores the previous seed.
        /// A negative value is accepted, but because a value below 0 counts as unset, the next
        /// change reloads the seed from settings. On the host a valid change clears the map without
        /// generating a new one.
        /// </summary>
        public void txtMapSeed_TextChanged(object sender, EventArgs e)
        {
            if (pastMapSeedValue < 0) pastMapSeedValue = Game.Instance.GameSettings.LastMapSeed;
            
            try
            {
                long val = Convert.ToInt64( LobbyOptions.Instance.txtMapSeed.Text );
                if ( val > 2000000000L )
                {
                    LobbyOptions.Instance.txtMapSeed.Text = pastMapSeedValue.ToString();
                    return;
                }
                pastMapSeedValue = Convert.ToInt32( LobbyOptions.Instance.txtMapSeed.Text );
            }
            catch
            {
                LobbyOptions.Instance.txtMapSeed.Text = pastMapSeedValue.ToString();
                return;
            }

            if (Game.Instance.IsGameHost)
                Game.Instance.ClearEntireGame(false, false);
        }

        /// <summary>
        /// Host only: turns the chosen entry of a slot's player list into the Player state. The
        /// type is set to Player first, so a human's own name entry leaves the slot human;
        /// KickPlayer kicks and stops; Open or Closed renames to "???", resets color and handicap,
        /// hides difficulty and releases the slot's planets. An update is sent only when type, name
        /// or AI type changed and IsUpdatingFromData is not set.
        /// </summary>
        public void cboPlayer_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!Game.Instance.IsGameHost) return;

            ComboBox cbo = (ComboBox)sender;
            LobbyPlayer lPlayer = (LobbyPlayer)cbo.Parent;
            int I = Convert.ToInt32(lPlayer.Tag);
            Player p = Game.Instance.players[I];
            PlayerType OriginalType = p.Type;
            string OriginalName = p.Name;
            p.Type = PlayerType.Player;

            if (cbo.Text == Language.Current.GetValue("KickPlayer"))
            {
                Game.Instance.KickPlayer(I);
                return;
            }
            else if (cbo.Text == Language.Current.GetValue("SlotOpen")
                 || cbo.Text == Language.Current.GetValue("SlotClosed"))
            {
                if (cbo.Text == Language.Current.GetValue("SlotOpen"))
                {
                    p.Type = PlayerType.Open;
                }
                else
                {
                    p.Type = PlayerType.Closed;
                }
                p.Name = "???";
                lPlayer.cboColor.SelectedIndex = -1;
                lPlayer.cboHandicap.SelectedIndex = 30;
                lPlayer.cboDifficulty.Visible = false;

                if (Game.Instance.IsGameHost)
                {
                    List<Planet> planets = Game.Instance.planets;
                    foreach (Planet planet in planets)
                    {
                        if (planet.ControllingPlayer == I)
                        {
                            Game.Instance.SendPlanetControlChangeNotice(planet.PlanetNumber, -1);
                        }
                    }
                }
            }

            AIType OriginalAIType = p.AIType;
            // AI entries start with "AI" or AI_PREFIX + "AI". The name inserts the AI's ordinal:
            // if MaximumPlayerCount is 10, slot 8 gives "AI 1 - " and slot 9 "AI 2 - ", followed
            // by the type text, " (" and the difficulty rounded to two places with trailing zeros
            // dropped (7.5, not 7.50), then the localized difficulty suffix.
            if (cbo.Text.StartsWith("AI") || cbo.Text.StartsWith(AI_PREFIX + "AI"))
            {
                p.Type = PlayerType.AI;
                p.AIType = ((PlayerSlot)cbo.SelectedItem).TypeData.AIType;
                p.Name = cbo.Text.Replace("AI - ", "AI " + (1 + p.Number - (Player.MaximumPlayerCount - 2)) + " - ") + " (" + Math.Round(p.AIDifficulty.ToDoubleNonSim(), 2).ToString("0.##") + Language.Current.GetValue("AIDifficulty");
                // An AI left on white is switched to royal blue.
                if (p.Color == Configuration.ColorWhite)
                    p.Color = Configuration.ColorRoyalBlue;
                lPlayer.cboDifficulty.Visible = true;
                lPlayer.cboDifficulty.Enabled = Game.Instance.IsGameHost;
            }
            // Handicap and color are editable for AI slots and the local player's own slot; other
            // humans' values stay visible but locked, while open and closed slots hide them.
            if (p.Type == PlayerType.AI || I == Game.Instance.LocalPlayerNumber)
            {
                lPlayer.cboHandicap.Enabled = true;
                lPlayer.cboHandicap.Visible = true;
                lPlayer.cboColor.Enabled = true;
                lPlayer.cboColor.Visible = true;
            }
            else
            {
                lPlayer.cboHandicap.Enabled = false;
                lPlayer.cboColor.Enabled = false;
                if (p.Type != PlayerType.Player && p.Type != PlayerType.AI)
                {
                    lPlayer.cboHandicap.Visible = false;
                    lPlayer.cboColor.Visible = false;
                }
            }

            if (Game.Instance.IsGameHost && !p.IsUpdatingFromData)
            {
                if (OriginalType != p.Type || OriginalName != p.Name || OriginalAIType != p.AIType)
                    Game.Instance.SendPlayerUpdate(I);
            }
        }

        /// <summary>
        /// Stores the chosen color as ARGB and sends an update only when the value changed and the
        /// change didn't come from UpdatePlayerDisplayFromData. A selection of -1, as set by
        /// SetPregame, is ignored; unlike the player and difficulty handlers this one also runs on
        /// clients.
        /// </summary>
        public void cboColor_SelectedIndexChanged(object sender, EventArgs e)
        {
            ColorComboBox cbo = (ColorComboBox)sender;
            if (cbo.SelectedIndex < 0) return;
            LobbyPlayer lPlayer = (LobbyPlayer)cbo.Parent;
            int I = Convert.ToInt32(lPlayer.Tag);
            Player p = Game.Instance.players[I];
            int OriginalColor = p.Color;
            p.Color = ((System.Drawing.Color)cbo.SelectedItem).ToArgb();

            if (!p.IsUpdatingFromData && OriginalColor != p.Color)
                Game.Instance.SendPlayerUpdate(I);
        }

        /// <summary>
        /// Parses the entry by stripping "+" and "%": "+15%" gives 15, "-20%" gives -20. Updates
        /// follow the same rule as the color handler.
        /// </summary>
        public void cboHandicap_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox cbo = (ComboBox)sender;
            if (cbo.SelectedIndex < 0) return;
            LobbyPlayer lPlayer = (LobbyPlayer)cbo.Parent;
            int I = Convert.ToInt32(lPlayer.Tag);
            Player p = Game.Instance.players[I];
            int OriginalHandicap = p.Handicap;
            p.Handicap = Convert.ToInt32(cbo.SelectedItem.ToString().Replace("+", "").Replace("%", ""));
            if (!p.IsUpdatingFromData && OriginalHandicap != p.Handicap)
                Game.Instance.SendPlayerUpdate(I);
        }

        /// <summary>
        /// Host only; blank or missing entries are ignored, and the text is parsed by
        /// GetDifficultyFromString before comparison with the stored FInt.
        /// </summary>
        public void cboDifficulty_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!Game.Instance.IsGameHost) return;
            ComboBox cbo = (ComboBox)sender;
            if (cbo.SelectedItem == null || cbo.SelectedItem.ToString() == "") return;
            LobbyPlayer lPlayer = (LobbyPlayer)cbo.Parent;
            int I = Convert.ToInt32(lPlayer.Tag);
            Player p = Game.Instance.players[I];
            FInt OriginalDifficulty = p.AIDifficulty;
            p.AIDifficulty = GetDifficultyFromString(cbo.SelectedItem.ToString());
            if (!p.IsUpdatingFromData && OriginalDifficulty != p.AIDifficulty)
                Game.Instance.SendPlayerUpdate(I);
        }

        /// <summary>
        /// The ready box is a Label toggled by click. Clicks are ignored while it is hidden or
        /// during pregame, and a click on another player's box only plays a buzz. For the local
        /// player it flips the label, copies the state to IsReadyToStart and sends a readiness
        /// update when the flag changed.
        /// </summary>
        public void chkReady_Clicked(object sender, EventArgs e)
        {
            Label chk = (Label)sender;
            if (!chk.Visible || IsSettingPregame) return;

            LobbyPlayer lPlayer = (LobbyPlayer)chk.Parent;
            int I = Convert.ToInt32(lPlayer.Tag);
            Player p = Game.Instance.players[I];
            if (p.Number != Game.Instance.LocalPlayerNumber)
            {
                Game.Instance.PlaySound("Buzz", SoundType.Interface);
                return;
            }

            SetReadyChecked(chk, !IsReadyChecked(chk));
            bool OriginalValue = p.IsReadyToStart;
            p.IsReadyToStart = IsReadyChecked(chk);
            if (!p.IsUpdatingFromData && OriginalValue != p.IsReadyToStart)
                Game.Instance.SendReadinessUpdate(I);
        }
        #endregion

        #region DropDown Value Helpers
        /// <summary>
        /// Parses the leading number of a difficulty entry: text from the first space on is
        /// dropped, the part before "." is the integer and the part after it is multiplied by 100
        /// for FInt.FromParts. Example: "7.5 ..." becomes "7.5" and FromParts(7, 500); "4" becomes
        /// FromParts(4, 0). A space at index 0 is not treated as a separator.
        /// </summary>
        public FInt GetDifficultyFromString(string difficultyString)
        {
            if (difficultyString.IndexOf(" ") > 0)
                difficultyString = difficultyString.Substring(0, difficultyString.IndexOf(" "));
            string[] bits = difficultyString.Split('.');
            int IntPart = Convert.ToInt32(bits[0]);
            int DecPart = 0;
            if (bits.Length > 1)
                DecPart = (Convert.ToInt32(bits[1])) * 100;
            return FInt.FromParts(IntPart, DecPart);
        }

        /// <summary>
        /// Ready state lives in the label's Tag as a bool, and the image follows it.
        /// </summary>
        public static void SetReadyChecked(Label chk, bool Checked)
        {
            chk.Tag = Checked;
            if (Checked)
                chk.Image = LobbyPlayer.Ready;
            else
                chk.Image = LobbyPlayer.NotReady;
        }

        /// <summary>
        /// A label whose Tag was never set counts as not ready.
        /// </summary>
        public static bool IsReadyChecked(Label chk)
        {
            if (chk.Tag == null) return false;
            return (bool)chk.Tag;
        }
        #endregion

        #region Genenerate Planets
        /// <summary>
        /// Generates a map from the seed box and planet count. A null sender marks a call from
        /// code, which skips the click sound. An empty box returns silently and a seed that doesn't
        /// parse shows a popup; otherwise readiness is cleared and GenerateMap runs with the
        /// selected style.
        /// </summary>
        public void btnGenerate_Click(object sender, EventArgs e)
        {
            if (sender != null) Game.Instance.PlaySound("TabChange", SoundType.Interface);
            int Seed = 0;
            int NumberOfPlanetsValue = Convert.ToInt32(LobbyOptions.Instance.cboPlanetCount.SelectedItem);
            
            if (LobbyOptions.Instance.txtMapSeed.Text == "") return;
            try
            {
                Seed = Convert.ToInt32(LobbyOptions.Instance.txtMapSeed.Text);
            }
            catch
            {
                Game.Instance.ShowModelessPopup(Language.Current.GetValue("InvalidSeedT"), Language.Current.GetValue("InvalidSeed1"));
                return;
            }
            ClearPlayerReadiness();
            GenerateMap(Seed, NumberOfPlanetsValue, CurrentMapStyle, false);
        }

        /// <summary>
        /// Does nothing during pregame. The host sends planet count, seed and style with
        /// SendLobbyMapUpdate; a client copies them into its own controls, whose handlers do no map
        /// work there because it isn't host. Either way the values are recorded and a MapGenerator
        /// is constructed with them, with IsFirstOnClient passed through.
        /// </summary>
        public void GenerateMap(int MapSeed, int NumberOfPlanets, MapStyle Style, bool IsFirstOnClient)
        {
            if (IsSettingPregame) return;

            Game.Instance.Options.MapStyle = Style;
            
            if (Game.Instance.IsGameHost)
                Game.Instance.SendLobbyMapUpdate(NumberOfPlanets, MapSeed, Style, -1);
            else
            {
                LobbyOptions.Instance.txtMapSeed.Text = MapSeed.ToString();
                LobbyOptions.Instance.cboPlanetCount.SelectedItem = NumberOfPlanets.ToString();
                SetMapStyle(Style);
            }

            LastMapSeed = MapSeed;
            LastNumberOfPlanets = NumberOfPlanets;
            MapGenerator MapGen = new MapGenerator(MapSeed, NumberOfPlanets, Style, IsFirstOnClient);
        }
        #endregion

        #region Planet Mouse Over & MouseUp
        /// <summary>
        /// Scales the click by LobbyScaleZoom into map coordinates and looks for a planet within
        /// Planet.GalaxyRadius. The loop runs from the last planet to the first and each hit
        /// overwrites, so the lowest-indexed planet wins where circles overlap. Only valid start
        /// positions react: left click claims an unowned one, right click releases one the local
        /// player owns; the host sends the change directly, a client requests it.
        /// </summary>
        public void lobbyMap1_MouseUp(object sender, MouseEventArgs e)
        {
            ZenmevelPoint loc = ZenmevelPoint.Create(e.X, e.Y);
            loc.X = (int)Math.Round(loc.X * Direct3DWrapper.LobbyScaleZoom);
            loc.Y = (int)Math.Round(loc.Y * Direct3DWrapper.LobbyScaleZoom);
            Planet selectedPlanet = null;
            int LocalPlayer = Game.Instance.LocalPlayerNumber;
            Planet planet;
            List<Planet> CorePlanets = Game.Instance.planets;
            for (int I = CorePlanets.Count - 1; I >= 0; I--)
            {
                planet = CorePlanets[I];
                if (Mat.ApproxDistanceBetweenPointsFast(loc, planet.GalaxyLocationOriginalCenter, Planet.GalaxyRadius ) <= Planet.GalaxyRadius)
                    selectedPlanet = planet;
            }
            if (selectedPlanet == null) return;
            if (!selectedPlanet.IsValidStartingPosition) return;
            Player Owner = null;
            if (selectedPlanet.ControllingPlayer >= 0) Owner = Game.Instance.players[selectedPlanet.ControllingPlayer];
            if (Game.Instance.IsGameHost)
            {
                if (e.Button == MouseButtons.Left)
                {
                    if (Owner == null)
                    {
                        Game.Instance.SendPlanetControlChangeNotice(selectedPlanet.PlanetNumber, LocalPlayer);
                    }
                }
                else if (e.Button == MouseButtons.Right)
                {
                    if (Owner != null && Owner.Number == LocalPlayer)
                    {
                        Game.Instance.SendPlanetControlChangeNotice(selectedPlanet.PlanetNumber, -1);
                    }
                }
            }
            else
            {
                if (e.Button == MouseButtons.Left)
                {
                    if (Owner == null)
                    {
                        Game.Instance.RequestPlanetControl(selectedPlanet.PlanetNumber, LocalPlayer);
                    }
                }
                else if (e.Button == MouseButtons.Right)
                {
                    if (selectedPlanet.ControllingPlayer == LocalPlayer)
                    {
                        Game.Instance.RequestPlanetControl(selectedPlanet.PlanetNumber, -1);
                    }
                }
            }
            
        }

        /// <summary>
        /// Same hit test as lobbyMap1_MouseUp but from the current cursor; returns null when no
        /// planet is under the cursor or the planet isn't a valid starting position.
        /// </summary>
        public Planet GetMouseOverPlanet()
        {
            ZenmevelPoint loc = MapCursorLocation;
            List<Planet> PlayerPlanets = new List<Planet>();
            Planet selectedPlanet = null;
            int LocalPlayer = Game.Instance.LocalPlayerNumber;
            Planet planet;
            List<Planet> CorePlanets = Game.Instance.planets;
            for (int I = CorePlanets.Count - 1; I >= 0; I--)
            {
                planet = CorePlanets[I];
                if (Mat.ApproxDistanceBetweenPointsFast(loc, planet.GalaxyLocationOriginalCenter, Planet.GalaxyRadius) <= Planet.GalaxyRadius)
                    selectedPlanet = planet;
                if (planet.ControllingPlayer == LocalPlayer)
                    PlayerPlanets.Add(planet);
            }
            if (selectedPlanet == null) return null;
            if (!selectedPlanet.IsValidStartingPosition) return null;
            return selectedPlanet;
        }

        /// <summary>
        /// Cursor position in the main window's client coordinates, scaled by
        /// Direct3DWrapper.LobbyScaleZoom and rounded; a factor of 1.5 maps client point (100, 40)
        /// to (150, 60).
        /// </summary>
        public ZenmevelPoint MapCursorLocation
        {
            get
            {
                Point p = Game.Instance.PointToClient(Cursor.Position);
                ZenmevelPoint loc;
                loc.X = (int)Math.Round(p.X * Direct3DWrapper.LobbyScaleZoom);
                loc.Y = (int)Math.Round(p.Y * Direct3DWrapper.LobbyScaleZoom);
                return loc;
            }
        }
        #endregion

        /// <summary>
        /// Empty messages are dropped. With SendToAllPlayers the text goes to SendLobbyChat and the
        /// local chat box isn't touched here; otherwise it is appended on a new line (no leading
        /// newline when the box is empty) and the box scrolls to the end.
        /// </summary>
        public void AddMessage(string Message, bool SendToAllPlayers)
        {
            if (Message.Length == 0) return;

            if (SendToAllPlayers)
            {
                Game.Instance.SendLobbyChat(Message);
                return;
            }

            if (LobbySidebar.Instance.txtChat.Text.Length > 0)
                LobbySidebar.Instance.txtChat.Text += Environment.NewLine + Message;
            else
                LobbySidebar.Instance.txtChat.Text += Message;
            LobbySidebar.Instance.txtChat.SelectionStart = LobbySidebar.Instance.txtChat.Text.Length;
            LobbySidebar.Instance.txtChat.ScrollToCaret();
        }
        #region Fill/Update Player Slots & Readiness
        /// <summary>
        /// Redraws one slot from its Player data. IsUpdatingFromData stays raised throughout, so
        /// the SelectedIndexChanged handlers these assignments trigger don't send the values back
        /// as updates. Human slots get their name as the only entry; others get the open/closed or
        /// AI list with the matching entry selected. The local slot is fully editable, the host may
        /// edit non-human slots, and another human's slot is read-only, with a KickPlayer entry
        /// added for the host.
        /// </summary>
        public void UpdatePlayerDisplayFromData(int PlayerNumber)
        {
            Player p = Game.Instance.players[PlayerNumber];
            LobbyPlayer lPlayer = LobbyPlayers[PlayerNumber];

            p.IsUpdatingFromData = true;

            lPlayer.cboColor.SetSelectedColor(p.Color );
            // Difficulty is matched by parsing each entry and comparing with the stored FInt; when
            // nothing matches, the previous selection stays.
            for (int I = 0; I < lPlayer.cboDifficulty.Items.Count; I++)
            {
                if (GetDifficultyFromString(lPlayer.cboDifficulty.Items[I].ToString()) == p.AIDifficulty)
                {
                    lPlayer.cboDifficulty.SelectedIndex = I;
                    break;
                }
            }
            SetHandicap(lPlayer, p.Handicap);
            lPlayer.cboPlayer.Items.Clear();
            if (p.Type == PlayerType.Player)
            {
                lPlayer.cboPlayer.Items.Add(" " + p.Name + ((p.IsTrialPlayer || (p.Number == Game.Instance.LocalPlayerNumber && Game.IsTrialMode)) ? Language.Current.GetValue("TrialPlayer") : ""));
                lPlayer.cboPlayer.SelectedIndex = 0;
            }
            else
            {
                FillPlayerSlot(lPlayer.cboPlayer, p.Type == PlayerType.AI);
                switch (p.Type)
                {
                    case PlayerType.Open:
                        lPlayer.cboPlayer.SelectedIndex = 0;
                        break;
                    case PlayerType.Closed:
                        // Closed is index 1 because FillPlayerSlot adds Open first and Closed
                        // second.
                        lPlayer.cboPlayer.SelectedIndex = 1;
                        break;
                    case PlayerType.AI:
                        SetAIType(lPlayer, p.AIType);
                        break;
                }
            }

            lPlayer.cboDifficulty.Visible = p.Type == PlayerType.AI;
            lPlayer.cboDifficulty.Enabled = Game.Instance.IsGameHost;
            if (p.Number == Game.Instance.LocalPlayerNumber)
            {
                lPlayer.chkReady.Visible = true;
                lPlayer.cboHandicap.Enabled = true;
                lPlayer.cboHandicap.Visible = true;
                lPlayer.cboColor.Enabled = true;
                lPlayer.cboColor.Visible = true;
                lPlayer.cboPlayer.Enabled = true;
            }
            else
            {
                if (Game.Instance.IsGameHost && p.Type != PlayerType.Player)
                {
                    lPlayer.chkReady.Visible = false;
                    lPlayer.cboHandicap.Enabled = true;
                    lPlayer.cboColor.Enabled = true;
                    lPlayer.cboPlayer.Enabled = true;
                    lPlayer.cboDifficulty.Enabled = true;
                }
                else
                {
                    lPlayer.chkReady.Visible = p.Type == PlayerType.Player;
                    lPlayer.cboHandicap.Enabled = false;
                    lPlayer.cboColor.Enabled = false;
                    lPlayer.cboPlayer.Enabled = Game.Instance.IsGameHost;
                    if (Game.Instance.IsGameHost && p.Type == PlayerType.Player)
                    {
                        lPlayer.cboPlayer.Items.Add(Language.Current.GetValue("KickPlayer"));
                    }
                }
                if (p.Type != PlayerType.Player && p.Type != PlayerType.AI)
                {
                    lPlayer.cboHandicap.Visible = false;
                    lPlayer.cboColor.Visible = false;
                }
                else
                {
                    lPlayer.cboHandicap.Visible = true;
                    lPlayer.cboColor.Visible = true;
                }
            }
            // Any refresh outside pregame while the lobby shows also clears readiness, subject to
            // ClearPlayerReadiness's own host and player-count checks.
            if (!IsSettingPregame && Visible)
                ClearPlayerReadiness();

            Application.DoEvents();
            
            p.IsUpdatingFromData = false;
        }

        /// <summary>
        /// Copies the stored ready flag into the slot's label image and Tag.
        /// </summary>
        public void UpdatePlayerReadinessFromData(int PlayerNumber)
        {
            Player p = Game.Instance.players[PlayerNumber];
            LobbyPlayer lPlayer = LobbyPlayers[PlayerNumber];

            SetReadyChecked(lPlayer.chkReady, p.IsReadyToStart);

            Application.DoEvents();
        }

        /// <summary>
        /// Host-only reset of all ready flags after a setting changes. It does nothing during
        /// pregame, while the lobby is hidden, or with fewer than two humans, so a lone host stays
        /// ready. Each player that was ready is set not ready and a readiness update is sent for
        /// it.
        /// </summary>
        public void ClearPlayerReadiness()
        {
            if (IsSettingPregame || !Visible || !Game.Instance.IsGameHost) return;

            int PlayerCount = 0;
            foreach (Player p in Game.Instance.players)
            {
                if (p.Type == PlayerType.Player) PlayerCount++;
            }
            if (PlayerCount < 2) return;

            foreach (Player p in Game.Instance.players)
            {
                if (p.IsReadyToStart)
                {
                    p.IsReadyToStart = false;
                    Game.Instance.SendReadinessUpdate(p.Number, -1, true);
                }
            }
        }

        /// <summary>
        /// Selects the entry whose text is the handicap with sign and "%": 10 gives "+10%", 0 gives
        /// "+0%", -5 gives "-5%". When nothing matches, index 30 is selected in gray; otherwise
        /// index 30 is gray, lower indices pink and higher yellow. Items are read as strings, and
        /// readiness is cleared afterwards.
        /// </summary>
        public void SetHandicap(LobbyPlayer lPlayer, int Handicap)
        {
            string ShouldBe = (Handicap >= 0 ? "+" : "") + Handicap.ToString() + "%";
            int Index = 0;
            foreach (string s in lPlayer.cboHandicap.Items)
            {
                if (s == ShouldBe) break;
                Index++;
            }
            if (Index >= lPlayer.cboHandicap.Items.Count)
            {
                lPlayer.cboHandicap.SelectedIndex = 30;
                lPlayer.cboHandicap.ForeColor = Color.Gray; 
            }
            else
            {
                lPlayer.cboHandicap.SelectedIndex = Index;
                if (Index == 30)
                    lPlayer.cboHandicap.ForeColor = Color.Gray;
                else if (Index < 30)
                    lPlayer.cboHandicap.ForeColor = Color.Pink;
                else
                    lPlayer.cboHandicap.ForeColor = Color.Yellow;
            }
            ClearPlayerReadiness();
        }

        /// <summary>
        /// Returns AIType.None when nothing valid is selected, otherwise the selected entry's AI
        /// type; it is meant for AI slot lists, whose entries all carry TypeData.
        /// </summary>
        public AIType GetAIType(LobbyPlayer lPlayer)
        {
            if (lPlayer.cboPlayer.SelectedIndex < 0 || lPlayer.cboPlayer.SelectedIndex >= lPlayer.cboPlayer.Items.Count) return AIType.None;
            return ((PlayerSlot)lPlayer.cboPlayer.Items[lPlayer.cboPlayer.SelectedIndex]).TypeData.AIType;
        }

        /// <summary>
        /// Linear search for the first entry with the given type; on a miss index 0 is selected, so
        /// the slot keeps a selection either way.
        /// </summary>
        public bool SetAIType(LobbyPlayer lPlayer, AIType Type)
        {
            int Index = 0;
            for (; Index < lPlayer.cboPlayer.Items.Count; Index++)
            {
                if (((PlayerSlot)lPlayer.cboPlayer.Items[Index]).TypeData.AIType == Type) break;
            }
            if (Index < lPlayer.cboPlayer.Items.Count)
            {
                lPlayer.cboPlayer.SelectedIndex = Index;
                return true;
            }
            else
            {
                lPlayer.cboPlayer.SelectedIndex = 0;
                return false; //onus is on the caller to go ahead and set something else as the selected index
            }
        }

        /// <summary>
        /// AI lists come from AITypeData's working list, with random types left unprefixed; if the
        /// working list is empty an Entrenched_Homeworlder entry is added so the slot still has a
        /// choice. Other slots get exactly two entries, Open at index 0 and Closed at index 1.
        /// </summary>
        public void FillPlayerSlot(ComboBox Player, bool IsForAI)
        {
            if (IsForAI)
            {
                AITypeData.FillWorkingList(true, true, true, true, false, true);
                foreach (AITypeData TypeData in AITypeData.WorkingList)
                {
                    Player.Items.Add(new PlayerSlot(!TypeData.IsRandom, TypeData));
                }
                if (AITypeData.WorkingList.Count == 0)
                {
                    AITypeData TypeData = AITypeData.Dictionary[AIType.Entrenched_Homeworlder];
                    Player.Items.Add(new PlayerSlot(!TypeData.IsRandom, TypeData));
                }
            }
            else
            {
                Player.Items.Add(new PlayerSlot(Language.Current.GetValue("SlotOpen")));
                Player.Items.Add(new PlayerSlot(Language.Current.GetValue("SlotClosed")));
            }
        }
        #endregion

        /// <summary>
        /// The entry box is cleared, the local player's name and a colon are put in front, and the
        /// line is sent to every player.
        /// </summary>
        public void btnChatSend_Click(object sender, EventArgs e)
        {
            Game.Instance.PlaySound("TabChange", SoundType.Interface);

            string Message = LobbySidebar.Instance.txtChatEntry.Text;
            LobbySidebar.Instance.txtChatEntry.Text = "";
            Message = Game.Instance.players[Game.Instance.LocalPlayerNumber].Name + ": " + Message;
            AddMessage(Message, true);
        }
        /// <summary>
        /// Return sends non-empty text; the key is marked handled and suppressed even when the box
        /// is empty, so the keystroke never reaches the text box.
        /// </summary>
        public void txtChatEntry_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Return || e.KeyData == Keys.Return)
            {
                if (LobbySidebar.Instance.txtChatEntry.Text.Length > 0)
                {
                    Lobby.Instance.btnChatSend_Click(sender, e);
                }
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
        }
        #region AI and Option Settings & Encoders
        /// <summary>
        /// Host only: maps the selected localized text to a fog type, stores it and sends the
        /// options. Text matching none of the four strings throws. The send also happens during
        /// pregame; only the readiness reset is skipped then.
        /// </summary>
        public void cboVisibility_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (Game.Instance.IsGameHost)
            {
                FogOfWarType FogOfWar;
                string Selection = LobbyOptions.Instance.cboVisibility.SelectedItem.ToString();
                if (Selection == Language.Current.GetValue("CompleteVis"))
                {
                    FogOfWar = FogOfWarType.None;
                }
                else if (Selection == Language.Current.GetValue("PlanetColorVis"))
                {
                    FogOfWar = FogOfWarType.PlanetOwnershipAlwaysVisible;
                }
                else if (Selection == Language.Current.GetValue("FullFogVis"))
                {
                    FogOfWar = FogOfWarType.Full;
                }
                else if (Selection == Language.Current.GetValue("ExtraFogVis"))
                {
                    FogOfWar = FogOfWarType.Extra;
                }
                else
                    throw new Exception("Invalid Visibility Option");
                Game.Instance.Options.FowType = FogOfWar;
                Game.Instance.SendLobbyGameOptionsUpdate();

                if (!IsSettingPregame) ClearPlayerReadiness();
            }
        }

        /// <summary>
        /// Stores the type and selects index 3 for Extra, 2 Full, 1 PlanetOwnershipAlwaysVisible
        /// and 0 None, the order filled in Initialize; any other value throws. When the index
        /// changes on the host, cboVisibility_SelectedIndexChanged stores the same type again and
        /// sends it.
        /// </summary>
        public void SetFowType(FogOfWarType FowType)
        {
            Game.Instance.Options.FowType = FowType;
            switch (FowType)
            {
                case FogOfWarType.Extra:
                    LobbyOptions.Instance.cboVisibility.SelectedIndex = 3;
                    break;
                case FogOfWarType.Full:
                    LobbyOptions.Instance.cboVisibility.SelectedIndex = 2;
                    break;
                case FogOfWarType.PlanetOwnershipAlwaysVisible:
                    LobbyOptions.Instance.cboVisibility.SelectedIndex = 1;
                    break;
                case FogOfWarType.None:
                    LobbyOptions.Instance.cboVisibility.SelectedIndex = 0;
                    break;
                default:
                    throw new Exception("Invalid value in SetFowType");
            }
            if (!IsSettingPregame) ClearPlayerReadiness();
        }

        /// <summary>
        /// Host only: rebuilds Options.AIMods from the ticked boxes, matching each box's text with
        /// the localized name of each AIModifier from None up to Count, exclusive; a box with no
        /// match adds nothing.
        /// </summary>
        public void cboAIModifier_ItemCheck(object sender, EventArgs e)
        {
            if (Game.Instance.IsGameHost)
            {
                Game.Instance.Options.AIMods.Clear();
                List<CheckBox> Items = LobbyOptions.Instance.cboAIModifier.GetCheckedItems();
                foreach (CheckBox item in Items)
                {                    
                    for (AIModifier mod = AIModifier.None; mod < AIModifier.Count; mod++)
                    {
                        if (item.Text == Language.CurrentAIMods.GetValue(mod.ToString()))
                        {
                            Game.Instance.Options.AIMods[mod] = true;
                            break;
                        }
                    }
                }
                Game.Instance.SendLobbyGameOptionsUpdate();

                if (!IsSettingPregame) ClearPlayerReadiness();
            }
        }

        /// <summary>
        /// Two entry points that tell the shared helper which AI's plots changed.
        /// </summary>
        public void cboFirstAIPlayerPlot_ItemCheck(object sender, EventArgs e) { AIPlot_ItemCheck_helper(sender, e, true); }
        public void cboSecondAIPlayerPlot_ItemCheck(object sender, EventArgs e) { AIPlot_ItemCheck_helper(sender, e, false); }
        /// <summary>
        /// The flag picks both the list and the Options dictionary; ticked boxes are matched with
        /// plots from Avenger up to CountFree, exclusive, by localized name, and the rebuilt set is
        /// sent to everyone.
        /// </summary>
        public void AIPlot_ItemCheck_helper(object sender, EventArgs e, bool IsForFirstAIPlayer)
        {
            if (Game.Instance.IsGameHost)
            {
                CheckedListbox cbo = IsForFirstAIPlayer ? LobbyOptions.Instance.cboFirstAIPlayerPlot : LobbyOptions.Instance.cboSecondAIPlayerPlot;
                Dictionary<AIPlot, bool> Plots = IsForFirstAIPlayer ? Game.Instance.Options.FirstAIPlayerPlots : Game.Instance.Options.SecondAIPlayerPlots;
                Plots.Clear();
                List<CheckBox> Items = cbo.GetCheckedItems();
                foreach (CheckBox item in Items)
                {
                    for (AIPlot plot = AIPlot.Avenger; plot < AIPlot.CountFree; plot++)
                    {
                        if (item.Text == Language.CurrentAIPlots.GetValue(plot.ToString()))
                        {
                            Plots[plot] = true;
                            break;
                        }
                    }
                }
                Game.Instance.SendLobbyGameOptionsUpdate();

                if (!IsSettingPregame) ClearPlayerReadiness();
            }
        }
         
        /// <summary>
        /// Matches ticked names against AIMinorFactionData.List, the full list, so a checked
        /// faction is stored even if it has since left the working list; StartGame prunes those.
        /// </summary>
        public void cboMinorFactions_ItemCheck(object sender, EventArgs e)
        {
            if (Game.Instance.IsGameHost)
            {
                Game.Instance.Options.AIMinorFactions.Clear();
                List<CheckBox> Items = LobbyOptions.Instance.cboMinorFactions.GetCheckedItems();
                foreach (CheckBox item in Items)
                {
                    foreach (AIMinorFactionData mod in AIMinorFactionData.List)
                    {
                        if (item.Text == mod.Name)
                        {
                            Game.Instance.Options.AIMinorFactions[mod.Type] = true;
                            break;
                        }
                    }
                }
                Game.Instance.SendLobbyGameOptionsUpdate();

                if (!IsSettingPregame) ClearPlayerReadiness();
            }
        }

        /// <summary>
        /// Rebuilds EnabledExpansions from the ticks, matching names for 1 to MaxExpansionNumber.
        /// Outside pregame it also regenerates the map and refreshes the AI type and minor faction
        /// lists.
        /// </summary>
        public void cboExpansions_ItemCheck(object sender, EventArgs e)
        {
            if (Game.Instance.IsGameHost)
            {
                Game.Instance.Options.EnabledExpansions.Clear();
                List<CheckBox> Items = LobbyOptions.Instance.cboExpansions.GetCheckedItems();
                foreach (CheckBox item in Items)
                {
                    for (int I = 1; I <= Game.Instance.MaxExpansionNumber; I++)
                    {
                        if (item.Text == Language.Current.GetValue("Expansion" + I + "NamePart"))
                        {
                            Game.Instance.Options.EnabledExpansions[I] = true;
                            break;
                        }
                    }
                }
                Game.Instance.SendLobbyGameOptionsUpdate();

                if (!IsSettingPregame)
                {
                    Lobby.Instance.btnGenerate_Click(null, EventArgs.Empty);
                    ClearPlayerReadiness();
                    ResetAIPlayerDropdowns();
                    ResetMinorAITypes();
                }
            }
        }

        /// <summary>
        /// A missing or non-numeric selection falls back to 1, the same default
        /// SetAutoAIProgressAmount selects when a value isn't listed.
        /// </summary>
        public void cboAIProgressAmount_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (Game.Instance.IsGameHost)
            {
                int i = 1;
                try { i = Convert.ToInt32(LobbyOptions.Instance.cboAIProgressAmount.SelectedItem); }
                catch { }
                Game.Instance.Options.AutoAIProgressAmount = i;
                Game.Instance.SendLobbyGameOptionsUpdate();

                if (!IsSettingPregame) ClearPlayerReadiness();
            }
        }

        /// <summary>
        /// A missing or non-numeric selection falls back to 30, matching SetAutoAIProgressMinutes'
        /// default.
        /// </summary>
        public void cboAIProgressMinutes_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (Game.Instance.IsGameHost)
            {
                int i = 30;
                try { i = Convert.ToInt32(LobbyOptions.Instance.cboAIProgressMinutes.SelectedItem); }
                catch { }
                Game.Instance.Options.AutoAIProgressMinutes = i;
                Game.Instance.SendLobbyGameOptionsUpdate();

                if (!IsSettingPregame) ClearPlayerReadiness();
            }
        }

        /// <summary>
        /// Optionally replaces Options.AIMods with the given keys, then ticks each box whose
        /// modifier is a key. Only ContainsKey is tested, so a modifier mapped to false still
        /// counts as chosen.
        /// </summary>
        public void SetAIModifier(Dictionary<AIModifier, bool> AIMods, bool SetOptions)
        {
            if (SetOptions)
            {
                Game.Instance.Options.AIMods.Clear();
                foreach (AIModifier mod in AIMods.Keys)
                {
                    Game.Instance.Options.AIMods[mod] = true;
                }
            }

            CheckBox item;
            for (int Index = 0; Index < LobbyOptions.Instance.cboAIModifier.Controls.Count; Index++)
            {
                item = (CheckBox)LobbyOptions.Instance.cboAIModifier.Controls[Index];
                for (AIModifier mod = AIModifier.None; mod < AIModifier.Count; mod++)
                {
                    if (item.Text == Language.CurrentAIMods.GetValue(mod.ToString()))
                    {
                        LobbyOptions.Instance.cboAIModifier.SetItemChecked(Index, AIMods.ContainsKey(mod));
                        break;
                    }
                }
            }

            if (!IsSettingPregame) ClearPlayerReadiness();
        }

        /// <summary>
        /// Same as SetAIModifier for one AI's plots; ForFirstAIPlayer picks both the list and the
        /// Options dictionary, and only key presence decides a tick.
        /// </summary>
        public void SetAIPlot(Dictionary<AIPlot, bool> AIPlots, bool ForFirstAIPlayer, bool SetOptions)
        {
            CheckedListbox cbo = ForFirstAIPlayer ? LobbyOptions.Instance.cboFirstAIPlayerPlot : LobbyOptions.Instance.cboSecondAIPlayerPlot;
            Dictionary<AIPlot, bool> Plots = ForFirstAIPlayer ? Game.Instance.Options.FirstAIPlayerPlots : Game.Instance.Options.SecondAIPlayerPlots;
            if (SetOptions)
            {
                Plots.Clear();
                foreach (AIPlot plot in AIPlots.Keys)
                {
                    Plots[plot] = true;
                }
            }

            CheckBox item;
            for (int Index = 0; Index < cbo.Controls.Count; Index++)
            {
                item = (CheckBox)cbo.Controls[Index];
                for (AIPlot plot = AIPlot.Avenger; plot < AIPlot.CountFree; plot++)
                {
                    if (item.Text == Language.CurrentAIPlots.GetValue(plot.ToString()))
                    {
                        cbo.SetItemChecked(Index, AIPlots.ContainsKey(plot));
                        break;
                    }
                }
            }

            if (!IsSettingPregame) ClearPlayerReadiness();
        }

        /// <summary>
        /// Optionally replaces Options.AIMinorFactions, then ticks each listed faction whose type
        /// is a key, matching boxes to factions by Name.
        /// </summary>
        public void SetAIMinorFaction(Dictionary<AIMinorFaction, bool> AIMinorFactions, bool SetOptions)
        {
            CheckBox item;
            if (SetOptions)
            {
                Game.Instance.Options.AIMinorFactions.Clear();
                foreach (AIMinorFaction mod in AIMinorFactions.Keys)
                {
                    Game.Instance.Options.AIMinorFactions[mod] = true;
                }
            }
            for (int Index = 0; Index < LobbyOptions.Instance.cboMinorFactions.Controls.Count; Index++)
            {
                item = (CheckBox)LobbyOptions.Instance.cboMinorFactions.Controls[Index];
                foreach (AIMinorFactionData mod in AIMinorFactionData.List)
                {
                    if (item.Text == mod.Name)
                    {
                        LobbyOptions.Instance.cboMinorFactions.SetItemChecked(Index, AIMinorFactions.ContainsKey(mod.Type));
                        break;
                    }
                }
            }

            if (!IsSettingPregame) ClearPlayerReadiness();
        }

        /// <summary>
        /// Optionally replaces Options.EnabledExpansions, then ticks entries by expansion number.
        /// The AI and faction lists are refreshed only outside pregame with the lobby visible.
        /// </summary>
        public void SetEnabledExpansions(Dictionary<int, bool> EnabledExpansions, bool SetOptions)
        {
            if (SetOptions)
            {
                Game.Instance.Options.EnabledExpansions.Clear();
                foreach (int mod in EnabledExpansions.Keys)
                {
                    Game.Instance.Options.EnabledExpansions[mod] = true;
                }
            }

            CheckBox item;
            for (int Index = 0; Index < LobbyOptions.Instance.cboExpansions.Controls.Count; Index++)
            {
                item = (CheckBox)LobbyOptions.Instance.cboExpansions.Controls[Index];
                for (int I = 1; I <= Game.Instance.MaxExpansionNumber; I++)
                {
                    if (item.Text == Language.Current.GetValue("Expansion" + I + "NamePart"))
                    {
                        LobbyOptions.Instance.cboExpansions.SetItemChecked(Index, EnabledExpansions.ContainsKey(I));
                        break;
                    }
                }
            }

            if (!IsSettingPregame && Visible)
            {
                ClearPlayerReadiness();
                ResetAIPlayerDropdowns();
                ResetMinorAITypes();
            }
        }

        /// <summary>
        /// Stores the amount and selects the item whose text equals it. If none matches, the item
        /// "1" is selected, or index 0 when there is no "1": amount 3 with items 1, 2, 5 selects
        /// "1".
        /// </summary>
        public void SetAutoAIProgressAmount(int Amount)
        {
            Game.Instance.Options.AutoAIProgressAmount = Amount;
            int DefaultAutoProgress = 0;
            bool SetAlready = false;
            for (int Index = 0; Index < LobbyOptions.Instance.cboAIProgressAmount.Items.Count; Index++)
            {
                if (LobbyOptions.Instance.cboAIProgressAmount.Items[Index].ToString() == Amount.ToString())
                {
                    LobbyOptions.Instance.cboAIProgressAmount.SelectedIndex = Index;
                    SetAlready = true;
                    break;
                }
                else if (LobbyOptions.Instance.cboAIProgressAmount.Items[Index].ToString() == "1")
                    DefaultAutoProgress = Index;
            }
            if (!SetAlready)
                LobbyOptions.Instance.cboAIProgressAmount.SelectedIndex = DefaultAutoProgress;

            if (!IsSettingPregame) ClearPlayerReadiness();
        }

        /// <summary>
        /// Same as SetAutoAIProgressAmount with "30" as the fallback item.
        /// </summary>
        public void SetAutoAIProgressMinutes(int Minutes)
        {
            Game.Instance.Options.AutoAIProgressMinutes = Minutes;
            int DefaultAutoProgress = 0;
            bool SetAlready = false;
            for (int Index = 0; Index < LobbyOptions.Instance.cboAIProgressMinutes.Items.Count; Index++)
            {
                if (LobbyOptions.Instance.cboAIProgressMinutes.Items[Index].ToString() == Minutes.ToString())
                {
                    LobbyOptions.Instance.cboAIProgressMinutes.SelectedIndex = Index;
                    SetAlready = true;
                    break;
                }
                else if (LobbyOptions.Instance.cboAIProgressMinutes.Items[Index].ToString() == "30")
                    DefaultAutoProgress = Index;
            }
            if (!SetAlready)
                LobbyOptions.Instance.cboAIProgressMinutes.SelectedIndex = DefaultAutoProgress;

            if (!IsSettingPregame) ClearPlayerReadiness();
        }

        /// <summary>
        /// Host only: index 0, 1 and 2 map to Simple, Normal and Complex; any other index,
        /// including -1, throws. The choice is sent and the map regenerated.
        /// </summary>
        public void cboAvailableShips_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (Game.Instance.IsGameHost)
            {
                ShipDifficulty DifficultyLevel;
                switch (LobbyOptions.Instance.cboAvailableShips.SelectedIndex)
                {
                    case 0:
                        DifficultyLevel = ShipDifficulty.Simple;
                        break;
                    case 1:
                        DifficultyLevel = ShipDifficulty.Normal;
                        break;
                    case 2:
                        DifficultyLevel = ShipDifficulty.Complex;
                        break;
                    default:
                        throw new Exception("Invalid Available Ships Option");
                }
                Game.Instance.Options.AvailableShips = DifficultyLevel;
                Game.Instance.SendLobbyGameOptionsUpdate();
                Lobby.Instance.btnGenerate_Click(null, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Reverse of the ships handler; any other value throws. On the host the selection change
        /// also runs that handler, whose map request GenerateMap ignores during pregame.
        /// </summary>
        public void SetAvailableShips(ShipDifficulty AvailableShips)
        {
            Game.Instance.Options.AvailableShips = AvailableShips;
            switch (AvailableShips)
            {
                case ShipDifficulty.Simple:
                    LobbyOptions.Instance.cboAvailableShips.SelectedIndex = 0;
                    break;
                case ShipDifficulty.Normal:
                    LobbyOptions.Instance.cboAvailableShips.SelectedIndex = 1;
                    break;
                case ShipDifficulty.Complex:
                    LobbyOptions.Instance.cboAvailableShips.SelectedIndex = 2;
                    break;
                default:
                    throw new Exception("Invalid value in SetAvailableShips");
            }
            if (!IsSettingPregame && Visible)
            {
                Lobby.Instance.btnGenerate_Click(null, EventArgs.Empty);
                ClearPlayerReadiness();
            }
        }

        /// <summary>
        /// Host only: index 0 is Normal and 1 FastAndDangerous; Game.combat is reinitialized with
        /// the renderer when it exists, then the options are sent.
        /// </summary>
        public void cboCombatStyle_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (Game.Instance.IsGameHost)
            {
                CombatStyle CombatStyle;
                switch (LobbyOptions.Instance.cboCombatStyle.SelectedIndex)
                {
                    case 0:
                        CombatStyle = CombatStyle.Normal;
                        break;
                    case 1:
                        CombatStyle = CombatStyle.FastAndDangerous;
                        break;
                    default:
                        throw new Exception("Invalid Combat Style Option :" + LobbyOptions.Instance.cboAvailableShips.SelectedIndex );
                }
                Game.Instance.Options.CurrentCombatStyle = CombatStyle;
                if (Game.combat != null)
                {
                    Game.combat.InitializeType(Game.Instance.renderer);
                }
                Game.Instance.SendLobbyGameOptionsUpdate();
            }
        }

        /// <summary>
        /// Stores the style and reinitializes combat before selecting its index; any other style
        /// throws.
        /// </summary>
        public void SetCombatStyle(CombatStyle Style)
        {
            Game.Instance.Options.CurrentCombatStyle = Style;
            if (Game.combat != null)
            {
                Game.combat.InitializeType(Game.Instance.renderer);
            }
            switch (Style)
            {
                case CombatStyle.Normal:
                    LobbyOptions.Instance.cboCombatStyle.SelectedIndex = 0;
                    break;
                case CombatStyle.FastAndDangerous:
                    LobbyOptions.Instance.cboCombatStyle.SelectedIndex = 1;
                    break;
                default:
                    throw new Exception("Invalid value in SetCombatStyle");
            }
            if (!IsSettingPregame && Visible) ClearPlayerReadiness();
        }

        /// <summary>
        /// Selects the first entry with this style; when none exists, as for a style removed in
        /// Initialize, the selection stays while Options.MapStyle still takes the value.
        /// </summary>
        public void SetMapStyle(MapStyle Style)
        {
            Game.Instance.Options.MapStyle = Style;
            foreach (MapStyleEntry item in LobbyOptions.Instance.cboMapStyle.Items)
            {
                if (item.Style == Style)
                {
                    LobbyOptions.Instance.cboMapStyle.SelectedItem = item;
                    break;
                }
            }
            if (!IsSettingPregame && Visible)
            {
                ClearPlayerReadiness();
            }
        }

        /// <summary>
        /// Host only and outside pregame: copies all eleven boxes into Options whichever one
        /// changed, sends them and regenerates the map.
        /// </summary>
        public void chkGameOption_CheckedChanged(object sender, EventArgs e)
        {
            if (Game.Instance.IsGameHost)
            {
                if (IsSettingPregame) return;
                Game.Instance.Options.HasAstroTrains = LobbyOptions.Instance.chkAstroTrains.Checked;
                Game.Instance.Options.HasCloaking = LobbyOptions.Instance.chkCloaking.Checked;
                Game.Instance.Options.HasTeleporting = LobbyOptions.Instance.chkTeleporting.Checked;
                Game.Instance.Options.HasHeavyDefense = LobbyOptions.Instance.chkHeavyDefense.Checked;
                Game.Instance.Options.HasMines = LobbyOptions.Instance.chkMines.Checked;
                Game.Instance.Options.HasParasites = LobbyOptions.Instance.chkParasites.Checked;
                Game.Instance.Options.HasStarships = LobbyOptions.Instance.chkStarships.Checked;
                Game.Instance.Options.HasTurrets = LobbyOptions.Instance.chkTurrets.Checked;
                Game.Instance.Options.HasTractorBeams = LobbyOptions.Instance.chkTractorBeams.Checked;
                Game.Instance.Options.EnableCheats = LobbyOptions.Instance.chkEnableCheats.Checked;
                Game.Instance.Options.ShowsNonScoutedWormholeLinks = LobbyOptions.Instance.chkShowsNonScoutedWormholeLinks.Checked;
                Game.Instance.SendLobbyGameOptionsUpdate();
                Lobby.Instance.btnGenerate_Click(null, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Copies Options into the eleven boxes. Outside pregame on the host, each box whose state
        /// changes raises chkGameOption_CheckedChanged, which sends and regenerates on its own;
        /// Regenerate adds one more regeneration when the lobby is visible.
        /// </summary>
        public void SetGameOptionCheckboxes(bool Regenerate)
        { 
            LobbyOptions.Instance.chkAstroTrains.Checked = Game.Instance.Options.HasAstroTrains;
            LobbyOptions.Instance.chkCloaking.Checked = Game.Instance.Options.HasCloaking;
            LobbyOptions.Instance.chkTeleporting.Checked = Game.Instance.Options.HasTeleporting;
            LobbyOptions.Instance.chkHeavyDefense.Checked = Game.Instance.Options.HasHeavyDefense;
            LobbyOptions.Instance.chkMines.Checked = Game.Instance.Options.HasMines;
            LobbyOptions.Instance.chkParasites.Checked = Game.Instance.Options.HasParasites;
            LobbyOptions.Instance.chkStarships.Checked = Game.Instance.Options.HasStarships;
            LobbyOptions.Instance.chkTurrets.Checked = Game.Instance.Options.HasTurrets;
            LobbyOptions.Instance.chkTractorBeams.Checked = Game.Instance.Options.HasTractorBeams;
            LobbyOptions.Instance.chkEnableCheats.Checked = Game.Instance.Options.EnableCheats;
            LobbyOptions.Instance.chkShowsNonScoutedWormholeLinks.Checked = Game.Instance.Options.ShowsNonScoutedWormholeLinks;

            if ( !IsSettingPregame && Visible )
            {
                if (Regenerate) Lobby.Instance.btnGenerate_Click(null, EventArgs.Empty);
                ClearPlayerReadiness();
            }
        }
        #endregion
        #region Minimize Button
        /// <summary>
        /// Minimizes the main game window; lobby state is untouched.
        /// </summary>
        public void btnMinimize_Click(object sender, EventArgs e)
        {
            Game.Instance.WindowState = System.Windows.Forms.FormWindowState.Minimized;
        }
        #endregion
    }
}
