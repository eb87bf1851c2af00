#define USE_SCROLL
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This is a highly customizable grid display. It takes a while to get it made the first time around, but
/// it's nearly infinitely customizable after that, while retaining a more or less consistent look.
/// </summary>
public class ZenmevelGrid : AbstractZenmevelControl {
    private                 ZenmevelSize         totalSize = ZenmevelSize.Create(0, 0);
    private                 FontType fontNormal;
    private                 FontType fontBold;

    public                  bool      FreezeFirstRow = true;
    public                  bool      UseDefinedBoundsEvenIfActualContentIsSmaller = true;

    public                  bool      NeedsSizeRecheck;
    public                  ZenmevelGridClickDelegate      OverallClickDelegate;
    public                  ZenmevelGridMouseoverDelegate  OverallMouseoverDelegate;
    public                  readonly  List<ZenmevelGridColumnDefinition> ColumnDefinitions = new List<ZenmevelGridColumnDefinition>();
    public                  readonly  List<ZenmevelGridRow>              Rows = new List<ZenmevelGridRow>();
    public                  bool      DisableDrawingOfDividers;
    public                 Vector2 ScrollPosition = new Vector2(0f, 0f);
    public FontType FontNormal { get { return fontNormal; } }
    public FontType FontBold { get { return fontBold; } }

    public ZenmevelGrid ( ) {
        if ( imgBackgroundNormal == null )
            imgBackgroundNormal = Game.Instance.GetGameImage("Misc/GUI_ZenmevelGrid_BackgroundNormal");
        if ( imgBorderNormal == null )
            imgBorderNormal = Game.Instance.GetGameImage( "Misc/GUI_ZenmevelGrid_BorderNormal");
        this.fontNormal = FontType.LightNormal;
        this.fontBold = FontType.LightNormal;
    }

    public    const int GRID_BORDER_WIDTH = 2;
    public    const int GRID_COLUMN_DIVIDER_WIDTH = 1;
    public    const int GRID_ROW_DIVIDER_WIDTH = 1;

    public ZenmevelGridColumnDefinition AddColumn ( ) {
        ZenmevelGridColumnDefinition def = new ZenmevelGridColumnDefinition(ColumnDefinitions.Count, this );
        ColumnDefinitions.Add( def );
        this.NeedsSizeRecheck = true;
        return def;
    }
    public ZenmevelGridRow AddRow ( ) {
        ZenmevelGridRow row = new ZenmevelGridRow ( Rows.Count, this );
        Rows.Add( row );
        this.NeedsSizeRecheck = true;
        return row;
    }

    public void ClearRowCellContents ( int FirstRowToClear, bool ActuallyRemoveClearedRows) {
        if ( ActuallyRemoveClearedRows ) {
            for ( int i = this.Rows.Count - 1; i >= FirstRowToClear && i >= 0; i-- ) {
                Rows.RemoveAt( i );
            }
        } else {
            for ( int i = FirstRowToClear; i < this.Rows.Count; i++ ) {
                ZenmevelGridRow row = this.Rows[ i ];
                for ( int j = 0; j < ColumnDefinitions.Count; j++ ) {
                    if ( row.Cells.Count > j ) {
                        ZenmevelGridCell cell = this.Rows[ i ].Cells[ j ];
                        cell.Text = string.Empty;
                        cell.ClearImages();
                        cell.ClickDelegate = null;
                    }
                }
            }
        }
        this.NeedsSizeRecheck = true;
    }

    private static GameImage imgBackgroundNormal = null;
    private static GameImage imgBorderNormal;
    private void RecalculateSizes ( ) {
        this.totalSize.Width = 0;
        this.totalSize.Height = 0;

        if ( Rows.Count == 0 ) return;
        if ( Rows[0].Cells.Count == 0 ) return;


        this.totalSize.Height += GRID_BORDER_WIDTH;
        for ( int i = 0; i < Rows.Count; i++ ) {
            ZenmevelGridRow row = Rows[i];
            row.RecalculateSizes();
            this.totalSize.Height += row.EffectiveHeight + GRID_ROW_DIVIDER_WIDTH;
        }
        this.totalSize.Height += GRID_BORDER_WIDTH;

        this.totalSize.Width += GRID_BORDER_WIDTH;
        for ( int i = 0; i < ColumnDefinitions.Count; i++ ) {
            ZenmevelGridColumnDefinition column = ColumnDefinitions[i];
            column.RecalculateSizes();
            this.totalSize.Width += column.EffectiveWidth + GRID_COLUMN_DIVIDER_WIDTH;
        }
        this.totalSize.Width += GRID_BORDER_WIDTH;
    }

