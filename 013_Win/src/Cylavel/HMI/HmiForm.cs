using System.Windows.Forms;
using Cylavel.Common;

namespace Cylavel.HMI
{
    /// <summary>
    /// The instrument's HMI window, showing the tags it is given. A remote HMI passes no service,
    /// so it registers with no task monitor.
    /// </summary>
    public class HmiForm : Form
    {
        private readonly ITagsManager tags;

        public HmiForm(ICylavelService service, byte taskId, string title, IPlatform platform, ITagsManager tags, bool remote)
        {
            this.tags = tags;
            Text = title;
            ClientSize = new System.Drawing.Size(480, 320);
        }
    }
}
