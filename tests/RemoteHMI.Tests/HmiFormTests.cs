using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Cylavel.HMI;
using Cylavel.Tags;
using EvreRex.TouchList;
using Xunit;

namespace RemoteHMI.Tests
{
    public class HmiFormTests
    {
        [Fact]
        public void ListsTheTagsAndShowsAValueChangedOnTheUpdateThread()
        {
            TagString time = new TagString("INSTRUMENT_TIME") { Value = "10:00:00" };
            TagString level = new TagString("TANK_LEVEL") { Value = "42.0" };
            TagsManager tags = new TagsManager(new Tag[] { time, level });
            tags.OnInitialize();
            using (HmiForm form = new HmiForm(null, 1, "HMI", null, tags, true))
            {
                form.Show();
                TouchList list = form.Controls.OfType<TouchList>().Single();
                list.Refresh();
                Assert.Equal(2, list.AllRowsCount);
                Assert.Equal("TANK_LEVEL", list.Rows[1].Items["Name"].Data);
                Assert.Equal("42.0", list.Rows[1].Items["Text"].Data);

                Thread update = new Thread(() => time.Value = "10:00:01");
                update.Start();
                update.Join();
                RowItem shown = null;
                for (int i = 0; i < 200 && (shown == null || !"10:00:01".Equals(shown.Data)); i++)
                {
                    Application.DoEvents();
                    Thread.Sleep(10);
                    list.Rows[0].Items.TryGetValue("Text", out shown);
                }
                Assert.Equal("10:00:01", shown.Data);
            }
        }
    }
}
