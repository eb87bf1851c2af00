/*
 * Describes one GUI element's content: two text lines, each with color and font, plus three
 * stacked image layers, each with a tint. GetNextFree fills every field with defaults, and its
 * one-argument overload then overrides only Text. GetTextureByColorAndSideLength memoizes masked
 * textures in one static cache shared by all values of the struct.
 */
using System.Collections.Generic;

using UnityEngine;

public struct ZenmevelGUIContent
{
   public string Text;
   public Color TextMainColor;
   public FontType TextFont;

   public string SecondaryText;
   public Color SecondaryTextMainColor;
   public FontType SecondaryTextFont;

   public Texture BottomImage;
   public Color BottomImageDiffuseColor;
   public Texture MiddleImage;
   public Color MiddleImageDiffuseColor;
   public Texture TopImage;
   public Color TopImageDiffuseColor;

   /// <summary>
   /// Keyed by source texture, then color, then side length; entries are added lazily and nothing
   /// here removes them.
   /// </summary>
   private static readonly Dictionary<Texture2D, Dictionary<Color, Dictionary<int, Texture2D>>> texturesByColorAndSideLength = new Dictionary<Texture2D, Dictionary<Color, Dictionary<int, Texture2D>>>();

   public static ZenmevelGUIContent GetNextFree() 
   {
      // Every field is assigned before the return, which C# requires for a local struct that is
      // returned.
      ZenmevelGUIContent result;

      result.Text = string.Empty;
      result.TextMainColor = ColorMath.AlmostWhite;
      result.TextFont = FontType.LightNormal;
      result.SecondaryText = null;
      result.SecondaryTextMainColor = ColorMath.AlmostWhite;
      result.SecondaryTextFont = FontType.LightNormal;
      result.BottomImage = null;
      result.BottomImageDiffuseColor = ColorMath.White;
      result.MiddleImage = null;
      result.MiddleImageDiffuseColor = ColorMath.White;
      result.TopImage = null;
      result.TopImageDiffuseColor = ColorMath.White;

      return result;
   }

   public static ZenmevelGUIContent GetNextFree(string Text) 
   {
      ZenmevelGUIContent result = GetNextFree();
      result.Text = Text;

      return result;
   }

   public static Texture2D GetTextureByColorAndSideLength(Texture2D Original, Color Color, int SideLength)
   {
      // A null source returns null without touching the cache, since null cannot be a dictionary
      // key.
      if (Original == null) { return null; }

      if (!texturesByColorAndSideLength.ContainsKey(Original))
      {
         texturesByColorAndSideLength[Original] = new Dictionary<Color, Dictionary<int, Texture2D>>();
      }
      Dictionary<Color, Dictionary<int, Texture2D>> byColorAndSideLength = texturesByColorAndSideLength[Original];
      if (!byColorAndSideLength.ContainsKey(Color))
      {
         byColorAndSideLength[Color] = new Dictionary<int, Texture2D>();
      }
      Dictionary<int, Texture2D> bySideLength = byColorAndSideLength[Color];
      // The mask is built only on the first request for a given original, color and side length;
      // later requests return that same Texture2D instance.
      if (!bySideLength.ContainsKey(SideLength))
      {
         bySideLength[SideLength] = ColorMath.CreateTextureColorMask(Original, ColorMath.FromAlphaAndColor(Color, .4f), true);
      }
      return bySideLength[SideLength];
   }
}
