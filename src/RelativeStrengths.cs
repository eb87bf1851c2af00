/*
 * Collects, for one attacking unit type, the best recorded result against each defender ShipType
 * at the same relative ship level, then ranks those results. AddAgainstType filters each result
 * and keeps the strongest outcome per ShipType in both a dictionary and a parallel list.
 * RankAgainstTypes sorts that list and numbers it from 1.
 */
using System;
using System.Collections.Generic;

public class RelativeStrengths
{
    public ForegroundObjectType AttackerType;
    private ForegroundUnitType attackerUnitType;

    public Dictionary<ShipType, RelativeStrength> AgainstTypes = new Dictionary<ShipType, RelativeStrength>();
    public List<RelativeStrength> AgainstTypesList = new List<RelativeStrength>();

    public RelativeStrengths(ForegroundObjectType AttackerType)
    {
        this.AttackerType = AttackerType;
        attackerUnitType = DatabaseContent.FgPrototypes[AttackerType].UnitData;
    }

    /// <summary>
    /// Ignores defenders missing from DatabaseContent.FgPrototypes, starships, turrets, other ship
    /// levels, fights the attacker didn't survive and fights reaching Game.MAX_RELATIVE_TIME.
    /// Entries are keyed by ShipType, so different unit types sharing a ShipType compete for one
    /// slot. An existing entry is replaced unless its health remaining is strictly higher, so a tie
    /// goes to the newer result.
    /// </summary>
    public void AddAgainstType(ForegroundObjectType DefenderType, int AttackerHealthPercentRemaining, int AttackerTimeTaken)
    {
        if (!DatabaseContent.FgPrototypes.ContainsKey(DefenderType))
            return;
        ForegroundUnitType defenderUnitType = DatabaseContent.FgPrototypes[DefenderType].UnitData;
        if (defenderUnitType.IsStarship || defenderUnitType.IsTurret)
            return;
        if (attackerUnitType.RelativeShipLevel != defenderUnitType.RelativeShipLevel)
            return;
        if (AttackerHealthPercentRemaining <= 0 ||
            AttackerTimeTaken >= Game.MAX_RELATIVE_TIME)
            return;
        if (AgainstTypes.ContainsKey(defenderUnitType.ShipType))
        {
            if (AgainstTypes[defenderUnitType.ShipType].AttackerHealthPercentRemaining > AttackerHealthPercentRemaining)
                return;
            RelativeStrength rs = AgainstTypes[defenderUnitType.ShipType];
            // Both collections are changed together so they always hold the same entries.
            AgainstTypes.Remove(rs.DefenderType);
            AgainstTypesList.Remove(rs);
        }

        RelativeStrength rsInner = new RelativeStrength();
        rsInner.AttackerType = AttackerType;
        rsInner.DefenderType = defenderUnitType.ShipType;
        rsInner.AttackerHealthPercentRemaining = AttackerHealthPercentRemaining;
        rsInner.AttackerTimeTaken = AttackerTimeTaken;
        AgainstTypes.Add(rsInner.DefenderType, rsInner);
        AgainstTypesList.Add(rsInner);
    }

    public void RankAgainstTypes()
    {
        // Most health remaining comes first, then the shortest time. Results of 80% in 20, 80% in
        // 30 and 50% get ranks 1, 2 and 3.
        AgainstTypesList.Sort(delegate(RelativeStrength rs1, RelativeStrength rs2)
        {
            int result = rs2.AttackerHealthPercentRemaining.CompareTo(rs1.AttackerHealthPercentRemaining);
            if (result == 0)
                return rs1.AttackerTimeTaken.CompareTo(rs2.AttackerTimeTaken);
            return result;
        });
        int nextRank = 1;
        foreach (RelativeStrength rs in AgainstTypesList)
        {
            rs.Rank = nextRank;
            nextRank++;
        }
    }
}

public class RelativeStrength
{
    public ForegroundObjectType AttackerType;
    public ShipType DefenderType;
    public int AttackerHealthPercentRemaining;
    public int AttackerTimeTaken;
    public int Rank;
}
