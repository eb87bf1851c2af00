using System;
using System.Collections.Generic;

/// <summary>
/// Static Class to store references for all Category of optional ship styles
/// </summary>
public class OptionalShipCategoryData
{

    #region Static Repository Data

    /// <summary>
    /// Dictionary for lookup access this Data
    /// </summary>
    public static readonly Dictionary<OptionalShipCategory, OptionalShipCategoryData> Dictionary = new Dictionary<OptionalShipCategory, OptionalShipCategoryData>();

    /// <summary>
    /// Ordered List of optional ship categories
    /// </summary>
    public static readonly List<OptionalShipCategoryData> List = new List<OptionalShipCategoryData>();

    /// <summary>
    /// Initialize Screen Data
    /// </summary>
    public static void Initialize()
    {
        //Get All the optional ship categories
        OptionalShipCategoryData entry;
        // Covers every value from Cloaking up to the Length sentinel. Cloaking must stay first.
        for (OptionalShipCategory iCase = OptionalShipCategory.Cloaking; iCase < OptionalShipCategory.Length; iCase++)
        {
            entry = new OptionalShipCategoryData(iCase);
            List.Add(entry);
            // Add throws on a second Initialize call, because this class has no guard flag.
            Dictionary.Add(iCase, entry);
        }
    }

    #endregion

    #region Instance Data

    /// <summary>
    /// Core data describing the option that is being described by this Data Object
    /// </summary>
    public readonly OptionalShipCategory Category = OptionalShipCategory.Cloaking;

    /// <summary>
    /// Core data: Text Name of option
    /// </summary>
    public readonly string Text = string.Empty;

    /// <summary>
    /// Core data: Detailed description of the option
    /// </summary>
    public readonly string Description = string.Empty;

    /// <summary>
    /// The keys come from the enum name with "T" and "N" prefixes: Cloaking gives "TCloaking" and
    /// "NCloaking".
    /// </summary>
    public OptionalShipCategoryData(OptionalShipCategory Category)
    {
        this.Category = Category;
        this.Text = Language.Current.GetValue("T" + Category.ToString());
        this.Description = Language.Current.GetValue("N" + Category.ToString());
    }

    #endregion

}
