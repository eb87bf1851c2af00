/*
 * Fades a color toward each entry of a list in turn, one small step per Update call. When red,
 * green and blue exactly match the current target, the index advances, wrapping to zero so the
 * cycle repeats.
 */
using System;

using UnityEngine;

public class ColorCycle
{
    public Color[] ColorList;
    public int CurrentColorIndex;
    public Color CurrentColor;

    /// <summary>
    /// The first color is both the start and the first target, so the first Update moves on to
    /// index 1; an empty array throws here.
    /// </summary>
    public ColorCycle( params Color[] ColorList )
    {
        this.ColorList = ColorList;
        this.CurrentColor = ColorList[ 0 ];
    }

    public void Update()
    {
        Color color = this.ColorList[ this.CurrentColorIndex ];
        Color currentColor = this.CurrentColor;
        if ( currentColor.r == color.r && currentColor.g == color.g && currentColor.b == color.b )
        {
            ++this.CurrentColorIndex;
            if ( CurrentColorIndex >= ColorList.Length )
                CurrentColorIndex = 0;
            color = this.ColorList[ this.CurrentColorIndex ];
        }
        float r = currentColor.r;
        float g = currentColor.g;
        float b = currentColor.b;
        if ( r != color.r )
        {
            float difference = Math.Abs( r - color.r );
            // Gaps of 0.01 or more shrink by 0.01, smaller ones by 0.005 and snap within that: a
            // gap of 0.008 becomes 0.003, then closes.
            float step = difference >= 0.01f ? 0.01f : 0.005f;
            if ( difference <= step )
                r = color.r;
            else if ( r > color.r )
                r -= step;
            else
                r += step;
        }
        if ( g != color.g )
        {
            float difference = Math.Abs( g - color.g );
            float step = difference >= 0.01f ? 0.01f : 0.005f;
            if ( difference <= step )
                g = color.g;
            else if ( g > color.g )
                g -= step;
            else
                g += step;    
        }
        if ( b != color.b )
        {
            float difference = Math.Abs( b - color.b );
            float step = difference >= 0.01f ? 0.01f : 0.005f;
            if ( difference <= step )
                b = color.b;
            else if ( b > color.b )
                b -= step;
            else
                b += step;
        }
        // Alpha is not carried over; this constructor sets it to 1.
        this.CurrentColor = new Color( r, g, b );
    }
}
