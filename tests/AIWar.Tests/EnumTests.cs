using System;
using Xunit;

public class EnumTests
{
    [Fact]
    public void ForegroundObjectTypeKeepsTheValuesItsCallersUse()
    {
        Assert.Equal( 0, (int)ForegroundObjectType.None );
        // Incoming waves send their scouts as type 1.
        Assert.Equal( 1, (int)ForegroundObjectType.Scout );
        Assert.Equal( Enum.GetValues( typeof( ForegroundObjectType ) ).Length - 1, (int)ForegroundObjectType.Length );
        // Planet scenery is created by name, Junk1 to Junk38 and Rock1 to Rock12.
        for ( int variant = 1; variant < 39; variant++ )
            Enum.Parse( typeof( ForegroundObjectType ), "Junk" + variant );
        for ( int variant = 1; variant < 13; variant++ )
            Enum.Parse( typeof( ForegroundObjectType ), "Rock" + variant );
    }

    [Fact]
    public void TechTypeRunsFromNoneToTheLastTechWithoutGaps()
    {
        Assert.Equal( 0, (int)TechType.None );
        // The tech prototypes are built for the values 0 to 184.
        Assert.Equal( 185, (int)TechType.Length );
        Assert.Equal( 186, Enum.GetValues( typeof( TechType ) ).Length );
        // The arena cheat researches from UnlockSensor on, which is every tech.
        Assert.Equal( 1, (int)TechType.UnlockSensor );
    }

    [Fact]
    public void KeyBindAndInputContextKeepTheirCounts()
    {
        // The active key bind table holds 175 entries and some callers index it by number.
        Assert.Equal( 175, (int)KeyBind.Length );
        Assert.Equal( 5, (int)KeyBind.Ctrl );
        Assert.Equal( 9, (int)KeyBind.Shift );
        Assert.Equal( 121, (int)KeyBind.FreeRoamingDefenderMoveModifier );
        Assert.Equal( 122, (int)KeyBind.AttackMove_Modifier );
        Assert.Equal( 150, (int)KeyBind.MakeMiddleMouseScrollingUseMiniMapScale );
        // Nine input contexts are cleared every frame.
        Assert.Equal( 9, (int)InputContext.Length );
    }
}
