/// <summary>
/// A fixed heads-up bar for the local player: the view or planet name and game clock, stored metal,
/// crystal and knowledge with their flows, net energy with a warning, the AI progression level, and
/// counts of attacked planets and attacking, threatening and wave enemies. A single static instance
/// builds every label once in SubclassInit, arranging them in columns, and hooks each group to a
/// tooltip method that lists all non-AI players with a positive score. PerformPreGUILogic decides
/// each frame whether the bar is drawn at all. SubclassPreRender then reads Game.Instance and the
/// players and writes text, colour and visibility into the labels. Colours step through bands as
/// enemy counts rise, and some bands shift when Circle.UseAltColorForBuilding is set.
/// </summary>
public class ResourceWindow : AbstractZenmevelWindow {

    /// <summary>
    /// Height of one text row. The unused-resource labels use 34, which is 2 × 17, so they span the
    /// two rows stacked beside them.
    /// </summary>
    public const int LABEL_HEIGHT = 17; 

    private ZenmevelDoubleBufferedLabel planetLabel;
    private ZenmevelDoubleBufferedLabel timeLabel;

    private ZenmevelLabel metalImageLabel;
    private ZenmevelDoubleBufferedLabel metalHeaderLabel;
    private ZenmevelDoubleBufferedLabel metalFlowLabel;
    private ZenmevelDoubleBufferedLabel metalUnusedResourcesLabel;

    private ZenmevelLabel crystalImageLabel;
    private ZenmevelDoubleBufferedLabel crystalHeaderLabel;
    private ZenmevelDoubleBufferedLabel crystalFlowLabel;
    private ZenmevelDoubleBufferedLabel crystalUnusedResourcesLabel;

    private ZenmevelLabel knowledgeImageLabel;
    private ZenmevelDoubleBufferedLabel knowledgeHeaderLabel;
    private ZenmevelDoubleBufferedLabel knowledgeFlowLabel;
    private ZenmevelDoubleBufferedLabel knowledgeUnusedCollectorLabel;

    private ZenmevelLabel energyImageLabel;
    private ZenmevelDoubleBufferedLabel energyNetLabel;
    private ZenmevelDoubleBufferedLabel energyWarningLabel;
    /// <summary>
    /// Text shown when hovering the energy warning. SubclassPreRender sets it together with the
    /// warning text, and the hover closure reads it at hover time.
    /// </summary>
    private string energyWarningLabelMouseoverText = string.Empty;

    private ZenmevelLabel aiProgressImageLabel;
    private ZenmevelLabel aiProgressHeaderLabel;
    private ZenmevelDoubleBufferedLabel aiProgressCurrentLabel;

    private ZenmevelLabel planetsAttackedHeaderLabel;
    private ZenmevelDoubleBufferedLabel planetsAttackedCurrentLabel;

    private ZenmevelLabel attackHeaderLabel;
    private ZenmevelDoubleBufferedLabel attackCurrentLabel;

    private ZenmevelLabel threatHeaderLabel;
    private ZenmevelDoubleBufferedLabel threatCurrentLabel;

    private ZenmevelLabel waveHeaderLabel;
    private ZenmevelDoubleBufferedLabel waveCurrentLabel;

    /// <summary>
    /// The window sits in the bottom ordering tier, uses palette styling and cannot be dragged.
    /// </summary>
    private ResourceWindow() : base( WindowOrderTier.Bottom ) {
        this.IsPaletteStyleWindow = true;
        this.AllowsDragging = false; // These guys are so small there's really no point
    }

    /// <summary>
    /// The only instance. The constructor is private, so every caller goes through this field,
    /// created when the type is first initialised.
    /// </summary>
    public static ResourceWindow Instance = new ResourceWindow();

    /// <summary>
    /// Nothing is reset here, because every label's text, colour and visibility is written again
    /// from game state in SubclassPreRender.
    /// </summary>
    protected override void SubclassReinitializeForNewGame() {
    }

