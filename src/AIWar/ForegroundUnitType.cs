/*
 * Holds the per-player definition of one unit type: a large set of stat fields and behaviour
 * flags, plus a few helpers that derive build time, build cost, refunds, ship-cap figures and fire
 * power from those fields. EffectiveBuildRate and GetBuildCost branch on the same flag,
 * BuiltViaDirectPlacement. Directly placed types are measured by MaxHealth and SelfBuildRate, and
 * all others by the larger of MetalCost and CrystalCost with SelfQueueBuildRate.
 * GetBuildSecondsDisplayOnly turns that cost and a per-cycle rate into whole seconds. The ship-cap
 * properties count this Type among a player's units, read from the shared Game.Instance.players
 * array. InitializeBasicFirePower reads the attack fields, so it gives meaningful results only
 * after they are filled in.
 */
using System;
namespace AIWar
{
    public partial class ForegroundUnitType
    {
        /// <summary>
        /// Key under which the player's units of this type are counted; ShipCapRemaining,
        /// ShipCapUsed and ShipCapUsedByLocalPlayer_NonSimOnly all pass it to GetUnitTypeCount.
        /// </summary>
        public ForegroundObjectType Type;
        public ShipType ShipType;
        public ShipType IntelShipTypeEnemyTeam;
        public ShipType IntelShipTypeMyTeam;
        /// <summary>
        /// Index into Game.Instance.players used by ShipCapRemaining and ShipCapUsed, so those
        /// properties read the count of the player at this slot and throw if that slot is null.
        /// </summary>
        public int PlayerNumber;
        public int MoveSpeed;
        public int AttackRangeOuter;
        public int AttackRangeGuardOuter;
        public int AttackRangeOuterAndRadius;
        public int AttackRangeOuterAndRadius10X;
        public int AggregateTargettingInclusionRadius;
        public bool AggregateTargettingIncludesAllOnPlanet;
        public bool AggregateTargettingRollsCopiedLists;
        public int TargetSeekRange;
        public int SafeTugRange;
        public int AttackMinRange;
        public int AttackHealthPercentageMultiplier;
        public int LoneUnitRadius;
        public int LoneUnitRadius2X;
        public int LoneUnitRadiusTimes100;
        public int LoneUnitCircularArea;
        public int ClosesAttackDistanceTo;
        public int ShieldRating;
        /// <summary>
        /// Besides being the health ceiling, this is the whole build cost that GetBuildCost reports
        /// for types with BuiltViaDirectPlacement set.
        /// </summary>
        public int MaxHealth;
        public int MinRegenerationHealth;
        public int StartingHealth;
        public int MineDamage;
        public int BuildScore;
        public int KillScore;
        public int KillNegativeAIProgression;
        public int PositiveAIProgressionOnDeath;
        public int PositiveAIProgressionOnDeathAIOnly;
        public int AIWaveBonus;
        public int AIReinforceBonus;
        public bool OnlyAppliesAIReinforceBonusOnceForThisType;
        public bool IsMercenaryShip;
        public bool IsSupportShip;
        public int AIReinforcesWhenEntersAIPlanet;
        public int TransportCapacity;
        public int TransportUnloadsPerGameSecond;
        public bool CannotScrapOnEnemyPlanet;
        public int EngineeringRange;
        public bool RequiresConstructionModuleFactory;
        public ZenmevelSize NicheTextSize;
        public int NicheTextHalfWidth;
        public bool CanBeTransported;
        public bool ShowIconOnIntelSummary;
        /// <summary>
        /// Chooses the rate that matches the cost basis GetBuildCost uses: SelfBuildRate for
        /// directly placed types, whose cost is MaxHealth, and SelfQueueBuildRate for all others.
        /// </summary>
        public FInt EffectiveBuildRate
        {
            get
            {
                if (this.BuiltViaDirectPlacement) return this.SelfBuildRate;
                else return this.SelfQueueBuildRate;
            }
        }
        /// <summary>
        /// Returns the whole seconds left to finish building, for display. BuildRate and
        /// OverridingAmount arrive per cycle and are scaled to per second. A positive
        /// OverridingAmount replaces the rate as the divisor. The remaining cost is GetBuildCost
        /// minus CounterSoFar, floored at zero. For example, a per-second divisor of 6, a cost of
        /// 100 and 40 already done leave 60, giving 10 seconds; with 39 done, 61/6 is about 10.17,
        /// which rounds up to 11.
        /// </summary>
        public int GetBuildSecondsDisplayOnly(FInt BuildRate, FInt CounterSoFar, FInt OverridingAmount)
        {
            // Both values are multiplied by CyclesPerSecond before any comparison, so the zero and
            // negative checks below apply to the per-second figures.
            OverridingAmount *= Configuration.CyclesPerSecond;
            BuildRate *= Configuration.CyclesPerSecond;
            // A zero or negative override means none was given, so the ordinary build rate becomes
            // the divisor.
            if ( OverridingAmount <= 0 ) OverridingAmount = BuildRate;
            // A rate that is not positive would make the division meaningless, so the fixed
            // 100000000 is returned instead. This is the same large figure GetBuildCost uses for
            // types with no cost.
            if (BuildRate <= 0 || OverridingAmount < 0) return 100000000;
            int BuildCost = this.GetBuildCost();
            // Only the part of the cost not yet built is timed.
            BuildCost -= CounterSoFar.IntValue;
            // Progress beyond the cost is clamped so the result is 0 seconds rather than negative.
            if ( BuildCost < 0 ) BuildCost = 0;
            // Rounds up, so any partial second left counts as a full second.
            return (int)Math.Ceiling(((FInt)BuildCost / OverridingAmount).ToDoubleNonSim());
        }
        /// <summary>
        /// For directly placed types the cost is MaxHealth. Otherwise it is the larger of the two
        /// resource costs, so metal 1200 and crystal 800 give 1200, and equal costs return
        /// CrystalCost. If neither cost is positive, 100000000 is returned, which makes the build
        /// seconds computed from it very large.
        /// </summary>
        public int GetBuildCost()
        {
            if (this.BuiltViaDirectPlacement) return this.MaxHealth;
            if (this.MetalCost > 0 || this.CrystalCost > 0)
            {
                if (this.MetalCost > this.CrystalCost) return this.MetalCost;
                else return this.CrystalCost;
            }
            else
                return 100000000;
        }
        /// <summary>
        /// Refunds up to BuildPoints of each resource independently, each capped at that resource's
        /// cost; nothing is split between the two. For example, with metal cost 500, crystal cost
        /// 200 and 300 build points, the player gets 300 metal and 200 crystal. A null player or a
        /// non-positive point count refunds nothing.
        /// </summary>
        public void ReturnCostsToPlayer(Player P, int BuildPoints)
        {
            // This guard also keeps negative points from taking resources away from the player.
            if (P == null || BuildPoints <= 0) return;
            int MetalReturn = BuildPoints;
            int CrystalReturn = BuildPoints;
            if (MetalReturn > this.MetalCost) MetalReturn = this.MetalCost;
            if (CrystalReturn > this.CrystalCost) CrystalReturn = this.CrystalCost;

            P.StoredMetal += MetalReturn;
            P.StoredCrystal += CrystalReturn;
        }
        /// <summary>
        /// When this type uses the ship cap and the game option enables it, returns
        /// EffectiveShipCap minus the owner's current count of this type. The result goes negative
        /// if the owner is already over the cap. In every other case a fixed 10000 is returned.
        /// </summary>
        public int ShipCapRemaining
        {
            get
            {
                // Both conditions must hold; a type that uses the cap still reports 10000 when the
                // game option is off.
                if (this.UsesShipCap && Game.Instance.Options.UseShipCap)
                    return this.EffectiveShipCap - Game.Instance.players[this.PlayerNumber].GetUnitTypeCount(this.Type);
                else
                    return 10000;
            }
        }
        /// <summary>
        /// Counts the owner's units of this type whether or not the ship cap is in use.
        /// </summary>
        public int ShipCapUsed
        {
            get
            {
                return Game.Instance.players[this.PlayerNumber].GetUnitTypeCount(this.Type);
            }
        }
        /// <summary>
        /// Unlike ShipCapUsed, this counts units for the local player slot rather than
        /// PlayerNumber. It returns 0 when that slot holds no player.
        /// </summary>
        public int ShipCapUsedByLocalPlayer_NonSimOnly
        {
            get
            {
                Player P = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                if (P == null) return 0;
                return P.GetUnitTypeCount(this.Type);
            }
        }
        
