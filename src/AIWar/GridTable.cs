/*
 * Draws a scrollable grid of text and image cells on a WinForms control. Rows are added with
 * AddRow and cells with GridTableRow.AddCell. RecalculateSizes then derives column widths, row
 * heights and totals from each cell's Size, and OnPaint draws using those widths. The first
 * ColSnap columns and RowSnap rows stay fixed, while DisplayStartCol and DisplayStartRow pick
 * where the scrolled part begins.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace AIWar
{
	public class GridTable : UserControl
	{
		public Font FontNormal;
		public Font FontBold;
		public int DisplayStartCol;
		public int DisplayStartRow;
		public int ColSnap = 1;
		public int RowSnap = 1;
		public int TotalWidth;
		public int TotalHeight;
		public Dictionary<int, int> ColumnMaxSizes = new Dictionary<int, int>();
		public Dictionary<int, Color> ColumnBackgroundColors = new Dictionary<int, Color>();
		public List<int> ColumnWidths = new List<int>();
		public Color LineColor = Color.Gray;
		public List<GridTableRow> Rows = new List<GridTableRow>();
		public GridTable()
		{
		}
		protected override void OnPaint(PaintEventArgs e)
		{
			// Scroll positions past the end are reset to the start.
			if (this.DisplayStartCol >= this.ColumnWidths.Count)
			{
				this.DisplayStartCol = 0;
			}
			if (this.DisplayStartRow >= this.Rows.Count)
			{
				this.DisplayStartRow = 0;
			}
			GridTableRow row;
			GridTableCell cell;
			int XPos = 0, YPos = 0;
			//do background first
			for (int iX = 0; iX < this.ColumnWidths.Count; ++iX)
			{
				// Skips the scrolled-off columns: with ColSnap 1 and DisplayStartCol 3, columns 0,
				// 3, 4 and on are drawn side by side from the left edge.
				if (iX >= this.ColSnap && iX < this.DisplayStartCol)
				{
					iX = this.DisplayStartCol;
				}
				int width = this.ColumnWidths[iX];
				if (this.ColumnBackgroundColors.ContainsKey(iX))
				{
					using (SolidBrush b = new SolidBrush(this.ColumnBackgroundColors[iX]))
					{
						e.Graphics.FillRectangle(b, XPos, 0, width, this.Height);
					}
				}
				XPos += width;
				if (XPos >= this.Width)
				{
					break;
				}
			}

			using (Pen p = new Pen(this.LineColor))
			{
				for (int iY = 0; iY < this.Rows.Count; ++iY)
				{
					// Rows are skipped the same way, using RowSnap and DisplayStartRow.
					if (iY >= this.RowSnap && iY < this.DisplayStartRow)
					{
						iY = this.DisplayStartRow;
					}
					row = this.Rows[iY];
					XPos = 0;
					for (int iX = 0; iX < row.Cells.Count; ++iX)
					{
						if (iX >= this.ColSnap && iX < this.DisplayStartCol)
						{
							iX = this.DisplayStartCol;
						}
						cell = row.Cells[iX];
						int width = this.ColumnWidths[iX];
						// The row background spans the full width and is drawn along with the
						// row's first drawn cell.
						if (XPos == 0 && row.BackgroundColor != Color.Transparent)
						{
							using (SolidBrush b = new SolidBrush(row.BackgroundColor))
							{
								e.Graphics.FillRectangle(b, 0, YPos, this.Width, row.RowHeight);
							}
						}
						if (cell.BackgroundColor != Color.Transparent)
						{
							using (SolidBrush b = new SolidBrush(cell.BackgroundColor))
							{
								e.Graphics.FillRectangle(b, XPos, YPos, width, row.RowHeight);
							}
						}
						// Grid lines come only from the top drawn row and the first drawn column:
						// each column boundary in the top row gives a full-height vertical line,
						// and each later row start gives a full-width horizontal line, with none
						// at the left or top edge.
						if (XPos > 0 && YPos == 0)
						{
							e.Graphics.DrawLine(p, new Point(XPos, 0), new Point(XPos, this.Height));
						}
						if (XPos == 0 && YPos > 0)
						{
							e.Graphics.DrawLine(p, new Point(0, YPos), new Point(this.Width, YPos));
						}
						if (cell.Text != "")
						{
							using (SolidBrush s = new SolidBrush(cell.ForegoundColor))
							{
								e.Graphics.DrawString(cell.Text, cell.GetFont(), s, new RectangleF(XPos, YPos, width, row.RowHeight), StringFormat.GenericDefault);
							}
						}
						if (cell.Image != null)
						{
							e.Graphics.DrawImageUnscaled(cell.Image, XPos, YPos);
						}
						XPos += width;
						// Drawing stops after the first column or row that reaches the control's
						// edge, so partly visible cells are still drawn.
						if (XPos >= this.Width)
						{
							break;
						}
					}
					YPos += row.RowHeight;
					if (YPos >= this.Height)
					{
						break;
					}
				}
			}
		}
		public void ClearAll(bool ClearColumns)
		{
			// Rows and column widths always go; per-column maximum sizes and background colors are
			// kept unless ClearColumns is set.
			this.Rows.Clear();
			this.ColumnWidths.Clear();
			if (ClearColumns)
			{
				this.ColumnMaxSizes.Clear();
				this.ColumnBackgroundColors.Clear();
			}
		}
		public GridTableRow AddRow()
		{
			// The row records its index and its table, and the table is passed on to its cells.
			GridTableRow g = new GridTableRow(this.Rows.Count,this);
			Rows.Add(g);
			return g;
		}
		public void RecalculateSizes()
		{
			// Nothing changes for an empty table or a first row without cells.
			if (this.Rows.Count == 0)
			{
				return;
			}
			if (Rows[0].Cells.Count == 0)
			{
				return;
			}
			TotalWidth = 0;
			TotalHeight = 0;
			this.ColumnWidths.Clear();
			// One width slot is made per cell of the first row; each row then widens the slots to
			// its widest cells and adds its height to TotalHeight, which was reset above.
			for (int i = 0; i < this.Rows[0].Cells.Count; ++i)
			{
				this.ColumnWidths.Add(0);
			}

			for (int y = 0; y < this.Rows.Count; ++y)
			{
				Rows[y].RecalculateSizes();
			}
			foreach (int i in this.ColumnWidths)
			{
				TotalWidth += i;
			}

		}
		protected override void Dispose(bool disposing)
		{
			// Fonts are disposed after the base control and set to null, so a second call skips
			// them.
			base.Dispose(disposing);
			if (FontBold != null)
			{
				FontBold.Dispose();
				FontBold = null;
			}
			if (FontNormal != null)
			{
				FontNormal.Dispose();
				FontNormal = null;
			}
		}
	}
	public class GridTableRow
	{
		public List<GridTableCell> Cells = new List<GridTableCell>();
		public GridTable Table;
		public int RowHeight;
		public int RowIndex;
		public Color BackgroundColor = Color.Transparent;
		public GridTableRow(int RowIndex, GridTable Table)
		{
			this.Table = Table;
			this.RowIndex = RowIndex;
		}
		public GridTableCell AddCell(string Text, bool IsBold)
		{
			GridTableCell g = new GridTableCell(this.Cells.Count, Text, this.Table, IsBold);
			this.Cells.Add(g);
			return g;
		}
		public GridTableCell AddCell(Image Image)
		{
			GridTableCell g = new GridTableCell(this.Cells.Count, Image,this.Table);
			this.Cells.Add(g);
			return g;
		}
		public void RecalculateSizes()
		{
			// Row height is the tallest cell, so cells 12 and 18 high give 18; a cell's width can
			// only raise its column's width, never lower it.
			this.RowHeight = 0;
			foreach (GridTableCell cell in this.Cells)
			{
				if (cell.Size.Height > this.RowHeight)
				{
					this.RowHeight = cell.Size.Height;
				}
				if (cell.Size.Width > this.Table.ColumnWidths[cell.Column])
				{
					this.Table.ColumnWidths[cell.Column] = cell.Size.Width;
				}
			}
			this.Table.TotalHeight += this.RowHeight;
		}
	}
}