    protected override void SubclassInit() {
        // Planet/view name and clock are stacked in the first column, both 90 wide, in the smaller
        // font.
        this.planetLabel = base.AddDoubleBufferedLabel(90, LABEL_HEIGHT, FontType.MediumSmallerInfo, true);
        this.planetLabel.InnerColor = ColorMath.White;
        this.timeLabel = base.AddDoubleBufferedLabel(90, LABEL_HEIGHT, FontType.MediumSmallerInfo, true);
        this.timeLabel.InnerColor = ColorMath.White;

        // Each EndLayoutColumnAndStartAnother closes the current column. Labels added between two
        // breaks share one column, so each resource group is laid out as icon | header over flow |
        // unused count.
        base.EndLayoutColumnAndStartAnother();

        // Icon-only label with no text. The texture is attached later in SubclassPreRender once
        // the image has loaded. The −6 offsets shift the image inside the 20-wide cell.
        this.metalImageLabel = base.AddLabel(20, LABEL_HEIGHT, string.Empty);
        this.metalImageLabel.TextureOffsetX = -6;
        this.metalImageLabel.TextureOffsetY = -6;
        // The icon, header, flow and unused labels of a resource all share one tooltip method, so
        // hovering any part of the group shows the same per-player breakdown.
        this.metalImageLabel.SetMouseoverDelegate(new ZenmevelControlMouseoverDelegate(this.DisplayMetalTooltip));
        base.EndLayoutColumnAndStartAnother();
        this.metalHeaderLabel = base.AddDoubleBufferedLabel(90, LABEL_HEIGHT, FontType.MediumInfo, true);
        this.metalHeaderLabel.InnerColor = ColorMath.MetalInner;
        this.metalHeaderLabel.SetMouseoverDelegate(new ZenmevelControlMouseoverDelegate(this.DisplayMetalTooltip));
        this.metalFlowLabel = base.AddDoubleBufferedLabel(90, LABEL_HEIGHT, FontType.MediumSmallerInfo, true);
        this.metalFlowLabel.InnerColor = ColorMath.MetalInner;
        this.metalFlowLabel.SetMouseoverDelegate(new ZenmevelControlMouseoverDelegate(this.DisplayMetalTooltip));
        base.EndLayoutColumnAndStartAnother();
        // 30 wide and 34 tall (two rows), so the bracketed unused amount sits beside both the
        // header and the flow row.
        this.metalUnusedResourcesLabel = base.AddDoubleBufferedLabel(30, 34, FontType.MediumInfo, true);
        this.metalUnusedResourcesLabel.InnerColor = ColorMath.MetalInner;
        this.metalUnusedResourcesLabel.SetMouseoverDelegate(new ZenmevelControlMouseoverDelegate(this.DisplayMetalTooltip));

        base.EndLayoutColumnAndStartAnother();

        this.crystalImageLabel = base.AddLabel(20, LABEL_HEIGHT, string.Empty);
        this.crystalImageLabel.TextureOffsetX = -6;
        this.crystalImageLabel.TextureOffsetY = -6;
        this.crystalImageLabel.SetMouseoverDelegate(new ZenmevelControlMouseoverDelegate(this.DisplayCrystalTooltip));
        base.EndLayoutColumnAndStartAnother();
        this.crystalHeaderLabel = base.AddDoubleBufferedLabel(90, LABEL_HEIGHT, FontType.MediumInfo, true);
        this.crystalHeaderLabel.InnerColor = ColorMath.CrystalInner;
        this.crystalHeaderLabel.SetMouseoverDelegate(new ZenmevelControlMouseoverDelegate(this.DisplayCrystalTooltip));
        this.crystalFlowLabel = base.AddDoubleBufferedLabel(90, LABEL_HEIGHT, FontType.MediumSmallerInfo, true);
        this.crystalFlowLabel.InnerColor = ColorMath.CrystalInner;
        this.crystalFlowLabel.SetMouseoverDelegate(new ZenmevelControlMouseoverDelegate(this.DisplayCrystalTooltip));
        base.EndLayoutColumnAndStartAnother();
        this.crystalUnusedResourcesLabel = base.AddDoubleBufferedLabel(30, 34, FontType.MediumInfo, true);
        this.crystalUnusedResourcesLabel.InnerColor = ColorMath.CrystalInner;
        this.crystalUnusedResourcesLabel.SetMouseoverDelegate(new ZenmevelControlMouseoverDelegate(this.DisplayCrystalTooltip));

        base.EndLayoutColumnAndStartAnother();

        this.knowledgeImageLabel = base.AddLabel(20, LABEL_HEIGHT, string.Empty);
        this.knowledgeImageLabel.TextureOffsetX = -6;
        this.knowledgeImageLabel.TextureOffsetY = -6;
        this.knowledgeImageLabel.SetMouseoverDelegate(new ZenmevelControlMouseoverDelegate(this.DisplayKnowledgeTooltip));
        base.EndLayoutColumnAndStartAnother();
        // Knowledge columns are 60 wide rather than 90, as they show only a stored total and a
        // per-second gain.
        this.knowledgeHeaderLabel = base.AddDoubleBufferedLabel(60, LABEL_HEIGHT, FontType.MediumInfo, true);
        this.knowledgeHeaderLabel.InnerColor = ColorMath.KnowledgeInner;
        this.knowledgeHeaderLabel.SetMouseoverDelegate(new ZenmevelControlMouseoverDelegate(this.DisplayKnowledgeTooltip));
        this.knowledgeFlowLabel = base.AddDoubleBufferedLabel(60, LABEL_HEIGHT, FontType.MediumSmallerInfo, true);
        this.knowledgeFlowLabel.InnerColor = ColorMath.KnowledgeInner;
        this.knowledgeFlowLabel.SetMouseoverDelegate(new ZenmevelControlMouseoverDelegate(this.DisplayKnowledgeTooltip));
        base.EndLayoutColumnAndStartAnother();
        this.knowledgeUnusedCollectorLabel = base.AddDoubleBufferedLabel(30, 34, FontType.MediumInfo, true);
        this.knowledgeUnusedCollectorLabel.InnerColor = ColorMath.KnowledgeInner;
        this.knowledgeUnusedCollectorLabel.SetMouseoverDelegate(new ZenmevelControlMouseoverDelegate(this.DisplayKnowledgeTooltip));

        base.EndLayoutColumnAndStartAnother();

        this.energyImageLabel = base.AddLabel(20, LABEL_HEIGHT, string.Empty);
        this.energyImageLabel.TextureOffsetX = -6;
        this.energyImageLabel.TextureOffsetY = -6;
        this.energyImageLabel.SetMouseoverDelegate(new ZenmevelControlMouseoverDelegate(this.DisplayEnergyTooltip));
        base.EndLayoutColumnAndStartAnother();
        // Energy gets the widest column (120), holding the net value above a warning line.
        this.energyNetLabel = base.AddDoubleBufferedLabel(120, LABEL_HEIGHT, FontType.MediumInfo, true);
        this.energyNetLabel.InnerColor = ColorMath.EnergyInner;
        this.energyNetLabel.SetMouseoverDelegate(new ZenmevelControlMouseoverDelegate(this.DisplayEnergyTooltip));
        this.energyWarningLabel = base.AddDoubleBufferedLabel(120, LABEL_HEIGHT, FontType.MediumSmallerInfo, true);
        // Unlike the other labels, the warning uses an inline delegate. It emits whatever
        // energyWarningLabelMouseoverText holds when hovered, so its tooltip always matches the
        // last warning chosen in SubclassPreRender.
        this.energyWarningLabel.SetMouseoverDelegate(delegate {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(this.energyWarningLabelMouseoverText, TooltipLinePriorityType.Normal);
        });

        base.EndLayoutColumnAndStartAnother();

        this.aiProgressImageLabel = base.AddLabel(20, LABEL_HEIGHT, string.Empty);
        this.aiProgressImageLabel.TextureOffsetX = -6;
        this.aiProgressImageLabel.TextureOffsetY = -6;
        this.aiProgressImageLabel.SetMouseoverDelegate(new ZenmevelControlMouseoverDelegate(this.DisplayAIProgressTooltip));
        base.EndLayoutColumnAndStartAnother();
        // The header is a plain label whose text is set once here. Only the value below it is
        // double-buffered and refilled each render.
        this.aiProgressHeaderLabel = base.AddLabel(90, LABEL_HEIGHT, string.Empty, FontType.MediumSmallerInfo, true);
        this.aiProgressHeaderLabel.SetText(Language.AIProgress);
        this.aiProgressHeaderLabel.InnerColor = ColorMath.LightGray;
        this.aiProgressHeaderLabel.SetMouseoverDelegate(new ZenmevelControlMouseoverDelegate(this.DisplayAIProgressTooltip));
        this.aiProgressCurrentLabel = base.AddDoubleBufferedLabel(90, LABEL_HEIGHT, FontType.MediumInfo, true);
        this.aiProgressCurrentLabel.InnerColor = ColorMath.LightGray;
        this.aiProgressCurrentLabel.SetMouseoverDelegate(new ZenmevelControlMouseoverDelegate(this.DisplayAIProgressTooltip));

        base.EndLayoutColumnAndStartAnother();

        this.planetsAttackedHeaderLabel = base.AddLabel(60, LABEL_HEIGHT, string.Empty, FontType.MediumSmallerInfo, true);
        // The header is looked up by key in the current language table, while the other headers
        // use named Language members.
        this.planetsAttackedHeaderLabel.SetText(Language.Current.GetValue("Header_planets"));
        this.planetsAttackedHeaderLabel.SetMouseoverDelegate(new ZenmevelControlMouseoverDelegate(this.DisplayPlanetsAttackedTooltip));
        this.planetsAttackedCurrentLabel = base.AddDoubleBufferedLabel(60, LABEL_HEIGHT, FontType.MediumSmallerInfo, true);
        this.planetsAttackedCurrentLabel.SetMouseoverDelegate(new ZenmevelControlMouseoverDelegate(this.DisplayPlanetsAttackedTooltip));

        base.EndLayoutColumnAndStartAnother();

        this.attackHeaderLabel = base.AddLabel(60, LABEL_HEIGHT, string.Empty, FontType.MediumSmallerInfo, true);
        this.attackHeaderLabel.SetText(Language.Header_attack);
        this.attackHeaderLabel.SetMouseoverDelegate(new ZenmevelControlMouseoverDelegate(this.DisplayAttackingUnitsTooltip));
        this.attackCurrentLabel = base.AddDoubleBufferedLabel(60, LABEL_HEIGHT, FontType.MediumSmallerInfo, true);
        this.attackCurrentLabel.SetMouseoverDelegate(new ZenmevelControlMouseoverDelegate(this.DisplayAttackingUnitsTooltip));

        base.EndLayoutColumnAndStartAnother();

        this.threatHeaderLabel = base.AddLabel(60, LABEL_HEIGHT, string.Empty, FontType.MediumSmallerInfo, true);
        this.threatHeaderLabel.SetText(Language.Header_threat);
        this.threatHeaderLabel.SetMouseoverDelegate(new ZenmevelControlMouseoverDelegate(this.DisplayThreateningUnitsTooltip));
        this.threatCurrentLabel = base.AddDoubleBufferedLabel(60, LABEL_HEIGHT, FontType.MediumSmallerInfo, true);
        this.threatCurrentLabel.SetMouseoverDelegate(new ZenmevelControlMouseoverDelegate(this.DisplayThreateningUnitsTooltip));

        base.EndLayoutColumnAndStartAnother();

        this.waveHeaderLabel = base.AddLabel(60, LABEL_HEIGHT, string.Empty, FontType.MediumSmallerInfo, true);
        this.waveHeaderLabel.SetText(Language.Header_wave);
        this.waveHeaderLabel.SetMouseoverDelegate(new ZenmevelControlMouseoverDelegate(this.DisplayWaveUnitsTooltip));
        this.waveCurrentLabel = base.AddDoubleBufferedLabel(60, LABEL_HEIGHT, FontType.MediumSmallerInfo, true);
        this.waveCurrentLabel.SetMouseoverDelegate(new ZenmevelControlMouseoverDelegate(this.DisplayWaveUnitsTooltip));

        // Comes after every control has been added, so it works from the full set of columns built
        // above.
        base.SetFromControls();

        // Anchors the bar 10 units in from the window origin on both axes, as it cannot be
        // dragged.
        base.SetPosition(10f, 10f);
    }

