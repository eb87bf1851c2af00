/*
 * Implements one cell of the command-button grid held in Game.Instance.ButtonRows, whose look and
 * behavior follow its Type and the object stored in Tag. Assigning Type runs InitializeType, which
 * resets the display state and, for a highlighted category tab, fills rows 2 and up with child
 * buttons; Buy and Tech clicks fill row 1 with those tabs, so one click cascades into a whole
 * menu. DoTypeClicked records menu choices in shared game fields or sends GameCommands,
 * HandleMouseover feeds tooltips and detail windows, and RenderSelf picks a tint and draws a
 * cached texture plus labels. Callers set Tag, SecondaryTag and ParentButton before Type, because
 * initialization reads Tag.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class GameButton : IGameButton, IBoundedSelfRenderer
{
    /// <summary>
    /// Number of entry columns per page of the omnipotent buy grid, and the column index (plus one)
    /// of its right-hand scroll buttons. It is also reused as the step of 10 when the Build10
    /// modifier is held, and as the page size of the page-scroll buttons.
    /// </summary>
    private const int OmniColumns = 10;
    /// <summary>
    /// Shared scroll offset of the omnipotent buy grid, counted in columns of five entries.
    /// InitializeType skips the first 5 * OmniIndex entries, so OmniIndex 3 starts the page at
    /// entry 15. Being static, it persists across rebuilds and is the same for every button.
    /// </summary>
    private static int OmniIndex = 0;
    /// <summary>
    /// Highest allowed OmniIndex. It is computed lazily on a Scroll click while it is still 0; see
    /// the worked example in DoTypeClicked.
    /// </summary>
    private static int MaxOmniIndex = 0;

    public const int BUTTON_WIDTH = 40;
    public const int BUTTON_HEIGHT = 35;
    public const int BUTTON_HEIGHT_AND_SPACING = 48;

    /// <summary>
    /// Main icon. For most types InitializeType loads it, and it becomes the second layer of the
    /// cached GameButtonImage, drawn over BgImage.
    /// </summary>
    public GameImage Image;
    /// <summary>
    /// Second icon used by the two-state queue buttons. RenderSelf shows it when the tagged
    /// object's queue is not looping (BuyQueueType) or not enabled (the two play/pause types), and
    /// shows Image otherwise.
    /// </summary>
    public GameImage ImageAlt;
    /// <summary>
    /// Check-mark overlay, loaded by the first TechType initialization and used as the third layer
    /// on techs that are already unlocked.
    /// </summary>
    public static GameImage TechCheckImage = null;

    /// <summary>
    /// Background frames shared by all buttons. The first constructor call loads them and later
    /// calls reuse them; BuyType, queue entries, tech buttons and category tabs take one of them as
    /// BgImage.
    /// </summary>
    private static GameImage imgQueue = null;
    private static GameImage imgBuy = null;
    private static GameImage imgTech = null;
    private static GameImage imgEmpty = null;

    /// <summary>
    /// Set by each type whose behavior reads Tag. While it is false, InitializeType clears Tag,
    /// SecondaryTag and ParentButton at its end, so a grid cell reassigned to a plain type keeps no
    /// stale object.
    /// </summary>
    private bool IsTagBased = false;
    /// <summary>
    /// When set, RenderSelf builds and draws the texture variant that carries the TechCheckImage
    /// overlay. TechTypeCategory sets it on each child tech the related player has already
    /// unlocked.
    /// </summary>
    public bool DrawTechCheck = false;
    /// <summary>
    /// UseBuildHighlight marks a button as one tab of a selectable group. RenderSelf dims such a
    /// button to Light while IsHighlighted is false, so only the chosen tab of the group shows at
    /// full brightness.
    /// </summary>
    public bool UseBuildHighlight = false;
    public bool IsHighlighted = false;
    /// <summary>
    /// Deepest grid row used by this tab's child buttons, written by the highlighted tab during
    /// InitializeType. The Buy click reads it right after assigning the tab's Type and places the
    /// queue controls one row below. The default 2 is the first child row.
    /// </summary>
    public int MaxShopY = 2;
    /// <summary>
    /// Payload whose expected type depends on Type: a ForegroundUnitType for BuyType, a Buy for buy
    /// tabs, a TechType for tech buttons, a ForegroundObject for queue controls and
    /// ConstructorQueue, a BuyQueueItem for queue entries and an int direction code for Scroll.
    /// Most readers check the runtime type and return early on a mismatch.
    /// </summary>
    public object Tag;
    /// <summary>
    /// Optional int template index for BuyType and BuyQueueItemDisplay buttons, selecting one entry
    /// of the unit's ModularShipTemplates. A null or non-int value is read as -1, meaning no
    /// template.
    /// </summary>
    public object SecondaryTag;
    /// <summary>
    /// The tab or top-level button whose initialization or click placed this button in the grid.
    /// </summary>
    public GameButton ParentButton;
    /// <summary>
    /// Lets RenderSelf use DisabledLight instead of DisabledFull for a disabled button, and is
    /// passed to BuyTypeDetailWindow on hover. InitializeType resets it to false.
    /// </summary>
    public bool AreAllDisabled = false;

    /// <summary>
    /// Grid position. Col matters for buy tabs: the tab in column 0 supplies the default choice of
    /// its group.
    /// </summary>
    public int Row;
    public int Col;
    public bool SkipMouseOver;

    private GameButtonType type;
    /// <summary>
    /// Changing Type reinitializes the button through InitializeType. Assigning the value it
    /// already holds does nothing, which is why rows are first reset to None before their cells get
    /// new types.
    /// </summary>
    public GameButtonType Type
    {
        get { return this.type; }
        set
        {
            if (this.type == value)
                return;
            this.type = value;
            InitializeType();
        }
    }
    private bool isEnabled;
    /// <summary>
    /// Enabling or disabling runs EnableType or DisableType, but only on a real change. The field
    /// is written first, so the click that EnableType runs for Buy and Tech buttons already sees
    /// the button as enabled and passes DoTypeClicked's enabled check.
    /// </summary>
    public bool IsEnabled
    {
        get { return isEnabled; }
        set
        {
            if (this.isEnabled == value)
                return;
            this.isEnabled = value;
            if(!this.isEnabled)
                this.DisableType();
            else
                this.EnableType();
        }
    }
    /// <summary>
    /// A button counts as visible when it has an image, center text or any type other than None.
    /// DoTypeClicked ignores invisible buttons, so a cell reset to None stops reacting to clicks.
    /// </summary>
    public bool IsVisible
    {
        get
        {
            return (this.Image != null || this.CenterText != String.Empty || this.type != GameButtonType.None);
        }
    }

    /// <summary>
    /// Forces the Red render status in RenderSelf. BuyQueueReset sets it every frame, and the three
    /// window buttons color their label red with it.
    /// </summary>
    public bool IsRedFlash = false;
    public GameImage BgImage = null;
    public string CenterText = String.Empty;
    public FontType CenterTextFont = FontType.SmallBold;
    /// <summary>
    /// Color of CenterText, passed straight to DrawTextViaRenderer.
    /// </summary>
    public Color BgColorToUse = ColorMath.White;
    /// <summary>
    /// Sound played after a click handler runs to its end; an empty string means no sound.
    /// InitializeType sets it per type.
    /// </summary>
    private string ClickSound = String.Empty;

    /// <summary>
    /// Setting Type here runs InitializeType only if the value differs from the field's default.
    /// Tag is still null at this point, so tag-based types stop at their null check and stay blank
    /// until a caller gives the cell a Tag and a new Type.
    /// </summary>
    public GameButton(int Row, int Col, GameButtonType Type)
    {
        this.Row = Row;
        this.Col = Col;
        this.Type = Type;
        if (imgQueue == null)
            imgQueue = Game.Instance.GetGameImage("ButtonQueue");
        if (imgBuy == null)
            imgBuy = Game.Instance.GetGameImage("ButtonBuy");
        if (imgTech == null)
            imgTech = Game.Instance.GetGameImage("ButtonTech");
        if (imgEmpty == null)
            imgEmpty = Game.Instance.GetGameImage("ButtonEmpty");
        // The GUI style comes from the active skin's custom styles and is exposed through the
        // Style property.
        this.style = MainCameraLogic.Instance.CurrentSkin.customStyles[Game.STYLE_CUSTOM_BUTTON];
    }

    /// <summary>
    /// Rebuilds the button for its current type. Every display field is reset first, then the
    /// switch loads images, texts, sounds and enabled state. A highlighted category tab also clears
    /// rows 2 and up and lays out its children by assigning Tag, SecondaryTag and ParentButton and
    /// then Type on the target cells, which runs this method again for each child.
    /// </summary>
    private void InitializeType()
    {
        this.Image = null;
        this.CenterText = String.Empty;
        this.BgImage = null;
        // Turning IsEnabled off calls DisableType when the button was on, and DisableType reads
        // the type already assigned, so a cell that becomes Tech or Buy while enabled clears rows
        // 1 and up here.
        this.IsEnabled = false;
        this.DrawTechCheck = false;
        this.UseBuildHighlight = false;
        this.IsHighlighted = false;
        this.AreAllDisabled = false;
        this.IsRedFlash = false;

        switch (this.type)
        {
            // The top-level Tech and Buy buttons only get their image here; their menus are built
            // when they are enabled or clicked.
            case GameButtonType.Tech:
            case GameButtonType.Buy:
                this.Image = Game.Instance.GetGameImage("MapButton");
                break;
            case GameButtonType.Give:
                this.Image = Game.Instance.GetGameImage("GiveButton");
                this.ClickSound = "TabChange";
                break;
            case GameButtonType.Unload:
                this.Image = Game.Instance.GetGameImage("ButtonUnload");
                this.ClickSound = "TabChange";
                break;
            case GameButtonType.ConstructorQueue:
                this.IsTagBased = true;
                this.Image = Game.Instance.GetGameImage("ButtonEmpty");
                this.ClickSound = "TabChange";
                break;
            // The three window buttons are enabled at once and act on click without reading any
            // tag.
            case GameButtonType.OpenStatsWindow:
                this.Image = Game.Instance.GetGameImage("ButtonEmpty");
                this.ClickSound = "TabChange";
                this.IsEnabled = true;
                break;
            case GameButtonType.OpenPerPlayerControlsWindow:
                this.Image = Game.Instance.GetGameImage("ButtonEmpty");
                this.ClickSound = "TabChange";
                this.IsEnabled = true;
                break;
            case GameButtonType.SwitchBetweenGalaxyAndPlanetView:
                this.Image = Game.Instance.GetGameImage("ButtonEmpty");
                this.ClickSound = "TabChange";
                this.IsEnabled = true;
                break;
            case GameButtonType.ShipColony:
                this.Image = Game.Instance.GetGameImage("ButtonColony");
                this.ClickSound = "TabChange";
                break;
            case GameButtonType.ShipCommand:
                this.Image = Game.Instance.GetGameImage("ButtonCommand");
                this.ClickSound = "TabChange";
                break;
            case GameButtonType.ShipEngineer:
                this.Image = Game.Instance.GetGameImage("ButtonEngineer");
                this.ClickSound = "TabChange";
                break;
            case GameButtonType.ShipMobileBuilder:
                this.Image = Game.Instance.GetGameImage("ButtonMobileBuilder");
                this.ClickSound = "TabChange";
                break;
            case GameButtonType.ShipScience:
                this.Image = Game.Instance.GetGameImage("ButtonScience");
                this.ClickSound = "TabChange";
                break;
            case GameButtonType.ShipSpaceDock:
                this.Image = Game.Instance.GetGameImage("ButtonSpaceDock");
                this.ClickSound = "TabChange";
                break;
            case GameButtonType.Reactors:
                this.Image = Game.Instance.GetGameImage("ButtonReactors");
                this.ClickSound = "TabChange";
                break;
            case GameButtonType.LowPower:
                this.Image = Game.Instance.GetGameImage("ButtonLowPower");
                this.ClickSound = "TabChange";
                break;
            case GameButtonType.ShipManufactory:
                this.Image = Game.Instance.GetGameImage("ButtonManufactory");
                this.ClickSound = "TabChange";
                break;
            case GameButtonType.ShipScouts:
                this.Image = Game.Instance.GetGameImage("ButtonScouts");
                this.ClickSound = "TabChange";
                break;
            // A single purchasable unit. It is enabled when the unit has no prerequisite tech or
            // the related player has already unlocked that prerequisite.
            case GameButtonType.BuyType:
                this.IsTagBased = true;
                if (this.Tag == null || !(this.Tag is ForegroundUnitType))
                    return;
                ForegroundUnitType uType = (ForegroundUnitType)this.Tag;
                this.ClickSound = "ButtonClick";
                this.BgImage = imgBuy;
                this.CenterText = uType.ButtonText;
                if (uType.Prerequisite == TechType.None)
                    this.IsEnabled = true;
                else
                    this.IsEnabled = Game.Instance.players[Game.Instance.relatedPlayer].UnlockedTechTypes.ContainsKey(uType.Prerequisite);
                // The icon is looked up from the unit's BuyText. If none loads, the Fighter icon
                // is used and the unit's ShortName replaces ButtonText as the center text.
                this.Image = Game.Instance.GetGameImage("Buy/" + uType.BuyText);
                if (this.Image == null)
                {
                    this.Image = Game.Instance.GetGameImage("Buy/" + "Fighter");
                    this.CenterText = uType.ShortName;
                }
                break;
            // A buy tab in row 1. Only the highlighted tab of its group lays out units; clicking a
            // tab stores its type in LastBuyGroupCategories and sets SelectedChanged, and the
            // choice takes effect the next time the tabs are initialized.
            case GameButtonType.BuyTypeCategory:
                this.IsTagBased = true;
                {
                    if (this.Tag == null || !(this.Tag is Buy))
                        return;
                    this.IsEnabled = true;
                    Buy cat = (Buy)this.Tag;
                    this.CenterText = cat.ButtonText;
                    this.CenterTextFont = FontType.TinyBold;
                    this.ClickSound = "TabChange";
                    this.BgImage = imgEmpty;

                    // Layout needs a selected builder. With no selection the tab is still shown
                    // and enabled, but no children are placed and MaxShopY keeps its old value.
                    if (Game.Instance.selectedObjs.Count == 0)
                        return;
                    ForegroundObject first = Game.Instance.selectedObjs[0];

                    Dictionary<TechType, bool> unlockedTechTypes = Game.Instance.players[Game.Instance.relatedPlayer].UnlockedTechTypes;

                    // The tab in column 0 becomes the group's default choice when nothing has been
                    // picked for that group yet, so a fresh menu opens on its first tab.
                    if (Col == 0 && !Game.Instance.LastBuyGroupCategories.ContainsKey(cat.Group))
                        Game.Instance.LastBuyGroupCategories[cat.Group] = cat.Type;

                    this.UseBuildHighlight = true;
                    this.IsHighlighted = Game.Instance.LastBuyGroupCategories[cat.Group] == cat.Type;
                    if (this.IsHighlighted)
                    {
                        // Cells are reset to None first, so the Type assignments below always
                        // differ from the old value and each child is fully initialized.
                        ClearButtonRowAndAbove(2);

                        GameButton newButton;

                        // StartY is the first child row. CurrentY and CurrentX walk the grid, and
                        // MaxY records the deepest row used, which becomes MaxShopY.
                        int StartY = 2;
                        int CurrentY = 2;
                        int CurrentX = 0;
                        int MaxY = 2;

                        bool isFirst = true;

                        bool needsModuleSet = false;
                        // If any subtype has modular ship templates, the whole tab uses the
                        // one-row-per-unit layout below instead of the column layouts.
                        foreach (ForegroundObjectType fgType in cat.SubTypes)
                        {
                            if (DatabaseContent.UnitTypes.ContainsKey(fgType))
                            {
                                ForegroundUnitType subUnitType = DatabaseContent.UnitTypes[fgType];
                                if (subUnitType.ModularShipTemplates != null && subUnitType.ModularShipTemplates.Length > 0)
                                {
                                    needsModuleSet = true;
                                    break;
                                }
                            }
                        }

                        // Modular layout: each unit gets its own row. Column 0 is the plain unit
                        // and columns 1, 2, ... are its templates, with SecondaryTag holding
                        // template index 0, 1, .... A unit with 2 templates on row 3 fills (3,0),
                        // then (3,1) for template 0 and (3,2) for template 1, stopping early at
                        // the end of the row.
                        if (needsModuleSet)
                        {
                            // MaxY is set from the full subtype count before any entry is filtered
                            // out; with 3 subtypes it is 2 + 3 - 1 = 4.
                            MaxY = CurrentY + (cat.SubTypes.Count - 1);

                            for (int index = 0; index < cat.SubTypes.Count; index++)
                            {
                                ForegroundObjectType fgType = cat.SubTypes[index];
                                ForegroundUnitType newUnit = Game.Instance.players[Game.Instance.relatedPlayer].UnitTypes[fgType];
                                // A builder restricted by BuildLimitedToType shows only that one
                                // type. The same filter is repeated in the other two layouts.
                                if (first.UnitData.BuildLimitedToType != ForegroundObjectType.None && first.UnitData.BuildLimitedToType != fgType)
                                    continue;

                                // Bonus ship types below level 5 appear only once the player has
                                // unlocked that ship type, unless the unit is a mercenary ship.
                                if (newUnit.ShipLevel < 5 && DatabaseContent.BonusShipTypeDictionary.ContainsKey(newUnit.ShipType))
                                    if (!Game.Instance.players[Game.Instance.relatedPlayer].UnlockedBonusShipTypes.ContainsKey(newUnit.ShipType) && !newUnit.IsMercenaryShip)
                                        continue;

                                if (isFirst)
                                    isFirst = false;
                                else
                                    CurrentY++;
                                CurrentX = 0;
                                newButton = Game.Instance.ButtonRows[CurrentY][CurrentX];
                                newButton.Tag = newUnit;
                                newButton.SecondaryTag = null;
                                newButton.ParentButton = this;
                                newButton.Type = GameButtonType.BuyType;
                                CurrentX++;

                                if (newUnit.ModularShipTemplates != null)
                                {
                                    // CurrentX - 1 is the template index of the cell. The loop
                                    // ends after the last template or at the last cell of the row,
                                    // whichever comes first.
                                    while (CurrentX - 1 < newUnit.ModularShipTemplates.Length && CurrentX < Game.Instance.ButtonRows[CurrentY].Length)
                                    {
                                        newButton = Game.Instance.ButtonRows[CurrentY][CurrentX];
                                        newButton.Tag = newUnit;
                                        newButton.SecondaryTag = CurrentX - 1;
                                        newButton.ParentButton = this;
                                        newButton.Type = GameButtonType.BuyType;
                                        CurrentX++;
                                    }
                                }
                            }
                        }
                        else if (cat.SubCategories.Length > 0)
                        {
                            // Subcategory layout. The Buy entries for SubCategories are looked up
                            // once and cached on the category in SubCategoryBuys; the BuyType and
                            // queue-entry clicks search that cache too.
                            if (cat.SubCategoryBuys == null)
                            {
                                cat.SubCategoryBuys = new Buy[cat.SubCategories.Length];
                                for (int currCat = 0; currCat < cat.SubCategoryBuys.Length; currCat++)
                                    cat.SubCategoryBuys[currCat] = DatabaseContent.BuyCategories[cat.SubCategories[currCat]];
                            }

                            // Columns follow entry position and rows follow subcategory. With
                            // subcategories A = [a0, a1] and B = [b0, b1], a0 goes to (2,0), b0 to
                            // (3,0), then a1 starts a new column at (2,1) and b1 goes to (3,1).
                            // The number of columns comes from the first subcategory's length
                            // only.
                            int maxTypeLength = cat.SubCategoryBuys[0].SubTypes.Count;
                            for (int firstIndex = 0; firstIndex < maxTypeLength; firstIndex++)
                            {
                                for (int secondIndex = 0; secondIndex < cat.SubCategoryBuys.Length; secondIndex++)
                                {
                                    if (cat.SubCategoryBuys.Length <= secondIndex)
                                        continue;
                                    if (cat.SubCategoryBuys[secondIndex].SubTypes.Count <= firstIndex)
                                        continue;

                                    ForegroundObjectType fgType = cat.SubCategoryBuys[secondIndex].SubTypes[firstIndex];

                                    ForegroundUnitType newUnit = Game.Instance.players[Game.Instance.relatedPlayer].UnitTypes[fgType];
                                    if (first.UnitData.BuildLimitedToType != ForegroundObjectType.None && first.UnitData.BuildLimitedToType != fgType)
                                        continue;

                                    if (newUnit.ShipLevel < 5 && DatabaseContent.BonusShipTypeDictionary.ContainsKey(newUnit.ShipType))
                                        if (!Game.Instance.players[Game.Instance.relatedPlayer].UnlockedBonusShipTypes.ContainsKey(newUnit.ShipType) && !newUnit.IsMercenaryShip)
                                            continue;

                                    // The very first entry stays at (2,0). Later entries move down
                                    // a row for each further subcategory and start a new column at
                                    // StartY when the entry index advances. A filtered entry skips
                                    // this movement, so the next entry takes its cell.
                                    if (firstIndex > 0 || secondIndex > 0)
                                    {
                                        if (secondIndex > 0)
                                            CurrentY++;
                                        else
                                        {
                                            CurrentY = StartY;
                                            CurrentX++;
                                        }
                                    }
                                    if (CurrentY > MaxY)
                                        MaxY = CurrentY;
                                    // Past the row's last cell the inner loop stops; the outer
                                    // loop goes on with the next entry index.
                                    if (Game.Instance.ButtonRows[CurrentY].Length <= CurrentX)
                                        break;

                                    newButton = Game.Instance.ButtonRows[CurrentY][CurrentX];
                                    newButton.Tag = newUnit;
                                    newButton.SecondaryTag = null;
                                    newButton.ParentButton = this;
                                    newButton.Type = GameButtonType.BuyType;
                                }
                            }
                        }
                        else
                        {
                            // Plain layout: an entry flagged IsStackedOnPriorBuyEntry goes below
                            // the previous one, any other entry starts a new column back at row 2.
                            // The list [x, y (stacked), z] fills (2,0), (3,0) and then (2,1).
                            foreach (ForegroundObjectType fgType in cat.SubTypes)
                            {
                                ForegroundUnitType newUnit = Game.Instance.players[Game.Instance.relatedPlayer].UnitTypes[fgType];
                                if (first.UnitData.BuildLimitedToType != ForegroundObjectType.None && first.UnitData.BuildLimitedToType != fgType)
                                    continue;

                                if (newUnit.ShipLevel < 5 && DatabaseContent.BonusShipTypeDictionary.ContainsKey(newUnit.ShipType))
                                    if (!Game.Instance.players[Game.Instance.relatedPlayer].UnlockedBonusShipTypes.ContainsKey(newUnit.ShipType) && !newUnit.IsMercenaryShip)
                                        continue;

                                if (isFirst)
                                    isFirst = false;
                                else
                                {
                                    if (newUnit.IsStackedOnPriorBuyEntry)
                                        CurrentY++;
                                    else
                                    {
                                        CurrentY = StartY;
                                        CurrentX++;
                                    }
                                }
                                if (CurrentY > MaxY)
                                    MaxY = CurrentY;
                                // Running out of columns ends the layout for the rest of the list.
                                if (Game.Instance.ButtonRows[CurrentY].Length <= CurrentX)
                                    break;

                                newButton = Game.Instance.ButtonRows[CurrentY][CurrentX];
                                newButton.Tag = newUnit;
                                newButton.SecondaryTag = null;
                                newButton.ParentButton = this;
                                newButton.Type = GameButtonType.BuyType;
                            }
                        }


                        // The Buy click reads this straight after assigning this tab's Type, to
                        // place the queue row.
                        this.MaxShopY = MaxY;
                    }
                }
                break;
            // Paged grid of every unit in the omnipotent category. Column 0 and column OmniColumns
            // + 1 hold scroll buttons, and the columns between them show entries from 5 *
            // OmniIndex on, five per column.
            case GameButtonType.BuyTypeOmni:
                this.IsTagBased = true;
                {
                    if (this.Tag == null || !(this.Tag is Buy))
                        return;
                    this.IsEnabled = true;
                    Buy cat = (Buy)this.Tag;
                    this.CenterText = cat.ButtonText;
                    this.ClickSound = "TabChange";
                    this.BgImage = imgBuy;

                    Dictionary<TechType, bool> unlockedTechTypes = Game.Instance.players[Game.Instance.relatedPlayer].UnlockedTechTypes;

                    if (Col == 0 && !Game.Instance.LastBuyGroupCategories.ContainsKey(cat.Group))
                        Game.Instance.LastBuyGroupCategories[cat.Group] = cat.Type;

                    this.UseBuildHighlight = true;
                    this.IsHighlighted = Game.Instance.LastBuyGroupCategories[cat.Group] == cat.Type;
                    if (this.IsHighlighted)
                    {
                        ClearButtonRowAndAbove(2);

                        GameButton newButton;
                        int StartY = 2;
                        int CurrentY = 2;
                        int CurrentX = 0;
                        int MaxY = 2;
                        bool isFirst = true;
                        int LocationInFullArray = 0;

                        // Left scroll buttons: Tag 1 steps back one column and Tag 3 back one
                        // page. DoTypeClicked interprets these codes.
                        newButton = Game.Instance.ButtonRows[2][0];
                        newButton.ParentButton = this;
                        newButton.Tag = 1;
                        newButton.SecondaryTag = null;
                        newButton.Type = GameButtonType.Scroll;
                        newButton.Image = Game.Instance.GetGameImage("BuyQueuePlay");

                        newButton = Game.Instance.ButtonRows[3][0];
                        newButton.ParentButton = this;
                        newButton.Tag = 3;
                        newButton.SecondaryTag = null;
                        newButton.Type = GameButtonType.Scroll;
                        newButton.Image = Game.Instance.GetGameImage("BuyQueueOnce");

                        CurrentX++;

                        foreach (ForegroundObjectType fgType in cat.SubTypes)
                        {
                            // Entries before the current page are skipped but still counted in
                            // LocationInFullArray, which the page-end test below compares against.
                            if (LocationInFullArray < 5 * OmniIndex)
                            {
                                LocationInFullArray++;
                                continue;
                            }

                            // Stops once the count passes the end of the page; with OmniIndex 2
                            // that is past 5 * (10 + 2) = 60.
                            if (LocationInFullArray > 5 * (OmniColumns + OmniIndex))
                                break;

                            ForegroundUnitType newUnit = Game.Instance.players[Game.Instance.relatedPlayer].UnitTypes[fgType];

                            // Unlike the other layouts, this bonus-ship filter applies at every
                            // ShipLevel.
                            if (DatabaseContent.BonusShipTypeDictionary.ContainsKey(newUnit.ShipType))
                                if (!Game.Instance.players[Game.Instance.relatedPlayer].UnlockedBonusShipTypes.ContainsKey(newUnit.ShipType) && !newUnit.IsMercenaryShip)
                                    continue;

                            if (isFirst)
                                isFirst = false;
                            else
                            {
                                // Fills rows 2 to 6 of a column, then wraps to row 2 of the next
                                // column.
                                if (CurrentY <= 5)
                                    CurrentY++;
                                else
                                {
                                    CurrentY = StartY;
                                    CurrentX++;
                                }
                            }
                            if (CurrentY > MaxY)
                                MaxY = CurrentY;
                            if (Game.Instance.ButtonRows[CurrentY].Length <= CurrentX)
                                break;

                            // A Fighter entry gets a button only in row 2. In lower rows its cell
                            // stays as cleared, but the entry still counts toward the page.
                            if (newUnit.Type != ForegroundObjectType.Fighter || CurrentY <= 2)
                            {
                                newButton = Game.Instance.ButtonRows[CurrentY][CurrentX];
                                newButton.Tag = newUnit;
                                newButton.SecondaryTag = null;
                                newButton.ParentButton = this;
                                newButton.Type = GameButtonType.BuyType;

                            }

                            LocationInFullArray++;
                        }

                        // Right scroll buttons at column OmniColumns + 1: Tag 2 steps forward one
                        // column and Tag 4 forward one page.
                        newButton = Game.Instance.ButtonRows[2][OmniColumns + 1];
                        newButton.ParentButton = this;
                        newButton.Tag = 2;
                        newButton.SecondaryTag = null;
                        newButton.Type = GameButtonType.Scroll;
                        newButton.Image = Game.Instance.GetGameImage("BuyQueuePlay");

                        newButton = Game.Instance.ButtonRows[3][OmniColumns + 1];
                        newButton.ParentButton = this;
                        newButton.Tag = 4;
                        newButton.SecondaryTag = null;
                        newButton.Type = GameButtonType.Scroll;
                        newButton.Image = Game.Instance.GetGameImage("BuyQueueOnce");

                        this.MaxShopY = MaxY;
                    }
                }
                break;
            // Scroll buttons are enabled at once; their direction code stays in Tag, which
            // IsTagBased keeps.
            case GameButtonType.Scroll:
                this.IsTagBased = true;
                this.ClickSound = "ButtonClick";
                this.IsEnabled = true;
                break;
            // Loop toggle for the selected builder's queue. RenderSelf shows Image while that
            // queue loops and ImageAlt while it doesn't.
            case GameButtonType.BuyQueueType:
                this.IsTagBased = true;
                if (this.Tag == null || !(this.Tag is ForegroundObject))
                    return;
                this.Image = Game.Instance.GetGameImage("BuyQueueRepeat");
                this.ImageAlt = Game.Instance.GetGameImage("BuyQueueOnce");
                this.ClickSound = "ButtonClick";
                break;
            // The play/pause toggles show Image (pause) while the tagged object's queue is enabled
            // and ImageAlt (play) while it is not.
            case GameButtonType.BuyQueuePlayPause:
            case GameButtonType.ProductionPlayPause:
                this.IsTagBased = true;
                this.Image = Game.Instance.GetGameImage("BuyQueuePause");
                this.ImageAlt = Game.Instance.GetGameImage("BuyQueuePlay");
                this.ClickSound = "ButtonClick";
                if (this.Tag == null || !(this.Tag is ForegroundObject))
                    break;
                break;
            case GameButtonType.BuyQueueReset:
                this.Image = Game.Instance.GetGameImage("BuyQueueReset");
                this.ClickSound = "ButtonClick";
                break;
            // A queued entry. Its icon and text come from the prototype of the type to build, with
            // the same Fighter-icon and ShortName fallback as BuyType.
            case GameButtonType.BuyQueueItemDisplay:
                this.IsTagBased = true;
                if (this.Tag == null || !(this.Tag is BuyQueueItem))
                    return;
                BuyQueueItem item = (BuyQueueItem)this.Tag;
                ForegroundUnitType uType2 = DatabaseContent.FgPrototypes[item.TypeToBuild].UnitData;
                this.CenterText = uType2.ButtonText;
                this.Image = Game.Instance.GetGameImage("Buy/" + uType2.BuyText);
                if (this.Image == null)
                {
                    this.Image = Game.Instance.GetGameImage("Buy/" + "Fighter");
                    this.CenterText = uType2.ShortName;
                }
                this.ClickSound = "ButtonClick";
                this.BgImage = imgQueue;
                break;
            // A single research option. The tab that places it sets DrawTechCheck and the enabled
            // state right after this runs.
            case GameButtonType.TechType:
                if (TechCheckImage == null)
                    TechCheckImage = Game.Instance.GetGameImage("Tech/Check");

                this.IsTagBased = true;
                if (this.Tag == null || !(this.Tag is TechType))
                    return;
                Tech tech = DatabaseContent.TechPrototypes[(TechType)this.Tag];
                this.Image = Game.Instance.GetGameImage("Tech/" + tech.ImageName);
                this.CenterText = tech.ButtonText;
                this.ClickSound = "ButtonClick";
                this.BgImage = imgTech;
                break;
            // Tech tab in row 1. It is highlighted when Game.Instance.LastTechType matches its
            // type; unlike buy tabs, no column-0 default is chosen here.
            case GameButtonType.TechTypeCategory:
                this.IsTagBased = true;
                {
                    if (this.Tag == null || !(this.Tag is TechType))
                        return;
                    this.IsEnabled = true;
                    Tech cat = DatabaseContent.TechPrototypes[(TechType)this.Tag];
                    this.Image = Game.Instance.GetGameImage("Tech/" + cat.ImageName);
                    this.ClickSound = "TabChange";
                    this.CenterText = cat.ButtonText;
                    this.CenterTextFont = FontType.TinyBold;
                    this.BgImage = imgEmpty;

                    Dictionary<TechType, bool> unlockedTechTypes = Game.Instance.players[Game.Instance.relatedPlayer].UnlockedTechTypes;

                    this.UseBuildHighlight = true;
                    this.IsHighlighted = Game.Instance.LastTechType == cat.Type;
                    Player first = Game.Instance.players[Game.Instance.relatedPlayer];
                    if (this.IsHighlighted)
                    {
                        ClearButtonRowAndAbove(2);

                        GameButton newButton;
                        int StartY = 2;
                        int CurrentY = 2;
                        int CurrentX = 0;
                        int MaxY = 2;
                        bool isFirst = true;

                        foreach (TechType techType in cat.SubTypes)
                        {
                            // Sub-techs lacking a prototype or a ship type mapping are left out,
                            // and so are bonus ship types the related player hasn't unlocked.
                            if (!DatabaseContent.TechPrototypes.ContainsKey(techType))
                                continue;

                            if (!DatabaseContent.TechShipTypes.ContainsKey(techType))
                                continue;

                            Tech newTech = DatabaseContent.TechPrototypes[techType];
                            ShipType newTechShipType = DatabaseContent.TechShipTypes[techType];

                            if (DatabaseContent.BonusShipTypeDictionary.ContainsKey(newTechShipType) && !first.UnlockedBonusShipTypes.ContainsKey(newTechShipType))
                                continue;

                            if (isFirst)
                                isFirst = false;
                            else
                            {
                                if (newTech.IsStackedOnPriorBuyEntry)
                                    CurrentY++;
                                else
                                {
                                    CurrentY = StartY;
                                    CurrentX++;
                                }
                            }
                            if (CurrentY > MaxY)
                                MaxY = CurrentY;
                            if (Game.Instance.ButtonRows[CurrentY].Length <= CurrentX)
                                break;

                            newButton = Game.Instance.ButtonRows[CurrentY][CurrentX];
                            newButton.Tag = techType;
                            newButton.SecondaryTag = null;
                            newButton.Type = GameButtonType.TechType;
                            // An unlocked tech shows the check and is disabled. Any other tech is
                            // enabled only when it has no prerequisite or its prerequisite is
                            // unlocked.
                            newButton.DrawTechCheck = unlockedTechTypes.ContainsKey(techType);
                            newButton.IsEnabled = !newButton.DrawTechCheck && (newTech.Prerequisite == TechType.None || unlockedTechTypes.ContainsKey(newTech.Prerequisite));
                            newButton.ParentButton = this;
                        }
                    }
                }
                break;
        }

        if (!this.IsTagBased)
        {
            this.Tag = null;
            this.SecondaryTag = null;
            this.ParentButton = null;
        }
    }

    /// <summary>
    /// Disabling a top-level Tech or Buy button closes its menu by clearing rows 1 and up; other
    /// types need nothing.
    /// </summary>
    private void DisableType()
    {
        switch (this.type)
        {
            case GameButtonType.Tech:
            case GameButtonType.Buy:
                ClearButtonRowAndAbove(1);
                break;
        }
    }
    /// <summary>
    /// Enabling a Buy or Tech button opens its menu at once by running a left click that is not
    /// marked as a player click, so the input mode is kept.
    /// </summary>
    private void EnableType()
    {
        switch (this.type)
        {
            case GameButtonType.Buy:
                DoTypeClicked(true, false);
                break;
            case GameButtonType.Tech:
                DoTypeClicked(true, false);
                break;
        }
    }

    /// <summary>
    /// Each cell is disabled and set to None. None's initialization clears image, text and
    /// background, so IsVisible becomes false and the cell ignores clicks.
    /// </summary>
    public void ClearButtonRow(int RowIndex)
    {
        GameButton[] buttons = Game.Instance.ButtonRows[RowIndex];
        foreach (GameButton button in buttons)
        {
            button.IsEnabled = false;
            button.Type = GameButtonType.None;
        }
    }
    /// <summary>
    /// Clears row RowIndex and every later row up to ButtonRows.Count.
    /// </summary>
    public void ClearButtonRowAndAbove(int RowIndex)
    {
        while (RowIndex < Game.Instance.ButtonRows.Count)
        {
            ClearButtonRow(RowIndex);
            RowIndex++;
        }
    }

    /// <summary>
    /// Handles a click of either mouse button; IsPlayerClick is false when code triggers the click,
    /// as EnableType does. Invisible or disabled buttons, and clicks while no planet is current,
    /// are ignored. The click sound plays only when the handler runs to its end.
    /// </summary>
    public void DoTypeClicked(bool IsLeftClick, bool IsPlayerClick)
    {
        if (!this.IsVisible || !this.IsEnabled)
            return;
        if (Game.Instance.CurrentPlanet == null)
            return;

        // A real click leaves any special input mode, such as the ship placement started by an
        // earlier BuyType click.
        if (IsPlayerClick)
            Game.Instance.InputMode = InputMode.Normal;

        switch (this.Type)
        {
            case GameButtonType.Scroll:
                {
                    if (!IsLeftClick)
                        return;
                    // Worked example for 123 omnipotent entries: (123 - 3) / 5 = 24 full columns,
                    // minus OmniColumns gives 14, plus 1 for the partial column gives 15. At
                    // OmniIndex 15 the page skips 75 entries and shows columns 15 to 24, the last
                    // column.
                    if (MaxOmniIndex == 0)
                    {
                        MaxOmniIndex = (DatabaseContent.BuyCategories[BuyCategory.Omnipotent].SubTypes.Count - (DatabaseContent.BuyCategories[BuyCategory.Omnipotent].SubTypes.Count % 5)) / 5 - OmniColumns;
                        if (DatabaseContent.BuyCategories[BuyCategory.Omnipotent].SubTypes.Count % 5 > 0)
                            MaxOmniIndex++;
                    }

                    // Codes: 1 back one column, 2 forward one column, 3 back one page (to 0 when
                    // fewer than OmniColumns columns lie before), 4 forward one page clamped to
                    // MaxOmniIndex.
                    switch ((int)this.Tag)
                    {
                        case 1:
                            if (OmniIndex > 0)
                                OmniIndex--;
                            break;
                        case 2:
                            if (OmniIndex < MaxOmniIndex)
                                OmniIndex++;
                            break;
                        case 3:
                            if (OmniIndex > 9)
                                OmniIndex -= OmniColumns;
                            else
                                OmniIndex = 0;
                            break;
                        case 4:
                            OmniIndex += OmniColumns;
                            if (OmniIndex > MaxOmniIndex)
                                OmniIndex = MaxOmniIndex;
                            break;
                    }
                    // Flags a selection change; InitializeType only reads the new OmniIndex when
                    // the omni tab is laid out again.
                    Game.Instance.SelectedChanged = true;
                }
                break;
            // Opens the tech menu. Rows 1 and up are cleared, and each tech of the first selected
            // object that has sub-techs becomes a TechTypeCategory tab in row 1, left to right
            // without gaps. An object with no techs gets the buzz sound and no menu.
            case GameButtonType.Tech:
                {
                    if (!IsLeftClick)
                        return;
                    GameButton[] techButtons = Game.Instance.ButtonRows[1];
                    this.ClearButtonRowAndAbove(1);

                    if (Game.Instance.selectedObjs.Count == 0)
                        return;
                    if (Game.Instance.selectedObjs[0].UnitData.AvailableTechTypes.Length == 0)
                    {
                        Game.Instance.PlaySound("Buzz", SoundType.Interface);
                        return;
                    }

                    ForegroundObjectType fgType = Game.Instance.selectedObjs[0].Type;
                    Dictionary<TechType, bool> unlockedTechTypes = Game.Instance.players[Game.Instance.relatedPlayer].UnlockedTechTypes;
                    TechType[] availableTechTypes = Game.Instance.selectedObjs[0].UnitData.AvailableTechTypes;
                    int currIndex = 0;
                    foreach (TechType techType in availableTechTypes)
                    {
                        Tech tech = DatabaseContent.TechPrototypes[techType];
                        if (tech.SubTypes.Count == 0)
                            continue;

                        GameButton b = techButtons[currIndex];
                        b.Tag = techType;
                        b.SecondaryTag = null;
                        b.Type = GameButtonType.TechTypeCategory;
                        b.ParentButton = this;

                        currIndex++;
                    }
                }
                break;
            // Opens the build menu for the first selected object. Tabs go into row 1; assigning
            // each tab's Type lays out the highlighted tab's units in rows 2 and up, and its
            // MaxShopY is read straight after, so the queue controls land one row below. With no
            // highlighted tab they land on row 3.
            case GameButtonType.Buy:
                if (!IsLeftClick)
                    return;
                this.ClearButtonRowAndAbove(1);
                if (Game.Instance.selectedObjs.Count == 0)
                    return;
                if (Game.Instance.selectedObjs[0].UnitData.BuyCategories.Length == 0)
                {
                    Game.Instance.PlaySound("Buzz", SoundType.Interface);
                    return;
                }

                ForegroundObject first = Game.Instance.selectedObjs[0];
                BuyCategory[] buyCategories = first.UnitData.BuyCategories;

                int index = 0;
                int maxShopY = 2;
                for (int categoryIndex = 0; categoryIndex < buyCategories.Length; categoryIndex++)
                {
                    BuyCategory cat = buyCategories[categoryIndex];
                    Buy buyCat = DatabaseContent.BuyCategories[cat];
                    // Tabs with nothing to list are skipped, as is the omnipotent tab for a player
                    // who isn't omnipotent; index advances only for placed tabs.
                    if (buyCat.SubTypes.Count == 0 && buyCat.SubCategories.Length == 0)
                        continue;
                    if (cat == BuyCategory.Omnipotent && !Game.Instance.players[Game.Instance.relatedPlayer].IsOmnipotent)
                        continue;
                    GameButton newButton = Game.Instance.ButtonRows[1][index];
                    newButton.Tag = buyCat;
                    newButton.SecondaryTag = null;
                    newButton.ParentButton = this;
                    if (cat == BuyCategory.Omnipotent)
                        newButton.Type = GameButtonType.BuyTypeOmni;
                    else
                        newButton.Type = GameButtonType.BuyTypeCategory;
                    if (newButton.IsHighlighted)
                        maxShopY = newButton.MaxShopY;
                    index++;
                }

                maxShopY++;

                ForegroundObject first2 = Game.Instance.selectedObjs[0];

                // Queue row: column 0 toggles looping, column 1 pauses or resumes, and the
                // remaining cells show either the shared queue or one button per builder.
                if (first2.UnitData.HasBuildQueue)
                {
                    index = 0;
                    GameButton newButton;

                    newButton = Game.Instance.ButtonRows[maxShopY][index];
                    newButton.Tag = first2;
                    newButton.SecondaryTag = null;
                    newButton.Type = GameButtonType.BuyQueueType;
                    // IsEnabled is set after Type because initialization turns it off.
                    newButton.IsEnabled = true;

                    index++;

                    newButton = Game.Instance.ButtonRows[maxShopY][index];
                    newButton.Tag = first2;
                    newButton.SecondaryTag = null;
                    newButton.Type = GameButtonType.BuyQueuePlayPause;
                    newButton.IsEnabled = true;

                    // Queue entries are shown only when every selected object's queue matches the
                    // first one's; a single selection always matches.
                    bool allIdentical = Game.Instance.selectedObjs.Count == 1;
                    if (!allIdentical)
                    {
                        allIdentical = true;
                        foreach (ForegroundObject obj in Game.Instance.selectedObjs)
                        {
                            if (obj == first2)
                                continue;

                            if (!first2.AreBuyQueuesIdentical(obj.BuyQueue))
                            {
                                allIdentical = false;
                                break;
                            }
                        }
                    }

                    if (allIdentical)
                    {
                        if (first2.BuyQueue != null)
                        {
                            // One cell per queued item after the two controls, stopping at the
                            // row's end. A template index other than -1 goes into SecondaryTag
                            // before Type is set.
                            foreach (BuyQueueItem item in first2.BuyQueue)
                            {
                                index++;
                                if (index >= Game.Instance.ButtonRows[maxShopY].Length)
                                    break;

                                newButton = Game.Instance.ButtonRows[maxShopY][index];
                                newButton.Tag = item;
                                newButton.SecondaryTag = null;
                                if (item.TemplateIndex != -1)
                                    newButton.SecondaryTag = item.TemplateIndex;
                                newButton.Type = GameButtonType.BuyQueueItemDisplay;
                                newButton.IsEnabled = true;
                            }
                        }
                    }
                    else
                    {
                        // The queues differ, so a reset button comes first, followed by one
                        // ConstructorQueue button per selected object, again stopping at the row's
                        // end.
                        index++;
                        newButton = Game.Instance.ButtonRows[maxShopY][index];
                        newButton.Type = GameButtonType.BuyQueueReset;
                        newButton.IsEnabled = true;
                        foreach (ForegroundObject obj in Game.Instance.selectedObjs)
                        {
                            index++;
                            if (index >= Game.Instance.ButtonRows[maxShopY].Length)
                                break;

                            newButton = Game.Instance.ButtonRows[maxShopY][index];
                            newButton.Tag = obj;
                            newButton.SecondaryTag = null;
                            newButton.Type = GameButtonType.ConstructorQueue;
                            newButton.IsEnabled = true;
                        }
                    }
                }
                break;
            // Buys a unit. Direct-placement units, or any unit for an omnipotent player, go
            // through placement on left click only; everything else is queued on each selected
            // builder that can build it.
            case GameButtonType.BuyType:
                if (this.Tag == null || !(this.Tag is ForegroundUnitType))
                    return;
                ForegroundUnitType purchaseType = (ForegroundUnitType)this.Tag;

                int TemplateIndex = -1;
                if (this.SecondaryTag != null && this.SecondaryTag is int)
                    TemplateIndex = (int)this.SecondaryTag;

                if (purchaseType.BuiltViaDirectPlacement || Game.Instance.players[Game.Instance.relatedPlayer].IsOmnipotent)
                {
                    if (!IsLeftClick)
                        return;
                    // With the auto-place key held, one PlaceNewShip command is sent per target on
                    // the current planet at the target's center: metal harvesters on each energy
                    // capsule, crystal harvesters on each crystal deposit and exo shields on each
                    // harvester. Other types have no target list and send nothing.
                    if (purchaseType.CanAutoPlaceAtPlanet && Game.Instance.CurrentPlanet != null && Game.Instance.ActiveKeyBinds[(int)KeyBind.BuildModifier_AutoPlaceUnitsAtPlanet])
                    {
                        List<ForegroundObject> fgObjs = null;
                        List<OtherObject> otherObjs = null;

                        switch (purchaseType.Type)
                        {
                            case ForegroundObjectType.MetalHarvesterII:
                            case ForegroundObjectType.MetalHarvesterIII:
                            case ForegroundObjectType.MetalHarvester:
                                otherObjs = Game.Instance.CurrentPlanet.FgEnergyCapsules;
                                break;
                            case ForegroundObjectType.CrystalHarvesterII:
                            case ForegroundObjectType.CrystalHarvesterIII:
                            case ForegroundObjectType.CrystalHarvester:
                                otherObjs = Game.Instance.CurrentPlanet.FgCrystalDeposits;
                                break;
                            case ForegroundObjectType.HarvesterExoShield:
                                fgObjs = Game.Instance.CurrentPlanet.FgHarvesters;
                                break;
                        }

                        if (fgObjs != null)
                        {
                            foreach (ForegroundObject fgObj in fgObjs)
                            {
                                GameCommand cmd = GameCommand.Create(GameCommandType.PlaceNewShip, false);
                                cmd.Fill(new object[] { -1, Game.Instance.selectedObjs.Count > 0 ? Game.Instance.selectedObjs[0].FGObjectNumber : -1, (int)purchaseType.Type, Game.Instance.relatedPlayer, Game.Instance.CurrentPlanet.PlanetNumber, fgObj.LocationCenter.X, fgObj.LocationCenter.Y, 1, 0 });
                                Game.Instance.RequestGameCommand(cmd);
                            }
                        }
                        if (otherObjs != null)
                        {
                            foreach (OtherObject otherObj in otherObjs)
                            {
                                GameCommand cmd = GameCommand.Create(GameCommandType.PlaceNewShip, false);
                                cmd.Fill(new object[] { -1, Game.Instance.selectedObjs.Count > 0 ? Game.Instance.selectedObjs[0].FGObjectNumber : -1, (int)purchaseType.Type, Game.Instance.relatedPlayer, Game.Instance.CurrentPlanet.PlanetNumber, otherObj.LocationCenter.X, otherObj.LocationCenter.Y, 1, 0 });
                                Game.Instance.RequestGameCommand(cmd);
                            }
                        }
                    }
                    else
                    {
                        // Otherwise the single-unit placement template is pointed at this type and
                        // input switches to ShipPlacement, which handles the actual placement.
                        Game.Instance.DefaultSinglePlacementConstructionTemplate.UnitPlacements[0].RightItem = purchaseType.Type;
                        Game.Instance.ShipPlacementConstructionTemplate = Game.Instance.DefaultSinglePlacementConstructionTemplate;
                        Game.Instance.InputMode = InputMode.ShipPlacement;
                    }
                }
                else
                {
                    // Queue step size: 5 with Build5 held, 10 with Build10 held (the value of
                    // OmniColumns), otherwise 1. Right-click negates it, so the same button adds
                    // to or removes from the queue.
                    int Amount = Game.Instance.ActiveKeyBinds[(int)KeyBind.BuildModifier_Build5] ? 5 : (Game.Instance.ActiveKeyBinds[(int)KeyBind.BuildModifier_Build10] ? OmniColumns : 1);

                    if (!IsLeftClick)
                        Amount *= -1;

                    bool addedShip = false;

                    foreach (ForegroundObject obj in Game.Instance.selectedObjs)
                    {
                        // A builder is eligible when it has buy categories and a build queue, its
                        // owner has the unit's prerequisite, and one of its categories lists the
                        // type directly or through SubCategoryBuys. That cache is filled by the
                        // subcategory layout; a null cache is skipped.
                        if (obj.UnitData.BuyCategories == null || !obj.UnitData.HasBuildQueue)
                            continue;

                        addedShip = false;
                        if (purchaseType.Prerequisite != TechType.None && obj.Player != null && !obj.Player.UnlockedTechTypes.ContainsKey(purchaseType.Prerequisite))
                            continue;

                        foreach (BuyCategory cat in obj.UnitData.BuyCategories)
                        {
                            Buy buyCat = DatabaseContent.BuyCategories[cat];
                            if(buyCat.SubTypes.Contains(purchaseType.Type))
                            {
                                addedShip = true;
                                break;
                            }
                            if (buyCat.SubCategoryBuys != null)
                            {
                                foreach (Buy subCat in buyCat.SubCategoryBuys)
                                {
                                    if (subCat.SubTypes.Contains(purchaseType.Type))
                                    {
                                        addedShip = true;
                                        break;
                                    }
                                }
                                if (addedShip)
                                    break;
                            }
                        }

                        if (addedShip == false)
                            continue;

                        GameCommand cmd = GameCommand.Create(GameCommandType.AdjustBuyQueue, false);
                        // AdjustBuyQueue fields are: object number, type, signed amount, a fourth
                        // value (0 here) and template index. The BuyQueueItemDisplay branch sends
                        // amount 0 and uses the fourth value for its Alt step.
                        cmd.Fill(new object[] { obj.FGObjectNumber, (int)purchaseType.Type, Amount, 0, TemplateIndex });
                        Game.Instance.RequestGameCommand(cmd);
                    }
                }
                break;
            // Choosing a tab stores its type as the group's choice. The highlight and the children
            // follow when the tabs are initialized again.
            case GameButtonType.BuyTypeCategory:
                {
                    if (!IsLeftClick)
                        return;
                    if (this.Tag == null || !(this.Tag is Buy))
                        return;
                    Buy setType = (Buy)this.Tag;
                    Game.Instance.LastBuyGroupCategories[setType.Group] = setType.Type;
                    Game.Instance.SelectedChanged = true;
                }
                break;
            // The omni tab takes part in the same group choice as the other buy tabs.
            case GameButtonType.BuyTypeOmni:
                {
                    if (!IsLeftClick)
                        return;
                    if (this.Tag == null || !(this.Tag is Buy))
                        return;
                    Buy setType = (Buy)this.Tag;
                    Game.Instance.LastBuyGroupCategories[setType.Group] = setType.Type;
                    Game.Instance.SelectedChanged = true;
                }
                break;
            // Every selected object gets the opposite of the tagged object's looping state, so a
            // mixed selection ends up all the same.
            case GameButtonType.BuyQueueType:
                if (!IsLeftClick)
                    return;

                if (this.Tag == null || !(this.Tag is ForegroundObject))
                    return;
                ForegroundObject fgObj2 = (ForegroundObject)this.Tag;
                foreach (ForegroundObject obj in Game.Instance.selectedObjs)
                {
                    GameCommand cmd = GameCommand.Create(GameCommandType.SetBuyQueueLooping, false);
                    cmd.Fill(new object[] { obj.FGObjectNumber, fgObj2.IsBuyQueueLooping ? 0 : 1 });
                    Game.Instance.RequestGameCommand(cmd);
                }
                break;
            // Same pattern for the queue's enabled flag: the tagged object's state decides the new
            // value for every selected object.
            case GameButtonType.BuyQueuePlayPause:
                if (!IsLeftClick)
                    return;

                if (this.Tag == null || !(this.Tag is ForegroundObject))
                    return;
                ForegroundObject fgObj3 = (ForegroundObject)this.Tag;
                foreach (ForegroundObject obj in Game.Instance.selectedObjs)
                {
                    GameCommand cmd = GameCommand.Create(GameCommandType.SetBuyQueueEnabled, false);
                    cmd.Fill(new object[] { obj.FGObjectNumber, fgObj3.IsBuyQueueEnabled ? 0 : 1 });
                    Game.Instance.RequestGameCommand(cmd);
                }
                break;
            // Like BuyQueuePlayPause, but only objects that can pause production or are building
            // themselves receive the command.
            case GameButtonType.ProductionPlayPause:
                if (!IsLeftClick)
                    return;

                if (this.Tag == null || !(this.Tag is ForegroundObject))
                    return;
                ForegroundObject fgObj4 = (ForegroundObject)this.Tag;
                foreach (ForegroundObject obj in Game.Instance.selectedObjs)
                {
                    if (!obj.UnitData.CanPauseProduction && !obj.IsSelfBuilding)
                        continue;
                    GameCommand cmd = GameCommand.Create(GameCommandType.SetBuyQueueEnabled, false);
                    cmd.Fill(new object[] { obj.FGObjectNumber, fgObj4.IsBuyQueueEnabled ? 0 : 1 });
                    Game.Instance.RequestGameCommand(cmd);
                }
                break;
            // Clears the queue of each selected object except those that are building themselves.
            case GameButtonType.BuyQueueReset:
                if (!IsLeftClick)
                    return;

                foreach (ForegroundObject obj in Game.Instance.selectedObjs)
                {
                    if (obj.IsSelfBuilding)
                        continue;
                    GameCommand cmd = GameCommand.Create(GameCommandType.ClearBuyQueue, false);
                    cmd.Fill(new object[] { obj.FGObjectNumber });
                    Game.Instance.RequestGameCommand(cmd);
                }
                break;
            // Clicking a queue entry adjusts that type in the queue of every selected builder that
            // can build it, using the entry's template index; eligibility is tested as in BuyType,
            // without the prerequisite check.
            case GameButtonType.BuyQueueItemDisplay:
                if (this.Tag == null || !(this.Tag is BuyQueueItem))
                    return;
                ForegroundObjectType desiredType = ((BuyQueueItem)this.Tag).TypeToBuild;
                int desiredTemplateIndex = -1;
                if (this.SecondaryTag != null && this.SecondaryTag is int)
                    desiredTemplateIndex = (int)this.SecondaryTag;

                foreach (ForegroundObject obj in Game.Instance.selectedObjs)
                {
                    if (obj.UnitData.BuyCategories == null || !obj.UnitData.HasBuildQueue)
                        continue;

                    Boolean addedShip = false;
                    foreach (BuyCategory cat in obj.UnitData.BuyCategories)
                    {
                        Buy buyCat = DatabaseContent.BuyCategories[cat];
                        if (buyCat.SubTypes.Contains(desiredType))
                        {
                            addedShip = true;
                            break;
                        }
                        if (buyCat.SubCategoryBuys != null)
                        {
                            foreach (Buy subCat in buyCat.SubCategoryBuys)
                            {
                                if (subCat.SubTypes.Contains(desiredType))
                                {
                                    addedShip = true;
                                    break;
                                }
                            }
                            if (addedShip)
                                break;
                        }
                    }
                    if (!addedShip)
                        continue;

                    // With Alt held, the amount sent is 0 and the fourth field carries +1
                    // on left-click or -1 on right-click. Otherwise the same 1, 5 or 10 step as
                    // BuyType is sent in the amount field.
                    if (Game.Instance.ActiveKeyBinds[(int)KeyBind.Alt])
                    {
                        GameCommand cmd = GameCommand.Create(GameCommandType.AdjustBuyQueue, false);
                        cmd.Fill(new object[] { obj.FGObjectNumber, (int)desiredType, 0, IsLeftClick ? 1 : -1, desiredTemplateIndex });
                        Game.Instance.RequestGameCommand(cmd);
                    }
                    else
                    {
                        int Amount = Game.Instance.ActiveKeyBinds[(int)KeyBind.BuildModifier_Build5] ? 5 : (Game.Instance.ActiveKeyBinds[(int)KeyBind.BuildModifier_Build10] ? OmniColumns : 1);

                        if (!IsLeftClick)                        
                            Amount *= -1;

                        GameCommand cmd = GameCommand.Create(GameCommandType.AdjustBuyQueue, false);
                        cmd.Fill(new object[] { obj.FGObjectNumber, (int)desiredType, Amount, 0, desiredTemplateIndex });
                        Game.Instance.RequestGameCommand(cmd);
                    }                   
                }
                break;
            // Sends a research request for the tagged tech on behalf of the related player.
            case GameButtonType.TechType:
                {
                    if (!IsLeftClick)
                        return;
                    if (this.Tag == null || !(this.Tag is TechType))
                        return;
                    GameCommand cmd = GameCommand.Create(GameCommandType.ResearchTech, false);
                    cmd.Fill(new object[] { (int)(TechType)this.Tag, Game.Instance.relatedPlayer });
                    Game.Instance.RequestGameCommand(cmd);
                }
                break;
            // Remembers the chosen tech tab in LastTechType, which TechTypeCategory initialization
            // compares against.
            case GameButtonType.TechTypeCategory:
                {
                    if (!IsLeftClick)
                        return;
                    if (this.Tag == null || !(this.Tag is TechType))
                        return;
                    Tech setType = DatabaseContent.TechPrototypes[(TechType)this.Tag];
                    Game.Instance.LastTechType = setType.Type;
                    Game.Instance.SelectedChanged = true;
                }
                break;
            // Opens a popup listing the players who may receive the selection, each with how many
            // selected objects they could take.
            case GameButtonType.Give:
                {
                    if (!IsLeftClick)
                        return;
                    Game.Instance.PopupListbox.StartAddingItems(Language.GiveShipsA, false, this);
                    int ObjectsCount = 0;
                    int ObjectsCanGift = 0;
                    Dictionary<ForegroundObjectType, int> ObjectsCanGiftPerType = new Dictionary<ForegroundObjectType, int>();

                    foreach (Player p in Game.Instance.players)
                    {
                        // Players of type Player or AI are always considered, others only with a
                        // positive score. They must share a team with the local player, unless the
                        // local player is omnipotent.
                        if (p.Type != PlayerType.Player && p.Type != PlayerType.AI && p.Score <= 0)
                            continue;
                        if (!Player.AreSameTeam(p.Number, Game.Instance.LocalPlayerNumber) && !Game.Instance.players[Game.Instance.LocalPlayerNumber].IsOmnipotent)
                            continue;

                        ObjectsCanGift = 0;
                        ObjectsCount = 0;
                        ObjectsCanGiftPerType.Clear();

                        foreach (ForegroundObject obj in Game.Instance.selectedObjs)
                        {
                            // Objects the candidate already owns are not counted.
                            if (obj.PlayerNumber == p.Number)
                                continue;

                            ObjectsCount++;

                            // For a non-omnipotent recipient an object is giftable only if its
                            // prerequisite is unlocked for them, its bonus ship type is unlocked
                            // or it is a mercenary ship, CanGive is set and the recipient's ship
                            // cap has room.
                            if (!Game.Instance.players[p.Number].IsOmnipotent)
                            {
                                if (obj.UnitData.Prerequisite != TechType.None && !p.UnlockedTechTypes.ContainsKey(obj.UnitData.Prerequisite))
                                    continue;
                                if (DatabaseContent.BonusShipTypeDictionary.ContainsKey(obj.UnitData.ShipType))
                                    if (!p.UnlockedBonusShipTypes.ContainsKey(obj.UnitData.ShipType) && !obj.UnitData.IsMercenaryShip)
                                        continue;
                                if (!obj.UnitData.CanGive)
                                    continue;

                                // The per-type budget starts at the recipient's ShipCapRemaining
                                // minus one and drops by one per object. With 2 remaining and 3
                                // selected objects of one type the budgets are 1, 0 and -1, so the
                                // line reads 2 / 3.
                                if (ObjectsCanGiftPerType.ContainsKey(obj.Type))
                                    ObjectsCanGiftPerType[obj.Type]--;
                                else
                                    ObjectsCanGiftPerType[obj.Type] = p.UnitTypes[obj.Type].ShipCapRemaining - 1;

                                if (ObjectsCanGiftPerType[obj.Type] < 0)
                                    continue;
                            }

                            ObjectsCanGift++;
                        }

                        // The count suffix appears only when at least one selected object belongs
                        // to someone other than this player.
                        Game.Instance.PopupListbox.AddItem(new GameListboxItem(ListboxItemType.GiftShips, p, p.Name + (ObjectsCount <= 0 ? String.Empty : " (" + Language.Current.GetValue("CanGift") + ObjectsCanGift + " / " + ObjectsCount + ")")));
                    }

                    // The popup is anchored 8 pixels above the button window of this button's
                    // category, or at x 0 and ViewportBaseHeight - 8 when there is none; the
                    // ship-list methods use the same rule.
                    GameButtonWindow gbw = GetGameButtonWindow();
                    ZenmevelPoint topLeft;
                    if (gbw != null)
                        topLeft = ZenmevelPoint.Create(Mathf.RoundToInt(gbw.Bounds.x), Mathf.RoundToInt(gbw.Bounds.y) - 8);
                    else
                        topLeft = ZenmevelPoint.Create(0, Game.Instance.ViewportBaseHeight - 8);

                    Game.Instance.PopupListbox.EndAddingItems(topLeft, true);
                }
                break;
            // A left click, or any click not made by the player, unloads every selected transport
            // that carries something. A player's right click opens the special unload context menu
            // instead.
            case GameButtonType.Unload:
                if (IsLeftClick || !IsPlayerClick)
                {
                    foreach (ForegroundObject obj in Game.Instance.selectedObjs)
                    {
                        if (obj.TransportObjects != null && obj.TransportObjects.Count > 0)
                        {
                            GameCommand cmd = GameCommand.Create(GameCommandType.UnloadTransport, false);
                            cmd.Fill(new object[] { obj.FGObjectNumber });
                            Game.Instance.RequestGameCommand(cmd);
                        }
                    }
                }
                else
                {
                    ContextMenuWindow.Instance.Show(5, GameButtonWindow.GetTopYOfGlobalGameButtonWindow(), SpecialUnloadContextMenuItemSet.Instance, true);
                }
                break;
            // The window buttons only set the window's draw flag for the next GUI frame.
            case GameButtonType.OpenStatsWindow:
                InGameStatsWindow.Instance.ShouldBeDrawnNextGUIFrame = true;
                break;
            case GameButtonType.OpenPerPlayerControlsWindow:
                PerPlayerControlsWindow.Instance.ShouldBeDrawnNextGUIFrame = true;
                break;
            // In planet view without the forced minimap, the click opens the map context menu
            // unless that menu is already showing. Otherwise the galaxy view is left if active and
            // the forced minimap is turned off.
            case GameButtonType.SwitchBetweenGalaxyAndPlanetView:
                {
                    if (!Game.Instance.ShowGalaxyView && !MapButtonContextMenuItemSet.Instance.ForcingMinimapOpen)
                    {
                        if (!ContextMenuWindow.Instance.ShouldBeDrawnNextGUIFrame || ContextMenuWindow.Instance.Menu != MapButtonContextMenuItemSet.Instance)
                            ContextMenuWindow.Instance.Show(5, GameButtonWindow.GetTopYOfGlobalGameButtonWindow(), MapButtonContextMenuItemSet.Instance, true);
                    }
                    else
                    {
                        if (Game.Instance.ShowGalaxyView)
                            Game.Instance.SwitchBetweenPlanetAndGalaxyView();
                        MapButtonContextMenuItemSet.Instance.ForcingMinimapOpen = false;
                    }
                }
                break;
            // Each ship-list button opens, or closes, a filter popup for the local player's list
            // of that kind.
            case GameButtonType.ShipColony:
                {
                    Player p = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                    PopulateListboxForParentShipList(p.ColonyShips, Language.ShipColony, false);
                } 
                break;
            case GameButtonType.ShipCommand:
                {
                    Player p = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                    PopulateListboxForParentShipList(p.CommandShipsIdle, Language.ShipCommand, false);
                }
                break;
            case GameButtonType.ShipEngineer:
                {
                    Player p = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                    PopulateListboxForParentShipList(p.Engineers, Language.ShipEngineer, false);
                }
                break;
            case GameButtonType.ShipMobileBuilder:
                {
                    Player p = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                    PopulateListboxForParentShipList(p.MobileBuilders, Language.ShipMobileBuilder, false);
                }
                break;
            case GameButtonType.ShipScience:
                {
                    Player p = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                    PopulateListboxForParentShipList(p.ScienceLabs, Language.ShipScience, false);
                }
                break;
            case GameButtonType.ShipSpaceDock:
                {
                    Player p = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                    PopulateListboxForParentShipList(p.SpaceDocks, Language.ShipSpaceDock, false);
                }
                break;
            case GameButtonType.Reactors:
                {
                    Player p = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                    PopulateListboxForParentShipList(p.Reactors, Language.Reactors, false);
                }
                break;
            case GameButtonType.LowPower:
                {
                    // The low-power list passes true, so its popup groups paused ships by type as
                    // well.
                    Player p = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                    PopulateListboxForParentShipList(p.LowPower, Language.LowPower, true);
                }
                break;
            case GameButtonType.ShipManufactory:
                {
                    Player p = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                    PopulateListboxForParentShipList(p.Manufactories, Language.ShipManufactory, false);
                }
                break;
            // A left click makes the tagged object the only selected one; a right click deselects
            // just that object.
            case GameButtonType.ConstructorQueue:
                {
                    if (this.Tag == null || !(this.Tag is ForegroundObject))
                        return;
                    ForegroundObject fgObj5 = (ForegroundObject)this.Tag;

                    if (IsLeftClick)
                    {
                        foreach (ForegroundObject obj in Game.Instance.selectedObjs)
                        {
                            obj.IsSelected = false;
                        }
                        fgObj5.IsSelected = true;
                    }
                    else
                    {
                        fgObj5.IsSelected = false;
                    }
                }
                break;
            case GameButtonType.ShipScouts:
                {
                    Player p = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                    PopulateListboxForParentShipList(p.ScoutsAndMissiles, Language.ShipScouts, false);
                }
                break;
        }

        // Reached only by handlers that didn't return early.
        if (this.ClickSound != String.Empty)
            Game.Instance.PlaySound(this.ClickSound, SoundType.Interface);
    }

    /// <summary>
    /// First level of a ship-list popup: a filter menu with counts. Clicking while a popup with the
    /// same title is open closes it instead. Each entry is a delegate that clears the popup and
    /// opens PopulateListboxForShipList with its filter; the delegates capture Ships, not the
    /// static scratch collections, so those can be reused afterwards.
    /// </summary>
    private void PopulateListboxForParentShipList(List<ForegroundObject> Ships, string Title, bool IsForLowPowerList)
    {
        if (Game.Instance.PopupListbox.IsVisible && Game.Instance.PopupListbox.Title == Title)
        {
            Game.Instance.PopupListbox.ClearItems();
            return;
        }

        int AllCount = 0;
        int LowBuildCount = 0;
        int RegularBuildCount = 0;
        PopulateListboxForParentShipList_UnitTypeCounts.Clear();
        PopulateListboxForParentShipList_UnitTypes.Clear();
        foreach (ForegroundObject obj in Ships)
        {
            // Counted ships are alive and either on a planet or inside a transport that is on a
            // planet.
            if ((obj.CurrentPlanet == null && (obj.TransportingObject == null || obj.TransportingObject.CurrentPlanet == null)) || obj.Health <= 0)
                continue;

            AllCount++;
            // Ships with an enabled queue are grouped per unit type. Ships with a disabled queue
            // are counted as low power and grouped only for the low-power list.
            if (obj.IsBuyQueueEnabled)
            {
                RegularBuildCount++;
                if (!PopulateListboxForParentShipList_UnitTypeCounts.ContainsKey(obj.UnitData))
                {
                    PopulateListboxForParentShipList_UnitTypeCounts.Add(obj.UnitData, 1);
                    PopulateListboxForParentShipList_UnitTypes.Add(obj.UnitData);
                }
                else
                {
                    PopulateListboxForParentShipList_UnitTypeCounts[obj.UnitData]++;
                }
            }
            else
            {
                LowBuildCount++;
                if (IsForLowPowerList)
                {
                    if (!PopulateListboxForParentShipList_UnitTypeCounts.ContainsKey(obj.UnitData))
                    {
                        PopulateListboxForParentShipList_UnitTypeCounts.Add(obj.UnitData, 1);
                        PopulateListboxForParentShipList_UnitTypes.Add(obj.UnitData);
                    }
                    else
                    {
                        PopulateListboxForParentShipList_UnitTypeCounts[obj.UnitData]++;
                    }
                }
            }
        }

        // Types are ordered by ship type, then ship level, then short name.
        PopulateListboxForParentShipList_UnitTypes.Sort(
            delegate(ForegroundUnitType LeftItem, ForegroundUnitType RightItem)
            {
                if (LeftItem.ShipType != RightItem.ShipType)
                    return LeftItem.ShipType.CompareTo(RightItem.ShipType);
                if (LeftItem.ShipLevel != RightItem.ShipLevel)
                    return LeftItem.ShipLevel.CompareTo(RightItem.ShipLevel);
                return LeftItem.ShortName.CompareTo(RightItem.ShortName);
            });

        Game.Instance.PopupListbox.StartAddingItems(Title, this);

        string fullText = Language.BFilterAll + " (" + AllCount + ")";
        // The All entry allows both power states, so every counted ship is listed.
        Game.Instance.PopupListbox.AddItem(new GameListboxItem(ListboxItemType.ExecuteDelegate, new ZenmevelProcedureDelegate(delegate { Game.Instance.PopupListbox.ClearItems(); PopulateListboxForShipList(Ships, Title, null, true, true); }), fullText));
        foreach (ForegroundUnitType UnitType in PopulateListboxForParentShipList_UnitTypes)
        {
            // A per-iteration copy, so each delegate keeps its own unit type. For the low-power
            // list a type entry lists only paused ships of that type; elsewhere only ships with an
            // enabled queue.
            ForegroundUnitType unitTypeForDelegate = UnitType;
            fullText = UnitType.ShortName + " (" + PopulateListboxForParentShipList_UnitTypeCounts[UnitType] + ")";
            Game.Instance.PopupListbox.AddItem(new GameListboxItem(ListboxItemType.ExecuteDelegate, new ZenmevelProcedureDelegate(delegate { Game.Instance.PopupListbox.ClearItems(); PopulateListboxForShipList(Ships, Title, unitTypeForDelegate, IsForLowPowerList, !IsForLowPowerList); }), fullText));
        }
        // Outside the low-power list two more filters follow: paused ships only, and enabled-queue
        // ships only, each with its count.
        if (!IsForLowPowerList)
        {
            fullText = Language.ParentShipListLowPower + " (" + LowBuildCount + ")";
            Game.Instance.PopupListbox.AddItem(new GameListboxItem(ListboxItemType.ExecuteDelegate, new ZenmevelProcedureDelegate(delegate { Game.Instance.PopupListbox.ClearItems(); PopulateListboxForShipList(Ships, Title, null, true, false); }), fullText));
            fullText = Language.ParentShipListNonLowPower + " (" + RegularBuildCount + ")";
            Game.Instance.PopupListbox.AddItem(new GameListboxItem(ListboxItemType.ExecuteDelegate, new ZenmevelProcedureDelegate(delegate { Game.Instance.PopupListbox.ClearItems(); PopulateListboxForShipList(Ships, Title, null, false, true); }), fullText));
        }
        GameButtonWindow gbw = GetGameButtonWindow();
        ZenmevelPoint topLeft;
        if (gbw != null)
            topLeft = ZenmevelPoint.Create(Mathf.RoundToInt(gbw.Bounds.x), Mathf.RoundToInt(gbw.Bounds.y) - 8);
        else
            topLeft = ZenmevelPoint.Create(0, Game.Instance.ViewportBaseHeight - 8);

        Game.Instance.PopupListbox.EndAddingItems(topLeft, true);
    }

    /// <summary>
    /// Second level: one GotoShip entry per ship that passes the same alive-and-on-a-planet test
    /// plus the type and power filters. Entries are numbered from #1 and show the planet (the
    /// carrier's planet for a transported ship), the type name and the status from
    /// GetShipAddendumString.
    /// </summary>
    private void PopulateListboxForShipList(List<ForegroundObject> Ships, string Title, ForegroundUnitType UnitType, bool AllowLowPower, bool AllowNonLowPower)
    {
        if (Game.Instance.PopupListbox.IsVisible && Game.Instance.PopupListbox.Title == Title)
        {
            Game.Instance.PopupListbox.ClearItems();
            return;
        }

        int AllCount = 1;

        Game.Instance.PopupListbox.StartAddingItems(Title, this);

        string AddendumString = String.Empty;
        foreach (ForegroundObject obj in Ships)
        {
            if ((obj.CurrentPlanet == null && (obj.TransportingObject == null || obj.TransportingObject.CurrentPlanet == null)) || obj.Health <= 0)
                continue;
            if (UnitType != null && obj.UnitData != UnitType)
                continue;
            if (!AllowLowPower && !obj.IsBuyQueueEnabled)
                continue;
            if (!AllowNonLowPower && obj.IsBuyQueueEnabled)
            {
                continue;
            }
            AddendumString = GetShipAddendumString(obj);

            Game.Instance.PopupListbox.AddItem(new GameListboxItem(ListboxItemType.GotoShip, obj, this,
                "#" + AllCount + ":     " + (obj.CurrentPlanet == null ? (obj.TransportingObject == null || obj.TransportingObject.CurrentPlanet == null ? String.Empty : obj.TransportingObject.CurrentPlanet.Name) : obj.CurrentPlanet.Name)
            + "    " + obj.UnitData.TypeName + (AddendumString != String.Empty ? " - " + AddendumString : String.Empty)));
            AllCount++;
        }

        GameButtonWindow gbw = GetGameButtonWindow();
        ZenmevelPoint topLeft;
        if (gbw != null)
            topLeft = ZenmevelPoint.Create(Mathf.RoundToInt(gbw.Bounds.x), Mathf.RoundToInt(gbw.Bounds.y) - 8);
        else
            topLeft = ZenmevelPoint.Create(0, Game.Instance.ViewportBaseHeight - 8);

        Game.Instance.PopupListbox.EndAddingItems(topLeft, true);
    }

    /// <summary>
    /// Builds a short status for a ship-list entry. Self-building and transported ships return at
    /// once. Otherwise later checks overwrite earlier text where they apply: type-specific text,
    /// then command-station or scout text, then build-queue state, and last the paused or
    /// poor-efficiency text.
    /// </summary>
    private string GetShipAddendumString(ForegroundObject obj)
    {
        String AddendumString = String.Empty;

        if (obj.IsSelfBuilding)
        {
            AddendumString = Language.IsSelfBuilding;
            return AddendumString;
        }
        if (obj.TransportingObject != null)
        {
            AddendumString = Language.ShipTransported;
            return AddendumString;
        }

        switch (obj.Type)
        {
            case ForegroundObjectType.TransportShip:
            case ForegroundObjectType.TransportShipII:
                // Transports show cargo count over capacity, for example (3 / 8), with 0 when they
                // carry nothing.
                AddendumString = "(" + (obj.TransportObjects == null ? 0 : obj.TransportObjects.Count) + " / " + obj.UnitData.TransportCapacity + ")";
                break;
            case ForegroundObjectType.ScienceLabII:
            case ForegroundObjectType.ScienceLab:
            case ForegroundObjectType.AdvancedResearchStation:
            case ForegroundObjectType.ScienceLabIII:
                {
                    if (obj.CurrentPlanet == null || obj.Player == null)
                        break;
                    // A lab on a planet whose orbital command station belongs to another team
                    // shows nothing, unless its unit can gather knowledge on enemy planets.
                    if (!obj.UnitData.CanGatherKnowledgeOnEnemyPlanet && obj.CurrentPlanet.OrbitalCommandStation != null && !Player.AreSameTeam(obj.PlayerNumber, obj.CurrentPlanet.OrbitalCommandStation.PlayerNumber))
                        break;
                    if (obj.IsResourceExhausted)
                    {
                        AddendumString = Language.LabExhausted;
                        break;
                    }
                    if (obj.CurrentPlanet != null && obj.Player != null)
                    {
                        String knowledgeString = "0";
                        // Shows the knowledge this player has already received from the planet,
                        // with thousands separators, or 0 when there is no record.
                        if (obj.Player.KnowledgeFromPlanets.ContainsKey(obj.CurrentPlanet.PlanetNumber))
                        {
                            int howMuchKnowledgeAlreadyGiven = obj.Player.KnowledgeFromPlanets[obj.CurrentPlanet.PlanetNumber];
                            knowledgeString = howMuchKnowledgeAlreadyGiven.ToString("#,##0");
                        }
                        AddendumString = knowledgeString;
                    }
                }
                break;
            case ForegroundObjectType.EngineerDroneII:
            case ForegroundObjectType.EngineerDroneIII:
            case ForegroundObjectType.EngineerDrone:
            case ForegroundObjectType.ExperimentalEngineer:
                {
                    // Assisting a damaged object reads as repairing; assisting a full-health
                    // builder with a queue, when the player chose the target, reads as
                    // accelerating its queue. Without a target, a destination means moving and
                    // none means idle. Free-roaming or attack-move is then appended after a slash.
                    if (obj.ObjectToAssist != null)
                    {
                        if (obj.ObjectToAssist.Health < obj.ObjectToAssist.UnitData.MaxHealth)
                            AddendumString = Language.EngRepairing;
                        else if (obj.ObjectToAssistSetByPlayer && obj.ObjectToAssist.UnitData.BuyCategories.Length > 0 && obj.ObjectToAssist.UnitData.HasBuildQueue)
                            AddendumString = Language.EngAccelingQ;
                    }
                    else if (!Mat.IsPointEmpty(obj.DestinationPoint))
                        AddendumString = Language.EngMoving;
                    else
                        AddendumString = Language.EngIdle;
                    if (obj.IsFreeRoaming)
                    {
                        if (AddendumString != String.Empty)
                            AddendumString += "/";
                        AddendumString += Language.EngFRD;
                    }
                    else if (obj.IsAttackMoving)
                    {
                        if (AddendumString != String.Empty)
                            AddendumString += "/";
                        AddendumString += Language.EngAMove;
                    }
                }
                break;
        }

        switch (obj.UnitData.ShipType)
        {
            case ShipType.Command_Station:
            case ShipType.Command_Station_Core:
                {
                    if (obj.CurrentPlanet != null)
                    {
                        // Health as a whole percentage, for example 750 of 1000 gives 75%,
                        // followed by the count of dangerous enemy ships on the planet when there
                        // are any.
                        double hp = (float)obj.Health / (float)obj.UnitData.MaxHealth * 100d;
                        AddendumString = hp.ToString("##0") + "%";
                        int enemyShipCount = obj.CurrentPlanet.GetDangerousEnemyShipCount(obj.PlayerNumber);
                        if (enemyShipCount > 0)
                        {
                            AddendumString = AddendumString + " **** " + enemyShipCount + Language.Command_Station;
                        }
                    }
                }
                break;
            default:
                {
                    // A moving scout reads as idle when it has no commands, or shows the
                    // destination planet when its last command is a wormhole jump; other commands
                    // leave the earlier text.
                    if (obj.UnitData.IsScout && obj.UnitData.MoveSpeed > 0)
                    {
                        if (obj.CurrentCommands == null || obj.CurrentCommands.Count <= 0)
                        {
                            AddendumString = Language.EngIdle;
                        }
                        else
                        {
                            UnitCommand unitCommand = obj.CurrentCommands[obj.CurrentCommands.Count - 1];
                            if (unitCommand.Type == UnitCommandType.Wormhole && unitCommand.TargetPlanet != null)
                            {
                                AddendumString = Language.ScoutDest + unitCommand.TargetPlanet.Name;
                            }
                        }
                    }
                }
                break;
        }

        // Builders with buy categories show queue state: empty, or looping or building, with the
        // negative per-second metal and crystal rates appended when either is positive. A paused
        // non-empty queue leaves the text for the check below.
        if (obj.UnitData.HasBuildQueue && obj.UnitData.BuyCategories.Length > 0)
        {
            if (obj.BuyQueue == null || obj.BuyQueue.Count == 0)
            {
                AddendumString = Language.BuildQEmpty;
            }
            else if (obj.BuyQueue != null && obj.BuyQueue.Count > 0 && obj.IsBuyQueueEnabled)
            {
                if (obj.IsBuyQueueLooping)
                    AddendumString = Language.BuildQLoop;
                else
                {
                    AddendumString = Language.BuildQBuild;
                }
                if (obj.PerSecondMetalGathered > 0 || obj.PerSecondCrystalGathered > 0)
                {
                    AddendumString += " (";
                    if (obj.PerSecondMetalGathered > 0)
                    {
                        string addendumString = AddendumString;
                        AddendumString = addendumString + "-" + obj.PerSecondMetalGathered.IntValue + Language.PerSecond + " " + Language.Abbrev_metal;
                        if (obj.PerSecondCrystalGathered > 0)
                            AddendumString += "   ";
                    }
                    if (obj.PerSecondCrystalGathered > 0)
                    {
                        string addendumString = AddendumString;
                        AddendumString = addendumString + "-" + obj.PerSecondCrystalGathered.IntValue + Language.PerSecond + " " + Language.Abbrev_crystal;
                    }
                    AddendumString += ")";
                }
            }
        }
        // Paused ships end as paused. Otherwise a ship that produced some energy, but less than
        // its rated EnergyProduction, reads as poor efficiency.
        if (!obj.IsBuyQueueEnabled)
        {
            AddendumString = Language.PausedShips;
        }
        else if (obj.LastEnergyProduced > 0 && obj.UnitData.EnergyProduction > obj.LastEnergyProduced)
        {
            AddendumString = Language.PoorEfficiency;
        }
        return AddendumString;
    }

    /// <summary>
    /// Tooltip form of the filter menu: the same counting into the shared static collections,
    /// written as text lines under the title. Unlike the popup, the All line and the two power
    /// lines appear only when their count is above zero.
    /// </summary>
    private void ShowHoverForShipList(List<ForegroundObject> Ships, string Title, bool IsForLowPowerList)
    {
        int AllCount = 0;
        int LowBuildCount = 0;
        int RegularBuildCount = 0;
        PopulateListboxForParentShipList_UnitTypeCounts.Clear();
        PopulateListboxForParentShipList_UnitTypes.Clear();
        foreach (ForegroundObject obj in Ships)
        {
            if ((obj.CurrentPlanet == null && (obj.TransportingObject == null || obj.TransportingObject.CurrentPlanet == null)) || obj.Health <= 0)
                continue;
            AllCount++;
            if (obj.IsBuyQueueEnabled)
            {
                RegularBuildCount++;
                if (!PopulateListboxForParentShipList_UnitTypeCounts.ContainsKey(obj.UnitData))
                {
                    PopulateListboxForParentShipList_UnitTypeCounts.Add(obj.UnitData, 1);
                    PopulateListboxForParentShipList_UnitTypes.Add(obj.UnitData);
                }
                    
                else
                {
                    PopulateListboxForParentShipList_UnitTypeCounts[obj.UnitData]++;
                }
            }
            else
            {
                LowBuildCount++;
                if (IsForLowPowerList)
                {
                    if (!PopulateListboxForParentShipList_UnitTypeCounts.ContainsKey(obj.UnitData))
                    {
                        PopulateListboxForParentShipList_UnitTypeCounts.Add(obj.UnitData, 1);
                        PopulateListboxForParentShipList_UnitTypes.Add(obj.UnitData);
                    }
                    else
                    {
                        PopulateListboxForParentShipList_UnitTypeCounts[obj.UnitData]++;
                    }
                }
            }
        }

        PopulateListboxForParentShipList_UnitTypes.Sort(
            delegate(ForegroundUnitType LeftItem, ForegroundUnitType RightItem)
            {
                if (LeftItem.ShipType != RightItem.ShipType)
                    return LeftItem.ShipType.CompareTo(RightItem.ShipType);
                if (LeftItem.ShipLevel != RightItem.ShipLevel)
                    return LeftItem.ShipLevel.CompareTo(RightItem.ShipLevel);
                return LeftItem.ShortName.CompareTo(RightItem.ShortName);
            });
        StringBuilder sb = new StringBuilder();

        // Caps the type lines at 39 for the low-power list and 37 otherwise; the loop stops once
        // that many have been added.
        int MaxCount = IsForLowPowerList ? 39 : 37;
        int ActualCount = 0;
        if (AllCount > 0)
        {
            sb.Append(Language.BFilterAll + " (" + AllCount + ")");
            ActualCount++;
        }
        foreach (ForegroundUnitType UnitType in PopulateListboxForParentShipList_UnitTypes)
        {
            if (sb.Length != 0)
                sb.Append("\n");
            sb.Append(UnitType.ShortName + " (" + PopulateListboxForParentShipList_UnitTypeCounts[UnitType] + ")");
            ActualCount++;
            MaxCount--;
            if (MaxCount <= 0)
                break;
        }
        if (!IsForLowPowerList)
        {
            if (LowBuildCount > 0)
            {
                if (sb.Length != 0)
                    sb.Append("\n");
                sb.Append(Language.ParentShipListLowPower + " (" + LowBuildCount + ")");
                ActualCount++;
            }
            if (RegularBuildCount > 0)
            {
                if (sb.Length != 0)
                    sb.Append("\n");
                sb.Append(Language.ParentShipListNonLowPower + " (" + RegularBuildCount + ")");
                ActualCount++;
            }
        }

        // When no line was written, the zero-count text is shown under the title.
        if (sb.Length == 0)
            sb.Append(Language.ButtonCountsZero);
        ZenmevelGUIManager.Instance.AddLineToNextTooltip(Title + "\n" + sb.ToString(), TooltipLinePriorityType.Normal);
    }

    /// <summary>
    /// Finds the first open button window whose category matches this type's category in
    /// GameButtonTypeData. Returns null when the type has no entry there or no window matches.
    /// </summary>
    public GameButtonWindow GetGameButtonWindow()
    {
        if (!GameButtonTypeData.Dictionary.ContainsKey(this.Type))
            return null;
        GameButtonCategory category = GameButtonTypeData.Dictionary[this.Type].Category;
        for (int index = 0; index < GameButtonWindow.Instances.Count; index++)
        {
            GameButtonWindow window = GameButtonWindow.Instances[index];
            if (window.GameButtonCategory == category)
                return window;
        }
        return null;
    }

    /// <summary>
    /// Supplies hover information by type, either as a tooltip line or by filling a detail window.
    /// Nothing happens while the popup listbox is open or no planet is current.
    /// </summary>
    public void HandleMouseover()
    {
        if (Game.Instance.PopupListbox.IsVisible || Game.Instance.CurrentPlanet == null)
            return;

        switch (this.Type)
        {
            // Unit buttons fill BuyTypeDetailWindow with the unit, the template index and the
            // enabled flags instead of adding a tooltip line.
            case GameButtonType.BuyType:
                if (this.Tag == null || !(this.Tag is ForegroundUnitType))
                    return;
                ForegroundUnitType purchaseType = (ForegroundUnitType)this.Tag;

                int TemplateIndex = -1;
                if (this.SecondaryTag != null && this.SecondaryTag is int)
                    TemplateIndex = (int)this.SecondaryTag;
                
                BuyTypeDetailWindow.Instance.Item = purchaseType;
                BuyTypeDetailWindow.Instance.TemplateIndex = TemplateIndex;
                BuyTypeDetailWindow.Instance.IsForShipPlacement = false;
                BuyTypeDetailWindow.Instance.ParentButtonIsEnabled = this.IsEnabled;
                BuyTypeDetailWindow.Instance.AreAllButtonsDisabled = this.AreAllDisabled;
                break;
            case GameButtonType.BuyTypeCategory:
                {
                    if (this.Tag == null || !(this.Tag is Buy))
                        return;
                    Buy setType = (Buy)this.Tag;
                    ZenmevelGUIManager.Instance.AddLineToNextTooltip(setType.Name + "\n" + setType.Description, TooltipLinePriorityType.Normal);
                }
                break;
            case GameButtonType.BuyQueueType:
                if (this.Tag == null || !(this.Tag is ForegroundObject))
                    return;
                ForegroundObject queueOwner = (ForegroundObject)this.Tag;
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(queueOwner.IsBuyQueueLooping ? Language.IsLooping : Language.IsNotLooping, TooltipLinePriorityType.Normal);
                break;
            case GameButtonType.BuyQueuePlayPause:
                if (this.Tag == null || !(this.Tag is ForegroundObject))
                    return;
                ForegroundObject dock = (ForegroundObject)this.Tag;
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(dock.IsBuyQueueEnabled ? Language.DockIsNotPaused : Language.DockIsPaused, TooltipLinePriorityType.Normal);
                break;
            case GameButtonType.ProductionPlayPause:
                if (this.Tag == null || !(this.Tag is ForegroundObject))
                    return;
                ForegroundObject producer = (ForegroundObject)this.Tag;
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(producer.IsBuyQueueEnabled ? Language.IsNotLowPower : Language.IsLowPower, TooltipLinePriorityType.Normal);
                break;
            case GameButtonType.BuyQueueReset:
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.DockClear, TooltipLinePriorityType.Normal);
                break;
            case GameButtonType.BuyQueueItemDisplay:
                if (this.Tag == null || !(this.Tag is BuyQueueItem))
                    return;
                BuyQueueItem item = (BuyQueueItem)this.Tag;
                // The detail window gets the related player's own copy of the unit type rather
                // than the prototype used for the icon.
                ForegroundUnitType uType2 = Game.Instance.players[Game.Instance.relatedPlayer].UnitTypes[item.TypeToBuild];

                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.QIncDec + "\n" + Language.QFrontBack, TooltipLinePriorityType.Normal);
                BuyTypeDetailWindow.Instance.Item = uType2;
                BuyTypeDetailWindow.Instance.TemplateIndex = item.TemplateIndex;
                BuyTypeDetailWindow.Instance.IsForShipPlacement = false;
                BuyTypeDetailWindow.Instance.ParentButtonIsEnabled = this.IsEnabled;
                BuyTypeDetailWindow.Instance.AreAllButtonsDisabled = this.AreAllDisabled;
                break;
            case GameButtonType.TechType:
                if (this.Tag == null || !(this.Tag is TechType))
                    return;
                Tech tech = DatabaseContent.TechPrototypes[(TechType)this.Tag];
                // The detail window shows the related player's version of the unit that
                // TechUnitTypes maps to this tech.
                ForegroundUnitType firstType = DatabaseContent.TechUnitTypes[tech.Type];
                Player relParent = Game.Instance.players[Game.Instance.relatedPlayer];
                ForegroundUnitType shipType = relParent.UnitTypes[firstType.Type];
                bool alreadyUnlocked = relParent.UnlockedTechTypes.ContainsKey(tech.Type);

                TechTypeDetailWindow.Instance.Item = shipType;
                TechTypeDetailWindow.Instance.Tech = tech;
                TechTypeDetailWindow.Instance.ParentButtonIsEnabled = this.IsEnabled;
                TechTypeDetailWindow.Instance.IsAlreadyUnlocked = alreadyUnlocked;
                break;
            case GameButtonType.TechTypeCategory:
                if (this.Tag == null || !(this.Tag is TechType))
                    return;
                Tech techCategory = DatabaseContent.TechPrototypes[(TechType)this.Tag];
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(techCategory.NameFull + "\n" + techCategory.CategoryDescription, TooltipLinePriorityType.Normal);
                break;
            case GameButtonType.Give:
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.GiveShipsB, TooltipLinePriorityType.Normal);
                break;
            case GameButtonType.Unload:
                // Totals over all passengers of the selected transports, per type: [0] count, [1]
                // summed max health, [2] summed health, [3] health percent.
                Dictionary<ForegroundObjectType, long[]> details = new Dictionary<ForegroundObjectType, long[]>();
                Player player = Game.Instance.players[Game.Instance.relatedPlayer];
                int total = 0;
                foreach (ForegroundObject transport in Game.Instance.selectedObjs)
                {
                    if (transport.TransportObjects == null || transport.TransportObjects.Count == 0)
                        continue;
                    foreach (ForegroundObject objInner in transport.TransportObjects)
                    {
                        if (!details.ContainsKey(objInner.Type))
                            details[objInner.Type] = new long[4];
                        long[] valueArray = details[objInner.Type];
                        valueArray[0]++;
                        valueArray[1] += objInner.UnitData.MaxHealth;
                        valueArray[2] += objInner.Health;
                        total++;
                    }
                }

                List<String> LinesToSort = new List<String>();

                foreach (KeyValuePair<ForegroundObjectType, long[]> pair in details)
                {
                    // Two units of max health 100 with health 50 and 100 give 150 / 200 = 75%.
                    pair.Value[3] = (int)(Math.Round((double)pair.Value[2] / (double)pair.Value[1] * 100d));
                    LinesToSort.Add(player.UnitTypes[pair.Key].ShortName + "       x" + pair.Value[0] + "          " + pair.Value[3] + "%");
                }
                // Lines sort as plain strings and at most 30 are shown; total still counts every
                // passenger.
                LinesToSort.Sort();
                int currCurrCount = 1;
                String tooltipString = String.Empty;
                foreach (String str in LinesToSort)
                {
                    if (tooltipString != String.Empty)
                        tooltipString += "\n";
                    tooltipString += str;
                    currCurrCount++;
                    if (currCurrCount > 30)
                        break;
                }
                if (currCurrCount > 1)
                    currCurrCount--;

                if (tooltipString == String.Empty)
                    tooltipString = Language.NoSelectedShips;
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.TransportUnload1 + total + Language.TransportUnload2 + "\n" + tooltipString, TooltipLinePriorityType.Normal);
                break;
            case GameButtonType.ConstructorQueue:
                if (this.Tag == null || !(this.Tag is ForegroundObject))
                    return;
                ForegroundObject fgObj = (ForegroundObject)this.Tag;

                String given = String.Empty;
                int howMany = 0;
                bool isFirst = true;
                if (fgObj.BuyQueue != null)
                {
                    foreach (BuyQueueItem queueItem in fgObj.BuyQueue)
                    {
                        if (given != String.Empty)
                            given += "\n";
                        // The first queue entry shows built over scheduled, later entries only
                        // scheduled. An empty queue shows the EmptyQ text instead.
                        given += DatabaseContent.FgPrototypes[queueItem.TypeToBuild].UnitData.ShortName + "     (" + (isFirst ? queueItem.NumberBuilt + "/" + queueItem.NumberScheduled : queueItem.NumberScheduled.ToString()) + ")";
                        isFirst = false;
                        howMany++;
                    }
                }
                if (howMany == 0)
                {
                    given = Language.EmptyQ;
                    howMany = 1;
                }
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(fgObj.UnitData.TypeName + Language.DockBuildQ + "\n" + given, TooltipLinePriorityType.Normal);
                break;
            case GameButtonType.OpenStatsWindow:
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.GameButton_OpenStatsWindow_Tooltip, TooltipLinePriorityType.Normal);
                break;
            case GameButtonType.OpenPerPlayerControlsWindow:
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("GameButton_OpenPerPlayerControlsWindow_Tooltip"), TooltipLinePriorityType.Normal);
                break;
            case GameButtonType.SwitchBetweenGalaxyAndPlanetView:
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("GameButton_SwitchBetweenGalaxyAndPlanetView_Tooltip"), TooltipLinePriorityType.Normal);
                break;
            case GameButtonType.ShipColony:
                {
                    Player p = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                    ShowHoverForShipList(p.ColonyShips, Language.ShipColony, false);
                }
                break;
            case GameButtonType.ShipCommand:
                {
                    Player p = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                    ShowHoverForShipList(p.CommandShipsIdle, Language.ShipCommand, false);
                }
                break;
            case GameButtonType.ShipEngineer:
                {
                    Player p = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                    ShowHoverForShipList(p.Engineers, Language.ShipEngineer, false);
                }
                break;
            case GameButtonType.ShipMobileBuilder:
                {
                    Player p = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                    ShowHoverForShipList(p.MobileBuilders, Language.ShipMobileBuilder, false);
                }
                break;
            case GameButtonType.ShipScience:
                {
                    Player p = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                    ShowHoverForShipList(p.ScienceLabs, Language.ShipScience, false);
                }
                break;
            case GameButtonType.ShipSpaceDock:
                {
                    Player p = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                    ShowHoverForShipList(p.SpaceDocks, Language.ShipSpaceDock, false);
                }
                break;
            case GameButtonType.Reactors:
                {
                    Player p = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                    ShowHoverForShipList(p.Reactors, Language.Reactors, false);
                }
                break;
            case GameButtonType.LowPower:
                {
                    Player p = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                    ShowHoverForShipList(p.LowPower, Language.LowPower, true);
                }
                break;
            case GameButtonType.ShipManufactory:
                {
                    Player p = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                    ShowHoverForShipList(p.Manufactories, Language.ShipManufactory, false);
                }
                break;
            case GameButtonType.ShipScouts:
                {
                    Player p = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                    ShowHoverForShipList(p.ScoutsAndMissiles, Language.ShipScouts, false);
                }
                break;
        }
    }

    /// <summary>
    /// Returns 0 without drawing anything.
    /// </summary>
    public int DrawBuyTypeText(ForegroundUnitType shopUnitType, UnityRenderer R, List<ForegroundObject> Selected, bool HighlightBackColorRed, bool IsShipPlacement, int TemplateIndex)
    {
        return 0;
    }

    public static List<OtherAnimator> ButtonAnimators = new List<OtherAnimator>();

    /// <summary>
    /// Texture caches indexed by button type, by unit type for BuyType buttons and queue entries,
    /// and by tech for tech buttons with and without the check. An entry is built from the first
    /// button rendered for its key and reused for every later one, so each key keeps the images it
    /// was first built with.
    /// </summary>
    private static GameButton.GameButtonImage[] typeImages = new GameButton.GameButtonImage[(int)GameButtonType.Length];
    private static GameButton.GameButtonImage[] typeAltImages = new GameButton.GameButtonImage[(int)GameButtonType.Length];
    private static GameButton.GameButtonImage[] buyTypeImages = new GameButton.GameButtonImage[922];
    private static GameButton.GameButtonImage[] queueTypeImages = new GameButton.GameButtonImage[922];
    private static GameButton.GameButtonImage[] techTypeImages = new GameButton.GameButtonImage[(int)TechType.Length];
    private static GameButton.GameButtonImage[] techTypeCheckedImages = new GameButton.GameButtonImage[(int)TechType.Length];

    /// <summary>
    /// Scratch collections shared by PopulateListboxForParentShipList and ShowHoverForShipList.
    /// Each method clears them before use; the dictionary holds per-type counts and the list holds
    /// the same types in display order.
    /// </summary>
    private static readonly Dictionary<ForegroundUnitType, int> PopulateListboxForParentShipList_UnitTypeCounts = new Dictionary<ForegroundUnitType, int>();
    private static readonly List<ForegroundUnitType> PopulateListboxForParentShipList_UnitTypes = new List<ForegroundUnitType>();

    private static readonly Dictionary<ForegroundUnitType, int> ShowHoverForShipList_UnitTypeCounts = new Dictionary<ForegroundUnitType, int>();
    private static readonly List<ForegroundUnitType> ShowHoverForShipList_UnitTypes = new List<ForegroundUnitType>();

    private class TypeText
    {
        public ForegroundObjectType Type;
        public string Text;
        public TypeText(ForegroundObjectType Type, string Text)
        {
            this.Type = Type;
            this.Text = Text;
        }
    }

    /// <summary>
    /// Holds one pre-tinted three-layer texture per render status, all built up front from the same
    /// background, icon and overlay.
    /// </summary>
    public class GameButtonImage
    {
        public ManyLayerTexture Button;
        public ManyLayerTexture ButtonLight;
        public ManyLayerTexture ButtonRed;
        public ManyLayerTexture ButtonMaroon;
        public ManyLayerTexture ButtonDisabledFull;
        public ManyLayerTexture ButtonDisabledLight;
        public ManyLayerTexture ButtonLightHardpointBuy;
        public ManyLayerTexture ButtonAdvancedLightHardpointBuy;
        public ManyLayerTexture ButtonMediumHardpointBuy;
        public ManyLayerTexture ButtonHeavyHardpointBuy;

        public GameButtonImage(GameImage ButtonImage, GameImage OverlayImage1, GameImage OverlayImage2)
        {
            // With no background, the icon becomes the base layer and is passed again as the
            // second layer.
            if (ButtonImage == null)
                ButtonImage = OverlayImage1;

            this.Button = ManyLayerTexture.CreateTriLayer(ButtonImage, OverlayImage1, OverlayImage2, ColorMath.White, ColorMath.White, ColorMath.White, TextureLayerType.Diffuse, TextureLayerType.Diffuse, TextureLayerType.Diffuse, 0, 0, 0, false, false);
            this.ButtonLight = ManyLayerTexture.CreateTriLayer(ButtonImage, OverlayImage1, OverlayImage2, ColorMath.A180Gray160, ColorMath.A180Gray160, ColorMath.A180Gray160, TextureLayerType.Diffuse, TextureLayerType.Diffuse, TextureLayerType.Diffuse, 0, 0, 0, false, false);
            this.ButtonRed = ManyLayerTexture.CreateTriLayer(ButtonImage, OverlayImage1, OverlayImage2, ColorMath.Red, ColorMath.Red, ColorMath.Red, TextureLayerType.Diffuse, TextureLayerType.Diffuse, TextureLayerType.Diffuse, 0, 0, 0, false, false);
            this.ButtonMaroon = ManyLayerTexture.CreateTriLayer(ButtonImage, OverlayImage1, OverlayImage2, ColorMath.Maroon, ColorMath.Maroon, ColorMath.Maroon, TextureLayerType.Diffuse, TextureLayerType.Diffuse, TextureLayerType.Diffuse, 0, 0, 0, false, false);
            this.ButtonDisabledFull = ManyLayerTexture.CreateTriLayer(ButtonImage, OverlayImage1, OverlayImage2, ColorMath.A80Gray, ColorMath.A80Gray, ColorMath.A80Gray, TextureLayerType.Diffuse, TextureLayerType.Diffuse, TextureLayerType.Diffuse, 0, 0, 0, false, false);
            this.ButtonDisabledLight = ManyLayerTexture.CreateTriLayer(ButtonImage, OverlayImage1, OverlayImage2, ColorMath.A140Gray, ColorMath.A140Gray, ColorMath.A140Gray, TextureLayerType.Diffuse, TextureLayerType.Diffuse, TextureLayerType.Diffuse, 0, 0, 0, false, false);

            this.ButtonLightHardpointBuy = ManyLayerTexture.CreateTriLayer(ButtonImage, OverlayImage1, OverlayImage2, ColorMath.LIGHT_HARDPOINT_BUY_COLOR, ColorMath.LIGHT_HARDPOINT_BUY_COLOR, ColorMath.LIGHT_HARDPOINT_BUY_COLOR, TextureLayerType.Diffuse, TextureLayerType.Diffuse, TextureLayerType.Diffuse, 0, 0, 0, false, false);
            this.ButtonAdvancedLightHardpointBuy = ManyLayerTexture.CreateTriLayer(ButtonImage, OverlayImage1, OverlayImage2, ColorMath.ADVANCED_LIGHT_HARDPOINT_BUY_COLOR, ColorMath.ADVANCED_LIGHT_HARDPOINT_BUY_COLOR, ColorMath.ADVANCED_LIGHT_HARDPOINT_BUY_COLOR, TextureLayerType.Diffuse, TextureLayerType.Diffuse, TextureLayerType.Diffuse, 0, 0, 0, false, false);
            this.ButtonMediumHardpointBuy = ManyLayerTexture.CreateTriLayer(ButtonImage, OverlayImage1, OverlayImage2, ColorMath.MEDIUM_HARDPOINT_BUY_COLOR, ColorMath.MEDIUM_HARDPOINT_BUY_COLOR, ColorMath.MEDIUM_HARDPOINT_BUY_COLOR, TextureLayerType.Diffuse, TextureLayerType.Diffuse, TextureLayerType.Diffuse, 0, 0, 0, false, false);
            this.ButtonHeavyHardpointBuy = ManyLayerTexture.CreateTriLayer(ButtonImage, OverlayImage1, OverlayImage2, ColorMath.HEAVY_HARDPOINT_BUY_COLOR, ColorMath.HEAVY_HARDPOINT_BUY_COLOR, ColorMath.HEAVY_HARDPOINT_BUY_COLOR, TextureLayerType.Diffuse, TextureLayerType.Diffuse, TextureLayerType.Diffuse, 0, 0, 0, false, false);
        }

        /// <summary>
        /// Maps a render status to its texture; a status without a case throws.
        /// </summary>
        public ManyLayerTexture GetManyLayerTexture(GameButtonRenderStatus RenderStatus)
        {
            switch (RenderStatus)
            {
                case GameButtonRenderStatus.Normal:
                    return this.Button;
                case GameButtonRenderStatus.Light:
                    return this.ButtonLight;
                case GameButtonRenderStatus.Red:
                    return this.ButtonRed;
                case GameButtonRenderStatus.Maroon:
                    return this.ButtonMaroon;
                case GameButtonRenderStatus.DisabledFull:
                    return this.ButtonDisabledFull;
                case GameButtonRenderStatus.DisabledLight:
                    return this.ButtonDisabledLight;
                case GameButtonRenderStatus.LightHardpointBuy:
                    return this.ButtonLightHardpointBuy;
                case GameButtonRenderStatus.AdvancedLightHardpointBuy:
                    return this.ButtonAdvancedLightHardpointBuy;
                case GameButtonRenderStatus.MediumHardpointBuy:
                    return this.ButtonMediumHardpointBuy;
                case GameButtonRenderStatus.HeavyHardpointBuy:
                    return this.ButtonHeavyHardpointBuy;
            }
            throw new Exception ("Unknown render status " + RenderStatus + "!");
        }
    }

    public GUIStyle Style
    {
        get { return this.style; }
    }

    private GUIStyle style;

    public GameButtonRenderStatus RenderStatus;
    /// <summary>
    /// Draws the button in three steps: pick RenderStatus, draw the cached texture for that status,
    /// then draw the center text and a small per-type label. Some types write state while drawing:
    /// BuyQueueReset sets IsRedFlash, the ship-list types set IsEnabled from their counts, and
    /// capped BuyType buttons rewrite CenterText.
    /// </summary>
    public void RenderSelf(Rect buttonRect, bool IsEnabled)
    {
        this.RenderStatus = GameButtonRenderStatus.Normal;

        switch (this.Type)
        {
            case GameButtonType.BuyType:
                ForegroundUnitType uType = (ForegroundUnitType)this.Tag;
                if (uType == null)
                    return;

                Player player = Game.Instance.players[Game.Instance.relatedPlayer];

                // BuyType starts from the unit's own background color and turns Maroon when there
                // is no building object, it has no supply or no planet, or the planet lacks the
                // player's supply and the builder doesn't supply itself.
                this.RenderStatus = uType.BuyButtonBackgroundColor;
                if (Game.Instance.buildingObject == null || !Game.Instance.buildingObject.HasSupply || Game.Instance.buildingObject.CurrentPlanet == null ||
                    (!Game.Instance.buildingObject.CurrentPlanet.Units[Game.Instance.relatedPlayer].PlanetHasSupply && (Game.Instance.buildingObject == null||!Game.Instance.buildingObject.UnitData.ProvidesSelfSupply)))
                    this.RenderStatus = GameButtonRenderStatus.Maroon;

                if (Game.Instance.CurrentPlanet != null)
                {
                    // A command station is shown Maroon where the planet already has one; this
                    // break leaves the outer switch.
                    if (uType.ShipType == ShipType.Command_Station && Game.Instance.CurrentPlanet.OrbitalCommandStation != null)
                    {
                        this.RenderStatus = GameButtonRenderStatus.Maroon;
                        break;
                    }
                    switch (uType.Type)
                    {
                        case ForegroundObjectType.MetalHarvesterII:
                        case ForegroundObjectType.MetalHarvesterIII:
                        case ForegroundObjectType.CrystalHarvesterII:
                        case ForegroundObjectType.CrystalHarvesterIII:
                        case ForegroundObjectType.MetalHarvester:
                        case ForegroundObjectType.CrystalHarvester:
                            // Harvesters need a planet controlled by a teammate and a free capsule
                            // or deposit. With 3 energy capsules and 3 metal harvesters, the metal
                            // harvester buttons turn Maroon.
                            if (!Player.AreSameTeam(Game.Instance.CurrentPlanet.ControllingPlayer, Game.Instance.relatedPlayer))
                            {
                                this.RenderStatus = GameButtonRenderStatus.Maroon;
                                break;
                            }
                            if (uType.Type == ForegroundObjectType.MetalHarvester || uType.Type == ForegroundObjectType.MetalHarvesterII || uType.Type == ForegroundObjectType.MetalHarvesterIII)
                            {
                                if (Game.Instance.CurrentPlanet.FgMetalHarvesters.Count >= Game.Instance.CurrentPlanet.FgEnergyCapsules.Count)
                                {
                                    this.RenderStatus = GameButtonRenderStatus.Maroon;
                                    break;
                                }
                            }
                            if (uType.Type == ForegroundObjectType.CrystalHarvester || uType.Type == ForegroundObjectType.CrystalHarvesterII || uType.Type == ForegroundObjectType.CrystalHarvesterIII)
                            {
                                if (Game.Instance.CurrentPlanet.FgCrystalHarvesters.Count >= Game.Instance.CurrentPlanet.FgCrystalDeposits.Count)
                                {
                                    this.RenderStatus = GameButtonRenderStatus.Maroon;
                                    break;
                                }
                            }
                            break;
                        case ForegroundObjectType.HarvesterExoShield:
                            {
                                // Exo shields turn Maroon once there are as many on the planet as
                                // there are harvesters.
                                int shieldCount = 0;
                                foreach (ForegroundObject fgCur in Game.Instance.CurrentPlanet.FgPlayerUnits)
                                {
                                    if (fgCur.Type == ForegroundObjectType.HarvesterExoShield)
                                        shieldCount++;
                                }
                                if (shieldCount >= Game.Instance.CurrentPlanet.FgHarvesters.Count)
                                {
                                    this.RenderStatus = GameButtonRenderStatus.Maroon;
                                    break;
                                }
                            }
                            break;
                    }
                }
                break;
            case GameButtonType.BuyQueueReset:
                // The reset button flashes red whenever Circle.UseAltColorForBuilding is set.
                this.IsRedFlash = Circle.UseAltColorForBuilding;
                break;
        }

        // Final status: a red flash wins. An enabled button keeps its status, except that a Normal
        // one in a group whose tab isn't chosen becomes Light. A disabled one becomes
        // DisabledLight when AreAllDisabled is set, else DisabledFull.
        if(this.IsRedFlash)
            this.RenderStatus = GameButtonRenderStatus.Red;
        else if (this.IsEnabled)
        {
            if (this.RenderStatus == GameButtonRenderStatus.Normal)
            {
                if (this.UseBuildHighlight && !this.IsHighlighted)
                    this.RenderStatus = GameButtonRenderStatus.Light;
            }
        }
        else if (this.AreAllDisabled)
        {
            this.RenderStatus = GameButtonRenderStatus.DisabledLight;
        }
        else
        {
            this.RenderStatus = GameButtonRenderStatus.DisabledFull;
        }

        Texture2D bgTexture = null;
        switch (this.Type)
        {
            case GameButtonType.BuyType:
                ForegroundObjectType fg = ((ForegroundUnitType)this.Tag).Type;
                // Cache lookup by unit type; the first render for a type builds the entry from
                // this button's images.
                if (buyTypeImages[(int)fg] == null)
                    buyTypeImages[(int)fg] = new GameButtonImage(this.BgImage, this.Image, null);
                GameButtonImage buttonImage = buyTypeImages[(int)fg];
                bgTexture = buttonImage.GetManyLayerTexture(this.RenderStatus).FinalTexture;
                break;
            case GameButtonType.BuyQueueItemDisplay:
                BuyQueueItem item = ((BuyQueueItem)this.Tag);
                if (queueTypeImages[(int)item.TypeToBuild] == null)
                    queueTypeImages[(int)item.TypeToBuild] = new GameButtonImage(this.BgImage, this.Image, null);
                GameButtonImage buttonImage2 = queueTypeImages[(int)item.TypeToBuild];
                bgTexture = buttonImage2.GetManyLayerTexture(this.RenderStatus).FinalTexture;
                break;
            case GameButtonType.TechType:
                TechType techType = (TechType)this.Tag;
                // Researched techs use a separate cache entry that includes the check overlay.
                if (DrawTechCheck)
                {
                    if (techTypeCheckedImages[(int)techType] == null)
                        techTypeCheckedImages[(int)techType] = new GameButtonImage(this.BgImage, this.Image, TechCheckImage);
                    GameButtonImage checkedImage = techTypeCheckedImages[(int)techType];
                    bgTexture = checkedImage.GetManyLayerTexture(this.RenderStatus).FinalTexture;
                }
                else
                {
                    if (techTypeImages[(int)techType] == null)
                        techTypeImages[(int)techType] = new GameButtonImage(this.BgImage, this.Image, null);
                    GameButtonImage buttonImage3 = techTypeImages[(int)techType];
                    bgTexture = buttonImage3.GetManyLayerTexture(this.RenderStatus).FinalTexture;
                }
                break;
            // Two entries per type: Image while the tagged builder's queue loops, ImageAlt while
            // it doesn't.
            case GameButtonType.BuyQueueType:
                if (typeImages[(int)this.Type] == null)
                    typeImages[(int)this.Type] = new GameButtonImage(this.BgImage, this.Image, null);
                if (typeAltImages[(int)this.Type] == null)
                    typeAltImages[(int)this.Type] = new GameButtonImage(this.BgImage, this.ImageAlt, null);
                ForegroundObject tag = (ForegroundObject)this.Tag;
                GameButtonImage buttonImage4;
                if (tag.IsBuyQueueLooping)
                    buttonImage4 = typeImages[(int)this.Type];
                else
                    buttonImage4 = typeAltImages[(int)this.Type];
                bgTexture = buttonImage4.GetManyLayerTexture(this.RenderStatus).FinalTexture;
                break;
            case GameButtonType.BuyQueuePlayPause:
            case GameButtonType.ProductionPlayPause:
                if (typeImages[(int)this.Type] == null)
                    typeImages[(int)this.Type] = new GameButtonImage(this.BgImage, this.Image, null);
                if (typeAltImages[(int)this.Type] == null)
                    typeAltImages[(int)this.Type] = new GameButtonImage(this.BgImage, this.ImageAlt, null);
                // Without a ForegroundObject tag no texture is drawn for the play/pause types.
                if (this.Tag != null && this.Tag is ForegroundObject)
                {
                    ForegroundObject tag2 = (ForegroundObject)this.Tag;
                    GameButtonImage buttonImage5;
                    if (tag2.IsBuyQueueEnabled)
                        buttonImage5 = typeImages[(int)this.Type];
                    else
                        buttonImage5 = typeAltImages[(int)this.Type];
                    bgTexture = buttonImage5.GetManyLayerTexture(this.RenderStatus).FinalTexture;
                }
                break;
            default:
                if (typeImages[(int)this.Type] == null)
                    typeImages[(int)this.Type] = new GameButtonImage(this.BgImage, this.Image, null);
                GameButtonImage buttonImage6 = typeImages[(int)this.Type];
                bgTexture = buttonImage6.GetManyLayerTexture(this.RenderStatus).FinalTexture;
                break;
        }

        if (bgTexture != null)
        {
            // The texture is drawn at its own pixel size, 11 pixels left of and 18 pixels above
            // the button rectangle's corner.
            Rect bgRect = new Rect(buttonRect.xMin - 11, buttonRect.yMin - 18, bgTexture.width, bgTexture.height);
            GUI.DrawTexture(bgRect, bgTexture, ScaleMode.ScaleAndCrop, true);
        }

        if (this.CenterText != String.Empty)
        {
            // Center text is drawn in a rectangle extended by 15 pixels on every side of the
            // button.
            ZenmevelGUIManager.Instance.DrawTextViaRenderer(new Rect(buttonRect.x - 15, buttonRect.y - 15, buttonRect.width + 30, buttonRect.height + 30), this.CenterText, this.CenterTextFont, true, true, this.BgColorToUse);
        }

        string topRightText = String.Empty;
        Color topRightColor = ColorMath.White;
        FontType topRightFont = FontType.TinyBold;
        // Label defaults: white TinyBold text in a rect placed 36 pixels below the button's top;
        // the centered-label types set the offset to 0.
        int topRightOffset = 36;
        bool topRightIsCenter = false;

        switch (this.Type)
        {
            case GameButtonType.Give:
                topRightText = Language.GiveButton;
                topRightColor = ColorMath.White;
                topRightOffset = 0;
                topRightIsCenter = true;
                break;
            case GameButtonType.Unload:
                topRightText = Language.UnloadButton;
                topRightColor = ColorMath.White;
                topRightOffset = 0;
                topRightIsCenter = true;
                break;
            case GameButtonType.BuyQueueReset:
                topRightText = Language.ResetButton;
                topRightColor = ColorMath.White;
                topRightOffset = 0;
                topRightIsCenter = true;
                break;
            case GameButtonType.BuyType:
                ForegroundUnitType purchaseType = (ForegroundUnitType)this.Tag;
                ModularShipTemplate template = null;

                if (this.SecondaryTag != null && this.SecondaryTag is int)
                {
                    int hardpointIndex = (int)this.SecondaryTag;
                    if (purchaseType.ModularShipTemplates != null && hardpointIndex < purchaseType.ModularShipTemplates.Length)
                        template = purchaseType.ModularShipTemplates[hardpointIndex];
                }

                Player LocalPlayer = Game.Instance.players[Game.Instance.relatedPlayer];

                // The checks below use the related player's own copy of the unit type.
                purchaseType = LocalPlayer.UnitTypes[purchaseType.Type];
                if (this.IsEnabled)
                {
                    // An energy warning takes precedence over the cap display. It shows when the
                    // unit's positive energy use exceeds the player's net energy and
                    // HasHadResourceEvent is set.
                    if (purchaseType.EnergyUse > LocalPlayer.NetEnergy && purchaseType.EnergyUse > 0 && LocalPlayer.HasHadResourceEvent)
                    {
                        topRightText = Language.NotEnoughEnergyButtons;
                        topRightColor = ColorMath.EnergyInner;
                        topRightFont = FontType.TinyBold;
                    }
                    else if ((purchaseType.UsesShipCap && Game.Instance.Options.UseShipCap) || purchaseType.ShipType == ShipType.ShipModule)
                    {
                        // Modules show the lowest module cap among the selected ships, other units
                        // their remaining ship cap. Negatives show as 0 and the value is
                        // zero-padded, so 7 becomes 007, and 0 turns dark red. CenterText was
                        // already drawn this frame, so its new value appears next frame.
                        int value;
                        if (purchaseType.ShipType == ShipType.ShipModule)
                            value = ShipModuleFunctions.GetLowestModuleCapAmongShips(Game.Instance.selectedObjs, purchaseType.Type, false);
                        else
                            value = purchaseType.ShipCapRemaining;
                        if (value < 0)
                            value = 0;

                        if (template == null)
                            CenterText = string.Empty;
                        else
                            CenterText = template.Abbreviation;

                        topRightText = value.ToString("000");
                        topRightColor = value == 0 ? ColorMath.DarkRed : ColorMath.White;
                        topRightFont = FontType.TinyBold;
                    }
                }
                break;
            case GameButtonType.TechType:
                Tech type = DatabaseContent.TechPrototypes[(TechType)this.Tag];
                Player LocalPlayer2 = Game.Instance.players[Game.Instance.relatedPlayer];
                if (this.IsEnabled && type.PurchaseCost > LocalPlayer2.StoredKnowledge)
                {
                    topRightText = Language.NotEnoughKnowledgeButtons;
                    topRightColor = ColorMath.KnowledgeInner;
                    topRightFont = FontType.TinyBold;
                }
                break;
            case GameButtonType.BuyTypeCategory:

                break;
            case GameButtonType.BuyQueueItemDisplay:
                BuyQueueItem queueItem = ((BuyQueueItem)this.Tag);
                ForegroundUnitType uType2 = Game.Instance.players[Game.Instance.relatedPlayer].UnitTypes[queueItem.TypeToBuild];
                // The count turns red when nothing more can be built: modules need a free
                // attachment point on the queue's owner, capped units a positive ShipCapRemaining.
                bool ShipCapValid = true;
                if (uType2.ShipType == ShipType.ShipModule)
                    ShipCapValid = ShipModuleFunctions.GetNumberOfAttachmentPointsAvailableForModuleType(queueItem.Parent, uType2.Type, true) > 0;
                else if ((uType2.UsesShipCap && Game.Instance.Options.UseShipCap))
                    ShipCapValid = uType2.ShipCapRemaining > 0;

                ModularShipTemplate template2 = null;

                if (this.SecondaryTag != null && this.SecondaryTag is int)
                {
                    int hardpointIndex = (int)this.SecondaryTag;
                    if (uType2.ModularShipTemplates != null && hardpointIndex < uType2.ModularShipTemplates.Length)
                        template2 = uType2.ModularShipTemplates[hardpointIndex];
                }

                // Built over scheduled, for example 3/10, with the template abbreviation on a line
                // above when the entry has one.
                String fullTopRightText = queueItem.NumberBuilt.ToString("##0") + "/" + queueItem.NumberScheduled.ToString("##0");
                int oldLength = fullTopRightText.Length * 5;
                fullTopRightText = template2 == null ? fullTopRightText : template2.Abbreviation + "\n" + fullTopRightText;

                topRightText = fullTopRightText;
                topRightColor = ShipCapValid ? ColorMath.LightBlue : ColorMath.Red;
                topRightFont = FontType.TinyBold;

                // Only the entry that is next to build, with a template index matching the queue
                // head, shows a time. Once build metal or crystal is stored and the queue is
                // enabled, the remaining seconds are drawn as a minutes string 10 pixels above the
                // button.
                if (queueItem.TypeToBuild == queueItem.Parent.NextBuildType)
                {
                    if (queueItem.Parent.BuyQueue == null || queueItem.Parent.BuyQueue.Count == 0 || queueItem.TemplateIndex == queueItem.Parent.BuyQueue[0].TemplateIndex)
                    {
                        FInt percent = queueItem.Parent.UnitData.GetBuildPercent(queueItem.Parent.StoredBuildMetal, queueItem.Parent.StoredBuildCrystal);
                        if (percent < Mat.Zero)
                            percent = Mat.Zero;
                        if (percent > Mat.One)
                            percent = Mat.One;

                        int xWidthMaxForButton = ((FInt)BUTTON_WIDTH * FInt.FromParts(0, 800)).IntValue;
                        int xWidthForButton = ((FInt)(xWidthMaxForButton - 2) * percent).IntValue;
                        if (queueItem.Parent.StoredBuildMetal > Mat.Zero || queueItem.Parent.StoredBuildCrystal > Mat.Zero)
                        {
                            if (queueItem.Parent.IsBuyQueueEnabled)
                            {
                                int SecondsRemaining = queueItem.Parent.NextBuildUnitData.GetBuildSecondsDisplayOnly(queueItem.Parent.AssistingObjects, queueItem.Parent.StoredBuildMetal, queueItem.Parent.StoredBuildCrystal);
                                string infoString = Configuration.ToMinutesString(SecondsRemaining);
                                ZenmevelGUIManager.Instance.DrawTextViaRenderer(new Rect(buttonRect.x, buttonRect.y - 10, buttonRect.width, buttonRect.height), infoString, FontType.TinyBold, true, false, ColorMath.White);
                            }
                        }
                    }
                }
                break;
            case GameButtonType.ConstructorQueue:
                if (this.Tag != null && this.Tag is ForegroundObject)
                {
                    ForegroundObject fg2 = (ForegroundObject)this.Tag;
                    int howMany = 0;
                    double percent = 0;
                    if (fg2.BuyQueue != null)
                    {
                        foreach (BuyQueueItem queueEntry in fg2.BuyQueue)
                        {
                            // Remaining units: scheduled minus built per entry, or all scheduled
                            // when the queue loops. Entries 5 scheduled/2 built and 3/0 give 6, or
                            // 8 when looping.
                            howMany += queueEntry.NumberScheduled - (fg2.IsBuyQueueLooping ? 0 : queueEntry.NumberBuilt);
                        }
                    }
                    if (fg2.NextBuildUnitData != null)
                    {
                        // Progress of the next unit, clamped to 0..1 and drawn as a rounded
                        // percentage over the button.
                        percent = fg2.NextBuildUnitData.GetBuildPercent(fg2.StoredBuildMetal, fg2.StoredBuildCrystal).ToDoubleNonSim();
                        if (percent < 0)
                            percent = 0;
                        if (percent > 1)
                            percent = 1;
                        percent *= 100;
                    }

                    topRightText = howMany.ToString("#,##0");
                    topRightColor = ColorMath.White;
                    ZenmevelGUIManager.Instance.DrawTextViaRenderer(new Rect(buttonRect.x, buttonRect.y, buttonRect.width, buttonRect.height), Math.Round(percent) + "%", FontType.MediumInfo, true, true, ColorMath.White);
                }
                break;
            case GameButtonType.OpenStatsWindow:
                topRightText = Language.GameButton_OpenStatsWindow;
                topRightColor = this.IsRedFlash ? ColorMath.Red : ColorMath.White;
                topRightOffset = 0;
                topRightIsCenter = true;
                break;
            case GameButtonType.OpenPerPlayerControlsWindow:
                topRightText = Language.Current.GetValue("GameButton_OpenPerPlayerControlsWindow");
                topRightColor = this.IsRedFlash ? ColorMath.Red : ColorMath.White;
                topRightOffset = 0;
                topRightIsCenter = true;
                break;
            case GameButtonType.SwitchBetweenGalaxyAndPlanetView:
                topRightText = Language.Current.GetValue("GameButton_SwitchBetweenGalaxyAndPlanetView");
                topRightColor = this.IsRedFlash ? ColorMath.Red : ColorMath.White;
                topRightOffset = 0;
                topRightIsCenter = true;
                break;
            case GameButtonType.ShipColony:
                {
                    // Ship-list buttons enable themselves while the local player's list is
                    // non-empty and show its size; an empty list leaves them disabled and
                    // unlabeled.
                    Player p = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                    int Count = p.ColonyShips.Count;
                    this.IsEnabled = Count > 0;
                    if (this.IsEnabled)
                    {
                        topRightText = Count.ToString("#,##0");
                        topRightColor = ColorMath.White;
                        topRightFont = FontType.TinyBold;
                    }
                }
                break;
            case GameButtonType.ShipCommand:
                {
                    Player p = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                    int Count = p.CommandShipsIdle.Count;
                    this.IsEnabled = Count > 0;
                    if (this.IsEnabled)
                    {
                        topRightText = Count.ToString("#,##0");
                        topRightColor = ColorMath.White;
                        topRightFont = FontType.TinyBold;
                    }
                }
                break;
            case GameButtonType.ShipEngineer:
                {
                    Player p = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                    int Count = p.Engineers.Count;
                    this.IsEnabled = Count > 0;
                    if (this.IsEnabled)
                    {
                        topRightText = Count.ToString("#,##0");
                        topRightColor = ColorMath.White;
                        topRightFont = FontType.TinyBold;
                    }
                }
                break;
            case GameButtonType.ShipMobileBuilder:
                {
                    Player p = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                    int Count = p.MobileBuilders.Count;
                    this.IsEnabled = Count > 0;
                    if (this.IsEnabled)
                    {
                        topRightText = Count.ToString("#,##0");
                        topRightColor = ColorMath.White;
                        topRightFont = FontType.TinyBold;
                    }
                }
                break;
            case GameButtonType.ShipScience:
                {
                    Player p = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                    int Count = p.ScienceLabs.Count;
                    this.IsEnabled = Count > 0;
                    if (this.IsEnabled)
                    {
                        topRightText = Count.ToString("#,##0");
                        topRightColor = ColorMath.White;
                        topRightFont = FontType.TinyBold;
                    }
                }
                break;
            case GameButtonType.ShipSpaceDock:
                {
                    Player p = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                    int Count = p.SpaceDocks.Count;
                    this.IsEnabled = Count > 0;
                    if (this.IsEnabled)
                    {
                        topRightText = Count.ToString("#,##0");
                        topRightColor = ColorMath.White;
                        topRightFont = FontType.TinyBold;
                    }
                }
                break;
            case GameButtonType.Reactors:
                {
                    Player p = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                    int Count = p.Reactors.Count;
                    this.IsEnabled = Count > 0;
                    if (this.IsEnabled)
                    {
                        topRightText = Count.ToString("#,##0");
                        topRightColor = ColorMath.White;
                        topRightFont = FontType.TinyBold;
                    }
                }
                break;
            case GameButtonType.LowPower:
                {
                    Player p = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                    int Count = p.LowPower.Count;
                    this.IsEnabled = Count > 0;
                    if (this.IsEnabled)
                    {
                        topRightText = Count.ToString("#,##0");
                        topRightColor = ColorMath.White;
                        topRightFont = FontType.TinyBold;
                    }
                }
                break;
            case GameButtonType.ShipManufactory:
                {
                    Player p = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                    int Count = p.Manufactories.Count;
                    this.IsEnabled = Count > 0;
                    if (this.IsEnabled)
                    {
                        topRightText = Count.ToString("#,##0");
                        topRightColor = ColorMath.White;
                        topRightFont = FontType.TinyBold;
                    }
                }
                break;
            case GameButtonType.ShipScouts:
                {
                    Player p = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                    int Count = p.ScoutsAndMissiles.Count;
                    this.IsEnabled = Count > 0;
                    if (this.IsEnabled)
                    {
                        topRightText = Count.ToString("#,##0");
                        topRightColor = ColorMath.White;
                        topRightFont = FontType.TinyBold;
                    }
                }
                break;
        }

        if (topRightText != String.Empty)
        {
            // The label rect is 15 pixels wider on each side and moved down by topRightOffset.
            ZenmevelGUIManager.Instance.DrawTextViaRenderer(new Rect(buttonRect.x - 15, buttonRect.y + topRightOffset, buttonRect.width + 30, buttonRect.height), topRightText, topRightFont, true, topRightIsCenter, topRightColor);
        }
    }
}
