namespace AIWar
{
    /// <summary>
    /// Starfield look chosen in the settings.
    /// </summary>
    public enum StarfieldType : int
    {
        Colored,
    }
}
