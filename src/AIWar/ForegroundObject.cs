/*
 * Sets up the display state of a foreground object from its Type when InitializeType is called.
 * The switch reads Type, so Type must be set before the call. Each known type makes one of two
 * setup calls. InitializePlayerTypeAnimator gets one GalaxyView path. InitializeAnimator also gets
 * a Ships (or Resources) folder path first. Both get two integers and, for some types, a flag, an
 * angle value and a second flag. Mines, several remains types and the warp gate also set Rotation
 * from a random draw, and any type without a case throws, so every new enum value needs a case
 * here before objects of that type can be initialized.
 */
using System;

namespace AIWar
{
    public partial class ForegroundObject
    {
        /// <summary>
        /// Returns nothing. Its only effects are the setup call made for the current Type and, for
        /// a few types, the write to Rotation. A type that reaches default leaves the object
        /// without any setup call and raises an exception to the caller instead.
        /// </summary>
        public void InitializeType()
        {
            // Each section ends in break because C# forbids falling from one non-empty section
            // into the next. Stacked case labels with no statements between them share the body
            // that follows. The whole switch is one declaration space for locals, which is why the
            // random-rotation sections each use their own variable name.
            switch (Type)
            {
                // The plain fighter tiers use the GalaxyView\Fighter path, which in the written
                // string is a single backslash because "\\" is the C# escape for one. Fighter and
                // FighterII pass 4, 2. The mercenary variant below passes 1, 0. Types that share a
                // path still keep their own integer pairs, so changing one case does not change
                // its siblings.
                case ForegroundObjectType.Fighter:
					InitializePlayerTypeAnimator("GalaxyView\\Fighter", 4, 2);
                    break;
                // FighterII repeats Fighter's arguments exactly. To give the two tiers different
                // setups, edit this section alone. Merging the labels would remove that
                // separation.
                case ForegroundObjectType.FighterII:
				    InitializePlayerTypeAnimator("GalaxyView\\Fighter", 4, 2);
                    break;
                // The mercenary fighter shares the Fighter path but passes 1, 0 instead of the 4,
                // 2 used by the first two tiers, so it is set up with different integers against
                // the same path.
                case ForegroundObjectType.MercenaryFighter:
                    InitializePlayerTypeAnimator("GalaxyView\\Fighter", 1, 0);
                    break;
                case ForegroundObjectType.FighterIII:
				    InitializePlayerTypeAnimator("GalaxyView\\Fighter", 3, 2);
                    break;
                case ForegroundObjectType.FighterIV:
				    InitializePlayerTypeAnimator("GalaxyView\\Fighter",  3,  2);
                    break;
                // Every standard bomber tier and CoreBomber passes 3, 4 with GalaxyView\Bomber.
                // Only MercenaryBomber, with 1, 0, breaks that pattern within the family.
                case ForegroundObjectType.Bomber:
				    InitializePlayerTypeAnimator("GalaxyView\\Bomber",  3,  4);
                    break;
                case ForegroundObjectType.BomberII:
				    InitializePlayerTypeAnimator("GalaxyView\\Bomber",  3,  4);
                    break;
                // Same path as the other bombers but with the 1, 0 pair, matching the mercenary
                // fighter's choice.
                case ForegroundObjectType.MercenaryBomber:
                    InitializePlayerTypeAnimator("GalaxyView\\Bomber", 1, 0);
                    break;
                case ForegroundObjectType.BomberIII:
				    InitializePlayerTypeAnimator("GalaxyView\\Bomber",  3,  4);
                    break;
                case ForegroundObjectType.BomberIV:
				    InitializePlayerTypeAnimator("GalaxyView\\Bomber",  3,  4);
                    break;
                // CoreBomber needs no separate path. It reuses the bomber path and the 3, 4 pair,
                // so any change to the shared path has to be made in each bomber section, since
                // the sections are independent calls rather than stacked labels.
                case ForegroundObjectType.CoreBomber:
				    InitializePlayerTypeAnimator("GalaxyView\\Bomber",  3,  4);
                    break;
                // The missile ship tiers, the mercenary cruiser and the cruiser tiers all use
                // GalaxyView\Missile. The missile ships pass 3, 2, the cruisers 3, 3 and the
                // mercenary 1, 0, so the path alone does not identify the integer pair.
                case ForegroundObjectType.MissileShip:
				    InitializePlayerTypeAnimator("GalaxyView\\Missile",  3,  2);
                    break;
                case ForegroundObjectType.MissileShipII:
				    InitializePlayerTypeAnimator("GalaxyView\\Missile",  3,  2);
                    break;
                // The mercenary cruiser sits between missile ship and cruiser sections and, like
                // the other mercenaries shown so far, passes 1, 0.
                case ForegroundObjectType.MercenaryCruiser:
                    InitializePlayerTypeAnimator("GalaxyView\\Missile", 1, 0);
                    break;
                // Cruiser, CruiserIV and CoreBattleCruiser pass 3, 3 with the Missile path. No
                // case for other cruiser tiers appears in this switch, so any such enum value
                // would reach default and throw.
                case ForegroundObjectType.Cruiser:
				    InitializePlayerTypeAnimator("GalaxyView\\Missile",  3,  3);
                    break;
                case ForegroundObjectType.CruiserIV:
				    InitializePlayerTypeAnimator("GalaxyView\\Missile",  3,  3);
                    break;
                case ForegroundObjectType.CoreBattleCruiser:
				    InitializePlayerTypeAnimator("GalaxyView\\Missile",  3,  3);
                    break;
                // All four bulletproof fighter tiers make identical calls with
                // GalaxyView\BulletFighter and 3, 3. They are written as separate sections, not
                // stacked labels, so each must be edited on its own.
                case ForegroundObjectType.BulletproofFighter:
                    InitializePlayerTypeAnimator("GalaxyView\\BulletFighter", 3, 3);
                    break;
                case ForegroundObjectType.BulletproofFighterII:
                    InitializePlayerTypeAnimator("GalaxyView\\BulletFighter", 3, 3);
                    break;
                case ForegroundObjectType.BulletproofFighterIII:
                    InitializePlayerTypeAnimator("GalaxyView\\BulletFighter", 3, 3);
                    break;
                case ForegroundObjectType.BulletproofFighterIV:
                    InitializePlayerTypeAnimator("GalaxyView\\BulletFighter", 3, 3);
                    break;
                // Each micro fighter tier passes 1, 0 with the MicroFighter path, giving the four
                // tiers one setup.
                case ForegroundObjectType.MicroFighter:
                    InitializePlayerTypeAnimator("GalaxyView\\MicroFighter", 1, 0);
                    break;
                case ForegroundObjectType.MicroFighterII:
                    InitializePlayerTypeAnimator("GalaxyView\\MicroFighter", 1, 0);
                    break;
                case ForegroundObjectType.MicroFighterIII:
                    InitializePlayerTypeAnimator("GalaxyView\\MicroFighter", 1, 0);
                    break;
                case ForegroundObjectType.MicroFighterIV:
                    InitializePlayerTypeAnimator("GalaxyView\\MicroFighter", 1, 0);
                    break;
                // This is the first InitializeAnimator call. It takes a folder string ending in a
                // backslash (here Ships\Raider\) ahead of the GalaxyView path, and both strings
                // use doubled backslashes in source. Raider passes 3, 2. The other raider tiers
                // use their own Ships folders but share GalaxyView\Raider.
                case ForegroundObjectType.Raider:
				    InitializeAnimator("Ships\\Raider\\", "GalaxyView\\Raider",  3,  2);
                    break;
                // RaiderII passes 1, 0 while Raider, RaiderIII and RaiderIV pass 3, 2. Its Ships
                // folder name matches the enum name, RaiderII.
                case ForegroundObjectType.RaiderII:
                    InitializeAnimator("Ships\\RaiderII\\", "GalaxyView\\Raider", 1, 0);
                    break;
                // RaiderIII and RaiderIV each point at a Ships folder named after the tier, with
                // the shared Raider GalaxyView path and the 3, 2 pair.
                case ForegroundObjectType.RaiderIII:
				    InitializeAnimator("Ships\\RaiderIII\\", "GalaxyView\\Raider",  3,  2);
                    break;
                case ForegroundObjectType.RaiderIV:
				    InitializeAnimator("Ships\\RaiderIV\\", "GalaxyView\\Raider",  3,  2);
                    break;
                // CoreRaider points at Ships\CoreRaider\ and passes 1, 0, like RaiderII rather
                // than the 3, 2 tiers.
                case ForegroundObjectType.CoreRaider:
				    InitializeAnimator("Ships\\CoreRaider\\", "GalaxyView\\Raider",  1,  0);
                    break;
                // The parasite family shares GalaxyView\Parasite. The integers vary by tier:
                // Parasite passes 4, 3, ParasiteII passes 3, 3, and the mercenary, III, IV and
                // CoreLeech variants pass 1, 0.
                case ForegroundObjectType.Parasite:
                    InitializePlayerTypeAnimator("GalaxyView\\Parasite", 4, 3);
                    break;
                // ParasiteII uses 3, 3, one less in the first integer than Parasite's 4, 3. This
                // is the only parasite section with that pair.
                case ForegroundObjectType.ParasiteII:
                    InitializePlayerTypeAnimator("GalaxyView\\Parasite", 3, 3);
                    break;
                case ForegroundObjectType.MercenaryParasite:
                    InitializePlayerTypeAnimator("GalaxyView\\Parasite", 1, 0);
                    break;
                // ParasiteIII and ParasiteIV drop to 1, 0, the same pair as MercenaryParasite two
                // sections above.
                case ForegroundObjectType.ParasiteIII:
                    InitializePlayerTypeAnimator("GalaxyView\\Parasite", 1, 0);
                    break;
                case ForegroundObjectType.ParasiteIV:
                    InitializePlayerTypeAnimator("GalaxyView\\Parasite", 1, 0);
                    break;
                // CoreLeech has no path of its own. It reuses the parasite path with 1, 0, so a
                // change to the parasite path affects it only if this section is edited too.
                case ForegroundObjectType.CoreLeech:
                    InitializePlayerTypeAnimator("GalaxyView\\Parasite", 1, 0);
                    break;
                // All VampireClaw tiers and CoreDemonHand pass the VampireClaw path with 1, 0 as
                // independent sections.
                case ForegroundObjectType.VampireClaw:
                    InitializePlayerTypeAnimator("GalaxyView\\VampireClaw", 1, 0);
                    break;
                case ForegroundObjectType.VampireClawII:
                    InitializePlayerTypeAnimator("GalaxyView\\VampireClaw", 1, 0);
                    break;
                case ForegroundObjectType.VampireClawIII:
                    InitializePlayerTypeAnimator("GalaxyView\\VampireClaw", 1, 0);
                    break;
                case ForegroundObjectType.VampireClawIV:
                    InitializePlayerTypeAnimator("GalaxyView\\VampireClaw", 1, 0);
                    break;
                case ForegroundObjectType.CoreDemonHand:
                    InitializePlayerTypeAnimator("GalaxyView\\VampireClaw", 1, 0);
                    break;
                // Raptor and RaptorII pass 3, 3. RaptorIII, RaptorIV and CorePredator pass 1, 0
                // with the same GalaxyView\Raptor path.
                case ForegroundObjectType.Raptor:
				    InitializePlayerTypeAnimator("GalaxyView\\Raptor",  3,  3);
                    break;
                case ForegroundObjectType.RaptorII:
				    InitializePlayerTypeAnimator("GalaxyView\\Raptor",  3,  3);
                    break;
                case ForegroundObjectType.RaptorIII:
                    InitializePlayerTypeAnimator("GalaxyView\\Raptor", 1, 0);
                    break;
                case ForegroundObjectType.RaptorIV:
                    InitializePlayerTypeAnimator("GalaxyView\\Raptor", 1, 0);
                    break;
                case ForegroundObjectType.CorePredator:
                    InitializePlayerTypeAnimator("GalaxyView\\Raptor", 1, 0);
                    break;
                // The sniper ordering is reversed from most families: Sniper and SniperII pass 1,
                // 0, while SniperIII and SniperIV pass 3, 3.
                case ForegroundObjectType.Sniper:
                    InitializePlayerTypeAnimator("GalaxyView\\Sniper", 1, 0);
                    break;
                case ForegroundObjectType.SniperII:
                    InitializePlayerTypeAnimator("GalaxyView\\Sniper", 1, 0);
                    break;
                // These two upper sniper tiers carry the 3, 3 pair used by the raptor and
                // bulletproof families.
                case ForegroundObjectType.SniperIII:
                    InitializePlayerTypeAnimator("GalaxyView\\Sniper", 3, 3);
                    break;
                case ForegroundObjectType.SniperIV:
                    InitializePlayerTypeAnimator("GalaxyView\\Sniper", 3, 3);
                    break;
                // Turret, TurretII, TurretIII and CoreTurret share GalaxyView\Turret with 1, 0.
                // The matching remains types are handled far below under a single stacked group
                // instead.
                case ForegroundObjectType.Turret:
                    InitializePlayerTypeAnimator("GalaxyView\\Turret", 1, 0);
                    break;
                case ForegroundObjectType.TurretII:
                    InitializePlayerTypeAnimator("GalaxyView\\Turret", 1, 0);
                    break;
                case ForegroundObjectType.TurretIII:
                    InitializePlayerTypeAnimator("GalaxyView\\Turret", 1, 0);
                    break;
                case ForegroundObjectType.CoreTurret:
                    InitializePlayerTypeAnimator("GalaxyView\\Turret", 1, 0);
                    break;
                // The MLRS turret tiers pass 1, 0 with their own path. They are separate from the
                // MLRS ship family further down, which uses GalaxyView\MLRS.
                case ForegroundObjectType.MLRSTurret:
                    InitializePlayerTypeAnimator("GalaxyView\\MLRSTurret", 1, 0);
                    break;
                case ForegroundObjectType.MLRSTurretII:
                    InitializePlayerTypeAnimator("GalaxyView\\MLRSTurret", 1, 0);
                    break;
                case ForegroundObjectType.MLRSTurretIII:
                    InitializePlayerTypeAnimator("GalaxyView\\MLRSTurret", 1, 0);
                    break;
                // Flak turret tiers mirror the MLRS turret pattern: one path, 1, 0, three separate
                // sections.
                case ForegroundObjectType.FlakTurret:
                    InitializePlayerTypeAnimator("GalaxyView\\FlakTurret", 1, 0);
                    break;
                case ForegroundObjectType.FlakTurretII:
                    InitializePlayerTypeAnimator("GalaxyView\\FlakTurret", 1, 0);
                    break;
                case ForegroundObjectType.FlakTurretIII:
                    InitializePlayerTypeAnimator("GalaxyView\\FlakTurret", 1, 0);
                    break;
                // Missile turret tiers use GalaxyView\MissileTurret, distinct from the missile
                // ship path, and pass 1, 0.
                case ForegroundObjectType.MissileTurret:
                    InitializePlayerTypeAnimator("GalaxyView\\MissileTurret", 1, 0);
                    break;
                case ForegroundObjectType.MissileTurretII:
                    InitializePlayerTypeAnimator("GalaxyView\\MissileTurret", 1, 0);
                    break;
                case ForegroundObjectType.MissileTurretIII:
                    InitializePlayerTypeAnimator("GalaxyView\\MissileTurret", 1, 0);
                    break;
                // The LazerTurret spelling is used as it stands in both the enum names and the
                // path string. A lookup with a different spelling would not match this path.
                case ForegroundObjectType.LazerTurret:
				    InitializePlayerTypeAnimator("GalaxyView\\LazerTurret",  1,  0);
                    break;
                case ForegroundObjectType.LazerTurretII:
				    InitializePlayerTypeAnimator("GalaxyView\\LazerTurret",  1,  0);
                    break;
                case ForegroundObjectType.LazerTurretIII:
				    InitializePlayerTypeAnimator("GalaxyView\\LazerTurret",  1,  0);
                    break;
                // The heavy beam turrets are the first calls here with a fourth and fifth
                // argument: true, and the value Mat.DegreesToRadiansF(90) returns. Other tiers
                // pass the same two extra values. Calls that stop after the integer pair take
                // whatever the callee's declaration supplies for the missing arguments.
                case ForegroundObjectType.HeavyBeamTurret:
                    InitializePlayerTypeAnimator("GalaxyView\\HeavyBeamTurret", 1, 0, true, Mat.DegreesToRadiansF(90));
                    break;
                case ForegroundObjectType.HeavyBeamTurretII:
                    InitializePlayerTypeAnimator("GalaxyView\\HeavyBeamTurret", 1, 0, true, Mat.DegreesToRadiansF(90));
                    break;
                case ForegroundObjectType.HeavyBeamTurretIII:
                    InitializePlayerTypeAnimator("GalaxyView\\HeavyBeamTurret", 1, 0, true, Mat.DegreesToRadiansF(90));
                    break;
                case ForegroundObjectType.HeavyBeamTurretIV:
                    InitializePlayerTypeAnimator("GalaxyView\\HeavyBeamTurret", 1, 0, true, Mat.DegreesToRadiansF(90));
                    break;
                // The heavy beam cannon modules go through InitializeAnimator with Ships folders
                // named HeavyBeamTurretIV and HeavyBeamTurretIII, not after the module names, and
                // they omit the true and angle arguments that the turret sections above pass.
                case ForegroundObjectType.HeavyBeamCannonModuleIV:
                    InitializeAnimator("Ships\\HeavyBeamTurretIV\\", "GalaxyView\\HeavyBeamTurret", 1, 0);
                    break;
                // The III module is listed after the IV module. Case order in a C# switch does not
                // change which section runs, so the order here carries no meaning.
                case ForegroundObjectType.HeavyBeamCannonModuleIII:
                    InitializeAnimator("Ships\\HeavyBeamTurretIII\\", "GalaxyView\\HeavyBeamTurret", 1, 0);
                    break;
                // AvengerShield pulls its Ships folder from RiotShieldI and its GalaxyView path
                // from the generic Module entry. Renaming either resource therefore also touches
                // this type.
                case ForegroundObjectType.AvengerShield:
                    InitializeAnimator("Ships\\RiotShieldI\\", "GalaxyView\\Module", 1, 0);
                    break;
                // The lightning turret tiers pass 3, 2. That is unlike most turret families above,
                // which pass 1, 0.
                case ForegroundObjectType.LightningTurret:
                    InitializePlayerTypeAnimator("GalaxyView\\LightningTurret", 3, 2);
                    break;
                case ForegroundObjectType.LightningTurretII:
                    InitializePlayerTypeAnimator("GalaxyView\\LightningTurret", 3, 2);
                    break;
                case ForegroundObjectType.LightningTurretIII:
                    InitializePlayerTypeAnimator("GalaxyView\\LightningTurret", 3, 2);
                    break;
                // The counter turrets each use their own GalaxyView path. CounterMissileTurret
                // passes 3, 4, while the negative-energy and sniper counters pass 1, 0.
                case ForegroundObjectType.CounterNegativeEnergyTurret:
				    InitializePlayerTypeAnimator("GalaxyView\\CounterNegative",  1,  0);
                    break;
                case ForegroundObjectType.CounterMissileTurret:
				    InitializePlayerTypeAnimator("GalaxyView\\CounterMissile",  3,  4);
                    break;
                case ForegroundObjectType.CounterSniperTurret:
				    InitializePlayerTypeAnimator("GalaxyView\\CounterSniper",  1,  0);
                    break;
                // SniperTurret and SpiderTurret make identical calls with the SniperTurret path,
                // so the spider turret is set up with the sniper turret's resources.
                case ForegroundObjectType.SniperTurret:
				    InitializePlayerTypeAnimator("GalaxyView\\SniperTurret",  1,  0);
                    break;
                case ForegroundObjectType.SpiderTurret:
				    InitializePlayerTypeAnimator("GalaxyView\\SniperTurret",  1,  0);
                    break;
                // The tractor beam tiers pass 3, 5, a second integer not used by any earlier
                // section.
                case ForegroundObjectType.TractorBeamTurret:
				    InitializePlayerTypeAnimator("GalaxyView\\TractorBeamTurret",  3,  5);
                    break;
                case ForegroundObjectType.TractorBeamTurretII:
				    InitializePlayerTypeAnimator("GalaxyView\\TractorBeamTurret",  3,  5);
                    break;
                case ForegroundObjectType.TractorBeamTurretIII:
				    InitializePlayerTypeAnimator("GalaxyView\\TractorBeamTurret",  3,  5);
                    break;
                // Gravitational turret tiers share their own path and pass 3, 3 in each of the
                // three sections.
                case ForegroundObjectType.GravitationalTurret:
				    InitializePlayerTypeAnimator("GalaxyView\\GravitationalTurret",  3,  3);
                    break;
                case ForegroundObjectType.GravitationalTurretII:
				    InitializePlayerTypeAnimator("GalaxyView\\GravitationalTurret",  3,  3);
                    break;
                case ForegroundObjectType.GravitationalTurretIII:
				    InitializePlayerTypeAnimator("GalaxyView\\GravitationalTurret",  3,  3);
                    break;
                // Among scouts only ArmoredScout passes 3, 4. ScoutDrone, StealthScout and
                // TachyonScout pass 1, 0, all with the same GalaxyView\Scout path.
                case ForegroundObjectType.ScoutDrone:
                    InitializePlayerTypeAnimator("GalaxyView\\Scout", 1, 0);
                    break;
                case ForegroundObjectType.ArmoredScout:
                    InitializePlayerTypeAnimator("GalaxyView\\Scout", 3, 4);
                    break;
                case ForegroundObjectType.StealthScout:
                    InitializePlayerTypeAnimator("GalaxyView\\Scout", 1, 0);
                    break;
                case ForegroundObjectType.TachyonScout:
                    InitializePlayerTypeAnimator("GalaxyView\\Scout", 1, 0);
                    break;
                // EnergyReactor passes 3, 4 while tiers II and III pass 3, 3. ZenithPowerGenerator
                // further down also uses GalaxyView\Energy, with different arguments.
                case ForegroundObjectType.EnergyReactor:
                    InitializePlayerTypeAnimator("GalaxyView\\Energy", 3, 4);
                    break;
                case ForegroundObjectType.EnergyReactorII:
                    InitializePlayerTypeAnimator("GalaxyView\\Energy", 3, 3);
                    break;
                case ForegroundObjectType.EnergyReactorIII:
                    InitializePlayerTypeAnimator("GalaxyView\\Energy", 3, 3);
                    break;
                // The three metal harvester tiers are stacked labels sharing one
                // InitializeAnimator call. Adding a fourth tier only needs another label here, and
                // all tiers get the Ships\MetalHarvester\ folder and the Resource path.
                case ForegroundObjectType.MetalHarvester:
                case ForegroundObjectType.MetalHarvesterII:
                case ForegroundObjectType.MetalHarvesterIII:
                    InitializeAnimator("Ships\\MetalHarvester\\", "GalaxyView\\Resource",  3,  2);
                    break;
                // Crystal harvester tiers are stacked the same way as the metal ones but pass 4, 3
                // and point at GalaxyView\Crystal.
                case ForegroundObjectType.CrystalHarvester:
                case ForegroundObjectType.CrystalHarvesterII:
                case ForegroundObjectType.CrystalHarvesterIII:
                    InitializeAnimator("Ships\\CrystalHarvester\\", "GalaxyView\\Crystal",  4,  3);
                    break;
                // Both manufactory types use the single Manufactory path with 3, 3. The crystal
                // and metal variants are set up identically despite being separate sections.
                case ForegroundObjectType.CrystalManufactory:
				    InitializePlayerTypeAnimator("GalaxyView\\Manufactory",  3,  3);
                    break;
                case ForegroundObjectType.MetalManufactory:
				    InitializePlayerTypeAnimator("GalaxyView\\Manufactory",  3,  3);
                    break;
                // ScienceLab and ScienceLabII pass 3, 8, the largest second integer in the switch
                // next to ColonyShip and MissileSilo. ScienceLabIII passes 1, 0 with the same
                // path.
                case ForegroundObjectType.ScienceLab:
				    InitializePlayerTypeAnimator("GalaxyView\\Science",  3,  8);
                    break;
                case ForegroundObjectType.ScienceLabII:
				    InitializePlayerTypeAnimator("GalaxyView\\Science",  3,  8);
                    break;
                case ForegroundObjectType.ScienceLabIII:
                    InitializePlayerTypeAnimator("GalaxyView\\Science", 1, 0);
                    break;
                // Each orbital command station tier stacks its base, AI, Military and Logistical
                // variants onto one call. The tiers differ only in the Ships folder
                // (OrbitalCommandStation, ...II, ...III), and all share GalaxyView\Command and 1,
                // 0.
                case ForegroundObjectType.OrbitalCommandStation:
                case ForegroundObjectType.OrbitalCommandStationAI:
                case ForegroundObjectType.MilitaryOrbitalCommandStation:
                case ForegroundObjectType.LogisticalOrbitalCommandStation:
                    InitializeAnimator("Ships\\OrbitalCommandStation\\", "GalaxyView\\Command",  1,  0);
                    break;
                case ForegroundObjectType.OrbitalCommandStationII:
                case ForegroundObjectType.OrbitalCommandStationIIAI:
                case ForegroundObjectType.MilitaryOrbitalCommandStationII:
                case ForegroundObjectType.LogisticalOrbitalCommandStationII:
                    InitializeAnimator("Ships\\OrbitalCommandStationII\\", "GalaxyView\\Command",  1,  0);
                    break;
                case ForegroundObjectType.OrbitalCommandStationIII:
                case ForegroundObjectType.OrbitalCommandStationIIIAI:
                case ForegroundObjectType.MilitaryOrbitalCommandStationIII:
                case ForegroundObjectType.LogisticalOrbitalCommandStationIII:
                    InitializeAnimator("Ships\\OrbitalCommandStationIII\\", "GalaxyView\\Command",  1,  0);
                    break;
                // The warp jammer station uses the Command GalaxyView path like the tiered
                // stations but calls InitializePlayerTypeAnimator, so it has no Ships folder
                // argument.
                case ForegroundObjectType.OrbitalCommandStationWarpJammer:
				    InitializePlayerTypeAnimator("GalaxyView\\Command", 1,  0);
                    break;
                // The home station uses its own CommandHome path rather than Command, still with
                // 1, 0.
                case ForegroundObjectType.OrbitalCommandStationHome:
				    InitializePlayerTypeAnimator("GalaxyView\\CommandHome", 1,  0);
                    break;
                // The three home core tiers stack onto one call with the CommandCore path, so they
                // cannot be given different setups without splitting the labels.
                case ForegroundObjectType.OrbitalCommandStationHomeCore:
                case ForegroundObjectType.OrbitalCommandStationHomeCoreII:
                case ForegroundObjectType.OrbitalCommandStationHomeCoreIII:
				    InitializePlayerTypeAnimator("GalaxyView\\CommandCore",  1,  0);
                    break;
                // AI home and AI core guard posts each have a dedicated GalaxyView path and all
                // pass 1, 0. They are independent sections because each path differs.
                case ForegroundObjectType.AIHomeCommandStation:
				    InitializePlayerTypeAnimator("GalaxyView\\AIHomeCommand",  1,  0);
                    break;
                case ForegroundObjectType.AICoreElectricGuardPost:
				    InitializePlayerTypeAnimator("GalaxyView\\AICoreElectric",  1,  0);
                    break;
                case ForegroundObjectType.AICoreMissileGuardPost:
				    InitializePlayerTypeAnimator("GalaxyView\\AICoreMissile",  1,  0);
                    break;
                case ForegroundObjectType.AICoreSentinelGuardPost:
				    InitializePlayerTypeAnimator("GalaxyView\\AICoreSentinel",  1,  0);
                    break;
                case ForegroundObjectType.AICoreLeechGuardPost:
				    InitializePlayerTypeAnimator("GalaxyView\\AICoreLeech",  1,  0);
                    break;
                case ForegroundObjectType.AICoreZenithBombardGuardPost:
				    InitializePlayerTypeAnimator("GalaxyView\\AICoreZenithBombard",  1,  0);
                    break;
                case ForegroundObjectType.AICoreZenithFortressGuardPost:
				    InitializePlayerTypeAnimator("GalaxyView\\AICoreZenithFortress",  1,  0);
                    break;
                case ForegroundObjectType.AICoreSpireShieldSphere:
				    InitializePlayerTypeAnimator("GalaxyView\\AICoreSpireShield",  1,  0);
                    break;
                case ForegroundObjectType.AICoreNeinzulSpawnerGuardPost:
				    InitializePlayerTypeAnimator("GalaxyView\\AICoreNeinzulSpawner",  1,  0);
                    break;
                case ForegroundObjectType.AICoreNeinzulMeleeGuardPost:
				    InitializePlayerTypeAnimator("GalaxyView\\AICoreNeinzulMelee",  1,  0);
                    break;
                case ForegroundObjectType.AISpireShieldSphereGuardPost:
                case ForegroundObjectType.AISpireShieldSphereGuardPostII:
                case ForegroundObjectType.AISpireShieldSphereGuardPostIII:
                case ForegroundObjectType.AISpireShieldSphereGuardPostIV:
                case ForegroundObjectType.AISpireShieldSphereGuardPostV:
                    InitializeAnimator("Ships\\AISpireShieldSphereGuardPost\\", "GalaxyView\\AISpireShield", 1,  0);
                    break;
                // The short range guard posts follow the same five-tier stacking. A sixth tier
                // would need its own label added here.
                case ForegroundObjectType.AIShortRangeGuardPost:
                case ForegroundObjectType.AIShortRangeGuardPostII:
                case ForegroundObjectType.AIShortRangeGuardPostIII:
                case ForegroundObjectType.AIShortRangeGuardPostIV:
                case ForegroundObjectType.AIShortRangeGuardPostV:
                    InitializeAnimator("Ships\\AIShortRangeGuardPost\\", "GalaxyView\\AIShortRange", 1,  0);
                    break;
                // The stealth guard posts reuse the passive guard post folder and path exactly.
                // Their setup is indistinguishable from AIPassiveGuardPost below, and changes to
                // either group's resources must be mirrored to keep them matching.
                case ForegroundObjectType.AIStealthGuardPost:
                case ForegroundObjectType.AIStealthGuardPostII:
                case ForegroundObjectType.AIStealthGuardPostIII:
                case ForegroundObjectType.AIStealthGuardPostIV:
                case ForegroundObjectType.AIStealthGuardPostV:
                    InitializeAnimator("Ships\\AIPassiveGuardPost\\", "GalaxyView\\AIPassive", 1,  0);
                    break;
                // The MLRS guard posts use AIMLRSGuardPost and AIMLRS, separate from the player
                // MLRS turret and ship paths.
                case ForegroundObjectType.AIMLRSGuardPost:
                case ForegroundObjectType.AIMLRSGuardPostII:
                case ForegroundObjectType.AIMLRSGuardPostIII:
                case ForegroundObjectType.AIMLRSGuardPostIV:
                case ForegroundObjectType.AIMLRSGuardPostV:
                    InitializeAnimator("Ships\\AIMLRSGuardPost\\", "GalaxyView\\AIMLRS", 1,  0);
                    break;
                // Missile guard posts follow the five-tier stacked pattern with their own Ships
                // and GalaxyView names.
                case ForegroundObjectType.AIMissileGuardPost:
                case ForegroundObjectType.AIMissileGuardPostII:
                case ForegroundObjectType.AIMissileGuardPostIII:
                case ForegroundObjectType.AIMissileGuardPostIV:
                case ForegroundObjectType.AIMissileGuardPostV:
                    InitializeAnimator("Ships\\AIMissileGuardPost\\", "GalaxyView\\AIMissile", 1,  0);
                    break;
                // Arachnid guard posts follow the same five-tier stacking, with AIArachnid
                // resources.
                case ForegroundObjectType.AIArachnidGuardPost:
                case ForegroundObjectType.AIArachnidGuardPostII:
                case ForegroundObjectType.AIArachnidGuardPostIII:
                case ForegroundObjectType.AIArachnidGuardPostIV:
                case ForegroundObjectType.AIArachnidGuardPostV:
                    InitializeAnimator("Ships\\AIArachnidGuardPost\\", "GalaxyView\\AIArachnid", 1,  0);
                    break;
                // The passive guard post group shares Ships\AIPassiveGuardPost\ and
                // GalaxyView\AIPassive with the stealth group above and the wormhole command post
                // below.
                case ForegroundObjectType.AIPassiveGuardPost:
                case ForegroundObjectType.AIPassiveGuardPostII:
                case ForegroundObjectType.AIPassiveGuardPostIII:
                case ForegroundObjectType.AIPassiveGuardPostIV:
                case ForegroundObjectType.AIPassiveGuardPostV:
                    InitializeAnimator("Ships\\AIPassiveGuardPost\\", "GalaxyView\\AIPassive", 1,  0);
                    break;
                // Command station shield guard posts stack five tiers onto the AICommandShield
                // path.
                case ForegroundObjectType.AICommandStationShieldGuardPost:
                case ForegroundObjectType.AICommandStationShieldGuardPostII:
                case ForegroundObjectType.AICommandStationShieldGuardPostIII:
                case ForegroundObjectType.AICommandStationShieldGuardPostIV:
                case ForegroundObjectType.AICommandStationShieldGuardPostV:
                    InitializeAnimator("Ships\\AICommandStationShieldGuardPost\\", "GalaxyView\\AICommandShield", 1,  0);
                    break;
                // The warp counterattack guard posts complete the five-tier AI guard post groups
                // with their own resources.
                case ForegroundObjectType.AIWarpCounterattackGuardPost:
                case ForegroundObjectType.AIWarpCounterattackGuardPostII:
                case ForegroundObjectType.AIWarpCounterattackGuardPostIII:
                case ForegroundObjectType.AIWarpCounterattackGuardPostIV:
                case ForegroundObjectType.AIWarpCounterattackGuardPostV:
                    InitializeAnimator("Ships\\AIWarpCounterattackGuardPost\\", "GalaxyView\\AIWarpCounterattack", 1,  0);
                    break;
                // The wormhole command post makes the same call as the passive and stealth guard
                // posts, so all three groups are set up identically.
                case ForegroundObjectType.WormholeCommandPost:
                    InitializeAnimator("Ships\\AIPassiveGuardPost\\", "GalaxyView\\AIPassive", 1, 0);
                    break;
                // The special forces command post passes 3, 3 with its own SpecialCommand path.
                case ForegroundObjectType.SpecialForcesCommandPost:
				    InitializePlayerTypeAnimator("GalaxyView\\SpecialCommand",  3,  3);
                    break;
                // RallyPost uses the CommandPost path with 3, 6. The path name follows the string,
                // not the enum name, so a search for RallyPost will not find the resource.
                case ForegroundObjectType.RallyPost:
				    InitializePlayerTypeAnimator("GalaxyView\\CommandPost",  3,  6);
                    break;
                // Sensor passes 4, 4, the only section here with that pair.
                case ForegroundObjectType.Sensor:
				    InitializePlayerTypeAnimator("GalaxyView\\Sensor",  4,  4);
                    break;
                // Decloaker, TachyonDrone, TachyonBeamEmitter and StealthTachyonBeamEmitter share
                // the TachyonBeamEmitter path with different arguments. The Decloaker passes 2, 4.
                case ForegroundObjectType.Decloaker:
				    InitializePlayerTypeAnimator("GalaxyView\\TachyonBeamEmitter",  2,  4);
                    break;
                // TachyonDrone is one of the calls that passes all three trailing arguments:
                // false, Mat.Zero and true. Compared with the emitter below, both the integer pair
                // (4, 1) and the trailing values differ.
                case ForegroundObjectType.TachyonDrone:
				    InitializePlayerTypeAnimator("GalaxyView\\TachyonBeamEmitter",  4,  1,  false,  Mat.Zero,  true);
                    break;
                // The two beam emitters pass 3, 3 with no trailing arguments, so they get the
                // callee's defaults for those parameters.
                case ForegroundObjectType.TachyonBeamEmitter:
				    InitializePlayerTypeAnimator("GalaxyView\\TachyonBeamEmitter",  3,  3);
                    break;
                case ForegroundObjectType.StealthTachyonBeamEmitter:
                    InitializePlayerTypeAnimator("GalaxyView\\TachyonBeamEmitter", 3, 3);
                    break;
                // The three mine types stack onto one call and then set Rotation. Rotation is
                // assigned after the setup call and is not reset here for any other type. The
                // remaining types keep whatever Rotation held before InitializeType ran.
                case ForegroundObjectType.Mine:
                case ForegroundObjectType.EMPMine:
                case ForegroundObjectType.AreaMine:
				    InitializePlayerTypeAnimator("GalaxyView\\Mine",  1,  0);
                    // The conditional operator binds looser than ||, so this reads (GameRandom ==
                    // null || PlayerNumber < 0) ? PermanentRandom : GameRandom. With GameRandom
                    // set and PlayerNumber 3 the test is false and GameRandom is used. With
                    // PlayerNumber -1 it is true and PermanentRandom is used even though
                    // GameRandom exists. If GameRandom is null, || short-circuits and
                    // PermanentRandom is chosen whatever PlayerNumber is.
                    MersenneTwister random = Game.Instance.GameRandom == null || PlayerNumber < 0 ? Configuration.PermanentRandom : Game.Instance.GameRandom;
                    // The draw from Next(0, 360) goes through Mat.DegreesToRadiansF before
                    // reaching Rotation, so Rotation holds that method's result, not the raw
                    // integer. Each call also consumes a value from whichever generator was
                    // chosen, so adding or removing random sections changes what later draws from
                    // that generator return.
                    Rotation = Mat.DegreesToRadiansF(random.Next(0, 360));
                    break;
                // The mine remains types stack onto the MineRemains path and then take the same
                // random rotation as live mines.
                case ForegroundObjectType.MineRemains:
                case ForegroundObjectType.EMPMineRemains:
                case ForegroundObjectType.AreaMineRemains:
                    InitializePlayerTypeAnimator("GalaxyView\\MineRemains", 1, 0);
                    // The variable is named random2 because random is already declared in this
                    // switch's single scope. Reusing the name would be a compile error, as it
                    // would be for random3 and random4 further down.
                    MersenneTwister random2 = Game.Instance.GameRandom == null || PlayerNumber < 0 ? Configuration.PermanentRandom : Game.Instance.GameRandom;
                    // As with live mines, the rotation comes from the generator chosen on the line
                    // above, so remains with a negative PlayerNumber draw from PermanentRandom.
                    Rotation = Mat.DegreesToRadiansF(random2.Next(0, 360));
                    break;
                // This stacked group covers turret remains and also the sensor, tachyon beam
                // emitter and heavy beam turret remains. It sends all of them to the single
                // Ships\TurretRemains\ folder and TurretRemains path. A new remains type needs a
                // label here or it will reach default and throw.
                case ForegroundObjectType.TurretRemains:
                case ForegroundObjectType.TurretIIRemains:
                case ForegroundObjectType.TurretIIIRemains:
                case ForegroundObjectType.SniperTurretRemains:
                case ForegroundObjectType.SpiderTurretRemains:
                case ForegroundObjectType.MLRSTurretRemains:
                case ForegroundObjectType.MLRSTurretIIRemains:
                case ForegroundObjectType.MLRSTurretIIIRemains:
                case ForegroundObjectType.MissileTurretRemains:
                case ForegroundObjectType.MissileTurretIIRemains:
                case ForegroundObjectType.MissileTurretIIIRemains:
                case ForegroundObjectType.LazerTurretRemains:
                case ForegroundObjectType.LazerTurretIIRemains:
                case ForegroundObjectType.LazerTurretIIIRemains:
                case ForegroundObjectType.LightningTurretRemains:
                case ForegroundObjectType.LightningTurretIIRemains:
                case ForegroundObjectType.LightningTurretIIIRemains:
                case ForegroundObjectType.CounterSniperTurretRemains:
                case ForegroundObjectType.CounterNegativeEnergyTurretRemains:
                case ForegroundObjectType.CounterMissileTurretRemains:
                case ForegroundObjectType.TractorBeamTurretRemains:
                case ForegroundObjectType.TractorBeamTurretIIRemains:
                case ForegroundObjectType.TractorBeamTurretIIIRemains:
                case ForegroundObjectType.GravitationalTurretRemains:
                case ForegroundObjectType.GravitationalTurretIIRemains:
                case ForegroundObjectType.GravitationalTurretIIIRemains:
                case ForegroundObjectType.TachyonBeamEmitterRemains:
                case ForegroundObjectType.StealthTachyonBeamEmitterRemains:
                case ForegroundObjectType.SensorRemains:
                case ForegroundObjectType.CoreTurretRemains:
                case ForegroundObjectType.HeavyBeamTurretRemains:
                case ForegroundObjectType.HeavyBeamTurretIIRemains:
                case ForegroundObjectType.HeavyBeamTurretIIIRemains:
                case ForegroundObjectType.HeavyBeamTurretIVRemains:
                case ForegroundObjectType.FlakTurretRemains:
                case ForegroundObjectType.FlakTurretIIRemains:
                case ForegroundObjectType.FlakTurretIIIRemains:
                    // The remains use InitializeAnimator with 1, 0, and then, like the mines, set
                    // a random rotation.
                    InitializeAnimator("Ships\\TurretRemains\\", "GalaxyView\\TurretRemains", 1, 0);
                    // The selection rule matches the two mine sections: a null GameRandom or a
                    // negative PlayerNumber picks Configuration.PermanentRandom.
                    MersenneTwister random3 = Game.Instance.GameRandom == null || PlayerNumber < 0 ? Configuration.PermanentRandom : Game.Instance.GameRandom;
                    Rotation = Mat.DegreesToRadiansF(random3.Next(0, 360));
                    break;
                // SpaceDock passes false, Mat.Zero and true after 1, 0. MercenarySpaceDock uses
                // the same path without them, so the two docks differ only in the trailing
                // arguments.
                case ForegroundObjectType.SpaceDock:
				    InitializePlayerTypeAnimator("GalaxyView\\SpaceDock",  1,  0,  false,  Mat.Zero,  true);
                    break;
                case ForegroundObjectType.MercenarySpaceDock:
                    InitializePlayerTypeAnimator("GalaxyView\\SpaceDock", 1, 0);
                    break;
                // AdvancedFactory and AdvancedFactoryCore make identical calls with 1, 0.
                case ForegroundObjectType.AdvancedFactory:
				    InitializePlayerTypeAnimator("GalaxyView\\AdvancedFactory",  1,  0);
                    break;
                case ForegroundObjectType.AdvancedFactoryCore:
				    InitializePlayerTypeAnimator("GalaxyView\\AdvancedFactory",  1,  0);
                    break;
                // StarshipConstructor passes 3, 4 with the Constructor path. MobileBuilder below
                // makes the same call.
                case ForegroundObjectType.StarshipConstructor:
				    InitializePlayerTypeAnimator("GalaxyView\\Constructor",  3,  4);
                    break;
                // MissileSilo passes 2, 8.
                case ForegroundObjectType.MissileSilo:
                    InitializePlayerTypeAnimator("GalaxyView\\MissileSilo", 2, 8);
                    break;
                // The engineer tiers and ExperimentalEngineer all pass 3, 4 with the Engineer
                // path, each in its own section.
                case ForegroundObjectType.EngineerDrone:
				    InitializePlayerTypeAnimator("GalaxyView\\Engineer",  3,  4);
                    break;
                case ForegroundObjectType.EngineerDroneII:
				    InitializePlayerTypeAnimator("GalaxyView\\Engineer",  3,  4);
                    break;
                case ForegroundObjectType.EngineerDroneIII:
                    InitializePlayerTypeAnimator("GalaxyView\\Engineer", 3, 4);
                    break;
                case ForegroundObjectType.ExperimentalEngineer:
                    InitializePlayerTypeAnimator("GalaxyView\\Engineer", 3, 4);
                    break;
                // MineLayer and the non-cloaked remains rebuilder stack onto a Ships\MineLayer\
                // folder while reusing the Engineer GalaxyView path and 3, 4.
                case ForegroundObjectType.MineLayer:
                case ForegroundObjectType.RemainsRebuilderNonCloaked:
                    InitializeAnimator("Ships\\MineLayer\\", "GalaxyView\\Engineer", 3, 4);
                    break;
                // Both cleanup drone types take the CleanupDrone Ships folder and share the
                // Engineer path and integers with the sections above.
                case ForegroundObjectType.CleanupDrone:
                case ForegroundObjectType.CleanupDroneNonCloaked:
                    InitializeAnimator("Ships\\CleanupDrone\\", "GalaxyView\\Engineer", 3, 4);
                    break;
                // MobileBuilder's call is identical to StarshipConstructor's, so both get the
                // Constructor setup.
                case ForegroundObjectType.MobileBuilder:
                    InitializePlayerTypeAnimator("GalaxyView\\Constructor", 3, 4);
                    break;
                // MobileRepairStation passes true and Mat.Zero after 3, 3 but omits the last
                // trailing argument, so that one comes from the callee's declaration.
                case ForegroundObjectType.MobileRepairStation:
                    InitializePlayerTypeAnimator("GalaxyView\\MobileRepair", 3, 3, true, Mat.Zero);
                    break;
                // All nine space tug variants, across the 33/66/100 and Star/Engine labels, stack
                // onto one InitializeAnimator call with 3, 6, true, Mat.Zero and false.
                case ForegroundObjectType.SpaceTug33:
                case ForegroundObjectType.SpaceTug66:
                case ForegroundObjectType.SpaceTugStar33:
                case ForegroundObjectType.SpaceTugStar66:
                case ForegroundObjectType.SpaceTug100:
                case ForegroundObjectType.SpaceTugStar100:
                case ForegroundObjectType.SpaceTugEngine33:
                case ForegroundObjectType.SpaceTugEngine66:
                case ForegroundObjectType.SpaceTugEngine100:
				    InitializeAnimator("Ships\\SpaceTug\\", "GalaxyView\\SpaceTug",  3,  6, true,  Mat.Zero, false);
                    break;
                // ColonyShip passes 3, 8 with true and Mat.Zero.
                case ForegroundObjectType.ColonyShip:
				    InitializePlayerTypeAnimator("GalaxyView\\Colony",  3,  8,  true,  Mat.Zero);
                    break;
                // The two transport tiers pass 1, 0 with true and Mat.Zero as separate sections.
                case ForegroundObjectType.TransportShip:
                    InitializePlayerTypeAnimator("GalaxyView\\Transport", 1, 0, true, Mat.Zero);
                    break;
                case ForegroundObjectType.TransportShipII:
                    InitializePlayerTypeAnimator("GalaxyView\\Transport", 1, 0, true, Mat.Zero);
                    break;
                // The scout starship tiers stack onto a Ships\ScoutStarship\ call with the
                // StarScout path and all three trailing arguments.
                case ForegroundObjectType.ScoutStarship:
                case ForegroundObjectType.ScoutStarshipII:
                case ForegroundObjectType.ScoutStarshipIII:
                case ForegroundObjectType.ScoutStarshipIV:
				    InitializeAnimator("Ships\\ScoutStarship\\", "GalaxyView\\StarScout",  3,  4,  true,  Mat.Zero,  false);
                    break;
                // Light, flag, Zinth and Spire starships each use their own Star path with 3, 4,
                // true and Mat.Zero. CoreStarship below uses 1, 0 with the same trailing values.
                case ForegroundObjectType.LightStarship:
				    InitializePlayerTypeAnimator("GalaxyView\\StarLight",  3,  4,  true,  Mat.Zero);
                    break;
                case ForegroundObjectType.Flagship:
				    InitializePlayerTypeAnimator("GalaxyView\\StarFlag",  3,  4,  true,  Mat.Zero);
                    break;
                case ForegroundObjectType.ZinthStarship:
				    InitializePlayerTypeAnimator("GalaxyView\\StarZinth",  3,  4,  true,  Mat.Zero);
                    break;
                case ForegroundObjectType.SpireStarship:
				    InitializePlayerTypeAnimator("GalaxyView\\StarSpire",  3,  4,  true,  Mat.Zero);
                    break;
                case ForegroundObjectType.CoreStarship:
				    InitializePlayerTypeAnimator("GalaxyView\\StarCore",  1,  0,  true,  Mat.Zero);
                    break;
                // Each bomber starship tier passes 1, 0, true, Mat.Zero with the BomberStarship
                // path. This is separate from the fabricator for the same type further down.
                case ForegroundObjectType.BomberStarship:
                    InitializePlayerTypeAnimator("GalaxyView\\BomberStarship", 1, 0, true, Mat.Zero);
                    break;
                case ForegroundObjectType.BomberStarshipII:
                    InitializePlayerTypeAnimator("GalaxyView\\BomberStarship", 1, 0, true, Mat.Zero);
                    break;
                case ForegroundObjectType.BomberStarshipIII:
                    InitializePlayerTypeAnimator("GalaxyView\\BomberStarship", 1, 0, true, Mat.Zero);
                    break;
                case ForegroundObjectType.BomberStarshipIV:
                    InitializePlayerTypeAnimator("GalaxyView\\BomberStarship", 1, 0, true, Mat.Zero);
                    break;
                // The dreadnought tiers share the StarDread path and the 1, 0, true, Mat.Zero
                // arguments.
                case ForegroundObjectType.Dreadnought:
                    InitializePlayerTypeAnimator("GalaxyView\\StarDread", 1, 0, true, Mat.Zero);
                    break;
                case ForegroundObjectType.DreadnoughtII:
                    InitializePlayerTypeAnimator("GalaxyView\\StarDread", 1, 0, true, Mat.Zero);
                    break;
                case ForegroundObjectType.DreadnoughtIII:
                    InitializePlayerTypeAnimator("GalaxyView\\StarDread", 1, 0, true, Mat.Zero);
                    break;
                // Raid starship tiers pass 3, 4 with true and Mat.Zero, matching the light and
                // flag starships rather than the dreadnoughts.
                case ForegroundObjectType.RaidStarship:
				    InitializePlayerTypeAnimator("GalaxyView\\StarRaid",  3,  4,  true,  Mat.Zero);
                    break;
                case ForegroundObjectType.RaidStarshipII:
				    InitializePlayerTypeAnimator("GalaxyView\\StarRaid",  3,  4,  true,  Mat.Zero);
                    break;
                case ForegroundObjectType.RaidStarshipIII:
				    InitializePlayerTypeAnimator("GalaxyView\\StarRaid",  3,  4,  true,  Mat.Zero);
                    break;
                // Leech starship tiers pass 3, 3 with true and Mat.Zero and the StarLeech path.
                case ForegroundObjectType.LeechStarship:
				    InitializePlayerTypeAnimator("GalaxyView\\StarLeech",  3,  3,  true,  Mat.Zero);
                    break;
                case ForegroundObjectType.LeechStarshipII:
				    InitializePlayerTypeAnimator("GalaxyView\\StarLeech",  3,  3,  true,  Mat.Zero);
                    break;
                case ForegroundObjectType.LeechStarshipIII:
				    InitializePlayerTypeAnimator("GalaxyView\\StarLeech",  3,  3,  true,  Mat.Zero);
                    break;
                // The lightning missile and warhead labels, including the NoAIP variants, stack
                // onto Ships\LightningMissile\. The missile groups below differ only in their
                // Ships folder and all share GalaxyView\LMissile.
                case ForegroundObjectType.LightningMissile:
                case ForegroundObjectType.LightningWarheadI:
                case ForegroundObjectType.LightningWarheadIII:
                case ForegroundObjectType.LightningWarheadNoAIP:
                case ForegroundObjectType.LightningWarheadNoAIPII:
                case ForegroundObjectType.LightningWarheadNoAIPIII:
                    InitializeAnimator("Ships\\LightningMissile\\", "GalaxyView\\LMissile", 1, 0, true, Mat.Zero, false);
                    break;
                // Armored missiles use their own Ships folder with the LMissile path and the same
                // trailing arguments as the lightning group.
                case ForegroundObjectType.ArmoredMissile:
                case ForegroundObjectType.ArmoredMissileI:
                case ForegroundObjectType.ArmoredMissileII:
                    InitializeAnimator("Ships\\ArmoredMissile\\", "GalaxyView\\LMissile", 1, 0, true, Mat.Zero, false);
                    break;
                // Nuclear missiles follow the same missile pattern with the NuclearMissile folder.
                case ForegroundObjectType.NuclearMissile:
                case ForegroundObjectType.NuclearMissileII:
                case ForegroundObjectType.NuclearMissileIII:
                    InitializeAnimator("Ships\\NuclearMissile\\", "GalaxyView\\LMissile", 1, 0, true, Mat.Zero, false);
                    break;
                // The EMP group also stacks its NoAIP warheads, so each EMP label takes the
                // Ships\EMP\ folder.
                case ForegroundObjectType.EMP:
                case ForegroundObjectType.EMPII:
                case ForegroundObjectType.EMPIII:
                case ForegroundObjectType.EMPWarheadNoAIP:
                case ForegroundObjectType.EMPWarheadNoAIPII:
                case ForegroundObjectType.EMPWarheadNoAIPIII:
                    InitializeAnimator("Ships\\EMP\\", "GalaxyView\\LMissile", 1, 0, true, Mat.Zero, false);
                    break;
                // Tachyon missiles complete the missile groups, again sharing LMissile.
                case ForegroundObjectType.TachyonMissile:
                case ForegroundObjectType.TachyonMissileII:
                case ForegroundObjectType.TachyonMissileIII:
                    InitializeAnimator("Ships\\TachyonMissile\\", "GalaxyView\\LMissile", 1, 0, true, Mat.Zero, false);
                    break;
                // Fortress passes 2, 3. FortressII and FlyingFortress stack onto an identical call
                // in the next section.
                case ForegroundObjectType.Fortress:
				    InitializePlayerTypeAnimator("GalaxyView\\Fortress",  2,  3);
                    break;
                case ForegroundObjectType.FortressII:
                case ForegroundObjectType.FlyingFortress:
                    InitializePlayerTypeAnimator("GalaxyView\\Fortress", 2, 3);
                    break;
                // ForceFieldGenerator and AIForceField stack onto a Ships\ForceFieldGenerator\
                // call. It passes 4, 1 with false, Mat.Zero and true, while the light generator
                // group below omits the trailing arguments.
                case ForegroundObjectType.ForceFieldGenerator:
                case ForegroundObjectType.AIForceField:
				    InitializeAnimator("Ships\\ForceFieldGenerator\\", "GalaxyView\\ForceField",  4,  1,  false,  Mat.Zero,  true);
                    break;
                // The light generator group passes 3, 1 and no trailing arguments, with the same
                // ForceField path.
                case ForegroundObjectType.LightForceFieldGenerator:
                case ForegroundObjectType.AIForceFieldII:
                    InitializeAnimator("Ships\\LightForceFieldGenerator\\", "GalaxyView\\ForceField", 3, 1);
                    break;
                // The mobile group, including CoreAIForceField, passes 5, 1 with false, Mat.Zero
                // and true. This is the largest first integer in the switch.
                case ForegroundObjectType.MobileForceFieldGenerator:
                case ForegroundObjectType.AIForceFieldIII:
                case ForegroundObjectType.CoreAIForceField:
				    InitializeAnimator("Ships\\MobileForceFieldGenerator\\", "GalaxyView\\ForceField",  5,  1,  false,  Mat.Zero,  true);
                    break;
                // HarvesterExoShield passes 3, 3 with its own ExoShield path.
                case ForegroundObjectType.HarvesterExoShield:
                    InitializePlayerTypeAnimator("GalaxyView\\ExoShield", 3, 3);
                    break;
                // SpaceTank passes 3, 4 while tiers II to IV pass 1, 0 with the same Tank path.
                case ForegroundObjectType.SpaceTank:
				    InitializePlayerTypeAnimator("GalaxyView\\Tank",  3,  4);
                    break;
                case ForegroundObjectType.SpaceTankII:
				    InitializePlayerTypeAnimator("GalaxyView\\Tank",  1,  0);
                    break;
                case ForegroundObjectType.SpaceTankIII:
				    InitializePlayerTypeAnimator("GalaxyView\\Tank",  1,  0);
                    break;
                case ForegroundObjectType.SpaceTankIV:
				    InitializePlayerTypeAnimator("GalaxyView\\Tank",  1,  0);
                    break;
                case ForegroundObjectType.ElectricShuttle:
                    InitializePlayerTypeAnimator("GalaxyView\\ElectricShuttle", 3, 4);
                    break;
                case ForegroundObjectType.ElectricShuttleII:
				    InitializePlayerTypeAnimator("GalaxyView\\ElectricShuttle",  3,  4);
                    break;
                case ForegroundObjectType.ElectricShuttleIII:
				    InitializePlayerTypeAnimator("GalaxyView\\ElectricShuttle",  3,  4);
                    break;
                case ForegroundObjectType.ElectricShuttleIV:
				    InitializePlayerTypeAnimator("GalaxyView\\ElectricShuttle",  3,  4);
                    break;
                // The Vorticular Cutlass tiers use the Cutlass path with 1, 0 in each section.
                case ForegroundObjectType.VorticularCutlass:
				    InitializePlayerTypeAnimator("GalaxyView\\Cutlass",  1,  0);
                    break;
                case ForegroundObjectType.VorticularCutlassII:
				    InitializePlayerTypeAnimator("GalaxyView\\Cutlass",  1,  0);
                    break;
                case ForegroundObjectType.VorticularCutlassIII:
				    InitializePlayerTypeAnimator("GalaxyView\\Cutlass",  1,  0);
                    break;
                case ForegroundObjectType.VorticularCutlassIV:
				    InitializePlayerTypeAnimator("GalaxyView\\Cutlass",  1,  0);
                    break;
                // InfiltratorIII and InfiltratorIV pass 4, 3 with false, Mat.Zero and true, while
                // Infiltrator and InfiltratorII pass 3, 3 with no trailing arguments.
                case ForegroundObjectType.Infiltrator:
				    InitializePlayerTypeAnimator("GalaxyView\\Infiltrator",  3,  3);
                    break;
                case ForegroundObjectType.InfiltratorII:
				    InitializePlayerTypeAnimator("GalaxyView\\Infiltrator",  3,  3);
                    break;
                case ForegroundObjectType.InfiltratorIII:
				    InitializePlayerTypeAnimator("GalaxyView\\Infiltrator",  4,  3,  false,  Mat.Zero,  true);
                    break;
                case ForegroundObjectType.InfiltratorIV:
				    InitializePlayerTypeAnimator("GalaxyView\\Infiltrator",  4,  3,  false,  Mat.Zero,  true);
                    break;
                // The EyeBot tiers are uniform: the EyeBot path with 1, 0.
                case ForegroundObjectType.EyeBot:
				    InitializePlayerTypeAnimator("GalaxyView\\EyeBot",  1,  0);
                    break;
                case ForegroundObjectType.EyeBotII:
				    InitializePlayerTypeAnimator("GalaxyView\\EyeBot",  1,  0);
                    break;
                case ForegroundObjectType.EyeBotIII:
				    InitializePlayerTypeAnimator("GalaxyView\\EyeBot",  1,  0);
                    break;
                case ForegroundObjectType.EyeBotIV:
				    InitializePlayerTypeAnimator("GalaxyView\\EyeBot",  1,  0);
                    break;
                // The Spider tiers pass 3, 3. AntiStarshipArachnid below reuses the Spider path
                // with 1, 0.
                case ForegroundObjectType.Spider:
                    InitializePlayerTypeAnimator("GalaxyView\\Spider", 3, 3);
                    break;
                case ForegroundObjectType.SpiderII:
                    InitializePlayerTypeAnimator("GalaxyView\\Spider", 3, 3);
                    break;
                case ForegroundObjectType.SpiderIII:
                    InitializePlayerTypeAnimator("GalaxyView\\Spider", 3, 3);
                    break;
                case ForegroundObjectType.SpiderIV:
                    InitializePlayerTypeAnimator("GalaxyView\\Spider", 3, 3);
                    break;
                case ForegroundObjectType.AntiStarshipArachnid:
                    InitializePlayerTypeAnimator("GalaxyView\\Spider", 1, 0);
                    break;
                // LazerGatling passes 3, 4 and its later tiers 1, 0, all with the RapidFire path.
                // CoreDrone also maps to RapidFire.
                case ForegroundObjectType.LazerGatling:
				    InitializePlayerTypeAnimator("GalaxyView\\RapidFire",  3,  4);
                    break;
                case ForegroundObjectType.LazerGatlingII:
				    InitializePlayerTypeAnimator("GalaxyView\\RapidFire",  1,  0);
                    break;
                case ForegroundObjectType.LazerGatlingIII:
				    InitializePlayerTypeAnimator("GalaxyView\\RapidFire",  1,  0);
                    break;
                case ForegroundObjectType.LazerGatlingIV:
				    InitializePlayerTypeAnimator("GalaxyView\\RapidFire",  1,  0);
                    break;
                case ForegroundObjectType.CoreDrone:
                    InitializePlayerTypeAnimator("GalaxyView\\RapidFire", 1, 0);
                    break;
                // AutocannonMinipod passes 1, 0 while tiers II to IV pass 3, 4. That ordering is
                // the reverse of LazerGatling's above.
                case ForegroundObjectType.AutocannonMinipod:
                    InitializePlayerTypeAnimator("GalaxyView\\Autocannon", 1, 0);
                    break;
                case ForegroundObjectType.AutocannonMinipodII:
				    InitializePlayerTypeAnimator("GalaxyView\\Autocannon",  3,  4);
                    break;
                case ForegroundObjectType.AutocannonMinipodIII:
				    InitializePlayerTypeAnimator("GalaxyView\\Autocannon",  3,  4);
                    break;
                case ForegroundObjectType.AutocannonMinipodIV:
				    InitializePlayerTypeAnimator("GalaxyView\\Autocannon",  3,  4);
                    break;
                case ForegroundObjectType.DeflectorDrone:
                    InitializePlayerTypeAnimator("GalaxyView\\Deflector", 1, 0);
                    break;
                case ForegroundObjectType.DeflectorDroneII:
                    InitializePlayerTypeAnimator("GalaxyView\\Deflector", 1, 0);
                    break;
                case ForegroundObjectType.DeflectorDroneIII:
				    InitializePlayerTypeAnimator("GalaxyView\\Deflector",  3,  4);
                    break;
                case ForegroundObjectType.DeflectorDroneIV:
				    InitializePlayerTypeAnimator("GalaxyView\\Deflector",  3,  4);
                    break;
                // The SpacePlane tiers and CoreAstroPlane all pass 1, 0 with the Plane path.
                case ForegroundObjectType.SpacePlane:
				    InitializePlayerTypeAnimator("GalaxyView\\Plane",  1,  0);
                    break;
                case ForegroundObjectType.SpacePlaneII:
				    InitializePlayerTypeAnimator("GalaxyView\\Plane",  1,  0);
                    break;
                case ForegroundObjectType.SpacePlaneIII:
				    InitializePlayerTypeAnimator("GalaxyView\\Plane",  1,  0);
                    break;
                case ForegroundObjectType.SpacePlaneIV:
				    InitializePlayerTypeAnimator("GalaxyView\\Plane",  1,  0);
                    break;
                case ForegroundObjectType.CoreAstroPlane:
                    InitializePlayerTypeAnimator("GalaxyView\\Plane", 1, 0);
                    break;
                // EtherJetII shares a section with MercenaryEtherJet. The other ether jet tiers
                // make the same call in separate sections.
                case ForegroundObjectType.EtherJet:
				    InitializePlayerTypeAnimator("GalaxyView\\EtherJet",  1,  0);
                    break;
                case ForegroundObjectType.EtherJetII:
                case ForegroundObjectType.MercenaryEtherJet:
                    InitializePlayerTypeAnimator("GalaxyView\\EtherJet", 1, 0);
                    break;
                case ForegroundObjectType.EtherJetIII:
				    InitializePlayerTypeAnimator("GalaxyView\\EtherJet",  1,  0);
                    break;
                case ForegroundObjectType.EtherJetIV:
				    InitializePlayerTypeAnimator("GalaxyView\\EtherJet",  1,  0);
                    break;
                // The ShieldBearer tiers pass 4, 1 with false, Mat.Zero and true, the same
                // arguments as the tachyon drone and the first force field group.
                case ForegroundObjectType.ShieldBearer:
				    InitializePlayerTypeAnimator("GalaxyView\\Shield",  4,  1,  false,  Mat.Zero,  true);
                    break;
                case ForegroundObjectType.ShieldBearerII:
				    InitializePlayerTypeAnimator("GalaxyView\\Shield",  4,  1,  false,  Mat.Zero,  true);
                    break;
                case ForegroundObjectType.ShieldBearerIII:
				    InitializePlayerTypeAnimator("GalaxyView\\Shield",  4,  1,  false,  Mat.Zero,  true);
                    break;
                case ForegroundObjectType.ShieldBearerIV:
				    InitializePlayerTypeAnimator("GalaxyView\\Shield",  4,  1,  false,  Mat.Zero,  true);
                    break;
                // ArmorShip tiers pass 1, 0, while CoreArmorShip below passes 3, 3 with the same
                // Armor path.
                case ForegroundObjectType.ArmorShip:
				    InitializePlayerTypeAnimator("GalaxyView\\Armor",  1,  0);
                    break;
                case ForegroundObjectType.ArmorShipII:
				    InitializePlayerTypeAnimator("GalaxyView\\Armor",  1,  0);
                    break;
                case ForegroundObjectType.ArmorShipIII:
				    InitializePlayerTypeAnimator("GalaxyView\\Armor",  1,  0);
                    break;
                case ForegroundObjectType.ArmorShipIV:
				    InitializePlayerTypeAnimator("GalaxyView\\Armor",  1,  0);
                    break;
                case ForegroundObjectType.CoreArmorShip:
                    InitializePlayerTypeAnimator("GalaxyView\\Armor", 3, 3);
                    break;
                // AntiArmor tiers pass 1, 0 with their own path.
                case ForegroundObjectType.AntiArmorShip:
                    InitializePlayerTypeAnimator("GalaxyView\\AntiArmor", 1, 0);
                    break;
                case ForegroundObjectType.AntiArmorShipII:
                    InitializePlayerTypeAnimator("GalaxyView\\AntiArmor", 1, 0);
                    break;
                case ForegroundObjectType.AntiArmorShipIII:
                    InitializePlayerTypeAnimator("GalaxyView\\AntiArmor", 1, 0);
                    break;
                case ForegroundObjectType.AntiArmorShipIV:
                    InitializePlayerTypeAnimator("GalaxyView\\AntiArmor", 1, 0);
                    break;
                // The MLRS ship tiers use GalaxyView\MLRS, separate from the MLRSTurret path, with
                // 1, 0.
                case ForegroundObjectType.MLRS:
                    InitializePlayerTypeAnimator("GalaxyView\\MLRS", 1, 0);
                    break;
                case ForegroundObjectType.MLRSII:
                    InitializePlayerTypeAnimator("GalaxyView\\MLRS", 1, 0);
                    break;
                case ForegroundObjectType.MLRSIII:
                    InitializePlayerTypeAnimator("GalaxyView\\MLRS", 1, 0);
                    break;
                case ForegroundObjectType.MLRSIV:
                    InitializePlayerTypeAnimator("GalaxyView\\MLRS", 1, 0);
                    break;
                // MunitionsBooster tiers pass the Munitions path with 1, 0.
                // InterplanetaryMunitionsBooster further down has its own path.
                case ForegroundObjectType.MunitionsBooster:
                    InitializePlayerTypeAnimator("GalaxyView\\Munitions", 1, 0);
                    break;
                case ForegroundObjectType.MunitionsBoosterII:
                    InitializePlayerTypeAnimator("GalaxyView\\Munitions", 1, 0);
                    break;
                case ForegroundObjectType.MunitionsBoosterIII:
                    InitializePlayerTypeAnimator("GalaxyView\\Munitions", 1, 0);
                    break;
                case ForegroundObjectType.MunitionsBoosterIV:
                    InitializePlayerTypeAnimator("GalaxyView\\Munitions", 1, 0);
                    break;
                // TeleportRaider and TeleportBattleStation tiers each pass 3, 4 with their
                // respective paths.
                case ForegroundObjectType.TeleportRaider:
                    InitializePlayerTypeAnimator("GalaxyView\\TeleportRaider", 3, 4);
                    break;
                case ForegroundObjectType.TeleportRaiderII:
                    InitializePlayerTypeAnimator("GalaxyView\\TeleportRaider", 3, 4);
                    break;
                case ForegroundObjectType.TeleportRaiderIII:
                    InitializePlayerTypeAnimator("GalaxyView\\TeleportRaider", 3, 4);
                    break;
                case ForegroundObjectType.TeleportRaiderIV:
                    InitializePlayerTypeAnimator("GalaxyView\\TeleportRaider", 3, 4);
                    break;
                case ForegroundObjectType.TeleportBattleStation:
                    InitializePlayerTypeAnimator("GalaxyView\\TeleportBattle", 3, 4);
                    break;
                case ForegroundObjectType.TeleportBattleStationII:
                    InitializePlayerTypeAnimator("GalaxyView\\TeleportBattle", 3, 4);
                    break;
                case ForegroundObjectType.TeleportBattleStationIII:
                    InitializePlayerTypeAnimator("GalaxyView\\TeleportBattle", 3, 4);
                    break;
                case ForegroundObjectType.TeleportBattleStationIV:
                    InitializePlayerTypeAnimator("GalaxyView\\TeleportBattle", 3, 4);
                    break;
                // WarpGate passes 3, 2 and then draws a random rotation. Its generator choice
                // differs from the mines and remains.
                case ForegroundObjectType.WarpGate:
				    InitializePlayerTypeAnimator("GalaxyView\\Gate",  3,  2);
                    // This test checks only GameRandom == null, not PlayerNumber. A warp gate with
                    // PlayerNumber -1 still draws from GameRandom when one exists, whereas a mine
                    // in the same state would use PermanentRandom.
                    MersenneTwister random4 = Game.Instance.GameRandom == null ? Configuration.PermanentRandom : Game.Instance.GameRandom;
                    Rotation = Mat.DegreesToRadiansF(random4.Next(0, 360));
                    break;
                // WormholeAI is the only InitializeAnimator call here whose folder starts with
                // Resources rather than Ships. It passes 1, 0, true, Mat.Zero and false.
                case ForegroundObjectType.WormholeAI:
				    InitializeAnimator("Resources\\WormholeAI\\", "GalaxyView\\WormholeAI",  1,  0,  true,  Mat.Zero,  false);
                    break;
                // The train station uses its own TrainStation path with 1, 0, separate from the
                // AstroTrain path used by every train type below.
                case ForegroundObjectType.AstroTrainStation:
                    InitializePlayerTypeAnimator("GalaxyView\\TrainStation", 1, 0);
                    break;
                // Every train type, whether astro, turret, booster or regenerator and at any tier,
                // passes the AstroTrain path with 1, 0, true and Mat.DegreesToRadiansF(90). This
                // is the same angle argument as the heavy beam turrets.
                case ForegroundObjectType.AstroTrain:
                    InitializePlayerTypeAnimator("GalaxyView\\AstroTrain", 1, 0, true, Mat.DegreesToRadiansF(90));
                    break;
                case ForegroundObjectType.AstroTrainII:
                    InitializePlayerTypeAnimator("GalaxyView\\AstroTrain", 1, 0, true, Mat.DegreesToRadiansF(90));
                    break;
                case ForegroundObjectType.AstroTrainIII:
                    InitializePlayerTypeAnimator("GalaxyView\\AstroTrain", 1, 0, true, Mat.DegreesToRadiansF(90));
                    break;
                case ForegroundObjectType.TurretTrain:
                    InitializePlayerTypeAnimator("GalaxyView\\AstroTrain", 1, 0, true, Mat.DegreesToRadiansF(90));
                    break;
                case ForegroundObjectType.TurretTrainII:
                    InitializePlayerTypeAnimator("GalaxyView\\AstroTrain", 1, 0, true, Mat.DegreesToRadiansF(90));
                    break;
                case ForegroundObjectType.TurretTrainIII:
                    InitializePlayerTypeAnimator("GalaxyView\\AstroTrain", 1, 0, true, Mat.DegreesToRadiansF(90));
                    break;
                case ForegroundObjectType.BoosterTrain:
                    InitializePlayerTypeAnimator("GalaxyView\\AstroTrain", 1, 0, true, Mat.DegreesToRadiansF(90));
                    break;
                case ForegroundObjectType.BoosterTrainII:
                    InitializePlayerTypeAnimator("GalaxyView\\AstroTrain", 1, 0, true, Mat.DegreesToRadiansF(90));
                    break;
                case ForegroundObjectType.BoosterTrainIII:
                    InitializePlayerTypeAnimator("GalaxyView\\AstroTrain", 1, 0, true, Mat.DegreesToRadiansF(90));
                    break;
                case ForegroundObjectType.RegeneratorTrain:
                    InitializePlayerTypeAnimator("GalaxyView\\AstroTrain", 1, 0, true, Mat.DegreesToRadiansF(90));
                    break;
                case ForegroundObjectType.RegeneratorTrainII:
                    InitializePlayerTypeAnimator("GalaxyView\\AstroTrain", 1, 0, true, Mat.DegreesToRadiansF(90));
                    break;
                case ForegroundObjectType.RegeneratorTrainIII:
                    InitializePlayerTypeAnimator("GalaxyView\\AstroTrain", 1, 0, true, Mat.DegreesToRadiansF(90));
                    break;
                // IonCannonII calls InitializePlayerTypeAnimator, while III to VI call
                // InitializeAnimator. All pass 3, 3, true and the 90-degree argument with the
                // IonCannon path.
                case ForegroundObjectType.IonCannonII:
                    InitializePlayerTypeAnimator("GalaxyView\\IonCannon", 3, 3, true, Mat.DegreesToRadiansF(90));
                    break;
                // IonCannonIII to VI all point at the Ships\IonCannonIII\ folder. Giving a higher
                // tier its own folder means editing its section.
                case ForegroundObjectType.IonCannonIII:
				    InitializeAnimator("Ships\\IonCannonIII\\", "GalaxyView\\IonCannon",  3,  3,  true,  Mat.DegreesToRadiansF(90),  false);
                    break;
                case ForegroundObjectType.IonCannonIV:
                    InitializeAnimator("Ships\\IonCannonIII\\", "GalaxyView\\IonCannon", 3, 3, true, Mat.DegreesToRadiansF(90), false);
                    break;
                case ForegroundObjectType.IonCannonV:
                    InitializeAnimator("Ships\\IonCannonIII\\", "GalaxyView\\IonCannon", 3, 3, true, Mat.DegreesToRadiansF(90), false);
                    break;
                case ForegroundObjectType.IonCannonVI:
                    InitializeAnimator("Ships\\IonCannonIII\\", "GalaxyView\\IonCannon", 3, 3, true, Mat.DegreesToRadiansF(90), false);
                    break;
                // CoreWarheadInterceptor makes the same call as IonCannonII, and OrbitalMassDriver
                // below differs only in passing 1, 0.
                case ForegroundObjectType.CoreWarheadInterceptor:
                    InitializePlayerTypeAnimator("GalaxyView\\IonCannon", 3, 3, true, Mat.DegreesToRadiansF(90));
                    break;
                case ForegroundObjectType.OrbitalMassDriver:
				    InitializePlayerTypeAnimator("GalaxyView\\IonCannon",  1,  0,  true,  Mat.DegreesToRadiansF(90));
                    break;
                // DataCenter passes 1, 0. AISuperTerminal and AICoProcessor further down reuse the
                // DataCenter path with 1, 0 and 2, 4.
                case ForegroundObjectType.DataCenter:
                    InitializePlayerTypeAnimator("GalaxyView\\DataCenter", 1, 0);
                    break;
                // AdvancedResearchStation reuses the Science path with 3, 2, unlike the 3, 8 and
                // 1, 0 of the science labs.
                case ForegroundObjectType.AdvancedResearchStation:
                    InitializePlayerTypeAnimator("GalaxyView\\Science", 3, 2);
                    break;
                // Captive and home human settlements stack onto a Ships\CaptiveHumanSettlement\
                // call. HumanCryogenicPod and OmegaDrive below reuse the CaptiveSettle GalaxyView
                // path without a Ships folder.
                case ForegroundObjectType.CaptiveHumanSettlement:
                case ForegroundObjectType.HomeHumanSettlement:
                    InitializeAnimator("Ships\\CaptiveHumanSettlement\\", "GalaxyView\\CaptiveSettle", 1, 0);
                    break;
                case ForegroundObjectType.HumanCryogenicPod:
                    InitializePlayerTypeAnimator("GalaxyView\\CaptiveSettle", 1, 0);
                    break;
                case ForegroundObjectType.RebellingHumanColony:
                    InitializePlayerTypeAnimator("GalaxyView\\RebellingHumanColony", 1, 0);
                    break;
                // OmegaDrive passes 3, 4 with the CaptiveSettle path, while the cryogenic pod
                // passes 1, 0.
                case ForegroundObjectType.OmegaDrive:
                    InitializePlayerTypeAnimator("GalaxyView\\CaptiveSettle", 3, 4);
                    break;
                // AITroopAccelerator uses the AITroop path with 3, 3, and AIBarracks below has its
                // own path with 1, 0.
                case ForegroundObjectType.AITroopAccelerator:
				    InitializePlayerTypeAnimator("GalaxyView\\AITroop",  3,  3);
                    break;
                case ForegroundObjectType.AIBarracks:
                    InitializePlayerTypeAnimator("GalaxyView\\AIBarracks", 1, 0);
                    break;
                // CounterSpy is the only call that passes Mat.DegreesToRadiansF(180) as the angle
                // argument. It passes 3, 6 and true.
                case ForegroundObjectType.CounterSpy:
                    InitializePlayerTypeAnimator("GalaxyView\\CounterSpy", 3, 6, true, Mat.DegreesToRadiansF(180));
                    break;
                // SuperFortress and Avenger each pass 1, 0, true and Mat.Zero with their own
                // paths.
                case ForegroundObjectType.SuperFortress:
                    InitializePlayerTypeAnimator("GalaxyView\\SuperFortress", 1, 0, true, Mat.Zero);
                    break;
                case ForegroundObjectType.Avenger:
                    InitializePlayerTypeAnimator("GalaxyView\\Avenger", 1, 0, true, Mat.Zero);
                    break;
                case ForegroundObjectType.PlanetaryCloaker:
				    InitializePlayerTypeAnimator("GalaxyView\\PlanetaryCloaker",  3,  3);
                    break;
                case ForegroundObjectType.AttritionEmitter:
                    InitializePlayerTypeAnimator("GalaxyView\\AttritionEmitter", 1, 0);
                    break;
                // The marauder and resistance ships use dedicated paths with the same 1, 0, true,
                // Mat.Zero arguments.
                case ForegroundObjectType.MarauderBuzzBomb:
                    InitializePlayerTypeAnimator("GalaxyView\\MarauderBuzzBomb", 1, 0, true, Mat.Zero);
                    break;
                case ForegroundObjectType.MarauderDaggerFrigate:
                    InitializePlayerTypeAnimator("GalaxyView\\MarauderDaggerFrigate", 1, 0, true, Mat.Zero);
                    break;
                case ForegroundObjectType.ResistanceFighterBomber:
                    InitializePlayerTypeAnimator("GalaxyView\\ResistanceFighterBomber", 1, 0, true, Mat.Zero);
                    break;
                case ForegroundObjectType.ResistanceFrigate:
                    InitializePlayerTypeAnimator("GalaxyView\\ResistanceFrigate", 1, 0, true, Mat.Zero);
                    break;
                // Every core fabricator type stacks onto the Ships\CoreFabricator\ call with the
                // shared Fabricator path, so a new core fabricator only needs a label here.
                case ForegroundObjectType.CoreArmorShipFabricator:
                case ForegroundObjectType.CoreAstroPlaneFabricator:
                case ForegroundObjectType.CoreBattleCruiserFabricator:
                case ForegroundObjectType.CoreBomberFabricator:
                case ForegroundObjectType.CoreDemonHandFabricator:
                case ForegroundObjectType.CoreDroneFabricator:
                case ForegroundObjectType.CoreLeechFabricator:
                case ForegroundObjectType.CorePredatorFabricator:
                case ForegroundObjectType.CoreRaiderFabricator:
                case ForegroundObjectType.CoreZenithBombardmentFabricator:
                case ForegroundObjectType.CoreGrenadeLauncherFabricator:
                case ForegroundObjectType.CoreZenithElectricBomberFabricator:
                case ForegroundObjectType.CoreSentinelFrigateFabricator:
                case ForegroundObjectType.CoreZenithMirrorFabricator:
                case ForegroundObjectType.CoreZenithParalyzerFabricator:
                case ForegroundObjectType.CoreZenithBeamFrigateFabricator:
                case ForegroundObjectType.CoreZenithChameleonFabricator:
                case ForegroundObjectType.CoreZenithPolarizerFabricator:
                case ForegroundObjectType.CoreImpulseReactionEmitterFabricator:
                case ForegroundObjectType.CoreAcidSprayerFabricator:
                case ForegroundObjectType.CoreYounglingCommandoFabricator:
                case ForegroundObjectType.CoreYounglingTigerFabricator:
                case ForegroundObjectType.CoreYounglingVultureFabricator:
                case ForegroundObjectType.CoreYounglingWeaselFabricator:
                case ForegroundObjectType.CoreYounglingNanoswarmFabricator:
					InitializeAnimator("Ships\\CoreFabricator\\", "GalaxyView\\Fabricator",  1,  0);
                    break;
                // The three starship fabricators use the ExperimentalStarshipFabricator folder
                // with the same Fabricator path.
                case ForegroundObjectType.BeamStarshipFabricator:
                case ForegroundObjectType.WarbirdStarshipFabricator:
                case ForegroundObjectType.BomberStarshipFabricator:
					InitializeAnimator("Ships\\ExperimentalStarshipFabricator\\", "GalaxyView\\Fabricator",  1,  0);
                    break;
                // The experimental fabricators use the ExperimentalFabricator folder. All three
                // fabricator groups differ only in their Ships folder.
                case ForegroundObjectType.SpeedBoosterFabricator:
                case ForegroundObjectType.DecoyDroneFabricator:
                case ForegroundObjectType.TranslocatorFabricator:
                case ForegroundObjectType.MicroParasiteFabricator:
                case ForegroundObjectType.AntiStarshipArachnidFabricator:
                case ForegroundObjectType.ExperimentalEngineerFabricator:
					InitializeAnimator("Ships\\ExperimentalFabricator\\", "GalaxyView\\Fabricator",  1,  0);
                    break;
				// Every control node setting type stacks onto one Ships\ControlNode\ call. Each
				// new node type needs a label here or it reaches default and throws.
				case ForegroundObjectType.ControlNodeAllowTeamControlOfShips:
				case ForegroundObjectType.ControlNodeAutoBuildEngineerI:
                case ForegroundObjectType.ControlNodeAutoBuildEngineerII:
                case ForegroundObjectType.ControlNodeAutoBuildEngineerIII:
                case ForegroundObjectType.ControlNodeAutoFRDMilitary:
                case ForegroundObjectType.ControlNodeAutoFRDEngineers:
                case ForegroundObjectType.ControlNodeFRDLimitedTo80000:
                case ForegroundObjectType.ControlNodeAutoBuildRebuilders:
                case ForegroundObjectType.ControlNodeEngineersDoNotAutoAssistAllies:
                case ForegroundObjectType.ControlNodeEngineersDoNotAutoAssistQueues:
                case ForegroundObjectType.ControlNodeMakeFormationOffsetsSticky:
                case ForegroundObjectType.ControlNodeNoEvadeBehaviorOnFriendlyPlanets:
                case ForegroundObjectType.ControlNodeMRSRepairedShipsStayAtMRS:
                case ForegroundObjectType.ControlNodeEngineersPreferNonMilitary:
                case ForegroundObjectType.ControlNodeDisableAutoManufactoryManagement:
                case ForegroundObjectType.ControlNodeSniperFocusFire:
                case ForegroundObjectType.ControlNodeNonSniperFocusFire:
                case ForegroundObjectType.ControlNode_SinglePlanet_AutoBuildEngineerI:
                case ForegroundObjectType.ControlNode_SinglePlanet_AutoBuildEngineerII:
                case ForegroundObjectType.ControlNode_SinglePlanet_AutoBuildEngineerIII:
                case ForegroundObjectType.ControlNode_SinglePlanet_AutoBuildRebuilders:
                case ForegroundObjectType.ControlNodeNoRallyingToAlliedRallyPost:
                case ForegroundObjectType.ControlNodeReclaimedShipsRallyToRallyPost:
                case ForegroundObjectType.ControlNodeEngineersDoNotAutoAssistLowPowerShips:
					InitializeAnimator("Ships\\ControlNode\\", "GalaxyView\\ControlNode",  1,  0);
                    break;
                // The riot control starship tiers stack onto the StarRiot path with 1, 0, true and
                // Mat.Zero.
                case ForegroundObjectType.RiotControlStarshipI:
                case ForegroundObjectType.RiotControlStarshipII:
                case ForegroundObjectType.RiotControlStarshipIII:
                    InitializePlayerTypeAnimator("GalaxyView\\StarRiot", 1, 0, true, Mat.Zero);
                    break;
                // The riot weapon, machine gun, laser cannon and forcefield module types stack
                // onto the Module path with 1, 0, and they have no Ships folder.
                case ForegroundObjectType.RiotControlMachineGunI:
                case ForegroundObjectType.RiotControlLaserI:
                case ForegroundObjectType.RiotControlShotgunI:
                case ForegroundObjectType.RiotControlTazerI:
                case ForegroundObjectType.RiotControlMachineGunII:
                case ForegroundObjectType.RiotControlLaserII:
                case ForegroundObjectType.RiotControlShotgunII:
                case ForegroundObjectType.MachineGunModule:
                case ForegroundObjectType.MachineGunModuleII:
                case ForegroundObjectType.MachineGunModuleIII:
                case ForegroundObjectType.MachineGunModuleIV:
                case ForegroundObjectType.LaserCannonModule:
                case ForegroundObjectType.LaserCannonModuleII:
                case ForegroundObjectType.LaserCannonModuleIII:
                case ForegroundObjectType.LaserCannonModuleIV:
                case ForegroundObjectType.ForcefieldModule:
                case ForegroundObjectType.ForcefieldModuleII:
				case ForegroundObjectType.ForcefieldModuleIII:
				case ForegroundObjectType.ForcefieldModuleIV:
					InitializePlayerTypeAnimator("GalaxyView\\Module", 1, 0);
                    break;
				// Construction modules and ColonizerModule call InitializeAnimator with the
				// Ships\GenericModule\ folder and the same Module path as the group above.
				case ForegroundObjectType.DefenseConstructionModule:
                case ForegroundObjectType.DefenseConstructionModuleII:
                case ForegroundObjectType.DefenseConstructionModuleIII:
                case ForegroundObjectType.DefenseConstructionModuleIV:
				case ForegroundObjectType.FacilityConstructionModule:
				case ForegroundObjectType.FacilityConstructionModuleII:
				case ForegroundObjectType.FacilityConstructionModuleIII:
				case ForegroundObjectType.FacilityConstructionModuleIV:
				case ForegroundObjectType.ColonizerModule:
					InitializeAnimator("Ships\\GenericModule\\", "GalaxyView\\Module",  1,  0);
                    break;
                // The riot shields and tractors pass 3, 2 with the Module path, so they differ
                // from the other module group only in the integers.
                case ForegroundObjectType.RiotShieldI:
                case ForegroundObjectType.RiotControlTractorI:
                case ForegroundObjectType.RiotControlTractorII:
                case ForegroundObjectType.RiotShieldII:
                    InitializePlayerTypeAnimator("GalaxyView\\Module", 3, 2);
                    break;
                // Each golem type and its AI variant stack onto a Ships\<golem>\ call with false
                // as the last argument. The Broken variant calls InitializePlayerTypeAnimator with
                // the same GalaxyView path and no Ships folder.
                case ForegroundObjectType.ArmoredGolem:
                case ForegroundObjectType.ArmoredGolemAI:
					InitializeAnimator("Ships\\ArmoredGolem\\", "GalaxyView\\ArmoredGolem",  1,  0,  true,  Mat.Zero,  false);
                    break;
				// The broken armored golem passes true and Mat.Zero but omits the last argument
				// that the live golem call passes as false.
				case ForegroundObjectType.ArmoredGolemBroken:
					InitializePlayerTypeAnimator("GalaxyView\\ArmoredGolem",  1,  0,  true,  Mat.Zero);
                    break;
				case ForegroundObjectType.ArtilleryGolem:
                case ForegroundObjectType.ArtilleryGolemAI:
					InitializeAnimator("Ships\\ArtilleryGolem\\", "GalaxyView\\ArtilleryGolem",  1,  0,  true,  Mat.Zero,  false);
                    break;
				case ForegroundObjectType.ArtilleryGolemBroken:
					InitializePlayerTypeAnimator("GalaxyView\\ArtilleryGolem",  1,  0,  true,  Mat.Zero);
                    break;
				case ForegroundObjectType.BlackWidowGolem:
                case ForegroundObjectType.BlackWidowGolemAI:
					InitializeAnimator("Ships\\BlackWidowGolem\\", "GalaxyView\\BlackWidowGolem",  1,  0,  true,  Mat.Zero,  false);
                    break;
				case ForegroundObjectType.BlackWidowGolemBroken:
					InitializePlayerTypeAnimator("GalaxyView\\BlackWidowGolem",  1,  0,  true,  Mat.Zero);
                    break;
				case ForegroundObjectType.RegeneratorGolem:
                case ForegroundObjectType.RegeneratorGolemAI:
					InitializeAnimator("Ships\\RegeneratorGolem\\", "GalaxyView\\RegeneratorGolem",  1,  0,  true,  Mat.Zero,  false);
                    break;
				case ForegroundObjectType.RegeneratorGolemBroken:
					InitializePlayerTypeAnimator("GalaxyView\\RegeneratorGolem",  1,  0,  true,  Mat.Zero);
                    break;
				// Cursed and Hive golems put the live and broken variants in one section, so both
				// get identical InitializePlayerTypeAnimator calls. This is unlike the other
				// golems, which split them.
				case ForegroundObjectType.CursedGolem:
				case ForegroundObjectType.CursedGolemBroken:
					InitializePlayerTypeAnimator("GalaxyView\\CursedGolem",  1,  0,  true,  Mat.Zero);
					break;
				case ForegroundObjectType.HiveGolem:
				case ForegroundObjectType.HiveGolemBroken:
					InitializePlayerTypeAnimator("GalaxyView\\HiveGolem",  1,  0,  true,  Mat.Zero);
					break;
                // Wasp passes 3, 3 with true and Mat.Zero.
                case ForegroundObjectType.Wasp:
					InitializePlayerTypeAnimator("GalaxyView\\Wasp",  3,  3,  true,  Mat.Zero);
                    break;
				case ForegroundObjectType.BotnetGolem:
                case ForegroundObjectType.BotnetGolemAI:
					InitializeAnimator("Ships\\BotnetGolem\\", "GalaxyView\\BotnetGolem",  1,  0,  true,  Mat.Zero,  false);
                    break;
				case ForegroundObjectType.BotnetGolemBroken:
					InitializePlayerTypeAnimator("GalaxyView\\BotnetGolem",  1,  0,  true,  Mat.Zero);
                    break;
                // Devourer, mining and Dyson sphere golems and the Zenith trade ship each have
                // their own path with 1, 0, true and Mat.Zero.
                case ForegroundObjectType.DevourerGolem:
					InitializePlayerTypeAnimator("GalaxyView\\DevourerGolem",  1,  0,  true,  Mat.Zero);
                    break;
                case ForegroundObjectType.MiningGolem:
					InitializePlayerTypeAnimator("GalaxyView\\MiningGolem",  1,  0,  true,  Mat.Zero);
                    break;
                case ForegroundObjectType.ZenithTradeShip:
					InitializePlayerTypeAnimator("GalaxyView\\ZenithTradeShip",  1,  0,  true,  Mat.Zero);
                    break;
                case ForegroundObjectType.DysonSphereGolem:
					InitializePlayerTypeAnimator("GalaxyView\\DysonSphereGolem",  1,  0,  true,  Mat.Zero);
                    break;
                // The three Dyson gatling variants share one call passing 4, 0 with true, Mat.Zero
                // and true. It is the only call with a zero second integer and a non-1 first
                // integer.
                case ForegroundObjectType.DysonGatling:
                case ForegroundObjectType.DysonGatlingAIAlly:
                case ForegroundObjectType.DysonGatlingPlayerAlly:
					InitializeAnimator("Ships\\DysonGatling\\", "GalaxyView\\DysonGatling",  4,  0,  true,  Mat.Zero,  true);
                    break;
                // Each ZenithBombardment tier and the core variant pass 3, 2 with the same path in
                // separate sections.
                case ForegroundObjectType.ZenithBombardment:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithBombardment", 3, 2);
                    break;
                case ForegroundObjectType.ZenithBombardmentII:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithBombardment", 3, 2);
                    break;
                case ForegroundObjectType.ZenithBombardmentIII:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithBombardment", 3, 2);
                    break;
                case ForegroundObjectType.ZenithBombardmentIV:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithBombardment", 3, 2);
                    break;
                case ForegroundObjectType.CoreZenithBombardment:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithBombardment", 3, 2);
                    break;
                // The ZenithAutoBomb tiers pass 3, 2 with true and Mat.Zero.
                case ForegroundObjectType.ZenithAutoBomb:
				    InitializePlayerTypeAnimator("GalaxyView\\ZenithAutoBomb",  3,  2,  true,  Mat.Zero);
                    break;
                case ForegroundObjectType.ZenithAutoBombII:
				    InitializePlayerTypeAnimator("GalaxyView\\ZenithAutoBomb",  3,  2,  true,  Mat.Zero);
                    break;
                case ForegroundObjectType.ZenithAutoBombIII:
				    InitializePlayerTypeAnimator("GalaxyView\\ZenithAutoBomb",  3,  2,  true,  Mat.Zero);
                    break;
                case ForegroundObjectType.ZenithAutoBombIV:
				    InitializePlayerTypeAnimator("GalaxyView\\ZenithAutoBomb",  3,  2,  true,  Mat.Zero);
                    break;
                // Grenade launcher tiers and the core variant pass 3, 3 with one GrenadeLauncher
                // path.
                case ForegroundObjectType.GrenadeLauncher:
                    InitializePlayerTypeAnimator("GalaxyView\\GrenadeLauncher", 3, 3);
                    break;
                case ForegroundObjectType.GrenadeLauncherII:
                    InitializePlayerTypeAnimator("GalaxyView\\GrenadeLauncher", 3, 3);
                    break;
                case ForegroundObjectType.GrenadeLauncherIII:
                    InitializePlayerTypeAnimator("GalaxyView\\GrenadeLauncher", 3, 3);
                    break;
                case ForegroundObjectType.GrenadeLauncherIV:
                    InitializePlayerTypeAnimator("GalaxyView\\GrenadeLauncher", 3, 3);
                    break;
                case ForegroundObjectType.CoreGrenadeLauncher:
                    InitializePlayerTypeAnimator("GalaxyView\\GrenadeLauncher", 3, 3);
                    break;
                // The two alarm post types use separate paths with the same 3, 3 pair.
                case ForegroundObjectType.AlarmPost:
                    InitializePlayerTypeAnimator("GalaxyView\\AlarmPost", 3, 3);
                    break;
                case ForegroundObjectType.AlarmPostSpecialForces:
                    InitializePlayerTypeAnimator("GalaxyView\\AlarmPostSpecialForces", 3, 3);
                    break;
                case ForegroundObjectType.RaidEngine:
                    InitializePlayerTypeAnimator("GalaxyView\\RaidEngine", 1, 0);
                    break;
                // ZenithPowerGenerator reuses the Energy path of the reactors but passes 3, 1 with
                // false, Mat.Zero and true.
                case ForegroundObjectType.ZenithPowerGenerator:
                    InitializePlayerTypeAnimator("GalaxyView\\Energy", 3, 1, false, Mat.Zero, true);
                    break;
                // ZenithSpaceTimeManipulator passes 3, 2 with the same trailing false, Mat.Zero,
                // true.
                case ForegroundObjectType.ZenithSpaceTimeManipulator:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithSpaceTimeManipulator", 3, 2, false, Mat.Zero, true);
                    break;
                // Both radar jammer tiers pass 1, 0.
                case ForegroundObjectType.RadarJammer:
                    InitializePlayerTypeAnimator("GalaxyView\\RadarJammer", 1, 0);
                    break;
                case ForegroundObjectType.RadarJammerII:
				    InitializePlayerTypeAnimator("GalaxyView\\RadarJammer",  1,  0);
                    break;
				// The planetary shield booster and inhibitor share the PlanetaryShield path and 3,
				// 3.
				case ForegroundObjectType.PlanetaryShieldBooster:
					InitializePlayerTypeAnimator("GalaxyView\\PlanetaryShield",  3,  3);
					break;
				case ForegroundObjectType.PlanetaryShieldInhibitor:
					InitializePlayerTypeAnimator("GalaxyView\\PlanetaryShield",  3,  3);
					break;
                case ForegroundObjectType.InterplanetaryMunitionsBooster:
                    InitializePlayerTypeAnimator("GalaxyView\\InterplanetaryMunitionsBooster", 3, 3);
                    break;
                case ForegroundObjectType.BlackHoleMachine:
					InitializePlayerTypeAnimator("GalaxyView\\BlackHoleMachine",  3,  3);
                    break;
                case ForegroundObjectType.GravityDrillStation:
					InitializePlayerTypeAnimator("GalaxyView\\GravityDrillStation",  3,  2);
                    break;
                // AISuperTerminal passes the DataCenter path with 1, 0 and AICoProcessor with 2,
                // 4, so these two and DataCenter share one path with differing integers.
                case ForegroundObjectType.AISuperTerminal:
					InitializePlayerTypeAnimator("GalaxyView\\DataCenter",  1,  0);
                    break;
                case ForegroundObjectType.AICoProcessor:
					InitializePlayerTypeAnimator("GalaxyView\\DataCenter",  2,  4);
                    break;
                // DistributionNode passes 3, 3 with its own path.
                case ForegroundObjectType.DistributionNode:
                    InitializePlayerTypeAnimator("GalaxyView\\DistributionNode", 3, 3);
                    break;
                // The five Zenith reserve tiers stack onto one ZenithReserveShips call.
                case ForegroundObjectType.ZenithReserveShipsI:
                case ForegroundObjectType.ZenithReserveShipsII:
                case ForegroundObjectType.ZenithReserveShipsIII:
                case ForegroundObjectType.ZenithReserveShipsIV:
                case ForegroundObjectType.ZenithReserveShipsV:
					InitializeAnimator("Ships\\ZenithReserveShips\\", "GalaxyView\\ZenithReserveShips",  1,  0);
                    break;
                // The cloaker starship tiers pass 1, 0, true and Mat.Zero.
                case ForegroundObjectType.CloakerStarship:
				    InitializePlayerTypeAnimator("GalaxyView\\CloakerStarship",1,  0,  true,  Mat.Zero);
                    break;
                case ForegroundObjectType.CloakerStarshipII:
				    InitializePlayerTypeAnimator("GalaxyView\\CloakerStarship",1,  0,  true,  Mat.Zero);
                    break;
                case ForegroundObjectType.CloakerStarshipIII:
                    InitializePlayerTypeAnimator("GalaxyView\\CloakerStarship", 1, 0, true, Mat.Zero);
                    break;
                // The Zenith electric bomber tiers and the core variant each pass 3, 3. The Zenith
                // families below follow this pattern of four tiers plus a core section.
                case ForegroundObjectType.ZenithElectricBomber:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithElectricBomber", 3, 3);
                    break;
                case ForegroundObjectType.ZenithElectricBomberII:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithElectricBomber", 3, 3);
                    break;
                case ForegroundObjectType.ZenithElectricBomberIII:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithElectricBomber", 3, 3);
                    break;
                case ForegroundObjectType.ZenithElectricBomberIV:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithElectricBomber", 3, 3);
                    break;
                case ForegroundObjectType.CoreZenithElectricBomber:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithElectricBomber", 3, 3);
                    break;
                // Sentinel frigate tiers and the core variant pass 3, 3.
                case ForegroundObjectType.SentinelFrigate:
                    InitializePlayerTypeAnimator("GalaxyView\\SentinelFrigate", 3, 3);
                    break;
                case ForegroundObjectType.SentinelFrigateII:
                    InitializePlayerTypeAnimator("GalaxyView\\SentinelFrigate", 3, 3);
                    break;
                case ForegroundObjectType.SentinelFrigateIII:
                    InitializePlayerTypeAnimator("GalaxyView\\SentinelFrigate", 3, 3);
                    break;
                case ForegroundObjectType.SentinelFrigateIV:
                    InitializePlayerTypeAnimator("GalaxyView\\SentinelFrigate", 3, 3);
                    break;
                case ForegroundObjectType.CoreSentinelFrigate:
                    InitializePlayerTypeAnimator("GalaxyView\\SentinelFrigate", 3, 3);
                    break;
                // Zenith mirror tiers and the core variant pass 3, 3.
                case ForegroundObjectType.ZenithMirror:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithMirror", 3, 3);
                    break;
                case ForegroundObjectType.ZenithMirrorII:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithMirror", 3, 3);
                    break;
                case ForegroundObjectType.ZenithMirrorIII:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithMirror", 3, 3);
                    break;
                case ForegroundObjectType.ZenithMirrorIV:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithMirror", 3, 3);
                    break;
                case ForegroundObjectType.CoreZenithMirror:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithMirror", 3, 3);
                    break;
                // Zenith paralyzer tiers and the core variant pass 3, 3.
                case ForegroundObjectType.ZenithParalyzer:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithParalyzer", 3, 3);
                    break;
                case ForegroundObjectType.ZenithParalyzerII:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithParalyzer", 3, 3);
                    break;
                case ForegroundObjectType.ZenithParalyzerIII:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithParalyzer", 3, 3);
                    break;
                case ForegroundObjectType.ZenithParalyzerIV:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithParalyzer", 3, 3);
                    break;
                case ForegroundObjectType.CoreZenithParalyzer:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithParalyzer", 3, 3);
                    break;
                // Shield booster tiers pass 1, 0 and have no core variant here.
                case ForegroundObjectType.ShieldBooster:
                    InitializePlayerTypeAnimator("GalaxyView\\ShieldBooster", 1, 0);
                    break;
                case ForegroundObjectType.ShieldBoosterII:
                    InitializePlayerTypeAnimator("GalaxyView\\ShieldBooster", 1, 0);
                    break;
                case ForegroundObjectType.ShieldBoosterIII:
                    InitializePlayerTypeAnimator("GalaxyView\\ShieldBooster", 1, 0);
                    break;
                case ForegroundObjectType.ShieldBoosterIV:
                    InitializePlayerTypeAnimator("GalaxyView\\ShieldBooster", 1, 0);
                    break;
                // ZenithBeamFrigate tiers pass 3, 3 except MercenaryZenithBeamFrigate, which
                // passes 1, 0 like the other mercenaries.
                case ForegroundObjectType.ZenithBeamFrigate:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithBeamFrigate", 3, 3);
                    break;
                case ForegroundObjectType.ZenithBeamFrigateII:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithBeamFrigate", 3, 3);
                    break;
                case ForegroundObjectType.MercenaryZenithBeamFrigate:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithBeamFrigate", 1, 0);
                    break;
                case ForegroundObjectType.ZenithBeamFrigateIII:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithBeamFrigate", 3, 3);
                    break;
                case ForegroundObjectType.ZenithBeamFrigateIV:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithBeamFrigate", 3, 3);
                    break;
                case ForegroundObjectType.CoreZenithBeamFrigate:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithBeamFrigate", 3, 3);
                    break;
                // Zenith chameleon tiers and the core variant pass 3, 3.
                case ForegroundObjectType.ZenithChameleon:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithChameleon", 3, 3);
                    break;
                case ForegroundObjectType.ZenithChameleonII:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithChameleon", 3, 3);
                    break;
                case ForegroundObjectType.ZenithChameleonIII:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithChameleon", 3, 3);
                    break;
                case ForegroundObjectType.ZenithChameleonIV:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithChameleon", 3, 3);
                    break;
                case ForegroundObjectType.CoreZenithChameleon:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithChameleon", 3, 3);
                    break;
                // Zenith polarizer tiers and the core variant pass 3, 3.
                case ForegroundObjectType.ZenithPolarizer:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithPolarizer", 3, 3);
                    break;
                case ForegroundObjectType.ZenithPolarizerII:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithPolarizer", 3, 3);
                    break;
                case ForegroundObjectType.ZenithPolarizerIII:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithPolarizer", 3, 3);
                    break;
                case ForegroundObjectType.ZenithPolarizerIV:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithPolarizer", 3, 3);
                    break;
                case ForegroundObjectType.CoreZenithPolarizer:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithPolarizer", 3, 3);
                    break;
                // Zenith viral shredder tiers pass 1, 0 and have no core section.
                case ForegroundObjectType.ZenithViralShredder:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithViralShredder", 1, 0);
                    break;
                case ForegroundObjectType.ZenithViralShredderII:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithViralShredder", 1, 0);
                    break;
                case ForegroundObjectType.ZenithViralShredderIII:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithViralShredder", 1, 0);
                    break;
                case ForegroundObjectType.ZenithViralShredderIV:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithViralShredder", 1, 0);
                    break;
                // Impulse reaction emitter tiers and the core variant pass 3, 3.
                case ForegroundObjectType.ImpulseReactionEmitter:
                    InitializePlayerTypeAnimator("GalaxyView\\ImpulseReactionEmitter", 3, 3);
                    break;
                case ForegroundObjectType.ImpulseReactionEmitterII:
                    InitializePlayerTypeAnimator("GalaxyView\\ImpulseReactionEmitter", 3, 3);
                    break;
                case ForegroundObjectType.ImpulseReactionEmitterIII:
                    InitializePlayerTypeAnimator("GalaxyView\\ImpulseReactionEmitter", 3, 3);
                    break;
                case ForegroundObjectType.ImpulseReactionEmitterIV:
                    InitializePlayerTypeAnimator("GalaxyView\\ImpulseReactionEmitter", 3, 3);
                    break;
                case ForegroundObjectType.CoreImpulseReactionEmitter:
                    InitializePlayerTypeAnimator("GalaxyView\\ImpulseReactionEmitter", 3, 3);
                    break;
                // Acid sprayer tiers and the core variant pass 3, 3.
                case ForegroundObjectType.AcidSprayer:
                    InitializePlayerTypeAnimator("GalaxyView\\AcidSprayer", 3, 3);
                    break;
                case ForegroundObjectType.AcidSprayerII:
                    InitializePlayerTypeAnimator("GalaxyView\\AcidSprayer", 3, 3);
                    break;
                case ForegroundObjectType.AcidSprayerIII:
                    InitializePlayerTypeAnimator("GalaxyView\\AcidSprayer", 3, 3);
                    break;
                case ForegroundObjectType.AcidSprayerIV:
                    InitializePlayerTypeAnimator("GalaxyView\\AcidSprayer", 3, 3);
                    break;
                case ForegroundObjectType.CoreAcidSprayer:
                    InitializePlayerTypeAnimator("GalaxyView\\AcidSprayer", 3, 3);
                    break;
                // Warbird, decoy drone, speed booster and translocator pass 1, 0, true and
                // Mat.Zero. BeamStarship passes 3, 2 with the same trailing values.
                case ForegroundObjectType.WarbirdStarship:
				    InitializePlayerTypeAnimator("GalaxyView\\WarbirdStarship",  1,  0,  true,  Mat.Zero);
                    break;
                case ForegroundObjectType.BeamStarship:
				    InitializePlayerTypeAnimator("GalaxyView\\BeamStarship",  3,  2,  true,  Mat.Zero);
                    break;
                case ForegroundObjectType.DecoyDrone:
				    InitializePlayerTypeAnimator("GalaxyView\\DecoyDrone",  1,  0,  true,  Mat.Zero);
                    break;
                case ForegroundObjectType.SpeedBooster:
				    InitializePlayerTypeAnimator("GalaxyView\\SpeedBooster",  1,  0,  true,  Mat.Zero);
                    break;
                case ForegroundObjectType.Translocator:
				    InitializePlayerTypeAnimator("GalaxyView\\Translocator",  1,  0,  true,  Mat.Zero);
                    break;
                // MicroParasite passes 3, 3, true and Mat.Zero.
                case ForegroundObjectType.MicroParasite:
                    InitializePlayerTypeAnimator("GalaxyView\\MicroParasite", 3, 3, true, Mat.Zero);
                    break;
                // Youngling commando tiers and the core variant pass 1, 0 with one path.
                case ForegroundObjectType.YounglingCommando:
                    InitializePlayerTypeAnimator("GalaxyView\\YounglingCommando", 1, 0);
                    break;
                case ForegroundObjectType.YounglingCommandoII:
                    InitializePlayerTypeAnimator("GalaxyView\\YounglingCommando", 1, 0);
                    break;
                case ForegroundObjectType.YounglingCommandoIII:
                    InitializePlayerTypeAnimator("GalaxyView\\YounglingCommando", 1, 0);
                    break;
                case ForegroundObjectType.YounglingCommandoIV:
                    InitializePlayerTypeAnimator("GalaxyView\\YounglingCommando", 1, 0);
                    break;
                case ForegroundObjectType.CoreYounglingCommando:
                    InitializePlayerTypeAnimator("GalaxyView\\YounglingCommando", 1, 0);
                    break;
                // The Neinzul commando variants call InitializeAnimator with the
                // Ships\YounglingCommando\ folder while sharing the YounglingCommando GalaxyView
                // path with the tiers above.
                case ForegroundObjectType.NeinzulPreservationCommando:
                case ForegroundObjectType.NeinzulRoamingEnclaveAIAllyCommando:
                case ForegroundObjectType.NeinzulRoamingEnclaveHumanAllyCommando:
                case ForegroundObjectType.NeinzulRoamingEnclaveEnemyToAllCommando:
					InitializeAnimator("Ships\\YounglingCommando\\", "GalaxyView\\YounglingCommando",  1,  0);
                    break;
                // Youngling tiger tiers pass 1, 0, and the roaming enclave tigers below take the
                // Ships\YounglingTiger\ folder.
                case ForegroundObjectType.YounglingTiger:
                    InitializePlayerTypeAnimator("GalaxyView\\YounglingTiger", 1, 0);
                    break;
                case ForegroundObjectType.YounglingTigerII:
                    InitializePlayerTypeAnimator("GalaxyView\\YounglingTiger", 1, 0);
                    break;
                case ForegroundObjectType.YounglingTigerIII:
                    InitializePlayerTypeAnimator("GalaxyView\\YounglingTiger", 1, 0);
                    break;
                case ForegroundObjectType.YounglingTigerIV:
                    InitializePlayerTypeAnimator("GalaxyView\\YounglingTiger", 1, 0);
                    break;
                case ForegroundObjectType.CoreYounglingTiger:
                    InitializePlayerTypeAnimator("GalaxyView\\YounglingTiger", 1, 0);
                    break;
                case ForegroundObjectType.NeinzulRoamingEnclaveAIAllyTiger:
                case ForegroundObjectType.NeinzulRoamingEnclaveHumanAllyTiger:
                case ForegroundObjectType.NeinzulRoamingEnclaveEnemyToAllTiger:
					InitializeAnimator("Ships\\YounglingTiger\\", "GalaxyView\\YounglingTiger",  1,  0);
                    break;
                // Youngling vulture tiers follow the tiger pattern, with roaming enclave variants
                // using a Ships folder.
                case ForegroundObjectType.YounglingVulture:
                    InitializePlayerTypeAnimator("GalaxyView\\YounglingVulture", 1, 0);
                    break;
                case ForegroundObjectType.YounglingVultureII:
                    InitializePlayerTypeAnimator("GalaxyView\\YounglingVulture", 1, 0);
                    break;
                case ForegroundObjectType.YounglingVultureIII:
                    InitializePlayerTypeAnimator("GalaxyView\\YounglingVulture", 1, 0);
                    break;
                case ForegroundObjectType.YounglingVultureIV:
                    InitializePlayerTypeAnimator("GalaxyView\\YounglingVulture", 1, 0);
                    break;
                case ForegroundObjectType.CoreYounglingVulture:
                    InitializePlayerTypeAnimator("GalaxyView\\YounglingVulture", 1, 0);
                    break;
                case ForegroundObjectType.NeinzulRoamingEnclaveAIAllyVulture:
                case ForegroundObjectType.NeinzulRoamingEnclaveHumanAllyVulture:
                case ForegroundObjectType.NeinzulRoamingEnclaveEnemyToAllVulture:
					InitializeAnimator("Ships\\YounglingVulture\\", "GalaxyView\\YounglingVulture",  1,  0);
                    break;
                // Youngling weasel tiers follow the same pattern.
                case ForegroundObjectType.YounglingWeasel:
                    InitializePlayerTypeAnimator("GalaxyView\\YounglingWeasel", 1, 0);
                    break;
                case ForegroundObjectType.YounglingWeaselII:
                    InitializePlayerTypeAnimator("GalaxyView\\YounglingWeasel", 1, 0);
                    break;
                case ForegroundObjectType.YounglingWeaselIII:
                    InitializePlayerTypeAnimator("GalaxyView\\YounglingWeasel", 1, 0);
                    break;
                case ForegroundObjectType.YounglingWeaselIV:
                    InitializePlayerTypeAnimator("GalaxyView\\YounglingWeasel", 1, 0);
                    break;
                case ForegroundObjectType.CoreYounglingWeasel:
                    InitializePlayerTypeAnimator("GalaxyView\\YounglingWeasel", 1, 0);
                    break;
                case ForegroundObjectType.NeinzulRoamingEnclaveAIAllyWeasel:
                case ForegroundObjectType.NeinzulRoamingEnclaveHumanAllyWeasel:
                case ForegroundObjectType.NeinzulRoamingEnclaveEnemyToAllWeasel:
					InitializeAnimator("Ships\\YounglingWeasel\\", "GalaxyView\\YounglingWeasel",  1,  0);
                    break;
                // The nanoswarm tiers point at Ships folders and a GalaxyView path named
                // YounglingMimic, not after the enum names. A search for Nanoswarm among the
                // resources would not find them.
                case ForegroundObjectType.YounglingNanoswarm:
				InitializeAnimator("Ships\\YounglingMimic\\", "GalaxyView\\YounglingMimic",  1,  0);
                    break;
                case ForegroundObjectType.YounglingNanoswarmII:
				InitializeAnimator("Ships\\YounglingMimicII\\", "GalaxyView\\YounglingMimic",  1,  0);
                    break;
                case ForegroundObjectType.YounglingNanoswarmIII:
				InitializeAnimator("Ships\\YounglingMimicIII\\", "GalaxyView\\YounglingMimic",  1,  0);
                    break;
                case ForegroundObjectType.YounglingNanoswarmIV:
				InitializeAnimator("Ships\\YounglingMimicIV\\", "GalaxyView\\YounglingMimic",  1,  0);
                    break;
                case ForegroundObjectType.CoreYounglingNanoswarm:
				InitializeAnimator("Ships\\CoreYounglingMimic\\", "GalaxyView\\YounglingMimic",  1,  0);
                    break;
                // NeinzulEnclaveStarship and its mercenary variant share one section. The tiers
                // pass the NeinzulEnclave path with 1, 0, true and Mat.Zero.
                case ForegroundObjectType.NeinzulEnclaveStarship:
                case ForegroundObjectType.MercenaryNeinzulEnclaveStarship:
                    InitializePlayerTypeAnimator("GalaxyView\\NeinzulEnclave", 1, 0, true, Mat.Zero);
                    break;
                case ForegroundObjectType.NeinzulEnclaveStarshipII:
                    InitializePlayerTypeAnimator("GalaxyView\\NeinzulEnclave", 1, 0, true, Mat.Zero);
                    break;
                case ForegroundObjectType.NeinzulEnclaveStarshipIII:
                    InitializePlayerTypeAnimator("GalaxyView\\NeinzulEnclave", 1, 0, true, Mat.Zero);
                    break;
                case ForegroundObjectType.NeinzulEnclaveStarshipIV:
                    InitializePlayerTypeAnimator("GalaxyView\\NeinzulEnclave", 1, 0, true, Mat.Zero);
                    break;
                // The preservation warden and roaming enclave variants use the
                // Ships\NeinzulEnclaveStarship\ folder. They omit the true and Mat.Zero that the
                // enclave starship tiers above pass.
                case ForegroundObjectType.NeinzulPreservationWarden:
                case ForegroundObjectType.NeinzulRoamingEnclaveAIAlly:
                case ForegroundObjectType.NeinzulRoamingEnclaveHumanAlly:
                case ForegroundObjectType.NeinzulRoamingEnclaveEnemyToAll:
					InitializeAnimator("Ships\\NeinzulEnclaveStarship\\", "GalaxyView\\NeinzulEnclave",  1,  0);
                    break;
                // NeinzulRegenerationChamber uses the NeinzulRChamber path with 1, 0.
                case ForegroundObjectType.NeinzulRegenerationChamber:
                    InitializePlayerTypeAnimator("GalaxyView\\NeinzulRChamber", 1, 0);
                    break;
                case ForegroundObjectType.NeinzulNest:
                case ForegroundObjectType.NeinzulNestII:
                case ForegroundObjectType.NeinzulNestIII:
                case ForegroundObjectType.NeinzulNestIV:
                case ForegroundObjectType.NeinzulNestV:
					InitializeAnimator("Ships\\NeinzulNest\\", "GalaxyView\\NeinzulNest",  1,  0);
                    break;
                // Neinzul cluster tiers stack onto their own call.
                case ForegroundObjectType.NeinzulCluster:
                case ForegroundObjectType.NeinzulClusterII:
                case ForegroundObjectType.NeinzulClusterIII:
                case ForegroundObjectType.NeinzulClusterIV:
                case ForegroundObjectType.NeinzulClusterV:
					InitializeAnimator("Ships\\NeinzulCluster\\", "GalaxyView\\NeinzulCluster",  1,  0);
                    break;
                // Bomber, viral and privacy clusters all stack onto the NeinzulBomberCluster
                // resources, so the viral and privacy clusters look up bomber cluster paths.
                case ForegroundObjectType.NeinzulBomberCluster:
                case ForegroundObjectType.NeinzulBomberClusterII:
                case ForegroundObjectType.NeinzulBomberClusterIII:
                case ForegroundObjectType.NeinzulBomberClusterIV:
                case ForegroundObjectType.NeinzulBomberClusterV:
                case ForegroundObjectType.NeinzulViralCluster:
                case ForegroundObjectType.NeinzulViralClusterII:
                case ForegroundObjectType.NeinzulViralClusterIII:
                case ForegroundObjectType.NeinzulViralClusterIV:
                case ForegroundObjectType.NeinzulViralClusterV:
                case ForegroundObjectType.NeinzulPrivacyCluster:
					InitializeAnimator("Ships\\NeinzulBomberCluster\\", "GalaxyView\\NeinzulBomberCluster",  1,  0);
                    break;
                // Neinzul silos and minor faction silos, each in five tiers, stack onto the
                // NeinzulSilo call.
                case ForegroundObjectType.NeinzulSilo:
                case ForegroundObjectType.NeinzulSiloII:
                case ForegroundObjectType.NeinzulSiloIII:
                case ForegroundObjectType.NeinzulSiloIV:
                case ForegroundObjectType.NeinzulSiloV:
                case ForegroundObjectType.NeinzulMinorFactionSilo:
                case ForegroundObjectType.NeinzulMinorFactionSiloII:
                case ForegroundObjectType.NeinzulMinorFactionSiloIII:
                case ForegroundObjectType.NeinzulMinorFactionSiloIV:
                case ForegroundObjectType.NeinzulMinorFactionSiloV:
					InitializeAnimator("Ships\\NeinzulSilo\\", "GalaxyView\\NeinzulSilo",  1,  0);
                    break;
                // The viral swarmer and the cockroach pass 1, 0 with their own paths and no Ships
                // folder.
                case ForegroundObjectType.NeinzulViralSwarmer:
                    InitializePlayerTypeAnimator("GalaxyView\\NeinzulViralSwarmer", 1, 0);
                    break;
                case ForegroundObjectType.NeinzulCockroach:
                    InitializePlayerTypeAnimator("GalaxyView\\Cockroach", 1, 0);
                    break;
                // NeinzulBomber and the preservation bomber stack onto the NeinzulBomber
                // resources.
                case ForegroundObjectType.NeinzulBomber:
                case ForegroundObjectType.NeinzulPreservationBomber:
					InitializeAnimator("Ships\\NeinzulBomber\\", "GalaxyView\\NeinzulBomber",  1,  0);
                    break;
                // SubroutineAvatar uses its own folder and path. The spawner and factory types
                // below share the SubroutineFacility resources.
                case ForegroundObjectType.SubroutineAvatar:
					InitializeAnimator("Ships\\SubroutineAvatar\\", "GalaxyView\\SubroutineAvatar",  1,  0);
                    break;
                case ForegroundObjectType.SubroutineAvatarSpawner:
                case ForegroundObjectType.SubroutineMkIDroneSpawner:
                case ForegroundObjectType.SubroutineMkIIDroneSpawner:
                case ForegroundObjectType.SubroutineMkIIIDroneSpawner:
                case ForegroundObjectType.SubroutineMkIVDroneSpawner:
                case ForegroundObjectType.SubroutineMkIEquipmentModuleFactory:
                case ForegroundObjectType.SubroutineMkIIEquipmentModuleFactory:
                case ForegroundObjectType.SubroutineMkIIIEquipmentModuleFactory:
                case ForegroundObjectType.SubroutineMkIVEquipmentModuleFactory:
                case ForegroundObjectType.SubroutineMkIConstructionModuleFactory:
                case ForegroundObjectType.SubroutineMkIIConstructionModuleFactory:
                case ForegroundObjectType.SubroutineMkIIIConstructionModuleFactory:
                case ForegroundObjectType.SubroutineMkIVConstructionModuleFactory:
					InitializeAnimator("Ships\\SubroutineFacility\\", "GalaxyView\\SubroutineFacility",  1,  0);
                    break;
                // Any Type without a case lands here, including values added to the enum later.
                // The exception message includes the enum name. No setup call is made and Rotation
                // is untouched, so the caller sees the throw rather than a half-initialized
                // object.
                default:
                    throw new Exception("Tried to initialize " + Type + " on ForegroundObject!");
            }
        }
    }
}
