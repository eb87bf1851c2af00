/*
 * Builds and caches the hover tooltip text for a unit type, and works out which unit types this
 * type's attack cannot hit. GetTextLines assembles a list of TextLine rows: a name row, stat rows,
 * and text from GetAbilitiesString, GetImmunitiesString and GetResourceGenerationString. Each of
 * those three strings is cached in a field where the value "N" means not yet built, so each one is
 * computed once and then reused. AddAbility and AddImmunity build their strings piece by piece,
 * inserting a line break once a running character count would pass 110. ResetTextLines drops the
 * player-coloured row cache so the next GetTextLines call rebuilds it. CalculateUnhittableTypes
 * treats this type as the attacker and fills its UnhittableTypes flags, one per target type in the
 * given dictionary.
 */
namespace AIWar
{
    using System;
    using System.Collections.Generic;

    public partial class ForegroundUnitType
    {
        /// <summary>
        /// Returns the localized list of special abilities, built by appending one entry per flag
        /// or value through AddAbility, in the fixed order of the checks below. An empty string
        /// means the type has no listed abilities, and GetTextLines then skips the row.
        /// </summary>
        public string GetAbilitiesString()
        {
            // "N" marks the cache as unbuilt; any other value, including an empty string from an
            // earlier build, is returned as is.
            if (this.abilities != "N")
            {
                return this.abilities;
            }
            // The cache must be emptied before AddAbility runs, because AddAbility adds no indent
            // to the first entry when abilities is empty. abilityCharacterCount is not reset here,
            // so it keeps whatever value the field already holds.
            this.abilities = "";
            // Advanced warp detection takes precedence over plain warp detection, so at most one
            // of the two labels appears.
            if (this.HasAdvancedWarpDetection)
            {
                this.AddAbility(Language.CurrentShips.GetValue("Ability_AdvWarp"));
            }
            else if (this.HasWarpDetection)
            {
                this.AddAbility(Language.CurrentShips.GetValue("Ability_Warp"));
            }
            if (this.HasCloaking)
            {
                this.AddAbility(Language.CurrentShips.GetValue("Ability_Cloak"));
            }
            // Output is the boost label (super or normal), the booster count, then the boost range
            // in brackets. For example, 2 boosters at range 3000 read as label + "2 (3000 " +
            // range text + ")".
            if (this.CloakingBoosterCount > 0)
            {
                AddAbility(
                    (this.HasSuperCloakingBooster
                         ? Language.CurrentShips.GetValue("Ability_CloakSuperBoostX")
                         : Language.CurrentShips.GetValue("Ability_CloakBoostX")) + this.CloakingBoosterCount + " (" +
                    this.CloakingBoostRange + " " + Language.CurrentShips.GetValue("Ability_CloakBoostRange") + ")");
            }
            if (this.UsesTeleportation)
            {
                AddAbility(Language.CurrentShips.GetValue("Ability_Tele"));
            }
            // The minimum range uses the "#,##0" format, so 1500 is shown with a group separator,
            // as in "1,500" under an English culture.
            if (this.AttackMinRange > 0)
            {
                AddAbility(Language.CurrentShips.GetValue("Ability_MinRange") + " " +
                           this.AttackMinRange.ToString("#,##0"));
            }
            if (this.EngineDamageStrength > 0)
            {
                AddAbility(Language.CurrentShips.GetValue("Ability_EngineDmg") + this.EngineDamageStrength);
            }
            if (this.IsConsumedAfterBuy)
            {
                AddAbility(Language.CurrentShips.GetValue("Ability_ConsumedAfterBuy"));
            }
            if (this.IsReclamator)
            {
                AddAbility(Language.CurrentShips.GetValue("Ability_Reclaim"));
            }
            if (this.IsVampire)
            {
                AddAbility(Language.CurrentShips.GetValue("Ability_Vamp"));
            }
            // Here the number comes before the label, unlike most entries, where the label leads.
            if (this.AIWaveBonus > 0)
            {
                AddAbility(string.Concat(this.AIWaveBonus, Language.CurrentShips.GetValue("Ability_WaveBonus")));
            }
            if (this.AIReinforceBonus > 0)
            {
                AddAbility(string.Concat(this.AIReinforceBonus, Language.CurrentShips.GetValue("Ability_ReinBonus")));
            }
            // Area damage counts as striking everything only when the type fires no secondary
            // shots. Secondary-shot types show their shot count on the attack row instead.
            if (this.ExplosionRange > 0 && this.NumberSecondaryShots <= 0)
            {
                AddAbility(Language.CurrentShips.GetValue("Ability_StrikesAll"));
            }
            // RegenRate is a per-cycle amount, so multiplying by CyclesPerSecond gives a
            // per-second figure. The multiplication is checked and throws OverflowException if the
            // product overflows.
            if (this.RegenRate > 0)
            {
                AddAbility(Language.CurrentShips.GetValue("Ability_Regen") + " " +
                           checked(this.RegenRate * Configuration.CyclesPerSecond) + Language.PerSecond);
            }
            else if (this.RegenRate < 0)
            {
                // Negative regeneration is labelled as self-attrition, and the figure keeps its
                // minus sign because the raw negative product is printed.
                AddAbility(Language.CurrentShips.GetValue("Ability_SelfAttrition") + " " +
                           checked(this.RegenRate * Configuration.CyclesPerSecond) + Language.PerSecond);
            }
            // The count leads the label, then the tractor range follows in brackets, as in "3" +
            // label + " (800 " + range text + ")".
            if (this.NumberTractorBeams > 0)
            {
                AddAbility(this.NumberTractorBeams + Language.CurrentShips.GetValue("Ability_TractorX") + " (" +
                           this.TractorBeamRange + " " + Language.CurrentShips.GetValue("Ability_TractorRange") + ")");
            }
            // Both a positive top speed and a positive range are needed; a gravity beam with
            // either one at zero is not listed.
            if (this.GravitationalBeamMaxSpeed > 0 && this.GravitationalBeamRange > 0)
            {
                AddAbility(Language.CurrentShips.GetValue("Ability_Grav1") + " " + this.GravitationalBeamMaxSpeed +
                           " " + Language.CurrentShips.GetValue("Ability_Grav2") + " " +
                           this.GravitationalBeamRange.ToString("#,##0") + " " +
                           Language.CurrentShips.GetValue("Ability_Grav3"));
            }
            if (this.HalvesEnemyMoveSpeed)
            {
                AddAbility(Language.CurrentShips.GetValue("Ability_HalvesEnemyMoveSpeed"));
            }
            if (this.PreventsEnemyTeleportation)
            {
                AddAbility(Language.CurrentShips.GetValue("Ability_PreventsEnemyTeleportation"));
            }
            if (this.TachyonBeamRange > 0)
            {
                // A range of 100000 or more is shown as an infinite tachyon beam with no number.
                // For example, 150000 reads as infinite, while 99999 is shown with its range.
                if (this.TachyonBeamRange >= 100000)
                {
                    AddAbility(Language.CurrentShips.GetValue("Ability_InfiniteTachy"));
                }
                else
                {
                    AddAbility(Language.CurrentShips.GetValue("Ability_Tachy") + " (" + this.TachyonBeamRange + " " +
                               Language.CurrentShips.GetValue("Ability_TachyRange") + ")");
                }
            }
            if (this.MunitionsBoostRange > 0)
            {
                // The same 100000 threshold as tachyon range separates the infinite munitions
                // label from the ranged one.
                if (this.MunitionsBoostRange >= 100000)
                {
                    AddAbility(Language.CurrentShips.GetValue("Ability_InfiniteMunitions"));
                }
                else
                {
                    AddAbility(Language.CurrentShips.GetValue("Ability_Munitions") + " (" + this.MunitionsBoostRange +
                               " " + Language.CurrentShips.GetValue("Ability_MunitionsRange") + ")");
                }
            }
            if (this.ShieldBoostRange > 0)
            {
                AddAbility(Language.CurrentShips.GetValue("Ability_ShieldBoost") + " (" + this.ShieldBoostRange + " " +
                           Language.CurrentShips.GetValue("Ability_ShieldBoostRange") + ")");
            }
            if (this.AbsorbsEMPs)
            {
                AddAbility(Language.CurrentShips.GetValue("Ability_AbsorbsEMPs"));
            }
            if (this.EMPSecondsOnDeath > 0)
            {
                AddAbility(Language.CurrentShips.GetValue("Ability_EMPOnDeath"));
            }
            // Levels 1 and 2 have their own labels; every level of 3 or more shares the third
            // label.
            if (this.NuclearExplosionLevelOnDeath > 0)
            {
                if (this.NuclearExplosionLevelOnDeath == 1)
                {
                    AddAbility(Language.CurrentShips.GetValue("Ability_NukeOnDeath1"));
                }
                else if (this.NuclearExplosionLevelOnDeath == 2)
                {
                    AddAbility(Language.CurrentShips.GetValue("Ability_NukeOnDeath2"));
                }
                else
                {
                    AddAbility(Language.CurrentShips.GetValue("Ability_NukeOnDeath3"));
                }
            }
            if (this.ReducesLazers)
            {
                AddAbility(Language.CurrentShips.GetValue("Ability_ReducesLazers"));
            }
            if (this.AttractsAllIncomingShots)
            {
                AddAbility(Language.CurrentShips.GetValue("Ability_AttractsAllIncomingShots"));
            }
            if (this.AttractsAllIncomingMissiles)
            {
                AddAbility(Language.CurrentShips.GetValue("Ability_AttractsAllIncomingMissiles"));
            }
            if (this.FiresCounterDarkMatterFlares)
            {
                AddAbility(Language.CurrentShips.GetValue("Ability_CountersNegEnergy"));
            }
            if (this.InterferesWithSupply)
            {
                AddAbility(Language.CurrentShips.GetValue("Ability_InterferesWithSupply"));
            }
            if (this.TransportCapacity > 0)
            {
                AddAbility(Language.CurrentShips.GetValue("Ability_TransportP1") + " " + this.TransportCapacity + " " +
                           Language.CurrentShips.GetValue("Ability_TransportP2"));
            }
            if (this.TargetSeekRange > 0)
            {
                AddAbility(Language.CurrentShips.GetValue("Ability_TargetSeek") + " " +
                           this.TargetSeekRange.ToString("#,##0"));
            }
            // Wave and reinforce gates together get one combined label instead of two separate
            // entries.
            if (this.IsWarpGateWave && this.IsWarpGateReinforce)
            {
                AddAbility(Language.CurrentShips.GetValue("Ability_WarpFull"));
            }
            else if (this.IsWarpGateWave)
            {
                AddAbility(Language.CurrentShips.GetValue("Ability_WarpWave"));
            }
            else if (this.IsWarpGateReinforce)
            {
                AddAbility(Language.CurrentShips.GetValue("Ability_WarpRein"));
            }
            if (this.IsWarpJammer)
            {
                AddAbility(Language.CurrentShips.GetValue("Ability_WarpJam"));
            }
            // This entry is negated: it is listed when the type cannot use wormholes.
            if (!this.CanGoThroughWormholes)
            {
                AddAbility(Language.CurrentShips.GetValue("Ability_CantUseWormholes"));
            }
            if (this.FiresThroughShields)
            {
                AddAbility(Language.CurrentShips.GetValue("Ability_FireThruShield"));
            }
            if (this.AttackMultipliedByTargetShields)
            {
                AddAbility(Language.CurrentShips.GetValue("Ability_AttackMultipliedByTargetShields"));
            }
            if (this.IsCapturedOnPlanetOwnershipChange)
            {
                AddAbility(Language.CurrentShips.GetValue("Ability_CapturedOnPlanet"));
            }
            if (this.UnlocksShipTypeOnCapture)
            {
                AddAbility(Language.CurrentShips.GetValue("Ability_UnlocksShipOnCapture"));
            }
            // The type's own ShipLevel is appended to the label, showing the level the insta-kill
            // applies below.
            if (this.InstaKillsLowerShips)
            {
                AddAbility(Language.CurrentShips.GetValue("Ability_InstaKillsLower") + " " + this.ShipLevel);
            }
            if (this.InstaKillsWarheads)
            {
                AddAbility(Language.CurrentShips.GetValue("Ability_InstaKillsWarheads"));
            }
            if (this.InstaKillsCloakedShips)
            {
                AddAbility(Language.CurrentShips.GetValue("Ability_InstaKillsCloaked"));
            }
            if (this.IsScout)
            {
                AddAbility(Language.CurrentShips.GetValue("Ability_Scout"));
            }
            if (this.IsBlind)
            {
                AddAbility(Language.CurrentShips.GetValue("Ability_Blind"));
            }
            if (this.IsUnaffectedByNegativeEnergy)
            {
                AddAbility(Language.CurrentShips.GetValue("Ability_IsUnaffectedByNegativeEnergy"));
            }
            if (this.AIWillAbandonPostToPursue)
            {
                AddAbility(Language.CurrentShips.GetValue("Ability_AIWillAbandonPost"));
            }
            if (this.RepairBoostRate > Mat.Zero)
            {
                AddAbility(Language.CurrentShips.GetValue("Ability_AssistanceBoostRate") + " " +
                           Math.Round(this.RepairBoostRate.ToDoubleNonSim(), 2));
            }
            // Shown the same way as the repair boost: the value is rounded to two decimals after
            // conversion.
            if (this.BuildAssistBoostRate > Mat.Zero)
            {
                AddAbility(Language.CurrentShips.GetValue("Ability_BuildAssistBoostRate") + " " +
                           Math.Round(this.BuildAssistBoostRate.ToDoubleNonSim(), 2));
            }
            if (this.RequiresSupply)
            {
                AddAbility(Language.CurrentShips.GetValue("Ability_RequiresSupply"));
            }
            if (this.RequiresProximityOfAIWarpGate)
            {
                AddAbility(Language.CurrentShips.GetValue("Ability_RequiresProximityOfAIWarpGate"));
            }
            if (this.IsSelfDamaging)
            {
                AddAbility(Language.CurrentShips.GetValue("Ability_IsSelfDamaging"));
            }
            if (this.MustBeManuallyTargeted)
            {
                AddAbility(Language.CurrentShips.GetValue("Ability_MustBeManuallyTargeted"));
            }
            if (this.AIReinforcesWhenEntersAIPlanet > 0)
            {
                AddAbility(Language.CurrentShips.GetValue("Ability_AIReinforcesWhenEntersAIPlanet") +
                           this.AIReinforcesWhenEntersAIPlanet);
            }
            // A positive cluster penalty hides any cluster bonus, because the bonus is only
            // checked in the else branch. The penalty and its cap each use two decimals.
            if (this.ClusterAttackPenalty > Mat.Zero)
            {
                AddAbility(Language.CurrentShips.GetValue("Ability_ClusterPenalty1") +
                           this.ClusterAttackPenalty.ToDoubleNonSim().ToString("0.00") + " (" +
                           this.ClusterAttackPenaltyCap.ToDoubleNonSim().ToString("0.00") +
                           Language.CurrentShips.GetValue("Ability_ClusterPenalty2") + ")");
            }
            else if (this.ClusterAttackBonus > Mat.Zero)
            {
                // The bonus is printed with three decimals and its cap with two, so 0.0125 shows
                // as "0.013" under an English culture.
                AddAbility(Language.CurrentShips.GetValue("Ability_ClusterBonus1") +
                           this.ClusterAttackBonus.ToDoubleNonSim().ToString("0.000") + " (" +
                           this.ClusterAttackBonusCap.ToDoubleNonSim().ToString("0.00") +
                           Language.CurrentShips.GetValue("Ability_ClusterBonus2") + ")");
            }
            if (this.ReflectsIncomingAttacks)
            {
                AddAbility(Language.CurrentShips.GetValue("Ability_ReflectsIncomingAttacks"));
            }
            // The fraction is scaled to a whole percentage. For example, 0.25 becomes 25 and is
            // shown as "25%".
            if (this.AttritionRatePerWormholeHopToPlanetOutOfSupply > Mat.Zero)
            {
                AddAbility(Language.CurrentShips.GetValue("Ability_AttritionRatePerWormhole") + " " +
                           Math.Round(this.AttritionRatePerWormholeHopToPlanetOutOfSupply.ToDoubleNonSim() * 100).
                               ToString("0") + "%");
            }
            // The paralysis time is held in cycles. Dividing by CyclesPerSecond as FInt values
            // converts it to seconds, shown with two decimals.
            if (this.AttackParalysisTime > 0)
            {
                AddAbility(
                    Language.CurrentShips.GetValue("Ability_AttackParalysisTime") +
                    ((FInt) this.AttackParalysisTime / (FInt) Configuration.CyclesPerSecond).ToDoubleNonSim().ToString(
                        "0.00"));
            }
            if (this.ReplicatesAtPointCount > 0)
            {
                AddAbility(Language.CurrentShips.GetValue("Ability_ReplicatesAtPointCount1") +
                           this.ReplicatesAtPointCount.ToString("#,##0") +
                           Language.CurrentShips.GetValue("Ability_ReplicatesAtPointCount2"));
            }
            // The "##0.##" format drops trailing zeros, so 1.50 shows as "1.5" and 2.00 as "2".
            if (this.GlobalAttackBonusAgainstThis > Mat.Zero)
            {
                AddAbility(Language.CurrentShips.GetValue("Ability_GlobalAttackBonusAgainstThis") +
                           this.GlobalAttackBonusAgainstThis.ToDoubleNonSim().ToString("##0.##"));
            }

            // The built string stays in the cache field, so later calls return it without
            // rebuilding.
            return this.abilities;
        }
        /// <summary>
        /// Appends one ability to the cached string. If the running character count plus the new
        /// text would go past 110, it starts a new line with no indent. Otherwise every entry after
        /// the first gets a four-space indent.
        /// </summary>
        private void AddAbility(string AbilityString)
        {
            // The check uses the count before any indent is added. For example, with a count of
            // 100, a 15-character entry gives 115, which is over 110, so a line break comes first
            // and the count restarts. An entry longer than 110 triggers the break even when the
            // count is 0.
            if (checked(this.abilityCharacterCount + AbilityString.Length) > 110)
            {
                this.abilities += Environment.NewLine;
                this.abilityCharacterCount = 0;
            }
            else if (this.abilities != "")
            {
                // The indent is added to AbilityString itself, so its four characters are counted
                // in abilityCharacterCount below.
                AbilityString = "    " + AbilityString;
            }
            this.abilities += AbilityString;

            // The count holds the characters placed on the current line. For example, from 50, a
            // 20-character entry indented to 24 characters raises the count to 74.
            checked
                {
                    this.abilityCharacterCount += AbilityString.Length;
                }
        }

