/*
 * Records, for one attacker type, how well it fares against each defender ship type and ranks
 * those matchups, and holds build-queue entries that round-trip through a comma-separated text
 * form. RelativeStrengths filters each reported fight and keeps only the best result per defender
 * ShipType in both a dictionary and a list. RankAgainstTypes then sorts that list and numbers it.
 * BuyQueueItem clamps its scheduled count and serializes to and from a four-field string.
 */
using System;
using System.Collections.Generic;

namespace AIWar
{
    public class RelativeStrengths
    {
        public ForegroundObjectType AttackerType;
        /// <summary>
        /// The dictionary and the list hold the same RelativeStrength objects; AddAgainstType adds
        /// and removes from both so they stay in step.
        /// </summary>
        public Dictionary<ShipType, RelativeStrength> AgainstTypes = new Dictionary<ShipType, RelativeStrength>();
        public List<RelativeStrength> AgainstTypesList = new List<RelativeStrength>();

        ForegroundUnitType attackerUnitType;

        public RelativeStrengths(ForegroundObjectType AttackerType)
        {
            this.AttackerType = AttackerType;
            // Unlike the defender in AddAgainstType, the attacker type is looked up here with no
            // presence check.
            this.attackerUnitType = DatabaseContent.FgPrototypes[AttackerType].UnitData;
        }

        public void AddAgainstType(ForegroundObjectType DefenderType,
            int AttackerHealthPercentRemaining, int AttackerTimeTaken)
        {
            if (!DatabaseContent.FgPrototypes.ContainsKey(DefenderType))
            {
                return;
            }

            ForegroundUnitType defenderUnitType =
                DatabaseContent.FgPrototypes[DefenderType].UnitData;
            // Starships and turrets never enter the table, and neither do defenders of a different
            // RelativeShipLevel.
            if (defenderUnitType.IsStarship || defenderUnitType.IsTurret)
            {
                return;
            }
            if (this.attackerUnitType.RelativeShipLevel !=
                defenderUnitType.RelativeShipLevel)
            {
                return;
            }
            // Fights the attacker lost, or that reached the time limit, are not recorded.
            if (AttackerHealthPercentRemaining <= 0 ||
                AttackerTimeTaken >= Game.MAX_RELATIVE_TIME)
            {
                return;
            }

            // Several defender object types can share one ShipType, so only the best result per
            // ShipType is kept. If the stored result has 60 percent health left, a new 55 is
            // dropped, while a new 60 or 70 replaces it; a tie goes to the newer result.
            if (this.AgainstTypes.ContainsKey(defenderUnitType.ShipType))
            {
                if (this.AgainstTypes[defenderUnitType.ShipType].AttackerHealthPercentRemaining
                    > AttackerHealthPercentRemaining)
                {
                    return;
                }
                else
                {
                    RelativeStrength r0 = this.AgainstTypes[defenderUnitType.ShipType];
                    this.AgainstTypes.Remove(r0.DefenderType);
                    this.AgainstTypesList.Remove(r0);
                }
            }

            RelativeStrength rs = new RelativeStrength();
            rs.AttackerType = this.AttackerType;
            rs.DefenderType = defenderUnitType.ShipType;
            rs.AttackerHealthPercentRemaining = AttackerHealthPercentRemaining;
            rs.AttackerTimeTaken = AttackerTimeTaken;
            this.AgainstTypes.Add(rs.DefenderType, rs);
            this.AgainstTypesList.Add(rs);

        }

        /// <summary>
        /// Call this after all AddAgainstType calls, because adding later leaves the new entry with
        /// a Rank of 0.
        /// </summary>
        public void RankAgainstTypes()
        {
            // Sorts by health remaining, highest first, then by time taken, shortest first. For
            // example, (80, 30), (80, 20) and (50, 10) get ranks 2, 1 and 3.
            this.AgainstTypesList.Sort(
                delegate(RelativeStrength rs1, RelativeStrength rs2)
                {
                    int healthComparison = rs2.AttackerHealthPercentRemaining.CompareTo(
                        rs1.AttackerHealthPercentRemaining);
                    if (healthComparison == 0)
                    {
                        return rs1.AttackerTimeTaken.CompareTo(rs2.AttackerTimeTaken);
                    }
                    else
                    {
                        return healthComparison;
                    }
                });

            int rank = 1;
            foreach (RelativeStrength rs in this.AgainstTypesList)
            {
                rs.Rank = rank++;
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

    public class BuyQueueItem
    {
        private int numberScheduled;
        public int NumberScheduled
        {
            get
            {
                return this.numberScheduled;
            }
            set
            {
                // The count is clamped to the range 0 to 50, so 75 is stored as 50 and -3 as 0.
                if (value < 0)
                {
                    value = 0;
                }
                if (value > 50)
                {
                    value = 50;
                }
                this.numberScheduled = value;
            }
        }

        public int NumberBuilt;
        /// <summary>
        /// -1 is the value used when no template index was given.
        /// </summary>
        public int TemplateIndex = -1;

        public ForegroundObjectType TypeToBuild;
        public ForegroundObject Parent;

        public BuyQueueItem(ForegroundObject Parent, int NumberScheduled, int NumberBuilt,
            ForegroundObjectType TypeToBuild)
            : this(Parent, NumberScheduled, NumberBuilt, TypeToBuild, -1)
        { }


        public BuyQueueItem(ForegroundObject Parent, int NumberScheduled, int NumberBuilt,
            ForegroundObjectType TypeToBuild, int TemplateIndex)
        {
            // The count is assigned through the property, so the constructor clamps it too.
            this.NumberScheduled = NumberScheduled;
            this.NumberBuilt = NumberBuilt;
            this.TypeToBuild = TypeToBuild;
            this.Parent = Parent;
            this.TemplateIndex = TemplateIndex;
        }

        public string GetCommaString()
        {
            // The fields are written as type as an integer, then scheduled, built and template
            // index, which is the order ReadCommaString parses.
            return ((int)this.TypeToBuild).ToString() + ","
                + this.NumberScheduled.ToString() + ","
                + this.NumberBuilt.ToString() + ","
                + this.TemplateIndex.ToString();
        }

        public static BuyQueueItem ReadCommaString(ForegroundObject Parent, string CommaString)
        {
            // An empty string yields null rather than an item.
            if (CommaString == "")
            {
                return null;
            }

            string[] items = CommaString.Split(new char[] { ',' });
            ForegroundObjectType TypeToBuild = (ForegroundObjectType)Convert.ToInt32(items[0]);
            int NumberScheduled = Convert.ToInt32(items[1]);
            int NumberBuilt = Convert.ToInt32(items[2]);
            int TemplateIndex = -1;
            // A string with only three fields is accepted, and its TemplateIndex stays -1.
            if (items.Length > 3)
            {
                TemplateIndex = Convert.ToInt32(items[3]);
            }

            return new BuyQueueItem(Parent, NumberScheduled, NumberBuilt, TypeToBuild, TemplateIndex);
        }
    }
}
