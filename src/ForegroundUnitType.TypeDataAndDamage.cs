using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

public partial class ForegroundUnitType
{
    #region Type data
    /// <summary>
    /// The name of the column of the type data that lists the buy categories a type belongs to;
    /// every other column is named after a field of this class.
    /// </summary>
    public const string IN_BUY_CATEGORIES_COLUMN = "InBuyCategories";

    private static Dictionary<ForegroundObjectType, Dictionary<string, string>> typeData;

    /// <summary>
    /// The stats of every type that has them, read once from UnitTypes.tsv in the data folder: a
    /// header line of column names, then one line per type, its ForegroundObjectType first. Only
    /// the values a line gives are held, by column name. No file, no types with data.
    /// </summary>
    public static Dictionary<ForegroundObjectType, Dictionary<string, string>> TypeData {
        get {
            if (typeData == null) {
                typeData = new Dictionary<ForegroundObjectType, Dictionary<string, string>>();
                string path = Configuration.CurrentDirectory + "UnitTypes.tsv";
                if (File.Exists(path)) {
                    string[] header = null;
                    foreach (string line in File.ReadAllLines(path)) {
                        if (line.Length == 0 || line.StartsWith("#")) {
                            continue;
                        }
                        string[] cells = line.Split('\t');
                        if (header == null) {
                            header = cells;
                            continue;
                        }
                        Dictionary<string, string> values = new Dictionary<string, string>();
                        for (int i = 1; i < cells.Length && i < header.Length; i++) {
                            if (cells[i].Length > 0) {
                                values[header[i]] = cells[i];
                            }
                        }
                        typeData[(ForegroundObjectType)Enum.Parse(typeof(ForegroundObjectType), cells[0])] = values;
                    }
                }
            }
            return typeData;
        }
    }

    /// <summary>
    /// Loads the stats of this type (speed, health, attack, costs, flags) from its line of
    /// TypeData, each value set on the field its column names. A type without a line is left
    /// uninitialized, which the constructor and the tables that build types from it treat as a
    /// type without data.
    /// </summary>
    private void InitializeType() {
        Dictionary<string, string> values;
        if (!TypeData.TryGetValue(Type, out values)) {
            IsInitialized = false;
            return;
        }
        foreach (KeyValuePair<string, string> pair in values) {
            if (pair.Key == IN_BUY_CATEGORIES_COLUMN) {
                continue;
            }
            FieldInfo field = typeof(ForegroundUnitType).GetField(pair.Key);
            if (field == null) {
                throw new Exception("No field " + pair.Key + " for the data of " + Type);
            }
            field.SetValue(this, ParseTypeDataValue(field.FieldType, pair.Value));
        }
    }