    private readonly List<float> rowDividerYCoordinates = new List<float>();
    private readonly List<float> columnDividerXCoordinates = new List<float>();
    /// <summary>
    /// Render via the normal ZenmevelControl class.
    /// </summary>
    public override void Render(Rect ParentZenmevelRectangle, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft) {
        if ( this.NeedsSizeRecheck ) RecalculateSizes();

        Rect bounds = this.GetBounds( ParentZenmevelRectangle );
        Rect LastBounds = LastDrawnInWindow.Bounds;
        
        Rect absoluteBounds = GetAbsoluteBounds(ParentZenmevelRectangle);
        bool MouseCursorOnGrid = absoluteBounds.Contains(MousePositionFromTopLeft);
        Vector2 MousePositionWithinGrid;
        MousePositionWithinGrid.x = MousePositionFromTopLeft.x - absoluteBounds.x;
        MousePositionWithinGrid.y = MousePositionFromTopLeft.y - absoluteBounds.y;

        //These calculations just let us know where all the row and cell borders are
        rowDividerYCoordinates.Clear();
        columnDividerXCoordinates.Clear();
        ZenmevelSize usableSize = ZenmevelSize.Create(0, 0);
        if ( this.ColumnDefinitions.Count > 0 ) {
            usableSize.Width += GRID_BORDER_WIDTH;
            for ( int c = 0; c < ColumnDefinitions.Count; c++ ) {
                ZenmevelGridColumnDefinition def = this.ColumnDefinitions[c];
                usableSize.Width += def.EffectiveWidth;
                columnDividerXCoordinates.Add( (float)usableSize.Width );
                usableSize.Width += GRID_COLUMN_DIVIDER_WIDTH;
            }
            usableSize.Width += GRID_BORDER_WIDTH;

            usableSize.Height += GRID_BORDER_WIDTH;
            for ( int r = 0; r < this.Rows.Count; r++ ) {
                ZenmevelGridRow row = this.Rows[ r ];
                usableSize.Height += row.EffectiveHeight;
                rowDividerYCoordinates.Add( (float)usableSize.Height );
                usableSize.Height += GRID_ROW_DIVIDER_WIDTH;
            }
            usableSize.Height += GRID_BORDER_WIDTH;
        }
                    
        if ( this.UseDefinedBoundsEvenIfActualContentIsSmaller ) {
            if ( usableSize.Width < bounds.width - 20 )
                usableSize.Width = Mathf.CeilToInt( bounds.width ) - 20;
            if ( usableSize.Height < bounds.height - 20 )
                usableSize.Height = Mathf.CeilToInt( bounds.height ) - 20;
        }

        #if USE_SCROLL
        ScrollPosition = GUI.BeginScrollView( bounds, ScrollPosition, new Rect( 0, 0, usableSize.Width, usableSize.Height ) );
        #endif

        if ( ((Object) imgBackgroundNormal.Texture) == null ) {
            imgBackgroundNormal.QueueForLoading();
        } else {
            if ( usableSize.Width > 0 && usableSize.Height > 0 )
                GUI.DrawTexture( new Rect( 0, 0, usableSize.Width, usableSize.Height ), imgBackgroundNormal.Texture, ScaleMode.StretchToFill, true );
        }
		
        if ( ((Object) imgBorderNormal.Texture) == null ) {
            imgBorderNormal.QueueForLoading();
        } else {
            if ( usableSize.Width > 0 && usableSize.Height > 0 ) {
                //Now draw the borders
                GUI.DrawTexture( new Rect( ScrollPosition.x + 1, 1, usableSize.Width, GRID_BORDER_WIDTH ), imgBorderNormal.Texture, ScaleMode.StretchToFill );
                GUI.DrawTexture( new Rect( ScrollPosition.x + 1 + usableSize.Width, ScrollPosition.y + 1, GRID_BORDER_WIDTH, usableSize.Height ), imgBorderNormal.Texture, ScaleMode.StretchToFill );
                GUI.DrawTexture( new Rect( ScrollPosition.x + 1, ScrollPosition.y + 1 + usableSize.Height, usableSize.Width, GRID_BORDER_WIDTH ), imgBorderNormal.Texture, ScaleMode.StretchToFill );
                GUI.DrawTexture( new Rect( ScrollPosition.x + 1, ScrollPosition.y + 1, GRID_BORDER_WIDTH, usableSize.Height ), imgBorderNormal.Texture, ScaleMode.StretchToFill );
            }
        }

        //Further draw the dividers
        if ( !this.DisableDrawingOfDividers ) {
            if ( ((Object) imgBorderNormal.Texture) == null ) {
                imgBorderNormal.QueueForLoading();
            } else {
                //rows
                for ( int i = 0; i < rowDividerYCoordinates.Count; i++ ) {
                    float y = rowDividerYCoordinates[i];
                    Rect area = new Rect();
                    area.x = 0;
                    if ( this.FreezeFirstRow && i == 0)
                        area.y = y;
                    else
                        area.y = y - ScrollPosition.y;
                    area.width = usableSize.Width;
                    area.height = 2;
                    if ( !this.FreezeFirstRow || i > 0)
                    {
						if ( area.yMax < ScrollPosition.y ) continue;
						if ( area.y > ScrollPosition.y + bounds.height ) break;
                    }
                    GUI.DrawTexture( area, imgBorderNormal.Texture, ScaleMode.StretchToFill );
                }
            }
            //columns
            if ( ((Object) imgBorderNormal.Texture) == null ) {
                imgBorderNormal.QueueForLoading();
            } else {
                for ( int i = 0; i < columnDividerXCoordinates.Count; i++ ) {
                    float x = columnDividerXCoordinates[i];
                    Rect area = new Rect(x - ScrollPosition.x, 0, 2, usableSize.Height);
                    if ( area.xMax < ScrollPosition.x ) continue;
                    if ( area.x > ScrollPosition.x + bounds.width ) break;
                    GUI.DrawTexture( area, imgBorderNormal.Texture, ScaleMode.StretchToFill );
                }
            }
        }

        ZenmevelGridRow firstRow;
        float CurHeight = GRID_BORDER_WIDTH;
        if ( this.FreezeFirstRow && this.Rows.Count > 0 ) {
            firstRow = this.Rows[0];
            CurHeight += firstRow.EffectiveHeight + 1;
        }

        Rect area2 = new Rect();
        for ( int i = (this.FreezeFirstRow) ? 1 : 0; i < this.Rows.Count; i++ ) {
            firstRow = this.Rows[ i ];
            area2.x = GRID_BORDER_WIDTH;
            area2.y = CurHeight - ScrollPosition.y;
            area2.width = usableSize.Width - GRID_BORDER_WIDTH - GRID_BORDER_WIDTH;
            area2.height = firstRow.EffectiveHeight;
            if ( area2.y > ScrollPosition.y + bounds.height ) break;
            if ( area2.yMax >= ScrollPosition.y )
                firstRow.Render( area2, MouseCursorOnGrid && area2.Contains(MousePositionWithinGrid), (int)MousePositionWithinGrid.x );

            CurHeight += firstRow.EffectiveHeight + 1;
		}
		
        //the top row rendered last, and scrolled after the rest of the rows, too, so that it can remain on top and not move along with the rest of the rows
        if ( FreezeFirstRow && Rows.Count > 0 ) {
            firstRow = Rows[0];
            area2 = new Rect();
            area2.x = 0;
            area2.y = ScrollPosition.y;
            area2.width = usableSize.Width - GRID_BORDER_WIDTH - GRID_BORDER_WIDTH;
            area2.height = firstRow.EffectiveHeight;
            GUI.DrawTexture( area2, imgBackgroundNormal.Texture, ScaleMode.StretchToFill, true );
            firstRow.Render( area2, MouseCursorOnGrid && area2.Contains(MousePositionWithinGrid), (int)MousePositionWithinGrid.x );
        }

        #if USE_SCROLL
        GUI.EndScrollView();
        #endif
    }
    
}

