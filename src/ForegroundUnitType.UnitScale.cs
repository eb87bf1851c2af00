/*
 * Derives a unit type's scale-dependent statistics, ship cap, build and repair rates,
 * handicap-adjusted production and cached cost text. ComputeUnitScaleAlternates precomputes one
 * statistics set per unit cap scale from the type's current field values.
 * UpdateForCurrentUnitScale copies the set for the selected scale into the live fields, then
 * derives build time, per-second costs, repair rates and display strings from them.
 * PerformAnyNecessaryReinitialization runs the steps in a fixed order: production reset, scale
 * update, ship cap, then text lines. RenderCostLine and GetCostLineAsString present the cached
 * results.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class ForegroundUnitType
{
	#region Unit cap scaling support
    
    /// <summary>
    /// Fills scaleAlternatives with one statistics set per scale type. Its sources are the live
    /// fields that UpdateForCurrentUnitScale later overwrites, so the sets are only correct if they
    /// are computed before a scaled set has been applied to this instance.
    /// </summary>
    private void ComputeUnitScaleAlternates()
    {
        // Each flag enables one group of fields to be rescaled: combat and cost stats,
        // auto-factory values, and attack recharge. A group whose flag is off keeps its unscaled
        // copy in every set.
        bool computingScaleAlternates = this.UsesScaledShipCaps;
	    bool computingFactoryStuff = this.AutoCreateAtBuildPointCount > 0 || this.AbstractedAutoFactoryBuildPointsPerShip > 0;
	    bool computingInstaKillStuff = this.InstaKillsLowerShips;

	    // With no group enabled, scaleAlternatives is left unassigned. UpdateForCurrentUnitScale
	    // reads it only under these same conditions.
	    if (!computingScaleAlternates && !computingFactoryStuff && !computingInstaKillStuff)
	    {
		    return;
	    }

	    // The array is indexed by the integer value of the scale type, from 0 up to and including
	    // UnitCapScaleData.Highest.
	    this.scaleAlternatives = new UnitDataScaledStatisticsSet[(int)UnitCapScaleData.Highest + 1];
	    for (int i = 0; i < this.scaleAlternatives.Length; i++)
	    {
		    UnitCapScaleType type = (UnitCapScaleType)i;
		    UnitDataScaledStatisticsSet alternateStats = new UnitDataScaledStatisticsSet();

		    int rescalingPowerRaisedToTwo;

		    // The power is a shift count, so each step doubles or halves a value. Low uses 2,
		    // meaning costs and stats times 4 and the ship cap multiplier divided by 4; Normal
		    // uses 1, times 2; High and any other index use 0, which leaves a plain copy.
		    switch (type)
		    {
			    case UnitCapScaleType.Low:      rescalingPowerRaisedToTwo = 2;      break;
			    case UnitCapScaleType.Normal:   rescalingPowerRaisedToTwo = 1;      break;
			    case UnitCapScaleType.High:     rescalingPowerRaisedToTwo = 0;      break;
				default:                        rescalingPowerRaisedToTwo = 0;      break;
			}

		    // A negative power is turned into a positive shift count with the directions swapped:
		    // costs and stats are shifted right and the ship cap multiplier left.
		    bool rightShiftingInsteadOfLeftShifting = false;
		    if (rescalingPowerRaisedToTwo < 0)
		    {
			    rescalingPowerRaisedToTwo = -rescalingPowerRaisedToTwo;
			    rightShiftingInsteadOfLeftShifting = true;
		    }

		    // Every field is first copied unscaled, so disabled groups and the zero-power case
		    // keep the type's own values.
		    alternateStats.ScaledMetalCost = this.MetalCost;
		    alternateStats.ScaledCrystalCost = this.CrystalCost;
		    alternateStats.ScaledEnergyUse = this.EnergyUse;
		    alternateStats.ScaledMaxHealth = this.MaxHealth;
		    alternateStats.ScaledRegenPerSecond = this.RegenPerSecond;
		    alternateStats.ScaledAttackPower = this.AttackPower;
		    alternateStats.ScaledArmorRating = this.ArmorRating;
		    alternateStats.ScaledArmorPiercing = this.ArmorPiercing;
		    alternateStats.ScaledLoneUnitCircularAreaForPurposesOfBoostCapacityCalculation = this.LoneUnitCircularAreaForPurposesOfBoostCapacityCalculation;
		    alternateStats.ScaledMunitionsBoostCircularArea = this.MunitionsBoostCircularArea;
		    alternateStats.ScaledShieldBoostCircularArea = this.ShieldBoostCircularArea;
		    alternateStats.ScaledShipCapMultiplierRawValue = this.ShipCapMultiplier.RawValue;
		    alternateStats.ScaledAutoCreateAtBuildPointCount = this.AutoCreateAtBuildPointCount;
		    alternateStats.ScaledAbstractedAutoFactoryBuildPointsPerShip = this.AbstractedAutoFactoryBuildPointsPerShip;
		    alternateStats.ScaledAbstractedAutoFactoryMaxShipsQuasiStored = this.AbstractedAutoFactoryMaxShipsQuasiStored;
		    alternateStats.ScaledAbstractedAutoFactoryMinimumShipsForSpawn = this.AbstractedAutoFactoryMinimumShipsForSpawn;
		    alternateStats.ScaledAttackRechargeSeconds = this.AttackRechargeSeconds;

		    if (rescalingPowerRaisedToTwo != 0)
		    {
			    if (rightShiftingInsteadOfLeftShifting)
			    {
				    if (computingScaleAlternates)
				    {
					    alternateStats.ScaledMetalCost					    = this.MetalCost					    >> rescalingPowerRaisedToTwo;
					    alternateStats.ScaledCrystalCost				    = this.CrystalCost				    >> rescalingPowerRaisedToTwo;
					    alternateStats.ScaledEnergyUse					    = this.EnergyUse					    >> rescalingPowerRaisedToTwo;
					    alternateStats.ScaledMaxHealth					    = this.MaxHealth					    >> rescalingPowerRaisedToTwo;
					    alternateStats.ScaledRegenPerSecond				    = this.RegenPerSecond				    >> rescalingPowerRaisedToTwo;
					    alternateStats.ScaledAttackPower				    = this.AttackPower				    >> rescalingPowerRaisedToTwo;
					    alternateStats.ScaledArmorRating				    = this.ArmorRating				    >> rescalingPowerRaisedToTwo;
					    alternateStats.ScaledArmorPiercing				    = this.ArmorPiercing				    >> rescalingPowerRaisedToTwo;
					    alternateStats.ScaledLoneUnitCircularAreaForPurposesOfBoostCapacityCalculation = this.LoneUnitCircularAreaForPurposesOfBoostCapacityCalculation >> rescalingPowerRaisedToTwo;
					    alternateStats.ScaledMunitionsBoostCircularArea = this.MunitionsBoostCircularArea >> rescalingPowerRaisedToTwo;
					    alternateStats.ScaledShieldBoostCircularArea	    = this.ShieldBoostCircularArea	    >> rescalingPowerRaisedToTwo;
					    // The ship cap multiplier moves opposite to the stats. Fewer, stronger
					    // units result when stats grow, and more, weaker units when they shrink,
					    // so total strength stays roughly even.
					    alternateStats.ScaledShipCapMultiplierRawValue	    = this.ShipCapMultiplier.RawValue	    << rescalingPowerRaisedToTwo;
				    }
				    if (computingFactoryStuff)
				    {
					    alternateStats.ScaledAutoCreateAtBuildPointCount				= this.AutoCreateAtBuildPointCount					>> rescalingPowerRaisedToTwo;
					    alternateStats.ScaledAbstractedAutoFactoryBuildPointsPerShip	= this.AbstractedAutoFactoryBuildPointsPerShip		>> rescalingPowerRaisedToTwo;
					    // The stored and minimum ship counts also move opposite to the build point
					    // values.
					    alternateStats.ScaledAbstractedAutoFactoryMaxShipsQuasiStored	= this.AbstractedAutoFactoryMaxShipsQuasiStored		<< rescalingPowerRaisedToTwo;
					    alternateStats.ScaledAbstractedAutoFactoryMinimumShipsForSpawn	= this.AbstractedAutoFactoryMinimumShipsForSpawn	<< rescalingPowerRaisedToTwo;
				    }
				    if (computingInstaKillStuff)
				    {
					    alternateStats.ScaledAttackRechargeSeconds		= this.AttackRechargeSeconds		>> rescalingPowerRaisedToTwo;
				    }
			    }
			    else
			    {
				    if (computingScaleAlternates)
				    {
					    // Example for Low (shift 2): MetalCost 1000 becomes 4000, MaxHealth 5000
					    // becomes 20000, and a raw ship cap multiplier of 1000 becomes 250.
					    alternateStats.ScaledMetalCost					    = this.MetalCost					    << rescalingPowerRaisedToTwo;
					    alternateStats.ScaledCrystalCost				    = this.CrystalCost				    << rescalingPowerRaisedToTwo;
					    alternateStats.ScaledEnergyUse					    = this.EnergyUse					    << rescalingPowerRaisedToTwo;
					    alternateStats.ScaledMaxHealth					    = this.MaxHealth					    << rescalingPowerRaisedToTwo;
					    alternateStats.ScaledRegenPerSecond				    = this.RegenPerSecond				    << rescalingPowerRaisedToTwo;
					    alternateStats.ScaledAttackPower				    = this.AttackPower				    << rescalingPowerRaisedToTwo;
					    alternateStats.ScaledArmorRating				    = this.ArmorRating				    << rescalingPowerRaisedToTwo;
					    alternateStats.ScaledArmorPiercing				    = this.ArmorPiercing				    << rescalingPowerRaisedToTwo;
					    alternateStats.ScaledLoneUnitCircularAreaForPurposesOfBoostCapacityCalculation = this.LoneUnitCircularAreaForPurposesOfBoostCapacityCalculation << rescalingPowerRaisedToTwo;
					    alternateStats.ScaledMunitionsBoostCircularArea = this.MunitionsBoostCircularArea << rescalingPowerRaisedToTwo;
					    alternateStats.ScaledShieldBoostCircularArea	    = this.ShieldBoostCircularArea	    << rescalingPowerRaisedToTwo;
					    alternateStats.ScaledShipCapMultiplierRawValue	    = this.ShipCapMultiplier.RawValue	    >> rescalingPowerRaisedToTwo;
				    }
				    if (computingFactoryStuff)
				    {
					    alternateStats.ScaledAutoCreateAtBuildPointCount				= this.AutoCreateAtBuildPointCount					<< rescalingPowerRaisedToTwo;
					    alternateStats.ScaledAbstractedAutoFactoryBuildPointsPerShip	= this.AbstractedAutoFactoryBuildPointsPerShip		<< rescalingPowerRaisedToTwo;
					    alternateStats.ScaledAbstractedAutoFactoryMaxShipsQuasiStored	= this.AbstractedAutoFactoryMaxShipsQuasiStored		>> rescalingPowerRaisedToTwo;
					    alternateStats.ScaledAbstractedAutoFactoryMinimumShipsForSpawn	= this.AbstractedAutoFactoryMinimumShipsForSpawn	>> rescalingPowerRaisedToTwo;
				    }
				    if (computingInstaKillStuff)
				    {
					    alternateStats.ScaledAttackRechargeSeconds		= this.AttackRechargeSeconds		<< rescalingPowerRaisedToTwo;
				    }
			    }

			    // Values that must not drop to zero.
				if (alternateStats.ScaledMaxHealth < 1)																	alternateStats.ScaledMaxHealth						    = 1;
				// MaxHealth is floored at 1 in every case. The other fields are floored only when
				// the original was at least 1, so a stat that was zero stays zero. Example: a raw
				// ship cap multiplier of 3 at shift 2 gives 3 >> 2 = 0, which is raised back to 1.
				// These floors run only when the power is nonzero.
				if (this.RegenPerSecond >= 1			&& alternateStats.ScaledRegenPerSecond < 1)						alternateStats.ScaledRegenPerSecond				    = 1;
				if (this.AttackPower >= 1				&& alternateStats.ScaledAttackPower < 1)						alternateStats.ScaledAttackPower				    = 1;
				if (this.ArmorRating >= 1				&& alternateStats.ScaledArmorRating < 1)						alternateStats.ScaledArmorRating				    = 1;
				if (this.ArmorPiercing >= 1				&& alternateStats.ScaledArmorPiercing < 1)						alternateStats.ScaledArmorPiercing				    = 1;
				if (this.ShipCapMultiplier.RawValue >= 1 && alternateStats.ScaledShipCapMultiplierRawValue < 1)			alternateStats.ScaledShipCapMultiplierRawValue	    = 1;
				if (this.AttackRechargeSeconds >= 1		&& alternateStats.ScaledAttackRechargeSeconds < 1)				alternateStats.ScaledAttackRechargeSeconds		    = 1;
		    }

			// Each slot receives its own set; High's slot holds the unscaled copy.
			this.scaleAlternatives[i] = alternateStats;
	    }
    }

	/// <summary>
	/// Sets EffectiveShipCap. A nonzero BaseShipCap is used as is; otherwise the cap is taken from
	/// the game's overall cap, the type's multiplier and possibly a mark-level multiplier. The
	/// result is then floored at 1, multiplied for players with several home command ships, and
	/// clamped to AbsoluteShipCap.
	/// </summary>
	private void ComputeEffectiveShipCap()
	{
		int playerShipCapMultiplier = 1;
		// AI players and AILoop copies keep a multiplier of 1. A human player's multiplier is
		// their count of home command ships; a count of 0 or 1 leaves the cap unchanged because
		// only values above 1 are applied.
		if (this.PlayerNumber >= 0 && this.IsForAILoop == false)
		{
			if (Game.Instance.players[this.PlayerNumber].Type != PlayerType.AI)
			{
				playerShipCapMultiplier = Game.Instance.players[this.PlayerNumber].CommandShipsHome.Count;
			}
		}

		this.EffectiveShipCap = this.BaseShipCap;
		if (this.EffectiveShipCap == 0)
		{
			bool firstComputationIgnoringMarkLevel = true;

			// Only unit types other than heavy defense and force field, and only non-starship,
			// non-turret units at levels 2 to 5, get a mark-level factor. Everything else falls
			// through to the plain overall-cap computation.
			switch (this.ShipType)
			{
				case ShipType.Heavy_Defense:
				case ShipType.Force_Field:
					// These never use the mark level ship cap multipliers.
					break;
				default:
					if (!this.IsStarship && !this.IsTurret)
						// We do not do the mark level ship cap adjustment for starships or turrets.
					{
						int shipLevelToCheckHere = this.ShipLevel;
						if (this.ShipLevelForShipCapCalculations != -1)
						{
							// Some units count using a different level for ship cap calculations,
							// while keeping their true original level elsewhere.
							shipLevelToCheckHere = this.ShipLevelForShipCapCalculations;
						}

						switch (shipLevelToCheckHere)
						{
							case 2:
								firstComputationIgnoringMarkLevel = false;
								// Example: OverallShipCap 100, ShipCapMultiplier 0.5 and a Mark II
								// multiplier of 0.8 give 40, truncated by IntValue.
								this.EffectiveShipCap = (Game.Instance.OverallShipCap * this.ShipCapMultiplier * MarkIIShipCapMultiplier).IntValue;
								break;
							case 3:
								firstComputationIgnoringMarkLevel = false;
								this.EffectiveShipCap = (Game.Instance.OverallShipCap * this.ShipCapMultiplier * MarkIIIShipCapMultiplier).IntValue;
								break;
							case 4:
								firstComputationIgnoringMarkLevel = false;
								this.EffectiveShipCap = (Game.Instance.OverallShipCap * this.ShipCapMultiplier * MarkIVShipCapMultiplier).IntValue;
								break;
							case 5:
								firstComputationIgnoringMarkLevel = false;
								this.EffectiveShipCap = (Game.Instance.OverallShipCap * this.ShipCapMultiplier * MarkVShipCapMultiplier).IntValue;
								break;
							default:
								// If we get an unexpected value, play it safe and treat it like a hull type unit.
								firstComputationIgnoringMarkLevel = true;
								break;
						}
					}
					break;
			}

			// Example: OverallShipCap 100 times a multiplier of 0.5 gives 50.
			if (firstComputationIgnoringMarkLevel)
			{
				this.EffectiveShipCap = (Game.Instance.OverallShipCap * this.ShipCapMultiplier).IntValue;
			}
		}

		// The floor comes before the player multiplier, so a computed 0 becomes 1 and then, with 3
		// command ships, becomes 3.
		if (this.EffectiveShipCap < 1)
		{
			this.EffectiveShipCap = 1;
		}

		if (playerShipCapMultiplier > 1)
		{
			this.EffectiveShipCap *= playerShipCapMultiplier;
		}

		// The absolute cap is applied last, so it also bounds the player multiplier. Example: 50
		// times 2 command ships is 100, which is clamped to 80 if AbsoluteShipCap is 80.
		if (this.EffectiveShipCap > this.AbsoluteShipCap)
		{
			this.EffectiveShipCap = this.AbsoluteShipCap;
		}
	}

    /// <summary>
    /// Work is done only on first initialization or when the game's unit cap scale option differs
    /// from the one last applied; otherwise every derived field keeps its value.
    /// </summary>
    private void UpdateForCurrentUnitScale(bool IsForFirstInitialization)
    {
        if (IsForFirstInitialization ||
            this.unitCapScaleUsedForCurrentState != Game.Instance.Options.UnitCapScale.Type)
        {
            this.unitCapScaleUsedForCurrentState = Game.Instance.Options.UnitCapScale.Type;

            // Values are copied from the set whose index matches the selected scale.
            // ShipCapMultiplier is changed here, which ComputeEffectiveShipCap reads later.
            if (this.UsesScaledShipCaps)
            {
                // Note this step must happen before ship cap calculations.

                UnitDataScaledStatisticsSet alternateStats = this.scaleAlternatives[(int) Game.Instance.Options.UnitCapScale.Type];
                this.MetalCost = alternateStats.ScaledMetalCost;
                this.CrystalCost = alternateStats.ScaledCrystalCost;
                this.EnergyUse = alternateStats.ScaledEnergyUse;
                this.MaxHealth = alternateStats.ScaledMaxHealth;
                this.RegenPerSecond = alternateStats.ScaledRegenPerSecond;
                this.AttackPower = alternateStats.ScaledAttackPower;
                this.ArmorRating = alternateStats.ScaledArmorRating;
                this.ArmorPiercing = alternateStats.ScaledArmorPiercing;
                this.ShipCapMultiplier.RawValue = alternateStats.ScaledShipCapMultiplierRawValue;
                this.LoneUnitCircularAreaForPurposesOfBoostCapacityCalculation = alternateStats.ScaledLoneUnitCircularAreaForPurposesOfBoostCapacityCalculation;
                this.MunitionsBoostCircularArea = alternateStats.ScaledMunitionsBoostCircularArea;
                this.ShieldBoostCircularArea = alternateStats.ScaledShieldBoostCircularArea;
                // Both derived fields are refreshed because their base values have just been
                // replaced.
                this.AttackPower2x = this.AttackPower + this.AttackPower;
                this.RegenPerSecond10X = this.RegenPerSecond * 10;
            }

            if (this.AutoCreateAtBuildPointCount > 0 || this.AbstractedAutoFactoryBuildPointsPerShip > 0)
            {
                // Factory values are scaled only if the units this factory produces scale:
                // hybrid-hive tech output counts directly, and otherwise any listed possibility
                // whose database type uses scaled ship caps. Types missing from
                // DatabaseContent.UnitTypes are skipped.
                bool usesScaledShipCaps = false;

                if (this.AutoCreatesShipsOfThisTechLevelForHybridHives > 0)
                {
                    usesScaledShipCaps = true;
                }
                else if (this.AutoCreatesOutsidePossibilities != null)
                {
                    foreach (ForegroundObjectType possibility in this.AutoCreatesOutsidePossibilities)
                    {
                        if (DatabaseContent.UnitTypes.ContainsKey(possibility))
                        {
                            if (DatabaseContent.UnitTypes[possibility].UsesScaledShipCaps)
                            {
                                usesScaledShipCaps = true;
                                break;
                            }
                        }
                    }
                }

                if (usesScaledShipCaps)
                {
                    UnitDataScaledStatisticsSet alternateStats = this.scaleAlternatives[(int) Game.Instance.Options.UnitCapScale.Type];
                    this.AutoCreateAtBuildPointCount = alternateStats.ScaledAutoCreateAtBuildPointCount;
                    this.AbstractedAutoFactoryBuildPointsPerShip = alternateStats.ScaledAbstractedAutoFactoryBuildPointsPerShip;
                    this.AbstractedAutoFactoryMaxShipsQuasiStored = alternateStats.ScaledAbstractedAutoFactoryMaxShipsQuasiStored;
                    this.AbstractedAutoFactoryMinimumShipsForSpawn = alternateStats.ScaledAbstractedAutoFactoryMinimumShipsForSpawn;
                }
            }

            // Example: 500 build points per ship and 4 quasi-stored ships give a maximum of 2000
            // stored build points. The value is left unchanged if either factor is zero.
            if (this.AbstractedAutoFactoryBuildPointsPerShip != 0 && this.AbstractedAutoFactoryMaxShipsQuasiStored != 0)
            {
                this.AbstractedAutoFactoryMaxBuildPointsStored = this.AbstractedAutoFactoryBuildPointsPerShip *
                                                                 this.AbstractedAutoFactoryMaxShipsQuasiStored;
            }

            if (this.InstaKillsLowerShips)
            {
                UnitDataScaledStatisticsSet alternateStats = this.scaleAlternatives[(int) Game.Instance.Options.UnitCapScale.Type];
                this.AttackRechargeSeconds = alternateStats.ScaledAttackRechargeSeconds;
            }

            // SetRegenRate is handed the magnitude of the seconds value. A negative setting is
            // restored afterwards, and the regen rate and its 10x value are negated, so the unit
            // loses health at the same pace instead of gaining it.
            if (this.InternalRegenSecondsToTake != 0)
            {
                int signedInternalRegenSecondsToTake = this.InternalRegenSecondsToTake;
                if (signedInternalRegenSecondsToTake < 0)
                {
                    this.InternalRegenSecondsToTake = -this.InternalRegenSecondsToTake;
                }

                this.SetRegenRate(this.InternalRegenSecondsToTake);

                // Restore the original signedness after we've done the computation.

                if (signedInternalRegenSecondsToTake < 0)
                {
                    this.InternalRegenSecondsToTake = signedInternalRegenSecondsToTake;
                    this.RegenPerSecond = -this.RegenPerSecond;
                    this.RegenPerSecond10X = -this.RegenPerSecond10X;
                }
            }

            // The build costs are working copies. When both are zero or less, 50000 is used for
            // timing, and this larger value is also written back to MetalCost and CrystalCost
            // further down when BuildSeconds is positive.
            FInt seconds = Mat.Zero;
            int buildMetalCost = this.MetalCost;
            int buildCrystalCost = this.CrystalCost;

			if (buildMetalCost <= 0 && buildCrystalCost <= 0)
			{
				// If the cost is missing / zero, we assume it is the default and set it to the max.

				buildMetalCost = 50000;
				buildCrystalCost = 50000;
			}

            // Directly placed units take their time from SelfBuildTime as given, with no minimum
            // applied.
            if (this.BuiltViaDirectPlacement)
            {
                seconds = this.SelfBuildTime;
                if (this.SelfBuildTime <= 0)
                {
                    Debug.Log("Missing SelfBuildTime for "+this.Type);
                }
            }
            else
            {
                // Build seconds are the larger cost divided by the target speed. The listed
                // mercenary types use 480 instead of 120, so they build four times faster.
                FInt targetBuildSpeed = (FInt)120;
                switch (this.Type)
                {
                    case ForegroundObjectType.MercenaryNeinzulEnclaveStarship:
                    case ForegroundObjectType.MercenaryZenithBeamFrigate:
                    case ForegroundObjectType.MercenaryParasite:
                    case ForegroundObjectType.MercenaryEtherJet:
                    case ForegroundObjectType.MercenaryFighter:
                    case ForegroundObjectType.MercenaryBomber:
                    case ForegroundObjectType.MercenaryCruiser:
                        targetBuildSpeed = (FInt)480;
                        break;
                    default:
                        // Keep the default.
                        break;
                }

                // Choose the greater of the two costs, as the bottleneck (which many friendly units can help with)
                // for build time. The BuildTime will be set to that bottleneck cost divided by the target build speed,
                // but never less than 1 (for trivial exception cases).
                if (buildMetalCost > buildCrystalCost)
                {
                    // Example: metal 6000 and crystal 2400 at speed 120 give 6000 / 120 = 50
                    // seconds.
                    seconds = buildMetalCost / targetBuildSpeed;
                }
                else
                {
                    seconds = buildCrystalCost / targetBuildSpeed;
                }

                // Tiny costs would give a fraction of a second; the floor of one second also keeps
                // the per-second divisions below finite.
                if (seconds < Mat.One)
                {
                    seconds = Mat.One;
                }
            }

            this.BuildSeconds = seconds;

			if (this.BuildSeconds == 0)
			{
				Debug.Log("Missing BuildSeconds for "+this.Type);
			}

			// A non-positive build time skips all per-second, per-hit-point and repair
			// computations, leaving those fields as they were.
			if (this.BuildSeconds > 0)
            {
				// Continuing the example: 6000 / 50 = 120 metal per second and 2400 / 50 = 48
				// crystal per second.
				this.BuildMetalPerSecond = (FInt)buildMetalCost / this.BuildSeconds;
                this.BuildCrystalPerSecond = (FInt)buildCrystalCost / this.BuildSeconds;

	            // Self-building units whose per-second metal or crystal cost is above the allowed
	            // maximum are marked so they are not auto-assisted.
	            if (this.BuildMetalPerSecond.IntValue > MAXIMUM_PER_SECOND_COST_TO_ALLOW_AUTO_ASSIST_SELF_BUILD ||
		            this.BuildCrystalPerSecond.IntValue > MAXIMUM_PER_SECOND_COST_TO_ALLOW_AUTO_ASSIST_SELF_BUILD)
	            {
		            this.ShouldNotBeAutoAssistedDuringSelfBuilding = true;
	            }
	            else
	            {
		            this.ShouldNotBeAutoAssistedDuringSelfBuilding = false;
	            }

				// Only raises the costs, which happens when the 50000 default replaced zero costs.
				if (buildMetalCost > this.MetalCost)
				{
					this.MetalCost = buildMetalCost;
				}

				if (buildCrystalCost > this.CrystalCost)
				{
					this.CrystalCost = buildCrystalCost;
				}

				if (this.MetalCost == 0 && this.CrystalCost == 0)
				{
					Debug.Log("Missing BuildPointsMax for "+this.Type);
				}
				else
				{
					if (this.MetalCost > 0)
					{
						// Cost lost per point of health, floored at the smallest fixed-point step
						// so a nonzero cost never yields zero loss. Example: 6000 metal over 5000
						// health gives 1.2.
						this.BuildMetalLostPerHitPoint = (FInt)MetalCost / (FInt)MaxHealth;
						if (this.BuildMetalLostPerHitPoint < FInt.Smallest)
						{
							this.BuildMetalLostPerHitPoint = FInt.Smallest;
						}
					}
					else
					{
						this.BuildMetalLostPerHitPoint = Mat.Zero;
					}

					if (this.CrystalCost > 0)
					{
						this.BuildCrystalLostPerHitPoint = (FInt)CrystalCost / (FInt)MaxHealth;
						if (this.BuildCrystalLostPerHitPoint < FInt.Smallest)
						{
							this.BuildCrystalLostPerHitPoint = FInt.Smallest;
						}
					}
					else
					{
						this.BuildCrystalLostPerHitPoint = Mat.Zero;
					}

					if (this.CanBeRepaired && seconds > 0)
					{
						// Repair costs resources at the same per-second rates as building.
						this.RepairMetalPerSecond = BuildMetalPerSecond;
						this.RepairCrystalPerSecond = BuildCrystalPerSecond;

						// Units are repaired (purposefully by design)
						// FOUR TIMES faster than they are built.
						if (seconds >= 4)
						{
							seconds = seconds / 4;
						}
						// Example: 50 build seconds become 12.5, so 5000 health repairs at 400 per
						// second. Build times under 4 seconds are not divided.
						this.RepairHealthPerSecond = MaxHealth / seconds;
						if (this.RepairMetalPerSecond == Mat.Zero && this.RepairCrystalPerSecond == Mat.Zero)
						{
							Debug.Log("Missing repair costs for "+this.Type+": "+
								this.RepairMetalPerSecond.ToDoubleNonSim()+","+this.RepairCrystalPerSecond.ToDoubleNonSim());
						}
					}
				}
            }

			// This cap is applied whether or not the repair rate was recomputed above.
			if (this.RepairHealthPerSecond > 100000)
			{
				this.RepairHealthPerSecond = 100000;
			}

			// Engines repair at half their health per second, at least 60. Example: EngineHealth
			// 100 gives 50, raised to 60; 4000 gives 2000. Engine health of 2000000 or more is
			// skipped.
			if (this.EngineHealth > 0 && this.EngineHealth < 2000000)
			{
				this.SelfEngineRepairPerSecond = (this.EngineHealth / (FInt)10) * 5;
				if (this.SelfEngineRepairPerSecond < 60)
				{
					this.SelfEngineRepairPerSecond = 60;
				}
			}

			// Low power use of 1/10th, rounded down, won't go below 1.
			this.LowPowerEnergyUse = ((FInt)EnergyUse / 10).IntValue;
			// Example: EnergyUse 15 gives 1, EnergyUse 5 gives 0 raised to 1, and EnergyUse 250
			// gives 25. Zero energy use stays zero.
			if (this.LowPowerEnergyUse < 1 && this.EnergyUse >= 1)
			{
				this.LowPowerEnergyUse = 1;
			}

			// Scaled units take full health each time, so StartingHealth follows the newly applied
			// MaxHealth.
			if (this.StartingHealth <= 0 || this.UsesScaledShipCaps)
			{
				this.StartingHealth = this.MaxHealth;
			}

			// Recomputed here because AttackPower may have changed without the scaled branch above
			// having run.
			this.AttackPower2x = this.AttackPower + this.AttackPower;

            // Text measurement below needs a renderer, so one is created if the game has none yet.
            if (Game.Instance.renderer == null)
		    {
				Game.Instance.renderer = new UnityRenderer();
		    }

            // Strings and their pixel widths are cached for RenderCostLine, which places each
            // per-second figure right after the measured cost text.
            this.MetalCostString = this.MetalCost.ToString("#,##0");
		    this.MetalCostStringWidth = Game.Instance.renderer.MeasureGUIText(this.MetalCostString, FontType.MediumInfo).Width;

            // Per-second rates are rounded to whole numbers and shown in parentheses after the
            // cost.
            this.MetalCostPerSecondString = "(" + Mathf.RoundToInt(this.BuildMetalPerSecond.ToFloatNonSim()).ToString("#,##0")+ Language.PerSecond + ")";

		    this.CrystalCostString = this.CrystalCost.ToString("#,##0");
		    this.CrystalCostStringWidth = Game.Instance.renderer.MeasureGUIText(this.CrystalCostString, FontType.MediumInfo).Width;

            this.CrystalCostPerSecondString = "(" + Mathf.RoundToInt(this.BuildCrystalPerSecond.ToFloatNonSim()).ToString("#,##0") + Language.PerSecond + ")";
        }
    }

	#endregion

	#region Data Updating

	/// <summary>
	/// The order matters: production depends on the handicap, the scale update changes
	/// ShipCapMultiplier and costs, the ship cap reads that multiplier, and text lines come last.
	/// </summary>
	public void PerformAnyNecessaryReinitialization()
	{
		this.ResetInternalValues();

		// Note this step must happen before all other step(s) below.
		this.UpdateForCurrentUnitScale(false);

		this.ComputeEffectiveShipCap();

		this.ResetTextLines();
	}

	#endregion

	#region Rendering

	/// <summary>
	/// Draws one row at fixed horizontal offsets from BaseX: metal, crystal, energy, build time and
	/// ship cap. The per-second figures sit 5 pixels after the measured width of each cost string.
	/// </summary>
	public void RenderCostLine(UnityRenderer R, int BaseX, int BaseY, List<ForegroundObject> Selected)
    {
		int x = BaseX - 9;
		R.DrawGUIImage(Game.metalImageSmall, x, BaseY - 8);
		x += 29;
		R.DrawGUIText(this.MetalCostString, x, BaseY, 10000f, 10000f, ColorMath.MetalOuter,
			FontType.MediumInfo);
		R.DrawGUIText(this.MetalCostPerSecondString, x + this.MetalCostStringWidth + 5, BaseY + 1,
			10000f, 10000f, ColorMath.MetalOuter, FontType.MediumSmallerInfo);
		x += 140;
		R.DrawGUIImage(Game.crystalImageSmall, x, BaseY - 8);
		x += 26;
		R.DrawGUIText(this.CrystalCostString, x, BaseY, 10000f, 10000f, ColorMath.CrystalOuter,
			FontType.MediumInfo);
		R.DrawGUIText(this.CrystalCostPerSecondString, x + this.CrystalCostStringWidth + 5, BaseY + 1,
			10000f, 10000f, ColorMath.CrystalOuter, FontType.MediumSmallerInfo);
		x += 140;
		R.DrawGUIImage(Game.energyImage, x, BaseY - 8);
		x += 26;
		R.DrawGUIText(this.EnergyUse.ToString("#,##0"), x, BaseY, 10000f, 10000f,
			ColorMath.EnergyOuter, FontType.MediumInfo);
		x += 80;
		// Build time reflects the assisting objects of the first selected object, if any are
		// selected.
		R.DrawGUIText(Language.BuildTime + Configuration.ToMinutesString(this.GetBuildSecondsDisplayOnly(
			Selected != null && Selected.Count > 0 ? Selected[0].AssistingObjects : null, Mat.Zero, Mat.Zero)), x, BaseY,
			10000f, 10000f, ColorMath.SlateGray, FontType.MediumInfo);
		x += 120;
		// Units that do not use a ship cap show the localized infinity text instead of a number.
		R.DrawGUIText(Language.Current.GetValue("UnitStatsM6")
			+ (this.UsesShipCap ? this.EffectiveShipCap.ToString("#,##0") : Language.Current.GetValue("UnitStatsAInf")), x, BaseY,
			10000f, 10000f, ColorMath.LightGreen, FontType.MediumInfo);
    }

	/// <summary>
	/// Builds a plain-text form of the cost row once and returns the cached copy on later calls.
	/// </summary>
	public string GetCostLineAsString()
	{
		// "N" marks the cache as not yet built.
		if (this.costLineAsString != "N")
		{
			return this.costLineAsString;
		}

		// Return a plain text version of RenderCostLine() too,
		// but while we are at it, cache the result for future calls.
		this.costLineAsString = string.Empty;
		this.costLineAsString += Language.Metal + ": " + MetalCost.ToString("#,##0") + "    ";
		this.costLineAsString += Language.Crystal + ": " + CrystalCost.ToString("#,##0") + "    ";
		this.costLineAsString += Language.Energy + ": " + this.EnergyUse.ToString("#,##0") + "    ";
		this.costLineAsString += Language.BuildTime + " " + Configuration.ToMinutesString(this.GetBuildSecondsDisplayOnly(null, Mat.Zero, Mat.Zero)) + "    ";
		this.costLineAsString += Language.Current.GetValue("UnitStatsM6")
			+ (this.UsesShipCap ? this.EffectiveShipCap.ToString("#,##0") : Language.Current.GetValue("UnitStatsAInf"));

		return this.costLineAsString;
	}

	#endregion

	#region Private helper methods

	/// <summary>
	/// Recomputes effective production from base production and the owning player's handicap, taken
	/// from the AILoop players for AILoop copies and from the game players otherwise. Negative
	/// player numbers use a handicap of 0.
	/// </summary>
	private void ResetInternalValues()
	{
		int handicap = 0;
		if (this.PlayerNumber >= 0)
		{
			if (this.IsForAILoop == true)
			{
				var AIP = AILoop.Instance.players[this.PlayerNumber];
				this.PlayerAIType = AIP.AIType;
				handicap = AIP.Handicap;
			}
			else
			{
				var P = Game.Instance.players[this.PlayerNumber];
				this.PlayerAIType = P.AIType;
				handicap = P.Handicap;
			}
		}
		this.EffectiveMetalProduction = this.BaseMetalProduction;
		this.EffectiveCrystalProduction = this.BaseCrystalProduction;
		this.EffectiveKnowledgeProduction = this.BaseKnowledgeProduction;
		// A positive handicap is a percentage bonus. Example: handicap 25 on metal 40 adds 10,
		// giving 50. Metal and crystal are each boosted when either of them is positive; knowledge
		// is boosted only when it is positive itself.
		if (handicap > 0)
		{
			FInt bonusMultiplier = (FInt)handicap / 100;
			if (this.EffectiveMetalProduction > 0 || this.EffectiveCrystalProduction > 0)
			{
				this.EffectiveMetalProduction += (EffectiveMetalProduction * bonusMultiplier).IntValue;
			}

			if (this.EffectiveCrystalProduction > 0 || this.EffectiveMetalProduction > 0)
			{
				this.EffectiveCrystalProduction += (EffectiveCrystalProduction * bonusMultiplier).IntValue;
			}

			if (this.EffectiveKnowledgeProduction > 0)
			{
				this.EffectiveKnowledgeProduction += (EffectiveKnowledgeProduction * bonusMultiplier).IntValue;
			}
		}
		else if (handicap < 0)
		{
			// A negative handicap is a percentage penalty. Example: handicap -25 on metal 40
			// subtracts 10, giving 30. Any value that started at 1 or more stays at least 1, and a
			// value that was zero stays zero.
			handicap = System.Math.Abs(handicap);

			FInt penaltyMultiplier = (FInt)handicap / 100;
			if (this.EffectiveMetalProduction >= 1)
			{
				this.EffectiveMetalProduction -= (EffectiveMetalProduction * penaltyMultiplier).IntValue;
				if (EffectiveMetalProduction < 1)
				{
					EffectiveMetalProduction = 1;
				}
			}

			if (this.EffectiveCrystalProduction >= 1)
			{
				this.EffectiveCrystalProduction -= (EffectiveCrystalProduction * penaltyMultiplier).IntValue;
				if (EffectiveCrystalProduction < 1)
				{
					EffectiveCrystalProduction = 1;
				}
			}

			if (this.EffectiveKnowledgeProduction >= 1)
			{
				this.EffectiveKnowledgeProduction -= (EffectiveKnowledgeProduction * penaltyMultiplier).IntValue;
				if (EffectiveKnowledgeProduction < 1)
				{
					EffectiveKnowledgeProduction = 1;
				}
			}
		}

		// "N" marks the cached resource generation text for rebuilding.
		this.resourceGeneration = "N";
	}

	#endregion
}
