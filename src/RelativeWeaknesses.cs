/*
 * Collects how each attacker ship type fared against one defender type, then orders the results.
 * AddAgainstType filters each reported result and records at most one per attacker ship type. Each
 * entry goes into both a lookup dictionary and a list. RankAgainstTypes sorts that list and
 * numbers it in place, so ranks only cover entries added before the call.
 */
using UnityEngine;
using System.Collections.Generic;

public class RelativeWeaknesses {
	public ForegroundObjectType DefenderType;
  private ForegroundUnitType defenderUnitType;

  public Dictionary<ShipType, RelativeWeakness> AgainstTypes = new Dictionary<ShipType, RelativeWeakness>();
  public List<RelativeWeakness> AgainstTypesList = new List<RelativeWeakness>();

  public RelativeWeaknesses( ForegroundObjectType DefenderType ) {
    this.DefenderType = DefenderType;
    // The defender's unit data is cached so that each added attacker can be compared with it by
    // RelativeShipLevel.
    this.defenderUnitType = DatabaseContent.FgPrototypes[DefenderType].UnitData;
  }

  public void AddAgainstType( ForegroundObjectType AttackerType, int AttackerHealthPercentRemaining, int AttackerTimeTaken ) {
    if ( !DatabaseContent.FgPrototypes.ContainsKey( AttackerType ) ) return;
    ForegroundUnitType unitData = DatabaseContent.FgPrototypes[AttackerType].UnitData;
    // Only attackers at the same RelativeShipLevel as the defender are recorded.
    if ( unitData.RelativeShipLevel != defenderUnitType.RelativeShipLevel ) return;

    //these really should never happen, but just to be safe
    if ( AttackerHealthPercentRemaining <= 0 || AttackerTimeTaken >= Game.MAX_RELATIVE_TIME ) return;

    //skip any we have already seen in this particular defense
    if ( AgainstTypes.ContainsKey( unitData.ShipType ) ) return;

    //special case: drop any long dones from the starbot table
    if ( unitData.ShipType == ShipType.Astro_Train &&  AttackerTimeTaken > 60 ) return;

    //skip any starships and turrets
    if ( unitData.IsStarship || unitData.IsTurret ) return;
    
    RelativeWeakness data = new RelativeWeakness();
    data.DefenderType = this.DefenderType;
    data.AttackerType = unitData.ShipType;
    data.AttackerHealthPercentRemaining = AttackerHealthPercentRemaining;
    data.AttackerTimeTaken = AttackerTimeTaken;

    AgainstTypes.Add( data.AttackerType, data );

    AgainstTypesList.Add( data );
  }

  public void RankAgainstTypes() {
    // Higher AttackerHealthPercentRemaining comes first, and ties go to the shorter
    // AttackerTimeTaken. For example, (80%, 30) sorts before (80%, 45), which sorts before (60%,
    // 10).
    AgainstTypesList.Sort( delegate( RelativeWeakness rw1, RelativeWeakness rw2 ) {
      int result = rw2.AttackerHealthPercentRemaining.CompareTo( rw1.AttackerHealthPercentRemaining );
      if ( result == 0 ) result = rw1.AttackerTimeTaken.CompareTo( rw2.AttackerTimeTaken );
      return result;
    } ); //end defining of sort lamba
    // Ranks start at 1 and follow list order, so entries tied on both keys still get distinct
    // ranks.
    int rank = 1;
    foreach ( RelativeWeakness rw in AgainstTypesList ) {
      rw.Rank = rank;
      rank++;
    }
  }
}
