/*
 * Draws a circular minimap of the current planet and turns clicks and drags on it into camera
 * moves or move orders. Render lays out the map for the chosen size and filters units by display
 * mode and fog of war. It caches blip screen positions in three dictionaries and rebuilds them
 * only when they are empty, then draws the view box, resources, blips, wormholes and flares. Every
 * placement uses one polar mapping: distance from the world origin, scaled so 60000 world units
 * reach radiusD pixels, at the same angle around miniMapCenter. OnClick and
 * SimulateMinimapClickFromScreenClick invert that scale, so both depend on the radius that Render
 * last set.
 */
using System;
using System.Collections.Generic;

namespace AIWar
{
    public partial class MiniMap
    {
        /// <summary>
        /// Screen rectangle of the map; Y stays at 40, while Width, Height and X are reset on every
        /// Render to match the chosen minimap size.
        /// </summary>
        private ZenmevelRectangle bounds;
        public ZenmevelRectangle Bounds { get { return this.bounds; } }
        /// <summary>
        /// Radius of the map circle in pixels, kept as a double for click and blip math; Render
        /// always sets it together with radiusF.
        /// </summary>
        private double radiusD = 62;
        /// <summary>
        /// Same radius as an FInt, used only by DrawViewRect to place the off-map arrow.
        /// </summary>
        private FInt radiusF = 62;
        /// <summary>
        /// Spin angle shared by all wormhole icons; Render advances it once per call.
        /// </summary>
        private FInt WormholeRotation = Mat.Zero;
        /// <summary>
        /// World point taken as the map's middle; every distance and angle is measured from here.
        /// </summary>
        private ZenmevelPoint centerPoint = ZenmevelPoint.Create(0, 0);
        /// <summary>
        /// Screen pixel at the centre of bounds; all blips are offset from it.
        /// </summary>
        private ZenmevelPoint miniMapCenter;

        private GameImage miniMapImage1;
        private GameImage miniMapImage2;
        private GameImage miniMapImage3;

        private GameImage miniMapArrowImage;
        private GameImage miniMapBlipImage;
        private GameImage miniMapBlipMetalImage;
        private GameImage miniMapBlipCrystalImage;

        private GameImage miniMapFlareImage;
        private GameImage miniMapFlareBorderImage;

        private GameImage miniMapWormholeImage;
        private GameImage miniMapWormholeActiveImage;
        
        /// <summary>
        /// Starts with the size-1 layout (128 by 128, 20 pixels in from the right edge of the base
        /// viewport) and loads every image once up front.
        /// </summary>
        public MiniMap()
        {
            this.bounds.Y = 40;
            this.bounds.X = Direct3DWrapper.ViewportBaseWidth - 128 - 20;
            this.bounds.Width = 128;
            this.bounds.Height = 128;
            this.miniMapCenter = ZenmevelPoint.Create(this.bounds.X + this.bounds.Width / 2, this.bounds.Y + this.bounds.Height / 2);
            this.miniMapImage1 = Game.Instance.GetGameImage("MiniMap");
            this.miniMapImage2 = Game.Instance.GetGameImage("MiniMapx2");
            this.miniMapImage3 = Game.Instance.GetGameImage("MiniMapx3");
            this.miniMapBlipImage  = Game.Instance.GetGameImage("MiniMapBlip");
            this.miniMapArrowImage = Game.Instance.GetGameImage("MiniMapArrow");
            this.miniMapBlipMetalImage = Game.Instance.GetGameImage("MiniMapBlipMetal");
            this.miniMapBlipCrystalImage = Game.Instance.GetGameImage("MiniMapBlipCrystal");
            this.miniMapFlareImage = Game.Instance.GetGameImage("MiniMapFlare");
            this.miniMapFlareBorderImage = Game.Instance.GetGameImage("MiniMapFlareBorder");
            this.miniMapWormholeImage = Game.Instance.GetGameImage("MiniMapWormhole");
            this.miniMapWormholeActiveImage = Game.Instance.GetGameImage("MiniMapWormholeActive");
            // The caches must exist before the first Render, which reads their counts straight
            // away.
            this.friendlyPoints = new Dictionary<ZenmevelPoint, int>();
            this.friendlyResourcePoints = new Dictionary<ZenmevelPoint, ResourceData>();
            this.enemyPoints = new Dictionary<ZenmevelPoint, int>();
        }

