/*
 * Implements the small icon buttons of the game interface. Each instance's Type selects its image,
 * tooltip, click action and per-frame state. The constructor sizes the bounds, runs InitializeType
 * to load the type's data and loads the shared panel images on first use. HasMouseOver sets the
 * hover flag that Render reads, and Render recomputes IsEnabled, moves the buttons that sit beside
 * the minimap, and draws the panel, image, labels, badges and tooltip. A click goes from IsClicked
 * to DoTypeClicked, which changes game state, asks for confirmation before sending a game command,
 * or fills Game.Instance.PopupListbox with GameListboxItem entries that carry this button so they
 * can update its PopupText. Because Render sets IsEnabled and the moved bounds, a click is tested
 * against the state left by the last drawn frame.
 */
using System;
using System.Drawing;
using System.IO;
using System.Collections.Generic;

namespace AIWar
{
    /// <summary>
    /// One small clickable button in the game UI; its Type fixes image, popup text, click action
    /// and per-frame state, and several types register themselves in a static slot on Game so other
    /// code can reach them.
    /// </summary>
    public class GameSmallButton : IGameButton
    {
        /// <summary>
        /// Hit area of the button. Render rewrites its X and Y every frame for the buttons placed
        /// beside the minimap, so the values set in the constructor hold only for the other types.
        /// </summary>
        ZenmevelRectangle bounds;
        public ZenmevelRectangle Bounds { get { return bounds; } }
        /// <summary>
        /// Set once in the constructor from the starting position; Render's moves of bounds do not
        /// update it.
        /// </summary>
        public ZenmevelPoint BoundsCenter;
        /// <summary>
        /// The image is drawn this many pixels above and to the left of bounds, so it can overhang
        /// the hit area: 4 for Normal, 8 for Half.
        /// </summary>
        public ZenmevelPoint DrawTopOffset;
        /// <summary>
        /// Chooses which shared panel images Render draws behind the button. InitializeType resets
        /// it to None before the type's case runs.
        /// </summary>
        public ButtonPanel PanelDisplay;
        /// <summary>
        /// Played by DoTypeClicked after the action; an empty string means no click sound.
        /// </summary>
        private string ClickSound = "";
        public string CenterText = "";
        /// <summary>
        /// A null Image makes the button invisible, and IsVisible, IsClicked and HasMouseOver all
        /// key off it.
        /// </summary>
        private GameImage Image;
        /// <summary>
        /// Only the two message types load this flashing image, and Render uses it only while
        /// IsFlashing is set.
        /// </summary>
        private GameImage ImageAlt;
        /// <summary>
        /// Set by HasMouseOver and ClearMouseOver and read by Render to decide whether to draw the
        /// tooltip.
        /// </summary>
        public bool hasMouseOver;
        /// <summary>
        /// Only Render sets this, and only for the message types, from the local player's
        /// new-message flag.
        /// </summary>
        private bool IsFlashing;
        /// <summary>
        /// Any type that InitializeType gives no image, such as one with no case there, is hidden
        /// and ignores both hover and clicks.
        /// </summary>
        public bool IsVisible { get { return this.Image != null; } }
        /// <summary>
        /// Tint for the image when IsEnabled is false, in place of white.
        /// </summary>
        private static int GrayedOutButton = Configuration.Color80Gray;
        /// <summary>
        /// Render overwrites this every frame for most types. For those types a value set from
        /// outside lasts only until the next Render; the message types and Unused1 never set it
        /// there.
        /// </summary>
        public bool IsEnabled = true; //this is really to see whether the button can be clicked or it gets grayed out
        /// <summary>
        /// An empty string means no tooltip is drawn. Listbox items for the galaxy display, filter
        /// and minimap lists rewrite it through RelatedObject2, and TotalsGalaxy rebuilds it on
        /// each hover.
        /// </summary>
        public string PopupText;
        /// <summary>
        /// Measured in the MediumInfo font and used to place the tooltip and size its background.
        /// InitializeType and the TotalsGalaxy hover measure it again after setting PopupText.
        /// </summary>
        public ZenmevelSize PopupTextSize;
        /// <summary>
        /// Offset of the centre label from the image's top-left corner, not from bounds. It is only
        /// computed when CenterText is not empty.
        /// </summary>
        public ZenmevelPoint CenterTextPoint;
        private List<ForegroundObject> selectedObjs = new List<ForegroundObject>();
        /// <summary>
        /// Shared by all buttons. They are loaded on the first construction that finds them null
        /// and reused afterwards.
        /// </summary>
        private static GameImage panelTop = null, panelCenter = null, panelBottom = null;
        /// <summary>
        /// Alpha 180 dark gray drawn behind tooltip text so it reads over the map.
        /// </summary>
        private static int PopupBGColor = System.Drawing.Color.FromArgb(180, 80, 80, 80).ToArgb();
        /// <summary>
        /// Fixed at construction; the switches in InitializeType, DoTypeClicked, Render and
        /// RenderTypeMouseOver all branch on it.
        /// </summary>
        private GameSmallButtonType Type;
        private GameSmallButtonSize Size;

