/*
 * Wraps an inner entry in a ContentView and exposes bindable properties for placeholder, text,
 * keyboard, icon and validation state, with Text, ErrorText and IsValid bound two-way by default.
 * Whenever ErrorText or IsValid changes, the error look is recomputed: a visible showErrosButton
 * and a red border of thickness 1 when the control is invalid and ErrorText is non-empty,
 * otherwise a hidden button and a transparent border of thickness 0. The inner entry's TextChanged
 * is re-raised as this control's own TextChanged event. Two handlers slide errorContainer
 * horizontally between offsets 0 and 300: showErrorTapped toggles it, and
 * BorderlessEntry_PropertyChanged moves it to 300 while the control is invalid.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeTix.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomEntry : ContentView
    {
        public static readonly BindableProperty PlaceholderProperty = BindableProperty.Create("Placeholder", typeof(string), typeof(CustomEntry));
        public static readonly BindableProperty ReturnTypeProperty = BindableProperty.Create("ReturnType", typeof(ReturnType), typeof(CustomEntry));
        public static readonly BindableProperty TextTransformProperty = BindableProperty.Create("TextTransform", typeof(TextTransform), typeof(CustomEntry));
        public static readonly BindableProperty TextProperty = BindableProperty.Create("Text", typeof(string), typeof(CustomEntry), defaultBindingMode: BindingMode.TwoWay);
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create("TextColor", typeof(Color), typeof(CustomEntry), default(Color));
        public static readonly BindableProperty IconSourceProperty = BindableProperty.Create("IconSource", typeof(ImageSource), typeof(CustomEntry));
        public static readonly BindableProperty KeyboardProperty = BindableProperty.Create("Keyboard", typeof(Keyboard), typeof(CustomEntry));
        public static readonly BindableProperty FontFamilyProperty = BindableProperty.Create("FontFamily", typeof(string), typeof(CustomEntry));
        /// <summary>
        /// MaxLenght is 100 until something sets it.
        /// </summary>
        public static readonly BindableProperty MaxLenghtProperty = BindableProperty.Create("MaxLenght", typeof(int), typeof(CustomEntry), 100);
        /// <summary>
        /// The callback ignores oldValue and newValue and reads the control's current IsValid and
        /// ErrorText instead, so both values decide the outcome. For example, setting ErrorText to
        /// a non-empty message while IsValid is already false shows the button and the red border
        /// at once, and setting it to null or empty hides them again.
        /// </summary>
        public static readonly BindableProperty ErrorTextProperty = BindableProperty.Create("ErrorText", typeof(string), typeof(CustomEntry), defaultBindingMode: BindingMode.TwoWay, propertyChanged: (bindable, oldValue, newValue) =>
        {
            if (!(bindable is CustomEntry entry)) return;
            if (!entry.IsValid && !string.IsNullOrEmpty(entry.ErrorText))
            {
                entry.showErrosButton.IsVisible = true;
                entry.textContainer.Border = new Xamarin.Forms.PancakeView.Border
                {
                    Color = Color.Red,
                    Thickness = 1
                };
            }
            else
            {
                entry.showErrosButton.IsVisible = false;
                entry.textContainer.Border = new Xamarin.Forms.PancakeView.Border
                {
                    Color = Color.Transparent,
                    Thickness = 0
                };
            }
        });
        /// <summary>
        /// IsValid starts as true, so the error look stays hidden until it is set to false. It
        /// applies the same rule as the ErrorText callback, so the two can be set in either order
        /// and whichever changes last reapplies the rule.
        /// </summary>
        public static readonly BindableProperty IsValidProperty = BindableProperty.Create("IsValid", typeof(bool), typeof(CustomEntry), true, BindingMode.TwoWay, propertyChanged: (bindable, oldValue, newValue) =>
        {
            if (!(bindable is CustomEntry entry)) return;
            if (!entry.IsValid && !string.IsNullOrEmpty(entry.ErrorText))
            {
                entry.showErrosButton.IsVisible = true;
                entry.textContainer.Border = new Xamarin.Forms.PancakeView.Border
                {
                    Color = Color.Red,
                    Thickness = 1
                };
            }
            else
            {
                entry.showErrosButton.IsVisible = false;
                entry.textContainer.Border = new Xamarin.Forms.PancakeView.Border
                {
                    Color = Color.Transparent,
                    Thickness = 0
                };
            }
        });


        public string Placeholder { get => (string)GetValue(PlaceholderProperty); set => SetValue(PlaceholderProperty, value); }
        public ReturnType ReturnType { get => (ReturnType)GetValue(ReturnTypeProperty); set => SetValue(ReturnTypeProperty, value); }
        public TextTransform TextTransform { get => (TextTransform)GetValue(TextTransformProperty); set => SetValue(TextTransformProperty, value); }
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public ImageSource IconSource { get => (ImageSource)GetValue(IconSourceProperty); set => SetValue(IconSourceProperty, value); }
        public Keyboard Keyboard { get => (Keyboard)GetValue(KeyboardProperty); set => SetValue(KeyboardProperty, value); }
        public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
        public int MaxLenght { get => (int)GetValue(MaxLenghtProperty); set => SetValue(MaxLenghtProperty, value); }
        public string ErrorText { get => (string)GetValue(ErrorTextProperty); set => SetValue(ErrorTextProperty, value); }
        public bool IsValid { get => (bool)GetValue(IsValidProperty); set => SetValue(IsValidProperty, value); }

        /// <summary>
        /// InitializeComponent has to run first because it assigns the named inner entry;
        /// subscribing before that would dereference a null field.
        /// </summary>
        public CustomEntry()
        {
            InitializeComponent();
            entry.TextChanged += Entry_TextChanged;
        }

        /// <summary>
        /// Re-raises with this control as the sender, so subscribers see the CustomEntry rather
        /// than the inner entry, and the event arguments are passed on unchanged. When nothing is
        /// subscribed, nothing happens.
        /// </summary>
        private void Entry_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (TextChanged != null)
                TextChanged?.Invoke(this, e);
        }

        public event EventHandler<TextChangedEventArgs> TextChanged;

        /// <summary>
        /// Does nothing while ErrorText is null or empty. If errorContainer sits at a positive X
        /// offset, it returns to 0 over 300 ms, easing with SpringOut when valid and SpringIn when
        /// invalid. At 0 or below, it moves out to 300.
        /// </summary>
        void showErrorTapped(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(ErrorText)) return;

            if (IsValid && errorContainer.TranslationX > 0)
                errorContainer.TranslateTo(0, 0, 300, Easing.SpringOut);
            else if (errorContainer.TranslationX > 0)
                errorContainer.TranslateTo(0, 0, 300, Easing.SpringIn);
            else
                errorContainer.TranslateTo(300, 0, 300, Easing.SpringOut);
        }

        /// <summary>
        /// Reacts only to focus, selection-length and cursor-position changes. When the control is
        /// invalid and errorContainer is exactly at 0, it slides the container to 300, so any
        /// interaction with the field moves the panel.
        /// </summary>
        void BorderlessEntry_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("IsFocused") || e.PropertyName.Equals("SelectionLength") || e.PropertyName.Equals("CursorPosition"))
            {
                if (!IsValid && errorContainer.TranslationX == 0)
                    errorContainer.TranslateTo(300, 0, 300, Easing.SpringOut);
            }
        }
    }
}
