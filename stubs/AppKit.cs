// Stand-in for the macOS AppKit framework: the members that 002_Loading calls, written from its
// callers, so that its dialogs, panels, sheets and windows run as if a user sat at them.
// - The user is played by the queue in User: each modal run and each sheet that begins takes the
//   next answer. With none queued, an alert answers as the Return key would (its first button), a
//   panel answers Cancel, and a sheet stays open until EndSheet ends it.
// - Each alert, panel or sheet that runs writes its texts as one line to standard output, the
//   stand-in's screen.
// - Text and buttons are measured with one fixed glyph size.
using System;
using System.Buffers.Binary;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using CoreGraphics;
using Foundation;

namespace AppKit
{
    public static class User
    {
        public class Reply
        {
            public long Response;
            public string Text;
            public bool Suppressed;
            public string[] Paths;
        }

        private static readonly ConcurrentQueue<Reply> replies = new ConcurrentQueue<Reply>();

        /// <summary>
        /// Queues one answer: the response code, the text typed into an alert's text field, the
        /// state of its suppression box, and the paths chosen in a panel.
        /// </summary>
        public static void Answer(long response, string text = null, bool suppressed = false, params string[] paths)
        {
            replies.Enqueue(new Reply { Response = response, Text = text, Suppressed = suppressed, Paths = paths });
        }

        public static void Clear()
        {
            replies.Clear();
        }

        internal static Reply Next()
        {
            Reply reply;
            return replies.TryDequeue(out reply) ? reply : null;
        }
    }

    internal static class Screen
    {
        public const double GlyphWidth = 7;
        public const double GlyphHeight = 14;
        public static readonly CGRect Frame = new CGRect(0, 0, 1440, 900);

        public static void Show(string kind, params string[] texts)
        {
            Console.WriteLine(kind + ": " + string.Join(" | ", texts.Where(t => !string.IsNullOrEmpty(t))));
        }
    }

    public enum NSAlertStyle
    {
        Warning,
        Informational,
        Critical
    }

    public enum NSCellStateValue
    {
        Off = 0,
        On = 1
    }

    public enum NSModalResponse
    {
        OK = 1,
        Cancel = 0,
        Stop = -1000
    }

    public enum NSPanelButtonType
    {
        Cancel = 0,
        Ok = 1
    }

    public enum NSWindowOrderingMode
    {
        Below = -1,
        Out = 0,
        Above = 1
    }

    public enum NSBitmapImageFileType
    {
        Png = 4
    }

    public class NSApplication : NSObject
    {
        public static NSApplication SharedApplication { get; } = new NSApplication();

        private readonly List<NSWindow> windows = new List<NSWindow>();
        private readonly List<NSWindow> ordered = new List<NSWindow>();

        /// <summary>
        /// The windows on screen, front to back.
        /// </summary>
        public NSWindow[] OrderedWindows
        {
            get { lock (windows) return ordered.ToArray(); }
        }

        public NSWindow WindowWithWindowNumber(nint number)
        {
            lock (windows) return windows.FirstOrDefault(w => w.WindowNumber == number);
        }

        internal void Opened(NSWindow window)
        {
            lock (windows) windows.Add(window);
        }

        internal void Closed(NSWindow window)
        {
            lock (windows)
            {
                windows.Remove(window);
                ordered.Remove(window);
            }
        }

        /// <summary>
        /// Moves the window above or below the one of the given number, or to the front or back
        /// of all when there is no such window.
        /// </summary>
        internal void Order(NSWindow window, NSWindowOrderingMode place, long relativeTo)
        {
            lock (windows)
            {
                ordered.Remove(window);
                if (place == NSWindowOrderingMode.Out)
                {
                    return;
                }
                int index = ordered.FindIndex(w => w.WindowNumber == relativeTo);
                if (index < 0)
                {
                    index = place == NSWindowOrderingMode.Above ? 0 : ordered.Count;
                }
                else if (place == NSWindowOrderingMode.Below)
                {
                    index++;
                }
                ordered.Insert(index, window);
            }
        }
    }

