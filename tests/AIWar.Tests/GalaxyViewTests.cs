using System;
using System.Reflection;
using UnityEngine;
using Xunit;

public class GalaxyViewTests
{
    /// <summary>
    /// In a new game's galaxy view each planet stands at its own place on the map, and the pointer
    /// on a planet's place opens the planet's detail window for it.
    /// </summary>
    [Fact]
    public void ThePointerOnAPlanetInTheGalaxyViewOpensItsDetailWindow()
    {
        NewGameTests.RunInFreshProgram( () => HoverAPlanet( null ) );
    }

    /// <summary>
    /// A hover window lets presses through to the game: a right press inside the open planet
    /// detail window reaches the game as a held right button.
    /// </summary>
    [Fact]
    public void APressInsideAHoverWindowReachesTheGame()
    {
        NewGameTests.RunInFreshProgram( () => HoverAPlanet( PressInsideTheDetailWindow ) );
    }

    private static void PressInsideTheDetailWindow()
    {
        Rect window = PlanetDetailWindow.Instance.Bounds;
        float x = window.x + window.width / 2, y = window.y + window.height / 2;
        EngineHost.QueueMouseMove( x, y );
        EngineHost.QueueMouseDown( x, y, 1 );
        NewGameTests.RunFramesUntil( () => ZenmevelMouseInput.NonGUIInstance.RightBeingHeldDown, 1 );
    }

    private static void HoverAPlanet( Action Then )
    {
        try
        {
            NewGameTests.StartProgram();
            NewGameTests.OpenTheLobby();
            Game game = Game.Instance;
            typeof( LobbyPlayer ).GetMethod( "HandleClick_StartGame", BindingFlags.NonPublic | BindingFlags.Instance ).Invoke( LobbyPlayer.Instance, null );
            NewGameTests.RunFramesUntil( () => game.CurrentMultiStageProcess == MultiStageProcessType.None && game.RunStatus == RunStatus.Running, 100 );
            try
            {
                EngineHost.QueueKeyDown( KeyCode.Tab );
                NewGameTests.RunFramesUntil( () => game.ShowGalaxyView, 1 );
                EngineHost.QueueKeyUp( KeyCode.Tab );
                Planet home = game.planets.Find( p => p.PlayerHomePlanet == 0 );
                ZenmevelPoint place = home.DisplayOnly_EffectiveGalaxyLocationCenter;
                Assert.Null( game.planets.Find( p => p != home && !p.IsObstacle && p.DisplayOnly_EffectiveGalaxyLocationCenter == place ) );

                // The right button with nothing selected orders nothing; the pointer stays there.
                EngineHost.QueueMouseDown( place.X, place.Y, 1 );
                EngineHost.QueueMouseUp( place.X, place.Y, 1 );
                NewGameTests.RunFramesUntil( () => game.HoverPlanet == home && PlanetDetailWindow.Instance.ShouldBeDrawnNextGUIFrame, 3 );
                if ( Then != null )
                    Then();
            }
            finally
            {
                game.ShutdownGame( false, false );
            }
        }
        catch ( Exception e )
        {
            AppDomain.CurrentDomain.SetData( "failure", e.ToString() );
        }
    }
}
