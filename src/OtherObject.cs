using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A planet object that is not a unit: wormholes, metal and crystal sites, junk, and the shots and
/// explosions that units fire. It belongs to no player, has no health, and is kept in the planet's
/// lists for its kind. A shot carries the damage worked out when it was fired and deals it in
/// DoShotHit, when it reaches its target or is removed.
/// </summary>
public class OtherObject
{
    /// <summary>
    /// World units a shot moves each cycle.
    /// </summary>
    private const int SHOT_SPEED_PER_CYCLE = 600;
    /// <summary>
    /// Cycles an explosion stays before it is removed.
    /// </summary>
    private const int EXPLOSION_LIFETIME_CYCLES = 12;

    private static Dictionary<ForegroundObjectType, string> shotSoundNames = new Dictionary<ForegroundObjectType, string>();

    public ForegroundObjectType Type;
    public ZenmevelPoint LocationCenter;
    public Planet CurrentPlanet;
    public FInt RotationRadians = Mat.Zero;
    public ForegroundObjectAnimator Animator;
    public bool IsShot;
    public bool IsWormhole;
    public bool IsResource;
    public bool ToBeRemoved;
    public bool HasBeenRemoved;
    public bool CursorIsOver;
    public bool DidRender;
    public int WorkingDistance;
    private int lastCursorIsOverTurn;
    private int cyclesAlive;

    #region Wormholes
    public Planet WormholeEndpoint;
    public bool IsWormholeActive = true;
    /// <summary>
    /// Which of the spots around the wormhole the next arriving ship takes; it goes back to the
    /// first spot when the wormhole has been quiet for a while.
    /// </summary>
    public int NextWormholeExitOffsetIndex;
    public int LastGameSecondReset_NextWormholeExitOffsetIndex;
    #endregion

    #region Shots
    /// <summary>
    /// The kind of shot as the unit tooltip names it: the type without its "Shot" prefix.
    /// </summary>
    public string ShotType = string.Empty;
    public ZenmevelPoint DestinationPoint;
    public ZenmevelPoint ShotFrom;
    public ForegroundObject ShotBy;
    public ForegroundObject FGObjectToKill;
    /// <summary>
    /// The shot this one (fired by a counter-shooter) is sent to destroy.
    /// </summary>
    public OtherObject ShotToKill;
    /// <summary>
    /// The force field that takes this shot instead of its target.
    /// </summary>
    public ForegroundObject ShotBlockedForceField;
    public ZenmevelPoint ShotBlockedCenter;
    public int ShotBlockedRadius;
    public int ShotDamage;
    public int ShotEngineDamage;
    /// <summary>
    /// Range of the unit that fired. Above 10000000 the shot counts as a sniper shot.
    /// </summary>
    public int ShotAttackRange;
    public bool IsInstaKilling;
    /// <summary>
    /// True for a shot that is only shown flying at its target (it was stopped on the way).
    /// </summary>
    public bool IsVisualOnly;
    public int LastShotObjectToKillSetGameSecond;
    /// <summary>
    /// Time before the shot leaves the firing unit, so shots of one volley leave one after another.
    /// </summary>
    public FInt RemainingEmissionDelayInPartsOfASecond = Mat.Zero;
    #endregion

    public OtherObject(int CenterX, int CenterY, Planet Planet, ForegroundObjectType Type)
    {
        this.Reinitialize(CenterX, CenterY, Planet, Type);
    }

