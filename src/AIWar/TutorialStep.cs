/*
 * Runs a scripted tutorial. Each TutorialStep is one step of one of four tutorials, and
 * ProcessStep switches on InternalTutorialNumber and then on InternalStepNumber to run it. A setup
 * step removes, places and arms units, unlocks types or grants resources, and sets IsComplete in
 * the same pass. A text step posts lines into the local player's Messages and ends with
 * EndMessages, which stores in IsWaitingForEnterKey whether the step's live condition holds. The
 * HasSetMessage flag lets only the first pass post the body lines, while later passes only renew
 * the closing status line; the other helpers find, count, remove and place units across
 * Game.Instance.planets, sharing two static scratch lists.
 */
using System;
using System.Collections.Generic;

namespace AIWar
{
  /// <summary>
  /// Holds a step's identity (tutorial, level, step index), its progress flags and lazily cached
  /// references to the local player and the planets the scripts use. Its results are IsComplete and
  /// IsWaitingForEnterKey; nothing in this class changes InternalStepNumber, so moving to the next
  /// step is left to whoever holds the instance.
  /// </summary>
  public class TutorialStep
  {
    /// <summary>
    /// Colors handed as C to the message helpers; a line posted without a color uses
    /// Configuration.ColorWhite. They are public static, so changing one affects every step that
    /// posts afterwards, in every tutorial.
    /// </summary>
    public static int CommandColor = Configuration.ColorYellow;
    public static int StepColor = Configuration.ColorGold;
    public static int TipColor = Configuration.ColorLime;
    public static string TipPrefix = "     ";
    public static string StepPrefix = "     ";

    /// <summary>
    /// Selects the outer switch in ProcessStep. Only 0 to 3 have scripts; the outer switch has no
    /// default, so any other value makes ProcessStep do nothing and leaves IsComplete false.
    /// </summary>
    public int InternalTutorialNumber;
    /// <summary>
    /// Selects the inner switch. An index past a tutorial's last case reaches that tutorial's
    /// default and marks the step complete at once, e.g. step 15 of tutorial 0 or step 25 of
    /// tutorial 3.
    /// </summary>
    public int InternalStepNumber;
    /// <summary>
    /// Read only by EnemyPlanet: 0 picks planets[1], any other value picks planets[8].
    /// </summary>
    public int TutorialLevel;
    /// <summary>
    /// Key prefix for SetTutorialMessageFromFile, which appends the line index: "Bas_Home_" with
    /// index 2 looks up "Bas_Home_2". Steps that build every key by hand do not assign it and leave
    /// the previous step's value in place.
    /// </summary>
    public string FromFilePrefix = "";

    /// <summary>
    /// Read only by the one-time blocks, which run while it is false. This class never assigns it,
    /// so how often those blocks repeat depends on whoever sets it between calls.
    /// </summary>
    public bool IsProcessing;
    /// <summary>
    /// Set by setup steps and by each tutorial's default case. Text steps never set it; they report
    /// through IsWaitingForEnterKey.
    /// </summary>
    public bool IsComplete;
    public bool IsWaitingForEnterKey;//For the whole tutorial step, not set until the whole thing is done with

    /// <summary>
    /// Caches behind the LocalPlayer, PrimaryPlanet, EnemyPlanet and PlanetToTake properties; each
    /// is filled on its first read and never refreshed afterwards.
    /// </summary>
    private Player localPlayer;
    private Planet primaryPlanet;
    private Planet enemyPlanet;
    private Planet planetToTake;