    /// <summary>
    /// Set ShouldBeDrawnNextGUIFrame here.
    /// </summary>
    public override void PerformPreGUILogic() {
        // Hides the bar when there is no game, in the lobby, at game start, while the unit
        // relative chart is being exported, or when the HUD is turned off. Any one of these is
        // enough. Otherwise the bar is shown every frame.
        if (Game.Instance == null || 
            Game.Instance.InLobby ||
            Game.Instance.RunStatus == RunStatus.GameStart ||
            Game.Instance.IsExportingUnitRelativeChart || !Game.Instance.IsHUDEnabled) {
            this.ShouldBeDrawnNextGUIFrame = false;
        } else {
            this.ShouldBeDrawnNextGUIFrame = true;
        }
    }

    /// <summary>
    /// All the math for recomputing max sizes, etc., can go here.   Only called when the window should
    /// actually be considered for output
    /// </summary>
    /// <returns>Return false to skip actually outputting this window's display.  Return true to do it.</returns>
    protected override bool SubclassPreRender() {
        // Game.Instance is read here without a null check. That relies on the summary's rule that
        // this runs only for a window to be output, which PerformPreGUILogic allows only when
        // Game.Instance is non-null.
        if (Game.Instance.RunStatus != RunStatus.GameStart) {
            if (Game.Instance.ShowGalaxyView) {
                // In galaxy view the first label shows the galaxy header instead of a planet name.
                this.planetLabel.Buffer.Add(Language.Header_galaxy);

                // In find-ships mode the second label shows the search target instead of the
                // clock. Its colour is white when paused or with the alt colour set, otherwise
                // light green, and never red here.
                if (Game.Instance.InputMode == InputMode.FindShips) {
                    if (Game.Instance.IsFindByShipShipType) {
                        ShipType findType = Game.Instance.FindShipShipType;
                        // The target is looked up by ship type in ShipTypeData.Dictionary and
                        // shown by its Name.
                        this.timeLabel.Buffer.Add(Language.Header_findType).Add(": ").Add(ShipTypeData.Dictionary[findType].Name);
                        if (Game.Instance.GameSpeed == 0 || Circle.UseAltColorForBuilding) {
                            this.timeLabel.InnerColor = ColorMath.White;
                        } else {
                            this.timeLabel.InnerColor = ColorMath.LightGreen;
                        }
                    } else {
                        // If no FindShipType is set, nothing is added to the time label in this
                        // mode.
                        if (Game.Instance.FindShipType != null) {
                            this.timeLabel.Buffer.Add(Language.Header_find).Add(": ").Add(Game.Instance.FindShipType.ShortName);
                            if (Game.Instance.GameSpeed == 0 || Circle.UseAltColorForBuilding) {
                                this.timeLabel.InnerColor = ColorMath.White;
                            } else {
                                this.timeLabel.InnerColor = ColorMath.LightGreen;
                            }
                        }
                    }
                } else {
                    // Clock as HH:MM:SS. A non-zero speed is appended after it: speed 2 gives "
                    // +2", and speed −1 gives " " followed by −1, as the number carries its own
                    // minus sign.
                    this.timeLabel.Buffer
                        .Add(Game.Instance.GameSecondDisplay, ZenmevelCharacterBufferIntSpecialFormat.Timespan_HH_MM_SS);
                    if (Game.Instance.GameSpeed != 0) {
                        this.timeLabel.Buffer.Add(Game.Instance.GameSpeed > 0 ? " +" : " ").Add(Game.Instance.GameSpeed);
                    }
                    // Colour by speed: white when paused (0) or with the alt colour set, light
                    // green when sped up (>0), light red when slowed (<0).
                    if (Game.Instance.GameSpeed == 0 || Circle.UseAltColorForBuilding) {
                        this.timeLabel.InnerColor = ColorMath.White;
                    } else {
                        if (Game.Instance.GameSpeed > 0) {
                            this.timeLabel.InnerColor = ColorMath.LightGreen;
                        } else {
                            this.timeLabel.InnerColor = ColorMath.LightRed;
                        }
                    }
                }
            } else {
                // In planet view both labels stay empty when there is no current planet. Otherwise
                // the planet name and the same clock text and colours as the galaxy view are
                // shown.
                if (Game.Instance.CurrentPlanet != null) {
                    this.planetLabel.Buffer.Add(Game.Instance.CurrentPlanet.Name);
                    this.timeLabel.Buffer.Add(Game.Instance.GameSecondDisplay, ZenmevelCharacterBufferIntSpecialFormat.Timespan_HH_MM_SS);
                    if (Game.Instance.GameSpeed != 0) {
                        this.timeLabel.Buffer.Add(Game.Instance.GameSpeed > 0 ? " +" : " ").Add(Game.Instance.GameSpeed);
                    }
                    if (Game.Instance.GameSpeed == 0 || Circle.UseAltColorForBuilding) {
                        this.timeLabel.InnerColor = ColorMath.White;
                    } else {
                        if (Game.Instance.GameSpeed > 0) {
                            this.timeLabel.InnerColor = ColorMath.LightGreen;
                        } else {
                            this.timeLabel.InnerColor = ColorMath.LightRed;
                        }
                    }
                }
            }
        }

        // Icons are attached lazily. While a label has no texture, the image is queued for loading
        // if absent or applied once loaded, so the icon appears on a later pass after loading
        // finishes.
        if (this.metalImageLabel.GetTexture() == null) {
            if (Game.metalImageSmall.Texture == null)
                Game.metalImageSmall.QueueForLoading();
            else
                this.metalImageLabel.SetTexture(Game.metalImageSmall.Texture);
        }
        if (this.crystalImageLabel.GetTexture() == null) {
            if (Game.crystalImageSmall.Texture == null)
                Game.crystalImageSmall.QueueForLoading();
            else
                this.crystalImageLabel.SetTexture(Game.crystalImageSmall.Texture);
        }
        if (this.knowledgeImageLabel.GetTexture() == null) {
            if (Game.knowledgeImageSmall.Texture == null)
                Game.knowledgeImageSmall.QueueForLoading();
            else
                this.knowledgeImageLabel.SetTexture(Game.knowledgeImageSmall.Texture);
        }
        // Energy checks only the shared image, not the label. Once loaded, its texture is set on
        // the label on every pass.
        if (Game.energyImage.Texture == null) {
            Game.energyImage.QueueForLoading();
        } else {
            this.energyImageLabel.SetTexture(Game.energyImage.Texture);
        }
        if (this.aiProgressImageLabel.GetTexture() == null) {
            if (Game.aiLevelImageSmall.Texture == null)
                Game.aiLevelImageSmall.QueueForLoading();
            else
                this.aiProgressImageLabel.SetTexture(Game.aiLevelImageSmall.Texture);
        }
        // Everything below describes the local player, picked out of players by LocalPlayerNumber.
        Player p = Game.Instance.players[Game.Instance.LocalPlayerNumber];
        int lastMetalOut = p.LastActualMetalOutPerEvent.IntValue;
        int lastCrystalOut = p.LastActualCrystalOutPerEvent.IntValue;
        // A negative LastStoredMetal is treated as not yet recorded and is seeded from the live
        // StoredMetal, so the header never shows a negative stock. Crystal follows the same rule
        // below.
        if (p.LastStoredMetal < 0) {
            p.LastStoredMetal = p.StoredMetal;
        }
        if (p.LastStoredCrystal < 0) {
            p.LastStoredCrystal = p.StoredCrystal;
        }

        // Net flow is gross income (MetalInPerEvent plus MetalInReductionPerEvent) minus the last
        // actual outflow. For example, 100 + (−20) = 80 in and 50 out gives a net of 30, shown as
        // 30, the per-second suffix, then " (80)".
        int netMetalFlow = (p.MetalInPerEvent + p.MetalInReductionPerEvent - lastMetalOut).IntValue;
        int metalIn = (p.MetalInPerEvent + p.MetalInReductionPerEvent).IntValue;
        int netCrystalFlow = (p.CrystalInPerEvent + p.CrystalInReductionPerEvent - lastCrystalOut).IntValue;
        int crystalIn = (p.CrystalInPerEvent + p.CrystalInReductionPerEvent).IntValue;

        // The shown stock is LastStoredMetal with thousands separators. With the alt colour on,
        // under 1000 turns it maroon: 999 is maroon, 1000 keeps the metal colour.
        this.metalHeaderLabel.Buffer.Add(p.LastStoredMetal.IntValue, ZenmevelCharacterBufferIntSpecialFormat.ThousandsCommas);
        this.metalHeaderLabel.InnerColor = p.LastStoredMetal.IntValue < 1000 && Circle.UseAltColorForBuilding ? ColorMath.Maroon : ColorMath.MetalInner;
        // Flow text is written only after the player's first resource event. Before that the flow
        // label gets no text.
        if (p.HasHadResourceEvent) {
            this.metalFlowLabel.Buffer.Add(netMetalFlow).Add(Language.PerSecond).Add(" (").Add(metalIn).Add(')');
        }
        // The bracketed unused amount is shown only when positive. It is hidden at zero or below
        // and takes the same maroon rule as the header.
        if (p.LastUnusedMetal > 0) {
            this.metalUnusedResourcesLabel.IsVisible = true;
            this.metalUnusedResourcesLabel.Buffer.Add('(').Add(p.LastUnusedMetal).Add(')');
            this.metalUnusedResourcesLabel.InnerColor = p.LastStoredMetal.IntValue < 1000 && Circle.UseAltColorForBuilding ? ColorMath.Maroon : ColorMath.MetalInner;
        }
        else {
            this.metalUnusedResourcesLabel.IsVisible = false;
        }

        this.crystalHeaderLabel.Buffer.Add(p.LastStoredCrystal.IntValue, ZenmevelCharacterBufferIntSpecialFormat.ThousandsCommas);
        this.crystalHeaderLabel.InnerColor = p.LastStoredCrystal.IntValue < 1000 && Circle.UseAltColorForBuilding ? ColorMath.Maroon : ColorMath.CrystalInner;
        if (p.HasHadResourceEvent) {
            this.crystalFlowLabel.Buffer.Add(netCrystalFlow).Add(Language.PerSecond).Add(" (").Add(crystalIn).Add(')');
        }
        if (p.LastUnusedCrystal > 0) {
            this.crystalUnusedResourcesLabel.IsVisible = true;
            this.crystalUnusedResourcesLabel.Buffer.Add('(').Add(p.LastUnusedCrystal).Add(')');
            this.crystalUnusedResourcesLabel.InnerColor = p.LastStoredCrystal.IntValue < 1000 && Circle.UseAltColorForBuilding ? ColorMath.Maroon : ColorMath.CrystalInner;
        } else {
            this.crystalUnusedResourcesLabel.IsVisible = false;
        }

        // Knowledge shows the live StoredKnowledge and a per-event gain. When some knowledge was
        // exhausted, the prefix is "+ " instead of "+", and the exhausted amount appears in
        // brackets beside it.
        this.knowledgeHeaderLabel.Buffer.Add(p.StoredKnowledge, ZenmevelCharacterBufferIntSpecialFormat.ThousandsCommas);
        if (p.HasHadResourceEvent) {
            this.knowledgeFlowLabel.Buffer.Add(p.LastExhaustedKnowledge > 0 ? "+ " : "+").Add(p.LastKnowledgePerEvent).Add(Language.PerSecond);
        }
        if (p.LastExhaustedKnowledge > 0) {
            this.knowledgeUnusedCollectorLabel.IsVisible = true;
            this.knowledgeUnusedCollectorLabel.Buffer.Add('(').Add(p.LastExhaustedKnowledge).Add(')');
        } else {
            this.knowledgeUnusedCollectorLabel.IsVisible = false;
        }

        // Until the first resource event, net energy shows "???" and the warning is hidden.
        if (p.HasHadResourceEvent) {
            this.energyNetLabel.Buffer.Add(p.NetEnergy, ZenmevelCharacterBufferIntSpecialFormat.ThousandsCommas);
        } else {
            this.energyNetLabel.Buffer.Add("???");
        }
        if (p.HasHadResourceEvent) {
            // The warning starts hidden and is switched on by the first band that matches, checked
            // in order: below −30000 gives the negative-energy warning, below 2000 the low-energy
            // warning, otherwise IsShortOnEnergy the insufficient warning. For example, −500 is
            // not below −30000 but is below 2000, so it shows the low-energy text.
            this.energyWarningLabel.IsVisible = false;
            if (p.NetEnergy < -30000) {
                this.energyWarningLabel.IsVisible = true;
                this.energyWarningLabel.Buffer.Add(Language.NegativeEnergy);
                this.energyWarningLabelMouseoverText = Language.NegativeEnergy_Hover;
            } else {
                if (p.NetEnergy < 2000) {
                    this.energyWarningLabel.IsVisible = true;
                    this.energyWarningLabel.Buffer.Add(Language.LowEnergy);
                    this.energyWarningLabelMouseoverText = Language.LowEnergy_Hover;
                } else {
                    if (p.IsShortOnEnergy) {
                        this.energyWarningLabel.IsVisible = true;
                        this.energyWarningLabel.Buffer.Add(Language.InsufEnergy);
                        this.energyWarningLabelMouseoverText = Language.InsufEnergy_Hover;
                    }
                }
            }
            // A visible warning is white when Game.currentEnergyImage is 0 and red otherwise, so
            // its colour follows that value from frame to frame.
            if (this.energyWarningLabel.IsVisible) {
                this.energyWarningLabel.InnerColor = Game.currentEnergyImage == 0 ? ColorMath.White : ColorMath.Red;
            }
        } else {
            this.energyWarningLabel.IsVisible = false;
        }

        // AI progress is read from the players at indexes 8 and 9, held as invader and monster.
        // The effective level is followed by the invader's tech level string in brackets.
        Player invader = Game.Instance.players[8];
        Player monster = Game.Instance.players[9];
        this.aiProgressCurrentLabel.Buffer.Add(invader.AIProgressionLevelEffective).Add(" (").Add(ForegroundObject.ShipLevelStrings[invader.AITechLevel]);
        // The monster's tech string is added after " / " only when its tech level differs from the
        // invader's. Both levels index ForegroundObject.ShipLevelStrings, so they must lie within
        // that array.
        if (invader.AITechLevel != monster.AITechLevel) {
            this.aiProgressCurrentLabel.Buffer.Add(" / ").Add(ForegroundObject.ShipLevelStrings[monster.AITechLevel]);
        }
        this.aiProgressCurrentLabel.Buffer.Add(')');

        UnityEngine.Color OuterColor;
        UnityEngine.Color InnerColor;

        // Attacked planets are green when none are attacked and brown/beige when any are. The
        // count is shown as attacked/total, and the header takes the same inner colour.
        if (Game.Instance.EnemyAttackingPlanetCountSim > 0) {
            OuterColor = ColorMath.Brown;
            InnerColor = ColorMath.Beige;
        } else {
            OuterColor = ColorMath.DarkGreen;
            InnerColor = ColorMath.LightGreen;
        }
        this.planetsAttackedCurrentLabel.Buffer.Add(Game.Instance.EnemyAttackingPlanetCountSim).Add('/').Add(Game.Instance.PlayerTotalPlanetCountSim);
        this.planetsAttackedCurrentLabel.InnerColor = InnerColor;
        this.planetsAttackedHeaderLabel.InnerColor = InnerColor;

        // Attacking enemies use four bands: above 1000, above 200, above 0, and zero. For example,
        // 250 falls in the second band and shows salmon with the alt colour, light salmon without.
        // Threat and wave counts below use the same bands.
        if (Game.Instance.EnemyAttackingCountSim > 1000) {
            OuterColor = ColorMath.Red;
            InnerColor = Circle.UseAltColorForBuilding ? ColorMath.LightYellow : ColorMath.Salmon;
        } else if (Game.Instance.EnemyAttackingCountSim > 200) {
            OuterColor = ColorMath.DarkRed;
            InnerColor = Circle.UseAltColorForBuilding ? ColorMath.Salmon : ColorMath.LightSalmon;
        } else if (Game.Instance.EnemyAttackingCountSim > 0) {
            OuterColor = ColorMath.Brown;
            InnerColor = ColorMath.Beige;
        } else {
            OuterColor = ColorMath.DarkGreen;
            InnerColor = ColorMath.LightGreen;
        }
        this.attackCurrentLabel.Buffer.Add(Game.Instance.EnemyAttackingCountSim, ZenmevelCharacterBufferIntSpecialFormat.ThousandsCommas);
        this.attackCurrentLabel.InnerColor = InnerColor;
        this.attackHeaderLabel.InnerColor = InnerColor;

        if (Game.Instance.EnemyThreateningCountSim > 1000) {
            OuterColor = ColorMath.Red;
            InnerColor = Circle.UseAltColorForBuilding ? ColorMath.LightYellow : ColorMath.Salmon;
        } else if (Game.Instance.EnemyThreateningCountSim > 200) {
            OuterColor = ColorMath.DarkRed;
            InnerColor = Circle.UseAltColorForBuilding ? ColorMath.Salmon : ColorMath.LightSalmon;
        } else if (Game.Instance.EnemyThreateningCountSim > 0) {
            OuterColor = ColorMath.Brown;
            InnerColor = ColorMath.Beige;
        } else {
            OuterColor = ColorMath.DarkGreen;
            InnerColor = ColorMath.LightGreen;
        }
        this.threatCurrentLabel.Buffer.Add(Game.Instance.EnemyThreateningCountSim, ZenmevelCharacterBufferIntSpecialFormat.ThousandsCommas);
        this.threatCurrentLabel.InnerColor = InnerColor;
        this.threatHeaderLabel.InnerColor = InnerColor;

        // The wave value is shown only when the game options' AI modifiers do not include
        // NoWaveWarnings. Otherwise the value label is hidden.
        if (!Game.Instance.Options.AIMods.ContainsKey(AIModifier.NoWaveWarnings)) {
            this.waveCurrentLabel.IsVisible = true;
            if (Game.Instance.EnemyWaveCountSim > 1000) {
                OuterColor = ColorMath.Red;
                InnerColor = Circle.UseAltColorForBuilding ? ColorMath.LightYellow : ColorMath.Salmon;
            } else if (Game.Instance.EnemyWaveCountSim > 200) {
                OuterColor = ColorMath.DarkRed;
                InnerColor = Circle.UseAltColorForBuilding ? ColorMath.Salmon : ColorMath.LightSalmon;
            } else if (Game.Instance.EnemyWaveCountSim > 0) {
                OuterColor = ColorMath.Brown;
                InnerColor = ColorMath.Beige;
            } else {
                OuterColor = ColorMath.DarkGreen;
                InnerColor = ColorMath.LightGreen;
            }
            this.waveCurrentLabel.Buffer.Add(Game.Instance.EnemyWaveCountSim, ZenmevelCharacterBufferIntSpecialFormat.ThousandsCommas);
            this.waveCurrentLabel.InnerColor = InnerColor;
            this.waveHeaderLabel.InnerColor = InnerColor;
        }
        else {
            this.waveCurrentLabel.IsVisible = false;
        }

        // Always returns true, so the bar is output on every pass that reaches here.
        return true;
    }

