/*
 * Models an enemy wave that is scheduled to emerge at a target planet at a set game second.
 * CheckWave is polled until it returns true. On the first poll it flattens the per-type Units
 * counts into one TypesToAdd entry per ship, scaling them along the way. While the wave waits,
 * CheckWave can pull its emergence time forward and sends scouts just before arrival. On emergence
 * it either requests AIBuyShip commands at the point chosen by FindOptimalStartingPosition, or,
 * for cross-planet attacks, releases guarding units on contested planets, and then unregisters the
 * wave through RemoveThis. GetCommaString and ReadCommaString round-trip the wave as a
 * comma-separated string.
 */
using System;
using System.Collections.Generic;

namespace AIWar
{

  public class InboundWave
  {
    /// <summary>
    /// An empty name means the wave has not been named yet; CheckWave calls SetWaveName while the
    /// name is still empty.
    /// </summary>
    public string WaveName = "";
    public int FromPlanetNumber;
    public int ToPlanetNumber;
    /// <summary>
    /// CheckWave can move this earlier but never later.
    /// </summary>
    public int GameSecondToEmerge;
    /// <summary>
    /// Standard waves multiply each per-type count by this; cross-planet attacks cast it to int and
    /// use that as the number of units to release.
    /// </summary>
    public FInt WaveSize = Mat.One;
    public int PlayerNumber;
    public bool IsCloaked = false;
    public bool IsCrossPlanetAttack = false;
    public bool HasSentOutScout = false;
    /// <summary>
    /// Scrap waves take their Units counts as they are, with no scaling; GetCommaString does not
    /// write this flag.
    /// </summary>
    public bool IsScrapWave;
    public Planet ToPlanet
    {
      get
      {
        // The first access registers this wave in the planet's incoming count for the player.
        // RemoveThis reads this property before it decrements, so the increment and decrement stay
        // paired even if nothing touched ToPlanet earlier.
        if (this.toPlanet == null)
        {
          this.toPlanet = Game.Instance.planets[this.ToPlanetNumber];
          this.toPlanet.IncrementPlayerIncomingWaveCount(this.PlayerNumber, true);
        }
        return this.toPlanet;
      }
    }
    public Planet FromPlanet
    {
      get
      {
        if (this.fromPlanet == null)
          this.fromPlanet = Game.Instance.planets[this.FromPlanetNumber];
        return this.fromPlanet;
      }
    }
    /// <summary>
    /// Maps each unit type to its base count; TypesToAdd receives one entry per ship actually
    /// spawned.
    /// </summary>
    public Dictionary<ForegroundObjectType, int> Units = new Dictionary<ForegroundObjectType, int>();
    public List<ForegroundObjectType> TypesToAdd = new List<ForegroundObjectType>();
    public InboundWave(int FromPlanetNumber,
                             int ToPlanetNumber,
                             int GameSecondToEmerge,
                             int PlayerNumber)
    {
      this.FromPlanetNumber = FromPlanetNumber;
      this.ToPlanetNumber = ToPlanetNumber;
      this.GameSecondToEmerge = GameSecondToEmerge;
      this.PlayerNumber = PlayerNumber;
    }

