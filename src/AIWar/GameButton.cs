/*
 * Drives one cell of the bottom command grid: its position, its look, and what it does when
 * clicked, hovered or drawn. Assigning Type runs InitializeType, which resets the cell. For
 * category tabs, InitializeType also fills the shared Game.Instance.ButtonRows grid with child
 * buttons by writing each child's Tag, SecondaryTag and ParentButton before its Type. A click goes
 * from IsClicked to DoTypeClicked, which either rebuilds rows, changes shared state such as
 * LastBuyGroupCategories or OmniIndex and sets SelectedChanged, or queues GameCommand requests.
 * RenderBackground picks BgColorToUse and RenderForeground reads it, so the background pass should
 * run first each frame. Popups and hover text are built from the local or selected player's ship
 * lists through static scratch collections.
 */
using System.Text;
using System;
using System.Collections.Generic;

namespace AIWar {
    /// <summary>
    /// A single clickable cell in the command-button grid; its Type decides the image, click
    /// action, tooltip and counters, and changing Type rebuilds all of that through InitializeType.
    /// </summary>
    public class GameButton : IGameButton {
        /// <summary>
        /// Grid coordinates of the cell: row counts up from the bottom row 0 and col counts from
        /// the left. They are written only through Row and Col, which keeps bounds in step with
        /// them.
        /// </summary>
        private int row, col;
        /// <summary>
        /// Width in columns of the paged all-units tab. The same value of 10 is also used by text
        /// sizing, tooltip offsets and the reactor output divisions further down, so changing it
        /// changes those calculations too.
        /// </summary>
        private const int OmniColumns = 10;

        /// <summary>
        /// Screen rectangle of the cell, rebuilt by RecalculateBounds. Hit tests, panel pieces,
        /// icons, labels and bars are all placed at offsets from this rectangle.
        /// </summary>
        private ZenmevelRectangle bounds;

        /// <summary>
        /// Centre of bounds; the queue progress bar and the selection health bar are centred on it.
        /// </summary>
        public ZenmevelPoint BoundsCenter;

        /// <summary>
        /// Main icon. When it is null and CenterText is empty the button is hidden, so it takes no
        /// clicks and draws nothing.
        /// </summary>
        private GameImage Image;
        /// <summary>
        /// Second icon, drawn only by MoveStyle while the local player's movement is grouped.
        /// InitializeType does not clear it, so only MoveStyle gives it a value.
        /// </summary>
        private GameImage ImageAlt;
        /// <summary>
        /// Selects which framing panel pieces RenderBackground draws behind the cell; None draws no
        /// panel.
        /// </summary>
        public ButtonPanel PanelDisplay;
        /// <summary>
        /// Marks types that keep Tag, SecondaryTag and ParentButton. At the end of InitializeType a
        /// button without this flag has all three set to null.
        /// </summary>
        private bool IsTagBased;

        /// <summary>
        /// Written by HasMouseOver on each call; while it is true and SkipMouseOver is false,
        /// RenderForeground also draws the tooltip.
        /// </summary>
        public bool hasMouseOver;
        /// <summary>
        /// Pixel step between columns and between rows. BlockW is also the width used to centre
        /// labels and counts inside the cell.
        /// </summary>
        private const int BlockW = 40, BlockH = 40;

        /// <summary>
        /// Draws the gray check image over the icon. A TechTypeCategory parent sets it on a child
        /// after assigning the child's Type, because InitializeType resets it to false.
        /// </summary>
        private bool DrawTechCheck;

        /// <summary>
        /// Used by category tabs. UseBuildHighlight makes the background white or dim gray by tab
        /// state, and IsHighlighted marks the open tab; the Buy click handler reads IsHighlighted
        /// right after assigning a tab's Type.
        /// </summary>
        private bool UseBuildHighlight, IsHighlighted;
        /// <summary>
        /// Per-type payload. Tag holds a unit type, Buy category, TechType, object, queue item or
        /// scroll code depending on Type, and SecondaryTag holds an optional int template index for
        /// buy buttons.
        /// </summary>
        public object Tag, SecondaryTag;
        /// <summary>
        /// The tab or menu button that laid this button out.
        /// </summary>
        public GameButton ParentButton;
        /// <summary>
        /// Scroll position of the all-units tab, counted in columns of 5 units. It is static, so it
        /// is shared by all buttons and survives row rebuilds.
        /// </summary>
        private static int OmniIndex = 0;
        /// <summary>
        /// Cached upper limit for OmniIndex, computed on the first scroll click while it is 0.
        /// </summary>
        private static int MaxOmniIndex = 0;

        /// <summary>
        /// Check image for researched techs, loaded on the first TechType initialisation and shared
        /// by all buttons.
        /// </summary>
        private static GameImage TechCheckImage = null;

        /// <summary>
        /// Makes a disabled button use the lighter gray and removes the locked label from its buy
        /// tooltip. InitializeType resets it to false.
        /// </summary>
        public bool AreAllDisabled;
        /// <summary>
        /// Forces a red background and red text borders. PauseAll and AttackedCommandStation toggle
        /// it to flash, and BuyQueueReset copies it from Player.UseAltColorForBuilding on every
        /// background draw.
        /// </summary>
        public bool IsRedFlash;
        /// <summary>
        /// Offset of the label from the top left of bounds, worked out each time InitializeType
        /// sets a non-empty CenterText.
        /// </summary>
        public ZenmevelPoint CenterTextPoint;
        /// <summary>
        /// Animated background drawn behind the icon; if BgImage is also set, BgImage is drawn
        /// instead.
        /// </summary>
        public OtherAnimator BgAnimator;
        /// <summary>
        /// Static background image, used by queue item buttons.
        /// </summary>
        public GameImage BgImage;
        /// <summary>
        /// Setting Row or Col recalculates bounds at once, so a moved button is hit-tested and
        /// drawn at its new cell.
        /// </summary>
        public int Row {
            get { return row; }
            set { row = value; RecalculateBounds(); }
        }
        public int Col
        {
            get { return col; }
            set { col = value; RecalculateBounds(); }
        }
        /// <summary>
        /// Read-only; move the button through Row and Col instead.
        /// </summary>
        public ZenmevelRectangle Bounds {
            get { return bounds; }
        }
        /// <summary>
        /// Called whenever Row or Col changes, so Bounds and BoundsCenter always match the current
        /// grid position.
        /// </summary>
        private void RecalculateBounds()
        {
            // Row 0 sits at the bottom and higher rows stack upward, 40 pixels apart; each cell is
            // 40 wide but only 30 tall, so a gap of 10 is left between rows. Example: Row 2, Col 3
            // gives X = 15 + 120 = 135 and Y = ViewportBaseHeight - 53 - 80.
            bounds = ZenmevelRectangle.Create(15 + Col * BlockW, Direct3DWrapper.ViewportBaseHeight - 53 - (Row * BlockH), BlockW, 30); //bottom left
            // Uses integer halves. With the 40 by 30 cell the centre is 20 pixels right of and 15
            // pixels below the top left corner.
            BoundsCenter = ZenmevelPoint.Create(bounds.X + (bounds.Width / 2), bounds.Y + (bounds.Height / 2));
        }

        /// <summary>
        /// Background tints for disabled buttons: the darker gray normally, the lighter one when
        /// AreAllDisabled is set.
        /// </summary>
        private static int GrayedOutButton = Configuration.Color80Gray;
        private static int GrayedOutButtonLight = Configuration.Color140Gray;

        /// <summary>
        /// Setting the same type again does nothing; this keeps a button that is reassigned each
        /// frame from resetting its state and from re-running the child-row layout.
        /// </summary>
        public GameButtonType Type
        {
            get { return type; }
            set
            {
                if (type == value)
                    return;

                // The field is stored before InitializeType runs, because that method switches on
                // the field rather than on the property.
                type = value;
                InitializeType();
            }
        }
        private GameButtonType type;
        /// <summary>
        /// A button with no image and no centre text counts as hidden, and hidden buttons ignore
        /// clicks and mouse-over.
        /// </summary>
        public bool IsVisible {
            get
            {
                // Reads the current image and label, so a type whose image failed to load and
                // which has no label is hidden.
                return Image != null || CenterText != "";
            }
        }
        public bool IsEnabled {
            get
            {
                return isEnabled;
            }
            // DisableType and EnableType run only on a real change, so a Buy or Tech button opens
            // or clears its child rows once per toggle, not on every assignment.
            set
            {
                if(isEnabled == value)
                    return;

                // The field is set before the hooks run. EnableType calls DoTypeClicked, which
                // returns at once for a disabled button, so it must already see the button as
                // enabled.
                isEnabled = value;
                if(!isEnabled)
                {
                    DisableType();
                }
                else
                {
                    EnableType();
                }
            }
        }
        /// <summary>
        /// Starts false, so a new button stays disabled until its type or a caller enables it.
        /// </summary>
        private bool isEnabled;

        /// <summary>
        /// Shared panel artwork, loaded once by the first constructor call and used only by
        /// RenderBackground.
        /// </summary>
        private static GameImage panelConnector = null;
        private static GameImage panelLeft = null;
        private static GameImage panelCenter = null;
        private static GameImage panelRight = null;
        /// <summary>
        /// Static background of queue item buttons.
        /// </summary>
        private static GameImage buyStatic = null;
        /// <summary>
        /// Animated backgrounds shared by buy buttons and tech buttons. Every button of one kind
        /// points at the same animator, so all of them show the same frame.
        /// </summary>
        private static OtherAnimator BuyAnimator = null;
        private static OtherAnimator TechAnimator = null;
        /// <summary>
        /// Lets an outside loop advance the shared animators once per frame. The constructor adds
        /// each animator only when it creates it.
        /// </summary>
        public static System.Collections.Generic.List<OtherAnimator> ButtonAnimators = new System.Collections.Generic.List<OtherAnimator>();
        /// <summary>
        /// Played at the end of DoTypeClicked when it is not empty.
        /// </summary>
        private string ClickSound = "";
        /// <summary>
        /// Highest grid row filled by this tab's children, written by the category cases of
        /// InitializeType. The Buy handler places the queue row one above it.
        /// </summary>
        public int MaxShopY = 2;
        /// <summary>
        /// Label drawn over the icon; empty means no label and, together with a null Image, a
        /// hidden button.
        /// </summary>
        public string CenterText = "";

        /// <summary>
        /// Suppresses the tooltip in RenderForeground. The Selected case turns the tooltip back on
        /// while the galaxy view is shown.
        /// </summary>
        public bool SkipMouseOver;
        /// <summary>
        /// Paces the red flash; RenderForeground polls it once per draw of a flashing PauseAll or
        /// AttackedCommandStation button.
        /// </summary>
        private Counter flashCounter = new Counter(6);
        /// <summary>
        /// Written by RenderBackground and read by RenderForeground as the tint of the icon and the
        /// colour of the label.
        /// </summary>
        public int BgColorToUse = Configuration.ColorWhite;

