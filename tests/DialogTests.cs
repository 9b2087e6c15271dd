using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AppKit;
using Loading;
using PingPlotter;
using PingPlotter.Mac;
using Xunit;

namespace Tests
{
    public class DialogTests
    {
        public DialogTests()
        {
            User.Clear();
        }

        [Fact]
        public void AlertsAnswerAsTheUserDoes()
        {
            Assert.True(AlertHelper.ConfirmOkCancel("Delete", "Delete the file?"));
            // An answer of 0 is expected to count as Cancel.
            User.Answer(0);
            Assert.False(AlertHelper.ConfirmOkCancel("Delete", "Delete the file?"));

            // 1001 selects the second button, whose value is "b".
            User.Answer(1001);
            Assert.Equal("b", AlertHelper.ShowButtonsAlertForResult("Which?", null, NSAlertStyle.Informational, new Fs<string>("A", "a"), new Fs<string>("B", "b")));

            bool suppressed;
            // The third argument ticks the suppression checkbox, which comes back through the out
            // parameter while the answer of 0 still declines.
            User.Answer(0, null, true);
            Assert.False(AlertHelper.ConfirmWithSuppression("Warn", "Again?", out suppressed));
            Assert.True(suppressed);
        }

        [Fact]
        public void PromptForTextGivesTheTypedTextOrNothing()
        {
            User.Answer(1, "typed");
            Assert.Equal("typed", AlertHelper.PromptForText("Name", "Your name?"));
            User.Answer(0, "typed");
            Assert.Equal(string.Empty, AlertHelper.PromptForText("Name", "Your name?"));
            User.Answer(1);
            Assert.Equal("Ann", AlertHelper.PromptForText("Name", "Your name?", "Ann"));
        }

        [Fact]
        public async Task ChoiceSheetEndsByTheUsersAnswerOrByItsToken()
        {
            var window = new NSWindow();
            // The buttons are reversed: the sheet's second button is "One".
            User.Answer(1001);
            Assert.Equal(1, await AlertHelper.ShowChoiceSheetAsync(window, new CancellationTokenSource(), NSAlertStyle.Informational, "Pick", "Pick one", new Fs<int>("One", 1), new Fs<int>("Two", 2)));

            var tokenSource = new CancellationTokenSource();
            // No answer is queued now, so the sheet stays open until its token is cancelled; it
            // then yields 2, the value paired with "Two". WaitAsync bounds the wait, so a sheet
            // that never ends fails the test instead of hanging it.
            var choice = AlertHelper.ShowChoiceSheetAsync(window, tokenSource, NSAlertStyle.Informational, "Pick", "Pick one", new Fs<int>("One", 1), new Fs<int>("Two", 2));
            Assert.False(choice.IsCompleted);
            tokenSource.Cancel();
            Assert.Equal(2, await choice.WaitAsync(TimeSpan.FromSeconds(10)));
        }

        [Fact]
        public async Task PanelsGiveTheChosenPathOrCancel()
        {
            // The trailing strings are the chosen paths, and PickFileAsync takes the first of
            // them.
            User.Answer(1, null, false, "/data/a.pp2", "/data/b.pp2");
            Assert.Equal("/data/a.pp2", await new FilePicker(new[] { "pp2" }, "Open").PickFileAsync());
            User.Answer(1, null, false, "/data/c.pp2");
            Assert.Equal("/data/c.pp2", await new FileSaveDialog("Save", "c", "pp2").SaveFileAsync());

            // Nothing is queued for these two, so each panel is expected to end in
            // OperationCanceledException.
            await Assert.ThrowsAsync<OperationCanceledException>(() => new FilePicker(new[] { "pp2" }, "Open").PickFilesAsync());
            await Assert.ThrowsAsync<OperationCanceledException>(() => new FileSaveDialog("Save", "c", "pp2").SaveFileAsync());
        }

        /// <summary>
        /// Static fields of a generic class are separate for each type argument, so each closed
        /// Modal&lt;TSlot&gt; type has its own current; Modal&lt;int&gt; and Modal&lt;string&gt;
        /// are therefore two slots.
        /// </summary>
        private class Modal<TSlot> : BetterModalController
        {
            private static BetterModalController current;

            protected override BetterModalController CurrentInstance
            {
                get { return current; }
                set { current = value; }
            }

            public NSWindow Window => window;

            public Modal() : base(new NSWindow())
            {
            }
        }

        [Fact]
        public void ModalWindowsKeepOneInstancePerSlotAndTheOrderShown()
        {
            var first = new Modal<int>();
            first.Show();
            var replacement = new Modal<int>();
            replacement.Show();
            Assert.True(first.IsClosed);

            var other = new Modal<string>();
            other.Show();
            replacement.Window.OrderFront(null);
            // Replacement was ordered to the front last, yet EnforceOrdering is expected to put
            // other, which was shown later, above it.
            BetterModalController.EnforceOrdering();
            Assert.Equal(new[] { other.Window, replacement.Window }, NSApplication.SharedApplication.OrderedWindows.Take(2));

            Assert.True(BetterModalController.IsModalityEnforced);
            BetterModalController.CloseAll();
            Assert.False(BetterModalController.IsModalityEnforced);
        }

        [Fact]
        public void IsDescendantOfLooksUpToMaxDepth()
        {
            var root = new NSView();
            var view = root;
            for (int i = 0; i < 5; i++)
            {
                var child = new NSView();
                view.AddSubview(child);
                view = child;
            }
            // The view is five levels below root: a limit of 6 reaches root, and the default limit
            // does not.
            Assert.True(view.IsDescendantOf(root, 6));
            Assert.False(view.IsDescendantOf(root));
        }

        [Fact]
        public void CapturesAWindowAsPng()
        {
            // These eight bytes are the standard PNG file signature.
            Assert.Equal(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, new NSWindow().CaptureToPng().Take(8));
        }
    }
}
