/*
 * Checks Mat's fixed-point math against exact or hand-computed values: sine, cosine, arcsine,
 * square root, angles between points, the slope table, distance estimates, points on circles and
 * lines, and intersection tests. Results are FInt values compared by raw value, where 4096 raw is
 * 1.0, so each expectation is the true result times 4096, truncated or rounded as the comments
 * show. The only generator is a MersenneTwister seeded inside its own test, so every run draws the
 * same points.
 */
using Xunit;

public class MatTests
{
    /// <summary>
    /// Builds a point from two ints, to keep the asserts short.
    /// </summary>
    private static ZenmevelPoint P( int X, int Y )
    {
        return ZenmevelPoint.Create( X, Y );
    }

    [Fact]
    public void SineAndCosineAtKnownAngles()
    {
        // At 4096 raw per unit, 4096 and -4096 are exactly 1 and -1, so the extremes and zero
        // crossings must be exact, not approximate.
        Assert.Equal( 0, Mat.Sin( Mat.Zero ).RawValue );
        Assert.Equal( 4096, Mat.Sin( Mat.HalfPIF ).RawValue );
        Assert.Equal( 0, Mat.Sin( Mat.PI ).RawValue );
        Assert.Equal( -4096, Mat.Sin( Mat.ThreeHalfPIF ).RawValue );
        // Angles below zero or past a full turn give the same sine as the matching angle inside
        // one turn.
        Assert.Equal( -4096, Mat.Sin( Mat.Zero - Mat.HalfPIF ).RawValue );
        Assert.Equal( 4096, Mat.Sin( Mat.TwoPIF + Mat.HalfPIF ).RawValue );
        Assert.Equal( 4096, Mat.Cos( Mat.Zero ).RawValue );
        Assert.Equal( 0, Mat.Cos( Mat.HalfPIF ).RawValue );
        Assert.Equal( -4096, Mat.Cos( Mat.PI ).RawValue );
        // sin(3217 / 4096) * 4096 = 2896.3; 30 degrees is 2144 raw radians, sin 2047.4.
        Assert.Equal( 2896, Mat.Sin( Mat.QuarterPIF ).RawValue );
        Assert.Equal( 2047, Mat.Sin( Mat.DegreesToRadiansF( 30 ) ).RawValue );
    }

    [Fact]
    public void DegreesToRadiansAsinAndSqrt()
    {
        // Whole-degree conversions must land exactly on the named constants, which other checks
        // compare against.
        Assert.Equal( Mat.HalfPIF, Mat.DegreesToRadiansF( 90 ) );
        Assert.Equal( Mat.PI, Mat.DegreesToRadiansF( 180 ) );
        Assert.Equal( Mat.TwoPIF, Mat.DegreesToRadiansF( 360 ) );
        // asin(0.5) = pi/6 = 2144.66 raw.
        Assert.Equal( 2145, Mat.Asin( FInt.FromParts( 0, 500 ) ).RawValue );
        Assert.Equal( Mat.HalfPIF, Mat.Asin( Mat.One ) );
        // π/2 × 4096 is 6433.98, so arcsine of -1 is minus the 6434 raw of a half pi.
        Assert.Equal( -6434, Mat.Asin( Mat.NegativeOne ).RawValue );
        Assert.Equal( 0, Mat.Asin( Mat.Zero ).RawValue );
        // The int overload returns an FInt: 2.0 is 8192 raw.
        Assert.Equal( 8192, Mat.Sqrt( 4 ).RawValue );
        // sqrt(2) = 5792.6 raw and sqrt(8) = 11585.2 raw, truncated.
        Assert.Equal( 5792, Mat.Sqrt( 2 ).RawValue );
        Assert.Equal( 11585, Mat.Sqrt( 8 ).RawValue );
        Assert.Equal( 0, Mat.Sqrt( Mat.Zero ).RawValue );
    }

