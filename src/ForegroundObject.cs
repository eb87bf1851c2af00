/*
 * Keeps each foreground object's planet membership in step: which planet holds it, which of that
 * planet's per-role lists and player rollups count it, and whether it controls the planet's
 * command station. SetCurrentPlanet is the single path for this. It unregisters the object from
 * the old planet, swaps CurrentPlanet, optionally wipes movement and orders, releases boost and
 * tractor links, then registers the object on the new planet. PutInColdStorage and
 * RemoveFromColdStorage wrap it with a null target or the stored ColdStoragePlanet, pass false for
 * both flags so orders survive, and restore IsAIRefreshNeeded afterwards. An object whose
 * ColdStoragePlanet is set while CurrentPlanet is null is parked in that planet's
 * FgColdStorageUnits.
 */
using System;
using System.Collections.Generic;

public partial class ForegroundObject
{
    /// <summary>
    /// Passing null takes the object off every planet, and passing its present planet returns at
    /// once, so no resets run even when DoAllResets is true. DoAllResets controls whether
    /// selection, settledness, attack-move, wait point, assist, transport and commands are cleared.
    /// IsAnotherOtherThanColdStorageChange controls which rollups see the move: true updates every
    /// player's rollup, while false updates only the AI players' rollups, so non-AI rollups keep
    /// counting a unit moved into or out of cold storage.
    /// </summary>
    public void SetCurrentPlanet(Planet value, bool DoAllResets, bool IsAnotherOtherThanColdStorageChange)
    {
        if (CurrentPlanet == value)
            return;

        PlayerReclamationAmounts = null;
        WorkingIconGroup = null;
        // The kill-target lists are emptied in place rather than replaced, so the same list
        // instances carry over to the new planet; the Count checks only skip clearing lists that
        // are already empty.
        if (BestObjectsToKillAll != null && BestObjectsToKillAll.Count > 0)
            BestObjectsToKillAll.Clear();
        if (BestObjectsToKillInRange != null && BestObjectsToKillInRange.Count > 0)
            BestObjectsToKillInRange.Clear();
        else if (BestObjectsToKillWorking != null && BestObjectsToKillWorking.Count > 0)
            BestObjectsToKillWorking.Clear();
        // Unregistration runs only when the object was on a planet. A parked or newly placed
        // object has none, so it goes straight to the reset steps.
        if (CurrentPlanet != null)
        {
            CurrentPlanet.FgPlayerUnits.Remove(this);
            PlanetUnitRollup rollup = null;
            // Each entry of the old planet's Units array is visited. With
            // IsAnotherOtherThanColdStorageChange false, only rollups flagged IsAIPlayer drop the
            // ship, and the adding loop below uses the same filter, so a cold-storage round trip
            // leaves non-AI rollups unchanged.
            for (int i = 0; i < CurrentPlanet.Units.Length; i++)
            {
                rollup = CurrentPlanet.Units[i];
                if (IsAnotherOtherThanColdStorageChange || rollup.IsAIPlayer)
                    rollup.RemoveShip(this);
            }
            // A unit with an interplanetary effect is also counted in the rollups of every planet
            // linked to its planet. It is removed from those too, under the same AI-only filter,
            // so it is not still counted beside a planet it has left.
            if (UnitData.HasInterplanetaryEffect)
            {
                Planet linked;
                for (int i = 0; i < CurrentPlanet.LinkedPlanets.Count; i++)
                {
                    linked = CurrentPlanet.LinkedPlanets[i];

                    for (int j = 0; j < linked.Units.Length; j++)
                    {
                        rollup = linked.Units[j];
                        if (IsAnotherOtherThanColdStorageChange || rollup.IsAIPlayer)
                            rollup.RemoveShip(this);
                    }
                }
            }
            if (UnitData.CreatesForceField)
                CurrentPlanet.ForceFieldGenerators.Remove(this);
            if (UnitData.FiresCounterMissiles)
                CurrentPlanet.CounterMissiles.Remove(this);
            if (UnitData.FiresCounterDarkMatterFlares)
                CurrentPlanet.CounterNegativeEnergy.Remove(this);
            if (UnitData.FiresCounterSniperFlares)
                CurrentPlanet.CounterSniper.Remove(this);
            // A gate flagged both wave and reinforce is held once in FgWarpGates and once in each
            // specific list, and it is removed from all three here.
            if (UnitData.IsWarpGateWave || UnitData.IsWarpGateReinforce)
                CurrentPlanet.FgWarpGates.Remove(this);
            if (UnitData.IsWarpGateWave)
                CurrentPlanet.FgWarpGatesWave.Remove(this);
            if (UnitData.IsWarpGateReinforce)
                CurrentPlanet.FgWarpGatesReinforce.Remove(this);
            if (UnitData.IsWarpJammer)
                CurrentPlanet.FgWarpJammers.Remove(this);
            if (UnitData.GravitationalBeamRange > 0)
                CurrentPlanet.FgGravitations.Remove(this);
            if (UnitData.IsCapturableBad)
                CurrentPlanet.FgCapturablesBad.Remove(this);
            if (UnitData.IsCapturableGood)
                CurrentPlanet.FgCapturablesGood.Remove(this);
            if (UnitData.IsFoldout)
                CurrentPlanet.FgFoldouts.Remove(this);
            if (UnitData.CreatesEventFlare)
                CurrentPlanet.FgEventFlareCreators.Remove(this);

            // Losing the command station leaves the planet with no orbital station and a
            // controlling player of -1. When the object has an owner, that player's unit types are
            // also reset.
            switch (UnitData.ShipType)
            {
                case ShipType.Command_Station:
                    CurrentPlanet.OrbitalCommandStation = null;
                    CurrentPlanet.SetControllingPlayer(-1);
                    if (this.Player != null)
                        this.Player.ResetUnitTypes();
                    break;
                case ShipType.Command_Post:
                    CurrentPlanet.CommandPosts.Remove(this);
                    break;
                default:
                    break;
            }

            // Both harvester families are kept in their own list and also in the shared
            // FgHarvesters, so they leave two lists. Manufactories have no type list here.
            switch (Type)
            {
                case ForegroundObjectType.MetalHarvester:
                case ForegroundObjectType.MetalHarvesterII:
                case ForegroundObjectType.MetalHarvesterIII:
                    CurrentPlanet.FgMetalHarvesters.Remove(this);
                    CurrentPlanet.FgHarvesters.Remove(this);
                    break;
                case ForegroundObjectType.CrystalHarvester:
                case ForegroundObjectType.CrystalHarvesterII:
                case ForegroundObjectType.CrystalHarvesterIII:
                    CurrentPlanet.FgCrystalHarvesters.Remove(this);
                    CurrentPlanet.FgHarvesters.Remove(this);
                    break;
                case ForegroundObjectType.AlarmPost:
                case ForegroundObjectType.AlarmPostSpecialForces:
                    CurrentPlanet.FgAlarms.Remove(this);
                    break;
                case ForegroundObjectType.MiningGolem:
                    CurrentPlanet.FgMiningGolems.Remove(this);
                    break;
                case ForegroundObjectType.RebellingHumanColony:
                    CurrentPlanet.FgRebellingColonies.Remove(this);
                    break;
                case ForegroundObjectType.ZenithTradeShip:
                    CurrentPlanet.FgTraders.Remove(this);
                    break;
                case ForegroundObjectType.DevourerGolem:
                    CurrentPlanet.FgDevourers.Remove(this);
                    break;
                case ForegroundObjectType.MetalManufactory:
                case ForegroundObjectType.CrystalManufactory:
                    break;
                case ForegroundObjectType.EnergyReactor:
                    CurrentPlanet.FgEnergyReactorsI.Remove(this);
                    break;
                case ForegroundObjectType.EnergyReactorII:
                    CurrentPlanet.FgEnergyReactorsII.Remove(this);
                    break;
                case ForegroundObjectType.EnergyReactorIII:
                    CurrentPlanet.FgEnergyReactorsIII.Remove(this);
                    break;
                case ForegroundObjectType.PlanetaryCloaker:
                    CurrentPlanet.FgPlanetaryCloakers.Remove(this);
                    break;
                case ForegroundObjectType.GravityDrillStation:
                    CurrentPlanet.FgGravityDrills.Remove(this);
                    break;
                case ForegroundObjectType.WormholeAI:
                    CurrentPlanet.FgAIWormholes.Remove(this);
                    break;
                case ForegroundObjectType.AICoreElectricGuardPost:
                case ForegroundObjectType.AICoreMissileGuardPost:
                case ForegroundObjectType.AICoreSentinelGuardPost:
                case ForegroundObjectType.AICoreLeechGuardPost:
                case ForegroundObjectType.AICoreZenithBombardGuardPost:
                case ForegroundObjectType.AICoreZenithFortressGuardPost:
                case ForegroundObjectType.AICoreSpireShieldSphere:
                case ForegroundObjectType.AICoreNeinzulSpawnerGuardPost:
                case ForegroundObjectType.AICoreNeinzulMeleeGuardPost:
                case ForegroundObjectType.AICommandStationShieldGuardPost:
                case ForegroundObjectType.AICommandStationShieldGuardPostII:
                case ForegroundObjectType.AICommandStationShieldGuardPostIII:
                case ForegroundObjectType.AICommandStationShieldGuardPostIV:
                case ForegroundObjectType.AICommandStationShieldGuardPostV:
                    CurrentPlanet.FgAICommandShieldingGuardPosts.Remove(this);
                    break;
                case ForegroundObjectType.AIBarracks:
                case ForegroundObjectType.AICarrier:
                case ForegroundObjectType.AICarrierII:
                case ForegroundObjectType.AICarrierIII:
                case ForegroundObjectType.AICarrierIV:
                case ForegroundObjectType.AICarrierV:
                    CurrentPlanet.FgAIBarracks.Remove(this);
                    break;

                default:
                    break;
            }
            // Producer lists are chosen by non-zero production values, independently of Type. A
            // unit that has both a harvester type and metal production therefore sits in
            // FgHarvesters and in FgMetalProducers.
            if (UnitData.EffectiveMetalProduction != 0)
                CurrentPlanet.FgMetalProducers.Remove(this);
            if (UnitData.EffectiveCrystalProduction != 0)
                CurrentPlanet.FgCrystalProducers.Remove(this);
            if (UnitData.EnergyProduction != 0)
                CurrentPlanet.FgEnergyProducers.Remove(this);

            // Selection is dropped only on a full reset, so moves made with DoAllResets false
            // leave IsSelected as it was.
            if (this.IsSelected && CurrentPlanet != value && DoAllResets)
                this.IsSelected = false;
        }
        // CurrentRollup is cleared before the swap and set again only when the new planet is
        // non-null, so an object taken off all planets has no rollup.
        this.CurrentRollup = null;
        CurrentPlanet = value;
        if (DoAllResets)
            this.IsSettledAtLocation = false;
        // An AI refresh is requested on every real change. The cold-storage methods save and
        // restore this flag around the call to cancel that request.
        this.IsAIRefreshNeeded = true;
        // Movement, assist, transport and order state from the old planet is dropped so that
        // nothing aimed at it carries over.
        if (DoAllResets)
        {
            this.IsAttackMoving = false;
            this.AttackMovePoint = ZenmevelPoint.Create(0, 0);
            this.WaitPoint = ZenmevelPoint.Create(0, 0);
            this.IsFreeRoaming = false;

            this.targetWormhole = null;
            this.lastObjectToMoveTowards = null;
            SetObjectToAssist(null, "plc", false);
            this.ObjectToTransport = null;
            this.FadingOutToWormhole = null;
            this.ClearDestination(false);
            this.ClearCommands(false, false, false);
            this.ClearCommandsExceptType(UnitCommandType.Wormhole);
        }
        // Boosts this object grants are withdrawn from each recipient on every planet change,
        // whatever the flags. Munitions boost is set to zero. Armor and cloaking boosts are
        // counters lowered once per granting object, so a recipient boosted by two objects loses
        // only one count here. Each list is then emptied, so a later call does not lower the
        // counters again.
        if ( this.MunitionsBoostObjects != null )
        {
            foreach ( ForegroundObject fgo in this.MunitionsBoostObjects )
                fgo.InternalMunitionsBoostedAmount = Mat.Zero;
            this.MunitionsBoostObjects.Clear();
        }
        if ( this.ArmorBoostObjects != null )
        {
            foreach ( ForegroundObject fgo in this.ArmorBoostObjects )
            {
                fgo.InternalArmorBoostedCount--;
                fgo.IsAIRefreshNeeded = true;
            }
            this.ArmorBoostObjects.Clear();
        }
        if ( this.TachyonBeamObjects != null )
            this.TachyonBeamObjects.Clear();
        if ( this.CloakingBoostObjects != null )
        {
            foreach ( ForegroundObject fgo in this.CloakingBoostObjects )
                fgo.CloakingBoostedCount--;
            this.CloakingBoostObjects.Clear();
        }
        // A holder that cannot move (MoveSpeed 0) and sits on another planet releases this object
        // now. A mobile holder keeps it, because a holder pulls its own towed objects along in the
        // loop further down.
        if ( this.HeldByTractorBeam != null && this.HeldByTractorBeam.CurrentPlanet != value && this.HeldByTractorBeam.UnitData.MoveSpeed == 0 )
            this.HeldByTractorBeam.RemoveTractorBeamObject(this);
        // Registration on the new planet starts here. CurrentPlanet equals value at this point, so
        // value.Units and CurrentPlanet.Units are the same array.
        if ( CurrentPlanet != null )
        {
            // PlayerNumber indexes the per-player Units array, so it must be below that array's
            // length.
            this.CurrentRollup = value.Units[this.PlayerNumber];
            PlanetUnitRollup rollup = null;
            for ( int i = 0; i < CurrentPlanet.Units.Length; i++ )
            {
                rollup = CurrentPlanet.Units[i];
                if (IsAnotherOtherThanColdStorageChange || rollup.IsAIPlayer)
                    rollup.AddShip(this);
            }
            if (UnitData.HasInterplanetaryEffect)
            {
                Planet linked;
                for (int i = 0; i < CurrentPlanet.LinkedPlanets.Count; i++)
                {
                    linked = CurrentPlanet.LinkedPlanets[i];

                    for (int j = 0; j < linked.Units.Length; j++)
                    {
                        rollup = linked.Units[j];
                        if (IsAnotherOtherThanColdStorageChange || rollup.IsAIPlayer)
                            rollup.AddShip(this);
                    }
                }
            }
            // IsAtBottom units are inserted at the front and all others are appended. For example,
            // bottom units A and then B arriving give a list starting [B, A, ...], so bottom units
            // stay ahead of the rest in reverse arrival order.
            if ( UnitData.IsAtBottom )
                CurrentPlanet.FgPlayerUnits.Insert(0, this);
            else
                CurrentPlanet.FgPlayerUnits.Add(this);

            // Every object held in this object's tractor beam follows it with full resets and all
            // rollups updated. A recursive call on an object already at value returns at once.
            if ( TractorBeamObjects != null && TractorBeamObjects.Count > 0 )
            {
                foreach ( ForegroundObject fgo in TractorBeamObjects )
                {
                    fgo.SetCurrentPlanet(value, true, true);
                }
            }
            
            if (UnitData.IsWarpGateWave || UnitData.IsWarpGateReinforce)
                CurrentPlanet.FgWarpGates.Add(this);
            if (UnitData.IsWarpGateWave)
                CurrentPlanet.FgWarpGatesWave.Add(this);
            if (UnitData.IsWarpGateReinforce)
                CurrentPlanet.FgWarpGatesReinforce.Add(this);
            if (UnitData.IsWarpJammer)
                CurrentPlanet.FgWarpJammers.Add(this);
            if (UnitData.GravitationalBeamRange > 0)
                CurrentPlanet.FgGravitations.Add(this);
            if (UnitData.IsCapturableBad)
                CurrentPlanet.FgCapturablesBad.Add(this);
            if (UnitData.IsCapturableGood)
                CurrentPlanet.FgCapturablesGood.Add(this);
            if (UnitData.IsFoldout)
                CurrentPlanet.FgFoldouts.Add(this);
            if (UnitData.CreatesEventFlare)
                CurrentPlanet.FgEventFlareCreators.Add(this);
            // When this player's remembered controller for the planet differs from the real one,
            // the record is refreshed for every player on its team, except for minor-faction
            // objects. For example, a unit of player 2 reaching a planet controlled by 5, whose
            // entry for 2 still reads -1, sets each teammate's entry to 5. This runs before the
            // command-station switch below, so an arriving station records the controller it is
            // about to replace.
            if (CurrentPlanet.LastKnownControllingPlayers[this.PlayerNumber] != CurrentPlanet.ControllingPlayer && this.ActionStatus != ActionStatus.MinorFaction)
            {
                for (int j = 0; j < CurrentPlanet.LastKnownControllingPlayers.Length; j++)
                {
                    if ( Player.AreSameTeam(this.PlayerNumber, j) )
                        CurrentPlanet.LastKnownControllingPlayers[j] = CurrentPlanet.ControllingPlayer;
                }
            }
            if (UnitData.CreatesForceField)
                CurrentPlanet.ForceFieldGenerators.Add(this);
            if (UnitData.FiresCounterMissiles)
                CurrentPlanet.CounterMissiles.Add(this);
            if (UnitData.FiresCounterDarkMatterFlares)
                CurrentPlanet.CounterNegativeEnergy.Add(this);
            if (UnitData.FiresCounterSniperFlares)
                CurrentPlanet.CounterSniper.Add(this);
            // Only non-AI scouts mark the planet scouted. The sound plays only while
            // LastScoutedGameSecond is still negative, which is the first visit, and the timestamp
            // is then refreshed.
            if (UnitData.IsScout)
            {
                if (this.Player.Type != PlayerType.AI)
                {
                    if (CurrentPlanet.LastScoutedGameSecond < 0)
                        Game.Instance.PlaySound("NewPlanetIntel", SoundType.Interface);
                    CurrentPlanet.LastScoutedGameSecond = Game.Instance.GameSecond;
                }
            }
            // A self-building command station becomes the planet's OrbitalCommandStation at once
            // but does not yet take control of the planet.
            switch (UnitData.ShipType)
            {
                case ShipType.Command_Post:
                    CurrentPlanet.CommandPosts.Add(this);
                    break;
                case ShipType.Command_Station:
                    if (!IsSelfBuilding)
                        CurrentPlanet.SetControllingPlayer(this.PlayerNumber);
                    CurrentPlanet.OrbitalCommandStation = this;
                    break;
                default:
                    break;
            }

            switch (Type)
            {
                case ForegroundObjectType.MetalHarvester:
                case ForegroundObjectType.MetalHarvesterII:
                case ForegroundObjectType.MetalHarvesterIII:
                    CurrentPlanet.FgMetalHarvesters.Add(this);
                    CurrentPlanet.FgHarvesters.Add(this);
                    break;
                case ForegroundObjectType.CrystalHarvester:
                case ForegroundObjectType.CrystalHarvesterII:
                case ForegroundObjectType.CrystalHarvesterIII:
                    CurrentPlanet.FgCrystalHarvesters.Add(this);
                    CurrentPlanet.FgHarvesters.Add(this);
                    break;
                case ForegroundObjectType.AlarmPost:
                case ForegroundObjectType.AlarmPostSpecialForces:
                    CurrentPlanet.FgAlarms.Add(this);
                    break;
                case ForegroundObjectType.MiningGolem:
                    CurrentPlanet.FgMiningGolems.Add(this);
                    break;
                case ForegroundObjectType.RebellingHumanColony:
                    CurrentPlanet.FgRebellingColonies.Add(this);
                    break;
                case ForegroundObjectType.ZenithTradeShip:
                    CurrentPlanet.FgTraders.Add(this);
                    break;
                case ForegroundObjectType.DevourerGolem:
                    CurrentPlanet.FgDevourers.Add(this);
                    break;
                case ForegroundObjectType.MetalManufactory:
                case ForegroundObjectType.CrystalManufactory:
                    break;
                case ForegroundObjectType.EnergyReactor:
                    CurrentPlanet.FgEnergyReactorsI.Add(this);
                    break;
                case ForegroundObjectType.EnergyReactorII:
                    CurrentPlanet.FgEnergyReactorsII.Add(this);
                    break;
                case ForegroundObjectType.EnergyReactorIII:
                    CurrentPlanet.FgEnergyReactorsIII.Add(this);
                    break;
                case ForegroundObjectType.PlanetaryCloaker:
                    CurrentPlanet.FgPlanetaryCloakers.Add(this);
                    break;
                case ForegroundObjectType.GravityDrillStation:
                    CurrentPlanet.FgGravityDrills.Add(this);
                    break;
                case ForegroundObjectType.WormholeAI:
                    CurrentPlanet.FgAIWormholes.Add(this);
                    break;
                case ForegroundObjectType.AICoreElectricGuardPost:
                case ForegroundObjectType.AICoreMissileGuardPost:
                case ForegroundObjectType.AICoreSentinelGuardPost:
                case ForegroundObjectType.AICoreLeechGuardPost:
                case ForegroundObjectType.AICoreZenithBombardGuardPost:
                case ForegroundObjectType.AICoreZenithFortressGuardPost:
                case ForegroundObjectType.AICoreSpireShieldSphere:
                case ForegroundObjectType.AICoreNeinzulSpawnerGuardPost:
                case ForegroundObjectType.AICoreNeinzulMeleeGuardPost:
                case ForegroundObjectType.AICommandStationShieldGuardPost:
                case ForegroundObjectType.AICommandStationShieldGuardPostII:
                case ForegroundObjectType.AICommandStationShieldGuardPostIII:
                case ForegroundObjectType.AICommandStationShieldGuardPostIV:
                case ForegroundObjectType.AICommandStationShieldGuardPostV:
                    CurrentPlanet.FgAICommandShieldingGuardPosts.Add(this);
                    break;
                case ForegroundObjectType.AIBarracks:
                case ForegroundObjectType.AICarrier:
                case ForegroundObjectType.AICarrierII:
                case ForegroundObjectType.AICarrierIII:
                case ForegroundObjectType.AICarrierIV:
                case ForegroundObjectType.AICarrierV:
                    CurrentPlanet.FgAIBarracks.Add(this);
                    break;
                default:
                    break;
            }
            if (UnitData.EffectiveMetalProduction != 0)
                CurrentPlanet.FgMetalProducers.Add(this);
            if (UnitData.EffectiveCrystalProduction != 0)
                CurrentPlanet.FgCrystalProducers.Add(this);
            if (UnitData.EnergyProduction != 0)
                CurrentPlanet.FgEnergyProducers.Add(this);
            // The scout timestamp is written again here, this time with a null check on Player and
            // only once GameSecond is past zero.
            if (UnitData.IsScout && this.Player != null && this.Player.Type != PlayerType.AI && Game.Instance.GameSecond > 0)
                CurrentPlanet.LastScoutedGameSecond = Game.Instance.GameSecond;
        }
    }
    
