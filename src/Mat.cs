using System;

/// <summary>
/// Math helpers for FInt and ZenmevelPoint. Angles are measured from the +X axis toward +Y and
/// lie in [0, 2 pi), so a point straight below on screen (larger Y) is at 90 degrees. Whatever
/// the simulation uses (trigonometry, square roots, distances) is computed with integers only,
/// so every machine gets the same result; the Double and D variants are for display.
/// </summary>
public static class Mat
{
    private const long PI_RAW = 12868;
    private const long HALF_PI_RAW = 6434;
    private const long TWO_PI_RAW = 25736;
    // Inner precision: 30 fractional bits, 2^18 times finer than FInt.
    private const int PRECISE_SHIFT = 30;
    private const long PRECISE_ONE = 1L << PRECISE_SHIFT;
    private const long PRECISE_QUARTER_PI = 843314857;
    private const long PRECISE_HALF_PI = 1686629713;
    private const long PRECISE_TAN_EIGHTH_PI = 444758426;

    public static readonly FInt Zero = FInt.Create(0, false);
    public static readonly FInt One = FInt.Create(1, true);
    public static readonly FInt NegativeOne = FInt.Create(-1, true);
    public static readonly FInt PI = FInt.Create(PI_RAW, false);
    public static readonly FInt TwoPIF = FInt.Create(TWO_PI_RAW, false);
    public static readonly FInt HalfPIF = FInt.Create(HALF_PI_RAW, false);
    public static readonly FInt QuarterPIF = FInt.Create(3217, false);
    public static readonly FInt ThreeHalfPIF = FInt.Create(19302, false);

    public static readonly FInt CommonRotationAngleRadians_0 = FInt.Create(0, false);
    public static readonly FInt CommonRotationAngleRadians_45 = FInt.Create(3217, false);
    public static readonly FInt CommonRotationAngleRadians_90 = FInt.Create(6434, false);
    public static readonly FInt CommonRotationAngleRadians_135 = FInt.Create(9651, false);
    public static readonly FInt CommonRotationAngleRadians_180 = FInt.Create(12868, false);
    public static readonly FInt CommonRotationAngleRadians_225 = FInt.Create(16085, false);
    public static readonly FInt CommonRotationAngleRadians_270 = FInt.Create(19302, false);
    public static readonly FInt CommonRotationAngleRadians_315 = FInt.Create(22519, false);

    public static readonly ZenmevelPoint ZeroPoint = ZenmevelPoint.Create(0, 0);
    /// <summary>
    /// Stands in for a location that came out as the empty point (0,0).
    /// </summary>
    public static readonly ZenmevelPoint DefaultNonEmptyPoint = ZenmevelPoint.Create(1, 1);

    /// <summary>
    /// Indexed by a slope from 0 to 1 as a raw FInt (0 to 4096), it gives atan of that slope in
    /// raw FInt radians, from 0 to 3217 (pi/4).
    /// </summary>
    public static readonly long[] SlopeToAngleConversionTable_InRawFIntUnits = BuildSlopeToAngleTable();

    private static long[] BuildSlopeToAngleTable()
    {
        long[] table = new long[4097];
        for (int i = 0; i < table.Length; i++)
            table[i] = PreciseToRaw(PreciseAtanOfRatio(i, 4096));
        return table;
    }

    #region Integer helpers
    private static long PreciseToRaw(long Precise)
    {
        return (Precise + (1L << 17)) >> 18;
    }

    /// <summary>
    /// The largest whole number whose square is at most Value; zero for zero or less.
    /// </summary>
    private static long IntegerSqrt(long Value)
    {
        if (Value <= 0)
            return 0;
        // The double is only a first guess; the two loops make the result exact.
        long root = (long)Math.Sqrt(Value);
        while (root * root > Value)
            root--;
        while ((root + 1) * (root + 1) <= Value)
            root++;
        return root;
    }

    /// <summary>
    /// atan(Numerator / Denominator) with 30 fractional bits, for 0 &lt;= Numerator &lt;=
    /// Denominator and Denominator &gt; 0.
    /// </summary>
    private static long PreciseAtanOfRatio(long Numerator, long Denominator)
    {
        long t = (Numerator << PRECISE_SHIFT) / Denominator;
        long baseAngle = 0;
        // Above tan(pi/8) the identity atan(t) = pi/4 + atan((t-1)/(t+1)) keeps the series short.
        if (t > PRECISE_TAN_EIGHTH_PI)
        {
            t = ((t - PRECISE_ONE) << PRECISE_SHIFT) / (t + PRECISE_ONE);
            baseAngle = PRECISE_QUARTER_PI;
        }
        long tSquared = (t * t) >> PRECISE_SHIFT;
        long power = t;
        long sum = 0;
        for (int k = 0; power != 0 && k < 16; k++)
        {
            if (k % 2 == 0)
                sum += power / (2 * k + 1);
            else
                sum -= power / (2 * k + 1);
            power = (power * tSquared) >> PRECISE_SHIFT;
        }
        return baseAngle + sum;
    }

