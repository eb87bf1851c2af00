using System;
using System.Collections.Generic;

/// <summary>
/// The ship icons of the current planet that PlanetarySummaryWindow shows at the right side of the
/// screen: one ShipTypeSummary per look (GroupIdentifier) and side, plus one per control group of
/// the local player's that has ships anywhere, plus one for fully cloaked enemies. A summary stays
/// in the list once made, with its counts at 0 after its ships leave, until Reset; that is what
/// lets the detail window say how long ago the type was last here.
/// </summary>
public class PlanetarySummary
{
    #region Group Types
    /// <summary>
    /// The GroupAllegianceType each side's summaries get. Separate sides give separate icons per
    /// look; combined, one icon per look holds all three sides.
    /// </summary>
    public static int GroupTypeMy = 0;
    public static int GroupTypeAllies = 1;
    public static int GroupTypeEnemy = 2;
    private const int GROUP_TYPE_COUNT = 3;

    /// <summary>
    /// True puts my, allied and enemy ships of one look into a single icon (all group types 0);
    /// false keeps them apart as 0, 1 and 2.
    /// </summary>
    public static void SetGroupTypeIntegers(bool CombineIconColors)
    {
        if (CombineIconColors)
        {
            GroupTypeMy = 0;
            GroupTypeAllies = 0;
            GroupTypeEnemy = 0;
        }
        else
        {
            GroupTypeMy = 0;
            GroupTypeAllies = 1;
            GroupTypeEnemy = 2;
        }
    }
    #endregion

    #region Images
    public static GameImage Inner { get { return GetImage("Inner"); } }
    public static GameImage InnerFixedMilitary { get { return GetImage("InnerFixedMilitary"); } }
    public static GameImage InnerFixedNonMilitary { get { return GetImage("InnerFixedNonMilitary"); } }
    public static GameImage InnerMobileMilitary { get { return GetImage("InnerMobileMilitary"); } }
    public static GameImage InnerMobileNonMilitary { get { return GetImage("InnerMobileNonMilitary"); } }
    public static GameImage InnerFixedMilitaryMy { get { return GetImage("InnerFixedMilitaryMy"); } }
    public static GameImage InnerFixedNonMilitaryMy { get { return GetImage("InnerFixedNonMilitaryMy"); } }
    public static GameImage InnerMobileMilitaryMy { get { return GetImage("InnerMobileMilitaryMy"); } }
    public static GameImage InnerMobileNonMilitaryMy { get { return GetImage("InnerMobileNonMilitaryMy"); } }
    public static GameImage InnerFixedMilitaryAllied { get { return GetImage("InnerFixedMilitaryAllied"); } }
    public static GameImage InnerFixedNonMilitaryAllied { get { return GetImage("InnerFixedNonMilitaryAllied"); } }
    public static GameImage InnerMobileMilitaryAllied { get { return GetImage("InnerMobileMilitaryAllied"); } }
    public static GameImage InnerMobileNonMilitaryAllied { get { return GetImage("InnerMobileNonMilitaryAllied"); } }
    public static GameImage InnerFixedMilitaryEnemy { get { return GetImage("InnerFixedMilitaryEnemy"); } }
    public static GameImage InnerFixedNonMilitaryEnemy { get { return GetImage("InnerFixedNonMilitaryEnemy"); } }
    public static GameImage InnerMobileMilitaryEnemy { get { return GetImage("InnerMobileMilitaryEnemy"); } }
    public static GameImage InnerMobileNonMilitaryEnemy { get { return GetImage("InnerMobileNonMilitaryEnemy"); } }

    /// <summary>
    /// The images are the ones Game loads under "PlanetarySummary/"; null until then.
    /// </summary>
    private static GameImage GetImage(string Name)
    {
        return Game.Instance.GetGameImage("PlanetarySummary/" + Name);
    }
    #endregion

    /// <summary>
    /// Control groups first (0 to 9), then the cloaked enemies, then the looks ordered by side,
    /// highest ship level, and short name.
    /// </summary>
    public List<ShipTypeSummary> CurrentPlanetShipTypes = new List<ShipTypeSummary>();

    /// <summary>
    /// True when the local team sees the planet's units now (it has sighted units there, or there
    /// is no fog); otherwise enemy counts are only what the last scouting showed.
    /// </summary>
    public bool HasScouts;

    private readonly Dictionary<int, ShipTypeSummary> summariesByKey = new Dictionary<int, ShipTypeSummary>();
    private readonly ShipTypeSummary[] controlGroupSummaries = new ShipTypeSummary[GroupIdentifier.UNKNOWN_CLOAKED_SHIP_GROUP_IDENTIFIER];
    private ShipTypeSummary cloakedSummary;
    private bool cloakedSummaryListed;