        /// <summary>
        /// Computes BasicFirePower as AttackPower × (80 / AttackRecharge) × (1 +
        /// NumberSecondaryShots). For example, power 100, recharge 40 and one secondary shot give
        /// 100 × 2 × 2 = 400. It then applies per-type reductions and derives TripleBasicFirePower
        /// from the result.
        /// </summary>
        private void InitializeBasicFirePower()
        {
            // A zero recharge would divide by zero, so either zero yields no fire power.
            if (this.AttackPower == 0 || this.AttackRecharge == 0)
                this.BasicFirePower = Mat.Zero;
            else
                this.BasicFirePower = ((FInt)this.AttackPower * ((FInt)80 / (FInt)this.AttackRecharge) * (1 + (FInt)this.NumberSecondaryShots));
            // Heavy_Defense keeps half its computed fire power, while Mine and Launched_Missile
            // types are set to zero whatever their attack fields say.
            switch (this.ShipType)
            {
                case ShipType.Heavy_Defense: this.BasicFirePower /= 2; break;
                case ShipType.Mine: this.BasicFirePower = Mat.Zero; break;
                case ShipType.Launched_Missile: this.BasicFirePower = Mat.Zero; break;
            }
            // Applied after the switch, so a Heavy_Defense type that is also a turret ends at a
            // quarter; 400 would become 100.
            if (this.IsTurret) this.BasicFirePower /= 2;
            // Always ten times BasicFirePower, and scaled further by ShipCapMultiplier only when
            // it exceeds 1. For example, 400 becomes 4000, and with a multiplier of 3 it becomes
            // 12000; a zero BasicFirePower stays zero.
            this.TripleBasicFirePower = this.BasicFirePower * 10;
            if (this.ShipCapMultiplier > 1) this.TripleBasicFirePower *= this.ShipCapMultiplier;
        }

