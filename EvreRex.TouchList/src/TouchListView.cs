/*
 * A touch list for a combo box drop-down that never takes focus. It sends mouse down, move and up
 * straight to m_TouchTool, and only at run time, never in the designer.
 */
using EvreRex.TouchList;
using System.Windows.Forms;

/// <summary>
/// 下拉選單使用的觸控列表
/// Touch list being used by combobox
/// </summary>
internal sealed class TouchListView : EvreRex.TouchList.TouchList
{

    /// <summary>
    /// Always returns false.
    /// </summary>
    protected override bool FocusMe()
    {
        return false;
    }

    /// <summary>
    /// 滑鼠按下事件。
    /// Mouse clicked event
    /// </summary>
    /// <param name="e">當事件處理常式傳送事件時釋出。(A event handler releases the event when it is being delivered.)</param>
    protected override void OnMouseDown(MouseEventArgs e)
    {
        // The base implementation is not called, so the press goes only to m_TouchTool. Nothing is
        // forwarded in design mode or before m_TouchTool exists.
        if (m_TouchTool != null && base.IsDesignMode == false)
        {
            base.m_TouchTool.MouseDown(e);
        }
    }

    /// <summary>
    /// 滑鼠移動事件。
    /// Mouse movement event
    /// </summary>
    /// <param name="e">當事件處理常式傳送事件時釋出。(A event handler releases the event when it is being delivered.)</param>
    protected override void OnMouseMove(MouseEventArgs e)
    {
        // Same guard as the press: moves are forwarded only at run time, with a touch tool
        // present.
        if (m_TouchTool != null && base.IsDesignMode == false)
        {
            base.m_TouchTool.MouseMove(e);
        }
    }

    /// <summary>
    /// 滑鼠放開事件。
    /// Mouse release event
    /// </summary>
    /// <param name="e">當事件處理常式傳送事件時釋出。(A event handler releases the event when it is being delivered.)</param>
    protected override void OnMouseUp(MouseEventArgs e)
    {

        // Releases are forwarded under the same conditions, which keeps down, move and up paired
        // for m_TouchTool.
        if (m_TouchTool != null && base.IsDesignMode == false)
        {
            base.m_TouchTool.MouseUp(e);
        }
    }
}
