/*
 * Draws two kinds of screen background. The first is a seeded, drifting starfield with tinted
 * nebulae and logos. The second is a galaxy-map backdrop built from tiled border, corner and
 * center images, with a sweeping scan line, scattered flavor images and a panel frame. Initialize
 * must run first, because every image array and image field is filled only there.
 * PopulateGalaxyFlavorImages fixes the flavor layout from the map seed. UpdateNonSim advances the
 * drift and scan-line positions each frame, and both render methods read them. RenderStarfield
 * re-seeds on every call, so one seed yields the same choices each frame and only the accumulated
 * drift moves the picture.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Starfield
{
  public const int MAX_STARFIELD_INDEX = 14000000;
  public const int STAR_IMAGE_SIZE = 512;
  public const int NEBULA_IMAGE_SIZE = 512;
  /// <summary>
  /// Size of the area over which one draw's nebulae are scattered; the height value is also the
  /// upper bound for the random texture offsets of the starfield layers.
  /// </summary>
  public const int NEBULA_BOUNDS_WIDTH = 800;
  public const int NEBULA_BOUNDS_HEIGHT = 500;

  /// <summary>
  /// Created by Initialize with 30, 26 and 8 slots; the array lengths decide how many numbered
  /// images are loaded and the range of every random index into them.
  /// </summary>
  static GameImage[] StarfieldImages;
  static GameImage[] NebulaImages;
  static GameImage[] GalaxyViewCenters;

  static GameImage GalaxyViewBorderN = null;
  static GameImage GalaxyViewBorderS = null;
  static GameImage GalaxyViewBorderE = null;
  static GameImage GalaxyViewBorderW = null;
  static GameImage GalaxyViewCornerNE = null;
  static GameImage GalaxyViewCornerNW = null;
  static GameImage GalaxyViewCornerSE = null;
  static GameImage GalaxyViewCornerSW = null;

  static GameImage PanelBorderN = null;
  static GameImage PanelBorderS = null;
  static GameImage PanelBorderE = null;
  static GameImage PanelCornerNE = null;
  static GameImage PanelCornerNW = null;
  static GameImage PanelCornerSE = null;
  static GameImage PanelCornerSW = null;
  static GameImage PanelBorderMetalN = null;
  static GameImage PanelBorderMetalCenter = null;
  static GameImage PanelBorderMetalS = null;
  static GameImage PanelBorderVentN = null;
  static GameImage PanelBorderVentCenter = null;
  static GameImage PanelBorderVentS = null;

  public static List<GameImage> GalaxyFlavorImages = new List<GameImage>();
  public static List<GalaxyFlavorImage> CurrentGalaxyFlavorImages = new List<GalaxyFlavorImage>();

  /// <summary>
  /// Accumulated drift positions, advanced by UpdateNonSim from the matching speed fields below and
  /// added to the starfield texture offsets in RenderStarfield.
  /// </summary>
  public static float GameStartX = 0f;
  public static float GameStartY = 0f;
  public static float Starfall2X = 0f;
  public static float Starfall2Y = 0f;
  public static float Starfall3X = 0f;
  public static float Starfall3Y = 0f;

  /// <summary>
  /// Drift speeds in units per second (UpdateNonSim multiplies them by smoothDeltaTime);
  /// RenderStarfield sets them from its seed on every call.
  /// </summary>
  public static float GameStartOffsetXAmount = 0f;
  public static float GameStartOffsetYAmount = 0f;
  public static float Starfall2OffsetXAmount = 0f;
  public static float Starfall2OffsetYAmount = 0f;
  public static float Starfall3OffsetXAmount = 0f;
  public static float Starfall3OffsetYAmount = 0f;

  /// <summary>
  /// Scan-line position in screen pixels, moved down by UpdateNonSim and reset to 0 well past the
  /// bottom.
  /// </summary>
  public static float GalaxyViewLineY = 0f;
  /// <summary>
  /// All four colors share one RGB and fade in alpha from 180 to 80; they are drawn as a trailing
  /// band, one line every 2 pixels.
  /// </summary>
  public static Color GalaxyViewLineColor1 = ColorMath.FromARGB(180, 44, 74, 80);
  public static Color GalaxyViewLineColor2 = ColorMath.FromARGB(120, 44, 74, 80);
  public static Color GalaxyViewLineColor3 = ColorMath.FromARGB(100, 44, 74, 80);
  public static Color GalaxyViewLineColor4 = ColorMath.FromARGB(80, 44, 74, 80);

  public static int LastStarfieldSeed = 0;

  /// <summary>
  /// Loads every image this class draws; the render methods index the arrays and fields filled
  /// here, so it has to be called before them.
  /// </summary>
  public static void Initialize()
  {
    StarfieldImages = new GameImage[30];
    NebulaImages = new GameImage[26];
    GalaxyViewCenters = new GameImage[8];

    string GalaxyViewDir = "Menu/GalaxyView/";
    // File names run StarsCenter1..StarsCenter8 (i + 1), while the array slots run 0..7.
    for (int i = 0; i < 8; i++)
    {
      GalaxyViewCenters[i] = Game.Instance.LoadImage(GalaxyViewDir + "StarsCenter" + (i + 1), Configuration.BaseImagePartSize);
    }

    GalaxyViewBorderN = Game.Instance.LoadImage(GalaxyViewDir + "StarsBorderN", Configuration.BaseImagePartSize);
    GalaxyViewBorderS = Game.Instance.LoadImage(GalaxyViewDir + "StarsBorderS", Configuration.BaseImagePartSize);
    GalaxyViewBorderE = Game.Instance.LoadImage(GalaxyViewDir + "StarsBorderE", Configuration.BaseImagePartSize);
    GalaxyViewBorderW = Game.Instance.LoadImage(GalaxyViewDir + "StarsBorderW", Configuration.BaseImagePartSize);
    GalaxyViewCornerNE = Game.Instance.LoadImage(GalaxyViewDir + "StarsCornerNE", Configuration.BaseImagePartSize);
    GalaxyViewCornerNW = Game.Instance.LoadImage(GalaxyViewDir + "StarsCornerNW", Configuration.BaseImagePartSize);
    GalaxyViewCornerSE = Game.Instance.LoadImage(GalaxyViewDir + "StarsCornerSE", Configuration.BaseImagePartSize);
    GalaxyViewCornerSW = Game.Instance.LoadImage(GalaxyViewDir + "StarsCornerSW", Configuration.BaseImagePartSize);

    // Panel pieces load at explicit sizes of 64 or 128, and the frame drawing in RenderGalaxyView
    // steps in 64-pixel increments, with a 74-pixel bottom band at the sides.
    PanelBorderN = Game.Instance.LoadImage(GalaxyViewDir + "TopBorderCenterN", 64);
    PanelBorderS = Game.Instance.LoadImage(GalaxyViewDir + "TopBorderCenterS", 128);
    PanelBorderE = Game.Instance.LoadImage(GalaxyViewDir + "TopBorderCenterE", 64);
    PanelCornerNE = Game.Instance.LoadImage(GalaxyViewDir + "TopBorderCornerNE", 64);
    PanelCornerNW = Game.Instance.LoadImage(GalaxyViewDir + "TopBorderCornerNW", 64);
    PanelCornerSE = Game.Instance.LoadImage(GalaxyViewDir + "TopBorderCornerSE", 128);
    PanelCornerSW = Game.Instance.LoadImage(GalaxyViewDir + "TopBorderCornerSW", 128);
    PanelBorderMetalN = Game.Instance.LoadImage(GalaxyViewDir + "TopBorderMetalN", 64);
    PanelBorderMetalCenter = Game.Instance.LoadImage(GalaxyViewDir + "TopBorderMetalCenter", 64);
    PanelBorderMetalS = Game.Instance.LoadImage(GalaxyViewDir + "TopBorderMetalS", 64);
    PanelBorderVentN = Game.Instance.LoadImage(GalaxyViewDir + "TopBorderVentN", Configuration.BaseImagePartSize);
    PanelBorderVentCenter = Game.Instance.LoadImage(GalaxyViewDir + "TopBorderVentCenter", Configuration.BaseImagePartSize);
    PanelBorderVentS = Game.Instance.LoadImage(GalaxyViewDir + "TopBorderVentS", Configuration.BaseImagePartSize);

    // Each entry's size becomes the image's ImageSize, which PopulateGalaxyFlavorImages uses as
    // spacing. Only the star uses AdditiveDouble; the rest take the Normal default.
    AddGalaxyFlavorImage("GalaxyView/Star", 5, ShaderType.AdditiveDouble);
    AddGalaxyFlavorImage("GalaxyView/AsteroidSmall/1", 16);
    AddGalaxyFlavorImage("GalaxyView/AsteroidSmall/2", 10);
    AddGalaxyFlavorImage("GalaxyView/AsteroidSmall/3", 10);
    AddGalaxyFlavorImage("GalaxyView/AsteroidSmall/4", 29);
    AddGalaxyFlavorImage("GalaxyView/AsteroidSmall/5", 16);
    AddGalaxyFlavorImage("GalaxyView/AsteroidSmall/6", 4);
    AddGalaxyFlavorImage("GalaxyView/AsteroidSmall/7", 4);
    AddGalaxyFlavorImage("GalaxyView/AsteroidSmall/8", 7);

    // File names are the bare indices, so Starfield/0..29 and Starfield/Nebula/0..25 line up with
    // the array slots.
    for (int i = 0; i < StarfieldImages.Length; i++)
    {
      StarfieldImages[i] = Game.Instance.LoadImage("Starfield/" + i, true);
    }//for i
    for (int i = 0; i < NebulaImages.Length; i++)
    {
      NebulaImages[i] = Game.Instance.LoadImage("Starfield/Nebula/" + i, true);
    }//for i
  }//Initialize

  /// <summary>
  /// Adds the image only when LoadImage returns non-null, so the list can hold fewer than nine
  /// entries; list order decides which image a random index picks.
  /// </summary>
  static void AddGalaxyFlavorImage(string ImageName, int SizeWidthHeight, ShaderType Shader = ShaderType.Normal)
  {
    GameImage Image = Game.Instance.LoadImage(ImageName, SizeWidthHeight);
    if (Image != null)
    {
      Image.PreferredShader = Shader;
      GalaxyFlavorImages.Add(Image);
    }
  }

  /// <summary>
  /// Rejection sampling: pick a random point and image, then keep it only if it clears every placed
  /// image, every planet and every planet link. The generator is seeded from MapRandomSeed, so the
  /// same seed and planets give the same layout. With no images loaded it returns before Clear,
  /// which leaves the previous layout in place.
  /// </summary>
  public static void PopulateGalaxyFlavorImages()
  {
    if (GalaxyFlavorImages.Count < 1)
      return;

    CurrentGalaxyFlavorImages.Clear();
    MersenneTwister R = new MersenneTwister(Game.Instance.MapRandomSeed);
    // Only rejections increment attempts. The loop stops after ImagesToPlace acceptances or 40000
    // rejections, whichever comes first.
    int attempts = 0; //effectively a way to "cap" the amount of time total spent trying to find new places
    GameImage TestImage = null;
    ZenmevelPoint TestLocation;
    bool BreakOutOfInlineLoop = false;
    // Target count comes from the seed; fewer images are placed when the attempt cap is reached
    // first.
    int ImagesToPlace = R.Next(40, 120);
    while (CurrentGalaxyFlavorImages.Count < ImagesToPlace && attempts < 40000)
    {
      BreakOutOfInlineLoop = false;
      // Candidate centers are in unscaled galaxy coordinates; RenderGalaxyView later divides them
      // by the galaxy scale factors.
      TestLocation = ZenmevelPoint.Create(R.Next(64, 1014), R.Next(64, 694));
      TestImage = GalaxyFlavorImages[R.Next(0, GalaxyFlavorImages.Count)];
      int edgeToEdgeDistance;
      foreach (GalaxyFlavorImage PreviouslyPlaced in CurrentGalaxyFlavorImages)
      {
        // Required gap is the placed image's Radius plus the candidate's full ImageSize. For
        // example, a placed radius of 16 and a candidate size of 10 reject any point closer than
        // about 26.
        edgeToEdgeDistance = PreviouslyPlaced.Radius + TestImage.ImageSize;
        // The threshold is also passed into the distance call; only a result above the threshold
        // counts as clear, and the loop moves on to the next placed image.
        if (Mat.ApproxDistanceBetweenPointsFast(PreviouslyPlaced.LocationCenter, TestLocation, edgeToEdgeDistance) > edgeToEdgeDistance)
          continue;

        attempts++;
        BreakOutOfInlineLoop = true;
        break;
      }//foreach
      if (BreakOutOfInlineLoop)
        continue;
      // Same clearance test against each planet's placement radius around its original center.
      foreach (Planet Planet in Game.Instance.planets)
      {
        edgeToEdgeDistance = Planet.GalaxyPlacementRadius + TestImage.ImageSize;
        if (Mat.ApproxDistanceBetweenPointsFast(Planet.GalaxyLocationOriginalCenter, TestLocation, edgeToEdgeDistance) > edgeToEdgeDistance)
          continue;

        attempts++;
        BreakOutOfInlineLoop = true;
        break;
      }//foreach
      if (BreakOutOfInlineLoop)
        continue;

      // Rejects the candidate when any planet link passes through a circle of DesiredImageSize
      // around it. A link listed from both ends is simply tested twice.
      foreach (Planet FromPlanet in Game.Instance.planets)
      {
        foreach (Planet ToPlanet in FromPlanet.LinkedPlanets)
        {
          if (Mat.LineIntersectsCircle(FromPlanet.GalaxyLocationOriginalCenter, ToPlanet.GalaxyLocationOriginalCenter, TestLocation, TestImage.DesiredImageSize))
          {
            attempts++;
            BreakOutOfInlineLoop = true;
            break;
          }//if test
        }
        // The inner break leaves only the link loop; the flag carries the rejection out to the
        // outer loops.
        if (BreakOutOfInlineLoop)
          break;
      }//foreach
      if (BreakOutOfInlineLoop)
        continue;

      // The shader is copied from the image's PreferredShader when the image is placed.
      CurrentGalaxyFlavorImages.Add(new GalaxyFlavorImage(TestImage, TestLocation, TestImage.PreferredShader));
    }//while
  }//PopulateGalaxyFlavorImages

  /// <summary>
  /// Must be called every frame for the scan line and starfield drift to move; all motion is scaled
  /// by Time.smoothDeltaTime.
  /// </summary>
  public static void UpdateNonSim()
  {
    // The line moves 580 pixels per second and resets only 1500 pixels past the bottom. With
    // height 1080 it is drawn up to 1088, then travels unseen to 2580, about 2.6 seconds, before
    // restarting at the top.
    GalaxyViewLineY += 580f * Time.smoothDeltaTime;
    if (GalaxyViewLineY > Game.Instance.ActualHeight + 1500)
      GalaxyViewLineY = 0f;

    GameStartX += GameStartOffsetXAmount * Time.smoothDeltaTime;
    GameStartY += GameStartOffsetYAmount * Time.smoothDeltaTime;
    // Each drift position snaps back to 0 once it passes ±2e9, which bounds its magnitude.
    if (GameStartX > 2000000000f || GameStartX < -2000000000f)
      GameStartX = 0f;
    if (GameStartY > 2000000000f || GameStartY < -2000000000f)
      GameStartY = 0f;

    Starfall2X += Starfall2OffsetXAmount * Time.smoothDeltaTime;
    Starfall2Y += Starfall2OffsetYAmount * Time.smoothDeltaTime;
    if (Starfall2X > 2000000000f || Starfall2X < -2000000000f)
      Starfall2X = 0f;
    if (Starfall2Y > 2000000000f || Starfall2Y < -2000000000f)
      Starfall2Y = 0f;

    Starfall3X += Starfall3OffsetXAmount * Time.smoothDeltaTime;
    Starfall3Y += Starfall3OffsetYAmount * Time.smoothDeltaTime;
    if (Starfall3X > 2000000000f || Starfall3X < -2000000000f)
      Starfall3X = 0f;
    if (Starfall3Y > 2000000000f || Starfall3Y < -2000000000f)
      Starfall3Y = 0f;
  }

  /// <summary>
  /// Re-seeds from MapRandomSeed on every call, so random center tiles repeat identically each
  /// frame. The lobby gets one extended-tiled center image across the screen; otherwise a grid of
  /// tiles is laid out with borders on the edges.
  /// </summary>
  public static void RenderGalaxyView(UnityRenderer R, bool IsForLobby)
  {
    MersenneTwister BasicRand = new MersenneTwister(Game.Instance.MapRandomSeed);

    // The grid step equals BaseImagePartSize, the size the tile images were loaded at.
    int CenterImageOffset = Configuration.BaseImagePartSize;
    if (IsForLobby)
    {
      GameImage CenterImage = GalaxyViewCenters[BasicRand.Next(0, GalaxyViewCenters.Length)];
      R.DrawImage(CenterImage, 0, 0, ColorMath.White, ShaderType.Normal, 0f, false, false, 0f, 0f, Game.Instance.ActualWidth, Game.Instance.ActualHeight, false, UVUseType.ExtendedTiled, DrawFrom.UpperLeftScreen);
    }//if IsForLobby
    else
    {

      bool isYForN = false;
      bool isYForS = false;
      bool isXForE = false;
      bool isXForW = false;

      GameImage GalaxyImageToUse = null;
      for (int y = 0; y < Game.Instance.ActualHeight; y += CenterImageOffset)
      {

        for (int x = 0; x < Game.Instance.ActualWidth; x += CenterImageOffset)
        {
          isYForN = y == 0;
          // The last row and column are the tiles that reach or pass the edge; they are snapped
          // back so they end flush. For example, width 1000 with step 128 makes x=896 the last
          // column, drawn at 872.
          isYForS = (y + CenterImageOffset) >= Game.Instance.ActualHeight;
          isXForE = (x + CenterImageOffset) >= Game.Instance.ActualWidth;
          isXForW = x == 0;

          // Corners win over edges, and north over south: if the height fits in one tile, row 0
          // counts as north.
          if (isYForN)
          {
            if (isXForE)
              GalaxyImageToUse = GalaxyViewCornerNE;
            else if (isXForW)
              GalaxyImageToUse = GalaxyViewCornerNW;
            else
              GalaxyImageToUse = GalaxyViewBorderN;
          }
          else if (isYForS)
          {
            if (isXForE)
              GalaxyImageToUse = GalaxyViewCornerSE;
            else if (isXForW)
              GalaxyImageToUse = GalaxyViewCornerSW;
            else
              GalaxyImageToUse = GalaxyViewBorderS;
          }
          else if (isXForE)
            GalaxyImageToUse = GalaxyViewBorderE;
          else if (isXForW)
            GalaxyImageToUse = GalaxyViewBorderW;
          else
            GalaxyImageToUse = GalaxyViewCenters[BasicRand.Next(0, GalaxyViewCenters.Length)];

          int xUse = x;
          int yUse = y;
          if (isXForE)
            xUse = Game.Instance.ActualWidth - CenterImageOffset;
          if (isYForS)
            yUse = Game.Instance.ActualHeight - CenterImageOffset;

          R.DrawImage(GalaxyImageToUse, xUse, yUse, ColorMath.White, ShaderType.Normal, 0f, DrawFrom.UpperLeftScreen);
        }//for x
      }//for y
    }//if not

    // Drawn only while the line is within 8 pixels of the screen; three fainter lines trail 2, 4
    // and 6 pixels above it.
    if (!Game.Instance.GameSettings.ReduceVisualStimulation && GalaxyViewLineY <= Game.Instance.ActualHeight + 8)
    {
      R.DrawLineHorizontal(0, Game.Instance.ActualWidth, Mathf.RoundToInt(GalaxyViewLineY), 0.5f, GalaxyViewLineColor1, DrawIn.ScreenUnits);
      R.DrawLineHorizontal(0, Game.Instance.ActualWidth, Mathf.RoundToInt(GalaxyViewLineY - 2), 0.5f, GalaxyViewLineColor2, DrawIn.ScreenUnits);
      R.DrawLineHorizontal(0, Game.Instance.ActualWidth, Mathf.RoundToInt(GalaxyViewLineY - 4), 0.5f, GalaxyViewLineColor3, DrawIn.ScreenUnits);
      R.DrawLineHorizontal(0, Game.Instance.ActualWidth, Mathf.RoundToInt(GalaxyViewLineY - 6), 0.5f, GalaxyViewLineColor4, DrawIn.ScreenUnits);
    }//if dont reduce vis stim

    ZenmevelPoint DrawAt;
    foreach (GalaxyFlavorImage Flavor in CurrentGalaxyFlavorImages)
    {
      // Galaxy coordinates divided by the galaxy scale factors give screen coordinates, and each
      // image is drawn centered there.
      DrawAt = ZenmevelPoint.Create((Flavor.LocationCenter.X / Game.Instance.WidthScaleFGalaxy).IntValue, (Flavor.LocationCenter.Y / Game.Instance.HeightScaleFGalaxy).IntValue);
      R.DrawImage(Flavor.Image, DrawAt.X, DrawAt.Y, Flavor.Shader, 0f, DrawFrom.CenterScreen);
    }//foreach

    // The frame is drawn after the flavor images, so it covers them near the edges.
    if (!IsForLobby)
    {
      // Top and bottom runs start at 64 and stop before width-64, leaving room for the corners.
      for (int x = 64; x < Game.Instance.ActualWidth - 64; x += 64)
      {
        R.DrawImage(PanelBorderN, x, 0, DrawFrom.UpperLeftScreen);
      }
      for (int x = 64; x < Game.Instance.ActualWidth - 64; x += 64)
      {
        R.DrawImage(PanelBorderS, x, Game.Instance.ActualHeight - 64, DrawFrom.UpperLeftScreen);
      }
      // The right edge stops before height-74, where the south corners begin.
      for (int y = 64; y < Game.Instance.ActualHeight - 74; y += 64)
      {
        R.DrawImage(PanelBorderE, Game.Instance.ActualWidth - 64, y, DrawFrom.UpperLeftScreen);
      }
      // The left column is a metal section that ends 25 pixels below the small-button window, then
      // a vent section down to the bottom band. With no small buttons, StartOfPanelLowerBorder
      // stays 0, the metal part is skipped and the vents start at 64.
      int StartOfPanelLowerBorder = 0;
      int y2 = 64;
      if(Game.Instance.GalaxySmallButtons.Count > 0)
        StartOfPanelLowerBorder = Mathf.RoundToInt(GameSmallButtonWindow.Instance.Bounds.yMax) + 25;
      if(StartOfPanelLowerBorder > 0)
      {
        R.DrawImage(PanelBorderMetalN, 0, y2, DrawFrom.UpperLeftScreen);
        y2 += 64;
        // Center pieces are drawn while the next one still fits; the cap is then placed to end
        // exactly at the boundary. With a boundary of 400, centers go at 128, 192, 256 and 320,
        // and the cap at 336 overlaps the last center.
        for (; y2 + 64 < StartOfPanelLowerBorder; y2 += 64)
        {
          R.DrawImage(PanelBorderMetalCenter, 0, y2, DrawFrom.UpperLeftScreen);
        }//for y2
        y2 = StartOfPanelLowerBorder - 64;
        R.DrawImage(PanelBorderMetalS, 0, y2, DrawFrom.UpperLeftScreen);

        y2 = StartOfPanelLowerBorder;
      }//if StartOfPanelLowerBorder

      R.DrawImage(PanelBorderVentN, 0, y2, DrawFrom.UpperLeftScreen);
      y2 += 64;
      // Same fill-then-flush pattern for the vents, ending at height-74.
      for (; y2 + 64 < Game.Instance.ActualHeight - 74; y2 += 64)
      {
        R.DrawImage(PanelBorderVentCenter, 0, y2, DrawFrom.UpperLeftScreen);
      }
      y2 = Game.Instance.ActualHeight - 74 - 64;
      R.DrawImage(PanelBorderVentS, 0, y2, DrawFrom.UpperLeftScreen);

      // Corners are drawn last so they cover the ends of the edge runs.
      R.DrawImage(PanelCornerNW, 0, 0, DrawFrom.UpperLeftScreen);
      R.DrawImage(PanelCornerNE, Game.Instance.ActualWidth - 64, 0, DrawFrom.UpperLeftScreen);
      R.DrawImage(PanelCornerSW, 0, Game.Instance.ActualHeight - 74, DrawFrom.UpperLeftScreen);
      R.DrawImage(PanelCornerSE, Game.Instance.ActualWidth - 64, Game.Instance.ActualHeight - 74, DrawFrom.UpperLeftScreen);

    }//if not for the lobby

  }//RenderGalaxyView

  /// <summary>
  /// Every random choice below comes from one generator seeded by Seed, so the order of Rand calls
  /// matters: adding or removing a call changes every later pick for the same seed. The call also
  /// sets the drift speeds that UpdateNonSim applies.
  /// </summary>
  public static void RenderStarfield(UnityRenderer R, int Seed, bool IsForGameStart)
  {
    LastStarfieldSeed = Seed;
    MersenneTwister Rand = new MersenneTwister(Seed);

    if (!Game.Instance.GameSettings.DisableStarfields)
    {
      // The negated viewport center gives parallax: layer two divides it by 230 and layer three by
      // 120. A center of 23000 therefore shifts them by -100 and about -191.7.
      float XOffsetUse = -Game.Instance.ViewportCenterX;
      float YOffsetUse = -Game.Instance.ViewportCenterY;
      // Re-rolls until at least one axis is nonzero, so the start drift is ±2800 per second on one
      // or both axes. This branch consumes random numbers only at game start, so later picks for
      // the same seed differ between the two modes.
      if (IsForGameStart)
      {
        do
        {
          int Selection = Rand.Next(0, 3);
          switch (Selection)
          {
            case 0: GameStartOffsetXAmount = -2800f; break;
            case 1: GameStartOffsetXAmount = 0f; break;
            case 2: GameStartOffsetXAmount = 2800f; break;
          }//switch
          Selection = Rand.Next(0, 3);
          switch (Selection)
          {
            case 0: GameStartOffsetYAmount = -2800f; break;
            case 1: GameStartOffsetYAmount = 0f; break;
            case 2: GameStartOffsetYAmount = 2800f; break;
          }//switch
        } while (GameStartOffsetXAmount == 0f && GameStartOffsetYAmount == 0f);
        XOffsetUse += GameStartX;
        YOffsetUse += GameStartY;
      }//if IsForGameStart

      // Layer two drifts along one axis at 1.2; layer three is re-rolled until its direction
      // differs from layer two's, though the two may be opposite.
      int SelectedOne = Rand.Next(0, 4);
      switch (SelectedOne)
      {
        case 0: Starfall2OffsetXAmount = -1.2f; Starfall2OffsetYAmount = 0f; break;
        case 1: Starfall2OffsetXAmount = 1.2f; Starfall2OffsetYAmount = 0f; break;
        case 2: Starfall2OffsetXAmount = 0f; Starfall2OffsetYAmount = -1.2f; break;
        case 3: Starfall2OffsetXAmount = 0f; Starfall2OffsetYAmount = 1.2f; break;
      }//switch


      int SelectedTwo = Rand.Next(0, 4);
      while (SelectedTwo == SelectedOne)
        SelectedTwo = Rand.Next(0, 4);

      switch (SelectedTwo)
      {
        case 0: Starfall3OffsetXAmount = -1.4f; Starfall3OffsetYAmount = 0f; break;
        case 1: Starfall3OffsetXAmount = 1.4f; Starfall3OffsetYAmount = 0f; break;
        case 2: Starfall3OffsetXAmount = 0f; Starfall3OffsetYAmount = -1.4f; break;
        case 3: Starfall3OffsetXAmount = 0f; Starfall3OffsetYAmount = 1.4f; break;
      }//switch


      // Base layer uses only a random offset and the Normal shader; the two drifting layers are
      // drawn over it additively.
      GameImage StarfieldImage = StarfieldImages[Rand.Next(0, StarfieldImages.Length)];

      float XOffsetUseF = Rand.Next(10, Starfield.NEBULA_BOUNDS_HEIGHT);
      float YOffsetUseF = Rand.Next(10, Starfield.NEBULA_BOUNDS_HEIGHT);
      R.DrawImage(StarfieldImage, 0, 0, ColorMath.White, ShaderType.Normal, 0f, false, false, XOffsetUseF, YOffsetUseF, Game.Instance.ActualWidth, Game.Instance.ActualHeight, false, UVUseType.ExtendedTiled);

      StarfieldImage = StarfieldImages[Rand.Next(0, StarfieldImages.Length)];
      // The sum is taken modulo ImageSize to keep the offset within one texture width. C# % keeps
      // the dividend's sign, so the offset can be negative. For example, -100 + 0 + 300 gives 200
      // % 512 = 200.
      XOffsetUseF = ((XOffsetUse / 230f) + Starfall2X + Rand.Next(10, Starfield.NEBULA_BOUNDS_HEIGHT)) % StarfieldImage.ImageSize;
      YOffsetUseF = ((YOffsetUse / 230f) + Starfall2Y + Rand.Next(10, Starfield.NEBULA_BOUNDS_HEIGHT)) % StarfieldImage.ImageSize;
      R.DrawImage(StarfieldImage, 0, 0, ColorMath.White, ShaderType.Additive, 0f, false, false, XOffsetUseF, YOffsetUseF, Game.Instance.ActualWidth, Game.Instance.ActualHeight, false, UVUseType.ExtendedTiled);

      StarfieldImage = StarfieldImages[Rand.Next(0, StarfieldImages.Length)];
      XOffsetUseF = ((XOffsetUse / 120f) + Starfall3X + Rand.Next(10, Starfield.NEBULA_BOUNDS_HEIGHT)) % StarfieldImage.ImageSize;
      YOffsetUseF = ((YOffsetUse / 120f) + Starfall3Y + Rand.Next(10, Starfield.NEBULA_BOUNDS_HEIGHT)) % StarfieldImage.ImageSize;
      R.DrawImage(StarfieldImage, 0, 0, ColorMath.White, ShaderType.Additive, 0f, false, false, XOffsetUseF, YOffsetUseF, Game.Instance.ActualWidth, Game.Instance.ActualHeight, false, UVUseType.ExtendedTiled);
    }//if allow starfields

    if (!Game.Instance.GameSettings.DisableNebulae)
    {
      Color[] ColorsToSel = new Color[2];
      // Each channel comes from Rand.Next(60, 256); the second color is derived from this one.
      Color ColorOne = ColorMath.FromRGB(Rand.Next(60, 256), Rand.Next(60, 256), Rand.Next(60, 256));
      ColorsToSel[0] = ColorOne;

      // Case 0 (default) rotates the channels, cases 1-3 swap them, 4-5 shift every channel below
      // the maximum, and 6-7 shift all three channels.
      switch (Rand.Next(0, 8))
      {
        case 1: ColorsToSel[1] = ColorMath.CreateColor(ColorOne.b, ColorOne.g, ColorOne.r, 1f); break;
        case 2: ColorsToSel[1] = ColorMath.CreateColor(ColorOne.b, ColorOne.r, ColorOne.g, 1f); break;
        case 3: ColorsToSel[1] = ColorMath.CreateColor(ColorOne.g, ColorOne.r, ColorOne.b, 1f); break;
        case 4:
        case 5: //similar shift between all of the color channels, so you'll have like light red/orange with red/pink next to it
          // Channels equal to the maximum stay fixed and the rest move together. For example,
          // (0.8, 0.4, 0.3) with a +0.1 shift becomes (0.8, 0.5, 0.4).
          float maxVal = ColorOne.r;
          if (ColorOne.g > maxVal)
            maxVal = ColorOne.g;
          if (ColorOne.b > maxVal)
            maxVal = ColorOne.b;

          {
            // The shift comes from Rand.Next(-80, 80) scaled from byte range into the 0..1 channel
            // range; each result is clamped to 0..1.
            float ShiftAmount = Rand.Next(-80, 80) / 255f;
            float ValueToUseOne = ColorOne.r;
            if (ValueToUseOne < maxVal)
            {
              ValueToUseOne += ShiftAmount;
              if (ValueToUseOne < 0f)
                ValueToUseOne = 0f;
              if (ValueToUseOne > 1f)
                ValueToUseOne = 1f;
            }
            float ValueToUseTwo = ColorOne.g;
            if (ValueToUseTwo < maxVal)
            {
              ValueToUseTwo += ShiftAmount;
              if (ValueToUseTwo < 0f)
                ValueToUseTwo = 0f;
              if (ValueToUseTwo > 1f)
                ValueToUseTwo = 1f;
            }//if g is not the maxval
            float ValueToUseThree = ColorOne.b;
            if (ValueToUseThree < maxVal)
            {
              ValueToUseThree += ShiftAmount;
              if (ValueToUseThree < 0f)
                ValueToUseThree = 0f;
              if (ValueToUseThree > 1f)
                ValueToUseThree = 1f;
            }//if b is not the maxval
            ColorsToSel[1] = ColorMath.CreateColor(ValueToUseOne, ValueToUseTwo, ValueToUseThree, 1f);
          }
          break;
        case 6:
        case 7: //higher and lower versions of the same hue basically
          {
            // Every channel moves by the same amount. For example, (0.8, 0.4, 0.3) with a -0.2
            // shift becomes (0.6, 0.2, 0.1).
            float ShiftAmount = Rand.Next(-80, 80) / 255f;
            float ValueToUseOne = ColorOne.r;
            ValueToUseOne += ShiftAmount;
            if (ValueToUseOne < 0f)
              ValueToUseOne = 0f;
            if (ValueToUseOne > 1f)
              ValueToUseOne = 1f;
            float ValueToUseTwo = ColorOne.g;
            ValueToUseTwo += ShiftAmount;
            if (ValueToUseTwo < 0f)
              ValueToUseTwo = 0f;
            if (ValueToUseTwo > 1f)
              ValueToUseTwo = 1f;
            float ValueToUseThree = ColorOne.b;
            ValueToUseThree += ShiftAmount;
            if (ValueToUseThree < 0f)
              ValueToUseThree = 0f;
            if (ValueToUseThree > 1f)
              ValueToUseThree = 1f;
            ColorsToSel[1] = ColorMath.CreateColor(ValueToUseOne, ValueToUseTwo, ValueToUseThree, 1f);
          }
          break;
        default:
          ColorsToSel[1] = ColorMath.CreateColor(ColorOne.g, ColorOne.b, ColorOne.r, 1f);
          break;
      }//switch

      // Both colors go through ReduceStaturation with the same amount before any nebula uses them.
      ColorsToSel[0] = ColorMath.ReduceStaturation(ColorsToSel[0], 100f);
      ColorsToSel[1] = ColorMath.ReduceStaturation(ColorsToSel[1], 100f);

      {
        int NebulaAmount = Rand.Next(4, 11);
        ShaderType NebulaShader;
        int Selected;
        // buffTime and buffTimeTwo cap the random top-left corner of the scatter area, at no less
        // than 200. With width 1920, minX falls in Rand.Next(-200, 1320). maxX is then capped at
        // 1820 and raised to at least minX+600.
        int buffTime = Game.Instance.ActualWidth + 200 - Starfield.NEBULA_BOUNDS_WIDTH;
        if (buffTime < 200)
          buffTime = 200;
        int buffTimeTwo = Game.Instance.ActualHeight + 200 - Starfield.NEBULA_BOUNDS_HEIGHT;
        if (buffTimeTwo < 200)
          buffTimeTwo = 200;

        int minX = Rand.Next(-200, buffTime);
        int maxX = minX + Starfield.NEBULA_BOUNDS_WIDTH;
        int minY = Rand.Next(-200, buffTimeTwo);
        int maxY = minY + Starfield.NEBULA_BOUNDS_HEIGHT;

        if (maxX > Game.Instance.ActualWidth - 100)
          maxX = Game.Instance.ActualWidth - 100;
        if (maxY > Game.Instance.ActualHeight - 100)
          maxY = Game.Instance.ActualHeight - 100;
        // Because the height bound is 500, the last check always leaves maxY at minY + 600.
        if (maxX < minX + 600)
          maxX = minX + 600;
        if (maxY < minY + 600)
          maxY = minY + 600;

        int junkConsume = 0;
        // Each nebula gets a random image, position, one of the two colors and a rotation;
        // Selected below 200 of 0..999 gives AdditiveDouble.
        for (int i = 0; i < NebulaAmount; i++)
        {
          Selected = Rand.Next(0, 1000);
          if (Selected < 200)
            NebulaShader = ShaderType.AdditiveDouble;
          else
            NebulaShader = ShaderType.Additive;

          R.DrawImage(NebulaImages[Rand.Next(0, NebulaImages.Length)], Rand.Next(minX, maxX), Rand.Next(minY, maxY), ColorsToSel[Rand.Next(0, ColorsToSel.Length)], NebulaShader, Rand.Next(0, 360), DrawFrom.UpperLeftScreen);

          // Draws and discards zero to two extra values; removing this would change every later
          // nebula for a given seed.
          junkConsume = Rand.Next(0, 3);
          for (int y = 0; y < junkConsume; y++)
          {
            Rand.Next();
          }
        }//for i
      }//allow nebulae render block
    }//if not disabled

    // Logos are drawn only while the run status is Running, on top of the background.
    if (Game.Instance.RunStatus == RunStatus.Running)
    {

      // When the vendor logo exists it sits 256 above the bottom, and the next logo sits 170 above
      // that. With height 1080 they land at 824 and 654; without the vendor logo the second lands
      // at 910.
      int logoPosY = Game.Instance.ActualHeight;
      if (Game.vendorLogo != null)
      {
        logoPosY = Game.Instance.ActualHeight - 256;
        R.DrawImage(Game.vendorLogo, Game.Instance.ActualWidth - 210, logoPosY, DrawFrom.UpperLeftScreen);
      }
      R.DrawImage(Game.zenmevelLogo, Game.Instance.ActualWidth - 210, logoPosY - 170, DrawFrom.UpperLeftScreen);

      int xPos = Game.Instance.ActualWidth - 405;
      int yPos = 5;
      R.DrawImage(Game.gameLogo, xPos, yPos, DrawFrom.UpperLeftScreen);
      yPos += 130;
      xPos += 10;
      // Slot 0 is skipped and null slots are ignored. A logo whose texture is not loaded is queued
      // and skipped without advancing yPos, so the logos below it move up until it loads.
      for (int i = 1; i < Game.ExpansionLogos.Length; i++)
      {
        GameImage ExpansionLogo = Game.ExpansionLogos[i];
        if (ExpansionLogo == null)
          continue;
        if (ExpansionLogo.Texture == null)
        {
          ExpansionLogo.QueueForLoading();
          continue;
        }//if not loaded yet
        R.DrawImage(ExpansionLogo, xPos, yPos, DrawFrom.UpperLeftScreen);
        yPos += 60;
      }//for i
    }//if the game is presently running
  }//Render


  /// <summary>
  /// One placed flavor image; Radius is taken from DesiredImageSize when the object is created and
  /// serves as its clearance in PopulateGalaxyFlavorImages.
  /// </summary>
  public class GalaxyFlavorImage
  {
    public ZenmevelPoint LocationCenter;
    public ShaderType Shader;
    public GameImage Image;
    public int Radius;
    public GalaxyFlavorImage(GameImage Image, ZenmevelPoint LocationCenter, ShaderType Shader)
    {
      this.Image = Image;
      this.Radius = Image.DesiredImageSize;
      this.LocationCenter = LocationCenter;
      this.Shader = Shader;
    }
  }//class
}//Starfield
