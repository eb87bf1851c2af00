/*
 * Builds one record per game button type, pairing the type with a category that says where the
 * button applies. Initialize walks the enum from None up to but not including Length, builds a
 * record for each value, and stores it in both a static list and a dictionary keyed by type. A
 * flag makes later calls do nothing.
 */
using System;
using System.Collections.Generic;

public class GameButtonTypeData {

    public GameButtonType Type;
    public GameButtonCategory Category;

    /// <summary>
    /// Category depends only on the type. The switch has no default, so any type not listed keeps
    /// Category at the enum's default value. For example, ProductionPlayPause lands in ShipSpecific
    /// and Scroll lands in Global.
    /// </summary>
    public GameButtonTypeData(GameButtonType Type) {
        this.Type = Type;
        switch (this.Type) {
            case GameButtonType.None:
                this.Category = GameButtonCategory.None;
                break;
            case GameButtonType.Tech:
            case GameButtonType.Buy:
            case GameButtonType.Give:
            case GameButtonType.ProductionPlayPause:
            case GameButtonType.Unload:
                this.Category = GameButtonCategory.ShipSpecific;
                break;
            case GameButtonType.BuyType:
            case GameButtonType.TechType:
            case GameButtonType.TechTypeCategory:
            case GameButtonType.BuyTypeCategory:
            case GameButtonType.BuyTypeOmni:
                this.Category = GameButtonCategory.BuyOrTech;
                break;
            case GameButtonType.Reactors:
            case GameButtonType.ShipColony:
            case GameButtonType.ShipCommand:
            case GameButtonType.ShipEngineer:
            case GameButtonType.ShipMobileBuilder:
            case GameButtonType.ShipScience:
            case GameButtonType.ShipSpaceDock:
            case GameButtonType.ShipScouts:
            case GameButtonType.LowPower:
            case GameButtonType.ShipManufactory:
            case GameButtonType.Scroll:
            case GameButtonType.OpenStatsWindow:
            case GameButtonType.OpenPerPlayerControlsWindow:
            case GameButtonType.SwitchBetweenGalaxyAndPlanetView:
                this.Category = GameButtonCategory.Global;
                break;
            case GameButtonType.BuyQueueType:
            case GameButtonType.BuyQueuePlayPause:
            case GameButtonType.BuyQueueItemDisplay:
            case GameButtonType.BuyQueueReset:
            case GameButtonType.ConstructorQueue:
                this.Category = GameButtonCategory.BuyQueue;
                break;
        }
    }

    /// <summary>
    /// Both collections are filled in ascending type order, so index 0 of List holds None's record
    /// and each later index holds the next integer type value.
    /// </summary>
    public static List<GameButtonTypeData> List = new List<GameButtonTypeData>();
    public static Dictionary<GameButtonType, GameButtonTypeData> Dictionary = new Dictionary<GameButtonType, GameButtonTypeData>();

    private static bool HasInitialized = false;
    public static void Initialize() {
        if (GameButtonTypeData.HasInitialized == false) {
            GameButtonTypeData.HasInitialized = true;
            // Incrementing the enum adds one to its integer value, so every integer from None up
            // to Length gets a record, whether or not a named member has that value. Length itself
            // is excluded.
            for (GameButtonType EachType = GameButtonType.None; (int)EachType < (int)GameButtonType.Length; ++EachType) {
                GameButtonTypeData NewObject = new GameButtonTypeData(EachType);
                GameButtonTypeData.List.Add(NewObject);
                GameButtonTypeData.Dictionary[EachType] = NewObject;
            }
        }
    }

}
