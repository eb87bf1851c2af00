/*
 * Creates a record for each ship type holding the expansion it belongs to and a display name. The
 * constructor assigns expansion 1 or 2 from fixed groups of types and 0 to all others, then uses
 * that expansion's status to choose between a localized name and a marked fallback. Initialize
 * fills the dictionary once, guarded by a flag.
 */
using System;
using System.Collections.Generic;

public class ShipTypeData {

    public ShipType ShipType;
    public int AssociatedExpansion;
    public string Name = string.Empty;

    public ShipTypeData(ShipType Type) {
        this.ShipType = Type;
        switch (this.ShipType) {
            // Types reaching the default branch keep AssociatedExpansion at 0, which skips the
            // status lookup below.
            default:
                break;
            case ShipType.ZenithBombardment:
            case ShipType.ZenithAutoBomb:
            case ShipType.GrenadeLauncher:
            case ShipType.Golem:
            case ShipType.BrokenGolem:
            case ShipType.AlarmPost:
            case ShipType.AlarmPostSpecial:
            case ShipType.RaidEngine:
            case ShipType.Cloaker_Starship:
            case ShipType.ZenithElectricBomber:
            case ShipType.SentinelFrigate:
            case ShipType.ZenithMirror:
            case ShipType.ZenithParalyzer:
            case ShipType.ShieldBooster:
            case ShipType.ZenithBeamFrigate:
            case ShipType.ZenithChameleon:
            case ShipType.ZenithPolarizer:
            case ShipType.ZenithViralShredder:
            case ShipType.ImpulseReactionEmitter:
            case ShipType.AcidSprayer:
            case ShipType.ZenithSpaceTime:
            case ShipType.RadarJammer:
            case ShipType.PlanetShieldBooster:
            case ShipType.PlanetShieldInhibitor:
            case ShipType.BlackHoleMachine:
            case ShipType.GravityDrill:
            case ShipType.InterplanetaryMunitions:
            case ShipType.ZenithReserve:
            case ShipType.DistributionNode:
            case ShipType.AISuperTerminal:
            case ShipType.AICoProcessor:
                this.AssociatedExpansion = 1;
                break;
            case ShipType.SubroutineAvatar:
            case ShipType.SubroutineFacility:
            case ShipType.YounglingCommando:
            case ShipType.YounglingTiger:
            case ShipType.EnclaveStarship:
            case ShipType.RegenChamber:
            case ShipType.YounglingVulture:
            case ShipType.YounglingWeasel:
            case ShipType.NeinzulHabitat:
            case ShipType.YounglingNanoswarm:
                this.AssociatedExpansion = 2;
                break;
        }
        // Types with expansion 0 use Available, while the others read the status stored at their
        // expansion number. So Game.ExpansionStatuses must have entries at indexes 1 and 2 before
        // any record is built.
        ExpansionsStatus ExpansionStatus = ExpansionsStatus.Available;
        if (this.AssociatedExpansion > 0) {
            ExpansionStatus = Game.ExpansionStatuses[this.AssociatedExpansion];
        }
        // A status with a nonzero underlying value takes its name from the ship-type language
        // table. A zero status falls back to the enum name with an asterisk, so Golem would show
        // as Golem*.
        if (ExpansionStatus != 0) {
            this.Name = Language.CurrentShipTypes.GetValue(((ShipType)this.ShipType).ToString());
        }
        else {
            this.Name = ((ShipType)this.ShipType).ToString() + "*";
        }
    }

    public static Dictionary<ShipType, ShipTypeData> Dictionary = new Dictionary<ShipType, ShipTypeData>();

    private static bool HasInitialized = false;
    public static void Initialize() {
        if (ShipTypeData.HasInitialized == false) {
            ShipTypeData.HasInitialized = true;
            // Covers every integer from Scout's value through 145 inclusive. The indexer
            // assignment overwrites an existing key rather than throwing.
            for (ShipType EachShipType = ShipType.Scout; (int)EachShipType <= 145; EachShipType++) {
                ShipTypeData NewShipTypeData = new ShipTypeData(EachShipType);
                ShipTypeData.Dictionary[EachShipType] = NewShipTypeData;
            }
        }
    }
}
