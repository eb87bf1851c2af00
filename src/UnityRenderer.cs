/*
 * Turns requests to draw images, lines and text into screen positions and transform matrices. Each
 * image or line method follows the same path. It checks the image and starts a load if the texture
 * is missing, then fetches a material and a sprite. Game-unit coordinates have the viewport origin
 * subtracted, the render scale is applied, and off-screen shapes are culled. The Y axis is then
 * flipped against ActualHeight, and the result goes to a DelayedRenderer from GetNextFree. Text is
 * either drawn at once with GUI.Label, only on the last OnGUI call before a repaint, or handed to
 * a DelayedGUIText. All draws read the shared scale and diffuse-offset fields, and ActualHeight
 * and ZDepth stay 0 until Reset runs.
 */
using System;
using UnityEngine;

public partial class UnityRenderer {

    /// <summary>
    /// Holds the shared "Line" image. Each line method fills it on first use, and it is shared by
    /// every instance because it is static. DrawLineAngled skips it when an OverridingImage is
    /// given.
    /// </summary>
    public static GameImage lineImage = null;
    private static MaterialPropertyBlock materialProperty = new MaterialPropertyBlock();
    /// <summary>
    /// Shader.PropertyToID turns the property name into an integer ID once, when the type is first
    /// initialized.
    /// </summary>
    private static int SHADER_COLOR_ID = Shader.PropertyToID( "_Color" );

    /// <summary>
    /// Windows players, the Windows web player and the Windows editor get a half-pixel shift; every
    /// other platform keeps 0. C# runs field initializers before the constructor body, so the `= 0`
    /// initializer further down does not undo this.
    /// </summary>
    public UnityRenderer()
    {
        // Platform specific settings
        switch ( Application.platform )
        {
            case RuntimePlatform.WindowsPlayer:
            case RuntimePlatform.WindowsWebPlayer:
            case RuntimePlatform.WindowsEditor:
                platformPixelOffset = 0.5f;
            break;
        }

    }

    /// <summary>
    /// Added to the x and y of every image and line position after culling, so it moves the drawn
    /// quad but never changes whether it is culled.
    /// </summary>
    private float platformPixelOffset = 0;

    // <summary>
    // Custom Properties
    // </summary>
    public int ZDepth;
    /// <summary>
    /// Positions are built in a Y-up space as ActualHeight minus the screen Y. With ActualHeight
    /// 600, an upper-left draw at Y 100 with half-size 16 gets y = 600 - 100 - 32 = 468.
    /// </summary>
    public int ActualHeight;

    public bool UseRenderScale;
    public bool UseRenderScaleMultiplier;
    public bool IsFarZoom;
    /// <summary>
    /// Used only while UseRenderScale is set. The exception is the line methods: for
    /// DrawIn.GameUnits they scale the endpoints by it even when UseRenderScale is false.
    /// </summary>
    public float RenderScale = 1.0f;
    /// <summary>
    /// Only read by the full DrawImage overload, and only when both UseRenderScale and
    /// UseRenderScaleMultiplier are set.
    /// </summary>
    public float RenderScaleMMultiplier = 1.0f;

    public bool UseDiffuseOffset;
    /// <summary>
    /// Subtracted from every incoming color, for images, lines and text alike, while
    /// UseDiffuseOffset is true.
    /// </summary>
    public Color DiffuseOffsets = Color.black;

    /// <summary>
    /// Copies the height from Game.Instance and puts ZDepth at two thirds of it using integer math.
    /// A height of 900 gives 600, and 1000 gives 2000 / 3 = 666.
    /// </summary>
    public void Reset()
    {
        ActualHeight = Game.Instance.ActualHeight;
        ZDepth = ActualHeight * 2 / 3;
        IsFarZoom = Game.Instance.GetIsFarZoom();
        return;
    }

    /// <summary>
    /// Whether or not to actually draw images. Set this to false to avoid drawing images during GUI time, when it'll throw an error.
    /// </summary>
    public bool ActuallyDrawImages = true;

