using System;
using System.Drawing;
using System.Windows.Forms;
using EvreRex.Common.TouchInput;

namespace EvreRex.TouchList
{
    /// <summary>
    /// The scroll indicator of the list or of a scrolled item: a ScrollBar thumb drawn
    /// in the source's scroll bar area at the source's OffsetY, over an optional track line. It
    /// is hidden while the document fits the view, and fades between 0 and MaxOpacity.
    /// </summary>
    internal sealed class VerticalIndicatorScrollBar : IDisposable
    {
        private const int FADE_FRAME_INTERVAL = 30;

        private readonly ScrollBar m_Thumb = new ScrollBar();
        private IVerticallyScrollable m_Parent;
        private Control m_InvokingControl;
        private Timer m_FadeTimer;
        private byte m_FadeTarget;
        private byte m_Opacity = 255;
        private byte m_MaxOpacity = 255;
        private Color m_ScrollBarColor = Color.DarkGray;
        private Color m_BorderColor = Color.DarkGray;
        private Color m_TrackLineColor = Color.Silver;
        private float m_TrackLineWidth = 1f;
        private bool m_bTrackLineVisible;
        private bool m_bVisible = true;
        private int m_FadeInAnimationDuration = 400;

        public VerticalIndicatorScrollBar(IVerticallyScrollable source, TouchList owner)
        {
            m_Parent = source;
            m_InvokingControl = owner;
            m_Thumb.Visible = true;
            m_Thumb.Radius = 2;
        }

        public IVerticallyScrollable Parent
        {
            set { m_Parent = value; }
        }

        /// <summary>
        /// The control repainted while the bar fades
        /// </summary>
        public Control InvokingControl
        {
            set { m_InvokingControl = value; }
        }

        public byte Opacity
        {
            get { return m_Opacity; }
            set { m_Opacity = value; }
        }

        public byte MaxOpacity
        {
            get { return m_MaxOpacity; }
            set { m_MaxOpacity = value; }
        }

        public Color ScrollBarColor
        {
            get { return m_ScrollBarColor; }
            set { m_ScrollBarColor = value; }
        }

        public Color BorderColor
        {
            set { m_BorderColor = value; }
        }

        public int Radius
        {
            get { return m_Thumb.Radius; }
            set { m_Thumb.Radius = value; }
        }

        public bool Visible
        {
            get { return m_bVisible; }
            set { m_bVisible = value; }
        }

        public bool TrackLineVisible
        {
            get { return m_bTrackLineVisible; }
            set { m_bTrackLineVisible = value; }
        }

        public float TrackLineWidth
        {
            get { return m_TrackLineWidth; }
            set { m_TrackLineWidth = value; }
        }

        public Color TrackLineColor
        {
            get { return m_TrackLineColor; }
            set { m_TrackLineColor = value; }
        }

        /// <summary>
        /// Milliseconds a fade takes
        /// </summary>
        public int FadeInAnimationDuration
        {
            get { return m_FadeInAnimationDuration; }
            set { m_FadeInAnimationDuration = value; }
        }

        public void Draw(Graphics gfx)
        {
            Draw(gfx, Point.Empty);
        }

        /// <summary>
        /// Draws the bar with its area moved by location (the top-left of a scrolled item's row).
        /// </summary>
        public void Draw(Graphics gfx, Point location)
        {
            if (!m_bVisible || m_Opacity == 0 || m_Parent == null)
                return;
            int document = m_Parent.VerticalDocumentDimension, view = m_Parent.VerticalViewDimension;
            Rectangle area = m_Parent.VerticalScrollBarArea;
            if (document <= view || area.Width <= 0 || area.Height <= 0)
                return;
            area.Offset(location);

            if (m_bTrackLineVisible)
            {
                using (Pen pen = new Pen(Fade(m_TrackLineColor), m_TrackLineWidth))
                {
                    int x = area.X + area.Width / 2;
                    gfx.DrawLine(pen, x, area.Top, x, area.Bottom - 1);
                }
            }

            // The thumb's page is the view and its range the document, from 0.
            ITouchable touchable = m_Parent as ITouchable;
            m_Thumb.Location = area.Location;
            m_Thumb.Size = area.Size;
            m_Thumb.PageSize = view;
            m_Thumb.Minimum = 0;
            m_Thumb.Maximum = document;
            m_Thumb.Value = touchable != null ? touchable.OffsetY : 0;
            m_Thumb.ThumbColor = Fade(m_ScrollBarColor);
            m_Thumb.BorderColor = Fade(m_BorderColor);
            m_Thumb.DrawTo(gfx);
        }

        public void FadeIn()
        {
            StartFade(m_MaxOpacity);
        }

        public void FadeOut()
        {
            StartFade(0);
        }

        private void StartFade(byte target)
        {
            m_FadeTarget = target;
            if (m_FadeTimer == null)
            {
                m_FadeTimer = new Timer();
                m_FadeTimer.Interval = FADE_FRAME_INTERVAL;
                m_FadeTimer.Tick += new EventHandler(m_FadeTimer_Tick);
            }
            m_FadeTimer.Enabled = true;
        }

        private void m_FadeTimer_Tick(object sender, EventArgs e)
        {
            int step = Math.Max(1, m_MaxOpacity * FADE_FRAME_INTERVAL / Math.Max(1, m_FadeInAnimationDuration));
            int opacity = m_Opacity < m_FadeTarget ? Math.Min(m_FadeTarget, m_Opacity + step) : Math.Max(m_FadeTarget, m_Opacity - step);
            m_Opacity = (byte)opacity;
            if (m_Opacity == m_FadeTarget)
                m_FadeTimer.Enabled = false;

            TouchList list = m_InvokingControl as TouchList;
            if (list != null && !list.IsDisposed)
                list.InvalidateNotOptimized();
        }

        private Color Fade(Color color)
        {
            return Color.FromArgb(color.A * m_Opacity / 255, color);
        }

        public void Dispose()
        {
            if (m_FadeTimer != null)
            {
                m_FadeTimer.Tick -= new EventHandler(m_FadeTimer_Tick);
                m_FadeTimer.Dispose();
                m_FadeTimer = null;
            }
        }
    }
}