        /// <summary>
        /// Returns false for clicks outside the circle so the caller can pass them on; inside, it
        /// converts the pixel offset back to a world point.
        /// </summary>
        public bool OnClick(ZenmevelPoint ClickPoint, bool IsLeftClick, bool IsRightClick, bool IsMiddleClick)
        {
            double distance = Mat.DistanceBetweenPoints(this.miniMapCenter, ClickPoint);
            if (distance > this.radiusD)
                return false;

            // Pixels per world unit. With radiusD 62 this is about 0.00103, so a click 31 pixels
            // right of centre becomes 31 / 0.00103 = 30000 world units, and destPoint.X =
            // centerPoint.X + 30000.
            double miniMapDist = this.radiusD / 60000;
            double angle = Mat.AngleBetweenPointsRadiansDouble(this.miniMapCenter, ClickPoint);
            distance /= miniMapDist;
            ZenmevelPoint destPoint = ZenmevelPoint.Create(this.centerPoint.X, this.centerPoint.Y);
            destPoint.Y += (int)Math.Round(distance * Math.Sin(angle));
            destPoint.X += (int)Math.Round(distance * Math.Cos(angle));

            // Left and middle clicks only move the camera; a right click orders the selection to
            // the point.
            if (IsLeftClick || IsMiddleClick)
            {
                Direct3DWrapper.SetViewportCenter(destPoint.X, destPoint.Y);
            }
            else if (IsRightClick)
            {
                Game.Instance.SendMoveCommand(destPoint, null);
            }

            return true;
        }

        /// <summary>
        /// Layout offsets that Render sets per minimap size: 0 for size 1, up to 20 and 32 for size
        /// 3.
        /// </summary>
        public int OffsetButtonTop;
        public int OffsetButtonBottom;
        public int OffsetPositionX = 0;