    /// <summary>
    /// atan2 with 30 fractional bits, in [0, 2 pi); (0,0) gives 0.
    /// </summary>
    private static long PreciseAngleOf(long XDistance, long YDistance)
    {
        if (XDistance == 0 && YDistance == 0)
            return 0;
        long absX = Math.Abs(XDistance);
        long absY = Math.Abs(YDistance);
        long angle;
        if (absY <= absX)
            angle = PreciseAtanOfRatio(absY, absX);
        else
            angle = PRECISE_HALF_PI - PreciseAtanOfRatio(absX, absY);
        if (XDistance < 0)
            angle = 2 * PRECISE_HALF_PI - angle;
        if (YDistance < 0 && angle != 0)
            angle = 4 * PRECISE_HALF_PI - angle;
        return angle;
    }

    /// <summary>
    /// sin for 0 &lt;= Raw &lt;= pi/2, in raw FInt units, by its Taylor series.
    /// </summary>
    private static long SinOfFirstQuadrantRaw(long Raw)
    {
        long x = Raw << 18;
        long xSquared = (x * x) >> PRECISE_SHIFT;
        long term = x;
        long sum = x;
        for (int n = 1; n <= 6; n++)
        {
            term = -((term * xSquared) >> PRECISE_SHIFT) / ((2 * n) * (2 * n + 1));
            sum += term;
        }
        return Math.Min(PreciseToRaw(sum), 4096);
    }
    #endregion

    #region Trigonometry
    public static FInt Sin(FInt Radians)
    {
        long angle = Radians.RawValue % TWO_PI_RAW;
        if (angle < 0)
            angle += TWO_PI_RAW;
        bool negative = false;
        if (angle >= PI_RAW)
        {
            angle -= PI_RAW;
            negative = true;
        }
        if (angle > HALF_PI_RAW)
            angle = PI_RAW - angle;
        long result = SinOfFirstQuadrantRaw(angle);
        return FInt.Create(negative ? -result : result, false);
    }

    public static FInt Cos(FInt Radians)
    {
        return Sin(FInt.Create(Radians.RawValue + HALF_PI_RAW, false));
    }

    /// <summary>
    /// In radians, from -pi/2 to pi/2; values outside -1..1 count as -1 or 1.
    /// </summary>
    public static FInt Asin(FInt Value)
    {
        long x = Math.Max(-PRECISE_ONE, Math.Min(PRECISE_ONE, Value.RawValue << 18));
        long absX = Math.Abs(x);
        long other = IntegerSqrt((PRECISE_ONE << PRECISE_SHIFT) - absX * absX);
        long angle;
        if (absX <= other)
            angle = PreciseAtanOfRatio(absX, other);
        else
            angle = PRECISE_HALF_PI - PreciseAtanOfRatio(other, absX);
        angle = PreciseToRaw(angle);
        return FInt.Create(x < 0 ? -angle : angle, false);
    }

    /// <summary>
    /// Zero for zero or less; otherwise truncated to the raw resolution.
    /// </summary>
    public static FInt Sqrt(FInt Value)
    {
        return FInt.Create(IntegerSqrt(Value.RawValue << 12), false);
    }

    /// <summary>
    /// 90 gives HalfPIF and 360 gives TwoPIF.
    /// </summary>
    public static FInt DegreesToRadiansF(FInt Degrees)
    {
        return FInt.Create(Degrees.RawValue * PI_RAW / (180L << 12), false);
    }
    #endregion

    #region Angles between points
    public static FInt AngleBetweenPointsRadians(ZenmevelPoint From, ZenmevelPoint To)
    {
        return FInt.Create(PreciseToRaw(PreciseAngleOf((long)To.X - From.X, (long)To.Y - From.Y)) % TWO_PI_RAW, false);
    }

    /// <summary>
    /// AngleBetweenPointsRadians in degrees, 0 up to but not including 360.
    /// </summary>
    public static FInt AngleBetweenPointsDegrees(ZenmevelPoint From, ZenmevelPoint To)
    {
        return FInt.Create(AngleBetweenPointsRadians(From, To).RawValue * (180L << 12) / PI_RAW, false);
    }

    public static double AngleBetweenPointsRadiansDouble(ZenmevelPoint From, ZenmevelPoint To)
    {
        double angle = Math.Atan2((double)To.Y - From.Y, (double)To.X - From.X);
        if (angle < 0)
            angle += 2 * Math.PI;
        return angle;
    }

