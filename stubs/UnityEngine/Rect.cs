// Stand-in for the Unity engine (not the engine itself): see the README's section on stubs/.
// Rect: a rectangle from its top-left corner (x, y) and its size, y growing downward as on the GUI.
namespace UnityEngine
{
    public struct Rect
    {
        private float m_x;
        private float m_y;
        private float m_width;
        private float m_height;

        public Rect(float x, float y, float width, float height)
        {
            this.m_x = x;
            this.m_y = y;
            this.m_width = width;
            this.m_height = height;
        }

        public float x { get { return m_x; } set { m_x = value; } }
        public float y { get { return m_y; } set { m_y = value; } }
        public float width { get { return m_width; } set { m_width = value; } }
        public float height { get { return m_height; } set { m_height = value; } }

        /// <summary>Setting the left edge keeps the right edge where it was.</summary>
        public float xMin
        {
            get { return m_x; }
            set { float oldMax = xMax; m_x = value; m_width = oldMax - m_x; }
        }

        /// <summary>Setting the top edge keeps the bottom edge where it was.</summary>
        public float yMin
        {
            get { return m_y; }
            set { float oldMax = yMax; m_y = value; m_height = oldMax - m_y; }
        }

        /// <summary>Setting the right edge keeps the left edge and changes the width.</summary>
        public float xMax
        {
            get { return m_x + m_width; }
            set { m_width = value - m_x; }
        }

        /// <summary>Setting the bottom edge keeps the top edge and changes the height.</summary>
        public float yMax
        {
            get { return m_y + m_height; }
            set { m_height = value - m_y; }
        }

        /// <summary>
        /// True when the point lies inside: left and top edges included, right and bottom edges excluded.
        /// </summary>
        public bool Contains(Vector2 point)
        {
            return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
        }

        public bool Contains(Vector3 point)
        {
            return Contains(new Vector2(point.x, point.y));
        }

        public static bool operator ==(Rect a, Rect b)
        {
            return a.m_x == b.m_x && a.m_y == b.m_y && a.m_width == b.m_width && a.m_height == b.m_height;
        }

        public static bool operator !=(Rect a, Rect b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Rect && this == (Rect)other;
        }

        public override int GetHashCode()
        {
            return m_x.GetHashCode() ^ (m_y.GetHashCode() << 2) ^ (m_width.GetHashCode() >> 2) ^ (m_height.GetHashCode() << 4);
        }

        public override string ToString()
        {
            return "(x:" + m_x + ", y:" + m_y + ", width:" + m_width + ", height:" + m_height + ")";
        }
    }
}
