/*
 * Carries one message, an AICommandType plus an untyped argument array, into the AI thread's own
 * copy of the game and applies it there. Create builds the value. ParseDataIntoAILoop later
 * switches on the type, casts the positional arguments that case expects, and writes into the
 * shared AILoop.Instance state: turn counters, player buy tables and techs, the planet and unit
 * maps, mission tables, and wave or reinforcement routing. When the switch finishes without
 * returning early, the argument array is emptied, so each command is meant to be applied once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A value type whose copies share one CommandObjects array. The wipe at the end of
/// ParseDataIntoAILoop therefore nulls the elements that every copy sees, but only clears the field
/// of the copy it ran on.
/// </summary>
public struct AICommand
{
    public AICommandType CommandType;
    /// <summary>
    /// Positional arguments whose meaning depends on CommandType. Each case reads them by index, so
    /// senders must keep that order. A plain (int) cast only unboxes a boxed int, while
    /// Convert.ToInt32 also accepts other numeric types.
    /// </summary>
    public object[] CommandObjects;

    /// <summary>
    /// Used for commands that take no arguments, such as Clear or PlanetSyncComplete. A struct
    /// local must have every field assigned before it is returned.
    /// </summary>
    public static AICommand Create(AICommandType CommandType)
    {
        AICommand Result;
        Result.CommandType = CommandType;
        Result.CommandObjects = null;
        return Result;
    }

    /// <summary>
    /// Through params, a caller may pass separate values or an existing array. An existing array is
    /// stored as is, so the final wipe in ParseDataIntoAILoop also nulls that caller's array.
    /// </summary>
    public static AICommand Create(AICommandType CommandType, params object[] CommandObjects)
    {
        AICommand Result;
        Result.CommandType = CommandType;
        Result.CommandObjects = CommandObjects;
        return Result;
    }

    /// <summary>
    /// Called from AILoop.RunAILoop on the AI thread. Most cases do nothing when CommandObjects is
    /// null, but SyncUnitScale indexes it directly. An unrecognised type throws, and RunAILoop logs
    /// the exception and moves on to the next command.
    /// </summary>
    public void ParseDataIntoAILoop()
    {
        if (CommandType == AICommandType.Unknown)// pretty sure that this will never happen, but just in case
            return;
        switch (CommandType)
        {
            case AICommandType.Clear:
                // Wipes the AI's planets, units, queues and players and marks the next run as the
                // very first. RunAILoop drops the rest of its current batch after this command.
                AILoop.Instance.ClearAILoop(true, true);
                break;
            case AICommandType.AITurn:
                if (CommandObjects == null)
                    return;
                // Tactics planning in RunAILoop waits for this flag, which only an AITurn sets and
                // ClearAILoop resets.
                AILoop.Instance.CanDoTurnCommands = true;
                AILoop.Instance.NumberTurnsExecuted++;
                AILoop.Instance.GameSecond = (int)CommandObjects[0];
                int WantedAiTurn = (int)CommandObjects[1];
                // LastAICommand only grows here: an AITurn carrying 5 that arrives after one
                // carrying 7 leaves it at 7.
                if (WantedAiTurn > AILoop.Instance.LastAICommand)
                    AILoop.Instance.LastAICommand = WantedAiTurn;

                AILoop.Instance.TotalPlayerScore = (int)CommandObjects[2];
                AILoop.Instance.HumanPlayerCount = (int)CommandObjects[3];
                // Integer division: a total score of 250 across 3 humans gives an average of 83.
                AILoop.Instance.AveragePlayerScore = AILoop.Instance.TotalPlayerScore / AILoop.Instance.HumanPlayerCount;
                AILoop.Instance.PlayerWithMinScore = (int)CommandObjects[4];
                AILoop.Instance.PlayerWithMaxScore = (int)CommandObjects[5];
                AILoop.Instance.MaxPlayerScore = (int)CommandObjects[6];

                AILoop.Instance.GameTurn = (int)CommandObjects[7];
                break;
            case AICommandType.Tech:
                if (CommandObjects == null)
                    return;
                // Index [0] selects one of the ten player slots. A slot may be null, for example
                // after ClearAILoop, and then the tech is ignored.
                AIPlayer TechAIPlayer = AILoop.Instance.players[(int)CommandObjects[0]];
                if (TechAIPlayer != null)
                    TechAIPlayer.OnTech((TechType)Convert.ToInt32(CommandObjects[1]));
                break;
            case AICommandType.AIBuyWave:
                if (CommandObjects == null)
                    return;
                AIPlayer AIBuyAIPlayer = AILoop.Instance.players[(int)CommandObjects[0]];
                if (AIBuyAIPlayer != null)
                    AIBuyAIPlayer.AIBuyCategoriesWave = (Dictionary<BuyCategory, Buy>)CommandObjects[1];
                break;
            case AICommandType.AIBuyBase:
                if (CommandObjects == null)
                    return;
                AIPlayer BuyBaseAIPlayer = AILoop.Instance.players[(int)CommandObjects[0]];
                if (BuyBaseAIPlayer != null)
                    BuyBaseAIPlayer.AIBuyCategoriesBase = (Dictionary<BuyCategory, Buy>)CommandObjects[1];
                break;
            case AICommandType.ShipType:
                if (CommandObjects == null)
                    return;
                AIPlayer ShipTypeAIPlayer = AILoop.Instance.players[(int)CommandObjects[0]];
                if (ShipTypeAIPlayer != null)
                    ShipTypeAIPlayer.OnBonusShipType((ShipType)Convert.ToInt32(CommandObjects[1]));
                break;
            case AICommandType.RemoveUnit:
                if (CommandObjects == null)
                    return;
                // The number is marked as removed whether or not an AIUnit is currently known for
                // it.
                int globalToRemoveFgNumber = (int)CommandObjects[0];
                AILoop.Instance.globalUnitsRemoved[globalToRemoveFgNumber] = true;
                AIUnit removedUnit = AILoop.Instance.TryGetAIUnit(globalToRemoveFgNumber);
                if (removedUnit != null)
                {
                    // The unit leaves both the lookup map and the list that RunAILoop iterates. It
                    // is also removed from its owner's ships unless PlayerNumber is negative.
                    removedUnit.PlanetNumber = -1;
                    AILoop.Instance.globalUnitsInternal.Remove(globalToRemoveFgNumber);
                    AILoop.Instance.globalUnitsList.Remove(removedUnit);
                    if (removedUnit.PlayerNumber >= 0)
                        AILoop.Instance.players[removedUnit.PlayerNumber].RemoveShip(removedUnit);
                }
                break;
            case AICommandType.Planet:
                if (CommandObjects == null)
                    return;
                // Planets are created on first sight and registered in both the map and the list.
                // A later Planet command with the same number updates that object instead of
                // adding a duplicate.
                int globalPlanetNumber = (int)CommandObjects[0];
                AIPlanet atPlanet = AILoop.Instance.TryGetAIPlanet(globalPlanetNumber);
                if (atPlanet == null)
                {
                    atPlanet = new AIPlanet(globalPlanetNumber);
                    AILoop.Instance.globalPlanetsInternal[globalPlanetNumber] = atPlanet;
                    AILoop.Instance.globalPlanetsList.Add(atPlanet);
                }

                // Links to other planets are resolved later, in PlanetSyncComplete, from the ids
                // kept on each planet, because a linked planet may not exist yet at this point.
                atPlanet.ReadStateAtAI((AIPlanet.AIPlanetData)CommandObjects[1]);
                break;
            // Expected after the Planet commands. For every planet it turns pending link ids into
            // object links, clears those ids, and points each non-null wormhole at its target
            // planet object. Ids that match no known planet are skipped.
            case AICommandType.PlanetSyncComplete:
                {
                    AIPlanet foundPlanet, processPlanet;
                    for (int i = 0; i < AILoop.Instance.globalPlanetsList.Count; i++)
                    {
                        processPlanet = AILoop.Instance.globalPlanetsList[i];
                        foreach (int id in processPlanet.WorkingLinkedPlanetIds)
                        {
                            // avoid adding linked planets twice
                            if (id > processPlanet.PlanetNumber)
                                continue;
                            // Example: if planets 3 and 7 list each other, planet 3 skips id 7 and
                            // planet 7 adds planet 3, so that pair gets only one AddLinkedPlanet
                            // call.
                            foundPlanet = AILoop.Instance.TryGetAIPlanet(id);
                            if (foundPlanet != null)
                                processPlanet.AddLinkedPlanet(foundPlanet);
                        }
                        // With the ids cleared, a second PlanetSyncComplete that has no new Planet
                        // commands adds no links again.
                        processPlanet.WorkingLinkedPlanetIds.Clear();
                        foreach (AIPlanet.AIPlanetWormhole wh in processPlanet.Wormholes)
                        {
                            if (wh == null)
                                continue;
                            foundPlanet = AILoop.Instance.TryGetAIPlanet(wh.LinkedPlanetID);
                            if (foundPlanet != null)
                                wh.LinkedPlanet = foundPlanet;
                        }
                    }
                }
                break;
            case AICommandType.FullSyncComplete:
                //nothing to really do, just a marker, but also present to distinguish from AICommandType.Unknown
                break;
            case AICommandType.PlanetControl:
                if (CommandObjects == null)
                    return;
                AIPlanet atControlPlanet = AILoop.Instance.TryGetAIPlanet((int)CommandObjects[0]);
                if (atControlPlanet != null)
                {
                    // Convert lets the controlling player and the home flag arrive as any
                    // convertible boxed type.
                    atControlPlanet.ControllingPlayer = Convert.ToInt32(CommandObjects[1]);
                    atControlPlanet.IsHomePlanet = Convert.ToBoolean(CommandObjects[2]);
                }
                break;
            case AICommandType.SendWave:
                if (CommandObjects == null)
                    return;
                // Argument layout: [0] player number, [1] to [3] integers passed through
                // unchanged, [4] the AI modifier string, [5] the raw value for the FInt, [6] the
                // cannon fodder object type.
                Dictionary<AIModifier, bool> TheseAIMods = new Dictionary<AIModifier, bool>();
                CurrentOptions.GetAIModsFromString(TheseAIMods, (string)CommandObjects[4]);
                ForegroundObjectType CannonFodderType = (ForegroundObjectType)(int)CommandObjects[6];

                int PlayerNumber = (int)CommandObjects[0];
                // The slot may be null; the test below checks for null before reading AIType.
                AIPlayer WavePlayer = AILoop.Instance.players[PlayerNumber];

                // Schizophrenic waves are chosen when the parsed modifiers include Schizophrenic
                // or the sender is a NeinzulYoungster AI. Otherwise standard waves are sent, with
                // identical arguments.
                if (TheseAIMods.ContainsKey(AIModifier.Schizophrenic) || (WavePlayer != null && WavePlayer.AIType == AIType.NeinzulYoungster))
                    AIRouting.CreateSchizophrenicWaves(Convert.ToInt32(CommandObjects[0]),
                                                   Convert.ToInt32(CommandObjects[1]),
                                                   Convert.ToInt32(CommandObjects[2]),
                                                   Convert.ToInt32(CommandObjects[3]),
                                                   FInt.Create(Convert.ToInt64(CommandObjects[5]), false),
                                                   CannonFodderType,
                                                   TheseAIMods);
                else
                    AIRouting.CreateStandardWaves(Convert.ToInt32(CommandObjects[0]),
                                              Convert.ToInt32(CommandObjects[1]),
                                              Convert.ToInt32(CommandObjects[2]),
                                              Convert.ToInt32(CommandObjects[3]),
                                              FInt.Create(Convert.ToInt64(CommandObjects[5]), false),
                                              CannonFodderType,
                                              TheseAIMods);
                break;
            case AICommandType.SendReinforcements:
                if (CommandObjects == null)
                    return;
                AIRouting.SendReinforcements(Convert.ToInt32(CommandObjects[0]),
                                             Convert.ToInt32(CommandObjects[1]),
                                             Convert.ToInt32(CommandObjects[2]),
                                             Convert.ToInt32(CommandObjects[3]),
                                             Convert.ToInt32(CommandObjects[4]),
                                             false);
                break;
            case AICommandType.SendReinforcementsToPlanet:
                if (CommandObjects == null)
                    return;
                AIPlayer ReinforcePlayer = AILoop.Instance.players[Convert.ToInt32(CommandObjects[0])];
                // Only AI-typed players receive reinforcements. A missing player, or an unknown
                // target planet in [4], ends the command without sending anything.
                if (ReinforcePlayer == null || ReinforcePlayer.Type != PlayerType.AI)
                    return;
                int ReinforcePToP = Convert.ToInt32(CommandObjects[4]);
                AIPlanet ReinforcementSendTo = AILoop.Instance.TryGetAIPlanet(ReinforcePToP);
                if (ReinforcementSendTo == null)
                    return;
                AIRouting.SendReinforcementsToPlanet(ReinforcePlayer,
                                                     ReinforcementSendTo,
                                                     Convert.ToInt32(CommandObjects[1]),
                                                     Convert.ToInt32(CommandObjects[2]),
                                                     Convert.ToInt32(CommandObjects[3]));
                break;
            case AICommandType.SendMixedWaveToPlanet:
                if (CommandObjects == null)
                    return;
                AIPlayer MixedWavePlayer = AILoop.Instance.players[Convert.ToInt32(CommandObjects[0])];
                if (MixedWavePlayer == null || MixedWavePlayer.Type != PlayerType.AI)
                    return;
                // [4] is the target planet and [5] the source planet. Both must be known planets,
                // and the sender must be an AI player.
                int MixedWaveSendToP = Convert.ToInt32(CommandObjects[4]);
                int MixedWaveSendFromP = Convert.ToInt32(CommandObjects[5]);
                AIPlanet MixedWaveSendTo = AILoop.Instance.TryGetAIPlanet(MixedWaveSendToP);
                AIPlanet MixedWaveSendFrom = AILoop.Instance.TryGetAIPlanet(MixedWaveSendFromP);
                if (MixedWaveSendTo == null || MixedWaveSendFrom == null)
                    return;
                AIRouting.CreateMixedWaveToPlanet(MixedWavePlayer,
                                                  MixedWaveSendTo,
                                                  MixedWaveSendFrom,
                                                  Convert.ToInt32(CommandObjects[1]),
                                                  false,
                                                  Convert.ToInt32(CommandObjects[2]),
                                                  Convert.ToInt32(CommandObjects[3]),
                                                  FInt.Create(Convert.ToInt64(CommandObjects[6]), false),
                                                  true,
                                                  ForegroundObjectType.None);
                break;
            case AICommandType.SetInitialMissionsForUnit:
                if (CommandObjects == null)
                    return;
                // Created on demand because ClearAILoop sets the table to null.
                if (SpecialAISubroutineLogic.InitialMissionTable == null)
                    SpecialAISubroutineLogic.InitialMissionTable = new Dictionary<int, List<AISubroutineMissionDescription>>();

                {
                    int intAiUnit = (int)CommandObjects[0];
                    // A fresh list replaces any earlier missions for this unit number, so a
                    // repeated command overwrites them rather than appending.
                    SpecialAISubroutineLogic.InitialMissionTable[intAiUnit] = new List<AISubroutineMissionDescription>();
                    AISubroutineMissionDescription[] aismds = (AISubroutineMissionDescription[])CommandObjects[1];
                    for (int i = 0; i < aismds.Length; i++)
                        SpecialAISubroutineLogic.InitialMissionTable[intAiUnit].Add(aismds[i]);
                }
                break;
            case AICommandType.AddPlot:
                if (CommandObjects == null)
                    return;
                int PlotPlayerNumber = (int)CommandObjects[0];
                // Only player numbers 8 and 9 accept plots; any other number ends the command.
                if (PlotPlayerNumber < 8 || PlotPlayerNumber > 9)
                    return;
                AIPlot PlotToEnable = (AIPlot)(int)CommandObjects[1];
                AIPlayer PlotPlayer = AILoop.Instance.players[PlotPlayerNumber];
                // The Contains check keeps each plot in the list at most once.
                if (!PlotPlayer.EnabledPlots.Contains(PlotToEnable))
                    PlotPlayer.EnabledPlots.Add(PlotToEnable);
                break;
            case AICommandType.SyncUnitScale:
                // This case has no null check, so index 0 must hold the scale data.
                AILoop.Instance.UnitCapScale = (UnitCapScaleData)CommandObjects[0];
                break;
            default:
                // RunAILoop catches this, appends it to AIErrors.txt and continues with the next
                // command.
                throw new Exception("Unknown AICommand " + CommandType);
        }
        // Nulling each element drops the references held by an array that other copies of this
        // struct may share, so the argument objects no longer stay reachable through it.
        if (CommandObjects != null)
        {
            // this one clear is the really important one.
            for (int i = 0; i < CommandObjects.Length; i++)
                CommandObjects[i] = null;
            CommandObjects = null;
        }
    }
}
