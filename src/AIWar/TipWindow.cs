/*
 * Builds and shows a shared floating tooltip panel for the game's menus and lobby. The static
 * Instance holds it. SetText chooses localized title and body strings for the requested tip and
 * measures each one as a TipLine. It then sizes the panel to fit, places it beside the source
 * control, clamps it inside the game window and shows it. OnPaintBackground tiles a bordered frame
 * from images, and OnPaint draws the stored lines from top to bottom. The lines list and
 * ContentWidth are state written by SetText and read while painting. Callers queue requests
 * through SetScheduledDisplay, which skips repeats, and CheckScheduledDisplay runs the pending
 * request until its TryExecute reports success.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.IO;

namespace AIWar
{
    /// <summary>
    /// UserControl that serves as the tooltip surface. It has to be added to a parent control
    /// before SetText runs, because placement converts the final screen point through this.Parent.
    /// </summary>
    public class TipWindow : UserControl
    {
        /// <summary>
        /// Created when the type initializes and reused for every tip, so each SetText call
        /// replaces its lines, size and position.
        /// </summary>
        public static TipWindow Instance = new TipWindow();

        /// <summary>
        /// Thickness in pixels of the frame drawn by OnPaintBackground, and the inset at which
        /// OnPaint starts its text.
        /// </summary>
        public const int BORDER_SIZE = 5;
        /// <summary>
        /// Twice BORDER_SIZE (2 × 5 = 10). It is the total border added to the text size on each
        /// axis, and the amount taken off the panel size when the edges and center are tiled.
        /// </summary>
        public const int BORDER_2X = 10;
        /// <summary>
        /// Gap in pixels between the source control and the tip when the tip is placed on one of
        /// the source's sides.
        /// </summary>
        private const int OUTER_MARGIN = 5;

        /// <summary>
        /// The frame images are static, so the first paint loads them and every TipWindow shares
        /// them. BorderN being null is what triggers the loading.
        /// </summary>
        private static Image BorderN = null;
        private static Image BorderS = null;
        private static Image BorderE = null;
        private static Image BorderW = null;

        /// <summary>
        /// Corner images are drawn at their own size, not stretched.
        /// </summary>
        private static Image CornerNE = null;
        private static Image CornerNW = null;
        private static Image CornerSE = null;
        private static Image CornerSW = null;

        /// <summary>
        /// Tiled across the inner area between the borders.
        /// </summary>
        private static Image Center = null;

        /// <summary>
        /// Font for every header line. Both fonts go to TipLine, which measures text with them, so
        /// they must be set before SetText builds any lines.
        /// </summary>
        private Font HeaderFont;
        private Font ContentFont;
        /// <summary>
        /// The current tip's lines in draw order. SetText clears and refills the list, OnPaint
        /// draws it and StopDisplay empties it. Each entry stores its own measured size, so sizing
        /// and painting agree on the layout.
        /// </summary>
        private List<TipLine> lines = new List<TipLine>();
        /// <summary>
        /// Wrap width picked by the tip case. A case that doesn't set it keeps the value from an
        /// earlier call. OnPaint reads it again, so it must still match the width the lines were
        /// measured with.
        /// </summary>
        private int ContentWidth;

        /// <summary>
        /// Request waiting for CheckScheduledDisplay. Only the most recently accepted request is
        /// kept.
        /// </summary>
        private ScheduledTipData scheduledDisplay;
        /// <summary>
        /// Request whose content is laid out now. SetText sets it, StopDisplay clears it, and
        /// SetScheduledDisplay compares new requests against it to skip repeats.
        /// </summary>
        private ScheduledTipData currentDisplay;

        /// <summary>
        /// One block of tip text: the string, its font and color, and the wrapped size measured
        /// when the block was created.
        /// </summary>
        public class TipLine
        {
            /// <summary>
            /// Raw text passed to DrawString. Line breaks in it are kept by the measurement and the
            /// drawing alike.
            /// </summary>
            public string Data;
            public Font Font;
            public Color Color;
            /// <summary>
            /// Result of MeasureString at construction. It is used both to size the panel and to
            /// step down from one line to the next while painting.
            /// </summary>
            public SizeF Size;

            /// <summary>
            /// Supplies a fixed default color, the one given to every header and content line that
            /// is added without an explicit color.
            /// </summary>
            public TipLine(string Data, int MaxWidth, Font Font)
                : this(Data, MaxWidth, Font, Color.FromArgb(255, 253, 112))
            {

            }

            /// <summary>
            /// Measures once here, so later sizing and painting need no Graphics object of their
            /// own for layout.
            /// </summary>
            public TipLine(string Data, int MaxWidth, Font Font, Color Color)
            {
                // Shared measuring surface from Configuration, which lets lines be measured before
                // the panel has ever been painted.
                Graphics G = Configuration.GetGeneralGraphics();

                this.Data = Data;
                this.Font = Font;
                this.Color = Color;
                // Passing MaxWidth makes MeasureString wrap at that width, so a long string grows
                // taller instead of wider. With ContentWidth 300, a content line wraps at 300 - 10
                // - 4 = 286.
                this.Size = G.MeasureString(this.Data, this.Font, MaxWidth, StringFormat.GenericDefault);
            }
        }

        /// <summary>
        /// Color for the second tier of a tip: headers and notes about the specific option, shown
        /// below the general description.
        /// </summary>
        public Color LowerColor = Color.FromArgb(225, 167, 87);

        /// <summary>
        /// Sets up nothing itself. Fonts come from the fields and images load on the first paint.
        /// </summary>
        public TipWindow()
        {
        }

        /// <summary>
        /// Rebuilds the lines for STipData, resizes and positions the panel, and shows it. Returns
        /// false without showing anything when the game window lacks focus, when the request or its
        /// source is null, or when a case has nothing to describe. Returns true once the panel is
        /// made visible, even when no case matched and no line was added.
        /// </summary>
        public bool SetText(ScheduledTipData STipData)
        {
            // Processes pending window messages before the focus check and the layout work.
            Application.DoEvents();

            // No tip is shown while focus is outside the main game window.
            if (!Game.Instance.ContainsFocus)
            {
                return false;
            }

            // Source is needed for placement further down, so a request without one is refused
            // before any state changes.
            if (STipData == null || STipData.Source == null)
            {
                return false;
            }

            // Recorded before the content is built, so it stays set even when a case below returns
            // false.
            currentDisplay = STipData;

            // Because the list is cleared here, an early false return leaves it empty. That path
            // never changes the panel's visibility.
            lines.Clear();

            // First of two passes over the same Tip value. This pass adds the shared "enable
            // ships" title and text for the ship-toggle tips. The second switch then appends the
            // option-specific lines for those same tips.
            switch (STipData.TipData.Tip)
            {
                #region Lobby Buttons Tips
                case Tip.LobbyAstroTrains:
                case Tip.LobbyCloaking:
                case Tip.LobbyHeavyDefense:
                case Tip.LobbyMines:
                case Tip.LobbyParasites:
                case Tip.LobbyStarships:
                case Tip.LobbyTeleporting:
                case Tip.LobbyTractorBeams:
                case Tip.LobbyTurrets:
                    // Set only here for these tips. The second switch leaves it alone, so their
                    // option lines also wrap at 350.
                    ContentWidth = 350;
                    AddHeader(Language.Current.GetValue("TEnableShips"));
                    AddContent(Language.Current.GetValue("DEnableShips"));
                    break;
                #endregion
            }

            // Main content selection. The ship-toggle tips reach this switch as well and add their
            // own colored header and note below the general lines from the first pass.
            switch (STipData.TipData.Tip)
            {
                #region Lobby Interface Tips
                // Plain tips follow one pattern: a wrap width, a title from a key beginning with
                // T, and a description from a key beginning with D, all read from the current
                // language table.
                case Tip.LobbyMapSeed:
                    ContentWidth = 300;
                    AddHeader(Language.Current.GetValue("TMapSeed"));
                    AddContent(Language.Current.GetValue("DMapSeed"));
                    break;
                case Tip.LobbyNumberOfPlanets:
                    ContentWidth = 300;
                    AddHeader(Language.Current.GetValue("TNumPlanets"));
                    AddContent(Language.Current.GetValue("DNumPlanets"));
                    break;
                case Tip.LobbyHandicap:
                    ContentWidth = 300;
                    AddHeader(Language.Current.GetValue("THandicap"));
                    AddContent(Language.Current.GetValue("DHandicap"));
                    break;
                case Tip.LobbyAIDifficulty:
                    ContentWidth = 300;
                    AddHeader(Language.Current.GetValue("TAIDiff"));
                    AddContent(Language.Current.GetValue("DAIDiff"));
                    // A third line in LowerColor adds a note below the description.
                    AddContent(Language.Current.GetValue("NAIDiff"), LowerColor);
                    break;
                case Tip.LobbyEnableCheats:
                    ContentWidth = 300;
                    AddHeader(Language.Current.GetValue("TEnableCheats"));
                    // This tip has no description line. Only the colored note follows the title.
                    AddContent(Language.Current.GetValue("NEnableCheats"), LowerColor);
                    break;
                case Tip.LobbyShowsNonScoutedWormholeLinks:
                    ContentWidth = 300;
                    AddHeader(Language.Current.GetValue("TShowsNonScoutedWormholeLinks"));
                    AddContent(Language.Current.GetValue("NShowsNonScoutedWormholeLinks"), LowerColor);
                    break;
                // General visibility text comes first, followed by a colored section picked by
                // SourceIndex.
                case Tip.LobbyFow:
                    ContentWidth = 300;
                    AddHeader(Language.Current.GetValue("TVisibility"));
                    AddContent(Language.Current.GetValue("DVisibility"));
                    // Only indexes 0 through 3 are handled. Any other index throws, so a new
                    // visibility option also needs a case here.
                    switch (STipData.SourceIndex)
                    {
                        case 3:
                            AddHeader(Language.Current.GetValue("TExtraFog"), LowerColor);
                            AddContent(Language.Current.GetValue("NExtraFog"), LowerColor);
                            break;
                        case 2:
                            AddHeader(Language.Current.GetValue("TFullFog"), LowerColor);
                            AddContent(Language.Current.GetValue("NFullFog"), LowerColor);
                            break;
                        case 1:
                            AddHeader(Language.Current.GetValue("TPartialFog"), LowerColor);
                            AddContent(Language.Current.GetValue("NPartialFog"), LowerColor);
                            break;
                        case 0:
                            AddHeader(Language.Current.GetValue("TNoFog"), LowerColor);
                            AddContent(Language.Current.GetValue("NNoFog"), LowerColor);
                            break;
                        default:
                            throw new Exception("LobbyFow value " + STipData.SourceIndex + " not implemented.");
                    }
                    break;
                // The braces give this case its own scope for modName. SourceValue holds the
                // displayed modifier name.
                case Tip.LobbyAIModifier:
                    {
                        string modName = STipData.SourceValue;

                        // An empty name refuses the tip after the lines have already been cleared,
                        // as with the other early returns.
                        if (modName == "")
                        {
                            return false;
                        }

                        // Wider wrap than the plain tips, set only once the empty check has
                        // passed.
                        ContentWidth = 400;

                        AddHeader(Language.Current.GetValue("TAIMod"));
                        AddContent(Language.Current.GetValue("DAIMod"));

                        // Reverse lookup. The loop walks AIModifier from None while its integer
                        // value stays below 9, turns each value into its localized name, and
                        // compares that with the displayed text. A match adds the name as a
                        // colored header plus its note. A match without a case below, such as
                        // None, adds only the header. No match adds nothing beyond the general
                        // text.
                        for (AIModifier i = AIModifier.None; (int)i < 9; i++)
                        {
                            string s = Language.CurrentAIMods.GetValue(i.ToString());
                            // The comparison is exact and ordinal. If two values had the same
                            // localized name, both would be added.
                            if (s == modName)
                            {
                                AddHeader(s, LowerColor);
                                // Each listed modifier reads its own note key. The switch has no
                                // default, so an unlisted value never throws.
                                switch (i)
                                {
                                    case AIModifier.Schizophrenic:
                                        AddContent(Language.Current.GetValue("NSchizoMod"), LowerColor);
                                        break;
                                    case AIModifier.DoubleWaves:
                                        AddContent(Language.Current.GetValue("N2xMod"), LowerColor);
                                        break;
                                    case AIModifier.HalfWaves:
                                        AddContent(Language.Current.GetValue("N1/2Mod"), LowerColor);
                                        break;
                                    case AIModifier.NoWaves:
                                        AddContent(Language.Current.GetValue("NNoWavesMod"), LowerColor);
                                        break;
                                    case AIModifier.NuclearCommandStations:
                                        AddContent(Language.Current.GetValue("NNuclearMod"), LowerColor);
                                        break;
                                    case AIModifier.RevealRandomAITypes:
                                        AddContent(Language.Current.GetValue("NRevealRandomMod"), LowerColor);
                                        break;
                                    case AIModifier.NoWaveWarnings:
                                        AddContent(Language.Current.GetValue("NNoWaveWarnings"), LowerColor);
                                        break;
                                    case AIModifier.CrossPlanetWaves:
                                        AddContent(Language.Current.GetValue("NCrossPlanetWaves"), LowerColor);
                                        break;
                                }
                            }
                        }
                    }
                    break;
                // Same reverse lookup as the modifier tip, here over AIPlot from Avenger while its
                // integer value is below 5, using the plot name table.
                case Tip.LobbyAIPlot:
                    {
                        string plotName = STipData.SourceValue;

                        if (plotName == "")
                        {
                            return false;
                        }

                        ContentWidth = 400;

                        AddHeader(Language.Current.GetValue("TAIPlot"));
                        AddContent(Language.Current.GetValue("DAIPlot"));

                        for (AIPlot i = AIPlot.Avenger; (int)i < 5; i++)
                        {
                            string s = Language.CurrentAIPlots.GetValue(i.ToString());
                            if (s == plotName)
                            {
                                AddHeader(s, LowerColor);
                                // Only three plots have notes. A match on any other plot shows
                                // just the colored name.
                                switch (i)
                                {
                                    case AIPlot.Avenger:
                                        AddContent(Language.Current.GetValue("NAvenger"), LowerColor);
                                        break;
                                    case AIPlot.Defender:
                                        AddContent(Language.Current.GetValue("NDefender"), LowerColor);
                                        break;
                                    case AIPlot.WrathOfNature:
                                        AddContent(Language.Current.GetValue("NWrathOfNature"), LowerColor);
                                        break;
                                }
                            }
                        }
                    }
                    break;
                // Looks up the minor faction by exact Name in AIMinorFactionData.List. The first
                // match wins and the loop stops there.
                case Tip.LobbyAIMinorFaction:
                    {
                        string factionName = STipData.SourceValue;

                        if (factionName == "")
                        {
                            return false;
                        }

                        AIMinorFactionData minFaction = null;

                        foreach (AIMinorFactionData f in AIMinorFactionData.List)
                        {
                            if (f.Name == factionName)
                            {
                                minFaction = f;
                                break;
                            }
                        }

                        // An unknown name refuses the tip. The lines are already cleared at this
                        // point, and the panel's visibility is unchanged.
                        if (minFaction == null)
                        {
                            return false;
                        }

                        // Widest of the lobby list tips, so the faction description can run longer
                        // before it wraps.
                        ContentWidth = 500;

                        AddHeader(Language.Current.GetValue("TMinorFaction"));
                        AddContent(Language.Current.GetValue("DMinorFaction"));

                        AddHeader(minFaction.Name, LowerColor);
                        // The description key is the faction's Type followed by _Desc, looked up
                        // in the minor-faction language table rather than the main one.
                        AddContent(Language.CurrentMinorFactions.GetValue(minFaction.Type + "_Desc"), LowerColor);
                    }
                    break;
                // The expansion name only decides whether the tip appears. Every non-empty value
                // shows the same text.
                case Tip.LobbyExpansions:
                    {
                        string expansionName = STipData.SourceValue;

                        if (expansionName == "")
                        {
                            return false;
                        }

                        ContentWidth = 360;

                        AddHeader(Language.Current.GetValue("TExpansions"));
                        AddContent(Language.Current.GetValue("DExpansions"));
                    }
                    break;
                // SourceIndex picks a ship tier. Indexes 0 and 1 add a header and note, then one
                // line for each ship type in a database list that IsShipTypeDisabled does not
                // exclude. Index 2 adds only its header and note. Any other index throws.
                case Tip.LobbyAvailableShips:
                    ContentWidth = 300;
                    AddHeader(Language.Current.GetValue("TAvailShips"));
                    AddContent(Language.Current.GetValue("DAvailShips"));
                    switch (STipData.SourceIndex)
                    {
                        case 0:
                            // The title is upper-cased after lookup, so the language table can
                            // store it in normal case.
                            AddHeader(Language.Current.GetValue("TSimpleShips").ToUpper(), LowerColor);
                            AddContent(Language.Current.GetValue("NSimpleShips"), LowerColor);
                            // Each name is read by indexing ShipTypeData.Dictionary directly, so
                            // every type in the list needs an entry there.
                            foreach (ShipType s in DatabaseContent.SimpleShipTypeList)
                            {
                                if (!DatabaseContent.IsShipTypeDisabled(s, true, true))
                                {
                                    // The " - " prefix makes each ship its own indented-looking
                                    // line. Every name is measured separately, so a long list
                                    // makes the panel taller.
                                    AddContent(" - " + ShipTypeData.Dictionary[s].Name, LowerColor);
                                }
                            }
                            break;
                        case 1:
                            AddHeader(Language.Current.GetValue("TNormalShips").ToUpper(), LowerColor);
                            AddContent(Language.Current.GetValue("NNormalShips"), LowerColor);
                            foreach (ShipType s in DatabaseContent.ComplexShipTypeList)
                            {
                                if (!DatabaseContent.IsShipTypeDisabled(s, true, true))
                                {
                                    AddContent(" - " + ShipTypeData.Dictionary[s].Name, LowerColor);
                                }
                            }
                            break;
                        // This tier lists no ships, only the header and note.
                        case 2:
                            AddHeader(Language.Current.GetValue("TComplexShips").ToUpper(), LowerColor);
                            AddContent(Language.Current.GetValue("NComplexShips"), LowerColor);
                            break;
                        default:
                            throw new Exception("LobbyAvailableShips index " + STipData.SourceIndex + " not implemented.");
                    }
                    break;
                // Only indexes 0 and 1 exist. Any other index throws.
                case Tip.LobbyCombatStyle:
                    ContentWidth = 300;
                    AddHeader(Language.Current.GetValue("TLobbyCombatStyle"));
                    AddContent(Language.Current.GetValue("DLobbyCombatStyle"));
                    switch (STipData.SourceIndex)
                    {
                        case 0:
                            AddHeader(Language.Current.GetValue("TLobbyCombatNormal"), LowerColor);
                            AddContent(Language.Current.GetValue("NLobbyCombatNormal"), LowerColor);
                            break;
                        case 1:
                            AddHeader(Language.Current.GetValue("TLobbyCombatFast"), LowerColor);
                            AddContent(Language.Current.GetValue("NLobbyCombatFast"), LowerColor);
                            break;
                        default:
                            throw new Exception("LobbyCombatStyle index " + STipData.SourceIndex + " not implemented.");
                    }
                    break;
                // SourceItem is expected to be a MapStyleEntry. Anything else, null included,
                // gives a warning header with no note.
                case Tip.LobbyMapStyle:
                    ContentWidth = 300;
                    AddHeader(Language.Current.GetValue("TMapStyle"));
                    AddContent(Language.Current.GetValue("DMapStyle"));
                    // Declared without braces, so o is in scope for the whole switch block, like
                    // td and type further down. Its name can't be reused in another case.
                    object o = STipData.SourceItem;
                    if (o == null || !(o is MapStyleEntry))
                    {
                        // This warning is a literal string, so it is not translated like the other
                        // lines.
                        AddHeader("No map style selected!", LowerColor);
                    }
                    else
                    {
                        MapStyleEntry e = (MapStyleEntry)o;
                        // The header is the entry's ToString, upper-cased.
                        AddHeader(e.ToString().ToUpper(), LowerColor);
                        // Every MapStyle value needs a case here. An unhandled style throws, so a
                        // new map style also needs a note key added here.
                        switch (e.Style)
                        {
                            case MapStyle.Simple:
                                AddContent(Language.Current.GetValue("NMapSimple"), LowerColor);
                                break;
                            case MapStyle.Simple_Hubs:
                                AddContent(Language.Current.GetValue("NMapSimpleHubs"), LowerColor);
                                break;
                            case MapStyle.Realistic:
                                AddContent(Language.Current.GetValue("NMapReal"), LowerColor);
                                break;
                            case MapStyle.Realistic_Hubs:
                                AddContent(Language.Current.GetValue("NMapRealHubs"), LowerColor);
                                break;
                            case MapStyle.EXP1_Tree:
                                AddContent(Language.Current.GetValue("NMapTree"), LowerColor);
                                break;
                            case MapStyle.EXP1_Spokes:
                                AddContent(Language.Current.GetValue("NMapSpokes"), LowerColor);
                                break;
                            case MapStyle.EXP1_Snake:
                                AddContent(Language.Current.GetValue("NMapSnake"), LowerColor);
                                break;
                            case MapStyle.EXP1_Vines:
                                AddContent(Language.Current.GetValue("NMapVines"), LowerColor);
                                break;
                            case MapStyle.EXP1_Grid:
                                AddContent(Language.Current.GetValue("NMapGrid"), LowerColor);
                                break;
                            case MapStyle.EXP2_ConcentricCircles:
                                AddContent(Language.Current.GetValue("NMapConcentricCircles"), LowerColor);
                                break;
                            case MapStyle.EXP2_XShaped:
                                AddContent(Language.Current.GetValue("NMapXShaped"), LowerColor);
                                break;
                            default:
                                throw new Exception("LobbyMapStyle style " + e.Style + " not implemented.");
                        }
                    }
                    break;
                // The two automatic AI progress tips follow the plain pattern at width 300.
                case Tip.LobbyAutoAIProgressAmount:
                    ContentWidth = 300;
                    AddHeader(Language.Current.GetValue("TAutoAIProgAmnt"));
                    AddContent(Language.Current.GetValue("DAutoAIProgAmnt"));
                    break;
                case Tip.LobbyAutoAIProgressMinutes:
                    ContentWidth = 300;
                    AddHeader(Language.Current.GetValue("TAutoAIProgTime"));
                    AddContent(Language.Current.GetValue("DAutoAIProgTime"));
                    break;
                #endregion
                #region Misc Ship Tips
                // Second-pass lines for the ship-toggle tips. ContentWidth was already set to 350
                // by the first switch.
                case Tip.LobbyAstroTrains:
                    AddHeader(Language.Current.GetValue("TAstroTrains"), LowerColor);
                    AddContent(Language.Current.GetValue("NAstroTrains"), LowerColor);
                    break;
                case Tip.LobbyCloaking:
                    AddHeader(Language.Current.GetValue("TCloaking"), LowerColor);
                    AddContent(Language.Current.GetValue("NCloaking"), LowerColor);
                    break;
                // Heavy defense adds three header and content pairs, all in LowerColor, where the
                // other toggles add one.
                case Tip.LobbyHeavyDefense:
                    AddHeader(Language.Current.GetValue("THeavyDefense"), LowerColor);
                    AddContent(Language.Current.GetValue("NHeavyDefense1"), LowerColor);
                    AddHeader(Language.Current.GetValue("NHeavyDefense2"), LowerColor);
                    AddContent(Language.Current.GetValue("NHeavyDefense3"), LowerColor);
                    AddHeader(Language.Current.GetValue("NHeavyDefense4"), LowerColor);
                    AddContent(Language.Current.GetValue("NHeavyDefense5"), LowerColor);
                    break;
                case Tip.LobbyMines:
                    AddHeader(Language.Current.GetValue("TMines"), LowerColor);
                    AddContent(Language.Current.GetValue("NMines"), LowerColor);
                    break;
                case Tip.LobbyParasites:
                    AddHeader(Language.Current.GetValue("TParasites"), LowerColor);
                    AddContent(Language.Current.GetValue("NParasites"), LowerColor);
                    break;
                case Tip.LobbyStarships:
                    AddHeader(Language.Current.GetValue("TStarships"), LowerColor);
                    AddContent(Language.Current.GetValue("NStarships"), LowerColor);
                    break;
                case Tip.LobbyTeleporting:
                    AddHeader(Language.Current.GetValue("TTeleporting"), LowerColor);
                    AddContent(Language.Current.GetValue("NTeleporting"), LowerColor);
                    break;
                case Tip.LobbyTractorBeams:
                    AddHeader(Language.Current.GetValue("TTractorBeams"), LowerColor);
                    AddContent(Language.Current.GetValue("NTractorBeams"), LowerColor);
                    break;
                case Tip.LobbyTurrets:
                    AddHeader(Language.Current.GetValue("TTurrets"), LowerColor);
                    AddContent(Language.Current.GetValue("NTurrets"), LowerColor);
                    break;
                // AI type tip: general text first, then a section for the type held by the lobby
                // player slot found in SourceItem.
                case Tip.LobbyAIType:
                    ContentWidth = 300;
                    AddHeader(Language.Current.GetValue("TAIType"));
                    AddContent(Language.Current.GetValue("DAIType"));

                    AITypeData td = null;

                    // Any failure while reading the slot is swallowed, for example a SourceItem of
                    // another type or a null slot. That leaves td null, which becomes AIType.None
                    // below.
                    try
                    {
                        td = ((AIWar.Windows.Lobby.PlayerSlot)STipData.SourceItem).TypeData;
                    }
                    catch
                    {
                    }

                    AIType type = AIType.None;

                    if (td != null)
                    {
                        type = td.AIType;
                    }

                    // Every AIType value reaching here needs a case. Values without one go to the
                    // default and throw.
                    switch (type)
                    {
                        #region AIType_None
                        // None adds no extra lines, so the tip shows only the general AI type
                        // text.
                        case AIType.None:
                            break;
                        #endregion
                        #region AIType_Assassin
                        // Named types share one layout. The three-argument AddHeader adds the name
                        // plus a difficulty line, then comes a note, then a subsection headed by
                        // unique or extra ships. Several cases reuse the same text keys, such as
                        // UAIUniqueNone.
                        case AIType.Assassin:
                            AddHeader(Language.Current.GetValue("TAITAssassin"), LowerColor, type);
                            AddContent(Language.Current.GetValue("NAITAssassin"), LowerColor);
                            AddHeader(Language.Current.GetValue("TAIUniqueShips"), LowerColor);
                            AddContent(Language.Current.GetValue("UAIUniqueNone"), LowerColor);
                            break;
                        #endregion
                        #region AIType_Attritioner
                        case AIType.Attritioner:
                            AddHeader(Language.Current.GetValue("TAITAttritioner"), LowerColor, type);
                            AddContent(Language.Current.GetValue("NAITAttritioner"), LowerColor);
                            AddHeader(Language.Current.GetValue("TAIUniqueShips"), LowerColor);
                            AddContent(Language.Current.GetValue("UAITAttritioner"), LowerColor);
                            break;
                        #endregion
                        #region AIType_Backdoor_Hacker
                        // Types with an extra-ships subsection use the TAIExtraShips header and a
                        // key beginning with E, where others use TAIUniqueShips and a key
                        // beginning with U.
                        case AIType.Backdoor_Hacker:
                            AddHeader(Language.Current.GetValue("TAITBackHacker"), LowerColor, type);
                            AddContent(Language.Current.GetValue("NAITBackHacker"), LowerColor);
                            AddHeader(Language.Current.GetValue("TAIExtraShips"), LowerColor);
                            AddContent(Language.Current.GetValue("EAITBackHacker"), LowerColor);
                            break;
                        #endregion
                        #region AIType_Bully
                        case AIType.Bully:
                            AddHeader(Language.Current.GetValue("TAITBully"), LowerColor, type);
                            AddContent(Language.Current.GetValue("NAITBully"), LowerColor);
                            AddHeader(Language.Current.GetValue("TAIUniqueShips"), LowerColor);
                            AddContent(Language.Current.GetValue("UAIUniqueNone"), LowerColor);
                            break;
                        #endregion
                        #region AIType_Counter_Spy
                        case AIType.Counter_Spy:
                            AddHeader(Language.Current.GetValue("TAITCounterSpy"), LowerColor, type);
                            AddContent(Language.Current.GetValue("NAITCounterSpy"), LowerColor);
                            AddHeader(Language.Current.GetValue("TAIUniqueShips"), LowerColor);
                            AddContent(Language.Current.GetValue("UAITCounterSpy"), LowerColor);
                            break;
                        #endregion
                        #region AIType_Entrenched_Homeworlder
                        case AIType.Entrenched_Homeworlder:
                            AddHeader(Language.Current.GetValue("TAITEntHomeworld"), LowerColor, type);
                            AddContent(Language.Current.GetValue("NAITEntHomeworld"), LowerColor);
                            AddHeader(Language.Current.GetValue("TAIUniqueShips"), LowerColor);
                            AddContent(Language.Current.GetValue("UAITEntHomeworld"), LowerColor);
                            break;
                        #endregion
                        #region AIType_Feeding_Parasite
                        case AIType.Feeding_Parasite:
                            AddHeader(Language.Current.GetValue("TAITParasite"), LowerColor, type);
                            AddContent(Language.Current.GetValue("NAITParasite"), LowerColor);
                            AddHeader(Language.Current.GetValue("TAIExtraShips"), LowerColor);
                            AddContent(Language.Current.GetValue("EAITParasite"), LowerColor);
                            break;
                        #endregion
                        #region AIType_Fortress_Baron
                        case AIType.Fortress_Baron:
                            AddHeader(Language.Current.GetValue("TAITFortress"), LowerColor, type);
                            AddContent(Language.Current.GetValue("NAITFortress"), LowerColor);
                            AddHeader(Language.Current.GetValue("TAIUniqueShips"), LowerColor);
                            AddContent(Language.Current.GetValue("UAITFortress"), LowerColor);
                            break;
                        #endregion
                        #region AIType_Mad_Bomber
                        case AIType.Mad_Bomber:
                            AddHeader(Language.Current.GetValue("TAITMadBomber"), LowerColor, type);
                            AddContent(Language.Current.GetValue("NAITMadBomber"), LowerColor);
                            AddHeader(Language.Current.GetValue("TAIUniqueShips"), LowerColor);
                            AddContent(Language.Current.GetValue("UAITMadBomber"), LowerColor);
                            break;
                        #endregion
                        #region AIType_Mine_Enthusiast
                        case AIType.Mine_Enthusiast:
                            AddHeader(Language.Current.GetValue("TAITMine"), LowerColor, type);
                            AddContent(Language.Current.GetValue("NAITMine"), LowerColor);
                            AddHeader(Language.Current.GetValue("TAIUniqueShips"), LowerColor);
                            AddContent(Language.Current.GetValue("UAIUniqueNone"), LowerColor);
                            break;
                        #endregion
                        #region AIType_Random_Easier
                        // Random types list their members instead. FillWorkingList rebuilds the
                        // static AITypeData.WorkingList from six flags, and each entry's Name
                        // becomes one content line. The flag pattern differs from case to case,
                        // and it decides which names are listed.
                        case AIType.Random_Easier:
                            AddHeader(Language.Current.GetValue("TAITRandomEasy"), LowerColor, type);
                            AddContent(Language.Current.GetValue("NAITRandomEasy"), LowerColor);
                            AddHeader(Language.Current.GetValue("TAIIncludes"), LowerColor);
                            // The list is rebuilt on every call, so the names reflect the type
                            // data at the moment the tip is built.
                            AITypeData.FillWorkingList(true, false, false, false, false, false);
                            foreach (AITypeData t in AITypeData.WorkingList)
                            {
                                AddContent(t.Name, LowerColor);
                            }
                            break;
                        #endregion
                        #region AIType_Random_Moderate
                        case AIType.Random_Moderate:
                            AddHeader(Language.Current.GetValue("TAITRandomModer"), LowerColor, type);
                            AddContent(Language.Current.GetValue("NAITRandomModer"), LowerColor);
                            AddHeader(Language.Current.GetValue("TAIIncludes"), LowerColor);
                            AITypeData.FillWorkingList(false, true, false, false, false, false);
                            foreach (AITypeData t in AITypeData.WorkingList)
                            {
                                AddContent(t.Name, LowerColor);
                            }
                            break;
                        #endregion
                        #region AIType_Random_Moderate_And_Easier
                        case AIType.Random_Moderate_And_Easier:
                            AddHeader(Language.Current.GetValue("TAITRandomModerEasy"), LowerColor, type);
                            AddContent(Language.Current.GetValue("NAITRandomModerEasy"), LowerColor);
                            AddHeader(Language.Current.GetValue("TAIIncludes"), LowerColor);
                            AITypeData.FillWorkingList(true, true, false, false, false, false);
                            foreach (AITypeData t in AITypeData.WorkingList)
                            {
                                AddContent(t.Name, LowerColor);
                            }
                            break;
                        #endregion
                        #region AIType_Random_Harder
                        case AIType.Random_Harder:
                            AddHeader(Language.Current.GetValue("TAITRandomHard"), LowerColor, type);
                            AddContent(Language.Current.GetValue("NAITRandomHard"), LowerColor);
                            AddHeader(Language.Current.GetValue("TAIIncludes"), LowerColor);

							// Two flags are true here, so this list combines the sets those flags
							// select.
							AITypeData.FillWorkingList(false, false, true, true, false, false);
							
                            foreach (AITypeData t in AITypeData.WorkingList)
                            {
                                AddContent(t.Name, LowerColor);
                            }
                            break;
                        #endregion
                        #region AIType_Random_Harder_Non_Technologist
                        case AIType.Random_Harder_Non_Technologist:
                            AddHeader(Language.Current.GetValue("TAITRandomHardNonTechno"), LowerColor, type);
                            AddContent(Language.Current.GetValue("NAITRandomHardNonTechno"), LowerColor);
                            AddHeader(Language.Current.GetValue("TAIIncludes"), LowerColor);
                            AITypeData.FillWorkingList(false, false, true, false, false, false);
                            foreach (AITypeData t in AITypeData.WorkingList)
                            {
                                AddContent(t.Name, LowerColor);
                            }
                            break;
                        #endregion
                        #region AIType_Random_All
                        // Adds one localized line in place of a list of names.
                        case AIType.Random_All:
                            AddHeader(Language.Current.GetValue("TAITRandomAll"), LowerColor, type);
                            AddContent(Language.Current.GetValue("NAITRandomAll"), LowerColor);
                            AddHeader(Language.Current.GetValue("TAIIncludes"), LowerColor);
                            AddContent(Language.Current.GetValue("NAIIncludesAll"), LowerColor);
                            break;
                        #endregion
                        #region AIType_Random_All_Non_Technologist
                        // The names listed here appear under the header keyed
                        // TAIIncludesAllExcept, with a flag pattern of their own.
                        case AIType.Random_All_Non_Technologist:
                            AddHeader(Language.Current.GetValue("TAITRandomAllNonTechno"), LowerColor, type);
                            AddContent(Language.Current.GetValue("NAITRandomAllNonTechno"), LowerColor);
                            AddHeader(Language.Current.GetValue("TAIIncludesAllExcept"), LowerColor);
							AITypeData.FillWorkingList(false, false, false, false, true, false);
                            foreach (AITypeData t in AITypeData.WorkingList)
                            {
                                AddContent(t.Name, LowerColor);
                            }
                            break;
                        #endregion
                        #region AIType_Scorched_Earth
                        case AIType.Scorched_Earth:
                            AddHeader(Language.Current.GetValue("TAITScorched"), LowerColor, type);
                            AddContent(Language.Current.GetValue("NAITScorched"), LowerColor);
                            AddHeader(Language.Current.GetValue("TAIUniqueShips"), LowerColor);
                            AddContent(Language.Current.GetValue("UAIUniqueNone"), LowerColor);
                            break;
                        #endregion
                        #region AIType_Shadow_Master
                        // This case has both an extra-ships and a unique-ships section. It shares
                        // EAITStealth with Stealth_Master.
                        case AIType.Shadow_Master:
                            AddHeader(Language.Current.GetValue("TAITShadow"), LowerColor, type);
                            AddContent(Language.Current.GetValue("NAITShadow"), LowerColor);
                            AddHeader(Language.Current.GetValue("TAIExtraShips"), LowerColor);
                            AddContent(Language.Current.GetValue("EAITStealth"), LowerColor);
                            AddHeader(Language.Current.GetValue("TAIUniqueShips"), LowerColor);
                            AddContent(Language.Current.GetValue("UAITShadow"), LowerColor);
                            break;
                        #endregion
                        #region AIType_Sledge_Hammer
                        case AIType.Sledge_Hammer:
                            AddHeader(Language.Current.GetValue("TAITHammer"), LowerColor, type);
                            AddContent(Language.Current.GetValue("NAITHammer"), LowerColor);
                            AddHeader(Language.Current.GetValue("TAIUniqueShips"), LowerColor);
                            AddContent(Language.Current.GetValue("UAIUniqueNone"), LowerColor);
                            break;
                        #endregion
                        #region AIType_Special_Forces_Captain
                        case AIType.Special_Forces_Captain:
                            AddHeader(Language.Current.GetValue("TAITSpecialForces"), LowerColor, type);
                            AddContent(Language.Current.GetValue("NAITSpecialForces"), LowerColor);
                            AddHeader(Language.Current.GetValue("TAIUniqueShips"), LowerColor);
                            AddContent(Language.Current.GetValue("UAIUniqueNone"), LowerColor);
                            break;
                        #endregion
                        #region AIType_Stealth_Master
                        case AIType.Stealth_Master:
                            AddHeader(Language.Current.GetValue("TAITStealth"), LowerColor, type);
                            AddContent(Language.Current.GetValue("NAITStealth"), LowerColor);
                            AddHeader(Language.Current.GetValue("TAIExtraShips"), LowerColor);
                            AddContent(Language.Current.GetValue("EAITStealth"), LowerColor);
                            break;
                        #endregion
                        #region AIType_Technologist_Homeworlder
                        // Reuses UAITEntHomeworld, the same key as the Entrenched_Homeworlder
                        // case.
                        case AIType.Technologist_Homeworlder:
                            AddHeader(Language.Current.GetValue("TAITTechHomeworld"), LowerColor, type);
                            AddContent(Language.Current.GetValue("NAITTechHomeworld"), LowerColor);
                            AddHeader(Language.Current.GetValue("TAIUniqueShips"), LowerColor);
                            AddContent(Language.Current.GetValue("UAITEntHomeworld"), LowerColor);
                            break;
                        #endregion
                        #region AIType_Technologist_Parasite
                        case AIType.Technologist_Parasite:
                            AddHeader(Language.Current.GetValue("TAITTechParasite"), LowerColor, type);
                            AddContent(Language.Current.GetValue("NAITTechParasite"), LowerColor);
                            AddHeader(Language.Current.GetValue("TAIExtraShips"), LowerColor);
                            AddContent(Language.Current.GetValue("EAITParasite"), LowerColor);
                            break;
                        #endregion
                        #region AIType_Technologist_Raider
                        case AIType.Technologist_Raider:
                            AddHeader(Language.Current.GetValue("TAITTechRaider"), LowerColor, type);
                            AddContent(Language.Current.GetValue("NAITTechRaider"), LowerColor);
                            AddHeader(Language.Current.GetValue("TAIExtraShips"), LowerColor);
                            AddContent(Language.Current.GetValue("EAITRaider"), LowerColor);
                            break;
                        #endregion
                        #region AIType_Technologist_Sledge_Hammer
                        case AIType.Technologist_Sledge_Hammer:
                            AddHeader(Language.Current.GetValue("TAITTechHammer"), LowerColor, type);
                            AddContent(Language.Current.GetValue("NAITTechHammer"), LowerColor);
                            AddHeader(Language.Current.GetValue("TAIUniqueShips"), LowerColor);
                            AddContent(Language.Current.GetValue("UAIUniqueNone"), LowerColor);
                            break;
                        #endregion
                        #region AIType_Technologist_Turtle
                        case AIType.Technologist_Turtle:
                            AddHeader(Language.Current.GetValue("TAITTechTurtle"), LowerColor, type);
                            AddContent(Language.Current.GetValue("NAITTechTurtle"), LowerColor);
                            AddHeader(Language.Current.GetValue("TAIUniqueShips"), LowerColor);
                            AddContent(Language.Current.GetValue("UAIUniqueNone"), LowerColor);
                            break;
                        #endregion
                        #region AIType_Teleporter_Turtle
                        case AIType.Teleporter_Turtle:
                            AddHeader(Language.Current.GetValue("TAITTeleTurtle"), LowerColor, type);
                            AddContent(Language.Current.GetValue("NAITTeleTurtle"), LowerColor);
                            AddHeader(Language.Current.GetValue("TAIExtraShips"), LowerColor);
                            AddContent(Language.Current.GetValue("EAITTeleTurtle"), LowerColor);
                            break;
                        #endregion
                        #region AIType_The_Core
                        case AIType.The_Core:
                            AddHeader(Language.Current.GetValue("TAITCore"), LowerColor, type);
                            AddContent(Language.Current.GetValue("NAITCore"), LowerColor);
                            AddHeader(Language.Current.GetValue("TAIExtraShips"), LowerColor);
                            AddContent(Language.Current.GetValue("EAITCore"), LowerColor);
                            break;
                        #endregion
                        #region AIType_The_Tank
                        case AIType.The_Tank:
                            AddHeader(Language.Current.GetValue("TAITTank"), LowerColor, type);
                            AddContent(Language.Current.GetValue("NAITTank"), LowerColor);
                            AddHeader(Language.Current.GetValue("TAIExtraShips"), LowerColor);
                            AddContent(Language.Current.GetValue("EAITTank"), LowerColor);
                            break;
                        #endregion
                        #region AIType_Train_Master
                        case AIType.Train_Master:
                            AddHeader(Language.Current.GetValue("TAITTrain"), LowerColor, type);
                            AddContent(Language.Current.GetValue("NAITTrain"), LowerColor);
                            AddHeader(Language.Current.GetValue("TAIExtraShips"), LowerColor);
                            AddContent(Language.Current.GetValue("EAITTrain"), LowerColor);
                            break;
                        #endregion
                        #region AIType_Turtle
                        case AIType.Turtle:
                            AddHeader(Language.Current.GetValue("TAITTurtle"), LowerColor, type);
                            AddContent(Language.Current.GetValue("NAITTurtle"), LowerColor);
                            AddHeader(Language.Current.GetValue("TAIUniqueShips"), LowerColor);
                            AddContent(Language.Current.GetValue("UAIUniqueNone"), LowerColor);
                            break;
                        #endregion
                        #region AIType_Vicious_Raider
                        case AIType.Vicious_Raider:
                            AddHeader(Language.Current.GetValue("TAITRaider"), LowerColor, type);
                            AddContent(Language.Current.GetValue("NAITRaider"), LowerColor);
                            AddHeader(Language.Current.GetValue("TAIExtraShips"), LowerColor);
                            AddContent(Language.Current.GetValue("EAITRaider"), LowerColor);
                            break;
                        #endregion
                        #region AIType_Alarmist
                        case AIType.Alarmist:
                            AddHeader(Language.Current.GetValue("TAITAlarmist"), LowerColor, type);
                            AddContent(Language.Current.GetValue("NAITAlarmist"), LowerColor);
                            AddHeader(Language.Current.GetValue("TAIUniqueShips"), LowerColor);
                            AddContent(Language.Current.GetValue("UAITAlarmist"), LowerColor);
                            break;
                        #endregion
                        #region AIType_Raid_Engine
                        case AIType.Raid_Engine:
                            AddHeader(Language.Current.GetValue("TAITRaidEngine"), LowerColor, type);
                            AddContent(Language.Current.GetValue("NAITRaidEngine"), LowerColor);
                            AddHeader(Language.Current.GetValue("TAIUniqueShips"), LowerColor);
                            AddContent(Language.Current.GetValue("UAITRaidEngine"), LowerColor);
                            break;
                        #endregion
                        #region AIType_Camouflager
                        case AIType.Camouflager:
                            AddHeader(Language.Current.GetValue("TAITCamouflager"), LowerColor, type);
                            AddContent(Language.Current.GetValue("NAITCamouflager"), LowerColor);
                            AddHeader(Language.Current.GetValue("TAIUniqueShips"), LowerColor);
                            AddContent(Language.Current.GetValue("UAIUniqueNone"), LowerColor);
                            break;
                        #endregion
                        #region AIType_Experimentalist
                        case AIType.Experimentalist:
                            AddHeader(Language.Current.GetValue("TAITExperimentalist"), LowerColor, type);
                            AddContent(Language.Current.GetValue("NAITExperimentalist"), LowerColor);
                            AddHeader(Language.Current.GetValue("TAIExtraShips"), LowerColor);
                            AddContent(Language.Current.GetValue("EAITExperimentalist"), LowerColor);
                            break;
                        #endregion
                        #region AIType_StarfleetCommander
                        case AIType.StarfleetCommander:
                            AddHeader(Language.Current.GetValue("TAITStarfleetCommander"), LowerColor, type);
                            AddContent(Language.Current.GetValue("NAITStarfleetCommander"), LowerColor);
                            AddHeader(Language.Current.GetValue("TAIUniqueShips"), LowerColor);
                            AddContent(Language.Current.GetValue("UAIUniqueNone"), LowerColor);
                            break;
                        #endregion
                        #region AIType_ZenithDescendant
                        case AIType.ZenithDescendant:
                            AddHeader(Language.Current.GetValue("TAITZenithDescendant"), LowerColor, type);
                            AddContent(Language.Current.GetValue("NAITZenithDescendant"), LowerColor);
                            AddHeader(Language.Current.GetValue("TAIExtraShips"), LowerColor);
                            AddContent(Language.Current.GetValue("EAITZenithDescendant"), LowerColor);
                            break;
                        #endregion
                        #region AIType_Golemite
                        case AIType.Golemite:
                            AddHeader(Language.Current.GetValue("TAITGolemite"), LowerColor, type);
                            AddContent(Language.Current.GetValue("NAITGolemite"), LowerColor);
                            AddHeader(Language.Current.GetValue("TAIUniqueShips"), LowerColor);
                            AddContent(Language.Current.GetValue("UAITGolemite"), LowerColor);
                            break;
                        #endregion
                        #region AIType_SpeedRacer
                        case AIType.SpeedRacer:
                            AddHeader(Language.Current.GetValue("TAITSpeedRacer"), LowerColor, type);
                            AddContent(Language.Current.GetValue("NAITSpeedRacer"), LowerColor);
                            AddHeader(Language.Current.GetValue("TAIUniqueShips"), LowerColor);
                            AddContent(Language.Current.GetValue("UAIUniqueNone"), LowerColor);
                            break;
                        #endregion
                        #region AIType_Peacemaker
                        case AIType.Peacemaker:
                            AddHeader(Language.Current.GetValue("TAITPeacemaker"), LowerColor, type);
                            AddContent(Language.Current.GetValue("NAITPeacemaker"), LowerColor);
                            AddHeader(Language.Current.GetValue("TAIExtraShips"), LowerColor);
                            AddContent(Language.Current.GetValue("EAITPeacemaker"), LowerColor);
                            break;
                        #endregion
                        #region AIType_RadarJammer
                        case AIType.RadarJammer:
                            AddHeader(Language.Current.GetValue("TAITRadarJammer"), LowerColor, type);
                            AddContent(Language.Current.GetValue("NAITRadarJammer"), LowerColor);
                            AddHeader(Language.Current.GetValue("TAIExtraShips"), LowerColor);
                            AddContent(Language.Current.GetValue("EAITRadarJammer"), LowerColor);
                            break;
                        #endregion
                        #region AIType_OneWayDoormaster
                        case AIType.OneWayDoormaster:
                            AddHeader(Language.Current.GetValue("TAITOneWayDoormaster"), LowerColor, type);
                            AddContent(Language.Current.GetValue("NAITOneWayDoormaster"), LowerColor);
                            AddHeader(Language.Current.GetValue("TAIExtraShips"), LowerColor);
                            AddContent(Language.Current.GetValue("EAITOneWayDoormaster"), LowerColor);
                            break;
                        #endregion
                        #region AIType_TagTeamer
                        case AIType.TagTeamer:
                            AddHeader(Language.Current.GetValue("TAITTagTeamer"), LowerColor, type);
                            AddContent(Language.Current.GetValue("NAITTagTeamer"), LowerColor);
                            AddHeader(Language.Current.GetValue("TAIUniqueShips"), LowerColor);
                            AddContent(Language.Current.GetValue("UAIUniqueNone"), LowerColor);
                            break;
                        #endregion
                        #region AIType_ShieldNinny
                        case AIType.ShieldNinny:
                            AddHeader(Language.Current.GetValue("TAITShieldNinny"), LowerColor, type);
                            AddContent(Language.Current.GetValue("NAITShieldNinny"), LowerColor);
                            AddHeader(Language.Current.GetValue("TAIExtraShips"), LowerColor);
                            AddContent(Language.Current.GetValue("EAITShieldNinny"), LowerColor);
                            break;
                        #endregion
                        #region AIType_GravDriller
                        case AIType.GravDriller:
                            AddHeader(Language.Current.GetValue("TAITGravDriller"), LowerColor, type);
                            AddContent(Language.Current.GetValue("NAITGravDriller"), LowerColor);
                            AddHeader(Language.Current.GetValue("TAIExtraShips"), LowerColor);
                            AddContent(Language.Current.GetValue("EAITGravDriller"), LowerColor);
                            break;
                        #endregion
                        #region AIType_NeinzulClusterBomber
                        case AIType.NeinzulClusterBomber:
                            AddHeader(Language.Current.GetValue("TAITNeinzulClusterBomber"), LowerColor, type);
                            AddContent(Language.Current.GetValue("NAITNeinzulClusterBomber"), LowerColor);
                            AddHeader(Language.Current.GetValue("TAIExtraShips"), LowerColor);
                            AddContent(Language.Current.GetValue("EAITNeinzulClusterBomber"), LowerColor);
                            break;
                        #endregion
                        #region AIType_NeinzulViralEnthusiast
                        case AIType.NeinzulViralEnthusiast:
                            AddHeader(Language.Current.GetValue("TAITNeinzulViralEnthusiast"), LowerColor, type);
                            AddContent(Language.Current.GetValue("NAITNeinzulViralEnthusiast"), LowerColor);
                            AddHeader(Language.Current.GetValue("TAIExtraShips"), LowerColor);
                            AddContent(Language.Current.GetValue("EAITNeinzulViralEnthusiast"), LowerColor);
                            break;
                        #endregion
                        #region AIType_NeinzulNester
                        case AIType.NeinzulNester:
                            AddHeader(Language.Current.GetValue("TAITNeinzulNester"), LowerColor, type);
                            AddContent(Language.Current.GetValue("NAITNeinzulNester"), LowerColor);
                            AddHeader(Language.Current.GetValue("TAIExtraShips"), LowerColor);
                            AddContent(Language.Current.GetValue("EAITNeinzulNester"), LowerColor);
                            break;
                        #endregion
                        #region AIType_NeinzulYoungster
                        case AIType.NeinzulYoungster:
                            AddHeader(Language.Current.GetValue("TAITNeinzulYoungster"), LowerColor, type);
                            AddContent(Language.Current.GetValue("NAITNeinzulYoungster"), LowerColor);
                            AddHeader(Language.Current.GetValue("TAIUniqueShips"), LowerColor);
                            AddContent(Language.Current.GetValue("UAIUniqueNone"), LowerColor);
                            break;
                        #endregion
                        #region AIType_SupportCorps
                        case AIType.SupportCorps:
                            AddHeader(Language.Current.GetValue("TAITSupportCorps"), LowerColor, type);
                            AddContent(Language.Current.GetValue("NAITSupportCorps"), LowerColor);
                            AddHeader(Language.Current.GetValue("TAIUniqueShips"), LowerColor);
                            AddContent(Language.Current.GetValue("UAIUniqueNone"), LowerColor);
                            break;
                        #endregion
                        #region AIType_WarpJumper
                        case AIType.WarpJumper:
                            AddHeader(Language.Current.GetValue("TAITWarpJumper"), LowerColor, type);
                            AddContent(Language.Current.GetValue("NAITWarpJumper"), LowerColor);
                            AddHeader(Language.Current.GetValue("TAIUniqueShips"), LowerColor);
                            AddContent(Language.Current.GetValue("UAIUniqueNone"), LowerColor);
                            break;
                        #endregion
                        // Reached for any AIType value that has no case above.
                        default:
                            throw new Exception("LobbyAIType value " + type + " not implemented.");
                    }
                    break;
                // Ship tips are built from the unit's own text lines instead of language keys.
                // They have no title line and wrap at a wide 800 pixels.
                case Tip.LobbyShipType:
                    {
                        // Without a prototype there is nothing to describe, so the tip is refused.
                        if (STipData.SourcePrototype == null)
                        {
                            return false;
                        }

                        ContentWidth = 800;

                        // With no renderer, no lines are added. SetText still shows the panel at
                        // its empty size of 10 × 10, which is the borders alone.
                        if (Game.Instance.renderer != null)
                        {
                            List<TextLine> textLines = STipData.SourcePrototype.UnitData.GetTextLines(Game.Instance.renderer, false);

                            // Lines are copied in the order GetTextLines returns them, each
                            // keeping its own color.
                            foreach (TextLine TL in textLines)
                            {
                                // Lines whose descriptor is St or Wr are left out of the tip.
                                if (TL.Descriptor == "St" || TL.Descriptor == "Wr")
                                {
                                    continue;
                                }
                                else if (TL.UnitTypePurposeID == 1)
                                {
                                    // Lines with UnitTypePurposeID 1 are replaced by the unit
                                    // type's cost line. Such lines are skipped when they have no
                                    // UnitType.
                                    if (TL.UnitType != null)
                                    {
                                        // InnerColor is a packed 32-bit ARGB value, so its alpha
                                        // byte sets the text's opacity.
                                        AddContent(TL.UnitType.GetCostLineAsString(), Color.FromArgb(TL.InnerColor));
                                    }
                                }
                                else
                                {
                                    // All other lines use their drawn text as is.
                                    AddContent(TL.DrawnText, Color.FromArgb(TL.InnerColor));
                                }
                            }
                        }
                        break;
                    }
                #endregion

                #region Start Game Tips
                // Start-menu tips follow the plain title and description pattern at width 300.
                case Tip.StartGameCheckForUpdates:
                    ContentWidth = 300;
                    AddHeader(Language.Current.GetValue("TUpdates"));
                    AddContent(Language.Current.GetValue("DUpdates"));
                    break;
                case Tip.StartGameJoinMultiplayer:
                    ContentWidth = 300;
                    AddHeader(Language.Current.GetValue("TJoinGame"));
                    AddContent(Language.Current.GetValue("DJoinGame"));
                    break;
                case Tip.StartGameLoadSaved:
                    ContentWidth = 300;
                    AddHeader(Language.Current.GetValue("TLoadGame"));
                    AddContent(Language.Current.GetValue("DLoadGame"));
                    break;
                case Tip.StartGameTutorials:
                    ContentWidth = 300;
                    AddHeader(Language.Current.GetValue("TTutorials"));
                    AddContent(Language.Current.GetValue("DTutorials"));
                    break;
                case Tip.StartGameHighScores:
                    ContentWidth = 300;
                    AddHeader(Language.Current.GetValue("THighScores"));
                    AddContent(Language.Current.GetValue("DHighScores"));
                    break;
                case Tip.StartGameAchievements:
                    ContentWidth = 300;
                    AddHeader(Language.Current.GetValue("TAchievements"));
                    AddContent(Language.Current.GetValue("DAchievements"));
                    break;
                case Tip.StartGameHostNewGame:
                    ContentWidth = 300;
                    AddHeader(Language.Current.GetValue("THostGame"));
                    AddContent(Language.Current.GetValue("DHostGame"));
                    break;
                case Tip.StartGameQuit:
                    ContentWidth = 300;
                    AddHeader(Language.Current.GetValue("TQuitGame"));
                    AddContent(Language.Current.GetValue("DQuitGame"));
                    break;
                case Tip.StartGameProfiles:
                    ContentWidth = 300;
                    AddHeader(Language.Current.GetValue("TProfiles"));
                    AddContent(Language.Current.GetValue("DProfiles"));
                    break;
                case Tip.StartGameSettings:
                    ContentWidth = 300;
                    AddHeader(Language.Current.GetValue("TSettings"));
                    AddContent(Language.Current.GetValue("DSettings"));
                    break;
                #endregion
                #region Updates Tips
                // Update-screen tips follow the same plain pattern.
                case Tip.UpdatesCheckForUpdates:
                    ContentWidth = 300;
                    AddHeader(Language.Current.GetValue("TCheckForUpdates"));
                    AddContent(Language.Current.GetValue("DCheckForUpdates"));
                    break;
                case Tip.UpdatesAIWar:
                    ContentWidth = 300;
                    AddHeader(Language.Current.GetValue("TUpdatesAIWar"));
                    // The description depends on whether the Updates window's AI War button is
                    // enabled when the tip is built.
                    if (AIWar.Windows.Updates.Instance.btnAIWar.Enabled)
                    {
                        AddContent(Language.Current.GetValue("DUpdatesAIWar"));
                    }
                    else
                    {
                        AddContent(Language.Current.GetValue("DUpdatesAIWarDis"));
                    }
                    break;
                case Tip.UpdatesBeta:
                    ContentWidth = 300;
                    AddHeader(Language.Current.GetValue("TUpdatesBeta"));
                    AddContent(Language.Current.GetValue("DUpdatesBeta"));
                    break;
                case Tip.UpdatesZenith:
                    ContentWidth = 300;
                    AddHeader(Language.Current.GetValue("TUpdatesZenith"));
                    AddContent(Language.Current.GetValue("DUpdatesZenith"));
                    break;
                case Tip.UpdatesReleaseNotes:
                    ContentWidth = 300;
                    AddHeader(Language.Current.GetValue("TUpdatesReleaseNotes"));
                    AddContent(Language.Current.GetValue("DUpdatesReleaseNotes"));
                    break;
                case Tip.UpdatesManualInstall:
                    ContentWidth = 300;
                    AddHeader(Language.Current.GetValue("TUpdatesManualInstall"));
                    AddContent(Language.Current.GetValue("DUpdatesManualInstall"));
                    break;
                #endregion

                #region Settings Tips
                // The longest plain tip, wrapping at 750.
                case Tip.SettingsNetworkHelp:
                    ContentWidth = 750;
                    AddHeader(Language.Current.GetValue("TNetworkHelp"));
                    AddContent(Language.Current.GetValue("DNetworkHelp"));
                    break;
                    #endregion
            }

            {
                // Panel size is the widest line by the sum of the line heights, plus the border on
                // each axis. For lines of 200.7 × 14 and 120.4 × 28, MaxSize is 200.7 × 42. The
                // panel becomes 210 × 52, because the cast truncates before BORDER_2X is added.
                SizeF MaxSize = new SizeF(0, 0);

                // With no lines, MaxSize stays zero and the panel is just its 10 × 10 border.
                foreach (TipLine line in lines)
                {
                    if (line.Size.Width > MaxSize.Width)
                    {
                        MaxSize.Width = line.Size.Width;
                    }

                    MaxSize.Height += line.Size.Height;
                }

                // Width and Height must be set before placement, because the Top and Left
                // placements subtract the new size.
                Width = ((int)MaxSize.Width) + BORDER_2X;
                Height = ((int)MaxSize.Height) + BORDER_2X;
            }

            {
                // P starts in the source's parent coordinates, because Top, Left, Bottom and Right
                // are relative to the parent.
                Point P = new Point();

                // Top puts the tip above the source, aligned with its left edge: Source.Top 100
                // and Height 52 give Y = 100 - 52 - 5 = 43. Bottom and Right add OUTER_MARGIN past
                // the far edge. Left subtracts Width as well. A Side value without a case leaves P
                // at (0, 0).
                switch (STipData.TipData.Side)
                {
                    case TipSide.Top:
                        P.Y = STipData.Source.Top - Height - OUTER_MARGIN;
                        P.X = STipData.Source.Left;
                        break;
                    case TipSide.Bottom:
                        P.Y = STipData.Source.Bottom + OUTER_MARGIN;
                        P.X = STipData.Source.Left;
                        break;
                    case TipSide.Left:
                        P.Y = STipData.Source.Top;
                        P.X = STipData.Source.Left - Width - OUTER_MARGIN;
                        break;
                    case TipSide.Right:
                        P.Y = STipData.Source.Top;
                        P.X = STipData.Source.Right + OUTER_MARGIN;
                        break;
                }

                // When the source is the game window itself, the side calculation is discarded and
                // the tip is anchored at the LobbyOptions window's top-left corner.
                if (STipData.Source == Game.Instance)
                {
                    P.Y = AIWar.Windows.LobbyOptions.Instance.Top;
                    P.X = AIWar.Windows.LobbyOptions.Instance.Left;
                }

                // The point goes to screen coordinates through the parent when there is one,
                // otherwise through the source itself.
                if (STipData.Source.Parent == null)
                {
                    P = STipData.Source.PointToScreen(P);
                }
                else
                {
                    P = STipData.Source.Parent.PointToScreen(P);
                }

                // Converts back from screen coordinates into those of this panel's parent. This
                // requires Parent to be non-null.
                Location = this.Parent.PointToClient(P);

                // Clamping runs in two stages. Top and left are pulled up to 0 first, then bottom
                // and right are checked against the game window's display area. The later checks
                // win, so a tip larger than the display ends up aligned to its bottom or right
                // edge, with a negative Top or Left.
                if (Top < 0)
                {
                    Top = 0;
                }

                if (Left < 0)
                {
                    Left = 0;
                }

                // With a display 600 high and a tip of height 52 at Top 570, Top becomes 600 - 52
                // = 548.
                if (Bottom > Game.Instance.DisplayRectangle.Height)
                {
                    Top = Game.Instance.DisplayRectangle.Height - Height;
                }

                if (Right > Game.Instance.DisplayRectangle.Width)
                {
                    Left = Game.Instance.DisplayRectangle.Width - Width;
                }

                // Makes the panel visible, raises it above its sibling controls and requests a
                // repaint with the new lines.
                Visible = true;
                this.BringToFront();
                this.Invalidate();

            }

            return true;
        }

        /// <summary>
        /// Title-font line in the default color, measured at ContentWidth minus the border only.
        /// </summary>
        private void AddHeader(string Text)
        {
            lines.Add(new TipLine(Text, ContentWidth - BORDER_2X, HeaderFont));
        }

        /// <summary>
        /// Colored headers, like all content lines, are measured 4 pixels narrower than a plain
        /// header.
        /// </summary>
        private void AddHeader(string Text, Color C)
        {
            lines.Add(new TipLine(Text, ContentWidth - BORDER_2X - 4, HeaderFont, C));
        }

        /// <summary>
        /// Adds the header, then one difficulty line in the same color, chosen from the type's
        /// flags.
        /// </summary>
        private void AddHeader(string Text, Color C, AIType Type)
        {
            // Type must be a key in AITypeData.Dictionary, otherwise the lookup throws.
            AITypeData td = AITypeData.Dictionary[Type];

            lines.Add(new TipLine(Text, ContentWidth - BORDER_2X - 4, HeaderFont, C));

            // Flags are checked in the order easier, moderate, harder, so the first true flag
            // wins. A type with none of them gets no difficulty line.
            if (td.IsEasier)
            {
                AddContent(Language.Current.GetValue("NAITypeDiffEasy"), C);
            }
            else if (td.IsModerate)
            {
                AddContent(Language.Current.GetValue("NAITypeDiffModer"), C);
            }
            else if (td.IsHarder)
            {
                AddContent(Language.Current.GetValue("NAITypeDiffHard"), C);
            }
        }

        /// <summary>
        /// Body-font line in the default color.
        /// </summary>
        private void AddContent(string Text)
        {
            lines.Add(new TipLine(Text, ContentWidth - BORDER_2X - 4, ContentFont));
        }

        /// <summary>
        /// Body-font line in the given color. Every LowerColor note passes through here.
        /// </summary>
        private void AddContent(string Text, Color C)
        {
            lines.Add(new TipLine(Text, ContentWidth - BORDER_2X - 4, ContentFont, C));
        }

        /// <summary>
        /// Hides the panel and drops both the shown request and its lines. A later request equal to
        /// the old one is then not skipped as a repeat, and OnPaint draws nothing. The pending
        /// scheduled request is left in place.
        /// </summary>
        public void StopDisplay()
        {
            Visible = false;
            currentDisplay = null;

            lines.Clear();
        }

        /// <summary>
        /// Draws the frame instead of the default background: corners at their native size, then
        /// the four edges and the center filled with tiling brushes. The base method isn't called,
        /// so nothing else is painted under the images.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // Runs only on the first paint. If BorderN comes back null, loading is tried again on
            // the next paint.
            if (BorderN == null)
            {
                // Images are looked for under Images\Menu in the application's base directory.
                string dir = AppDomain.CurrentDomain.BaseDirectory + "Images\\Menu\\";

                // If TipBorderN.png is missing there, all nine images are read from a fixed
                // absolute directory instead.
                if (!File.Exists(dir + "TipBorderN.png"))
                {
                    dir = "C:\\vcprojs\\AIWar\\bin\\Debug\\Images\\Menu\\";
                }

                // Any image may end up null. Each draw below is guarded on its own, so a missing
                // piece is simply left out.
                BorderN = Game.LoadNonGameImage(dir + "TipBorderN.png");
                BorderS = Game.LoadNonGameImage(dir + "TipBorderS.png");
                BorderE = Game.LoadNonGameImage(dir + "TipBorderE.png");
                BorderW = Game.LoadNonGameImage(dir + "TipBorderW.png");

                CornerNE = Game.LoadNonGameImage(dir + "TipCornerNE.png");
                CornerNW = Game.LoadNonGameImage(dir + "TipCornerNW.png");
                CornerSE = Game.LoadNonGameImage(dir + "TipCornerSE.png");
                CornerSW = Game.LoadNonGameImage(dir + "TipCornerSW.png");

                Center = Game.LoadNonGameImage(dir + "TipCenter.png");
            }

            // Corners are pinned to the four panel corners. The right and bottom ones are offset
            // by the corner images' sizes.
            if (CornerNW != null)
            {
                e.Graphics.DrawImage(CornerNW, new Rectangle(new Point(0, 0), CornerNW.Size));
            }

            if (CornerNE != null)
            {
                e.Graphics.DrawImage(CornerNE, new Rectangle(new Point(Width - CornerNE.Width, 0), CornerNW.Size));
            }

            if (CornerSW != null)
            {
                e.Graphics.DrawImage(CornerSW, new Rectangle(new Point(0, Height - CornerSW.Height), CornerSW.Size));
            }

            if (CornerSE != null)
            {
                e.Graphics.DrawImage(CornerSE, new Rectangle(new Point(Width - CornerNE.Width, Height - CornerSW.Height), CornerSE.Size));
            }

            // A TextureBrush tiles from the world origin, so each strip first moves the origin to
            // its own starting point. That keeps the pattern aligned with the strip.
            if (BorderN != null)
            {
                // The top edge starts after the left corner, at x = BORDER_SIZE.
                e.Graphics.TranslateTransform(BORDER_SIZE, 0);

                using (TextureBrush TB = new TextureBrush(BorderN))
                {
                    // Fills the width between the corners, Width - 10 pixels, at BORDER_SIZE high.
                    e.Graphics.FillRectangle(TB, 0, 0, Width - BORDER_2X, BORDER_SIZE);
                }

                // Resetting after each strip keeps the next translation from adding on to this
                // one.
                e.Graphics.ResetTransform();
            }

            if (BorderS != null)
            {
                e.Graphics.TranslateTransform(BORDER_SIZE, Height - BORDER_SIZE);

                using (TextureBrush TB = new TextureBrush(BorderS))
                {
                    e.Graphics.FillRectangle(TB, 0, 0, Width - BORDER_2X, BORDER_SIZE);
                }

                e.Graphics.ResetTransform();
            }

            if (BorderW != null)
            {
                // The left edge starts below the top corner, at y = BORDER_SIZE.
                e.Graphics.TranslateTransform(0, BORDER_SIZE);

                using (TextureBrush TB = new TextureBrush(BorderW))
                {
                    // Side edges fill the height between the corners, Height - 10 pixels.
                    e.Graphics.FillRectangle(TB, 0, 0, BORDER_SIZE, Height - BORDER_2X);
                }

                e.Graphics.ResetTransform();
            }

            if (BorderE != null)
            {
                e.Graphics.TranslateTransform(Width - BORDER_SIZE, BORDER_SIZE);

                using (TextureBrush TB = new TextureBrush(BorderE))
                {
                    e.Graphics.FillRectangle(TB, 0, 0, BORDER_SIZE, Height - BORDER_2X);
                }

                e.Graphics.ResetTransform();
            }

            // The center is tiled last, inside all four borders.
            if (Center != null)
            {
                e.Graphics.TranslateTransform(BORDER_SIZE, BORDER_SIZE);

                using (TextureBrush TB = new TextureBrush(Center))
                {
                    e.Graphics.FillRectangle(TB, 0, 0, Width - BORDER_2X, Height - BORDER_2X);
                }

                e.Graphics.ResetTransform();
            }
        }

        /// <summary>
        /// Draws every line from the top-left inside the border, each in its own font and color,
        /// moving down by the height measured when the line was created.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Nothing to draw after StopDisplay or an early false return from SetText.
            if (lines.Count == 0)
            {
                return;
            }

            Graphics G = e.Graphics;

            // The box width matches the wrap width used for content lines. Its height is just a
            // tall bound, so wrapped text isn't cut off.
            RectangleF R = new RectangleF(BORDER_SIZE, BORDER_SIZE, ContentWidth - BORDER_2X - 4, 10000);

            foreach (TipLine line in lines)
            {
                using (SolidBrush B = new SolidBrush(line.Color))
                {
                    // Uses the same StringFormat as the measurement, so wrapping agrees with the
                    // stored size.
                    G.DrawString(line.Data, line.Font, B, R, StringFormat.GenericDefault);
                }

                // Steps down by the measured height, so a line that wraps onto three rows pushes
                // the next line three rows down.
                R.Y += line.Size.Height;
            }
        }

        /// <summary>
        /// Queues Disp for CheckScheduledDisplay, keeping only the newest request. A request equal
        /// to the shown or pending one is ignored. A clear request naming a ContainingControl is
        /// also ignored when the shown or pending tip is not a clear and belongs to a different
        /// control, so leaving one control can't wipe a tip raised by another. Disp must be
        /// non-null whenever either stored request exists.
        /// </summary>
        public void SetScheduledDisplay(ScheduledTipData Disp)
        {
            // First check is against what is shown now.
            if (currentDisplay != null)
            {
                // Repeating the shown tip would rebuild identical content, so the request is
                // dropped.
                if (Disp.AreEqual(currentDisplay))
                {
                    return;
                }
                else if (!currentDisplay.IsClearOperation && Disp.IsClearOperation)
                {
                    // A clear with no ContainingControl passes this check and is always queued.
                    if (Disp.ContainingControl != null)
                    {
                        if (currentDisplay.ContainingControl != Disp.ContainingControl)
                        {
                            return;
                        }
                    }
                }
            }

            // Same two checks against the request already waiting.
            if (scheduledDisplay != null)
            {
                if (Disp.AreEqual(scheduledDisplay))
                {
                    return;
                }
                else if (!scheduledDisplay.IsClearOperation && Disp.IsClearOperation)
                {
                    if (Disp.ContainingControl != null)
                    {
                        if (scheduledDisplay.ContainingControl != Disp.ContainingControl)
                        {
                            return;
                        }
                    }
                }
            }

            // Any earlier pending request is replaced, not queued behind.
            scheduledDisplay = Disp;
        }

        /// <summary>
        /// Runs the pending request, if any.
        /// </summary>
        public void CheckScheduledDisplay()
        {
            if (scheduledDisplay == null)
            {
                return;
            }

            // The request is dropped only when TryExecute reports success. Otherwise it stays
            // pending and is tried again on the next call.
            if (scheduledDisplay.TryExecute())
            {
                scheduledDisplay = null;
            }
        }
    }
}
