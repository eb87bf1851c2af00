using System;
using System.Collections.Generic;
using AIWar;
using UnityEngine;
using Xunit;

public class InGameTests
{
    // Resources, junk and explosions take the pictures LoadImages loads for their kind: a resource
    // its numbered frames and galaxy-view icon, junk its one picture. Objects of a type share one
    // animator; each explosion has its own.
    [Fact]
    public void AnObjectTakesTheAnimatorOfItsKindFromTheLoadedPictures()
    {
        foreach ( string name in new[] { "Resources/CrystalDeposit/1", "Resources/CrystalDeposit/2", "Resources/CrystalDeposit/3",
            "GalaxyView/CrystalDepositIcon", "Junk/7", "Explosion/Small/1" } )
            Game.Instance.GameImages[name] = new GameImage( name, true );
        ForegroundObject.TypeAnimators.Remove( ForegroundObjectType.CrystalDeposit );
        ForegroundObject.TypeAnimators.Remove( ForegroundObjectType.Junk7 );

        OtherObject deposit = new OtherObject( 0, 0, null, ForegroundObjectType.CrystalDeposit );
        Assert.Equal( 3, deposit.Animator.Images.Length );
        Assert.Same( Game.Instance.GameImages["GalaxyView/CrystalDepositIcon"], deposit.Animator.FarZoomImage );
        Assert.Same( deposit.Animator, new OtherObject( 0, 0, null, ForegroundObjectType.CrystalDeposit ).Animator );
        Assert.Same( Game.Instance.GameImages["Junk/7"], new OtherObject( 0, 0, null, ForegroundObjectType.Junk7 ).Animator.Image );
        OtherObject explosion = new OtherObject( 0, 0, null, ForegroundObjectType.ExplosionSmall );
        Assert.NotNull( explosion.Animator );
        Assert.NotSame( explosion.Animator, new OtherObject( 0, 0, null, ForegroundObjectType.ExplosionSmall ).Animator );
    }

    // A random AI type chosen in the lobby becomes, when the game sets the AI up, one of the real
    // types it covers.
    [Fact]
    public void ARandomAITypeBecomesOneOfTheTypesItCovers()
    {
        TestWorld.Reset();
        if ( Language.Current == null )
            Language.Initialize( "en" );
        if ( Game.Instance.GameSettings == null )
            Game.Instance.GameSettings = new GameSettings();
        if ( Game.Instance.Options == null )
            Game.Instance.Options = new CurrentOptions();
        AITypeData.Initialize();
        Player ai = Game.Instance.players[8];
        ai.Type = PlayerType.AI;
        ai.AIType = AIType.Random_Harder_Non_Technologist;

        ai.InitializeAIType( true );
        AITypeData data = AITypeData.Dictionary[ai.AIType];
        Assert.True( data.IsHarder && !data.IsTechnologist && !data.IsRandom, ai.AIType.ToString() );
    }

    // A left click on the allied icon of a ship type in the planetary summary selects the ships of
    // that type of the local player's team, the ones the icon counts as allied, whatever their
    // owner's slot: also those of a teammate whose slot has been closed and who lets his team
    // command his ships.
    [Fact]
    public void ALeftClickOnTheAlliedIconOfAShipTypeSelectsATeammatesShipsOfThatType()
    {
        NewGameTests.RunInFreshProgram( ClickTheAlliedFighterIcon );
    }

    private static void ClickTheAlliedFighterIcon()
    {
        try
        {
            NewGameTests.StartProgram();
            NewGameTests.OpenTheLobby();
            NewGameTests.StartTheGame();
            Game game = Game.Instance;
            try
            {
                Player teammate = game.players[1];
                Assert.Equal( PlayerType.Closed, teammate.Type );
                game.players[0].Team = teammate.Team = 1;
                teammate.GalaxySettings.AllowTeamControlOfShips = true;
                ForegroundObject fighter = game.AddFgObject( game.GetNextFGObjectNumber(), 0, 0, game.CurrentPlanet, ForegroundObjectType.Fighter,
                    teammate.Number, false, false, false, false, false, true, true, ActionStatus.Normal, null, -1, false );
                List<ShipTypeSummary> icons = Game.planetarySummary.CurrentPlanetShipTypes;
                NewGameTests.RunFramesUntil( () => PlanetarySummaryWindow.Instance.ShouldBeDrawnNextGUIFrame && icons.Exists( s => s.TotalAllies > 0 ), 30 );

                // The icons are the window's buttons, in the summary's order.
                Rect window = PlanetarySummaryWindow.Instance.Bounds;
                List<DrawnControl> buttons = new List<DrawnControl>( EngineHost.DrawnControls ).FindAll( c => c.Kind == "Button" && window.Contains( new Vector2( c.Rect.x, c.Rect.y ) ) );
                Rect icon = buttons[icons.FindIndex( s => s.TotalAllies > 0 )].Rect;
                float x = icon.x + icon.width / 2, y = icon.y + icon.height / 2;
                EngineHost.QueueMouseMove( x, y );
                NewGameTests.RunFramesUntil( () => PlanetarySummaryItemDetailWindow.Instance.ShouldBeDrawnNextGUIFrame, 2 );
                EngineHost.QueueMouseDown( x, y, 0 );
                EngineHost.QueueMouseUp( x, y, 0 );
                NewGameTests.RunFramesUntil( () => fighter.IsSelected, 2 );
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
