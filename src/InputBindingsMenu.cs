/*
 * Shows the game's input bindings in a tabbed window with paging. Setup builds a two-row tab
 * strip, a scrolling label of static mouse help, a dropdown of context-menu binding sets, ten
 * reusable binding rows and a paging row. A dictionary records which controls belong to which tab,
 * so a tab switch hides them all and shows one tab's list. Each switch also picks that context's
 * binding list from the game settings, resets to the first page and fills the rows from it. A
 * row's edit button sets a flag so that, after the editor, the menu comes back on the same tab and
 * page.
 */
using System.Collections.Generic;

public class InputBindingsMenu : AbstractZenmevelWindow {
  private InputBindingsMenu() : base(WindowOrderTier.Bottom) {
    this.AllowsDragging=false;
    this.SuppressesGameHUD=true;
  }

  public static InputBindingsMenu Instance = new InputBindingsMenu();

  /// <summary>
  /// The in-game menu sets this before opening the window, and Back clears it. While it is set,
  /// Back only closes this window. Otherwise Back reopens the settings menu.
  /// </summary>
  public bool WasNotOpenedFromSettingsThisTime;
  private ZenmevelLabel staticMouseControlsLabel;
  private ZenmevelSingleSelectDropdown<ContextMenuItemSet> targetContextMenu;

  #region SubclassInit
  #region SubclassReinitializeForNewGame
  protected override void SubclassReinitializeForNewGame() {
  }
  #endregion

  #region Tab Handling
  /// <summary>
  /// Order matters: the values index tabButtons and drive the loop that builds the tab buttons.
  /// Length is the count of real tabs (7), not a tab itself.
  /// </summary>
  private enum InputBindingsWindowTab {
    StaticMouseControls,
    AnyTimeBindings,
    InGameBindings,
    GalaxyViewBindings,
    PlanetViewBindings,
    WithSelectionBindings,
    ContextMenuBindings,
    Length
  }
  private const InputBindingsWindowTab DefaultTab = InputBindingsWindowTab.StaticMouseControls;
  /// <summary>
  /// The tab strip wraps before this tab. The first row holds only StaticMouseControls, and the
  /// other six tabs share the second row.
  /// </summary>
  private const InputBindingsWindowTab FirstTabOfSecondRow = InputBindingsWindowTab.AnyTimeBindings;
  private InputBindingsWindowTab currentTab = DefaultTab;
  /// <summary>
  /// Holds the tab that StartAddingControlsToTab last selected. AddControlToCurrentTab files
  /// controls under this tab.
  /// </summary>
  private InputBindingsWindowTab tabCurrentlyAddingControlsTo = DefaultTab;

  private readonly ZenmevelButton[] tabButtons = new ZenmevelButton[(int)InputBindingsWindowTab.Length];
  /// <summary>
  /// Each StartAddingControlsToTab call creates an entry, including for tabs that get no controls.
  /// ShowElementsForTab relies on every tab having a list here.
  /// </summary>
  private Dictionary<InputBindingsWindowTab,List<AbstractZenmevelControl>> tabSpecificControls = new Dictionary<InputBindingsWindowTab,List<AbstractZenmevelControl>>();