    /// <summary>
    /// Only records the three numbers. Players and planets are looked up on first use, so the
    /// constructor does not touch Game.Instance.
    /// </summary>
    public TutorialStep(int InternalTutorialNumber, int TutorialLevel, int InternalStepNumber)
    {
      this.InternalTutorialNumber = InternalTutorialNumber;
      this.TutorialLevel = TutorialLevel;
      this.InternalStepNumber = InternalStepNumber;
    }
    /// <summary>
    /// Becomes true in the first EndMessages call and is never cleared in this class. From then on
    /// both SetTutorialMessage paths drop every line not tagged "E", so the body text is posted
    /// once while the status line is still replaced on each pass.
    /// </summary>
    private bool HasSetMessage = false;
    /// <summary>
    /// Runs one pass of the step. Conditions are read from live game state (selection, zoom, unit
    /// counts, ownership, pending waves), so a step that reports incomplete on one pass can report
    /// complete on a later pass once the player has acted, with no field of this class changing in
    /// between.
    /// </summary>
    public void ProcessStep()
    {
      switch (InternalTutorialNumber)
      {
        case 0:
          switch (InternalStepNumber)
          {
            case 0:
              // Clears every unit other than command stations on every planet, for all players, so
              // the first tutorial starts from a known state before the scout is placed.
              RemoveAllExistingShips();

              //Add Starting ships
              ZenmevelPoint pt = PrimaryPlanet.OrbitalCommandStation.LocationCenter;
              // The ArmoredScout starts at the centre of the home planet's command station and
              // belongs to the local player; the later selection, movement and travel checks in
              // this tutorial all look for it.
              AddShip(pt.X, pt.Y, PrimaryPlanet, ForegroundObjectType.ArmoredScout, LocalPlayer.Number);

              //Reveal enemy planet that scout is heading toward
              RevealPlanet(EnemyPlanet);

              // Setup ends in this single pass and posts no text, so IsWaitingForEnterKey keeps
              // its previous value.
              IsComplete = true;
              break;
            case 1:
              FromFilePrefix = "Bas_1Wel_";
              SetTutorialMessageFromFile(CommandColor, 1);
              SetTutorialMessageFromFile(2);
              SetTutorialMessageFromFile(TipColor, 3);
              SetTutorialMessageFromFile(4);

              //End flush
              EndMessages(true);
              break;
            // Text only; the condition is the constant true, so the step is complete from its
            // first pass.
            case 2:
              FromFilePrefix = "Bas_Home_";
              SetTutorialMessageFromFile(1);
              SetTutorialMessageFromFile(TipColor, 2);

              //End flush
              EndMessages(true);
              break;
            // Passes once any selected unit on the planet in view is an ArmoredScout.
            // IsTypeSelected does not check the owner, and other selected units do not affect the
            // result.
            case 3:
              FromFilePrefix = "Bas_SelScout_";
              SetTutorialMessageFromFile(CommandColor, 1);
              SetTutorialMessageFromFile(StepColor, 2);
              SetTutorialMessageFromFile(3);

              //Condition
              bool selectedComplete = IsTypeSelected(ForegroundObjectType.ArmoredScout);

              //End condition flush
              EndMessages(selectedComplete);
              break;
            case 4:
              // The condition needs Direct3DWrapper.Zoom to equal MaxZoom exactly, so a view
              // zoomed almost all the way out still reports incomplete.
              FromFilePrefix = "Bas_ZoomOut_";
              SetTutorialMessageFromFile(1);
              SetTutorialMessageFromFile(CommandColor, 2);
              SetTutorialMessageFromFile(StepColor, 3);
              SetTutorialMessageFromFile(4);
              SetTutorialMessageFromFile(CommandColor, 5);
              SetTutorialMessageFromFile(6);

              //Condition
              bool zoomedOut = Direct3DWrapper.Zoom == Direct3DWrapper.MaxZoom;

              //End condition flush
              EndMessages(zoomedOut);
              break;
            case 5:
              // Text only, with two tip lines in TipColor between white lines; complete from its
              // first pass.
              FromFilePrefix = "Bas_ZoomInfo_";
              SetTutorialMessageFromFile(1);
              SetTutorialMessageFromFile(TipColor, 2);
              SetTutorialMessageFromFile(3);
              SetTutorialMessageFromFile(TipColor, 4);

              //End condition flush
              EndMessages(true);
              break;
            case 6:
              // Checks that the scout is heading for, or already at, the wormhole on the home
              // planet whose far end is EnemyPlanet.
              FromFilePrefix = "Bas_MovScout_";
              SetTutorialMessageFromFile(1);
              SetTutorialMessage(Language.CurrentTutorialSteps.GetValue("Bas_MovScout_2a") + EnemyPlanet.Name + Language.CurrentTutorialSteps.GetValue("Bas_MovScout_2b"));
              SetTutorialMessage(CommandColor, Language.CurrentTutorialSteps.GetValue("Bas_MovScout_3a") + EnemyPlanet.Name + Language.CurrentTutorialSteps.GetValue("Bas_MovScout_3b"));
              SetTutorialMessageFromFile(StepColor, 4);

              //Condition
              bool movingComplete = IsTypeMoving(ForegroundObjectType.ArmoredScout);
              if (movingComplete)//make sure it's going to the right place
              {
                // A destination farther than 1000 from that wormhole, as
                // Mat.ApproxDistanceBetweenPointsFast measures it, turns the result back to false:
                // at 1500 away the step stays incomplete, at 800 it passes.
                ForegroundObject scout = GetShipOfTypeFromAnyPlanet(ForegroundObjectType.ArmoredScout);
                int distance = Mat.ApproxDistanceBetweenPointsFast(scout.DestinationPoint, FindWormholeLocationIn(PrimaryPlanet, EnemyPlanet), 1000);
                if (distance > 1000)
                  movingComplete = false;
              }
              else//it is there already!
              {
                // With no destination left the scout may already have arrived, so lying within
                // 1000 of the same wormhole also counts; this keeps the step passable after the
                // move has ended.
                ForegroundObject scout = GetShipOfTypeFromAnyPlanet(ForegroundObjectType.ArmoredScout);
                int distance = Mat.ApproxDistanceBetweenPointsFast(scout.LocationCenter, FindWormholeLocationIn(PrimaryPlanet, EnemyPlanet), 1000);
                if (distance <= 1000)
                  movingComplete = true;
              }

              //End condition flush
              EndMessages(movingComplete);
              break;
            case 7:
              // Passes while the galaxy view is shown.
              FromFilePrefix = "Bas_GalMap_";
              SetTutorialMessageFromFile(1);
              SetTutorialMessageFromFile(CommandColor, 2);
              SetTutorialMessageFromFile(3);

              //Condition
              bool showingGalMapComplete = Game.Instance.ShowGalaxyView;

              //End condition flush
              EndMessages(showingGalMapComplete);
              break;
            case 8:
              // Uses the same galaxy-view flag as the previous step, so it reports complete from
              // its first pass if the player is still in that view.
              FromFilePrefix = "Bas_GalInfo_";
              SetTutorialMessageFromFile(1);
              SetTutorialMessageFromFile(CommandColor, 2);
              SetTutorialMessageFromFile(StepColor, 3);

              //Condition
              bool galMapStepComplete = Game.Instance.ShowGalaxyView;

              //End condition flush
              EndMessages(galMapStepComplete);
              break;
            case 9:
              // The inverse of the previous check: passes once the galaxy view is closed again.
              FromFilePrefix = "Bas_SwitchView_";
              SetTutorialMessageFromFile(1);
              SetTutorialMessageFromFile(CommandColor, 2);
              SetTutorialMessageFromFile(StepColor, 3);
              SetTutorialMessageFromFile(4);

              //Condition
              bool swtichViewComplete = !Game.Instance.ShowGalaxyView;

              //End condition flush
              EndMessages(swtichViewComplete);
              break;
            case 10:
              // Passes if a local ArmoredScout on the planet in view has a Wormhole command
              // targeting EnemyPlanet, or if a local ArmoredScout already stands on EnemyPlanet
              // itself.
              FromFilePrefix = "Bas_Scouting_";
              SetTutorialMessage(Language.CurrentTutorialSteps.GetValue("Bas_Scouting_1a") + EnemyPlanet.Name + Language.CurrentTutorialSteps.GetValue("Bas_Scouting_1b"));
              SetTutorialMessageFromFile(CommandColor, 2);
              SetTutorialMessageFromFile(3);
              SetTutorialMessageFromFile(CommandColor, 4);
              SetTutorialMessage(StepColor, Language.CurrentTutorialSteps.GetValue("Bas_Scouting_5a") + EnemyPlanet.Name + Language.CurrentTutorialSteps.GetValue("Bas_Scouting_5b") + EnemyPlanet.Name + Language.CurrentTutorialSteps.GetValue("Bas_Scouting_5c"));

              //Condition
              bool movingToSuccess = IsTypeMovingToPlanet(ForegroundObjectType.ArmoredScout, EnemyPlanet) || IsTypeOnPlanet(ForegroundObjectType.ArmoredScout, EnemyPlanet);

              //End condition flush
              EndMessages(movingToSuccess);
              break;
            case 11:
              // Passes while the galaxy view is shown, as in step 7.
              FromFilePrefix = "Bas_BackToGalMap_";
              SetTutorialMessageFromFile(1);
              SetTutorialMessageFromFile(CommandColor, 2);

              //Condition
              bool showGalMapComplete2 = Game.Instance.ShowGalaxyView;

              //End condition flush
              EndMessages(showGalMapComplete2);
              break;
            case 12:
              // Needs the local player's priority for EnemyPlanet to equal 9 and the input mode to
              // be something other than InputMode.PlanetPriority; while that mode is still active
              // the step stays incomplete even at 9.
              FromFilePrefix = "Bas_Priority_";
              SetTutorialMessageFromFile(1);
              SetTutorialMessageFromFile(CommandColor, 2);

              //Condition
              bool priorityCondComplete = EnemyPlanet.PlanetPriorities[LocalPlayer.Number] == 9 && Game.Instance.InputMode != InputMode.PlanetPriority;

              //End condition flush
              EndMessages(priorityCondComplete);
              break;
            case 13:
              // While IsProcessing is false, a scout not yet on EnemyPlanet is moved there
              // directly, placed on the wormhole that leads back to the home planet and has its
              // commands cleared; the step then waits only on the player's view.
              if (!IsProcessing)
              {
                ForegroundObject scout = GetShipOfTypeFromAnyPlanet(ForegroundObjectType.ArmoredScout);
                if (scout.CurrentPlanet != EnemyPlanet)
                {
                  scout.SetCurrentPlanet(EnemyPlanet, true, true);
                  scout.LocationCenter = FindWormholeLocationIn(EnemyPlanet, PrimaryPlanet);
                  scout.ClearCommands(true, false, false);
                }
              }
              // Passes when EnemyPlanet is the planet in view and the galaxy view is off.
              FromFilePrefix = "Bas_GoToEnemy_";
              SetTutorialMessageFromFile(1);
              SetTutorialMessageFromFile(TipColor, 2);
              SetTutorialMessageFromFile(CommandColor, 3);

              //Condition
              bool goToEnemyComplete = EnemyPlanet == Game.Instance.CurrentPlanet && !Game.Instance.ShowGalaxyView;

              //End condition flush
              EndMessages(goToEnemyComplete);
              break;
            case 14:
              // Closing text for the first tutorial; complete from its first pass.
              FromFilePrefix = "Bas_1Closing_";
              SetTutorialMessageFromFile(CommandColor, 1);
              SetTutorialMessageFromFile(2);
              SetTutorialMessageFromFile(CommandColor, 3);

              //End condition flush
              EndMessages(true);
              break;
            default:
              // Any step index past 14 ends tutorial 0 at once.
              IsComplete = true;
              break;
          }
          break;
        case 1:
          switch (InternalStepNumber)
          {
            case 0:
              // Removes every SpaceDock on every planet, whatever its owner, because
              // RemoveAllShipsOfType filters on type only.
              RemoveAllShipsOfType(ForegroundObjectType.SpaceDock);

              IsComplete = true;
              break;
            case 1:
              // Welcome text for the second tutorial; complete from its first pass.
              FromFilePrefix = "Bas_2Wel_";
              SetTutorialMessageFromFile(CommandColor, 1);
              SetTutorialMessageFromFile(2);
              SetTutorialMessageFromFile(TipColor, 3);

              //End flush
              EndMessages(true);
              break;
            case 2:
              // Text only; complete from its first pass.
              FromFilePrefix = "Bas_RIndicate_";
              SetTutorialMessageFromFile(CommandColor, 1);
              SetTutorialMessageFromFile(2);
              SetTutorialMessageFromFile(CommandColor, 3);
              SetTutorialMessageFromFile(4);

              //End flush
              EndMessages(true);
              break;
            case 3:
              FromFilePrefix = "Bas_BuildLab_";
              SetTutorialMessageFromFile(TipColor, 1);
              SetTutorialMessageFromFile(2);
              SetTutorialMessage(CommandColor, Language.CurrentTutorialSteps.GetValue("Bas_BuildLab_3a") + LocalPlayer.LastKnowledgePerEvent + Language.CurrentTutorialSteps.GetValue("Bas_BuildLab_3b"));
              SetTutorialMessageFromFile(StepColor, 4);

              //Condition
              bool numberOfLabsComplete = GetAllShipsOfTypeFromAnyPlanet(ForegroundObjectType.ScienceLab).Count > 1;

              //End condition flush
              EndMessages(numberOfLabsComplete);
              break;
            case 4:
              // Needs at least five local EngineerDrones across all planets; exactly five passes.
              FromFilePrefix = "Bas_BuildEng_";
              SetTutorialMessageFromFile(TipColor, 1);
              SetTutorialMessageFromFile(2);
              SetTutorialMessageFromFile(CommandColor, 3);
              SetTutorialMessageFromFile(StepColor, 4);

              //Condition
              bool engCondComplete = GetAllShipsOfTypeFromAnyPlanet(ForegroundObjectType.EngineerDrone).Count >= 5;

              //End condition flush
              EndMessages(engCondComplete);
              break;
            case 5:
              // Text only; complete from its first pass.
              FromFilePrefix = "Bas_MetalPoor_";
              SetTutorialMessageFromFile(TipColor, 1);
              SetTutorialMessageFromFile(CommandColor, 2);
              SetTutorialMessageFromFile(3);

              //End flush
              EndMessages(true);
              break;
            case 6:
              // Any one local metal harvester of tier I, II or III passes. The sum is checked, so
              // an overflow throws OverflowException instead of wrapping.
              FromFilePrefix = "Bas_BuildMetl_";
              SetTutorialMessageFromFile(CommandColor, 1);
              SetTutorialMessageFromFile(StepColor, 2);
              SetTutorialMessageFromFile(CommandColor, 3);

              //Condition
              bool buildingMetalHarvestersComplete = checked(GetAllShipsOfTypeFromAnyPlanet(ForegroundObjectType.MetalHarvester).Count + GetAllShipsOfTypeFromAnyPlanet(ForegroundObjectType.MetalHarvesterII).Count + GetAllShipsOfTypeFromAnyPlanet(ForegroundObjectType.MetalHarvesterIII).Count) > 0;

              //End condition flush
              EndMessages(buildingMetalHarvestersComplete);
              break;
            case 7:
              // Posts no text and marks itself complete in its first pass.
              IsComplete = true;
              break;
            case 8:
              FromFilePrefix = "Bas_BuildCrys_";
              SetTutorialMessageFromFile(TipColor, 1);
              SetTutorialMessageFromFile(2);
              SetTutorialMessageFromFile(CommandColor, 3);
              SetTutorialMessageFromFile(StepColor, 4);
              SetTutorialMessageFromFile(5);

              //Condition
              bool buildingCrystalHarvestersComplete = GetAllShipsOfTypeFromAnyPlanet(ForegroundObjectType.CrystalHarvester).Count + GetAllShipsOfTypeFromAnyPlanet(ForegroundObjectType.CrystalHarvesterII).Count + GetAllShipsOfTypeFromAnyPlanet(ForegroundObjectType.CrystalHarvesterIII).Count >= 4;

              //End condition flush
              EndMessages(buildingCrystalHarvestersComplete);
              break;
            case 9:
              // One-time top-up of knowledge gathered on the home planet. With 1200 already
              // recorded, amountReq is 1800; that is added to StoredKnowledge under an overflow
              // check, and the planet's entry is set to 3000.
              if (!IsProcessing)
              {
                //Supply all reaquired knowledge
                int amountReq = 3000 - LocalPlayer.KnowledgeFromPlanets[PrimaryPlanet.PlanetNumber];
                LocalPlayer.StoredKnowledge = checked(LocalPlayer.StoredKnowledge + amountReq);
                LocalPlayer.KnowledgeFromPlanets[PrimaryPlanet.PlanetNumber] = 3000;
              }
              // Passes once two or more local ScienceLabs on any planet hold a Wormhole command,
              // or, failing that, once LastKnowledgePerEvent is above zero.
              FromFilePrefix = "Bas_MoveLabs_";
              SetTutorialMessageFromFile(TipColor, 1);
              // 3000 is formatted with "#,##0", which gives "3,000" under a culture that groups
              // digits with commas.
              SetTutorialMessage(Language.CurrentTutorialSteps.GetValue("Bas_MoveLabs_2a") + 3000.ToString("#,##0") + Language.CurrentTutorialSteps.GetValue("Bas_MoveLabs_2b"));
              SetTutorialMessageFromFile(CommandColor, 3);
              SetTutorialMessageFromFile(StepColor, 4);

              //Condition
              bool labMoveComplete = GetAllShipsOfTypeFromAnyPlanetWithWormholePath(ForegroundObjectType.ScienceLab).Count >= 2;
              if (!labMoveComplete)
                labMoveComplete = LocalPlayer.LastKnowledgePerEvent > 0;

              //End condition flush
              EndMessages(labMoveComplete);
              break;
            case 10:
              // Passes once a ScienceLab is among the selected units on the planet in view.
              FromFilePrefix = "Bas_SelLab_";
              SetTutorialMessageFromFile(TipColor, 1);
              SetTutorialMessageFromFile(CommandColor, 2);
              SetTutorialMessageFromFile(StepColor, 3);
              SetTutorialMessageFromFile(4);

              //Condition
              bool selectedCondComplete = IsTypeSelected(ForegroundObjectType.ScienceLab);

              //End condition flush
              EndMessages(selectedCondComplete);
              break;
            case 11:
              // Passes once UnlockedTechTypes has a key for UnlockHarvesterExoShield; the value
              // stored under that key is not read.
              FromFilePrefix = "Bas_Research_";
              SetTutorialMessageFromFile(TipColor, 1);
              SetTutorialMessageFromFile(2);
              SetTutorialMessageFromFile(CommandColor, 3);
              SetTutorialMessageFromFile(StepColor, 4);

              //Condition
              bool researchComplete = LocalPlayer.UnlockedTechTypes.ContainsKey(TechType.UnlockHarvesterExoShield);

              //End condition flush
              EndMessages(researchComplete);
              break;
            case 12:
              // One-time grant of exactly the metal and crystal cost of the HarvesterExoShield,
              // read from the local player's own UnitTypes entry.
              if (!IsProcessing)
              {
                ForegroundUnitType harvesterExoShieldType = LocalPlayer.UnitTypes[ForegroundObjectType.HarvesterExoShield];
                LocalPlayer.StoredMetal += harvesterExoShieldType.MetalCost;
                LocalPlayer.StoredCrystal += harvesterExoShieldType.CrystalCost;
              }
              FromFilePrefix = "Bas_BuildExo_";
              SetTutorialMessageFromFile(TipColor, 1);
              SetTutorialMessageFromFile(2);
              SetTutorialMessageFromFile(TipColor, 3);
              SetTutorialMessageFromFile(CommandColor, 4);
              SetTutorialMessageFromFile(StepColor, 5);

              //Condition
              bool harvesterComplete = GetAllShipsOfTypeFromAnyPlanet(ForegroundObjectType.HarvesterExoShield).Count > 0;

              //End condition flush
              EndMessages(harvesterComplete);
              break;
            case 13:
              // Passes once the local player owns at least one EnergyReactor on any planet.
              FromFilePrefix = "Bas_BuildReac_";
              SetTutorialMessageFromFile(CommandColor, 1);
              SetTutorialMessageFromFile(2);
              SetTutorialMessageFromFile(CommandColor, 3);
              SetTutorialMessageFromFile(StepColor, 4);
              SetTutorialMessageFromFile(TipColor, 5);

              //Condition
              bool reactorComplete = GetAllShipsOfTypeFromAnyPlanet(ForegroundObjectType.EnergyReactor).Count > 0;

              //End condition flush
              EndMessages(reactorComplete);
              break;
            case 14:
              // Closing text for the second tutorial; complete from its first pass.
              FromFilePrefix = "Bas_2Closing_";
              SetTutorialMessageFromFile(CommandColor, 1);
              SetTutorialMessageFromFile(2);
              SetTutorialMessageFromFile(TipColor, 3);

              //End condition flush
              EndMessages(true);
              break;
            default:
              IsComplete = true;
              break;
          }
          break;
        case 2:
          switch (InternalStepNumber)
          {
            case 0:
              // Station positions in this setup are drawn from Game.Instance.GameRandom.
              MersenneTwister random = Game.Instance.GameRandom;
              // Counts unowned planets handled so far and picks the next one's garrison: the first
              // five get 20 Fighters, Bombers, Cruisers, FighterIIs or BomberIIIs in that order; a
              // sixth or later unowned planet gets only a station and a gate, since no case
              // matches.
              int playerNumToUse = 0;
              foreach (Planet planet in Game.Instance.planets)
              {
                // A negative ControllingPlayer marks a planet nobody holds. Each such planet gets
                // an OrbitalCommandStation for player 1 at a random point, both coordinates drawn
                // with Next(-10000, 10000).
                if (planet.ControllingPlayer < 0)
                {
                  AddShip(random.Next(-10000, 10000), random.Next(-10000, 10000), planet, ForegroundObjectType.OrbitalCommandStation, 1);
                  // Reads the new station back through planet.OrbitalCommandStation, so the warp
                  // gate and the garrison are placed at its centre.
                  AddShip(planet.OrbitalCommandStation.LocationCenter.X, planet.OrbitalCommandStation.LocationCenter.Y, planet, ForegroundObjectType.WarpGate, 1);

                  switch (playerNumToUse)
                  {
                    case 0:
                      for (int i = 0; i < 20; i++)
                      {
                        AddShip(planet.OrbitalCommandStation.LocationCenter.X, planet.OrbitalCommandStation.LocationCenter.Y, planet, ForegroundObjectType.Fighter, 1);
                      }
                      break;
                    case 1:
                      for (int i = 0; i < 20; i++)
                      {
                        AddShip(planet.OrbitalCommandStation.LocationCenter.X, planet.OrbitalCommandStation.LocationCenter.Y, planet, ForegroundObjectType.Bomber, 1);
                      }
                      break;
                    case 2:
                      for (int i = 0; i < 20; i++)
                      {
                        AddShip(planet.OrbitalCommandStation.LocationCenter.X, planet.OrbitalCommandStation.LocationCenter.Y, planet, ForegroundObjectType.Cruiser, 1);
                      }
                      break;
                    case 3:
                      for (int i = 0; i < 20; i++)
                      {
                        AddShip(planet.OrbitalCommandStation.LocationCenter.X, planet.OrbitalCommandStation.LocationCenter.Y, planet, ForegroundObjectType.FighterII, 1);
                      }
                      break;
                    case 4:
                      for (int i = 0; i < 20; i++)
                      {
                        AddShip(planet.OrbitalCommandStation.LocationCenter.X, planet.OrbitalCommandStation.LocationCenter.Y, planet, ForegroundObjectType.BomberIII, 1);
                      }
                      break;
                  }

                  playerNumToUse++;
                }
              }
              // On top of the per-planet garrisons, EnemyPlanet gets 30 Fighters and 30 Bombers
              // for player 1 at its station.
              for (int i = 0; i < 30; i++)
              {
                AddShip(EnemyPlanet.OrbitalCommandStation.LocationCenter.X, EnemyPlanet.OrbitalCommandStation.LocationCenter.Y, EnemyPlanet, ForegroundObjectType.Fighter, 1);
              }
              for (int i = 0; i < 30; i++)
              {
                AddShip(EnemyPlanet.OrbitalCommandStation.LocationCenter.X, EnemyPlanet.OrbitalCommandStation.LocationCenter.Y, EnemyPlanet, ForegroundObjectType.Bomber, 1);
              }
              // PlanetToTake receives an AdvancedResearchStation and a DataCenter for player 1;
              // step 13 later waits until player 1's DataCenters list is empty.
              AddShip(PlanetToTake.OrbitalCommandStation.LocationCenter.X, PlanetToTake.OrbitalCommandStation.LocationCenter.Y, PlanetToTake, ForegroundObjectType.AdvancedResearchStation, 1);
              AddShip(PlanetToTake.OrbitalCommandStation.LocationCenter.X, PlanetToTake.OrbitalCommandStation.LocationCenter.Y, PlanetToTake, ForegroundObjectType.DataCenter, 1);
              AddShip(EnemyPlanet.OrbitalCommandStation.LocationCenter.X, EnemyPlanet.OrbitalCommandStation.LocationCenter.Y, PlanetToTake, ForegroundObjectType.AdvancedFactory, 1);
              IsComplete = true;
              break;
            case 1:
              // Welcome text for the third tutorial; complete from its first pass.
              FromFilePrefix = "Bas_3Wel_";
              SetTutorialMessageFromFile(CommandColor, 1);
              SetTutorialMessageFromFile(2);

              //End condition flush
              EndMessages(true);
              break;
            case 2:
              // Needs at least one local EngineerDrone and at least one local MobileBuilder, on
              // any planets.
              FromFilePrefix = "Bas_BuildMobl_";
              SetTutorialMessageFromFile(CommandColor, 1);
              SetTutorialMessageFromFile(2);
              SetTutorialMessage(CommandColor, Language.CurrentTutorialSteps.GetValue("Bas_BuildMobl_3a") + PlanetToTake.Name + Language.CurrentTutorialSteps.GetValue("Bas_BuildMobl_3b"));
              SetTutorialMessageFromFile(StepColor, 4);
              SetTutorialMessageFromFile(CommandColor, 5);

              //Condition
              bool mobBuilderComplete = GetAllShipsOfTypeFromAnyPlanet(ForegroundObjectType.EngineerDrone).Count > 0 && GetAllShipsOfTypeFromAnyPlanet(ForegroundObjectType.MobileBuilder).Count > 0;

              //End condition flush
              EndMessages(mobBuilderComplete);
              break;
            case 3:
              // Text only; complete from its first pass.
              FromFilePrefix = "Bas_Mission_";
              SetTutorialMessageFromFile(TipColor, 1);
              SetTutorialMessageFromFile(2);
              SetTutorialMessageFromFile(CommandColor, 3);
              SetTutorialMessageFromFile(4);

              //End condition flush
              EndMessages(true);
              break;
            case 4:
              // Text only; complete from its first pass.
              FromFilePrefix = "Bas_PlanetSum_";
              SetTutorialMessageFromFile(CommandColor, 1);
              SetTutorialMessageFromFile(2);
              SetTutorialMessageFromFile(StepColor, 3);

              //End condition flush
              EndMessages(true);
              break;
            case 5:
              // Needs at least one each of local Fighter, Bomber and MissileShip.
              FromFilePrefix = "Bas_BuildMili_";
              SetTutorialMessageFromFile(TipColor, 1);
              SetTutorialMessageFromFile(2);
              SetTutorialMessageFromFile(CommandColor, 3);
              SetTutorialMessageFromFile(StepColor, 4);
              SetTutorialMessageFromFile(CommandColor, 5);
              SetTutorialMessageFromFile(StepColor, 6);

              //Condition
              bool militaryComplete = GetAllShipsOfTypeFromAnyPlanet(ForegroundObjectType.Fighter).Count > 0 && GetAllShipsOfTypeFromAnyPlanet(ForegroundObjectType.Bomber).Count > 0 && GetAllShipsOfTypeFromAnyPlanet(ForegroundObjectType.MissileShip).Count > 0;

              //End condition flush
              EndMessages(militaryComplete);
              break;
            case 6:
              // Looks only at the first local SpaceDock found. Its BuyQueue must hold a Bomber
              // entry scheduled at exactly 5 and a Fighter entry at exactly 1, with
              // IsBuyQueueLooping set. Example: [Fighter x1, Bomber x5] looping passes on the
              // second item; Bomber x6, or a queue that does not loop, fails.
              FromFilePrefix = "Bas_DockLoop_";
              SetTutorialMessageFromFile(TipColor, 1);
              SetTutorialMessageFromFile(2);
              SetTutorialMessageFromFile(CommandColor, 3);
              SetTutorialMessageFromFile(StepColor, 4);
              SetTutorialMessageFromFile(CommandColor, 5);
              SetTutorialMessageFromFile(StepColor, 6);
              SetTutorialMessageFromFile(7);

              //Condition
              bool docked = false;
              // GetShipOfTypeFromAnyPlanet gives null when the player has no dock, and then docked
              // stays false.
              ForegroundObject dock = GetShipOfTypeFromAnyPlanet(ForegroundObjectType.SpaceDock);
              if (dock != null && dock.BuyQueue != null)
              {
                bool hasCorrectBombers = false,
                  hasCorrectFighters = false;
                foreach (BuyQueueItem item in dock.BuyQueue)
                {
                  if (item.TypeToBuild == ForegroundObjectType.Bomber && item.NumberScheduled == 5)
                    hasCorrectBombers = true;
                  if (item.TypeToBuild == ForegroundObjectType.Fighter && item.NumberScheduled == 1)
                    hasCorrectFighters = true;

                  // Tested after each item, so flags set by earlier items carry over; the order of
                  // the two entries in the queue does not matter.
                  if (hasCorrectBombers &&
                    hasCorrectFighters &&
                    dock.IsBuyQueueLooping) //Make sure the dock is looping
                    docked = true;
                }
              }

              //End condition flush
              EndMessages(docked);
              break;
            case 7:
              // Passes once the first local dock has a queue and IsBuyQueueEnabled is false.
              FromFilePrefix = "Bas_DockPause_";
              SetTutorialMessageFromFile(TipColor, 1);
              SetTutorialMessageFromFile(2);
              SetTutorialMessageFromFile(CommandColor, 3);
              SetTutorialMessageFromFile(StepColor, 4);

              //Condition
              bool dockCheck = false;
              ForegroundObject dock2 = GetShipOfTypeFromAnyPlanet(ForegroundObjectType.SpaceDock);
              if (dock2 != null && dock2.BuyQueue != null && dock2.IsBuyQueueEnabled == false)
                dockCheck = true;

              //End condition flush
              EndMessages(dockCheck);
              break;
            case 8:
              // One-time grant of 80000 crystal and 80000 metal while IsProcessing is false.
              if (!IsProcessing)
              {
                LocalPlayer.StoredCrystal += 80000;
                LocalPlayer.StoredMetal += 80000;
              }
              // Needs both a SpaceDock and a StarshipConstructor of the local player on
              // PlanetToTake; GetAllShipsOfTypeFromPlanet counts cold-storage units too.
              FromFilePrefix = "Bas_Beachhead_";
              SetTutorialMessage(CommandColor, Language.CurrentTutorialSteps.GetValue("Bas_Beachhead_1a") + PlanetToTake.Name + Language.CurrentTutorialSteps.GetValue("Bas_Beachhead_1b"));
              SetTutorialMessage(StepColor, Language.CurrentTutorialSteps.GetValue("Bas_Beachhead_2a") + PlanetToTake.Name + Language.CurrentTutorialSteps.GetValue("Bas_Beachhead_2b") + PlanetToTake.Name + Language.CurrentTutorialSteps.GetValue("Bas_Beachhead_2c"));
              SetTutorialMessageFromFile(3);

              //Condition
              bool dockCreateComplete = GetAllShipsOfTypeFromPlanet(ForegroundObjectType.SpaceDock, PlanetToTake, LocalPlayer.Number).Count > 0 && GetAllShipsOfTypeFromPlanet(ForegroundObjectType.StarshipConstructor, PlanetToTake, LocalPlayer.Number).Count > 0;

              //End condition flush
              EndMessages(dockCreateComplete);
              break;
            case 9:
              // One-time reinforcement for player 0 on PlanetToTake: an EnergyReactorII, a
              // LightStarship and 90 each of Bombers and MissileShips, placed at the first
              // StarshipConstructor found or, if there is none, at PlanetToTake's wormhole that
              // leads to the home planet.
              if (!IsProcessing)
              {
                //Add the ships required
                ForegroundObject ss = GetShipOfTypeFromAnyPlanet(ForegroundObjectType.StarshipConstructor);
                // FindWormholeLocationIn gives (0,0) when no such wormhole exists, and the ships
                // are then placed there.
                ZenmevelPoint loc = ss != null ? ss.LocationCenter : FindWormholeLocationIn(PlanetToTake, PrimaryPlanet);
                AddShip(loc.X, loc.Y, PlanetToTake, ForegroundObjectType.EnergyReactorII, 0);
                AddShip(loc.X, loc.Y, PlanetToTake, ForegroundObjectType.LightStarship, 0);
                for (int i = 0; i < 90; i++)
                {
                  AddShip(loc.X, loc.Y, PlanetToTake, ForegroundObjectType.Bomber, 0);
                }
                for (int i = 0; i < 90; i++)
                {
                  AddShip(loc.X, loc.Y, PlanetToTake, ForegroundObjectType.MissileShip, 0);
                }
              }
              // Passes once the local player owns a ColonyShip on any planet.
              FromFilePrefix = "Bas_BuildClny_";
              SetTutorialMessageFromFile(TipColor, 1);
              SetTutorialMessageFromFile(CommandColor, 2);
              SetTutorialMessageFromFile(StepColor, 3);
              SetTutorialMessage(Language.CurrentTutorialSteps.GetValue("Bas_BuildClny_4a") + PlanetToTake.Name + Language.CurrentTutorialSteps.GetValue("Bas_BuildClny_4b"));

              //Condition
              bool colonyCondComplete = GetAllShipsOfTypeFromAnyPlanet(ForegroundObjectType.ColonyShip).Count > 0;

              //End condition flush
              EndMessages(colonyCondComplete);
              break;
            case 10:
              // Text only; complete from its first pass.
              FromFilePrefix = "Bas_CommStn_";
              SetTutorialMessageFromFile(TipColor, 1);
              SetTutorialMessageFromFile(2);

              //End condition flush
              EndMessages(true);
              break;
            case 11:
              // Passes when PlanetToTake's station is gone or owned by the local player, and the
              // planet has no warp gates left in FgWarpGates.
              FromFilePrefix = "Bas_Attack_";
              SetTutorialMessage(CommandColor, Language.CurrentTutorialSteps.GetValue("Bas_Attack_1a") + PlanetToTake.Name + Language.CurrentTutorialSteps.GetValue("Bas_Attack_1b"));
              SetTutorialMessageFromFile(2);
              SetTutorialMessageFromFile(CommandColor, 3);
              SetTutorialMessageFromFile(StepColor, 4);

              //Condition
              bool attackCondComplete = (PlanetToTake.OrbitalCommandStation == null || PlanetToTake.OrbitalCommandStation.PlayerNumber == LocalPlayer.Number) && PlanetToTake.FgWarpGates.Count == 0;

              //End condition flush
              EndMessages(attackCondComplete);
              break;
            case 12:
              FromFilePrefix = "Bas_AIProg_";
              SetTutorialMessageFromFile(TipColor, 1);
              SetTutorialMessageFromFile(2);
              SetTutorialMessageFromFile(TipColor, 3);

              //End condition flush
              EndMessages(true);
              break;
            case 13:
              // Reads player 1's DataCenters list as a whole, so every player 1 data center,
              // wherever it is, must be gone.
              FromFilePrefix = "Bas_DataCntr_";
              SetTutorialMessageFromFile(CommandColor, 1);
              SetTutorialMessageFromFile(2);

              //Condition
              bool dataCondComplete = Game.Instance.players[1].DataCenters.Count == 0;

              //End condition flush
              EndMessages(dataCondComplete);
              break;
            case 14:
              // Passes when player 0 controls PlanetToTake. On each pass while that holds and a
              // station exists, the station's BuildPointsGathered and Health both grow by
              // UnitData.MaxHealth; with MaxHealth 5000, a station at 200 health goes to 5200 on
              // one pass.
              FromFilePrefix = "Bas_Capture_";
              SetTutorialMessageFromFile(CommandColor, 1);
              SetTutorialMessageFromFile(2);

              //Condition
              bool captureCondComplete = PlanetToTake.ControllingPlayer == 0;
              if (captureCondComplete && PlanetToTake.OrbitalCommandStation != null)
              {
                PlanetToTake.OrbitalCommandStation.BuildPointsGathered += PlanetToTake.OrbitalCommandStation.UnitData.MaxHealth;
                PlanetToTake.OrbitalCommandStation.Health += PlanetToTake.OrbitalCommandStation.UnitData.MaxHealth;
              }

              //End condition flush
              EndMessages(captureCondComplete);
              break;
            case 15:
              // The whole step, text included, runs only while IsProcessing is false. It names the
              // first unlocked bonus ship type other than None in the dictionary's key order; with
              // none unlocked, shipType stays None and the entry for None is looked up.
              if (!IsProcessing)
              {
                ShipType shipType = ShipType.None;
                foreach (ShipType type in LocalPlayer.UnlockedBonusShipTypes.Keys)
                {
                  if (type != ShipType.None)
                  {
                    shipType = type;
                    break;
                  }
                }
                FromFilePrefix = "Bas_ARSInfo_";
                SetTutorialMessageFromFile(TipColor, 1);
                SetTutorialMessage(Language.CurrentTutorialSteps.GetValue("Bas_ARSInfo_2a") + ShipTypeData.Dictionary[shipType].Name + Language.CurrentTutorialSteps.GetValue("Bas_ARSInfo_2b"));
                SetTutorialMessageFromFile(TipColor, 3);
                SetTutorialMessageFromFile(4);

                //End condition flush
                EndMessages(true);
              }
              break;
            case 16:
              // Text only; complete from its first pass.
              FromFilePrefix = "Bas_AdvFactory_";
              SetTutorialMessageFromFile(TipColor, 1);
              SetTutorialMessageFromFile(2);
              SetTutorialMessageFromFile(TipColor, 3);
              SetTutorialMessageFromFile(4);

              //End condition flush
              EndMessages(true);
              break;
            case 17:
              // Closing text for the third tutorial; complete from its first pass.
              FromFilePrefix = "Bas_3Closing_";
              SetTutorialMessageFromFile(CommandColor, 1);
              SetTutorialMessageFromFile(2);

              //End condition flush
              EndMessages(true);
              break;
            default:
              IsComplete = true;
              break;
          }
          break;
        case 3:
          switch (InternalStepNumber)
          {
            case 0:
              // Every random draw in this setup comes from Game.Instance.GameRandom, so placements
              // and garrison sizes follow its state at the time this step runs.
              MersenneTwister MapRandom = Game.Instance.GameRandom;

              //Remove any found ships
              while (EnemyPlanet.FgPlayerUnits.Count > 0)
                Game.Instance.RemoveFgObject(EnemyPlanet.FgPlayerUnits[0], false);

              // The loop above removes index 0 until FgPlayerUnits is empty, which only ends if
              // RemoveFgObject takes the unit out of that list. EnemyPlanet then gets an
              // AIHomeCommandStation for player 1 at a random point.
              AddShip(MapRandom.Next(-10000, 10000), MapRandom.Next(-10000, 10000), EnemyPlanet, ForegroundObjectType.AIHomeCommandStation, 1);
              // Places the WormholeAI at whatever EnemyPlanet.OrbitalCommandStation refers to once
              // the home station above has been added.
              AddShipAtShip(EnemyPlanet.OrbitalCommandStation, ForegroundObjectType.WormholeAI, 1);

              // The local side, players[0], gets Anti_Armor; players[1] gets four bonus ship types
              // and the four core bonus types whose Core units are placed on planets 7 and 8
              // below.
              Game.Instance.players[0].UnlockBonusShipType(ShipType.Anti_Armor);

              Game.Instance.players[1].UnlockBonusShipType(ShipType.Tank);
              Game.Instance.players[1].UnlockBonusShipType(ShipType.Spider);
              Game.Instance.players[1].UnlockBonusShipType(ShipType.Raptor);
              Game.Instance.players[1].UnlockBonusShipType(ShipType.Autocannon);

              Game.Instance.players[1].UnlockCoreBonusType(ForegroundObjectType.CoreBattleCruiser);
              Game.Instance.players[1].UnlockCoreBonusType(ForegroundObjectType.CoreBomber);
              Game.Instance.players[1].UnlockCoreBonusType(ForegroundObjectType.CoreDrone);
              Game.Instance.players[1].UnlockCoreBonusType(ForegroundObjectType.CoreLeech);

              //Set up the map level and tech level
              bool wormholeAdded = false;
              // Handles each planet in turn. Unowned planets first get a player 1 station and warp
              // gate; every planet gets AIOriginalTechLevel 2 unless its case overrides it;
              // planets numbered 1 to 10 get hand-built garrisons. Planet 0 and any number above
              // 10 keep only the default.
              foreach (Planet planet in Game.Instance.planets)
              {
                // Reset for each planet, so the wormhole guard posts at the end go only to planets
                // that were unowned when this pass reached them.
                wormholeAdded = false;
                if (planet.ControllingPlayer < 0)
                {
                  AddShip(MapRandom.Next(-10000, 10000), MapRandom.Next(-10000, 10000), planet, ForegroundObjectType.OrbitalCommandStation, 1);
                  AddShipAtShip(planet.OrbitalCommandStation, ForegroundObjectType.WarpGate, 1);
                  wormholeAdded = true;
                }
                planet.AIOriginalTechLevel = 2;
                switch (planet.PlanetNumber)
                {
                  case 1:
                    #region Planet 1
                    // Planet 1: tech 4; five tier IV ship types with counts drawn from 15..25
                    // guard the station, then two turret types picked at random (repeats allowed)
                    // with counts drawn from 4..6 each.
                    planet.AIOriginalTechLevel = 4;
                    AddRandomNumberOfShips(planet.OrbitalCommandStation, 1, MapRandom, 15, 25, ForegroundObjectType.FighterIV, ForegroundObjectType.BomberIV, ForegroundObjectType.CruiserIV, ForegroundObjectType.SpaceTankIV, ForegroundObjectType.SpiderIV);
                    AddRandomSubsetOfShips(planet.OrbitalCommandStation, 1, MapRandom, 4, 6, 2, ForegroundObjectType.SniperTurret, ForegroundObjectType.LazerTurret, ForegroundObjectType.TractorBeamTurretII);

                    // Asks for 15 passive guard posts; fewer are placed if the planet has fewer
                    // than 15 resource spots that are not wormholes.
                    AddCommandPosts(planet, 15, 1, MapRandom, ForegroundObjectType.AIPassiveGuardPost);

                    // Counts posts in planet.CommandPosts order. Indexes 0 to 3 get the structures
                    // below, and every post, those four included, also gets a turret subset and a
                    // ship subset.
                    int commPostNumber = 0;
                    foreach (ForegroundObject FG in planet.CommandPosts)
                    {
                      //Due to the way we hand address the number of command posts (the number passed into addCommandPosts above),
                      //we can only create exactly 5 type groups. If you change the number of command posts, you will have to
                      //add new types or change the type group numbers so that all command posts are accounted for.
                      if (commPostNumber == 0)
                      {
                        AddShipAtShip(FG, ForegroundObjectType.DataCenter, 1);
                        AddShipAtShip(FG, ForegroundObjectType.AIForceFieldIII, 1);
                      }
                      else if (commPostNumber == 1)
                      {
                        AddShipAtShip(FG, ForegroundObjectType.AdvancedResearchStation, 1);
                      }
                      else if (commPostNumber == 2)
                      {
                        AddShipAtShip(FG, ForegroundObjectType.IonCannonIII, 1);
                        AddShipAtShip(FG, ForegroundObjectType.AIForceFieldIII, 1);
                      }
                      else if (commPostNumber == 3)
                      {
                        AddShipAtShip(FG, ForegroundObjectType.EnergyReactorII, 1);
                      }

                      AddRandomSubsetOfShips(FG, 1, MapRandom, 4, 6, 2, ForegroundObjectType.SniperTurret, ForegroundObjectType.LightningTurret, ForegroundObjectType.LazerTurret, ForegroundObjectType.TractorBeamTurretII);
                      AddRandomSubsetOfShips(FG, 1, MapRandom, 4, 20, 2, ForegroundObjectType.FighterIV, ForegroundObjectType.BomberIV, ForegroundObjectType.CruiserIV, ForegroundObjectType.SpaceTankIV, ForegroundObjectType.SpiderIV);

                      commPostNumber++;
                    }
                    break;
                    #endregion
                  case 2:
                    #region Planet 2
                    // Planet 2: RaptorII is listed twice, so it gets two separate count draws and
                    // about twice the share of the station guard.
                    AddRandomNumberOfShips(planet.OrbitalCommandStation, 1, MapRandom, 15, 40, ForegroundObjectType.FighterII, ForegroundObjectType.BomberII, ForegroundObjectType.MissileShipII, ForegroundObjectType.RaptorII, ForegroundObjectType.RaptorII);
                    AddRandomSubsetOfShips(planet.OrbitalCommandStation, 1, MapRandom, 3, 5, 3, ForegroundObjectType.SniperTurret, ForegroundObjectType.TractorBeamTurret, ForegroundObjectType.MissileTurret, ForegroundObjectType.MLRSTurret);

                    AddCommandPosts(planet, 8, 1, MapRandom, ForegroundObjectType.AIPassiveGuardPost);
                    commPostNumber = 0;
                    foreach (ForegroundObject FG in planet.CommandPosts)
                    {
                      // Only the second post, index 1, gets a FlyingFortress.
                      if (commPostNumber == 1)
                      {
                        AddShipAtShip(FG, ForegroundObjectType.FlyingFortress, 1);
                      }
                      AddRandomSubsetOfShips(FG, 1, MapRandom, 2, 4, 3, ForegroundObjectType.SniperTurret, ForegroundObjectType.MissileTurret, ForegroundObjectType.MLRSTurretII, ForegroundObjectType.TractorBeamTurret);
                      AddRandomSubsetOfShips(FG, 1, MapRandom, 8, 20, 2, ForegroundObjectType.FighterII, ForegroundObjectType.BomberII, ForegroundObjectType.MissileShipII, ForegroundObjectType.RaptorII);
                      commPostNumber++;
                    }

                    // Each wormhole here gets Mines for player 1 with a count drawn from 15..40;
                    // the OtherObject overload spawns them with no guard target.
                    foreach (OtherObject FG in planet.FgWormholes)
                    {
                      AddRandomNumberOfShips(FG, 1, MapRandom, 15, 40, ForegroundObjectType.Mine);
                    }
                    break;
                    #endregion
                  case 3:
                    #region Planet 3
                    // Planet 3: tech 3 and only two posts. The IonCannonII at post index 1 is what
                    // step 16's condition later counts.
                    planet.AIOriginalTechLevel = 3;
                    AddRandomNumberOfShips(planet.OrbitalCommandStation, 1, MapRandom, 15, 40, ForegroundObjectType.FighterIII, ForegroundObjectType.BomberIII, ForegroundObjectType.Cruiser, ForegroundObjectType.RaptorIII, ForegroundObjectType.RaptorIII);
                    AddRandomSubsetOfShips(planet.OrbitalCommandStation, 1, MapRandom, 3, 5, 4, ForegroundObjectType.SniperTurret, ForegroundObjectType.TractorBeamTurret, ForegroundObjectType.MissileTurret, ForegroundObjectType.MLRSTurretII);

                    AddCommandPosts(planet, 2, 1, MapRandom, ForegroundObjectType.AIPassiveGuardPost);
                    commPostNumber = 0;
                    foreach (ForegroundObject FG in planet.CommandPosts)
                    {
                      if (commPostNumber == 1)
                      {
                        AddShipAtShip(FG, ForegroundObjectType.IonCannonII, 1);
                      }
                      // NumberOfTypesToAdd is 1, so each post gets a single turret type, either
                      // MissileTurret or MLRSTurretII.
                      AddRandomSubsetOfShips(FG, 1, MapRandom, 2, 4, 1, ForegroundObjectType.MissileTurret, ForegroundObjectType.MLRSTurretII);
                      AddRandomSubsetOfShips(FG, 1, MapRandom, 8, 20, 2, ForegroundObjectType.FighterIII, ForegroundObjectType.BomberIII, ForegroundObjectType.Cruiser, ForegroundObjectType.RaptorIII);
                      commPostNumber++;
                    }
                    break;
                    #endregion
                  case 4:
                    #region Planet 4
                    // Planet 4: no special structures. Each post's ship subset takes 4 picks from
                    // six types, repeats allowed, with counts drawn from 4..12.
                    AddRandomNumberOfShips(planet.OrbitalCommandStation, 1, MapRandom, 15, 40, ForegroundObjectType.FighterII, ForegroundObjectType.BomberII, ForegroundObjectType.MissileShipII, ForegroundObjectType.RaptorII, ForegroundObjectType.RaptorII);
                    AddRandomSubsetOfShips(planet.OrbitalCommandStation, 1, MapRandom, 3, 5, 3, ForegroundObjectType.SniperTurret, ForegroundObjectType.TractorBeamTurret, ForegroundObjectType.MissileTurret, ForegroundObjectType.MLRSTurret);

                    AddCommandPosts(planet, 8, 1, MapRandom, ForegroundObjectType.AIPassiveGuardPost);
                    commPostNumber = 0;
                    foreach (ForegroundObject FG in planet.CommandPosts)
                    {
                      AddRandomSubsetOfShips(FG, 1, MapRandom, 2, 4, 3, ForegroundObjectType.SniperTurret, ForegroundObjectType.MissileTurret, ForegroundObjectType.MLRSTurretII, ForegroundObjectType.TractorBeamTurret);
                      AddRandomSubsetOfShips(FG, 1, MapRandom, 4, 12, 4, ForegroundObjectType.FighterII, ForegroundObjectType.BomberII, ForegroundObjectType.MissileShipII, ForegroundObjectType.RaptorII, ForegroundObjectType.SpaceTankII, ForegroundObjectType.SpiderII);
                      commPostNumber++;
                    }
                    break;
                    #endregion
                  case 5:
                    #region Planet 5
                    // Planet 5: post 1 gets an AdvancedFactory and post 2 a DataCenter; its
                    // wormholes are mined like planet 2's.
                    AddRandomNumberOfShips(planet.OrbitalCommandStation, 1, MapRandom, 15, 40, ForegroundObjectType.FighterII, ForegroundObjectType.BomberII, ForegroundObjectType.MissileShipII, ForegroundObjectType.RaptorII, ForegroundObjectType.RaptorII);
                    AddRandomSubsetOfShips(planet.OrbitalCommandStation, 1, MapRandom, 3, 5, 3, ForegroundObjectType.SniperTurret, ForegroundObjectType.TractorBeamTurret, ForegroundObjectType.MissileTurret, ForegroundObjectType.MLRSTurret);

                    AddCommandPosts(planet, 8, 1, MapRandom, ForegroundObjectType.AIPassiveGuardPost);
                    commPostNumber = 0;
                    foreach (ForegroundObject FG in planet.CommandPosts)
                    {
                      if (commPostNumber == 1)
                      {
                        AddShipAtShip(FG, ForegroundObjectType.AdvancedFactory, 1);
                      }
                      else if (commPostNumber == 2)
                      {
                        AddShipAtShip(FG, ForegroundObjectType.DataCenter, 1);
                      }
                      AddRandomSubsetOfShips(FG, 1, MapRandom, 2, 4, 3, ForegroundObjectType.SniperTurret, ForegroundObjectType.MissileTurret, ForegroundObjectType.MLRSTurretII, ForegroundObjectType.TractorBeamTurret);
                      AddRandomSubsetOfShips(FG, 1, MapRandom, 8, 16, 3, ForegroundObjectType.FighterII, ForegroundObjectType.BomberII, ForegroundObjectType.MissileShipII, ForegroundObjectType.RaptorII, ForegroundObjectType.SpaceTankII, ForegroundObjectType.SpiderII);
                      commPostNumber++;
                    }

                    foreach (OtherObject FG in planet.FgWormholes)
                    {
                      AddRandomNumberOfShips(FG, 1, MapRandom, 15, 40, ForegroundObjectType.Mine);
                    }
                    break;
                    #endregion
                  case 6:
                    #region Planet 6
                    // Planet 6: tech 1, a SpecialForcesCommandPost at a random point, and three
                    // posts, of which index 1 holds a ScienceLab with an AIForceFieldII.
                    planet.AIOriginalTechLevel = 1;
                    AddShip(MapRandom.Next(-10000, 10000), MapRandom.Next(-10000, 10000), planet, ForegroundObjectType.SpecialForcesCommandPost, 1);
                    AddRandomNumberOfShips(planet.OrbitalCommandStation, 1, MapRandom, 5, 15, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank, ForegroundObjectType.Spider);
                    AddRandomSubsetOfShips(planet.OrbitalCommandStation, 1, MapRandom, 2, 4, 2, ForegroundObjectType.SniperTurret, ForegroundObjectType.Turret, ForegroundObjectType.MissileTurret, ForegroundObjectType.MLRSTurret);

                    AddCommandPosts(planet, 3, 1, MapRandom, ForegroundObjectType.AIPassiveGuardPost);
                    commPostNumber = 0;
                    foreach (ForegroundObject FG in planet.CommandPosts)
                    {
                      if (commPostNumber == 1)
                      {
                        AddShipAtShip(FG, ForegroundObjectType.ScienceLab, 1);
                        AddShipAtShip(FG, ForegroundObjectType.AIForceFieldII, 1);
                      }
                      AddRandomSubsetOfShips(FG, 1, MapRandom, 2, 4, 2, ForegroundObjectType.SniperTurret, ForegroundObjectType.Turret, ForegroundObjectType.MissileTurret, ForegroundObjectType.MLRSTurret);
                      AddRandomSubsetOfShips(FG, 1, MapRandom, 4, 8, 2, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank);
                      commPostNumber++;
                    }
                    break;
                    #endregion
                  case 7:
                    #region Planet 7
                    planet.AIOriginalTechLevel = 4;
                    AddRandomNumberOfShips(planet.OrbitalCommandStation, 1, MapRandom, 5, 15, ForegroundObjectType.CoreBattleCruiser, ForegroundObjectType.CoreBomber, ForegroundObjectType.CoreDrone, ForegroundObjectType.CoreLeech);
                    AddRandomSubsetOfShips(planet.OrbitalCommandStation, 1, MapRandom, 2, 4, 2, ForegroundObjectType.CoreTurret, ForegroundObjectType.TractorBeamTurretII);

                    // Planet 7 uses the List overload of AddCommandPosts with the sub-types of the
                    // AICoreGuardPosts buy category, so each of its 5 posts draws its type from
                    // that list; posts 0 and 1 both get a DataCenter and an AIForceFieldIII.
                    AddCommandPosts(planet, 5, 1, MapRandom, DatabaseContent.BuyCategories[BuyCategory.AICoreGuardPosts].SubTypes);
                    commPostNumber = 0;
                    foreach (ForegroundObject FG in planet.CommandPosts)
                    {
                      if (commPostNumber <= 1)
                      {
                        AddShipAtShip(FG, ForegroundObjectType.DataCenter, 1);
                        AddShipAtShip(FG, ForegroundObjectType.AIForceFieldIII, 1);
                      }
                      AddRandomSubsetOfShips(FG, 1, MapRandom, 2, 4, 2, ForegroundObjectType.CoreTurret, ForegroundObjectType.TractorBeamTurretII);
                      AddRandomSubsetOfShips(FG, 1, MapRandom, 4, 8, 2, ForegroundObjectType.CoreBattleCruiser, ForegroundObjectType.CoreBomber, ForegroundObjectType.CoreDrone, ForegroundObjectType.CoreLeech);
                      commPostNumber++;
                    }

                    foreach (OtherObject FG in planet.FgWormholes)
                    {
                      AddRandomNumberOfShips(FG, 1, MapRandom, 2, 6, ForegroundObjectType.TractorBeamTurretII);
                      AddRandomSubsetOfShips(FG, 1, MapRandom, 2, 4, 2, ForegroundObjectType.CoreTurret, ForegroundObjectType.LightningTurret);
                    }
                    break;
                    #endregion
                  case 8:
                    #region Planet 8
                    planet.AIOriginalTechLevel = 4;
                    // Planet 8: tech 4, a FlyingFortress at the station, and up to 16 core guard
                    // posts, each guarded by three picks of core ships with counts drawn from
                    // 15..30.
                    AddShipAtShip(planet.OrbitalCommandStation, ForegroundObjectType.FlyingFortress, 1);
                    AddRandomNumberOfShips(planet.OrbitalCommandStation, 1, MapRandom, 9, 30, ForegroundObjectType.CoreBattleCruiser, ForegroundObjectType.CoreBomber, ForegroundObjectType.CoreDrone, ForegroundObjectType.CoreLeech);
                    AddRandomSubsetOfShips(planet.OrbitalCommandStation, 1, MapRandom, 4, 8, 2, ForegroundObjectType.CoreTurret, ForegroundObjectType.TractorBeamTurretII);

                    AddCommandPosts(planet, 16, 1, MapRandom, DatabaseContent.BuyCategories[BuyCategory.AICoreGuardPosts].SubTypes);
                    commPostNumber = 0;
                    foreach (ForegroundObject FG in planet.CommandPosts)
                    {
                      if (commPostNumber == 1)
                      {
                        AddShipAtShip(FG, ForegroundObjectType.FlyingFortress, 1);
                      }
                      AddRandomSubsetOfShips(FG, 1, MapRandom, 2, 4, 2, ForegroundObjectType.CoreTurret, ForegroundObjectType.TractorBeamTurretII);
                      AddRandomSubsetOfShips(FG, 1, MapRandom, 15, 30, 3, ForegroundObjectType.CoreBattleCruiser, ForegroundObjectType.CoreBomber, ForegroundObjectType.CoreDrone, ForegroundObjectType.CoreLeech);
                      commPostNumber++;
                    }

                    foreach (OtherObject FG in planet.FgWormholes)
                    {
                      AddRandomNumberOfShips(FG, 1, MapRandom, 2, 6, ForegroundObjectType.TractorBeamTurretII);
                      AddRandomSubsetOfShips(FG, 1, MapRandom, 2, 4, 2, ForegroundObjectType.CoreTurret, ForegroundObjectType.LightningTurret);
                    }
                    break;
                    #endregion
                  case 9:
                    #region Planet 9
                    AddRandomNumberOfShips(planet.OrbitalCommandStation, 1, MapRandom, 15, 40, ForegroundObjectType.FighterII, ForegroundObjectType.BomberII, ForegroundObjectType.MissileShipII, ForegroundObjectType.RaptorII, ForegroundObjectType.SpaceTankII);
                    AddRandomSubsetOfShips(planet.OrbitalCommandStation, 1, MapRandom, 3, 5, 3, ForegroundObjectType.SniperTurret, ForegroundObjectType.TractorBeamTurret, ForegroundObjectType.MissileTurret, ForegroundObjectType.MLRSTurret);

                    AddCommandPosts(planet, 8, 1, MapRandom, ForegroundObjectType.AIPassiveGuardPost);
                    commPostNumber = 0;
                    foreach (ForegroundObject FG in planet.CommandPosts)
                    {
                      // Planet 9: post 1 gets an AdvancedResearchStation, post 2 the DataCenter
                      // that step 11 later waits on, and every other post an AIForceField.
                      if (commPostNumber == 1)
                      {
                        AddShipAtShip(FG, ForegroundObjectType.AdvancedResearchStation, 1);
                      }
                      else if (commPostNumber == 2)
                      {
                        AddShipAtShip(FG, ForegroundObjectType.DataCenter, 1);
                      }
                      else
                      {
                        AddShipAtShip(FG, ForegroundObjectType.AIForceField, 1);
                      }
                      AddRandomSubsetOfShips(FG, 1, MapRandom, 2, 4, 3, ForegroundObjectType.SniperTurret, ForegroundObjectType.MissileTurret, ForegroundObjectType.MLRSTurretII, ForegroundObjectType.TractorBeamTurret);

                      AddRandomSubsetOfShips(FG, 1, MapRandom, 8, 20, 2, ForegroundObjectType.SpaceTankII, ForegroundObjectType.SpiderII, ForegroundObjectType.MissileShipII, ForegroundObjectType.RaptorII);
                      commPostNumber++;
                    }
                    break;
                    #endregion
                  case 10:
                    #region Planet 10
                    // Planet 10: tech 1 with station guard counts drawn from only 3..6; step 6
                    // later asks the player to take it.
                    planet.AIOriginalTechLevel = 1;
                    AddRandomNumberOfShips(planet.OrbitalCommandStation, 1, MapRandom, 3, 6, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank, ForegroundObjectType.Spider);
                    AddRandomSubsetOfShips(planet.OrbitalCommandStation, 1, MapRandom, 2, 4, 2, ForegroundObjectType.TractorBeamTurret, ForegroundObjectType.Turret);

                    AddCommandPosts(planet, 4, 1, MapRandom, ForegroundObjectType.AIPassiveGuardPost);
                    commPostNumber = 0;
                    foreach (ForegroundObject FG in planet.CommandPosts)
                    {
                      AddRandomSubsetOfShips(FG, 1, MapRandom, 2, 4, 2, ForegroundObjectType.Turret, ForegroundObjectType.TractorBeamTurret);
                      AddRandomSubsetOfShips(FG, 1, MapRandom, 4, 8, 2, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank);
                      commPostNumber++;
                    }

                    foreach (OtherObject FG in planet.FgWormholes)
                    {
                      AddRandomNumberOfShips(FG, 1, MapRandom, 15, 40, ForegroundObjectType.Mine);
                    }
                    break;
                    #endregion
                }

                // Only for planets given a station above: each wormhole gets a WormholeCommandPost
                // for player 1, guarded by one tachyon emitter type, three turret picks and one
                // ship type. AddShipAtShip returns the post, so the subsets can guard it.
                if (wormholeAdded)
                {
                  foreach (OtherObject FG in planet.FgWormholes)
                  {
                    ForegroundObject obj = AddShipAtShip(FG, ForegroundObjectType.WormholeCommandPost, 1);
                    AddRandomSubsetOfShips(obj, 1, MapRandom, 1, 3, 1, ForegroundObjectType.StealthTachyonBeamEmitter, ForegroundObjectType.TachyonBeamEmitter);
                    AddRandomSubsetOfShips(obj, 1, MapRandom, 2, 3, 3, ForegroundObjectType.Turret, ForegroundObjectType.MLRSTurret, ForegroundObjectType.TractorBeamTurret);
                    AddRandomSubsetOfShips(obj, 1, MapRandom, 4, 6, 1, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank);
                  }
                }
              }

              // All placement happens in this one pass; IsComplete ends the step without any text.
              IsComplete = true;
              break;
            case 1:
              // Welcome text for the fourth tutorial; complete from its first pass.
              FromFilePrefix = "Int_Wel_";
              SetTutorialMessageFromFile(CommandColor, 1);
              SetTutorialMessageFromFile(2);
              SetTutorialMessageFromFile(StepColor, 3);
              SetTutorialMessageFromFile(4);
              SetTutorialMessageFromFile(TipColor, 5);

              //End condition flush
              EndMessages(true);
              break;
            case 2:
              // Eleven lines of text alternating with tips; complete from its first pass.
              FromFilePrefix = "Int_Rules_";
              SetTutorialMessageFromFile(CommandColor, 1);
              SetTutorialMessageFromFile(2);
              SetTutorialMessageFromFile(TipColor, 3);
              SetTutorialMessageFromFile(4);
              SetTutorialMessageFromFile(TipColor, 5);
              SetTutorialMessageFromFile(6);
              SetTutorialMessageFromFile(TipColor, 7);
              SetTutorialMessageFromFile(8);
              SetTutorialMessageFromFile(TipColor, 9);
              SetTutorialMessageFromFile(10);
              SetTutorialMessageFromFile(TipColor, 11);

              //End condition flush
              EndMessages(true);
              break;
            case 3:
              // Passes when the home planet has as many crystal harvesters as crystal deposits and
              // as many metal harvesters as energy capsules, and every planet linked to it has
              // been scouted. Example: 3 deposits with 2 crystal harvesters fail however much has
              // been scouted.
              FromFilePrefix = "Int_Start_";
              SetTutorialMessageFromFile(1);
              SetTutorialMessageFromFile(CommandColor, 2);
              SetTutorialMessageFromFile(StepColor, 3);
              SetTutorialMessageFromFile(TipColor, 4);
              SetTutorialMessageFromFile(CommandColor, 5);
              SetTutorialMessageFromFile(StepColor, 6);

              //Condition
              bool startComplete = PrimaryPlanet.FgCrystalDeposits.Count == PrimaryPlanet.FgCrystalHarvesters.Count && PrimaryPlanet.FgEnergyCapsules.Count == PrimaryPlanet.FgMetalHarvesters.Count;
              bool allLinkPlanetScouted = true;
              // A LastScoutedGameSecond of 0 or less is taken as not scouted; the first such
              // neighbour ends the search.
              foreach (Planet planet in PrimaryPlanet.LinkedPlanets)
              {
                if (planet.LastScoutedGameSecond <= 0)
                {
                  allLinkPlanetScouted = false;
                  break;
                }
              }

              if (!startComplete || !allLinkPlanetScouted)
              {
                // While incomplete, on a pass where GameSecond is a multiple of 60 and the player
                // already has a harvester at home, one raider arrives through a wormhole; with a
                // cap of 1 none comes while player 1 already has a unit listed on the home planet.
                if (Game.Instance.GameSecond % 60 == 0)
                {
                  if (PrimaryPlanet.FgCrystalHarvesters.Count > 0 || PrimaryPlanet.FgMetalHarvesters.Count > 0)
                  {
                    AddRandomShipAtWormhole(PrimaryPlanet, 1, 1, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip);
                  }
                }
              }

              //End condition flush
              EndMessages((startComplete && allLinkPlanetScouted));
              break;
            case 4:
              // Names planets 1 and 10 in the text and passes from its first pass.
              FromFilePrefix = "Int_Intel1_";
              SetTutorialMessageFromFile(CommandColor, 1);
              SetTutorialMessage(Language.CurrentTutorialSteps.GetValue("Int_Intel1_2a") + GetPlanet(1).Name + Language.CurrentTutorialSteps.GetValue("Int_Intel1_2b"));
              SetTutorialMessage(CommandColor, Language.CurrentTutorialSteps.GetValue("Int_Intel1_3a") + GetPlanet(10).Name + Language.CurrentTutorialSteps.GetValue("Int_Intel1_3b"));
              SetTutorialMessageFromFile(StepColor, 4);

              //End condition flush
              EndMessages(true);

              // Raids go on after the text is posted: on a pass in every 80th game second one
              // raider comes in, capped at 2 player 1 units on the home planet.
              if (Game.Instance.GameSecond % 80 == 0)
              {
                AddRandomShipAtWormhole(PrimaryPlanet, 1, 2, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip);
              }
              break;
            case 5:
              // Counts local Turrets, MLRSTurrets and SniperTurrets on the home planet, cold
              // storage included, and needs 20 of them plus 3 TractorBeamTurrets. Example: 12 + 5
              // + 3 = 20 with 3 tractor beams passes; 19 does not.
              FromFilePrefix = "Int_Defense_";
              SetTutorialMessageFromFile(CommandColor, 1);
              SetTutorialMessageFromFile(2);
              SetTutorialMessageFromFile(TipColor, 3);
              SetTutorialMessageFromFile(4);
              SetTutorialMessageFromFile(TipColor, 5);
              SetTutorialMessageFromFile(CommandColor, 6);

              //Condition condition
              int int2Int = checked(GetAllShipsOfTypeFromPlanet(ForegroundObjectType.Turret, PrimaryPlanet, LocalPlayer.Number).Count + GetAllShipsOfTypeFromPlanet(ForegroundObjectType.MLRSTurret, PrimaryPlanet, LocalPlayer.Number).Count + GetAllShipsOfTypeFromPlanet(ForegroundObjectType.SniperTurret, PrimaryPlanet, LocalPlayer.Number).Count);
              bool completeInt5 = int2Int >= 20 && GetAllShipsOfTypeFromPlanet(ForegroundObjectType.TractorBeamTurret, PrimaryPlanet, LocalPlayer.Number).Count >= 3;

              //End condition flush
              EndMessages(completeInt5);

              if (Game.Instance.GameSecond % 80 == 0)
              {
                AddRandomShipAtWormhole(PrimaryPlanet, 1, 2, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip);
              }
              break;
            case 6:
              // Passes when player 0 controls planet 10.
              FromFilePrefix = "Int_Attack10_";
              SetTutorialMessage(CommandColor, Language.CurrentTutorialSteps.GetValue("Int_Attack10_1a") + GetPlanet(10).Name + Language.CurrentTutorialSteps.GetValue("Int_Attack10_1b"));
              SetTutorialMessageFromFile(StepColor, 2);
              SetTutorialMessageFromFile(TipColor, 3);
              SetTutorialMessage(StepColor, Language.CurrentTutorialSteps.GetValue("Int_Attack10_4a") + GetPlanet(10).Name + Language.CurrentTutorialSteps.GetValue("Int_Attack10_4b"));
              SetTutorialMessage(StepColor, Language.CurrentTutorialSteps.GetValue("Int_Attack10_5a") + GetPlanet(10).Name + Language.CurrentTutorialSteps.GetValue("Int_Attack10_5b"));

              //Condition condition
              bool completeInt6 = GetPlanet(10).ControllingPlayer == 0;

              // Raids on the home planet stop once planet 10 is held.
              if (!completeInt6 && Game.Instance.GameSecond % 80 == 0)
              {
                AddRandomShipAtWormhole(PrimaryPlanet, 1, 2, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip);
              }

              //End condition flush
              EndMessages(completeInt6);
              break;
            case 7:
              // Queues a wave of 40 Bombers only while IsProcessing is false and no wave is
              // pending, so later passes never add a second one; the step completes once
              // InboundWaves is empty again.
              if (!IsProcessing && Game.Instance.InboundWaves.Count == 0)
              {
                InboundWave wave = new InboundWave(1, 0, checked(Game.Instance.GameSecond + 240), 1);
                wave.Units.Add(ForegroundObjectType.Bomber, 40);
                Game.Instance.InboundWaves.Add(wave);
              }
              FromFilePrefix = "Int_IncWaveH_";
              SetTutorialMessageFromFile(CommandColor, 1);
              SetTutorialMessageFromFile(2);

              //Condition condition
              bool completeInt7 = Game.Instance.InboundWaves.Count == 0;

              if (!completeInt7 && Game.Instance.GameSecond % 80 == 0)
              {
                AddRandomShipAtWormhole(PrimaryPlanet, 1, 2, ForegroundObjectType.Fighter, ForegroundObjectType.SpaceTank, ForegroundObjectType.MissileShip);
              }

              //End condition flush
              EndMessages(completeInt7);
              break;
            case 8:
              // Builds every line from explicit keys, so FromFilePrefix keeps the previous step's
              // value. Passes when player 0 controls planet 6; until then raids come to both the
              // home planet and planet 6 every 60th game second, capped at 4 units each.
              SetTutorialMessage(CommandColor, Language.CurrentTutorialSteps.GetValue("Int_Attack6_1a") + GetPlanet(6).Name + Language.CurrentTutorialSteps.GetValue("Int_Attack6_1b"));
              SetTutorialMessage(StepColor, Language.CurrentTutorialSteps.GetValue("Int_Attack6_2a") + GetPlanet(6).Name + Language.CurrentTutorialSteps.GetValue("Int_Attack6_2b"));

              //Condition condition
              bool completeInt8 = GetPlanet(6).ControllingPlayer == 0;

              if (!completeInt8 && Game.Instance.GameSecond % 60 == 0)
              {
                AddRandomShipAtWormhole(PrimaryPlanet, 1, 4, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank);
                AddRandomShipAtWormhole(GetPlanet(6), 1, 4, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank);
              }

              //End condition flush
              EndMessages(completeInt8);
              break;
            // Passes when every planet linked to planet 6 has been scouted or is held by player 0;
            // a planet the player owns needs no scouting time.
            case 9:
              FromFilePrefix = "Int_Scout6_";
              SetTutorialMessageFromFile(1);
              SetTutorialMessageFromFile(CommandColor, 2);
              SetTutorialMessage(StepColor, Language.CurrentTutorialSteps.GetValue("Int_Scout6_3a") + GetPlanet(6).Name + Language.CurrentTutorialSteps.GetValue("Int_Scout6_3b") + GetPlanet(6).Name + Language.CurrentTutorialSteps.GetValue("Int_Scout6_3c"));
              SetTutorialMessageFromFile(CommandColor, 4);
              SetTutorialMessageFromFile(StepColor, 5);
              SetTutorialMessage(CommandColor, Language.CurrentTutorialSteps.GetValue("Int_Scout6_6a") + GetPlanet(6).Name + Language.CurrentTutorialSteps.GetValue("Int_Scout6_6b"));

              //Condition condition
              bool completeInt9 = true;
              foreach (Planet planet in GetPlanet(6).LinkedPlanets)
              {
                if (planet.LastScoutedGameSecond <= 0 && planet.ControllingPlayer != 0)
                {
                  completeInt9 = false;
                  break;
                }
              }

              if (Game.Instance.GameSecond % 60 == 0)
              {
                AddRandomShipAtWormhole(PrimaryPlanet, 1, 4, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank);
                AddRandomShipAtWormhole(GetPlanet(6), 1, 4, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank);
              }

              //End condition flush
              EndMessages(completeInt9);
              break;
            case 10:
              // Two waves, 40 Raptors and 40 SpaceTanks, are queued together only when none is
              // pending; the step waits until both are gone from InboundWaves.
              if (!IsProcessing && Game.Instance.InboundWaves.Count == 0)
              {
                InboundWave wave = new InboundWave(1, 6, checked(Game.Instance.GameSecond + 240), 1);
                wave.Units.Add(ForegroundObjectType.Raptor, 40);
                Game.Instance.InboundWaves.Add(wave);
                wave = new InboundWave(2, 6, checked(Game.Instance.GameSecond + 240), 1);
                wave.Units.Add(ForegroundObjectType.SpaceTank, 40);
                Game.Instance.InboundWaves.Add(wave);
              }
              FromFilePrefix = "Int_IncWaves6_";
              SetTutorialMessageFromFile(CommandColor, 1);
              SetTutorialMessageFromFile(2);

              //Condition condition
              bool completeInt10 = Game.Instance.InboundWaves.Count == 0;

              if (!completeInt10 && Game.Instance.GameSecond % 60 == 0)
              {
                AddRandomShipAtWormhole(PrimaryPlanet, 1, 4, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank);
                AddRandomShipAtWormhole(GetPlanet(6), 1, 4, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank);
              }

              //End condition flush
              EndMessages(completeInt10);
              break;
            case 11:
              // Needs player 0 to control planet 9 and no player 1 DataCenter to remain there,
              // cold storage included; taking the planet is not enough while the DataCenter from
              // post 2 stands.
              SetTutorialMessage(CommandColor, Language.CurrentTutorialSteps.GetValue("Int_Attack9_1a") + GetPlanet(9).Name + Language.CurrentTutorialSteps.GetValue("Int_Attack9_1b"));
              SetTutorialMessage(StepColor, Language.CurrentTutorialSteps.GetValue("Int_Attack9_2a") + GetPlanet(9).Name + Language.CurrentTutorialSteps.GetValue("Int_Attack9_2b") + GetPlanet(9).Name + Language.CurrentTutorialSteps.GetValue("Int_Attack9_2c"));

              //Condition condition
              bool completeInt11 = (GetPlanet(9).ControllingPlayer == 0 && GetAllShipsOfTypeFromPlanet(ForegroundObjectType.DataCenter, GetPlanet(9), 1).Count == 0);

              if (Game.Instance.GameSecond % 60 == 0)
              {
                AddRandomShipAtWormhole(PrimaryPlanet, 1, 4, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank);
                AddRandomShipAtWormhole(GetPlanet(6), 1, 4, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank);
              }

              //End condition flush
              EndMessages(completeInt11);
              break;
            case 12:
              // Queues 50 Fighters and 50 SpaceTanks under the same rule as step 10 and waits
              // until both waves are gone.
              if (!IsProcessing && Game.Instance.InboundWaves.Count == 0)
              {
                InboundWave wave = new InboundWave(1, 0, checked(Game.Instance.GameSecond + 240), 1);
                wave.Units.Add(ForegroundObjectType.Fighter, 50);
                Game.Instance.InboundWaves.Add(wave);
                wave = new InboundWave(2, 6, checked(Game.Instance.GameSecond + 240), 1);
                wave.Units.Add(ForegroundObjectType.SpaceTank, 50);
                Game.Instance.InboundWaves.Add(wave);
              }
              FromFilePrefix = "Int_IncWaves6H_";
              SetTutorialMessage(CommandColor, Language.CurrentTutorialSteps.GetValue("Int_IncWaves6H_1a") + GetPlanet(6).Name + Language.CurrentTutorialSteps.GetValue("Int_IncWaves6H_1b"));
              SetTutorialMessageFromFile(2);

              //Condition condition
              bool completeInt12 = Game.Instance.InboundWaves.Count == 0;

              if (!completeInt12 && Game.Instance.GameSecond % 60 == 0)
              {
                AddRandomShipAtWormhole(PrimaryPlanet, 1, 3, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank);
                AddRandomShipAtWormhole(GetPlanet(6), 1, 3, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank);
                // From this step on, raids also come through planet 9, using three unit types and
                // a cap of 4.
                AddRandomShipAtWormhole(GetPlanet(9), 1, 4, ForegroundObjectType.Spider, ForegroundObjectType.SpaceTank, ForegroundObjectType.Raptor);
              }

              //End condition flush
              EndMessages(completeInt12);
              break;
            case 13:
              // Passes when player 1 has no WarpGate left on planet 1, counting both FgPlayerUnits
              // and cold storage.
              FromFilePrefix = "Int_GateRaid1_";
              SetTutorialMessage(Language.CurrentTutorialSteps.GetValue("Int_GateRaid1_1a") + GetPlanet(1).Name + Language.CurrentTutorialSteps.GetValue("Int_GateRaid1_1b"));
              SetTutorialMessageFromFile(CommandColor, 2);
              SetTutorialMessage(StepColor, Language.CurrentTutorialSteps.GetValue("Int_GateRaid1_3a") + GetPlanet(1).Name + Language.CurrentTutorialSteps.GetValue("Int_GateRaid1_3b"));
              SetTutorialMessage(CommandColor, Language.CurrentTutorialSteps.GetValue("Int_GateRaid1_4a") + GetPlanet(1).Name + Language.CurrentTutorialSteps.GetValue("Int_GateRaid1_4b") + GetPlanet(1).Name + Language.CurrentTutorialSteps.GetValue("Int_GateRaid1_4c"));
              SetTutorialMessageFromFile(StepColor, 5);

              //Condition condition
              bool completeInt13 = GetAllShipsOfTypeFromPlanet(ForegroundObjectType.WarpGate, GetPlanet(1), 1).Count == 0;

              if (Game.Instance.GameSecond % 60 == 0)
              {
                AddRandomShipAtWormhole(PrimaryPlanet, 1, 3, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank);
                AddRandomShipAtWormhole(GetPlanet(6), 1, 3, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank);
                AddRandomShipAtWormhole(GetPlanet(9), 1, 4, ForegroundObjectType.Spider, ForegroundObjectType.SpaceTank, ForegroundObjectType.Raptor);
              }

              //End condition flush
              EndMessages(completeInt13);
              break;
            case 14:
              // Passes when every planet linked to planet 9 has been scouted or is held by player
              // 0; raids continue on each 60th game second.
              FromFilePrefix = "Int_Scout9_";
              SetTutorialMessageFromFile(CommandColor, 1);
              SetTutorialMessageFromFile(2);
              SetTutorialMessageFromFile(CommandColor, 3);
              SetTutorialMessageFromFile(4);
              SetTutorialMessage(CommandColor, Language.CurrentTutorialSteps.GetValue("Int_Scout9_5a") + GetPlanet(9).Name + Language.CurrentTutorialSteps.GetValue("Int_Scout9_5b"));

              //Condition condition
              bool completeInt14 = true;
              foreach (Planet planet in GetPlanet(9).LinkedPlanets)
              {
                if (planet.LastScoutedGameSecond <= 0 && planet.ControllingPlayer != 0)
                {
                  completeInt14 = false;
                  break;
                }
              }

              //End condition flush
              EndMessages(completeInt14);

              if (Game.Instance.GameSecond % 60 == 0)
              {
                AddRandomShipAtWormhole(PrimaryPlanet, 1, 1, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank);
                AddRandomShipAtWormhole(GetPlanet(6), 1, 3, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank);
                AddRandomShipAtWormhole(GetPlanet(9), 1, 4, ForegroundObjectType.Spider, ForegroundObjectType.SpaceTank, ForegroundObjectType.Raptor);
              }
              break;
            case 15:
              // Passes when every planet linked to planet 3 has been scouted or is held by player
              // 0.
              FromFilePrefix = "Int_Intel2_";
              SetTutorialMessageFromFile(CommandColor, 1);
              SetTutorialMessage(Language.CurrentTutorialSteps.GetValue("Int_Intel2_2a") + GetPlanet(2).Name + Language.CurrentTutorialSteps.GetValue("Int_Intel2_2b") + GetPlanet(3).Name + Language.CurrentTutorialSteps.GetValue("Int_Intel2_2c") + GetPlanet(3).Name + Language.CurrentTutorialSteps.GetValue("Int_Intel2_2d"));
              SetTutorialMessage(CommandColor, Language.CurrentTutorialSteps.GetValue("Int_Intel2_3a") + GetPlanet(3).Name + Language.CurrentTutorialSteps.GetValue("Int_Intel2_3b"));
              SetTutorialMessage(StepColor, Language.CurrentTutorialSteps.GetValue("Int_Intel2_4a") + GetPlanet(1).Name + Language.CurrentTutorialSteps.GetValue("Int_Intel2_4b"));
              SetTutorialMessage(CommandColor, Language.CurrentTutorialSteps.GetValue("Int_Intel2_5a") + GetPlanet(4).Name + Language.CurrentTutorialSteps.GetValue("Int_Intel2_5b") + GetPlanet(7).Name + Language.CurrentTutorialSteps.GetValue("Int_Intel2_5c"));
              SetTutorialMessageFromFile(StepColor, 6);

              //Condition condition
              bool completeInt15 = true;
              foreach (Planet planet in GetPlanet(3).LinkedPlanets)
              {
                if (planet.LastScoutedGameSecond <= 0 && planet.ControllingPlayer != 0)
                {
                  completeInt15 = false;
                  break;
                }
              }

              //End condition flush
              EndMessages(completeInt15);

              if (Game.Instance.GameSecond % 60 == 0)
              {
                AddRandomShipAtWormhole(PrimaryPlanet, 1, 1, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank);
                AddRandomShipAtWormhole(GetPlanet(6), 1, 3, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank);
                AddRandomShipAtWormhole(GetPlanet(9), 1, 4, ForegroundObjectType.Spider, ForegroundObjectType.SpaceTank, ForegroundObjectType.Raptor);
              }
              break;
            case 16:
              // Passes when player 1 has no IonCannonII on planet 3, which means the cannon placed
              // at that planet's post index 1 during setup is gone.
              FromFilePrefix = "Int_Attack3IC_";
              SetTutorialMessage(Language.CurrentTutorialSteps.GetValue("Int_Attack3IC_1a") + GetPlanet(3).Name + Language.CurrentTutorialSteps.GetValue("Int_Attack3IC_1b"));
              SetTutorialMessage(CommandColor, Language.CurrentTutorialSteps.GetValue("Int_Attack3IC_2a") + GetPlanet(9).Name + Language.CurrentTutorialSteps.GetValue("Int_Attack3IC_2b"));
              SetTutorialMessageFromFile(StepColor, 3);
              SetTutorialMessage(CommandColor, Language.CurrentTutorialSteps.GetValue("Int_Attack3IC_4a") + GetPlanet(3).Name + Language.CurrentTutorialSteps.GetValue("Int_Attack3IC_4b") + GetPlanet(3).Name + Language.CurrentTutorialSteps.GetValue("Int_Attack3IC_4c"));
              SetTutorialMessage(StepColor, Language.CurrentTutorialSteps.GetValue("Int_Attack3IC_5a") + GetPlanet(9).Name + Language.CurrentTutorialSteps.GetValue("Int_Attack3IC_5b") + GetPlanet(3).Name + Language.CurrentTutorialSteps.GetValue("Int_Attack3IC_5c"));

              //Condition condition
              bool completeInt16 = GetAllShipsOfTypeFromPlanet(ForegroundObjectType.IonCannonII, GetPlanet(3), 1).Count == 0;

              if (Game.Instance.GameSecond % 60 == 0)
              {
                AddRandomShipAtWormhole(PrimaryPlanet, 1, 1, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank);
                AddRandomShipAtWormhole(GetPlanet(6), 1, 3, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank);
                AddRandomShipAtWormhole(GetPlanet(9), 1, 4, ForegroundObjectType.Spider, ForegroundObjectType.SpaceTank, ForegroundObjectType.Raptor);
              }

              //End condition flush
              EndMessages(completeInt16);
              break;
            case 17:
              // Passes once the local player has a ScienceLab on planet 3, or, failing that, a
              // ScienceLabII there.
              FromFilePrefix = "Int_Knowl3_";
              SetTutorialMessage(Language.CurrentTutorialSteps.GetValue("Int_Knowl3_1a") + GetPlanet(3).Name + Language.CurrentTutorialSteps.GetValue("Int_Knowl3_1b") + GetPlanet(3).Name + Language.CurrentTutorialSteps.GetValue("Int_Knowl3_1c"));
              SetTutorialMessageFromFile(CommandColor, 2);
              SetTutorialMessage(StepColor, Language.CurrentTutorialSteps.GetValue("Int_Knowl3_3a") + GetPlanet(3).Name + Language.CurrentTutorialSteps.GetValue("Int_Knowl3_3b") + GetPlanet(9).Name + Language.CurrentTutorialSteps.GetValue("Int_Knowl3_3c") + GetPlanet(3).Name + Language.CurrentTutorialSteps.GetValue("Int_Knowl3_3d"));

              //Condition condition
              bool completeInt17 = GetAllShipsOfTypeFromPlanet(ForegroundObjectType.ScienceLab, GetPlanet(3), LocalPlayer.Number).Count >= 1;
              if (!completeInt17)
                completeInt17 = GetAllShipsOfTypeFromPlanet(ForegroundObjectType.ScienceLabII, GetPlanet(3), LocalPlayer.Number).Count >= 1;

              if (Game.Instance.GameSecond % 60 == 0)
              {
                AddRandomShipAtWormhole(PrimaryPlanet, 1, 1, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank);
                AddRandomShipAtWormhole(GetPlanet(6), 1, 3, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank);
                AddRandomShipAtWormhole(GetPlanet(9), 1, 4, ForegroundObjectType.Spider, ForegroundObjectType.SpaceTank, ForegroundObjectType.Raptor);
              }

              //End condition flush
              EndMessages(completeInt17);
              break;
            // Passes when player 0 controls planet 4; from here raids also come through planet 4.
            case 18:
              SetTutorialMessage(Language.CurrentTutorialSteps.GetValue("Int_Attack4_1a") + GetPlanet(7).Name + Language.CurrentTutorialSteps.GetValue("Int_Attack4_1b") + GetPlanet(4).Name + Language.CurrentTutorialSteps.GetValue("Int_Attack4_1c"));
              SetTutorialMessage(CommandColor, Language.CurrentTutorialSteps.GetValue("Int_Attack4_2a") + GetPlanet(3).Name + Language.CurrentTutorialSteps.GetValue("Int_Attack4_2b") + GetPlanet(4).Name + Language.CurrentTutorialSteps.GetValue("Int_Attack4_2c"));
              SetTutorialMessage(StepColor, Language.CurrentTutorialSteps.GetValue("Int_Attack4_3a") + GetPlanet(3).Name + Language.CurrentTutorialSteps.GetValue("Int_Attack4_3b") + GetPlanet(4).Name + Language.CurrentTutorialSteps.GetValue("Int_Attack4_3c"));
              SetTutorialMessage(CommandColor, Language.CurrentTutorialSteps.GetValue("Int_Attack4_4a") + GetPlanet(4).Name + Language.CurrentTutorialSteps.GetValue("Int_Attack4_4b") + GetPlanet(9).Name + Language.CurrentTutorialSteps.GetValue("Int_Attack4_4c"));

              //Condition condition
              bool completeInt18 = (GetPlanet(4).ControllingPlayer == 0);

              //End condition flush
              EndMessages(completeInt18);

              if (Game.Instance.GameSecond % 60 == 0)
              {
                AddRandomShipAtWormhole(PrimaryPlanet, 1, 1, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank);
                AddRandomShipAtWormhole(GetPlanet(4), 1, 4, ForegroundObjectType.Spider, ForegroundObjectType.SpaceTank, ForegroundObjectType.Raptor);
                AddRandomShipAtWormhole(GetPlanet(6), 1, 3, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank);
                AddRandomShipAtWormhole(GetPlanet(9), 1, 4, ForegroundObjectType.Spider, ForegroundObjectType.SpaceTank, ForegroundObjectType.Raptor);
              }
              break;
            case 19:
              //Slow AI a little
              Game.Instance.players[1].AITechLevel = 2;
              // AITechLevel for player 1 is set to 2 on every pass of this step. Two waves of 100
              // units, MissileShipIIs and FighterIIs, are queued only when none is pending, and
              // the step waits until both are gone.
              if (!IsProcessing && Game.Instance.InboundWaves.Count == 0)
              {
                InboundWave wave = new InboundWave(3, 4, checked(Game.Instance.GameSecond + 240), 1);
                wave.Units.Add(ForegroundObjectType.MissileShipII, 100);
                Game.Instance.InboundWaves.Add(wave);
                wave = new InboundWave(3, 9, checked(Game.Instance.GameSecond + 240), 1);
                wave.Units.Add(ForegroundObjectType.FighterII, 100);
                Game.Instance.InboundWaves.Add(wave);
              }
              FromFilePrefix = "Int_IncWaves49_";
              SetTutorialMessage(CommandColor, Language.CurrentTutorialSteps.GetValue("Int_IncWaves49_1a") + GetPlanet(9).Name + Language.CurrentTutorialSteps.GetValue("Int_IncWaves49_1b") + GetPlanet(4).Name + Language.CurrentTutorialSteps.GetValue("Int_IncWaves49_1c"));
              SetTutorialMessageFromFile(2);
              SetTutorialMessageFromFile(StepColor, 3);

              //Condition condition
              bool completeInt19 = Game.Instance.InboundWaves.Count == 0;

              if (!completeInt19 && Game.Instance.GameSecond % 60 == 0)
              {
                AddRandomShipAtWormhole(PrimaryPlanet, 1, 1, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank);
                AddRandomShipAtWormhole(GetPlanet(4), 1, 4, ForegroundObjectType.Spider, ForegroundObjectType.SpaceTank, ForegroundObjectType.Raptor);
                AddRandomShipAtWormhole(GetPlanet(6), 1, 3, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank);
                AddRandomShipAtWormhole(GetPlanet(9), 1, 4, ForegroundObjectType.Spider, ForegroundObjectType.SpaceTank, ForegroundObjectType.Raptor);
              }

              //End condition flush
              EndMessages(completeInt19);
              break;
            case 20:
              // Reminds the player to scout what remains and waits on the check below.
              FromFilePrefix = "Int_ScoutRem_";
              SetTutorialMessageFromFile(CommandColor, 1);
              SetTutorialMessageFromFile(StepColor, 2);
              SetTutorialMessage(CommandColor, Language.CurrentTutorialSteps.GetValue("Int_ScoutRem_3a") + GetPlanet(3).Name + Language.CurrentTutorialSteps.GetValue("Int_ScoutRem_3b") + GetPlanet(4).Name + Language.CurrentTutorialSteps.GetValue("Int_ScoutRem_3c") + GetPlanet(4).Name + Language.CurrentTutorialSteps.GetValue("Int_ScoutRem_3d"));

              //Condition condition
              bool completeInt20 = true;
              // Covers the whole galaxy: every planet must be scouted or owned by player 0, planet
              // 8 included.
              foreach (Planet planet in Game.Instance.planets)
              {
                if (planet.LastScoutedGameSecond <= 0 && planet.ControllingPlayer != 0)
                {
                  completeInt20 = false;
                  break;
                }
              }

              //End condition flush
              EndMessages(completeInt20);

              if (Game.Instance.GameSecond % 60 == 0)
              {
                AddRandomShipAtWormhole(PrimaryPlanet, 1, 1, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank);
                AddRandomShipAtWormhole(GetPlanet(4), 1, 4, ForegroundObjectType.Spider, ForegroundObjectType.SpaceTank, ForegroundObjectType.Raptor);
                AddRandomShipAtWormhole(GetPlanet(6), 1, 3, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank);
                AddRandomShipAtWormhole(GetPlanet(9), 1, 4, ForegroundObjectType.Spider, ForegroundObjectType.SpaceTank, ForegroundObjectType.Raptor);
              }

              break;
            case 21:
              // Passes when player 0 controls planet 5; raids keep coming through planets 0, 4, 6
              // and 9.
              FromFilePrefix = "Int_Attack5_";
              SetTutorialMessage(Language.CurrentTutorialSteps.GetValue("Int_Attack5_1a") + GetPlanet(8).Name + Language.CurrentTutorialSteps.GetValue("Int_Attack5_1b") + GetPlanet(5).Name + Language.CurrentTutorialSteps.GetValue("Int_Attack5_1c"));
              SetTutorialMessage(CommandColor, Language.CurrentTutorialSteps.GetValue("Int_Attack5_2a") + GetPlanet(5).Name + Language.CurrentTutorialSteps.GetValue("Int_Attack5_2b"));
              SetTutorialMessageFromFile(StepColor, 3);

              //Condition condition
              bool completeInt21 = (GetPlanet(5).ControllingPlayer == 0);

              //End condition flush
              EndMessages(completeInt21);

              if (Game.Instance.GameSecond % 60 == 0)
              {
                AddRandomShipAtWormhole(PrimaryPlanet, 1, 1, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank);
                AddRandomShipAtWormhole(GetPlanet(4), 1, 4, ForegroundObjectType.Spider, ForegroundObjectType.SpaceTank, ForegroundObjectType.Raptor);
                AddRandomShipAtWormhole(GetPlanet(6), 1, 3, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank);
                AddRandomShipAtWormhole(GetPlanet(9), 1, 4, ForegroundObjectType.Spider, ForegroundObjectType.SpaceTank, ForegroundObjectType.Raptor);
              }
              break;
            case 22:
              // Text only; complete from its first pass while raids continue.
              FromFilePrefix = "Int_About_";
              SetTutorialMessage(CommandColor, Language.CurrentTutorialSteps.GetValue("Int_About_1a") + GetPlanet(5).Name + Language.CurrentTutorialSteps.GetValue("Int_About_1b"));
              SetTutorialMessage(Language.CurrentTutorialSteps.GetValue("Int_About_2a") + GetPlanet(9).Name + Language.CurrentTutorialSteps.GetValue("Int_About_2b") + GetPlanet(3).Name + Language.CurrentTutorialSteps.GetValue("Int_About_2c"));
              SetTutorialMessage(CommandColor, Language.CurrentTutorialSteps.GetValue("Int_About_3a") + GetPlanet(5).Name + Language.CurrentTutorialSteps.GetValue("Int_About_3b"));
              SetTutorialMessageFromFile(StepColor, 4);
              SetTutorialMessage(CommandColor, Language.CurrentTutorialSteps.GetValue("Int_About_5a") + GetPlanet(5).Name + Language.CurrentTutorialSteps.GetValue("Int_About_5b"));
              SetTutorialMessageFromFile(StepColor, 6);

              //End condition flush
              EndMessages(true);

              if (Game.Instance.GameSecond % 60 == 0)
              {
                AddRandomShipAtWormhole(PrimaryPlanet, 1, 1, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank);
                AddRandomShipAtWormhole(GetPlanet(4), 1, 4, ForegroundObjectType.Spider, ForegroundObjectType.SpaceTank, ForegroundObjectType.Raptor);
                AddRandomShipAtWormhole(GetPlanet(6), 1, 3, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank);
                AddRandomShipAtWormhole(GetPlanet(9), 1, 4, ForegroundObjectType.Spider, ForegroundObjectType.SpaceTank, ForegroundObjectType.Raptor);
              }
              break;
            case 23:
              // Uses <= 0, so planet 8 counts as done once player 0 holds it or nobody does (a
              // negative ControllingPlayer), unlike the == 0 checks elsewhere.
              SetTutorialMessage(CommandColor, Language.CurrentTutorialSteps.GetValue("Int_AttackH_1a") + GetPlanet(8).Name + Language.CurrentTutorialSteps.GetValue("Int_AttackH_1b"));
              SetTutorialMessage(Language.CurrentTutorialSteps.GetValue("Int_AttackH_2a") + GetPlanet(7).Name + Language.CurrentTutorialSteps.GetValue("Int_AttackH_2b"));

              //Condition condition
              bool completeInt23 = (GetPlanet(8).ControllingPlayer <= 0);

              //End condition flush
              EndMessages(completeInt23);

              if (Game.Instance.GameSecond % 60 == 0)
              {
                AddRandomShipAtWormhole(PrimaryPlanet, 1, 1, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank);
                AddRandomShipAtWormhole(GetPlanet(4), 1, 4, ForegroundObjectType.Spider, ForegroundObjectType.SpaceTank, ForegroundObjectType.Raptor);
                AddRandomShipAtWormhole(GetPlanet(6), 1, 3, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank);
                AddRandomShipAtWormhole(GetPlanet(9), 1, 4, ForegroundObjectType.Spider, ForegroundObjectType.SpaceTank, ForegroundObjectType.Raptor);
              }

              break;
            case 24:
              // Closing text for the fourth tutorial; complete from its first pass.
              FromFilePrefix = "Int_Closing_";
              SetTutorialMessageFromFile(CommandColor, 1);
              SetTutorialMessageFromFile(2);

              //End condition flush
              EndMessages(true);
              break;
            default:
              // Any step index past 24 ends tutorial 3 at once.
              IsComplete = true;
              break;
          }
          break;
      }
    }
    /// <summary>
    /// Static scratch list shared by every instance: each AddRandom… helper clears it, fills it and
    /// spawns from it within one call, so two of those calls must not be interleaved.
    /// </summary>
    private static List<ForegroundObjectType> randomTypes = new List<ForegroundObjectType>();
    /// <summary>
    /// Static scratch list for AddRandomShipAtWormhole, cleared on each call.
    /// </summary>
    private static List<OtherObject> validWormholes = new List<OtherObject>();

