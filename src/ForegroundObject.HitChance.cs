using System;
using System.Collections.Generic;

public partial class ForegroundObject
{
    #region Shorter forms of longer calls
    /// <summary>
    /// The icon-only form: one animation index and no skips, as InitializeAnimator(string) uses.
    /// </summary>
    public void InitializePlayerTypeAnimator(string FarZoomImageName)
    {
        this.InitializePlayerTypeAnimator(FarZoomImageName, 1, 0, false, Mat.Zero, false);
    }

    /// <summary>
    /// A sprite folder and an icon, with one animation index and no skips.
    /// </summary>
    public void InitializeAnimator(string BaseImageName, string FarZoomImageName)
    {
        this.InitializeAnimator(BaseImageName, FarZoomImageName, 1, 0, false, Mat.Zero, false);
    }

    /// <summary>
    /// A move the unit makes on its own: no sound, and not a player's order, so a destination the
    /// player set is kept.
    /// </summary>
    public bool SetDestination(ZenmevelPoint Destination)
    {
        return this.SetDestination(Destination, false, false);
    }

    /// <summary>
    /// A change with no responsible ship that never angers the guarded object.
    /// </summary>
    public void SetHealth(int NewHealth, bool CanAngerSelf)
    {
        this.SetHealth(NewHealth, CanAngerSelf, false, null);
    }

    public void SetHealth(int NewHealth, bool CanAngerSelf, bool CanAngerGuardedObject)
    {
        this.SetHealth(NewHealth, CanAngerSelf, CanAngerGuardedObject, null);
    }

    /// <summary>
    /// Clears from the simulation thread, not from the AI thread.
    /// </summary>
    public void ClearCommands(bool ClearCommandsThemselves, bool IsFromUser)
    {
        this.ClearCommands(ClearCommandsThemselves, IsFromUser, false);
    }
    #endregion

    #region Explosions
    /// <summary>
    /// Shows this unit blowing up where it stands: one of its type's SelfExplosionTypes is put on
    /// its planet, with the explosion sound when that planet is on screen. It deals no damage and
    /// does not remove the unit; callers that kill it call SetToBeRemoved themselves. The entry is
    /// picked by the object number, not by a random draw, so peers that differ in what they show
    /// stay in step.
    /// </summary>
    public void Explode()
    {
        Planet planet = this.CurrentPlanet;
        if (planet == null)
            planet = this.ColdStoragePlanet;
        if (planet == null || this.UnitData == null || Game.Instance.IsExportingUnitRelativeChart)
            return;
        ForegroundObjectType[] explosionTypes = this.UnitData.SelfExplosionTypes;
        if (explosionTypes == null || explosionTypes.Length == 0)
            return;
        int index = this.FGObjectNumber % explosionTypes.Length;
        if (index < 0)
            index = -index;
        DatabaseContent.GetNewReusableObject(this.LocationCenter.X, this.LocationCenter.Y, planet, explosionTypes[index]);
        if (planet == Game.Instance.CurrentPlanet)
            Game.Instance.PlaySound("ShipExplode", SoundType.Explosion);
    }

    /// <summary>
    /// Shows an area attack going off around this unit: a blast of ExplosionType, as wide as the
    /// unit's ExplosionRange, on the given planet (the unit may already have left it when it dies).
    /// The damage itself is dealt by the callers.
    /// </summary>
    public void AddSpecialCentralExplosion(Planet Planet, ForegroundObjectType ExplosionType)
    {
        if (Planet == null || ExplosionType == ForegroundObjectType.None || Game.Instance.IsExportingUnitRelativeChart)
            return;
        OtherObject.AddSpecialCentralExplosionShot(this.LocationCenter.X, this.LocationCenter.Y, this.PlayerNumber, Planet,
            ExplosionType, this.UnitData.ExplosionRange);
    }
    #endregion

