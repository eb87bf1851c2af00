/*
 * Holds an integer axis-aligned rectangle with inclusive point and overlap tests and a
 * corner-based text form.
 */
using System.Drawing;

namespace AIWar {
    public struct ZenmevelRectangle {
        public int X, Y, Width, Height;
        public static ZenmevelRectangle Create(int X, int Y, int Width, int Height) {
            ZenmevelRectangle ARect;
            ARect.X = X;
            ARect.Y = Y;
            ARect.Width = Width;
            ARect.Height = Height;
            return ARect;
        }
        public int Right {
            get {
                return X + Width;
            }
        }
        public int Bottom {
            get {
                return Y + Height;
            }
        }
        /// <summary>
        /// Both edges count as inside. With X=0 and Width=10, both 0 and 10 are contained, so 11
        /// columns match.
        /// </summary>
        public bool ContainsPoint(int X, int Y) {
            if (X >= this.X && X <= this.X + Width && Y >= this.Y && Y <= this.Y + Height) {
                return true;
            }
            return false;
        }
        public bool ContainsPoint(ZenmevelPoint Point) {
            return ContainsPoint(Point.X, Point.Y);
        }
        /// <summary>
        /// Rectangles that only share an edge count as intersecting, which matches the inclusive
        /// ContainsPoint.
        /// </summary>
        public bool IntersectsWith(ZenmevelRectangle Rect) {
            if (Rect.X > Right) return false;
            if (Rect.Right < X) return false;
            if (Rect.Y > Bottom) return false;
            if (Rect.Bottom < Y) return false;
            return true;
        }
        public override string ToString() {
            // Prints the top-left and bottom-right corners; for example, X=1, Y=2, Width=10,
            // Height=20 gives {(1,2),(11,22)}.
            return "{(" + X + "," + Y + "),(" + (X + Width) + "," + (Y + Height) + ")}";
        }
    }
}
