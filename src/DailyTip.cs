using System;
using System.Collections.Generic;

/// <summary>
/// Static Class to store references for all daily tips
/// </summary>
public class DailyTip
{

    #region Instance Data

    /// <summary>
    /// Core data: the text of the tip
    /// </summary>
    public string Text = string.Empty;

    /// <summary>
    /// Some tips have associated URLs to lead the player to more information
    /// </summary>
    public string Hyperlink = string.Empty;

    /// <summary>
    /// Set only for the tip whose key is "DailyTip34". Keys are compared exactly.
    /// </summary>
    public bool IsManualLink = false;

    public DailyTip(string Text)
    {
        this.Text = Text;

        //Check and see if there is a hyperlink to display
        int startIndex = this.Text.IndexOf("http://", StringComparison.InvariantCultureIgnoreCase);
        if (startIndex > 0)
        {
            this.Hyperlink = this.Text.Substring(startIndex);
        }
    }

    #endregion
    #region Static Repository Data & Initialization

    /// <summary>
    /// List of all tips
    /// </summary>
    public static List<DailyTip> ListOfAll = new List<DailyTip>();

    /// <summary>
    /// Tips are built once. Later Initialize calls return at once, so a language change does not
    /// rebuild them.
    /// </summary>
    static bool HasInitialized = false;

    /// <summary>
    /// Initialize List and Dictionary
    /// </summary>
    public static void Initialize()
    {
        //Data Structures of tips are effectively immutable
        if (HasInitialized == true) return;
        HasInitialized = true;

        // Create Tips
        foreach (string key in Language.CurrentTips.Dictionary.Keys)
        {
            // Each tip is added before the key check, so the last element is the tip that was just
            // added.
            ListOfAll.Add(new DailyTip(Language.CurrentTips.Dictionary[key]));

            // DailyTip34 links to the manual
            if (key == "DailyTip34")
            {
                ListOfAll[ListOfAll.Count - 1].IsManualLink = true;
            }
        }

        //Randomize our created list.
        Configuration.Randomize(ListOfAll, Configuration.PermanentRandom);
        // Every pass draws from the shared PermanentRandom, so the final order depends on that
        // generator's state.
        Configuration.Randomize(ListOfAll, Configuration.PermanentRandom);
        Configuration.Randomize(ListOfAll, Configuration.PermanentRandom);

        // When there are no tips, one tip with empty text is added, so callers never see an empty
        // list.
        if (ListOfAll.Count <= 0)
        {
            //Create dummy tip
            ListOfAll.Add(new DailyTip(string.Empty));
        }
    }

    #endregion

}
