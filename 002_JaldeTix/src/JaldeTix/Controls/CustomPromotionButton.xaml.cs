/*
 * Promotion button built on a PancakeView panel, with bindable properties for its images, margin,
 * text, colour and promotion type. The properties only store values. None registers a change
 * callback, so setting SelectedImageSource or UnselectedImageSource does not change what is shown.
 * A caller picks one of the two and hands it to SetCurrentImageSource. It then calls
 * SetCurrentTextState with the same selection flag so the label matches the image. Both methods
 * write to the image and text elements created by InitializeComponent, so they only work on a
 * constructed instance.
 */
using JaldeTix.Models.Enums;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeTix.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomPromotionButton : Xamarin.Forms.PancakeView.PancakeView
    {
        /// <summary>
        /// Stored OneWay with no callback, so a bound value is not displayed until a caller passes
        /// it to SetCurrentImageSource.
        /// </summary>
        public static readonly BindableProperty UnselectedImageSourceProperty = BindableProperty.Create(
            propertyName: nameof(UnselectedImageSource),
            returnType: typeof(ImageSource),
            declaringType: typeof(CustomPromotionButton),
            defaultValue: default(ImageSource),
            defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty SelectedImageSourceProperty = BindableProperty.Create(
            propertyName: nameof(SelectedImageSource),
            returnType: typeof(ImageSource),
            declaringType: typeof(CustomPromotionButton),
            defaultValue: default(ImageSource),
            defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty InternalImageMarginProperty = BindableProperty.Create(
            propertyName: nameof(InternalImageMargin),
            returnType: typeof(Thickness),
            declaringType: typeof(CustomPromotionButton),
            defaultValue: default(Thickness),
            defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// The code uses this colour as the label's text colour in the selected state. Nothing here
        /// applies it to a shadow.
        /// </summary>
        public static readonly BindableProperty SelectedShadowColorProperty = BindableProperty.Create(
            propertyName: nameof(SelectedShadowColor),
            returnType: typeof(Color),
            declaringType: typeof(CustomPromotionButton),
            defaultValue: default(Color),
            defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty TextProperty = BindableProperty.Create(
            propertyName: nameof(Text),
            returnType: typeof(string),
            declaringType: typeof(CustomPromotionButton),
            defaultValue: default(string),
            defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// Reads as TypePromotionEnum.Todas until set. This class only stores it for callers and
        /// never reads it itself.
        /// </summary>
        public static readonly BindableProperty TypePromotionProperty = BindableProperty.Create(
            propertyName: nameof(TypePromotion),
            returnType: typeof(TypePromotionEnum),
            declaringType: typeof(CustomPromotionButton),
            defaultValue: TypePromotionEnum.Todas,
            defaultBindingMode: BindingMode.OneWay);

        public ImageSource UnselectedImageSource
        {
            get { return (ImageSource)GetValue(UnselectedImageSourceProperty); }
            set { SetValue(UnselectedImageSourceProperty, value); }
        }

        public ImageSource SelectedImageSource
        {
            get { return (ImageSource)GetValue(SelectedImageSourceProperty); }
            set { SetValue(SelectedImageSourceProperty, value); }
        }

        public Thickness InternalImageMargin
        {
            get { return (Thickness)GetValue(InternalImageMarginProperty); }
            set { SetValue(InternalImageMarginProperty, value); }
        }

        public Color SelectedShadowColor
        {
            get { return (Color)GetValue(SelectedShadowColorProperty); }
            set { SetValue(SelectedShadowColorProperty, value); }
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public TypePromotionEnum TypePromotion
        {
            get { return (TypePromotionEnum)GetValue(TypePromotionProperty); }
            set { SetValue(TypePromotionProperty, value); }
        }

        /// <summary>
        /// InitializeComponent creates the image and text elements that SetCurrentImageSource and
        /// SetCurrentTextState write to.
        /// </summary>
        public CustomPromotionButton()
        {
            InitializeComponent();
        }

        public void SetCurrentImageSource(ImageSource currentImageSource)
        {
            // Sets the displayed image directly, bypassing both image properties, so the caller
            // decides which state to show.
            image.Source = currentImageSource;
        }

        /// <summary>
        /// Restyles only the label. The image must be switched separately, so call this together
        /// with SetCurrentImageSource to keep the two in step.
        /// </summary>
        public void SetCurrentTextState(bool isSelected)
        {
            if (isSelected)
            {
                // When selected, the text takes SelectedShadowColor and MontserratBold, making the
                // chosen button stand out.
                text.TextColor = SelectedShadowColor;
                text.FontFamily = "MontserratBold";
            }
            else
            {
                // The unselected colour is fixed to gray rather than coming from a bindable
                // property, so it cannot be set from XAML or a binding.
                text.TextColor = Color.Gray;
                text.FontFamily = "MontserratRegular";
            }
        }
    }
}
