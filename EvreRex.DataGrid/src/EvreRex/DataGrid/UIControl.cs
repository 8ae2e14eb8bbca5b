using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using EvreRex.Common.Drawing;
using EvreRex.Common.Layout;

namespace EvreRex.DataGrid
{
    /// <summary>
    /// Paints one region of a grid (its ContentRectangle) into the grid control that owns it.
    /// </summary>
    public abstract class UIControl : INotifyPropertyChanged
    {
        protected Bitmap mContentBitmap;
        protected DrawingHelper mDrawingHelper;
        private InkColor mBackgroundColors;
        private Rectangle mContentRectangle;
        private bool mNeedsLineBreak;
        private PropertyChangedEventHandler mPropertyChanged;

        /// <summary>
        /// The control this region is painted into and invalidates.
        /// </summary>
        internal Control Owner;

        protected UIControl(DrawingHelper aDrawingHelper)
        {
            mDrawingHelper = aDrawingHelper;
        }

        public event PropertyChangedEventHandler PropertyChanged
        {
            add { mPropertyChanged += value; }
            remove { mPropertyChanged -= value; }
        }

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (mPropertyChanged != null)
                mPropertyChanged(this, e);
        }

        public virtual InkColor BackgroundColors
        {
            get
            {
                return mBackgroundColors;
            }
            set
            {
                if (mBackgroundColors != value)
                {
                    if (mBackgroundColors != null)
                        mBackgroundColors.PropertyChanged -= new PropertyChangedEventHandler(mBackgroundColors_PropertyChanged);
                    mBackgroundColors = value;
                    if (mBackgroundColors != null)
                        mBackgroundColors.PropertyChanged += new PropertyChangedEventHandler(mBackgroundColors_PropertyChanged);
                    Invalidate(true);
                    OnPropertyChanged(new PropertyChangedEventArgs("BackgroundColors"));
                }
            }
        }

        protected virtual void ResetBackgroundColors()
        {
        }

        private void mBackgroundColors_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Invalidate(true);
            OnPropertyChanged(new PropertyChangedEventArgs("BackgroundColors." + e.PropertyName));
        }

        /// <summary>
        /// The region in the owner's client coordinates. A new size drops the cached content bitmap.
        /// </summary>
        public Rectangle ContentRectangle
        {
            get
            {
                return mContentRectangle;
            }
            internal set
            {
                if (mContentRectangle.Size != value.Size && mContentBitmap != null)
                {
                    mContentBitmap.Dispose();
                    mContentBitmap = null;
                }
                mContentRectangle = value;
            }
        }

        /// <summary>
        /// Asks the owner to repaint.
        /// </summary>
        public void Invalidate(bool invalidateChildren)
        {
            if (Owner != null)
                Owner.Invalidate(invalidateChildren);
        }

        /// <summary>
        /// Called when the selection rectangle changes; a region that caches it as a bitmap
        /// rebuilds it here.
        /// </summary>
        protected virtual void ChangeRectangleBitmap()
        {
        }

        /// <summary>
        /// Starts a paint pass of the region.
        /// </summary>
        internal virtual void PaintCells(Graphics g, PageManager aPageManager, Point offset)
        {
            mNeedsLineBreak = false;
        }

        /// <summary>
        /// Records that the layout changed during the current paint pass, e.g. a cell widened its
        /// column, so the owner must lay out and paint again.
        /// </summary>
        internal void SetNeedsLineBreak()
        {
            mNeedsLineBreak = true;
        }

        public bool NeedsLineBreak()
        {
            return mNeedsLineBreak;
        }

        /// <summary>
        /// A new StringFormat (the caller disposes it) at the alignment's edge, vertically centred.
        /// </summary>
        protected static StringFormat CreateHorzAlignmentStringFormat(Alignment aAlign)
        {
            StringFormat format = new StringFormat();
            format.Alignment = aAlign == Alignment.Far ? StringAlignment.Far : StringAlignment.Near;
            format.LineAlignment = StringAlignment.Center;
            return format;
        }
    }
}
