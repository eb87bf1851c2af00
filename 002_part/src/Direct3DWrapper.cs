using System;

/// <summary>
/// The view's place and zoom as the older display code asks the wrapper for them. Game holds the
/// view now; these read and set it there.
/// </summary>
public sealed partial class Direct3DWrapper
{
  public static int ViewportX
  {
    get { return Game.Instance.ViewportX; }
  }

  public static int ViewportY
  {
    get { return Game.Instance.ViewportY; }
  }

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

  public static int ViewportBaseHeight
  {
    get { return Game.Instance.ViewportBaseHeight; }
  }

  public static int ViewportCenterX
  {
    get { return Game.Instance.ViewportCenterX; }
  }

  public static int ViewportCenterY
  {
    get { return Game.Instance.ViewportCenterY; }
  }

  public static FInt Zoom
  {
    get { return Game.Instance.Zoom; }
  }

  public static FInt MaxZoom
  {
    get { return Game.Instance.MaxZoom; }
  }

  public static void SetViewportCenter(int X, int Y)
  {
    Game.Instance.SetViewportCenter(X, Y);
  }

  public static void SetZoom(FInt NewZoom, bool IsInstant, bool CenterZoom, FInt Speed)
  {
    Game.Instance.SetZoomWithSpeed(NewZoom, IsInstant, CenterZoom, Speed);
  }

  public static bool GetIsFarZoom()
  {
    return Game.Instance.GetIsFarZoom();
  }

  public static FInt GetEffectiveAdditiveZoom(bool IsZoomingIn)
  {
    return Game.Instance.GetEffectiveAdditiveZoom(IsZoomingIn);
  }
}
