/*
 * A button drawn with the skin's custom button style, with an optional image and centred text on
 * top. It tracks IsMouseDown and runs the click delegate when pressed while enabled. As a repeat
 * button it uses GUI.RepeatButton, which can report true on many passes while held, so the
 * delegate may run repeatedly.
 */
using UnityEngine;
public class ZenmevelCustomButton : AbstractZenmevelControl
{
    private System.String text;

    public bool IsRepeatButton;
    /// <summary>
    /// Set true on an enabled press and cleared by the event checks in Render.
    /// </summary>
    public bool IsMouseDown;

    public FontType FontType = FontType.LightNormal;

    public bool IsImageCentered;
    public bool IncludeTextCorners;

    public GameImage Image;

    /// <summary>
    /// Pixel offsets added to the image position after any centering.
    /// </summary>
    public int ImageDrawingOffsetX;
    public int ImageDrawingOffsetY;

    private ZenmevelButtonClickDelegate clickDelegate;

    public ZenmevelCustomButton()
    {
    }

    public void SetText(System.String NewText)
    {
        this.text = NewText;
    }
    
    public System.String GetText()
    {
        return text;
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
        if(this.IsRepeatButton)
        {
            if (GUI.RepeatButton(
                bounds, string.Empty, GUI.skin.customStyles[Game.STYLE_CUSTOM_BUTTON]
            ) && this.IsEnabled)
            {
                this.IsMouseDown = true;
                if (this.clickDelegate != null)
                {
                    this.clickDelegate();
                }
                // After a repeat press, IsMouseDown is cleared again in the same pass if the
                // current event is already marked Used.
                if (Event.current.type == EventType.Used )
                {
                    IsMouseDown = false;
                }
            }

        }
        else {
            if (GUI.Button(
                bounds, string.Empty, GUI.skin.customStyles[Game.STYLE_CUSTOM_BUTTON]
                ) && this.IsEnabled)
            {
                this.IsMouseDown = true;
                if (this.clickDelegate != null)
                {
                    this.clickDelegate();
                }
            }
            else if (Event.current.type == EventType.MouseUp)
            {
                // For a normal button, any MouseUp that is not reported as a click releases
                // IsMouseDown.
                IsMouseDown = false;
            }
        }
        // Drawn only on the final pass before repaint. Centering uses the childBounds size and
        // then adds the fixed offsets; for example, a width of 100 and a texture 32 wide give an X
        // offset of 34 plus ImageDrawingOffsetX.
        if (Image != null && Image.Texture != null && Game.IsLastOnGUICallBeforeActualRepaint)
        {
            float imgOffsetX = 0;
            float imgOffsetY = 0;
            if (IsImageCentered)
            {
                imgOffsetX = (childBounds.width - Image.Texture.width) / 2;
                imgOffsetY = (childBounds.height - Image.Texture.height) / 2;
            }
            imgOffsetX += ImageDrawingOffsetX;
            imgOffsetY += ImageDrawingOffsetY;
            GUI.DrawTexture(new Rect(bounds.x + imgOffsetX, bounds.y + imgOffsetY, Image.Texture.width, Image.Texture.height),
                Image.Texture, ScaleMode.ScaleAndCrop, true);
        }

        // Drawn on every pass after the image, so the text sits on top, centred both ways over the
        // whole bounds.
        ZenmevelGUIManager.Instance.DrawTextViaRenderer(
            bounds, this.text, 
            FontType
            , true, true);        
        this.TryMouseoverEvent(ParentBounds, MousePositionFromTopLeft);
    }
}//class