        // *****PROCESS SHIP IMMUNITIES*****
        public string GetImmunitiesString()
        {
            // The same "N" sentinel caching as GetAbilitiesString applies to the immunities cache.
            if (this.immunities != "N")
            {
                return this.immunities;
            }
            // Emptying the cache here is what makes AddImmunity insert the localized heading
            // before the first immunity.
            this.immunities = "";
            if (this.Bulletproof)
            {
                this.AddImmunity(Language.CurrentShips.GetValue("Ability_ImmuneToShellAmmo"));
            }
            if (this.IsImmuneToMissiles)
            {
                this.AddImmunity(Language.CurrentShips.GetValue("Ability_ImmuneToMissleAmmo"));
            }
            if (this.IsImmuneToDarkMatter)
            {
                this.AddImmunity(Language.CurrentShips.GetValue("Ability_ImmuneToDarkMatter"));
            }
            if (this.IsImmuneToSnipers)
            {
                this.AddImmunity(Language.CurrentShips.GetValue("Ability_ImmuneToSniper"));
            }
            if (this.IsImmuneToBlades)
            {
                this.AddImmunity(Language.CurrentShips.GetValue("Ability_ImmuneToBlade"));
            }
            if (this.ImmuneToElectricShots)
            {
                this.AddImmunity(Language.CurrentShips.GetValue("Ability_ImmuneToMinorElectricAmmo"));
            }
            if (this.ImmuneToMassDriver)
            {
                this.AddImmunity(Language.CurrentShips.GetValue("Ability_ImmuneToMassDriver"));
            }
            if (this.IsImmuneToAreaOfEffectDamage)
            {
                this.AddImmunity(Language.CurrentShips.GetValue("Ability_ImmuneToAOE"));
            }
            if (this.IsImmuneToBlackHoleMachines)
            {
                this.AddImmunity(Language.CurrentShips.GetValue("Ability_ImmuneToBlackHoleMachines"));
            }
            if (this.ImmuneToMunitionsBoosting)
            {
                this.AddImmunity(Language.CurrentShips.GetValue("Ability_ImmuneMunitions"));
            }
            if (this.ImmuneToShieldBoosting)
            {
                this.AddImmunity(Language.CurrentShips.GetValue("Ability_ImmuneShieldBoost"));
            }
            if (this.IsImmuneToTractorBeams)
            {
                this.AddImmunity(Language.CurrentShips.GetValue("Ability_ImmuneTractor"));
            }
            if (this.IsImmuneToTachyonBeams)
            {
                this.AddImmunity(Language.CurrentShips.GetValue("Ability_ImmuneTachy"));
            }
            if (this.IsImmuneToReclamation)
            {
                this.AddImmunity(Language.CurrentShips.GetValue("Ability_ImmuneReclaim"));
            }
            if (this.IsImmuneToParalysisAttacks)
            {
                this.AddImmunity(Language.CurrentShips.GetValue("Ability_ImmuneParalysis"));
            }
            if (this.IsImmuneToForceFields)
            {
                this.AddImmunity(Language.CurrentShips.GetValue("Ability_ImmuneFF"));
            }
            if (this.IsImmuneToNuclearExplosions)
            {
                this.AddImmunity(Language.CurrentShips.GetValue("Ability_ImmuneNuke"));
            }
            if (this.ImmuneToBeingInstaKilled)
            {
                this.AddImmunity(Language.CurrentShips.GetValue("Ability_ImmuneInstaKill"));
            }
            if (this.ImmuneToEMPs)
            {
                this.AddImmunity(Language.CurrentShips.GetValue("Ability_ImmuneToEMPs"));
            }
            if (this.HasMineAvoidance)
            {
                this.AddImmunity(Language.CurrentShips.GetValue("Ability_MineAvoid"));
            }

            // If no flag is set, the result stays empty, so GetTextLines adds no immunity row.
            return this.immunities;
        }
        /// <summary>
        /// Works like AddAbility, except that the first call also writes a heading. Because the
        /// heading makes the cache non-empty, even the first immunity gets the four-space indent.
        /// </summary>
        private void AddImmunity(string ImmunityString)
        {
            // The heading's own length is never added to immunityCharacterCount, so the 110 limit
            // measures only the immunity entries on the line.
            if (this.immunities == "")
            {
                this.immunities += Language.CurrentShips.GetValue("Ability_Immunities");
            }

            // Example: a count of 24 and a 90-character entry give 114, which is over 110. A line
            // break is written, the entry is added without indent, and the count becomes 90.
            if (checked(this.immunityCharacterCount + ImmunityString.Length) > 110)
            {
                this.immunities = this.immunities + Environment.NewLine;
                this.immunityCharacterCount = 0;
            }
            else if (this.immunities != "")
            {
                ImmunityString = "    " + ImmunityString;
            }

            this.immunities += ImmunityString;

            checked
                {
                    this.immunityCharacterCount += ImmunityString.Length;
                }
        }

