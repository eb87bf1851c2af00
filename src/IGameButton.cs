/// <summary>
/// Contract for buttons: one click handler told the click side and whether a player clicked.
/// </summary>
public interface IGameButton
{
	void DoTypeClicked( bool IsLeftClick, bool IsPlayerClick );
}