    #region Tooltip displyers
    /// <summary>
    /// Builds one tooltip block: the metal explanation header, then one line per player. Players
    /// with no positive score and AI-type players are skipped.
    /// </summary>
    private void DisplayMetalTooltip() {
        System.Text.StringBuilder theText = new System.Text.StringBuilder(Language.Header_MetalExp);
        theText.AppendLine();
        foreach (Player p in Game.Instance.players) {
            if (p.Score <= 0 || p.Type == PlayerType.AI) {
                continue;
            }
            int lastMetalOut = p.LastActualMetalOutPerEvent.IntValue;
            // The same net and gross figures as the bar, worked out per player.
            int netMetalFlow = (p.MetalInPerEvent + p.MetalInReductionPerEvent - lastMetalOut).IntValue;
            int metalIn = (p.MetalInPerEvent + p.MetalInReductionPerEvent).IntValue;
            theText.AppendLine();
            theText.Append(p.Name).Append(":   ").Append(p.LastStoredMetal.IntValue.ToString("#,###0"));
            if (p.HasHadResourceEvent) {
                // Positive or zero net gets a "+ " prefix, and a negative net shows its own minus
                // sign. Gross in and actual out follow after " = ", so 80 in and 50 out prints "+
                // 30", the per-second suffix, " = 80-50".
                theText.Append("     ").Append(netMetalFlow >= 0 ? "+ " : string.Empty).Append(netMetalFlow).Append(Language.PerSecond).Append(" = ").Append(metalIn).Append("-").Append(lastMetalOut);
                if (p.LastUnusedMetal > 0) {
                    theText.Append(" (").Append(p.LastUnusedMetal).Append(" ").Append(Language.Unused).Append(")");
                }
            }
        }
        ZenmevelGUIManager.Instance.AddLineToNextTooltip(theText.ToString(), TooltipLinePriorityType.Normal);
    }

