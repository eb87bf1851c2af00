/*
 * Holds the per-group data used by the icon grouping code, plus a pool that recycles IconGroup
 * objects. GetNextFreeItem hands back the most recently released group first, or otherwise a new
 * one with an empty member list. Release empties a group and returns it to the pool.
 */
using System.Collections.Generic;
public class
    IconGroup
{
    public List<ForegroundObject> FGObjectCollection;
    public ForegroundObject FirstFGObject;
    public ZenmevelPoint WorkingGameCoordinatesCenter;
    public ZenmevelPoint WorkingScreenCoordinatesCenter;
    public ForegroundObject FGObjectWithLowestHealthPercent;
    public int NumberOfShipsRepresented;
	public int NumberOfShipsRendered;
	/// <summary>
	/// Serialized color passed to FarZoomIcon.Render as the border color key.
	/// </summary>
	public int MajoritySerializedBorderColor;
	public bool IsDetectable;
}
public class
    IconGroupAllocationPool
{
    private IconGroup result;
    private IconGroup newItem;
    private int i;
    private ForegroundObject fgObject;

    private List<IconGroup> releasedItems = new List<IconGroup>();

    public IconGroup
        GetNextFreeItem()
    {
        if (releasedItems.Count != 0)
        {
            result = releasedItems[releasedItems.Count - 1];
            releasedItems.RemoveAt(releasedItems.Count - 1);
            return result;
        }
        newItem = new IconGroup();
        newItem.FGObjectCollection = new List<ForegroundObject>();
        return newItem;
    }
    public void
        Release(IconGroup iconGroupBeingReleased, bool disassociateFGObjects)
    {
        if (disassociateFGObjects)
        {
            for (i = 0; i < iconGroupBeingReleased.FGObjectCollection.Count; i++)
            {
                fgObject = iconGroupBeingReleased.FGObjectCollection[i];
                // Only members still pointing at this group are detached. A member that already
                // moved to another group keeps its new one.
                if (fgObject.WorkingIconGroup == iconGroupBeingReleased)
                {
                    fgObject.WorkingIconGroup = null;
                }
            }
        }
        // The member list instance is reused, so a recycled group starts empty but keeps the same
        // list.
        iconGroupBeingReleased.FGObjectCollection.Clear();
        iconGroupBeingReleased.FirstFGObject = null;
        releasedItems.Add(iconGroupBeingReleased);
    }
    public void
        ClearAll()
    {
        // After this, new groups are allocated until something is released again. Groups currently
        // in use are not affected.
        releasedItems.Clear();
        result = null;
        newItem = null;
        fgObject = null;
    }
}
