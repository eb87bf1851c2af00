/***
The top bar that shows resources.
***/

using UnityEngine;

public class ResourceDisplay {
  
  /// <summary>
  /// The constructor sets this to a strip at (4,4) that is 32 high and as wide as the viewport base
  /// width minus 6.
  /// </summary>
  private ZenmevelRectangle bounds;
  public ZenmevelRectangle Bounds{ get{ return this.bounds; } }

  public bool HadMouseOver;
  public ZenmevelPoint MouseOverPoint;

  static Color ResourceHoverBGColor = ColorMath.FromARGB( 180, 0, 40, 0 );


  /// <summary>
  /// One segment of the bar. Right is stored as X + Width, and the hover text is measured once, at
  /// construction, with the medium tooltip font.
  /// </summary>
  public class ResourceDisplayPart {
    public string Type = string.Empty;
    public int X;
    public int Width;
    public int Right;
    public string HoverText = string.Empty;
    public ZenmevelSize HoverTextSize;

    public ResourceDisplayPart( string Type, int X, int Width, string HoverText, UnityRenderer R ) {
      this.Type = Type;
      this.X = X;
      this.Width = Width;
      this.Right = this.X + this.Width;
      this.HoverText = HoverText;
      this.HoverTextSize = R.MeasureGUIText( this.HoverText, FontType.MediumTooltip );
    }
  } //nested class
  /// <summary>
  /// Nine slots, each null until assigned.
  /// </summary>
  public ResourceDisplayPart[] DisplayParts = new ResourceDisplayPart[9];

  public ResourceDisplay () {
    this.bounds.Width = Game.Instance.ViewportBaseWidth - 6;
    this.bounds.Height = 32;
    this.bounds.X = 4;
    this.bounds.Y = 4;
  }

  /// <summary>
  /// Any click inside the bounds is reported as handled, whichever button was used. Clicks outside
  /// return false.
  /// </summary>
  public bool OnClick( ZenmevelPoint ClickPoint, bool IsLeftClick, bool IsRightClick ) {
    if ( !this.bounds.ContainsPoint( ClickPoint ) )
      return false;

    return true;
  }

  public bool HasMouseOver( ZenmevelPoint P ) {
    // The point is stored even when it falls outside the bounds, together with whether it was
    // inside.
    this.MouseOverPoint = P;
    this.HadMouseOver = this.bounds.ContainsPoint( P );
    return this.HadMouseOver;
  }

  public void Render( UnityRenderer R ) {

  }

  public void RenderMouseOver( UnityRenderer R ) {

  }

}
