/*
 * An owner-drawn, touch-scrolled list whose rows are built on demand from row styles and item
 * styles and filled from a bound list through a CurrencyManager, from GatheringItemEvent, or from
 * a GatheringManager. Rows holds only the rows loaded so far, while AllRowsCount gives the length
 * of the document; GetRow gathers a missing row when drawing, hit testing or selection reaches it.
 * Row heights come from the selected or normal style, and RecalculateDocumentHeight sums them into
 * DocumentDimensions, which with OffsetY drives painting, the scrollbar and the TouchHandler.
 * Painting puts rows over a cached background in a persistent off-screen bitmap and, when only
 * OffsetY moved, shifts its pixels and redraws just the uncovered strip. Binding waits for
 * EndInit, after which SelectedIndex and the manager's Position follow each other in both
 * directions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

using EvreRex.TouchList;
using EvreRex.Common.Drawing;
using EvreRex.Common;
using EvreRex.Common.Layout;
using EvreRex.Common.TouchInput;
using EvreRex.Common.Environment;

namespace EvreRex.TouchList
{
    #region delegates
    /// <summary>
    /// Raised through OnSelectedIndexChanged after the selection has moved, carrying the
    /// SelectionType that moved it.
    /// </summary>
    public delegate void SelectedIndexChangedEventHandler(object sender, SelectedIndexChangedEventArgs e);

    /// <summary>
    /// Raised before SelectedIndex changes; a handler that sets Cancel keeps the old index.
    /// </summary>
    public delegate void SelectedItemChangingHandler(object sender, IndexEventArgs e);

    /// <summary>
    /// Lets the host supply a RowItem for a row index and item style when no DataSource is set.
    /// </summary>
    public delegate void GatheringItemEventHandler(object sender, GatheringItemEventArgs e);

    public delegate void ItemClickedEventHandler(object sender, ItemClickedEventArgs args);

    public delegate void ScrollingEventHandler(object sender, ScrollingEventArgs args);

    public delegate void EditingBegunEventHandler(object sender, EditingBegunEventArgs args);
    #endregion

    /// <summary>
    /// ITouchable lets the TouchHandler move OffsetY and report gestures through TouchAction,
    /// IVerticallyScrollable feeds the VerticalIndicatorScrollBar, and ISupportInitialize holds
    /// data binding back until EndInit.
    /// </summary>
    public class TouchList : DoubleBufferingControl, ITouchable, IControlBitmap, IVerticallyScrollable, System.ComponentModel.ISupportInitialize
    {
        #region databinding
        #region fields
        /// <summary>
        /// Created once in InitDataBinding and kept, so BindDataSource can detach the same delegate
        /// from a manager before attaching it to the next one.
        /// </summary>
        private ListChangedEventHandler m_BindingHandler;
        /// <summary>
        /// An anonymous method can only be detached through a stored reference;
        /// DataManager_ListChanged also calls this delegate directly at its end.
        /// </summary>
        private EventHandler m_PositionChangedHandler;

        /// <summary>
        /// Changed through the DataSource setter or, without rebinding, through
        /// SetDataSourceWithoutRefresh.
        /// </summary>
        private object m_DataSource = null;
        /// <summary>
        /// Null until BindDataSource gets a manager from the BindingContext; most data paths read
        /// Count, Position and List from it.
        /// </summary>
        private CurrencyManager m_DataManager;
        private string m_DataMember = string.Empty;
        /// <summary>
        /// Starts as null, unlike the other member names; SelectedValue treats null and empty alike
        /// and then falls back to DisplayMember.
        /// </summary>
        private string m_ValueMember = null;
        private string m_DisplayMember = string.Empty;
        #endregion

        #region public methods and properties
        public object DataSource
        {
            get
            {
                // Returns the object as assigned, whether or not binding has happened yet.
                return m_DataSource;
            }
            set
            {
                // Reference comparison, so assigning the same list again neither rebinds nor
                // scrolls.
                if (m_DataSource != value)
                {
                    m_DataSource = value;
                    // Before EndInit the value is only stored; InitializeDataSource binds it once
                    // initialization completes, which lets the designer set DataSource before
                    // BindingContext and row styles exist.
                    if (isInitialized)
                    {
                        BindDataSource(true);
                        this.RecalculateDocumentHeight();
                        // A new source always starts at the top, and through the OffsetY setter
                        // this also schedules a repaint.
                        this.OffsetY = 0;
                    }
                }
            }
        }

        protected virtual bool ShouldSerializeDataSource()
        {
            // Designer serialization pattern: the value is written only when a source is set.
            return DataSource != null;
        }

        protected virtual void ResetDataSource()
        {
            this.DataSource = null;
        }

        public string DataMember
        {
            get
            {
                return m_DataMember;
            }
            set
            {
                // Unlike DataSource, this rebinds whether or not EndInit has run; BindDataSource
                // returns at once while DataSource or BindingContext is still null.
                if (m_DataMember != value)
                {
                    m_DataMember = value;
                    BindDataSource(true);
                    this.RecalculateDocumentHeight();
                }
            }
        }

        protected virtual bool ShouldSerializeDataMember()
        {
            // Serialized only when the member name is not empty.
            if (this.DataMember != null && this.DataMember.Length > 0 && this.DataMember != string.Empty)
            {
                return true;
            }
            return false;
        }

        protected virtual void ResetDataMember()
        {
            this.DataMember = string.Empty;
        }

        public string ValueMember
        {
            get
            {
                return m_ValueMember;
            }
            set
            {
                // Only stored; nothing is rebound or redrawn, since the value is read only when
                // SelectedValue is used.
                if (m_ValueMember != value)
                {
                    m_ValueMember = value;
                }
            }
        }

        protected virtual bool ShouldSerializeValueMember()
        {
            if (ValueMember != null && ValueMember != string.Empty)
            {
                return true;
            }
            return false;
        }

        public string DisplayMember
        {
            get
            {
                return m_DisplayMember;
            }
            set
            {
                // Only stored. Item styles carry their own DisplayMember for drawing; this one is
                // the fallback property name of SelectedValue.
                if (m_DisplayMember != value)
                {
                    m_DisplayMember = value;
                }
            }
        }

        protected virtual bool ShouldSerializeDisplayMember()
        {
            if (DisplayMember != null && DisplayMember.Length > 0)
            {
                return true;
            }
            return false;
        }
        #endregion

        #region protected methods and properties
        protected CurrencyManager DataManager
        {
            get
            {
                // Read-only to subclasses; the manager is replaced only inside BindDataSource.
                return m_DataManager;
            }
        }

        protected override void OnBindingContextChanged(EventArgs e)
        {
            // Only forwards to the base class; a new BindingContext is picked up by the next call
            // of BindDataSource.
            base.OnBindingContextChanged(e);
        }

        #endregion

        #region intenal EventHandler to changed data binding in DataSource

        internal void InitDataBinding()
        {
            // Must run before BindDataSource attaches the handlers, so InitializeDataSource calls
            // it ahead of the first binding.
            m_BindingHandler = new ListChangedEventHandler(DataManager_ListChanged);
            m_PositionChangedHandler = delegate(object sender, EventArgs e) {
                // SelectedIndex pushes itself back into Position through
                // CheckCorrectCurrentRowItemValue. This guard keeps the two updates from feeding
                // each other, because a second pass finds them equal. While the manager counts
                // rows that ListChanged has not brought in yet, DataManager_ListChanged follows
                // the position afterwards.
                if (this.SelectedIndex != this.DataManager.Position && this.DataManager.Count == this.AllRowsCount)
                {
                    // The setter calls CheckCorrectCurrentRowItemValue, which now finds Position
                    // equal to SelectedIndex and writes nothing back.
                    this.SelectedIndex = this.DataManager.Position;
                    // The change is reported here because the SelectedIndex setter raises only
                    // SelectedIndexChanging.
                    OnSelectedIndexChanged(SelectionType.ByDataBindingPositionChanged);
                    this.EnsureVisible(this.SelectedIndex, true, SelectionType.ByDataBindingPositionChanged);

                    // The newly selected row may use a selected style of another height, so the
                    // document height is summed again.
                    this.RecalculateDocumentHeight();
                }
            };
        }
        #endregion

        #region metody pro nastaveni dat. zdroje a otestovani zda je nastaven
        /// <summary>
        /// normálni nastavení DataSource, ale bez volání refreshe
        /// </summary>
        /// <param name="dataSource"></param>
        internal void SetDataSourceWithoutRefresh(object dataSource)
        {
            // Binds the list itself with no member, so the whole list becomes the row source.
            this.SetDataSourceWithoutRefresh(dataSource, string.Empty);
        }

        internal void SetDataSourceWithoutRefresh(object dataSource, string dataMember)
        {
            // The fields are written directly, bypassing the property setters with their
            // BindDataSource(true) and the OffsetY reset.
            if (DataMember != dataMember)
            {
                m_DataMember = dataMember;
            }
            if (DataSource != dataSource)
            {
                m_DataSource = dataSource;
            }

            // Binding without refresh fills the rows and SelectedIndex but does not call
            // ForceRefresh; callers repaint when they choose.
            BindDataSource(false);

            this.RecalculateDocumentHeight();
        }

        /// <summary>
        /// Adapted from System.Windows.Forms.BindCore()
        /// </summary>
        /// <param name="refresh">if TRUE refresh current widget</param>
        private void BindDataSource(bool refresh)
        {
            // Nothing to bind yet; a control not yet placed on a form may have no BindingContext,
            // and a later DataSource or DataMember assignment or EndInit tries again.
            if (DataSource == null || base.BindingContext == null)
                return;


            CurrencyManager _cmDataManager;
            try
            {
                // A non-empty DataMember is tried first; when the manager for that member is not a
                // CurrencyManager, the source itself is looked up instead.
                if (DataMember != null && DataMember.Length > 0
                   && base.BindingContext[DataSource, DataMember] is CurrencyManager)

                {
                    _cmDataManager = base.BindingContext[DataSource, DataMember] as CurrencyManager;
                }
                else
                {
                    _cmDataManager = base.BindingContext[DataSource] as CurrencyManager;
                }
            }
            catch (ArgumentException)
            {
                // A BindingContext lookup that throws ArgumentException, for example for a
                // DataMember naming no property, leaves the previous manager and rows untouched.
                return;
            }


            // The handlers move only when the manager really changes; binding the same manager
            // again just refills the rows.
            if (DataManager != _cmDataManager)
            {
                if (DataManager != null)
                {
                    // Detaching first keeps events from a previously bound list from reaching this
                    // control.
                    DataManager.ListChanged -= m_BindingHandler;
                    DataManager.PositionChanged -= m_PositionChangedHandler;

                    // Removal with a new delegate works because delegates compare equal by target
                    // and method.
                    DataManager.MetaDataChanged -=new EventHandler(currManager_MetaDataChanged);
                    DataManager.ItemChanged -= new System.Windows.Forms.ItemChangedEventHandler(currManager_ItemChanged);
                    DataManager.CurrentChanged -= new EventHandler(currManager_CurrentChanged);
                    DataManager.CurrentItemChanged -= new EventHandler(currManager_CurrentItemChanged);
                }

                // From here on every data path reads this manager.
                m_DataManager = _cmDataManager;

                if (DataManager != null)
                {
                    // ListChanged keeps rows and count in step with the list; PositionChanged
                    // moves the selection when the manager's position changes.
                    DataManager.ListChanged += m_BindingHandler;
                    DataManager.PositionChanged += m_PositionChangedHandler;

                    DataManager.MetaDataChanged += new EventHandler(currManager_MetaDataChanged);
                    DataManager.ItemChanged += new System.Windows.Forms.ItemChangedEventHandler(currManager_ItemChanged);
                    // CurrentChanged and CurrentItemChanged both lead to ReloadData, which drops
                    // the loaded rows so they are gathered again.
                    DataManager.CurrentChanged += new EventHandler(currManager_CurrentChanged);
                    DataManager.CurrentItemChanged += new EventHandler(currManager_CurrentItemChanged);

                }
                // inicializace RowStyles
                if (this.RowStyles.Count == 0)
                {
                    // Row styles are generated from the bound item properties only when the
                    // developer has defined none.
                    this.InitializeRowStyles();
                }
            }
            else
            {
                // inicializace RowStyles pokud jsou prázdní
                if (this.RowStyles.Count == 0)
                {
                    this.InitializeRowStyles();
                }
            }
            
            // Rows are refilled before EndCurrentEdit so the selection already follows the
            // manager's Position.
            this.FillControlFromDataSource(refresh);
 
            // Commits any pending edit of the manager's current item.
            DataManager.EndCurrentEdit();
        }

        void currManager_CurrentItemChanged(object sender, EventArgs e)
        {
            // Loaded rows are dropped but the count is kept, so the visible rows are gathered
            // fresh on the next paint.
            ReloadData();
        }

        void currManager_CurrentChanged(object sender, EventArgs e)
        {
            ReloadData();
        }

        void currManager_ItemChanged(object sender, System.Windows.Forms.ItemChangedEventArgs e)
        {
        }

        void currManager_MetaDataChanged(object sender, EventArgs e)
        {
        }

        private void FillControlFromDataSource(bool refresh)
        {
            // Clearing the loaded rows forces every row to be gathered again from the manager.
            this.Rows.Clear();
            // The AllRowsCount setter replaces Rows only when the count differs, and then sums the
            // document height again.
            AllRowsCount = DataManager.Count;

            if (refresh)
            {
                // With refresh false, as from SetDataSourceWithoutRefresh, nothing is repainted
                // here.
                this.ForceRefresh();
            }

            // Position is -1 for an empty list, which takes the setter's -1 branch; any other
            // value loads that row through GetRow.
            SelectedIndex = DataManager.Position;
        }


        private void InsertData(int insertionPosition)
        {
            // NewIndex may equal AllRowsCount, which appends after the last row; anything beyond
            // that is ignored.
            if (insertionPosition < 0 || insertionPosition > AllRowsCount) 
                return;

            // The count is raised before GatheringRow, because GatheringRow returns null for an
            // index at or past AllRowsCount.
            m_AllRowsCount = DataManager.Count;

            // A loaded row at the position moves down behind a new row, which GatheringRow fills
            // from the manager's list; rows past the loaded ones are added by GatheringRow. Null
            // means no row could be produced, as in design mode without ShowDataInDesigner.
            if (insertionPosition < this.Rows.Count)
            {
                this.Rows.Insert(insertionPosition, new Row());
            }
            // Example: with 3 rows loaded and an append at index 3, no row is inserted and
            // GatheringRow adds and fills row 3; an add at index 1 inserts a blank row there first
            // and fills it.
            Row row = this.GatheringRow(insertionPosition);
            if (row != null)
            {
                row.IsEmpty = false;

                m_AllRowsCount = DataManager.Count;

                this.ForceRefresh();
            }
       }

        private void RemoveData(int removePosition)
        {
            // Only loaded rows are touched; a row not yet loaded will read the changed values when
            // it is first gathered.
            if (removePosition < 0 || removePosition >= this.Rows.Count) return;

            // Empty items and IsEmpty make GetRow reload this row through LoadRow on its next
            // access, picking up the changed values.
            this.Rows[removePosition].Items.Clear();
            this.Rows[removePosition].IsEmpty = true;
            this.ForceRefresh();
        }

        private void DeleteData(int position)
        {
            if (position < 0 || position >= AllRowsCount) 
                return;

            // An open edit box would stay over whichever row moves under it.
            EndRowItemEditing();

            // The field is lowered directly; the AllRowsCount setter would replace Rows and
            // discard every loaded row.
            m_AllRowsCount -= 1;

            // A row that is not loaded yet has nothing to remove.
            if (position < this.Rows.Count)
            {
                this.Rows.RemoveAt(position);
            }

            // ForceRefresh sums the document height again without the deleted row.
            ForceRefresh();
        }

        private void GetPropertyItem(out RowItem item, int rowIndex, string propertyName)
        {
            // A fresh RowItem is returned even when the property is missing, so callers never see
            // null from this path.
            item = new RowItem();
            object listItem = DataManager.List[rowIndex];

            // Looked up case-sensitively among the manager's item properties; a missing name
            // yields Data null rather than an exception.
            PropertyDescriptor innerProp = DataManager.GetItemProperties().Find(propertyName, false);
            if (innerProp == null)
            {
                item.Data = null;
                return;
            }
            item.Data = innerProp.GetValue(listItem);
        }

        private void CheckCorrectCurrentRowItemValue()
        {
            // Without a manager there is no position to follow.
            if (DataManager != null)
            {
                // synchronizace position v listu s SelectedIndexem
                if (DataManager.Position != SelectedIndex)
                {
                    // Setting Position raises PositionChanged, whose handler then sees Position
                    // equal to SelectedIndex and stops the round trip.
                    DataManager.Position = SelectedIndex;
                }
            }
        }

        private void DataManager_ListChanged(object sender, ListChangedEventArgs e)
        {
            // Each kind of change updates only the affected rows where it can; ItemMoved shifts
            // several indices at once, so it reloads like Reset.
            switch (e.ListChangedType)
            {
                case ListChangedType.Reset:
                case ListChangedType.ItemMoved:
                    {
                        FillControlFromDataSource(true);
                        break;
                    }
                case ListChangedType.ItemAdded:
                    {
                        this.InsertData(e.NewIndex);
                        break;
                    }
                // An edited item is marked for reload rather than redrawn from its old cached
                // items.
                case ListChangedType.ItemChanged:
                    {
                        this.RemoveData(e.NewIndex);
                        break;
                    }
                case ListChangedType.ItemDeleted:
                    {
                        this.DeleteData(e.NewIndex);
                        break;
                    }
                // Any other change, such as a property descriptor change, refills the rows
                // completely.
                default:
                    {
                        FillControlFromDataSource(true);
                        break;
                    }
            }
            // Heights are summed again after every kind of list change; the view keeps no blank
            // strip below the last row, and the selection follows the manager's position, which
            // it may have moved without PositionChanged.
            RecalculateDocumentHeight();
            // DocumentDimensions never reports less than the view height, so the bound is zero or
            // more; example: document 500, view 300 and OffsetY 260 give OffsetY 200.
            if (OffsetY > DocumentDimensions.Height - ViewDimensions.Height)
                OffsetY = DocumentDimensions.Height - ViewDimensions.Height;
            // Runs the PositionChanged handler directly so the selection follows the manager after
            // structural changes.
            m_PositionChangedHandler(this, EventArgs.Empty);
        }

        #endregion
        #endregion

        #region fields
        /// <summary>
        /// Container created in InitializeComponent and disposed with the control.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private bool m_bIsDisposed;

        /// <summary>
        /// Third row source, used only when DataSource is null and GatheringItemEvent has no
        /// subscribers.
        /// </summary>
        public IGatheringItem GatheringManager;

        /// <summary>
        /// Shared by all instances; drawn stretched when an instance has no BackgroundImage and
        /// UseGradientBackground is off, and never disposed by an instance.
        /// </summary>
        public static Bitmap StaticBackgroundImage;
        public static bool UseManagedGradient = false;

        /// <summary>
        /// Created in the constructor and owned by this list; the list passes itself to it.
        /// </summary>
        private RowStyles m_RowStyles;
        /// <summary>
        /// Replaced by InitializeRowStyles when it generates the two default styles from the bound
        /// item properties.
        /// </summary>
        private RowStyle rowStyleNormal = new RowStyle();
        private RowStyle rowStyleSelected = new RowStyle();

        /// <summary>
        /// Height of one generated item; a generated row stacks one item per bound property.
        /// </summary>
        private const int DEFAULT_HEIGHT_PER_ITEM = 20;
        /// <summary>
        /// Space above the first and below the last generated item of a row.
        /// </summary>
        private const int DEFAULT_ROW_MARGIN = 2;
        private const int LEFT_MARGIN = 2;
        /// <summary>
        /// Unscaled width; the ScrollBarWidth getter multiplies it by the hardware scale factor.
        /// </summary>
        private const int DEFAULT_SCROLL_BAR_WIDTH = 5;
        private static readonly Color COLOR_ITEMSTYLESCROLLBARTRACKLINE = Color.Silver;

        private Color m_colorItemStyleScrollBarTrackLine;
        /// <summary>
        /// Strip uncovered by the last change of OffsetY; Draw computes it and the optimized path
        /// repaints only this strip.
        /// </summary>
        private Rectangle m_ScrollInvalidArea;
        /// <summary>
        /// OffsetY as of the end of the last Draw; the difference to the current OffsetY is the
        /// scroll distance.
        /// </summary>
        private int m_iLastOffsetY;
        /// <summary>
        /// True only between an OffsetY change and the next optimized Draw; any other invalidation
        /// clears it so the whole area is painted.
        /// </summary>
        private bool lastOptimizedScrollDrawingUsed;
        private bool showDataInDesigner;
        /// <summary>
        /// False until InitializeDataSource runs; BeginInit clears it so the next EndInit
        /// initializes again.
        /// </summary>
        private bool isInitialized;

        /// <summary>
        /// Subclasses can set this to false to paint every frame completely.
        /// </summary>
        protected bool OptimizedScrolling = true;

        /// <summary>
        /// Width before the last resize; OnResize shifts anchored item styles by the difference,
        /// and both sizes zero mean the first resize.
        /// </summary>
        internal int m_PrevWidth;
        internal int m_PrevHeight;
        /// <summary>
        /// Created in InitializeDataSource only outside design mode, so the mouse handlers and item
        /// scrolling check for null.
        /// </summary>
        internal TouchHandler m_TouchTool;

        private Bitmap m_BackgroundImage;
        /// <summary>
        /// Background image stretched to the control size, built on first use and dropped on resize
        /// or when BackgroundImage changes.
        /// </summary>
        private Bitmap m_BackgroundCacheImage;
        /// <summary>
        /// Persistent composition of background and rows, kept between draws so a scroll repaints
        /// only the uncovered strip; dropped on resize because its size is tied to the control.
        /// </summary>
        private Bitmap m_BmpOffScreenExpected;
        private Graphics m_GfxOffScreen;
        private Font m_Font = new Font(FontFamily.GenericSansSerif, 8f, FontStyle.Bold);
        /// <summary>
        /// Unscaled radius; the CursorRadius getter scales it by the height factor.
        /// </summary>
        private float fCursorRadius;

        private int iScrollBarWidth = DEFAULT_SCROLL_BAR_WIDTH;
        private int m_iSelectedIndex;
        /// <summary>
        /// Where the item style handled by ScrollableItemHandler was last drawn; its inner
        /// scrollbar is drawn there.
        /// </summary>
        private Point m_ScrollableItemLocation = Point.Empty;
        private VerticalIndicatorScrollBar vScrollBar;
        /// <summary>
        /// Added to row positions in both drawing and hit testing, so the two stay consistent.
        /// </summary>
        private int m_iRowsTopOffset;
        /// <summary>
        /// Index of the first row visible at OffsetY, found by DrawRowsInArea and used by
        /// GetRowIndexAt to start hit testing.
        /// </summary>
        private int indexOfLastOffsetVertical;
        /// <summary>
        /// Pixels of that first row hidden above the top of the view.
        /// </summary>
        private int m_iFirstRowOffset;
        private Rows m_Rows;
        /// <summary>
        /// Number of rows in the document, which may exceed Rows.Count while rows are still
        /// unloaded; code that must keep loaded rows writes this field directly.
        /// </summary>
        internal int m_AllRowsCount;

        /// <summary>
        /// Drives key repeat while Up or Down is held.
        /// </summary>
        private Timer m_Timer;
        /// <summary>
        /// Created on the first keyboard selection and stopped after one tick, which fades the
        /// scrollbar out again.
        /// </summary>
        private Timer m_TimerHideScrollBar;
        /// <summary>
        /// Set on the first Up or Down key press; further key downs are swallowed until key up,
        /// since the timer does the repeating.
        /// </summary>
        private bool m_bKeyRepeating;
        private KeyScrollDirection m_KeyScrollDirection = KeyScrollDirection.None;

        private DrawingHelper m_DrawingHelper;
        /// <summary>
        /// Cache of the top row index when scrolled to the end; -1 means it must be computed again.
        /// </summary>
        private int indexMaxTopRow = -1;
        /// <summary>
        /// Pixels of that top row hidden when scrolled to the end.
        /// </summary>
        private int m_iOffsetYMaxTopRow;

        private Bitmap m_BmpCursorGradientBackground;
        /// <summary>
        /// The cursor bitmap is cleared to this color and drawn with it as color key, so the
        /// corners outside the rounded rectangle stay transparent.
        /// </summary>
        private Color m_CursorTransparentColor = Color.Magenta;
        private ImageAttributes m_CursorImageAttributes;
        /// <summary>
        /// Row index under the first touch, -1 for none; DrawRowsInArea draws a cursor there when
        /// ShowCursorOnFirstTouch is on.
        /// </summary>
        private int m_iFirstTouchRowIndex = -1;

        /// <summary>
        /// Created on the first press of a scrollable item style and reused for later ones.
        /// </summary>
        private ScrollableItemHandler m_ScrollableItemHandler;
        /// <summary>
        /// Item style under the current press, set on Down and cleared on Up or DragStarted;
        /// DrawItem draws it pressed.
        /// </summary>
        private ItemStyle m_PressedItemStyle;
        private int m_iPressedRowIndex = -1;

        /// <summary>
        /// Raw document size; the DocumentDimensions getter substitutes the view size while this is
        /// shorter.
        /// </summary>
        private Size m_DocumentDimensions;
        private int m_iOffsetX;
        private int m_iOffsetY;

        private enum KeyScrollDirection
        {
            /// <summary>
            /// Stored while no arrow key repeats.
            /// </summary>
            None = -1,
            Up = 0,
            Down = 1
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            // The base class is disposed first; the resources below are released only on explicit
            // disposal, while a finalizer call just marks the control disposed.
            base.Dispose(disposing);

            if (!m_bIsDisposed)
            {
                if (disposing)
                {
                    if (m_TouchTool != null)
                    {
                        m_TouchTool.Dispose();
                        m_TouchTool = null;
                    }

                    if (components != null)
                    {
                        components.Dispose();
                        components = null;
                    }

                    if (m_DrawingHelper != null)
                    {
                        m_DrawingHelper.Dispose();
                        m_DrawingHelper = null;
                    }
                    if (m_Font != null)
                    {
                        m_Font.Dispose();
                        m_Font = null;
                    }

                    if (m_BackgroundImage != null)
                    {
                        m_BackgroundImage.Dispose();
                        m_BackgroundImage = null;
                    }
                    if (m_BackgroundCacheImage != null)
                    {
                        m_BackgroundCacheImage.Dispose();
                        m_BackgroundCacheImage = null;
                    }
                    if (m_BmpCursorGradientBackground != null)
                    {
                        m_BmpCursorGradientBackground.Dispose();
                        m_BmpCursorGradientBackground = null;
                    }
                    if (vScrollBar != null)
                    {
                        vScrollBar.Dispose();
                        vScrollBar = null;
                    }
                    if (m_ScrollableItemHandler != null)
                    {
                        m_ScrollableItemHandler.Dispose();
                        m_ScrollableItemHandler = null;
                    }
                    if (m_Timer != null)
                    {
                        // Tick is detached before disposing so the handler holds no reference into
                        // the disposed timer.
                        m_Timer.Tick -= new EventHandler(m_Timer_Tick);
                        m_Timer.Dispose();
                        m_Timer = null;
                    }
                    if (m_TimerHideScrollBar != null)
                    {
                        m_TimerHideScrollBar.Tick -= new EventHandler(m_TimerHideScrollBar_Tick);
                        m_TimerHideScrollBar.Dispose();
                        m_TimerHideScrollBar = null;
                    }
                    if (m_GfxOffScreen != null)
                    {
                        m_GfxOffScreen.Dispose();
                        m_GfxOffScreen = null;
                    }
                    if (m_BmpOffScreenExpected != null)
                    {
                        m_BmpOffScreenExpected.Dispose();
                        m_BmpOffScreenExpected = null;
                    }

                    m_bIsDisposed = true;
                }
            }

            m_bIsDisposed = true;
        }

        /// <summary>
        /// Dpi scaling is set here because the constructor reads CurrentAutoScaleDimensions right
        /// afterwards to detect the scale factor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        }

        #region EventHandlers
        #region SelectedIndexChanging
        /// <summary>
        /// Udalost vznika pred zmenou SelectedIndex, zmenu lze zrusit nastavenim IndexEventArgs.Cancel na TRUE
        /// </summary>
        public event SelectedItemChangingHandler SelectedIndexChanging;

        /// <summary>
        /// Metoda hlasi zmenu SelectedIndexChanging ostatnim komponentam. Assembli uzivatele
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnSelectedIndexChanging(IndexEventArgs e)
        {
            // The args come from the SelectedIndex setter, which reads Cancel after this returns.
            if (SelectedIndexChanging != null)
                SelectedIndexChanging(this, e);
        }
        #endregion

        #region SelectedIndexChanged
        /// <summary>
        /// Udalost vznika pri zmene SelectedIndex
        /// </summary>
        public event SelectedIndexChangedEventHandler SelectedIndexChanged;

        /// <summary>
        /// Metoda hlasi zmenu SelectedIndex ostatnim komponentam. Assembli uzivatele
        /// </summary>
        /// <param name="selType"></param>
        private void OnSelectedIndexChanged(SelectionType selType)
        {
            // The SelectedIndex setter never raises this; callers raise it after assigning, as the
            // mouse click, keyboard selection, SelectedItem setter and position handler do, while
            // the key-repeat timer and the SelectedValue setter do not.
            if (SelectedIndexChanged != null)
            {
                SelectedIndexChanged(this, new SelectedIndexChangedEventArgs(selType));
            }
        }


        #endregion

        #region Gathering data
        /// <summary>
        /// Udalost vznika pri pozadavku na nacteni dat pro urcitoy RowStyle a ItemStyle
        /// </summary>
        public event GatheringItemEventHandler GatheringItemEvent;

        private void OnGatheringItem(GatheringItemEventArgs args)
        {
            // A handler must set args.Item; GatheringRow treats a null item as an error and
            // throws.
            if (GatheringItemEvent != null)
                GatheringItemEvent(this, args);
        }
        #endregion

        #region SelectedItemPressed
        /// <summary>
        /// Udalost vznika pri stisku SelectedRow
        /// </summary>
        public event EventHandler SelectedItemPressed;

        protected virtual void OnSelectedItemPressed()
        {
            // Raised when a click lands on the row that is already selected, instead of selecting
            // it again.
            if (SelectedItemPressed != null)
                SelectedItemPressed(this, EventArgs.Empty);
        }
        #endregion

        #region ItemClicked
        /// <summary>
        /// Událost je vyvolána pri stisku itemStyle ve kterem dojde k release tohoto itemu, pokud v tomto itemu dojde napr. ke scrollovani nebude vyvolána
        /// </summary>
        public event ItemClickedEventHandler ItemClicked;

        protected virtual void OnItemClicked(ItemClickedEventArgs args)
        {
            // Raised on Up when press and release hit the same item style in the same row, before
            // the style's own OnClick.
            if (ItemClicked != null)
                ItemClicked(this, args);
        }
        #endregion

        #region Scrolling
        /// <summary>
        /// Událost je vyvolána pri tahu v touchList
        /// </summary>
        public event ScrollingEventHandler Scrolling;

        protected virtual void OnScrolling(ScrollingEventArgs args)
        {
            // Raised at DragStarted and on each Dragging report with the offsets at that moment.
            if (Scrolling != null)
                Scrolling(this, args);
        }
        #endregion

        #region EditingBegun
        /// <summary>
        /// Událost je vyvolána pred pridanim editovacího controlu do TouchListu
        /// </summary>
        public event EditingBegunEventHandler EditingBegun;

        protected virtual void OnEditingBegun(EditingBegunEventArgs args)
        {
            // Raised before the edit control is added to Controls and shown, so handlers can still
            // set it up.
            if (EditingBegun != null)
                EditingBegun(this, args);
        }
        #endregion

        #region last touch information
        /// <summary>
        /// Row item being edited; AutoEditableItemStyle_EditingFinished writes the accepted value
        /// into it.
        /// </summary>
        private RowItem m_liActiveRowItem;

        private RowItem ActiveRowItem
        {
            get
            {
                return this.m_liActiveRowItem;
            }
            set
            {
                this.m_liActiveRowItem = value;
            }
        }


        /// <summary>
        /// Item style whose edit control is open; null means no edit is open, and EndRowItemEditing
        /// returns at once.
        /// </summary>
        private ItemStyle m_itemStyleValidOnLastPressed;

        private ItemStyle ItemStyleValidOnLastPressed
        {
            get
            {
                return this.m_itemStyleValidOnLastPressed;
            }
            set
            {
                this.m_itemStyleValidOnLastPressed = value;
            }
        }
        #endregion
        #endregion

        #region Properties

        #region border
        private Color m_BorderColor = Color.Black;
        /// <summary>
        /// Gets or sets the border color.
        /// </summary>
        /// <value>The color of the border.</value>
        public Color BorderColor
        {
            get
            {
                return m_BorderColor;
            }
            set
            {
                m_BorderColor = value;

                // Border drawing happens in DrawForeground, so a foreground redraw is enough.
                InvalidateNotOptimized();
            }
        }

        protected virtual bool ShouldSerializeBorderColor()
        {
            return (BorderColor != Color.Black);
        }

        protected virtual void ResetBorderColor()
        {
            this.BorderColor = Color.Black;
        }


        /// <summary>
        /// GetDrawingArea insets the rows by the integer part of this on each side; 2.7 insets by 2
        /// pixels.
        /// </summary>
        private float m_fBorderWidth = 0.0f;

        public float BorderWidth
        {
            get
            {
                return m_fBorderWidth;
            }
            set
            {
                m_fBorderWidth = value;
                InvalidateNotOptimized();
            }
        }

        protected virtual bool ShouldSerializeBorderWidth()
        {
            return (this.BorderWidth != 0);
        }

        protected virtual void ResetBorderWidth()
        {
            this.BorderWidth = 0f;
        }


        private bool m_bBorderVisible = false;
        /// <summary>
        /// Gets or sets a value indicating whether [show border].
        /// </summary>
        public bool BorderVisible
        {
            get
            {
                return this.m_bBorderVisible;
            }
            set
            {
                m_bBorderVisible = value;
                InvalidateNotOptimized();
            }
        }

        protected virtual bool ShouldSerializeBorderVisible()
        {
            return (this.BorderVisible != false);
        }

        protected virtual void ResetBorderVisible()
        {
            this.BorderVisible = false;
        }
        #endregion

        #region TouchConfig
        private TouchHandlerConfiguration m_TouchHandlerConfiguration = new TouchHandlerConfiguration();
        /// <summary>
        /// You can set TouchHandlerConfiguration
        /// </summary>
        public TouchHandlerConfiguration TouchConfig
        {
            get
            {
                // Read only in InitializeDataSource; changes after EndInit do not reach the
                // TouchHandler already built.
                return m_TouchHandlerConfiguration;
            }
            set
            {
                m_TouchHandlerConfiguration = value;
            }
        }
        #endregion

        #region SelectedValue
        /// <summary>
        /// Returns the value of the member property, or displayMemeber if valuemeber is not set, of the selected item.
        /// If datasource is not set returns selectedItem
        /// </summary>
        /// <returns></returns>
        public object SelectedValue
        {
            get
            {
                // With no selection there is nothing to read.
                if (SelectedIndex == -1)
                {
                    return null;
                }

                PropertyDescriptor prop;

                object item = SelectedItem;
                // ValueMember wins when set; example: ValueMember empty and DisplayMember "Name"
                // reads the selected item's Name property.
                string prop_name = (ValueMember != null && ValueMember != string.Empty) ? ValueMember : DisplayMember;

                // Bound lists use the manager's item properties; otherwise the item's own
                // properties are searched, in both cases ignoring case.
                if (DataManager != null)
                    prop = DataManager.GetItemProperties().Find(prop_name, true);
                else
                    prop = TypeDescriptor.GetProperties(item).Find(prop_name, true);

                if (prop != null)
                    return prop.GetValue(item);

                // Without a matching property the selected item itself is the value.
                return SelectedItem;
            }
            set
            {
                // Only a bound list with a ValueMember can be searched; otherwise the assignment
                // does nothing.
                if (DataManager != null && ValueMember != null && ValueMember != string.Empty)
                {
                    PropertyDescriptor _pd = DataManager.GetItemProperties().Find(ValueMember, true);

                    // Linear search that selects the first row whose value equals the given one;
                    // no match leaves the selection, and SelectedIndexChanged is not raised here.
                    for (int i = 0; i < DataManager.List.Count; i++)
                    {
                        object _value = _pd.GetValue(DataManager.List[i]);
                        if (value.Equals(_value))
                        {
                            this.SelectedIndex = i;
                            return;
                        }
                    }
                }
            }
        }
        #endregion

        #region SelectedItem
        public object SelectedItem
        {
            get
            {
                if (SelectedIndex == -1)
                {
                    return null;
                }

                // The manager's current item is returned; Position follows SelectedIndex through
                // CheckCorrectCurrentRowItemValue.
                if (DataManager != null)
                {
                    if (DataManager.Position < 0)
                    {
                        return null;
                    }
                    return DataManager.Current;
                }
                else if (DataSource == null)
                {
                    // Without a data source the value is the Data of the first item style of the
                    // row's selected style, if the row has that item.
                    RowStyle _rowStyle = RowStyles[Rows[SelectedIndex].SelectedRowStyle];
                    if (this.Rows[SelectedIndex].Items.ContainsKey(_rowStyle.ItemStyles[0].Name))
                        return Rows[SelectedIndex].Items[_rowStyle.ItemStyles[0].Name].Data;
                    else
                        return null;
                }
                else
                    return null;
            }
            set
            {
                if (DataSource != null && DataManager != null)
                {
                    // IndexOf gives -1 for an object not in the list, which clears the selection
                    // through the -1 branch.
                    this.SelectedIndex = DataManager.List.IndexOf(value);
                    // Raised even when a SelectedIndexChanging handler cancelled the change.
                    OnSelectedIndexChanged(SelectionType.ByDeveloper);
                }
            }
        }
        #endregion

        #region SeparatorWidth
        private float m_fSeparatorWidth = 1f;
        public float SeparatorWidth
        {
            get
            {
                return m_fSeparatorWidth;
            }
            set
            {
                if (m_fSeparatorWidth != value)
                {
                    m_fSeparatorWidth = value;
                }
                // Redrawn on every assignment, even when the width is unchanged.
                InvalidateNotOptimized();
            }
        }

        protected bool ShouldSerializeSeparatorWidth()
        {
            return (this.SeparatorWidth != 1f);
        }

        protected virtual void ResetSeparatorWidth()
        {
            this.SeparatorWidth = 1f;
        }

        #endregion

        #region Background
        #region UseGradientBackground
        private bool m_bUseGradientBackground = true;
        public bool UseGradientBackground
        {
            get
            {
                return m_bUseGradientBackground;
            }
            set
            {
                m_bUseGradientBackground = value;
                InvalidateBackground();
            }
        }

        protected bool ShouldSerializeUseGradientBackground()
        {
            // Serialized only when off, since on is the default.
            return (this.UseGradientBackground == false);
        }
        #endregion

        #region BackgroundFillDirection
        private GradientFill.FillDirection backgroundFillDirection;
        public GradientFill.FillDirection BackgroundFillDirection
        {
            get
            {
                return backgroundFillDirection;
            }
            set
            {
                backgroundFillDirection = value;
                InvalidateBackground();
            }
        }

        protected bool ShouldSerializeBackgroundFillDirection()
        {
            // Serialized only when different from the enum's default value.
            return (this.BackgroundFillDirection != default(GradientFill.FillDirection));
        }

        protected virtual void ResetBackgroundFillDirection()
        {
            this.BackgroundFillDirection = default(GradientFill.FillDirection);
        }

        #endregion

        #region BackgroundStartColor

        private Color m_BackColorStart = Color.White;
        public Color BackgroundStartColor
        {
            get
            {
                return m_BackColorStart;
            }
            set
            {
                m_BackColorStart = value;
                InvalidateBackground();
            }
        }
        #endregion

        #region BackgroundEndColor
        public Color BackgroundEndColor
        {
            get
            {
                return m_BackColorEnd;
            }
            set
            {
                m_BackColorEnd = value;
                InvalidateBackground();
            }
        }
        /// <summary>
        /// Declared after its property; field initializers run before the constructor, so the order
        /// makes no difference.
        /// </summary>
        private Color m_BackColorEnd = Color.LightBlue;
        #endregion
        #endregion

        #region CursorGradientBackground
        private InkColor cursorGradientBackground;
        public InkColor CursorGradientBackground
        {
            get { return cursorGradientBackground; }
            set
            {
                // Equal colors keep the current InkColor object, and the one passed in is not
                // adopted.
                if (
                    cursorGradientBackground.Color1.Equals(value.Color1) &&
                    cursorGradientBackground.Color2.Equals(value.Color2) &&
                    cursorGradientBackground.Color3.Equals(value.Color3) &&
                    cursorGradientBackground.Color4.Equals(value.Color4)
                    )
                    return;

                // detacheni eventu
                this.cursorGradientBackground.PropertyChanged -= new PropertyChangedEventHandler(cursorGradientBackground_PropertyChanged);
                cursorGradientBackground = value;
                // atachovani eventu
                this.cursorGradientBackground.PropertyChanged += new PropertyChangedEventHandler(cursorGradientBackground_PropertyChanged);

                InvalidateBackground();
            }
        }

        protected virtual bool ShouldSerializeCursorGradientBackground()
        {
            if (CursorGradientBackground != null)
            {
                // Not serialized while all four colors equal the defaults set in
                // InitializeFromConstructor.
                if ((CursorGradientBackground.Color1 == Color.FromArgb(177, 216, 233)) &&
                    (CursorGradientBackground.Color2 == Color.FromArgb(57, 99, 175)) &&
                    (CursorGradientBackground.Color3 == Color.FromArgb(0, 64, 128)) &&
                    (CursorGradientBackground.Color4 == Color.FromArgb(57, 99, 175)))
                { 
                    return false;
                }
            }

            return true;
        }

        #endregion

        #region UseGradientCursor
        private bool m_bUseGradientCursor = true;
        public bool UseGradientCursor
        {
            get { return m_bUseGradientCursor; }
            // The cursor is part of the foreground, so only the foreground is redrawn.
            set { m_bUseGradientCursor = value; InvalidateNotOptimized(); }
        }
        protected bool ShouldSerializeUseGradientCursor()
        {
            return (this.UseGradientCursor == false);
        }
        #endregion

        #region CursorRadius
        public int CursorRadius
        {
            get
            {
                // Example: a stored radius of 6 with a height scale factor of 1.5 reads back as 9.
                return ((int)(fCursorRadius * HardwareParameters.ScaleFactor.ScaleDimensions.Height));
            }
            set
            {
                // The float field is compared with the new unscaled value.
                if (fCursorRadius != value)
                {
                    fCursorRadius = value;

                    // The radius is baked into the cached cursor bitmap, so that bitmap must be
                    // rebuilt.
                    Clear_BmpCursorGradientBackground();
                    InvalidateNotOptimized();
                }
            }
        }
        protected bool ShouldSerializeCursorRadius()
        {
            // Compares the scaled value read back by the getter.
            return (this.CursorRadius != 0);
        }


        #endregion

        #region BackColor
        public override Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            set
            {
                if (base.BackColor != value)
                {
                    base.BackColor = value;
                    // A solid BackColor is part of the background layer, so the background is
                    // redrawn as well.
                    InvalidateBackground();
                }
            }
        }
        #endregion

        #region NoDataText
        private string m_strNoDataText = "No Data";
        public string NoDataText
        {
            // Drawn centered at the top of the drawing area while there are no rows at all.
            get { return m_strNoDataText; }
            set { m_strNoDataText = value; }
        }

        protected bool ShouldSerializeNoDataText()
        {
            return (this.NoDataText != "No Data");
        }

        #endregion

        #region ContextMenu
        private ContextMenu m_ContextMenu;
        public override System.Windows.Forms.ContextMenu ContextMenu
        {
            // Kept in a field of its own instead of being passed to the base ContextMenu property.
            get { return m_ContextMenu; }
            set { m_ContextMenu = value; }
        }
        #endregion

        #region ScrollbarAnimation
        private ScrollbarAnimationType m_ScrollBarAnimation = ScrollbarAnimationType.VisibleDuringScrolling;
        public ScrollbarAnimationType ScrollbarAnimation
        {
            get
            {
                return m_ScrollBarAnimation;
            }
            set
            {

                // The opacity is applied at once so the new mode shows without waiting for a
                // scroll.
                if (m_ScrollBarAnimation != value)
                {
                    m_ScrollBarAnimation = value;
                    if (vScrollBar != null)
                    {
                        // AlwaysVisible shows the bar at full opacity; VisibleDuringScrolling
                        // hides it until the next drag or keyboard step fades it in.
                        if (value == ScrollbarAnimationType.AlwaysVisible)
                        {
                            vScrollBar.Opacity = m_byScrollBarMaxOpacity;
                        }
                        else if (value == ScrollbarAnimationType.VisibleDuringScrolling)
                        {
                            vScrollBar.Opacity = 0;
                        }
                    }

                    InvalidateNotOptimized();
                }
            }
        }

        protected virtual bool ShouldSerializeScrollbarAnimation()
        {
            return (this.ScrollbarAnimation != ScrollbarAnimationType.VisibleDuringScrolling);
        }

        protected virtual void ResetScrollbarAnimation()
        {
            this.ScrollbarAnimation = ScrollbarAnimationType.VisibleDuringScrolling;
        }

        private byte m_byScrollBarMaxOpacity = 255;
        /// <summary>
        /// Maximalni viditelnost ScrollBaru
        /// </summary>
        public byte ScrollBarMaxOpacity
        {
            get
            {
                return m_byScrollBarMaxOpacity;

            }
            set
            {
                // Passed to the main scrollbar; the item scroller copies this value only when it
                // is created.
                if (value != m_byScrollBarMaxOpacity)
                {
                    m_byScrollBarMaxOpacity = value;
                    if (vScrollBar != null)
                        vScrollBar.MaxOpacity = m_byScrollBarMaxOpacity;
                }
            }
        }

        protected virtual bool ShouldSerializeScrollBarMaxOpacity()
        {
            return (ScrollBarMaxOpacity != 255);
        }

        protected virtual void ResetScrollBarMaxOpacity()
        {
            ScrollBarMaxOpacity = 255;
        }

        /// <summary>
        /// zda je ScrollBar stale viditelny a dokument se nevejde do vertikalniho rozmeru zobrazeni
        /// </summary>
        /// <returns></returns>
        bool IsScrollBarShownPermanently()
        {
            // Only a permanent bar that is actually needed reserves its strip; cursor, separators
            // and the optimized pixel shift then stop short of it.
            if (ScrollbarAnimation == ScrollbarAnimationType.AlwaysVisible)
            {
                return DocumentDimensions.Height > ViewDimensions.Height;
            }
            return false;
        }
        #endregion

        #region SeparatorVisibility
        private SeparatorVisibilityOption separatorVisibility = SeparatorVisibilityOption.NotVisibleAroundSelectedRow;
        public SeparatorVisibilityOption SeparatorVisibility
        {
            get
            {
                return separatorVisibility;
            }
            set
            {
                // Each option decides where DrawRowsInArea draws row separators.
                if (separatorVisibility != value)
                {
                    separatorVisibility = value;
                    InvalidateNotOptimized();
                }
            }
        }

        protected virtual bool ShouldSerializeSeparatorVisibility()
        {
            return (this.SeparatorVisibility != SeparatorVisibilityOption.NotVisibleAroundSelectedRow);
        }

        protected virtual void ResetSeparatorVisibility()
        {
            this.SeparatorVisibility = SeparatorVisibilityOption.NotVisibleAroundSelectedRow;
        }

        #endregion

        #region SeparatorEnabled
        private bool m_bSeparatorEnabled = true;

        public bool SeparatorEnabled
        {
            get
            {
                return m_bSeparatorEnabled;
            }
            set
            {
                m_bSeparatorEnabled = value;
                InvalidateNotOptimized();
            }
        }

        protected virtual bool ShouldSerializeSeparatorEnabled()
        {
            // Serialized only when separators are switched off.
            return (!SeparatorEnabled);
        }

        protected virtual void ResetSeparatorEnabled()
        {
            SeparatorEnabled = true;
        }
        #endregion

        #region SeparatorColor
        private Color m_SeparatorColor = System.Drawing.Color.LightGray;

        public Color SeparatorColor
        {
            get
            {
                return m_SeparatorColor;
            }
            set
            {
                m_SeparatorColor = value;
                InvalidateNotOptimized();
            }
        }

        protected virtual bool ShouldSerializeSeparatorColor()
        {
            return (this.SeparatorColor != System.Drawing.Color.LightGray);
        }

        protected virtual void ResetSeparatorColor()
        {
            this.SeparatorColor = System.Drawing.Color.LightGray;
        }
        #endregion

        #region ShowCursorOnFirstTouch
        private bool m_bShowCursorOnFirstTouch = false;

        public bool ShowCursorOnFirstTouch
        {
            get
            {
                return m_bShowCursorOnFirstTouch;
            }
            set
            {
                // Decides whether DrawRowsInArea draws a cursor on the first-touch row.
                if (ShowCursorOnFirstTouch != value)
                {
                    m_bShowCursorOnFirstTouch = value;
                    InvalidateNotOptimized();
                }
            }
        }
        #endregion

        #region BackgroundImage
        public Bitmap BackgroundImage
        {
            get
            {
                return m_BackgroundImage;
            }
            set
            {
                // The control disposes this bitmap in Dispose, so the caller should not dispose it
                // while the control uses it.
                m_BackgroundImage = value;
                // The cache holds the old image stretched, so it is discarded and rebuilt from the
                // new image.
                if (m_BackgroundCacheImage != null)
                {
                    m_BackgroundCacheImage.Dispose();
                    m_BackgroundCacheImage = null;
                }
                InvalidateBackground();
            }
        }

        protected virtual bool ShouldSerializeBackgroundImage()
        {
            return (this.BackgroundImage != null);
        }

        protected virtual void ResetBackgroundImage()
        {
            this.BackgroundImage = null;
        }
        #endregion

        #region AllRowsCount
        public int AllRowsCount
        {
            get
            {
                return m_AllRowsCount;
            }
            set
            {
                // Assigning an equal count keeps the loaded rows.
                if (m_AllRowsCount != value)
                {
                    // Any new count discards every loaded row before the count changes;
                    // ReloadData, InsertData and DeleteData write the field directly to keep them.
                    this.SetRows(new Rows(this));
                    m_AllRowsCount = value;
                    // Example: 3 rows of 40 pixels with the first one selected in a 60-pixel style
                    // give a document height of 140.
                    this.RecalculateDocumentHeight();
                }
            }
        }

        protected virtual bool ShouldSerializeAllRowsCount()
        {
            return (this.AllRowsCount > 0);
        }
        #endregion

        #region Rows
        public virtual RowStyles RowStyles
        {
            get
            {
                // Virtual so subclasses can supply their own collection; many paths index it by
                // the row's style indices.
                return m_RowStyles;
            }
        }

        public Rows Rows
        {
            get
            {
                return m_Rows;
            }
        }

        internal void SetRows(Rows rows)
        {
            // Replaces the collection without clearing the old one or changing AllRowsCount.
            m_Rows = rows;
        }
        #endregion

        #region Scroll bar
        #region ScrollBarColor
        public Color ScrollBarColor
        {
            get
            {
                // Only null after disposal, when Color.Empty is returned.
                if (vScrollBar != null)
                    return vScrollBar.ScrollBarColor;

                return Color.Empty;
            }
            set
            {
                if (vScrollBar != null)
                {
                    // Border and fill of the main bar get the same color; the item scroller copies
                    // this only when it is created.
                    vScrollBar.BorderColor = value;
                    vScrollBar.ScrollBarColor = value;
                    this.InvalidateNotOptimized();
                }
            }
        }
        #endregion

        #region ScrollBarWidth
        public int ScrollBarWidth
        {
            // Example: a stored width of 5 with a width scale factor of 1.5 reads back as 7.
            get { return (int)(iScrollBarWidth * HardwareParameters.ScaleFactor.ScaleDimensions.Width); }
            set
            {
                if (iScrollBarWidth != value)
                {
                    iScrollBarWidth = value;

                    // OnResize drops the size-bound buffers and repaints with the new width.
                    this.OnResize(EventArgs.Empty);

                    InvalidateNotOptimized();
                }
            }
        }
        protected virtual bool ShouldSerializeScrollBarWidth()
        {
            // Compares the scaled value from the getter with the unscaled default.
            return (this.ScrollBarWidth != DEFAULT_SCROLL_BAR_WIDTH);
        }

        protected virtual void ResetScrollBarWidth()
        {
            this.ScrollBarWidth = DEFAULT_SCROLL_BAR_WIDTH;
        }
        #endregion

        #region ItemStyleScrollBarTrackLineColor
        public Color ItemStyleScrollBarTrackLineColor
        {
            get
            {
                return m_colorItemStyleScrollBarTrackLine;
            }
            set
            {
                // Read only when ScrollableItemHandler is created, so later changes do not reach
                // an existing handler.
                if (m_colorItemStyleScrollBarTrackLine != value)
                {
                    m_colorItemStyleScrollBarTrackLine = value;
                }
            }
        }
        protected virtual bool ShouldSerializeItemStyleScrollBarTrackLineColor()
        {
            return (this.ItemStyleScrollBarTrackLineColor != COLOR_ITEMSTYLESCROLLBARTRACKLINE);
        }

        protected virtual void ResetItemStyleScrollBarTrackLineColor()
        {
            this.ItemStyleScrollBarTrackLineColor = COLOR_ITEMSTYLESCROLLBARTRACKLINE;
        }


        #endregion
        #endregion

        #region SelectedIndex
        public int SelectedIndex
        {
            get
            {
                return m_iSelectedIndex;
            }
            set
            {
                // Assigning the current index raises no event and repaints nothing.
                if (m_iSelectedIndex == value) return;

                // -1 clears the selection without looking up a row and leaves the manager's
                // Position as it is.
                if (value == -1)
                {
                    IndexEventArgs _args = new IndexEventArgs(m_iSelectedIndex, value);
                    OnSelectedIndexChanging(_args);
                    if (!_args.Cancel)
                    {
                        m_iSelectedIndex = -1;
                        // The selected style may differ in height, so the cached end-of-list top
                        // row and the document height are computed again.
                        InvalidateCachedIndexRow(-1);
                        this.RecalculateDocumentHeight();
                    }
                    return;
                }

                // GetRow loads the row if needed, so the index is checked against AllRowsCount and
                // the row's data is gathered here.
                Row row = this.GetRow(value);

                if (row != null)
                {
                    // A row that cannot be selected keeps the old index, though the control is
                    // still refreshed.
                    if (row.IsSelectable)
                    {
                        IndexEventArgs _args = new IndexEventArgs(m_iSelectedIndex, value);
                        OnSelectedIndexChanging(_args);
                        if (!_args.Cancel)
                        {
                            m_iSelectedIndex = value;

                            // Position is written before heights are summed, so a PositionChanged
                            // handler sees the new index already stored.
                            CheckCorrectCurrentRowItemValue();
                            InvalidateCachedIndexRow(-1);
                            this.RecalculateDocumentHeight();
                        }
                    }
                    
                    this.Refresh();
                }
                else
                {
                    // Reached for indices outside 0..AllRowsCount-1, and also when GatheringRow
                    // gives no row, as in design mode without ShowDataInDesigner.
                    throw new ArgumentOutOfRangeException("SelectedIndex",
                        "An attempt to set SelectedIndex to invalid value " + value.ToString());
                }
            }
        }

        protected bool ShouldSerializeSelectedIndex()
        {
            // The selection is never written by the designer.
            return false;
        }
        #endregion
        #endregion

        #region Methods

        #region Constructors
        public TouchList()
        {
            // Row styles exist before InitializeComponent, since style changes are handled from
            // this point on.
            m_RowStyles = new RowStyles(this);
            m_RowStyles.Changed += delegate(object sender, ItemChangedEventArgs e) {
                // Style edits repaint at once only in the designer; at run time the next
                // invalidation shows them.
                if (IsDesignMode)
                {
                    this.InvalidateNotOptimized();
                }
            };

            InitializeComponent();

            // Must follow InitializeComponent, which sets Dpi scaling; every scaled getter, such
            // as ScrollBarWidth and CursorRadius, depends on the detected factor.
            HardwareParameters.ScaleFactor.DetectResolutionSize(base.CurrentAutoScaleDimensions);

            this.InitializeFromConstructor();
        }
        #endregion

        private void InitializeFromConstructor()
        {
            m_DrawingHelper = new DrawingHelper();

            // Defaults for the gradient cursor; ShouldSerializeCursorGradientBackground compares
            // against exactly these four colors.
            cursorGradientBackground = new InkColor();
            cursorGradientBackground.SetDefaultValues(
                Color.FromArgb(177, 216, 233),
                Color.FromArgb(57, 99, 175),
                Color.FromArgb(0, 64, 128),
                Color.FromArgb(57, 99, 175)
            );
            cursorGradientBackground.PropertyChanged += new PropertyChangedEventHandler(cursorGradientBackground_PropertyChanged);

            m_Rows = new Rows(this);

            m_BorderColor = Color.Black;
            m_colorItemStyleScrollBarTrackLine = COLOR_ITEMSTYLESCROLLBARTRACKLINE;

            // The list is both the scrolled content and the owner of its own scrollbar.
            vScrollBar = new VerticalIndicatorScrollBar(this, this);
            vScrollBar.MaxOpacity = ScrollBarMaxOpacity;


            // With the default VisibleDuringScrolling the bar starts invisible and fades in when a
            // drag begins.
            if (this.ScrollbarAnimation == ScrollbarAnimationType.VisibleDuringScrolling)
            {
                vScrollBar.Opacity = 0;
            }

            if (ScrollbarAnimation == ScrollbarAnimationType.AlwaysVisible)
            {
                vScrollBar.Opacity = vScrollBar.MaxOpacity;
            }


            m_Timer = new Timer();
            // The first repeat waits 100 ms; each tick then shortens the interval to 10 ms.
            m_Timer.Interval = 100;
            m_Timer.Tick += new EventHandler(m_Timer_Tick);

            this.OffsetX = 0;
            this.OffsetY = 0;
            // A height of 0 makes the DocumentDimensions getter report the view size until rows
            // exist.
            this.DocumentDimensions = new Size(base.Size.Width, 0);

            // These go through the property setters, which call InvalidateNotOptimized.
            this.SeparatorEnabled = true;
            this.SeparatorWidth = 1.0f;
        }

        #region metoda prohledne pole RowStyles a zda-li je prazdne nebo null
        private void InitializeRowStyles()
        {

            // Developer-defined styles are never replaced.
            if (RowStyles.Count > 0) return;
            if (DataSource != null && DataManager != null)
            {
                if (RowStyles == null || RowStyles.Count < 1)
                {
                    PropertyDescriptorCollection pdc = DataManager.GetItemProperties();

                    // The static defaults apply to every Row that is unloaded or empty, in every
                    // list, so generated styles are expected at index 0 and 1.
                    Row.DefaultNormalRowStyle = 0;
                    Row.DefaultSelectedRowStyle = 1;

                    rowStyleNormal = new RowStyle();
                    rowStyleSelected = new RowStyle();
                    rowStyleNormal.Name = "Normal";
                    rowStyleNormal.SetUnscaledWidth(Width);
                    rowStyleNormal.ShowCursorInDesigner = false;
                    // One 20-pixel item per bound property plus a 2-pixel margin above and below;
                    // example: 3 properties give a row height of 64.
                    rowStyleNormal.RowHeight = DEFAULT_HEIGHT_PER_ITEM * pdc.Count + 2 * DEFAULT_ROW_MARGIN;

                    rowStyleSelected.Name = "Selected";
                    rowStyleSelected.SetUnscaledWidth(Width);
                    rowStyleSelected.ShowCursorInDesigner = true;
                    rowStyleSelected.RowHeight = DEFAULT_HEIGHT_PER_ITEM * pdc.Count + 2 * DEFAULT_ROW_MARGIN;

                    this.RowStyles.Add(rowStyleNormal);
                    this.RowStyles.Add(rowStyleSelected);

                    int i = 0;
                    foreach (PropertyDescriptor col in pdc)
                    {
                        ItemStyle style;
                        ItemStyle selectedStyle;
                        // Boolean properties get check boxes, all others text; normal and selected
                        // styles get separate instances with the same name, so they share the
                        // row's item of that name.
                        if (col.PropertyType == typeof(bool))
                        {
                            style = new ItemStyleCheckBox();
                            selectedStyle = new ItemStyleCheckBox();
                        }
                        else
                        {
                            style = new ItemStyleText();
                            selectedStyle = new ItemStyleText();
                        }

                        int x = LEFT_MARGIN;
                        // Items are stacked down the row; example: the third property starts at y
                        // = 2 + 2 * 20 = 42.
                        int y = DEFAULT_ROW_MARGIN + i * DEFAULT_HEIGHT_PER_ITEM;
                        Rectangle bounds;

                        style.Name = col.Name;
                        style.Alignment = Alignment.MiddleLeft;
                        style.DisplayMember = col.Name;
                        // Full width minus a 2-pixel margin on each side, anchored left and right
                        // so OnResize stretches it with the control.
                        bounds = new Rectangle(x, y, this.Width - 2 * x, DEFAULT_HEIGHT_PER_ITEM);
                        style.Bounds = bounds;
                        style.Anchor = AnchorStyles.Left | AnchorStyles.Right;
                        rowStyleNormal.ItemStyles.Add(style);

                        selectedStyle.Name = col.Name;
                        selectedStyle.Alignment = Alignment.MiddleLeft;
                        selectedStyle.DisplayMember = col.Name;
                        bounds = new Rectangle(x, y, this.Width - 2 * x, DEFAULT_HEIGHT_PER_ITEM);
                        selectedStyle.Bounds = bounds;
                        selectedStyle.Anchor = AnchorStyles.Left | AnchorStyles.Right;
                        rowStyleSelected.ItemStyles.Add(selectedStyle);

                        i++;
                    }

                }
            }
        }
        #endregion

        #region reload a navigace
        public void ReloadData()
        {
            // The count is kept around Clear, so the document height and scroll range stay while
            // every row is gathered again on the next paint.
            int allRowsCount = m_AllRowsCount;
            this.Rows.Clear();
            m_AllRowsCount = allRowsCount;
            InvalidateNotOptimized();
        }

        public void ReloadData(AnimationDirection aDirection)
        {
            if (aDirection == AnimationDirection.None)
            {
                ReloadData();
                return;
            }
            int allRowsCount = m_AllRowsCount;
            this.Rows.Clear();
            m_AllRowsCount = allRowsCount;
            // The new content starts at the top before its image slides in.
            JumpToTheTop();
            DrawNowAndAnimate(aDirection);
        }

        public void ReloadData(AnimationDirection aDirection, Rows aRows)
        {
            // Passing the current collection keeps its rows; another collection replaces them
            // without a data binding change.
            if (!object.ReferenceEquals(this.Rows, aRows))
            {
                this.Rows.Clear();
                SetRows(aRows);
            }
            // The count comes from the given rows, so every row in it counts as loaded.
            m_AllRowsCount = aRows.Count;
            JumpToTheTop();
            if (aDirection == AnimationDirection.None)
            {
                InvalidateNotOptimized();
                return;
            }
            DrawNowAndAnimate(aDirection);
        }

        public void ReloadData(AnimationDirection aDirection, object aDataSource)
        {
            // Binding without refresh; the manager must exist after this, since its Count is read
            // next.
            SetDataSourceWithoutRefresh(aDataSource);
            this.Rows.Clear();
            // Through the setter, which replaces Rows if the count changed and sums the document
            // height again.
            AllRowsCount = DataManager.Count;
            JumpToTheTop();
            if (aDirection == AnimationDirection.None)
            {
                InvalidateNotOptimized();
                return;
            }
            DrawNowAndAnimate(aDirection);
        }

        public void ReloadData(AnimationDirection aDirection, object aDataSource, string aDataMember)
        {
            SetDataSourceWithoutRefresh(aDataSource, aDataMember);
            this.Rows.Clear();
            AllRowsCount = DataManager.Count;
            JumpToTheTop();
            if (aDirection == AnimationDirection.None)
            {
                InvalidateNotOptimized();
                return;
            }
            DrawNowAndAnimate(aDirection);
        }

        public void UpdateControl()
        {
            int allRowsCount = m_AllRowsCount;
            this.Rows.Clear();
            m_AllRowsCount = allRowsCount;
            JumpToTheTop();
            InvalidateNotOptimized();
        }

        public void JumpToTheTop(bool aRefreshRequired)
        {
            JumpToTheTop();
            if (aRefreshRequired)
            {
                InvalidateNotOptimized();
            }
        }

        public void EnsureVisible(int anIndex)
        {
            EnsureVisible(anIndex, true, SelectionType.ByDeveloper);
        }

        internal void EnsureVisible(int index, bool refresh, SelectionType selType)
        {
            // With no rows at all there is nothing to scroll to.
            if (this.Rows.Count == 0 && AllRowsCount == 0)
            {
                if (refresh)
                {
                    this.Refresh();
                }
                return;
            }

            bool offsetChanged = false;
            int rowTop = 0;
            // The row's top is the sum of the heights above it, taken from the selected or normal
            // style of each row.
            for (int i = 0; i < index; i++)
            {
                rowTop += GetHeightOfRow(i);
            }

            if (rowTop < OffsetY)
            {
                OffsetY = rowTop;
                offsetChanged = true;
            }
            else
            {
                int rowHeight = GetHeightOfRow(index);
                // Example: rows 30 pixels high, index 10, view 200 and OffsetY 0: rowTop 300 ends
                // below the view, so OffsetY becomes 300 + 30 - 200 = 130.
                if (rowTop + rowHeight > OffsetY + ViewDimensions.Height)
                {
                    OffsetY = rowTop + rowHeight - ViewDimensions.Height;
                    offsetChanged = true;
                }
            }

            if (offsetChanged && refresh)
            {
                // The OffsetY setter only invalidated; Refresh paints now.
                this.Refresh();
            }
        }

        public int GetRowIndexAtPoint(int aX, int aY)
        {
            int rowTop;
            // Hit testing starts from the first row visible at the last paint, so results hold for
            // the image last drawn.
            return GetRowIndexAt(aX, aY, out rowTop);
        }

        public void SelectNextRow(SelectionType selType)
        {
            if (selType == SelectionType.ByKeyboard)
            {
                // Keyboard steps show the scrollbar briefly when it is hidden outside scrolling.
                ShowScrollBarTemporarily();
            }

            int index = SelectedIndex + 1;
            if (index < AllRowsCount || index < this.Rows.Count)
            {
                Row row;
                // Rows that cannot be selected are stepped over; each GetRow call loads the row it
                // looks at.
                do
                {
                    row = GetRow(index);
                    if (row.IsSelectable)
                        break;
                    index++;
                } while (index < AllRowsCount);

                // The change is reported only after the row has been scrolled into view.
                if (index < AllRowsCount && row != null && row.IsSelectable)
                {
                    SelectedIndex = index;
                    EnsureVisible(SelectedIndex, true, selType);
                    OnSelectedIndexChanged(selType);
                    return;
                }
                // Without a selectable row further down, the list scrolls toward its end instead.
                EnsureVisible(AllRowsCount, true, selType);
            }
        }

        public void SelectPreviousRow(SelectionType selType)
        {
            if (selType == SelectionType.ByKeyboard)
            {
                ShowScrollBarTemporarily();
            }

            int index = SelectedIndex - 1;
            // Already at the first row, or no selection: nothing happens.
            if (index < 0)
                return;

            if (index < AllRowsCount || index < this.Rows.Count)
            {
                Row row;
                do
                {
                    row = GetRow(index);
                    if (row.IsSelectable)
                        break;
                    index--;
                } while (index >= 0);

                if (index >= 0 && row != null && row.IsSelectable)
                {
                    SelectedIndex = index;
                    EnsureVisible(SelectedIndex, true, selType);
                    OnSelectedIndexChanged(selType);
                    return;
                }
                // Without a selectable row further up, the list scrolls to the top instead.
                EnsureVisible(0, true, selType);
            }
        }
        #endregion

        #region klavesnice
        /// <summary>
        /// Up and Down move the selection, so they come to OnKeyDown instead of moving the focus.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            return keyData == Keys.Up || keyData == Keys.Down || base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Auto-repeated key downs are swallowed while the timer steps the selection.
            if (m_bKeyRepeating)
            {
                e.Handled = true;
                return;
            }

            // A handler of the base KeyDown event that sets Handled keeps the list from moving.
            base.OnKeyDown(e);
            if (e.Handled)
                return;

            switch (e.KeyCode)
            {
                case Keys.Down:
                    // The first step happens at once; the timer repeats it while the key is held.
                    SelectNextRow(SelectionType.ByKeyboard);
                    m_bKeyRepeating = true;
                    m_KeyScrollDirection = KeyScrollDirection.Down;
                    m_Timer.Interval = 100;
                    m_Timer.Enabled = true;
                    break;
                case Keys.Up:
                    SelectPreviousRow(SelectionType.ByKeyboard);
                    m_bKeyRepeating = true;
                    m_KeyScrollDirection = KeyScrollDirection.Up;
                    m_Timer.Interval = 100;
                    m_Timer.Enabled = true;
                    break;
                case Keys.Enter:
                    // Enter raises EnterKeyPressed first, then ItemEnteredEvent.
                    OnEnterKeyPressed();
                    OnItemEntered();
                    break;
            }
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            if (e.Handled)
                return;

            // Key up ends the repeat only if one was running.
            if (m_Timer.Enabled)
            {
                m_Timer.Enabled = false;
                m_bKeyRepeating = false;
                m_KeyScrollDirection = KeyScrollDirection.None;
            }
        }

        private void m_Timer_Tick(object sender, EventArgs e)
        {
            // After the first 100 ms delay the selection moves every 10 ms.
            m_Timer.Interval = 10;
            if (m_KeyScrollDirection == KeyScrollDirection.Down)
            {
                // Unlike SelectNextRow, the tick neither skips non-selectable rows nor raises
                // SelectedIndexChanged; at a non-selectable row the setter keeps the index, so
                // repeating stalls there.
                if (SelectedIndex + 1 < AllRowsCount)
                {
                    // The new index is assigned inside the argument and then scrolled into view.
                    EnsureVisible(SelectedIndex = SelectedIndex + 1, true, SelectionType.ByKeyboard);
                }
            }
            else if (SelectedIndex - 1 >= 0)
            {
                EnsureVisible(SelectedIndex = SelectedIndex - 1, true, SelectionType.ByKeyboard);
            }
        }

        protected override void OnLostFocus(EventArgs e)
        {
            // Focus may go elsewhere before key up arrives here, so the repeat stops on losing
            // focus.
            if (m_Timer.Enabled)
            {
                m_Timer.Enabled = false;
                m_bKeyRepeating = false;
                m_KeyScrollDirection = KeyScrollDirection.None;
            }
            base.OnLostFocus(e);
        }
        #endregion

        #region animace
        internal void DrawNowAndAnimate(AnimationDirection direction)
        {
            // A complete frame is rendered into a temporary bitmap first, then slid in.
            using (Bitmap bmp = new Bitmap(base.Width, base.Height))
            {
                using (Graphics gfx = Graphics.FromImage(bmp))
                {
                    Draw(gfx);
                    AnimateBitmap(bmp, direction);
                }
            }
        }

        private void AnimateBitmap(Bitmap bmp, AnimationDirection direction)
        {
            using (Graphics gfx = base.CreateGraphics())
            {
                // Example: a width of 240 gives a step of 16 and a start at 180, so frames at 180,
                // 164, ..., 4 are drawn before the final frame at 0.
                int step = Math.Max(1, base.Width / 15);
                if (direction == AnimationDirection.RightToLeft)
                {
                    int x = (int)(base.Width * 0.75);
                    while (x >= 0)
                    {
                        gfx.DrawImage(bmp, x, 0);
                        // Each frame sleeps 15 ms on the calling thread, so the control responds
                        // to nothing until the slide ends.
                        System.Threading.Thread.Sleep(15);
                        x -= step;
                    }
                    // The loop stops past 0, so the last frame is drawn at exactly 0.
                    if (x != 0)
                    {
                        gfx.DrawImage(bmp, 0, 0);
                    }
                }
                else
                {
                    int x = -(int)(base.Width * 0.75);
                    while (x <= 0)
                    {
                        gfx.DrawImage(bmp, x, 0);
                        System.Threading.Thread.Sleep(15);
                        x += step;
                    }
                    if (x != 0)
                    {
                        gfx.DrawImage(bmp, 0, 0);
                    }
                }
            }
        }
        #endregion

        #region vykreslovani - metody na vykresleni ramene a elementu controlu
        /// <summary>
        /// pro neTouchList controly, ktere pouzivaji TouchList a musi si udrzet cache
        /// </summary>
        internal void InvalidateBackground()
        {
            // Clearing the optimized flag makes the next Draw paint the full area over the new
            // background.
            PrepareOptimizedScrollDrawing(false);
            this.RedrawBackground();
        }

        /// <summary>
        /// vykresleni komponenty se zachazenim s Opacity, Background - bez optimalizovaneho vykreslovani
        /// </summary>
        internal void InvalidateNotOptimized()
        {
            // Any change that is not a pure scroll must repaint every row, so the pixel-shift path
            // is switched off.
            PrepareOptimizedScrollDrawing(false);
            this.RedrawForeground();
        }

        /// <summary>
        /// vykresleni komponenty se zachazenim s Opacity, Background - S CASTECNE optimalizovanym vykreslovanim pri scrollingu
        /// </summary>
        internal void InvalidateOptimized()
        {
            // Used by the OffsetY setter, so the next Draw may shift pixels and repaint only the
            // uncovered strip.
            PrepareOptimizedScrollDrawing(true);
            this.RedrawForeground();
        }

        /// <summary>
        /// pokud je true, tak se pouzije optimalizace vykreslovani pri scrollingu
        /// </summary>
        /// <returns></returns>
        bool OptimizedScrollDrawRequired()
        {
            // Stays true until an optimized Draw resets it or another invalidation clears it.
            return lastOptimizedScrollDrawingUsed;
        }

        /// <summary>
        /// priprava na optimalizovane vykreslovani. Vlastni hodnota je testovana metodou OptimizedScrollDrawRequired().
        /// </summary>
        /// <param name="optimized"></param>
        void PrepareOptimizedScrollDrawing(bool optimized)
        {
            if (optimized != lastOptimizedScrollDrawingUsed)
            {
                lastOptimizedScrollDrawingUsed = optimized;
            }
        }

        protected override void DrawBackGround(Graphics gxBack)
        {
            // The base class fills its background bitmap through this.
            DrawBackground(gxBack, base.ClientRectangle);
        }

        /// <summary>
        /// blenduje Foreground s Backgroundem do bitmapy controlu
        /// </summary>
        /// <param name="invalidArea"></param>
        protected virtual void BlendFgWithBg(Rectangle invalidArea)
        {
            if (this.m_BmpControlBitmap == null)
            {
                // The first blend builds the control bitmap from a copy of the background; later
                // blends restore just the invalid area before blending.
                m_BmpControlBitmap = m_BmpBackground.Clone() as Bitmap;
                gfxControl = Graphics.FromImage(m_BmpControlBitmap);

                // The whole foreground is alpha-blended with the control's Opacity.
                BmGraphics.DrawAlpha(gfxControl, m_BmpForeground, base.Opacity, 0, 0);
            }
            else
            {
                gfxControl.DrawImage(m_BmpBackground, invalidArea, invalidArea, GraphicsUnit.Pixel);

                BmGraphics.DrawAlpha(gfxControl, m_BmpForeground, base.Opacity, 0, 0);
            }
        }

        protected override void Draw(Graphics gOffScreen)
        {
            Rectangle area = GetDrawingArea();
            // Positive when the content moved up, that is OffsetY grew.
            int deltaY = OffsetY - m_iLastOffsetY;
            if (deltaY > 0)
            {
                // Example: a 300-pixel area at y 0 and OffsetY going from 100 to 130 gives a strip
                // from y 270 that is 31 pixels high; one extra pixel covers rounding at the edge.
                m_ScrollInvalidArea = new Rectangle(area.X, area.Bottom - deltaY, area.Width, deltaY + 1);
            }
            else if (deltaY < 0)
            {
                // Scrolling back up uncovers a strip at the top instead; with no change the
                // previous strip is kept.
                m_ScrollInvalidArea = new Rectangle(area.X, area.Y, area.Width, -deltaY + 1);
            }

            if (m_BmpOffScreenExpected == null)
            {
                // Created on the first Draw or after a resize, starting as a copy of the
                // background.
                m_BmpOffScreenExpected = new Bitmap(m_BmpBackground);
                m_GfxOffScreen = Graphics.FromImage(m_BmpOffScreenExpected);
            }

            bool drawnOptimized = false;
            // The shift is used only for an opaque control outside the designer, when the last
            // invalidation came from OffsetY and shifted pixels still match the background: no
            // background image, and either no gradient or the default fill direction.
            if (OptimizedScrolling && !IsDesignMode && base.Opacity == 255 && !m_ScrollInvalidArea.IsEmpty && OptimizedScrollDrawRequired()
                && (UseGradientBackground && BackgroundFillDirection == default(GradientFill.FillDirection) || !UseGradientBackground)
                && BackgroundImage == null)
            {
                // Negative when the content moved up; example: OffsetY from 100 to 130 gives -30.
                int scrolled = m_iLastOffsetY - OffsetY;
                // A permanent scrollbar strip is left out of the shift, so its pixels are not
                // dragged with the rows.
                int width = area.Width - (IsScrollBarShownPermanently() ? ScrollBarWidth : 0);
                // The image is shifted from a copy: GDI+ does not copy overlapping areas of one
                // bitmap onto itself in place.
                Bitmap shifted = (Bitmap)m_BmpOffScreenExpected.Clone();
                // Content moved up: the source starts scrolled pixels lower; with -30 the image
                // rows 30..299 are copied to 0..269.
                if (m_ScrollInvalidArea.Bottom >= area.Bottom)
                {
                    m_GfxOffScreen.DrawImage(shifted,
                        new Rectangle(area.X, area.Y, width, area.Height + scrolled),
                        new Rectangle(area.X, area.Y - scrolled, width, area.Height + scrolled),
                        GraphicsUnit.Pixel);
                }
                else if (m_ScrollInvalidArea.Top <= area.Top)
                {
                    // Content moved down: with 30 the image rows 0..269 are copied to 30..299.
                    m_GfxOffScreen.DrawImage(shifted,
                        new Rectangle(area.X, area.Y + scrolled, width, area.Height - scrolled),
                        new Rectangle(area.X, area.Y, width, area.Height - scrolled),
                        GraphicsUnit.Pixel);
                }
                shifted.Dispose();
                if (m_GfxOffScreen != null)
                {
                    // Only the uncovered strip gets fresh background and rows; the rest keeps the
                    // shifted pixels.
                    m_GfxOffScreen.DrawImage(m_BmpBackground, m_ScrollInvalidArea, m_ScrollInvalidArea, GraphicsUnit.Pixel);
                }
                DrawForeground(m_GfxOffScreen, m_ScrollInvalidArea);
                // One shift per OffsetY change; the next Draw paints fully unless OffsetY changes
                // again.
                PrepareOptimizedScrollDrawing(false);
                drawnOptimized = true;
            }

            if (!drawnOptimized)
            {
                if (m_GfxOffScreen != null)
                {
                    // Full repaint: the whole background is copied, then every row drawn over it.
                    m_GfxOffScreen.DrawImage(m_BmpBackground, base.ClientRectangle, base.ClientRectangle, GraphicsUnit.Pixel);
                    DrawForeground(m_GfxOffScreen, base.ClientRectangle);
                }
                else
                {
                    DrawForeground(gOffScreen, base.ClientRectangle);
                }
            }

            // The composed image is copied to the base class buffer; the scrollbars below are
            // drawn only there, so they never get shifted with the content.
            gOffScreen.DrawImage(m_BmpOffScreenExpected, 0, 0);

            if (vScrollBar != null
                && (ScrollbarAnimation == ScrollbarAnimationType.AlwaysVisible || ScrollbarAnimation == ScrollbarAnimationType.VisibleDuringScrolling || IsDesignMode)
                && ScrollbarAnimation != ScrollbarAnimationType.Off)
            {
                vScrollBar.Draw(gOffScreen);
            }

            // The inner scrollbar appears only while an item is being scrolled.
            if (m_ScrollableItemHandler != null && m_ScrollableItemHandler.GetScrollBar() != null && m_ScrollableItemHandler.GetScrollBar().Visible)
            {
                m_ScrollableItemHandler.GetScrollBar().Draw(gOffScreen, m_ScrollableItemLocation);
            }

            OnGraphicsChanged(EventArgs.Empty);
            // Recorded last, so the next Draw measures its scroll distance from this frame.
            m_iLastOffsetY = OffsetY;
        }

        protected virtual void DrawForeground(Graphics gOffScreen, Rectangle invalidArea)
        {
            if (gOffScreen == null)
                return;

            // A control no wider than its scrollbar, or with no height, gets no foreground.
            if (base.Width <= ScrollBarWidth || base.Height <= 0)
                return;

            using (Region clip = new Region(invalidArea))
            {
                // Everything below is clipped to the invalid area; the border is drawn after the
                // clip is reset.
                gOffScreen.Clip = clip;
                // The designer shows the style preview, except inside a TouchListLite that already
                // has rows.
                if (IsDesignMode && (!(base.Parent is TouchListLite) || AllRowsCount == 0))
                {
                    DrawInDesigner(gOffScreen);
                }
                else if (AllRowsCount == 0 && this.Rows.Count < 1)
                {
                    // No rows loaded and none counted: only the NoDataText is shown.
                    DrawNoDataText(gOffScreen, GetDrawingArea().Y);
                }
                else
                {
                    DrawRows(gOffScreen, invalidArea);
                }
                gOffScreen.ResetClip();
            }

            if (BorderVisible && BorderWidth > 0f)
            {
                using (Pen pen = new Pen(BorderColor, BorderWidth))
                {
                    // The pen is centered on the line, so the rectangle is moved in by half its
                    // width; example: a width of 3 gives a rectangle at 1,1 that is 3 pixels
                    // smaller.
                    gOffScreen.DrawRectangle(pen, new Rectangle(
                        base.ClientRectangle.X + (int)(BorderWidth / 2f),
                        base.ClientRectangle.Y + (int)(BorderWidth / 2f),
                        base.ClientRectangle.Width - (int)BorderWidth,
                        base.ClientRectangle.Height - (int)BorderWidth));
                }
            }
        }

        private void DrawInDesigner(Graphics gfx)
        {
            if (gfx == null)
                return;

            int y = 0;
            // Each row style is previewed once, stacked from the top in index order.
            for (int i = 0; i < this.RowStyles.Count; i++)
            {
                RowStyle rowStyle = this.RowStyles[i];
                Point location = new Point(GetDrawingArea().X, y + GetDrawingArea().Y);
                if (rowStyle.ShowCursorInDesigner)
                {
                    DrawCursor(gfx, location, rowStyle.ScaledRowHeight);
                }

                ItemStyles itemStyles = rowStyle.ItemStyles;
                if (itemStyles != null)
                {
                    for (int j = 0; j < itemStyles.Count; j++)
                    {
                        ItemStyle itemStyle = itemStyles[j];
                        if (itemStyle != null)
                        {
                            try
                            {
                                // An item style that throws ObjectDisposedException is left out
                                // and the others are still drawn.
                                itemStyle.DrawInDesigner(gfx, location);
                            }
                            catch (ObjectDisposedException)
                            {
                            }
                        }
                    }
                }
                DrawSeparator(gfx, y + rowStyle.ScaledRowHeight + GetDrawingArea().Y);
                y += rowStyle.ScaledRowHeight;
            }
        }

        private Rectangle GetDrawingArea()
        {
            // Example: 240 x 320 with a border of 2 gives (2, 2, 236, 316).
            return new Rectangle((int)BorderWidth, (int)BorderWidth, base.Width - 2 * (int)BorderWidth, base.Height - 2 * (int)BorderWidth);
        }

        private void DrawRows(Graphics gfx, Rectangle invalidArea)
        {
            // During an optimized Draw the flag is still set here, so only the strip is painted;
            // otherwise the whole drawing area.
            if (!invalidArea.IsEmpty && OptimizedScrollDrawRequired())
            {
                using (Region region = new Region(invalidArea))
                {
                    gfx.Clip = region;
                    DrawRowsInArea(gfx, invalidArea);
                    gfx.ResetClip();
                }
            }
            else
            {
                using (Region region = new Region(GetDrawingArea()))
                {
                    gfx.Clip = region;
                    DrawRowsInArea(gfx, GetDrawingArea());
                    gfx.ResetClip();
                }
            }
        }

        private void DrawRowsInArea(Graphics gfx, Rectangle invalidArea)
        {
            // Rows cannot be drawn without a style to index.
            if (this.RowStyles == null || this.RowStyles.Count == 0)
                throw new NullReferenceException("No RowStyle is defined.");

            int sumHeight = 0;
            SetLastOffsetVertical(0);
            // Finds the first row reaching below OffsetY; example: 40-pixel rows and OffsetY 100
            // stop at row 2 with 20 pixels of it hidden.
            for (int i = 0; i < AllRowsCount; i++)
            {
                int height = GetHeightOfRow(i);
                if (sumHeight + height > OffsetY)
                {
                    SetLastOffsetVertical(i);
                    m_iFirstRowOffset = OffsetY - sumHeight;
                    break;
                }
                sumHeight += height;
            }

            Rectangle area = GetDrawingArea();
            int rowIndex = LastOffsetVertical();
            // Drawing starts above the area by the hidden part of the first row.
            int y = -m_iFirstRowOffset + m_iRowsTopOffset;
            do
            {
                if (rowIndex >= AllRowsCount)
                    break;

                int rowHeight = GetHeightOfRow(rowIndex);
                int rowTop = y + area.Y;
                int rowBottom = rowTop + rowHeight;

                // radek lezi mimo invalidovanou oblast - vykresli se pouze separator
                if ((invalidArea.Top > rowTop || invalidArea.Bottom < rowTop)
                    && (invalidArea.Bottom < rowBottom || invalidArea.Top > rowBottom)
                    && (invalidArea.Top < rowTop || invalidArea.Bottom > rowBottom))
                {
                    // A skipped row still gets its separator when that line falls inside the
                    // invalid area.
                    if (SeparatorVisibility == SeparatorVisibilityOption.NotVisibleAroundSelectedRow)
                    {
                        if (rowBottom >= invalidArea.Top && rowBottom <= invalidArea.Bottom
                            && (rowIndex < AllRowsCount - 1 || rowIndex < this.Rows.Count - 1) && rowIndex != SelectedIndex - 1)
                        {
                            DrawSeparator(gfx, rowBottom);
                        }
                    }
                    else if (SeparatorVisibility == SeparatorVisibilityOption.AlwaysVisible)
                    {
                        if (rowBottom >= invalidArea.Top && rowBottom <= invalidArea.Bottom
                            && (rowIndex < AllRowsCount - 1 || rowIndex < this.Rows.Count - 1))
                        {
                            DrawSeparator(gfx, rowBottom);
                        }
                    }
                    // Skipped rows advance by their style height, matching the loaded rows'
                    // advance by ScaledRowHeight.
                    y += GetHeightOfRow(rowIndex);
                    rowIndex++;
                    continue;
                }

                // Lazy loading: a visible row is gathered here the first time it is painted.
                Row row = GetRow(rowIndex);
                // Drawing stops at the first row that cannot be produced.
                if (row == null || row.IsEmpty)
                    break;

                RowStyle rowStyle;
                bool isSelected = rowIndex == SelectedIndex;
                // The cursor is drawn before the items, so the items appear on top of it.
                if (isSelected && this.Rows[rowIndex].IsSelectable)
                {
                    CheckRowStyleIndex(row.SelectedRowStyle);
                    rowStyle = this.RowStyles[row.SelectedRowStyle];
                    DrawCursor(gfx, new Point(area.X, rowTop), rowStyle.ScaledRowHeight);
                }
                else
                {
                    CheckRowStyleIndex(row.NormalRowStyle);
                    rowStyle = this.RowStyles[row.NormalRowStyle];
                }

                // Draws a second cursor on the row under the first touch when that option is on.
                if (ShowCursorOnFirstTouch && m_iFirstTouchRowIndex > -1 && m_iFirstTouchRowIndex == rowIndex)
                {
                    DrawCursor(gfx, rowTop, rowStyle.ScaledRowHeight);
                }

                ItemStyles itemStyles = rowStyle.ItemStyles;
                for (int j = 0; j < itemStyles.Count; j++)
                {
                    ItemStyle itemStyle = itemStyles[j];
                    if (itemStyle != null)
                    {
                        string name = itemStyle.Name;
                        RowItem rowItem;
                        // Items are keyed by style name, so a normal and a selected style with
                        // equal names share one item.
                        if (row.Items.ContainsKey(name))
                        {
                            rowItem = row.Items[name];
                        }
                        else
                        {
                            // A row loaded as normal and then selected may meet names missing from
                            // its items; those are gathered now and kept.
                            GatheringItem(out rowItem, rowIndex, itemStyle, isSelected);
                            row.Items.Add(name, rowItem);
                        }
                        // Each item style draws at its own bounds relative to the row's top left
                        // corner.
                        DrawItem(gfx, rowItem, rowIndex, itemStyle, new Point(area.X, area.Y + y));
                    }
                }

                int separatorY = rowTop + rowStyle.ScaledRowHeight;
                // The selected row gets a separator only with AlwaysVisible, so none touches it
                // otherwise.
                if (isSelected)
                {
                    if (SeparatorVisibility == SeparatorVisibilityOption.AlwaysVisible && rowIndex < this.Rows.Count - 1)
                    {
                        DrawSeparator(gfx, separatorY);
                    }
                }
                else if (SeparatorVisibility == SeparatorVisibilityOption.NotVisibleAroundSelectedRow)
                {
                    // The last row never gets a separator, nor does the row just above the
                    // selected one.
                    if ((rowIndex < AllRowsCount - 1 || rowIndex < this.Rows.Count - 1) && rowIndex != SelectedIndex - 1)
                    {
                        DrawSeparator(gfx, separatorY);
                    }
                }
                else if (SeparatorVisibility == SeparatorVisibilityOption.AlwaysVisible)
                {
                    if (rowIndex < AllRowsCount - 1 || rowIndex < this.Rows.Count - 1)
                    {
                        DrawSeparator(gfx, separatorY);
                    }
                }

                y += rowStyle.ScaledRowHeight;
                rowIndex++;
            } while (y < base.Height);
        }

        private void CheckRowStyleIndex(int rowStyleIndex)
        {
            // A row naming a style index that does not exist is reported instead of indexing out
            // of range.
            if (rowStyleIndex < 0 || rowStyleIndex >= this.RowStyles.Count)
                throw new Exception(string.Format("Invalid RowStyle index {0}.", rowStyleIndex));
        }

        private void ShowScrollBarTemporarily()
        {
            // Only the VisibleDuringScrolling mode hides the bar between scrolls.
            if (vScrollBar == null || ScrollbarAnimation != ScrollbarAnimationType.VisibleDuringScrolling)
                return;

            if (m_TimerHideScrollBar == null)
            {
                m_TimerHideScrollBar = new Timer();
                m_TimerHideScrollBar.Tick += new EventHandler(m_TimerHideScrollBar_Tick);
            }
            vScrollBar.FadeIn();
            // The bar starts fading out once the fade-in time has passed.
            m_TimerHideScrollBar.Interval = vScrollBar.FadeInAnimationDuration;
            m_TimerHideScrollBar.Enabled = true;
        }

        private void m_TimerHideScrollBar_Tick(object sender, EventArgs e)
        {
            if (vScrollBar != null)
            {
                // A single tick fades the bar out and stops the timer.
                vScrollBar.FadeOut();
            }
            m_TimerHideScrollBar.Enabled = false;
        }

        private void DrawItem(Graphics gfx, RowItem rowItem, int rowIndex, ItemStyle itemStyle, Point location)
        {
            // A row item without data is reported in a message box and then thrown.
            if (rowItem == null)
            {
                string message = "Item '" + itemStyle.Name + "' has no data in row " + rowIndex.ToString() + ".";
                MessageBox.Show(message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                throw new ArgumentNullException(message);
            }
            if (itemStyle == null)
                return;

            // The pressed look applies only to the style and row recorded on Down.
            bool isPressed = itemStyle == m_PressedItemStyle && rowIndex == m_iPressedRowIndex;
            itemStyle.Draw(gfx, rowItem, location, isPressed);

            if (itemStyle is IScrollableItemStyle && m_ScrollableItemHandler != null
                && object.ReferenceEquals(m_ScrollableItemHandler.ScrollableItemStyle, itemStyle))
            {
                // Remembered so Draw can place the inner scrollbar over this item.
                m_ScrollableItemLocation = location;
            }
        }

        private void DrawCursor(Graphics gfx, int y, int height)
        {
            DrawCursor(gfx, new Point(GetDrawingArea().X, y), height);
        }

        private void DrawCursor(Graphics gfx, Point location, int height)
        {
            // The cursor spans the drawing area minus a permanent scrollbar strip.
            Rectangle rect = new Rectangle(location.X, location.Y, GetDrawingArea().Width - (IsScrollBarShownPermanently() ? ScrollBarWidth : 0), height);
            if (UseGradientCursor)
            {
                DrawGradientCursor(gfx, rect, CursorGradientBackground, CursorGradientBackground.Color4);
            }
            else
            {
                gfx.FillRectangle(PenBrushUtils.GetSolidBrush(SystemColors.Highlight), rect);
            }
        }

        private void DrawGradientCursor(Graphics gfx, Rectangle rect, InkColor inkColor, Color borderColor)
        {
            // A fully transparent cursor draws nothing.
            if (inkColor.Color1.Equals(Color.Transparent) && inkColor.Color2.Equals(Color.Transparent)
                && inkColor.Color3.Equals(Color.Transparent) && inkColor.Color4.Equals(Color.Transparent)
                && borderColor.Equals(Color.Transparent))
                return;

            // The bitmap is built at the size of the first cursor drawn and scaled into later
            // rectangles; radius, color changes and resizes clear it.
            if (m_BmpCursorGradientBackground == null)
            {
                m_BmpCursorGradientBackground = new Bitmap(rect.Width, rect.Height);
                m_CursorImageAttributes = new ImageAttributes();
                m_CursorImageAttributes.SetColorKey(m_CursorTransparentColor, m_CursorTransparentColor);
                using (Graphics gfxCursor = Graphics.FromImage(m_BmpCursorGradientBackground))
                {
                    Rectangle cursorRect = new Rectangle(0, 0, rect.Width - 1, rect.Height - 1);
                    gfxCursor.Clear(m_CursorTransparentColor);
                    // The GDI+ switch is turned off only while the rounded rectangle is drawn and
                    // restored afterwards.
                    bool disableGdiPlus = WinCESettings.DisableGdiPlus;
                    WinCESettings.DisableGdiPlus = true;
                    m_DrawingHelper.SetSmoothingMode(SmoothingMode.AntiAlias);
                    m_DrawingHelper.FillRoundedRect(gfxCursor, cursorRect, (float)CursorRadius, inkColor, borderColor, 1f, GradientFillDirection.Vertical);
                    WinCESettings.DisableGdiPlus = disableGdiPlus;
                }
            }
            gfx.DrawImage(m_BmpCursorGradientBackground, rect, 0, 0, m_BmpCursorGradientBackground.Width, m_BmpCursorGradientBackground.Height, GraphicsUnit.Pixel, m_CursorImageAttributes);
        }

        private void DrawSeparator(Graphics gfx, int y)
        {
            if (!SeparatorEnabled)
                return;

            Pen pen = PenBrushUtils.GetPen(SeparatorColor);
            pen.Width = SeparatorWidth;
            // The line lies one pixel above y, on the last pixel row of the row above, and stops
            // before a permanent scrollbar.
            gfx.DrawLine(pen, GetDrawingArea().X, y - 1, GetDrawingArea().Right - (IsScrollBarShownPermanently() ? ScrollBarWidth + 1 : 0), y - 1);
        }

        private void DrawNoDataText(Graphics gfx, int y)
        {
            SizeF size = gfx.MeasureString(NoDataText, this.Font);
            // Centered horizontally, top aligned at y.
            gfx.DrawString(NoDataText, this.Font, PenBrushUtils.GetSolidBrush(this.ForeColor), (base.Width - size.Width) / 2f, (float)y);
        }
        #endregion

        #region forcovany refresh dat v TouchListu
        /// <summary>
        /// Metoda je urcena spise pro design-time controlu TouchList, ktery bez ciselneho zaznamu rowcount neni schopen predem znat pocet obsazenych radku.
        /// V takovem pripade je nutne neustale vyvolavat prepocet dokumentove velikosti jednotlivych radku. Vice v metode .Refresh()
        /// </summary>
        public void ForceRefresh()
        {
            // Heights are summed first, so the scroll range is current before the repaint.
            this.RecalculateDocumentHeight();

            if (IsDesignMode == false)
            {
                this.InvalidateNotOptimized();
            }
            else
            {
                this.InvalidateNotOptimized();
            }
        }

        public override void Refresh()
        {
            // Every Refresh sums all row heights; this reads styles only and loads no rows.
            ForceRefresh();
            base.Refresh();
        }
        #endregion

        #region metody pro zjisteni jaka data se budou zobrazovat
        /// <summary>
        /// urci, zda se tak, jako v ostrem provozu budou zobrazovat i databindovaan nebo jine vychozi informace
        /// </summary>
        public bool ShowDataInDesigner
        {
            // While false, GatheringRow produces no rows in the designer, so the style preview is
            // shown.
            get { return this.showDataInDesigner; }
            set { showDataInDesigner = value; }
        }

        /// <summary>
        /// _GatheringCurrentData s DataSource pokud je prazny nebo null, pak predpoklada rucni zavolani metod AddRowStyle(i,j).AddItemStyle(k)
        /// </summary>
        /// <param name="i">index Rows</param>
        /// <returns></returns>
        internal Row GatheringRow(int i)
        {
            // Nothing is gathered past the row count, nor in the designer unless
            // ShowDataInDesigner is set.
            if (i >= AllRowsCount || (IsDesignMode && !ShowDataInDesigner)) return null;

            Row row = new Row();

            // Pads Rows with empty rows so list index equals row index; example: 2 loaded rows and
            // i = 5 add rows 2 to 5, and row 5 is filled.
            if (i >= this.Rows.Count)
            {
                for (int k = this.Rows.Count; k <= i; k++)
                {
                    row = new Row();
                    this.Rows.AddEmptyRow(row);
                }
            }
            else
            {
                row = this.Rows[i]; 
            }

            // The selected row fills the items of its selected style, other rows those of their
            // normal style.
            if (i == SelectedIndex)
            {
                int selectedRowStyleIndex = row.SelectedRowStyle;
                if (this.RowStyles == null || this.RowStyles.Count == 0)
                    return null;

                // An out-of-range selected style index falls back to style 0.
                if (selectedRowStyleIndex >= RowStyles.Count)
                    selectedRowStyleIndex = 0;

                int itemStyleCount = this.RowStyles[selectedRowStyleIndex].ItemStyles.Count;

                for (int j = 0; j < itemStyleCount; j++)
                {
                    RowItem rowItem;

                    ItemStyle styleSelected = this.RowStyles[selectedRowStyleIndex].ItemStyles[j];
                    GatheringItem(out rowItem, i, styleSelected, true);
                    // A null item means no source produced one, which is reported and thrown.
                    if (rowItem == null)
                    {
                        if( styleSelected != null && styleSelected.Name != null && styleSelected.Name.Length > 0)
                        {
                            MessageBox.Show("Item '" + styleSelected.Name + "' ne existuje pro RowStyle ID = ", "Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                            throw new ArgumentNullException("Item '" + styleSelected.Name + "' ne existuje pro RowStyle ID = ");
                         }
                        else
                        {
                            MessageBox.Show("Item '" + styleSelected.ToString() + "' ne existuje pro RowStyle ID = ", "Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                            throw new ArgumentNullException("Item '" + styleSelected.ToString() + "' ne existuje pro RowStyle ID = ");

                        }
                    }

                    // Rectangles and labels may share a name, the first item being kept; other
                    // styles must have unique names within a row.
                    if (styleSelected is ItemStyleRectangle || styleSelected is ItemStyleLabel)
                    {
                        if (!row.Items.ContainsKey(styleSelected.Name))
                        {
                            row.Items.Add(styleSelected.Name, rowItem);
                        }
                    }
                    else 
                    {
                        if (row.Items.ContainsKey(styleSelected.Name))
                            throw new ArgumentException("Pokus o vytvoreni dvou ItemStyle se stejnym jmenem: '" + styleSelected.Name + "'. ItemStyly se stejnym jmenem je povoleno pouze pro ItemStyleLabel a ItemStyleRectangle.");
                        row.Items.Add(styleSelected.Name, rowItem);
                    }
                }
            }
            else
            {
                int normalRowStyleIndex = row.NormalRowStyle;
                // An out-of-range normal style index yields no row.
                if (normalRowStyleIndex >= this.RowStyles.Count) return null;

                int itemStyleCount = this.RowStyles[normalRowStyleIndex].ItemStyles.Count;

                for (int j = 0; j < itemStyleCount; j++)
                {
                    RowItem rowItem;

                    ItemStyle styleNormal = this.RowStyles[normalRowStyleIndex].ItemStyles[j];
                    GatheringItem(out rowItem, i, styleNormal, false);
                    if (rowItem == null)
                    {
                        if (styleNormal != null && styleNormal.Name != null && styleNormal.Name.Length > 0)
                        {
                            MessageBox.Show("Item '" + styleNormal.Name + "' ne existuje pro RowStyle ID = ", "Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                            throw new ArgumentNullException("Item '" + styleNormal.Name + "' ne existuje pro RowStyle ID = ");
                        }
                        else
                        {
                            MessageBox.Show("Item '" + styleNormal.ToString() + "' ne existuje pro RowStyle ID = ", "Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                            throw new ArgumentNullException("Item '" + styleNormal.ToString() + "' ne existuje pro RowStyle ID = ");

                        }
                    }

                    if (styleNormal is ItemStyleRectangle || styleNormal is ItemStyleLabel)
                    {
                        if (!row.Items.ContainsKey(styleNormal.Name))
                        {
                            row.Items.Add(styleNormal.Name, rowItem);
                        }
                    }
                    else
                    {
                        if (row.Items.ContainsKey(styleNormal.Name))
                            throw new ArgumentException("Pokus o vytvoreni dvou ItemStyle se stejnym jmenem: '" + styleNormal.Name + "'. ItemStyly se stejnym jmenem je povoleno pouze pro ItemStyleLabel a ItemStyleRectangle.");
                        row.Items.Add(styleNormal.Name, rowItem);
                    }
                }

            }

            return row;
        }

        internal void DisableEventHandlers(Row row)
        { 
            // Detaches this list from each item, so later edits of those items no longer write
            // back.
            foreach (RowItem rowItem in row.Items.Values)
            {
                if (rowItem != null)
                {
                    rowItem.PropertyChanged -= new PropertyChangedEventHandler(RowItem_PropertyChanged);
                }
            }
        }


        // slouci dohromady GatheringItemWithoutEventHooking a navazani udalosti pri GatheringItemu
        internal void GatheringItem(out RowItem rowItem, int i, ItemStyle itemStyle, bool isSelectedRowStyle)
        {
            GatheringItemWithoutEventHooking(out rowItem, i, itemStyle, isSelectedRowStyle);
            // Only a produced item is hooked; callers decide what a null item means.
            if (rowItem == null) return;

            // Hooking lets a change of Data write back into the bound list through
            // RowItem_PropertyChanged.
            rowItem.PropertyChanged += new PropertyChangedEventHandler(RowItem_PropertyChanged);
        }

        private void RowItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Data")
            {
                RowItem rowItem = sender as RowItem;
                int indexRow = -1;
                string displayMember = string.Empty;
                // Every loaded row and item is scanned, so the cost grows with the number of
                // loaded rows.
                foreach (Row row in this.Rows)
                {
                    foreach (KeyValuePair<string, RowItem> item in row.Items)
                    {
                        if (item.Value == rowItem)
                        {
                            indexRow = this.Rows.IndexOf(row);

                            // The item's name is mapped to the DisplayMember of the style the row
                            // uses now.
                            RowStyle rowStyle = (indexRow == SelectedIndex) ? this.RowStyles[row.SelectedRowStyle] : this.RowStyles[row.NormalRowStyle];
                            foreach (ItemStyle itemStyle in rowStyle.ItemStyles)
                            {
                                if (itemStyle.Name == item.Key)
                                {
                                    displayMember = itemStyle.DisplayMember;
                                }
                            }
                        }
                    }
                }

                
                // Without a bound list the new value stays in the item.
                if (indexRow >= 0 && DataManager != null && displayMember != string.Empty)
                {
                    // With a DisplayMember the value goes into that property of the list item.
                    object listItem = DataManager.List[indexRow];
                    PropertyDescriptor innerPropertyDescriptor = DataManager.GetItemProperties().Find(displayMember, false);
                    innerPropertyDescriptor.SetValue(listItem, rowItem.Data);
                }
                else if (indexRow >= 0 && DataManager != null)
                {
                    // Without one the whole list element is replaced by the item's Data.
                    DataManager.List[indexRow] = rowItem.Data;
                }
            }

            // Every property change repaints, not only changes of Data.
            ForceRefresh();
        }

        // metoda najde index RowItemu, v "objektu pod stiskem"
        private int GetIndexOfSelectedItem(RowItem item, ItemStyle itemStyle)
        {
            int c = Rows.Count;
            for (int k = 0; k < c; k++)
            {
                // Matches by reference, returning the first row holding this exact item under the
                // style's name, or -1.
                if (Rows[k].Items.ContainsKey(itemStyle.Name) && object.ReferenceEquals(item, Rows[k].Items[itemStyle.Name]))
                {
                    return k;
                }
            }
            return -1;
        }

        /// <summary>
        /// Vychozi metoda pro ziskani informaci o jednotlivych Itemech pro jednotlive RowStyly. Nepouzita metoda PropertyChanged
        /// </summary>
        internal void GatheringItemWithoutEventHooking(out RowItem rowItem, int i, ItemStyle itemStyle, bool isSelectedRowStyle)
        {
            rowItem = new RowItem();

            // Sources are tried in this order: bound list, GatheringItemEvent, GatheringManager;
            // without any the item is null.
            if (DataSource != null)
            {
                RowItem item;
                if (itemStyle.DisplayMember != null && itemStyle.DisplayMember.Length > 0)
                {
                    GetPropertyItem(out item, i, itemStyle.DisplayMember);
                    rowItem = item;
                }
                else
                {
                    // A style without a DisplayMember gets the whole list element as its data.
                    item = new RowItem();
                    item.Data = DataManager.List[i];
                    rowItem = item;
                }
            }
            else if (GatheringItemEvent != null)
            {
                GatheringItemEventArgs args = new GatheringItemEventArgs(i, itemStyle, isSelectedRowStyle);
                OnGatheringItem(args);
                // Whatever the handler leaves in Item is used, null included.
                rowItem = args.Item;
            }
            else if (this.GatheringManager != null)
            {
                this.GatheringManager.GatheringItem(out rowItem, i, itemStyle, isSelectedRowStyle);
            }
            else
            {
                rowItem = null;
            }
        }
        #endregion

        #region TEsting
        private void TouchList_LostFocus(object sender, EventArgs e)
        {
            // Forwards to the base implementation.
            base.OnLostFocus(e);
        }
        #endregion

        #region implemetovani a naroky na ISupportInitialize

        #region metody vyuzivane ke zjisteni stavu, zda je control ve vyvojovem prostredi

        protected bool IsDesignMode
        {
            get
            {
                // True only under the designer: for the list itself or for a control holding it,
                // such as a TouchListLite.
                for (Control control = this; control != null; control = control.Parent)
                {
                    // Walks up the parents, so a list inside a designed container also counts as
                    // designed.
                    if (control.Site != null && control.Site.DesignMode)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        #endregion

        /// <summary>
        /// metoda pro odchyceni zprávy beginInit
        /// </summary>
        public void BeginInit()
        {
            // The next EndInit runs the initialization again.
            isInitialized = false;
        }

        /// <summary>
        /// metoda pro odchyceni zprávy endInIt
        /// </summary>
        public void EndInit()
        {
            // Also works without a preceding BeginInit, because isInitialized starts false.
            InitializeDataSource();
        }

        /// <summary>
        /// metoda si vyvola nutne udalosti pro naplneni datasource, ktery je asi jako posledni v serii
        /// </summary>
        internal void InitializeDataSource()
        {
            // Runs once per BeginInit and EndInit pair.
            if (!isInitialized)
            {
                isInitialized = true;
                // Recording the size gives OnResize a baseline for shifting anchored item styles.
                m_PrevWidth = this.Width;
                m_PrevHeight = this.Height;

                // Touch handling exists only at run time; in the designer the mouse handlers skip
                // it.
                if (IsDesignMode == false)
                {
                    m_TouchTool = new TouchHandler(this, this,
                        TouchConfig.AvgFilterLength,
                        TouchConfig.DragHistoryLength,
                        TouchConfig.MovingHistoryLength);

                    // nastaveni konfigurace
                    m_TouchTool.BrakingSpeed = TouchConfig.BrakingSpeed;
                    m_TouchTool.AnimationInterval = TouchConfig.AnimationFrameInterval;
                    m_TouchTool.DragTreshold = TouchConfig.DragTreshold;
                    m_TouchTool.ElasticBoundReturnTime = TouchConfig.ElasticBoundReturnTime;
                    m_TouchTool.KineticDragEnabled = TouchConfig.KineticDragEnabled;
                    m_TouchTool.MaxOverdragDistance = TouchConfig.MaxOverdragDistance;
                    m_TouchTool.MaxKineticVelocity = TouchConfig.MaxKineticVelocity;
                }

                // Handlers must exist before BindDataSource attaches them to the manager.
                this.InitDataBinding();
                if (this.DataSource != null)
                {
                    this.BindDataSource(true);
                }

                // Also run without a data source, so rows counted through AllRowsCount get their
                // height.
                this.RecalculateDocumentHeight();
            }

        }
        #endregion

        #region vyvolani udalosti
        /// <summary>
        /// udalost pro notifikaci o vstupu do itemstyle
        /// </summary>
        public event EventHandler ItemEnteredEvent;

        private void OnItemEntered()
        {
            // Raised after EnterKeyPressed for the same key press.
            if (this.ItemEnteredEvent != null)
                this.ItemEnteredEvent(this, EventArgs.Empty);
        }

        /// <summary>
        /// udalost pro notufikci stisknuti entru na klavesnici
        /// </summary>
        public event EventHandler EnterKeyPressed;

        /// <summary>
        /// metoda pro pouziti udalosti
        /// </summary>
        protected virtual void OnEnterKeyPressed()
        {
            if (this.EnterKeyPressed != null)
                this.EnterKeyPressed(this, EventArgs.Empty);
        }
        #endregion

        #region TouchList_Calculated
        internal int LastOffsetVertical()
        {
            // Valid only after DrawRowsInArea has run.
            return (indexOfLastOffsetVertical);
        }

        internal void SetLastOffsetVertical(int index)
        {
            // Clamps into 0..AllRowsCount-1; example: index 12 with 10 rows stores 9, and an empty
            // list stores 0.
            if (index < 0)
            {
                indexOfLastOffsetVertical = 0;
            }
            else if (index >= m_AllRowsCount)
            {
                indexOfLastOffsetVertical = m_AllRowsCount == 0 ? 0 : m_AllRowsCount - 1;
            }
            else
            {
                indexOfLastOffsetVertical = index;
            }
        }

        private void cursorGradientBackground_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Color edits inside the InkColor change the cursor's look, so the cached cursor
            // bitmap is rebuilt.
            Clear_BmpCursorGradientBackground();
            this.InvalidateNotOptimized();
        }

        private void Clear_BmpCursorGradientBackground()
        {
            if (m_BmpCursorGradientBackground != null)
            {
                m_BmpCursorGradientBackground.Dispose();
                m_BmpCursorGradientBackground = null;
            }
        }

        public void JumpToTheTop()
        {
            // Goes through the setter, so the next paint may shift pixels.
            OffsetY = 0;
        }
        #endregion

        #region TouchList_Cache

        /// <summary>
        /// Returns _MaxTopIndex if _MaxTopIndex is not -1, otherwise, a new value will be loaded and returned.
        /// </summary>
        /// <returns></returns>
        internal int GetMaxTopRowIndex()
        {
            // Computed lazily; -1 marks a stale cache.
            if (indexMaxTopRow == -1)
            {
                UpdateMaxTopRowIdx();
            }
            return indexMaxTopRow;
        }

        /// <summary>
        /// Forced maxTopRowIndex value.
        /// </summary>
        internal void InvalidateCachedIndexRow(int value)
        {
            // -1 forces a new computation on the next GetMaxTopRowIndex; other values store a
            // result.
            indexMaxTopRow = value;
        }

        /// <summary>
        /// Updates the index of the top row displayed when the list is scrolled to its end.
        /// </summary>
        internal void UpdateMaxTopRowIdx()
        {
            // An empty list leaves the cache unchanged.
            if (AllRowsCount == 0) 
                return;

            int index = AllRowsCount - 1;
            int sumH = 0;
            do
            {
                // Sums heights upward from the last row; example: ten 40-pixel rows in a 100-pixel
                // control stop at row 7 with 20 pixels hidden.
                sumH += GetHeightOfRow(index);
                if (sumH > Height)
                {
                    m_iOffsetYMaxTopRow = sumH - Height;
                    InvalidateCachedIndexRow(index);
                    return;
                }
                index -= 1;
            } while (index > -1);

            // All rows fit, so the top row at the end is row 0 with nothing hidden.
            InvalidateCachedIndexRow(0);
            m_iOffsetYMaxTopRow = 0;
        }
        #endregion

        ItemStyle GetHitTestTarget(int rowIdx, int x, int y)
        {
            RowStyle rowStyle;
            bool isSelectedRowStyle = rowIdx == SelectedIndex;
            if (isSelectedRowStyle)
            {
                // The row's current style decides which item styles can be hit.
                rowStyle = RowStyles[GetIdxOfSelectedRowStyle(rowIdx)];
            }
            else
            {
                rowStyle = RowStyles[GetIdxOfNormalRowStyle(rowIdx)];
            }
            if (rowStyle == null)
                return null;
            Point ptDisplayRowMargin = GetPtLeftTopOfOnViewRow(rowIdx);
            // Searched from last to first, so the item drawn last wins where items overlap.
            for (int j = rowStyle.ItemStyles.Count - 1; j >= 0; j--)
            {
                ItemStyle itemStyle = rowStyle.ItemStyles[j];
                // Document position of the row minus OffsetY turns the item bounds into view
                // coordinates.
                Rectangle rect = new Rectangle(
                    ptDisplayRowMargin.X + itemStyle.Bounds.X,
                    ptDisplayRowMargin.Y + itemStyle.Bounds.Y - this.m_iOffsetY,
                    itemStyle.Bounds.Width,
                    itemStyle.Bounds.Height);

                if (rect.Contains(x, y))
                    return itemStyle;
            }
            return null;
        }

        int GetHeightOfRow(int rowIdx)
        {
            RowStyle rowStyle;
            bool isSelectedRowStyle = rowIdx == SelectedIndex;
            if (isSelectedRowStyle)
            {
                // Unloaded or empty rows use the static default style indices, so heights are
                // known without gathering data.
                rowStyle = RowStyles[GetIdxOfSelectedRowStyle(rowIdx)];
            }
            else
            {
                rowStyle = RowStyles[GetIdxOfNormalRowStyle(rowIdx)];
            }
            if (rowStyle == null)
            {
                return 0;
            }
            return rowStyle.ScaledRowHeight;
        }

        #region mys a dotyk
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (m_TouchTool != null && !IsDesignMode)
            {
                // The TouchHandler turns raw mouse input into TouchAction calls on its current
                // parent.
                m_TouchTool.MouseDown(e);
            }
        }

        private void StartItemScrolling(MouseEventArgs e, int rowIndex, ItemStyle itemStyle)
        {
            // Needs a hit item style on an existing row.
            if (itemStyle == null || rowIndex < 0 || rowIndex > this.Rows.Count)
                return;

            RowItem rowItem = GetRowItem(rowIndex, itemStyle);
            if (rowItem == null)
                return;

            // Only a scrollable style with scrolling enabled starts inner scrolling.
            if (m_PressedItemStyle is IScrollableItemStyle && (m_PressedItemStyle as IScrollableItemStyle).ScrollingEnabled)
            {
                if (m_ScrollableItemHandler == null)
                {
                    m_ScrollableItemHandler = new ScrollableItemHandler(this);
                }
                // The handler takes the TouchHandler over if the item's content is larger than its
                // view.
                m_ScrollableItemHandler.BeginScrolling(rowItem, m_PressedItemStyle as IScrollableItemStyle);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (m_TouchTool != null && !IsDesignMode)
            {
                m_TouchTool.MouseMove(e);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (m_TouchTool != null && !IsDesignMode)
            {
                m_TouchTool.MouseUp(e);
            }
        }

        private int GetRowIndexAt(int x, int y, out int rowTop)
        {
            // Starts at the first row visible at the last paint; x does not matter.
            int rowIndex = LastOffsetVertical();
            int top = -m_iFirstRowOffset + GetDrawingArea().Top;
            rowTop = -1;
            do
            {
                // Points outside the counted rows hit nothing.
                if (rowIndex < 0 || rowIndex >= AllRowsCount)
                    return -1;

                Row row = GetRow(rowIndex);
                if (row == null || row.IsEmpty)
                    break;

                RowStyle rowStyle;
                if (rowIndex == SelectedIndex)
                {
                    rowStyle = this.RowStyles[row.SelectedRowStyle];
                }
                else
                {
                    rowStyle = this.RowStyles[row.NormalRowStyle];
                }
                rowTop = top;
                top += rowStyle.ScaledRowHeight;
                // Example: first row 2 with 20 pixels hidden, 40-pixel rows and y 50: row 2 spans
                // -20..20, row 3 spans 20..60, so row 3 is returned with rowTop 20.
                rowIndex++;
            } while (top < y - m_iRowsTopOffset);

            return rowIndex - 1;
        }

        public void TouchAction(TouchEventType e, int beginX, int beginY, int endX, int endY)
        {
            int rowTop;
            bool invalidate = false;
            switch (e)
            {
                case TouchEventType.DragStarted:
                    OnScrolling(new ScrollingEventArgs(new Point(OffsetX, OffsetY)));
                    // A drag closes any open edit, since the edit control would not move with the
                    // rows.
                    EndRowItemEditing();
                    // The press is dropped so a drag ending over an item does not click it.
                    m_iPressedRowIndex = -1;
                    if (m_PressedItemStyle != null)
                    {
                        m_PressedItemStyle = null;
                        invalidate = true;
                    }
                    if (ScrollbarAnimation == ScrollbarAnimationType.VisibleDuringScrolling)
                    {
                        // The bar appears while dragging and fades again when kinetic scrolling
                        // finishes.
                        vScrollBar.FadeIn();
                    }
                    if (invalidate)
                    {
                        InvalidateNotOptimized();
                        ForceRefresh();
                    }
                    break;

                case TouchEventType.Click:
                    int beginRow = GetRowIndexAt(beginX, beginY, out rowTop);
                    int endRow = GetRowIndexAt(endX, endY, out rowTop);
                    // A click selects only when press and release fall on the same row.
                    if (beginRow == endRow && beginRow >= 0)
                    {
                        if (beginRow == SelectedIndex && this.Rows[beginRow].IsSelectable)
                        {
                            // A click on the selected row raises SelectedItemPressed instead of
                            // selecting again.
                            OnSelectedItemPressed();
                        }
                        else if (beginRow < AllRowsCount && this.Rows[beginRow].IsSelectable)
                        {
                            EndRowItemEditing();
                            SelectedIndex = beginRow;
                            OnSelectedIndexChanged(SelectionType.ByMouse);
                        }
                    }
                    // Focus is taken on every click so arrow keys reach the list.
                    FocusMe();
                    break;

                case TouchEventType.Down:
                    m_iPressedRowIndex = GetRowIndexAt(beginX, beginY, out rowTop);
                    if (m_iPressedRowIndex > -1)
                    {
                        // The item style's OnMouseDown reports whether the pressed look needs a
                        // repaint.
                        m_PressedItemStyle = GetHitTestTarget(m_iPressedRowIndex, endX, endY);
                        if (m_PressedItemStyle != null)
                        {
                            invalidate = m_PressedItemStyle.OnMouseDown();
                        }
                    }
                    else
                    {
                        m_PressedItemStyle = null;
                    }
                    // Inner item scrolling starts only inside the selected row.
                    if (m_iPressedRowIndex > -1 && m_iPressedRowIndex == SelectedIndex)
                    {
                        StartItemScrolling(new MouseEventArgs(MouseButtons.Left, 1, beginX, beginY, 0), m_iPressedRowIndex, m_PressedItemStyle);
                    }
                    if (invalidate)
                    {
                        InvalidateNotOptimized();
                        this.Refresh();
                    }
                    break;

                case TouchEventType.Up:
                    int releasedRow = GetRowIndexAt(endX, endY, out rowTop);
                    // A release over another row cancels the click, and the press stays recorded
                    // until the next Down or drag.
                    if (m_iPressedRowIndex != releasedRow)
                        break;

                    ItemStyle releasedItemStyle = GetHitTestTarget(releasedRow, endX, endY);
                    if (releasedItemStyle != null)
                    {
                        // The release must hit the pressed style inside the control.
                        if (releasedItemStyle == m_PressedItemStyle && base.ClientRectangle.Contains(endX, endY))
                        {
                            RowItem rowItem = GetRowItem(m_iPressedRowIndex, m_PressedItemStyle);
                            Point location = GetPtLeftTopOfOnViewRow(m_iPressedRowIndex);
                            // The location is the row's top left in view coordinates.
                            OnItemClicked(new ItemClickedEventArgs(m_PressedItemStyle, m_iPressedRowIndex, rowItem, new Point(location.X, location.Y - OffsetY)));
                            invalidate = m_PressedItemStyle.OnClick(rowItem);
                            // Clicking another item closes the edit that is open.
                            if (ItemStyleValidOnLastPressed != m_PressedItemStyle && ItemStyleValidOnLastPressed != null)
                            {
                                EndRowItemEditing();
                            }
                            // Because && binds tighter than ||, an AutoEditableItemStyle starts
                            // editing on each click, an EditableItemStyle only when it is not the
                            // one already edited.
                            if (ItemStyleValidOnLastPressed != m_PressedItemStyle && m_PressedItemStyle is EditableItemStyle || m_PressedItemStyle is AutoEditableItemStyle)
                            {
                                if (rowItem != null)
                                {
                                    BeginRowItemEditing(m_PressedItemStyle, rowItem);
                                }
                            }
                        }
                        // The result of OnMouseUp decides the repaint.
                        invalidate = releasedItemStyle.OnMouseUp();
                    }
                    m_PressedItemStyle = null;
                    m_iPressedRowIndex = -1;
                    if (invalidate)
                    {
                        InvalidateNotOptimized();
                        this.Refresh();
                    }
                    break;

                case TouchEventType.Dragging:
                    OnScrolling(new ScrollingEventArgs(new Point(OffsetX, OffsetY)));
                    break;

                case TouchEventType.KineticScrollFinished:
                    // The bar hides again once the list has come to rest.
                    if (ScrollbarAnimation == ScrollbarAnimationType.VisibleDuringScrolling)
                    {
                        vScrollBar.FadeOut();
                    }
                    break;
            }
        }

        protected virtual bool FocusMe()
        {
            // Virtual so subclasses can direct focus elsewhere.
            return base.Focus();
        }
        #endregion

        /// <summary>
        /// metoda zmeni sirku jednotlivych itemu v RowStyly podle jejich ukotveni
        /// </summary>
        /// <param name="args"></param>
        protected override void OnResize(EventArgs args)
        {
            base.OnResize(args);

            // Cached background, cursor bitmap and off-screen composition are tied to the old
            // size.
            CleanBackBuffer();
            if (m_GfxOffScreen != null)
            {
                m_GfxOffScreen.Dispose();
                m_GfxOffScreen = null;
            }
            if (m_BmpOffScreenExpected != null)
            {
                m_BmpOffScreenExpected.Dispose();
                m_BmpOffScreenExpected = null;
            }

            // The end-of-list top row depends on the height.
            InvalidateCachedIndexRow(-1);

            // The first resize only records the size.
            if (m_PrevWidth == 0 && m_PrevHeight == 0)
            {
                m_PrevWidth = this.Size.Width;
                m_PrevHeight = this.Size.Height;
            }
            else
            {
                // Example: width 240 to 320 gives 80, stretching a left-right item from 236 to
                // 316, moving a right-anchored one 80 to the right and an unanchored one 40;
                // left-only items stay.
                int widthDelta = this.Size.Width - m_PrevWidth;

                m_PrevWidth = this.Size.Width;

                foreach( RowStyle rowStyle in RowStyles)
                {
                    for (int i = 0; i < rowStyle.ItemStyles.Count; i++)
                    { 
                        if (rowStyle.ItemStyles[i] != null)
                        {
                            ItemStyle itemStyle = rowStyle.ItemStyles[i];

                            //update width
                            
                            if ((itemStyle.Anchor & AnchorStyles.Left) != 0 && ((itemStyle.Anchor & AnchorStyles.Right) != 0))
                            {
                                itemStyle.ScaledBounds = new Rectangle(
                                    itemStyle.ScaledBounds.X,
                                    itemStyle.ScaledBounds.Y,
                                    itemStyle.ScaledBounds.Width + widthDelta,
                                    itemStyle.ScaledBounds.Height);
                            }
                            if ((itemStyle.Anchor & AnchorStyles.Left) == 0 && ((itemStyle.Anchor & AnchorStyles.Right) != 0))
                            {
                                itemStyle.ScaledBounds = new Rectangle(
                                    itemStyle.ScaledBounds.X + widthDelta,
                                    itemStyle.ScaledBounds.Y,
                                    itemStyle.ScaledBounds.Width,
                                    itemStyle.ScaledBounds.Height);
                            }
                            if ((itemStyle.Anchor & AnchorStyles.Left) == 0 && ((itemStyle.Anchor & AnchorStyles.Right) == 0))
                            {
                                itemStyle.ScaledBounds = new Rectangle(
                                    itemStyle.ScaledBounds.X + (widthDelta / 2),
                                    itemStyle.ScaledBounds.Y,
                                    itemStyle.ScaledBounds.Width,
                                    itemStyle.ScaledBounds.Height);
                            }
                        }
                    }
                }
                

            }
            // Refresh sums heights and repaints with the new bounds.
            this.Refresh();
        }

        internal void CleanBackBuffer()
        {
            // Drops the stretched background and the cursor bitmap, both sized to the control.
            if (this.m_BackgroundCacheImage != null)
            {
                m_BackgroundCacheImage.Dispose();
                m_BackgroundCacheImage = null;
            }
            Clear_BmpCursorGradientBackground();
        }

        #region radky
        private int GetIdxOfNormalRowStyle(int rowIndex)
        {
            if (rowIndex < 0 || rowIndex >= AllRowsCount)
                return -1;

            // Unloaded or emptied rows report the static default, so heights are known without
            // loading.
            if (rowIndex >= this.Rows.Count || this.Rows[rowIndex].IsEmpty)
                return Row.DefaultNormalRowStyle;

            return this.Rows[rowIndex].NormalRowStyle;
        }

        private int GetIdxOfSelectedRowStyle(int rowIndex)
        {
            if (rowIndex < 0 || rowIndex >= AllRowsCount)
                return -1;

            if (rowIndex >= this.Rows.Count || this.Rows[rowIndex].IsEmpty)
                return Row.DefaultSelectedRowStyle;

            return this.Rows[rowIndex].SelectedRowStyle;
        }

        /// <summary>
        /// Returns null for indices outside 0..AllRowsCount-1.
        /// </summary>
        private Row GetRow(int rowIndex)
        {
            if (rowIndex < 0 || rowIndex >= AllRowsCount)
                return null;

            if (rowIndex >= this.Rows.Count || this.Rows[rowIndex].IsEmpty)
            {
                // GatheringRow has already put the row into Rows at this index; storing it again
                // and clearing IsEmpty keeps it from being reloaded.
                Row row = LoadRow(rowIndex);
                if (row != null)
                {
                    this.Rows[rowIndex] = row;
                    this.Rows[rowIndex].IsEmpty = false;
                }
                return row;
            }
            return this.Rows[rowIndex];
        }

        private RowItem GetRowItem(int rowIndex, ItemStyle itemStyle)
        {
            Row row = null;
            // With counted rows the row is loaded if needed; otherwise only an already loaded row
            // is used.
            if (AllRowsCount > 0)
            {
                row = GetRow(rowIndex);
            }
            else if (this.Rows.Count > 0)
            {
                row = this.Rows[rowIndex];
            }

            if (row != null && row.Items.ContainsKey(itemStyle.Name))
                return row.Items[itemStyle.Name];

            return null;
        }

        private Row LoadRow(int rowIndex)
        {
            return GatheringRow(rowIndex);
        }

        internal void RecalculateDocumentHeight()
        {
            int height = 0;
            for (int i = 0; i < AllRowsCount; i++)
            {
                height += GetHeightOfRow(i);
            }
            // The width is kept; only the summed height changes.
            DocumentDimensions = new Size(DocumentDimensions.Width, height);
        }

        private Point GetPtLeftTopOfOnViewRow(int rowIndex)
        {
            // Only loaded rows have a position here; others give Point.Empty.
            if (rowIndex < 0 || rowIndex >= this.Rows.Count)
                return Point.Empty;

            int y = 0;
            for (int i = 0; i < rowIndex; i++)
            {
                y += GetHeightOfRow(i);
            }
            // Document coordinates, not shifted by OffsetY; callers subtract OffsetY for view
            // positions.
            return new Point(GetDrawingArea().X, GetDrawingArea().Y + y);
        }
        #endregion

        #region editace
        private void BeginRowItemEditing(ItemStyle itemStyle, RowItem rowItem)
        {
            if (itemStyle is EditableItemStyle)
            {
                EditableItemStyle editableStyle = itemStyle as EditableItemStyle;
                // A style without an edit control cannot be edited.
                if (editableStyle.EditControl == null)
                    return;

                // Only one edit is open at a time; the previous one is closed first.
                if (ItemStyleValidOnLastPressed != null)
                {
                    EndRowItemEditing();
                }
                ItemStyleValidOnLastPressed = editableStyle;
                ActiveRowItem = rowItem;

                Point location = GetPtLeftTopOfOnViewRow(SelectedIndex);
                // The edit control covers the item's scaled bounds in the selected row, in view
                // coordinates.
                editableStyle.EditControl.Bounds = new Rectangle(
                    editableStyle.ScaledBounds.X + location.X,
                    editableStyle.ScaledBounds.Y + location.Y - OffsetY,
                    editableStyle.ScaledBounds.Width,
                    editableStyle.ScaledBounds.Height);
                OnEditingBegun(new EditingBegunEventArgs(editableStyle, rowItem));
                // Added after EditingBegun, so handlers can still change the control.
                base.Controls.Add(editableStyle.EditControl);
                editableStyle.EditControl.BringToFront();
                // Shown first: a control hidden by the previous edit cannot take the focus.
                editableStyle.EditControl.Show();
                editableStyle.EditControl.Focus();
                return;
            }

            if (itemStyle is AutoEditableItemStyle)
            {
                AutoEditableItemStyle autoEditableStyle = itemStyle as AutoEditableItemStyle;
                if (autoEditableStyle.EditControl == null)
                    return;

                if (ItemStyleValidOnLastPressed != null)
                {
                    EndRowItemEditing();
                }
                ItemStyleValidOnLastPressed = autoEditableStyle;
                ActiveRowItem = rowItem;

                Point location = GetPtLeftTopOfOnViewRow(SelectedIndex);
                autoEditableStyle.EditControl.Bounds = new Rectangle(
                    autoEditableStyle.ScaledBounds.X + location.X,
                    autoEditableStyle.ScaledBounds.Y + location.Y - OffsetY,
                    autoEditableStyle.ScaledBounds.Width,
                    autoEditableStyle.ScaledBounds.Height);
                // The editor starts from the item's current value.
                autoEditableStyle.EditData = ActiveRowItem.Data;
                // The result comes back through EditingFinished; EndRowItemEditing unsubscribes
                // again.
                autoEditableStyle.EditingFinished += new EditingEventHandler(AutoEditableItemStyle_EditingFinished);
                base.Controls.Add(autoEditableStyle.EditControl);
                autoEditableStyle.EditControl.BringToFront();
                // Shown first: a control hidden by the previous edit cannot take the focus.
                autoEditableStyle.EditControl.Show();
                autoEditableStyle.EditControl.Focus();
            }
        }

        private void AutoEditableItemStyle_EditingFinished(object sender, EditingEventArgs e)
        {
            if (e.AfterEditingFinished == EditingFinishedType.Accept)
            {
                // Assigning Data raises PropertyChanged, which writes the value into a bound list
                // and repaints.
                ActiveRowItem.Data = (sender as AutoEditableItemStyle).EditData;
            }
            EndRowItemEditing();
        }

        public void EndRowItemEditing()
        {
            if (ItemStyleValidOnLastPressed == null)
                return;

            if (ItemStyleValidOnLastPressed is AutoEditableItemStyle)
            {
                AutoEditableItemStyle autoEditableStyle = ItemStyleValidOnLastPressed as AutoEditableItemStyle;
                // Unsubscribed so a later edit of the same style does not fire this handler twice.
                autoEditableStyle.EditingFinished -= new EditingEventHandler(AutoEditableItemStyle_EditingFinished);
                if (base.Controls.Contains(autoEditableStyle.EditControl))
                {
                    base.Controls.Remove(autoEditableStyle.EditControl);
                }
                // Hidden as well as removed, so a control left visible elsewhere disappears.
                autoEditableStyle.EditControl.Hide();
                ItemStyleValidOnLastPressed = null;
                ActiveRowItem = null;
                return;
            }

            if (ItemStyleValidOnLastPressed is EditableItemStyle)
            {
                EditableItemStyle editableStyle = ItemStyleValidOnLastPressed as EditableItemStyle;
                if (base.Controls.Contains(editableStyle.EditControl))
                {
                    base.Controls.Remove(editableStyle.EditControl);
                }
                // EditableItemStyle keeps its own value handling; nothing is written back here.
                editableStyle.EditControl.Hide();
                ItemStyleValidOnLastPressed = null;
                ActiveRowItem = null;
            }
        }
        #endregion

        #region ITouchable a IVerticallyScrollable
        public Size DocumentDimensions
        {
            get
            {
                // Never shorter than the view, so scroll range and scrollbar stay non-negative;
                // example: 200 pixels of rows in a 300-pixel view report the view size.
                if (m_DocumentDimensions.Height <= ViewDimensions.Height)
                    return ViewDimensions;

                return m_DocumentDimensions;
            }
            set
            {
                m_DocumentDimensions = value;
            }
        }

        public int OffsetX
        {
            get
            {
                return m_iOffsetX;
            }
            set
            {
                m_iOffsetX = value;
            }
        }

        public int OffsetY
        {
            get
            {
                return m_iOffsetY;
            }
            set
            {
                // Not clamped here; DataSource, JumpToTheTop and ListChanged set bounded values,
                // and the TouchHandler drives its own.
                m_iOffsetY = value;
                // Every change schedules a paint that may shift pixels instead of redrawing all
                // rows.
                InvalidateOptimized();
            }
        }

        public Size ViewDimensions
        {
            get
            {
                // The drawing area inside the border; assignments are ignored.
                return GetDrawingArea().Size;
            }
            set
            {
            }
        }

        public Rectangle VerticalScrollBarArea
        {
            get
            {
                Rectangle area = GetDrawingArea();
                // The bar occupies the rightmost ScrollBarWidth pixels of the drawing area.
                return new Rectangle(area.Right - ScrollBarWidth, area.Top, ScrollBarWidth, area.Height);
            }
        }

        public int VerticalViewDimension
        {
            get
            {
                return ViewDimensions.Height;
            }
        }

        public int VerticalDocumentDimension
        {
            get
            {
                return DocumentDimensions.Height;
            }
        }

        public void GetScrollbarBackground(Graphics gfx, Rectangle area)
        {
            if (m_BmpOffScreenExpected != null)
            {
                // The scrollbar receives the composed rows beneath its area as its background.
                gfx.DrawImage(m_BmpOffScreenExpected, 0, 0, area, GraphicsUnit.Pixel);
            }
        }
        #endregion

        #region DrawingBackground
        private void DrawBackground(Graphics gfx, Rectangle clippingRect)
        {
            if (gfx == null)
                return;

            // Order: own BackgroundImage, then gradient, then StaticBackgroundImage, then a solid
            // BackColor; a transparent BackColor leaves the pixels as they are.
            if (this.BackgroundImage != null)
            {
                if (m_BackgroundCacheImage == null)
                {
                    // The image is stretched to the control size once and reused until resize or
                    // image change.
                    m_BackgroundCacheImage = new Bitmap(
                        Width, Height);

                    using (Graphics graph = Graphics.FromImage(m_BackgroundCacheImage))
                    {
                        Rectangle source = new Rectangle(
                            0, 0,
                            BackgroundImage.Width,
                            BackgroundImage.Height);

                        Rectangle destination = new Rectangle(0, 0, Width, Height);

                        graph.DrawImage( // vykresleni background image
                            BackgroundImage,
                            destination,
                            source,
                            GraphicsUnit.Pixel);
                    }
                }
                gfx.DrawImage(m_BackgroundCacheImage, 0, 0);
                return;
            }
            else if (this.UseGradientBackground)
            {
                DrawGradientBackground(gfx, clippingRect);
                return;
            }
            else if (StaticBackgroundImage != null)
            {
                // Shares the cache with the own image; the static image is used only while no own
                // image is set.
                if (m_BackgroundCacheImage == null)
                {
                    m_BackgroundCacheImage = new Bitmap(
                        Width, Height);

                    using (Graphics graph = Graphics.FromImage(m_BackgroundCacheImage))
                    {
                        Rectangle source = new Rectangle(
                            0, 0,
                            StaticBackgroundImage.Width,
                            StaticBackgroundImage.Height);

                        Rectangle destination = new Rectangle(0, 0, this.Width, this.Height);

                        graph.DrawImage( // vykresleni background image
                            StaticBackgroundImage,
                            destination,
                            source,
                            GraphicsUnit.Pixel);
                    }
                }

                gfx.DrawImage(m_BackgroundCacheImage, 0, 0);
                return;
            }

            if( ! Color.Transparent.Equals( this.BackColor ) )
            {
                gfx.Clear(this.BackColor);
            }
        }

        private void DrawBackgroundToParentColor(Graphics gfx)
        {
            if( this.Parent == null)
            {
                // Without a parent the control's own BackColor is used.
                gfx.Clear( this.BackColor);
                return;
            }

            gfx.Clear(this.Parent.BackColor);

        }

        void AttachNotifyHandler()
        {
            Control parentControl = this.Parent;
            if (parentControl != null && parentControl is INotifyPropertyChanged)
            {
                INotifyPropertyChanged notifier = parentControl as INotifyPropertyChanged;
                // Subscribes the parent's PropertyChanged to a handler that does nothing.
                notifier.PropertyChanged += new PropertyChangedEventHandler(parentColorChangedHandler);
            }
        }

        void DeatachNotifyHandler()
        {
            Control parentControl = this.Parent;
            if (parentControl != null && parentControl is INotifyPropertyChanged)
            {
                INotifyPropertyChanged notifier = parentControl as INotifyPropertyChanged;
                notifier.PropertyChanged -= new PropertyChangedEventHandler(parentColorChangedHandler);
            }
        }

        void parentColorChangedHandler(object sender, PropertyChangedEventArgs e)
        {
            
        }

        private void DrawGradientBackground(Graphics gfx, Rectangle clippingRect)
        {
            if (!this.UseGradientBackground) return;

            // Fills only the clipping rectangle, across which the gradient runs.
            GradientFill.Fill(
                gfx, 
                clippingRect, 
                this.BackgroundStartColor, 
                this.BackgroundEndColor, 
                BackgroundFillDirection);
        }
        #endregion

        private Color BmpGetPixel(Bitmap bmp)
        {
            return bmp.GetPixel(0, 0);
        }
        #endregion

        #region scrollovani uvnitr itemu
        /// <summary>
        /// While an item scrolls, the TouchHandler's parent becomes this handler, so drags move the
        /// item's content instead of the list; EndScrolling hands control back.
        /// </summary>
        private sealed class ScrollableItemHandler : ITouchable, IVerticallyScrollable, IDisposable
        {
            private int m_iSavedMaxOverdragDistance;
            private TouchList m_Owner;
            private RowItem m_RowItem;
            public IScrollableItemStyle ScrollableItemStyle;
            private VerticalIndicatorScrollBar m_ScrollBar;
            private int m_iScrollBarWidth;
            private bool m_bDisposed;
            private Size m_DocumentDimensions = Size.Empty;
            private Size m_ViewDimensions = Size.Empty;

            public ScrollableItemHandler(TouchList owner)
            {
                m_Owner = owner;
                // Half the list's scrollbar width rounded up, with a radius of a quarter rounded
                // down; example: a width of 5 gives 3 and 1.
                m_iScrollBarWidth = (int)Math.Ceiling((double)(owner.ScrollBarWidth / 2f));
                m_ScrollBar = new VerticalIndicatorScrollBar(this, m_Owner);
                m_ScrollBar.ScrollBarColor = m_Owner.ScrollBarColor;
                m_ScrollBar.Radius = (int)Math.Floor((double)(owner.ScrollBarWidth / 4f));
                m_ScrollBar.Visible = false;
                m_ScrollBar.TrackLineVisible = true;
                m_ScrollBar.TrackLineWidth = 1f;
                m_ScrollBar.TrackLineColor = owner.ItemStyleScrollBarTrackLineColor;
                m_ScrollBar.Parent = this;
                m_ScrollBar.InvokingControl = m_Owner;
                m_ScrollBar.MaxOpacity = owner.ScrollBarMaxOpacity;
                // Starts fully visible but hidden; TouchAction shows it.
                m_ScrollBar.Opacity = owner.ScrollBarMaxOpacity;
            }

            public int GetScrollBarWidth()
            {
                return m_iScrollBarWidth;
            }

            public VerticalIndicatorScrollBar GetScrollBar()
            {
                return m_ScrollBar;
            }

            private void UpdateDimensions()
            {
                // The item style measures its content with the owner's graphics.
                using (Graphics gfx = m_Owner.CreateGraphics())
                {
                    SetDocumentDimensions(ScrollableItemStyle.GetDocumentDimensions(gfx, m_RowItem));
                    SetViewDimensions(ScrollableItemStyle.GetViewDimensions(gfx));
                }
            }

            public void BeginScrolling(RowItem rowItem, IScrollableItemStyle itemStyle)
            {
                m_RowItem = rowItem;
                ScrollableItemStyle = itemStyle;
                UpdateDimensions();

                // Content that fits in both directions needs no scrolling, so the TouchHandler
                // stays with the list.
                if (DocumentDimensions.Height <= ViewDimensions.Height && DocumentDimensions.Width <= ViewDimensions.Width)
                {
                    ScrollableItemStyle = null;
                    return;
                }

                m_Owner.m_TouchTool.Parent = this;
                m_iSavedMaxOverdragDistance = m_Owner.m_TouchTool.MaxOverdragDistance;
                // Overdrag is switched off while the item scrolls and restored in EndScrolling.
                m_Owner.m_TouchTool.MaxOverdragDistance = 0;
            }

            public Size DocumentDimensions
            {
                get
                {
                    return m_DocumentDimensions;
                }
            }

            public void SetDocumentDimensions(Size size)
            {
                m_DocumentDimensions = size;
            }

            public int OffsetX
            {
                get
                {
                    // The offsets live in the RowItem, so each item keeps its own scroll position.
                    return m_RowItem.Offset.X;
                }
                set
                {
                    m_RowItem.Offset = new Point(value, m_RowItem.Offset.Y);
                }
            }

            public int OffsetY
            {
                get
                {
                    return m_RowItem.Offset.Y;
                }
                set
                {
                    m_RowItem.Offset = new Point(m_RowItem.Offset.X, value);
                }
            }

            public void TouchAction(TouchEventType e, int beginX, int beginY, int endX, int endY)
            {
                // Every report from the TouchHandler shows the inner bar.
                m_ScrollBar.Visible = true;
                switch (e)
                {
                    case TouchEventType.Click:
                        EndScrolling();
                        break;
                    case TouchEventType.KineticScrollFinished:
                        // With kinetic drag the scroll ends when motion stops; without it when the
                        // finger lifts.
                        if (m_Owner.m_TouchTool.KineticDragEnabled)
                        {
                            EndScrolling();
                        }
                        break;
                    case TouchEventType.DragFinished:
                        if (!m_Owner.m_TouchTool.KineticDragEnabled)
                        {
                            EndScrolling();
                        }
                        break;
                }
                // The list repaints on each report so the item's content follows.
                m_Owner.InvalidateNotOptimized();
            }

            private void EndScrolling()
            {
                // Restoring overdrag and the parent returns drags to the list.
                m_Owner.m_TouchTool.MaxOverdragDistance = m_iSavedMaxOverdragDistance;
                m_ScrollBar.Visible = false;
                m_Owner.m_TouchTool.Parent = m_Owner;
                m_Owner.InvalidateNotOptimized();
            }

            public Size ViewDimensions
            {
                get
                {
                    return m_ViewDimensions;
                }
            }

            public void SetViewDimensions(Size size)
            {
                m_ViewDimensions = size;
            }

            public Rectangle VerticalScrollBarArea
            {
                get
                {
                    Rectangle bounds = ScrollableItemStyle.Bounds;
                    // A strip at the right edge of the item's unscaled Bounds.
                    return new Rectangle(bounds.X + bounds.Width - GetScrollBarWidth(), bounds.Y, GetScrollBarWidth(), bounds.Height);
                }
            }

            public int VerticalViewDimension
            {
                get
                {
                    return ViewDimensions.Height;
                }
            }

            public int VerticalDocumentDimension
            {
                get
                {
                    return DocumentDimensions.Height;
                }
            }

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            private void Dispose(bool disposing)
            {
                // Only the scrollbar is owned here; the owner and the row item are not disposed.
                if (!m_bDisposed && m_ScrollBar != null)
                {
                    m_ScrollBar.Dispose();
                    m_ScrollBar = null;
                }
            }
        }
        #endregion
    }
}