    /// <summary>
    /// Makes the object new again for its next use: a removed object taken back from
    /// DatabaseContent's reusable pool keeps nothing of its last use.
    /// </summary>
    public void Reinitialize(int CenterX, int CenterY, Planet Planet, ForegroundObjectType Type)
    {
        this.RotationRadians = Mat.Zero;
        this.Animator = null;
        this.ToBeRemoved = false;
        this.HasBeenRemoved = false;
        this.CursorIsOver = false;
        this.DidRender = false;
        this.WorkingDistance = 0;
        this.lastCursorIsOverTurn = 0;
        this.cyclesAlive = 0;
        this.WormholeEndpoint = null;
        this.IsWormholeActive = true;
        this.NextWormholeExitOffsetIndex = 0;
        this.LastGameSecondReset_NextWormholeExitOffsetIndex = 0;
        this.ShotFrom = ZenmevelPoint.Create(0, 0);
        this.ShotBy = null;
        this.FGObjectToKill = null;
        this.ShotToKill = null;
        this.ShotBlockedForceField = null;
        this.ShotBlockedCenter = ZenmevelPoint.Create(0, 0);
        this.ShotBlockedRadius = 0;
        this.ShotDamage = 0;
        this.ShotEngineDamage = 0;
        this.ShotAttackRange = 0;
        this.IsInstaKilling = false;
        this.IsVisualOnly = false;
        this.LastShotObjectToKillSetGameSecond = 0;
        this.RemainingEmissionDelayInPartsOfASecond = Mat.Zero;

        this.Type = Type;
        this.LocationCenter = ZenmevelPoint.Create(CenterX, CenterY);
        this.DestinationPoint = this.LocationCenter;
        this.CurrentPlanet = Planet;
        ForegroundObjectAnimator animator;
        if (ForegroundObject.TypeAnimators.TryGetValue(Type, out animator))
            this.Animator = animator;
        else
            this.Animator = CreateAnimator(Type);
        string typeName = Type.ToString();
        this.IsWormhole = Type == ForegroundObjectType.Wormhole;
        this.IsResource = this.IsWormhole || Type == ForegroundObjectType.EnergyCapsule || Type == ForegroundObjectType.CrystalDeposit;
        this.IsShot = typeName.StartsWith("Shot");
        this.ShotType = this.IsShot ? typeName.Substring(4) : string.Empty;
        if (Planet == null)
            return;
        // Each kind goes to the planet lists that the simulation and the renderer walk for it.
        if (this.IsResource)
        {
            Planet.FgResources.Add(this);
            if (this.IsWormhole)
                Planet.FgWormholes.Add(this);
            else if (Type == ForegroundObjectType.EnergyCapsule)
                Planet.FgEnergyCapsules.Add(this);
            else
                Planet.FgCrystalDeposits.Add(this);
        }
        else if (this.IsShot || typeName.StartsWith("Explosion"))
            Planet.FgOtherShotsExplosions.Add(this);
        else
            Planet.FgOther.Add(this);
    }

    /// <summary>
    /// The pictures of a kind, named as LoadImages loads them: a resource's frames in
    /// Resources/(type)/ with its galaxy-view icon, a shot's Shots/(kind), an explosion's frames in
    /// Explosion/(kind)/, junk and rocks as Junk/(n) and Rock/(n). As in ForegroundObject's
    /// InitializeAnimator, one animator per type is kept in ForegroundObject.TypeAnimators, except
    /// that each explosion gets its own. A kind whose pictures were not loaded gets none and is not
    /// drawn.
    /// </summary>
    private static ForegroundObjectAnimator CreateAnimator(ForegroundObjectType Type)
    {
        string typeName = Type.ToString();
        string baseImageName;
        string farZoomImageName = string.Empty;
        if (Type == ForegroundObjectType.Wormhole || Type == ForegroundObjectType.EnergyCapsule || Type == ForegroundObjectType.CrystalDeposit)
        {
            baseImageName = "Resources/" + typeName + "/";
            farZoomImageName = Type == ForegroundObjectType.Wormhole ? "GalaxyView/Wormhole" : "GalaxyView/" + typeName + "Icon";
        }
        else if (typeName.StartsWith("Shot"))
            baseImageName = "Shots/" + typeName.Substring(4);
        else if (typeName.StartsWith("Explosion"))
            baseImageName = "Explosion/" + typeName.Substring(9) + "/";
        else if (typeName.StartsWith("Junk"))
            baseImageName = "Junk/" + typeName.Substring(4);
        else if (typeName.StartsWith("Rock"))
            baseImageName = "Rock/" + typeName.Substring(4);
        else
            return null;
        // A folder holds frames numbered from 1 (LoadImageList); any other name is one picture.
        int frames = 0;
        if (baseImageName.EndsWith("/"))
        {
            while (Game.Instance.GetGameImage(baseImageName + (frames + 1)) != null)
                frames++;
            if (frames == 0)
                return null;
        }
        else if (Game.Instance.GetGameImage(baseImageName) == null)
            return null;
        ForegroundObjectAnimator animator = new ForegroundObjectAnimator(Type);
        animator.IsTypeBasedAnimator = !typeName.StartsWith("Explosion");
        animator.BaseImageName = baseImageName;
        animator.FarZoomImageName = farZoomImageName;
        animator.MaxAnimationIndex = frames;
        animator.InitializeImages(false);
        if (animator.IsTypeBasedAnimator)
            ForegroundObject.TypeAnimators[Type] = animator;
        return animator;
    }