    #region Damage and hit chance against this unit
    /// <summary>
    /// The damage one shot of Attacker does to this unit. The type rules (immunities, hull
    /// bonuses, armour, the attacker's munitions boost) come from this unit's type, using this
    /// unit's armour boost. Against this one unit, attackers that multiply by armour take the
    /// square root of its armour times its boost count, attackers that scale with missing health
    /// take that, and laser shots are quartered when a laser reducer protects it. This is the same
    /// reckoning the AI makes in AIUnit.GetAttackPowerAgainstThis, without the AI's preference for
    /// some targets.
    /// </summary>
    public int GetAttackPowerAgainstThis(ForegroundObject Attacker)
    {
        int result = this.UnitData.GetAttackPowerAgainstThis(Attacker, this.EffectiveArmorBoostedCount);
        if (result <= 0)
            return 0;
        if (Attacker.UnitData.AttackMultipliedByTargetArmor && this.UnitData.SquareRootOfArmorRating > 0)
        {
            if (this.EffectiveArmorBoostedCount > 0)
                result *= this.UnitData.SquareRootOfArmorRating * this.EffectiveArmorBoostedCount;
            else if (this.EffectiveArmorBoostedCount == 0)
                result *= this.UnitData.SquareRootOfArmorRating;
        }
        if (Attacker.UnitData.AttackHealthPercentageMultiplier > 0)
            result *= (Attacker.UnitData.AttackHealthPercentageMultiplier - this.HealthPercentAsInteger) * 10;
        if (this.ProtectingLaserReducer != null && Attacker.UnitData.ShotIsLazer)
            result /= 4;
        if (result < 0)
            result = 0;
        return result;
    }

    /// <summary>
    /// The chance in percent that a shot of Attacker hits this unit. -1: the attacker can never
    /// hurt it (an immunity, or no damage at all), so it should not be targeted. 0: not now (out of
    /// range, fully cloaked, or shielded). Otherwise 100, or 50
    /// for a radar-jammed attacker. Range is the distance between the centres when the caller has
    /// it (target lists do), or negative to have it measured here. An attack range at or below
    /// -1000 ignores distance. IsActualShot is true when a shot is being fired; only then is a
    /// target on another planet reported as out of reach.
    /// </summary>
    public int GetHitPercent(ForegroundObject Attacker, int Range, bool IsActualShot)
    {
        if (IsActualShot && Attacker.CurrentPlanet != this.CurrentPlanet)
            return 0;
        return this.GetHitPercentWithin(Attacker, Range, this.UnitData.LoneUnitRadius);
    }

    /// <summary>
    /// The chance that a shot of Attacker hits this force field (or exo shield) in place of the
    /// unit it protects, with the same values as GetHitPercent. The attacker only has to reach the
    /// edge of the field, and a field that is off cannot be hit.
    /// </summary>
    public int GetForceFieldHitPercent(ForegroundObject Attacker, int Range)
    {
        if (!this.IsForceFieldOn || this.Health <= 0 || this.ToBeRemoved)
            return 0;
        int radius = this.UnitData.CreatesForceField ? this.CurrentForceFieldRadius : this.UnitData.LoneUnitRadius;
        return this.GetHitPercentWithin(Attacker, Range, radius);
    }

    private int GetHitPercentWithin(ForegroundObject Attacker, int Range, int TargetRadius)
    {
        bool isShielded = this.UnitData.ShipType == ShipType.Command_Station && this.Player != null && this.Player.Type == PlayerType.AI &&
                          this.CurrentPlanet != null && this.CurrentPlanet.FgAICommandShieldingGuardPosts.Count > 0;
        int percent = this.UnitData.GetHitPercent(Attacker.UnitData, Attacker.LocationCenter, this.LocationCenter, false,
            this.EffectiveArmorBoostedCount, false, this.CloakingLevel == CloakingLevel.Full, isShielded);
        if (percent <= 0)
            return percent;
        if (Attacker.UnitData.AttackRange <= -1000)
            return percent;
        // The attacker reaches as far as its range plus its own radius, and the target is hit once
        // that reach touches its edge.
        int reach = Attacker.UnitData.AttackRange + Attacker.UnitData.LoneUnitRadius + TargetRadius;
        if (Range < 0)
            Range = Mat.ApproxDistanceBetweenPointsFast(Attacker.LocationCenter, this.LocationCenter, reach);
        if (Range > reach)
            return 0;
        return percent;
    }
    #endregion
}
