using System;
using System.Collections.Generic;

using UnityEngine;
using Math = System.Math;

public partial class Game
{
    #region viewport and zoom
    /// <summary>
    /// The center of the view stays within this many game units of the origin on each axis, the
    /// extent of a planet's map: the minimap maps its rim to 60000 and the planet backdrop scrolls
    /// over the same range.
    /// </summary>
    private const int VIEWPORT_CENTER_LIMIT = 60000;

    /// <summary>
    /// Left edge of the view, in game units.
    /// </summary>
    public int ViewportX
    {
        get
        {
            return viewportX;
        }
    }
    /// <summary>
    /// Top edge of the view, in game units.
    /// </summary>
    public int ViewportY
    {
        get
        {
            return viewportY;
        }
    }
    /// <summary>
    /// Width of the view in game units: the screen width divided by the zoom.
    /// </summary>
    public int ViewportWidth
    {
        get
        {
            return viewportWidth;
        }
    }
    public int ViewportHeight
    {
        get
        {
            return viewportHeight;
        }
    }
    /// <summary>
    /// Width of the view in screen pixels, whatever the zoom.
    /// </summary>
    public int ViewportBaseWidth
    {
        get
        {
            return viewportBaseWidth;
        }
    }
    public int ViewportBaseHeight
    {
        get
        {
            return viewportBaseHeight;
        }
    }
    /// <summary>
    /// The game-unit point shown at the middle of the screen.
    /// </summary>
    public int ViewportCenterX
    {
        get
        {
            return viewportCenterX;
        }
    }
    public int ViewportCenterY
    {
        get
        {
            return viewportCenterY;
        }
    }
    /// <summary>
    /// Screen pixels per game unit: 1 is the closest view, MaxZoom the farthest. While a zoom
    /// with speed runs, this is the value reached so far, not the target.
    /// </summary>
    public FInt Zoom
    {
        get
        {
            return zoom;
        }
    }

    /// <summary>
    /// Sets the size of the screen area the view fills, in pixels. The center stays where it is.
    /// </summary>
    public void SetViewportSize(int Width, int Height)
    {
        viewportBaseWidth = Width;
        viewportBaseHeight = Height;
        RecalculateViewport();
    }

    /// <summary>
    /// Moves the view so that the given game-unit point is at the middle of the screen. The point
    /// is held within VIEWPORT_CENTER_LIMIT on each axis.
    /// </summary>
    public void SetViewportCenter(int X, int Y)
    {
        if (X < -VIEWPORT_CENTER_LIMIT)
            X = -VIEWPORT_CENTER_LIMIT;
        else if (X > VIEWPORT_CENTER_LIMIT)
            X = VIEWPORT_CENTER_LIMIT;
        if (Y < -VIEWPORT_CENTER_LIMIT)
            Y = -VIEWPORT_CENTER_LIMIT;
        else if (Y > VIEWPORT_CENTER_LIMIT)
            Y = VIEWPORT_CENTER_LIMIT;
        viewportCenterX = X;
        viewportCenterY = Y;
        RecalculateViewport();
    }

    /// <summary>
    /// Derives the game-unit size and corner of the view from the screen size, the center and the
    /// zoom. PointFromCursor and PointToCursor depend on these staying consistent.
    /// </summary>
    private void RecalculateViewport()
    {
        viewportWidth = ((FInt)viewportBaseWidth / zoom).IntValue;
        viewportHeight = ((FInt)viewportBaseHeight / zoom).IntValue;
        viewportX = viewportCenterX - viewportWidth / 2;
        viewportY = viewportCenterY - viewportHeight / 2;
    }

    /// <summary>
    /// Starts a zoom toward NewZoom, held between MaxZoom and 1. With IsInstant, or a speed of
    /// zero or less, the zoom is set at once; otherwise CheckZoom moves it Speed zoom units per
    /// real second until it arrives. CenterZoom keeps the middle of the screen in place; without
    /// it, the game point under the cursor at the time of this call stays under that screen point.
    /// </summary>
    public void SetZoomWithSpeed(FInt NewZoom, bool IsInstant, bool CenterZoom, FInt Speed)
    {
        if (NewZoom < MaxZoom)
            NewZoom = MaxZoom;
        else if (NewZoom > Mat.One)
            NewZoom = Mat.One;

        isCenterZooming = CenterZoom;
        if (!CenterZoom)
            nonCenterZoomScreenPoint = ZenmevelMouseInput.NonGUIInstance.ScreenPoint;

        targetZoom = NewZoom;
        if (IsInstant || Speed <= Mat.Zero)
        {
            targetZoomSpeed = Mat.Zero;
            isTargetZooming = false;
            ApplyZoom(NewZoom);
        }
        else
        {
            targetZoomSpeed = Speed;
            isTargetZooming = true;
        }
    }

