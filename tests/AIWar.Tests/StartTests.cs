using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

public class StartTests
{
    // The first start, as the README plays it: the settings importer question (default settings),
    // the new profile (name field, Save), then the licence window's own ContinueTrial.
    private const string FirstStart = "frames 40\nclick UseDefaultSettings\nframes 5\nclick 708 374\ntype Tester\nclick Save\nframes 10\nclick ContinueTrial\nframes 10\n";
    // A later start in the same home folder: the profile exists, the licence window comes first.
    private const string LaterStart = "frames 40\nclick ContinueTrial\nframes 10\n";

    /// <summary>
    /// Starts AIWar.exe under Mono once for each input, one after the other in the same fresh home
    /// folder, and hands back the screens each run printed. Without language files every text
    /// shows as its key.
    /// </summary>
    private static List<string[]> RunInFreshHome( params string[] Inputs )
    {
        string home = Path.Combine( Path.GetTempPath(), "StartTests-" + Path.GetRandomFileName() );
        Directory.CreateDirectory( home );
        try
        {
            List<string[]> runs = new List<string[]>();
            foreach ( string input in Inputs )
            {
                string errors;
                string output = TestWorld.RunProgram( string.Empty, input + "quit\n", home, out errors );
                Assert.DoesNotContain( "no control:", output );
                runs.Add( output.Split( new string[] { "\n.\n" }, StringSplitOptions.None ) );
            }
            return runs;
        }
        finally
        {
            Directory.Delete( home, true );
        }
    }

    [Fact]
    public void FirstStartReachesTheMainMenuAndItsSettingsButtonOpensTheSettings()
    {
        string[] screens = RunInFreshHome( FirstStart + "screen\nclick MainMen_btnSetting\nframes 5\nscreen\n" )[0];
        Assert.Contains( "MainMen_btnStartGame", screens[0] );
        Assert.Contains( "MainMen_btnSetting", screens[0] );
        Assert.Contains( "ExitToOS", screens[0] );
        Assert.DoesNotContain( "WindowHeader_Settings", screens[0] );
        Assert.Contains( "WindowHeader_Settings", screens[1] );
    }

    // The achievements window opens on its default tab, the high scores, and hides the other tab.
    [Fact]
    public void TheAchievementsButtonOpensTheWindowOnItsDefaultTab()
    {
        string screen = RunInFreshHome( FirstStart + "click Achievements_Header\nframes 5\nscreen\n" )[0][0];
        Assert.Contains( "HighScores_Players", screen );
        Assert.DoesNotContain( "Achievements_Complete", screen );
    }

    [Fact]
    public void TheProfileSetSelectedIsCurrentAfterARestart()
    {
        List<string[]> runs = RunInFreshHome(
            FirstStart + "click Profiles\nframes 5\nclick AddNew\nframes 5\nclick 708 374\ntype Second\nclick Save\nframes 5\nclick Second\nclick SetSelected\nframes 5\n",
            LaterStart + "click Profiles\nframes 5\nscreen\n" );
        Assert.Contains( "Second MISSING LOCALIZATION:Current", runs[1][0] );
    }

    // The autosave interval box is set to 25 (its text erased first), saved with the window size
    // boxes as the settings menu fills them, and read back at the next start.
    [Fact]
    public void SettingsSavedWithoutTypingAWindowSizeAreThereAfterARestart()
    {
        List<string[]> runs = RunInFreshHome(
            FirstStart + "click MainMen_btnSetting\nframes 5\nclick 471 209\nkey Backspace\nkey Backspace\ntype 25\nclick Save\nframes 5\nscreen\n",
            LaterStart + "click MainMen_btnSetting\nframes 5\nscreen\n" );
        Assert.DoesNotContain( "InvalidSettings", runs[0][0] );
        Assert.Contains( "70x26\t25\n", runs[1][0] );
    }

    [Fact]
    public void EscapeInAGameOpensTheInGameMenuAndEscapeAgainClosesIt()
    {
        string[] screens = RunInFreshHome( FirstStart + "click MainMen_btnStartGame\nframes 40\nclick LOCALIZATION:StartGame\nframes 30\n" +
            "key Escape\nframes 3\nscreen\nkey Escape\nframes 3\nscreen\n" )[0];
        Assert.Contains( "ReturnToGame", screens[0] );
        Assert.DoesNotContain( "ReturnToGame", screens[1] );
    }

