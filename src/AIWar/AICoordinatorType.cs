namespace AIWar
{
    /// <summary>
    /// Length is the count of real values and is used to size per-type arrays.
    /// </summary>
    public enum AICoordinatorType : int
    {
        None = 0,
        PreferLongRangeUnits = 1,
        PreferHeavyAssaultUnits = 2,

        Length = 3, //leave this at the end
    }
}
