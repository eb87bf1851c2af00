/// <summary>
/// Constants shared by classes that keep one slot per player.
/// </summary>
public static class MiscConsts
{
    /// <summary>
    /// The size of Game.players: eight human slots and the two AI players.
    /// </summary>
    public const int MAX_PLAYERS = 10;
}
