using System.ComponentModel;
using System.Drawing;

namespace EvreRex.TouchList
{
    /// <summary>
    /// The value one item style shows in one row. A change of Data is reported through
    /// PropertyChanged("Data"), which the list writes back to its data source.
    /// </summary>
    public class RowItem : INotifyPropertyChanged
    {
        private object m_Data;
        private Point m_Offset;

        public event PropertyChangedEventHandler PropertyChanged;

        public object Data
        {
            get { return m_Data; }
            set
            {
                if (!object.Equals(m_Data, value))
                {
                    m_Data = value;
                    OnPropertyChanged("Data");
                }
            }
        }

        /// <summary>
        /// Scroll position of the item's own content
        /// </summary>
        public Point Offset
        {
            get { return m_Offset; }
            set
            {
                if (m_Offset != value)
                {
                    m_Offset = value;
                    OnPropertyChanged("Offset");
                }
            }
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
