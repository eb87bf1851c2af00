using System;

/// <summary>
/// Static Class to store references for all key binding options
/// </summary>
public class KeyBindData
{
    /// <summary>
    /// Indexed directly by the enum's integer value. The size comes from the Length sentinel, so
    /// every value below Length has a slot.
    /// </summary>
    private static readonly KeyBindData[] internalArray = new KeyBindData[(int)KeyBind.Length];

    #region Instance Data

    /// <summary>
    /// Core data describing the option that is being described by this Data Object
    /// </summary>
    public readonly KeyBind Bind;

    /// <summary>
    /// Core data: Text Name
    /// </summary>
    public readonly string Name = string.Empty;

    /// <summary>
    /// Core data: Description
    /// </summary>
    public readonly string Description = string.Empty;

    public KeyBindData(KeyBind Bind)
    {
        this.Bind = Bind;

        // None gets empty text and needs no localization keys.
        if (Bind == KeyBind.None)
        {
            this.Name = string.Empty;
            this.Description = string.Empty;
            return;
        }

        string bindString = Bind.ToString();
        // Everything from "_UKB" onward is dropped, so "X_UKB..." shares the localized text of
        // "X".
        int index = bindString.IndexOf("_UKB");

        string nameKey;
        if (index >= 0)
        {
            nameKey = bindString.Substring(0, index);
        }
        else
        {
            nameKey = bindString;
        }

        this.Name = Language.Current.GetValueOnce("KeyBind_Name_" + nameKey);
        this.Description = Language.Current.GetValueOnce("KeyBind_Description_" + nameKey);
    }

    #endregion

    #region Static Repository Data & Initialization

    /// <summary>
    /// Initialize Static options for key bindings
    /// </summary>
    public static void Initialize()
    {
        // This loop fills every slot, None included. Calling Initialize again replaces the entries
        // rather than throwing.
        for (KeyBind iCase = KeyBind.None; iCase < KeyBind.Length; iCase++)
        {
            internalArray[(int)iCase] = new KeyBindData(iCase);
        }
    }

    /// <summary>
    /// Returns null before Initialize runs. A value at or above Length throws
    /// IndexOutOfRangeException.
    /// </summary>
    public static KeyBindData GetDataForBind(KeyBind Bind)
    {
        return internalArray[(int)Bind];
    }

    #endregion
}
