using System.Diagnostics;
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
        // The runner may run a shadow copy of this assembly: the program and its RuntimeData sit
        // in the folder the assembly was built to.
        string folder = Path.GetDirectoryName( new System.Uri( typeof( StartTests ).Assembly.CodeBase ).LocalPath );
        string program = Path.Combine( folder, "AIWar.exe" );
        string home = Path.Combine( Path.GetTempPath(), "StartTests-" + Path.GetRandomFileName() );
        Directory.CreateDirectory( home );
        ProcessStartInfo start = new ProcessStartInfo( "mono", "\"" + program + "\"" );
        start.WorkingDirectory = folder;
        start.UseShellExecute = false;
        start.RedirectStandardInput = true;
        start.RedirectStandardOutput = true;
        start.RedirectStandardError = true;
        start.EnvironmentVariables["HOME"] = home;
        start.EnvironmentVariables["XDG_DATA_HOME"] = Path.Combine( home, ".local/share" );
        try
        {
            using ( Process process = Process.Start( start ) )
            {
                System.Threading.Tasks.Task<string> output = process.StandardOutput.ReadToEndAsync();
                System.Threading.Tasks.Task<string> errors = process.StandardError.ReadToEndAsync();
                process.StandardInput.Write( "frames 40\nclick 708 374\ntype Tester\nclick Save\nframes 10\nclick ContinueTrial\nframes 10\nscreen\n" +
                    "click MainMen_btnSetting\nframes 5\nscreen\nquit\n" );
                process.StandardInput.Close();
                if ( !process.WaitForExit( 30000 ) )
                    process.Kill();
                Assert.True( process.HasExited, "the program did not end" );
                Assert.True( process.ExitCode == 0, "exit code " + process.ExitCode + "\n" + errors.Result );

                string[] screens = output.Result.Split( new string[] { "\n.\n" }, System.StringSplitOptions.None );
                Assert.DoesNotContain( "no control:", output.Result );
                Assert.Contains( "MainMen_btnStartGame", screens[0] );
                Assert.Contains( "MainMen_btnSetting", screens[0] );
                Assert.Contains( "ExitToOS", screens[0] );
                Assert.DoesNotContain( "WindowHeader_Settings", screens[0] );
                Assert.Contains( "WindowHeader_Settings", screens[1] );
            }
        }
        finally
        {
            Directory.Delete( home, true );
        }
    }
}
