using UnityEngine;

/// <summary>
/// Shorter call shapes that some callers make, among them those of the renderer that came before
/// this one (the minimap, the incoming wave list, the unit cost lines). Each passes straight on
/// to the drawing above.
/// </summary>
public partial class UnityRenderer {

    /// <summary>
    /// IsCentered false draws the image with its upper left corner at X, Y, as every caller asks;
    /// true centers it there.
    /// </summary>
    public bool DrawImage( GameImage Img, int X, int Y, bool IsCentered, Color DiffuseColor ) {
        return DrawImage( Img, X, Y, DiffuseColor, ShaderType.Normal, 0f, IsCentered ? DrawFrom.CenterScreen : DrawFrom.UpperLeftScreen );
    }

    /// <summary>
    /// The rotation is in radians and turns the image about its center.
    /// </summary>
    public bool DrawImage( GameImage Img, int X, int Y, bool IsCentered, Color DiffuseColor, FInt RotationRadians ) {
        float rotationDegrees = RotationRadians.ToFloatNonSimRadiansToDegrees();
        // Only positive angles rotate in DrawImage, so a negative angle is taken the other way
        // round the circle.
        if ( rotationDegrees < 0f )
            rotationDegrees += 360f;
        return DrawImage( Img, X, Y, DiffuseColor, ShaderType.Normal, rotationDegrees, IsCentered ? DrawFrom.CenterScreen : DrawFrom.UpperLeftScreen );
    }

    /// <summary>
    /// The full image call without an anchor draws from the upper left of the screen, as the
    /// starfield layers ask.
    /// </summary>
    public bool DrawImage( GameImage Img, int X, int Y, Color DiffuseColor, ShaderType ShaderType, float RotationDegrees, bool FlipX, bool FlipY, float UVX, float UVY, float DrawWidth, float DrawHeight, bool SkipEffectivePositioning, UVUseType UVUseType ) {
        return DrawImage( Img, X, Y, DiffuseColor, ShaderType, RotationDegrees, FlipX, FlipY, UVX, UVY, DrawWidth, DrawHeight, SkipEffectivePositioning, UVUseType, DrawFrom.UpperLeftScreen );
    }

    /// <summary>
    /// A line in screen units with the given shader and the shared line image, as the galaxy map
    /// draws its paths.
    /// </summary>
    public bool DrawLineAngled( float P1X, float P1Y, float P2X, float P2Y, float FullThickness, Color DiffuseColor, ShaderType ShaderType ) {
        return DrawLineAngled( P1X, P1Y, P2X, P2Y, FullThickness, DiffuseColor, ShaderType, null, DrawIn.ScreenUnits );
    }

    public bool DrawLineHorizontal( int X1, int X2, int Y, float HalfThickness, Color DiffuseColor ) {
        return DrawLineHorizontal( X1, X2, Y, HalfThickness, DiffuseColor, DrawIn.ScreenUnits );
    }

    public bool DrawLineVertical( int X, int Y1, int Y2, float HalfThickness, Color DiffuseColor ) {
        return DrawLineVertical( X, Y1, Y2, HalfThickness, DiffuseColor, DrawIn.ScreenUnits );
    }
}