/// <summary>
/// ColumnDefinitions describe how cells in certain columns should be drawn. They're kept here.
/// </summary>
public class ZenmevelGridColumnDefinition {
    public readonly ZenmevelGrid Table;
    public readonly int ColumnIndex;
    private         int minimumWidth;
    private         int maximumWidth;
    private         int paddingWidth;
    private         int effectiveWidth;

    public ZenmevelGridColumnDefinition ( int ColumnIndex, ZenmevelGrid Table ) {
        this.Table = Table;
        this.ColumnIndex = ColumnIndex;
    }

    /// <summary>
    /// This is the minimum size for a column. Note that strings that exceed the MaximumWidth will be wrapped, if the column is wider than one raw letter.
    /// </summary>
    public int MinimumWidth {
        get {
            return this.minimumWidth;
        }
        set {
            if ( this.minimumWidth != value ) {
                Table.NeedsSizeRecheck = true;
                this.minimumWidth = value;
            }
        }
    }
    /// <summary>
    /// This is the maximum size for a column. Note that strings that exceed the MaximumWidth will be wrapped, if the column is wider than one raw letter.
    /// </summary>
    public int MaximumWidth {
        get {
            return this.maximumWidth;
        }
        set {
            if ( this.maximumWidth != value ) {
                this.Table.NeedsSizeRecheck = true;
                this.maximumWidth = value;
            }
        }
    }
    /// <summary>
    /// Additional padding can be added on by setting this.
    /// </summary>
    public int PaddingWidth {
        get {
            return this.paddingWidth;
        }
        set {
            if ( this.paddingWidth != value ) {
                Table.NeedsSizeRecheck = true;
                this.paddingWidth = value;
            }
        }
    }
    public int EffectiveWidth {
        get {
            return this.effectiveWidth;
        }
    }

