/// <summary>
/// Stance a moving group takes, sent as an int in move and formation commands.
/// </summary>
public enum FormationEndOrderStance
{
    FireWhileMoving,
    Attack,
    FreeRoamingDefender,
}