    #region Helper methods
    /// <summary>
    /// Resolved once from Game.Instance.LocalPlayerNumber and cached; a later change of that number
    /// is not seen by this step.
    /// </summary>
    public Player LocalPlayer
    {
      get
      {
        if (localPlayer == null)
        {
          localPlayer = Game.Instance.players[Game.Instance.LocalPlayerNumber];
        }
        return localPlayer;
      }
    }
    /// <summary>
    /// Always position 0 of Game.Instance.planets, cached on first read.
    /// </summary>
    public Planet PrimaryPlanet{
      get
      {
        if (primaryPlanet == null)
        {
          primaryPlanet = Game.Instance.planets[0];
        }
        return primaryPlanet;
      }
    }
    /// <summary>
    /// Uncached lookup by list position. The tutorial 3 scripts pass the same numbers they switch
    /// on in setup, which refer to the same planets only when a planet's PlanetNumber equals its
    /// index.
    /// </summary>
    public Planet GetPlanet(int PlanetNumber)
    {
      return Game.Instance.planets[PlanetNumber];
    }
    /// <summary>
    /// Cached on first read: TutorialLevel 0 gives planets[1], any other level planets[8]. Changing
    /// TutorialLevel after that first read has no effect.
    /// </summary>
    public Planet EnemyPlanet{
	    get
	    {
        if (enemyPlanet == null)
        {
          if (TutorialLevel == 0){
		        enemyPlanet = Game.Instance.planets[1];
          }else{
		        enemyPlanet = Game.Instance.planets[8];
          }
        }
		    return enemyPlanet;
      }
    }
    /// <summary>
    /// Always position 2 of Game.Instance.planets, cached on first read.
    /// </summary>
    public Planet PlanetToTake{
      get
      {
        if (planetToTake == null)
        {
          planetToTake = Game.Instance.planets[2];
        }
        return planetToTake;
      }
    }
    /// <summary>
    /// Ends a pass: stores the condition in IsWaitingForEnterKey, removes any earlier status line
    /// tagged "E", and posts a new one with the "All_Cmplt" text in light green or "All_Incmplt" in
    /// light salmon. The "E" tag gets past the HasSetMessage filter, so this line is replaced on
    /// every pass while the body lines stay as first posted.
    /// </summary>
    public void EndMessages(bool AreConditionsComplete)
    {
      IsWaitingForEnterKey = AreConditionsComplete;
      for (int a = 0; a < LocalPlayer.Messages.Count; a = checked( a + 1))
      {
        // Removing at a and then stepping a back by one makes the loop look at the same index
        // again, which now holds the next line. Example: [M, E, E] removes index 1, checks index 1
        // again, removes it, and leaves [M].
        if (LocalPlayer.Messages[a].Descriptor == "E")
        {
          LocalPlayer.Messages.RemoveAt(a);
          a = checked(a - 1);
        }
      }

      if (AreConditionsComplete)
      {
        SetTutorialMessage("E", Configuration.ColorLightGreen, Language.CurrentTutorialSteps.GetValue("All_Cmplt"));
      }
      else
      {
        SetTutorialMessage("E", Configuration.ColorLightSalmon, Language.CurrentTutorialSteps.GetValue("All_Incmplt"));
      }

      this.HasSetMessage = true;//Prevent new messages from being set below E
    }
    /// <summary>
    /// Plain white body line; Index is appended to FromFilePrefix to form the lookup key.
    /// </summary>
    public void SetTutorialMessageFromFile(int Index)
    {
      SetTutorialMessageFromFile("M", Configuration.ColorWhite, Index);
    }
    /// <summary>
    /// Body line in color C.
    /// </summary>
    public void SetTutorialMessageFromFile(int C, int Index)
    {
      SetTutorialMessageFromFile("M", C, Index);
    }
    /// <summary>
    /// Skips the lookup entirely once HasSetMessage is set, unless the descriptor is "E". Example:
    /// prefix "Int_Start_" with Index 4 reads key "Int_Start_4" from Language.CurrentTutorialSteps.
    /// </summary>
    public void SetTutorialMessageFromFile(string Descriptor, int C, int Index)
    {
      if (HasSetMessage && Descriptor != "E")
        return;

      SetTutorialMessage(Descriptor, C, Language.CurrentTutorialSteps.GetValue(FromFilePrefix + Index));
    }

