/*
 * Two int-coded combat styles; Normal, at zero, is the default value.
 */
namespace AIWar
{
    public enum CombatStyle : int
    {
        Normal = 0,
        FastAndDangerous = 1,
    }
}