        // *****PROCESS RESOURCE GENERATION*****
        public string GetResourceGenerationString()
        {
            // The same "N" sentinel applies: an empty result is cached too, so a type with nothing
            // to show returns "" from then on without rebuilding.
            if (this.resourceGeneration != "N")
            {
                return this.resourceGeneration;
            }
            // The first part collects the AI progression effects. Each one carries an explicit "-"
            // or "+" sign and is separated from the previous one by four spaces, with no line
            // wrapping.
            string text = "";
            if (this.KillNegativeAIProgression > 0)
            {
                text += (text == "" ? "" : "    ") + "-" + this.KillNegativeAIProgression + " " +
                        Language.CurrentShips.GetValue("Ability_AIProgressKillBonus");
            }
            if (this.PositiveAIProgressionOnDeath > 0)
            {
                text += (text == "" ? "" : "    ") + "+" + this.PositiveAIProgressionOnDeath + " " +
                        Language.CurrentShips.GetValue("Ability_AIProgressKillPenalty");
            }
            if (this.PositiveAIProgressionOnDeathAIOnly > 0)
            {
                text += (text == "" ? "" : "    ") + "+" + this.PositiveAIProgressionOnDeathAIOnly + " " +
                        Language.CurrentShips.GetValue("Ability_AIProgressKillPenaltyAIOnly");
            }
            // The second part lists resource output after a "Produces" heading, in metal, crystal,
            // energy, knowledge order, skipping any that are zero.
            string text2 = "";
            // Only a nonzero output adds the heading, so a type that produces nothing adds no
            // "Produces" text. Negative values also count, since the test is for nonzero.
            if (this.EnergyProduction != 0 || this.EffectiveMetalProduction != 0 ||
                this.EffectiveKnowledgeProduction != 0 || this.EffectiveCrystalProduction != 0)
            {
                text2 += Language.Current.GetValue("Produces");
                if (this.EffectiveMetalProduction != 0)
                {
                    text2 = text2 + "    " + this.EffectiveMetalProduction.ToString("#,##0") +
                            Language.Current.GetValue("PMetal");
                }
                if (this.EffectiveCrystalProduction != 0)
                {
                    text2 = text2 + "    " + this.EffectiveCrystalProduction.ToString("#,##0") +
                            Language.Current.GetValue("PCrystal");
                }
                if (this.EnergyProduction != 0)
                {
                    text2 = text2 + "    " + this.EnergyProduction.ToString("#,##0") +
                            Language.Current.GetValue("PEnergy");
                }
                if (this.EffectiveKnowledgeProduction != 0)
                {
                    text2 = text2 + "    " + this.EffectiveKnowledgeProduction.ToString("#,##0") +
                            Language.Current.GetValue("PKnowledge");
                }
            }
            this.resourceGeneration = text;
            // The four-space separator goes between the two parts only when both are non-empty, so
            // neither edge of the result starts or ends with padding.
            if (this.resourceGeneration.Length > 0 && text2.Length > 0)
            {
                this.resourceGeneration += "    ";
            }
            this.resourceGeneration += text2;
            return this.resourceGeneration;
        }

