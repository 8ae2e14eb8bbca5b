using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Cylavel.Common;
using Cylavel.Tags;
using EvreRex.TouchList;
using RowStyle = EvreRex.TouchList.RowStyle;

namespace Cylavel.HMI
{
    /// <summary>
    /// The instrument's HMI window, listing the tags it is given with their values. A remote HMI
    /// passes no service, so it registers with no task monitor.
    /// </summary>
    public class HmiForm : Form
    {
        private readonly ITagsManager tags;
        private readonly BindingList<Tag> rows;
        private readonly TouchList tagList = new TouchList();

        public HmiForm(ICylavelService service, byte taskId, string title, IPlatform platform, ITagsManager tags, bool remote)
        {
            this.tags = tags;
            Text = title;
            ClientSize = new Size(480, 320);

            // One row per tag: its Name on the left, its Text on the right.
            rows = new BindingList<Tag>(new System.Collections.Generic.List<Tag>(tags.Tags));
            tagList.BeginInit();
            tagList.Dock = DockStyle.Fill;
            tagList.RowStyles.Add(TagRowStyle(Color.Black));
            tagList.RowStyles.Add(TagRowStyle(Color.White));
            tagList.DataSource = rows;
            tagList.EndInit();
            Controls.Add(tagList);
            foreach (Tag tag in tags.Tags)
                tag.ValueChanged += OnTagValueChanged;
        }

        private RowStyle TagRowStyle(Color foreColor)
        {
            RowStyle style = new RowStyle();
            style.RowHeight = 28;
            foreach (string member in new string[] { "Name", "Text" })
            {
                ItemStyleText item = new ItemStyleText();
                item.Name = item.DisplayMember = member;
                item.ForeColor = foreColor;
                item.Bounds = member == "Name" ? new Rectangle(6, 0, 230, 28) : new Rectangle(240, 0, 234, 28);
                item.Anchor = member == "Name" ? AnchorStyles.Left : AnchorStyles.Left | AnchorStyles.Right;
                style.ItemStyles.Add(item);
            }
            return style;
        }

        /// <summary>
        /// Raised on the tag server's update thread; the tag's row is redrawn on the UI thread.
        /// </summary>
        private void OnTagValueChanged(object sender, EventArgs e)
        {
            if (IsHandleCreated)
                BeginInvoke((MethodInvoker)delegate { rows.ResetItem(rows.IndexOf((Tag)sender)); });
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (Tag tag in tags.Tags)
                    tag.ValueChanged -= OnTagValueChanged;
            }
            base.Dispose(disposing);
        }
    }
}
