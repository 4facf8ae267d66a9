// Stand-in for Xamarin.Forms: Application and pages (Page, ContentPage, NavigationPage, TabbedPage), Appearing/Disappearing, alerts.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using StandIn;

namespace Xamarin.Forms
{
    public class Application : Element
    {
        static Application current;
        Page mainPage;
        internal readonly List<Page> Modals = new List<Page>();
        internal bool Started;

        public Application() { current = this; }

        public static Application Current { get => current; set => current = value; }

        public Page MainPage
        {
            get => mainPage;
            set
            {
                // A null page is accepted here and leaves no main page, whereas Xamarin.Forms
                // throws ArgumentNullException for a null MainPage.
                if (mainPage == value) return;
                var old = mainPage;
                OnPropertyChanging();
                if (old != null)
                {
                    if (Started && Modals.Count == 0) old.SendDisappearing();
                    RemoveLogical(old);
                }
                mainPage = value;
                if (value != null) AddLogical(value, 0);
                OnPropertyChanged();
                if (value != null && Started && Modals.Count == 0) value.SendAppearing();
            }
        }

        ResourceDictionary resources;
        internal bool HasResources => resources != null;
        public ResourceDictionary Resources
        {
            get { if (resources == null) { resources = new ResourceDictionary(); resources.Changed += ResourcesChanged; } return resources; }
            set
            {
                if (resources != null) resources.Changed -= ResourcesChanged;
                resources = value;
                if (resources != null) resources.Changed += ResourcesChanged;
                ResourcesChanged();
            }
        }
        void ResourcesChanged() { foreach (var p in LogicalChildren.OfType<VisualElement>().ToArray()) p.RefreshImplicitStyles(); }

        public IDictionary<string, object> Properties { get; } = new Dictionary<string, object>();
        /// <summary>
        /// The theme is fixed to Light here, unlike Xamarin.Forms, which reports the device's
        /// current theme.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public OSAppTheme UserAppTheme { get; set; }
        /// <summary>
        /// The task completes without storing anything, so Properties starts empty on every run.
        /// Xamarin.Forms writes Properties to storage here and loads them again on the next launch.
        /// </summary>
        public Task SavePropertiesAsync() => Task.CompletedTask;

        protected virtual void OnStart() { }
        protected virtual void OnSleep() { }
        protected virtual void OnResume() { }

        // Stand-in helpers called by the Android head: start shows MainPage, sleep/resume hide and show the shown page.
        public void SendStart()
        {
            OnStart();
            Started = true;
            TopPage?.SendAppearing();
        }
        public void SendSleep() { OnSleep(); TopPage?.SendDisappearing(); }
        public void SendResume() { OnResume(); TopPage?.SendAppearing(); }

        internal Page TopPage => Modals.Count > 0 ? Modals[Modals.Count - 1] : mainPage;

        // Stand-in helper for the device's "back": the shown page may handle it, else the modal or navigation stack pops.
        // Returns false when nothing was left to go back to (Android would then close the activity).
        public bool SendBackButtonPressed()
        {
            var top = TopPage;
            if (top == null) return false;
            if (top.SendBackButtonPressed()) return true;
            if (Modals.Count > 0) { Page.AppNavigation.PopModalAsync(); return true; }
            return false;
        }
    }

    public interface INavigation
    {
        IReadOnlyList<Page> NavigationStack { get; }
        IReadOnlyList<Page> ModalStack { get; }
        Task PushAsync(Page page);
        Task PushAsync(Page page, bool animated);
        Task<Page> PopAsync();
        Task<Page> PopAsync(bool animated);
        Task PopToRootAsync();
        Task PopToRootAsync(bool animated);
        Task PushModalAsync(Page page);
        Task PushModalAsync(Page page, bool animated);
        Task<Page> PopModalAsync();
        Task<Page> PopModalAsync(bool animated);
        void InsertPageBefore(Page page, Page before);
        void RemovePage(Page page);
    }

    internal sealed class AppNavigation : INavigation
    {
        static Application App => Application.Current ?? throw new InvalidOperationException("There is no Application.Current");
        static NavigationPage Nav => App.MainPage as NavigationPage ?? throw new InvalidOperationException("PushAsync is not supported globally on Android, please use a NavigationPage.");

