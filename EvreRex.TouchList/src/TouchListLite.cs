namespace EvreRex.TouchList
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;
    using EvreRex.Common;
    using EvreRex.Common.Drawing;
    using EvreRex.Common.Layout;

    public class TouchListLite : UserControl, IControlBitmap, ISupportInitialize
    {
        private IContainer components;
        private TouchList m_TouchList;
        private string[] m_Items;
        private object[] m_Tags;
        private Control m_Parent;
        private PngImageList m_ImageList = new PngImageList();
        private GatheringManager m_GatheringManager = new GatheringManager();
        private ScrollbarAnimationType m_ScrollbarAnimation = ScrollbarAnimationType.VisibleDuringScrolling;
        private RowStyle m_NormalRowStructure = new RowStyle();
        private RowStyle m_SelectedRowStructure = new RowStyle();

        #region " Static Fields / Constructor / Destructor"
        internal static RowStyle m_DefaultNormalRowStructure = new RowStyle();
        internal static RowStyle m_DefaultSelectedRowStructure = new RowStyle();

        public TouchListLite()
        {
            InitializeComponent();
            this.m_Items = new string[0];
            this.m_Tags = new object[0];
            Initialize();
            Controls.Add(m_TouchList);
            m_TouchList.Parent = this;
            m_TouchList.BringToFront();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Handlers are detached from m_TouchList before the container and base dispose, so no
            // forwarded event can reach a disposed control.
            if (disposing)
                Uninitialize();

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        }
        #endregion

        #region " Designer Properties "
        /// <summary>
        /// Uses gradient background
        /// </summary>
        public static bool UseManagedGradient
        {
            // TouchList is 'public' now, but this means that TouchListLite shall
            // not serialize setting that belongs to TouchList
            get { return TouchList.UseManagedGradient; }
            // The setting is static on TouchList, so it applies to every list in the process, not
            // only this instance.
            set { TouchList.UseManagedGradient = value; }
        }

        /// <summary>
        /// Sets the behavior of Scrollbar's animation
        /// </summary>
        public ScrollbarAnimationType ScrollbarAnimation
        {
            get { return this.m_ScrollbarAnimation; }
            set
            {
                // The value is also kept in this field because Initialize copies it into
                // m_TouchList when the list is created. The null check covers assignments made
                // before that.
                if (this.m_ScrollbarAnimation != value)
                {
                    this.m_ScrollbarAnimation = value;
                    if (this.m_TouchList != null)
                        this.m_TouchList.ScrollbarAnimation = this.m_ScrollbarAnimation;
                }
            }
        }

        /// <summary>
        /// Returns True if the ScrollbarAnimation property value needs to be persisted.
        /// </summary>
        protected virtual bool ShouldSerializeScrollbarAnimation()
        {
            return (this.ScrollbarAnimation != ScrollbarAnimationType.VisibleDuringScrolling);
        }

        /// <summary>
        /// Resets the ScrollbarAnimation property to its default value.
        /// </summary>
        protected virtual void ResetScrollbarAnimation()
        {
            this.ScrollbarAnimation = ScrollbarAnimationType.VisibleDuringScrolling;
        }

        /// <summary>
        /// Opacity of the scrollbar
        /// </summary>
        public byte OpacityPercent
        {
            get { return this.m_TouchList.OpacityPercent; }
            set { this.m_TouchList.OpacityPercent = value; }
        }

        /// <summary>
        /// Returns True if the OpacityPercent property value needs to be persisted.
        /// </summary>
        protected virtual bool ShouldSerializeOpacityPercent()
        {
            // Each ShouldSerialize default here must match the value its Reset method writes and
            // the value the control starts with, or the designer will persist defaults or drop
            // real changes.
            return (this.m_TouchList.OpacityPercent != 100);
        }

        /// <summary>
        /// Resets the OpacityPercent property to its default value.
        /// </summary>
        protected virtual void ResetOpacityPercent()
        {
            this.m_TouchList.OpacityPercent=100;
        }

        /// <summary>
        /// Separator visibility
        /// </summary>
        public SeparatorVisibilityOption SeparatorVisibility
        {
            get { return this.m_TouchList.SeparatorVisibility; }
            set
            {
                // The list is redrawn only when the value actually changes.
                if (this.m_TouchList.SeparatorVisibility != value)
                {
                    this.m_TouchList.SeparatorVisibility = value;
                    m_TouchList.Invalidate();
                }
            }
        }

        /// <summary>
        /// Returns True if the SeparatorVisibility property value needs to be persisted.
        /// </summary>
        protected virtual bool ShouldSerializeSeparatorVisibility()
        {
            return (this.SeparatorVisibility != SeparatorVisibilityOption.NotVisibleAroundSelectedRow);
        }

        /// <summary>
        /// Resets the SeparatorVisibility property to its default value.
        /// </summary>
        protected virtual void ResetSeparatorVisibility()
        {
            this.SeparatorVisibility = SeparatorVisibilityOption.NotVisibleAroundSelectedRow;
        }

        /// <summary>
        /// Separator line width in pixels
        /// If you change your mind, set SeparatorEnabled property to false.
        /// </summary>
        public float SeparatorWidth
        {
            get { return this.m_TouchList.SeparatorWidth; }
            set
            {
                if (value != this.m_TouchList.SeparatorWidth)
                {
                    this.m_TouchList.SeparatorWidth = value;
                    //row heights need recalculation
                    this.m_TouchList.Invalidate();
                }
            }
        }

        /// <summary>
        /// Returns True if the SeparatorWidth property value needs to be persisted.
        /// </summary>
        protected bool ShouldSerializeSeparatorWidth()
        {
            return (this.m_TouchList.SeparatorWidth != 1.0f);
        }

        /// <summary>
        /// Resets the SeparatorWidth property to its default value.
        /// </summary>
        protected virtual void ResetSeparatorWidth()
        {
            this.SeparatorWidth = 1.0f;
        }

        /// <summary>
        /// Data to be visible at designtime
        /// </summary>
        public string NoDataText
        {
            get { return this.m_TouchList.NoDataText; }
            set { this.m_TouchList.NoDataText = value; }
        }

        /// <summary>
        /// Returns True if the NoDataText property value needs to be persisted.
        /// </summary>
        protected virtual bool ShouldSerializeNoDataText()
        {
            // The comparison uses Equals on the current text, so the exact default string must
            // stay identical to the one ResetNoDataText writes.
            return !(this.NoDataText.Equals("TouchList VH-control"));
        }

        /// <summary>
        /// Resets the NoDataText property to its default value.
        /// </summary>
        protected virtual void ResetNoDataText()
        {
            this.NoDataText = "TouchList VH-control";
        }

        /// <summary>
        /// Displayed context menu
        /// </summary>
        public override System.Windows.Forms.ContextMenu ContextMenu
        {
            get { return this.m_TouchList.ContextMenu; }
            set { this.m_TouchList.ContextMenu = value; }
        }

        /// <summary>
        /// Scrollbar color
        /// </summary>
        public Color ScrollBarColor
        {
            get { return this.m_TouchList.ScrollBarColor; }
            set { this.m_TouchList.ScrollBarColor = value; }
        }

        /// <summary>
        /// Returns True if the ScrollBarColor property value needs to be persisted.
        /// </summary>
        protected virtual bool ShouldSerializeScrollBarColor()
        {
            return !(Color.DarkGray.Equals(this.ScrollBarColor));
        }

        /// <summary>
        /// Resets the ScrollBarColor property to its default value.
        /// </summary>
        protected virtual void ResetScrollBarColor()
        {
            this.ScrollBarColor = Color.DarkGray;
        }

        /// <summary>
        /// Background is drawn with gradient algorithm
        /// </summary>
        public bool UseGradientBackground
        {
            get { return this.m_TouchList.UseGradientBackground; }
            set { this.m_TouchList.UseGradientBackground = value; }
        }

        /// <summary>
        /// Returns True if the UseGradientBackground property value needs to be persisted.
        /// </summary>
        protected virtual bool ShouldSerializeUseGradientBackground()
        {
            // The default is true, as set in Initialize and ResetUseGradientBackground, so only
            // false is persisted.
            return !(this.m_TouchList.UseGradientBackground);
        }

        /// <summary>
        /// Resets the UseGradientBackground property to its default value.
        /// </summary>
        protected virtual void ResetUseGradientBackground()
        {
            this.m_TouchList.UseGradientBackground = true;
        }

        /// <summary>
        /// Options for you to set the gradient for background
        /// </summary>
        public EvreRex.Common.Drawing.GradientFill.FillDirection BackgroundFillDirection
        {
            get { return this.m_TouchList.BackgroundFillDirection; }
            set { this.m_TouchList.BackgroundFillDirection = value; }
        }

        /// <summary>
        /// Returns True if the BackgroundFillDirection property value needs to be persisted.
        /// </summary>
        protected bool ShouldSerializeBackgroundFillDirection()
        {
            return !(this.BackgroundFillDirection == GradientFill.FillDirection.ByRowsFromTopToBottom);
        }

        /// <summary>
        /// Resets the BackgroundFillDirection property to its default value.
        /// </summary>
        protected virtual void ResetBackgroundFillDirection()
        {
            this.BackgroundFillDirection = GradientFill.FillDirection.ByRowsFromTopToBottom;
        }

        /// <summary>
        /// Background color. Purpose is for best fit around all derived components.
        /// </summary>
        public override System.Drawing.Color BackColor
        {
            get { return base.BackColor; }
            // The colour is stored on this control and also pushed to m_TouchList, so the area
            // around the list matches the list's own background.
            set { base.BackColor = value; this.m_TouchList.BackColor = value; }
        }
        /// <summary>
        /// Starting color of the gradient. Ending color is controled by the BackColor.
        /// </summary>        
        public Color BackgroundStartColor
        {
            get { return this.m_TouchList.BackgroundStartColor; }
            set { this.m_TouchList.BackgroundStartColor = value; }
        }

        /// <summary>
        /// Ending color of the gradient. Starting color is controled by the BackColor.
        /// </summary>
        public Color BackgroundEndColor
        {
            get { return this.m_TouchList.BackgroundEndColor; }
            set { this.m_TouchList.BackgroundEndColor = value; }
        }

        /// <summary>
        /// Cursor background gradient in its full set of 4 colors.
        /// </summary>
        public InkColor CursorGradientBackground
        {
            get { return this.m_TouchList.CursorGradientBackground; }
            set { this.m_TouchList.CursorGradientBackground = value; this.m_TouchList.Invalidate(); }
        }

        /// <summary>
        /// Returns True if the CursorGradientBackground property value needs to be persisted.
        /// </summary>
        protected virtual bool ShouldSerializeCursorGradientBackground()
        {
            return (this.CursorGradientBackground != null);
        }

        /// <summary>
        /// Use gradient cursor image? CursorRadius property must be zero!
        /// </summary>
        public bool UseGradientCursor
        {
            get { return this.m_TouchList.UseGradientCursor; }
            set { this.m_TouchList.UseGradientCursor = value; }
        }

        /// <summary>
        /// Returns True if the UseGradientCursor property value needs to be persisted.
        /// </summary>
        protected virtual bool ShouldSerializeUseGradientCursor()
        {
            return !this.UseGradientCursor;
        }

        /// <summary>
        /// Resets the UseGradientCursor property to its default value.
        /// </summary>
        protected virtual void ResetUseGradientCursor()
        {
            this.UseGradientCursor = true;
        }

        /// <summary>
        /// Cursor rounded corners pixel size. Setting > 0 performs transparency calculations.
        /// Setting this property to zero improves performance. Try setting to > 0 for better effect.
        /// </summary>
        public int CursorRadius
        {
            get { return this.m_TouchList.CursorRadius; }
            set
            {
                // Every assignment forces a refresh, even when the radius is unchanged.
                this.m_TouchList.CursorRadius = value;
                this.m_TouchList.ForceRefresh();
            }
        }

        /// <summary>
        /// Returns True if the CursorRadius property value needs to be persisted.
        /// </summary>
        protected virtual bool ShouldSerializeCursorRadius()
        {
            return (this.CursorRadius != 0);
        }

        /// <summary>
        /// Resets the CursorRadius property to its default value.
        /// </summary>
        protected virtual void ResetCursorRadius()
        {
            this.CursorRadius = 0;
        }

        /// <summary>
        /// Separator will be drawn between each two rows.
        /// !Set SeparatorWidth before enabling separator!
        /// </summary>
        public bool SeparatorEnabled
        {
            get { return this.m_TouchList.SeparatorEnabled; }
            set { this.m_TouchList.SeparatorEnabled = value;this.m_TouchList.Invalidate(); }
        }

        /// <summary>
        /// Returns True if the SeparatorEnabled property value needs to be persisted.
        /// </summary>
        protected virtual bool ShouldSerializeSeparatorEnabled()
        {
            return !(this.SeparatorEnabled);
        }

        /// <summary>
        /// Resets the SeparatorEnabled property to its default value.
        /// </summary>
        protected virtual void ResetSeparatorEnabled()
        {
            this.SeparatorEnabled = true;
        }

        /// <summary>
        /// Color of the separator
        /// </summary>
        public Color SeparatorColor
        {
            get { return this.m_TouchList.SeparatorColor; }
            set { this.m_TouchList.SeparatorColor = value; this.m_TouchList.Invalidate(); }
        }

        /// <summary>
        /// Returns True if the SeparatorColor property value needs to be persisted.
        /// </summary>
        protected bool ShouldSerializeSeparatorColor()
        {
            return !(this.SeparatorColor.Equals(Color.LightGray));
        }

        /// <summary>
        /// Resets the SeparatorColor property to its default value.
        /// </summary>
        protected virtual void ResetSeparatorColor()
        {
            this.SeparatorColor = Color.LightGray;
        }

        /// <summary>
        /// Cursor is shown when first touch occure. Second touch is considered click.
        /// </summary>
        public bool ShowCursorOnFirstTouch
        {
            get { return this.m_TouchList.ShowCursorOnFirstTouch; }
            set { this.m_TouchList.ShowCursorOnFirstTouch = value; }
        }

        /// <summary>
        /// Returns True if the ShowCursorOnFirstTouch property value needs to be persisted.
        /// </summary>
        protected virtual bool ShouldSerializeShowCursorOnFirstTouch()
        {
            // The default is false, so only true is persisted.
            return (this.ShowCursorOnFirstTouch);
        }

        /// <summary>
        /// Resets the ShowCursorOnFirstTouch property to its default value.
        /// </summary>
        protected virtual void ResetShowCursorOnFirstTouch()
        {
            this.ShowCursorOnFirstTouch = false;
        }

        /// <summary>
        /// Background Picture. Scrolling is done in two speeds.
        /// Rows move with cursor at same speed, background picture moves slower to accentuat the depth.
        /// </summary>
        public Bitmap BackgroundImage
        {
            get { return this.m_TouchList.BackgroundImage; }
            set { this.m_TouchList.BackgroundImage = value; this.m_TouchList.Invalidate(); }
        }

        /// <summary>
        /// Whether overscrolling (playing the bouncing rubber-sheet effect)
        /// is playing or not. Default is True.
        /// This property overrides TouchConfig.MaxOverdragDistance that defaults at 20.
        /// </summary>
        public bool OverScrollingEnabled
        {
            // Any positive MaxOverdragDistance reads as enabled, not only the value 20 that the
            // setter writes.
            get
            {
                // Overscrolling is not relevant for the CE 5.0,
                // but the value of MaxOverscrollDistance is:
                return this.m_TouchList.TouchConfig.MaxOverdragDistance > 0;
            }
            set
            {
                // This will choose the amount of overrun you can do on the ends of the list. (Just like how the iPhone does the bounceback)
                if (value)
                    this.m_TouchList.TouchConfig.MaxOverdragDistance = 20;
                else
                    this.m_TouchList.TouchConfig.MaxOverdragDistance = 0;
            }
        }

        /// <summary>
        /// Returns True if the OverScrollingEnabled property value needs to be persisted.
        /// </summary>
        protected virtual bool ShouldSerializeOverScrollingEnabled()
        {
            return !(this.OverScrollingEnabled);
        }

        /// <summary>
        /// Resets the OverScrollingEnabled property to its default value.
        /// </summary>
        protected virtual void ResetOverScrollingEnabled()
        {
            this.OverScrollingEnabled = true;
        }

        /// <summary>
        /// Use this property to set the height of the row at design time. Or use Normal RowStructure property for precision.
        /// </summary>
        public int RowHeight
        {
            get { return this.m_NormalRowStructure.ScaledRowHeight; }
            set
            {
                // Both normal and selected styles get the same height, so a row does not change
                // size when the cursor lands on it. The getter reads m_NormalRowStructure, which
                // AddDefaultStyles also places at RowStyles[0].
                this.m_TouchList.RowStyles[0].ScaledRowHeight = value;
                this.m_TouchList.RowStyles[1].ScaledRowHeight = value;
                this.UpdateControl();
            }
        }

        /// <summary>
        /// Returns True if the RowHeight property value needs to be persisted.
        /// </summary>
        protected virtual bool ShouldSerializeRowHeight()
        {
            // The value 36 must match h in AddDefaultStyles and ResetRowHeight, so a freshly
            // created control is not persisted.
            return (this.RowHeight != 36);
        }

        /// <summary>
        /// Resets the RowHeight property to its default value.
        /// </summary>
        protected virtual void ResetRowHeight()
        {
            this.RowHeight = 36;
        }

        /// <summary>
        /// Gets/Sets the structure description of Row style in normal, default state. You can put several items in row. Every Item in row has its own style.
        /// </summary>
        internal RowStyle NormalRowStructure
        {
            get { return this.m_NormalRowStructure; }
            set { this.m_NormalRowStructure = value; }
        }

        /// <summary>
        /// Returns True if the NormalRowStructure property value needs to be persisted.
        /// </summary>
        protected virtual bool ShouldSerializeNormalRowStructure()
        {
            bool rc = false;
            if (this.m_NormalRowStructure == null)
            {
                return false;
            }
            // Only row height and item-style count are compared with the static default. A change
            // to any other setting inside the structure does not cause it to be persisted.
            if ((this.m_NormalRowStructure.RowHeight != m_DefaultNormalRowStructure.RowHeight)
                || (this.m_NormalRowStructure.ItemStyles.Count != m_DefaultNormalRowStructure.ItemStyles.Count))
            {
                return true;
            }
            return rc;
        }

        /// <summary>
        /// Gets/Sets the structure description of Row style in underSelectionCursor, selected state.
        /// </summary>
        internal RowStyle SelectedRowStructure
        {
            get { return this.m_SelectedRowStructure; }
            set { this.m_SelectedRowStructure = value; }
        }
     
        /// <summary>
        /// Returns True if the SelectedRowStructure property value needs to be persisted.
        /// </summary>
        protected virtual bool ShouldSerializeSelectedRowStructure()
        {
            // The selected structure is always reported as needing persistence.
            return true;
        }

        /// <summary>
        /// Gets/Sets the items displayed in the list. All items must be filled with data. If you use value "null", or value ='*', then chunk gatherer works in mode "do not ask, do not wait, do not gather anything.".
        /// </summary>
        public string[] Items
        {
            get { return m_Items; }
            set
            {
                this.m_Items = value;
                // Clearing the rows and handing the new array to the gatherer makes every row be
                // gathered again from this array, which is why ReloadItems can simply reassign the
                // same array.
                this.m_TouchList.Rows.Clear();
                this.m_GatheringManager.SetGathererData(this.m_Items);
                this.m_TouchList.AllRowsCount = this.m_Items.Length;
                // The selection is adjusted once the list has its new rows: a non-empty list with
                // no selection starts at row 0, and an empty list always ends with -1.
                if (this.m_Items.Length > 0)
                {
                    if (this.m_TouchList.SelectedIndex == -1)
                    {
                        this.m_TouchList.SelectedIndex = 0;
                    }
                }
                if (this.m_Items.Length == 0)
                {
                    this.m_TouchList.SelectedIndex = -1;
                }
                // This runs after AllRowsCount is set, so a selection left over from a longer list
                // is dropped. For example, 3 items with SelectedIndex 5 give -1.
                if (this.m_Items.Length <= this.m_TouchList.SelectedIndex)
                {
                    this.m_TouchList.SelectedIndex = -1;
                }
                // The document height must be recalculated from the new row count before
                // EnsureVisible, or scrolling would be measured against the old list length.
                this.m_TouchList.RecalculateDocumentHeight();
                this.m_TouchList.EnsureVisible(this.m_TouchList.SelectedIndex);
                this.m_TouchList.Refresh();
            }
        }

        /// <summary>
        /// Returns True if the Items property value needs to be persisted.
        /// </summary>
        protected virtual bool ShouldSerializeItems()
        {
            // An empty array is not persisted. The constructor already starts with an empty array.
            if (this.m_Items.Length > 0)
                return true;
            return false;
        }

        /// <summary>
        /// Displayed images
        /// </summary>
        public object[] Tags
        {
            get { return this.m_Tags; }
            set
            {
                this.m_Tags = value;
            }
        }

        /// <summary>
        /// Returns True if the Tags property value needs to be persisted.
        /// </summary>
        protected virtual bool ShouldSerializeTags()
        {
            if (this.m_Tags.Length > 0)
                return true;
            return false;
        }
        /// <summary>
        /// Sorce of images for the list. Referenced image must be set before ImageList is set.
        /// </summary>
        public PngImageList ImageList
        {
            get { return this.m_ImageList; }
            set
            {
                // The handler is detached from the old list before it is replaced, so an image
                // list assigned twice does not invalidate twice per change.
                if (this.m_ImageList != null)
                {
                    this.m_ImageList.PropertyChanged -= new PropertyChangedEventHandler(imageList_PropertyChanged);
                }
                this.m_ImageList = value;
                // The gatherer and both row structures must point at the same image list, or image
                // items would look up indexes in a different list from the one the gatherer
                // resolved.
                this.m_GatheringManager.m_ImageList = this.m_ImageList;
                this.SetListToStyleElements();
                if (this.m_ImageList != null)
                {
                    this.m_ImageList.PropertyChanged += new PropertyChangedEventHandler(imageList_PropertyChanged);
                }
                this.Invalidate();
            }
        }

        /// <summary>
        /// Property on image list changed
        /// </summary>
        private void imageList_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.m_TouchList.Invalidate();
        }
        #endregion

        #region " Events "
        /// <summary>
        /// When item is entered
        /// </summary>
        public event EventHandler ItemEnteredEvent;
        private void OnItemEntered()
        {
            if (this.ItemEnteredEvent != null)
            {
                this.ItemEnteredEvent(this, EventArgs.Empty);
            }
        }

        private SelectedItemChangingHandler _SelectedItemChangingEvent;
        /// <summary>
        /// The event is private, so only code inside this class can subscribe. The Synchronized
        /// accessors lock on this instance while the handler list changes.
        /// </summary>
        private event SelectedItemChangingHandler SelectedItemChangingEvent
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                _SelectedItemChangingEvent += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                _SelectedItemChangingEvent -= value;
            }
        }

        /// <summary>
        /// when selected index is changed
        /// </summary>
        public event EventHandler SelectedItemChanged;

        /// <summary>
        /// When user Presses item is selected
        /// </summary>
        public event EventHandler SelectedItemPressed;
        
        /// <summary>
        /// When Item in focus has been pressed
        /// </summary>
        protected virtual void OnSelectedItemPressed()
        {
            if (this.SelectedItemPressed != null)
            {
                this.SelectedItemPressed(this, EventArgs.Empty);
            }
        }
        #endregion

        /// <summary>
        /// Reinitialize items after changing ImageList
        /// </summary>
        public void ReloadItems()
        {
            // Reassigning the same array re-runs the Items setter: rows are cleared, data is
            // handed to the gatherer again, and the selection is re-checked against the length.
            this.Items = this.m_Items;
        }

        /// <summary>
        /// Initializes wahtever needed for component in its constructor
        /// </summary>
        private void Initialize()
        {
            // Normal Row ID
            Row.DefaultNormalRowStyle = 0;
            // Selected Row ID
            Row.DefaultSelectedRowStyle = 1;
            

            // m_TouchList is created here, so it does not exist until Initialize has run. The
            // constructor must call Initialize before adding the list to Controls.
            this.m_TouchList = new TouchList();
            // OverScrollingEnabled reads the TouchConfig of the list just created, so this line
            // only applies when that config starts with no overdrag distance.
            if (!OverScrollingEnabled)
            {
                this.m_TouchList.TouchConfig.MaxOverdragDistance = 0;
            }
            this.m_TouchList.TouchConfig.AnimationFrameInterval = 34;
            this.m_TouchList.Dock = DockStyle.Fill;
            this.m_GatheringManager.SetGathererData(this.m_Items);
            this.m_TouchList.GatheringManager = this.m_GatheringManager;

            this.m_TouchList.UseGradientCursor = true;
            this.m_TouchList.CursorGradientBackground = new InkColor();
            this.m_TouchList.CursorGradientBackground.SetDefaultValues(Color.FromArgb(74, 77, 74), Color.Empty, Color.Empty, Color.FromArgb(33, 33, 33));
            this.m_TouchList.CursorRadius = 0;
            this.m_TouchList.ScrollBarMaxOpacity = 128;
            this.m_TouchList.ScrollbarAnimation = this.m_ScrollbarAnimation;

            this.m_TouchList.UseGradientBackground = true;

            #region " Events translated forward "

            this.m_TouchList.SelectedIndexChanged += new SelectedIndexChangedEventHandler(this.m_TouchList_SelectedIndexChanged);
            this.m_TouchList.SelectedItemPressed += new EventHandler(this.m_TouchList_SelectedItemPressed);
            this.m_TouchList.EnterKeyPressed += new EventHandler(this.m_TouchList_EnterKeyPressed);
            this.m_TouchList.MouseDown += new MouseEventHandler(this.m_TouchList_MouseDown);
            this.m_TouchList.MouseMove += new MouseEventHandler(this.m_TouchList_MouseMove);
            this.m_TouchList.MouseUp += new MouseEventHandler(this.m_TouchList_MouseUp);
            this.m_TouchList.KeyDown+=new KeyEventHandler(this.m_TouchList_KeyDown);
            this.m_TouchList.KeyPress+=new KeyPressEventHandler(this.m_TouchList_KeyPress);
            this.m_TouchList.KeyUp+=new KeyEventHandler(this.m_TouchList_KeyUp);
            #endregion
            // The list starts with no rows. The Items setter replaces the count later.
            this.m_TouchList.AllRowsCount = 0;
            this.m_TouchList.ShowDataInDesigner = true;

            this.AddDefaultStyles();
            this.m_TouchList.RecalculateDocumentHeight();
        }

        private void Uninitialize()
        {
            // This returns early when Initialize never created the list.
            if (this.m_TouchList == null)
            {
                return;
            }

            this.m_TouchList.SelectedIndexChanged -= new SelectedIndexChangedEventHandler(this.m_TouchList_SelectedIndexChanged);
            this.m_TouchList.SelectedItemPressed -= new EventHandler(this.m_TouchList_SelectedItemPressed);
            this.m_TouchList.EnterKeyPressed -= new EventHandler(this.m_TouchList_EnterKeyPressed);
            this.m_TouchList.MouseDown -= new MouseEventHandler(this.m_TouchList_MouseDown);
            this.m_TouchList.MouseMove -= new MouseEventHandler(this.m_TouchList_MouseMove);
            this.m_TouchList.MouseUp -= new MouseEventHandler(this.m_TouchList_MouseUp);
            this.m_TouchList.KeyDown-=new KeyEventHandler(this.m_TouchList_KeyDown);
            this.m_TouchList.KeyPress-=new KeyPressEventHandler(this.m_TouchList_KeyPress);
            this.m_TouchList.KeyUp-=new KeyEventHandler(this.m_TouchList_KeyUp);
            if (this.m_ImageList != null)
            {
                this.m_ImageList.PropertyChanged -= new PropertyChangedEventHandler(imageList_PropertyChanged);
            }
            
        }
        /// <summary>
        /// The child's key and mouse events are raised again as this control's own events, so
        /// handlers attached to TouchListLite see input that lands on m_TouchList. The event
        /// arguments are passed unchanged, so mouse coordinates stay relative to m_TouchList.
        /// </summary>
        private void m_TouchList_KeyPress(object sender, KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
        }
        private void m_TouchList_KeyUp(object sender, KeyEventArgs e)
        {
            base.OnKeyUp(e);
        }
        private void m_TouchList_KeyDown(object sender, KeyEventArgs e)
        {
            base.OnKeyDown(e);
        }

        private void m_TouchList_MouseDown(object sender, MouseEventArgs e)
        {
            base.OnMouseDown(e);
        }

        private void m_TouchList_MouseMove(object sender, MouseEventArgs e)
        {
            base.OnMouseMove(e);
        }

        private void m_TouchList_MouseUp(object sender, MouseEventArgs e)
        {
            base.OnMouseUp(e);
        }

        #region " Cached Properties Accessors "
        /// <summary>
        /// These accessors index RowStyles and ItemStyles by position, relying on the order
        /// AddDefaultStyles creates. The "as" cast returns null if a style at that slot has a
        /// different type.
        /// </summary>
        private ItemStyleImage GetItemStyleImageLeftNormal()
        {
            return this.m_TouchList.RowStyles[0].ItemStyles[0] as ItemStyleImage;
        }
        private ItemStyleImage GetItemStyleImageLeftSelected()
        {
            return this.m_TouchList.RowStyles[1].ItemStyles[0] as ItemStyleImage;
        }

        private ItemStyleText GetItemStyleT1Normal()
        {
            return this.m_TouchList.RowStyles[0].ItemStyles[1] as ItemStyleText;
        }
        private ItemStyleText GetItemStyleT1Selected()
        {
            return this.m_TouchList.RowStyles[1].ItemStyles[1] as ItemStyleText;
        }

        private ItemStyleText GetItemStyleT2Normal()
        {
            return this.m_TouchList.RowStyles[0].ItemStyles[2] as ItemStyleText;
        }
        private ItemStyleText GetItemStyleT2Selected()
        {
            return this.m_TouchList.RowStyles[1].ItemStyles[2] as ItemStyleText;
        }
        private ItemStyleImage GetItemStyleImageRightNormal()
        {
            return this.m_TouchList.RowStyles[0].ItemStyles[3] as ItemStyleImage;
        }
        private ItemStyleImage GetItemStyleImageRightSelected()
        {
            return this.m_TouchList.RowStyles[1].ItemStyles[3] as ItemStyleImage;
        }
        #endregion

        #region " Design time properties "

        /// <summary>
        /// Gets/Sets the Font in Text1 of the list. Default is 8-point Tahoma.
        /// </summary>
        public Font Text1Font
        {
            get { return GetItemStyleT1Normal().Font; }
            set
            {
                // Each style receives its own clone, so the normal and selected rows never share
                // one Font instance with each other or with the caller.
                this.GetItemStyleT1Normal().Font = (Font)value.Clone();
                this.GetItemStyleT1Selected().Font = (Font)value.Clone();
                this.UpdateControl();
            }
        }

        /// <summary>
        /// Returns True if the Text1Font property value needs to be persisted.
        /// </summary>
        protected virtual bool ShouldSerializeText1Font()
        {
            return ((!Text1Font.Name.Equals("Tahoma"))
            || (Text1Font.Size != 8f)
            || (!(Text1Font.Style == FontStyle.Regular)));
        }

        /// <summary>
        /// Resets the Text1Font property to its default value.
        /// </summary>
        protected virtual void ResetText1Font()
        {
            this.Text1Font = new Font("Tahoma", 8f, FontStyle.Regular);
        }

        /// <summary>
        /// Sets the text color for Text1. Default is "Black".
        /// </summary>
        public Color Text1ForeColor
        {
            get { return this.GetItemStyleT1Normal().ForeColor; }
            set
            {
                this.GetItemStyleT1Normal().ForeColor = value;
                this.UpdateControl();
            }
        }

        /// <summary>
        /// Sets the text color for Text1 on Selected Item ONLY. See also: Text2ForeColorSelected. 
        /// Non-selected items are displayed with Text1ForeColor and Text2ForeColor respectively. 
        /// Default value of this property is "Black".
        /// </summary>
        public Color Text1ForeColorSelected
        {
            get { return this.GetItemStyleT1Selected().ForeColor; }
            set
            {
                this.GetItemStyleT1Selected().ForeColor = value;
                this.UpdateControl();
            }
        }

        /// <summary>
        /// Gets/Sets the Font in Text2 of the list. Default is 8-point Tahoma.
        /// </summary>
        public Font Text2Font
        {
            get { return GetItemStyleT2Normal().Font; }
            set
            {
                // Each style receives its own clone, so the normal and selected rows never share
                // one Font instance with each other or with the caller.
                this.GetItemStyleT2Normal().Font = (Font)value.Clone();
                this.GetItemStyleT2Selected().Font = (Font)value.Clone();
                this.UpdateControl();
            }
        }
        /// <summary>
        /// Returns True if the Text2Font property value needs to be persisted.
        /// </summary>
        protected virtual bool ShouldSerializeText2Font()
        {
            return ((!Text2Font.Name.Equals("Tahoma"))
            || (Text2Font.Size != 8f)
            || (!(Text2Font.Style == FontStyle.Regular)));
        }

        /// <summary>
        /// Resets the Text2Font property to its default value.
        /// </summary>
        protected virtual void ResetText2Font()
        {
            this.Text2Font = new Font("Tahoma", 8f, FontStyle.Regular);
        }

        /// <summary>
        /// Sets the text color for Text2. Default is "Black".
        /// </summary>
        public Color Text2ForeColor
        {
            get { return this.GetItemStyleT2Normal().ForeColor; }
            set
            {
                this.GetItemStyleT2Normal().ForeColor = value;
                this.UpdateControl();
            }
        }

        /// <summary>
        /// Sets the text color for Text2 on Selected Item ONLY. See also: Text1ForeColorSelected. 
        /// Non-selected items are displayed with Text2ForeColorDisabled and Text1ForeColor. 
        /// Default value of this property is "Black".
        /// </summary>
        public Color Text2ForeColorSelected
        {
            get { return this.GetItemStyleT2Selected().ForeColor; }
            set
            {
                this.GetItemStyleT2Selected().ForeColor = value;
                this.UpdateControl();
            }
        }

        /// <summary>
        /// When Item contains left image, you must specify this property. Use Stretch="false" with "right-aligned" images ONLY.
        /// </summary>
        public bool LeftImageStretchImage
        {
            get { return GetItemStyleImageLeftNormal().StretchImage; }
            set
            {
                this.GetItemStyleImageLeftNormal().StretchImage = value;
                this.GetItemStyleImageLeftSelected().StretchImage = value;
                this.UpdateControl();
            }
        }
        /// <summary>
        /// When Item contains right-aligned image, you must specify this property. Use Stretch="false" with left-aligned images ONLY.
        /// </summary>
        public bool RightImageStretchImage
        {
            get { return GetItemStyleImageRightNormal().StretchImage; }
            set
            {
                this.GetItemStyleImageRightNormal().StretchImage = value;
                this.GetItemStyleImageRightSelected().StretchImage = value;
                this.UpdateControl();
            }
        }


        /// <summary>
        /// When Item contains left image, you can manually reposition the image inside row's body. This property is most usefull for left aligned pictures.
        /// </summary>
        public Rectangle LeftImageBounds
        {
            get { return GetItemStyleImageLeftNormal().Bounds; }
            set
            {
                this.GetItemStyleImageLeftNormal().Bounds = value;
                this.GetItemStyleImageLeftSelected().Bounds = value;
                this.UpdateControl();
            }
        }
        /// <summary>
        /// When Item contains right aligned image, you can manually reposition the image inside row's body. This property doesn't affect layout of right aligned pictures.
        /// </summary>
        public Rectangle RightImageBounds
        {
            get { return GetItemStyleImageRightNormal().Bounds; }
            set
            {
                this.GetItemStyleImageRightNormal().Bounds = value;
                this.GetItemStyleImageRightSelected().Bounds = value;
                this.UpdateControl();
            }
        }
        /// <summary>
        /// By default, Text1 is autopositioned inside row body. If you need to setup exact position of Text1, use this property.
        /// </summary>
        public Rectangle Text1Bounds
        {
            get { return GetItemStyleT1Normal().Bounds; }
            set
            {
                this.GetItemStyleT1Normal().Bounds = value;
                this.GetItemStyleT1Selected().Bounds = value;
                this.UpdateControl();
            }
        }
        /// <summary>
        /// By default, Text2 is autopositioned inside row body. If you need to setup exact position of Text2, use this property.
        /// </summary>
        public Rectangle Text2Bounds
        {
            get { return GetItemStyleT2Normal().Bounds; }
            set
            {
                this.GetItemStyleT2Normal().Bounds = value;
                this.GetItemStyleT2Selected().Bounds = value;
                this.UpdateControl();
            }
        }
        /// <summary>
        /// Text alignment
        /// </summary>
        public Alignment LeftImageAlignment
        {
            get { return GetItemStyleImageLeftNormal().Alignment; }
            set
            {
                this.GetItemStyleImageLeftNormal().Alignment = value;
                this.GetItemStyleImageLeftSelected().Alignment = value;
                this.UpdateControl();
            }
        }

        /// <summary>
        /// Returns True if the LeftImageAlignment property value needs to be persisted.
        /// </summary>
        protected virtual bool ShouldSerializeLeftImageAlignment()
        {
            return (this.LeftImageAlignment != Alignment.Near);
        }
        /// <summary>
        /// Resets the LeftImageAlignment property to its default value.
        /// </summary>
        protected virtual void ResetLeftImageAlignment()
        {
            this.LeftImageAlignment = Alignment.Near;
        }


        /// <summary>
        /// Text alignment
        /// </summary>
        public Alignment Text1Alignment
        {
            get { return GetItemStyleT1Normal().Alignment; }
            set
            {
                this.GetItemStyleT1Normal().Alignment = value;
                this.GetItemStyleT1Selected().Alignment = value;
                this.UpdateControl();
            }
        }

        /// <summary>
        /// Returns True if the Text1Alignment property value needs to be persisted.
        /// </summary>
        protected virtual bool ShouldSerializeText1Alignment()
        {
            return (this.Text1Alignment != Alignment.Near);
        }
        /// <summary>
        /// Resets the Text1Alignment property to its default value.
        /// </summary>
        protected virtual void ResetText1Alignment()
        {
            this.Text1Alignment = Alignment.Near;
        }

        /// <summary>
        /// Text alignment
        /// </summary>
        public Alignment Text2Alignment
        {
            get { return GetItemStyleT2Normal().Alignment; }
            set
            {
                this.GetItemStyleT2Normal().Alignment = value;
                this.GetItemStyleT2Selected().Alignment = value;
                this.UpdateControl();
            }
        }

        /// <summary>
        /// Returns True if the Text2Alignment property value needs to be persisted.
        /// </summary>
        protected virtual bool ShouldSerializeText2Alignment()
        {
            return (this.Text2Alignment != Alignment.Near);
        }
        /// <summary>
        /// Resets the Text2Alignment property to its default value.
        /// </summary>
        protected virtual void ResetText2Alignment()
        {
            this.Text2Alignment = Alignment.Near;
        }

        /// <summary>
        /// Text alignment
        /// </summary>
        public Alignment RightImageAlignment
        {
            get { return GetItemStyleImageRightNormal().Alignment; }
            set
            {
                this.GetItemStyleImageRightNormal().Alignment = value;
                this.GetItemStyleImageRightSelected().Alignment = value;
                this.UpdateControl();
            }
        }

        /// <summary>
        /// Returns True if the RightImageAlignment property value needs to be persisted.
        /// </summary>
        protected virtual bool ShouldSerializeRightImageAlignment()
        {
            return (this.RightImageAlignment != Alignment.Far);
        }
        /// <summary>
        /// Resets the RightImageAlignment property to its default value.
        /// </summary>
        protected virtual void ResetRightImageAlignment()
        {
            this.RightImageAlignment = Alignment.Far;
        }
        /// <summary>
        /// Updates control according to changes in ItemStyles without waiting for Reset
        /// </summary>
        private void UpdateControl()
        {
            this.m_TouchList.UpdateControl();
        }
        #endregion

        /// <summary>
        /// Adds default row styles (!) to its collection to avoid communication directly with RowStyles property, hence forcing not to serialize the default hazzle.
        /// Not only user will not be required to add style by hand to get running default application, but also: ShowSerializer() will not catch up changes.
        /// </summary>
        private void AddDefaultStyles()
        {
            // RowStyles[0] must be the normal structure and RowStyles[1] the selected one.
            // Row.DefaultNormalRowStyle and Row.DefaultSelectedRowStyle in Initialize, and every
            // GetItemStyle accessor, depend on this order.
            this.m_NormalRowStructure = new RowStyle();
            
            // The scale factor is detected before any bounds are built, so later scaled sizes use
            // this control's AutoScaleDimensions.
            EvreRex.Common.HardwareParameters.ScaleFactor.DetectResolutionSize(base.AutoScaleDimensions );
            // The layout is built for a 36-pixel row. The left image takes x 4..36, both texts
            // take x 40..110, and the right image takes x 110..142. Text1 is the top half (y 0,
            // height 18) and Text2 is the bottom half (y 18, height 18).
            int h = 36;
            Rectangle alignedImageLeftBounds = new Rectangle(4, 0, 32, h);
            Rectangle text1Bounds = new Rectangle(40, 0, 70, h / 2);
            Rectangle text2Bounds = new Rectangle(40, h / 2, 70, h / 2);
            Rectangle alignedImageRightBounds = new Rectangle(110, 0, 32, h);
 
            #region " Left Image "
            // The ItemStyles order is fixed as left image, Text1, Text2, right image, at indexes 0
            // to 3. The cached accessors index by position, so inserting or reordering styles here
            // would break every design-time property.
            ItemStyleImage alignedImageLeft = new ItemStyleImage();
            alignedImageLeft.Alignment = Alignment.Near;
            alignedImageLeft.Bounds = alignedImageLeftBounds;
            alignedImageLeft.Anchor = AnchorStyles.Left;
            alignedImageLeft.Name = "Left Image";
            alignedImageLeft.DisplayMember = "LeftTag";
            this.m_NormalRowStructure.ItemStyles.Add(alignedImageLeft);
            #endregion

            #region " Text1 "
            ItemStyleText itemStyleText1 = new ItemStyleText();
            itemStyleText1.Alignment = Alignment.Near;
            itemStyleText1.Bounds = text1Bounds;
            itemStyleText1.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            itemStyleText1.Font = new Font("Tahoma", 8f, FontStyle.Regular);
            itemStyleText1.ForeColor = Color.DimGray;
            itemStyleText1.Name = "Text1";
            itemStyleText1.DisplayMember = "Text1";
            itemStyleText1.TextWrapEnabled = false;
            this.m_NormalRowStructure.ItemStyles.Add(itemStyleText1);
            #endregion

            #region " Text2 "
            ItemStyleText itemStyleT2 = new ItemStyleText();
            itemStyleT2.Alignment = Alignment.Near;
            itemStyleT2.Bounds = text2Bounds;
            itemStyleT2.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            itemStyleT2.Font = new Font("Tahoma", 8f, FontStyle.Regular);
            itemStyleT2.ForeColor = Color.DimGray;
            itemStyleT2.Name = "Text2";
            itemStyleT2.DisplayMember = "Text2";
            itemStyleT2.TextWrapEnabled = false;
            this.m_NormalRowStructure.ItemStyles.Add(itemStyleT2);
            #endregion

            #region " Right Image "
            ItemStyleImage alignedImageRight = new ItemStyleImage();
            alignedImageRight.Alignment = Alignment.Far;
            alignedImageRight.Bounds = alignedImageRightBounds;
            alignedImageRight.Anchor = AnchorStyles.Right;
            alignedImageRight.Name = "Right Image";
            alignedImageRight.DisplayMember = "RightTag";
            this.m_NormalRowStructure.ItemStyles.Add(alignedImageRight);
            #endregion
 
            this.m_NormalRowStructure.Name = " default ";
            this.m_NormalRowStructure.ScaledRowHeight = h;



            // clone the classical Normal structure
            this.m_SelectedRowStructure = new RowStyle(this.m_NormalRowStructure);

            // adjust the selected-type structure
            this.m_SelectedRowStructure.Name = "selected";
            this.m_SelectedRowStructure.ShowCursorInDesigner = true;
            this.m_SelectedRowStructure.ScaledRowHeight = h;


            this.m_TouchList.RowStyles.Add(this.m_NormalRowStructure);
            this.m_TouchList.RowStyles.Add(this.m_SelectedRowStructure);
        }

        

        /// <summary>
        /// Called when enter is pressed in item
        /// </summary>
        private void m_TouchList_EnterKeyPressed(object sender, EventArgs e)
        {
            // Enter on the list raises ItemEnteredEvent, which is separate from
            // SelectedItemPressed.
            this.OnItemEntered();
        }

        /// <summary>
        /// Called when selected index is changed
        /// </summary>
        private void m_TouchList_SelectedIndexChanged(object sender, SelectedIndexChangedEventArgs e)
        {
            // The child's event arguments are not passed on. Subscribers receive EventArgs.Empty
            // and must read SelectedIndex themselves.
            this.OnSelectedItemChanged();
        }

        /// <summary>
        /// Called when id is pressed
        /// </summary>
        private void m_TouchList_SelectedItemPressed(object sender, EventArgs e)
        {
            this.OnSelectedItemPressed();
        }
        /// <summary>
        /// called when parent is changed
        /// </summary>
        protected override void OnParentChanged(EventArgs e)
        {
            // Unsubscribing from the previous parent before subscribing to the new one keeps
            // GraphicsChanged from firing once for each parent the control has ever had.
            if (this.m_Parent != null && this.m_Parent is IControlBitmap)
            {
                (this.m_Parent as IControlBitmap).GraphicsChanged -= new GraphicsChangedEventHandler(OnParentBitmapChanged);
            }
            if (this.Parent is IControlBitmap)
            {
                (this.Parent as IControlBitmap).GraphicsChanged += new GraphicsChangedEventHandler(OnParentBitmapChanged);
            }
            // The parent is remembered so the next parent change can detach from it.
            this.m_Parent = this.Parent;
            base.OnParentChanged(e);
        }

        /// <summary>
        /// parent bitmap has changed
        /// </summary>
        private void OnParentBitmapChanged(object sender, EventArgs e)
        {
            // This control adds nothing to the parent's bitmap and passes the parent's change on
            // with the same event arguments.
            if (this.GraphicsChanged != null)
            {
                this.GraphicsChanged(this, e);
            }
        }

        /// <summary>
        /// Rendering
        /// </summary>
        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
        }
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            this.setSizeToChildControl();
        }

        private void setSizeToChildControl()
        {
            if (this.m_TouchList != null)
            {
                // The child's size is kept equal to this control's size as well as being docked to
                // fill it.
                this.m_TouchList.Size = this.Size;
            }
        }

        /// <summary>
        /// Check whether or not the device we are running on supports vibration
        /// </summary>
        /// <returns>boolean indicating support for vibration</returns>
        private bool IsVibrationSupported()
        {
            return (Environment.OSVersion.Platform != PlatformID.WinCE);
        }

        #region " Events changed data exchange "
        /// <summary>
        /// Only the SelectedIndex and SelectedItemIndex setters raise this. Selection changes that
        /// come from touch inside m_TouchList surface only through SelectedItemChanged.
        /// </summary>
        protected virtual void OnSelectedItemChanging(IndexEventArgs e)
        {
            if (this._SelectedItemChangingEvent != null)
            {
                this._SelectedItemChangingEvent(this, e);
            }
        }
        protected virtual void OnSelectedItemChanged()
        {
            if (this.SelectedItemChanged != null)
            {
                this.SelectedItemChanged(this, EventArgs.Empty);
            }
        } 
        #endregion

        #region " Selected Index and Item accessors "
        public int SelectedIndex
        {
            get { return this.m_TouchList.SelectedIndex; }
            set
            {
                // Assigning the current index does nothing and raises no events. Otherwise
                // SelectedItemChanging is raised with the old and new index first, and a handler
                // that sets Cancel leaves the selection unchanged.
                if (this.m_TouchList.SelectedIndex != value)
                {
                    IndexEventArgs e = new IndexEventArgs(this.m_TouchList.SelectedIndex, value);
                    this.OnSelectedItemChanging(e);
                    if (!e.Cancel)
                    {
                        // The new index is applied before scrolling it into view, and
                        // SelectedItemChanged is raised only after the list has moved.
                        this.m_TouchList.SelectedIndex = value;
                        this.m_TouchList.EnsureVisible(this.m_TouchList.SelectedIndex, false, SelectionType.ByDeveloper);
                        this.OnSelectedItemChanged();
                        this.m_TouchList.Invalidate();
                    }
                }
            }
        }
        /// <summary>
        /// This behaves exactly like SelectedIndex and shares the same changing and changed events.
        /// </summary>
        public int SelectedItemIndex
        {
            get { return this.m_TouchList.SelectedIndex; }
            set
            {
                if (this.m_TouchList.SelectedIndex != value)
                {
                    IndexEventArgs e = new IndexEventArgs(this.m_TouchList.SelectedIndex, value);
                    this.OnSelectedItemChanging(e);
                    if (!e.Cancel)
                    {
                        this.m_TouchList.SelectedIndex = value;
                        this.m_TouchList.EnsureVisible(this.m_TouchList.SelectedIndex, false, SelectionType.ByDeveloper);
                        this.OnSelectedItemChanged();
                        this.m_TouchList.Invalidate();
                    }
                }
            }
        }

        public object SelectedItem
        {
            get { return this.m_TouchList.SelectedItem; }
        }
        #endregion

        /// <summary>
        /// sets image source to style elements
        /// </summary>
        private void SetListToStyleElements()
        {
            // Only ItemStyleImage entries receive the list. Text styles are skipped, and both the
            // normal and selected structures are updated so a row looks the same when the cursor
            // moves onto it.
            foreach (ItemStyle item in this.m_NormalRowStructure.ItemStyles)
            {
                if (item is ItemStyleImage)
                {
                    (item as ItemStyleImage).ImageList = this.m_ImageList;
                }
            }
            foreach (ItemStyle item in this.m_SelectedRowStructure.ItemStyles)
            {
                if (item is ItemStyleImage)
                {
                    (item as ItemStyleImage).ImageList = this.m_ImageList;
                }
            }
        }

        #region " ISupportInitialize implementation "
        public void BeginInit()
        {
            this.m_TouchList.BeginInit();
        }

        /// <summary>
        /// Begin and end are passed straight to m_TouchList, so its deferred-initialisation state
        /// follows this control's.
        /// </summary>
        public void EndInit()
        {
            this.m_TouchList.EndInit();
        }
        #endregion

        /// <summary>
        /// gets my background in graphics
        /// </summary>
        public void GetMyBackground(System.Drawing.Graphics gfx, System.Drawing.Rectangle anArea)
        {
            if (this.Parent == null || this.Parent == null)
            {
                return;
            }
            // A parent that does not implement IControlBitmap leaves gfx untouched.
            if (this.Parent is IControlBitmap)
            {
                (this.Parent as IControlBitmap).GetMyBackground(gfx, new Rectangle(this.Bounds.X + anArea.X, this.Bounds.Y + anArea.Y, anArea.Width, anArea.Height));
            }
        }

        public event GraphicsChangedEventHandler GraphicsChanged;
    }
}
