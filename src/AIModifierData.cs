using System;
using System.Collections.Generic;

/// <summary>
/// Static Class to store references for all AI Modifier Options
/// </summary>
public class AIModifierData
{

    #region Static Repository Data

    /// <summary>
    /// Every modifier except None, in enum order, built once by Initialize.
    /// </summary>
    public static List<AIModifierData> List = new List<AIModifierData>();
    public static Dictionary<AIModifier, AIModifierData> Dictionary = new Dictionary<AIModifier, AIModifierData>();

    static bool HasInitialized = false;

    #endregion

    /// <summary>
    /// Initialize Screen Data
    /// </summary>
    public static void Initialize()
    {
        // Data for AI modifiers is effectively constant
        if (HasInitialized == true)
            return;
        HasInitialized = true;

        AIModifierData selection;
        // None (0) means no modifier and gets no entry; Length is the sentinel after the last one.
        for (AIModifier iCase = AIModifier.None + 1; iCase < AIModifier.Length; iCase++)
        {
            selection = new AIModifierData(iCase);
            List.Add(selection);
            Dictionary[iCase] = selection;
        }
    }//end Initialize

    #region Instance Data

    /// <summary>
    /// Core data describing the option that is being described by this Data Object
    /// </summary>
    public AIModifier Type = AIModifier.None;

    /// <summary>
    /// Core data: Text Name of option
    /// </summary>
    public string Name = string.Empty;

    /// <summary>
    /// Core data: Description of option
    /// </summary>
    public string Description = string.Empty;

    public AIModifierData(AIModifier Type)
    {
        this.Type = Type;

        // The texts come from the AI modifier language file, keyed by the enum name; the
        // description key adds "_Desc".
        this.Name = Language.CurrentAIMods.GetValue(this.Type.ToString());
        this.Description = Language.CurrentAIMods.GetValue(Type + "_Desc");
    }

    #endregion

}
