using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

/// <summary>
/// Core data structure for accessing data relating to player performance settings
/// </summary>
public class PerformanceModeData
{

    #region RunTime Data

    /// <summary>
    /// The stopwatch and frame count are static, so every mode shares them. Switching modes does
    /// not reset the measurement.
    /// </summary>
    private static Stopwatch swFrameTime = new Stopwatch();
    private static int frameCount = 0;

    #endregion

    #region Static Repository Data

    /// <summary>
    /// What is the program-defined default for Performance
    /// </summary>
    public static PerformanceMode Default = PerformanceMode.High;
    public static PerformanceModeData DefaultData = null;

    /// <summary>
    /// Dictionary for lookup access by Performance Mode
    /// </summary>
    public static readonly Dictionary<PerformanceMode, PerformanceModeData> Dictionary = new Dictionary<PerformanceMode, PerformanceModeData>();

    /// <summary>
    /// Ordered List of Performance Mode Data
    /// </summary>
    public static readonly List<PerformanceModeData> List = new List<PerformanceModeData>();

    /// <summary>
    /// Call this once per frame. After CyclesPerSecond frames it sets currentRunScale to 100000
    /// divided by the elapsed milliseconds, then restarts the timer. For example, 20 frames in 1000
    /// ms gives 100, and the same frames in 2000 ms give 50.
    /// </summary>
    public void UpdateTimesPerFrame()
    {
        if (swFrameTime.IsRunning == false)
        {
            swFrameTime.Start();
            frameCount = 0;
        }
        else
        {
            frameCount++;
            if (frameCount >= this.CyclesPerSecond)
            {
                currentRunScale = (1000f / swFrameTime.ElapsedMilliseconds);
                currentRunScale *= 100;
                frameCount = 0;
                swFrameTime.Reset();
                swFrameTime.Start();
            }
        }
    }

    /// <summary>
    /// Initialize Screen Data
    /// </summary>
    public static void Initialize()
    {
        //Setup data for all the PerformanceMode types
        PerformanceModeData dataItem;
        // Insane..ExtremelyLow must stay contiguous. Default must fall inside this range, or the
        // lookup below throws.
        for (PerformanceMode iCase = PerformanceMode.Insane; iCase <= PerformanceMode.ExtremelyLow; iCase++)
        {
            dataItem = new PerformanceModeData(iCase);
            List.Add(dataItem);
            Dictionary.Add(iCase, dataItem);
        }

        // DefaultData stays null until Initialize has run.
        DefaultData = Dictionary[Default];
    }

    #endregion


    #region Instance Data

    /// <summary>
    /// Core Data: The type of data this is
    /// </summary>
    public readonly PerformanceMode Mode;

    /// <summary>
    /// Core Descriptive Data: Text of the performance mode being described by this element
    /// </summary>
    public readonly string Text = string.Empty;

    /// <summary>
    /// Core Descriptive Data: Description Text of the performance mode being described by this element
    /// </summary>
    public readonly string Description = string.Empty;

    /// <summary>
    /// Core Configurable data: How many milliseconds are there in a single fixed round of logical processing
    /// </summary>
    public int CycleTime;

    /// <summary>
    /// Core Configurable data: How many seconds are there in a single fixed round of logical processing
    /// </summary>
    public float FixedDeltaTime;

    public float MaxDeltaTime;

    /// <summary>
    /// Core Configurable data: How many processing cycles to we complete each turn of the simulation
    /// </summary>
    public int BaseCyclesPerTurn;

    /// <summary>
    /// Core Configurable data: Attempted framerate
    /// </summary>
    public int TargetFramerate;

    /// <summary>
    /// Derivative fast access Preferences which are derived from the core values
    /// </summary>
    public int[] PlayerMoveSpeedTable = new int[1400];
    public int[] AIMoveSpeedTable = new int[1400];

    public int CyclesPerSecond;
    public int CyclesPerSecondQuarter;
    public int CyclesPerSecondTenth;
    public FInt PercentOfSecondPerFrame;
    public FInt ComparisonToFPS20;
    public double PercentOfSecondPerFrameDoubleNonSim;
    public float PercentOfSecondPerFrameFloatNonSim;
    public int FadeInSpeedPerFrame;
    public float GameSpeedIncreaseMultiplier;

    public float currentRunScale;