        public IReadOnlyList<Page> NavigationStack
        {
            get
            {
                var main = Application.Current?.MainPage;
                if (main is NavigationPage np) return np.Stack.ToList();
                return main == null ? new List<Page>() : new List<Page> { main };
            }
        }
        public IReadOnlyList<Page> ModalStack => Application.Current?.Modals.ToList() ?? new List<Page>();
        public Task PushAsync(Page page) => Nav.PushAsync(page);
        public Task PushAsync(Page page, bool animated) => Nav.PushAsync(page);
        public Task<Page> PopAsync() => Nav.PopAsync();
        public Task<Page> PopAsync(bool animated) => Nav.PopAsync();
        public Task PopToRootAsync() => Nav.PopToRootAsync();
        public Task PopToRootAsync(bool animated) => Nav.PopToRootAsync();
        public Task PushModalAsync(Page page, bool animated) => PushModalAsync(page);
        public Task<Page> PopModalAsync(bool animated) => PopModalAsync();
        public void InsertPageBefore(Page page, Page before) => Nav.InsertPageBefore(page, before);
        public void RemovePage(Page page) => Nav.RemovePage(page);

        public Task PushModalAsync(Page page)
        {
            var app = App;
            var shown = app.Started;
            if (shown) app.TopPage?.SendDisappearing();
            app.Modals.Add(page);
            app.AddLogical(page);
            if (shown) page.SendAppearing();
            return Task.CompletedTask;
        }

        public Task<Page> PopModalAsync()
        {
            var app = App;
            if (app.Modals.Count == 0) return Task.FromResult<Page>(null);
            var top = app.Modals[app.Modals.Count - 1];
            top.SendDisappearing();
            app.Modals.RemoveAt(app.Modals.Count - 1);
            app.RemoveLogical(top);
            if (app.Started) app.TopPage?.SendAppearing();
            return Task.FromResult(top);
        }
    }