    public class NSView : NSObject
    {
        private readonly List<NSView> subviews = new List<NSView>();

        public CGRect Frame { get; set; }

        public NSView Superview { get; private set; }

        public NSView[] Subviews => subviews.ToArray();

        public bool NeedsDisplay { get; set; }

        public virtual bool IsFlipped => false;

        public NSView()
        {
        }

        public NSView(CGRect frame)
        {
            Frame = frame;
        }

        public void AddSubview(NSView view)
        {
            view.Superview?.subviews.Remove(view);
            view.Superview = this;
            subviews.Add(view);
        }

        public void SetFrameSize(CGSize size)
        {
            Frame = new CGRect(Frame.X, Frame.Y, size.Width, size.Height);
        }
    }

    public class NSButton : NSView
    {
        public string Title { get; set; } = string.Empty;

        public NSCellStateValue State { get; set; }

        public nint Tag { get; set; }

        public CGSize SizeThatFits(CGSize size)
        {
            return new CGSize(Title.Length * Screen.GlyphWidth, Screen.GlyphHeight);
        }
    }

    public class NSTextField : NSView
    {
        public string StringValue { get; set; } = string.Empty;

        public NSTextField(CGRect frame) : base(frame)
        {
        }
    }

    public class NSProgressIndicator : NSView
    {
        public bool Indeterminate { get; set; } = true;
        public double MinValue { get; set; }
        public double MaxValue { get; set; } = 100;
        public double DoubleValue { get; set; }
    }

    public class NSTableView : NSView
    {
        public NSIndexSet SelectedRows { get; private set; } = new NSIndexSet();

        public void SelectRows(NSIndexSet indexes, bool byExtendingSelection)
        {
            // Replaces the selection even when byExtendingSelection is true, whereas AppKit adds
            // the given rows to those already selected.
            SelectedRows = indexes;
        }
    }

    public class NSTextStorage : NSObject
    {
        public string Value { get; internal set; } = string.Empty;
    }

    public class NSTextContainer : NSObject
    {
    }

    public class NSLayoutManager : NSObject
    {
        public CGRect BoundingRectForGlyphRange(NSRange range, NSTextContainer container)
        {
            // Ignores the container, so text never wraps and all glyphs lie on one line, unlike
            // AppKit, which lays them out within the container's width.
            return new CGRect(0, 0, range.Length * Screen.GlyphWidth, range.Length > 0 ? Screen.GlyphHeight : 0);
        }
    }

    public class NSTextView : NSView
    {
        public NSTextStorage TextStorage { get; } = new NSTextStorage();
        public NSLayoutManager LayoutManager { get; } = new NSLayoutManager();
        public NSTextContainer TextContainer { get; } = new NSTextContainer();

        public string Value
        {
            get { return TextStorage.Value; }
            set { TextStorage.Value = value ?? string.Empty; }
        }
    }

    public class NSWindow : NSObject
    {
        private static long lastNumber;
        private Action<nint> sheetHandler;

        public nint WindowNumber { get; private set; }

        public string Title { get; set; } = string.Empty;

        public CGRect Frame { get; private set; }

        public NSView ContentView { get; set; }

        public NSWindow AttachedSheet { get; private set; }

        public Func<NSObject, bool> WindowShouldClose { get; set; }

        public event EventHandler WillClose;

        public NSWindow() : this(new CGRect(0, 0, 480, 360))
        {
        }

        public NSWindow(CGRect frame)
        {
            WindowNumber = Interlocked.Increment(ref lastNumber);
            Frame = frame;
            ContentView = new NSView(new CGRect(0, 0, frame.Width, frame.Height));
            NSApplication.SharedApplication.Opened(this);
        }

        public void Center()
        {
            // Centres exactly on a fixed 1440 by 900 screen; AppKit centres horizontally on the
            // window's real screen but places it somewhat above the middle.
            Frame = new CGRect((Screen.Frame.Width - Frame.Width) / 2, (Screen.Frame.Height - Frame.Height) / 2, Frame.Width, Frame.Height);
        }

