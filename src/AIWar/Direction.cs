/*
 * Nine directions, where None is zero and the default; diagonals take five through eight.
 */
namespace AIWar
{
    public enum Direction : int
    {
        None = 0,
        Up = 1,
        Down = 2,
        Left = 3,
        Right = 4,
        UpLeft = 5,
        UpRight = 6,
        DownLeft = 7,
        DownRight = 8
    }
}
