/// <summary>
/// Font choices numbered implicitly by order, so inserting one shifts every later value.
/// </summary>
public enum FontType
{
    BlackBig,
    BlackSemiSmall,
    BlackSmall,
    ChatText,
    LightNormal,
    LightSmall,
    MediumBold,
    MediumInfo,
    MediumSmallerInfo,
    MediumTooltip,
    Normal,
    NormalSmaller,
    SemiMiniscule,
    SmallBold,
    SmallInfo,
    TinyBold,
    IngameOverlay,
    WinLossGiant,
    LightNormalNowrap,
    TinyTiny
}
