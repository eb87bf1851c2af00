/*
 * Three ascending levels, Bronze 0, Silver 1 and Gold 2, with no sentinel.
 */
namespace AIWar
{
    public enum AchievementLevel : int
    {
        Bronze = 0,
        Silver,
        Gold,
    }
}