    [Fact]
    public void AnglesBetweenPointsRunFromPlusXTowardPlusY()
    {
        // Angles start along +X and turn toward +Y within one turn, so straight down at (0,-10) is
        // 270 degrees, not -90.
        Assert.Equal( 0, Mat.AngleBetweenPointsRadians( P( 0, 0 ), P( 10, 0 ) ).RawValue );
        Assert.Equal( Mat.CommonRotationAngleRadians_45, Mat.AngleBetweenPointsRadians( P( 0, 0 ), P( 10, 10 ) ) );
        Assert.Equal( Mat.CommonRotationAngleRadians_90, Mat.AngleBetweenPointsRadians( P( 0, 0 ), P( 0, 10 ) ) );
        Assert.Equal( Mat.CommonRotationAngleRadians_180, Mat.AngleBetweenPointsRadians( P( 0, 0 ), P( -10, 0 ) ) );
        // Only the direction from the first point to the second matters: (5,5) to (2,2) points
        // toward -X and -Y.
        Assert.Equal( Mat.CommonRotationAngleRadians_225, Mat.AngleBetweenPointsRadians( P( 5, 5 ), P( 2, 2 ) ) );
        Assert.Equal( Mat.CommonRotationAngleRadians_270, Mat.AngleBetweenPointsRadians( P( 0, 0 ), P( 0, -10 ) ) );
        Assert.Equal( Mat.CommonRotationAngleRadians_315, Mat.AngleBetweenPointsRadians( P( 0, 0 ), P( 10, -10 ) ) );
        // atan2(4, 3) = 0.9273 rad = 3798.2 raw.
        Assert.Equal( 3798, Mat.AngleBetweenPointsRadians( P( 0, 0 ), P( 3, 4 ) ).RawValue );
        // Two equal points give an angle of 0.
        Assert.Equal( 0, Mat.AngleBetweenPointsRadians( P( 7, 7 ), P( 7, 7 ) ).RawValue );
        Assert.Equal( 1.5 * System.Math.PI, Mat.AngleBetweenPointsRadiansDouble( P( 0, 0 ), P( 0, -10 ) ), 9 );
        // Takes four raw coordinates and answers in degrees: (0,0) to (-1,1) is 135.
        Assert.Equal( 135.0, Mat.AngleBetweenPointsDegreesDouble( 0, 0, -1, 1 ), 9 );
    }

    [Fact]
    public void SlopeTableHoldsArctangentInRawUnits()
    {
        // The index is the slope in raw units, so 2048 is a slope of 0.5 and 4096 a slope of 1.
        Assert.Equal( 0, Mat.SlopeToAngleConversionTable_InRawFIntUnits[0] );
        // atan(0.5) = 1899.1 raw and atan(1) = pi/4 = 3217 raw.
        Assert.Equal( 1899, Mat.SlopeToAngleConversionTable_InRawFIntUnits[2048] );
        Assert.Equal( 3217, Mat.SlopeToAngleConversionTable_InRawFIntUnits[4096] );
    }

