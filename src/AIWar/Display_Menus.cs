/*
 * Measures grid-table cells and builds the context menu for placing saved construction templates.
 * A cell works out its pixel size once, in its constructor: text is wrapped to the column's
 * maximum width, and an image uses its own size. When the menu is shown, it checks the distinct
 * unit types of each template against the first selected unit's buy categories and its player's
 * unlocked techs. Templates that fail a check get a line that does nothing, with the reason shown.
 * Other templates get a line whose left click starts ship placement with that template. Snap
 * checking is switched on while the menu is open and off again when it hides.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

namespace AIWar {
    /// <summary>
    /// Size is computed only in the constructors, so changing Text, IsBold or Image afterwards
    /// leaves Size stale.
    /// </summary>
    public class GridTableCell {
        public string Text;
        public bool IsBold;
        public GridTable Table;
        public Image Image;
        public Color BackgroundColor = Color.Transparent;
        public Color ForegoundColor = Color.White;
        public Size Size;
        public int Column;
        /// <summary>
        /// Text wrap width used for measuring when the table has no maximum recorded for this
        /// column.
        /// </summary>
        public int EffectiveWidth = 300;
        public GridTableCell(int Column, string Text, GridTable Table, bool IsBold) {
            this.Column = Column;
            this.Table = Table;
            this.Text = Text;
            this.IsBold = IsBold;
            Graphics g = Configuration.GetGeneralGraphics();
            // A per-column maximum from the table replaces the 300 default, so long text wraps to
            // the column's width.
            if (this.Table.ColumnMaxSizes.ContainsKey(Column)) {
                this.EffectiveWidth = this.Table.ColumnMaxSizes[Column];
            }
            // Passing a width makes MeasureString wrap, so height grows with the number of lines.
            // IsBold must be set before this line because it picks the font.
            SizeF SF = g.MeasureString(this.Text, this.GetFont(), this.EffectiveWidth, StringFormat.GenericDefault);
            // Each dimension is rounded up, then padded by 2 pixels. For example, a measured 57.3
            // x 14.1 becomes 60 x 17.
            Size = new Size((int)Math.Ceiling(SF.Width) + 2, (int)Math.Ceiling(SF.Height) + 2);
        }
        /// <summary>
        /// Image cells skip text measurement. Their size is the image's plus 2 pixels each way, so
        /// Image must not be null.
        /// </summary>
        public GridTableCell(int Column, Image Image, GridTable Table) {
            this.Column = Column;
            this.Table = Table;
            this.Image = Image;
            Size = new Size(Image.Size.Width + 2, Image.Size.Height + 2);
        }
        /// <summary>
        /// Fonts come from the owning table, so Table must be set before this is called.
        /// </summary>
        public Font GetFont() {
            if (IsBold) {
                return Table.FontBold;
            } else {
                return Table.FontNormal;
            }
        }
    }
    public class BuildFromConstructionTemplateMenuDisplay : FloatingInGameDisplay {
        public static BuildFromConstructionTemplateMenuDisplay Instance;

        /// <summary>
        /// Private, so the only instance is the one Initialize creates.
        /// </summary>
        private BuildFromConstructionTemplateMenuDisplay()
            : base(Language.Current.GetValue("ContextMenu_BuildFromConstructionTemplate"), 200, 200) {
        }

        /// <summary>
        /// Must run before Instance is used, for example by other menus switching to it. It
        /// registers the one instance in both display lists.
        /// </summary>
        public static void Initialize() {
            Instance = new BuildFromConstructionTemplateMenuDisplay();
            AllDisplays.Add(Instance);
            ContextMenuDisplays.Add(Instance);
        }

        protected override void OnShow_Subclass() {
            // Snap checking stays on only while this menu is visible; OnHide_Subclass turns it
            // back off.
            ContextMenuWindow.Instance.ShouldCheckForSnap = true;
            ContextMenuWindow.Instance.ShouldCheckForSnapIfShiftKeyHeld = true;
            // Without a selection there is no builder, so the menu hides instead of showing empty
            // entries.
            if (Game.Instance.selectedObjs == null || Game.Instance.selectedObjs.Count <= 0) {
                FloatingInGameDisplay.HideDisplay(this);
                return;
            }
            // Only the first selected object is treated as the builder, even when several are
            // selected.
            ForegroundObject Builder = Game.Instance.selectedObjs[0];
            // A builder with no buy categories or no owning player can build nothing, so no
            // template lines would make sense.
            if (Builder.UnitData.BuyCategories == null || Builder.UnitData.BuyCategories.Length == 0 || Builder.Player == null) {
                FloatingInGameDisplay.HideDisplay(this);
                return;
            }
            List<Buy> Buys = new List<Buy>();
            foreach (BuyCategory Category in Builder.UnitData.BuyCategories) {
                Buys.Add(DatabaseContent.BuyCategories[Category]);
            }

            List<ForegroundObjectType> Types = new List<ForegroundObjectType>();
            // Loops by index so each clickable line can capture the template's position in the
            // list.
            for (int i = 0; i < Game.Instance.GameSettings.ConstructionTemplates.Count; i++) {
                ConstructionTemplate Template = Game.Instance.GameSettings.ConstructionTemplates[i];
                if (Template != null && Template.UnitPlacements.Count > 0) {
                    bool BuilderCanBuildAll = true;
                    bool TechPrereqsMetForAll = true;
                    // Types is reused across templates, so it is cleared here. Duplicates are
                    // skipped so a type placed many times is checked only once.
                    Types.Clear();
                    foreach (RefPair<ZenmevelPoint, ForegroundObjectType> Pair in Template.UnitPlacements) {
                        if (!Types.Contains(Pair.RightItem)) {
                            Types.Add(Pair.RightItem);
                        }
                    }
                    foreach (ForegroundObjectType Type in Types) {
                        ForegroundUnitType UnitType = Builder.Player.UnitTypes[Type];
                        if (TechPrereqsMetForAll) {
                            if (UnitType.Prerequisite != TechType.None) {
                                // A prerequisite counts as met only if it is present in
                                // UnlockedTechTypes and its value is true.
                                if (!Builder.Player.UnlockedTechTypes.ContainsKey(UnitType.Prerequisite) || !Builder.Player.UnlockedTechTypes[UnitType.Prerequisite]) {
                                    TechPrereqsMetForAll = false;
                                }
                            }
                        }
                        if (BuilderCanBuildAll) {
                            bool BuilderCanBuildSpecific = false;
                            // A type is buildable if any one of the builder's Buy lists contains
                            // it.
                            foreach (Buy Buy in Buys) {
                                if (Buy.SubTypes.Contains(Type)) {
                                    BuilderCanBuildSpecific = true;
                                    break;
                                }
                            }
                            if (!BuilderCanBuildSpecific) {
                                BuilderCanBuildAll = false;
                            }
                        }
                        // Once both flags are false, no later type can change the label, so the
                        // rest are skipped.
                        if (!BuilderCanBuildAll && !TechPrereqsMetForAll) {
                            break;
                        }
                    }
                    string SharedString = Language.Current.GetValue("ContextMenu_Template") + " " + Template.Title;
                    if (!BuilderCanBuildAll) {
                        SharedString += " (" + Language.Current.GetValue("ContextMenu_WrongBuilder") + ")";
                    }
                    if (!TechPrereqsMetForAll) {
                        SharedString += " (" + Language.Current.GetValue("ContextMenu_LackingTech") + ")";
                    }
                    // Failing templates stay listed with their reasons, but clicking them has no
                    // effect.
                    if (!BuilderCanBuildAll || !TechPrereqsMetForAll) {
                        AddTextLine(SharedString, false, delegate(MouseButtons Buttons) {
                            return null;
                        });
                    } else {
                        // Copies the loop variable so each delegate keeps its own template index
                        // rather than the final value of i.
                        int IndexForDelegate = i;
                        AddTextLine(SharedString, false, delegate(MouseButtons Buttons) {
                            // The index is checked against the current count because the template
                            // list may shrink between showing the menu and the click. Only a left
                            // click acts.
                            if (Buttons == MouseButtons.Left && IndexForDelegate < Game.Instance.GameSettings.ConstructionTemplates.Count) {
                                Game.Instance.ShipPlacementConstructionTemplate = Game.Instance.GameSettings.ConstructionTemplates[IndexForDelegate];
                                Game.Instance.InputMode = InputMode.ShipPlacement;
                            }
                            return null;
                        });
                    }
                }
            }
            // A leading asterisk marks snapping as on. This handler returns the new label so the
            // line can redraw after a toggle, while the other handlers return null.
            AddTextLine((ContextMenuWindow.Instance.SnapToSignificantObject ? "*" : "") + Language.Current.GetValue("ContextMenu_SnapToSignificantObject"), false, delegate(MouseButtons Buttons) {
                if (Buttons == MouseButtons.Left) {
                    ContextMenuWindow.Instance.SnapToSignificantObject = !ContextMenuWindow.Instance.SnapToSignificantObject;
                }
                return (ContextMenuWindow.Instance.SnapToSignificantObject ? "*" : "") + Language.Current.GetValue("ContextMenu_SnapToSignificantObject");
            });
            AddTextLine(Language.Current.GetValue("ContextMenu_DeleteConstructionTemplate") + " >", false, delegate(MouseButtons Buttons) {
                if (Buttons == MouseButtons.Left) {
                    SwitchToDisplay(DeleteConstructionTemplateMenuDisplay.Instance);
                }
                return null;
            });
            AddTextLine(Language.Current.GetValue("ContextMenu_Back"), false, delegate(MouseButtons Buttons) {
                if (Buttons == MouseButtons.Left) {
                    SwitchToDisplay(ContextMenuWindow.Instance);
                }
                return null;
            });
        }

        protected override void OnHide_Subclass() {
            ContextMenuWindow.Instance.ShouldCheckForSnap = false;
            // If Shift is still held, shift-based snapping stays enabled after the menu closes.
            if (!Game.Instance.ActiveKeyBinds[(int)KeyBind.Shift]) {
                ContextMenuWindow.Instance.ShouldCheckForSnapIfShiftKeyHeld = false;
            }
        }
    }
}
