/*
 * Saves and loads a named list of unit placements as one text line. Writing appends the title and
 * then each placement as X,Y,type, with every part followed by '|'; reading splits on '|' and ','
 * to rebuild the same list in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

public class ConstructionTemplate
{
    public string Title;
    public readonly List<RefPair<ZenmevelPoint, ForegroundObjectType>> UnitPlacements = new List<RefPair<ZenmevelPoint, ForegroundObjectType>>();

    public ConstructionTemplate()
    {
    }

    public void WriteStateToStringBuilder( StringBuilder Builder )
    {
        // Sanitizing also overwrites the Title field itself, not just the written text.
        Title = Configuration.GetSanitizedStringForStringBasedSerialization( Title );
        Builder.Append( Title ).Append( '|' );

        foreach ( RefPair<ZenmevelPoint, ForegroundObjectType> pair in UnitPlacements )
        {
            Builder.Append( pair.LeftItem.X ).Append( "," ).Append( pair.LeftItem.Y ).Append( "," ).
                Append( ( int )pair.RightItem ).Append( '|' );
        }
    }

    public static ConstructionTemplate ReadFromStateString( string StateString )
    {
        // The trailing '|' leaves an empty last piece, which the length check below skips.
        string[] SplitText = StateString.Split( '|' );
        ConstructionTemplate Template = new ConstructionTemplate();
        Template.Title = SplitText[ 0 ];
        for ( int i = 1; i < SplitText.Length; i++ )
        {
            string[] Components = SplitText[ i ].Split( ',' );
            if ( Components.Length > 2 )
            {
                ZenmevelPoint Point = Mat.ZeroPoint;
                Point.X = int.Parse( Components[ 0 ] );
                Point.Y = int.Parse( Components[ 1 ] );
                // Malformed numbers make int.Parse throw; the type is stored and read back as its
                // integer value.
                ForegroundObjectType Type = ( ForegroundObjectType )( int.Parse( Components[ 2 ] ) );
                RefPair<ZenmevelPoint, ForegroundObjectType> Pair = new RefPair<ZenmevelPoint, ForegroundObjectType>( Point, Type );
                Template.UnitPlacements.Add( Pair );
            }
        }
        return Template;
    }
}
