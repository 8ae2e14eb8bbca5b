/*
 * Turns pointer input into moves through a row-and-column layout. TryPressArrow picks whichever of
 * view.SelectionStart or view.SelectionEnd has a hit box containing the point, stores that
 * position in scrollbar.Value and keeps its box in sourceRect. DragTo and SetScrollOffsetAt then
 * call view moves, re-reading scrollbar.Value after each one to rebuild sourceRect. SetItemHeight
 * and SetBounds must run before any hit test, and a successful TryPressArrow must come before
 * dragging.
 */
using System;
using System.Drawing;

internal sealed class ScrollInputHandler
{
    public ScrollInputHandler(ItemLayout doc, ScrollActions view, SelectionModel scrollbar)
    {
        this.view = view;
        this.scrollbar = scrollbar;
        this.doc = doc;
    }

    public int GetItemHeight()
    {
        return charLetterSize;
    }

    public void SetItemHeight(int value)
    {
        charLetterSize = value;
    }

    public Rectangle GetBounds()
    {
        return viewport;
    }

    public void SetBounds(Rectangle value)
    {
        viewport = value;
    }


    /// <summary>
    /// A press counts only inside the hit box around view.SelectionStart, or failing that
    /// view.SelectionEnd. The one that matches becomes the drag anchor.
    /// </summary>
    public bool TryPressArrow(Point p)
    {
        // SelectionStart is tested first, so where both boxes contain the point the start wins.
        Rectangle handleBox = this.ItemRect(view.SelectionStart);
        if (handleBox.Contains(p))
        {
            sourceRect = handleBox;
            scrollbar.Value = view.SelectionStart;
            return true;
        }
        handleBox = this.ItemRect(view.SelectionEnd);
        if (handleBox.Contains(p))
        {
            sourceRect = handleBox;
            scrollbar.Value = view.SelectionEnd;
            return true;
        }

        return false;
    }

    public void DragTo(Point p)
    {
        // The left threshold is the box centre, or within 5 pixels of the bounds' left edge, so a
        // drag near the margin keeps stepping left until column 0.
        if (p.X <= sourceRect.Left + sourceRect.Width / 2
            || p.X < GetBounds().Left + 5)
        {
            while ((p.X <= sourceRect.Left + sourceRect.Width / 2
                || p.X < GetBounds().Left + 5)
                && scrollbar.Value.Column > 0)
            {
                view.MoveLeft();
                sourceRect = ItemRect(scrollbar.Value);
            }
        }
        // Steps run left, up, right, then down, and each step tests against the box rebuilt by the
        // step before.
        if (p.Y <= sourceRect.Top)
        {
            while (p.Y <= sourceRect.Top && scrollbar.Value.Row != 0)
            {
                view.MoveUp();
                sourceRect = ItemRect(scrollbar.Value);
            }
        }
        if (p.X >= sourceRect.Right - sourceRect.Width / 2)
        {
            while (p.X >= sourceRect.Right - sourceRect.Width / 2
                && scrollbar.Value.Column < doc.Paragraphs[scrollbar.Value.Row].Text.Length)
            {
                // On the last column, or on a two-character row with IsCommnetFirstLine set,
                // MoveEnd replaces the step and the loop stops.
                if ((doc.Paragraphs[scrollbar.Value.Row].Text.Length == 2
                    && doc.Paragraphs[scrollbar.Value.Row].IsCommnetFirstLine)
                    || scrollbar.Value.Column == doc.Paragraphs[scrollbar.Value.Row].Text.Length - 1)
                {
                    view.MoveEnd();
                    break;
                }
                view.MoveRight();
                sourceRect = ItemRect(scrollbar.Value);
            }
        }
        // Moving down needs the point only in the bottom third of the box, and it stops at the
        // last row.
        if (p.Y >= sourceRect.Bottom - sourceRect.Height / 3)
        {
            while (p.Y >= sourceRect.Bottom - sourceRect.Height / 3
                && scrollbar.Value.Row < doc.Paragraphs.Count - 1)
            {
                view.MoveDown();
                sourceRect = ItemRect(scrollbar.Value);
            }
        }
    }

    public void SetScrollOffset(int offset)
    {
        scrollOffset = offset;
    }

    /// <summary>
    /// At most one row up or one row down is taken for each call.
    /// </summary>
    public void SetScrollOffsetAt(int offset, Point p)
    {
        SetScrollOffset(offset);
        sourceRect = ItemRect(scrollbar.Value);
        if (p.Y <= sourceRect.Top)
        {
            view.MoveUp();
            sourceRect = ItemRect(scrollbar.Value);
        }
        if (p.Y >= sourceRect.Bottom)
        {
            view.MoveDown();
            sourceRect = ItemRect(scrollbar.Value);
        }
    }

    public Rectangle ItemRect(ItemPosition v)
    {
        // The box is two items wide and 2.5 items tall. For example, with item height 20, row 3,
        // offset 10 and bounds.Y 100, Y is 60 - 10 - 10 + 100 = 140, half an item above the row.
        Rectangle display = new Rectangle(0, 0, 2 * charLetterSize,
            (int)(2.5f * charLetterSize));
        display.Y = v.Row * charLetterSize
            - scrollOffset - charLetterSize / 2 + GetBounds().Y;
        display.X = doc.GetXLocationFromCharIndex(v)
            - display.Width / 2 + GetBounds().X;
        return display;
    }

    Rectangle viewport;
    ItemLayout doc;
    ScrollActions view;
    SelectionModel scrollbar;
    Rectangle sourceRect;
    int scrollOffset;
    int charLetterSize;
}
