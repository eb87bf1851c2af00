namespace AIWar
{
    /// <summary>
    /// Nebula look chosen in the settings.
    /// </summary>
    public enum NebulaType : int
    {
        Realistic2,
    }
}
