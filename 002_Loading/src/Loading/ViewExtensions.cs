/*
 * Small AppKit view helpers for requesting a redraw, sizing text views and buttons, checking view
 * ancestry and clearing a table's selection.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;


namespace Loading
{
	public static class ViewExtensions
	{
		public static void MarkForDisplay(this NSView view)
		{
			if (view != null)
			{
				view.NeedsDisplay = true;
			}
		}

		public static void FitToContent(this NSTextView textView)
		{
			CGRect bounds = textView.LayoutManager.BoundingRectForGlyphRange(new NSRange(0, textView.TextStorage.Value.Length), textView.TextContainer);
			// Adding the glyph rectangle's origin to its size keeps any inset before the text
			// inside the frame.
			textView.SetFrameSize(new CGSize(bounds.Width + bounds.X, bounds.Height + bounds.Y));
		}

		public static bool IsDescendantOf(this NSView view, NSView ancestor, int maxDepth = 5)
		{
			if (view == null || ancestor == null)
			{
				return false;
			}
			NSView current = view;
			// The view itself counts: with maxDepth 5 the view and its four nearest superviews are
			// checked, so a more distant ancestor returns false.
			for (int i = 0; i < maxDepth; i++)
			{
				if (current == null)
				{
					break;
				}
				if (current == ancestor)
				{
					return true;
				}
				current = current.Superview;
			}
			return false;
		}

		public static void SizeToFitTitle(this NSButton button, nfloat height)
		{
			// The 10000 width leaves the title unconstrained; 10 points of padding are added and
			// the given height is kept.
			CGSize size = button.SizeThatFits(new CGSize(10000, height));
			button.SetFrameSize(new CGSize(size.Width + 10, height));
		}

		public static void ClearSelection(this NSTableView tableView)
		{
			// An empty index set with extend false replaces the selection with nothing.
			tableView.SelectRows(new NSIndexSet(), false);
		}
	}
}