    /// <summary>
    /// White body line from text the caller has already assembled, such as looked-up halves joined
    /// around a planet name.
    /// </summary>
    public void SetTutorialMessage(string Text)
    {
      SetTutorialMessage("M", Configuration.ColorWhite, Text);
    }
    public void SetTutorialMessage(int C, string Text)
    {
      SetTutorialMessage("M", C, Text);
    }
    /// <summary>
    /// Final step for every message helper. Each line becomes a TextLine in the ChatText font,
    /// color C on dark slate blue. IsDisplayUntilSet with DisplayUntil 300 days ahead keeps it
    /// showing, so a line only goes away when it is removed from Messages, as EndMessages does for
    /// "E" lines.
    /// </summary>
    public void SetTutorialMessage(string Descriptor, int C, string Text)
    {
      if (HasSetMessage && Descriptor != "E")
        return;

      TextLine l = new TextLine(Descriptor, Text, FontType.ChatText, C, Configuration.ColorDarkSlateBlue, Game.Instance.renderer);
      l.IsDisplayUntilSet = true;
      l.DisplayUntil = DateTime.Now.AddDays(300);
      LocalPlayer.Messages.Add(l);
    }

    //NPC Manipulation
    public void RemoveAllExistingShips()
    {
      // For each planet, shipsToKeep is both the number of units kept and the index of the next
      // unit to examine. A unit whose ShipType is Command_Station is kept and the index moves on;
      // any other unit is removed and the same index is examined again. The loop only ends if
      // RemoveFgObject takes the unit out of FgPlayerUnits. Units of every player are affected.
      foreach (Planet planet in Game.Instance.planets)
      {
        int shipsToKeep = 0;
        ForegroundObject FG = null;

        while (planet.FgPlayerUnits.Count > shipsToKeep)
        {
          FG = (ForegroundObject)planet.FgPlayerUnits[shipsToKeep];

          if (FG.UnitData.ShipType == ShipType.Command_Station)
          {
            shipsToKeep = checked(shipsToKeep + 1);
          }
          else
          {
            Game.Instance.RemoveFgObject(FG, false);
          }
        }
      }
    }
    public void RemoveAllShipsOfType(ForegroundObjectType Type)
    {
      // Same walk as RemoveAllExistingShips, but keeps everything except units whose Type equals
      // the given type, whatever their owner.
      foreach (Planet planet in Game.Instance.planets)
      {
        int shipsToKeep = 0;
        ForegroundObject FG = null;

        while (planet.FgPlayerUnits.Count > shipsToKeep)
        {
          FG = (ForegroundObject)planet.FgPlayerUnits[shipsToKeep];

          if (FG.Type != Type)
          {
            shipsToKeep = checked(shipsToKeep + 1);
          }
          else
          {
            Game.Instance.RemoveFgObject(FG, false);
          }
        }
      }
    }
    /// <summary>
    /// Places one unit through Game.Instance.AddFgObject, with a new number from
    /// GetNextFGObjectNumber and the same fixed flags and ActionStatus.Normal as every other spawn
    /// in this class; the result is returned as is.
    /// </summary>
    public ForegroundObject AddShip(int X, int Y, Planet P, ForegroundObjectType Type, int PlayerNumber)
    {
      ForegroundObject ship = Game.Instance.AddFgObject(Game.Instance.GetNextFGObjectNumber(), X, Y, P, Type, PlayerNumber, false, false, false, false, false, true, true, ActionStatus.Normal);

      return ship;
    }
    /// <summary>
    /// Spawns at another unit's centre and on that unit's CurrentPlanet, so the planet always
    /// follows the anchor.
    /// </summary>
    public ForegroundObject AddShipAtShip(ForegroundObject AtShip, ForegroundObjectType Type, int PlayerNumber)
    {
      ForegroundObject ship = Game.Instance.AddFgObject(Game.Instance.GetNextFGObjectNumber(), AtShip.LocationCenter.X, AtShip.LocationCenter.Y, AtShip.CurrentPlanet, Type, PlayerNumber, false, false, false, false, false, true, true, ActionStatus.Normal);

      return ship;
    }
    /// <summary>
    /// Same as the unit version, anchored on a non-unit object such as a wormhole or resource spot.
    /// </summary>
    public ForegroundObject AddShipAtShip(OtherObject AtObject, ForegroundObjectType Type, int PlayerNumber)
    {
      ForegroundObject ship = Game.Instance.AddFgObject(Game.Instance.GetNextFGObjectNumber(), AtObject.LocationCenter.X, AtObject.LocationCenter.Y, AtObject.CurrentPlanet, Type, PlayerNumber, false, false, false, false, false, true, true, ActionStatus.Normal);

      return ship;
    }
    /// <summary>
    /// Like AddShip, but a unit that comes back is set to guard ObjectToGuard through
    /// SetGuardingObject. A null result skips that call; a null ObjectToGuard is passed on as it
    /// is.
    /// </summary>
    public ForegroundObject AddGuardingShip(int X, int Y, Planet P, ForegroundObjectType Type, int PlayerNumber, ForegroundObject ObjectToGuard)
    {
      ForegroundObject ship = Game.Instance.AddFgObject(Game.Instance.GetNextFGObjectNumber(), X, Y, P, Type, PlayerNumber, false, false, false, false, false, true, true, ActionStatus.Normal);

      if (ship != null)
      {
        ship.SetGuardingObject(ObjectToGuard);
      }

      return ship;
    }
    /// <summary>
    /// Puts an MLRSTurretRemains owned by the local player at (0,0) on P; tutorial 0 calls this for
    /// EnemyPlanet during setup.
    /// </summary>
    public void RevealPlanet(Planet P)
    {
      AddShip(0, 0, P, ForegroundObjectType.MLRSTurretRemains, Game.Instance.LocalPlayerNumber);
    }

