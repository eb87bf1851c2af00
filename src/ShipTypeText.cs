using System;


/// <summary>
/// Core data structure for accessing data relating to ship types
/// </summary>
public class ShipTypeText
{
	public ShipType Type;
	public string Text = string.Empty;

	/// <summary>
	/// Pairs a ShipType with the display text the caller supplies.
	/// </summary>
	public ShipTypeText(ShipType Type, string Text)
	{
		this.Type = Type;
		this.Text = Text;
	}

}