    /// <summary>
    /// Crystal counterpart of the metal tooltip, with the same player filter and layout, using the
    /// crystal figures.
    /// </summary>
    private void DisplayCrystalTooltip() {
        System.Text.StringBuilder theText = new System.Text.StringBuilder(Language.Header_CrystalExp);
        theText.AppendLine();
        foreach (Player p in Game.Instance.players) {
            if (p.Score <= 0 || p.Type == PlayerType.AI) {
                continue;
            }
            int lastCrystalOut = p.LastActualCrystalOutPerEvent.IntValue;
            int netCrystalFlow = (p.CrystalInPerEvent + p.CrystalInReductionPerEvent - lastCrystalOut).IntValue;
            int crystalIn = (p.CrystalInPerEvent + p.CrystalInReductionPerEvent).IntValue;
            theText.AppendLine();
            theText.Append(p.Name).Append(":   ").Append(p.LastStoredCrystal.IntValue.ToString("#,###0"));
            if (p.HasHadResourceEvent) {
                theText.Append("     ").Append(netCrystalFlow >= 0 ? "+ " : string.Empty).Append(netCrystalFlow).Append(Language.PerSecond).Append(" = ").Append(crystalIn).Append("-").Append(lastCrystalOut);
                if (p.LastUnusedCrystal > 0) {
                    theText.Append(" (").Append(p.LastUnusedCrystal).Append(" ").Append(Language.Unused).Append(")");
                }
            }
        }
        ZenmevelGUIManager.Instance.AddLineToNextTooltip(theText.ToString(), TooltipLinePriorityType.Normal);
    }

