using System;
using System.Threading;
using Xunit;

public class WaveTests
{
    /// <summary>
    /// A new game from the lobby sends no wave at its start; once the host's clock has run past
    /// the AI's wave interval (ten minutes, longer than any difficulty's), an AI player's timer
    /// sends a wave at the human's home planet, and when its time comes its ships stand there.
    /// </summary>
    [Fact]
    public void TheWaveTimerSendsAWaveWhoseShipsEmergeAtTheHumansHomePlanet()
    {
        NewGameTests.RunInFreshProgram( PlayUntilTheFirstWave );
    }

    private static void PlayUntilTheFirstWave()
    {
        try
        {
            NewGameTests.StartProgram();
            PlayUntilTheFirstWaveInThisProgram();
        }
        catch ( Exception e )
        {
            AppDomain.CurrentDomain.SetData( "failure", e.ToString() );
        }
    }

    private static void PlayUntilTheFirstWaveInThisProgram()
    {
        Game game = Game.Instance;
        NewGameTests.OpenTheLobby();
        NewGameTests.StartTheGame();
        try
        {
            // The AI thread reads the world between its half-second rests: frames wait until it
            // has the units (a wave goes only where it sees enemies) and the timer has started.
            NewGameTests.RunFramesUntil( () => { Thread.Sleep( 10 ); return AILoop.Instance.globalUnitsList.Count > 0 && game.GameSecond > 3; }, 400 );
            Assert.Empty( game.InboundWaves );
            Planet home = game.planets.Find( p => p.PlayerHomePlanet == 0 );

            game.NextServerGameSecond = game.GameSecond + 600;
            NewGameTests.RunFramesUntil( () => { Thread.Sleep( 10 ); return game.InboundWaves.Count > 0; }, 400 );
            InboundWave wave = game.InboundWaves[0];
            Assert.Equal( PlayerType.AI, game.players[wave.PlayerNumber].Type );
            Assert.Equal( home.PlanetNumber, wave.ToPlanetNumber );

            game.NextServerGameSecond = wave.GameSecondToEmerge;
            NewGameTests.RunFramesUntil( () => home.FgPlayerUnits.Exists( u => u.PlayerNumber == wave.PlayerNumber ), 400 );
        }
        finally
        {
            game.ShutdownGame( false, false );
        }
    }
}