        /// <summary>
        /// Steps run in order: size the hit area, store Type, run InitializeType with R for text
        /// measuring, then load the shared panel images. A size other than Normal or Half leaves
        /// bounds, BoundsCenter and DrawTopOffset unset.
        /// </summary>
        public GameSmallButton(int X, int Y, GameSmallButtonType Type, Direct3DRenderer R, GameSmallButtonSize Size)
        {
            this.Size = Size;
            switch (this.Size)
            {
                case GameSmallButtonSize.Normal:
                    // A 23x23 hit area whose centre is rounded up to +12. The Half size below uses
                    // 14x14 with its centre at +7.
                    this.bounds = ZenmevelRectangle.Create(X, Y, 23, 23);
                    this.BoundsCenter = ZenmevelPoint.Create(X + 12, Y + 12);
                    this.DrawTopOffset = ZenmevelPoint.Create(4, 4);
                    break;
                case GameSmallButtonSize.Half:
                    this.bounds = ZenmevelRectangle.Create(X, Y, 14, 14);
                    this.BoundsCenter = ZenmevelPoint.Create(X + 7, Y + 7);
                    this.DrawTopOffset = ZenmevelPoint.Create(8, 8);
                    break;
            }

            this.Type = Type;
            // InitializeType also stores this button in a static slot on Game for many types, so
            // building a second button of the same type replaces the earlier one in that slot.
            InitializeType(R);

            // Each image is fetched only while its static is null, so only the first button pays
            // for the lookup.
            if (panelTop == null)
            {
                panelTop = Game.Instance.GetGameImage("ButtonSmallPanelTop");
            }
            if (panelCenter == null)
            {
                panelCenter = Game.Instance.GetGameImage("ButtonSmallPanelCenter");
            }
            if (panelBottom == null)
            {
                panelBottom = Game.Instance.GetGameImage("ButtonSmallPanelBottom");
            }
        }
        /// <summary>
        /// Resets Image, PanelDisplay and CenterText before the type's case runs, so it can be run
        /// again to refresh a button. PopupText, ImageAlt and ClickSound are not reset here, so a
        /// re-run keeps any earlier value that the case does not assign.
        /// </summary>
        public void InitializeType(Direct3DRenderer R)
        {
            this.Image = null;
            this.PanelDisplay = ButtonPanel.None;
            this.CenterText = "";
            switch (this.Type)
            {
                // The four zoom buttons share one image and have an empty PopupText, so they never
                // show a tooltip; each registers in its own Game slot.
                case GameSmallButtonType.Zoom0:
                    this.Image = Game.Instance.GetGameImage("MapButton"); this.PopupText = ""; Game.zoom0 = this; this.ClickSound = "TabChange";
                    break;
                case GameSmallButtonType.Zoom1:
                    this.Image = Game.Instance.GetGameImage("MapButton"); this.PopupText = ""; Game.zoom1 = this; this.ClickSound = "TabChange";
                    break;
                case GameSmallButtonType.Zoom2:
                    this.Image = Game.Instance.GetGameImage("MapButton"); this.PopupText = ""; Game.zoom2 = this; this.ClickSound = "TabChange";
                    break;
                case GameSmallButtonType.Zoom3:
                    this.Image = Game.Instance.GetGameImage("MapButton"); this.PopupText = ""; Game.zoom3 = this; this.ClickSound = "TabChange";
                    break;
                // Priority buttons draw a short CenterText label over a blank image. Priority0
                // takes the top panel cap and Priority1 to Priority9 take centre panels.
                case GameSmallButtonType.Priority0:
                    this.PanelDisplay = ButtonPanel.Top;
                    this.CenterText = Language.BPriority0;
                    this.Image = Game.Instance.GetGameImage("ButtonGalaxyBlank");
                    this.PopupText = Language.DPriority0;
                    Game.priority0 = this;
                    this.ClickSound = "TabChange";
                    break;
                case GameSmallButtonType.Priority1:
                    this.PanelDisplay = ButtonPanel.Center;
                    this.CenterText = Language.BPriority1;
                    this.Image = Game.Instance.GetGameImage("ButtonGalaxyBlank");
                    this.PopupText = Language.DPriority1;
                    Game.priority1 = this;
                    this.ClickSound = "TabChange";
                    break;
                case GameSmallButtonType.Priority2:
                    this.PanelDisplay = ButtonPanel.Center;
                    this.CenterText = Language.BPriority2;
                    this.Image = Game.Instance.GetGameImage("ButtonGalaxyBlank");
                    this.PopupText = Language.DPriority2;
                    Game.priority2 = this;
                    this.ClickSound = "TabChange";
                    break;
                case GameSmallButtonType.Priority3:
                    this.PanelDisplay = ButtonPanel.Center;
                    this.CenterText = Language.BPriority3;
                    this.Image = Game.Instance.GetGameImage("ButtonGalaxyBlank");
                    this.PopupText = Language.DPriority3;
                    Game.priority3 = this;
                    this.ClickSound = "TabChange";
                    break;
                case GameSmallButtonType.Priority4:
                    this.PanelDisplay = ButtonPanel.Center;
                    this.CenterText = Language.BPriority4;
                    this.Image = Game.Instance.GetGameImage("ButtonGalaxyBlank");
                    this.PopupText = Language.DPriority4;
                    Game.priority4 = this;
                    this.ClickSound = "TabChange";
                    break;
                case GameSmallButtonType.Priority5:
                    this.PanelDisplay = ButtonPanel.Center;
                    this.CenterText = Language.BPriority5;
                    this.Image = Game.Instance.GetGameImage("ButtonGalaxyBlank");
                    this.PopupText = Language.DPriority5;
                    Game.priority5 = this;
                    this.ClickSound = "TabChange";
                    break;
                case GameSmallButtonType.Priority6:
                    this.PanelDisplay = ButtonPanel.Center;
                    this.CenterText = Language.BPriority6;
                    this.Image = Game.Instance.GetGameImage("ButtonGalaxyBlank");
                    this.PopupText = Language.DPriority6;
                    Game.priority6 = this;
                    this.ClickSound = "TabChange";
                    break;
                case GameSmallButtonType.Priority7:
                    this.PanelDisplay = ButtonPanel.Center;
                    this.CenterText = Language.BPriority7;
                    this.Image = Game.Instance.GetGameImage("ButtonGalaxyBlank");
                    this.PopupText = Language.DPriority7;
                    Game.priority7 = this;
                    this.ClickSound = "TabChange";
                    break;
                case GameSmallButtonType.Priority8:
                    this.PanelDisplay = ButtonPanel.Center;
                    this.CenterText = Language.BPriority8;
                    this.Image = Game.Instance.GetGameImage("ButtonGalaxyBlank");
                    this.PopupText = Language.DPriority8;
                    Game.priority8 = this;
                    this.ClickSound = "TabChange";
                    break;
                case GameSmallButtonType.Priority9:
                    this.PanelDisplay = ButtonPanel.Center;
                    this.CenterText = Language.BPriority9;
                    this.Image = Game.Instance.GetGameImage("ButtonGalaxyBlank");
                    this.PopupText = Language.DPriority9;
                    Game.priority9 = this;
                    this.ClickSound = "TabChange";
                    break;
                // The galaxy-view flare button gets a centre panel; the planet-view Flare below
                // has no panel and is moved beside the minimap by Render.
                case GameSmallButtonType.FlareGalaxy:
                    this.PanelDisplay = ButtonPanel.Center;
                    this.Image = Game.Instance.GetGameImage("ButtonFlareGalaxy");
                    this.PopupText = Language.DFlareGalMap;
                    Game.flareGalaxy = this;
                    this.ClickSound = "TabChange";
                    break;
                case GameSmallButtonType.Flare:
                    this.Image = Game.Instance.GetGameImage("ButtonFlare");
                    this.PopupText = Language.DFlarePlanet;
                    Game.flare = this;
                    this.ClickSound = "TabChange";
                    break;
                // The galaxy-view message button takes the bottom panel cap. Both message types
                // load a flashing image for new messages.
                case GameSmallButtonType.MessageGalaxy:
                    this.PanelDisplay = ButtonPanel.Bottom;
                    this.Image = Game.Instance.GetGameImage("ButtonMessageGalaxy");
                    this.ImageAlt = Game.Instance.GetGameImage("ButtonMessageGalaxyFlash");
                    this.PopupText = Language.DChatMessage;
                    Game.messageGalaxy = this;
                    this.ClickSound = "TabChange";
                    break;
                case GameSmallButtonType.Message:
                    this.Image = Game.Instance.GetGameImage("ButtonMessage");
                    this.ImageAlt = Game.Instance.GetGameImage("ButtonMessageFlash");
                    this.PopupText = Language.DChatMessage;
                    Game.message = this;
                    this.ClickSound = "TabChange";
                    break;
                // Image and tooltip follow the combat style at the moment this runs. Render never
                // changes the image, so showing a later style change needs InitializeType to run
                // again.
                case GameSmallButtonType.CombatStyle:
                    if (Game.Instance.Options.CurrentCombatStyle == CombatStyle.FastAndDangerous)
                    {
                        this.Image = Game.Instance.GetGameImage("ButtonCombatDangerous");
                        this.PopupText = Language.DCombatDangerous;
                    }
                    else
                    {
                        this.Image = Game.Instance.GetGameImage("ButtonCombatNormal");
                        this.PopupText = Language.DCombatNormal;
                    }
                    Game.combat = this;
                    this.ClickSound = "TabChange";
                    break;
                case GameSmallButtonType.DisplayGalaxy:
                    this.PanelDisplay = ButtonPanel.Center;
                    this.Image = Game.Instance.GetGameImage("ButtonDisplayGalaxy");
                    GalaxyDisplayMode galaxyMode = Game.Instance.GalaxyDisplay;
                    // The tooltip names the current mode by looking up the enum name in the
                    // current language table.
                    this.PopupText = Language.DMapModes + Language.CurrentGalaxyDisplay.GetValue(galaxyMode.ToString());
                    this.ClickSound = "TabChange";
                    Game.dispGalaxy = this;
                    break;
                case GameSmallButtonType.FilterGalaxy:
                    this.PanelDisplay = ButtonPanel.Center;
                    this.Image = Game.Instance.GetGameImage("ButtonGalaxyBlank");
                    GalaxyDisplayFilter galaxyFilter = Game.Instance.GalaxyFilter;
                    this.PopupText = Language.DMapFilters + Language.CurrentGalaxyDisplayFilter.GetValue(galaxyFilter.ToString());
                    this.ClickSound = "TabChange";
                    Game.filterGalaxy = this;
                    break;
                case GameSmallButtonType.DisplayMinimap:
                    this.Image = Game.Instance.GetGameImage("ButtonDisplayMinimap");
                    // Reads MiniMapDisplayEffective rather than MiniMapDisplay. Unlike the galaxy
                    // display button, this one registers in no Game slot.
                    MiniMapDisplayMode minimapMode = Game.Instance.MiniMapDisplayEffective;
                    this.PopupText = Language.DMinimapModes + Language.CurrentMinimapDisplay.GetValue(minimapMode.ToString());
                    this.ClickSound = "TabChange";
                    break;
                case GameSmallButtonType.FindGalaxy:
                    this.PanelDisplay = ButtonPanel.Center;
                    this.Image = Game.Instance.GetGameImage("ButtonFindGalaxy");
                    this.PopupText = Language.DFind;
                    this.ClickSound = "TabChange";
                    break;
                case GameSmallButtonType.NotesGalaxy:
                    this.PanelDisplay = ButtonPanel.Center;
                    this.Image = Game.Instance.GetGameImage("ButtonNotesGalaxy");
                    this.PopupText = Language.DNotes;
                    this.ClickSound = "TabChange";
                    Game.notes = this;
                    break;
                case GameSmallButtonType.Map:
                    this.Image = Game.Instance.GetGameImage("MapButton");
                    this.PopupText = Language.DGalMap;
                    this.ClickSound = "TabChange";
                    break;
                case GameSmallButtonType.MinimapPlus:
                    this.Image = Game.Instance.GetGameImage("MiniMapPlus");
                    this.PopupText = Language.DMinimapPlus;
                    this.ClickSound = "TabChange";
                    break;
                case GameSmallButtonType.MinimapMinus:
                    this.Image = Game.Instance.GetGameImage("MiniMapMinus");
                    this.PopupText = Language.DMinimapMinus;
                    this.ClickSound = "TabChange";
                    break;
                // No click sound is assigned, and the tooltip text is built only when the button
                // is hovered.
                case GameSmallButtonType.TotalsGalaxy:
                    this.PanelDisplay = ButtonPanel.Center;
                    this.Image = Game.Instance.GetGameImage("ButtonTotalsGalaxy");
                    this.PopupText = "";
                    break;

            }

            // Only the priority types set CenterText, so only they get a centre label position.
            if (this.CenterText != "")
            {
                // Falls back to a fixed 10x14 size when the game renderer is not yet available, so
                // the centre text position can still be computed during early construction.
                ZenmevelSize textSize = (Game.Instance.renderer == null) ? ZenmevelSize.Create(10, 14) : Game.Instance.renderer.MeasureText(this.CenterText, FontType.SmallBold);
                // Centres the text inside a 32x32 image area, not inside the 23 or 14 pixel
                // bounds; for example a 10x14 label gives an offset of (11, 9) from the image's
                // top-left corner.
                CenterTextPoint = ZenmevelPoint.Create((32 - textSize.Width) / 2, (32 - textSize.Height) / 2);
            }
            // Measured with the passed renderer R whether or not Game.Instance.renderer exists, so
            // R must not be null.
            PopupTextSize = R.MeasureText(PopupText, FontType.MediumInfo);
        }
        /// <summary>
        /// Returns true for any point inside a visible button, even when DoTypeClicked then ignores
        /// the click because the button is disabled or the right click is not handled. The caller
        /// therefore treats the click as taken.
        /// </summary>
        public bool IsClicked(ZenmevelPoint MousePoint, bool IsLeftClick, bool IsPlayerClick)
        {
            if (!IsVisible) return false;
            if (!Bounds.ContainsPoint(MousePoint)) return false;

            DoTypeClicked(IsLeftClick, IsPlayerClick);
            return true;
        }
        /// <summary>
        /// Drops the hover flag without testing the mouse, so Render stops drawing the tooltip.
        /// </summary>
        public void ClearMouseOver()
        {
            this.hasMouseOver = false;
        }
        /// <summary>
        /// The flag is cleared first, so a hidden button or a point outside bounds always leaves it
        /// false.
        /// </summary>
        public bool HasMouseOver(ZenmevelPoint MousePoint)
        {
            this.hasMouseOver = false;
            if (!IsVisible) return false;
            if (!Bounds.ContainsPoint(MousePoint)) return false;

            this.hasMouseOver = true;
            return true;
        }

