using System;
using System.Collections.Generic;
using Xunit;

public class UnitDataTests
{
    /// <summary>
    /// The types that AIStartup places by name (AIStartup.cs and AIStartup.2.cs; its other
    /// placements draw from buy categories, which only hold types with data): each has unit data,
    /// as the program loads it at its start, so none of them is refused. The names it uses only as
    /// keys of what it has placed (ForceFieldGenerator, TachyonBeamEmitter, MineLayer,
    /// ArmoredGolem, UnusedCommandPostOld) or to compare with (Wormhole) are left out.
    /// </summary>
    [Fact]
    public void EveryTypeAIStartupPlacesHasUnitData()
    {
        NewGameTests.RunInFreshProgram( CheckTheTypesAIStartupPlaces );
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

    private static void CheckTheTypesAIStartupPlaces()
    {
        try
        {
            NewGameTests.StartProgram();
            List<ForegroundObjectType> withoutData = new List<ForegroundObjectType>();
            foreach ( string name in TypesAIStartupPlaces.Split( new char[] { ' ', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries ) )
            {
                ForegroundObjectType type = (ForegroundObjectType)Enum.Parse( typeof( ForegroundObjectType ), name );
                if ( !DatabaseContent.UnitTypes.ContainsKey( type ) )
                    withoutData.Add( type );
            }
            Assert.True( withoutData.Count == 0, "without data: " + string.Join( ", ", withoutData ) );
        }
        catch ( Exception e )
        {
            AppDomain.CurrentDomain.SetData( "failure", e.ToString() );
        }
    }
}
