/*
 * Accumulates one player's match statistics and turns them into flat text and back. The Log
 * methods add to totals and per-type dictionaries for ships built, killed, lost, sold, given,
 * received and reclaimed, and store the first game second each tech was logged. LogPlayerSnapshot
 * appends a PlayerSnapshot of economy and fleet state at the current game second.
 * CalculateMilitaryDefensiveEconomicTotals folds the per-type dictionaries into nine category
 * counts, and PrepareSnapshotsForGraph turns the snapshots' cumulative ship totals into deltas.
 * GetCommaString writes counters, dictionaries and snapshots into one comma-separated string,
 * which ReadCommaString parses into a new PlayerStats.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PlayerStats
{
    public long MetalGatheredTotal = 0;
    /// <summary>
    /// None of the four RunningFractionalRawValue fields is written by GetCommaString, so a
    /// PlayerStats rebuilt by ReadCommaString has them at zero.
    /// </summary>
    public long MetalGatheredRunningFractionalRawValue = 0;

    public long CrystalGatheredTotal = 0;
    public long CrystalGatheredRunningFractionalRawValue = 0;

    public long MetalSpentTotal = 0;
    public long MetalSpentRunningFractionalRawValue = 0;

    public long CrystalSpentTotal = 0;
    public long CrystalSpentRunningFractionalRawValue = 0;

    public long KnowledgeGathered = 0;
    public long KnowledgeSpent = 0;

    public int BestMetalRate = 0;
    public int BestCrystalRate = 0;
    public int BestKnowledgeRate = 0;

    /// <summary>
    /// Keyed by unit type. A key exists only after its first LogBuiltShip call, and the values sum
    /// to TotalShipsBuilt as long as builds arrive only through the LogBuiltShip overloads.
    /// </summary>
    public Dictionary<ForegroundObjectType, int> ShipsBuilt = new Dictionary<ForegroundObjectType, int>();
    public int TotalShipsBuilt = 0;

    /// <summary>
    /// Keyed by the type of the ship destroyed. ShipsKilledBy below records the same kills under
    /// the killer's type instead.
    /// </summary>
    public Dictionary<ForegroundObjectType, int> ShipsKilled = new Dictionary<ForegroundObjectType, int>();
    public int TotalShipsKilled = 0;

    //based on kills by units
    public Dictionary<ForegroundObjectType, int> ShipsKilledBy = new Dictionary<ForegroundObjectType, int>();

    public Dictionary<ForegroundObjectType, int> ShipsLost = new Dictionary<ForegroundObjectType, int>();
    public int TotalShipsLost = 0;

    public int TotalShipsSold = 0;

    public int TotalShipsGiven = 0;
    public int TotalShipsReceived = 0;

    public int TotalShipsReclaimed = 0;

    //generated for AARs
    public int MilitaryShipsBuilt = 0;
    /// <summary>
    /// These nine counts are set only by CalculateMilitaryDefensiveEconomicTotals and are not part
    /// of the comma string, so they read zero until that method runs.
    /// </summary>
    public int DefensiveShipsBuilt = 0;
    public int EconomicShipsBuilt = 0;
    public int MilitaryShipsKilled = 0;
    public int DefensiveShipsKilled = 0;
    public int EconomicShipsKilled = 0;
    public int MilitaryShipsLost = 0;
    public int DefensiveShipsLost = 0;
    public int EconomicShipsLost = 0;

    //keys are TechType
    public Dictionary<TechType, int> TechTimes = new Dictionary<TechType, int>();

    /// <summary>
    /// Kills per loss as a whole-number percentage, computed in FInt and converted back with
    /// IntValue: 30 kills and 10 losses give 300. With no losses it returns 100 whatever the kill
    /// count, which also avoids dividing by zero.
    /// </summary>
    public int KillToLossRatio
    {
        get
        {
            if (TotalShipsLost == 0)
                return 100;
            return ((FInt)TotalShipsKilled / (FInt)TotalShipsLost * 100).IntValue;
        }
    }

    /// <summary>
    /// Share of built ships not lost, as a percentage: 20 built and 5 lost give 75. Returns 100
    /// when nothing was built, and goes negative if TotalShipsLost exceeds TotalShipsBuilt.
    /// </summary>
    public int PercentSurvivingShips
    {
        get
        {
            if (TotalShipsBuilt == 0)
                return 100;
            return ((FInt)(TotalShipsBuilt - TotalShipsLost) / (FInt)TotalShipsBuilt * 100).IntValue;
        }
    }

    /// <summary>
    /// Rebuilds the built, killed and lost category counts from the per-type dictionaries, using
    /// p's UnitTypes entry to classify each type. Each group is zeroed before its loop, so repeat
    /// calls don't add up. Types missing from p.UnitTypes, and Mine or Remains types, are skipped,
    /// so category sums can be lower than the matching totals.
    /// </summary>
    public void CalculateMilitaryDefensiveEconomicTotals(Player p)
    {
        MilitaryShipsBuilt = 0;
        DefensiveShipsBuilt = 0;
        EconomicShipsBuilt = 0;
        ForegroundUnitType fgUnitData;
        foreach (KeyValuePair<ForegroundObjectType, int> kvpair in ShipsBuilt)
        {
            if (!p.UnitTypes.ContainsKey(kvpair.Key))
                continue;
            fgUnitData = p.UnitTypes[kvpair.Key];
            if (fgUnitData.ShipType == ShipType.Mine ||
                fgUnitData.ShipType == ShipType.Remains)
                continue;
            // Zero AttackPower counts as economic whatever the speed; AttackPower 5 with MoveSpeed
            // 0 is defensive; AttackPower 5 with MoveSpeed 3, or any negative AttackPower, falls
            // through to military.
            if (fgUnitData.AttackPower == 0)
                EconomicShipsBuilt += kvpair.Value;
            else if (fgUnitData.AttackPower > 0 && fgUnitData.MoveSpeed == 0)
                DefensiveShipsBuilt += kvpair.Value;
            else
                MilitaryShipsBuilt += kvpair.Value;
        }

        MilitaryShipsKilled = 0;
        DefensiveShipsKilled = 0;
        EconomicShipsKilled = 0;
        foreach (KeyValuePair<ForegroundObjectType, int> kvpair in ShipsKilled)
        {
            // Killed types are classified with p's own UnitTypes table as well, not the table of
            // the player who owned them.
            if (!p.UnitTypes.ContainsKey(kvpair.Key))
                continue;
            fgUnitData = p.UnitTypes[kvpair.Key];
            if (fgUnitData.ShipType == ShipType.Mine ||
                fgUnitData.ShipType == ShipType.Remains)
                continue;
            if (fgUnitData.AttackPower == 0)
                EconomicShipsKilled += kvpair.Value;
            else if (fgUnitData.AttackPower > 0 && fgUnitData.MoveSpeed == 0)
                DefensiveShipsKilled += kvpair.Value;
            else
                MilitaryShipsKilled += kvpair.Value;
        }

        MilitaryShipsLost = 0;
        DefensiveShipsLost = 0;
        EconomicShipsLost = 0;
        foreach (KeyValuePair<ForegroundObjectType, int> kvpair in ShipsLost)
        {
            if (!p.UnitTypes.ContainsKey(kvpair.Key))
                continue;
            fgUnitData = p.UnitTypes[kvpair.Key];
            if (fgUnitData.ShipType == ShipType.Mine ||
                fgUnitData.ShipType == ShipType.Remains)
                continue;
            if (fgUnitData.AttackPower == 0)
                EconomicShipsLost += kvpair.Value;
            else if (fgUnitData.AttackPower > 0 && fgUnitData.MoveSpeed == 0)
                DefensiveShipsLost += kvpair.Value;
            else
                MilitaryShipsLost += kvpair.Value;
        }
    }

    /// <summary>
    /// Records nothing while Game.Instance.IsExportingUnitRelativeChart is set, the same gate as
    /// the other per-type Log methods. The key is created at zero first because ++ on the indexer
    /// reads the entry, and Dictionary throws on a missing key.
    /// </summary>
    public void LogBuiltShip(ForegroundObjectType ShipType)
    {
        if (Game.Instance.IsExportingUnitRelativeChart)
            return;
        if (!ShipsBuilt.ContainsKey(ShipType))
            ShipsBuilt[ShipType] = 0;
        ShipsBuilt[ShipType]++;
        TotalShipsBuilt++;
    }

    /// <summary>
    /// Same as the single-ship overload but adds Quantity to both the type count and
    /// TotalShipsBuilt in one step.
    /// </summary>
    public void LogBuiltShip(ForegroundObjectType ShipType, int Quantity)
    {
        if (Game.Instance.IsExportingUnitRelativeChart)
            return;
        if (!ShipsBuilt.ContainsKey(ShipType))
            ShipsBuilt[ShipType] = 0;
        ShipsBuilt[ShipType] += Quantity;
        TotalShipsBuilt += Quantity;
    }

    /// <summary>
    /// Records each kill twice: under the victim's type in ShipsKilled along with TotalShipsKilled,
    /// and under the killer's type in ShipsKilledBy. ShipsKilledBy has no total of its own, and the
    /// journal epilogue reads it to credit unit types with kills.
    /// </summary>
    public void LogKilledShip(ForegroundObjectType KilledType, ForegroundObjectType KillerType)
    {
        if (Game.Instance.IsExportingUnitRelativeChart)
            return;
        if (!ShipsKilled.ContainsKey(KilledType))
            ShipsKilled[KilledType] = 0;
        ShipsKilled[KilledType]++;
        TotalShipsKilled++;
        if (!ShipsKilledBy.ContainsKey(KillerType))
            ShipsKilledBy[KillerType] = 0;
        ShipsKilledBy[KillerType]++;
    }

    public void LogLostShip(ForegroundObjectType ShipType)
    {
        if (Game.Instance.IsExportingUnitRelativeChart)
            return;
        if (!ShipsLost.ContainsKey(ShipType))
            ShipsLost[ShipType] = 0;
        ShipsLost[ShipType]++;
        TotalShipsLost++;
    }

    /// <summary>
    /// The sold, given, received and reclaimed counters keep totals only, with no per-type
    /// breakdown. Unlike the per-type Log methods, they are not gated on
    /// IsExportingUnitRelativeChart.
    /// </summary>
    public void LogSoldShip()
    {
        TotalShipsSold++;
    }

    public void LogGivenShip()
    {
        TotalShipsGiven++;
    }

    public void LogReceivedShip()
    {
        TotalShipsReceived++;
    }

    public void LogReclaimedShip()
    {
        TotalShipsReclaimed++;
    }

    /// <summary>
    /// Keeps the game second of the first call for each tech. Later calls for the same tech leave
    /// the earlier time in place.
    /// </summary>
    public void LogTechTime(TechType Tech)
    {
        if (TechTimes.ContainsKey(Tech))
            return;
        TechTimes[Tech] = Game.Instance.GameSecond;
    }

    /// <summary>
    /// Kept in the order logged. PrepareSnapshotsForGraph depends on that order when it differences
    /// consecutive entries.
    /// </summary>
    public List<PlayerSnapshot> snapShots = new List<PlayerSnapshot>();
    /// <summary>
    /// Captures p's rates, stockpiles, ship counts by mark, score and planet counts at the current
    /// game second, plus this object's cumulative ship totals. The New* fields stay zero until
    /// PrepareSnapshotsForGraph runs.
    /// </summary>
    public void LogPlayerSnapshot(Player p)
    {
        PlayerSnapshot ps = new PlayerSnapshot();
        ps.GameSecond = Game.Instance.GameSecond;
        ps.MetalPerSecond = p.MetalInPerEvent.IntValue;
        ps.CrystalPerSecond = p.CrystalInPerEvent.IntValue;
        ps.KnowledgePerSecond = p.LastKnowledgePerEvent;
        ps.StoredMetal = p.StoredMetal.IntValue;
        ps.StoredCrystal = p.StoredCrystal.IntValue;
        ps.StoredKnowledge = p.StoredKnowledge;
        ps.NetEnergy = p.NetEnergy;
        ps.TotalShips = p.AllMyShips.Count;
        ps.MarkIShips = p.MarkIShips.Count;
        ps.MarkIIShips = p.MarkIIShips.Count;
        ps.MarkIIIShips = p.MarkIIIShips.Count;
        ps.MarkIVShips = p.MarkIVShips.Count;
        ps.MarkVShips = p.MarkVShips.Count;
        ps.TotalShipsBuilt = TotalShipsBuilt;
        ps.TotalShipsKilled = TotalShipsKilled;
        ps.TotalShipsLost = TotalShipsLost;
        ps.NumberTechnologies = p.UnlockedTechTypes.Count;
        ps.Score = p.Score;
        ps.AIProgress = p.AIProgressionLevelEffective;
        ps.PlanetsHeld = 0;
        ps.TotalExploredPlanets = 0;
        foreach (Planet pl in Game.Instance.planets)
        {
            if (pl.ControllingPlayer == p.Number)
                ps.PlanetsHeld++;
            // A planet counts as explored if LastScoutedGameSecond is zero or more, or if its
            // controller is on the same team as Game.Instance.LocalPlayerNumber. The team test
            // uses the local player, not p.
            if (pl.LastScoutedGameSecond >= 0 || Player.AreSameTeam(pl.ControllingPlayer, Game.Instance.LocalPlayerNumber))
                ps.TotalExploredPlanets++;
        }
        snapShots.Add(ps);
    }

    /// <summary>
    /// Sets NewShipsBuilt, NewShipsKilled and NewShipsLost to the change since the previous
    /// snapshot. The first snapshot is compared with a zeroed PlayerSnapshot, so its deltas equal
    /// its totals: built totals 5, 12, 12 give 5, 7, 0. Values are overwritten on each call, so
    /// running it again gives the same result. It must be run after ReadCommaString, because the
    /// deltas are not serialized.
    /// </summary>
    public void PrepareSnapshotsForGraph()
    {
        PlayerSnapshot lastSnapShot = new PlayerSnapshot();
        foreach (PlayerSnapshot ps in snapShots)
        {
            ps.NewShipsBuilt = ps.TotalShipsBuilt - lastSnapShot.TotalShipsBuilt;
            ps.NewShipsKilled = ps.TotalShipsKilled - lastSnapShot.TotalShipsKilled;
            ps.NewShipsLost = ps.TotalShipsLost - lastSnapShot.TotalShipsLost;
            lastSnapShot = ps;
        }
    }

    /// <summary>
    /// Writes 22 comma-separated fields. Indexes 0 to 14 are scalar totals, 15 to 17 the built,
    /// killed and lost maps, 18 TotalShipsReclaimed, 19 TechTimes, 20 ShipsKilledBy and 21 the
    /// snapshots. Each map is key^count pairs joined by @ with enum keys written as integers, such
    /// as 3^10@7^2, and an empty map gives an empty field. ReadCommaString reads by these
    /// positions, so any change here must be matched there.
    /// </summary>
    public string GetCommaString()
    {
        string s = string.Empty;
        foreach (KeyValuePair<ForegroundObjectType, int> kvpair in ShipsBuilt)
        {
            // The @ goes before every pair except the first, so no trailing separator is left to
            // split into an empty entry.
            if (s != string.Empty)
                s += "@";
            s += (int)kvpair.Key + "^" + kvpair.Value;
        }

        string s2 = string.Empty;
        foreach (KeyValuePair<ForegroundObjectType, int> kvpair in ShipsKilled)
        {
            if (s2 != string.Empty)
                s2 += "@";
            s2 += (int)kvpair.Key + "^" + kvpair.Value;
        }

        string s3 = string.Empty;
        foreach (KeyValuePair<ForegroundObjectType, int> kvpair in ShipsLost)
        {
            if (s3 != string.Empty)
                s3 += "@";
            s3 += (int)kvpair.Key + "^" + kvpair.Value;
        }

        string s4 = string.Empty;
        foreach (KeyValuePair<TechType, int> kvpair in TechTimes)
        {
            if (s4 != string.Empty)
                s4 += "@";
            s4 += (int)kvpair.Key + "^" + kvpair.Value;
        }

        string s5 = string.Empty;
        foreach (KeyValuePair<ForegroundObjectType, int> kvpair in ShipsKilledBy)
        {
            if (s5 != string.Empty)
                s5 += "@";
            s5 += (int)kvpair.Key + "^" + kvpair.Value;
        }

        string s6 = string.Empty;
        foreach (PlayerSnapshot ps in snapShots)
        {
            if (s6 != string.Empty)
                s6 += "@";
            // Each snapshot contributes its %-separated PercentString. Because the separators are
            // % here, @ between snapshots and commas between fields, the three levels split apart
            // cleanly.
            s6 += ps.PercentString();
        }

        return MetalGatheredTotal + "," + CrystalGatheredTotal + "," + KnowledgeGathered + "," + BestMetalRate + "," + BestCrystalRate + "," + BestKnowledgeRate + "," +
            MetalSpentTotal + "," + CrystalSpentTotal + "," + KnowledgeSpent + "," + TotalShipsBuilt + "," + TotalShipsKilled + "," + TotalShipsLost + "," +
            TotalShipsSold + "," + TotalShipsGiven + "," + TotalShipsReceived + "," +
            s + "," + s2 + "," + s3 + "," + TotalShipsReclaimed + "," + s4 + "," + s5 + "," + s6;
    }

    /// <summary>
    /// Parses the GetCommaString layout into a new PlayerStats, or returns null for an empty
    /// string. Fields 0 to 18 are required. Fields 19 to 21 are read only when present, so a
    /// shorter string loads with empty TechTimes, ShipsKilledBy and snapshots. Convert throws on a
    /// non-numeric field.
    /// </summary>
    public static PlayerStats ReadCommaString(string CommaString)
    {
        if (CommaString == string.Empty)
            return null;
        string[] strings = CommaString.Split(',');
        PlayerStats ps = new PlayerStats();
        ps.MetalGatheredTotal = Convert.ToInt64(strings[0]);
        ps.CrystalGatheredTotal = Convert.ToInt64(strings[1]);
        ps.KnowledgeGathered = Convert.ToInt64(strings[2]);
        ps.BestMetalRate = Convert.ToInt32(strings[3]);
        ps.BestCrystalRate = Convert.ToInt32(strings[4]);
        ps.BestKnowledgeRate = Convert.ToInt32(strings[5]);
        ps.MetalSpentTotal = Convert.ToInt64(strings[6]);
        ps.CrystalSpentTotal = Convert.ToInt64(strings[7]);
        ps.KnowledgeSpent = Convert.ToInt64(strings[8]);
        ps.TotalShipsBuilt = Convert.ToInt32(strings[9]);
        ps.TotalShipsKilled = Convert.ToInt32(strings[10]);
        ps.TotalShipsLost = Convert.ToInt32(strings[11]);
        ps.TotalShipsSold = Convert.ToInt32(strings[12]);
        ps.TotalShipsGiven = Convert.ToInt32(strings[13]);
        ps.TotalShipsReceived = Convert.ToInt32(strings[14]);

        // TotalShipsReclaimed sits at index 18, after the three ship maps, matching where
        // GetCommaString places it.
        ps.TotalShipsReclaimed = Convert.ToInt32(strings[18]);

        if (strings[15] != string.Empty)
        {
            string[] strings1 = strings[15].Split('@');
            if (strings1.Length > 0)
            {
                foreach (string s1 in strings1)
                {
                    string[] strings2 = s1.Split('^');
                    // Each pair splits on ^ into type and count. Assigning through the indexer
                    // means a repeated key keeps its last count.
                    ps.ShipsBuilt[(ForegroundObjectType)Convert.ToInt32(strings2[0])] = Convert.ToInt32(strings2[1]);
                }
            }
        }

        if (strings[16] != string.Empty)
        {
            string[] strings1 = strings[16].Split('@');
            if (strings1.Length > 0)
            {
                foreach (string s1 in strings1)
                {
                    string[] strings2 = s1.Split('^');
                    ps.ShipsKilled[(ForegroundObjectType)Convert.ToInt32(strings2[0])] = Convert.ToInt32(strings2[1]);
                }
            }
        }

        if (strings[17] != string.Empty)
        {
            string[] strings1 = strings[17].Split('@');
            if (strings1.Length > 0)
            {
                foreach (string s1 in strings1)
                {
                    string[] strings2 = s1.Split('^');
                    ps.ShipsLost[(ForegroundObjectType)Convert.ToInt32(strings2[0])] = Convert.ToInt32(strings2[1]);
                }
            }
        }

        // The length check lets a string with only 19 fields load without an index error.
        if (strings.Length > 19 && strings[19] != string.Empty)
        {
            string[] strings1 = strings[19].Split('@');
            if (strings1.Length > 0)
            {
                foreach (string s1 in strings1)
                {
                    string[] strings2 = s1.Split('^');
                    ps.TechTimes[(TechType)Convert.ToInt32(strings2[0])] = Convert.ToInt32(strings2[1]);
                }
            }
        }

        if (strings.Length > 20 && strings[20] != string.Empty)
        {
            string[] strings1 = strings[20].Split('@');
            if (strings1.Length > 0)
            {
                foreach (string s1 in strings1)
                {
                    string[] strings2 = s1.Split('^');
                    ps.ShipsKilledBy[(ForegroundObjectType)Convert.ToInt32(strings2[0])] = Convert.ToInt32(strings2[1]);
                }
            }
        }

        //logging info per snapshot
        if (strings.Length > 21 && strings[21] != string.Empty)
        {
            // Each @-separated piece is one snapshot in PercentString form. They are added in
            // order, so PrepareSnapshotsForGraph can difference them afterwards.
            string[] strings1 = strings[21].Split('@');
            if (strings1.Length > 0)
            {
                foreach (string s1 in strings1)
                {
                    ps.snapShots.Add(PlayerSnapshot.ReadPercentString(s1));
                }
            }
        }

        return ps;
    }
}

/// <summary>
/// One point-in-time record of a player's economy, fleet and progress. The ship totals are
/// cumulative, and the New* fields hold per-interval differences once they are prepared.
/// </summary>
public class PlayerSnapshot
{
    public int GameSecond;
    public int MetalPerSecond;
    public int CrystalPerSecond;
    public int KnowledgePerSecond;

    public int StoredMetal;
    public int StoredCrystal;
    public int StoredKnowledge;
    public int NetEnergy;

    public int NumberTechnologies;
    public int Score;
    public int PlanetsHeld;

    public int TotalShips;
    public int MarkIShips;
    public int MarkIIShips;
    public int MarkIIIShips;
    public int MarkIVShips;
    public int MarkVShips;

    public int TotalShipsBuilt;
    public int TotalShipsKilled;
    public int TotalShipsLost;
    public int AIProgress;
    public int TotalExploredPlanets;

    public int NewShipsBuilt;
    public int NewShipsKilled;
    public int NewShipsLost;
    
    /// <summary>
    /// Game time in hours for graphing: a GameSecond of 5400 gives 1.5.
    /// </summary>
    public double PartialHour
    {
        get
        {
            return ((double)GameSecond / 3600.0);
        }
    }

    /// <summary>
    /// Joins 22 values with %. The position order differs from the field declarations: GameSecond
    /// is at index 15, MarkVShips at 19, and AIProgress and TotalExploredPlanets come last.
    /// ReadPercentString must use the same indexes. The New* deltas are not included.
    /// </summary>
    public string PercentString()
    {
        return MetalPerSecond + "%" + CrystalPerSecond + "%" + KnowledgePerSecond + "%" + StoredMetal + "%" + StoredCrystal + "%" + StoredKnowledge + "%" + NetEnergy +
            "%" + TotalShips + "%" + MarkIShips + "%" + MarkIIShips + "%" + MarkIIIShips + "%" + MarkIVShips + "%" + TotalShipsBuilt + "%" + TotalShipsKilled + "%" + TotalShipsLost +
            "%" + GameSecond + "%" + NumberTechnologies + "%" + Score + "%" + PlanetsHeld + "%" + MarkVShips + "%" + AIProgress + "%" + TotalExploredPlanets;
    }

    /// <summary>
    /// Returns null for an empty string. Otherwise each field is guarded by a length check, so
    /// missing trailing pieces leave their fields at zero. For example, 16 pieces fill everything
    /// through GameSecond and leave NumberTechnologies onward at zero.
    /// </summary>
    public static PlayerSnapshot ReadPercentString(string PercentString)
    {
        if (PercentString == string.Empty)
            return null;
        string[] strings = PercentString.Split('%');
        PlayerSnapshot p = new PlayerSnapshot();
        if (strings.Length > 0)
            p.MetalPerSecond = Convert.ToInt32(strings[0]);
        if (strings.Length > 1)
            p.CrystalPerSecond = Convert.ToInt32(strings[1]);
        if (strings.Length > 2)
            p.KnowledgePerSecond = Convert.ToInt32(strings[2]);

        if (strings.Length > 3)
            p.StoredMetal = Convert.ToInt32(strings[3]);
        if (strings.Length > 4)
            p.StoredCrystal = Convert.ToInt32(strings[4]);
        if (strings.Length > 5)
            p.StoredKnowledge = Convert.ToInt32(strings[5]);
        if (strings.Length > 6)
            p.NetEnergy = Convert.ToInt32(strings[6]);

        if (strings.Length > 7)
            p.TotalShips = Convert.ToInt32(strings[7]);
        if (strings.Length > 8)
            p.MarkIShips = Convert.ToInt32(strings[8]);
        if (strings.Length > 9)
            p.MarkIIShips = Convert.ToInt32(strings[9]);
        if (strings.Length > 10)
            p.MarkIIIShips = Convert.ToInt32(strings[10]);
        if (strings.Length > 11)
            p.MarkIVShips = Convert.ToInt32(strings[11]);
        if (strings.Length > 12)
            p.TotalShipsBuilt = Convert.ToInt32(strings[12]);
        if (strings.Length > 13)
            p.TotalShipsKilled = Convert.ToInt32(strings[13]);
        if (strings.Length > 14)
            p.TotalShipsLost = Convert.ToInt32(strings[14]);

        if (strings.Length > 15)
            p.GameSecond = Convert.ToInt32(strings[15]);
        if (strings.Length > 16)
            p.NumberTechnologies = Convert.ToInt32(strings[16]);
        if (strings.Length > 17)
            p.Score = Convert.ToInt32(strings[17]);
        if (strings.Length > 18)
            p.PlanetsHeld = Convert.ToInt32(strings[18]);

        if (strings.Length > 19)
            p.MarkVShips = Convert.ToInt32(strings[19]);
        if (strings.Length > 20)
            p.AIProgress = Convert.ToInt32(strings[20]);
        if (strings.Length > 21)
            p.TotalExploredPlanets = Convert.ToInt32(strings[21]);

        return p;
    }
}
