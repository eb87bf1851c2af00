/*
 * Hands out integer group keys so that foreground objects with the same far-zoom image, the same
 * unique niche image filename and the same invisible planetary summary group share one key. The
 * static constructor fills the shared Instances list with keys 0 to 9 and then key 10.
 * GetGroupIdentifier scans that list in order and appends a new instance, taking the next key,
 * when nothing matches. Keys only increase, and HighestExistingIdentifier reports the last one
 * handed out.
 */
using System.Collections.Generic;
using System;

public class GroupIdentifier
{
    public const int UNKNOWN_CLOAKED_SHIP_GROUP_IDENTIFIER = 10;
    public const int NICHE_IMAGE_IDENTIFIERS = 100;
    public const int MAXIMUM_POSSIBLE_DISTINCT_GROUP_IDENTIFIERS = 1032;
    readonly int PrimaryKey;
    static int nextPrimaryKey;
    static List<GroupIdentifier> Instances;

    string FarZoomImageName = string.Empty;
    string NicheImageNameIfUnique = string.Empty;
    string InvisiblePlanetarySummaryGroup = string.Empty;

    GroupIdentifier(ForegroundObject obj)
    {
        PrimaryKey = nextPrimaryKey;
        nextPrimaryKey++;
        FarZoomImageName = obj.Animator.FarZoomImageName;
        if (obj.UnitData.NicheImageIsUnique && obj.UnitData.NicheImage != null)
        {
            NicheImageNameIfUnique = obj.UnitData.NicheImage.Filename;
        }
        else
        {
            NicheImageNameIfUnique = string.Empty;
        }
        InvisiblePlanetarySummaryGroup = obj.UnitData.InvisiblePlanetarySummaryGroup;
    }

    GroupIdentifier(bool IsUnknownCloakedGroup)
    {
        // Key 10 can only be created directly after 0 to 9, so this throws at any other point in
        // the sequence.
        if (nextPrimaryKey != UNKNOWN_CLOAKED_SHIP_GROUP_IDENTIFIER)
        {
            throw new Exception("Unknown Cloaked Ship Group initialized at wrong time");
        }
        PrimaryKey = UNKNOWN_CLOAKED_SHIP_GROUP_IDENTIFIER;
        ++nextPrimaryKey;
        FarZoomImageName = string.Empty;
        NicheImageNameIfUnique = string.Empty;
        InvisiblePlanetarySummaryGroup = null;
    }

    GroupIdentifier(int ControlGroupNumber)
    {
        // The static constructor passes 0 to 9 in order, so each key equals the counter value it
        // advances past.
        if (nextPrimaryKey > 9)
        {
            throw new Exception("Control group initialized at wrong time");
        }
        PrimaryKey = ControlGroupNumber;
        ++nextPrimaryKey;
        FarZoomImageName = string.Empty;
        NicheImageNameIfUnique = string.Empty;
        InvisiblePlanetarySummaryGroup = null;
    }

    static GroupIdentifier()
    {
        nextPrimaryKey = 0;
        Instances = new List<GroupIdentifier>();
        for (int a = 0; a < UNKNOWN_CLOAKED_SHIP_GROUP_IDENTIFIER; ++a)
        {
            Instances.Add(new GroupIdentifier(a));
        }
        Instances.Add(new GroupIdentifier(true));
    }

    /// <summary>
    /// The first matching instance wins; the first object type found after startup gets key 11.
    /// </summary>
    public static int GetGroupIdentifier(ForegroundObject obj)
    {
        for (int a = 0; a < Instances.Count; a++)
        {
            if (Instances[a].Matches(obj))
            {
                return Instances[a].PrimaryKey;
            }
        }
        Instances.Add(new GroupIdentifier (obj));
        return Instances[Instances.Count - 1].PrimaryKey;
    }

    public static int HighestExistingIdentifier
    {
        // nextPrimaryKey always sits one past the last key assigned, so right after startup this
        // returns 10.
        get { return nextPrimaryKey - 1; }
    }

    private bool Matches(ForegroundObject obj)
    {
        // The niche image only counts when it is unique and non-null; otherwise the stored name
        // must be empty to match.
        if (FarZoomImageName == obj.Animator.FarZoomImageName &&
            ((NicheImageNameIfUnique == string.Empty && (!obj.UnitData.NicheImageIsUnique || obj.UnitData.NicheImage == null)) ||
             (obj.UnitData.NicheImageIsUnique && obj.UnitData.NicheImage != null && NicheImageNameIfUnique == obj.UnitData.NicheImage.Filename)) &&
            (InvisiblePlanetarySummaryGroup == obj.UnitData.InvisiblePlanetarySummaryGroup))
        {
            return true;
        }
        return false;
    }
}
