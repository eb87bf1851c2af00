using System;

/// <summary>
/// Fixed-point number for the simulation: RawValue holds the value times 4096 (12 fractional
/// bits), so every machine computes the same results. Multiplication, division and the
/// conversions to int truncate toward zero, like integer arithmetic.
/// </summary>
public struct FInt : IComparable<FInt>
{
    private const int SHIFT_AMOUNT = 12;
    private const long ONE_RAW = 1L << SHIFT_AMOUNT;

    public long RawValue;

    /// <summary>
    /// The smallest positive value, one raw unit (1/4096).
    /// </summary>
    public static readonly FInt Smallest = Create(1, false);
    public static readonly FInt OneF = Create(1, true);

    /// <summary>
    /// With ShiftToWholeNumber true the value is a whole number, so Create(5, true) is 5.0;
    /// with false it is already a raw value, as saved from RawValue, so Create(20480, false) is
    /// also 5.0.
    /// </summary>
    public static FInt Create(long StartingValue, bool ShiftToWholeNumber)
    {
        FInt fInt;
        if (ShiftToWholeNumber)
            fInt.RawValue = StartingValue << SHIFT_AMOUNT;
        else
            fInt.RawValue = StartingValue;
        return fInt;
    }

    /// <summary>
    /// The second part is in thousandths: FromParts(1, 500) is 1.5 and FromParts(0, 25) is
    /// 0.025. The thousandths go to the nearest raw unit, so 0.5 is exactly 2048 raw and 0.6 is
    /// 2458 (2457.6), which keeps 50 * 0.6 at 30 rather than 29.99.
    /// </summary>
    public static FInt FromParts(int WholePart, int ThousandthsPart)
    {
        long fraction = ((long)ThousandthsPart << SHIFT_AMOUNT) + (ThousandthsPart < 0 ? -500 : 500);
        return Create(((long)WholePart << SHIFT_AMOUNT) + fraction / 1000, false);
    }

    /// <summary>
    /// For display and other non-simulation values only: doubles can round differently on other
    /// machines.
    /// </summary>
    public static FInt CreateFromDoubleNonSim(double Value)
    {
        return Create((long)(Value * ONE_RAW), false);
    }

    /// <summary>
    /// The whole part, truncated toward zero: 3.9 gives 3 and -3.9 gives -3.
    /// </summary>
    public int IntValue
    {
        get
        {
            return (int)(this.RawValue / ONE_RAW);
        }
    }

    public int ToInt()
    {
        return this.IntValue;
    }

    public double ToDoubleNonSim()
    {
        return (double)this.RawValue / ONE_RAW;
    }

    public float ToFloatNonSim()
    {
        return (float)this.ToDoubleNonSim();
    }

    /// <summary>
    /// Reads this value as radians and gives degrees, for display.
    /// </summary>
    public float ToFloatNonSimRadiansToDegrees()
    {
        return (float)(this.ToDoubleNonSim() * 180.0 / Math.PI);
    }

    public double DebuggingOnly_DoubleValue
    {
        get
        {
            return this.ToDoubleNonSim();
        }
    }

    #region Conversions
    public static implicit operator FInt(int Value)
    {
        return Create(Value, true);
    }

    public static explicit operator FInt(long Value)
    {
        return Create(Value, true);
    }

    public static explicit operator int(FInt Value)
    {
        return Value.IntValue;
    }
    #endregion

    #region Arithmetic
    public static FInt operator +(FInt One, FInt Other)
    {
        return Create(One.RawValue + Other.RawValue, false);
    }

    public static FInt operator -(FInt One, FInt Other)
    {
        return Create(One.RawValue - Other.RawValue, false);
    }

    public static FInt operator *(FInt One, FInt Other)
    {
        return Create((One.RawValue * Other.RawValue) / ONE_RAW, false);
    }

    public static FInt operator *(FInt One, int Multiplier)
    {
        return Create(One.RawValue * Multiplier, false);
    }

    public static FInt operator *(int Multiplier, FInt One)
    {
        return Create(One.RawValue * Multiplier, false);
    }

    public static FInt operator /(FInt One, FInt Other)
    {
        return Create((One.RawValue << SHIFT_AMOUNT) / Other.RawValue, false);
    }

    public static FInt operator /(FInt One, int Divisor)
    {
        return Create(One.RawValue / Divisor, false);
    }
    #endregion

    #region Comparison
    public static bool operator ==(FInt One, FInt Other)
    {
        return One.RawValue == Other.RawValue;
    }

    public static bool operator !=(FInt One, FInt Other)
    {
        return One.RawValue != Other.RawValue;
    }

    public static bool operator <(FInt One, FInt Other)
    {
        return One.RawValue < Other.RawValue;
    }

    public static bool operator >(FInt One, FInt Other)
    {
        return One.RawValue > Other.RawValue;
    }

    public static bool operator <=(FInt One, FInt Other)
    {
        return One.RawValue <= Other.RawValue;
    }

    public static bool operator >=(FInt One, FInt Other)
    {
        return One.RawValue >= Other.RawValue;
    }

    public override bool Equals(object obj)
    {
        return obj is FInt && ((FInt)obj).RawValue == this.RawValue;
    }

    public override int GetHashCode()
    {
        return this.RawValue.GetHashCode();
    }

    /// <summary>
    /// Orders by value, for sorting lists of figures.
    /// </summary>
    public int CompareTo(FInt Other)
    {
        return this.RawValue.CompareTo(Other.RawValue);
    }
    #endregion

    /// <summary>
    /// The raw value as text, which is what state strings save and Create(..., false) reads back.
    /// </summary>
    public override string ToString()
    {
        return this.RawValue.ToString();
    }
}
