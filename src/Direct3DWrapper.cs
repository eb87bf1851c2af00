/// <summary>
/// The view's place as the minimap asks the wrapper for it. Game holds the view now; these read
/// and set it there.
/// </summary>
public sealed partial class Direct3DWrapper
{
  public static int ViewportWidth
  {
    get { return Game.Instance.ViewportWidth; }
  }

  public static int ViewportHeight
  {
    get { return Game.Instance.ViewportHeight; }
  }

  public static int ViewportBaseWidth
  {
    get { return Game.Instance.ViewportBaseWidth; }
  }

  public static int ViewportCenterX
  {
    get { return Game.Instance.ViewportCenterX; }
  }

  public static int ViewportCenterY
  {
    get { return Game.Instance.ViewportCenterY; }
  }

  public static void SetViewportCenter(int X, int Y)
  {
    Game.Instance.SetViewportCenter(X, Y);
  }
}
