/// <summary>
/// Holds the single pause menu that opens over a running game. It stacks five full-width buttons
/// and then a row with the two quit buttons. Each button plays the interface sound and hides this
/// window by clearing its draw flag. The navigation buttons then raise another menu's draw flag, so
/// windows swap through those flags rather than through direct calls. The quit and exit actions run
/// only after confirmation.
/// </summary>
public class InGameMenu : AbstractZenmevelWindow {
  private InGameMenu() : base(WindowOrderTier.Bottom) {
    this.AllowsDragging=false;
    this.SuppressesGameHUD=true;
  }

  public static InGameMenu Instance = new InGameMenu();
  #region SubclassInit
  #region SubclassReinitializeForNewGame
  protected override void SubclassReinitializeForNewGame() {
  }
  #endregion

  protected override void SubclassInit() {
    AddButton(400, 40, Language.Current.GetValue("ReturnToGame"), delegate {
      Game.Instance.PlaySound("TabChange", SoundType.Interface);
      // Only this window is hidden and no other menu is flagged, which leaves the player back in
      // the game view.
      this.ShouldBeDrawnNextGUIFrame=false;
    });
    AddButton(400, 40, Language.Current.GetValue("SaveGame"), delegate {
      Game.Instance.PlaySound("TabChange", SoundType.Interface);
      this.ShouldBeDrawnNextGUIFrame=false;
      SaveGameMenu.Instance.ShouldBeDrawnNextGUIFrame=true;
    });

    AddButton(400, 40, Language.Current.GetValue("btnManagePlayers"), delegate {
      Game.Instance.PlaySound("TabChange", SoundType.Interface);
      this.ShouldBeDrawnNextGUIFrame=false;
      ManagePlayersMenu.Instance.ShouldBeDrawnNextGUIFrame=true;
    });

    AddButton(400, 40, Language.Current.GetValue("MainMen_btnSetting"), delegate {
      Game.Instance.PlaySound("TabChange", SoundType.Interface);
      this.ShouldBeDrawnNextGUIFrame=false;
      SettingsMenu.Instance.ShouldBeDrawnNextGUIFrame=true;
    });

    AddButton(400, 40, Language.Current.GetValue("ViewControls"), delegate {
      Game.Instance.PlaySound("TabChange", SoundType.Interface);
      this.ShouldBeDrawnNextGUIFrame=false;
      // Marks the bindings menu as opened from here, so its Back button only closes it instead of
      // reopening the settings menu.
      InputBindingsMenu.Instance.WasNotOpenedFromSettingsThisTime = true;
      InputBindingsMenu.Instance.ShouldBeDrawnNextGUIFrame=true;
    });

    this.BeginRow();
    AddButton(190, 40, Language.Current.GetValue("QuitGame"), delegate {
      Game.Instance.PlaySound("TabChange", SoundType.Interface);
      // The shutdown steps run only inside the callback given to the popup, not on the button
      // click itself.
      ConfirmPopup.Instance.Show(Language.Current.GetValue("ReallyQuit") + "\n" + Language.Current.GetValue("ConfirmQuit"), delegate {
        this.ShouldBeDrawnNextGUIFrame=false;
        Game.Instance.HideAllWindows();
        Game.Instance.ShutdownGame(false, true);
      }, null);
    });
    // The empty 18-wide label acts as a spacer between the two 190-wide buttons in this row.
    this.AddLabel(18, 20, string.Empty);
    AddButton(190, 40, Language.Current.GetValue("ExitToOS"), delegate {
      Game.Instance.PlaySound("TabChange", SoundType.Interface);
      ConfirmPopup.Instance.Show(Language.Current.GetValue("ReallyExit") + "\n" + Language.Current.GetValue("ConfirmExit"), delegate {
        this.ShouldBeDrawnNextGUIFrame=false;
        Game.Instance.HideAllWindows();
        Game.Instance.ForceClose();
      }, null);
    });
    this.EndRow();

    // Runs once every control has been added, so it sees the whole layout.
    this.SetFromControls();
  }
  #endregion

  #region SubclassPreShow
  protected override void SubclassPreShow() {
  }
  #endregion

  #region SubclassPreRender
  protected override bool SubclassPreRender() {
    // Centering runs before every render, so the window stays centred if the screen size changes.
    this.CenterWindow();
    return base.SubclassPreRender();
  }
  #endregion
}
