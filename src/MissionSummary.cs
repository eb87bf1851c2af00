/// <summary>
/// The mission box of the earlier display. Game makes it beside PlanetarySummary and recalculates
/// both once per game second, but in this front end no window draws a mission box ("MissionBox" is
/// loaded and never drawn), so there is nothing for it to keep.
/// </summary>
public class MissionSummary
{
    /// <summary>
    /// Called with the renderer the summary would measure its text with; nothing reads a result.
    /// </summary>
    public void Recalculate( UnityRenderer R )
    {
    }
}
