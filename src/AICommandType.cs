/// <summary>
/// What an AICommand asks the AI thread to do. Unknown is zero, the value of an empty command.
/// </summary>
public enum AICommandType
{
    Unknown,
    Clear,
    AITurn,
    Tech,
    AIBuyWave,
    AIBuyBase,
    ShipType,
    RemoveUnit,
    Planet,
    PlanetSyncComplete,
    FullSyncComplete,
    PlanetControl,
    SendWave,
    SendReinforcements,
    SendReinforcementsToPlanet,
    SendMixedWaveToPlanet,
    SetInitialMissionsForUnit,
    AddPlot,
    SyncUnitScale,
}
