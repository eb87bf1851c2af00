/*
 * Manages unit orders, combat-result records and AI voice taunts. A UnitCommand is taken from a
 * shared pool by Create, given raw parameters by Fill or CreateFromStateString, and then passed
 * through three stages against the unit that owns it. Parse turns the parameters into targets and
 * flags, taking into account the command queued before it. Execute applies the order to the unit
 * once, and CheckCompletion later sets ToBeRemoved when the goal is met or the target becomes
 * invalid; DiscardAndReuse returns the command to the pool. VoiceCommands builds per-command clip
 * lists once, then draws clips from reshuffled copies of them, limited by game-second cooldowns,
 * and sends playback out as a game command.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.IO.Compression;

using Ionic.Zlib;
using Ionic.Zip;

using UnityEngine;

public class UnitCommand
{
  /// <summary>
  /// Chooses the branch taken in Parse, Execute and CheckCompletion; any type those switches do not
  /// handle is marked for removal by Parse.
  /// </summary>
  public UnitCommandType Type;
  /// <summary>
  /// Raw positional parameters; they are ints when filled in code and strings after
  /// CreateFromStateString, and GetInt accepts both because it uses Convert.ToInt32.
  /// </summary>
  public object[] Data;
  /// <summary>
  /// Once set, Execute and CheckCompletion return at once; Parse, Execute and CheckCompletion all
  /// set it, and none of them ever clears it.
  /// </summary>
  public bool ToBeRemoved;
  /// <summary>
  /// Makes Parse one-shot, so the prior-command rules are judged only against the first prior
  /// command it is given.
  /// </summary>
  public bool HasBeenParsed;
  public bool HasBeenExecuted;
  public ZenmevelPoint TargetPoint;
  public ForegroundObject TargetObject;
  public Planet TargetPlanet;
  /// <summary>
  /// True when the parsed move mode is 1; Execute copies it into the unit's IsAttackMoving.
  /// </summary>
  public bool Bool1;
  /// <summary>
  /// True when the parsed move mode is 2; Execute copies it into the unit's IsFreeRoaming. Any
  /// other mode leaves both flags false.
  /// </summary>
  public bool Bool2;
  /// <summary>
  /// Read only by Attack, from parameter 3 equal to 1; when true, Execute leaves the target's
  /// incoming-damage bookkeeping and the preferred target type as they are.
  /// </summary>
  public bool Bool3;
  /// <summary>
  /// Speed override; Execute applies it only when greater than zero, so 0 keeps the unit's current
  /// OverridingSpeed.
  /// </summary>
  public Int32 Int1;

  /// <summary>
  /// Private so that instances come only from Create, which draws on the pool.
  /// </summary>
  private UnitCommand()
  {
  }

  /// <summary>
  /// Holds cleared commands for reuse; Create takes from the end and DiscardAndReuse adds to the
  /// end, so it behaves as a stack.
  /// </summary>
  public static List<UnitCommand> ReusableUnitCommands = new List<UnitCommand>();

  /// <summary>
  /// A pooled command was already reset by Clear in DiscardAndReuse, so only Type needs setting.
  /// Data is null in both branches, and Fill or an assignment to Data must come before Parse.
  /// </summary>
  public static UnitCommand Create(UnitCommandType Type)
  {
    UnitCommand result = null;

    if (UnitCommand.ReusableUnitCommands.Count > 0)
    {
      result = UnitCommand.ReusableUnitCommands[UnitCommand.ReusableUnitCommands.Count - 1];
      UnitCommand.ReusableUnitCommands.RemoveAt(UnitCommand.ReusableUnitCommands.Count - 1);
      result.Type = Type;
    }
    else
    {
      result = new UnitCommand();
      result.Type = Type;
    }
    return result;
  }
  /// <summary>
  /// Resets the command and pools it; the caller must drop every reference, since a later Create
  /// hands the same object out again.
  /// </summary>
  public static void DiscardAndReuse(UnitCommand uc)
  {
    uc.Clear();
    UnitCommand.ReusableUnitCommands.Add(uc);
  }

  /// <summary>
  /// Returns every field to its default so a reused command cannot carry targets, flags or
  /// done-markers over from its last use.
  /// </summary>
  public void Clear()
  {
    this.Type = UnitCommandType.None;
    this.Data = null;
    this.ToBeRemoved = false;
    this.HasBeenParsed = false;
    this.HasBeenExecuted = false;
    this.TargetPoint = ZenmevelPoint.Create(0, 0);
    this.TargetObject = null;
    this.TargetPlanet = null;
    this.Bool1 = false;
    this.Bool2 = false;
    this.Bool3 = false;
    this.Int1 = 0;
  }
  /// <summary>
  /// Runs once per command, with PriorCommand being the command queued before this one, or null. On
  /// any invalid input it sets ToBeRemoved instead of throwing, except that GetInt throws when a
  /// required parameter is missing.
  /// </summary>
  public void Parse(UnitCommand PriorCommand, ForegroundObject Object)
  {
    if (this.HasBeenParsed) return;
    this.HasBeenParsed = true;
    // Ordering rules: nothing queued after a GetInTransport survives, and after a Wormhole only
    // another Wormhole survives.
    if (PriorCommand != null)
    {
      switch (PriorCommand.Type)
      {
        case UnitCommandType.GetInTransport:
          this.ToBeRemoved = true;
          return;

        case UnitCommandType.Wormhole:
          if (this.Type != UnitCommandType.Wormhole)
          {
            this.ToBeRemoved = true;
            return;
          }
          break;
      }
    }

    switch (this.Type)
    {
      // Data layout: [0] foreground object ID, [1] move mode, [2] speed override. All three are
      // required, because GetInt throws on a short array.
      case UnitCommandType.Assist:
        int ObjectID = this.GetInt(0);
        ForegroundObject TargetObject = Game.Instance.TryGetFgObject(ObjectID);
        if (TargetObject != null)
        {
          this.TargetObject = TargetObject;
          // A target that is dead or already leaving the game voids the order at parse time.
          if (this.TargetObject == null || this.TargetObject.Health <= 0 || this.TargetObject.ToBeRemoved)
          {
            this.ToBeRemoved = true;
            return;
          }
          else
          {
            int MoveMode = this.GetInt(1);
            this.Bool1 = MoveMode == 1;
            this.Bool2 = MoveMode == 2;
            this.Int1 = this.GetInt(2);
            return;
          }
        }
        else
        {
          this.ToBeRemoved = true;
          return;
        }

      // Only the object ID at [0] is required; the move mode, speed and the keep-bookkeeping flag
      // at [1] to [3] are read only when present.
      case UnitCommandType.Attack:
        int ObjectID2 = this.GetInt(0);
        ForegroundObject TargetObject2 = Game.Instance.TryGetFgObject(ObjectID2);
        if (TargetObject2 != null)
        {
          this.TargetObject = TargetObject2;
          if (this.TargetObject == null || this.TargetObject.Health <= 0 || this.TargetObject.ToBeRemoved)
          {
            this.ToBeRemoved = true;
            return;
          }
          else
          {
            if (this.Data.Length > 1)
            {
              int MoveMode = this.GetInt(1);
              this.Bool1 = MoveMode == 1;
              this.Bool2 = MoveMode == 2;
            }
            if (this.Data.Length > 2)
            {
              this.Int1 = this.GetInt(2);
            }
            if (this.Data.Length > 3)
            {
              this.Bool3 = this.GetInt(3) == 1;
            }
            return;
          }
        }
        else
        {
          this.ToBeRemoved = true;
          return;
        }


      // Unlike Assist and Attack, a dead or removed target sets ToBeRemoved here while parsing
      // still goes on into the optional fields.
      case UnitCommandType.GetInTransport:
        int ObjectID3 = this.GetInt(0);
        ForegroundObject TargetObject3 = Game.Instance.TryGetFgObject(ObjectID3);
        if (TargetObject3 != null)
        {
          this.TargetObject = TargetObject3;
          if (this.TargetObject == null || this.TargetObject.Health <= 0 || this.TargetObject.ToBeRemoved)
          {
            this.ToBeRemoved = true;
          }
          if (this.Data.Length > 1)
          {
            int MoveMode = this.GetInt(1);
            this.Bool1 = MoveMode == 1;
            this.Bool2 = MoveMode == 2;
          }
          if (this.Data.Length > 2)
          {
            this.Int1 = this.GetInt(2);
          }
          return;
        }
        else
        {
          this.ToBeRemoved = true;
          return;
        }

      // Data layout: [0] x, [1] y, [2] move mode, [3] speed; all four are required.
      case UnitCommandType.Move:
        this.TargetPoint = ZenmevelPoint.Create(this.GetInt(0), this.GetInt(1));
        int MoveMode2 = this.GetInt(2);
        this.Bool1 = MoveMode2 == 1;
        this.Bool2 = MoveMode2 == 2;
        this.Int1 = this.GetInt(3);
        return;

      // Here [0] is an index into Game.Instance.planets, not an object ID; an index outside the
      // list, an empty slot or an obstacle planet voids the order.
      case UnitCommandType.Wormhole:
        int ObjectID5 = this.GetInt(0);
        if (ObjectID5 >= 0 && ObjectID5 < Game.Instance.planets.Count)
        {
          this.TargetPlanet = Game.Instance.planets[ObjectID5];
          if (this.TargetPlanet == null || this.TargetPlanet.IsObstacle)
          {
            this.ToBeRemoved = true;
            return;
          }
          // Chained wormhole hops must link to each other. If the prior command heads to planet B,
          // this one is kept only if its planet is in B.LinkedPlanets; otherwise the check is made
          // from the unit's current planet.
          if (PriorCommand != null &&
              PriorCommand.Type == UnitCommandType.Wormhole &&
              PriorCommand.TargetPlanet != null)
          {
            bool AreLinked = false;
            foreach (Planet P2 in PriorCommand.TargetPlanet.LinkedPlanets)
            {
              if (P2 == this.TargetPlanet)
              {
                AreLinked = true;
                break;
              }
            }
            if (!AreLinked)
            {
              this.ToBeRemoved = true;
              return;
            }
          }
          else
          {
            // On this path Object is dereferenced, so Parse needs a real unit for an unchained
            // Wormhole, and a unit with no current planet voids the order.
            if (Object.CurrentPlanet == null)
            {
              this.ToBeRemoved = true;
              return;
            }
            bool AreLinked = false;
            foreach (Planet P2 in Object.CurrentPlanet.LinkedPlanets)
            {
              if (P2 == this.TargetPlanet)
              {
                AreLinked = true;
                break;
              }
            }
            if (!AreLinked)
            {
              this.ToBeRemoved = true;
              return;
            }
          }

          int MoveMode3 = this.GetInt(1);
          this.Bool1 = MoveMode3 == 1;
          this.Bool2 = MoveMode3 == 2;
          this.Int1 = this.GetInt(2);
          return;
        }
        else
        {
          this.ToBeRemoved = true;
          return;
        }

      // Covers None and any type with no parse rules.
      default:
        this.ToBeRemoved = true;
        return;

    }//end switch
  }

  /// <summary>
  /// Does nothing until Parse has run, and in that case HasBeenExecuted stays false so a later call
  /// can still execute. After that it runs at most once, even when the order fails validation here.
  /// </summary>
  public void Execute(ForegroundObject Object)
  {
    if (!this.HasBeenParsed) return;
    if (this.ToBeRemoved) return;
    if (this.HasBeenExecuted) return;

    this.HasBeenExecuted = true;

    switch (this.Type)
    {
      case UnitCommandType.Assist:
        // Checked again because the target may have died or moved between Parse and Execute; a
        // null CurrentPlanet on both sides counts as the same planet.
        if (this.TargetObject == null ||
            this.TargetObject.Health <= 0 ||
            this.TargetObject.ToBeRemoved ||
            this.TargetObject.CurrentPlanet != Object.CurrentPlanet) //Null check included
        {
          this.ToBeRemoved = true;
          return;
        }

        Object.ClearCommands(false, false, false);
        // Assist stays active only if the target has something to help with: missing health,
        // engine damage, self-building, an engineering range, or buy categories with a build
        // queue. Otherwise it becomes a plain move to the target and is marked done.
        if (this.TargetObject.Health < this.TargetObject.UnitData.MaxHealth ||
            this.TargetObject.EngineDamage > 0 ||
            this.TargetObject.IsSelfBuilding ||
            this.TargetObject.UnitData.EngineeringRange > 0 ||
            (this.TargetObject.UnitData.BuyCategories.Length > 0 &&
             this.TargetObject.UnitData.HasBuildQueue))
        {
          Object.SetDestination(this.TargetObject.LocationCenter,
                                false,
                                true);
          Object.SetObjectToAssist(this.TargetObject, "uc", true);
          Object.IsDestinationSetByPlayer = false;
        }
        else//This object doesn't need assistance, so no point in trying, since it is as good as a true destination command
        {
          Object.SetDestination(this.TargetObject.LocationCenter,
                                false,
                                true);
          this.ToBeRemoved = true;
        }

        // The cached target lists are reset only when the attack-move or free-roam flag really
        // changes. This same block appears in every Execute branch that moves the unit.
        if (Object.IsAttackMoving != this.Bool1 ||
            Object.IsFreeRoaming != this.Bool2)
        {
          Object.BestObjectsToKillWorking = Object.BestObjectsToKillInRange;
          if (Object.BestObjectsToKillAll != null) Object.BestObjectsToKillAll.Clear();
        }
        Object.IsAttackMoving = this.Bool1;
        Object.IsFreeRoaming = this.Bool2;
        if (Object.IsAttackMoving ||
            Object.IsFreeRoaming)
        {
          // The attack-move anchor is the destination SetDestination just stored, which here is
          // the target's centre.
          Object.AttackMovePoint = Object.DestinationPoint;
          Object.IsDestinationSetByPlayer = false;
        }
        // A zero Int1 keeps the existing OverridingSpeed rather than resetting it.
        if (this.Int1 > 0)
        {
          Object.OverridingSpeed = this.Int1;
        }
        return;

      case UnitCommandType.Attack:
        if (this.TargetObject == null ||
            this.TargetObject.Health <= 0 ||
            this.TargetObject.ToBeRemoved ||
            this.TargetObject.CurrentPlanet != Object.CurrentPlanet) //Null check included
        {
          this.ToBeRemoved = true;
          return;
        }
        Object.ClearCommands(false, false, false);
        Object.SetObjectToKill(this.TargetObject, true, "atk", true);
        // Units with sniper shots fire from where they are and are not sent toward the target.
        if (!Object.UnitData.ShotIsSniper)
        {
          Object.SetDestination(this.TargetObject.LocationCenter,
                                false,
                                false);
        }
        // Unless Bool3 is set, the unit favours this target's type and the target's incoming-shot
        // damage tallies are cleared and recomputed.
        if ( Object.ObjectToKill != null &&
             (!this.Bool3) )
        {
          Object.SetPreferredTargetType(Object.ObjectToKill.Type);
          Object.ObjectToKill.SniperIncomingShotDamage = 0;
          Object.ObjectToKill.NonSniperIncomingShotDamage = 0;
          if (Object.ObjectToKill.TargetedByShots != null)
            Object.ObjectToKill.TargetedByShots.Clear();
          Object.ObjectToKill.RecalculateHealthAfter();
        }

        // The AI override applies only to AI-owned units and only against targets that are neither
        // minor-faction nor scout types.
        if (Object.Player != null && Object.Player.Type == PlayerType.AI && this.TargetObject.ActionStatus != ActionStatus.MinorFaction && this.TargetObject.UnitData.ShipType != ShipType.Scout && this.TargetObject.UnitData.ShipType != ShipType.Scout_Starship)
        {
          Object.AIBehaviorType = AIBehaviorType.Normal;//So no suicide stuff happens and they go after the target with everything they've got

          Object.ClearCommandsOfType(UnitCommandType.Wormhole); //They just aren't interested in leaving now!
        }

        if (Object.IsAttackMoving != this.Bool1 ||
            Object.IsFreeRoaming != this.Bool2)
        {
          Object.BestObjectsToKillWorking = Object.BestObjectsToKillInRange;
          if (Object.BestObjectsToKillAll != null) Object.BestObjectsToKillAll.Clear();
        }
        Object.IsAttackMoving = this.Bool1;
        Object.IsFreeRoaming = this.Bool2;
        // Unlike Assist and Move, Attack always marks the destination as not player-set, whatever
        // the mode flags.
        Object.IsDestinationSetByPlayer = false;

        if (Object.ObjectToKill != null)
        {
          if (Object.IsAttackMoving ||
              Object.IsFreeRoaming)
          {
            Object.AttackMovePoint = Object.ObjectToKill.LocationCenter;
          }
        }
        if (this.Int1 > 0)
        {
          Object.OverridingSpeed = this.Int1;
        }
        return;


      // Boarding drops every other queued command except this one, so nothing queued after it
      // would run once the unit is aboard.
      case UnitCommandType.GetInTransport:
        if (this.TargetObject == null ||
            this.TargetObject.Health <= 0 ||
            this.TargetObject.ToBeRemoved ||
            this.TargetObject.CurrentPlanet != Object.CurrentPlanet) //Null check included
        {
          this.ToBeRemoved = true;
          return;
        }
        Object.ClearCommands(false, false, false);
        Object.ClearCommandsExcept(this);
        Object.SetDestination(this.TargetObject.LocationCenter,
                              false,
                              true);
        // The transport reference is set after the destination, so the unit both heads for the
        // transport and knows which one to board.
        Object.ObjectToTransport = this.TargetObject;

        if (Object.IsAttackMoving != this.Bool1 ||
            Object.IsFreeRoaming != this.Bool2)
        {
          Object.BestObjectsToKillWorking = Object.BestObjectsToKillInRange;
          if (Object.BestObjectsToKillAll != null) Object.BestObjectsToKillAll.Clear();
        }
        Object.IsAttackMoving = this.Bool1;
        Object.IsFreeRoaming = this.Bool2;
        Object.IsDestinationSetByPlayer = false;

        // The attack-move anchor is taken from whatever ObjectToKill the unit already has, because
        // boarding itself sets no kill target.
        if (Object.ObjectToKill != null)
        {
          if (Object.IsAttackMoving ||
              Object.IsFreeRoaming)
          {
            Object.AttackMovePoint = Object.ObjectToKill.LocationCenter;
          }
        }
        if (this.Int1 > 0)
        {
          Object.OverridingSpeed = this.Int1;
        }
        return;


      // A Move replaces the current destination outright; the mode flags then decide whether the
      // unit fights along the way.
      case UnitCommandType.Move:
        Object.ClearCommands(false, false, false);
        Object.SetDestination(this.TargetPoint,
                              false,
                              true);
        if (Object.IsAttackMoving != this.Bool1 ||
            Object.IsFreeRoaming != this.Bool2)
        {
          Object.BestObjectsToKillWorking = Object.BestObjectsToKillInRange;
          if (Object.BestObjectsToKillAll != null) Object.BestObjectsToKillAll.Clear();
        }
        Object.IsAttackMoving = this.Bool1;
        Object.IsFreeRoaming = this.Bool2;
        if (Object.IsAttackMoving ||
            Object.IsFreeRoaming)
        {
          Object.AttackMovePoint = Object.DestinationPoint;
          Object.IsDestinationSetByPlayer = false;
          if (Object.UnitData.TargetSeekRange > 0)
          {
            ToBeRemoved = true; //We don't bother keeping  track of move-attack or free-roam if they have a seek range set, since if they don't the order would just get canceled right away.
          }
        }
        if (this.Int1 > 0)
        {
          Object.OverridingSpeed = this.Int1;
        }
        return;

      case UnitCommandType.Wormhole:
        // If the planet is missing or no wormhole leads to it, the first argument of ClearCommands
        // is true, unlike the false used in every other branch.
        if (this.TargetPlanet == null)
        {
          Object.ClearCommands(true, false, false);
            return;
        }
        // The path runs through the wormhole object, so the destination is the wormhole's centre
        // and not a point on the target planet.
        OtherObject Wormhole = Object.GetWormholeToPlanet(this.TargetPlanet);
        if (Wormhole == null)
        {
          Object.ClearCommands(true, false, false);
          return;
        }
        Object.ClearCommands(false, false, false);
        Object.SetDestination(Wormhole.LocationCenter,
                              false,
                              true);
        if (Object.IsAttackMoving != this.Bool1 ||
            Object.IsFreeRoaming != this.Bool2)
        {
          Object.BestObjectsToKillWorking = Object.BestObjectsToKillInRange;
          if (Object.BestObjectsToKillAll != null) Object.BestObjectsToKillAll.Clear();
        }
        Object.IsAttackMoving = this.Bool1;
        Object.IsFreeRoaming = this.Bool2;
        if (Object.IsAttackMoving ||
            Object.IsFreeRoaming)
        {
          Object.AttackMovePoint = Object.DestinationPoint;
          Object.IsDestinationSetByPlayer = false;
        }
        if (this.Int1 > 0)
        {
          Object.OverridingSpeed = this.Int1;
        }

        // An AI unit set to wait for others, with no coordinating ship and in Normal status, waits
        // at the wormhole before a hop into a planet its team does not control. IsAIRefreshNeeded
        // prompts the AI to look at it again.
        if (Object.UnitData.AIWaitsForOtherShips &&
            Object.CoordinatingShip == null &&
            Object.Player != null &&
            Object.Player.Type == PlayerType.AI &&
            Object.ActionStatus == ActionStatus.Normal &&
            !Player.AreSameTeam(Object.PlayerNumber, this.TargetPlanet.ControllingPlayer))
        {
          Object.WaitPoint = Wormhole.LocationCenter;
          Object.IsAIRefreshNeeded = true;
        }
        return;

    }//end switch
  }

  /// <summary>
  /// Only sets ToBeRemoved; removing the command from the unit's queue is left to the caller.
  /// IsFirstInLine tells whether this is the unit's active command.
  /// </summary>
  public void CheckCompletion(ForegroundObject Object, bool IsFirstInLine)
  {
    if (this.ToBeRemoved) return;
    switch (this.Type)
    {
      case UnitCommandType.Assist:
        // The finish test is narrower than Execute's need test. For example, a full-health target
        // with no engine damage that is self-building is still assisted by Execute, but this check
        // ends the assist.
        if (this.TargetObject == null || 
            this.TargetObject.Health <= 0 ||
            this.TargetObject.ToBeRemoved ||
            (this.TargetObject.Health >= this.TargetObject.UnitData.MaxHealth &&
             this.TargetObject.EngineDamage <= 0) ||
            this.TargetObject.CurrentPlanet != Object.CurrentPlanet)
        {
          this.ToBeRemoved = true;
        }
        return;

      case UnitCommandType.Attack:
        // Once executed, an attack also ends if the unit has switched to a different kill target.
        if (this.TargetObject == null || 
            this.TargetObject.Health <= 0 ||
            this.TargetObject.ToBeRemoved ||
            this.TargetObject.CurrentPlanet != Object.CurrentPlanet ||
            (this.HasBeenExecuted && Object.ObjectToKill != this.TargetObject ) 
           ) 
        {
          this.ToBeRemoved = true;
        }
        return;

      case UnitCommandType.GetInTransport:
        if (this.TargetObject == null ||
            this.TargetObject.Health <= 0 ||
            this.TargetObject.ToBeRemoved ||
            this.TargetObject.CurrentPlanet != Object.CurrentPlanet)
        {
          this.ToBeRemoved = true;
        }
        return;

      case UnitCommandType.Move:
        // Completion needs an exact match of LocationCenter and TargetPoint.
        if (Object.LocationCenter == this.TargetPoint)
        {
          this.ToBeRemoved = true;
        }
        return;

      case UnitCommandType.Wormhole:
        // Only the active hop can complete by arrival, so queued hops that name the current planet
        // are not cleared ahead of time.
        if (this.TargetPlanet == null ||
            (IsFirstInLine &&
             this.TargetPlanet == Object.CurrentPlanet))
        {
          this.ToBeRemoved = true;
        }
        return;

    }//end switch
  }


  /// <summary>
  /// Stores the params array itself, not a copy.
  /// </summary>
  public void Fill(params object[] FillData)
  {
    this.Data = FillData;
  }

  /// <summary>
  /// Unlike GetInt, this has no bounds check with a message.
  /// </summary>
  public bool GetBool( int index)
  {
    return Convert.ToBoolean(this.Data[index]);
  }
  /// <summary>
  /// Gives a readable exception naming the type and the parameter count when a required parameter
  /// is missing.
  /// </summary>
  public int GetInt(int index)
  {
    if (this.Data.Length <= index)
      throw new Exception("Index " + index + " too large for " + this.Type + "(" + this.Data.Length + ")");
    return Convert.ToInt32(this.Data[index]);
  }
  public string GetString( int index)
  {
    return this.Data[index].ToString();
  }

  /// <summary>
  /// Writes the prefix, then the integer Type, then "*", then the values joined by "@". For
  /// example, Move with parameters 120, 45, 1, 0 gives the Type number followed by "*120@45@1@0".
  /// When Data is null nothing is written, not even the prefix.
  /// </summary>
  public void CreateStateString( StringBuilder Builder, string ToAppendAtFirst)
  {
    if (this.Data == null) return;

    if (ToAppendAtFirst.Length > 0)
    {
      Builder.Append(ToAppendAtFirst);
    }
    Builder.Append(((int)this.Type).ToString());
    Builder.Append("*");
    bool AtFirst = true;
    foreach ( object o in this.Data)
    {
      if (AtFirst)
      {
        AtFirst = false;
      }
      else
      {
        Builder.Append("@");
      }
      Builder.Append(o.ToString());
    }
  }


  /// <summary>
  /// Reverses CreateStateString for a single command with no prefix; values must not contain '*' or
  /// '@'. Data comes back as strings, and the command still has to be parsed.
  /// </summary>
  public static UnitCommand CreateFromStateString(string StateString)
  {
    if (StateString == string.Empty) return null;

    string[] Procedure_Param = StateString.Split('*');
    UnitCommand Result = UnitCommand.Create((UnitCommandType)Convert.ToInt32(Procedure_Param[0]));
    Result.Data = Procedure_Param[1].Split('@');
    return Result;
  }

  /// <summary>
  /// Copies only Type and the Data values; parsed targets and flags are not copied, so the copy
  /// needs its own Parse.
  /// </summary>
  public UnitCommand CreateCopy()
  {
    UnitCommand UnitCommand = UnitCommand.Create(this.Type);
    UnitCommand.Data = new object[this.Data.Length];
    for (int i = 0; i < this.Data.Length; i++)
    {
      UnitCommand.Data[i] = this.Data[i];
    }
    return UnitCommand;

  }



}




public class UnitRelativeStrengthResult
{
  public ForegroundObjectType AttackingType;
  public ForegroundObjectType DefendingType;
  public int TimeTaken;
  public int HealthPercentRemaining;
  public int ShipsRemaining;

  public UnitRelativeStrengthResult(ForegroundObjectType AttackingType, ForegroundObjectType DefendingType)
  {
    this.AttackingType = AttackingType;
    this.DefendingType = DefendingType;
  }

  /// <summary>
  /// Writes five comma-separated integers and starts a new line before each record except the first
  /// in the builder, giving one record per line.
  /// </summary>
  public void CreateStateString(StringBuilder Builder)
  {
    if (Builder.Length > 0) Builder.AppendLine();
    Builder.Append(((int)this.AttackingType).ToString());
    Builder.Append(",");
    Builder.Append(((int)this.DefendingType).ToString());
    Builder.Append(",");
    Builder.Append(this.TimeTaken.ToString());
    Builder.Append(",");
    Builder.Append(this.HealthPercentRemaining.ToString());
    Builder.Append(",");
    Builder.Append(this.ShipsRemaining.ToString());
  }

  /// <summary>
  /// Takes a single line in the five-field format and throws if any field is missing or not an
  /// integer.
  /// </summary>
  public static UnitRelativeStrengthResult CreateFromStateString(string StateString)
  {
    if (StateString == string.Empty) return null;

    string[] Params = StateString.Split(',');
    //Takes in the format as built by CreateStateString, above
    UnitRelativeStrengthResult Result = new UnitRelativeStrengthResult((ForegroundObjectType)Convert.ToInt32(Params[0]),(ForegroundObjectType)Convert.ToInt32(Params[1]));
    Result.TimeTaken = Convert.ToInt32(Params[2]);
    Result.HealthPercentRemaining = Convert.ToInt32(Params[3]);
    Result.ShipsRemaining = Convert.ToInt32(Params[4]);
    return Result;
  }
}


public class VoiceCommands
{
  /// <summary>
  /// The full lists hold every clip registered per command, while the partial lists are shuffled
  /// working copies that are drawn down and refilled.
  /// </summary>
  public static Dictionary<AIVoiceCommand, List<string>> AICommandListsFull = new Dictionary<AIVoiceCommand, List<string>>();
  public static Dictionary<AIVoiceCommand, List<string>> AICommandListsPartial = new Dictionary<AIVoiceCommand, List<string>>();
  /// <summary>
  /// Game second at which each command last played; LastVoiceGameSecond allows at most one voice
  /// line per game second across all commands.
  /// </summary>
  public static Dictionary<AIVoiceCommand, int> AICommandsLastPlayed = new Dictionary<AIVoiceCommand, int>();
  public static int LastVoiceGameSecond = 0;

  /// <summary>
  /// Runs only once, because the full lists already having entries stops a second build. It creates
  /// an empty list pair for every value from Insult up to, but not including, Length.
  /// </summary>
  public static void Intialize()
  {
    if (VoiceCommands.AICommandListsFull.Count > 0) return;

    for (int i = (int)AIVoiceCommand.Insult; i < (int)AIVoiceCommand.Length; i++)
    {
      AICommandListsFull[(AIVoiceCommand)i] = new List<string>();
      AICommandListsPartial[(AIVoiceCommand)i] = new List<string>();
    }

    AddFileToLists("AI/Bah Pitiful Humans", Language.Current.GetValue( "BahPitifulHumans"), AICommandListsFull[AIVoiceCommand.Insult]);

    AddFileToLists("AI/Bottom of the Barrel", Language.Current.GetValue("BottomOfTheBarrel"), AICommandListsFull[AIVoiceCommand.Insult]);
    
    AddFileToLists("AI/Commander Flee", Language.Current.GetValue("CommanderFlee"), AICommandListsFull[AIVoiceCommand.Insult]);

    AddFileToLists("AI/Did you really", Language.Current.GetValue("DidYouReally"), AICommandListsFull[AIVoiceCommand.HumanFailure]);

    AddFileToLists("AI/Did you think", Language.Current.GetValue("DidYouThink"), AICommandListsFull[AIVoiceCommand.HumanFailure]);
    
    AddFileToLists("AI/How stupid", Language.Current.GetValue("HowStupid"), AICommandListsFull[AIVoiceCommand.HumanFailure]);
    
    AddFileToLists("AI/Oh Look", Language.Current.GetValue("OhLook"), AICommandListsFull[AIVoiceCommand.Insult]);
    
    AddFileToLists("AI/Tactical School", Language.Current.GetValue("TacticalSchool"), AICommandListsFull[AIVoiceCommand.Insult]);
    
    AddFileToLists("AI/Why Lives", Language.Current.GetValue("WhyLives"), AICommandListsFull[AIVoiceCommand.HumanFailure]);

    AddFileToLists("AI/TauntAvenger", Language.Current.GetValue("TauntAvenger"), AICommandListsFull[AIVoiceCommand.Avenger]);
  }
  /// <summary>
  /// Skips the clip if its .ogg file is missing (outside test mode) or no sound group is loaded
  /// under "Voice/" plus the name. Otherwise it sets the subtitle text and adds the sound key to
  /// each given list; any exception is ignored.
  /// </summary>
  public static void AddFileToLists(string Filename, string RelatedText, params List<string>[] Lists)
  {
    string FileLocation = Configuration.CurrentDirectory + "Sounds/Voice/" + Filename + ".ogg";
    if (!File.Exists(FileLocation) &&
        !Game.Instance.TestMode)
    {
      return;
    }
    
    string Location = "Voice/" + Filename;
    if (!Game.Instance.Sounds.ContainsKey(Location))
    {
      UnityEngine.Debug.Log("Unable to find voice command '" + Location + "'");
      return;
    }

    try
    {
      GameSoundGroup g = Game.Instance.Sounds[Location];
      if (g != null)
      {
        g.RelatedText = RelatedText;

        foreach (List<string> List in Lists)
        {
          List.Add(Location);
        }
      }
    } catch {}
  }

  /// <summary>
  /// Clears cooldowns and the partial lists, so every command refills from its full list next time;
  /// the full lists are left alone.
  /// </summary>
  public static void ResetAIVoiceHistory()
  {
    if (Game.IsUILess) return;
    AICommandsLastPlayed.Clear();
    LastVoiceGameSecond = 0;

    for (int i = (int)AIVoiceCommand.Insult; i < (int)AIVoiceCommand.Length; i++)
    {
      AICommandListsPartial[(AIVoiceCommand)i].Clear();
    }
  }

  /// <summary>
  /// Only the host picks lines. The cooldown is 300 seconds, or 60 for Insult and HumanFailure, so
  /// an insult played at second 100 blocks the next one until second 160.
  /// </summary>
  public static void ExecuteAIVoiceCommand(AIVoiceCommand Command)
  {
    if (!Game.Instance.IsGameHost) return;

    if (LastVoiceGameSecond == Game.Instance.GameSecond) return;
    if (AICommandsLastPlayed.ContainsKey(Command))
    {
      int MinimumDelayBetweenInsults = 300; //5 minutes by default

      switch (Command)
      {
        case AIVoiceCommand.Insult:
          MinimumDelayBetweenInsults = 60;
          break;
        case AIVoiceCommand.HumanFailure:
          MinimumDelayBetweenInsults = 60;
          break;

      }
      if (AICommandsLastPlayed[Command] + MinimumDelayBetweenInsults > Game.Instance.GameSecond ) return;
    }
    LastVoiceGameSecond = Game.Instance.GameSecond;
    AICommandsLastPlayed[Command] = Game.Instance.GameSecond;

    List<string> Partial = AICommandListsPartial[Command];
    // On refill each clip is added twice, once at the end and once at the front, and the list is
    // then shuffled three times. Three clips give six entries, and each clip plays twice before
    // the next refill.
    if (Partial.Count == 0)
    {
      List<string> Full = AICommandListsFull[Command];
      if (Full.Count <= 0) return; //Nothing to play!

      //Make a nice big stack
      for (int i = 0; i < Full.Count; i++)
      {
        Partial.Add(Full[i]);

        //Double it for that extra-chance!
        Partial.Insert(0, Full[i]);
      }
      Configuration.Randomize(Partial, Configuration.PermanentRandom);
      Configuration.Randomize(Partial, Configuration.PermanentRandom);
      Configuration.Randomize(Partial, Configuration.PermanentRandom);
    }

    if (Partial.Count <= 0) return;//Nothing to play!

    // The entry is removed once picked, so no clip plays more often than its copies in the current
    // refill allow.
    int Index = Configuration.PermanentRandom.Next(0, Partial.Count);
    string Filename = Partial[Index];
    Partial.RemoveAt(Index);
    // Playback is sent as a game command and is not played here.
    GameCommand SoundCommand = GameCommand.Create(GameCommandType.PlayAIVoiceCommandClient, false);
    SoundCommand.Fill(Filename);

    Game.Instance.RequestGameCommand(SoundCommand);
  }

}

public sealed partial class Direct3DWrapper
{
  public Direct3DWrapper() { }

  public static void EnableAdditiveBlending(bool LinearDodge)
  {
  }

  public static void EnableBrightnessContrastBlending(bool IsBrightness)
  {
  }

  public static void EnableTransparentBlending()
  {
  }

  /// <summary>
  /// Compile-time constants, so their values are built into the code of any caller that uses them.
  /// </summary>
  public const int SCREEN_WIDTH = 800;
  public const int SCREEN_HEIGHT = 600;
}
