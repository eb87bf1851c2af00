/*
 * Tears a unit down when it leaves play and keeps its health and selection state consistent while
 * it lives. RemovalEventCleanup runs once per unit, guarded by HasBeenRemoved, and works in four
 * stages: it detaches the unit from storage, guarding, its planet, its targets and any units it
 * carries; if events are on, it applies death consequences such as AI progression changes,
 * counterattack waves, carrier releases, planet destruction, EMP and tachyon pulses and area
 * damage; it unlinks tractor beam, guard and boost links; and it updates team loss tallies. Damage
 * dealt in this code goes through SetHealth, which filters and clamps the value and then runs
 * HealthCalculations and RecalculateHealthAfter. TriggerAlarm and BuyNextItemInQueue share the
 * unit's planet context, and the production method passes the builder's orders on to each new
 * unit.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

#region Help
/*

Foreground Ship Class
---------------------
Keeps the ship's current temporal states, the things it's doing, targeting, etc.
Integers used throughout for all quantitative game values.

*/
#endregion

public partial class ForegroundObject
{

    #region Combat
    /// <summary>
    /// Goes through post-removal cleanup tasks, such as deselecting, removing itself from objects that depend on it etc.
    /// </summary>
    /// <param name="TriggerEvents">If true, trigger post-mortem events like explosions, resource drops etc.</param>
    public void RemovalEventCleanup(bool TriggerEvents)
    {
        // The flag is stored before the repeat guard, so a second call still overwrites
        // TriggerRemovalEvents even though it skips all cleanup.
        TriggerRemovalEvents = TriggerEvents;
        // Makes the method idempotent: the cleanup below detaches links and changes scores and AI
        // progression, so running it twice would count deaths and side effects twice.
        if (HasBeenRemoved)
        {
            return;
        }
        HasBeenRemoved = true;

        int OldHealth = health; // will be zero'ed to make sure the unit is not damaged voluntarily later
        // Health is written straight to the field rather than through SetHealth, so invincibility,
        // shielding and self-building rules cannot block it, and HealthCalculations does not run
        // for this change.
        health = 0;

        SetToBeRemoved(true, false);

        // A unit held in a planet's cold storage is released from it before it is detached from
        // everything else.
        if (ColdStoragePlanet != null)
        {
            RemoveFromColdStorage();
        }

        // When the guarded object is also the coordinating ship, leaving coordination is used
        // instead of just clearing the guard target, so the unit is taken out of that coordination
        // as well.
        if (GuardingObject != null)
        {
            if (object.ReferenceEquals(CoordinatingShip, GuardingObject))
            {
                RemoveFromCoordination();
            }
            else
            {
                SetGuardingObject(null, true);
            }
        }

        ForegroundObject OldObjectToKill = ObjectToKill; // remember the former target for the area damage checks

        // The planet and rollup are captured before SetCurrentPlanet(null, ...) detaches the unit,
        // because transport unloading, planet impact, area damage and team bookkeeping below all
        // still need the former location.
        Planet OldPlanet = CurrentPlanet;
        PlanetUnitRollup OldRollup = CurrentRollup;
        SetCurrentPlanet(null, true, true);

        // Assist and kill targets are cleared with the "rem" tag, so nothing keeps pointing at
        // this unit through its own orders.
        SetObjectToAssist(null, "rem", false);
        SetObjectToKill(null, false, "rem", true);

        // The owner is captured here so the low-power list, AI progression and command station
        // checks below all use the owner the unit had when it died.
        Player OldPlayer = Player;

        // Selection changes flag SelectedChanged so the game refreshes its selection state; the
        // deselect itself happens further down, only for the local player's units.
        if (IsSelected)
        {
            Game.Instance.SelectedChanged = true;
        }

        ObjectToTransport = null;
        TransportingObject = null;
        if (TransportObjects != null)
        {
            // Carried units are popped from the end of the list one by one and dropped on the old
            // planet at the carrier's center, so passengers land where the carrier died and are
            // not removed with it.
            while (TransportObjects.Count > 0)
            {
                ForegroundObject fg = TransportObjects[TransportObjects.Count - 1];
                TransportObjects.RemoveAt(TransportObjects.Count - 1);
                fg.SetCurrentPlanet(OldPlanet, true, true);
                fg.LocationCenter = LocationCenter;
            }
        }

        if (OldPlayer != null)
        {
            // Keeps the owner's LowPower list from holding a reference to a removed unit.
            if (OldPlayer.LowPower.Contains(this))
            {
                OldPlayer.LowPower.Remove(this);
            }
        }

        // For the local player's own unit, the unit is deselected here, and an active
        // ship placement mode is cancelled so input does not stay tied to a dead builder.
        if (IsSelected)
        {
            if (PlayerNumber == Game.Instance.LocalPlayerNumber)
            {
                IsSelected = false;
                if (Game.Instance.InputMode == InputMode.ShipPlacement)
                {
                    Game.Instance.InputMode = InputMode.Normal;
                }
            }
        }

        #region Destruction Trigger Events, Consequences, Resource Release and Cleanup

        // Every death consequence in this block is skipped for silent removals (TriggerEvents
        // false) and for insta-kills, so those deaths give no AI progression change, explosion,
        // alarm or voice line.
        if (TriggerEvents && !IsBeingInstaKilled)
        {
            #region AI Epilogue and Vindication Events

            if (Type == ForegroundObjectType.AIHomeCommandStation)
            {
                // Counts AI players that still hold any home command station; only when the count
                // is zero is an epilogue journal entry generated and stamped with the current game
                // second.
                int NumberOfOtherStations = 0;
                foreach (Player loopPlayer in Game.Instance.players)
                {
                    if (loopPlayer.Type == PlayerType.AI)
                    {
                        if (loopPlayer.CommandShipsHome.Count > 0)
                        {
                            NumberOfOtherStations++;
                        }
                    }
                }
                if (NumberOfOtherStations == 0)
                {
                    string epilogueText = ProceduralJournalGeneration.GenerateEpilogueEntry();
                    JournalEntry NewEntry = new JournalEntry(
                        JournalEntryType.EPILOGUE, "Epilogue", epilogueText, Game.Instance.GameSecond);
                    Game.Instance.JournalEntries.Add(NewEntry);
                }
                // Player number 8 is checked against FirstAIPlayerPlots and 9 against
                // SecondAIPlayerPlots; if that AI has the Avenger plot, a buy-ship command places
                // an Avenger for the same owner at the dead station's position on its old planet.
                if (
                    (PlayerNumber == 8 && Game.Instance.Options.FirstAIPlayerPlots.ContainsKey(AIPlot.Avenger)) ||
                    (PlayerNumber == 9 && Game.Instance.Options.SecondAIPlayerPlots.ContainsKey(AIPlot.Avenger)))
                {
                    // buy an avenger for the owner of the command station
                    GameCommand gc = GameCommand.Create(GameCommandType.AIBuyShip, false);
                    gc.Fill(new object[] { -1, (int)ForegroundObjectType.Avenger,
                        PlayerNumber, OldPlanet.PlanetNumber, LocationCenter.X, 
                        LocationCenter.Y, -1 });
                    Game.Instance.RequestGameCommand(gc);
                    Game.Instance.SendAIVoiceCommand(AIVoiceCommand.Avenger);
                }
            }
            #endregion

            // AI progression changes are skipped while the unit relative chart is being exported,
            // so test kills during export do not change the campaign's progression.
            if (!Game.Instance.IsExportingUnitRelativeChart)
            {
                #region AIP Changes
                // Some units raise AI progression only when an AI-owned one dies, others on any
                // death; both increments carry a localized description followed by the unit's
                // short name.
                if (OldPlayer.Type == PlayerType.AI)
                {
                    if (UnitData.PositiveAIProgressionOnDeathAIOnly > 0)
                    {
                        Player.IncrementAIProgression(
                            UnitData.PositiveAIProgressionOnDeathAIOnly,
                            Language.Current.GetValue("AIPChangeDescription_DeathAIOnly") + " " +
                            UnitData.ShortName);
                    }
                }
                if (UnitData.PositiveAIProgressionOnDeath > 0)
                {
                    Player.IncrementAIProgression(
                        UnitData.PositiveAIProgressionOnDeath,
                        Language.Current.GetValue("AIPChangeDescription_Death") + " " +
                        UnitData.ShortName);
                }

                // Starts from the unit type's standard progression reduction; the switch below can
                // replace it (co-processor) or run extra effects, and the final value is applied
                // after the switch.
                int KillNegativeAIProgressionToApply = UnitData.KillNegativeAIProgression;
                switch (UnitData.Type)
                {

                    #region AIP Co-Processor

                    case ForegroundObjectType.AICoProcessor:
                        // Sums co-processors across all AI players. While any remain, killing one
                        // adds 20 progression and the standard reduction still applies; when none
                        // remain the reduction becomes 120.
                        int NumberOfAICoProcessors = 0;
                        foreach (Player loopPlayer in Game.Instance.players)
                        {
                            if (loopPlayer.Type == PlayerType.AI)
                            {
                                if (loopPlayer.AICoProcessors.Count > 0)
                                {
                                    NumberOfAICoProcessors += loopPlayer.AICoProcessors.Count;
                                }
                            }
                        }
                        if (NumberOfAICoProcessors > 0)
                        {
                            Player.IncrementAIProgression(
                                20,
                                Language.Current.GetValue("AIPChangeDescription_CoProcessor")
                            );
                        }
                        else
                        {
                            // full AIP loss
                            KillNegativeAIProgressionToApply = 120;
                        }
                        break;

                    #endregion

                    #region Counterattack Guard Post

                    case ForegroundObjectType.AIWarpCounterattackGuardPost:
                    case ForegroundObjectType.AIWarpCounterattackGuardPostII:
                    case ForegroundObjectType.AIWarpCounterattackGuardPostIII:
                    case ForegroundObjectType.AIWarpCounterattackGuardPostIV:
                    case ForegroundObjectType.AIWarpCounterattackGuardPostV:
                        if (Game.Instance.IsGameHost)
                        {
                            // The wave's tech level is the highest of the AI's tech level, the
                            // planet's original AI tech level and the post's own ship level; for
                            // example 2, 3 and 4 give 4. Waves are only queued on the game host.
                            int TechLevelForPlanet = Player.AITechLevel;
                            if (OldPlanet.AIOriginalTechLevel > TechLevelForPlanet)
                            {
                                TechLevelForPlanet = OldPlanet.AIOriginalTechLevel;
                            }
                            if (UnitData.ShipLevel > TechLevelForPlanet)
                            {
                                TechLevelForPlanet = UnitData.ShipLevel;
                            }
                            List<Planet> EnemyPlanets = new List<Planet>();
                            // Candidate targets are planets that some player controls, that are
                            // not obstacles, and whose controller is not on the AI's team.
                            foreach (Planet loopPlanet in Game.Instance.planets)
                            {
                                if (loopPlanet.ControllingPlayer < 0)
                                {
                                    continue;
                                }
                                if (loopPlanet.IsObstacle)
                                {
                                    continue;
                                }
                                if (Player.AreSameTeam(loopPlanet.ControllingPlayer, Player.Number))
                                {
                                    continue;
                                }
                                EnemyPlanets.Add(loopPlanet);
                            }
                            Planet DestPlanet = null;
                            if (EnemyPlanets.Count > 0)
                            {
                                DestPlanet = EnemyPlanets[Configuration.PermanentRandom.Next(0, EnemyPlanets.Count)];
                            }
                            else
                            {
                                // With no enemy planet available, random planets are drawn until
                                // one that is not an obstacle turns up; the loop ends only once
                                // such a planet is found.
                                while (DestPlanet == null || DestPlanet.IsObstacle)
                                {
                                    DestPlanet = Game.Instance.planets[
                                        Configuration.PermanentRandom.Next(0, Game.Instance.planets.Count)];
                                }
                            }
                            if (DestPlanet != null)
                            {
                                // Queues a mixed wave for 60 game seconds from now, aimed at the
                                // chosen planet, using the effective progression level and the
                                // chosen tech level, with a size of twice the AI's next wave size.
                                AILoop.Instance.QueueAICommand(AICommand.Create(AICommandType.SendMixedWaveToPlanet,
                                    new object[] { PlayerNumber, Game.Instance.GameSecond + 60,
                                    Player.AIProgressionLevelEffective, TechLevelForPlanet,
                                    DestPlanet.PlanetNumber, DestPlanet.PlanetNumber, 
                                    (Player.NextWaveSize*2).RawValue }));
                            }
                        }
                        break;

                    #endregion

                    #region Carriers
                    case ForegroundObjectType.AICarrier:
                    case ForegroundObjectType.AICarrierII:
                    case ForegroundObjectType.AICarrierIII:
                    case ForegroundObjectType.AICarrierIV:
                    case ForegroundObjectType.AICarrierV:
                    case ForegroundObjectType.AIBarracks:
                        // A carrier or barracks that dies holding units on a known planet empties
                        // them onto it: every client shows the alert with the formatted count, but
                        // only the host issues the buy-ship commands. The list is cleared
                        // afterwards so a repeat cannot release the units twice.
                        if (BarracksContainedUnits != null &&
                            BarracksContainedUnits.Count > 0 &&
                            OldPlanet != null)
                        {
                            if (Type == ForegroundObjectType.AIBarracks)
                            {
                                Player.AddGeneralTextAlert(
                                    Language.Current.GetValue("AIBarracksDeployed") + 
                                    BarracksContainedUnits.Count.ToString("#,##0") + " - " + 
                                    OldPlanet.Name);
                            }
                            else
                            {
                                Player.AddGeneralTextAlert(
                                    Language.Current.GetValue("AICarrierDeployed") + 
                                    BarracksContainedUnits.Count.ToString("#,##0") + " - " + 
                                    OldPlanet.Name);
                            }
                            foreach (ForegroundObjectType FgType in BarracksContainedUnits)
                            {
                                if (Game.Instance.IsGameHost)
                                {
                                    GameCommand gc5 = GameCommand.Create(GameCommandType.AIBuyShip, false);
                                    gc5.Fill(new object[] { -1, (int)FgType,
                                            OldPlayer.Number, OldPlanet.PlanetNumber, 
                                            LocationCenter.X, LocationCenter.Y, -33 });
                                    Game.Instance.RequestGameCommand(gc5);
                                }
                            }
                            BarracksContainedUnits.Clear();
                        }
                        break;
                    #endregion

                }
                // The reduction is applied only to AI-owned units and only when the game has a UI.
                // It is shown as a negative alert and added to every player's
                // NegativeAIProgressionOffset, not only the killer's.
                if (KillNegativeAIProgressionToApply > 0)
                {
                    if (Player != null)
                    {
                        if (Player.Type == PlayerType.AI)
                        {
                            if (!Game.IsUILess)
                            {
                                Player.AddAIProgressionAlert(-KillNegativeAIProgressionToApply, Game.Instance.GameSecond,
                                    Language.Current.GetValue("AIPChangeDescription_DeathAIOnly") + " " +
                                    UnitData.ShortName);
                                foreach (Player loopPlayer in Game.Instance.players)
                                {
                                    loopPlayer.NegativeAIProgressionOffset += KillNegativeAIProgressionToApply;
                                }
                            }
                        }
                    }
                }
                #endregion
            }

            #region Planet Impact
            if (OldPlanet != null)
            {
                #region Destruction

                // The nuclear explosion level picks the reach: 1 destroys the old planet, 2 also
                // destroys every linked planet, and any higher value destroys every planet that is
                // not an obstacle.
                if (
                    this.UnitData.NuclearExplosionLevelOnDeath > 0
                    )
                {
                    switch (this.UnitData.NuclearExplosionLevelOnDeath)
                    {
                        case 1:
                            OldPlanet.DestroyPlanet(true, true, true, true, true);
                            break;
                        case 2:
                            if (OldPlanet.LinkedPlanets != null)
                            {
                                foreach (Planet loopPlanet in OldPlanet.LinkedPlanets)
                                {
                                    loopPlanet.DestroyPlanet(true, true, true, true, true);
                                }
                            }
                            OldPlanet.DestroyPlanet(true, true, true, true, true);
                            break;
                        default:
                            foreach (Planet loopPlanet in Game.Instance.planets)
                            {
                                if (!loopPlanet.IsObstacle)
                                {
                                    loopPlanet.DestroyPlanet(true, true, true, true, true);
                                }
                            }
                            break;
                    }
                }
                else if (OldPlayer.Type == PlayerType.AI &&
                    UnitData.ShipType == ShipType.Command_Station)
                {
                    switch (OldPlayer.AIType)
                    {
                        case AIType.Scorched_Earth:
                            OldPlanet.DestroyPlanet(true, true, false, false, true);
                            break;
                        default:
                            if (Game.Instance.Options.AIMods.ContainsKey(AIModifier.NuclearCommandStations))
                            {
                                OldPlanet.DestroyPlanet(false, true, true, false, false);
                            }
                            else if (UnitData.Type == ForegroundObjectType.AIHomeCommandStation)
                            {
                                OldPlanet.DoNuclearExplosion();
                            }
                            break;
                    }
                }
                else
                {
                    // Human home command station types cause a nuclear explosion on their planet
                    // when they die.
                    switch (Type)
                    {
                        // key command station dying mode changes
                        case ForegroundObjectType.OrbitalCommandStationHomeCore:
                        case ForegroundObjectType.OrbitalCommandStationHomeCoreII:
                        case ForegroundObjectType.OrbitalCommandStationHomeCoreIII:
                        case ForegroundObjectType.OrbitalCommandStationHome:
                            OldPlanet.DoNuclearExplosion();
                            break;
                    }
                }
                // Losing the home station clears the planet's home marker and zeroes and flags for
                // removal every other home station the same player owns, so the player cannot keep
                // a second home station.
                if (Type == ForegroundObjectType.OrbitalCommandStationHome)
                {
                    OldPlanet.PlayerHomePlanet = -1;
                    foreach (Planet p2 in Game.Instance.planets)
                    {
                        if (p2.OrbitalCommandStation != null &&
                            p2.OrbitalCommandStation.Type == ForegroundObjectType.OrbitalCommandStationHome &&
                            p2.OrbitalCommandStation.PlayerNumber == PlayerNumber)
                        {
                            p2.OrbitalCommandStation.SetHealth(0, false, false, null);
                            p2.OrbitalCommandStation.SetToBeRemoved(true, false);
                        }
                    }
                }
                #endregion

                #region EMP and Tachyon Ships
                // An EMP death triggers the planet's nuclear explosion, then walks every unit
                // there: absorbers are healed to full and have engine damage cleared, immune units
                // are skipped, and all others get EMP seconds added to any paralysis they already
                // have.
                if (UnitData.EMPSecondsOnDeath > 0)
                {
                    OldPlanet.DoNuclearExplosion();
                    List<ForegroundObject> FgEMPTargets = OldPlanet.FgPlayerUnits;
                    foreach (ForegroundObject FGEMPTarget in FgEMPTargets)
                    {
                        if (FGEMPTarget.UnitData.AbsorbsEMPs == true)
                        {
                            FGEMPTarget.SetHealth(FGEMPTarget.UnitData.MaxHealth, false, false, null);
                            FGEMPTarget.EngineDamage = 0;
                            continue;
                        }
                        if (FGEMPTarget.UnitData.ImmuneToEMPs == true)
                        {
                            continue;
                        }
                        FGEMPTarget.ParalysisSeconds += UnitData.EMPSecondsOnDeath;
                    }
                }
                // A tachyon death adds partial-cloak seconds only to units that cloak natively or
                // through a cloaking boost, so repeated pulses add up.
                if (UnitData.TachyonSecondsOnDeath > 0)
                {
                    OldPlanet.DoNuclearExplosion();
                    List<ForegroundObject> FgTachyonTargets = OldPlanet.FgPlayerUnits;
                    foreach (ForegroundObject FgTachyonTarget in FgTachyonTargets)
                    {
                        if (FgTachyonTarget.UnitData.HasCloaking == true || FgTachyonTarget.CloakingBoostedCount > 0)
                        {
                            FgTachyonTarget.CloakingPartialSeconds += UnitData.TachyonSecondsOnDeath;
                        }
                    }
                }
                #endregion

                #region Area Damage

                // Area damage runs only for units whose explosion counts as their death; targets
                // come from the old rollup's enemy auto units, so only units that rollup lists are
                // ever hit.
                if (
                    UnitData.ExplosionsEqualsDeath
                    )
                {
                    List<ForegroundObject> RangeTarget = OldRollup.GetEnemyAutoUnitsForObject(this, true);

                    // With secondary shots set, the explosion hits a limited number of random
                    // targets; without them, the else branch hits every eligible unit in range.
                    if (UnitData.NumberSecondaryShots > 0)
                    {
                        int NumberSecondaryShotsLeft = UnitData.NumberSecondaryShots;

                        // This scratch list belongs to the instance and is cleared both before and
                        // after use, so it never carries entries from an earlier explosion.
                        RemovalEventCleanup_PossibleExplosionDamageTargets.Clear();
                        ForegroundObject FormerTarget = null;
                        for (int i = 0; i < RangeTarget.Count; i++)
                        {
                            ForegroundObject fgLoopTarget = RangeTarget[i];

                            // Dead, already removed and invincible units are skipped before any
                            // range check.
                            if (fgLoopTarget.Health <= 0 || fgLoopTarget.ToBeRemoved ||
                                fgLoopTarget.UnitData.IsInvincible)
                            {
                                continue;
                            }

                            // The unit that set off the explosion skips the range and
                            // area-immunity checks, so it can be hit even when it is outside
                            // ExplosionRange or immune to area damage.
                            if (!object.ReferenceEquals(fgLoopTarget, ObjectThatTriggeredAreaDamage))
                            {
                                if (Mat.ApproxDistanceBetweenPointsFast(
                                        LocationCenter, fgLoopTarget.LocationCenter, UnitData.ExplosionRange
                                        ) > UnitData.ExplosionRange)
                                {
                                    continue;
                                }
                                if (fgLoopTarget.UnitData.IsImmuneToAreaOfEffectDamage)
                                {
                                    continue;
                                }
                            }

                            // A normal human-owned explosion hits only its own target or enemies
                            // left at the Normal auto-target level. This stops human explosives from killing harmless
                            // units nearby. AI and minor faction explosions hit everything in
                            // range.
                            if (
                                !object.ReferenceEquals(fgLoopTarget, OldObjectToKill)
                                &&
                                Player != null && Player.Type != PlayerType.AI
                                &&
                                ActionStatus == ActionStatus.Normal
                                &&
                                fgLoopTarget.UnitData.PlayerAutoTargetLevel != PlayerAutoTargetLevel.Normal
                                )
                            {
                                continue;
                            }

                            // The trigger unit is kept out of the shuffled list so the loop below
                            // can hit it first without using up a shot.
                            if (object.ReferenceEquals(fgLoopTarget, ObjectThatTriggeredAreaDamage))
                            {
                                FormerTarget = fgLoopTarget;
                            }
                            else
                            {
                                RemovalEventCleanup_PossibleExplosionDamageTargets.Add(fgLoopTarget);
                            }
                        }
                        if (RemovalEventCleanup_PossibleExplosionDamageTargets.Count > 0 || FormerTarget != null)
                        {
                            // The candidates are shuffled with the game's random source, so which
                            // units the limited shots hit is chosen at random.
                            Configuration.Randomize(RemovalEventCleanup_PossibleExplosionDamageTargets,
                                Game.Instance.GameRandom);
                            ForegroundObject NthTarget = null;
                            // Index -1 is a pseudo-slot for the triggering unit before the
                            // shuffled list is walked. This whole loop runs only when the triggering
                            // unit or at least one other candidate exists.
                            for (int i2 = -1; i2 < RemovalEventCleanup_PossibleExplosionDamageTargets.Count; i2++)
                            {
                                if (i2 == -1)
                                {
                                    if (FormerTarget == null)
                                    {
                                        continue;
                                    }
                                    NthTarget = FormerTarget;
                                }
                                else
                                {
                                    NthTarget = RemovalEventCleanup_PossibleExplosionDamageTargets[i2];
                                }
                                // Damage is capped at the target's current health, so reclamation
                                // credit below never exceeds the health actually removed.
                                int dmg = NthTarget.GetAttackPowerAgainstThis(this);
                                if (dmg > NthTarget.Health)
                                {
                                    dmg = NthTarget.Health;
                                }

                                if (UnitData.IsReclamator && !NthTarget.UnitData.IsImmuneToReclamation)
                                {
                                    if (NthTarget.PlayerReclamationAmounts == null)
                                    {
                                        // The credit array has ten slots and is indexed by this
                                        // unit's PlayerNumber, so each player's reclamation damage
                                        // adds up separately on the target.
                                        NthTarget.PlayerReclamationAmounts = new int[10];
                                    }
                                    NthTarget.PlayerReclamationAmounts[PlayerNumber] += dmg;
                                }
                                NthTarget.SetHealth(NthTarget.Health - dmg, true, true, this);
                                if (NthTarget.Health <= 0)
                                {
                                    // A reclamation kill on the host turns the target over to the
                                    // killer when this player has credit on it, it can be
                                    // reclaimed and it is not self-building; the count passed is
                                    // half the credit, so 80 credit gives 40.
                                    if (
                                        NthTarget.PlayerReclamationAmounts != null &&
                                        NthTarget.PlayerReclamationAmounts[PlayerNumber] > 0 &&
                                        !NthTarget.UnitData.IsImmuneToReclamation &&
                                        !NthTarget.IsSelfBuilding &&
                                        Game.Instance.IsGameHost
                                    )
                                    {
                                        GameCommand gc =
                                            GameCommand.Create(GameCommandType.ReclaimUnits, false);
                                        gc.Fill(new object[] {
                                            -1, PlayerNumber, NthTarget.CurrentPlanet.PlanetNumber,
                                            (((FInt)NthTarget.PlayerReclamationAmounts[PlayerNumber] 
                                              / (FInt)2).
                                              IntValue),
                                            NthTarget.LocationCenter.X, NthTarget.LocationCenter.Y,
                                            (int)NthTarget.Type, 0});
                                        Game.Instance.RequestGameCommand(gc);
                                    }
                                    // Kill handling is done by hand here because the target is
                                    // finished outside the normal combat path: it explodes, is
                                    // flagged for removal, and the planet records the time of the
                                    // owner's last violent loss.
                                    NthTarget.Explode();
                                    NthTarget.SetToBeRemoved(true, true);
                                    // Minor-faction killers earn no score or kill stats, and
                                    // minor-faction victims log no loss, so stats cover only
                                    // normal players.
                                    if (ActionStatus != ActionStatus.MinorFaction)
                                    {
                                        if (NthTarget.CurrentPlanet != null)
                                        {
                                            NthTarget.CurrentPlanet.GameSecondOfLastViolentUnitDeathByControllingPlayer[
                                                NthTarget.PlayerNumber] = Game.Instance.GameSecond;
                                        }
                                        Player.Score += NthTarget.UnitData.KillScore;
                                        Player.Stats.LogKilledShip(NthTarget.Type, Type);
                                    }
                                    if (NthTarget.ActionStatus != ActionStatus.MinorFaction)
                                    {
                                        NthTarget.Player.Stats.LogLostShip(NthTarget.Type);
                                    }
                                    // DyingActions receives this unit's player number, so the
                                    // victim's own death handling knows who killed it.
                                    NthTarget.DyingActions(PlayerNumber);
                                }
                                // only decrement secondaryshotsleft when targeting a new object
                                if (i2 != -1)
                                {
                                    NumberSecondaryShotsLeft--;
                                    if (NumberSecondaryShotsLeft <= 0)
                                    {
                                        break; // out of for
                                    }
                                }
                            }
                        }
                        RemovalEventCleanup_PossibleExplosionDamageTargets.Clear();
                    }
                    else
                    {
                        // This branch hits every eligible unit and does not cap damage; SetHealth
                        // clamps any overshoot to zero, and no reclamation credit is recorded
                        // here.
                        for (int i = 0; i < RangeTarget.Count; i++)
                        {
                            ForegroundObject fgLoopTarget = RangeTarget[i];

                            if (fgLoopTarget.Health <= 0 || fgLoopTarget.ToBeRemoved ||
                                fgLoopTarget.UnitData.IsInvincible)
                            {
                                continue;
                            }

                            if (!object.ReferenceEquals(fgLoopTarget, ObjectThatTriggeredAreaDamage))
                            {
                                if (Mat.ApproxDistanceBetweenPointsFast(
                                        LocationCenter, fgLoopTarget.LocationCenter, UnitData.ExplosionRange
                                        ) > UnitData.ExplosionRange)
                                {
                                    continue;
                                }
                                if (fgLoopTarget.UnitData.IsImmuneToAreaOfEffectDamage)
                                {
                                    continue;
                                }
                            }

                            if (
                                !object.ReferenceEquals(fgLoopTarget, OldObjectToKill)
                                &&
                                Player != null && Player.Type != PlayerType.AI
                                &&
                                ActionStatus == ActionStatus.Normal
                                &&
                                fgLoopTarget.UnitData.PlayerAutoTargetLevel != PlayerAutoTargetLevel.Normal
                                )
                            {
                                continue;
                            }

                            fgLoopTarget.SetHealth(fgLoopTarget.Health -
                                    fgLoopTarget.GetAttackPowerAgainstThis(this), true, true, this);
                            if (fgLoopTarget.Health <= 0)
                            {
                                fgLoopTarget.Explode();
                                fgLoopTarget.SetToBeRemoved(true, true);
                                if (ActionStatus != ActionStatus.MinorFaction)
                                {
                                    if (fgLoopTarget.CurrentPlanet != null)
                                    {
                                        fgLoopTarget.CurrentPlanet.GameSecondOfLastViolentUnitDeathByControllingPlayer[
                                            fgLoopTarget.PlayerNumber] = Game.Instance.GameSecond;
                                    }
                                    Player.Score += fgLoopTarget.UnitData.KillScore;
                                    Player.Stats.LogKilledShip(fgLoopTarget.Type, Type);
                                }
                                if (fgLoopTarget.ActionStatus != ActionStatus.MinorFaction)
                                {
                                    fgLoopTarget.Player.Stats.LogLostShip(fgLoopTarget.Type);
                                }
                                fgLoopTarget.DyingActions(PlayerNumber);
                            }
                        }
                    }
                    // The trigger reference is cleared after use so a later explosion does not
                    // treat that unit as its trigger.
                    ObjectThatTriggeredAreaDamage = null;
                    if (UnitData.ShipType == ShipType.Launched_Missile)
                    {
                        Game.Instance.PlaySound("NuclearExplosion", SoundType.Explosion);
                    }
                    AddSpecialCentralExplosion(OldPlanet, UnitData.ExplosionType);
                }
                #endregion

                #region Misc Instructions

                // misc instructions for alarm posts
                switch (Type)
                {
                    case ForegroundObjectType.AlarmPost:
                    case ForegroundObjectType.AlarmPostSpecialForces:
                        // Alarm posts raise their alarm on death only half the time, rolled with
                        // the game's random source.
                        if (Game.Instance.GameRandom.Next(0, 100) < 50)
                        {
                            TriggerAlarm(OldPlanet);
                        }
                        break;
                }

                // misc instructions for destroyed player command stations
                if (UnitData.ShipType == ShipType.Command_Station)
                {
                    // Units marked as destroyed with the command station are flagged for removal
                    // along with it.
                    for (int i = 0; i < OldPlanet.FgPlayerUnits.Count; i++)
                    {
                        ForegroundObject loopUnit = OldPlanet.FgPlayerUnits[i];
                        if (loopUnit.UnitData.IsDestroyedWithCommandStation)
                        {
                            loopUnit.SetToBeRemoved(true, false);
                        }
                    }
                    if (
                        OldPlayer.Type == PlayerType.AI
                        )
                    {
                        // Losing an AI command station raises alarms on its planet and on every
                        // linked planet.
                        OldPlanet.TriggerAlarms();
                        foreach (Planet loopPlanet in OldPlanet.LinkedPlanets)
                        {
                            loopPlanet.TriggerAlarms();
                        }
                    }

                    // only allow the comments on destruction of human player stations to be audible
                    if (OldPlayer.Type == PlayerType.Player)
                    {
                        // Scrapping a station does not trigger the insult voice line; only
                        // destruction does.
                        if (!WasScrapped)
                        {
                            Game.Instance.SendAIVoiceCommand(AIVoiceCommand.Insult);
                        }
                    }
                }
                #endregion
            }
            #endregion
        }
        #endregion

        #region Remove Object Links

        // Each pass removes index 0, so the loop relies on RemoveTractorBeamObject taking that
        // entry out of TractorBeamObjects.
        if (TractorBeamObjects != null)
        {
            while (TractorBeamObjects.Count > 0)
            {
                RemoveTractorBeamObject(TractorBeamObjects[0]);
            }
        }
        // Also releases this unit from any tractor beam that holds it, so the holder no longer
        // lists it.
        if (HeldByTractorBeam != null)
        {
            HeldByTractorBeam.RemoveTractorBeamObject(this);
        }
        if (ProtectingExoShield != null)
        {
            // no events or ai voices on forced destruction of exo shield
            ProtectingExoShield.SetHealth(0, false, false, null);
            // The exo shield is zeroed with anger flags off and no responsible ship, then
            // detached, so its forced death does not anger anything or credit a killer.
            ProtectingExoShield.Explode();
            ProtectingExoShield.SetToBeRemoved(true, false);
            ProtectingExoShield = null;
        }
        if (GuardingObjects != null)
        {
            // Like the tractor beam loop, this relies on RemoveFromCoordination or
            // SetGuardingObject(null, ...) taking the guard out of GuardingObjects; otherwise
            // index 0 never changes.
            while (GuardingObjects.Count > 0)
            {
                if (object.ReferenceEquals(GuardingObjects[0].CoordinatingShip, this))
                {
                    GuardingObjects[0].RemoveFromCoordination();
                }
                else
                {
                    GuardingObjects[0].SetGuardingObject(null, true);
                }
            }
        }
        if (MunitionsBoostObjects != null)
        {
            for (int i = 0; i < MunitionsBoostObjects.Count; i++)
            {
                ForegroundObject fg = MunitionsBoostObjects[i];
                // The munitions boost is a single amount, so it is reset to zero; armor and
                // cloaking boosts below are counts that are decremented, so boosts from other
                // sources keep counting.
                fg.InternalMunitionsBoostedAmount = Mat.Zero;
            }
            MunitionsBoostObjects.Clear();
        }
        if (ArmorBoostObjects != null)
        {
            for (int i = 0; i < ArmorBoostObjects.Count; i++)
            {
                ForegroundObject fg = ArmorBoostObjects[i];
                fg.InternalArmorBoostedCount--;
                fg.IsAIRefreshNeeded = true;
            }
            ArmorBoostObjects.Clear();
        }
        if (CloakingBoostObjects != null)
        {
            for (int i = 0; i < CloakingBoostObjects.Count; i++)
            {
                ForegroundObject fg = CloakingBoostObjects[i];
                fg.CloakingBoostedCount--;
            }
            CloakingBoostObjects.Clear();
        }
        #endregion

        #region Team bookkeeping
        // Losses are tallied only when the unit had a rollup; units that were scrapped or are not
        // in Normal status are not counted as losses.
        if (OldRollup != null)
        {
            // keep track of losses for death message
            if (!WasScrapped && ActionStatus == ActionStatus.Normal)
            {
                foreach (PlanetUnitRollup rollup in OldPlanet.Units)
                {
                    // Every rollup on the old planet whose player is on the dead unit's team
                    // counts the loss, so allied rollups share the tally.
                    if (Player.AreSameTeam(rollup.BasicPlayerNumber, PlayerNumber))
                    {
                        rollup.LostAlliedUnits++;
                    }
                }
            }
            // trigger death message
            if (OldRollup.AlliedUnits.Count == 0)
            {
                // The failure voice line plays only when the rollup has no allied units left, at
                // least 200 have been lost, and the rollup is not an AI player's.
                if (OldRollup.LostAlliedUnits >= 200)
                {
                    if (!OldRollup.IsAIPlayer)
                    {
                        Game.Instance.SendAIVoiceCommand(AIVoiceCommand.HumanFailure);
                    }
                }
            }
        }
        #endregion

    }
    #endregion

