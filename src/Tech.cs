/*
 * Defines one entry of a purchasable tech tree: either a single unlock with a cost and an optional
 * prerequisite, or a category that groups unlocks. The constructor first runs InitializeType,
 * whose switch on the type sets the cost, prerequisite, stacking flag, image override and
 * expansion number, and for categories fills SubTypes according to the current game options. Only
 * after that does it check the expansion status and, unless the expansion is Missing, read display
 * text from the language tables. Unlock entries build their keys from the type name without its
 * "Unlock" prefix, while categories use suffixed keys. Category entries read
 * Game.Instance.Options, so the game instance and its options must exist before one is
 * constructed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Tech
{
	/// <summary>
	/// Drives everything else: InitializeType switches on it, and the constructor builds language
	/// keys and the fallback image name from its enum name, so renaming a member changes the keys
	/// and image that are looked up.
	/// </summary>
	public TechType Type;
	public string NameFull = string.Empty;
	public string NamePart = string.Empty;
	public string CategoryDescription = string.Empty;
	/// <summary>
	/// "Blank" acts as a marker. After InitializeType, a non-category entry still holding it gets
	/// its own type name as the image. Entries that set ImageName in their case, such as the third
	/// scout starship tier reusing the second tier's image, keep that override. Categories keep
	/// "Blank".
	/// </summary>
	public string ImageName = "Blank";
	public string ButtonText = string.Empty;
	/// <summary>
	/// Left at the enum's default value for entries that don't assign it. Tiered entries point at
	/// the tier just before them, e.g. UnlockFighterIII requires UnlockFighterII, so a chain is
	/// walked one link at a time.
	/// </summary>
	public TechType Prerequisite;
	/// <summary>
	/// Stays 0 for the category entries and for any type that has no case in InitializeType.
	/// </summary>
	public int PurchaseCost;
	/// <summary>
	/// Filled only for category entries, in the order the Add calls run. Which members appear
	/// depends on game options read once at construction, so later option changes don't alter an
	/// existing instance's list.
	/// </summary>
	public List<TechType> SubTypes = new List<TechType>();
	/// <summary>
	/// Set only in the category cases. It chooses which branch of the constructor builds the
	/// display text and skips the image-name fallback.
	/// </summary>
	public bool IsCategory;
	/// <summary>
	/// Set on entries that follow another entry in the same upgrade line, usually together with a
	/// Prerequisite naming that earlier entry.
	/// </summary>
	public bool IsStackedOnPriorBuyEntry;
    /// <summary>
    /// 0 means no expansion, and the constructor then skips the expansion status lookup. Cases set
    /// 1 or 2. The category cases check Game.Instance.Options.EnabledExpansions for the same
    /// numbers.
    /// </summary>
    public int AssociatedExpansion;

	// Instances of TechIIthruIII-derived classes are instantiated using the auto-upgrade cost.
	public static int BASIC_TECH_II = 2500;
	public static int BASIC_TECH_III = 5000;

	// Choice of specialty for empire at start.
	public static int BONUS_TECH_II = 2500;
	public static int BONUS_TECH_III = 5000;

	/// <summary>
	/// The order of steps matters. InitializeType must run first, because the expansion check, the
	/// image fallback and the text lookups below all depend on AssociatedExpansion, IsCategory and
	/// ImageName, which it sets.
	/// </summary>
	public Tech(TechType Type)
	{
		this.Type = Type;
		InitializeType();

		//	We keep this here in case we decide on a system where tech is disabled rather than holding off on letting the player
		//	initially research it until a certain year. This would prevent existing games from being updated with new techs.
		ExpansionsStatus ExpansionStatus = ExpansionsStatus.Available;
        // Only entries whose case set a nonzero expansion consult Game.ExpansionStatuses. Category
        // cases never set one, so categories always stay Available here.
        if (AssociatedExpansion != 0)
        {
            ExpansionStatus = Game.ExpansionStatuses[AssociatedExpansion];
        }
        // Every status other than Missing counts as available. When it is unavailable, NameFull,
        // NamePart, ButtonText and CategoryDescription all keep their empty defaults, while cost,
        // prerequisite and image are still set.
        bool ExpansionAvailable = !(ExpansionStatus == ExpansionsStatus.Missing);

		if (!IsCategory)
		{
			// Runs after InitializeType, so an ImageName set explicitly in a case is never
			// overwritten. It is also not gated on expansion availability. Example: UnlockSensor
			// sets no image and ends up with "UnlockSensor".
			if (ImageName == "Blank")
			{
				ImageName = Type.ToString();
			}

			if (ExpansionAvailable)
			{
				string TypeName = Type.ToString();

				// Only type names that begin with "Unlock" get text. IndexOf returning 0 means the
				// prefix sits at the very start; a name that merely contains "Unlock" further in
				// is skipped and keeps empty text.
				if (TypeName.IndexOf("Unlock") == 0)
				{
					// Drops the six-character "Unlock" prefix. For example, UnlockFighterII
					// becomes FighterII, so the keys read are "FighterII_Full" and, if present,
					// "FighterII_But".
					TypeName = TypeName.Substring(6);
					NamePart = Language.CurrentShips.GetValue(TypeName + "_Full");
					// NamePart holds the ship's full name alone. NameFull joins the translated
					// word stored under "Unlock" in the tech table to that name, with one space
					// between them.
					NameFull = Language.CurrentTechs.GetValue("Unlock") + " " + NamePart;

					// The button key is optional and is checked with Contains before it is read.
					// When the key is absent, ButtonText keeps its empty default.
					if (Language.CurrentShips.Contains(TypeName + "_But"))
					{
						ButtonText = Language.CurrentShips.GetValue(TypeName + "_But");
					}
				}
			}
		}
		else
		{
			if (ExpansionAvailable)
			{
				// Adding the enum value to a string uses its name, so CategoryEconomy reads
				// "CategoryEconomy_Button", "CategoryEconomy_Name" and
				// "CategoryEconomy_Description". For categories, NamePart simply mirrors the full
				// name.
				ButtonText = Language.CurrentTechs.GetValue(Type + "_Button");
				NameFull = Language.CurrentTechs.GetValue(Type + "_Name");
				NamePart = NameFull;
				CategoryDescription = Language.CurrentTechs.GetValue(Type + "_Description");
			}
		}
	}

	/// <summary>
	/// Most techs are largely inert unless created, which will induce them to boost or unlock some function on the empire itself. Because of this, instances are created on game start with default values, and an instance created on game load may have those
	/// attributes overwritten by values in the savegame. Also, because the empire initializes before setup, these instances are created after the empire and the empire has to manually boost the empire after loading. Because of these limitations, only
	/// default values can be be placed here, and any attempts to reference things like sectors during these function would result in crashing because some conditions to that instance have not been established. Also must not trigger something that would lead
	/// to being unable to save.
	///
	/// NOTE: Do not refer to this by custom behavior. Delegate custom behavior to something uniform.
	/// </summary>
	void InitializeType()
	{
		// There is no default case. A type without a case keeps every field at its default (zero
		// cost, default prerequisite, not a category, no expansion), and the constructor still
		// tries the language lookup if its name starts with "Unlock".
		switch (Type)
		{
            #region Technology progression for regular ship hulls

			// The scout pair uses literal costs rather than the shared constants. The stealth
			// scout stacks on the armored scout: 1000 + 2000 = 3000 for both.
			case TechType.UnlockArmoredScout:
				PurchaseCost = 1000;
				break;

			case TechType.UnlockStealthScout:
				IsStackedOnPriorBuyEntry = true;
				PurchaseCost = 2000;
				Prerequisite = TechType.UnlockArmoredScout;
				break;

			// The basic II/III pairs use the BASIC_TECH constants. The third tier sets stacking
			// and a prerequisite; the second tier sets neither and only has a cost.
			case TechType.UnlockFighterII:
				PurchaseCost = BASIC_TECH_II;
				break;

			case TechType.UnlockFighterIII:
				IsStackedOnPriorBuyEntry = true;
				PurchaseCost = BASIC_TECH_III;
				Prerequisite = TechType.UnlockFighterII;
				break;

			case TechType.UnlockBomberII:
				PurchaseCost = BASIC_TECH_II;
				break;

			case TechType.UnlockBomberIII:
				IsStackedOnPriorBuyEntry = true;
				PurchaseCost = BASIC_TECH_III;
				Prerequisite = TechType.UnlockBomberII;
				break;

			case TechType.UnlockMissileShipII:
				PurchaseCost = BASIC_TECH_II;
				break;

			// The cruiser is the step after UnlockMissileShipII even though its name has no tier
			// numeral, so it takes the III cost and stacks on that entry.
			case TechType.UnlockCruiser:
				IsStackedOnPriorBuyEntry = true;
				PurchaseCost = BASIC_TECH_III;
				Prerequisite = TechType.UnlockMissileShipII;
				break;

			//	Start-day only options

			case TechType.UnlockBulletproofFighterII:
				// From here through the munitions booster, every pair follows one pattern with the
				// BONUS constants. Tier II has only a cost; tier III stacks, costs BONUS_TECH_III
				// and requires tier II.
				PurchaseCost = BONUS_TECH_II;
				break;

			case TechType.UnlockBulletproofFighterIII:
				IsStackedOnPriorBuyEntry = true;
				PurchaseCost = BONUS_TECH_III;
				Prerequisite = TechType.UnlockBulletproofFighterII;
				break;

			case TechType.UnlockArmorShipII:
				PurchaseCost = BONUS_TECH_II;
				break;

			case TechType.UnlockArmorShipIII:
				IsStackedOnPriorBuyEntry = true;
				PurchaseCost = BONUS_TECH_III;
				Prerequisite = TechType.UnlockArmorShipII;
				break;

			case TechType.UnlockAntiArmorShipII:
				PurchaseCost = BONUS_TECH_II;
				break;

			case TechType.UnlockAntiArmorShipIII:
				IsStackedOnPriorBuyEntry = true;
				PurchaseCost = BONUS_TECH_III;
				Prerequisite = TechType.UnlockAntiArmorShipII;
				break;

			case TechType.UnlockMLRSII:
				PurchaseCost = BONUS_TECH_II;
				break;

			case TechType.UnlockMLRSIII:
				IsStackedOnPriorBuyEntry = true;
				PurchaseCost = BONUS_TECH_III;
				Prerequisite = TechType.UnlockMLRSII;
				break;

			case TechType.UnlockRaiderII:
				PurchaseCost = BONUS_TECH_II;
				break;

			case TechType.UnlockRaiderIII:
				IsStackedOnPriorBuyEntry = true;
				PurchaseCost = BONUS_TECH_III;
				Prerequisite = TechType.UnlockRaiderII;
				break;

			case TechType.UnlockParasiteII:
				PurchaseCost = BONUS_TECH_II;
				break;

			case TechType.UnlockParasiteIII:
				IsStackedOnPriorBuyEntry = true;
				PurchaseCost = BONUS_TECH_III;
				Prerequisite = TechType.UnlockParasiteII;
				break;

			case TechType.UnlockRaptorII:
				PurchaseCost = BONUS_TECH_II;
				break;

			case TechType.UnlockRaptorIII:
				IsStackedOnPriorBuyEntry = true;
				PurchaseCost = BONUS_TECH_III;
				Prerequisite = TechType.UnlockRaptorII;
				break;

			case TechType.UnlockSniperII:
				PurchaseCost = BONUS_TECH_II;
				break;

			case TechType.UnlockSniperIII:
				IsStackedOnPriorBuyEntry = true;
				PurchaseCost = BONUS_TECH_III;
				Prerequisite = TechType.UnlockSniperII;
				break;

			case TechType.UnlockSpaceTankII:
				PurchaseCost = BONUS_TECH_II;
				break;

			case TechType.UnlockSpaceTankIII:
				IsStackedOnPriorBuyEntry = true;
				PurchaseCost = BONUS_TECH_III;
				Prerequisite = TechType.UnlockSpaceTankII;
				break;

			case TechType.UnlockElectricShuttleII:
				PurchaseCost = BONUS_TECH_II;
				break;

			case TechType.UnlockElectricShuttleIII:
				IsStackedOnPriorBuyEntry = true;
				PurchaseCost = BONUS_TECH_III;
				Prerequisite = TechType.UnlockElectricShuttleII;
				break;

			case TechType.UnlockVorticularCutlassII:
				PurchaseCost = BONUS_TECH_II;
				break;

			case TechType.UnlockVorticularCutlassIII:
				IsStackedOnPriorBuyEntry = true;
				PurchaseCost = BONUS_TECH_III;
				Prerequisite = TechType.UnlockVorticularCutlassII;
				break;

			case TechType.UnlockInfiltratorII:
				PurchaseCost = BONUS_TECH_II;
				break;

			case TechType.UnlockInfiltratorIII:
				IsStackedOnPriorBuyEntry = true;
				PurchaseCost = BONUS_TECH_III;
				Prerequisite = TechType.UnlockInfiltratorII;
				break;

			case TechType.UnlockSpiderII:
				PurchaseCost = BONUS_TECH_II;
				break;

			case TechType.UnlockSpiderIII:
				IsStackedOnPriorBuyEntry = true;
				PurchaseCost = BONUS_TECH_III;
				Prerequisite = TechType.UnlockSpiderII;
				break;

			case TechType.UnlockLazerGatlingII:
				PurchaseCost = BONUS_TECH_II;
				break;

			case TechType.UnlockLazerGatlingIII:
				IsStackedOnPriorBuyEntry = true;
				PurchaseCost = BONUS_TECH_III;
				Prerequisite = TechType.UnlockLazerGatlingII;
				break;

			case TechType.UnlockAutocannonMinipodII:
				PurchaseCost = BONUS_TECH_II;
				break;

			case TechType.UnlockAutocannonMinipodIII:
				IsStackedOnPriorBuyEntry = true;
				PurchaseCost = BONUS_TECH_III;
				Prerequisite = TechType.UnlockAutocannonMinipodII;
				break;

			case TechType.UnlockDeflectorDroneII:
				PurchaseCost = BONUS_TECH_II;
				break;

			case TechType.UnlockDeflectorDroneIII:
				IsStackedOnPriorBuyEntry = true;
				PurchaseCost = BONUS_TECH_III;
				Prerequisite = TechType.UnlockDeflectorDroneII;
				break;

			case TechType.UnlockSpacePlaneII:
				PurchaseCost = BONUS_TECH_II;
				break;

			case TechType.UnlockSpacePlaneIII:
				IsStackedOnPriorBuyEntry = true;
				PurchaseCost = BONUS_TECH_III;
				Prerequisite = TechType.UnlockSpacePlaneII;
				break;

			case TechType.UnlockShieldBearerII:
				PurchaseCost = BONUS_TECH_II;
				break;

			case TechType.UnlockShieldBearerIII:
				IsStackedOnPriorBuyEntry = true;
				PurchaseCost = BONUS_TECH_III;
				Prerequisite = TechType.UnlockShieldBearerII;
				break;

			case TechType.UnlockTeleportRaiderII:
				PurchaseCost = BONUS_TECH_II;
				break;

			case TechType.UnlockTeleportRaiderIII:
				IsStackedOnPriorBuyEntry = true;
				PurchaseCost = BONUS_TECH_III;
				Prerequisite = TechType.UnlockTeleportRaiderII;
				break;

			case TechType.UnlockTeleportBattleStationII:
				PurchaseCost = BONUS_TECH_II;
				break;

			case TechType.UnlockTeleportBattleStationIII:
				IsStackedOnPriorBuyEntry = true;
				PurchaseCost = BONUS_TECH_III;
				Prerequisite = TechType.UnlockTeleportBattleStationII;
				break;

			case TechType.UnlockMicroFighterII:
				PurchaseCost = BONUS_TECH_II;
				break;

			case TechType.UnlockMicroFighterIII:
				IsStackedOnPriorBuyEntry = true;
				PurchaseCost = BONUS_TECH_III;
				Prerequisite = TechType.UnlockMicroFighterII;
				break;

			case TechType.UnlockEtherJetII:
				PurchaseCost = BONUS_TECH_II;
				break;

			case TechType.UnlockEtherJetIII:
				IsStackedOnPriorBuyEntry = true;
				PurchaseCost = BONUS_TECH_III;
				Prerequisite = TechType.UnlockEtherJetII;
				break;

			case TechType.UnlockVampireClawII:
				PurchaseCost = BONUS_TECH_II;
				break;

			case TechType.UnlockVampireClawIII:
				IsStackedOnPriorBuyEntry = true;
				PurchaseCost = BONUS_TECH_III;
				Prerequisite = TechType.UnlockVampireClawII;
				break;

			case TechType.UnlockEyeBotII:
				PurchaseCost = BONUS_TECH_II;
				break;

			case TechType.UnlockEyeBotIII:
				IsStackedOnPriorBuyEntry = true;
				PurchaseCost = BONUS_TECH_III;
				Prerequisite = TechType.UnlockEyeBotII;
				break;

			case TechType.UnlockMunitionsBoosterII:
				PurchaseCost = BONUS_TECH_II;
				break;

			case TechType.UnlockMunitionsBoosterIII:
				IsStackedOnPriorBuyEntry = true;
				PurchaseCost = BONUS_TECH_III;
				Prerequisite = TechType.UnlockMunitionsBoosterII;
				break;
                
            //	Zenith ships
			case TechType.UnlockZenithBombardmentII:
				PurchaseCost = BONUS_TECH_II;
                // Both tiers of each expansion-1 pair carry the expansion number, so the
                // constructor leaves either tier without text when that expansion's status is
                // Missing. Whether the pair is listed in CategoryIIthruIII depends separately on
                // EnabledExpansions containing 1.
                AssociatedExpansion = 1;
				break;

			case TechType.UnlockZenithBombardmentIII:
				IsStackedOnPriorBuyEntry = true;
				PurchaseCost = BONUS_TECH_III;
				Prerequisite = TechType.UnlockZenithBombardmentII;
                AssociatedExpansion = 1;
				break;

			case TechType.UnlockZenithAutoBombII:
				PurchaseCost = BONUS_TECH_II;
                AssociatedExpansion = 1;
				break;

			case TechType.UnlockZenithAutoBombIII:
				IsStackedOnPriorBuyEntry = true;
				PurchaseCost = BONUS_TECH_III;
				Prerequisite = TechType.UnlockZenithAutoBombII;
                AssociatedExpansion = 1;
				break;

			case TechType.UnlockGrenadeLauncherII:
				PurchaseCost = BONUS_TECH_II;
                AssociatedExpansion = 1;
				break;

			case TechType.UnlockGrenadeLauncherIII:
				IsStackedOnPriorBuyEntry = true;
				PurchaseCost = BONUS_TECH_III;
				Prerequisite = TechType.UnlockGrenadeLauncherII;
                AssociatedExpansion = 1;
				break;

			case TechType.UnlockZenithElectricBomberII:
				PurchaseCost = BONUS_TECH_II;
                AssociatedExpansion = 1;
				break;

			case TechType.UnlockZenithElectricBomberIII:
				IsStackedOnPriorBuyEntry = true;
				PurchaseCost = BONUS_TECH_III;
				Prerequisite = TechType.UnlockZenithElectricBomberII;
                AssociatedExpansion = 1;
				break;

			case TechType.UnlockSentinelFrigateII:
				PurchaseCost = BONUS_TECH_II;
                AssociatedExpansion = 1;
				break;

			case TechType.UnlockSentinelFrigateIII:
				IsStackedOnPriorBuyEntry = true;
				PurchaseCost = BONUS_TECH_III;
				Prerequisite = TechType.UnlockSentinelFrigateII;
                AssociatedExpansion = 1;
				break;

			case TechType.UnlockZenithMirrorII:
				PurchaseCost = BONUS_TECH_II;
                AssociatedExpansion = 1;
				break;

			case TechType.UnlockZenithMirrorIII:
				IsStackedOnPriorBuyEntry = true;
				PurchaseCost = BONUS_TECH_III;
				Prerequisite = TechType.UnlockZenithMirrorII;
                AssociatedExpansion = 1;
				break;

			case TechType.UnlockZenithParalyzerII:
				PurchaseCost = BONUS_TECH_II;
                AssociatedExpansion = 1;
				break;

			case TechType.UnlockZenithParalyzerIII:
				IsStackedOnPriorBuyEntry = true;
				PurchaseCost = BONUS_TECH_III;
				Prerequisite = TechType.UnlockZenithParalyzerII;
                AssociatedExpansion = 1;
				break;

			case TechType.UnlockShieldBoosterII:
				PurchaseCost = BONUS_TECH_II;
                AssociatedExpansion = 1;
				break;

			case TechType.UnlockShieldBoosterIII:
				IsStackedOnPriorBuyEntry = true;
				PurchaseCost = BONUS_TECH_III;
				Prerequisite = TechType.UnlockShieldBoosterII;
                AssociatedExpansion = 1;
				break;

			case TechType.UnlockZenithBeamFrigateII:
				PurchaseCost = BONUS_TECH_II;
                AssociatedExpansion = 1;
				break;

			case TechType.UnlockZenithBeamFrigateIII:
				IsStackedOnPriorBuyEntry = true;
				PurchaseCost = BONUS_TECH_III;
				Prerequisite = TechType.UnlockZenithBeamFrigateII;
                AssociatedExpansion = 1;
				break;

			case TechType.UnlockZenithChameleonII:
				PurchaseCost = BONUS_TECH_II;
                AssociatedExpansion = 1;
				break;

			case TechType.UnlockZenithChameleonIII:
				IsStackedOnPriorBuyEntry = true;
				PurchaseCost = BONUS_TECH_III;
				Prerequisite = TechType.UnlockZenithChameleonII;
                AssociatedExpansion = 1;
				break;

			case TechType.UnlockZenithPolarizerII:
				PurchaseCost = BONUS_TECH_II;
                AssociatedExpansion = 1;
				break;

			case TechType.UnlockZenithPolarizerIII:
				IsStackedOnPriorBuyEntry = true;
				PurchaseCost = BONUS_TECH_III;
				Prerequisite = TechType.UnlockZenithPolarizerII;
                AssociatedExpansion = 1;
				break;

			case TechType.UnlockZenithViralShredderII:
				PurchaseCost = BONUS_TECH_II;
                AssociatedExpansion = 1;
				break;

			case TechType.UnlockZenithViralShredderIII:
				IsStackedOnPriorBuyEntry = true;
				PurchaseCost = BONUS_TECH_III;
				Prerequisite = TechType.UnlockZenithViralShredderII;
                AssociatedExpansion = 1;
				break;

			case TechType.UnlockImpulseReactionEmitterII:
				PurchaseCost = BONUS_TECH_II;
                AssociatedExpansion = 1;
				break;

			case TechType.UnlockImpulseReactionEmitterIII:
				IsStackedOnPriorBuyEntry = true;
				PurchaseCost = BONUS_TECH_III;
				Prerequisite = TechType.UnlockImpulseReactionEmitterII;
                AssociatedExpansion = 1;
				break;

			case TechType.UnlockAcidSprayerII:
				PurchaseCost = BONUS_TECH_II;
                AssociatedExpansion = 1;
				break;

			case TechType.UnlockAcidSprayerIII:
				IsStackedOnPriorBuyEntry = true;
				PurchaseCost = BONUS_TECH_III;
				Prerequisite = TechType.UnlockAcidSprayerII;
                AssociatedExpansion = 1;
				break;

            //	Younglings
			case TechType.UnlockYounglingCommandoII:
				// The same pattern as the expansion-1 pairs, with expansion number 2.
				PurchaseCost = BONUS_TECH_II;
                AssociatedExpansion = 2;
				break;

			case TechType.UnlockYounglingCommandoIII:
				IsStackedOnPriorBuyEntry = true;
				PurchaseCost = BONUS_TECH_III;
				Prerequisite = TechType.UnlockYounglingCommandoII;
                AssociatedExpansion = 2;
				break;

			case TechType.UnlockYounglingTigerII:
				PurchaseCost = BONUS_TECH_II;
				AssociatedExpansion = 2;
				break;

			case TechType.UnlockYounglingTigerIII:
				IsStackedOnPriorBuyEntry = true;
				PurchaseCost = BONUS_TECH_III;
				Prerequisite = TechType.UnlockYounglingTigerII;
                AssociatedExpansion = 2;
				break;

			case TechType.UnlockYounglingVultureII:
				PurchaseCost = BONUS_TECH_II;
                AssociatedExpansion = 2;
				break;

			case TechType.UnlockYounglingVultureIII:
				IsStackedOnPriorBuyEntry = true;
				PurchaseCost = BONUS_TECH_III;
				Prerequisite = TechType.UnlockYounglingVultureII;
                AssociatedExpansion = 2;
				break;

			case TechType.UnlockYounglingWeaselII:
				PurchaseCost = BONUS_TECH_II;
                AssociatedExpansion = 2;
				break;

			case TechType.UnlockYounglingWeaselIII:
				IsStackedOnPriorBuyEntry = true;
				PurchaseCost = BONUS_TECH_III;
				Prerequisite = TechType.UnlockYounglingWeaselII;
                AssociatedExpansion = 2;
				break;

			case TechType.UnlockYounglingNanoswarmII:
				PurchaseCost = BONUS_TECH_II;
                AssociatedExpansion = 2;
				break;

			case TechType.UnlockYounglingNanoswarmIII:
				IsStackedOnPriorBuyEntry = true;
				PurchaseCost = BONUS_TECH_III;
				Prerequisite = TechType.UnlockYounglingNanoswarmII;
                AssociatedExpansion = 2;
				break;

            #endregion

			#region Turret Technologies
			// Turret costs are literal values, so changing the BASIC or BONUS constants leaves
			// them untouched. Example: UnlockTurretII costs 750, then UnlockTurretIII costs 1500,
			// 2250 in total.
			case TechType.UnlockTurretII:
				PurchaseCost = 750;
				break;

			case TechType.UnlockTurretIII:
				IsStackedOnPriorBuyEntry = true;
				PurchaseCost = 1500;
				Prerequisite = TechType.UnlockTurretII;
				break;

			// The missile turret pair costs 3000 then 4000.
			case TechType.UnlockMissileTurretII:
				PurchaseCost = 3000;
				break;

			case TechType.UnlockMissileTurretIII:
				IsStackedOnPriorBuyEntry = true;
				PurchaseCost = 4000;
				Prerequisite = TechType.UnlockMissileTurretII;
				break;

			case TechType.UnlockCounterNegativeEnergyTurret:
				PurchaseCost = 1000;
				break;

			case TechType.UnlockCounterMissileTurret:
				IsStackedOnPriorBuyEntry = true;
				PurchaseCost = 4000;
				break;

			// The tractor beam turret pair costs 2000 then 4000. CategoryTurret lists it only when
			// the tractor beam option is on as well.
			case TechType.UnlockTractorBeamTurretII:
				PurchaseCost = 2000;
				break;

			case TechType.UnlockTractorBeamTurretIII:
				IsStackedOnPriorBuyEntry = true;
				PurchaseCost = 4000;
				Prerequisite = TechType.UnlockTractorBeamTurretII;
				break;

			// A three-step chain: the base entry has no numeral, II requires it and III requires
			// II, and both later steps stack. Costs are 2000, 3000 and 4000, so 9000 for the whole
			// line.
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

			case TechType.UnlockMLRSTurretIII:
				IsStackedOnPriorBuyEntry = true;
				Prerequisite = TechType.UnlockMLRSTurretII;
				PurchaseCost = 3000;
				break;

			case TechType.UnlockFlakTurretII:
				PurchaseCost = 2500;
				break;

			case TechType.UnlockFlakTurretIII:
				IsStackedOnPriorBuyEntry = true;
				Prerequisite = TechType.UnlockFlakTurretII;
				PurchaseCost = 3000;
				break;

			case TechType.UnlockLazerTurretII:
				PurchaseCost = 2500;
				break;

			case TechType.UnlockLazerTurretIII:
				IsStackedOnPriorBuyEntry = true;
				PurchaseCost = 3500;
				Prerequisite = TechType.UnlockLazerTurretII;
				break;

			// A four-step chain: UnlockHeavyBeamTurretIV requires III, III requires II, and II
			// requires this base entry. Costs are 2000, 3000, 3500 and 3000, so 11500 for all
			// four.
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

			case TechType.UnlockLightningTurretII:
				PurchaseCost = 1500;
				break;

			case TechType.UnlockLightningTurretIII:
				IsStackedOnPriorBuyEntry = true;
				PurchaseCost = 2000;
				Prerequisite = TechType.UnlockLightningTurretII;
				break;

			//	Start-day only options
			case TechType.UnlockSpiderTurret:
				// A single entry with no later tier. CategoryTurret lists it right after
				// UnlockTurretIII.
				PurchaseCost = 3000;
				break;
			#endregion

            #region Starship Technologies

			// Scout starships form a three-step chain starting at II: 1500, 3000 and 4500.
			case TechType.UnlockScoutStarshipII:
				PurchaseCost = 1500;
				break;

			case TechType.UnlockScoutStarshipIII:
				IsStackedOnPriorBuyEntry = true;
				PurchaseCost = 3000;
				Prerequisite = TechType.UnlockScoutStarshipII;
				// Image override: the third and fourth scout starship tiers both keep the second
				// tier's image name, so the constructor's type-name fallback never applies to
				// them.
				ImageName = "UnlockScoutStarshipII";
				break;

			case TechType.UnlockScoutStarshipIV:
				IsStackedOnPriorBuyEntry = true;
				PurchaseCost = 4500;
				Prerequisite = TechType.UnlockScoutStarshipIII;
				ImageName = "UnlockScoutStarshipII";
				break;

			// Both raid starship tiers cost 4000.
			case TechType.UnlockRaidStarshipII:
				PurchaseCost = 4000;
				break;

			case TechType.UnlockRaidStarshipIII:
				IsStackedOnPriorBuyEntry = true;
				PurchaseCost = 4000;
				Prerequisite = TechType.UnlockRaidStarshipII;
				break;

			case TechType.UnlockLeechStarshipII:
				PurchaseCost = 5000;
				break;

			case TechType.UnlockLeechStarshipIII:
				IsStackedOnPriorBuyEntry = true;
				PurchaseCost = 6000;
				Prerequisite = TechType.UnlockLeechStarshipII;
				break;

			// Flagship, Zinth and Spire starships form one chain despite their different names.
			// Zinth requires Flagship and Spire requires Zinth, with costs of 2000, 5000 and 7000.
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

			case TechType.UnlockDreadnoughtII:
				PurchaseCost = 5000;
				break;
				
			case TechType.UnlockDreadnoughtIII:
				IsStackedOnPriorBuyEntry = true;
				Prerequisite = TechType.UnlockDreadnoughtII;
				PurchaseCost = 7000;
				break;

			case TechType.UnlockBomberStarshipII:
				PurchaseCost = 5000;
				break;

			case TechType.UnlockBomberStarshipIII:
				IsStackedOnPriorBuyEntry = true;
				Prerequisite = TechType.UnlockBomberStarshipII;
				PurchaseCost = 7000;
				break;

			// All three cloaker tiers carry expansion number 1, and each step costs 1000.
			case TechType.UnlockCloakerStarship:
				PurchaseCost = 1000;
                AssociatedExpansion = 1;
				break;

			case TechType.UnlockCloakerStarshipII:
				IsStackedOnPriorBuyEntry = true;
				Prerequisite = TechType.UnlockCloakerStarship;
				PurchaseCost = 1000;
                AssociatedExpansion = 1;
				break;

			case TechType.UnlockCloakerStarshipIII:
				IsStackedOnPriorBuyEntry = true;
				Prerequisite = TechType.UnlockCloakerStarshipII;
				PurchaseCost = 1000;
                AssociatedExpansion = 1;
				break;

			// This chain starts at a tier named I, where most chains start at II. Its costs rise
			// by 1000 per step: 2500, 3500, 4500.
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

			// Four steps that all carry expansion number 2. They are listed in CategoryStarship
			// only when EnabledExpansions has key 2.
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

			// The last step costs 10000, twice the step before it. The whole chain costs 2000 +
			// 3000 + 5000 + 10000 = 20000.
			case TechType.UnlockNeinzulEnclaveStarshipIV:
				IsStackedOnPriorBuyEntry = true;
				Prerequisite = TechType.UnlockNeinzulEnclaveStarshipIII;
				PurchaseCost = 10000;
                AssociatedExpansion = 2;
				break;
			#endregion

            #region Defensive Utilities
			// Most entries in this group stand alone with only a cost. The chained ones set
			// stacking and a prerequisite as elsewhere.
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
				
			case TechType.UnlockZenithSpaceTimeManipulator:
				PurchaseCost = 1000;
                AssociatedExpansion = 1;
				break;

			case TechType.UnlockDecloaker:
				PurchaseCost = 1000;
				break;

			case TechType.UnlockTachyonBeamEmitter:
				PurchaseCost = 500;
				break;

			// Stacks on UnlockTachyonBeamEmitter. Both emitters are listed in CategoryTurret, and
			// only when turrets and cloaking are both on.
			case TechType.UnlockStealthTachyonBeamEmitter:
				IsStackedOnPriorBuyEntry = true;
				PurchaseCost = 1000;
				Prerequisite = TechType.UnlockTachyonBeamEmitter;
				break;
				
			// The area mine carries expansion number 1. CategoryDefense lists it only when
			// cloaking, mines and expansion 1 are all enabled.
			case TechType.UnlockAreaMine:
				PurchaseCost = 4000;
                AssociatedExpansion = 1;
				break;
				
			case TechType.UnlockEMPMine:
				PurchaseCost = 1500;
                AssociatedExpansion = 1;
				IsStackedOnPriorBuyEntry = true;
				break;

			// Fortress, FortressII and FlyingFortress form one chain, costing 3000, 4000 and 5000.
			case TechType.UnlockFortress:
				PurchaseCost = 3000;
				break;

			case TechType.UnlockFortressII:
				IsStackedOnPriorBuyEntry = true;
				PurchaseCost = 4000;
				Prerequisite = TechType.UnlockFortress;
				break;

			case TechType.UnlockFlyingFortress:
				IsStackedOnPriorBuyEntry = true;
				PurchaseCost = 5000;
				Prerequisite = TechType.UnlockFortressII;
				break;

			// The force field pair costs 2000 then 4000. The mobile generator requires the fixed
			// one.
			case TechType.UnlockForceFieldGenerator:
				PurchaseCost = 2000;
				break;

			case TechType.UnlockMobileForceFieldGenerator:
				IsStackedOnPriorBuyEntry = true;
				PurchaseCost = 4000;
				Prerequisite = TechType.UnlockForceFieldGenerator;
				break;
			#endregion

			#region Harvesters & Station
			// The engineer drone pair costs 1000 then 3000.
			case TechType.UnlockEngineerDroneII:
				PurchaseCost = 1000;
				break;

			case TechType.UnlockEngineerDroneIII:
				IsStackedOnPriorBuyEntry = true;
				PurchaseCost = 3000;
				Prerequisite = TechType.UnlockEngineerDroneII;
				break;

			case TechType.UnlockMetalHarvesterII:
				PurchaseCost = 3000;
				break;

			case TechType.UnlockMetalHarvesterIII:
				IsStackedOnPriorBuyEntry = true;
				PurchaseCost = 4000;
				Prerequisite = TechType.UnlockMetalHarvesterII;
				// The third harvester tier reuses the second tier's image. The crystal harvester
				// pair below does the same.
				ImageName = "UnlockMetalHarvesterII";
				break;

			case TechType.UnlockCrystalHarvesterII:
				PurchaseCost = 3000;
				break;

			case TechType.UnlockCrystalHarvesterIII:
				IsStackedOnPriorBuyEntry = true;
				PurchaseCost = 4000;
				Prerequisite = TechType.UnlockCrystalHarvesterII;
				ImageName = "UnlockCrystalHarvesterII";
				break;

			// The plain command station pair costs 4000 then 5000. The military and logistical
			// variants use the same costs.
			case TechType.UnlockOrbitalCommandStationII:
				PurchaseCost = 4000;
				break;

			case TechType.UnlockOrbitalCommandStationIII:
				IsStackedOnPriorBuyEntry = true;
				PurchaseCost = 5000;
				Prerequisite = TechType.UnlockOrbitalCommandStationII;
				break;

			// The military and logistical variants take their images from the plain command
			// station entries: tier II uses "UnlockOrbitalCommandStationII" and tier III uses
			// "UnlockOrbitalCommandStationIII".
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

			// A standalone entry, added last to CategoryEconomy.
			case TechType.UnlockOrbitalCommandStationWarpJammer:
				PurchaseCost = 5000;
				break;
			#endregion

			#region Tech Tree Organizers
			// Category cases set IsCategory and build SubTypes but set no cost. They read
			// Game.Instance.Options, so Game.Instance and its options must be in place before a
			// category is constructed.
			case TechType.CategoryEconomy:
				IsCategory = true;

				SubTypes.Add(TechType.UnlockEngineerDroneII);

				// The third engineer drone tier is listed only when the cloaking option is on,
				// while the second tier is always listed.
				if (Game.Instance.Options.HasCloaking)
					SubTypes.Add(TechType.UnlockEngineerDroneIII);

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

			// The defense category's contents vary with four toggles. With all of them off, it
			// holds just the sensor, transport ship, repair station and harvester shield.
			case TechType.CategoryDefense:
				IsCategory = true;

				SubTypes.Add(TechType.UnlockSensor);
				SubTypes.Add(TechType.UnlockTransportShipII);
				SubTypes.Add(TechType.UnlockMobileRepairStation);
				SubTypes.Add(TechType.UnlockHarvesterExoShield);
				// Listing here depends on EnabledExpansions in the options, which is a separate
				// source from the Game.ExpansionStatuses lookup the constructor uses for the
				// entry's text.
				if (Game.Instance.Options.EnabledExpansions.ContainsKey(1)) SubTypes.Add(TechType.UnlockZenithSpaceTimeManipulator);

				if (Game.Instance.Options.HasCloaking)
				{
					SubTypes.Add(TechType.UnlockDecloaker);
					// Mines need cloaking, mines and expansion 1 together, because this check sits
					// inside the cloaking block.
					if (Game.Instance.Options.HasMines && Game.Instance.Options.EnabledExpansions.ContainsKey(1)) 
					{
						SubTypes.Add(TechType.UnlockAreaMine);
						SubTypes.Add(TechType.UnlockEMPMine);
					}
				}

				// Five heavy-defense entries are added as a group: both force field generators and
				// the three fortress steps.
				if (Game.Instance.Options.HasHeavyDefense)
				{
					SubTypes.Add(TechType.UnlockForceFieldGenerator);
					SubTypes.Add(TechType.UnlockMobileForceFieldGenerator);
					SubTypes.Add(TechType.UnlockFortress);
					SubTypes.Add(TechType.UnlockFortressII);
					SubTypes.Add(TechType.UnlockFlyingFortress);
				}

				break;

			// With HasTurrets off, this category ends up with an empty SubTypes list. The tachyon
			// emitters from the defensive utilities group are listed here, not in CategoryDefense.
			case TechType.CategoryTurret:
				IsCategory = true;

				if (Game.Instance.Options.HasTurrets)
				{
					SubTypes.Add(TechType.UnlockTurretII);
					SubTypes.Add(TechType.UnlockTurretIII);
					SubTypes.Add(TechType.UnlockSpiderTurret);

					SubTypes.Add(TechType.UnlockMissileTurretII);
					SubTypes.Add(TechType.UnlockMissileTurretIII);
					SubTypes.Add(TechType.UnlockMLRSTurretII);
					SubTypes.Add(TechType.UnlockMLRSTurretIII);
					SubTypes.Add(TechType.UnlockFlakTurretII);
					SubTypes.Add(TechType.UnlockFlakTurretIII);
					SubTypes.Add(TechType.UnlockLazerTurretII);
					SubTypes.Add(TechType.UnlockLazerTurretIII);
					SubTypes.Add(TechType.UnlockLightningTurretII);
					SubTypes.Add(TechType.UnlockLightningTurretIII);

					SubTypes.Add(TechType.UnlockCounterNegativeEnergyTurret);
					SubTypes.Add(TechType.UnlockCounterMissileTurret);
					// Tractor beam turrets need both the turrets option and the tractor beams
					// option.
					if (Game.Instance.Options.HasTractorBeams)
					{
						SubTypes.Add(TechType.UnlockTractorBeamTurretII);
						SubTypes.Add(TechType.UnlockTractorBeamTurretIII);
					}
					SubTypes.Add(TechType.UnlockGravitationalTurret);
					SubTypes.Add(TechType.UnlockGravitationalTurretII);
					SubTypes.Add(TechType.UnlockGravitationalTurretIII);

					// The tachyon emitters are nested, so they need both the turrets option and
					// the cloaking option.
					if (Game.Instance.Options.HasCloaking)
					{
						SubTypes.Add(TechType.UnlockTachyonBeamEmitter);
						SubTypes.Add(TechType.UnlockStealthTachyonBeamEmitter);
					}
					SubTypes.Add(TechType.UnlockHeavyBeamTurret);
					SubTypes.Add(TechType.UnlockHeavyBeamTurretII);
					SubTypes.Add(TechType.UnlockHeavyBeamTurretIII);
					SubTypes.Add(TechType.UnlockHeavyBeamTurretIV);
				}
				break;


			// The ships category lists each II/III pair back to back, tier II first. Several pairs
			// depend on options or on expansions 1 and 2. Example: with cloaking off and expansion
			// 1 absent, the scouts, raptors, minipods, space planes, ether jets, micro fighters
			// and every expansion-1 pair are all omitted.
			case TechType.CategoryIIthruIII:
				IsCategory = true;

			    //	Ships

				if (Game.Instance.Options.HasCloaking)
				{
					// The scout pair is listed only when the cloaking option is on.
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
				// The teleporting option gates both the teleport raider pair and the teleport
				// battle station pair.
				if (Game.Instance.Options.HasTeleporting)
				{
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
				// The parasite pair depends on the parasites option. The same option later gates
				// the nanoswarm pair and the leech starships.
				if (Game.Instance.Options.HasParasites)
				{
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
				// The second cloaking block adds three pairs directly, plus the micro fighters,
				// with the ether jets nested inside it.
				if (Game.Instance.Options.HasCloaking)
				{
					SubTypes.Add(TechType.UnlockRaptorII);
					SubTypes.Add(TechType.UnlockRaptorIII);
					SubTypes.Add(TechType.UnlockAutocannonMinipodII);
					SubTypes.Add(TechType.UnlockAutocannonMinipodIII);
					SubTypes.Add(TechType.UnlockSpacePlaneII);
					SubTypes.Add(TechType.UnlockSpacePlaneIII);
					// Ether jets need both cloaking, from the enclosing block, and tractor beams.
					if (Game.Instance.Options.HasTractorBeams)
					{
						SubTypes.Add(TechType.UnlockEtherJetII);
						SubTypes.Add(TechType.UnlockEtherJetIII);
					}
					SubTypes.Add(TechType.UnlockMicroFighterII);
					SubTypes.Add(TechType.UnlockMicroFighterIII);
				}
				// When EnabledExpansions has key 1, all fourteen expansion-1 pairs are added, 28
				// entries in all.
				if (Game.Instance.Options.EnabledExpansions.ContainsKey(1))
				{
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
				// Expansion 2 adds four pairs unconditionally and adds the nanoswarm pair only
				// when parasites are also on.
				if (Game.Instance.Options.EnabledExpansions.ContainsKey(2))
				{
					SubTypes.Add(TechType.UnlockYounglingCommandoII);
					SubTypes.Add(TechType.UnlockYounglingCommandoIII);
					SubTypes.Add(TechType.UnlockYounglingTigerII);
					SubTypes.Add(TechType.UnlockYounglingTigerIII);
					SubTypes.Add(TechType.UnlockYounglingVultureII);
					SubTypes.Add(TechType.UnlockYounglingVultureIII);
					SubTypes.Add(TechType.UnlockYounglingWeaselII);
					SubTypes.Add(TechType.UnlockYounglingWeaselIII);
					if (Game.Instance.Options.HasParasites)
					{
						SubTypes.Add(TechType.UnlockYounglingNanoswarmII);
						SubTypes.Add(TechType.UnlockYounglingNanoswarmIII);
					}
				}
				break;

			// The starship category stays empty unless HasStarships is on. Inside, the listing
			// order doesn't follow cost; the riot control and scout starship chains come last.
			case TechType.CategoryStarship:
				IsCategory = true;

				if (Game.Instance.Options.HasStarships)
				{
					SubTypes.Add(TechType.UnlockFlagship);
					SubTypes.Add(TechType.UnlockZinthStarship);
					SubTypes.Add(TechType.UnlockSpireStarship);
					SubTypes.Add(TechType.UnlockRaidStarshipII);
					SubTypes.Add(TechType.UnlockRaidStarshipIII);
					if (Game.Instance.Options.HasParasites)
					{
						SubTypes.Add(TechType.UnlockLeechStarshipII);
						SubTypes.Add(TechType.UnlockLeechStarshipIII);
					}
					SubTypes.Add(TechType.UnlockDreadnoughtII);
					SubTypes.Add(TechType.UnlockDreadnoughtIII);
					SubTypes.Add(TechType.UnlockBomberStarshipII);
					SubTypes.Add(TechType.UnlockBomberStarshipIII);
					// Cloaker starships require both expansion 1 and the cloaking option.
					if (Game.Instance.Options.EnabledExpansions.ContainsKey(1) && Game.Instance.Options.HasCloaking)
					{
						SubTypes.Add(TechType.UnlockCloakerStarship);
						SubTypes.Add(TechType.UnlockCloakerStarshipII);
						SubTypes.Add(TechType.UnlockCloakerStarshipIII);
					}
					// The four-step chain ending at UnlockNeinzulEnclaveStarshipIV is listed with
					// expansion 2, between the cloaker and riot control chains.
					if (Game.Instance.Options.EnabledExpansions.ContainsKey(2))
					{
						SubTypes.Add(TechType.UnlockNeinzulEnclaveStarship);
						SubTypes.Add(TechType.UnlockNeinzulEnclaveStarshipII);
						SubTypes.Add(TechType.UnlockNeinzulEnclaveStarshipIII);
						SubTypes.Add(TechType.UnlockNeinzulEnclaveStarshipIV);
					}
					// The riot control and scout starship chains are listed unconditionally, once
					// starships are enabled.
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
