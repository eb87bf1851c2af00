/*
 * Three statuses, Normal 0, Zombie 1 and MinorFaction 2, with no sentinel.
 */
namespace AIWar
{
    public enum ActionStatus : int
    {
        Normal = 0,
        Zombie,
        MinorFaction,
    }
}
