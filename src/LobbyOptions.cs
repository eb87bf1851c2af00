/*
 * Runs the single lobby options window, where players review and the host edits the settings for a
 * new game. SubclassInit builds a row of tab buttons and five tabs of controls, and remembers
 * which controls belong to which tab so SwitchToTab can show one tab at a time. Before the window
 * shows, SubclassPreShow fills the controls from the last saved GameSettings and enables editing
 * only for the host. Host edits flow through ReadControlsIntoOptions into Game.Instance.Options
 * and are then sent to the other players. Map-affecting edits and map generation wait on counters
 * that each SubclassPreRender call counts down, so a burst of edits leads to one regeneration.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// The only instance lives in Instance. The constructor is private and the static constructor
/// creates it.
/// </summary>
public class LobbyOptions : AbstractZenmevelWindow
{
	/// <summary>
	/// Order matters: the values index tabButtons and set the order of the tab buttons. Length must
	/// stay last because it is the tab count (5) that sizes tabButtons and ends the loop in
	/// SubclassInit.
	/// </summary>
	private enum LobbyOptionsWindowTab
	{
		Map,
		Ships,
		GameOptions,
		AIOptions,
		AIPlots,
		Length
	}

	public static LobbyOptions Instance;

	/// <summary>
	/// Shared scratch list that is cleared before each fill. SubclassPreShow fills it with the
	/// offered expansions, while PopulateFromGameOptions refills it with the enabled ones, so its
	/// contents depend on which method ran last.
	/// </summary>
	private static readonly List<int> tempExpansions;

	private static readonly List<MapStyleEntry> tempMapStyleEntries;

	private static readonly List<AIMinorFactionData> tempMinorFactions;

	/// <summary>
	/// Filled by SubclassPreShow with the AI plots the offered expansions allow.
	/// PopulateFromGameOptions reuses whatever it holds at that point.
	/// </summary>
	private static readonly List<AIPlotData> tempAIPlots;

	/// <summary>
	/// Starts at Map, the enum default, which is also the tab SubclassPreShow switches to.
	/// </summary>
	private LobbyOptionsWindowTab currentTab;

	private readonly ZenmevelButton[] tabButtons;

	/// <summary>
	/// The tab that AddControlToCurrentTab files controls under. Only StartAddingControlsToTab
	/// changes it, while SubclassInit is building the window.
	/// </summary>
	private LobbyOptionsWindowTab tabCurrentlyAddingControlsTo;

	/// <summary>
	/// A control that is never added here, such as the tab buttons or the spacer labels, is never
	/// touched by HideAllTabSpecificElements or ShowElementsForTab.
	/// </summary>
	private Dictionary<LobbyOptionsWindowTab, List<AbstractZenmevelControl>> tabSpecificControls;

	public ZenmevelSingleSelectDropdown<int> NumberOfPlanetsSelect;

	public ZenmevelSingleSelectDropdown<MapStyleEntry> MapStyleSelect;

	public ZenmevelTextbox MapSeedTextbox;

	public ZenmevelButton GenerateMapButton;

	public ZenmevelButton GenerateNewMapSeedButton;

	public ZenmevelButtonToggleSet<int> EnabledExpansionsToggleSet;

	public ZenmevelSingleSelectDropdown<ShipDifficultyData> ShipDifficultySelect;

	public ZenmevelButtonToggleSet<OptionalShipCategoryData> OptionalShipCategoryToggleSet;

	public ZenmevelSingleSelectDropdown<CombatStyleData> CombatStyleSelect;

	public ZenmevelSingleSelectDropdown<UnitCapScaleData> UnitCapScaleSelect;

	public ZenmevelSingleSelectDropdown<PerformanceModeData> PerformanceModeSelect;

	public ZenmevelSingleSelectDropdown<FogOfWarTypeData> FogOfWarTypeSelect;

	public ZenmevelToggle EnableCheatsToggle;

	public ZenmevelToggle ShowUnexploredPlanetsToggle;

	public ZenmevelButtonToggleSet<AIMinorFactionData> MinorFactionToggleSet;

	public ZenmevelButtonToggleSet<AIModifierData> AIModifierToggleSet;

	public ZenmevelSingleSelectDropdown<int> AutoAIProgressAmountSelect;

	public ZenmevelSingleSelectDropdown<int> AutoAIProgressIntervalSelect;

	public ZenmevelButtonToggleSet<AIPlotData> FirstAIPlayerPlotsToggleSet;

	public ZenmevelButtonToggleSet<AIPlotData> SecondAIPlayerPlotsToggleSet;

	/// <summary>
	/// Starts true so the first SubclassPreShow loads the saved settings. That call clears it, so
	/// later shows keep whatever the controls hold.
	/// </summary>
	public bool NeedToPopulateControlsFromSettings;

	/// <summary>
	/// Starts true so the first host SubclassPreRender copies every control into the options and
	/// generates a map. It is then cleared.
	/// </summary>
	public bool NeedToPopulateOptionsFromControls;

	/// <summary>
	/// Set at the end of SubclassPreShow. PerformPreGUILogic clears it, along with
	/// HasDrawnSinceLastNonDraw, when the game leaves the lobby.
	/// </summary>
	public bool HasInitializedSinceLastNonDraw;

	public bool HasDrawnSinceLastNonDraw;

	/// <summary>
	/// Passed on to MapGenerator. It is also one of the values GenerateMap compares to detect a
	/// repeated request.
	/// </summary>
	private bool IsFirstOnClient;

	/// <summary>
	/// Renders left before GenerateMapNow runs; 0 means nothing is pending. GenerateMap sets it to
	/// 2.
	/// </summary>
	private int NeedsMapGenerationCounter;

	/// <summary>
	/// Renders left before a debounced map-affecting change is applied; 0 means nothing is pending.
	/// </summary>
	private int ChangeToMapGenerationImpactingOptionCounter;

	/// <summary>
	/// Which group of controls to read when the debounced change fires. None means only regenerate;
	/// All is used when two different groups changed in one wait.
	/// </summary>
	private LobbyReadControlsIntoOptionsType NextLobbyReadControlsIntoOptionsType;

	static LobbyOptions()
	{
		Instance = new LobbyOptions();
		tempExpansions = new List<int>();
		tempMapStyleEntries = new List<MapStyleEntry>();
		tempMinorFactions = new List<AIMinorFactionData>();
		tempAIPlots = new List<AIPlotData>();
	}

	/// <summary>
	/// Both populate flags start true, which sets up the first show and first render described on
	/// those fields. tabButtons gets one slot per tab.
	/// </summary>
	private LobbyOptions()
		: base(WindowOrderTier.Bottom)
	{
		tabButtons = new ZenmevelButton[(int)LobbyOptionsWindowTab.Length];
		tabSpecificControls = new Dictionary<LobbyOptionsWindowTab, List<AbstractZenmevelControl>>();
		NeedToPopulateControlsFromSettings = true;
		NeedToPopulateOptionsFromControls = true;
		IsPaletteStyleWindow = true;
		AllowsDragging = false;
	}

	protected override void SubclassReinitializeForNewGame()
	{
	}

	/// <summary>
	/// IsForPreShow forces a refresh even when NewTab is already current, so reopening the window
	/// re-applies the highlight and visibility. The old button is reset before currentTab moves,
	/// otherwise it would keep the yellow highlighted look.
	/// </summary>
	private void SwitchToTab(LobbyOptionsWindowTab NewTab, bool IsForPreShow)
	{
		if (currentTab != NewTab || IsForPreShow)
		{
			tabButtons[(int)currentTab].RevertTextColorToDefault();
			tabButtons[(int)currentTab].Style = null;
			currentTab = NewTab;
			tabButtons[(int)currentTab].TextColor = ColorMath.Yellow;
			tabButtons[(int)currentTab].Style = MainCameraLogic.Instance.CurrentSkin.customStyles[Game.STYLE_BUTTON_HIGHLIGHTED];
			// Visibility is reset in this order: hide every tab's controls, close any open
			// dropdown (which may belong to a now-hidden tab), then show the new tab's controls.
			HideAllTabSpecificElements();
			ZenmevelGUIManager.Instance.CloseExpandedDropdown();
			ShowElementsForTab(currentTab);
		}
	}

	/// <summary>
	/// Creates the tab's list only on first use, so calling this again for the same tab appends to
	/// its existing list. Meant to be called between BeginUnionedArea and EndUnionedArea in
	/// SubclassInit.
	/// </summary>
	private void StartAddingControlsToTab(LobbyOptionsWindowTab Tab)
	{
		tabCurrentlyAddingControlsTo = Tab;
		if (!tabSpecificControls.ContainsKey(tabCurrentlyAddingControlsTo))
		{
			tabSpecificControls.Add(tabCurrentlyAddingControlsTo, new List<AbstractZenmevelControl>());
		}
		StartNewAlternateContentForUnionedArea();
	}

	/// <summary>
	/// Relies on StartAddingControlsToTab having run first. Without it the dictionary has no entry
	/// for the tab, and the indexer throws KeyNotFoundException.
	/// </summary>
	private void AddControlToCurrentTab(AbstractZenmevelControl Control)
	{
		tabSpecificControls[tabCurrentlyAddingControlsTo].Add(Control);
	}

	/// <summary>
	/// Hides every registered control on all tabs, not just the current one, so the previous tab
	/// need not be known.
	/// </summary>
	private void HideAllTabSpecificElements()
	{
		foreach (KeyValuePair<LobbyOptionsWindowTab, List<AbstractZenmevelControl>> tabSpecificControl in tabSpecificControls)
		{
			foreach (AbstractZenmevelControl item in tabSpecificControl.Value)
			{
				item.IsVisible = false;
			}
		}
	}

	/// <summary>
	/// The tab must have been registered in SubclassInit, or the indexer throws. All five tabs are
	/// registered there.
	/// </summary>
	private void ShowElementsForTab(LobbyOptionsWindowTab Tab)
	{
		List<AbstractZenmevelControl> list = tabSpecificControls[Tab];
		foreach (AbstractZenmevelControl item in list)
		{
			item.IsVisible = true;
		}
	}

	/// <summary>
	/// Builds the whole layout once. Each block starts a tab with StartAddingControlsToTab, then
	/// wraps each added control in AddControlToCurrentTab so tab switching can hide it.
	/// </summary>
	protected override void SubclassInit()
	{
		BeginRow();
		for (LobbyOptionsWindowTab lobbyOptionsWindowTab = LobbyOptionsWindowTab.Map; lobbyOptionsWindowTab < LobbyOptionsWindowTab.Length; lobbyOptionsWindowTab++)
		{
			// The copy is needed because a for-loop variable is one variable shared by all
			// iterations. Lambdas capturing it directly would all see Length once the loop ends.
			// The text key is the enum name plus "Tab", e.g. Map gives "MapTab".
			LobbyOptionsWindowTab tabForDelegate = lobbyOptionsWindowTab;
			tabButtons[(int)lobbyOptionsWindowTab] = AddButton(120, 26, Language.Current.GetValue(lobbyOptionsWindowTab + "Tab"), delegate
			{
				SwitchToTab(tabForDelegate, false);
			});
		}
		EndRow();
		EndLayoutHorizontalSectionAndStartAnother();
		BeginUnionedArea();
		StartAddingControlsToTab(LobbyOptionsWindowTab.Map);
		BeginRow();
		AddControlToCurrentTab(AddLabel(120, 20, Language.Current.GetValue("NumPlanets")));
		// Uses None because the planet count is not stored by ReadControlsIntoOptions. GenerateMap
		// reads it straight from this control, so only a regeneration is needed.
		AddControlToCurrentTab(NumberOfPlanetsSelect = AddSingleSelect(150, 26, Configuration.ValidPlanetCounts, delegate
		{
			HandleChangeToMapGenerationImpactingOption(LobbyReadControlsIntoOptionsType.None);
		}, null));
		NumberOfPlanetsSelect.SetItemMouseoverDelegate(delegate(int Item)
		{
			// The tooltip is added only when no dropdown is expanded or this one is, so it does
			// not appear while a different dropdown's list is open.
			if (ZenmevelGUIManager.Instance.ExpandedDropdown == null || ZenmevelGUIManager.Instance.ExpandedDropdown == NumberOfPlanetsSelect)
			{
				ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("TNumPlanets") + "\n" + Language.Current.GetValue("DNumPlanets"), TooltipLinePriorityType.DropdownItem);
			}
		});
		EndRow();
		BeginRow();
		AddControlToCurrentTab(AddLabel(120, 20, Language.Current.GetValue("MapStyle")));
		// Starts with no items. SubclassPreShow fills it with the styles the offered expansions
		// allow. Basics is the group that copies the style into the options.
		AddControlToCurrentTab(MapStyleSelect = AddSingleSelect<MapStyleEntry>(150, 26, null, delegate
		{
			HandleChangeToMapGenerationImpactingOption(LobbyReadControlsIntoOptionsType.Basics);
		}, null));
		MapStyleSelect.SetItemMouseoverDelegate(delegate(MapStyleEntry Item)
		{
			if (ZenmevelGUIManager.Instance.ExpandedDropdown == null || ZenmevelGUIManager.Instance.ExpandedDropdown == MapStyleSelect)
			{
				ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("TMapStyle") + "\n" + Language.Current.GetValue("DMapStyle") + "\n\n" + Item.Text + "\n" + Item.Description, TooltipLinePriorityType.DropdownItem);
			}
		});
		EndRow();
		BeginRow();
		AddControlToCurrentTab(AddLabel(120, 20, Language.Current.GetValue("MapSeed")));
		AddControlToCurrentTab(MapSeedTextbox = AddTextbox(150, 26, string.Empty));
		// The bounds 0 to 2,000,000,000 stay below int.MaxValue (2,147,483,647), so an in-range
		// seed converts with Convert.ToInt32 in GenerateMap and GenerateMapNow.
		MapSeedTextbox.ValidationType = ZenmevelTextboxValidationType.INTEGER;
		MapSeedTextbox.MinimumValueDelegate = delegate
		{
			return 0;
		};
		MapSeedTextbox.MaximumValueDelegate = delegate
		{
			return 2000000000;
		};
		MapSeedTextbox.SetMouseoverDelegate(delegate
		{
			ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("TMapSeed") + "\n" + Language.Current.GetValue("DMapSeed"), TooltipLinePriorityType.Normal);
		});
		EndRow();
		// Regenerates from the current seed, count and style without reading any options, like the
		// planet-count dropdown.
		AddControlToCurrentTab(GenerateMapButton = AddButton(272, 26, Language.Current.GetValue("GenerateMap"), delegate
		{
			Game.Instance.PlaySound("TabChange", SoundType.Interface);
			HandleChangeToMapGenerationImpactingOption(LobbyReadControlsIntoOptionsType.None);
		}));
		EndLayoutColumnAndStartAnother();
		AddControlToCurrentTab(GenerateNewMapSeedButton = AddButton(100, 112, Language.Current.GetValue("NewSeed"), delegate
		{
			Game.Instance.PlaySound("TabChange", SoundType.Interface);
			// Random.Next excludes its upper bound, so the new seed is 1 to 1,999,999,999, inside
			// the textbox's allowed range.
			MapSeedTextbox.SetText(Configuration.PermanentRandom.Next(1, 2000000000).ToString());
			HandleChangeToMapGenerationImpactingOption(LobbyReadControlsIntoOptionsType.Basics);
		}));
		EndLayoutColumnAndStartAnother();
		AddControlToCurrentTab(AddLabel(250, 20, Language.Current.GetValue("Expansions")));
		// Items are filled in SubclassPreShow. Each label comes from a language key built from the
		// expansion number, e.g. 2 gives "Expansion2NamePart".
		AddControlToCurrentTab(EnabledExpansionsToggleSet = AddButtonToggleSet(250, 156, ZenmevelSize.Create(250, 26), null, delegate
		{
			HandleChangeToMapGenerationImpactingOption(LobbyReadControlsIntoOptionsType.EnabledExpansions);
		}, delegate(int Item)
		{
			return ZenmevelGUIContent.GetNextFree(Language.Current.GetValue("Expansion" + Item + "NamePart"));
		}));
		EnabledExpansionsToggleSet.SetItemMouseoverDelegate(delegate
		{
			ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("TExpansions") + "\n" + Language.Current.GetValue("DExpansions"), TooltipLinePriorityType.Normal);
		});
		StartAddingControlsToTab(LobbyOptionsWindowTab.Ships);
		BeginRow();
		AddControlToCurrentTab(AddLabel(120, 20, Language.Current.GetValue("AvailableShips")));
		// A tier change goes through the debounced map path, which also regenerates the map. The
		// tooltip appends the ship types of the hovered tier.
		AddControlToCurrentTab(ShipDifficultySelect = AddSingleSelect(150, 26, null, delegate
		{
			HandleChangeToMapGenerationImpactingOption(LobbyReadControlsIntoOptionsType.Basics);
		}, delegate(ShipDifficultyData Item)
		{
			return Item.Text;
		}));
		ShipDifficultySelect.SetItemMouseoverDelegate(delegate(ShipDifficultyData Item)
		{
			string arg;
			// Simple lists the simple ship types and Normal the complex ones, each skipping types
			// that IsShipTypeDisabled rejects. Any other tier adds nothing after its description.
			switch (Item.Type)
			{
			case ShipDifficulty.Simple:
			{
				StringBuilder simpleShipLines = new StringBuilder();
				foreach (ShipType simpleShipType in DatabaseContent.SimpleShipTypeList)
				{
					if (DatabaseContent.IsShipTypeDisabled(simpleShipType, true, true))
					{
						continue;
					}
					simpleShipLines.AppendLine(" - " + ShipTypeData.Dictionary[simpleShipType].Name);
				}
				arg = "\n\n" + simpleShipLines.ToString();
				break;
			}
			case ShipDifficulty.Normal:
			{
				StringBuilder complexShipLines = new StringBuilder();
				foreach (ShipType complexShipType in DatabaseContent.ComplexShipTypeList)
				{
					if (DatabaseContent.IsShipTypeDisabled(complexShipType, true, true))
					{
						continue;
					}
					complexShipLines.AppendLine(" - " + ShipTypeData.Dictionary[complexShipType].Name);
				}
				arg = "\n\n" + complexShipLines.ToString();
				break;
			}
			default:
				arg = string.Empty;
				break;
			}
			ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("TAvailShips") + "\n" + Language.Current.GetValue("DAvailShips") + "\n\n" + Item.Text + "\n" + Item.Description + arg, TooltipLinePriorityType.DropdownItem);
		});
		EndRow();
		// Items are all OptionalShipCategoryData entries. Changes read only the
		// OptionalShipCategories group before regenerating.
		AddControlToCurrentTab(OptionalShipCategoryToggleSet = AddButtonToggleSet(360, 78, ZenmevelSize.Create(120, 26), OptionalShipCategoryData.List, delegate
		{
			HandleChangeToMapGenerationImpactingOption(LobbyReadControlsIntoOptionsType.OptionalShipCategories);
		}, delegate(OptionalShipCategoryData Item)
		{
			return ZenmevelGUIContent.GetNextFree(Item.Text);
		}));
		OptionalShipCategoryToggleSet.SetItemMouseoverDelegate(delegate(OptionalShipCategoryData Item)
		{
			ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("TEnableShips") + "\n" + Language.Current.GetValue("DEnableShips") + "\n" + Item.Text + "\n" + Item.Description, TooltipLinePriorityType.Normal);
		});
		StartAddingControlsToTab(LobbyOptionsWindowTab.GameOptions);
		BeginRow();
		AddControlToCurrentTab(AddLabel(200, 20, Language.Current.GetValue("CombatStyle")));
		// The game-option controls on this tab use GenericSomethingGameImpactingChangedMethod. It
		// applies and sends the change at once, without the render delay or a map regeneration.
		AddControlToCurrentTab(CombatStyleSelect = AddSingleSelect(150, 26, CombatStyleData.List, delegate
		{
			GenericSomethingGameImpactingChangedMethod(LobbyReadControlsIntoOptionsType.Basics);
		}, delegate(CombatStyleData Item)
		{
			return Item.Text;
		}));
		CombatStyleSelect.SetItemMouseoverDelegate(delegate(CombatStyleData Item)
		{
			if (ZenmevelGUIManager.Instance.ExpandedDropdown == null || ZenmevelGUIManager.Instance.ExpandedDropdown == CombatStyleSelect)
			{
				ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("TLobbyCombatStyle") + "\n" + Language.Current.GetValue("DLobbyCombatStyle") + "\n\n" + Item.Text + "\n" + Item.Description, TooltipLinePriorityType.DropdownItem);
			}
		});
		EndRow();
		BeginRow();
		AddControlToCurrentTab(AddLabel(200, 20, Language.Current.GetValue("UnitCapScale")));
		AddControlToCurrentTab(UnitCapScaleSelect = AddSingleSelect(150, 26, UnitCapScaleData.List, delegate
		{
			GenericSomethingGameImpactingChangedMethod(LobbyReadControlsIntoOptionsType.Basics);
		}, delegate(UnitCapScaleData Item)
		{
			return Item.Text;
		}));
		UnitCapScaleSelect.SetItemMouseoverDelegate(delegate(UnitCapScaleData Item)
		{
			if (ZenmevelGUIManager.Instance.ExpandedDropdown == null || ZenmevelGUIManager.Instance.ExpandedDropdown == UnitCapScaleSelect)
			{
				ZenmevelGUIManager.Instance.AddLineToNextTooltip(Item.Description, TooltipLinePriorityType.DropdownItem);
			}
		});
		EndRow();
		BeginRow();
		AddControlToCurrentTab(AddLabel(200, 20, Language.Current.GetValue("PerformanceMode")));
		AddControlToCurrentTab(PerformanceModeSelect = AddSingleSelect(150, 26, PerformanceModeData.List, delegate
		{
			GenericSomethingGameImpactingChangedMethod(LobbyReadControlsIntoOptionsType.Basics);
		}, delegate(PerformanceModeData Item)
		{
			return Item.Text;
		}));
		PerformanceModeSelect.SetItemMouseoverDelegate(delegate(PerformanceModeData Item)
		{
			if (ZenmevelGUIManager.Instance.ExpandedDropdown == null || ZenmevelGUIManager.Instance.ExpandedDropdown == PerformanceModeSelect)
			{
				ZenmevelGUIManager.Instance.AddLineToNextTooltip(Item.Description, TooltipLinePriorityType.DropdownItem);
			}
		});
		EndRow();
		BeginRow();
		AddControlToCurrentTab(AddLabel(200, 20, Language.Current.GetValue("Visibility")));
		AddControlToCurrentTab(FogOfWarTypeSelect = AddSingleSelect(150, 26, FogOfWarTypeData.List, delegate
		{
			GenericSomethingGameImpactingChangedMethod(LobbyReadControlsIntoOptionsType.Basics);
		}, delegate(FogOfWarTypeData Item)
		{
			return Item.Text;
		}));
		FogOfWarTypeSelect.SetItemMouseoverDelegate(delegate(FogOfWarTypeData Item)
		{
			if (ZenmevelGUIManager.Instance.ExpandedDropdown == null || ZenmevelGUIManager.Instance.ExpandedDropdown == FogOfWarTypeSelect)
			{
				ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("TVisibility") + "\n" + Language.Current.GetValue("DVisibility") + "\n\n" + Item.Text + "\n" + Item.Description, TooltipLinePriorityType.DropdownItem);
			}
		});
		EndRow();
		BeginRow();
		AddControlToCurrentTab(AddLabel(200, 20, string.Empty));
		AddControlToCurrentTab(EnableCheatsToggle = AddToggle(220, 20, Language.Current.GetValue("EnableCheats"), delegate
		{
			GenericSomethingGameImpactingChangedMethod(LobbyReadControlsIntoOptionsType.Basics);
			return true;
		}));
		EnableCheatsToggle.SetMouseoverDelegate(delegate
		{
			ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("TEnableCheats") + "\n" + Language.Current.GetValue("NEnableCheats"), TooltipLinePriorityType.Normal);
		});
		EndRow();
		BeginRow();
		AddControlToCurrentTab(AddLabel(200, 20, string.Empty));
		// Unlike the other toggles on this tab, this one takes the debounced map path, so changing
		// it also regenerates the map.
		AddControlToCurrentTab(ShowUnexploredPlanetsToggle = AddToggle(220, 20, Language.Current.GetValue("ShowsNonScoutedWormholeLinks"), delegate
		{
			HandleChangeToMapGenerationImpactingOption(LobbyReadControlsIntoOptionsType.Basics);
			return true;
		}));
		ShowUnexploredPlanetsToggle.SetMouseoverDelegate(delegate
		{
			ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("TShowsNonScoutedWormholeLinks") + "\n" + Language.Current.GetValue("NShowsNonScoutedWormholeLinks"), TooltipLinePriorityType.Normal);
		});
		EndRow();
		StartAddingControlsToTab(LobbyOptionsWindowTab.AIOptions);
		AddControlToCurrentTab(AddLabel(220, 20, Language.Current.GetValue("IncludedMinorFactions")));
		// Items are filled in SubclassPreShow with the minor factions the offered expansions
		// allow.
		AddControlToCurrentTab(MinorFactionToggleSet = AddButtonToggleSet(220, 130, ZenmevelSize.Create(220, 26), null, delegate
		{
			GenericSomethingGameImpactingChangedMethod(LobbyReadControlsIntoOptionsType.MinorFactions);
		}, delegate(AIMinorFactionData Item)
		{
			return ZenmevelGUIContent.GetNextFree(Item.Name);
		}));
		MinorFactionToggleSet.SetItemMouseoverDelegate(delegate(AIMinorFactionData Item)
		{
			ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("TMinorFaction") + "\n" + Language.Current.GetValue("DMinorFaction") + "\n\n" + Item.Name + "\n" + Item.Description, TooltipLinePriorityType.Normal);
		});
		EndLayoutColumnAndStartAnother();
		// A spacer between columns. It is not registered with any tab, so tab switching never
		// hides it.
		AddLabel(20, 20, string.Empty);
		EndLayoutColumnAndStartAnother();
		AddControlToCurrentTab(AddLabel(180, 20, Language.Current.GetValue("AIModifier")));
		AddControlToCurrentTab(AIModifierToggleSet = AddButtonToggleSet(180, 130, ZenmevelSize.Create(180, 26), AIModifierData.List, delegate
		{
			GenericSomethingGameImpactingChangedMethod(LobbyReadControlsIntoOptionsType.AIMods);
		}, delegate(AIModifierData Item)
		{
			return ZenmevelGUIContent.GetNextFree(Item.Name);
		}));
		AIModifierToggleSet.SetItemMouseoverDelegate(delegate(AIModifierData Item)
		{
			ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("TAIMod") + "\n" + Language.Current.GetValue("DAIMod") + "\n\n" + Item.Name + "\n" + Item.Description, TooltipLinePriorityType.Normal);
		});
		EndLayoutColumnAndStartAnother();
		AddLabel(20, 20, string.Empty);
		EndLayoutColumnAndStartAnother();
		AddControlToCurrentTab(AddLabel(120, 20, Language.Current.GetValue("AutoAIProgress1")));
		BeginRow();
		// The amount and interval dropdowns both report AutoAIProgress, and that group always
		// reads the two together.
		AddControlToCurrentTab(AutoAIProgressAmountSelect = AddSingleSelect(100, 26, Configuration.ValidAutoAIProgressAmounts, delegate
		{
			GenericSomethingGameImpactingChangedMethod(LobbyReadControlsIntoOptionsType.AutoAIProgress);
		}, null));
		AddControlToCurrentTab(AddLabel(50, 20, Language.Current.GetValue("AutoAIProgress2")));
		AutoAIProgressAmountSelect.SetMouseoverDelegate(delegate
		{
			ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("TAutoAIProgAmnt") + "\n" + Language.Current.GetValue("DAutoAIProgAmnt"), TooltipLinePriorityType.Normal);
		});
		EndRow();
		BeginRow();
		AddControlToCurrentTab(AutoAIProgressIntervalSelect = AddSingleSelect(100, 26, Configuration.ValidAutoAIProgressIntervals, delegate
		{
			GenericSomethingGameImpactingChangedMethod(LobbyReadControlsIntoOptionsType.AutoAIProgress);
		}, null));
		AddControlToCurrentTab(AddLabel(50, 20, Language.Current.GetValue("AutoAIProgress3")));
		AutoAIProgressIntervalSelect.SetMouseoverDelegate(delegate
		{
			ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("TAutoAIProgTime") + "\n" + Language.Current.GetValue("DAutoAIProgTime"), TooltipLinePriorityType.Normal);
		});
		EndRow();
		StartAddingControlsToTab(LobbyOptionsWindowTab.AIPlots);
		AddControlToCurrentTab(AddLabel(180, 20, Language.Current.GetValue("FirstAI")));
		// Both AI plot toggle sets receive the same tempAIPlots list in SubclassPreShow. Their
		// selections are kept separately in the options.
		AddControlToCurrentTab(FirstAIPlayerPlotsToggleSet = AddButtonToggleSet(180, 130, ZenmevelSize.Create(180, 26), null, delegate
		{
			GenericSomethingGameImpactingChangedMethod(LobbyReadControlsIntoOptionsType.AIPlots);
		}, delegate(AIPlotData Item)
		{
			return ZenmevelGUIContent.GetNextFree(Item.Name);
		}));
		FirstAIPlayerPlotsToggleSet.SetItemMouseoverDelegate(delegate(AIPlotData Item)
		{
			ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("TAIPlot") + "\n" + Language.Current.GetValue("DAIPlot") + "\n\n" + Item.Name + "\n" + Item.Description, TooltipLinePriorityType.Normal);
		});
		EndLayoutColumnAndStartAnother();
		AddLabel(20, 20, string.Empty);
		EndLayoutColumnAndStartAnother();
		AddControlToCurrentTab(AddLabel(180, 20, Language.Current.GetValue("SecondAI")));
		AddControlToCurrentTab(SecondAIPlayerPlotsToggleSet = AddButtonToggleSet(180, 130, ZenmevelSize.Create(180, 26), null, delegate
		{
			GenericSomethingGameImpactingChangedMethod(LobbyReadControlsIntoOptionsType.AIPlots);
		}, delegate(AIPlotData Item)
		{
			return ZenmevelGUIContent.GetNextFree(Item.Name);
		}));
		SecondAIPlayerPlotsToggleSet.SetItemMouseoverDelegate(delegate(AIPlotData Item)
		{
			ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("TAIPlot") + "\n" + Language.Current.GetValue("DAIPlot") + "\n\n" + Item.Name + "\n" + Item.Description, TooltipLinePriorityType.Normal);
		});
		EndUnionedArea();
		SetFromControls();
	}

	/// <summary>
	/// The first block runs only while NeedToPopulateControlsFromSettings is set, which is normally
	/// just the first show. It fills every control from the last saved settings. Each item list is
	/// set before its selection, so the saved choice exists among the items.
	/// </summary>
	protected override void SubclassPreShow()
	{
		if (NeedToPopulateControlsFromSettings)
		{
			Game.Instance.ClearEntireGame(true, true);
			GameSettings gameSettings = Game.Instance.GameSettings;
			NeedToPopulateControlsFromSettings = false;
			tempExpansions.Clear();
			// Checks expansions 1 and 2 only. Each one whose status is TrialOnly or Available is
			// offered and pre-selected.
			for (int i = 1; i <= 2; i++)
			{
				switch (Game.ExpansionStatuses[i])
				{
				case ExpansionsStatus.TrialOnly:
				case ExpansionsStatus.Available:
					tempExpansions.Add(i);
					break;
				}
			}
			EnabledExpansionsToggleSet.SetItems(tempExpansions);
			EnabledExpansionsToggleSet.AddSelectedItems(tempExpansions);
			tempMapStyleEntries.Clear();
			foreach (MapStyleEntry mapStyle in MapStyleEntry.List)
			{
				// Entries with AssociatedExpansion 0 are always offered. Others are offered only
				// if their expansion is. For example, a style tied to expansion 2 is left out when
				// expansion 2 has neither status.
				if (mapStyle.AssociatedExpansion == 0 || tempExpansions.Contains(mapStyle.AssociatedExpansion))
				{
					tempMapStyleEntries.Add(mapStyle);
				}
			}
			MapStyleSelect.SetItems(tempMapStyleEntries);
			NumberOfPlanetsSelect.SetSelectedItem(gameSettings.LastNumberOfPlanets);
			MapStyleSelect.SetSelectedItem(MapStyleEntry.Dictionary[gameSettings.LastMapStyle]);
			// Covers the case where no style ended up selected after setting the saved one.
			MapStyleSelect.SetSelectionToFirstItemIfCurrentlyNull();
			MapSeedTextbox.SetText(gameSettings.LastMapSeed.ToString());
			// Trial mode offers only TrialList tiers. The saved tier is still looked up in the
			// full Dictionary.
			if (Game.Instance.IsTrialModeEffective)
			{
				ShipDifficultySelect.SetItems(ShipDifficultyData.TrialList);
			}
			else
			{
				ShipDifficultySelect.SetItems(ShipDifficultyData.List);
			}
			ShipDifficultySelect.SetSelectedItem(ShipDifficultyData.Dictionary[gameSettings.LastShipDifficulty]);
			// The selection is cleared first, so only the categories the saved settings flag as on
			// end up selected.
			OptionalShipCategoryToggleSet.ClearSelection();
			if (gameSettings.LastHasCloaking)
			{
				OptionalShipCategoryToggleSet.AddSelectedItem(OptionalShipCategoryData.Dictionary[OptionalShipCategory.Cloaking]);
			}
			if (gameSettings.LastHasHeavyDefense)
			{
				OptionalShipCategoryToggleSet.AddSelectedItem(OptionalShipCategoryData.Dictionary[OptionalShipCategory.HeavyDefense]);
			}
			if (gameSettings.LastHasMines)
			{
				OptionalShipCategoryToggleSet.AddSelectedItem(OptionalShipCategoryData.Dictionary[OptionalShipCategory.Mines]);
			}
			if (gameSettings.LastHasParasites)
			{
				OptionalShipCategoryToggleSet.AddSelectedItem(OptionalShipCategoryData.Dictionary[OptionalShipCategory.Parasites]);
			}
			if (gameSettings.LastHasStarships)
			{
				OptionalShipCategoryToggleSet.AddSelectedItem(OptionalShipCategoryData.Dictionary[OptionalShipCategory.Starships]);
			}
			if (gameSettings.LastHasTeleporting)
			{
				OptionalShipCategoryToggleSet.AddSelectedItem(OptionalShipCategoryData.Dictionary[OptionalShipCategory.Teleporting]);
			}
			if (gameSettings.LastHasTractorBeams)
			{
				OptionalShipCategoryToggleSet.AddSelectedItem(OptionalShipCategoryData.Dictionary[OptionalShipCategory.TractorBeams]);
			}
			if (gameSettings.LastHasTurrets)
			{
				OptionalShipCategoryToggleSet.AddSelectedItem(OptionalShipCategoryData.Dictionary[OptionalShipCategory.Turrets]);
			}
			CombatStyleSelect.SetSelectedItem(CombatStyleData.Dictionary[gameSettings.LastCombatStyle]);
			UnitCapScaleSelect.SetSelectedItem(UnitCapScaleData.Dictionary[gameSettings.LastUnitCapScaleType]);
			PerformanceModeSelect.SetSelectedItem(PerformanceModeData.Dictionary[gameSettings.LastPerformanceMode]);
			FogOfWarTypeSelect.SetSelectedItem(FogOfWarTypeData.Dictionary[gameSettings.LastFowType]);
			EnableCheatsToggle.SetIsOn(gameSettings.LastEnableCheats);
			ShowUnexploredPlanetsToggle.SetIsOn(gameSettings.LastShowsNonScoutedWormholeLinks);
			tempMinorFactions.Clear();
			foreach (AIMinorFactionData minorFaction in AIMinorFactionData.List)
			{
				if (minorFaction.AssociatedExpansion == 0 || tempExpansions.Contains(minorFaction.AssociatedExpansion))
				{
					tempMinorFactions.Add(minorFaction);
				}
			}
			MinorFactionToggleSet.SetItems(tempMinorFactions);
			MinorFactionToggleSet.ClearSelection();
			foreach (KeyValuePair<AIMinorFaction, bool> lastAIMinorFaction in gameSettings.LastAIMinorFactions)
			{
				if (lastAIMinorFaction.Value)
				{
					MinorFactionToggleSet.AddSelectedItem(AIMinorFactionData.Dictionary[lastAIMinorFaction.Key]);
				}
			}
			AIModifierToggleSet.ClearSelection();
			foreach (KeyValuePair<AIModifier, bool> lastAIMod in gameSettings.LastAIMods)
			{
				if (lastAIMod.Value)
				{
					AIModifierToggleSet.AddSelectedItem(AIModifierData.Dictionary[lastAIMod.Key]);
				}
			}
			AutoAIProgressAmountSelect.SetSelectedItem(gameSettings.LastAutoAIProgressAmount);
			AutoAIProgressIntervalSelect.SetSelectedItem(gameSettings.LastAutoAIProgressMinutes);
			tempAIPlots.Clear();
			foreach (AIPlotData plot in AIPlotData.ListOfAll)
			{
				if (plot.AssociatedExpansion == 0 || tempExpansions.Contains(plot.AssociatedExpansion))
				{
					tempAIPlots.Add(plot);
				}
			}
			FirstAIPlayerPlotsToggleSet.SetItems(tempAIPlots);
			FirstAIPlayerPlotsToggleSet.ClearSelection();
			foreach (KeyValuePair<AIPlot, bool> lastFirstAIPlayerPlot in gameSettings.LastFirstAIPlayerPlots)
			{
				if (lastFirstAIPlayerPlot.Value)
				{
					FirstAIPlayerPlotsToggleSet.AddSelectedItem(AIPlotData.Dictionary[lastFirstAIPlayerPlot.Key]);
				}
			}
			SecondAIPlayerPlotsToggleSet.SetItems(tempAIPlots);
			SecondAIPlayerPlotsToggleSet.ClearSelection();
			foreach (KeyValuePair<AIPlot, bool> lastSecondAIPlayerPlot in gameSettings.LastSecondAIPlayerPlots)
			{
				if (lastSecondAIPlayerPlot.Value)
				{
					SecondAIPlayerPlotsToggleSet.AddSelectedItem(AIPlotData.Dictionary[lastSecondAIPlayerPlot.Key]);
				}
			}
		}
		// Runs on every show: only the host may edit. The tab buttons are re-enabled afterwards so
		// every player can still browse the tabs even if the loop turned them off.
		foreach (AbstractZenmevelControl control in controls)
		{
			control.IsEnabled = Game.Instance.IsGameHost;
		}
		foreach (ZenmevelButton zenmevelButton in tabButtons)
		{
			zenmevelButton.IsEnabled = true;
		}
		SwitchToTab(LobbyOptionsWindowTab.Map, true);
		// Next's upper bound is exclusive, so the +1 makes the starfield style range 1 to
		// MAX_STARFIELD_INDEX inclusive.
		Game.Instance.BaseStarfieldStyle = Configuration.PermanentRandom.Next(1, Starfield.MAX_STARFIELD_INDEX + 1);
		HasInitializedSinceLastNonDraw = true;
	}

	/// <summary>
	/// Mirrors Game.Instance.Options into the controls. Map seed, planet count and style are not
	/// set here; GenerateMap handles those. Item lists stay as they are except for the second AI
	/// plot set, which is reloaded from tempAIPlots.
	/// </summary>
	public void PopulateFromGameOptions()
	{
		tempExpansions.Clear();
		foreach (KeyValuePair<int, bool> enabledExpansion in Game.Instance.Options.EnabledExpansions)
		{
			if (enabledExpansion.Value)
			{
				tempExpansions.Add(enabledExpansion.Key);
			}
		}
		EnabledExpansionsToggleSet.ClearSelection();
		EnabledExpansionsToggleSet.AddSelectedItems(tempExpansions);
		ShipDifficultySelect.SetSelectedItem(ShipDifficultyData.Dictionary[Game.Instance.Options.AvailableShips]);
		OptionalShipCategoryToggleSet.ClearSelection();
		if (Game.Instance.Options.HasCloaking)
		{
			OptionalShipCategoryToggleSet.AddSelectedItem(OptionalShipCategoryData.Dictionary[OptionalShipCategory.Cloaking]);
		}
		if (Game.Instance.Options.HasHeavyDefense)
		{
			OptionalShipCategoryToggleSet.AddSelectedItem(OptionalShipCategoryData.Dictionary[OptionalShipCategory.HeavyDefense]);
		}
		if (Game.Instance.Options.HasMines)
		{
			OptionalShipCategoryToggleSet.AddSelectedItem(OptionalShipCategoryData.Dictionary[OptionalShipCategory.Mines]);
		}
		if (Game.Instance.Options.HasParasites)
		{
			OptionalShipCategoryToggleSet.AddSelectedItem(OptionalShipCategoryData.Dictionary[OptionalShipCategory.Parasites]);
		}
		if (Game.Instance.Options.HasStarships)
		{
			OptionalShipCategoryToggleSet.AddSelectedItem(OptionalShipCategoryData.Dictionary[OptionalShipCategory.Starships]);
		}
		if (Game.Instance.Options.HasTeleporting)
		{
			OptionalShipCategoryToggleSet.AddSelectedItem(OptionalShipCategoryData.Dictionary[OptionalShipCategory.Teleporting]);
		}
		if (Game.Instance.Options.HasTractorBeams)
		{
			OptionalShipCategoryToggleSet.AddSelectedItem(OptionalShipCategoryData.Dictionary[OptionalShipCategory.TractorBeams]);
		}
		if (Game.Instance.Options.HasTurrets)
		{
			OptionalShipCategoryToggleSet.AddSelectedItem(OptionalShipCategoryData.Dictionary[OptionalShipCategory.Turrets]);
		}
		CombatStyleSelect.SetSelectedItem(CombatStyleData.Dictionary[Game.Instance.Options.CurrentCombatStyle]);
		// Unlike its neighbours, unit cap scale and performance mode are handed over as stored
		// objects, without a Dictionary lookup by type.
		UnitCapScaleSelect.SetSelectedItem(Game.Instance.Options.UnitCapScale);
		PerformanceModeSelect.SetSelectedItem(Game.Instance.Options.Performance);
		FogOfWarTypeSelect.SetSelectedItem(FogOfWarTypeData.Dictionary[Game.Instance.Options.FowType]);
		EnableCheatsToggle.SetIsOn(Game.Instance.Options.EnableCheats);
		ShowUnexploredPlanetsToggle.SetIsOn(Game.Instance.Options.ShowsNonScoutedWormholeLinks);
		MinorFactionToggleSet.ClearSelection();
		foreach (KeyValuePair<AIMinorFaction, bool> aIMinorFaction in Game.Instance.Options.AIMinorFactions)
		{
			if (aIMinorFaction.Value)
			{
				MinorFactionToggleSet.AddSelectedItem(AIMinorFactionData.Dictionary[aIMinorFaction.Key]);
			}
		}
		AIModifierToggleSet.ClearSelection();
		foreach (KeyValuePair<AIModifier, bool> aIMod in Game.Instance.Options.AIMods)
		{
			if (aIMod.Value)
			{
				AIModifierToggleSet.AddSelectedItem(AIModifierData.Dictionary[aIMod.Key]);
			}
		}
		AutoAIProgressAmountSelect.SetSelectedItem(Game.Instance.Options.AutoAIProgressAmount);
		AutoAIProgressIntervalSelect.SetSelectedItem(Game.Instance.Options.AutoAIProgressMinutes);
		FirstAIPlayerPlotsToggleSet.ClearSelection();
		foreach (KeyValuePair<AIPlot, bool> firstAIPlayerPlot in Game.Instance.Options.FirstAIPlayerPlots)
		{
			if (firstAIPlayerPlot.Value)
			{
				FirstAIPlayerPlotsToggleSet.AddSelectedItem(AIPlotData.Dictionary[firstAIPlayerPlot.Key]);
			}
		}
		SecondAIPlayerPlotsToggleSet.SetItems(tempAIPlots);
		SecondAIPlayerPlotsToggleSet.ClearSelection();
		foreach (KeyValuePair<AIPlot, bool> secondAIPlayerPlot in Game.Instance.Options.SecondAIPlayerPlots)
		{
			if (secondAIPlayerPlot.Value)
			{
				SecondAIPlayerPlotsToggleSet.AddSelectedItem(AIPlotData.Dictionary[secondAIPlayerPlot.Key]);
			}
		}
	}

	/// <summary>
	/// Called for each render. On the host's first render it pushes all controls into the options
	/// and builds a map at once. It then keeps the window 10 pixels from the bottom-left corner and
	/// counts down both counters.
	/// </summary>
	protected override bool SubclassPreRender()
	{
		if (Game.Instance.IsGameHost && NeedToPopulateOptionsFromControls)
		{
			NeedToPopulateOptionsFromControls = false;
			ReadControlsIntoOptions(LobbyReadControlsIntoOptionsType.All);
			GenerateMapNow();
		}
		// y is the screen height minus the window height minus 10. For example, a 300-pixel window
		// on a 1080-pixel screen sits at y = 770.
		SetPosition(10f, (float)(Game.Instance.ActualHeight - (int)Bounds.height - 10));
		// A counter set to 2 reaches 0 on the second render after it was set, and its action runs
		// on that render.
		if (ChangeToMapGenerationImpactingOptionCounter > 0)
		{
			ChangeToMapGenerationImpactingOptionCounter--;
			if (ChangeToMapGenerationImpactingOptionCounter <= 0)
			{
				HandleChangeToMapGenerationImpactingOptionNow();
			}
		}
		if (NeedsMapGenerationCounter > 0)
		{
			NeedsMapGenerationCounter--;
			if (NeedsMapGenerationCounter <= 0)
			{
				GenerateMapNow();
			}
		}
		else if (Game.Instance.planets.Count == 0)
		{
			GenerateMap();
		}
		HasDrawnSinceLastNonDraw = true;
		return base.SubclassPreRender();
	}

	/// <summary>
	/// Outside the lobby this stops drawing once and resets the two draw flags. On entering the
	/// lobby it resumes drawing and, if the window was already built, reads all controls into the
	/// options. That read does nothing for non-hosts.
	/// </summary>
	public override void PerformPreGUILogic()
	{
		if (Game.Instance == null || !Game.Instance.InLobby)
		{
			if (ShouldBeDrawnNextGUIFrame)
			{
				ShouldBeDrawnNextGUIFrame = false;
				HasInitializedSinceLastNonDraw = false;
				HasDrawnSinceLastNonDraw = false;
			}
		}
		else if (!ShouldBeDrawnNextGUIFrame)
		{
			ShouldBeDrawnNextGUIFrame = true;
			if (HasInitialized)
			{
				ReadControlsIntoOptions(LobbyReadControlsIntoOptionsType.All);
			}
		}
	}

	/// <summary>
	/// Clears the current game, then requests a map from the control values. The seed textbox must
	/// hold integer text at this point; SubclassPreShow sets it from the saved seed.
	/// </summary>
	private void GenerateMap()
	{
		Game.Instance.ClearEntireGame(false, false);
		int mapSeed = Convert.ToInt32(MapSeedTextbox.GetText());
		GenerateMap(mapSeed, NumberOfPlanetsSelect.GetSelectedItem(), MapStyleSelect.GetSelectedItem().Style, false);
	}

	/// <summary>
	/// The generation itself runs later in GenerateMapNow and uses the controls, not these
	/// parameters. On a client the parameters are copied into the controls for that reason. On the
	/// host they are sent to the other players, and the controls are assumed to already match.
	/// </summary>
	public void GenerateMap(int MapSeed, int NumberOfPlanets, MapStyle Style, bool IsFirstOnClient)
	{
		// A request identical to one still pending does nothing. Otherwise the counter would reset
		// to 2 and postpone the generation again.
		if (NeedsMapGenerationCounter > 0 && Convert.ToInt32(MapSeedTextbox.GetText()) == MapSeed && NumberOfPlanets == NumberOfPlanetsSelect.GetSelectedItem() && Game.Instance.Options.MapStyle == Style && this.IsFirstOnClient == IsFirstOnClient)
		{
			return;
		}
		Game.Instance.Options.MapStyle = Style;
		if (Game.Instance.IsGameHost)
		{
			Game.Instance.SendLobbyMapUpdate(NumberOfPlanets, MapSeed, Style, -1, false);
		}
		else
		{
			MapSeedTextbox.SetText(MapSeed.ToString());
			NumberOfPlanetsSelect.SetSelectedItem(NumberOfPlanets);
			Game.Instance.Options.MapStyle = Style;
			MapStyleSelect.SetSelectedItem(MapStyleEntry.Dictionary[Style]);
		}
		this.IsFirstOnClient = IsFirstOnClient;
		// Setting the counter to 2 delays generation by two renders, so further requests in that
		// window replace this one instead of building several maps.
		NeedsMapGenerationCounter = 2;
	}

	/// <summary>
	/// Does nothing if the controls are not built yet or either dropdown has no selection.
	/// MapGenerator is created and not kept, so the work happens in its constructor.
	/// </summary>
	private void GenerateMapNow()
	{
		if (!(MapSeedTextbox == null) && !(NumberOfPlanetsSelect == null) && NumberOfPlanetsSelect.HasSelectedItem() && !(MapStyleSelect == null) && MapStyleSelect.HasSelectedItem())
		{
			Debug.Log("Generating map now");
			new MapGenerator(Convert.ToInt32(MapSeedTextbox.GetText()), NumberOfPlanetsSelect.GetSelectedItem(), MapStyleSelect.GetSelectedItem().Style, IsFirstOnClient);
		}
	}

	/// <summary>
	/// Restarts the two-render wait on every call, so quick successive edits produce one update. If
	/// a different, non-None group is already pending, the group widens to All. For example, Basics
	/// then EnabledExpansions gives All, and Basics then None also gives All, while None then
	/// Basics gives Basics.
	/// </summary>
	public void HandleChangeToMapGenerationImpactingOption(LobbyReadControlsIntoOptionsType Type)
	{
		if (ChangeToMapGenerationImpactingOptionCounter > 0 && NextLobbyReadControlsIntoOptionsType != Type && NextLobbyReadControlsIntoOptionsType != LobbyReadControlsIntoOptionsType.None)
		{
			NextLobbyReadControlsIntoOptionsType = LobbyReadControlsIntoOptionsType.All;
		}
		else
		{
			NextLobbyReadControlsIntoOptionsType = Type;
		}
		ChangeToMapGenerationImpactingOptionCounter = 2;
	}

	/// <summary>
	/// Host only. It reads the pending group if one is set and resets it to None. It then clears
	/// every player's ready state so players must confirm again, sends the options, and regenerates
	/// the map.
	/// </summary>
	private void HandleChangeToMapGenerationImpactingOptionNow()
	{
		if (Game.Instance.IsGameHost)
		{
			if (NextLobbyReadControlsIntoOptionsType != LobbyReadControlsIntoOptionsType.None)
			{
				ReadControlsIntoOptions(NextLobbyReadControlsIntoOptionsType);
			}
			NextLobbyReadControlsIntoOptionsType = LobbyReadControlsIntoOptionsType.None;
			LobbyPlayer.Instance.ClearPlayerReadiness();
			Game.Instance.SendLobbyGameOptionsUpdate(-1);
			GenerateMap();
		}
	}

	/// <summary>
	/// Host only. The immediate version of the map path, without the render delay or a map
	/// regeneration. Readiness is still cleared and the options are still sent.
	/// </summary>
	private void GenericSomethingGameImpactingChangedMethod(LobbyReadControlsIntoOptionsType Type)
	{
		if (Game.Instance.IsGameHost)
		{
			ReadControlsIntoOptions(Type);
			LobbyPlayer.Instance.ClearPlayerReadiness();
			Game.Instance.SendLobbyGameOptionsUpdate(-1);
		}
	}

	/// <summary>
	/// Host only. Each group is copied on its own, and All copies every group. The collections are
	/// cleared and refilled, so a deselected item is removed from the collection rather than stored
	/// as false.
	/// </summary>
	public void ReadControlsIntoOptions(LobbyReadControlsIntoOptionsType Type)
	{
		if (!Game.Instance.IsGameHost)
		{
			return;
		}
		CurrentOptions options = Game.Instance.Options;
		if (Type == LobbyReadControlsIntoOptionsType.All || Type == LobbyReadControlsIntoOptionsType.MinorFactions)
		{
			options.AIMinorFactions.Clear();
			foreach (AIMinorFactionData selectedItem in MinorFactionToggleSet.GetSelectedItems())
			{
				options.AIMinorFactions.Add(selectedItem.Type, true);
			}
		}
		if (Type == LobbyReadControlsIntoOptionsType.All || Type == LobbyReadControlsIntoOptionsType.AIMods)
		{
			options.AIMods.Clear();
			foreach (AIModifierData selectedItem2 in AIModifierToggleSet.GetSelectedItems())
			{
				options.AIMods.Add(selectedItem2.Type, true);
			}
		}
		if (Type == LobbyReadControlsIntoOptionsType.All || Type == LobbyReadControlsIntoOptionsType.AutoAIProgress)
		{
			options.AutoAIProgressAmount = AutoAIProgressAmountSelect.GetSelectedItem();
			options.AutoAIProgressMinutes = AutoAIProgressIntervalSelect.GetSelectedItem();
		}
		if (Type == LobbyReadControlsIntoOptionsType.All || Type == LobbyReadControlsIntoOptionsType.Basics)
		{
			options.AvailableShips = ShipDifficultySelect.GetSelectedItem().Type;
			options.CurrentCombatStyle = CombatStyleSelect.GetSelectedItem().Type;
			options.UnitCapScale = UnitCapScaleData.Dictionary[UnitCapScaleSelect.GetSelectedItem().Type];
			options.Performance = PerformanceModeSelect.GetSelectedItem();
			options.EnableCheats = EnableCheatsToggle.GetIsOn();
			options.FowType = FogOfWarTypeSelect.GetSelectedItem().Type;
			options.ShowsNonScoutedWormholeLinks = ShowUnexploredPlanetsToggle.GetIsOn();
			// Besides the control values, this group always resets HasUsedCheats and
			// ParasitesSkipShipCap to false and sets UseShipCap to true.
			options.HasUsedCheats = false;
			options.MapStyle = MapStyleSelect.GetSelectedItem().Style;
			options.ParasitesSkipShipCap = false;
			options.ShowsNonScoutedWormholeLinks = ShowUnexploredPlanetsToggle.GetIsOn();
			options.UseShipCap = true;
		}
		if (Type == LobbyReadControlsIntoOptionsType.All || Type == LobbyReadControlsIntoOptionsType.EnabledExpansions)
		{
			options.EnabledExpansions.Clear();
			foreach (int selectedItem3 in EnabledExpansionsToggleSet.GetSelectedItems())
			{
				options.EnabledExpansions[selectedItem3] = true;
			}
		}
		if (Type == LobbyReadControlsIntoOptionsType.All || Type == LobbyReadControlsIntoOptionsType.AIPlots)
		{
			options.FirstAIPlayerPlots.Clear();
			foreach (AIPlotData selectedItem4 in FirstAIPlayerPlotsToggleSet.GetSelectedItems())
			{
				options.FirstAIPlayerPlots.Add(selectedItem4.AIPlot, true);
			}
			options.SecondAIPlayerPlots.Clear();
			foreach (AIPlotData selectedItem5 in SecondAIPlayerPlotsToggleSet.GetSelectedItems())
			{
				options.SecondAIPlayerPlots.Add(selectedItem5.AIPlot, true);
			}
		}
		if (Type == LobbyReadControlsIntoOptionsType.All || Type == LobbyReadControlsIntoOptionsType.OptionalShipCategories)
		{
			// The selected categories are gathered first so each Has flag can be set from a single
			// membership test. A category that is not selected becomes false.
			List<OptionalShipCategory> list = new List<OptionalShipCategory>();
			foreach (OptionalShipCategoryData selectedItem6 in OptionalShipCategoryToggleSet.GetSelectedItems())
			{
				list.Add(selectedItem6.Category);
			}
			options.HasCloaking = list.Contains(OptionalShipCategory.Cloaking);
			options.HasTeleporting = list.Contains(OptionalShipCategory.Teleporting);
			options.HasHeavyDefense = list.Contains(OptionalShipCategory.HeavyDefense);
			options.HasMines = list.Contains(OptionalShipCategory.Mines);
			options.HasParasites = list.Contains(OptionalShipCategory.Parasites);
			options.HasStarships = list.Contains(OptionalShipCategory.Starships);
			options.HasTurrets = list.Contains(OptionalShipCategory.Turrets);
			options.HasTractorBeams = list.Contains(OptionalShipCategory.TractorBeams);
		}
	}
}