    public class Page : VisualElement
    {
        internal static readonly INavigation AppNavigation = new AppNavigation();
        bool appeared;

        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(Page));
        public static readonly BindableProperty IconImageSourceProperty = BindableProperty.Create(nameof(IconImageSource), typeof(ImageSource), typeof(Page));
        public static readonly BindableProperty BackgroundImageSourceProperty = BindableProperty.Create(nameof(BackgroundImageSource), typeof(ImageSource), typeof(Page));
        public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(Page), default(Thickness));
        public static readonly BindableProperty IsBusyProperty = BindableProperty.Create(nameof(IsBusy), typeof(bool), typeof(Page), false);

        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
        public ImageSource IconImageSource { get => (ImageSource)GetValue(IconImageSourceProperty); set => SetValue(IconImageSourceProperty, value); }
        public ImageSource BackgroundImageSource { get => (ImageSource)GetValue(BackgroundImageSourceProperty); set => SetValue(BackgroundImageSourceProperty, value); }
        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
        public bool IsBusy { get => (bool)GetValue(IsBusyProperty); set => SetValue(IsBusyProperty, value); }

        IList<ToolbarItem> toolbarItems;
        public IList<ToolbarItem> ToolbarItems => toolbarItems ?? (toolbarItems = new HookList<ToolbarItem>((t, i) => t.Parent = this, t => { if (t.Parent == this) t.Parent = null; }));
        internal override IEnumerable<Element> ContextChildren => toolbarItems == null ? base.ContextChildren : base.ContextChildren.Concat(toolbarItems);

        /// <summary>
        /// Every page shares the same global navigation, which goes to Application.Current.MainPage
        /// and throws unless that is a NavigationPage. In Xamarin.Forms, a page's Navigation
        /// reaches the NavigationPage that contains it, even one inside a TabbedPage or shown
        /// modally.
        /// </summary>
        public INavigation Navigation => AppNavigation;

        public event EventHandler Appearing;
        public event EventHandler Disappearing;
        protected virtual void OnAppearing() { }
        protected virtual void OnDisappearing() { }
        protected virtual bool OnBackButtonPressed() => false;
        public bool SendBackButtonPressed() => OnBackButtonPressed();

        // The page (inside a container) that shows along with this one.
        internal virtual Page ShownChild => null;
        public bool IsAppeared => appeared;

        public void SendAppearing()
        {
            if (appeared) return;
            appeared = true;
            OnAppearing();
            Appearing?.Invoke(this, EventArgs.Empty);
            ShownChild?.SendAppearing();
        }

        public void SendDisappearing()
        {
            if (!appeared) return;
            appeared = false;
            ShownChild?.SendDisappearing();
            OnDisappearing();
            Disappearing?.Invoke(this, EventArgs.Empty);
        }

        public Task DisplayAlert(string title, string message, string cancel) => Phone.Ask(title, message, cancel);

        public async Task<bool> DisplayAlert(string title, string message, string accept, string cancel) =>
            await Phone.Ask(title, message, accept, cancel) == accept;

        public Task<string> DisplayActionSheet(string title, string cancel, string destruction, params string[] buttons)
        {
            var all = new List<string>(buttons ?? new string[0]);
            if (destruction != null) all.Add(destruction);
            if (cancel != null) all.Add(cancel);
            return Phone.Ask(title, null, all.ToArray());
        }

        /// <summary>
        /// ForceLayout does nothing, and LayoutChildren is never called here, since no layout pass
        /// runs. Xamarin.Forms lays out the page's children on each layout pass.
        /// </summary>
        public void ForceLayout() { }
        protected virtual void LayoutChildren(double x, double y, double width, double height) { }
    }

    [ContentProperty("Content")]
    public class ContentPage : Page
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(ContentPage), null,
            propertyChanged: (b, o, n) => { var p = (ContentPage)b; p.RemoveLogical((View)o); p.AddLogical((View)n, 0); });
        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
    }

    public class NavigationPage : Page
    {
        internal readonly List<Page> Stack = new List<Page>();

        public static readonly BindableProperty BarBackgroundColorProperty = BindableProperty.Create(nameof(BarBackgroundColor), typeof(Color), typeof(NavigationPage), Color.Default);
        public static readonly BindableProperty BarBackgroundProperty = BindableProperty.Create(nameof(BarBackground), typeof(Brush), typeof(NavigationPage));
        public static readonly BindableProperty BarTextColorProperty = BindableProperty.Create(nameof(BarTextColor), typeof(Color), typeof(NavigationPage), Color.Default);
        public static readonly BindableProperty HasNavigationBarProperty = BindableProperty.CreateAttached("HasNavigationBar", typeof(bool), typeof(NavigationPage), true);
        public static readonly BindableProperty HasBackButtonProperty = BindableProperty.CreateAttached("HasBackButton", typeof(bool), typeof(NavigationPage), true);
        public static readonly BindableProperty BackButtonTitleProperty = BindableProperty.CreateAttached("BackButtonTitle", typeof(string), typeof(NavigationPage));
        public static readonly BindableProperty TitleViewProperty = BindableProperty.CreateAttached("TitleView", typeof(View), typeof(NavigationPage));
        public static readonly BindableProperty TitleIconImageSourceProperty = BindableProperty.CreateAttached("TitleIconImageSource", typeof(ImageSource), typeof(NavigationPage));
        public static readonly BindableProperty IconColorProperty = BindableProperty.CreateAttached("IconColor", typeof(Color), typeof(NavigationPage), Color.Default);

        public static bool GetHasNavigationBar(BindableObject page) => (bool)page.GetValue(HasNavigationBarProperty);
        public static void SetHasNavigationBar(BindableObject page, bool value) => page.SetValue(HasNavigationBarProperty, value);
        public static bool GetHasBackButton(BindableObject page) => (bool)page.GetValue(HasBackButtonProperty);
        public static void SetHasBackButton(BindableObject page, bool value) => page.SetValue(HasBackButtonProperty, value);
        public static string GetBackButtonTitle(BindableObject page) => (string)page.GetValue(BackButtonTitleProperty);
        public static void SetBackButtonTitle(BindableObject page, string value) => page.SetValue(BackButtonTitleProperty, value);
        public static View GetTitleView(BindableObject bindable) => (View)bindable.GetValue(TitleViewProperty);
        public static void SetTitleView(BindableObject bindable, View value) => bindable.SetValue(TitleViewProperty, value);
        public static ImageSource GetTitleIconImageSource(BindableObject bindable) => (ImageSource)bindable.GetValue(TitleIconImageSourceProperty);
        public static void SetTitleIconImageSource(BindableObject bindable, ImageSource value) => bindable.SetValue(TitleIconImageSourceProperty, value);
        public static Color GetIconColor(BindableObject bindable) => (Color)bindable.GetValue(IconColorProperty);
        public static void SetIconColor(BindableObject bindable, Color value) => bindable.SetValue(IconColorProperty, value);

        public NavigationPage() { }
        public NavigationPage(Page root) { PushCore(root); }

        public Color BarBackgroundColor { get => (Color)GetValue(BarBackgroundColorProperty); set => SetValue(BarBackgroundColorProperty, value); }
        public Brush BarBackground { get => (Brush)GetValue(BarBackgroundProperty); set => SetValue(BarBackgroundProperty, value); }
        public Color BarTextColor { get => (Color)GetValue(BarTextColorProperty); set => SetValue(BarTextColorProperty, value); }
        public Page CurrentPage => Stack.LastOrDefault();
        public Page RootPage => Stack.FirstOrDefault();
        internal override Page ShownChild => CurrentPage;

        public event EventHandler<NavigationEventArgs> Pushed;
        public event EventHandler<NavigationEventArgs> Popped;
        public event EventHandler<NavigationEventArgs> PoppedToRoot;

        void PushCore(Page page)
        {
            if (page == null) throw new ArgumentNullException(nameof(page));
            // Only a page already on this stack is refused here, so a page with another parent is
            // accepted. Xamarin.Forms throws when the page has any parent.
            if (Stack.Contains(page)) throw new InvalidOperationException("Page must not already have a parent.");
            Stack.Add(page);
            AddLogical(page);
            OnPropertyChanged(nameof(CurrentPage));
            if (Stack.Count == 1) OnPropertyChanged(nameof(RootPage));
        }

        public Task PushAsync(Page page) => PushAsync(page, true);
        public Task PushAsync(Page page, bool animated)
        {
            var old = CurrentPage;
            var shown = IsAppeared;
            if (shown) old?.SendDisappearing();
            PushCore(page);
            if (shown) page.SendAppearing();
            Pushed?.Invoke(this, new NavigationEventArgs(page));
            return Task.CompletedTask;
        }

        public Task<Page> PopAsync() => PopAsync(true);
        public Task<Page> PopAsync(bool animated)
        {
            if (Stack.Count <= 1) return Task.FromResult<Page>(null);
            var top = Stack[Stack.Count - 1];
            var shown = IsAppeared;
            if (shown) top.SendDisappearing();
            Stack.RemoveAt(Stack.Count - 1);
            RemoveLogical(top);
            OnPropertyChanged(nameof(CurrentPage));
            if (shown) CurrentPage.SendAppearing();
            Popped?.Invoke(this, new NavigationEventArgs(top));
            return Task.FromResult(top);
        }

        public Task PopToRootAsync() => PopToRootAsync(true);
        public Task PopToRootAsync(bool animated)
        {
            if (Stack.Count <= 1) return Task.CompletedTask;
            var shown = IsAppeared;
            if (shown) CurrentPage.SendDisappearing();
            var popped = Stack.Skip(1).ToList();
            Stack.RemoveRange(1, Stack.Count - 1);
            foreach (var p in popped) RemoveLogical(p);
            OnPropertyChanged(nameof(CurrentPage));
            if (shown) CurrentPage.SendAppearing();
            PoppedToRoot?.Invoke(this, new NavigationEventArgs(RootPage));
            return Task.CompletedTask;
        }

        public void InsertPageBefore(Page page, Page before)
        {
            // A page that is already on the stack is inserted a second time here, and a null page
            // is not checked. Xamarin.Forms throws ArgumentException or ArgumentNullException in
            // these cases.
            var i = Stack.IndexOf(before);
            if (i < 0) throw new ArgumentException("before must be a child of the NavigationPage", nameof(before));
            Stack.Insert(i, page);
            AddLogical(page);
            if (i == 0) OnPropertyChanged(nameof(RootPage));
        }

        public void RemovePage(Page page)
        {
            // When the current page is also the root, PopAsync returns null and nothing changes,
            // and removing a page that is not on the stack is silently ignored. Xamarin.Forms
            // throws InvalidOperationException for the first case and ArgumentException for the
            // second.
            if (page == CurrentPage) { PopAsync(); return; }
            if (Stack.Remove(page)) RemoveLogical(page);
        }

        protected override bool OnBackButtonPressed()
        {
            if (CurrentPage != null && CurrentPage.SendBackButtonPressed()) return true;
            if (Stack.Count > 1) { PopAsync(); return true; }
            return false;
        }
    }

    public class NavigationEventArgs : EventArgs
    {
        public NavigationEventArgs(Page page) { Page = page; }
        public Page Page { get; }
    }

    [ContentProperty("Children")]
    public abstract class MultiPage<T> : Page where T : Page
    {
        T current;
        readonly HookList<T> children;

        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(MultiPage<>), null, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => { if (n is T p) ((MultiPage<T>)b).CurrentPage = p; });

        protected MultiPage()
        {
            children = new HookList<T>((p, i) =>
            {
                AddLogical(p, i);
                if (current == null) CurrentPage = p;
            }, p =>
            {
                RemoveLogical(p);
                if (current == p) CurrentPage = children.FirstOrDefault();
            });
        }

        public IList<T> Children => children;
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        internal override Page ShownChild => current;

        public T CurrentPage
        {
            get => current;
            set
            {
                if (current == value) return;
                var old = current;
                OnPropertyChanging();
                current = value;
                OnPropertyChanged();
                SelectedItem = value;
                OnCurrentPageChanged();
                if (IsAppeared) { old?.SendDisappearing(); value?.SendAppearing(); }
            }
        }

        public event EventHandler CurrentPageChanged;
        protected virtual void OnCurrentPageChanged() => CurrentPageChanged?.Invoke(this, EventArgs.Empty);
    }

    public class TabbedPage : MultiPage<Page>
    {
        public static readonly BindableProperty BarBackgroundColorProperty = BindableProperty.Create(nameof(BarBackgroundColor), typeof(Color), typeof(TabbedPage), Color.Default);
        public static readonly BindableProperty BarBackgroundProperty = BindableProperty.Create(nameof(BarBackground), typeof(Brush), typeof(TabbedPage));
        public static readonly BindableProperty BarTextColorProperty = BindableProperty.Create(nameof(BarTextColor), typeof(Color), typeof(TabbedPage), Color.Default);
        public static readonly BindableProperty SelectedTabColorProperty = BindableProperty.Create(nameof(SelectedTabColor), typeof(Color), typeof(TabbedPage), Color.Default);
        public static readonly BindableProperty UnselectedTabColorProperty = BindableProperty.Create(nameof(UnselectedTabColor), typeof(Color), typeof(TabbedPage), Color.Default);
        public Color BarBackgroundColor { get => (Color)GetValue(BarBackgroundColorProperty); set => SetValue(BarBackgroundColorProperty, value); }
        public Brush BarBackground { get => (Brush)GetValue(BarBackgroundProperty); set => SetValue(BarBackgroundProperty, value); }
        public Color BarTextColor { get => (Color)GetValue(BarTextColorProperty); set => SetValue(BarTextColorProperty, value); }
        public Color SelectedTabColor { get => (Color)GetValue(SelectedTabColorProperty); set => SetValue(SelectedTabColorProperty, value); }
        public Color UnselectedTabColor { get => (Color)GetValue(UnselectedTabColorProperty); set => SetValue(UnselectedTabColorProperty, value); }
    }

    // Only its attached properties are used (set from XAML); there is no Shell here.
    public class Shell : Page
    {
        public static readonly BindableProperty NavBarHasShadowProperty = BindableProperty.CreateAttached("NavBarHasShadow", typeof(bool), typeof(Shell), false);
        public static readonly BindableProperty NavBarIsVisibleProperty = BindableProperty.CreateAttached("NavBarIsVisible", typeof(bool), typeof(Shell), true);
        public static bool GetNavBarHasShadow(BindableObject obj) => (bool)obj.GetValue(NavBarHasShadowProperty);
        public static void SetNavBarHasShadow(BindableObject obj, bool value) => obj.SetValue(NavBarHasShadowProperty, value);
        public static bool GetNavBarIsVisible(BindableObject obj) => (bool)obj.GetValue(NavBarIsVisibleProperty);
        public static void SetNavBarIsVisible(BindableObject obj, bool value) => obj.SetValue(NavBarIsVisibleProperty, value);
    }
}