    /// <summary>
    /// Forgets every summary, so icons of a planet left behind (or of the other display mode) do
    /// not linger. With AndRecalculate the list is rebuilt at once from the current planet, so
    /// call it after the game has switched planet.
    /// </summary>
    public void Reset(bool AndRecalculate)
    {
        this.summariesByKey.Clear();
        for (int i = 0; i < this.controlGroupSummaries.Length; i++)
            this.controlGroupSummaries[i] = null;
        this.cloakedSummary = null;
        this.cloakedSummaryListed = false;
        this.CurrentPlanetShipTypes.Clear();
        this.HasScouts = false;

        if (AndRecalculate)
            this.Recalculate();
    }

    /// <summary>
    /// Recounts the current planet. While a unit guide is shown (Game.ShowGuideForMark 0 or more)
    /// the list is instead one empty icon per look whose ship level is that mark.
    /// </summary>
    public void Recalculate()
    {
        Game game = Game.Instance;
        Planet planet = game.CurrentPlanet;
        if (planet == null)
        {
            this.CurrentPlanetShipTypes.Clear();
            this.HasScouts = false;
            return;
        }

        if (game.ShowGuideForMark >= 0)
        {
            this.RecalculateGuide(game.ShowGuideForMark);
            return;
        }

        this.HasScouts = game.currentVis == FoWVisibilityType.Normal;

        foreach (ShipTypeSummary summary in this.summariesByKey.Values)
            summary.Reset();
        for (int i = 0; i < this.controlGroupSummaries.Length; i++)
        {
            if (this.controlGroupSummaries[i] != null)
                this.controlGroupSummaries[i].Reset();
        }
        if (this.cloakedSummary != null)
        {
            this.cloakedSummary.Reset();
            this.cloakedSummary.ClearObjectTypePresence();
        }
        bool hasCloakedEnemies = false;

        int localPlayer = game.LocalPlayerNumber;
        List<ForegroundObject>[] units = planet.AllUnitLists;
        for (int listIndex = 0; listIndex < units.Length; listIndex++)
        {
            List<ForegroundObject> list = units[listIndex];
            for (int i = 0; i < list.Count; i++)
            {
                ForegroundObject obj = list[i];
                if (obj.UnitData == null || obj.Health <= 0 || obj.ToBeRemoved)
                    continue;

                if (obj.ActionStatus == ActionStatus.MinorFaction)
                {
                    MinorFactionStance stance = obj.UnitData.MinorFactionStance;
                    if (stance == MinorFactionStance.PlayerAlly || stance == MinorFactionStance.AllyToAll)
                        this.GetSummary(obj, GroupTypeAllies).AddAlly(obj);
                    else if (stance == MinorFactionStance.EnemyToAll || stance == MinorFactionStance.AIAlly)
                    {
                        if (this.AddEnemyIfSeen(obj, planet))
                            hasCloakedEnemies = true;
                    }
                }
                else if (obj.PlayerNumber == localPlayer)
                    this.GetSummary(obj, GroupTypeMy).AddMy(obj);
                else if (Player.AreSameTeam(obj.PlayerNumber, localPlayer))
                    this.GetSummary(obj, GroupTypeAllies).AddAlly(obj);
                else if (this.AddEnemyIfSeen(obj, planet))
                    hasCloakedEnemies = true;
            }
        }

        this.CountControlGroups(planet, localPlayer);

        int gameSecond = game.GameSecond;
        foreach (ShipTypeSummary summary in this.summariesByKey.Values)
        {
            if (summary.TotalMy > 0 || summary.TotalAllies > 0 || summary.TotalEnemy > 0)
                summary.LastHadGameSecond = gameSecond;
        }
        if (hasCloakedEnemies)
        {
            this.cloakedSummary.LastHadGameSecond = gameSecond;
            this.cloakedSummaryListed = true;
        }

        this.RebuildList();
    }

    /// <summary>
    /// A fully cloaked enemy only marks its type present in the cloaked-ships icon (true is
    /// returned); its count stays unknown. Any other enemy is counted when the local team sees the
    /// planet now, or when it was already there at the planet's last scouting.
    /// </summary>
    private bool AddEnemyIfSeen(ForegroundObject obj, Planet planet)
    {
        if (obj.CloakingLevel == CloakingLevel.Full)
        {
            if (this.cloakedSummary == null)
                this.cloakedSummary = new ShipTypeSummary(GroupIdentifier.UNKNOWN_CLOAKED_SHIP_GROUP_IDENTIFIER, GroupIdentifier.UNKNOWN_CLOAKED_SHIP_GROUP_IDENTIFIER, GroupTypeEnemy);
            this.cloakedSummary.SetTypePresent(obj);
            return true;
        }
        if (!this.HasScouts && obj.ExistedSinceGameSecond > planet.LastScoutedGameSecond)
            return false;
        this.GetSummary(obj, GroupTypeEnemy).AddEnemy(obj);
        return false;
    }

