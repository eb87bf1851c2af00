using UnityEngine;

/// <summary>
/// A modal prompt with one line of text to enter, OK and Cancel. Enter and Escape reach it through
/// InputBindings. The text goes to the delegate given to Show; the popup stays open when the
/// delegate refuses it.
/// </summary>
public class TextboxInputPopup : AbstractZenmevelWindow
{
    #region properties
    public string Content = string.Empty;
    private ZenmevelLabel label;
    private ZenmevelTextbox txtInput;
    private ZenmevelButton btnConfirm;
    private ZenmevelButton btnCancel;
    private ZenmevelProcessStringInputDelegate InputDelegate;
    #endregion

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
    public static TextboxInputPopup Instance = new TextboxInputPopup();
    #endregion

    #region Reinitialization
    protected override void SubclassReinitializeForNewGame()
    {
        Content = string.Empty;
        InputDelegate = null;
    }
    #endregion

    #region logic
    protected override void SubclassInit()
    {
        label = AddLabel( 20, 20, Content );
        this.txtInput = this.AddTextbox( 300, 26, string.Empty );

        this.BeginRow();
        this.btnCancel = this.AddButton( 200, 26, Language.Current.GetValue( "Cancel" ), this.TextboxInputPopup_Cancel );
        this.btnConfirm = this.AddButton( 200, 26, Language.Current.GetValue( "OK" ), this.TextboxInputPopup_OK );
        this.EndRow();

        this.SetFromControls();
        CenterWindow();
    }

    protected override void SubclassPreShow()
    {
        ZenmevelSize size = Game.Instance.renderer.MeasureGUIText( Content, 450, FontType.LightNormal );
        label.childBounds.width = size.Width;
        label.childBounds.height = size.Height;
        label.SetText( Content, FontType.LightNormal );

        // The textbox goes under the label and the buttons under the textbox, so that
        // SetFromControls can size the window; everything is centered once the width is known.
        this.txtInput.childBounds.y = this.label.childBounds.yMax + 10;
        this.txtInput.childBounds.x = this.label.childBounds.x;
        this.btnCancel.childBounds.y = this.txtInput.childBounds.yMax + 10;
        this.btnConfirm.childBounds.y = this.txtInput.childBounds.yMax + 10;

        this.SetFromControls();

        this.txtInput.childBounds.x = ( this.Bounds.width - this.txtInput.childBounds.width ) / 2;
        this.btnCancel.childBounds.x = ( this.Bounds.width - this.btnConfirm.childBounds.width - this.btnCancel.childBounds.width - 10 ) / 2;
        this.btnConfirm.childBounds.x = this.btnCancel.childBounds.xMax + 10;
    }

    protected override bool SubclassPreRender()
    {
        CenterWindow();
        return base.SubclassPreRender();
    }

    /// <summary>
    /// Does nothing while already showing, so the first prompt and its delegate stay in place.
    /// </summary>
    public void Show( string Content, string InitialText, ZenmevelProcessStringInputDelegate InputDelegate )
    {
        if ( ShouldBeDrawnNextGUIFrame )
            return;

        this.Content = Content;
        this.InputDelegate = InputDelegate;
        if ( !HasInitialized )
            PreShow();

        ShouldBeDrawnNextGUIFrame = true;

        this.txtInput.SetText( InitialText );
        this.txtInput.SetFocus();
        SetFocus();
    }

    /// <summary>
    /// Hands the text to the delegate and closes, unless the delegate refuses the text.
    /// </summary>
    public void TextboxInputPopup_OK()
    {
        if ( !ShouldBeDrawnNextGUIFrame )
            return;

        if ( this.InputDelegate != null && !this.InputDelegate( this.txtInput.GetText() ) )
            return;
        ShouldBeDrawnNextGUIFrame = false;
    }

    public void TextboxInputPopup_Cancel()
    {
        ShouldBeDrawnNextGUIFrame = false;
    }
    #endregion
}