    /// <summary>
    /// Returns true once the wave has been resolved and removed, and false while it is still
    /// waiting. A non-cross-planet wave with nothing in it is removed right away.
    /// </summary>
    public bool CheckWave()
    {
      if (this.Units.Count == 0 && this.TypesToAdd.Count == 0 && !IsCrossPlanetAttack)
      {
        this.RemoveThis(false);
        return true;
      }
      if (this.WaveName == "")
        this.SetWaveName();
      if (!this.IsCrossPlanetAttack)
      {
        // The list is expanded only while TypesToAdd is empty, so later polls do not append the
        // same ships again.
        if (this.TypesToAdd.Count == 0)
        {
          if (IsScrapWave)
          {
            PlanetUnitRollup pur = this.ToPlanet.Units[this.PlayerNumber];
            Player p = Game.Instance.players[this.PlayerNumber];
            foreach (KeyValuePair<ForegroundObjectType, int> kvp in this.Units)
            {
              for (int i = 0; i < kvp.Value; i++)
                this.TypesToAdd.Add(kvp.Key);
            }
          }
          else
          {
            PlanetUnitRollup pur = this.ToPlanet.Units[this.PlayerNumber];
            Player p = Game.Instance.players[this.PlayerNumber];
            int TotalShipsBought = 0;
            foreach (KeyValuePair<ForegroundObjectType, int> kvp in this.Units)
            {
              // Example: a base count of 10 with WaveSize 1.5 gives 15; a ship cap multiplier of 2
              // raises it to 30; difficulty 7 then gives 90 entries.
              FInt ActualWaveThisIteration = kvp.Value * this.WaveSize;
              ForegroundUnitType ut = DatabaseContent.FgPrototypes[kvp.Key].UnitData;
              if (ut.UsesShipCap && ut.ShipCapMultiplier != Mat.One)
                ActualWaveThisIteration *= ut.ShipCapMultiplier;
              if (ut.CanUseNeinzulRegenerator)
                ActualWaveThisIteration *= 10;
              switch (ut.ShipLevel)
              {
                case 2:
                  ActualWaveThisIteration *= ForegroundUnitType.MarkIIShipCapWaveMultiplier;
                  break;
                case 3:
                  ActualWaveThisIteration *= ForegroundUnitType.MarkIIIShipCapWaveMultiplier;
                  break;
                case 4:
                  ActualWaveThisIteration *= ForegroundUnitType.MarkIVShipCapWaveMultiplier;
                  break;
                case 5:
                  ActualWaveThisIteration *= ForegroundUnitType.MarkVShipCapWaveMultiplier;
                  break;
              }

              // Each player-owned object in the target's EnemyWaveMultipliers compounds the count
              // by its AIWaveBonus. Compounding stops once the count reaches 2000, and AI-owned or
              // ownerless objects are ignored.
              if (pur.EnemyWaveMultipliers.Count > 0)
              {
                foreach (ForegroundObject fo in pur.EnemyWaveMultipliers)
                {
                  if (fo.Player == null || fo.Player.Type == PlayerType.AI)
                    continue; //Not something from a player

                  ActualWaveThisIteration *= fo.UnitData.AIWaveBonus;
                  if (ActualWaveThisIteration >= 2000)
                    break;
                }
              }

              //At least 1 of each
              if (ActualWaveThisIteration < 1)
                ActualWaveThisIteration = Mat.One;

              // Difficulty 8 or higher quadruples the count, 7 triples it and 6 doubles it;
              // anything lower leaves it unchanged.
              if (p.AIDifficulty >= 8)
                ActualWaveThisIteration *= 4;
              else if (p.AIDifficulty >= 7)
                ActualWaveThisIteration *= 3;
              else if (p.AIDifficulty >= 6)
                ActualWaveThisIteration *= 2;

              int loop = ActualWaveThisIteration.IntValue;
              // A starship adds exactly one entry, whatever count was computed for it.
              if (ut.IsStarship)
              {
                ++TotalShipsBought;
                this.TypesToAdd.Add(kvp.Key);
              }
              else
              {

                //Up to a reasonable-ish limit
                for (int i = 0; i < loop; i++)
                {
                  ++TotalShipsBought;
                  this.TypesToAdd.Add(kvp.Key);

                  // The 2000 cap counts all types together; this break and the one after the inner
                  // loop stop the whole expansion.
                  if (TotalShipsBought >= 2000)
                    break;
                }
              }

              if (TotalShipsBought >= 2000)
                break;
            }
          }
        }
      }
      if (this.GameSecondToEmerge > Game.Instance.GameSecond)
      {
        Player p = Game.Instance.players[this.PlayerNumber];
        // Sets the latest allowed emergence time. Example: at difficulty 7 this is now + 90 + 3×30
        // = now + 180, and for a cross-planet attack it is now + (300 + 90) × 2 = now + 780.
        int TimeToArrive = (Game.Instance.GameSecond + 90 + ((10 - p.AIDifficulty) * 30).IntValue);
        if (this.IsCrossPlanetAttack)
          TimeToArrive = Game.Instance.GameSecond + ((300 + ((10 - p.AIDifficulty) * 30)) * 2).IntValue;
        if (this.GameSecondToEmerge > TimeToArrive)
        {
          this.GameSecondToEmerge = TimeToArrive;
        }

        // Scouts go out only once, within two seconds of emergence. The flag is also written to
        // the comma string, so a reloaded wave does not send them again.
        if (!this.HasSentOutScout
            && Game.Instance.GameSecond >= (this.GameSecondToEmerge - 2)  //Two seconds left
            && !IsCrossPlanetAttack)
        {
          this.HasSentOutScout = true;

          //We want three ships to show up at the desired landing zone and scout the planet
          if (Game.Instance.IsGameHost)
          {
            ZenmevelPoint aPoint = this.FindOptimalStartingPosition();
            for (int i = 0; i < 3; i++)
            {
              GameCommand command = GameCommand.Create(GameCommandType.AIBuyShip, false);
              command.Fill(new object[] { -1, ((int)ForegroundObjectType.Scout), this.PlayerNumber, this.ToPlanet.PlanetNumber, aPoint.X, aPoint.Y, -1 });
              Game.Instance.RequestGameCommand(command);
            }
          }
        }
        return false;
      }

      if (this.IsCrossPlanetAttack)
      {

        // Collects the non-obstacle planets and sorts them in descending order of the enemy
        // extended mobile military count in rollup 0.
        List<Planet> list = new List<Planet>();
        foreach (Planet p in Game.Instance.planets)
        {
          if (p.IsObstacle)
            continue;
          list.Add(p);
        }
        //Most heavily defended planets first
        list.Sort((Planet p1, Planet p2) => { 
          int defenders1 = p1.Units[0].EnemyExtendedMobileMilitary.Count;
          int defenders2 = p2.Units[0].EnemyExtendedMobileMilitary.Count;

          return defenders2.CompareTo(defenders1);
        });

        int TotalUnits = 0;
        int max = (int)WaveSize;
        Player p1player = Game.Instance.players[this.PlayerNumber];
        int TechLevel = p1player.AITechLevel;
        int CurrentTechCheck = TechLevel;
        int MaxLevel = p1player.AIMaxCrossPlanetTechLevel;
        int MinLevel = 1;
        // The sweep starts at the AI tech level, clamped to the highest cross-planet level
        // allowed.
        if (CurrentTechCheck > MaxLevel)
          CurrentTechCheck = MaxLevel;

        while (TotalUnits < max
          && CurrentTechCheck <= MaxLevel && CurrentTechCheck > 0)
        {
          foreach (Planet p in list)
          {
            PlanetUnitRollup pur = p.Units[0];

            //Skip home planets
            if (p.PlayerHomePlanet >= 0)
              continue;
            if (TotalUnits >= max)
              break;

            //Only where the allied military is under a third of the enemy's
            if ((pur.AlliedMilitary.Count * 3) < pur.EnemyExtendedMobileMilitary.Count)
            {
              for (int i = 0; i < pur.EnemyExtendedMobileMilitary.Count; i++)
              {
                ForegroundObject fo = pur.EnemyExtendedMobileMilitary[i];

                if (fo.UnitData.IsPlanetaryRoamer)
                  continue;

                if (fo.Health <= 0 || fo.ToBeRemoved)
                  continue; //Dead

                //If there's a strong force field, always stay forward protecting it
                if (fo.ProtectingStrongForceField != null)
                  continue;

                if (CurrentTechCheck != fo.UnitData.ShipLevel)
                  continue; // We only wish to focus on one type at a time


                // Only guard or special-forces units are released, and those with a coordinating
                // ship are skipped. Units in cold storage are taken out first, then the guard
                // target, special-forces flag and commands are cleared.
                if (fo.GuardingObject != null || fo.IsSpecialForces)
                {
                  if (fo.CoordinatingShip != null)
                    continue; //do not remove coordinating ships
                  if (fo.ColdStoragePlanet != null)
                    fo.RemoveFromColdStorage();

                  fo.SetGuardingObject(null);
                  fo.IsSpecialForces = false;
                  fo.ClearCommands(true, false, false);


                  ++TotalUnits;
                  if (TotalUnits >= max)
                    break;
                }
              }
            }
          }
          // Levels are visited from the tech level up to the max, then from tech level − 1 down to
          // 1. Example: TechLevel 2 and MaxLevel 4 visit 2, 3, 4 and 1, then stop. If TechLevel
          // exceeds MaxLevel, the order is MaxLevel and then downward.
          if (CurrentTechCheck >= TechLevel)
          {
            if (CurrentTechCheck < MaxLevel)
              ++CurrentTechCheck;
            else
              CurrentTechCheck = (TechLevel - 1);
          }
          else
          {
            if (CurrentTechCheck <= MinLevel)
              break;
            else
              --CurrentTechCheck;
          }
        }
      }
      else
      {
        //Do STANDARD buys
        if (Game.Instance.IsGameHost)
        {
          // All ships in a standard wave share one spawn point.
          ZenmevelPoint point = this.FindOptimalStartingPosition();
          foreach (ForegroundObjectType type in this.TypesToAdd)
          {
            GameCommand command = GameCommand.Create(GameCommandType.AIBuyShip, false);
            command.Fill(new object[] { -1, ((int)type), this.PlayerNumber, this.ToPlanet.PlanetNumber, point.X, point.Y, -1 });
            Game.Instance.RequestGameCommand(command);
          }
        }
      }
      // Both the cross-planet path and the standard path end by unregistering the wave.
      this.RemoveThis(true);
      return true;
    }

