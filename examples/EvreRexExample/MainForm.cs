using System;
using System.Drawing;
using System.Windows.Forms;

namespace EvreRexExample
{
    /// <summary>
    /// The example window: one tab page per EvreRex part, each page built in its own file.
    /// </summary>
    public class MainForm : Form
    {
        private readonly TabControl m_Tabs = new TabControl();

        public MainForm()
        {
            Text = "EvreRex example";
            ClientSize = new Size(640, 480);
            m_Tabs.Dock = DockStyle.Fill;
            Controls.Add(m_Tabs);

            AddPage("ProgressBar", ProgressBarPage.Fill);
            AddPage("DataGrid", DataGridPage.Fill);
            AddPage("TransparentControls", TransparentControlsPage.Fill);
            AddPage("TouchList", TouchListPage.Fill);
        }

        private void AddPage(string title, Action<TabPage> fill)
        {
            TabPage page = new TabPage(title);
            fill(page);
            m_Tabs.TabPages.Add(page);
        }
    }
}
