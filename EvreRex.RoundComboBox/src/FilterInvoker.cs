using System.Windows.Forms;
using System.Threading;
using EvreRex.RoundComboBox;

internal sealed class FilterInvoker
{
    private object ListBoxFollower;
    private ListCallback Displayer;
    private FilteredListFactory FilteredListFactorier;
    private Control m_UICControl;

    public FilterInvoker(object ItemsFollower, ListCallback Displayer, FilteredListFactory FilteredListFactorier, Control c)
    {
        this.ListBoxFollower = ItemsFollower;
        this.Displayer = Displayer;
        this.FilteredListFactorier = FilteredListFactorier;
        this.m_UICControl = c;
    }

    public static string FilterText = string.Empty;

    public static int ActiveCalls = 0;

    public void ApplyFilter(object state)
    {
        Interlocked.Increment(ref ActiveCalls);

        System.Collections.IList originalItems = FilteredListFactorier.Invoke(ListBoxFollower, FilterText, ref FilterText);
        if (Displayer != null && m_UICControl != null)
        {
            m_UICControl.Invoke(this.Displayer, new object[] { originalItems });
        }

        Interlocked.Decrement(ref ActiveCalls);
    }
}
