/*
 * Runs a list filter on a worker thread and passes the result to a control's thread for display;
 * the filter text and the running-call count are static and shared by every instance.
 */
using System.Windows.Forms;
using System.Threading;
using EvreRex.RoundComboBox;

internal sealed class FilterInvoker
{
    private object DataSource;
    private ListCallback Displayer;
    private FilteredListFactory ListFactory;
    private Control m_UIControl;

    public FilterInvoker(object DataSource, ListCallback Displayer, FilteredListFactory ListFactory, Control c)
    {
        this.DataSource = DataSource;
        this.Displayer = Displayer;
        this.ListFactory = ListFactory;
        this.m_UIControl = c;
    }

    public static string FilterText = string.Empty;

    public static int ActiveCalls = 0;

    public void ApplyFilter(object state)
    {
        Interlocked.Increment(ref ActiveCalls);

        // The factory gets FilterText both by value and by ref, so it may overwrite the shared
        // text.
        System.Collections.IList filteredItems = ListFactory.Invoke(DataSource, FilterText, ref FilterText);
        if (Displayer != null && m_UIControl != null)
        {
            m_UIControl.Invoke(this.Displayer, new object[] { filteredItems });
        }

        Interlocked.Decrement(ref ActiveCalls);
    }
}
