using AIWar;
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
}
