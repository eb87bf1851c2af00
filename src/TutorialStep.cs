/*
 * Runs a scripted tutorial one step at a time. Each instance holds one step of one tutorial, and
 * ProcessStep either builds that step's scenario or posts its localized instruction lines. A setup
 * step spawns or removes units, grants resources or schedules inbound waves, then sets IsComplete.
 * A message step posts its lines and then calls EndMessages with the step's goal test. EndMessages
 * sets HasSetMessage, so later calls on the same instance post no more instruction lines and only
 * replace the "E" status line, while the goal is checked again on every call. Goal tests use the
 * query helpers below, which scan planets' unit lists. Setup uses the spawn helpers, which all go
 * through Game.Instance.AddFgObject and draw from the shared game random.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Xml.Serialization;

public class TutorialStep
{
    /// <summary>
    /// Chooses the outer branch of ProcessStep, 0 to 3. Any other value matches no case, so
    /// ProcessStep then does nothing and neither IsComplete nor IsWaitingForEnterKey ever changes.
    /// </summary>
    public int InternalTutorialNumber;
    /// <summary>
    /// Chooses the inner case within the tutorial. A number that has no case falls to that
    /// tutorial's default, which only sets IsComplete. For example, step 15 of tutorial 2 finishes
    /// at once, and so do steps 16, 17, 19, 21 and 22 of tutorial 3.
    /// </summary>
    public int InternalStepNumber;
    /// <summary>
    /// Joined with a message index to form the localization key. With "Bas_Home_" and index 2 the
    /// key is "Bas_Home_2". Each case sets it before its SetTutorialMessageFromFile calls, and it
    /// stays on the instance after the call returns.
    /// </summary>
    public string FromFilePrefix = string.Empty;
    /// <summary>
    /// Read only by EnemyPlanet: 0 selects planets[1] and any other value selects planets[8]. It
    /// does not affect which branch of ProcessStep runs.
    /// </summary>
    public int TutorialLevel;
    /// <summary>
    /// Only read in this class, never written. Grant and spawn blocks inside message steps run only
    /// while it is false, so whoever drives the steps controls whether those blocks repeat.
    /// </summary>
    public bool IsProcessing;
    /// <summary>
    /// Set by every step 0 setup case, by step 7 of tutorial 1 and by the defaults. Message steps
    /// never set it; they report progress through IsWaitingForEnterKey instead.
    /// </summary>
    public bool IsComplete;
    /// <summary>
    /// Holds the last goal result passed to EndMessages. It is recomputed on each call, so it can
    /// turn back to false: in tutorial 0, leaving galaxy view during step 7 clears it again.
    /// </summary>
    public bool IsWaitingForEnterKey;
    public TutorialStep(int InternalTutorialNumber, int TutorialLevel, int InternalStepNumber)
    {
        this.InternalTutorialNumber = InternalTutorialNumber;
        this.TutorialLevel = TutorialLevel;
        this.InternalStepNumber = InternalStepNumber;
    }

    /// <summary>
    /// Line colors passed to SetTutorialMessage. Lines posted without a color are white, and the
    /// status line uses LightGreen or LightSalmon. These fields are public and static, so changing
    /// one recolors that kind of line in every step of every tutorial.
    /// </summary>
    public static Color CommandColor = ColorMath.Yellow;
    public static Color StepColor = ColorMath.Gold;
    public static Color TipColor = ColorMath.Lime;

    public static string TipPrefix = "     ";
    public static string StepPrefix = "     ";
    
    /// <summary>
    /// Dispatches on InternalTutorialNumber and then on InternalStepNumber. Cases either build the
    /// scenario and set IsComplete, or post messages and end with one EndMessages call carrying the
    /// goal test. Message cases may post every line on each call, because SetTutorialMessage drops
    /// non-"E" lines once HasSetMessage is true. Several tutorial 3 cases also spawn attackers
    /// whenever GameSecond is a multiple of 60 or 80, so how often spawns happen depends on how
    /// often this method is called.
    /// </summary>
    public void ProcessStep()
    {
        switch (InternalTutorialNumber)
        {
        case 0:
            switch (InternalStepNumber)
            {
            // Setup for tutorial 0. It removes every unit except command-station types on all
            // planets, gives the local player one ArmoredScout, and calls RevealPlanet on
            // EnemyPlanet. It sets IsComplete without posting any message.
            case 0:
                RemoveAllExistingShips();

                // The scout spawns at the primary planet's orbital command station.
                // RemoveAllExistingShips skips units whose ShipType is Command_Station, so it is
                // read after the cleanup.
                ZenmevelPoint point3 = PrimaryPlanet.OrbitalCommandStation.LocationCenter;
                AddShip( point3.X, point3.Y, PrimaryPlanet, ForegroundObjectType.ArmoredScout, LocalPlayer.Number );

                RevealPlanet( EnemyPlanet );

                IsComplete = true;
                break;
            case 1:
                // A message-only step: EndMessages(true) shows the complete line at once and sets
                // IsWaitingForEnterKey on the first call.
                FromFilePrefix = "Bas_1Wel_";

                SetTutorialMessageFromFile(CommandColor, 1);
                SetTutorialMessageFromFile(2);
                SetTutorialMessageFromFile(TipColor, 3);
                SetTutorialMessageFromFile(4);
                EndMessages(true);
                break;
            case 2:
                FromFilePrefix = "Bas_Home_";

                SetTutorialMessageFromFile(1);
                SetTutorialMessageFromFile(TipColor, 2);
                SetTutorialMessageFromFile(CommandColor, 3);
                SetTutorialMessageFromFile(StepColor, 4);
                // Checks only units on the planet currently in view (Game.Instance.CurrentPlanet),
                // so the goal is met only while that planet is in view.
                bool d = IsTypeSelected( ForegroundObjectType.OrbitalCommandStationHome );
                EndMessages(d);
                break;
            case 3:
                FromFilePrefix = "Bas_SelScout_";

                SetTutorialMessageFromFile(CommandColor, 1);
                SetTutorialMessageFromFile(StepColor, 2);
                SetTutorialMessageFromFile(3);
                bool e = IsTypeSelected( ForegroundObjectType.ArmoredScout );
                EndMessages(e);
                break;
            case 4:
                FromFilePrefix = "Bas_ZoomOut_";

                SetTutorialMessageFromFile(1);
                SetTutorialMessageFromFile(CommandColor, 2);
                SetTutorialMessageFromFile(StepColor, 3);
                SetTutorialMessageFromFile(4);
                SetTutorialMessageFromFile(CommandColor, 5);
                SetTutorialMessageFromFile(6);
                // Needs an exact match with MaxZoom, so a zoom one notch short still reads as
                // incomplete.
                bool f = ( Game.Instance.Zoom == Game.Instance.MaxZoom );
                EndMessages(f);
                break;
            case 5:
                FromFilePrefix = "Bas_ZoomInfo_";

                SetTutorialMessageFromFile(1);
                SetTutorialMessageFromFile(TipColor, 2);
                SetTutorialMessageFromFile(3);
                SetTutorialMessageFromFile(TipColor, 4);
                EndMessages(true);
                break;
            case 6:
                FromFilePrefix = "Bas_MovScout_";

                SetTutorialMessageFromFile(1);
                SetTutorialMessage( Language.CurrentTutorialSteps.GetValue("Bas_MovScout_2a") + EnemyPlanet.Name + Language.CurrentTutorialSteps.GetValue("Bas_MovScout_2b"));
                SetTutorialMessage(CommandColor, Language.CurrentTutorialSteps.GetValue("Bas_MovScout_3a") + EnemyPlanet.Name + Language.CurrentTutorialSteps.GetValue("Bas_MovScout_3b"));
                SetTutorialMessageFromFile(StepColor, 4);
                // IsTypeMoving only sees local-player units on the planet in view that have a
                // non-empty DestinationPoint. The two branches below accept either a scout heading
                // to the wormhole or one already near it.
                bool g = IsTypeMoving( ForegroundObjectType.ArmoredScout );
                if ( g )
                {
                    ForegroundObject scout = GetShipOfTypeFromAnyPlanet( ForegroundObjectType.ArmoredScout );

                    // A moving scout counts only if its destination is within 1000 of the primary
                    // planet's wormhole that leads to EnemyPlanet. A destination 600 away keeps g
                    // true; one 1500 away sets it back to false.
                    int dis = Mat.ApproxDistanceBetweenPointsFast( scout.DestinationPoint, FindWormholeLocationIn( PrimaryPlanet, EnemyPlanet ), 1000 );

                    if ( dis > 1000 )
                        g = false;
                }
                else
                {
                    // Covers a scout that is no longer moving, or one outside the planet in view.
                    // If its current location is within 1000 of that wormhole, the goal holds
                    // after it arrives and stops.
                    ForegroundObject scout = GetShipOfTypeFromAnyPlanet( ForegroundObjectType.ArmoredScout );

                    int dis = Mat.ApproxDistanceBetweenPointsFast( scout.LocationCenter, FindWormholeLocationIn( PrimaryPlanet, EnemyPlanet ), 1000 );

                    if ( dis <= 1000 )
                        g = true;
                }
                EndMessages(g);
                break;
            case 7:
                FromFilePrefix = "Bas_GalMap_";

                SetTutorialMessageFromFile(1);
                SetTutorialMessageFromFile(CommandColor, 2);
                SetTutorialMessageFromFile(3);
                // The goal is simply that galaxy view is on, re-read on every call.
                EndMessages(Game.Instance.ShowGalaxyView);
                break;
            case 8:
                FromFilePrefix = "Bas_GalInfo_";

                SetTutorialMessageFromFile(1);
                SetTutorialMessageFromFile(CommandColor, 2);
                SetTutorialMessageFromFile(StepColor, 3);
                // Uses the same test as step 7, so if the player is still in galaxy view this step
                // reads complete on its first call.
                EndMessages(Game.Instance.ShowGalaxyView);
                break;
            case 9:
                FromFilePrefix = "Bas_SwitchView_";

                SetTutorialMessageFromFile(1);
                SetTutorialMessageFromFile(CommandColor, 2);
                SetTutorialMessageFromFile(StepColor, 3);
                SetTutorialMessageFromFile(4);
                // The reverse of step 8: complete once the player has left galaxy view.
                EndMessages(!Game.Instance.ShowGalaxyView);
                break;
            case 10:
                FromFilePrefix = "Bas_Scouting_";
                
                SetTutorialMessage( Language.CurrentTutorialSteps.GetValue("Bas_Scouting_1a") + EnemyPlanet.Name + Language.CurrentTutorialSteps.GetValue("Bas_Scouting_1b"));
                SetTutorialMessageFromFile(CommandColor, 2);
                SetTutorialMessageFromFile(3);
                SetTutorialMessageFromFile(CommandColor, 4);
                SetTutorialMessage(StepColor, Language.CurrentTutorialSteps.GetValue("Bas_Scouting_5a") + EnemyPlanet.Name + Language.CurrentTutorialSteps.GetValue("Bas_Scouting_5b") + EnemyPlanet.Name + Language.CurrentTutorialSteps.GetValue("Bas_Scouting_5c"));

                // The first test finds a local scout on the planet in view that has a Wormhole
                // command whose TargetPlanet is EnemyPlanet. The second test covers a scout that
                // has already arrived on EnemyPlanet, where the first test can no longer see it.
                bool h = IsTypeMovingToPlanet( ForegroundObjectType.ArmoredScout, EnemyPlanet ) || IsTypeOnPlanet( ForegroundObjectType.ArmoredScout, EnemyPlanet );
                EndMessages(h);
                break;
            case 11:
                FromFilePrefix = "Bas_BackToGalMap_";
                
                SetTutorialMessageFromFile(1);
                SetTutorialMessageFromFile(CommandColor, 2);
                EndMessages(Game.Instance.ShowGalaxyView);
                break;
            case 12:
                FromFilePrefix = "Bas_Priority_";
                
                SetTutorialMessageFromFile(1);
                SetTutorialMessageFromFile(CommandColor, 2);
                // Both parts are required: EnemyPlanet's priority for the local player must be
                // exactly 9, and the player must have left InputMode.PlanetPriority. Setting 9
                // while still in that mode reads incomplete.
                bool j = ( EnemyPlanet.PlanetPriorities[ LocalPlayer.Number ] == 9 && Game.Instance.InputMode != InputMode.PlanetPriority );
                EndMessages(j);
                break;
            case 13:
                //force scout back
                if ( !IsProcessing )
                {
                    // While IsProcessing is false, the first ArmoredScout found in planet order is
                    // moved onto EnemyPlanet if it is elsewhere. This makes the "go to enemy" step
                    // start from a known place.
                    ForegroundObject scout = GetShipOfTypeFromAnyPlanet( ForegroundObjectType.ArmoredScout );

                    if ( scout.CurrentPlanet != EnemyPlanet)
                    {
                        //force it there
                        scout.SetCurrentPlanet( EnemyPlanet, true, true );
                        // The scout is placed at EnemyPlanet's wormhole that leads back to
                        // PrimaryPlanet. FindWormholeLocationIn gives (0,0) when no such wormhole
                        // exists. ClearCommands then drops any travel orders it still had.
                        scout.LocationCenter = FindWormholeLocationIn( EnemyPlanet, PrimaryPlanet );
                        scout.ClearCommands( true, false, false );
                    }
                }

                FromFilePrefix = "Bas_GoToEnemy_";
                
                SetTutorialMessageFromFile(1);
                SetTutorialMessageFromFile(TipColor, 2);
                SetTutorialMessageFromFile(CommandColor, 3);
                // Met only while EnemyPlanet is the planet in view and galaxy view is off.
                bool k = ( EnemyPlanet == Game.Instance.CurrentPlanet && !Game.Instance.ShowGalaxyView );
                EndMessages(k);
                break;
            case 14:
                FromFilePrefix = "Bas_1Closing_";

                SetTutorialMessageFromFile(CommandColor, 1);
                SetTutorialMessageFromFile(2);
                SetTutorialMessageFromFile(CommandColor, 3);
                EndMessages(true);
                break;
            default:
                IsComplete = true;
                break;
            }
            break;

        case 1:
            switch ( InternalStepNumber )
            {
			case 0:
				// Setup for tutorial 1. It removes SpaceDock units of every owner on every planet,
				// then completes at once.
				RemoveAllShipsOfType( ForegroundObjectType.SpaceDock );

				IsComplete = true;
				break;
			case 1:
                FromFilePrefix = "Bas_2Wel_";

                SetTutorialMessageFromFile(CommandColor, 1);
                SetTutorialMessageFromFile(2);
                SetTutorialMessageFromFile(TipColor, 3);
                EndMessages(true);
                break;
            case 2:
                FromFilePrefix = "Bas_RIndicate_";

                SetTutorialMessageFromFile(CommandColor, 1);
                SetTutorialMessageFromFile(2);
                SetTutorialMessageFromFile(CommandColor, 3);
                SetTutorialMessageFromFile(4);
                EndMessages(true);
                break;

            case 3:
                FromFilePrefix = "Bas_BuildLab_";
                
                SetTutorialMessageFromFile(TipColor, 1);
                SetTutorialMessageFromFile(2);
                // The LastKnowledgePerEvent value is placed in the text when the line is first
                // posted. Later calls skip non-"E" lines, so the shown number does not update.
                SetTutorialMessage(CommandColor, Language.CurrentTutorialSteps.GetValue("Bas_BuildLab_3a") + LocalPlayer.LastKnowledgePerEvent + Language.CurrentTutorialSteps.GetValue("Bas_BuildLab_3b"));
                SetTutorialMessageFromFile(StepColor, 4);
                // Counts only the local player's labs in FgPlayerUnits across all planets. For
                // example, two on the home planet plus one elsewhere gives 3, which meets the
                // goal.
                bool z = GetAllShipsOfTypeFromAnyPlanet( ForegroundObjectType.ScienceLab ).Count >= 3;
                EndMessages(z);
                break;
            case 4:
                FromFilePrefix = "Bas_BuildEng_";

                SetTutorialMessageFromFile(TipColor, 1);
                SetTutorialMessageFromFile(2);
                SetTutorialMessageFromFile(CommandColor, 3);
                SetTutorialMessageFromFile(StepColor, 4);
                // Needs five or more of the local player's EngineerDrone units, counted over all
                // planets.
                bool aa = GetAllShipsOfTypeFromAnyPlanet( ForegroundObjectType.EngineerDrone ).Count >= 5;
                EndMessages(aa);
                break;
            case 5:
                FromFilePrefix = "Bas_MetalPoor_";
                
                SetTutorialMessageFromFile(TipColor, 1);
                SetTutorialMessageFromFile(CommandColor, 2);
                SetTutorialMessageFromFile(3);
                EndMessages(true);
                break;
            case 6:
                FromFilePrefix = "Bas_BuildMetl_";
                
                SetTutorialMessageFromFile(CommandColor, 1);
                SetTutorialMessageFromFile(StepColor, 2);
                SetTutorialMessageFromFile(CommandColor, 3);
                // Any tier counts: a single MetalHarvesterII alone meets the goal.
                bool ai = GetAllShipsOfTypeFromAnyPlanet( ForegroundObjectType.MetalHarvester ).Count > 0 ||
                        GetAllShipsOfTypeFromAnyPlanet( ForegroundObjectType.MetalHarvesterII ).Count > 0 ||
                        GetAllShipsOfTypeFromAnyPlanet( ForegroundObjectType.MetalHarvesterIII ).Count > 0;
                EndMessages(ai);
                break;
            case 7:
                // Finishes at once with no message, just like the default case.
                IsComplete = true;
                break;
            case 8:
                FromFilePrefix = "Bas_BuildCrys_";

                SetTutorialMessageFromFile(TipColor, 1); 
                SetTutorialMessageFromFile(2);
                SetTutorialMessageFromFile(CommandColor, 3);
                SetTutorialMessageFromFile(StepColor, 4);
                SetTutorialMessageFromFile(5);
                // Tiers are summed before comparing. Two CrystalHarvester units plus one II plus
                // one III give 4 and meet the goal; three of one tier alone do not.
                bool ef = GetAllShipsOfTypeFromAnyPlanet( ForegroundObjectType.CrystalHarvester ).Count + 
                    GetAllShipsOfTypeFromAnyPlanet( ForegroundObjectType.CrystalHarvesterII ).Count + 
                    GetAllShipsOfTypeFromAnyPlanet( ForegroundObjectType.CrystalHarvesterIII ).Count >= 4;
                EndMessages(ef);
                break;
            case 9:
                if ( !IsProcessing )
                {
                    // Raises the primary planet's knowledge to 3000 and credits the difference to
                    // StoredKnowledge. With 1200 already recorded, the player gains 1800 and the
                    // record becomes 3000. If the record is already above 3000, the difference is
                    // negative and StoredKnowledge goes down.
                    int totalKnowledge = 3000 - this.LocalPlayer.KnowledgeFromPlanets[this.PrimaryPlanet.PlanetNumber];
                    this.LocalPlayer.StoredKnowledge += totalKnowledge;
                    this.LocalPlayer.KnowledgeFromPlanets[ this.PrimaryPlanet.PlanetNumber ] = 3000;// forcing this to happen 
                }

                FromFilePrefix = "Bas_MoveLabs_";

                SetTutorialMessageFromFile(TipColor, 1);
                // The amount is formatted with "#,##0", which gives 3,000 under cultures that use
                // a comma as the group separator.
                SetTutorialMessage( Language.CurrentTutorialSteps.GetValue("Bas_MoveLabs_2a") + 3000.ToString( "#,##0" ) + Language.CurrentTutorialSteps.GetValue( "Bas_MoveLabs_2b" ) );
                SetTutorialMessageFromFile(CommandColor, 3);
                SetTutorialMessageFromFile(StepColor, 4);
                SetTutorialMessageFromFile(CommandColor, 5);
                SetTutorialMessageFromFile(StepColor, 6);
                // Met either by three or more local labs holding a Wormhole command anywhere, or
                // as soon as LastKnowledgePerEvent is positive.
                bool eg = GetAllShipsOfTypeFromAnyPlanetWithWormholePath( ForegroundObjectType.ScienceLab ).Count >= 3 ||
                    LocalPlayer.LastKnowledgePerEvent > 0;
                EndMessages(eg);
                break;
            case 10:
                FromFilePrefix = "Bas_SelLab_";
                
                SetTutorialMessageFromFile(TipColor, 1);
                SetTutorialMessageFromFile(CommandColor, 2);
                SetTutorialMessageFromFile(StepColor, 3);
                SetTutorialMessageFromFile(4);
                // Like the other selection checks, only units on the planet in view are tested.
                bool eh = ( IsTypeSelected( ForegroundObjectType.ScienceLab ) );
                EndMessages(eh);
                break;
            case 11:
                FromFilePrefix = "Bas_Research_";
                
                SetTutorialMessageFromFile(TipColor, 1);
                SetTutorialMessageFromFile(2);
                SetTutorialMessageFromFile(CommandColor, 3);
                SetTutorialMessageFromFile(StepColor, 4);
                // Met once HarvesterExoShield appears among the player's unlocked tech types,
                // whatever value is stored for it.
                bool ei = ( LocalPlayer.UnlockedTechTypes.ContainsKey( TechType.UnlockHarvesterExoShield ) );
                EndMessages(ei);
                break;
            case 12:
                if ( !IsProcessing )
                {
                    // Adds the metal and crystal cost of a HarvesterExoShield to the local
                    // player's stores, read from the player's own unit-type table, so the player
                    // can afford the build this step asks for.
                    ForegroundUnitType data = LocalPlayer.UnitTypes[ForegroundObjectType.HarvesterExoShield];

                    LocalPlayer.StoredMetal += data.MetalCost;
                    LocalPlayer.StoredCrystal += data.CrystalCost;

                }
                
                FromFilePrefix = "Bas_BuildExo_";
                
                SetTutorialMessageFromFile(TipColor, 1);
                SetTutorialMessageFromFile(2);
                SetTutorialMessageFromFile(TipColor, 3);
                SetTutorialMessageFromFile(CommandColor, 4);
                SetTutorialMessageFromFile(StepColor, 5);
                // Met once any local HarvesterExoShield exists on any planet.
                bool ejz = GetAllShipsOfTypeFromAnyPlanet( ForegroundObjectType.HarvesterExoShield ).Count > 0;
                EndMessages(ejz);
                break;
            case 13:
                FromFilePrefix = "Bas_BuildReac_";
                
                SetTutorialMessageFromFile(CommandColor, 1);
                SetTutorialMessageFromFile(2);
                SetTutorialMessageFromFile(CommandColor, 3);
                SetTutorialMessageFromFile(StepColor, 4);
                SetTutorialMessageFromFile(TipColor, 5);
                bool ek = GetAllShipsOfTypeFromAnyPlanet( ForegroundObjectType.EnergyReactor ).Count > 0;
                EndMessages(ek);
                break;
            case 14:
                FromFilePrefix = "Bas_2Closing_";
                
                SetTutorialMessageFromFile(CommandColor, 1);
                SetTutorialMessageFromFile(2);
                SetTutorialMessageFromFile(TipColor, 3);
                EndMessages(true);
                break;
            default:
                IsComplete = true;
                break;
            }
            break;
        case 2:
            switch ( InternalStepNumber )
            {
            case 0:
                //create enemy planets
                {
                    // Setup for tutorial 2, done in one call. It gives every unclaimed planet an
                    // AI station and warp gate, adds garrisons, then stocks PlanetToTake and
                    // EnemyPlanet with fixed forces. All of these units belong to player 1.
                    ZenmevelPoint point;
                    MersenneTwister random = Game.Instance.GameRandom;
                    int enemyPlanetCounter = 0;
                    foreach ( Planet p in Game.Instance.planets )
                    {
                        if ( p.ControllingPlayer < 0 )
                        {
                            // Only planets with ControllingPlayer below zero get an AI station,
                            // placed at a random point drawn from -10000 to 10000 on each axis.
                            // The warp gate is placed on that planet's orbital command station.
                            AddShip( random.Next(-10000, 10000), random.Next(-10000, 10000), p, ForegroundObjectType.OrbitalCommandStationAI, 1 );
                            AddShip( p.OrbitalCommandStation.LocationCenter.X, p.OrbitalCommandStation.LocationCenter.Y, p, ForegroundObjectType.WarpGate, 1 );

                            // The garrison depends on the order in which unclaimed planets appear
                            // in Game.Instance.planets. The first gets 20 Fighters, the second 20
                            // Bombers, the third none, the fourth 20 FighterII and the fifth 20
                            // BomberIII. Any later ones get only the station and gate.
                            switch ( enemyPlanetCounter )
                            {
                                case 0:
                                    for ( int i = 0; i < 20; i++ )
                                    {
                                        point = p.OrbitalCommandStation.LocationCenter;
                                        AddShip( point.X, point.Y, p, ForegroundObjectType.Fighter, 1);
                                    }
                                    break;
                                case 1:
                                    for ( int i = 0; i < 20; i++ )
                                    {
                                        point = p.OrbitalCommandStation.LocationCenter;
                                        AddShip( point.X, point.Y, p, ForegroundObjectType.Bomber, 1);
                                    }
                                    break;
                                case 2:
                                break;
                                case 3:
                                    for ( int i = 0; i < 20; i++ )
                                    {
                                        point = p.OrbitalCommandStation.LocationCenter;
                                        AddShip( point.X, point.Y, p, ForegroundObjectType.FighterII, 1);
                                    }
                                    break;
                                case 4:
                                    for ( int i = 0; i < 20; i++ )
                                    {
                                        point = p.OrbitalCommandStation.LocationCenter;
                                        AddShip( point.X, point.Y, p, ForegroundObjectType.BomberIII, 1);
                                    }
                                    break;
                            }
                            enemyPlanetCounter++;
                        }
                    }

                    // The fixed forces below are added after the loop, so PlanetToTake and
                    // EnemyPlanet get them whether or not the loop also stocked them.
                    for ( int i = 0; i < 30; i++ )
                    {
                        point = PlanetToTake.OrbitalCommandStation.LocationCenter;
                        AddShip( point.X, point.Y, PlanetToTake, ForegroundObjectType.FighterII, 1 );
                    }
                    for ( int i = 0; i < 30; i++ )
                    {
                        point = EnemyPlanet.OrbitalCommandStation.LocationCenter;
                        AddShip( point.X, point.Y, EnemyPlanet, ForegroundObjectType.FighterIV, 1 );
                    }
                    for ( int i = 0; i < 30; i++ )
                    {
                        point = EnemyPlanet.OrbitalCommandStation.LocationCenter;
                        AddShip( point.X, point.Y, EnemyPlanet, ForegroundObjectType.BomberIV, 1 );
                    }
                    for ( int i = 0; i < 30; i++ )
                    {
                        point = EnemyPlanet.OrbitalCommandStation.LocationCenter;
                        AddShip( point.X, point.Y, EnemyPlanet, ForegroundObjectType.CruiserIV, 1 );
                    }

                    ForegroundObject ars;
                    // The AdvancedResearchStation is offset from the command station by (-2000,
                    // -15000). Its 30 MissileShipII units spawn at its returned location, so
                    // AddShip must return the new object here.
                    ars = AddShip( PlanetToTake.OrbitalCommandStation.LocationCenter.X - 2000, PlanetToTake.OrbitalCommandStation.LocationCenter.Y - 15000, PlanetToTake, ForegroundObjectType.AdvancedResearchStation, 1 );
                    for ( int i = 0; i < 30; i++ )
                    {
                        AddShip( ars.LocationCenter.X, ars.LocationCenter.Y, PlanetToTake, ForegroundObjectType.MissileShipII, 1 );
                    }
                    
                    AddShip( PlanetToTake.OrbitalCommandStation.LocationCenter.X, PlanetToTake.OrbitalCommandStation.LocationCenter.Y, PlanetToTake, ForegroundObjectType.DataCenter, 1 );
                    ForegroundObject aberrantFor;
                    // The AdvancedFactory sits at (+12000, +8000) from the command station, and 30
                    // Bombers spawn on it. Step 11 later waits for these Bombers to be destroyed.
                    aberrantFor = AddShip( PlanetToTake.OrbitalCommandStation.LocationCenter.X + 12000, PlanetToTake.OrbitalCommandStation.LocationCenter.Y + 8000, PlanetToTake, ForegroundObjectType.AdvancedFactory, 1 );
                    for ( int i = 0; i < 30; i++ )
                    {
                        AddShip( aberrantFor.LocationCenter.X, aberrantFor.LocationCenter.Y, PlanetToTake, ForegroundObjectType.Bomber, 1 );
                    }
                }
                IsComplete = true;
                break;
            case 1:
                FromFilePrefix = "Bas_3Wel_";
                
                SetTutorialMessageFromFile(CommandColor, 1);
                SetTutorialMessageFromFile(2);
                EndMessages(true);
                break;
            case 2:
                FromFilePrefix = "Bas_BuildMobl_";
                
                SetTutorialMessageFromFile(CommandColor, 1);
                SetTutorialMessageFromFile(2);
                SetTutorialMessage(CommandColor, Language.CurrentTutorialSteps.GetValue("Bas_BuildMobl_3a") + PlanetToTake.Name + Language.CurrentTutorialSteps.GetValue("Bas_BuildMobl_3b"));
                SetTutorialMessageFromFile(StepColor, 4);
                SetTutorialMessageFromFile(CommandColor, 5);
                // Both a local EngineerDrone and a MobileBuilder must exist, counted over all
                // planets.
                bool el = ( GetAllShipsOfTypeFromAnyPlanet( ForegroundObjectType.EngineerDrone ).Count > 0 &&
                        GetAllShipsOfTypeFromAnyPlanet( ForegroundObjectType.MobileBuilder ).Count > 0 );
                EndMessages(el);
                break;
            case 3:
                FromFilePrefix = "Bas_Mission_";
                
                SetTutorialMessageFromFile(TipColor, 1);
                SetTutorialMessageFromFile(TipColor, 2);
                SetTutorialMessageFromFile(3);
                SetTutorialMessageFromFile(CommandColor, 4);
                SetTutorialMessageFromFile(StepColor, 5);
                // Reads a flag that InGameStatsWindow keeps for whether objectives have been
                // viewed.
                bool em = ( InGameStatsWindow.Instance.HasViewedObjectives );
                EndMessages(em);
                break;
            case 4:
                FromFilePrefix = "Bas_PlanetSum_";
                
                SetTutorialMessageFromFile(TipColor, 1);
                SetTutorialMessageFromFile(2);
                SetTutorialMessageFromFile(CommandColor, 3);
                SetTutorialMessageFromFile(StepColor, 4);
                // Complete once the planetary summary window reports a mouseover.
                bool en = ( PlanetarySummaryWindow.Instance.HasHadMouseoverEvent );
                EndMessages(en);
                break;
            case 5:
                FromFilePrefix = "Bas_BuildMili_";
                
                SetTutorialMessageFromFile(TipColor, 1);
                SetTutorialMessageFromFile(2);
                SetTutorialMessageFromFile(CommandColor, 3);
                SetTutorialMessageFromFile(StepColor, 4);
                SetTutorialMessageFromFile(CommandColor, 5);
                SetTutorialMessageFromFile(StepColor, 6);
                // Needs at least one each of Fighter, Bomber and MissileShip owned locally. Higher
                // tiers of these types do not count.
                bool eo = ( GetAllShipsOfTypeFromAnyPlanet( ForegroundObjectType.Fighter ).Count > 0 &&
                    GetAllShipsOfTypeFromAnyPlanet( ForegroundObjectType.Bomber ).Count > 0 &&
                    GetAllShipsOfTypeFromAnyPlanet( ForegroundObjectType.MissileShip ).Count > 0 );
                EndMessages(eo);
                break;
            case 6:
                FromFilePrefix = "Bas_DockLoop_";
                
                SetTutorialMessageFromFile(TipColor, 1);
                SetTutorialMessageFromFile(2);
                SetTutorialMessageFromFile(CommandColor, 3);
                SetTutorialMessageFromFile(StepColor, 4);
                SetTutorialMessageFromFile(CommandColor, 5);
                SetTutorialMessageFromFile(StepColor, 6);
                SetTutorialMessageFromFile(7);
                bool ep = false;
                // Only the first local SpaceDock found in planet order is checked. Its queue must
                // hold a Bomber entry with exactly 5 scheduled and a Fighter entry with exactly 1,
                // with looping on. Bombers 5 and Fighters 2 fails; so does the right mix without
                // looping.
                ForegroundObject dock = GetShipOfTypeFromAnyPlanet( ForegroundObjectType.SpaceDock );
                if ( dock != null && dock.BuyQueue != null )
                {
                    bool foundBombers = false;
                    bool foundFighters = false;
                    foreach ( BuyQueueItem item in dock.BuyQueue )
                    {
                        if ( item.TypeToBuild == ForegroundObjectType.Bomber && item.NumberScheduled == 5 )
                            foundBombers = true;
                        if ( item.TypeToBuild == ForegroundObjectType.Fighter && item.NumberScheduled == 1 )
                            foundFighters = true;
                    }
                    if ( foundBombers && foundFighters && dock.IsBuyQueueLooping )
                        ep = true;
                }
                EndMessages(ep);
                break;
            case 7:
                FromFilePrefix = "Bas_DockPause_";
                
                SetTutorialMessageFromFile(TipColor, 1);
                SetTutorialMessageFromFile(2);

                SetTutorialMessageFromFile(CommandColor, 3);
                SetTutorialMessageFromFile(StepColor, 4);
                SetTutorialMessageFromFile(5);
                bool eq = false;
                ForegroundObject dock2 = GetShipOfTypeFromAnyPlanet( ForegroundObjectType.SpaceDock );
                // The goal is met when the same first dock has a queue and its buy queue is
                // disabled. It does not matter what the queue holds.
                if ( dock2 != null && dock2.BuyQueue != null && !dock2.IsBuyQueueEnabled )
                {
                    eq = true;
                }
                EndMessages(eq);
                break;
            case 8:
                if ( !IsProcessing )
                {
                    // Grants 80000 crystal and 80000 metal to the local player while IsProcessing
                    // is false, so the beachhead can be built.
                    LocalPlayer.StoredCrystal += 80000;
                    LocalPlayer.StoredMetal += 80000;
                }

                FromFilePrefix = "Bas_Beachhead_";

                SetTutorialMessage(CommandColor, Language.CurrentTutorialSteps.GetValue("Bas_Beachhead_1a") + PlanetToTake.Name + Language.CurrentTutorialSteps.GetValue("Bas_Beachhead_1b"));
                SetTutorialMessage( StepColor, Language.CurrentTutorialSteps.GetValue("Bas_Beachhead_2a") + PlanetToTake.Name + Language.CurrentTutorialSteps.GetValue("Bas_Beachhead_2b") + PlanetToTake.Name + Language.CurrentTutorialSteps.GetValue("Bas_Beachhead_2c"));
                SetTutorialMessageFromFile(3);
                // Both a SpaceDock and a StarshipConstructor owned by the local player must be on
                // PlanetToTake. The count includes cold storage units there.
                bool er = GetAllShipsOfTypeFromPlanet( ForegroundObjectType.SpaceDock, PlanetToTake, LocalPlayer.Number ).Count > 0 &&
                    GetAllShipsOfTypeFromPlanet( ForegroundObjectType.StarshipConstructor, PlanetToTake, LocalPlayer.Number ).Count > 0;
                EndMessages(er);
                break;
            case 9:
                if ( !IsProcessing )
                {
                    // The spawn point is the first local StarshipConstructor. If there is none, it
                    // is PlanetToTake's wormhole leading to PrimaryPlanet. Every unit added goes
                    // to PlanetToTake even if the constructor stands elsewhere.
                    ForegroundObject constructor = GetShipOfTypeFromAnyPlanet( ForegroundObjectType.StarshipConstructor );
                    ZenmevelPoint point = constructor != null ? constructor.LocationCenter : FindWormholeLocationIn( PlanetToTake, PrimaryPlanet );
                    // Adds 272 units for player 0: one EnergyReactorII, one LightStarship, and 90
                    // each of FighterIII, BomberIII and Cruiser. Owner 0 is written as a number
                    // rather than LocalPlayer.Number.
                    AddShip( point.X, point.Y, PlanetToTake, ForegroundObjectType.EnergyReactorII, 0 );
                    AddShip( point.X, point.Y, PlanetToTake, ForegroundObjectType.LightStarship, 0 );
                    for ( int i = 0; i < 90; i++ )
                        AddShip( point.X, point.Y, PlanetToTake, ForegroundObjectType.FighterIII, 0 );
                    for ( int i = 0; i < 90; i++ )
                        AddShip( point.X, point.Y, PlanetToTake, ForegroundObjectType.BomberIII, 0 );
                    for ( int i = 0; i < 90; i++ )
                        AddShip( point.X, point.Y, PlanetToTake, ForegroundObjectType.Cruiser, 0 );
                }

                FromFilePrefix = "Bas_BuildClny_";
                
                SetTutorialMessageFromFile(TipColor, 1);
                SetTutorialMessageFromFile(CommandColor, 2);
                SetTutorialMessageFromFile(StepColor, 3);
                SetTutorialMessage(Language.CurrentTutorialSteps.GetValue("Bas_BuildClny_4a") + PlanetToTake.Name + Language.CurrentTutorialSteps.GetValue("Bas_BuildClny_4b"));
                // Met once a local ColonyShip exists anywhere. It does not have to be on
                // PlanetToTake.
                bool et = GetAllShipsOfTypeFromAnyPlanet( ForegroundObjectType.ColonyShip ).Count > 0;
                EndMessages(et);
                break;
            case 10:
                FromFilePrefix = "Bas_CommStn_";
                
                SetTutorialMessageFromFile(TipColor, 1);
                SetTutorialMessageFromFile(2);
                EndMessages(true);
                break;
            case 11:
                FromFilePrefix = "Bas_AttackA_";
                
                SetTutorialMessage(CommandColor, Language.CurrentTutorialSteps.GetValue("Bas_AttackA_1a") + PlanetToTake.Name + Language.CurrentTutorialSteps.GetValue("Bas_AttackA_1b"));
                SetTutorialMessageFromFile(2);
                SetTutorialMessageFromFile(CommandColor, 3);
                // The goal holds while no Bomber is listed among the enemy military in the local
                // player's unit rollup for PlanetToTake. Those are the 30 Bombers placed at the
                // AdvancedFactory during setup.
                PlanetUnitRollup rollup = PlanetToTake.Units[ LocalPlayer.Number ];
                bool eu = true;
                foreach ( ForegroundObject item in rollup.EnemyMilitary )
                {
                    if ( item.Type == ForegroundObjectType.Bomber )
                    {
                        eu = false;
                        break;
                    }
                }
                EndMessages(eu);
                break;
            case 12:
                FromFilePrefix = "Bas_AttackB_";
                
                SetTutorialMessage(CommandColor, Language.CurrentTutorialSteps.GetValue("Bas_AttackB_1a") + PlanetToTake.Name + Language.CurrentTutorialSteps.GetValue("Bas_AttackB_1b"));
                SetTutorialMessageFromFile(2);
                SetTutorialMessageFromFile(CommandColor, 3);
                SetTutorialMessageFromFile(StepColor, 4);
                bool ev;

                // All of these are needed: PlanetToTake's command station is gone or owned
                // locally, the planet has no warp gates left, and, checked only if those hold, no
                // FighterII remains in the enemy military rollup.
                ev = ( PlanetToTake.OrbitalCommandStation == null || PlanetToTake.OrbitalCommandStation.PlayerNumber == LocalPlayer.Number ) && PlanetToTake.FgWarpGates.Count == 0;

                if ( ev )
                {
                    PlanetUnitRollup rollup2 = PlanetToTake.Units[ LocalPlayer.Number ];
                    foreach ( ForegroundObject item in rollup2.EnemyMilitary )
                    {
                        if ( item.Type == ForegroundObjectType.FighterII )
                        {
                            ev = false;
                            break;
                        }
                    }
                }
                EndMessages(ev);
                break;
            case 13:
                FromFilePrefix = "Bas_AIProg_";
                
                SetTutorialMessageFromFile(TipColor, 1);
                SetTutorialMessageFromFile(2);
                SetTutorialMessageFromFile(TipColor, 3);
                SetTutorialMessageFromFile(CommandColor, 4);
                SetTutorialMessageFromFile(5);
                // Met when player 1's DataCenters list is empty, read from players[1] directly.
                bool ew = Game.Instance.players[1].DataCenters.Count == 0;
                EndMessages(ew);
                break;
            case 14:
                FromFilePrefix = "Bas_AttackC_";
                
                SetTutorialMessage(CommandColor, Language.CurrentTutorialSteps.GetValue("Bas_AttackC_1a") + PlanetToTake.Name + Language.CurrentTutorialSteps.GetValue("Bas_AttackC_1b"));
                SetTutorialMessageFromFile(2);
                SetTutorialMessageFromFile(CommandColor, 3);
                SetTutorialMessageFromFile(StepColor, 4);
                PlanetUnitRollup rollup3 = PlanetToTake.Units[ LocalPlayer.Number ];
                bool ex = true;
                foreach ( ForegroundObject item in rollup3.EnemyMilitary )
                {
                    if ( item.Type == ForegroundObjectType.MissileShipII )
                    {
                        // Same pattern as step 11, this time waiting for the MissileShipII escort
                        // of the AdvancedResearchStation to be gone.
                        ex = false;
                        break;
                    }
                }
                EndMessages(ex);
                break;
            case 16:
                FromFilePrefix = "Bas_Capture_";

                SetTutorialMessageFromFile(CommandColor, 1);
                SetTutorialMessageFromFile(2);
                SetTutorialMessageFromFile(TipColor, 3);
                SetTutorialMessageFromFile(4);
                // Capture means PlanetToTake's ControllingPlayer is 0.
                bool captured = PlanetToTake.ControllingPlayer == 0;
                if ( captured && PlanetToTake.OrbitalCommandStation != null )
                {
                    // Each call made while the planet is captured refills the command station's
                    // stored build resources to its full metal and crystal cost.
                    PlanetToTake.OrbitalCommandStation.SetStoredBuildResources( (FInt)PlanetToTake.OrbitalCommandStation.UnitData.MetalCost, (FInt)PlanetToTake.OrbitalCommandStation.UnitData.CrystalCost, false );
                }
                EndMessages(captured);
                break;
            case 17:
                // Takes the first non-None key found while enumerating UnlockedBonusShipTypes. If
                // there is none, bonusShipType stays ShipType.None and that key is used for the
                // name lookups below.
                ShipType bonusShipType = ShipType.None;
                foreach ( ShipType unlocked in LocalPlayer.UnlockedBonusShipTypes.Keys )
                {
                    if ( unlocked != ShipType.None )
                    {
                        bonusShipType = unlocked;
                        break;
                    }
                }

                FromFilePrefix = "Bas_ARSInfo_";
                
                SetTutorialMessageFromFile(TipColor, 1);
                SetTutorialMessage( Language.CurrentTutorialSteps.GetValue("Bas_ARSInfo_2a") + ShipTypeData.Dictionary[ bonusShipType ].Name + Language.CurrentTutorialSteps.GetValue("Bas_ARSInfo_2b"));
                SetTutorialMessageFromFile( TipColor, 3 );
                SetTutorialMessageFromFile( 4 );
                SetTutorialMessage(CommandColor, Language.CurrentTutorialSteps.GetValue("Bas_ARSInfo_5a") + ShipTypeData.Dictionary[ bonusShipType ].Name + Language.CurrentTutorialSteps.GetValue("Bas_ARSInfo_5b") + PlanetToTake.Name + Language.CurrentTutorialSteps.GetValue("Bas_ARSInfo_5c"));
                SetTutorialMessageFromFile( 6 );
                ForegroundObjectType objType = ForegroundObjectType.None;
                // Finds the first prototype whose ShipType matches the bonus type and whose
                // ShipLevel is 1; its Type is the unit the player must build.
                foreach ( ForegroundObject p in DatabaseContent.FgPrototypes.Values )
                {
                    if ( p.UnitData.ShipType == bonusShipType && p.UnitData.ShipLevel == 1 )
                    {
                        objType = p.Type;
                        break;
                    }
                }
                // Met at once if no matching prototype exists. Otherwise it needs 20 or more of
                // that type owned locally on PlanetToTake, including cold storage.
                bool l = objType == ForegroundObjectType.None || GetAllShipsOfTypeFromPlanet( objType, PlanetToTake, LocalPlayer.Number ).Count >= 20;
                EndMessages(l);
                break;
            case 18:
                // Keeps the last linked planet that is not the local player's home. With links to
                // the home planet, planet 5 and planet 7 in that order, planet 7 is used in the
                // message.
                Planet adjacentEnemy = null;
                foreach ( Planet p in PlanetToTake.LinkedPlanets )
                {
                    if ( p.PlayerHomePlanet != LocalPlayer.Number )
                    {
                        adjacentEnemy = p;
                    }
                }


                FromFilePrefix = "Bas_AdvFactory_";
                
                SetTutorialMessageFromFile(TipColor, 1);
                SetTutorialMessageFromFile(2);
                SetTutorialMessageFromFile(TipColor, 3);
                SetTutorialMessageFromFile(4);
                SetTutorialMessage(CommandColor, Language.CurrentTutorialSteps.GetValue("Bas_AdvFactory_5a") + adjacentEnemy.Name + Language.CurrentTutorialSteps.GetValue("Bas_AdvFactory_5b"));
                SetTutorialMessageFromFile(6);
                SetTutorialMessageFromFile(7);
                SetTutorialMessage(CommandColor, Language.CurrentTutorialSteps.GetValue("Bas_AdvFactory_8a") + PlanetToTake.Name + Language.CurrentTutorialSteps.GetValue("Bas_AdvFactory_8b"));
                // Counts allied military on PlanetToTake that is free-roaming; 20 or more meets
                // the goal. Units left guarding do not count.
                PlanetUnitRollup aberrantRollup = PlanetToTake.Units[ LocalPlayer.Number ];
                int fleetCount = 0;
                foreach ( ForegroundObject u in aberrantRollup.AlliedMilitary )
                {
                    if ( u.IsFreeRoaming )
                    {
                        fleetCount++;
                    }
                }
                bool x = fleetCount >= 20;
                EndMessages(x);
                break;
            case 19:
                // Schedules one wave only when no inbound waves exist. This keeps repeat calls
                // from stacking waves, together with the IsProcessing check.
                if ( !IsProcessing && Game.Instance.InboundWaves.Count == 0 )
                {
                    // Picks the last linked planet that is not the local home, with the same rule
                    // as step 18. If none qualifies the number stays 0 and the wave comes from
                    // planet 0.
                    int enemyPlanetNumber = 0;
                    foreach ( Planet p in PlanetToTake.LinkedPlanets )
                    {
                        if ( p.PlayerHomePlanet != LocalPlayer.Number )
                        {
                            enemyPlanetNumber = p.PlanetNumber;
                        }
                    }
                    // The wave carries 40 Fighters and arrives 10 game seconds from now. It is
                    // added both to its target planet's InboundWaves and to the game-wide list,
                    // which the goal below checks.
                    InboundWave wave = new InboundWave( enemyPlanetNumber, PlanetToTake.PlanetNumber, Game.Instance.GameSecond + 10, 1 );
                    wave.Units.Add( ForegroundObjectType.Fighter, 40 );
                    wave.ToPlanet.InboundWaves.Add( wave );
                    Game.Instance.InboundWaves.Add( wave );
                }

                FromFilePrefix = "Bas_3Defense_";
                
                SetTutorialMessageFromFile(CommandColor, 1);
                SetTutorialMessageFromFile(2);
                // Met when no waves remain anywhere and no player 1 Fighter is left on
                // PlanetToTake, including cold storage.
                bool rt = ( Game.Instance.InboundWaves.Count == 0 && GetAllShipsOfTypeFromPlanet( ForegroundObjectType.Fighter, PlanetToTake, 1 ).Count == 0 );
                EndMessages(rt);
                break;
            case 20:
                FromFilePrefix = "Bas_3Closing_";

                SetTutorialMessageFromFile(CommandColor, 1);
                SetTutorialMessageFromFile(2);
                EndMessages(true);
                break;
            default:
                IsComplete = true;
                break;
            }
            break;
        case 3:
            switch ( InternalStepNumber )
            {
            case 0:
                {
                    //create enemy planets
                    MersenneTwister random = Game.Instance.GameRandom;
                    // Setup for tutorial 3, done in one call. It clears EnemyPlanet first: the
                    // loop removes index 0 until the list is empty, so it ends only because
                    // RemoveFgObject takes the unit out of FgPlayerUnits.
                    while ( EnemyPlanet.FgPlayerUnits.Count > 0 )
                    {
                        Game.Instance.RemoveFgObject( EnemyPlanet.FgPlayerUnits[0], false );
                    }
                    // The AI home station is placed at random coordinates, and the WormholeAI at
                    // EnemyPlanet's OrbitalCommandStation. That station must already exist at that
                    // point.
                    AddShip( random.Next(-10000, 10000), random.Next(-10000, 10000), EnemyPlanet, ForegroundObjectType.AIHomeCommandStation, 1 );
                    AddShipAtShip( EnemyPlanet.OrbitalCommandStation, ForegroundObjectType.WormholeAI, 1 );

                    // Unlocks one bonus type for player 0, and four bonus ship types plus four
                    // core types for player 1, before any planet is stocked.
                    Game.Instance.players[ 0 ].UnlockBonusShipType( ShipType.Anti_Armor );
                    Game.Instance.players[ 1 ].UnlockBonusShipType( ShipType.Tank );
                    Game.Instance.players[ 1 ].UnlockBonusShipType( ShipType.Spider );
                    Game.Instance.players[ 1 ].UnlockBonusShipType( ShipType.Raptor );
                    Game.Instance.players[ 1 ].UnlockBonusShipType( ShipType.Autocannon );
                    Game.Instance.players[ 1 ].UnlockCoreBonusType( ForegroundObjectType.CoreBattleCruiser );
                    Game.Instance.players[ 1 ].UnlockCoreBonusType( ForegroundObjectType.CoreBomber );
                    Game.Instance.players[ 1 ].UnlockCoreBonusType( ForegroundObjectType.CoreDrone );
                    Game.Instance.players[ 1 ].UnlockCoreBonusType( ForegroundObjectType.CoreLeech );
                    
                    bool sentOpeningMove;
                    // Planets are visited in list order, and every random draw below comes from
                    // the shared GameRandom. Adding, removing or reordering a draw changes every
                    // placement and count that follows.
                    foreach ( Planet p in Game.Instance.planets )
                    {
                        sentOpeningMove = false;
                        if ( p.ControllingPlayer < 0 )
                        {
                            AddShip( random.Next(-10000, 10000), random.Next(-10000, 10000), p, ForegroundObjectType.OrbitalCommandStationAI, 1 );
                            AddShipAtShip( p.OrbitalCommandStation, ForegroundObjectType.WarpGate, 1 );
                            sentOpeningMove = true;
                        }
                        // Every planet starts at tech level 2, and some cases override it. That
                        // level decides which tachyon guardian and escort types guard its
                        // wormholes further down.
                        p.AIOriginalTechLevel = 2;
                        switch ( p.PlanetNumber )
                        {
                            // Planet 1 is the strongest: tech level 4, 100-to-100 draws of five
                            // tier-IV types at the command station, a raider guardian, and 15
                            // missile guard posts.
                            case 1:
                                p.AIOriginalTechLevel = 4;
                                AddRandomNumberOfShips( p.OrbitalCommandStation, 1, random, 100, 100, ForegroundObjectType.FighterIV, ForegroundObjectType.BomberIV, ForegroundObjectType.CruiserIV, ForegroundObjectType.SpaceTankIV, ForegroundObjectType.SpiderIV );
                                AddGuardingShip( p.OrbitalCommandStation, ForegroundObjectType.AIGuardianRaiderIV, 1 );
                                AddCommandPosts( p, 15, 1, random, ForegroundObjectType.AIMissileGuardPostIV );

                                // The first four guard posts get fixed extras by index: 0 gets a
                                // DataCenter and force field, 1 a research station, 2 an ion
                                // cannon and force field, 3 a reactor. Every post also gets a
                                // sniper guardian and a two-type random escort.
                                int i = 0;
                                foreach ( ForegroundObject fo in p.CommandPosts )
                                {
                                    if ( i == 0 )
                                    {
                                        AddShipAtShip( fo, ForegroundObjectType.DataCenter, 1 );
                                        AddShipAtShip( fo, ForegroundObjectType.AIForceFieldIII, 1 );
                                    }
                                    else if ( i == 1 )
                                    {
                                        AddShipAtShip( fo, ForegroundObjectType.AdvancedResearchStation, 1 );
                                    }
                                    else if ( i == 2 )
                                    {
                                        AddShipAtShip( fo, ForegroundObjectType.IonCannonIII, 1 );
                                        AddShipAtShip( fo, ForegroundObjectType.AIForceFieldIII, 1 );
                                    }
                                    else if ( i == 3 )
                                    {
                                        AddShipAtShip( fo, ForegroundObjectType.EnergyReactorII, 1 );
                                    }
                                    AddGuardingShip( fo, ForegroundObjectType.AIGuardianSniperIV, 1 );
                                    AddRandomSubsetOfShips( fo, 1, random, 50, 50, 2, ForegroundObjectType.FighterIV, ForegroundObjectType.BomberIV, ForegroundObjectType.CruiserIV, ForegroundObjectType.SpaceTankIV, ForegroundObjectType.SpiderIV );
                                    i++;
                                }
                                break;
                            case 2:
                                // Planet 2 keeps tech level 2. It gets eight short-range guard
                                // posts, a FlyingFortress only at the second post, an escort at
                                // every post, and five mines at each wormhole.
                                AddRandomNumberOfShips( p.OrbitalCommandStation, 1, random, 15, 40, ForegroundObjectType.FighterII, ForegroundObjectType.BomberII, ForegroundObjectType.MissileShipII, ForegroundObjectType.RaptorII, ForegroundObjectType.RaptorII );
                                AddCommandPosts( p, 8, 1, random, ForegroundObjectType.AIShortRangeGuardPost );
                                //| example of strictly ordered command posts for this planet
                                int i2 = 0;
                                foreach ( ForegroundObject fo in p.CommandPosts )
                                {
                                    switch ( i2 )
                                    {
                                        case 1:
                                            AddShipAtShip( fo, ForegroundObjectType.FlyingFortress, 1 );
                                            break;
                                    }
                                    AddRandomSubsetOfShips( fo, 1, random, 8, 20, 2, ForegroundObjectType.FighterII, ForegroundObjectType.BomberII, ForegroundObjectType.MissileShipII, ForegroundObjectType.RaptorII );
                                    i2++;
                                }
                                foreach ( OtherObject o in p.FgWormholes )
                                {
                                    AddRandomNumberOfShips( o, 1, random, 5, 5, ForegroundObjectType.Mine );
                                }
                                break;
                            // Planet 3 is set to tech level 3 with two MLRS guard posts. Each post
                            // pass also adds one more Lightning or Flak guardian at the orbital
                            // command station, not at the post, so that station collects one
                            // guardian per post on top of the first.
                            case 3:
                                p.AIOriginalTechLevel = 3;
                                AddRandomNumberOfShips( p.OrbitalCommandStation, 1, random, 15, 40, ForegroundObjectType.FighterIII, ForegroundObjectType.BomberIII, ForegroundObjectType.Cruiser, ForegroundObjectType.RaptorIII, ForegroundObjectType.RaptorIII );
                                AddRandomSubsetOfShips( p.OrbitalCommandStation, 1, random, 1, 1, 1, ForegroundObjectType.AIGuardianLightningIII, ForegroundObjectType.AIGuardianFlakIII );
                                AddCommandPosts( p, 2, 1, random, ForegroundObjectType.AIMLRSGuardPostIII );
                                int i3 = 0;
                                foreach ( ForegroundObject fo in p.CommandPosts )
                                {
                                    switch ( i3 )
                                    {
                                        case 1:
                                              AddShipAtShip( fo, ForegroundObjectType.IonCannonII, 1 );
                                            break;
                                    }
                                    AddRandomNumberOfShips( fo, 1, random, 15, 40, ForegroundObjectType.FighterIII, ForegroundObjectType.BomberIII, ForegroundObjectType.Cruiser, ForegroundObjectType.RaptorIII, ForegroundObjectType.RaptorIII );
                                    AddRandomSubsetOfShips( p.OrbitalCommandStation, 1, random, 1, 1, 1, ForegroundObjectType.AIGuardianLightningIII, ForegroundObjectType.AIGuardianFlakIII );
                                    i3++;
                                }
                                break;
                            case 4:
                                // Planet 4 gets eight shield-sphere guard posts, each with a
                                // four-type escort drawn from six tier-II types.
                                AddRandomNumberOfShips( p.OrbitalCommandStation, 1, random, 15, 40, ForegroundObjectType.FighterII, ForegroundObjectType.BomberII, ForegroundObjectType.MissileShipII, ForegroundObjectType.RaptorII, ForegroundObjectType.RaptorII );
                                AddCommandPosts( p, 8, 1, random, ForegroundObjectType.AISpireShieldSphereGuardPostII );
                                int i4 = 0;
                                foreach ( ForegroundObject fo in p.CommandPosts )
                                {
                                    AddRandomSubsetOfShips( fo, 1, random, 4, 12, 4, ForegroundObjectType.FighterII, ForegroundObjectType.BomberII, ForegroundObjectType.MissileShipII, ForegroundObjectType.RaptorII, ForegroundObjectType.SpaceTankII, ForegroundObjectType.SpiderII );
                                    i4++;
                                }
                                break;
                            case 5:
                                // Planet 5 gets eight missile guard posts, with an AdvancedFactory
                                // at index 1 and a DataCenter at index 2, plus eight mines at each
                                // wormhole.
                                AddRandomNumberOfShips( p.OrbitalCommandStation, 1, random, 15, 40, ForegroundObjectType.FighterII, ForegroundObjectType.BomberII, ForegroundObjectType.MissileShipII, ForegroundObjectType.RaptorII, ForegroundObjectType.RaptorII );
                                AddCommandPosts( p, 8, 1, random, ForegroundObjectType.AIMissileGuardPostII );
                                int i5 = 0;
                                foreach ( ForegroundObject fo in p.CommandPosts )
                                {
                                    switch ( i5 )
                                    {
                                        case 1:
                                            AddShipAtShip( fo, ForegroundObjectType.AdvancedFactory, 1 );
                                            break;
                                        case 2:
                                            AddShipAtShip( fo, ForegroundObjectType.DataCenter, 1 );
                                            break;
                                    }
                                    AddRandomSubsetOfShips( fo, 1, random, 8, 16, 3, ForegroundObjectType.FighterII, ForegroundObjectType.BomberII, ForegroundObjectType.MissileShipII, ForegroundObjectType.RaptorII, ForegroundObjectType.SpaceTankII, ForegroundObjectType.SpiderII );
                                    i5++;
                                }
                                foreach ( OtherObject o in p.FgWormholes )
                                {
                                    AddRandomNumberOfShips( o, 1, random, 8, 8, ForegroundObjectType.Mine );
                                }
                                break;
                            case 6:
                                // Planet 6 is set to tech level 1. It gets a
                                // SpecialForcesCommandPost at a random point and three passive
                                // guard posts, and the second post holds an armor-ship fabricator
                                // with a force field.
                                p.AIOriginalTechLevel = 1;
                                AddShip( random.Next(-10000, 10000), random.Next(-10000, 10000), p, ForegroundObjectType.SpecialForcesCommandPost, 1 );
                                AddRandomNumberOfShips( p.OrbitalCommandStation, 1, random, 15, 50, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank, ForegroundObjectType.Spider );
                                AddCommandPosts( p, 3, 1, random, ForegroundObjectType.AIPassiveGuardPost );
                                int i6 = 0;
                                foreach ( ForegroundObject fo in p.CommandPosts )
                                {
                                    if ( i6 == 1 )
                                    {
                                        AddShipAtShip( fo, ForegroundObjectType.CoreArmorShipFabricator, 1 );
                                        AddShipAtShip( fo, ForegroundObjectType.AIForceFieldII, 1 );
                                    }
                                    AddRandomSubsetOfShips( fo, 1, random, 16, 32, 2, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank );
                                    i6++;
                                }
                                break;
                            case 7:
                                {
                                    // Planet 7 is marked as a core AI planet at tech level 4. Its
                                    // five guard posts are drawn from the AICoreGuardPosts
                                    // category list, and the first two posts each get a DataCenter
                                    // and a force field.
                                    p.AIOriginalTechLevel = 4;
                                    p.IsCoreAIPlanet = true;
                                    AddRandomNumberOfShips( p.OrbitalCommandStation, 1, random, 20, 20, ForegroundObjectType.CoreBattleCruiser, ForegroundObjectType.CoreBomber, ForegroundObjectType.CoreDrone, ForegroundObjectType.CoreLeech );
                                    AddCommandPosts( p, 5, 1, random, DatabaseContent.BuyCategories[ BuyCategory.AICoreGuardPosts ].SubTypes );

                                    int i7 = 0;
                                    foreach ( ForegroundObject fo in p.CommandPosts )
                                    {
                                        if ( i7 <= 1 )
                                        {
                                            AddShipAtShip( fo, ForegroundObjectType.DataCenter, 1 );
                                            AddShipAtShip( fo, ForegroundObjectType.AIForceFieldIII, 1 );
                                        }
                                        AddRandomSubsetOfShips( fo, 1, random, 20, 20, 2, ForegroundObjectType.CoreBattleCruiser, ForegroundObjectType.CoreBomber, ForegroundObjectType.CoreDrone, ForegroundObjectType.CoreLeech );
                                        i7++;
                                    }
                                }
                                break;
                            case 8:
                                {
                                    // Planet 8 is tech level 5. It gets a FlyingFortress at the
                                    // station, another at the second of seven core guard posts,
                                    // and three-type core escorts of 30 each.
                                    p.AIOriginalTechLevel = 5;
                                    AddShipAtShip( p.OrbitalCommandStation, ForegroundObjectType.FlyingFortress, 1 );
                                    AddRandomNumberOfShips( p.OrbitalCommandStation, 1, random, 30, 30, ForegroundObjectType.CoreBattleCruiser, ForegroundObjectType.CoreBomber, ForegroundObjectType.CoreDrone, ForegroundObjectType.CoreLeech );
                                    AddCommandPosts( p, 7, 1, random, DatabaseContent.BuyCategories[ BuyCategory.AICoreGuardPosts ].SubTypes );

                                    int i8 = 0;
                                    foreach ( ForegroundObject fo in p.CommandPosts )
                                    {
                                        if ( i8 == 1 )
                                        {
                                            AddShipAtShip( fo, ForegroundObjectType.FlyingFortress, 1 );
                                        }
                                        AddRandomSubsetOfShips( fo, 1, random, 30, 30, 3, ForegroundObjectType.CoreBattleCruiser, ForegroundObjectType.CoreBomber, ForegroundObjectType.CoreDrone, ForegroundObjectType.CoreLeech );
                                        i8++;
                                    }
                                }
                                break;
                            // On planet 9, index 1 gets a research station, index 2 a DataCenter,
                            // and every other post a basic AIForceField.
                            case 9:
                                AddRandomNumberOfShips( p.OrbitalCommandStation, 1, random, 80, 100, ForegroundObjectType.FighterII, ForegroundObjectType.BomberII, ForegroundObjectType.MissileShipII, ForegroundObjectType.RaptorII, ForegroundObjectType.SpaceTankII );
                                AddCommandPosts( p, 8, 1, random, ForegroundObjectType.AIShortRangeGuardPost );
                                int i9 = 0;
                                foreach ( ForegroundObject fo in p.CommandPosts )
                                {
                                    switch ( i9 )
                                    {
                                        case 1:
                                            AddShipAtShip( fo, ForegroundObjectType.AdvancedResearchStation, 1 );
                                            break;
                                        case 2:
                                            AddShipAtShip( fo, ForegroundObjectType.DataCenter, 1 );
                                            break;
                                        default:
                                            AddShipAtShip( fo, ForegroundObjectType.AIForceField, 1 );
                                            break;
                                    }
                                    AddRandomSubsetOfShips( fo, 1, random, 24, 40, 2, ForegroundObjectType.SpaceTankII, ForegroundObjectType.SpiderII, ForegroundObjectType.MissileShipII, ForegroundObjectType.RaptorII );
                                    i9++;
                                }
                                break;
                            case 10:
                                // Planet 10 is the weakest: tech level 1, small escorts, four
                                // missile guard posts and five mines per wormhole.
                                p.AIOriginalTechLevel = 1;
                                AddRandomNumberOfShips( p.OrbitalCommandStation, 1, random, 3, 6, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank, ForegroundObjectType.Spider );
                                AddCommandPosts( p, 4, 1, random, ForegroundObjectType.AIMissileGuardPost );
                                int i10 = 0;
                                foreach ( ForegroundObject fo in p.CommandPosts )
                                {
                                    AddRandomSubsetOfShips( fo, 1, random, 4, 8, 2, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank );
                                    i10++;
                                }
                                foreach ( OtherObject o in p.FgWormholes )
                                {
                                    AddRandomNumberOfShips( o, 1, random, 5, 5, ForegroundObjectType.Mine );
                                }
                                break;
                        }

                        // Only planets that were unclaimed at the start of this pass get wormhole
                        // posts. The tachyon guardian and escort tier follow AIOriginalTechLevel:
                        // levels 2 to 5 have their own cases and level 1 falls to default.
                        if ( sentOpeningMove )
                        {
                            ForegroundObject wormCommandPost;
                            foreach ( OtherObject o in p.FgWormholes )
                            {
                                wormCommandPost = AddShipAtShip( o, ForegroundObjectType.WormholeCommandPost, 1 );
                                switch ( p.AIOriginalTechLevel )
                                {
                                    case 2:
                                        AddShipAtShip( o, ForegroundObjectType.AIGuardianTachyonII, 1 );
                                        AddRandomSubsetOfShips( wormCommandPost, 1, random, 4, 6, 1, ForegroundObjectType.FighterII, ForegroundObjectType.BomberII, ForegroundObjectType.MissileShipII, ForegroundObjectType.SpaceTankII );
                                        break;
                                    case 3:
                                        AddShipAtShip( o, ForegroundObjectType.AIGuardianTachyonIII, 1 );
                                        AddRandomSubsetOfShips( wormCommandPost, 1, random, 4, 6, 1, ForegroundObjectType.FighterIII, ForegroundObjectType.BomberIII, ForegroundObjectType.Cruiser, ForegroundObjectType.SpaceTankIII );
                                        break;
                                    case 4:
                                        AddShipAtShip( o, ForegroundObjectType.AIGuardianTachyonIV, 1 );
                                        AddRandomSubsetOfShips( wormCommandPost, 1, random, 4, 6, 1, ForegroundObjectType.FighterIV, ForegroundObjectType.BomberIV, ForegroundObjectType.CruiserIV, ForegroundObjectType.SpaceTankIV );
                                        break;
                                    case 5:
                                        AddShipAtShip( o, ForegroundObjectType.AIGuardianTachyonV, 1 );
                                        AddRandomSubsetOfShips( wormCommandPost, 1, random, 4, 6, 1, ForegroundObjectType.CoreArmorShip, ForegroundObjectType.CoreBomber, ForegroundObjectType.CoreBattleCruiser, ForegroundObjectType.CoreDrone );
                                        break;
                                    default:
                                        AddShipAtShip( o, ForegroundObjectType.AIGuardianTachyon, 1 );
                                        AddRandomSubsetOfShips( wormCommandPost, 1, random, 4, 6, 1, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank );
                                        break;
                                }
                                
                                // Core AI planets and planets that are some player's home above 0
                                // also get one random tier-IV guardian and a tractor guardian at
                                // each wormhole post.
                                if ( p.IsCoreAIPlanet || p.PlayerHomePlanet > 0 )
                                {
                                    AddRandomSubsetOfShips( wormCommandPost, 1, random, 1, 1, 1, ForegroundObjectType.AIGuardianArtilleryIV, ForegroundObjectType.AIGuardianBeamIV, ForegroundObjectType.AIGuardianFlakIV, ForegroundObjectType.AIGuardianLightningIV, ForegroundObjectType.AIGuardianTractorIV );
                                    AddGuardingShip( wormCommandPost, ForegroundObjectType.AIGuardianTractorIV, 1 );
                                }
                            }
                        }
                    }
                }
                IsComplete = true;
                break;
            // Message-only steps for tutorial 3 use the Int_ key prefix.
            case 1:
                FromFilePrefix = "Int_Wel_";
                
                SetTutorialMessageFromFile(CommandColor, 1);
                SetTutorialMessageFromFile(2);
                SetTutorialMessageFromFile(StepColor, 3);
                SetTutorialMessageFromFile(4);
                SetTutorialMessageFromFile(TipColor, 5);
                SetTutorialMessageFromFile(6);
                SetTutorialMessageFromFile(TipColor, 7);
                SetTutorialMessageFromFile(8);
                EndMessages(true);
                break;
            case 2:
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
                EndMessages(true);
                break;
            case 3:
                FromFilePrefix = "Int_Start_";
                
                SetTutorialMessageFromFile(1);
                SetTutorialMessageFromFile(CommandColor, 2);
                SetTutorialMessageFromFile(StepColor, 3);
                SetTutorialMessageFromFile(TipColor, 4);
                SetTutorialMessageFromFile(CommandColor, 5);
                SetTutorialMessageFromFile(StepColor, 6);
                // Every crystal deposit on the home planet must have a crystal harvester, and the
                // energy capsule count must equal the metal harvester count. For example, 4
                // deposits with 4 harvesters and 3 capsules with 3 metal harvesters meets this.
                bool a = ( PrimaryPlanet.FgCrystalDeposits.Count == PrimaryPlanet.FgCrystalHarvesters.Count &&
                    PrimaryPlanet.FgEnergyCapsules.Count == PrimaryPlanet.FgMetalHarvesters.Count );
                // Also needs every planet linked to the home planet to have been scouted, which
                // means LastScoutedGameSecond above 0.
                bool f = true;
                foreach ( Planet p in PrimaryPlanet.LinkedPlanets )
                {
                    if ( p.LastScoutedGameSecond <= 0 )
                    {
                        f = false;
                        break;
                    }
                }
                // On game seconds that are multiples of 60, one raider may warp in at a home
                // wormhole, but only while player 1 has fewer than 3 units on the home planet.
                if ( Game.Instance.GameSecond % 60 == 0 )
                    AddRandomShipAtWormhole( PrimaryPlanet, 1, 3, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip );
                EndMessages(a && f);
                break;
            case 4:
                FromFilePrefix = "Int_Intel1_";
                
                SetTutorialMessageFromFile(CommandColor, 1);
                SetTutorialMessage(Language.CurrentTutorialSteps.GetValue("Int_Intel1_2a") + GetPlanet(1).Name + Language.CurrentTutorialSteps.GetValue("Int_Intel1_2b"));
                SetTutorialMessage(CommandColor, Language.CurrentTutorialSteps.GetValue("Int_Intel1_3a") + GetPlanet(10).Name + Language.CurrentTutorialSteps.GetValue("Int_Intel1_3b"));
                SetTutorialMessageFromFile(StepColor, 4);
                // Completes on the first call, yet the raider spawn below still runs on each call
                // that lands on a multiple of 60.
                EndMessages(true);
                if ( Game.Instance.GameSecond % 60 == 0 )
                {
                    AddRandomShipAtWormhole( PrimaryPlanet, 1, 6, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip );
                }
                break;
            case 5:
                FromFilePrefix = "Int_Defense_";
                
                SetTutorialMessageFromFile(CommandColor, 1);
                SetTutorialMessageFromFile(2);
                SetTutorialMessageFromFile(TipColor, 3);
                SetTutorialMessageFromFile(4);
                SetTutorialMessageFromFile(TipColor, 5);
                SetTutorialMessageFromFile(CommandColor, 6);
                // Adds up seven turret types owned locally on the home planet, including cold
                // storage. For example, 12 Turret plus 8 MLRSTurret gives 20.
                int c = GetAllShipsOfTypeFromPlanet( ForegroundObjectType.Turret, PrimaryPlanet, LocalPlayer.Number ).Count
                    + GetAllShipsOfTypeFromPlanet( ForegroundObjectType.MLRSTurret, PrimaryPlanet, LocalPlayer.Number ).Count 
                    + GetAllShipsOfTypeFromPlanet( ForegroundObjectType.MissileTurret, PrimaryPlanet, LocalPlayer.Number ).Count 
                    + GetAllShipsOfTypeFromPlanet( ForegroundObjectType.LazerTurret, PrimaryPlanet, LocalPlayer.Number ).Count
                    + GetAllShipsOfTypeFromPlanet( ForegroundObjectType.LightningTurret, PrimaryPlanet, LocalPlayer.Number ).Count 
                    + GetAllShipsOfTypeFromPlanet( ForegroundObjectType.FlakTurret, PrimaryPlanet, LocalPlayer.Number ).Count 
                    + GetAllShipsOfTypeFromPlanet( ForegroundObjectType.SniperTurret, PrimaryPlanet, LocalPlayer.Number ).Count;
                // Needs those 20 turrets and also 3 or more TractorBeamTurret units; tractor
                // turrets do not count toward the 20.
                bool h = c >= 20 &&
                    GetAllShipsOfTypeFromPlanet( ForegroundObjectType.TractorBeamTurret, PrimaryPlanet, LocalPlayer.Number ).Count >= 3;
                EndMessages(h);
                // This step spawns on multiples of 80 seconds, with a cap of 8 units.
                if ( Game.Instance.GameSecond % 80 == 0 )
                {
                    AddRandomShipAtWormhole( PrimaryPlanet, 1, 8, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip );
                }
                break;
            case 6:
                FromFilePrefix = "Int_Attack10_";
                
                SetTutorialMessage(CommandColor, Language.CurrentTutorialSteps.GetValue("Int_Attack10_1a") + GetPlanet(10).Name + Language.CurrentTutorialSteps.GetValue("Int_Attack10_1b"));
                SetTutorialMessageFromFile(StepColor, 2);
                SetTutorialMessageFromFile(TipColor, 3);
                SetTutorialMessage(StepColor, Language.CurrentTutorialSteps.GetValue("Int_Attack10_4a") + GetPlanet(10).Name + Language.CurrentTutorialSteps.GetValue("Int_Attack10_4b"));
                SetTutorialMessage(StepColor, Language.CurrentTutorialSteps.GetValue("Int_Attack10_5a") + GetPlanet(10).Name + Language.CurrentTutorialSteps.GetValue("Int_Attack10_5b"));
                // Planet 10 counts as taken once player 0 controls it. Raiders stop spawning at
                // home once it is taken.
                bool j = GetPlanet( 10 ).ControllingPlayer == 0;
                if ( !j && Game.Instance.GameSecond % 60 == 0 )
                {
                    AddRandomShipAtWormhole( PrimaryPlanet, 1, 10, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip );
                }
                EndMessages(j);
                break;
            case 7:
                if ( !IsProcessing && Game.Instance.InboundWaves.Count == 0 )
                {
                    // A wave of 200 Bombers from planet 1 to the home planet arrives 240 game
                    // seconds later. It is scheduled only when no other wave is pending.
                    InboundWave wave = new InboundWave( 1, 0, Game.Instance.GameSecond + 240, 1 );
                    wave.Units.Add( ForegroundObjectType.Bomber, 200 );
                    wave.ToPlanet.InboundWaves.Add( wave );
                    Game.Instance.InboundWaves.Add( wave );
                }

                FromFilePrefix = "Int_IncWaveH_";
                
                SetTutorialMessageFromFile(CommandColor, 1);
                SetTutorialMessageFromFile(2);
                // Complete once every inbound wave has resolved, because the goal reads the
                // game-wide wave list.
                bool k = Game.Instance.InboundWaves.Count == 0;
                if ( Game.Instance.GameSecond % 60 == 0 )
                {
                    AddRandomShipAtWormhole( PrimaryPlanet, 1, 14, ForegroundObjectType.Fighter, ForegroundObjectType.SpaceTank, ForegroundObjectType.MissileShip );
                }
                EndMessages(k);
                break;
            case 8:
                // This step posts only keyed lines and leaves FromFilePrefix as the previous step
                // set it. Raiders spawn at home with a cap of 16 and on planet 6 with a cap of 6.
                SetTutorialMessage(CommandColor, Language.CurrentTutorialSteps.GetValue("Int_Attack6_1a") + GetPlanet(6).Name + Language.CurrentTutorialSteps.GetValue("Int_Attack6_1b"));
                SetTutorialMessage(StepColor, Language.CurrentTutorialSteps.GetValue("Int_Attack6_2a") + GetPlanet(6).Name + Language.CurrentTutorialSteps.GetValue("Int_Attack6_2b"));
                bool l = GetPlanet( 6 ).ControllingPlayer == 0;
                if ( Game.Instance.GameSecond % 60 == 0 )
                {
                    AddRandomShipAtWormhole( PrimaryPlanet, 1, 16, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank );
                    AddRandomShipAtWormhole( GetPlanet( 6 ), 1, 6, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank );
                }
                EndMessages(l);
                break;
            case 9:
                FromFilePrefix = "Int_Scout6_";
                
                SetTutorialMessageFromFile(1);
                SetTutorialMessageFromFile(CommandColor, 2);
                SetTutorialMessage(StepColor, Language.CurrentTutorialSteps.GetValue("Int_Scout6_3a") + GetPlanet(6).Name + Language.CurrentTutorialSteps.GetValue("Int_Scout6_3b") + GetPlanet(6).Name + Language.CurrentTutorialSteps.GetValue("Int_Scout6_3c"));
                SetTutorialMessageFromFile(CommandColor, 4);
                SetTutorialMessageFromFile(StepColor, 5);
                SetTutorialMessage(CommandColor, Language.CurrentTutorialSteps.GetValue("Int_Scout6_6a") + GetPlanet(6).Name + Language.CurrentTutorialSteps.GetValue("Int_Scout6_6b"));
                // Linked planets owned by player 0 are exempt. Every other neighbour of planet 6
                // needs LastScoutedGameSecond above 0.
                bool m = true;
                foreach ( Planet p in GetPlanet( 6 ).LinkedPlanets )
                {
                    //not my planet
                    if ( p.LastScoutedGameSecond <= 0 && p.ControllingPlayer != 0 )
                    {
                        m = false;
                        break;
                    }
                }
                if ( Game.Instance.GameSecond % 60 == 0 )
                {
                    AddRandomShipAtWormhole( PrimaryPlanet, 1, 4, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank );
                    AddRandomShipAtWormhole( GetPlanet( 6 ), 1, 4, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank );
                }
                EndMessages(m);
                break;
            case 10:
                if ( !IsProcessing && Game.Instance.InboundWaves.Count == 0 )
                {
                    // Two waves are scheduled at once, 150 Raptor from planet 1 and 150 SpaceTank
                    // from planet 2, both aimed at planet 6 and arriving in 240 seconds.
                    InboundWave wave = new InboundWave( 1, 6, Game.Instance.GameSecond + 240, 1 );
                    wave.Units.Add( ForegroundObjectType.Raptor, 150 );
                    wave.ToPlanet.InboundWaves.Add( wave );
                    Game.Instance.InboundWaves.Add( wave );
                    wave = new InboundWave( 2, 6, Game.Instance.GameSecond + 240, 1 );
                    wave.Units.Add( ForegroundObjectType.SpaceTank, 150 );
                    wave.ToPlanet.InboundWaves.Add( wave );
                    Game.Instance.InboundWaves.Add( wave );
                }

                FromFilePrefix = "Int_IncWaves6_";
                
                SetTutorialMessageFromFile(CommandColor, 1);
                SetTutorialMessageFromFile(2);
                bool n = Game.Instance.InboundWaves.Count == 0;
                if ( Game.Instance.GameSecond % 60 == 0 )
                {
                    AddRandomShipAtWormhole( PrimaryPlanet, 1, 14, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank );
                    AddRandomShipAtWormhole( GetPlanet( 6 ), 1, 14, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank );
                }
                EndMessages(n);
                break;
            case 11:
                SetTutorialMessage(CommandColor, Language.CurrentTutorialSteps.GetValue("Int_Attack9_1a") + GetPlanet(9).Name + Language.CurrentTutorialSteps.GetValue("Int_Attack9_1b"));
                SetTutorialMessage(StepColor, Language.CurrentTutorialSteps.GetValue("Int_Attack9_2a") + GetPlanet( 9 ).Name + Language.CurrentTutorialSteps.GetValue("Int_Attack9_2b") + GetPlanet( 9 ).Name + Language.CurrentTutorialSteps.GetValue("Int_Attack9_2c"));
                bool u = GetPlanet( 9 ).ControllingPlayer == 0;
                // Besides capturing planet 9, no player 1 DataCenter may remain on it, including
                // cold storage.
                bool v = GetAllShipsOfTypeFromPlanet( ForegroundObjectType.DataCenter, GetPlanet( 9 ), 1 ).Count == 0;
                if ( Game.Instance.GameSecond % 60 == 0 )
                {
                    AddRandomShipAtWormhole( PrimaryPlanet, 1, 18, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank );
                    AddRandomShipAtWormhole( GetPlanet( 6 ), 1, 18, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank );
                }
                EndMessages(u && v);
                break;
            case 12:
                if ( !IsProcessing && Game.Instance.InboundWaves.Count == 0 )
                {
                    // One wave of 200 Fighters goes to the home planet and one of 350 SpaceTank to
                    // planet 6, both scheduled together.
                    InboundWave wave = new InboundWave( 1, 0, Game.Instance.GameSecond + 240, 1 );
                    wave.Units.Add( ForegroundObjectType.Fighter, 200 );
                    wave.ToPlanet.InboundWaves.Add( wave );
                    Game.Instance.InboundWaves.Add( wave );
                    wave = new InboundWave( 2, 6, Game.Instance.GameSecond + 240, 1 );
                    wave.Units.Add( ForegroundObjectType.SpaceTank, 350 );
                    wave.ToPlanet.InboundWaves.Add( wave );
                    Game.Instance.InboundWaves.Add( wave );
                }

                FromFilePrefix = "Int_IncWaves6H_";
                
                SetTutorialMessage(CommandColor, Language.CurrentTutorialSteps.GetValue("Int_IncWaves6H_1a") + GetPlanet(6).Name + Language.CurrentTutorialSteps.GetValue("Int_IncWaves6H_1b"));
                SetTutorialMessageFromFile(2);
                bool q = Game.Instance.InboundWaves.Count == 0;
                if ( Game.Instance.GameSecond % 60 == 0 )
                {
                    AddRandomShipAtWormhole( PrimaryPlanet, 1, 12, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank );
                    AddRandomShipAtWormhole( GetPlanet( 6 ), 1, 16, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank );
                    AddRandomShipAtWormhole( GetPlanet( 9 ), 1, 22, ForegroundObjectType.Spider, ForegroundObjectType.SpaceTank, ForegroundObjectType.Raptor );
                }
                EndMessages(q);
                break;
            case 13:
                FromFilePrefix = "Int_GateRaid1_";
                
                SetTutorialMessage(Language.CurrentTutorialSteps.GetValue("Int_GateRaid1_1a") + GetPlanet(1).Name + Language.CurrentTutorialSteps.GetValue("Int_GateRaid1_1b"));
                SetTutorialMessageFromFile(CommandColor, 2);
                SetTutorialMessage(StepColor, Language.CurrentTutorialSteps.GetValue("Int_GateRaid1_3a") + GetPlanet(1).Name + Language.CurrentTutorialSteps.GetValue("Int_GateRaid1_3b"));
                SetTutorialMessage(CommandColor, Language.CurrentTutorialSteps.GetValue("Int_GateRaid1_4a") + GetPlanet(1).Name + Language.CurrentTutorialSteps.GetValue("Int_GateRaid1_4b") + GetPlanet(1).Name + Language.CurrentTutorialSteps.GetValue("Int_GateRaid1_4c"));
                SetTutorialMessageFromFile(StepColor, 5);
                // Met once player 1 has no WarpGate left on planet 1.
                bool r = GetAllShipsOfTypeFromPlanet( ForegroundObjectType.WarpGate, GetPlanet( 1 ), 1 ).Count == 0;
                if ( Game.Instance.GameSecond % 60 == 0 )
                {
                    AddRandomShipAtWormhole( PrimaryPlanet, 1, 14, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank );
                    AddRandomShipAtWormhole( GetPlanet( 6 ), 1, 18, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank );
                    AddRandomShipAtWormhole( GetPlanet( 9 ), 1, 20, ForegroundObjectType.Spider, ForegroundObjectType.SpaceTank, ForegroundObjectType.Raptor );
                }
                EndMessages(r);
                break;
            case 14:
                FromFilePrefix = "Int_Scout9_";

                SetTutorialMessageFromFile(CommandColor, 1);
                SetTutorialMessageFromFile(2);
                SetTutorialMessageFromFile(CommandColor, 3);
                SetTutorialMessageFromFile(4);
                SetTutorialMessage(CommandColor, Language.CurrentTutorialSteps.GetValue("Int_Scout9_5a") + GetPlanet(9).Name + Language.CurrentTutorialSteps.GetValue("Int_Scout9_5b"));
                bool s = true;
                foreach ( Planet p in GetPlanet( 9 ).LinkedPlanets )
                {
                    //not my planet
                    if ( p.LastScoutedGameSecond <= 0 && p.ControllingPlayer != 0 )
                    {
                        s = false;
                        break;
                    }
                }
                EndMessages(s);
                if ( Game.Instance.GameSecond % 60 == 0 )
                {
                    AddRandomShipAtWormhole( PrimaryPlanet, 1, 16, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank );
                    AddRandomShipAtWormhole( GetPlanet( 6 ), 1, 16, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank );
                    AddRandomShipAtWormhole( GetPlanet( 9 ), 1, 16, ForegroundObjectType.Spider, ForegroundObjectType.SpaceTank, ForegroundObjectType.Raptor );
                }
                break;
            case 15:
                FromFilePrefix = "Int_Intel2_";

                SetTutorialMessageFromFile(CommandColor, 1);
                SetTutorialMessage(Language.CurrentTutorialSteps.GetValue("Int_Intel2_2a") + GetPlanet(2).Name + Language.CurrentTutorialSteps.GetValue("Int_Intel2_2b") + GetPlanet(3).Name + Language.CurrentTutorialSteps.GetValue("Int_Intel2_2c") + GetPlanet(3).Name + Language.CurrentTutorialSteps.GetValue("Int_Intel2_2d"));
                SetTutorialMessage(CommandColor, Language.CurrentTutorialSteps.GetValue("Int_Intel2_3a") + GetPlanet(4).Name + Language.CurrentTutorialSteps.GetValue("Int_Intel2_3b") + GetPlanet(7).Name + Language.CurrentTutorialSteps.GetValue("Int_Intel2_3c"));
                SetTutorialMessageFromFile(StepColor, 4);
                bool t = true;
                // Same scouting rule as steps 9 and 14, applied to the neighbours of planet 3.
                foreach ( Planet p in GetPlanet( 3 ).LinkedPlanets )
                {
                    if ( p.LastScoutedGameSecond <= 0 && p.ControllingPlayer != 0 )
                    {
                        t = false;
                        break;
                    }
                }
                EndMessages(t);
                if ( Game.Instance.GameSecond % 60 == 0 )
                {
                    AddRandomShipAtWormhole( PrimaryPlanet, 1, 5, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank );
                    AddRandomShipAtWormhole( GetPlanet( 6 ), 1, 22, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank );
                    AddRandomShipAtWormhole( GetPlanet( 9 ), 1, 22, ForegroundObjectType.Spider, ForegroundObjectType.SpaceTank, ForegroundObjectType.Raptor );
                }
                break;
            case 18:
                SetTutorialMessage(Language.CurrentTutorialSteps.GetValue("Int_Attack4_1a") + GetPlanet(7).Name + Language.CurrentTutorialSteps.GetValue("Int_Attack4_1b") + GetPlanet(4).Name + Language.CurrentTutorialSteps.GetValue("Int_Attack4_1c"));
                SetTutorialMessage(CommandColor, Language.CurrentTutorialSteps.GetValue("Int_Attack4_2a") + GetPlanet(3).Name + Language.CurrentTutorialSteps.GetValue("Int_Attack4_2b") + GetPlanet(4).Name + Language.CurrentTutorialSteps.GetValue("Int_Attack4_2c"));
                SetTutorialMessage(StepColor, Language.CurrentTutorialSteps.GetValue("Int_Attack4_3a") + GetPlanet(3).Name + Language.CurrentTutorialSteps.GetValue("Int_Attack4_3b"));
                SetTutorialMessage(CommandColor, Language.CurrentTutorialSteps.GetValue("Int_Attack4_4a") + GetPlanet(4).Name + Language.CurrentTutorialSteps.GetValue("Int_Attack4_4b") + GetPlanet(9).Name + Language.CurrentTutorialSteps.GetValue("Int_Attack4_4c"));
                // Met once player 0 controls planet 4. Caps are low here, between 1 and 4 per
                // planet.
                bool x = GetPlanet( 4 ).ControllingPlayer == 0;
                EndMessages(x);
                if ( Game.Instance.GameSecond % 60 == 0 )
                {
                    AddRandomShipAtWormhole( PrimaryPlanet, 1, 1, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank );
                    AddRandomShipAtWormhole( GetPlanet( 4 ), 1, 4, ForegroundObjectType.Spider, ForegroundObjectType.SpaceTank, ForegroundObjectType.Raptor );
                    AddRandomShipAtWormhole( GetPlanet( 6 ), 1, 3, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank );
                    AddRandomShipAtWormhole( GetPlanet( 9 ), 1, 4, ForegroundObjectType.Spider, ForegroundObjectType.SpaceTank, ForegroundObjectType.Raptor );
                }
                break;
            case 20:
                FromFilePrefix = "Int_ScoutRem_";
                
                SetTutorialMessageFromFile(CommandColor, 1);
                SetTutorialMessageFromFile(StepColor, 2);
                SetTutorialMessage(CommandColor, Language.CurrentTutorialSteps.GetValue("Int_ScoutRem_3a") + GetPlanet(4).Name + Language.CurrentTutorialSteps.GetValue("Int_ScoutRem_3b") + GetPlanet(4).Name);
                SetTutorialMessageFromFile(CommandColor, 4);
                bool y = true;
                // Scans every planet in the game: any planet not owned by player 0 that has never
                // been scouted keeps the goal open.
                foreach ( Planet p in Game.Instance.planets )
                {
                    //not my planet
                    if ( p.LastScoutedGameSecond <= 0 && p.ControllingPlayer != 0 )
                    {
                        y = false;
                        break;
                    }
                }
                EndMessages(y);
                if ( Game.Instance.GameSecond % 60 == 0 )
                {
                    AddRandomShipAtWormhole( PrimaryPlanet, 1, 8, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank );
                    AddRandomShipAtWormhole( GetPlanet( 4 ), 1, 40, ForegroundObjectType.Spider, ForegroundObjectType.SpaceTank, ForegroundObjectType.Raptor );
                    AddRandomShipAtWormhole( GetPlanet( 6 ), 1, 12, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank );
                    AddRandomShipAtWormhole( GetPlanet( 9 ), 1, 12, ForegroundObjectType.Spider, ForegroundObjectType.SpaceTank, ForegroundObjectType.Raptor );
                }
                break;
            case 23:
                // The prefix changes partway through, so indices 2 and 3 read Int_Attack5_ keys
                // and the next two calls read Int_About_3 and Int_About_4.
                FromFilePrefix = "Int_Attack5_";
                SetTutorialMessage(Language.CurrentTutorialSteps.GetValue("Int_Attack5_1a") + GetPlanet(8).Name + Language.CurrentTutorialSteps.GetValue("Int_Attack5_1b") + GetPlanet(5).Name + Language.CurrentTutorialSteps.GetValue("Int_Attack5_1c"));
                SetTutorialMessageFromFile(CommandColor, 2);
                SetTutorialMessageFromFile(StepColor, 3);
                FromFilePrefix = "Int_About_";
                SetTutorialMessageFromFile(CommandColor, 3);
                SetTutorialMessageFromFile(StepColor, 4);
                SetTutorialMessage(CommandColor, Language.CurrentTutorialSteps.GetValue("Int_AttackH_1a") + GetPlanet(8).Name + Language.CurrentTutorialSteps.GetValue("Int_AttackH_1b"));
                SetTutorialMessage(Language.CurrentTutorialSteps.GetValue("Int_AttackH_2a") + GetPlanet(7).Name + Language.CurrentTutorialSteps.GetValue("Int_AttackH_2b"));
                // Accepts player 0 or any negative owner. A planet 8 left with no controlling
                // player after its defenders fall therefore also counts.
                bool z = GetPlanet( 8 ).ControllingPlayer <= 0;
                EndMessages(z);
                if ( Game.Instance.GameSecond % 60 == 0 )
                {
                    AddRandomShipAtWormhole( PrimaryPlanet, 1, 8, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank );
                    AddRandomShipAtWormhole( GetPlanet( 4 ), 1, 40, ForegroundObjectType.Spider, ForegroundObjectType.SpaceTank, ForegroundObjectType.Raptor );
                    AddRandomShipAtWormhole( GetPlanet( 6 ), 1, 12, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank );
                    AddRandomShipAtWormhole( GetPlanet( 9 ), 1, 12, ForegroundObjectType.Spider, ForegroundObjectType.SpaceTank, ForegroundObjectType.Raptor );
                }
                break;
            case 24:
                FromFilePrefix = "Int_Closing_";

                SetTutorialMessageFromFile(CommandColor, 1);
                SetTutorialMessageFromFile(2);
                EndMessages(true);
                break;
            default:
                IsComplete = true;
                break;
            }
            break;
        }
    }

    /// <summary>
    /// Resolved on first read from LocalPlayerNumber and cached for the life of the instance, so a
    /// later change of local player number is not seen.
    /// </summary>
    public Player LocalPlayer
    {
        get
        {
            if(localPlayer == null)
            {
                localPlayer = Game.Instance.players[Game.Instance.LocalPlayerNumber];
            }
            return localPlayer;
        }
    }
    private Player localPlayer;

    /// <summary>
    /// The home planet is always planets[0], cached on first use.
    /// </summary>
    public Planet PrimaryPlanet
    {
        get
        {
            if ( primaryPlanet == null )
            {
                primaryPlanet = Game.Instance.planets[0];
            }
            return primaryPlanet;
        }
    }
    private Planet primaryPlanet;

    /// <summary>
    /// Not cached: each call indexes Game.Instance.planets directly, so a number past the end of
    /// the list fails there.
    /// </summary>
    public Planet GetPlanet(int PlanetNumber)
    {
        return Game.Instance.planets[PlanetNumber];
    }


    /// <summary>
    /// Chosen by TutorialLevel at first read and cached. Level 0 gives planets[1] and any other
    /// level gives planets[8].
    /// </summary>
    public Planet EnemyPlanet
    {
        get
        {
            if ( enemyPlanet == null )
            {
                if ( TutorialLevel == 0 )
                {
                    enemyPlanet = Game.Instance.planets[1];
                }
                else
                {
                    enemyPlanet = Game.Instance.planets[8];
                }
            }
            return enemyPlanet;
        }
    }
    private Planet enemyPlanet;

    /// <summary>
    /// The planet to capture in tutorial 2 is fixed at planets[2].
    /// </summary>
    public Planet PlanetToTake
    {
        get
        {
            if ( planetToTake == null )
            {
                planetToTake = Game.Instance.planets[2];
            }
            return planetToTake;
        }
    }
    private Planet planetToTake;

    /// <summary>
    /// Once set, SetTutorialMessage and SetTutorialMessageFromFile ignore every descriptor except
    /// "E". This is what keeps repeat calls from duplicating instruction lines.
    /// </summary>
    private bool HasSetMessage = false;
    /// <summary>
    /// Stores the goal result in IsWaitingForEnterKey, swaps the single status line, and closes the
    /// instance to further instruction lines. Every message step calls it last or near the end.
    /// </summary>
    public void EndMessages(bool AreConditionsComplete)
    {
        IsWaitingForEnterKey = AreConditionsComplete;
        //now remove ours
        for ( int i = 0; i < ZenmevelGUIManager.Instance.LocalMessages.Count; i++ )
        {
            if ( ZenmevelGUIManager.Instance.LocalMessages[ i ].Descriptor == "E" )
            {
                ZenmevelGUIManager.Instance.LocalMessages.RemoveAt( i );
                i--;
            }
        }
        if ( AreConditionsComplete )
        {
            // Adds the new status line after the removal, so exactly one "E" line from this path
            // is in the list. It is green with the All_Cmplt text or salmon with All_Incmplt.
            SetTutorialMessage( "E", ColorMath.LightGreen, Language.CurrentTutorialSteps.GetValue("All_Cmplt"));
        }
        else
        {
            SetTutorialMessage( "E", ColorMath.LightSalmon, Language.CurrentTutorialSteps.GetValue("All_Incmplt"));
        }

        HasSetMessage = true;
    }

    public void SetTutorialMessageFromFile(int Index)
    {
        SetTutorialMessageFromFile( "M", ColorMath.White, Index );
    }
    public void SetTutorialMessageFromFile(Color C, int Index)
    {
        SetTutorialMessageFromFile( "M", C, Index );
    }
    /// <summary>
    /// Looks up the text under FromFilePrefix plus Index, for example "Bas_GalMap_" plus 3 gives
    /// "Bas_GalMap_3". It returns early when instruction lines are closed or when there is no
    /// renderer, so the lookup is skipped too.
    /// </summary>
    public void SetTutorialMessageFromFile(string Descriptor, Color C, int Index)
    {
        if ( HasSetMessage && Descriptor != "E" )
            return;
        if ( Game.Instance.renderer == null )
        {
            return;
        }
        SetTutorialMessage( Descriptor, C, Language.CurrentTutorialSteps.GetValue(FromFilePrefix+Index));
    }

    public void SetTutorialMessage(string Text)
    {
        SetTutorialMessage( "M", ColorMath.White, Text );
    }
    public void SetTutorialMessage(Color C, string Text)
    {
        SetTutorialMessage( "M", C, Text );
    }
    /// <summary>
    /// With no renderer nothing is posted, though EndMessages still sets HasSetMessage. Otherwise a
    /// TextLine in the LightNormal font is added with a display deadline 300 days ahead, and the
    /// stats window is flagged that a new line arrived.
    /// </summary>
    public void SetTutorialMessage(string Descriptor, Color C, string Text)
    {
        if ( HasSetMessage && Descriptor != "E" )
            return;
        if ( Game.Instance.renderer == null )
        {
            return;
        }
        TextLine line = new TextLine( Descriptor, Text, FontType.LightNormal, C );
        line.IsDisplayUntilSet = true;
        line.DisplayUntil = DateTime.Now.AddDays( 300 );
        ZenmevelGUIManager.Instance.LocalMessages.Add( line );
        InGameStatsWindow.Instance.ChatLineHasComeInSinceLastLogDisplay = true;
    }

    /// <summary>
    /// The index advances only past command-station units. Any other unit at index i is removed and
    /// the loop tests the same index again, so it ends only when each removal shortens
    /// FgPlayerUnits.
    /// </summary>
    public void RemoveAllExistingShips()
    {
        foreach ( Planet p in Game.Instance.planets )
        {
            int i = 0;
            ForegroundObject f = null;
            while ( p.FgPlayerUnits.Count > i )
            {
                f = p.FgPlayerUnits[i];
                if ( f.UnitData.ShipType == ShipType.Command_Station )
                {
                    i++;
                    //skip it
                    continue;
                }
                Game.Instance.RemoveFgObject( f, false );
            }
        }
    }
    /// <summary>
    /// Same index scheme as RemoveAllExistingShips: non-matching units are stepped over and
    /// matching ones are removed in place. Units of every owner are affected.
    /// </summary>
    public void RemoveAllShipsOfType(ForegroundObjectType Type)
    {
        foreach ( Planet p in Game.Instance.planets )
        {
            int i = 0;
            ForegroundObject f = null;
            while ( p.FgPlayerUnits.Count > i )
            {
                f = p.FgPlayerUnits[i];
                if ( f.Type != Type )
                {
                    i++;
                    continue;
                }
                Game.Instance.RemoveFgObject( f, false );
            }
        }
    }

    /// <summary>
    /// All spawn helpers pass the same fixed flag and argument set to AddFgObject and take a new
    /// number from GetNextFGObjectNumber. Only position, planet, type and owner change.
    /// </summary>
    public ForegroundObject AddShip(int X, int Y, Planet P, ForegroundObjectType Type, int PlayerNumber)
    {
        ForegroundObject f = Game.Instance.AddFgObject( Game.Instance.GetNextFGObjectNumber(), X, Y, P, Type, PlayerNumber, false, 
            false, false, false,
            false, true, true, ActionStatus.Normal, null, -1, false );
        return f;
    }
    /// <summary>
    /// Places the new unit on the given ship's current planet at its center point, so AtShip must
    /// not be null.
    /// </summary>
    public ForegroundObject AddShipAtShip(ForegroundObject AtShip, ForegroundObjectType Type, int PlayerNumber)
    {
        ForegroundObject f = Game.Instance.AddFgObject( Game.Instance.GetNextFGObjectNumber(), AtShip.LocationCenter.X, AtShip.LocationCenter.Y, AtShip.CurrentPlanet, Type, PlayerNumber, false,
            false, false, false,
            false, true, true, ActionStatus.Normal, null, -1, false );
        return f;
    }
    /// <summary>
    /// Same as above, but anchored to a non-unit object such as a wormhole or resource.
    /// </summary>
    public ForegroundObject AddShipAtShip(OtherObject AtObject, ForegroundObjectType Type, int PlayerNumber)
    {
        ForegroundObject f = Game.Instance.AddFgObject( Game.Instance.GetNextFGObjectNumber(), AtObject.LocationCenter.X, AtObject.LocationCenter.Y, AtObject.CurrentPlanet, Type, PlayerNumber, false,
            false, false, false,
            false, true, true, ActionStatus.Normal, null, -1, false );
        return f;
    }

    /// <summary>
    /// Spawns the unit and, if AddFgObject returned one, sets it to guard ObjectToGuard. The object
    /// overloads of the random helpers pass null here.
    /// </summary>
    public ForegroundObject AddGuardingShip(int X, int Y, Planet P, ForegroundObjectType Type, int PlayerNumber, ForegroundObject ObjectToGuard)
    {
        ForegroundObject f = Game.Instance.AddFgObject( Game.Instance.GetNextFGObjectNumber(), X, Y, P, Type, PlayerNumber, false,
            false, false, false,
            false, true, true, ActionStatus.Normal, null, -1, false );
        if(f != null) f.SetGuardingObject( ObjectToGuard, true );
        return f;
    }

    public ForegroundObject AddGuardingShip(ForegroundObject ObjectToGuard, ForegroundObjectType Type, int PlayerNumber)
    {
        ForegroundObject f = Game.Instance.AddFgObject( Game.Instance.GetNextFGObjectNumber(), ObjectToGuard.LocationCenter.X, ObjectToGuard.LocationCenter.Y, ObjectToGuard.CurrentPlanet, Type, PlayerNumber, false,
            false, false, false,
            false, true, true, ActionStatus.Normal, null, -1, false );
        if(f != null) f.SetGuardingObject( ObjectToGuard, true );
        return f;
    }

    /// <summary>
    /// Adds an MLRSTurretRemains owned by the local player at (0,0) on the planet.
    /// </summary>
    public void RevealPlanet(Planet P)
    {
        AddShip( 0, 0, P, ForegroundObjectType.MLRSTurretRemains, Game.Instance.LocalPlayerNumber );
    }
       
    /// <summary>
    /// Returns the selected units of any owner on the planet in view. Units selected elsewhere are
    /// not included.
    /// </summary>
    public List<ForegroundObject> GetSelectedShips()
    {
        List<ForegroundObject> toReturn = new List<ForegroundObject>();
        Planet p = Game.Instance.CurrentPlanet;
        {
            foreach ( ForegroundObject fg in p.FgPlayerUnits )
            {
                if ( fg.IsSelected )
                {
                    toReturn.Add( fg );
                }
            }
        }
        return toReturn;
    }

    public bool IsTypeSelected(ForegroundObjectType Type)
    {
        List<ForegroundObject> list = GetSelectedShips();
        foreach ( ForegroundObject fg in list )
        {
            if ( fg.Type == Type )
                return true;
        }
        return false;
    }

    /// <summary>
    /// Keeps local-player units on the planet in view whose DestinationPoint is not empty under
    /// Mat.IsPointEmpty.
    /// </summary>
    public List<ForegroundObject> GetMovingShips()
    {
        List<ForegroundObject> toReturn = new List<ForegroundObject>();
        Planet p = Game.Instance.CurrentPlanet;
        {
            foreach ( ForegroundObject fg in p.FgPlayerUnits )
            {
                if(fg.PlayerNumber != LocalPlayer.Number)
                {
                    continue;
                }
                if ( !Mat.IsPointEmpty( fg.DestinationPoint ) )
                {
                    toReturn.Add( fg );
                }
            }
        }
        return toReturn;
    }
    
    public bool IsTypeMoving(ForegroundObjectType Type)
    {
        List<ForegroundObject> list = GetMovingShips();
        foreach ( ForegroundObject fg in list )
        {
            if ( fg.Type == Type )
                return true;
        }
        return false;
    }
    
    /// <summary>
    /// Keeps local-player units on the planet in view that have at least one Wormhole command
    /// queued. The break stops each unit from being added twice.
    /// </summary>
    public List<ForegroundObject> GetShipsWithWormholeTravelPath()
    {
        List<ForegroundObject> toReturn = new List<ForegroundObject>();
        Planet p = Game.Instance.CurrentPlanet;
        {
            foreach ( ForegroundObject fg in p.FgPlayerUnits )
            {
                if ( fg.PlayerNumber != LocalPlayer.Number )
                {
                    continue;
                }
                if (fg.CurrentCommands != null && fg.CurrentCommands.Count > 0)
                {
                    foreach(UnitCommand uc in fg.CurrentCommands)
                    {
                        if(uc.Type == UnitCommandType.Wormhole)
                        {
                            toReturn.Add(fg);
                            break;
                        }
                    }
                }
            }
        }
        return toReturn;
    }

    /// <summary>
    /// Scans the queued Wormhole commands of each matching ship and returns true at the first one
    /// targeting P. Ships on planets not in view are never checked.
    /// </summary>
    public bool IsTypeMovingToPlanet(ForegroundObjectType Type, Planet P)
    {
        List<ForegroundObject> list = GetShipsWithWormholeTravelPath();
        foreach ( ForegroundObject fg in list )
        {
            if ( fg.Type == Type )
            {
                if ( fg.CurrentCommands != null && fg.CurrentCommands.Count > 0 )
                {
                    foreach ( UnitCommand uc in fg.CurrentCommands )
                    {
                        if ( uc.Type == UnitCommandType.Wormhole )
                        {
                            if ( uc.TargetPlanet == P )
                                return true;
                        }
                    }
                }
            }
        }
        return false;
    }
    
    /// <summary>
    /// Checks only FgPlayerUnits on P for a local unit of the type; cold storage is not included
    /// here.
    /// </summary>
    public bool IsTypeOnPlanet(ForegroundObjectType Type, Planet P)
    {
        foreach ( ForegroundObject fg in P.FgPlayerUnits )
        {
            if ( fg.PlayerNumber != LocalPlayer.Number )
            {
                continue;
            }
            if ( fg.Type == Type )
            {
                return true;
            }
        }

        return false;
    }
    
    /// <summary>
    /// Returns the first local match, planets in list order and then units in list order, or null
    /// if none.
    /// </summary>
    public ForegroundObject GetShipOfTypeFromAnyPlanet(ForegroundObjectType Type)
    {
        foreach (Planet p in Game.Instance.planets)
        {
            foreach ( ForegroundObject fg in p.FgPlayerUnits )
            {
                if ( fg.PlayerNumber != LocalPlayer.Number )
                {
                    continue;
                }
                if ( fg.Type == Type )
                {
                    return fg;
                }
            }
        }
        return null;
    }
    
    /// <summary>
    /// Local units of the type across every planet's FgPlayerUnits. It returns an empty list, never
    /// null.
    /// </summary>
    public List<ForegroundObject> GetAllShipsOfTypeFromAnyPlanet(ForegroundObjectType Type)
    {
        List<ForegroundObject> ships = new List<ForegroundObject>();
        foreach ( Planet p in Game.Instance.planets )
        {
            foreach ( ForegroundObject fg in p.FgPlayerUnits )
            {
                if ( fg.PlayerNumber != LocalPlayer.Number )
                {
                    continue;
                }
                if ( fg.Type == Type )
                {
                    ships.Add( fg );
                }
            }
        }
        return ships;
    }
    
    /// <summary>
    /// Unlike the any-planet version, this filters by the given owner and also adds matches from
    /// FgColdStorageUnits. That is why counts taken with it include stored units.
    /// </summary>
    public List<ForegroundObject> GetAllShipsOfTypeFromPlanet(ForegroundObjectType Type, Planet p, int PlayerNumber)
    {
        List<ForegroundObject> ships = new List<ForegroundObject>();
        foreach ( ForegroundObject fg in p.FgPlayerUnits )
        {
            if ( fg.PlayerNumber != PlayerNumber )
            {
                continue;
            }
            if ( fg.Type == Type )
            {
                ships.Add( fg );
            }
        }
        foreach ( ForegroundObject fg in p.FgColdStorageUnits )
        {
            if ( fg.PlayerNumber != PlayerNumber )
            {
                continue;
            }
            if ( fg.Type == Type )
            {
                ships.Add( fg );
            }
        }

        return ships;
    }
    
    /// <summary>
    /// Like GetAllShipsOfTypeFromAnyPlanet, but keeps only units with at least one Wormhole command
    /// queued.
    /// </summary>
    public List<ForegroundObject> GetAllShipsOfTypeFromAnyPlanetWithWormholePath(ForegroundObjectType Type)
    {
        List<ForegroundObject> ships = new List<ForegroundObject>();
        foreach ( Planet p in Game.Instance.planets )
        {
            foreach ( ForegroundObject fg in p.FgPlayerUnits )
            {
                if ( fg.PlayerNumber != LocalPlayer.Number )
                {
                    continue;
                }
                if ( fg.Type == Type )
                {
                    if ( fg.CurrentCommands != null && fg.CurrentCommands.Count > 0 )
                    {
                        foreach ( UnitCommand uc in fg.CurrentCommands )
                        {
                            if ( uc.Type == UnitCommandType.Wormhole )
                            {
                                ships.Add( fg );
                                break;
                            }
                        }
                    }
                }
            }
        }
        return ships;
    }
    
    /// <summary>
    /// Returns the center of the first wormhole on ToPlanet whose endpoint is FromPlanet. If there
    /// is none it returns (0,0), which then serves as a normal position.
    /// </summary>
    public ZenmevelPoint FindWormholeLocationIn(Planet ToPlanet, Planet FromPlanet)
    {
        foreach ( OtherObject o in ToPlanet.FgWormholes )
        {
            if ( o.WormholeEndpoint == FromPlanet )
            {
                return o.LocationCenter;
            }
        }
        return ZenmevelPoint.Create( 0, 0 );
    }
    
    /// <summary>
    /// Places one post on each non-wormhole resource, in FgResources order, until
    /// NumberCommandPosts exist. A planet with fewer such resources gets fewer posts: asking for 15
    /// with 10 eligible resources makes 10.
    /// </summary>
    public void AddCommandPosts(Planet P, int NumberCommandPosts, int PlayerNumber, MersenneTwister MapRandom, params ForegroundObjectType[] CommandPostTypes)
    {
        int numberMade = 0;
        foreach ( OtherObject o in P.FgResources )
        {
            if ( o.IsWormhole )
            {
                //wormhole
                continue;
            }
            // With a single type no random number is drawn, so a one-type call does not advance
            // MapRandom. With several types, each post draws one.
            Game.Instance.AddFgObject( Game.Instance.GetNextFGObjectNumber(), o.LocationCenter.X, o.LocationCenter.Y, P, CommandPostTypes.Length == 1 ? CommandPostTypes[0] : CommandPostTypes[ MapRandom.Next(0, CommandPostTypes.Length) ], PlayerNumber, false,
            false, false, false,
            false, true, true, ActionStatus.Normal, null, -1, false );
            numberMade++;
            if ( numberMade >= NumberCommandPosts )
            {
                break;
            }
        }
    }
    
    /// <summary>
    /// Same placement rule as the params overload, with the type choices taken from a list such as
    /// a buy category's SubTypes.
    /// </summary>
    public void AddCommandPosts(Planet P, int NumberCommandPosts, int PlayerNumber, MersenneTwister MapRandom, List<ForegroundObjectType> CommandPostTypes)
    {
        int numberMade = 0;
        foreach ( OtherObject o in P.FgResources )
        {
            if ( o.IsWormhole )
            {
                //wormhole
                continue;
            }
            Game.Instance.AddFgObject( Game.Instance.GetNextFGObjectNumber(), o.LocationCenter.X, o.LocationCenter.Y, P, CommandPostTypes.Count == 1 ? CommandPostTypes[0] : CommandPostTypes[ MapRandom.Next( 0, CommandPostTypes.Count ) ], PlayerNumber, false,
            false, false, false,
            false, true, true, ActionStatus.Normal, null, -1, false );
            numberMade++;
            if ( numberMade >= NumberCommandPosts )
            {
                break;
            }
        }
    }

    /// <summary>
    /// Static and shared by every instance and by all four random-group helpers. Each helper clears
    /// it before filling, so it holds only the current call's types.
    /// </summary>
    private static List<ForegroundObjectType> randomTypes = new List<ForegroundObjectType>();
    /// <summary>
    /// For each type it draws a count from MapRandom, queues that many copies, shuffles the queue,
    /// and spawns each entry as a guard of ToGuard at its center. Passing Fighter and Bomber with
    /// counts of 20 and 33 spawns 53 shuffled guards.
    /// </summary>
    public void AddRandomNumberOfShips(ForegroundObject ToGuard, int PlayerNumber, MersenneTwister MapRandom, int Min, int Max, params ForegroundObjectType[] Types)
    {
        if ( ToGuard == null ) return;
        randomTypes.Clear();
        int numberToAdd = 0;
        foreach ( ForegroundObjectType type in Types )
        {
            numberToAdd = MapRandom.Next(Min, Max);
            for ( ; numberToAdd > 0 ; numberToAdd-- )
            {
                randomTypes.Add( type );
            }
        }
        //randomize three times
        Configuration.Randomize( randomTypes, MapRandom );
        Configuration.Randomize( randomTypes, MapRandom );
        Configuration.Randomize( randomTypes, MapRandom );
        // The three shuffles also draw from MapRandom, so they advance the shared generator like
        // the count draws.
        foreach ( ForegroundObjectType type in randomTypes )
        {
            AddGuardingShip( ToGuard.LocationCenter.X, ToGuard.LocationCenter.Y, ToGuard.CurrentPlanet,
                type, PlayerNumber, ToGuard );
        }
    }
    /// <summary>
    /// Same as the unit overload, but the ships spawn at the object's center with a null guard
    /// target, as used for mines at wormholes.
    /// </summary>
    public void AddRandomNumberOfShips(OtherObject LocatedAround, int PlayerNumber, MersenneTwister MapRandom, int Min, int Max, params ForegroundObjectType[] Types)
    {
        if ( LocatedAround == null )
            return;
        randomTypes.Clear();
        int numberToAdd = 0;
        foreach ( ForegroundObjectType type in Types )
        {
            numberToAdd = MapRandom.Next( Min, Max );
            for ( ; numberToAdd > 0 ; numberToAdd-- )
            {
                randomTypes.Add( type );
            }
        }
        //randomize three times
        Configuration.Randomize( randomTypes, MapRandom );
        Configuration.Randomize( randomTypes, MapRandom );
        Configuration.Randomize( randomTypes, MapRandom );
        foreach ( ForegroundObjectType type in randomTypes )
        {
            AddGuardingShip( LocatedAround.LocationCenter.X, LocatedAround.LocationCenter.Y, LocatedAround.CurrentPlanet,
                type, PlayerNumber, null );
        }
    }

    /// <summary>
    /// First picks NumberOfTypesToAdd entries from Types, repeats allowed, then proceeds like
    /// AddRandomNumberOfShips with those picks. If Fighter is picked twice among two picks, only
    /// Fighters spawn, from two count draws.
    /// </summary>
    public void AddRandomSubsetOfShips(ForegroundObject ToGuard, int PlayerNumber, MersenneTwister MapRandom, int Min, int Max, int NumberOfTypesToAdd, params ForegroundObjectType[] Types)
    {
        if ( ToGuard == null ) return;
        ForegroundObjectType[] randomTypesBeingUsed = new ForegroundObjectType[ NumberOfTypesToAdd ];
        for ( int i = 0; i < randomTypesBeingUsed.Length ; i++ )
        {
            randomTypesBeingUsed[ i ] = Types[ MapRandom.Next( 0, Types.Length ) ];
        }
        randomTypes.Clear();
        int numberToAdd = 0;
        foreach ( ForegroundObjectType type in randomTypesBeingUsed )
        {
            numberToAdd = MapRandom.Next(Min, Max);
            for ( ; numberToAdd > 0 ; numberToAdd-- )
            {
                randomTypes.Add( type );
            }
        }
        //randomize three times
        Configuration.Randomize( randomTypes, MapRandom );
        Configuration.Randomize( randomTypes, MapRandom );
        Configuration.Randomize( randomTypes, MapRandom );
        foreach ( ForegroundObjectType type in randomTypes )
        {
            AddGuardingShip( ToGuard.LocationCenter.X, ToGuard.LocationCenter.Y, ToGuard.CurrentPlanet,
                type, PlayerNumber, ToGuard );
        }
    }
    /// <summary>
    /// The object-anchored version of the subset helper: same type picks and counts, with a null
    /// guard target.
    /// </summary>
    public void AddRandomSubsetOfShips(OtherObject LocatedAround, int PlayerNumber, MersenneTwister MapRandom, int Min, int Max, int NumberOfTypesToAdd, params ForegroundObjectType[] Types)
    {
        if ( LocatedAround == null ) return;
        ForegroundObjectType[] randomTypesBeingUsed = new ForegroundObjectType[ NumberOfTypesToAdd ];
        for ( int i = 0; i < randomTypesBeingUsed.Length ; i++ )
        {
            randomTypesBeingUsed[ i ] = Types[ MapRandom.Next( 0, Types.Length ) ];
        }
        randomTypes.Clear();
        int numberToAdd = 0;
        foreach ( ForegroundObjectType type in randomTypesBeingUsed )
        {
            numberToAdd = MapRandom.Next( Min, Max );
            for ( ; numberToAdd > 0 ; numberToAdd-- )
            {
                randomTypes.Add( type );
            }
        }
        //randomize three times
        Configuration.Randomize( randomTypes, MapRandom );
        Configuration.Randomize( randomTypes, MapRandom );
        Configuration.Randomize( randomTypes, MapRandom );
        foreach ( ForegroundObjectType type in randomTypes )
        {
            AddGuardingShip( LocatedAround.LocationCenter.X, LocatedAround.LocationCenter.Y, LocatedAround.CurrentPlanet,
                type, PlayerNumber, null );
        }
    }

    /// <summary>
    /// Static scratch list shared across instances. It is cleared before it is filled and again
    /// right after the pick.
    /// </summary>
    private static List<OtherObject> validWormholes = new List<OtherObject>();
    /// <summary>
    /// Warps in one attacker for PlayerNumber at a random qualifying wormhole, unless the cap is
    /// reached or no wormhole qualifies. It draws from Configuration.PermanentRandom, not the map
    /// random.
    /// </summary>
    public void AddRandomShipAtWormhole(Planet TargetPlanet, int PlayerNumber, int ShipCap, params ForegroundObjectType[] Types)
    {
        // Counts all of PlayerNumber's units in the planet's rollup. With ShipCap 3 and 3 units
        // already present, nothing spawns.
        if ( TargetPlanet.Units[ PlayerNumber ].Units.Count >= ShipCap )
            return;
        validWormholes.Clear();
        foreach ( OtherObject o in TargetPlanet.FgWormholes )
        {
            // A wormhole qualifies only if its far end is a planet that PlayerNumber controls, so
            // raiders enter from that player's own territory. Wormholes with no endpoint are
            // skipped.
            if ( o.WormholeEndpoint == null || o.WormholeEndpoint.ControllingPlayer != PlayerNumber )
            {
                continue;
            }
            validWormholes.Add( o );
        }
        if ( validWormholes.Count == 0 )
            return;
        OtherObject o2 = validWormholes[ Configuration.PermanentRandom.Next( 0, validWormholes.Count ) ];
        validWormholes.Clear();
        // One random type from Types spawns at the chosen wormhole, and the warp-in sound plays
        // only when a ship was added.
        AddShipAtShip( o2, Types[ Configuration.PermanentRandom.Next( 0, Types.Length ) ], PlayerNumber );
        Game.Instance.PlaySound( "WarpInEnemy", SoundType.ShipSounds );
    }
}
