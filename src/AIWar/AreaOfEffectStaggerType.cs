namespace AIWar
{
    /// <summary>
    /// This is just used as a pointer so that various area of effect attackers that attack at the same interval (Electric Shuttles, for instance) won't all attack on the same game second.
    /// This will stagger allow them to attack on several different game seconds, thus lessening the 'dramatic spike' in workload that a given set of time intervals may have.
    /// </summary>
    public enum AreaOfEffectStaggerType : int
    {
        None = 0,
        ElectricShuttle,
        ElectricShuttleII,
        ElectricShuttleIII,
        ElectricShuttleIV,
        LightningTurret,
        LightningTurretII,
        LightningTurretIII,

        Length, //leave this at the end
    }
}