    /// <summary>
    /// Returns Y if it was successfully put in cold storage
    /// </summary>
    public bool PutInColdStorage()
    {
        // Storing fails for an object with no planet or one already parked, and then for any
        // object IsForColdStorage rejects.
        if (CurrentPlanet == null || ColdStoragePlanet != null)
            return false;
        if (!this.IsForColdStorage)
            return false;
        
        bool oldAR = this.IsAIRefreshNeeded;

        // ColdStoragePlanet must be captured before SetCurrentPlanet(null) clears CurrentPlanet.
        // Both flags are false, so only AI-player rollups drop the unit and orders and selection
        // survive, while boost and tractor links are still released.
        ColdStoragePlanet = CurrentPlanet;
        SetCurrentPlanet(null, false, false);
        // Parked units are listed in the planet's FgColdStorageUnits; SetCurrentPlanet has already
        // taken the unit out of FgPlayerUnits and every role list.
        ColdStoragePlanet.FgColdStorageUnits.Add(this);

        this.IsAIRefreshNeeded = oldAR;//in case setting the galaxy made it need a refresh, don't want that

        return true;
    }

    /// <summary>
    /// Only idle, undamaged units owned by an AI player qualify. Any damage, special-forces role,
    /// destination, commands, wait point, recharge, paralysis or coordinating ship keeps the unit
    /// active. An armed mobile unit must be guarding something or be a planetary roamer, and a unit
    /// flagged IsColdStorageOnlyWhenGuard needs a guarded object in any case. The checks run in
    /// order, and the first one that fails returns false.
    /// </summary>
    private bool IsForColdStorage
    {
        get
        {
            if ( this.UnitData.IsColdStorageOnlyWhenGuard && this.GuardingObject == null )
                return false;
            else if (!this.UnitData.CanBePutInColdStorage ||
                this.AIBehaviorType == AIBehaviorType.SpecialForces ||
                this.Health < this.UnitData.MaxHealth || //if it's damaged, always move it
                this.EngineDamage > 0 ||
                this.Player == null || this.Player.Type != PlayerType.AI ||
                this.ToBeRemoved || this.IsSelfBuilding || this.ActionStatus != ActionStatus.Normal ||
                this.RechargeSeconds > 0 || this.ParalysisSeconds > 0 ||
                !Mat.IsPointEmpty(this.DestinationPoint) || (this.CurrentCommands != null && this.CurrentCommands.Count > 0))
                return false;
            else if ( this.UnitData.AttackPower > 0 && this.UnitData.MoveSpeed > 0 && this.GuardingObject == null && this.AIBehaviorType != AIBehaviorType.PlantaryRoamer )
                return false;
            else if ( !Mat.IsPointEmpty(this.WaitPoint) )
                return false;
            else if ( this.CoordinatingShip != null )
                return false;
            return true;
        }
    }

    /// <summary>
    /// Removes the ship from cold storage, and sets its CurrentPlanet to the original ColdStoragePlanet it presently is
    /// assigned to. If the CurrentPlanet is set, this returns instantly. If the ColdStoragePlanet is null, then this returns
    /// instantly too.
    /// </summary>
    public void RemoveFromColdStorage()
    {
        if (CurrentPlanet != null || ColdStoragePlanet == null)
            return;
        bool oldAR = this.IsAIRefreshNeeded;
        // SetCurrentPlanet runs before ColdStoragePlanet is cleared, because that planet is both
        // the target and the owner of FgColdStorageUnits. With both flags false, only AI-player
        // rollups add the unit back, mirroring PutInColdStorage, and the planet's role lists
        // regain it.
        this.SetCurrentPlanet(ColdStoragePlanet, false, false);
        ColdStoragePlanet.FgColdStorageUnits.Remove(this);
        ColdStoragePlanet = null;
        this.IsAIRefreshNeeded = oldAR;//in case setting the galaxy made it need a refresh, don't want that
    }
}