    /// <summary>
    /// Undoes the incoming-count increment made by the ToPlanet getter and drops the wave from the
    /// planet's list and the game's list.
    /// </summary>
    public void RemoveThis(bool PlaySound)
    {
      Planet toPlanet = this.ToPlanet;
      toPlanet.IncrementPlayerIncomingWaveCount(this.PlayerNumber, false);
      toPlanet.InboundWaves.Remove(this);
      Game.Instance.InboundWaves.Remove(this);
      // The warp-in sound plays when the local player controls the target or is currently viewing
      // it.
      if (toPlanet.ControllingPlayer == Game.Instance.LocalPlayerNumber || toPlanet == Game.Instance.CurrentPlanet)
        Game.Instance.PlaySound("WarpEnemyIn", SoundType.ShipSounds);
      // Active wormholes on the target that lead back to the source planet are switched off.
      foreach (OtherObject oo in toPlanet.FgWormholes)
      {
        if (!oo.IsWormholeActive)
          continue;
        if (oo.WormholeEndpoint == this.FromPlanet)
          oo.IsWormholeActive = false;
      }
    }

    /// <summary>
    /// Spawn point priority is: a wormhole linked to the source planet, then the first AI wormhole,
    /// then this player's warp gate, then a teammate's gate. If none is found, a random point is
    /// used, and every result is clamped to ±200000 on both axes.
    /// </summary>
    public ZenmevelPoint FindOptimalStartingPosition()
    {
      ZenmevelPoint aPoint = ZenmevelPoint.Create(4000, 4000);
      bool wormholeFound = false;
      foreach (OtherObject o in this.ToPlanet.FgWormholes)
      {
        if (o.WormholeEndpoint == this.FromPlanet)
        {
          aPoint = o.LocationCenter;
          wormholeFound = true;
          break;
        }
      }

      if (!wormholeFound)
      {
        foreach (ForegroundObject o in this.ToPlanet.FgAIWormholes)
        {
          aPoint = o.LocationCenter;
          wormholeFound = true;
          break;
        }
      }

      if (!wormholeFound)
      {
        foreach (ForegroundObject o in this.ToPlanet.FgWarpGates)
        {
          if (o.PlayerNumber == this.PlayerNumber)
          {
            aPoint = o.LocationCenter;
            wormholeFound = true;
            break;
          }
          else if (Player.AreSameTeam(o.PlayerNumber, this.PlayerNumber))
          {
            aPoint = o.LocationCenter;
            wormholeFound = true;
          }
        }
      }
      if (!wormholeFound)
      {
        //Just have them appear in the same quadrant
        aPoint.X = Configuration.PermanentRandom.Next(50000, 70000);
        aPoint.Y = Configuration.PermanentRandom.Next(50000, 70000);
      }
      if (aPoint.X > 200000)
        aPoint.X = 200000;
      if (aPoint.X < -200000)
        aPoint.X = -200000;
      if (aPoint.Y > 200000)
        aPoint.Y = 200000;
      if (aPoint.Y < -200000)
        aPoint.Y = -200000;

      return aPoint;
    }