    #region DrawImage
    /// <summary>
    /// This is called by GFX, don't call it yourself.
    /// </summary>
    /// <param name="Img"></param>
    /// <param name="X"></param>
    /// <param name="Y"></param>
    public bool DrawImage( GameImage Img, int X, int Y, DrawFrom DrawFrom )
    {
        // These shorter overloads fill in defaults: white, the Normal shader, no rotation and no
        // flips. They also pass zero UV offsets and draw size, UVUseType.None, and no skipped
        // positioning.
        return (DrawImage( Img, X, Y, Color.white, ShaderType.Normal, 0.0f, false, false, 0.0f, 0.0f, 0.0f, 0.0f, false, UVUseType.None, DrawFrom ));
    }
    public bool DrawImage( GameImage Img, int X, int Y, ShaderType ShaderType, float RotationDegrees, DrawFrom DrawFrom )
    {
        return (DrawImage( Img, X, Y, Color.white, ShaderType, RotationDegrees, false, false, 0.0f, 0.0f, 0.0f, 0.0f, false, UVUseType.None, DrawFrom ));
    }
    public bool DrawImage( GameImage Img, int X, int Y, Color DiffuseColor, ShaderType ShaderType, float RotationDegrees, DrawFrom DrawFrom )
    {
        return (DrawImage( Img, X, Y, DiffuseColor, ShaderType, RotationDegrees, false, false, 0.0f, 0.0f, 0.0f, 0.0f, false, UVUseType.None, DrawFrom ));
    }
    public bool DrawImage( GameImage Img, int X, int Y, Color DiffuseColor, ShaderType ShaderType, float RotationDegrees, bool FlipX, bool FlipY, bool SkipEffectivePositioning, DrawFrom DrawFrom )
    {
        return DrawImage( Img, X, Y, DiffuseColor, ShaderType, RotationDegrees, FlipX, FlipY, 0.0f, 0.0f, 0.0f, 0.0f, SkipEffectivePositioning, UVUseType.None, DrawFrom );
    }
    /// <summary>
    /// Returns true once the draw has been handed to a DelayedRenderer. It returns false when
    /// nothing was handed over: a missing image, texture, material or sprite, drawing switched off,
    /// a quad under one pixel of half-size, or a shape fully off screen.
    /// </summary>
    public bool DrawImage( GameImage Img, int X, int Y, Color DiffuseColor, ShaderType ShaderType, float RotationDegrees, bool FlipX, bool FlipY, float UVX, float UVY, float DrawWidth, float DrawHeight, bool SkipEffectivePositioning, UVUseType UVUseType, DrawFrom DrawFrom )
    {
        if ( Img == null )
        {
            return false;
        }
        if ( Img.Texture == null )
        {
            // The load is queued only when one is not already running, and the call still reports
            // false. A caller that draws every frame will succeed once the texture arrives.
            if (!Img.IsCurrentlyLoading)
                Img.QueueForLoading();
            return false;
        }
        // This check comes after the load request, so textures still start loading while drawing
        // is switched off.
        if ( !ActuallyDrawImages )
            return false;

        Material  Mat = Img.GetMaterial( ShaderType );
        if ( Mat == null )
        {
            return false;
        }
        SpriteObject ThisSprite = Game.Instance.GetSpriteForImage( Img );
        if ( ThisSprite == null )
        {
            return false;
        }

        // Game-unit modes take world coordinates, so the viewport origin is removed to make them
        // screen-relative. The screen modes pass through unchanged.
        switch ( DrawFrom )
        {
            case global::DrawFrom.UpperLeftGameUnits: case global::DrawFrom.CenterGameUnits:
                X -= Game.Instance.ViewportX;
                Y -= Game.Instance.ViewportY;
            break;
        }

        if ( UseDiffuseOffset )
            DiffuseColor = ColorMath.SubtractColors( DiffuseColor, DiffuseOffsets );

        Vector3 Size;

        #region RenderScale
        float renderScale = 1.0f;
        if ( UseRenderScale )
        {
            renderScale = RenderScale;
            //This allows TargetingReticles to receive different scaling for location then for scaling, effectively shifting the targetting area
            //towards the middle of the screen. That way, it's not so far off from the reticle. If I take the reticle away from here, though,
            //then I would need to find a (hackish) way to figure out what attack the ship is using and apply the multiplier there. The targeting
            //zone can't just be constant, otherwise you couldn't attack very nearby targets as the range went on.
            //Basically, the old location * RenderScale (for distance scaling) forms a point that's on the targeting reticle, and
            //old location * RenderScaleMMultiplier gives a point inside that reticle. loc-scale lerps between those two due to this 1.0 - framesize thing.
            if ( UseRenderScaleMultiplier )
            {
                // With renderScale 0.5 and a multiplier of 0.6, the result is 1 - 0.5 * 0.6 = 0.7.
                // A multiplier of 1 keeps 0.5 and a multiplier of 0 gives 1. The changed value is
                // used both for the position and for the Size scale below.
                renderScale = 1.0f - ( 1.0f - renderScale ) * RenderScaleMMultiplier;
            }
            // Scaled positions are rounded back to whole pixels, because X and Y are ints.
            X = Mathf.RoundToInt( (float)X * renderScale );
            Y = Mathf.RoundToInt( (float)Y * renderScale );
            Size = new Vector3( renderScale, renderScale, 1.0f );
        }
        else
        {
            Size = new Vector3( 1.0f, 1.0f, 1.0f );
        }
        #endregion RenderScale

        // The sprite is treated as a square, so the same fixedHalfSize serves as both half-width
        // and half-height.
        float HalfHeight = (float)ThisSprite.fixedHalfSize;
        float HalfWidth = (float)ThisSprite.fixedHalfSize;

        #region UseRenderScale
        if ( UseRenderScale )
        {
            HalfHeight *= renderScale;
            HalfWidth = HalfHeight;
        }
        #endregion UseRenderScale

        // Anything whose half-size drops below one pixel is skipped. For example, fixedHalfSize 16
        // at a scale of 0.05 gives 0.8.
        if ( HalfHeight < 1 )
            return false;

        // In tiled mode the height comes from DrawHeight rather than from the sprite, while the
        // width keeps the sprite's half-size. This happens after the one-pixel check, so a small
        // DrawHeight is not culled there.
        if ( UVUseType == global::UVUseType.ExtendedTiled )
        {
            HalfHeight = (float)DrawHeight / 2.0f;
            if ( UseRenderScale )
                HalfHeight *= renderScale;
        }

        #region OffsetCoords
        // X2 and Y2 are the top-left corner in Y-down screen space, used only for culling. The
        // center modes step back by the half sizes.
        float X2 = 0;
        float Y2 = 0;
        switch (DrawFrom)
        {
            case global::DrawFrom.CenterScreen: case global::DrawFrom.CenterGameUnits:
                X2 = (float)X - HalfWidth;
                Y2 = (float)Y - HalfHeight;
            break;
            default:
                X2 = (float)X;
                Y2 = (float)Y;
                //to be on screen, it needs to start in the top left corner, but, if it's too far to the right, we'll still fail
            break;
        }

        float EndX = X2 + HalfWidth + HalfWidth; //can't be too far to the right
        float EndY = Y2 + HalfHeight + HalfHeight; //can't be too far down
        // The quad is culled when it ends left of or above the screen, or starts past the right or
        // bottom edge. A 32-pixel sprite drawn from its upper left at X = -40 ends at -8 and is
        // culled; at X = -20 it ends at 12 and is drawn.
        if ( EndX < 0 || EndY < 0 || X2 > Game.Instance.ActualWidth || Y2 > Game.Instance.ActualHeight )
            return false;
        #endregion OffsetCoords

        Vector3 Pos;
        // In the flipped Y-up space, Pos is the quad's lower-left corner. Center modes subtract
        // one half-height and upper-left modes subtract the full height. At center (300,200) with
        // half 16 and ActualHeight 600, Pos is (284, 384).
        switch (DrawFrom)
        {
            case global::DrawFrom.CenterScreen: case global::DrawFrom.CenterGameUnits:
                Pos = new Vector3( ((float)X - HalfWidth), (float)ActualHeight - (float)Y - HalfHeight, (float)ZDepth );
            break;
            default:
                Pos = new Vector3( (float)X, (float)ActualHeight - (float)Y - (HalfHeight + HalfHeight), (float)ZDepth );
            break;
        }


        Pos.x += platformPixelOffset;
        Pos.y += platformPixelOffset;
        #region Rotation
        Quaternion actualRotation = Quaternion.identity;
        // Only positive angles rotate, so zero and negative values draw unrotated. The sign is
        // flipped before the rotation about +Z in the Y-up space.
        if ( RotationDegrees > 0f )
        {
            RotationDegrees = -RotationDegrees;
            //Notice that we pass the center of the rotated object in, not its upper left corner!
            //It is important to note the apparent order of operations: rotate about the origin's point in space, move
            //  to relative position (position given by transformation matrix), scale up by a factor of 100, rotate around its local origin
            actualRotation = RotateAround( new Vector3( Pos.x + HalfWidth, Pos.y + HalfHeight, Pos.z ), ref Pos, new Vector3( 0.0f, 0.0f, 1.0f ), ref RotationDegrees );
        }
        #endregion Rotation

        // The matrix is built as translate, rotate, then scale. Size carries only the render-scale
        // factor, not the image's pixel size.
        Matrix4x4 PosPreMaterial = Matrix4x4.TRS( Pos, actualRotation, Size );
        DelayedRenderer Rend = DelayedRenderer.GetNextFree();
        // Each case passes more detail than the last. Basic adds the flip flags, and ExtendedTiled
        // adds the draw width and height and the UV offsets.
        switch ( UVUseType )
        {
            case global::UVUseType.None:
                Rend.SetUVUseTypeNone( Img.ID, Img.Texture, ShaderType, Mat, PosPreMaterial, ThisSprite, DiffuseColor );
            break;
            case global::UVUseType.Basic:
                Rend.SetUVUseTypeBasic( Img.ID, Img.Texture, ShaderType, Mat, PosPreMaterial, ThisSprite, DiffuseColor, FlipX, FlipY );
            break;
            case global::UVUseType.ExtendedTiled:
                Rend.SetUVUseTypeExtended( Img.ID, Img.Texture, ShaderType, Mat, PosPreMaterial, ThisSprite, DiffuseColor, FlipX, FlipY, DrawWidth, DrawHeight, UVX, UVY );
            break;
        }
        return true;
    }