        public RelativeStrengths RelativeStrengths;
        public RelativeWeaknesses RelativeWeaknesses;

        private const int ImpulseReactiveShotMaximumMultiplier = 2500;

        private int[] AttackPowers;

        public bool MinorFactionGetsDistractedInFRD;
        public bool AlwaysDoesAtLeastOneDamage;

        public bool IsScout;
        public bool IsScoutForListings;
        public bool EvadeAtWormholeEnds;
        public bool IsBlind;
        public bool DoesNotShowOnPlanetarySummaryUnlessPlayerHasSomeVisibility;

        public bool IsOfficialMobileMilitary;
        public bool IsExtendedMobileMilitary;
        public bool IsUnofficialMobileMilitary;

        public SummaryIconType SummaryIconType;


        public bool CollidesWithDestination;
        public bool IsCapturableBad;
        public bool IsCapturableGood;
        public bool CreatesEventFlare;
        public bool IsCapturableOnePerPlanet;
        public bool UsesCamouflageWhenNotMoving;
        public bool IsMinorFactionSelectable;
        public bool SkipDetailsExceptOfFirstIconInPlanetarySummary;
        public bool SkipNonDescriptionDetailsExceptOfFirstIconInPlanetarySummary;


        public int RegenRate;
        public int RegenRate10X;
        public int InternalRegenSecondsToTake;
        public int EngineDamageStrength;
        public int ReplicatesAtPointCount;
        public int MinHitPercent;
        /// <summary>
        /// Each secondary shot adds one more full multiple of the base attack in
        /// InitializeBasicFirePower, so two secondary shots triple it.
        /// </summary>
        public int NumberSecondaryShots;
        public int EmissionDelayBetweenSecondaryShots;
        public int NumberTractorBeams;
        public int GravitationalBeamRange;
        public int GravitationalBeamMaxSpeed;
        public bool HalvesEnemyMoveSpeed;
        public bool PreventsEnemyTeleportation;
        public int InvisibilityCloakTimer;
        public int TractorBeamRange;
        public int TachyonBeamRange;
        public int MunitionsBoostRange;
        public int MunitionsBoostCircularArea;
        public int SimultaneousMunitionsBoostCap;
        public int ShieldBoostRange;
        public int ShieldBoostCircularArea;
        public int CloakingBoostRange;
        public bool HasSuperCloakingBooster;
        public int CounterShooterRadius;
        public bool ReflectsIncomingAttacks;
        public bool ImmuneToSpeedBoosting;
        public bool SpeedSameWithFastAndDangerous;
        public int SpeedBoostCount;
        public int MaxForceFieldRadius;
        public int CollisionPriority;
        public bool AbsolutelyShouldNotMoveOnLoad;
        public bool RebuildsShips;
        public bool CleansUpRemains;
        public bool BeamWeaponStrengthConsumedByDoingDamage;
        public int ExplosionRange;
        public int TachyonOnDeath;
        public bool DoesTryTractorBeams;
        public bool DoesTryOtherFind;
        public bool AIHidesAtNearestCommandPost;
        public bool AngersAICommandStations;
        public bool CanBeCloakingInstaKilled;
        public bool ShouldNeverBeConsideredForCollisionChecks;
        public bool HasAnUncommonAutotargetingComparisonCase;
        public int AttackParalysisTime;
        /// <summary>
        /// The limit that ShipCapRemaining subtracts the owner's current count from when the ship
        /// cap applies.
        /// </summary>
        public int EffectiveShipCap;
        public int BaseShipCap;
        /// <summary>
        /// These multipliers are static, so a single value is shared by every unit type rather than
        /// set per instance.
        /// </summary>
        public static FInt MarkVShipCapMultiplier;
        public static FInt MarkIVShipCapMultiplier;
        public static FInt MarkIIIShipCapMultiplier;
        public static FInt MarkIIShipCapMultiplier;
        public static FInt MarkVShipCapWaveMultiplier;
        public static FInt MarkIVShipCapWaveMultiplier;
        public static FInt MarkIIIShipCapWaveMultiplier;
        public static FInt MarkIIShipCapWaveMultiplier;


