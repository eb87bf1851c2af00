/// <summary>
/// Marks the classes that hold the AI thread's own copy of the game state (AIPlayer, AIPlanet,
/// AIUnit, AIUnitRollup), kept apart from the simulation's objects.
/// </summary>
public interface IAIData
{
}