  /// <summary>
  /// IsForPreShow forces the full refresh even when the tab is unchanged, so reopening the window
  /// restyles the button and reloads the bindings. The old button is reset before currentTab moves,
  /// and any expanded dropdown is closed before the new tab's controls appear.
  /// </summary>
  private void SwitchToTab(InputBindingsWindowTab NewTab, bool IsForPreShow) {
    if (this.currentTab != NewTab || IsForPreShow) {
      this.tabButtons[(int)this.currentTab].RevertTextColorToDefault();
      this.tabButtons[(int)this.currentTab].Style = null;
      this.currentTab = NewTab;
      this.tabButtons[(int)this.currentTab].TextColor = ColorMath.Yellow;
      this.tabButtons[(int)this.currentTab].Style = MainCameraLogic.Instance.CurrentSkin.customStyles[Game.STYLE_BUTTON_HIGHLIGHTED];
      this.HideAllTabSpecificElements();
      ZenmevelGUIManager.Instance.CloseExpandedDropdown();
      this.ShowElementsForTab(this.currentTab);
      this.UpdatePagingAfterTabChange(NewTab);
    }
  }
  private void StartAddingControlsToTab(InputBindingsWindowTab Tab) {
    this.tabCurrentlyAddingControlsTo = Tab;
    if (!this.tabSpecificControls.ContainsKey(this.tabCurrentlyAddingControlsTo)) this.tabSpecificControls.Add(this.tabCurrentlyAddingControlsTo, new List<AbstractZenmevelControl>());
    // Opens a new alternate content block in the unioned area begun in SubclassInit, one block per
    // tab.
    this.StartNewAlternateContentForUnionedArea();
  }
  private void AddControlToCurrentTab(AbstractZenmevelControl Control) {
    this.tabSpecificControls[this.tabCurrentlyAddingControlsTo].Add(Control);
  }
  private void HideAllTabSpecificElements() {
    foreach (KeyValuePair<InputBindingsWindowTab,List<AbstractZenmevelControl>> tabKVP in this.tabSpecificControls) {
      foreach (AbstractZenmevelControl control in tabKVP.Value) {
	    control.IsVisible = false;
      }
    }
  }
  private void ShowElementsForTab(InputBindingsWindowTab Tab) {
    List<AbstractZenmevelControl> controls = this.tabSpecificControls[Tab];
    foreach (AbstractZenmevelControl control in controls) {
      control.IsVisible = true;
    }
  }
  #endregion

  protected override void SubclassInit() {
    this.ToolbarText = Language.Current.GetValue("WindowHeader_ViewInputBinding");
    this.BeginRow();
    // The enum serves as the loop counter, running over tabs 0 through 6.
    for (InputBindingsWindowTab Tab = 0; Tab < InputBindingsWindowTab.Length; Tab++) {
      if (Tab == FirstTabOfSecondRow) {
        this.EndRow();
        this.BeginRow();
      }

      // A for-loop variable is shared across iterations, so this copy lets each button's delegate
      // capture its own tab.
      InputBindingsWindowTab TabForDelegate = Tab;
      // The label key is "InputBindingsWindowTab_Name_" followed by the enum member's name.
      this.tabButtons[(int)Tab] = AddButton(140, 26, Language.Current.GetValue("InputBindingsWindowTab_Name_" + Tab.ToString()), delegate {
        this.SwitchToTab(TabForDelegate, false);
      });
    }
    this.EndRow();

    #region "StaticMouseControls" Tab Controls
    this.EndLayoutHorizontalSectionAndStartAnother();
    this.BeginUnionedArea();

    this.StartAddingControlsToTab(InputBindingsWindowTab.StaticMouseControls);
    this.AddControlToCurrentTab(this.staticMouseControlsLabel = this.AddLabel(500, 300, string.Empty));
    this.staticMouseControlsLabel.UseScrolling = true;
    this.staticMouseControlsLabel.SetText(Language.Current.GetValue("StaticMouseControls"));
    #endregion
    #region Tab X Controls
    // The five context tabs from here up to ContextMenuBindings add no controls of their own. They
    // show only the shared binding rows and the paging row set up below.
    this.StartAddingControlsToTab(InputBindingsWindowTab.AnyTimeBindings);

    this.StartAddingControlsToTab(InputBindingsWindowTab.InGameBindings);

    this.StartAddingControlsToTab(InputBindingsWindowTab.GalaxyViewBindings);

    this.StartAddingControlsToTab(InputBindingsWindowTab.PlanetViewBindings);

    this.StartAddingControlsToTab(InputBindingsWindowTab.WithSelectionBindings);

    this.StartAddingControlsToTab(InputBindingsWindowTab.ContextMenuBindings);

    // Choosing a set reloads the bindings for that set's context and returns to the first page.
    // The second delegate builds each item's display text from its input context.
    this.AddControlToCurrentTab(this.targetContextMenu = this.AddSingleSelect<ContextMenuItemSet>(400, 26, null, delegate(ContextMenuItemSet Item) {
      this.UpdatePagingAfterTabChange(InputBindingsWindowTab.ContextMenuBindings);
    },delegate(ContextMenuItemSet Item) {
      if (Item == null) return "Error";
      return Language.Current.GetValue("ContextMenuItemSet_" + Item.InputContext.ToString() + "_Name");
    }));
    this.targetContextMenu.SetItemMouseoverDelegate(delegate(ContextMenuItemSet Item) {
      if (Item != null) {
        ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("ContextMenuItemSet_" + Item.ToString() + "_Description"), TooltipLinePriorityType.DropdownItem);
      }
    });
    #endregion

