/*
 * A Xamarin.Forms view that keeps a number between MinValue and MaxValue and moves it by Increment
 * when its subtract and add handlers run. CurrentValue is the state that the handlers and bindings
 * share. Each change to CurrentValue or Increment rewrites the DisplayValue text. After a step
 * that moves the value, the handlers run CurrentValueChangedCommand. A subtract click that leaves
 * the value at or below zero also runs CurrentValueIsZeroCommand.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeTix.Controls.Stepper
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StepperControl : ContentView
    {
        /// <summary>
        /// Only the two property-changed callbacks rewrite this text, so it keeps its own default
        /// until one of them fires.
        /// </summary>
        public static readonly BindableProperty DisplayValueProperty = BindableProperty.Create(nameof(DisplayValue), typeof(string), typeof(StepperControl), "1", propertyChanged: null);

        public string DisplayValue
        {
            get => (string)GetValue(DisplayValueProperty);
            set => SetValue(DisplayValueProperty, value);
        }

        public static readonly BindableProperty IncrementProperty = BindableProperty.Create(nameof(Increment), typeof(double), typeof(StepperControl), 1.0, propertyChanged: (bindable, oldValue, newValue) =>
        {
            StepperControl stepper = bindable as StepperControl;

            if (stepper != null)
            {
                // An Increment of exactly 1 shows a whole number in the current culture's "N0"
                // format. Any other step uses "N3", so 2.5 shows as "2.500".
                if (stepper.Increment == 1)
                {
                    stepper.DisplayValue = stepper.CurrentValue.ToString("N0");
                }
                else
                {
                    stepper.DisplayValue = stepper.CurrentValue.ToString("N3");
                }
            }
        });

        public double Increment
        {
            get => (double)GetValue(IncrementProperty);
            set => SetValue(IncrementProperty, value);
        }

        public static readonly BindableProperty MinValueProperty = BindableProperty.Create(nameof(MinValue), typeof(double), typeof(StepperControl), 0.0, propertyChanged: null);

        public double MinValue
        {
            get => (double)GetValue(MinValueProperty);
            set => SetValue(MinValueProperty, value);
        }

        public static readonly BindableProperty MaxValueProperty = BindableProperty.Create(nameof(MaxValue), typeof(double), typeof(StepperControl), 99.0);

        public double MaxValue
        {
            get => (double)GetValue(MaxValueProperty);
            set => SetValue(MaxValueProperty, value);
        }

        public static readonly BindableProperty CurrentValueProperty = BindableProperty.Create(nameof(CurrentValue), typeof(double), typeof(StepperControl), 0.0, propertyChanged: (bindable, oldValue, newValue) =>
        {

            StepperControl stepper = bindable as StepperControl;
            if (stepper != null)
            {
                // This uses the same rule as the Increment callback but fires on value changes, so
                // 1234 with Increment 1 shows as "1,234" under an English culture.
                if (stepper.Increment == 1)
                {
                    stepper.DisplayValue = stepper.CurrentValue.ToString("N0");
                }
                else
                {
                    stepper.DisplayValue = stepper.CurrentValue.ToString("N3");
                }
            }
        }
        );


        public double CurrentValue
        {
            get => (double)GetValue(CurrentValueProperty);
            set => SetValue(CurrentValueProperty, value);
        }

        public static readonly BindableProperty CurrentValueChangedCommandProperty = BindableProperty.Create(nameof(CurrentValueChangedCommand), typeof(ICommand), typeof(StepperControl), null);

        public ICommand CurrentValueChangedCommand
        {
            get { return (ICommand)GetValue(CurrentValueChangedCommandProperty); }
            set { SetValue(CurrentValueChangedCommandProperty, value); }
        }

        public static readonly BindableProperty CurrentValueIsZeroCommandProperty = BindableProperty.Create(nameof(CurrentValueIsZeroCommand), typeof(ICommand), typeof(StepperControl), null);

        public ICommand CurrentValueIsZeroCommand
        {
            get { return (ICommand)GetValue(CurrentValueIsZeroCommandProperty); }
            set { SetValue(CurrentValueIsZeroCommandProperty, value); }
        }

        public StepperControl()
        {
            InitializeComponent();
        }

        void subtract_clicked(object sender, EventArgs e)
        {
            // The guard skips both the step and the changed command when the value is already at
            // the floor. Math.Max clamps the result, so 0.5 minus 1 with MinValue 0 becomes 0, not
            // -0.5.
            if (CurrentValue > MinValue)
            {
                CurrentValue = Math.Max(CurrentValue - Increment, MinValue);
                CurrentValueChangedCommand?.Execute(null);
            }
            // This check sits outside the guard, so a click at a floor of zero runs the command
            // again although the value did not move.
            if (CurrentValue <= 0)
            {
                CurrentValueIsZeroCommand?.Execute(this.BindingContext);
            }
        }

        void add_clicked(object sender, EventArgs e)
        {
            // Math.Min clamps the same way, so 98.5 plus 1 with MaxValue 99 becomes 99.
            if (CurrentValue < MaxValue)
            {
                CurrentValue = Math.Min(CurrentValue + Increment, MaxValue);
                CurrentValueChangedCommand?.Execute(null);
            }
        }
    }
}
