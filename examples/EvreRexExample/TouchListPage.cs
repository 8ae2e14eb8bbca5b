using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using EvreRex.Common;
using EvreRex.Common.Layout;
using EvreRex.TouchList;
using RowStyle = EvreRex.TouchList.RowStyle;
using TouchList = EvreRex.TouchList.TouchList;

namespace EvreRexExample
{
    /// <summary>
    /// A TouchList bound to a list of fruit: a tap or Up/Down selects a row, a drag scrolls, a tap
    /// on the selected row's name edits it (Enter keeps, Escape drops), a tap on its box toggles
    /// it. Buttons add and delete fruit, and restock all of it behind the list's back before
    /// reloading. Beside it a TouchListLite of colours with images drawn in code.
    /// </summary>
    internal static class TouchListPage
    {
        public class Fruit
        {
            public string Name { get; set; }
            public int Count { get; set; }
            public bool Ripe { get; set; }
        }

        private static readonly string[] s_Names = { "Apple", "Apricot", "Banana", "Blueberry", "Cherry", "Date", "Fig", "Grape",
            "Guava", "Kiwi", "Lemon", "Lime", "Mango", "Melon", "Orange", "Papaya", "Peach", "Pear", "Plum", "Quince" };

        public static void Fill(TabPage page)
        {
            BindingList<Fruit> fruit = new BindingList<Fruit>();
            for (int i = 0; i < s_Names.Length; i++)
            {
                fruit.Add(new Fruit { Name = s_Names[i], Count = i * 7 % 12, Ripe = i % 3 == 0 });
            }

            Label status = new Label();
            status.Bounds = new Rectangle(320, 10, 300, 48);

            TouchList list = new TouchList();
            list.BeginInit();
            list.Bounds = new Rectangle(10, 10, 300, 400);
            list.BorderVisible = true;
            list.BorderWidth = 1f;
            list.RowStyles.Add(FruitRowStyle(false));
            list.RowStyles.Add(FruitRowStyle(true));
            list.DataSource = fruit;
            list.EndInit();
            list.SelectedIndexChanged += delegate(object sender, SelectedIndexChangedEventArgs e)
            {
                status.Text = "Selected: " + list.SelectedIndex + " (" + e.SelectionType + ")";
            };
            list.ItemClicked += delegate(object sender, ItemClickedEventArgs e)
            {
                status.Text = "Clicked: " + e.ItemStyle.Name + " in row " + e.RowIndex + " = " + e.Item.Data;
            };

            Button add = NewButton(page, "Add", 320, 64);
            add.Click += delegate { fruit.Add(new Fruit { Name = "Fruit " + (fruit.Count + 1), Count = 1 }); };
            Button delete = NewButton(page, "Delete", 420, 64);
            delete.Click += delegate
            {
                if (list.SelectedIndex >= 0)
                    fruit.RemoveAt(list.SelectedIndex);
            };
            Button reload = NewButton(page, "Restock", 520, 64);
            reload.Click += delegate
            {
                // Fruit raises no change events, so the list shows the new counts only on reload.
                foreach (Fruit f in fruit)
                    f.Count += 5;
                list.ReloadData(AnimationDirection.RightToLeft);
            };

            Label colour = new Label();
            colour.Bounds = new Rectangle(320, 100, 300, 20);
            string[] names = { "Red", "Orange", "Yellow", "Green", "Teal", "Blue", "Indigo", "Violet" };
            Color[] colours = { Color.Red, Color.Orange, Color.Yellow, Color.Green, Color.Teal, Color.Blue, Color.Indigo, Color.Violet };
            PngImageList images = new PngImageList();
            foreach (Color c in colours)
            {
                images.Images.Add(Square(c));
            }

            TouchListLite lite = new TouchListLite();
            lite.BeginInit();
            lite.Bounds = new Rectangle(320, 124, 300, 286);
            lite.ImageList = images;
            lite.Text1Bounds = new Rectangle(40, 0, 250, 36);
            lite.Text1ForeColorSelected = Color.White;
            lite.Items = names;
            lite.EndInit();
            lite.SelectedItemChanged += delegate { colour.Text = "Colour: " + lite.Items[lite.SelectedIndex]; };

            page.Controls.Add(list);
            page.Controls.Add(status);
            page.Controls.Add(colour);
            page.Controls.Add(lite);
        }

        private static RowStyle FruitRowStyle(bool selected)
        {
            RowStyle style = new RowStyle();
            style.RowHeight = 32;
            ItemStyleText name = selected ? new AutoEditableItemStyle() : new ItemStyleText();
            name.Name = name.DisplayMember = "Name";
            name.Bounds = new Rectangle(6, 0, 170, 32);
            ItemStyleText count = new ItemStyleText();
            count.Name = count.DisplayMember = "Count";
            count.Bounds = new Rectangle(180, 0, 60, 32);
            count.Alignment = Alignment.Far;
            ItemStyleCheckBox ripe = new ItemStyleCheckBox();
            ripe.Name = ripe.DisplayMember = "Ripe";
            ripe.Bounds = new Rectangle(260, 0, 20, 32);
            if (selected)
            {
                name.Font = new Font(name.Font, FontStyle.Bold);
                name.ForeColor = count.ForeColor = Color.White;
            }
            style.ItemStyles.Add(name);
            style.ItemStyles.Add(count);
            style.ItemStyles.Add(ripe);
            return style;
        }

        private static Button NewButton(TabPage page, string text, int x, int y)
        {
            Button button = new Button();
            button.Bounds = new Rectangle(x, y, 90, 28);
            button.Text = text;
            page.Controls.Add(button);
            return button;
        }

        // A 24 x 24 square of one colour with a dark frame, as PNG data.
        private static PngImage Square(Color c)
        {
            using (Bitmap bmp = new Bitmap(24, 24))
            using (Graphics g = Graphics.FromImage(bmp))
            using (MemoryStream stream = new MemoryStream())
            {
                g.Clear(c);
                g.DrawRectangle(Pens.DimGray, 0, 0, 23, 23);
                bmp.Save(stream, ImageFormat.Png);
                stream.Position = 0;
                PngImage image = new PngImage();
                image.LoadImageFromStream(stream);
                return image;
            }
        }
    }
}