    /// <summary>
    /// Sets the zoom and moves the view as isCenterZooming asks.
    /// </summary>
    private void ApplyZoom(FInt NewZoom)
    {
        if (isCenterZooming)
        {
            zoom = NewZoom;
            RecalculateViewport();
            return;
        }
        // The game point under the zoom's screen point is found with the old zoom, and the view
        // is then placed so that the same point lies under it with the new zoom.
        ZenmevelPoint worldPoint = PointFromCursor(nonCenterZoomScreenPoint);
        zoom = NewZoom;
        int left = worldPoint.X - GetWorldDistanceFromScreenDistance(nonCenterZoomScreenPoint.X);
        int top = worldPoint.Y - GetWorldDistanceFromScreenDistance(nonCenterZoomScreenPoint.Y);
        SetViewportCenter(left + ((FInt)viewportBaseWidth / zoom).IntValue / 2,
                          top + ((FInt)viewportBaseHeight / zoom).IntValue / 2);
    }

    /// <summary>
    /// The zoom that a further step in the given direction counts from: the target of the zoom
    /// still running when it goes the same way, so quick steps add up, otherwise the current zoom.
    /// </summary>
    public FInt GetEffectiveAdditiveZoom(bool IsZoomingIn)
    {
        if (isTargetZooming)
        {
            if (IsZoomingIn && targetZoom > zoom)
                return targetZoom;
            if (!IsZoomingIn && targetZoom < zoom)
                return targetZoom;
        }
        return zoom;
    }

    /// <summary>
    /// True once the zoom is at or below the level from which units show as icons
    /// (GameSettings.ShowIconsAtLevel).
    /// </summary>
    public bool GetIsFarZoom()
    {
        return zoom <= GameSettings.ShowIconsAtLevel;
    }

    /// <summary>
    /// Run once a frame with the scrolling. The held smooth-zoom keys step through the zoom table
    /// at KeyboardZoomSpeed steps a second, and a zoom started with a speed moves on by this
    /// frame's share.
    /// </summary>
    public void CheckZoom()
    {
        bool zoomIn = ActiveKeyBinds[(int)KeyBind.SmoothZoomIn];
        bool zoomOut = ActiveKeyBinds[(int)KeyBind.SmoothZoomOut];
        if (zoomIn != zoomOut && !ShowGalaxyView)
        {
            // Steps are whole table entries; the part of a step left over carries into the next
            // frame.
            accumulatedCheckZoomTicks += RealDeltaTime * GameSettings.KeyboardZoomSpeed;
            int ticks = (int)accumulatedCheckZoomTicks;
            if (ticks > 0)
            {
                accumulatedCheckZoomTicks -= ticks;
                DoZoom(ticks, zoomOut, !GameSettings.ZoomInHotkeysCenterOnCursor, GameSettings.KeyboardDirectZoomSpeed);
            }
        }
        else
            accumulatedCheckZoomTicks = 0.0f;

        if (!isTargetZooming)
            return;
        FInt step = targetZoomSpeed * FInt.CreateFromDoubleNonSim(RealDeltaTime);
        FInt next;
        if (zoom < targetZoom)
        {
            next = zoom + step;
            if (next > targetZoom)
                next = targetZoom;
        }
        else
        {
            next = zoom - step;
            if (next < targetZoom)
                next = targetZoom;
        }
        ApplyZoom(next);
        if (zoom == targetZoom)
            isTargetZooming = false;
    }

    /// <summary>
    /// Draws that follow take game units and are scaled by the zoom.
    /// </summary>
    public void ApplyZoomTransform()
    {
        renderer.RenderScale = zoom.ToFloatNonSim();
        renderer.UseRenderScale = true;
    }

    /// <summary>
    /// Draws that follow are not scaled: screen-sized icons, text and the interface.
    /// </summary>
    public void ApplyNoZoomTransform()
    {
        renderer.RenderScale = zoom.ToFloatNonSim();
        renderer.UseRenderScale = false;
    }
    #endregion

