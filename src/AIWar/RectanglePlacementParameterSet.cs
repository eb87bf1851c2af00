/*
 * Holds the integer settings that FillListWithPointsForAdvancedRectangleLayout reads to build a
 * rotated grid of unit positions. The static constructor fills Default with a 3 by 3 grid, one
 * unit per division, no extra spacing and no rotation. It then makes Last an independent copy, so
 * edits to Last do not reach Default. The private constructor leaves the copy constructor as the
 * only way for outside code to make a new set.
 */
using System.Windows.Forms;

namespace AIWar
{
    public class RectanglePlacementParameterSet
    {
        public int UnitsAlongXAxis;
        public int UnitsAlongYAxis;
        /// <summary>
        /// The layout divides by this value to count division gaps, so it must not be zero; the
        /// same holds for the Y-axis field below.
        /// </summary>
        public int UnitsPerDivisionAlongXAxis;
        public int UnitsPerDivisionAlongYAxis;
        public int LengthBetweenDivisionsOnXAxis;
        public int LengthBetweenDivisionsOnYAxis;
        public int RotationInDegrees;
        public int UnitRadius;

        public static readonly RectanglePlacementParameterSet Default;
        public static readonly RectanglePlacementParameterSet Last;

        public RectanglePlacementParameterSet( RectanglePlacementParameterSet ObjectToCopy )
        {
            UnitsAlongXAxis = ObjectToCopy.UnitsAlongXAxis;
            UnitsAlongYAxis = ObjectToCopy.UnitsAlongYAxis;
            UnitsPerDivisionAlongXAxis = ObjectToCopy.UnitsPerDivisionAlongXAxis;
            UnitsPerDivisionAlongYAxis = ObjectToCopy.UnitsPerDivisionAlongYAxis;
            LengthBetweenDivisionsOnXAxis = ObjectToCopy.LengthBetweenDivisionsOnXAxis;
            LengthBetweenDivisionsOnYAxis = ObjectToCopy.LengthBetweenDivisionsOnYAxis;
            RotationInDegrees = ObjectToCopy.RotationInDegrees;
            UnitRadius = ObjectToCopy.UnitRadius;
        }

        private RectanglePlacementParameterSet()
        {
        }

        static RectanglePlacementParameterSet()
        {
            Default = new RectanglePlacementParameterSet();

            Default.UnitsAlongXAxis = 3;
            Default.UnitsAlongYAxis = 3;
            Default.UnitsPerDivisionAlongXAxis = 1;
            Default.UnitsPerDivisionAlongYAxis = 1;
            Default.LengthBetweenDivisionsOnXAxis = 0;
            Default.LengthBetweenDivisionsOnYAxis = 0;
            Default.RotationInDegrees = 0;
            Default.UnitRadius = 0;

            Last = new RectanglePlacementParameterSet(Default);
        }
    }
}
