/*
 * A TrackBar whose constructor allows a transparent background colour.
 */
using System.Windows.Forms;

namespace AIWar
{
public class MenuTracker : TrackBar
{
    public MenuTracker() : base()
    {
        this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
    }
}
}
