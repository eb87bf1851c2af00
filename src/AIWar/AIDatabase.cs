/*
 * Collects, for one defender type, how attacker ship types fared against it and ranks them.
 * AddAgainstType filters each result and keeps at most one per attacker ShipType, in both a
 * dictionary and a list. RankAgainstTypes then sorts the list and numbers it from 1, so it belongs
 * after all results are added.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace AIWar
{
	public class RelativeWeaknesses
	{
		public Dictionary<ShipType, RelativeWeakness> AgainstTypes = new Dictionary<ShipType, RelativeWeakness>();
		public List<RelativeWeakness> AgainstTypesList = new List<RelativeWeakness>();
		public ForegroundObjectType DefenderType;
		ForegroundUnitType defenderUnitType;
		public RelativeWeaknesses(ForegroundObjectType DefenderType)
		{
			this.DefenderType = DefenderType;
			this.defenderUnitType = DatabaseContent.FgPrototypes[DefenderType].UnitData;
		}
		public void AddAgainstType(ForegroundObjectType AttackerType, int AttackerHealthPercentRemaining, int AttackerTimeTaken)
		{
			// A result is dropped when the attacker has no prototype or a different
			// RelativeShipLevel, has no health left, took MAX_RELATIVE_TIME or more, is already
			// recorded for its ShipType, is an Astro_Train taking over 60, or is a starship or
			// turret.
			if (!DatabaseContent.FgPrototypes.ContainsKey(AttackerType))
			{
				return;
			}
			ForegroundUnitType AttackerFgType = DatabaseContent.FgPrototypes[AttackerType].UnitData;
			if (AttackerFgType.RelativeShipLevel != this.defenderUnitType.RelativeShipLevel)
			{
				return;
			}
			if (AttackerHealthPercentRemaining <= 0 || AttackerTimeTaken >= Game.MAX_RELATIVE_TIME)
			{
				return;
			}
			if (this.AgainstTypes.ContainsKey(AttackerFgType.ShipType))
			{
				return;
			}
			if (AttackerFgType.ShipType == ShipType.Astro_Train && AttackerTimeTaken > 60)
			{
				return;
			}
			if (AttackerFgType.IsStarship || AttackerFgType.IsTurret)
			{
				return;
			}
			RelativeWeakness rw = new RelativeWeakness();
			rw.DefenderType = this.DefenderType;
			rw.AttackerType = AttackerFgType.ShipType;
			rw.AttackerHealthPercentRemaining = AttackerHealthPercentRemaining;
			rw.AttackerTimeTaken = AttackerTimeTaken;
			this.AgainstTypes.Add(rw.AttackerType, rw);
			this.AgainstTypesList.Add(rw);
		}
		public void RankAgainstTypes()
		{
			// Best first: more attacker health remaining ranks higher, and ties go to the shorter
			// time, so (80%, 30), (80%, 20) and (50%, 10) get ranks 2, 1 and 3.
			this.AgainstTypesList.Sort(delegate (RelativeWeakness rw1, RelativeWeakness rw2) {
				int CompareValue = rw2.AttackerHealthPercentRemaining.CompareTo(rw1.AttackerHealthPercentRemaining);
				if (CompareValue == 0)
				{
					return rw1.AttackerTimeTaken.CompareTo(rw2.AttackerTimeTaken);
				}
				else
				{
					return CompareValue;
				}
			});
			int Counter = 1;
			foreach (RelativeWeakness rw in this.AgainstTypesList)
			{
				rw.Rank = Counter;
				++Counter;
			}
		}
	}
	public class RelativeWeakness
	{
		public ForegroundObjectType DefenderType;
		public ShipType AttackerType;
		public int AttackerHealthPercentRemaining;
		public int AttackerTimeTaken;
		public int Rank;
	}
}
