namespace AIWar
{
    public partial class MiniMap
    {
        /// <summary>
        /// Set by Game.DrawMinimap on the frames the minimap is drawn, and cleared at the start of
        /// each frame's drawing. While it is set, the detail windows stay hidden and the mouse can
        /// act on the minimap.
        /// </summary>
        public bool DrewMiniMapLastFrame = false;

        /// <summary>
        /// Lets a held mouse button act on the minimap: a left or middle button moves the view to
        /// the point under the cursor, a right button orders the selection there. Returns true when
        /// the minimap took the event, which only happens while it is drawn and the cursor is on
        /// its disc.
        /// </summary>
        public bool CheckForMouseEvent()
        {
            if (!this.DrewMiniMapLastFrame)
                return false;
            ZenmevelMouseInput mouse = ZenmevelMouseInput.NonGUIInstance;
            if (!mouse.LeftBeingHeldDown && !mouse.RightBeingHeldDown && !mouse.MiddleBeingHeldDown)
                return false;
            return this.OnClick(mouse.ScreenPoint, mouse.LeftBeingHeldDown, mouse.RightBeingHeldDown, mouse.MiddleBeingHeldDown);
        }
    }
}