    public void RecalculateSizes ( ) {
        effectiveWidth = 0;
        for ( int i = 0; i < Table.Rows.Count; i++ ) {
            ZenmevelGridRow row = Table.Rows[i];
            if ( row.Cells.Count > this.ColumnIndex ) {
                ZenmevelGridCell cell = row.Cells[this.ColumnIndex];
                if ( effectiveWidth < cell.EffectiveWidth ) {
                    effectiveWidth = cell.EffectiveWidth;
                }
            }
        }
        if ( effectiveWidth < this.minimumWidth ) {
            effectiveWidth = this.minimumWidth;
        }
        effectiveWidth += PaddingWidth;
        if ( effectiveWidth > this.maximumWidth ) {
            effectiveWidth = this.maximumWidth;
        }
    }
}

/// <summary>
/// Rows describe how cells in a given row should be drawn.
/// </summary>
public class ZenmevelGridRow {
    public readonly     ZenmevelGrid Table;
    public readonly     int RowIndex;
    private             int minimumHeight;
    private             int effectiveHeight;
    public  readonly    List<ZenmevelGridCell> Cells = new List<ZenmevelGridCell> ();
    private             int maximumHeight = 500;
    
    public ZenmevelGridRow ( int RowIndex, ZenmevelGrid Table ) {
        this.Table = Table;
        this.RowIndex = RowIndex;
    }