        /// <summary>
        /// Two switches run in turn: the first filters right clicks, the second performs the type's
        /// action. The click sound comes last.
        /// </summary>
        public void DoTypeClicked(bool IsLeftClick, bool IsPlayerClick)
        {
            // A click does nothing while the button is hidden, grayed out, or no current planet is
            // loaded, because the selection step below reads the current planet's units.
            if (!IsVisible || !IsEnabled || Game.Instance.CurrentPlanet == null) return;
            // A player click first resets the input mode, so modes such as planet priority or
            // flare are left before the chosen action sets its own mode.
            if (IsPlayerClick) Game.Instance.InputMode = InputMode.Normal;

            switch (this.Type)
            {
                case GameSmallButtonType.Message: 
                case GameSmallButtonType.MessageGalaxy: break;
                default:
                    // Right clicks are passed on only for the two message types, where a right
                    // click marks the messages read; every other type ignores anything but a left
                    // click.
                    if (!IsLeftClick) return;
                    else break;
            }

            // The list of selected units is rebuilt on every click so it never holds units from an
            // earlier click.
            selectedObjs.Clear();
            // Only units on the current planet are read, which is why a missing current planet
            // stops the click above.
            List<ForegroundObject> units = Game.Instance.CurrentPlanet.FgPlayerUnits;
            foreach (ForegroundObject obj in units)
            {
                if (obj.IsSelected)
                {
                    selectedObjs.Add(obj);
                }
            }
            // Each case below either sets global input state, opens the shared popup list, or
            // changes a setting.
            switch (this.Type)
            {
                // Every zoom button centres on the cursor only when the hotkey setting is on and
                // the click came from the player; otherwise it always passes true.
                case GameSmallButtonType.Zoom0:
                    // Mat.One is the value Render compares against to gray out Zoom0.
                    Direct3DWrapper.SetZoom(Mat.One, false, Game.Instance.GameSettings.ZoomInHotkeysCenterOnCursor ? IsPlayerClick : true, Game.Instance.GameSettings.BaseZoomSpeed);
                    break;
                case GameSmallButtonType.Zoom1:
                    // FromParts(0,290) is the same level that Render compares against to gray out
                    // Zoom1, so the two values must change together.
                    Direct3DWrapper.SetZoom(FInt.FromParts(0,290), false, Game.Instance.GameSettings.ZoomInHotkeysCenterOnCursor ? IsPlayerClick : true, Game.Instance.GameSettings.BaseZoomSpeed);
                    break;
                case GameSmallButtonType.Zoom2:
                    // With very far zoom disabled the target is 0.100, which is also the only
                    // value Render checks for Zoom2; with it enabled the target is 0.025 and the
                    // button stays enabled after the zoom.
                    if (Game.Instance.GameSettings.DisableVeryFarZoom)
                        Direct3DWrapper.SetZoom(FInt.FromParts(0, 100), false, Game.Instance.GameSettings.ZoomInHotkeysCenterOnCursor ? IsPlayerClick : true, Game.Instance.GameSettings.BaseZoomSpeed);
                    else
                        Direct3DWrapper.SetZoom(FInt.FromParts(0, 25), false, Game.Instance.GameSettings.ZoomInHotkeysCenterOnCursor ? IsPlayerClick : true, Game.Instance.GameSettings.BaseZoomSpeed);
                    break;
                // Render grays out Zoom3 while the zoom equals MaxZoom.
                case GameSmallButtonType.Zoom3:
                    Direct3DWrapper.SetZoom(Direct3DWrapper.MaxZoom, false, Game.Instance.GameSettings.ZoomInHotkeysCenterOnCursor ? IsPlayerClick : true, Game.Instance.GameSettings.BaseZoomSpeed);
                    break;
                // Each priority button enters planet-priority mode with its own level 0 to 9.
                // Render grays out whichever button matches the active level while that mode is
                // on.
                case GameSmallButtonType.Priority0:
                    Game.Instance.InputMode = InputMode.PlanetPriority;
                    Game.Instance.PlanetPriorityLevel = 0;
                    break;
                case GameSmallButtonType.Priority1:
                    Game.Instance.InputMode = InputMode.PlanetPriority;
                    Game.Instance.PlanetPriorityLevel = 1;
                    break;
                case GameSmallButtonType.Priority2:
                    Game.Instance.InputMode = InputMode.PlanetPriority;
                    Game.Instance.PlanetPriorityLevel = 2;
                    break;
                case GameSmallButtonType.Priority3:
                    Game.Instance.InputMode = InputMode.PlanetPriority;
                    Game.Instance.PlanetPriorityLevel = 3;
                    break;
                case GameSmallButtonType.Priority4:
                    Game.Instance.InputMode = InputMode.PlanetPriority;
                    Game.Instance.PlanetPriorityLevel = 4;
                    break;
                case GameSmallButtonType.Priority5:
                    Game.Instance.InputMode = InputMode.PlanetPriority;
                    Game.Instance.PlanetPriorityLevel = 5;
                    break;
                case GameSmallButtonType.Priority6:
                    Game.Instance.InputMode = InputMode.PlanetPriority;
                    Game.Instance.PlanetPriorityLevel = 6;
                    break;
                case GameSmallButtonType.Priority7:
                    Game.Instance.InputMode = InputMode.PlanetPriority;
                    Game.Instance.PlanetPriorityLevel = 7;
                    break;
                case GameSmallButtonType.Priority8:
                    Game.Instance.InputMode = InputMode.PlanetPriority;
                    Game.Instance.PlanetPriorityLevel = 8;
                    break;
                case GameSmallButtonType.Priority9:
                    Game.Instance.InputMode = InputMode.PlanetPriority;
                    Game.Instance.PlanetPriorityLevel = 9;
                    break;
                // Both flare buttons enter the same flare input mode, and Render grays them out
                // while it is active.
                case GameSmallButtonType.Flare:
                case GameSmallButtonType.FlareGalaxy:
                    Game.Instance.InputMode = InputMode.Flare;
                    break;
                // A left click opens the in-game message window; the right click case is handled
                // below.
                case GameSmallButtonType.Message:
                case GameSmallButtonType.MessageGalaxy:
                    if (IsLeftClick) AIWar.Windows.SendInGameMessage.Instance.StartDisplay();
                    else
                    {
                        // A right click backdates each message by 100 days and marks it as having
                        // a display deadline and not new, which expires them at once and clears
                        // the unread count.
                        Player localPlayer = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                        foreach (TextLine message in localPlayer.Messages)
                        {
                            message.DisplayUntil = System.DateTime.Now.AddDays(-100);
                            message.IsDisplayUntilSet = true;
                            message.IsNew = false;
                        }
                    }
                    break;
                case GameSmallButtonType.CombatStyle:
                    // Only the host may change combat style; it is asked to confirm first and the
                    // change is sent as a game command from the callback, while other players hear
                    // a buzz.
                    if (Game.Instance.IsGameHost)
                        Game.Instance.SetYesNoText(Language.ChangeCombatStyle, new EventHandler(CombatStyleCallback), false);
                    else
                        Game.Instance.PlaySound("Buzz", SoundType.Interface);
                    break;
               
                // Lists every mode from Normal up to but not including Max. Each item carries its
                // mode and this button, so choosing one can rewrite this button's PopupText.
                case GameSmallButtonType.DisplayGalaxy:
                    Game.Instance.PopupListbox.StartAddingItems(Language.MMapModes, false, this);
                    for (GalaxyDisplayMode mode = GalaxyDisplayMode.Normal; mode < GalaxyDisplayMode.Max; mode++)
                    {
                        Game.Instance.PopupListbox.AddItem(new GameListboxItem(ListboxItemType.ChangeGalaxyDisplay, mode, this, Language.CurrentGalaxyDisplay.GetValue(mode.ToString())));
                    }
                    Game.Instance.PopupListbox.RecalculateBounds();
                    // Bounds are recalculated before EndAddingItems because the anchor uses the
                    // list's new height; the list opens 10 pixels to the right of the button.
                    Game.Instance.PopupListbox.EndAddingItems(ZenmevelPoint.Create(this.Bounds.Right + 10, this.Bounds.Y + 20 + Game.Instance.PopupListbox.Bounds.Height));
                    break;
                // Same pattern as the display list, over filters from All up to but not including
                // Max.
                case GameSmallButtonType.FilterGalaxy:
                    Game.Instance.PopupListbox.StartAddingItems(Language.MMapFilters, false, this);
                    for (GalaxyDisplayFilter mode = GalaxyDisplayFilter.All; mode < GalaxyDisplayFilter.Max; mode++)
                    {
                        Game.Instance.PopupListbox.AddItem(new GameListboxItem(ListboxItemType.ChangeGalaxyFilter, mode, this, Language.CurrentGalaxyDisplayFilter.GetValue(mode.ToString())));
                    }
                    Game.Instance.PopupListbox.RecalculateBounds();
                    Game.Instance.PopupListbox.EndAddingItems(ZenmevelPoint.Create(this.Bounds.Right + 10, this.Bounds.Y + 20 + Game.Instance.PopupListbox.Bounds.Height));
                    break;
                // Each item carries this button as RelatedObject2, and the listbox item uses it to
                // update the tooltip after a mode is chosen.
                case GameSmallButtonType.DisplayMinimap:
                    Game.Instance.PopupListbox.StartAddingItems(Language.MMinimapModes, false, this);
                    for (MiniMapDisplayMode mode = MiniMapDisplayMode.Normal; mode < MiniMapDisplayMode.Max; mode++)
                    {
                        Game.Instance.PopupListbox.AddItem(new GameListboxItem(ListboxItemType.ChangeMinimapDisplay, mode, this, Language.CurrentMinimapDisplay.GetValue(mode.ToString())));
                    }
                    Game.Instance.PopupListbox.RecalculateBounds();
                    // The minimap list opens to the left of the button, shifted by its own width
                    // plus 10 pixels, because this button sits by the minimap.
                    Game.Instance.PopupListbox.EndAddingItems(ZenmevelPoint.Create(this.Bounds.X - 10 - Game.Instance.PopupListbox.Bounds.Width, this.Bounds.Y + Game.Instance.PopupListbox.Bounds.Height));
                    break;
                // Passing this button to StartAddingItems and to each item lets the military and
                // ship-type submenus reopen the popup anchored at this same button.
                case GameSmallButtonType.FindGalaxy:
                    Game.Instance.PopupListbox.StartAddingItems(Language.MFind, false, this);

                    // Counts come from the local player only, so the list shows just the ship
                    // types that player owns.
                    Player currentPlayer = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                    List<ShipTypeText> list = new List<ShipTypeText>();
                    bool found = false;
                    // Only ship types with a count above zero are listed; the military entry is
                    // added once, at the top, if any of those types is a mobile military ship.
                    foreach (KeyValuePair<ShipType, int> pair in currentPlayer.ShipTypeCounts)
                    {
                        if (pair.Value > 0)
                        {
                            if (!found && DatabaseContent.MobileMilitaryShipTypes.ContainsKey(pair.Key))
                                found = true;
                            list.Add(new ShipTypeText(pair.Key, ShipTypeData.Dictionary[pair.Key].Name));
                        }
                    }
                    // Ship names are sorted with the default culture-aware string comparison so
                    // the find list reads alphabetically.
                    list.Sort(delegate(ShipTypeText s1, ShipTypeText s2) { return s1.Text.CompareTo(s2.Text); });
                    // The military entry has no RelatedObject; its click builds its list from the
                    // player's counts again.
                    if (found)
                    {
                        Game.Instance.PopupListbox.AddItem(new GameListboxItem(ListboxItemType.GalaxyFindMobileMilitary, null, this, Language.MFindMilitary));
                    }
                    foreach (ShipTypeText text in list)
                    {
                        // Each ship-type entry opens a further submenu of that type's unit types
                        // instead of starting a search at once.
                        Game.Instance.PopupListbox.AddItem(new GameListboxItem(ListboxItemType.GalaxyFindShipType, text.Type, this, text.Text));
                    }

                    Game.Instance.PopupListbox.RecalculateBounds();
                    Game.Instance.PopupListbox.EndAddingItems(ZenmevelPoint.Create(this.Bounds.Right + 10, this.Bounds.Y + 20 + Game.Instance.PopupListbox.Bounds.Height));
                    break;
                // Enters note mode, and Render grays this button out while the mode is active.
                case GameSmallButtonType.NotesGalaxy:
                    Game.Instance.InputMode = InputMode.PlanetNotes;
                    break;
                // The left click test always passes here, since non-message right clicks returned
                // earlier. When the galaxy view is already shown the click only plays the sound.
                case GameSmallButtonType.Map:
                    if (IsLeftClick)
                    {
                        if (!Game.Instance.ShowGalaxyView)
                        {
                            Game.Instance.ShowGalaxyView = true;
                            FloatingInGameDisplay.HideAllContextMenus();
                        }
                    }
                    break;
                case GameSmallButtonType.MinimapPlus:
                    if (IsLeftClick)
                    {
                        // Minimap size stays within 1 to 3; each change is saved to disk at once,
                        // and a step past either end plays a buzz instead.
                        if (Game.Instance.GameSettings.MinimapSize < 3)
                        {
                            Game.Instance.GameSettings.MinimapSize++;
                            Game.Instance.GameSettings.SaveToDisk();
                        }
                        else
                            Game.Instance.PlaySound("Buzz", SoundType.Interface);
                    }
                    break;
                case GameSmallButtonType.MinimapMinus:
                    if (IsLeftClick)
                    {
                        if (Game.Instance.GameSettings.MinimapSize > 1)
                        {
                            Game.Instance.GameSettings.MinimapSize--;
                            Game.Instance.GameSettings.SaveToDisk();
                        }
                        else
                            Game.Instance.PlaySound("Buzz", SoundType.Interface);
                    }
                    break;
                // The click only buzzes; the content of this button is its hover tooltip.
                case GameSmallButtonType.TotalsGalaxy:
                    Game.Instance.PlaySound("Buzz", SoundType.Interface);
                    break;
            }

            // The click sound plays after the action, even if the action also played a buzz;
            // TotalsGalaxy sets no sound, so it only buzzes.
            if (ClickSound != "")
            {
                Game.Instance.PlaySound(ClickSound, SoundType.Interface);
            }
        }
        /// <summary>
        /// Besides drawing, this is where per-frame state is computed: IsEnabled, IsFlashing and
        /// the moved bounds for minimap buttons. Clicks on later frames see whatever the last call
        /// set.
        /// </summary>
        public void Render(Direct3DRenderer R, bool AlsoRenderMouseover)
        {
            // The panel backing is drawn before the image so the button draws over it; Top and
            // Bottom add a cap 14 pixels above or just below the bounds.
            if (!IsVisible) return;
            // Every panel style draws the centre piece 5 pixels left of the hit area; Top and
            // Bottom add a cap on top of it.
            if (this.PanelDisplay != ButtonPanel.None)
            {
                R.DrawImage(panelCenter, bounds.X - 5, bounds.Y, false, Configuration.ColorWhite);
                if (this.PanelDisplay == ButtonPanel.Top)
                {
                    R.DrawImage(panelTop, bounds.X - 5, bounds.Y - 14, false, Configuration.ColorWhite);
                }
                else if (this.PanelDisplay == ButtonPanel.Bottom)
                {
                    // The bottom cap starts at the lower edge of bounds, so it hangs just below
                    // the button.
                    R.DrawImage(panelBottom, bounds.X - 5, bounds.Bottom, false, Configuration.ColorWhite);
                }
            }
            // This switch sets state only. Drawing follows after it, so the gray tint and
            // positions already reflect the current frame.
            switch (this.Type)
            {
                case GameSmallButtonType.Zoom0:
                    // IsEnabled is recomputed every frame, so a button that matches the current
                    // zoom or input mode appears grayed and ignores clicks.
                    IsEnabled = (Direct3DWrapper.Zoom != 1);
                    break;
                case GameSmallButtonType.Zoom1:
                    IsEnabled = (Direct3DWrapper.Zoom != FInt.FromParts(0,290));
                    break;
                case GameSmallButtonType.Zoom2:
                    IsEnabled = (Direct3DWrapper.Zoom != FInt.FromParts(0, 100));
                    break;
                case GameSmallButtonType.Zoom3:
                    IsEnabled = (Direct3DWrapper.Zoom != Direct3DWrapper.MaxZoom);
                    break;
                case GameSmallButtonType.Priority0:
                    // Only the button for the active level is grayed out; with any other input
                    // mode all ten stay enabled.
                    IsEnabled = Game.Instance.InputMode != InputMode.PlanetPriority || Game.Instance.PlanetPriorityLevel != 0;
                    break;
                case GameSmallButtonType.Priority1:
                    IsEnabled = Game.Instance.InputMode != InputMode.PlanetPriority || Game.Instance.PlanetPriorityLevel != 1;
                    break;
                case GameSmallButtonType.Priority2:
                    IsEnabled = Game.Instance.InputMode != InputMode.PlanetPriority || Game.Instance.PlanetPriorityLevel != 2;
                    break;
                case GameSmallButtonType.Priority3:
                    IsEnabled = Game.Instance.InputMode != InputMode.PlanetPriority || Game.Instance.PlanetPriorityLevel != 3;
                    break;
                case GameSmallButtonType.Priority4:
                    IsEnabled = Game.Instance.InputMode != InputMode.PlanetPriority || Game.Instance.PlanetPriorityLevel != 4;
                    break;
                case GameSmallButtonType.Priority5:
                    IsEnabled = Game.Instance.InputMode != InputMode.PlanetPriority || Game.Instance.PlanetPriorityLevel != 5;
                    break;
                case GameSmallButtonType.Priority6:
                    IsEnabled = Game.Instance.InputMode != InputMode.PlanetPriority || Game.Instance.PlanetPriorityLevel != 6;
                    break;
                case GameSmallButtonType.Priority7:
                    IsEnabled = Game.Instance.InputMode != InputMode.PlanetPriority || Game.Instance.PlanetPriorityLevel != 7;
                    break;
                case GameSmallButtonType.Priority8:
                    IsEnabled = Game.Instance.InputMode != InputMode.PlanetPriority || Game.Instance.PlanetPriorityLevel != 8;
                    break;
                case GameSmallButtonType.Priority9:
                    IsEnabled = Game.Instance.InputMode != InputMode.PlanetPriority || Game.Instance.PlanetPriorityLevel != 9;
                    break;
                case GameSmallButtonType.Flare:
                    IsEnabled = (Game.Instance.InputMode != InputMode.Flare);
                    // Buttons beside the minimap move with it each frame, from its bounds and
                    // offsets, so IsClicked and HasMouseOver always test the current position.
                    if (Game.miniMap != null)
                    {
                        // Placed 20 pixels left of the minimap and 40 above its bottom plus the
                        // offset. The Message button below sits at 16 above the bottom, 24 pixels
                        // lower in the same column.
                        this.bounds.X = Game.miniMap.Bounds.X - 20;
                        this.bounds.Y = Game.miniMap.Bounds.Bottom - 40 + Game.miniMap.OffsetButtonBottom;
                    }
                    break;
                case GameSmallButtonType.FlareGalaxy:
                    IsEnabled = (Game.Instance.InputMode != InputMode.Flare);
                    break;
                case GameSmallButtonType.Message:
                    
                    // Read every frame, so the flash stops as soon as the player's new-message
                    // flag clears.
                    IsFlashing = Game.Instance.players[Game.Instance.LocalPlayerNumber].HasNewMessage;
                    if (Game.miniMap != null)
                    {
                        this.bounds.X = Game.miniMap.Bounds.X - 20;
                        this.bounds.Y = Game.miniMap.Bounds.Bottom - 16 + Game.miniMap.OffsetButtonBottom;
                    }

                    break;
                case GameSmallButtonType.MessageGalaxy:
                    IsFlashing = Game.Instance.players[Game.Instance.LocalPlayerNumber].HasNewMessage;
                    break;
                case GameSmallButtonType.NotesGalaxy:
                    IsEnabled = !(Game.Instance.InputMode == InputMode.PlanetNotes);
                    break;
                case GameSmallButtonType.Map:
                    // Always enabled, since the click itself checks whether the galaxy view is
                    // already shown.
                    IsEnabled = true;
                    if (Game.miniMap != null)
                    {
                        this.bounds.X = Game.miniMap.Bounds.Right - 10 - Game.miniMap.OffsetPositionX;
                        this.bounds.Y = Game.miniMap.Bounds.Y + 2 + Game.miniMap.OffsetButtonTop;
                    }
                    break;
                case GameSmallButtonType.MinimapPlus:
                    // Uses the same 1 to 3 size range as the click handler, so the plus button
                    // grays out at size 3 and the minus button below at size 1.
                    IsEnabled = Game.Instance.GameSettings.MinimapSize < 3;
                    if (Game.miniMap != null)
                    {
                        this.bounds.X = Game.miniMap.Bounds.Right - 12 - Game.miniMap.OffsetPositionX;
                        this.bounds.Y = Game.miniMap.Bounds.Bottom - 42 + Game.miniMap.OffsetButtonBottom;
                    }
                    break;
                case GameSmallButtonType.MinimapMinus:
                    IsEnabled = Game.Instance.GameSettings.MinimapSize > 1;
                    if (Game.miniMap != null)
                    {
                        this.bounds.X = Game.miniMap.Bounds.Right - 36 - Game.miniMap.OffsetPositionX;
                        this.bounds.Y = Game.miniMap.Bounds.Bottom - 18 + Game.miniMap.OffsetButtonBottom;
                    }
                    break;
                // Grayed out while find mode is active, whichever find list started it.
                case GameSmallButtonType.FindGalaxy:
                    IsEnabled = (Game.Instance.InputMode != InputMode.FindShips);
                    break;
                case GameSmallButtonType.DisplayMinimap:
                    IsEnabled = true;
                    if (Game.miniMap != null)
                    {
                        this.bounds.X = Game.miniMap.Bounds.X - 20;
                        this.bounds.Y = Game.miniMap.Bounds.Y + 28 + Game.miniMap.OffsetButtonTop;
                    }
                    break;
                // Enabled for every player, including non-hosts, whose click is answered with a
                // buzz.
                case GameSmallButtonType.CombatStyle:
                    IsEnabled = true;
                    if (Game.miniMap != null)
                    {
                        this.bounds.X = Game.miniMap.Bounds.Right - 8 - Game.miniMap.OffsetPositionX;
                        this.bounds.Y = Game.miniMap.Bounds.Bottom - 16 + Game.miniMap.OffsetButtonBottom;
                    }
                    break;
                case GameSmallButtonType.DisplayGalaxy:
                // These galaxy buttons have no mode to reflect, so they are always enabled.
                case GameSmallButtonType.TotalsGalaxy:
                case GameSmallButtonType.FilterGalaxy:
                    IsEnabled = true;
                    break;

            }
            // The flashing image is used only while there are new messages and the player flag is
            // on; only message types set IsFlashing, and only they load ImageAlt.
            R.DrawImage(IsFlashing && Player.UseAltColorForBuilding ? this.ImageAlt : this.Image, bounds.X - this.DrawTopOffset.X, bounds.Y - this.DrawTopOffset.Y, false, IsEnabled ? Configuration.ColorWhite : GrayedOutButton);

            // Drawn from the image origin plus CenterTextPoint; for example bounds.X 100 with
            // offset 4 and label offset 11 puts the text at X 107.
            if (CenterText != "")
            {
                R.DrawTextBordered(CenterText, bounds.X - this.DrawTopOffset.X + CenterTextPoint.X, bounds.Y - this.DrawTopOffset.Y + CenterTextPoint.Y, 10000, 10000, Configuration.ColorWhite, Configuration.ColorBlack, FontType.SmallBold, false);
            }

            // This switch draws overlays on top of the image, after it.
            switch (this.Type)
            {
                case GameSmallButtonType.Message:case GameSmallButtonType.MessageGalaxy:
                    {
                        // The badge appears only while the button flashes, so it follows the same
                        // new-message flag.
                        if (IsFlashing)
                        {
                            // The unread badge counts messages still marked new; hovering over the
                            // list clears them, so the badge goes away.
                            int total = 0;
                            List<TextLine> messages = Game.Instance.players[Game.Instance.LocalPlayerNumber].Messages;
                            foreach (TextLine lTL in messages)
                            {
                                if (lTL.IsNew)
                                {
                                    total++;
                                }
                            }
                            // Placed 2 pixels left and 6 pixels above the button centre; a
                            // 23-pixel button at X 100 puts it at X 109.
                            R.DrawTextBordered(total.ToString(), bounds.X + (bounds.Width / 2) - 2, bounds.Y + (bounds.Height / 2) - 6, 10000, 10000, Configuration.ColorWhite, Configuration.ColorDarkRed, FontType.TinyBold, false);
                       
                        }
                    }
                    break;
                // Starts from the All label and swaps it for each named filter. A filter with no
                // case keeps the All label.
                case GameSmallButtonType.FilterGalaxy:
                {
                    string text = Language.BFilterAll;
                    switch (Game.Instance.GalaxyFilter)
                    {
                        case GalaxyDisplayFilter.My: text = Language.BFilterMy; break;
                        case GalaxyDisplayFilter.MyAndAllied: text = Language.BFilterTeam; break;
                        case GalaxyDisplayFilter.Allied: text = Language.BFilterAllied; break;
                        case GalaxyDisplayFilter.MobileMilitary: text = Language.BFilterMilitary; break;
                    }
                    R.DrawTextBordered(text, bounds.X + 5, bounds.Y + 4, 10000, 10000, Configuration.ColorWhite, Configuration.ColorBlack, FontType.MediumInfo, false);
                }
                    break;
                // A mode with no case below leaves the label empty, and nothing is drawn for it.
                case GameSmallButtonType.DisplayMinimap:
                {
                    string txt = "";
                    MiniMapDisplayMode minimapMode = Game.Instance.MiniMapDisplayEffective;
                    switch (minimapMode)
                    {
                        case MiniMapDisplayMode.ResourcesAndWormholes: txt = Language.BMinimapResWorm; break;
                        case MiniMapDisplayMode.MilitaryShips: txt = Language.BMinimapMilitary; break;
                        case MiniMapDisplayMode.EnemyShips: txt = Language.BMinimapEnemy; break;
                        case MiniMapDisplayMode.Normal: txt = Language.BMinimapNormal; break;
                    }
                    if (txt != "")
                    {
                        R.DrawTextBordered(txt, bounds.X+bounds.Width/2 - 6, bounds.Y + 10, 10000, 10000, Configuration.ColorWhite, Configuration.ColorDarkSlateGray, FontType.TinyBold, false);
                    }
                    break;
                }
                case GameSmallButtonType.Unused1:

                    break;
            }

            // The tooltip is drawn last so it lies over the button, and only when the caller asks
            // for it.
            if (hasMouseOver)
            {
                if (AlsoRenderMouseover) RenderTypeMouseOver(R);
            }
        }
        /// <summary>
        /// Message buttons with any messages draw the message list instead of the tooltip.
        /// TotalsGalaxy rebuilds its text first. Every other type draws its fixed PopupText if it
        /// has one.
        /// </summary>
        public void RenderTypeMouseOver(Direct3DRenderer R)
        {
            // No tooltip is drawn while a popup list is open, so it does not cover the list.
            if (Game.Instance.PopupListbox.IsVisible) return;
            switch (this.Type)
            {
                case GameSmallButtonType.Message: 
                case GameSmallButtonType.MessageGalaxy:
                    // With no messages this falls through to the ordinary chat tooltip.
                    Player localPlayer = Game.Instance.players[Game.Instance.LocalPlayerNumber];
                    if (localPlayer.Messages.Count > 0)
                    {
                        RenderMessagesMouseOver(R, localPlayer);
                        return;
                    }
                    break;
                case GameSmallButtonType.TotalsGalaxy:
                    // The counters start at zero and are filled from every planet in one pass.
                    int ourPlanets = 0,
                        teamPlanets = 0,
                        enemyPlanets = 0,
                        ourHomes = 0,
                        enemyHomes = 0,
                        ourUnits = 0,
                        alliedUnits = 0,
                        enemyUnits = 0;
                    int localPlayerIndex = Game.Instance.LocalPlayerNumber;
                    foreach (Planet planet in Game.Instance.planets)
                    {
                        // Totals are read from each planet's rollup for the local player, so
                        // allied and enemy counts are as that player sees them.
                        PlanetUnitRollup rollup = planet.Units[localPlayerIndex];
                        ourUnits += rollup.Units.Count;
                        alliedUnits += rollup.AlliedUnits.Count;
                        enemyUnits += rollup.EnemyUnits.Count;
                        // A planet whose ControllingPlayer is below zero adds to no planet count,
                        // but its units are still counted above.
                        if (planet.ControllingPlayer >= 0)
                        {
                            if (planet.ControllingPlayer == localPlayerIndex)
                                ourPlanets++;
                            // Team planets also include the local player's own planets, and
                            // ourHomes counts every team home planet; ourPlanets is taken off
                            // teamPlanets after the loop.
                            if (Player.AreSameTeam(planet.ControllingPlayer, localPlayerIndex))
                            {
                                teamPlanets++;
                                // A home planet counts only while its original owner still
                                // controls it.
                                if (planet.PlayerHomePlanet == planet.ControllingPlayer)
                                    ourHomes++;
                            }
                            else
                            {
                                enemyPlanets++;
                                if (planet.PlayerHomePlanet == planet.ControllingPlayer)
                                    enemyHomes++;
                            }
                        }
                    }
                    // Allied unit counts also include our own units, so they are taken off to
                    // leave only allies; for example 120 allied with 50 of ours gives 70.
                    alliedUnits -= ourUnits;
                    // For example 12 team planets of which 8 are ours leaves 4 allied planets in
                    // the text.
                    teamPlanets -= ourPlanets;
                    // Shown as the difficulty when the setting matches none of the three cases.
                    string diff = "???";
                    switch (Game.Instance.Options.AvailableShips)
                    {
                        case ShipDifficulty.Normal: diff = Language.Current.GetValue("TNormalShips"); break;
                        case ShipDifficulty.Simple: diff = Language.Current.GetValue("TSimpleShips"); break;
                        case ShipDifficulty.Complex: diff = Language.Current.GetValue("TComplexShips"); break;
                    }
                    // AI modifiers and minor factions are each joined with commas in dictionary
                    // key order, and each is empty when none are set.
                    string mods = "";
                    foreach (AIModifier mod in Game.Instance.Options.AIMods.Keys)
                    {
                        if (mods != "") mods += ", ";
                        mods += Language.CurrentAIMods.GetValue(mod.ToString());
                    }
                    string facts = "";
                    foreach (AIMinorFaction fact in Game.Instance.Options.AIMinorFactions.Keys)
                    {
                        if (facts != "") facts += ", ";
                        facts += Language.CurrentMinorFactions.GetValue(fact.ToString());
                    }
                    // The totals text is rebuilt and measured on each hover so it always shows
                    // current counts.
                    this.PopupText = Language.DTotals1 + ourPlanets + Language.DTotals2 + teamPlanets + Language.DTotals3 + enemyPlanets + Language.DTotals4 + ourUnits.ToString("#,##0") + Language.DTotals5 + alliedUnits.ToString("#,##0") + Language.DTotals6 + enemyUnits.ToString("#,##0") + Language.DTotals7 + Game.Instance.MapRandomSeed + " / " + Language.CurrentMapStyles.GetValue(Game.Instance.Options.MapStyle.ToString()) + " / " + diff + Language.DTotals8 + Game.Instance.Options.EnableCheats + Language.DTotals8a + Game.Instance.Options.AutoAIProgressAmount + " / " + Game.Instance.Options.AutoAIProgressMinutes + Language.DTotals9 + mods + Language.DTotalsMF + facts + Language.DTotals10 + Game.Instance.Options.GetDisabledShipTypesString() + Language.DTotals11 + Game.Instance.Options.GetExpansionsString();
                    // Measured again here because the text changes with each hover, and the
                    // placement below uses this size.
                    this.PopupTextSize = R.MeasureText(PopupText, FontType.MediumInfo);

                    break;
            }

            if (PopupText != "")
            {
                // The tooltip is centred on the button but never placed above its top edge, and is
                // pushed up so it ends 80 pixels above the base viewport bottom.
                int y = bounds.Y + (bounds.Height - PopupTextSize.Height) / 2;
                // Starts at the button's left edge and is then moved to one side of it.
                int x = bounds.X;
                if (y < bounds.Y) y = bounds.Y;
                if (y + PopupTextSize.Height > Direct3DWrapper.ViewportBaseHeight - 80)
                    y = Direct3DWrapper.ViewportBaseHeight - 80 - PopupTextSize.Height;

                // Buttons near the left screen edge, below x=100, show their popup to the right;
                // all others show it to the left.
                if (x < 100)
                {
                    x = bounds.Right + 10;
                }
                else
                {
                    x = x - 10 - PopupTextSize.Width;
                }
                // Half the text height, kept as a float so the line thickness is not rounded.
                float halfHeight = PopupTextSize.Height / 2f;
                // The background is one horizontal line as thick as half the text height, centred
                // on the text's middle, so it covers the whole text block.
                R.DrawLineHorizontal(x, x + PopupTextSize.Width, y + (int)halfHeight, halfHeight, PopupBGColor, false);
                R.DrawTextBordered(PopupText, x, y, 10000, 10000, Configuration.ColorWhite, Configuration.ColorDarkSlateGray, FontType.MediumInfo, false);
            }
        }