    /// <summary>
    /// Returns the Quaternion it just applied
    /// </summary>
    /// <param name="point"></param>
    /// <param name="position"></param>
    /// <param name="axis"></param>
    /// <param name="angle"></param>
    /// <returns></returns>
    private Quaternion RotateAround(Vector3 point, ref Vector3 position, Vector3 axis, ref float angle)
    {
        // Rotates the offset from the pivot to position by q and writes the result back into
        // position. When point equals position the offset is zero, so position stays put and only
        // q matters. The angle is taken by ref but is never changed.
        Quaternion q = Quaternion.AngleAxis(angle, axis);
        Vector3 v = position - point;
        v = q * v;
        position = point + v;
        return q;
    }



    /// <summary>
    /// This is called by GFX, don't call it yourself.
    /// Scale is relative to 1.0 being 1x zoom, ie the way it's normally displayed.
    /// float X, float Y, float Rotation, float Scale
    /// </summary>
    /// <param name="Img"></param>
    /// <param name="X"></param>
    /// <param name="Y"></param>
    public bool DrawImageScaled(GameImage Img, float X, float Y, Color DiffuseColor, ShaderType ShaderType, float Rotation, float Scale, DrawFrom DrawFrom )
    {
        return this.DrawImageScaled( Img, X, Y, DiffuseColor, ShaderType, Rotation, Scale, false, DrawFrom );
    }
    /// <summary>
    /// Follows the same pipeline as DrawImage, but with float coordinates and an extra Scale.
    /// RenderScale is applied without the multiplier blend, and the result is always handed over
    /// with UVUseType.None.
    /// </summary>
    public bool DrawImageScaled( GameImage Img, float X, float Y, Color DiffuseColor, ShaderType ShaderType, float RotationDegrees, float Scale, bool SkipEffectivePositioning, DrawFrom DrawFrom ) {
        if ( Img == null )
        {
            return false;
        }
        if ( Img.Texture == null )
        {
            if (!Img.IsCurrentlyLoading)
                Img.QueueForLoading();
            return false;
        }
        if ( !ActuallyDrawImages )
            return false;

        Material  Mat = Img.GetMaterial( ShaderType );
        if ( Mat == null )
        {
            return false;
        }
        SpriteObject ThisSprite = Game.Instance.GetSpriteForImage( Img );
        if ( ThisSprite == null )
        {
            return false;
        }

        switch ( DrawFrom )
        {
            case global::DrawFrom.UpperLeftGameUnits: case global::DrawFrom.CenterGameUnits:
                X -= Game.Instance.ViewportX;
                Y -= Game.Instance.ViewportY;
            break;
        }

        if ( UseDiffuseOffset )
            DiffuseColor = ColorMath.SubtractColors( DiffuseColor, DiffuseOffsets );

        // Scale enlarges the half-size before render scaling. fixedHalfSize 16 at Scale 1.5 gives
        // 24, then 12 at a RenderScale of 0.5.
        float HalfSize = (float)ThisSprite.fixedHalfSize * Scale;

        Vector3 Size;
        if (UseRenderScale)
        {
            HalfSize *= RenderScale;
            // The position is rounded to whole pixels, but X and Y stay floats.
            X = Mathf.RoundToInt(X * RenderScale);
            Y = Mathf.RoundToInt(Y * RenderScale);
            Size = new Vector3(RenderScale * Scale, RenderScale * Scale, 1);
        }
        else
            Size = new Vector3(1.0f * Scale, 1.0f * Scale, 1);

        float X2 = 0;
        float Y2 = 0;
        switch ( DrawFrom )
        {
            case global::DrawFrom.CenterScreen: case global::DrawFrom.CenterGameUnits:
                X2 = (float)X - HalfSize;
                Y2 = (float)Y - HalfSize;
            break;
            default:
                X2 = (float)X;
                Y2 = (float)Y;
                //to be on screen, it needs to start in the top left corner, but, if it's too far to the right, we'll still fail
            break;
        }

        // The quad is square, so its one width serves for both the horizontal and the vertical
        // extent when culling.
        float Width = HalfSize + HalfSize;
        float EndX = X2 + Width; //can't be too far to the right
        float EndY = Y2 + Width; //can't be too far down
        if ( EndX < 0 || EndY < 0 || X2 > Game.Instance.ActualWidth || Y2 > Game.Instance.ActualHeight )
            return false;

        Vector3 Pos;
        switch ( DrawFrom )
        {
            case global::DrawFrom.CenterScreen: case global::DrawFrom.CenterGameUnits:
                // Same lower-left placement as in DrawImage, using the single half-size in both
                // axes.
                Pos = new Vector3( ((float)X - HalfSize), (float)ActualHeight - (float)Y - HalfSize, (float)ZDepth );
            break;
            default:
                Pos = new Vector3( (float)X, (float)ActualHeight - (float)Y - (HalfSize + HalfSize), (float)ZDepth );
            break;
        }

        Pos.x += platformPixelOffset;
        Pos.y += platformPixelOffset;
        #region Rotation
        Quaternion actualRotation = Quaternion.identity;
        // As in DrawImage, non-positive angles leave the quad unrotated, and the rotation pivots
        // on the center.
        if ( RotationDegrees > 0.0f )
        {
            RotationDegrees = -RotationDegrees;
            //Notice that we pass the center of the rotated object in, not its upper left corner!
            //It is important to note the apparent order of operations: rotate about the origin's point in space, move
            //  to relative position (position given by transformation matrix), scale up by a factor of 100, rotate around its local origin
            actualRotation = RotateAround( new Vector3( Pos.x + HalfSize, Pos.y + HalfSize, Pos.z ), ref Pos, new Vector3( 0.0f, 0.0f, 1.0f ), ref RotationDegrees );
        }
        #endregion Rotation


        Matrix4x4 PosPreMaterial = Matrix4x4.TRS( Pos, actualRotation, Size );
        DelayedRenderer Rend = DelayedRenderer.GetNextFree();
        // This path has no UV or flip options, so the plain None setup is always used.
        Rend.SetUVUseTypeNone( Img.ID, Img.Texture, ShaderType, Mat, PosPreMaterial, ThisSprite, DiffuseColor );

        return true;
    }
    
