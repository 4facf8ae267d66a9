/*
 * Two-option segmented control for Xamarin.Forms. Tapping either label slides a pointer view under
 * it, swaps the selected and unselected font families between the two labels, writes SelectedIndex
 * and then raises SelectedIndexChanged with the new index. Label text and fonts come from bindable
 * properties set by the host page, and SelectedIndex binds two-way by default, so a bound source
 * receives each tap. The constructor applies the starting fonts after a short delay and always
 * styles the first label as selected.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeTix.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomSegmentedControl : ContentView
    {
        /// <summary>
        /// Raised after the pointer animation finishes and after SelectedIndex is written, on every
        /// tap, including a tap on the item that is already selected.
        /// </summary>
        public event EventHandler<SelectedIndexChangedEventArgs> SelectedIndexChanged;

        public static readonly BindableProperty FirstItemTextProperty = BindableProperty.Create(
            propertyName: nameof(FirstItemText),
            returnType: typeof(string),
            declaringType: typeof(CustomSegmentedControl),
            defaultValue: default(string),
            defaultBindingMode: BindingMode.OneWay);

        public string FirstItemText
        {
            get { return (string)GetValue(FirstItemTextProperty); }
            set { SetValue(FirstItemTextProperty, value); }
        }

        public static readonly BindableProperty SecondItemTextProperty = BindableProperty.Create(
            propertyName: nameof(SecondItemText),
            returnType: typeof(string),
            declaringType: typeof(CustomSegmentedControl),
            defaultValue: default(string),
            defaultBindingMode: BindingMode.OneWay);

        public string SecondItemText
        {
            get { return (string)GetValue(SecondItemTextProperty); }
            set { SetValue(SecondItemTextProperty, value); }
        }

        public static readonly BindableProperty SelectedFontFamilyProperty = BindableProperty.Create(
            propertyName: nameof(SelectedFontFamily),
            returnType: typeof(string),
            declaringType: typeof(CustomSegmentedControl),
            defaultValue: default(string),
            defaultBindingMode: BindingMode.OneWay);

        public string SelectedFontFamily
        {
            get { return (string)GetValue(SelectedFontFamilyProperty); }
            set { SetValue(SelectedFontFamilyProperty, value); }
        }

        public static readonly BindableProperty UnselectedFontFamilyProperty = BindableProperty.Create(
            propertyName: nameof(UnselectedFontFamily),
            returnType: typeof(string),
            declaringType: typeof(CustomSegmentedControl),
            defaultValue: default(string),
            defaultBindingMode: BindingMode.OneWay);

        public string UnselectedFontFamily
        {
            get { return (string)GetValue(UnselectedFontFamilyProperty); }
            set { SetValue(UnselectedFontFamilyProperty, value); }
        }


        /// <summary>
        /// Default 0 matches the constructor styling the first label as selected. No
        /// propertyChanged callback is registered here; the tap handlers write the value, and
        /// TwoWay pushes it back to the bound source.
        /// </summary>
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(
        propertyName: nameof(SelectedIndex),
        returnType: typeof(int),
        declaringType: typeof(CustomSegmentedControl),
        defaultValue: 0,
        defaultBindingMode: BindingMode.TwoWay);

        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); }
        }

        /// <summary>
        /// Duration in milliseconds passed to TranslateTo for both directions.
        /// </summary>
        private uint animationTime = 350;

        public CustomSegmentedControl()
        {
            InitializeComponent();

            // The task is discarded on purpose. Bound or XAML-set property values are assigned
            // after the constructor returns, so the 300 ms delay lets the font families arrive
            // before they are read.
            _ = MainThread.InvokeOnMainThreadAsync(async () =>
              {
                  await Task.Delay(300);

                  // Fonts change only when both families are set; with either one null, the labels
                  // keep the fonts from their markup.
                  if (SelectedFontFamily != null && UnselectedFontFamily != null)
                  {
                      secondLabel.FontFamily = UnselectedFontFamily;
                      firstLabel.FontFamily = SelectedFontFamily;
                  }
              });
        }

        private async void SecondItemTapped(object sender, EventArgs e)
        {
            // Both labels are disabled until the slide completes, so taps are blocked while the
            // pointer moves.
            firstLabel.IsEnabled = false;
            secondLabel.IsEnabled = false;

            // The target X is the first label's width minus the pointer's horizontal margins. For
            // example, a width of 150 with margins of 8 and 8 gives a translation of 134.
            await pointerPancake.TranslateTo(
                firstLabel.Width - pointerPancake.Margin.Left - pointerPancake.Margin.Right, 0,
                animationTime,
                Easing.SpringIn);


            if (SelectedFontFamily != null && UnselectedFontFamily != null)
            {
                firstLabel.FontFamily = UnselectedFontFamily;
                secondLabel.FontFamily = SelectedFontFamily;
            }

            firstLabel.IsEnabled = true;
            secondLabel.IsEnabled = true;

            // Written only after the animation, so the bound source sees the change once the
            // pointer has arrived.
            SelectedIndex = 1;

            SelectedIndexChanged?.Invoke(this, new SelectedIndexChangedEventArgs(1));
        }

        private async void FirstItemTapped(object sender, EventArgs e)
        {
            firstLabel.IsEnabled = false;
            secondLabel.IsEnabled = false;

            // TranslationX is an offset from the pointer's laid-out position, so 0 returns it
            // under the first label.
            await pointerPancake.TranslateTo(
                0, 0,
                animationTime,
                Easing.SpringIn);

            if (SelectedFontFamily != null && UnselectedFontFamily != null)
            {
                secondLabel.FontFamily = UnselectedFontFamily;
                firstLabel.FontFamily = SelectedFontFamily;
            }

            firstLabel.IsEnabled = true;
            secondLabel.IsEnabled = true;

            // Set before the event fires, so handlers reading SelectedIndex see 0.
            SelectedIndex = 0;

            SelectedIndexChanged?.Invoke(this, new SelectedIndexChangedEventArgs(0));
        }
    }
}
