/*
 * A single-line text or password field with optional integer validation. Render draws the field
 * under a per-instance control name and applies any focus request left by SetFocus. Only while
 * enabled does it accept the edited string, following the rules of ValidationType. GetText returns
 * the stored content, except in INTEGER mode, where the content is normalised to an integer
 * string.
 */
using UnityEngine;
public class ZenmevelTextbox: AbstractZenmevelControl
{
    /// <summary>
    /// A value of 0 or less means no limit. The limit is checked only when ValidationType is NONE.
    /// </summary>
    public int MaxTextLength;
    public bool IsPasswordField = false;
    private ZenmevelTextboxValidationType validationType;
    private ZenmevelIntegerForTextboxDelegate minimumValueDelegate;
    private ZenmevelIntegerForTextboxDelegate maximumValueDelegate;
    /// <summary>
    /// Shared by every instance so each one gets a distinct control name for GUI.FocusControl.
    /// </summary>
    private static int NextTextboxInternalNameSuffix = 1;
    private bool ShouldSetFocusOnNextRender;
    private string InternalUnityName = string.Empty;
    private string content = string.Empty;
    public ZenmevelTextbox()
    {
        this.InternalUnityName = "InternalName_" + NextTextboxInternalNameSuffix++;
    }
    public void SetText( string NewText )
    {
        this.content = NewText;
    }
    public string GetText()
    {
        // Content that does not parse, such as an empty box or a lone "-", reads back as "0"; "+5"
        // reads back as "5".
        if ( this.ValidationType == ZenmevelTextboxValidationType.INTEGER )
        {
            int parsed;
            if ( int.TryParse( this.content, out parsed ) )
                return parsed.ToString();
            else
                return "0";
        }
        else
            return this.content;
    }
    public ZenmevelTextboxValidationType ValidationType
    {
        get { return this.validationType; }
        set { this.validationType = value; }
    }
    public ZenmevelIntegerForTextboxDelegate MinimumValueDelegate
    {
        get { return this.minimumValueDelegate; }
        set { this.minimumValueDelegate = value; }
    }
    public ZenmevelIntegerForTextboxDelegate MaximumValueDelegate
    {
        get { return this.maximumValueDelegate; }
        set { this.maximumValueDelegate = value; }
    }
    public void SetFocus()
    {
        this.ShouldSetFocusOnNextRender = true;
    }
	public override void Render( Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft )
	{
        Rect bounds = this.GetBounds(ParentBounds);

        // The name must be set right before the field is drawn for FocusControl to target it.
        if ( this.InternalUnityName != string.Empty )
            GUI.SetNextControlName( this.InternalUnityName );

        string result = string.Empty;
        if ( this.IsPasswordField )
            result = GUI.PasswordField(bounds, this.content, '*');
        else
            result = GUI.TextField(bounds, this.content);

        if ( this.ShouldSetFocusOnNextRender )
        {
            GUI.FocusControl( this.InternalUnityName );
            ShouldSetFocusOnNextRender = false;
        }

        if ( this.IsEnabled )
        {
            switch(this.ValidationType)
            {
                case ZenmevelTextboxValidationType.NONE:
                    // An edit that would exceed the limit is dropped as a whole, so the previous
                    // text stays.
                    if ( this.MaxTextLength <= 0 || result.Length <= this.MaxTextLength )
                        this.content = result;
                break;
                case ZenmevelTextboxValidationType.INTEGER:
                    if ( result == string.Empty )
                    {
                        this.content = string.Empty; //we allow you to delete everything
                    }
                    else if ( result == "-" )
                    {
                        this.content = "-";// but we also allow you to type a leading negative
                    }

                    // Empty text and "-" also fail to parse here, so the values stored above are
                    // kept. A parsed value is stored in normal form, so typing "007" stores "7".
                    int parsed;
                    if ( int.TryParse(result, out parsed) )
                    {
                        // The bounds are read from the delegates on each edit. An out-of-range
                        // edit is rejected, so with a minimum of 1 typing "0" is refused.
                        if ( this.MinimumValueDelegate != null && parsed < this.MinimumValueDelegate(this) )
                        {
                            //too small; keep the previous content
                        }
                        else if ( this.MaximumValueDelegate != null && parsed > this.MaximumValueDelegate(this) )
                        {
                            //too large; keep the previous content
                        }
                        else
                        {
                            this.content = parsed.ToString();
                        }
                    }
                break;
            }
        }

        this.TryMouseoverEvent( ParentBounds, MousePositionFromTopLeft );
    }
}
