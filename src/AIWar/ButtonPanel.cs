/*
 * Seven panel positions: None is 0 and the rest are numbered 1 through 6.
 */
namespace AIWar
{
    public enum ButtonPanel : int { None = 0, Left, Right, Center, Top, Bottom, LeftConnector }
}
