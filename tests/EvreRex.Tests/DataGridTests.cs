using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using EvreRex.Common;
using Xunit;

namespace EvreRex.DataGrid.Tests
{
    public class Pump
    {
        public string Name { get; set; }
        public bool On { get; set; }
        public int Mode { get; set; }
        public int State { get; set; }
    }

    public class DataGridTests
    {
        private class ClickGrid : DataGrid
        {
            public void Click(int x, int y)
            {
                OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
            }
        }

        private static readonly Color Selection = Color.FromArgb(141, 180, 227);

        // Columns 60, 30, 50 and 30 wide over rows alternating yellow and cyan (red text); the image
        // column's only image is a red square.
        private static ClickGrid Show(Form form, int width, int height, params Pump[] pumps)
        {
            PngImageList images = new PngImageList();
            using (Bitmap bmp = new Bitmap(10, 10))
            using (MemoryStream stream = new MemoryStream())
            {
                using (Graphics g = Graphics.FromImage(bmp))
                    g.Clear(Color.Red);
                bmp.Save(stream, ImageFormat.Png);
                PngImage image = new PngImage();
                image.LoadImageFromStream(stream);
                images.Images.Add(image);
            }
            DataGridTableStyle style = new DataGridTableStyle();
            style.GridColumnStyles.Add(new DataGridTextColumn { MappingName = "Name", Width = 60, NullText = "(none)" });
            style.GridColumnStyles.Add(new DataGridBoolColumn { MappingName = "On", Width = 30 });
            style.GridColumnStyles.Add(new DataGridComboBoxColumn { MappingName = "Mode", Width = 50, Items = new string[] { "Off", "Auto" } });
            style.GridColumnStyles.Add(new DataGridImageColumn { MappingName = "State", Width = 30, PngImageList = images });
            style.GridRowStyles.Add(new DataGridRowStyle { BackColor = Color.Yellow });
            style.GridRowStyles.Add(new DataGridRowStyle { BackColor = Color.Cyan, ForeColor = Color.Red });
            ClickGrid grid = new ClickGrid();
            grid.Bounds = new Rectangle(0, 0, width, height);
            grid.CurrentTableStyle = style;
            grid.DataSource = pumps;
            form.Controls.Add(grid);
            form.Show();
            return grid;
        }

        private static Pump[] Pumps(params string[] names)
        {
            return names.Select((name, i) => new Pump { Name = name, On = i % 2 == 0, Mode = 1, State = i % 2 - 1 }).ToArray();
        }

        private static Bitmap Render(Control grid)
        {
            Bitmap bmp = new Bitmap(grid.Width, grid.Height);
            grid.DrawToBitmap(bmp, new Rectangle(0, 0, grid.Width, grid.Height));
            return bmp;
        }

        // The colour inside cell (row, column) near its top right corner, past any text.
        private static Color CellColor(Bitmap bmp, DataGrid grid, int row, int column)
        {
            int right = 0;
            for (int i = 0; i <= column; i++)
                right += grid.CurrentTableStyle.GridColumnStyles[i].Width;
            return bmp.GetPixel(right - 4, grid.Cells.ContentRectangle.Y + row * 20 + 3);
        }

        private static bool Has(Bitmap bmp, Color c, Rectangle area)
        {
            for (int x = area.Left; x < area.Right; x++)
                for (int y = area.Top; y < area.Bottom; y++)
                    if (bmp.GetPixel(x, y).ToArgb() == c.ToArgb())
                        return true;
            return false;
        }

