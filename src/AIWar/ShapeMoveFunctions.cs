/*
 * Builds lists of 2D offset points for placing units in shapes: rings, concentric rings grown
 * outward or inward, square grids, rotated rectangles with division gaps, and multi-ring arcs.
 * Each method appends to a caller-owned list instead of returning one. The ring methods count and
 * prune against whatever the list already holds, so earlier entries change how many points are
 * added and where. Both concentric fills hand each ring to FillListWithPointsOnCircle, and the
 * static constructor uses the outward fill once to precompute WormholeExitOffsets.
 */
using System;
using System.Collections.Generic;

namespace AIWar
{
    public static class ShapeMoveFunctions
    {
        /// <summary>
        /// Offsets around (0,0): the origin first, then full rings every 180 units (three times the
        /// point radius of 60), unpruned, filled toward a count of 4000.
        /// </summary>
        public static readonly ZenmevelPoint[] WormholeExitOffsets;
        static ShapeMoveFunctions()
        {
            List<ZenmevelPoint> pointList = new List<ZenmevelPoint>();
            ShapeMoveFunctions.FillListWithPointsInCircleFromOrigin(pointList, Mat.ZeroPoint, Mat.Zero, (FInt)360, (FInt)60, 4000, true, false);
            WormholeExitOffsets = pointList.ToArray();
        }