    #endregion DrawImage





    #region DrawGUIText

    /// <summary>
    /// 
    /// Don't call it yourself.
    /// This doesn't do any batching because it's all GUI labels, so it doesn't matter much.
    /// </summary>
    /// <param name="Text"></param>
    /// <param name="X"></param>
    /// <param name="Y"></param>
    /// <param name="C"></param>
    public int DrawGUIText( String Text, int X, int Y, float Width, float Height, UnityEngine.Color C, FontType Type )
    {
        // Draws only on the last OnGUI call before the real repaint, so a label is not drawn again
        // on the other GUI events. It always returns 0.
        if ( !Game.IsLastOnGUICallBeforeActualRepaint )
            return 0;

        if ( UseDiffuseOffset )
            C = ColorMath.SubtractColors( C, DiffuseOffsets );

        // The color is written onto the style object that GetGUIStyle returns, right before each
        // label is drawn with it.
        GUIStyle style = GetGUIStyle( Type );

        style.normal.textColor = C;

        // The label rectangle is padded by one pixel in each direction beyond the given width and
        // height.
        Rect R = new Rect( X, Y, Width + 1, Height + 1 );
        GUI.Label( R, Text, style );
        return 0;
    }

    public int DrawGUITextWithBox( String Text, int X, int Y, int MaxWidth, UnityEngine.Color C, FontType Type, int GUIStyleIndex )
    {
        if ( !Game.IsLastOnGUICallBeforeActualRepaint )
            return 0;

        if ( UseDiffuseOffset )
            C = ColorMath.SubtractColors( C, DiffuseOffsets );

        // The text is measured with wrapping at MaxWidth, and the box is drawn around that size: 4
        // pixels out to the left, 2 up, 8 wider and 2 taller. Text measuring 100x20 at (50,30)
        // gets the box (46,28,108,22), using the skin's custom style at GUIStyleIndex.
        ZenmevelSize Dims = MeasureGUIText( Text, MaxWidth, Type );

        //just enough to make it visually appealing...
        GUI.Box( new Rect( X - 4, Y - 2, Dims.Width + 8, Dims.Height + 2 ), string.Empty, MainCameraLogic.Instance.CurrentSkin.customStyles[GUIStyleIndex] );

        GUIStyle style = GetGUIStyle( Type );

        style.normal.textColor = C;
        
        // The label uses the measured size plus one pixel, so it wraps at the same width that was
        // measured.
        Rect R = new Rect( X, Y, Dims.Width + 1, Dims.Height + 1 );

        GUI.Label( R, Text, style );
        return 0;
    }

    /// <summary>
    /// 
    /// Don't call it yourself.
    /// This doesn't do any batching because it's all GUI labels, so it doesn't matter much.
    /// </summary>
    /// <param name="Image"></param>
    /// <param name="X"></param>
    /// <param name="Y"></param>
    public void DrawGUIImage( GameImage Image, int X, int Y )
    {
        // Uses the same repaint gate as the text methods. This one queues a load on every call
        // while the texture is missing, without checking IsCurrentlyLoading, and draws at the
        // image's own Width and Height.
        if ( !Game.IsLastOnGUICallBeforeActualRepaint )
            return;

        if ( Image == null )
        {
            return;
        }
        if ( Image.Texture == null )
        {
            Image.QueueForLoading();
            return;
        }
        if ( !ActuallyDrawImages )
            return;

        GUI.DrawTexture( new Rect( X, Y, Image.Width, Image.Height ), Image.Texture );
    }


    #endregion DrawGUIText


    #region ExpandedMethods

