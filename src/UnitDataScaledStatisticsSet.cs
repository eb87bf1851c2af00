/// <summary>
/// The figures of one unit type as scaled for one unit cap scale. ForegroundUnitType keeps one set
/// per UnitCapScaleType and reads the one for the game's current scale.
/// </summary>
public class UnitDataScaledStatisticsSet
{
	public int ScaledMetalCost;
	public int ScaledCrystalCost;
	public int ScaledEnergyUse;
	public int ScaledMaxHealth;
	public int ScaledRegenPerSecond;
	public int ScaledAttackPower;
	public int ScaledArmorRating;
	public int ScaledArmorPiercing;
	public int ScaledLoneUnitCircularAreaForPurposesOfBoostCapacityCalculation;
	public int ScaledMunitionsBoostCircularArea;
	public int ScaledShieldBoostCircularArea;
	/// <summary>
	/// The raw fixed-point value of the scaled ship cap multiplier.
	/// </summary>
	public long ScaledShipCapMultiplierRawValue;
	public int ScaledAutoCreateAtBuildPointCount;
	public int ScaledAbstractedAutoFactoryBuildPointsPerShip;
	public int ScaledAbstractedAutoFactoryMaxShipsQuasiStored;
	public int ScaledAbstractedAutoFactoryMinimumShipsForSpawn;
	public int ScaledAttackRechargeSeconds;
}