    /// <summary>
    /// Takes the object out of its planet's lists and out of its target's incoming shots.
    /// </summary>
    public void RemovalEventCleanup()
    {
        if (this.HasBeenRemoved)
            return;
        this.HasBeenRemoved = true;
        this.ToBeRemoved = true;
        if (this.CurrentPlanet != null)
        {
            this.CurrentPlanet.FgResources.Remove(this);
            this.CurrentPlanet.FgWormholes.Remove(this);
            this.CurrentPlanet.FgEnergyCapsules.Remove(this);
            this.CurrentPlanet.FgCrystalDeposits.Remove(this);
            this.CurrentPlanet.FgOtherShotsExplosions.Remove(this);
            this.CurrentPlanet.FgOtherMoving.Remove(this);
            this.CurrentPlanet.FgOther.Remove(this);
        }
        this.SetShotObjectToKill(null, null, false, 0, 0, null);
        this.ShotBy = null;
    }

    #region Shots
    public void SetShotObjectToKill(ForegroundObject FGObjectToKill, OtherObject ShotToKill, bool IsVisualOnly, int Damage, int EngineDamage)
    {
        this.SetShotObjectToKill(FGObjectToKill, ShotToKill, IsVisualOnly, Damage, EngineDamage, null);
    }

    /// <summary>
    /// Sets what the shot flies at and what it will do there. The unit that will take the damage
    /// (the force field if one blocks the shot) lists the shot among its incoming shots and counts
    /// its damage as on its way at once, as its once-a-second sum of those shots does, so the
    /// shooters after this one see it.
    /// </summary>
    public void SetShotObjectToKill(ForegroundObject FGObjectToKill, OtherObject ShotToKill, bool IsVisualOnly, int Damage, int EngineDamage, ForegroundObject ShotBlockedForceField)
    {
        ForegroundObject oldReceiver = this.ShotBlockedForceField != null ? this.ShotBlockedForceField : this.FGObjectToKill;
        if (oldReceiver != null && oldReceiver.TargetedByShots != null)
            oldReceiver.TargetedByShots.Remove(this);
        this.FGObjectToKill = FGObjectToKill;
        this.ShotToKill = ShotToKill;
        this.IsVisualOnly = IsVisualOnly;
        this.ShotDamage = Damage;
        this.ShotEngineDamage = EngineDamage;
        this.ShotBlockedForceField = ShotBlockedForceField;
        this.LastShotObjectToKillSetGameSecond = Game.Instance.GameSecond;
        ForegroundObject receiver = ShotBlockedForceField != null ? ShotBlockedForceField : FGObjectToKill;
        if (receiver != null && Damage > 0)
        {
            if (receiver.TargetedByShots == null)
                receiver.TargetedByShots = new List<OtherObject>();
            if (!receiver.TargetedByShots.Contains(this))
            {
                receiver.TargetedByShots.Add(this);
                if (this.ShotAttackRange > 10000000)
                    receiver.SniperIncomingShotDamage += Damage;
                else
                    receiver.NonSniperIncomingShotDamage += Damage;
                receiver.IncomingEngineDamage += EngineDamage;
                receiver.RecalculateHealthAfter();
            }
        }
    }

    /// <summary>
    /// Deals the shot's damage to what it hits: the force field in the way, or its target. A shot
    /// sent at another shot destroys that shot instead. Each shot deals its damage once.
    /// </summary>
    public void DoShotHit()
    {
        if (this.ShotToKill != null)
        {
            this.ShotToKill.ShotDamage = 0;
            this.ShotToKill.ShotEngineDamage = 0;
            this.ShotToKill.ToBeRemoved = true;
            this.ShotToKill = null;
        }
        ForegroundObject receiver = this.ShotBlockedForceField != null ? this.ShotBlockedForceField : this.FGObjectToKill;
        if (this.IsVisualOnly || receiver == null || receiver.Health <= 0 || receiver.ToBeRemoved || receiver.CurrentPlanet != this.CurrentPlanet)
        {
            this.ShotDamage = 0;
            this.ShotEngineDamage = 0;
            return;
        }
        int damage = this.ShotDamage;
        int engineDamage = this.ShotEngineDamage;
        this.ShotDamage = 0;
        this.ShotEngineDamage = 0;
        if (receiver.TargetedByShots != null)
            receiver.TargetedByShots.Remove(this);
        if (engineDamage > 0)
            receiver.EngineDamage += engineDamage;
        if (damage <= 0)
            return;
        int healthBefore = receiver.Health;
        receiver.SetHealth(healthBefore - damage, true, true, this.ShotBy);
        if (this.ShotBy != null)
            KillTargetFromShotHit(this.ShotBy, healthBefore, receiver, this.IsInstaKilling);
    }

    public static void KillTargetFromShotHit(ForegroundObject Attacker, int HealthBefore, ForegroundObject Target)
    {
        KillTargetFromShotHit(Attacker, HealthBefore, Target, false);
    }