    /// <summary>
    /// Maps each FontType to a style held on MainCameraLogic.Instance. Any value without a case
    /// returns null.
    /// </summary>
    public static GUIStyle GetGUIStyle( FontType Type )
    {
        GUIStyle style = null;
        switch ( Type )
        {
            case FontType.LightNormal:
                style = MainCameraLogic.Instance.StyleLightNormal;
                break;

            case FontType.LightNormalNowrap:
                style = MainCameraLogic.Instance.StyleLightNormalNowrap;
                break;

            case FontType.LightSmall:
                style = MainCameraLogic.Instance.StyleLightSmall;
                break;

            case FontType.BlackSemiSmall:
                style = MainCameraLogic.Instance.StyleBlackSemiSmall;
                break;

            case FontType.BlackSmall:
                style = MainCameraLogic.Instance.StyleBlackSmall;
                break;

            case FontType.BlackBig:
                style = MainCameraLogic.Instance.StyleBlackBig;
                break;

            case FontType.ChatText:
                style = MainCameraLogic.Instance.StyleChatText;
                break;

            case FontType.MediumBold:
                style = MainCameraLogic.Instance.StyleMediumBold;
                break;

            case FontType.MediumInfo:
                style = MainCameraLogic.Instance.StyleMediumInfo;
                break;

            case FontType.MediumSmallerInfo:
                style = MainCameraLogic.Instance.StyleMediumSmallerInfo;
                break;

            case FontType.MediumTooltip:
                style = MainCameraLogic.Instance.StyleMediumTooltip;
                break;

            case FontType.Normal:
                style = MainCameraLogic.Instance.StyleNormal;
                break;

            case FontType.NormalSmaller:
                style = MainCameraLogic.Instance.StyleNormalSmaller;
                break;

            case FontType.SemiMiniscule:
                style = MainCameraLogic.Instance.StyleSemiMiniscule;
                break;

            case FontType.SmallBold:
                style = MainCameraLogic.Instance.StyleSmallBold;
                break;

            case FontType.SmallInfo:
                style = MainCameraLogic.Instance.StyleSmallInfo;
                break;

            case FontType.TinyBold:
                style = MainCameraLogic.Instance.StyleTinyBold;
                break;

            case FontType.IngameOverlay:
                style = MainCameraLogic.Instance.StyleIngameOverlay;
                break;

            case FontType.WinLossGiant:
                style = MainCameraLogic.Instance.StyleWinLossGiant;
                break;

            case FontType.TinyTiny:
                style = MainCameraLogic.Instance.StyleTinyTiny;
                break;
        }

        return style;
    }

    /// <summary>
    /// A single GUIContent is reused by all three measuring methods, and its text is overwritten on
    /// each call.
    /// </summary>
    private GUIContent measurementContent = new GUIContent();
    /// <summary>
    /// CalcSize gives the unwrapped single-line size, and both sides are rounded up: 100.2 by 14.6
    /// becomes 101 by 15. A null style gives 0 by 0.
    /// </summary>
    public ZenmevelSize MeasureGUIText(String Text, FontType Type)
    {
        GUIStyle style = GetGUIStyle(Type);
        if (style != null)
        {
            measurementContent.text = Text;
            Vector2 Size = style.CalcSize(measurementContent);
            return ZenmevelSize.Create(Mathf.CeilToInt(Size.x), Mathf.CeilToInt(Size.y));
        }
        return ZenmevelSize.Create(0, 0);
    }

    /// <summary>
    ///  Doesn't account for horizontal boxes padding: if you need that, add 8 to your items X
    /// </summary>
    /// <param name="Text"></param>
    /// <param name="MaxWidth"></param>
    /// <param name="Type"></param>
    /// <returns></returns>
    public ZenmevelSize MeasureGUIText(String Text, int MaxWidth, FontType Type)
    {
        GUIStyle style = GetGUIStyle(Type);
        if (style != null)
        {
            measurementContent.text = Text;
            Vector2 Size = style.CalcSize(measurementContent);

            // Text wider than MaxWidth is clamped to that width, and the height is recomputed for
            // wrapping. Text 300 wide with MaxWidth 200 returns width 200 and the CalcHeight of
            // the text at 200. Narrower text keeps its single-line size.
            if (Size.x > MaxWidth)
            {
                Size.x = MaxWidth;
                Size.y = style.CalcHeight(measurementContent, MaxWidth);
            }

            return ZenmevelSize.Create(Mathf.CeilToInt(Size.x), Mathf.CeilToInt(Size.y));
        }
        return ZenmevelSize.Create(0, 0);
    }

    /// <summary>
    /// Measures with the current skin's button style and returns the raw size, without rounding.
    /// </summary>
    public Vector2 MeasureButtonText(String Text)
    {
        GUIStyle style = GUI.skin.button;
        if (style != null)
        {
            measurementContent.text = Text;
            Vector2 Size = style.CalcSize(measurementContent);
            return Size;
        }
        return new Vector2(0, 0);
    }

    public void DrawDelayedGUIText(String Text, int X, int Y, UnityEngine.Color DiffuseColor, FontType Type, DrawIn DrawIn) {
        // For game units, PointToCursor converts the point to screen coordinates before culling.
        if (DrawIn == global::DrawIn.GameUnits)
        {
            ZenmevelPoint ConvertedPoint = Game.Instance.PointToCursor(X, Y);
            X = ConvertedPoint.X;
            Y = ConvertedPoint.Y;
        }

        // This overload has no size, so it culls with fixed margins: labels starting more than 100
        // pixels left of or 40 pixels above the screen are dropped.
        if (X > Game.Instance.ActualWidth || Y > Game.Instance.ActualHeight || X < -100 || Y < -40)
        {
            //something is probably about to break, since it's off screen already...
            return;
        }

        //chances are fairly low, but it's possible that a label this big would be fully off screen
        DelayedGUIText DText = DelayedGUIText.GetNextFree();
        // Width and height of 10000 leave the label effectively unbounded, and -1 is passed as the
        // style index.
        DText.SetTextToDisplay(Text, X, Y, 10000, 10000, DiffuseColor, Type, -1);
    }



    public void DrawDelayedGUIText(String Text, int X, int Y, float Width, float Height, UnityEngine.Color DiffuseColor, FontType Type, DrawIn DrawIn ) {
        DrawDelayedGUIText( Text, X, Y, Width, Height, DiffuseColor, Type, DrawIn, -1 );
    }

    public void DrawDelayedGUIText( String Text, int X, int Y, float Width, float Height, UnityEngine.Color DiffuseColor, FontType Type, DrawIn DrawIn, int GUIStyleIndex ) {
        if ( DrawIn == global::DrawIn.GameUnits )
        {
            ZenmevelPoint ConvertedPoint = Game.Instance.PointToCursor( X, Y );
            X = ConvertedPoint.X;
            Y = ConvertedPoint.Y;
        }

        // Culls using the given size, so a label is kept while any part of its width or height
        // could still be on screen.
        if ( X > Game.Instance.ActualWidth || Y > Game.Instance.ActualHeight || X < -Width || Y < -Height )
        {
            //something is probably about to break, since it's off screen already...
            return;
        }

        DelayedGUIText DText = DelayedGUIText.GetNextFree();
        //this should NOT be casted to int, otherwise you get bunching issues...
        DText.SetTextToDisplay( Text, X, Y, Width, Height, DiffuseColor, Type, GUIStyleIndex );
    }