    public static double AngleBetweenPointsDegreesDouble(double FromX, double FromY, double ToX, double ToY)
    {
        double angle = Math.Atan2(ToY - FromY, ToX - FromX) * 180.0 / Math.PI;
        if (angle < 0)
            angle += 360;
        return angle;
    }
    #endregion

    #region Distances
    public static bool IsPointEmpty(ZenmevelPoint Point)
    {
        return Point.X == 0 && Point.Y == 0;
    }

    /// <summary>
    /// The distance, truncated to a whole number.
    /// </summary>
    public static int DistanceBetweenPoints(ZenmevelPoint One, ZenmevelPoint Other)
    {
        long xDistance = (long)Other.X - One.X;
        long yDistance = (long)Other.Y - One.Y;
        return (int)IntegerSqrt(xDistance * xDistance + yDistance * yDistance);
    }

    public static double DistanceBetweenPointsD(double FromX, double FromY, double ToX, double ToY)
    {
        return Math.Sqrt((ToX - FromX) * (ToX - FromX) + (ToY - FromY) * (ToY - FromY));
    }

    /// <summary>
    /// The truncated distance. When MaxDistanceOfInterest is zero or more and the points are
    /// already farther apart than it on one axis, the square root is skipped and |dx| + |dy| is
    /// returned instead: more than MaxDistanceOfInterest and never less than the true distance,
    /// so comparisons with it still come out right. -1 always gives the full distance.
    /// </summary>
    public static int ApproxDistanceBetweenPointsFast(ZenmevelPoint One, ZenmevelPoint Other, int MaxDistanceOfInterest)
    {
        long xDistance = Math.Abs((long)Other.X - One.X);
        long yDistance = Math.Abs((long)Other.Y - One.Y);
        if (MaxDistanceOfInterest >= 0 && (xDistance > MaxDistanceOfInterest || yDistance > MaxDistanceOfInterest))
            return (int)(xDistance + yDistance);
        return (int)IntegerSqrt(xDistance * xDistance + yDistance * yDistance);
    }

    public static int ApproxDistanceBetweenPointsFast(ZenmevelPoint One, ZenmevelPoint Other)
    {
        return ApproxDistanceBetweenPointsFast(One, Other, -1);
    }

    /// <summary>
    /// A rough distance with no square root: the longer axis plus half the shorter one. It is
    /// exact along an axis and at most about 12% too large elsewhere; (3,4) gives 5 but (10,10)
    /// gives 15.
    /// </summary>
    public static int VeryBasicWrongRange(int X1, int Y1, int X2, int Y2)
    {
        long xDistance = Math.Abs((long)X2 - X1);
        long yDistance = Math.Abs((long)Y2 - Y1);
        return (int)(Math.Max(xDistance, yDistance) + Math.Min(xDistance, yDistance) / 2);
    }

    public static int VeryBasicWrongRange(ZenmevelPoint One, ZenmevelPoint Other)
    {
        return VeryBasicWrongRange(One.X, One.Y, Other.X, Other.Y);
    }

    /// <summary>
    /// True when the points are at most Range apart (exact, on squares).
    /// </summary>
    public static bool BasicRangeCheck(int X1, int Y1, int X2, int Y2, int Range)
    {
        long xDistance = (long)X2 - X1;
        long yDistance = (long)Y2 - Y1;
        return xDistance * xDistance + yDistance * yDistance <= (long)Range * Range;
    }

    public static bool BasicRangeCheck(ZenmevelPoint One, ZenmevelPoint Other, int Range)
    {
        return BasicRangeCheck(One.X, One.Y, Other.X, Other.Y, Range);
    }
    #endregion

    #region Points
    /// <summary>
    /// The point Radius away from Center at AngleInDegrees, each axis truncated to whole units.
    /// </summary>
    public static ZenmevelPoint GetPointFromCircleCenter(ZenmevelPoint Center, FInt Radius, FInt AngleInDegrees)
    {
        FInt radians = DegreesToRadiansF(AngleInDegrees);
        return ZenmevelPoint.Create(Center.X + (Radius * Cos(radians)).IntValue, Center.Y + (Radius * Sin(radians)).IntValue);
    }

    /// <summary>
    /// Draws a whole angle in degrees first, then a radius from MinRadius up to but not
    /// including MaxRadius (exactly MinRadius when they are equal).
    /// </summary>
    public static ZenmevelPoint GetRandomPointFromCircleCenter(MersenneTwister Random, ZenmevelPoint Center, int MinRadius, int MaxRadius)
    {
        int degrees = Random.Next(0, 360);
        int radius = Random.Next(MinRadius, MaxRadius);
        return GetPointFromCircleCenter(Center, radius, degrees);
    }