    [Fact]
    public void DistancesAndRangeChecks()
    {
        Assert.Equal( 5, Mat.DistanceBetweenPoints( P( 0, 0 ), P( 3, 4 ) ) );
        Assert.Equal( 5, Mat.DistanceBetweenPoints( P( 1, 1 ), P( 4, 5 ) ) );
        // The distance is an int: √2 ≈ 1.41 comes out as 1.
        Assert.Equal( 1, Mat.DistanceBetweenPoints( P( 0, 0 ), P( 1, 1 ) ) );
        Assert.Equal( 5.0, Mat.DistanceBetweenPointsD( 1, 1, 4, 5 ), 9 );
        // With a range of -1 or of 1000, the result for a 300-400-500 triangle is the exact 500.
        Assert.Equal( 500, Mat.ApproxDistanceBetweenPointsFast( P( 0, 0 ), P( 300, 400 ), -1 ) );
        Assert.Equal( 500, Mat.ApproxDistanceBetweenPointsFast( P( 0, 0 ), P( 300, 400 ), 1000 ) );
        Assert.Equal( 500, Mat.ApproxDistanceBetweenPointsFast( P( 0, 0 ), P( -300, -400 ) ) );
        // Past the range on one axis: |dx| + |dy|, never less than the true distance.
        Assert.Equal( 700, Mat.ApproxDistanceBetweenPointsFast( P( 0, 0 ), P( 300, 400 ), 100 ) );
        // Longer axis plus half the shorter: 4 + 1 and 10 + 5.
        Assert.Equal( 5, Mat.VeryBasicWrongRange( P( 0, 0 ), P( 3, 4 ) ) );
        Assert.Equal( 15, Mat.VeryBasicWrongRange( P( 0, 0 ), P( 10, 10 ) ) );
        // On a single axis the estimate is just that axis: 7 + 0.
        Assert.Equal( 7, Mat.VeryBasicWrongRange( 0, 0, -7, 0 ) );
        // The range is inclusive: a distance of exactly 5 passes at 5 and fails at 4.
        Assert.True( Mat.BasicRangeCheck( P( 0, 0 ), P( 3, 4 ), 5 ) );
        Assert.False( Mat.BasicRangeCheck( P( 0, 0 ), P( 3, 4 ), 4 ) );
        Assert.True( Mat.BasicRangeCheck( 10, 10, 13, 14, 5 ) );
        Assert.True( Mat.IsPointEmpty( Mat.ZeroPoint ) );
        Assert.False( Mat.IsPointEmpty( Mat.DefaultNonEmptyPoint ) );
        // Only the zero point counts as empty; (0,1) does not.
        Assert.False( Mat.IsPointEmpty( P( 0, 1 ) ) );
    }

    [Fact]
    public void PointsOnCirclesAndLines()
    {
        // The angle is in degrees, measured like the angles above: 0 lies along +X and 90 along
        // +Y.
        Assert.Equal( P( 148, 100 ), Mat.GetPointFromCircleCenter( P( 100, 100 ), 48, 0 ) );
        Assert.Equal( P( 100, 148 ), Mat.GetPointFromCircleCenter( P( 100, 100 ), 48, 90 ) );
        Assert.Equal( P( 52, 100 ), Mat.GetPointFromCircleCenter( P( 100, 100 ), 48, 180 ) );
        Assert.Equal( P( 100, 52 ), Mat.GetPointFromCircleCenter( P( 100, 100 ), 48, 270 ) );
        // The offset (30,40) has length 50, so a step of 10 along it is (6,8) from the start.
        Assert.Equal( P( 6, 8 ), Mat.GetPointOnLine( P( 0, 0 ), P( 30, 40 ), 10 ) );
        Assert.Equal( P( 16, 18 ), Mat.GetPointOnLine( P( 10, 10 ), P( 40, 50 ), 10 ) );
        // When the start and end are the same, the start comes back unchanged.
        Assert.Equal( P( 3, 3 ), Mat.GetPointOnLine( P( 3, 3 ), P( 3, 3 ), 10 ) );
        // A point 100 away is pulled in to 50, one 5 away is pushed out to 10, and one 30 away,
        // between the two, stays where it is.
        Assert.Equal( P( 0, 50 ), Mat.BringPointsTogether( P( 0, 100 ), P( 0, 0 ), 50, 10 ) );
        Assert.Equal( P( 0, 10 ), Mat.BringPointsTogether( P( 0, 5 ), P( 0, 0 ), 50, 10 ) );
        Assert.Equal( P( 0, 30 ), Mat.BringPointsTogether( P( 0, 30 ), P( 0, 0 ), 50, 10 ) );
        MersenneTwister random = new MersenneTwister( 12345 );
        for ( int i = 0; i < 200; i++ )
        {
            // The returned points lie between 600 and 800 from the center.
            ZenmevelPoint point = Mat.GetRandomPointFromCircleCenter( random, P( 1000, -1000 ), 600, 800 );
            int distance = Mat.DistanceBetweenPoints( P( 1000, -1000 ), point );
            // Each axis is truncated, so the distance can come out up to 2 short.
            Assert.InRange( distance, 598, 800 );
        }
        // Two generators with the same seed give the same point.
        Assert.Equal( Mat.GetRandomPointFromCircleCenter( new MersenneTwister( 7 ), Mat.ZeroPoint, 100, 100 ),
            Mat.GetRandomPointFromCircleCenter( new MersenneTwister( 7 ), Mat.ZeroPoint, 100, 100 ) );
    }

