/// <summary>
/// The control groups (0 to 9) one unit belongs to. Setting a group also puts the unit in, or takes
/// it out of, the owning player's list for that group, so Player.ControlGroups always matches the
/// flags held here.
/// </summary>
public class ControlGroupTracker
{
    private readonly ForegroundObject owner;
    private readonly bool[] isInGroup = new bool[10];

    public ControlGroupTracker(ForegroundObject Owner)
    {
        this.owner = Owner;
    }

    public bool this[int Group]
    {
        get
        {
            if (Group < 0 || Group >= isInGroup.Length)
                return false;
            return isInGroup[Group];
        }
        set
        {
            // A group number outside 0 to 9 names no group, so it is ignored rather than thrown on.
            if (Group < 0 || Group >= isInGroup.Length)
                return;
            if (isInGroup[Group] == value)
                return;
            isInGroup[Group] = value;
            Player player = owner.Player;
            if (player == null)
                return;
            if (value)
            {
                if (!player.ControlGroups[Group].Contains(owner))
                    player.ControlGroups[Group].Add(owner);
            }
            else
                player.ControlGroups[Group].Remove(owner);
        }
    }
}
