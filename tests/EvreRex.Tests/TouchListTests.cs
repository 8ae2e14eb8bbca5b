using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using EvreRex.Common;
using EvreRex.TouchList;
using Xunit;
using RowStyle = EvreRex.TouchList.RowStyle;
using TouchList = EvreRex.TouchList.TouchList;

public class TouchListTests
{
    public class Fruit
    {
        public string Name { get; set; }
        public int Count { get; set; }
        public bool Ripe { get; set; }
    }

    // A 200 x 200 list of 30 fruit in 20-pixel rows: Name (edited in the selected row), Count
    // at x 100 and a Ripe box at x 160. The document is 600 pixels tall.
    private static TouchList Show(Form form, BindingList<Fruit> fruit)
    {
        for (int i = 0; i < 30; i++)
            fruit.Add(new Fruit { Name = "F" + i, Count = i });
        TouchList list = new TouchList();
        list.BeginInit();
        list.Bounds = new Rectangle(0, 0, 200, 200);
        list.RowStyles.Add(Style(new ItemStyleText()));
        list.RowStyles.Add(Style(new AutoEditableItemStyle()));
        list.DataSource = fruit;
        list.EndInit();
        form.ClientSize = new Size(200, 200);
        form.Controls.Add(list);
        form.Show();
        list.Refresh();
        return list;
    }

    private static RowStyle Style(ItemStyleText name)
    {
        RowStyle style = new RowStyle();
        style.RowHeight = 20;
        name.Name = name.DisplayMember = "Name";
        name.Bounds = new Rectangle(0, 0, 100, 20);
        ItemStyleText count = new ItemStyleText();
        count.Name = count.DisplayMember = "Count";
        count.Bounds = new Rectangle(100, 0, 50, 20);
        ItemStyleCheckBox ripe = new ItemStyleCheckBox();
        ripe.Name = ripe.DisplayMember = "Ripe";
        ripe.Bounds = new Rectangle(160, 0, 20, 20);
        style.ItemStyles.Add(name);
        style.ItemStyles.Add(count);
        style.ItemStyles.Add(ripe);
        return style;
    }