        /// <summary>
        /// Blip caches keyed by screen pixel, holding the owner's player number or -1 for minor
        /// factions; two units on the same pixel leave one entry, the last one written.
        /// </summary>
        private Dictionary<ZenmevelPoint, int>                        friendlyPoints;
        /// <summary>
        /// Friendly harvesters are cached with their own image (metal or crystal) so they can be
        /// drawn with a resource icon in the owner's colour.
        /// </summary>
        private Dictionary<ZenmevelPoint, ResourceData>               friendlyResourcePoints;
        private Dictionary<ZenmevelPoint, int>                        enemyPoints;
        private struct ResourceData
        {
            public int       PlayerNumber;
            public GameImage Image;
        }
        /// <summary>
        /// Planet the caches were built for; it is cleared when the caches are dropped and set
        /// again when they are rebuilt.
        /// </summary>
        private Planet LastRenderedPlanet;
        /// <summary>
        /// Counts Render calls since the caches were built; once it passes CyclesPerSecond the
        /// caches are dropped and rebuilt.
        /// </summary>
        private int NumberCalculationsSkipped = 0;
        private MiniMapDisplayMode lastMiniMapDisplayMode;
        /// <summary>
        /// Per-frame drawing; layout must be set before any placement, because blips, flares and
        /// the view box all read radiusD and miniMapCenter.
        /// </summary>
        public void Render(UnityRenderer R)
        {
            if (Game.Instance.CurrentPlanet == null)
                return;

            int size = Game.Instance.GameSettings.MinimapSize;
            MiniMapDisplayMode mode = Game.Instance.MiniMapDisplayEffective;
            #region Arbitrary Size selection
            // Cache expiry is checked only while something is cached; clearing all three
            // dictionaries is what makes the rebuild below run later in this same call.
            if ((this.enemyPoints.Count > 0 || this.friendlyPoints.Count > 0 || this.friendlyResourcePoints.Count > 0))
            {
                this.NumberCalculationsSkipped++;
                // Any change of planet, display mode or minimap size, or the skip count passing
                // the cycles-per-second option, makes the cached pixel positions stale.
                if (this.LastRenderedPlanet != Game.Instance.CurrentPlanet || this.NumberCalculationsSkipped > Game.Instance.Options.Performance.CyclesPerSecond || this.lastMiniMapDisplayMode != mode || this.LastMinimapSize != size)
                {
                    this.LastRenderedPlanet = null;
                    this.NumberCalculationsSkipped = 0;
                    this.enemyPoints.Clear();
                    this.friendlyPoints.Clear();
                    this.friendlyResourcePoints.Clear();
                }
            }
            this.lastMiniMapDisplayMode = mode;
            // Adds a fixed step on each call and wraps to zero past 2π, so the spin speed follows
            // the frame rate.
            this.WormholeRotation += FInt.FromParts(0, 30);
            if (this.WormholeRotation > Mat.TwoPIF)
                this.WormholeRotation = Mat.Zero;

            // Sizes 2 and 3 enlarge the map; any other value falls back to the size-1 layout.
            switch (size)
            {
                case 2:
                    this.bounds.Width = 192;
                    this.bounds.Height = 192;
                    this.radiusD = 88;
                    this.radiusF = 88;
                    this.OffsetButtonTop = 10;
                    this.OffsetButtonBottom = -8;
                    this.OffsetPositionX = 15;
                    break;
                case 3:
                    this.bounds.Width = 284;
                    this.bounds.Height = 284;
                    this.radiusD = 128;
                    this.radiusF = 128;
                    this.OffsetButtonTop = 20;
                    this.OffsetButtonBottom = -20;
                    this.OffsetPositionX = 32;
                    break;
                default:
                    this.bounds.Width = 128;
                    this.bounds.Height = 128;
                    this.radiusD = 62;
                    this.radiusF = 62;
                    this.OffsetButtonTop = 0;
                    this.OffsetButtonBottom = 0;
                    this.OffsetPositionX = 0;
                    break;
            }

            // X is recomputed after the width changes so the map stays anchored to the right edge,
            // moved by the per-size offset.
            this.bounds.X = Direct3DWrapper.ViewportBaseWidth - this.bounds.Width - 20 + OffsetPositionX;
            this.miniMapCenter = ZenmevelPoint.Create(this.bounds.X + this.bounds.Width / 2, this.bounds.Y + this.bounds.Height / 2);
            #endregion
            switch (size)
            {
                // The background is tinted gray whenever fog visibility is not Normal; the image
                // sits 16 pixels left of bounds.
                case 1: R.DrawImage(this.miniMapImage1, this.bounds.X - 16, this.bounds.Y, false, Game.Instance.currentVis != FoWVisibilityType.Normal ? ColorMath.Gray : ColorMath.White); break;
                case 2: R.DrawImage(this.miniMapImage2, this.bounds.X - 16, this.bounds.Y, false, Game.Instance.currentVis != FoWVisibilityType.Normal ? ColorMath.Gray : ColorMath.White); break;
                case 3: R.DrawImage(this.miniMapImage3, this.bounds.X - 16, this.bounds.Y, false, Game.Instance.currentVis != FoWVisibilityType.Normal ? ColorMath.Gray : ColorMath.White); break;
            }
            
            List<ForegroundObject>[] ListOfLists = Game.Instance.CurrentPlanet.AllUnitLists;

            List<Flare> flares = Game.Instance.CurrentPlanet.Flares;

            int localPlayerNumber = Game.Instance.LocalPlayerNumber;

            int index;

            double distD = 0;
            // A flare's minimap position is computed only while its MiniMapBounds width is still 0
            // or less; once set, the 8 by 8 box centred on its blip is kept and reused by the
            // flare drawing below.
            foreach (Flare flare in flares)
            {
                if (flare.MiniMapBounds.Width <= 0 && flare.LocationCenter.X <= Planet.ARC_PER_PLANET && Player.AreSameTeam(flare.FromPlayer, localPlayerNumber))
                {
                    index = Mat.ApproxDistanceBetweenPointsFast(centerPoint, flare.LocationCenter, Planet.ARC_PER_PLANET);
                    distD = index / 60000.0;
                    // Clamped to 1 so far-off objects sit on the rim rather than outside the
                    // circle.
                    if (distD > 1.0) distD = 1.0;
                    index = (int)Math.Round(this.radiusD * distD);

                    double angleD = Mat.AngleBetweenPointsRadiansDouble(centerPoint, flare.LocationCenter);
                    ZenmevelPoint location = ZenmevelPoint.Create(miniMapCenter.X, miniMapCenter.Y);
                    location.Y += (int)Math.Round(index * Math.Sin(angleD));
                    location.X += (int)Math.Round(index * Math.Cos(angleD));

                    flare.MiniMapBounds = ZenmevelRectangle.Create(location.X - 4, location.Y - 4, 8, 8);
                }
            }

            
            PlanetUnitRollup rollup = Game.Instance.CurrentPlanet.Units[localPlayerNumber];
            // Visible unless Extra fog is on and neither the planet's controller is a teammate nor
            // allied scouts are present; with any fog at all, it also requires a non-blind allied
            // unit here.
            bool canSeeCurrent = Game.Instance.Options.FowType != FogOfWarType.Extra || Player.AreSameTeam(Game.Instance.CurrentPlanet.ControllingPlayer,localPlayerNumber) || rollup.HumanAlliedScouts.Count > 0;
            if (canSeeCurrent && Game.Instance.Options.FowType != FogOfWarType.None) canSeeCurrent = rollup.HumanAlliedNonBlind.Count > 0;
            #region First Section of Reddish
            // Rebuilds the caches only when all three are empty, which happens on the first call
            // or after the expiry above.
            if (this.enemyPoints.Count == 0 && this.friendlyPoints.Count == 0 && this.friendlyResourcePoints.Count == 0)
            {
                this.LastRenderedPlanet = Game.Instance.CurrentPlanet;
                this.LastMinimapSize = size;
                this.friendlyPoints.Clear();
                this.friendlyResourcePoints.Clear();
                this.enemyPoints.Clear();

                bool isResource = false;
                foreach (List<ForegroundObject> list in ListOfLists)
                {
                    foreach (ForegroundObject fg in list)
                    {
                        // Skips units with a negative player number, units marked for removal and
                        // units with no health left.
                        if (fg.PlayerNumber >= 0 && !fg.ToBeRemoved && fg.Health > 0)
                        {
                            isResource = false;
                            Dictionary<ZenmevelPoint, int> pointToUse;
                            if (Player.AreSameTeam(fg.PlayerNumber, localPlayerNumber))
                            {
                                // EnemyShips mode hides every friendly unit.
                                if (mode == MiniMapDisplayMode.EnemyShips)
                                    continue;
                                // Friendly harvesters of any tier are flagged as resources; other
                                // friendly units are hidden in ResourcesAndWormholes mode.
                                switch (fg.Type)
                                {
                                    case ForegroundObjectType.MetalHarvester:
                                    case ForegroundObjectType.CrystalHarvester:
                                    case ForegroundObjectType.MetalHarvesterII:
                                    case ForegroundObjectType.MetalHarvesterIII:
                                    case ForegroundObjectType.CrystalHarvesterII:
                                    case ForegroundObjectType.CrystalHarvesterIII:
                                        pointToUse = this.friendlyPoints; isResource = true;
                                        break;
                                    default:
                                        if (mode == MiniMapDisplayMode.ResourcesAndWormholes)
                                            continue;
                                        pointToUse = this.friendlyPoints;
                                        break;
                                }

                                // MilitaryShips mode drops units with no UnitData or zero attack
                                // power, which also filters out friendly harvesters.
                                if (mode == MiniMapDisplayMode.MilitaryShips 
                                    &&
                                       (fg.UnitData == null ||
                                        fg.UnitData.AttackPower == 0))
                                    continue;
                            }
                            else
                            {
                                // Enemies are cached only with Normal fog visibility, without full
                                // cloaking and when the planet can be seen; enemy harvesters are
                                // not flagged, so they get ordinary blips.
                                if (Game.Instance.currentVis == FoWVisibilityType.Normal && fg.CloakingLevel != CloakingLevel.Full && canSeeCurrent)
                                {
                                    switch (fg.Type)
                                    {
                                        case ForegroundObjectType.MetalHarvester:
                                        case ForegroundObjectType.CrystalHarvester:
                                        case ForegroundObjectType.MetalHarvesterII:
                                        case ForegroundObjectType.MetalHarvesterIII:
                                        case ForegroundObjectType.CrystalHarvesterII:
                                        case ForegroundObjectType.CrystalHarvesterIII:
                                            break;
                                        default:
                                            if (mode == MiniMapDisplayMode.ResourcesAndWormholes)
                                                continue;
                                            break;
                                    }
                                    if (mode == MiniMapDisplayMode.MilitaryShips && (fg.UnitData == null ||
                                        fg.UnitData.AttackPower == 0))
                                        continue;
                                    pointToUse = this.enemyPoints;
                                }
                                else
                                    continue;
                            }

                            // Same polar mapping as for flares: a world distance of 30000 gives
                            // distD 0.5, or 31 pixels from centre at radius 62.
                            index = Mat.ApproxDistanceBetweenPointsFast(centerPoint, fg.LocationCenter, -1);
                            distD = index / 60000.0;
                            if (distD > 1.0) distD = 1.0;
                            index = (int)Math.Round(this.radiusD * distD);

                            double angleD = Mat.AngleBetweenPointsRadiansDouble(centerPoint, fg.LocationCenter);
                            ZenmevelPoint location = ZenmevelPoint.Create(miniMapCenter.X, miniMapCenter.Y);
                            location.Y += (int)Math.Round(index * Math.Sin(angleD));
                            location.X += (int)Math.Round(index * Math.Cos(angleD));

                            if (isResource)
                            {
                                ResourceData data = new ResourceData();
                                data.PlayerNumber = fg.PlayerNumber;
                                if (fg.Type == ForegroundObjectType.CrystalHarvester || fg.Type == ForegroundObjectType.CrystalHarvesterII || fg.Type == ForegroundObjectType.CrystalHarvesterIII)
                                    data.Image = this.miniMapBlipCrystalImage;
                                else
                                    data.Image = this.miniMapBlipMetalImage;
                                // Written by pixel, so a later harvester on the same pixel
                                // replaces an earlier one.
                                this.friendlyResourcePoints[location] = data;
                            }
                            else 
                            if (fg.ActionStatus == ActionStatus.MinorFaction)
                                pointToUse[location] = -1;
                            else
                                pointToUse[location] = fg.PlayerNumber;
                        }
                    }
                }
            }
            #endregion First Section of Reddish
            #region Orange Section
            // The camera centre goes through the same mapping to position the view box.
            ZenmevelPoint centerViewpointPoint = ZenmevelPoint.Create(Direct3DWrapper.ViewportCenterX, Direct3DWrapper.ViewportCenterY);
            index = Mat.ApproxDistanceBetweenPointsFast(centerPoint, centerViewpointPoint, -1);
            // Unlike blips, this distance is not clamped, so a camera far off the map gives a box
            // centre outside bounds, and DrawViewRect then draws an arrow instead.
            distD = index / 60000.0;
            index = (int)Math.Round(this.radiusD * distD);

            double angle = Mat.AngleBetweenPointsRadiansDouble(centerPoint, centerViewpointPoint);
            ZenmevelPoint drawViewPoint = ZenmevelPoint.Create(miniMapCenter.X, miniMapCenter.Y);
            drawViewPoint.Y += (int)Math.Round(index * Math.Sin(angle));
            drawViewPoint.X += (int)Math.Round(index * Math.Cos(angle));

            // The box half-size scales the viewport by radiusD / ARC_PER_PLANET, a different
            // divisor from the 60000 used for positions.
            double picRad_MapD = this.radiusD / Planet.ARC_PER_PLANET;
            int width = (int)Math.Round((Direct3DWrapper.ViewportWidth / 2.0 * picRad_MapD));
            int height = (int)Math.Round((Direct3DWrapper.ViewportHeight / 2.0 * picRad_MapD));
            System.Drawing.Rectangle viewRect = new System.Drawing.Rectangle(drawViewPoint.X - width,
                                                                             drawViewPoint.Y - height,
                                                                             width + width,
                                                                             height + height);
            // The box is drawn here, under the blips, unless the setting asks for it on top; it is
            // then drawn at the end instead.
            if (!Game.Instance.GameSettings.ShowMinimapBoxOnTopOfShipBlips)
                this.DrawViewRect(R, viewRect);
            #endregion Orange Section
            #region FooFoo Resources
            // World resources are never cached; they are placed and drawn each frame, but only
            // when the planet is visible, the mode is not a ship mode and fog visibility is not
            // WormholesOnly.
            if (canSeeCurrent && mode != MiniMapDisplayMode.MilitaryShips && mode != MiniMapDisplayMode.EnemyShips && Game.Instance.currentVis != FoWVisibilityType.WormholesOnly)
            {
                foreach (OtherObject fg in Game.Instance.CurrentPlanet.FgResources)
                {
                    if (fg.IsResource)
                    {
                        index = Mat.ApproxDistanceBetweenPointsFast(centerPoint, fg.LocationCenter, -1);
                        distD = index / 60000.0;
                        if (distD > 1.0) distD = 1.0;
                        index = (int)Math.Round(this.radiusD * distD);

                        double angleD = Mat.AngleBetweenPointsRadiansDouble(centerPoint, fg.LocationCenter);
                        ZenmevelPoint location = ZenmevelPoint.Create(miniMapCenter.X, miniMapCenter.Y);
                        location.Y += (int)Math.Round(index * Math.Sin(angleD));
                        location.X += (int)Math.Round(index * Math.Cos(angleD));

                        // Crystal deposits use the crystal icon and energy capsules the metal
                        // icon; every other resource uses the plain blip.
                        if (fg.Type == ForegroundObjectType.CrystalDeposit)
                            R.DrawImage(this.miniMapBlipCrystalImage, location.X - 4, location.Y - 4,false, ColorMath.White);
                        else if (fg.Type == ForegroundObjectType.EnergyCapsule)
                            R.DrawImage(this.miniMapBlipMetalImage,   location.X - 4, location.Y - 4,false, ColorMath.White);
                        else
                            R.DrawImage(this.miniMapBlipImage,        location.X - 4, location.Y - 4,false, ColorMath.White);
                    }
                }
            }
            #endregion FooFoo Resources
            #region Blue Section
            // Cached harvester icons are hidden in both ship-only modes; a negative player number
            // draws white.
            if (mode != MiniMapDisplayMode.MilitaryShips && mode != MiniMapDisplayMode.EnemyShips)
            {
                foreach (var pair in this.friendlyResourcePoints)
                    R.DrawImage(pair.Value.Image, pair.Key.X - 4, pair.Key.Y - 4,false, pair.Value.PlayerNumber < 0 ? ColorMath.White : Game.Instance.players[pair.Value.PlayerNumber].Color);
            }

            // Friendly blips are drawn without any visibility check, since the rebuild already
            // filtered them by mode.
            foreach (var pair in this.friendlyPoints)
                R.DrawImage(this.miniMapBlipImage, pair.Key.X - 4, pair.Key.Y - 4,false, pair.Value < 0 ? ColorMath.White : Game.Instance.players[pair.Value].Color);



            // Cached enemy blips are drawn only while the planet is currently visible, even if
            // they were cached earlier.
            if (canSeeCurrent)
            {
                foreach (var pair in this.enemyPoints)
                    R.DrawImage(this.miniMapBlipImage, pair.Key.X - 4, pair.Key.Y - 4,false, pair.Value < 0 ? ColorMath.White : Game.Instance.players[pair.Value].Color);
            }

            if (mode != MiniMapDisplayMode.MilitaryShips && mode != MiniMapDisplayMode.EnemyShips)
            {
                // Each wormhole is placed with the same polar mapping and drawn 16 by 16, centred
                // on its point and spun by WormholeRotation.
                foreach (OtherObject wormhole in Game.Instance.CurrentPlanet.FgWormholes)
                {

                    index = Mat.ApproxDistanceBetweenPointsFast(centerPoint, wormhole.LocationCenter, Planet.ARC_PER_PLANET);
                    distD = index / 60000.0;
                    if (distD > 1.0) distD = 1.0;
                    index = (int)Math.Round(this.radiusD * distD);

                    double angleD = Mat.AngleBetweenPointsRadiansDouble(centerPoint, wormhole.LocationCenter);
                    ZenmevelPoint location = ZenmevelPoint.Create(miniMapCenter.X, miniMapCenter.Y);
                    location.Y += (int)Math.Round(index * Math.Sin(angleD));
                    location.X += (int)Math.Round(index * Math.Cos(angleD));

                    // The active icon appears only while the wormhole is active,
                    // Circle.UseAltColorForBuilding is true and the planet is visible; otherwise
                    // the plain icon is tinted with the far side's controller colour.
                    if (wormhole.IsWormholeActive && Circle.UseAltColorForBuilding && canSeeCurrent)
                    {
                        R.DrawImage(this.miniMapWormholeActiveImage, location.X - 8, location.Y - 8,false, ColorMath.White, this.WormholeRotation);
                    }
                    else if (canSeeCurrent || wormhole.WormholeEndpoint == null || Player.AreSameTeam(wormhole.WormholeEndpoint.ControllingPlayer, localPlayerNumber))
                        R.DrawImage(this.miniMapWormholeImage, location.X - 8, location.Y - 8,false, wormhole.WormholeEndpoint == null ? ColorMath.White : wormhole.WormholeEndpoint.ControllingPlayerColor, this.WormholeRotation);

                }
                // These wormholes are drawn only while the planet is visible, always with the
                // active icon in their owner's colour.
                foreach (ForegroundObject wormhole in Game.Instance.CurrentPlanet.FgAIWormholes)
                {
                    if (canSeeCurrent)
                    {
                        index = Mat.ApproxDistanceBetweenPointsFast(centerPoint, wormhole.LocationCenter, Planet.ARC_PER_PLANET);
                        distD = index / 60000.0;
                        if (distD > 1.0) distD = 1.0;
                        index = (int)Math.Round(this.radiusD * distD);

                        double angleD = Mat.AngleBetweenPointsRadiansDouble(centerPoint, wormhole.LocationCenter);
                        ZenmevelPoint location = ZenmevelPoint.Create(miniMapCenter.X, miniMapCenter.Y);
                        location.Y += (int)Math.Round(index * Math.Sin(angleD));
                        location.X += (int)Math.Round(index * Math.Cos(angleD));


                        R.DrawImage(this.miniMapWormholeActiveImage, location.X - 8, location.Y - 8,false, wormhole.PlayerColor, this.WormholeRotation);
                    }
                }
            } //military ship filter
            #endregion Blue Section
            #region Green Section
            // Flares are drawn only while Circle.UseAltColorForBuilding is true, using the bounds
            // cached above; the border sits 4 pixels further out than the flare icon.
            if (Circle.UseAltColorForBuilding)
            {
                foreach (Flare flare in flares)
                {
                    if (flare.LocationCenter.X <= Planet.ARC_PER_PLANET && Player.AreSameTeam(flare.FromPlayer, localPlayerNumber))
                    {
                        R.DrawImage(this.miniMapFlareBorderImage, flare.MiniMapBounds.X - 4, flare.MiniMapBounds.Y - 4,false, ColorMath.A140White, Circle.Rotation);
                        R.DrawImage(this.miniMapFlareImage, flare.MiniMapBounds.X, flare.MiniMapBounds.Y,false, flare.FlareColor, Circle.Rotation);
                    }
                }
            }


            if (Game.Instance.GameSettings.ShowMinimapBoxOnTopOfShipBlips)
                this.DrawViewRect(R, viewRect);
            #endregion Green Section
        }