        [Fact]
        public void ShowsItemsInTypedColumnsWithRowColoursAndGridLines()
        {
            using (Form form = new Form())
            {
                ClickGrid grid = Show(form, 300, 150, Pumps("Feed", null, "Drain"));
                Assert.Equal("Feed", grid.Rows[0].CellsInRow[0].GetValue());
                Assert.Equal("(none)", grid.Rows[1].CellsInRow[0].GetValue());
                Assert.False((bool)grid.Rows[1].CellsInRow[1].GetValue());
                Assert.Equal("Auto", ((DataGridComboBoxCell)grid.Rows[2].CellsInRow[2]).SelectedText);
                using (Bitmap bmp = Render(grid))
                {
                    int top = grid.Cells.ContentRectangle.Y;
                    Assert.Equal(Color.Yellow.ToArgb(), CellColor(bmp, grid, 0, 0).ToArgb());
                    Assert.Equal(Color.Cyan.ToArgb(), CellColor(bmp, grid, 1, 2).ToArgb());
                    Assert.True(Has(bmp, Color.Red, new Rectangle(2, top + 21, 50, 18)), "row 1 text in its fore colour");
                    Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(155, top + 30).ToArgb());
                    Assert.Equal(Color.Yellow.ToArgb(), bmp.GetPixel(155, top + 10).ToArgb());
                    Assert.Equal(Color.Silver.ToArgb(), bmp.GetPixel(59, top + 10).ToArgb());
                    Assert.Equal(Color.Gainsboro.ToArgb(), bmp.GetPixel(250, top + 10).ToArgb());
                    Assert.Equal(Color.Gainsboro.ToArgb(), bmp.GetPixel(20, top + 70).ToArgb());
                }
            }
        }

        [Fact]
        public void ClickSelectsTheCellOrTheWholeRowAndRaisesEvents()
        {
            using (Form form = new Form())
            {
                ClickGrid grid = Show(form, 300, 150, Pumps("Feed", "Drain"));
                int top = grid.Cells.ContentRectangle.Y;
                DataGridCell changed = null;
                int clickedRow = -1;
                grid.CurrentCellChanged += delegate(object s, DataGridCellEventArgs e) { changed = e.ChangedCell; };
                grid.RowClicked += delegate(object s, RowClickedEventArgs e) { clickedRow = e.RowIndex; };

                grid.Click(70, top + 30);
                Assert.Same(grid.Rows[1].CellsInRow[1], changed);
                Assert.Equal(1, clickedRow);
                using (Bitmap bmp = Render(grid))
                {
                    Assert.Equal(Selection.ToArgb(), CellColor(bmp, grid, 1, 1).ToArgb());
                    Assert.Equal(Color.Cyan.ToArgb(), CellColor(bmp, grid, 1, 0).ToArgb());
                }

                changed = null;
                grid.Click(70, top + 30);
                Assert.Null(changed);

                grid.ActionOnCellClick = ActionsOnCellClick.SelectWholeRow;
                grid.Click(10, top + 5);
                Assert.Equal(0, clickedRow);
                using (Bitmap bmp = Render(grid))
                {
                    Assert.Equal(Selection.ToArgb(), CellColor(bmp, grid, 0, 0).ToArgb());
                    Assert.Equal(Selection.ToArgb(), CellColor(bmp, grid, 0, 3).ToArgb());
                    Assert.Equal(Color.Cyan.ToArgb(), CellColor(bmp, grid, 1, 1).ToArgb());
                }

                clickedRow = -1;
                grid.Click(250, top + 5);
                grid.Click(10, top + 100);
                Assert.Equal(-1, clickedRow);
            }
        }