    // Mouse and key input as the control receives it.
    private static void Mouse(Control c, string what, int x, int y)
    {
        typeof(Control).GetMethod("OnMouse" + what, BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(c, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
    }

    private static void Tap(Control c, int x, int y)
    {
        Mouse(c, "Down", x, y);
        Mouse(c, "Up", x, y);
    }

    private static void Key(Control c, Keys key)
    {
        foreach (string what in new[] { "OnKeyDown", "OnKeyUp" })
            typeof(Control).GetMethod(what, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(c, new object[] { new KeyEventArgs(key) });
    }

    private static void Drag(Control c, int x, int fromY, int toY)
    {
        Mouse(c, "Down", x, fromY);
        for (int i = 1; i <= 5; i++)
        {
            Thread.Sleep(5);
            Mouse(c, "Move", x, fromY + (toY - fromY) * i / 5);
        }
        Mouse(c, "Up", x, toY);
    }

    private static void Pump(int ms)
    {
        for (int t = 0; t < ms; t += 10)
        {
            Application.DoEvents();
            Thread.Sleep(10);
        }
    }

    private static object Shown(TouchList list, int row, string item)
    {
        return list.Rows[row].Items[item].Data;
    }

    [Fact]
    public void BoundListShowsTheVisibleRowsOfItsItems()
    {
        using (Form form = new Form())
        {
            BindingList<Fruit> fruit = new BindingList<Fruit>();
            TouchList list = Show(form, fruit);
            Assert.Equal(30, list.AllRowsCount);
            Assert.InRange(list.Rows.Count, 10, 11);
            Assert.Equal("F9", Shown(list, 9, "Name"));
            Assert.Equal(9, Shown(list, 9, "Count"));
            Assert.Equal(5, list.GetRowIndexAtPoint(10, 105));
        }
    }

    [Fact]
    public void TapsAndUpDownKeysSelectRows()
    {
        using (Form form = new Form())
        {
            TouchList list = Show(form, new BindingList<Fruit>());
            List<string> changes = new List<string>();
            list.SelectedIndexChanged += (s, e) => changes.Add(list.SelectedIndex + " " + e.SelectionType);
            Tap(list, 10, 65);
            Key(list, Keys.Down);
            Key(list, Keys.Down);
            Key(list, Keys.Up);
            Assert.Equal(new[] { "3 ByMouse", "4 ByKeyboard", "5 ByKeyboard", "4 ByKeyboard" }, changes);
            // The keys come to the list rather than moving the focus.
            Assert.True((bool)typeof(Control).GetMethod("IsInputKey", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(list, new object[] { Keys.Down }));
        }
    }

    [Fact]
    public void DragScrollsOnAfterReleaseAndReturnsFromAnOverdrag()
    {
        using (Form form = new Form())
        {
            TouchList list = Show(form, new BindingList<Fruit>());
            Drag(list, 50, 190, 90);
            int released = list.OffsetY;
            Assert.InRange(released, 40, 100);
            Pump(1500);
            Assert.InRange(list.OffsetY, released + 50, 400);

            list.OffsetY = 0;
            Mouse(list, "Down", 50, 20);
            Mouse(list, "Move", 50, 80);
            Mouse(list, "Move", 50, 140);
            Assert.Equal(-20, list.OffsetY);
            Mouse(list, "Up", 50, 140);
            Pump(1000);
            Assert.Equal(0, list.OffsetY);
        }
    }

    [Fact]
    public void ItemClickedReportsTheTappedItem()
    {
        using (Form form = new Form())
        {
            TouchList list = Show(form, new BindingList<Fruit>());
            ItemClickedEventArgs clicked = null;
            list.ItemClicked += (s, e) => clicked = e;
            Tap(list, 110, 45);
            Assert.Equal("Count", clicked.ItemStyle.Name);
            Assert.Equal(2, clicked.RowIndex);
            Assert.Equal(2, clicked.Item.Data);
        }
    }

    private class KeyBox : TextBox
    {
        public void Press(Keys key)
        {
            OnKeyDown(new KeyEventArgs(key));
        }
    }

    [Fact]
    public void SelectedRowEditsInPlaceAndWritesBack()
    {
        using (Form form = new Form())
        {
            BindingList<Fruit> fruit = new BindingList<Fruit>();
            TouchList list = Show(form, fruit);
            KeyBox box = new KeyBox();
            ((AutoEditableItemStyle)list.RowStyles[1].ItemStyles[0]).EditControl = box;
            list.EnsureVisible(20);
            list.SelectedIndex = 20;
            int top = 20 * 20 - list.OffsetY;

            Tap(list, 10, top + 5);
            Assert.True(box.Visible && list.Controls.Contains(box));
            Assert.Equal(top, box.Top);
            Assert.Equal("F20", box.Text);
            box.Text = "Fig";
            box.Press(Keys.Enter);
            Assert.False(list.Controls.Contains(box));
            Assert.Equal("Fig", fruit[20].Name);

            Tap(list, 10, top + 5);
            box.Text = "Nut";
            box.Press(Keys.Escape);
            Assert.Equal("Fig", fruit[20].Name);

            Tap(list, 165, top + 5);
            Assert.True(fruit[20].Ripe);
        }
    }

    [Fact]
    public void EditControlOfAScrolledListSitsOverTheItem()
    {
        using (Form form = new Form())
        {
            TouchList list = Show(form, new BindingList<Fruit>());
            EditableItemStyle count = new EditableItemStyle();
            count.Name = count.DisplayMember = "Count";
            count.Bounds = new Rectangle(100, 0, 50, 20);
            count.EditControl = new TextBox();
            list.RowStyles[1].ItemStyles[1] = count;
            EditingBegunEventArgs begun = null;
            list.EditingBegun += (s, e) => begun = e;
            list.OffsetY = 100;
            list.SelectedIndex = 7;
            Tap(list, 110, 45);
            Assert.Equal(7, begun.Item.Data);
            Assert.Equal(new Rectangle(100, 40, 50, 20), count.EditControl.Bounds);
        }
    }

    [Fact]
    public void ReloadDataShowsChangesMadeBehindTheList()
    {
        using (Form form = new Form())
        {
            BindingList<Fruit> fruit = new BindingList<Fruit>();
            TouchList list = Show(form, fruit);
            fruit[1].Count = 100;
            list.Refresh();
            Assert.Equal(1, Shown(list, 1, "Count"));
            list.ReloadData();
            list.Refresh();
            Assert.Equal(100, Shown(list, 1, "Count"));
            Assert.Equal(30, list.AllRowsCount);
        }
    }

    [Fact]
    public void RowsFollowItemsAddedAndDeletedInTheBoundList()
    {
        using (Form form = new Form())
        {
            BindingList<Fruit> fruit = new BindingList<Fruit>();
            TouchList list = Show(form, fruit);
            fruit.Insert(1, new Fruit { Name = "New" });
            fruit.RemoveAt(25);
            fruit.Add(new Fruit { Name = "Last" });
            list.Refresh();
            Assert.Equal(31, list.AllRowsCount);
            Assert.True(list.Rows.Count <= 31);
            Assert.Equal("F0", Shown(list, 0, "Name"));
            Assert.Equal("New", Shown(list, 1, "Name"));
            Assert.Equal("F1", Shown(list, 2, "Name"));
            list.EnsureVisible(30);
            Assert.Equal("Last", Shown(list, 30, "Name"));
            Assert.Equal("F26", Shown(list, 26, "Name"));
        }
    }

    [Fact]
    public void AddingToAnEmptiedBoundListSelectsTheNewRow()
    {
        using (Form form = new Form())
        {
            BindingList<Fruit> fruit = new BindingList<Fruit>();
            TouchList list = Show(form, fruit);
            while (fruit.Count > 0)
                fruit.RemoveAt(0);
            Assert.Equal(-1, list.SelectedIndex);
            fruit.Add(new Fruit { Name = "New" });
            list.Refresh();
            Assert.Equal(1, list.AllRowsCount);
            Assert.Equal(0, list.SelectedIndex);
            Assert.Equal("New", Shown(list, 0, "Name"));
        }
    }

    [Fact]
    public void DeletingTheSelectedLastRowSelectsTheNewLastRowAndEndsItsEdit()
    {
        using (Form form = new Form())
        {
            BindingList<Fruit> fruit = new BindingList<Fruit>();
            TouchList list = Show(form, fruit);
            TextBox box = new TextBox();
            ((AutoEditableItemStyle)list.RowStyles[1].ItemStyles[0]).EditControl = box;
            list.EnsureVisible(29);
            list.SelectedIndex = 29;
            Tap(list, 10, 29 * 20 - list.OffsetY + 5);
            Assert.True(list.Controls.Contains(box));

            fruit.RemoveAt(list.SelectedIndex);
            Assert.False(list.Controls.Contains(box));
            Assert.Equal(28, list.SelectedIndex);
            // The 29 rows left end at the bottom of the view, with no blank strip under them.
            Assert.Equal(29 * 20 - 200, list.OffsetY);
            fruit.RemoveAt(list.SelectedIndex);
            Assert.Equal(27, list.SelectedIndex);
        }
    }

    [Fact]
    public void UnboundItemsCanBeToggled()
    {
        using (Form form = new Form())
        {
            TouchList list = new TouchList();
            list.BeginInit();
            list.Bounds = new Rectangle(0, 0, 200, 200);
            RowStyle style = new RowStyle();
            style.RowHeight = 20;
            ItemStyleCheckBox box = new ItemStyleCheckBox();
            box.Name = "On";
            box.Bounds = new Rectangle(0, 0, 20, 20);
            style.ItemStyles.Add(box);
            list.RowStyles.Add(style);
            list.RowStyles.Add(new RowStyle(style));
            list.GatheringItemEvent += (s, e) => e.Item = new RowItem { Data = e.RowIndex == 1 };
            list.AllRowsCount = 3;
            list.EndInit();
            form.Controls.Add(list);
            form.Show();
            list.Refresh();
            Tap(list, 5, 25);
            Assert.Equal(false, Shown(list, 1, "On"));
        }
    }

    // A 24 x 24 square of one colour, as an image of a PngImageList.
    private static PngImage Square(Color c)
    {
        using (Bitmap bmp = new Bitmap(24, 24))
        using (Graphics g = Graphics.FromImage(bmp))
        using (MemoryStream stream = new MemoryStream())
        {
            g.Clear(c);
            bmp.Save(stream, ImageFormat.Png);
            stream.Position = 0;
            PngImage image = new PngImage();
            image.LoadImageFromStream(stream);
            return image;
        }
    }

    [Fact]
    public void TouchListLiteShowsItsItemsWithImagesAndReportsSelection()
    {
        using (Form form = new Form())
        {
            TouchListLite lite = new TouchListLite();
            lite.BeginInit();
            lite.Bounds = new Rectangle(0, 0, 200, 200);
            PngImageList images = new PngImageList();
            images.Images.Add(Square(Color.Red));
            images.Images.Add(Square(Color.Lime));
            lite.ImageList = images;
            lite.Items = new string[0];
            lite.Items = new[] { "Red", "Green", "Blue" };
            lite.EndInit();
            form.Controls.Add(lite);
            form.Show();
            int changed = 0;
            lite.SelectedItemChanged += delegate { changed++; };

            TouchList inner = (TouchList)lite.Controls[0];
            inner.Refresh();
            Assert.Equal("Green", inner.Rows[1].Items["Text1"].Data);
            using (Bitmap bmp = new Bitmap(200, 200))
            {
                inner.DrawToBitmap(bmp, new Rectangle(0, 0, 200, 200));
                Assert.Equal(Color.Lime.ToArgb(), bmp.GetPixel(16, 54).ToArgb());
                Assert.NotEqual(Color.Lime.ToArgb(), bmp.GetPixel(16, 90).ToArgb());
            }
            Tap(inner, 60, 80);
            Assert.Equal(2, lite.SelectedIndex);
            Assert.Equal(1, changed);
        }
    }

    [Fact]
    public void TouchListLiteLeavesAFontItIsGivenToItsOwner()
    {
        using (Font font = new Font("Tahoma", 10f))
        using (Label label = new Label())
        using (TouchListLite lite = new TouchListLite())
        {
            label.Font = font;
            label.Text = "Fig";
            lite.Text2Font = label.Font;
            Assert.True(label.PreferredSize.Width > 0);
        }
    }
}
