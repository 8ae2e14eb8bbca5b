using System;
using System.Drawing;

using EvreRex.Common.Drawing;

/// <summary>
/// Draws a rounded thumb whose height tracks the visible share of the range and whose offset tracks
/// Value within it.
/// </summary>
internal sealed class ScrollBar : IDisplayControl
{
    public Color ThumbColor = Color.DarkGray;

    public ScrollBar()
    {
        drawingHelper = new DrawingHelper();
    }

    /// <summary>
    /// Raises the ValueChanged event.
    /// </summary>
    /// <param name="e">
    /// An EventArgs that contains the event data.
    /// </param>
    protected void OnValueChanged(EventArgs e)
    {
        if (ValueChanged != null)
        {
            ValueChanged(this, e);
        }
    }

    public Point Location
    {
        get { return location; }
        set { location = value; }
    }


    public Size Size
    {
        get { return size; }
        set { size = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the control is visible.
    /// </summary>
    public bool Visible
    {
        get
        {
            return visible;
        }
        set
        {
            visible = value;
        }
    }

    public int PageSize
    {
        get
        {
            return pageSize;
        }
        set
        {
            pageSize = value;
        }
    }

    /// <summary>
    /// Gets or sets the minimum value of the range of this track bar.
    /// </summary>
    public int Minimum
    {
        get
        {
            return minimum;
        }
        set
        {
            minimum = value;
        }
    }

    /// <summary>
    /// Gets or sets the maximum value of the range of this track bar.
    /// </summary>
    public int Maximum
    {
        get
        {
            return maximum;
        }
        set
        {
            maximum = value;
            // Maximum is kept at least PageSize, so the thumb never claims a page larger than the range
            // allows.
            if (maximum < PageSize)
            {
                maximum = PageSize;
            }
        }
    }


    public int TabIndex
    {
        get
        {
            return tabIndex;
        }
        set
        {
            tabIndex = value;
        }
    }


    /// <summary>
    /// Draws the thumb.
    /// </summary>
    /// <param name="graph">The Graphics to draw to.</param>
    public void DrawTo(Graphics graph)
    {
        if (Visible)
        {
            Rectangle rect = ThumbRect;
            InkColor inkColor = new InkColor(
                ThumbColor, Color.Empty, Color.Empty, ThumbColor);
            float borderWidth = 1.0F;
            drawingHelper.SetSmoothingMode(SmoothingMode.AntiAlias);
            drawingHelper.FillRoundedRect(
                graph, rect, Radius, inkColor, BorderColor, borderWidth,
                GradientFillDirection.Horizonal);
        }
    }

    ~ScrollBar()
    {
        // The helper is nulled after disposal so a repeated finalizer pass does no second Dispose.
        if (drawingHelper != null)
        {
            drawingHelper.Dispose();
            drawingHelper = null;
        }
    }
    /// <summary>
    /// Gets the bounds of the thumb.
    /// </summary>
    /// <value>The bounds of the thumb.</value>
    private Rectangle ThumbRect
    {
        get
        {
            // The thumb never gets shorter than the control is wide, so it stays a rounded shape
            // even for long content.
            int minheight = Size.Width;
            int maxheight = Size.Height;
            float visibleRange = PageSize;
            // Worked example: PageSize 20, Maximum 100, Minimum 0 and Size.Height 200 give a thumb 40
            // tall. If Maximum equals Minimum, this span is zero and the float division yields
            // infinity or NaN.
            float valueSpan = Maximum - Minimum;
            int thump_height = (int)(Size.Height * (visibleRange / valueSpan));
            if (thump_height > maxheight) thump_height = maxheight;
            if (thump_height < minheight) thump_height = minheight;

            float ypos = this.Value - Minimum;
            int thump_y = (int)(Size.Height * (ypos / valueSpan));
            // The thumb is clamped so it never runs past the bottom edge, even when Value reaches
            // Maximum.
            if (thump_y > this.Size.Height - thump_height)
                thump_y = this.Size.Height - thump_height;
            if (thump_y < 0)
                thump_y = 0;
            return new Rectangle(Location.X,
                Location.Y + thump_y,
                Size.Width,
                thump_height);
        }
    }

    /// <summary>
    /// Gets or sets the value of a ScrollBar.
    /// </summary>
    public int Value
    {
        get
        {
            return value;
        }
        set
        {
            // Value is clamped into the range Minimum..Maximum, and ValueChanged fires only when the stored
            // value actually changes.
            if (value != this.value)
            {
                int oldValue = this.value;
                if (value < Minimum)
                    this.value = Minimum;
                else if (value > Maximum)
                    this.value = Maximum;
                else
                    this.value = value;

                if (oldValue != this.value)
                    OnValueChanged(EventArgs.Empty);
            }
        }
    }

    public Color BorderColor
    {
        get { return lineColor; }
        set { lineColor = value; }
    }

    public int Radius
    {
        get { return roundedRectRadius; }
        set { roundedRectRadius = value; }
    }

    public event EventHandler ValueChanged;

    private int value;
    private int roundedRectRadius;
    private Color lineColor;
    private Point location;
    private Size size;
    private bool visible;
    private int pageSize;
    private int maximum;
    private int minimum;
    private int tabIndex;
    private DrawingHelper drawingHelper;
}