    /// <summary>
    /// Knowledge counterpart. The gain prefix is "+ " when knowledge was exhausted and "  + "
    /// otherwise, and the exhausted amount is appended in brackets.
    /// </summary>
    private void DisplayKnowledgeTooltip() {
        System.Text.StringBuilder theText = new System.Text.StringBuilder(Language.Header_KnowledgeExp);
        theText.AppendLine();
        foreach (Player p in Game.Instance.players) {
            if (p.Score <= 0 || p.Type == PlayerType.AI) {
                continue;
            }
            theText.AppendLine();
            theText.Append(p.Name).Append(":   ").Append(p.StoredKnowledge.ToString("#,###0"));
            if (p.HasHadResourceEvent) {
                theText.Append("     ").Append(p.LastExhaustedKnowledge > 0 ? "+ " : "  + ").Append(p.LastKnowledgePerEvent).Append(Language.PerSecond);
                if (p.LastExhaustedKnowledge > 0) {
                    theText.Append(" (").Append(p.LastExhaustedKnowledge).Append(" ").Append(Language.Exhausted).Append(")");
                }
            }
        }
        ZenmevelGUIManager.Instance.AddLineToNextTooltip(theText.ToString(), TooltipLinePriorityType.Normal);
    }

    /// <summary>
    /// For each shown player, net energy is followed by positive minus negative energy in brackets,
    /// or "???" before the player's first resource event.
    /// </summary>
    private void DisplayEnergyTooltip() {
        System.Text.StringBuilder theText = new System.Text.StringBuilder(Language.Header_EnergyExp);
        theText.AppendLine();
        foreach (Player p in Game.Instance.players) {
            if (p.Score <= 0 || p.Type == PlayerType.AI) {
                continue;
            }
            theText.AppendLine();
            theText.Append(p.Name).Append(":  ");
            if (p.HasHadResourceEvent) {
                theText.Append(p.NetEnergy.ToString("#,###0")).Append("    (").Append(p.PositiveEnergy.ToString("#,###0")).Append(" - ").Append(p.NegativeEnergy.ToString("#,###0")).Append(")");
            } else {
                theText.Append("???");
            }
        }
        ZenmevelGUIManager.Instance.AddLineToNextTooltip(theText.ToString(), TooltipLinePriorityType.Normal);
    }

