/*
 * A reusable picker control that declares bindable properties for placeholder, items, selection,
 * display binding, text colour, icon and font, plus a validation pair, IsValid and ErrorText.
 * Whenever either validation property changes, ShowError recomputes the error state from both
 * values, then shows or hides the error button and sets a red or invisible border on the text
 * container. Tapping the error button slides the error panel between two horizontal offsets, as
 * long as there is error text to show. ItemDisplayBinding is the one property that code copies
 * into the inner picker.
 */
using System;
using System.Collections;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeTix.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomPicker : ContentView
    {
        public static readonly BindableProperty PlaceholderProperty = BindableProperty.Create("Placeholder", typeof(string), typeof(CustomPicker));
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create("ItemsSource", typeof(IList), typeof(CustomPicker));
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create("SelectedItem", typeof(object), typeof(CustomPicker), defaultBindingMode: BindingMode.TwoWay);
        /// <summary>
        /// The default of -1 means no item is selected; two-way, so a selection made in the control
        /// flows back to the bound source.
        /// </summary>
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create("SelectedIndex", typeof(int), typeof(CustomPicker), -1, BindingMode.TwoWay);
        /// <summary>
        /// This is the only property forwarded to the inner picker from code. The callback runs
        /// only on a real change, so the default null is never copied.
        /// </summary>
        public static readonly BindableProperty ItemDisplayBindingProperty = BindableProperty.Create("ItemDisplayBinding", typeof(BindingBase), typeof(CustomPicker), propertyChanged: (bindable, oldValue, newValue) =>
        {
            if (bindable is CustomPicker picker) picker.picker.ItemDisplayBinding = (BindingBase)newValue;
        });
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create("TextColor", typeof(Color), typeof(CustomPicker), default(Color));
        public static readonly BindableProperty IconSourceProperty = BindableProperty.Create("IconSource", typeof(ImageSource), typeof(CustomPicker));
        public static readonly BindableProperty FontFamilyProperty = BindableProperty.Create("FontFamily", typeof(string), typeof(CustomPicker));
        /// <summary>
        /// Both ErrorText and IsValid use ShowError as their change callback, so the error state is
        /// right whichever of them is set last.
        /// </summary>
        public static readonly BindableProperty ErrorTextProperty = BindableProperty.Create("ErrorText", typeof(string), typeof(CustomPicker), defaultBindingMode: BindingMode.TwoWay, propertyChanged: ShowError);
        /// <summary>
        /// This defaults to true, so no error shows until a binding sets it to false.
        /// </summary>
        public static readonly BindableProperty IsValidProperty = BindableProperty.Create("IsValid", typeof(bool), typeof(CustomPicker), true, BindingMode.TwoWay, propertyChanged: ShowError);

        public string Placeholder { get => (string)GetValue(PlaceholderProperty); set => SetValue(PlaceholderProperty, value); }
        public IList ItemsSource { get => (IList)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
        public BindingBase ItemDisplayBinding { get => (BindingBase)GetValue(ItemDisplayBindingProperty); set => SetValue(ItemDisplayBindingProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public ImageSource IconSource { get => (ImageSource)GetValue(IconSourceProperty); set => SetValue(IconSourceProperty, value); }
        public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
        public string ErrorText { get => (string)GetValue(ErrorTextProperty); set => SetValue(ErrorTextProperty, value); }
        public bool IsValid { get => (bool)GetValue(IsValidProperty); set => SetValue(IsValidProperty, value); }

        public CustomPicker()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The method reads IsValid and ErrorText from the control rather than from newValue, so it
        /// serves both properties. For example, IsValid=false with ErrorText "" still hides the
        /// button and gives a transparent border of thickness 0.
        /// </summary>
        static void ShowError(BindableObject bindable, object oldValue, object newValue)
        {
            if (!(bindable is CustomPicker picker)) return;
            var hasError = !picker.IsValid && !string.IsNullOrEmpty(picker.ErrorText);
            picker.showErrosButton.IsVisible = hasError;
            // A new Border object is assigned each time; the thickness is 1 with an error and 0
            // without.
            picker.textContainer.Border = new Xamarin.Forms.PancakeView.Border
            {
                Color = hasError ? Color.Red : Color.Transparent,
                Thickness = hasError ? 1 : 0
            };
        }

        /// <summary>
        /// With no error text, the tap does nothing. Otherwise the panel toggles: if it is offset
        /// right (TranslationX &gt; 0), it springs back to 0; if not, it springs out to 300, over
        /// 300 ms either way.
        /// </summary>
        void showErrorTapped(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(ErrorText)) return;

            if (errorContainer.TranslationX > 0)
                errorContainer.TranslateTo(0, 0, 300, Easing.SpringOut);
            else
                errorContainer.TranslateTo(300, 0, 300, Easing.SpringOut);
        }
    }
}
