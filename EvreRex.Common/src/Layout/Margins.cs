using System.ComponentModel;
using System.Drawing;

namespace EvreRex.Common.Layout
{
    /// <summary>
    /// Space left inside each edge of a box. Values are stored unscaled and read scaled by
    /// ScaleFactor, like the grid's column widths.
    /// </summary>
    public class Margins : INotifyPropertyChanged
    {
        private static SizeF m_ScaleFactor = new SizeF(1f, 1f);
        private int m_Left;
        private int m_Top;
        private int m_Right;
        private int m_Bottom;

        public Margins(int left, int top, int right, int bottom)
        {
            m_Left = left;
            m_Top = top;
            m_Right = right;
            m_Bottom = bottom;
        }

        public Margins(Margins source)
            : this(source.m_Left, source.m_Top, source.m_Right, source.m_Bottom)
        {
        }

        /// <summary>
        /// Scale of the display that every Margins reads its values with
        /// </summary>
        public static SizeF ScaleFactor
        {
            set { m_ScaleFactor = value; }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public int Left
        {
            get { return Scale(m_Left, m_ScaleFactor.Width); }
            set { Set(ref m_Left, value, m_ScaleFactor.Width, "Left"); }
        }

        public int Top
        {
            get { return Scale(m_Top, m_ScaleFactor.Height); }
            set { Set(ref m_Top, value, m_ScaleFactor.Height, "Top"); }
        }

        public int Right
        {
            get { return Scale(m_Right, m_ScaleFactor.Width); }
            set { Set(ref m_Right, value, m_ScaleFactor.Width, "Right"); }
        }

        public int Bottom
        {
            get { return Scale(m_Bottom, m_ScaleFactor.Height); }
            set { Set(ref m_Bottom, value, m_ScaleFactor.Height, "Bottom"); }
        }

        private static int Scale(int value, float factor)
        {
            return (int)System.Math.Round(value * factor);
        }

        private void Set(ref int field, int value, float factor, string name)
        {
            value = (int)(value / factor);
            if (field != value)
            {
                field = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(name));
                }
            }
        }

        public override bool Equals(object obj)
        {
            Margins other = obj as Margins;
            return other != null && other.m_Left == m_Left && other.m_Top == m_Top && other.m_Right == m_Right && other.m_Bottom == m_Bottom;
        }

        public override int GetHashCode()
        {
            return ((m_Left * 31 + m_Top) * 31 + m_Right) * 31 + m_Bottom;
        }
    }
}
