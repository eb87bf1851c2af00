/*
 * Builds one shared popup at the top window tier, marked as a palette-style popup that holds a
 * textbox and prevents other input: a 300-wide textbox above a row with Cancel, then OK, centered
 * after layout. Each button only stops the window being drawn from the next GUI frame.
 */
using UnityEngine;

/// <summary>
/// A modal prompt with one line of text to enter, OK and Cancel. Enter and Escape reach it through
/// InputBindings; either closes it.
/// </summary>
public class TextboxInputPopup : AbstractZenmevelWindow
{
    private TextboxInputPopup()
        : base( WindowOrderTier.Top )
    {
        this.IsPopupAndShouldPreventOtherInput = true;
        this.IsPaletteStyleWindow = true;
        this.CountsAsMainMenuWindow = false;
        this.ContainsTextbox = true;
        this.AllowsDragging = false;
    }

    #region public static instance
    /// <summary>
    /// The constructor is private, so this field holds the only instance.
    /// </summary>
    public static TextboxInputPopup Instance = new TextboxInputPopup();
    #endregion

    #region Reinitialization
    protected override void SubclassReinitializeForNewGame()
    {
    }
    #endregion

    #region logic
    protected override void SubclassInit()
    {
        this.AddTextbox( 300, 26, string.Empty );

        // The Cancel and OK buttons are laid out side by side in one row, Cancel first.
        this.BeginRow();
        this.AddButton( 200, 26, Language.Current.GetValue( "Cancel" ), this.TextboxInputPopup_Cancel );
        this.AddButton( 200, 26, Language.Current.GetValue( "OK" ), this.TextboxInputPopup_OK );
        this.EndRow();

        this.SetFromControls();
        CenterWindow();
    }

    public void TextboxInputPopup_OK()
    {
        ShouldBeDrawnNextGUIFrame = false;
    }

    public void TextboxInputPopup_Cancel()
    {
        ShouldBeDrawnNextGUIFrame = false;
    }
    #endregion
}
