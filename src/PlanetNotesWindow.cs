/*
 * Shows a centered dialog for editing one planet's name and notes. Show fills both text fields
 * from a Planet and remembers its number. Save requests two game commands, notes then name, each
 * carrying that number and GZip-compressed text; it then returns input to Normal and hides the
 * window. Cancel does the same without sending anything.
 */
using UnityEngine;

/******************************************************
 * A region displaying all of the text notes for a planet.
 ******************************************************/
public class PlanetNotesWindow : AbstractZenmevelWindow
{
  private ZenmevelTextbox planetNameTextbox;
  private ZenmevelMultilineTextbox planetNotesTextArea;

  /// <summary>
  /// A value of -1 means no planet is chosen yet; it is reset on a new game, and Show sets it
  /// before Save can use it.
  /// </summary>
  private int planetNumber = -1;

  private PlanetNotesWindow() : base(WindowOrderTier.Bottom)
  {
    this.AllowsDragging = false;
  }
  public static PlanetNotesWindow Instance = new PlanetNotesWindow();

  protected override void SubclassReinitializeForNewGame()
  {
    this.planetNumber = -1;
  }

  protected override void SubclassInit()
  {
    this.ToolbarText = Language.Current.GetValue("EnterNotes");

    this.planetNameTextbox  = this.AddTextbox(380, 26, string.Empty);
    this.planetNotesTextArea = this.AddMultilineTextbox(400, 300, string.Empty);

    this.BeginRow();
    // The empty 216-pixel label pushes the two 80-pixel buttons toward the right of the row.
    this.AddLabel(216, 20, string.Empty);
    this.AddButton(80, 26, Language.Current.GetValue("Cancel"), () =>
    {
      Game.Instance.InputMode = InputMode.Normal;
      Game.Instance.PlaySound("TabChange", SoundType.Interface);
      this.ShouldBeDrawnNextGUIFrame = false;
    });
    this.AddButton(80, 26, Language.Current.GetValue("Save"), () =>
    {
      // Notes and name go out as two separate commands, both keyed by planetNumber.
      GameCommand command = GameCommand.Create(GameCommandType.SetPlanetNotes, false);
      command.Fill(this.planetNumber, Compressor.CompressStringGZip(this.planetNotesTextArea.GetText(), false));
      Game.Instance.RequestGameCommand(command);

      command = GameCommand.Create(GameCommandType.SetPlanetName, false);
      command.Fill(this.planetNumber, Compressor.CompressStringGZip(this.planetNameTextbox.GetText(), false));
      Game.Instance.RequestGameCommand(command);

      Game.Instance.InputMode = InputMode.Normal;
      Game.Instance.PlaySound("TabChange", SoundType.Interface);
      this.ShouldBeDrawnNextGUIFrame = false;
    });
    this.EndRow();

    this.SetFromControls();
  }

  protected override bool SubclassPreRender()
  {
    // The window is recentered on every render, so it stays centered if the screen size changes.
    this.CenterWindow();
    return base.SubclassPreRender();
  }

  public void Show(Planet TargetPlanet)
  {
    // Calls made while the dialog is already open are ignored, so the text being edited is not
    // overwritten.
    if (this.ShouldBeDrawnNextGUIFrame)
      return;

    // PreShow runs first when needed, so the text fields exist before SetText is called.
    if (!this.HasInitialized) this.PreShow();
    ZenmevelGUIManager.Instance.HideAnyVisibleInterruptWindows();

    this.ShouldBeDrawnNextGUIFrame = true;
    this.planetNumber = TargetPlanet.PlanetNumber;
    this.planetNameTextbox.SetText(TargetPlanet.Name);
    this.planetNotesTextArea.SetText(TargetPlanet.Notes);
    this.planetNotesTextArea.SetFocus();
    this.SetFocus();
  }
}