    /// <summary>
    /// Builds the name from three parts: a prefix for the AI number, a descriptor from the most
    /// numerous unit type that has a wave name, and a suffix for the most common ship level. Only a
    /// strictly greater count replaces the current leader, so the first type seen wins a tie.
    /// </summary>
    public void SetWaveName()
    {
      if (Units.Count == 0)
        return;
      Player p = Game.Instance.players[this.PlayerNumber];

      int AnInt = p.GetAINumber();

      int MostNumberOf = 0;
      int TotalUnits = 0;

      ForegroundUnitType UnitOfMost = null;
      foreach (KeyValuePair<ForegroundObjectType, int> kvp in this.Units)
      {
        TotalUnits += kvp.Value;
        if (kvp.Value > MostNumberOf
          && DatabaseContent.FgPrototypes.ContainsKey(kvp.Key))
        {
          ForegroundUnitType fut = DatabaseContent.FgPrototypes[kvp.Key].UnitData;
          // Types with no wave name are skipped, so they can never become UnitOfMost.
          if (fut == null || fut.WaveName == "")
            continue;
          MostNumberOf = kvp.Value;
          UnitOfMost = fut;
        }
      }

      // Sums the counts of extended mobile military types per ship level, to find the level to
      // show in the suffix.
      Dictionary<int, int> shipLevels = new Dictionary<int, int>();
      foreach (var kvp in this.Units)
      {
        if (DatabaseContent.FgPrototypes.ContainsKey(kvp.Key))
        {
          ForegroundUnitType fut = DatabaseContent.FgPrototypes[kvp.Key].UnitData;
          if (fut == null || !fut.IsExtendedMobileMilitary)
            continue;
          if (shipLevels.ContainsKey(fut.ShipLevel))
            shipLevels[fut.ShipLevel] += kvp.Value;
          else
            shipLevels[fut.ShipLevel] = kvp.Value;
        }
      }
      int levelToDisplay = 0;
      int mostNumberOfShipsLevel = 0;
      foreach (var kvp in shipLevels)
      {
        if (kvp.Value > mostNumberOfShipsLevel)
        {
          levelToDisplay = kvp.Key;
          mostNumberOfShipsLevel = kvp.Value;
        }
      }


      if (AnInt == 1)
        this.WaveName = Language.AI1;
      else if (AnInt == 2)
        this.WaveName = Language.AI2;
      else
        this.WaveName = Language.Enemy;

      string WaveDescriptor = "";
      if (UnitOfMost != null)
      {
        // A cloaked leading type replaces the descriptor and also marks the wave as cloaked.
        if (UnitOfMost.HasCloaking)
        {
          WaveDescriptor = Language.CloakedShips;
          this.IsCloaked = true;
        }
        else
          WaveDescriptor = UnitOfMost.WaveName;
      }
      // Falls back to the generic descriptor when no named type was found, when the Schizophrenic
      // modifier is on, or when the AI type is NeinzulYoungster.
      if (WaveDescriptor == ""
        || Game.Instance.Options.AIMods.ContainsKey(AIModifier.Schizophrenic)
        || p.AIType == AIType.NeinzulYoungster)
        WaveDescriptor = Language.EnemyShips;

      this.WaveName += " " + WaveDescriptor;
      // The suffix is added only when the level is a valid index above 0 in ShipLevelStrings.
      if (levelToDisplay > 0 && levelToDisplay < ForegroundObject.ShipLevelStrings.Length)
        this.WaveName += " (" + ForegroundObject.ShipLevelStrings[levelToDisplay] + ")";
    }

