/*
 * Sets up a small score panel and tracks whether the mouse is over it. Six player marker images
 * are held in static fields, so the first instance to find them loads them and later instances
 * reuse them. ScoreLine measures its text once, with the small info font, when it is built.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScoreDisplay {

  public static GameImage playerAllyImage = null;
  public static GameImage playerAllyBorderImage = null;
  public static GameImage playerEnemyImage = null;
  public static GameImage playerEnemyBorderImage = null;
  public static GameImage playerMeImage = null;
  public static GameImage playerMeBorderImage = null;

  /// <summary>
  /// The constructor sets this to a 32x32 square at (3,4).
  /// </summary>
  private ZenmevelRectangle bounds;
  public ZenmevelRectangle Bounds{ get{ return this.bounds; } }

  public bool HadMouseOver;

  /// <summary>
  /// The background is black at alpha 120 of 255.
  /// </summary>
  static Color ScoreBackColor = ColorMath.FromARGB( 120,   0,   0,   0 );
  static Color ScoreBorderColor = ColorMath.FromRGB (49, 79, 79 );

  private List<Player> playerScores = new List<Player>();

  public class ScoreLine {
    public string Text;
    public ZenmevelSize TextSize;
    public GameImage Icon;
    public GameImage BorderIcon;
    public bool AlignRight;
    public int ImageColor;

    /// <summary>
    /// The render object is used only to measure Text, which fixes TextSize at construction.
    /// </summary>
    public ScoreLine( string Text, GameImage Icon, GameImage BorderIcon, bool AlignRight, int ImageColor, UnityRenderer R ) {
      this.Text = Text;
      this.Icon = Icon;
      this.BorderIcon = BorderIcon;
      this.AlignRight = AlignRight;
      this.ImageColor = ImageColor;
      this.TextSize = R.MeasureGUIText( this.Text, FontType.SmallInfo );
    }
  }
  private List<ScoreLine> scoreLines = new List<ScoreLine>();

  public ScoreDisplay () {
    this.bounds.Width = 32;
    this.bounds.Height = 32;
    this.bounds.X = 3;
    this.bounds.Y = 4;
    // Each image is fetched only while its static field is null. A lookup that returns null is
    // therefore retried by the next constructor.
    if (playerAllyImage == null)
    {
      playerAllyImage = Game.Instance.GetGameImage("PlayerAlly");
    }
    if (playerAllyBorderImage == null)
    {
      playerAllyBorderImage = Game.Instance.GetGameImage("PlayerAllyBorder");
    }
    if (playerEnemyImage == null)
    {
      playerEnemyImage = Game.Instance.GetGameImage("PlayerEnemy");
    }
    if (playerEnemyBorderImage == null)
    {
      playerEnemyBorderImage = Game.Instance.GetGameImage("PlayerEnemyBorder");
    }
    if (playerMeImage == null)
    {
      playerMeImage = Game.Instance.GetGameImage("PlayerMe");
    }
    if (playerMeBorderImage == null)
    {
      playerMeBorderImage = Game.Instance.GetGameImage("PlayerMeBorder");
    }
  }

  /// <summary>
  /// Only the hit result is stored, not the point that was tested.
  /// </summary>
  public bool HasMouseOver( ZenmevelPoint P ) {
    this.HadMouseOver = this.bounds.ContainsPoint( P );
    return this.HadMouseOver;
  }

}
