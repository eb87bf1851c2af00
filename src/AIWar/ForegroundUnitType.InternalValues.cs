/*
 * Builds a unit type's cost summary and recomputes its per-player derived values.
 * ResetInternalValues reads the owning player's handicap and command ship count, from either the
 * AI loop's players or the game's players. It then sets the effective ship cap and the metal,
 * crystal and knowledge production, marks the resource text stale, and measures the niche text
 * once. The cost line lists metal, crystal, energy, build time and repair cost. The drawn form
 * counts build-rate bonuses from assisting objects, while the cached string form uses only
 * EffectiveBuildRate.
 */
namespace AIWar {
	#region Using Directives
	using System;
	using System.Collections.Generic;
	#endregion

	#region Class ForegroundUnitType
	public partial class ForegroundUnitType {
		/// <summary>
		/// Each item is drawn at a fixed horizontal offset from BaseX, with icons raised 8 pixels
		/// above the text baseline at BaseY.
		/// </summary>
		public void RenderCostLine(Direct3DRenderer R, int BaseX, int BaseY, List<ForegroundObject> Selected) {
			//metal
			R.DrawImage(Game.metalImageSmall, BaseX - 9, BaseY - 8, false);

			R.DrawTextBordered(MetalCost.ToString("#,##0"), (BaseX + 20), BaseY, 10000, 10000, Configuration.MetalColorInner, Configuration.MetalColorOuter, FontType.MediumInfo, false);

			//crystal
			R.DrawImage(Game.crystalImageSmall, BaseX + 121, BaseY - 8, false);

			R.DrawTextBordered(CrystalCost.ToString("#,##0"), (BaseX + 150), BaseY, 10000, 10000, Configuration.CrystalColorInner, Configuration.CrystalColorOuter, FontType.MediumInfo, false);

			//Energy
			R.DrawImage(Game.energyImage, BaseX + 240, BaseY - 8, false);
			R.DrawTextBordered(EnergyUse.ToString("#,##0"), (BaseX + 269), BaseY, 10000, 10000, Configuration.EnergyColorInner, Configuration.EnergyColorOuter, FontType.MediumInfo, false);

			//build cost, showing any effect of assisting builders
			FInt totalBuildRate = EffectiveBuildRate;
			// Only the first selected object's assisting objects count. Each qualifying assistant
			// adds EffectiveBuildRate times its boost, so bonuses add linearly: a base rate of 2
			// with two assistants at boost 0.5 gives 2 + 1 + 1 = 4.
			if (Selected != null && Selected.Count > 0) {
				List<ForegroundObject> list = Selected[0].AssistingObjects;
				if (list != null) {
					foreach (ForegroundObject o in list) {
						// Assistants with no positive boost are skipped outright; the rest must
						// also be in range, have their buy queue enabled and not be building
						// themselves.
						if (o.UnitData.BuildAssistBoostRate <= Mat.Zero) { continue; }

						if (o.IsInAssistanceRange && o.IsBuyQueueEnabled && !o.IsSelfBuilding) {
							totalBuildRate += EffectiveBuildRate * o.UnitData.BuildAssistBoostRate;	//this is a bonus, and will be applied to each of the other units in the list
						}
					}
				}
			}
			R.DrawTextBordered((Language.BuildTime + Configuration.ToMinutesString(GetBuildSecondsDisplayOnly(totalBuildRate, Mat.Zero, Mat.Zero))), (BaseX + 339), BaseY, 10000, 10000, Configuration.ColorWhite, Configuration.ColorDarkSlateGray, FontType.MediumInfo, false);


			string repairCostString = "";
			if(!CanBeRepaired) {
				repairCostString = Language.Ability_CantBeRepaired;
			} else {
				// RepairCost is scaled by CyclesPerSecond to give a per-second figure with one
				// decimal, so 0.5 at 10 cycles per second shows 5.0.
				repairCostString = Language.Ability_RepairCost + (RepairCost * Configuration.CyclesPerSecond).ToDoubleNonSim().ToString("#,##0.0") + Language.PerSecond;
			}
			R.DrawTextBordered(repairCostString, (BaseX + 519), BaseY, 10000, 10000, Configuration.ColorWhite, Configuration.ColorDarkSlateGray, FontType.MediumInfo, false);
		}
		public string GetCostLineAsString() {
			// "N" marks the string as not yet built; any other value, including an empty one, is
			// returned unchanged. Assist bonuses are not included, so this text can differ from
			// the drawn line.
			if(costLineAsString != "N") { return costLineAsString; }
			costLineAsString = "";
			costLineAsString += Language.Metal + ": " + MetalCost.ToString("#,##0") + "    ";
			costLineAsString += Language.Crystal + ": " + CrystalCost.ToString("#,##0") + "    ";
			costLineAsString += Language.Energy + ": " + EnergyUse.ToString("#,##0") + "    ";
			costLineAsString += Language.BuildTime + " " + Configuration.ToMinutesString(GetBuildSecondsDisplayOnly(EffectiveBuildRate, Mat.Zero, Mat.Zero)) + "    ";
			string repairCostString = "";
			if(!CanBeRepaired) {
				repairCostString = Language.Ability_CantBeRepaired;
			} else {
				repairCostString = Language.Ability_RepairCost + (RepairCost * Configuration.CyclesPerSecond).ToDoubleNonSim().ToString("#,##0.0") + Language.PerSecond;
			}
			costLineAsString += repairCostString;
			return costLineAsString;
		}

