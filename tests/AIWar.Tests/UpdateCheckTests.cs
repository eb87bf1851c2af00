using System.Reflection;
using Xunit;

public class UpdateCheckTests
{
    /// <summary>
    /// The update list as the check hands it on: versions not above GameVersion are skipped, a B
    /// marks a beta, and a beta below the newest official version seen before it is skipped.
    /// </summary>
    [Fact]
    public void ParseUpdatesIntoListKeepsNewerOfficialAndBetaVersions()
    {
        Game game = Game.Instance;
        int v = Game.GameVersion;
        string xml = "<updates><update>" + ( v - 10 ) + "|old</update><update>" + ( v + 2 ) + "|official</update>" +
            "<update>B" + ( v + 1 ) + "|oldbeta</update><update>B" + ( v + 3 ) + "|beta</update><update>B" + ( v - 1 ) + "|older</update></updates>";

        typeof( Game ).GetMethod( "ParseUpdatesIntoList", BindingFlags.NonPublic | BindingFlags.Instance ).Invoke( game, new object[] { xml } );

        Assert.Single( game.OfficialUpdates );
        Assert.Equal( v + 2, game.OfficialUpdates[0].VersionNumber );
        Assert.Equal( "official", game.OfficialUpdates[0].DownloadLocation );
        Assert.Single( game.BetaUpdates );
        Assert.Equal( v + 3, game.BetaUpdates[0].VersionNumber );
        Assert.Equal( "beta", game.BetaUpdates[0].DownloadLocation );
    }
}
