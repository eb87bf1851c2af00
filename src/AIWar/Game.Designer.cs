namespace AIWar {
	using System.Collections.Generic;
	

	public partial class Game : global::System.Windows.Forms.Form {
		private void LoadImages() {
			LoadImage( "Planets\\GasGiant", 1024 );								//Planet
			LoadImage( "Planets\\Rings", 1024 );
			LoadImage( "Planets\\TethysRings", 1024 );
			LoadImage( "Planets\\Dione", 1024 );
			LoadImage( "Planets\\Europa", 1024 );
			LoadImage( "Planets\\Iapetus", 1024 );
			LoadImage( "Planets\\Neptune", 1024 );
			LoadImage( "Planets\\Pluto", 1024 );
			LoadImage( "Planets\\ExplodedState", 1024 );
			LoadImage( "Planets\\IKP_ExplodedState", 1024 );
			LoadImage( "Planets\\IKP_Cloaked", 1024 );
			LoadImage( "Planets\\IKP_RockyDarkMoon", 1024 );
			LoadImage( "Planets\\IKP_VulcanDiamond", 1024 );
			LoadImage( "Planets\\IKP_RockyIcy", 1024 );
			LoadImage( "Planets\\IKP_ForestCracked", 1024 );
			LoadImage( "Planets\\IKP_GasClouds", 1024 );
			LoadImageList( "Ships\\MercenaryFighter\\", 1, 1, MAX_ONSCREEN_ALERTS );			//MercenaryFighter
			LoadImage( "Buy\\MercenaryFighter", 64 );
			LoadImageList( "Ships\\MercenaryBomber\\", 1, 1, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\MercenaryBomber", 64 );
			LoadImageList( "Ships\\MercenaryCruiser\\", 1, 1, 64 );
			LoadImage( "Buy\\MercenaryCruiser", 64 );
			LoadImageList( "Ships\\MercenaryParasite\\", 1, 1, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\MercenaryParasite", 64 );
			LoadImageList( "Ships\\MercenaryEtherJet\\", 1, 1, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\MercenaryEtherJet", 64 );
			LoadImageList( "Ships\\Fighter\\", 1, 4, MAX_ONSCREEN_ALERTS );						//Fighter
			LoadImage( "Buy\\Fighter", 64 );
			LoadImageList( "Ships\\FighterII\\", 1, 4, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\FighterII", 64 );
			LoadImageList( "Ships\\FighterIII\\", 1, 3, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\FighterIII", 64 );
			LoadImageList( "Ships\\FighterIV\\", 1, 3, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\FighterIV", 64 );
			LoadImageList( "Ships\\Raider\\", 1, 3, MAX_ONSCREEN_ALERTS );						//Raider
			LoadImage( "Buy\\Raider", 64 );
			LoadImageList( "Ships\\Sensor\\", 1, 4, MAX_ONSCREEN_ALERTS );						//Sensor
			LoadImage( "Buy\\Sensor", 64 );
			LoadImageList( "Ships\\Decloaker\\", 1, 2, 64 );
			LoadImage( "Buy\\Decloaker", 64 );
			LoadImageList( "Ships\\TachyonBeamEmitter\\", 1, 3, 64 );							//TachyonBeamEmitter
			LoadImage( "Buy\\TachyonBeamEmitter", 64 );
			LoadImageList( "Ships\\StealthTachyonBeamEmitter\\", 1, 3, 64 );
			LoadImage( "Buy\\StealthTachyonBeamEmitter", 64 );
			LoadImageList( "Ships\\Mine\\", 1, 1, 256 );
			LoadImage( "Buy\\Mine", 64 );
			LoadImageList( "Ships\\MineRemains\\", 1, 1, 256 );
			LoadImageList( "Ships\\TurretRemains\\", 1, 1, 64 );
			LoadImageList( "Ships\\ScienceLab\\", 1, 3, 64 );									//Science Lab
			LoadImage( "Buy\\ScienceLab", 64 );
			LoadImageList( "Ships\\ScienceLabII\\", 1, 3, 128 );
			LoadImage( "Buy\\ScienceLabII", 64 );
			LoadImageList( "Ships\\ScienceLabIII\\", 1, 3, 128 );
			LoadImage( "Buy\\ScienceLabIII", 64 );
			LoadImageList( "Ships\\MobileBuilder\\", 1, 3, 64 );								//MobileBuilder
			LoadImage( "Buy\\MobileBuilder", 64 );
			LoadImageList( "Ships\\EngineerDrone\\", 1, 3, MAX_ONSCREEN_ALERTS );				//Engineer
			LoadImage( "Buy\\EngineerDrone", 64 );
			LoadImageList( "Ships\\EngineerDroneII\\", 1, 3, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\EngineerDroneII", 64 );
			LoadImageList( "Ships\\EngineerDroneIII\\", 1, 3, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\EngineerDroneIII", 64 );
			LoadImageList( "Ships\\MobileRepairStation\\", 1, 3, 128 );							//MobileRepairStation
			LoadImage( "Buy\\MobileRepairStation", 64 );
			LoadImageList( "Ships\\LightStarship\\", 1, 3, 256 );								//Flagship
			LoadImage( "Buy\\LightStarship", 64 );
			LoadImageList( "Ships\\Flagship\\", 1, 3, 256 );										//FlagshipII
			LoadImage( "Buy\\Flagship", 64 );
			LoadImageList( "Ships\\SpireStarship\\", 1, 3, 256 );								//FlagshipIII
			LoadImage( "Buy\\SpireStarship", 64 );
			LoadImageList( "Ships\\Dreadnought\\", 1, 1, 256 );									//Dreadnought
			LoadImage( "Buy\\Dreadnought", 64 );
			LoadImageList( "Ships\\DreadnoughtII\\", 1, 1, 256 );
			LoadImage( "Buy\\DreadnoughtII", 64 );
			LoadImageList( "Ships\\DreadnoughtIII\\", 1, 1, 256 );
			LoadImage( "Buy\\DreadnoughtIII", 64 );
			LoadImageList( "Ships\\SpaceDock\\", 1, 1, 512 );									//Space Dock
			LoadImage( "Buy\\SpaceDock", 64 );
			LoadImageList( "Ships\\MercenarySpaceDock\\", 1, 1, 512 );
			LoadImage( "Buy\\MercenarySpaceDock", 64 );
			LoadImageList( "Ships\\AdvancedFactory\\", 1, 1, 512 );							//More stuff
			LoadImageList( "Ships\\AdvancedFactoryCore\\", 1, 1, 256 );
			LoadImageList( "Ships\\CaptiveHumanSettlement\\", 1, 1, 128 );
			LoadImageList( "Ships\\HumanCryogenicPod\\", 1, 1, 128 );
			LoadImageList( "Ships\\RebellingHumanColony\\", 1, 1, 512 );
			LoadImageList( "Ships\\OmegaDrive\\", 1, 3, 128 );
			LoadImageList( "Ships\\AITroopAccelerator\\", 1, 3, 128 );					//AITroopAccelerator
			LoadImageList( "Ships\\AIBarracks\\", 1, 1, 512 );							//AIBarracks
			LoadImageList( "Ships\\PlanetaryCloaker\\", 1, 3, 128 );
			LoadImageList( "Ships\\AttritionEmitter\\", 1, 1, 64 );
			LoadImageList( "Ships\\CommandPost\\", 1, 3, 128 );							//Command Post
			LoadImage( "Buy\\CommandPost", 64 );
			LoadImageList( "Ships\\RallyPost\\", 1, 3, 128 );							//Rally Post
			LoadImage( "Buy\\RallyPost", 64 );
			LoadImageList( "Ships\\RallyPost\\", 1, 3, 128 );
			LoadImage( "Buy\\RallyPost", 64 );
			LoadImageList( "Ships\\Turret\\", 1, 1, MAX_ONSCREEN_ALERTS );				//Turret
			LoadImage( "Buy\\Turret", 64 );
			LoadImageList( "Ships\\TachyonDrone\\", 1, 4, MAX_ONSCREEN_ALERTS );			//ToolTipRevealer
			LoadImage( "Buy\\TachyonDrone", 64 );
			LoadImageList( "Ships\\ScoutDrone\\", 1, 1, MAX_ONSCREEN_ALERTS );			//ScoutDrone
			LoadImage( "Buy\\ScoutDrone", 64 );
			LoadImageList( "Ships\\MissileShip\\", 1, 3, 64 );							//MissileShip
			LoadImage( "Buy\\MissileShip", 64 );
			LoadImageList( "Ships\\SpaceTank\\", 1, 3, MAX_ONSCREEN_ALERTS );			//SpaceTank
			LoadImage( "Buy\\SpaceTank", 64 );
			LoadImageList( "Ships\\SpaceTankII\\", 1, 1, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\SpaceTankII", 64 );
			LoadImageList( "Ships\\SpaceTankIII\\", 1, 1, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\SpaceTankIII", 64 );
			LoadImageList( "Ships\\SpaceTankIV\\", 1, 1, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\SpaceTankIV", 64 );
			LoadImageList( "Ships\\VorticularCutlass\\", 1, 1, MAX_ONSCREEN_ALERTS );	//VorticularCutlass
			LoadImage( "Buy\\VorticularCutlass", 64 );
			LoadImageList( "Ships\\VorticularCutlassII\\", 1, 1, 64 );
			LoadImage( "Buy\\VorticularCutlassII", 64 );
			LoadImageList( "Ships\\VorticularCutlassIII\\", 1, 1, 64 );
			LoadImage( "Buy\\VorticularCutlassIII", 64 );
			LoadImageList( "Ships\\VorticularCutlassIV\\", 1, 1, 64 );
			LoadImage( "Buy\\VorticularCutlassIV", 64 );
			LoadImageList( "Ships\\Infiltrator\\", 1, 3, MAX_ONSCREEN_ALERTS );			//Infiltrator
			LoadImage( "Buy\\Infiltrator", 64 );
			LoadImageList( "Ships\\InfiltratorII\\", 1, 3, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\InfiltratorII", 64 );
			LoadImageList( "Ships\\InfiltratorIII\\", 1, 4, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\InfiltratorIII", 64 );
			LoadImageList( "Ships\\InfiltratorIV\\", 1, 4, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\InfiltratorIV", 64 );
			LoadImageList( "Ships\\Spider\\", 1, 3, 64 );								//Spider
			LoadImage( "Buy\\Spider", 64 );
			LoadImageList( "Ships\\SpiderII\\", 1, 3, 64 );
			LoadImage( "Buy\\SpiderII", 64 );
			LoadImageList( "Ships\\SpiderIII\\", 1, 3, 64 );
			LoadImage( "Buy\\SpiderIII", 64 );
			LoadImageList( "Ships\\SpiderIV\\", 1, 3, 64 );
			LoadImage( "Buy\\SpiderIV", 64 );
			LoadImageList( "Ships\\PermaMine\\", 1, 1, MAX_ONSCREEN_ALERTS );
			LoadImageList( "Ships\\CoreStarship\\", 1, 1, 128 );						//CoreStarship
			LoadImageList( "Ships\\AntiStarshipArachnid\\", 1, 1, 64 );					//AntiStarshipArachnid
			LoadImage( "Buy\\AntiStarshipArachnid", 64 );
			LoadImageList( "Ships\\StarshipConstructor\\", 1, 3, 128 );					//StarshipConstructor
			LoadImage( "Buy\\StarshipConstructor", 64 );
			LoadImageList( "Ships\\MissileSilo\\", 1, 4, 256 );							//MissileSilo
			LoadImage( "Buy\\MissileSilo", 64 );
			LoadImageList( "Ships\\Parasite\\", 1, 4, MAX_ONSCREEN_ALERTS );			//Parasite
			LoadImage( "Buy\\Parasite", 64 );
			LoadImageList( "Ships\\ParasiteII\\", 1, 3, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\ParasiteII", 64 );
			LoadImageList( "Ships\\ParasiteIII\\", 1, 1, 64 );
			LoadImage( "Buy\\ParasiteIII", 64 );
			LoadImageList( "Ships\\ParasiteIV\\", 1, 1, 64 );
			LoadImage( "Buy\\ParasiteIV", 64 );
			LoadImageList( "Ships\\LazerGatling\\", 1, 3, MAX_ONSCREEN_ALERTS );		//LazerGatling
			LoadImage( "Buy\\LazerGatling", 64 );
			LoadImageList( "Ships\\LazerGatlingII\\", 1, 1, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\LazerGatlingII", 64 );
			LoadImageList( "Ships\\LazerGatlingIII\\", 1, 1, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\LazerGatlingIII", 64 );
			LoadImageList( "Ships\\LazerGatlingIV\\", 1, 1, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\LazerGatlingIV", 64 );
			LoadImageList( "Ships\\DeflectorDrone\\", 1, 1, MAX_ONSCREEN_ALERTS );		//DeflectorDrone
			LoadImage( "Buy\\DeflectorDrone", 64 );
			LoadImageList( "Ships\\DeflectorDroneII\\", 1, 1, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\DeflectorDroneII", 64 );
			LoadImageList( "Ships\\DeflectorDroneIII\\", 1, 3, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\DeflectorDroneIII", 64 );
			LoadImageList( "Ships\\DeflectorDroneIV\\", 1, 3, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\DeflectorDroneIV", 64 );
			LoadImageList( "Ships\\AutocannonMinipod\\", 1, 1, MAX_ONSCREEN_ALERTS );	//AutocannonMinipod
			LoadImage( "Buy\\AutocannonMinipod", 64 );
			LoadImageList( "Ships\\AutocannonMinipodII\\", 1, 3, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\AutocannonMinipodII", 64 );
			LoadImageList( "Ships\\AutocannonMinipodIII\\", 1, 3, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\AutocannonMinipodIII", 64 );
			LoadImageList( "Ships\\AutocannonMinipodIV\\", 1, 3, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\AutocannonMinipodIV", 64 );
			LoadImageList( "Ships\\ShieldBearer\\", 1, 4, MAX_ONSCREEN_ALERTS );		//ShieldBearer
			LoadImage( "Buy\\ShieldBearer", 64 );
			LoadImageList( "Ships\\ShieldBearerII\\", 1, 4, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\ShieldBearerII", 64 );
			LoadImageList( "Ships\\ShieldBearerIII\\", 1, 4, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\ShieldBearerIII", 64 );
			LoadImageList( "Ships\\ShieldBearerIV\\", 1, 4, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\ShieldBearerIV", 64 );
			LoadImageList( "Ships\\SpacePlane\\", 1, 1, MAX_ONSCREEN_ALERTS );			//Space Plane
			LoadImage( "Buy\\SpacePlane", 64 );
			LoadImageList( "Ships\\SpacePlaneII\\", 1, 1, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\SpacePlaneII", 64 );
			LoadImageList( "Ships\\SpacePlaneIII\\", 1, 1, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\SpacePlaneIII", 64 );
			LoadImageList( "Ships\\SpacePlaneIV\\", 1, 1, 64 );
			LoadImage( "Buy\\SpacePlaneIV", 64 );
			LoadImageList( "Ships\\CoreAstroPlane\\", 1, 1, 128 );					//Core Astro Plane
			LoadImage( "Buy\\CoreAstroPlane", 64 );
			LoadImageList( "Ships\\EnergyReactor\\", 1, 3, 128 );					//Energy Reactor
			LoadImage( "Buy\\EnergyReactor", 64 );
			//Prev flag ship
			LoadImageList( "Ships\\ZinthStarship\\", 1, 3, 256 );						//Zinth
			LoadImage( "Buy\\ZinthStarship", 64 );
			LoadImageList( "Ships\\ScoutStarship\\", 1, 3, 256 );						//New scout
			LoadImage( "Buy\\ScoutStarship", 64 );
			LoadImageList( "Ships\\CoreBattleCruiser\\", 1, 3, 128 );					//Core Battle Cruiser
			LoadImage( "Buy\\CoreBattleCruiser", 64 );
			LoadImageList( "Ships\\CoreDrone\\", 1, 1, MAX_ONSCREEN_ALERTS );			//CoreDrone
			LoadImage( "Buy\\CoreDrone", 64 );
			LoadImageList( "Ships\\CoreLeech\\", 1, 1, 128 );							//CoreLeech
			LoadImage( "Buy\\CoreLeech", 64 );
			LoadImageList( "Ships\\CoreArmorShip\\", 1, 3, MAX_ONSCREEN_ALERTS );		//CoreArmorShip
			LoadImage( "Buy\\CoreArmorShip", 64 );
			LoadImageList( "Ships\\CoreBomber\\", 1, 3, 64 );							//CoreBomber
			LoadImage( "Buy\\CoreBomber", 64 );
			LoadImageList( "Ships\\CoreRaider\\", 1, 1, MAX_ONSCREEN_ALERTS );			//CoreRaider
			LoadImage( "Buy\\CoreRaider", 64 );
			LoadImageList( "Ships\\CoreTurret\\", 1, 1, MAX_ONSCREEN_ALERTS );			//CoreTurret
			LoadImageList( "Ships\\CorePredator\\", 1, 1, 64 );							//CorePredator
			LoadImage( "Buy\\CorePredator", 64 );
			LoadImageList( "Ships\\OrbitalCommandStation\\", 1, 1, 512 );				//Orbital Command Station
			LoadImage( "Buy\\OrbitalCommandStation", 64 );
			LoadImageList( "Ships\\OrbitalCommandStationII\\", 1, 1, 512 );
			LoadImage( "Buy\\OrbitalCommandStationII", 64 );
			LoadImageList( "Ships\\OrbitalCommandStationIII\\", 1, 1, 512 );
			LoadImage( "Buy\\OrbitalCommandStationIII", 64 );
			LoadImageList( "Ships\\OrbitalCommandStationWarpJammer\\", 1, 1, 512 );
			LoadImage( "Buy\\OrbitalCommandStationWarpJammer", 64 );
			LoadImageList( "Ships\\OrbitalCommandStationHome\\", 1, 1, 512 );
			LoadImageList( "Ships\\OrbitalCommandStationHomeCore\\", 1, 1, 256 );		//Home Planet
			LoadImageList( "Ships\\OrbitalCommandStationHomeCoreII\\", 1, 1, 256 );
			LoadImageList( "Ships\\OrbitalCommandStationHomeCoreIII\\", 1, 1, 256 );
			LoadImageList( "Ships\\AIHomeCommandStation\\", 1, 1, 512 );				//AIHomeCommandStation
			LoadImageList( "Ships\\AICoreElectricGuardPost\\", 1, 1, 512 );				//AICoreGuardPost
			LoadImageList( "Ships\\AICoreMissileGuardPost\\", 1, 1, 512 );
			LoadImageList( "Ships\\AICoreSentinelGuardPost\\", 1, 1, 512 );
			LoadImageList( "Ships\\AICoreLeechGuardPost\\", 1, 1, 512 );
			LoadImageList( "Ships\\AICoreZenithBombardGuardPost\\", 1, 1, 512 );
			LoadImageList( "Ships\\AICoreZenithFortressGuardPost\\", 1, 1, 512 );
			LoadImageList( "Ships\\AICoreSpireShieldSphere\\", 1, 1, 512 );
			LoadImageList( "Ships\\AICoreNeinzulSpawnerGuardPost\\", 1, 1, 256 );
			LoadImageList( "Ships\\AICoreNeinzulMeleeGuardPost\\", 1, 1, 256 );
			LoadImageList( "Ships\\AISpireShieldSphereGuardPost\\", 1, 1, 256 );		//AIGuardPost
			LoadImageList( "Ships\\AIShortRangeGuardPost\\", 1, 1, 256 );
			LoadImageList( "Ships\\AIMLRSGuardPost\\", 1, 1, 256 );
			LoadImageList( "Ships\\AIMissileGuardPost\\", 1, 1, 256 );
			LoadImageList( "Ships\\AIArachnidGuardPost\\", 1, 1, 256 );
			LoadImageList( "Ships\\AIPassiveGuardPost\\", 1, 1, 256 );
			LoadImageList( "Ships\\AICommandStationShieldGuardPost\\", 1, 1, 256 );
			LoadImageList( "Ships\\AIWarpCounterattackGuardPost\\", 1, 1, 256 );
			LoadImageList( "Ships\\EnergyReactorII\\", 1, 3, 128 );						//Energy Reactor
			LoadImage( "Buy\\EnergyReactorII", 64 );
			LoadImageList( "Ships\\EnergyReactorIII\\", 1, 3, 256 );
			LoadImage( "Buy\\EnergyReactorIII", 64 );
			LoadImageList( "Ships\\MetalHarvester\\", 1, 3, 64 );						//MetalHarvester
			LoadImage( "Buy\\MetalHarvester", 64 );
			LoadImageList( "Ships\\CrystalHarvester\\", 1, 4, MAX_ONSCREEN_ALERTS );	//CrystalHarvester
			LoadImage( "Buy\\CrystalHarvester", 64 );
			LoadImageList( "Ships\\CrystalManufactory\\", 1, 3, 64 );					//CrystalManufactory
			LoadImage( "Buy\\CrystalManufactory", 64 );
			LoadImageList( "Ships\\MetalManufactory\\", 1, 3, 64 );						//MetalManufactory
			LoadImage( "Buy\\MetalManufactory", 64 );
			LoadImageList( "Ships\\MissileShipII\\", 1, 3, 64 );						//MissileShipII
			LoadImage( "Buy\\MissileShipII", 64 );
			LoadImageList( "Ships\\Cruiser\\", 1, 3, 64 );								//Cruiser
			LoadImage( "Buy\\Cruiser", 64 );
			LoadImageList( "Ships\\CruiserIV\\", 1, 3, 64 );
			LoadImage( "Buy\\CruiserIV", 64 );
			LoadImageList( "Ships\\ArmoredScout\\", 1, 3, MAX_ONSCREEN_ALERTS );		//ArmoredScout
			LoadImage( "Buy\\ArmoredScout", 64 );
			LoadImageList( "Ships\\StealthScout\\", 1, 1, MAX_ONSCREEN_ALERTS );		//StealthScout
			LoadImage( "Buy\\StealthScout", 64 );
			LoadImageList( "Ships\\TachyonScout\\", 1, 1, 64 );							//TachyonScout
			LoadImage( "Buy\\TachyonScout", 64 );
			LoadImageList( "Ships\\Bomber\\", 1, 3, MAX_ONSCREEN_ALERTS );				//Bomber
			LoadImage( "Buy\\Bomber", 64 );
			LoadImageList( "Ships\\BomberII\\", 1, 3, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\BomberII", 64 );
			LoadImageList( "Ships\\BomberIII\\", 1, 3, 64 );
			LoadImage( "Buy\\BomberIII", 64 );
			LoadImageList( "Ships\\BomberIV\\", 1, 3, 64 );
			LoadImage( "Buy\\BomberIV", 64 );
			LoadImageList( "Ships\\Fortress\\", 1, 2, 256 );							//Fortress
			LoadImage( "Buy\\Fortress", 64 );
			LoadImageList( "Ships\\FortressII\\", 1, 2, 512 );
			LoadImage( "Buy\\FortressII", 64 );
			LoadImageList( "Ships\\FlyingFortress\\", 1, 2, 512 );
			LoadImage( "Buy\\FlyingFortress", 64 );
			LoadImageList( "Ships\\SuperFortress\\", 1, 1, 1024 );						//SuperFortress
			LoadImage( "Buy\\SuperFortress", 64 );
			LoadImageList( "Ships\\Avenger\\", 1, 1, 1024 );								//ApexBattler
				LoadImageList( "Ships\\DataCenter\\", 1, 1, 512 );
			LoadImageList( "Ships\\AdvancedResearchStation\\", 1, 3, 128 );				//AdvancedResearchStation
			LoadImageList( "Ships\\IonCannonII\\", 1, 3, 256 );							//IonCannonII
			LoadImage( "Buy\\IonCannonII", 64 );
			LoadImageList( "Ships\\IonCannonIII\\", 1, 3, 256 );						//IonCannonIII
			LoadImage( "Buy\\IonCannonIII", 64 );
			LoadImageList( "Ships\\SpecialForcesCommandPost\\", 1, 3, 256 );
				LoadImageList( "Ships\\Sniper\\", 1, 1, MAX_ONSCREEN_ALERTS );				//Sniper
			LoadImage( "Buy\\Sniper", 64 );
			LoadImageList( "Ships\\SniperII\\", 1, 1, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\SniperII", 64 );
			LoadImageList( "Ships\\SniperIII\\", 1, 3, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\SniperIII", 64 );
			LoadImageList( "Ships\\SniperIV\\", 1, 3, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\SniperIV", 64 );
			LoadImageList( "Ships\\ColonyShip\\", 1, 3, 256 );							//ColonyShip
			LoadImage( "Buy\\ColonyShip", 64 );
			LoadImageList( "Ships\\TransportShip\\", 1, 1, 512 );						//TransportShip
			LoadImage( "Buy\\TransportShip", 64 );
			LoadImageList( "Ships\\TransportShipII\\", 1, 1, 512 );
			LoadImage( "Buy\\TransportShipII", 64 );
			LoadImageList( "Ships\\RaidStarship\\", 1, 3, 128 );						//RaidStarship
			LoadImage( "Buy\\RaidStarship", 64 );
			LoadImageList( "Ships\\RaidStarshipII\\", 1, 3, 128 );
			LoadImage( "Buy\\RaidStarshipII", 64 );
			LoadImageList( "Ships\\RaidStarshipIII\\", 1, 3, 128 );
			LoadImage( "Buy\\RaidStarshipIII", 64 );
			LoadImageList( "Ships\\LeechStarship\\", 1, 3, 128 );						//LeechStarship
			LoadImage( "Buy\\LeechStarship", 64 );
			LoadImageList( "Ships\\LeechStarshipII\\", 1, 3, 256 );
			LoadImage( "Buy\\LeechStarshipII", 64 );
			LoadImageList( "Ships\\LeechStarshipIII\\", 1, 3, 256 );
			LoadImage( "Buy\\LeechStarshipIII", 64 );
			LoadImageList( "Ships\\NuclearMissile\\", 1, 1, 128 );						//NuclearMissile
			LoadImage( "Buy\\NuclearMissile", 64 );
			LoadImageList( "Ships\\EMP\\", 1, 1, 128 );									//EMP
			LoadImage( "Buy\\EMP", 64 );
			LoadImageList( "Ships\\LightningMissile\\", 1, 1, 128 );					//LightningMissile
			LoadImageList( "Ships\\TachyonMissile\\", 1, 1, 128 );						//TachyonMissile
			LoadImage( "Buy\\LightningMissile", 64 );
			LoadImage( "Buy\\TachyonMissile", 64 );
			LoadImageList( "Ships\\SpaceTug\\", 1, 3, 64 );								//SpaceTug
			LoadImage( "Buy\\SpaceTug33", 64 );
			LoadImage( "Buy\\SpaceTug66", 64 );
			LoadImage( "Buy\\SpaceTug100", 64 );
			LoadImage( "Buy\\SpaceTugStar33", 64 );
			LoadImage( "Buy\\SpaceTugStar66", 64 );
			LoadImageList( "Ships\\ControlNode\\", 1, 1, 64 );
			LoadImage( "Buy\\ControlNode", 64 );
			LoadImageList( "Ships\\GenericModule\\", 1, 1, MAX_ONSCREEN_ALERTS );
				LoadImageList( "Ships\\CoreFabricator\\", 1, 1, 128 );
				LoadImageList( "Ships\\ExperimentalFabricator\\", 1, 1, 128 );
				LoadImageList( "Ships\\ExperimentalStarshipFabricator\\", 1, 1, 128 );
				LoadImageList( "Ships\\ArmoredMissile\\", 1, 1, 128 );
			LoadImage( "Buy\\ArmoredMissile", 64 );
			LoadImageList( "Ships\\CounterSpy\\", 1, 3, 128 );							//CounterSpy
			LoadImage( "Buy\\CounterSpy", 64 );
			LoadImageList( "Ships\\RaiderII\\", 1, 1, MAX_ONSCREEN_ALERTS );			//RaiderII
			LoadImage( "Buy\\RaiderII", 64 );
			LoadImageList( "Ships\\RaiderIII\\", 1, 3, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\RaiderIII", 64 );
			LoadImageList( "Ships\\RaiderIV\\", 1, 3, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\RaiderIV", 64 );
			LoadImageList( "Ships\\TeleportRaider\\", 1, 3, MAX_ONSCREEN_ALERTS );		//TeleportRaider
			LoadImage( "Buy\\TeleportRaider", 64 );
			LoadImageList( "Ships\\TeleportRaiderII\\", 1, 3, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\TeleportRaiderII", 64 );
			LoadImageList( "Ships\\TeleportRaiderIII\\", 1, 3, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\TeleportRaiderIII", 64 );
			LoadImageList( "Ships\\TeleportRaiderIV\\", 1, 3, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\TeleportRaiderIV", 64 );
			LoadImageList( "Ships\\TeleportBattleStation\\", 1, 3, 128 );				//TeleportBattleStation
			LoadImage( "Buy\\TeleportBattleStation", 64 );
			LoadImageList( "Ships\\TeleportBattleStationII\\", 1, 3, 128 );
			LoadImage( "Buy\\TeleportBattleStationII", 64 );
			LoadImageList( "Ships\\TeleportBattleStationIII\\", 1, 3, 128 );
			LoadImage( "Buy\\TeleportBattleStationIII", 64 );
			LoadImageList( "Ships\\TeleportBattleStationIV\\", 1, 3, 128 );
			LoadImage( "Buy\\TeleportBattleStationIV", 64 );
			LoadImageList( "Ships\\BulletproofFighter\\", 1, 3, MAX_ONSCREEN_ALERTS );	//BulletproofFighter
			LoadImage( "Buy\\BulletproofFighter", 64 );
			LoadImageList( "Ships\\BulletproofFighterII\\", 1, 3, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\BulletproofFighterII", 64 );
			LoadImageList( "Ships\\BulletproofFighterIII\\", 1, 3, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\BulletproofFighterIII", 64 );
			LoadImageList( "Ships\\BulletproofFighterIV\\", 1, 3, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\BulletproofFighterIV", 64 );
			LoadImageList( "Ships\\ElectricShuttle\\", 1, 3, MAX_ONSCREEN_ALERTS );	//ElectricShuttle
			LoadImage( "Buy\\ElectricShuttle", 64 );
			LoadImageList( "Ships\\ElectricShuttleII\\", 1, 3, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\ElectricShuttleII", 64 );
			LoadImageList( "Ships\\ElectricShuttleIII\\", 1, 3, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\ElectricShuttleIII", 64 );
			LoadImageList( "Ships\\ElectricShuttleIV\\", 1, 3, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\ElectricShuttleIV", 64 );
			LoadImageList( "Ships\\SniperTurret\\", 1, 1, MAX_ONSCREEN_ALERTS );		//SniperTurret
			LoadImage( "Buy\\SniperTurret", 64 );
			LoadImageList( "Ships\\TurretII\\", 1, 1, MAX_ONSCREEN_ALERTS );			//TurretII
			LoadImage( "Buy\\TurretII", 64 );
			LoadImageList( "Ships\\TurretIII\\", 1, 1, MAX_ONSCREEN_ALERTS );			//TurretIII
			LoadImage( "Buy\\TurretIII", 64 );
			LoadImageList( "Ships\\MissileTurret\\", 1, 1, 64 );						//MissileTurret
			LoadImage( "Buy\\MissileTurret", 64 );
			LoadImageList( "Ships\\MissileTurretII\\", 1, 1, 64 );						//MissileTurretII
			LoadImage( "Buy\\MissileTurretII", 64 );
			LoadImageList( "Ships\\MissileTurretIII\\", 1, 1, 64 );						//MissileTurretIII
			LoadImage( "Buy\\MissileTurretIII", 64 );
			LoadImageList( "Ships\\SpiderTurret\\", 1, 1, MAX_ONSCREEN_ALERTS );		//SpiderTurret
			LoadImage( "Buy\\SpiderTurret", 64 );
			LoadImageList( "Ships\\MLRSTurret\\", 1, 1, MAX_ONSCREEN_ALERTS );			//MLRSTurret
			LoadImage( "Buy\\MLRSTurret", 64 );
			LoadImageList( "Ships\\MLRSTurretII\\", 1, 1, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\MLRSTurretII", 64 );
			LoadImageList( "Ships\\MLRSTurretIII\\", 1, 1, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\MLRSTurretIII", 64 );
			LoadImageList( "Ships\\FlakTurret\\", 1, 1, 64 );							//FlakTurret
			LoadImage( "Buy\\FlakTurret", 64 );
			LoadImageList( "Ships\\FlakTurretII\\", 1, 1, 64 );
			LoadImage( "Buy\\FlakTurretII", 64 );
			LoadImageList( "Ships\\FlakTurretIII\\", 1, 1, 64 );
			LoadImage( "Buy\\FlakTurretIII", 64 );
			LoadImageList( "Ships\\LazerTurret\\", 1, 1, MAX_ONSCREEN_ALERTS );			//LazerTurret
			LoadImage( "Buy\\LazerTurret", 64 );
			LoadImageList( "Ships\\LazerTurretII\\", 1, 1, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\LazerTurretII", 64 );
			LoadImageList( "Ships\\LazerTurretIII\\", 1, 1, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\LazerTurretIII", 64 );
			LoadImageList( "Ships\\HeavyBeamTurret\\", 1, 1, 64 );						//HeavyBeamTurret
			LoadImage( "Buy\\HeavyBeamTurret", 64 );
			LoadImageList( "Ships\\HeavyBeamTurretII\\", 1, 1, 64 );
			LoadImage( "Buy\\HeavyBeamTurretII", 64 );
			LoadImageList( "Ships\\HeavyBeamTurretIII\\", 1, 1, 64 );
			LoadImage( "Buy\\HeavyBeamTurretIII", 64 );
			LoadImageList( "Ships\\HeavyBeamTurretIV\\", 1, 1, 64 );
			LoadImage( "Buy\\HeavyBeamTurretIV", 64 );
			LoadImageList( "Ships\\LightningTurret\\", 1, 3, 64 );						//LightningTurret
			LoadImage( "Buy\\LightningTurret", 64 );
			LoadImageList( "Ships\\LightningTurretII\\", 1, 3, 64 );
			LoadImage( "Buy\\LightningTurretII", 64 );
			LoadImageList( "Ships\\LightningTurretIII\\", 1, 3, 64 );
			LoadImage( "Buy\\LightningTurretIII", 64 );
			LoadImageList( "Ships\\GravitationalTurret\\", 1, 3, 64 );					//GravitationalTurret
			LoadImage( "Buy\\GravitationalTurret", 64 );
			LoadImageList( "Ships\\GravitationalTurretII\\", 1, 3, 64 );
			LoadImage( "Buy\\GravitationalTurretII", 64 );
			LoadImageList( "Ships\\GravitationalTurretIII\\", 1, 3, 64 );
			LoadImage( "Buy\\GravitationalTurretIII", 64 );
			LoadImageList( "Ships\\TractorBeamTurret\\", 1, 3, MAX_ONSCREEN_ALERTS );	//TractorBeamTurret
			LoadImage( "Buy\\TractorBeamTurret", 64 );
			LoadImageList( "Ships\\TractorBeamTurretII\\", 1, 3, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\TractorBeamTurretII", 64 );
			LoadImageList( "Ships\\TractorBeamTurretIII\\", 1, 3, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\TractorBeamTurretIII", 64 );
			LoadImageList( "Ships\\CounterNegativeEnergyTurret\\", 1, 1, MAX_ONSCREEN_ALERTS );	//CounterTurret
			LoadImage( "Buy\\CounterNegativeEnergyTurret", 64 );
			LoadImageList( "Ships\\CounterMissileTurret\\", 1, 3, 64 );
			LoadImage( "Buy\\CounterMissileTurret", 64 );
			LoadImageList( "Ships\\CounterSniperTurret\\", 1, 1, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\CounterSniperTurret", 64 );
			LoadImageList( "Ships\\AstroTrainStation\\", 1, 1, 128 );					//ControllableTrainStation
			LoadImageList( "Ships\\ForceFieldGenerator\\", 1, 4, 64 );					//ForceField
			LoadImage( "Buy\\ForceFieldGenerator", 64 );
			LoadImageList( "Ships\\MobileForceFieldGenerator\\", 1, 5, 64 );
			LoadImage( "Buy\\MobileForceFieldGenerator", 64 );
			LoadImageList( "Ships\\LightForceFieldGenerator\\", 1, 3, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\LightForceFieldGenerator", 64 );
			LoadImageList( "Ships\\MineLayer\\", 1, 3, MAX_ONSCREEN_ALERTS );			//MineLayer
			LoadImage( "Buy\\MineLayer", 64 );
			LoadImage( "Buy\\RemainsRebuilderNonCloaked", 64 );
			LoadImageList( "Ships\\CleanupDrone\\", 1, 3, MAX_ONSCREEN_ALERTS );		//RemainsRebuilder
			LoadImage( "Buy\\CleanupDrone", 64 );
			LoadImage( "Buy\\CleanupDroneNonCloaked", 64 );
			LoadImageList( "Ships\\WarpGate\\", 1, 3, 256 ); 							//Gate
			LoadImageList( "Ships\\AntiArmorShip\\", 1, 1, 128 );						//AntiArmorShip
			LoadImage( "Buy\\AntiArmorShip", 64 );
			LoadImageList( "Ships\\AntiArmorShipII\\", 1, 1, 128 );
			LoadImage( "Buy\\AntiArmorShipII", 64 );
			LoadImageList( "Ships\\AntiArmorShipIII\\", 1, 1, 128 );
			LoadImage( "Buy\\AntiArmorShipIII", 64 );
			LoadImageList( "Ships\\AntiArmorShipIV\\", 1, 1, 128 );
			LoadImage( "Buy\\AntiArmorShipIV", 64 );
			LoadImageList( "Ships\\ArmorShip\\", 1, 1, MAX_ONSCREEN_ALERTS );			//ArmorShip
			LoadImage( "Buy\\ArmorShip", 64 );
			LoadImageList( "Ships\\ArmorShipII\\", 1, 1, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\ArmorShipII", 64 );
			LoadImageList( "Ships\\ArmorShipIII\\", 1, 1, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\ArmorShipIII", 64 );
			LoadImageList( "Ships\\ArmorShipIV\\", 1, 1, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\ArmorShipIV", 64 );
			LoadImageList( "Ships\\MLRS\\", 1, 1, MAX_ONSCREEN_ALERTS );				//MLRS
			LoadImage( "Buy\\MLRS", 64 );
			LoadImageList( "Ships\\MLRSII\\", 1, 1, 64 );
			LoadImage( "Buy\\MLRSII", 64 );
			LoadImageList( "Ships\\MLRSIII\\", 1, 1, 64 );
			LoadImage( "Buy\\MLRSIII", 64 );
			LoadImageList( "Ships\\MLRSIV\\", 1, 1, 64 );
			LoadImage( "Buy\\MLRSIV", 64 );
			LoadImageList( "Ships\\Raptor\\", 1, 3, 64 );								//Raptor
			LoadImage( "Buy\\Raptor", 64 );
			LoadImageList( "Ships\\RaptorII\\", 1, 3, 64 );
			LoadImage( "Buy\\RaptorII", 64 );
			LoadImageList( "Ships\\RaptorIII\\", 1, 1, 64 );
			LoadImage( "Buy\\RaptorIII", 64 );
			LoadImageList( "Ships\\RaptorIV\\", 1, 1, 64 );
			LoadImage( "Buy\\RaptorIV", 64 );
			LoadImageList( "Ships\\MicroFighter\\", 1, 1, 16 );							//MicroFighter
			LoadImage( "Buy\\MicroFighter", 64 );
			LoadImageList( "Ships\\MicroFighterII\\", 1, 1, 16 );
			LoadImage( "Buy\\MicroFighterII", 64 );
			LoadImageList( "Ships\\MicroFighterIII\\", 1, 1, 16 );
			LoadImage( "Buy\\MicroFighterIII", 64 );
			LoadImageList( "Ships\\MicroFighterIV\\", 1, 1, 16 );
			LoadImage( "Buy\\MicroFighterIV", 64 );
			LoadImageList( "Ships\\EtherJet\\", 1, 1, MAX_ONSCREEN_ALERTS );			//EtherJet
			LoadImage( "Buy\\EtherJet", 64 );
			LoadImageList( "Ships\\EtherJetII\\", 1, 1, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\EtherJetII", 64 );
			LoadImageList( "Ships\\EtherJetIII\\", 1, 1, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\EtherJetIII", 64 );
			LoadImageList( "Ships\\EtherJetIV\\", 1, 1, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\EtherJetIV", 64 );
			LoadImageList( "Ships\\EyeBot\\", 1, 1, MAX_ONSCREEN_ALERTS );				//EyeBot
			LoadImage( "Buy\\EyeBot", 64 );
			LoadImageList( "Ships\\EyeBotII\\", 1, 1, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\EyeBotII", 64 );
			LoadImageList( "Ships\\EyeBotIII\\", 1, 1, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\EyeBotIII", 64 );
			LoadImageList( "Ships\\EyeBotIV\\", 1, 1, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\EyeBotIV", 64 );
			LoadImageList( "Ships\\VampireClaw\\", 1, 1, MAX_ONSCREEN_ALERTS );			//VampireClaw
			LoadImage( "Buy\\VampireClaw", 64 );
			LoadImageList( "Ships\\VampireClawII\\", 1, 1, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\VampireClawII", 64 );
			LoadImageList( "Ships\\VampireClawIII\\", 1, 1, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\VampireClawIII", 64 );
			LoadImageList( "Ships\\VampireClawIV\\", 1, 1, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\VampireClawIV", 64 );
			LoadImageList( "Ships\\CoreDemonHand\\", 1, 1, MAX_ONSCREEN_ALERTS );		//CoreDemonHand
			LoadImage( "Buy\\CoreDemonHand", 64 );
			LoadImageList( "Ships\\MunitionsBooster\\", 1, 1, MAX_ONSCREEN_ALERTS );	//MunitionsBooster
			LoadImage( "Buy\\MunitionsBooster", 64 );
			LoadImageList( "Ships\\MunitionsBoosterII\\", 1, 1, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\MunitionsBoosterII", 64 );
			LoadImageList( "Ships\\MunitionsBoosterIII\\", 1, 1, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\MunitionsBoosterIII", 64 );
			LoadImageList( "Ships\\MunitionsBoosterIV\\", 1, 1, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\MunitionsBoosterIV", 64 );
			LoadImageList( "Ships\\HarvesterExoShield\\", 1, 3, MAX_ONSCREEN_ALERTS );	//HarvesterExoShield
			LoadImage( "Buy\\HarvesterExoShield", 64 );
			LoadImageList( "Ships\\AstroTrain\\", 1, 1, 128 );							//AstroTrain
			LoadImageList( "Ships\\AstroTrainII\\", 1, 1, 128 );
			LoadImageList( "Ships\\AstroTrainIII\\", 1, 1, 128 );
			LoadImageList( "Ships\\BomberStarship\\", 1, 1, 128 );						//BomberStarship
			LoadImage( "Buy\\BomberStarship", 64 );
			LoadImageList( "Ships\\BomberStarshipII\\", 1, 1, 128 );
			LoadImageList( "Ships\\BomberStarshipIII\\", 1, 1, 256 );
			LoadImageList( "Ships\\BomberStarshipIV\\", 1, 1, 256 );
			LoadImageList( "Ships\\MarauderBuzzBomb\\", 1, 1, MAX_ONSCREEN_ALERTS );	//BuzzBomb
			LoadImageList( "Ships\\MarauderDaggerFrigate\\", 1, 1, 64 );				//DaggerFrigate
			LoadImageList( "Ships\\ResistanceFighterBomber\\", 1, 1, MAX_ONSCREEN_ALERTS );	//ResistFighterBomber
			LoadImage( "Buy\\ResistanceFighterBomber", 64 );
			LoadImageList( "Ships\\ResistanceFrigate\\", 1, 1, 64 );					//ResistFrigate
			LoadImage( "Buy\\ResistanceFrigate", 64 );
			LoadImageList( "Ships\\NeinzulCockroach\\", 1, 1, 64 );						//NeinzulCockroach
			LoadImageList( "Ships\\RiotControlStarshipI\\", 1, 1, 256 );				//RiotControlStarshipI
			LoadImage( "Buy\\RiotControlStarshipI", 64 );
			LoadImageList( "Ships\\RiotControlStarshipII\\", 1, 1, 256 );				//RiotControlStarshipII
			LoadImage( "Buy\\RiotControlStarshipII", 64 );
			LoadImageList( "Ships\\RiotControlStarshipIII\\", 1, 1, 256 );				//RiotControlStarshipIII
			LoadImage( "Buy\\RiotControlStarshipIII", 64 );
			LoadImageList( "Ships\\RiotControlLaserI\\", 1, 1, MAX_ONSCREEN_ALERTS );	//RiotControlLaserI
			LoadImage( "Buy\\RiotControlLaserI", 64 );
			LoadImageList( "Ships\\RiotControlLaserII\\", 1, 1, MAX_ONSCREEN_ALERTS );	//RiotControlLaserII
			LoadImage( "Buy\\RiotControlLaserII", 64 );
			LoadImageList( "Ships\\RiotControlMachineGunI\\", 1, 1, MAX_ONSCREEN_ALERTS );	//RiotControlMachineGunI
			LoadImage( "Buy\\RiotControlMachineGunI", 64 );
			LoadImageList( "Ships\\RiotControlMachineGunII\\", 1, 1, MAX_ONSCREEN_ALERTS );	//RiotControlMachineGunII
			LoadImage( "Buy\\RiotControlMachineGunII", 64 );
			LoadImageList( "Ships\\RiotControlShotgunI\\", 1, 1, MAX_ONSCREEN_ALERTS );	//RiotControlShotgunI
			LoadImage( "Buy\\RiotControlShotgunI", 64 );
			LoadImageList( "Ships\\RiotControlShotgunII\\", 1, 1, MAX_ONSCREEN_ALERTS );	//RiotControlShotgunII
			LoadImage( "Buy\\RiotControlShotgunII", 64 );
			LoadImageList( "Ships\\RiotControlTazerI\\", 1, 3, MAX_ONSCREEN_ALERTS );	//RiotControlTazerI
			LoadImage( "Buy\\RiotControlTazerI", 64 );
			LoadImageList( "Ships\\RiotControlTractorI\\", 1, 3, MAX_ONSCREEN_ALERTS );	//RiotControlTractorI
			LoadImage( "Buy\\RiotControlTractorI", MAX_ONSCREEN_ALERTS );
			LoadImageList( "Ships\\RiotControlTractorII\\", 1, 3, MAX_ONSCREEN_ALERTS );	//RiotControlTractorII
			LoadImage( "Buy\\RiotControlTractorII", MAX_ONSCREEN_ALERTS );
			LoadImageList( "Ships\\RiotShieldI\\", 1, 3, MAX_ONSCREEN_ALERTS );			//RiotShieldI
			LoadImage( "Buy\\RiotShieldI", 64 );
			LoadImageList( "Ships\\RiotShieldII\\", 1, 3, MAX_ONSCREEN_ALERTS );		//RiotShieldII
			LoadImage( "Buy\\RiotShieldII", 64 );
			LoadImageList( "Ships\\MachineGunModule\\", 1, 1, MAX_ONSCREEN_ALERTS );	//MachineGunModule
			LoadImage( "Buy\\MachineGunModule", 64 );
			LoadImageList( "Ships\\MachineGunModuleII\\", 1, 1, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\MachineGunModuleII", 64 );
			LoadImageList( "Ships\\MachineGunModuleIII\\", 1, 1, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\MachineGunModuleIII", 64 );
			LoadImageList( "Ships\\MachineGunModuleIV\\", 1, 1, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\MachineGunModuleIV", 64 );
			LoadImageList( "Ships\\LaserCannonModule\\", 1, 1, MAX_ONSCREEN_ALERTS );	//LaserCannonModule
			LoadImage( "Buy\\LaserCannonModule", 64 );
			LoadImageList( "Ships\\LaserCannonModuleII\\", 1, 1, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\LaserCannonModuleII", 64 );
			LoadImageList( "Ships\\LaserCannonModuleIII\\", 1, 1, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\LaserCannonModuleIII", 64 );
			LoadImageList( "Ships\\LaserCannonModuleIV\\", 1, 1, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\LaserCannonModuleIV", 64 );
			LoadImageList( "Ships\\ForcefieldModule\\", 1, 1, MAX_ONSCREEN_ALERTS );	//ForcefieldModule
			LoadImage( "Buy\\ForcefieldModule", 64 );
			LoadImageList( "Ships\\ForcefieldModuleII\\", 1, 1, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\ForcefieldModuleII", 64 );
			LoadImageList( "Ships\\ForcefieldModuleIII\\", 1, 1, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\ForcefieldModuleIII", 64 );
			LoadImageList( "Ships\\ForcefieldModuleIV\\", 1, 1, MAX_ONSCREEN_ALERTS );
			LoadImage( "Buy\\ForcefieldModuleIV", 64 );
			LoadImageList( "Ships\\MercenaryZenithBeamFrigate\\", 1, 1, 128, true, 1 );					//MercenaryZenithBeamFrigate
			LoadImage( "Buy\\MercenaryZenithBeamFrigate", 64, 1 );
			LoadImageList( "Ships\\ZenithBombardment\\", 1, 3, 128, true, 1 );						//ZenithBombardment
			LoadImage( "Buy\\ZenithBombardment", 64, 1 );
			LoadImageList( "Ships\\ZenithBombardmentII\\", 1, 3, 128, true, 1 );
			LoadImage( "Buy\\ZenithBombardmentII", 64, 1 );
			LoadImageList( "Ships\\ZenithBombardmentIII\\", 1, 3, 256, true, 1 );
			LoadImage( "Buy\\ZenithBombardmentIII", 64, 1 );
			LoadImageList( "Ships\\ZenithBombardmentIV\\", 1, 3, 256, true, 1 );
			LoadImage( "Buy\\ZenithBombardmentIV", 64, 1 );
			LoadImageList( "Ships\\CoreZenithBombardment\\", 1, 3, 256, true, 1 );
			LoadImage( "Buy\\CoreZenithBombardment", 64, 1 );
			LoadImageList( "Ships\\ZenithAutoBomb\\", 1, 3, MAX_ONSCREEN_ALERTS, true, 1 );						//ZenithAutoBomb
			LoadImage( "Buy\\ZenithAutoBomb", 64, 1 );
			LoadImageList( "Ships\\ZenithAutoBombII\\", 1, 3, 64, true, 1 );
			LoadImage( "Buy\\ZenithAutoBombII", 64, 1 );
			LoadImageList( "Ships\\ZenithAutoBombIII\\", 1, 3, 64, true, 1 );
			LoadImage( "Buy\\ZenithAutoBombIII", 64, 1 );
			LoadImageList( "Ships\\ZenithAutoBombIV\\", 1, 3, 64, true, 1 );
			LoadImage( "Buy\\ZenithAutoBombIV", 64, 1 );
			LoadImageList( "Ships\\ZenithBombardment\\", 1, 3, 128, true, 1 );						//ZenithBombardment
			LoadImage( "Buy\\ZenithBombardment", 64, 1 );
			LoadImageList( "Ships\\GrenadeLauncher\\", 1, 3, MAX_ONSCREEN_ALERTS, true, 1 );						//GrenadeLauncher
			LoadImage( "Buy\\GrenadeLauncher", 64, 1 );
			LoadImageList( "Ships\\GrenadeLauncherII\\", 1, 3, 64, true, 1 );
			LoadImage( "Buy\\GrenadeLauncherII", 64, 1 );
			LoadImageList( "Ships\\GrenadeLauncherIII\\", 1, 3, 64, true, 1 );
			LoadImage( "Buy\\GrenadeLauncherIII", 64, 1 );
			LoadImageList( "Ships\\GrenadeLauncherIV\\", 1, 3, 64, true, 1 );
			LoadImage( "Buy\\GrenadeLauncherIV", 64, 1 );
			LoadImageList( "Ships\\CoreGrenadeLauncher\\", 1, 3, 64, true, 1 );
			LoadImage( "Buy\\CoreGrenadeLauncher", 64, 1 );
			LoadImageList( "Ships\\ZenithElectricBomber\\", 1, 3, 128, true, 1 );						//ZenithElectricBomber
			LoadImage( "Buy\\ZenithElectricBomber", 64, 1 );
			LoadImageList( "Ships\\ZenithElectricBomberII\\", 1, 3, 128, true, 1 );
			LoadImage( "Buy\\ZenithElectricBomberII", 64, 1 );
			LoadImageList( "Ships\\ZenithElectricBomberIII\\", 1, 3, 128, true, 1 );
			LoadImage( "Buy\\ZenithElectricBomberIII", 64, 1 );
			LoadImageList( "Ships\\ZenithElectricBomberIV\\", 1, 3, 128, true, 1 );
			LoadImage( "Buy\\ZenithElectricBomberIV", 64, 1 );
			LoadImageList( "Ships\\CoreZenithElectricBomber\\", 1, 3, 128, true, 1 );
			LoadImage( "Buy\\CoreZenithElectricBomber", 64, 1 );
			LoadImageList( "Ships\\SentinelFrigate\\", 1, 3, 128, true, 1 );						//SentinelFrigate
			LoadImage( "Buy\\SentinelFrigate", 64, 1 );
			LoadImageList( "Ships\\SentinelFrigateII\\", 1, 3, 256, true, 1 );
			LoadImage( "Buy\\SentinelFrigateII", 64, 1 );
			LoadImageList( "Ships\\SentinelFrigateIII\\", 1, 3, 256, true, 1 );
			LoadImage( "Buy\\SentinelFrigateIII", 64, 1 );
			LoadImageList( "Ships\\SentinelFrigateIV\\", 1, 3, 256, true, 1 );
			LoadImage( "Buy\\SentinelFrigateIV", 64, 1 );
			LoadImageList( "Ships\\CoreSentinelFrigate\\", 1, 3, 256, true, 1 );
			LoadImage( "Buy\\CoreSentinelFrigate", 64, 1 );
			LoadImageList( "Ships\\ZenithMirror\\", 1, 3, MAX_ONSCREEN_ALERTS, true, 1 );						//ZenithMirror
			LoadImage( "Buy\\ZenithMirror", 64, 1 );
			LoadImageList( "Ships\\ZenithMirrorII\\", 1, 3, 64, true, 1 );
			LoadImage( "Buy\\ZenithMirrorII", 64, 1 );
			LoadImageList( "Ships\\ZenithMirrorIII\\", 1, 3, 64, true, 1 );
			LoadImage( "Buy\\ZenithMirrorIII", 64, 1 );
			LoadImageList( "Ships\\ZenithMirrorIV\\", 1, 3, 64, true, 1 );
			LoadImage( "Buy\\ZenithMirrorIV", 64, 1 );
			LoadImageList( "Ships\\CoreZenithMirror\\", 1, 3, 64, true, 1 );
			LoadImage( "Buy\\CoreZenithMirror", 64, 1 );
			LoadImageList( "Ships\\ZenithParalyzer\\", 1, 3, MAX_ONSCREEN_ALERTS, true, 1 );						//ZenithParalyzer
			LoadImage( "Buy\\ZenithParalyzer", 64, 1 );
			LoadImageList( "Ships\\ZenithParalyzerII\\", 1, 3, 64, true, 1 );
			LoadImage( "Buy\\ZenithParalyzerII", 64, 1 );
			LoadImageList( "Ships\\ZenithParalyzerIII\\", 1, 3, 64, true, 1 );
			LoadImage( "Buy\\ZenithParalyzerIII", 64, 1 );
			LoadImageList( "Ships\\ZenithParalyzerIV\\", 1, 3, 64, true, 1 );
			LoadImage( "Buy\\ZenithParalyzerIV", 64, 1 );
			LoadImageList( "Ships\\CoreZenithParalyzer\\", 1, 3, 64, true, 1 );
			LoadImage( "Buy\\CoreZenithParalyzer", 64, 1 );
			LoadImageList( "Ships\\ShieldBooster\\", 1, 1, MAX_ONSCREEN_ALERTS, true, 1 );						//ShieldBooster
			LoadImage( "Buy\\ShieldBooster", 64, 1 );
			LoadImageList( "Ships\\ShieldBoosterII\\", 1, 1, MAX_ONSCREEN_ALERTS, true, 1 );
			LoadImage( "Buy\\ShieldBoosterII", 64, 1 );
			LoadImageList( "Ships\\ShieldBoosterIII\\", 1, 1, MAX_ONSCREEN_ALERTS, true, 1 );
			LoadImage( "Buy\\ShieldBoosterIII", 64, 1 );
			LoadImageList( "Ships\\ShieldBoosterIV\\", 1, 1, MAX_ONSCREEN_ALERTS, true, 1 );
			LoadImage( "Buy\\ShieldBoosterIV", 64, 1 );
			LoadImageList( "Ships\\ZenithBeamFrigate\\", 1, 3, 64, true, 1 );						//ZenithBeamFrigate
			LoadImage( "Buy\\ZenithBeamFrigate", 64, 1 );
			LoadImageList( "Ships\\ZenithBeamFrigateII\\", 1, 3, 128, true, 1 );
			LoadImage( "Buy\\ZenithBeamFrigateII", 64, 1 );
			LoadImageList( "Ships\\ZenithBeamFrigateIII\\", 1, 3, 128, true, 1 );
			LoadImage( "Buy\\ZenithBeamFrigateIII", 64, 1 );
			LoadImageList( "Ships\\ZenithBeamFrigateIV\\", 1, 3, 128, true, 1 );
			LoadImage( "Buy\\ZenithBeamFrigateIV", 64, 1 );
			LoadImageList( "Ships\\CoreZenithBeamFrigate\\", 1, 3, 128, true, 1 );
			LoadImage( "Buy\\CoreZenithBeamFrigate", 64, 1 );
			LoadImageList( "Ships\\ZenithChameleon\\", 1, 3, MAX_ONSCREEN_ALERTS, true, 1 );						//ZenithChameleon
			LoadImage( "Buy\\ZenithChameleon", 64, 1 );
			LoadImageList( "Ships\\ZenithChameleonII\\", 1, 3, 64, true, 1 );
			LoadImage( "Buy\\ZenithChameleonII", 64, 1 );
			LoadImageList( "Ships\\ZenithChameleonIII\\", 1, 3, 64, true, 1 );
			LoadImage( "Buy\\ZenithChameleonIII", 64, 1 );
			LoadImageList( "Ships\\ZenithChameleonIV\\", 1, 3, 64, true, 1 );
			LoadImage( "Buy\\ZenithChameleonIV", 64, 1 );
			LoadImageList( "Ships\\CoreZenithChameleon\\", 1, 3, 64, true, 1 );
			LoadImage( "Buy\\CoreZenithChameleon", 64, 1 );
			LoadImageList( "Ships\\ZenithPolarizer\\", 1, 3, MAX_ONSCREEN_ALERTS, true, 1 );						//ZenithPolarizer
			LoadImage( "Buy\\ZenithPolarizer", 64, 1 );
			LoadImageList( "Ships\\ZenithPolarizerII\\", 1, 3, 64, true, 1 );
			LoadImage( "Buy\\ZenithPolarizerII", 64, 1 );
			LoadImageList( "Ships\\ZenithPolarizerIII\\", 1, 3, 64, true, 1 );
			LoadImage( "Buy\\ZenithPolarizerIII", 64, 1 );
			LoadImageList( "Ships\\ZenithPolarizerIV\\", 1, 3, 64, true, 1 );
			LoadImage( "Buy\\ZenithPolarizerIV", 64, 1 );
			LoadImageList( "Ships\\CoreZenithPolarizer\\", 1, 3, 64, true, 1 );
			LoadImage( "Buy\\CoreZenithPolarizer", 64, 1 );
			LoadImageList( "Ships\\ArmoredGolem\\", 1, 1, 512, true, 1 );						//Armored Golem
			LoadImageList( "Ships\\ArmoredGolemBroken\\", 1, 1, 512, true, 1 );
			LoadImageList( "Ships\\ArtilleryGolem\\", 1, 1, 512, true, 1 );						//Artillery Golem
			LoadImageList( "Ships\\ArtilleryGolemBroken\\", 1, 1, 512, true, 1 );
			LoadImageList( "Ships\\BlackWidowGolem\\", 1, 1, 512, true, 1 );						//Widow Golem
			LoadImageList( "Ships\\BlackWidowGolemBroken\\", 1, 1, 512, true, 1 );
			LoadImageList( "Ships\\RegeneratorGolem\\", 1, 1, 512, true, 1 );						//RegenGolem
			LoadImageList( "Ships\\RegeneratorGolemBroken\\", 1, 1, 512, true, 1 );
			LoadImageList( "Ships\\CursedGolem\\", 1, 1, 512, true, 1 );						//CursedGolem
			LoadImageList( "Ships\\CursedGolemBroken\\", 1, 1, 512, true, 1 );
			LoadImageList( "Ships\\HiveGolem\\", 1, 1, 512, true, 1 );						//HiveGolem
			LoadImageList( "Ships\\HiveGolemBroken\\", 1, 1, 512, true, 1 );
			LoadImageList( "Ships\\Wasp\\", 1, 3, MAX_ONSCREEN_ALERTS, true, 1 );						//Wasp
			LoadImageList( "Ships\\BotnetGolem\\", 1, 1, 512, true, 1 );						//Botnet Golem
			LoadImageList( "Ships\\BotnetGolemBroken\\", 1, 1, 512, true, 1 );
			LoadImageList( "Ships\\DevourerGolem\\", 1, 1, 512, true, 1 );						//Devourer Golem
			LoadImageList( "Ships\\MiningGolem\\", 1, 1, 512, true, 1 );						//Mining Golem
			LoadImageList( "Ships\\ZenithTradeShip\\", 1, 1, 512, true, 1 );						//Zenith Trade Ship
			LoadImageList( "Ships\\DysonSphereGolem\\", 1, 1, 1024, true, 1 );						//Dyson sphere Golem
			LoadImageList( "Ships\\DysonGatling\\", 1, 4, 256, true, 1 );											//Dyson Gatling
			LoadImageList( "Ships\\AlarmPost\\", 1, 3, 256, true, 1 );										//Alarm Post
			LoadImageList( "Ships\\AlarmPostSpecialForces\\", 1, 3, 256, true, 1 );							//Alarm Post
			LoadImageList( "Ships\\RaidEngine\\", 1, 1, 512, true, 1 );										//Raid Engine
			LoadImageList( "Ships\\ZenithPowerGenerator\\", 1, 3, 256, true, 1 );							//Zenith Power Generator
			LoadImage( "Buy\\ZenithPowerGenerator", 64, 1 );
			LoadImageList( "Ships\\CloakerStarship\\", 1, 1, 256, true, 1 );							//Cloaker Starship
			LoadImage( "Buy\\CloakerStarship", 64, 1 );
			LoadImageList( "Ships\\CloakerStarshipII\\", 1, 1, 256, true, 1 );
			LoadImage( "Buy\\CloakerStarshipII", 64, 1 );
			LoadImageList( "Ships\\CloakerStarshipIII\\", 1, 1, 256, true, 1 );
			LoadImage( "Buy\\CloakerStarshipIII", 64, 1 );
			LoadImageList( "Ships\\ZenithViralShredder\\", 1, 1, MAX_ONSCREEN_ALERTS, true, 1 );						//ZenithViralShredder
			LoadImage( "Buy\\ZenithViralShredder", 64, 1 );
			LoadImageList( "Ships\\ZenithViralShredderII\\", 1, 1, 64, true, 1 );
			LoadImage( "Buy\\ZenithViralShredderII", 64, 1 );
			LoadImageList( "Ships\\ZenithViralShredderIII\\", 1, 1, 64, true, 1 );
			LoadImage( "Buy\\ZenithViralShredderIII", 64, 1 );
			LoadImageList( "Ships\\ZenithViralShredderIV\\", 1, 1, 64, true, 1 );
			LoadImage( "Buy\\ZenithViralShredderIV", 64, 1 );
			LoadImageList( "Ships\\ImpulseReactionEmitter\\", 1, 3, 64, true, 1 );						//ImpulseReactionEmitter
			LoadImage( "Buy\\ImpulseReactionEmitter", 64, 1 );
			LoadImageList( "Ships\\ImpulseReactionEmitterII\\", 1, 3, 64, true, 1 );
			LoadImage( "Buy\\ImpulseReactionEmitterII", 64, 1 );
			LoadImageList( "Ships\\ImpulseReactionEmitterIII\\", 1, 3, 64, true, 1 );
			LoadImage( "Buy\\ImpulseReactionEmitterIII", 64, 1 );
			LoadImageList( "Ships\\ImpulseReactionEmitterIV\\", 1, 3, 64, true, 1 );
			LoadImage( "Buy\\ImpulseReactionEmitterIV", 64, 1 );
			LoadImageList( "Ships\\CoreImpulseReactionEmitter\\", 1, 3, 64, true, 1 );
			LoadImage( "Buy\\CoreImpulseReactionEmitter", 64, 1 );
			LoadImageList( "Ships\\AcidSprayer\\", 1, 3, 64, true, 1 );						//AcidSprayer
			LoadImage( "Buy\\AcidSprayer", 64, 1 );
			LoadImageList( "Ships\\AcidSprayerII\\", 1, 3, 128, true, 1 );
			LoadImage( "Buy\\AcidSprayerII", 64, 1 );
			LoadImageList( "Ships\\AcidSprayerIII\\", 1, 3, 128, true, 1 );
			LoadImage( "Buy\\AcidSprayerIII", 64, 1 );
			LoadImageList( "Ships\\AcidSprayerIV\\", 1, 3, 128, true, 1 );
			LoadImage( "Buy\\AcidSprayerIV", 64, 1 );
			LoadImageList( "Ships\\CoreAcidSprayer\\", 1, 3, 128, true, 1 );
			LoadImage( "Buy\\CoreAcidSprayer", 64, 1 );
			LoadImageList( "Ships\\TurretTrain\\", 1, 1, 128, true, 1 );						//Turret Train
			LoadImageList( "Ships\\TurretTrainII\\", 1, 1, 128, true, 1 );
			LoadImageList( "Ships\\TurretTrainIII\\", 1, 1, 128, true, 1 );
			LoadImageList( "Ships\\BoosterTrain\\", 1, 1, 128, true, 1 );						//Booster Train
			LoadImageList( "Ships\\BoosterTrainII\\", 1, 1, 128, true, 1 );
			LoadImageList( "Ships\\BoosterTrainIII\\", 1, 1, 128, true, 1 );
			LoadImageList( "Ships\\RegeneratorTrain\\", 1, 1, 128, true, 1 );						//Regenerator Train
			LoadImageList( "Ships\\RegeneratorTrainII\\", 1, 1, 128, true, 1 );
			LoadImageList( "Ships\\RegeneratorTrainIII\\", 1, 1, 128, true, 1 );
			LoadImageList( "Ships\\BeamStarship\\", 1, 3, 128, true, 1 );						//BeamStarship
			LoadImage( "Buy\\BeamStarship", 64, 1 );
			LoadImageList( "Ships\\WarbirdStarship\\", 1, 1, 256, true, 1 );						//PounceStarship
			LoadImage( "Buy\\WarbirdStarship", 64, 1 );
			LoadImageList( "Ships\\SpeedBooster\\", 1, 1, 64, true, 1 );						//SpeedBooster
			LoadImage( "Buy\\SpeedBooster", 64, 1 );
			LoadImageList( "Ships\\DecoyDrone\\", 1, 1, 128, true, 1 );						//DecoyDrone
			LoadImage( "Buy\\DecoyDrone", 64, 1 );
			LoadImageList( "Ships\\Translocator\\", 1, 1, 64, true, 1 );						//Translocator
			LoadImage( "Buy\\Translocator", 64, 1 );
			LoadImageList( "Ships\\MicroParasite\\", 1, 3, MAX_ONSCREEN_ALERTS, true, 1 );						//MicroParasite
			LoadImage( "Buy\\MicroParasite", 64, 1 );
			LoadImageList( "Ships\\ZenithSpaceTimeManipulator\\", 1, 3, 256, true, 1 );						//ZenithSpaceTimeManipulator
			LoadImage( "Buy\\ZenithSpaceTimeManipulator", 64, 1 );
			LoadImageList( "Ships\\CoreWarheadInterceptor\\", 1, 3, 128, true, 1 );						//CoreWarheadInterceptor
			LoadImageList( "Ships\\OrbitalMassDriver\\", 1, 1, 256, true, 1 );						//OrbitalMassDriver
			LoadImage( "Buy\\OrbitalMassDriver", 64, 1 );
			LoadImageList( "Ships\\ExperimentalEngineer\\", 1, 3, MAX_ONSCREEN_ALERTS, true, 1 );						//ExperimentalEngineer
			LoadImage( "Buy\\ExperimentalEngineer", 64, 1 );
			LoadImageList( "Ships\\RadarJammer\\", 1, 1, 128, true, 1 );						//RadarJammer
			LoadImage( "Buy\\RadarJammer", 64, 1 );
			LoadImageList( "Ships\\RadarJammerII\\", 1, 1, 128, true, 1 );						//RadarJammerII
			LoadImage( "Buy\\RadarJammerII", 64, 1 );
			LoadImageList( "Ships\\PlanetaryShieldBooster\\", 1, 3, 256, true, 1 );			//PlanetaryShieldBooster
			LoadImage( "Buy\\PlanetaryShieldBooster", 64, 1 );
			LoadImageList( "Ships\\PlanetaryShieldInhibitor\\", 1, 3, 256, true, 1 );			//PlanetaryShieldInhibitor
			LoadImage( "Buy\\PlanetaryShieldInhibitor", 64, 1 );
			LoadImageList( "Ships\\InterplanetaryMunitionsBooster\\", 1, 3, 256, true, 1 );			//InterplanetaryMunitionsBooster
			LoadImageList( "Ships\\BlackHoleMachine\\", 1, 3, 256, true, 1 );					//BlackHoleMachine
			LoadImage( "Buy\\BlackHoleMachine", 64, 1 );
			LoadImageList( "Ships\\GravityDrillStation\\", 1, 3, 512, true, 1 );						//GravityDrillStation
			LoadImageList( "Ships\\ZenithReserveShips\\", 1, 1, 256, true, 1 );						//ZenithReserveShips
			LoadImageList( "Ships\\DistributionNode\\", 1, 3, 64, true, 1 );					//"New Brain Node"
			LoadImageList( "Ships\\AICoProcessor\\", 1, 2, 512, true, 1 );						//AICoProcessor
			LoadImageList( "Ships\\AISuperTerminal\\", 1, 1, 512, true, 1 );						//AISuperTerminal
			LoadImageList( "Ships\\EMPMine\\", 1, 1, 256, true, 1 );						//EMP Mine
			LoadImage( "Buy\\EMPMine", 64, 1 );
			LoadImageList( "Ships\\EMPMineRemains\\", 1, 1, 256, true, 1 );
			LoadImageList( "Ships\\AreaMine\\", 1, 1, 256, true, 1 );						//Area Mine
			LoadImage( "Buy\\AreaMine", 64, 1 );
			LoadImageList( "Ships\\AreaMineRemains\\", 1, 1, 256, true, 1 );
			LoadImageList( "Ships\\MercenaryNeinzulEnclaveStarship\\", 1, 1, 256, true, 2 );	//MercenaryNeinzulEnclaveStarship
			LoadImage( "Buy\\MercenaryNeinzulEnclaveStarship", 64, 2 );
			LoadImageList( "Ships\\SubroutineAvatar\\", 1, 3, 256, true, 2 );				//Icon
			LoadImageList( "Ships\\SubroutineFacility\\", 1, 1, 64, true, 2 );
			LoadImageList( "Ships\\YounglingCommando\\", 1, 1, MAX_ONSCREEN_ALERTS, true, 2 );	//Young Commando
			LoadImage( "Buy\\YounglingCommando", 64, 2 );
			LoadImageList( "Ships\\YounglingCommandoII\\", 1, 1, MAX_ONSCREEN_ALERTS, true, 2 );
			LoadImage( "Buy\\YounglingCommandoII", 64, 2 );
			LoadImageList( "Ships\\YounglingCommandoIII\\", 1, 1, MAX_ONSCREEN_ALERTS, true, 2 );
			LoadImage( "Buy\\YounglingCommandoIII", 64, 2 );
			LoadImageList( "Ships\\YounglingCommandoIV\\", 1, 1, MAX_ONSCREEN_ALERTS, true, 2 );
			LoadImage( "Buy\\YounglingCommandoIV", 64, 2 );
			LoadImageList( "Ships\\CoreYounglingCommando\\", 1, 1, MAX_ONSCREEN_ALERTS, true, 2 );
			LoadImage( "Buy\\CoreYounglingCommando", 64, 2 );
			LoadImageList( "Ships\\YounglingTiger\\", 1, 1, MAX_ONSCREEN_ALERTS, true, 2 );	//Young Tiger
			LoadImage( "Buy\\YounglingTiger", 64, 2 );
			LoadImageList( "Ships\\YounglingTigerII\\", 1, 1, MAX_ONSCREEN_ALERTS, true, 2 );
			LoadImage( "Buy\\YounglingTigerII", 64, 2 );
			LoadImageList( "Ships\\YounglingTigerIII\\", 1, 1, MAX_ONSCREEN_ALERTS, true, 2 );
			LoadImage( "Buy\\YounglingTigerIII", 64, 2 );
			LoadImageList( "Ships\\YounglingTigerIV\\", 1, 1, MAX_ONSCREEN_ALERTS, true, 2 );
			LoadImage( "Buy\\YounglingTigerIV", 64, 2 );
			LoadImageList( "Ships\\CoreYounglingTiger\\", 1, 1, MAX_ONSCREEN_ALERTS, true, 2 );
			LoadImage( "Buy\\CoreYounglingTiger", 64, 2 );
			LoadImageList( "Ships\\YounglingVulture\\", 1, 1, MAX_ONSCREEN_ALERTS, true, 2 );	//Young Vulture
			LoadImage( "Buy\\YounglingVulture", 64, 2 );
			LoadImageList( "Ships\\YounglingVultureII\\", 1, 1, MAX_ONSCREEN_ALERTS, true, 2 );
			LoadImage( "Buy\\YounglingVultureII", 64, 2 );
			LoadImageList( "Ships\\YounglingVultureIII\\", 1, 1, MAX_ONSCREEN_ALERTS, true, 2 );
			LoadImage( "Buy\\YounglingVultureIII", 64, 2 );
			LoadImageList( "Ships\\YounglingVultureIV\\", 1, 1, MAX_ONSCREEN_ALERTS, true, 2 );
			LoadImage( "Buy\\YounglingVultureIV", 64, 2 );
			LoadImageList( "Ships\\CoreYounglingVulture\\", 1, 1, MAX_ONSCREEN_ALERTS, true, 2 );
			LoadImage( "Buy\\CoreYounglingVulture", 64, 2 );
			LoadImageList( "Ships\\YounglingWeasel\\", 1, 1, MAX_ONSCREEN_ALERTS, true, 2 );	//Young Weasel
			LoadImage( "Buy\\YounglingWeasel", 64, 2 );
			LoadImageList( "Ships\\YounglingWeaselII\\", 1, 1, MAX_ONSCREEN_ALERTS, true, 2 );
			LoadImage( "Buy\\YounglingWeaselII", 64, 2 );
			LoadImageList( "Ships\\YounglingWeaselIII\\", 1, 1, MAX_ONSCREEN_ALERTS, true, 2 );
			LoadImage( "Buy\\YounglingWeaselIII", 64, 2 );
			LoadImageList( "Ships\\YounglingWeaselIV\\", 1, 1, MAX_ONSCREEN_ALERTS, true, 2 );
			LoadImage( "Buy\\YounglingWeaselIV", 64, 2 );
			LoadImageList( "Ships\\CoreYounglingWeasel\\", 1, 1, MAX_ONSCREEN_ALERTS, true, 2 );
			LoadImage( "Buy\\CoreYounglingWeasel", 64, 2 );
			LoadImageList( "Ships\\YounglingMimic\\", 1, 1, MAX_ONSCREEN_ALERTS, true, 2 );	//Young Mimic
			LoadImage( "Buy\\YounglingNanoswarm", 64, 2 );
			LoadImageList( "Ships\\YounglingMimicII\\", 1, 1, MAX_ONSCREEN_ALERTS, true, 2 );
			LoadImage( "Buy\\YounglingNanoswarmII", 64, 2 );
			LoadImageList( "Ships\\YounglingMimicIII\\", 1, 1, MAX_ONSCREEN_ALERTS, true, 2 );
			LoadImage( "Buy\\YounglingNanoswarmIII", 64, 2 );
			LoadImageList( "Ships\\YounglingMimicIV\\", 1, 1, MAX_ONSCREEN_ALERTS, true, 2 );
			LoadImage( "Buy\\YounglingNanoswarmIV", 64, 2 );
			LoadImageList( "Ships\\CoreYounglingMimic\\", 1, 1, MAX_ONSCREEN_ALERTS, true, 2 );
			LoadImage( "Buy\\CoreYounglingNanoswarm", 64, 2 );
			LoadImageList( "Ships\\NeinzulEnclaveStarship\\", 1, 1, 256, true, 2 );			//NeinzulEnclave
			LoadImage( "Buy\\NeinzulEnclaveStarship", 64, 2 );
			LoadImageList( "Ships\\NeinzulEnclaveStarshipII\\", 1, 1, 512, true, 2 );
			LoadImage( "Buy\\NeinzulEnclaveStarshipII", 64, 2 );
			LoadImageList( "Ships\\NeinzulEnclaveStarshipIII\\", 1, 1, 512, true, 2 );
			LoadImage( "Buy\\NeinzulEnclaveStarshipIII", 64, 2 );
			LoadImageList( "Ships\\NeinzulEnclaveStarshipIV\\", 1, 1, 512, true, 2 );
			LoadImage( "Buy\\NeinzulEnclaveStarshipIV", 64, 2 );
			LoadImageList( "Ships\\NeinzulRegenerationChamber\\", 1, 1, 256, true, 2 );			//NeinzulRegenerationChamber
			LoadImage( "Buy\\NeinzulRegenerationChamber", 64, 2 );
			LoadImageList( "Ships\\NeinzulNest\\", 1, 1, 256, true, 2 );							//NeinzulNest
			LoadImage( "Buy\\NeinzulNest", 64, 2 );
			LoadImageList( "Ships\\NeinzulCluster\\", 1, 1, 256, true, 2 );						//NeinzulCluster
			LoadImage( "Buy\\NeinzulCluster", 64, 2 );
			LoadImageList( "Ships\\NeinzulBomberCluster\\", 1, 1, 256, true, 2 );					//NeinzulBomberCluster
			LoadImage( "Buy\\NeinzulBomberCluster", 64, 2 );
			LoadImageList( "Ships\\NeinzulSilo\\", 1, 4, 256, true, 2 );									//NeinzulSilo
			LoadImage( "Buy\\NeinzulSilo", 64, 2 );
			LoadImageList( "Ships\\NeinzulViralSwarmer\\", 1, 1, MAX_ONSCREEN_ALERTS, true, 2 );			//NeinzulViralSwarmer
			LoadImage( "Buy\\NeinzulViralSwarmer", 64, 2 );
			LoadImageList( "Ships\\NeinzulBomber\\", 1, 1, MAX_ONSCREEN_ALERTS, true, 2 );				//NeinzulBomber
			LoadImage( "Buy\\NeinzulBomber", 64, 2 );
			LoadImageList( "Shield\\", 1, 2, MAX_ONSCREEN_ALERTS, false );
			LoadImageList( "Explosion\\", 1, 18, 128, false );
			LoadImageList( "Explosion\\Green\\", 1, 18, 128, false );
			LoadImageList( "Explosion\\Small\\", 1, 11, MAX_ONSCREEN_ALERTS, false );
			LoadImageList( "ForceField\\", 1, 3, 1024, false );
			LoadImageList( "ForceField\\", 4, 4, 512, false );
			LoadImageList( "Explosion\\LightningBall\\", 1, 1, 1024, false );
			LoadImageList( "Explosion\\GrenadeExplosion\\", 1, 1, 512, false );
			LoadImageList( "Explosion\\Ember\\", 1, 4, 16, false );
			LoadImageList( "Explosion\\DamageSmoke\\Heavy\\", 1, 1, 128, false );
			LoadImageList( "Explosion\\DamageSmoke\\Light\\", 1, 1, 128, false );
			LoadImageList( "Explosion\\Debris\\", 1, 3, MAX_ONSCREEN_ALERTS, false );	//Explosion
			LoadImage( "Shots\\Basic", 64 );										//Basic Bullet
			LoadImage( "Shots\\Missile", 64 );										//Missile
			LoadImage( "Shots\\Double", 64 );										//Double Shot Bullet
			LoadImage( "Shots\\Tiny", 64 );											//Tiny Bullet
			LoadImage( "Shots\\BasicLazer", 64 );										//BasicLaser
			LoadImage( "Shots\\NegativeEnergy", 64 );										//Negative Energy Beam
			LoadImage( "Shots\\EnergyBurst", 64 );										//EnergyBurst
			LoadImageList( "Shots\\Electric\\", 1, 2, 64, false );									//Electric
			LoadImageList( "Shots\\Lightning\\", 1, 4, 128, false );								//Lightning
			LoadImage( "Shots\\EnergyBomb", 64 );										//EnergyBomb
			LoadImage( "Shots\\Grenade", MAX_ONSCREEN_ALERTS );										//Grenade
			LoadImage( "Shots\\ArmorPiercingMissile", 64 );										//ArmorPiercingMissile
			LoadImage( "Shots\\TinyRapid", 64 );								//TinyRapid
			LoadImage( "Shots\\FastLazer", 64 );								//FastLazer
			LoadImage( "Shots\\SniperLazer", 64 );							//SniperLazer
			LoadImage( "Shots\\DoubleLazer", 64 );							//DoubleLazer
			LoadImage( "Shots\\Star", 64 );							//Star
			LoadImage( "Shots\\Ion", 128 );											//Ion
			LoadImage( "Shots\\MassDriver", 128 );											//MassDriver
			LoadImage( "Shots\\EnergyWave", 128 );											//EnergyWave
			LoadImage( "Shots\\FlameWave", 128 );											//FlameWave
			LoadImage( "Shots\\Artillery", 128 );											//Artillery
			LoadImage( "Shots\\Acid", 128 );											//Acid
			LoadImage( "Shots\\ImpulseReactive", 64 );											//ImpulseReactive
			LoadImage( "Shots\\MLRSMissile", 64 );										//MLRSMissile Shot
			LoadImage( "Shots\\Flare", 64 );											//Flare
			LoadImage( "Shots\\NegativeEnergyFlare", 64 );											//NegativeEnergyFlare
			LoadImage( "Shots\\SmokeTrail", 64 );											//SmokeTrail
			LoadImage( "GalaxyView\\Planet", MAX_ONSCREEN_ALERTS );								//Planet
			LoadImage( "GalaxyView\\PlanetColorMask", MAX_ONSCREEN_ALERTS );
			LoadImage( "GalaxyView\\HomePlanet", 64 );
			LoadImage( "GalaxyView\\HomePlanetColorMask", 64 );
			LoadImage( "GalaxyView\\PlanetSmall", MAX_ONSCREEN_ALERTS );
			LoadImageWithBorder( "GalaxyView\\ShipIcon", MAX_ONSCREEN_ALERTS );					//Ship Icon
			LoadImageWithBorder( "GalaxyView\\WarpIcon", MAX_ONSCREEN_ALERTS );					//Warp Icon
			LoadImageWithBorder( "GalaxyView\\WarpAndShipIcon", MAX_ONSCREEN_ALERTS );			//Warp And Ship Icon
			LoadImageWithBorder( "GalaxyView\\StarshipIcon", MAX_ONSCREEN_ALERTS );				//Starship Icon
			LoadImage( "GalaxyView\\WarpAndStarshipIcon", MAX_ONSCREEN_ALERTS );				//Warp And Starship Icon
			LoadShipIcon( "GalaxyView\\AstroTrain", MAX_ONSCREEN_ALERTS );					//AstroTrain Icon
			LoadShipIcon( "GalaxyView\\Bomber", MAX_ONSCREEN_ALERTS );						//Bomber Icon
			LoadShipIcon( "GalaxyView\\Colony", 64 );										//Colony Icon
			LoadShipIcon( "GalaxyView\\Transport", 64 );									//Transport Icon
			LoadShipIcon( "GalaxyView\\Command", 64 );										//Command Icon
			LoadShipIcon( "GalaxyView\\CommandHome", 64 );									//Command Icon
			LoadShipIcon( "GalaxyView\\CommandCore", 64 );									//Command Icon
			LoadShipIcon( "GalaxyView\\AIHomeCommand", 64 );								//AI Command Icon
			LoadShipIcon( "GalaxyView\\Constructor", MAX_ONSCREEN_ALERTS );				//Constructor Icon
			LoadShipIcon( "GalaxyView\\Fabricator", MAX_ONSCREEN_ALERTS );				//Fabricator Icon
			LoadShipIcon( "GalaxyView\\MobileRepair", MAX_ONSCREEN_ALERTS );				//Mobile Repair
			LoadShipIcon( "GalaxyView\\SpaceTug", MAX_ONSCREEN_ALERTS );					//Space Tug
			LoadShipIcon( "GalaxyView\\ControlNode", MAX_ONSCREEN_ALERTS );					//Control Node
			LoadShipIcon( "GalaxyView\\Engineer", MAX_ONSCREEN_ALERTS );					//Engineer Icon
			LoadShipIcon( "GalaxyView\\Turret", MAX_ONSCREEN_ALERTS );						//Turret Icon
			LoadShipIcon( "GalaxyView\\SniperTurret", MAX_ONSCREEN_ALERTS );				//Sniper Turret Icon
			LoadShipIcon( "GalaxyView\\MissileTurret", MAX_ONSCREEN_ALERTS );				//Missile Turret Icon
			LoadShipIcon( "GalaxyView\\TractorBeamTurret", MAX_ONSCREEN_ALERTS );			//TractorBeam Turret Icon
			LoadShipIcon( "GalaxyView\\MLRSTurret", MAX_ONSCREEN_ALERTS );					//MLRS Turret Icon
			LoadShipIcon( "GalaxyView\\FlakTurret", MAX_ONSCREEN_ALERTS );					//Flak Turret Icon
			LoadShipIcon( "GalaxyView\\Dock", MAX_ONSCREEN_ALERTS );						//Dock Icon
			LoadShipIcon( "GalaxyView\\Fighter", MAX_ONSCREEN_ALERTS );					//Fighter Icon
			LoadShipIcon( "GalaxyView\\ForceField", MAX_ONSCREEN_ALERTS );					//Force Field Icon
			LoadShipIcon( "GalaxyView\\Fortress", 64 );										//Fortress Icon
			LoadShipIcon( "GalaxyView\\SuperFortress", 64 );								//Super Fortress Icon
			LoadShipIcon( "GalaxyView\\Avenger", 128 );										//Avenger Icon
			LoadShipIcon( "GalaxyView\\DataCenter", 64 );									//DataCenter Icon
			LoadShipIcon( "GalaxyView\\CaptiveSettle", MAX_ONSCREEN_ALERTS );				//Captive Settlement
			LoadShipIcon( "GalaxyView\\RebellingHumanColony", 64 );			//RebellingHumanColony Icon
			LoadShipIcon( "GalaxyView\\AITroop", MAX_ONSCREEN_ALERTS );					//AITroops
			LoadShipIcon( "GalaxyView\\AIBarracks", 64 );					//AIBarracks
			LoadShipIcon( "GalaxyView\\SpecialCommand", MAX_ONSCREEN_ALERTS );							//SpecialCommand
			LoadShipIcon( "GalaxyView\\AICoreElectric", 64 );				//AICoreElectricGuardPost
			LoadShipIcon( "GalaxyView\\AICoreLeech", 64 );					//AICoreGuardPost
			LoadShipIcon( "GalaxyView\\AICoreMissile", 64 );				//AICoreGuardPost
			LoadShipIcon( "GalaxyView\\AICoreNeinzulMelee", 64 );				//AICoreGuardPost
			LoadShipIcon( "GalaxyView\\AICoreNeinzulSpawner", 64 );				//AICoreGuardPost
			LoadShipIcon( "GalaxyView\\AICoreSentinel", 64 );				//AICoreGuardPost
			LoadShipIcon( "GalaxyView\\AICoreSpireShield", 64 );			//AICoreGuardPost
			LoadShipIcon( "GalaxyView\\AICoreZenithBombard", 64 );				//AICoreGuardPost
			LoadShipIcon( "GalaxyView\\AICoreZenithFortress", 64 );				//AICoreGuardPost
			LoadShipIcon( "GalaxyView\\AIArachnid", MAX_ONSCREEN_ALERTS );					//AIGuardPost
			LoadShipIcon( "GalaxyView\\AICommandShield", MAX_ONSCREEN_ALERTS );					//AIGuardPost
			LoadShipIcon( "GalaxyView\\AIMissile", MAX_ONSCREEN_ALERTS );					//AIGuardPost
			LoadShipIcon( "GalaxyView\\AIMLRS", MAX_ONSCREEN_ALERTS );					//AIGuardPost
			LoadShipIcon( "GalaxyView\\AIPassive", MAX_ONSCREEN_ALERTS );					//AIGuardPost
			LoadShipIcon( "GalaxyView\\AIShortRange", MAX_ONSCREEN_ALERTS );					//AIGuardPost
			LoadShipIcon( "GalaxyView\\AISpireShield", MAX_ONSCREEN_ALERTS );					//AIGuardPost
			LoadShipIcon( "GalaxyView\\AIWarpCounterattack", MAX_ONSCREEN_ALERTS );					//AIGuardPost
			LoadShipIcon( "GalaxyView\\TrainStation", MAX_ONSCREEN_ALERTS );					//Train Station Icon
			LoadShipIcon( "GalaxyView\\Missile", MAX_ONSCREEN_ALERTS );						//Missile Icon
			LoadShipIcon( "GalaxyView\\Resource", MAX_ONSCREEN_ALERTS );					//Resource Icon
			LoadShipIcon( "GalaxyView\\Energy", MAX_ONSCREEN_ALERTS );						//Energy Icon
			LoadShipIcon( "GalaxyView\\Manufactory", MAX_ONSCREEN_ALERTS );					//Manufactory Icon
			LoadShipIcon( "GalaxyView\\Crystal", MAX_ONSCREEN_ALERTS );						//Crystal Icon
			LoadShipIcon( "GalaxyView\\Scout", MAX_ONSCREEN_ALERTS );						//Scout Icon
			LoadShipIcon( "GalaxyView\\Science", MAX_ONSCREEN_ALERTS );					//Science Icon
			LoadShipIcon( "GalaxyView\\Sensor", MAX_ONSCREEN_ALERTS );						//Sensor Icon
			LoadShipIcon( "GalaxyView\\TachyonBeamEmitter", MAX_ONSCREEN_ALERTS );			//TachyonBeamEmitter Icon
			LoadShipIcon( "GalaxyView\\SpaceDock", 64 );									//Space Dock
			LoadShipIcon( "GalaxyView\\AdvancedFactory", 64 );								//Advanced Factory
			LoadShipIcon( "GalaxyView\\CommandPost", MAX_ONSCREEN_ALERTS );				//Command Post
			LoadShipIcon( "GalaxyView\\CounterNegative", MAX_ONSCREEN_ALERTS );				//CounterNegative
			LoadShipIcon( "GalaxyView\\CounterMissile", MAX_ONSCREEN_ALERTS );				//CounterMissile
			LoadShipIcon( "GalaxyView\\CounterSniper", MAX_ONSCREEN_ALERTS );				//CounterSniper
			LoadShipIcon( "GalaxyView\\Gate", MAX_ONSCREEN_ALERTS );						//Gate
			LoadShipIcon( "GalaxyView\\BomberStarship", MAX_ONSCREEN_ALERTS );				//BomberStarship
			LoadShipIcon( "GalaxyView\\MissileSilo", MAX_ONSCREEN_ALERTS );					//Missile Silo
			LoadShipIcon( "GalaxyView\\LMissile", MAX_ONSCREEN_ALERTS );					//Missile Silo L Icon
			LoadShipIcon( "GalaxyView\\StarDread", MAX_ONSCREEN_ALERTS );					//Dreadnought
			LoadShipIcon( "GalaxyView\\StarFlag", MAX_ONSCREEN_ALERTS );					//Flagship
			LoadShipIcon( "GalaxyView\\StarLight", MAX_ONSCREEN_ALERTS );				//Light Starship
			LoadShipIcon( "GalaxyView\\StarRaid", MAX_ONSCREEN_ALERTS );					//Raid Starship
			LoadShipIcon( "GalaxyView\\StarLeech", MAX_ONSCREEN_ALERTS );					//LeechStarship
			LoadShipIcon( "GalaxyView\\StarScout", MAX_ONSCREEN_ALERTS );					//ScoutStarship
			LoadShipIcon( "GalaxyView\\StarSpire", MAX_ONSCREEN_ALERTS );					//SpireStarship
			LoadShipIcon( "GalaxyView\\StarZinth", MAX_ONSCREEN_ALERTS );					//Zinth
			LoadShipIcon( "GalaxyView\\StarCore", MAX_ONSCREEN_ALERTS );					//CoreBattleCruiser
			LoadShipIcon( "GalaxyView\\LMissile", MAX_ONSCREEN_ALERTS );					//Missile
			LoadShipIcon( "GalaxyView\\Mine", 64 );											//Mine
			LoadShipIcon( "GalaxyView\\MineRemains", 64 );									//MineRemains
			LoadShipIcon( "GalaxyView\\TurretRemains", MAX_ONSCREEN_ALERTS );										//TurretRemains
			LoadShipIcon( "GalaxyView\\IonCannon", MAX_ONSCREEN_ALERTS );											//IonCannon
			LoadShipIcon( "GalaxyView\\ExoShield", MAX_ONSCREEN_ALERTS );											//ExoShield
			LoadShipIcon( "GalaxyView\\PlanetaryCloaker", MAX_ONSCREEN_ALERTS );									//PlanetaryCloaker
			LoadShipIcon( "GalaxyView\\AttritionEmitter", MAX_ONSCREEN_ALERTS );									//AttritionEmitter
			LoadShipIcon( "GalaxyView\\CounterSpy", MAX_ONSCREEN_ALERTS );							//Counter Spy
			LoadShipIcon( "GalaxyView\\Wormhole", MAX_ONSCREEN_ALERTS );											//Neutral Warp
			LoadShipIcon( "GalaxyView\\WormholeAI", MAX_ONSCREEN_ALERTS );											//Neutral Warp
			LoadShipIcon( "GalaxyView\\WormholeActive", MAX_ONSCREEN_ALERTS );										//Neutral Warp
			LoadShipIcon( "GalaxyView\\Cloaked", MAX_ONSCREEN_ALERTS );									//Cloaked
			LoadShipIcon( "GalaxyView\\MarauderBuzzBomb", MAX_ONSCREEN_ALERTS );									//BuzzBomb
			LoadShipIcon( "GalaxyView\\MarauderDaggerFrigate", MAX_ONSCREEN_ALERTS );									//DaggerFrigate
			LoadShipIcon( "GalaxyView\\ResistanceFighterBomber", MAX_ONSCREEN_ALERTS );						//ResistFighterBomber
			LoadShipIcon( "GalaxyView\\ResistanceFrigate", MAX_ONSCREEN_ALERTS );										//ResistFrigate
			LoadShipIcon( "GalaxyView\\Cockroach", MAX_ONSCREEN_ALERTS );										//Cockroach
			LoadShipIcon( "GalaxyView\\Parasite", MAX_ONSCREEN_ALERTS );										//Parasite
			LoadShipIcon( "GalaxyView\\Raider", MAX_ONSCREEN_ALERTS );										//Raider
			LoadShipIcon( "GalaxyView\\TeleportBattle", MAX_ONSCREEN_ALERTS );								//TeleportBattleStation
			LoadShipIcon( "GalaxyView\\TeleportRaider", MAX_ONSCREEN_ALERTS );										//TeleportRaider
			LoadShipIcon( "GalaxyView\\RapidFire", MAX_ONSCREEN_ALERTS );									//Autocannon Turret
			LoadShipIcon( "GalaxyView\\Autocannon", MAX_ONSCREEN_ALERTS );									//AutocannonMinipod Icon
			LoadShipIcon( "GalaxyView\\Sniper", MAX_ONSCREEN_ALERTS );										//Sniper
			LoadShipIcon( "GalaxyView\\Armor", MAX_ONSCREEN_ALERTS );										//Armor
			LoadShipIcon( "GalaxyView\\AntiArmor", MAX_ONSCREEN_ALERTS );									//AntiArmor
			LoadShipIcon( "GalaxyView\\MLRS", MAX_ONSCREEN_ALERTS );										//MLRS
			LoadShipIcon( "GalaxyView\\Tank", MAX_ONSCREEN_ALERTS );										//SpaceTank
			LoadShipIcon( "GalaxyView\\Raptor", MAX_ONSCREEN_ALERTS );									//Raptor
			LoadShipIcon( "GalaxyView\\Deflector", MAX_ONSCREEN_ALERTS );								//Deflector Icon
			LoadShipIcon( "GalaxyView\\Cutlass", MAX_ONSCREEN_ALERTS );									//VorticularCutlass
			LoadShipIcon( "GalaxyView\\Infiltrator", MAX_ONSCREEN_ALERTS );								//Infiltrator
			LoadShipIcon( "GalaxyView\\Spider", MAX_ONSCREEN_ALERTS );									//Spider Icon
			LoadShipIcon( "GalaxyView\\Plane", MAX_ONSCREEN_ALERTS );										//AstroPlane
			LoadShipIcon( "GalaxyView\\Shield", MAX_ONSCREEN_ALERTS );										//Shield
			LoadShipIcon( "GalaxyView\\BulletFighter", MAX_ONSCREEN_ALERTS );								//BulletproofFighter
			LoadShipIcon( "GalaxyView\\ElectricShuttle", MAX_ONSCREEN_ALERTS );							//ElectricShuttle
			LoadShipIcon( "GalaxyView\\LazerTurret", MAX_ONSCREEN_ALERTS );								//LazerTurret
			LoadShipIcon( "GalaxyView\\HeavyBeamTurret", MAX_ONSCREEN_ALERTS );							//HeavyBeamTurret
			LoadShipIcon( "GalaxyView\\GravitationalTurret", MAX_ONSCREEN_ALERTS );						//GravitationalTurret
			LoadShipIcon( "GalaxyView\\LightningTurret", MAX_ONSCREEN_ALERTS );							//LightningTurret
			LoadShipIcon( "GalaxyView\\EtherJet", MAX_ONSCREEN_ALERTS );									//EtherJet
			LoadShipIcon( "GalaxyView\\EyeBot", MAX_ONSCREEN_ALERTS );									//EyeBot Icon
			LoadShipIcon( "GalaxyView\\MicroFighter", MAX_ONSCREEN_ALERTS );								//MicroFighter
			LoadShipIcon( "GalaxyView\\Munitions", MAX_ONSCREEN_ALERTS );									//Munitions Icon
			LoadShipIcon( "GalaxyView\\VampireClaw", MAX_ONSCREEN_ALERTS );								//Vampire Claw Icon
			LoadShipIcon( "GalaxyView\\StarRiot", MAX_ONSCREEN_ALERTS );									//RiotControlStarshipI
			LoadShipIcon( "GalaxyView\\Module", MAX_ONSCREEN_ALERTS );										//Module Icon
			LoadImage( "GalaxyView\\EnergyCapsuleIcon", MAX_ONSCREEN_ALERTS );								//EnergyCapsule icon
			LoadImage( "GalaxyView\\CrystalDepositIcon", MAX_ONSCREEN_ALERTS );								//CrystalDeposit icon
			LoadImage( "GalaxyView\\BlackHole", 128 );						//BlackHole icon
			for ( int i = 1; i <= 8; i++ ) {
				LoadImage( "GalaxyView\\AsteroidBelt\\" + i, 128 );						//AsteroidBelt icon
			}
			for ( int i = 1; i <= 1; i++ ) {
				LoadImage( "GalaxyView\\InterstellarGas\\" + i, 128 );						//InterstellarGas icon
			}
			LoadShipIcon( "GalaxyView\\ZenithBombardment", MAX_ONSCREEN_ALERTS, 1 );								//Zenith Icon
			LoadShipIcon( "GalaxyView\\ZenithAutoBomb", MAX_ONSCREEN_ALERTS, 1 );								//Zenith Icon
			LoadShipIcon( "GalaxyView\\GrenadeLauncher", MAX_ONSCREEN_ALERTS, 1 );								//Zenith Icon
			LoadShipIcon( "GalaxyView\\ZenithElectricBomber", MAX_ONSCREEN_ALERTS, 1 );								//Zenith Icon
			LoadShipIcon( "GalaxyView\\SentinelFrigate", MAX_ONSCREEN_ALERTS, 1 );								//Zenith Icon
			LoadShipIcon( "GalaxyView\\ZenithMirror", MAX_ONSCREEN_ALERTS, 1 );								//Zenith Icon
			LoadShipIcon( "GalaxyView\\ZenithParalyzer", MAX_ONSCREEN_ALERTS, 1 );								//Zenith Icon
			LoadShipIcon( "GalaxyView\\ShieldBooster", MAX_ONSCREEN_ALERTS, 1 );								//Zenith Icon
			LoadShipIcon( "GalaxyView\\ZenithBeamFrigate", MAX_ONSCREEN_ALERTS, 1 );								//Zenith Icon
			LoadShipIcon( "GalaxyView\\ZenithChameleon", MAX_ONSCREEN_ALERTS, 1 );								//Zenith Icon
			LoadShipIcon( "GalaxyView\\ZenithPolarizer", MAX_ONSCREEN_ALERTS, 1 );								//Zenith Icon
			LoadShipIcon( "GalaxyView\\ZenithViralShredder", MAX_ONSCREEN_ALERTS, 1 );								//Zenith Icon
			LoadShipIcon( "GalaxyView\\ImpulseReactionEmitter", MAX_ONSCREEN_ALERTS, 1 );								//Zenith Icon
			LoadShipIcon( "GalaxyView\\AcidSprayer", MAX_ONSCREEN_ALERTS, 1 );								//Zenith Icon
			LoadShipIcon( "GalaxyView\\ArmoredGolem", 64, 1 );									//Zenith Icon
			LoadShipIcon( "GalaxyView\\ArtilleryGolem", 64, 1 );								//Zenith Icon
			LoadShipIcon( "GalaxyView\\BlackWidowGolem", 64, 1 );								//Zenith Icon
			LoadShipIcon( "GalaxyView\\RegeneratorGolem", 64, 1 );								//Zenith Icon
			LoadShipIcon( "GalaxyView\\CursedGolem", 64, 1 );									//Zenith Icon
			LoadShipIcon( "GalaxyView\\HiveGolem", 64, 1 );										//Zenith Icon
			LoadShipIcon( "GalaxyView\\Wasp", MAX_ONSCREEN_ALERTS, 1 );													//Zenith Icon
			LoadShipIcon( "GalaxyView\\BotnetGolem", 64, 1 );									//Zenith Icon
			LoadShipIcon( "GalaxyView\\DevourerGolem", 64, 1 );									//Zenith Icon
			LoadShipIcon( "GalaxyView\\MiningGolem", 64, 1 );									//Zenith Icon
			LoadShipIcon( "GalaxyView\\ZenithTradeShip", 64, 1 );								//Zenith Icon
			LoadShipIcon( "GalaxyView\\DysonSphereGolem", 64, 1 );														//Zenith Icon
			LoadShipIcon( "GalaxyView\\DysonGatling", MAX_ONSCREEN_ALERTS, 1 );													//Zenith Icon
			LoadShipIcon( "GalaxyView\\AlarmPost", MAX_ONSCREEN_ALERTS, 1 );													//Zenith Icon
			LoadShipIcon( "GalaxyView\\AlarmPostSpecialForces", MAX_ONSCREEN_ALERTS, 1 );										//Zenith Icon
			LoadShipIcon( "GalaxyView\\RaidEngine", 64, 1 );																	//Zenith Icon
			LoadShipIcon( "GalaxyView\\RadarJammer", MAX_ONSCREEN_ALERTS, 1 );													//Zenith Icon
			LoadShipIcon( "GalaxyView\\CloakerStarship", MAX_ONSCREEN_ALERTS, 1 );												//Zenith Icon
			LoadShipIcon( "GalaxyView\\WarbirdStarship", MAX_ONSCREEN_ALERTS, 1 );											//Zenith Icon
			LoadShipIcon( "GalaxyView\\BeamStarship", MAX_ONSCREEN_ALERTS, 1 );											//Zenith Icon
			LoadShipIcon( "GalaxyView\\SpeedBooster", MAX_ONSCREEN_ALERTS, 1 );											//Zenith Icon
			LoadShipIcon( "GalaxyView\\DecoyDrone", MAX_ONSCREEN_ALERTS, 1 );											//Zenith Icon
			LoadShipIcon( "GalaxyView\\Translocator", MAX_ONSCREEN_ALERTS, 1 );											//Zenith Icon
			LoadShipIcon( "GalaxyView\\MicroParasite", MAX_ONSCREEN_ALERTS, 1 );											//Zenith Icon
			LoadShipIcon( "GalaxyView\\ZenithSpaceTimeManipulator", MAX_ONSCREEN_ALERTS, 1 );											//Zenith Icon
			LoadShipIcon( "GalaxyView\\PlanetaryShield", MAX_ONSCREEN_ALERTS, 1 );											//Zenith Icon
			LoadShipIcon( "GalaxyView\\InterplanetaryMunitionsBooster", MAX_ONSCREEN_ALERTS, 1 );											//Zenith Icon
			LoadShipIcon( "GalaxyView\\BlackHoleMachine", MAX_ONSCREEN_ALERTS, 1 );											//Zenith Icon
			LoadShipIcon( "GalaxyView\\GravityDrillStation", 64, 1 );														//Zenith Icon
			LoadShipIcon( "GalaxyView\\DistributionNode", MAX_ONSCREEN_ALERTS, 1 );														//Zenith Icon
			LoadShipIcon( "GalaxyView\\ZenithReserveShips", MAX_ONSCREEN_ALERTS, 1 );														//Zenith Icon
			LoadShipIcon( "GalaxyView\\SubroutineAvatar", MAX_ONSCREEN_ALERTS, 2 );						//SubroutineAvatar Icon
			LoadShipIcon( "GalaxyView\\SubroutineFacility", MAX_ONSCREEN_ALERTS, 2 );						//Facility Subroutine Icon
			LoadShipIcon( "GalaxyView\\YounglingCommando", MAX_ONSCREEN_ALERTS, 2 );						//YounglingCommando Icon
			LoadShipIcon( "GalaxyView\\YounglingTiger", MAX_ONSCREEN_ALERTS, 2 );						//YounglingTiger Icon
			LoadShipIcon( "GalaxyView\\YounglingVulture", MAX_ONSCREEN_ALERTS, 2 );						//YounglingVulture Icon
			LoadShipIcon( "GalaxyView\\YounglingWeasel", MAX_ONSCREEN_ALERTS, 2 );						//YounglingWeasel Icon
			LoadShipIcon( "GalaxyView\\YounglingMimic", MAX_ONSCREEN_ALERTS, 2 );						//YounglingMimic Icon
			LoadShipIcon( "GalaxyView\\NeinzulEnclave", MAX_ONSCREEN_ALERTS, 2 );							//NeinzulEnclaveStarship
			LoadShipIcon( "GalaxyView\\NeinzulRChamber", MAX_ONSCREEN_ALERTS, 2 );						//NeinzulRChamber
			LoadShipIcon( "GalaxyView\\NeinzulNest", MAX_ONSCREEN_ALERTS, 2 );						//NeinzulNest
			LoadShipIcon( "GalaxyView\\NeinzulCluster", MAX_ONSCREEN_ALERTS, 2 );						//NeinzulCluster
			LoadShipIcon( "GalaxyView\\NeinzulBomberCluster", MAX_ONSCREEN_ALERTS, 2 );						//NeinzulBomberCluster
			LoadShipIcon( "GalaxyView\\NeinzulSilo", MAX_ONSCREEN_ALERTS, 2 );						//NeinzulSilo
			LoadShipIcon( "GalaxyView\\NeinzulViralSwarmer", MAX_ONSCREEN_ALERTS, 2 );						//NeinzulViralSwarmer
			LoadShipIcon( "GalaxyView\\NeinzulBomber", MAX_ONSCREEN_ALERTS, 2 );						//NeinzulBomber
			LoadImage( "Knowledge", MAX_ONSCREEN_ALERTS );										//Knowledge
			LoadImage( "KnowledgeSmall", MAX_ONSCREEN_ALERTS );									//KnowledgeSmall
			LoadImage( "Metal", MAX_ONSCREEN_ALERTS);											//Metal
			LoadImage( "MetalSmall", MAX_ONSCREEN_ALERTS );										//MetalSmall
			LoadImage( "AILevelSmall", MAX_ONSCREEN_ALERTS );									//AILevelSmall
			LoadImage( "CrystalSmall", MAX_ONSCREEN_ALERTS );									//CrystalSmall
			LoadImage( "GiveButton", 64 );											//GiveButton
			LoadImage( "MapButton", MAX_ONSCREEN_ALERTS );															//MapButton
			LoadImage( "MiniMapPlus", MAX_ONSCREEN_ALERTS	);														//MiniMapPlus
			LoadImage( "MiniMapMinus", MAX_ONSCREEN_ALERTS	);														//MiniMapMinus
			LoadImage( "ButtonUnload", 64 );														//ButtonUnload
			LoadImage( "BuyQueueOnce", 64 );											//BuyQueueOnce
			LoadImage( "BuyQueueRepeat", 64 );											//BuyQueueRepeat
			LoadImage( "BuyQueuePlay", 64 );											//BuyQueuePlay
			LoadImage( "BuyQueuePause", 64 );											//BuyQueuePause
			LoadImage( "BuyQueueReset", 64 );											//BuyQueueReset
			LoadImage( "MiniMap", 256 );												//MiniMap
			LoadImage( "MiniMapx2", 256 );												//MiniMapx2
			LoadImage( "MiniMapx3", 512 );												//MiniMapx3
			LoadImage( "MiniMapArrow", 16 );											//MiniMapArrow
			LoadImage( "MiniMapBlip", 8 );												//MiniMapBlip
			LoadImage( "MiniMapBlipMetal", 8 );											//MiniMapBlipMetal
			LoadImage( "MiniMapBlipCrystal", 8 );										//MiniMapBlipCrystal
			LoadImage( "MiniMapFlare", 8 );												//MiniMapFlare
			LoadImage( "MiniMapFlareBorder", 16 );										//MiniMapFlareBorder
			LoadImage( "MiniMapWormhole", 16 );										//MiniMapWormhole
			LoadImage( "MiniMapWormholeActive", 16 );									//MiniMapWormholeActive
			LoadImage( "Energy1", MAX_ONSCREEN_ALERTS );																//Energy1
			LoadImage( "Energy2", MAX_ONSCREEN_ALERTS );																//Energy2
			LoadImage( "Energy3", MAX_ONSCREEN_ALERTS );																//Energy3
			LoadImage( "AttackedCommandStationButton", 64 );							//AttackedCommandStationButton
			LoadImage( "ButtonPauseAll", 64 );											//ButtonPauseAll
			LoadImage( "ButtonMoveGroup", 64 );											//ButtonMoveGroup
			LoadImage( "ButtonMoveLone", 64 );											//ButtonMoveLone
			LoadImage( "ButtonColony", 64 );											//ButtonColony
			LoadImage( "ButtonCommand", 64 );											//ButtonCommand
			LoadImage( "ButtonEngineer", 64 );											//ButtonEngineer
			LoadImage( "ButtonMobileBuilder", 64 );										//ButtonMobileBuilder
			LoadImage( "ButtonScience", 64 );											//ButtonScience
			LoadImage( "ButtonSpaceDock", 64 );											//ButtonSpaceDock
			LoadImage( "ButtonManufactory", 64 );										//ButtonManufactory
			LoadImage( "ButtonReactors", 64 );											//ButtonReactors
			LoadImage( "ButtonLowPower", 64 );											//ButtonLowPower
			LoadImage( "ButtonScouts", 64 );											//ButtonScouts
			LoadImage( "ButtonStarshipConstructor", 64 );								//ButtonStarshipConstructor
			LoadImage( "ButtonSelected", 64 );											//ButtonSelected
			LoadImage( "ButtonBuyBlank", 64 );											//ButtonBuyBlank
			LoadImage( "ButtonPanelConnector", 64 );									//ButtonPanelConnector
			LoadImage( "ButtonPanelLeft", 64 );											//ButtonPanelLeft
			LoadImage( "ButtonPanelCenter", 64 );										//ButtonPanelCenter
			LoadImage( "ButtonPanelRight", 64 );										//ButtonPanelRight
			LoadImage( "ResourcePanelLeft", 64 );										//ResourcePanelLeft
			LoadImage( "ResourcePanelCenter", 64 );										//ResourcePanelCenter
			LoadImage( "ResourcePanelRight", 64 );										//ResourcePanelRight
			LoadImage( "ButtonSmallPanelTop", MAX_ONSCREEN_ALERTS );													//ButtonSmallPanelTop
			LoadImage( "ButtonSmallPanelCenter", MAX_ONSCREEN_ALERTS );												//ButtonSmallPanelCenter
			LoadImage( "ButtonSmallPanelBottom", MAX_ONSCREEN_ALERTS );												//ButtonSmallPanelBottom
			LoadImage( "MissionBox", 128 );												//MissionBox
			LoadImage( "ButtonFlare", MAX_ONSCREEN_ALERTS );															//ButtonFlare
			LoadImage( "ButtonFlareGalaxy", MAX_ONSCREEN_ALERTS );						//ButtonFlareGalaxy
			LoadImage( "ButtonDisplayGalaxy", MAX_ONSCREEN_ALERTS );					//ButtonDisplayGalaxy
			LoadImage( "ButtonGalaxyBlank", MAX_ONSCREEN_ALERTS );						//ButtonGalaxyBlank
			LoadImage( "ButtonDisplayMinimap", MAX_ONSCREEN_ALERTS );					//ButtonDisplayMinimap
			LoadImage( "ButtonFindGalaxy", MAX_ONSCREEN_ALERTS );						//ButtonFindGalaxy
			LoadImage( "ButtonNotesGalaxy", MAX_ONSCREEN_ALERTS );						//ButtonNotesGalaxy
			LoadImage( "ButtonTotalsGalaxy", MAX_ONSCREEN_ALERTS );						//ButtonTotalsGalaxy
			LoadImage( "ButtonCombatNormal", MAX_ONSCREEN_ALERTS );						//ButtonCombatNormal
			LoadImage( "ButtonCombatDangerous", MAX_ONSCREEN_ALERTS );					//ButtonCombatDangerous
			LoadImage( "ButtonMessage", MAX_ONSCREEN_ALERTS );															//ButtonMessage
			LoadImage( "ButtonMessageFlash", MAX_ONSCREEN_ALERTS );													//ButtonMessageFlash
			LoadImage( "ButtonMessageGalaxy", MAX_ONSCREEN_ALERTS );													//ButtonMessageGalaxy
			LoadImage( "ButtonMessageGalaxyFlash", MAX_ONSCREEN_ALERTS );												//ButtonMessageGalaxyFlash
			LoadImage( "PlayerAlly", 16 );												//PlayerAlly
			LoadImage( "PlayerAllyBorder", 16 );										//PlayerAllyBorder
			LoadImage( "PlayerEnemy", 16 );												//PlayerEnemy
			LoadImage( "PlayerEnemyBorder", 16 );										//PlayerEnemyBorder
			LoadImage( "PlayerMe", 16 );												//PlayerMe
			LoadImage( "PlayerMeBorder", 16 );											//PlayerMeBorder
			LoadImage( "FlareTiny", MAX_ONSCREEN_ALERTS );																//FlareTiny
			LoadImage( "Resources\\Flare\\1", 64 );								//Flare1
			LoadImage( "Resources\\Flare\\2", 64 );								//Flare2
			LoadImage( "Resources\\Flare\\3", 64 );								//Flare3
			LoadImage( "Resources\\Flare\\4", 64 );								//Flare4
			LoadImage( "Line", 1 );														//Line
			LoadImage( "LineFuzzy", 4 );												//LineFuzzy
			LoadImage( "LineFuzzySmall", 2 );											//LineFuzzySmall
			LoadImage( "ZenmevelLogo", 512 );												//ZenmevelLogo
			TryLoadImageFromBase( "VendorLogo", 256 );									//VendorLogo
			LoadImage( "MarkI", 8 );													//MarkI
			LoadImage( "MarkII", 8 );													//MarkII
			LoadImage( "MarkIII", 8 );													//MarkIII
			LoadImage( "MarkIV", 8 );													//MarkIV
			LoadImage( "MarkV", 8 );													//MarkV
			LoadImage( "GroupSize1", 8 );												//GroupSize1
			LoadImage( "GroupSize2", 8 );												//GroupSize2
			LoadImage( "GroupSize3", 8 );												//GroupSize3
			LoadImage( "GroupSize4", 8 );												//GroupSize4
			LoadImage( "GroupSize5", 8 );												//GroupSize5
			LoadImage( "ControlGroup0", MAX_ONSCREEN_ALERTS );														//ControlGroup0
			LoadImage( "ControlGroup1", MAX_ONSCREEN_ALERTS );														//ControlGroup1
			LoadImage( "ControlGroup2", MAX_ONSCREEN_ALERTS );														//ControlGroup2
			LoadImage( "ControlGroup3", MAX_ONSCREEN_ALERTS );														//ControlGroup3
			LoadImage( "ControlGroup4", MAX_ONSCREEN_ALERTS );														//ControlGroup4
			LoadImage( "ControlGroup5", MAX_ONSCREEN_ALERTS );														//ControlGroup5
			LoadImage( "ControlGroup6", MAX_ONSCREEN_ALERTS );														//ControlGroup6
			LoadImage( "ControlGroup7", MAX_ONSCREEN_ALERTS );														//ControlGroup7
			LoadImage( "ControlGroup8", MAX_ONSCREEN_ALERTS );														//ControlGroup8
			LoadImage( "ControlGroup9", MAX_ONSCREEN_ALERTS );														//ControlGroup9
			LoadImage( "ControlGroup0Icon", MAX_ONSCREEN_ALERTS );													//ControlGroup0Icon
			LoadImage( "ControlGroup1Icon", MAX_ONSCREEN_ALERTS );													//ControlGroup1Icon
			LoadImage( "ControlGroup2Icon", MAX_ONSCREEN_ALERTS );													//ControlGroup2Icon
			LoadImage( "ControlGroup3Icon", MAX_ONSCREEN_ALERTS );													//ControlGroup3Icon
			LoadImage( "ControlGroup4Icon", MAX_ONSCREEN_ALERTS );													//ControlGroup4Icon
			LoadImage( "ControlGroup5Icon", MAX_ONSCREEN_ALERTS );													//ControlGroup5Icon
			LoadImage( "ControlGroup6Icon", MAX_ONSCREEN_ALERTS );													//ControlGroup6Icon
			LoadImage( "ControlGroup7Icon", MAX_ONSCREEN_ALERTS );													//ControlGroup7Icon
			LoadImage( "ControlGroup8Icon", MAX_ONSCREEN_ALERTS );													//ControlGroup8Icon
			LoadImage( "ControlGroup9Icon", MAX_ONSCREEN_ALERTS );													//ControlGroup9Icon
			LoadImage( "ControlGroupIcon0Border", MAX_ONSCREEN_ALERTS );											//ControlGroupIcon0Border
			LoadImage( "ControlGroupIcon1Border", MAX_ONSCREEN_ALERTS );											//ControlGroupIcon1Border
			LoadImage( "ControlGroupIcon2Border", MAX_ONSCREEN_ALERTS );											//ControlGroupIcon2Border
			LoadImage( "ControlGroupIcon3Border", MAX_ONSCREEN_ALERTS );											//ControlGroupIcon3Border
			LoadImage( "ControlGroupIcon4Border", MAX_ONSCREEN_ALERTS );											//ControlGroupIcon4Border
			LoadImage( "ControlGroupIcon5Border", MAX_ONSCREEN_ALERTS );											//ControlGroupIcon5Border
			LoadImage( "ControlGroupIcon6Border", MAX_ONSCREEN_ALERTS );											//ControlGroupIcon6Border
			LoadImage( "ControlGroupIcon7Border", MAX_ONSCREEN_ALERTS );											//ControlGroupIcon7Border
			LoadImage( "ControlGroupIcon8Border", MAX_ONSCREEN_ALERTS );											//ControlGroupIcon8Border
			LoadImage( "ControlGroupIcon9Border", MAX_ONSCREEN_ALERTS );											//ControlGroupIcon9Border
			LoadImage( "PlanetarySummary\\BorderN", MAX_ONSCREEN_ALERTS );											//Planetary Summary Border North
			LoadImage( "PlanetarySummary\\BorderS", MAX_ONSCREEN_ALERTS );											//Planetary Summary Border South
			LoadImage( "PlanetarySummary\\BorderE", MAX_ONSCREEN_ALERTS );											//Planetary Summary Border East
			LoadImage( "PlanetarySummary\\BorderW", MAX_ONSCREEN_ALERTS );											//Planetary Summary Border West
			LoadImage( "PlanetarySummary\\CornerNE", MAX_ONSCREEN_ALERTS );											//Planetary Summary Corner North East
			LoadImage( "PlanetarySummary\\CornerNW", MAX_ONSCREEN_ALERTS );											//Planetary Summary Corner North West
			LoadImage( "PlanetarySummary\\CornerSE", MAX_ONSCREEN_ALERTS );											//Planetary Summary Corner South East
			LoadImage( "PlanetarySummary\\CornerSW", MAX_ONSCREEN_ALERTS );											//Planetary Summary Corner South West
			LoadImage( "PlanetarySummary\\Inner", MAX_ONSCREEN_ALERTS );											//Planetary Summary Inner
			LoadImage( "PlanetarySummary\\InnerFixedMilitary", MAX_ONSCREEN_ALERTS );	//Planetary Summary Center Fixed Military
			LoadImage( "PlanetarySummary\\InnerFixedNonMilitary", MAX_ONSCREEN_ALERTS );//Planetary Summary Center Fixed NonMilitary
			LoadImage( "PlanetarySummary\\InnerMobileMilitary", MAX_ONSCREEN_ALERTS );	//Planetary Summary Center Mobile Military
			LoadImage( "PlanetarySummary\\InnerMobileNonMilitary", MAX_ONSCREEN_ALERTS );//Planetary Summary Center Mobile NonMilitary
			LoadImage( "PlanetarySummary\\InnerFixedMilitary2", MAX_ONSCREEN_ALERTS );	//Planetary Summary Center Fixed Military
			LoadImage( "PlanetarySummary\\InnerFixedNonMilitary2", MAX_ONSCREEN_ALERTS );//Planetary Summary Center Fixed NonMilitary
			LoadImage( "PlanetarySummary\\InnerMobileMilitary2", MAX_ONSCREEN_ALERTS );	//Planetary Summary Center Mobile Military
			LoadImage( "PlanetarySummary\\InnerMobileNonMilitary2", MAX_ONSCREEN_ALERTS );//Planetary Summary Center Mobile NonMilitary
			LoadImage( "Buy\\Animation\\1", 64 );									//Buy animation
			LoadImage( "Buy\\Animation\\2", 64 );									//Buy animation
			LoadImage( "Buy\\Animation\\3", 64 );									//Buy animation
			LoadImage( "Buy\\Queue", 64 );											//Queued Buy animation
			LoadImage( "Tech\\Animation\\1", 64 );									//Research in animation
			LoadImage( "Tech\\Animation\\2", 64 );									//Research in animation
			LoadImage( "Tech\\Animation\\3", 64 );									//Research in animation
			LoadImage( "Tech\\Check", 64 );											//Research is done
			LoadImage( "Tech\\Blank", 64 );											//Research not available
			LoadImage( "Tech\\UnlockSensor", 64 );									//SensorUnlock
			LoadImage( "Tech\\UnlockDecloaker", 64 );
			LoadImage( "Tech\\UnlockEngineerDroneII", 64 );
			LoadImage( "Tech\\UnlockEngineerDroneIII", 64 );
			LoadImage( "Tech\\UnlockTachyonBeamEmitter", 64 );						//TachyonBeamEmitterUnlock
			LoadImage( "Tech\\UnlockStealthTachyonBeamEmitter", 64 );
			LoadImage( "Tech\\UnlockMetalHarvesterII", 64 );						//MetalHarvesterIIUnlock
			LoadImage( "Tech\\UnlockCrystalHarvesterII", 64 );						//CrystalHarvesterIIUnlock
			LoadImage( "Tech\\UnlockOrbitalCommandStationII", 64 );					//OrbitalCommandStationIIUnlock
			LoadImage( "Tech\\UnlockOrbitalCommandStationIII", 64 );				//OrbitalCommandStationIIIUnlock
			LoadImage( "Tech\\UnlockOrbitalCommandStationWarpJammer", 64 );			//OrbitalCommandStationWarpJammerUnlock
			LoadImage( "Tech\\UnlockMissileShipII", 64 );							//MissileShipIIUnlock
			LoadImage( "Tech\\UnlockCruiser", 64 );									//CruiserUnlock
			LoadImage( "Tech\\UnlockBomberII", 64 );								//BomberIIUnlock
			LoadImage( "Tech\\UnlockBomberIII", 64 );								//BomberIIIUnlock
			LoadImage( "Tech\\UnlockFortress", 64 );								//FortressUnlock
			LoadImage( "Tech\\UnlockFortressII", 64 );								//FortressIIUnlock
			LoadImage( "Tech\\UnlockFlyingFortress", 64 );							//FlyingFortressUnlock
			LoadImage( "Tech\\UnlockSpiderTurret", 64 );							//SpiderTurretUnlock
			LoadImage( "Tech\\UnlockTurretII", 64 );								//TurretIIUnlock
			LoadImage( "Tech\\UnlockTurretIII", 64 );								//TurretIIIUnlock
			LoadImage( "Tech\\UnlockMissileTurret", 64 );							//MissileTurretUnlock
			LoadImage( "Tech\\UnlockMissileTurretII", 64 );							//MissileTurretIIUnlock
			LoadImage( "Tech\\UnlockMissileTurretIII", 64 );						//MissileTurretIIIUnlock
			LoadImage( "Tech\\UnlockMLRSTurretII", 64 );							//MLRSTurretIIUnlock
			LoadImage( "Tech\\UnlockMLRSTurretIII", 64 );							//MLRSTurretIIIUnlock
			LoadImage( "Tech\\UnlockFlakTurret", 64 );								//FlakTurretUnlock
			LoadImage( "Tech\\UnlockFlakTurretII", 64 );							//FlakTurretIIUnlock
			LoadImage( "Tech\\UnlockFlakTurretIII", 64 );							//FlakTurretIIIUnlock
			LoadImage( "Tech\\UnlockLazerTurret", 64 );								//LazerTurretUnlock
			LoadImage( "Tech\\UnlockLazerTurretII", 64 );							//LazerTurretIIUnlock
			LoadImage( "Tech\\UnlockLazerTurretIII", 64 );							//LazerTurretIIIUnlock
			LoadImage( "Tech\\UnlockHeavyBeamTurret", 64 );							//HeavyBeamTurretUnlock
			LoadImage( "Tech\\UnlockHeavyBeamTurretII", 64 );						//HeavyBeamTurretIIUnlock
			LoadImage( "Tech\\UnlockHeavyBeamTurretIII", 64 );						//HeavyBeamTurretIIIUnlock
			LoadImage( "Tech\\UnlockHeavyBeamTurretIV", 64 );						//HeavyBeamTurretIVUnlock
			LoadImage( "Tech\\UnlockLightningTurret", 64 );							//LightningTurretUnlock
			LoadImage( "Tech\\UnlockLightningTurretII", 64 );						//LightningTurretIIUnlock
			LoadImage( "Tech\\UnlockLightningTurretIII", 64 );						//LightningTurretIIIUnlock
			LoadImage( "Tech\\UnlockGravitationalTurret", 64 );						//GravitationalTurretUnlock
			LoadImage( "Tech\\UnlockGravitationalTurretII", 64 );					//GravitationalTurretIIUnlock
			LoadImage( "Tech\\UnlockGravitationalTurretIII", 64 );					//GravitationalTurretIIIUnlock
			LoadImage( "Tech\\UnlockRaiderII", 64 );								//RaiderIIUnlock
			LoadImage( "Tech\\UnlockRaiderIII", 64 );								//RaiderIIIUnlock
			LoadImage( "Tech\\UnlockTractorBeamTurret", 64 );						//TractorBeamTurretUnlock
			LoadImage( "Tech\\UnlockTractorBeamTurretII", 64 );						//TractorBeamTurretIIUnlock
			LoadImage( "Tech\\UnlockTractorBeamTurretIII", 64 );					//TractorBeamTurretIIIUnlock
			LoadImage( "Tech\\UnlockMobileRepairStation", 64 );						//MobileRepairStationUnlock
			LoadImage( "Tech\\UnlockCounterNegativeEnergyTurret", 64 );				//CounterNegativeEnergyTurretUnlock
			LoadImage( "Tech\\UnlockCounterMissileTurret", 64 );					//CounterMissileTurretUnlock
			LoadImage( "Tech\\UnlockForceFieldGenerator", 64 );						//ForceFieldUnlock
			LoadImage( "Tech\\UnlockMobileForceFieldGenerator", 64 );				//MobileForceFieldUnlock
			LoadImage( "Tech\\UnlockArmoredScout", 64 );							//ArmoredScoutUnlock
			LoadImage( "Tech\\UnlockStealthScout", 64 );							//StealthScoutUnlock
			LoadImage( "Tech\\UnlockParasiteII", 64 );								//ParasiteIIUnlock
			LoadImage( "Tech\\UnlockParasiteIII", 64 );								//ParasiteIIIUnlock
			LoadImage( "Tech\\UnlockSniperII", 64 );								//SniperIIUnlock
			LoadImage( "Tech\\UnlockSniperIII", 64 );								//SniperIIIUnlock
			LoadImage( "Tech\\UnlockLazerGatlingII", 64 );							//LazerGatlingIIUnlock
			LoadImage( "Tech\\UnlockLazerGatlingIII", 64 );							//LazerGatlingIIIUnlock
			LoadImage( "Tech\\UnlockDeflectorDroneII", 64 );						//DeflectorDroneIIUnlock
			LoadImage( "Tech\\UnlockDeflectorDroneIII", 64 );						//DeflectorDroneIIIUnlock
			LoadImage( "Tech\\UnlockSpaceTankII", 64 );								//SpaceTankIIUnlock
			LoadImage( "Tech\\UnlockSpaceTankIII", 64 );							//SpaceTankIIIUnlock
			LoadImage( "Tech\\UnlockVorticularCutlassII", 64 );						//VorticularCutlassIIUnlock
			LoadImage( "Tech\\UnlockVorticularCutlassIII", 64 );					//VorticularCutlassIIIUnlock
			LoadImage( "Tech\\UnlockInfiltratorII", 64 );							//InfiltratorIIUnlock
			LoadImage( "Tech\\UnlockInfiltratorIII", 64 );							//InfiltratorIIIUnlock
			LoadImage( "Tech\\UnlockSpiderII", 64 );								//SpiderIIUnlock
			LoadImage( "Tech\\UnlockSpiderIII", 64 );								//SpiderIIIUnlock
			LoadImage( "Tech\\UnlockZinthStarship", 64 );							//ZinthUnlock
			LoadImage( "Tech\\UnlockTransportShipII", 64 );							//TransportShipIIUnlock
			LoadImage( "Tech\\UnlockRaidStarship", 64 );							//RaidStarshipUnlock
			LoadImage( "Tech\\UnlockRaidStarshipII", 64 );							//RaidStarshipIIUnlock
			LoadImage( "Tech\\UnlockRaidStarshipIII", 64 );							//RaidStarshipIIIUnlock
			LoadImage( "Tech\\UnlockLeechStarship", 64 );							//LeechStarshipUnlock
			LoadImage( "Tech\\UnlockLeechStarshipII", 64 );							//LeechStarshipIIUnlock
			LoadImage( "Tech\\UnlockLeechStarshipIII", 64 );						//LeechStarshipIIIUnlock
			LoadImage( "Tech\\UnlockScoutStarshipII", 64 );							//ScoutStarshipIIUnlock
			LoadImage( "Tech\\UnlockFlagship", 64 );								//FlagshipIUnlock
			LoadImage( "Tech\\UnlockSpireStarship", 64 );							//FlagshipIIIUnlock
			LoadImage( "Tech\\UnlockDreadnought", 64 );								//DreadnoughtIUnlock
			LoadImage( "Tech\\UnlockDreadnoughtII", 64 );							//DreadnoughtIIUnlock
			LoadImage( "Tech\\UnlockDreadnoughtIII", 64 );							//DreadnoughtIIIUnlock
			LoadImage( "Tech\\UnlockFighterII", 64 );								//FighterIIUnlock
			LoadImage( "Tech\\UnlockFighterIII", 64 );								//FighterIIIUnlock
			LoadImage( "Tech\\UnlockArmorShipII", 64 );								//ArmorAssailantIIUnlock
			LoadImage( "Tech\\UnlockArmorShipIII", 64 );							//ArmorAssailantIIIUnlock
			LoadImage( "Tech\\UnlockAntiArmorShipII", 64 );							//AntiArmorShipIIUnlock
			LoadImage( "Tech\\UnlockAntiArmorShipIII", 64 );						//AntiArmorShipIIIUnlock
			LoadImage( "Tech\\UnlockMLRSII", 64 );									//MLRSIIUnlock
			LoadImage( "Tech\\UnlockMLRSIII", 64 );									//MLRSIIIUnlock
			LoadImage( "Tech\\UnlockRaptorII", 64 );								//RaptorIIUnlock
			LoadImage( "Tech\\UnlockRaptorIII", 64 );								//RaptorIIIUnlock
			LoadImage( "Tech\\UnlockAutocannonMinipodII", 64 );						//AutocannonMinipodIIUnlock
			LoadImage( "Tech\\UnlockAutocannonMinipodIII", 64 );					//AutocannonMinipodIIIUnlock
			LoadImage( "Tech\\UnlockShieldBearerII", 64 );							//ShieldBearerIIUnlock
			LoadImage( "Tech\\UnlockShieldBearerIII", 64 );							//ShieldBearerIIIUnlock
			LoadImage( "Tech\\UnlockSpacePlaneII", 64 );							//SpacePlaneIIUnlock
			LoadImage( "Tech\\UnlockSpacePlaneIII", 64 );							//SpacePlaneIIIUnlock
			LoadImage( "Tech\\UnlockTeleportRaiderII", 64 );						//TeleportRaiderIIUnlock
			LoadImage( "Tech\\UnlockTeleportRaiderIII", 64 );						//TeleportRaiderIIIUnlock
			LoadImage( "Tech\\UnlockTeleportBattleStationII", 64 );					//TeleportBattleStationIIUnlock
			LoadImage( "Tech\\UnlockTeleportBattleStationIII", 64 );				//TeleportBattleStationIIIUnlock
			LoadImage( "Tech\\UnlockBulletproofFighterII", 64 );					//BulletproofFighterIIUnlock
			LoadImage( "Tech\\UnlockBulletproofFighterIII", 64 );					//BulletproofFighterIIIUnlock
			LoadImage( "Tech\\UnlockElectricShuttleII", 64 );						//ElectricShuttleIIUnlock
			LoadImage( "Tech\\UnlockElectricShuttleIII", 64 );						//ElectricShuttleIIIUnlock
			LoadImage( "Tech\\UnlockEtherJetII", 64 );								//EtherJetIIUnlock
			LoadImage( "Tech\\UnlockEtherJetIII", 64 );								//EtherJetIIIUnlock
			LoadImage( "Tech\\UnlockEyeBotII", 64 );								//EyeBotIIUnlock
			LoadImage( "Tech\\UnlockEyeBotIII", 64 );								//EyeBotIIIUnlock
			LoadImage( "Tech\\UnlockHarvesterExoShield", 64 );						//HarvesterExoShieldUnlock
			LoadImage( "Tech\\UnlockMicroFighterII", 64 );							//MicroFighterIIUnlock
			LoadImage( "Tech\\UnlockMicroFighterIII", 64 );							//MicroFighterIIIUnlock
			LoadImage( "Tech\\UnlockMunitionsBoosterII", 64 );						//MunitionsBoosterIIUnlock
			LoadImage( "Tech\\UnlockMunitionsBoosterIII", 64 );						//MunitionsBoosterIIIUnlock
			LoadImage( "Tech\\UnlockVampireClawII", 64 );							//VampireClawIIUnlock
			LoadImage( "Tech\\UnlockVampireClawIII", 64 );							//VampireClawIIIUnlock
			LoadImage( "Tech\\UnlockCommandPost", 64 );								//CommandPostUnlock
			LoadImage( "Tech\\UnlockControlNode", 64 );								//ControlNodeUnlock
			LoadImage( "Tech\\UnlockRiotControlStarshipI", 64 );					//RiotControlStarshipIUnlock
			LoadImage( "Tech\\UnlockRiotControlStarshipII", 64 );					//RiotControlStarshipIIUnlock
			LoadImage( "Tech\\UnlockRiotControlStarshipIII", 64 );					//RiotControlStarshipIIIUnlock
			LoadImage( "Tech\\UnlockZenithBombardmentII", 64, 1 );							//ZenithBombardmentIIUnlock
			LoadImage( "Tech\\UnlockZenithBombardmentIII", 64, 1 );							//ZenithBombardmentIIIUnlock
			LoadImage( "Tech\\UnlockZenithAutoBombII", 64, 1 );								//ZenithAutoBombIIUnlock
			LoadImage( "Tech\\UnlockZenithAutoBombIII", 64, 1 );							//ZenithAutoBombIIIUnlock
			LoadImage( "Tech\\UnlockGrenadeLauncherII", 64, 1 );							//GrenadeLauncherIIUnlock
			LoadImage( "Tech\\UnlockGrenadeLauncherIII", 64, 1 );							//GrenadeLauncherIIIUnlock
			LoadImage( "Tech\\UnlockZenithElectricBomberII", 64, 1 );						//ZenithElectricBomberIIUnlock
			LoadImage( "Tech\\UnlockZenithElectricBomberIII", 64, 1 );						//ZenithElectricBomberIIIUnlock
			LoadImage( "Tech\\UnlockSentinelFrigateII", 64, 1 );					//SentinelFrigateIIUnlock
			LoadImage( "Tech\\UnlockSentinelFrigateIII", 64, 1 );					//SentinelFrigateIIIUnlock
			LoadImage( "Tech\\UnlockZenithMirrorII", 64, 1 );								//ZenithMirrorIIUnlock
			LoadImage( "Tech\\UnlockZenithMirrorIII", 64, 1 );								//ZenithMirrorIIIUnlock
			LoadImage( "Tech\\UnlockZenithParalyzerII", 64, 1 );							//ZenithParalyzerIIUnlock
			LoadImage( "Tech\\UnlockZenithParalyzerIII", 64, 1 );							//ZenithParalyzerIIIUnlock
			LoadImage( "Tech\\UnlockShieldBoosterII", 64, 1 );						//ShieldBoosterIIUnlock
			LoadImage( "Tech\\UnlockShieldBoosterIII", 64, 1 );						//ShieldBoosterIIIUnlock
			LoadImage( "Tech\\UnlockZenithBeamFrigateII", 64, 1 );							//ZenithBeamFrigateIIUnlock
			LoadImage( "Tech\\UnlockZenithBeamFrigateIII", 64, 1 );							//ZenithBeamFrigateIIIUnlock
			LoadImage( "Tech\\UnlockZenithChameleonII", 64, 1 );							//ZenithChameleonIIUnlock
			LoadImage( "Tech\\UnlockZenithChameleonIII", 64, 1 );							//ZenithChameleonIIIUnlock
			LoadImage( "Tech\\UnlockZenithPolarizerII", 64, 1 );							//ZenithPolarizerIIUnlock
			LoadImage( "Tech\\UnlockZenithPolarizerIII", 64, 1 );							//ZenithPolarizerIIIUnlock
			LoadImage( "Tech\\UnlockZenithViralShredderII", 64, 1 );						//ZenithViralShredderIIUnlock
			LoadImage( "Tech\\UnlockZenithViralShredderIII", 64, 1 );						//ZenithViralShredderIIIUnlock
			LoadImage( "Tech\\UnlockImpulseReactionEmitterII", 64, 1 );						//ImpulseReactionEmitterIIUnlock
			LoadImage( "Tech\\UnlockImpulseReactionEmitterIII", 64, 1 );					//ImpulseReactionEmitterIIIUnlock
			LoadImage( "Tech\\UnlockAcidSprayerII", 64, 1 );								//AcidSprayerIIUnlock
			LoadImage( "Tech\\UnlockAcidSprayerIII", 64, 1 );								//AcidSprayerIIIUnlock
			LoadImage( "Tech\\UnlockCloakerStarship", 64, 1 );						//CloakerStarshipUnlock
			LoadImage( "Tech\\UnlockCloakerStarshipII", 64, 1 );					//CloakerStarshipIIUnlock
			LoadImage( "Tech\\UnlockCloakerStarshipIII", 64, 1 );					//CloakerStarshipIIIUnlock
			LoadImage( "Tech\\UnlockZenithSpaceTimeManipulator", 64, 1 );					//ZenithSpaceTimeManipulatorUnlock
			LoadImage( "Tech\\UnlockEMPMine", 64, 1 );								//EMPMineUnlock
			LoadImage( "Tech\\UnlockAreaMine", 64, 1 );								//AreaMineUnlock
			LoadImage( "Tech\\UnlockYounglingCommandoII", 64, 2 );						//YounglingCommandoIIUnlock
			LoadImage( "Tech\\UnlockYounglingCommandoIII", 64, 2 );						//YounglingCommandoIIIUnlock
			LoadImage( "Tech\\UnlockYounglingTigerII", 64, 2 );						//YounglingTigerIIUnlock
			LoadImage( "Tech\\UnlockYounglingTigerIII", 64, 2 );						//YounglingTigerIIIUnlock
			LoadImage( "Tech\\UnlockYounglingVultureII", 64, 2 );						//YounglingVultureIIUnlock
			LoadImage( "Tech\\UnlockYounglingVultureIII", 64, 2 );						//YounglingVultureIIIUnlock
			LoadImage( "Tech\\UnlockYounglingWeaselII", 64, 2 );						//YounglingWeaselIIUnlock
			LoadImage( "Tech\\UnlockYounglingWeaselIII", 64, 2 );						//YounglingWeaselIIIUnlock
			LoadImage( "Tech\\UnlockYounglingNanoswarmII", 64, 2 );						//YounglingNanoswarmIIUnlock
			LoadImage( "Tech\\UnlockYounglingNanoswarmIII", 64, 2 );					//YounglingNanoswarmIIIUnlock
			LoadImage( "Tech\\UnlockNeinzulEnclaveStarship", 64, 2 );					//NeinzulEnclaveStarshipUnlock
			LoadImage( "Tech\\UnlockNeinzulEnclaveStarshipII", 64, 2 );					//NeinzulEnclaveStarshipIIUnlock
			LoadImage( "Tech\\UnlockNeinzulEnclaveStarshipIII", 64, 2 );				//NeinzulEnclaveStarshipIIIUnlock
			LoadImage( "Tech\\UnlockNeinzulEnclaveStarshipIV", 64, 2 );					//NeinzulEnclaveStarshipIVUnlock
			LoadImage( "Tech\\UnlockNeinzulRegenerationChamber", 64, 2 );				//NeinzulRegenerationChamberUnlock
			
			LoadImage( "Junk\\1", 256 );
			LoadImage( "Junk\\3", 128 );
			LoadImage( "Junk\\5", 128 );
			LoadImage( "Junk\\6", 128 );
			LoadImage( "Junk\\11", 128 );
			LoadImage( "Junk\\19", 128 );
			LoadImage( "Junk\\20", 128 );
			LoadImage( "Junk\\21", 128 );
			LoadImage( "Junk\\22", 128 );
			LoadImage( "Junk\\24", 128 );
			LoadImage( "Junk\\26", 128 );
			LoadImage( "Junk\\28", 128 );
			LoadImage( "Junk\\29", 128 );
			LoadImage( "Junk\\4", 64 );
			LoadImage( "Junk\\13", 64 );
			LoadImage( "Junk\\14", 64 );
			LoadImage( "Junk\\23", 64 );
			LoadImage( "Junk\\27", 64 );
			LoadImage( "Junk\\30", 64 );
			LoadImage( "Junk\\31", 64 );
			LoadImage( "Junk\\32", 64 );
			LoadImage( "Junk\\33", 64 );
			LoadImage( "Junk\\34", 64 );
			LoadImage( "Junk\\35", 64 );
			LoadImage( "Junk\\36", 64 );
			LoadImage( "Junk\\2", MAX_ONSCREEN_ALERTS );
			LoadImage( "Junk\\7", MAX_ONSCREEN_ALERTS );
			LoadImage( "Junk\\8", MAX_ONSCREEN_ALERTS );
			LoadImage( "Junk\\9", MAX_ONSCREEN_ALERTS );
			LoadImage( "Junk\\10", MAX_ONSCREEN_ALERTS );
			LoadImage( "Junk\\12", MAX_ONSCREEN_ALERTS );
			LoadImage( "Junk\\15", MAX_ONSCREEN_ALERTS );
			LoadImage( "Junk\\16", MAX_ONSCREEN_ALERTS );
			LoadImage( "Junk\\17", MAX_ONSCREEN_ALERTS );
			LoadImage( "Junk\\18", MAX_ONSCREEN_ALERTS );
			LoadImage( "Junk\\25", MAX_ONSCREEN_ALERTS );
			LoadImage( "Junk\\37", MAX_ONSCREEN_ALERTS );
			LoadImage( "Junk\\38", MAX_ONSCREEN_ALERTS );
			LoadImage( "Rock\\8", 128 );
			LoadImage( "Rock\\1", 64 );
			LoadImage( "Rock\\2", 64 );
			LoadImage( "Rock\\3", MAX_ONSCREEN_ALERTS );
			LoadImage( "Rock\\4", MAX_ONSCREEN_ALERTS );
			LoadImage( "Rock\\5", MAX_ONSCREEN_ALERTS );
			LoadImage( "Rock\\6", MAX_ONSCREEN_ALERTS );
			LoadImage( "Rock\\7", MAX_ONSCREEN_ALERTS );
			LoadImage( "Rock\\9", 16 );
			LoadImage( "Rock\\10", 16 );
			LoadImage( "Rock\\11", 16 );
			LoadImage( "Rock\\12", 16 );
			LoadImageList( "Resources\\EnergyCapsule\\", 1, 5, 64, false );
			LoadImageList( "Resources\\CrystalDeposit\\", 1, 3, MAX_ONSCREEN_ALERTS, false );
			LoadImageList( "Resources\\Wormhole\\", 1, 1, 256, false );
			LoadImageList( "Resources\\WormholeActive\\", 1, 1, 256, false );
			LoadImageList( "Resources\\WormholeAI\\", 1, 1, 256, false );
			LoadImageList( "Resources\\GatherPoint\\", 1, 5, MAX_ONSCREEN_ALERTS, false );
		}
	}
}