        public int AreaOfEffectPlanetChargeTime;
        public AreaOfEffectStaggerType AreaOfEffectPlanetChargeStaggerType;

        public ForegroundObjectType SelfAttritionIfNotNearThisType;
        public int SelfAttritionHealthAmount;
        public bool IsSelfAttritionPreventer;

        public int AssociatedExpansion;

        public ForegroundObjectType ExplosionType;
        public ForegroundObjectType SimulationType;
        public ForegroundObjectType LoadedNameType;
        public ForegroundObjectType LoadedDescriptionType;
        public ForegroundObjectType NameAddendumTextType;
        public ForegroundObjectType BuildLimitedToType;

        public MinorFactionStance MinorFactionStance;
        public bool MobileRepairTugStarships;
        public bool MobileRepairTugEngines;

        public bool HasWarpDetection;
        public bool HasAdvancedWarpDetection;
        public bool IsInvincible;
        public bool ShowMinimumHoverInfo;

        /// <summary>
        /// Switches both GetBuildCost and EffectiveBuildRate to their direct-placement branch: cost
        /// becomes MaxHealth and the rate becomes SelfBuildRate.
        /// </summary>
        public bool BuiltViaDirectPlacement;
        public bool CanAutoPlaceAtPlanet;
        public PlayerAutoTargetLevel PlayerAutoTargetLevel;
        public TechType Prerequisite;
        public TechType[] AvailableTechTypes;
        public BuyCategory[] BuyCategories;
        public bool ImmuneToMunitionsBoosting;
        public bool ImmuneToShieldBoosting;

        public ForegroundObjectType BecomesAtFullHealth;
        public ForegroundObjectType RebuildsInto;
        public ForegroundObjectType DropsOnDeath;
        public ForegroundObjectType AutoCreatesInside;
        public ForegroundObjectType[] AutoCreatesOutsidePossibilities;
        public int AutoCreatesShipsOfThisTechLevelForHybridHives;
        public int AutoCreateAtBuildPointCount;
        public int ConstructionModuleChargeTime;
        public ForegroundObjectType[][] ConstructionModulePossibleResults;

        public bool IsGeneralLowPriorityTarget;
        public bool VeryLowPriorityTarget;
        public bool AILowPriorityTarget;
        public bool IsAllProcessingSkipped;
        public bool IsSkippedFromEnemyUnitChecking;
        public bool UsesBasicSavegameFormat;
        public bool IsReclamator;
        public bool IsZombieReclamator;
        public bool IsUnableToHitNonReclaimableShips;
        public bool IsUnableToHitNonMobileMilitary;
        public bool IsUnableToHitCoreShips;
        public bool IsVampire;
        public bool IsRegenerator;
        public bool HasInterplanetaryEffect;
        public bool SkipFarZoomColorization;
        public bool RepairsAllNearby;
        public int SimultaneousRepairCap;
        public bool HasMineAvoidance;
        public bool UsesTeleportation;
        public bool AIAlwaysStrikeStrongestAgainst;
        public bool HasCloaking;
        public int CloakingBoosterCount;
        public bool IsOmittedFromAttackStrengthExport;
        public bool IsOmittedFromPlanetarySummaryGuide;
        public bool IsInvisibleToTechPrototypeSelection;
        public bool IsSkippedInStrongWeakXML;
        public bool IsImmuneToTractorBeams;
        public bool IsImmuneToTachyonBeams;
        public bool IsImmuneToReclamation;
        public bool CanUseNeinzulRegenerator;
        public bool IsImmuneToParalysisAttacks;
        public bool IsImmuneToForceFields;
        public bool IsImmuneToMissiles;
        public bool IsImmuneToDarkMatter;
        public bool IsImmuneToSnipers;
        public bool IsImmuneToBlades;
        public bool IsImmuneToAreaOfEffectDamage;
        public bool IsImmuneToShotReflection;
        public bool IsImmuneToNuclearExplosions;
        public bool IsImmuneToBlackHoleMachines;
        public bool IsImmuneToTranslocation;
        public bool IsSelfDamaging;
        public bool IsGuardedUnit;
        public bool AbsorbsEMPs;
        public bool ImmuneToEMPs;
        public int EMPSecondsOnDeath;
        public bool SpawnsShipsOnDeath;
        public bool SpawnsResourcesOnDeath;
        public bool SkipsCollisionWithWormholes;
        public bool ExplosionsEqualsDeath;
        public bool IsDestroyedWithCommandStation;
        public int NuclearExplosionLevelOnDeath;

