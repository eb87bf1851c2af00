/*
 * Builds one composite texture from up to four image layers, each with its own tint, blend type
 * and factor, on the first read of FinalTexture that finds every assigned image loaded. The static
 * factories only fill the public fields, and the FinalTexture getter calls TryCompile whenever no
 * result is cached. TryCompile queues every image whose texture is still missing and returns, so
 * callers must keep reading FinalTexture until it stops returning null. Once built, the result is
 * cached in finalTexture and is not rebuilt, so field changes made after that have no effect on
 * it.
 */
using System;
using UnityEngine;

/// <summary>
/// Composites up to four tinted image layers into one texture, built lazily.
/// </summary>
public class ManyLayerTexture
{
    /// <summary>
    /// Image0 is required and sets the output size. Image1 to Image3 may be null, and a null layer
    /// is skipped.
    /// </summary>
    public GameImage Image0, Image1, Image2, Image3;

    /// <summary>
    /// Left at white, a layer gets no colour mask unless its LayerOnly flag is set. Layer 0 has no
    /// such flag.
    /// </summary>
    public Color Image0Color = ColorMath.White, Image1Color = ColorMath.White,
            Image2Color = ColorMath.White, Image3Color = ColorMath.White;

    public TextureLayerType Image0LayerType, Image1LayerType, Image2LayerType, Image3LayerType;

    /// <summary>
    /// Each factor is passed to the blend together with its layer type, and only when that layer's
    /// colour mask is blended.
    /// </summary>
    public float Image0LayerFactor, Image1LayerFactor, Image2LayerFactor, Image3LayerFactor;

    /// <summary>
    /// Layer 0 has no LayerOnly flag, so its image is always copied in.
    /// </summary>
    public bool Image1LayerOnly, Image2LayerOnly, Image3LayerOnly;

    /// <summary>
    /// Used for both the copy and the colour mask of layer 3, so the two stay aligned.
    /// </summary>
    public int Layer3OffsetFromLeft, Layer3OffsetFromBottom;

    /// <summary>
    /// This field is only ever assigned, never cleared, so it stays fixed once built.
    /// </summary>
    private Texture2D finalTexture;

    /// <summary>
    /// Returns null until every layer's texture has loaded. Each read retries and queues any layers
    /// that are still missing.
    /// </summary>
    public Texture2D FinalTexture
    {
        get
        {
            // The null check means an incomplete build is retried on every read until it succeeds.
            if (this.finalTexture == null)
                this.TryCompile();
            return this.finalTexture;
        }
    }

    /// <summary>
    /// Image3 stays null here, so the layer 3 fields, including the offsets, are never used.
    /// </summary>
    public static ManyLayerTexture CreateTriLayer(GameImage Image0, GameImage Image1,
            GameImage Image2, Color Image0Color, Color Image1Color, Color Image2Color,
            TextureLayerType Image0LayerType, TextureLayerType Image1LayerType,
            TextureLayerType Image2LayerType, float Image0LayerFactor, float Image1LayerFactor,
            float Image2LayerFactor, bool Image1LayerOnly, bool Image2LayerOnly)
    {
        ManyLayerTexture ToReturn = new ManyLayerTexture();
        ToReturn.Image0 = Image0;
        ToReturn.Image1 = Image1;
        ToReturn.Image2 = Image2;
        ToReturn.Image0Color = Image0Color;
        ToReturn.Image1Color = Image1Color;
        ToReturn.Image2Color = Image2Color;
        ToReturn.Image0LayerType = Image0LayerType;
        ToReturn.Image1LayerType = Image1LayerType;
        ToReturn.Image2LayerType = Image2LayerType;
        ToReturn.Image0LayerFactor = Image0LayerFactor;
        ToReturn.Image1LayerFactor = Image1LayerFactor;
        ToReturn.Image2LayerFactor = Image2LayerFactor;
        ToReturn.Image1LayerOnly = Image1LayerOnly;
        ToReturn.Image2LayerOnly = Image2LayerOnly;
        return ToReturn;
    }

