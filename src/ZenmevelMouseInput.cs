using UnityEngine;

/// <summary>
/// Where the mouse is and which buttons are held, for the game world under the windows. Game
/// refreshes NonGUIInstance from each GUI event and sets the held flags on presses that reach the
/// game.
/// </summary>
public class ZenmevelMouseInput
{
    public static readonly ZenmevelMouseInput NonGUIInstance = new ZenmevelMouseInput();

    /// <summary>
    /// Mouse position in screen pixels from the top left.
    /// </summary>
    public ZenmevelPoint ScreenPoint = ZenmevelPoint.Create( -1, -1 );
    /// <summary>
    /// ScreenPoint converted to game units through the current viewport and zoom.
    /// </summary>
    public ZenmevelPoint WorldPoint = ZenmevelPoint.Create( -1, -1 );
    public bool InsideGUIWindow;
    public bool PreviousUpdateWasInsideGUIWindow;
    public bool LeftBeingHeldDown;
    public bool RightBeingHeldDown;
    public bool MiddleBeingHeldDown;

    /// <summary>
    /// Reads the position of the current GUI event. Returns true when the mouse moved since the
    /// last call.
    /// </summary>
    public bool Update()
    {
        Vector2 position = Event.current.mousePosition;
        ZenmevelPoint newScreenPoint = ZenmevelPoint.Create( Mathf.RoundToInt( position.x ), Mathf.RoundToInt( position.y ) );

        this.PreviousUpdateWasInsideGUIWindow = this.InsideGUIWindow;
        this.InsideGUIWindow = ZenmevelGUIManager.Instance.GetIsPointWithinAShownWindow( position );

        // The world point follows the viewport even when the mouse stands still.
        this.WorldPoint = Game.Instance.PointFromCursor( newScreenPoint.X, newScreenPoint.Y );
        if ( newScreenPoint == this.ScreenPoint )
            return false;
        this.ScreenPoint = newScreenPoint;
        return true;
    }
}