    #region drawing
    /// <summary>
    /// The lobby's background: the galaxy map as it stands, with its links and the starting
    /// planets.
    /// </summary>
    public void DrawLobby()
    {
        ApplyNoZoomTransform();
        Starfield.RenderGalaxyView(renderer, true);
        if (planets == null)
            return;
        foreach (Planet planet in planets)
            planet.RenderGalaxyViewCircle(renderer, true);
        foreach (Planet planet in planets)
            planet.RenderGalaxyView(renderer, true);
    }

    /// <summary>
    /// Draws the minimap over the planet view and notes that it was drawn this frame.
    /// </summary>
    public void DrawMinimap()
    {
        if (miniMap == null)
            return;
        IsDrawingMinimap = true;
        ApplyNoZoomTransform();
        miniMap.Render(renderer);
        miniMap.DrewMiniMapLastFrame = true;
        IsDrawingMinimap = false;
    }

    /// <summary>
    /// Shows DebugText at the top left of the screen. A text left unchanged for ten seconds is
    /// cleared.
    /// </summary>
    public void DrawDebugText()
    {
        if (DebugText != lastDebugText)
        {
            lastDebugText = DebugText;
            lastDebugTextTime = DateTime.Now;
        }
        if (DebugText == string.Empty)
            return;
        if ((DateTime.Now - lastDebugTextTime).TotalSeconds > 10)
        {
            DebugText = string.Empty;
            lastDebugText = string.Empty;
            return;
        }
        renderer.DrawDelayedGUIText(DebugText, 2, 30, ColorMath.White, FontType.SmallInfo, DrawIn.ScreenUnits);
    }

    /// <summary>
    /// Draws the current planet's moving objects that are not units: with IsShotsAndExplosions
    /// its shots and explosions, otherwise the other moving objects. Objects outside the view are
    /// skipped, and in the wormholes-only view nothing is drawn.
    /// </summary>
    public void RenderOtherMoving(bool IsShotsAndExplosions)
    {
        if (CurrentPlanet == null || this.currentVis == FoWVisibilityType.WormholesOnly)
            return;
        List<OtherObject> list = IsShotsAndExplosions ? CurrentPlanet.FgOtherShotsExplosions : CurrentPlanet.FgOtherMoving;
        ApplyZoomTransform();
        int xPlus = ViewportX + ViewportWidth;
        int yPlus = ViewportY + ViewportHeight;
        for (int i = 0; i < list.Count; i++)
        {
            OtherObject mt = list[i];
            mt.DidRender = false;
            if (mt.IsShot && GameSettings.HideShots)
                continue;
            if (IsShotsAndExplosions && !mt.IsShot && GameSettings.HideExplosions)
                continue;
            ZenmevelRectangle bounds = mt.CalculateDisplayBounds();
            if (bounds.Right < ViewportX || bounds.Bottom < ViewportY || bounds.X > xPlus || bounds.Y > yPlus)
                continue;
            mt.DidRender = true;
            mt.Render(renderer);
        }
    }

    /// <summary>
    /// Draws the order lines and the beams between units (repair, tractor, boosts and the rest)
    /// for the units drawn this frame and the selected ones. Each unit culls its own lines.
    /// </summary>
    private void RenderShipToShipLines(List<ForegroundObject>[] UnitLists)
    {
        ApplyZoomTransform();
        for (int j = 0; j < UnitLists.Length; j++)
        {
            List<ForegroundObject> fgList = UnitLists[j];
            for (int i = 0; i < fgList.Count; i++)
            {
                ForegroundObject fg = fgList[i];
                if (!fg.DidRender && !fg.IsSelected)
                    continue;
                fg.RenderShipToShipLines(renderer);
            }
        }
    }

    /// <summary>
    /// Picks up the pictures the interface keeps in static fields: the small resource icons, the
    /// three energy frames and the gather point frames. The pictures themselves load when first
    /// drawn.
    /// </summary>
    public void InitializeImages()
    {
        knowledgeImageSmall = LoadImage("KnowledgeSmall", false);
        metalImageSmall = LoadImage("MetalSmall", false);
        aiLevelImageSmall = LoadImage("AILevelSmall", false);
        crystalImageSmall = LoadImage("CrystalSmall", false);

        energyImages = new GameImage[3];
        for (int i = 0; i < energyImages.Length; i++)
            energyImages[i] = LoadImage("Energy" + (i + 1), false);

        // Frames 1 to 5, the ones LoadImages lists for the gather point.
        gatherPointImages = new GameImage[5];
        for (int i = 0; i < gatherPointImages.Length; i++)
            gatherPointImages[i] = LoadImage("Resources/GatherPoint/" + (i + 1), false);
    }
    #endregion
}