		//this is a (very slow) function to determine a bunch of cacheable internal values on ForegroundUnitType, which need recalculation any time the human player's
		//bonuses change (research, handicap if in an AI's loop, and the human player has mods which affect "completed units" (there aren't many))
		public void ResetInternalValues() {
			#region Collect bonuses
			// With a negative PlayerNumber these defaults stand, meaning no handicap and no
			// command ship multiplier, and PlayerAIType is left as it was.
			int handicapSubjective = 0;
			int playerCommandShipCount = 1;
			if(PlayerNumber >= 0) {
				if(IsForAILoop) {
					AIPlayer fakePlayer = AILoop.Instance.players[PlayerNumber];
					PlayerAIType = fakePlayer.AIType;
					handicapSubjective = fakePlayer.Handicap;
					playerCommandShipCount = 1;
				} else {
					Player player = Game.Instance.players[PlayerNumber];
					PlayerAIType = player.AIType;
					handicapSubjective = player.Handicap;
					if(player.Type != PlayerType.AI) {	//only human players use command ship count as a ship cap multiplier
						playerCommandShipCount = player.CommandShipsHome.Count;
					}
				}
			}
			#endregion

			#region ship cap
			EffectiveShipCap = BaseShipCap;
			// A BaseShipCap of 0 means the cap is derived from the game's overall ship cap. Mark
			// II to V ships that are neither starships nor turrets also apply their level
			// multiplier. Every other case, including heavy defense, force field and any other
			// level, uses OverallShipCap * ShipCapMultiplier. For example, an overall cap of 100,
			// a multiplier of 1 and a Mark II multiplier of 0.5 give 50.
			if(EffectiveShipCap == 0) {
				bool effectiveCapIsComputed = true;
				switch(ShipType) {
					case ShipType.Heavy_Defense:
					case ShipType.Force_Field:
						break;
					default: {
						if (!IsStarship && !IsTurret) {
							int shipLevel = ShipLevel;
							if (ShipLevelForShipCapCalculations != -1) { shipLevel = ShipLevelForShipCapCalculations; }
							switch(shipLevel) {
							case 2:	//MarkII
								effectiveCapIsComputed = false;
								EffectiveShipCap = ((FInt)Game.Instance.OverallShipCap * ShipCapMultiplier * MarkIIShipCapMultiplier).IntValue;
								break;
							case 3: //MarkIII
								effectiveCapIsComputed = false;
								EffectiveShipCap = ((FInt)Game.Instance.OverallShipCap * ShipCapMultiplier * MarkIIIShipCapMultiplier).IntValue;
								break;
							case 4:	//MarkIV
								effectiveCapIsComputed = false;
								EffectiveShipCap = ((FInt)Game.Instance.OverallShipCap * ShipCapMultiplier * MarkIVShipCapMultiplier).IntValue;
								break;
							case 5:	//MarkV
								effectiveCapIsComputed = false;
								EffectiveShipCap = ((FInt)Game.Instance.OverallShipCap * ShipCapMultiplier * MarkVShipCapMultiplier).IntValue;
								break;
							}
						}
					}
					break;
				}
				if(effectiveCapIsComputed) { EffectiveShipCap = ((FInt)Game.Instance.OverallShipCap * ShipCapMultiplier).IntValue; }
			}
			// The order matters: the cap is floored at 1, then multiplied by the command ship
			// count, then clamped. A cap of 40 with 3 command ships becomes 120, and an
			// AbsoluteShipCap of 100 then cuts it to 100.
			if (EffectiveShipCap < 1) { EffectiveShipCap = 1; }
			if (playerCommandShipCount > 1) {
				EffectiveShipCap *= playerCommandShipCount;
			}
			if(EffectiveShipCap > AbsoluteShipCap) { EffectiveShipCap = AbsoluteShipCap; }
			#endregion

			#region resources and knowledge
			//start with our base
			EffectiveMetalProduction = BaseMetalProduction;
			EffectiveCrystalProduction = BaseCrystalProduction;
			EffectiveKnowledgeProduction = BaseKnowledgeProduction;

			// The handicap is a percentage. A positive one raises production, so 50 metal at
			// handicap 20 becomes 60. Metal and crystal are adjusted when either is positive, but
			// a zero base gains nothing.
			if(handicapSubjective > 0) {
				FInt fHandicap = (FInt)handicapSubjective / 100;
				if(EffectiveMetalProduction > 0 || EffectiveCrystalProduction > 0) {
					EffectiveMetalProduction += ((FInt)EffectiveMetalProduction * fHandicap).IntValue;
				}
				if(EffectiveCrystalProduction > 0 || EffectiveMetalProduction > 0) {
					EffectiveCrystalProduction += ((FInt)EffectiveCrystalProduction * fHandicap).IntValue;
				}
				if(EffectiveKnowledgeProduction > 0) {
					EffectiveKnowledgeProduction += ((FInt)EffectiveKnowledgeProduction * fHandicap).IntValue;
				}
			} else if(handicapSubjective < 0) {
				handicapSubjective = Math.Abs(handicapSubjective);
				FInt fHandicap = (FInt)handicapSubjective / 100;
				if(EffectiveMetalProduction >= 1) {
					EffectiveMetalProduction -= ((FInt)EffectiveMetalProduction * fHandicap).IntValue;
					if(EffectiveMetalProduction < 1) { EffectiveMetalProduction = 1; }
				}
				if(EffectiveCrystalProduction >= 1) {
					EffectiveCrystalProduction -= ((FInt)EffectiveCrystalProduction * fHandicap).IntValue;
					if(EffectiveCrystalProduction < 1) { EffectiveCrystalProduction = 1; }
				}
				if(EffectiveKnowledgeProduction >= 1) {
					EffectiveKnowledgeProduction -= ((FInt)EffectiveKnowledgeProduction * fHandicap).IntValue;
					if(EffectiveKnowledgeProduction < 1) { EffectiveKnowledgeProduction = 1; }
				}
			}

			// Marks the cached resource text stale with the same "N" marker that the cost line
			// string uses.
			resourceGeneration = "N";
			#endregion

			//text width
			if(NicheText != "" && !IsForAILoop && Game.Instance.renderer != null && NicheTextSize.Width == 0) {
				NicheTextSize = Game.Instance.renderer.MeasureText(NicheText, FontType.SemiMiniscule);
				NicheTextHalfWidth = NicheTextSize.Width / 2;
			}
		}
	}
	#endregion
}