    //Status Checks
    public List<ForegroundObject> GetSelectedShips()
    {
      // Searches only the planet currently in view, and counts units of any owner whose IsSelected
      // is set.
      List<ForegroundObject> ToReturn = new List<ForegroundObject>();
      Planet CurrPlan = Game.Instance.CurrentPlanet;
      foreach (ForegroundObject U in CurrPlan.FgPlayerUnits)
      {
        if (U.IsSelected)
        {
          ToReturn.Add(U);
        }
      }
      return ToReturn;
    }
    public bool IsTypeSelected(ForegroundObjectType Type)
    {
      List<ForegroundObject> Selected = GetSelectedShips();
      foreach (ForegroundObject U in Selected)
      {
        if (U.Type == Type)
          return true;
      }
      return false;
    }
    public List<ForegroundObject> GetMovingShips()
    {
      // Local units on the planet in view whose DestinationPoint is not empty by Mat.IsPointEmpty;
      // a unit with no pending destination is left out.
      List<ForegroundObject> ToReturn = new List<ForegroundObject>();
      Planet CurrPlan = Game.Instance.CurrentPlanet;
      foreach (ForegroundObject U in CurrPlan.FgPlayerUnits)
      {
        if (U.PlayerNumber == LocalPlayer.Number && !Mat.IsPointEmpty(U.DestinationPoint))
        {
          ToReturn.Add(U);
        }
      }
      return ToReturn;
    }
    public bool IsTypeMoving(ForegroundObjectType Type)
    {
      List<ForegroundObject> Moving = GetMovingShips();
      foreach (ForegroundObject U in Moving)
      {
        if (U.Type == Type)
          return true;
      }
      return false;
    }
    public List<ForegroundObject> GetShipsWithWormholeTravelPath()
    {
      // Local units on the planet in view that hold at least one Wormhole command anywhere in
      // CurrentCommands; the break adds each unit once even if it has several.
      List<ForegroundObject> ToReturn = new List<ForegroundObject>();
      Planet CurrPlan = Game.Instance.CurrentPlanet;
      foreach (ForegroundObject U in CurrPlan.FgPlayerUnits)
      {
        if (U.PlayerNumber == LocalPlayer.Number)
        {
          if (U.CurrentCommands != null && U.CurrentCommands.Count > 0)
          {
            foreach(UnitCommand Command in U.CurrentCommands)
            {
              if (Command.Type == UnitCommandType.Wormhole)
              {
                ToReturn.Add(U);
                break;
              }
            }
          }
        }
      }
      return ToReturn;
    }
    public bool IsTypeMovingToPlanet(ForegroundObjectType Type, Planet P)
    {
      // Filters the wormhole travellers on the planet in view by type, then looks for a Wormhole
      // command whose TargetPlanet is P, wherever that command sits in the list.
      List<ForegroundObject> Moving = GetShipsWithWormholeTravelPath();
      foreach (ForegroundObject U in Moving)
      {
        if (U.Type == Type)
        {
          if (U.CurrentCommands != null && U.CurrentCommands.Count > 0)
          {
            foreach(UnitCommand Command in U.CurrentCommands)
            {
              if (Command.Type == UnitCommandType.Wormhole && Command.TargetPlanet == P)
                return true;
            }
          }
        }
      }
      return false;
    }
    public bool IsTypeOnPlanet(ForegroundObjectType Type, Planet P)
    {
      // Reads P's own unit list, so the planet in view does not matter here.
      foreach (ForegroundObject U in P.FgPlayerUnits)
      {
        if (U.PlayerNumber == LocalPlayer.Number && U.Type == Type)
          return true;
      }
      return false;
    }
    public ForegroundObject GetShipOfTypeFromAnyPlanet(ForegroundObjectType Type)
    {
      // Returns the first match in planet order, then list order, or null when the local player
      // has none.
      foreach (Planet p in Game.Instance.planets)
      {
        foreach (ForegroundObject U in p.FgPlayerUnits)
        {
          if (U.PlayerNumber == LocalPlayer.Number && U.Type == Type)
            return U;
        }
      }
      return null;
    }
    public List<ForegroundObject> GetAllShipsOfTypeFromAnyPlanet(ForegroundObjectType Type)
    {
      // Searches FgPlayerUnits on every planet but not cold storage, unlike
      // GetAllShipsOfTypeFromPlanet.
      List<ForegroundObject> toReturn = new List<ForegroundObject>();
      foreach (Planet p in Game.Instance.planets)
      {
        foreach (ForegroundObject U in p.FgPlayerUnits)
        {
          if (U.PlayerNumber == LocalPlayer.Number && U.Type == Type)
            toReturn.Add(U);
        }
      }
      return toReturn;
    }
    public List<ForegroundObject> GetAllShipsOfTypeFromPlanet(ForegroundObjectType Type, Planet p, int PlayerNumber)
    {
      // Takes an explicit player, which lets tutorial 3 count player 1 structures; cold-storage
      // units are added after the live ones.
      List<ForegroundObject> toReturn = new List<ForegroundObject>();
      foreach (ForegroundObject U in p.FgPlayerUnits)
      {
        if (U.PlayerNumber == PlayerNumber && U.Type == Type)
          toReturn.Add(U);
      }
      foreach (ForegroundObject U in p.FgColdStorageUnits)
      {
        if (U.PlayerNumber == PlayerNumber && U.Type == Type)
          toReturn.Add(U);
      }
      return toReturn;
    }
    public List<ForegroundObject> GetAllShipsOfTypeFromAnyPlanetWithWormholePath(ForegroundObjectType Type)
    {
      // All planets, local units of the given type holding at least one Wormhole command; tutorial
      // 1 step 9 uses it to detect labs in transit.
      List<ForegroundObject> toReturn = new List<ForegroundObject>();
      foreach (Planet p2 in Game.Instance.planets)
      {
        foreach (ForegroundObject U in p2.FgPlayerUnits)
        {
          if (U.PlayerNumber == LocalPlayer.Number && U.Type == Type)
          {
            if (U.CurrentCommands != null && U.CurrentCommands.Count > 0)
            {
              foreach(UnitCommand Command in U.CurrentCommands)
              {
                if (Command.Type == UnitCommandType.Wormhole)
                {
                  toReturn.Add(U);
                  break;
                }
              }
            }
          }
        }
      }
      return toReturn;
    }