        /// <summary>
        /// Fills a ring of points around Origin at the given Radius, spaced by the size of the points,
        /// adding at most maximumPointsRequired points.
        /// * Central Degree is where the ring is oriented, in degrees
        /// * DegreesOfArc indicates how big the arc of the resulting circle is
        /// </summary>
        public static void FillListWithPointsOnCircle( List<ZenmevelPoint> listToFill, ZenmevelPoint Origin, int Radius, FInt CentralDegreeOfArc, FInt DegreesOfArc, FInt RadiusOfPoints, int maximumPointsRequired, bool PruneDuplicates )
        {
            // Capacity is circumference over the point diameter (RadiusOfPoints scaled by
            // FromParts(2, 250)), capped by maximumPointsRequired; the capped count sets the
            // angular step, so points spread over the whole arc.
            FInt circumference = Mat.PI * Radius * 2;
            FInt diameterOfPoints = (RadiusOfPoints * FInt.FromParts(2, 250));
            FInt maximumPossibleNumberOfPoints = circumference / diameterOfPoints;
            int minDistance = diameterOfPoints.IntValue;
            if (maximumPossibleNumberOfPoints.ToInt() > maximumPointsRequired)
                maximumPossibleNumberOfPoints = (FInt)maximumPointsRequired;
            int pointCount;
            FInt arcUnit = DegreesOfArc / maximumPossibleNumberOfPoints;
            FInt radsInThisPoint;
            FInt radiusFInt = (FInt)Radius;
            // Starts half the arc before the central degree; since the step is arc divided by
            // count, a 360-degree ring stops one step short of its start, so the first and last
            // points do not coincide.
            FInt limit = CentralDegreeOfArc - ( DegreesOfArc / 2 );//note that this is in DEGREES
            ZenmevelPoint mod;
            // The count is an FInt and may be fractional, so the loop runs to its ceiling: 6.3
            // yields seven points.
            for (pointCount = 0; pointCount < maximumPossibleNumberOfPoints; pointCount++)
            {
                radsInThisPoint = limit + (arcUnit * (FInt)pointCount);
                mod = Mat.GetPointFromCircleCenter(Origin, radiusFInt, radsInThisPoint);
                if (PruneDuplicates)
                {
                    bool duplicate = false;
                    // Checks against every point already in the list, including earlier rings and
                    // calls; a skipped point is not replaced, so the ring can come up short.
                    foreach (ZenmevelPoint ap in listToFill)
                    {
                        if (Mat.ApproxDistanceBetweenPointsFast(ap, mod, minDistance) < minDistance)
                        {
                            duplicate = true;
                            break;
                        }
                    }
                    if (duplicate)
                        continue;
                }
                listToFill.Add(mod);
            }
        }
        /// <summary>
        /// As with FillListWithPointsOnCircle, this may add fewer points than were requested,
        /// and stops as soon as a ring adds no new points
        /// </summary>
        public static void FillListWithPointsInCircleFromOrigin(List<ZenmevelPoint> listToFill, ZenmevelPoint Origin, FInt CentralDegreeOfArc, FInt DegreesOfArc, FInt RadiusOfPoints, int ExactPointsRequired, bool OmitOrigin, bool PruneDuplicates)
        {
            // Points already in the list count toward ExactPointsRequired; both counts are taken
            // before the origin is added, so the origin is subtracted along with the first ring's
            // points.
            int pointsRequired = ExactPointsRequired - listToFill.Count;
            int oldListToCullCount = listToFill.Count;
            FInt radiusAdjustment = RadiusOfPoints * 3;

            if ( !OmitOrigin )
                listToFill.Add(Origin);//start with the smallest circle
            FInt circleRadius = radiusAdjustment;
            while (pointsRequired > 0)
            {
                FillListWithPointsOnCircle(listToFill, Origin, circleRadius.ToInt(), CentralDegreeOfArc, DegreesOfArc, RadiusOfPoints, pointsRequired, PruneDuplicates);
                // A ring that adds nothing ends the fill, even if larger rings would have room; an
                // added origin makes the count grow on the first pass, so this exit can fire only
                // from the second ring on.
                if ((oldListToCullCount >= listToFill.Count))
                    return;

                pointsRequired -= (listToFill.Count - oldListToCullCount);//adjust by amount last time
                oldListToCullCount = listToFill.Count;

                // Rings step outward by three point radii: 180, 360, 540 for RadiusOfPoints 60.
                circleRadius += radiusAdjustment;
            }
        }
        /// <summary>
        /// As with FillListWithPointsOnCircle, this may add fewer points than were requested
        /// </summary>
        public static void FillListWithPointsInCircleFromOuterEdge(List<ZenmevelPoint> listToFill, ZenmevelPoint Origin, int Radius, FInt CentralDegreeOfArc, FInt DegreesOfArc, FInt RadiusOfPoints, int ExactPointsRequired)
        {
            // Starts at Radius and shrinks by three point radii per pass, always pruning; Radius
            // 1000 with RadiusOfPoints 60 gives rings at 1000, 820, 640, 460, 280 and 100. An
            // empty ring does not stop the loop.
            int pointsRequired = ExactPointsRequired - listToFill.Count;
            int oldListToCullCount = listToFill.Count;
            FInt radiusAdjustment = RadiusOfPoints * 3;
            FInt circleRadius = (FInt)Radius;
            while (pointsRequired > 0 && circleRadius >= 1)
            {
                FillListWithPointsOnCircle(listToFill, Origin, circleRadius.ToInt(), CentralDegreeOfArc, DegreesOfArc, RadiusOfPoints, pointsRequired, true);
                pointsRequired -= (listToFill.Count - oldListToCullCount);//adjust by amount last time
                oldListToCullCount = listToFill.Count;
                circleRadius -= radiusAdjustment;
            }
        }
        /// <summary>
        /// Unlike FillListWithPointsOnCircle and FillListWithPointsInCircleFromOrigin, this function may create more points than were requested,
        /// since it always fills a whole square grid
        /// </summary>
        public static void FillListWithPointsInSquare(List<ZenmevelPoint> listToFill, ZenmevelPoint Center, int ExactPointsRequired, int NecessaryDistanceBetweenPoints)
        {
            //obviously this isn't going to be an exact square as a result.  it'll be as close as we can get it tho.
            //it's rounded up because it's better to be 1 bigger than 1 smaller...
            int widthAndHeight = (int)Mat.Sqrt((FInt)ExactPointsRequired) + 1;
            // Each side holds the square root cast to int plus one points, so 9 points whose root
            // casts to 3 give a 4 by 4 grid of 16; the extent is side times spacing.
            int totalWidthAndHeight = widthAndHeight * NecessaryDistanceBetweenPoints;
            int offset;
            // Offset is half the extent, rounded up when odd: 4 per side at spacing 50 gives
            // extent 200 and offset 100, so columns sit at -100, -50, 0 and 50 from Center.
            if (totalWidthAndHeight % 2 == 1)
                offset = (totalWidthAndHeight / 2) + 1;
            else
                offset = (totalWidthAndHeight / 2);
            ZenmevelPoint start = ZenmevelPoint.Create(Center.X - offset, Center.Y - offset);
            int x, y;
            for (int ax = 0; ax < widthAndHeight; ax++)
            {
                x = ax * NecessaryDistanceBetweenPoints;
                for (int ay = 0; ay < widthAndHeight; ay++)
                {
                    y = ay * NecessaryDistanceBetweenPoints;
                    listToFill.Add(ZenmevelPoint.Create(start.X + x, start.Y + y));
                }
            }
        }
        /// <summary>
        /// Lays out UnitsAlongXAxis by UnitsAlongYAxis points centered on (0,0), two unit radii
        /// apart plus a gap after each division, then rotates every point.
        /// </summary>
        public static void FillListWithPointsForAdvancedRectangleLayout( RectanglePlacementParameterSet ParameterSet, List<ZenmevelPoint> ListToFill )
        {
            FInt xOffsetX, xOffsetY; //for the bounding box math
            FInt[] rotArr = new FInt[2];
            FInt[] rotArrTwo = new FInt[2];

            int x, y;
            FInt rawX, rawY;

            FInt nAngle = (FInt)ParameterSet.RotationInDegrees;

            // Half the unrotated width: for the default 3 by 3 with UnitRadius 10 and no gaps, (2
            // * 2 * 10) / 2 = 20, so columns become -20, 0 and 20.
            xOffsetX = ((FInt)((ParameterSet.UnitsAlongXAxis - 1) * 2 * ParameterSet.UnitRadius) + (FInt)ParameterSet.LengthBetweenDivisionsOnXAxis * ((FInt)(ParameterSet.UnitsAlongXAxis - 1) / (FInt)ParameterSet.UnitsPerDivisionAlongXAxis)) / (FInt)2;
            xOffsetY = ((FInt)((ParameterSet.UnitsAlongYAxis - 1) * 2 * ParameterSet.UnitRadius) + (FInt)ParameterSet.LengthBetweenDivisionsOnYAxis * ((FInt)(ParameterSet.UnitsAlongYAxis - 1) / (FInt)ParameterSet.UnitsPerDivisionAlongYAxis)) / (FInt)2;

            // rotArr and rotArrTwo are rotation-matrix columns, giving x' = cos * x + sin * y and
            // y' = -sin * x + cos * y.
            rotArr[0] = Mat.Cos(nAngle);
            rotArr[1] = Mat.Zero - Mat.Sin(nAngle);
            rotArrTwo[0] = Mat.Zero - rotArr[1];
            rotArrTwo[1] = rotArr[0];
            for (y = 0; y < ParameterSet.UnitsAlongYAxis; y++)
            {
                // Integer division counts gaps before this row: with 2 units per division, rows 0
                // and 1 get none, rows 2 and 3 get one.
                rawY = (y * 2 * ParameterSet.UnitRadius + ParameterSet.LengthBetweenDivisionsOnYAxis * (y / ParameterSet.UnitsPerDivisionAlongYAxis)) - xOffsetY;

                for (x = 0; x < ParameterSet.UnitsAlongXAxis; x++)
                {
                    rawX = (x * 2 * ParameterSet.UnitRadius + ParameterSet.LengthBetweenDivisionsOnXAxis * (x / ParameterSet.UnitsPerDivisionAlongXAxis)) - xOffsetX;

                    ListToFill.Add(ZenmevelPoint.Create(
                         (int)( ( rotArr[0] * rawX ) + ( rotArrTwo[0] * rawY ) ),
                         (int)( ( rotArr[1] * rawX ) + ( rotArrTwo[1] * rawY ) ) ));
                }
            }
          }
        /// <summary>
        /// Builds concentric rings over ArcAngleInDegrees centered on RotationInDegrees, spacing
        /// points by unit size plus LengthBetweenSegments, as offsets around (0,0).
        /// </summary>
        public static void FillListWithPointsForAdvancedArcLayout(ArcPlacementParameterSet ParameterSet, List<ZenmevelPoint> ListToFill)
        {
            FInt currentRing, currentRadius, angleStart, numberOfPoints, currentPointI, currentRadians;
          
            FInt innerRadius = (FInt)ParameterSet.InnerRadius;
            FInt unitRadius = (FInt)ParameterSet.UnitRadius * FInt.FromParts(1, 500);
            FInt lengthBetweenDivisions = (FInt)ParameterSet.LengthBetweenDivisions;
            FInt ringsPerDivision = (FInt)ParameterSet.RingsPerDivision;
            FInt arcAngleInRadians = (FInt)ParameterSet.ArcAngleInDegrees * (Mat.PI / (FInt)180);
            FInt lengthBetweenSegments = (FInt)ParameterSet.LengthBetweenSegments;
            FInt rotationInDegrees = (FInt)ParameterSet.RotationInDegrees;

            // sin(pi/4) is about 0.707, so the first ring lies about 1.41 scaled unit radii beyond
            // InnerRadius, 14.1 for a scaled radius of 10.
            FInt mathStatic = Mat.Sin(Mat.QuarterPIF);
            
            for (currentRing = Mat.Zero; currentRing < ParameterSet.RingCount; currentRing += Mat.One)
            {
                // Each ring adds two unit radii; ring / ringsPerDivision is unfloored FInt
                // division, so ring 1 with two rings per division already adds half of
                // LengthBetweenDivisions.
                currentRadius = innerRadius + (unitRadius / mathStatic) + (unitRadius * (2 * currentRing)) + (lengthBetweenDivisions * (currentRing / ringsPerDivision));

                // Asin(unitRadius / currentRadius) is the half-angle one unit spans, so the first
                // unit's edge, not its center, meets the arc start.
                angleStart = rotationInDegrees * (Mat.PI / (FInt)180) - (arcAngleInRadians / 2) + Mat.Asin(unitRadius / currentRadius);

                // A chord of 2 * unitRadius + lengthBetweenSegments spans 2 * Asin(chord / (2 *
                // radius)), so this divides the arc by that angle; a fractional result runs the
                // loop to its ceiling, spaced arc / count apart.
                numberOfPoints = (FInt)((arcAngleInRadians / 2 / (FInt)Mat.Asin((2 * unitRadius + lengthBetweenSegments) / (2 * currentRadius))));

                for (currentPointI = Mat.Zero; currentPointI < numberOfPoints; currentPointI += Mat.One)
                {
                    currentRadians = (angleStart + (arcAngleInRadians * currentPointI / numberOfPoints));

                    ListToFill.Add(ZenmevelPoint.Create((int)(currentRadius * Mat.Cos(currentRadians)), (int)((Mat.Zero - currentRadius) * Mat.Sin(currentRadians))));
                }
            }
        }

