using UnityEngine;

/// <summary>
/// Plain value type with public fields, so copies are independent and every field starts at zero;
/// nothing keeps Width or Height non-negative.
/// </summary>
public struct ZenmevelRectangle
{
    public int X;
    /// <summary>
    /// The y-coordinate of the upper-left corner of this <see cref="ZenmevelRectangle"/>
    ///     structure.
    /// </summary>
    public int Y;
    /// <summary>
    /// The width of this <see cref="ZenmevelRectangle"/> structure.
    /// </summary>
    public int Width;
    /// <summary>
    /// The height of this <see cref="ZenmevelRectangle"/> structure.
    /// </summary>
    public int Height;


    /// <summary>
    /// Initializes a new instance of the <see cref="ZenmevelRectangle"/> struct.
    /// </summary>
    /// <returns>A rectangle structure with the given position and size.</returns>
    public static ZenmevelRectangle Create(int X, int Y, int Width, int Height)
    {
        // Every field is assigned before the return, which C# requires before an unassigned struct
        // local can be used.
        ZenmevelRectangle ZenmevelRect;

        ZenmevelRect.X = X;
        ZenmevelRect.Y = Y;
        ZenmevelRect.Width = Width;
        ZenmevelRect.Height = Height;

        return ZenmevelRect;
    }



    /// <summary>
    /// Gets the x-coordinate of the right edge of this <see cref="ZenmevelRectangle"/>
    ///     structure.
    /// </summary>
    /// <returns>The x-coordinate that is the sum of the <see cref="X"/> and <see cref="Width"/> properties of this <see cref="ZenmevelRectangle"/>.
    /// This property is read-only.</returns>
    public int Right
    {
        get
        {
            return X + Width;
        }
    }

    /// <summary>
    /// Gets the x-coordinate of the left edge of this <see cref="ZenmevelRectangle"/>
    ///     structure.
    /// </summary>
    /// <returns>The x-coordinate of X of this <see cref="ZenmevelRectangle"/>. This property is read-only.</returns>	
    public int Left
    {
        get
        {
            return X;
        }
    }

    /// <summary>
    /// Gets the y-coordinate that is the sum of the <see cref="Y"/> and <see cref="Height"/> properties of this <see cref="ZenmevelRectangle"/>.
    /// This property is read-only.
    /// </summary>
    /// <returns>The y-coordinate that is the sum of the <see cref="Y"/> and <see cref="Height"/> properties of this <see cref="ZenmevelRectangle"/>.
    /// This property is read-only.</returns>	
    public int Bottom
    {
        get
        {
            return Y + Height;
        }
    }

    /// <summary>
    /// Gets the y-coordinate of the top edge of this <see cref="ZenmevelRectangle"/>.   
    /// </summary>
    /// <returns>The y-coordinate of Y of this <see cref="ZenmevelRectangle"/> structure. This property is read-only.</returns>	
    public int Top
    {
        get
        {
            return Y;
        }
    }


    /// <summary>
    /// Determines if the specified point is contained within this <see cref="ZenmevelRectangle"/> structure.
    /// </summary>
    /// <param name="X">The x-coordinate of the point.</param>
    /// <param name="Y">The y-coordinate of the point.</param>
    /// <returns>This method returns true if the point defined by x and Y is contained within this <see cref="ZenmevelRectangle"/> structure; otherwise false.</returns>	
    public bool ContainsPoint(int X, int Y)
    {
        // Both far edges are inclusive, so on a 10 by 10 rectangle at (0,0) the point (10,10)
        // counts as inside; the rectangle covers Width+1 by Height+1 integer points.
        if (X >= this.X && X <= this.X + Width &&
            Y >= this.Y && Y <= this.Y + Height)
            return true;
        return false;
    }


