using System.Collections.Generic;
using AIWar;
using Xunit;

public class AITacticsTests
{
    private static AIUnit Unit( int Number, int AttackPower )
    {
        AIUnit unit = new AIUnit( Number );
        unit.UnitData = new ForegroundUnitType( ForegroundObjectType.Fighter, 8, true );
        unit.UnitData.AttackPower = AttackPower;
        return unit;
    }

    // One attack order names every armed unit that is free (or may be taken over) and not yet on
    // the target; the coordinated order also names those already on it. Each is stamped with the
    // order's AI number.
    [Fact]
    public void AttackOrdersOnlyArmedFreeUnitsAndStampsThem()
    {
        AILoop.Instance.RequestedCommands.Clear();
        AIUnit free = Unit( 1, 100 );
        AIUnit busy = Unit( 2, 100 );
        busy.LastAICommand = 5;
        AIUnit unarmed = Unit( 3, 0 );
        AIUnit onTarget = Unit( 4, 100 );
        onTarget.ObjectToKillNumber = 77;

        Assert.True( AITactics.Attack( new List<AIUnit> { free, busy, unarmed, onTarget }, 77, 40, false, 1, true, true ) );
        List<GameCommand> sent = AILoop.Instance.RequestedCommands;
        Assert.Equal( 2, sent.Count );
        Assert.Equal( GameCommandType.SetAttackTarget, sent[0].Type );
        Assert.Equal( new object[] { "1", "77", -67, 0, 40, 1 }, sent[0].Data );
        Assert.Equal( GameCommandType.OrderCoordinatedUnitsToAttackTarget, sent[1].Type );
        Assert.Equal( "1,4", sent[1].GetString( 0 ) );
        Assert.True( sent[0].AICommand > 0 );
        Assert.Equal( sent[0].AICommand, free.LastAICommand );
        Assert.Equal( 5, busy.LastAICommand );
        Assert.Equal( 0, unarmed.LastAICommand );

        sent.Clear();
        Assert.False( AITactics.Attack( new List<AIUnit> { busy, unarmed }, 77, 40, false, 1, true, true ) );
        Assert.Empty( sent );
    }

    // Only a strong force field shields a unit from the AI's targeting: a weak one over it, on or
    // off, leaves it unprotected.
    [Fact]
    public void AWeakForceFieldDoesNotProtectAUnit()
    {
        AIPlanet planet = new AIPlanet( 0 );
        AIUnit field = Unit( 1, 0 );
        field.UnitData.CreatesForceField = true;
        field.UnitData.IsWeakForceField = true;
        field.IsBuyQueueEnabled = true;
        field.CurrentForceFieldRadius = 1000;
        planet.Units[8].ForceFields.Add( field );
        planet.Units[8].EnemyUnits.Add( Unit( 3, 100 ) );
        AIUnit ship = Unit( 2, 100 );
        ship.PlayerNumber = 8;
        ship.CurrentPlanet = planet;

        field.IsForceFieldOn = true;
        ship.RecalculateIsProtectedBy( false );
        Assert.Null( ship.ProtectedByStrongForceField );
        field.IsForceFieldOn = false;
        ship.RecalculateIsProtectedBy( false );
        Assert.Null( ship.ProtectedByStrongForceField );

        field.UnitData.IsWeakForceField = false;
        field.IsForceFieldOn = true;
        ship.RecalculateIsProtectedBy( false );
        Assert.Same( field, ship.ProtectedByStrongForceField );
    }
}