        /// <summary>
        /// When the box centre falls outside the square bounds, an arrow on the circle's rim points
        /// toward the camera; otherwise the box is drawn as four half-width gray lines.
        /// </summary>
        private void DrawViewRect(UnityRenderer R, System.Drawing.Rectangle viewRect)
        {
            ZenmevelPoint centerViewpointPoint = ZenmevelPoint.Create(viewRect.Left + viewRect.Width / 2, viewRect.Top + viewRect.Height / 2);
            if (!this.Bounds.ContainsPoint(centerViewpointPoint))
            {
                // The angle both places the arrow and rotates it, so the arrow faces outward along
                // the same direction.
                FInt angleF = Mat.AngleBetweenPointsRadians(this.miniMapCenter, centerViewpointPoint);

                ZenmevelPoint drawViewPoint = ZenmevelPoint.Create(this.miniMapCenter.X, this.miniMapCenter.Y);
                // The FInt results are cut to whole pixels, so the arrow sits on the rim, at
                // radius radiusF.
                drawViewPoint.Y += (int)(this.radiusF * Mat.Sin(angleF)).IntValue;
                drawViewPoint.X += (int)(this.radiusF * Mat.Cos(angleF)).IntValue;

                R.DrawImage(this.miniMapArrowImage, drawViewPoint.X - 8, drawViewPoint.Y - 8,false, Circle.UseAltColorForBuilding ? ColorMath.Gray : ColorMath.White, angleF);
            }
            else
            {
                R.DrawLineHorizontal(viewRect.Left - 1, viewRect.Right, viewRect.Top, 0.5f, ColorMath.A140Gray);
                R.DrawLineHorizontal(viewRect.Left - 1, viewRect.Right, viewRect.Bottom, 0.5f, ColorMath.A140Gray);
                R.DrawLineVertical(viewRect.Left, viewRect.Top, viewRect.Bottom, 0.5f, ColorMath.A140Gray);
                R.DrawLineVertical(viewRect.Right, viewRect.Top, viewRect.Bottom, 0.5f, ColorMath.A140Gray);
            }
        }

