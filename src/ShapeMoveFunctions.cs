/*
 * Builds lists of point offsets for placing units. It can lay out rings of evenly spaced points
 * growing out from an origin or shrinking in from an outer radius, square grids, rotated rectangle
 * grids and concentric arc layouts, and a last pass drops points that lie too close together. The
 * ring fillers call FillListWithPointsOnCircle once per ring with the number of points still
 * needed. They append to a list the caller owns, so points already in it count toward the total.
 * Most of the math uses FInt fixed-point values, and the static constructor computes
 * WormholeExitOffsets once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ionic.Zip;

public static class ShapeMoveFunctions {

    /// <summary>
    /// These are 4000 points of radius 60 spread around the origin on rings spaced 180 apart,
    /// with the origin itself left out. They are filled once by the static constructor.
    /// </summary>
    public static readonly ZenmevelPoint[] WormholeExitOffsets;
    static ShapeMoveFunctions() {

        List<ZenmevelPoint> listToFill = new List<ZenmevelPoint>();

        // Asks for a full 360-degree arc centered on zero, with points of radius 60 and 4000
        // points in all, leaving out the origin and doing no pruning.
        FillListWithPointsInCircleFromOrigin(listToFill,
                Mat.ZeroPoint,
                Mat.Zero,
                360, 60, 4000, true, false
            );

        WormholeExitOffsets = listToFill.ToArray();
    }

    public static void FillListWithPointsOnCircle(List<ZenmevelPoint> listToFill,
         ZenmevelPoint Origin,
         int Radius,
         FInt CentralDegreeOfArc,
         FInt DegreesOfArc,
         FInt RadiusOfPoints,
         int maximumPointsRequired,
         bool PruneDuplicates
    ) {
        // The point count is how many padded point diameters fit around the circle; with Radius
        // 180 and RadiusOfPoints 60, the circumference is about 1131, the diameter 135 and the
        // count about 8.38, so the loop below runs i from 0 to 8 for nine points.
        FInt circumference = Mat.PI * Radius * 2;
        FInt diameter = RadiusOfPoints * FInt.FromParts(2, 250); //2.250 instead of 2 to make sure we don't encounter floating point rounding weirdness that leaves gaps'
        FInt numberOfPointsRequiredBasedOnCircumferenceAndDiameterToLimitOverlap = circumference / diameter;
        int approxPointDiameterForPruning = diameter.IntValue;

        //tweak the values
        if (numberOfPointsRequiredBasedOnCircumferenceAndDiameterToLimitOverlap.ToInt() > maximumPointsRequired) {
            //there are more than we want! Don't bother with this formula, just set it up manually
            numberOfPointsRequiredBasedOnCircumferenceAndDiameterToLimitOverlap = maximumPointsRequired;
        }
        
        // Spreads the points evenly over the arc; in the example above, 360 / 8.38 gives about 43
        // degrees each.
        FInt degreesPerPoint = DegreesOfArc / numberOfPointsRequiredBasedOnCircumferenceAndDiameterToLimitOverlap;

        //do the for loop
        int i;
        FInt degree;
        FInt actualRadius = Radius;
        ZenmevelPoint result;
        bool IsTooCloseToAnotherPoint;
        // Points start at one end of the arc, half the arc before its central degree, so a
        // 360-degree arc centered on zero starts at -180.
        FInt firstDegree = CentralDegreeOfArc - DegreesOfArc / 2;
        for (i = 0; i < numberOfPointsRequiredBasedOnCircumferenceAndDiameterToLimitOverlap;i++) {
            degree = firstDegree + degreesPerPoint * i;

            result = Mat.GetPointFromCircleCenter(Origin, actualRadius, degree);
            if (PruneDuplicates) {
            IsTooCloseToAnotherPoint = false;
                // Each new point is checked against every point already in the list, including
                // those from earlier calls, and is skipped if it is closer than the padded
                // diameter; skipped points still use up loop iterations, so fewer than
                // maximumPointsRequired may be added.
                foreach (ZenmevelPoint otherCandidate in listToFill) {
                    if (Mat.ApproxDistanceBetweenPointsFast(otherCandidate, result, approxPointDiameterForPruning) < approxPointDiameterForPruning) {
                        IsTooCloseToAnotherPoint = true;
                        break;
                    }
                }
                if (IsTooCloseToAnotherPoint)
                    continue;
            }
            listToFill.Add(result);
        }
    }

    public static void FillListWithPointsInCircleFromOrigin(List<ZenmevelPoint> listToFill,
        ZenmevelPoint Origin,
        FInt CentralDegreeOfArc,
        FInt DegreesOfArc,
        FInt RadiusOfPoints,
        int ExactPointsRequired,
        bool OmitOrigin,
        bool PruneDuplicates
    ) {
        // Both counts are taken before the origin is added, so the first ring's subtraction also
        // counts the origin toward ExactPointsRequired.
        int stillNeeded = ExactPointsRequired - listToFill.Count;
        int lastNumberOfItemsInList = listToFill.Count;

        // Rings are spaced three point radii apart, and the first ring sits one spacing out from
        // the origin.
        FInt radiusIncrement = RadiusOfPoints*3;
        if (!OmitOrigin)
            listToFill.Add(Origin);

        FInt currentRadius = radiusIncrement;

        while (stillNeeded>0) {
            // Passing stillNeeded as the cap means the last ring only partly fills when few points
            // remain, so the total comes out at ExactPointsRequired.
            FillListWithPointsOnCircle(listToFill, Origin, currentRadius.ToInt(), CentralDegreeOfArc, DegreesOfArc, RadiusOfPoints, stillNeeded, PruneDuplicates);
            // When this happens, the list ends up with fewer points than requested.
            if (lastNumberOfItemsInList >= listToFill.Count)
	            break; //don't allow infinite loop if nothing was added
            stillNeeded -= listToFill.Count - lastNumberOfItemsInList;
            lastNumberOfItemsInList = listToFill.Count;
            currentRadius += radiusIncrement;
        }
    }

    public static void FillListWithPointsInCircleFromOuterEdge(List<ZenmevelPoint> listToFill,
        ZenmevelPoint Origin,
        int Radius,
        FInt CentralDegreeOfArc,
        FInt DegreesOfArc,
        FInt RadiusOfPoints,
        int ExactPointsRequired
    ) {
        int stillNeeded = ExactPointsRequired - listToFill.Count;
        int lastNumberOfItemsInList = listToFill.Count;

        FInt radiusIncrement = RadiusOfPoints * 3;

        FInt currentRadius = Radius;

        // Works inward from Radius with pruning always on, and stops once the radius drops below 1
        // even if points are still needed.
        while (stillNeeded > 0 && currentRadius>=1) {
            FillListWithPointsOnCircle(listToFill, Origin, currentRadius.ToInt(), CentralDegreeOfArc, DegreesOfArc, RadiusOfPoints, stillNeeded, true);
            stillNeeded -= listToFill.Count - lastNumberOfItemsInList;
            lastNumberOfItemsInList = listToFill.Count;
            currentRadius -= radiusIncrement;
        }
    }

    public static void FillListWithPointsInSquare(List<ZenmevelPoint> listToFill,
        ZenmevelPoint Center,
        int ExactPointsRequired,
        int NecessaryDistanceBetweenPoints
    ) {
        // Each side gets the integer square root plus one points, so the grid holds at least
        // ExactPointsRequired points and usually more; a request for 10 gives 4 per side and 16
        // points.
        int numberOfPoints = (int)Mat.Sqrt((FInt)ExactPointsRequired)+1;
        int lengthOfEachSide = numberOfPoints * NecessaryDistanceBetweenPoints;
        int halfLengthOfEachSide;
        if (lengthOfEachSide % 2 == 1) {
            //add one so that it will take the divide into account
            halfLengthOfEachSide = (lengthOfEachSide/2) + 1;
        } else {
            halfLengthOfEachSide = (lengthOfEachSide / 2);
        }

        // With 4 per side and spacing 100, the side is 400 and the corner sits 200 left of and
        // above Center, giving offsets of 0, 100, 200 and 300 from it on each axis.
        ZenmevelPoint TopLeftCorner = ZenmevelPoint.Create(Center.X-halfLengthOfEachSide, Center.Y-halfLengthOfEachSide);

        int i, ii;
        for (i=0; i < numberOfPoints; i++) {
            ii = i* NecessaryDistanceBetweenPoints;
            for (int j = 0; j < numberOfPoints; j++) {
                int jj = j * NecessaryDistanceBetweenPoints;

                listToFill.Add(ZenmevelPoint.Create(TopLeftCorner.X + ii, TopLeftCorner.Y + jj));

            }

        }

        //long loop, but all it does is fill each side with points that meet the necessary distance, making sure
        //we get our x by x rectangle of points

    }

    public static void FillListWithPointsForAdvancedRectangleLayout(RectanglePlacementParameterSet ParameterSet, List<ZenmevelPoint> ListToFill) {
        FInt cellWidth, cellHeight;
        FInt[] xaxis = new FInt[2];
        FInt[] yaxis = new FInt[2];

        FInt rotation = (FInt)ParameterSet.RotationInDegrees;
        // cellWidth and cellHeight are half the grid's extent and are used to center it: the unit
        // spacings plus the gaps scaled by units per division, halved. With 3 units along X,
        // UnitRadius 10, one unit per division and no gap, cellWidth is 20 and the X positions
        // come out at -20, 0 and 20.
        cellWidth = (((FInt)((ParameterSet.UnitsAlongXAxis - 1) * 2 * ParameterSet.UnitRadius)) + (((FInt)ParameterSet.LengthBetweenDivisionsOnXAxis)*((FInt)(ParameterSet.UnitsAlongXAxis - 1) / (FInt)ParameterSet.UnitsPerDivisionAlongXAxis))) / ((FInt)2);
        cellHeight = (((FInt)((ParameterSet.UnitsAlongYAxis - 1) * 2 * ParameterSet.UnitRadius)) + (((FInt)ParameterSet.LengthBetweenDivisionsOnYAxis)*((FInt)(ParameterSet.UnitsAlongYAxis - 1) / (FInt)ParameterSet.UnitsPerDivisionAlongYAxis))) / ((FInt)2);

        // xaxis and yaxis form a rotation matrix, so each point becomes (cos·x + sin·y, -sin·x +
        // cos·y) for the given rotation.
        xaxis[0] = Mat.Cos(rotation);
        xaxis[1] = (Mat.Zero - Mat.Sin(rotation));
        yaxis[0] = (Mat.Zero - xaxis[1]);
        yaxis[1] = xaxis[0];


        FInt baseX, baseY;
        int i, j;
        //base is center of cell. Skip calculating averaging of active cells.
        for (j = 0; j < ParameterSet.UnitsAlongYAxis; j++) {
            // Integer division counts the whole divisions before a unit: with two units per
            // division, rows 0 and 1 get no gap and rows 2 and 3 get one.
            baseY = (j * 2 * ParameterSet.UnitRadius) + (ParameterSet.LengthBetweenDivisionsOnYAxis*(j / ParameterSet.UnitsPerDivisionAlongYAxis)) - cellHeight;
            for (i = 0; i < ParameterSet.UnitsAlongXAxis; i++) {
                baseX = (i * 2 * ParameterSet.UnitRadius) + (ParameterSet.LengthBetweenDivisionsOnXAxis*(i / ParameterSet.UnitsPerDivisionAlongXAxis)) - cellWidth;
                ListToFill.Add(ZenmevelPoint.Create((int)((xaxis[0] * baseX)+(yaxis[0] * baseY)), (int)((xaxis[1] * baseX)+(yaxis[1] * baseY))));
            }

        }
        
    }

    public static void FillListWithPointsForAdvancedArcLayout(ArcPlacementParameterSet ParameterSet, List<ZenmevelPoint> ListToFill) {
        FInt radiusInner, angle;
        FInt cellRadius = (FInt)ParameterSet.InnerRadius;
        FInt cellSize = ((FInt)ParameterSet.UnitRadius) * FInt.FromParts(1, 500);
        FInt cellBorder = (FInt)ParameterSet.LengthBetweenDivisions;
        FInt ringsPerBorder = (FInt)ParameterSet.RingsPerDivision;
        FInt arcInRadians = ((FInt)ParameterSet.ArcAngleInDegrees*(Mat.PI / ((FInt)180)));
        FInt segmentBorder = (FInt)ParameterSet.LengthBetweenSegments;
        FInt offset = (FInt)ParameterSet.RotationInDegrees*(Mat.PI / ((FInt)180));
        FInt ringCounter, segmentCounter;
        FInt sinQuarterPi = Mat.Sin(Mat.QuarterPIF);

        for (ringCounter = Mat.Zero; ringCounter < ParameterSet.RingCount; ringCounter += Mat.One) {
            // Each ring's radius keeps the innermost units clear of the center by cellSize over
            // sin(π/4), then adds two cellSizes per ring and one division gap for every
            // RingsPerDivision rings.
            radiusInner = (cellRadius + (cellSize / sinQuarterPi)) + (cellSize * ((ringCounter * 2))) + (cellBorder * (ringCounter / ringsPerBorder));
            // Starting asin(cellSize / radius) inside the arc's edge keeps the first unit within
            // the arc.
            angle = offset - (arcInRadians / 2) + Mat.Asin(cellSize / radiusInner);
            // segments is how many unit-sized steps fit in the arc and may be fractional. With
            // UnitRadius 10, no gaps, inner radius 0 and a 360-degree arc, ring 0 has a radius of
            // about 21.2 and about 4 segments. Ring 1 has a radius of about 51.2 and about 10.6
            // segments, which gives 11 points.
            FInt segments = (arcInRadians / 2) / Mat.Asin(((cellSize * 2) + segmentBorder) / (radiusInner * 2));
            for (segmentCounter=Mat.Zero;segmentCounter<segments;segmentCounter += Mat.One) {
                FInt currAngle = angle + ((arcInRadians * segmentCounter) / segments);
                ListToFill.Add(ZenmevelPoint.Create((int)(radiusInner * Mat.Cos(currAngle)), (int)((Mat.Zero - radiusInner) * Mat.Sin(currAngle))));
            }
        }
    }


    /// <summary>
    /// Uses the same formula in double math, but adds 2 to the unit radius instead of scaling it by
    /// 1.5 and truncates the segment count to an int, so its points differ from those of the FInt
    /// version.
    /// </summary>
    public static void FillListWithPointsForAdvancedArcLayout_IfYouUseThisInTheSimulationYouWillBeShot(ArcPlacementParameterSet ParameterSet, List<ZenmevelPoint> ListToFill) {
        double radiusInner, angle;
        double cellRadius = (float)ParameterSet.InnerRadius;
        double cellSize = ParameterSet.UnitRadius + 2f;
        double cellBorder = (float)ParameterSet.LengthBetweenDivisions;
        double ringsPerBorder = (float)ParameterSet.RingsPerDivision;
        double arcInRadians = ((float)ParameterSet.ArcAngleInDegrees * (System.Math.PI / 180));
        double segmentBorder = (float)ParameterSet.LengthBetweenSegments;
        double offset = (float)ParameterSet.RotationInDegrees * (System.Math.PI / 180);
        double ringCounter;
        int segments, segmentCounter;
        double numRings = (float)ParameterSet.RingCount;
        double sinQuarterPi = System.Math.Sin(0.7853981633974483);

        for (ringCounter = 0; ringCounter < ParameterSet.RingCount; ringCounter += 1) {
            radiusInner = (cellRadius + (cellSize / sinQuarterPi)) + (cellSize * ((ringCounter * 2))) + (cellBorder * (ringCounter / ringsPerBorder));
            angle = offset - (arcInRadians / 2) + System.Math.Asin(cellSize / radiusInner);
            segments = (int)((arcInRadians / 2) / System.Math.Asin(((cellSize * 2) + segmentBorder) / (radiusInner * 2)));
            for (segmentCounter = 0; segmentCounter < segments; segmentCounter++) {
                double currAngle = angle + ((arcInRadians * segmentCounter) / segments);
                ListToFill.Add(ZenmevelPoint.Create((int)(radiusInner * System.Math.Cos(currAngle)), (int)((0 - radiusInner) * System.Math.Sin(currAngle))));
            }
        }
    }

    /// <summary>
    /// Takes each point in turn and removes every other point closer than the minimum distance, so
    /// the earlier survivor of a close pair is kept. Every pair is compared, so the cost grows with
    /// the square of the list length.
    /// </summary>
    public static void PruneCollisionsFromPointList(List<ZenmevelPoint> ListToCull, int MinimumRequiredDistanceBetweenPoints) {
        for (int i = 0; i < ListToCull.Count; i++) {
            for (int j = 0; j < ListToCull.Count; j++) {
                if ((i != j) && (Mat.DistanceBetweenPoints(ListToCull[i], ListToCull[j])<MinimumRequiredDistanceBetweenPoints)) {
                    ListToCull.RemoveAt(j);
                    if (i > j) {
                        //the list is shortened by 1, adjust this so we don't skip an item
                        i--;
                    }
                    // Stepping j back re-checks the item that shifted into the removed slot.
                    j--;
                }
            }
        }
    }
}
