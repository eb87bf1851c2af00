/*
 * Draws a clickable area through Unity's immediate-mode GUI with an empty label, then draws the
 * button text separately through the game renderer so it can use the game's fonts and TextColor.
 * Render runs on every GUI pass. It reports a press, plays an interface sound and calls the click
 * delegate, then centers and draws the text. The centering offset is measured once and cached in
 * FontDrawOffset, and SetText resets it so the next Render measures the new text.
 */
using UnityEngine;

public class ZenmevelButton : AbstractZenmevelControl
{
    private string text;
    public const int DEFAULT_LINE_HEIGHT = 26,
                     DEFAULT_FULL_BUTTON_WIDTH = 190, DEFAULT_FULL_BUTTON_HEIGHT = 40,
                     FREESTANDING_SPACER_X = 45, FREESTANDING_SPACER_Y = 15,
                     FREESTANDING_LARGE_WIDTH = 200, FREESTANDING_LARGE_HEIGHT = 60,
                     FREESTANDING_SMALL_WIDTH = 134, FREESTANDING_SMALL_HEIGHT = 44;

    public bool ShowStyleAsOverlayAndUnderlay = false;

    //Because we're using this Frankenstein solution, I'm not going to bother making the color respect enabled/disabled
    public Color TextColor = ColorMath.AlmostWhite;

    public GUIStyle Style;
    public bool IsRepeatButton;

    public bool IsMouseDown;

    /// <summary>
    /// An X of -100000 marks the offset as not yet measured; Render replaces it with the centered
    /// offset the first time it sees this marker.
    /// </summary>
    public ZenmevelPoint FontDrawOffset = ZenmevelPoint.Create(-100000, -100000);
    public FontType FontType = FontType.LightNormal;

    private ZenmevelButtonClickDelegate clickDelegate;

    public ZenmevelButton()
    {
    }

    #region Text

    public string GetText()
    {
        return this.text;
    }

    public void SetText(string NewText)
    {
        this.text = NewText;
        this.FontDrawOffset = ZenmevelPoint.Create(-100000, -100000);
    }

    public void RevertTextColorToDefault()
    {
        this.TextColor = ColorMath.AlmostWhite;
    }

    #endregion Text

    public void SetClickDelegate(ZenmevelButtonClickDelegate NewClickDelegate)
    {
        this.clickDelegate = NewClickDelegate;
    }

    public override void Render(Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft)
    {
        Rect effBound = this.GetBounds(ParentBounds);

        // A repeat button reports true on every pass while it is held, so its delegate runs
        // repeatedly and no sound plays; a plain button reports once per click.
        if (this.IsRepeatButton)
        {
            bool isButton = false;

            if (this.Style != null)
            {
                isButton = GUI.RepeatButton(effBound, string.Empty, Style);

            }
            else
            {
                isButton = GUI.RepeatButton(effBound, string.Empty);
            }

            //If we're actually good to deal with...
            isButton = IsEnabled && isButton;

            if (isButton)
            {
                IsMouseDown = true;

                if (this.clickDelegate != null)
                {
                    this.clickDelegate();
                }
                
                // A consumed event clears IsMouseDown in the same pass that set it.
                if (Event.current.type == EventType.Used)
                {
                    IsMouseDown = false;
                }
            }
        }
        else
        {
            bool isButton = false;

            if (this.Style != null)
            {
                isButton = GUI.Button(effBound, string.Empty, Style);
            }
                
            else
            {
                isButton = GUI.Button(effBound, string.Empty);


            }

            //If we're actually good to deal with...
            isButton = this.IsEnabled && isButton;

            if (isButton)
            {
                IsMouseDown = true;

                // A button with no delegate buzzes instead of clicking, so a press with no action
                // is still heard.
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
            else if (Event.current.type == EventType.MouseUp)
            {
                // After a click, IsMouseDown stays true until a MouseUp arrives on a pass where
                // the button did not fire.
                IsMouseDown = false;
            }
        }

        if (this.FontDrawOffset.X == -100000)
        {
            var dims = Game.Instance.renderer.MeasureGUIText(this.text, this.FontType);
            
            // Centers the text within childBounds: a 190×40 area with 90×20 text gives an offset
            // of (50, 10), which is added to the button's position when drawing.
            this.FontDrawOffset = ZenmevelPoint.Create((int)Mathf.Round(((childBounds.width - dims.Width) / 2)), (int)Mathf.Round((childBounds.height - dims.Height) / 2));
        }

        // The 1000×1000 box keeps the text from being clipped, so only the cached offset positions
        // it.
        Game.Instance.renderer.DrawGUIText(this.text, (int)Mathf.Round(effBound.x + this.FontDrawOffset.X), (int)Mathf.Round(effBound.y + this.FontDrawOffset.Y), 1000, 1000, this.TextColor, this.FontType);

        // With this flag the style is drawn a second time as a box over the text, so it shows both
        // under and over the label.
        if (this.ShowStyleAsOverlayAndUnderlay)
        {
            if ( this.Style != null )
                GUI.Box(effBound, string.Empty, this.Style);
        }

        TryMouseoverEvent(ParentBounds, MousePositionFromTopLeft);
    }
}
