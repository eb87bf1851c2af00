/*
 * Delegate signatures for context-menu handling. One maps the pressed mouse buttons to a string.
 * The other receives screen and world points, the buttons and mouse down, up and move flags, and
 * returns a bool.
 */
using System.Windows.Forms;

namespace AIWar
{
    public delegate string ContextMenuClickDelegate( MouseButtons Buttons );
    public delegate bool ContextMenuCaptureOtherClickDelegate( ZenmevelPoint ScreenPoint, 
                                                                ZenmevelPoint WorldPoint, 
                                                                MouseButtons Buttons, 
                                                                bool IsMouseDown, 
                                                                bool IsMouseUp, 
                                                                bool IsMouseMove );
}
