/*
 * Builds the epilogue journal text from each player's ship statistics, and counts existing journal
 * entries by type. For each player who built, lost or killed any ship, GenerateEpilogueEntry
 * appends a summary line. It then works out per-ship-type ratios into private line items, sorts
 * them by share of kills and writes at most the top three. All wording comes from the current
 * journal language strings, with numbers and ship names placed between them. Any exception ends
 * the text where it stopped, and the part built so far is returned.
 */
#region References
using System;
using System.Collections.Generic;
using System.Text;
#endregion

namespace AIWar
{
	/// <summary>
	/// This class handles procedural (or, rather, automatic) generation of the epilogue
	/// journal entry, filling in the current game's statistics in.  
	/// </summary>
	public static class ProceduralJournalGeneration
	{
		#region Types
		/// <summary>
		/// Holds one ship type's raw counts and derived ratios for one player; each derived field
		/// stays 0 when its divisor is zero.
		/// </summary>
		private class JournalUnitEffectivenessLineItem
		{
			public ForegroundObjectType ObjectType;
			public ForegroundUnitType UnitData;

			// Actual stats
			public int AmountBuilt;
			public int AmountLost;
			public int AmountKilledBy;

			// Derived stats
			public double SurvivalRate;
			public double KillToLossRatio;
			public double PercentOfTotalKills;
			public double PercentOfRawMaterialExpenditure;
		}
		#endregion