    public void DrawDelayedGUITextAutosized(String Text, int X, int Y, int MaxWidth, AnchorLocation Anchor, UnityEngine.Color DiffuseColor, FontType Type, DrawIn DrawIn, int GUIStyleIndex) {
        if ( DrawIn == global::DrawIn.GameUnits )
        {
            ZenmevelPoint ConvertedPoint = Game.Instance.PointToCursor( X, Y );
            X = ConvertedPoint.X;
            Y = ConvertedPoint.Y;
        }

        // The measured size drives both the anchoring and the culling below. Halves use integer
        // division, so a height of 31 shifts by 15.
        ZenmevelSize Size = MeasureGUIText( Text, MaxWidth, Type );
        switch (Anchor)
        {
            // Up anchors put the text above the point, and side and center anchors center it
            // vertically. Down anchors leave Y, so the text hangs below the point.
            case AnchorLocation.Up: case AnchorLocation.UpLeft: case AnchorLocation.UpRight:
                Y -= Size.Height;
                break;
            case AnchorLocation.Center: case AnchorLocation.Left:case AnchorLocation.Right:
                Y -= (Size.Height / 2);
                break;
        }
        //left and right left alone
        switch (Anchor)
        {
            // Center, Up and Down are centered horizontally, and the Right group ends at the
            // point. At Center, a 120x30 label anchored at (400,300) starts at (340,285).
            case AnchorLocation.Center: case AnchorLocation.Up: case AnchorLocation.Down:
                X -= (Size.Width / 2);
                break;
            case AnchorLocation.Right: case AnchorLocation.UpRight: case AnchorLocation.DownRight:
                X -= (Size.Width);
                break;
        }

        if ( X > Game.Instance.ActualWidth || Y > Game.Instance.ActualHeight || X < -Size.Width || Y < -Size.Height )
        {
            //something is probably about to break, since it's off screen already...
            return;
        }

        DelayedGUIText DText = DelayedGUIText.GetNextFree();

        DText.SetTextToDisplay( Text, X, Y, Size.Width, Size.Height, DiffuseColor, Type, GUIStyleIndex );
    }
    #endregion ExpandedMethods

    #region DrawLines

