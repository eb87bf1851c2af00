/// <summary>
/// The kind of order a UnitCommand holds; None marks a released command.
/// </summary>
public enum UnitCommandType
{
    None,
    Assist,
    Attack,
    GetInTransport,
    Move,
    Wormhole,
}