    /// <summary>
    /// Writes 11 fields: from, to, emergence second, player, units, an empty field, cloaked, 0, raw
    /// WaveSize, cross-planet and scout sent. Units are written as type^count joined by '@', for
    /// example "5^10@8^4".
    /// </summary>
    public string GetCommaString()
    {
      string Result = "";
      foreach (KeyValuePair<ForegroundObjectType, int> kvp in this.Units)
      {
        if (Result != "")
          Result += "@";
        Result += ((int)kvp.Key) + "^" + kvp.Value;
      }
      return this.FromPlanetNumber + "," + this.ToPlanetNumber + "," + this.GameSecondToEmerge + "," + this.PlayerNumber + "," + Result + ",," + this.IsCloaked + "," + 0 + "," + this.WaveSize.RawValue + "," + this.IsCrossPlanetAttack + "," + this.HasSentOutScout;
    }

    /// <summary>
    /// Returns null for an empty string. The first four fields are required; fields from index 6 on
    /// are read only if present, so shorter strings keep the defaults. The wave name is rebuilt,
    /// which can also set IsCloaked.
    /// </summary>
    public static InboundWave ReadCommaString(string CommaString)
    {
      if (CommaString == "")
        return null;
      string[] Splitter = CommaString.Split(',');
      InboundWave Result = new InboundWave(Convert.ToInt32(Splitter[0]), Convert.ToInt32(Splitter[1]), Convert.ToInt32(Splitter[2]), Convert.ToInt32(Splitter[3]));
      if (Splitter[4] != "")
      {
        string[] FirstSplitter = Splitter[4].Split('@');
        if (FirstSplitter.Length > 0)
        {
          // A units field containing '*' is not parsed, and the wave is left with no units.
          if (Splitter[4].IndexOf('*') < 0)
          {
            //There's at least one entry
            foreach (string s in FirstSplitter)
            {
              string[] ThirdSplitter = s.Split('^');
              Result.Units[(ForegroundObjectType)Convert.ToInt32(ThirdSplitter[0])] = Convert.ToInt32(ThirdSplitter[1]);
            }
          }
        }
      }
      if (Splitter.Length > 6)
        Result.IsCloaked = Convert.ToBoolean(Splitter[6]);
      // WaveSize is rebuilt from the raw value that GetCommaString wrote.
      if (Splitter.Length > 8)
        Result.WaveSize = FInt.Create(Convert.ToInt64(Splitter[8]), false);
      if (Splitter.Length > 9)
        Result.IsCrossPlanetAttack = Convert.ToBoolean(Splitter[9]);
      if (Splitter.Length > 10)
        Result.HasSentOutScout = Convert.ToBoolean(Splitter[10]);
      Result.SetWaveName();
      return Result;
    }

    /// <summary>
    /// Caches filled in lazily by the ToPlanet and FromPlanet getters.
    /// </summary>
    private Planet toPlanet;
    private Planet fromPlanet;
  }
}