        public void OrderFront(NSObject sender)
        {
            NSApplication.SharedApplication.Order(this, NSWindowOrderingMode.Above, 0);
        }

        public void MakeKeyAndOrderFront(NSObject sender)
        {
            OrderFront(sender);
        }

        public void OrderWindow(NSWindowOrderingMode place, nint relativeTo)
        {
            NSApplication.SharedApplication.Order(this, place, relativeTo);
        }

        /// <summary>
        /// Closes the window without asking WindowShouldClose, and raises WillClose.
        /// </summary>
        public void Close()
        {
            NSApplication.SharedApplication.Closed(this);
            WillClose?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Closes the window as its close button would: only when WindowShouldClose agrees.
        /// </summary>
        public void PerformClose(NSObject sender)
        {
            if (WindowShouldClose == null || WindowShouldClose(sender))
            {
                Close();
            }
        }

        /// <summary>
        /// Attaches the sheet; when the user has an answer queued, it ends at once with that code.
        /// </summary>
        public virtual void BeginSheet(NSWindow sheet, Action<nint> completionHandler)
        {
            AttachedSheet = sheet;
            sheet.sheetHandler = completionHandler;
            User.Reply reply = User.Next();
            if (reply != null)
            {
                FinishSheet(sheet, reply.Response);
            }
        }

        public virtual void EndSheet(NSWindow sheet)
        {
            FinishSheet(sheet, (long)NSModalResponse.Stop);
        }

        public virtual void EndSheet(NSWindow sheet, NSModalResponse returnCode)
        {
            FinishSheet(sheet, (long)returnCode);
        }

        private void FinishSheet(NSWindow sheet, long returnCode)
        {
            if (AttachedSheet == sheet)
            {
                AttachedSheet = null;
            }
            Interlocked.Exchange(ref sheet.sheetHandler, null)?.Invoke(returnCode);
        }
    }

    public class NSAlert : NSObject
    {
        private readonly List<NSButton> buttons = new List<NSButton>();
        private NSView accessoryView;

        public string MessageText { get; set; } = string.Empty;
        public string InformativeText { get; set; } = string.Empty;
        public NSAlertStyle AlertStyle { get; set; }
        public bool ShowsSuppressionButton { get; set; }
        public NSButton SuppressionButton { get; } = new NSButton();
        public NSButton[] Buttons => buttons.ToArray();
        public NSWindow Window { get; } = new NSWindow();

        public NSView AccessoryView
        {
            get { return accessoryView; }
            set
            {
                accessoryView = value;
                Window.ContentView.AddSubview(value);
            }
        }

        /// <summary>
        /// Buttons added here answer 1000 for the first button of the alert, 1001 for the second
        /// and so on.
        /// </summary>
        public NSButton AddButton(string title)
        {
            var button = new NSButton { Title = title, Tag = 1000 + buttons.Count };
            buttons.Add(button);
            return button;
        }

        /// <summary>
        /// An alert whose buttons answer 1 (default), 0 (alternate) and -1 (other); a button
        /// without a title is left out, but for the default one, which is titled OK.
        /// </summary>
        public static NSAlert WithMessage(string message, string defaultButton, string alternateButton, string otherButton, string full)
        {
            var alert = new NSAlert { MessageText = message ?? string.Empty, InformativeText = full ?? string.Empty };
            alert.AddButton(defaultButton ?? "OK").Tag = 1;
            if (alternateButton != null)
            {
                alert.AddButton(alternateButton).Tag = 0;
            }
            if (otherButton != null)
            {
                alert.AddButton(otherButton).Tag = -1;
            }
            return alert;
        }

        /// <summary>
        /// The accessory view is already in the alert's window; there is nothing more to place.
        /// </summary>
        public void Layout()
        {
        }

