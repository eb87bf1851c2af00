/*
 * Builds the tooltip text for a unit type and holds the helper math around it. GetTextLines fills
 * a list of TextLine entries on its first call and caches it. It calls GetAbilitiesString,
 * GetImmunitiesString and GetResourceGenerationString, and each of those caches its own string in
 * a field where "N" means not yet built. ResetTextLines drops the cached lists so the next call
 * rebuilds them. InitializeBasicFirePower derives firepower ratings from attack stats. The
 * build-time, build-percent and refund helpers pick metal or crystal by whichever build rate is
 * higher, and CalculateUnhittableTypes fills a per-target flag table with this type as the
 * attacker.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class ForegroundUnitType {
	#region Static Multipliers

	/// <summary>
	/// Computed once when the class loads, in FInt, then converted to int through IntValue.
	/// </summary>
	public static int BaseRegenPerSecond = ((FInt)10000 / (FInt)60).IntValue;
	/// <summary>
	/// Public, non-readonly statics, so any code can reassign these per-mark cap factors; the Wave
	/// set is kept apart from the plain set and differs from it only for Mark V.
	/// </summary>
	public static FInt MarkVShipCapMultiplier = FInt.FromParts(0, 500);
	public static FInt MarkIVShipCapMultiplier = FInt.FromParts(0, 700);
	public static FInt MarkIIIShipCapMultiplier = FInt.FromParts(0, 800);
	public static FInt MarkIIShipCapMultiplier = FInt.FromParts(0, 900);
	public static FInt MarkVShipCapWaveMultiplier = FInt.FromParts(0, 600);
	public static FInt MarkIVShipCapWaveMultiplier = FInt.FromParts(0, 700);
	public static FInt MarkIIIShipCapWaveMultiplier = FInt.FromParts(0, 800);
	public static FInt MarkIIShipCapWaveMultiplier = FInt.FromParts(0, 900);
	/// <summary>
	/// Only the array reference is readonly; its four elements could still be overwritten.
	/// </summary>
	private static readonly BuyCategory[] buyCategoriesEligibleForConstructionTemplates = new BuyCategory[] { BuyCategory.Economy, BuyCategory.Constructors, BuyCategory.Defense, BuyCategory.Turret };

	#endregion

	#region FInt Info Variables

	/// <summary>
	/// Sets BasicFirePower and then TripleBasicFirePower from the attack stats; the adjustments run
	/// in sequence, so a heavy defense that is also a turret is halved twice.
	/// </summary>
	private void InitializeBasicFirePower() {
		// This calculates the effective damage per second of the unit.
        if (AttackPower == 0 || AttackRechargeSeconds == 0) {
            BasicFirePower = Mat.Zero;
        } else {
            // Example: AttackPower 100, AttackRechargeSeconds 2 and NumberSecondaryShots 1 give
            // 100 * (20 / 2) * 2 = 2000.
            BasicFirePower = (FInt)AttackPower * ((FInt)20 / (FInt)AttackRechargeSeconds) * (1 + (FInt)NumberSecondaryShots);
        }

		// Mines don't have firepower.
		switch (ShipType)
		{
			// Runs after the base formula, so mines and launched missiles end at zero even when
			// their attack stats are set.
			case global::ShipType.Mine:
			case global::ShipType.Launched_Missile:
				BasicFirePower = Mat.Zero; // setting to zero
				break;

			// Heavy defenses have limited targeting abilities and therefore half firepower.
			case global::ShipType.Heavy_Defense:
				BasicFirePower /= 2;
				break;
		}

		// Turrets have half of effective firepower.
		if (IsTurret)
		{
			// Applied after the ship-type switch, so a heavy-defense turret keeps a quarter, e.g.
			// 2000 becomes 500.
			BasicFirePower /= 2;
		}

		// Scaled by ten as written, e.g. 2000 becomes 20000.
		TripleBasicFirePower = BasicFirePower * 10;

		// because ship cap ships breed like rabbits it is natural to consider their benefits over the multiple breeding.
		if (ShipCapMultiplier > 1) {
			// Only multipliers above one are applied; one or less leaves the value untouched.
			TripleBasicFirePower *= ShipCapMultiplier;
		}
	}

    #endregion

    #region Abilities/Immunities Info

    /// <summary>
    /// Builds the abilities line once and caches it in abilities. "N" marks it as not built, and
    /// any other value is returned directly, including an empty string for a unit with no
    /// abilities. The order of the checks below is the order shown in the tooltip.
    /// </summary>
    public string GetAbilitiesString() {
		if (abilities != "N") {
			return abilities;
		}
		// Reset to empty before any AddAbility call, because AddAbility uses the empty string to
		// decide whether to indent the next entry.
		abilities = string.Empty;

		// Advanced warp detection hides the plain warp detection entry, so at most one of the two
		// appears.
		if (HasAdvancedWarpDetection) {
			AddAbility(Language.CurrentShips.GetValue("Ability_AdvWarp"));
		} else if (HasWarpDetection) {
			AddAbility(Language.CurrentShips.GetValue("Ability_Warp"));
		}

		if (HasCloaking) {
			AddAbility(Language.CurrentShips.GetValue("Ability_Cloak"));
		}
		if (CloakingBoosterCount > 0) {
			// The super booster swaps only the label text; the count and range follow in both
			// cases.
			AddAbility((HasSuperCloakingBooster ? Language.CurrentShips.GetValue("Ability_CloakSuperBoostX") : Language.CurrentShips.GetValue("Ability_CloakBoostX")) + CloakingBoosterCount + " (" + CloakingBoostRange + " " + Language.CurrentShips.GetValue("Ability_CloakBoostRange") + ")");
		}

		if (UsesTeleportation) {
			AddAbility(Language.CurrentShips.GetValue("Ability_Tele"));
		}

        if (RetreatRange > 0) {
            AddAbility(Language.CurrentShips.GetValue("Ability_RetreatRange") + " " + RetreatRange.ToString("#,##0"));
        }

        if (EngineDamageStrength > 0) {
            AddAbility(Language.CurrentShips.GetValue("Ability_EngineDmg") + EngineDamageStrength);
        }

        if (IsConsumedAfterBuy) {
			AddAbility(Language.CurrentShips.GetValue("Ability_ConsumedAfterBuy"));
		}
		if (IsReclamator) {
			AddAbility(Language.CurrentShips.GetValue("Ability_Reclaim"));
		}
        if (IsVampire) {
            AddAbility(Language.CurrentShips.GetValue("Ability_Vamp"));
        }

		if (AIWaveBonus > 0) {
			AddAbility(AIWaveBonus + Language.CurrentShips.GetValue("Ability_WaveBonus"));
		}
		if (AIReinforceBonus > 0) {
			AddAbility(AIReinforceBonus + Language.CurrentShips.GetValue("Ability_ReinBonus"));
		}

		// The strikes-all entry appears only when the unit fires no secondary shots.
		if (ExplosionRange > 0&&NumberSecondaryShots <= 0) {
			AddAbility(Language.CurrentShips.GetValue("Ability_StrikesAll"));
		}

		// A negative rate is listed as self attrition and keeps its minus sign in the text.
		if (RegenPerSecond > 0) {
			AddAbility(Language.CurrentShips.GetValue("Ability_Regen") + " " + RegenPerSecond + Language.PerSecond);
		} else if (RegenPerSecond < 0) {
			AddAbility(Language.CurrentShips.GetValue("Ability_SelfAttrition") + " " + RegenPerSecond + Language.PerSecond);
		}
		if (NumberTractorBeams > 0) {
			AddAbility(NumberTractorBeams + Language.CurrentShips.GetValue("Ability_TractorX") + " (" + TractorBeamRange + " " + Language.CurrentShips.GetValue("Ability_TractorRange") + ")");
		}
		// Both speed and range must be positive, or the gravity entry is skipped.
		if (GravitationalBeamMaxSpeed > 0 && GravitationalBeamRange > 0) {
			AddAbility(Language.CurrentShips.GetValue("Ability_Grav1") + " " + GravitationalBeamMaxSpeed + " " + Language.CurrentShips.GetValue("Ability_Grav2") + " " + GravitationalBeamRange.ToString("#,##0") + " " + Language.CurrentShips.GetValue("Ability_Grav3"));
		}

        if (HalvesEnemyMoveSpeed) {
			AddAbility(Language.CurrentShips.GetValue("Ability_HalvesEnemyMoveSpeed"));
		}

        if (PreventsEnemyTeleportation) {
            AddAbility(Language.CurrentShips.GetValue("Ability_PreventsEnemyTeleportation"));
        }

        if (TachyonBeamRange > 0) {
			// Ranges of 100000 or more are shown as infinite instead of as a number; the munitions
			// check below uses the same cutoff.
			if (TachyonBeamRange >= 100000) {
				AddAbility(Language.CurrentShips.GetValue("Ability_InfiniteTachy"));
			} else {
				AddAbility(Language.CurrentShips.GetValue("Ability_Tachy") + " (" + TachyonBeamRange + " " + Language.CurrentShips.GetValue("Ability_TachyRange") + ")");
			}
		}
		if (MunitionsBoostRange > 0) {
			if (MunitionsBoostRange >= 100000) {
				AddAbility(Language.CurrentShips.GetValue("Ability_InfiniteMunitions"));
			} else {
				AddAbility(Language.CurrentShips.GetValue("Ability_Munitions") + " (" + MunitionsBoostRange + " " + Language.CurrentShips.GetValue("Ability_MunitionsRange") + ")");
			}
		}
		if (ShieldBoostRange > 0) {
			AddAbility(Language.CurrentShips.GetValue("Ability_ShieldBoost") + " (" + ShieldBoostRange + " " + Language.CurrentShips.GetValue("Ability_ShieldBoostRange") + ")");
		}
        if (AbsorbsEMPs) {
            AddAbility(Language.CurrentShips.GetValue("Ability_AbsorbsEMPs"));
        }
        if (EMPSecondsOnDeath > 0) {
			AddAbility(Language.CurrentShips.GetValue("Ability_EMPOnDeath"));
		}
        if (NuclearExplosionLevelOnDeath > 0) {
            // Levels 1 and 2 have their own text; any level of 3 or above uses the third.
            if (NuclearExplosionLevelOnDeath == 1) {
                AddAbility(Language.CurrentShips.GetValue("Ability_NukeOnDeath1"));
            } else if (NuclearExplosionLevelOnDeath == 2) {
                AddAbility(Language.CurrentShips.GetValue("Ability_NukeOnDeath2"));
            } else {
                AddAbility(Language.CurrentShips.GetValue("Ability_NukeOnDeath3"));
            }
        }
        if (ReducesLazers) {
            AddAbility(Language.CurrentShips.GetValue("Ability_ReducesLazers"));
        }
        if (AttractsAllIncomingShots) {
            AddAbility(Language.CurrentShips.GetValue("Ability_AttractsAllIncomingShots"));
        }
        if (AttractsAllIncomingMissiles) {
            AddAbility(Language.CurrentShips.GetValue("Ability_AttractsAllIncomingMissiles"));
        }
        if (FiresCounterDarkMatterFlares) {
			AddAbility(Language.CurrentShips.GetValue("Ability_CountersNegEnergy"));
		}
        if (InterferesWithSupply) {
			AddAbility(Language.CurrentShips.GetValue("Ability_InterferesWithSupply"));
		}
		if (TransportCapacity > 0) {
			AddAbility(Language.CurrentShips.GetValue("Ability_TransportP1") + " " + TransportCapacity + " " + Language.CurrentShips.GetValue("Ability_TransportP2"));
		}
        if (TargetSeekRange > 0) {
            AddAbility(Language.CurrentShips.GetValue("Ability_TargetSeek") + " " + TargetSeekRange.ToString("#,##0"));
        }
        // A gate that serves both waves and reinforcements gets one combined entry instead of two.
        if (IsWarpGateWave && IsWarpGateReinforce) {
			AddAbility(Language.CurrentShips.GetValue("Ability_WarpFull"));
		} else if (IsWarpGateWave) {
			AddAbility(Language.CurrentShips.GetValue("Ability_WarpWave"));
		} else if (IsWarpGateReinforce) {
			AddAbility(Language.CurrentShips.GetValue("Ability_WarpRein"));
		}
		if (IsWarpJammer) {
			AddAbility(Language.CurrentShips.GetValue("Ability_WarpJam"));
		}
		// Listed when the flag is false, unlike the entries around it.
		if (CanGoThroughWormholes == false) {
			AddAbility(Language.CurrentShips.GetValue("Ability_CantUseWormholes"));
		}

		if (AttackMultipliedByTargetArmor) {
			AddAbility(Language.CurrentShips.GetValue("Ability_AttackMultipliedByTargetArmor"));
		}
		if (ArmorPiercing > 0) {
			AddAbility(Language.CurrentShips.GetValue("Ability_ArmorPiercing") + ArmorPiercing.ToString("#,##0"));
		}

        if (IsCapturedOnPlanetOwnershipChange) {
			AddAbility(Language.CurrentShips.GetValue("Ability_CapturedOnPlanet"));
		}
        if (UnlocksShipTypeOnCapture) {
            AddAbility(Language.CurrentShips.GetValue("Ability_UnlocksShipOnCapture"));
        }
        if (InstaKillsLowerShips) {
			AddAbility(Language.CurrentShips.GetValue("Ability_InstaKillsLower") + " " + ShipLevel);
		}
		if (InstaKillsWarheads) {
			AddAbility(Language.CurrentShips.GetValue("Ability_InstaKillsWarheads"));
		}
		if (InstaKillsCloakedShips) {
			AddAbility(Language.CurrentShips.GetValue("Ability_InstaKillsCloaked"));
		}
		if (IsScout) {
			AddAbility(Language.CurrentShips.GetValue("Ability_Scout"));
		}
		if (IsBlind) {
			AddAbility(Language.CurrentShips.GetValue("Ability_Blind"));
		}
        if (IsUnaffectedByNegativeEnergy) {
            AddAbility(Language.CurrentShips.GetValue("Ability_IsUnaffectedByNegativeEnergy"));
        }
		if (RepairBoostRate > 0) {
			// Rounded to two decimals for display, e.g. 0.333 shows as 0.33.
			AddAbility(Language.CurrentShips.GetValue("Ability_AssistanceBoostRate") + " " + Math.Round(RepairBoostRate.ToDoubleNonSim(), 2));
		}
		if (BuildAssistBoostRate > 0) {
			AddAbility(Language.CurrentShips.GetValue("Ability_BuildAssistBoostRate") + " " + Math.Round(BuildAssistBoostRate.ToDoubleNonSim(), 2));
		}
		if (RequiresSupply) {
			AddAbility(Language.CurrentShips.GetValue("Ability_RequiresSupply"));
		}
        if (RequiresProximityOfAIWarpGate) {
            AddAbility(Language.CurrentShips.GetValue("Ability_RequiresProximityOfAIWarpGate"));
        }

        if (IsSelfDamaging) {
            AddAbility(Language.CurrentShips.GetValue("Ability_IsSelfDamaging"));
        }
        if (MustBeManuallyTargeted) {
            AddAbility(Language.CurrentShips.GetValue("Ability_MustBeManuallyTargeted"));
        }
        if (AIReinforcesWhenEntersAIPlanet > 0) {
            AddAbility(Language.CurrentShips.GetValue("Ability_AIReinforcesWhenEntersAIPlanet") + AIReinforcesWhenEntersAIPlanet);
        }
        if (ReflectsIncomingAttacks) {
            AddAbility(Language.CurrentShips.GetValue("Ability_ReflectsIncomingAttacks"));
        }
        if (AttritionRatePerWormholeHopToPlanetOutOfSupply > Mat.Zero) {
            // Shown as a whole percentage, e.g. 0.25 becomes 25%.
            AddAbility(Language.CurrentShips.GetValue("Ability_AttritionRatePerWormhole") + " " + (Math.Round(AttritionRatePerWormholeHopToPlanetOutOfSupply.ToDoubleNonSim() * 100d)).ToString("0") + "%");
        }
        if (AttackParalysisSeconds > 0) {
            AddAbility(Language.CurrentShips.GetValue("Ability_AttackParalysisTime") + AttackParalysisSeconds);
        }
        if (ReplicatesAtBuildPointCount > 0) {
            AddAbility(Language.CurrentShips.GetValue("Ability_ReplicatesAtPointCount1") + ReplicatesAtBuildPointCount.ToString("#,##0") + Language.CurrentShips.GetValue("Ability_ReplicatesAtPointCount2"));
        }
        if (GlobalAttackBonusAgainstThis > 0) {
            // The "##0.##" format drops trailing zeros, so 1.50 shows as 1.5.
            AddAbility(Language.CurrentShips.GetValue("Ability_GlobalAttackBonusAgainstThis") + GlobalAttackBonusAgainstThis.ToDoubleNonSim().ToString("##0.##"));
        }

        return abilities;
	}

	//starts a new line once a line would pass 110 characters
	private void AddAbility(string AbilityString) {
		//so this is to avoid most "\n    " constructions
        if (abilityCharacterCount + AbilityString.Length > 110) {
            // Wraps before a string that would push the running count past 110. For example, at a
            // count of 100 a 15-character entry starts a new line without indent, and the count
            // restarts from zero and becomes 15.
            abilities += "\n";
            abilityCharacterCount = 0;
        } else if (abilities != string.Empty) {
            // Entries after the first on a line are set off by four spaces, and those spaces count
            // toward the 110 limit.
            AbilityString = "    " + AbilityString;
        }
		abilities += AbilityString;
		abilityCharacterCount += AbilityString.Length;
	}

	/// <summary>
	/// Same caching scheme as GetAbilitiesString, with its own "N" marker in immunities. The result
	/// stays empty when no flag is set, because the heading is added only together with the first
	/// entry.
	/// </summary>
	public string GetImmunitiesString() {
		if (immunities != "N") {
			return immunities;
		}
		immunities = string.Empty;

		if (Bulletproof) {
			AddImmunity(Language.CurrentShips.GetValue("Ability_ImmuneToShellAmmo"));
		}

        if (IsImmuneToMissiles) {
            AddImmunity(Language.CurrentShips.GetValue("Ability_ImmuneToMissleAmmo"));
        }
        if (IsImmuneToDarkMatter) {
            AddImmunity(Language.CurrentShips.GetValue("Ability_ImmuneToDarkMatter"));
        }
        if (IsImmuneToSnipers) {
            AddImmunity(Language.CurrentShips.GetValue("Ability_ImmuneToSniper"));
        }
        if (IsImmuneToBlades) {
            AddImmunity(Language.CurrentShips.GetValue("Ability_ImmuneToBlade"));
        }
        if (ImmuneToElectricShots) {
            AddImmunity(Language.CurrentShips.GetValue("Ability_ImmuneToMinorElectricAmmo"));
        }
        if (ImmuneToMassDriver) {
            AddImmunity(Language.CurrentShips.GetValue("Ability_ImmuneToMassDriver"));
        }
        if (IsImmuneToAreaOfEffectDamage) {
            AddImmunity(Language.CurrentShips.GetValue("Ability_ImmuneToAOE"));
        }
		if (IsImmuneToLineAttackDamage) {
			AddImmunity(Language.CurrentShips.GetValue("Ability_ImmuneToLineAttacks"));
		}
		if (IsImmuneToBlackHoleMachines) {
			AddImmunity(Language.CurrentShips.GetValue("Ability_ImmuneToBlackHoleMachines"));
		}
		if (ImmuneToMunitionsBoosting) {
			AddImmunity(Language.CurrentShips.GetValue("Ability_ImmuneMunitions"));
		}
        if (ImmuneToShieldBoosting) {
            AddImmunity(Language.CurrentShips.GetValue("Ability_ImmuneShieldBoost"));
        }
        if (IsImmuneToTractorBeams) {
			AddImmunity(Language.CurrentShips.GetValue("Ability_ImmuneTractor"));
		}
		if (IsImmuneToTachyonBeams) {
			AddImmunity(Language.CurrentShips.GetValue("Ability_ImmuneTachy"));
		}
		if (IsImmuneToReclamation) {
			AddImmunity(Language.CurrentShips.GetValue("Ability_ImmuneReclaim"));
		}

		if (IsImmuneToParalysisAttacks) {
			AddImmunity(Language.CurrentShips.GetValue("Ability_ImmuneParalysis"));
		}

		if (IsImmuneToForceFields) {
			AddImmunity(Language.CurrentShips.GetValue("Ability_ImmuneFF"));
		}
        if (IsImmuneToNuclearExplosions) {
            AddImmunity(Language.CurrentShips.GetValue("Ability_ImmuneNuke"));
        }
        if (ImmuneToBeingInstaKilled) {
			AddImmunity(Language.CurrentShips.GetValue("Ability_ImmuneInstaKill"));
		}
		if (ImmuneToEMPs) {
			AddImmunity(Language.CurrentShips.GetValue("Ability_ImmuneToEMPs"));
		}
		if (HasMineAvoidance) {
			AddImmunity(Language.CurrentShips.GetValue("Ability_MineAvoid"));
		}
		// Listed when repair is not possible, so this entry is driven by a false flag.
		if (!CanBeRepaired) {
			AddImmunity(Language.CurrentShips.GetValue("Ability_CantBeRepaired"));
		}
		return immunities;
	}
	/// <summary>
	/// Prefixes the localized heading before the first entry, so that entry is indented by four
	/// spaces like the rest. The heading's length isn't added to immunityCharacterCount, which
	/// drives the wrap at 110 as in AddAbility.
	/// </summary>
	private void AddImmunity(string ImmunityString) {
		if (immunities == string.Empty) {
			immunities += Language.CurrentShips.GetValue("Ability_Immunities");
		}
		if (immunityCharacterCount + ImmunityString.Length > 110) {
			immunities += "\n";
			immunityCharacterCount = 0;
		} else if (immunities != string.Empty) {
			ImmunityString = "    " + ImmunityString;
		}
		immunities += ImmunityString;
		immunityCharacterCount += ImmunityString.Length;
	}

	/// <summary>
	/// Joins two parts into one cached string: AI progression changes tied to this unit's death,
	/// then resource production. An empty result is cached too, since only "N" triggers a rebuild.
	/// </summary>
	public string GetResourceGenerationString() {
		if (resourceGeneration != "N") {
			return resourceGeneration;
		}
		{
			string Line2 = string.Empty;

			if (KillNegativeAIProgression > 0) {
				// Each Line2 entry after the first is preceded by four spaces; kill bonuses get a
				// minus sign and death penalties a plus sign.
				Line2 += (Line2 == string.Empty ? string.Empty : "    ") + "-" + KillNegativeAIProgression + " " + Language.CurrentShips.GetValue("Ability_AIProgressKillBonus");
			}

			if (PositiveAIProgressionOnDeath > 0) {
				Line2 += (Line2 == string.Empty ? string.Empty : "    ") + "+" + PositiveAIProgressionOnDeath + " " + Language.CurrentShips.GetValue("Ability_AIProgressKillPenalty");
			}
			if (PositiveAIProgressionOnDeathAIOnly > 0) {
				Line2 += (Line2 == string.Empty ? string.Empty : "    ") + "+" + PositiveAIProgressionOnDeathAIOnly + " " + Language.CurrentShips.GetValue("Ability_AIProgressKillPenaltyAIOnly");
			}
			string Line3 = string.Empty;
			// The production label is added only when at least one of the four values is nonzero.
			// The nonzero values then follow in the order metal, crystal, energy, knowledge;
			// energy uses EnergyProduction while the others use their Effective values.
			if (EnergyProduction != 0 || EffectiveMetalProduction != 0 || EffectiveKnowledgeProduction != 0 || EffectiveCrystalProduction != 0) {
				Line3 += Language.Current.GetValue("Produces");
				if (EffectiveMetalProduction != 0) {
					Line3 += "    " + EffectiveMetalProduction.ToString("#,##0") + Language.Current.GetValue("PMetal");
				}
				if (EffectiveCrystalProduction != 0) {
					Line3 += "    " + EffectiveCrystalProduction.ToString("#,##0") + Language.Current.GetValue("PCrystal");
				}
				if (EnergyProduction != 0) {
					Line3 += "    " + EnergyProduction.ToString("#,##0") + Language.Current.GetValue("PEnergy");
				}
				if (EffectiveKnowledgeProduction != 0) {
					Line3 += "    " + EffectiveKnowledgeProduction.ToString("#,##0") + Language.Current.GetValue("PKnowledge");
				}
			}
			resourceGeneration = Line2;
			// The four-space separator is inserted only when both parts have text; with Line2
			// empty the result is just Line3.
			if (resourceGeneration.Length > 0 && Line3.Length > 0) {
				resourceGeneration += "    ";
			}
			resourceGeneration += Line3;
			return resourceGeneration;
		}
	}

	//all of the aspects of a unit that are inherent and apply to all units of that type
	public List<TextLine> GetTextLines(UnityRenderer R, bool IgnorePlayer) {
		// Two lists are cached, one per IgnorePlayer value. The first call fills a new list and
		// later calls return that same instance, so every caller shares it. Stat changes only show
		// after ResetTextLines clears it.
		List<TextLine> TextList;
		//if the head of the StatsLines is not filled
		if (IgnorePlayer) {
			if (ignoredPlayerTextLines == null) {
				ignoredPlayerTextLines = new List<TextLine>();
			} else {
				return ignoredPlayerTextLines;
			}
			TextList = ignoredPlayerTextLines;
		} else {
			if (textLines == null) {
				textLines = new List<TextLine>();
			} else {
				return textLines;
			}
			TextList = textLines;
		}

		//name w/ color that represents your player number
		if (PlayerNumber < 0 || IgnorePlayer) {
			// The player color is used only for a player number of zero or more with IgnorePlayer
			// false; otherwise the name is slate gray.
			TextList.Add(new TextLine("Nm", TypeName, FontType.MediumTooltip, ColorMath.SlateGray));
		} else {
			Color C = Game.Instance.players[PlayerNumber].Color;
			TextList.Add(new TextLine("Nm", TypeName, FontType.MediumTooltip, ColorMath.ConditionallyAdjustBrightness(C, 130)));
		}

		//picture
		TextList.Add(new TextLine(this, 1, ColorMath.White));

		// With ShowMinimumHoverInfo set, only the name, picture and description lines are added.
		if (!ShowMinimumHoverInfo) {
			//ATTACK strength
			if (AttackPower > 0) {
				// The count suffix shows NumberSecondaryShots + 1 when there are secondary shots
				// (2 gives x3), else the beam width when it is above one. A negative AttackRange
				// is shown after adding 1000, e.g. -200 shows as 800.
				TextList.Add(new TextLine("At", Language.Current.GetValue("UnitStatsM1") + DatabaseContent.OtherPrototypes[ShotType].ShotType + Language.Current.GetValue("UnitStatsM2") + AttackPower.ToString("#,##0") + (NumberSecondaryShots > 0 ? " x" + (NumberSecondaryShots + 1) : BeamWeaponWidthInBeams > 1 ? " x" + BeamWeaponWidthInBeams : string.Empty) + Language.Current.GetValue("UnitStatsM3") + (AttackRange >= 0 ? AttackRange : AttackRange + 1000).ToString("#,##0") + Language.Current.GetValue("UnitStatsM4") + AttackRechargeSeconds.ToString("#,##") + Language.Current.GetValue("UnitStatsM5"), FontType.MediumTooltip, ColorMath.White));
			}

			//mine damage
			if (MineDamage > 0) {
				TextList.Add(new TextLine("At", Language.Current.GetValue("UnitStatsMine") + MineDamage.ToString("#,##0"), FontType.MediumTooltip, ColorMath.White));
			}

			//main aspects section (STATS1)
			TextList.Add(new TextLine("Hl", Language.Current.GetValue("UnitStatsA1") + MoveSpeed + Language.Current.GetValue("UnitStatsA2") + MaxHealth.ToString("#,##0") + Language.Current.GetValue("UnitStatsA5") + (EngineHealth >= 20000000 ? Language.Current.GetValue("UnitStatsAInf") : EngineHealth.ToString("#,##0")) + Language.Current.GetValue("UnitStatsA3") + ArmorRating.ToString("#,##0") + Language.Current.GetValue("UnitStatsA4") + HullTypeData.Dictionary[this.HullType].Name, FontType.MediumTooltip, ColorMath.White));

			//this is prepared lazily because it requires looking up the type string in the GenericTextPackage
            string AttackHullBonusesString = DatabaseContent.FgPrototypes[Type].UnitData.GetAttackHullBonusesString(R);
			// The hull bonus text comes from the prototype entry for this Type rather than from
			// this instance, and it is skipped when empty.
			if (AttackHullBonusesString != string.Empty) {
				TextList.Add(new TextLine("Hb", AttackHullBonusesString, FontType.MediumTooltip, ColorMath.HullBonusesF));
			}

			//prepares the Abilities list with all the Abilities
			string Abilities = GetAbilitiesString();
			if (Abilities != string.Empty) {
				TextList.Add(new TextLine("Ab", Abilities, FontType.MediumTooltip, ColorMath.AbilitiesF));
			}
			//prepares the Immunities list with all the Immunities
			string Immunities = GetImmunitiesString();
			// Immunities reuse the "Ab" key of the abilities line but get their own color.
			if (Immunities != string.Empty) {
				TextList.Add(new TextLine("Ab", Immunities, FontType.MediumTooltip, ColorMath.ImmunitiesF));
			}

			//prepares the HUGELY long command that determines what resource production string to display
			string ResourceGeneration = GetResourceGenerationString();
			if (ResourceGeneration != string.Empty) {
				TextList.Add(new TextLine("Rs", ResourceGeneration, FontType.MediumTooltip, ColorMath.ResourcesF));
			}
		}

		//Description (this TextLine always exists)
		TextList.Add(new TextLine("Dsc", StoreDescription, FontType.MediumTooltip, ColorMath.DescriptionF));

		return TextList;
	}

	/// <summary>
	/// Drops both cached lists and puts the hull bonus string back to its "N" marker so the next
	/// GetTextLines call rebuilds them; the abilities, immunities and resource strings are not
	/// reset here.
	/// </summary>
	public void ResetTextLines() {
		textLines = null;
		ignoredPlayerTextLines = null;
		attackHullBonusesString = "N";
	}

	/// <summary>
	/// Applies only when the type uses a ship cap and the game option is on, otherwise it returns a
	/// fixed 10000. Example: a cap of 20 with 18 owned gives 2, and the result goes negative if the
	/// count exceeds the cap.
	/// </summary>
	public int ShipCapRemaining {
		get {
			if (UsesShipCap && Game.Instance.Options.UseShipCap) {
				return EffectiveShipCap - Game.Instance.players[PlayerNumber].GetUnitTypeCount(Type);
			}
			return 10000;
		}
	}

	//Used by the non-Sim (like the GUI) to see how many of these ships the player has used so far.
	public int ShipCapUsed {
		// Counts for the player at this type's PlayerNumber, the same slot ShipCapRemaining uses.
		get  {
			return Game.Instance.players[PlayerNumber].GetUnitTypeCount(Type);
		}
	}

	//Used by the non-Sim (like the GUI) to see how many of these ships the local player has used so far.
	public int ShipCapUsedByLocalPlayer_NonSimOnly {
		get {
			// Reads the local player's slot rather than this type's PlayerNumber.
			Player P = Game.Instance.players[Game.Instance.LocalPlayerNumber];
			if (P==null) {
				return 0;	//This can happen if it's before ForegroundObjects get created.
			}
			return P.GetUnitTypeCount(Type);
		}
	}

	#endregion

	#region Functions
	/// <summary>
	/// Estimates whole seconds left to finish building, using metal when the metal rate is higher
	/// and crystal otherwise, so ties go to crystal. It returns 100000000 when the chosen rate is
	/// zero or less.
	/// </summary>
	public int GetBuildSecondsDisplayOnly(List<ForegroundObject> Assistants, FInt MetalSoFar, FInt CrystalSoFar) {
		if (BuildMetalPerSecond > BuildCrystalPerSecond) {
            if (BuildMetalPerSecond <= Mat.Zero) {
                return 100000000;
            }
            FInt BuildRate = BuildMetalPerSecond;
			if (Assistants != null) {
				// Each assistant that is in range, has its queue enabled and isn't building itself
				// adds the base rate times its BuildAssistBoostRate, so boosts add up rather than
				// compound.
				foreach (ForegroundObject A in Assistants) {
					if (A.IsInAssistanceRange && A.IsBuyQueueEnabled && !A.IsSelfBuilding) {
						BuildRate += (BuildMetalPerSecond * A.UnitData.BuildAssistBoostRate);
					}
				}
			}
			FInt UnspentMetalCost = MetalCost - MetalSoFar;
            // Spending beyond the cost clamps to zero, so the result is 0 seconds rather than
            // negative.
            if (UnspentMetalCost < Mat.Zero) {
                UnspentMetalCost = Mat.Zero;
            }
            if (BuildRate <= Mat.Zero) {
                return 100000000;
            }
            // Example: a base of 10 with two assistants at 0.5 gives 20; 105 unspent metal gives
            // 5.25, rounded up to 6.
            return (int)Math.Ceiling((UnspentMetalCost / BuildRate).ToDoubleNonSim());
		} else {
			if (BuildCrystalPerSecond <= Mat.Zero) {
				return 100000000;
			}
			// Mirrors the metal branch with crystal values.
			FInt BuildRate = BuildCrystalPerSecond;
			if (Assistants != null) {
				foreach (ForegroundObject A in Assistants) {
					if (A.IsInAssistanceRange && A.IsBuyQueueEnabled && !A.IsSelfBuilding) {
						BuildRate += (BuildCrystalPerSecond * A.UnitData.BuildAssistBoostRate);
					}
				}
			}
			FInt UnspentCrystalCost = CrystalCost - CrystalSoFar;
			if (UnspentCrystalCost < Mat.Zero) {
				UnspentCrystalCost = Mat.Zero;
			}
            if (BuildRate <= Mat.Zero) {
                return 100000000;
            }
            return (int)Math.Ceiling((UnspentCrystalCost / BuildRate).ToDoubleNonSim());
		}
	}

	/// <summary>
	/// Uses the same metal-or-crystal choice as GetBuildSecondsDisplayOnly. A cost of zero or less
	/// counts as complete; otherwise the ratio is returned as is, e.g. 50 of 200 gives one quarter
	/// and 250 of 200 gives more than one.
	/// </summary>
	public FInt GetBuildPercent(FInt MetalSoFar, FInt CrystalSoFar) {
		if (BuildMetalPerSecond > BuildCrystalPerSecond) {
			if (MetalCost <= 0) {
				return Mat.One;
			} else {
				return (MetalSoFar / MetalCost);
			}
		} else {
			if (CrystalCost <= 0) {
				return Mat.One;
			} else {
				return (CrystalSoFar / CrystalCost);
			}
		}
	}

	public void ReturnCostsToPlayer(Player P, FInt BuildMetalSoFar, FInt BuildCrystalSoFar) {
		// Does nothing for a null player or when neither amount is positive.
		if ((P == null) || (BuildMetalSoFar <= Mat.Zero && BuildCrystalSoFar <= Mat.Zero)) {
			return;
		}
		FInt Metal = BuildMetalSoFar;
		FInt Crystal = BuildCrystalSoFar;

		// Each refund is capped at that resource's cost, e.g. 150 metal spent on a cost of 100
		// returns 100.
		if (Metal>MetalCost) {
			Metal = (FInt)MetalCost;
		}
		if (Crystal > CrystalCost) {
			Crystal = (FInt)CrystalCost;
		}

		P.StoredMetal += Metal ;
		P.StoredCrystal += Crystal;
	}

	#endregion

	#region InternalFunctions

    /// <summary>
    /// Treats this type as the attacker and fills UnhittableTypes, indexed by each target's Type
    /// value, with whether it can't hit that target. The else-if chain stops at the first matching
    /// rule, and null entries are skipped, leaving their slots unchanged.
    /// </summary>
    public void CalculateUnhittableTypes(ForegroundUnitType[] UnitTypes) {
		int j = 0;
		foreach (ForegroundUnitType Current in UnitTypes) {
			if (Current == null)
				continue;
			j = (int)Current.Type;
			// Cleared first so a rerun overwrites any earlier result for this slot.
			UnhittableTypes[j] = false; // It is now hittable by default

			if (Current.IsInvincible) {
				UnhittableTypes[j] = true;
			}

			// Things that the target is immune to
			else if (Current.ImmuneToElectricShots && ShotIsElectric) {
				UnhittableTypes[j] = true;
			} else if (Current.Bulletproof && ShotIsShell) {
				UnhittableTypes[j] = true;
			} else if (Current.IsImmuneToMissiles && ShotIsMissile) {
				UnhittableTypes[j] = true;
			} else if (Current.IsImmuneToDarkMatter && ShotIsDarkMatter) {
				UnhittableTypes[j] = true;
			} else if (Current.IsImmuneToSnipers && ShotIsSniperBlockable) {
				UnhittableTypes[j] = true;
			} else if (Current.IsImmuneToBlades && ShotIsBlades) {
				UnhittableTypes[j] = true;
			} else if (Current.IsImmuneToAreaOfEffectDamage && (ShotIsAreaOfEffect || ExplosionsEqualsDeath)) {
				UnhittableTypes[j] = true;
			} else if (Current.IsImmuneToLineAttackDamage && (ShotIsBeamWeapon || BeamWeaponStrengthConsumedByDoingDamage)) {
				UnhittableTypes[j] = true;
			}
			else if (InstaKillsLowerShips && Current.ImmuneToBeingInstaKilled) {
				UnhittableTypes[j] = true;
			}

			else if (InstaKillsCloakedShips && (!Current.HasCloaking||
				Current.ImmuneToBeingInstaKilled)) {
				UnhittableTypes[j] = true;
			}
			// Checks the target ship type
			else if (InstaKillsWarheads && Current.ShipType != global::ShipType.Launched_Missile) {
				UnhittableTypes[j] = true;
			}

			// Checks the ability of the attacker
			else if (IsUnableToHitNonReclaimableShips && Current.IsImmuneToReclamation) {
				UnhittableTypes[j] = true;
			}
			else if (IsZombieReclamator &&
			(Current.MoveSpeed <= 0 || Current.AttackPower <= 0)) {
				UnhittableTypes[j] = true;
			} else if (IsUnableToHitNonMobileMilitary && !Current.IsUnofficialMobileMilitary) {
				UnhittableTypes[j] = true;
			} else if (IsUnableToHitCoreShips && Current.ShipLevel >= 5) {
				UnhittableTypes[j] = true;
			} else if (IsUnableToHitFleetShips && Current.MoveSpeed > 0 && !Current.IsStarship && !Current.IsTurret
			                                                      && Current.ShipType != global::ShipType.Golem && Current.ShipType != global::ShipType.Heavy_Defense &&
			                                                      Current.ShipType != global::ShipType.Force_Field && Current.ShipType != global::ShipType.Command_Post && Current.ShipType != global::ShipType.Command_Station &&
			                                                      Current.ShipType != global::ShipType.Command_Station_Core && Current.ShipType != global::ShipType.Launched_Missile
			                                                      && Current.ShipType != global::ShipType.Avenger && Current.ShipType != global::ShipType.SuperFortress
			                                                      && Current.ShipType != global::ShipType.Astro_Train && Current.ShipType != global::ShipType.Guardian
			                                                      && Current.ShipType != global::ShipType.Shield) {
				UnhittableTypes[j] = true;
			}

			else if (Type == ForegroundObjectType.OrbitalMassDriver && (Current.ImmuneToMassDriver
			                                                  || (!Current.IsStarship && Current.ShipType != global::ShipType.Golem && Current.ShipType != global::ShipType.Guardian))) {
				UnhittableTypes[j] = true;
			}

			// if it has no attack damage don't bother
			else if (Current.GetAttackPowerAgainstThisInner(this, 0) <= 0) {
				UnhittableTypes[j] = true;
			}
		}
	}

	#endregion
}
