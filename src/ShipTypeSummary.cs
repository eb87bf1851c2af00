/*
 * Counts, per summary button, how many objects of each type are the player's own, allied, enemy or
 * elsewhere, and draws that button with a cached layered icon plus a count label. Each Add method
 * files an object under a slot in a fixed table of up to 100 types, bumps that slot's count and,
 * except for the elsewhere case, the matching total. The total setters keep running maxima and set
 * the "since reset" flags. Reset zeroes counts, totals and flags but keeps the type slots and
 * maxima. RenderSelf picks a texture from static caches shared by all instances, chosen by those
 * maxima and by the hover state of the detail window.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ShipTypeSummary : IBoundedSelfRenderer
{
	#region Fields
    private const int MAX_FOREGROUND_OBJECT_TYPES_PER_SUMMARY = 100; //tiny memory usage, high performant data structure, and beats throwing an exception in the case you didn't
	public ForegroundObject ProtoType;
    public bool HasMySinceReset = false;
    public bool HasAllySinceReset = false;
    public bool HasEnemySinceReset = false;
    public bool HasElsewhereSinceReset = false;
	/// <summary>
	/// Slot table: entry i names the type whose counts live at index i of each parallel array
	/// below. Slots are filled only at the first empty (None) entry, so used slots form an unbroken
	/// run from index 0 and every search may stop at the first None.
	/// </summary>
	public ForegroundObjectType[] foregroundObjectTypes = new ForegroundObjectType[MAX_FOREGROUND_OBJECT_TYPES_PER_SUMMARY];
    /// <summary>
    /// Per-slot presence flags, set by SetTypePresent and cleared by ClearObjectTypePresence or
    /// Reset; no count depends on them.
    /// </summary>
    private bool[] objectTypes = new bool[MAX_FOREGROUND_OBJECT_TYPES_PER_SUMMARY];
    private int[] objectTypeMyCounts = new int[MAX_FOREGROUND_OBJECT_TYPES_PER_SUMMARY];
    private int[] objectTypeElsewhereCounts = new int[MAX_FOREGROUND_OBJECT_TYPES_PER_SUMMARY];
    private int[] objectTypeEnemyCounts = new int[MAX_FOREGROUND_OBJECT_TYPES_PER_SUMMARY];
    private int[] objectTypeAlliesCounts = new int[MAX_FOREGROUND_OBJECT_TYPES_PER_SUMMARY];
    private int totalMy = 0;
    /// <summary>
    /// High-water mark raised only by the TotalMy setter; Reset does not lower it, and RenderSelf
    /// colors the icon by these maxima rather than by current totals. The same holds for
    /// MaxTotalEnemy and MaxTotalAllies.
    /// </summary>
    public int MaxTotalMy = 0;
    private int totalEnemy = 0;
    public int MaxTotalEnemy = 0;
    private int totalAllies = 0;
    public int MaxTotalAllies = 0;
    public int LastHadGameSecond = 0;
    public int LastRenderGameSecond = 0;
    public int GroupIdentifier = 0;
    public int GroupAllegianceType = 0;//0 for fighters or general, 1 for capital ships, 2 for pod groups
    public bool IsControlGroup = false;
    public List<ForegroundUnitType> unitTypes = null;
    /// <summary>
    /// Stays -1 until an added object is on a planet; after that it holds the planet of the latest
    /// such object, and an object on no planet leaves it unchanged.
    /// </summary>
    public int PlanetNumberOfLastAdd = -1;
    /// <summary>
    /// -1 marks a per-type summary; any value from 0 makes RenderSelf draw the control-group icon
    /// cached at that index of groupTextures, which has 11 entries, so 0 to 10 are the usable
    /// values.
    /// </summary>
    public int ControlGroupNumber = -1;
    #endregion
    #region Constructor(s)
		/// <summary>
		/// Builds a per-type summary; ControlGroupNumber keeps its -1 default, so rendering takes
		/// the per-type path.
		/// </summary>
		public ShipTypeSummary( ForegroundObjectType Type, int GroupIdentifier, int GroupAllegianceType )
		{            
			// A type missing from the prototype table leaves ProtoType null, and RenderSelf then
			// draws only the plain fallback image.
			if ( DatabaseContent.FgPrototypes.ContainsKey( Type ) )
                this.ProtoType = DatabaseContent.FgPrototypes[ Type ];
            this.GroupIdentifier = GroupIdentifier;            
            this.GroupAllegianceType = GroupAllegianceType;
            // The skin must already be loaded, because customStyles[Game.STYLE_CUSTOM_BUTTON] is read here.
            this.style = MainCameraLogic.Instance.CurrentSkin.customStyles[ Game.STYLE_CUSTOM_BUTTON ];
		}
        /// <summary>
        /// Builds a summary for a control group number; every branch sets the Fighter prototype, so
        /// ProtoType is never null here and RenderSelf reaches the group-icon path.
        /// </summary>
        public ShipTypeSummary(int ControlGroupNumber, int GroupIdentifier,  int GroupAllegianceType)
        {
            this.GroupIdentifier = GroupIdentifier;
            this.ControlGroupNumber = ControlGroupNumber;
            this.GroupAllegianceType = GroupAllegianceType;
            // Number 10 is marked as not a control group, yet it still renders through
            // groupTextures, where SummaryGroupImage gives index 10 the cloaked images.
            switch (this.ControlGroupNumber)
            {
                case 10:
                    this.IsControlGroup = false;
                    this.ProtoType = DatabaseContent.FgPrototypes[ForegroundObjectType.Fighter];
                    break;
                default:
                    this.IsControlGroup = true;
                    this.ProtoType = DatabaseContent.FgPrototypes[ForegroundObjectType.Fighter];
                    break;
            }
            // Reads the button style from the current skin, so this constructor has the same
            // skin-loading requirement as the other.
            this.style = MainCameraLogic.Instance.CurrentSkin.customStyles[Game.STYLE_CUSTOM_BUTTON];
        }
	#endregion
    #region Properties

    #endregion
        #region Methods
            public static int HALF_HEIGHT = 12;
            /// <summary>
            /// Shared per-type icon cache, indexed by the integer value of ProtoType.Type, built
            /// lazily in RenderSelf; any type value must be below the array length.
            /// </summary>
            private static SummaryTypeImage[] typeTextures = new SummaryTypeImage[ 922 ];
            /// <summary>
            /// Shared control-group icon cache, one entry per group number 0 to 10, built lazily in
            /// RenderSelf.
            /// </summary>
            private static SummaryGroupImage[] groupTextures = new SummaryGroupImage[11];

            /// <summary>
            /// Marks the object's type as present without changing any count, claiming a new slot
            /// if the type has none yet.
            /// </summary>
            public void SetTypePresent( ForegroundObject obj )
            {
                // A cold-storage planet wins over the current planet; with neither, the earlier
                // planet number is kept.
                if ( obj.ColdStoragePlanet != null )
                    this.PlanetNumberOfLastAdd = obj.ColdStoragePlanet.PlanetNumber;
                else if ( obj.CurrentPlanet != null )
                    this.PlanetNumberOfLastAdd = obj.CurrentPlanet.PlanetNumber;

                // Linear search: the first slot holding this type is reused, otherwise the first
                // empty slot is claimed. If all 100 slots hold other types the loop ends and the
                // object is not recorded.
                for ( int i = 0; i < this.foregroundObjectTypes.Length; i++ )
                {
                    if ( obj.Type == foregroundObjectTypes[i] )
                    {
                        this.objectTypes[i] = true;
                        return;
                    }
                    else if ( this.foregroundObjectTypes[i] == ForegroundObjectType.None )
                    {
                        this.foregroundObjectTypes[i] = obj.Type;
                        this.objectTypes[i] = true;
                        return;
                    }
                }
            }
            /// <summary>
            /// Counts one enemy object of its type. Going through the TotalEnemy setter also raises
            /// MaxTotalEnemy; for example, three calls from a reset state give TotalEnemy 3 and
            /// MaxTotalEnemy at least 3.
            /// </summary>
            public void AddEnemy( ForegroundObject obj )
            {
                if ( obj.ColdStoragePlanet != null )
                    this.PlanetNumberOfLastAdd = obj.ColdStoragePlanet.PlanetNumber;
                else if ( obj.CurrentPlanet != null )
                    this.PlanetNumberOfLastAdd = obj.CurrentPlanet.PlanetNumber;

                for ( int i = 0; i < this.foregroundObjectTypes.Length; i++ )
                {
                    if ( obj.Type == foregroundObjectTypes[i] )
                    {
                        this.objectTypeEnemyCounts[i] += 1;
                        this.TotalEnemy += 1;
                        this.HasEnemySinceReset = true;
                        return;
                    }
                    else if ( this.foregroundObjectTypes[i] == ForegroundObjectType.None )
                    {
                        this.foregroundObjectTypes[i] = obj.Type;
                        // A freshly claimed slot's count is set to 1 rather than incremented,
                        // which discards any stale count left in that slot.
                        this.objectTypeEnemyCounts[i] = 1;
                        this.TotalEnemy += 1;
                        this.HasEnemySinceReset = true;
                        return;
                    }
                }
            }
            /// <summary>
            /// Counts one of the player's own objects; the TotalMy setter updates MaxTotalMy and
            /// HasMySinceReset as well.
            /// </summary>
            public void AddMy( ForegroundObject obj )
            {
                if ( obj.ColdStoragePlanet != null )
                    this.PlanetNumberOfLastAdd = obj.ColdStoragePlanet.PlanetNumber;
                else if ( obj.CurrentPlanet != null )
                    this.PlanetNumberOfLastAdd = obj.CurrentPlanet.PlanetNumber;

                for ( int i = 0; i < this.foregroundObjectTypes.Length; i++ )
                {
                    if ( obj.Type == foregroundObjectTypes[i] )
                    {
                        this.objectTypeMyCounts[i] += 1;
                        this.TotalMy += 1;
                        this.HasMySinceReset = true;
                        return;
                    }
                    else if ( this.foregroundObjectTypes[i] == ForegroundObjectType.None )
                    {
                        this.foregroundObjectTypes[i] = obj.Type;
                        this.objectTypeMyCounts[i] = 1;
                        this.TotalMy += 1;
                        this.HasMySinceReset = true;
                        return;
                    }
                }
            }
            /// <summary>
            /// Counts one allied object; the TotalAllies setter updates MaxTotalAllies and
            /// HasAllySinceReset as well.
            /// </summary>
            public void AddAlly( ForegroundObject obj )
            {
                if ( obj.ColdStoragePlanet != null )
                    this.PlanetNumberOfLastAdd = obj.ColdStoragePlanet.PlanetNumber;
                else if ( obj.CurrentPlanet != null )
                    this.PlanetNumberOfLastAdd = obj.CurrentPlanet.PlanetNumber;

                for ( int i = 0; i < this.foregroundObjectTypes.Length; i++ )
                {
                    if ( obj.Type == foregroundObjectTypes[i] )
                    {
                        this.objectTypeAlliesCounts[i] += 1;
                        this.TotalAllies += 1;
                        this.HasAllySinceReset = true;
                        return;
                    }
                    else if ( this.foregroundObjectTypes[i] == ForegroundObjectType.None )
                    {
                        this.foregroundObjectTypes[i] = obj.Type;
                        this.objectTypeAlliesCounts[i] = 1;
                        this.TotalAllies += 1;
                        this.HasAllySinceReset = true;
                        return;
                    }
                }
            }
            /// <summary>
            /// Counts an own object under the elsewhere column only; no total or maximum changes,
            /// so these objects never affect the icon color or the label in RenderSelf.
            /// </summary>
            public void AddMyElsewhere( ForegroundObject obj )
            {
                if ( obj.ColdStoragePlanet != null )
                    this.PlanetNumberOfLastAdd = obj.ColdStoragePlanet.PlanetNumber;
                else if ( obj.CurrentPlanet != null )
                    this.PlanetNumberOfLastAdd = obj.CurrentPlanet.PlanetNumber;

                for ( int i = 0; i < this.foregroundObjectTypes.Length; i++ )
                {
                    if ( obj.Type == foregroundObjectTypes[i] )
                    {
                        this.objectTypeElsewhereCounts[i] += 1;
                        this.HasElsewhereSinceReset = true;
                        return;
                    }
                    else if ( this.foregroundObjectTypes[i] == ForegroundObjectType.None )
                    {
                        this.foregroundObjectTypes[i] = obj.Type;
                        this.objectTypeElsewhereCounts[i] = 1;
                        this.HasElsewhereSinceReset = true;
                        return;
                    }
                }
            }

            /// <summary>
            /// Clears presence flags only over the used run of slots; the slot table and all counts
            /// stay as they are.
            /// </summary>
            public void ClearObjectTypePresence()
            {
                for ( int i = 0; i < this.foregroundObjectTypes.Length; i++ )
                {
                    if ( this.foregroundObjectTypes[i] == ForegroundObjectType.None )
                        break;

                    this.objectTypes[i] = false;
                }
            }

            /// <summary>
            /// Returns the enemy count for a type, or 0 when the type has no slot.
            /// </summary>
            public int GetEnemy( ForegroundObjectType type )
            {
                for ( int i = 0; i < this.foregroundObjectTypes.Length; i++ )
                {
                    // Reaching an empty slot means the type was never added, because used slots
                    // are contiguous.
                    if ( this.foregroundObjectTypes[i] == ForegroundObjectType.None )
                        return 0;

                    if ( this.foregroundObjectTypes[i] == type )
                        return this.objectTypeEnemyCounts[i];
                }

                return 0;
            }
            /// <summary>
            /// Same lookup as GetEnemy over the own-object counts.
            /// </summary>
            public int GetMy( ForegroundObjectType type )
            {
                for ( int i = 0; i < this.foregroundObjectTypes.Length; i++ )
                {
                    if ( this.foregroundObjectTypes[i] == ForegroundObjectType.None )
                        return 0;

                    if ( this.foregroundObjectTypes[i] == type )
                        return this.objectTypeMyCounts[i];
                }

                return 0;
            }
            /// <summary>
            /// Same lookup as GetEnemy over the allied counts.
            /// </summary>
            public int GetAlly( ForegroundObjectType type )
            {
                for ( int i = 0; i < this.foregroundObjectTypes.Length; i++ )
                {
                    if ( this.foregroundObjectTypes[i] == ForegroundObjectType.None )
                        return 0;

                    if ( this.foregroundObjectTypes[i] == type )
                        return this.objectTypeAlliesCounts[i];
                }

                return 0;
            }
            /// <summary>
            /// Same lookup as GetEnemy over the elsewhere counts.
            /// </summary>
            public int GetElsewhere( ForegroundObjectType type )
            {
                for ( int i = 0; i < this.foregroundObjectTypes.Length; i++ )
                {
                    if ( this.foregroundObjectTypes[i] == ForegroundObjectType.None )
                        return 0;

                    if ( this.foregroundObjectTypes[i] == type )
                        return this.objectTypeElsewhereCounts[i];
                }

                return 0;
            }

            /// <summary>
            /// Setting any positive value marks own objects as seen since reset and lifts
            /// MaxTotalMy when exceeded. Setting 0 leaves both the flag and the maximum as they
            /// were.
            /// </summary>
            public int TotalMy {
                get
                {
                    return totalMy;
                }
                set
                {
                    totalMy = value;
                    if ( value > 0 )
                        HasMySinceReset = true;
                    if ( value > MaxTotalMy )
                        MaxTotalMy = value;
                }
            }
            /// <summary>
            /// Same setter rules as TotalMy, applied to HasEnemySinceReset and MaxTotalEnemy.
            /// </summary>
            public int TotalEnemy {
                get
                {
                    return totalEnemy;
                }
                set
                {
                    totalEnemy = value;
                    if ( value > 0 )
                        HasEnemySinceReset = true;
                    if ( value > MaxTotalEnemy )
                        MaxTotalEnemy = value;
                }
            }

            /// <summary>
            /// Same setter rules as TotalMy, applied to HasAllySinceReset and MaxTotalAllies.
            /// </summary>
            public int TotalAllies
            {
                get
                {
                    return totalAllies;
                }
                set
                {
                    totalAllies = value;
                    if ( value > 0 )
                        HasAllySinceReset = true;
                    if ( value > MaxTotalAllies )
                        MaxTotalAllies = value;
                }
            }
			
			/// <summary>
			/// Clears all counts and presence flags across the whole array, not only the used run.
			/// Slot assignments and the Max totals survive, so a type keeps its slot index from one
			/// counting pass to the next.
			/// </summary>
			public void Reset()
			{
				for ( int i = 0; i < MAX_FOREGROUND_OBJECT_TYPES_PER_SUMMARY; i++ )
				{
					this.objectTypes[i] = false;
					this.objectTypeMyCounts[i] = 0;
					this.objectTypeElsewhereCounts[i] = 0;
					this.objectTypeEnemyCounts[i] = 0;
                    this.objectTypeAlliesCounts[i] = 0;
				}
				// Zero goes through the setters, which set no flag for 0; the explicit flag clears
				// below are still needed, because earlier positive totals had already set them.
				this.TotalMy = 0;
				this.TotalEnemy = 0;
                this.TotalAllies = 0;
                this.HasElsewhereSinceReset = false;
                this.HasMySinceReset = false;
                this.HasAllySinceReset = false;
                this.HasEnemySinceReset = false;
			}
        #endregion

	#region IBoundedSelfRenderer
        /// <summary>
        /// Twelve prebuilt icon variants for one object type: own, own with selection border,
        /// allied, allied with border, enemy and empty, each in a plain and a "High" form that uses
        /// a highlighted inner image.
        /// </summary>
        public class SummaryTypeImage
        {
            public ManyLayerTexture My = null;
            public ManyLayerTexture MyBordered = null;
            public ManyLayerTexture Allies = null;
            public ManyLayerTexture AlliesBordered = null;
            public ManyLayerTexture Enemy = null;
            public ManyLayerTexture Empty = null;

            public ManyLayerTexture MyHigh = null;
            public ManyLayerTexture MyBorderedHigh = null;
            public ManyLayerTexture AlliesHigh = null;
            public ManyLayerTexture AlliesBorderedHigh = null;
            public ManyLayerTexture EnemyHigh = null;
            public ManyLayerTexture EmptyHigh = null;
            /// <summary>
            /// Composes every variant eagerly from the same icon, border and optional overlay,
            /// varying only the inner image, the tint color and the border color.
            /// </summary>
            public SummaryTypeImage(GameImage IconImage, GameImage BorderImage, GameImage OverlayImage, SummaryIconType IconType)
            {
                int OverlayOffset = 0;
                int OverlayAdjustment = 0;
                if (OverlayImage != null)
                {
                    // These values center the overlay at 16 pixels. A size-8 overlay gives offset
                    // 16 - 4 = 12 and adjustment 32 + 2 = 34. A size-16 overlay gives offset 8 and
                    // adjustment 32. With no overlay both stay 0.
                    OverlayOffset = 16 - (OverlayImage.DesiredImageSize / 2);
                    OverlayAdjustment = 32 + (OverlayImage.DesiredImageSize == 8 ? 2 : 0);
                }

                // Own variant: a blue tint lerped at 0.5 over the inner image, with the ordinary
                // border color. The Bordered variants swap in YellowFull for the border color.
                this.My = ManyLayerTexture.CreateQuadLayer( GetIconTypeImage( IconType, true, false, false), IconImage, BorderImage, OverlayImage, ColorMath.YouBlue, ColorMath.Border, ColorMath.White, TextureLayerType.Lerp, TextureLayerType.CopyOver, TextureLayerType.CopyOver, 0.5f, 0.0f, 0.0f, false, true, false, OverlayOffset, OverlayAdjustment);
                this.MyBordered = ManyLayerTexture.CreateQuadLayer(GetIconTypeImage(IconType, true, false, false), IconImage, BorderImage, OverlayImage, ColorMath.YouBlue, ColorMath.YellowFull, ColorMath.White, TextureLayerType.Lerp, TextureLayerType.CopyOver, TextureLayerType.CopyOver, 0.5f, 0.0f, 0.0f, false, true, false, OverlayOffset, OverlayAdjustment);
                this.Allies = ManyLayerTexture.CreateQuadLayer(GetIconTypeImage(IconType, false, false, false), IconImage, BorderImage, OverlayImage, ColorMath.AlliesYellow, ColorMath.Border, ColorMath.White, TextureLayerType.Lerp, TextureLayerType.CopyOver, TextureLayerType.CopyOver, 0.5f, 0.0f, 0.0f, false, true, false, OverlayOffset, OverlayAdjustment);
                this.AlliesBordered = ManyLayerTexture.CreateQuadLayer(GetIconTypeImage(IconType, false, false, false), IconImage, BorderImage, OverlayImage, ColorMath.AlliesYellow, ColorMath.YellowFull, ColorMath.White, TextureLayerType.Lerp, TextureLayerType.CopyOver, TextureLayerType.CopyOver, 0.5f, 0.0f, 0.0f, false, true, false, OverlayOffset, OverlayAdjustment);
                this.Enemy = ManyLayerTexture.CreateQuadLayer(GetIconTypeImage(IconType, false, true, false), IconImage, BorderImage, OverlayImage, ColorMath.EnemyRed, ColorMath.Border, ColorMath.White, TextureLayerType.Lerp, TextureLayerType.CopyOver, TextureLayerType.CopyOver, 0.5f, 0.0f, 0.0f, false, true, false, OverlayOffset, OverlayAdjustment);
                // The empty variant copies layers over with white and factor 0, so it carries no
                // owner tint at all.
                this.Empty = ManyLayerTexture.CreateQuadLayer(GetIconTypeImage(IconType, false, false, false), IconImage, BorderImage, OverlayImage, ColorMath.White, ColorMath.Border, ColorMath.White, TextureLayerType.CopyOver, TextureLayerType.CopyOver, TextureLayerType.CopyOver, 0.0f, 0.0f, 0.0f, false, true, false, OverlayOffset, OverlayAdjustment);

                // High variants pass IsHighlighted true, which gives them an owner-specific inner
                // image.
                this.MyHigh = ManyLayerTexture.CreateQuadLayer(GetIconTypeImage(IconType, true, false, true), IconImage, BorderImage, OverlayImage, ColorMath.YouBlue, ColorMath.Border, ColorMath.White, TextureLayerType.Lerp, TextureLayerType.CopyOver, TextureLayerType.CopyOver, 0.5f, 0.0f, 0.0f, false, true, false, OverlayOffset, OverlayAdjustment);
                this.MyBorderedHigh = ManyLayerTexture.CreateQuadLayer(GetIconTypeImage(IconType, true, false, true), IconImage, BorderImage, OverlayImage, ColorMath.YouBlue, ColorMath.YellowFull, ColorMath.White, TextureLayerType.Lerp, TextureLayerType.CopyOver, TextureLayerType.CopyOver, 0.5f, 0.0f, 0.0f, false, true, false, OverlayOffset, OverlayAdjustment);
                this.AlliesHigh = ManyLayerTexture.CreateQuadLayer(GetIconTypeImage(IconType, false, false, true), IconImage, BorderImage, OverlayImage, ColorMath.AlliesYellow, ColorMath.Border, ColorMath.White, TextureLayerType.Lerp, TextureLayerType.CopyOver, TextureLayerType.CopyOver, 0.5f, 0.0f, 0.0f, false, true, false, OverlayOffset, OverlayAdjustment);
                this.AlliesBorderedHigh = ManyLayerTexture.CreateQuadLayer(GetIconTypeImage(IconType, false, false, true), IconImage, BorderImage, OverlayImage, ColorMath.AlliesYellow, ColorMath.YellowFull, ColorMath.White, TextureLayerType.Lerp, TextureLayerType.CopyOver, TextureLayerType.CopyOver, 0.5f, 0.0f, 0.0f, false, true, false, OverlayOffset, OverlayAdjustment);
                this.EnemyHigh = ManyLayerTexture.CreateQuadLayer(GetIconTypeImage(IconType, false, true, true), IconImage, BorderImage, OverlayImage, ColorMath.EnemyRed, ColorMath.Border, ColorMath.White, TextureLayerType.Lerp, TextureLayerType.CopyOver, TextureLayerType.CopyOver, 0.5f, 0.0f, 0.0f, false, true, false, OverlayOffset, OverlayAdjustment);
                this.EmptyHigh = ManyLayerTexture.CreateQuadLayer(GetIconTypeImage(IconType, false, false, true), IconImage, BorderImage, OverlayImage, ColorMath.White, ColorMath.Border, ColorMath.White, TextureLayerType.CopyOver, TextureLayerType.CopyOver, TextureLayerType.CopyOver, 0.0f, 0.0f, 0.0f, false, true, false, OverlayOffset, OverlayAdjustment);
            }

            /// <summary>
            /// Non-highlighted requests get the same inner image for every owner; highlighted
            /// requests choose the own, enemy or allied image, with IsMy taking precedence over
            /// IsEnemy.
            /// </summary>
            private GameImage GetIconTypeImage(SummaryIconType IconType, bool IsMy, bool IsEnemy, bool IsHighlighted)
            {
                switch (IconType)
                {
                    case SummaryIconType.FixedMilitary:
                        if (IsHighlighted == true)
                        {
                            if (IsMy == true)
                            {
                                return PlanetarySummary.InnerFixedMilitaryMy;
                            }
                            else
                            {
                                if (IsEnemy == true)
                                {
                                    return PlanetarySummary.InnerFixedMilitaryEnemy;
                                }
                                else
                                {
                                    return PlanetarySummary.InnerFixedMilitaryAllied;
                                }
                            }
                        }
                        else
                        {
                            return PlanetarySummary.InnerFixedMilitary;
                        }

                    case SummaryIconType.FixedNonMilitary:
                        if (IsHighlighted == true)
                        {
                            if (IsMy == true)
                            {
                                return PlanetarySummary.InnerFixedNonMilitaryMy;
                            }
                            else
                            {
                                if (IsEnemy == true)
                                {
                                    return PlanetarySummary.InnerFixedNonMilitaryEnemy;
                                }
                                else
                                {
                                    return PlanetarySummary.InnerFixedNonMilitaryAllied;
                                }
                            }
                        }
                        else
                        {
                            return PlanetarySummary.InnerFixedNonMilitary;
                        }

                    case SummaryIconType.MobileMilitary:
                        if (IsHighlighted == true)
                        {
                            if (IsMy == true)
                            {
                                return PlanetarySummary.InnerMobileMilitaryMy;
                            }
                            else
                            {
                                if (IsEnemy == true)
                                {
                                    return PlanetarySummary.InnerMobileMilitaryEnemy;
                                }
                                else
                                {
                                    return PlanetarySummary.InnerMobileMilitaryAllied;
                                }
                            }
                        }
                        else
                        {
                            return PlanetarySummary.InnerMobileMilitary;
                        }

                    case SummaryIconType.MobileNonMilitary:
                        if (IsHighlighted == true)
                        {
                            if (IsMy == true)
                            {
                                return PlanetarySummary.InnerMobileNonMilitaryMy;
                            }
                            else
                            {
                                if (IsEnemy == true)
                                {
                                    return PlanetarySummary.InnerMobileNonMilitaryEnemy;
                                }
                                else
                                {
                                    return PlanetarySummary.InnerMobileNonMilitaryAllied;
                                }
                            }
                        }
                        else
                        {
                            return PlanetarySummary.InnerMobileNonMilitary;
                        }

                    // Any icon type outside the four handled kinds gets the generic inner image,
                    // highlighted or not.
                    default:
                        return PlanetarySummary.Inner;
                }
            }
        }

        /// <summary>
        /// Icon pair for a control-group button: plain, and with a yellow border shown when the
        /// group is selected.
        /// </summary>
        public class SummaryGroupImage
        {
            public ManyLayerTexture ControlGroup = null;
            public ManyLayerTexture ControlGroupBordered = null;
            public SummaryGroupImage(int ControlGroupNumber)
            {

                GameImage GroupIconImage = null;
                GameImage GroupBorderImage = null;
                switch (ControlGroupNumber)
                {
                    // Group 10 uses the cloaked icon and border images in place of a numbered
                    // group image.
                    case 10:
                        GroupIconImage = Game.Instance.GetGameImage("GalaxyView/Cloaked/Icon");
                        GroupBorderImage = Game.Instance.GetGameImage("GalaxyView/Cloaked/Border");
                        break;
                    default:
                        // Image names are built from the number, for example group 3 gives
                        // "ControlGroup3Icon" and "ControlGroupIcon3Border".
                        GroupIconImage = Game.Instance.GetGameImage("ControlGroup" + ControlGroupNumber + "Icon");
                        GroupBorderImage = Game.Instance.GetGameImage("ControlGroupIcon" + ControlGroupNumber + "Border");
                        break;
                }

                // The plain version tints the border with A160Gray and the bordered version tints
                // it Yellow; everything else is the same.
                this.ControlGroup = ManyLayerTexture.CreateTriLayer(PlanetarySummary.Inner, GroupIconImage, GroupBorderImage, ColorMath.White, ColorMath.A160Gray, TextureLayerType.CopyOver, TextureLayerType.CopyOver, 0.0f, 0.0f, false, true);
                this.ControlGroupBordered = ManyLayerTexture.CreateTriLayer(PlanetarySummary.Inner, GroupIconImage, GroupBorderImage, ColorMath.White, ColorMath.Yellow, TextureLayerType.CopyOver, TextureLayerType.CopyOver, 0.0f, 0.0f, false, true);
            }
        }

        private GUIStyle style;
        /// <summary>
        /// Exposes the skin style captured when the instance was constructed.
        /// </summary>
        public GUIStyle Style
        {
            get
            {
                return this.style;
            }
        }
        /// <summary>
        /// Draws the icon 4 pixels in from the button's top-left corner at the texture's own size,
        /// then draws the count or guide label under it. IsEnabled is not read here.
        /// </summary>
        public void RenderSelf( Rect buttonRect, bool IsEnabled )
        {
            // Without prototype unit data the per-type textures cannot be built, so only the
            // generic inner image is drawn.
            if (this == null || this.ProtoType == null || this.ProtoType.UnitData == null)
            {
                GameImage FakeImage = PlanetarySummary.Inner;
                // The image loads asynchronously; this frame draws nothing and a later frame draws
                // the image once its texture exists.
                if ( FakeImage.Texture == null )
                {
                    FakeImage.QueueForLoading();
                    return;
                }

                    Rect fakeDestRect = new Rect( buttonRect.xMin + 4, buttonRect.yMin + 4, FakeImage.Texture.width, FakeImage.Texture.height );
                    GUI.DrawTexture( fakeDestRect, FakeImage.Texture, ScaleMode.ScaleAndCrop, true );
                    return;
            }
            // When NoHighlight is true the "High" variants are drawn; it turns false while the
            // detail window shows this item or another item of the same prototype type.
            bool NoHighlight = true;
            if ( PlanetarySummaryItemDetailWindow.Instance.ShouldBeDrawnNextGUIFrame == true &&
               PlanetarySummaryItemDetailWindow.Instance.lastRenderedSummaryItem != null )
            {
                //this prevents seeing a 2-item popup when scrolling over the button itself, for clarity
                if ( PlanetarySummaryItemDetailWindow.Instance.lastRenderedSummaryItem == this )
                {
                    NoHighlight = false;
                }
                else if ( PlanetarySummaryItemDetailWindow.Instance.lastRenderedSummaryItem.ProtoType != null &&
                     this.ProtoType != null &&
                     PlanetarySummaryItemDetailWindow.Instance.lastRenderedSummaryItem.ProtoType.Type == this.ProtoType.Type )
                {
                    NoHighlight = false;
                }
            }

            // An entirely empty summary with no guide mark active (mark below 0) also uses the
            // non-High variant.
            if (NoHighlight && this.TotalAllies == 0 && this.TotalEnemy == 0 && this.TotalMy == 0 && Game.Instance.ShowGuideForMark < 0)
            {
                NoHighlight = false;
            }
            Texture2D TextureToUse = null;
            // Control-group buttons ignore highlighting and owner colors; they show only the
            // selection border.
            if (ControlGroupNumber >= 0)
            {
                if (groupTextures[ControlGroupNumber] == null)
                    groupTextures[ControlGroupNumber] = new SummaryGroupImage(ControlGroupNumber);
                SummaryGroupImage SummaryImage = groupTextures[ControlGroupNumber];
                // The border needs both own units in the group and a selection entry for this
                // group number.
                bool Bordered = TotalMy > 0 && Game.Instance.selectedObjControlGroups.ContainsKey(ControlGroupNumber);
                if (Bordered)
                    TextureToUse = SummaryImage.ControlGroupBordered.FinalTexture;
                else
                    TextureToUse = SummaryImage.ControlGroup.FinalTexture;
            }
            else
            {
                // Built the first time any summary of this type renders and then reused by all
                // instances; the overlay is passed only when the niche image is marked unique.
                if (typeTextures[(int)this.ProtoType.Type] == null)
                    typeTextures[(int)this.ProtoType.Type] = new SummaryTypeImage(this.ProtoType.Animator.FarZoomImageSmall, this.ProtoType.Animator.FarZoomBorderImageSmall, (this.ProtoType.UnitData.NicheImageIsUnique ? this.ProtoType.UnitData.NicheImage : null), this.ProtoType.UnitData.SummaryIconType);
                SummaryTypeImage SummaryImage = typeTextures[(int)this.ProtoType.Type];
                // The color scheme follows the maxima, checked in the order own, enemy, allied.
                // For example, MaxTotalMy 2 with TotalMy back at 0 still draws the own variant.
                if (MaxTotalMy > 0)
                {
                    // Enemy icons have no bordered form; only own and allied icons read the
                    // selection tables, indexed by the prototype's group identifier field.
                    bool Bordered = Game.Instance.selectedObjIconsMy[this.ProtoType.GroupIdentifierField];
                    if (NoHighlight)
                        TextureToUse = (Bordered ? SummaryImage.MyBorderedHigh.FinalTexture : SummaryImage.MyHigh.FinalTexture);
                    else
                        TextureToUse = (Bordered ? SummaryImage.MyBordered.FinalTexture : SummaryImage.My.FinalTexture);
                }
                else if (MaxTotalEnemy > 0)
                {
                    if (NoHighlight)
                        TextureToUse = SummaryImage.EnemyHigh.FinalTexture;
                    else
                        TextureToUse = SummaryImage.Enemy.FinalTexture;
                }
                else if (MaxTotalAllies > 0)
                {
                    bool Bordered = Game.Instance.selectedObjIconsAllies[this.ProtoType.GroupIdentifierField];
                    if (NoHighlight)
                        TextureToUse = (Bordered ? SummaryImage.AlliesBorderedHigh.FinalTexture : SummaryImage.AlliesHigh.FinalTexture);
                    else
                        TextureToUse = (Bordered ? SummaryImage.AlliesBordered.FinalTexture : SummaryImage.Allies.FinalTexture);
                }
                else
                {
                    if (NoHighlight)
                        TextureToUse = SummaryImage.EmptyHigh.FinalTexture;
                    else
                        TextureToUse = SummaryImage.Empty.FinalTexture;
                }
            }
            if (TextureToUse != null)
            {
                Rect destRect = new Rect(buttonRect.xMin + 4, buttonRect.yMin + 4, TextureToUse.width, TextureToUse.height);
                GUI.DrawTexture(destRect, TextureToUse, ScaleMode.ScaleAndCrop, true);
            }

            // A guide mark of 1 or more replaces the count with that level's string and color.
            // Otherwise the current totals are shown, own before enemy before allied. When all
            // totals are 0 an empty string is drawn in white.
            string okayToRender = string.Empty;
            Color showColor;
            if (Game.Instance.ShowGuideForMark >= 1 && ProtoType != null)
            {
                okayToRender = ForegroundObject.ShipLevelStrings[Game.Instance.ShowGuideForMark];
                showColor = ForegroundObject.ShipLevelColors[Game.Instance.ShowGuideForMark];
            }
            else if (this.TotalMy > 0)
            {
                // The format inserts thousands separators, for example 1234 becomes "1,234".
                okayToRender = this.TotalMy.ToString("#,##0");
                showColor = ColorMath.YouBlue;
            }
            else if (this.TotalEnemy > 0)
            {
                okayToRender = this.TotalEnemy.ToString("#,##0");
                showColor = ColorMath.EnemyRed;
            }
            else if ( this.TotalAllies > 0 )
            {
                okayToRender = this.TotalAllies.ToString( "#,##0" );
                showColor = ColorMath.AlliesYellow;
            }
            else
            {
                showColor = ColorMath.White;
            }
            
            // The label starts 4 pixels in and 37 pixels down from the button's top, and spans the
            // button's width less 4.
            ZenmevelGUIManager.Instance.DrawTextViaRenderer(new Rect(buttonRect.x + 4f, buttonRect.y + 44f - 7f, buttonRect.width - 4f, buttonRect.height),
                okayToRender, FontType.TinyBold, true, false, showColor);
        }
        #endregion
}  
