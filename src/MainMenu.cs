using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The title screen's menu: freestanding buttons in a staircase rising from the bottom right of
/// the screen, with no window box. It shows itself whenever the game sits at the title and no
/// other menu window is open, so closing any of the windows it opens brings it back.
/// </summary>
public class MainMenu : AbstractZenmevelWindow
{
    private ZenmevelButton updateButton;

    private MainMenu()
        : base( WindowOrderTier.Bottom )
    {
        // A palette is not closed by showing it, and is closed when a menu window opens.
        this.IsPaletteStyleWindow = true;
        this.IsWindowBackgroundDrawn = false;
        this.AllowsDragging = false;
        this.CountsAsMainMenuWindow = false;
    }

    public static MainMenu Instance = new MainMenu();

    protected override void SubclassReinitializeForNewGame()
    {
    }

    protected override void SubclassInit()
    {
        AddMenuButton( Language.Current.GetValue( "MainMen_btnStartGame" ), delegate
        {
            // The lobby windows show themselves once the game is in the lobby; this machine hosts.
            this.ShouldBeDrawnNextGUIFrame = false;
            Game.Instance.IsGameHost = true;
            Game.Instance.InLobby = true;
            if ( !Game.IsSecondGameOnMachine )
                NetworkServerWrapper.Instance.StartServer();
        } );
        // Tutorial.Start clears whatever game there is and sets up the lesson's own match.
        foreach ( Tutorial tutorial in Tutorial.Tutorials )
        {
            Tutorial tutorialToStart = tutorial;
            AddMenuButton( tutorialToStart.ToString(), delegate
            {
                this.ShouldBeDrawnNextGUIFrame = false;
                tutorialToStart.Start();
            } );
        }
        AddWindowButton( "MainMen_btnFindLANGame", FindLANGameWindow.Instance );
        AddWindowButton( "WindowHeader_LoadGame", LoadGameMenu.Instance );
        AddWindowButton( "MainMen_btnSetting", SettingsMenu.Instance );
        AddMenuButton( Language.Current.GetValue( "ViewControls" ), delegate
        {
            // Back in the bindings menu then closes it instead of reopening the settings.
            InputBindingsMenu.Instance.WasNotOpenedFromSettingsThisTime = true;
            InputBindingsMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
        } );
        AddWindowButton( "Profiles", ProfileMenu.Instance );
        AddMenuButton( Language.Current.GetValue( "Achievements_Header" ), delegate
        {
            AchievementsWindow.Instance.Show( AchievementsWindow.DEFAULT_TAB );
        } );
        AddWindowButton( "LicenseKeysHeader", LicenseKeysWindow.Instance );
        // Shown only when the update check found a newer version.
        this.updateButton = AddMenuButton( Language.Current.GetValue( "MainMen_btnUpdate" ), delegate
        {
            Game.Instance.StartUpdateProcess();
        } );
        AddMenuButton( Language.Current.GetValue( "ExitToOS" ), delegate
        {
            ConfirmPopup.Instance.Show( Language.Current.GetValue( "ReallyExit" ) + "\n" + Language.Current.GetValue( "ConfirmExit" ), delegate
            {
                Game.Instance.ForceClose();
            }, null );
        } );
    }

    /// <summary>
    /// Style 3 is the root menu's button, 134 by 44.
    /// </summary>
    private ZenmevelButton AddMenuButton( string Text, ZenmevelButtonClickDelegate ClickDelegate )
    {
        return AddFreestandingButton( Text, Game.STYLE_FREESTANDING_SMALL_BUTTON, ColorMath.AlmostWhite, delegate
        {
            Game.Instance.PlaySound( "TabChange", SoundType.Interface );
            ClickDelegate();
        } );
    }

    /// <summary>
    /// A button, labelled with the text of LanguageKey, that opens Window.
    /// </summary>
    private void AddWindowButton( string LanguageKey, AbstractZenmevelWindow Window )
    {
        AddMenuButton( Language.Current.GetValue( LanguageKey ), delegate
        {
            Window.ShouldBeDrawnNextGUIFrame = true;
        } );
    }

    /// <summary>
    /// Shown at the title (the game has finished loading, no game runs and no lobby is open)
    /// while no other window that counts as a main menu window is open.
    /// </summary>
    public override void PerformPreGUILogic()
    {
        bool shouldShow = Game.Instance.HasStartedInit &&
            Game.Instance.CurrentMultiStageProcess == MultiStageProcessType.None &&
            Game.Instance.RunStatus == RunStatus.GameStart &&
            !Game.Instance.InLobby &&
            !GetIsOtherMenuWindowOpen();
        if ( shouldShow != this.ShouldBeDrawnNextGUIFrame )
            this.ShouldBeDrawnNextGUIFrame = shouldShow;
    }

    private bool GetIsOtherMenuWindowOpen()
    {
        List<AbstractZenmevelWindow> windows = ZenmevelGUIManager.Instance.AllWindows;
        for ( int i = 0; i < windows.Count; i++ )
        {
            AbstractZenmevelWindow window = windows[i];
            if ( window != this && window.ShouldBeDrawnNextGUIFrame && window.CountsAsMainMenuWindow && !window.IsPaletteStyleWindow )
                return true;
        }
        return false;
    }

    protected override bool SubclassPreRender()
    {
        this.updateButton.IsVisible = Game.Instance.OfficialUpdates.Count > 0 || Game.Instance.BetaUpdates.Count > 0;
        this.FillScreen();
        this.StaggerControlsFromBottomBottomRight( Game.Instance.ActualHeight - 30, Game.Instance.ActualWidth - 30, 160,
            ZenmevelButton.FREESTANDING_SPACER_X, ZenmevelButton.FREESTANDING_SPACER_Y,
            ZenmevelButton.FREESTANDING_SMALL_WIDTH, ZenmevelButton.FREESTANDING_SMALL_HEIGHT, true, false, true );
        return true;
    }
}