    /// <summary>
    /// One summary per look and group type, made on first use with the object's own type as its
    /// prototype.
    /// </summary>
    private ShipTypeSummary GetSummary(ForegroundObject obj, int GroupType)
    {
        int key = obj.GroupIdentifierField * GROUP_TYPE_COUNT + GroupType;
        ShipTypeSummary summary;
        if (!this.summariesByKey.TryGetValue(key, out summary))
        {
            summary = new ShipTypeSummary(obj.Type, obj.GroupIdentifierField, GroupType);
            this.summariesByKey[key] = summary;
        }
        return summary;
    }

    /// <summary>
    /// Each of the local player's ships in control group n counts in group n's icon: as "my" on
    /// this planet, as "elsewhere" on any other. A group is listed while it has ships anywhere.
    /// </summary>
    private void CountControlGroups(Planet CurrentPlanet, int LocalPlayer)
    {
        Player player = Game.Instance.players[LocalPlayer];
        for (int group = 0; group < this.controlGroupSummaries.Length; group++)
        {
            List<ForegroundObject> members = player.ControlGroups[group];
            for (int i = 0; i < members.Count; i++)
            {
                ForegroundObject obj = members[i];
                if (obj.Health <= 0 || obj.ToBeRemoved)
                    continue;
                if (this.controlGroupSummaries[group] == null)
                    this.controlGroupSummaries[group] = new ShipTypeSummary(group, group, GroupTypeMy);
                if (obj.CurrentPlanet == CurrentPlanet)
                    this.controlGroupSummaries[group].AddMy(obj);
                else
                    this.controlGroupSummaries[group].AddMyElsewhere(obj);
            }
        }
    }

    private void RebuildList()
    {
        this.CurrentPlanetShipTypes.Clear();
        for (int group = 0; group < this.controlGroupSummaries.Length; group++)
        {
            ShipTypeSummary summary = this.controlGroupSummaries[group];
            if (summary != null && (summary.HasMySinceReset || summary.HasElsewhereSinceReset))
                this.CurrentPlanetShipTypes.Add(summary);
        }
        if (this.cloakedSummary != null && this.cloakedSummaryListed)
            this.CurrentPlanetShipTypes.Add(this.cloakedSummary);

        int firstTypeIndex = this.CurrentPlanetShipTypes.Count;
        this.CurrentPlanetShipTypes.AddRange(this.summariesByKey.Values);
        this.CurrentPlanetShipTypes.Sort(firstTypeIndex, this.CurrentPlanetShipTypes.Count - firstTypeIndex, TypeOrder);
    }

    private static readonly IComparer<ShipTypeSummary> TypeOrder = new ShipTypeSummaryOrder();

    private class ShipTypeSummaryOrder : IComparer<ShipTypeSummary>
    {
        public int Compare(ShipTypeSummary s1, ShipTypeSummary s2)
        {
            int val = s1.GroupAllegianceType.CompareTo(s2.GroupAllegianceType);
            if (val != 0)
                return val;
            if (s1.ProtoType == null || s2.ProtoType == null || s1.ProtoType.UnitData == null || s2.ProtoType.UnitData == null)
                return s1.GroupIdentifier.CompareTo(s2.GroupIdentifier);
            val = s2.ProtoType.UnitData.ShipLevel.CompareTo(s1.ProtoType.UnitData.ShipLevel); // ShipLevel, from high to low.
            if (val != 0)
                return val;
            val = s1.ProtoType.UnitData.ShortName.CompareTo(s2.ProtoType.UnitData.ShortName);
            if (val != 0)
                return val;
            return s1.GroupIdentifier.CompareTo(s2.GroupIdentifier);
        }
    }

    /// <summary>
    /// The guide for a mark: one icon per look among the prototypes of that ship level, with no
    /// counts, so every icon shows uncoloured.
    /// </summary>
    private void RecalculateGuide(int Mark)
    {
        this.HasScouts = false;
        if (this.summariesByKey.Count == 0)
        {
            foreach (ForegroundObject prototype in DatabaseContent.FgPrototypes.Values)
            {
                if (prototype.UnitData == null || prototype.UnitData.ShipLevel != Mark)
                    continue;
                this.GetSummary(prototype, GroupTypeMy);
            }
        }
        this.CurrentPlanetShipTypes.Clear();
        this.CurrentPlanetShipTypes.AddRange(this.summariesByKey.Values);
        this.CurrentPlanetShipTypes.Sort(TypeOrder);
    }
}
