/*
 * Creates one record per hull type holding a localized name, looked up with "HT_" plus the enum
 * name. The records go into a dictionary for lookup by type and into a list sorted alphabetically
 * by name.
 */
using System;
using System.Collections.Generic;

public class HullTypeData {
    public readonly HullType Type;
    public readonly string Name;

    public HullTypeData(HullType Type) {
        this.Type = Type;
        this.Name = Language.Current.GetValueOnce("HT_" + Type.ToString());
    }

    public static readonly Dictionary<HullType, HullTypeData> Dictionary = new Dictionary<HullType, HullTypeData>();
    public static readonly List<HullTypeData> List = new List<HullTypeData>();

    public static void Initialize() {
        // There is no guard here, and Dictionary.Add throws on an existing key, so this must run
        // only once.
        for (HullType Type = HullType.Scout; (int)Type < 17; ++Type) {
            HullTypeData NewObject = new HullTypeData(Type);
            HullTypeData.List.Add(NewObject);
            HullTypeData.Dictionary.Add(Type, NewObject);
        }
        HullTypeData.List.Sort(delegate(HullTypeData s1, HullTypeData s2) { return s1.Name.CompareTo(s2.Name); });
    }
}
