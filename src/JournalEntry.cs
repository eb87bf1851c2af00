/*
 * Stores one journal message and converts it to and from a pipe-delimited line, escaping pipes and
 * newlines in the body so they survive the split.
 */
using System;
using System.Text;

public class JournalEntry
{
    public readonly JournalEntryType Type;
    public readonly string Title, Text;
    public readonly int GameSecondCreated;

    public JournalEntry(JournalEntryType Type, string Title, string Text, int GameSecondCreated)
    {
        this.Type = Type;
        this.Title = Title;
        this.Text = Text;
        this.GameSecondCreated = GameSecondCreated;
    }

    /// <summary>
    /// Writes type number, title, escaped text and creation second, each followed by '|', so
    /// splitting the output gives a fifth, empty part.
    /// </summary>
    public string CreateStateString()
    {
        StringBuilder builder = new StringBuilder();
        //!!!!! note that | is used as a delimiter ||||
        builder.Append(((int)this.Type).ToString()).Append("|");
        builder.Append(this.Title).Append("|");
        builder.Append(JournalEntry.SanitizeTextForSerialization(this.Text)).Append("|");
        builder.Append(this.GameSecondCreated.ToString()).Append("|");
        return builder.ToString();
    }
    /// <summary>
    /// Needs at least four parts or returns null, and extra parts are ignored; Convert throws if
    /// the type or second is not numeric.
    /// </summary>
    public static JournalEntry ReadFromStateString(string StateString)
    {
        string[] mss = StateString.Split('|');
        JournalEntry mle = null;
        if (mss.Length > 3)
        {
            JournalEntryType jet = (JournalEntryType)Convert.ToInt32(mss[0]);
            string t = mss[1];
            string fixedText = JournalEntry.ReverseSanitizationProcess(mss[2]);
            int sec = Convert.ToInt32(mss[3]);
            mle = new JournalEntry(jet, t, fixedText, sec);
        }
        return mle;
    }

    private static string SanitizeTextForSerialization(string inputText)
    {
        // Pipes and newlines become marker text, and ReverseSanitizationProcess maps the markers
        // back.
        return inputText.Replace("|", "~*~Pipe~*~").Replace("\n", "~*~NewLine~*~");
    }
    private static string ReverseSanitizationProcess(string serializedText)
    {
        return serializedText.Replace("~*~Pipe~*~", "|").Replace("~*~NewLine~*~", "\n");
    }
}