    public bool IsSelected
    {
        get { return isSelected; }
        set
        {
            // A request to select a unit that cannot be selected is turned into a deselect, so a
            // unit that cannot be selected never ends up selected.
            if (value && !CanBeSelected)
            {
                value = false;
            }
            isSelected = value;
            // SelectedChanged is flagged on every write, even when the value does not change.
            Game.Instance.SelectedChanged = true;
        }
    }


    // true if someone else can issue commands
    public bool CanBeSelected
    {
        get
        {
            // Units that cannot take player commands or are not in Normal status are selectable
            // only as minor-faction units whose stance is allied to players or to everyone.
            if (!UnitData.CanBeIssuedPlayerCommands || ActionStatus != ActionStatus.Normal)
            {
                if (UnitData.IsMinorFactionSelectable)
                {
                    switch (UnitData.MinorFactionStance)
                    {
                        case MinorFactionStance.PlayerAlly:
                        case MinorFactionStance.AllyToAll:
                            return true;
                    }
                }
                return false;
            }
            // Other players' units are selectable only when they are on the local player's team
            // and the owner is a human player or the galaxy settings allow team control of ships.
            if (PlayerNumber != Game.Instance.LocalPlayerNumber)
            {
                if (!Player.AreSameTeam(PlayerNumber, Game.Instance.LocalPlayerNumber) || Player == null ||
                    (Player.Type != PlayerType.Player && !Player.GalaxySettings.AllowTeamControlOfShips))
                {
                    return false;
                }
            }
            return true;
        }
    }
    /// <summary>
    /// Yields the 'health' field (regression to remove usage)
    /// </summary>
    public int Health
    {
        get
        {
            return health;
        }
    }
    /// <summary>
    /// Assigns a new health value to 'health'
    /// (the backing field unless being overridden)
    /// and does the other health-related calculations
    /// </summary>
    public void SetHealth(int NewHealth, bool CanAngerSelf, bool CanAngerGuardedObject, ForegroundObject ShipResponsibleForChange)
    {
        // Writing the same value returns at once, so no recalculation or anger bookkeeping
        // happens.
        if (health == NewHealth)
        {
            return;
        }

        // The guards below apply only to damage, meaning a drop that also leaves health under the
        // maximum; healing and unchanged values skip them.
        if (NewHealth < health && NewHealth < UnitData.MaxHealth)
        {
            if (UnitData.IsInvincible)
            {
                return;
            }
            switch (UnitData.ShipType)
            {
                case ShipType.Command_Station:
                    // An AI command station takes no damage while its planet still has
                    // command-shielding guard posts.
                    if (Player.Type == PlayerType.AI && CurrentPlanet != null && CurrentPlanet.FgAICommandShieldingGuardPosts.Count > 0)
                    {
                        return;
                    }
                    break;
            }
            // Units created in the current game second cannot be angered, and AI units hit by
            // minor-faction ships or with no known attacker do not become angry.
            if (ExistedSinceGameSecond < Game.Instance.GameSecond)
            {
                if (Player == null || Player.Type != PlayerType.AI || (ShipResponsibleForChange != null && ShipResponsibleForChange.ActionStatus != ActionStatus.MinorFaction))
                {
                    if (CanAngerSelf)
                    {
                        LastAngeredGameSecond = Game.Instance.GameSecond;
                    }
                    if (CanAngerGuardedObject)
                    {
                        if (GuardingObject != null)
                        {
                            GuardingObject.LastAngeredGameSecond = Game.Instance.GameSecond;
                        }
                    }
                }
            }

            if (IsSelfBuilding)
            {
                // A self-building unit loses stored build resources instead of health. For
                // example, 10 points of damage at 5 metal per hit point takes 50 stored metal, and
                // the return leaves health as it was.
                SetStoredBuildResources(
                    (StoredBuildMetal - (health - NewHealth) * UnitData.BuildMetalLostPerHitPoint),
                    (StoredBuildCrystal - (health - NewHealth) * UnitData.BuildCrystalLostPerHitPoint),
                    true
                );
                return;
            }
        }
        // Values are clamped to the range 0 to MaxHealth before storing, so overkill damage ends
        // at 0 and overhealing stops at the maximum.
        if (NewHealth < 0)
        {
            NewHealth = 0;
        }
        if (NewHealth > UnitData.MaxHealth)
        {
            NewHealth = UnitData.MaxHealth;
        }
        health = NewHealth;

        HealthCalculations();
    }
    private void HealthCalculations()
    {
        // Percent uses a long product so large health values cannot overflow, and integer division
        // truncates: 999 of 1000 gives 99, 250 of 1000 gives 25.
        HealthPercentAsInteger = (int)(((long)health * 100L) / ((long)UnitData.MaxHealth));
        RecalculateHealthAfter();
        IsAIRefreshNeeded = true;
        if (UnitData.MaxForceFieldRadius > 0)
        {
            // The force field shrinks in proportion to health; at 500 of 1000 health with a
            // maximum radius of 2000 it becomes 1000, and at full health it is set straight to the
            // maximum.
            if (Health == UnitData.MaxHealth)
            {
                CurrentForceFieldRadius = UnitData.MaxForceFieldRadius;
            }
            else
            {
                CurrentForceFieldRadius = ((FInt)Health
                                           / (FInt)UnitData.MaxHealth
                                           *
                                           (FInt)UnitData.MaxForceFieldRadius).IntValue;
            }
        }
    }