    /// <summary>
    /// This is the minimum size for a row. Note that strings that exceed the MaximumHeight will be wrapped, if the column is wider than one raw letter.
    /// </summary>
    public int MinimumHeight {
        get {
            return this.minimumHeight;
        }
        set {
            if ( this.minimumHeight != value ) {
                this.Table.NeedsSizeRecheck = true;
                this.minimumHeight = value;
            }
        }
    }
    /// <summary>
    /// This is the maximum size for a row. Note that strings that exceed the MaximumHeight will be wrapped, if the column is wider than one raw letter.
    /// </summary>
    public int MaximumHeight {
        get {
            return this.maximumHeight;
        }
        set {
            if ( this.maximumHeight != value ) {
                this.Table.NeedsSizeRecheck = true;
                this.maximumHeight = value;
            }
        }
    }
    public int EffectiveHeight {
        get {
            return this.effectiveHeight;
        }
    }


    public ZenmevelGridCell AddCell ( string Text, bool IsBold ) {
        this.Table.NeedsSizeRecheck = true;
        ZenmevelGridCell newCell = new ZenmevelGridCell ( this.Cells.Count, RowIndex, Table, Text, IsBold );
        this.Cells.Add( newCell );
        return newCell;
    }


    public ZenmevelGridCell AddCell ( GameImage Image ) {
        this.Table.NeedsSizeRecheck = true;
        ZenmevelGridCell newCell = new ZenmevelGridCell( this.Cells.Count, RowIndex, Table, Image );
        this.Cells.Add( newCell );
        return newCell;
    }

    public void RecalculateSizes ( ) {
        this.effectiveHeight = 0;
        for ( int i = 0; i < Cells.Count; i++ ) {
            ZenmevelGridCell cell = Cells[i];
            cell.RecalculateSize();
            if ( effectiveHeight < cell.EffectiveHeight ) {
                effectiveHeight = cell.EffectiveHeight;
            }
        }
        if ( effectiveHeight < this.minimumHeight ) {
            effectiveHeight = this.minimumHeight;
        }
        if ( effectiveHeight > this.maximumHeight ) {
            effectiveHeight = this.maximumHeight;
        }
    }
    public void Render( Rect RowInnerRect, bool MouseCursorOnRow, int CursorXWithinRow) {
        float curLeft = RowInnerRect.x;
        for ( int c = 0; c < this.Table.ColumnDefinitions.Count; c++ ) {
            ZenmevelGridCell cell = c < Cells.Count ? Cells[c] : null;
            ZenmevelGridColumnDefinition columnDefinition = Table.ColumnDefinitions[c];
            if ( cell != null ) {
                Rect area = new Rect ();
                area.x = curLeft - Table.ScrollPosition.x + ZenmevelGrid.GRID_COLUMN_DIVIDER_WIDTH;
                area.y = RowInnerRect.y;
                area.width = columnDefinition.EffectiveWidth;
                area.height = this.EffectiveHeight;
                cell.Render( area );

                if ( MouseCursorOnRow && Table.OverallMouseoverDelegate != null )
                    if ( CursorXWithinRow >= area.xMin && CursorXWithinRow <= area.xMax )
                        Table.OverallMouseoverDelegate(RowIndex, c);
            }
            curLeft += columnDefinition.EffectiveWidth + ZenmevelGrid.GRID_COLUMN_DIVIDER_WIDTH;
            if ( curLeft - Table.ScrollPosition.x >= RowInnerRect.xMax ) break;
        }
    }

}
/// <summary>
/// This describes the cell as it exists within its row. It can also handle
/// drawing and measuring its respective content properly, as either a string
/// or an image.
/// </summary>
public class ZenmevelGridCell {
    public readonly ZenmevelGrid Table;
    public readonly int ColumnIndex;
    public readonly int RowIndex;
    private         bool needToRemeasureButtonText;

    /// <summary>
    /// Either this or the Images must be set, or you'll get a big empty cell.
    /// Cannot purposefully mix texts and images.
    /// </summary>
    private         string            text;
    private         bool isBold;

    /// <summary>
    /// Either this or the Texts must be set, or you'll get a big empty cell.
    /// If you set an image, anywhere between 1-many images can be set.
    /// </summary>
    private         List<GameImage>     images = null;

    /// <summary>
    /// If you want this to be a button, set this. Otherwise I just keep it as a text cell.
    /// </summary>
    public          ZenmevelButtonClickDelegate ClickDelegate;
    public          bool    ShouldDrawAsButton;

