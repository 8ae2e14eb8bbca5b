using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace EvreRex.Common.TouchInput
{
    /// <summary>
    /// Turns the mouse of a control into touch actions for an ITouchable: press, release and tap;
    /// a drag moves the offsets with the averaged pointer, up to MaxOverdragDistance past the
    /// ends. After a drag the content keeps its speed and brakes to a stop, and content left past
    /// an end returns to it within ElasticBoundReturnTime.
    /// </summary>
    public class TouchHandler : IDisposable
    {
        private const float MIN_KINETIC_VELOCITY = 50f;

        private ITouchable m_Parent;
        private Control m_Control;
        private readonly int m_AvgFilterLength;
        private readonly int m_DragHistoryLength;
        private readonly int m_MovingHistoryLength;
        private readonly List<Point> m_Filter = new List<Point>();
        private readonly List<Point> m_History = new List<Point>();
        private readonly List<int> m_HistoryTicks = new List<int>();

        private Timer m_Timer;
        private bool m_bPressed;
        private bool m_bDragging;
        private bool m_bElastic;
        private Point m_PressPoint;
        private Point m_LastPoint;
        /// <summary>
        /// Offsets and speed (pixels per second) of the running animation
        /// </summary>
        private PointF m_Position;
        private PointF m_Velocity;
        private PointF m_ElasticStart;
        private int m_LastTicks;
        private int m_ElasticStartTicks;

        // Set by the creator from a TouchHandlerConfiguration, which holds the defaults.
        private float m_BrakingSpeed;
        private int m_AnimationInterval;
        private int m_DragTreshold;
        private int m_ElasticBoundReturnTime;
        private bool m_KineticDragEnabled;
        private int m_MaxOverdragDistance;
        private int m_MaxKineticVelocity;

        public TouchHandler(ITouchable parent, Control control, int avgFilterLength, int dragHistoryLength, int movingHistoryLength)
        {
            m_Parent = parent;
            m_Control = control;
            m_AvgFilterLength = Math.Max(1, avgFilterLength);
            m_DragHistoryLength = Math.Max(2, dragHistoryLength);
            m_MovingHistoryLength = Math.Max(m_DragHistoryLength, movingHistoryLength);
            m_Timer = new Timer();
            m_Timer.Tick += new EventHandler(m_Timer_Tick);
        }

        #region settings
        /// <summary>
        /// The content that receives the touch events; it may change during a touch.
        /// </summary>
        public ITouchable Parent
        {
            get { return m_Parent; }
            set { m_Parent = value; }
        }

        public float BrakingSpeed
        {
            get { return m_BrakingSpeed; }
            set { m_BrakingSpeed = value; }
        }

        public int AnimationInterval
        {
            get { return m_AnimationInterval; }
            set { m_AnimationInterval = value; }
        }

        public int DragTreshold
        {
            get { return m_DragTreshold; }
            set { m_DragTreshold = value; }
        }

        public int ElasticBoundReturnTime
        {
            get { return m_ElasticBoundReturnTime; }
            set { m_ElasticBoundReturnTime = value; }
        }

        public bool KineticDragEnabled
        {
            get { return m_KineticDragEnabled; }
            set { m_KineticDragEnabled = value; }
        }

        public int MaxOverdragDistance
        {
            get { return m_MaxOverdragDistance; }
            set { m_MaxOverdragDistance = value; }
        }

        public int MaxKineticVelocity
        {
            get { return m_MaxKineticVelocity; }
            set { m_MaxKineticVelocity = value; }
        }
        #endregion

        #region mouse
        public void MouseDown(MouseEventArgs e)
        {
            if (m_Parent == null)
                return;

            // A press stops the content where it is.
            m_Timer.Enabled = false;
            m_bPressed = true;
            m_bDragging = false;
            m_PressPoint = e.Location;
            m_LastPoint = e.Location;
            m_Filter.Clear();
            m_Filter.Add(e.Location);
            m_History.Clear();
            m_HistoryTicks.Clear();
            AddHistory(e.Location);
            Send(TouchEventType.Down, e.Location);
        }

        public void MouseMove(MouseEventArgs e)
        {
            if (!m_bPressed || m_Parent == null)
                return;

            if (!m_bDragging)
            {
                if (Math.Abs(e.X - m_PressPoint.X) <= m_DragTreshold && Math.Abs(e.Y - m_PressPoint.Y) <= m_DragTreshold)
                    return;
                m_bDragging = true;
                Send(TouchEventType.DragStarted, e.Location);
            }

            m_Filter.Add(e.Location);
            if (m_Filter.Count > m_AvgFilterLength)
                m_Filter.RemoveAt(0);
            Point p = Average(m_Filter);

            // Moving the finger up moves the content up, that is, further into the document.
            MoveTo(new PointF(m_Parent.OffsetX + m_LastPoint.X - p.X, m_Parent.OffsetY + m_LastPoint.Y - p.Y), m_MaxOverdragDistance);
            m_LastPoint = p;
            AddHistory(p);
            Send(TouchEventType.Dragging, e.Location);
        }

        public void MouseUp(MouseEventArgs e)
        {
            if (!m_bPressed || m_Parent == null)
                return;

            m_bPressed = false;
            Send(TouchEventType.Up, e.Location);
            if (!m_bDragging)
            {
                Send(TouchEventType.Click, e.Location);
                if (m_Parent != null && IsOutOfBounds())
                    StartElasticReturn();
                return;
            }

            Send(TouchEventType.DragFinished, e.Location);
            m_Position = new PointF(m_Parent.OffsetX, m_Parent.OffsetY);
            m_Velocity = m_KineticDragEnabled ? GetReleaseVelocity() : PointF.Empty;
            if (Math.Abs(m_Velocity.X) + Math.Abs(m_Velocity.Y) >= MIN_KINETIC_VELOCITY)
            {
                m_bElastic = false;
                StartTimer();
            }
            else
            {
                EndMotion();
            }
        }
        #endregion

        #region motion
        private void m_Timer_Tick(object sender, EventArgs e)
        {
            if (m_Parent == null || m_Control == null || m_Control.IsDisposed)
            {
                m_Timer.Enabled = false;
                return;
            }

            int now = System.Environment.TickCount;
            if (m_bElastic)
            {
                // Eases out from the overdragged offsets to the nearest end.
                float t = m_ElasticBoundReturnTime <= 0 ? 1f : Math.Min(1f, (now - m_ElasticStartTicks) / (float)m_ElasticBoundReturnTime);
                float k = 1f - (1f - t) * (1f - t);
                PointF target = Clamp(m_ElasticStart, 0);
                MoveTo(new PointF(m_ElasticStart.X + (target.X - m_ElasticStart.X) * k, m_ElasticStart.Y + (target.Y - m_ElasticStart.Y) * k), m_MaxOverdragDistance);
                if (t >= 1f)
                {
                    m_Timer.Enabled = false;
                    Send(TouchEventType.KineticScrollFinished, m_LastPoint);
                }
            }
            else
            {
                float dt = Math.Max(1, now - m_LastTicks) / 1000f;
                m_Position = new PointF(m_Position.X + m_Velocity.X * dt, m_Position.Y + m_Velocity.Y * dt);
                // Past an end the content brakes four times as hard and stops at the overdrag limit.
                bool outside = IsOutOfBounds(m_Position);
                float speed = (float)Math.Sqrt(m_Velocity.X * m_Velocity.X + m_Velocity.Y * m_Velocity.Y);
                float slower = Math.Max(0f, speed - m_BrakingSpeed * dt * (outside ? 4f : 1f));
                m_Velocity = speed > 0f ? new PointF(m_Velocity.X * slower / speed, m_Velocity.Y * slower / speed) : PointF.Empty;
                PointF limited = Clamp(m_Position, m_MaxOverdragDistance);
                if (limited != m_Position)
                {
                    m_Position = limited;
                    m_Velocity = PointF.Empty;
                }
                MoveTo(m_Position, m_MaxOverdragDistance);
                if (slower < MIN_KINETIC_VELOCITY / 2)
                {
                    m_Timer.Enabled = false;
                    EndMotion();
                }
            }
            m_LastTicks = now;
            m_Control.Update();
        }

        private void EndMotion()
        {
            if (IsOutOfBounds())
            {
                StartElasticReturn();
                return;
            }
            Send(TouchEventType.KineticScrollFinished, m_LastPoint);
        }

        private void StartElasticReturn()
        {
            m_bElastic = true;
            m_ElasticStart = new PointF(m_Parent.OffsetX, m_Parent.OffsetY);
            m_ElasticStartTicks = System.Environment.TickCount;
            StartTimer();
        }

        private void StartTimer()
        {
            m_LastTicks = System.Environment.TickCount;
            m_Timer.Interval = Math.Max(1, m_AnimationInterval);
            m_Timer.Enabled = true;
        }

        /// <summary>
        /// Sets the offsets, at most overdrag pixels past the ends; only an axis whose document is
        /// larger than its view moves.
        /// </summary>
        private void MoveTo(PointF offset, int overdrag)
        {
            PointF p = Clamp(offset, overdrag);
            int x = (int)Math.Round(p.X), y = (int)Math.Round(p.Y);
            if (x != m_Parent.OffsetX)
                m_Parent.OffsetX = x;
            if (y != m_Parent.OffsetY)
                m_Parent.OffsetY = y;
        }

        private PointF Clamp(PointF offset, int overdrag)
        {
            Size max = MaxOffset();
            return new PointF(
                Math.Max(-overdrag * Math.Sign(max.Width), Math.Min(max.Width + overdrag * Math.Sign(max.Width), offset.X)),
                Math.Max(-overdrag * Math.Sign(max.Height), Math.Min(max.Height + overdrag * Math.Sign(max.Height), offset.Y)));
        }

        private Size MaxOffset()
        {
            Size document = m_Parent.DocumentDimensions, view = m_Parent.ViewDimensions;
            return new Size(Math.Max(0, document.Width - view.Width), Math.Max(0, document.Height - view.Height));
        }

        private bool IsOutOfBounds()
        {
            return IsOutOfBounds(new PointF(m_Parent.OffsetX, m_Parent.OffsetY));
        }

        private bool IsOutOfBounds(PointF offset)
        {
            return Clamp(offset, 0) != offset;
        }

        /// <summary>
        /// Speed of the content at release, from the last samples up to the release time, so a
        /// finger that stopped before lifting gives little speed.
        /// </summary>
        private PointF GetReleaseVelocity()
        {
            int last = m_History.Count - 1;
            int first = Math.Max(0, m_History.Count - m_DragHistoryLength);
            float seconds = Math.Max(1, System.Environment.TickCount - m_HistoryTicks[first]) / 1000f;
            float vx = (m_History[first].X - m_History[last].X) / seconds;
            float vy = (m_History[first].Y - m_History[last].Y) / seconds;
            float speed = (float)Math.Sqrt(vx * vx + vy * vy);
            if (speed > m_MaxKineticVelocity)
            {
                vx = vx * m_MaxKineticVelocity / speed;
                vy = vy * m_MaxKineticVelocity / speed;
            }
            return new PointF(vx, vy);
        }

        private void AddHistory(Point p)
        {
            m_History.Add(p);
            m_HistoryTicks.Add(System.Environment.TickCount);
            if (m_History.Count > m_MovingHistoryLength)
            {
                m_History.RemoveAt(0);
                m_HistoryTicks.RemoveAt(0);
            }
        }

        private static Point Average(List<Point> points)
        {
            int x = 0, y = 0;
            foreach (Point p in points)
            {
                x += p.X;
                y += p.Y;
            }
            return new Point(x / points.Count, y / points.Count);
        }

        private void Send(TouchEventType e, Point end)
        {
            if (m_Parent != null)
                m_Parent.TouchAction(e, m_PressPoint.X, m_PressPoint.Y, end.X, end.Y);
        }
        #endregion

        public void Dispose()
        {
            if (m_Timer != null)
            {
                m_Timer.Tick -= new EventHandler(m_Timer_Tick);
                m_Timer.Dispose();
                m_Timer = null;
            }
            m_Parent = null;
            m_Control = null;
        }
    }
}