        /// <summary>
        /// Size the caches were last built for; it starts at 1 and a mismatch with the current
        /// setting triggers a rebuild.
        /// </summary>
        int LastMinimapSize = 1;

        /// <summary>
        /// Moves the camera by the drag's pixel delta scaled to world units, using the radius from
        /// the most recent Render.
        /// </summary>
        public void SimulateMinimapClickFromScreenClick(ZenmevelPoint CurrentScreenPoint, ZenmevelPoint BaseScreenPoint)
        {
            //find the delta from the screen drag at its end, as opposed to in the middle of dragging
            //and then use that delta to figure out where the minimap will be at the end of the drag
            //and then center the view at that point
            double xd = CurrentScreenPoint.X - BaseScreenPoint.X;
            // Pixel deltas become world deltas by dividing by radiusD / 60000: a 10-pixel drag at
            // radius 62 moves the camera about 9677 world units.
            double yd = CurrentScreenPoint.Y - BaseScreenPoint.Y;

            double dist = this.radiusD;
            double miniMapDist = dist / 60000;
            double deltaDX = xd / miniMapDist;
            double deltaDY = yd / miniMapDist;

            // The casts drop any fraction, so each delta is rounded toward zero before it is added
            // to the current camera centre.
            int finalDX = Direct3DWrapper.ViewportCenterX + (int)deltaDX;
            int finalDY = Direct3DWrapper.ViewportCenterY + (int)deltaDY;

            Direct3DWrapper.SetViewportCenter(finalDX, finalDY);

            return;
        }
    }
}