        /// <summary>
        /// The shared panel images and the two background animators are loaded once, when the first
        /// button is built. The animators go into ButtonAnimators so one outside loop can advance
        /// them for every button.
        /// </summary>
        public GameButton(int Row, int Col, GameButtonType Type) {
            // Row and Col go through their setters, so bounds exist before Type triggers
            // InitializeType.
            this.Row = Row;
            this.Col = Col;
            this.Type = Type;
            // Each null check loads its image once for all buttons.
            if (panelConnector == null)
                panelConnector = Game.Instance.GetGameImage("ButtonPanelConnector");
            if (panelLeft == null)
                panelLeft = Game.Instance.GetGameImage("ButtonPanelLeft");
            if (panelCenter == null)
                panelCenter = Game.Instance.GetGameImage("ButtonPanelCenter");
            if (panelRight == null)
                panelRight = Game.Instance.GetGameImage("ButtonPanelRight");
            if (buyStatic == null)
                buyStatic = Game.Instance.GetGameImage("Buy" + SpecialChars.Slash + "Queue");
            if(BuyAnimator == null)
            {
                BuyAnimator = new OtherAnimator("Buy" + SpecialChars.Slash + "Animation" + SpecialChars.Slash, 3, 3, false);
                // Added to ButtonAnimators only when it is created, so the list holds each
                // animator once.
                ButtonAnimators.Add(BuyAnimator);
            }
            if(TechAnimator == null)
            {
                TechAnimator = new OtherAnimator("Tech" + SpecialChars.Slash + "Animation" + SpecialChars.Slash, 3, 3, false);
                ButtonAnimators.Add(TechAnimator);
            }
        }
        /// <summary>
        /// Resets every per-type field and then applies the settings for the new type. Tag and
        /// SecondaryTag must be set before Type is assigned, because the tag-based cases read them
        /// here.
        /// </summary>
        private void InitializeType()
        {
            // Clearing the image and label first makes the button hidden unless the new type gives
            // it one of them.
            Image = null;
            CenterText = "";
            BgAnimator = null;
            BgImage = null;
            // This goes through the IsEnabled setter, so a Buy or Tech button that was enabled
            // clears its child rows here.
            IsEnabled = false;

            DrawTechCheck = false;
            UseBuildHighlight = false;
            IsHighlighted = false;
            AreAllDisabled = false;
            IsRedFlash = false;
            // None draws no panel frame; the list and toggle types below choose their own piece.
            PanelDisplay = ButtonPanel.None;
            // The owner of the first selected object that has a player number is used, so buttons
            // reflect that player's unlocks even when the selection belongs to someone other than
            // the local player.
            int playahToUse = Game.Instance.LocalPlayerNumber;
            foreach(ForegroundObject fg in Game.Instance.selectedObjs)
            {
                if(fg.PlayerNumber >= 0)
                {
                    playahToUse = fg.PlayerNumber;
                    break;
                }
            }
            // Each case sets the image, sound, panel and enabled state for its type. A type with
            // no case stays hidden and disabled, which is how ClearButtonRow empties a cell by
            // setting None.
            switch(type)
            {
            case GameButtonType.Tech:
            case GameButtonType.Buy:
                // Tech and Buy stay disabled here. Setting IsEnabled to true later runs
                // EnableType, which opens their menus.
                Image = Game.Instance.GetGameImage("MapButton");
                break;
            case GameButtonType.Give:
                Image = Game.Instance.GetGameImage("GiveButton");
                // TabChange is used for menu, tab and list buttons, ButtonClick for buy, tech,
                // scroll and queue actions.
                ClickSound = "TabChange";
                break;
            case GameButtonType.Unload:
                Image = Game.Instance.GetGameImage("ButtonUnload");
                ClickSound = "TabChange";
                break;
            case GameButtonType.Selected:
                Image = Game.Instance.GetGameImage("ButtonSelected");
                ClickSound = "TabChange";
                break;
            case GameButtonType.ConstructorQueue:
                // The tagged builder is checked only where it is used, in the click, draw and
                // tooltip code, so no tag check is made here.
                IsTagBased = true;
                Image = Game.Instance.GetGameImage("ButtonBuyBlank");
                ClickSound = "TabChange";
                break;
            case GameButtonType.PauseAll:
                Image = Game.Instance.GetGameImage("ButtonPauseAll");
                ClickSound = "TabChange";
                // PauseAll and MoveStyle are enabled here. The ship-list buttons below stay
                // disabled until RenderForeground enables them by their list counts.
                PanelDisplay = ButtonPanel.Left;
                IsEnabled = true;
                break;
            case GameButtonType.MoveStyle:
                Player playah = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                Image = Game.Instance.GetGameImage("ButtonMoveLone");
                // Drawn instead of Image while the local player's movement is grouped.
                ImageAlt = Game.Instance.GetGameImage("ButtonMoveGroup");
                ClickSound = "TabChange";
                PanelDisplay = ButtonPanel.Right;
                IsEnabled = true;
                break;
            case GameButtonType.ShipColony:
                Image = Game.Instance.GetGameImage("ButtonColony");
                ClickSound = "TabChange";
                // LeftConnector adds a connector piece and the left end next to the centre piece.
                PanelDisplay = ButtonPanel.LeftConnector;
                break;
            case GameButtonType.ShipCommand:
                Image = Game.Instance.GetGameImage("ButtonCommand");
                ClickSound = "TabChange";
                PanelDisplay = ButtonPanel.Center;
                break;
            case GameButtonType.ShipEngineer:
                Image = Game.Instance.GetGameImage("ButtonEngineer");
                ClickSound = "TabChange";
                PanelDisplay = ButtonPanel.Center;
                break;
            case GameButtonType.ShipMobileBuilder:
                Image = Game.Instance.GetGameImage("ButtonMobileBuilder");
                ClickSound = "TabChange";
                PanelDisplay = ButtonPanel.Center;
                break;
            case GameButtonType.ShipScience:
                Image = Game.Instance.GetGameImage("ButtonScience");
                ClickSound = "TabChange";
                PanelDisplay = ButtonPanel.Center;
                break;
            case GameButtonType.ShipSpaceDock:
                Image = Game.Instance.GetGameImage("ButtonSpaceDock");
                ClickSound = "TabChange";
                PanelDisplay = ButtonPanel.Center;
                break;
            case GameButtonType.Reactors:
                Image = Game.Instance.GetGameImage("ButtonReactors");
                ClickSound = "TabChange";
                PanelDisplay = ButtonPanel.Center;
                break;
            case GameButtonType.LowPower:
                Image = Game.Instance.GetGameImage("ButtonLowPower");
                ClickSound = "TabChange";
                // Right draws the right end past the cell's right edge.
                PanelDisplay = ButtonPanel.Right;
                break;
            case GameButtonType.ShipManufactory:
                Image = Game.Instance.GetGameImage("ButtonManufactory");
                ClickSound = "TabChange";
                PanelDisplay = ButtonPanel.Center;
                break;
            case GameButtonType.ShipScouts:
                Image = Game.Instance.GetGameImage("ButtonScouts");
                ClickSound = "TabChange";
                PanelDisplay = ButtonPanel.Center;
                break;
            case GameButtonType.AttackedCommandStation:
                Image = Game.Instance.GetGameImage("AttackedCommandStationButton");
                ClickSound = "TabChange";
                break;
            case GameButtonType.BuyType:
                IsTagBased = true;
                // When the tag is missing or of the wrong type the button is left blank and so
                // invisible, but it stays tag-based so the tag is not cleared.
                if (Tag == null || !(Tag is ForegroundUnitType) )
                    break;
                ForegroundUnitType fgBuy = (ForegroundUnitType)Tag;
                ClickSound = "ButtonClick";
                // All unit buttons share BuyAnimator, so their backgrounds animate together.
                BgAnimator = BuyAnimator;
                CenterText = fgBuy.ButtonText;
                // A unit with no prerequisite is always enabled. Otherwise the chosen player must
                // have unlocked the prerequisite tech, or the button stays disabled and its
                // tooltip says locked.
                if (fgBuy.Prerequisite == TechType.None)
                    IsEnabled = true;
                else
                    IsEnabled = Game.Instance.players[playahToUse].UnlockedTechTypes.ContainsKey(fgBuy.Prerequisite);
                // Falls back to the generic fighter icon with the short name as its label when no
                // image exists for this unit.
                Image = Game.Instance.GetGameImage("Buy" + SpecialChars.Slash + fgBuy.BuyText);
                if (Image == null)
                {
                    Image = Game.Instance.GetGameImage("Buy" + SpecialChars.Slash + "Fighter");
                    CenterText = fgBuy.ShortName;
                }
                break;
            // A category tab in row 1. When it is the active tab of its group, it lays out its
            // unit buttons from row 2 upward.
            case GameButtonType.BuyTypeCategory:
                //Tag holds the Buy category, Col is the column index
                IsTagBased = true;
                if (Tag == null || !(Tag is Buy))
                    break;
                // A valid category tab is enabled even when it ends up with no children.
                IsEnabled = true;
                Buy cat = (Buy)Tag;
                CenterText = cat.ButtonText;
                ClickSound = "TabChange";
                BgAnimator = BuyAnimator;
                // With nothing selected there is no builder to filter by, so no child buttons are
                // laid out. Returning here also skips the text placement and tag clearing at the
                // end of the method.
                if (Game.Instance.selectedObjs.Count == 0)
                    return;
                // Only the first selected object is used as the builder whose BuildLimitedToType
                // filters the units.
                ForegroundObject selected = Game.Instance.selectedObjs[0];
                Player playerForCat = Game.Instance.players[playahToUse];
                Dictionary<TechType, bool> unlockedTechsForCat = playerForCat.UnlockedTechTypes;
                // The first column picks the default tab for a group that has none yet, so exactly
                // one tab per group starts out highlighted.
                if (Col == 0 && !Game.Instance.LastBuyGroupCategories.ContainsKey(cat.Group))
                {
                    Game.Instance.LastBuyGroupCategories[cat.Group] = cat.Type;
                }

                //set highlight
                UseBuildHighlight = true;
                // Compares the group's stored tab with this tab. Only the matching tab lays out
                // children; the other tabs in the row just get the dim gray background.
                IsHighlighted = Game.Instance.LastBuyGroupCategories[cat.Group] == cat.Type;
                if (IsHighlighted)
                {
                    // Rows 2 and up are cleared first, so buttons left over from a previous tab
                    // never show through.
                    ClearButtonRowAndAbove(2);
                    // Units are read from this player's own UnitTypes, so per-player data is used
                    // in the child buttons.
                    Player howWaz = Game.Instance.players[playahToUse];
                    // CurRow and CurIndex point at the next cell to fill, and MaxY records the
                    // highest row reached. All start at row 2, the first row above the tabs.
                    int CurRow = 2, StartRow = CurRow, CurIndex = 0, MaxY = CurRow;
                    bool IsFirst = true;
                    bool anyHaveTemplateOption = false;
                    // If any subtype has modular templates, the layout switches to one row per
                    // unit, with the plain unit followed by one button per template.
                    foreach (ForegroundObjectType subType in cat.SubTypes)
                    {
                        // Subtypes without an entry in the unit database are skipped only in this
                        // check. The layout loops below look every subtype up in the player's
                        // UnitTypes directly.
                        if (!DatabaseContent.UnitTypes.ContainsKey(subType))
                            continue;
                        ForegroundUnitType ftype = DatabaseContent.UnitTypes[subType];
                        if (ftype.ModularShipTemplates != null && ftype.ModularShipTemplates.Length > 0)
                        {
                            anyHaveTemplateOption = true;
                            break;
                        }
                    }
                    if (anyHaveTemplateOption)
                    {
                        // One row is reserved per subtype, including subtypes that the filters
                        // below leave out. Example: 4 subtypes starting at row 2 give MaxY 5.
                        MaxY = StartRow + cat.SubTypes.Count - 1;
                        for (int i = 0; i < cat.SubTypes.Count; i++)
                        {
                            ForegroundObjectType subType = cat.SubTypes[i];
                            ForegroundUnitType ftype = howWaz.UnitTypes[subType];
                            // A builder limited to a single type only shows that type. Bonus ship
                            // types are shown only once unlocked, unless they are level 5 or
                            // higher, or a mercenary ship.
                            if ((selected.UnitData.BuildLimitedToType == ForegroundObjectType.None) || (selected.UnitData.BuildLimitedToType == subType))
                            {
                                if (ftype.ShipLevel >= 5 || !DatabaseContent.BonusShipTypeDictionary.ContainsKey(ftype.ShipType) || howWaz.UnlockedBonusShipTypes.ContainsKey(ftype.ShipType) || ftype.IsMercenaryShip)
                                {
                                    // The first shown unit stays on row 2. Each later one moves up
                                    // one row and starts again at column 0.
                                    if (IsFirst)
                                    {
                                        IsFirst = false;
                                    }
                                    else
                                    {
                                        CurRow += 1;
                                    }

                                    CurIndex = 0;

                                    // Grid rows are indexed without a bound check, so the category
                                    // must fit into the rows that ButtonRows provides.
                                    GameButton gb = Game.Instance.ButtonRows[CurRow][CurIndex];
                                    gb.Tag = ftype;
                                    gb.SecondaryTag = null; //set which template to use, if any
                                    gb.ParentButton = this;
                                    // Tag, SecondaryTag and ParentButton are set before Type,
                                    // because the BuyType case reads Tag during InitializeType.
                                    gb.Type = GameButtonType.BuyType;

                                    CurIndex += 1;

                                    if (ftype.ModularShipTemplates != null)
                                    {
                                        // Button n on the row uses template n-1, and the row stops
                                        // at whichever ends first: the template list or the width
                                        // of the row.
                                        while (CurIndex - 1 < ftype.ModularShipTemplates.Length && CurIndex < Game.Instance.ButtonRows[CurRow].Length)
                                        {
                                            gb = Game.Instance.ButtonRows[CurRow][CurIndex];
                                            gb.Tag = ftype;
                                            // Example: a unit with 3 templates fills columns 1, 2
                                            // and 3 of its row with template indexes 0, 1 and 2,
                                            // after the plain unit in column 0.
                                            gb.SecondaryTag = CurIndex - 1; //set which template to use, if any
                                            gb.ParentButton = this;
                                            gb.Type = GameButtonType.BuyType;
                                            CurIndex += 1;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else if (cat.SubCategories.Length > 0)
                    {
                        // The sub-category Buy objects are looked up once and cached on the
                        // category. The click handler also reads this cache when it searches for a
                        // unit.
                        if (cat.SubCategoryBuys == null)
                        {
                            cat.SubCategoryBuys = new Buy[cat.SubCategories.Length];
                            for (int i = 0; i < cat.SubCategoryBuys.Length; i++)
                            {
                                cat.SubCategoryBuys[i] = DatabaseContent.BuyCategories[cat.SubCategories[i]];
                            }
                        }

                        // The number of columns comes from the first sub-category only; a longer
                        // sub-category is cut off at that width.
                        int subSpread = cat.SubCategoryBuys[0].SubTypes.Count;
                        //figure out how wide this is
                        for (int i = 0; i < subSpread; i++)
                        {
                            //figure out which ones we have from the various categories
                            for (int j = 0; j < cat.SubCategoryBuys.Length; j++)
                            {
                                if (cat.SubCategoryBuys.Length <= j)
                                    continue;
                                // A sub-category shorter than the current column leaves its cell
                                // in this column empty.
                                if (cat.SubCategoryBuys[j].SubTypes.Count <= i)
                                    continue;
                                ForegroundObjectType subType = cat.SubCategoryBuys[j].SubTypes[i];
                                ForegroundUnitType ftype = howWaz.UnitTypes[subType];
                                if ((selected.UnitData.BuildLimitedToType == ForegroundObjectType.None) || (selected.UnitData.BuildLimitedToType == subType))
                                {
                                    if (ftype.ShipLevel >= 5 || !DatabaseContent.BonusShipTypeDictionary.ContainsKey(ftype.ShipType) || howWaz.UnlockedBonusShipTypes.ContainsKey(ftype.ShipType) || ftype.IsMercenaryShip)
                                    {
                                        //allow wrapping of rows if we really need it
                                        if (i > 0 || j > 0)
                                        {
                                            //used if we need to wrap a row too long
                                            if (j > 0)
                                            {
                                                // Later sub-categories in the same column stack one
                                                // row higher.
                                                CurRow += 1;
                                            }
                                            else
                                            {
                                                // A new column goes back to the bottom child row,
                                                // one cell to the right. Example: two sub-categories
                                                // of 3 shown units each fill columns 0 to 2 on rows
                                                // 2 and 3.
                                                CurRow = StartRow;
                                                CurIndex += 1;
                                            }
                                        }
                                        // MaxY holds the tallest stack, so the queue row can be
                                        // placed above every column.
                                        if (CurRow > MaxY)
                                            MaxY = CurRow;
                                        // This break only leaves the inner loop over
                                        // sub-categories; the outer loop still moves on to the
                                        // next column.
                                        if (Game.Instance.ButtonRows[CurRow].Length <= CurIndex)
                                            break;

                                        GameButton gb = Game.Instance.ButtonRows[CurRow][CurIndex];
                                        gb.Tag = ftype;
                                        gb.SecondaryTag = null;
                                        gb.ParentButton = this;
                                        gb.Type = GameButtonType.BuyType;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Keeps the first shown unit at row 2, column 0.
                        bool areFirst = true;
                        foreach (ForegroundObjectType subType in cat.SubTypes)
                        {
                            ForegroundUnitType ftype = howWaz.UnitTypes[subType];
                            if ((selected.UnitData.BuildLimitedToType == ForegroundObjectType.None) || (selected.UnitData.BuildLimitedToType == subType))
                            {
                                if (ftype.ShipLevel >= 5 || !DatabaseContent.BonusShipTypeDictionary.ContainsKey(ftype.ShipType) || howWaz.UnlockedBonusShipTypes.ContainsKey(ftype.ShipType) || ftype.IsMercenaryShip)
                                {
                                    // A unit marked as stacked goes above the previous one in the
                                    // same column. Any other unit starts a new column at the
                                    // bottom row.
                                    if (areFirst)
                                    {
                                        areFirst = false;
                                    }
                                    else if (ftype.IsStackedOnPriorBuyEntry)
                                    {
                                        CurRow += 1;
                                    }
                                    else
                                    {
                                        // Example: units A, B and C, where only B is marked as
                                        // stacked, end up at row 2 column 0, row 3 column 0 and
                                        // row 2 column 1.
                                        CurRow = StartRow;
                                        CurIndex += 1;
                                    }
                                    if (CurRow > MaxY)
                                        MaxY = CurRow;
                                    // Here the break leaves the foreach itself, so the first unit
                                    // past the last column ends the whole layout.
                                    if (Game.Instance.ButtonRows[CurRow].Length <= CurIndex)
                                        break;

                                    GameButton gb = Game.Instance.ButtonRows[CurRow][CurIndex];
                                    gb.Tag = ftype;
                                    gb.SecondaryTag = null;
                                    gb.ParentButton = this;
                                    gb.Type = GameButtonType.BuyType;
                                }
                            }
                        }
                    }
                    // The highest row used is stored so that the Buy handler can place the
                    // build-queue row just above the shop.
                    MaxShopY = MaxY;
                }
                break;
            // The all-units category. It is paged in steps of 5 units using the static OmniIndex
            // and has scroll arrows at columns 0 and 11.
            case GameButtonType.BuyTypeOmni:
                //Tag holds the Buy category, Col is the column index
                IsTagBased = true;
                if (Tag == null || !(Tag is Buy))
                    break;
                IsEnabled = true;
                Buy catOmni = (Buy)Tag;
                CenterText = catOmni.ButtonText;
                ClickSound = "TabChange";
                BgAnimator = BuyAnimator;
                Player playerForCatOmni = Game.Instance.players[playahToUse];
                Dictionary<TechType, bool> unlockedTechsOmni = playerForCatOmni.UnlockedTechTypes;
                if (Col == 0 && !Game.Instance.LastBuyGroupCategories.ContainsKey(catOmni.Group))
                {
                    Game.Instance.LastBuyGroupCategories[catOmni.Group] = catOmni.Type;
                }

                //set highlight
                UseBuildHighlight = true;
                IsHighlighted = Game.Instance.LastBuyGroupCategories[catOmni.Group] == catOmni.Type;
                if (IsHighlighted)
                {
                    // As in the normal category case, rows 2 and up are emptied before this page
                    // is drawn.
                    ClearButtonRowAndAbove(2);
                    Player howWazOmni = Game.Instance.players[playahToUse];
                    // CurIndex is moved to 1 after the left arrows are placed, so column 0 holds
                    // only the arrows.
                    int CurRow = 2, StartRow = CurRow, CurIndex = 0, MaxY = CurRow;
                    bool IsFirstOmni = true;
                    
                    {
                        // Counts subtypes from the start of the category. It is used to skip
                        // earlier pages and to stop after the last visible column.
                        int omniIndexToUse = 0;
                        
                        // Tags 1 to 4 pick the scroll direction in DoTypeClicked: 1 and 3 on the
                        // left, 2 and 4 on the right.
                        GameButton gb = Game.Instance.ButtonRows[2][0];
                        gb.ParentButton = this;
                        gb.Tag = 1;
                        gb.SecondaryTag = null;
                        gb.Type = GameButtonType.Scroll;
                        // The image is set after Type, because InitializeType clears Image and the
                        // Scroll case sets none. Tag survives the type change because Scroll is
                        // tag-based.
                        gb.Image = Game.Instance.GetGameImage("BuyQueuePlay");

                        gb = Game.Instance.ButtonRows[3][0];
                        gb.ParentButton = this;
                        gb.Tag = 3;
                        gb.SecondaryTag = null;
                        gb.Type = GameButtonType.Scroll;
                        gb.Image = Game.Instance.GetGameImage("BuyQueueOnce");

                        CurIndex += 1;

                        foreach (ForegroundObjectType fot in catOmni.SubTypes)
                        {
                            // Skips the first 5 * OmniIndex entries, so each step of OmniIndex
                            // moves the view by one column of 5 units. Skipped entries count
                            // toward the index even when they would be hidden.
                            if (omniIndexToUse < 5 * OmniIndex) //skip to the omni index we want
                            {
                                // Counting skipped entries keeps each page aligned to whole
                                // columns of 5.
                                omniIndexToUse += 1;
                                continue;
                            }
                            else if (omniIndexToUse > (5 * (OmniColumns + OmniIndex))) //get out
                                break;

                            // Unlike the other tabs, this one ignores ShipLevel and the builder's
                            // BuildLimitedToType. Only the bonus unlock and mercenary checks
                            // filter units.
                            ForegroundUnitType ftype = howWazOmni.UnitTypes[fot];
                            if (!DatabaseContent.BonusShipTypeDictionary.ContainsKey(ftype.ShipType) ||
                                howWazOmni.UnlockedBonusShipTypes.ContainsKey(ftype.ShipType) ||
                                ftype.IsMercenaryShip)
                            {
                                if (IsFirstOmni)
                                {
                                    // Units fill a column from row 2 up to row 6 and then wrap to
                                    // row 2 of the next column. Example: the 6th shown unit of a
                                    // page lands at row 2, column 2.
                                    IsFirstOmni = false;
                                }
                                else if (CurRow <= 5)
                                    CurRow += 1;
                                else
                                {
                                    CurRow = StartRow;
                                    CurIndex += 1;
                                }

                                if (CurRow > MaxY)
                                    MaxY = CurRow;
                                // Ends the page when a column index runs past the row's width.
                                if (Game.Instance.ButtonRows[CurRow].Length <= CurIndex)
                                    break;

                                // Fighters are placed only on the first row of a column; on other
                                // rows the slot is left empty but still counted.
                                if (ftype.Type != ForegroundObjectType.Fighter || CurRow <= 2)
                                { 
                                    gb = Game.Instance.ButtonRows[CurRow][CurIndex];
                                    gb.Tag = ftype;
                                    gb.SecondaryTag = null;
                                    gb.ParentButton = this;
                                    gb.Type = GameButtonType.BuyType;
                                }

                                // Only shown units advance the counter here, including fighters
                                // whose slot was left empty.
                                omniIndexToUse += 1;
                            }
                        }

                        // The right-hand arrows go in column 11, past the 10 paged columns that
                        // start at column 1.
                        gb = Game.Instance.ButtonRows[2][11];
                        gb.ParentButton = this;
                        gb.Tag = 2;
                        gb.SecondaryTag = null;
                        gb.Type = GameButtonType.Scroll;
                        // As on the left, the image is set after Type so InitializeType does not
                        // clear it.
                        gb.Image = Game.Instance.GetGameImage("BuyQueuePlay");

                        gb = Game.Instance.ButtonRows[3][11];
                        gb.ParentButton = this;
                        gb.Tag = 4;
                        gb.SecondaryTag = null;
                        gb.Type = GameButtonType.Scroll;
                        gb.Image = Game.Instance.GetGameImage("BuyQueueOnce");
                    }

                    MaxShopY = MaxY;
                }
                break;
            // Scroll arrows get their image from the omni layout after this runs. They are enabled
            // here so DoTypeClicked will handle them.
            case GameButtonType.Scroll:
                IsTagBased = true;
                ClickSound = "ButtonClick";
                IsEnabled = true;
                break;
            case GameButtonType.BuyQueueType:
                IsTagBased = true;
                if (Tag == null || !(Tag is ForegroundObject) )
                    break;
                ForegroundObject repeatForBQType = (ForegroundObject)Tag;
                // The button shows the current looping state of the tagged object, not the action
                // a click would take.
                Image = Game.Instance.GetGameImage(repeatForBQType.IsBuyQueueLooping ? "BuyQueueRepeat" : "BuyQueueOnce");
                ClickSound = "ButtonClick";
                break;
            case GameButtonType.BuyQueuePlayPause:
            case GameButtonType.ProductionPlayPause:
                IsTagBased = true;
                if (Tag == null || !(Tag is ForegroundObject) )
                    break;
                ForegroundObject playForBQPP = (ForegroundObject)Tag;
                // The image depends on the tagged object's IsBuyQueueEnabled when InitializeType
                // runs. The Type setter ignores a repeat of the same type, so the image changes
                // only when the row is cleared and rebuilt.
                Image = Game.Instance.GetGameImage(playForBQPP.IsBuyQueueEnabled ? "BuyQueuePause" : "BuyQueuePlay");
                ClickSound = "ButtonClick";
                break;
            case GameButtonType.BuyQueueReset:
                // Not tag-based, so any tag left over from an earlier type is cleared at the end
                // of InitializeType.
                Image = Game.Instance.GetGameImage("BuyQueueReset");
                ClickSound = "ButtonClick";
                break;
            case GameButtonType.BuyQueueItemDisplay:
                IsTagBased = true;
                if (Tag == null || !(Tag is BuyQueueItem) )
                    break;
                BuyQueueItem bqiDisplay = (BuyQueueItem)Tag;
                // The display data is read from the shared prototype here, while the tooltip uses
                // the player's own copy of the unit type.
                ForegroundUnitType displayFukBQI = DatabaseContent.FgPrototypes[bqiDisplay.TypeToBuild].UnitData;
                CenterText = displayFukBQI.ButtonText;
                Image = Game.Instance.GetGameImage("Buy" + SpecialChars.Slash + displayFukBQI.BuyText);
                if (Image == null)
                {
                    Image = Game.Instance.GetGameImage("Buy" + SpecialChars.Slash + "Fighter");
                    CenterText = displayFukBQI.ShortName;
                }
                ClickSound = "ButtonClick";
                // Queue items use the static background image instead of an animator.
                BgImage = buyStatic;
                break;
            case GameButtonType.TechType:
                // Loaded on the first TechType button and then reused.
                if (TechCheckImage == null)
                    TechCheckImage = Game.Instance.GetGameImage("Tech" + SpecialChars.Slash + "Check");
                IsTagBased = true;
                if (Tag == null || !(Tag is TechType) )
                    break;
                // The tag must be a key of TechPrototypes, otherwise this lookup throws.
                Tech tech = DatabaseContent.TechPrototypes[(TechType)Tag];
                Image = Game.Instance.GetGameImage("Tech" + SpecialChars.Slash + tech.ImageName);
                CenterText = tech.ButtonText;
                ClickSound = "ButtonClick";
                BgAnimator = TechAnimator;
                break;
            case GameButtonType.TechTypeCategory:
                //Tag holds the TechType category, Col is the column index
                IsTagBased = true;
                if (Tag == null || !(Tag is TechType) )
                    break;
                IsEnabled = true;
                // As for TechType, the tag must be a key of TechPrototypes or this lookup throws.
                Tech techCat = DatabaseContent.TechPrototypes[(TechType)Tag];
                Image = Game.Instance.GetGameImage("Tech" + SpecialChars.Slash + techCat.ImageName);
                ClickSound = "TabChange";
                CenterText = techCat.ButtonText;
                BgAnimator = TechAnimator;
                Dictionary<TechType, bool> unlockedTechs = Game.Instance.players[playahToUse].UnlockedTechTypes;

                //set highlight
                UseBuildHighlight = true;
                // Only the tech category the player picked last lays out its children, so one tech
                // tab is open at a time.
                IsHighlighted = Game.Instance.LastTechType == techCat.Type;
                Player playerForTech = Game.Instance.players[playahToUse];
                if (IsHighlighted)
                {
                    // Rows from 2 up are cleared before the techs of the open category are placed.
                    ClearButtonRowAndAbove(2);
                    int CurRow = 2, StartRow = CurRow, CurIndex = 0, MaxY = CurRow;
                    bool IsFirst = true;
                    
                    foreach (TechType subTechType in techCat.SubTypes)
                    {
                        // Techs without a prototype or a linked ship type are skipped, and so are
                        // bonus ships the player has not unlocked.
                        if (!DatabaseContent.TechPrototypes.ContainsKey(subTechType) || !DatabaseContent.TechShipTypes.ContainsKey(subTechType))
                            continue;

                        Tech subTech = DatabaseContent.TechPrototypes[subTechType];
                        ShipType subShip = DatabaseContent.TechShipTypes[subTechType];
                        if (DatabaseContent.BonusShipTypeDictionary.ContainsKey(subShip) && !playerForTech.UnlockedBonusShipTypes.ContainsKey(subShip))
                            continue;
                        // The first tech stays at row 2, column 0. A stacked tech moves up one row
                        // in the same column, and any other tech starts a new column at row 2.
                        if (IsFirst)
                        {
                            IsFirst = false;
                        }
                        else if (subTech.IsStackedOnPriorBuyEntry)
                        {
                            CurRow += 1;
                        }
                        else
                        {
                            CurRow = StartRow;
                            CurIndex += 1;
                        }
                        if (CurRow > MaxY)
                            MaxY = CurRow;
                        if (Game.Instance.ButtonRows[CurRow].Length <= CurIndex)
                            break;

                        GameButton gb = Game.Instance.ButtonRows[CurRow][CurIndex];
                        gb.Tag = subTechType;
                        gb.SecondaryTag = null;
                        // Type is set before DrawTechCheck and IsEnabled, because InitializeType
                        // resets both of them.
                        gb.Type = GameButtonType.TechType;
                        // A tech that is already unlocked shows the check mark and stays disabled.
                        // Otherwise it is enabled only when it has no prerequisite or the
                        // prerequisite is unlocked.
                        gb.DrawTechCheck = unlockedTechs.ContainsKey(subTechType);
                        gb.IsEnabled = !gb.DrawTechCheck && ((subTech.Prerequisite == TechType.None) || unlockedTechs.ContainsKey(subTech.Prerequisite));
                        gb.ParentButton = this;

                    }
                }
                break;
            }

            // figure out positioning of name
            if (CenterText != "")
            {
                //need to set this from a variable as we can't use the renderer at the start of the program otherwise it breaks (also, if the renderer isn't set we can't use MeasureText)
                ZenmevelSize size = Game.Instance.renderer == null ? ZenmevelSize.Create(OmniColumns, 14) : Game.Instance.renderer.MeasureText(CenterText, FontType.SmallBold);
                // Centres the label in the 40 pixel wide cell over a height of 33. Example: text
                // 24 wide and 14 high gives an offset of (8, 9).
                CenterTextPoint = ZenmevelPoint.Create((BlockW - size.Width) / 2, (33 - size.Height) / 2);
            }
            // Buttons that are not tag-based drop any tag left over from an earlier type, so stale
            // tags are not read later.
            if (!IsTagBased)
            {
                // Clearing ParentButton as well means that only tag-based buttons keep a link to
                // the tab that made them.
                Tag = null;
                SecondaryTag = null;
                ParentButton = null;
            }
        }
        /// <summary>
        /// Turning off a Buy or Tech button clears every row from row 1 up, closing its menu.
        /// </summary>
        private void DisableType()
        {
            // Types other than Tech and Buy have no disable behaviour.
            switch (type)
            {
                case GameButtonType.Tech:
                case GameButtonType.Buy:
                    // Row 1 holds the tabs, so clearing from row 1 removes the tabs and all of
                    // their children.
                    ClearButtonRowAndAbove(1);
                    return;
            }
        }
        /// <summary>
        /// Turning on a Buy or Tech button acts like a left click, so its menu opens without a
        /// player action.
        /// </summary>
        private void EnableType()
        {
            switch (type)
            {
                case GameButtonType.Buy:
                    // IsPlayerClick is false, so the input mode is left as it is.
                    DoTypeClicked(true, false);
                    return;
                case GameButtonType.Tech:
                    DoTypeClicked(true, false);
                    return;
            }
        }

        /// <summary>
        /// Returns true whenever the point is over a visible button, even when the click itself
        /// does nothing because the button is disabled.
        /// </summary>
        public bool IsClicked(ZenmevelPoint MousePoint, bool IsLeftClick, bool IsPlayerClick) {
            // Hidden cells never take clicks, so empty grid slots do not block input.
            if(!IsVisible)
                return false;

            if(!Bounds.ContainsPoint(MousePoint))
                return false;

            // Left and right clicks both reach DoTypeClicked; each case decides whether it acts on
            // a right click.
            DoTypeClicked(IsLeftClick, IsPlayerClick);
            return true;
        }

        public void ClearMouseOver()
        {
            hasMouseOver = false;
        }

        public bool HasMouseOver(ZenmevelPoint MousePoint)
        {
            // Cleared first, so a failed test leaves no stale hover state.
            hasMouseOver = false;

            if(!IsVisible)
                return false;

            if(!Bounds.ContainsPoint(MousePoint))
                return false;

            hasMouseOver = true;
            return true;
        }
        /// <summary>
        /// Each button is disabled before its type is set to None, so any child rows it opened are
        /// closed first.
        /// </summary>
        public void ClearButtonRow(int RowIndex)
        {
            GameButton[] row = Game.Instance.ButtonRows[RowIndex];
            foreach(GameButton button in row)
            {
                button.IsEnabled = false;
                button.Type = GameButtonType.None;
            }
        }
        /// <summary>
        /// The index counts up until the last row.
        /// </summary>
        public void ClearButtonRowAndAbove(int RowIndex)
        {
            // Starts at the given row and clears each row up to the last one; a start past the
            // last row clears nothing.
            for(; RowIndex < Game.Instance.ButtonRows.Count; RowIndex++)
            {
                ClearButtonRow(RowIndex);
            }
        }

        /// <summary>
        /// Does nothing while no planet is being viewed. A player click also leaves any special
        /// input mode.
        /// </summary>
        public void DoTypeClicked(bool IsLeftClick, bool IsPlayerClick)
        {
            // These checks also apply when EnableType calls in, so a Buy or Tech menu does not
            // open while no planet is viewed.
            if(!IsVisible || !IsEnabled || Game.Instance.CurrentPlanet == null)
                return;

            if(IsPlayerClick)
                Game.Instance.InputMode = InputMode.Normal;

            // Unlike the other lookups, this one also requires ActionStatus.Normal before it takes a
            // selected object's owner.
            int playahToUse = Game.Instance.LocalPlayerNumber;
            foreach (ForegroundObject fg in Game.Instance.selectedObjs)
            {
                if (fg.PlayerNumber >= 0 && fg.ActionStatus == ActionStatus.Normal)
                {
                    playahToUse = fg.PlayerNumber;
                    break;
                }
            }
            // Each case checks the kind of Tag it needs and returns when the tag is of another
            // kind.
            switch(this.Type)
            {
            case GameButtonType.Scroll:
                if(!IsLeftClick)
                    return;
                // The page limit is computed once and then cached. Example: 63 units give 63 / 5 =
                // 12 full columns, minus 10 visible columns, plus 1 for the partial column, so the
                // limit is 3. With 10 or fewer columns the value is 0 or less, so it is worked out
                // again on every click.
                if(MaxOmniIndex == 0)
                {
                    MaxOmniIndex = (DatabaseContent.BuyCategories[BuyCategory.Omnipotent].SubTypes.Count
                        - DatabaseContent.BuyCategories[BuyCategory.Omnipotent].SubTypes.Count % 5)/5 - OmniColumns;
                    if (DatabaseContent.BuyCategories[BuyCategory.Omnipotent].SubTypes.Count % 5 > 0)
                        MaxOmniIndex += 1;
                }
                // Arrows 1 and 2 move by one column. Arrows 3 and 4 move by a full page of 10
                // columns, clamped to 0 and to MaxOmniIndex.
                switch ((int)Tag)
                {
                    case 1: //left arrow
                        if(OmniIndex > 0)
                            OmniIndex -= 1;
                        break;
                    case 2: //right arrow
                        if(OmniIndex < MaxOmniIndex)
                            OmniIndex += 1;
                        break;
                    case 3: //down arrow
                        // Example: OmniIndex 14 becomes 4, while 7 becomes 0.
                        if(OmniIndex > 9)
                            OmniIndex -= OmniColumns;
                        else
                            OmniIndex = 0;
                        break;
                    case 4: //down arrow2
                        // Example: with a limit of 3, OmniIndex 0 becomes 10 and is then clamped
                        // to 3.
                        OmniIndex += OmniColumns;
                        if (OmniIndex > MaxOmniIndex)
                            OmniIndex = MaxOmniIndex;
                        break;
                }
                // Marks the selection as changed so the rows are rebuilt with the new OmniIndex.
                Game.Instance.SelectedChanged = true;
                break;
            case GameButtonType.Tech:
                if (!IsLeftClick)
                    return;

                // Row 1 and up are cleared even when nothing is selected, so an open buy menu
                // closes.
                ClearButtonRowAndAbove(1);
                GameButton[] tarray = Game.Instance.ButtonRows[1];
                if (Game.Instance.selectedObjs.Count == 0)
                    return;

                // A selected object with no techs plays a buzz instead of opening an empty menu.
                if(Game.Instance.selectedObjs[0].UnitData.AvailableTechTypes.Length == 0)
                {
                    Game.Instance.PlaySound("Buzz", SoundType.Interface);
                    return;
                }

                ForegroundObjectType untype = Game.Instance.selectedObjs[0].Type;
                Player howWaz = Game.Instance.players[playahToUse];
                Dictionary<TechType, bool> unlockedTechs = howWaz.UnlockedTechTypes;
                TechType[] techTypes = Game.Instance.selectedObjs[0].UnitData.AvailableTechTypes;
                // Number of tabs placed so far, which is also the next free column in row 1.
                int unlocked = 0;
                foreach (TechType type in techTypes)
                {
                    // Every tech in the object's list must exist in TechPrototypes, or this lookup
                    // throws.
                    Tech tech = DatabaseContent.TechPrototypes[type];
                    if (tech.SubTypes.Count == 0)
                        continue;

                    // Tech categories are placed from left to right in row 1, and categories with
                    // no subtypes leave no gap.
                    GameButton button = tarray[unlocked];
                    button.Tag = type;
                    button.SecondaryTag = null;
                    // Setting Type lays out the children at once when this category matches
                    // LastTechType.
                    button.Type = GameButtonType.TechTypeCategory;
                    button.ParentButton = this;
                    unlocked++;
                }
                break;
            case GameButtonType.Buy:
                if (!IsLeftClick)
                    return;

                ClearButtonRowAndAbove(1); //this will disable the child list, so we don't want to do it if we just disabled the child list
                // As in the Tech case, nothing is laid out when no object is selected.
                if (Game.Instance.selectedObjs.Count == 0)
                    return;
                if (Game.Instance.selectedObjs[0].UnitData.BuyCategories.Length == 0)
                {
                    Game.Instance.PlaySound("Buzz", SoundType.Interface);
                    return;
                }

                ForegroundObjectType selType = Game.Instance.selectedObjs[0].Type;
                ForegroundObject presel = Game.Instance.selectedObjs[0];
                BuyCategory[] catArray = presel.UnitData.BuyCategories;
                int unlockedCatCount = 0;
                // The queue row goes just above the highest row used by the open category. It is
                // row 3 when no category is highlighted.
                int addtlBuildQs = 2;
                foreach (BuyCategory catString in catArray)
                {
                    Buy cat = DatabaseContent.BuyCategories[catString];
                    //don't even try it if it has no subtypes
                    if ((cat.SubTypes.Count == 0) && (cat.SubCategories.Length == 0))
                        continue;
                    // The all-units category is offered only to omnipotent players.
                    if (catString == BuyCategory.Omnipotent && !Game.Instance.players[playahToUse].IsOmnipotent)
                        continue; //cant access

                    // Tabs fill row 1 from column 0 in the order of the builder's categories, and
                    // skipped categories leave no gap.
                    GameButton button = Game.Instance.ButtonRows[1][unlockedCatCount];
                    button.Tag = cat;
                    button.SecondaryTag = null;
                    button.ParentButton = this;
                    if (catString == BuyCategory.Omnipotent)
                        button.Type = GameButtonType.BuyTypeOmni;
                    else
                        button.Type = GameButtonType.BuyTypeCategory;
                    // Setting Type above has already laid out the child rows and updated MaxShopY,
                    // which is why it can be read here.
                    if (button.IsHighlighted)
                        addtlBuildQs = button.MaxShopY;

                    unlockedCatCount++;
                }
                // Example: an open tab that used rows 2 to 4 puts the queue row at 5.
                addtlBuildQs += 1;
                ForegroundObject selected = Game.Instance.selectedObjs[0];
                if(selected.UnitData.HasBuildQueue)
                {
                    // The queue row starts again at column 0: the looping toggle goes in column 0
                    // and play or pause in column 1.
                    unlockedCatCount = 0;
                    GameButton button = Game.Instance.ButtonRows[addtlBuildQs][unlockedCatCount];
                    button.Tag = selected;
                    button.SecondaryTag = null;
                    button.Type = GameButtonType.BuyQueueType;
                    // Enabled after Type, because InitializeType disables the button.
                    button.IsEnabled = true;
                    unlockedCatCount++;
                    button = Game.Instance.ButtonRows[addtlBuildQs][unlockedCatCount];
                    button.Tag = selected;
                    button.SecondaryTag = null;
                    button.Type = GameButtonType.BuyQueuePlayPause;
                    button.IsEnabled = true;
                    // One shared queue is shown only when every selected builder has the same
                    // queue. Otherwise a reset button and one button per builder are shown.
                    bool drawSingleQ = Game.Instance.selectedObjs.Count == 1;
                    if (!drawSingleQ)
                    {
                        drawSingleQ = true;
                        // Every other selected builder is compared with the first; one difference
                        // switches to the per-builder layout.
                        foreach (ForegroundObject fg2 in Game.Instance.selectedObjs)
                        {
                            if (fg2 == selected)
                                continue;
                            if (selected.AreBuyQueuesIdentical(fg2.BuyQueue))
                                continue;
                            drawSingleQ = false;
                            break;
                        }
                    }
                    if (drawSingleQ)
                    {
                        if (selected.BuyQueue != null)
                        {
                            // Items take columns 2 and up in queue order; items that do not fit
                            // the row are not shown.
                            foreach (BuyQueueItem bqi in selected.BuyQueue)
                            {
                                unlockedCatCount++;
                                if (unlockedCatCount >= Game.Instance.ButtonRows[addtlBuildQs].Length)
                                    break; //out of space to display them, since there are more than the max amount
                                button = Game.Instance.ButtonRows[addtlBuildQs][unlockedCatCount];
                                button.Tag = bqi;
                                button.SecondaryTag = null;
                                // Template index -1 means the plain unit, so no template is stored
                                // in SecondaryTag.
                                if (bqi.TemplateIndex != -1)
                                    button.SecondaryTag = bqi.TemplateIndex;
                                button.Type = GameButtonType.BuyQueueItemDisplay;
                                button.IsEnabled = true;
                            }
                        }
                    }
                    else
                    {
                        // The reset button takes column 2 and the builders follow from column 3,
                        // one button each.
                        unlockedCatCount++;
                        button = Game.Instance.ButtonRows[addtlBuildQs][unlockedCatCount];
                        button.Type = GameButtonType.BuyQueueReset;
                        button.IsEnabled = true;
                        
                        foreach (ForegroundObject fg in Game.Instance.selectedObjs)
                        {
                            unlockedCatCount++;
                            if (unlockedCatCount >= Game.Instance.ButtonRows[addtlBuildQs].Length)
                                break; //out of space to display them, since there are more than the max amount
                            button = Game.Instance.ButtonRows[addtlBuildQs][unlockedCatCount];
                            button.Tag = fg;
                            button.SecondaryTag = null;
                            // Each builder button carries its object as Tag, which its click,
                            // drawing and tooltip read.
                            button.Type = GameButtonType.ConstructorQueue;
                            button.IsEnabled = true;
                        }
                    }
                }
                break;
            case GameButtonType.BuyType:
                // A button without a unit type tag does nothing.
                if (!(Tag is ForegroundUnitType))
                    return;
                ForegroundUnitType unitType = (ForegroundUnitType)Tag;
                // -1 means no template; SecondaryTag carries the index when the button was laid
                // out for a template.
                int templateIndexToUse = -1;
                if (SecondaryTag != null && SecondaryTag is int)
                {
                    templateIndexToUse = (int)SecondaryTag;
                }
                // Units that are placed directly, and anything bought by an omnipotent player,
                // enter placement mode instead of being added to a build queue.
                if (unitType.BuiltViaDirectPlacement || Game.Instance.players[playahToUse].IsOmnipotent)
                {
                    // Placement reacts only to left clicks, so a right click on these units does
                    // nothing.
                    if (!IsLeftClick)
                        return;

                    // Ctrl+click on an auto-placeable harvester or shield sends one placement
                    // command per deposit or harvester on the planet.
                    if (unitType.CanAutoPlaceAtPlanet && DirectInputWrapper.KeyDownControl && Game.Instance.CurrentPlanet != null)
                    {
                        List<ForegroundObject> harvs = null;
                        List<OtherObject> crystalsOrDeposits = null;
                        // Only harvester and shield types have a target list here; other
                        // auto-placeable types send no commands.
                        switch (unitType.Type)
                        {
                            case ForegroundObjectType.MetalHarvester:
                            case ForegroundObjectType.MetalHarvesterII:
                            case ForegroundObjectType.MetalHarvesterIII:
                                crystalsOrDeposits = Game.Instance.CurrentPlanet.FgEnergyCapsules;
                                break;
                            case ForegroundObjectType.CrystalHarvester:
                            case ForegroundObjectType.CrystalHarvesterII:
                            case ForegroundObjectType.CrystalHarvesterIII:
                                crystalsOrDeposits = Game.Instance.CurrentPlanet.FgCrystalDeposits;
                                break;
                            case ForegroundObjectType.HarvesterExoShield:
                                harvs = Game.Instance.CurrentPlanet.FgHarvesters;
                                break;
                        }
                        if (harvs != null)
                        {
                            foreach (ForegroundObject harv in harvs)
                            {
                                GameCommand command = GameCommand.Create(GameCommandType.PlaceNewShip);
                                // The second value is the first selected object's number, or -1
                                // when nothing is selected. The placement point is the centre of
                                // the target deposit or harvester.
                                command.Fill(-1,
                                    Game.Instance.selectedObjs.Count > 0 ? Game.Instance.selectedObjs[0].FGObjectNumber : -1,
                                    (int)unitType.Type,
                                    playahToUse,
                                    Game.Instance.CurrentPlanet.PlanetNumber,
                                    harv.LocationCenter.X,
                                    harv.LocationCenter.Y,
                                    1,
                                    0);
                                Game.Instance.RequestGameCommand(command);
                            }
                        }
                        if(crystalsOrDeposits != null)
                        {
                            foreach (OtherObject harv in crystalsOrDeposits)
                            {
                                GameCommand command = GameCommand.Create(GameCommandType.PlaceNewShip);
                                command.Fill(-1,
                                    Game.Instance.selectedObjs.Count > 0 ? Game.Instance.selectedObjs[0].FGObjectNumber : -1,
                                    (int)unitType.Type,
                                    playahToUse,
                                    Game.Instance.CurrentPlanet.PlanetNumber,
                                    harv.LocationCenter.X,
                                    harv.LocationCenter.Y,
                                    1,
                                    0);
                                Game.Instance.RequestGameCommand(command);
                            }
                        }
                    }
                    else
                    {
                        // The shared single-unit placement template is changed in place to hold
                        // this unit type before placement mode starts.
                        Game.Instance.DefaultSinglePlacementConstructionTemplate.UnitPlacements[0].RightItem = unitType.Type;
                        Game.Instance.ShipPlacementConstructionTemplate = Game.Instance.DefaultSinglePlacementConstructionTemplate;

                        // The input mode changes only after the template holds the new unit type.
                        Game.Instance.InputMode = InputMode.ShipPlacement;
                    }
                }
                else
                {
                    // Shift changes the count by 5 and Ctrl by 50, with Shift winning if both are
                    // held; a right click removes the same amount.
                    int modifyBy = DirectInputWrapper.KeyDownShift ? 5 : DirectInputWrapper.KeyDownControl ? 50 : 1;
                    if (!IsLeftClick)
                        modifyBy = modifyBy * -1;

                    foreach (ForegroundObject fg in Game.Instance.selectedObjs)
                    {
                        // Objects without buy categories or a build queue are skipped.
                        if (fg.UnitData.BuyCategories == null || !fg.UnitData.HasBuildQueue)
                            continue;

                        bool foundIt = false;
                        // Builders whose owner lacks the prerequisite tech are skipped one by one,
                        // not rejected as a group.
                        if (unitType.Prerequisite != TechType.None && fg.Player != null && !fg.Player.UnlockedTechTypes.ContainsKey(unitType.Prerequisite))
                            continue;
                        #region see if we can find it
                        foreach (BuyCategory category in fg.UnitData.BuyCategories)
                        {
                            Buy bux = DatabaseContent.BuyCategories[category];

                            // A unit counts as buildable when it appears in one of the builder's
                            // categories or in their cached sub-categories. Sub-categories that
                            // have never been cached are not searched.
                            if (bux.SubTypes.Contains(unitType.Type))
                            {
                                foundIt = true;
                                break;
                            }

                            if (bux.SubCategoryBuys != null)
                            {
                                foreach (Buy bux2 in bux.SubCategoryBuys)
                                {
                                    if (bux2.SubTypes.Contains(unitType.Type))
                                    {
                                        foundIt = true;
                                        break;
                                    }
                                }
                                if (foundIt)
                                    break;
                            }
                        }
                        #endregion

                        #region If so, build it
                        if (foundIt)
                        {
                            GameCommand command = GameCommand.Create(GameCommandType.AdjustBuyQueue);
                            // The fourth value is 0 here; the Alt handler further down uses it
                            // with a count of 0 to move an entry instead.
                            command.Fill(fg.FGObjectNumber, (int)unitType.Type, modifyBy, 0, templateIndexToUse);
                            Game.Instance.RequestGameCommand(command);
                        }
                        #endregion
                    }
                }
                break;
            case GameButtonType.BuyTypeCategory:
                #region BuyTypeCategory
                if (!IsLeftClick)
                    return;
                {
                    //Tag holds the Buy category, Col is the column index
                    if(!(Tag is Buy))
                        return;
                    Buy cat = (Buy)Tag;
                    //set highlight
                    Game.Instance.LastBuyGroupCategories[cat.Group] = cat.Type;
                    // The rows are rebuilt from LastBuyGroupCategories on the next update, and
                    // that is what moves the highlight.
                    Game.Instance.SelectedChanged = true; //stop player from clicking again
                }
                #endregion
                break;

            // Works like a normal tab click. OmniIndex is not reset, so the page stays where it
            // was.
            case GameButtonType.BuyTypeOmni:
                #region BuyTypeOmni
                if (!IsLeftClick)
                    return;
                {
                    //Tag holds the Buy category, Col is the column index
                    if (!(Tag is Buy))
                        return;
                    Buy cat = (Buy)Tag;
                    //set highlight
                    Game.Instance.LastBuyGroupCategories[cat.Group] = cat.Type;
                    Game.Instance.SelectedChanged = true; //stop player from clicking again
                }
                #endregion
                break;
            case GameButtonType.BuyQueueType:
                if (!IsLeftClick)
                    return;

                if (!(Tag is ForegroundObject))
                    return;
                // All selected objects receive the inverse of the tagged object's state, so a
                // mixed selection ends up all the same.
                ForegroundObject repeatForBQType = (ForegroundObject)Tag;

                foreach (ForegroundObject fg in Game.Instance.selectedObjs)
                {
                    GameCommand command = GameCommand.Create(GameCommandType.SetBuyQueueLooping);
                    // Example: if the tagged object loops, every selected object is sent 0 and
                    // stops looping.
                    command.Fill(fg.FGObjectNumber,
                                 repeatForBQType.IsBuyQueueLooping ? 0 : 1);
                    Game.Instance.RequestGameCommand(command);
                }
                break;
            case GameButtonType.BuyQueuePlayPause:
                if (!IsLeftClick)
                    return;

                if (!(Tag is ForegroundObject))
                    return;
                ForegroundObject playForBQPP = (ForegroundObject)Tag;

                // Every selected object gets the inverse of the tagged object's enabled state, as
                // with looping.
                foreach (ForegroundObject fg in Game.Instance.selectedObjs)
                {
                    GameCommand command = GameCommand.Create(GameCommandType.SetBuyQueueEnabled);
                    command.Fill(fg.FGObjectNumber,
                                 playForBQPP.IsBuyQueueEnabled ? 0 : 1);
                    Game.Instance.RequestGameCommand(command);
                }
                break;
            case GameButtonType.ProductionPlayPause:
                if (!IsLeftClick)
                    return;

                if (!(Tag is ForegroundObject))
                    return;
                ForegroundObject playForBQPP2 = (ForegroundObject)Tag;

                foreach (ForegroundObject fg in Game.Instance.selectedObjs)
                {
                    // Only objects that can pause production, or that are building themselves, get
                    // the toggle.
                    if (fg.UnitData.CanPauseProduction || fg.IsSelfBuilding)
                    {
                        GameCommand command = GameCommand.Create(GameCommandType.SetBuyQueueEnabled);
                        command.Fill(fg.FGObjectNumber,
                                     playForBQPP2.IsBuyQueueEnabled ? 0 : 1);
                        Game.Instance.RequestGameCommand(command);
                    }
                }
                break;
            case GameButtonType.BuyQueueReset:
                if (!IsLeftClick)
                    return;

                foreach (ForegroundObject fg in Game.Instance.selectedObjs)
                {
                    // Objects that are building themselves keep their queue.
                    if (fg.IsSelfBuilding)
                        continue;
                    GameCommand command = GameCommand.Create(GameCommandType.ClearBuyQueue);
                    command.Fill(fg.FGObjectNumber);
                    Game.Instance.RequestGameCommand(command);
                }
                break;
            case GameButtonType.BuyQueueItemDisplay:
                if (!(Tag is BuyQueueItem))
                    return;
                // The queued type is matched against each builder's categories and cached
                // sub-categories, as in the BuyType handler.
                ForegroundObjectType currType = ((BuyQueueItem)Tag).TypeToBuild;
                int templateIndexToUse2 = -1;
                if (SecondaryTag != null && SecondaryTag is int)
                {
                    templateIndexToUse2 = (int)SecondaryTag;
                }
                bool foundIt2 = false;

                foreach (ForegroundObject fg in Game.Instance.selectedObjs)
                {
                    if (fg.UnitData.BuyCategories == null || !fg.UnitData.HasBuildQueue)
                        continue;

                    #region see if we can find it
                    // Reset for each builder, so one builder's match does not carry over to the
                    // next.
                    foundIt2 = false;
                    foreach (BuyCategory category in fg.UnitData.BuyCategories)
                    {
                        Buy bux = DatabaseContent.BuyCategories[category];

                        if (bux.SubTypes.Contains(currType))
                        {
                            foundIt2 = true;
                            break;
                        }

                        if (bux.SubCategoryBuys != null)
                        {
                            foreach (Buy bux2 in bux.SubCategoryBuys)
                            {
                                if (bux2.SubTypes.Contains(currType))
                                {
                                    foundIt2 = true;
                                    break;
                                }
                            }
                            if (foundIt2)
                                break;
                        }
                    }
                    #endregion

                    if (foundIt2)
                    {
                        // Alt+click moves the entry to the front of the queue on a left click, or
                        // to the back on a right click, without changing its count.
                        if (DirectInputWrapper.KeyDownAlt)
                        {
                            GameCommand command = GameCommand.Create(GameCommandType.AdjustBuyQueue);
                            // The count change is 0 and the fourth value is 1 for the front or -1
                            // for the back.
                            command.Fill(fg.FGObjectNumber, (int)currType, 0, IsLeftClick ? 1 : -1, templateIndexToUse2);
                            Game.Instance.RequestGameCommand(command);
                        }
                        else
                        {
                            int modifyBy = DirectInputWrapper.KeyDownShift ? 5 : DirectInputWrapper.KeyDownControl ? 50 : 1;
                            if (!IsLeftClick)
                                modifyBy = modifyBy * -1;
                            GameCommand command = GameCommand.Create(GameCommandType.AdjustBuyQueue);
                            command.Fill(fg.FGObjectNumber, (int)currType, modifyBy, 0, templateIndexToUse2);
                            Game.Instance.RequestGameCommand(command);
                        }
                    }
                }
                break;
            case GameButtonType.TechType:
                #region TechType
                if(!IsLeftClick)
                    return;

                if(!(Tag is TechType))
                    return;

                GameCommand command2 = GameCommand.Create(GameCommandType.ResearchTech);
                // Only the tech and the player are sent. The button itself checks no cost;
                // RenderForeground only shows a warning when knowledge is short.
                command2.Fill((int)Tag, playahToUse);
                Game.Instance.RequestGameCommand(command2);
                break;
                #endregion
            case GameButtonType.TechTypeCategory:
                if (!IsLeftClick)
                    return;
                {
                    //Tag holds the TechType category, Col is the column index
                    if(!(Tag is TechType))
                        return;
                    // The tag must be a key of TechPrototypes or this lookup throws.
                    Tech tech = DatabaseContent.TechPrototypes[(TechType)Tag];
                    //set highlight
                    Game.Instance.LastTechType = tech.Type;
                    Game.Instance.SelectedChanged = true; //stop player from clicking again
                }
                break;
            case GameButtonType.Give:
                if (!IsLeftClick)
                    return;

                // The popup is filled with one entry per eligible receiver and then anchored above
                // this button.
                Game.Instance.PopupListbox.StartAddingItems(Language.GiveShipsA, false, this);
                // canGiftTotal1 counts selected ships the receiver does not already own, and
                // canGiftTotal2 counts those it could accept.
                int canGiftTotal1 = 0, canGiftTotal2 = 0;
                Dictionary<ForegroundObjectType, int> cntsLeftPerUt = new Dictionary<ForegroundObjectType, int>();
                foreach (Player receiver in Game.Instance.players)
                {
                    // Players who are neither human nor AI are skipped only when their score is 0
                    // or less.
                    if (receiver.Type != PlayerType.Player && receiver.Type != PlayerType.AI && receiver.Score <= 0)
                        continue;

                    // Only team mates are listed, unless the local player is omnipotent.
                    if (Player.AreSameTeam(receiver.Number, Game.Instance.LocalPlayerNumber) || Game.Instance.players[Game.Instance.LocalPlayerNumber].IsOmnipotent)
                    {
                        canGiftTotal2 = 0;
                        canGiftTotal1 = 0;
                        // Counts are reset for each receiver, because unlocks and caps differ per
                        // player.
                        cntsLeftPerUt.Clear();
                        foreach (ForegroundObject fg in Game.Instance.selectedObjs)
                        {
                            if (fg.PlayerNumber == receiver.Number)
                                continue;
                            canGiftTotal1 += 1;
                            // Omnipotent receivers accept everything. For other receivers a ship
                            // counts only if they have its tech and bonus unlock, it can be given,
                            // and the receiver's remaining ship cap for that type is not used up.
                            if (!Game.Instance.players[receiver.Number].IsOmnipotent)
                            {
                                if (fg.UnitData.Prerequisite != TechType.None && !receiver.UnlockedTechTypes.ContainsKey(fg.UnitData.Prerequisite)
                                    || DatabaseContent.BonusShipTypeDictionary.ContainsKey(fg.UnitData.ShipType) && !receiver.UnlockedBonusShipTypes.ContainsKey(fg.UnitData.ShipType) && !fg.UnitData.IsMercenaryShip || !fg.UnitData.CanGive)
                                    continue;

                                if (cntsLeftPerUt.ContainsKey(fg.Type))
                                {
                                    cntsLeftPerUt[fg.Type] -= 1;
                                }
                                else
                                {
                                    // Counts down from the receiver's remaining cap for each type.
                                    // Example: with 2 slots left and 3 selected ships of that
                                    // type, 2 can be gifted.
                                    cntsLeftPerUt[fg.Type] = receiver.UnitTypes[fg.Type].ShipCapRemaining - 1;
                                }
                                if (cntsLeftPerUt[fg.Type] < 0)
                                    continue;
                            }
                            canGiftTotal2 += 1;
                        }

                        // The entry shows the receiver's name, followed by the giftable and total
                        // counts when any ship could change hands. Example: 3 of 5 ships gives a 3
                        // / 5 suffix.
                        Game.Instance.PopupListbox.AddItem(new GameListboxItem(ListboxItemType.GiveToPlayer,
                            receiver,
                            receiver.Name + (canGiftTotal1 > 0 ? " (" + Language.Current.GetValue("CanGift") + (canGiftTotal2) + " / " + canGiftTotal1 + ")" : "")));
                    }
                }
                // Anchored 8 pixels above the button, like the other popups.
                Game.Instance.PopupListbox.EndAddingItems(ZenmevelPoint.Create(this.Bounds.X, Bounds.Y - 8));
                break;
            case GameButtonType.Unload:
                // Runs on left and right clicks alike; only ships that carry something are sent an
                // unload command.
                foreach (ForegroundObject ship in Game.Instance.selectedObjs)
                {
                    if (ship.TransportObjects != null && ship.TransportObjects.Count > 0)
                    {
                        GameCommand command = GameCommand.Create(GameCommandType.UnloadTransport);
                        command.Fill(ship.FGObjectNumber);
                        Game.Instance.RequestGameCommand(command);
                    }
                }
                break;
            case GameButtonType.PauseAll:
                Player playah2 = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                GameCommand command3 = GameCommand.Create(GameCommandType.PauseAllConstructors);
                // Sends the inverse of the current pause flag, so each click toggles it.
                command3.Fill(Game.Instance.LocalPlayerNumber, playah2.PauseAllConstructors ? 0 : 1);
                Game.Instance.RequestGameCommand(command3);
                break;
            case GameButtonType.MoveStyle:
                Player playah3 = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                GameCommand command4 = GameCommand.Create(GameCommandType.ToggleMoveStyle);
                // Sends the inverse of the current movement setting, so each click toggles it.
                command4.Fill(Game.Instance.LocalPlayerNumber, playah3.IsShipMovementGrouped ? 0 : 1);
                Game.Instance.RequestGameCommand(command4);
                break;
            case GameButtonType.ShipColony:
                Player p = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                // The last argument is true only for the low-power list.
                PopulateListboxForParentShipList(p.ColonyShips, Language.ShipColony, false);
                break;
            case GameButtonType.ShipCommand:
                Player p2 = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                PopulateListboxForParentShipList(p2.CommandShipsIdle, Language.ShipCommand, false);
                break;
            case GameButtonType.ShipEngineer:
                Player p3 = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                PopulateListboxForParentShipList(p3.Engineers, Language.ShipEngineer, false);
                break;
            case GameButtonType.ShipMobileBuilder:
                Player p4 = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                PopulateListboxForParentShipList(p4.MobileBuilders, Language.ShipMobileBuilder, false);
                break;
            case GameButtonType.ShipScience:
                Player p5 = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                PopulateListboxForParentShipList(p5.ScienceLabs, Language.ShipScience, false);
                break;
            case GameButtonType.ShipSpaceDock:
                Player p6 = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                PopulateListboxForParentShipList(p6.SpaceDocks, Language.ShipSpaceDock, false);
                break;
            case GameButtonType.Reactors:
                Player p1 = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                PopulateListboxForParentShipList(p1.Reactors, Language.Reactors, false);
                break;
            case GameButtonType.LowPower:
                Player p7 = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                PopulateListboxForParentShipList(p7.LowPower, Language.LowPower, true);
                break;
            case GameButtonType.ShipManufactory:
                Player p8 = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                PopulateListboxForParentShipList(p8.Manufactories, Language.ShipManufactory, false);
                break;
            case GameButtonType.Selected:
                // The selection is rebuilt from the units on the current planet that are flagged
                // as selected.
                Game.Instance.selectedObjs.Clear();
                if (Game.Instance.CurrentPlanet != null)
                {
                    foreach (ForegroundObject fg2 in Game.Instance.CurrentPlanet.FgPlayerUnits)
                    {
                        if (fg2.IsSelected)
                            Game.Instance.selectedObjs.Add(fg2);
                    }
                }
                // The selection is rebuilt before the dropdown, so the list matches the planet's
                // current selection flags.
                PopulateSelectedShipsDropdown(Game.Instance.selectedObjs, Bounds.X, Bounds.Y - 8, this);
                break;
            case GameButtonType.ConstructorQueue:
                if (!(Tag is ForegroundObject))
                    return;
                ForegroundObject fac = (ForegroundObject)Tag;
                // A left click selects only this builder, clearing the flag on everything in the
                // selection. A right click just deselects it.
                if (IsLeftClick)
                {
                    foreach (ForegroundObject fg in Game.Instance.selectedObjs)
                        fg.IsSelected = false;
                    fac.IsSelected = true;
                }
                else
                {
                    fac.IsSelected = false;
                }
                break;
            case GameButtonType.ShipScouts:
                Player p9 = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                PopulateListboxForParentShipList(p9.ScoutsAndMissiles, Language.ShipScouts, false);
                break;
            case GameButtonType.AttackedCommandStation:
                Player p10 = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                // Sorted by planet name in descending order. Objects without a planet compare as
                // equal, so their position is not defined.
                p10.CommandShipsAttacked.Sort(delegate (ForegroundObject s1, ForegroundObject s2)
                {
                    if (s2.CurrentPlanet == null || s1.CurrentPlanet == null)
                        return 0;
                    int comp = s2.CurrentPlanet.Name.CompareTo(s1.CurrentPlanet.Name);
                    return comp;
                });
                // Numbering counts only the stations that are listed.
                int i1 = 1;
                Game.Instance.PopupListbox.StartAddingItems( Language.AttackedCommandStation1, this);
                foreach (ForegroundObject fg in p10.CommandShipsAttacked)
                {
                    // Only stations that are alive and still have dangerous enemy ships at their
                    // planet are listed.
                    if (fg.CurrentPlanet != null && fg.Health > 0 && fg.CurrentPlanet.DoesAnotherTeamHaveDangerousShipHere(fg.PlayerNumber))
                    {
                        Game.Instance.PopupListbox.AddItem(new GameListboxItem(ListboxItemType.GotoShip,
                            fg,
                            this,
                            "#" + i1 + ":     " + fg.UnitData.TypeName + " - " + fg.CurrentPlanet.Name + " (" + fg.CurrentPlanet.GetDangerousEnemyShipCount(fg.PlayerNumber) + Language.AttackedCommandStation2));
                        i1 += 1;
                    }
                }
                Game.Instance.PopupListbox.EndAddingItems(ZenmevelPoint.Create(this.Bounds.X, Bounds.Y - 8));
                break;
            }
            // Cases that return early, such as ignored right clicks, play no sound.
            if (ClickSound != "")
                Game.Instance.PlaySound(ClickSound, SoundType.Interface);
        }

        /// <summary>
        /// Clicking while the same list is open closes it instead. Rows are grouped by unit type as
        /// name, count and average health, and at most 40 rows are shown.
        /// </summary>
        public static void PopulateSelectedShipsDropdown(List<ForegroundObject> selectedObjs, int X, int Y, GameButton Button )
        {
            string Title = Language.SelectedShips;
            // The title tells whether the same popup is open, so a second click closes it.
            if (Game.Instance.PopupListbox.IsVisible && Game.Instance.PopupListbox.Title == Title)
            {
                Game.Instance.PopupListbox.ClearItems();
                return;
            }
            // Each entry holds the count, the total maximum health, the total health and the
            // computed percentage.
            Dictionary<ForegroundObjectType, long[]> cntsHealths = new Dictionary<ForegroundObjectType, long[]>();
            Player sel = Game.Instance.players[Game.Instance.LocalPlayerNumber];
            foreach (ForegroundObject fg in selectedObjs)
            {
                if (!cntsHealths.ContainsKey(fg.Type))
                    cntsHealths[fg.Type] = new long[4];
                long[] cntsHealth = cntsHealths[fg.Type];
                cntsHealth[0] += 1;
                cntsHealth[1] += fg.UnitData.MaxHealth;
                cntsHealth[2] += fg.Health;
            }

            List<TypeText> sortedTypes = new List<TypeText>();
            foreach (KeyValuePair<ForegroundObjectType, long[]> entry in cntsHealths)
            {
                // Gives the health of the group as a rounded percentage. A type with a maximum
                // health total of 0 would divide by zero.
                entry.Value[3] = (int)Math.Round(((double)entry.Value[2] / (double)entry.Value[1]) * 100);
                // Example: 3 fighters with 240 of 300 total health give a line with x3 and 80%.
                sortedTypes.Add(new TypeText(entry.Key, sel.UnitTypes[entry.Key].ShortName + "       x" + entry.Value[0] + "          " + entry.Value[3] + "%"));
            }
            // Sorted by the whole text, which starts with the short name.
            sortedTypes.Sort(delegate (TypeText s1, TypeText s2)
            {
                return s1.Text.CompareTo(s2.Text);
            });
            // An empty selection closes any popup instead of opening an empty one.
            if (sortedTypes.Count == 0)
            {
                Game.Instance.PopupListbox.ClearItems();
                return;
            }
            // i1 is only used to cap the list; the entries are not numbered.
            int i1 = 1;
            Game.Instance.PopupListbox.StartAddingItems(Title, false, Button);
            foreach (TypeText tt in sortedTypes)
            {
                Game.Instance.PopupListbox.AddItem(new GameListboxItem(ListboxItemType.SelectShipType,
                    tt.Type, Button,
                    tt.Text));
                i1 += 1;
                // Stops after the 40th entry.
                if (i1 > 40)
                    break;
            }
            Game.Instance.PopupListbox.EndAddingItems(ZenmevelPoint.Create(X, Y));
        }

        /// <summary>
        /// These lists are shared and reused by every call, so calls must not overlap or run on
        /// different threads.
        /// </summary>
        private static readonly Dictionary<ForegroundUnitType, int> PopulateListboxForParentShipList_UnitTypeCounts = new Dictionary<ForegroundUnitType, int>();
        private static readonly List<ForegroundUnitType> PopulateListboxForParentShipList_UnitTypes = new List<ForegroundUnitType>();

        /// <summary>
        /// Builds the filter menu for a ship list: all ships, each unit type, and the low-power and
        /// powered splits. A ship with a paused queue counts as low power.
        /// </summary>
        private void PopulateListboxForParentShipList(List<ForegroundObject> Ships, string Title, bool IsForLowPowerList)
        {
            if (Game.Instance.PopupListbox.IsVisible && Game.Instance.PopupListbox.Title == Title)
            {
                Game.Instance.PopupListbox.ClearItems();
                return;
            }
            int countAll = 0;
            int countLowPower = 0;
            int countNonLowPower = 0;
            // Cleared at the start of each call because the collections are static and reused.
            PopulateListboxForParentShipList_UnitTypeCounts.Clear();
            PopulateListboxForParentShipList_UnitTypes.Clear();
            foreach (ForegroundObject fg in Ships)
            {
                // Ships that are neither on a planet nor carried by a transport that is on one are
                // left out, and so are dead ships.
                if (fg.CurrentPlanet == null && (fg.TransportingObject == null || fg.TransportingObject.CurrentPlanet == null))
                    continue;
                if (fg.Health <= 0)
                    continue;
                countAll += 1;
                // A ship with an enabled queue counts as powered. The type list holds powered
                // ships, plus low-power ships only when this is the low-power list.
                if (fg.IsBuyQueueEnabled)
                {
                    countNonLowPower += 1;
                    if (!PopulateListboxForParentShipList_UnitTypeCounts.ContainsKey(fg.UnitData))
                    {
                        PopulateListboxForParentShipList_UnitTypeCounts.Add(fg.UnitData, 1);
                        PopulateListboxForParentShipList_UnitTypes.Add(fg.UnitData);
                    }
                    else
                        PopulateListboxForParentShipList_UnitTypeCounts[fg.UnitData] += 1;
                }
                else
                {
                    countLowPower += 1;
                    if (IsForLowPowerList)
                    {
                        if (!PopulateListboxForParentShipList_UnitTypeCounts.ContainsKey(fg.UnitData))
                        {
                            PopulateListboxForParentShipList_UnitTypeCounts.Add(fg.UnitData, 1);
                            PopulateListboxForParentShipList_UnitTypes.Add(fg.UnitData);
                        }
                        else
                            PopulateListboxForParentShipList_UnitTypeCounts[fg.UnitData] += 1;
                    }
                }
            }
            // Sorted by ship type, then by level, then by short name.
            PopulateListboxForParentShipList_UnitTypes.Sort(delegate (ForegroundUnitType LeftItem, ForegroundUnitType RightItem)
            {
                if (LeftItem.ShipType == RightItem.ShipType)
                {
                    if (LeftItem.ShipLevel == RightItem.ShipLevel)
                        return LeftItem.ShortName.CompareTo(RightItem.ShortName);
                    else
                        return LeftItem.ShipLevel.CompareTo(RightItem.ShipLevel);
                }
                else
                    return LeftItem.ShipType.CompareTo(RightItem.ShipType);
            });

            Game.Instance.PopupListbox.StartAddingItems( Title, this);
            string fixedText = Language.BFilterAll + " (" + countAll + ")";
            // The first entry lists every counted ship, allowing both power states.
            Game.Instance.PopupListbox.AddItem(new GameListboxItem(ListboxItemType.ExecuteDelegate,
                (ZenmevelProcedureDelegate)delegate {
                    Game.Instance.PopupListbox.ClearItems();
                    PopulateListboxForShipList(Ships, Title, null, true, true);
                }, 
                fixedText));
            foreach (ForegroundUnitType ut in PopulateListboxForParentShipList_UnitTypes)
            {
                // The loop variable is copied so that each delegate keeps its own unit type.
                ForegroundUnitType unitTypeForDelegate = ut;
                fixedText = ut.ShortName + " (" + PopulateListboxForParentShipList_UnitTypeCounts[ut] + ")";
                Game.Instance.PopupListbox.AddItem(new GameListboxItem(ListboxItemType.ExecuteDelegate,
                    (ZenmevelProcedureDelegate)delegate {
                        Game.Instance.PopupListbox.ClearItems();
                        // The low-power list filters to low-power ships of the chosen type, and
                        // the other lists to powered ships.
                        PopulateListboxForShipList(Ships, Title, unitTypeForDelegate, IsForLowPowerList, !IsForLowPowerList);
                    },
                    fixedText));
            }
            // The two power split entries are added only for lists other than the low-power list.
            if (!IsForLowPowerList)
            {
                fixedText = Language.ParentShipListLowPower + " (" + countLowPower + ")";
                Game.Instance.PopupListbox.AddItem(new GameListboxItem(ListboxItemType.ExecuteDelegate,
                    (ZenmevelProcedureDelegate)delegate {
                        Game.Instance.PopupListbox.ClearItems();
                        PopulateListboxForShipList(Ships, Title, null, true, false);
                    },
                    fixedText));
                fixedText = Language.ParentShipListNonLowPower + " (" + countNonLowPower + ")";
                Game.Instance.PopupListbox.AddItem(new GameListboxItem(ListboxItemType.ExecuteDelegate,
                    (ZenmevelProcedureDelegate)delegate {
                        Game.Instance.PopupListbox.ClearItems();
                        PopulateListboxForShipList(Ships, Title, null, false, true);
                    },
                    fixedText));
            }


            Game.Instance.PopupListbox.EndAddingItems( ZenmevelPoint.Create(this.Bounds.X, Bounds.Y - 8));
        }

        private void PopulateListboxForShipList(List<ForegroundObject> Ships, string Title, ForegroundUnitType UnitType, bool AllowLowPower, bool AllowNonLowPower)
        {
            // Uses the same toggle as the other popups: an open popup with this title is closed
            // instead.
            if (Game.Instance.PopupListbox.IsVisible && Game.Instance.PopupListbox.Title == Title)
            {
                Game.Instance.PopupListbox.ClearItems();
                return;
            }
            int i1 = 1;
            Game.Instance.PopupListbox.StartAddingItems(Title, this);
            string addendumString = "";
            foreach (ForegroundObject fg in Ships)
            {
                if (fg.CurrentPlanet == null && (fg.TransportingObject == null || fg.TransportingObject.CurrentPlanet == null))
                    continue;
                if (fg.Health <= 0)
                    continue;
                if (UnitType != null && fg.UnitData != UnitType)
                    continue;
                if (!AllowLowPower && !fg.IsBuyQueueEnabled)
                    continue;
                if (!AllowNonLowPower && fg.IsBuyQueueEnabled)
                    continue;
                addendumString = this.GetShipAddendumString(fg);
                // The planet name comes from the ship, or from its transport when the ship is
                // carried; the status text is appended after a dash when there is any.
                Game.Instance.PopupListbox.AddItem(new GameListboxItem(ListboxItemType.GotoShip,
                    fg,
                    this,
                    "#" + i1 + ":     " + (fg.CurrentPlanet == null ? (fg.TransportingObject == null || fg.TransportingObject.CurrentPlanet == null ? "" : fg.TransportingObject.CurrentPlanet.Name) : fg.CurrentPlanet.Name)
                    + "    " + fg.UnitData.TypeName + (addendumString != "" ? " - " + addendumString : "")));
                i1 += 1;
            }
            Game.Instance.PopupListbox.EndAddingItems( ZenmevelPoint.Create(this.Bounds.X, Bounds.Y - 8));
        }

        /// <summary>
        /// Later checks overwrite earlier ones, so the build queue status and then the paused or
        /// low-efficiency status take priority over text for a specific type.
        /// </summary>
        private string GetShipAddendumString(ForegroundObject obj)
        {
            string addendumString = "";
            // Self-building and transported ships return at once, so none of the later status text
            // applies to them.
            if (obj.IsSelfBuilding)
                return Language.IsSelfBuilding;
            if (obj.TransportingObject != null)
                return Language.ShipTransported;

            switch (obj.Type)
            {
                case ForegroundObjectType.ScienceLab:
                case ForegroundObjectType.ScienceLabII:
                case ForegroundObjectType.ScienceLabIII:
                case ForegroundObjectType.AdvancedResearchStation:
                    {
                        // Labs that cannot gather on enemy planets show nothing while on a planet
                        // held by another team.
                        if (obj.CurrentPlanet == null || obj.Player == null ||
                            (!obj.UnitData.CanGatherKnowledgeOnEnemyPlanet &&
                            obj.CurrentPlanet.OrbitalCommandStation != null &&
                            !Player.AreSameTeam(obj.PlayerNumber, obj.CurrentPlanet.OrbitalCommandStation.PlayerNumber)))
                            break;

                        if (obj.IsResourceExhausted)
                        {
                            addendumString = Language.LabExhausted;
                        }
                        else
                        {
                            if (obj.CurrentPlanet == null || obj.Player == null)
                                break;
                            // A planet with no knowledge entry shows 0.
                            string num = "0";
                            if (obj.Player.KnowledgeFromPlanets.ContainsKey(obj.CurrentPlanet.PlanetNumber))
                                num = obj.Player.KnowledgeFromPlanets[obj.CurrentPlanet.PlanetNumber].ToString("#,##0");
                            addendumString = num;
                        }
                    }
                    break;
                // Example: a transport carrying 3 units with a capacity of 8 shows (3 / 8).
                case ForegroundObjectType.TransportShip:
                case ForegroundObjectType.TransportShipII:
                    {
                        //TransportObjects
                        addendumString = "(" + (obj.TransportObjects == null ? 0 :
                           obj.TransportObjects.Count) + " / " + obj.UnitData.TransportCapacity + ")";
                    }
                    break;
                case ForegroundObjectType.EngineerDrone:
                case ForegroundObjectType.EngineerDroneII:
                case ForegroundObjectType.EngineerDroneIII:
                case ForegroundObjectType.ExperimentalEngineer:
                    {
                        // Engineers report repairing, queue assist, moving or idle, and then
                        // append free roaming or attack move.
                        if (obj.ObjectToAssist != null)
                        {
                            // Repair wins over assist when the target is damaged. An undamaged
                            // target that is not a player-set builder with a queue leaves the text
                            // empty.
                            if (obj.ObjectToAssist.Health < obj.ObjectToAssist.UnitData.MaxHealth)
                                addendumString = Language.EngRepairing;
                            else if (obj.ObjectToAssistSetByPlayer && obj.ObjectToAssist.UnitData.BuyCategories.Length > 0 && obj.ObjectToAssist.UnitData.HasBuildQueue)
                                addendumString = Language.EngAccelingQ;
                        }
                        else if (!Mat.IsPointEmpty(obj.DestinationPoint))
                        {
                            addendumString = Language.EngMoving;
                        }
                        else
                        {
                            addendumString = Language.EngIdle;
                        }
                        // Free roaming is shown in preference to attack move.
                        if (obj.IsFreeRoaming)
                        {
                            if (addendumString != "")
                                addendumString += "/";
                            addendumString += Language.EngFRD;
                        }
                        else if (obj.IsAttackMoving)
                        {
                            if (addendumString != "")
                                addendumString += "/";
                            addendumString += Language.EngAMove;
                        }
                    }
                    break;
            }

            if (obj.UnitData.ShipType == ShipType.Command_Station
                || obj.UnitData.ShipType == ShipType.Command_Station_Core)
            {
                if (obj.CurrentPlanet != null)
                {
                    // Health percentage of the station. Example: 750 / 1000 gives "75%".
                    addendumString = (((float)obj.Health / obj.UnitData.MaxHealth) * 100d).ToString("##0") + "%";
                    int dangerousShips = obj.CurrentPlanet.GetDangerousEnemyShipCount(obj.PlayerNumber);
                    if (dangerousShips > 0)
                    {
                        addendumString = addendumString + " **** " + dangerousShips + Language.Command_Station;
                    }
                }
            }
            else if (obj.UnitData.IsScout && obj.UnitData.MoveSpeed > 0)
            {
                if (obj.CurrentCommands == null || obj.CurrentCommands.Count <= 0)
                {
                    addendumString = Language.EngIdle;
                }
                else
                {
                    // A scout shows a destination only when its last command is a wormhole trip;
                    // any other command leaves the text empty.
                    UnitCommand command = obj.CurrentCommands[obj.CurrentCommands.Count - 1];
                    if (command.Type == UnitCommandType.Wormhole && command.TargetPlanet != null)
                    {
                        addendumString = Language.ScoutDest + command.TargetPlanet.Name;
                    }
                }
            }

            // Builders with buy categories and a queue replace any earlier text with their queue
            // state.
            if (obj.UnitData.HasBuildQueue && obj.UnitData.BuyCategories.Length > 0)
            {
                if (obj.BuyQueue == null || obj.BuyQueue.Count == 0)
                {
                    addendumString = Language.BuildQEmpty;
                }
                else if (obj.BuyQueue != null && obj.BuyQueue.Count > 0 && obj.IsBuyQueueEnabled)
                {
                    if (obj.IsBuyQueueLooping)
                        addendumString = Language.BuildQLoop;
                    else
                        addendumString = Language.BuildQBuild;
                    if (obj.PerSecondMetalGathered > 0 || obj.PerSecondCrystalGathered > 0)
                    {
                        addendumString += " (";
                        if (obj.PerSecondMetalGathered > 0)
                        {
                            // Example: a builder gathering 5 metal and 2 crystal per second shows
                            // both parts inside the brackets, separated by spaces.
                            addendumString += "-" + obj.PerSecondMetalGathered.IntValue + Language.PerSecond + " " + Language.Abbrev_metal;
                            if (obj.PerSecondCrystalGathered > 0)
                                addendumString += "   ";
                        }
                        if (obj.PerSecondCrystalGathered > 0)
                        {
                            addendumString += "-" + obj.PerSecondCrystalGathered.IntValue + Language.PerSecond + " " + Language.Abbrev_crystal;
                        }
                        addendumString += ")";
                    }
                }
            }
            // Paused wins over everything else. Poor efficiency shows when the last energy
            // produced is positive but below the rated output.
            if (!obj.IsBuyQueueEnabled)
            {
                addendumString = Language.PausedShips;
            }
            else if (obj.LastEnergyProduced > 0 && obj.UnitData.EnergyProduction > obj.LastEnergyProduced)
            {
                addendumString = Language.PoorEfficiency;
            }
            return addendumString;
        }

        private void RenderShipCountForShipList( List<ForegroundObject> Ships, Direct3DRenderer R)
        {
            // Called on each draw, so the button's enabled state follows the list size every
            // frame.
            int count = Ships.Count;
            // Buttons for empty lists are disabled and show no count.
            IsEnabled = count > 0;

            if (IsEnabled)
            {
                // The count is drawn 2 pixels up and left of the cell's corner.
                R.DrawTextBordered("x" + count.ToString("#,##0"), this.bounds.X - 2, this.bounds.Y - 2, 10000, 10000, Configuration.ColorWhite, Configuration.ColorBlack, FontType.SmallBold, false);
            }
        }
        private static readonly Dictionary<ForegroundUnitType, int> ShowHoverForShipList_UnitTypeCounts = new Dictionary<ForegroundUnitType, int>();
        private static readonly List<ForegroundUnitType> ShowHoverForShipList_UnitTypes = new List<ForegroundUnitType>();

        /// <summary>
        /// Writes into the PopulateListboxForParentShipList lists rather than its own ShowHover
        /// lists.
        /// </summary>
        private void ShowHoverForShipList(List<ForegroundObject> Ships, string Title, Direct3DRenderer R, int BaseX, int BaseY, bool IsForLowPowerList)
        {
            // Counts and type lists follow the same rules as in PopulateListboxForParentShipList.
            int countAll = 0;
            int countLowPower = 0;
            int countNonLowPower = 0;
            PopulateListboxForParentShipList_UnitTypeCounts.Clear();
            PopulateListboxForParentShipList_UnitTypes.Clear();
            foreach (ForegroundObject fg in Ships)
            {
                if (fg.CurrentPlanet == null && (fg.TransportingObject == null || fg.TransportingObject.CurrentPlanet == null))
                    continue;
                if (fg.Health <= 0)
                    continue;
                countAll += 1;
                if (fg.IsBuyQueueEnabled)
                {
                    countNonLowPower += 1;
                    if (!PopulateListboxForParentShipList_UnitTypeCounts.ContainsKey(fg.UnitData))
                    {
                        PopulateListboxForParentShipList_UnitTypeCounts.Add(fg.UnitData, 1);
                        PopulateListboxForParentShipList_UnitTypes.Add(fg.UnitData);
                    }
                    else
                        PopulateListboxForParentShipList_UnitTypeCounts[fg.UnitData] += 1;
                }
                else
                {
                    countLowPower += 1;
                    if (IsForLowPowerList)
                    {
                        if (!PopulateListboxForParentShipList_UnitTypeCounts.ContainsKey(fg.UnitData))
                        {
                            PopulateListboxForParentShipList_UnitTypeCounts.Add(fg.UnitData, 1);
                            PopulateListboxForParentShipList_UnitTypes.Add(fg.UnitData);
                        }
                        else
                            PopulateListboxForParentShipList_UnitTypeCounts[fg.UnitData] += 1;
                    }
                }
            }
            PopulateListboxForParentShipList_UnitTypes.Sort(delegate (ForegroundUnitType LeftItem, ForegroundUnitType RightItem)
            {
                if (LeftItem.ShipType == RightItem.ShipType)
                {
                    if (LeftItem.ShipLevel == RightItem.ShipLevel)
                        return LeftItem.ShortName.CompareTo(RightItem.ShortName);
                    else
                        return LeftItem.ShipLevel.CompareTo(RightItem.ShipLevel);
                }
                else
                    return LeftItem.ShipType.CompareTo(RightItem.ShipType);
            });

            StringBuilder text = new StringBuilder();
            // Caps the tooltip at 37 type rows, or 39 for the low-power list, which has no two
            // summary lines.
            int MaxLines = IsForLowPowerList ? 39 : 37;
            int Lines = 0;
            // The all line is written only when at least one ship counts.
            if (countAll > 0)
            {
                text.Append(Language.BFilterAll + " (" + countAll + ")");
                Lines += 1;
            }
            foreach (ForegroundUnitType ut in PopulateListboxForParentShipList_UnitTypes)
            {
                if (text.Length != 0)
                    text.Append(Environment.NewLine);
                text.Append(ut.ShortName + " (" + PopulateListboxForParentShipList_UnitTypeCounts[ut] + ")");
                Lines += 1;
                // MaxLines counts down only for type lines, so the summary lines are not limited
                // by it.
                MaxLines -= 1;
                if (MaxLines <= 0)
                    break;
            }
            if (!IsForLowPowerList)
            {
                if (countLowPower > 0)
                {
                    if (text.Length != 0)
                        text.Append(Environment.NewLine);
                    text.Append(Language.ParentShipListLowPower + " (" + countLowPower + ")");
                    Lines += 1;
                }
                if (countNonLowPower > 0)
                {
                    if (text.Length != 0)
                        text.Append(Environment.NewLine);
                    text.Append(Language.ParentShipListNonLowPower + " (" + countNonLowPower + ")");
                    Lines += 1;
                }
            }
            // With nothing to list the zero-count message is shown, and Lines stays 0 for the
            // placement below.
            if (text.Length == 0)
            {
                text.Append(Language.ButtonCountsZero);
            }
            // Both blocks are drawn upward from BaseY at 16 pixels per line, so the tooltip grows
            // up from the button.
            R.DrawTextBordered(Title, BaseX,
                                    BaseY - (32 + Lines * 16), 10000, 10000, Configuration.ColorWhite, Configuration.ColorDarkMagenta, FontType.MediumInfo, false);
            // Example: 3 lines put the title 80 pixels and the list 64 pixels above BaseY.
            R.DrawTextBordered(text.ToString(), BaseX,
                                    BaseY - (16 + Lines * 16), 10000, 10000, Configuration.ColorWhite, Configuration.ColorDarkSlateGray, FontType.MediumInfo, false);
        }
        public void RenderBackground(Direct3DRenderer R)
        {
            if(!IsVisible)
                return;

            // As in RenderForeground, the first selected object with a player number is found
            // first; its owner is used only under the condition below.
            int playahToUse = Game.Instance.LocalPlayerNumber;
            ForegroundObject firstValidSelectedObj = null;
            foreach (ForegroundObject fg in Game.Instance.selectedObjs)
            {
                if (fg.PlayerNumber >= 0)
                {
                    firstValidSelectedObj = fg;
                    break;
                }
            }
            // The object's owner is used only if it has ActionStatus.Normal; otherwise this falls
            // back to the local player.
            if (firstValidSelectedObj != null && firstValidSelectedObj.ActionStatus == ActionStatus.Normal)
                playahToUse = firstValidSelectedObj.PlayerNumber;
            // Panel pieces are drawn first, so the background and the icon sit on top of them.
            if (PanelDisplay != ButtonPanel.None)
            {
                // The centre piece sits 5 pixels above the cell; the ends are placed left of the
                // cell or past its right edge.
                R.DrawImage(panelCenter, this.bounds.X, this.bounds.Y - 5, false, Configuration.ColorWhite);
                if (PanelDisplay == ButtonPanel.LeftConnector)
                {
                    R.DrawImage(panelConnector, this.bounds.X - 28, this.bounds.Y + 2, false, Configuration.ColorWhite);
                }
                if (PanelDisplay == ButtonPanel.Left || PanelDisplay == ButtonPanel.LeftConnector)
                {
                    R.DrawImage(panelLeft, this.bounds.X - 13, this.bounds.Y - 5, false, Configuration.ColorWhite);
                }
                else if (PanelDisplay == ButtonPanel.Right)
                {
                    R.DrawImage(panelRight, this.bounds.Right, this.bounds.Y - 5, false, Configuration.ColorWhite);
                }
            }
            // shouldSetRed and redColorToSet hold a warning colour. bgColorToSet stays -1 when the
            // unit gives no colour of its own.
            bool shouldSetRed = false;
            int redColorToSet = Configuration.ColorRed;
            int bgColorToSet = -1;
            switch (Type)
            {
                case GameButtonType.BuyType:
                    // The cast needs no check: a BuyType button without a unit type tag has no
                    // image or text and already returned at the visibility check.
                    ForegroundUnitType ut = (ForegroundUnitType)Tag;
                    Player playah = Game.Instance.players[playahToUse];
                    bgColorToSet = ut.BuyButtonBackgroundColor;
                    // Buy buttons turn maroon when the builder has no supply, unless the builder
                    // supplies itself.
                    if (firstValidSelectedObj == null || !firstValidSelectedObj.HasSupply
                        || firstValidSelectedObj.CurrentPlanet == null 
                        || (!firstValidSelectedObj.CurrentPlanet.Units[playahToUse].PlanetHasSupply
                        && (firstValidSelectedObj == null || !firstValidSelectedObj.UnitData.ProvidesSelfSupply)))
                    {
                        shouldSetRed = true;
                        redColorToSet = Configuration.ColorMaroon;
                    }
                    // The planet checks run only while a planet is viewed, and each can only add
                    // the maroon warning.
                    if (Game.Instance.CurrentPlanet != null) 
                    {
                        // Only one command station is allowed per planet.
                        if (ut.ShipType == ShipType.Command_Station && Game.Instance.CurrentPlanet.OrbitalCommandStation != null)
                        {
                            shouldSetRed = true;
                            redColorToSet = Configuration.ColorMaroon;
                        }
                        else
                        {
                            switch (ut.Type)
                            {
                                case ForegroundObjectType.MetalHarvester:
                                case ForegroundObjectType.MetalHarvesterII:
                                case ForegroundObjectType.MetalHarvesterIII:
                                case ForegroundObjectType.CrystalHarvester:
                                case ForegroundObjectType.CrystalHarvesterII:
                                case ForegroundObjectType.CrystalHarvesterIII:
                                    // Harvesters are maroon on a planet controlled by another
                                    // team.
                                    if (!Player.AreSameTeam(Game.Instance.CurrentPlanet.ControllingPlayer, playahToUse))
                                    {
                                        shouldSetRed = true;
                                        redColorToSet = Configuration.ColorMaroon;
                                    }
                                    else
                                    {
                                        if (ut.Type == ForegroundObjectType.MetalHarvester || ut.Type == ForegroundObjectType.MetalHarvesterII || ut.Type == ForegroundObjectType.MetalHarvesterIII)
                                        {
                                            // Harvesters are shown maroon once every deposit
                                            // already has one. Example: 3 metal harvesters on 3
                                            // capsules.
                                            if (Game.Instance.CurrentPlanet.FgMetalHarvesters.Count >= Game.Instance.CurrentPlanet.FgEnergyCapsules.Count)
                                            {
                                                shouldSetRed = true;
                                                redColorToSet = Configuration.ColorMaroon;
                                                // This break leaves the switch, so a metal harvester
                                                // skips the crystal check.
                                                break;
                                            }
                                        }
                                        if (ut.Type == ForegroundObjectType.CrystalHarvester || ut.Type == ForegroundObjectType.CrystalHarvesterII || ut.Type == ForegroundObjectType.CrystalHarvesterIII)
                                        {
                                            if (Game.Instance.CurrentPlanet.FgCrystalHarvesters.Count >= Game.Instance.CurrentPlanet.FgCrystalDeposits.Count)
                                            {
                                                shouldSetRed = true;
                                                redColorToSet = Configuration.ColorMaroon;
                                            }
                                        }
                                    }
                                    break;
                                case ForegroundObjectType.HarvesterExoShield:
                                    {
                                        int existingShieldCount = 0;
                                        foreach (ForegroundObject fg in Game.Instance.CurrentPlanet.FgPlayerUnits)
                                        {
                                            if (fg.Type == ForegroundObjectType.HarvesterExoShield)
                                                existingShieldCount += 1;
                                        }

                                        // Example: 2 existing shields and 2 harvesters on the
                                        // planet turn the shield button maroon.
                                        if (existingShieldCount >= Game.Instance.CurrentPlanet.FgHarvesters.Count)
                                        {
                                            shouldSetRed = true;
                                            redColorToSet = Configuration.ColorMaroon;
                                        }
                                    }
                                    break;
                            }
                        }
                    }
                        
                    break;
                case GameButtonType.BuyQueueReset:
                    // The reset button takes its red state straight from
                    // Player.UseAltColorForBuilding on each draw.
                    IsRedFlash = Player.UseAltColorForBuilding;
                    break;
            }
            // Priority order: red flash, then disabled gray, then the maroon warning, then the
            // unit's own colour, then the tab highlight.
            BgColorToUse = IsRedFlash ? Configuration.ColorRed : (IsEnabled ? (shouldSetRed ? redColorToSet : (bgColorToSet != -1 ? bgColorToSet : ( UseBuildHighlight ? (IsHighlighted ? Configuration.ColorWhite : Configuration.ColorA180Gray160 ): 
                    Configuration.ColorWhite))) : (AreAllDisabled ? GrayedOutButtonLight : GrayedOutButton));
            // The background uses the same offset as the icon, 12 left and 15 up, so the two line
            // up.
            if (BgImage != null)
            {
                R.DrawImage(BgImage, this.bounds.X - 12, this.bounds.Y - 15, false, BgColorToUse);
            }
            else if (BgAnimator != null)
            {
                R.DrawImage(BgAnimator.Image, this.bounds.X - 12, this.bounds.Y - 15, false, BgColorToUse);
            }
        }
        public void RenderForeground(Direct3DRenderer R) {
            if(!IsVisible)
                return;

            // Unlike RenderTypeMouseOver, this lookup takes a selected object's owner only when
            // its ActionStatus is Normal.
            int playahToUse = Game.Instance.LocalPlayerNumber;
            foreach (ForegroundObject fg in Game.Instance.selectedObjs)
            {
                if (fg.PlayerNumber >= 0 && fg.ActionStatus == ActionStatus.Normal)
                {
                    playahToUse = fg.PlayerNumber;
                    break;
                }
            }
            // Starts from the normal icon; MoveStyle swaps in its alternate icon below.
            GameImage toUse = Image;

            switch (Type)
            {
                case GameButtonType.MoveStyle:
                    {
                        Player playah = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                        if (playah.IsShipMovementGrouped)
                        {
                            toUse = ImageAlt;
                        }
                        break;
                    }
            }

            // Drawn with BgColorToUse from RenderBackground, so a disabled button's icon is tinted
            // gray.
            R.DrawImage(toUse, this.bounds.X - 12, this.bounds.Y - 15, false, BgColorToUse);
            // CenterTextPoint places the label inside the cell, and the label takes the same tint
            // as the icon.
            if (CenterText != "")
                R.DrawTextBordered(CenterText, this.bounds.X + CenterTextPoint.X,
                    this.bounds.Y + CenterTextPoint.Y, 10000, 10000, BgColorToUse, Configuration.ColorBlack, FontType.SmallBold, false);
            switch (Type)
            {
                case GameButtonType.MoveStyle:
                    Player playahMove = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                    if (playahMove.IsShipMovementGrouped)
                    {
                        R.DrawTextBordered(Language.GroupButton, this.bounds.X + 1, this.bounds.Y + 4, 10000, 10000, Configuration.ColorWhite, Configuration.ColorBlack, FontType.SmallBold, false);
                    }
                    else
                    {
                        R.DrawTextBordered(Language.LoneButton, this.bounds.X + 5, this.bounds.Y + 4, 10000, 10000, Configuration.ColorWhite, Configuration.ColorBlack, FontType.SmallBold, false);
                    }
                    break;
                case GameButtonType.Give:
                    R.DrawTextBordered(Language.GiveButton, this.bounds.X + 8, this.bounds.Y + 9, 10000, 10000, Configuration.ColorWhite, Configuration.ColorBlack, FontType.MediumBold, false);
                    break;
                case GameButtonType.Unload:
                    R.DrawTextBordered(Language.UnloadButton, this.bounds.X - 3, this.bounds.Y + 9, 10000, 10000, Configuration.ColorWhite, Configuration.ColorBlack, FontType.MediumBold, false);
                    break;
                case GameButtonType.BuyQueueReset:
                    R.DrawTextBordered(Language.ResetButton, this.bounds.X + 2, this.bounds.Y + 9, 10000, 10000, Configuration.ColorWhite, Configuration.ColorBlack, FontType.MediumBold, false);
                    break;
                case GameButtonType.BuyType:
                    {
                        if (!(Tag is ForegroundUnitType))
                            break;
                        ForegroundUnitType bType = (ForegroundUnitType)Tag;
                        ModularShipTemplate template = null;
                        int templateIndex = -1;
                        // An index outside the template list leaves template null, so the button
                        // draws as the plain unit.
                        if (SecondaryTag != null && SecondaryTag is int)
                        {
                            templateIndex = (int)SecondaryTag;
                            if (bType.ModularShipTemplates != null && templateIndex < bType.ModularShipTemplates.Length)
                                template = bType.ModularShipTemplates[templateIndex];
                        }
                        Player playah = Game.Instance.players[playahToUse];

                        // Uses the player's own unit-type copy, so the caps and energy shown are
                        // per player.
                        bType = playah.UnitTypes[bType.Type]; //this handles the situation where the player has an incorrect ship cap remaining somehow
                        if (IsEnabled)
                        {
                            // The energy warning appears only when the unit uses energy, needs
                            // more than the player's net energy, and the player has had a resource
                            // event.
                            if (bType.EnergyUse > playah.NetEnergy && bType.EnergyUse > 0 && playah.HasHadResourceEvent)
                            {
                                R.DrawTextBordered(Language.NotEnoughEnergyButtons, this.bounds.X + 6, this.bounds.Y + 2, 10000, 10000, Configuration.ColorWhite, Configuration.EnergyColorOuter, FontType.TinyBold, false);
                            }
                            // The three-digit cap is drawn for capped ships when the ship cap
                            // option is on, and always for modules. Example: 7 is shown as "007".
                            if ((bType.UsesShipCap && Game.Instance.Options.UseShipCap) || bType.ShipType == ShipType.ShipModule)
                            {
                                int cap = 0;
                                if (bType.ShipType == ShipType.ShipModule)
                                {
                                    cap = ShipModuleFunctions.GetLowestModuleCapAmongShips(Game.Instance.selectedObjs, bType.Type, false);
                                }
                                else
                                {
                                    cap = bType.ShipCapRemaining;
                                }
                                // Negative caps are shown as 000.
                                if (cap < 0)
                                    cap = 0;
                                string caps = cap.ToString("000");
                                caps = template == null ? caps : (template.Abbreviation + Environment.NewLine + caps);
                                // Three-digit text moves right by 12 and template text by 8. With
                                // a template the text starts at 7 instead of 22, so both lines
                                // fit.
                                R.DrawTextBordered(caps, this.bounds.X + (caps.Length == 3 ? 12 : 8),
                                    this.bounds.Y + (template == null ? 22 : 7), 10000, 10000, Configuration.ColorWhite, cap == 0 ? Configuration.ColorDarkRed : Configuration.ColorDarkSlateGray, FontType.TinyBold, false);
                            }
                        }
                    }
                    break;
                case GameButtonType.TechType:
                    {
                        Tech ch = DatabaseContent.TechPrototypes[(TechType)Tag];
                        Player playah = Game.Instance.players[playahToUse];
                        // The knowledge warning shows on enabled techs the player cannot yet pay
                        // for.
                        if (IsEnabled && (ch.PurchaseCost > playah.StoredKnowledge))
                        {
                            R.DrawTextBordered(Language.NotEnoughKnowledgeButtons, this.bounds.X + 6, this.bounds.Y + 22, 10000, 10000, Configuration.KnowledgeColorInner, Configuration.KnowledgeColorOuter, FontType.TinyBold, false);
                        }
                    }
                    break;
                case GameButtonType.BuyQueueItemDisplay:
                    {
                        if (!(Tag is BuyQueueItem))
                            break;
                        BuyQueueItem bqi = (BuyQueueItem)Tag;
                        ForegroundUnitType bType = Game.Instance.players[playahToUse].UnitTypes[bqi.TypeToBuild];
                        bool hasValidCap = true;
                        ModularShipTemplate template = null;
                        // Modules need a free attachment point on the queue's owner, capped ships
                        // need remaining cap; the count border is blue when valid and red
                        // otherwise.
                        if (bType.ShipType == ShipType.ShipModule)
                        {
                            hasValidCap = ShipModuleFunctions.GetNumberOfAttachmentPointsAvailableForModuleType(bqi.Parent, bType.Type, true) > 0;
                        }
                        else if (bType.UsesShipCap && Game.Instance.Options.UseShipCap)
                        {
                            hasValidCap = bType.ShipCapRemaining > 0;
                        }
                        int templateIndex = -1;
                        if (SecondaryTag != null && SecondaryTag is int)
                        {
                            templateIndex = (int)SecondaryTag;
                            if (bType.ModularShipTemplates != null && templateIndex < bType.ModularShipTemplates.Length)
                                template = bType.ModularShipTemplates[templateIndex];
                        }
                        string caps = bqi.NumberBuilt.ToString("##0") + "/" + bqi.NumberScheduled.ToString("##0");
                        // Centres the "built/scheduled" text at about 5 pixels per character.
                        // Example: "2/10" is 4 characters, so it shifts left by 10.
                        int capCenter = caps.Length * 5;
                        caps = template == null ? caps : (template.Abbreviation + Environment.NewLine + caps);
                        R.DrawTextBordered(caps, this.bounds.X + (this.bounds.Width / 2 - capCenter / 2),
                            this.bounds.Y + (template == null ? 20 : 5), 10000, 10000, Configuration.ColorWhite, hasValidCap ? Configuration.ColorBlue : Configuration.ColorRed, FontType.TinyBold, false);

                        // Only the item the builder will build next gets the bar, and, among
                        // entries of that type, only one whose template matches the first queue
                        // entry.
                        if (bqi.TypeToBuild == bqi.Parent.NextBuildType)
                        {
                            if (bqi.Parent.BuyQueue == null || bqi.Parent.BuyQueue.Count == 0
                                || bqi.TemplateIndex == bqi.Parent.BuyQueue[0].TemplateIndex)
                            {
                                // The progress bar is clamped to 0..1 and drawn 80% as wide as the
                                // button.
                                FInt percent = bqi.Parent.BuildPointsGathered / (FInt)bqi.Parent.NextBuildUnitData.GetBuildCost();
                                if (percent < 0)
                                    percent = Mat.Zero;
                                if (percent > 1)
                                    percent = Mat.One;
                                int Y = (this.bounds.Y - 4);
                                // Example: a 40 wide cell gives a 32 pixel bar whose fill is 30
                                // pixels at 100%.
                                int width = ((FInt)this.Bounds.Width * FInt.FromParts(0, 800)).IntValue;
                                int toDisplay = ((FInt)(width - 2) * percent).IntValue;
                                ZenmevelPoint startPoint = ZenmevelPoint.Create(this.BoundsCenter.X - (width / 2), Y),
                                    endPoint = ZenmevelPoint.Create(this.BoundsCenter.X + (width / 2), Y);
                                R.DrawLineHorizontal(startPoint.X, endPoint.X, startPoint.Y - (template == null ? 0 : 6), 2, Configuration.ColorHealthGreenOuter, false);
                                startPoint.X += 1;
                                endPoint.X = startPoint.X + toDisplay;
                                R.DrawLineHorizontal(startPoint.X, endPoint.X, startPoint.Y - (template == null ? 0 : 6), 1f, Configuration.ColorHealthGreenInner, false);

                                //display it if the player wants to see it, similar to the ship panel the player sees to the left
                                if (bqi.Parent.LastBuildPointsGathered > 0 && bqi.Parent.IsBuyQueueEnabled)
                                {
                                    FInt baseBuildRate = bqi.Parent.UnitData.EffectiveBuildRate;
                                    if (bqi.Parent != null)
                                    {
                                        List<ForegroundObject> assistList = bqi.Parent.AssistingObjects;
                                        if (assistList != null)
                                        {
                                            foreach (ForegroundObject fg in assistList)
                                            {
                                                if (fg.UnitData.BuildAssistBoostRate <= Mat.Zero)
                                                    continue;
                                                if (!fg.IsInAssistanceRange || !fg.IsBuyQueueEnabled || fg.IsSelfBuilding)
                                                    continue;

                                                // Each assistant in range, powered and not building
                                                // itself adds its boost fraction of the base build
                                                // rate.
                                                baseBuildRate += bqi.Parent.UnitData.EffectiveBuildRate * fg.UnitData.BuildAssistBoostRate;
                                            }
                                        }
                                    }
                                    // The time is computed for display only, from the boosted rate
                                    // and the points gathered so far.
                                    int buildTotalTime = bqi.Parent.NextBuildUnitData.GetBuildSecondsDisplayOnly(baseBuildRate, bqi.Parent.BuildPointsGathered, bqi.Parent.LastBuildPointsGathered);
                                    string timeStr = Configuration.ToMinutesString(buildTotalTime);
                                    R.DrawTextBordered(timeStr, this.bounds.X + 6, this.bounds.Y + (template == null ? 2 : -6), 10000, 10000, Configuration.ColorWhite, Configuration.ColorDarkSlateGray, FontType.TinyBold, false);
                                }
                            }
                        }
                    }
                    break;
                case GameButtonType.Selected:
                    long totalHealth = 0;
                    long totalHealthPossible = 0;
                    int objIndex = 0;
                    foreach (ForegroundObject fg in Game.Instance.selectedObjs)
                    {
                        totalHealthPossible += fg.UnitData.MaxHealth;
                        totalHealth += fg.Health;
                        objIndex += 1;
                    }
                    // With nothing selected the total is 0, so no bar or count is drawn.
                    if (totalHealthPossible == 0)
                        break;
                    double healthPercent = (double)totalHealth / totalHealthPossible;
                    if (healthPercent < 0)
                        healthPercent = 0;
                    if (healthPercent > 1)
                        healthPercent = 1;
                    int lineY = this.bounds.Y + 8;
                    // The health bar is 60% of the button width. Red is used up to 33.3% and
                    // yellow up to 66.6%.
                    int maxWidth = ((FInt)this.Bounds.Width * FInt.FromParts(0, 600)).IntValue;
                    // Example: a 40 wide cell gives a 24 pixel bar, and at 50% health the fill is
                    // 10 pixels.
                    int width2 = (int)Math.Round((double)(maxWidth - 4) * healthPercent);
                    int colorInner = Configuration.ColorHealthGreenOuter;
                    int colorOuter = Configuration.ColorHealthGreenInner;
                    if (healthPercent <= .333)
                    {
                        colorInner = Configuration.ColorHealthRedOuter;
                        colorOuter = Configuration.ColorHealthRedInner;
                    }
                    else if (healthPercent <= .666)
                    {
                        colorInner = Configuration.ColorHealthYellowOuter;
                        colorOuter = Configuration.ColorHealthYellowInner;
                    }
                    ZenmevelPoint startPoint2 = ZenmevelPoint.Create(this.BoundsCenter.X - (maxWidth / 2), lineY),
                        endPoint2 = ZenmevelPoint.Create(this.BoundsCenter.X + (maxWidth / 2), lineY);
                    // A black 3 pixel line frames the bar, then the track and the fill are drawn
                    // inside it.
                    R.DrawLineHorizontal(startPoint2.X, endPoint2.X, startPoint2.Y, 3f, Configuration.ColorBlack, false);
                    startPoint2.X += 1;
                    endPoint2.X -= 2;
                    R.DrawLineHorizontal(startPoint2.X, endPoint2.X, startPoint2.Y, 1.5f, colorInner, false);
                    startPoint2.X += 1;
                    endPoint2.X = startPoint2.X + width2;
                    R.DrawLineHorizontal(startPoint2.X, endPoint2.X, startPoint2.Y, 1.5f, colorOuter, false);

                    string amount = objIndex.ToString("#,##0");
                    ZenmevelSize size = R.MeasureText(amount, FontType.MediumBold);
                    R.DrawTextBordered(amount, this.bounds.X + ((BlockW - size.Width) / 2), this.bounds.Y + 10, 10000, 10000, Configuration.ColorWhite, Configuration.ColorBlack, FontType.MediumBold, false);
                    // The selection button turns its tooltip back on while the galaxy view is
                    // shown.
                    if (Game.Instance.ShowGalaxyView)
                        SkipMouseOver = false;
                    break;
                case GameButtonType.ConstructorQueue:
                    if (Tag != null && Tag is ForegroundObject)
                    {
                        ForegroundObject fac = (ForegroundObject)Tag;
                        int Count = 0;
                        double PercentCompleted = 0;

                        // Example: items of 5 scheduled with 2 built and 3 scheduled with 0 built
                        // give 6, or 8 when the queue loops.
                        if (fac.BuyQueue != null)
                        {
                            foreach (BuyQueueItem bqi in fac.BuyQueue)
                            {
                                // On a looping queue, items already built are counted again
                                // because they will be built again.
                                Count = Count + (bqi.NumberScheduled - (fac.IsBuyQueueLooping ? 0 : bqi.NumberBuilt));
                            }
                        }
                        if (fac.NextBuildUnitData != null)
                        {
                            // Progress here is measured against the unit's MaxHealth, while the
                            // queue bar uses the build cost.
                            PercentCompleted = (fac.BuildPointsGathered.ToDoubleNonSim() / fac.NextBuildUnitData.MaxHealth);
                            if (PercentCompleted < 0)
                                PercentCompleted = 0;
                            if (PercentCompleted > 1)
                                PercentCompleted = 1;
                            // Example: 50 points gathered toward a unit with 200 maximum health
                            // shows 25%.
                            PercentCompleted *= 100;
                        }
                        R.DrawTextBordered("x" + Count.ToString("#,##0"),
                            this.bounds.X, this.bounds.Y, 10000, 10000, Configuration.ColorWhite, Configuration.ColorBlack, FontType.SmallBold, false);
                        R.DrawTextBordered(Math.Round(PercentCompleted) + "%",
                            this.bounds.X + 4, this.bounds.Y + 15, 10000, 10000, Configuration.ColorWhite, Configuration.ColorUnitCountOuter, FontType.MediumInfo, false);
                    }
                    break;
                case GameButtonType.PauseAll:
                    R.DrawTextBordered(Language.PauseAllButton1, this.bounds.X + 1,
                        this.bounds.Y + 4, 10000, 10000, Configuration.ColorWhite, IsRedFlash ? Configuration.ColorRed : Configuration.ColorBlack, FontType.SmallBold, false);
                    R.DrawTextBordered(Language.PauseAllButton2, this.bounds.X + 10,
                        this.bounds.Y + 16, 10000, 10000, Configuration.ColorWhite, IsRedFlash ? Configuration.ColorRed : Configuration.ColorBlack, FontType.SmallBold, false);
                    Player playahPause = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                    if(playahPause.PauseAllConstructors)
                    {
                        // Flashes while all constructors are paused. The flash state changes
                        // whenever the counter is ready.
                        if(flashCounter.IsReady())
                            IsRedFlash = !IsRedFlash;
                    }
                    else
                    {
                        // Flashing stops as soon as the pause is turned off.
                        IsRedFlash = false;
                    }
                    break;
                case GameButtonType.ShipColony:
                    {
                        Player p = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                        RenderShipCountForShipList(p.ColonyShips, R);
                    }
                    break;
                case GameButtonType.ShipCommand:
                    {
                        Player p = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                        RenderShipCountForShipList(p.CommandShipsIdle, R);
                        if (Game.Instance.CurrentPlanet != null)
                        {
                            //Show the attacked count on the idle command ship shop button
                            PlanetUnitRollup rollup = Game.Instance.CurrentPlanet.Units[Game.Instance.LocalPlayerNumber];
                            string attackString = "";
                            // An allied planet shows the number of hostile ships. An enemy planet
                            // shows the count only when an allied scout is present, and "???"
                            // otherwise.
                            if (Game.Instance.CurrentPlanet != null)
                            {
                                bool isSameTeam = Player.AreSameTeam(Game.Instance.CurrentPlanet.ControllingPlayer, Game.Instance.LocalPlayerNumber);
                                if (isSameTeam)
                                {
                                    int hostileShips = Game.Instance.CurrentPlanet.GetDangerousEnemyShipCount(Game.Instance.LocalPlayerNumber);
                                    if (hostileShips > 0)
                                    {
                                        attackString = hostileShips.ToString("#,##0");
                                    }
                                }
                                else if (rollup.HumanAlliedScouts.Count > 0)
                                {
                                    int hostileShips = Game.Instance.CurrentPlanet.GetDangerousEnemyShipCount(Game.Instance.LocalPlayerNumber);
                                    if (hostileShips > 0)
                                    {
                                        attackString = hostileShips.ToString("#,##0");
                                    }
                                }
                                else if (!isSameTeam)
                                {
                                    attackString = "???";
                                }
                            }
                            if (attackString != "")
                            {
                                ZenmevelSize attackSize = R.MeasureText(attackString, FontType.MediumBold);
                                R.DrawTextBordered(attackString, this.bounds.X + ((BlockW - attackSize.Width) / 2), this.bounds.Y + 10, 10000, 10000, Configuration.ColorWhite, Player.UseAltColorForBuilding ? Configuration.ColorMaroon : Configuration.ColorRed, FontType.MediumBold, false);
                            }
                        }
                    }
                    break;
                case GameButtonType.ShipEngineer:
                    {
                        Player p = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                        RenderShipCountForShipList(p.Engineers, R);
                    }
                    break;
                case GameButtonType.ShipMobileBuilder:
                    {
                        Player p = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                        RenderShipCountForShipList(p.MobileBuilders, R);
                    }
                    break;
                case GameButtonType.ShipScience:
                    {
                        Player p = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                        RenderShipCountForShipList(p.ScienceLabs, R);
                    }
                    break;
                case GameButtonType.ShipSpaceDock:
                    {
                        Player p = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                        RenderShipCountForShipList(p.SpaceDocks, R);
                    }
                    break;
                case GameButtonType.Reactors:
                    {
                        Player p = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                        RenderShipCountForShipList(p.Reactors, R);
                    }
                    break;
                case GameButtonType.LowPower:
                    {
                        Player p = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                        RenderShipCountForShipList(p.LowPower, R);
                    }
                    break;
                case GameButtonType.ShipManufactory:
                    {
                        Player p = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                        RenderShipCountForShipList(p.Manufactories, R);
                    }
                    break;
                case GameButtonType.ShipScouts:
                    {
                        Player p = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                        RenderShipCountForShipList(p.ScoutsAndMissiles, R);
                    }
                    break;
                case GameButtonType.AttackedCommandStation:
                    {
                        Player p = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                        int count = 0;
                        foreach (ForegroundObject fg in p.CommandShipsAttacked)
                        {
                            if (fg.CurrentPlanet != null && fg.CurrentPlanet.DoesAnotherTeamHaveDangerousShipHere(fg.PlayerNumber))
                            {
                                count += 1;
                            }
                        }
                        // The button is enabled only while an attacked station still has enemies
                        // present.
                        IsEnabled = count > 0;

                        if (IsEnabled)
                        {
                            // The count is centred by shifting 6 pixels per digit. Example: 12
                            // moves 12 pixels left of the centre.
                            R.DrawTextBordered(count.ToString("#,##0"), this.bounds.X + this.Bounds.Width / 2 - (6 * count.ToString().Length), this.bounds.Y + 4,
                                10000, 10000, Configuration.ColorWhite, IsRedFlash ? Configuration.ColorRed : Configuration.ColorDarkRed, FontType.Normal, false);
                            if (flashCounter.IsReady())
                                IsRedFlash = !IsRedFlash;
                        }
                        else
                        {
                            IsRedFlash = false;
                        }
                    }
                    break;
            }

            // The gray check image is drawn over the icon of a tech that is already unlocked.
            if(DrawTechCheck)
            {
                R.DrawImage(TechCheckImage, this.bounds.X - 12, this.bounds.Y - 15, false, Configuration.ColorGray);
            }

            // The tooltip is drawn during the hovered button's own foreground pass.
            if(hasMouseOver && !SkipMouseOver)
                RenderTypeMouseOver(R, false);

        }
        /// <summary>
        /// Tooltips are not drawn while a popup list is open or when no planet is being viewed.
        /// </summary>
        public void RenderTypeMouseOver(Direct3DRenderer R, bool IsDirect) {
            if (Game.Instance.PopupListbox.IsVisible
                || Game.Instance.CurrentPlanet == null)
                return;

            // This lookup takes the first selected object's owner without the ActionStatus check
            // used in the render methods.
            int playahToUse = Game.Instance.LocalPlayerNumber;

            foreach (ForegroundObject fg in Game.Instance.selectedObjs)
            {
                if (fg.PlayerNumber >= 0)
                {
                    playahToUse = fg.PlayerNumber;
                    break;
                }
            }
            // baseX and baseY start just above the button. Most cases replace baseY with BaseInfoY
            // and draw at a fixed x of 31 instead.
            int baseX = this.bounds.X;
            int baseY = this.bounds.Y - 8;


            switch(Type) {
            // Types without a case draw no tooltip.
            default: return;

            case GameButtonType.BuyType:
                {
                    #region BuyType
                    if(!(Tag is ForegroundUnitType) )
                        break;
                    ForegroundUnitType buyType = (ForegroundUnitType)Tag;
                    int templateIndex = -1;
                    if (SecondaryTag != null && SecondaryTag is int)
                    {
                        templateIndex = (int)SecondaryTag;
                    }
                    // A normal buy button uses the plain background and shows all lines, not only
                    // the placement lines.
                    DrawBuyTypeText(buyType, R, Game.Instance.selectedObjs, false, false, templateIndex);
                    break;
                    #endregion
                }
            case GameButtonType.BuyTypeCategory:
                {
                    #region BuyTypeCategory
                    //Tag holds the Buy category, Col is the column index
                    if(!(Tag is Buy))
                        break;
                    Buy cat = (Buy)Tag;
                    // Category text goes into the fixed info area at x 31, not next to the button.
                    baseY = Game.Instance.BaseInfoY;
                    R.DrawTextBordered(cat.Name,
                        31, baseY - 60, 10000, 10000, Configuration.ColorWhite,
                        Configuration.ColorDarkMagenta, FontType.MediumInfo, false);
                    R.DrawTextBordered(cat.Description,
                        31, baseY - 44, 10000, 10000, Configuration.ColorWhite, Configuration.ColorBlack,
                        FontType.MediumInfo, false);
                    break;
                    #endregion
                }
            case GameButtonType.BuyQueueType:
                {
                    #region BuyQueueType
                    if(!(Tag is ForegroundObject))
                        break;
                    ForegroundObject repeatForBQType = (ForegroundObject)Tag;
                    baseY = Game.Instance.BaseInfoY;
                    R.DrawTextBordered(
                        repeatForBQType.IsBuyQueueLooping ? Language.IsLooping : Language.IsNotLooping,
                        31, baseY - 32, 10000, 10000, Configuration.ColorWhite,
                        Configuration.ColorDarkMagenta, FontType.MediumInfo, false);
                    break;
                    #endregion
                }
            case GameButtonType.BuyQueuePlayPause:
                {
                    if (!(Tag is ForegroundObject))
                        break;
                    ForegroundObject playForBQPP = (ForegroundObject)Tag;
                    baseY = Game.Instance.BaseInfoY;
                    R.DrawTextBordered(
                        playForBQPP.IsBuyQueueEnabled ? Language.DockIsNotPaused : Language.DockIsPaused,
                        31, baseY - 32, 10000, 10000, Configuration.ColorWhite,
                        Configuration.ColorDarkMagenta, FontType.MediumInfo, false);
                    break;
                }
            case GameButtonType.ProductionPlayPause:
                {
                    if (!(Tag is ForegroundObject))
                        break;
                    ForegroundObject playForBQPP = (ForegroundObject)Tag;
                    baseY = Game.Instance.BaseInfoY;
                    R.DrawTextBordered(
                        playForBQPP.IsBuyQueueEnabled ? Language.IsNotLowPower : Language.IsLowPower,
                        31, baseY - 32, 10000, 10000, Configuration.ColorWhite,
                        Configuration.ColorDarkMagenta, FontType.MediumInfo, false);
                    break;
                }
            case GameButtonType.BuyQueueReset:
                {
                    baseY = Game.Instance.BaseInfoY;
                    R.DrawTextBordered(Language.DockClear,
                        31, baseY - 32, 10000, 10000, Configuration.ColorWhite,
                        Configuration.ColorDarkMagenta, FontType.MediumInfo, false);
                    break;
                }
            case GameButtonType.BuyQueueItemDisplay:
                {
                    if (!(Tag is BuyQueueItem))
                        break;
                    BuyQueueItem bqi = (BuyQueueItem)Tag;
                    ForegroundUnitType type = Game.Instance.players[playahToUse].UnitTypes[bqi.TypeToBuild];
                    // The two hint lines are stacked above the top that DrawBuyTypeText returns.
                    baseY = DrawBuyTypeText(type, R, Game.Instance.selectedObjs, true, false, bqi.TemplateIndex);
                    R.DrawTextBordered(Language.QIncDec,
                        31, baseY - 32, 10000, 10000, Configuration.ColorWhite,
                        Player.UseAltColorForBuilding ? Configuration.ColorRed : Configuration.ColorMaroon, FontType.MediumInfo, false);
                    R.DrawTextBordered(Language.QFrontBack,
                        31,
                        baseY - 18, 10000, 10000, Configuration.ColorWhite, Player.UseAltColorForBuilding ? Configuration.ColorRed : Configuration.ColorMaroon,
                        FontType.MediumInfo, false);
                    break;
                }
            case GameButtonType.TechType:
                {
                    #region TechType
                    if(!(Tag is TechType))
                        break;
                    Tech techType = DatabaseContent.TechPrototypes[(TechType)Tag];
                    ForegroundUnitType unitType = DatabaseContent.TechUnitTypes[techType.Type];
                    // The tech's unit type is swapped for the player's own copy, so caps and stats
                    // are the player's.
                    unitType = Game.Instance.players[playahToUse].UnitTypes[unitType.Type];
                    List<TextLine> textLines = unitType.GetTextLines(R, false);
                    bool playerHasTech = Game.Instance.players[playahToUse].UnlockedTechTypes.ContainsKey(techType.Type);
                    List<TextLine> prependingLines = new List<TextLine>();
                    prependingLines.Add(new TextLine("", techType.NameFull + (playerHasTech ? Language.AlreadyUnlocked : ""),
                        FontType.MediumTooltip, Configuration.ColorWhite, Configuration.ColorDarkMagenta, R));
                    prependingLines.Add(new TextLine("", Language.Prereq + (techType.Prerequisite == TechType.None
                        ? "---" : DatabaseContent.TechPrototypes[techType.Prerequisite].NameFull),
                        FontType.MediumTooltip, Configuration.ColorWhite, Configuration.ColorBlack, R));
                    prependingLines.Add(new TextLine("", (unitType.UsesShipCap ? unitType.EffectiveShipCap.ToString() : Language.Unlimited) + (playerHasTech ? Language.AvailPostLock : Language.AvailPreLock),
                        FontType.MediumTooltip, Configuration.ColorWhite, Configuration.ColorBlack, R));
                    prependingLines.Add(new TextLine("", unitType.TypeName + Language.ShipDetails,
                        FontType.MediumTooltip, Configuration.ColorWhite, Configuration.ColorSlateGray, R));
                    // The first line of the unit text is skipped; the heading lines above take its
                    // place.
                    for (int i = 1; i < textLines.Count; i++)
                    {
                        prependingLines.Add(textLines[i]);
                    }
                    int X = 31, totalHeight = 0, width = 0;
                    foreach (TextLine tl in prependingLines)
                    {
                        totalHeight += tl.TextSize.Height;
                        if (tl.TextSize.Width > width)
                            width = tl.TextSize.Width;
                    }
                    // Adds two extra heights of the first line as spacing after the title and
                    // after the third line; the render loop below matches this.
                    totalHeight += prependingLines[0].TextSize.Height*2;
                    // The block ends 10 pixels above BaseInfoY, the same spacing DrawBuyTypeText
                    // uses.
                    baseY = Game.Instance.BaseInfoY - OmniColumns;
                    int toY = baseY - totalHeight;
                    int loopY = toY, countLine = 0;
                    // back is one line below the top, inside the gap left after the title, where
                    // the knowledge cost line is drawn.
                    int back = toY + prependingLines[0].TextSize.Height;
                    // The backdrop is drawn before the lines so the text sits on top of it.
                    R.DrawLineVertical(X + width / 2, toY - 2, toY + totalHeight + 4, (width + 4) / 2, Configuration.ColorA180Gray40, false);
                    foreach (TextLine tl in prependingLines)
                    {
                        tl.Render(R, X, loopY);
                        if (countLine == 0)
                            loopY += tl.TextSize.Height * 2;
                        else if (countLine == 2)
                            loopY += tl.TextSize.Height * 2;
                        else loopY += tl.TextSize.Height;
                        countLine += 1;
                    }
                    R.DrawImage(Game.knowledgeImageSmall, 22, back - 8, false);
                    R.DrawTextBordered(Language.ReqKnowledge + techType.PurchaseCost.ToString("#,###0"), 51, back, 10000, 10000, Configuration.KnowledgeColorInner, Configuration.KnowledgeColorOuter, FontType.MediumInfo, false);
                    break;
                    #endregion
                }
            case GameButtonType.TechTypeCategory:
                {
                    //Tag holds the TechType category, Col is the column index
                    if(!(Tag is TechType))
                        break;
                    Tech techCat = DatabaseContent.TechPrototypes[(TechType)Tag];
                    baseY = Game.Instance.BaseInfoY;
                    R.DrawTextBordered(techCat.NameFull,
                        31, baseY - 60, 10000, 10000, Configuration.ColorWhite,
                        Configuration.ColorDarkMagenta, FontType.MediumInfo, false);
                    R.DrawTextBordered(techCat.CategoryDescription,
                        31, baseY - 44, 10000, 10000, Configuration.ColorWhite, Configuration.ColorBlack,
                        FontType.MediumInfo, false);
                    break;
                }
            case GameButtonType.Give:
                baseY = Game.Instance.BaseInfoY;
                R.DrawTextBordered(Language.GiveShipsB, 
                    31 , baseY - 32, 10000, 10000, Configuration.ColorWhite,
                    Configuration.ColorDarkMagenta, FontType.MediumInfo, false);
                break;
            case GameButtonType.Unload:
                Dictionary<ForegroundObjectType, long[]> CntsHealths = new Dictionary<ForegroundObjectType, long[]>();
                Player sel = Game.Instance.players[playahToUse];
                int totalUnits = 0;
                foreach (ForegroundObject fg in Game.Instance.selectedObjs)
                {
                    if (fg.TransportObjects == null || fg.TransportObjects.Count == 0)
                        continue;

                    foreach (ForegroundObject transport in fg.TransportObjects)
                    {
                        if (!CntsHealths.ContainsKey(transport.Type))
                            CntsHealths[transport.Type] = new long[4];
                        long[] cntsHealth = CntsHealths[transport.Type];
                        cntsHealth[0] += 1;
                        cntsHealth[1] += transport.UnitData.MaxHealth;
                        cntsHealth[2] += transport.Health;
                        totalUnits += 1;
                    }
                }
                List<string> sortedTypes2 = new List<string>();
                foreach (KeyValuePair<ForegroundObjectType, long[]> entry in CntsHealths)
                {
                    // Example: 2 carried units with 150 of 200 total health give a line with x2
                    // and 75%.
                    entry.Value[3] = (int)Math.Round(((double)entry.Value[2] / (double)entry.Value[1]) * 100);
                    sortedTypes2.Add(sel.UnitTypes[entry.Key].ShortName + "       x" + entry.Value[0] + "          " + entry.Value[3] + "%");
                }
                // A plain string sort, which orders the lines by short name.
                sortedTypes2.Sort();
                int i2 = 1;
                string txtToRender = "";
                foreach (string st in sortedTypes2)
                {
                    if (txtToRender != "")
                        txtToRender += Environment.NewLine;
                    txtToRender += st;
                    i2 += 1;
                    // At most 30 types are listed; i2 ends one past the number of lines and is
                    // lowered below.
                    if (i2 > 30)
                        break;
                }
                // With no lines i2 stays at 1, which leaves room for the empty message.
                if (i2 > 1)
                    i2 -= 1;
                if (txtToRender == "")
                    txtToRender = Language.NoSelectedShips;

                R.DrawTextBordered(Language.TransportUnload1 + totalUnits + Language.TransportUnload2, 
                    baseX, baseY - (32 + (i2 * 16)), 10000, 10000, Configuration.ColorWhite,
                    Configuration.ColorDarkMagenta, FontType.MediumInfo, false);
                R.DrawTextBordered(txtToRender,
                    baseX, baseY - (16 + (i2 * 16)), 10000, 10000, Configuration.ColorWhite,
                    Configuration.ColorDarkSlateGray, FontType.MediumInfo, false);
                break;
            case GameButtonType.Selected:
                CntsHealths = new Dictionary<ForegroundObjectType, long[]>();
                sel = Game.Instance.players[playahToUse];
                foreach (ForegroundObject fg in Game.Instance.selectedObjs)
                {
                    if (!CntsHealths.ContainsKey(fg.Type))
                        CntsHealths[fg.Type] = new long[4];
                    long[] cntsHealth = CntsHealths[fg.Type];
                    cntsHealth[0] += 1;
                    cntsHealth[1] += fg.UnitData.MaxHealth;
                    cntsHealth[2] += fg.Health;
                }
                List<string[]> sortedTypes = new List<string[]>();
                foreach (KeyValuePair<ForegroundObjectType, long[]> entry in CntsHealths)
                {
                    // Each row is split into three strings so the name, count and percentage can
                    // be drawn as separate columns.
                    entry.Value[3] = (int)Math.Round(((double)entry.Value[2] / (double)entry.Value[1]) * 100);
                    sortedTypes.Add(new string[3] { sel.UnitTypes[entry.Key].ShortName, "     x" + entry.Value[0], "     " + entry.Value[3] + "%" });
                }
                sortedTypes.Sort(delegate (string[] s1, string[] s2)
                {
                    return s1[0].CompareTo(s2[0]);
                });
                int i1 = 1;
                string txtToRender1 = "";
                string txtToRender2 = "";
                string txtToRender3 = "";
                foreach (string[] st1 in sortedTypes)
                {
                    if (txtToRender1 != "")
                        txtToRender1 += Environment.NewLine;
                    if (txtToRender2 != "")
                        txtToRender2 += Environment.NewLine;
                    if (txtToRender3 != "")
                        txtToRender3 += Environment.NewLine;
                    txtToRender1 += st1[0];
                    txtToRender2 += st1[1];
                    txtToRender3 += st1[2];
                    i1 += 1;
                    if (i1 > 30)
                        break;
                }
                if (i1 > 1)
                    i1 -= 1;
                if (txtToRender1 == "")
                    txtToRender1 = Language.NoSelectedShips;

                // When drawn directly, the list sits at the left edge of the info area instead of
                // above the button.
                if (IsDirect)
                {
                    baseX = 5;
                    baseY = Game.Instance.BaseInfoY;
                }

                // The three column widths are added up to size the backdrop.
                int combinedWidth = R.MeasureText(txtToRender1, FontType.MediumInfo).Width + R.MeasureText(txtToRender2, FontType.MediumInfo).Width + R.MeasureText(txtToRender3, FontType.MediumInfo).Width;
                R.DrawLineVertical(baseX + combinedWidth / 2, baseY - 16 - R.MeasureText(txtToRender1, FontType.MediumInfo).Height, baseY, combinedWidth / 2 + 4, Configuration.ColorSelectedBG, false);
                R.DrawTextBordered(Language.SelectedShips,
                    baseX, baseY - 16 - R.MeasureText(txtToRender1, FontType.MediumInfo).Height, 10000, 10000, Configuration.ColorWhite, Configuration.ColorRoyalBlue,
                    FontType.MediumInfo, false);
                R.DrawTextBordered(txtToRender1,
                    baseX, baseY - R.MeasureText(txtToRender1, FontType.MediumInfo).Height, 10000, 10000, Configuration.ColorWhite, Configuration.ColorDarkSlateGray,
                    FontType.MediumInfo, false);
                // Each column starts where the widest line of the previous column ends.
                R.DrawTextBordered(txtToRender2,
                    baseX + R.MeasureText(txtToRender1, FontType.MediumInfo).Width, baseY - R.MeasureText(txtToRender1, FontType.MediumInfo).Height, 10000, 10000, Configuration.ColorWhite, Configuration.ColorDarkSlateGray,
                    FontType.MediumInfo, false);
                R.DrawTextBordered(txtToRender3,
                    baseX + R.MeasureText(txtToRender1, FontType.MediumInfo).Width + R.MeasureText(txtToRender2, FontType.MediumInfo).Width, baseY - R.MeasureText(txtToRender1, FontType.MediumInfo).Height, 10000, 10000, Configuration.ColorWhite, Configuration.ColorDarkSlateGray,
                    FontType.MediumInfo, false);
                break;
            case GameButtonType.ConstructorQueue:
                if (!(Tag is ForegroundObject))
                    break;
                ForegroundObject fac = (ForegroundObject)Tag;
                string txtToRender5 = "";
                int i3 = 0;
                bool canAdjust = true;
                if (fac.BuyQueue != null)
                {
                    foreach (BuyQueueItem bqi in fac.BuyQueue)
                    {
                        if (txtToRender5 != "")
                            txtToRender5 += Environment.NewLine;
                        // Only the first queue entry shows built/scheduled; the others show just
                        // the scheduled count.
                        txtToRender5 = txtToRender5 +
                            DatabaseContent.FgPrototypes[bqi.TypeToBuild].UnitData.ShortName +
                            "     (" + (canAdjust ? bqi.NumberBuilt + "/" + bqi.NumberScheduled : bqi.NumberScheduled.ToString()) + ")";
                        canAdjust = false;
                        i3 += 1;
                    }
                }
                if (i3 == 0)
                {
                    txtToRender5 = Language.EmptyQ;
                    // An empty queue still counts as one line when placing the text.
                    i3 = 1;
                }

                baseY = Game.Instance.BaseInfoY;
                R.DrawTextBordered(fac.UnitData.TypeName + Language.DockBuildQ,
                    this.bounds.X, baseY - (32 + (i3 * 16)), 10000, 10000, Configuration.ColorWhite, Configuration.ColorDarkMagenta,
                    FontType.MediumInfo, false);
                R.DrawTextBordered(txtToRender5,
                    this.bounds.X, baseY - (16 + (i3 * 16)), 10000, 10000, Configuration.ColorWhite, Configuration.ColorDarkSlateGray,
                    FontType.MediumInfo, false);
                break;
            case GameButtonType.PauseAll:
                Player playah = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                R.DrawTextBordered(playah.PauseAllConstructors ? Language.IsPauseAll : Language.IsNotPauseAll,
                   this.bounds.X, baseY - 16, 10000, 10000, Configuration.ColorWhite,
                    Configuration.ColorDarkMagenta, FontType.MediumInfo, false);
                break;
            case GameButtonType.MoveStyle:
                Player playah1 = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                // Both branches lift the text by 4 lines, 64 pixels above baseY.
                R.DrawTextBordered(playah1.IsShipMovementGrouped ? Language.GroupMoveStyle : Language.LoneMoveStyle,
                   this.bounds.X, baseY - 16*(playah1.IsShipMovementGrouped ? 4 : 4), 10000, 10000, Configuration.ColorWhite,
                    Configuration.ColorDarkMagenta, FontType.MediumInfo, false);
                break;
            case GameButtonType.ShipColony:
                {
                    Player p = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                    // Each ship-list button shows the same hover layout for its own list.
                    ShowHoverForShipList(p.ColonyShips, Language.ShipColony, R, baseX, baseY, false);
                    break;
                }
            case GameButtonType.ShipCommand:
                {
                    Player p = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                    ShowHoverForShipList(p.CommandShipsIdle, Language.ShipCommand, R, baseX, baseY, false);
                    break;
                }
            case GameButtonType.ShipEngineer:
                {
                    Player p = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                    ShowHoverForShipList(p.Engineers, Language.ShipEngineer, R, baseX, baseY, false);
                    break;
                }
            case GameButtonType.ShipMobileBuilder:
                {
                    Player p = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                    ShowHoverForShipList(p.MobileBuilders, Language.ShipMobileBuilder, R, baseX, baseY, false);
                    break;
                }
            case GameButtonType.ShipScience:
                {
                    Player p = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                    ShowHoverForShipList(p.ScienceLabs, Language.ShipScience, R, baseX, baseY, false);
                    break;
                }
            case GameButtonType.ShipSpaceDock:
                {
                    Player p = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                    ShowHoverForShipList(p.SpaceDocks, Language.ShipSpaceDock, R, baseX, baseY, false);
                    break;
                }
            case GameButtonType.Reactors:
                {
                    Player p = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                    ShowHoverForShipList(p.Reactors, Language.Reactors, R, baseX, baseY, false);
                    break;
                }
            case GameButtonType.LowPower:
                {
                    Player p = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                    ShowHoverForShipList(p.LowPower, Language.LowPower, R, baseX, baseY, true);
                    break;
                }
            case GameButtonType.ShipManufactory:
                {
                    Player p = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                    ShowHoverForShipList(p.Manufactories, Language.ShipManufactory, R, baseX, baseY, false);
                    break;
                }
            case GameButtonType.ShipScouts:
                {
                    Player p = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                    ShowHoverForShipList(p.ScoutsAndMissiles, Language.ShipScouts, R, baseX, baseY, false);
                    break;
                }
            case GameButtonType.AttackedCommandStation:
                {
                    Player p = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                    p.CommandShipsAttacked.Sort(delegate (ForegroundObject s1, ForegroundObject s2)
                    {
                        if (s2.CurrentPlanet == null || s1.CurrentPlanet == null)
                            return 0;
                        int comp = s2.CurrentPlanet.Name.CompareTo(s1.CurrentPlanet.Name);
                        return comp;
                    });
                    int attackedIndex = 1;
                    string attackedText = "";
                    foreach (ForegroundObject fg in p.CommandShipsAttacked)
                    {
                        if (fg.CurrentPlanet != null && fg.CurrentPlanet.DoesAnotherTeamHaveDangerousShipHere(fg.PlayerNumber))
                        {
                            if (attackedText != "")
                                attackedText += Environment.NewLine;
                            attackedText += ("#" + attackedIndex + ":     " + (fg.CurrentPlanet == null ? "???" : fg.CurrentPlanet.Name + " (" + fg.CurrentPlanet.GetDangerousEnemyShipCount(fg.PlayerNumber) + Language.AttackedCommandStation2));
                            attackedIndex += 1;
                            // At most 15 attacked stations are listed.
                            if (attackedIndex > 15)
                                break;
                        }
                    }
                    if (attackedIndex > 1)
                        attackedIndex -= 1;
                    if (attackedText == "")
                        attackedText = Language.NoneYet;

                    R.DrawTextBordered(Language.AttackedCommandStation1,
                        this.bounds.X, baseY - (32 + (attackedIndex * 16)), 10000, 10000, Configuration.ColorWhite, Configuration.ColorDarkMagenta,
                        FontType.MediumInfo, false);
                    R.DrawTextBordered(attackedText,
                        this.bounds.X, baseY - (16 + (attackedIndex * 16)), 10000, 10000, Configuration.ColorWhite, Configuration.ColorDarkSlateGray,
                        FontType.MediumInfo, false);
                    break;
                }
            }
        }
        /// <summary>
        /// Draws the unit tooltip upward from BaseInfoY - 10 and returns its top Y. During ship
        /// placement only the name and "tmp" lines are drawn.
        /// </summary>
        public int DrawBuyTypeText(ForegroundUnitType shopUnitType, Direct3DRenderer R, List<ForegroundObject> Selected, bool HighlightBackColorRed, bool IsShipPlacement, int TemplateIndex)
        {
            // Lines added here are marked tmp and are removed again before returning.
            List<TextLine> textLines = shopUnitType.GetTextLines(R, false);
            // width starts at 550, so the backdrop is never narrower than that.
            int X = 31, totalHeight = 0, width = 550;

            if(shopUnitType.CanAutoPlaceAtPlanet)
            {
                textLines.Add(new TextLine("tmp", Language.CtrlClickBuild1+ shopUnitType.TypeName + Language.CtrlClickBuild2, FontType.MediumTooltip, Configuration.ColorWhite, Configuration.ColorDarkBlue, R));
            }
            ModularShipTemplate template;
            if (TemplateIndex != -1)
            {
                if (shopUnitType.ModularShipTemplates != null && TemplateIndex < shopUnitType.ModularShipTemplates.Length)
                {
                    template = shopUnitType.ModularShipTemplates[TemplateIndex];
                    textLines.Add(new TextLine("tmp", Language.ModularShipTemplate + ": " + template.DisplayName + Environment.NewLine + template.Description, 
                        FontType.MediumTooltip, Configuration.ColorWhite, Configuration.ColorDarkBlue, R));
                }
            }
            // A placement failure reason is added only in placement mode, and only when a reason
            // is set.
            if (IsShipPlacement && Game.Instance.LastShipPlacementModeRed && Game.Instance.LastShipPlacementModeRedReason != "")
            {
                textLines.Add(new TextLine("tmp", Language.CannotPlace + Game.Instance.LastShipPlacementModeRedReason, FontType.MediumTooltip, Configuration.ColorWhite, Configuration.ColorDarkRed, R));
            }
            switch (shopUnitType.Type)
            {
                case ForegroundObjectType.EnergyReactor:
                case ForegroundObjectType.EnergyReactorII:
                case ForegroundObjectType.EnergyReactorIII:
                    int cntPrev = 0;
                    int newEnergy = shopUnitType.EnergyProduction;
                    // Counts the local player's reactors of the same type on the viewed planet.
                    Player playah = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                    foreach (ForegroundObject fg in playah.EnergyProducers)
                    {
                        if (fg.Type == shopUnitType.Type && fg.CurrentPlanet == Game.Instance.CurrentPlanet)
                        {
                            cntPrev += 1;
                        }
                    }
                    switch(shopUnitType.Type)
                    {
                        case ForegroundObjectType.EnergyReactor:
                            for(int i = 0; i < cntPrev; i++)
                            {
                                // Each reactor of this type already on the planet reduces the new
                                // reactor's output to 80%, 60% or 20% of the previous value, down
                                // to a floor of one tenth. Example: 1000 with 2 mark-I reactors
                                // gives 800 and then 640.
                                newEnergy = ((newEnergy * 8) / OmniColumns);
                            }
                            break;
                        case ForegroundObjectType.EnergyReactorII:
                            for (int i = 0; i < cntPrev; i++)
                            {
                                newEnergy = ((newEnergy * 6) / OmniColumns);
                            }
                            break;
                        case ForegroundObjectType.EnergyReactorIII:
                            for (int i = 0; i < cntPrev; i++)
                            {
                                newEnergy = ((newEnergy * 2) / OmniColumns);
                            }
                            break;
                    }

                    // The output never drops below one tenth of the rated value. Example: rated
                    // 1000 with three mark-III reactors gives 200, 40 and then 8, which is raised
                    // to 100.
                    if(newEnergy < (shopUnitType.EnergyProduction / OmniColumns))
                        newEnergy = (shopUnitType.EnergyProduction / OmniColumns);

                    // The warning appears only when the reduced output is below the rated output.
                    if(newEnergy < shopUnitType.EnergyProduction)
                    {
                        textLines.Add(new TextLine("tmp", Language.LowEfficiencyA1 + newEnergy.ToString("#,##0") + Language.LowEfficiencyA2, FontType.MediumTooltip, Configuration.ColorSalmon, Configuration.ColorMaroon, R));
                    }
                    break;
            }
            foreach (TextLine tl in textLines)
            {
                // tmp lines are always sized, the Nm line gets the ship count text, and in
                // placement mode all other lines are left out of the size.
                switch (tl.Descriptor)
                {
                    case "tmp":
                        break;
                    case "Nm":
                        {
                            if (IsEnabled)
                            {
                                int ships;
                                // Some builders show the local player's own cap usage instead of
                                // the simulated count.
                                if (Selected != null && Selected.Count > 0 && Selected[0].UnitData.NeedToDisplayLocalPlayerShipCapOnBuyUI)
                                    ships = shopUnitType.ShipCapUsedByLocalPlayer_NonSimOnly;
                                else
                                    ships = shopUnitType.ShipCapUsed;
                                // Example: 4 ships in use against a cap of 10 shows both numbers
                                // joined by the in-service text.
                                tl.AddedText = "                    (" + (shopUnitType.UsesShipCap ? ships + Language.ShipsInService1 + shopUnitType.EffectiveShipCap : ships.ToString()) + Language.ShipsInService2;
                            }
                            else
                            {
                                // Disabled entries show "locked" unless the whole menu is
                                // disabled.
                                tl.AddedText = AreAllDisabled ? "" : Language.Locked;
                            }
                        }
                        break;
                    default:
                        if (IsShipPlacement)
                            continue;
                        break;
                }

                //if we made it here
                totalHeight += tl.TextSize.Height;
                if (tl.TextSize.Width > width)
                    width = tl.TextSize.Width;
            }
            int toY = Game.Instance.BaseInfoY - OmniColumns;
            toY -= totalHeight;
            int loopY = toY;

            R.DrawLineVertical(X + width / 2, toY - 2, loopY + totalHeight + 4, (width + 4) / 2, HighlightBackColorRed ? Configuration.ColorShipHighlightBG : (IsShipPlacement ? Configuration.ColorShipPlacementBG : Configuration.ColorA180Gray40), false);
            foreach (TextLine tl in textLines)
            {
                // In placement mode only the Nm and tmp lines are drawn, matching the sizing loop.
                if (!IsShipPlacement 
                    || (tl.Descriptor == "Nm" || tl.Descriptor == "tmp"))
                {
                    tl.Render(R, X, loopY, Selected);
                    loopY += tl.TextSize.Height;
                }
            }
            // The temporary lines are removed from the end of the list, in case GetTextLines
            // returns a shared list that would otherwise grow with each call.
            while (textLines[textLines.Count - 1].Descriptor == "tmp")
            {
                textLines.RemoveAt(textLines.Count - 1);
            }
            // Callers stack their own lines above this Y.
            return toY;
        }
        /// <summary>
        /// Pairs a unit type with its list text, so the dropdown can sort by text and still pass
        /// the type to each entry.
        /// </summary>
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
    }
}
