/*
 * Caches circle images for a fixed set of radii and holds the shared animation values used to draw
 * them. Initialize must run first: it records whether the game runs without a UI, builds one
 * Circle per listed radius into Sizes, and, when there is a UI, takes the range images from the
 * 512 entry. UpdateCircleRotationNonSim advances, each frame and from elapsed real time, the
 * rotation angles, a bouncing offset, several wrapping scroll offsets and an alternating color
 * flag. The render methods draw an instance's cached image at a center point, spun by one shared
 * angle.
 */
using System.Collections.Generic;

public class Circle
{
    #region statics

    public static GameImage RangeImage;
    public static GameImage RangeImageFilled;

    /// <summary>
    /// Keyed by radius. Initialize fills Sizes; NonStandardSizes is not filled here.
    /// </summary>
    public static Dictionary<int, Circle> Sizes = new Dictionary<int, Circle>();
    public static Dictionary<int, Circle> NonStandardSizes = new Dictionary<int, Circle>();

    /// <summary>
    /// Read by the constructor, so Initialize sets it before creating any Circle.
    /// </summary>
    public static bool IsUILess = false;

    public int Radius;
    public int ImageSize;

    public GameImage Image;
    public GameImage ImageFill;
    public GameImage ImageStealth;
    public GameImage ImageForce;

    public bool CanDrawLobby = false;

    public int InscriptionOffset;
    public int InscriptionOffsetFromCenter;
    public int InscriptionDoubleOffset;

    /// <summary>
    /// Inscription values are derived from the radius: radius 20 with offset 6 gives 14 from the
    /// center and a double offset of 12.
    /// </summary>
    public Circle(int Radius, int ImageSize, bool HasStealth, int InscriptionOffset)
    {
        this.Radius = Radius;
        this.InscriptionOffset = InscriptionOffset;
        this.InscriptionOffsetFromCenter = Radius - InscriptionOffset;
        this.InscriptionDoubleOffset = this.InscriptionOffset + this.InscriptionOffset;

        // Images load only for a positive ImageSize when running with a UI; otherwise ImageSize
        // stays 0 and every image field stays null.
        if (ImageSize > 0 && !IsUILess)
        {
            this.ImageSize = ImageSize;
            this.Image = Game.Instance.LoadImage("Circles/" + Radius, ImageSize);
            this.ImageFill = Game.Instance.LoadImage("Circles/" + Radius + "Fill", ImageSize);
            // Both the stealth and the force images depend on HasStealth and are loaded from paths
            // such as "Circles/20Stealth" and "Circles/20Force".
            if (HasStealth)
                this.ImageStealth = Game.Instance.LoadImage("Circles/" + Radius + "Stealth", ImageSize);
            if (HasStealth)
                this.ImageForce = Game.Instance.LoadImage("Circles/" + Radius + "Force", ImageSize);
        }
    }

    public static void Initialize(bool UILess)
    {
        IsUILess = UILess;

        // Entries built with size -1 keep only their radius and inscription values and have no
        // images to render.
        Sizes[4] = new Circle(4, -1, false, 1);
        Sizes[5] = new Circle(5, -1, false, 1);
        Sizes[7] = new Circle(7, -1, false, 2);
        Sizes[10] = new Circle(10, 32, true, 2);
        Sizes[16] = new Circle(16, -1, false, 4);
        Sizes[20] = new Circle(20, 64, true, 6);
        Sizes[25] = new Circle(25, -1, false, 4);
        Sizes[29] = new Circle(29, -1, false, 3);
        Sizes[30] = new Circle(30, 64, true, 3);
        Sizes[34] = new Circle(34, -1, false, 5);
        Sizes[40] = new Circle(40, 128, true, 6);
        Sizes[60] = new Circle(60, 128, true, 10);
        Sizes[70] = new Circle(70, -1, false, 11);
        Sizes[80] = new Circle(80, 256, true, 12);
        Sizes[100] = new Circle(100, 256, true, 16);
        Sizes[110] = new Circle(110, -1, false, 18);
        Sizes[120] = new Circle(120, 256, true, 20);
        Sizes[130] = new Circle(130, -1, false, 22);
        Sizes[256] = new Circle(256, 512, true, 47);
        Sizes[384] = new Circle(384, 1024, true, 60);
        Sizes[512] = new Circle(512, 1024, true, 78);

        if (!IsUILess)
        {
            // The range images reuse the 512-radius circle, so they stay null when running without
            // a UI.
            RangeImageFilled = Sizes[512].ImageFill;

            RangeImage = Sizes[512].Image;
        }
    }

    public static FInt Offset50NonSim = Mat.Zero;
    public static bool IsOffset50NonSimUp = true;

    public static FInt Rotation = Mat.Zero;
    private static FInt rotationDegreesNonSim = Mat.Zero;
    private static FInt inverseRotationDegreesNonSim = Mat.Zero;
    private static FInt inverseRotationDegreesNonSim2 = Mat.Zero;
    public static float RotationDegreesFloatNonSim = 0;
    public static float InverseRotationDegreesFloatNonSim = 0;
    public static float InverseRotationDegreesFloatNonSim2 = 0;

    public static float Offset64FastNonSim = 0;
    public static float Offset32FastNonSim = 0;
    public static float Offset32MediumNonSim = 0;
    public static float Offset32SlowNonSim = 0;
    public static float Offset8SlowNonSim = 0;

