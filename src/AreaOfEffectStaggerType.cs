/// <summary>
/// Enum whose implicit values follow declaration order: None is 0 (the default), LightningTurretIII
/// is 7, and Length is 8, the count of members before it.
/// </summary>
public enum AreaOfEffectStaggerType
{
    None,

    ElectricShuttle,
    ElectricShuttleII,
    ElectricShuttleIII,
    ElectricShuttleIV,

    LightningTurret,
    LightningTurretII,
    LightningTurretIII,

    Length
}
