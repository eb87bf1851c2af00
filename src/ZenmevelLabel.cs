using UnityEngine;

/// <summary>
/// Labels are the simplest of controls: they just display some text, or optionally
/// an image.
/// </summary>
public class ZenmevelLabel : AbstractZenmevelControl {

    public                  Color InnerColor = ColorMath.AlmostWhite;


    /// <summary>
    /// There are some times where we want to NOT be so strict with text/images not drawing
    /// when the window says it shouldn't draw.
    /// 
    /// Specifically, sometimes we wnat to present text to the player but they're not going to
    /// see any of it due to how little it get the label-box, but then options might COME TO LIGHT after
    /// they did some stuff and they might then be presented with a scrollbar.
    /// </summary>
    public                  bool UseScrolling;
    public                  bool ScrollToBottomOnNextDraw;


    /// <summary>
    /// This is only a factor if an image has been set. Should we just draw the image where the upper-left corner would have been,
    /// or should we center it horizontally in the box?
    /// </summary>
    public                  bool CenterHorizontally;


    /// <summary>
    /// This is only a factor if an image has been set. Should we just draw the image where the upper-left corner would have been,
    /// or should we center it vertically in the box?
    /// </summary>
    public                  bool CenterVertically;

    private                 string text;

    private                 Texture texture;

    /// <summary>
    /// How far off relative to the center-ignorant top-left corner should we draw the image?
    /// </summary>
    public                  int TextureOffsetX;

    /// <summary>
    /// How far off relative to the center-ignorant top-left corner should we draw the image?
    /// </summary>
    public                  int TextureOffsetY;

    private                 FontType fType;

    /// <summary>
    /// An optional custom box style to apply to this label instead of the default.
    /// </summary>
    public                  GUIStyle          CustomBoxStyle;

    /*==== For automatically being scrollable by default: ===*/
    public                  Rect              innerRect;
    private                 Rect              scrollViewRect;
    private                 Vector2           scrollPosition;

    /// <summary>
    /// Values of zero or below mean there is no wrap width when autosizing.
    /// </summary>
    public                  int MaximumWidthForAutosizeToText = -1;

    public ZenmevelLabel ( ) {
    }

    /// <summary>
    /// Keeps the current font type
    /// </summary>
    public void SetText ( string NewText ) {
        SetText( NewText, fType );
    }

    public void SetText ( string NewText, FontType FType ) {
        this.text = NewText;
        this.fType = FType;
        // The scroll content is measured here, at 20 px narrower than the label and 10 px taller
        // than the text. Set the bounds before the text, because resizing the label later does not
        // remeasure this.
        if ( UseScrolling ) {
            innerRect.width = childBounds.width - 20;
            innerRect.height = Game.Instance.renderer.MeasureGUIText( this.text, (int) System.Math.Round( childBounds.width - 20 ), this.fType ).Height + 10;
        }
    }

    public string GetText() {
        return this.text;
    }

    public FontType FontType {
        get {
            return this.fType;
        }
    }

    public ZenmevelSize GetTextSize() {
        return ZenmevelGUIManager.Instance.MeasureTextViaRenderer( this.text, this.fType );
    }

    /// <summary>
    /// Will either make the resident bounds bigger if needed so that the text is exactly the same size as the bounds,
    /// or WILL MAKE the bounds smaller if needed; thus, you can call this after setting this label's text to dynamically
    /// content the location around the actual text of this label
    /// </summary>
    public void AutosizeToText() {
        ZenmevelSize size;
        // A positive limit wraps the text at that width. The default of -1 measures the text
        // unwrapped.
        if ( MaximumWidthForAutosizeToText > 0 ) {
            size = ZenmevelGUIManager.Instance.MeasureTextViaRenderer( this.text, this.fType, MaximumWidthForAutosizeToText );
        } else {
            size = GetTextSize();
        }
        // Only the size changes, the position stays the same, so the label grows or shrinks from
        // its top-left corner.
        childBounds.width = size.Width;
        childBounds.height = size.Height;
    }

    public Texture GetTexture() {
        return this.texture;
    }

    public void SetTexture ( Texture NewTexture ) {
        this.texture = NewTexture;
    }

    public void ResetScrolling() {
        scrollPosition.x = 0;
        scrollPosition.y = 0;
    }


    public override void Render( Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft ) {
        // Outside the last OnGUI pass before a repaint, a non-scrolling label draws nothing. A
        // scrolling label runs on every pass, so its scroll view also gets the non-repaint GUI
        // events.
        if( !Game.IsLastOnGUICallBeforeActualRepaint
                    && !UseScrolling)
        {
            return;
        }
        Rect bounds = this.GetBounds( ParentBounds );

        if ( this.CustomBoxStyle != null ) {
            GUI.Box( bounds, string.Empty, CustomBoxStyle );
            // A custom box style insets the content by 4 px on every side, so the width and height
            // each shrink by 8.
            bounds.x += 4;
            bounds.y += 4;
            bounds.width -= 8;
            bounds.height -= 8;
        }

        #region For scrolling
        if ( this.UseScrolling ) {
            innerRect.x = 0;
            innerRect.y = 0;
            scrollViewRect.width = innerRect.width;
            scrollViewRect.height = innerRect.height;
            if ( ScrollToBottomOnNextDraw ) {
                // This sets the position to the full content size, which lies past the end.
                // BeginScrollView then places it at the furthest scroll, that is, the bottom. The
                // flag is cleared, so the jump happens once.
                scrollPosition = new Vector2( scrollViewRect.width, scrollViewRect.height );
                ScrollToBottomOnNextDraw = false;
            }
            scrollPosition = GUI.BeginScrollView(bounds, scrollPosition, scrollViewRect, false, false);
        }

        else
        {
            // Without scrolling, the draw area is reset from the bounds every frame.
            this.innerRect = bounds;
        }
        #endregion

        // Go here if there is no texture, you know -- aka: a TEXT LABEL
        if ( this.texture == null ) {

            if ( !string.IsNullOrEmpty( this.text ) )
                ZenmevelGUIManager.Instance.DrawTextViaRenderer( innerRect, text, this.fType, this.CenterHorizontally, this.CenterVertically, InnerColor );
        } else {
            // If it's a texture label, we do that in here.
            Rect textureRect = this.innerRect;
            if ( this.CenterHorizontally )
                textureRect.x += (this.innerRect.width - texture.width) / 2f;



            if ( this.CenterVertically )
                textureRect.y += (this.innerRect.height - texture.height) / 2f;



            // The offsets are added after any centering, so they move the image away from its
            // centered spot.
            textureRect.x += this.TextureOffsetX;
            textureRect.y += this.TextureOffsetY;
            // The image is drawn at its own pixel size. The label bounds do not scale it, and
            // innerRect keeps its size for the scroll content.
            textureRect.height = texture.height;
            textureRect.width = texture.width;
            GUI.DrawTexture( textureRect, texture );
        }

        if ( this.UseScrolling ) {
            GUI.EndScrollView();
        }

        this.TryMouseoverEvent( ParentBounds, MousePositionFromTopLeft );
    }
}