    /// <summary>
    /// Initialize all the derivitave Config Data from a core dataset
    /// </summary>
    /// <param name="Mode"></param>
    public PerformanceModeData(PerformanceMode Mode)
    {
        this.Mode = Mode;

        // GetValueOnce takes keys built from the enum name, such as "PM_High" and
        // "PM_High_Description".
        Text = Language.Current.GetValueOnce("PM_" + this.Mode);

        Description = Language.Current.GetValueOnce("PM_" + this.Mode + "_Description");

        switch (this.Mode)
        {
            case PerformanceMode.Insane:
                this.CycleTime = 17;
                this.FixedDeltaTime = (float)CycleTime / 1000;
                this.MaxDeltaTime = this.FixedDeltaTime * 1.8f;
                this.BaseCyclesPerTurn = 10;
                this.TargetFramerate = 100;
                break;
            case PerformanceMode.VeryHigh:
                this.CycleTime = 33;
                this.FixedDeltaTime = (float)CycleTime / 1000;
                this.MaxDeltaTime = this.FixedDeltaTime * 1.8f;
                this.BaseCyclesPerTurn = 3;
                this.BaseCyclesPerTurn = 6;
                this.TargetFramerate = 60;
                break;
            case PerformanceMode.High:
                this.CycleTime = 50;
                this.FixedDeltaTime = (float)CycleTime / 1000;
                this.MaxDeltaTime = this.FixedDeltaTime * 1.2f;
                this.BaseCyclesPerTurn = 4;
                this.TargetFramerate = 40;
                break;
            case PerformanceMode.Average:
                // Integer division truncates. 1000/15 gives CycleTime 66, so FixedDeltaTime is
                // 0.066 rather than exactly 1/15.
                this.CycleTime = (int)(1000);
                this.CycleTime /= 15;
                this.FixedDeltaTime = (float)CycleTime / 1000;
                this.MaxDeltaTime = this.FixedDeltaTime * 1.2f;
                this.BaseCyclesPerTurn = 3;
                this.TargetFramerate = 30;
                break;
            case PerformanceMode.Low:
                this.CycleTime = (int)(1000);
                this.CycleTime /= 12;
                this.FixedDeltaTime = (float)CycleTime / 1000;
                this.MaxDeltaTime = this.FixedDeltaTime * 1.2f;
                this.BaseCyclesPerTurn = 3;
                this.TargetFramerate = 25;
                break;
            case PerformanceMode.VeryLow:
                this.CycleTime = (int)(1000);
                this.CycleTime /= 9;
                this.FixedDeltaTime = (float)CycleTime / 1000;
                this.MaxDeltaTime = this.FixedDeltaTime * 1.2f;
                this.BaseCyclesPerTurn = 2;
                this.TargetFramerate = 22;
                break;
            case PerformanceMode.ExtremelyLow:
                this.CycleTime = (int)(1000);
                this.CycleTime /= 6;
                this.FixedDeltaTime = (float)CycleTime / 1000;
                this.MaxDeltaTime = this.FixedDeltaTime * 1.2f;
                this.BaseCyclesPerTurn = 2;
                this.TargetFramerate = 18;
                break;
        }

        // This is an integer number of cycles per second. High gives 1000/50 = 20, so the quarter
        // is 5 and the tenth is 2. Insane gives about 58, and Average gives about 15.
        this.CyclesPerSecond = (1000 / (FInt)CycleTime).IntValue;
        this.CyclesPerSecondQuarter = this.CyclesPerSecond / 4;
        this.CyclesPerSecondTenth = this.CyclesPerSecond / 10;
        this.PercentOfSecondPerFrame = (FInt)1 / (FInt)this.CyclesPerSecond;
        // The fraction of a second per frame has a floor. High gives 1/20 = 0.05 before the floor
        // is applied.
        if (PercentOfSecondPerFrame < FInt.FromParts(0, 10))
            this.PercentOfSecondPerFrame = FInt.FromParts(0, 10);

        // This scales against a 20-cycle baseline. High gives 1, and Insane gives about 0.34, so
        // per-step movement shrinks as cycles per second rise.
        this.ComparisonToFPS20 = (FInt)20 / (FInt)this.CyclesPerSecond;

        this.FadeInSpeedPerFrame = (255 * (FInt.FromParts(1, 300) / (FInt)this.CyclesPerSecond)).IntValue;
        // Fading never goes slower than 2 alpha steps per frame.
        if (FadeInSpeedPerFrame < 2)
            FadeInSpeedPerFrame = 2;

        // For example, High gives (0.05 - 0.002) / 10 = 0.0048.
        GameSpeedIncreaseMultiplier = (FixedDeltaTime - 0.002f) / 10;


        int iTemp = 0;
        // Entry n is the player move distance per frame for speed n, which is n times
        // ComparisonToFPS20 times 2. Any nonzero speed moves at least 1. For example, Insane at
        // speed 3 gives 3 × 0.34 × 2 = about 2.
        for (int iStep = 0; iStep < PlayerMoveSpeedTable.Length; iStep++)
        {
            iTemp = ((iStep * ComparisonToFPS20) * 2).IntValue;
            if ((iStep > 0) && (iTemp < 1))
                iTemp = 1;
            PlayerMoveSpeedTable[iStep] = iTemp;
        }

        // The AI table uses the same formula without the ×2, with the same minimum of 1. For
        // example, Insane at speed 1 gives 0.34, which is raised to 1.
        for (int iStep = 0; iStep < AIMoveSpeedTable.Length; iStep++)
        {
            iTemp = (iStep * ComparisonToFPS20).IntValue;
            if ((iStep > 0) && (iTemp < 1))
                iTemp = 1;
            AIMoveSpeedTable[iStep] = iTemp;
        }
    }

    #endregion
}
