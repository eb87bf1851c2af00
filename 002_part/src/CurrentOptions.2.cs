public partial class CurrentOptions
{
    /// <summary>
    /// Astro trains are in the game when either AI has the AstroTrains plot. That plot replaced
    /// the separate astro trains option, which older options strings still carry (see
    /// ReadStateString).
    /// </summary>
    public bool HasAstroTrains
    {
        get
        {
            return this.FirstAIPlayerPlots.ContainsKey( AIPlot.AstroTrains ) || this.SecondAIPlayerPlots.ContainsKey( AIPlot.AstroTrains );
        }
    }
}
