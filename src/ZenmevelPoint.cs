using UnityEngine;

/// <summary>
/// Integer point with public fields, so copies are independent and X and Y can be changed in
/// place. (0,0) is the "empty" point that Mat.IsPointEmpty tests for.
/// </summary>
public struct ZenmevelPoint
{
    public int X;
    public int Y;

    public static ZenmevelPoint Create(int X, int Y)
    {
        ZenmevelPoint ZenmevelPt;

        ZenmevelPt.X = X;
        ZenmevelPt.Y = Y;

        return ZenmevelPt;
    }

    public static bool operator ==(ZenmevelPoint One, ZenmevelPoint Other)
    {
        return One.X == Other.X && One.Y == Other.Y;
    }

    public static bool operator !=(ZenmevelPoint One, ZenmevelPoint Other)
    {
        return One.X != Other.X || One.Y != Other.Y;
    }

    public override bool Equals(object obj)
    {
        return obj is ZenmevelPoint && (ZenmevelPoint)obj == this;
    }

    /// <summary>
    /// Points are used as dictionary keys, so equal points must hash alike.
    /// </summary>
    public override int GetHashCode()
    {
        return (this.X * 397) ^ this.Y;
    }

    /// <summary>
    /// The point as a GUI position, for hit tests against GUI rects.
    /// </summary>
    public Vector2 ToVector2()
    {
        return new Vector2(this.X, this.Y);
    }

    public override string ToString()
    {
        return "(" + this.X + "," + this.Y + ")";
    }
}
