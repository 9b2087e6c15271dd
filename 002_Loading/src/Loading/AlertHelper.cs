/*
 * Wraps NSAlert in static helpers that show messages, confirmations, text prompts and button
 * choices, either as blocking dialogs through RunModal or as sheets attached to a window. The
 * legacy NSAlert.WithMessage form reports its default button as 1, which the confirm and prompt
 * methods test for. Alerts built with AddButton report 1000 for the first added button and count
 * upward, which the button-list methods turn into an array index. The sheet choice method
 * completes a TaskCompletionSource from the sheet callback and shares a CancellationTokenSource
 * with a background task that can end the sheet early.
 */
using System;
using AppKit;
using Foundation;
using LocalizationResources;
using CoreGraphics;
using System.Linq;
using PingPlotter;
using System.Threading.Tasks;
using System.Threading;

namespace Loading
{
    public class AlertHelper
    {
        public static void ShowMessage(string text)
        {
            // Only the message text is set, so the alert shows AppKit's default single OK button
            // and blocks until it is dismissed.
            NSAlert alert = new NSAlert();
            alert.MessageText = text;
            alert.RunModal();
        }

        public static void ShowStyledMessage(string text, NSAlertStyle style)
        {
            NSAlert alert = new NSAlert();
            alert.MessageText = text;
            alert.AlertStyle = style;
            alert.RunModal();
        }

        public static void ShowTitledMessage(string title, string message, NSAlertStyle style)
        {
            AlertHelper.ShowCustomMessage(title, message, Strings.DialogOkayButton, style);
        }

        public static void ShowCustomMessage(string title, string message, string buttonTitle, NSAlertStyle style)
        {
            // The two middle nulls leave out the alternate and other buttons, so the only button
            // is the default one titled buttonTitle.
            NSAlert alert = NSAlert.WithMessage(title, buttonTitle, (string)null, (string)null, message);
            alert.AlertStyle = style;
            alert.RunModal();
        }

        public static bool ConfirmOkCancel(string title, string message)
        {
            NSAlert alert = NSAlert.WithMessage(title, Strings.DialogOkayButton, Strings.DialogCancelButton, (string)null, message);
            alert.AlertStyle = NSAlertStyle.Informational;
            nint response = alert.RunModal();
            // With the legacy WithMessage form the default (OK) button returns 1 and the alternate
            // (Cancel) returns 0, so only OK yields true.
            return response == 1;
        }

        public static bool ConfirmWithSuppression(string title, string message, out bool suppressed)
        {
            NSAlert alert = NSAlert.WithMessage(title, Strings.DialogOkayButton, Strings.DialogCancelButton, (string)null, message);
            alert.ShowsSuppressionButton = true;
            alert.AlertStyle = NSAlertStyle.Informational;
            nint response = alert.RunModal();
            // The checkbox state is read after the dialog closes and is reported whichever button
            // was pressed.
            suppressed = alert.SuppressionButton.State == NSCellStateValue.On;
            return response == 1;
        }

        public static bool ConfirmWithLocalizedButtons(string title, string message)
        {
            NSAlert alert = NSAlert.WithMessage(title, ja.xx.aP(), ja.xx.ap(), (string)null, message);
            alert.AlertStyle = NSAlertStyle.Informational;
            nint response = alert.RunModal();
            return response == 1;
        }

        public static void ShowInformative(string title, string message)
        {
            NSAlert alert = new NSAlert();
            alert.MessageText = title;
            alert.InformativeText = message;
            alert.RunModal();
        }

        public static void ShowButtonsAlert(string desc, string message = null, NSAlertStyle style = NSAlertStyle.Informational, params FT[] buttons)
        {
            NSAlert alert = new NSAlert();
            alert.AlertStyle = style;
            if (message != null)
            {
                alert.MessageText = message;
            }
            if (desc != null)
            {
                alert.InformativeText = desc;
            }
            // Buttons are added in array order, so the first entry gets response 1000, the second
            // 1001 and so on.
            foreach (FT button in buttons)
            {
                alert.AddButton(button.A());
            }
            nint response = alert.RunModal();
            // Example: clicking the third button returns 1002, giving index 2, whose action is
            // then invoked.
            nint index = response - 1000;
            buttons[(long)index].a()();
        }

