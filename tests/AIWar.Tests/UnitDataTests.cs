using System;
using System.Collections.Generic;
using Xunit;

public class UnitDataTests
{
    /// <summary>
    /// The program's start builds the unit database from RuntimeData/UnitTypes.tsv: every Unlock
    /// tech whose name, less "Unlock", is an object type unlocks that type, so the type has data.
    /// </summary>
    [Fact]
    public void EveryUnlockTechsTypeHasData()
    {
        NewGameTests.RunInFreshProgram( CheckUnlockTechs );
    }

    private static void CheckUnlockTechs()
    {
        try
        {
            NewGameTests.StartProgram();
            List<string> missing = new List<string>();
            foreach ( TechType type in Enum.GetValues( typeof( TechType ) ) )
            {
                string name = type.ToString();
                if ( name.StartsWith( "Unlock" ) && Enum.IsDefined( typeof( ForegroundObjectType ), name.Substring( 6 ) ) && !DatabaseContent.TechUnitTypes.ContainsKey( type ) )
                    missing.Add( name );
            }
            Assert.True( missing.Count == 0, "no data for " + string.Join( ", ", missing.ToArray() ) );
        }
        catch ( Exception e )
        {
            AppDomain.CurrentDomain.SetData( "failure", e.ToString() );
        }
    }
}
