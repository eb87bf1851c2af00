/*
 * Runs one setup call for the ForegroundObjectType held in Type, choosing between two helpers.
 * InitializePlayerTypeAnimator receives a "GalaxyView/..." string and, optionally, numbers and
 * flags. InitializeAnimator also receives a "Ships/.../" string ahead of that. Many tiers and
 * variants of a unit get the same arguments, either through stacked case labels or through
 * repeated identical sections. The mine, mine remains, turret remains and warp gate sections also
 * set RotationRadians to a random whole-degree value after the setup call, reading
 * Game.Instance.GameRandom and PlayerNumber to pick the random source. Any value with no case
 * reaches the default section and throws, so a new enum value that can reach this method needs its
 * own case.
 */
using Lidgren.Network;
using System;

public partial class ForegroundObject
{
    /// <summary>
    /// Reads Type once and makes exactly one setup call for it. The only other state it writes is
    /// RotationRadians, and only in the mine, mine remains, turret remains and WarpGate sections.
    /// It returns nothing and has no fallback: an unlisted Type ends in the exception at the bottom
    /// before any setup call has been made.
    /// </summary>
    public void InitializeType()
    {
        // C# rejects the same constant in two case labels, so each ForegroundObjectType value can
        // map to only one section here. Adding a label that already exists elsewhere in this
        // switch fails to compile instead of overriding the earlier one. Labels stacked with no
        // statements between them share the section under them. A section that holds statements
        // must end in break or throw, so no section runs into the next.
        switch (Type)
        {
            // The fighter line shares "GalaxyView/Fighter", but the two trailing integers change
            // by tier. Fighter and FighterII pass 4 and 2, FighterIII and FighterIV pass 3 and 2,
            // and MercenaryFighter passes none. Each tier keeps its own section, so editing one
            // tier's numbers leaves the others alone.
            case ForegroundObjectType.Fighter:
                InitializePlayerTypeAnimator("GalaxyView/Fighter", 4, 2);
                break;
            case ForegroundObjectType.FighterII:
                InitializePlayerTypeAnimator("GalaxyView/Fighter", 4, 2);
                break;
            // Most Mercenary types in this switch use the one-argument form even when their
            // non-mercenary counterparts pass numbers. MercenaryNeinzulEnclaveStarship is the
            // exception: it shares a section that passes 1, 0, true and Mat.Zero.
            case ForegroundObjectType.MercenaryFighter:
                InitializePlayerTypeAnimator("GalaxyView/Fighter");
                break;
            case ForegroundObjectType.FighterIII:
                InitializePlayerTypeAnimator("GalaxyView/Fighter", 3, 2);
                break;
            case ForegroundObjectType.FighterIV:
                InitializePlayerTypeAnimator("GalaxyView/Fighter", 3, 2);
                break;
            // Bomber, BomberII, BomberIII, BomberIV and CoreBomber all pass 3 and 4 with
            // "GalaxyView/Bomber". Only MercenaryBomber uses the bare string. Because these are
            // separate sections with identical calls, changing one tier's numbers needs an edit in
            // that tier's section alone.
            case ForegroundObjectType.Bomber:
                InitializePlayerTypeAnimator("GalaxyView/Bomber", 3, 4);
                break;
            case ForegroundObjectType.BomberII:
                InitializePlayerTypeAnimator("GalaxyView/Bomber", 3, 4);
                break;
            case ForegroundObjectType.MercenaryBomber:
                InitializePlayerTypeAnimator("GalaxyView/Bomber");
                break;
            case ForegroundObjectType.BomberIII:
                InitializePlayerTypeAnimator("GalaxyView/Bomber", 3, 4);
                break;
            case ForegroundObjectType.BomberIV:
                InitializePlayerTypeAnimator("GalaxyView/Bomber", 3, 4);
                break;
            case ForegroundObjectType.CoreBomber:
                InitializePlayerTypeAnimator("GalaxyView/Bomber", 3, 4);
                break;
            // The "GalaxyView/Missile" types split into two argument sets. MissileShip and
            // MissileShipII pass 3 and 2, while Cruiser, CruiserIV and CoreBattleCruiser pass 3
            // and 3. So the GalaxyView string alone does not decide the numbers a type receives.
            case ForegroundObjectType.MissileShip:
                InitializePlayerTypeAnimator("GalaxyView/Missile", 3, 2);
                break;
            case ForegroundObjectType.MissileShipII:
                InitializePlayerTypeAnimator("GalaxyView/Missile", 3, 2);
                break;
            // MercenaryCruiser shares the string used by the missile ships and cruisers but passes
            // no numbers. Its call therefore matches neither argument set above.
            case ForegroundObjectType.MercenaryCruiser:
                InitializePlayerTypeAnimator("GalaxyView/Missile");
                break;
            case ForegroundObjectType.Cruiser:
                InitializePlayerTypeAnimator("GalaxyView/Missile", 3, 3);
                break;
            case ForegroundObjectType.CruiserIV:
                InitializePlayerTypeAnimator("GalaxyView/Missile", 3, 3);
                break;
            case ForegroundObjectType.CoreBattleCruiser:
                InitializePlayerTypeAnimator("GalaxyView/Missile", 3, 3);
                break;

            // All four bulletproof fighter tiers pass 3 and 3 with "GalaxyView/BulletFighter", so
            // they receive identical arguments through separate sections.
            case ForegroundObjectType.BulletproofFighter:
                InitializePlayerTypeAnimator("GalaxyView/BulletFighter", 3, 3);
                break;
            case ForegroundObjectType.BulletproofFighterII:
                InitializePlayerTypeAnimator("GalaxyView/BulletFighter", 3, 3);
                break;
            case ForegroundObjectType.BulletproofFighterIII:
                InitializePlayerTypeAnimator("GalaxyView/BulletFighter", 3, 3);
                break;
            case ForegroundObjectType.BulletproofFighterIV:
                InitializePlayerTypeAnimator("GalaxyView/BulletFighter", 3, 3);
                break;           
            // Every micro fighter tier, including MicroFighterIV after the blank line, passes only
            // "GalaxyView/MicroFighter", so all four start out alike.
            case ForegroundObjectType.MicroFighter:
                InitializePlayerTypeAnimator("GalaxyView/MicroFighter");
                break;
            case ForegroundObjectType.MicroFighterII:
                InitializePlayerTypeAnimator("GalaxyView/MicroFighter");
                break;
            case ForegroundObjectType.MicroFighterIII:
                InitializePlayerTypeAnimator("GalaxyView/MicroFighter");
                break;

            case ForegroundObjectType.MicroFighterIV:
                InitializePlayerTypeAnimator("GalaxyView/MicroFighter");
                break;
            // Raiders use InitializeAnimator, whose first argument is a per-tier "Ships/<name>/"
            // string ending in a slash. Tiers that share "GalaxyView/Raider" still differ in that
            // first argument. The numbers are not uniform either: Raider, RaiderIII and RaiderIV
            // pass 3 and 2, while RaiderII and CoreRaider pass none.
            case ForegroundObjectType.Raider:
                InitializeAnimator("Ships/Raider/", "GalaxyView/Raider", 3, 2);
                break;
            case ForegroundObjectType.RaiderII:
                InitializeAnimator("Ships/RaiderII/", "GalaxyView/Raider");
                break;
            case ForegroundObjectType.RaiderIII:
                InitializeAnimator("Ships/RaiderIII/", "GalaxyView/Raider", 3, 2);
                break;
            case ForegroundObjectType.RaiderIV:
                InitializeAnimator("Ships/RaiderIV/", "GalaxyView/Raider", 3, 2);
                break;
            case ForegroundObjectType.CoreRaider:
                InitializeAnimator("Ships/CoreRaider/", "GalaxyView/Raider");
                break;
            // Parasite passes 4 and 3, while ParasiteII passes 3 and 3. MercenaryParasite,
            // ParasiteIII, ParasiteIV and CoreLeech pass only "GalaxyView/Parasite". CoreLeech
            // shows that a type's name need not match the GalaxyView string it is given.
            case ForegroundObjectType.Parasite:
                InitializePlayerTypeAnimator("GalaxyView/Parasite", 4, 3);
                break;
            case ForegroundObjectType.ParasiteII:
                InitializePlayerTypeAnimator("GalaxyView/Parasite", 3, 3);
                break;
            case ForegroundObjectType.MercenaryParasite:
                InitializePlayerTypeAnimator("GalaxyView/Parasite");
                break;
            case ForegroundObjectType.ParasiteIII:
                InitializePlayerTypeAnimator("GalaxyView/Parasite");
                break;

            case ForegroundObjectType.ParasiteIV:
                InitializePlayerTypeAnimator("GalaxyView/Parasite");
                break;
            case ForegroundObjectType.CoreLeech:
                InitializePlayerTypeAnimator("GalaxyView/Parasite");
                break;
            // All vampire claw tiers and CoreDemonHand pass only "GalaxyView/VampireClaw", so
            // these five types receive the same call.
            case ForegroundObjectType.VampireClaw:
                InitializePlayerTypeAnimator("GalaxyView/VampireClaw");
                break;
            case ForegroundObjectType.VampireClawII:
                InitializePlayerTypeAnimator("GalaxyView/VampireClaw");
                break;
            case ForegroundObjectType.VampireClawIII:
                InitializePlayerTypeAnimator("GalaxyView/VampireClaw");
                break;

            case ForegroundObjectType.VampireClawIV:
                InitializePlayerTypeAnimator("GalaxyView/VampireClaw");
                break;
            case ForegroundObjectType.CoreDemonHand:
                InitializePlayerTypeAnimator("GalaxyView/VampireClaw");
                break;
            // Only Raptor and RaptorII add 3 and 3. RaptorIII, RaptorIV and CorePredator share
            // "GalaxyView/Raptor" but use the one-argument form.
            case ForegroundObjectType.Raptor:
                InitializePlayerTypeAnimator("GalaxyView/Raptor", 3, 3);
                break;
            case ForegroundObjectType.RaptorII:
                InitializePlayerTypeAnimator("GalaxyView/Raptor", 3, 3);
                break;
            case ForegroundObjectType.RaptorIII:
                InitializePlayerTypeAnimator("GalaxyView/Raptor");
                break;
            case ForegroundObjectType.RaptorIV:
                InitializePlayerTypeAnimator("GalaxyView/Raptor");
                break;
            case ForegroundObjectType.CorePredator:
                InitializePlayerTypeAnimator("GalaxyView/Raptor");
                break;
            // The sniper line runs the other way from the raptor line. Sniper and SniperII pass
            // only the string, and SniperIII and SniperIV add 3 and 3.
            case ForegroundObjectType.Sniper:
                InitializePlayerTypeAnimator("GalaxyView/Sniper");
                break;
            case ForegroundObjectType.SniperII:
                InitializePlayerTypeAnimator("GalaxyView/Sniper");
                break;
            case ForegroundObjectType.SniperIII:
                InitializePlayerTypeAnimator("GalaxyView/Sniper", 3, 3);
                break;
            case ForegroundObjectType.SniperIV:
                InitializePlayerTypeAnimator("GalaxyView/Sniper", 3, 3);
                break;
            // The plain, MLRS, flak, missile and laser turret families that follow each map every
            // tier to the one-argument form with a family string. CoreTurret sits in the
            // "GalaxyView/Turret" group with the numbered turret tiers.
            case ForegroundObjectType.Turret:
                InitializePlayerTypeAnimator("GalaxyView/Turret");
                break;
            case ForegroundObjectType.TurretII:
                InitializePlayerTypeAnimator("GalaxyView/Turret");
                break;
            case ForegroundObjectType.TurretIII:
                InitializePlayerTypeAnimator("GalaxyView/Turret");
                break;
            case ForegroundObjectType.CoreTurret:
                InitializePlayerTypeAnimator("GalaxyView/Turret");
                break;
            // MLRSTurret through MLRSTurretIII share "GalaxyView/MLRSTurret" with no numbers. The
            // separate MLRS unit line further down uses "GalaxyView/MLRS" instead.
            case ForegroundObjectType.MLRSTurret:
                InitializePlayerTypeAnimator("GalaxyView/MLRSTurret");
                break;
            case ForegroundObjectType.MLRSTurretII:
                InitializePlayerTypeAnimator("GalaxyView/MLRSTurret");
                break;
            case ForegroundObjectType.MLRSTurretIII:
                InitializePlayerTypeAnimator("GalaxyView/MLRSTurret");
                break;
            case ForegroundObjectType.FlakTurret:
                InitializePlayerTypeAnimator("GalaxyView/FlakTurret");
                break;
            case ForegroundObjectType.FlakTurretII:
                InitializePlayerTypeAnimator("GalaxyView/FlakTurret");
                break;
            case ForegroundObjectType.FlakTurretIII:
                InitializePlayerTypeAnimator("GalaxyView/FlakTurret");
                break;
            case ForegroundObjectType.MissileTurret:
                InitializePlayerTypeAnimator("GalaxyView/MissileTurret");
                break;
            case ForegroundObjectType.MissileTurretII:
                InitializePlayerTypeAnimator("GalaxyView/MissileTurret");
                break;
            case ForegroundObjectType.MissileTurretIII:
                InitializePlayerTypeAnimator("GalaxyView/MissileTurret");
                break;
            case ForegroundObjectType.LazerTurret:
                InitializePlayerTypeAnimator("GalaxyView/LazerTurret");
                break;
            case ForegroundObjectType.LazerTurretII:
                InitializePlayerTypeAnimator("GalaxyView/LazerTurret");
                break;
            case ForegroundObjectType.LazerTurretIII:
                InitializePlayerTypeAnimator("GalaxyView/LazerTurret");
                break;
            // Each heavy beam turret tier passes 1, 0, true and Mat.Zero after its string. That
            // same four-value tail recurs across starships, golems, transports and other large
            // units below, so it is a shared argument set and not specific to turrets.
            case ForegroundObjectType.HeavyBeamTurret:
                InitializePlayerTypeAnimator("GalaxyView/HeavyBeamTurret", 1, 0, true, Mat.Zero);
                break;
            case ForegroundObjectType.HeavyBeamTurretII:
                InitializePlayerTypeAnimator("GalaxyView/HeavyBeamTurret", 1, 0, true, Mat.Zero);
                break;
            case ForegroundObjectType.HeavyBeamTurretIII:
                InitializePlayerTypeAnimator("GalaxyView/HeavyBeamTurret", 1, 0, true, Mat.Zero);
                break;
            case ForegroundObjectType.HeavyBeamTurretIV:
                InitializePlayerTypeAnimator("GalaxyView/HeavyBeamTurret", 1, 0, true, Mat.Zero);
                break;
            // The cannon modules reuse the heavy beam turret's GalaxyView string but go through
            // InitializeAnimator with a tier-specific "Ships/HeavyBeamTurretIV/" or
            // "Ships/HeavyBeamTurretIII/" string and no numbers. A module and the turret of the
            // same tier therefore receive different calls. IV is listed before III here, but case
            // order inside a switch has no effect on which section runs.
            case ForegroundObjectType.HeavyBeamCannonModuleIV:
                InitializeAnimator("Ships/HeavyBeamTurretIV/", "GalaxyView/HeavyBeamTurret");
                break;
            case ForegroundObjectType.HeavyBeamCannonModuleIII:
                InitializeAnimator("Ships/HeavyBeamTurretIII/", "GalaxyView/HeavyBeamTurret");
                break;
            // AvengerShield passes "Ships/RiotShieldI/" as its first argument, together with
            // "GalaxyView/Module". The riot control and module entries further down use that same
            // GalaxyView string.
            case ForegroundObjectType.AvengerShield:
                InitializeAnimator("Ships/RiotShieldI/", "GalaxyView/Module");
                break;
            // Lightning turrets pass 3 and 2 on every tier, unlike the plain, MLRS, flak, missile
            // and laser turret families above, which pass only a string.
            case ForegroundObjectType.LightningTurret:
                InitializePlayerTypeAnimator("GalaxyView/LightningTurret", 3, 2);
                break;
            case ForegroundObjectType.LightningTurretII:
                InitializePlayerTypeAnimator("GalaxyView/LightningTurret", 3, 2);
                break;
            case ForegroundObjectType.LightningTurretIII:
                InitializePlayerTypeAnimator("GalaxyView/LightningTurret", 3, 2);
                break;
            // Each counter turret gets its own GalaxyView string. Only CounterMissileTurret adds
            // numbers, 3 and 4.
            case ForegroundObjectType.CounterNegativeEnergyTurret:
                InitializePlayerTypeAnimator("GalaxyView/CounterNegative");
                break;
            case ForegroundObjectType.CounterMissileTurret:
                InitializePlayerTypeAnimator("GalaxyView/CounterMissile", 3, 4);
                break;
            case ForegroundObjectType.CounterSniperTurret:
                InitializePlayerTypeAnimator("GalaxyView/CounterSniper");
                break;
            // SpiderTurret receives exactly the same call as SniperTurret,
            // "GalaxyView/SniperTurret" alone, so as far as this method goes the two start out the
            // same.
            case ForegroundObjectType.SniperTurret:
                InitializePlayerTypeAnimator("GalaxyView/SniperTurret");
                break;
            case ForegroundObjectType.SpiderTurret:
                InitializePlayerTypeAnimator("GalaxyView/SniperTurret");
                break;
            // Tractor beam turrets pass 3 and 5 on every tier. That pair appears nowhere else in
            // this switch. The gravitational turrets below pass 3 and 3.
            case ForegroundObjectType.TractorBeamTurret:
                InitializePlayerTypeAnimator("GalaxyView/TractorBeamTurret", 3, 5);
                break;
            case ForegroundObjectType.TractorBeamTurretII:
                InitializePlayerTypeAnimator("GalaxyView/TractorBeamTurret", 3, 5);
                break;
            case ForegroundObjectType.TractorBeamTurretIII:
                InitializePlayerTypeAnimator("GalaxyView/TractorBeamTurret", 3, 5);
                break;
            case ForegroundObjectType.GravitationalTurret:
                InitializePlayerTypeAnimator("GalaxyView/GravitationalTurret", 3, 3);
                break;
            case ForegroundObjectType.GravitationalTurretII:
                InitializePlayerTypeAnimator("GalaxyView/GravitationalTurret", 3, 3);
                break;
            case ForegroundObjectType.GravitationalTurretIII:
                InitializePlayerTypeAnimator("GalaxyView/GravitationalTurret", 3, 3);
                break;
            // Among the scouts, only ArmoredScout adds numbers, 3 and 4. ScoutDrone, StealthScout
            // and TachyonScout use the bare "GalaxyView/Scout" string.
            case ForegroundObjectType.ScoutDrone:
                InitializePlayerTypeAnimator("GalaxyView/Scout");
                break;
            case ForegroundObjectType.ArmoredScout:
                InitializePlayerTypeAnimator("GalaxyView/Scout", 3, 4);
                break;
            case ForegroundObjectType.StealthScout:
                InitializePlayerTypeAnimator("GalaxyView/Scout");
                break;
            case ForegroundObjectType.TachyonScout:
                InitializePlayerTypeAnimator("GalaxyView/Scout");
                break;
            // EnergyReactor passes 3 and 4, while EnergyReactorII and EnergyReactorIII pass 3 and
            // 3. ZenithPowerGenerator further down also uses "GalaxyView/Energy", but with a
            // six-argument call.
            case ForegroundObjectType.EnergyReactor:
                InitializePlayerTypeAnimator("GalaxyView/Energy", 3, 4);
                break;
            case ForegroundObjectType.EnergyReactorII:
                InitializePlayerTypeAnimator("GalaxyView/Energy", 3, 3);
                break;
            case ForegroundObjectType.EnergyReactorIII:
                InitializePlayerTypeAnimator("GalaxyView/Energy", 3, 3);
                break;
            // The three tiers of each harvester stack onto one InitializeAnimator call, so every
            // tier gets identical arguments and any edit here applies to the whole group. Metal
            // harvesters pass "Ships/MetalHarvester/" with 3 and 2. Crystal harvesters pass
            // "Ships/CrystalHarvester/" with 4 and 3.
            case ForegroundObjectType.MetalHarvester:
            case ForegroundObjectType.MetalHarvesterII:
            case ForegroundObjectType.MetalHarvesterIII:
                InitializeAnimator("Ships/MetalHarvester/", "GalaxyView/Resource", 3, 2);
                break;
            case ForegroundObjectType.CrystalHarvester:
            case ForegroundObjectType.CrystalHarvesterII:
            case ForegroundObjectType.CrystalHarvesterIII:
                InitializeAnimator("Ships/CrystalHarvester/", "GalaxyView/Crystal", 4, 3);
                break;
            // CrystalManufactory and MetalManufactory share "GalaxyView/Manufactory" with 3 and 3,
            // so the resource a manufactory handles makes no difference to its setup.
            case ForegroundObjectType.CrystalManufactory:
                InitializePlayerTypeAnimator("GalaxyView/Manufactory", 3, 3);
                break;
            case ForegroundObjectType.MetalManufactory:
                InitializePlayerTypeAnimator("GalaxyView/Manufactory", 3, 3);
                break;
            // ScienceLab and ScienceLabII pass 3 and 8, and ScienceLabIII uses the bare string.
            // AdvancedResearchStation later reuses "GalaxyView/Science" with 3 and 2, giving three
            // different argument sets for one string.
            case ForegroundObjectType.ScienceLab:
                InitializePlayerTypeAnimator("GalaxyView/Science", 3, 8);
                break;
            case ForegroundObjectType.ScienceLabII:
                InitializePlayerTypeAnimator("GalaxyView/Science", 3, 8);
                break;
            case ForegroundObjectType.ScienceLabIII:
                InitializePlayerTypeAnimator("GalaxyView/Science");
                break;
            // Command stations are grouped by tier, not by variant. Each tier's plain, AI,
            // Military and Logistical variants stack onto one InitializeAnimator call. The three
            // tier groups differ only in the Ships string, and none passes numbers.
            case ForegroundObjectType.OrbitalCommandStation:
            case ForegroundObjectType.OrbitalCommandStationAI:
            case ForegroundObjectType.MilitaryOrbitalCommandStation:
            case ForegroundObjectType.LogisticalOrbitalCommandStation:
                InitializeAnimator("Ships/OrbitalCommandStation/", "GalaxyView/Command");
                break;
            case ForegroundObjectType.OrbitalCommandStationII:
            case ForegroundObjectType.OrbitalCommandStationIIAI:
            case ForegroundObjectType.MilitaryOrbitalCommandStationII:
            case ForegroundObjectType.LogisticalOrbitalCommandStationII:
                InitializeAnimator("Ships/OrbitalCommandStationII/", "GalaxyView/Command");
                break;
            case ForegroundObjectType.OrbitalCommandStationIII:
            case ForegroundObjectType.OrbitalCommandStationIIIAI:
            case ForegroundObjectType.MilitaryOrbitalCommandStationIII:
            case ForegroundObjectType.LogisticalOrbitalCommandStationIII:
                InitializeAnimator("Ships/OrbitalCommandStationIII/", "GalaxyView/Command");
                break;
            // The warp jammer and home stations use the one-argument player-type form instead of
            // InitializeAnimator. OrbitalCommandStationWarpJammer and OrbitalCommandStationHome
            // share "GalaxyView/Command", the same string the tiered stations above pass as their
            // second argument.
            case ForegroundObjectType.OrbitalCommandStationWarpJammer:
                InitializePlayerTypeAnimator("GalaxyView/Command");
                break;
            case ForegroundObjectType.OrbitalCommandStationHome:
                InitializePlayerTypeAnimator("GalaxyView/Command");
                break;
            // All three home core tiers stack onto one call with "GalaxyView/CommandCore", so they
            // cannot start out differently without splitting these labels.
            case ForegroundObjectType.OrbitalCommandStationHomeCore:
            case ForegroundObjectType.OrbitalCommandStationHomeCoreII:
            case ForegroundObjectType.OrbitalCommandStationHomeCoreIII:
                InitializePlayerTypeAnimator("GalaxyView/CommandCore");
                break;
            // The AI home command station and each AI core guard post have a GalaxyView string of
            // their own and pass no numbers. No two of these nine types share a call.
            case ForegroundObjectType.AIHomeCommandStation:
                InitializePlayerTypeAnimator("GalaxyView/AIHomeCommand");
                break;
            case ForegroundObjectType.AICoreElectricGuardPost:
                InitializePlayerTypeAnimator("GalaxyView/AICoreElectric");
                break;
            case ForegroundObjectType.AICoreMissileGuardPost:
                InitializePlayerTypeAnimator("GalaxyView/AICoreMissile");
                break;
            case ForegroundObjectType.AICoreSentinelGuardPost:
                InitializePlayerTypeAnimator("GalaxyView/AICoreSentinel");
                break;
            case ForegroundObjectType.AICoreLeechGuardPost:
                InitializePlayerTypeAnimator("GalaxyView/AICoreLeech");
                break;
            case ForegroundObjectType.AICoreZenithBombardGuardPost:
                InitializePlayerTypeAnimator("GalaxyView/AICoreZenithBombard");
                break;
            case ForegroundObjectType.AICoreZenithFortressGuardPost:
                InitializePlayerTypeAnimator("GalaxyView/AICoreZenithFortress");
                break;
            case ForegroundObjectType.AICoreSpireShieldSphere:
                InitializePlayerTypeAnimator("GalaxyView/AICoreSpireShield");
                break;
            case ForegroundObjectType.AICoreNeinzulSpawnerGuardPost:
                InitializePlayerTypeAnimator("GalaxyView/AICoreNeinzulSpawner");
                break;
            case ForegroundObjectType.AICoreNeinzulMeleeGuardPost:
                InitializePlayerTypeAnimator("GalaxyView/AICoreNeinzulMelee");
                break;
            // From here through the warp counterattack posts, each AI guard post family stacks its
            // base type and tiers II to V onto one InitializeAnimator call. Tiers within a family
            // therefore always get identical setup here.
            case ForegroundObjectType.AISpireShieldSphereGuardPost:
            case ForegroundObjectType.AISpireShieldSphereGuardPostII:
            case ForegroundObjectType.AISpireShieldSphereGuardPostIII:
            case ForegroundObjectType.AISpireShieldSphereGuardPostIV:
            case ForegroundObjectType.AISpireShieldSphereGuardPostV:
                InitializeAnimator("Ships/AISpireShieldSphereGuardPost/", "GalaxyView/AISpireShield");
                break;
            case ForegroundObjectType.AIShortRangeGuardPost:
            case ForegroundObjectType.AIShortRangeGuardPostII:
            case ForegroundObjectType.AIShortRangeGuardPostIII:
            case ForegroundObjectType.AIShortRangeGuardPostIV:
            case ForegroundObjectType.AIShortRangeGuardPostV:
                InitializeAnimator("Ships/AIShortRangeGuardPost/", "GalaxyView/AIShortRange");
                break;
            // The stealth guard posts pass "Ships/AIPassiveGuardPost/" and "GalaxyView/AIPassive",
            // the same two strings as the passive guard post group below. As far as this method
            // goes, the two families receive identical setup.
            case ForegroundObjectType.AIStealthGuardPost:
            case ForegroundObjectType.AIStealthGuardPostII:
            case ForegroundObjectType.AIStealthGuardPostIII:
            case ForegroundObjectType.AIStealthGuardPostIV:
            case ForegroundObjectType.AIStealthGuardPostV:
                InitializeAnimator("Ships/AIPassiveGuardPost/", "GalaxyView/AIPassive");
                break;
            // MLRS, missile and arachnid guard posts each pass a Ships string and a GalaxyView
            // string named for their own family, with no numbers.
            case ForegroundObjectType.AIMLRSGuardPost:
            case ForegroundObjectType.AIMLRSGuardPostII:
            case ForegroundObjectType.AIMLRSGuardPostIII:
            case ForegroundObjectType.AIMLRSGuardPostIV:
            case ForegroundObjectType.AIMLRSGuardPostV:
                InitializeAnimator("Ships/AIMLRSGuardPost/", "GalaxyView/AIMLRS");
                break;
            case ForegroundObjectType.AIMissileGuardPost:
            case ForegroundObjectType.AIMissileGuardPostII:
            case ForegroundObjectType.AIMissileGuardPostIII:
            case ForegroundObjectType.AIMissileGuardPostIV:
            case ForegroundObjectType.AIMissileGuardPostV:
                InitializeAnimator("Ships/AIMissileGuardPost/", "GalaxyView/AIMissile");
                break;
            case ForegroundObjectType.AIArachnidGuardPost:
            case ForegroundObjectType.AIArachnidGuardPostII:
            case ForegroundObjectType.AIArachnidGuardPostIII:
            case ForegroundObjectType.AIArachnidGuardPostIV:
            case ForegroundObjectType.AIArachnidGuardPostV:
                InitializeAnimator("Ships/AIArachnidGuardPost/", "GalaxyView/AIArachnid");
                break;
            case ForegroundObjectType.AIPassiveGuardPost:
            case ForegroundObjectType.AIPassiveGuardPostII:
            case ForegroundObjectType.AIPassiveGuardPostIII:
            case ForegroundObjectType.AIPassiveGuardPostIV:
            case ForegroundObjectType.AIPassiveGuardPostV:
                InitializeAnimator("Ships/AIPassiveGuardPost/", "GalaxyView/AIPassive");
                break;
            // Command station shield guard posts follow the same five-tier stacking, with
            // "Ships/AICommandStationShieldGuardPost/" and "GalaxyView/AICommandShield".
            case ForegroundObjectType.AICommandStationShieldGuardPost:
            case ForegroundObjectType.AICommandStationShieldGuardPostII:
            case ForegroundObjectType.AICommandStationShieldGuardPostIII:
            case ForegroundObjectType.AICommandStationShieldGuardPostIV:
            case ForegroundObjectType.AICommandStationShieldGuardPostV:
                InitializeAnimator("Ships/AICommandStationShieldGuardPost/", "GalaxyView/AICommandShield");
                break;
            // Warp counterattack guard posts stack all five tiers the same way, with their own
            // Ships and GalaxyView strings.
            case ForegroundObjectType.AIWarpCounterattackGuardPost:
            case ForegroundObjectType.AIWarpCounterattackGuardPostII:
            case ForegroundObjectType.AIWarpCounterattackGuardPostIII:
            case ForegroundObjectType.AIWarpCounterattackGuardPostIV:
            case ForegroundObjectType.AIWarpCounterattackGuardPostV:
                InitializeAnimator("Ships/AIWarpCounterattackGuardPost/", "GalaxyView/AIWarpCounterattack");
                break;
            // WormholeCommandPost uses the "Ships/CommandPost/" string with
            // "GalaxyView/AIWormholeGuard". The two command posts after it go through the
            // player-type form: SpecialForcesCommandPost with 3 and 3, and RallyPost with 3 and 6.
            case ForegroundObjectType.WormholeCommandPost:
                InitializeAnimator("Ships/CommandPost/", "GalaxyView/AIWormholeGuard");
                break;
            case ForegroundObjectType.SpecialForcesCommandPost:
                InitializePlayerTypeAnimator("GalaxyView/SpecialCommand", 3, 3);
                break;
            case ForegroundObjectType.RallyPost:
                InitializePlayerTypeAnimator("GalaxyView/CommandPost", 3, 6);
                break;
            // Every AI guardian family uses the seven-argument InitializeAnimator form with the
            // tail 1, 0, true, Mat.Zero, false. The force field and Dyson gatling sections are the
            // InitializeAnimator calls that set that last argument to true instead. All five tiers
            // of each guardian family share one call.
            case ForegroundObjectType.AIGuardianSniper:
            case ForegroundObjectType.AIGuardianSniperII:
            case ForegroundObjectType.AIGuardianSniperIII:
            case ForegroundObjectType.AIGuardianSniperIV:
            case ForegroundObjectType.AIGuardianSniperV:
                InitializeAnimator("Ships/AIGuardianSniper/", "GalaxyView/AIGuardianSniper", 1, 0, true, Mat.Zero, false);
                break;
            case ForegroundObjectType.AIGuardianSpider:
            case ForegroundObjectType.AIGuardianSpiderII:
            case ForegroundObjectType.AIGuardianSpiderIII:
            case ForegroundObjectType.AIGuardianSpiderIV:
            case ForegroundObjectType.AIGuardianSpiderV:
                InitializeAnimator("Ships/AIGuardianSpider/", "GalaxyView/AIGuardianSpider", 1, 0, true, Mat.Zero, false);
                break;
            case ForegroundObjectType.AIGuardianTractor:
            case ForegroundObjectType.AIGuardianTractorII:
            case ForegroundObjectType.AIGuardianTractorIII:
            case ForegroundObjectType.AIGuardianTractorIV:
            case ForegroundObjectType.AIGuardianTractorV:
                InitializeAnimator("Ships/AIGuardianTractor/", "GalaxyView/AIGuardianTractor", 1, 0, true, Mat.Zero, false);
                break;
            case ForegroundObjectType.AIGuardianTachyon:
            case ForegroundObjectType.AIGuardianTachyonII:
            case ForegroundObjectType.AIGuardianTachyonIII:
            case ForegroundObjectType.AIGuardianTachyonIV:
            case ForegroundObjectType.AIGuardianTachyonV:
                InitializeAnimator("Ships/AIGuardianTachyon/", "GalaxyView/AIGuardianTachyon", 1, 0, true, Mat.Zero, false);
                break;
            case ForegroundObjectType.AIGuardianLightning:
            case ForegroundObjectType.AIGuardianLightningII:
            case ForegroundObjectType.AIGuardianLightningIII:
            case ForegroundObjectType.AIGuardianLightningIV:
            case ForegroundObjectType.AIGuardianLightningV:
                InitializeAnimator("Ships/AIGuardianLightning/", "GalaxyView/AIGuardianLightning", 1, 0, true, Mat.Zero, false);
                break;
            case ForegroundObjectType.AIGuardianFlak:
            case ForegroundObjectType.AIGuardianFlakII:
            case ForegroundObjectType.AIGuardianFlakIII:
            case ForegroundObjectType.AIGuardianFlakIV:
            case ForegroundObjectType.AIGuardianFlakV:
                InitializeAnimator("Ships/AIGuardianFlak/", "GalaxyView/AIGuardianFlak", 1, 0, true, Mat.Zero, false);
                break;
            case ForegroundObjectType.AIGuardianBeam:
            case ForegroundObjectType.AIGuardianBeamII:
            case ForegroundObjectType.AIGuardianBeamIII:
            case ForegroundObjectType.AIGuardianBeamIV:
            case ForegroundObjectType.AIGuardianBeamV:
                InitializeAnimator("Ships/AIGuardianBeam/", "GalaxyView/AIGuardianBeam", 1, 0, true, Mat.Zero, false);
                break;
            case ForegroundObjectType.AIGuardianArtillery:
            case ForegroundObjectType.AIGuardianArtilleryII:
            case ForegroundObjectType.AIGuardianArtilleryIII:
            case ForegroundObjectType.AIGuardianArtilleryIV:
            case ForegroundObjectType.AIGuardianArtilleryV:
                InitializeAnimator("Ships/AIGuardianArtillery/", "GalaxyView/AIGuardianArtillery", 1, 0, true, Mat.Zero, false);
                break;
            case ForegroundObjectType.AIGuardianLaser:
            case ForegroundObjectType.AIGuardianLaserII:
            case ForegroundObjectType.AIGuardianLaserIII:
            case ForegroundObjectType.AIGuardianLaserIV:
            case ForegroundObjectType.AIGuardianLaserV:
                InitializeAnimator("Ships/AIGuardianLaser/", "GalaxyView/AIGuardianLaser", 1, 0, true, Mat.Zero, false);
                break;
            case ForegroundObjectType.AIGuardianRaider:
            case ForegroundObjectType.AIGuardianRaiderII:
            case ForegroundObjectType.AIGuardianRaiderIII:
            case ForegroundObjectType.AIGuardianRaiderIV:
            case ForegroundObjectType.AIGuardianRaiderV:
                InitializeAnimator("Ships/AIGuardianRaider/", "GalaxyView/AIGuardianRaider", 1, 0, true, Mat.Zero, false);
                break;
            // Sensor passes 4 and 4, a pair no other case in this switch uses.
            case ForegroundObjectType.Sensor:
                InitializePlayerTypeAnimator("GalaxyView/Sensor", 4, 4);
                break;
            // Four types share "GalaxyView/TachyonBeamEmitter" with three different argument sets.
            // Decloaker passes 2 and 4. TachyonDrone makes a six-argument call ending in false,
            // Mat.Zero, true. Both beam emitters pass 3 and 3.
            case ForegroundObjectType.Decloaker:
                InitializePlayerTypeAnimator("GalaxyView/TachyonBeamEmitter", 2, 4);
                break;
            case ForegroundObjectType.TachyonDrone:
                InitializePlayerTypeAnimator("GalaxyView/TachyonBeamEmitter", 4, 1, false, Mat.Zero, true);
                break;
            case ForegroundObjectType.TachyonBeamEmitter:
                InitializePlayerTypeAnimator("GalaxyView/TachyonBeamEmitter", 3, 3);
                break;
            case ForegroundObjectType.StealthTachyonBeamEmitter:
                InitializePlayerTypeAnimator("GalaxyView/TachyonBeamEmitter", 3, 3);
                break;
            // Mines set RotationRadians right after the setup call. A whole number drawn by
            // Next(0, 360) is passed to Mat.DegreesToRadiansF, and the result is stored.
            // Game.Instance.GameRandom supplies the number only when it is non-null and
            // PlayerNumber is zero or more; otherwise Configuration.PermanentRandom does. The ||
            // short-circuits, so a null GameRandom skips the PlayerNumber test. The whole
            // condition chooses the source, because || binds tighter than ?:.
            case ForegroundObjectType.Mine:
            case ForegroundObjectType.EMPMine:
            case ForegroundObjectType.AreaMine:
                InitializePlayerTypeAnimator("GalaxyView/Mine");
                // Example: with GameRandom set and PlayerNumber 2, GameRandom.Next(0, 360)
                // supplies the number, say 90, which goes through Mat.DegreesToRadiansF into
                // RotationRadians. With PlayerNumber -1 the same line draws from
                // Configuration.PermanentRandom instead, so GameRandom is not advanced by that
                // draw. Game.Instance itself is dereferenced without a check, so a null
                // Game.Instance throws NullReferenceException here.
                RotationRadians = Mat.DegreesToRadiansF(Game.Instance.GameRandom == null || PlayerNumber < 0 ? Configuration.PermanentRandom.Next(0, 360) : Game.Instance.GameRandom.Next(0, 360));
                break;
            // Mine remains take the same random rotation step as live mines but a separate
            // "GalaxyView/MineRemains" string. The three mine kinds and the three remains kinds
            // each stack into one section.
            case ForegroundObjectType.MineRemains:
            case ForegroundObjectType.EMPMineRemains:
            case ForegroundObjectType.AreaMineRemains:
                InitializePlayerTypeAnimator("GalaxyView/MineRemains");
                RotationRadians = Mat.DegreesToRadiansF(Game.Instance.GameRandom == null || PlayerNumber < 0 ? Configuration.PermanentRandom.Next(0, 360) : Game.Instance.GameRandom.Next(0, 360));
                break;
            // Every turret-style remains type, including sensor and tachyon emitter remains,
            // stacks into one section that passes "Ships/TurretRemains/" and
            // "GalaxyView/TurretRemains". The remains of different turrets start with identical
            // setup and differ only in the angle drawn below.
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
                InitializeAnimator("Ships/TurretRemains/", "GalaxyView/TurretRemains");
                // Same source rule as the mine sections: GameRandom is used only for a non-null
                // GameRandom and a non-negative PlayerNumber, and Configuration.PermanentRandom
                // covers every other case.
                RotationRadians = Mat.DegreesToRadiansF(Game.Instance.GameRandom == null || PlayerNumber < 0 ? Configuration.PermanentRandom.Next(0, 360) : Game.Instance.GameRandom.Next(0, 360));
                break;
            // SpaceDock uses the six-argument form 1, 0, false, Mat.Zero, true. MercenarySpaceDock
            // shares the string but passes nothing else, so the two docks get different calls.
            case ForegroundObjectType.SpaceDock:
                InitializePlayerTypeAnimator("GalaxyView/SpaceDock", 1, 0, false, Mat.Zero, true);
                break;
            case ForegroundObjectType.MercenarySpaceDock:
                InitializePlayerTypeAnimator("GalaxyView/SpaceDock");
                break;
            // AdvancedFactory and AdvancedFactoryCore receive identical one-argument calls.
            case ForegroundObjectType.AdvancedFactory:
                InitializePlayerTypeAnimator("GalaxyView/AdvancedFactory");
                break;
            case ForegroundObjectType.AdvancedFactoryCore:
                InitializePlayerTypeAnimator("GalaxyView/AdvancedFactory");
                break;
            // StarshipConstructor passes 3 and 4. MissileSilo, after the blank line, passes 2 and
            // 8, a pair no other case uses.
            case ForegroundObjectType.StarshipConstructor:
                InitializePlayerTypeAnimator("GalaxyView/StarCon", 3, 4);
                break;

            case ForegroundObjectType.MissileSilo:
                InitializePlayerTypeAnimator("GalaxyView/MissileSilo", 2, 8);
                break;
            // Four engineer types pass 3 and 4 through the player-type form. MineLayer with
            // RemainsRebuilderNonCloaked, and the two cleanup drones, reuse "GalaxyView/Engineer"
            // with 3 and 4 but add their own Ships string through InitializeAnimator.
            case ForegroundObjectType.EngineerDrone:
                InitializePlayerTypeAnimator("GalaxyView/Engineer", 3, 4);
                break;
            case ForegroundObjectType.EngineerDroneII:
                InitializePlayerTypeAnimator("GalaxyView/Engineer", 3, 4);
                break;
            case ForegroundObjectType.EngineerDroneIII:
                InitializePlayerTypeAnimator("GalaxyView/Engineer", 3, 4);
                break;
            case ForegroundObjectType.ExperimentalEngineer:
                InitializePlayerTypeAnimator("GalaxyView/Engineer", 3, 4);
                break;
            case ForegroundObjectType.MineLayer:
            case ForegroundObjectType.RemainsRebuilderNonCloaked:
                InitializeAnimator("Ships/MineLayer/", "GalaxyView/Engineer", 3, 4);
                break;
            case ForegroundObjectType.CleanupDrone:
            case ForegroundObjectType.CleanupDroneNonCloaked:
                InitializeAnimator("Ships/CleanupDrone/", "GalaxyView/Engineer", 3, 4);
                break;
            // MobileBuilder passes 3 and 4. MobileRepairStation uses the five-argument form with
            // 3, 3, true and Mat.Zero, one of the five-argument calls whose first two numbers are
            // not 1 and 0.
            case ForegroundObjectType.MobileBuilder:
                InitializePlayerTypeAnimator("GalaxyView/Constructor", 3, 4);
                break;
            case ForegroundObjectType.MobileRepairStation:
                InitializePlayerTypeAnimator("GalaxyView/MobileRepair", 3, 3, true, Mat.Zero);
                break;
            // All nine space tug variants share one InitializeAnimator call with 3, 6, true,
            // Mat.Zero, false. The 33, 66, 100, Star and Engine parts of their names make no
            // difference here.
            case ForegroundObjectType.SpaceTug33:
            case ForegroundObjectType.SpaceTug66:
            case ForegroundObjectType.SpaceTugStar33:
            case ForegroundObjectType.SpaceTugStar66:
            case ForegroundObjectType.SpaceTug100:
            case ForegroundObjectType.SpaceTugStar100:
            case ForegroundObjectType.SpaceTugEngine33:
            case ForegroundObjectType.SpaceTugEngine66:
            case ForegroundObjectType.SpaceTugEngine100:
                InitializeAnimator("Ships/SpaceTug/", "GalaxyView/SpaceTug", 3, 6, true, Mat.Zero, false);
                break;
            // ColonyShip passes 3 and 8 followed by true and Mat.Zero. Both transport ships pass
            // the common 1, 0, true, Mat.Zero tail.
            case ForegroundObjectType.ColonyShip:
                InitializePlayerTypeAnimator("GalaxyView/Colony", 3, 8, true, Mat.Zero);
                break;
            case ForegroundObjectType.TransportShip:
                InitializePlayerTypeAnimator("GalaxyView/Transport", 1, 0, true, Mat.Zero);
                break;
            case ForegroundObjectType.TransportShipII:
                InitializePlayerTypeAnimator("GalaxyView/Transport", 1, 0, true, Mat.Zero);
                break;
            // All four scout starship tiers stack onto one InitializeAnimator call with
            // "Ships/ScoutStarship/" and a trailing false. The other starship types below use the
            // player-type form.
            case ForegroundObjectType.ScoutStarship:
            case ForegroundObjectType.ScoutStarshipII:
            case ForegroundObjectType.ScoutStarshipIII:
            case ForegroundObjectType.ScoutStarshipIV:
                InitializeAnimator("Ships/ScoutStarship/", "GalaxyView/StarScout", 3, 4, true, Mat.Zero, false);
                break;
            // The light, flag, Zinth and Spire starships share the tail 3, 4, true, Mat.Zero, each
            // with its own GalaxyView string. CoreStarship, right after them, passes 1 and 0
            // instead.
            case ForegroundObjectType.LightStarship:
                InitializePlayerTypeAnimator("GalaxyView/StarLight", 3, 4, true, Mat.Zero);
                break;
            case ForegroundObjectType.Flagship:
                InitializePlayerTypeAnimator("GalaxyView/StarFlag", 3, 4, true, Mat.Zero);
                break;
            case ForegroundObjectType.ZinthStarship:
                InitializePlayerTypeAnimator("GalaxyView/StarZinth", 3, 4, true, Mat.Zero);
                break;
            case ForegroundObjectType.SpireStarship:
                InitializePlayerTypeAnimator("GalaxyView/StarSpire", 3, 4, true, Mat.Zero);
                break;
            case ForegroundObjectType.CoreStarship:
                InitializePlayerTypeAnimator("GalaxyView/StarCore", 1, 0, true, Mat.Zero);
                break;
            // Bomber starships and dreadnoughts pass 1, 0, true, Mat.Zero on every tier. Raid
            // starships pass 3 and 4, and leech starships 3 and 3, each followed by true and
            // Mat.Zero.
            case ForegroundObjectType.BomberStarship:
                InitializePlayerTypeAnimator("GalaxyView/BomberStarship", 1, 0, true, Mat.Zero);
                break;
            case ForegroundObjectType.BomberStarshipII:
                InitializePlayerTypeAnimator("GalaxyView/BomberStarship", 1, 0, true, Mat.Zero);
                break;
            case ForegroundObjectType.BomberStarshipIII:
                InitializePlayerTypeAnimator("GalaxyView/BomberStarship", 1, 0, true, Mat.Zero);
                break;
            case ForegroundObjectType.BomberStarshipIV:
                InitializePlayerTypeAnimator("GalaxyView/BomberStarship", 1, 0, true, Mat.Zero);
                break;
            case ForegroundObjectType.Dreadnought:
                InitializePlayerTypeAnimator("GalaxyView/StarDread", 1, 0, true, Mat.Zero);
                break;
            case ForegroundObjectType.DreadnoughtII:
                InitializePlayerTypeAnimator("GalaxyView/StarDread", 1, 0, true, Mat.Zero);
                break;
            case ForegroundObjectType.DreadnoughtIII:
                InitializePlayerTypeAnimator("GalaxyView/StarDread", 1, 0, true, Mat.Zero);
                break;
            case ForegroundObjectType.RaidStarship:
                InitializePlayerTypeAnimator("GalaxyView/StarRaid", 3, 4, true, Mat.Zero);
                break;
            case ForegroundObjectType.RaidStarshipII:
                InitializePlayerTypeAnimator("GalaxyView/StarRaid", 3, 4, true, Mat.Zero);
                break;
            case ForegroundObjectType.RaidStarshipIII:
                InitializePlayerTypeAnimator("GalaxyView/StarRaid", 3, 4, true, Mat.Zero);
                break;
            case ForegroundObjectType.LeechStarship:
                InitializePlayerTypeAnimator("GalaxyView/StarLeech", 3, 3, true, Mat.Zero);
                break;
            case ForegroundObjectType.LeechStarshipII:
                InitializePlayerTypeAnimator("GalaxyView/StarLeech", 3, 3, true, Mat.Zero);
                break;
            case ForegroundObjectType.LeechStarshipIII:
                InitializePlayerTypeAnimator("GalaxyView/StarLeech", 3, 3, true, Mat.Zero);
                break;
            // Each warhead family stacks all its listed tiers, including the NoAIP variants, onto
            // one InitializeAnimator call. The families differ only in the Ships string. All share
            // "GalaxyView/LMissile" and the 1, 0, true, Mat.Zero, false tail.
            case ForegroundObjectType.LightningMissile:
            case ForegroundObjectType.LightningWarheadI:
            case ForegroundObjectType.LightningWarheadIII:
            case ForegroundObjectType.LightningWarheadNoAIP:
            case ForegroundObjectType.LightningWarheadNoAIPII:
            case ForegroundObjectType.LightningWarheadNoAIPIII:
                InitializeAnimator("Ships/LightningMissile/", "GalaxyView/LMissile", 1, 0, true, Mat.Zero, false);
                break;
            case ForegroundObjectType.ArmoredMissile:
            case ForegroundObjectType.ArmoredMissileI:
            case ForegroundObjectType.ArmoredMissileII:
                InitializeAnimator("Ships/ArmoredMissile/", "GalaxyView/LMissile", 1, 0, true, Mat.Zero, false);
                break;
            case ForegroundObjectType.NuclearMissile:
            case ForegroundObjectType.NuclearMissileII:
            case ForegroundObjectType.NuclearMissileIII:
                InitializeAnimator("Ships/NuclearMissile/", "GalaxyView/LMissile", 1, 0, true, Mat.Zero, false);
                break;
            case ForegroundObjectType.EMP:
            case ForegroundObjectType.EMPII:
            case ForegroundObjectType.EMPIII:
            case ForegroundObjectType.EMPWarheadNoAIP:
            case ForegroundObjectType.EMPWarheadNoAIPII:
            case ForegroundObjectType.EMPWarheadNoAIPIII:
                InitializeAnimator("Ships/EMP/", "GalaxyView/LMissile", 1, 0, true, Mat.Zero, false);
                break;
            case ForegroundObjectType.TachyonMissile:
            case ForegroundObjectType.TachyonMissileII:
            case ForegroundObjectType.TachyonMissileIII:
                InitializeAnimator("Ships/TachyonMissile/", "GalaxyView/LMissile", 1, 0, true, Mat.Zero, false);
                break;
            // Fortress, FortressII and FlyingFortress all pass "GalaxyView/Fortress" with 2 and 3.
            // Fortress has its own section and the other two share one, but the calls are
            // identical.
            case ForegroundObjectType.Fortress:
                InitializePlayerTypeAnimator("GalaxyView/Fortress", 2, 3);
                break;
            case ForegroundObjectType.FortressII:
            case ForegroundObjectType.FlyingFortress:
                InitializePlayerTypeAnimator("GalaxyView/Fortress", 2, 3);
                break;
            // Player and AI force fields are paired by section. AIForceField goes with
            // ForceFieldGenerator, AIForceFieldII with the light generator, and AIForceFieldIII,
            // CoreAIForceField and PlayerHomeForceFieldGenerator with the mobile one. The first
            // and third groups pass 4, 1 and 5, 1 followed by false, Mat.Zero, true. The light
            // group passes only 3 and 1.
            case ForegroundObjectType.ForceFieldGenerator:
            case ForegroundObjectType.AIForceField:
                InitializeAnimator("Ships/ForceFieldGenerator/", "GalaxyView/ForceField", 4, 1, false, Mat.Zero, true);
                break;
            case ForegroundObjectType.LightForceFieldGenerator:
            case ForegroundObjectType.AIForceFieldII:
                InitializeAnimator("Ships/LightForceFieldGenerator/", "GalaxyView/ForceField", 3, 1);
                break;
            case ForegroundObjectType.MobileForceFieldGenerator:
            case ForegroundObjectType.AIForceFieldIII:
            case ForegroundObjectType.CoreAIForceField:
            case ForegroundObjectType.PlayerHomeForceFieldGenerator:
                InitializeAnimator("Ships/MobileForceFieldGenerator/", "GalaxyView/ForceField", 5, 1, false, Mat.Zero, true);
                break;
            // HarvesterExoShield passes 3 and 3. SpaceTank passes 3 and 4, while SpaceTankII to
            // SpaceTankIV pass only "GalaxyView/Tank".
            case ForegroundObjectType.HarvesterExoShield:
                InitializePlayerTypeAnimator("GalaxyView/ExoShield", 3, 3);
                break;
            case ForegroundObjectType.SpaceTank:
                InitializePlayerTypeAnimator("GalaxyView/Tank", 3, 4);
                break;
            case ForegroundObjectType.SpaceTankII:
                InitializePlayerTypeAnimator("GalaxyView/Tank");
                break;
            case ForegroundObjectType.SpaceTankIII:
                InitializePlayerTypeAnimator("GalaxyView/Tank");
                break;
            case ForegroundObjectType.SpaceTankIV:
                InitializePlayerTypeAnimator("GalaxyView/Tank");
                break;
            // All four electric shuttle tiers pass 3 and 4 with "GalaxyView/ElectricShuttle".
            case ForegroundObjectType.ElectricShuttle:
                InitializePlayerTypeAnimator("GalaxyView/ElectricShuttle", 3, 4);
                break;
            case ForegroundObjectType.ElectricShuttleII:
                InitializePlayerTypeAnimator("GalaxyView/ElectricShuttle", 3, 4);
                break;
            case ForegroundObjectType.ElectricShuttleIII:
                InitializePlayerTypeAnimator("GalaxyView/ElectricShuttle", 3, 4);
                break;
            case ForegroundObjectType.ElectricShuttleIV:
                InitializePlayerTypeAnimator("GalaxyView/ElectricShuttle", 3, 4);
                break;

            // Every vorticular cutlass tier passes only "GalaxyView/Cutlass".
            case ForegroundObjectType.VorticularCutlass:
                InitializePlayerTypeAnimator("GalaxyView/Cutlass");
                break;
            case ForegroundObjectType.VorticularCutlassII:
                InitializePlayerTypeAnimator("GalaxyView/Cutlass");
                break;
            case ForegroundObjectType.VorticularCutlassIII:
                InitializePlayerTypeAnimator("GalaxyView/Cutlass");
                break;
            case ForegroundObjectType.VorticularCutlassIV:
                InitializePlayerTypeAnimator("GalaxyView/Cutlass");
                break;
            // Infiltrator and InfiltratorII pass 3 and 3. InfiltratorIII and InfiltratorIV switch
            // to the six-argument form with 4, 3, false, Mat.Zero, true, so the line changes
            // argument shape partway up its tiers.
            case ForegroundObjectType.Infiltrator:
                InitializePlayerTypeAnimator("GalaxyView/Infiltrator", 3, 3);
                break;
            case ForegroundObjectType.InfiltratorII:
                InitializePlayerTypeAnimator("GalaxyView/Infiltrator", 3, 3);
                break;
            case ForegroundObjectType.InfiltratorIII:
                InitializePlayerTypeAnimator("GalaxyView/Infiltrator", 4, 3, false, Mat.Zero, true);
                break;
            case ForegroundObjectType.InfiltratorIV:
                InitializePlayerTypeAnimator("GalaxyView/Infiltrator", 4, 3, false, Mat.Zero, true);
                break;
            // All four eye bot tiers receive the same one-argument call.
            case ForegroundObjectType.EyeBot:
                InitializePlayerTypeAnimator("GalaxyView/EyeBot");
                break;
            case ForegroundObjectType.EyeBotII:
                InitializePlayerTypeAnimator("GalaxyView/EyeBot");
                break;
            case ForegroundObjectType.EyeBotIII:
                InitializePlayerTypeAnimator("GalaxyView/EyeBot");
                break;
            case ForegroundObjectType.EyeBotIV:
                InitializePlayerTypeAnimator("GalaxyView/EyeBot");
                break;
            // The four spider tiers pass 3 and 3. AntiStarshipArachnid shares "GalaxyView/Spider"
            // but passes only the string.
            case ForegroundObjectType.Spider:
                InitializePlayerTypeAnimator("GalaxyView/Spider", 3, 3);
                break;
            case ForegroundObjectType.SpiderII:
                InitializePlayerTypeAnimator("GalaxyView/Spider", 3, 3);
                break;
            case ForegroundObjectType.SpiderIII:
                InitializePlayerTypeAnimator("GalaxyView/Spider", 3, 3);
                break;
            case ForegroundObjectType.SpiderIV:
                InitializePlayerTypeAnimator("GalaxyView/Spider", 3, 3);
                break;
            case ForegroundObjectType.AntiStarshipArachnid:
                InitializePlayerTypeAnimator("GalaxyView/Spider");
                break;
            // Only LazerGatling passes 3 and 4. LazerGatlingII to IV and CoreDrone share
            // "GalaxyView/RapidFire" with no numbers.
            case ForegroundObjectType.LazerGatling:
                InitializePlayerTypeAnimator("GalaxyView/RapidFire", 3, 4);
                break;
            case ForegroundObjectType.LazerGatlingII:
                InitializePlayerTypeAnimator("GalaxyView/RapidFire");
                break;
            case ForegroundObjectType.LazerGatlingIII:
                InitializePlayerTypeAnimator("GalaxyView/RapidFire");
                break;
            case ForegroundObjectType.LazerGatlingIV:
                InitializePlayerTypeAnimator("GalaxyView/RapidFire");
                break;
            case ForegroundObjectType.CoreDrone:
                InitializePlayerTypeAnimator("GalaxyView/RapidFire");
                break;
            // AutocannonMinipod passes only its string, while tiers II to IV add 3 and 4, the
            // reverse of the gatling line just above.
            case ForegroundObjectType.AutocannonMinipod:
                InitializePlayerTypeAnimator("GalaxyView/Autocannon");
                break;
            case ForegroundObjectType.AutocannonMinipodII:
                InitializePlayerTypeAnimator("GalaxyView/Autocannon", 3, 4);
                break;
            case ForegroundObjectType.AutocannonMinipodIII:
                InitializePlayerTypeAnimator("GalaxyView/Autocannon", 3, 4);
                break;
            case ForegroundObjectType.AutocannonMinipodIV:
                InitializePlayerTypeAnimator("GalaxyView/Autocannon", 3, 4);
                break;
            // DeflectorDrone and DeflectorDroneII pass only the string. DeflectorDroneIII and
            // DeflectorDroneIV add 3 and 4.
            case ForegroundObjectType.DeflectorDrone:
                InitializePlayerTypeAnimator("GalaxyView/Deflector");
                break;
            case ForegroundObjectType.DeflectorDroneII:
                InitializePlayerTypeAnimator("GalaxyView/Deflector");
                break;
            case ForegroundObjectType.DeflectorDroneIII:
                InitializePlayerTypeAnimator("GalaxyView/Deflector", 3, 4);
                break;
            case ForegroundObjectType.DeflectorDroneIV:
                InitializePlayerTypeAnimator("GalaxyView/Deflector", 3, 4);
                break;
            // All space plane tiers and CoreAstroPlane receive the same "GalaxyView/Plane" call
            // with no numbers.
            case ForegroundObjectType.SpacePlane:
                InitializePlayerTypeAnimator("GalaxyView/Plane");
                break;
            case ForegroundObjectType.SpacePlaneII:
                InitializePlayerTypeAnimator("GalaxyView/Plane");
                break;
            case ForegroundObjectType.SpacePlaneIII:
                InitializePlayerTypeAnimator("GalaxyView/Plane");
                break;
            case ForegroundObjectType.SpacePlaneIV:
                InitializePlayerTypeAnimator("GalaxyView/Plane");
                break;
            case ForegroundObjectType.CoreAstroPlane:
                InitializePlayerTypeAnimator("GalaxyView/Plane");
                break;
            // EtherJetII and MercenaryEtherJet share one section. Every EtherJet entry passes the
            // bare string, so all five types are set up alike.
            case ForegroundObjectType.EtherJet:
                InitializePlayerTypeAnimator("GalaxyView/EtherJet");
                break;
            case ForegroundObjectType.EtherJetII:
            case ForegroundObjectType.MercenaryEtherJet:
                InitializePlayerTypeAnimator("GalaxyView/EtherJet");
                break;
            case ForegroundObjectType.EtherJetIII:
                InitializePlayerTypeAnimator("GalaxyView/EtherJet");
                break;
            case ForegroundObjectType.EtherJetIV:
                InitializePlayerTypeAnimator("GalaxyView/EtherJet");
                break;
            // All four shield bearer tiers use the six-argument form 4, 1, false, Mat.Zero, true,
            // the same tail TachyonDrone uses.
            case ForegroundObjectType.ShieldBearer:
                InitializePlayerTypeAnimator("GalaxyView/Shield", 4, 1, false, Mat.Zero, true);
                break;
            case ForegroundObjectType.ShieldBearerII:
                InitializePlayerTypeAnimator("GalaxyView/Shield", 4, 1, false, Mat.Zero, true);
                break;
            case ForegroundObjectType.ShieldBearerIII:
                InitializePlayerTypeAnimator("GalaxyView/Shield", 4, 1, false, Mat.Zero, true);
                break;
            case ForegroundObjectType.ShieldBearerIV:
                InitializePlayerTypeAnimator("GalaxyView/Shield", 4, 1, false, Mat.Zero, true);
                break;

            // The four armor ship tiers pass only "GalaxyView/Armor". CoreArmorShip adds 3 and 3.
            case ForegroundObjectType.ArmorShip:
                InitializePlayerTypeAnimator("GalaxyView/Armor");
                break;
            case ForegroundObjectType.ArmorShipII:
                InitializePlayerTypeAnimator("GalaxyView/Armor");
                break;
            case ForegroundObjectType.ArmorShipIII:
                InitializePlayerTypeAnimator("GalaxyView/Armor");
                break;
            case ForegroundObjectType.ArmorShipIV:
                InitializePlayerTypeAnimator("GalaxyView/Armor");
                break;
            case ForegroundObjectType.CoreArmorShip:
                InitializePlayerTypeAnimator("GalaxyView/Armor", 3, 3);
                break;
            // Anti-armor ships, MLRS units and munitions boosters each map all four tiers to the
            // one-argument form with a family string.
            case ForegroundObjectType.AntiArmorShip:
                InitializePlayerTypeAnimator("GalaxyView/AntiArmor");
                break;
            case ForegroundObjectType.AntiArmorShipII:
                InitializePlayerTypeAnimator("GalaxyView/AntiArmor");
                break;
            case ForegroundObjectType.AntiArmorShipIII:
                InitializePlayerTypeAnimator("GalaxyView/AntiArmor");
                break;
            case ForegroundObjectType.AntiArmorShipIV:
                InitializePlayerTypeAnimator("GalaxyView/AntiArmor");
                break;
            case ForegroundObjectType.MLRS:
                InitializePlayerTypeAnimator("GalaxyView/MLRS");
                break;
            case ForegroundObjectType.MLRSII:
                InitializePlayerTypeAnimator("GalaxyView/MLRS");
                break;
            case ForegroundObjectType.MLRSIII:
                InitializePlayerTypeAnimator("GalaxyView/MLRS");
                break;
            case ForegroundObjectType.MLRSIV:
                InitializePlayerTypeAnimator("GalaxyView/MLRS");
                break;
            case ForegroundObjectType.MunitionsBooster:
                InitializePlayerTypeAnimator("GalaxyView/Munitions");
                break;
            case ForegroundObjectType.MunitionsBoosterII:
                InitializePlayerTypeAnimator("GalaxyView/Munitions");
                break;
            case ForegroundObjectType.MunitionsBoosterIII:
                InitializePlayerTypeAnimator("GalaxyView/Munitions");
                break;
            case ForegroundObjectType.MunitionsBoosterIV:
                InitializePlayerTypeAnimator("GalaxyView/Munitions");
                break;
            // Teleport raiders and teleport battle stations pass 3 and 4 on every tier, each
            // family with its own string.
            case ForegroundObjectType.TeleportRaider:
                InitializePlayerTypeAnimator("GalaxyView/TeleportRaider", 3, 4);
                break;
            case ForegroundObjectType.TeleportRaiderII:
                InitializePlayerTypeAnimator("GalaxyView/TeleportRaider", 3, 4);
                break;
            case ForegroundObjectType.TeleportRaiderIII:
                InitializePlayerTypeAnimator("GalaxyView/TeleportRaider", 3, 4);
                break;
            case ForegroundObjectType.TeleportRaiderIV:
                InitializePlayerTypeAnimator("GalaxyView/TeleportRaider", 3, 4);
                break;
            case ForegroundObjectType.TeleportBattleStation:
                InitializePlayerTypeAnimator("GalaxyView/TeleportBattle", 3, 4);
                break;
            case ForegroundObjectType.TeleportBattleStationII:
                InitializePlayerTypeAnimator("GalaxyView/TeleportBattle", 3, 4);
                break;
            case ForegroundObjectType.TeleportBattleStationIII:
                InitializePlayerTypeAnimator("GalaxyView/TeleportBattle", 3, 4);
                break;
            case ForegroundObjectType.TeleportBattleStationIV:
                InitializePlayerTypeAnimator("GalaxyView/TeleportBattle", 3, 4);
                break;
            // WarpGate passes 3 and 2 and then draws a random angle, but its condition tests only
            // whether GameRandom is null. With a non-null GameRandom, the draw comes from it even
            // when PlayerNumber is negative, unlike the mine and remains sections above.
            case ForegroundObjectType.WarpGate:
                InitializePlayerTypeAnimator("GalaxyView/Gate", 3, 2);
                RotationRadians = Mat.DegreesToRadiansF(Game.Instance.GameRandom == null ? Configuration.PermanentRandom.Next(0, 360) : Game.Instance.GameRandom.Next(0, 360));
                break;
            // WormholeAI is the only case whose first argument begins with "Resources/" instead of
            // "Ships/". It uses the 1, 0, true, Mat.Zero, false tail.
            case ForegroundObjectType.WormholeAI:
                InitializeAnimator("Resources/WormholeAI/", "GalaxyView/WormholeAI", 1, 0, true, Mat.Zero, false);
                break;
            // AstroTrainStation passes only "GalaxyView/TrainStation". The trains below use a
            // different string.
            case ForegroundObjectType.AstroTrainStation:
                InitializePlayerTypeAnimator("GalaxyView/TrainStation");
                break;
            // All twelve train entries share "GalaxyView/AstroTrain" and pass
            // Mat.DegreesToRadiansF(90) where most five-argument calls pass Mat.Zero. CounterSpy
            // further down passes Mat.DegreesToRadiansF(180) in that same position.
            case ForegroundObjectType.AstroTrain:
                InitializePlayerTypeAnimator("GalaxyView/AstroTrain", 1, 0, true, Mat.DegreesToRadiansF(90));
                break;
            case ForegroundObjectType.AstroTrainII:
                InitializePlayerTypeAnimator("GalaxyView/AstroTrain", 1, 0, true, Mat.DegreesToRadiansF(90));
                break;
            case ForegroundObjectType.AstroTrainIII:
                InitializePlayerTypeAnimator("GalaxyView/AstroTrain", 1, 0, true, Mat.DegreesToRadiansF(90));
                break;
            case ForegroundObjectType.TurretTrain:
                InitializePlayerTypeAnimator("GalaxyView/AstroTrain", 1, 0, true, Mat.DegreesToRadiansF(90));
                break;
            case ForegroundObjectType.TurretTrainII:
                InitializePlayerTypeAnimator("GalaxyView/AstroTrain", 1, 0, true, Mat.DegreesToRadiansF(90));
                break;
            case ForegroundObjectType.TurretTrainIII:
                InitializePlayerTypeAnimator("GalaxyView/AstroTrain", 1, 0, true, Mat.DegreesToRadiansF(90));
                break;
            case ForegroundObjectType.BoosterTrain:
                InitializePlayerTypeAnimator("GalaxyView/AstroTrain", 1, 0, true, Mat.DegreesToRadiansF(90));
                break;
            case ForegroundObjectType.BoosterTrainII:
                InitializePlayerTypeAnimator("GalaxyView/AstroTrain", 1, 0, true, Mat.DegreesToRadiansF(90));
                break;
            case ForegroundObjectType.BoosterTrainIII:
                InitializePlayerTypeAnimator("GalaxyView/AstroTrain", 1, 0, true, Mat.DegreesToRadiansF(90));
                break;
            case ForegroundObjectType.RegeneratorTrain:
                InitializePlayerTypeAnimator("GalaxyView/AstroTrain", 1, 0, true, Mat.DegreesToRadiansF(90));
                break;
            case ForegroundObjectType.RegeneratorTrainII:
                InitializePlayerTypeAnimator("GalaxyView/AstroTrain", 1, 0, true, Mat.DegreesToRadiansF(90));
                break;
            case ForegroundObjectType.RegeneratorTrainIII:
                InitializePlayerTypeAnimator("GalaxyView/AstroTrain", 1, 0, true, Mat.DegreesToRadiansF(90));
                break;
            // IonCannonII uses the player-type form with 3, 3, true, Mat.Zero. Tiers III to VI
            // stack onto InitializeAnimator with "Ships/IonCannonIII/", the same numbers and a
            // trailing false. CoreWarheadInterceptor copies IonCannonII's call, and
            // OrbitalMassDriver uses the 1, 0 variant, all on "GalaxyView/IonCannon".
            case ForegroundObjectType.IonCannonII:
                InitializePlayerTypeAnimator("GalaxyView/IonCannon", 3, 3, true, Mat.Zero);
                break;
            case ForegroundObjectType.IonCannonIII:
            case ForegroundObjectType.IonCannonIV:
            case ForegroundObjectType.IonCannonV:
            case ForegroundObjectType.IonCannonVI:
                InitializeAnimator("Ships/IonCannonIII/", "GalaxyView/IonCannon", 3, 3, true, Mat.Zero, false);
                break;
            case ForegroundObjectType.CoreWarheadInterceptor:
                InitializePlayerTypeAnimator("GalaxyView/IonCannon", 3, 3, true, Mat.Zero);
                break;
            case ForegroundObjectType.OrbitalMassDriver:
                InitializePlayerTypeAnimator("GalaxyView/IonCannon", 1, 0, true, Mat.Zero);
                break;
            // DataCenter and AISuperTerminal pass "GalaxyView/DataCenter" alone. AICoProcessor
            // adds 2 and 4.
            case ForegroundObjectType.DataCenter:
                InitializePlayerTypeAnimator("GalaxyView/DataCenter");
                break;


            // AdvancedResearchStation reuses the science lab string with 3 and 2, a pair none of
            // the science lab tiers pass.
            case ForegroundObjectType.AdvancedResearchStation:
                InitializePlayerTypeAnimator("GalaxyView/Science", 3, 2);
                break;

            // CaptiveHumanSettlement and HomeHumanSettlement share
            // "Ships/CaptiveHumanSettlement/". HumanCryogenicPod passes an explicit 1 and 0 with
            // no further arguments, the only three-argument call with those values. OmegaDrive
            // reuses "GalaxyView/CaptiveSettle" with 3 and 4.
            case ForegroundObjectType.CaptiveHumanSettlement:
            case ForegroundObjectType.HomeHumanSettlement:
                InitializeAnimator("Ships/CaptiveHumanSettlement/", "GalaxyView/CaptiveSettle");
                break;
            case ForegroundObjectType.HumanCryogenicPod:
                InitializePlayerTypeAnimator("GalaxyView/CaptiveSettle", 1, 0);
                break;
            // RebellingHumanColony gets its own GalaxyView string and no numbers, unlike the
            // captive settlement types around it.
            case ForegroundObjectType.RebellingHumanColony:
                InitializePlayerTypeAnimator("GalaxyView/RebellingHumanColony");
                break;
            case ForegroundObjectType.OmegaDrive:
                InitializePlayerTypeAnimator("GalaxyView/CaptiveSettle", 3, 4);
                break;

            // AITroopAccelerator passes 3 and 3. AIBarracks passes only its string.
            case ForegroundObjectType.AITroopAccelerator:
                InitializePlayerTypeAnimator("GalaxyView/AITroop", 3, 3);
                break;
            case ForegroundObjectType.AIBarracks:
                InitializePlayerTypeAnimator("GalaxyView/AIBarracks");
                break;

            // All five AI carrier tiers stack onto one InitializeAnimator call with
            // "Ships/AICarrier/" and no numbers.
            case ForegroundObjectType.AICarrier:
            case ForegroundObjectType.AICarrierII:
            case ForegroundObjectType.AICarrierIII:
            case ForegroundObjectType.AICarrierIV:
            case ForegroundObjectType.AICarrierV:
                InitializeAnimator("Ships/AICarrier/", "GalaxyView/AICarrier");
                break;

            // CounterSpy passes 3 and 6 and Mat.DegreesToRadiansF(180) where most five-argument
            // calls pass Mat.Zero. It is the only case with 180 in that position.
            case ForegroundObjectType.CounterSpy:
                InitializePlayerTypeAnimator("GalaxyView/CounterSpy", 3, 6, true, Mat.DegreesToRadiansF(180));
                break;

            // SuperFortress and Avenger each pass the shared 1, 0, true, Mat.Zero tail with their
            // own string.
            case ForegroundObjectType.SuperFortress:
                InitializePlayerTypeAnimator("GalaxyView/SuperFortress", 1, 0, true, Mat.Zero);
                break;
            case ForegroundObjectType.Avenger:
                InitializePlayerTypeAnimator("GalaxyView/Avenger", 1, 0, true, Mat.Zero);
                break;

            // PlanetaryCloaker passes 3 and 3. AttritionEmitter passes only its string.
            case ForegroundObjectType.PlanetaryCloaker:
                InitializePlayerTypeAnimator("GalaxyView/PlanetaryCloaker", 3, 3);
                break;
            case ForegroundObjectType.AttritionEmitter:
                InitializePlayerTypeAnimator("GalaxyView/AttritionEmitter");
                break;

            // AIEye passes only its string. The five AI hunter killer tiers stack onto one
            // InitializeAnimator call with "Ships/AIHunterKiller/".
            case ForegroundObjectType.AIEye:
                InitializePlayerTypeAnimator("GalaxyView/AIEye");
                break;
            case ForegroundObjectType.AIHunterKiller:
            case ForegroundObjectType.AIHunterKillerII:
            case ForegroundObjectType.AIHunterKillerIII:
            case ForegroundObjectType.AIHunterKillerIV:
            case ForegroundObjectType.AIHunterKillerV:
                InitializeAnimator("Ships/AIHunterKiller/", "GalaxyView/AIHunterKiller");
                break;

            // The marauder and resistance ships each pass 1, 0, true, Mat.Zero with a GalaxyView
            // string named for the type, so each gets its own call.
            case ForegroundObjectType.MarauderBuzzBomb:
                InitializePlayerTypeAnimator("GalaxyView/MarauderBuzzBomb", 1, 0, true, Mat.Zero);
                break;
            case ForegroundObjectType.MarauderDaggerFrigate:
                InitializePlayerTypeAnimator("GalaxyView/MarauderDaggerFrigate", 1, 0, true, Mat.Zero);
                break;
            case ForegroundObjectType.ResistanceFighterBomber:
                InitializePlayerTypeAnimator("GalaxyView/ResistanceFighterBomber", 1, 0, true, Mat.Zero);
                break;
            case ForegroundObjectType.ResistanceFrigate:
                InitializePlayerTypeAnimator("GalaxyView/ResistanceFrigate", 1, 0, true, Mat.Zero);
                break;

            // Twenty-five Core fabricator types share this one section. The unit a fabricator is
            // named for has no effect on its setup here. The experimental starship fabricators and
            // experimental fabricators below differ from this group only in their Ships string.
            // All three groups pass "GalaxyView/Fabricator".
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
                InitializeAnimator("Ships/CoreFabricator/", "GalaxyView/Fabricator");
                break;
            case ForegroundObjectType.BeamStarshipFabricator:
            case ForegroundObjectType.WarbirdStarshipFabricator:
            case ForegroundObjectType.BomberStarshipFabricator:
                InitializeAnimator("Ships/ExperimentalStarshipFabricator/", "GalaxyView/Fabricator");
                break;
            case ForegroundObjectType.SpeedBoosterFabricator:
            case ForegroundObjectType.DecoyDroneFabricator:
            case ForegroundObjectType.TranslocatorFabricator:
            case ForegroundObjectType.MicroParasiteFabricator:
            case ForegroundObjectType.AntiStarshipArachnidFabricator:
            case ForegroundObjectType.ExperimentalEngineerFabricator:
                InitializeAnimator("Ships/ExperimentalFabricator/", "GalaxyView/Fabricator");
                break;
            // All three riot control starship tiers stack onto one call with "GalaxyView/StarRiot"
            // and 1, 0, true, Mat.Zero.
            case ForegroundObjectType.RiotControlStarshipI:
            case ForegroundObjectType.RiotControlStarshipII:
            case ForegroundObjectType.RiotControlStarshipIII:
                InitializePlayerTypeAnimator("GalaxyView/StarRiot", 1, 0, true, Mat.Zero);
                break;

            // The riot weapons and the machine gun, laser cannon and forcefield modules all pass
            // only "GalaxyView/Module". Construction and colonizer modules, just below, use the
            // same GalaxyView string through InitializeAnimator with "Ships/GenericModule/".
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
                InitializePlayerTypeAnimator("GalaxyView/Module");
                break;
            case ForegroundObjectType.DefenseConstructionModule:
            case ForegroundObjectType.DefenseConstructionModuleII:
            case ForegroundObjectType.DefenseConstructionModuleIII:
            case ForegroundObjectType.DefenseConstructionModuleIV:
            case ForegroundObjectType.FacilityConstructionModule:
            case ForegroundObjectType.FacilityConstructionModuleII:
            case ForegroundObjectType.FacilityConstructionModuleIII:
            case ForegroundObjectType.FacilityConstructionModuleIV:
            case ForegroundObjectType.ColonizerModule:
                InitializeAnimator("Ships/GenericModule/", "GalaxyView/Module");
                break;
            // Riot shields and riot tractors add 3 and 2 to "GalaxyView/Module". That gives this
            // one string three call shapes across the module sections, plus AvengerShield's
            // InitializeAnimator call above.
            case ForegroundObjectType.RiotShieldI:
            case ForegroundObjectType.RiotControlTractorI:
            case ForegroundObjectType.RiotControlTractorII:
            case ForegroundObjectType.RiotShieldII:
                InitializePlayerTypeAnimator("GalaxyView/Module", 3, 2);
                break;
            // Most golem families follow one pattern. The live and AI variants share an
            // InitializeAnimator call with a golem-specific Ships string and the 1, 0, true,
            // Mat.Zero, false tail. The Broken variant uses the player-type form with the same
            // GalaxyView string and 1, 0, true, Mat.Zero.
            case ForegroundObjectType.ArmoredGolem:
            case ForegroundObjectType.ArmoredGolemAI:
                InitializeAnimator("Ships/ArmoredGolem/", "GalaxyView/ArmoredGolem", 1, 0, true, Mat.Zero, false);
                break;
            case ForegroundObjectType.ArmoredGolemBroken:
                InitializePlayerTypeAnimator("GalaxyView/ArmoredGolem", 1, 0, true, Mat.Zero);
                break;
            case ForegroundObjectType.ArtilleryGolem:
            case ForegroundObjectType.ArtilleryGolemAI:
                InitializeAnimator("Ships/ArtilleryGolem/", "GalaxyView/ArtilleryGolem", 1, 0, true, Mat.Zero, false);
                break;
            case ForegroundObjectType.ArtilleryGolemBroken:
                InitializePlayerTypeAnimator("GalaxyView/ArtilleryGolem", 1, 0, true, Mat.Zero);
                break;
            case ForegroundObjectType.BlackWidowGolem:
            case ForegroundObjectType.BlackWidowGolemAI:
                InitializeAnimator("Ships/BlackWidowGolem/", "GalaxyView/BlackWidowGolem", 1, 0, true, Mat.Zero, false);
                break;
            case ForegroundObjectType.BlackWidowGolemBroken:
                InitializePlayerTypeAnimator("GalaxyView/BlackWidowGolem", 1, 0, true, Mat.Zero);
                break;
            case ForegroundObjectType.RegeneratorGolem:
            case ForegroundObjectType.RegeneratorGolemAI:
                InitializeAnimator("Ships/RegeneratorGolem/", "GalaxyView/RegeneratorGolem", 1, 0, true, Mat.Zero, false);
                break;
            case ForegroundObjectType.RegeneratorGolemBroken:
                InitializePlayerTypeAnimator("GalaxyView/RegeneratorGolem", 1, 0, true, Mat.Zero);
                break;
            // CursedGolem and HiveGolem differ from the golem families above. Their live and
            // Broken variants share one player-type section, so each has no AI variant listed and
            // no Ships string.
            case ForegroundObjectType.CursedGolem:
            case ForegroundObjectType.CursedGolemBroken:
                InitializePlayerTypeAnimator("GalaxyView/CursedGolem", 1, 0, true, Mat.Zero);
                break;
            case ForegroundObjectType.HiveGolem:
            case ForegroundObjectType.HiveGolemBroken:
                InitializePlayerTypeAnimator("GalaxyView/HiveGolem", 1, 0, true, Mat.Zero);
                break;
            // Wasp passes 3 and 3 followed by true and Mat.Zero.
            case ForegroundObjectType.Wasp:
                InitializePlayerTypeAnimator("GalaxyView/Wasp", 3, 3, true, Mat.Zero);
                break;
            case ForegroundObjectType.BotnetGolem:
            case ForegroundObjectType.BotnetGolemAI:
                InitializeAnimator("Ships/BotnetGolem/", "GalaxyView/BotnetGolem", 1, 0, true, Mat.Zero, false);
                break;
            case ForegroundObjectType.BotnetGolemBroken:
                InitializePlayerTypeAnimator("GalaxyView/BotnetGolem", 1, 0, true, Mat.Zero);
                break;
            // DevourerGolem, MiningGolem, ZenithTradeShip and DysonSphereGolem each pass 1, 0,
            // true, Mat.Zero through the player-type form, with no Broken or AI counterpart
            // listed.
            case ForegroundObjectType.DevourerGolem:
                InitializePlayerTypeAnimator("GalaxyView/DevourerGolem", 1, 0, true, Mat.Zero);
                break;
            case ForegroundObjectType.MiningGolem:
                InitializePlayerTypeAnimator("GalaxyView/MiningGolem", 1, 0, true, Mat.Zero);
                break;
            case ForegroundObjectType.ZenithTradeShip:
                InitializePlayerTypeAnimator("GalaxyView/ZenithTradeShip", 1, 0, true, Mat.Zero);
                break;
            case ForegroundObjectType.DysonSphereGolem:
                InitializePlayerTypeAnimator("GalaxyView/DysonSphereGolem", 1, 0, true, Mat.Zero);
                break;
            // The three Dyson gatling variants pass 4 and 0 followed by true, Mat.Zero, true. No
            // other call sets both the boolean after the numbers and the final boolean to true,
            // and no other call pairs 4 with 0.
            case ForegroundObjectType.DysonGatling:
            case ForegroundObjectType.DysonGatlingAIAlly:
            case ForegroundObjectType.DysonGatlingPlayerAlly:
                InitializeAnimator("Ships/DysonGatling/", "GalaxyView/DysonGatling", 4, 0, true, Mat.Zero, true);
                break;
            // All Zenith bombardment tiers and CoreZenithBombardment pass 3 and 2. The Zenith auto
            // bomb tiers below pass 3 and 2 followed by true and Mat.Zero.
            case ForegroundObjectType.ZenithBombardment:
                InitializePlayerTypeAnimator("GalaxyView/ZenithBombardment", 3, 2);
                break;
            case ForegroundObjectType.ZenithBombardmentII:
                InitializePlayerTypeAnimator("GalaxyView/ZenithBombardment", 3, 2);
                break;
            case ForegroundObjectType.ZenithBombardmentIII:
                InitializePlayerTypeAnimator("GalaxyView/ZenithBombardment", 3, 2);
                break;
            case ForegroundObjectType.ZenithBombardmentIV:
                InitializePlayerTypeAnimator("GalaxyView/ZenithBombardment", 3, 2);
                break;
            case ForegroundObjectType.CoreZenithBombardment:
                InitializePlayerTypeAnimator("GalaxyView/ZenithBombardment", 3, 2);
                break;
            case ForegroundObjectType.ZenithAutoBomb:
                InitializePlayerTypeAnimator("GalaxyView/ZenithAutoBomb", 3, 2, true, Mat.Zero);
                break;
            case ForegroundObjectType.ZenithAutoBombII:
                InitializePlayerTypeAnimator("GalaxyView/ZenithAutoBomb", 3, 2, true, Mat.Zero);
                break;
            case ForegroundObjectType.ZenithAutoBombIII:
                InitializePlayerTypeAnimator("GalaxyView/ZenithAutoBomb", 3, 2, true, Mat.Zero);
                break;
            case ForegroundObjectType.ZenithAutoBombIV:
                InitializePlayerTypeAnimator("GalaxyView/ZenithAutoBomb", 3, 2, true, Mat.Zero);
                break;

            // All grenade launcher tiers and CoreGrenadeLauncher pass 3 and 3 with one shared
            // string.
            case ForegroundObjectType.GrenadeLauncher:
                InitializePlayerTypeAnimator("GalaxyView/GrenadeLauncher", 3, 3);
                break;
            case ForegroundObjectType.GrenadeLauncherII:
                InitializePlayerTypeAnimator("GalaxyView/GrenadeLauncher", 3, 3);
                break;
            case ForegroundObjectType.GrenadeLauncherIII:
                InitializePlayerTypeAnimator("GalaxyView/GrenadeLauncher", 3, 3);
                break;
            case ForegroundObjectType.GrenadeLauncherIV:
                InitializePlayerTypeAnimator("GalaxyView/GrenadeLauncher", 3, 3);
                break;
            case ForegroundObjectType.CoreGrenadeLauncher:
                InitializePlayerTypeAnimator("GalaxyView/GrenadeLauncher", 3, 3);
                break;
            // AlarmPost and AlarmPostSpecialForces each pass 3 and 3 with a string of their own.
            case ForegroundObjectType.AlarmPost:
                InitializePlayerTypeAnimator("GalaxyView/AlarmPost", 3, 3);
                break;
            case ForegroundObjectType.AlarmPostSpecialForces:
                InitializePlayerTypeAnimator("GalaxyView/AlarmPostSpecialForces", 3, 3);
                break;
            case ForegroundObjectType.RaidEngine:
                InitializePlayerTypeAnimator("GalaxyView/RaidEngine");
                break;
            // ZenithPowerGenerator reuses the energy reactor string with the six-argument tail 3,
            // 1, false, Mat.Zero, true. ZenithSpaceTimeManipulator uses 3, 2 with the same false,
            // Mat.Zero, true ending.
            case ForegroundObjectType.ZenithPowerGenerator:
                InitializePlayerTypeAnimator("GalaxyView/Energy", 3, 1, false, Mat.Zero, true);
                break;
            case ForegroundObjectType.ZenithSpaceTimeManipulator:
                InitializePlayerTypeAnimator("GalaxyView/ZenithSpaceTimeManipulator", 3, 2, false, Mat.Zero, true);
                break;
            // Both radar jammer tiers pass only "GalaxyView/RadarJammer".
            case ForegroundObjectType.RadarJammer:
                InitializePlayerTypeAnimator("GalaxyView/RadarJammer");
                break;
            case ForegroundObjectType.RadarJammerII:
                InitializePlayerTypeAnimator("GalaxyView/RadarJammer");
                break;
            // PlanetaryShieldBooster and PlanetaryShieldInhibitor share
            // "GalaxyView/PlanetaryShield" with 3 and 3, so their setup is identical here.
            case ForegroundObjectType.PlanetaryShieldBooster:
                InitializePlayerTypeAnimator("GalaxyView/PlanetaryShield", 3, 3);
                break;
            case ForegroundObjectType.PlanetaryShieldInhibitor:
                InitializePlayerTypeAnimator("GalaxyView/PlanetaryShield", 3, 3);
                break;
            // InterplanetaryMunitionsBooster and BlackHoleMachine pass 3 and 3.
            // GravityDrillStation passes 3 and 2.
            case ForegroundObjectType.InterplanetaryMunitionsBooster:
                InitializePlayerTypeAnimator("GalaxyView/InterplanetaryMunitionsBooster", 3, 3);
                break;
            case ForegroundObjectType.BlackHoleMachine:
                InitializePlayerTypeAnimator("GalaxyView/BlackHoleMachine", 3, 3);
                break;
            case ForegroundObjectType.GravityDrillStation:
                InitializePlayerTypeAnimator("GalaxyView/GravityDrillStation", 3, 2);
                break;
            case ForegroundObjectType.AISuperTerminal:
                InitializePlayerTypeAnimator("GalaxyView/DataCenter");
                break;
            case ForegroundObjectType.AICoProcessor:
                InitializePlayerTypeAnimator("GalaxyView/DataCenter", 2, 4);
                break;
            // DistributionNode passes 3 and 3. The five Zenith reserve ship tiers below stack onto
            // one InitializeAnimator call.
            case ForegroundObjectType.DistributionNode:
                InitializePlayerTypeAnimator("GalaxyView/DistributionNode", 3, 3);
                break;
            case ForegroundObjectType.ZenithReserveShipsI:
            case ForegroundObjectType.ZenithReserveShipsII:
            case ForegroundObjectType.ZenithReserveShipsIII:
            case ForegroundObjectType.ZenithReserveShipsIV:
            case ForegroundObjectType.ZenithReserveShipsV:
                InitializeAnimator("Ships/ZenithReserveShips/", "GalaxyView/ZenithReserveShips");
                break;
            // All three cloaker starship tiers pass 1, 0, true, Mat.Zero with
            // "GalaxyView/CloakerStarship".
            case ForegroundObjectType.CloakerStarship:
                InitializePlayerTypeAnimator("GalaxyView/CloakerStarship", 1, 0, true, Mat.Zero);
                break;
            case ForegroundObjectType.CloakerStarshipII:
                InitializePlayerTypeAnimator("GalaxyView/CloakerStarship", 1, 0, true, Mat.Zero);
                break;
            case ForegroundObjectType.CloakerStarshipIII:
                InitializePlayerTypeAnimator("GalaxyView/CloakerStarship", 1, 0, true, Mat.Zero);
                break;

            // The Zenith electric bomber, sentinel frigate, mirror, paralyzer, beam frigate,
            // chameleon and polarizer families follow one layout, as do the impulse reaction
            // emitter and acid sprayer families further down. Each has four numbered tiers plus a
            // Core variant in separate sections, all passing 3 and 3 with a family string.
            // MercenaryZenithBeamFrigate is the only exception.
            case ForegroundObjectType.ZenithElectricBomber:
                InitializePlayerTypeAnimator("GalaxyView/ZenithElectricBomber", 3, 3);
                break;
            case ForegroundObjectType.ZenithElectricBomberII:
                InitializePlayerTypeAnimator("GalaxyView/ZenithElectricBomber", 3, 3);
                break;
            case ForegroundObjectType.ZenithElectricBomberIII:
                InitializePlayerTypeAnimator("GalaxyView/ZenithElectricBomber", 3, 3);
                break;
            case ForegroundObjectType.ZenithElectricBomberIV:
                InitializePlayerTypeAnimator("GalaxyView/ZenithElectricBomber", 3, 3);
                break;
            case ForegroundObjectType.CoreZenithElectricBomber:
                InitializePlayerTypeAnimator("GalaxyView/ZenithElectricBomber", 3, 3);
                break;

            case ForegroundObjectType.SentinelFrigate:
                InitializePlayerTypeAnimator("GalaxyView/SentinelFrigate", 3, 3);
                break;
            case ForegroundObjectType.SentinelFrigateII:
                InitializePlayerTypeAnimator("GalaxyView/SentinelFrigate", 3, 3);
                break;
            case ForegroundObjectType.SentinelFrigateIII:
                InitializePlayerTypeAnimator("GalaxyView/SentinelFrigate", 3, 3);
                break;
            case ForegroundObjectType.SentinelFrigateIV:
                InitializePlayerTypeAnimator("GalaxyView/SentinelFrigate", 3, 3);
                break;
            case ForegroundObjectType.CoreSentinelFrigate:
                InitializePlayerTypeAnimator("GalaxyView/SentinelFrigate", 3, 3);
                break;

            case ForegroundObjectType.ZenithMirror:
                InitializePlayerTypeAnimator("GalaxyView/ZenithMirror", 3, 3);
                break;
            case ForegroundObjectType.ZenithMirrorII:
                InitializePlayerTypeAnimator("GalaxyView/ZenithMirror", 3, 3);
                break;
            case ForegroundObjectType.ZenithMirrorIII:
                InitializePlayerTypeAnimator("GalaxyView/ZenithMirror", 3, 3);
                break;
            case ForegroundObjectType.ZenithMirrorIV:
                InitializePlayerTypeAnimator("GalaxyView/ZenithMirror", 3, 3);
                break;
            case ForegroundObjectType.CoreZenithMirror:
                InitializePlayerTypeAnimator("GalaxyView/ZenithMirror", 3, 3);
                break;

            case ForegroundObjectType.ZenithParalyzer:
                InitializePlayerTypeAnimator("GalaxyView/ZenithParalyzer", 3, 3);
                break;
            case ForegroundObjectType.ZenithParalyzerII:
                InitializePlayerTypeAnimator("GalaxyView/ZenithParalyzer", 3, 3);
                break;
            case ForegroundObjectType.ZenithParalyzerIII:
                InitializePlayerTypeAnimator("GalaxyView/ZenithParalyzer", 3, 3);
                break;
            case ForegroundObjectType.ZenithParalyzerIV:
                InitializePlayerTypeAnimator("GalaxyView/ZenithParalyzer", 3, 3);
                break;
            case ForegroundObjectType.CoreZenithParalyzer:
                InitializePlayerTypeAnimator("GalaxyView/ZenithParalyzer", 3, 3);
                break;

            // All four shield booster tiers pass only "GalaxyView/ShieldBooster", breaking the 3
            // and 3 run of the Zenith families around them.
            case ForegroundObjectType.ShieldBooster:
                InitializePlayerTypeAnimator("GalaxyView/ShieldBooster");
                break;
            case ForegroundObjectType.ShieldBoosterII:
                InitializePlayerTypeAnimator("GalaxyView/ShieldBooster");
                break;
            case ForegroundObjectType.ShieldBoosterIII:
                InitializePlayerTypeAnimator("GalaxyView/ShieldBooster");
                break;
            case ForegroundObjectType.ShieldBoosterIV:
                InitializePlayerTypeAnimator("GalaxyView/ShieldBooster");
                break;

            case ForegroundObjectType.ZenithBeamFrigate:
                InitializePlayerTypeAnimator("GalaxyView/ZenithBeamFrigate", 3, 3);
                break;
            case ForegroundObjectType.ZenithBeamFrigateII:
                InitializePlayerTypeAnimator("GalaxyView/ZenithBeamFrigate", 3, 3);
                break;
            // MercenaryZenithBeamFrigate passes only the string, while every other beam frigate
            // entry passes 3 and 3.
            case ForegroundObjectType.MercenaryZenithBeamFrigate:
                InitializePlayerTypeAnimator("GalaxyView/ZenithBeamFrigate");
                break;

            case ForegroundObjectType.ZenithBeamFrigateIII:
                InitializePlayerTypeAnimator("GalaxyView/ZenithBeamFrigate", 3, 3);
                break;
            case ForegroundObjectType.ZenithBeamFrigateIV:
                InitializePlayerTypeAnimator("GalaxyView/ZenithBeamFrigate", 3, 3);
                break;
            case ForegroundObjectType.CoreZenithBeamFrigate:
                InitializePlayerTypeAnimator("GalaxyView/ZenithBeamFrigate", 3, 3);
                break;

            case ForegroundObjectType.ZenithChameleon:
                InitializePlayerTypeAnimator("GalaxyView/ZenithChameleon", 3, 3);
                break;
            case ForegroundObjectType.ZenithChameleonII:
                InitializePlayerTypeAnimator("GalaxyView/ZenithChameleon", 3, 3);
                break;
            case ForegroundObjectType.ZenithChameleonIII:
                InitializePlayerTypeAnimator("GalaxyView/ZenithChameleon", 3, 3);
                break;
            case ForegroundObjectType.ZenithChameleonIV:
                InitializePlayerTypeAnimator("GalaxyView/ZenithChameleon", 3, 3);
                break;
            case ForegroundObjectType.CoreZenithChameleon:
                InitializePlayerTypeAnimator("GalaxyView/ZenithChameleon", 3, 3);
                break;
            case ForegroundObjectType.ZenithPolarizer:
                InitializePlayerTypeAnimator("GalaxyView/ZenithPolarizer", 3, 3);
                break;
            case ForegroundObjectType.ZenithPolarizerII:
                InitializePlayerTypeAnimator("GalaxyView/ZenithPolarizer", 3, 3);
                break;
            case ForegroundObjectType.ZenithPolarizerIII:
                InitializePlayerTypeAnimator("GalaxyView/ZenithPolarizer", 3, 3);
                break;
            case ForegroundObjectType.ZenithPolarizerIV:
                InitializePlayerTypeAnimator("GalaxyView/ZenithPolarizer", 3, 3);
                break;
            case ForegroundObjectType.CoreZenithPolarizer:
                InitializePlayerTypeAnimator("GalaxyView/ZenithPolarizer", 3, 3);
                break;

            // All four Zenith viral shredder tiers pass only their string, with no Core variant
            // listed.
            case ForegroundObjectType.ZenithViralShredder:
                InitializePlayerTypeAnimator("GalaxyView/ZenithViralShredder");
                break;
            case ForegroundObjectType.ZenithViralShredderII:
                InitializePlayerTypeAnimator("GalaxyView/ZenithViralShredder");
                break;
            case ForegroundObjectType.ZenithViralShredderIII:
                InitializePlayerTypeAnimator("GalaxyView/ZenithViralShredder");
                break;
            case ForegroundObjectType.ZenithViralShredderIV:
                InitializePlayerTypeAnimator("GalaxyView/ZenithViralShredder");
                break;
            // Impulse reaction emitters repeat the four-tiers-plus-Core layout with 3 and 3.
            case ForegroundObjectType.ImpulseReactionEmitter:
                InitializePlayerTypeAnimator("GalaxyView/ImpulseReactionEmitter", 3, 3);
                break;
            case ForegroundObjectType.ImpulseReactionEmitterII:
                InitializePlayerTypeAnimator("GalaxyView/ImpulseReactionEmitter", 3, 3);
                break;
            case ForegroundObjectType.ImpulseReactionEmitterIII:
                InitializePlayerTypeAnimator("GalaxyView/ImpulseReactionEmitter", 3, 3);
                break;
            case ForegroundObjectType.ImpulseReactionEmitterIV:
                InitializePlayerTypeAnimator("GalaxyView/ImpulseReactionEmitter", 3, 3);
                break;
            case ForegroundObjectType.CoreImpulseReactionEmitter:
                InitializePlayerTypeAnimator("GalaxyView/ImpulseReactionEmitter", 3, 3);
                break;

            // Acid sprayers repeat the same layout with 3 and 3.
            case ForegroundObjectType.AcidSprayer:
                InitializePlayerTypeAnimator("GalaxyView/AcidSprayer", 3, 3);
                break;
            case ForegroundObjectType.AcidSprayerII:
                InitializePlayerTypeAnimator("GalaxyView/AcidSprayer", 3, 3);
                break;
            case ForegroundObjectType.AcidSprayerIII:
                InitializePlayerTypeAnimator("GalaxyView/AcidSprayer", 3, 3);
                break;
            case ForegroundObjectType.AcidSprayerIV:
                InitializePlayerTypeAnimator("GalaxyView/AcidSprayer", 3, 3);
                break;
            case ForegroundObjectType.CoreAcidSprayer:
                InitializePlayerTypeAnimator("GalaxyView/AcidSprayer", 3, 3);
                break;

            // These experimental units pass true and Mat.Zero after either 1 and 0 (warbird, decoy
            // drone, speed booster, translocator), 3 and 2 (BeamStarship) or 3 and 3
            // (MicroParasite).
            case ForegroundObjectType.WarbirdStarship:
                InitializePlayerTypeAnimator("GalaxyView/WarbirdStarship", 1, 0, true, Mat.Zero);
                break;
            case ForegroundObjectType.BeamStarship:
                InitializePlayerTypeAnimator("GalaxyView/BeamStarship", 3, 2, true, Mat.Zero);
                break;
            case ForegroundObjectType.DecoyDrone:
                InitializePlayerTypeAnimator("GalaxyView/DecoyDrone", 1, 0, true, Mat.Zero);
                break;
            case ForegroundObjectType.SpeedBooster:
                InitializePlayerTypeAnimator("GalaxyView/SpeedBooster", 1, 0, true, Mat.Zero);
                break;
            case ForegroundObjectType.Translocator:
                InitializePlayerTypeAnimator("GalaxyView/Translocator", 1, 0, true, Mat.Zero);
                break;
            case ForegroundObjectType.MicroParasite:
                InitializePlayerTypeAnimator("GalaxyView/MicroParasite", 3, 3, true, Mat.Zero);
                break;

            // The commando, tiger, vulture and weasel youngling families map their numbered tiers
            // and Core variant to the one-argument player-type form. The Neinzul preservation and
            // roaming enclave variants of each unit go through InitializeAnimator with that unit's
            // Ships string and the same GalaxyView string.
            case ForegroundObjectType.YounglingCommando:
                InitializePlayerTypeAnimator("GalaxyView/YounglingCommando");
                break;
            case ForegroundObjectType.YounglingCommandoII:
                InitializePlayerTypeAnimator("GalaxyView/YounglingCommando");
                break;
            case ForegroundObjectType.YounglingCommandoIII:
                InitializePlayerTypeAnimator("GalaxyView/YounglingCommando");
                break;
            case ForegroundObjectType.YounglingCommandoIV:
                InitializePlayerTypeAnimator("GalaxyView/YounglingCommando");
                break;
            case ForegroundObjectType.CoreYounglingCommando:
                InitializePlayerTypeAnimator("GalaxyView/YounglingCommando");
                break;
            // The four Neinzul commando variants share one section with
            // "Ships/YounglingCommando/", so the AI-ally, human-ally and enemy-to-all versions
            // start out identical.
            case ForegroundObjectType.NeinzulPreservationCommando:
            case ForegroundObjectType.NeinzulRoamingEnclaveAIAllyCommando:
            case ForegroundObjectType.NeinzulRoamingEnclaveHumanAllyCommando:
            case ForegroundObjectType.NeinzulRoamingEnclaveEnemyToAllCommando:
                InitializeAnimator("Ships/YounglingCommando/", "GalaxyView/YounglingCommando");
                break;

            case ForegroundObjectType.YounglingTiger:
                InitializePlayerTypeAnimator("GalaxyView/YounglingTiger");
                break;
            case ForegroundObjectType.YounglingTigerII:
                InitializePlayerTypeAnimator("GalaxyView/YounglingTiger");
                break;
            case ForegroundObjectType.YounglingTigerIII:
                InitializePlayerTypeAnimator("GalaxyView/YounglingTiger");
                break;
            case ForegroundObjectType.YounglingTigerIV:
                InitializePlayerTypeAnimator("GalaxyView/YounglingTiger");
                break;
            case ForegroundObjectType.CoreYounglingTiger:
                InitializePlayerTypeAnimator("GalaxyView/YounglingTiger");
                break;
            // The three Neinzul roaming enclave tiger variants share "Ships/YounglingTiger/" the
            // same way.
            case ForegroundObjectType.NeinzulRoamingEnclaveAIAllyTiger:
            case ForegroundObjectType.NeinzulRoamingEnclaveHumanAllyTiger:
            case ForegroundObjectType.NeinzulRoamingEnclaveEnemyToAllTiger:
                InitializeAnimator("Ships/YounglingTiger/", "GalaxyView/YounglingTiger");
                break;

            case ForegroundObjectType.YounglingVulture:
                InitializePlayerTypeAnimator("GalaxyView/YounglingVulture");
                break;
            case ForegroundObjectType.YounglingVultureII:
                InitializePlayerTypeAnimator("GalaxyView/YounglingVulture");
                break;
            case ForegroundObjectType.YounglingVultureIII:
                InitializePlayerTypeAnimator("GalaxyView/YounglingVulture");
                break;
            case ForegroundObjectType.YounglingVultureIV:
                InitializePlayerTypeAnimator("GalaxyView/YounglingVulture");
                break;
            case ForegroundObjectType.CoreYounglingVulture:
                InitializePlayerTypeAnimator("GalaxyView/YounglingVulture");
                break;
            // The three Neinzul roaming enclave vulture variants share "Ships/YounglingVulture/".
            case ForegroundObjectType.NeinzulRoamingEnclaveAIAllyVulture:
            case ForegroundObjectType.NeinzulRoamingEnclaveHumanAllyVulture:
            case ForegroundObjectType.NeinzulRoamingEnclaveEnemyToAllVulture:
                InitializeAnimator("Ships/YounglingVulture/", "GalaxyView/YounglingVulture");
                break;

            case ForegroundObjectType.YounglingWeasel:
                InitializePlayerTypeAnimator("GalaxyView/YounglingWeasel");
                break;
            case ForegroundObjectType.YounglingWeaselII:
                InitializePlayerTypeAnimator("GalaxyView/YounglingWeasel");
                break;
            case ForegroundObjectType.YounglingWeaselIII:
                InitializePlayerTypeAnimator("GalaxyView/YounglingWeasel");
                break;
            case ForegroundObjectType.YounglingWeaselIV:
                InitializePlayerTypeAnimator("GalaxyView/YounglingWeasel");
                break;
            case ForegroundObjectType.CoreYounglingWeasel:
                InitializePlayerTypeAnimator("GalaxyView/YounglingWeasel");
                break;
            // The three Neinzul roaming enclave weasel variants share "Ships/YounglingWeasel/".
            case ForegroundObjectType.NeinzulRoamingEnclaveAIAllyWeasel:
            case ForegroundObjectType.NeinzulRoamingEnclaveHumanAllyWeasel:
            case ForegroundObjectType.NeinzulRoamingEnclaveEnemyToAllWeasel:
                InitializeAnimator("Ships/YounglingWeasel/", "GalaxyView/YounglingWeasel");
                break;

            // Unlike the other youngling families, every nanoswarm tier and CoreYounglingNanoswarm
            // goes through InitializeAnimator. Each passes its own "Ships/...YounglingMimic..."
            // string, and all share "GalaxyView/YounglingMimic".
            case ForegroundObjectType.YounglingNanoswarm:
                InitializeAnimator("Ships/YounglingMimic/", "GalaxyView/YounglingMimic");
                break;
            case ForegroundObjectType.YounglingNanoswarmII:
                InitializeAnimator("Ships/YounglingMimicII/", "GalaxyView/YounglingMimic");
                break;
            case ForegroundObjectType.YounglingNanoswarmIII:
                InitializeAnimator("Ships/YounglingMimicIII/", "GalaxyView/YounglingMimic");
                break;
            case ForegroundObjectType.YounglingNanoswarmIV:
                InitializeAnimator("Ships/YounglingMimicIV/", "GalaxyView/YounglingMimic");
                break;
            case ForegroundObjectType.CoreYounglingNanoswarm:
                InitializeAnimator("Ships/CoreYounglingMimic/", "GalaxyView/YounglingMimic");
                break;

            // MercenaryNeinzulEnclaveStarship shares a section with NeinzulEnclaveStarship, so it
            // receives 1, 0, true, Mat.Zero. Tiers II to IV repeat that call in sections of their
            // own.
            case ForegroundObjectType.NeinzulEnclaveStarship:
            case ForegroundObjectType.MercenaryNeinzulEnclaveStarship:
                InitializePlayerTypeAnimator("GalaxyView/NeinzulEnclave", 1, 0, true, Mat.Zero);
                break;
            case ForegroundObjectType.NeinzulEnclaveStarshipII:
                InitializePlayerTypeAnimator("GalaxyView/NeinzulEnclave", 1, 0, true, Mat.Zero);
                break;
            case ForegroundObjectType.NeinzulEnclaveStarshipIII:
                InitializePlayerTypeAnimator("GalaxyView/NeinzulEnclave", 1, 0, true, Mat.Zero);
                break;
            case ForegroundObjectType.NeinzulEnclaveStarshipIV:
                InitializePlayerTypeAnimator("GalaxyView/NeinzulEnclave", 1, 0, true, Mat.Zero);
                break;
            // The preservation warden and the three roaming enclave variants stack onto one
            // InitializeAnimator call with "Ships/NeinzulEnclaveStarship/" and no numbers, a
            // different call from the starship tiers just above.
            case ForegroundObjectType.NeinzulPreservationWarden:
            case ForegroundObjectType.NeinzulRoamingEnclaveAIAlly:
            case ForegroundObjectType.NeinzulRoamingEnclaveHumanAlly:
            case ForegroundObjectType.NeinzulRoamingEnclaveEnemyToAll:
                InitializeAnimator("Ships/NeinzulEnclaveStarship/", "GalaxyView/NeinzulEnclave");
                break;

            // NeinzulRegenerationChamber passes only "GalaxyView/NeinzulRChamber".
            case ForegroundObjectType.NeinzulRegenerationChamber:
                InitializePlayerTypeAnimator("GalaxyView/NeinzulRChamber");
                break;

            // Neinzul nests and Neinzul clusters each stack five tiers onto one InitializeAnimator
            // call with family-specific strings.
            case ForegroundObjectType.NeinzulNest:
            case ForegroundObjectType.NeinzulNestII:
            case ForegroundObjectType.NeinzulNestIII:
            case ForegroundObjectType.NeinzulNestIV:
            case ForegroundObjectType.NeinzulNestV:
                InitializeAnimator("Ships/NeinzulNest/", "GalaxyView/NeinzulNest");
                break;

            case ForegroundObjectType.NeinzulCluster:
            case ForegroundObjectType.NeinzulClusterII:
            case ForegroundObjectType.NeinzulClusterIII:
            case ForegroundObjectType.NeinzulClusterIV:
            case ForegroundObjectType.NeinzulClusterV:
                InitializeAnimator("Ships/NeinzulCluster/", "GalaxyView/NeinzulCluster");
                break;

            // Bomber clusters, viral clusters and NeinzulPrivacyCluster share one section, so all
            // eleven types receive "Ships/NeinzulBomberCluster/" and
            // "GalaxyView/NeinzulBomberCluster".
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
                InitializeAnimator("Ships/NeinzulBomberCluster/", "GalaxyView/NeinzulBomberCluster");
                break;

            // The five Neinzul silo tiers and the five minor faction silo tiers stack together, so
            // both families get identical setup here.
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
                InitializeAnimator("Ships/NeinzulSilo/", "GalaxyView/NeinzulSilo");
                break;

            // NeinzulViralSwarmer and NeinzulCockroach each pass a single string.
            // NeinzulCockroach's string is "GalaxyView/Cockroach", without the Neinzul prefix.
            case ForegroundObjectType.NeinzulViralSwarmer:
                InitializePlayerTypeAnimator("GalaxyView/NeinzulViralSwarmer");
                break;

            case ForegroundObjectType.NeinzulCockroach:
                InitializePlayerTypeAnimator("GalaxyView/Cockroach");
                break;
            // NeinzulBomber and NeinzulPreservationBomber share "Ships/NeinzulBomber/" and
            // "GalaxyView/NeinzulBomber".
            case ForegroundObjectType.NeinzulBomber:
            case ForegroundObjectType.NeinzulPreservationBomber:
                InitializeAnimator("Ships/NeinzulBomber/", "GalaxyView/NeinzulBomber");
                break;
            // SubroutineAvatar has its own Ships and GalaxyView strings, separate from the avatar
            // spawner grouped below.
            case ForegroundObjectType.SubroutineAvatar:
                InitializeAnimator("Ships/SubroutineAvatar/", "GalaxyView/SubroutineAvatar");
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
                InitializeAnimator("Ships/SubroutineFacility/", "GalaxyView/SubroutineFacility");
                break;


            // Reaching default means Type has no section above, and no setup call or rotation has
            // run. The message joins Type to text through its ToString. For an enum that gives the
            // member name, or the underlying number for a value with no named member. A caller
            // that catches this exception gets back an object on which neither helper has run.
            default:
                throw new Exception("Tried to initialize " + Type + " on ForegroundObject!");
        }
    }
}
