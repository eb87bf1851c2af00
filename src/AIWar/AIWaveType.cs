/*
 * Four wave kinds numbered 0 to 3, with no Length sentinel.
 */
namespace AIWar
{
    public enum AIWaveType : int
    {
        Normal = 0,
        Parasite,
        Bomber,
        Stealth,
    }
}
