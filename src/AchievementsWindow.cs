/*
 * Shows a two-tab window: one tab lists the current profile's best map results in a grid, and the
 * other lists the displayable achievements with their completion state and summary counts.
 * SubclassInit builds a row of tab buttons and then opens a unioned area. Each tab's controls are
 * recorded in tabSpecificControls through StartAddingControlsToTab and AddControlToCurrentTab. The
 * achievements grid is built first so that its width can size the high-scores grid. Showing the
 * window or switching tabs hides every recorded control, shows only the chosen tab's list and
 * rebuilds that tab's grid from the profile, so the grid reflects the data at that moment.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AchievementsWindow : AbstractZenmevelWindow
{
    /// <summary>
    /// Length is a count, not a tab: it sizes tabButtons and bounds the button loop in
    /// SubclassInit. A new tab placed before it gets a button automatically, but it also needs
    /// controls registered in SubclassInit, or the dictionary lookup in ShowElementsForTab throws
    /// KeyNotFoundException.
    /// </summary>
    public enum AchievementsWindowTab
    {
        AllTimeHighScores,
        Achievements,
        Length
    }

    #region static properties
    /// <summary>
    /// The value 20 is used here as the minimum row height, the minimum high-score column width and
    /// the summary label's height.
    /// </summary>
    private const int MAXIMUM_HIGH_SCORES_TO_SHOW = 20;
    /// <summary>
    /// Both grids share this height so the two tabs occupy the same vertical space.
    /// </summary>
    private const int GRID_HEIGHT = 395;
    public const AchievementsWindowTab DEFAULT_TAB = AchievementsWindowTab.AllTimeHighScores;
    #endregion

    #region private properties
    /// <summary>
    /// Holds the tab whose controls are visible. Before anything assigns it, it holds the enum's
    /// zero value, AllTimeHighScores.
    /// </summary>
    private AchievementsWindowTab currentTab;
    /// <summary>
    /// Only meaningful while SubclassInit is registering controls; AddControlToCurrentTab appends
    /// to this tab's list.
    /// </summary>
    private AchievementsWindowTab tabCurrentlyAddingControlsTo;
    /// <summary>
    /// Indexed by the tab's integer value, so slot 0 is the AllTimeHighScores button and slot 1 is
    /// the Achievements button.
    /// </summary>
    private readonly ZenmevelButton[] tabButtons = new ZenmevelButton[(int)AchievementsWindowTab.Length];
    private ZenmevelGrid allTimeHighScoreGrid;
    /// <summary>
    /// Keys are created by StartAddingControlsToTab; ShowElementsForTab assumes the requested tab
    /// has an entry.
    /// </summary>
    private Dictionary<AchievementsWindowTab, List<AbstractZenmevelControl>> tabSpecificControls = new Dictionary<AchievementsWindowTab, List<AbstractZenmevelControl>>();
    private ZenmevelGrid achievementsGrid;
    private ZenmevelLabel achievementsSummaryLabel;
    private ZenmevelButton closeButton;
    #endregion
    /// <summary>
    /// The constructor is private so that the static Instance is the window's only object; it
    /// disables dragging and hides the game HUD while the window is shown.
    /// </summary>
    private AchievementsWindow()
        : base(WindowOrderTier.Bottom)
    {
        this.AllowsDragging = false;
        this.SuppressesGameHUD = true;
    }

    #region public static instance
    public static AchievementsWindow Instance = new AchievementsWindow();
    #endregion

    #region reinitialization
    /// <summary>
    /// Both grids are rebuilt from the profile on every show or tab switch, so no per-game state
    /// needs resetting.
    /// </summary>
    protected override void SubclassReinitializeForNewGame()
    {
    }
    #endregion

    #region tabbing
    /// <summary>
    /// The tab buttons call this with IsForPreShow false, so clicking the tab that is already
    /// active does nothing. Show sets currentTab directly and does not go through this method, so
    /// the button colors and styles change only here.
    /// </summary>
    private void SwitchToTab(AchievementsWindowTab NewTab, bool IsForPreShow)
    {
        //If this window has already showed at least once, don't redraw controls unnecessarily. If that tab was actually already
        //displayed, however, override that.
        if (this.currentTab != NewTab || IsForPreShow)
        {
            tabButtons[(int)this.currentTab].RevertTextColorToDefault();
            tabButtons[(int)this.currentTab].Style = null;

            this.currentTab = NewTab;
            tabButtons[(int)this.currentTab].TextColor = ColorMath.Yellow;
            tabButtons[(int)this.currentTab].Style = MainCameraLogic.Instance.CurrentSkin.customStyles[Game.STYLE_BUTTON_HIGHLIGHTED];

            // Hiding everything first and then showing one list means that only the chosen tab's
            // controls end up visible.
            HideAllTabSpecificElements();
            // Closes any open dropdown so that one belonging to the tab being hidden does not stay
            // expanded.
            ZenmevelGUIManager.Instance.CloseExpandedDropdown();
            ShowElementsForTab(this.currentTab);
        }
    }
    /// <summary>
    /// Creates the list only if it is missing, so a second call for the same tab appends to the
    /// existing list. It then starts a new alternate-content block inside the unioned area that
    /// SubclassInit opened.
    /// </summary>
    private void StartAddingControlsToTab(AchievementsWindowTab Tab)
    {
        tabCurrentlyAddingControlsTo = Tab;

        if (!tabSpecificControls.ContainsKey(tabCurrentlyAddingControlsTo))
            tabSpecificControls.Add(tabCurrentlyAddingControlsTo, new List<AbstractZenmevelControl>());

        StartNewAlternateContentForUnionedArea();
    }
    /// <summary>
    /// If StartAddingControlsToTab has not run, the lookup throws KeyNotFoundException unless the
    /// default tab already has a list.
    /// </summary>
    private void AddControlToCurrentTab(AbstractZenmevelControl Control)
    {
        tabSpecificControls[tabCurrentlyAddingControlsTo].Add(Control);
    }
    /// <summary>
    /// Clears visibility on every registered control of every tab, including the current tab's
    /// controls.
    /// </summary>
    private void HideAllTabSpecificElements()
    {
        foreach (KeyValuePair<AchievementsWindowTab, List<AbstractZenmevelControl>> kv in tabSpecificControls)
        {
            foreach (AbstractZenmevelControl c in kv.Value)
            {
                c.IsVisible = false;
            }
        }
    }
    /// <summary>
    /// Throws KeyNotFoundException for a tab that has no registered list. Each call also
    /// repopulates that tab's grid, so showing a tab always reloads its data. Length matches no
    /// case and returns without populating anything.
    /// </summary>
    private void ShowElementsForTab(AchievementsWindowTab Tab)
    {
        List<AbstractZenmevelControl> controls = tabSpecificControls[Tab];

        foreach (AbstractZenmevelControl c in controls)
        {
            c.IsVisible = true;
        }

        switch (Tab)
        {
            case AchievementsWindowTab.AllTimeHighScores:
                PopulateHighScoresGrid();
                break;
            case AchievementsWindowTab.Achievements:
                PopulateAchievementsGrid();
                break;
            default:
                return;
        }
    }
    #endregion

    #region logic
    /// <summary>
    /// Builds the tab buttons first, then the achievements tab and then the high-scores tab. This
    /// order matters because the high-scores grid takes its width from rightMostX, which the
    /// achievements block sets.
    /// </summary>
    protected override void SubclassInit()
    {
        BeginRow();
        //for loop which generates the button per tab
        {
            // Walks the enum from 0 up to, but not including, Length. Each 120x26 button's caption
            // comes from a key such as "AchievementsWindowTab_Achievements".
            for (AchievementsWindowTab tab = AchievementsWindowTab.AllTimeHighScores; tab < AchievementsWindowTab.Length; ++tab)
            {
                // A for-loop variable is one variable shared by all iterations. Without this copy,
                // every delegate would read tab after the loop had ended, when it equals Length.
                AchievementsWindowTab closureTab = tab; //because of closure nonsense
                this.tabButtons[(int)tab] = AddButton(120, 26, Language.Current.GetValue("AchievementsWindowTab_" + tab.ToString()),
                    delegate()
                    {
                        SwitchToTab(closureTab, false);
                    }
                );
            }
        }
        EndRow();
        // Closes the horizontal section holding the tab row so that the unioned area for the tab
        // contents starts below it.
        EndLayoutHorizontalSectionAndStartAnother();
        BeginUnionedArea();

        // Assigned inside the achievements block and reused as the width of the high-scores grid.
        int rightMostX;
        #region Achievements Tab
        StartAddingControlsToTab(AchievementsWindowTab.Achievements);
        {
            int CompleteColWidth = 102;
            int SteamColWidth = 102;
            int IconColWidth = 36;
            int NameColWidth = 250;
            int DescColWidth = 400;
            // Each column adds 2 pixels of spacing. Without Steam the width is
            // 102+2+36+2+250+2+400 = 794; with Steam running, another 102+2 gives 898.
            int totalGridWidth = CompleteColWidth + 2 + (Steamworks.IsRunning ? SteamColWidth + 2 : 0) + IconColWidth + 2 + NameColWidth + 2 + DescColWidth;

            AddControlToCurrentTab(this.achievementsGrid = AddZenmevelGrid(totalGridWidth, GRID_HEIGHT));
            rightMostX = totalGridWidth;

            // The header row is row 0; its height is held between 20 and 60.
            ZenmevelGridRow headerRow = achievementsGrid.AddRow();
            headerRow.MinimumHeight = MAXIMUM_HIGH_SCORES_TO_SHOW;
            headerRow.MaximumHeight = 60;

            ZenmevelGridCell cell;
            // Header cells and column definitions are added as matching pairs in display order.
            // PopulateAchievementsGrid must add its cells in the same order, including the Steam
            // cell only when Steamworks.IsRunning is true.
            cell = headerRow.AddCell(Language.Current.GetValue("Achievements_Complete"), true);
            cell.ForegoundColor = ColorMath.LightYellow;
            cell.BackgroundColor = Color.black;

            ZenmevelGridColumnDefinition col;
            col = achievementsGrid.AddColumn();
            col.MinimumWidth = CompleteColWidth;
            col.MaximumWidth = CompleteColWidth;

            if (Steamworks.IsRunning)
            {
                cell = headerRow.AddCell(Language.Current.GetValue("Achievements_Steam"), true);
                cell.ForegoundColor = ColorMath.LightYellow;
                cell.BackgroundColor = Color.black;

                col = achievementsGrid.AddColumn();
                col.MinimumWidth = SteamColWidth;
                col.MaximumWidth = SteamColWidth;
            }

            // The icon column has a blank header.
            headerRow.AddCell(string.Empty, true);

            col = achievementsGrid.AddColumn();
            col.MinimumWidth = IconColWidth;
            col.MaximumWidth = IconColWidth;

            cell = headerRow.AddCell(Language.Current.GetValue("Achievements_Name"), true);
            cell.ForegoundColor = ColorMath.LightYellow;
            cell.BackgroundColor = Color.black;

            col = achievementsGrid.AddColumn();
            col.MinimumWidth = NameColWidth;
            col.MaximumWidth = NameColWidth;

            cell = headerRow.AddCell(Language.Current.GetValue("Achievements_Description"), true);
            cell.ForegoundColor = ColorMath.LightYellow;
            cell.BackgroundColor = Color.black;

            col = achievementsGrid.AddColumn();
            col.MinimumWidth = DescColWidth;
            col.MaximumWidth = DescColWidth;

            // The summary label is 550 wide with empty text; PopulateAchievementsGrid fills it
            // with the counts.
            AddControlToCurrentTab(this.achievementsSummaryLabel = AddLabel(550, MAXIMUM_HIGH_SCORES_TO_SHOW, string.Empty));
        }
        #endregion
        #region High Scores Tab
        StartAddingControlsToTab(AchievementsWindowTab.AllTimeHighScores);
        {
            // There are 21 header keys. Their order must match the 21 cells that
            // PopulateHighScoresGrid adds to each row.
            List<string> columnHeadersLocaKeys = new List<string>();
            columnHeadersLocaKeys.Add("HighScores_Players");
            columnHeadersLocaKeys.Add("HighScores_AdjustedScore");
            columnHeadersLocaKeys.Add("HighScores_Result");
            columnHeadersLocaKeys.Add("HighScores_MapSeed");
            columnHeadersLocaKeys.Add("HighScores_ScoreOverTime");
            columnHeadersLocaKeys.Add("HighScores_PlayerScore");
            columnHeadersLocaKeys.Add("HighScores_TeamScore");
            columnHeadersLocaKeys.Add("HighScores_GameTime");
            columnHeadersLocaKeys.Add("HighScores_PlayerKillToLoss");
            columnHeadersLocaKeys.Add("HighScores_TeamKillToLoss");
            // Used as a lookup key like the strings around it; if no translation exists,
            // AddHighScoreGridColumn shows the key itself.
            columnHeadersLocaKeys.Add(Language.AI1);
            columnHeadersLocaKeys.Add(Language.AI2);
            columnHeadersLocaKeys.Add("HighScores_HandicapDiff");
            columnHeadersLocaKeys.Add("HighScores_Cheats");
            columnHeadersLocaKeys.Add("HighScores_PlayerKills");
            columnHeadersLocaKeys.Add("HighScores_PlayerMostBuilt");
            columnHeadersLocaKeys.Add("HighScores_AvailableShips");
            columnHeadersLocaKeys.Add("HighScores_DisabledShips");
            columnHeadersLocaKeys.Add("HighScores_AIModifiers");
            columnHeadersLocaKeys.Add("HighScores_AIMinorFactions");
            columnHeadersLocaKeys.Add("HighScores_Expansions");

            // Uses rightMostX, so both grids are equally wide: 794 without Steam and 898 with it.
            AddControlToCurrentTab(this.allTimeHighScoreGrid = AddZenmevelGrid(rightMostX, GRID_HEIGHT));

            ZenmevelGridRow headerRow = allTimeHighScoreGrid.AddRow();
            headerRow.MinimumHeight = MAXIMUM_HIGH_SCORES_TO_SHOW;
            headerRow.MaximumHeight = 60;

            foreach (string s in columnHeadersLocaKeys)
            {
                AddHighScoreGridColumn(headerRow, s);
            }
        }
        #endregion

        // OK only hides the window; its position is set in SubclassPreShow.
        this.closeButton = AddButton(200, 26, Language.Current.GetValue("OK"),
            delegate ()
            {
                this.ShouldBeDrawnNextGUIFrame = false;
            }
        );

        this.SetFromControls();
    }
    protected override void SubclassPreShow()
    {
        // Pins the button to the bottom-right corner. For example, with window bounds 900x500 and
        // a 200x26 button, x = 700 and y = 474.
        this.closeButton.childBounds.y = this.Bounds.height - this.closeButton.childBounds.height;
        this.closeButton.childBounds.x = this.Bounds.width - this.closeButton.childBounds.width;

        CenterWindow();
    }
    protected override bool SubclassPreRender()
    {
        CenterWindow();

        return true;
    }

    /// <summary>
    /// Does nothing while the window is already visible, so a call asking for a different tab is
    /// ignored while it is open. The first call runs PreShow so the controls exist before they are
    /// used.
    /// </summary>
    public void Show(AchievementsWindowTab Tab)
    {
        if (this.ShouldBeDrawnNextGUIFrame)
            return;

        if (!this.HasInitialized)
            this.PreShow();

        this.ShouldBeDrawnNextGUIFrame = true;

        currentTab = Tab;

        HideAllTabSpecificElements();
        ShowElementsForTab(currentTab);
    }

    /// <summary>
    /// An empty result from the lookup is treated as a missing translation, and the raw key is used
    /// as the header text. The column is added to the grid that owns HeaderRow and is 20 to 175
    /// pixels wide.
    /// </summary>
    private void AddHighScoreGridColumn(ZenmevelGridRow HeaderRow, string ColumnHeadLabelLocaKey)
    {
        string header = Language.Current.GetValueIfExists(ColumnHeadLabelLocaKey);
        if (header == string.Empty)
            header = ColumnHeadLabelLocaKey;

        ZenmevelGridCell cell;
        cell = HeaderRow.AddCell(header, true);
        cell.ForegoundColor = ColorMath.LightYellow;
        cell.BackgroundColor = Color.black;

        ZenmevelGridColumnDefinition col;
        col = HeaderRow.Table.AddColumn();
        col.MinimumWidth = MAXIMUM_HIGH_SCORES_TO_SHOW;
        col.MaximumWidth = 175;
    }
    /// <summary>
    /// Starting the clear at 1 skips the header row at index 0 that SubclassInit added. The
    /// dictionary's values are copied into a list so they can be sorted.
    /// </summary>
    private void PopulateHighScoresGrid()
    {
        allTimeHighScoreGrid.ClearRowCellContents(1, true);

        List<PlayerGameResult> sortedResults = new List<PlayerGameResult>();
        foreach (PlayerGameResult result in Game.Instance.GameSettings.CurrentProfile.BestMapResults.Values)
        {
            sortedResults.Add(result);
        }

        // Sorts by adjusted score, highest first. Ties are broken by lower PScoreOverTime, then by
        // shorter TotalGameTime, then by higher TotalPlayerScore. For example, two results at 5000
        // with PScoreOverTime 10 and 12 put the 10 first. List.Sort is unstable, so results that
        // tie on all four keys can appear in any order.
        sortedResults.Sort(delegate (PlayerGameResult s1, PlayerGameResult s2)
        {
            Int32 comparison = s2.AdjustedScore.CompareTo(s1.AdjustedScore);
            if (comparison == 0)
                comparison = s1.PScoreOverTime.CompareTo(s2.PScoreOverTime);
            if (comparison == 0)
                comparison = s1.TotalGameTime.CompareTo(s2.TotalGameTime);
            if (comparison == 0)
                comparison = s2.TotalPlayerScore.CompareTo(s1.TotalPlayerScore);

            return comparison;
        });

        ZenmevelGridRow row;
        ZenmevelGridCell cell;
        // Every stored result gets one row, added in sorted order below the header.
        foreach (PlayerGameResult result in sortedResults)
        {
            row = allTimeHighScoreGrid.AddRow();
            row.MinimumHeight = MAXIMUM_HIGH_SCORES_TO_SHOW;
            row.MaximumHeight = 200;

            cell = row.AddCell(result.PlayerNames, false);
            cell = row.AddCell(result.AdjustedScore.ToString("#,##0"), false);
            // A game that is not over shows Incomplete in light yellow. A finished game shows Win
            // in light green on victory and Loss in red otherwise.
            cell = row.AddCell(result.IsGameOver ? (result.IsVictory ? Language.Current.GetValue("HighScores_Win") : Language.Current.GetValue("HighScores_Loss")) : Language.Current.GetValue("HighScores_Incomplete"), false);
            cell.ForegoundColor = result.IsGameOver ? (result.IsVictory ? ColorMath.LightGreen : ColorMath.Red) : ColorMath.LightYellow;
            cell = row.AddCell(result.MapSeed.ToString(), false);
            cell = row.AddCell(result.PScoreOverTime.ToString("#,##0"), false);
            cell = row.AddCell(result.TotalPlayerScore.ToString("#,##0"), false);
            cell = row.AddCell(result.TotalTeamScore.ToString("#,##0"), false);
            cell = row.AddCell(Configuration.ToTimespanString(result.TotalGameTime), false);
            cell = row.AddCell(result.PlayerKillToLossRatio.ToString("#,##0") + "%", false);
            // Only ratios above 100 are green; a ratio of exactly 100 shows as "100%" in orange.
            cell.ForegoundColor = (result.PlayerKillToLossRatio > 100 ? ColorMath.LightGreen : ColorMath.Orange);
            cell = row.AddCell(result.TeamKillToLossRatio.ToString("#,##0") + "%", false);
            cell.ForegoundColor = (result.TeamKillToLossRatio > 100 ? ColorMath.LightGreen : ColorMath.Orange);
            // Shows the AI type name and a space, then "(" and the difficulty rounded to two
            // places, then the localized AIDifficulty text. For example, 7.456 becomes "7.46" and
            // 7.0 becomes "7".
            cell = row.AddCell(Language.CurrentAITypes.GetValue(result.AIType1.ToString()) + " (" + Math.Round(result.AIDifficulty1.ToDoubleNonSim(), 2).ToString("0.##") + Language.Current.GetValue("AIDifficulty"), false);
            cell = row.AddCell(Language.CurrentAITypes.GetValue(result.AIType2.ToString()) + " (" + Math.Round(result.AIDifficulty2.ToDoubleNonSim(), 2).ToString("0.##") + Language.Current.GetValue("AIDifficulty"), false);
            cell = row.AddCell(Math.Round(result.HandicapDiff.ToDoubleNonSim(), 2).ToString("#,##0.##"), false);
            cell = row.AddCell(result.Options.HasUsedCheats ? Language.Yes : Language.No, false);
            cell = row.AddCell(result.TotalPlayerKills.ToString("#,##0"), false);
            cell = row.AddCell(Language.CurrentShips.GetValue(result.MostBuiltPlayerShip + "_Short") + " (" + result.MostBuiltPlayerShipCount.ToString("#,##0") + ")", false);
            // Keeps "???" for any ShipDifficulty value other than the three handled cases.
            string availableShips = "???";
            switch (result.Options.AvailableShips)
            {
                case ShipDifficulty.Normal:
                    availableShips = Language.Current.GetValue("TNormalShips");
                    break;
                case ShipDifficulty.Simple:
                    availableShips = Language.Current.GetValue("TSimpleShips");
                    break;
                case ShipDifficulty.Complex:
                    availableShips = Language.Current.GetValue("TComplexShips");
                    break;
            }
            cell = row.AddCell(availableShips, false);
            cell = row.AddCell(result.Options.GetDisabledShipTypesString(), false);
            // Names are joined with ", ", and only after the first one. An empty modifier
            // dictionary leaves the cell empty.
            string ai = string.Empty;
            foreach (AIModifier mod in result.Options.AIMods.Keys)
            {
                if (ai != string.Empty)
                    ai += ", ";
                ai += Language.CurrentAIMods.GetValue(mod.ToString());
            }
            cell = row.AddCell(ai, false);

            // Joined the same way as the AI modifiers above.
            string mf = string.Empty;
            foreach (AIMinorFaction fac in result.Options.AIMinorFactions.Keys)
            {
                if (mf != string.Empty)
                    mf += ", ";
                mf += Language.CurrentMinorFactions.GetValue(fac.ToString());
            }
            cell = row.AddCell(mf, false);
            cell = row.AddCell(result.Options.GetExpansionsString(), false);
        }
    }
    /// <summary>
    /// Walks every AchievementType value and skips types that have no definition or are not meant
    /// to be displayed. It counts totals and completions per level, writes the summary, then sorts
    /// and adds one row per achievement.
    /// </summary>
    private void PopulateAchievementsGrid()
    {
        achievementsGrid.ClearRowCellContents(1, true);

        PlayerProfile profile = Game.Instance.GameSettings.CurrentProfile;

        bool Complete = false;
        bool SteamComplete = false;
        int complete = 0;
        int total = 0;

        int goldTotal = 0;
        int goldComplete = 0;
        int silverTotal = 0;
        int silverComplete = 0;
        int bronzeTotal = 0;
        int bronzeComplete = 0;

        AchievementType typeIter;
        Achievement achievement;
        List<AchievementStatus> sortedAchievements = new List<AchievementStatus>();
        for (int i = 0; i < (int)AchievementType.Length; i++)
        {
            typeIter = (AchievementType)i;
            if (!Achievement.Achievements.ContainsKey(typeIter))
                continue;

            achievement = Achievement.Achievements[typeIter];
            if (!achievement.IsToBeDisplayed)
                continue;

            Complete = false;
            SteamComplete = false;
            // With no profile, every achievement counts as incomplete.
            if (profile != null)
            {
                if (profile.CompletedAchievements.ContainsKey(achievement.Type))
                {
                    Complete = true;
                    complete++;
                }

                // Steam completion is tracked separately from local completion and does not affect
                // any of the counts.
                if (profile.CompletedAchievementsSteam.ContainsKey(achievement.Type))
                {
                    SteamComplete = true;
                }
            }

            // The profile is read only when Complete is true, which requires a non-null profile.
            // Incomplete entries get DateTime.Now, which is never displayed because dates are
            // shown only for completed entries.
            sortedAchievements.Add(new AchievementStatus(achievement.Level, achievement.Name, achievement.Description, achievement.OrderName, Complete, Complete ? profile.CompletedAchievements[achievement.Type] : DateTime.Now, SteamComplete));
            total++;

            // Any level other than Gold or Silver is counted as bronze.
            switch (achievement.Level)
            {
                case AchievementLevel.Gold:
                    goldTotal++;
                    if (Complete)
                        goldComplete++;
                    break;
                case AchievementLevel.Silver:
                    silverTotal++;
                    if (Complete)
                        silverComplete++;
                    break;
                default:
                    bronzeTotal++;
                    if (Complete)
                        bronzeComplete++;
                    break;
            }
        }

        // For example, 3 completed out of 10 gives a summary like "(3/10 Total, 2/6 Bronze, 1/3
        // Silver, 0/1 Gold)" after the localized header.
        achievementsSummaryLabel.SetText(Language.Current.GetValue("Achievements_Header") + " (" + complete + "/" + total + " " + Language.Current.GetValue("Achievements_Header_Total") + ", " + bronzeComplete + "/" + bronzeTotal + " " + Language.Current.GetValue("Achievements_Header_Bronze") + ", " + silverComplete + "/" + silverTotal + " " + Language.Current.GetValue("Achievements_Header_Silver") + ", " + goldComplete + "/" + goldTotal + " " + Language.Current.GetValue("Achievements_Header_Gold") + ")");

        // The counting above does not depend on order, so sorting happens only before the rows are
        // built. Rows are ordered by OrderName using string CompareTo, then by Level.
        sortedAchievements.Sort(delegate (AchievementStatus a1, AchievementStatus a2)
        {
            int comparison = a1.OrderName.CompareTo(a2.OrderName);
            if (comparison == 0)
                comparison = a1.Level.CompareTo(a2.Level);
            return comparison;
        });

        ZenmevelGridRow row;
        ZenmevelGridCell cell;
        foreach (AchievementStatus s in sortedAchievements)
        {
            row = achievementsGrid.AddRow();
            row.MinimumHeight = MAXIMUM_HIGH_SCORES_TO_SHOW;
            row.MaximumHeight = 200;

            // The completion date uses the current culture's short date format, and the cell is
            // green when the achievement is complete.
            cell = row.AddCell(s.Complete ? s.CompletionDate.ToShortDateString() : string.Empty, false);
            if (s.Complete)
                cell.ForegoundColor = ColorMath.LightGreen;
            // This cell is added only when Steam is running, matching the optional header column
            // from SubclassInit.
            if (Steamworks.IsRunning)
                cell = row.AddCell(s.SteamComplete ? Language.Yes : string.Empty, true);
            // This cell holds an image instead of text.
            cell = row.AddCell(s.Icon);
            cell = row.AddCell(s.Name, false);
            if (s.Complete)
                cell.ForegoundColor = ColorMath.LightGreen;
            cell = row.AddCell(s.Description, false);
            if (s.Complete)
                cell.ForegoundColor = ColorMath.LightGreen;
        }
    }

    #region AchievementStatus
    /// <summary>
    /// A per-row snapshot of an achievement's display data. The icon is chosen from six shared
    /// images according to level and completion.
    /// </summary>
    public class AchievementStatus
    {
        private static GameImage BronzeOff = null;
        private static GameImage BronzeOn;
        private static GameImage SilverOff;
        private static GameImage SilverOn;
        private static GameImage GoldOff;
        private static GameImage GoldOn;

        public AchievementLevel Level;
        public GameImage Icon;
        public string Name;
        public string OrderName;
        public string Description;
        public bool Complete;
        public bool SteamComplete;
        public DateTime CompletionDate;

        public AchievementStatus(AchievementLevel Level, string Name, string Description, string OrderName, bool Complete, DateTime CompletionDate, bool SteamComplete)
        {
            this.Level = Level;
            this.Name = Name;
            this.Description = Description;
            this.OrderName = OrderName;
            this.Complete = Complete;
            this.CompletionDate = CompletionDate;
            this.SteamComplete = SteamComplete;

            // The images load on the first construction; BronzeOff still being null is the check
            // that triggers loading.
            if (BronzeOff == null)
            {
                BronzeOff = Game.Instance.LoadImage("Achievements/Bronze32Off", true);
                BronzeOn = Game.Instance.LoadImage("Achievements/Bronze32On", true);
                SilverOff = Game.Instance.LoadImage("Achievements/Silver32Off", true);
                SilverOn = Game.Instance.LoadImage("Achievements/Silver32On", true);
                GoldOff = Game.Instance.LoadImage("Achievements/Gold32Off", true);
                GoldOn = Game.Instance.LoadImage("Achievements/Gold32On", true);
            }

            // Silver and Gold get their own icons, and any other level uses the bronze images.
            switch (this.Level)
            {
                case AchievementLevel.Silver:
                    if (this.Complete)
                        this.Icon = SilverOn;
                    else
                        this.Icon = SilverOff;
                    break;
                case AchievementLevel.Gold:
                    if (this.Complete)
                        this.Icon = GoldOn;
                    else
                        this.Icon = GoldOff;
                    break;
                default:
                    if (this.Complete)
                        this.Icon = BronzeOn;
                    else
                        this.Icon = BronzeOff;
                    break;
            }
        }
    }
    #endregion
    #endregion
}
