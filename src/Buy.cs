using System.Collections.Generic;

/// <summary>
/// One buy category as the build menus and the AI read it: its name and texts, the menu group it
/// belongs to, the unit types it offers, and the categories it opens in turn.
/// </summary>
public class Buy
{
    public BuyCategory Type;
    public string Name = string.Empty;
    public string Description = string.Empty;
    public string ButtonText = string.Empty;
    /// <summary>
    /// Categories with the same group share one menu slot; the game remembers which of them was
    /// opened last in each group.
    /// </summary>
    public string Group = string.Empty;
    public List<ForegroundObjectType> SubTypes = new List<ForegroundObjectType>();
    public BuyCategory[] SubCategories = new BuyCategory[0];
    /// <summary>
    /// The Buy of each entry of SubCategories, looked up the first time a menu needs them.
    /// </summary>
    public Buy[] SubCategoryBuys;
}
