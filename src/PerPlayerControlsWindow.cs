/*
 * Builds a two-column form of toggles and count sliders, fills it from the local player's
 * PlayerGalaxySettings each time it opens, and on Save packs the controls into a fresh settings
 * object that it hands to the game as a command. SubclassInit lays out the controls once.
 * SubclassPreShow copies the settings into them, and ReadSettingsFromControls copies them back
 * out. All three must cover the same settings: a control created in SubclassInit but left out of
 * the other two is shown but is never loaded or saved. Cancel only hides the window, and the next
 * open reloads everything, so unsaved edits are lost.
 */
using UnityEngine;

/// <summary>
/// Edits the local player's galaxy-wide settings (PlayerGalaxySettings). Most of them were once
/// set by placing control nodes, so each is labelled with the name of its old control node type.
/// Save sends the settings as a game command, so every machine applies them in the same turn.
/// </summary>
public class PerPlayerControlsWindow : AbstractZenmevelWindow
{
    /// <summary>
    /// The only values the auto-build sliders can select, zero through ten. Every slider made by
    /// AddNodeSlider shares this one array as its item list.
    /// </summary>
    private static readonly int[] AutoBuildCounts = new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };

    /// <summary>
    /// One control per setting, each created in SubclassInit and read and written by name in
    /// SubclassPreShow and ReadSettingsFromControls.
    /// </summary>
    private ZenmevelToggle pauseAllConstructorsToggle;
    private ZenmevelToggle isShipMovementGroupedToggle;
    private ZenmevelToggle allowTeamControlOfShipsToggle;
    private ZenmevelToggle autoFRDMilitaryToggle;
    private ZenmevelToggle autoFRDEngineersToggle;
    private ZenmevelToggle frdLimitedTo80000Toggle;
    private ZenmevelToggle engineersDoNotAutoAssistAlliesToggle;
    private ZenmevelToggle engineersDoNotAutoAssistQueuesToggle;
    private ZenmevelToggle makeFormationOffsetsStickyToggle;
    private ZenmevelToggle noEvadeBehaviorOnFriendlyPlanetsToggle;
    private ZenmevelToggle mrsRepairedShipsStayAtMRSToggle;
    private ZenmevelToggle engineersPreferNonMilitaryToggle;
    private ZenmevelToggle disableAutoManufactoryManagementToggle;
    private ZenmevelToggle sniperFocusFireToggle;
    private ZenmevelToggle nonSniperFocusFireToggle;
    private ZenmevelToggle noRallyingToAlliedRallyPostToggle;
    private ZenmevelToggle reclaimedShipsRallyToRallyPostToggle;
    private ZenmevelToggle engineersDoNotAutoAssistLowPowerShipsToggle;
    /// <summary>
    /// Sliders choose an int from AutoBuildCounts, so each of these settings is saved as a value
    /// from 0 to 10.
    /// </summary>
    private ZenmevelHorizontalSlider<int> autoBuildEngineerISlider;
    private ZenmevelHorizontalSlider<int> autoBuildEngineerIISlider;
    private ZenmevelHorizontalSlider<int> autoBuildEngineerIIISlider;
    private ZenmevelHorizontalSlider<int> autoBuildRebuilderSlider;

    /// <summary>
    /// The constructor is private, so Instance below is the only window of this type.
    /// </summary>
    private PerPlayerControlsWindow()
        : base( WindowOrderTier.Bottom )
    {
        // Dragging is off. SubclassPreRender recentres the window before every render, so a moved
        // position would not last anyway.
        this.AllowsDragging = false;
        this.SuppressesGameHUD = true;
    }

    /// <summary>
    /// Created when the type is first used and kept for the whole run; SubclassInit and
    /// SubclassPreShow run on this same object.
    /// </summary>
    public static PerPlayerControlsWindow Instance = new PerPlayerControlsWindow();

    /// <summary>
    /// Nothing is cached per game: SubclassPreShow reloads every control from the current player's
    /// settings on each open.
    /// </summary>
    protected override void SubclassReinitializeForNewGame()
    {
    }

    protected override void SubclassInit()
    {
        // The two toggles below use their own keys in the general language table. Every later
        // control gets its label from its control node type through AddNodeToggle or
        // AddNodeSlider.
        this.ToolbarText = Language.Current.GetValue( "GameButton_OpenPerPlayerControlsWindow" );

        // Controls appear in the order they are added, so this first block forms the left column.
        // Moving an Add call moves the control on screen but does not change which setting it
        // edits.
        this.pauseAllConstructorsToggle = this.AddToggle( 360, 20, Language.Current.GetValue( "PerPlayerControls_PauseAllConstructors" ), null );
        this.isShipMovementGroupedToggle = this.AddToggle( 360, 20, Language.Current.GetValue( "PerPlayerControls_IsShipMovementGrouped" ), null );
        this.allowTeamControlOfShipsToggle = this.AddNodeToggle( ForegroundObjectType.UnusedControlNodeAllowTeamControlOfShips );
        this.autoFRDMilitaryToggle = this.AddNodeToggle( ForegroundObjectType.UnusedControlNodeAutoFRDMilitary );
        this.autoFRDEngineersToggle = this.AddNodeToggle( ForegroundObjectType.UnusedControlNodeAutoFRDEngineers );
        this.frdLimitedTo80000Toggle = this.AddNodeToggle( ForegroundObjectType.UnusedControlNodeFRDLimitedTo80000 );
        this.engineersDoNotAutoAssistAlliesToggle = this.AddNodeToggle( ForegroundObjectType.UnusedControlNodeEngineersDoNotAutoAssistAllies );
        this.engineersDoNotAutoAssistQueuesToggle = this.AddNodeToggle( ForegroundObjectType.UnusedControlNodeEngineersDoNotAutoAssistQueues );
        this.engineersDoNotAutoAssistLowPowerShipsToggle = this.AddNodeToggle( ForegroundObjectType.UnusedControlNodeEngineersDoNotAutoAssistLowPowerShips );
        this.engineersPreferNonMilitaryToggle = this.AddNodeToggle( ForegroundObjectType.UnusedControlNodeEngineersPreferNonMilitary );

        // Everything added after this goes into a second column beside the first.
        this.EndLayoutColumnAndStartAnother();

        this.makeFormationOffsetsStickyToggle = this.AddNodeToggle( ForegroundObjectType.UnusedControlNodeMakeFormationOffsetsSticky );
        this.noEvadeBehaviorOnFriendlyPlanetsToggle = this.AddNodeToggle( ForegroundObjectType.UnusedControlNodeNoEvadeBehaviorOnFriendlyPlanets );
        this.mrsRepairedShipsStayAtMRSToggle = this.AddNodeToggle( ForegroundObjectType.UnusedControlNodeMRSRepairedShipsStayAtMRS );
        this.disableAutoManufactoryManagementToggle = this.AddNodeToggle( ForegroundObjectType.UnusedControlNodeDisableAutoManufactoryManagement );
        this.sniperFocusFireToggle = this.AddNodeToggle( ForegroundObjectType.UnusedControlNodeSniperFocusFire );
        this.nonSniperFocusFireToggle = this.AddNodeToggle( ForegroundObjectType.UnusedControlNodeNonSniperFocusFire );
        this.noRallyingToAlliedRallyPostToggle = this.AddNodeToggle( ForegroundObjectType.UnusedControlNodeNoRallyingToAlliedRallyPost );
        this.reclaimedShipsRallyToRallyPostToggle = this.AddNodeToggle( ForegroundObjectType.UnusedControlNodeReclaimedShipsRallyToRallyPost );

        // The four auto-build counts sit at the bottom of the second column, each as a labelled
        // slider row.
        this.autoBuildEngineerISlider = this.AddNodeSlider( ForegroundObjectType.UnusedControlNodeAutoBuildEngineerI );
        this.autoBuildEngineerIISlider = this.AddNodeSlider( ForegroundObjectType.UnusedControlNodeAutoBuildEngineerII );
        this.autoBuildEngineerIIISlider = this.AddNodeSlider( ForegroundObjectType.UnusedControlNodeAutoBuildEngineerIII );
        this.autoBuildRebuilderSlider = this.AddNodeSlider( ForegroundObjectType.UnusedControlNodeAutoBuildRebuilders );

        // Starts a new section, so the button row sits below both columns and not inside the
        // second one.
        this.EndLayoutHorizontalSectionAndStartAnother();

        this.BeginRow();
        this.AddButton( 150, 26, Language.Current.GetValue( "Cancel" ), delegate
        {
            // Hides the window without reading the controls, so nothing changes and the edits are
            // dropped.
            this.ShouldBeDrawnNextGUIFrame = false;
        } );
        this.AddButton( 150, 26, Language.Current.GetValue( "Save" ), delegate
        {
            // This handler does not write to the player's GalaxySettings itself. It packs the
            // local player's number and the serialized settings into a SyncPlayerGlobalSettings
            // command and requests it from the game.
            GameCommand command = GameCommand.Create( GameCommandType.SyncPlayerGlobalSettings, false );
            // ReadSettingsFromControls starts from a new PlayerGalaxySettings, so a setting it
            // does not copy is sent with the value a new object has, not the player's current
            // value.
            command.Fill( Game.Instance.LocalPlayerNumber, this.ReadSettingsFromControls().SerializeToString() );
            Game.Instance.RequestGameCommand( command );
            this.ShouldBeDrawnNextGUIFrame = false;
        } );
        this.EndRow();

        this.SetFromControls();
    }

    /// <summary>
    /// Makes a toggle with the same 360 by 20 size as the two plain toggles. Its label is looked up
    /// in the ship language table under the node type's name plus "_Full"; for
    /// UnusedControlNodeSniperFocusFire the key is "UnusedControlNodeSniperFocusFire_Full".
    /// </summary>
    private ZenmevelToggle AddNodeToggle( ForegroundObjectType ControlNodeType )
    {
        return this.AddToggle( 360, 20, Language.CurrentShips.GetValue( ControlNodeType + "_Full" ), null );
    }

    /// <summary>
    /// Builds one row: a 230-wide label found by the same "_Full" key as AddNodeToggle, then a
    /// 90-wide slider over AutoBuildCounts. The row is closed before returning, so the next control
    /// starts a new line.
    /// </summary>
    private ZenmevelHorizontalSlider<int> AddNodeSlider( ForegroundObjectType ControlNodeType )
    {
        this.BeginRow();
        this.AddLabel( 230, 20, Language.CurrentShips.GetValue( ControlNodeType + "_Full" ) );
        ZenmevelHorizontalSlider<int> slider = this.AddHorizontalSlider( 90, 20, 30, AutoBuildCounts, null, null );
        this.EndRow();
        return slider;
    }

    /// <summary>
    /// The controls start from the local player's current settings each time the window opens.
    /// </summary>
    protected override void SubclassPreShow()
    {
        // Reads the live settings object of the local player, found by indexing players with
        // LocalPlayerNumber. The controls only copy its values, so flipping a toggle does not
        // change the settings until Save.
        PlayerGalaxySettings settings = Game.Instance.players[Game.Instance.LocalPlayerNumber].GalaxySettings;
        this.pauseAllConstructorsToggle.SetIsOn( settings.PauseAllConstructors );
        this.isShipMovementGroupedToggle.SetIsOn( settings.IsShipMovementGrouped );
        this.allowTeamControlOfShipsToggle.SetIsOn( settings.AllowTeamControlOfShips );
        this.autoFRDMilitaryToggle.SetIsOn( settings.AutoFRDMilitary );
        this.autoFRDEngineersToggle.SetIsOn( settings.AutoFRDEngineers );
        this.frdLimitedTo80000Toggle.SetIsOn( settings.FRDLimitedTo80000 );
        this.engineersDoNotAutoAssistAlliesToggle.SetIsOn( settings.EngineersDoNotAutoAssistAllies );
        this.engineersDoNotAutoAssistQueuesToggle.SetIsOn( settings.EngineersDoNotAutoAssistQueues );
        this.makeFormationOffsetsStickyToggle.SetIsOn( settings.MakeFormationOffsetsSticky );
        this.noEvadeBehaviorOnFriendlyPlanetsToggle.SetIsOn( settings.NoEvadeBehaviorOnFriendlyPlanets );
        this.mrsRepairedShipsStayAtMRSToggle.SetIsOn( settings.MRSRepairedShipsStayAtMRS );
        this.engineersPreferNonMilitaryToggle.SetIsOn( settings.EngineersPreferNonMilitary );
        this.disableAutoManufactoryManagementToggle.SetIsOn( settings.DisableAutoManufactoryManagement );
        this.sniperFocusFireToggle.SetIsOn( settings.SniperFocusFire );
        this.nonSniperFocusFireToggle.SetIsOn( settings.NonSniperFocusFire );
        this.noRallyingToAlliedRallyPostToggle.SetIsOn( settings.NoRallyingToAlliedRallyPost );
        this.reclaimedShipsRallyToRallyPostToggle.SetIsOn( settings.ReclaimedShipsRallyToRallyPost );
        this.engineersDoNotAutoAssistLowPowerShipsToggle.SetIsOn( settings.EngineersDoNotAutoAssistLowPowerShips );
        // Each slider is moved to the stored count, which should be one of AutoBuildCounts.
        this.autoBuildEngineerISlider.SetSelectedItem( settings.AutoBuildEngineerI );
        this.autoBuildEngineerIISlider.SetSelectedItem( settings.AutoBuildEngineerII );
        this.autoBuildEngineerIIISlider.SetSelectedItem( settings.AutoBuildEngineerIII );
        this.autoBuildRebuilderSlider.SetSelectedItem( settings.AutoBuildRebuilder );
    }

    /// <summary>
    /// The mirror of SubclassPreShow: every control is read into a new settings object, one line
    /// per setting. Only the Save handler calls it.
    /// </summary>
    private PlayerGalaxySettings ReadSettingsFromControls()
    {
        PlayerGalaxySettings settings = new PlayerGalaxySettings();
        settings.PauseAllConstructors = this.pauseAllConstructorsToggle.GetIsOn();
        settings.IsShipMovementGrouped = this.isShipMovementGroupedToggle.GetIsOn();
        settings.AllowTeamControlOfShips = this.allowTeamControlOfShipsToggle.GetIsOn();
        settings.AutoFRDMilitary = this.autoFRDMilitaryToggle.GetIsOn();
        settings.AutoFRDEngineers = this.autoFRDEngineersToggle.GetIsOn();
        settings.FRDLimitedTo80000 = this.frdLimitedTo80000Toggle.GetIsOn();
        settings.EngineersDoNotAutoAssistAllies = this.engineersDoNotAutoAssistAlliesToggle.GetIsOn();
        settings.EngineersDoNotAutoAssistQueues = this.engineersDoNotAutoAssistQueuesToggle.GetIsOn();
        settings.MakeFormationOffsetsSticky = this.makeFormationOffsetsStickyToggle.GetIsOn();
        settings.NoEvadeBehaviorOnFriendlyPlanets = this.noEvadeBehaviorOnFriendlyPlanetsToggle.GetIsOn();
        settings.MRSRepairedShipsStayAtMRS = this.mrsRepairedShipsStayAtMRSToggle.GetIsOn();
        settings.EngineersPreferNonMilitary = this.engineersPreferNonMilitaryToggle.GetIsOn();
        settings.DisableAutoManufactoryManagement = this.disableAutoManufactoryManagementToggle.GetIsOn();
        settings.SniperFocusFire = this.sniperFocusFireToggle.GetIsOn();
        settings.NonSniperFocusFire = this.nonSniperFocusFireToggle.GetIsOn();
        settings.NoRallyingToAlliedRallyPost = this.noRallyingToAlliedRallyPostToggle.GetIsOn();
        settings.ReclaimedShipsRallyToRallyPost = this.reclaimedShipsRallyToRallyPostToggle.GetIsOn();
        settings.EngineersDoNotAutoAssistLowPowerShips = this.engineersDoNotAutoAssistLowPowerShipsToggle.GetIsOn();
        // GetSelectedItem returns the chosen entry of AutoBuildCounts, so a slider at its fourth
        // stop gives 3.
        settings.AutoBuildEngineerI = this.autoBuildEngineerISlider.GetSelectedItem();
        settings.AutoBuildEngineerII = this.autoBuildEngineerIISlider.GetSelectedItem();
        settings.AutoBuildEngineerIII = this.autoBuildEngineerIIISlider.GetSelectedItem();
        settings.AutoBuildRebuilder = this.autoBuildRebuilderSlider.GetSelectedItem();
        return settings;
    }

    protected override bool SubclassPreRender()
    {
        // Recentres before each render and then lets the base class decide what to return.
        this.CenterWindow();
        return base.SubclassPreRender();
    }
}
