using UnityEngine;

/// <summary>
/// This has little text items that can pop up, but don't break the game or do anything weird. They
/// return you to where you were after you hit ok.
/// </summary>
public class Popup : AbstractZenmevelWindow
{
	/// <summary>
	/// This is the text that will be put in it on Subclass Init
	/// </summary>
	public string Content = string.Empty;

	private ZenmevelLabel label;
	private ZenmevelButton btnOK;

	private Popup()
		: base( WindowOrderTier.Bottom )
	{
		IsPopupAndShouldPreventOtherInput = true;
		IsPaletteStyleWindow = true;
		CountsAsMainMenuWindow = false;
		IsInterruptWindow = true;
		IsCenteredDarkness = true;
	}
	public static Popup Instance = new Popup();
	protected override void SubclassReinitializeForNewGame()
	{
		Content = string.Empty;
	}
	protected override void SubclassInit()
	{
		label = AddLabel( 20, 20, Content );
		// Leaves room above the text; SubclassPreShow resizes the label to the text.
		label.childBounds.y = 40f;

		btnOK = AddButton( 100, 26, Language.Current.GetValue( "OK" ), delegate
		{
			Popup.Instance.ShouldBeDrawnNextGUIFrame = false;
		} );
		

		SetFromControls();
		CenterWindow();
	}

	protected override void SubclassPreShow()
	{
		// Text is measured against a width of 450 so the label grows in height for long messages.
		ZenmevelSize size = Game.Instance.renderer.MeasureGUIText( Content, 450, FontType.LightNormal );
		label.childBounds.width = size.Width;
		label.childBounds.height = size.Height;
		label.SetText( Content, FontType.LightNormal );

		// The button is placed 10 below the label so SetFromControls sizes the window to hold
		// both.
		btnOK.childBounds.y = label.childBounds.yMax + 10f;
		btnOK.childBounds.x = label.childBounds.x;

		SetFromControls();

		// Centring needs the window width, which is only known after SetFromControls.
		btnOK.childBounds.x = ( Bounds.width - btnOK.childBounds.width ) / 2;
	}

	protected override bool SubclassPreRender()
	{
		CenterWindow();
		return base.SubclassPreRender();
	}

	public void Show( string Content )
	{
		// Content is read in SubclassPreShow, so it must be set before the window is shown.
		this.Content = Content;
		this.ShouldBeDrawnNextGUIFrame = true;
	}
}
