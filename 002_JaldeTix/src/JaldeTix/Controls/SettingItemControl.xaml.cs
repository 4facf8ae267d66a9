/*
 * Defines a settings-row view whose title, icon image, icon background colour, drop shadow and
 * right-image visibility are exposed as bindable properties, so a page can set or bind each one
 * from XAML. Each static BindableProperty registers a slot on the control, and the matching
 * instance property reads and writes that slot through GetValue and SetValue, so bindings and
 * direct assignments share one value. The constructor then loads the control's markup.
 */
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;


namespace JaldeTix.Controls
{
    public partial class SettingItemControl : ContentView
    {
        /// <summary>
        /// The default mode is TwoWay, so a binding that names no mode also writes changes made on
        /// the control back to its source; with the null default, the title is empty until
        /// something sets it.
        /// </summary>
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(propertyName: "Title",
                                                                           returnType: typeof(string),
                                                                           declaringType: typeof(SettingItemControl),
                                                                           defaultValue: null,
                                                                           defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty IconImageSourceProperty = BindableProperty.Create(propertyName: "IconImageSource",
                                                                            returnType: typeof(ImageSource),
                                                                            declaringType: typeof(SettingItemControl),
                                                                            defaultValue: null,
                                                                            defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// Color is a value type, so the default is default(Color) rather than null.
        /// </summary>
        public static readonly BindableProperty IconBackgroundColorProperty = BindableProperty.Create(propertyName: "IconBackgroundColor",
                                                                            returnType: typeof(Color),
                                                                            declaringType: typeof(SettingItemControl),
                                                                            defaultValue: default(Color),
                                                                            defaultBindingMode: BindingMode.TwoWay);
        public static readonly BindableProperty ShadowMarkupProperty = BindableProperty.Create(propertyName: "ShadowMarkup",
                                                                            returnType: typeof(DropShadow),
                                                                            declaringType: typeof(SettingItemControl),
                                                                            defaultValue: null,
                                                                            defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// Its default is true, so the right image shows unless a page sets this to false.
        /// </summary>
        public static readonly BindableProperty IsVisibleRightImageProperty = BindableProperty.Create(propertyName: "IsVisibleRightImage",
                                                                    returnType: typeof(bool),
                                                                    declaringType: typeof(SettingItemControl),
                                                                    defaultValue: true,
                                                                    defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// Each wrapper's name matches the propertyName given to Create, so XAML setters and
        /// bindings on Title and the other properties reach the registered slots.
        /// </summary>
        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
        public ImageSource IconImageSource { get => (ImageSource)GetValue(IconImageSourceProperty); set => SetValue(IconImageSourceProperty, value); }
        public Color IconBackgroundColor { get => (Color)GetValue(IconBackgroundColorProperty); set => SetValue(IconBackgroundColorProperty, value); }
        public DropShadow ShadowMarkup { get => (DropShadow)GetValue(ShadowMarkupProperty); set => SetValue(ShadowMarkupProperty, value); }
        public bool IsVisibleRightImage { get => (bool)GetValue(IsVisibleRightImageProperty); set => SetValue(IsVisibleRightImageProperty, value); }
        public SettingItemControl()
        {
            // Builds the child elements declared in the paired XAML; without this call the view
            // has no content.
            InitializeComponent();
        }
    }
}
