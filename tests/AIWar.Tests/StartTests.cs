using System.IO;
using Xunit;

public class StartTests
{
    /// <summary>
    /// Starts AIWar.exe under Mono in a fresh home folder, as the README does, and plays the first
    /// start: the new profile (name field, Save), the licence window's own ContinueTrial, then the
    /// main menu's settings button. Without language files every text shows as its key.
    /// </summary>
    [Fact]
    public void FirstStartReachesTheMainMenuAndItsSettingsButtonOpensTheSettings()
    {
        string home = Path.Combine( Path.GetTempPath(), "StartTests-" + Path.GetRandomFileName() );
        Directory.CreateDirectory( home );
        try
        {
            string errors;
            string output = TestWorld.RunProgram( string.Empty, "frames 40\nclick 708 374\ntype Tester\nclick Save\nframes 10\nclick ContinueTrial\nframes 10\nscreen\n" +
                "click MainMen_btnSetting\nframes 5\nscreen\nquit\n", home, out errors );

            string[] screens = output.Split( new string[] { "\n.\n" }, System.StringSplitOptions.None );
            Assert.DoesNotContain( "no control:", output );
            Assert.Contains( "MainMen_btnStartGame", screens[0] );
            Assert.Contains( "MainMen_btnSetting", screens[0] );
            Assert.Contains( "ExitToOS", screens[0] );
            Assert.DoesNotContain( "WindowHeader_Settings", screens[0] );
            Assert.Contains( "WindowHeader_Settings", screens[1] );
        }
        finally
        {
            Directory.Delete( home, true );
        }
    }
}