    [Fact]
    public void LinesCirclesAndRectangles()
    {
        // Touching counts: the circle of radius 3 around (5,3) just reaches the x axis.
        Assert.True( Mat.LineIntersectsCircle( P( 0, 0 ), P( 10, 0 ), P( 5, 3 ), 3 ) );
        Assert.False( Mat.LineIntersectsCircle( P( 0, 0 ), P( 10, 0 ), P( 5, 3 ), 2 ) );
        // The test covers the segment, not the whole line: (13,0) reaches the end at (10,0), but
        // (-4,0) lies 4 behind the start.
        Assert.True( Mat.LineIntersectsCircle( P( 0, 0 ), P( 10, 0 ), P( 13, 0 ), 3 ) );
        Assert.False( Mat.LineIntersectsCircle( P( 0, 0 ), P( 10, 0 ), P( 14, 0 ), 3 ) );
        Assert.False( Mat.LineIntersectsCircle( P( 0, 0 ), P( 10, 0 ), P( -4, 0 ), 3 ) );
        // The segment from (0,0) to (10,10) passes (5,5), 5 * sqrt(2) = 7.07 from (10,0).
        Assert.True( Mat.LineIntersectsCircle( P( 0, 0 ), P( 10, 10 ), P( 10, 0 ), 8 ) );
        Assert.False( Mat.LineIntersectsCircle( P( 0, 0 ), P( 10, 10 ), P( 10, 0 ), 7 ) );

        Assert.True( Mat.LineIntersectsRectangle( 0, 0, 10, 10, P( -5, 5 ), P( 15, 5 ) ) );
        // A segment lying wholly inside the rectangle counts as intersecting.
        Assert.True( Mat.LineIntersectsRectangle( 0, 0, 10, 10, P( 2, 2 ), P( 3, 3 ) ) );
        Assert.True( Mat.LineIntersectsRectangle( 0, 0, 10, 10, P( -5, 6 ), P( 6, -5 ) ) );
        Assert.False( Mat.LineIntersectsRectangle( 0, 0, 10, 10, P( -5, -5 ), P( -1, 20 ) ) );
        // This segment runs along x + y = -3 and misses the corner at (0,0).
        Assert.False( Mat.LineIntersectsRectangle( 0, 0, 10, 10, P( -5, 2 ), P( 2, -5 ) ) );

        ZenmevelRectangle rect = ZenmevelRectangle.Create( 0, 0, 10, 10 );
        // A circle around (13,5) with radius 3 just touches the edge at x = 10.
        Assert.True( Mat.RectIntersectsCircle( rect, P( 13, 5 ), 3 ) );
        Assert.False( Mat.RectIntersectsCircle( rect, P( 14, 5 ), 3 ) );
        // The corner (10,10) is 5 from (13,14) (a 3-4-5 triangle), so radius 5 reaches it and
        // radius 4 does not.
        Assert.True( Mat.RectIntersectsCircle( rect, P( 13, 14 ), 5 ) );
        Assert.False( Mat.RectIntersectsCircle( rect, P( 13, 14 ), 4 ) );
        // A circle whose center lies inside the rectangle intersects it.
        Assert.True( Mat.RectIntersectsCircle( rect, P( 5, 5 ), 1 ) );
    }
}