    #region Rows for page of input bindings
    // The binding rows and paging row get their own alternate block after the tab blocks. The
    // paging methods control their visibility, not tabSpecificControls.
    this.StartNewAlternateContentForUnionedArea();
    this.AddLabel(20, 28, string.Empty);
    // Ten rows are created once here and reused for every page and every tab.
    for (int i = 0; i < MAX_BINDINGS_PER_PAGE; i++) {
      this.BeginRow();
      this.visibleInputBindingControlSets.Add(new InputBindingLineItemControlSet(this));
      this.EndRow();
    }
    #endregion
    #region Paging Row
    this.AddLabel(20, 30, string.Empty);
    this.BeginRow();
    this.previousBindingPageButton = this.AddButton(30, 26, "<", delegate {
      Game.Instance.PlaySound("TabChange", SoundType.Interface);
      // The page stops at 0, but the label and rows are redrawn even when the page does not
      // change.
      if (currentPageOfInputBindings > 0) currentPageOfInputBindings--;
      UpdatePagingAfterPageChange();
    });
    this.pagingDescriptionLabel = this.AddLabel(100, 20, string.Empty);
    this.nextBindingPageButton = this.AddButton(30, 26, ">", delegate {
      Game.Instance.PlaySound("TabChange", SoundType.Interface);
      // Advances only while another page exists. With 3 pages, index 2 is the last.
      if (currentPageOfInputBindings + 1 < numberOfPagesInCurrentKeyBindList) currentPageOfInputBindings++;
      UpdatePagingAfterPageChange();
    });
    this.EndRow();
    #endregion

    this.EndUnionedArea();
    this.AddLabel(20, 30, string.Empty);
    this.BeginRow();
    ZenmevelButton BackButton = this.AddButton(150, 26, Language.Current.GetValue("Back"), delegate {
      Game.Instance.PlaySound("TabChange", SoundType.Interface);
      this.ShouldBeDrawnNextGUIFrame=false;
      // A flag set by the in-game menu sends Back straight to the game and is reset for next time.
      // Otherwise the settings menu is shown again.
      if (this.WasNotOpenedFromSettingsThisTime) {
        this.WasNotOpenedFromSettingsThisTime = false;
      } else {
        SettingsMenu.Instance.ShouldBeDrawnNextGUIFrame=true;
      }
    });
    this.EndRow();


    this.SetFromControls();