    /// <summary>
    /// One value of the type data as the field's type: bools as "1" or "0", FInts with up to three
    /// decimals ("1.5"), enums by name, arrays and sets of types (ExoShieldTypes) as
    /// comma-separated lists.
    /// </summary>
    private static object ParseTypeDataValue(System.Type FieldType, string Value) {
        if (FieldType == typeof(Dictionary<ForegroundObjectType, bool>)) {
            Dictionary<ForegroundObjectType, bool> set = new Dictionary<ForegroundObjectType, bool>();
            foreach (string part in Value.Split(',')) {
                set[(ForegroundObjectType)Enum.Parse(typeof(ForegroundObjectType), part.Trim())] = true;
            }
            return set;
        }
        if (FieldType.IsArray) {
            string[] parts = Value.Split(',');
            Array array = Array.CreateInstance(FieldType.GetElementType(), parts.Length);
            for (int i = 0; i < parts.Length; i++) {
                array.SetValue(ParseTypeDataValue(FieldType.GetElementType(), parts[i].Trim()), i);
            }
            return array;
        }
        if (FieldType.IsEnum) {
            return Enum.Parse(FieldType, Value);
        }
        if (FieldType == typeof(bool)) {
            return Configuration.ReadBool(Value);
        }
        if (FieldType == typeof(FInt)) {
            string[] parts = (Value + ".").Split('.');
            return FInt.FromParts(int.Parse(parts[0]), int.Parse((parts[1] + "000").Substring(0, 3)));
        }
        if (FieldType == typeof(string)) {
            return Value;
        }
        return Convert.ChangeType(Value, FieldType, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Sets the regeneration from the seconds a full heal takes: MaxHealth spread over that many
    /// seconds, at least 1 a second for a unit with health, and the tenfold value beside it.
    /// </summary>
    public void SetRegenRate(int SecondsToTake) {
        if (SecondsToTake <= 0 || MaxHealth <= 0) {
            RegenPerSecond = 0;
        }
        else {
            RegenPerSecond = MaxHealth / SecondsToTake;
            if (RegenPerSecond < 1) {
                RegenPerSecond = 1;
            }
        }
        RegenPerSecond10X = RegenPerSecond * 10;
    }
    #endregion

    #region Attack against this type
    /// <summary>
    /// True when Target is immune to the kind of shot Attacker fires. These are the same
    /// immunities that make a type unhittable in CalculateUnhittableTypes.
    /// </summary>
    public static bool GetIsImmune(ForegroundUnitType Target, ForegroundUnitType Attacker) {
        if (Target.ImmuneToElectricShots && Attacker.ShotIsElectric) {
            return true;
        }
        if (Target.Bulletproof && Attacker.ShotIsShell) {
            return true;
        }
        if (Target.IsImmuneToMissiles && Attacker.ShotIsMissile) {
            return true;
        }
        if (Target.IsImmuneToDarkMatter && Attacker.ShotIsDarkMatter) {
            return true;
        }
        if (Target.IsImmuneToSnipers && Attacker.ShotIsSniperBlockable) {
            return true;
        }
        if (Target.IsImmuneToBlades && Attacker.ShotIsBlades) {
            return true;
        }
        if (Target.IsImmuneToAreaOfEffectDamage && (Attacker.ShotIsAreaOfEffect || Attacker.ExplosionsEqualsDeath)) {
            return true;
        }
        if (Target.IsImmuneToLineAttackDamage && (Attacker.ShotIsBeamWeapon || Attacker.BeamWeaponStrengthConsumedByDoingDamage)) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// The multiplier on Attacker's damage against this type: the attacker's bonus against this
    /// type's hull, times this type's global bonus against it when it has one. 1 is neutral.
    /// </summary>
    public FInt GetAttackBonusAgainstThis(ForegroundUnitType Attacker) {
        FInt bonus = Mat.One;
        if (Attacker.AttackAgainstHullTypeBonuses != null && (int)HullType < Attacker.AttackAgainstHullTypeBonuses.Length) {
            bonus = Attacker.AttackAgainstHullTypeBonuses[(int)HullType];
        }
        if (GlobalAttackBonusAgainstThis > Mat.Zero) {
            bonus *= GlobalAttackBonusAgainstThis;
        }
        return bonus;
    }

    /// <summary>
    /// The damage one shot of Attacker does to a unit of this type, by the types alone. An
    /// invincible type, or one immune to the attacker's shots, takes none. Otherwise the armour of
    /// this type, less the attacker's armour piercing, comes off the attack power, and the rest is
    /// multiplied by GetAttackBonusAgainstThis. ArmorBoostedCount is the target's armour boost: a
    /// positive count multiplies the armour by count + 1, a negative one (inhibited) takes it away.
    /// An attacker that always does at least one damage does 1 when the armour swallows the rest.
    /// </summary>
    public int GetAttackPowerAgainstThisInner(ForegroundUnitType Attacker, int ArmorBoostedCount) {
        if (IsInvincible || Attacker.AttackPower <= 0 || GetIsImmune(this, Attacker)) {
            return 0;
        }
        FInt bonus = GetAttackBonusAgainstThis(Attacker);
        if (bonus <= Mat.Zero) {
            return 0;
        }
        int armor = ArmorRating;
        if (ArmorBoostedCount > 0) {
            armor *= ArmorBoostedCount + 1;
        }
        else if (ArmorBoostedCount < 0) {
            armor = 0;
        }
        armor -= Attacker.ArmorPiercing;
        if (armor < 0) {
            armor = 0;
        }
        int power = Attacker.AttackPower - armor;
        if (power > 0) {
            power = ((FInt)power * bonus).IntValue;
        }
        if (power < 1) {
            power = Attacker.AlwaysDoesAtLeastOneDamage ? 1 : 0;
        }
        return power;
    }

    /// <summary>
    /// The AI's reckoning of one shot of Attacker against a unit of this type.
    /// </summary>
    public int GetAttackPowerAgainstThis(AIUnit Attacker, int ArmorBoostedCount) {
        return GetAttackPowerAgainstThisInner(Attacker.UnitData, ArmorBoostedCount);
    }

    /// <summary>
    /// One shot of Attacker against a unit of this type, with the attacker's munitions boost: a
    /// boost of 0.5 makes 1.5 times the damage.
    /// </summary>
    public int GetAttackPowerAgainstThis(ForegroundObject Attacker, int ArmorBoostedCount) {
        int power = GetAttackPowerAgainstThisInner(Attacker.UnitData, ArmorBoostedCount);
        if (power > 0 && Attacker.EffectiveMunitionsBoostedAmount > Mat.Zero) {
            power = ((FInt)power * (Mat.One + Attacker.EffectiveMunitionsBoostedAmount)).IntValue;
        }
        return power;
    }

    /// <summary>
    /// The chance in percent that a shot of Attacker hits a unit of this type. -1 when the
    /// attacker can never hurt it (unhittable for that attacker, or no damage with this armour
    /// boost). 0 when it cannot be hit now: fully cloaked (except by attackers that insta-kill
    /// cloaked ships), shielded from all damage, or, with CheckRange, beyond the attacker's reach
    /// between the two locations (an attack range at or below -1000 has no limit). Otherwise 100,
    /// halved for an attacker under radar jamming.
    /// </summary>
    public int GetHitPercent(ForegroundUnitType Attacker, ZenmevelPoint AttackerLocation, ZenmevelPoint TargetLocation, bool CheckRange,
        int ArmorBoostedCount, bool AttackerIsRadarJammed, bool TargetIsFullyCloaked, bool TargetIsShielded) {
        if (Attacker.UnhittableTypes != null && (int)Type < Attacker.UnhittableTypes.Length && Attacker.UnhittableTypes[(int)Type]) {
            return -1;
        }
        if (GetAttackPowerAgainstThisInner(Attacker, ArmorBoostedCount) <= 0) {
            return -1;
        }
        if (TargetIsShielded || (TargetIsFullyCloaked && !Attacker.InstaKillsCloakedShips)) {
            return 0;
        }
        if (CheckRange && Attacker.AttackRange > -1000) {
            int reach = Attacker.AttackRange + Attacker.LoneUnitRadius + LoneUnitRadius;
            if (Mat.ApproxDistanceBetweenPointsFast(AttackerLocation, TargetLocation, reach) > reach) {
                return 0;
            }
        }
        return AttackerIsRadarJammed ? 50 : 100;
    }
    #endregion

    #region Hull bonuses info
    /// <summary>
    /// The hulls this type attacks with a bonus or a penalty, as "Name: 3.00x, Name: 0.50x",
    /// built once and cached in attackHullBonusesString until ResetTextLines. Empty when every
    /// multiplier is neutral.
    /// </summary>
    public string GetAttackHullBonusesString(UnityRenderer R) {
        if (attackHullBonusesString != "N") {
            return attackHullBonusesString;
        }
        StringBuilder builder = new StringBuilder();
        if (AttackAgainstHullTypeBonuses != null) {
            for (int i = 0; i < AttackAgainstHullTypeBonuses.Length; i++) {
                if (AttackAgainstHullTypeBonuses[i] == Mat.One) {
                    continue;
                }
                HullTypeData hullData;
                if (!HullTypeData.Dictionary.TryGetValue((HullType)i, out hullData)) {
                    continue;
                }
                if (builder.Length > 0) {
                    builder.Append(", ");
                }
                builder.Append(hullData.Name);
                builder.Append(": ");
                builder.Append(AttackAgainstHullTypeBonuses[i].ToDoubleNonSim().ToString("0.00"));
                builder.Append("x");
            }
        }
        attackHullBonusesString = builder.ToString();
        return attackHullBonusesString;
    }
    #endregion
}
