/// <summary>
/// How an AI unit behaves; None is zero and is not written to the state string.
/// </summary>
public enum AIBehaviorType
{
    None,
    Normal,
    SpecialForces,
    PlantaryRoamer,
}