    /// <summary>
    /// Passes white for layer 0, which skips its mask. That is why the default type and the factor
    /// 0 given here have no effect.
    /// </summary>
    public static ManyLayerTexture CreateTriLayer(GameImage Image0, GameImage Image1,
            GameImage Image2, Color Image1Color, Color Image2Color,
            TextureLayerType Image1LayerType, TextureLayerType Image2LayerType,
            float Image1LayerFactor, float Image2LayerFactor, bool Image1LayerOnly,
            bool Image2LayerOnly)
    {
        // Layer 0 is drawn untinted, so its layer type and factor are never used.
        return ManyLayerTexture.CreateTriLayer(Image0, Image1, Image2, ColorMath.White, Image1Color,
                Image2Color, default(TextureLayerType), Image1LayerType, Image2LayerType, 0f,
                Image1LayerFactor, Image2LayerFactor, Image1LayerOnly, Image2LayerOnly);
    }

    /// <summary>
    /// Image0Color keeps its default white, so layer 0 is copied without a tint. Image0LayerType
    /// and Image0LayerFactor keep their defaults and go unused.
    /// </summary>
    public static ManyLayerTexture CreateQuadLayer(GameImage Image0, GameImage Image1,
            GameImage Image2, GameImage Image3, Color Image1Color, Color Image2Color,
            Color Image3Color, TextureLayerType Image1LayerType, TextureLayerType Image2LayerType,
            TextureLayerType Image3LayerType, float Image1LayerFactor, float Image2LayerFactor,
            float Image3LayerFactor, bool Image1LayerOnly, bool Image2LayerOnly,
            bool Image3LayerOnly, int Layer3OffsetFromLeft, int Layer3OffsetFromBottom)
    {
        ManyLayerTexture ToReturn = new ManyLayerTexture();
        ToReturn.Image0 = Image0;
        ToReturn.Image1 = Image1;
        ToReturn.Image2 = Image2;
        ToReturn.Image3 = Image3;
        ToReturn.Image1Color = Image1Color;
        ToReturn.Image2Color = Image2Color;
        ToReturn.Image3Color = Image3Color;
        ToReturn.Image1LayerType = Image1LayerType;
        ToReturn.Image2LayerType = Image2LayerType;
        ToReturn.Image3LayerType = Image3LayerType;
        ToReturn.Image1LayerFactor = Image1LayerFactor;
        ToReturn.Image2LayerFactor = Image2LayerFactor;
        ToReturn.Image3LayerFactor = Image3LayerFactor;
        ToReturn.Image1LayerOnly = Image1LayerOnly;
        ToReturn.Image2LayerOnly = Image2LayerOnly;
        ToReturn.Image3LayerOnly = Image3LayerOnly;
        ToReturn.Layer3OffsetFromLeft = Layer3OffsetFromLeft;
        ToReturn.Layer3OffsetFromBottom = Layer3OffsetFromBottom;
        return ToReturn;
    }

