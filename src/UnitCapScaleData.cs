using System;
using System.Collections.Generic;

/// <summary>
/// Core data structure for accessing data relating to navallimit
/// </summary>
public class UnitCapScaleData
{

    /// <summary>
    /// The default value for the unit cap scale
    /// </summary>
    public static UnitCapScaleType Default = UnitCapScaleType.Normal;
    /// <summary>
    /// DefaultData is null until Initialize runs. Default must be in the Low..High range.
    /// </summary>
    public static UnitCapScaleData DefaultData = null;

    /// <summary>
    /// The value for the unit cap scale when the option is set to high
    /// </summary>
    public static UnitCapScaleType Highest = UnitCapScaleType.High;

    /// <summary>
    /// Dictionary for lookup access by Unit Cap Type
    /// </summary>
    public static readonly Dictionary<UnitCapScaleType, UnitCapScaleData> Dictionary = new Dictionary<UnitCapScaleType, UnitCapScaleData>();

    /// <summary>
    /// Ordered List of Unit Cap Data
    /// </summary>
    public static readonly List<UnitCapScaleData> List = new List<UnitCapScaleData>();

    /// <summary>
    /// Initialize Screen Data
    /// </summary>
    public static void Initialize()
    {
        //Setup data for all the UnitCap types
        UnitCapScaleData dataItem;
        // Low..High must stay contiguous. Calling Initialize twice throws in Dictionary.Add.
        for (UnitCapScaleType iCase = UnitCapScaleType.Low; iCase <= UnitCapScaleType.High; iCase++)
        {
            dataItem = new UnitCapScaleData(iCase);
            List.Add(dataItem);
            Dictionary.Add(iCase, dataItem);
        }

        DefaultData = Dictionary[Default];
    }


    #region Instance Data

    /// <summary>
    /// Core Data: The type of data this is
    /// </summary>
    public readonly UnitCapScaleType Type = UnitCapScaleType.Normal;

    /// <summary>
    /// Core Descriptive Data: Description Text of the UnitCap being described by this element
    /// </summary>
    public readonly string Text = string.Empty;

    /// <summary>
    /// Core Descriptive Data: Descriptiong Text of the UnitCap being described by this element
    /// </summary>
    public readonly string Description = string.Empty;

    /// <summary>
    /// Core Configurable data: What is the maximum number of fleet space units the computer can hold in a stack (Wave Processing)
    /// </summary>
    public int WaveFleetShipCap = 2000;

    /// <summary>
    /// Core Configurable data: What is the maximum number of starship space units the computer can hold in a stack (Wave Processing)
    /// </summary>
    public int WaveStarhipCap = 6;
    /// <summary>
    /// Types without a case in the constructor keep these High-level field defaults.
    /// </summary>
    public int BarracksMin = 250;
    public int BarracksMax = 1200;

    /// <summary>
    /// Core Configurable data: How many units are we allowed to build per post on a planet
    /// </summary>
    public int AIShipCapPerPost = 150;

    /// <summary>
    /// Core Configurable data: What is the minimum number of ships the computer is allowed to build this game
    /// </summary>
    public int AIShipCapMinimum = 200;

    /// <summary>
    /// Core Configurable data: What is the maximum number of ships the computer it allowed to build this game
    /// </summary>
    public int AIShipCapMaxNormal = 1000;

    /// <summary>
    /// Core Configurable data: What is the maximum number of ships the computer it allowed to build this game
    /// </summary>
    public int AIShipCapMaxCoreOrHome = 1300;

    /// <summary>
    /// Core Configurable data: Scale modifier to the unit and cold storage limits for the AI
    /// </summary>
    public FInt AIShipCountScale = Mat.One;

    /// <summary>
    /// Derivative Preferences which are derived from the core values
    /// </summary>
    public int AIShipCapMaxNormal2x = 2000;
    public int AIShipCapMaxCoreOrHome2x = 2600;
    public FInt AIShipCapAbnormalScale = Mat.One;
    public int MaxColdStorageCountNormal10 = 1300;
    public int MaxColdStorageCountHomeCore10 = 2600;
    public int MaxColdStorageCountNormal9 = 1500;
    public int MaxColdStorageCountHomeCore9 = 2700;
    public int MaxColdStorageCountNormal8 = 1500;
    public int MaxColdStorageCountHomeCore8 = 2800;
    public int MaxColdStorageCountNormal7 = 1400;
    public int MaxColdStorageCountHomeCore7 = 2700;
    public int MaxColdStorageCountNormal6 = 1500;
    public int MaxColdStorageCountHomeCore6 = 2800;
    public int MaxColdStorageCountNormal5 = 1800;
    public int MaxColdStorageCountHomeCore5 = 3000;
    public int MaxColdStorageCountNormalBase = 2300;
    public int MaxColdStorageCountHomeCoreBase = 3300;

