/*
 * Three int-coded combining modes, with explicit values zero through two.
 */
namespace AIWar
{
    public enum ClusterModifierType : int
    {
        ADDITIVE = 0,
        MULTIPLICATIVE = 1,
        ALTERNATE_MULTIPLICATIVE = 2,
    }
}
