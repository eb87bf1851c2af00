namespace AIWar
{
    /// <summary>
    /// Length counts the plots and must stay last.
    /// </summary>
    public enum AIPlot : int
    {
        Avenger = 0,
        Defender,
        WrathOfNature,
        EXP2_Subroutines,
        EXP2_AdvancedSubroutines,
        AstroTrains,

        Length, //leave this at the end
    }
}