		#region Methods - public static
		public static string GenerateEpilogueEntry()
		{
			StringBuilder journalEntryText = new StringBuilder();

			try
			{
				journalEntryText.Append(Language.CurrentJournalStrings.GetValue("Journal_EpilogueBeginning"));
				foreach (Player player in Game.Instance.players)
				{
					// Players with no ship activity at all are skipped entirely, including their
					// summary line.
					if ((player.Stats.TotalShipsBuilt > 0) || (player.Stats.TotalShipsLost > 0) || (player.Stats.TotalShipsKilled > 0))
					{
						// Some summary stats
						journalEntryText.Append(Environment.NewLine);
						journalEntryText.Append(player.Name).Append(" ");
						journalEntryText.Append(Language.CurrentJournalStrings.GetValue("Journal_BuiltATotalOf")).Append(" ");
						journalEntryText.Append(player.Stats.TotalShipsBuilt).Append(" ").Append(Language.CurrentJournalStrings.GetValue("Journal_Ships")).Append(", ");
						journalEntryText.Append(Language.CurrentJournalStrings.GetValue("Journal_LostATotalOf")).Append(" ");
						journalEntryText.Append(player.Stats.TotalShipsLost).Append(" ").Append(Language.CurrentJournalStrings.GetValue("Journal_Ships")).Append(", ");
						journalEntryText.Append(Language.CurrentJournalStrings.GetValue("Journal_AndKilledATotalOf")).Append(" ");
						journalEntryText.Append(player.Stats.TotalShipsKilled).Append(" ").Append(Language.CurrentJournalStrings.GetValue("Journal_Ships")).Append(".");
						journalEntryText.Append(Environment.NewLine);

						// Compute semi-detailed stats on the effectiveness of the player's different ship types
						List<JournalUnitEffectivenessLineItem> lineItems = new List<JournalUnitEffectivenessLineItem>();
						foreach (ForegroundObjectType objType in player.Stats.ShipsBuilt.Keys)
						{
							// Types recorded as built but with no unit data are left out, since
							// the short name and costs come from that data.
							if (player.UnitTypes.ContainsKey(objType) && (player.UnitTypes[objType] != null))
							{
								JournalUnitEffectivenessLineItem lineItem = new JournalUnitEffectivenessLineItem();
								lineItem.ObjectType = objType;
								lineItem.UnitData = player.UnitTypes[objType];
								lineItems.Add(lineItem);

								lineItem.AmountBuilt = player.Stats.ShipsBuilt[objType];

								if (player.Stats.ShipsLost.ContainsKey(objType))
								{
									lineItem.AmountLost = player.Stats.ShipsLost[objType];
								}

								if (player.Stats.ShipsKilledBy.ContainsKey(objType))
								{
									lineItem.AmountKilledBy = player.Stats.ShipsKilledBy[objType];
								}

								if (lineItem.AmountBuilt != 0)
								{
									// Survival is (built - lost) / built, e.g. 10 built and 4 lost
									// gives 0.6.
									lineItem.SurvivalRate = (double)(lineItem.AmountBuilt - lineItem.AmountLost) / (double)lineItem.AmountBuilt;
								}
								if (lineItem.AmountLost != 0)
								{
									// Kills per loss, e.g. 9 kills and 3 losses gives 3.0, later
									// written as "3.00:1"; with no losses the ratio stays 0.
									lineItem.KillToLossRatio = (double)lineItem.AmountKilledBy / (double)lineItem.AmountLost;
								}

								if (player.Stats.TotalShipsKilled != 0)
								{
									// Share of this player's total kills, e.g. 12 of 48 gives
									// 0.25.
									lineItem.PercentOfTotalKills = (double)lineItem.AmountKilledBy / (double)player.Stats.TotalShipsKilled;
								}

								if ((player.Stats.MetalSpentTotal + player.Stats.CrystalSpentTotal) != 0)
								{
									// One unit's metal plus crystal cost divided by everything the
									// player spent on both, e.g. a cost of 100 + 50 against 3000
									// spent gives 0.05.
									lineItem.PercentOfRawMaterialExpenditure = ((double)lineItem.UnitData.MetalCost + (double)lineItem.UnitData.CrystalCost) / ((double)player.Stats.MetalSpentTotal + (double)player.Stats.CrystalSpentTotal);
								}
							}
						}

						// Sort them by kill count
						lineItems.Sort(delegate(JournalUnitEffectivenessLineItem left, JournalUnitEffectivenessLineItem right)
						{
							// Comparing right to left gives descending order, so the type with the
							// largest share of kills comes first; List.Sort is not stable, so ties
							// may come out in any order.
							return right.PercentOfTotalKills.CompareTo(left.PercentOfTotalKills);
						});

						// Now construct the journal entry
						for (int i = 0; (i < 3) && (i < lineItems.Count); i++)
						{
							// Only the first three items after sorting are written, or fewer if
							// the player had fewer qualifying types.
							JournalUnitEffectivenessLineItem lineItem = lineItems[i];

							journalEntryText.Append(Language.CurrentJournalStrings.GetValue("Journal_The")).Append(" ").Append(lineItem.UnitData.ShortName).Append(" ");
							// The "0.00%" format multiplies by 100, so 0.25 prints as 25.00%, with
							// separators from the current culture.
							journalEntryText.Append(Language.CurrentJournalStrings.GetValue("Journal_AccountedFor")).Append(" ").Append(lineItem.PercentOfTotalKills.ToString("0.00%")).Append(" ");
							journalEntryText.Append(Language.CurrentJournalStrings.GetValue("Journal_OfTotalKills")).Append(", ");
							// The survival rate is written only for players whose type is not AI.
							if (player.Type != PlayerType.AI)
							{
								journalEntryText.Append(Language.CurrentJournalStrings.GetValue("Journal_AndHadASurvivalRateOf")).Append(" ").Append(lineItem.SurvivalRate.ToString("0.00%")).Append(", ");
							}
							journalEntryText.Append(Language.CurrentJournalStrings.GetValue("Journal_AndHadAKillToLossRatioOf")).Append(" ").Append(lineItem.KillToLossRatio.ToString("0.00")).Append(":1.");
							journalEntryText.Append(Environment.NewLine);
						}
					}
				}


				// And closing text
				journalEntryText.Append(Environment.NewLine);
				journalEntryText.Append(Environment.NewLine);
				journalEntryText.Append(Language.CurrentJournalStrings.GetValue("Journal_EpilogueEnd")).Append(Environment.NewLine);
			}
			catch (Exception)
			{
			}

			return journalEntryText.ToString();
		}

		/// <summary>
		/// Counts the entries in the game's journal list whose Type equals the given type; returns
		/// 0 when none match.
		/// </summary>
		public static int GetNumberOfExistingJournalEntriesOfType(JournalEntryType type)
		{
			int count = 0;

			foreach (JournalEntry entry in Game.Instance.JournalEntries)
			{
				if (entry.Type == type)
				{
					count++;
				}
			}

			return count;
		}
		#endregion
	}
}
