/*
 * Holds the integer settings that FillListWithPointsForAdvancedArcLayout and its double-based twin
 * read to lay units out in concentric arc rings. The static constructor fills Default with four
 * rings over a full 360-degree arc. It then makes Last a separate copy, so changing Last's fields
 * leaves Default untouched. Outside code can create a new set only by copying an existing one.
 */
using System.Windows.Forms;

namespace AIWar
{
    public class ArcPlacementParameterSet
    {
        public int RingCount;
        public int InnerRadius;
        public int RingsPerDivision;
        public int LengthBetweenDivisions;
        public int LengthBetweenSegments;
        public int UnitRadius;
        public int ArcAngleInDegrees;
        public int RotationInDegrees;

        public static readonly ArcPlacementParameterSet Default;
        /// <summary>
        /// Readonly fixes only the reference; Last's fields stay writable and start equal to
        /// Default's.
        /// </summary>
        public static readonly ArcPlacementParameterSet Last;

        public ArcPlacementParameterSet( ArcPlacementParameterSet ObjectToCopy )
        {
            RingCount = ObjectToCopy.RingCount;
            InnerRadius = ObjectToCopy.InnerRadius;
            RingsPerDivision = ObjectToCopy.RingsPerDivision;
            LengthBetweenDivisions = ObjectToCopy.LengthBetweenDivisions;
            LengthBetweenSegments = ObjectToCopy.LengthBetweenSegments;
            UnitRadius = ObjectToCopy.UnitRadius;
            ArcAngleInDegrees = ObjectToCopy.ArcAngleInDegrees;
            RotationInDegrees = ObjectToCopy.RotationInDegrees;
        }

        private ArcPlacementParameterSet()
        {
        }

        static ArcPlacementParameterSet()
        {
            Default = new ArcPlacementParameterSet();

            Default.RingCount = 4;
            Default.InnerRadius = 0;
            Default.RingsPerDivision = 1;
            Default.LengthBetweenDivisions = 0;
            Default.LengthBetweenSegments = 0;
            Default.ArcAngleInDegrees = 360;
            Default.RotationInDegrees = 0;
            Default.UnitRadius = 0;

            Last = new ArcPlacementParameterSet(Default);
        }
    }
}