    /// <summary>
    /// Does nothing if the texture is already built or Image0 is null. The output takes Image0's
    /// size, and layers are drawn in the order 0 to 3.
    /// </summary>
    private void TryCompile()
    {
        // With a null Image0 this always returns early, so FinalTexture stays null for good.
        if (this.finalTexture != null || Image0 == null)
            return;
        // All four checks run before returning, so every missing layer is queued in the same pass
        // rather than one per read.
        bool AllLoaded = true;
        if (Image0.Texture == null)
        {
            AllLoaded = false;
            Image0.QueueForLoading();
        }
        if (Image1 != null && Image1.Texture == null)
        {
            AllLoaded = false;
            Image1.QueueForLoading();
        }
        if (Image2 != null && Image2.Texture == null)
        {
            AllLoaded = false;
            Image2.QueueForLoading();
        }
        if (Image3 != null && Image3.Texture == null)
        {
            AllLoaded = false;
            Image3.QueueForLoading();
        }
        if (AllLoaded == false)
            return;
        // Starts from a fully transparent canvas the size of Image0, which every later layer is
        // drawn into.
        this.finalTexture = ColorMath.CreateColoredTexture(Image0.Texture.width,
                Image0.Texture.height, new Color(0, 0, 0, 0), false);
        // Layer 0 goes down first with CopyOver, giving the base that tinted masks and later
        // layers blend onto.
        ColorMath.LayerTextureIntoTexture(Image0.Texture, finalTexture,
                TextureLayerType.CopyOver, 0, true, false);
        // A white tint skips the colour mask entirely, so a layer's type and factor apply only
        // when it is tinted.
        if (this.Image0Color != ColorMath.White)
        {
            Texture2D Temp = ColorMath.CreateTextureColorMask(Image0.Texture, Image0Color,
                    false);
            // CreateTextureColorMask can return null, and that case is skipped, so the layer then
            // stays untinted.
            if (Temp != null)
            {
                ColorMath.LayerTextureIntoTexture(Temp, finalTexture, Image0LayerType,
                        Image0LayerFactor, true, false);
                // The mask texture is temporary and is destroyed right after blending.
                UnityEngine.Object.Destroy(Temp);
            }
        }
        if (Image1 != null)
        {
            // A LayerOnly layer is not copied. Only its colour mask is blended in, and that mask
            // is built even when the tint is white.
            if (!Image1LayerOnly)
            {
                ColorMath.LayerTextureIntoTexture(Image1.Texture, finalTexture,
                        TextureLayerType.CopyOver, 0, true, false);
            }
            // For example, with Image1LayerOnly true and a white tint, the image is not copied. A
            // white mask is still built and blended in using Image1LayerType and
            // Image1LayerFactor.
            if (this.Image1Color != ColorMath.White || Image1LayerOnly)
            {
                Texture2D Image1Colored = ColorMath.CreateTextureColorMask(Image1.Texture,
                        Image1Color, false);
                if (Image1Colored != null)
                {
                    ColorMath.LayerTextureIntoTexture(Image1Colored, finalTexture,
                            Image1LayerType, Image1LayerFactor, true, false);
                    // Each mask is destroyed right after its blend, so no per-layer texture is
                    // kept past the build.
                    UnityEngine.Object.Destroy(Image1Colored);
                }
            }
        }
        // Follows the same pattern as layer 1: an optional copy, then an optional tinted mask.
        if (Image2 != null)
        {
            if (!Image2LayerOnly)
            {
                ColorMath.LayerTextureIntoTexture(Image2.Texture, finalTexture,
                        TextureLayerType.CopyOver, 0, true, false);
            }
            if (this.Image2Color != ColorMath.White || Image2LayerOnly)
            {
                Texture2D Image2Colored = ColorMath.CreateTextureColorMask(Image2.Texture,
                        Image2Color, false);
                if (Image2Colored != null)
                {
                    ColorMath.LayerTextureIntoTexture(Image2Colored, finalTexture,
                            Image2LayerType, Image2LayerFactor, true, false);
                    UnityEngine.Object.Destroy(Image2Colored);
                }
            }
        }
        // Layer 3 follows the same rules but shifts both its copy and its mask by the offset
        // fields.
        if (Image3 != null)
        {
            if (!Image3LayerOnly)
            {
                // Only layer 3 takes a pixel offset. The other layers are aligned at the origin.
                ColorMath.LayerTextureIntoTexture(Image3.Texture, finalTexture,
                        TextureLayerType.CopyOver, 0, true, Layer3OffsetFromLeft,
                        Layer3OffsetFromBottom, false);
            }
            if (this.Image3Color != ColorMath.White || Image3LayerOnly)
            {
                Texture2D Image3Colored = ColorMath.CreateTextureColorMask(Image3.Texture,
                        Image3Color, false);
                if (Image3Colored != null)
                {
                    // Uses the same offsets as the copy above, so the tint lands on the shifted
                    // image and not at the origin.
                    ColorMath.LayerTextureIntoTexture(Image3Colored, finalTexture,
                            Image3LayerType, Image3LayerFactor, true, Layer3OffsetFromLeft,
                            Layer3OffsetFromBottom, false);
                    UnityEngine.Object.Destroy(Image3Colored);
                }
            }
        }
    }
}
