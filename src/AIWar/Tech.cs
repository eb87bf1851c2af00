/*
 * Builds the catalogue entry for one purchasable tech or one tech category, keyed by a TechType
 * value. The constructor first runs InitializeType, whose switch sets cost, prerequisite, stacking
 * flag, expansion number and image override for single techs, or builds the ordered SubTypes list
 * for the five category values from the current game options. The constructor then decides
 * availability from the expansion number through Game.ExpansionStatuses and, only when available,
 * pulls display strings from Language.CurrentShips or Language.CurrentTechs. All of this reads
 * static game and language state at construction time, so an instance reflects the options,
 * statuses and strings present when it was created and is never recomputed afterwards.
 */
using System;
using System.Collections.Generic;

namespace AIWar {
    /// <summary>
    /// Every member is a plain public field, so callers can overwrite any value after construction;
    /// nothing in the class recomputes names, image or SubTypes if Type or the options change
    /// later, so a fresh Tech must be constructed to pick up new state.
    /// </summary>
    public class Tech {
        /// <summary>
        /// Shared cost of the second tier for the basic ship lines. These four tiers are static
        /// fields rather than constants and are read only inside InitializeType, so changing one
        /// affects only Tech objects constructed afterwards, never those already built.
        /// </summary>
        public static Int32 BASIC_TECH_II = 2500;
        /// <summary>
        /// Third basic tier, twice the second by default; for example UnlockFighterII plus
        /// UnlockFighterIII come to 2500 + 5000 = 7500 in PurchaseCost, and the same holds for the
        /// bomber and missile ship lines.
        /// </summary>
        public static Int32 BASIC_TECH_III = 5000;
        /// <summary>
        /// Second tier for the bonus ship lines. It starts equal to BASIC_TECH_II but is a separate
        /// field, so basic and bonus lines can be repriced independently at runtime.
        /// </summary>
        public static Int32 BONUS_TECH_II = 2500;
        /// <summary>
        /// Third tier for the bonus lines, which also covers every expansion 1 and expansion 2 ship
        /// unlock in InitializeType; a full bonus pair therefore costs 2500 + 5000 = 7500 by
        /// default.
        /// </summary>
        public static Int32 BONUS_TECH_III = 5000;

        /// <summary>
        /// Assigned by the constructor before InitializeType runs, because the switch branches on
        /// it and the name logic converts it to the string used for language keys and images.
        /// </summary>
        public TechType Type;
        /// <summary>
        /// Keeps the TechType default value whenever a case sets none: every chain's first step,
        /// every standalone entry, and the two stacked entries UnlockCounterMissileTurret and
        /// UnlockEMPMine all leave it unset.
        /// </summary>
        public TechType Prerequisite;
        /// <summary>
        /// Filled only when the tech is available; for a single tech it is the shared Unlock word,
        /// a space and NamePart, and for a category it comes from the _Name key. Otherwise it stays
        /// the empty string.
        /// </summary>
        public String NameFull = "";
        /// <summary>
        /// For a single tech, the ship's full name looked up without the Unlock prefix; for a
        /// category, a copy of NameFull. Empty when the tech is unavailable.
        /// </summary>
        public String NamePart = "";
        /// <summary>
        /// Only category types fill this, from the _Description key; every single tech leaves it
        /// empty.
        /// </summary>
        public String CategoryDescription = "";
        /// <summary>
        /// Set only by the single-tech cases; categories and any TechType without a case keep zero,
        /// because the switch has no default branch.
        /// </summary>
        public Int32 PurchaseCost;
        /// <summary>
        /// Set only by the five Category cases. The constructor branches on it to pick ship-name
        /// lookups or category-string lookups, and to decide whether the image fallback runs.
        /// </summary>
        public Boolean IsCategory;
        /// <summary>
        /// Set on upgrade steps. In every SubTypes list built below, each entry with this flag is
        /// added directly after the entry it follows in its chain, and no option check keeps such
        /// an entry while dropping the one before it.
        /// </summary>
        public Boolean IsStackedOnPriorBuyEntry;
        /// <summary>
        /// The constructor treats the value Blank as "no image chosen" and replaces it with the
        /// type name for single techs; categories skip that replacement and keep Blank. A case that
        /// sets its own image keeps it, since only Blank is replaced.
        /// </summary>
        public String ImageName = "Blank";
        /// <summary>
        /// For ships, filled only when the ship table holds a matching _But key; for categories,
        /// from the _Button key. Otherwise it stays empty.
        /// </summary>
        public String ButtonText = "";
        /// <summary>
        /// Zero means base game and skips the status lookup entirely. The cases below use only 1
        /// and 2, the same numbers the category cases test as keys of EnabledExpansions.
        /// </summary>
        public Int32 AssociatedExpansion = 0;
        /// <summary>
        /// Ordered list of member TechType values, filled only by category cases and empty for
        /// single techs. The order of the Add calls is the only ordering, and option-gated groups
        /// are left out entirely rather than added and flagged.
        /// </summary>
        public List<TechType> SubTypes = new List<TechType>();

        /// <summary>
        /// Order of steps matters: Type must be stored before InitializeType reads it, and
        /// InitializeType must finish before the availability and name logic, which reads
        /// AssociatedExpansion, IsCategory and ImageName that only the switch sets.
        /// </summary>
        public Tech(TechType Type) {
            this.Type = Type;
            // For the five category values this reads Game.Instance.Options, so a null
            // Game.Instance would throw a NullReferenceException; single-tech cases touch no
            // outside state here.
            InitializeType();
            // Default status for base-game entries (AssociatedExpansion 0). No category case
            // assigns an expansion number, so categories always keep this Available status.
            ExpansionsStatus ExpansionStatus = ExpansionsStatus.Available;
            if (AssociatedExpansion != 0) {
                // The ContainsKey guard runs before the indexer so an expansion number with no
                // entry is treated as Missing instead of throwing KeyNotFoundException; for
                // example AssociatedExpansion 2 with no key 2 gives Missing.
                if (Game.ExpansionStatuses.ContainsKey(AssociatedExpansion) == true) {
                    ExpansionStatus = Game.ExpansionStatuses[AssociatedExpansion];
                }
                else {
                    ExpansionStatus = ExpansionsStatus.Missing;
                }
            }
            // Full availability and TrialOnly both let strings load. Any other status, Missing
            // included, leaves NameFull, NamePart and ButtonText empty while cost, prerequisite,
            // stacking flag and image from the switch stay set.
            Boolean Available = ExpansionStatus == ExpansionsStatus.Available || ExpansionStatus == ExpansionsStatus.TrialOnly;
            // Single techs and categories use different language tables and different key shapes,
            // so this branch decides which lookup pattern applies.
            if (IsCategory == false) {
                // This image fallback runs even for unavailable techs, so every single tech ends
                // with a non-Blank image: UnlockFighterII gets UnlockFighterII, while
                // UnlockScoutStarshipIII keeps the UnlockScoutStarshipII it was given in the
                // switch.
                if (ImageName == "Blank") ImageName = this.Type.ToString();
                if (Available == true) {
                    // The enum member name is the source for both language keys and images, so
                    // renaming a TechType member changes which strings and pictures are found.
                    String blah = this.Type.ToString();
                    // Only names beginning with Unlock get strings. Every single-tech case in the
                    // switch begins that way; a TechType without that prefix would keep empty
                    // names even when available.
                    if (blah.IndexOf("Unlock") == 0) {
                        // Strips the prefix by length: UnlockFighterII gives FighterII, and
                        // UnlockRiotControlStarshipI gives RiotControlStarshipI, which then forms
                        // the ship-table keys.
                        String ShipName = blah.Substring("Unlock".Length);
                        // Looks up the ship's full name under the stripped name plus _Full, for
                        // example FighterII_Full. Unlike the _But key below, this lookup has no
                        // Contains check before it.
                        NamePart = Language.CurrentShips.GetValue(ShipName + "_Full");
                        // Joins the tech table's shared Unlock word, one space and NamePart, so
                        // every ship unlock's full name follows that one pattern whatever the ship
                        // is.
                        NameFull = Language.CurrentTechs.GetValue("Unlock") + " " + NamePart;
                        // The button label is optional per ship, hence the Contains check; without
                        // a FighterII_But key, for example, ButtonText stays empty.
                        if (Language.CurrentShips.Contains(ShipName + "_But") == true) {
                            ButtonText = Language.CurrentShips.GetValue(ShipName + "_But");
                        }
                    }
                }
            }
            else {
                // Always true with the shown switch, because categories never set
                // AssociatedExpansion and so keep the Available status from the start of the
                // constructor.
                if (Available == true) {
                    // Category keys are the enum name plus a suffix, since adding an enum to a
                    // string calls its ToString: CategoryEconomy yields CategoryEconomy_Button,
                    // CategoryEconomy_Name and CategoryEconomy_Description.
                    ButtonText = Language.CurrentTechs.GetValue(this.Type + "_Button");
                    NameFull = Language.CurrentTechs.GetValue(this.Type + "_Name");
                    // Categories have no separate short name, so NamePart mirrors NameFull and
                    // readers of either field see the same text.
                    NamePart = NameFull;
                    CategoryDescription = Language.CurrentTechs.GetValue(this.Type + "_Description");
                }
            }
        }

