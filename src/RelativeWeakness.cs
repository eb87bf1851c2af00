/*
 * One attacker ship type's result against a defender type, with its rank.
 */
using UnityEngine;

public class RelativeWeakness {
  public ForegroundObjectType DefenderType;
  public ShipType AttackerType;
  public int AttackerHealthPercentRemaining;
  public int AttackerTimeTaken;
  public int Rank;
}