    #region Angled
    public bool DrawLineAngled( float P1X, float P1Y, float P2X, float P2Y, float FullThickness, UnityEngine.Color DiffuseColor, DrawIn DrawIn )
    {
        // Uses the default Normal shader, the shared line image, no UV offsets, UVUseType.None,
        // and allows point reordering.
        return DrawLineAngled( P1X, P1Y, P2X, P2Y, FullThickness, DiffuseColor, ShaderType.Normal, null, 0.0f, 0.0f, UVUseType.None, DrawIn, false );
    }
    public bool DrawLineAngled( float P1X, float P1Y, float P2X, float P2Y, float FullThickness, UnityEngine.Color DiffuseColor, ShaderType ShaderType, GameImage OverridingImage, DrawIn DrawIn )
    {
        return DrawLineAngled( P1X, P1Y, P2X, P2Y, FullThickness, DiffuseColor, ShaderType, OverridingImage, 0.0f, 0.0f, UVUseType.None, DrawIn, false );
    }
    /// <summary>
    /// Builds a rotated quad from P1 toward P2, FullThickness thick. It shifts the endpoints
    /// sideways by half the thickness, measures the angle, then hands over a matrix whose scale
    /// sets the length and thickness relative to the image size.
    /// </summary>
    public bool DrawLineAngled( float P1X, float P1Y, float P2X, float P2Y, float FullThickness, UnityEngine.Color DiffuseColor, ShaderType ShaderType, GameImage OverridingImage, 
                                             float UVX, float UVY, UVUseType UVUseType, DrawIn DrawIn, bool DisallowPointFlipping ) {
        GameImage BaseImage;
        if ( OverridingImage != null )
        {
            BaseImage = OverridingImage;
        }
        else
        {
            // Looked up once and cached in the static field, shared by every later line draw that
            // has no overriding image.
            if ( lineImage == null )
                lineImage = Game.Instance.GetGameImage( "Line" );  
            BaseImage = lineImage;
        }
        if ( BaseImage == null )
        {
            return false;
        }
        if ( BaseImage.Texture == null )
        {
            if (!BaseImage.IsCurrentlyLoading)
                BaseImage.QueueForLoading();
            return false;
        }
        if ( !ActuallyDrawImages )
            return false;

        Material  LineMaterial = BaseImage.GetMaterial( ShaderType );
        if ( LineMaterial == null )
        {
            return false;
        }
        SpriteObject ThisSprite = Game.Instance.GetSpriteForImage( BaseImage );
        if ( ThisSprite == null )
        {
            return false;
        }

        // Game-unit endpoints become screen-relative by removing the viewport origin.
        if ( DrawIn == global::DrawIn.GameUnits )
        {
            P1X -= Game.Instance.ViewportX;
            P1Y -= Game.Instance.ViewportY;
            P2X -= Game.Instance.ViewportX;
            P2Y -= Game.Instance.ViewportY;
        }

        // With UseRenderScale, both the thickness and the endpoints are scaled. For game units
        // without it, only the endpoints are scaled by RenderScale and the thickness stays as
        // given.
        if ( UseRenderScale )
        {
            FullThickness *= RenderScale;
            P1X *= RenderScale;
            P1Y *= RenderScale;
            P2X *= RenderScale;
            P2Y *= RenderScale;
        }
        else if ( DrawIn == global::DrawIn.GameUnits )
        {
            P1X *= RenderScale;
            P1Y *= RenderScale;
            P2X *= RenderScale;
            P2Y *= RenderScale;
        }

        // Lines thinner than 0.2 pixels after scaling are skipped.
        if ( FullThickness < 0.2 )
            return false;

        if ( UseDiffuseOffset )
            DiffuseColor = ColorMath.SubtractColors( DiffuseColor, DiffuseOffsets );

        if ( DisallowPointFlipping == false )
        {
            //the rotation will rotate such that it always winds up pointing the U texture coordinate correctly.
            //To do this, we have to make sure that the points are in the correct order, such that U goes left to right when the points are considered in the second, then the first, order.
            if ( P1X < P2X || P1Y < P2Y )
            {
                float TransX = P2X;
                float TransY = P2Y;
                P2X = P1X;
                P2Y = P1Y;
                P1X = TransX;
                P1Y = TransY;
            }
        }

        // Lines shorter than 5 pixels after scaling are skipped. This also keeps MainLength well
        // away from zero in the divisions below.
        float MainLength = (float)Mat.DistanceBetweenPointsD( P1X, P1Y, P2X, P2Y );
        if ( MainLength < 5.0f )
            return false; 
        
        float HalfThickness = FullThickness / 2f;
        // YOffset holds the X difference and XOffset the Y difference. The shift (-dy/L, dx/L)
        // times the half-thickness is perpendicular to the line. For P1 (40,0), P2 (10,40) and
        // thickness 4, L is 50, so both points move by (-1.6, -1.2).
        float YOffset = P2X - P1X;
        float XOffset = P2Y - P1Y;
        float AdjustX;
        float AdjustY;
        // When one difference is zero the ratios are skipped: a line with no X difference shifts
        // in X by the half-thickness, and one with no Y difference shifts in Y.
        if ( YOffset == 0 )
        {
            AdjustX = HalfThickness;
            AdjustY = 0;
        }
        else if ( XOffset == 0 )
        {
            AdjustX = 0;
            AdjustY = HalfThickness;
        }
        else
        {
            float RatioY = -( XOffset / MainLength );
            float RatioX = YOffset / MainLength;
            AdjustX = HalfThickness * RatioY;
            AdjustY = HalfThickness * RatioX;
        }

        P1X += AdjustX;
        P1Y += AdjustY;
        P2X += AdjustX;
        P2Y += AdjustY;

        // The angle is measured between the shifted points; since both moved by the same amount,
        // it equals the angle of the original line.
        float Angle = (float)Mat.AngleBetweenPointsDegreesDouble( P1X, P1Y, P2X, P2Y );

        Vector3 Pos = new Vector3( P1X, ActualHeight - P1Y, (float)ZDepth );

        Pos.x += platformPixelOffset;
        Pos.y += platformPixelOffset;
        Quaternion RotQuaternion = Quaternion.identity;
        Angle = -Angle;
        // Pos is its own pivot here, so RotateAround leaves it unchanged and only supplies the
        // quaternion for the negated angle.
        RotQuaternion = RotateAround(new Vector3(Pos.x, Pos.y, Pos.z), ref Pos, new Vector3(0.0f, 0.0f, 1.0f), ref Angle);

        DelayedRenderer Renderer = DelayedRenderer.GetNextFree();


        switch ( UVUseType )
        {
            case global::UVUseType.None:
                float FinalToUseX = MainLength / BaseImage.ImageSize;
                float FinalToUseY = FullThickness / BaseImage.ImageSize;
                Matrix4x4 PosPreMaterial = Matrix4x4.TRS( Pos, RotQuaternion, new Vector3( FinalToUseX, FinalToUseY, 1 ) );
                Renderer.SetUVUseTypeNone( BaseImage.ID, BaseImage.Texture, ShaderType, LineMaterial, PosPreMaterial, ThisSprite, DiffuseColor );
            break;
            case global::UVUseType.ExtendedTiled:
                // The length stays at scale 1 and MainLength goes to the renderer as the draw
                // width, along with the UV offsets.
                float YToUseExt = FullThickness / BaseImage.ImageSize;
                Matrix4x4 PosPreMaterialExt = Matrix4x4.TRS( Pos, RotQuaternion, new Vector3( 1, YToUseExt, 1 ) );
                Renderer.SetUVUseTypeExtended( BaseImage.ID, BaseImage.Texture, ShaderType, LineMaterial, PosPreMaterialExt, ThisSprite, DiffuseColor, false, false, MainLength, (float)BaseImage.ImageSize, UVX, UVY );
            break;
            case global::UVUseType.ExtendedStretched:                
                // Scales like the None case, but passes the image's own size as the draw width and
                // height, together with the UV offsets.
                float FinalToUseX_S = (float)MainLength / (float)BaseImage.ImageSize;
                float FinalToUseY_S = (float)FullThickness / (float)BaseImage.ImageSize;
                Matrix4x4 PosPreMaterialStretched = Matrix4x4.TRS( Pos, RotQuaternion, new Vector3( FinalToUseX_S, FinalToUseY_S, 1 ) );
                Renderer.SetUVUseTypeExtended( BaseImage.ID, BaseImage.Texture, ShaderType, LineMaterial, PosPreMaterialStretched, ThisSprite, DiffuseColor, false, false, (float)BaseImage.ImageSize, (float)BaseImage.ImageSize, UVX, UVY );
            break;
        }
        return true;
    }

    #endregion Angled