        /// <summary>
        /// This version uses double instead of FInt.
        /// Use the FInt one in the simulation; this one is only meant for display.
        /// </summary>
        public static void FillListWithPointsForAdvancedArcLayout_IfYouUseThisInTheSimulationYouWillBeShot(ArcPlacementParameterSet ParameterSet, List<ZenmevelPoint> ListToFill)
        {
            // Same ring math in doubles, but the unit radius is not scaled by FromParts(1, 500)
            // and the count is truncated to int.
            double currentRing, currentRadius, angleStart, currentPointI, currentRadians;
            int numberOfPoints, t;

            double innerRadius = (float)ParameterSet.InnerRadius;
            double unitRadius = ParameterSet.UnitRadius + 2f;//intentional fudge to make things display reliably
            double lengthBetweenDivisions = (float)ParameterSet.LengthBetweenDivisions;
            double ringsPerDivision = (float)ParameterSet.RingsPerDivision;
            double arcAngleInRadians = (float)ParameterSet.ArcAngleInDegrees * (Math.PI / 180);
            double lengthBetweenSegments = (float)ParameterSet.LengthBetweenSegments;
            double rotationInDegrees = (float)ParameterSet.RotationInDegrees;

            double mathStatic = Math.Sin(Math.PI / 4);

            for (currentRing = 0; currentRing < ParameterSet.RingCount; currentRing++)
            {
                currentRadius = innerRadius + (unitRadius / mathStatic) + (unitRadius * (2 * currentRing)) + (lengthBetweenDivisions * (currentRing / ringsPerDivision));

                angleStart = rotationInDegrees * (Math.PI / 180) - (arcAngleInRadians / 2) + Math.Asin(unitRadius / currentRadius);

                // Truncating 6.8 to 6 places six points spaced arc / 6 apart, where the FInt
                // version places seven spaced arc / 6.8.
                numberOfPoints = (int)(arcAngleInRadians / 2 / Math.Asin((2 * unitRadius + lengthBetweenSegments) / (2 * currentRadius)));

                for (t = 0; t < numberOfPoints; t++)
                {
                    currentPointI = (double)t;
                    currentRadians = (angleStart + (arcAngleInRadians * currentPointI / numberOfPoints));

                    ListToFill.Add(ZenmevelPoint.Create((int)(currentRadius * Math.Cos(currentRadians)), (int)(-currentRadius * Math.Sin(currentRadians))));
                }
            }
        }
        /// <summary>
        /// Compares every pair by exact distance, O(n^2); the point at index a is never the one
        /// removed, so earlier points survive and later close ones are dropped.
        /// </summary>
        public static void PruneCollisionsFromPointList(List<ZenmevelPoint> ListToCull, int MinimumRequiredDistanceBetweenPoints)
        {
            for (int a = 0; a < ListToCull.Count; a++)
            {
                for (int b = 0; b < ListToCull.Count; b++)
                {
                    if (a == b)
                        continue;//don't prune collisions if we're comparing a point to itself!

                    if (Mat.DistanceBetweenPoints(ListToCull[a], ListToCull[b]) < MinimumRequiredDistanceBetweenPoints)
                    {
                        // Removal shifts later indexes down: a steps back if the removed point
                        // preceded it, and b-- rechecks the element that slid into slot b.
                        ListToCull.RemoveAt(b);
                        if (a > b)
                           a--;

                        b--;
                        continue;
                    }
                }
            }
        }
    }
}