        public bool IsCapturedOnPlanetOwnershipChange;
        public bool ReplicatesForEachHumanPlayerWhenCaptured;
        public ForegroundObjectType FoldsOutIntoOneOfThesePerExtraPlayerOnceCaptured;
        public bool IsFoldout;
        public bool InstaKillsLowerShips;
        public bool InstaKillsCloakedShips;
        public bool InstaKillsWarheads;
        public bool UnlocksShipTypeOnCapture;
        

        public bool IsPlanetaryRoamer;
        public bool PenetrateHighShields;
        public bool IsWarpGateWave;
        public bool IsWarpGateReinforce;
        public bool IsWarpJammer;
        public bool IsAtBottom;
        public bool IsOmittedFromControlGroupSelection;
        public bool AIUsesNonCombatTactics;
        public bool AIClosesOnTargets;
        public bool MustBeManuallyTargeted;
        public bool IsStackedOnPriorBuyEntry;
        public bool PrioritizesEngineDamage;
        public bool PrioritizesStructuralDamageOverEngineDamage;
        /// <summary>
        /// Halves BasicFirePower in InitializeBasicFirePower, after any ShipType adjustment has
        /// already been applied.
        /// </summary>
        public bool IsTurret;
        public bool IsStarship;
        public bool CountsAsStarshipForAutotargetingPurposes;
        public bool IsUnableToHitFleetShips;
        public bool IsMajorWeapon;
        public bool IsModuleWorthDestroying;
        public bool PatrolsAtRandomWhenNoTargets;
        public bool AlwaysPrefersStarships;
        public int EnergyProduction;
        public int BaseMetalProduction;
        public int EffectiveMetalProduction;
        /// <summary>
        /// Used two ways: GetBuildCost compares it with CrystalCost, and ReturnCostsToPlayer caps
        /// the metal refund at this value.
        /// </summary>
        public int MetalCost;
        public int BaseCrystalProduction;
        public int EffectiveCrystalProduction;
        /// <summary>
        /// GetBuildCost compares it with MetalCost, and ReturnCostsToPlayer caps the crystal refund
        /// at this value.
        /// </summary>
        public int CrystalCost;
        public int BaseKnowledgeProduction;
        public bool CanGatherKnowledgeOnEnemyPlanet;
        public int EffectiveKnowledgeProduction;
        /// <summary>
        /// Static, so one value is shared across all unit types and players.
        /// </summary>
        public static int BaseRegenRate;

        public string TypeName;
        public string StoreDescription;
        public bool LoadNicheText;
        public bool LoadButtonText;
        public bool RotatesToTarget;
        public bool NeverRotates;

        public bool SkipsDamageSmoke;


        public bool MayEmitSmoke;
        public bool InterferesWithSupply;
        public bool OmitMarkNumerals;

        public bool AIAlwaysChoosesStronglyDefendedTarget;
        public bool AITreatsCommandStationAsHighestPriority;
        public bool AIUniqueBehavior;
        public bool AIDoNotAttackIfItCanHitYou;
        public bool BlocksShipsFromEnteringTransport;
        public int AIStrongestAgainstPriority;
        public bool RequiresSupply;
        public bool RequiresFriendlyPlanetWithSupplyToRegen;
        public bool RequiresProximityOfAIWarpGate;
        public bool RequiresSupplyToOperate;
        public bool IsUnaffectedByNegativeEnergy;
        public bool CanPauseProduction;
        public bool AIWillAbandonPostToPursue;
        public bool AIIsIrreplaceable;
        public bool AIIsIrreplaceableNonAIPlanetOnly;
        public bool AIAttacksForceFields;
        public bool AIHuntsHumanHomeCommandStations;
        public bool AIWillNeverScrap;
        public bool OverridesAbsoluteAIPerPlanetShipCap;
        public int AICoordinatorPoints;
        public AICoordinatorType AICoordinatorType;
        public bool UsesAISubroutineLogic;
        public AISubroutineType DefaultSubroutine;
        public bool RetryProtectionsImmediatelyAfterLosingForcefieldProtections;

