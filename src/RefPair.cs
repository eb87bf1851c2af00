/// <summary>
/// Reference-type counterpart of Pair: instances are shared by reference, so a change to LeftItem
/// or RightItem is seen by every holder.
/// </summary>
public class RefPair<LeftType, RightType>
{
  public LeftType LeftItem;
  public RightType RightItem;
  public RefPair(LeftType LeftItem, RightType RightItem)
  {
    this.LeftItem = LeftItem;
    this.RightItem = RightItem;
  }

  public static RefPair<LeftType, RightType> Create(LeftType LeftItem, RightType RightItem)
  {
    RefPair<LeftType, RightType> Result = new RefPair<LeftType, RightType>(LeftItem, RightItem);
    return Result;
  }
}
