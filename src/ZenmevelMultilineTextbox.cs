/*
 * Wraps a Unity GUI.TextArea in a scroll view so multiline text can grow taller than the control's
 * visible area. SetText stores the text and resizes the inner area to the measured height. Render
 * draws it, copies the user's edits back only while enabled, and applies a focus request left by
 * SetFocus.
 */
using UnityEngine;
public class ZenmevelMultilineTextbox: AbstractZenmevelControl
{
    /// <summary>
    /// Shared by every instance so each one gets a distinct control name, which GUI.FocusControl
    /// needs to find this particular text area.
    /// </summary>
    private static int NextTextboxInternalNameSuffix = 1;
    private bool ShouldSetFocusOnNextRender;
    private Rect innerRect;
    private Rect scrollViewRect;
    private Vector2 scrollPosition;
    private string InternalUnityName = string.Empty;
    private string text = string.Empty;
    public ZenmevelMultilineTextbox()
    {
        this.InternalUnityName = "InternalName_ZenmevelMultilineTextbox_" + NextTextboxInternalNameSuffix++;
    }
    public void SetText( string NewText )
    {
        this.text = NewText;
        this.innerRect.width = this.childBounds.width - 20f;
        // Height is the wrapped text height measured at the inner width (control width minus 20,
        // leaving room for the scrollbar) plus 50 pixels of slack.
        this.innerRect.height = Game.Instance.renderer.MeasureGUIText( this.text, Mathf.RoundToInt(this.childBounds.width - 20f), FontType.LightNormal ).Height + 50;
    }
    public string GetText()
    {
        return this.text;
    }
    public void SetFocus()
    {
        this.ShouldSetFocusOnNextRender = true;
    }
    public override void Render( Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft )
    {
        Rect bounds = this.GetBounds( ParentBounds );
        // Keeps the text area at least as tall as the visible area, so short text still fills the
        // box.
        if ( this.innerRect.height < this.childBounds.height )
            this.innerRect.height = this.childBounds.height;
        this.scrollViewRect.width = this.innerRect.width;
        this.scrollViewRect.height = this.innerRect.height;
        this.scrollPosition = GUI.BeginScrollView(bounds, this.scrollPosition, this.scrollViewRect);

        if ( this.InternalUnityName != string.Empty )
            GUI.SetNextControlName( this.InternalUnityName );

        string result = GUI.TextArea(this.innerRect, this.text);
        // Focus is requested after the named control has been drawn in the same pass.
        if ( this.ShouldSetFocusOnNextRender )
        {
            GUI.FocusControl( this.InternalUnityName );
            ShouldSetFocusOnNextRender = false;
        }
        // Edits made while disabled are dropped; routing accepted edits through SetText
        // re-measures the height as lines are added.
        if ( this.IsEnabled && result != this.text )
            this.SetText( result );
        GUI.EndScrollView ();

        this.TryMouseoverEvent( ParentBounds, MousePositionFromTopLeft );
    }
}