        public int AbstractedAutoFactoryBuildPointsPerShip;
        public int AbstractedAutoFactoryMaxShipsQuasiStored;
        public int AbstractedAutoFactoryMinimumShipsForSpawn;
        public int AbstractedAutoFactoryMaxBuildPointsStored;
        public bool AbstractedAutoFactoryUsesHeterogenousProduction;
        public bool IsAngeredByScoutProximity;
        public bool IsAngeredByAllyDeathOnPlanetOrLinkedPlanet;
        public bool IsAngeredByAdjacentNonAIPlanet;
        public bool IsAlwaysAngry;
        public bool IsPreservationWarden;
        public bool IsRoamingEnclave;
        public string AlertLocaKeyForWhenOnHumanPlanet;
        public string AlertLocaValueForWhenOnHumanPlanet;


        public bool IsForAILoop;
        public bool IsConsumedAfterBuy;
        public bool CreatesForceField;
        public bool IsShipBasedForceField;
        public bool IsWeakForceField;
        public bool IsVeryStrongForceField;
        public bool FiresCounterMissiles;
        public bool FiresCounterSniperFlares;
        public bool ReducesLazers;
        public bool AttractsAllIncomingShots;
        public bool AttractsAllIncomingMissiles;
        public bool ImmuneToElectricShots;
        public bool Bulletproof;
        public bool FiresCounterDarkMatterFlares;
        public bool AutoTargetsClosest;
        public bool IncludeSelfInStrongAgainst;


        public bool FiresThroughShields;
        public bool AttackMultipliedByTargetShields;
        public bool ImmuneToBeingInstaKilled;
        public bool ProvidesSelfSupply;
        public bool ImmuneToMassDriver;
        public bool ShowRechargeCountdown;
        public bool RechargeRateIsConstant;
        public bool AlwaysGetsProcessed;
        public FInt[] AttackBonuses;

        public bool CopiesObjectToKillToProducedUnits;

        public bool SkipsMinorFactionFRD;

        public bool IsColdStorageOnlyWhenGuard;
        public AIType PlayerAIType;

        public bool SkipsDeceleration;
        public bool ShotIsBlades;
        public bool ShotIsAreaOfEffect;
        public bool ShotIsMissile;
        public bool ShotIsDarkMatter;
        public bool ShotIsSniper;
        public bool ShotIsVeryLongRange;
        public bool ShotIsSniperBlockable;
        public bool ShotIsLazer;
        public bool ShotIsShell;
        public bool ShotIsElectric;
        public bool ShotIsBeamWeapon;
        public bool ShotIsRailgun;
        public bool ShotIsImpulseReactive;

        public ShipAttachmentPoint[] ShipAttachmentPoints;
        public bool IgnoresAttachmentPointOffset;

        private static readonly int LIGHT_HARDPOINT_BUY_COLOR;
        private static readonly int ADVANCED_LIGHT_HARDPOINT_BUY_COLOR;
        private static readonly int MEDIUM_HARDPOINT_BUY_COLOR;
        private static readonly int HEAVY_HARDPOINT_BUY_COLOR;

        public ModularShipTemplate[] ModularShipTemplates;
        public System.Collections.Generic.Dictionary<FInt, int[]> DifficultyLevelToDefaultConfigurationListMappings;
        public bool CannotBePlacedInIconGroup;

        public bool HasExoticMoveCase;
        public bool HasExoticRunNextCycleCase;
        public bool HasExoticCheckForTargetListUpdateCase;

        public bool NeedToDisplayLocalPlayerShipCapOnBuyUI;

        private int abilityCharacterCount;
        private int immunityCharacterCount;
        private System.Collections.Generic.List<TextLine> textLines;
        private System.Collections.Generic.List<TextLine> ignoredPlayerTextLines;
        private static readonly BuyCategory[] buyCategoriesEligibleForConstructionTemplates;
    }
}
