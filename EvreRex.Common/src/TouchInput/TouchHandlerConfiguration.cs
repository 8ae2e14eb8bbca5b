namespace EvreRex.Common.TouchInput
{
    /// <summary>
    /// Settings a TouchHandler is created with
    /// </summary>
    public class TouchHandlerConfiguration
    {
        private int m_AvgFilterLength = 3;
        private int m_DragHistoryLength = 5;
        private int m_MovingHistoryLength = 20;
        private float m_BrakingSpeed = 1500f;
        private int m_AnimationFrameInterval = 20;
        private int m_DragTreshold = 8;
        private int m_ElasticBoundReturnTime = 300;
        private bool m_KineticDragEnabled = true;
        private int m_MaxOverdragDistance = 20;
        private int m_MaxKineticVelocity = 3000;

        /// <summary>
        /// Number of pointer positions averaged while dragging
        /// </summary>
        public int AvgFilterLength
        {
            get { return m_AvgFilterLength; }
            set { m_AvgFilterLength = value; }
        }

        /// <summary>
        /// Number of the last drag samples the release velocity is taken from
        /// </summary>
        public int DragHistoryLength
        {
            get { return m_DragHistoryLength; }
            set { m_DragHistoryLength = value; }
        }

        /// <summary>
        /// Number of drag samples kept
        /// </summary>
        public int MovingHistoryLength
        {
            get { return m_MovingHistoryLength; }
            set { m_MovingHistoryLength = value; }
        }

        /// <summary>
        /// Deceleration of kinetic scrolling, in pixels per second squared
        /// </summary>
        public float BrakingSpeed
        {
            get { return m_BrakingSpeed; }
            set { m_BrakingSpeed = value; }
        }

        /// <summary>
        /// Milliseconds between two animation frames
        /// </summary>
        public int AnimationFrameInterval
        {
            get { return m_AnimationFrameInterval; }
            set { m_AnimationFrameInterval = value; }
        }

        /// <summary>
        /// Pixels the finger must move before a press becomes a drag
        /// </summary>
        public int DragTreshold
        {
            get { return m_DragTreshold; }
            set { m_DragTreshold = value; }
        }

        /// <summary>
        /// Milliseconds the content takes to return from an overdrag
        /// </summary>
        public int ElasticBoundReturnTime
        {
            get { return m_ElasticBoundReturnTime; }
            set { m_ElasticBoundReturnTime = value; }
        }

        /// <summary>
        /// Whether the content keeps moving after a drag is released
        /// </summary>
        public bool KineticDragEnabled
        {
            get { return m_KineticDragEnabled; }
            set { m_KineticDragEnabled = value; }
        }

        /// <summary>
        /// Pixels the content can be dragged past its ends; 0 turns overdrag off
        /// </summary>
        public int MaxOverdragDistance
        {
            get { return m_MaxOverdragDistance; }
            set { m_MaxOverdragDistance = value; }
        }

        /// <summary>
        /// Highest kinetic speed, in pixels per second
        /// </summary>
        public int MaxKineticVelocity
        {
            get { return m_MaxKineticVelocity; }
            set { m_MaxKineticVelocity = value; }
        }
    }
}