    // Runs after SetFromControls so that Bounds is known. The label fills the window width less 2
    // and reaches down to 2 pixels above the Back button.
    this.staticMouseControlsLabel.childBounds.width = Bounds.width - 2;
    this.staticMouseControlsLabel.childBounds.height = BackButton.childBounds.yMin - 2 - this.staticMouseControlsLabel.childBounds.yMin;
  }
  #endregion

  #region SubclassPreShow
  protected override void SubclassPreShow() {
    // The dropdown items are reloaded on every show. A selection is made only if none exists yet.
    this.targetContextMenu.SetItems(ContextMenuItemSet.GetInstances());
    this.targetContextMenu.SetSelectionToFirstItemIfCurrentlyNull();
    // The flag is set when a row opened the editor. On return only the current page is redrawn,
    // keeping the tab and page, and the flag is cleared. Any other show resets the window to the
    // static mouse tab.
    if (this.SkipReinitializationOnNextPreShow) {
      this.SkipReinitializationOnNextPreShow = false;
      UpdatePagingAfterPageChange();
    } else {
      this.SwitchToTab(DefaultTab, true);
    }
  }
  #endregion

  #region SubclassPreRender
  protected override bool SubclassPreRender() {
    this.CenterWindow();
    return base.SubclassPreRender();
  }
  #endregion

  #region Key Binding Pagination Handling
  private const int MAX_BINDINGS_PER_PAGE = 10;

  private readonly List<InputBindingLineItemControlSet> visibleInputBindingControlSets = new List<InputBindingLineItemControlSet>();
  private int currentPageOfInputBindings;
  private ZenmevelButton previousBindingPageButton;
  private ZenmevelButton nextBindingPageButton;
  private ZenmevelLabel pagingDescriptionLabel;
  private List<InputBindings.InputKeyBinding> keyBindsCurrentlyBeingWorkedWith;
  private int numberOfPagesInCurrentKeyBindList;

  /// <summary>
  /// Picks the binding list for the tab and restarts paging at the first page. For
  /// ContextMenuBindings the list comes from the dropdown's selected set. With no selection, the
  /// previously held list stays in use.
  /// </summary>
  private void UpdatePagingAfterTabChange(InputBindingsWindowTab NewTab) {
    // The static mouse tab has no bindings, so all ten rows and the paging controls are hidden and
    // paging stops here.
    if (NewTab == InputBindingsWindowTab.StaticMouseControls) {
      this.keyBindsCurrentlyBeingWorkedWith = null;
      for (int i = 0; i < MAX_BINDINGS_PER_PAGE; i++) {
        this.visibleInputBindingControlSets[i].Hide();
      }
      this.previousBindingPageButton.IsVisible = false;
      this.nextBindingPageButton.IsVisible = false;
      this.pagingDescriptionLabel.IsVisible = false;
      return;
    }
    this.previousBindingPageButton.IsVisible = true;
    this.nextBindingPageButton.IsVisible = true;
    this.pagingDescriptionLabel.IsVisible = true;

    switch (NewTab) {
      case InputBindingsWindowTab.AnyTimeBindings:
        this.keyBindsCurrentlyBeingWorkedWith = Game.Instance.GameSettings.Bindings.BindingsByContext[InputContext.AnyTime];
        break;
      case InputBindingsWindowTab.InGameBindings:
        this.keyBindsCurrentlyBeingWorkedWith = Game.Instance.GameSettings.Bindings.BindingsByContext[InputContext.InGame];
        break;
      case InputBindingsWindowTab.GalaxyViewBindings:
        this.keyBindsCurrentlyBeingWorkedWith = Game.Instance.GameSettings.Bindings.BindingsByContext[InputContext.GalaxyView];
        break;
      case InputBindingsWindowTab.PlanetViewBindings:
        this.keyBindsCurrentlyBeingWorkedWith = Game.Instance.GameSettings.Bindings.BindingsByContext[InputContext.PlanetView];
        break;
      case InputBindingsWindowTab.WithSelectionBindings:
        this.keyBindsCurrentlyBeingWorkedWith = Game.Instance.GameSettings.Bindings.BindingsByContext[InputContext.WithSelection];
        break;
      case InputBindingsWindowTab.ContextMenuBindings:
        ContextMenuItemSet SelectedItemSet = this.targetContextMenu.GetSelectedItem();
        if (SelectedItemSet != null) this.keyBindsCurrentlyBeingWorkedWith = Game.Instance.GameSettings.Bindings.BindingsByContext[SelectedItemSet.InputContext];
        break;
      default:
        this.keyBindsCurrentlyBeingWorkedWith = null;
        break;
    }

    this.currentPageOfInputBindings = 0;
    // Rounds the page count up. With 23 bindings, 23/10 gives 2, and the remainder 3 adds one
    // more, so there are 3 pages. With 20 bindings there are exactly 2, and with 0 bindings the
    // count is 0.
    this.numberOfPagesInCurrentKeyBindList = this.keyBindsCurrentlyBeingWorkedWith.Count/MAX_BINDINGS_PER_PAGE;
    if (this.keyBindsCurrentlyBeingWorkedWith.Count % MAX_BINDINGS_PER_PAGE > 0) this.numberOfPagesInCurrentKeyBindList++;

    this.UpdatePagingAfterPageChange();
  }
  /// <summary>
  /// Writes the "Page n Of m" text and fills the ten rows from the current page's slice. Rows past
  /// the end of the list are hidden.
  /// </summary>
  private void UpdatePagingAfterPageChange() {
    this.pagingDescriptionLabel.SetText(Language.Current.GetValue("Page") + " " + (this.currentPageOfInputBindings+1) + " " + Language.Current.GetValue("Of") + " " + this.numberOfPagesInCurrentKeyBindList);
    // On page index 2 of a 23-binding list, this gives 20. Rows 0 to 2 show bindings 20 to 22, and
    // rows 3 to 9 are hidden.
    int startingBindIndex = this.currentPageOfInputBindings*MAX_BINDINGS_PER_PAGE;
    
    for (int i = 0; i < MAX_BINDINGS_PER_PAGE; i++) {
      int bind_index = startingBindIndex + i;
      if (this.keyBindsCurrentlyBeingWorkedWith.Count > bind_index) {
        this.visibleInputBindingControlSets[i].InitializeFromKeyBind(this.keyBindsCurrentlyBeingWorkedWith[bind_index]);
      } else {
        this.visibleInputBindingControlSets[i].Hide();
      }
    }
  }

  /// <summary>
  /// A row's edit button sets this, and SubclassPreShow reads and clears it.
  /// </summary>
  public bool SkipReinitializationOnNextPreShow;
  #endregion
}

