/*
 * Hold the tuning values for rectangle and arc formations that ShapeMoveFunctions turns into point
 * offsets. Each class builds a Default in its static constructor and a Last that starts as a
 * separate copy of Default, so Last can be changed without touching Default.
 */
using Ionic.Zip;


public class RectanglePlacementParameterSet {
    public int UnitsAlongXAxis;
    public int UnitsAlongYAxis;
    public int UnitsPerDivisionAlongXAxis;
    public int UnitsPerDivisionAlongYAxis;
    public int LengthBetweenDivisionsOnXAxis;
    public int LengthBetweenDivisionsOnYAxis;
    public int RotationInDegrees;
    public int UnitRadius;

    /// <summary>
    /// The references are readonly but the fields are public and writable, so changes made to
    /// Default reach every copy taken from it afterwards.
    /// </summary>
    public static readonly RectanglePlacementParameterSet Default;
    public static readonly RectanglePlacementParameterSet Last;
    /// <summary>
    /// Copies every field one by one, so the new set shares nothing with ObjectToCopy.
    /// </summary>
    public RectanglePlacementParameterSet(RectanglePlacementParameterSet ObjectToCopy) {
        this.UnitsAlongXAxis = ObjectToCopy.UnitsAlongXAxis;
        this.UnitsAlongYAxis = ObjectToCopy.UnitsAlongYAxis;
        this.UnitsPerDivisionAlongXAxis = ObjectToCopy.UnitsPerDivisionAlongXAxis;
        this.UnitsPerDivisionAlongYAxis = ObjectToCopy.UnitsPerDivisionAlongYAxis;
        this.LengthBetweenDivisionsOnXAxis = ObjectToCopy.LengthBetweenDivisionsOnXAxis;
        this.LengthBetweenDivisionsOnYAxis = ObjectToCopy.LengthBetweenDivisionsOnYAxis;
        this.RotationInDegrees = ObjectToCopy.RotationInDegrees;
        this.UnitRadius = ObjectToCopy.UnitRadius;
    }
    /// <summary>
    /// Private, so outside code gets an instance only by copying an existing set.
    /// </summary>
    private RectanglePlacementParameterSet() { }
    static RectanglePlacementParameterSet() {
        Default = new RectanglePlacementParameterSet();
        Default.UnitsAlongXAxis = 3;
        Default.UnitsAlongYAxis = 3;
        // The UnitsPerDivision values are divisors in the rectangle layout and must stay nonzero;
        // the default of 1 puts a division gap, here 0, after every unit.
        Default.UnitsPerDivisionAlongXAxis = 1;
        Default.UnitsPerDivisionAlongYAxis = 1;
        Default.LengthBetweenDivisionsOnXAxis = 0;
        Default.LengthBetweenDivisionsOnYAxis = 0;
        Default.RotationInDegrees = 0;
        Default.UnitRadius = 0;
        Last = new RectanglePlacementParameterSet(Default);
    }
}

public class ArcPlacementParameterSet {
    public int RingCount;
    public int InnerRadius;
    public int RingsPerDivision;
    public int LengthBetweenDivisions;
    public int LengthBetweenSegments;
    public int UnitRadius;
    public int ArcAngleInDegrees;
    public int RotationInDegrees;

    public static readonly ArcPlacementParameterSet Default;
    public static readonly ArcPlacementParameterSet Last;
    public ArcPlacementParameterSet(ArcPlacementParameterSet ObjectToCopy) {
        this.RingCount = ObjectToCopy.RingCount;
        this.InnerRadius = ObjectToCopy.InnerRadius;
        this.RingsPerDivision = ObjectToCopy.RingsPerDivision;
        this.LengthBetweenDivisions = ObjectToCopy.LengthBetweenDivisions;
        this.LengthBetweenSegments = ObjectToCopy.LengthBetweenSegments;
        this.UnitRadius = ObjectToCopy.UnitRadius;
        this.ArcAngleInDegrees = ObjectToCopy.ArcAngleInDegrees;
        this.RotationInDegrees = ObjectToCopy.RotationInDegrees;
    }
    private ArcPlacementParameterSet() { }
    static ArcPlacementParameterSet() {
        Default = new ArcPlacementParameterSet();
        Default.RingCount = 4;
        Default.InnerRadius = 0;
        // RingsPerDivision divides the ring index in the arc layout and must stay nonzero.
        Default.RingsPerDivision = 1;
        Default.LengthBetweenDivisions = 0;
        Default.LengthBetweenSegments = 0;
        // A 360-degree arc makes the four default rings full circles.
        Default.ArcAngleInDegrees = 360;
        Default.RotationInDegrees = 0;
        Default.UnitRadius = 0;
        Last = new ArcPlacementParameterSet(Default);
    }
}
