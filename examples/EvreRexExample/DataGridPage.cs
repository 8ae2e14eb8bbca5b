using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using EvreRex.Common;
using EvreRex.DataGrid;
using DataGrid = EvreRex.DataGrid.DataGrid;
using DataGridTableStyle = EvreRex.DataGrid.DataGridTableStyle;
using DataGridBoolColumn = EvreRex.DataGrid.DataGridBoolColumn;

namespace EvreRexExample
{
    /// <summary>
    /// A grid bound to a list of pumps with a text, a bool, a combo and an image column, alternating
    /// row colours and a header that sorts; a check box switches between cell and whole-row
    /// selection and a label shows the last event.
    /// </summary>
    internal static class DataGridPage
    {
        internal class Pump
        {
            public string Name { get; set; }
            public bool Running { get; set; }
            public int Mode { get; set; }
            public int Status { get; set; }
        }

        public static void Fill(TabPage page)
        {
            string[] names = { "Feed", "Drain", "Cooling", null, "Dosing", "Booster", "Transfer", "Sump", "Bypass", "Return", "Flush", "Circulation", "Vacuum", "Spare" };
            Pump[] pumps = new Pump[names.Length];
            for (int i = 0; i < pumps.Length; i++)
            {
                // Mode 5 is past the combo's items and Status -1 has no image: both show empty.
                pumps[i] = new Pump { Name = names[i], Running = i % 3 != 1, Mode = i == 4 ? 5 : i % 3, Status = i == 6 ? -1 : i % 3 };
            }

            PngImageList images = new PngImageList();
            foreach (Color color in new Color[] { Color.LimeGreen, Color.Gold, Color.Red })
            {
                images.Images.Add(MakeImage(color));
            }

            DataGridTableStyle style = new DataGridTableStyle();
            DataGridTextColumn name = new DataGridTextColumn { MappingName = "Name", HeaderText = "Pump", Width = 160, NullText = "(unnamed)" };
            DataGridBoolColumn running = new DataGridBoolColumn { MappingName = "Running", HeaderText = "On", Width = 50 };
            DataGridComboBoxColumn mode = new DataGridComboBoxColumn { MappingName = "Mode", HeaderText = "Mode", Width = 110, Items = new string[] { "Off", "Manual", "Auto" } };
            DataGridImageColumn status = new DataGridImageColumn { MappingName = "Status", HeaderText = "State", Width = 60, PngImageList = images };
            mode.Margins = new EvreRex.Common.Layout.Margins(4, 0, 0, 0);
            style.GridColumnStyles.Add(name);
            style.GridColumnStyles.Add(running);
            style.GridColumnStyles.Add(mode);
            style.GridColumnStyles.Add(status);
            style.GridRowStyles.Add(new DataGridRowStyle { BackColor = Color.White });
            style.GridRowStyles.Add(new DataGridRowStyle { BackColor = Color.FromArgb(232, 240, 250), ForeColor = Color.Navy });

            DataGrid grid = new DataGrid();
            grid.Bounds = new Rectangle(20, 20, 340, 260);
            grid.CurrentTableStyle = style;
            grid.DataSource = pumps;

            Label events = new Label();
            events.Bounds = new Rectangle(20, 320, 580, 60);

            CheckBox wholeRow = new CheckBox();
            wholeRow.Bounds = new Rectangle(20, 290, 300, 24);
            wholeRow.Text = "Select whole rows";
            wholeRow.CheckedChanged += delegate
            {
                grid.ActionOnCellClick = wholeRow.Checked ? ActionsOnCellClick.SelectWholeRow : ActionsOnCellClick.SelectCell;
            };

            grid.CurrentCellChanged += delegate(object sender, DataGridCellEventArgs e)
            {
                events.Text = "Cell changed: row " + e.ChangedCell.RowNumber + ", column " + e.ChangedCell.ColumnNumber;
            };
            grid.RowClicked += delegate(object sender, RowClickedEventArgs e)
            {
                events.Text += "\nRow clicked: " + e.RowIndex + " (" + e.Row.CellsInRow[0].GetValue() + ")";
            };
            grid.ColumnHeaderClicked += delegate(object sender, ColumnHeaderClickedEventArgs e)
            {
                events.Text = "Header clicked: " + e.Column.HeaderText + ", " + e.Column.SortDirection;
            };

            page.Controls.Add(grid);
            page.Controls.Add(wholeRow);
            page.Controls.Add(events);
        }

        // A plain 14 x 14 square of one colour, as a PNG.
        private static PngImage MakeImage(Color color)
        {
            using (Bitmap bmp = new Bitmap(14, 14))
            using (MemoryStream stream = new MemoryStream())
            {
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    g.Clear(color);
                }
                bmp.Save(stream, ImageFormat.Png);
                PngImage image = new PngImage();
                image.LoadImageFromStream(stream);
                return image;
            }
        }
    }
}
