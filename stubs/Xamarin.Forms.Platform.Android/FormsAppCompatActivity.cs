// Plain stand-in for the Xamarin.Forms Android platform's FormsAppCompatActivity, written from
// the Droid code's calls and from what Xamarin.Forms waits on a platform for. LoadApplication
// starts the app headless: every page and view is marked platform-enabled, pages are laid out
// at a phone's landscape screen, Appearing / Disappearing follow push, pop, pop-to-root and
// modal push / pop, alerts and action sheets wait in PendingAlerts / PendingActionSheets,
// ScrollView.ScrollToAsync completes, and the back button goes to the current page.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Xamarin.Forms.Internals;
using FormsApplication = Xamarin.Forms.Application;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// Derives from Activity here, whereas the Xamarin.Forms class derives from AppCompatActivity,
    /// so AppCompat members such as SupportActionBar are not available through it.
    /// </summary>
    public class FormsAppCompatActivity : Activity
    {
        /// <summary>The screen in device-independent units: a phone in landscape.</summary>
        public const double ScreenWidth = 800;
        public const double ScreenHeight = 480;

        private static StandInPlatform current;
        private StandInPlatform platform;

        /// <summary>
        /// The page the user sees in the last loaded app: the top modal page, else the main
        /// page, going down into navigation pages' current pages, not into tabs (not a Forms
        /// API). Read on the
        /// main loop (this goes there when called from elsewhere).
        /// </summary>
        public static Page CurrentPage => OnLoop(() => current?.CurrentPage);

        /// <summary>The modal pages shown over the main page, bottom first (not a Forms API).</summary>
        public static IReadOnlyList<Page> ModalStack => OnLoop(() => current?.ModalStack ?? (IReadOnlyList<Page>)new Page[0]);

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        protected void LoadApplication(FormsApplication application)
        {
            if (application == null)
                throw new ArgumentNullException(nameof(application));
            if (!Forms.IsInitialized)
                throw new InvalidOperationException("Call Forms.Init() before LoadApplication.");
            FormsApplication.Current = application;
            current?.Dispose();
            platform = current = new StandInPlatform(application);
            platform.Start();
        }

        /// <summary>The current page's OnBackButtonPressed; not handled, the activity finishes.</summary>
        public override void OnBackPressed()
        {
            if (platform == null || !platform.SendBackButtonPressed())
                base.OnBackPressed();
        }

        protected override void OnDestroy()
        {
            if (platform != null)
                platform.Stop();
            base.OnDestroy();
        }

        private static T OnLoop<T>(Func<T> func)
        {
            return MainLoop.IsPrepared && !MainLoop.IsMainThread ? MainLoop.Invoke(func) : func();
        }
    }

    /// <summary>The renderer's part, headless: the app-wide INavigation for modal pages.</summary>
    internal sealed class StandInPlatform : INavigation, IDisposable
    {
        /// <summary>
        /// Every page is laid out to this fixed 800 by 480 rectangle, unlike Xamarin.Forms on a
        /// device, which lays pages out to the activity's real size and again when that size
        /// changes.
        /// </summary>
        private static readonly Rectangle Screen = new Rectangle(0, 0, FormsAppCompatActivity.ScreenWidth, FormsAppCompatActivity.ScreenHeight);

        private readonly FormsApplication application;
        private readonly List<Page> modals = new List<Page>();
        private readonly ConditionalWeakTable<Element, object> hooked = new ConditionalWeakTable<Element, object>();
        // The page each navigation page last showed, to send it Disappearing when another shows.
        private readonly ConditionalWeakTable<NavigationPage, Page> shown = new ConditionalWeakTable<NavigationPage, Page>();
        private Page root;
        private bool started;
        private bool disposed;

        public StandInPlatform(FormsApplication application)
        {
            this.application = application;
        }

        public IReadOnlyList<Page> ModalStack => modals.ToArray();

        public IReadOnlyList<Page> NavigationStack => new Page[0];

        public Page CurrentPage
        {
            get
            {
                var page = Top;
                while (page is NavigationPage navigation && navigation.CurrentPage != null)
                    page = navigation.CurrentPage;
                return page;
            }
        }

        private Page Top => modals.Count > 0 ? modals[modals.Count - 1] : root;

        public void Start()
        {
            // Alerts and action sheets only go into the pending lists, whereas Xamarin.Forms shows
            // them as Android dialogs; the awaited DisplayAlert or DisplayActionSheet task stays
            // unfinished until PendingAlerts.Answer or PendingActionSheets.Answer is called.
            MessagingCenter.Subscribe<Page, AlertArguments>(this, "Xamarin.SendAlert", (page, args) => PendingAlerts.Add(args));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, "Xamarin.ShowActionSheet", (page, args) => PendingActionSheets.Add(args));
            application.DescendantAdded += OnDescendantAdded;
            application.PageAppearing += OnPageAppearing;
            application.PageDisappearing += OnPageDisappearing;
            application.PropertyChanged += OnApplicationPropertyChanged;
            SetRoot(application.MainPage);
            application.NavigationProxy.Inner = this;
            MainLoop.Post(() =>
            {
                if (disposed)
                    return;
                started = true;
                application.SendStart();
                Top?.SendAppearing();
            });
        }

        /// <summary>The activity is gone: the shown page disappears.</summary>
        public void Stop()
        {
            if (started)
                Top?.SendDisappearing();
            started = false;
        }

        public void Dispose()
        {
            if (disposed)
                return;
            disposed = true;
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, "Xamarin.SendAlert");
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, "Xamarin.ShowActionSheet");
            application.DescendantAdded -= OnDescendantAdded;
            application.PageAppearing -= OnPageAppearing;
            application.PageDisappearing -= OnPageDisappearing;
            application.PropertyChanged -= OnApplicationPropertyChanged;
            if (application.NavigationProxy?.Inner == this)
                application.NavigationProxy.Inner = null;
            PendingAlerts.Clear();
            PendingActionSheets.Clear();
        }

        /// <summary>True when the top page handled it (or a modal page was closed).</summary>
        public bool SendBackButtonPressed()
        {
            if (modals.Count > 0)
            {
                if (!modals[modals.Count - 1].SendBackButtonPressed())
                    application.NavigationProxy.PopModalAsync();
                return true;
            }
            return root != null && root.SendBackButtonPressed();
        }

        private void SetRoot(Page page)
        {
            if (page == root)
                return;
            var old = root;
            root = page;
            if (started && modals.Count == 0)
                old?.SendDisappearing();
            if (page == null)
                return;
            Enable(page);
            page.Layout(Screen);
            Console.WriteLine("Forms: main page " + Name(page));
            if (started && modals.Count == 0)
                page.SendAppearing();
        }

        private void OnApplicationPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(FormsApplication.MainPage))
                SetRoot(application.MainPage);
        }

        // Forms raises this for each element added and for each one below it.
        private void OnDescendantAdded(object sender, ElementEventArgs e)
        {
            EnableOne(e.Element);
        }

        private void OnPageAppearing(object sender, Page page)
        {
            if (!(page is NavigationPage))
                Console.WriteLine("Forms: appearing " + Name(page));
        }

        private void OnPageDisappearing(object sender, Page page)
        {
            if (!(page is NavigationPage))
                Console.WriteLine("Forms: disappearing " + Name(page));
        }

        /// <summary>What a renderer's creation does: the element and all below it are platform-enabled.</summary>
        private void Enable(Element element)
        {
            EnableOne(element);
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
                Enable(child);
        }

        private void EnableOne(Element element)
        {
            if (element is VisualElement visual)
                visual.IsPlatformEnabled = true;
            if (!hooked.TryGetValue(element, out _))
            {
                hooked.Add(element, null);
                if (element is NavigationPage navigation)
                    Hook(navigation);
                else if (element is ScrollView scrollView)
                    ((IScrollViewController)scrollView).ScrollToRequested += OnScrollToRequested;
            }
        }

        private void Hook(NavigationPage navigation)
        {
            shown.AddOrUpdate(navigation, navigation.CurrentPage);
            var controller = (INavigationPageController)navigation;
            controller.PushRequested += (s, e) =>
            {
                Enable(e.Page);
                e.Page.Layout(Screen);
                Console.WriteLine("Forms: push " + Name(e.Page));
                ShowCurrent(navigation);
            };
            navigation.Popped += (s, e) =>
            {
                Console.WriteLine("Forms: pop " + Name(e.Page));
                ShowCurrent(navigation);
            };
            controller.PopToRootRequested += (s, e) =>
            {
                Console.WriteLine("Forms: pop to root " + Name(e.Page));
                ShowCurrent(navigation);
            };
            controller.InsertPageBeforeRequested += (s, e) => Enable(e.Page);
        }

        /// <summary>The navigation page's current page appears in place of the one it showed.</summary>
        private void ShowCurrent(NavigationPage navigation)
        {
            var page = navigation.CurrentPage;
            shown.TryGetValue(navigation, out var was);
            if (was == page)
                return;
            shown.AddOrUpdate(navigation, page);
            if (!started || !IsShown(navigation))
                return;
            if (was != null)
                Disappear(was);
            page?.SendAppearing();
        }

        /// <summary>
        /// A page already taken off its navigation page is no longer in the app, whose
        /// PageDisappearing prints the others: this one is printed here.
        /// </summary>
        private void Disappear(Page page)
        {
            Element element = page;
            while (element != null && !(element is FormsApplication))
                element = element.Parent;
            if (element != null || page is NavigationPage)
            {
                page.SendDisappearing();
                return;
            }
            EventHandler print = (s, e) => Console.WriteLine("Forms: disappearing " + Name(page));
            page.Disappearing += print;
            page.SendDisappearing();
            page.Disappearing -= print;
        }

        /// <summary>Whether the page is within the top page (the top modal, else the main page).</summary>
        private bool IsShown(Page page)
        {
            Element element = page;
            while (element.Parent is Page parent)
                element = parent;
            return element == Top;
        }

        private void OnScrollToRequested(object sender, ScrollToRequestedEventArgs e)
        {
            var scrollView = (ScrollView)sender;
            var controller = (IScrollViewController)scrollView;
            var target = e.Mode == ScrollToMode.Element
                ? controller.GetScrollPositionForElement((VisualElement)e.Element, e.Position)
                : new Point(e.ScrollX, e.ScrollY);
            double x = Math.Max(0, Math.Min(target.X, scrollView.ContentSize.Width - scrollView.Width));
            double y = Math.Max(0, Math.Min(target.Y, scrollView.ContentSize.Height - scrollView.Height));
            // The clamped position is set in one posted step and e.ShouldAnimate is ignored,
            // whereas the Xamarin.Forms renderer scrolls the native view, animated when asked, and
            // sends the finish once it stops.
            MainLoop.Post(() =>
            {
                controller.SetScrolledPosition(x, y);
                controller.SendScrollFinished();
            });
        }

        public Task PushModalAsync(Page modal)
        {
            return PushModalAsync(modal, true);
        }

        public Task PushModalAsync(Page modal, bool animated)
        {
            var below = Top;
            modals.Add(modal);
            Enable(modal);
            modal.Layout(Screen);
            Console.WriteLine("Forms: modal push " + Name(modal));
            if (started)
            {
                below?.SendDisappearing();
                modal.SendAppearing();
            }
            // The animated flag is ignored and the returned task is already complete, whereas
            // Xamarin.Forms runs the modal transition and completes the task when it ends.
            return Task.CompletedTask;
        }

        public Task<Page> PopModalAsync()
        {
            return PopModalAsync(true);
        }

        public Task<Page> PopModalAsync(bool animated)
        {
            if (modals.Count == 0)
                throw new InvalidOperationException("PopModalAsync: there is no modal page.");
            var modal = modals[modals.Count - 1];
            modals.RemoveAt(modals.Count - 1);
            Console.WriteLine("Forms: modal pop " + Name(modal));
            if (started)
            {
                modal.SendDisappearing();
                Top?.SendAppearing();
            }
            return Task.FromResult(modal);
        }

        public Task PushAsync(Page page)
        {
            return PushAsync(page, true);
        }

        public Task PushAsync(Page page, bool animated)
        {
            throw new InvalidOperationException("PushAsync is not supported globally on Android, please use a NavigationPage.");
        }

        public Task<Page> PopAsync()
        {
            return PopAsync(true);
        }

        public Task<Page> PopAsync(bool animated)
        {
            throw new InvalidOperationException("PopAsync is not supported globally on Android, please use a NavigationPage.");
        }

        public Task PopToRootAsync()
        {
            return PopToRootAsync(true);
        }

        public Task PopToRootAsync(bool animated)
        {
            throw new InvalidOperationException("PopToRootAsync is not supported globally on Android, please use a NavigationPage.");
        }

        public void InsertPageBefore(Page page, Page before)
        {
            throw new InvalidOperationException("InsertPageBefore is not supported globally on Android, please use a NavigationPage.");
        }

        public void RemovePage(Page page)
        {
            throw new InvalidOperationException("RemovePage is not supported globally on Android, please use a NavigationPage.");
        }

        internal static string Name(Page page)
        {
            if (page == null)
                return "(none)";
            if (page is NavigationPage navigation)
                return "NavigationPage(" + Name(navigation.CurrentPage) + ")";
            return page.GetType().FullName + (string.IsNullOrEmpty(page.Title) ? "" : " \"" + page.Title + "\"");
        }
    }
}
