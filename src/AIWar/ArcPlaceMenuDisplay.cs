/*
 * Provides a context-menu panel for laying out many copies of one unit type on a circular arc. The
 * player first picks a circle by clicking its centre and then a point on its rim; these clicks are
 * captured through FloatingInGameDisplay.CaptureOtherClickDelegate and stored on
 * ContextMenuWindow.Instance. Arc size, ship count and the filled option are adjusted with left
 * and right clicks, and the set-points line turns the circle into a list of offsets stored as
 * Game.Instance.ShipPlacementConstructionTemplate. Initialize must run once to create and register
 * the single Instance, and DataOfUnitBeingPlaced must be set before points are generated.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace AIWar
{
    //This class is responsible for showing a context display for building stations in certain locations. These actions only work with selected player ships/stations.
    public class ArcPlaceMenuDisplay : FloatingInGameDisplay {
        /// <summary>
        /// Arc size moves in steps of 30 degrees between MIN_DEGREES and MAX_DEGREES.
        /// </summary>
        private const int DEGREES_OF_ARC_INCREMENT = 30;
        private const int MAX_DEGREES = 360;
        private const int MIN_DEGREES = 30;
        public static ArcPlaceMenuDisplay Instance;

        /// <summary>
        /// Supplies the spacing radius and the type written into each placement. It is read without
        /// a null check when points are built.
        /// </summary>
        public ForegroundUnitType DataOfUnitBeingPlaced;

        /// <summary>
        /// These settings live on the single instance, so they persist between showings of the
        /// menu.
        /// </summary>
        private int degreesOfArc = 360;
        private int shipsToPlace = 10;
        private bool filledArc;
        private bool useExperimental;

        public static void Initialize()
        {
            Instance = new ArcPlaceMenuDisplay();
            FloatingInGameDisplay.AllDisplays.Add( Instance );
            FloatingInGameDisplay.ContextMenuDisplays.Add( Instance );
        }

        private ArcPlaceMenuDisplay()
            : base( Language.Current.GetValue( "ContextMenu_ArcPlace" ), 200, 200 ) {
        }

        /// <summary>
        /// Rebuilds the menu lines each time the menu is shown. The origin and rim point are both
        /// reset to the same point, so the set-points line refuses to act until a new circle is
        /// drawn.
        /// </summary>
        protected override void OnShow_Subclass()
        {
            ContextMenuWindow.Instance.ShouldDrawArcRadius = true;
            ContextMenuWindow.Instance.CircleOrigin = Mat.ZeroPoint;
            ContextMenuWindow.Instance.PointOnCircle = ContextMenuWindow.Instance.CircleOrigin;
            this.AddTextLine( Language.Current.GetValue( "ContextMenu_ArcPlace_DrawRadiusLength" ),
                false,
                delegate( MouseButtons Buttons )
                {
                    if ( Buttons == MouseButtons.Left )
                    {
                        ContextMenuWindow.Instance.SettingCircleOrigin = true;
                        // While installed, this delegate receives clicks and mouse events and
                        // returns true for every event, including moves and mouse-ups. They are
                        // therefore consumed until both points are set or the choice is cancelled.
                        FloatingInGameDisplay.CaptureOtherClickDelegate =
                            delegate( ZenmevelPoint CursorScreenPoint, ZenmevelPoint CursorWorldPoint, MouseButtons ClickedButtons, bool IsMouseDown, bool IsMouseUp, bool IsMouseMove )
                            {
                                if ( IsMouseDown )
                                {//User clicks are what set center position and point on circle
                                    if ( ClickedButtons == MouseButtons.Left )
                                    {
                                        // Two-step sequence: the first left press sets the centre
                                        // and arms the rim step, and the second sets the rim point
                                        // and uninstalls the delegate.
                                        if ( ContextMenuWindow.Instance.SettingCircleOrigin )
                                        {
                                            ContextMenuWindow.Instance.CircleOrigin = CursorWorldPoint;
                                            ContextMenuWindow.Instance.SettingCircleOrigin = false; //first point set
                                            ContextMenuWindow.Instance.SettingPointOnCircle = true;
                                        }
                                        else if ( ContextMenuWindow.Instance.SettingPointOnCircle )
                                        {
                                            ContextMenuWindow.Instance.PointOnCircle = CursorWorldPoint;
                                            ContextMenuWindow.Instance.SettingPointOnCircle = false; //second point set, the program should not capture clicks anymore.
                                            FloatingInGameDisplay.CaptureOtherClickDelegate = null; //stop capturing clicks.
                                        }
                                        else
                                        {//just being extra safe
                                            ContextMenuWindow.Instance.SettingCircleOrigin = false;
                                            ContextMenuWindow.Instance.SettingPointOnCircle = false;
                                            FloatingInGameDisplay.CaptureOtherClickDelegate = null;
                                        }
                                        return true;
                                    }
                                    //cancel action, return to regular context menu and stop capturing clicks.
                                    if ( ClickedButtons == MouseButtons.Right )
                                    {
                                        ContextMenuWindow.Instance.SettingCircleOrigin = false;
                                        ContextMenuWindow.Instance.SettingPointOnCircle = false;
                                        FloatingInGameDisplay.CaptureOtherClickDelegate = null;
                                        return true;
                                    }
                                }
                                return true;
                            };
                    }
                    return null;
                } );

            this.AddTextLine( Language.Current.GetValue( "ArcMove_DegreesOfArc" ) + " " + degreesOfArc, false,
                delegate( MouseButtons Buttons )
                {
                    if ( Buttons == MouseButtons.Left )
                    {
                        // Clamped after stepping, e.g. 360 + 30 stays 360 and 30 - 30 becomes 30.
                        degreesOfArc += DEGREES_OF_ARC_INCREMENT;
                        if ( degreesOfArc > MAX_DEGREES ) degreesOfArc = MAX_DEGREES;
                    }
                    else if ( Buttons == MouseButtons.Right )
                    {
                        degreesOfArc -= DEGREES_OF_ARC_INCREMENT;
                        if ( degreesOfArc < MIN_DEGREES ) degreesOfArc = MIN_DEGREES;
                    }
                    return Language.Current.GetValue( "ArcMove_DegreesOfArc" ) + " " + degreesOfArc;
                } );
            this.AddTextLine( Language.Current.GetValue( "ContextMenu_ArcPlace_ShipsToPlace" ) + " " + shipsToPlace, false,
                delegate( MouseButtons Buttons )
                {
                    if ( Buttons == MouseButtons.Left )
                    {
                        // Alt takes precedence over Ctrl when both are held. Steps are 10, 5 or 1,
                        // and the count stays within 1 to 9999.
                        if ( Game.Instance.ActiveKeyBinds[(int)KeyBind.Alt] ) shipsToPlace += 10;
                        else if ( Game.Instance.ActiveKeyBinds[(int)KeyBind.Ctrl] ) shipsToPlace += 5;
                        else shipsToPlace += 1;
                        if ( shipsToPlace > 9999 ) shipsToPlace = 9999; //there's a limit of 9999 entities in any one FG object order round.
                    }
                    else if ( Buttons == MouseButtons.Right )
                    {
                        if ( Game.Instance.ActiveKeyBinds[(int)KeyBind.Alt] ) shipsToPlace -= 10;
                        else if ( Game.Instance.ActiveKeyBinds[(int)KeyBind.Ctrl] ) shipsToPlace -= 5;
                        else shipsToPlace -= 1;
                        if ( shipsToPlace < 1 ) shipsToPlace = 1;
                    }
                    return Language.Current.GetValue( "ContextMenu_ArcPlace_ShipsToPlace" ) + " " + shipsToPlace;
                } );
            // A leading asterisk marks the filled option as on.
            this.AddTextLine( ( filledArc ? "*" : "" ) + Language.Current.GetValue( "ArcMove_FilledArc" ), false,
                delegate( MouseButtons Buttons )
                {
                    if ( Buttons == MouseButtons.Left )
                        filledArc = !filledArc;
                    return ( filledArc ? "*" : "" ) + Language.Current.GetValue( "ArcMove_FilledArc" );
                } );
            this.AddTextLine( Language.Current.GetValue( "ContextMenu_ArcPlace_SetPointsToBuildOn" ),
                false,
                delegate( MouseButtons Buttons )
                {
                    if ( Buttons == MouseButtons.Left )
                    {
                        // Needs a set centre and rim point that differ, because their distance
                        // becomes the circle radius.
                        if ( Mat.IsPointEmpty( ContextMenuWindow.Instance.CircleOrigin ) )
                            return null;
                        if ( Mat.IsPointEmpty( ContextMenuWindow.Instance.PointOnCircle ) )
                            return null;
                        if (   ContextMenuWindow.Instance.CircleOrigin.X == ContextMenuWindow.Instance.PointOnCircle.X
                            && ContextMenuWindow.Instance.CircleOrigin.Y == ContextMenuWindow.Instance.PointOnCircle.Y )
                            return null;
                        List<ZenmevelPoint> pointsToBePlaced = new List<ZenmevelPoint>();
                        int distanceToPoints = Mat.DistanceBetweenPoints( ContextMenuWindow.Instance.CircleOrigin, ContextMenuWindow.Instance.PointOnCircle );
                        // The angle from the centre to the rim point is passed to the layout
                        // functions as the arc's rotation.
                        int rotationInDegrees = Mat.AngleBetweenPointsDegrees( ContextMenuWindow.Instance.CircleOrigin, ContextMenuWindow.Instance.PointOnCircle ).IntValue;
                        int loneRadius = DataOfUnitBeingPlaced.LoneUnitRadius;
                        // The scale is one, so the spacing equals the unit type's LoneUnitRadius;
                        // for example, a radius of 40 gives a spacing of 40.
                        FInt scale = FInt.FromParts( 1, 0 );
                        FInt unitDistance = loneRadius * scale;
                        if ( useExperimental ) {
                            ArcPlacementParameterSet pset = ArcPlacementParameterSet.Last;
                            pset.ArcAngleInDegrees = this.degreesOfArc;
                            pset.InnerRadius = 0;
                            pset.LengthBetweenDivisions = 0;
                            pset.LengthBetweenSegments = 0;
                            pset.RingCount = shipsToPlace;
                            pset.RingsPerDivision = 1;
                            pset.RotationInDegrees = rotationInDegrees;
                            pset.UnitRadius = unitDistance.IntValue;
                            ShapeMoveFunctions.FillListWithPointsForAdvancedArcLayout_IfYouUseThisInTheSimulationYouWillBeShot( pset, pointsToBePlaced );
                        } else if ( filledArc ) {
                            ShapeMoveFunctions.FillListWithPointsInCircleFromOuterEdge( pointsToBePlaced, Mat.ZeroPoint, distanceToPoints, rotationInDegrees, this.degreesOfArc, unitDistance, shipsToPlace );
                        } else
                            ShapeMoveFunctions.FillListWithPointsOnCircle( pointsToBePlaced, Mat.ZeroPoint, distanceToPoints, rotationInDegrees, this.degreesOfArc, unitDistance, shipsToPlace, true );
                        // Each click replaces the previous template with a fresh one that holds
                        // one placement of the chosen type per generated point.
                        Game.Instance.ShipPlacementConstructionTemplate = new ConstructionTemplate();
                        foreach ( ZenmevelPoint point in pointsToBePlaced )
                        {
                            Game.Instance.ShipPlacementConstructionTemplate.UnitPlacements.Add( new RefPair<ZenmevelPoint, ForegroundObjectType>( point, DataOfUnitBeingPlaced.Type ) );
                        }
                    }
                    // at the end, we do nothing. Once we're done, we want to keep the context menu where it is.
                    return null;
                } );
            this.AddTextLine( Language.Current.GetValue( "ContextMenu_Back" ),
                false,
                delegate( MouseButtons Buttons )
                {
                    if ( Buttons == MouseButtons.Left )
                    {
                        SwitchToDisplay( ContextMenuWindow.Instance );
                    }
                    return null;
                } );
        }

        /// <summary>
        /// Stops drawing the arc radius when the menu closes; the captured points are left as they
        /// are.
        /// </summary>
        protected override void OnHide_Subclass()
        {
            ContextMenuWindow.Instance.ShouldDrawArcRadius = false;
        }
    }
}
