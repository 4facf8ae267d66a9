// Stand-in for Xamarin.Forms.PancakeView: a ContentView with corner radius, shadow and border (kept, not drawn),
// and the markup extensions the XAML writes ({pancake:ShadowMarkup}, {pancake:BorderMarkup}, {pancake:Shadow}).
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Xamarin.Forms.PancakeView
{
    /// <summary>
    /// Unlike the library's DropShadow, this one has no Offset property, so a shadow here carries
    /// only colour, opacity and blur radius.
    /// </summary>
    public class DropShadow : BindableObject
    {
        public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(DropShadow), Color.Black);
        public static readonly BindableProperty OpacityProperty = BindableProperty.Create(nameof(Opacity), typeof(float), typeof(DropShadow), 0.4f);
        public static readonly BindableProperty BlurRadiusProperty = BindableProperty.Create(nameof(BlurRadius), typeof(float), typeof(DropShadow), 10f);

        public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
        public float Opacity { get => (float)GetValue(OpacityProperty); set => SetValue(OpacityProperty, value); }
        public float BlurRadius { get => (float)GetValue(BlurRadiusProperty); set => SetValue(BlurRadiusProperty, value); }
    }

    /// <summary>
    /// The library's Border also carries dash pattern, drawing style and gradient settings; this
    /// one keeps only colour and thickness.
    /// </summary>
    public class Border : BindableObject
    {
        public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(Border), Color.Default);
        public static readonly BindableProperty ThicknessProperty = BindableProperty.Create(nameof(Thickness), typeof(int), typeof(Border));

        public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
        public int Thickness { get => (int)GetValue(ThicknessProperty); set => SetValue(ThicknessProperty, value); }
    }

    public class PancakeView : ContentView
    {
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(CornerRadius), typeof(PancakeView), default(CornerRadius));
        public static readonly BindableProperty ShadowProperty = BindableProperty.Create(nameof(Shadow), typeof(DropShadow), typeof(PancakeView));
        public static readonly BindableProperty BorderProperty = BindableProperty.Create(nameof(Border), typeof(Border), typeof(PancakeView));

        public CornerRadius CornerRadius { get => (CornerRadius)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
        public DropShadow Shadow { get => (DropShadow)GetValue(ShadowProperty); set => SetValue(ShadowProperty, value); }
        public Border Border { get => (Border)GetValue(BorderProperty); set => SetValue(BorderProperty, value); }
    }

    // Also usable as an element (<pancake:ShadowMarkup .../>): the loader asks an element markup extension for its value.
    public class ShadowMarkupExtension : IMarkupExtension<DropShadow>
    {
        public Color Color { get; set; } = Color.Black;
        public float Opacity { get; set; } = 0.4f;
        public float BlurRadius { get; set; } = 10f;

        public DropShadow ProvideValue(IServiceProvider serviceProvider) =>
            new DropShadow { Color = Color, Opacity = Opacity, BlurRadius = BlurRadius };

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }

    // {pancake:Shadow ...} as OrdersHistoryPage.xaml writes it.
    public class ShadowExtension : ShadowMarkupExtension { }

    public class BorderMarkupExtension : IMarkupExtension<Border>
    {
        public Color Color { get; set; } = Color.Default;
        public int Thickness { get; set; }

        public Border ProvideValue(IServiceProvider serviceProvider) => new Border { Color = Color, Thickness = Thickness };

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }
}