        /// <summary>
        /// Returns the tooltip rows, building them only on the first call for each value of
        /// IgnorePlayer. There are two separate caches: textLines for the player-coloured view and
        /// ignoredPlayerTextLines for the neutral view. A cached list is returned as the same
        /// instance, not a copy.
        /// </summary>
        public List<TextLine> GetTextLines(Direct3DRenderer R, bool IgnorePlayer){
            List<TextLine> ReturnList;
            if (IgnorePlayer)
            {
                // A null cache means unbuilt. The new list is stored in the field before it is
                // filled, so the field holds the finished list once this call returns.
                if (ignoredPlayerTextLines == null)
                {
                    ignoredPlayerTextLines = new List<TextLine>();
                }
                else
                {
                    return ignoredPlayerTextLines;
                }
                ReturnList = ignoredPlayerTextLines;
            }
            else
            {
                if (textLines == null)
                {
                    textLines = new List<TextLine>();
                }
                else
                {
                    return textLines;
                }
                ReturnList = textLines;
            }
            // A negative PlayerNumber, or a request that ignores the player, gives a
            // white-on-slate-gray name row. Otherwise the owner's colour is used, brightened for
            // the text and darkened for the background.
            if (PlayerNumber < 0 || IgnorePlayer)
            {
                ReturnList.Add(new TextLine("Nm", TypeName, FontType.MediumTooltip, Configuration.ColorWhite, Configuration.ColorSlateGray, R));
            }
            else
            {
                // PlayerNumber is used as a direct index into Game.Instance.players, so it must be
                // a valid index whenever it is zero or above.
                int PlayerColor = Game.Instance.players[PlayerNumber].Color;
                ReturnList.Add(new TextLine("Nm", TypeName, FontType.MediumTooltip, Configuration.ConditionallyAdjustBrightness(PlayerColor, 130),
                        Configuration.ConditionallyAdjustBrightness(PlayerColor, -150), R));
            }

            ReturnList.Add(new TextLine(this, 1, Configuration.ColorWhite, Configuration.ColorBlack));
            // When ShowMinimumHoverInfo is set, all stat, ability, immunity and resource rows are
            // skipped, leaving the name row, the row just added and the description.
            if (!this.ShowMinimumHoverInfo)
            {
                // The attack row joins shot type, power, a multiplier, range and recharge time.
                // The multiplier is "xN" with N = secondary shots + 1 if there are secondary
                // shots, otherwise the beam width if it is above 1. A negative AttackRange is
                // shown plus 1000, so -200 shows as 800. Recharge cycles are divided by
                // CyclesPerSecond and shown to one decimal.
                if (this.AttackPower > 0)
                {
                    ReturnList.Add(new TextLine("At", Language.Current.GetValue("UnitStatsM1")
                        + DatabaseContent.OtherPrototypes[this.ShotType].ShotType + Language.Current.GetValue("UnitStatsM2") + this.AttackPower.ToString("#,##0")
                        + (this.NumberSecondaryShots > 0 ? " x" + (this.NumberSecondaryShots + 1) : (this.BeamWeaponWidthInBeams > 1 ? " x" + this.BeamWeaponWidthInBeams : "")) + Language.Current.GetValue("UnitStatsM3")
                        + (this.AttackRange >= 0 ? this.AttackRange.ToString("#,##0") : (this.AttackRange + 1000).ToString("#,##0"))  + Language.Current.GetValue("UnitStatsM4")
                        + ((double)this.AttackRecharge / Configuration.CyclesPerSecond).ToString("#,##0.0") + Language.Current.GetValue("UnitStatsM5"),
                        FontType.MediumTooltip, Configuration.ColorWhite, Configuration.ColorBlack, R));
                }

                if (this.MineDamage > 0)
                {
                    ReturnList.Add(new TextLine("At", Language.Current.GetValue("UnitStatsMine") + this.MineDamage.ToString("#,##0"), FontType.MediumTooltip, Configuration.ColorWhite, Configuration.ColorBlack, R));
                }

                // An EngineHealth of 20,000,000 or more is shown with the infinite label. A type
                // that does not use the ship cap also shows the infinite label in place of its
                // cap.
                ReturnList.Add(new TextLine("Hl", Language.Current.GetValue("UnitStatsA1") + this.MoveSpeed + Language.Current.GetValue("UnitStatsA2") + this.MaxHealth.ToString("#,##0")
                    + Language.Current.GetValue("UnitStatsA3") + this.ShieldRating.ToString("#,##0")
                    + Language.Current.GetValue("UnitStatsA4") + (this.EngineHealth >= 20000000 ? Language.Current.GetValue("UnitStatsAInf") : this.EngineHealth.ToString("#,##0"))
                    + Language.Current.GetValue("UnitStatsA5") + (this.UsesShipCap ? this.EffectiveShipCap.ToString("#,##0") : Language.Current.GetValue("UnitStatsAInf")),
                    FontType.MediumTooltip, Configuration.ColorWhite, Configuration.ColorBlack, R));

                // Strengths and weaknesses come from the prototype registered for this type in
                // DatabaseContent.FgPrototypes, not from this instance. An empty string means no
                // row.
                string AttackStrengthsString = DatabaseContent.FgPrototypes[this.Type].UnitData.GetAttackStrengthsString(R);
                if (AttackStrengthsString != "")
                {
                    ReturnList.Add(new TextLine("St", AttackStrengthsString, FontType.MediumTooltip, Configuration.ColorStrengthsF, Configuration.ColorStrengthsB, R));
                }

                string attackWeaknessesString = DatabaseContent.FgPrototypes[this.Type].UnitData.GetAttackWeaknessesString(R);
                if (attackWeaknessesString != "")
                {
                    ReturnList.Add(new TextLine("Wr", attackWeaknessesString, FontType.MediumTooltip, Configuration.ColorWeaknessesF, Configuration.ColorWeaknessesB, R));
                }

                // Abilities and immunities both use the "Ab" key but different colours, so each
                // gets its own row.
                string AbilityString = this.GetAbilitiesString();
                if (AbilityString != "")
                {
                    ReturnList.Add(new TextLine("Ab", AbilityString, FontType.MediumTooltip, Configuration.ColorAbilitiesF, Configuration.ColorAbilitiesB, R));
                }

                string ImmunityString = this.GetImmunitiesString();
                if (ImmunityString != "")
                {
                    ReturnList.Add(new TextLine("Ab", ImmunityString, FontType.MediumTooltip, Configuration.ColorImmunitiesF, Configuration.ColorImmunitiesB, R));
                }

                string ResourceString = this.GetResourceGenerationString();
                if (ResourceString != "")
                {
                    ReturnList.Add(new TextLine("Rs", ResourceString, FontType.MediumTooltip, Configuration.ColorResourcesF, Configuration.ColorResourcesB, R));
                }
            }

            // The store description row is added in every case, including minimal hover info.
            ReturnList.Add(new TextLine("Dsc", this.StoreDescription, FontType.MediumTooltip, Configuration.ColorDescriptionF, Configuration.ColorDescriptionB, R));

            return ReturnList;
        }

