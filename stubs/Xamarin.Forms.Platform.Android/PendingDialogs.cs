// Plain stand-in for the Xamarin.Forms Android platform's alert and action sheet dialogs: each
// is printed on one line and waits here until a caller, playing the user, answers it. The
// program itself never answers them. The answer reaches the app on the main loop.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>Alerts shown by Page.DisplayAlert and not answered yet, oldest first.</summary>
    public static class PendingAlerts
    {
        private static readonly List<AlertArguments> pending = new List<AlertArguments>();

        public static int Count
        {
            get { lock (pending) return pending.Count; }
        }

        public static IReadOnlyList<AlertArguments> Items
        {
            get { lock (pending) return pending.ToArray(); }
        }

        /// <summary>The oldest alert waiting (the one Answer answers), or null.</summary>
        public static AlertArguments Current
        {
            get { lock (pending) return pending.FirstOrDefault(); }
        }

        /// <summary>
        /// Taps a button of the oldest alert: true the accept button (DisplayAlert gives
        /// true), false the cancel button (false). An alert with one button takes either.
        /// </summary>
        public static void Answer(bool accept)
        {
            AlertArguments alert;
            lock (pending)
            {
                alert = pending.FirstOrDefault() ?? throw new InvalidOperationException("Alert: none is pending.");
                pending.RemoveAt(0);
            }
            // An alert with the cancel button only has nothing to accept.
            accept = accept && alert.Accept != null;
            Console.WriteLine("Alert: answered " + (accept ? alert.Accept : alert.Cancel));
            MainLoop.Post(() => alert.SetResult(accept));
        }

        internal static void Add(AlertArguments alert)
        {
            lock (pending)
                pending.Add(alert);
            Console.WriteLine($"Alert: \"{MainLoop.OneLineText(alert.Title)}\" {MainLoop.OneLineText(alert.Message)}" +
                (alert.Accept != null ? $" [accept: {alert.Accept}]" : "") + $" [cancel: {alert.Cancel}]");
        }

        internal static void Clear()
        {
            lock (pending)
                pending.Clear();
        }
    }

    /// <summary>Action sheets shown by Page.DisplayActionSheet and not answered yet, oldest first.</summary>
    public static class PendingActionSheets
    {
        private static readonly List<ActionSheetArguments> pending = new List<ActionSheetArguments>();

        public static int Count
        {
            get { lock (pending) return pending.Count; }
        }

        public static IReadOnlyList<ActionSheetArguments> Items
        {
            get { lock (pending) return pending.ToArray(); }
        }

        /// <summary>The oldest action sheet waiting (the one Answer answers), or null.</summary>
        public static ActionSheetArguments Current
        {
            get { lock (pending) return pending.FirstOrDefault(); }
        }

        /// <summary>
        /// Taps a button of the oldest action sheet: one of its buttons, its cancel or its
        /// destruction text (DisplayActionSheet gives that text), or null to dismiss it.
        /// </summary>
        public static void Answer(string button)
        {
            ActionSheetArguments sheet;
            lock (pending)
            {
                sheet = pending.FirstOrDefault() ?? throw new InvalidOperationException("Action sheet: none is pending.");
                var choices = (sheet.Buttons ?? Enumerable.Empty<string>()).Concat(new[] { sheet.Cancel, sheet.Destruction });
                if (button != null && !choices.Contains(button))
                    throw new ArgumentException($"Action sheet: \"{button}\" is not one of its buttons.", nameof(button));
                pending.RemoveAt(0);
            }
            Console.WriteLine("Action sheet: answered " + (button ?? "(dismissed)"));
            MainLoop.Post(() => sheet.SetResult(button));
        }

        internal static void Add(ActionSheetArguments sheet)
        {
            lock (pending)
                pending.Add(sheet);
            Console.WriteLine($"Action sheet: \"{MainLoop.OneLineText(sheet.Title)}\" [" +
                string.Join(", ", sheet.Buttons ?? Enumerable.Empty<string>()) + "]" +
                (sheet.Destruction != null ? $" [destruction: {sheet.Destruction}]" : "") +
                (sheet.Cancel != null ? $" [cancel: {sheet.Cancel}]" : ""));
        }

        internal static void Clear()
        {
            lock (pending)
                pending.Clear();
        }
    }
}