    // BasicTutorial1 from the main menu shows its first step's text, Enter moves on to the next
    // step, and a save made there loads back at that step.
    [Fact]
    public void ATutorialShowsItsStepsInTurnAndALoadedSaveGoesOnFromItsStep()
    {
        string save = Path.Combine( TestWorld.ProgramFolder, "RuntimeData/Save/StartTestsTutorial.sav" );
        try
        {
            List<string[]> runs = RunInFreshHome(
                FirstStart + "click BasicTutorial1\nframes 60\nscreen\nkey Return\nframes 5\nscreen\n" +
                "key Escape\nframes 5\nclick SaveGame\nframes 10\nclick 500 689\ntype StartTestsTutorial\nclick 972 717\nframes 10\n",
                LaterStart + "click WindowHeader_LoadGame\nframes 10\nclick StartTestsTutorial\nframes 3\nclick 972 703\nframes 100\nscreen\n" );
            Assert.Contains( "Bas_1Wel_1", runs[0][0] );
            Assert.DoesNotContain( "Bas_Home_1", runs[0][0] );
            Assert.Contains( "Bas_Home_1", runs[0][1] );
            Assert.Contains( "Bas_Home_1", runs[1][0] );
            Assert.DoesNotContain( "Bas_1Wel_1", runs[1][0] );
        }
        finally
        {
            File.Delete( save );
        }
    }

    // The station's Constructors tab (one item row) is remembered for every menu, so the dock's
    // menu then shows its one tab and no row: each button lies inside the window drawn before it.
    [Fact]
    public void ABuildMenuWithFewerRowsThanTheOneBeforeDrawsEachButtonInsideItsWindow()
    {
        string screen = RunInFreshHome( FirstStart + "click MainMen_btnStartGame\nframes 40\nclick LOCALIZATION:StartGame\nframes 30\n" +
            "key B\nframes 1\nclick 70 686\nframes 1\nkey D\nframes 2\nscreen\n" )[0][0];
        float[] window = null;
        foreach ( string line in screen.Split( '\n' ) )
        {
            string[] cells = line.Split( '\t' );
            if ( cells.Length < 2 )
                continue;
            float[] rect = Array.ConvertAll( cells[1].Split( ' ', ',', 'x' ), float.Parse );
            if ( cells[0] == "Window" )
                window = rect;
            else if ( cells[0] == "Button" )
                Assert.True( rect[0] >= window[0] && rect[1] >= window[1] && rect[0] + rect[2] <= window[0] + window[2] && rect[1] + rect[3] <= window[1] + window[3], line );
        }
        Assert.Contains( "Window\t4,653 52x70", screen );
    }

    // After the importer question, a question whose confirm callback asks a follow-up with Show:
    // confirming the first leaves the follow-up showing, and confirming that runs its own callback.
    [Fact]
    public void AQuestionAskedFromAConfirmCallbackShowsAndItsConfirmRunsItsOwnCallback()
    {
        NewGameTests.RunInFreshProgram( AskAFollowUpFromAConfirmCallback );
    }

    private static void AskAFollowUpFromAConfirmCallback()
    {
        try
        {
            NewGameTests.StartProgram();
            ConfirmPopup.Instance.HandleCancelClick();
            bool followUpConfirmed = false;
            ConfirmPopup.Instance.Show( "First", () => ConfirmPopup.Instance.Show( "FollowUp", () => followUpConfirmed = true, null ), null );
            ConfirmPopup.Instance.HandleConfirmClick();
            Assert.True( ConfirmPopup.Instance.ShouldBeDrawnNextGUIFrame );
            Assert.Equal( "FollowUp", ConfirmPopup.Instance.Content );
            ConfirmPopup.Instance.HandleConfirmClick();
            Assert.True( followUpConfirmed );
            Assert.False( ConfirmPopup.Instance.ShouldBeDrawnNextGUIFrame );
        }
        catch ( Exception e )
        {
            AppDomain.CurrentDomain.SetData( "failure", e.ToString() );
        }
    }
}
