using System;
using System.Collections.Generic;
using Xunit;

public class UnitDataTests
{
    /// <summary>
    /// The program's start builds the unit database from RuntimeData/UnitTypes.tsv. Every Unlock
    /// tech whose name, less "Unlock", is an object type unlocks that type, so the type has data;
    /// so does each type that AIStartup places by name (AIStartup.cs and AIStartup.StartingUnits.cs; its other
    /// placements draw from buy categories, which only hold types with data), so none of them is
    /// refused. The names it uses only as keys of what it has placed (ForceFieldGenerator,
    /// TachyonBeamEmitter, MineLayer, ArmoredGolem, UnusedCommandPostOld) or to compare with
    /// (Wormhole) are left out.
    /// </summary>
    [Fact]
    public void EveryUnlockTechsTypeAndEveryTypeAIStartupPlacesHasData()
    {
        NewGameTests.RunInFreshProgram( CheckTypesWithData );
    }

    private const string TypesAIStartupPlaces = @"
AICoProcessor AIForceField AIForceFieldII AIForceFieldIII AIHomeCommandStation
AISuperTerminal AITroopAccelerator AdvancedFactory AdvancedResearchStation AlarmPost
AlarmPostSpecialForces ArmoredGolemAI ArmoredGolemBroken ArtilleryGolemAI
ArtilleryGolemBroken AstroTrainStation AttritionEmitter BeamStarshipFabricator
BlackHoleMachine BlackWidowGolemAI BlackWidowGolemBroken BotnetGolemAI BotnetGolemBroken
CaptiveHumanSettlement CoreAIForceField CoreArmorShipFabricator CoreWarheadInterceptor
CounterSpy CursedGolemBroken DataCenter DecoyDroneFabricator DevourerGolem DistributionNode
DysonSphereGolem Fortress FortressII GravitationalTurret GravitationalTurretII
GravitationalTurretIII GravityDrillStation HiveGolemBroken InterplanetaryMunitionsBooster
IonCannonII IonCannonIII IonCannonIV IonCannonV IonCannonVI MobileRepairStation
NeinzulBomberCluster NeinzulBomberClusterII NeinzulBomberClusterIII NeinzulBomberClusterIV
NeinzulBomberClusterV NeinzulCluster NeinzulClusterII NeinzulClusterIII NeinzulClusterIV
NeinzulClusterV NeinzulMinorFactionSilo NeinzulMinorFactionSiloII
NeinzulMinorFactionSiloIII NeinzulMinorFactionSiloIV NeinzulMinorFactionSiloV NeinzulNest
NeinzulNestII NeinzulNestIII NeinzulNestIV NeinzulNestV NeinzulPrivacyCluster
NeinzulRegenerationChamber NeinzulViralCluster NeinzulViralClusterII NeinzulViralClusterIII
NeinzulViralClusterIV NeinzulViralClusterV OrbitalCommandStation OrbitalCommandStationHome
OrbitalMassDriver PlanetaryCloaker PlanetaryShieldBooster PlanetaryShieldInhibitor
RadarJammer RadarJammerII RaidEngine RegeneratorGolemAI RegeneratorGolemBroken ScienceLab
SniperTurret SpaceDock SpaceTug33 SpaceTugEngine66 SpaceTugStar33 SpecialForcesCommandPost
SpiderTurret StealthTachyonBeamEmitter SubroutineAvatarSpawner
SubroutineMkIConstructionModuleFactory SubroutineMkIDroneSpawner
SubroutineMkIEquipmentModuleFactory SubroutineMkIIConstructionModuleFactory
SubroutineMkIIDroneSpawner SubroutineMkIIEquipmentModuleFactory
SubroutineMkIIIConstructionModuleFactory SubroutineMkIIIDroneSpawner
SubroutineMkIIIEquipmentModuleFactory SubroutineMkIVConstructionModuleFactory
SubroutineMkIVDroneSpawner SubroutineMkIVEquipmentModuleFactory SuperFortress WarpGate
WormholeAI WormholeCommandPost ZenithPowerGenerator ZenithReserveShipsI
ZenithReserveShipsII ZenithReserveShipsIII ZenithReserveShipsIV ZenithReserveShipsV
ZenithTradeShip";

    private static void CheckTypesWithData()
    {
        try
        {
            NewGameTests.StartProgram();
            List<string> missing = new List<string>();
            foreach ( TechType type in Enum.GetValues( typeof( TechType ) ) )
            {
                string name = type.ToString();
                if ( name.StartsWith( "Unlock" ) && Enum.IsDefined( typeof( ForegroundObjectType ), name.Substring( 6 ) ) && !DatabaseContent.TechUnitTypes.ContainsKey( type ) )
                    missing.Add( name );
            }
            foreach ( string name in TypesAIStartupPlaces.Split( new char[] { ' ', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries ) )
            {
                if ( !DatabaseContent.UnitTypes.ContainsKey( (ForegroundObjectType)Enum.Parse( typeof( ForegroundObjectType ), name ) ) )
                    missing.Add( name );
            }
            Assert.True( missing.Count == 0, "no data for " + string.Join( ", ", missing.ToArray() ) );
        }
        catch ( Exception e )
        {
            AppDomain.CurrentDomain.SetData( "failure", e.ToString() );
        }
    }
}