    /// <summary>
    /// Determines if the specified point is contained within this <see cref="ZenmevelRectangle"/> structure.
    /// </summary>
    /// <param name="ZenmevelPoint">The point</param>
    /// <returns>This method returns true if the point defined by ZenmevelPoint is contained within this <see cref="ZenmevelRectangle"/> structure; otherwise false.</returns>	
    public bool ContainsPoint(ZenmevelPoint ZenmevelPoint)
    {
        return ContainsPoint(ZenmevelPoint.X, ZenmevelPoint.Y);
    }



    /// <summary>
    /// Determines if the rectangular region represented by <paramref name="Rect"/> intersects with the rectangular region represented by this <see cref="ZenmevelRectangle"/>.
    /// </summary>
    /// <param name="Rect">The rectangular region to test.</param>
    /// <returns>This method returns true if there the specified <see cref="ZenmevelRectangle"/> structure represents a rectangle that intersects with this <see cref="ZenmevelRectangle"/> structure;
    /// otherwise false.</returns>
    public bool IntersectsWith(ZenmevelRectangle Rect)
    {
        // Touching edges count as overlap: (0,0,10,10) and (10,0,5,5) intersect because 10 > 10 is
        // false.
        if (Rect.X > this.Right)
            return false;
        // The four tests are equivalent in any order; the method returns true only when none of
        // them rules the rectangles out.
        if (Rect.Right < this.X)
            return false;
        if (Rect.Y > this.Bottom)
            return false;
        if (Rect.Bottom < this.Y)
            return false;
        return true;
    }



    /// <summary>
    /// Converts this <see cref="ZenmevelRectangle"/> structure to a human-readable string.
    /// </summary>
    /// <returns>A string that represents the current <see cref="ZenmevelRectangle"/> structure.</returns>
    public override string ToString()
    {
        // Prints the two corners rather than the size, so Create(2,3,4,5) gives {(2,3),(6,8)}.
        return "{(" + this.X + "," + this.Y + "),(" + (this.X + this.Width) + "," + (this.Y + this.Height) + ")}"; 
    }


    /// <summary>
    /// UnityRect_Empty should only be read from, not written to.
    /// </summary>
    public static readonly Rect UnityRect_Empty = new Rect();
    /// <summary>
    /// Uses the same inclusive-edge rule as IntersectsWith, so rectangles that only share an edge
    /// or a corner still count as intersecting.
    /// </summary>
    public static bool UnityRect_Intersects(Rect Rectangle1, Rect Rectangle2)
    {
        if ((Rectangle2.x > Rectangle1.xMax) || (Rectangle2.xMax < Rectangle1.x))
        {
            return false;
        }
        if ((Rectangle2.y > Rectangle1.yMax) || (Rectangle2.yMax < Rectangle1.y))
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Returns the overlapping region, or UnityRect_Empty when the two do not meet at all.
    /// </summary>
    public static Rect UnityRect_GetIntersection(Rect Rectangle1, Rect Rectangle2)
    {
        if (!UnityRect_Intersects(Rectangle1, Rectangle2))
        {
            return UnityRect_Empty;
        }
        // Left and top must be set before xMax and yMax, because Unity's xMax and yMax setters
        // change width and height relative to the current x and y.
        Rect rect = new Rect();
        rect.x = Rectangle1.x;
        if (rect.x < Rectangle2.x)
        {
            rect.x = Rectangle2.x;
        }
        rect.y = Rectangle1.y;
        if (rect.y < Rectangle2.y)
        {
            rect.y = Rectangle2.y;
        }
        // Takes the larger of the two left and top edges and the smaller of the two right and
        // bottom edges, e.g. (0,0,10,10) with (5,5,10,10) gives (5,5,5,5).
        rect.xMax = Rectangle1.xMax;
        if (rect.xMax > Rectangle2.xMax)
        {
            rect.xMax = Rectangle2.xMax;
        }
        rect.yMax = Rectangle1.yMax;
        if (rect.yMax > Rectangle2.yMax)
        {
            rect.yMax = Rectangle2.yMax;
        }
        return rect;
    }

    
}
