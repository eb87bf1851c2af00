/*
 * A checkbox whose change can be vetoed. Render flips the stored state when the user clicks an
 * enabled toggle, and flips it back if the changed delegate returns false. It also draws an
 * optional label beside the box.
 */
using UnityEngine;
public class ZenmevelToggle: AbstractZenmevelControl
{
    private bool isOn;
    private ZenmevelToggleChangedDelegate changedDelegate;
    private string labelText = string.Empty;
    public ZenmevelToggle()
    {
    }
    public void SetIsOn( bool NewValue )
    {
        this.isOn = NewValue;
    }
    public bool GetIsOn()
    {
        return this.isOn;
    }
    public void SetLabelText( string NewLabelText )
    {
        this.labelText = NewLabelText;
    }
    public void SetChangedDelegate( ZenmevelToggleChangedDelegate NewChangedDelegate )
    {
        this.changedDelegate = NewChangedDelegate;
    }
	public override void Render( Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft )
	{
        Rect bounds = this.GetBounds( ParentBounds );

        // GUI.Toggle sits on the left of the && so the box is drawn even when the control is
        // disabled; a click on a disabled box is ignored.
        if ( this.isOn != GUI.Toggle(bounds, this.isOn, string.Empty) && this.IsEnabled )
        {
            this.isOn = !this.isOn;
            // The delegate receives the new state; returning false restores the old one. With no
            // delegate the change always stands.
            if ( this.changedDelegate != null && !this.changedDelegate(this.isOn) )
                this.isOn = !this.isOn;
        }

        if ( this.labelText != null && this.labelText != string.Empty )
            ZenmevelGUIManager.Instance.DrawTextViaRenderer( new Rect(bounds.x + 20, bounds.y + 7, bounds.width - 20, bounds.height ), this.labelText, FontType.LightNormalNowrap, false, false );

        this.TryMouseoverEvent( ParentBounds, MousePositionFromTopLeft );
	}
}