    private         List<Rect>        imageRectangles = null;
    private         int effectiveWidth = 300;
    private         int effectiveHeight = 50;
    public          Color BackgroundColor = Color.blue;
    public          Color ForegoundColor = Color.white;
    private         ZenmevelPoint FontDrawOffset = ZenmevelPoint.Create( -100000, -100000 );
    public ZenmevelGridCell ( int ColumnIndex, int RowIndex, ZenmevelGrid Table, string Text, bool IsBold ) {
        this.ColumnIndex = ColumnIndex;
        this.RowIndex = RowIndex;
        this.Table = Table;
        this.text = Text;
        this.isBold = IsBold;
        this.Table.NeedsSizeRecheck = true;
    }

    public ZenmevelGridCell ( int ColumnIndex, int RowIndex, ZenmevelGrid Table, GameImage Image ) {
        this.ColumnIndex = ColumnIndex;
        this.RowIndex = RowIndex;
        this.Table = Table;
        this.AddImage( Image );
        this.Table.NeedsSizeRecheck = true;
    }

    public string Text {
        get {
            return this.text;
        }
        set {
            if ( this.text != value ) {
                Table.NeedsSizeRecheck = true;
                this.needToRemeasureButtonText = true;
                this.text = value;
            }
        }
    }

    public bool IsBold {
        get {
            return this.isBold;
        }
        set {
            if ( this.isBold != value ) {
                Table.NeedsSizeRecheck = true;
                this.needToRemeasureButtonText = true;
                this.isBold = value;
            }
        }
    }

    public GameImage GetImage( int ImageIndex ) {
        return this.images[ImageIndex];
    }

    public int GetImageCount() {
        if ( this.images == null ) return 0;
        return this.images.Count;
    }
    public void AddImage ( GameImage Image ) {
        if ( this.images == null )
            this.images = new List<GameImage>();
        this.images.Add( Image );
        this.Table.NeedsSizeRecheck = true;
    }

    public void ClearImages ( ) {
        if ( this.images == null ) return;
        this.images.Clear();
        Table.NeedsSizeRecheck = true;
    }
    public int EffectiveWidth {
        get {
            return this.effectiveWidth;
        }
    }
    public int EffectiveHeight {
        get {
            return this.effectiveHeight;
        }
    }

    public FontType GetFont ( ) {
        if ( this.isBold )
            return this.Table.FontBold;
        else
            return this.Table.FontNormal;
    }

    public void RecalculateSize ( ) {
        this.effectiveWidth = ZenmevelGrid.GRID_BORDER_WIDTH + ZenmevelGrid.GRID_BORDER_WIDTH;
        this.effectiveHeight = ZenmevelGrid.GRID_BORDER_WIDTH + ZenmevelGrid.GRID_BORDER_WIDTH;

        ZenmevelGridColumnDefinition def = this.Table.ColumnDefinitions[this.ColumnIndex];
        ZenmevelGridRow row = this.Table.Rows[this.RowIndex];

        if ( this.images != null && this.images.Count  > 0) {
            if ( imageRectangles == null )
                imageRectangles = new List<Rect>();
            else
                imageRectangles.Clear();

            int curWidth = 0;
            int lastRowHeight = 0;

            for ( int i = 0; i < this.images.Count; i++ ) {
                GameImage imgg = this.images[ i ];
                Rect r = new Rect();
                r.width = imgg.Width;
                r.height = imgg.Height;
                if ( curWidth != 0 && curWidth + 1 + imgg.Width > def.MaximumWidth ) {
                    if ( this.effectiveWidth < curWidth )
                        this.effectiveWidth = curWidth;

                    this.effectiveHeight += lastRowHeight + 1;
                    curWidth = 0;
                    lastRowHeight = imgg.Height;
                    r.x = curWidth;
                    r.y = this.effectiveHeight;
                    curWidth += imgg.Width + 1;
                } else {
                    r.x = curWidth;
                    r.y = this.effectiveHeight;
                    curWidth += imgg.Width + 1;

                    if ( lastRowHeight < imgg.Height )
                        lastRowHeight = imgg.Height;
                }
                imageRectangles.Add( r );
            }

            if ( this.effectiveWidth < curWidth )
                this.effectiveWidth = curWidth;

            if ( lastRowHeight != 0 )
                this.effectiveHeight += lastRowHeight + 1;


        } else if ( this.text != null ) {
            ZenmevelSize textSize = ZenmevelGUIManager.Instance.MeasureTextViaRenderer( this.text, this.GetFont(), def.MaximumWidth );
            this.effectiveWidth = textSize.Width;
            this.effectiveHeight = textSize.Height;
            
            if ( ClickDelegate != null ) {
                effectiveWidth += 8;
                effectiveHeight += 8;
            }
        }

        if ( this.effectiveWidth < def.MinimumWidth ) this.effectiveWidth = def.MinimumWidth;
        if ( this.effectiveWidth > def.MaximumWidth ) this.effectiveWidth = def.MaximumWidth;
        if ( this.effectiveHeight < row.MinimumHeight ) this.effectiveHeight = row.MinimumHeight;
        if ( this.effectiveHeight > row.MaximumHeight ) this.effectiveHeight = row.MaximumHeight;
    }
    