        /// <summary>
        /// Lays out every message in one block: width is the widest line plus 20 and height is the
        /// sum of line heights. It is drawn beside the button by the same left or right rule as the
        /// tooltip.
        /// </summary>
        private void RenderMessagesMouseOver(Direct3DRenderer R, Player localPlayer)
        {
            Size drawSize = new Size(0, 0);
            foreach (TextLine message in localPlayer.Messages)
            {
                if (message.TextSize.Width > drawSize.Width) drawSize.Width = message.TextSize.Width;
                drawSize.Height += message.TextSize.Height;
            }
            // Adds 20 pixels so the background reaches past the widest line.
            drawSize.Width += 20;

            int y = bounds.Y;
            int x = bounds.X;

            // The Message button's list is always drawn at y=44; the galaxy button's list starts
            // at the button and is pushed up to stay 65 pixels above the viewport bottom.
            if (Type == GameSmallButtonType.Message)
            {
                y = 44;
            }
            else
            {
                // Sums the same heights as drawSize.Height so the block can be moved up to fit on
                // screen.
                int drawHeight = 0;
                foreach (TextLine message in localPlayer.Messages)
                {
                    drawHeight += message.TextSize.Height;
                }
                if (y + drawHeight > Direct3DWrapper.ViewportBaseHeight - 65)
                    y = Direct3DWrapper.ViewportBaseHeight - 65 - drawHeight;
            }

            // Buttons below X 100 show the list to their right, the rest to their left, as with
            // the tooltip.
            if (x < 100)
                x = bounds.Right + 10;
            else
                x = x - 10 - drawSize.Width;

            float halfHeight = drawSize.Height / 2f;
            // One thick line centred on the block covers all the messages, using the message
            // background colour.
            R.DrawLineHorizontal(x, x + drawSize.Width, y + (int)halfHeight, halfHeight, Configuration.ColorMessageBG, false);
            foreach (TextLine message in localPlayer.Messages)
            {
                // Each message is drawn at the running y, which then moves down by that message's
                // height.
                message.Render(R, x, y);
                y += message.TextSize.Height;
                // Showing a message on hover marks it read, and a message with no deadline yet is
                // kept for 10 more seconds from this moment.
                if (message.IsNew) message.IsNew = false;
                if (!message.IsDisplayUntilSet)
                {
                    message.DisplayUntil = System.DateTime.Now.AddSeconds(10);
                    message.IsDisplayUntilSet = true;
                }
            }
        }

        /// <summary>
        /// Runs when the host confirms the yes/no prompt opened by the CombatStyle click.
        /// </summary>
        void CombatStyleCallback(object sender, EventArgs e)
        {
            GameCommand command = GameCommand.Create(GameCommandType.ToggleCombatStyle, false);
            // The command asks for the opposite of the current style; the style changes only when
            // the game command runs, not here.
            command.Fill((int)(Game.Instance.Options.CurrentCombatStyle == CombatStyle.FastAndDangerous ? CombatStyle.Normal : CombatStyle.FastAndDangerous), Game.Instance.LocalPlayerNumber);
            // The command is sent through the game, so every player applies the style change the
            // same way.
            Game.Instance.RequestGameCommand(command);
        }
    }
}