    /// <summary>
    /// Completes a kill when a hit took Target from alive to dead: the attacker's owner gets the
    /// kill score and statistics (minor factions score nothing), the loser's statistics count the
    /// loss, and the target explodes and dies.
    /// </summary>
    public static void KillTargetFromShotHit(ForegroundObject Attacker, int HealthBefore, ForegroundObject Target, bool IsInstaKill)
    {
        if (Target == null || HealthBefore <= 0 || Target.Health > 0 || Target.ToBeRemoved)
            return;
        if (Attacker != null && Attacker.Player != null && Attacker.ActionStatus != ActionStatus.MinorFaction)
        {
            Attacker.Player.Score += Target.UnitData.KillScore;
            Attacker.Player.Stats.LogKilledShip(Target.Type, Attacker.Type);
        }
        if (Target.Player != null && Target.ActionStatus != ActionStatus.MinorFaction)
            Target.Player.Stats.LogLostShip(Target.Type);
        Target.Explode();
        Target.SetToBeRemoved(true, true);
        Target.DyingActions(Attacker != null ? Attacker.PlayerNumber : -1);
    }

    /// <summary>
    /// Returns the sound played when the shot is fired: the name of the shot type, to which the
    /// callers add "Enemy" for enemy shots.
    /// </summary>
    public string GetShotSound()
    {
        string name;
        if (!shotSoundNames.TryGetValue(this.Type, out name))
        {
            name = this.Type.ToString();
            shotSoundNames[this.Type] = name;
        }
        return name;
    }

    /// <summary>
    /// A spent blast shown at a point, for effects that hit everything in a radius at once.
    /// </summary>
    public static void AddSpecialCentralExplosionShot(int X, int Y, int PlayerNumber, Planet Planet, ForegroundObjectType ExplosionType, int Radius)
    {
        if (Planet == null)
            return;
        OtherObject explosion = DatabaseContent.GetNewReusableObject(X, Y, Planet, ExplosionType);
        explosion.ShotAttackRange = Radius;
        explosion.IsVisualOnly = true;
    }
    #endregion

    #region Movement
    /// <summary>
    /// One simulation cycle. A shot waits out its emission delay, then flies at its target (which
    /// it follows while the target lives) and is marked for removal when it arrives or its target
    /// is gone; the game then calls DoShotHit and removes it. An explosion is removed after a few
    /// cycles. Resources and wormholes stay where they are.
    /// </summary>
    public void MoveOther(bool IsDisplayOnly)
    {
        if (this.ToBeRemoved)
            return;
        if (!this.IsShot)
        {
            if (!this.IsResource && this.CurrentPlanet != null && this.CurrentPlanet.FgOtherShotsExplosions.Contains(this))
            {
                this.cyclesAlive++;
                if (this.cyclesAlive >= EXPLOSION_LIFETIME_CYCLES)
                    this.ToBeRemoved = true;
            }
            return;
        }
        if (this.RemainingEmissionDelayInPartsOfASecond > Mat.Zero)
        {
            int cycles = Game.Instance.CurrentCyclesPerTurn > 0 ? Game.Instance.CurrentCyclesPerTurn : 1;
            this.RemainingEmissionDelayInPartsOfASecond -= Mat.One / cycles;
            return;
        }
        if (this.ShotToKill != null)
        {
            if (this.ShotToKill.ToBeRemoved)
            {
                this.ShotToKill = null;
                this.ToBeRemoved = true;
                return;
            }
            this.DestinationPoint = this.ShotToKill.LocationCenter;
        }
        else if (this.ShotBlockedForceField != null || this.ShotBlockedRadius > 0)
            this.DestinationPoint = this.ShotBlockedCenter;
        else if (this.FGObjectToKill != null)
        {
            if (this.FGObjectToKill.Health <= 0 || this.FGObjectToKill.ToBeRemoved || this.FGObjectToKill.CurrentPlanet != this.CurrentPlanet)
            {
                this.ToBeRemoved = true;
                return;
            }
            this.DestinationPoint = this.FGObjectToKill.LocationCenter;
        }
        int distance = Mat.ApproxDistanceBetweenPointsFast(this.LocationCenter, this.DestinationPoint, SHOT_SPEED_PER_CYCLE);
        // A blocked shot stops at the edge of what blocks it.
        int stopDistance = this.ShotBlockedRadius > 0 ? this.ShotBlockedRadius : 0;
        if (distance <= stopDistance + SHOT_SPEED_PER_CYCLE)
        {
            this.LocationCenter = this.DestinationPoint;
            this.ToBeRemoved = true;
            return;
        }
        this.RotationRadians = Mat.AngleBetweenPointsRadians(this.LocationCenter, this.DestinationPoint);
        int dx = ((FInt)(this.DestinationPoint.X - this.LocationCenter.X) * SHOT_SPEED_PER_CYCLE / distance).IntValue;
        int dy = ((FInt)(this.DestinationPoint.Y - this.LocationCenter.Y) * SHOT_SPEED_PER_CYCLE / distance).IntValue;
        this.LocationCenter = ZenmevelPoint.Create(this.LocationCenter.X + dx, this.LocationCenter.Y + dy);
    }
    #endregion

