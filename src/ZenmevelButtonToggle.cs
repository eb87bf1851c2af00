/*
 * A single button with a text label drawn over it. A click while enabled plays a click sound and
 * runs the click delegate, or plays a buzz sound if no delegate is set. The label's centering
 * offset is measured on the first Render after SetText and then cached.
 */
using UnityEngine;
public class ZenmevelButtonToggle : AbstractZenmevelControl
{
    private System.String text;
    public UnityEngine.GUIStyle Style;

    public UnityEngine.Color TextColor = ColorMath.AlmostWhite;
    /// <summary>
    /// An X of -100000 marks the offset as not yet measured. Render then replaces it with a centred
    /// offset.
    /// </summary>
    public ZenmevelPoint FontDrawOffset = ZenmevelPoint.Create(-100000, -100000);
    public FontType FontType = FontType.LightNormal;

    public bool isOn;
    private ZenmevelButtonClickDelegate clickDelegate;

    public ZenmevelButtonToggle()
    {
    }

    public void SetText(System.String NewText)
    {
        this.text = NewText;
        // Restoring the marker makes the next Render measure the new text again.
        this.FontDrawOffset = ZenmevelPoint.Create(-100000, -100000);
    }

    public void SetClickDelegate(ZenmevelButtonClickDelegate NewClickDelegate)
    {
        this.clickDelegate = NewClickDelegate;
    }

    public override void Render(
    //this is the bounds of where the control is drawn, given its parent window realtive to 0,0
    Rect ParentBounds, Vector2 EffectiveScrollPosition,
    //mouse position precalculated
          Vector3 MousePositionFromTopLeft)
    {
        Rect bounds = this.GetBounds(ParentBounds);
        bool clicked = false;
        if (Style != null)
        {

            clicked = GUI.Button(
                    bounds, string.Empty, Style
            );
        }
        else {

            clicked = GUI.Button(
                   bounds, string.Empty
           );
        }
        // A disabled button is still drawn, but its click is discarded, so no sound plays.
        clicked = this.IsEnabled && clicked;
        if (clicked)
        {
            if (this.clickDelegate != null)
            {
                Game.Instance.PlaySound("ButtonClick", SoundType.Interface);
                this.clickDelegate();
            }
            else
            {
                Game.Instance.PlaySound("Buzz", SoundType.Interface);
            }
        }

        // Centres the measured text in childBounds, rounded to whole units. For example, a width
        // of 120 and text width of 50 give an X of 35.
        if(FontDrawOffset.X == -100000)
        {
            ZenmevelSize textSize = Game.Instance.renderer.MeasureGUIText(text, this.FontType);
            FontDrawOffset = ZenmevelPoint.Create((int)Mathf.Round((this.childBounds.width - textSize.Width) / 2),
                (int)Mathf.Round((this.childBounds.height - textSize.Height) / 2));
        }

        // Text is drawn on every pass at the bounds origin plus the cached offset, in TextColor.
        Game.Instance.renderer.DrawGUIText(this.text,
            (int)Mathf.Round(bounds.x + this.FontDrawOffset.X),
            (int)Mathf.Round(bounds.y + this.FontDrawOffset.Y), 1000, 1000, this.TextColor, this.FontType);
        this.TryMouseoverEvent(ParentBounds, MousePositionFromTopLeft);
    }
}
