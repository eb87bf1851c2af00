/*
 * Caches one far-zoom icon per combination of tint color and border, icon and overlay images, and
 * turns each into composited textures when they are first drawn. GetFarZoomIcon builds a text key
 * from the serialized color and the image IDs, then returns the cached instance or constructs and
 * stores a new one. Render waits, queueing loads, until the needed textures exist. It then builds
 * and caches one composite per serialized border color and draws it centered, with optional fade
 * and rotation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class FarZoomIcon
{
    public Color IconColor;
    public GameImage BorderImage;
    public GameImage IconImage;
    public GameImage OverlayImage;
    public int OverlayImageYOffset;
    public int HalfIconSize;
    public string FarZoomName;
    /// <summary>
    /// Composited textures keyed by serialized border color. Each distinct color seen by Render
    /// gets its own texture, built once and reused on later calls.
    /// </summary>
    public Dictionary<int, GameImage>
        BorderColorTextures = new Dictionary<int, GameImage>();

    /// <summary>
    /// Shared cache for GetFarZoomIcon. No entry is removed anywhere in this file, so each distinct
    /// key stays cached once created.
    /// </summary>
    private static Dictionary<string, FarZoomIcon> farZoomIconsByName = new Dictionary<string, FarZoomIcon>();

    public static FarZoomIcon GetFarZoomIcon(Color IconColor, GameImage BorderImage, GameImage IconImage, GameImage OverlayImage, int OverlayImageYOffset)
    {
        // The key is the color int followed by three IDs, comma separated, with -1 for a null
        // image. For example, color 5, border 12, icon 7 and no overlay give "5,12,7,-1".
        // OverlayImageYOffset is not in the key, so a later request that differs only in offset
        // returns the icon built with the first offset.
        string jointName = ColorMath.SerializeToInt(IconColor) + "," +
            (BorderImage == null ? -1 : BorderImage.ID) + "," +
            (IconImage == null ? -1 : IconImage.ID) + "," +
            (OverlayImage == null ? -1 : OverlayImage.ID);
        if (FarZoomIcon.farZoomIconsByName.ContainsKey(jointName))
        {
            return FarZoomIcon.farZoomIconsByName[jointName];
        }
        FarZoomIcon newItem = new FarZoomIcon(IconColor, BorderImage, IconImage, OverlayImage, OverlayImageYOffset);
        newItem.FarZoomName = jointName;
        FarZoomIcon.farZoomIconsByName[jointName] = newItem;
        return newItem;
    }
    private FarZoomIcon(Color IconColor, GameImage BorderImage, GameImage IconImage, GameImage OverlayImage, int OverlayImageYOffset)
    {
        this.IconColor = IconColor;
        this.BorderImage = BorderImage;
        this.IconImage = IconImage;
        this.OverlayImage = OverlayImage;
        this.OverlayImageYOffset = OverlayImageYOffset;
        // HalfIconSize stays 0 when there is no icon image.
        if (this.IconImage != null)
        {
            this.HalfIconSize = this.IconImage.ImageHalfSize;
        }
    }

    public void Render(UnityRenderer R, int CenterX, int CenterY, int SerializedBorderColor, int FadeInAmount, float RotationDegrees, Color FinalTextureDiffuse)
    {
        // Nothing is drawn until the icon texture exists and the border and any overlay have
        // either loaded or failed to load. A border or overlay that failed to load does not block
        // drawing.
        if (this.IconImage.Texture == null || ((this.BorderImage.Texture == null && !this.BorderImage.FailedToLoad) ||
            (this.OverlayImage != null && this.OverlayImage.Texture == null && !this.OverlayImage.FailedToLoad)))
        {
            // Only images not already loading are queued, so frames spent waiting do not queue
            // them again. The caller simply gets no icon drawn on this call.
            if (!this.IconImage.IsCurrentlyLoading) { this.IconImage.QueueForLoading(); }
            if (!this.BorderImage.IsCurrentlyLoading) { this.BorderImage.QueueForLoading(); }
            if (this.OverlayImage != null && !this.OverlayImage.IsCurrentlyLoading) { this.OverlayImage.QueueForLoading(); }

            return;
        }

        // The composite is built once per border color. A transparent canvas the size of the icon
        // gets the icon copied in, the tinted icon diffused over it, the recolored border copied
        // on top, and finally the overlay.
        if (!this.BorderColorTextures.ContainsKey(SerializedBorderColor))
        {
            Texture2D borderTexture = ColorMath.CreateTextureColorMask(this.BorderImage.Texture, ColorMath.DeserializeFromInt(SerializedBorderColor));
            Texture2D diffusedTexture = ColorMath.CreateTextureColorMask(this.IconImage.Texture, this.IconColor);
            Texture2D finalTexture = ColorMath.CreateColoredTexture(this.IconImage.Texture.width, this.IconImage.Texture.height, new Color(0.0f, 0.0f, 0.0f, 0.0f));
            ColorMath.LayerTextureIntoTexture(this.IconImage.Texture, finalTexture, TextureLayerType.CopyOver);
            if (diffusedTexture != null)
            {
                ColorMath.LayerTextureIntoTexture(diffusedTexture, finalTexture, TextureLayerType.Diffuse);
            }
            if (borderTexture != null)
            {
                ColorMath.LayerTextureIntoTexture(borderTexture, finalTexture, TextureLayerType.CopyOver);
            }
            if (this.OverlayImage != null && this.OverlayImage.Texture != null)
            {
                // The overlay is centered horizontally: a 16-wide overlay on a 32-wide icon starts
                // at x = 16 - 8 = 8. Its Y offset gets 2 added when the overlay height is 8.
                ColorMath.LayerTextureIntoTexture(this.OverlayImage.Texture, finalTexture, TextureLayerType.CopyOver,
                    0.0f, true, (this.IconImage.Texture.width / 2) - (this.OverlayImage.Texture.width / 2), this.OverlayImageYOffset + ((this.OverlayImage.Height == 8 ? 2 : 0)));
            }
            // Only the intermediate mask textures are destroyed. finalTexture is kept inside the
            // cached GameImage.
            if (diffusedTexture != null)
            {
                UnityEngine.Object.Destroy(diffusedTexture);
            }
            if (borderTexture != null)
            {
                UnityEngine.Object.Destroy(borderTexture);
            }
            this.BorderColorTextures[SerializedBorderColor] = new GameImage(finalTexture);
        }
        // When FadeInAmount is below 255, it replaces the alpha of FinalTextureDiffuse. At 255 or
        // above, the diffuse color is used as given.
        Color DrawColor = (FadeInAmount < 255 ? ColorMath.FromARGB(FadeInAmount, FinalTextureDiffuse) : FinalTextureDiffuse);
        GameImage image = this.BorderColorTextures[SerializedBorderColor];


        // The draw point is the center, so CenterX and CenterY are the middle of the icon.
        R.DrawImage(image, CenterX, CenterY, DrawColor, ShaderType.Normal, RotationDegrees, DrawFrom.CenterScreen);
    }
}
