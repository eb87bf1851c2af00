/*
 * Builds and runs a four-tab settings window whose controls mirror fields of
 * Game.Instance.GameSettings. SubclassInit lays out every control once and files each tab's
 * controls in tabSpecificControls, so SwitchToTab can hide them all and then show only the chosen
 * tab's list; the bottom rows of buttons belong to no tab and stay visible. SubclassPreShow copies
 * the current settings into the controls each time the window opens, remembers the eight volume
 * levels and selects the Game tab. While the window is open, moving any volume slider writes every
 * slider volume into the live settings so the change is heard at once. Cancel and View Controls
 * put the remembered volumes back, while Save checks the window size, copies every control into
 * the settings, shuts networking down if the port or MTU changed, writes to disk and applies the
 * resolution.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using UnityEngine;

#endregion

/// <summary>
/// Layout is built with the base window's Begin/End calls. Each Add call both places a control and
/// returns it, which is why creating a control, storing it in a field and filing it under a tab are
/// written as one nested expression.
/// </summary>
public class SettingsMenu : AbstractZenmevelWindow
{
    #region Tab Contents
    /// <summary>
    /// One button per tab, indexed by the tab's enum value. The array is sized from the Length
    /// sentinel, so with four real tabs it holds four entries, indexes 0 to 3.
    /// </summary>
    private readonly ZenmevelButton[] tabButtons = new ZenmevelButton[(int)SettingsWindowTab.Length];
    /// <summary>
    /// Length is not a tab but a count, and the loop in SubclassInit runs while tab &lt; Length. A
    /// new tab must go before Length and needs a localization key made of its name plus "Settings"
    /// (Game gives "GameSettings"). It also needs its own StartAddingControlsToTab block, or
    /// ShowElementsForTab fails its dictionary lookup when the tab is selected.
    /// </summary>
    private enum SettingsWindowTab
    {
        Game,
        Interface,
        Graphics,
        Audio,
        Length
    }
    /// <summary>
    /// The tab now shown. It starts at the enum default, Game, which is why SwitchToTab takes a
    /// flag that forces a refresh even when the requested tab equals this one.
    /// </summary>
    private SettingsWindowTab currentTab;

    /// <summary>
    /// Maps each tab to every control created while it was the target tab, spacer labels included;
    /// SwitchToTab hides and shows whole tabs through these lists. Controls that are never added
    /// here, such as the bottom row of buttons, are not affected by tab changes.
    /// </summary>
    private Dictionary<SettingsWindowTab, List<AbstractZenmevelControl>> tabSpecificControls = new Dictionary<SettingsWindowTab, List<AbstractZenmevelControl>>();
    /// <summary>
    /// The tab that AddControlToCurrentTab files controls under. It is set only by
    /// StartAddingControlsToTab and is not changed by layout section or column breaks, so every
    /// control added until the next StartAddingControlsToTab call belongs to that tab.
    /// </summary>
    private SettingsWindowTab tabCurrentlyAddingControlsTo;
    #endregion

    #region Game
    /// <summary>
    /// Shows the game data directory. SubclassInit disables it and SubclassPreShow fills it; it
    /// belongs to no tab, and the Save handler does not read it.
    /// </summary>
    private ZenmevelTextbox gameDataDirectoryTextbox;
    /// <summary>
    /// The port, MTU and autosave values are edited as text and parsed with Convert.ToInt32 on
    /// Save; SubclassInit sets their accepted ranges through min and max delegates.
    /// </summary>
    private ZenmevelTextbox networkPortTextbox;
	private ZenmevelTextbox maximumTransmissionUnitTextbox;
	private ZenmevelTextbox autosaveIntervalTextbox;
    private ZenmevelToggle dontOverwriteAutosavesToggle;
    private ZenmevelToggle automaticallyCheckForUpdatesOnGameStartToggle;

    private ZenmevelToggle useTBSFriendlyPauseToggle;
    private ZenmevelToggle playMusicAndDontDimScreenWhilePausedToggle;

    /// <summary>
    /// Lists the NetworkSyncSizeData.List entries by Name. The settings keep only the chosen
    /// entry's Type, which SubclassPreShow maps back to an entry through
    /// NetworkSyncSizeData.Dictionary.
    /// </summary>
    private ZenmevelSingleSelectDropdown<NetworkSyncSizeData> networkSyncSizeSelect;
    private ZenmevelToggle skipBatchNetworkSendingToggle;

    // Views
    private ZenmevelToggle defaultPanSpeedIsFastToggle;
    private ZenmevelToggle defaultZoomSpeedIsFastToggle;
    private ZenmevelToggle mousePansViewWhenAtScreenEdgeToggle;
    private ZenmevelToggle restoreZoomWhenActivatingControlGroupToggle;

    private ZenmevelToggle zoomInHotkeysCenterOnCursorToggle;
    /// <summary>
    /// These sliders offer only the values in the matching Configuration.Valid... arrays. Their Set
    /// to Default buttons select fixed values, for example 20 for zoom increments and 4 for pan
    /// speed.
    /// </summary>
    private ZenmevelHorizontalSlider<int> zoomIncrementsSlider;

    private ZenmevelHorizontalSlider<int> zoomMouseWheelSpeedSlider;
    private ZenmevelHorizontalSlider<int> zoomKeyboardSpeedSlider;
    private ZenmevelHorizontalSlider<int> panSpeedSlider;
    private ZenmevelHorizontalSlider<int> farZoomThresholdSlider;
    private ZenmevelSingleSelectDropdown<int> iconGroupingDistanceSelect;
    #endregion

    #region Interface
    /// <summary>
    /// When on, the width and height textboxes give the window size. The textboxes accept integers
    /// only, and the 800 to 6000 and 600 to 6000 limits are checked in the Save handler rather than
    /// by the textboxes.
    /// </summary>
    private ZenmevelToggle useGameWindowSizeToggle;
    private ZenmevelTextbox gameWindowWidthTextbox;
    private ZenmevelTextbox gameWindowHeightTextbox;

    private ZenmevelToggle isFullscreenToggle;
    /// <summary>
    /// Created with no items. SubclassPreShow fills it from ScreenResolutionData.List, but only on
    /// platforms that support in-game resolution changes.
    /// </summary>
    private ZenmevelSingleSelectDropdown<ScreenResolutionData> fullscreenResolutionDropdown;
    /// <summary>
    /// Chooses from the whole numbers 0 to 299 built in SubclassInit. The chosen number is saved as
    /// FullscreenPreferredRefreshRate.
    /// </summary>
    private ZenmevelHorizontalSlider<int> fullscreenRefreshSlider;
    #endregion

    #region Graphics
    private ZenmevelToggle showShipRechargeBarsToggle;
    private ZenmevelToggle hideShipBarsInFarZoomToggle;
    private ZenmevelToggle omitNumeralFromMarkIShipIconsToggle;
    private ZenmevelToggle showInGameScoreByDefaultToggle;
    private ZenmevelToggle alwaysShowPlanetNamesInGalaxyMapToggle;
    private ZenmevelToggle alwaysDisplayWormholeNamesInFrontOfShipsToggle;
    private ZenmevelToggle showIntelSummaryByCursorToggle;
    private ZenmevelToggle showMinimapBoxOnTopOfShipBlipsToggle;
    private ZenmevelToggle disableHoldShiftToMultiPlaceToggle;
    private ZenmevelToggle treatLeftAndRightModifiersAsSeparateKeysToggle;

    private ZenmevelToggle sortShipTexturesToggle;

    private ZenmevelToggle disableStarBackgroundsToggle;
    private ZenmevelToggle disableNebulaBackgroundsToggle;
    private ZenmevelToggle disablePlanetDisplayToggle;
    private ZenmevelToggle disableJunkAndRockDisplayToggle;

    private ZenmevelToggle hideShotsToggle;
    private ZenmevelToggle hideExplosionsToggle;
    private ZenmevelToggle disableDamagedShipSmokeToggle;
    private ZenmevelToggle disableMunitionsAndShieldBoostingLinesToggle;
    private ZenmevelToggle disableForcefieldRotationToggle;
    private ZenmevelToggle reduceVisualStimulationToggle;
    #endregion

    #region Audio
    /// <summary>
    /// Each volume slider has TemporarilyChangeRealVolume as its change delegate, so while the
    /// window is open these sliders drive the live settings and not only the saved ones.
    /// </summary>
    private ZenmevelHorizontalSlider<int> musicVolumeSlider;
    private ZenmevelHorizontalSlider<int> masterSoundVolumeSlider;
    private ZenmevelHorizontalSlider<int> weaponSoundVolumeSlider;
    private ZenmevelHorizontalSlider<int> explosionSoundVolumeSlider;
    private ZenmevelHorizontalSlider<int> voiceSoundVolumeSlider;
    private ZenmevelHorizontalSlider<int> interfaceSoundVolumeSlider;
    private ZenmevelHorizontalSlider<int> shipSoundsVolumeSlider;
    private ZenmevelHorizontalSlider<int> alertsSoundVolumeSlider;

    private ZenmevelToggle disableMusicToggle;
    private ZenmevelToggle disableSoundToggle;

    /// <summary>
    /// The volumes as they were when the window last opened or last saved. RevertToStartingVolume
    /// writes them back, so Cancel and View Controls can undo the live preview.
    /// </summary>
    private int StartingMasterSoundVolume;
    private int StartingWeaponVolume;
    private int StartingExplosionVolume;
    private int StartingVoiceVolume;
    private int StartingInterfaceVolume;
    private int StartingShipSoundsVolume;
    private int StartingAlertsVolume;
    private int StartingMusicVolume;
    #endregion

    /// <summary>
    /// The resolution picked in the fullscreen dropdown, set by its change delegate and by
    /// SubclassPreShow. It can be null when no list entry matches, and then Save leaves
    /// FullscreenWidth and FullscreenHeight as they were.
    /// </summary>
    private ScreenResolutionData currentlySelectedFullscreenResolutionData;

    /// <summary>
    /// Sets the window's order tier and turns off dragging and the game HUD while the window shows.
    /// The constructor is private, so it runs only to create Instance.
    /// </summary>
    private SettingsMenu()
        : base(WindowOrderTier.Bottom)
    {
        this.AllowsDragging = false;
        this.SuppressesGameHUD = true;
    }

    //shared across all an instance of the game
    public static SettingsMenu Instance = new SettingsMenu();

    protected override void SubclassReinitializeForNewGame()
    {
    }

    /// <summary>
    /// Restyles the tab buttons and swaps the visible controls. Unless IsForPreShow is true,
    /// clicking the tab already shown does nothing. The old button is reset before currentTab
    /// changes and the new one is highlighted after. When NewTab equals currentTab (the PreShow
    /// case), both steps hit the same button, which ends up highlighted.
    /// </summary>
    private void SwitchToTab(SettingsWindowTab NewTab, bool IsForPreShow)
    {
        if (currentTab != NewTab || IsForPreShow)
        {
            this.tabButtons[(int)currentTab].RevertTextColorToDefault();
            this.tabButtons[(int)currentTab].Style = null;
            currentTab = NewTab;
            this.tabButtons[(int)currentTab].TextColor = ColorMath.Yellow;
            this.tabButtons[(int)currentTab].Style = MainCameraLogic.Instance.CurrentSkin.customStyles[Game.STYLE_BUTTON_HIGHLIGHTED];
            // Hides every registered control on every tab before showing the new tab's list, so
            // controls of the tab being left never stay on screen next to it.
            HideAllTabSpecificElements();
            // Closes any dropdown that is still expanded, such as the sync size or resolution
            // list, so an open list does not stay on screen after its tab is hidden.
            ZenmevelGUIManager.Instance.CloseExpandedDropdown();
            ShowElementsForTab(currentTab);
        }
    }
    /// <summary>
    /// Sets the target tab for AddControlToCurrentTab and creates that tab's list on first use. A
    /// repeated call for the same tab keeps the existing list and appends to it.
    /// </summary>
    private void StartAddingControlsToTab(SettingsWindowTab Tab)
    {
        tabCurrentlyAddingControlsTo = Tab;
        if (!tabSpecificControls.ContainsKey(tabCurrentlyAddingControlsTo))
            tabSpecificControls.Add(tabCurrentlyAddingControlsTo, new List<AbstractZenmevelControl>());
        // Opens a new alternate content block inside the unioned area begun in SubclassInit; each
        // tab starts its own block with this call.
        StartNewAlternateContentForUnionedArea();
    }
    /// <summary>
    /// StartAddingControlsToTab must run first. Before it does, tabCurrentlyAddingControlsTo is
    /// Game with no list, and the indexer throws KeyNotFoundException.
    /// </summary>
    private void AddControlToCurrentTab(AbstractZenmevelControl Control)
    {
        tabSpecificControls[tabCurrentlyAddingControlsTo].Add(Control);
    }
    private void HideAllTabSpecificElements()
    {
        foreach (KeyValuePair<SettingsWindowTab, List<AbstractZenmevelControl>> pair in this.tabSpecificControls)
        {
            foreach (AbstractZenmevelControl control in pair.Value)
            {
                control.IsVisible = false;
            }
        }
    }
    private void ShowElementsForTab(SettingsWindowTab Tab)
    {
        // Indexes the dictionary directly, so Tab must have been registered through
        // StartAddingControlsToTab. SubclassInit registers all four tabs.
        List<AbstractZenmevelControl> controls = this.tabSpecificControls[Tab];
        foreach (AbstractZenmevelControl control in controls)
        {
            control.IsVisible = true;
        }
    }

    /// <summary>
    /// Snapshots the eight volume fields from the live settings. It is called at the end of
    /// SubclassPreShow, so the snapshot holds the values in force when the window opened.
    /// </summary>
    private void RememberStartingVolume()
    {
        GameSettings currentGameSettings = Game.Instance.GameSettings;

        this.StartingMasterSoundVolume = currentGameSettings.MasterSoundVolume;
        this.StartingWeaponVolume = currentGameSettings.WeaponVolume;
        this.StartingExplosionVolume = currentGameSettings.ExplosionVolume;
        this.StartingVoiceVolume = currentGameSettings.VoiceVolume;
        this.StartingInterfaceVolume = currentGameSettings.InterfaceVolume;
        this.StartingShipSoundsVolume = currentGameSettings.ShipSoundsVolume;
        this.StartingAlertsVolume = currentGameSettings.AlertsVolume;
        this.StartingMusicVolume = currentGameSettings.MusicVolume;
    }

    /// <summary>
    /// Undoes any preview made by TemporarilyChangeRealVolume by writing the snapshot back into the
    /// live settings. Only volumes are restored; the Disable Music and Disable Sound toggles never
    /// touch the live settings before Save.
    /// </summary>
    private void RevertToStartingVolume()
    {
        Game.Instance.GameSettings.MasterSoundVolume = this.StartingMasterSoundVolume;
        Game.Instance.GameSettings.WeaponVolume = this.StartingWeaponVolume;
        Game.Instance.GameSettings.ExplosionVolume = this.StartingExplosionVolume;
        Game.Instance.GameSettings.VoiceVolume = this.StartingVoiceVolume;
        Game.Instance.GameSettings.InterfaceVolume = this.StartingInterfaceVolume;
        Game.Instance.GameSettings.ShipSoundsVolume = this.StartingShipSoundsVolume;
        Game.Instance.GameSettings.AlertsVolume = this.StartingAlertsVolume;
        Game.Instance.GameSettings.MusicVolume = this.StartingMusicVolume;
    }

    /// <summary>
    /// Writes all eight slider values into the live settings, whichever slider moved. For example,
    /// dragging only Weapon to 50 also rewrites the other seven with their current slider
    /// positions, which are unchanged. A previewed level stays only if Save later stores the same
    /// slider values.
    /// </summary>
    private void TemporarilyChangeRealVolume()
    {
        Game.Instance.GameSettings.MasterSoundVolume = this.masterSoundVolumeSlider.GetSelectedItem();
        Game.Instance.GameSettings.WeaponVolume = this.weaponSoundVolumeSlider.GetSelectedItem();
        Game.Instance.GameSettings.ExplosionVolume = this.explosionSoundVolumeSlider.GetSelectedItem();
        Game.Instance.GameSettings.VoiceVolume = this.voiceSoundVolumeSlider.GetSelectedItem();
        Game.Instance.GameSettings.InterfaceVolume = this.interfaceSoundVolumeSlider.GetSelectedItem();
        Game.Instance.GameSettings.ShipSoundsVolume = this.shipSoundsVolumeSlider.GetSelectedItem();
        Game.Instance.GameSettings.AlertsVolume = this.alertsSoundVolumeSlider.GetSelectedItem();
        Game.Instance.GameSettings.MusicVolume = this.musicVolumeSlider.GetSelectedItem();
    }

    /// <summary>
    /// Builds the whole window once, in this order: the tab buttons, then the unioned area holding
    /// the four tab layouts, then the shared bottom rows. SetFromControls runs last, after every
    /// control exists.
    /// </summary>
    protected override void SubclassInit()
    {
        this.ToolbarText = Language.Current.GetValue("WindowHeader_Settings");

        this.BeginRow();
        for (SettingsWindowTab tab = SettingsWindowTab.Game; tab < SettingsWindowTab.Length; tab++)
        {
            // Copies the loop variable. A C# for loop shares one variable across all iterations,
            // so without this copy every button's delegate would see the final value, Length (4),
            // and index past the end of tabButtons.
            SettingsWindowTab tabForDelegate = tab;
            // The button text comes from the key made of the tab name plus "Settings"; for
            // example, Graphics gives "GraphicsSettings".
            this.tabButtons[(int)tab] = this.AddButton(120, 26, Language.Current.GetValue(tab.ToString() + "Settings"), delegate { SwitchToTab(tabForDelegate, false); });
        }
        this.EndRow();

        // Ends the section holding the tab button row so the unioned area starts below it.
        this.EndLayoutHorizontalSectionAndStartAnother();
        this.BeginUnionedArea();

        #region Game
        this.StartAddingControlsToTab(SettingsWindowTab.Game);

        this.BeginRow();
        // Each of these rows pairs a 250-wide label with a 70-wide integer-only textbox.
        this.AddControlToCurrentTab(this.AddLabel(250, 20, Language.Current.GetValue("NetworkPort")));
        AddControlToCurrentTab(this.networkPortTextbox = this.AddTextbox(70, 26, string.Empty));
        networkPortTextbox.ValidationType = ZenmevelTextboxValidationType.INTEGER;
        // The range 0 to 65535 is the full range of a 16-bit TCP/UDP port number.
        networkPortTextbox.MinimumValueDelegate = delegate { return 0; };
        networkPortTextbox.MaximumValueDelegate = delegate { return 65535; };
        this.EndRow();

        this.BeginRow();
        this.AddControlToCurrentTab(this.AddLabel(250, 20, Language.Current.GetValue("MTU")));
        AddControlToCurrentTab(this.maximumTransmissionUnitTextbox = this.AddTextbox(70, 26, string.Empty));
        maximumTransmissionUnitTextbox.ValidationType = ZenmevelTextboxValidationType.INTEGER;
        maximumTransmissionUnitTextbox.MinimumValueDelegate = delegate { return 0; };
        maximumTransmissionUnitTextbox.MaximumValueDelegate = delegate { return 99999; };
        this.EndRow();

        this.BeginRow();
        this.AddControlToCurrentTab(this.AddLabel(250, 40, Language.Current.GetValue("AutosaveEvery1")));
        AddControlToCurrentTab(this.autosaveIntervalTextbox = this.AddTextbox(70, 26, string.Empty));
        this.autosaveIntervalTextbox.ValidationType = ZenmevelTextboxValidationType.INTEGER;
        this.autosaveIntervalTextbox.MinimumValueDelegate = delegate { return 0; };
        this.autosaveIntervalTextbox.MaximumValueDelegate = delegate { return 999; };
        this.EndRow();

        this.AddControlToCurrentTab(this.dontOverwriteAutosavesToggle = this.AddToggle(360, 20, Language.Current.GetValue("chkKeepAutosaves")));
        this.AddControlToCurrentTab(this.automaticallyCheckForUpdatesOnGameStartToggle = this.AddToggle(360, 20, Language.Current.GetValue("chkAutomaticallyCheckForUpdates")));
        // Still in first column.

        this.EndLayoutColumnAndStartAnother();
        // A blank 30-wide label between two column breaks acts as a spacer column between the
        // tab's two columns. It is filed under the tab so that it hides with the tab.
        this.AddControlToCurrentTab(AddLabel(30, 20, string.Empty));
        this.EndLayoutColumnAndStartAnother();
        // Now in second column.

        this.AddControlToCurrentTab(this.AddLabel(300, 20, Language.Current.GetValue("TBSStyle")));
        this.AddControlToCurrentTab(this.useTBSFriendlyPauseToggle = this.AddToggle(360, 20, Language.Current.GetValue("TBSPause")));
        this.AddControlToCurrentTab(this.playMusicAndDontDimScreenWhilePausedToggle = this.AddToggle(360, 20, Language.Current.GetValue("MusicDimPause")));

        // A blank label used as a vertical gap before the network performance heading.
        this.AddControlToCurrentTab(this.AddLabel(20, 30, string.Empty));
        this.AddControlToCurrentTab(this.AddLabel(300, 20, Language.Current.GetValue("NetworkPerformanceSettings")));

        this.BeginRow();
        this.AddControlToCurrentTab(this.AddLabel(180, 26, Language.Current.GetValue("NetworkSyncSize")));
        // No change delegate is given, so the choice is read only when Save runs. The label
        // delegate shows each entry's Name.
        this.AddControlToCurrentTab(this.networkSyncSizeSelect = this.AddSingleSelect<NetworkSyncSizeData>(300, 26, NetworkSyncSizeData.List, null, delegate(NetworkSyncSizeData Item)
        {
            return Item.Name;
        }));
        this.EndRow();

        this.AddControlToCurrentTab(this.skipBatchNetworkSendingToggle = this.AddToggle(300, 20, Language.Current.GetValue("SkipBatchNetworkSending")));
        #endregion

        // Starts a full-width section below both columns. tabCurrentlyAddingControlsTo is still
        // Game, so the help text and link buttons below belong to the Game tab.
        this.EndLayoutHorizontalSectionAndStartAnother();
        this.AddControlToCurrentTab(AddLabel(20, 30, string.Empty));
        this.AddControlToCurrentTab(AddLabel(300, 20, Language.Current.GetValue("grpNetworkHelp"), FontType.TinyBold));
        // Multi-line help text, sized automatically within a width of 900.
        this.AddControlToCurrentTab(AddAutosizedMultiLineLabel(Language.Current.GetValue("lblNetworkingDetailedHelp"), FontType.TinyBold, 900));

        this.BeginRow();
        // Each link button plays the interface sound and then opens its address with
        // Process.Start, which passes it to the operating system's default handler.
        this.AddControlToCurrentTab(this.AddButton(200, 20, Language.Current.GetValue("lnkPortForward"), delegate
        {
            Game.Instance.PlaySound("TabChange", SoundType.Interface);
            System.Diagnostics.Process.Start("http://portforward.com/help/portforwarding.htm");
        }));
        this.AddControlToCurrentTab(this.AddButton(200, 20, Language.Current.GetValue("lnkWhatIsMyIP"), delegate
        {
            Game.Instance.PlaySound("TabChange", SoundType.Interface);
            System.Diagnostics.Process.Start("http://whatismyipaddress.com/");
        }));
        this.AddControlToCurrentTab(this.AddButton(250, 20, Language.Current.GetValue("lnkAIWarTechSupport"), delegate
        {
            Game.Instance.PlaySound("TabChange", SoundType.Interface);
            System.Diagnostics.Process.Start("http://studio.example/forums/index.php/board,3.0.html");
        }));
        this.AddControlToCurrentTab(this.AddButton(200, 20, Language.Current.GetValue("lnkAIWarIRC"), delegate
        {
            Game.Instance.PlaySound("TabChange", SoundType.Interface);
            System.Diagnostics.Process.Start("http://studio.example/irc/aiwar_irc.php");
        }));
        this.EndRow();

        #region Interface
        // Everything from here to the Graphics region belongs to the Interface tab. That includes
        // the window-size controls and the ship display and miscellaneous toggles, even though
        // those toggle fields are declared under the Graphics field region.
        this.StartAddingControlsToTab(SettingsWindowTab.Interface);

        this.AddControlToCurrentTab(this.AddLabel(360, 20, Language.Current.GetValue("ZoomPanSettings")));
        this.AddControlToCurrentTab(this.defaultPanSpeedIsFastToggle = this.AddToggle(360, 20, Language.Current.GetValue("DefPanSpeed")));
        this.AddControlToCurrentTab(this.defaultZoomSpeedIsFastToggle = this.AddToggle(360, 20, Language.Current.GetValue("DefZoomSpeed")));
        this.AddControlToCurrentTab(this.mousePansViewWhenAtScreenEdgeToggle = this.AddToggle(360, 20, Language.Current.GetValue("MousePan")));
        this.AddControlToCurrentTab(this.restoreZoomWhenActivatingControlGroupToggle = this.AddToggle(360, 20, Language.Current.GetValue("RestoreZoom")));
        this.AddControlToCurrentTab(this.zoomInHotkeysCenterOnCursorToggle = this.AddToggle(360, 20, Language.Current.GetValue("ZoomCenterOnCursor")));
        // A shared label width so the sliders in the rows below line up.
        const int zoomSettingWidth = 200;
        this.BeginRow();
        this.AddControlToCurrentTab(this.AddLabel(zoomSettingWidth, 20, Language.Current.GetValue("ZoomIncrements")));
        this.AddControlToCurrentTab(this.zoomIncrementsSlider = this.AddHorizontalSlider(120, 20, 0, Configuration.ValidZoomIncrements));
        // Set to Default only moves the slider; the value reaches the settings when Save runs. The
        // same holds for the other default buttons on this tab.
        this.AddControlToCurrentTab(this.AddButton(120, 26, Language.Current.GetValue("SetToDef"), delegate { this.zoomIncrementsSlider.SetSelectedItem(20); }));
        this.EndRow();
        this.BeginRow();
        this.AddControlToCurrentTab(this.AddLabel(zoomSettingWidth, 20, Language.Current.GetValue("MouseWheelZoomSpeed")));
        this.AddControlToCurrentTab(this.zoomMouseWheelSpeedSlider = this.AddHorizontalSlider(120, 20, 0, Configuration.ValidZoomSpeeds));
        this.AddControlToCurrentTab(this.AddButton(120, 26, Language.Current.GetValue("SetToDef"), delegate { this.zoomMouseWheelSpeedSlider.SetSelectedItem(10); }));
        this.EndRow();
        this.BeginRow();
        this.AddControlToCurrentTab(this.AddLabel(zoomSettingWidth, 20, Language.Current.GetValue("KeyboardZoomSpeed")));
        this.AddControlToCurrentTab(this.zoomKeyboardSpeedSlider = this.AddHorizontalSlider(120, 20, 0, Configuration.ValidZoomSpeeds));
        this.AddControlToCurrentTab(this.AddButton(120, 26, Language.Current.GetValue("SetToDef"), delegate { this.zoomKeyboardSpeedSlider.SetSelectedItem(10); }));
        this.EndRow();
        this.BeginRow();
        this.AddControlToCurrentTab(this.AddLabel(zoomSettingWidth, 20, Language.Current.GetValue("PanSpeed")));
        this.AddControlToCurrentTab(this.panSpeedSlider = this.AddHorizontalSlider(120, 20, 0, Configuration.ValidPanSpeeds));
        this.AddControlToCurrentTab(this.AddButton(120, 26, Language.Current.GetValue("SetToDef"), delegate { this.panSpeedSlider.SetSelectedItem(4); }));
        this.EndRow();
        this.BeginRow();
        this.AddControlToCurrentTab(this.AddLabel(zoomSettingWidth, 20, Language.Current.GetValue("ShowIconsAt")));
        this.AddControlToCurrentTab(this.farZoomThresholdSlider = this.AddHorizontalSlider(120, 20, 0, Configuration.ValidFarZoomThresholds));
        this.AddControlToCurrentTab(this.AddButton(120, 26, Language.Current.GetValue("SetToDef"), delegate { this.farZoomThresholdSlider.SetSelectedItem(21); }));
        this.EndRow();
        this.BeginRow();
        this.AddControlToCurrentTab(this.AddLabel(zoomSettingWidth, 20, Language.Current.GetValue("IconGroupingDistance")));
        // The label delegate turns 0 into "0 " plus the localized None text and 12 into "12 " plus
        // the Recommended text. Any other value, say 8, shows only "8".
        this.AddControlToCurrentTab(this.iconGroupingDistanceSelect = this.AddSingleSelect(180, 26, Configuration.ValidIconGroupingDistances, null, delegate(int Item)
        {
            switch (Item)
            {
                case 0: return Item.ToString() + " " + Language.Current.GetValue("IconGroupingDistanceNone");
                case 12: return Item.ToString() + " " + Language.Current.GetValue("IconGroupingDistanceRecommended");
                default: return Item.ToString();
            }
        }));
        this.EndRow();

        this.AddControlToCurrentTab(this.AddLabel(20, 25, string.Empty));
        this.AddControlToCurrentTab(this.AddLabel(300, 20, Language.Current.GetValue("WindowSettings")));
        this.BeginRow();
        // The size toggle and the two textboxes share one row, laid out as toggle, width, "x",
        // height.
        this.AddControlToCurrentTab(this.useGameWindowSizeToggle = this.AddToggle(170, 20, Language.Current.GetValue("SizeWindow")));
        this.AddControlToCurrentTab(this.gameWindowWidthTextbox = this.AddTextbox(80, 26));
        // Integer-only, but with no min or max delegates. The Save handler enforces the range,
        // rejecting widths outside 800 to 6000 and heights outside 600 to 6000.
        this.gameWindowWidthTextbox.ValidationType = ZenmevelTextboxValidationType.INTEGER;
        this.AddControlToCurrentTab(this.AddLabel(20, 20, "x"));
        this.AddControlToCurrentTab(this.gameWindowHeightTextbox = this.AddTextbox(80, 26));
        this.gameWindowHeightTextbox.ValidationType = ZenmevelTextboxValidationType.INTEGER;
        this.EndRow();

        // Uses the same spacer column as the Game tab; the right column holds the ship display,
        // miscellaneous and fullscreen settings.
        this.EndLayoutColumnAndStartAnother();
        this.AddControlToCurrentTab(this.AddLabel(30, 20, string.Empty));
        this.EndLayoutColumnAndStartAnother();

        this.AddControlToCurrentTab(this.AddLabel(300, 20, Language.Current.GetValue("ShipDisplay")));
        this.AddControlToCurrentTab(this.showShipRechargeBarsToggle = this.AddToggle(300, 20, Language.Current.GetValue("ShowRechargeBars")));
        this.AddControlToCurrentTab(this.hideShipBarsInFarZoomToggle = this.AddToggle(300, 20, Language.Current.GetValue("HideBarsInFarZoom")));
        this.AddControlToCurrentTab(this.omitNumeralFromMarkIShipIconsToggle = this.AddToggle(300, 20, Language.Current.GetValue("OmitMarkINums")));

        this.AddControlToCurrentTab(this.AddLabel(20, 30, string.Empty));
        this.AddControlToCurrentTab(this.AddLabel(300, 20, Language.Current.GetValue("MiscInterface")));
        this.AddControlToCurrentTab(this.showInGameScoreByDefaultToggle = this.AddToggle(300, 20, Language.Current.GetValue("DefScore")));
        this.AddControlToCurrentTab(this.alwaysShowPlanetNamesInGalaxyMapToggle = this.AddToggle(300, 20, Language.Current.GetValue("AlwaysPlanetNames")));
        this.AddControlToCurrentTab(this.alwaysDisplayWormholeNamesInFrontOfShipsToggle = this.AddToggle(400, 20, Language.Current.GetValue("AlwaysWormholeNames")));
        this.AddControlToCurrentTab(this.showIntelSummaryByCursorToggle = this.AddToggle(300, 20, Language.Current.GetValue("IntelByCursor")));
        this.AddControlToCurrentTab(this.showMinimapBoxOnTopOfShipBlipsToggle = this.AddToggle(300, 20, Language.Current.GetValue("MinimapBoxAboveBlips")));
        this.AddControlToCurrentTab(this.disableHoldShiftToMultiPlaceToggle = this.AddToggle(300, 20, Language.Current.GetValue("disableHoldShiftToMultiPlaceToggle")));
        // The mouseover delegate adds a localized line to the next tooltip while the pointer is
        // over the toggle. The same pattern is used for the other tooltip toggles.
        this.disableHoldShiftToMultiPlaceToggle.SetMouseoverDelegate(delegate { ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("disableHoldShiftToMultiPlaceToggle_Tooltip"), TooltipLinePriorityType.Normal); });
        this.AddControlToCurrentTab(this.treatLeftAndRightModifiersAsSeparateKeysToggle = this.AddToggle(300, 20, Language.Current.GetValue("treatLeftAndRightModifiersAsSeparateKeysToggle")));
        this.treatLeftAndRightModifiersAsSeparateKeysToggle.SetMouseoverDelegate(delegate { ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("treatLeftAndRightModifiersAsSeparateKeysToggle_Tooltip"), TooltipLinePriorityType.Normal); });

        this.AddControlToCurrentTab(this.AddLabel(30, 20, string.Empty));
        this.AddControlToCurrentTab(this.AddLabel(300, 26, Language.Current.GetValue("Settings_FullscreenResolution")));
        // Created with null items. The change delegate stores each pick in
        // currentlySelectedFullscreenResolutionData, and Save reads that field rather than the
        // dropdown.
        this.AddControlToCurrentTab(this.fullscreenResolutionDropdown = this.AddSingleSelect(360, 26, null, delegate(ScreenResolutionData NewSelection)
        {
            this.currentlySelectedFullscreenResolutionData = NewSelection;
        }, delegate(ScreenResolutionData Item) { return Item.Name; }));
        this.AddControlToCurrentTab(this.isFullscreenToggle = this.AddToggle(360, 20, Language.Current.GetValue("Settings_chkIsFullscreen")));
        this.isFullscreenToggle.SetMouseoverDelegate(delegate { ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("Settings_chkIsFullscreen_ToolTip"), TooltipLinePriorityType.Normal); });
        this.AddControlToCurrentTab(this.AddLabel(300, 26, Language.Current.GetValue("Settings_FullscreenRefresh")));
        // The candidate refresh rates are every integer from 0 to 299, each equal to its index;
        // for example, freshFrequencies[60] is 60.
        int[] freshFrequencies = new int[300];
        for (int a = 0; a < freshFrequencies.Length; a++)
            freshFrequencies[a] = a;
        this.AddControlToCurrentTab(this.fullscreenRefreshSlider = this.AddHorizontalSlider(300, 20, 50, freshFrequencies));
        this.fullscreenRefreshSlider.SetMouseoverDelegate(delegate { ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("Settings_FullscreenRefresh_Tooltip"), TooltipLinePriorityType.Normal); });
        #endregion

        #region Graphics
        // The sort textures toggle spans 900 wide above the two columns, followed by a 30-high
        // spacer, before a new section starts.
        this.StartAddingControlsToTab(SettingsWindowTab.Graphics);
        this.AddControlToCurrentTab(this.sortShipTexturesToggle = this.AddToggle(900, 20, Language.Current.GetValue("SortTextures")));
        this.AddControlToCurrentTab(this.AddLabel(20, 30, string.Empty));

        this.EndLayoutHorizontalSectionAndStartAnother();

        this.AddControlToCurrentTab(this.AddLabel(300, 20, Language.Current.GetValue("Backgrounds")));
        this.AddControlToCurrentTab(this.disableStarBackgroundsToggle = this.AddToggle(300, 20, Language.Current.GetValue("DisableStarBGs")));
        this.AddControlToCurrentTab(this.disableNebulaBackgroundsToggle = this.AddToggle(300, 20, Language.Current.GetValue("DisableNebulaBGs")));
        this.AddControlToCurrentTab(this.disablePlanetDisplayToggle = this.AddToggle(300, 20, Language.Current.GetValue("DisablePlanetDisplay")));
        this.AddControlToCurrentTab(this.disableJunkAndRockDisplayToggle = this.AddToggle(300, 20, Language.Current.GetValue("DisableJunkRock")));

        // A spacer column again separates the backgrounds column from the special effects column.
        this.EndLayoutColumnAndStartAnother();
        this.AddControlToCurrentTab(this.AddLabel(30, 20, string.Empty));
        this.EndLayoutColumnAndStartAnother();

        this.AddControlToCurrentTab(this.AddLabel(300, 20, Language.Current.GetValue("SpecialFX")));
        this.AddControlToCurrentTab(this.hideShotsToggle = this.AddToggle(360, 20, Language.Current.GetValue("HideShots")));
        this.AddControlToCurrentTab(this.hideExplosionsToggle = this.AddToggle(360, 20, Language.Current.GetValue("HideExplosions")));
        this.AddControlToCurrentTab(this.disableDamagedShipSmokeToggle = this.AddToggle(360, 20, Language.Current.GetValue("DisableDamagedShipSmoke")));
        this.AddControlToCurrentTab(this.disableMunitionsAndShieldBoostingLinesToggle = this.AddToggle(360, 20, Language.Current.GetValue("DisableBoostLines")));
        this.AddControlToCurrentTab(this.disableForcefieldRotationToggle = this.AddToggle(360, 20, Language.Current.GetValue("DisableForceFieldRotation")));

        this.AddControlToCurrentTab(this.reduceVisualStimulationToggle = this.AddToggle(360, 20, Language.Current.GetValue("ReduceVisualStimulationToggle")));
        this.reduceVisualStimulationToggle.SetMouseoverDelegate(delegate { ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("ReduceVisualStimulationToggle_Tooltip"), TooltipLinePriorityType.Normal); });
        #endregion

        #region Audio
        this.StartAddingControlsToTab(SettingsWindowTab.Audio);

        this.BeginRow();
        this.AddControlToCurrentTab(this.AddLabel(200, 20, Language.Current.GetValue("MusicVolume")));
        // Passing TemporarilyChangeRealVolume as the change delegate makes the new level audible
        // while the slider is dragged.
        this.AddControlToCurrentTab(this.musicVolumeSlider = this.AddHorizontalSlider(360, 20, 0, Configuration.ValidVolumes, delegate { TemporarilyChangeRealVolume(); }, null));
        this.EndRow();

        this.BeginRow();
        this.AddControlToCurrentTab(this.AddLabel(200, 20, Language.Current.GetValue("MasterSoundVolume")));
        this.AddControlToCurrentTab(this.masterSoundVolumeSlider = this.AddHorizontalSlider(360, 20, 0, Configuration.ValidVolumes, delegate { TemporarilyChangeRealVolume(); }, null));
        this.EndRow();

        this.BeginRow();
        this.AddControlToCurrentTab(this.AddLabel(200, 20, Language.Current.GetValue("WeaponVolume")));
        this.AddControlToCurrentTab(this.weaponSoundVolumeSlider = this.AddHorizontalSlider(360, 20, 0, Configuration.ValidVolumes, delegate { TemporarilyChangeRealVolume(); }, null));
        EndRow();

        this.BeginRow();
        this.AddControlToCurrentTab(this.AddLabel(200, 20, Language.Current.GetValue("ExplosionVolume")));
        this.AddControlToCurrentTab(this.explosionSoundVolumeSlider = this.AddHorizontalSlider(360, 20, 0, Configuration.ValidVolumes, delegate { TemporarilyChangeRealVolume(); }, null));
        EndRow();

        this.BeginRow();
        this.AddControlToCurrentTab(this.AddLabel(200, 20, Language.Current.GetValue("VoiceVolume")));
        this.AddControlToCurrentTab(this.voiceSoundVolumeSlider = this.AddHorizontalSlider(360, 20, 0, Configuration.ValidVolumes, delegate { TemporarilyChangeRealVolume(); }, null));
        this.EndRow();

        this.BeginRow();
        this.AddControlToCurrentTab(this.AddLabel(200, 20, Language.Current.GetValue("InterfaceVolume")));
        this.AddControlToCurrentTab(this.interfaceSoundVolumeSlider = this.AddHorizontalSlider(360, 20, 0, Configuration.ValidVolumes, delegate { TemporarilyChangeRealVolume(); }, null));
        this.EndRow();

        this.BeginRow();
        this.AddControlToCurrentTab(this.AddLabel(200, 20, Language.Current.GetValue("ShipVolume")));
        this.AddControlToCurrentTab(this.shipSoundsVolumeSlider = this.AddHorizontalSlider(360, 20, 0, Configuration.ValidVolumes, delegate { TemporarilyChangeRealVolume(); }, null));
        this.EndRow();

        this.BeginRow();
        this.AddControlToCurrentTab(this.AddLabel(200, 20, Language.Current.GetValue("AlertVolume")));
        this.AddControlToCurrentTab(this.alertsSoundVolumeSlider = this.AddHorizontalSlider(360, 20, 0, Configuration.ValidVolumes, delegate { TemporarilyChangeRealVolume(); }, null));
        this.EndRow();

        this.BeginRow();
        // Moves all eight sliders to fixed defaults (music 90, master 100, weapons 70, explosions
        // 80, voice 98, interface 95, ships 70, alerts 80). It then pushes them to the live
        // settings with one explicit TemporarilyChangeRealVolume call. The disable toggles are
        // left alone.
        this.AddControlToCurrentTab(this.AddButton(200, 26, Language.Current.GetValue("SetDefaultLevels"), delegate
        {
            musicVolumeSlider.SetSelectedItem(90);
            masterSoundVolumeSlider.SetSelectedItem(100);
            weaponSoundVolumeSlider.SetSelectedItem(70);
            explosionSoundVolumeSlider.SetSelectedItem(80);
            voiceSoundVolumeSlider.SetSelectedItem(98);
            interfaceSoundVolumeSlider.SetSelectedItem(95);
            shipSoundsVolumeSlider.SetSelectedItem(70);
            alertsSoundVolumeSlider.SetSelectedItem(80);

            TemporarilyChangeRealVolume();
        }));
        // These toggles have no change delegate, so unlike the sliders they take effect only on
        // Save.
        this.AddControlToCurrentTab(this.disableMusicToggle = this.AddToggle(175, 20, Language.Current.GetValue("DisableMusic")));
        this.AddControlToCurrentTab(this.disableSoundToggle = this.AddToggle(175, 20, Language.Current.GetValue("DisableSound")));
        this.EndRow();
        #endregion

        // Ends the area holding the four tab layouts. Controls added after this are not filed
        // under any tab and stay visible on every tab.
        this.EndUnionedArea();

        // A blank label used as a 50-high gap above the shared rows.
        this.AddLabel(20, 50, string.Empty);

        this.BeginRow();

        this.AddLabel(394, 20, Language.Current.GetValue("GameDataDir"));
        gameDataDirectoryTextbox = AddTextbox(500, 26);
        // Disabled, so it only displays the directory.
        gameDataDirectoryTextbox.IsEnabled = false;

        this.EndRow();

        this.BeginRow();

        // Switches to the input bindings window: it restores the previewed volumes, hides this
        // window and shows InputBindingsMenu. Other edits are not saved; the next SubclassPreShow
        // reloads every control from the settings.
        this.AddButton(150, 26, Language.Current.GetValue("ViewControls"), delegate
        {
            Game.Instance.PlaySound("TabChange", SoundType.Interface);

            this.RevertToStartingVolume();

            this.ShouldBeDrawnNextGUIFrame = false;

            InputBindingsMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
        });

        this.AddLabel(100, 20, string.Empty);

        // The importer button exists only in the Windows player or editor. On other platforms a
        // blank label of the same 150 width takes its place, so the Cancel and Save buttons keep
        // the same position in the row.
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            this.AddButton(150, 26, Language.Current.GetValue("ImportSettings"), delegate
            {
                // Asks for confirmation first; RunExternalImporter runs only from the confirm
                // delegate.
                ConfirmPopup.Instance.Show(Language.Current.GetValue("ConfirmOpenSettingsImporter"), delegate
                {
                    Game.Instance.RunExternalImporter(false);
                }, null);
            });
        }
        else
            this.AddLabel(150, 20, string.Empty);

        this.AddLabel(190, 20, string.Empty);

        // Cancel undoes only the volume preview. No other control was written to the settings, so
        // closing the window drops those edits.
        this.AddButton(150, 26, Language.Current.GetValue("Cancel"), delegate
        {
            Game.Instance.PlaySound("TabChange", SoundType.Interface);

            this.RevertToStartingVolume();

            ShouldBeDrawnNextGUIFrame = false;
        });

        #region Save
        // Checks the typed window size first and returns early if it is out of range, leaving the
        // window open and nothing changed. Otherwise it copies every control into
        // Game.Instance.GameSettings, shuts networking down if needed, saves to disk, applies the
        // resolution and closes.
        this.AddButton(150, 26, Language.Current.GetValue("Save"), delegate
        {
            Game.Instance.PlaySound("TabChange", SoundType.Interface);

            GameSettings config = Game.Instance.GameSettings;
            string widthText = this.gameWindowWidthTextbox.GetText();
            string heightText = this.gameWindowHeightTextbox.GetText();
            // An empty textbox keeps the current setting and skips the range check. For example,
            // width "" with a stored width of 1280 gives widthIn 1280, while "700" parses to 700
            // and is rejected below.
            int widthIn = string.IsNullOrEmpty(widthText) ? config.WindowWidth : Convert.ToInt32(widthText);
            int heightIn = string.IsNullOrEmpty(heightText) ? config.WindowHeight : Convert.ToInt32(heightText);

            #region Validation
            // Width must be 800 to 6000 inclusive: 800 and 6000 pass, while 799 and 6001 show the
            // popup and stop the save before any setting is written.
            if (!string.IsNullOrEmpty(widthText) && (widthIn > 6000 || widthIn < 800))
            {
                Game.Instance.ShowPopup(Language.Current.GetValue("InvalidSettings"), Language.Current.GetValue("InvalidWindowWidth"));
                return;
            }
            // Height is checked the same way with a lower bound of 600. A width error is reported
            // before any height error, so only one popup shows per click.
            if (!string.IsNullOrEmpty(heightText) && (heightIn > 6000 || heightIn < 600))
            {
                Game.Instance.ShowPopup(Language.Current.GetValue("InvalidSettings"), Language.Current.GetValue("InvalidWindowHeight"));
                return;
            }
            #endregion

            // Must run before DisableMusic is overwritten further down. It detects music going
            // from disabled in the settings to enabled in the toggle, and then sets
            // WasMusicJustEnabled.
            if (!disableMusicToggle.GetIsOn() && config.DisableMusic)
                Game.Instance.WasMusicJustEnabled = true;
            // Both comparisons use the old values before the assignments below overwrite them; if
            // they were computed after the assignments, they would always be false.
            bool shouldReinitializeNetworkData = Convert.ToInt32(this.networkPortTextbox.GetText()) != config.NetworkPort;
            bool shouldReinitializeMaximumTransmissionUnit = Convert.ToInt32(this.maximumTransmissionUnitTextbox.GetText()) != config.MaximumTransmissionUnit;

            #region Game Config
            // These ones require reinializing.
            config.NetworkPort = Convert.ToInt32(this.networkPortTextbox.GetText());
            config.MaximumTransmissionUnit = Convert.ToInt32(this.maximumTransmissionUnitTextbox.GetText());

            config.AutosaveInterval = Convert.ToInt32(this.autosaveIntervalTextbox.GetText());
            config.KeepAutosaves = this.dontOverwriteAutosavesToggle.GetIsOn();
            config.AutomaticallyCheckForUpdates = automaticallyCheckForUpdatesOnGameStartToggle.GetIsOn();

            config.UseTBSFriendlyPause = this.useTBSFriendlyPauseToggle.GetIsOn();
            config.KeepPlayingMusicWhilePaused = this.playMusicAndDontDimScreenWhilePausedToggle.GetIsOn();

            config.NetworkSyncSize = this.networkSyncSizeSelect.GetSelectedItem().Type;
            config.SkipBatchNetworkSending = this.skipBatchNetworkSendingToggle.GetIsOn();

            config.ReversePanSpeed = this.defaultPanSpeedIsFastToggle.GetIsOn();
            config.ReverseZoomSpeed = this.defaultZoomSpeedIsFastToggle.GetIsOn();
            config.AllowEdgePanning = this.mousePansViewWhenAtScreenEdgeToggle.GetIsOn();
            config.RestoreZoomWhenActivatingControlGroup = this.restoreZoomWhenActivatingControlGroupToggle.GetIsOn();
            config.ZoomInHotkeysCenterOnCursor = this.zoomInHotkeysCenterOnCursorToggle.GetIsOn();

            config.ZoomIncrements = this.zoomIncrementsSlider.GetSelectedItem();
            config.MouseWheelZoomSpeed = this.zoomMouseWheelSpeedSlider.GetSelectedItem();
            config.KeyboardZoomSpeed = this.zoomKeyboardSpeedSlider.GetSelectedItem();

            config.PanLevel = this.panSpeedSlider.GetSelectedItem();
            config.ShowIconsAt = this.farZoomThresholdSlider.GetSelectedItem();
            config.IconGroupingDistance = this.iconGroupingDistanceSelect.GetSelectedItem();
            #endregion

            #region Interface
            config.SizeWindow = this.useGameWindowSizeToggle.GetIsOn();
            // Uses the same values that passed validation above.
            config.WindowWidth = widthIn;
            config.WindowHeight = heightIn;

            config.ShowShipRechargeBars = this.showShipRechargeBarsToggle.GetIsOn();
            config.HideShipBarsInFarZoom = this.hideShipBarsInFarZoomToggle.GetIsOn();
            config.OmitMarkINumerals = this.omitNumeralFromMarkIShipIconsToggle.GetIsOn();
            config.ShowScoreByDefault = this.showInGameScoreByDefaultToggle.GetIsOn();
            config.AlwaysShowPlanetNames = this.alwaysShowPlanetNamesInGalaxyMapToggle.GetIsOn();
            config.AlwaysDisplayWormholeNamesTopmost = this.alwaysDisplayWormholeNamesInFrontOfShipsToggle.GetIsOn();
            config.ShowIntelSummaryByCursor = this.showIntelSummaryByCursorToggle.GetIsOn();
            config.ShowMinimapBoxOnTopOfShipBlips = this.showMinimapBoxOnTopOfShipBlipsToggle.GetIsOn();
            config.DisableHoldShiftToMultiPlace = this.disableHoldShiftToMultiPlaceToggle.GetIsOn();
            config.TreatLeftAndRightModifiersAsSeparateKeys = this.treatLeftAndRightModifiersAsSeparateKeysToggle.GetIsOn();

            // The fullscreen size is left unchanged when no resolution is selected, for example
            // when neither the stored fullscreen size nor the actual screen size matched an entry
            // in ScreenResolutionData.List.
            if (this.currentlySelectedFullscreenResolutionData != null)
            {
                config.FullscreenWidth = this.currentlySelectedFullscreenResolutionData.Width;
                config.FullscreenHeight = this.currentlySelectedFullscreenResolutionData.Height;
            }
            // The refresh rate and fullscreen flag are written whether or not a resolution was
            // picked.
            config.FullscreenPreferredRefreshRate = this.fullscreenRefreshSlider.GetSelectedItem();
            config.IsFullscreen = this.isFullscreenToggle.GetIsOn();
            #endregion

            #region Graphics
            config.SortShipTextures = this.sortShipTexturesToggle.GetIsOn();
            config.DisableStarfields = this.disableStarBackgroundsToggle.GetIsOn();
            config.DisableNebulae = this.disableNebulaBackgroundsToggle.GetIsOn();
            config.DisablePlanetDisplay = this.disablePlanetDisplayToggle.GetIsOn();
            config.DisableJunkRockDisplay = this.disableJunkAndRockDisplayToggle.GetIsOn();
            config.HideShots = this.hideShotsToggle.GetIsOn();
            config.HideExplosions = this.hideExplosionsToggle.GetIsOn();
            config.DisableDamagedShipSmoke = this.disableDamagedShipSmokeToggle.GetIsOn();
            config.DisableBoostLines = this.disableMunitionsAndShieldBoostingLinesToggle.GetIsOn();
            config.DisableForceFieldRotation = this.disableForcefieldRotationToggle.GetIsOn();
            config.ReduceVisualStimulation = this.reduceVisualStimulationToggle.GetIsOn();
            #endregion

            #region Audio
            config.MusicVolume = musicVolumeSlider.GetSelectedItem();
            config.MasterSoundVolume = this.masterSoundVolumeSlider.GetSelectedItem();
            config.WeaponVolume = this.weaponSoundVolumeSlider.GetSelectedItem();
            config.ExplosionVolume = this.explosionSoundVolumeSlider.GetSelectedItem();
            config.VoiceVolume = this.voiceSoundVolumeSlider.GetSelectedItem();
            config.InterfaceVolume = this.interfaceSoundVolumeSlider.GetSelectedItem();
            config.ShipSoundsVolume = this.shipSoundsVolumeSlider.GetSelectedItem();
            config.AlertsVolume = this.alertsSoundVolumeSlider.GetSelectedItem();

            config.DisableMusic = this.disableMusicToggle.GetIsOn();
            config.DisableSound = this.disableSoundToggle.GetIsOn();
            #endregion

            // Some things require us to do stuff after saving. 

            // In networking, NetworkClientWrapper and NetworkServerWrapper hold stuff we need to refresh
            if (shouldReinitializeNetworkData || shouldReinitializeMaximumTransmissionUnit)
            {
                // Runs only when the port or MTU differs from its old value, so saving the same
                // numbers again leaves the client and server wrappers running.
                NetworkClientWrapper.Instance.ShutDown(true);
                NetworkServerWrapper.Instance.ShutDown(true);
            }

            // Written after every field has been assigned, so the saved file holds the full new
            // set.
            config.SaveToDisk();

            // The resolution, for one, needs changes to be applied right away.
            Game.SetScreenResolution();

            // Moves the volume baseline to the values just saved, so RevertToStartingVolume
            // restores these and not the levels from before the save.
            this.StartingMasterSoundVolume = config.MasterSoundVolume;
            this.StartingWeaponVolume = config.WeaponVolume;
            this.StartingExplosionVolume = config.ExplosionVolume;
            this.StartingVoiceVolume = config.VoiceVolume;
            this.StartingInterfaceVolume = config.InterfaceVolume;
            this.StartingShipSoundsVolume = config.ShipSoundsVolume;
            this.StartingAlertsVolume = config.AlertsVolume;
            this.StartingMusicVolume = config.MusicVolume;

            ShouldBeDrawnNextGUIFrame = false;
        });

        this.EndRow();
        #endregion

        this.SetFromControls();
    }
    /// <summary>
    /// Runs before each showing. It copies every setting into its control, so the window opens with
    /// the stored values and not with edits left from a cancelled visit; it then snapshots the
    /// volumes and forces the Game tab.
    /// </summary>
    protected override void SubclassPreShow()
    {
        GameSettings config = Game.Instance.GameSettings;

        this.gameDataDirectoryTextbox.SetText(Configuration.CurrentDirectory);

        #region Game
        this.networkPortTextbox.SetText(config.NetworkPort.ToString());
        this.maximumTransmissionUnitTextbox.SetText(config.MaximumTransmissionUnit.ToString());
        this.autosaveIntervalTextbox.SetText(config.AutosaveInterval.ToString());
        this.dontOverwriteAutosavesToggle.SetIsOn(config.KeepAutosaves);
        this.automaticallyCheckForUpdatesOnGameStartToggle.SetIsOn(config.AutomaticallyCheckForUpdates);

        this.useTBSFriendlyPauseToggle.SetIsOn(config.UseTBSFriendlyPause);
        this.playMusicAndDontDimScreenWhilePausedToggle.SetIsOn(config.KeepPlayingMusicWhilePaused);

        // config.NetworkSyncSize must be a key in NetworkSyncSizeData.Dictionary, or this lookup
        // throws KeyNotFoundException.
        this.networkSyncSizeSelect.SetSelectedItem(NetworkSyncSizeData.Dictionary[config.NetworkSyncSize]);
        this.skipBatchNetworkSendingToggle.SetIsOn(config.SkipBatchNetworkSending);

        this.defaultPanSpeedIsFastToggle.SetIsOn(config.ReversePanSpeed);
        this.defaultZoomSpeedIsFastToggle.SetIsOn(config.ReverseZoomSpeed);
        this.mousePansViewWhenAtScreenEdgeToggle.SetIsOn(config.AllowEdgePanning);
        this.restoreZoomWhenActivatingControlGroupToggle.SetIsOn(config.RestoreZoomWhenActivatingControlGroup);
        this.zoomInHotkeysCenterOnCursorToggle.SetIsOn(config.ZoomInHotkeysCenterOnCursor);
        this.zoomIncrementsSlider.SetSelectedItem(config.ZoomIncrements);
        this.zoomMouseWheelSpeedSlider.SetSelectedItem(config.MouseWheelZoomSpeed);
        this.zoomKeyboardSpeedSlider.SetSelectedItem(config.KeyboardZoomSpeed);
        this.panSpeedSlider.SetSelectedItem(config.PanLevel);
        this.farZoomThresholdSlider.SetSelectedItem(config.ShowIconsAt);
        this.iconGroupingDistanceSelect.SetSelectedItem(config.IconGroupingDistance);
        #endregion

        #region Interface
        this.useGameWindowSizeToggle.SetIsOn(config.SizeWindow);
        this.showShipRechargeBarsToggle.SetIsOn(config.ShowShipRechargeBars);
        this.hideShipBarsInFarZoomToggle.SetIsOn(config.HideShipBarsInFarZoom);
        this.omitNumeralFromMarkIShipIconsToggle.SetIsOn(config.OmitMarkINumerals);
        this.showInGameScoreByDefaultToggle.SetIsOn(config.ShowScoreByDefault);
        this.alwaysShowPlanetNamesInGalaxyMapToggle.SetIsOn(config.AlwaysShowPlanetNames);
        this.alwaysDisplayWormholeNamesInFrontOfShipsToggle.SetIsOn(config.AlwaysDisplayWormholeNamesTopmost);
        this.showIntelSummaryByCursorToggle.SetIsOn(config.ShowIntelSummaryByCursor);
        this.showMinimapBoxOnTopOfShipBlipsToggle.SetIsOn(config.ShowMinimapBoxOnTopOfShipBlips);
        this.disableHoldShiftToMultiPlaceToggle.SetIsOn(config.DisableHoldShiftToMultiPlace);
        this.treatLeftAndRightModifiersAsSeparateKeysToggle.SetIsOn(config.TreatLeftAndRightModifiersAsSeparateKeys);

        // The fullscreen, resolution, refresh and window-size controls are loaded only when the
        // platform supports in-game resolution changes. On other platforms they keep whatever they
        // held, and Save still writes them back.
        if (Game.Instance.PlatformSupportsInGameResolutionChanges)
        {
            this.isFullscreenToggle.SetIsOn(config.IsFullscreen);
            // Cleared first so a pick from an earlier visit cannot remain when nothing matches
            // now.
            this.currentlySelectedFullscreenResolutionData = null;
            // Looks for the stored fullscreen size first and falls back to the actual screen size.
            // For example, with 1920x1080 stored but not listed, and the game running at 1280x720,
            // which is listed, the 1280x720 entry is chosen. If neither size matches, the field
            // stays null.
            foreach (ScreenResolutionData item in ScreenResolutionData.List)
            {
                if (config.FullscreenWidth == item.Width && config.FullscreenHeight == item.Height)
                {
                    this.currentlySelectedFullscreenResolutionData = item;
                    break;
                }
            }
            if (this.currentlySelectedFullscreenResolutionData == null)
            {
                foreach (ScreenResolutionData item in ScreenResolutionData.List)
                {
                    if (Game.Instance.ActualWidth == item.Width && Game.Instance.ActualHeight == item.Height)
                    {
                        this.currentlySelectedFullscreenResolutionData = item;
                        break;
                    }
                }
            }
            // The items are set before the selection so that the selected entry is among them.
            this.fullscreenResolutionDropdown.SetItems(ScreenResolutionData.List);
            this.fullscreenResolutionDropdown.SetSelectedItem(this.currentlySelectedFullscreenResolutionData);
            this.fullscreenRefreshSlider.SetSelectedItem(config.FullscreenPreferredRefreshRate);

            this.gameWindowWidthTextbox.SetText(config.WindowWidth.ToString());
            this.gameWindowHeightTextbox.SetText(config.WindowHeight.ToString());
        }
        #endregion

        #region Graphics
        this.sortShipTexturesToggle.SetIsOn(config.SortShipTextures);
        this.disableStarBackgroundsToggle.SetIsOn(config.DisableStarfields);
        this.disableNebulaBackgroundsToggle.SetIsOn(config.DisableNebulae);
        this.disablePlanetDisplayToggle.SetIsOn(config.DisablePlanetDisplay);
        this.disableJunkAndRockDisplayToggle.SetIsOn(config.DisableJunkRockDisplay);
        this.hideShotsToggle.SetIsOn(config.HideShots);
        this.hideExplosionsToggle.SetIsOn(config.HideExplosions);
        this.disableDamagedShipSmokeToggle.SetIsOn(config.DisableDamagedShipSmoke);
        this.disableMunitionsAndShieldBoostingLinesToggle.SetIsOn(config.DisableBoostLines);
        this.disableForcefieldRotationToggle.SetIsOn(config.DisableForceFieldRotation);
        this.reduceVisualStimulationToggle.SetIsOn(config.ReduceVisualStimulation);
        #endregion

        #region Audio
        musicVolumeSlider.SetSelectedItem(config.MusicVolume);
        masterSoundVolumeSlider.SetSelectedItem(config.MasterSoundVolume);
        weaponSoundVolumeSlider.SetSelectedItem(config.WeaponVolume);
        explosionSoundVolumeSlider.SetSelectedItem(config.ExplosionVolume);
        voiceSoundVolumeSlider.SetSelectedItem(config.VoiceVolume);
        interfaceSoundVolumeSlider.SetSelectedItem(config.InterfaceVolume);
        shipSoundsVolumeSlider.SetSelectedItem(config.ShipSoundsVolume);
        alertsSoundVolumeSlider.SetSelectedItem(config.AlertsVolume);

        disableMusicToggle.SetIsOn(config.DisableMusic);
        disableSoundToggle.SetIsOn(config.DisableSound);
        #endregion

        // Runs after every control has been loaded, taking the baseline that Cancel and View
        // Controls will restore.
        this.RememberStartingVolume();

        // Passes true so the hide-and-show pass and the button highlight still run when currentTab
        // is already Game, as on the first showing.
        this.SwitchToTab(SettingsWindowTab.Game, true);
    }

    /// <summary>
    /// Re-centres the window on every call. If the resource bar is shown and overlaps the window,
    /// it then moves the window to 15 below the bar; for example, with the bar's bottom at 40 and
    /// the window's top at 20, it calls SetY(55).
    /// </summary>
    protected override bool SubclassPreRender()
    {
        CenterWindow();

        //move down to bottom of resource bar if needed
        if (ResourceWindow.Instance.ShouldBeDrawnNextGUIFrame)
        {
            if (Bounds.yMin < ResourceWindow.Instance.Bounds.yMax)
            {
                this.SetY((int)ResourceWindow.Instance.Bounds.yMax + 15);
            }
        }

        return base.SubclassPreRender();
    }
}
