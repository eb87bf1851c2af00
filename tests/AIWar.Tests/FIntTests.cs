/*
 * Checks the fixed-point FInt, whose raw value is the number times 4096. The tests cover building
 * values, arithmetic with FInt or int on either side, truncation toward zero, comparisons,
 * equality as a dictionary key, ToString, and sorting.
 */
using System.Collections.Generic;
using Xunit;

public class FIntTests
{
    // RawValue is the value times 4096.
    [Fact]
    public void CreateShiftsOnlyWhenAskedAndFromPartsReadsThousandths()
    {
        // With true, 5 is scaled to 5 * 4096 = 20480; with false, 20480 is taken as the raw value
        // already, so both calls give the same value.
        Assert.Equal( 20480, FInt.Create( 5, true ).RawValue );
        Assert.Equal( FInt.Create( 5, true ), FInt.Create( 20480, false ) );
        // The second part is thousandths: 1.5 * 4096 = 6144 and 7.5 * 4096 = 30720.
        Assert.Equal( 6144, FInt.FromParts( 1, 500 ).RawValue );
        Assert.Equal( 30720, FInt.FromParts( 7, 500 ).RawValue );
        // 0.6 * 4096 = 2457.6 and 0.025 * 4096 = 102.4 go to the nearest raw unit.
        Assert.Equal( 2458, FInt.FromParts( 0, 600 ).RawValue );
        Assert.Equal( 102, FInt.FromParts( 0, 25 ).RawValue );
        // Smallest is one raw unit, 1/4096.
        Assert.Equal( 1, FInt.Smallest.RawValue );
        Assert.Equal( 4096, FInt.OneF.RawValue );
    }

    [Fact]
    public void ArithmeticWithFIntAndInt()
    {
        // 3 + 0.25 = 3.25, and 3.25 * 4096 = 13312.
        Assert.Equal( 13312, ( (FInt)3 + FInt.FromParts( 0, 250 ) ).RawValue );
        Assert.Equal( 3, ( (FInt)5 - FInt.FromParts( 2, 0 ) ).IntValue );
        // 1.5 * 2.5 = 3.75 and 7 / 2 = 3.5, both exact.
        Assert.Equal( 15360, ( FInt.FromParts( 1, 500 ) * FInt.FromParts( 2, 500 ) ).RawValue );
        Assert.Equal( 14336, ( (FInt)7 / 2 ).RawValue );
        Assert.Equal( 10240, ( (FInt)10 / (FInt)4 ).RawValue );
        // An int on either side of the multiplication gives the same result: 4.5 * 4096 = 18432.
        Assert.Equal( 18432, ( 3 * FInt.FromParts( 1, 500 ) ).RawValue );
        Assert.Equal( 18432, ( FInt.FromParts( 1, 500 ) * 3 ).RawValue );
        FInt value = 10;
        // The compound operators work the same way: 10 * 3 / 4 = 7.5, which is 30720 raw.
        value *= 3;
        value /= 4;
        Assert.Equal( 30720, value.RawValue );
        // A whole long: 2^31 / 2^32 is one half, as the random generator divides.
        Assert.Equal( 2048, ( (FInt)( 1L << 31 ) / FInt.Create( 0x100000000L, true ) ).RawValue );
    }

    [Fact]
    public void DivisionMultiplicationAndIntValueTruncateTowardZero()
    {
        // 10 / 3 is 13653.33 raw; 10000 / 60 is 166.67.
        Assert.Equal( 13653, ( (FInt)10 / (FInt)3 ).RawValue );
        // A negative quotient also truncates toward zero, to -13653 and not -13654.
        Assert.Equal( -13653, ( (FInt)( -10 ) / (FInt)3 ).RawValue );
        Assert.Equal( 166, ( (FInt)10000 / (FInt)60 ).IntValue );
        Assert.Equal( 3, ( (FInt)7 * FInt.FromParts( 0, 500 ) ).IntValue );
        // -3.5 becomes -3, not -4.
        Assert.Equal( -3, ( (FInt)( -7 ) / 2 ).IntValue );
        // The cast and ToInt both drop the fraction, so 2.999 becomes 2.
        Assert.Equal( 2, (int)FInt.FromParts( 2, 999 ) );
        Assert.Equal( 2, FInt.FromParts( 2, 999 ).ToInt() );
        // 0.333 * 3 is 0.99916, so the whole part is 0.
        Assert.Equal( 0, ( FInt.FromParts( 0, 333 ) * 3 ).IntValue );
        // 100 * 0.5 * 0.6 = 122900 raw = 30.004.
        Assert.Equal( 30, ( (FInt)100 * FInt.FromParts( 0, 500 ) * FInt.FromParts( 0, 600 ) ).IntValue );
        Assert.Equal( 1.5, FInt.FromParts( 1, 500 ).ToDoubleNonSim() );
    }

    [Fact]
    public void ComparesWithFIntAndInt()
    {
        Assert.True( FInt.FromParts( 0, 500 ) < 1 );
        Assert.True( (FInt)2 > FInt.FromParts( 1, 999 ) );
        Assert.True( (FInt)3 == 3 );
        Assert.True( (FInt)3 != FInt.FromParts( 3, 1 ) );
        Assert.True( FInt.FromParts( 4, 0 ) >= 4 );
        Assert.True( FInt.FromParts( 3, 999 ) <= 4 );
        Assert.True( 1 < FInt.FromParts( 1, 1 ) );
        Assert.True( FInt.Smallest > 0 );
        // Create(1, false) is one raw unit, which equals Smallest, so neither is greater.
        Assert.False( FInt.Smallest > FInt.Create( 1, false ) );
    }

    [Fact]
    public void EqualValuesAreOneDictionaryKeyAndTextIsTheRawValue()
    {
        Dictionary<FInt, int> map = new Dictionary<FInt, int>();
        map[FInt.FromParts( 1, 500 )] = 7;
        // 3 / 2 has the same raw value, 6144, as FromParts(1, 500), so it finds the same
        // dictionary entry.
        Assert.Equal( 7, map[(FInt)3 / 2] );
        FInt zoom = FInt.FromParts( 2, 250 );
        // 2.25 * 4096 = 9216, and parsing that raw text back with Create(…, false) restores the
        // value.
        Assert.Equal( "9216", zoom.ToString() );
        Assert.Equal( zoom, FInt.Create( System.Convert.ToInt64( zoom.ToString() ), false ) );
    }

    [Fact]
    public void CompareToSortsByValue()
    {
        List<FInt> values = new List<FInt> { FInt.FromParts( 2, 500 ), (FInt)( -1 ), FInt.Smallest, (FInt)2 };
        // The comparer swaps its arguments, so the list sorts from largest to smallest.
        values.Sort( delegate( FInt Left, FInt Right ) { return Right.CompareTo( Left ); } );
        Assert.Equal( new FInt[] { FInt.FromParts( 2, 500 ), (FInt)2, FInt.Smallest, (FInt)( -1 ) }, values.ToArray() );
        Assert.Equal( 0, FInt.FromParts( 1, 500 ).CompareTo( (FInt)3 / 2 ) );
    }
}
