/// <summary>
/// Value-type holder for one left and one right value; Create fills both fields and returns the
/// result.
/// </summary>
public struct Pair<LeftType, RightType>
{
  public LeftType LeftItem;
  public RightType RightItem;

  public static Pair<LeftType, RightType> Create(LeftType LeftTypeItem, RightType RightTypeItem)
  {
    Pair<LeftType, RightType> Result;
    Result.LeftItem = LeftTypeItem;
    Result.RightItem = RightTypeItem;
    return Result;
  }
}
