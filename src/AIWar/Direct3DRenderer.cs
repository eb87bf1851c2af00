namespace AIWar {
    /// <summary>
    /// Stand-in for the Direct3D renderer of the older display layer, written for this project from
    /// the calls of FloatingInGameDisplay: no Direct3D device is made, so the lines and texts draw
    /// nothing, and text is measured by the built UnityRenderer. It is compiled with the program
    /// because its calls take the program's own FontType and ZenmevelSize.
    /// </summary>
    public class Direct3DRenderer {
        public ZenmevelSize MeasureText( string Text, FontType FontType ) {
            return Game.Instance.renderer.MeasureGUIText( Text, FontType );
        }
        public void DrawLineVertical( int X, int Y1, int Y2, int HalfThickness, int Diffuse, bool UseViewportOffset ) {
        }
        public void DrawLineHorizontal( int X1, int X2, int Y, float HalfThickness, int Diffuse, bool UseViewportOffset ) {
        }
        public void DrawTextBordered( string Text, int X, int Y, int Width, int Height, int Diffuse, int BorderDiffuse, FontType FontType, bool UseViewportOffset ) {
        }
    }
}
