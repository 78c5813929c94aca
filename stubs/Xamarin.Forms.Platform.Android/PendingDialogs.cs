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
    /// <summary>Dialogs of one kind not answered yet, oldest first.</summary>
    public abstract class Pending<T> where T : class
    {
        private static readonly List<T> pending = new List<T>();

        public static int Count
        {
            get { lock (pending) return pending.Count; }
        }

        /// <summary>The oldest dialog waiting (the one Answer answers), or null.</summary>
        public static T Current
        {
            get { lock (pending) return pending.FirstOrDefault(); }
        }

        /// <summary>
        /// Removes the oldest dialog once check (when given) has passed on it; throws when none
        /// is pending.
        /// </summary>
        protected static T Take(string kind, Action<T> check = null)
        {
            lock (pending)
            {
                var dialog = pending.FirstOrDefault() ?? throw new InvalidOperationException(kind + ": none is pending.");
                check?.Invoke(dialog);
                pending.RemoveAt(0);
                return dialog;
            }
        }

        protected static void Enqueue(T dialog)
        {
            lock (pending)
                pending.Add(dialog);
        }

        internal static void Clear()
        {
            lock (pending)
                pending.Clear();
        }
    }

    /// <summary>Alerts shown by Page.DisplayAlert and not answered yet, oldest first.</summary>
    public sealed class PendingAlerts : Pending<AlertArguments>
    {
        /// <summary>
        /// Taps a button of the oldest alert: true the accept button (DisplayAlert gives
        /// true), false the cancel button (false). An alert with one button takes either.
        /// </summary>
        public static void Answer(bool accept)
        {
            var alert = Take("Alert");
            // An alert with the cancel button only has nothing to accept.
            accept = accept && alert.Accept != null;
            Console.WriteLine("Alert: answered " + (accept ? alert.Accept : alert.Cancel));
            MainLoop.Post(() => alert.SetResult(accept));
        }

        internal static void Add(AlertArguments alert)
        {
            Enqueue(alert);
            Console.WriteLine($"Alert: \"{MainLoop.OneLineText(alert.Title)}\" {MainLoop.OneLineText(alert.Message)}" +
                (alert.Accept != null ? $" [accept: {alert.Accept}]" : "") + $" [cancel: {alert.Cancel}]");
        }
    }

    /// <summary>Action sheets shown by Page.DisplayActionSheet and not answered yet, oldest first.</summary>
    public sealed class PendingActionSheets : Pending<ActionSheetArguments>
    {
        /// <summary>
        /// Taps a button of the oldest action sheet: one of its buttons, its cancel or its
        /// destruction text (DisplayActionSheet gives that text), or null to dismiss it.
        /// </summary>
        public static void Answer(string button)
        {
            var sheet = Take("Action sheet", s =>
            {
                var choices = (s.Buttons ?? Enumerable.Empty<string>()).Concat(new[] { s.Cancel, s.Destruction });
                if (button != null && !choices.Contains(button))
                    throw new ArgumentException($"Action sheet: \"{button}\" is not one of its buttons.", nameof(button));
            });
            Console.WriteLine("Action sheet: answered " + (button ?? "(dismissed)"));
            MainLoop.Post(() => sheet.SetResult(button));
        }

        internal static void Add(ActionSheetArguments sheet)
        {
            Enqueue(sheet);
            Console.WriteLine($"Action sheet: \"{MainLoop.OneLineText(sheet.Title)}\" [" +
                string.Join(", ", sheet.Buttons ?? Enumerable.Empty<string>()) + "]" +
                (sheet.Destruction != null ? $" [destruction: {sheet.Destruction}]" : "") +
                (sheet.Cancel != null ? $" [cancel: {sheet.Cancel}]" : ""));
        }
    }
}
