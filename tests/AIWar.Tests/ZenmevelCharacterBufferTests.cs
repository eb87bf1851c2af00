/*
 * Tests that ZenmevelCharacterBuffer appends strings, chars and ints in call order through chained
 * Add calls and formats ints as hours:minutes:seconds or with thousands commas. They also check
 * that the double buffer hands back each update's text and then empties, and that it returns the
 * same string object when an update repeats the last text.
 */
using Xunit;

public class ZenmevelCharacterBufferTests
{
    [Fact]
    public void AddsTextCharactersAndNumbersInOrder()
    {
        ZenmevelCharacterBuffer buffer = new ZenmevelCharacterBuffer();
        // A null string adds nothing, and zero still prints as "0".
        buffer.Add( " (# " ).Add( 42 ).Add( ",S" ).Add( -7 ).Add( ')' ).Add( (string)null ).Add( 0 );
        Assert.Equal( " (# 42,S-7)0", buffer.ToString() );
        buffer.Clear();
        // int.MinValue cannot be negated within an int, so the sign and all ten digits of both
        // extremes are checked.
        buffer.Add( int.MinValue ).Add( '|' ).Add( int.MaxValue );
        Assert.Equal( "-2147483648|2147483647", buffer.ToString() );
        buffer.Clear();
        // A thousand characters checks that text far longer than a short label comes back whole.
        for ( int i = 0; i < 1000; i++ )
            buffer.Add( 'x' );
        Assert.Equal( new string( 'x', 1000 ), buffer.ToString() );
    }

    [Fact]
    public void SpecialFormats()
    {
        ZenmevelCharacterBuffer buffer = new ZenmevelCharacterBuffer();
        // 3725 seconds is 1 hour (3600) plus 2 minutes (120) plus 5 seconds, so "01:02:05".
        buffer.Add( 3725, ZenmevelCharacterBufferIntSpecialFormat.Timespan_HH_MM_SS );
        Assert.Equal( "01:02:05", buffer.ToString() );
        buffer.Clear();
        // 360000 seconds is 100 hours, and the hours field widens past two digits rather than
        // wrapping.
        buffer.Add( 360000, ZenmevelCharacterBufferIntSpecialFormat.Timespan_HH_MM_SS );
        Assert.Equal( "100:00:00", buffer.ToString() );
        buffer.Clear();
        buffer.Add( 1234567, ZenmevelCharacterBufferIntSpecialFormat.ThousandsCommas ).Add( ' ' )
            .Add( -1234, ZenmevelCharacterBufferIntSpecialFormat.ThousandsCommas ).Add( ' ' )
            .Add( 999, ZenmevelCharacterBufferIntSpecialFormat.ThousandsCommas ).Add( ' ' )
            .Add( 1000, ZenmevelCharacterBufferIntSpecialFormat.ThousandsCommas ).Add( ' ' )
            .Add( 5, ZenmevelCharacterBufferIntSpecialFormat.None );
        Assert.Equal( "1,234,567 -1,234 999 1,000 5", buffer.ToString() );
    }

    [Fact]
    public void DoubleBufferHandsOverEachUpdateAndReusesUnchangedText()
    {
        ZenmevelCharacterDoubleBuffer buffer = new ZenmevelCharacterDoubleBuffer();
        Assert.True( buffer.GetIsEmpty() );
        buffer.Add( "Time " ).Add( 61, ZenmevelCharacterBufferIntSpecialFormat.Timespan_HH_MM_SS );
        Assert.False( buffer.GetIsEmpty() );
        string first = buffer.GetStringAndResetForNextUpdate();
        Assert.Equal( "Time 00:01:01", first );
        Assert.True( buffer.GetIsEmpty() );
        buffer.Add( "Time " ).Add( 61, ZenmevelCharacterBufferIntSpecialFormat.Timespan_HH_MM_SS );
        // Repeating the same text in the next update gives back the identical string instance, not
        // just an equal one.
        Assert.Same( first, buffer.GetStringAndResetForNextUpdate() );
        buffer.Add( 'a' ).Add( 2 );
        Assert.Equal( "a2", buffer.GetStringAndResetForNextUpdate() );
    }
}