    #region Display
    public ZenmevelRectangle CalculateDisplayBounds()
    {
        if (this.Animator == null || this.Animator.Image == null)
            return ZenmevelRectangle.Create(this.LocationCenter.X, this.LocationCenter.Y, 1, 1);
        GameImage image = this.Animator.Image;
        return ZenmevelRectangle.Create(this.LocationCenter.X - image.ImageHalfSize, this.LocationCenter.Y - image.ImageHalfSize, image.ImageSize, image.ImageSize);
    }

    /// <summary>
    /// Sets CursorIsOver. While the game runs the test is made at most once a turn, unless
    /// OverrideLastTurn is set.
    /// </summary>
    public void SetCursorIsOver(bool IsFarZoom, bool OverrideLastTurn)
    {
        if (!OverrideLastTurn && this.lastCursorIsOverTurn >= Game.Instance.Turn && Game.Instance.RunStatus == RunStatus.Running)
            return;
        this.lastCursorIsOverTurn = Game.Instance.Turn;
        if (this.Animator == null)
        {
            this.CursorIsOver = false;
            return;
        }
        if (IsFarZoom && this.Animator.FarZoomImage != null)
        {
            ZenmevelPoint screenPoint = Game.Instance.PointToCursor(this.LocationCenter);
            int halfSize = this.Animator.FarZoomImage.ImageHalfSize;
            this.CursorIsOver = Mat.ApproxDistanceBetweenPointsFast(ZenmevelMouseInput.NonGUIInstance.ScreenPoint, screenPoint, halfSize) <= halfSize;
        }
        else
        {
            int radius = this.Animator.Image != null ? this.Animator.Image.ImageHalfSize : 0;
            this.CursorIsOver = Mat.ApproxDistanceBetweenPointsFast(ZenmevelMouseInput.NonGUIInstance.WorldPoint, this.LocationCenter, radius) <= radius;
        }
    }

    public void Render(UnityRenderer R)
    {
        if (this.Animator == null)
            return;
        float rotationDegrees = (float)(this.RotationRadians * 180 / Mat.PI).ToDoubleNonSim();
        if (R.IsFarZoom && this.Animator.FarZoomImage != null)
        {
            ZenmevelPoint screenPoint = Game.Instance.PointToCursor(this.LocationCenter);
            R.DrawImage(this.Animator.FarZoomImage, screenPoint.X, screenPoint.Y, ColorMath.White, ShaderType.Normal, 0f, DrawFrom.CenterScreen);
            return;
        }
        if (this.Animator.Image == null)
            return;
        // An inactive wormhole is drawn dimmed.
        Color color = this.IsWormhole && !this.IsWormholeActive ? ColorMath.A100Gray : ColorMath.White;
        R.DrawImage(this.Animator.Image, this.LocationCenter.X, this.LocationCenter.Y, color, ShaderType.Normal, rotationDegrees, DrawFrom.CenterGameUnits);
    }

    /// <summary>
    /// Writes the name of the planet a wormhole leads to under it; other objects carry no text.
    /// </summary>
    public void RenderTextOverlay(UnityRenderer R)
    {
        if (!this.IsWormhole || this.WormholeEndpoint == null)
            return;
        if (!Game.Instance.CurrentPlanet.HumansCanSeeLinkTo(this.WormholeEndpoint))
            return;
        int halfSize = this.Animator != null && this.Animator.Image != null ? this.Animator.Image.ImageHalfSize : 0;
        ZenmevelPoint textPoint = Game.Instance.PointToCursor(this.LocationCenter.X, this.LocationCenter.Y + halfSize);
        Color color = this.WormholeEndpoint.ControllingPlayer < 0 ? ColorMath.White : Game.Instance.players[this.WormholeEndpoint.ControllingPlayer].Color;
        R.DrawDelayedGUITextAutosized(this.WormholeEndpoint.Name, textPoint.X, textPoint.Y, 10000, AnchorLocation.Up, color, FontType.IngameOverlay, DrawIn.ScreenUnits, 6);
    }
    #endregion
}
