/*
 * Eight modifiers follow None = 0, so the trailing Length equals 9.
 */
namespace AIWar
{
    public enum AIModifier : int
    {
        None = 0,
        Schizophrenic,
        DoubleWaves,
        HalfWaves,
        NuclearCommandStations,
        NoWaves,
        RevealRandomAITypes,
        NoWaveWarnings,
        CrossPlanetWaves,

        Length, //leave this at the end
    }
}