    public void Render ( Rect CellInnerRect ) {
        if ( !string.IsNullOrEmpty( this.text ) ) {
            FontType font = this.GetFont();
            ZenmevelSize textSize = Game.Instance.renderer.MeasureGUIText(Text, font );
            int xx = (int) Mathf.Round( CellInnerRect.x + ( ( CellInnerRect.width - textSize.Width ) / 2f ) );
            if ( xx < CellInnerRect.x )
                xx = (int) Mathf.Round( CellInnerRect.x );
            int yy = (int) Mathf.Round( CellInnerRect.y ) ;
            if ( this.ClickDelegate != null || this.ShouldDrawAsButton ) {
                Rect area = new Rect( CellInnerRect.x, CellInnerRect.y, CellInnerRect.width, CellInnerRect.height );
                bool wasPressed = GUI.Button( area, string.Empty ) && this.Table.IsEnabled;
                if ( wasPressed ) {
                    Game.Instance.PlaySound( "ButtonClick", SoundType.Interface );
                    if ( this.ClickDelegate != null ) {
                        this.ClickDelegate();
                    } else if (Table.OverallClickDelegate != null) {
                        Table.OverallClickDelegate(RowIndex, ColumnIndex);
                    }
                }
                if (this.FontDrawOffset.X == -100000 || needToRemeasureButtonText) {
                    this.FontDrawOffset = ZenmevelPoint.Create((int)Mathf.Round((area.width - textSize.Width) / 2f), (int)Mathf.Round((area.height - textSize.Height) / 2f));
                }
                Game.Instance.renderer.DrawGUIText(text, (int)Mathf.Round(area.x + FontDrawOffset.X), (int)Mathf.Round( area.y + FontDrawOffset.Y ), 1000, 1000, this.ForegoundColor, font);
            } else {
                Game.Instance.renderer.DrawGUIText( text, xx, yy, CellInnerRect.width, CellInnerRect.height, this.ForegoundColor, font );
            }
        } else if ( this.images != null && this.images.Count > 0 ) {
            if ( this.imageRectangles == null )
                this.imageRectangles = new List<Rect>();
            Rect area = CellInnerRect;
            for ( int i = 0; i < this.images.Count; i++ ) {
                GameImage imgg = this.images[i];
                if ( ((Object) imgg.Texture) == null ) {
                    imgg.QueueForLoading();
                    continue;
                }
                Rect r = this.imageRectangles[i];
                area.x = CellInnerRect.x + r.x;
                area.y = CellInnerRect.y + r.y;
                area.width = imgg.Width;
                area.height = imgg.Height;

                if ( area != ZenmevelRectangle.UnityRect_Empty )
                GUI.DrawTexture(area, imgg.Texture, ScaleMode.ScaleAndCrop );
            }
        }
    }
}