    //Some other useful methods
    public ZenmevelPoint FindWormholeLocationIn(Planet ToPlanet, Planet FromPlanet)
    {
      // Returns the centre of the wormhole on ToPlanet whose WormholeEndpoint is FromPlanet. With
      // no such link it returns (0,0), which callers then use like any other point.
      foreach (OtherObject OO in ToPlanet.FgWormholes)
      {
        if (OO.WormholeEndpoint == FromPlanet)
        {
          return OO.LocationCenter;
        }
      }
      return ZenmevelPoint.Create(0, 0);
    }

    /// <summary>
    /// Places posts for PlayerNumber on P's resource spots that are not wormholes, in FgResources
    /// order, one per spot, stopping at NumberCommandPosts. With one type given it is used
    /// directly; otherwise each post draws its type with MapRandom.Next(0, length). Example: 8
    /// requested on a planet with 5 such spots gives 5 posts.
    /// </summary>
    public void AddCommandPosts(Planet P, int NumberCommandPosts, int PlayerNumber, MersenneTwister MapRandom, params ForegroundObjectType[] CommandPostTypes)
    {
      int commNumber = 0;
      foreach (OtherObject OO in P.FgResources)
      {
        if (!OO.IsWormhole)
        {
          Game.Instance.AddFgObject(Game.Instance.GetNextFGObjectNumber(), OO.LocationCenter.X, OO.LocationCenter.Y, P, CommandPostTypes.Length == 1 ? CommandPostTypes[0] : CommandPostTypes[MapRandom.Next(0, CommandPostTypes.Length)], PlayerNumber, false, false, false, false, false, true, true, ActionStatus.Normal);
          commNumber = checked(commNumber + 1);
          if (commNumber >= NumberCommandPosts)
            break;
        }
      }
    }
    /// <summary>
    /// List overload, identical apart from taking the types as a List; planets 7 and 8 use it with
    /// a buy category's SubTypes.
    /// </summary>
    public void AddCommandPosts(Planet P, int NumberCommandPosts, int PlayerNumber, MersenneTwister MapRandom, List<ForegroundObjectType> CommandPostTypes)
    {
      int commNumber = 0;
      foreach (OtherObject OO in P.FgResources)
      {
        if (!OO.IsWormhole)
        {
          Game.Instance.AddFgObject(Game.Instance.GetNextFGObjectNumber(), OO.LocationCenter.X, OO.LocationCenter.Y, P, CommandPostTypes.Count == 1 ? CommandPostTypes[0] : CommandPostTypes[MapRandom.Next(0, CommandPostTypes.Count)], PlayerNumber, false, false, false, false, false, true, true, ActionStatus.Normal);
          commNumber = checked(commNumber + 1);
          if (commNumber >= NumberCommandPosts)
            break;
        }
      }
    }
    /// <summary>
    /// For each entry in Types, draws a count with MapRandom.Next(Min, Max) and adds that many
    /// copies to randomTypes, shuffles the list three times, then spawns each entry as a guard of
    /// ToGuard at its centre. A null ToGuard returns before any draw. Example: Types (Fighter,
    /// Bomber) drawing 17 and 20 give 37 shuffled spawns.
    /// </summary>
    public void AddRandomNumberOfShips(ForegroundObject ToGuard, int PlayerNumber, MersenneTwister MapRandom, int Min, int Max, params ForegroundObjectType[] Types)
    {
      if (ToGuard == null)
        return;

      randomTypes.Clear();

      int numOfType = 0;
      foreach (ForegroundObjectType type in Types)
      {
        numOfType = MapRandom.Next(Min, Max);
        for (; numOfType > 0; numOfType = checked(numOfType - 1))
        {
          randomTypes.Add(type);
        }
      }

      //Reorganize for a better sounding mix
      Configuration.Randomize(randomTypes, MapRandom);
      Configuration.Randomize(randomTypes, MapRandom);
      Configuration.Randomize(randomTypes, MapRandom);

      foreach(ForegroundObjectType type in randomTypes){
        AddGuardingShip(ToGuard.LocationCenter.X, ToGuard.LocationCenter.Y, ToGuard.CurrentPlanet, type, PlayerNumber, ToGuard);
      }
    }
    /// <summary>
    /// Same as above around a non-unit object; the spawned units get no guard target.
    /// </summary>
    public void AddRandomNumberOfShips(OtherObject LocatedAround, int PlayerNumber, MersenneTwister MapRandom, int Min, int Max, params ForegroundObjectType[] Types)
    {
      if (LocatedAround == null)
        return;

      randomTypes.Clear();

      int numOfType = 0;
      foreach (ForegroundObjectType type in Types)
      {
        numOfType = MapRandom.Next(Min, Max);
        for (; numOfType > 0; numOfType = checked(numOfType - 1))
        {
          randomTypes.Add(type);
        }
      }

      //Reorganize for a better sounding mix
      Configuration.Randomize(randomTypes, MapRandom);
      Configuration.Randomize(randomTypes, MapRandom);
      Configuration.Randomize(randomTypes, MapRandom);

      foreach (ForegroundObjectType type in randomTypes)
      {
        AddGuardingShip(LocatedAround.LocationCenter.X, LocatedAround.LocationCenter.Y, LocatedAround.CurrentPlanet, type, PlayerNumber, null);
      }
    }