    /// <summary>
    /// The point Distance along the line from From toward Toward (past Toward when Distance is
    /// longer than the line). From itself when the two are the same point.
    /// </summary>
    public static ZenmevelPoint GetPointOnLine(ZenmevelPoint From, ZenmevelPoint Toward, int Distance)
    {
        long xDistance = (long)Toward.X - From.X;
        long yDistance = (long)Toward.Y - From.Y;
        long length = IntegerSqrt(xDistance * xDistance + yDistance * yDistance);
        if (length == 0)
            return From;
        return ZenmevelPoint.Create(From.X + (int)(xDistance * Distance / length), From.Y + (int)(yDistance * Distance / length));
    }

    /// <summary>
    /// Moves Moving along its line to Anchor so that it is no farther than MaxDistance and no
    /// nearer than MinDistance; a point already between the two is returned unchanged.
    /// </summary>
    public static ZenmevelPoint BringPointsTogether(ZenmevelPoint Moving, ZenmevelPoint Anchor, int MaxDistance, int MinDistance)
    {
        int distance = DistanceBetweenPoints(Moving, Anchor);
        if (distance > MaxDistance)
            return GetPointOnLine(Anchor, Moving, MaxDistance);
        if (distance < MinDistance && distance > 0)
            return GetPointOnLine(Anchor, Moving, MinDistance);
        return Moving;
    }
    #endregion

    #region Intersections
    /// <summary>
    /// True when the segment from LineStart to LineEnd comes within Radius of Center.
    /// </summary>
    public static bool LineIntersectsCircle(ZenmevelPoint LineStart, ZenmevelPoint LineEnd, ZenmevelPoint Center, int Radius)
    {
        long lineX = (long)LineEnd.X - LineStart.X;
        long lineY = (long)LineEnd.Y - LineStart.Y;
        long toCenterX = (long)Center.X - LineStart.X;
        long toCenterY = (long)Center.Y - LineStart.Y;
        long radiusSquared = (long)Radius * Radius;
        long alongLine = toCenterX * lineX + toCenterY * lineY;
        long lineLengthSquared = lineX * lineX + lineY * lineY;
        // The nearest point of the segment is one of its ends unless the center projects inside it.
        if (alongLine <= 0 || lineLengthSquared == 0)
            return toCenterX * toCenterX + toCenterY * toCenterY <= radiusSquared;
        if (alongLine >= lineLengthSquared)
        {
            long fromEndX = (long)Center.X - LineEnd.X;
            long fromEndY = (long)Center.Y - LineEnd.Y;
            return fromEndX * fromEndX + fromEndY * fromEndY <= radiusSquared;
        }
        // Squared distance to the line is cross^2 / length^2; compared without dividing. The
        // products can pass the range of long, so they are taken as doubles, which multiply the
        // same way on every machine.
        long cross = toCenterX * lineY - toCenterY * lineX;
        return (double)cross * cross <= (double)radiusSquared * lineLengthSquared;
    }

    /// <summary>
    /// True when any part of the segment lies inside the rectangle (edges included).
    /// </summary>
    public static bool LineIntersectsRectangle(int X, int Y, int Width, int Height, ZenmevelPoint LineStart, ZenmevelPoint LineEnd)
    {
        // Clips the segment's parameter range t in [0,1] against each of the four edges in turn.
        double lineX = (double)LineEnd.X - LineStart.X;
        double lineY = (double)LineEnd.Y - LineStart.Y;
        double[] toward = { -lineX, lineX, -lineY, lineY };
        double[] room = { (double)LineStart.X - X, (double)X + Width - LineStart.X, (double)LineStart.Y - Y, (double)Y + Height - LineStart.Y };
        double tStart = 0;
        double tEnd = 1;
        for (int i = 0; i < 4; i++)
        {
            if (toward[i] == 0)
            {
                if (room[i] < 0)
                    return false;
                continue;
            }
            double t = room[i] / toward[i];
            if (toward[i] < 0)
            {
                if (t > tEnd)
                    return false;
                if (t > tStart)
                    tStart = t;
            }
            else
            {
                if (t < tStart)
                    return false;
                if (t < tEnd)
                    tEnd = t;
            }
        }
        return true;
    }

    /// <summary>
    /// True when the circle overlaps the rectangle (edges included).
    /// </summary>
    public static bool RectIntersectsCircle(ZenmevelRectangle Rect, ZenmevelPoint Center, int Radius)
    {
        long nearestX = Math.Max(Rect.X, Math.Min(Center.X, Rect.Right));
        long nearestY = Math.Max(Rect.Y, Math.Min(Center.Y, Rect.Bottom));
        long xDistance = Center.X - nearestX;
        long yDistance = Center.Y - nearestY;
        return xDistance * xDistance + yDistance * yDistance <= (long)Radius * Radius;
    }
    #endregion
}
