/// <summary>
/// Whether a tooltip line comes from an ordinary control or from a dropdown item.
/// </summary>
public enum TooltipLinePriorityType
{
    Normal,
    DropdownItem,
}