        /// <summary>
        /// Drops only the player-coloured row cache and marks the attack strength and weakness
        /// strings as unbuilt with "N". The ignored-player rows and the ability, immunity and
        /// resource caches are left as they are, so those keep returning their earlier results.
        /// </summary>
        public void ResetTextLines()
        {
            this.textLines = null;
            this.attackStrengthsString = "N";
            this.attackWeaknessesString = "N";
        }

        /// <summary>
        /// Treats this type as the attacker and sets UnhittableTypes[(int)target type] for every
        /// type in UnitTypes. Each entry is first cleared, and the rules below can only set it to
        /// true. A target is therefore unhittable if any single rule matches, and the order of the
        /// rules does not change the outcome.
        /// </summary>
        public void CalculateUnhittableTypes(Dictionary<ForegroundObjectType, ForegroundUnitType> UnitTypes)
        {
            int UnitInt = 0;
            foreach (ForegroundUnitType Unit in UnitTypes.Values)
            {
                // UnhittableTypes is indexed by the numeric value of each target's
                // ForegroundObjectType, so the array must be long enough for every type value in
                // the dictionary.
                UnitInt = (int)Unit.Type;
                this.UnhittableTypes[UnitInt] = false;
                if (Unit.IsInvincible)
                {
                    this.UnhittableTypes[UnitInt] = true;
                }

                // Each of these pairs matches a target immunity against a property of this type's
                // shot. For example, a bulletproof target is unhittable only by shell shots.
                if (Unit.ImmuneToElectricShots && ShotIsElectric)
                {
                    this.UnhittableTypes[UnitInt] = true;
                }

                if (Unit.Bulletproof && ShotIsShell)
                {
                    this.UnhittableTypes[UnitInt] = true;
                }

                if (Unit.IsImmuneToMissiles && ShotIsMissile)
                {
                    this.UnhittableTypes[UnitInt] = true;
                }

                if (Unit.IsImmuneToDarkMatter && ShotIsDarkMatter)
                {
                    this.UnhittableTypes[UnitInt] = true;
                }

                if (Unit.IsImmuneToSnipers && ShotIsSniperBlockable)
                {
                    this.UnhittableTypes[UnitInt] = true;
                }

                if (Unit.IsImmuneToBlades && ShotIsBlades)
                {
                    this.UnhittableTypes[UnitInt] = true;
                }

                // An area-immune target blocks every shot that is area-of-effect, a beam, one
                // whose explosion equals death, or a beam whose strength is used up by dealing
                // damage.
                if (Unit.IsImmuneToAreaOfEffectDamage)
                {
                    if (this.ShotIsAreaOfEffect || this.ShotIsBeamWeapon || this.ExplosionsEqualsDeath || this.BeamWeaponStrengthConsumedByDoingDamage)
                    {
                        this.UnhittableTypes[UnitInt] = true;
                    }
                }
                // Shields above 100000 block the attack unless this type penetrates high shields
                // or fires sniper shots.
                if (Unit.ShieldRating > 100000 && !this.PenetrateHighShields && !ShotIsSniper)
                {
                    this.UnhittableTypes[UnitInt] = true;
                }

                if (InstaKillsLowerShips && Unit.ImmuneToBeingInstaKilled)
                {
                    this.UnhittableTypes[UnitInt] = true;
                }

                // An attacker with the cloaked insta-kill can hit only cloaked targets that are
                // not immune to insta-kill. Every uncloaked or immune target is marked unhittable.
                if (InstaKillsCloakedShips)
                {
                    if (!Unit.HasCloaking || Unit.ImmuneToBeingInstaKilled)
                    {
                        this.UnhittableTypes[UnitInt] = true;
                    }
                }

                // A warhead-killing attacker can hit only launched missiles; every other ship type
                // is marked unhittable.
                if (InstaKillsWarheads && Unit.ShipType != ShipType.Launched_Missile)
                {
                    this.UnhittableTypes[UnitInt] = true;
                }

                if (IsUnableToHitNonReclaimableShips && Unit.IsImmuneToReclamation)
                {
                    this.UnhittableTypes[UnitInt] = true;
                }

                // A zombie reclamator can hit only targets that both move and have positive attack
                // power; a static or unarmed target fails.
                if (IsZombieReclamator)
                {
                    if (Unit.MoveSpeed <= 0 || Unit.AttackPower <= 0)
                    {
                        this.UnhittableTypes[UnitInt] = true;
                    }
                }

                if (IsUnableToHitNonMobileMilitary && !Unit.IsUnofficialMobileMilitary)
                {
                    this.UnhittableTypes[UnitInt] = true;
                }

                // Ship level 5 and above counts as a core ship here, so for example a level 4
                // target remains hittable.
                if (IsUnableToHitCoreShips && Unit.ShipLevel >= 5)
                {
                    this.UnhittableTypes[UnitInt] = true;
                }

                // Fleet ships here mean targets that move, are not starships, and are none of the
                // listed heavy or special ship types. An attacker flagged as unable to hit fleet
                // ships skips exactly that set.
                if (this.IsUnableToHitFleetShips && Unit.MoveSpeed > 0 && !Unit.IsStarship
                    && Unit.ShipType != ShipType.Golem
                    && Unit.ShipType != ShipType.Heavy_Defense
                    && Unit.ShipType != ShipType.Force_Field
                    && Unit.ShipType != ShipType.Command_Post
                    && Unit.ShipType != ShipType.Launched_Missile
                    && Unit.ShipType != ShipType.Avenger
                    && Unit.ShipType != ShipType.SuperFortress
                    && Unit.ShipType != ShipType.Astro_Train)
                {
                    this.UnhittableTypes[UnitInt] = true;
                }

                // The orbital mass driver can hit only starships and golems that are not immune to
                // mass drivers; all other targets are marked unhittable.
                if (this.Type == ForegroundObjectType.OrbitalMassDriver)
                {
                    if (Unit.ImmuneToMassDriver)
                    {
                        this.UnhittableTypes[UnitInt] = true;
                    }
                    else if (!Unit.IsStarship && Unit.ShipType != ShipType.Golem)
                    {
                        this.UnhittableTypes[UnitInt] = true;
                    }
                }

                // As a final rule, any target for which GetAttackPowerAgainstThisInner, given this
                // attacker, returns zero or less is marked unhittable, whatever the earlier rules
                // decided.
                if (Unit.GetAttackPowerAgainstThisInner(this) <= 0)
                {
                    this.UnhittableTypes[UnitInt] = true;
                }
            }
        }
    }
}
