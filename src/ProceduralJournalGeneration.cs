/*
 * Builds the closing journal text from end-of-game player statistics, and counts existing journal
 * entries by type. GenerateEpilogueEntry reads each player's PlayerStats and unit type table and
 * takes every phrase from Language.CurrentJournalStrings. It ranks each player's unit types by
 * their share of that player's kills, using private JournalUnitEffectivenessLineItem records. It
 * then walks Game.Instance.planets, appends the closing phrase and returns the accumulated text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

public static class ProceduralJournalGeneration
{
    public static string GenerateEpilogueEntry()
    {
        StringBuilder sb = new StringBuilder();
        // Any exception thrown while building is caught and discarded below. The method then
        // returns whatever text was appended before the failure, possibly only the opening phrase.
        try
        {

            sb.Append(Language.CurrentJournalStrings.GetValue("Journal_EpilogueBeginning"));
            foreach (Player player in Game.Instance.players)
            {
                // Players who built, lost and killed nothing get no paragraph.
                if (player.Stats.TotalShipsBuilt <= 0 && player.Stats.TotalShipsLost <= 0 && player.Stats.TotalShipsKilled <= 0)
                    continue;
                sb.Append("\n");
                sb.Append(player.Name).Append(" ");
                sb.Append(Language.CurrentJournalStrings.GetValue("Journal_BuiltATotalOf")).Append(" ");
                sb.Append(player.Stats.TotalShipsBuilt).Append(" ").Append(Language.CurrentJournalStrings.GetValue("Journal_Ships")).Append(", ");
                sb.Append(Language.CurrentJournalStrings.GetValue("Journal_LostATotalOf")).Append(" ");
                sb.Append(player.Stats.TotalShipsLost).Append(" ").Append(Language.CurrentJournalStrings.GetValue("Journal_Ships")).Append(", ");
                sb.Append(Language.CurrentJournalStrings.GetValue("Journal_AndKilledATotalOf")).Append(" ");
                sb.Append(player.Stats.TotalShipsKilled).Append(" ").Append(Language.CurrentJournalStrings.GetValue("Journal_Ships")).Append(".");
                sb.Append("\n");

                // One line item per unit type this player built. Types with kills in ShipsKilledBy
                // but no entry in ShipsBuilt never appear.
                List<JournalUnitEffectivenessLineItem> sortableContenders = new List<JournalUnitEffectivenessLineItem>();
                foreach (ForegroundObjectType type in player.Stats.ShipsBuilt.Keys)
                {
                    if (player.UnitTypes.ContainsKey(type) == false || player.UnitTypes[type] == null)
                        continue;
                    var spot = new JournalUnitEffectivenessLineItem();
                    spot.ObjectType = type;
                    spot.UnitData = player.UnitTypes[type];
                    sortableContenders.Add(spot);
                    spot.AmountBuilt = player.Stats.ShipsBuilt[type];
                    if (player.Stats.ShipsLost.ContainsKey(type) == true)
                        spot.AmountLost = player.Stats.ShipsLost[type];
                    if (player.Stats.ShipsKilledBy.ContainsKey(type) == true)
                        spot.AmountKilledBy = player.Stats.ShipsKilledBy[type];
                    // Each ratio stays 0 when its denominator is zero. Example: 10 built, 4 lost
                    // and 12 kills out of a player total of 30 give SurvivalRate 0.6,
                    // KillToLossRatio 3.0 and PercentOfTotalKills 0.4.
                    if (spot.AmountBuilt != 0)
                        spot.SurvivalRate = (double)(spot.AmountBuilt - spot.AmountLost) / (double)spot.AmountBuilt;
                    if (spot.AmountLost != 0)
                        spot.KillToLossRatio = (double)spot.AmountKilledBy / (double)spot.AmountLost;
                    if (player.Stats.TotalShipsKilled != 0)
                        spot.PercentOfTotalKills = (double)spot.AmountKilledBy / (double)player.Stats.TotalShipsKilled;
                    if ((player.Stats.MetalSpentTotal + player.Stats.CrystalSpentTotal) != 0)
                        spot.PercentOfRawMaterialExpenditure = ((double)spot.UnitData.MetalCost + (double)spot.UnitData.CrystalCost) / ((double)player.Stats.MetalSpentTotal + (double)player.Stats.CrystalSpentTotal);
                }

                // Sorted by share of kills, highest first; the loop below writes at most three of
                // them.
                sortableContenders.Sort(delegate(JournalUnitEffectivenessLineItem left, JournalUnitEffectivenessLineItem right)
                {
                    return right.PercentOfTotalKills.CompareTo(left.PercentOfTotalKills);
                });
                for (int i = 0; i < 3 && i < sortableContenders.Count; i++)
                {
                    var unit = sortableContenders[i];
                    sb.Append(Language.CurrentJournalStrings.GetValue("Journal_The")).Append(" ").Append(unit.UnitData.ShortName).Append(" ");
                    // The 0.00% format scales the fraction by 100, so 0.4 prints as 40.00%.
                    sb.Append(Language.CurrentJournalStrings.GetValue("Journal_AccountedFor")).Append(" ").Append(unit.PercentOfTotalKills.ToString("0.00%")).Append(" ");
                    sb.Append(Language.CurrentJournalStrings.GetValue("Journal_OfTotalKills")).Append(", ");
                    // The survival rate is left out for AI players.
                    if (player.Type != PlayerType.AI)
                        sb.Append(Language.CurrentJournalStrings.GetValue("Journal_AndHadASurvivalRateOf")).Append(" ").Append(unit.SurvivalRate.ToString("0.00%")).Append(", ");
                    // Printed as the ratio followed by :1, as in 3.00:1.
                    sb.Append(Language.CurrentJournalStrings.GetValue("Journal_AndHadAKillToLossRatioOf")).Append(" ").Append(unit.KillToLossRatio.ToString("0.00")).Append(":1.");
                    sb.Append("\n");
                }
            }

            int numberPlanets = 0;
            int numberPlanetsDestroyed = 0;
            int numberPlanetsOccupiedByPlayer = 0;
            int numberScatteredPeoples = 0;
            int numberDevourersOnPlanets = 0;
            int numberMiningGolemsOnPlanets = 0;

            foreach (Planet pl in Game.Instance.planets)
            {
                if (pl.IsObstacle)
                    continue;
                numberPlanets++;
                if (pl.IsDestroyed)
                    numberPlanetsDestroyed++;
                if (pl.ControllingPlayer < 8)
                    numberPlanetsOccupiedByPlayer++;
                numberDevourersOnPlanets += pl.FgDevourers.Count;
                numberMiningGolemsOnPlanets += pl.FgMiningGolems.Count;
                foreach (List<ForegroundObject> fgs in pl.AllUnitLists)
                {
                    foreach (ForegroundObject fg in fgs)
                    {
                        switch (fg.Type)
                        {
                            case ForegroundObjectType.DysonSphereGolem:
                                break;
                            case ForegroundObjectType.RebellingHumanColony:
                                numberScatteredPeoples++;
                                break;
                            case ForegroundObjectType.DevourerGolem:
                                numberDevourersOnPlanets++;
                                break;
                            case ForegroundObjectType.MiningGolem:
                                numberMiningGolemsOnPlanets++;
                                break;
                            default:
                                break;
                        }
                    }
                }
            }

            sb.Append("\n");
            sb.Append("\n");
            sb.Append(Language.CurrentJournalStrings.GetValue("Journal_EpilogueEnd")).Append("\n");
        }
        catch (Exception)
        {
        }
        return sb.ToString();
    }

    /// <summary>
    /// Counts entries in Game.Instance.JournalEntries whose Type equals type; returns 0 when there
    /// are none.
    /// </summary>
    public static int GetNumberOfExistingJournalEntriesOfType(JournalEntryType type)
    {
        int count = 0;
        foreach (JournalEntry entry in Game.Instance.JournalEntries)
        {
            if (entry.Type != type)
                continue;

            count++;
        }

        return count;
    }

    /// <summary>
    /// Per-unit-type figures for one player's epilogue paragraph. Rates are fractions such as 0.4,
    /// not percentages.
    /// </summary>
    private class JournalUnitEffectivenessLineItem
    {
        public ForegroundObjectType ObjectType;
        public ForegroundUnitType UnitData;
        public int AmountBuilt;
        public int AmountLost;
        public int AmountKilledBy;
        public double SurvivalRate;
        public double KillToLossRatio;
        public double PercentOfTotalKills;
        public double PercentOfRawMaterialExpenditure;
    }
}
