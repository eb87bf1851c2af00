/*
 * Two small records pair either a ship type or a tier number with a display label and a count.
 * Each constructor looks up its label once and starts the count at 1.
 */
using System;

/// <summary>
/// Data structure to access ship count Per Type
/// </summary>
public class ShipCountData
{

    public ShipType ShipType;
    public string ShipTypeString;
    public int ShipCount;

    public ShipCountData(ShipType ShipType)
    {
        this.ShipType = ShipType;
        // ShipTypeData.Dictionary must already hold an entry for this type when the constructor
        // runs.
        ShipTypeString = ShipTypeData.Dictionary[this.ShipType].Name;
        ShipCount = 1;
    }

}//end ShipCountData


/// <summary>
/// Data structure to access ship count per Tier
/// </summary>
public class ShipLevelCountData
{
    public int ShipLevel;
    public string ShipLevelString;
    public int ShipCount;

    public ShipLevelCountData(int ShipLevel)
    {
        this.ShipLevel = ShipLevel;
        ShipCount = 1;

        // Only levels 0 to 5 get a label; any other level leaves ShipLevelString null.
        switch (this.ShipLevel)
        {
            case 0: ShipLevelString = Language.Current.GetValue("EnemyOther"); break;
            case 1: ShipLevelString = Language.Current.GetValue("EnemyMarkI"); break;
            case 2: ShipLevelString = Language.Current.GetValue("EnemyMarkII"); break;
            case 3: ShipLevelString = Language.Current.GetValue("EnemyMarkIII"); break;
            case 4: ShipLevelString = Language.Current.GetValue("EnemyMarkIV"); break;
            case 5: ShipLevelString = Language.Current.GetValue("EnemyMarkV"); break;
        }
    }

}//end ShipLevelCountData