    /// <summary>
    /// Recalculates `HealthAfterSniperShots`, `HealthAfterNonSniperShots`, `EngineHealthAfterShots`
    /// and `EngineHealthPercentageAfterShots` based on current incoming shots,
    /// as well as the current values of `health`, `SniperIncomingShotDamage` and `NonSniperIncomingShotDamage`.
    /// </summary>
    public void RecalculateHealthAfter()
    {
        // Sniper projection subtracts both incoming sniper and non-sniper damage; the non-sniper
        // projection subtracts only non-sniper damage.
        HealthAfterSniperShots = health - SniperIncomingShotDamage -
                                 NonSniperIncomingShotDamage;
        HealthAfterNonSniperShots = health - NonSniperIncomingShotDamage;

        // Engine projections are skipped for units with infinite or non-positive engine health,
        // which also avoids dividing by zero below.
        if (UnitData.EngineHealth >= INFINITE_ENGINE_HEALTH || UnitData.EngineHealth <= 0) return;
        EngineHealthAfterShots = UnitData.EngineHealth - engineDamage -
                                 IncomingEngineDamage;
        // Example: 200 engine health, 50 damage taken and 30 incoming gives 120 after shots and a
        // ratio of 0.6.
        EngineHealthPercentageAfterShots = (FInt)EngineHealthAfterShots /
                                           (FInt)UnitData.EngineHealth;
    }

