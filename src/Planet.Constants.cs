public partial class Planet
{
    /// <summary>
    /// How far a planet's space reaches from its centre, in world units on each axis. The minimap
    /// puts this distance on its rim, and objects placed at random on a planet stay within it.
    /// </summary>
    public const int ARC_PER_PLANET = 60000;
}
