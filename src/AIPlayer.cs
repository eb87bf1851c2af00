/*
 * Keeps the AI loop's view of one player: its settings, unit type table, owned units grouped by
 * type and by ship type, and unlocked techs and bonus ship types. The constructor copies these
 * from a game Player and builds all unit types before computing unhittable types over the full
 * set. AddShip and RemoveShip keep both unit groupings in step. OnTech and OnBonusShipType record
 * later unlocks once each, and AreSameTeam and UpgradeType answer lookups, with AIPlanet calling
 * AreSameTeam.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Lidgren.Network;

public class AIPlayer : IAIData
{
	public int PlayerNumber;
	public string Name;
	public int Number;
	public int Handicap;
	public FInt AIDifficulty = Mat.One;
	public PlayerType Type;
	public AIType AIType;
	public int Team = 1; //Default to team 1
	public int ResourceSkipCount;
	public Dictionary<TechType, bool> UnlockedTechTypes = new Dictionary<TechType, bool>();
	public Dictionary<ShipType, bool> UnlockedBonusShipTypes = new Dictionary<ShipType, bool>();
	public Dictionary<ForegroundObjectType, ForegroundUnitType> UnitTypes = new Dictionary<ForegroundObjectType, ForegroundUnitType>();
	public List<ForegroundUnitType> UnitDatasList = new List<ForegroundUnitType>();
	public Dictionary<BuyCategory, Buy> AIBuyCategoriesWave = new Dictionary<BuyCategory, Buy>();
	public Dictionary<BuyCategory, Buy> AIBuyCategoriesBase = new Dictionary<BuyCategory, Buy>();
	/// <summary>
	/// Holds one list per unit type. The lists in UnitsByShipType are shared per ship type and
	/// created the first time that ship type appears.
	/// </summary>
	public Dictionary<ForegroundObjectType, List<AIUnit>> UnitsByType = new Dictionary<ForegroundObjectType, List<AIUnit>>();
	public Dictionary<ShipType, List<AIUnit>> UnitsByShipType = new Dictionary<ShipType, List<AIUnit>>();
	public List<AIPlot> EnabledPlots = new List<AIPlot>();

	public int LastNumberOfReinforcements = 2;
	public int LastWaveTechLevel = 1;
	public int LastAIProgress = 1;
	
	public AIPlayer(Player p)
	{
		this.PlayerNumber = p.Number;
		this.Name = p.Name;
		this.Number = p.Number;
		this.Type = p.Type;
		this.AIType = p.AIType;
		this.AIDifficulty = p.AIDifficulty;
		this.Handicap = p.Handicap;
		this.Team = p.Team;

		this.LastAIProgress = p.AIProgressionLevelEffective;

		// Every type index below 922 is tried. Indices whose type does not initialize are skipped,
		// so UnitTypes may hold fewer entries.
		for ( int i = 0; i < 922; i++ )
		{
			var otherType = new ForegroundUnitType( (ForegroundObjectType)i, this.Number, false );

			if ( otherType.IsInitialized == false )
				continue; //shouldn't happen, but just in case

			this.UnitTypes[otherType.Type] = otherType;
			this.UnitDatasList.Add( otherType );
			this.UnitsByType[otherType.Type] = new List<AIUnit>();

			if ( !this.UnitsByShipType.ContainsKey( otherType.ShipType ) )
				this.UnitsByShipType[otherType.ShipType] = new List<AIUnit>();
		}
		
		// Unhittable types are computed only after the loop, over an array of all built types, so
		// each type sees the full set.
		var uts = new ForegroundUnitType[this.UnitTypes.Count];
		this.UnitTypes.Values.CopyTo( uts, 0 );
		foreach ( var unitType in uts )
		{
			if ( unitType == null )
				continue;
			
			unitType.CalculateUnhittableTypes( uts );
		}
		
		// Starting unlocks are recorded once each and logged to AICommands.txt when
		// LOG_AI_COMMANDS is set.
		foreach ( var unnarr in p.UnlockedTechTypes.Keys )
		{
			if ( !this.UnlockedTechTypes.ContainsKey( unnarr ) )
			{
				this.UnlockedTechTypes[unnarr] = true;
				if ( AILoop.LOG_AI_COMMANDS )
					System.IO.File.AppendAllText(Configuration.GetLocalApplicationDataFolder() + "AICommands.txt", "\nStartTech:" + unnarr + ":" + this.Number);
			}
		}
		
		foreach ( var unnarr in p.UnlockedBonusShipTypes.Keys )
		{
			if ( !this.UnlockedBonusShipTypes.ContainsKey( unnarr ) )
			{
				this.UnlockedBonusShipTypes[unnarr] = true;
				if ( AILoop.LOG_AI_COMMANDS )
					System.IO.File.AppendAllText(Configuration.GetLocalApplicationDataFolder() + "AICommands.txt", "\nStartBonusShipType:" + unnarr + ":" + this.Number);
			}
		}
	}
	
	public static void ResetBuyCategories()
	{
	}

	public void AddShip ( AIUnit Unit )
	{
		// Units of other players are ignored, and the Contains checks keep a unit from being
		// listed twice.
		if ( Unit.PlayerNumber != this.Number )
			return;

		var list = this.UnitsByType[Unit.Type];
		if ( !list.Contains( Unit ) )
			list.Add( Unit );
		
		list = this.UnitsByShipType[Unit.UnitData.ShipType];
		if ( !list.Contains( Unit ) )
			list.Add( Unit );
	}

	public void RemoveShip ( AIUnit Unit )
	{
		if ( Unit.PlayerNumber != this.Number )
			return;

		// Before removal, the unit is taken off its guard target's ObjectsGuardingThis list,
		// except when it guards itself.
		if ( Unit.GuardingObject != null &&
			 Unit.GuardingObject != Unit &&
			 Unit.GuardingObject.ObjectsGuardingThis != null &&
			 Unit.GuardingObject.ObjectsGuardingThis.Contains( Unit ) )
		{
			Unit.GuardingObject.ObjectsGuardingThis.Remove( Unit );
		}

		var list = this.UnitsByType[Unit.Type];
		if ( list.Contains( Unit ) )
			list.Remove( Unit );
		
		list = this.UnitsByShipType[Unit.UnitData.ShipType];
		if ( list.Contains( Unit ) )
			list.Remove( Unit );
	}

	public void OnTech ( TechType TechType )
	{
		// An already-known tech returns early, so a repeated message neither re-adds it nor writes
		// a second log line.
		if ( this.UnlockedTechTypes.ContainsKey( TechType )  )
			return; //already got it, dupe message probably

		this.UnlockedTechTypes[TechType] = true;
		if ( AILoop.LOG_AI_COMMANDS )
			System.IO.File.AppendAllText(Configuration.GetLocalApplicationDataFolder() + "AICommands.txt", "\nResearched:" + TechType + ":" + this.Number);
	}

	public void OnBonusShipType(ShipType ShipType)
	{
		if ( this.UnlockedBonusShipTypes.ContainsKey( ShipType )  )
			return; //already got it, dupe message probably

		this.UnlockedBonusShipTypes[ShipType] = true;
		if ( AILoop.LOG_AI_COMMANDS )
			System.IO.File.AppendAllText(Configuration.GetLocalApplicationDataFolder() + "AICommands.txt", "\nOnBonusShipType:" + ShipType + ":" + this.Number);
	}
	
	public static bool AreSameTeam(int PlayerNumber1, int PlayerNumber2)
	{
		// Negative numbers, such as -1 for a neutral owner, never share a team.
		if ( PlayerNumber1 < 0 || PlayerNumber2 < 0 )
			return false;

		if ( PlayerNumber1 == PlayerNumber2 )
			return true;

		// Numbers below 8 are players and 8 or more are AI, and a player never matches an AI. For
		// example, 2 and 9 give false, 8 and 12 give true, and players 3 and 5 match only if both
		// have the same non-zero Team, such as 2.
		bool player1IsPlayer = PlayerNumber1 < 8;
		bool player2IsPlayer = PlayerNumber2 < 8;
		if ( player1IsPlayer == player2IsPlayer )
		{ //To match Player with Player, AI with AI
			if ( PlayerNumber1 >= 8 ) //So PlayerNumber2 is also an AI by this point
				return true; //Two AI are ALWAYS on the same team, because they are the same faction
			
			//Get data for both players
			var player1 = AILoop.Instance.players[PlayerNumber1];
			var player2 = AILoop.Instance.players[PlayerNumber2];
			
			//Mismatching teams on the player themselves, never the same team
			if ( player1.Team == 0 || player2.Team == 0 )
				return false;
			
			//They're the same team if they match
			return player1.Team == player2.Team;
		}

		return false;
	}
	
	/// <summary>
	/// Shorthand for a random value between D1 and D2 from the AI loop's generator.
	/// </summary>
	private static double RB( double D1, double D2 )
	{
		return AILoop.Instance.GetRandomBetween( D1, D2 );
	}
	
	/// <summary>
	/// Returns the first unit type with the same ship type and a ship level one higher, so level 2
	/// maps to level 3, or None if no such type exists. OldType must be a key in UnitTypes, or the
	/// dictionary indexer throws.
	/// </summary>
	public ForegroundObjectType UpgradeType(ForegroundObjectType OldType)
	{
		var unitType = this.UnitTypes[OldType];
		int desiredShipLevel = unitType.ShipLevel + 1;
		foreach (var otherType in this.UnitTypes.Values)
		{
			if (otherType.ShipType != unitType.ShipType)
				continue;
			if (otherType.ShipLevel != desiredShipLevel)
				continue;

			return otherType.Type;
		}

		return ForegroundObjectType.None;
	}
}
