using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace EvreRex.TouchList
{
    /// <summary>
    /// Text that a tap in the selected row edits with EditControl, placed over the item. The
    /// list raises EditingBegun; the control's owner reads and writes the item itself.
    /// </summary>
    public class EditableItemStyle : ItemStyleText
    {
        private Control m_EditControl;

        public Control EditControl
        {
            get { return m_EditControl; }
            set { m_EditControl = value; }
        }
    }

    /// <summary>
    /// Text that a tap in the selected row edits in a text box placed over the item. Enter ends
    /// the edit with Accept, which writes EditData back to the item; Escape ends it with Cancel.
    /// </summary>
    public class AutoEditableItemStyle : ItemStyleText
    {
        private Control m_EditControl;
        private object m_EditData;

        public event EditingEventHandler EditingFinished;

        public AutoEditableItemStyle()
        {
            EditControl = new TextBox();
        }

        public Control EditControl
        {
            get { return m_EditControl; }
            set
            {
                if (m_EditControl != null)
                    m_EditControl.KeyDown -= new KeyEventHandler(EditControl_KeyDown);
                m_EditControl = value;
                if (m_EditControl != null)
                    m_EditControl.KeyDown += new KeyEventHandler(EditControl_KeyDown);
            }
        }

        /// <summary>
        /// The value being edited: set from the item, read back as the control's text converted to
        /// the type of the value set. Text that does not convert gives the value set.
        /// </summary>
        public object EditData
        {
            get
            {
                if (m_EditData == null || m_EditData is string)
                    return m_EditControl.Text;
                try
                {
                    return TypeDescriptor.GetConverter(m_EditData.GetType()).ConvertFromString(m_EditControl.Text);
                }
                catch (Exception)
                {
                    return m_EditData;
                }
            }
            set
            {
                m_EditData = value;
                m_EditControl.Text = Convert.ToString(value);
            }
        }

        private void EditControl_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Escape)
            {
                e.Handled = true;
                if (EditingFinished != null)
                    EditingFinished(this, new EditingEventArgs(e.KeyCode == Keys.Enter ? EditingFinishedType.Accept : EditingFinishedType.Cancel));
            }
        }
    }
}
