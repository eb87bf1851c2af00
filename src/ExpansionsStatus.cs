/// <summary>
/// Expansion states; Missing is 0, so an unset value reads as Missing.
/// </summary>
public enum ExpansionsStatus
{
    Missing,
    TrialOnly,
    DisabledTrial,
    DisabledFull,
    Available
}