        /// <summary>
        /// Fills per-type data through one switch with no default branch, so an unlisted TechType
        /// keeps every field initializer: cost 0, default Prerequisite, not stacked, not a
        /// category, no expansion. Single-tech cases only assign fields; the category cases also
        /// read Game.Instance.Options to build SubTypes.
        /// </summary>
        private void InitializeType() {
            switch (Type) {
                // ARMORY FUNCTIONS
                #region Armory
                case TechType.UnlockArmoredScout:
                    // First step of a chain: only a cost is set, leaving Prerequisite at its
                    // default and the stacking flag false.
                    PurchaseCost = 1000;
                    break;
                case TechType.UnlockStealthScout:
                    // Second step stacked on UnlockArmoredScout; the two together cost 1000 + 2000
                    // = 3000 in PurchaseCost. CategoryIIthruIII lists both only when cloaking is
                    // on.
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = 2000;
                    Prerequisite = TechType.UnlockArmoredScout;
                    break;

                // Basic ship lines price through the BASIC_TECH statics rather than literals, so
                // their costs move together if those fields are changed before construction.
                case TechType.UnlockFighterII:
                    PurchaseCost = Tech.BASIC_TECH_II;
                    break;
                // Each third-tier case repeats three assignments: the stacking flag, the tier III
                // price, and the matching tier II unlock as Prerequisite; a new line should follow
                // the same shape.
                case TechType.UnlockFighterIII:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = Tech.BASIC_TECH_III;
                    Prerequisite = TechType.UnlockFighterII;
                    break;
                case TechType.UnlockBomberII:
                    PurchaseCost = Tech.BASIC_TECH_II;
                    break;
                case TechType.UnlockBomberIII:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = Tech.BASIC_TECH_III;
                    Prerequisite = TechType.UnlockBomberII;
                    break;
                case TechType.UnlockMissileShipII:
                    PurchaseCost = Tech.BASIC_TECH_II;
                    break;
                // Third step of the missile ship line under a different name: stacked on
                // UnlockMissileShipII and priced at the basic tier III rate, 2500 + 5000 = 7500
                // for both.
                case TechType.UnlockCruiser:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = Tech.BASIC_TECH_III;
                    Prerequisite = TechType.UnlockMissileShipII;
                    break;

                // From here to the end of the ship lines, prices come from the BONUS_TECH statics
                // instead of BASIC_TECH, even though the default values match.
                case TechType.UnlockBulletproofFighterII:
                    PurchaseCost = Tech.BONUS_TECH_II;
                    break;
                case TechType.UnlockBulletproofFighterIII:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = Tech.BONUS_TECH_III;
                    Prerequisite = TechType.UnlockBulletproofFighterII;
                    break;
                case TechType.UnlockArmorShipII:
                    PurchaseCost = Tech.BONUS_TECH_II;
                    break;
                case TechType.UnlockArmorShipIII:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = Tech.BONUS_TECH_III;
                    Prerequisite = TechType.UnlockArmorShipII;
                    break;
                case TechType.UnlockAntiArmorShipII:
                    PurchaseCost = Tech.BONUS_TECH_II;
                    break;
                case TechType.UnlockAntiArmorShipIII:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = Tech.BONUS_TECH_III;
                    Prerequisite = TechType.UnlockAntiArmorShipII;
                    break;
                case TechType.UnlockMLRSII:
                    PurchaseCost = Tech.BONUS_TECH_II;
                    break;
                case TechType.UnlockMLRSIII:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = Tech.BONUS_TECH_III;
                    Prerequisite = TechType.UnlockMLRSII;
                    break;
                case TechType.UnlockRaiderII:
                    PurchaseCost = Tech.BONUS_TECH_II;
                    break;
                case TechType.UnlockRaiderIII:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = Tech.BONUS_TECH_III;
                    Prerequisite = TechType.UnlockRaiderII;
                    break;
                case TechType.UnlockParasiteII:
                    PurchaseCost = Tech.BONUS_TECH_II;
                    break;
                case TechType.UnlockParasiteIII:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = Tech.BONUS_TECH_III;
                    Prerequisite = TechType.UnlockParasiteII;
                    break;
                // These cloaking-related lines are priced unconditionally here; CategoryIIthruIII
                // decides whether they are listed, and adds the raptor pair only when cloaking is
                // on.
                case TechType.UnlockRaptorII:
                    PurchaseCost = Tech.BONUS_TECH_II;
                    break;
                case TechType.UnlockRaptorIII:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = Tech.BONUS_TECH_III;
                    Prerequisite = TechType.UnlockRaptorII;
                    break;
                case TechType.UnlockSniperII:
                    PurchaseCost = Tech.BONUS_TECH_II;
                    break;
                case TechType.UnlockSniperIII:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = Tech.BONUS_TECH_III;
                    Prerequisite = TechType.UnlockSniperII;
                    break;
                case TechType.UnlockSpaceTankII:
                    PurchaseCost = Tech.BONUS_TECH_II;
                    break;
                case TechType.UnlockSpaceTankIII:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = Tech.BONUS_TECH_III;
                    Prerequisite = TechType.UnlockSpaceTankII;
                    break;
                case TechType.UnlockElectricShuttleII:
                    PurchaseCost = Tech.BONUS_TECH_II;
                    break;
                case TechType.UnlockElectricShuttleIII:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = Tech.BONUS_TECH_III;
                    Prerequisite = TechType.UnlockElectricShuttleII;
                    break;
                case TechType.UnlockVorticularCutlassII:
                    PurchaseCost = Tech.BONUS_TECH_II;
                    break;
                case TechType.UnlockVorticularCutlassIII:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = Tech.BONUS_TECH_III;
                    Prerequisite = TechType.UnlockVorticularCutlassII;
                    break;
                case TechType.UnlockInfiltratorII:
                    PurchaseCost = Tech.BONUS_TECH_II;
                    break;
                case TechType.UnlockInfiltratorIII:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = Tech.BONUS_TECH_III;
                    Prerequisite = TechType.UnlockInfiltratorII;
                    break;
                case TechType.UnlockSpiderII:
                    PurchaseCost = Tech.BONUS_TECH_II;
                    break;
                case TechType.UnlockSpiderIII:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = Tech.BONUS_TECH_III;
                    Prerequisite = TechType.UnlockSpiderII;
                    break;
                case TechType.UnlockLazerGatlingII:
                    PurchaseCost = Tech.BONUS_TECH_II;
                    break;
                case TechType.UnlockLazerGatlingIII:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = Tech.BONUS_TECH_III;
                    Prerequisite = TechType.UnlockLazerGatlingII;
                    break;
                // Autocannon minipod pair, listed by CategoryIIthruIII only inside its cloaking
                // check.
                case TechType.UnlockAutocannonMinipodII:
                    PurchaseCost = Tech.BONUS_TECH_II;
                    break;
                case TechType.UnlockAutocannonMinipodIII:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = Tech.BONUS_TECH_III;
                    Prerequisite = TechType.UnlockAutocannonMinipodII;
                    break;
                case TechType.UnlockDeflectorDroneII:
                    PurchaseCost = Tech.BONUS_TECH_II;
                    break;
                case TechType.UnlockDeflectorDroneIII:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = Tech.BONUS_TECH_III;
                    Prerequisite = TechType.UnlockDeflectorDroneII;
                    break;
                case TechType.UnlockSpacePlaneII:
                    PurchaseCost = Tech.BONUS_TECH_II;
                    break;
                case TechType.UnlockSpacePlaneIII:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = Tech.BONUS_TECH_III;
                    Prerequisite = TechType.UnlockSpacePlaneII;
                    break;
                case TechType.UnlockShieldBearerII:
                    PurchaseCost = Tech.BONUS_TECH_II;
                    break;
                case TechType.UnlockShieldBearerIII:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = Tech.BONUS_TECH_III;
                    Prerequisite = TechType.UnlockShieldBearerII;
                    break;
                // Both teleport pairs are listed by CategoryIIthruIII only when HasTeleporting is
                // on.
                case TechType.UnlockTeleportRaiderII:
                    PurchaseCost = Tech.BONUS_TECH_II;
                    break;
                case TechType.UnlockTeleportRaiderIII:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = Tech.BONUS_TECH_III;
                    Prerequisite = TechType.UnlockTeleportRaiderII;
                    break;
                case TechType.UnlockTeleportBattleStationII:
                    PurchaseCost = Tech.BONUS_TECH_II;
                    break;
                case TechType.UnlockTeleportBattleStationIII:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = Tech.BONUS_TECH_III;
                    Prerequisite = TechType.UnlockTeleportBattleStationII;
                    break;
                case TechType.UnlockMicroFighterII:
                    PurchaseCost = Tech.BONUS_TECH_II;
                    break;
                case TechType.UnlockMicroFighterIII:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = Tech.BONUS_TECH_III;
                    Prerequisite = TechType.UnlockMicroFighterII;
                    break;
                // The ether jet pair needs both cloaking and tractor beams to be listed, the
                // strictest gate among the base ship lines.
                case TechType.UnlockEtherJetII:
                    PurchaseCost = Tech.BONUS_TECH_II;
                    break;
                case TechType.UnlockEtherJetIII:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = Tech.BONUS_TECH_III;
                    Prerequisite = TechType.UnlockEtherJetII;
                    break;
                case TechType.UnlockVampireClawII:
                    PurchaseCost = Tech.BONUS_TECH_II;
                    break;
                case TechType.UnlockVampireClawIII:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = Tech.BONUS_TECH_III;
                    Prerequisite = TechType.UnlockVampireClawII;
                    break;
                case TechType.UnlockEyeBotII:
                    PurchaseCost = Tech.BONUS_TECH_II;
                    break;
                case TechType.UnlockEyeBotIII:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = Tech.BONUS_TECH_III;
                    Prerequisite = TechType.UnlockEyeBotII;
                    break;
                case TechType.UnlockMunitionsBoosterII:
                    PurchaseCost = Tech.BONUS_TECH_II;
                    break;
                case TechType.UnlockMunitionsBoosterIII:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = Tech.BONUS_TECH_III;
                    Prerequisite = TechType.UnlockMunitionsBoosterII;
                    break;

                #region Power Through Ascension
                // Expansion 1 ship lines use the same bonus pricing plus AssociatedExpansion 1,
                // which the constructor checks against Game.ExpansionStatuses to decide whether
                // strings load.
                case TechType.UnlockZenithBombardmentII:
                    PurchaseCost = Tech.BONUS_TECH_II;
                    AssociatedExpansion = 1;
                    break;
                // Both tiers of an expansion pair carry the expansion number, so neither step gets
                // names when that expansion's status is missing or not Available or TrialOnly.
                case TechType.UnlockZenithBombardmentIII:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = Tech.BONUS_TECH_III;
                    Prerequisite = TechType.UnlockZenithBombardmentII;
                    AssociatedExpansion = 1;
                    break;

                case TechType.UnlockZenithAutoBombII:
                    PurchaseCost = Tech.BONUS_TECH_II;
                    AssociatedExpansion = 1;
                    break;
                case TechType.UnlockZenithAutoBombIII:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = Tech.BONUS_TECH_III;
                    Prerequisite = TechType.UnlockZenithAutoBombII;
                    AssociatedExpansion = 1;
                    break;
                case TechType.UnlockGrenadeLauncherII:
                    PurchaseCost = Tech.BONUS_TECH_II;
                    AssociatedExpansion = 1;
                    break;
                case TechType.UnlockGrenadeLauncherIII:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = Tech.BONUS_TECH_III;
                    Prerequisite = TechType.UnlockGrenadeLauncherII;
                    AssociatedExpansion = 1;
                    break;
                case TechType.UnlockZenithElectricBomberII:
                    PurchaseCost = Tech.BONUS_TECH_II;
                    AssociatedExpansion = 1;
                    break;
                case TechType.UnlockZenithElectricBomberIII:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = Tech.BONUS_TECH_III;
                    Prerequisite = TechType.UnlockZenithElectricBomberII;
                    AssociatedExpansion = 1;
                    break;

                case TechType.UnlockSentinelFrigateII:
                    PurchaseCost = Tech.BONUS_TECH_II;
                    AssociatedExpansion = 1;
                    break;
                case TechType.UnlockSentinelFrigateIII:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = Tech.BONUS_TECH_III;
                    Prerequisite = TechType.UnlockSentinelFrigateII;
                    AssociatedExpansion = 1;
                    break;
                case TechType.UnlockZenithMirrorII:
                    PurchaseCost = Tech.BONUS_TECH_II;
                    AssociatedExpansion = 1;
                    break;
                case TechType.UnlockZenithMirrorIII:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = Tech.BONUS_TECH_III;
                    Prerequisite = TechType.UnlockZenithMirrorII;
                    AssociatedExpansion = 1;
                    break;
                case TechType.UnlockZenithParalyzerII:
                    PurchaseCost = Tech.BONUS_TECH_II;
                    AssociatedExpansion = 1;
                    break;
                case TechType.UnlockZenithParalyzerIII:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = Tech.BONUS_TECH_III;
                    Prerequisite = TechType.UnlockZenithParalyzerII;
                    AssociatedExpansion = 1;
                    break;
                case TechType.UnlockShieldBoosterII:
                    PurchaseCost = Tech.BONUS_TECH_II;
                    AssociatedExpansion = 1;
                    break;
                case TechType.UnlockShieldBoosterIII:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = Tech.BONUS_TECH_III;
                    Prerequisite = TechType.UnlockShieldBoosterII;
                    AssociatedExpansion = 1;
                    break;
                case TechType.UnlockZenithBeamFrigateII:
                    PurchaseCost = Tech.BONUS_TECH_II;
                    AssociatedExpansion = 1;
                    break;

                case TechType.UnlockZenithBeamFrigateIII:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = Tech.BONUS_TECH_III;
                    Prerequisite = TechType.UnlockZenithBeamFrigateII;
                    AssociatedExpansion = 1;
                    break;
                case TechType.UnlockZenithChameleonII:
                    PurchaseCost = Tech.BONUS_TECH_II;
                    AssociatedExpansion = 1;
                    break;

                case TechType.UnlockZenithChameleonIII:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = Tech.BONUS_TECH_III;
                    Prerequisite = TechType.UnlockZenithChameleonII;
                    AssociatedExpansion = 1;
                    break;
                case TechType.UnlockZenithPolarizerII:
                    PurchaseCost = Tech.BONUS_TECH_II;
                    AssociatedExpansion = 1;
                    break;
                case TechType.UnlockZenithPolarizerIII:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = Tech.BONUS_TECH_III;
                    Prerequisite = TechType.UnlockZenithPolarizerII;
                    AssociatedExpansion = 1;
                    break;

                case TechType.UnlockZenithViralShredderII:
                    PurchaseCost = Tech.BONUS_TECH_II;
                    AssociatedExpansion = 1;
                    break;
                case TechType.UnlockZenithViralShredderIII:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = Tech.BONUS_TECH_III;
                    Prerequisite = TechType.UnlockZenithViralShredderII;
                    AssociatedExpansion = 1;
                    break;
                case TechType.UnlockImpulseReactionEmitterII:
                    PurchaseCost = Tech.BONUS_TECH_II;
                    AssociatedExpansion = 1;
                    break;
                case TechType.UnlockImpulseReactionEmitterIII:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = Tech.BONUS_TECH_III;
                    Prerequisite = TechType.UnlockImpulseReactionEmitterII;
                    AssociatedExpansion = 1;
                    break;
                case TechType.UnlockAcidSprayerII:
                    PurchaseCost = Tech.BONUS_TECH_II;
                    AssociatedExpansion = 1;
                    break;
                case TechType.UnlockAcidSprayerIII:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = Tech.BONUS_TECH_III;
                    Prerequisite = TechType.UnlockAcidSprayerII;
                    AssociatedExpansion = 1;
                    break;
                #endregion

                #region Path of Blight
                // Expansion 2 ship lines follow the same pattern with AssociatedExpansion 2;
                // CategoryIIthruIII lists them only when key 2 is in EnabledExpansions.
                case TechType.UnlockYounglingCommandoII:
                    PurchaseCost = Tech.BONUS_TECH_II;
                    AssociatedExpansion = 2;
                    break;
                case TechType.UnlockYounglingCommandoIII:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = Tech.BONUS_TECH_III;
                    Prerequisite = TechType.UnlockYounglingCommandoII;
                    AssociatedExpansion = 2;
                    break;

                case TechType.UnlockYounglingTigerII:
                    PurchaseCost = Tech.BONUS_TECH_II;
                    AssociatedExpansion = 2;
                    break;
                case TechType.UnlockYounglingTigerIII:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = Tech.BONUS_TECH_III;
                    Prerequisite = TechType.UnlockYounglingTigerII;
                    AssociatedExpansion = 2;
                    break;
                case TechType.UnlockYounglingVultureII:
                    PurchaseCost = Tech.BONUS_TECH_II;
                    AssociatedExpansion = 2;
                    break;
                case TechType.UnlockYounglingVultureIII:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = Tech.BONUS_TECH_III;
                    Prerequisite = TechType.UnlockYounglingVultureII;
                    AssociatedExpansion = 2;
                    break;
                case TechType.UnlockYounglingWeaselII:
                    PurchaseCost = Tech.BONUS_TECH_II;
                    AssociatedExpansion = 2;
                    break;
                case TechType.UnlockYounglingWeaselIII:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = Tech.BONUS_TECH_III;
                    Prerequisite = TechType.UnlockYounglingWeaselII;
                    AssociatedExpansion = 2;
                    break;

                // The nanoswarm pair is listed only when expansion 2 is enabled and parasites are
                // also on.
                case TechType.UnlockYounglingNanoswarmII:
                    PurchaseCost = Tech.BONUS_TECH_II;
                    AssociatedExpansion = 2;
                    break;
                case TechType.UnlockYounglingNanoswarmIII:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = Tech.BONUS_TECH_III;
                    Prerequisite = TechType.UnlockYounglingNanoswarmII;
                    AssociatedExpansion = 2;
                    break;

                #endregion

                #endregion

                #region Turrets
                // Turret prices are fixed literals rather than the tier statics, so changing
                // BASIC_TECH or BONUS_TECH fields leaves them unchanged. TurretII plus TurretIII
                // cost 750 + 1500 = 2250.
                case TechType.UnlockTurretII:
                    PurchaseCost = 750;
                    break;
                case TechType.UnlockTurretIII:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = 1500;
                    Prerequisite = TechType.UnlockTurretII;
                    break;

                // Three-step chain whose first step has no numeral: MissileTurret, then II stacked
                // on it, then III stacked on II, 1000 + 2000 + 3000 = 6000 in all.
                case TechType.UnlockMissileTurret:
                    PurchaseCost = 1000;
                    break;
                case TechType.UnlockMissileTurretII:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = 2000;
                    Prerequisite = TechType.UnlockMissileTurret;
                    break;
                case TechType.UnlockMissileTurretIII:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = 3000;
                    Prerequisite = TechType.UnlockMissileTurretII;
                    break;

                case TechType.UnlockCounterNegativeEnergyTurret:
                    PurchaseCost = 1000;
                    break;
                // Stacked yet given no Prerequisite, so Prerequisite keeps its default;
                // CategoryTurret adds it directly after UnlockCounterNegativeEnergyTurret.
                case TechType.UnlockCounterMissileTurret:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = 4000;
                    break;
                // Tractor beam turrets are listed in CategoryTurret only when HasTractorBeams is
                // on; the pair costs 2000 + 4000 = 6000.
                case TechType.UnlockTractorBeamTurretII:
                    PurchaseCost = 2000;
                    break;
                case TechType.UnlockTractorBeamTurretIII:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = 4000;
                    Prerequisite = TechType.UnlockTractorBeamTurretII;
                    break;
                // Gravitational chain: base 2000, then II 3000 and III 4000, each naming the step
                // before, for 9000 in total.
                case TechType.UnlockGravitationalTurret:
                    PurchaseCost = 2000;
                    break;
                case TechType.UnlockGravitationalTurretII:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = 3000;
                    Prerequisite = TechType.UnlockGravitationalTurret;
                    break;
                case TechType.UnlockGravitationalTurretIII:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = 4000;
                    Prerequisite = TechType.UnlockGravitationalTurretII;
                    break;
                case TechType.UnlockMLRSTurretII:
                    PurchaseCost = 2000;
                    break;
                // Assignment order inside a case has no effect; Prerequisite before PurchaseCost
                // gives the same result as the reverse order used elsewhere.
                case TechType.UnlockMLRSTurretIII:
                    IsStackedOnPriorBuyEntry = true;
                    Prerequisite = TechType.UnlockMLRSTurretII;
                    PurchaseCost = 3000;
                    break;

                // Flak chain: 750, 1750 and 2250, so all three steps total 4750.
                case TechType.UnlockFlakTurret:
                    PurchaseCost = 750;
                    break;
                case TechType.UnlockFlakTurretII:
                    IsStackedOnPriorBuyEntry = true;
                    Prerequisite = TechType.UnlockFlakTurret;
                    PurchaseCost = 1750;
                    break;
                case TechType.UnlockFlakTurretIII:
                    IsStackedOnPriorBuyEntry = true;
                    Prerequisite = TechType.UnlockFlakTurretII;
                    PurchaseCost = 2250;
                    break;

                // Lazer chain: 500, then 2500 and 3500 for the stacked steps, 6500 in all.
                case TechType.UnlockLazerTurret:
                    PurchaseCost = 500;
                    break;
                case TechType.UnlockLazerTurretII:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = 2500;
                    Prerequisite = TechType.UnlockLazerTurret;
                    break;
                case TechType.UnlockLazerTurretIII:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = 3500;
                    Prerequisite = TechType.UnlockLazerTurretII;
                    break;

                // The only four-step turret chain: II names the base, III names II and IV names
                // III, with costs 2000, 3000, 3500 and 3000, totalling 11500.
                case TechType.UnlockHeavyBeamTurret:
                    PurchaseCost = 2000;
                    break;
                case TechType.UnlockHeavyBeamTurretII:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = 3000;
                    Prerequisite = TechType.UnlockHeavyBeamTurret;
                    break;
                case TechType.UnlockHeavyBeamTurretIII:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = 3500;
                    Prerequisite = TechType.UnlockHeavyBeamTurretII;
                    break;
                case TechType.UnlockHeavyBeamTurretIV:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = 3000;
                    Prerequisite = TechType.UnlockHeavyBeamTurretIII;
                    break;

                // Lightning chain: 500, 1500 and 2000, totalling 4000.
                case TechType.UnlockLightningTurret:
                    PurchaseCost = 500;
                    break;
                case TechType.UnlockLightningTurretII:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = 1500;
                    Prerequisite = TechType.UnlockLightningTurret;
                    break;
                case TechType.UnlockLightningTurretIII:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = 2000;
                    Prerequisite = TechType.UnlockLightningTurretII;
                    break;

                // Standalone turret with no further steps, no stacking and no prerequisite.
                case TechType.UnlockSpiderTurret:
                    PurchaseCost = 3000;
                    break;
                #endregion

                #region Starships
                // The scout starship line starts at tier II; III and IV reuse the tier II image.
                case TechType.UnlockScoutStarshipII:
                    PurchaseCost = 1500;
                    break;

                case TechType.UnlockScoutStarshipIII:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = 3000;
                    Prerequisite = TechType.UnlockScoutStarshipII;
                    // Setting an image here keeps it, since the constructor replaces only Blank;
                    // tier III therefore shows the tier II picture.
                    ImageName = "UnlockScoutStarshipII";
                    break;

                case TechType.UnlockScoutStarshipIV:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = 4500;
                    Prerequisite = TechType.UnlockScoutStarshipIII;
                    ImageName = "UnlockScoutStarshipII";
                    break;

                // Raid chain: 3000, 4000 and 4000, totalling 11000; its second and third steps
                // share a price.
                case TechType.UnlockRaidStarship:
                    PurchaseCost = 3000;
                    break;
                case TechType.UnlockRaidStarshipII:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = 4000;
                    Prerequisite = TechType.UnlockRaidStarship;
                    break;
                case TechType.UnlockRaidStarshipIII:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = 4000;
                    Prerequisite = TechType.UnlockRaidStarshipII;
                    break;

                // Leech chain: 4000, 5000 and 6000, totalling 15000; CategoryStarship lists it
                // only when parasites are on.
                case TechType.UnlockLeechStarship:
                    PurchaseCost = 4000;
                    break;
                case TechType.UnlockLeechStarshipII:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = 5000;
                    Prerequisite = TechType.UnlockLeechStarship;
                    break;
                case TechType.UnlockLeechStarshipIII:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = 6000;
                    Prerequisite = TechType.UnlockLeechStarshipII;
                    break;

                // Flagship, Zinth and Spire form one chain under different names: Zinth requires
                // Flagship and Spire requires Zinth, costing 2000 + 5000 + 7000 = 14000.
                case TechType.UnlockFlagship:
                    PurchaseCost = 2000;
                    break;
                case TechType.UnlockZinthStarship:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = 5000;
                    Prerequisite = TechType.UnlockFlagship;
                    break;
                case TechType.UnlockSpireStarship:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = 7000;
                    Prerequisite = TechType.UnlockZinthStarship;
                    break;

                // Dreadnought chain: 3000, 5000 and 7000, totalling 15000.
                case TechType.UnlockDreadnought:
                    PurchaseCost = 3000;
                    break;
                case TechType.UnlockDreadnoughtII:
                    IsStackedOnPriorBuyEntry = true;
                    Prerequisite = TechType.UnlockDreadnought;
                    PurchaseCost = 5000;
                    break;
                case TechType.UnlockDreadnoughtIII:
                    IsStackedOnPriorBuyEntry = true;
                    Prerequisite = TechType.UnlockDreadnoughtII;
                    PurchaseCost = 7000;
                    break;

                // Cloaker starships belong to expansion 1, and CategoryStarship lists them only
                // when expansion 1 is enabled and cloaking is on.
                case TechType.UnlockCloakerStarship:
                    PurchaseCost = 1000;
                    AssociatedExpansion = 1;
                    break;
                case TechType.UnlockCloakerStarshipII:
                    IsStackedOnPriorBuyEntry = true;
                    Prerequisite = TechType.UnlockCloakerStarship;
                    PurchaseCost = 3000;
                    AssociatedExpansion = 1;
                    break;
                case TechType.UnlockCloakerStarshipIII:
                    IsStackedOnPriorBuyEntry = true;
                    Prerequisite = TechType.UnlockCloakerStarshipII;
                    PurchaseCost = 5000;
                    AssociatedExpansion = 1;
                    break;

                // This chain starts at an explicitly numbered tier I: 2500, 3500 and 4500,
                // totalling 10500.
                case TechType.UnlockRiotControlStarshipI:
                    PurchaseCost = 2500;
                    break;
                case TechType.UnlockRiotControlStarshipII:
                    IsStackedOnPriorBuyEntry = true;
                    Prerequisite = TechType.UnlockRiotControlStarshipI;
                    PurchaseCost = 3500;
                    break;
                case TechType.UnlockRiotControlStarshipIII:
                    IsStackedOnPriorBuyEntry = true;
                    Prerequisite = TechType.UnlockRiotControlStarshipII;
                    PurchaseCost = 4500;
                    break;

                // Expansion 2 starship with four steps costing 2000, 3000, 5000 and 10000, so the
                // whole chain sums to 20000.
                case TechType.UnlockNeinzulEnclaveStarship:
                    PurchaseCost = 2000;
                    AssociatedExpansion = 2;
                    break;
                case TechType.UnlockNeinzulEnclaveStarshipII:
                    IsStackedOnPriorBuyEntry = true;
                    Prerequisite = TechType.UnlockNeinzulEnclaveStarship;
                    PurchaseCost = 3000;
                    AssociatedExpansion = 2;
                    break;
                case TechType.UnlockNeinzulEnclaveStarshipIII:
                    IsStackedOnPriorBuyEntry = true;
                    Prerequisite = TechType.UnlockNeinzulEnclaveStarshipII;
                    PurchaseCost = 5000;
                    AssociatedExpansion = 2;
                    break;
                case TechType.UnlockNeinzulEnclaveStarshipIV:
                    IsStackedOnPriorBuyEntry = true;
                    Prerequisite = TechType.UnlockNeinzulEnclaveStarshipIII;
                    PurchaseCost = 10000;
                    AssociatedExpansion = 2;
                    break;
                #endregion

                #region Defenses
                // Defense entries are mostly single standalone purchases with no Prerequisite and
                // no stacking.
                case TechType.UnlockSensor:
                    PurchaseCost = 250;
                    break;
                case TechType.UnlockTransportShipII:
                    PurchaseCost = 4000;
                    break;
                case TechType.UnlockMobileRepairStation:
                    PurchaseCost = 4000;
                    break;
                case TechType.UnlockHarvesterExoShield:
                    PurchaseCost = 500;
                    break;
                // Expansion-tagged defenses: this one uses expansion 1 and the next expansion 2;
                // CategoryDefense adds each only when that number is a key of EnabledExpansions.
                case TechType.UnlockZenithSpaceTimeManipulator:
                    PurchaseCost = 1000;
                    AssociatedExpansion = 1;
                    break;
                case TechType.UnlockNeinzulRegenerationChamber:
                    PurchaseCost = 1000;
                    AssociatedExpansion = 2;
                    break;
                case TechType.UnlockDecloaker:
                    PurchaseCost = 1000;
                    break;
                // The tachyon emitter pair is priced among defenses but listed in CategoryTurret,
                // and only when cloaking is on; the pair costs 500 + 1000 = 1500.
                case TechType.UnlockTachyonBeamEmitter:
                    PurchaseCost = 500;
                    break;
                case TechType.UnlockStealthTachyonBeamEmitter:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = 1000;
                    Prerequisite = TechType.UnlockTachyonBeamEmitter;
                    break;
                // Mines are listed in CategoryDefense only when cloaking, mines and expansion 1
                // are all on.
                case TechType.UnlockAreaMine:
                    PurchaseCost = 4000;
                    AssociatedExpansion = 1;
                    break;
                // Stacked without a Prerequisite; CategoryDefense adds it directly after
                // UnlockAreaMine, and both carry expansion 1.
                case TechType.UnlockEMPMine:
                    PurchaseCost = 1500;
                    AssociatedExpansion = 1;
                    IsStackedOnPriorBuyEntry = true;
                    break;
                case TechType.UnlockFortress:
                    PurchaseCost = 3000;
                    break;
                case TechType.UnlockFortressII:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = 4000;
                    Prerequisite = TechType.UnlockFortress;
                    break;
                // Third step of the fortress chain: Fortress 3000, FortressII 4000, FlyingFortress
                // 5000, 12000 in all.
                case TechType.UnlockFlyingFortress:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = 5000;
                    Prerequisite = TechType.UnlockFortressII;
                    break;
                // Force field pair: the mobile version is stacked on the generator, 2000 + 4000 =
                // 6000.
                case TechType.UnlockForceFieldGenerator:
                    PurchaseCost = 2000;
                    break;
                case TechType.UnlockMobileForceFieldGenerator:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = 4000;
                    Prerequisite = TechType.UnlockForceFieldGenerator;
                    break;
                #endregion

                #region Economy
                // Economy upgrades start at tier II; the engineer drone pair costs 1000 + 3000 =
                // 4000.
                case TechType.UnlockEngineerDroneII:
                    PurchaseCost = 1000;
                    break;
                case TechType.UnlockEngineerDroneIII:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = 3000;
                    Prerequisite = TechType.UnlockEngineerDroneII;
                    break;
                case TechType.UnlockMetalHarvesterII:
                    PurchaseCost = 2000;
                    break;
                // The harvester third tiers reuse their tier II images; each pair costs 2000 +
                // 2500 = 4500.
                case TechType.UnlockMetalHarvesterIII:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = 2500;
                    Prerequisite = TechType.UnlockMetalHarvesterII;
                    ImageName = "UnlockMetalHarvesterII";
                    break;
                case TechType.UnlockCrystalHarvesterII:
                    PurchaseCost = 2000;
                    break;

                case TechType.UnlockCrystalHarvesterIII:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = 2500;
                    Prerequisite = TechType.UnlockCrystalHarvesterII;
                    ImageName = "UnlockCrystalHarvesterII";
                    break;
                case TechType.UnlockOrbitalCommandStationII:
                    PurchaseCost = 4000;
                    break;
                case TechType.UnlockOrbitalCommandStationIII:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = 5000;
                    Prerequisite = TechType.UnlockOrbitalCommandStationII;
                    break;
                // Military and logistical command stations are separate chains from the plain one
                // but borrow its images at both tiers.
                case TechType.UnlockMilitaryOrbitalCommandStationII:
                    PurchaseCost = 4000;
                    ImageName = "UnlockOrbitalCommandStationII";
                    break;
                case TechType.UnlockMilitaryOrbitalCommandStationIII:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = 5000;
                    Prerequisite = TechType.UnlockMilitaryOrbitalCommandStationII;
                    ImageName = "UnlockOrbitalCommandStationIII";
                    break;
                case TechType.UnlockLogisticalOrbitalCommandStationII:
                    PurchaseCost = 4000;
                    ImageName = "UnlockOrbitalCommandStationII";
                    break;
                case TechType.UnlockLogisticalOrbitalCommandStationIII:
                    IsStackedOnPriorBuyEntry = true;
                    PurchaseCost = 5000;
                    Prerequisite = TechType.UnlockLogisticalOrbitalCommandStationII;
                    ImageName = "UnlockOrbitalCommandStationIII";
                    break;
                // Standalone entry with no chain and no stacking.
                case TechType.UnlockOrbitalCommandStationWarpJammer:
                    PurchaseCost = 5000;
                    break;
                #endregion

                #region Categories
                // Category cases set IsCategory and fill SubTypes instead of a cost; every entry
                // added here names a TechType that has its own case above.
                case TechType.CategoryEconomy:
                    IsCategory = true;
                    SubTypes.Add(TechType.UnlockEngineerDroneII);
                    // The third engineer drone tier is listed only when cloaking is on; its tier
                    // II step is always listed, so the stacked entry never appears without the one
                    // before it.
                    if (Game.Instance.Options.HasCloaking == true) SubTypes.Add(TechType.UnlockEngineerDroneIII);
                    SubTypes.Add(TechType.UnlockMetalHarvesterII);
                    SubTypes.Add(TechType.UnlockMetalHarvesterIII);
                    SubTypes.Add(TechType.UnlockCrystalHarvesterII);
                    SubTypes.Add(TechType.UnlockCrystalHarvesterIII);
                    SubTypes.Add(TechType.UnlockOrbitalCommandStationII);
                    SubTypes.Add(TechType.UnlockOrbitalCommandStationIII);
                    SubTypes.Add(TechType.UnlockMilitaryOrbitalCommandStationII);
                    SubTypes.Add(TechType.UnlockMilitaryOrbitalCommandStationIII);
                    SubTypes.Add(TechType.UnlockLogisticalOrbitalCommandStationII);
                    SubTypes.Add(TechType.UnlockLogisticalOrbitalCommandStationIII);
                    SubTypes.Add(TechType.UnlockOrbitalCommandStationWarpJammer);
                    break;
                // Defense category: four base entries always, then expansion, cloaking, mine and
                // heavy-defense groups.
                case TechType.CategoryDefense:
                    IsCategory = true;
                    SubTypes.Add(TechType.UnlockSensor);
                    SubTypes.Add(TechType.UnlockTransportShipII);
                    SubTypes.Add(TechType.UnlockMobileRepairStation);
                    SubTypes.Add(TechType.UnlockHarvesterExoShield);
                    // Expansion checks here use Game.Instance.Options.EnabledExpansions keys,
                    // while the constructor uses Game.ExpansionStatuses, so a listed entry can
                    // still end up with empty names if its status is not Available or TrialOnly.
                    if (Game.Instance.Options.EnabledExpansions.ContainsKey(1) == true) SubTypes.Add(TechType.UnlockZenithSpaceTimeManipulator);
                    if (Game.Instance.Options.EnabledExpansions.ContainsKey(2) == true) SubTypes.Add(TechType.UnlockNeinzulRegenerationChamber);
                    // The decloaker needs only cloaking, while both mines need cloaking, mines and
                    // expansion 1 together; the two mines are always added as a pair.
                    if (Game.Instance.Options.HasCloaking == true) {                        
                        SubTypes.Add(TechType.UnlockDecloaker);
                        if (Game.Instance.Options.HasMines == true) {
                            if (Game.Instance.Options.EnabledExpansions.ContainsKey(1) == true) {
                                SubTypes.Add(TechType.UnlockAreaMine);
                                SubTypes.Add(TechType.UnlockEMPMine);
                            }
                        }
                    }
                    // Heavy defense adds the two-step force field chain and the three-step
                    // fortress chain, each step directly after the one before it.
                    if (Game.Instance.Options.HasHeavyDefense == true) {
                        SubTypes.Add(TechType.UnlockForceFieldGenerator);
                        SubTypes.Add(TechType.UnlockMobileForceFieldGenerator);
                        SubTypes.Add(TechType.UnlockFortress);
                        SubTypes.Add(TechType.UnlockFortressII);
                        SubTypes.Add(TechType.UnlockFlyingFortress);
                    }
                    break;
                // Turret category; with HasTurrets off it still becomes a category with strings
                // but ends with an empty SubTypes list.
                case TechType.CategoryTurret:
                    IsCategory = true;

                    if (Game.Instance.Options.HasTurrets == true) {
                        SubTypes.Add(TechType.UnlockTurretII);
                        SubTypes.Add(TechType.UnlockTurretIII);
                        // The spider turret sits between the basic turret pair and the missile
                        // chain; it is not stacked, so its position breaks no chain.
                        SubTypes.Add(TechType.UnlockSpiderTurret);
                        SubTypes.Add(TechType.UnlockMissileTurret);
                        SubTypes.Add(TechType.UnlockMissileTurretII);
                        SubTypes.Add(TechType.UnlockMissileTurretIII);
                        SubTypes.Add(TechType.UnlockMLRSTurretII);
                        SubTypes.Add(TechType.UnlockMLRSTurretIII);
                        SubTypes.Add(TechType.UnlockFlakTurret);
                        SubTypes.Add(TechType.UnlockFlakTurretII);
                        SubTypes.Add(TechType.UnlockFlakTurretIII);
                        SubTypes.Add(TechType.UnlockLazerTurret);
                        SubTypes.Add(TechType.UnlockLazerTurretII);
                        SubTypes.Add(TechType.UnlockLazerTurretIII);
                        SubTypes.Add(TechType.UnlockLightningTurret);
                        SubTypes.Add(TechType.UnlockLightningTurretII);
                        SubTypes.Add(TechType.UnlockLightningTurretIII);
                        SubTypes.Add(TechType.UnlockCounterNegativeEnergyTurret);
                        SubTypes.Add(TechType.UnlockCounterMissileTurret);
                        // Tractor beam turrets are added as a pair so the stacked tier III always
                        // follows tier II.
                        if (Game.Instance.Options.HasTractorBeams == true) {
                            SubTypes.Add(TechType.UnlockTractorBeamTurretII);
                            SubTypes.Add(TechType.UnlockTractorBeamTurretIII);
                        }
                        SubTypes.Add(TechType.UnlockGravitationalTurret);
                        SubTypes.Add(TechType.UnlockGravitationalTurretII);
                        SubTypes.Add(TechType.UnlockGravitationalTurretIII);
                        // Tachyon emitters enter the turret list here, gated by cloaking, not the
                        // defense list.
                        if (Game.Instance.Options.HasCloaking == true) {
                            SubTypes.Add(TechType.UnlockTachyonBeamEmitter);
                            SubTypes.Add(TechType.UnlockStealthTachyonBeamEmitter);
                        }
                        // The four heavy beam steps go last, in chain order.
                        SubTypes.Add(TechType.UnlockHeavyBeamTurret);
                        SubTypes.Add(TechType.UnlockHeavyBeamTurretII);
                        SubTypes.Add(TechType.UnlockHeavyBeamTurretIII);
                        SubTypes.Add(TechType.UnlockHeavyBeamTurretIV);
                    }
                    break;
                // Ship line category: always lists the base bonus and basic pairs, then option-
                // and expansion-gated groups.
                case TechType.CategoryIIthruIII:
                    IsCategory = true;
                    // Armored and stealth scouts need cloaking and are added together.
                    if (Game.Instance.Options.HasCloaking == true) {
                        SubTypes.Add(TechType.UnlockArmoredScout);
                        SubTypes.Add(TechType.UnlockStealthScout);
                    }
                    SubTypes.Add(TechType.UnlockFighterII);
                    SubTypes.Add(TechType.UnlockFighterIII);
                    SubTypes.Add(TechType.UnlockBomberII);
                    SubTypes.Add(TechType.UnlockBomberIII);
                    SubTypes.Add(TechType.UnlockMissileShipII);
                    SubTypes.Add(TechType.UnlockCruiser);
                    SubTypes.Add(TechType.UnlockRaiderII);
                    SubTypes.Add(TechType.UnlockRaiderIII);
                    SubTypes.Add(TechType.UnlockLazerGatlingII);
                    SubTypes.Add(TechType.UnlockLazerGatlingIII);
                    SubTypes.Add(TechType.UnlockDeflectorDroneII);
                    SubTypes.Add(TechType.UnlockDeflectorDroneIII);
                    SubTypes.Add(TechType.UnlockSpaceTankII);
                    SubTypes.Add(TechType.UnlockSpaceTankIII);
                    SubTypes.Add(TechType.UnlockArmorShipII);
                    SubTypes.Add(TechType.UnlockArmorShipIII);
                    SubTypes.Add(TechType.UnlockAntiArmorShipII);
                    SubTypes.Add(TechType.UnlockAntiArmorShipIII);
                    SubTypes.Add(TechType.UnlockMLRSII);
                    SubTypes.Add(TechType.UnlockMLRSIII);
                    // Teleporting adds two complete pairs at once.
                    if (Game.Instance.Options.HasTeleporting == true) {
                        SubTypes.Add(TechType.UnlockTeleportRaiderII);
                        SubTypes.Add(TechType.UnlockTeleportRaiderIII);
                        SubTypes.Add(TechType.UnlockTeleportBattleStationII);
                        SubTypes.Add(TechType.UnlockTeleportBattleStationIII); 
                    }
                    SubTypes.Add(TechType.UnlockBulletproofFighterII);
                    SubTypes.Add(TechType.UnlockBulletproofFighterIII);
                    SubTypes.Add(TechType.UnlockElectricShuttleII);
                    SubTypes.Add(TechType.UnlockElectricShuttleIII);
                    SubTypes.Add(TechType.UnlockSniperII);
                    SubTypes.Add(TechType.UnlockSniperIII);
                    SubTypes.Add(TechType.UnlockShieldBearerII);
                    SubTypes.Add(TechType.UnlockShieldBearerIII);
                    // Parasites gate the parasite pair here and also the leech starships and
                    // nanoswarm pair elsewhere.
                    if (Game.Instance.Options.HasParasites == true) {
                        SubTypes.Add(TechType.UnlockParasiteII);
                        SubTypes.Add(TechType.UnlockParasiteIII);
                    }
                    SubTypes.Add(TechType.UnlockVorticularCutlassII);
                    SubTypes.Add(TechType.UnlockVorticularCutlassIII);
                    SubTypes.Add(TechType.UnlockSpiderII);
                    SubTypes.Add(TechType.UnlockSpiderIII);
                    SubTypes.Add(TechType.UnlockInfiltratorII);
                    SubTypes.Add(TechType.UnlockInfiltratorIII);
                    SubTypes.Add(TechType.UnlockVampireClawII);
                    SubTypes.Add(TechType.UnlockVampireClawIII);
                    SubTypes.Add(TechType.UnlockEyeBotII);
                    SubTypes.Add(TechType.UnlockEyeBotIII);
                    SubTypes.Add(TechType.UnlockMunitionsBoosterII);
                    SubTypes.Add(TechType.UnlockMunitionsBoosterIII);

                    // Cloaking adds five pairs, with ether jets further needing tractor beams.
                    if (Game.Instance.Options.HasCloaking == true) {
                        SubTypes.Add(TechType.UnlockRaptorII);
                        SubTypes.Add(TechType.UnlockRaptorIII);
                        SubTypes.Add(TechType.UnlockAutocannonMinipodII);
                        SubTypes.Add(TechType.UnlockAutocannonMinipodIII);
                        SubTypes.Add(TechType.UnlockSpacePlaneII);
                        SubTypes.Add(TechType.UnlockSpacePlaneIII);
                        if (Game.Instance.Options.HasTractorBeams == true) {
                            SubTypes.Add(TechType.UnlockEtherJetII);
                            SubTypes.Add(TechType.UnlockEtherJetIII);
                        }
                        SubTypes.Add(TechType.UnlockMicroFighterII);
                        SubTypes.Add(TechType.UnlockMicroFighterIII);
                    }
                    // Expansion 1 adds fifteen complete pairs, each tier II before its tier III.
                    if (Game.Instance.Options.EnabledExpansions.ContainsKey(1) == true) {
                        SubTypes.Add(TechType.UnlockZenithBombardmentII);
                        SubTypes.Add(TechType.UnlockZenithBombardmentIII);
                        SubTypes.Add(TechType.UnlockZenithAutoBombII);
                        SubTypes.Add(TechType.UnlockZenithAutoBombIII);
                        SubTypes.Add(TechType.UnlockGrenadeLauncherII);
                        SubTypes.Add(TechType.UnlockGrenadeLauncherIII);
                        SubTypes.Add(TechType.UnlockZenithElectricBomberII);
                        SubTypes.Add(TechType.UnlockZenithElectricBomberIII);
                        SubTypes.Add(TechType.UnlockSentinelFrigateII);
                        SubTypes.Add(TechType.UnlockSentinelFrigateIII);
                        SubTypes.Add(TechType.UnlockZenithMirrorII);
                        SubTypes.Add(TechType.UnlockZenithMirrorIII);
                        SubTypes.Add(TechType.UnlockZenithParalyzerII);
                        SubTypes.Add(TechType.UnlockZenithParalyzerIII);
                        SubTypes.Add(TechType.UnlockShieldBoosterII);
                        SubTypes.Add(TechType.UnlockShieldBoosterIII);
                        SubTypes.Add(TechType.UnlockZenithBeamFrigateII);
                        SubTypes.Add(TechType.UnlockZenithBeamFrigateIII);
                        SubTypes.Add(TechType.UnlockZenithChameleonII);
                        SubTypes.Add(TechType.UnlockZenithChameleonIII);
                        SubTypes.Add(TechType.UnlockZenithPolarizerII);
                        SubTypes.Add(TechType.UnlockZenithPolarizerIII);
                        SubTypes.Add(TechType.UnlockZenithViralShredderII);
                        SubTypes.Add(TechType.UnlockZenithViralShredderIII);
                        SubTypes.Add(TechType.UnlockImpulseReactionEmitterII);
                        SubTypes.Add(TechType.UnlockImpulseReactionEmitterIII);
                        SubTypes.Add(TechType.UnlockAcidSprayerII);
                        SubTypes.Add(TechType.UnlockAcidSprayerIII);
                    }
                    // Expansion 2 adds four pairs, plus nanoswarm when parasites are on.
                    if (Game.Instance.Options.EnabledExpansions.ContainsKey(2) == true) {
                        SubTypes.Add(TechType.UnlockYounglingCommandoII);
                        SubTypes.Add(TechType.UnlockYounglingCommandoIII);
                        SubTypes.Add(TechType.UnlockYounglingTigerII);
                        SubTypes.Add(TechType.UnlockYounglingTigerIII);
                        SubTypes.Add(TechType.UnlockYounglingVultureII);
                        SubTypes.Add(TechType.UnlockYounglingVultureIII);
                        SubTypes.Add(TechType.UnlockYounglingWeaselII);
                        SubTypes.Add(TechType.UnlockYounglingWeaselIII);
                        if (Game.Instance.Options.HasParasites == true) {
                            SubTypes.Add(TechType.UnlockYounglingNanoswarmII);
                            SubTypes.Add(TechType.UnlockYounglingNanoswarmIII);
                        }
                    }
                    break;
                // Starship category; like turrets, it becomes an empty category when its main
                // option is off.
                case TechType.CategoryStarship:
                    IsCategory = true;
                    // Every starship entry depends on HasStarships.
                    if (Game.Instance.Options.HasStarships == true) {
                        SubTypes.Add(TechType.UnlockFlagship);
                        SubTypes.Add(TechType.UnlockZinthStarship);
                        SubTypes.Add(TechType.UnlockSpireStarship);
                        SubTypes.Add(TechType.UnlockRaidStarship);
                        SubTypes.Add(TechType.UnlockRaidStarshipII);
                        SubTypes.Add(TechType.UnlockRaidStarshipIII);
                        if (Game.Instance.Options.HasParasites == true) {
                            SubTypes.Add(TechType.UnlockLeechStarship);
                            SubTypes.Add(TechType.UnlockLeechStarshipII);
                            SubTypes.Add(TechType.UnlockLeechStarshipIII);
                        }
                        SubTypes.Add(TechType.UnlockDreadnought);
                        SubTypes.Add(TechType.UnlockDreadnoughtII);
                        SubTypes.Add(TechType.UnlockDreadnoughtIII);
                        // Both expansion 1 and cloaking are required; either one alone adds
                        // nothing.
                        if (Game.Instance.Options.EnabledExpansions.ContainsKey(1) == true && Game.Instance.Options.HasCloaking == true) {
                            SubTypes.Add(TechType.UnlockCloakerStarship);
                            SubTypes.Add(TechType.UnlockCloakerStarshipII);
                            SubTypes.Add(TechType.UnlockCloakerStarshipIII);
                        }
                        // Expansion 2 adds the four-step chain in order.
                        if (Game.Instance.Options.EnabledExpansions.ContainsKey(2) == true) {
                            SubTypes.Add(TechType.UnlockNeinzulEnclaveStarship);
                            SubTypes.Add(TechType.UnlockNeinzulEnclaveStarshipII);
                            SubTypes.Add(TechType.UnlockNeinzulEnclaveStarshipIII);
                            SubTypes.Add(TechType.UnlockNeinzulEnclaveStarshipIV);
                        }
                        // Riot control and scout chains are added last and carry no option checks
                        // beyond HasStarships.
                        SubTypes.Add(TechType.UnlockRiotControlStarshipI);
                        SubTypes.Add(TechType.UnlockRiotControlStarshipII);
                        SubTypes.Add(TechType.UnlockRiotControlStarshipIII);
                        SubTypes.Add(TechType.UnlockScoutStarshipII);
                        SubTypes.Add(TechType.UnlockScoutStarshipIII);
                        SubTypes.Add(TechType.UnlockScoutStarshipIV);
                    }
                    break;
                #endregion
            }
        }
    }
}