    /// <summary>
    /// First picks NumberOfTypesToAdd types from Types with replacement, so a type can be picked
    /// twice and get two counts; then fills, shuffles and spawns like AddRandomNumberOfShips.
    /// Example: 2 picks from four turret types might give SniperTurret twice with counts 5 and 4,
    /// i.e. 9 SniperTurrets.
    /// </summary>
    public void AddRandomSubsetOfShips(ForegroundObject ToGuard, int PlayerNumber, MersenneTwister MapRandom, int Min, int Max, int NumberOfTypesToAdd, params ForegroundObjectType[] Types)
    {
      if (ToGuard == null)
        return;

      ForegroundObjectType[] randomTypesToUse = new ForegroundObjectType[NumberOfTypesToAdd];
      int v;
      for (v = 0; v < randomTypesToUse.Length; v = checked(v + 1))
      {
        randomTypesToUse[v] = Types[MapRandom.Next(0, Types.Length)];
      }

      randomTypes.Clear();

      int numOfType = 0;
      foreach (ForegroundObjectType type in randomTypesToUse)
      {
        numOfType = MapRandom.Next(Min, Max);
        for (; numOfType > 0; numOfType = checked(numOfType - 1))
        {
          randomTypes.Add(type);
        }
      }

      //Reorganize for a better sounding mix
      Configuration.Randomize(randomTypes, MapRandom);
      Configuration.Randomize(randomTypes, MapRandom);
      Configuration.Randomize(randomTypes, MapRandom);

      foreach (ForegroundObjectType type in randomTypes)
      {
        AddGuardingShip(ToGuard.LocationCenter.X, ToGuard.LocationCenter.Y, ToGuard.CurrentPlanet, type, PlayerNumber, ToGuard);
      }
    }
    /// <summary>
    /// Non-unit version of the subset spawner; the spawned units get no guard target.
    /// </summary>
    public void AddRandomSubsetOfShips(OtherObject LocatedAround, int PlayerNumber, MersenneTwister MapRandom, int Min, int Max, int NumberOfTypesToAdd, params ForegroundObjectType[] Types)
    {
      if (LocatedAround == null)
        return;

      ForegroundObjectType[] randomTypesToUse = new ForegroundObjectType[NumberOfTypesToAdd];
      int v;
      for (v = 0; v < randomTypesToUse.Length; v = checked(v + 1))
      {
        randomTypesToUse[v] = Types[MapRandom.Next(0, Types.Length)];
      }

      randomTypes.Clear();

      int numOfType = 0;
      foreach (ForegroundObjectType type in randomTypesToUse)
      {
        numOfType = MapRandom.Next(Min, Max);
        for (; numOfType > 0; numOfType = checked(numOfType - 1))
        {
          randomTypes.Add(type);
        }
      }

      //Reorganize for a better sounding mix
      Configuration.Randomize(randomTypes, MapRandom);
      Configuration.Randomize(randomTypes, MapRandom);
      Configuration.Randomize(randomTypes, MapRandom);

      foreach (ForegroundObjectType type in randomTypes)
      {
        AddGuardingShip(LocatedAround.LocationCenter.X, LocatedAround.LocationCenter.Y, LocatedAround.CurrentPlanet, type, PlayerNumber, null);
      }
    }

