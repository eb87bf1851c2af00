using UnityEngine;
/// <summary>
/// Label that draws either a fixed texture or the text collected in a character buffer, optionally
/// inside a scroll view.
/// </summary>
public class ZenmevelDoubleBufferedLabel : AbstractZenmevelControl
{
    public ZenmevelCharacterDoubleBuffer Buffer = new ZenmevelCharacterDoubleBuffer();

    //this can be set externally if we want, but otherwise we look at the doublebuffer
    private UnityEngine.Texture texture;

    public int TextureOffsetX;
    public int TextureOffsetY;

    private FontType fType;

    /// <summary>
    /// In scroll mode innerRect's width and height set the content size and must be set by the
    /// caller. Otherwise Render overwrites innerRect with the control bounds each draw.
    /// </summary>
    public UnityEngine.Rect innerRect;

    public UnityEngine.Color InnerColor = ColorMath.AlmostWhite;

    public bool UseScrolling;
    public bool ScrollToBottomOnNextDraw;

    private Rect scrollViewRect;
    private Vector2 scrollPosition;

    public bool CenterHorizontally;
    public bool CenterVertically;

    public ZenmevelDoubleBufferedLabel()
    {
    }

    public void SetFontType(FontType NewFontType)
    {
        this.fType = NewFontType;
    }

    public FontType FontType
    {
        get
        {
            return this.fType;
        }
    }

    public UnityEngine.Texture GetTexture()
    {
        return this.texture;
    }

    public void SetTexture(UnityEngine.Texture NewTexture)
    {
        this.texture = NewTexture;
    }

    //in case this control has gotten too large now...
    public void ResetScrolling()
    {
        this.scrollPosition.x = 0;
        this.scrollPosition.y = 0;
    }

    public override void Render(
    //this is the bounds of where the control is drawn, given its parent window realtive to 0,0
    Rect ParentBounds, Vector2 EffectiveScrollPosition,
    //mouse position precalculated
          Vector3 MousePositionFromTopLeft)
    {
        // Without scrolling there is no GUI layout state to keep, so only the final repaint pass
        // draws. With scrolling, Begin and End must run on every pass.
        if (!Game.IsLastOnGUICallBeforeActualRepaint && !UseScrolling )
            return;

        Rect bounds = this.GetBounds(ParentBounds);
        if (UseScrolling)
        {
            //bounds; //the bounds of the control itself
            //scrollViewRect; //the full size of the content contained within the control
            //scrollPosition; //the absolute x/y that we are set to, meaning you can scroll to 10,20 for instance manually... should just leave it 0,0
            this.innerRect.x = 0;
            this.innerRect.y = 0;
            this.scrollViewRect.width = this.innerRect.width;
            this.scrollViewRect.height = this.innerRect.height;
            if (ScrollToBottomOnNextDraw)
            {
                scrollPosition = new Vector2(scrollViewRect.width, scrollViewRect.height);
                ScrollToBottomOnNextDraw = false;
            }
            scrollPosition = GUI.BeginScrollView(
                bounds, scrollPosition, scrollViewRect, false, false);
        }
        else {
            //out here to work in retained mode
            this.innerRect = bounds;
        }

        if (this.texture == null)
        {
            if (!this.Buffer.GetIsEmpty())
            {
                ZenmevelGUIManager.Instance.DrawTextViaRenderer(
                    this.innerRect,
                    this.Buffer.GetStringAndResetForNextUpdate(), this.fType, 
                    this.CenterHorizontally, this.CenterVertically, this.InnerColor);
            }
        }
        else {
            Rect textureRect = this.innerRect;
            if (this.CenterHorizontally)
            {
                // Centering uses innerRect's size; only the drawn rect takes the texture size
                // below.
                textureRect.x += (this.innerRect.width - this.texture.width) / 2;
            }
            if (CenterVertically)
            {
                textureRect.y += (innerRect.height - texture.height) / 2;
            }

            textureRect.x += this.TextureOffsetX;
            textureRect.y += this.TextureOffsetY;

            // The drawn rect is at texture size. innerRect keeps its size, so later centering
            // and the scroll content size still use it.
            textureRect.height = this.texture.height;
            textureRect.width = this.texture.width;
            GUI.DrawTexture(textureRect, this.texture);
        }
        if(this.UseScrolling)
        {
            GUI.EndScrollView();
        }

        this.TryMouseoverEvent(ParentBounds, MousePositionFromTopLeft);
    }
}
