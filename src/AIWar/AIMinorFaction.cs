/*
 * Ten minor factions numbered implicitly from 0, so the trailing Length equals 10 and counts them.
 */
namespace AIWar
{
    public enum AIMinorFaction : int
    {
        HumanMarauders = 0,
        HumanResistanceFighters,
        HumanColonyRebellions,
        ZenithTraders,
        ZenithMiners,
        ZenithDysonSphere,
        ZenithDevourer,
        NeinzulRocketryCorps,
        NeinzulPreservationWardens,
        NeinzulRoamingEnclaves,

        Length, //leave this at the end
    }
}