    /// <summary>
    /// Initialize all the derivitave Config Data from a core dataset
    /// </summary>
    /// <param name="Type"></param>
    public UnitCapScaleData(UnitCapScaleType Type)
    {
        this.Type = Type;
        this.Text = Language.Current.GetValue("UnitCapScaleType_Text_" + Type.ToString());
        this.Description = Language.Current.GetValue("UnitCapScaleType_Description_" + Type.ToString());

        switch (this.Type)
        {
            case UnitCapScaleType.High:
                this.WaveFleetShipCap = 2000;
                this.WaveStarhipCap = 12;
                this.BarracksMin = 250;
                this.BarracksMax = 1200;
                this.AIShipCapPerPost = 150;
                this.AIShipCapMinimum = 200;
                this.AIShipCapMaxNormal = 1000;
                this.AIShipCapMaxCoreOrHome = 1300;
                this.AIShipCountScale = Mat.One;
                break;
            case UnitCapScaleType.Normal:
                this.WaveFleetShipCap = 1000;
                this.WaveStarhipCap = 6;
                this.BarracksMin = 200;
                this.BarracksMax = 1000;
                this.AIShipCapPerPost = 100;
                this.AIShipCapMinimum = 200;
                this.AIShipCapMaxNormal = 700;
                this.AIShipCapMaxCoreOrHome = 1000;
                this.AIShipCountScale = ((FInt)500 / (FInt)1000);
                break;
            case UnitCapScaleType.Low:
                this.WaveFleetShipCap = 500;
                this.WaveStarhipCap = 3;
                this.BarracksMin = 150;
                this.BarracksMax = 800;
                this.AIShipCapPerPost = 75;
                this.AIShipCapMinimum = 200;
                this.AIShipCapMaxNormal = 500;
                this.AIShipCapMaxCoreOrHome = 800;
                this.AIShipCountScale = ((FInt)250 / (FInt)1000);
                break;
        }

        // The doubled caps are stored ready for use. Normal gives 700 + 700 = 1400, and Low gives
        // 1000.
        AIShipCapMaxNormal2x = this.AIShipCapMaxNormal + this.AIShipCapMaxNormal;
        AIShipCapMaxCoreOrHome2x = this.AIShipCapMaxCoreOrHome + this.AIShipCapMaxCoreOrHome;

        //If we are NOT the highest option, then we should normalize the limit fractions for the AI, based on the suggested caps. This is because those Max/Min values don't take into account the fact that non High levels have a space cap.
        //For instance, the Normal level has a lower space cap; with the limits tuned for High, the AI would run cripplingly low on cold storage. To try and balance that, we scale the cold storage limits down by the same ratio.
        if (this.Type != UnitCapScaleType.High)
        {
            // The scale is the normal AI cap over 1000: Normal gives 0.7 and Low gives 0.5. Every
            // cold-storage limit below is multiplied by it, so the order matters. Each field must
            // still hold its High default when it is scaled here. For example, Normal10 = 1300 ×
            // 0.7 = 910, and under Low it is 650.
            AIShipCapAbnormalScale = (FInt)AIShipCapMaxNormal / (FInt)1000;
            MaxColdStorageCountNormal10 = (AIShipCapAbnormalScale * MaxColdStorageCountNormal10).IntValue;
            MaxColdStorageCountHomeCore10 = (AIShipCapAbnormalScale * MaxColdStorageCountHomeCore10).IntValue;
            MaxColdStorageCountNormal9 = (AIShipCapAbnormalScale * MaxColdStorageCountNormal9).IntValue;
            MaxColdStorageCountHomeCore9 = (AIShipCapAbnormalScale * MaxColdStorageCountHomeCore9).IntValue;
            MaxColdStorageCountNormal8 = (AIShipCapAbnormalScale * MaxColdStorageCountNormal8).IntValue;
            MaxColdStorageCountHomeCore8 = (AIShipCapAbnormalScale * MaxColdStorageCountHomeCore8).IntValue;
            MaxColdStorageCountNormal7 = (AIShipCapAbnormalScale * MaxColdStorageCountNormal7).IntValue;
            MaxColdStorageCountHomeCore7 = (AIShipCapAbnormalScale * MaxColdStorageCountHomeCore7).IntValue;
            MaxColdStorageCountNormal6 = (AIShipCapAbnormalScale * MaxColdStorageCountNormal6).IntValue;
            MaxColdStorageCountHomeCore6 = (AIShipCapAbnormalScale * MaxColdStorageCountHomeCore6).IntValue;
            MaxColdStorageCountNormal5 = (AIShipCapAbnormalScale * MaxColdStorageCountNormal5).IntValue;
            MaxColdStorageCountHomeCore5 = (AIShipCapAbnormalScale * MaxColdStorageCountHomeCore5).IntValue;
            MaxColdStorageCountNormalBase = (AIShipCapAbnormalScale * MaxColdStorageCountNormalBase).IntValue;
            MaxColdStorageCountHomeCoreBase = (AIShipCapAbnormalScale * MaxColdStorageCountHomeCoreBase).IntValue;
        }

    }

    #endregion
}
