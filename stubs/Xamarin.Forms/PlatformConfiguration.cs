// Stand-in for Xamarin.Forms: PlatformConfiguration — iOS/Android platform-specific attached properties (stored, not acted on).
namespace Xamarin.Forms.PlatformConfiguration.iOSSpecific
{
    using FormsElement = Xamarin.Forms.BindableObject;

    public enum LargeTitleDisplayMode { Automatic, Always, Never }
    public enum UIModalPresentationStyle { FullScreen, FormSheet, Automatic, OverFullScreen, PageSheet }
    public enum UISearchBarStyle { Default, Prominent, Minimal }

    /// <summary>
    /// Xamarin.Forms also exposes these settings as fluent extensions, as in
    /// page.On&lt;iOS&gt;().SetUseSafeArea(true); this stub offers only the static Get and Set
    /// pairs on the element.
    /// </summary>
    public static class Page
    {
        public static readonly BindableProperty UseSafeAreaProperty = BindableProperty.CreateAttached("UseSafeArea", typeof(bool), typeof(Xamarin.Forms.Page), false);
        public static readonly BindableProperty LargeTitleDisplayProperty = BindableProperty.CreateAttached("LargeTitleDisplay", typeof(LargeTitleDisplayMode), typeof(Xamarin.Forms.Page), LargeTitleDisplayMode.Automatic);
        public static readonly BindableProperty ModalPresentationStyleProperty = BindableProperty.CreateAttached("ModalPresentationStyle", typeof(UIModalPresentationStyle), typeof(Xamarin.Forms.Page), UIModalPresentationStyle.FullScreen);
        public static bool GetUseSafeArea(FormsElement element) => (bool)element.GetValue(UseSafeAreaProperty);
        public static void SetUseSafeArea(FormsElement element, bool value) => element.SetValue(UseSafeAreaProperty, value);
        public static LargeTitleDisplayMode GetLargeTitleDisplay(FormsElement element) => (LargeTitleDisplayMode)element.GetValue(LargeTitleDisplayProperty);
        public static void SetLargeTitleDisplay(FormsElement element, LargeTitleDisplayMode value) => element.SetValue(LargeTitleDisplayProperty, value);
        public static UIModalPresentationStyle GetModalPresentationStyle(FormsElement element) => (UIModalPresentationStyle)element.GetValue(ModalPresentationStyleProperty);
        public static void SetModalPresentationStyle(FormsElement element, UIModalPresentationStyle value) => element.SetValue(ModalPresentationStyleProperty, value);
    }

    public static class SearchBar
    {
        public static readonly BindableProperty SearchBarStyleProperty = BindableProperty.CreateAttached("SearchBarStyle", typeof(UISearchBarStyle), typeof(Xamarin.Forms.SearchBar), UISearchBarStyle.Default);
        public static UISearchBarStyle GetSearchBarStyle(FormsElement element) => (UISearchBarStyle)element.GetValue(SearchBarStyleProperty);
        public static void SetSearchBarStyle(FormsElement element, UISearchBarStyle value) => element.SetValue(SearchBarStyleProperty, value);
    }
}

namespace Xamarin.Forms.PlatformConfiguration.AndroidSpecific
{
    using FormsElement = Xamarin.Forms.BindableObject;

    public enum ToolbarPlacement { Default, Top, Bottom }

    /// <summary>
    /// As with Page, there are no On&lt;Android&gt;() fluent extensions here; the values are set
    /// and read only through these static methods.
    /// </summary>
    public static class TabbedPage
    {
        public static readonly BindableProperty ToolbarPlacementProperty = BindableProperty.CreateAttached("ToolbarPlacement", typeof(ToolbarPlacement), typeof(Xamarin.Forms.TabbedPage), ToolbarPlacement.Top);
        public static readonly BindableProperty IsSwipePagingEnabledProperty = BindableProperty.CreateAttached("IsSwipePagingEnabled", typeof(bool), typeof(Xamarin.Forms.TabbedPage), true);
        public static readonly BindableProperty IsSmoothScrollEnabledProperty = BindableProperty.CreateAttached("IsSmoothScrollEnabled", typeof(bool), typeof(Xamarin.Forms.TabbedPage), true);
        public static ToolbarPlacement GetToolbarPlacement(FormsElement element) => (ToolbarPlacement)element.GetValue(ToolbarPlacementProperty);
        public static void SetToolbarPlacement(FormsElement element, ToolbarPlacement value) => element.SetValue(ToolbarPlacementProperty, value);
        public static bool GetIsSwipePagingEnabled(FormsElement element) => (bool)element.GetValue(IsSwipePagingEnabledProperty);
        public static void SetIsSwipePagingEnabled(FormsElement element, bool value) => element.SetValue(IsSwipePagingEnabledProperty, value);
        public static bool GetIsSmoothScrollEnabled(FormsElement element) => (bool)element.GetValue(IsSmoothScrollEnabledProperty);
        public static void SetIsSmoothScrollEnabled(FormsElement element, bool value) => element.SetValue(IsSmoothScrollEnabledProperty, value);
    }
}