/// <summary>
/// Represents one reusable binding row: a name label with a tooltip, a label with the current
/// binding text, and an edit button. The constructor adds these controls to the parent window in
/// that order, so the caller wraps it in BeginRow and EndRow.
/// </summary>
public class InputBindingLineItemControlSet {
  public InputBindings.InputKeyBinding Binding;
  public ZenmevelLabel BindingNameLabel;
  public ZenmevelLabel CurrentBindDescriptionLabel;
  public ZenmevelButton OpenBindEditorWindowButton;
  /// <summary>
  /// Looked up from the binding's Bind in InitializeFromKeyBind. The name label's tooltip reads its
  /// Description.
  /// </summary>
  private KeyBindData bindData;

  public InputBindingLineItemControlSet(AbstractZenmevelWindow ParentWindow) {
    this.BindingNameLabel = ParentWindow.AddLabel(400, 20, string.Empty);
    this.BindingNameLabel.SetMouseoverDelegate(delegate {
      ZenmevelGUIManager.Instance.AddLineToNextTooltip(this.bindData.Description, TooltipLinePriorityType.Normal);
    });
    this.CurrentBindDescriptionLabel = ParentWindow.AddLabel(300, 20, string.Empty);
    this.OpenBindEditorWindowButton = ParentWindow.AddButton(100, 26, Language.Current.GetValue("EditInputBinding"), delegate {
      // The flag is set before the editor opens, so the menu keeps its tab and page the next time
      // it is shown.
      InputBindingsMenu.Instance.SkipReinitializationOnNextPreShow = true;
      EditInputBindingWindow.Instance.Show(this.Binding);
    });
    // Rows start hidden until a page fills them.
    this.Hide();
  }

  /// <summary>
  /// Stores the binding, looks up its name data, sets both labels and then shows all three controls
  /// together.
  /// </summary>
  public void InitializeFromKeyBind(InputBindings.InputKeyBinding Binding) {
    this.Binding = Binding;
    this.bindData = KeyBindData.GetDataForBind(this.Binding.Bind);
    this.BindingNameLabel.SetText(this.bindData.Name);
    this.CurrentBindDescriptionLabel.SetText(this.Binding.GetHumanReadableDescription());
    this.Show();
  }

  public void Hide() {
    this.BindingNameLabel.IsVisible = false;
    this.CurrentBindDescriptionLabel.IsVisible = false;
    this.OpenBindEditorWindowButton.IsVisible = false;
  }
  private void Show() {
    this.BindingNameLabel.IsVisible = true;
    this.CurrentBindDescriptionLabel.IsVisible = true;
    this.OpenBindEditorWindowButton.IsVisible = true;
  }
}