    #region Build Mode Related
    public void TriggerAlarm(Planet FormerPlanet)
    {
        // The current planet is preferred; the former planet passed in is used when the unit has
        // already been detached, as happens during removal cleanup.
        Planet UsePlanet;
        if (CurrentPlanet == null)
        {
            UsePlanet = FormerPlanet;
        }
        else
        {
            UsePlanet = CurrentPlanet;
        }
        if (UsePlanet == null)
        {
            return;
        }
        switch (Type)
        {
            case ForegroundObjectType.AlarmPost:
                // A normal alarm post frees only AI units on the planet: they stop guarding, and
                // special forces switch to normal behavior.
                foreach (ForegroundObject fg in UsePlanet.FgPlayerUnits)
                {
                    if (fg.Player == null || fg.Player.Type != PlayerType.AI)
                    {
                        continue;
                    }

                    if (fg.GuardingObject != null)
                    {
                        fg.SetGuardingObject(null, false);
                    }
                    if (fg.AIBehaviorType == AIBehaviorType.SpecialForces)
                    {
                        fg.AIBehaviorType = AIBehaviorType.Normal;
                    }
                }
                // Cold storage units are gathered into workingUnits first and released after the
                // loop, so RemoveFromColdStorage runs only after enumeration of FgColdStorageUnits
                // has ended.
                workingUnits.Clear();
                foreach (ForegroundObject fg in UsePlanet.FgColdStorageUnits)
                {
                    if (fg.Player == null || fg.Player.Type != PlayerType.AI)
                    {
                        continue;
                    }

                    if (fg.GuardingObject != null)
                    {
                        fg.SetGuardingObject(null, false);
                    }
                    if (fg.AIBehaviorType == AIBehaviorType.SpecialForces)
                    {
                        fg.AIBehaviorType = AIBehaviorType.Normal;
                    }
                    workingUnits.Add(fg);
                }
                foreach (ForegroundObject fg in workingUnits)
                {
                    fg.RemoveFromColdStorage();
                }
                workingUnits.Clear();
                Game.Instance.PlaySound("AlarmPost", SoundType.Alerts);
                break;
            case ForegroundObjectType.AlarmPostSpecialForces:
                // The special forces alarm reaches every object in the game, not just this planet,
                // and only changes behavior type; it releases no guards and empties no cold
                // storage.
                foreach (ForegroundObject fg in Game.Instance.globalFgObjectsInternal.Values)
                {
                    if (fg.AIBehaviorType == AIBehaviorType.SpecialForces)
                    {
                        fg.AIBehaviorType = AIBehaviorType.Normal;
                    }
                }
                Game.Instance.PlaySound("AlarmPost", SoundType.Alerts);
                break;
        }
    }
    /// <summary>
    /// Buys the next item from the production queue
    /// </summary>
    public ForegroundObject BuyNextItemInQueue(int NextNumber, ForegroundObjectType TypeToBuild, int TemplateIndex)
    {
        // Returns null without building when no build number is pending, when that number already
        // belongs to an object (which also clears the pending number), when the builder has no
        // planet or is being removed, or when its player has had no resource event yet.
        if (NextBuildFGObjectNumber <= 0)
        {
            return null;
        }
        ForegroundObject fgIfExists = Game.Instance.TryGetFgObject(NextBuildFGObjectNumber);
        if (fgIfExists != null)
        {
            NextBuildFGObjectNumber = -1;
            return null;
        }
        if (CurrentPlanet == null || ToBeRemoved)
        {
            return null;
        }
        if (Player != null)
        {
            if (!Player.HasHadResourceEvent)
            {
                return null;
            }
        }
        // The new unit is created at the builder's center on the builder's planet, owned by the
        // same player, with Normal status.
        ForegroundObject fg = Game.Instance.AddFgObject(NextNumber, LocationCenter.X, LocationCenter.Y, CurrentPlanet, TypeToBuild,
            PlayerNumber, false, true, false, false, false, false, false, ActionStatus.Normal, null, -1, false);
        ForegroundUnitType Temp = null;
        if (DatabaseContent.UnitTypes.ContainsKey(TypeToBuild))
        {
            Temp = DatabaseContent.UnitTypes[TypeToBuild];
        }
        if (fg != null)
        {

            int LetItFlyMetal = fg.UnitData.MetalCost > fg.UnitData.CrystalCost ? fg.UnitData.MetalCost : fg.UnitData.CrystalCost;
            // Stored build resources are reset to zero once the unit exists.
            SetStoredBuildResources(Mat.Zero, Mat.Zero, false);
            // Builders consumed by a purchase are flagged and removed from the game right away,
            // but the settings below are still copied from them onto the new unit.
            if (UnitData.IsConsumedAfterBuy)
            {
                SetToBeRemoved(true, false);
                Game.Instance.RemoveFgObject(this, true);
            }
            if (ControlGroup != null)
            {
                // All ten control group slots are copied, and the new unit's tracker is created on
                // first use, so the new unit joins the same groups as its builder.
                for (int i = 0; i < 10; i++)
                {
                    if (fg.ControlGroup == null)
                    {
                        fg.ControlGroup = new ControlGroupTracker(fg);
                    }
                    fg.ControlGroup[i] = ControlGroup[i];
                }
            }
            // A set gather point takes priority over the builder's destination; either one clears
            // the new unit's commands before it gets its move order.
            if (!Mat.IsPointEmpty(GatherPoint))
            {
                fg.ClearCommands(true, false, false);
                fg.SetDestination(GatherPoint, false, false);
            }
            else if (!Mat.IsPointEmpty(DestinationPoint))
            {
                fg.ClearCommands(true, false, false);
                fg.SetDestination(DestinationPoint, false, false);
            }
            if (UnitData.CopiesObjectToKillToProducedUnits)
            {
                if (ObjectToKill != null)
                {
                    fg.SetObjectToKill(ObjectToKill, false, "cTar", true);
                }
            }
            // When the built type matches the queued next type, AfterBuyQueueBuild advances the
            // queue.
            if (NextBuildType == fg.Type)
            {
                AfterBuyQueueBuild(false);
            }
            // Attack-move and free-roam are inherited, with the point taken from the builder's
            // attack-move point, then its gather point, then its own center.
            if (IsAttackMoving)
            {
                fg.IsAttackMoving = true;
                if (!Mat.IsPointEmpty(AttackMovePoint))
                {
                    fg.AttackMovePoint = AttackMovePoint;
                }
                else if (!Mat.IsPointEmpty(GatherPoint))
                {
                    fg.AttackMovePoint = GatherPoint;
                }
                else
                {
                    fg.AttackMovePoint = LocationCenter;
                }
            }
            if (IsFreeRoaming)
            {
                fg.IsFreeRoaming = true;
                if (!Mat.IsPointEmpty(AttackMovePoint))
                {
                    fg.AttackMovePoint = AttackMovePoint;
                }
                else if (!Mat.IsPointEmpty(GatherPoint))
                {
                    fg.AttackMovePoint = GatherPoint;
                }
                else
                {
                    fg.AttackMovePoint = LocationCenter;
                }
            }

            if (CurrentCommands != null)
            {
                if (CurrentCommands.Count > 0)
                {
                    // Only queued move and wormhole orders are copied, each as a copy of its own;
                    // other command types stay with the builder.
                    foreach (UnitCommand uc in CurrentCommands)
                    {
                        switch (uc.Type)
                        {
                            case UnitCommandType.Move:
                            case UnitCommandType.Wormhole:
                                fg.AddCommand(uc.CreateCopy(), true, false);
                                break;
                        }
                    }
                }
            }

            if (Temp != null)
            {
                // A valid template index queues one of each module type from that modular template
                // on the new unit; -1 or an index past the end queues nothing.
                if (TemplateIndex != -1 && Temp.ModularShipTemplates != null && TemplateIndex < Temp.ModularShipTemplates.Length)
                {
                    foreach (ForegroundObjectType FGType in Temp.ModularShipTemplates[TemplateIndex].ModuleTypes)
                    {
                        fg.AdjustBuyQueue(FGType, 1);
                    }
                }
            }

        }
        return fg;
    }
    #endregion
} // END ForegroundObject
