using System;
using System.IO;
using Xunit;

public class CheatsTests
{
    /// <summary>
    /// Chat text typed in any case is matched against the cheat texts of the shipped language file
    /// (RuntimeData/Language/en/main.xml) and goes out as a game command; once the turn runs it,
    /// the local player has the cheat's metal. A mistyped cheat is no cheat (it goes out as chat).
    /// </summary>
    [Fact]
    public void ATypedCheatGivesTheLocalPlayerItsMetal()
    {
        Game game = Game.Instance;
        string currentDirectory = Configuration.CurrentDirectory;
        try
        {
            Configuration.CurrentDirectory = Path.Combine( TestWorld.ProgramFolder, "RuntimeData/" );
            Language.Initialize( "en" );
            TestWorld.Reset();
            game.SetCurrentPlanet( TestWorld.AddPlanet(), false );
            game.LocalPlayerNumber = 0;
            game.Options = new CurrentOptions();
            game.Options.EnableCheats = true;
            game.ClientRequestedCommands.Clear();

            Assert.False( Cheats.CheckCheat( "p100000metl" ) );
            Assert.True( Cheats.CheckCheat( "P100000Metal" ) );
            foreach ( GameCommand command in game.ClientRequestedCommands )
                GameCommand.CreateFromStateString( command.CreateStateString() ).Execute();

            Assert.Equal( 100000, game.players[0].StoredMetal.IntValue );
            Assert.True( game.Options.HasUsedCheats );
        }
        finally
        {
            game.ClientRequestedCommands.Clear();
            game.SetCurrentPlanet( null, false );
            Configuration.CurrentDirectory = currentDirectory;
        }
    }
}