        public static T ShowButtonsAlertForResult<T>(string desc, string message = null, NSAlertStyle style = NSAlertStyle.Informational, params Fs<T>[] buttons)
        {
            NSAlert alert = new NSAlert();
            alert.AlertStyle = style;
            if (message != null)
            {
                alert.MessageText = message;
            }
            if (desc != null)
            {
                alert.InformativeText = desc;
            }
            foreach (Fs<T> button in buttons)
            {
                alert.AddButton(button.A());
            }
            nint response = alert.RunModal();
            nint index = response - 1000;
            // Same mapping as above, so response 1001 selects buttons[1] and its value is returned
            // directly.
            return buttons[(long)index].a();
        }

        public static Task ShowSheetAsync(NSWindow window, string message, NSAlertStyle style)
        {
            return AlertHelper.ShowSheetWithMessageAsync(window, AppHost.a(), message, style);
        }

        public static async Task ShowSheetWithMessageAsync(NSWindow w, string title, string message, NSAlertStyle style)
        {
            NSAlert dialog = NSAlert.WithMessage(title, Strings.DialogOkayButton, (string)null, (string)null, message);
            dialog.AlertStyle = style;

            await dialog.BeginSheetAsync(w);
        }

        public static async Task<T> ShowTimedChoiceAsync<T>(TimeSpan delay, NSWindow window, CancellationTokenSource cancellationTokenSource, NSAlertStyle alertStyle, string title, string message, params Fs<T>[] buttons)
        {
            await PingPlotter.Mac.g.gC.A(delay);
            // If the token was cancelled during the wait, no sheet is shown and the result is
            // default(T), such as null for reference types or 0 for int.
            if (cancellationTokenSource.IsCancellationRequested)
            {
                return default(T);
            }
            return await AlertHelper.ShowChoiceSheetAsync(window, cancellationTokenSource, alertStyle, title, message, buttons);
        }

        public static Task<T> ShowChoiceSheetAsync<T>(NSWindow W, CancellationTokenSource cancellationTokenSource, NSAlertStyle alertStyle, string title, string message, params Fs<T>[] buttons)
        {
            TaskCompletionSource<T> source = new TaskCompletionSource<T>();

            // With no default title given, the alert starts with one built-in button, which the
            // loop below retitles before adding the rest.
            NSAlert dialog = NSAlert.WithMessage(title, null, null, null, message);
            dialog.AlertStyle = alertStyle;
            dialog.ShowsSuppressionButton = false;
            // The reversal is done in place on the params array, so the last entry passed becomes
            // the first button and index 0 after this point.
            Array.Reverse(buttons); // Inverse order from OK/Cancel
            for (int i = 0; i < buttons.Length; i++)
            {
                if (dialog.Buttons.Length > i)
                {
                    dialog.Buttons[i].Title = (buttons[i]).A();
                }
                else
                {
                    dialog.AddButton(buttons[i].A());
                }
            }

            bool responded = false;
            
            // The flag is shared with the background task so that it does not end a sheet that has
            // already answered; cancelling the token here releases that task's wait.
            dialog.BeginSheetForResponse(W, (responseCode) =>
            {
                responded = true;
                cancellationTokenSource.Cancel();
                // Codes 1 to buttons.Length are shifted into the 1000-based range: response 1
                // becomes 1000, giving index 0, while codes of 1000 and above map directly, so
                // 1001 gives index 1.
                if (responseCode <= buttons.Length)
                {
                    responseCode += 999;
                }
                long index = responseCode - 1000;
                source.TrySetResult(buttons[index].a());
            });

            // If the token is cancelled elsewhere before any response, this task ends the sheet on
            // the main thread with NSModalResponse.OK, whose value 1 the callback maps to index 0,
            // so the returned task still completes.
            System.Threading.Tasks.Task.Run(() =>
            {
                // Wait for cancellation and close the sheet if it is still open.
                cancellationTokenSource.Token.WaitHandle.WaitOne();
                if (responded == false)
                {
                    responded = true;
                    W.InvokeOnMainThread(() =>
                    {
                        W.EndSheet(dialog.Window, NSModalResponse.OK);
                    });
                }
            });

            return source.Task;
        }

        public static string PromptForText(string title, string message, string defaultText = "")
        {
            NSTextField input = new NSTextField(new CGRect(0, 0, 300, 20));
            NSAlert alert = NSAlert.WithMessage(title, Strings.DialogOkayButton, Strings.DialogCancelButton, (string)null, message);
            input.StringValue = defaultText;
            alert.AccessoryView = input;
            // Layout is called after the accessory view is set so the alert sizes itself around
            // the text field before it is shown.
            alert.Layout();
            nint response = alert.RunModal();
            // Any response other than OK returns an empty string, so a cancelled prompt and an
            // empty entry look the same to the caller.
            if (response == 1)
            {
                return input.StringValue;
            }
            return string.Empty;
        }
    }
}