        [Fact]
        public void HeaderClickSortsAndFlipsTheDirectionWhereSortingIsAllowed()
        {
            using (Form form = new Form())
            {
                ClickGrid grid = Show(form, 300, 150, Pumps("Feed", "Booster", "Drain"));
                DataGridColumn clicked = null;
                grid.ColumnHeaderClicked += delegate(object s, ColumnHeaderClickedEventArgs e) { clicked = e.Column; };
                DataGridColumn name = grid.CurrentTableStyle.GridColumnStyles[0];
                Func<string> order = () => string.Join(",", grid.Rows.Select(r => r.CellsInRow[0].GetValue()));

                grid.Click(10, 5);
                Assert.Same(name, clicked);
                Assert.Equal(ColumnSortDirection.Ascending, name.SortDirection);
                Assert.Equal("Booster,Drain,Feed", order());
                grid.Click(10, 5);
                Assert.Equal(ColumnSortDirection.Descending, name.SortDirection);
                Assert.Equal("Feed,Drain,Booster", order());
                Assert.Equal(2, grid.Rows[2].CellsInRow[3].RowNumber);

                DataGridColumn on = grid.CurrentTableStyle.GridColumnStyles[1];
                on.AllowSorting = false;
                grid.Click(70, 5);
                Assert.Same(on, clicked);
                Assert.Equal(ColumnSortDirection.None, on.SortDirection);
                Assert.Equal("Feed,Drain,Booster", order());
            }
        }

        [Fact]
        public void ClickOnARowBelowTheFoldScrollsItIntoView()
        {
            using (Form form = new Form())
            {
                ClickGrid grid = Show(form, 240, 100, Pumps("a", "b", "c", "d", "e", "f", "g", "h"));
                VScrollBar bar = grid.Controls.OfType<VScrollBar>().Single();
                Rectangle content = grid.Cells.ContentRectangle;
                Assert.True(bar.Visible);

                grid.Click(10, content.Bottom - 1);
                int row = (content.Bottom - 1 - content.Y) / 20;
                Assert.Equal((row + 1) * 20 - 1 - content.Height, bar.Value);

                bar.Value = bar.Maximum - bar.LargeChange + 1;
                using (Bitmap bmp = Render(grid))
                {
                    Assert.Equal(Color.Cyan.ToArgb(), bmp.GetPixel(20, content.Bottom - 22).ToArgb());
                    Assert.Equal(Color.Gainsboro.ToArgb(), bmp.GetPixel(20, content.Bottom - 3).ToArgb());
                }
            }
        }

        [Fact]
        public void PaintsAColumnOrRowLargerThanTheView()
        {
            using (Form form = new Form())
            {
                ClickGrid grid = Show(form, 50, 80, Pumps("Feed", "Drain"));
                grid.CurrentTableStyle.GridRowStyles[0].Height = 60;
                Rectangle content = grid.Cells.ContentRectangle;
                using (Bitmap bmp = Render(grid))
                {
                    Assert.Equal(Color.Yellow.ToArgb(), bmp.GetPixel(10, content.Y + 8).ToArgb());
                    Assert.Equal(Color.Yellow.ToArgb(), bmp.GetPixel(10, content.Bottom - 2).ToArgb());
                }
            }
        }

        [Fact]
        public void ACellWideningItsColumnLaysTheGridOutAgain()
        {
            using (Form form = new Form())
            {
                ClickGrid grid = Show(form, 250, 150, Pumps("a much longer name than fits", "b"));
                DataGridColumn name = grid.CurrentTableStyle.GridColumnStyles[0];
                name.AutoColumnWidth = true;
                Render(grid).Dispose();
                Assert.True(name.Width > 120, "width " + name.Width);
                Assert.True(grid.Controls.OfType<HScrollBar>().Single().Visible);
            }
        }

        [Fact]
        public void CellsRejectTextThatDoesNotParse()
        {
            Assert.Throws<ArgumentException>(() => new DataGridBoolCell().SetValue("maybe"));
            Assert.Throws<ArgumentException>(() => new DataGridComboBoxCell(null).SetValue("one"));
            Assert.Throws<ArgumentException>(() => new DataGridImageCell().SetValue("x"));
            DataGridBoolCell cell = new DataGridBoolCell();
            cell.SetValue("True");
            Assert.True(cell.Value);
        }

        [Fact]
        public void AComboCellWithNoValueSetHasNoSelection()
        {
            DataGridComboBoxColumn column = new DataGridComboBoxColumn { Items = new string[] { "Off", "Auto" } };
            Assert.Equal(string.Empty, new DataGridComboBoxCell(column).SelectedText);
        }
    }
}