    /// <summary>
    /// Sends one unit of a random type from Types for PlayerNumber through a wormhole on
    /// TargetPlanet whose far end that player controls. The choices use
    /// Configuration.PermanentRandom rather than a map MersenneTwister, and the "WarpInEnemy" sound
    /// plays after each spawn.
    /// </summary>
    public void AddRandomShipAtWormhole(Planet TargetPlanet, int PlayerNumber, int ShipCap, params ForegroundObjectType[] Types)
    {
      // Example: with ShipCap 2 and two of that player's units listed on the planet nothing
      // spawns; with one listed, one more arrives.
      if (TargetPlanet.Units[PlayerNumber].Units.Count >= ShipCap)
        return;

      validWormholes.Clear();
      foreach (OtherObject OO in TargetPlanet.FgWormholes)
      {
        // Wormholes with no endpoint are skipped before the endpoint's owner is read.
        if (OO.WormholeEndpoint != null)
        {
          if (OO.WormholeEndpoint.ControllingPlayer == PlayerNumber)
          {
            validWormholes.Add(OO);
          }
        }
      }

      // No wormhole linked to a planet the player controls means no spawn and no sound.
      if (validWormholes.Count == 0)
        return;

      OtherObject wormhole = validWormholes[Configuration.PermanentRandom.Next(0, validWormholes.Count)];

      AddShipAtShip(wormhole, Types[Configuration.PermanentRandom.Next(0, Types.Length)], PlayerNumber);
      Game.Instance.PlaySound("WarpInEnemy", SoundType.ShipSounds);
    }
    #endregion
  }
}