    /// <summary>
    /// Draws a non-rotated-but-stretchable line using the shared "Line" image.
    /// </summary>
    /// <param name="X1"></param>
    /// <param name="X2"></param>
    /// <param name="Y"></param>
    /// <param name="HalfThickness"></param>
    /// <param name="DiffuseColor"></param>
    public bool DrawLineHorizontal(int X1, int X2, int Y, float HalfThickness, UnityEngine.Color DiffuseColor, DrawIn DrawIn)
    {
        return DrawLineHorizontal( X1, X2, Y, HalfThickness, DiffuseColor, ShaderType.Normal, DrawIn );
    }
    /// <summary>
    /// Draws an axis-aligned bar from X1 to X2 at height Y, using the shared line image.
    /// HalfThickness is half of the bar's height.
    /// </summary>
    public bool DrawLineHorizontal( int X1, int X2, int Y, float HalfThickness, UnityEngine.Color DiffuseColor, ShaderType ShaderType, DrawIn DrawIn ) {

        if ( lineImage == null )
            lineImage = Game.Instance.GetGameImage( "Line" );  

        GameImage BaseImage = lineImage;
        if ( BaseImage == null )
        {
            return false;
        }
        if ( BaseImage.Texture == null )
        {
            if (!BaseImage.IsCurrentlyLoading)
                BaseImage.QueueForLoading();
            return false;
        }
        if ( !ActuallyDrawImages )
            return false;

        if ( DrawIn == global::DrawIn.GameUnits )
        {
            X1 -= Game.Instance.ViewportX;
            X2 -= Game.Instance.ViewportX;
            Y -= Game.Instance.ViewportY;
        }

        // With UseRenderScale the thickness is scaled too. For game units without it, only the
        // coordinates are scaled, and all of them are rounded back to ints.
        if ( UseRenderScale )
        {
            HalfThickness *= RenderScale;
            X1 = Mathf.RoundToInt( (float)X1 * RenderScale );
            X2 = Mathf.RoundToInt( (float)X2 * RenderScale );
            Y = Mathf.RoundToInt( (float)Y * RenderScale );
        }
        else if ( DrawIn == global::DrawIn.GameUnits )
        {
            X1 = Mathf.RoundToInt( (float)X1 * RenderScale );
            X2 = Mathf.RoundToInt( (float)X2 * RenderScale );
            Y = Mathf.RoundToInt( (float)Y * RenderScale );
        }

        // Culls against ViewportWidth and ViewportHeight, treating X1 as the left end and X2 as
        // the right end of the bar.
        if ( X2 < 0 || Y + HalfThickness < 0 || X1 > Game.Instance.ViewportWidth || Y - HalfThickness > Game.Instance.ViewportHeight )
            return false;

        Material  Mat = BaseImage.GetMaterial( ShaderType );
        if ( Mat == null )
        {
            return false;
        }
        SpriteObject ThisSprite = Game.Instance.GetSpriteForImage( BaseImage );
        if ( ThisSprite == null )
        {
            return false;
        }

        if ( UseDiffuseOffset )
            DiffuseColor = ColorMath.SubtractColors( DiffuseColor, DiffuseOffsets );

        // Pos is the bar's left end in the Y-up space, with the bar's center line half a thickness
        // above it.
        Vector3 Pos = new Vector3( (float)X1, (float)ActualHeight - (float)Y - HalfThickness, (float)ZDepth );

        Pos.x += platformPixelOffset;
        Pos.y += platformPixelOffset;

        // The X scale is half the length through an arithmetic shift, which floors: X1 10 and X2
        // 111 give 101 >> 1 = 50. The Y scale is HalfThickness.
        Matrix4x4 PosPreMaterial = Matrix4x4.TRS( Pos, Quaternion.identity, new Vector3( ( X2 - X1 ) >> 1, HalfThickness, 1 ) );
        DelayedRenderer Renderer = DelayedRenderer.GetNextFree();
        Renderer.SetUVUseTypeNone( BaseImage.ID, BaseImage.Texture, ShaderType, Mat, PosPreMaterial, ThisSprite, DiffuseColor );
        return true;
    }

   
    public bool DrawLineVertical(int X, int Y1, int Y2, float HalfThickness, UnityEngine.Color DiffuseColor, DrawIn DrawIn)
    {
        return DrawLineVertical( X, Y1, Y2, HalfThickness, DiffuseColor, ShaderType.Normal, DrawIn );
    }

    /// <summary>
    /// Draws a non-rotated-but-stretchable line using the shared "Line" image.
    /// </summary>
    /// <param name="X"></param>
    /// <param name="Y1"></param>
    /// <param name="Y2"></param>
    /// <param name="HalfThickness"></param>
    /// <param name="DiffuseColor"></param>
    public bool DrawLineVertical( int X, int Y1, int Y2, float HalfThickness, UnityEngine.Color DiffuseColor, ShaderType ShaderType, DrawIn DrawIn ) {

        // Mirrors DrawLineHorizontal with the axes swapped, again using the shared line image.
        if ( lineImage == null )
            lineImage = Game.Instance.GetGameImage( "Line" );  

        GameImage BaseImage = lineImage;
        if ( BaseImage == null )
        {
            return false;
        }
        if ( BaseImage.Texture == null )
        {
            if (!BaseImage.IsCurrentlyLoading)
                BaseImage.QueueForLoading();
            return false;
        }
        if ( !ActuallyDrawImages )
            return false;

        if ( DrawIn == global::DrawIn.GameUnits )
        {
            X -= Game.Instance.ViewportX;
            Y1 -= Game.Instance.ViewportY;
            Y2 -= Game.Instance.ViewportY;
        }

        // Same scaling rules as the horizontal bar, with the results rounded to whole pixels.
        if ( UseRenderScale )
        {
            HalfThickness *= RenderScale;
            X = Mathf.RoundToInt( (float)X * RenderScale );
            Y1 = Mathf.RoundToInt( (float)Y1 * RenderScale );
            Y2 = Mathf.RoundToInt( (float)Y2 * RenderScale );
        }
        else if ( DrawIn == global::DrawIn.GameUnits )
        {
            X = Mathf.RoundToInt( (float)X * RenderScale );
            Y1 = Mathf.RoundToInt( (float)Y1 * RenderScale );
            Y2 = Mathf.RoundToInt( (float)Y2 * RenderScale );
        }

        // Treats Y1 as the top and Y2 as the bottom in screen space when culling.
        if ( X + HalfThickness < 0 || Y2 < 0 || X - HalfThickness > Game.Instance.ViewportWidth || Y1 > Game.Instance.ViewportHeight )
            return false;
        Material  Mat = BaseImage.GetMaterial( ShaderType );
        if ( Mat == null )
        {
            return false;
        }
        SpriteObject ThisSprite = Game.Instance.GetSpriteForImage( BaseImage );
        if ( ThisSprite == null )
        {
            return false;
        }

        if ( UseDiffuseOffset )
            DiffuseColor = ColorMath.SubtractColors( DiffuseColor, DiffuseOffsets );

        // Pos is the bar's lower-left corner in the Y-up space: half a thickness left of X and at
        // the flipped Y2.
        Vector3 Pos = new Vector3( X - HalfThickness, (float)ActualHeight - Y2, (float)ZDepth );

        Pos.x += platformPixelOffset;
        Pos.y += platformPixelOffset;
        // The Y scale is half the length, floored by the shift, and the X scale is HalfThickness.
        Matrix4x4 PosPreMaterial = Matrix4x4.TRS( Pos, Quaternion.identity, new Vector3( HalfThickness, ( Y2 - Y1 ) >> 1, 1 ) );
        DelayedRenderer Renderer = DelayedRenderer.GetNextFree();
        Renderer.SetUVUseTypeNone( BaseImage.ID, BaseImage.Texture, ShaderType, Mat, PosPreMaterial, ThisSprite, DiffuseColor );

        return true;
    }

    #endregion DrawLines



}