        public nint RunModal()
        {
            Show("alert");
            User.Reply reply = User.Next();
            if (reply == null)
            {
                return buttons.Count > 0 ? buttons[0].Tag : 1000;
            }
            var field = accessoryView as NSTextField;
            if (field != null && reply.Text != null)
            {
                field.StringValue = reply.Text;
            }
            if (ShowsSuppressionButton)
            {
                SuppressionButton.State = reply.Suppressed ? NSCellStateValue.On : NSCellStateValue.Off;
            }
            return reply.Response;
        }

        public void BeginSheetForResponse(NSWindow window, Action<nint> onEnded)
        {
            Show("sheet");
            window.BeginSheet(Window, onEnded);
        }

        public Task<nint> BeginSheetAsync(NSWindow window)
        {
            var source = new TaskCompletionSource<nint>();
            BeginSheetForResponse(window, code => source.TrySetResult(code));
            return source.Task;
        }

        private void Show(string kind)
        {
            var titles = buttons.Count > 0 ? buttons.Select(b => "[" + b.Title + "]") : new[] { "[OK]" };
            Screen.Show(kind, MessageText, InformativeText, string.Join(" ", titles));
        }
    }

    public class NSSavePanel : NSWindow
    {
        protected NSUrl[] chosen = new NSUrl[0];

        public string[] AllowedFileTypes { get; set; }
        public bool AllowsOtherFileTypes { get; set; }
        public string NameFieldStringValue { get; set; }
        public string Directory { get; set; }
        public bool FloatingPanel { get; set; }

        public NSUrl Url => chosen.FirstOrDefault();

        public nint RunModal()
        {
            return Run();
        }

        protected nint Run()
        {
            Screen.Show("panel", Title, NameFieldStringValue);
            User.Reply reply = User.Next();
            if (reply == null)
            {
                return (long)NSPanelButtonType.Cancel;
            }
            // Queued paths are taken as given: unlike a real panel, AllowedFileTypes,
            // CanChooseFiles, CanChooseDirectories and AllowsMultipleSelection do not limit what
            // is chosen.
            chosen = reply.Paths.Select(path => new NSUrl(path)).ToArray();
            return reply.Response;
        }
    }

    public class NSOpenPanel : NSSavePanel
    {
        public bool CanChooseDirectories { get; set; }
        public bool CanChooseFiles { get; set; }
        public bool AllowsMultipleSelection { get; set; }

        public NSUrl[] Urls => chosen;

        public nint RunModal(string[] types)
        {
            AllowedFileTypes = types;
            return Run();
        }
    }

    /// <summary>
    /// Turns an image into the bytes of a file: a real PNG of the image's size, every pixel white.
    /// </summary>
    public class NSBitmapImageRep : NSObject
    {
        private readonly CGImage image;

        public NSBitmapImageRep(CGImage image)
        {
            this.image = image;
        }

        public NSData RepresentationUsingTypeProperties(NSBitmapImageFileType type, NSDictionary properties)
        {
            // The type and properties arguments are ignored here, whereas AppKit encodes the
            // image's own pixels in the format asked for, with the properties given.
            int stride = image.Width * 4 + 1;
            var pixels = new byte[image.Height * stride];
            for (int i = 0; i < pixels.Length; i++)
            {
                // Each row starts with filter type 0, then RGBA bytes.
                pixels[i] = (byte)(i % stride == 0 ? 0 : 255);
            }
            var compressed = new MemoryStream();
            using (var zlib = new ZLibStream(compressed, CompressionLevel.Optimal, true))
            {
                zlib.Write(pixels, 0, pixels.Length);
            }
            var header = new byte[13];
            BinaryPrimitives.WriteInt32BigEndian(header, image.Width);
            BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), image.Height);
            header[8] = 8;
            header[9] = 6;
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", compressed.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return new NSData(png.ToArray());
        }

        private static void WriteChunk(Stream png, string type, byte[] data)
        {
            var number = new byte[4];
            byte[] typeAndData = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            BinaryPrimitives.WriteInt32BigEndian(number, data.Length);
            png.Write(number);
            png.Write(typeAndData);
            BinaryPrimitives.WriteUInt32BigEndian(number, System.IO.Hashing.Crc32.HashToUInt32(typeAndData));
            png.Write(number);
        }
    }
}
