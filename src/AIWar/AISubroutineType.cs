/*
 * Seventeen subroutine types follow None = 0, numbered implicitly, so the trailing Length equals
 * 18 and new entries belong before it.
 */
namespace AIWar
{
    public enum AISubroutineType : int
    {
        None = 0,
        Neophyte,
        Attacker, 
        Defender,
        Builder,
        Nurturer,
        Captain,
        Admiral,
        Besieger,
        Annihilator,
        Ninja,
        Stalwart,
        Champion,
        Craftsman,
        Architect,
        MasterBuilder,
        Matron,
        Queen,
        Length, //leave this at the end
    }
}