    public static bool UseAltColorForBuilding = false;
    /// <summary>
    /// UseAltColorForBuilding follows this counter: it is true whenever Update returns 1 or more.
    /// </summary>
    private static Counter useAltCounter = new Counter(3f, 0, 2, false, true);

    public static void UpdateCircleRotationNonSim()
    {
        // Increments scale with real frame time: 5.7 and 1.1 degrees per second for the two
        // rotation speeds and 100 units per second for the bouncing offset, so at 0.02 s per frame
        // the main angle moves 0.114 degrees.
        FInt incrementNonSim = FInt.CreateFromDoubleNonSim(5.7f * Game.Instance.RealDeltaTime);

        FInt incrementNonSim2 = FInt.CreateFromDoubleNonSim(1.1f * Game.Instance.RealDeltaTime);

        FInt incrementNonSim3 = FInt.CreateFromDoubleNonSim(100f * Game.Instance.RealDeltaTime);

        rotationDegreesNonSim += incrementNonSim;
        // Wrapping resets the angle to exactly 0 or 360 rather than carrying the excess over.
        if (rotationDegreesNonSim > 360)
            rotationDegreesNonSim = Mat.Zero;
        inverseRotationDegreesNonSim -= incrementNonSim;
        if (inverseRotationDegreesNonSim < Mat.Zero)
            inverseRotationDegreesNonSim = 360;
        inverseRotationDegreesNonSim2 -= incrementNonSim2;
        if (inverseRotationDegreesNonSim2 < Mat.Zero)
            inverseRotationDegreesNonSim2 = 360;
        RotationDegreesFloatNonSim = rotationDegreesNonSim.ToFloatNonSim();
        InverseRotationDegreesFloatNonSim = inverseRotationDegreesNonSim.ToFloatNonSim();
        InverseRotationDegreesFloatNonSim2 = inverseRotationDegreesNonSim2.ToFloatNonSim();

        // Offset50NonSim bounces between 0 and 40. At 100 units per second each direction takes
        // 0.4 s, and the value is clamped at each end where the direction flips.
        int toTravel = 40;
        if (IsOffset50NonSimUp)
        {
            Offset50NonSim += incrementNonSim3;
            if (Offset50NonSim > toTravel)
            {
                Offset50NonSim = (FInt)toTravel;
                IsOffset50NonSimUp = false;
            }
        }
        else
        {
            Offset50NonSim -= incrementNonSim3;
            if (Offset50NonSim < 0)
            {
                Offset50NonSim = Mat.Zero;
                IsOffset50NonSimUp = true;
            }
        }

        // These offsets use Unity's smoothed delta time instead of RealDeltaTime and wrap by
        // subtraction; at 256 per second the 64 offset wraps four times a second.
        Offset64FastNonSim += 256 * UnityEngine.Time.smoothDeltaTime;
        while (Offset64FastNonSim > 64)
            Offset64FastNonSim -= 64;

        Offset32FastNonSim += 256 * UnityEngine.Time.smoothDeltaTime;
        while (Offset32FastNonSim > 32)
            Offset32FastNonSim -= 32;

        Offset32MediumNonSim += 132 * UnityEngine.Time.smoothDeltaTime;
        while (Offset32MediumNonSim > 32)
            Offset32MediumNonSim -= 32;

        Offset32SlowNonSim += 68 * UnityEngine.Time.smoothDeltaTime;
        while (Offset32SlowNonSim > 32)
            Offset32SlowNonSim -= 32;

        Offset8SlowNonSim += 16 * UnityEngine.Time.smoothDeltaTime;
        while (Offset8SlowNonSim > 8)
            Offset8SlowNonSim -= 8;

        if (useAltCounter.Update() >= 1)
            UseAltColorForBuilding = true;
        else
            UseAltColorForBuilding = false;
    }
    #endregion

    #region renders

    public void RenderForce(UnityRenderer R, ZenmevelPoint Center, UnityEngine.Color Diffuse, DrawFrom DrawFrom)
    {
        // Every render method draws at the given center and rotates by the shared
        // RotationDegreesFloatNonSim, so all circles spin in step.
        R.DrawImage(ImageForce, Center.X, Center.Y, Diffuse, ShaderType.Normal, RotationDegreesFloatNonSim, DrawFrom);
    }

    public void RenderStealth(UnityRenderer R, ZenmevelPoint Center, UnityEngine.Color Diffuse, DrawFrom DrawFrom)
    {
        R.DrawImage(ImageStealth, Center.X, Center.Y, Diffuse, ShaderType.Normal, RotationDegreesFloatNonSim, DrawFrom);
    }

    public void Render(UnityRenderer R, ZenmevelPoint Center, UnityEngine.Color Diffuse, bool IsFilled, DrawFrom DrawFrom)
    {
        // IsFilled selects the fill image instead of the outline image.
        R.DrawImage(IsFilled ? ImageFill : Image, Center.X, Center.Y, Diffuse, ShaderType.Normal, RotationDegreesFloatNonSim, DrawFrom);
    }

    public void RenderScaled(UnityRenderer R, ZenmevelPoint Center, UnityEngine.Color Diffuse, bool IsFilled, float Scale, DrawFrom DrawFrom)
    {
        R.DrawImageScaled(IsFilled ? ImageFill : Image, Center.X, Center.Y, Diffuse, ShaderType.Normal, RotationDegreesFloatNonSim, Scale, DrawFrom);
    }
    #endregion
}
