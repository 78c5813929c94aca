using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.OS;
using Pexeso.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace Pexeso.Tests
{
    /// <summary>
    /// Plays the user: starts the app as the launcher does, waits on the main loop, finds views,
    /// taps and clicks through their own senders, answers alerts and pickers.
    /// </summary>
    static class Ui
    {
        /// <summary>
        /// Starts SplashActivity (with ACTION_VIEW of the file when given) and waits for MainPage.
        /// </summary>
        public static MainPage Start(string omsPath = null)
        {
            // A new process starts without the previous launch's "open with" file.
            foreach (var p in new[] { nameof(SplashActivity.GetOpenImportedFile), nameof(SplashActivity.Intent_RealFileName) })
                typeof(SplashActivity).GetProperty(p).SetValue(null, null);
            if (!MainLoop.IsPrepared)
                MainLoop.Start();
            var old = Run(() => Xamarin.Forms.Application.Current);
            var intent = new Intent(Android.App.Application.Context, typeof(SplashActivity));
            if (omsPath != null)
                intent.SetAction(Intent.ActionView).SetData(Android.Net.Uri.FromFile(new Java.IO.File(omsPath)));
            Run(() => Android.App.Application.Context.StartActivity(intent));
            WaitFor(() => Xamarin.Forms.Application.Current != old && FormsAppCompatActivity.CurrentPage is MainPage);
            var page = (MainPage)FormsAppCompatActivity.CurrentPage;
            // An opened file is imported first; the list then selects it.
            if (omsPath == null)
                WaitFor(() => Find<SetsList>(page).SelectedSet == null && Get<FlexLayout>(page).Children.Count > 0);
            return page;
        }

        public static void Run(Action action) => MainLoop.Invoke(action);

        public static T Run<T>(Func<T> func) => MainLoop.Invoke(func);

        public static void WaitFor(Func<bool> condition, double seconds = 20)
        {
            Assert.True(MainLoop.PumpUntil(condition, TimeSpan.FromSeconds(seconds)), "timed out waiting");
            Assert.Empty(MainLoop.UnhandledExceptions);
        }

        public static Page Current => FormsAppCompatActivity.CurrentPage;

        public static T WaitForPage<T>() where T : Page
        {
            WaitFor(() => Current is T);
            return (T)Current;
        }

        static IEnumerable<Element> Tree(Element e)
        {
            yield return e;
            foreach (var c in ((IElementController)e).LogicalChildren.ToList())
                foreach (var d in Tree(c))
                    yield return d;
        }

        public static T Find<T>(Element root, Func<T, bool> match = null) where T : Element
            => Run(() => Tree(root).OfType<T>().FirstOrDefault(e => match == null || match(e)));

        public static T Get<T>(Element root, Func<T, bool> match = null) where T : Element
        {
            T found = null;
            WaitFor(() => (found = Tree(root).OfType<T>().FirstOrDefault(e => match == null || match(e))) != null);
            return found;
        }

        public static void Tap(View view, int taps = 1)
            => Run(() => view.GestureRecognizers.OfType<TapGestureRecognizer>().First(g => g.NumberOfTapsRequired == taps).SendTapped(view));

        public static void Click(Button button) => Run(() => ((IButtonController)button).SendClicked());

        /// <summary>Clicks the button with this text somewhere under the root.</summary>
        public static void Click(Element root, string text) => Click(Get<Button>(root, b => b.Text == text && b.IsVisible));

        public static void Toolbar(Page page, string text)
            => Run(() => ((IMenuItemController)page.ToolbarItems.First(t => t.Text == text)).Activate());

        /// <summary>Waits for an alert, checks its title and answers it.</summary>
        public static AlertArguments Alert(bool accept, string title = null)
        {
            WaitFor(() => PendingAlerts.Count > 0);
            var a = PendingAlerts.Current;
            if (title != null)
                Assert.Equal(title, a.Title);
            PendingAlerts.Answer(accept);
            return a;
        }

        public static void Sheet(string button)
        {
            WaitFor(() => PendingActionSheets.Count > 0);
            PendingActionSheets.Answer(button);
        }

        /// <summary>
        /// Clicks the dialog's button with the text of this key until the dialog has gone: the
        /// dialog takes no click during its opening animation.
        /// </summary>
        public static void Press(Dialog dialog, string key)
        {
            var button = Get<Button>(dialog, b => b.Text == Text(key));
            WaitFor(() => { ((IButtonController)button).SendClicked(); return dialog.Parent == null; });
        }

        /// <summary>Answers the name prompt (InputDialog) shown in the page, typing the text if given.</summary>
        public static void Prompt(Page page, string text, bool ok = true)
        {
            var dialog = Get<InputDialog>(page);
            if (text != null)
                Run(() => Get<Entry>(dialog).Text = text);
            Press(dialog, ok ? "Msg_Btn_Ok" : "Msg_Btn_Cancel");
        }

        /// <summary>The app's text for a resource key.</summary>
        public static string Text(string key) => ResEx.GetText(key);

        public static SetsList Sets(MainPage page) => Find<SetsList>(page);

        public static void SelectSet(MainPage page, string folder)
        {
            var sets = Sets(page);
            var item = Get<Grid>(sets, g => (g.BindingContext as SetData)?.Folder == folder && g.GestureRecognizers.Count > 0);
            Tap(item);
            WaitFor(() => sets.SelectedSet?.Folder == folder);
        }
    }
}
