/*
 * Holds a palette of Unity colors built once as static fields from 0–255 channel values, plus
 * helpers that convert, shift, clamp and blend Color values and build or composite Texture2D
 * objects from them. The color helpers end in CreateColor, which stores each channel without any
 * range check, so clamping happens only in the methods that do it themselves. Texture helpers read
 * pixels with GetPixels, edit the flat bottom-to-top array, then write it back with SetPixels and
 * Apply, leaving the texture on bilinear filtering. Two static caches hold generated images, solid
 * 16×16 squares keyed by color and health-bar images keyed by width and fill level, and nothing
 * here removes their entries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class with many color constants and methods dealing with colors and textures.
/// </summary>
public class ColorMath
{

    #region Colors

    /// <summary>
    /// Each channel argument is on the 0–255 scale and is divided by 255, so an alpha argument of
    /// 128 gives about 0.502, and FromRGB always gives alpha 1.
    /// </summary>
    public static readonly Color WhiteHalfA = FromARGB(128, 255, 255, 255);
    public static readonly Color WhiteQuarterA = FromARGB(64, 255, 255, 255); 
    public static readonly Color AlmostBlack = FromRGB(1, 1, 1);
    public static readonly Color AlmostWhite = FromRGB(254, 254, 254);

    public static readonly Color Pink = FromRGB(255, 70, 255);
    public static readonly Color DarkOrange = FromRGB(230, 114, 0);
    public static readonly Color LightOrange = FromRGB(255, 205, 33);
    public static readonly Color LightOrangeHalfA = FromARGB(128, 255, 205, 33);
    public static readonly Color LightYellow = FromRGB(255, 255, 144);
    public static readonly Color LightYellowHalfA = FromARGB(128, 255, 255, 144);
    public static readonly Color Yellow = FromRGB(220, 220, 144);
    public static readonly Color YellowFull = FromRGB(255, 255, 60);
    /// <summary>
    /// Static readonly initializers run in textual order, so each Serialized field must stay below
    /// the color it packs; placed above it, it would read the default (0, 0, 0, 0) color and store
    /// 0.
    /// </summary>
    public static readonly int YellowFullSerialized = SerializeToInt(YellowFull);
    public static readonly Color DarkYellow = FromRGB(140, 140, 60);
    public static readonly Color LightRed = FromRGB(255, 120, 120);
    public static readonly Color DarkKhaki = FromRGB(152, 152, 79);
    public static readonly Color LightGray = FromRGB(188, 188, 188);
    public static readonly Color ReallyLightGray = FromRGB(225, 225, 225);
    public static readonly Color DarkGray = FromRGB(108, 108, 18);
    public static readonly Color DarkerGray = FromRGB(48, 48, 0);
    public static readonly Color LightestGray = FromRGB(255, 255, 230);
    public static readonly Color DarkBlue = FromRGB(0, 39, 108);
    public static readonly Color DarkRed = FromRGB(108, 0, 0);
    public static readonly int DarkRedSerialized = SerializeToInt(DarkRed);
    public static readonly Color DarkerRed = FromRGB(48, 0, 0);
    public static readonly Color LightestRed = FromRGB(255, 230, 230);
    public static readonly Color DarkGreen = FromRGB(0, 65, 0);
    public static readonly Color LightGreen = FromRGB(70, 255, 70);
    public static readonly Color LightSkyBlue = FromRGB(140, 140, 255);
    public static readonly Color RoyalBlue = FromRGB(36, 128, 187);
    public static readonly Color FreeButtonOrange = FromRGB(187, 95, 36);

    public static readonly Color SuccessGreenInner = FromRGB(0, 160, 0);
    public static readonly Color SuccessGreenOuter = FromRGB(0, 255, 0);
    public static readonly Color FailureRedInner = FromRGB(160, 0, 0);
    public static readonly Color FailureRedOuter = FromRGB(255, 0, 0);
    public static readonly Color MatchCompleteYellowInner = FromRGB(160, 160, 0);
    public static readonly Color MatchCompleteYellowOuter = FromRGB(255, 255, 0);

    public static readonly Color MetalInner = FromRGB(255, 186, 129);
    public static readonly Color MetalOuter = FromRGB(192, 87, 0);
    public static readonly Color CrystalInner = FromRGB(89, 255, 15);
    public static readonly Color CrystalOuter = FromRGB(42, 135, 0);
    public static readonly Color KnowledgeInner = FromRGB(0, 238, 255);
    public static readonly Color KnowledgeOuter = FromRGB(0, 0, 255);
    public static readonly Color EnergyInner = FromRGB(255, 235, 173);
    public static readonly Color EnergyOuter = FromRGB(199, 159, 0);

    /// <summary>
    /// White at alpha 110/255; its packed form below keeps that alpha in the top byte.
    /// </summary>
    public static readonly Color Border = ColorMath.FromARGB(110, 255, 255, 255);
    public static readonly int BorderSerialized = SerializeToInt(Border);
    public static readonly Color BorderBuildingInner = ColorMath.FromARGB(140, 0, 255, 0);
    public static readonly int BorderBuildingInnerSerialized = SerializeToInt(BorderBuildingInner);

    // Buy colors used in the planet explore menu
    public static readonly Color LIGHT_HARDPOINT_BUY_COLOR = ColorMath.FromRGB(128, 240, 128); // Light = green
    public static readonly Color ADVANCED_LIGHT_HARDPOINT_BUY_COLOR = ColorMath.FromRGB(128, 128, 240); // Advanced Light = blue
    public static readonly Color MEDIUM_HARDPOINT_BUY_COLOR = ColorMath.FromRGB(128, 240, 240); // Medium = teal
    public static readonly Color HEAVY_HARDPOINT_BUY_COLOR = ColorMath.FromRGB(240, 128, 240); // Heavy = purple (same as planet explore coloring)

    // Client conveniences
    public static readonly Color A120White = FromARGB(120, Color.white);
    public static readonly Color Black = Color.black;
    /// <summary>
    /// Color.black is opaque, so this packs to 0xFF000000, which as a signed int is -16777216.
    /// </summary>
    public static readonly int BlackSerialized = SerializeToInt(Black);
    /// <summary>
    /// The three-argument Unity constructor sets alpha to 1; packing truncates 0.3 × 255 (about
    /// 76.5) to 76 in each color byte, giving 0xFF4C4C4C.
    /// </summary>
    public static readonly Color SemiBlack = new Color(0.3f, 0.3f, 0.3f);
    public static readonly int SemiBlackSerialized = SerializeToInt(SemiBlack);
    public static readonly Color Gray = Color.gray;
    
    public static readonly Color A120Crimson = FromARGB(120, 220, 20, 60);
    public static readonly Color A120DarkSlateGray = FromARGB(120, 47, 79, 79);

    /// <summary>
    /// These grays are built with FromRGB, so their alpha is 1; the number in each name is the
    /// shared channel value on the 0–255 scale.
    /// </summary>
    public static readonly Color A140Gray = FromRGB(140, 140, 140);
    public static readonly Color A150Gray = FromRGB(150, 150, 150);
    public static readonly Color A160Gray = FromRGB(160, 160, 160);
    public static readonly Color A100Gray = FromRGB(100, 100, 100);
    public static readonly Color A80Gray = FromRGB(80, 80, 80);
    public static readonly Color A40Gray = FromRGB(40, 40, 40);
    public static readonly Color A180Gray160 = FromARGB(180, 160, 160, 160);
    public static readonly Color A230Gray30 = FromARGB(230, 30, 30, 30);

    public static readonly Color A160White = FromARGB(160, 255, 255, 255);
    public static readonly Color A140White = FromARGB(140, 255, 255, 255);
    public static readonly Color A60Plum = FromARGB(60, 221, 160, 221);

    public static readonly Color YouBlue = FromRGB(110, 180, 252);
    public static readonly Color AlliesYellow = FromRGB(246, 221, 80);
    public static readonly Color EnemyRed = FromRGB(246, 123, 100);

    // 3D colors
    public static readonly Color ZoomIndicator = FromARGB(190, 0, 0, 0);

    // 2D colors
    public static readonly Color A180Gray40 = FromARGB(180, 40, 40, 40);

    public static readonly Color FogOfWar = FromARGB(140, 10, 10, 10);
    public static readonly Color HoverBackground = FromARGB(230, 20, 20, 20);
    public static readonly Color HitChanceLT30 = FromRGB(242, 0, 0);
    public static readonly Color HitChanceGT70 = FromRGB(0, 210, 0);

    public static readonly Color HoverPlanetPath = FromARGB(180, 160, 200, 160);
    public static readonly Color HoverPlanetSelectedPath = FromARGB(180, 255, 0, 0);
    public static readonly Color HoverPlanetAdjacent = FromARGB(160, 240, 240, 160);
    public static readonly Color UnitCountInner = FromRGB(167, 206, 201);

    public static readonly Color IncomingBG = FromARGB(160, 30, 30, 30);
    public static readonly Color IncomingBorder = FromRGB(49, 79, 79);
    public static readonly Color MessageBG = FromARGB(180, 9, 15, 80);
    public static readonly Color SelectedBG = FromARGB(180, 20, 20, 60);

    public static readonly Color SelectionBox = FromARGB(220, 2, 93, 0);
    public static readonly Color PaintAttackBox = FromARGB(220, 93, 2, 0);

    public static readonly Color ShipPlacementBG = FromARGB(180, 10, 70, 10);
    public static readonly Color ShipHighlightBG = FromARGB(180, 70, 10, 10);
    public static readonly Color Tractor = FromARGB(200, 80, 80, 190);
    public static readonly Color Tachyon = FromARGB(200, 255, 248, 63);
    public static readonly Color CloakingBoost = FromRGB(191, 130, 253);
    public static readonly Color MunitionsBoost = FromARGB(40, 253, 255, 191);
    public static readonly Color ShieldBoost = FromARGB(40, 255, 243, 51);
    public static readonly Color ExoShield = FromARGB(80, 191, 191, 191);


    public static readonly Color GalaxyLineEmpty = FromARGB(60, 200, 200, 200);
    public static readonly Color GalaxyLineAllyNeutral = FromARGB(100, 255, 255, 80);
    public static readonly Color GalaxyLineAllyAlly = FromARGB(100, 100, 255, 100);
    public static readonly Color GalaxyLineAllyEnemy = FromARGB(150, 255, 140, 40);
    public static readonly Color GalaxyLineEnemyEnemy = FromARGB(100, 255, 70, 70);

    public static readonly Color HullBonusesF = FromRGB(168, 240, 170);
    public static readonly Color StrengthsF = FromRGB(168, 170, 240);
    public static readonly Color StrengthsB = FromRGB(72, 61, 139);
    public static readonly Color WeaknessesF = FromRGB(238, 94, 94);
    public static readonly Color WeaknessesB = FromRGB(100, 0, 0);
    public static readonly Color AbilitiesF = FromRGB(176, 154, 175);
    public static readonly Color AbilitiesB = FromRGB(86, 80, 94);
    public static readonly Color ImmunitiesF = FromRGB(114, 136, 135);
    public static readonly Color ImmunitiesB = FromRGB(40, 46, 54);
    public static readonly Color ResourcesF = FromRGB(255, 255, 0);
    public static readonly Color ResourcesB = FromRGB(47, 81, 0);
    public static readonly Color DescriptionF = FromRGB(136, 185, 236);
    public static readonly Color DescriptionB = FromRGB(8, 107, 107);
    public static readonly Color ExtraTextF = FromRGB(255, 255, 0);
    public static readonly Color ExtraTextB = FromRGB(47, 81, 0);

    public static readonly Color PlacementBorderRed = FromARGB(255, 255, 60, 60);
    public static readonly Color PlacementBorderGreen = FromARGB(255, 60, 255, 60);
    public static readonly Color PlacementIconRed = FromARGB(220, 255, 60, 60);
    public static readonly Color PlacementIconGreen = FromARGB(220, 60, 255, 60);

    public static readonly Color HealthGreenOuter = FromARGB(200, 0, 77, 0);
    public static readonly Color HealthGreenInner = FromARGB(200, 0, 179, 0);
    public static readonly Color HealthYellowOuter = FromARGB(200, 77, 77, 0);
    public static readonly Color HealthYellowInner = FromARGB(200, 179, 179, 0);
    public static readonly Color HealthRedOuter = FromARGB(200, 77, 0, 0);
    public static readonly Color HealthRedInner = FromARGB(200, 179, 0, 0);
    public static readonly Color RechargeOuter = FromARGB(200, 77, 77, 77);
    public static readonly Color RechargeInner = FromARGB(200, 179, 179, 179);
    public static readonly Color ShipBasedForcefieldStrengthOuter = FromARGB(200, 0, 0, 77);
    public static readonly Color ShipBasedForcefieldStrengthInner = FromARGB(200, 0, 0, 179);


    /// <summary>
    /// Both keep a Unity color's RGB and apply alpha 80/255.
    /// </summary>
    public static readonly Color FloatingDisplayBox = FromARGB(80, Color.gray);
    public static readonly Color FloatingDisplayHeaderDivider = FromARGB(80, Color.white);

    #region Copies of popular unity colors

    public static readonly Color White = FromARGB(255, 255, 255, 255);
    public static readonly Color MinimapCanBuildCircle = FromARGB(64, 0, 255, 0);
    public static readonly Color MinimapCanMoveWithoutPenaltyCircle = FromARGB(64, 255, 255, 0);
    public static readonly Color Red = FromRGB(255, 0, 0);
    /// <summary>
    /// Opaque red packs to 0xFFFF0000; 255 shifted left 24 bits sets the sign bit, so the stored
    /// int is -65536.
    /// </summary>
    public static readonly int RedSerialized = SerializeToInt(Red);
    public static readonly Color Green = FromRGB(0, 128, 0);
    public static readonly Color Blue = FromRGB(0, 0, 255);
    public static readonly Color Tomato = FromRGB(255, 99, 71);
    public static readonly Color YellowGreen = FromRGB(154, 205, 50);
    public static readonly int YellowGreenSerialized = SerializeToInt(YellowGreen);
    public static readonly Color PowderBlue = FromRGB(176, 224, 230);
    public static readonly int PowderBlueSerialized = SerializeToInt(PowderBlue);
    public static readonly Color DarkViolet = FromRGB(148, 0, 211);
    public static readonly int DarkVioletSerialized = SerializeToInt(DarkViolet);
    /// <summary>
    /// Traced: DarkViolet is (148, 0, 211)/255 and the target 150/255 is positive, so the weakest
    /// channel, green at 0, is raised to 150/255, and the same shift pushes red to 298/255 and blue
    /// to 361/255, both clamped to 1. The result is (255, 150, 255) on the 0–255 scale with alpha
    /// 1; it must stay below DarkViolet because of initializer order.
    /// </summary>
    public static readonly Color LightViolet = ConditionallyAdjustBrightness(DarkViolet, 150);
    public static readonly Color HotPink = FromRGB(255, 105, 180);
    public static readonly int HotPinkSerialized = SerializeToInt(HotPink);
    public static readonly Color Turquoise = FromRGB(64, 224, 208);
    public static readonly int TurquoiseSerialized = SerializeToInt(Turquoise);
    public static readonly Color LightBlue = FromRGB(173, 216, 230);
    public static readonly int LightBlueSerialized = SerializeToInt(LightBlue);
    /// <summary>
    /// White with zero alpha; it packs to 0x00FFFFFF, which is 16777215.
    /// </summary>
    public static readonly Color Transparent = FromARGB(0, 255, 255, 255);
    public static readonly int TransparentSerialized = SerializeToInt(Transparent);
    public static readonly Color DarkMagenta = FromRGB(139, 0, 139);
    public static readonly Color Maroon = FromRGB(128, 0, 0);
    public static readonly Color Crimson = FromRGB(220, 20, 60);
    public static readonly Color SlateGray = FromRGB(112, 128, 144);
    public static readonly Color DarkSlateGray = FromRGB(47, 79, 79);
    public static readonly Color DarkSlateBlue = FromRGB(72, 61, 139);
    public static readonly Color Lime = FromRGB(0, 255, 0);
    public static readonly Color DarkOliveGreen = FromRGB(85, 107, 47);
    public static readonly Color SeaGreen = FromRGB(46, 139, 87);
    public static readonly Color Orange = FromRGB(255, 165, 0);
    public static readonly Color OrangeRed = FromRGB(255, 69, 0);
    public static readonly Color Plum = FromRGB(221, 160, 221);
    public static readonly Color Cyan = FromRGB(0, 255, 255);
    public static readonly Color DeepSkyBlue = FromRGB(0, 191, 255);
    public static readonly Color Brown = FromRGB(165, 42, 42);
    public static readonly Color Beige = FromRGB(245, 245, 220);
    public static readonly Color Salmon = FromRGB(250, 128, 114);
    public static readonly Color LightSalmon = FromRGB(255, 160, 122);
    public static readonly Color Gold = FromRGB(255, 215, 0);
    public static readonly Color SkyBlue = FromRGB(135, 206, 235);
    public static readonly Color LimeGreen = FromRGB(50, 205, 50);
    public static readonly Color Purple = FromRGB(128, 0, 128);
    public static readonly Color IndianRed = FromRGB(205, 92, 92);
    public static readonly Color Tan = FromRGB(210, 180, 140);
    public static readonly Color Thistle = FromRGB(216, 191, 216);
    public static readonly Color RosyBrown = FromRGB(188, 143, 143);
    public static readonly Color SandyBrown = FromRGB(244, 164, 96);
    public static readonly Color PaleVioletRed = FromRGB(219, 112, 147);
    public static readonly Color Orchid = FromRGB(218, 112, 214);
    public static readonly Color Firebrick = FromRGB(178, 34, 34);

    #endregion

    #endregion


    /// <summary>
    /// Note: things like Animation.color only use the RGB components; they ignore Alpha.
    /// </summary>
    public static Color FromRGB(int R, int G, int B)
    {
        // Inputs outside 0–255 produce channel values below 0 or above 1, which CreateColor stores
        // as given.
        return CreateColor(R / 255f, G / 255f, B / 255f, 1f);
    }
    /// <summary>
    /// Note: Animation.color does not use Alpha.
    /// </summary>
    public static Color FromARGB(int A, int R, int G, int B)
    {
        return CreateColor(R / 255f, G / 255f, B / 255f, A / 255f);
    }
    public static Color FromARGB(int A, Color C)
    {
        // Only alpha is rescaled from 0–255; C's RGB is already on the 0–1 scale and is copied as
        // is, while C's own alpha is discarded.
        float nA = A / 255f;
        return CreateColor(C.r, C.g, C.b, nA);
    }
    /// <summary>
    /// Ints must be up to 4 bytes, big endian. Begin with Alpha, and read to the right, in order, red, green, and blue.
    /// </summary>
    public static Color DeserializeFromInt(int ARGB)
    {
        // The layout is 0xAARRGGBB. Right shift on an int is arithmetic, so a negative input fills
        // the upper bits with ones; the & 0xFF mask keeps only the wanted byte.
        int A = ((ARGB >> 24) & 0xFF);
        // Shifting left first drops the bytes above the wanted one, and shifting right 24 brings
        // it to the bottom; shifts bind tighter than &, so the mask applies to the shifted result.
        // Example: 0xFFFF0000 gives A = 255, R = 255, G = 0, B = 0.
        int R = ((ARGB << 8) >> 24 & 0xFF);
        int G = ((ARGB << 16) >> 24 & 0xFF);
        int B = ((ARGB << 24) >> 24 & 0xFF);

        return ColorMath.FromARGB(A, R, G, B);
    }
    /// <summary>
    /// Ints must be up to 4 bytes, big endian. Begin with Alpha, and read to the right, in order, red, green, and blue.
    /// </summary>
    public static int SerializeToInt(Color C)
    {
        // Casting to byte truncates rather than rounds, so a channel of 0.5 becomes 127, and after
        // DeserializeFromInt it comes back as 127/255 instead of 0.5.
        byte A = (byte)(C.a * 255);
        byte R = (byte)(C.r * 255);
        byte G = (byte)(C.g * 255);
        byte B = (byte)(C.b * 255);

        // The four bytes occupy separate bit ranges, so + acts like a bitwise or; an alpha byte of
        // 128 or more sets bit 31 and makes the result negative.
        int ret = (A << 24) + (R << 16) + (G << 8) + B;

        return ret;
    }

    /// <summary>
    /// Returns a copy of Color C with alpha A
    /// </summary>
    public static Color FromAlphaAndColor(Color C, float A)
    {
        // A is on the 0–1 scale here, unlike the int alpha of the FromARGB overloads.
        return CreateColor(C.r, C.g, C.b, A);
    }
    /// <summary>
    /// Returns a copy of Color C with each RGB Color Component shifted by AdjustmentAmount
    /// (positive to make it brighter, negative to make it darker), while being clamped between
    /// 0 and 1, so no component lesser than 0 or greater than 1.
    /// Alpha is not considered (use AdjustAlpha for that).
    /// </summary>
    /// <param name="C">Color to change the brightness of</param>
    /// <param name="AdjustmentAmount">Positive to increase brightness, negative to decrease brightness</param>
    public static Color AdjustBrightness(Color C, float AdjustmentAmount)
    {
        // The same amount is added to all three channels, so their differences are kept until a
        // channel hits a bound; for example (0.9, 0.5, 0.1) plus 0.2 becomes (1, 0.7, 0.3).
        float R = C.r + AdjustmentAmount;
        float G = C.g + AdjustmentAmount;
        float B = C.b + AdjustmentAmount;
    
        if(R < 0)
        {
            R = 0;
        }
        if(G < 0)
        {
            G = 0;
        }
        if(B < 0)
        {
            B = 0;
        }
        if (R > 1)
        {
            R = 1;
        }
        if (G > 1)
        {
            G = 1;
        }
        if (B > 1)
        {
            B = 1;
        }
        return CreateColor(R, G, B, C.a);
    }
    public static Color CreateColor(float R, float G, float B, float A)
    {
        // Assigns the four fields directly instead of calling a Color constructor; nothing is
        // clamped, so callers that need the 0–1 range must clamp before calling.
        Color ret;
        ret.r = R;
        ret.g = G;
        ret.b = B;
        ret.a = A;
        return ret;
    }

    /// <summary>
    /// If the color is near the OptimalLevel, no change is made.
    /// If the color is much brighter than the OptimalLevel, it is made darker to be closer.
    /// If the color is much darker than the OptimalLevel, it is made brighter to be closer.
    /// This means that colors near to the color you pass are not reassigned, colors that are quite brighter are reassigned to be near the color, and colors that are quite weaker are reassigned to be near the color.
    /// A negative OptimalLevel value uses the highest of the RGB channels instead of the weakest.
    /// </summary>
    public static Color ConditionallyAdjustBrightness(Color C, int OptimalLevel)
    {
        // Converts the 0–255 level to the 0–1 scale before calling the float overload; a negative
        // int stays negative and so selects the strongest-channel path.
        return ConditionallyAdjustBrightness(C, OptimalLevel / 255f);
    }
    /// <summary>
    /// If the color is near the OptimalLevel, no change is made.
    /// If the color is much brighter than the OptimalLevel, it is made darker to be closer.
    /// If the color is much darker than the OptimalLevel, it is made brighter to be closer.
    /// This means that colors near to the color you pass are not reassigned, colors that are quite brighter are reassigned to be near the color, and colors that are quite weaker are reassigned to be near the color.
    /// A negative OptimalLevel value uses the highest of the RGB channels instead of the weakest.
    /// </summary>
    public static Color ConditionallyAdjustBrightness(Color C, float OptimalLevel)
    {
        // The result is AdjustBrightness by the exact gap between one chosen channel and the
        // target, so that channel lands on the target before clamping and the other two move by
        // the same amount; a channel already at the target gives a shift of zero.
        float AdjustmentAmount = OptimalLevel;

        // Only strictly positive levels use the weakest channel. A level of exactly 0 takes the
        // else branch and shifts the strongest channel down to 0, so (0.5, 0.2, 0.1) gets a shift
        // of -0.5 and clamps to black.
        if (OptimalLevel > 0)
        {
            float WeakestChannelValue = Math.Min(C.r, C.g);
                   WeakestChannelValue = Math.Min(WeakestChannelValue, C.b);

            AdjustmentAmount -= WeakestChannelValue;
        }
        else
        {
            // The level's sign only selects the branch; its magnitude is the target. Example:
            // level -0.4 on (0.9, 0.5, 0.1) gives a shift of 0.4 - 0.9 = -0.5 and the result (0.4,
            // 0, 0) after clamping.
            AdjustmentAmount *= -1f;
            float StrongestChannelValue = Math.Max(C.r, C.g);
                   StrongestChannelValue = Math.Max(StrongestChannelValue, C.b);

            AdjustmentAmount -= StrongestChannelValue;
        }
        return AdjustBrightness(C, AdjustmentAmount);
    }
    /// <summary>
    /// Adds the color channels of DiffuseOffsets to the corresponding color channels of C, with clamping to 1.
    /// Guaranteed to be a fast or faster method than Color or Color32 +.
    /// </summary>
    public static Color AddColors(Color C, Color DiffuseOffsets)
    {
        // Returns C itself when there is nothing to add; the alpha of DiffuseOffsets is never
        // read, here or below, and C's alpha is kept.
        if (DiffuseOffsets.r == 0 && DiffuseOffsets.g == 0 && DiffuseOffsets.b == 0)
        {
            return C;
        }
        
        float R = C.r + DiffuseOffsets.r;
        float G = C.g + DiffuseOffsets.g;
        float B = C.b + DiffuseOffsets.b;

        // Only the upper bound is enforced, so a negative offset can leave a channel below 0.
        if (R > 1)
        {
            R = 1;
        }
        if (G > 1)
        {
            G = 1;
        }
        if (B > 1)
        {
            B = 1;
        }

        return CreateColor(R, G, B, C.a);
    }
    /// <summary>
    /// Subtracts the color channels of DiffuseOffsets from the corresponding color channels of C, with clamping to 0.
    /// Guaranteed to be a fast or faster method than Color or Color32 -.
    /// </summary>
	public static Color SubtractColors(Color C, Color DiffuseOffsets)
	{
        // Returns C itself when there is nothing to subtract; as in AddColors, the offsets' alpha
        // is ignored and C's alpha is kept.
        if (DiffuseOffsets.r == 0 && DiffuseOffsets.g == 0 && DiffuseOffsets.b == 0)
        {
            return C;
        }
        
        float R = C.r - DiffuseOffsets.r;
        float G = C.g - DiffuseOffsets.g;
        float B = C.b - DiffuseOffsets.b;

        // Only the lower bound is enforced, so a negative offset can push a channel above 1.
        if (R < 0)
        {
            R = 0;
        }
        if (G < 0)
        {
            G = 0;
        }
        if (B < 0)
        {
            B = 0;
        }

        return new Color(R, G, B, C.a);
    }

    /// <summary>
    /// Decreases the saturation of a Color C by lowering the greatest value of any color component to
    /// the greatest value minus MaxDifference, unless doing so would give negative values to that
    /// color component, from which it is changed to 0.
    /// 
    /// Always good with a MaxDifference of 1 to make a color gray-scale, unless you want perfect 
    /// whiteness or blackness, in which case you need to skip the Brightness Optimization step.
    /// </summary>
    /// <param name="MaxDifference">Value between 1 and 0. Higher means more color is lost.</param>
    public static Color ReduceStaturation(Color C, float MaxDifference)
    {
        float R = C.r;
        float G = C.g;
        float B = C.b;

        // Every channel is raised to at least the brightest channel minus MaxDifference and is
        // never lowered. Example: (0.9, 0.2, 0.1) with 0.5 gives a floor of 0.4 and the result
        // (0.9, 0.4, 0.4). With 0, every channel rises to the maximum, a gray of that brightness;
        // with 1 or more, the floor is 0 and the color comes back unchanged.
        float N = Math.Max(R, Math.Max(G, B));
        float Min = N - MaxDifference;
        if (Min < 0)
        {
            Min = 0;
        }

        if (R < Min)
        {
            R = Min;
        }
        if (G < Min)
        {
            G = Min;
        }
        if (B < Min)
        {
            B = Min;
        }

        return ColorMath.CreateColor(R, G, B, C.a);
    }
    public static Color ReduceStaturation2(Color C, float MaxDifference)
    {
        float R = C.r;
        float G = C.g;
        float B = C.b;

        // The mirror of ReduceStaturation: any channel above the weakest channel plus
        // MaxDifference is lowered to that cap, itself capped at 1. Example: (0.9, 0.2, 0.1) with
        // 0.3 gives a cap of 0.4 and the result (0.4, 0.2, 0.1); with 0, every channel drops to
        // the minimum.
        float N = Math.Min(R, Math.Min(G, B));
        float Max = N + MaxDifference;
        if (Max > 1)
        {
            Max = 1;
        }

        if (R > Max)
        {
            R = Max;
        }
        if (G > Max)
        {
            G = Max;
        }
        if (B > Max)
        {
            B = Max;
        }

        return ColorMath.CreateColor(R, G, B, C.a);
    }

    public static Texture2D CreateTextureColorMask(Texture2D Original, Color Color, bool Compress)
    {
        if (Original == null)
        {
            return null;
        }

        // Original must be readable for GetPixels. Pixels whose alpha is exactly 0 are copied
        // unchanged, while every other pixel, half-transparent ones included, becomes Color with
        // Color's own alpha, so the result is a flat silhouette of Original.
        Color[] Cs = Original.GetPixels();
        // The mask matches Original's size, uses ARGB32 without mipmaps, and is a new texture, so
        // Original's pixels are not written.
        Texture2D T = new Texture2D(Original.width, Original.height, TextureFormat.ARGB32, false);
        T.filterMode = FilterMode.Point;

        Color[] Os = new Color[Cs.Length];
        for (int i = 0; i < Os.Length; i++)
        {
            if (Cs.Length > i && Cs[i].a == 0)
            {
                Os[i] = Cs[i];
            }
            else
            {
                Os[i] = Color;
            }
        }

        T.SetPixels(Os);
        T.Apply();

        T.filterMode = FilterMode.Bilinear;
        return T;
    }
    /// <summary>
    /// Creates a new texture that is a solid color.
    /// </summary>
    public static Texture2D CreateColoredTexture(int Width, int Height, Color ColorToUse, bool Compress)
    {
        Texture2D T = new Texture2D(Width, Height, TextureFormat.ARGB32, false);
        T.filterMode = FilterMode.Point;

        // Width × Height entries match the pixel count SetPixels expects for the single mip level.
        Color[] Ps = new Color[Width * Height];
        for (int i = 0; i < Ps.Length; i++)
        {
            Ps[i] = ColorToUse;
        }

        T.SetPixels(Ps);
        T.Apply();
        T.filterMode = FilterMode.Bilinear;
        return T;
    }
    
    private const int textureSideLength_SideLength16_Alpha1 = 16;
    private const float textureAlpha_SideLength16_Alpha1 = 1f;
    /// <summary>
    /// Keyed by the caller's Color with its alpha, although every stored texture is forced to alpha
    /// 1, so colors that differ only in alpha get separate textures that look the same.
    /// </summary>
    private static readonly Dictionary<Color, Texture2D> textures_SideLength16_Alpha1 = new Dictionary<Color, Texture2D>();
    /// <summary>
    /// One buffer of 16 × 16 = 256 entries, allocated on first use and shared by every call, which
    /// refills it for each new color.
    /// </summary>
    private static Color[] colorArrayForSetPixelsCall_SideLength16 = null;
    public static Texture2D GetSolidColorTexture_SideLength16_Alpha1(Color Color)
    {
        if (textures_SideLength16_Alpha1.ContainsKey(Color) == false)
        {
            // A texture is built only on the first request for a key; later calls return the
            // stored instance, so callers share it.
            Texture2D T = new Texture2D(textureSideLength_SideLength16_Alpha1, textureSideLength_SideLength16_Alpha1, TextureFormat.ARGB32, false);
            T.filterMode = FilterMode.Point;
            Color C = FromAlphaAndColor(Color, textureAlpha_SideLength16_Alpha1);

            if (colorArrayForSetPixelsCall_SideLength16 == null)
            {
                colorArrayForSetPixelsCall_SideLength16 = new Color[textureSideLength_SideLength16_Alpha1 * textureSideLength_SideLength16_Alpha1];
            }
            for (int i = 0; i < colorArrayForSetPixelsCall_SideLength16.Length; i++)
			{
			    colorArrayForSetPixelsCall_SideLength16[i] = C;
			}

            T.SetPixels(colorArrayForSetPixelsCall_SideLength16);
            T.Apply();
            T.filterMode = FilterMode.Bilinear;
            textures_SideLength16_Alpha1[Color] = T;
        }

        return textures_SideLength16_Alpha1[Color];
    }
    public static void LayerTextureIntoTexture(Texture2D TextureToCopyFrom, Texture2D TextureToCopyOver, TextureLayerType LayerType, float LayerFactor, bool AllowPartialAlpha, bool Compress)
    {
        // Passes a left offset of 0 and a bottom offset equal to the height difference, which
        // aligns the top edges because pixel rows run bottom to top. Example: a 16-high source
        // over a 64-high target gets offset 48 and covers target rows 48–63.
        LayerTextureIntoTexture(TextureToCopyFrom, TextureToCopyOver, LayerType, LayerFactor, AllowPartialAlpha, 0, TextureToCopyOver.height - TextureToCopyFrom.height, Compress);
    }
    public static void LayerTextureIntoTexture(Texture2D TextureToCopyFrom, Texture2D TextureToCopyOver, TextureLayerType LayerType, float LayerFactor, bool AllowPartialAlpha, int OffsetFromLeft, int OffsetFromBottom, bool Compress)
    {
        if(TextureToCopyFrom == null || TextureToCopyOver == null)
        {
            return;
        }

        // Both textures are switched to point filtering for the operation and left on bilinear at
        // the end, whatever mode they had before.
        TextureToCopyFrom.filterMode = FilterMode.Point;
        TextureToCopyOver.filterMode = FilterMode.Point;

        // Both textures must be readable; only the target's pixels are written back.
        Color[] FromColors = TextureToCopyFrom.GetPixels();
        Color[] ToColors = TextureToCopyOver.GetPixels();
        int Row = 0;
        // Col starts at -1 so the first increment makes it 0; Row and Col then follow the target
        // pixel for index i, row by row from the bottom-left.
        int Col = -1;
        int LocalRow = 0;
        int LocalCol = 0;
        for (int i = 0; i < ToColors.Length; i++)
        {
            Col++;
            if(Col >= TextureToCopyOver.width)
            {
                Col = 0;
                Row++;
            }

            // Converts the target position into source coordinates; positions outside the source
            // rectangle are skipped, so a source placed partly or wholly outside the target is
            // clipped.
            LocalRow = Row - OffsetFromBottom;
            LocalCol = Col - OffsetFromLeft;

            if (LocalRow < 0 || LocalCol < 0 || LocalRow >= TextureToCopyFrom.height || LocalCol >= TextureToCopyFrom.width)
            {
                continue;
            }

            int Index = LocalRow * TextureToCopyFrom.width + LocalCol;

            // Source pixels with alpha 0 leave the target as it was; any other alpha applies the
            // chosen mode in full, so partial alpha does not blend unless the mode itself does.
            if (FromColors[Index].a > 0)
            {
                switch(LayerType)
                {
                    case TextureLayerType.CopyOver:
                        ToColors[i] = FromColors[Index];
                    break;
                    case TextureLayerType.Diffuse:
                        // Component-wise multiply, alpha included, so an opaque white source
                        // leaves the target unchanged and darker sources tint it.
                        ToColors[i] *= FromColors[Index];
                    break;
                    case TextureLayerType.Lerp:
                        // LayerFactor 0 keeps the target pixel and 1 takes the source pixel;
                        // Color.Lerp clamps the factor to that range.
                        ToColors[i] = Color.Lerp(ToColors[i], FromColors[Index], LayerFactor);
                    break;
                    case TextureLayerType.DiffuseLerp:
                        // Multiplies the target by its own blend with the source; at LayerFactor 0
                        // the blend is the target itself, so each target channel is squared and
                        // the pixel darkens.
                        ToColors[i] *= Color.Lerp(ToColors[i], FromColors[Index], LayerFactor);
                    break;
                    default:
                        // Any LayerType value without a case behaves like CopyOver.
                        ToColors[i] = FromColors[Index];
                    break;
                }
                // Forces full opacity only on pixels that were written; pixels the source did not
                // cover keep their alpha.
                if(AllowPartialAlpha == false)
                {
                    ToColors[i].a = 1f;
                }
            }
        }
        // Apply uploads the edited pixel array; before it the change is not visible on the GPU.
        TextureToCopyOver.SetPixels(ToColors);
        TextureToCopyOver.Apply();
        TextureToCopyFrom.filterMode = FilterMode.Bilinear;
        TextureToCopyOver.filterMode = FilterMode.Bilinear;
    }

    /// <summary>
    /// Each width maps to 11 slots, one per fill level from 0 to 10 tenths, each filled on first
    /// request and reused afterwards.
    /// </summary>
    private static readonly Dictionary<int, GameImage[]> GetHealthBarTexture_texturesByWidth = new Dictionary<int, GameImage[]>();
    public static GameImage GetHealthBarTexture(int Width, int HowManyTenthsToFill)
    {
        if (!GetHealthBarTexture_texturesByWidth.ContainsKey(Width))
        {
            GetHealthBarTexture_texturesByWidth.Add(Width, new GameImage[11]);
        }

        GameImage[] Insides = GetHealthBarTexture_texturesByWidth[Width];

        // Out-of-range fills are clamped so the index always fits the 11-slot array; -3 draws an
        // empty bar and 14 a full one.
        if (HowManyTenthsToFill < 0)
        {
            HowManyTenthsToFill = 0;
        }
        if (HowManyTenthsToFill > 10)
        {
            HowManyTenthsToFill = 10;
        }

        if (Insides[HowManyTenthsToFill] == null)
        {
            Color BarColor;
            Color FillColor;
            // Color bands: 0–3 tenths red, 4–6 yellow, 7–10 green.
            if (HowManyTenthsToFill <= 3)
            {
                BarColor = ColorMath.HealthRedOuter;
                FillColor = ColorMath.HealthRedInner;
            }
            else if (HowManyTenthsToFill <= 6)
            {
                BarColor = ColorMath.HealthYellowOuter;
                FillColor = ColorMath.HealthYellowInner;
            }
            else
            {
                BarColor = ColorMath.HealthGreenOuter;
                FillColor = ColorMath.HealthGreenInner;
            }
            Insides[HowManyTenthsToFill] = CreateHealthBarTexture(Width, HowManyTenthsToFill, BarColor, FillColor);
        }

        return Insides[HowManyTenthsToFill];
    }
    private static GameImage CreateHealthBarTexture(int Width, int HowManyTenthsToFill, Color BarColor, Color FillColor)
    {
        // Texture dimensions must all be equal for Clamping to work, right?
        int Size;
        // The texture is a square whose side is the smallest power of two from 2 to 128 that holds
        // Width; for Width 50 that is 64. A Width of 0 or less gets a 2×2 texture with nothing
        // drawn.
        if (Width <= 2)
        {
            Size = 2;
        }
        else if (Width <= 4)
        {
            Size = 4;
        }
        else if (Width <= 8)
        {
            Size = 8;
        }
        else if (Width <= 16)
        {
            Size = 16;
        }
        else if (Width <= 32)
        {
            Size = 32;
        }
        else if (Width <= 64)
        {
            Size = 64;
        }
        else if (Width <= 128)
        {
            Size = 128;
        }
        else
        {
            // Wider bars get a 128 texture, and the loop below stops at column 127, so the extra
            // width is cut off.
            Debug.Log("A healthbar wider than 128 was requested: " + Width);
            Size = 128;
        }

        // Number of filled columns, rounded to a whole pixel. Example: Width 50 at 7 tenths gives
        // 5 × 7 = 35.
        int FillWidth = Mathf.RoundToInt((Width / 10f) * HowManyTenthsToFill);

        // Starts as a transparent square; SetPixels below then overwrites every pixel from Ps,
        // whose untouched entries are default Color (0, 0, 0, 0), so everything outside the bar
        // stays transparent.
        Texture2D T = ColorMath.CreateColoredTexture(Size, Size, new Color(0, 0, 0, 0), false);
        Color[] Ps = new Color[Size * Size];
        // The bar is 4 pixels tall in the top rows, since row Size - 1 - i counts down from the
        // top of a bottom-up pixel array. Bar rows 0 and 3, column 0 and every column from
        // FillWidth on take BarColor as frame and empty part; the rest take FillColor. With Width
        // 50 at 7 tenths, columns 1–34 of bar rows 1–2 are filled. A Size of 2 holds only bar rows
        // 0 and 1.
        for (int w = 0; w < Width && w < Size; w++)
        {
            for (int i = 0; i < 4 && i < Size; i++)
            {
                if (i == 0 || i == 3 || w == 0 || w >= FillWidth)
                {
                    Ps[((Size - 1 - i) * Size) + w] = BarColor;
                }
                else
                {
                    Ps[((Size - 1 - i) * Size) + w] = FillColor;
                }
            }
        }
        T.SetPixels(Ps);
        T.Apply();
        return new GameImage(T);
    }

    /// <summary>
    /// The shorter call shapes used when composing icons: no compression, and layering keeps the
    /// source's partial alpha at a layer factor of zero (the factor only matters to the Lerp
    /// types).
    /// </summary>
    public static Texture2D CreateTextureColorMask(Texture2D Original, Color Color)
    {
        return CreateTextureColorMask(Original, Color, false);
    }
    /// <summary>
    /// Same solid texture as the four-argument overload, with Compress passed as false.
    /// </summary>
    public static Texture2D CreateColoredTexture(int Width, int Height, Color ColorToUse)
    {
        return CreateColoredTexture(Width, Height, ColorToUse, false);
    }
    /// <summary>
    /// Goes through the overload that aligns top edges, so the source sits at the target's top-left
    /// corner.
    /// </summary>
    public static void LayerTextureIntoTexture(Texture2D TextureToCopyFrom, Texture2D TextureToCopyOver, TextureLayerType LayerType)
    {
        LayerTextureIntoTexture(TextureToCopyFrom, TextureToCopyOver, LayerType, 0f, true, false);
    }
    /// <summary>
    /// Explicit placement with Compress passed as false; both offsets are in pixels from the
    /// target's bottom-left corner.
    /// </summary>
    public static void LayerTextureIntoTexture(Texture2D TextureToCopyFrom, Texture2D TextureToCopyOver, TextureLayerType LayerType, float LayerFactor, bool AllowPartialAlpha, int OffsetFromLeft, int OffsetFromBottom)
    {
        LayerTextureIntoTexture(TextureToCopyFrom, TextureToCopyOver, LayerType, LayerFactor, AllowPartialAlpha, OffsetFromLeft, OffsetFromBottom, false);
    }
}
