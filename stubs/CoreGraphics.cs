// Stand-in for the macOS CoreGraphics framework: the geometry structs and the screen image that
// 002_Loading uses. A screen image is a blank picture of the window's size.
using System;
using AppKit;

namespace CoreGraphics
{
    public struct CGSize
    {
        public nfloat Width { get; set; }
        public nfloat Height { get; set; }

        public CGSize(nfloat width, nfloat height)
        {
            Width = width;
            Height = height;
        }
    }

    public struct CGRect
    {
        public static readonly CGRect Null = new CGRect(double.PositiveInfinity, double.PositiveInfinity, 0, 0);

        public nfloat X { get; set; }
        public nfloat Y { get; set; }
        public nfloat Width { get; set; }
        public nfloat Height { get; set; }

        public bool IsEmpty => Width <= 0 || Height <= 0;

        public CGRect(nfloat x, nfloat y, nfloat width, nfloat height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }
    }

    public class CGImage
    {
        public int Width { get; private set; }
        public int Height { get; private set; }

        public CGImage(int width, int height)
        {
            Width = width;
            Height = height;
        }

        /// <summary>
        /// The window's picture as it is on screen: blank here. The null rectangle asks for the
        /// window's own size; an empty one or an unknown window gives null.
        /// </summary>
        public static CGImage ScreenImage(int windowNumber, CGRect bounds)
        {
            NSWindow window = NSApplication.SharedApplication.WindowWithWindowNumber(windowNumber);
            if (window == null)
            {
                return null;
            }
            CGRect area = double.IsInfinity(bounds.X) ? window.Frame : bounds;
            return area.IsEmpty ? null : new CGImage((int)area.Width, (int)area.Height);
        }
    }
}
