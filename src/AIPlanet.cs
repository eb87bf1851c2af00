/*
 * Keeps the AI-side copy of a planet. SendStateToAI flattens a game Planet into an AIPlanetData
 * struct and queues it on AILoop as a Planet command. ReadStateAtAI copies such a struct onto an
 * AIPlanet. Linked planets travel as planet numbers and inbound waves as one colon-joined string,
 * so the receiving side has to rebuild them. Each AIPlanet keeps one AIUnitRollup per player slot,
 * and both the wormhole power scan and IsLikelyToReinforce read from these.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lidgren.Network;
using UnityEngine;

public class AIPlanet : IAIData
{
	/// <summary>
	/// Wormhole snapshot sent with the planet data. LinkedPlanetID is -1 when the wormhole has no
	/// endpoint or came from the AI wormhole list.
	/// </summary>
	public class AIPlanetWormhole
	{
		public ZenmevelPoint LocationCenter;
		public int LinkedPlanetID;
		public AIPlanet LinkedPlanet;
		public AIUnit ProtectedByStrongForceField;
		
		public FInt NearbyMilitaryUnitPower = Mat.Zero;
		
		public AIPlanetWormhole()
		{
		}
		
		public void RecalculateNearbyMilitaryUnitPower( AIPlanet CurrentPlanet, int PlayerNumber )
		{
			// Both results are cleared first, so every early return leaves zero power and no force
			// field instead of values from an earlier call.
			this.ProtectedByStrongForceField = null;

			this.NearbyMilitaryUnitPower = Mat.Zero;
			
			if ( CurrentPlanet == null )
				return;

			// Enemy lists come from the rollup of the given player, so the result reflects that
			// player's view.
			AIUnitRollup unitRollup = CurrentPlanet.Units[PlayerNumber];
			
			if ( unitRollup.EnemyUnits.Count == 0 )
				return;
			
			var list = unitRollup.EnemyUnits;
			AIUnit unit;
			
			for ( int i = 0; i < list.Count; i++ )
			{
				unit = list[i];
				// Units with no fire power, or that are fully cloaked, add nothing.
				if ( unit.UnitData.BasicFirePower <= 0 || unit.CloakingLevel == CloakingLevel.Full )
					continue;
				
				// Adds the BasicFirePower of each enemy whose approximate distance to the wormhole
				// center is at most 12000. For example, two enemies with power 10 and 30 inside
				// that range give 40.
				if ( Mat.ApproxDistanceBetweenPointsFast( unit.LocationCenter, this.LocationCenter, 12000 ) <= 12000 )
					this.NearbyMilitaryUnitPower += unit.UnitData.BasicFirePower;
			}

			// Takes the first enemy force field whose current radius reaches the wormhole center;
			// later force fields are not checked.
			for ( int i = 0; i < unitRollup.EnemyForceFields.Count; i++ )
			{
				unit = unitRollup.EnemyForceFields[i];
				
				if ( Mat.ApproxDistanceBetweenPointsFast( unit.LocationCenter, this.LocationCenter, unit.CurrentForceFieldRadius ) <= unit.CurrentForceFieldRadius )
				{
					this.ProtectedByStrongForceField = unit;
					break;
				}
			}
		}
	}
	
	public struct AIPlanetData
	{
		public ZenmevelPoint GalaxyLocationOriginalCenter;
		public string Name;
		public PlanetType Type;
		public int ControllingPlayer;
		public bool IsObstacle;
		public int[] LinkedPlanets;
		public int AIStrengthLevel;
		public bool IsCoreAIPlanet;
		public string InboundWavesCommaString;
		public bool IsHomePlanet;
		public int AIStrengthLevelFinal;
		public int AIOriginalTechLevel;
		public int AIUpgradeTechLevelAmount;
		public bool WasOriginallyHomePlanet;
		public AIPlanetWormhole[] Wormholes;
	}
	
	public int PlanetNumber;
	public string Name;
	public PlanetType Type;
	public bool IsObstacle;
    public int DistanceFromFirstPlanet;
    public int WorkingDistanceFromTargetPlanet;
	public int AIStrengthLevel;
	public int AIStrengthLevelFinal;
	public int AIOriginalTechLevel;
	public int AIUpgradeTechLevelAmount;
	/// <summary>
	/// Holds one rollup per player number and is indexed directly by that number, so player numbers
	/// must stay below 10.
	/// </summary>
	public AIUnitRollup[] Units = new AIUnitRollup[10];
	public List<InboundWave> InboundWaves = new List<InboundWave>();
	public List<AIPlanet> LinkedPlanets = new List<AIPlanet>();
	/// <summary>
	/// Holds neighbour planet numbers as received by ReadStateAtAI, unlike LinkedPlanets, which
	/// AddLinkedPlanet fills with objects.
	/// </summary>
	public List<int> WorkingLinkedPlanetIds = new List<int>();
	public bool IsCoreAIPlanet;
	public bool IsHomePlanet;
	public bool WasOriginallyHomePlanet;
	/// <summary>
	/// -1 means neutral
	/// </summary>
	public int ControllingPlayer;
	public AIPlanetWormhole[] Wormholes;
	
	public int WorkingReinforcePriority;
	
	public AIPlanet ( int PlanetNumber )
	{
		this.PlanetNumber = PlanetNumber;
		// Rollups are created up front, so Units[n] is never null for n from 0 to 9.
		for ( int i = 0; i < this.Units.Length; i++ )
		{
			this.Units[i] = new AIUnitRollup(i, this);
		}
	}
	
	public void AddLinkedPlanet( AIPlanet p )
	{
		// Links are kept symmetric, with each planet added to the other's list. Checking only p's
		// list stops a second call from adding duplicates.
		if ( p.LinkedPlanets.Contains( this ) )
			return;
		
		p.LinkedPlanets.Add( this );
		this.LinkedPlanets.Add( p );
	}

	public void RemoveLinkedPlanet( AIPlanet p )
	{
		// Mirrors AddLinkedPlanet and does nothing if p does not list this planet.
		if ( !p.LinkedPlanets.Contains( this ) )
			return;
		
		p.LinkedPlanets.Remove( this );
		this.LinkedPlanets.Remove( p );
	}


	public static void SendStateToAI (Planet p)
	{
		// Obstacle planets are never sent, so the AI holds no data for them.
		if (p.IsObstacle)
			return;

		var linkedPlanetIdArray = new int[p.LinkedPlanets.Count];
		for ( int i = 0; i < linkedPlanetIdArray.Length; i++ )
		{
			linkedPlanetIdArray[i] = p.LinkedPlanets[i].PlanetNumber;
		}

		// Waves are joined with ':' so ReadStateAtAI can split them back. For example, waves whose
		// strings are A and B become A:B, and no waves give an empty string.
		string commaString = string.Empty;
		foreach ( var inboundWave in p.InboundWaves )
		{
			if ( commaString != string.Empty )
				commaString = commaString + ":";

			commaString = commaString + inboundWave.GetCommaString();
		}

		// Regular wormholes fill the front of the array and AI wormholes follow at offset
		// FgWormholes.Count. For example, 2 regular wormholes and 1 AI wormhole take indices 0, 1
		// and 2.
		var startingArray = new AIPlanet.AIPlanetWormhole[p.FgWormholes.Count + p.FgAIWormholes.Count];
		{
			OtherObject w;
			for ( int i = 0; i < p.FgWormholes.Count; i++ )
			{
				w = p.FgWormholes[i];
				var ww = new AIPlanet.AIPlanetWormhole();
				ww.LocationCenter = w.LocationCenter;
				if ( w.WormholeEndpoint != null )
					ww.LinkedPlanetID = w.WormholeEndpoint.PlanetNumber;
				else
					ww.LinkedPlanetID = -1;
				
				startingArray[i] = ww;
			}
		}
		{
			ForegroundObject f;
			for ( int i = 0; i < p.FgAIWormholes.Count; i++ )
			{
				f = p.FgAIWormholes[i];
				var ww = new AIPlanet.AIPlanetWormhole();
				ww.LocationCenter = f.LocationCenter;
				ww.LinkedPlanetID = -1;
				
				startingArray[p.FgWormholes.Count + i] = ww;
			}
		}

		var data = new AIPlanet.AIPlanetData();

		data.GalaxyLocationOriginalCenter = p.GalaxyLocationOriginalCenter;
		data.Name = p.Name;
		data.Type = p.Type;
		data.ControllingPlayer = p.ControllingPlayer;
		data.IsObstacle = p.IsObstacle;
		data.LinkedPlanets = linkedPlanetIdArray;
		data.AIStrengthLevel = p.AIStrengthLevel;
		data.IsCoreAIPlanet = p.IsCoreAIPlanet;
		data.InboundWavesCommaString = commaString;
		// Home status is derived here: any non-negative PlayerHomePlanet counts as a home planet.
		data.IsHomePlanet = p.PlayerHomePlanet >= 0;
		data.AIStrengthLevelFinal = p.AIStrengthLevelFinal;
		data.AIOriginalTechLevel = p.AIOriginalTechLevel;
		data.AIUpgradeTechLevelAmount = p.AIUpgradeTechLevelAmount;
		data.WasOriginallyHomePlanet = p.WasOriginallyHomePlanet;
		data.Wormholes = startingArray;

		// The struct is sent as a queued command keyed by planet number and applied later on the
		// AI side.
		AILoop.Instance.QueueAICommand(AICommand.Create(AICommandType.Planet, p.PlanetNumber, data));
	}

	public void ReadStateAtAI (AIPlanet.AIPlanetData planetData)
	{
		this.Name = planetData.Name;
		this.Type = planetData.Type;
		this.ControllingPlayer = (int)planetData.ControllingPlayer;
		this.IsObstacle = (bool)planetData.IsObstacle;
		// Linked IDs are appended to WorkingLinkedPlanetIds rather than replacing what it already
		// holds.
		if (planetData.LinkedPlanets != null)
		{
			for ( int i = 0; i < planetData.LinkedPlanets.Length; i++ )
			{
				this.WorkingLinkedPlanetIds.Add( planetData.LinkedPlanets[i] );
			}
		}
		this.AIStrengthLevel = (int)planetData.AIStrengthLevel;
		this.IsCoreAIPlanet = (bool)planetData.IsCoreAIPlanet;
		this.IsHomePlanet = (bool)planetData.IsHomePlanet;
		this.AIStrengthLevelFinal = (int)planetData.AIStrengthLevelFinal;
		this.AIOriginalTechLevel = (int)planetData.AIOriginalTechLevel;
		this.AIUpgradeTechLevelAmount = (int)planetData.AIUpgradeTechLevelAmount;
		this.WasOriginallyHomePlanet = (bool)planetData.WasOriginallyHomePlanet;
		// The wormhole array from the struct is used as is, so this planet shares the same array
		// with the sent data.
		this.Wormholes = (AIPlanetWormhole[])planetData.Wormholes;
		if (( (string)planetData.InboundWavesCommaString ).Length > 0)
		{
			string[] commaStrings;
			commaStrings = ( (string)planetData.InboundWavesCommaString ).Split(':');
			InboundWave wave = null;
			for ( int i = 0; i < commaStrings.Length; i++ )
			{
				wave = InboundWave.ReadCommaString( commaStrings[i] );
				if ( wave != null )
				{
					bool found = false;
					foreach ( var inboundWave in this.InboundWaves )
					{
						// A wave counts as already known when its destination, player, source and
						// emerge second all match, so re-sent state does not add it twice. Waves
						// that ReadCommaString returns as null are dropped.
						if ( inboundWave.ToPlanetNumber == wave.ToPlanetNumber &&
							 inboundWave.PlayerNumber == wave.PlayerNumber &&
							 inboundWave.FromPlanetNumber == wave.FromPlanetNumber &&
							 inboundWave.GameSecondToEmerge == wave.GameSecondToEmerge )
						{
							found = true;
							break;
						}
					}
					if ( !found )
						this.InboundWaves.Add( wave );
				}
			}
		}
	}
	
	/// <summary>
	/// True when the first AI player in the loop's players has reinforcing warp gates here and this
	/// planet or a neighbour faces a threat: any enemy major weapon, enemy power of 50 or more, or
	/// a neighbour not on that AI's team.
	/// </summary>
	public bool IsLikelyToReinforce
	{
		get
		{
			AIPlayer playerSky = null;
			foreach ( AIPlayer player in AILoop.Instance.players )
			{
				if ( player.Type != PlayerType.AI )
					continue;

				playerSky = player;
				break;
			}

			AIUnitRollup unitRollup = this.Units[playerSky.Number];
			if ( unitRollup.WarpGatesReinforce.Count <= 0 )
				return false;

			if ( unitRollup.EnemyMajorWeapons.Count > 0 )
				return true;

			// Each enemy starship weighs 25 and each enemy unit 1. For example, 1 starship and 25
			// units give 50, which is enough, while 49 units alone are not.
			int power = unitRollup.EnemyStarships.Count * 25 +
				        unitRollup.EnemyUnits.Count;
			if ( power >= 50 )
				return true;
			
			for ( int i = 0; i < this.LinkedPlanets.Count; i++ )
			{
				var linked = this.LinkedPlanets[i];
				if ( !AIPlayer.AreSameTeam( linked.ControllingPlayer, playerSky.Number ) )
					return true;
				
				unitRollup = linked.Units[playerSky.Number];

				if ( unitRollup.EnemyMajorWeapons.Count > 0 )
					return true;
				
				power = unitRollup.EnemyStarships.Count * 25 +
				        unitRollup.EnemyUnits.Count;
				if ( power >= 50 )
					return true;
			}

			return false;
		}
	}
}