    /// <summary>
    /// Breaks down the AI progression of the player at index 8: total, reduction, floor and
    /// effective level. Each line is labelled by a key from the current language table and ends
    /// with the explanation text.
    /// </summary>
    private void DisplayAIProgressTooltip() {
        System.Text.StringBuilder theText = new System.Text.StringBuilder();
        Player p = Game.Instance.players[8];
        theText.AppendLine(Language.Header_AIProgressExp);
        theText.AppendLine();
        theText.Append(Language.Current.GetValue("AIPTotal")).Append(p.AIProgressionLevelTotal).AppendLine();
        theText.Append(Language.Current.GetValue("AIPReduction")).Append(p.NegativeAIProgressionOffset).AppendLine();
        theText.Append(Language.Current.GetValue("AIPFloor")).Append(p.AIProgressionLevelFloor).AppendLine();
        theText.Append(Language.Current.GetValue("AIPEffective")).Append(p.AIProgressionLevelEffective).AppendLine();
        theText.Append(Language.Current.GetValue("AIPExplanation"));
        ZenmevelGUIManager.Instance.AddLineToNextTooltip(theText.ToString(), TooltipLinePriorityType.Normal);
    }

    /// <summary>
    /// Lists each attacked planet from the non-sim ID set, looked up by ID in planets. Each line
    /// gives the planet name, its command station's short name and the attacking ship count.
    /// </summary>
    private void DisplayPlanetsAttackedTooltip() {
        System.Text.StringBuilder theText = new System.Text.StringBuilder(Language.Header_AttackedPlanetsExp);
        theText.AppendLine();
        foreach (int attackedPlanetID in Game.Instance.EnemyAttackingPlanetIDsNonSim) {
            Planet p = Game.Instance.planets[attackedPlanetID];
            ForegroundObject fo = p.OrbitalCommandStation;
            // Planets without an orbital command station are skipped, as the line needs that
            // station's unit name.
            if (fo == null) { continue; }
            theText.AppendLine();
            theText.Append(p.Name).Append(" (").Append(fo.UnitData.ShortName).Append(") : ").Append(p.AttackingShipsNonSim);
        }
        ZenmevelGUIManager.Instance.AddLineToNextTooltip(theText.ToString(), TooltipLinePriorityType.Normal);
    }

    /// <summary>
    /// The attack, threat and wave groups each show a single fixed explanation line from Language.
    /// </summary>
    private void DisplayAttackingUnitsTooltip() {
        ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Header_EnemyAttackingExp, TooltipLinePriorityType.Normal);
    }
    private void DisplayThreateningUnitsTooltip() {
        ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Header_EnemyThreateningExp, TooltipLinePriorityType.Normal);
    }
    private void DisplayWaveUnitsTooltip() {
        ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Header_EnemyWavesExp, TooltipLinePriorityType.Normal);
    }
    #endregion
}
