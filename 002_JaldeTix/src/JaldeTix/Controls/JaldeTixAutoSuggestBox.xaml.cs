/*
 * Presents a search entry with an animated cancel label and a suggestion list held in a grid that
 * slides open and closed. Text changes go through SearchText, which grows the cancel label to 50
 * units when text appears, shrinks it when text is cleared, and closes the list once the text is
 * empty and IsBusy is false. Setting ItemsSource refills the bindable-layout collection, then
 * opens the grid toward MaxCollectionHeight or closes it when there are no children. While
 * IsEnabledAnimations is false, neither change handler animates the list, and ClearData relies on
 * this during its own close.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;

namespace JaldeTix.Controls
{
    public partial class JaldeTixAutoSuggestBox : Xamarin.Forms.ContentView
    {
        /// <summary>
        /// Duration in milliseconds of every animation here, and of the wait in ClearData. Each
        /// animation ticks every 5 ms, so 150 gives about 30 frames.
        /// </summary>
        uint animationTime = 150;
        /// <summary>
        /// Checked before a cancel-label animation is started. The finish callback of the growing
        /// animation sets it back to false.
        /// </summary>
        bool isCancelAnimationRunning = false;

        /// <summary>
        /// Whatever the new value, the cancel label is made fully transparent. The entry is
        /// disabled while read-only is true and enabled again when it is false.
        /// </summary>
        public static readonly BindableProperty IsReadOnlyProperty = BindableProperty.Create(propertyName: "IsReadOnly", returnType: typeof(bool), declaringType: typeof(JaldeTixAutoSuggestBox), defaultBindingMode: BindingMode.OneWay, defaultValue: false, validateValue: null, propertyChanged: new BindableProperty.BindingPropertyChangedDelegate((bindable, oldValue, newValue) =>
        {
            JaldeTixAutoSuggestBox jaldeTixAutoSuggestBox = bindable as JaldeTixAutoSuggestBox;
            jaldeTixAutoSuggestBox.cancelLabel.Opacity = 0;
            jaldeTixAutoSuggestBox.searchEntry.IsEnabled = !(bool)newValue;
        }));

        public bool IsReadOnly
        {
            get => (bool)GetValue(IsReadOnlyProperty);
            set => SetValue(IsReadOnlyProperty, value);
        }

        /// <summary>
        /// Target height the list grid grows to when suggestions arrive, 200 by default.
        /// </summary>
        public static readonly BindableProperty MaxCollectionHeightProperty = BindableProperty.Create(propertyName: "MaxCollectionHeight", returnType: typeof(double), declaringType: typeof(JaldeTixAutoSuggestBox), defaultBindingMode: BindingMode.OneWay, defaultValue: 200.0);

        public double MaxCollectionHeight
        {
            get => (double)GetValue(MaxCollectionHeightProperty);
            set => SetValue(MaxCollectionHeightProperty, value);
        }

        public static readonly BindableProperty PlaceholderProperty = BindableProperty.Create(propertyName: "Placeholder", returnType: typeof(string), declaringType: typeof(JaldeTixAutoSuggestBox), defaultBindingMode: BindingMode.OneWay);

        public string Placeholder
        {
            get => (string)GetValue(PlaceholderProperty);
            set => SetValue(PlaceholderProperty, value);
        }

        public static readonly BindableProperty SearchAfterCharsNumberProperty = BindableProperty.Create(propertyName: "SearchAfterCharsNumber", returnType: typeof(int), declaringType: typeof(JaldeTixAutoSuggestBox), defaultBindingMode: BindingMode.OneWay, defaultValue: 3);

        public int SearchAfterCharsNumber
        {
            get => (int)GetValue(SearchAfterCharsNumberProperty);
            set => SetValue(SearchAfterCharsNumberProperty, value);
        }

        /// <summary>
        /// Two-way, so typing in the entry and clearing from code both pass through
        /// OnSearchTextChanged.
        /// </summary>
        public static readonly BindableProperty SearchTextProperty = BindableProperty.Create(propertyName: "SearchText", returnType: typeof(string), declaringType: typeof(JaldeTixAutoSuggestBox), defaultBindingMode: BindingMode.TwoWay, propertyChanged: OnSearchTextChanged);

        public string SearchText
        {
            get => (string)GetValue(SearchTextProperty);
            set => SetValue(SearchTextProperty, value);
        }
        /// <summary>
        /// Runs on every SearchText change and keeps the cancel label and the list in step with
        /// whether there is any text.
        /// </summary>
        private static void OnSearchTextChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = bindable as JaldeTixAutoSuggestBox;
            if (control == null) return;

            if(!string.IsNullOrEmpty(control.SearchText))
            {
                // A width of 0 means the label is collapsed. Growing it only then avoids
                // restarting the animation on each keystroke.
                if (!control.isCancelAnimationRunning && control.cancelLabel.Width == 0)
                {
                    // Animates WidthRequest from 0 to 50 over animationTime, for example 150 ms in
                    // 5 ms steps.
                    new Animation(a => control.cancelLabel.WidthRequest = a, 0, 50)
                                .Commit(control, "hideCancelAnimation", 5, control.animationTime, Easing.Linear, (a, b) =>
                                {
                                    control.isCancelAnimationRunning = false;
                                });

                }
            }
            else
            {
                // The text is empty but the label is still visible, so shrink it back to 0.
                if (!control.isCancelAnimationRunning && control.cancelLabel.Width > 0)
                    control.ShowCancelAnimation();
            }

            // While IsBusy is true, the list stays open even with empty text, so a pending load
            // stays visible. Otherwise an open grid is closed unless animations are switched off.
            if (!control.IsBusy && string.IsNullOrEmpty(control.SearchText) && control.grid.HeightRequest > 0)
            {
                if (!control.IsEnabledAnimations)
                    return;
                control.CloseCollectionAnimation();
            }
        }

        /// <summary>
        /// Two-way flag that OnSearchTextChanged reads to decide whether emptied text may close the
        /// list.
        /// </summary>
        public static readonly BindableProperty IsBusyProperty = BindableProperty.Create(propertyName: "IsBusy", returnType: typeof(bool), declaringType: typeof(JaldeTixAutoSuggestBox), defaultBindingMode: BindingMode.TwoWay, defaultValue: false);

        public bool IsBusy
        {
            get => (bool)GetValue(IsBusyProperty);
            set => SetValue(IsBusyProperty, value);
        }

        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(propertyName: "ItemTemplate", returnType: typeof(DataTemplate), declaringType: typeof(JaldeTixAutoSuggestBox), defaultBindingMode: BindingMode.OneWay);

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(propertyName: "ItemsSource", returnType: typeof(System.Collections.IEnumerable), declaringType: typeof(JaldeTixAutoSuggestBox), defaultBindingMode: BindingMode.TwoWay, propertyChanged: OnItemsSourceChanged);

        public System.Collections.IEnumerable ItemsSource
        {
            get => (System.Collections.IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }
        /// <summary>
        /// Rebinds the collection to the new source, then uses the generated children to decide
        /// whether to open or close the grid.
        /// </summary>
        private static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = bindable as JaldeTixAutoSuggestBox;
            if (control == null) return;

            // The template is applied before the source so that the children created for the new
            // source use it.
            if(control.ItemTemplate != null)
                BindableLayout.SetItemTemplate(control.collection, control.ItemTemplate);

            BindableLayout.SetItemsSource(control.collection, control.ItemsSource);

            // ClearData turns this off so that setting ItemsSource to null does not start a second
            // close animation.
            if (!control.IsEnabledAnimations)
                return;
            // There is nothing to show and the grid is already closed, so it is left as is.
            if (!control.collection.Children.Any() && control.grid.Height == 0)
                return;
            // Empty results while the grid is open close it.
            if (!control.collection.Children.Any() && control.grid.Height > 0)
            {
                control.CloseCollectionAnimation();
                return;
            }

            // A collection under 20 units tall is treated as closed and gets opened. If it is
            // already taller, the grid keeps its current height and only its contents change.
            if (control.collection.Height < 20)
            {
                // Grows the grid's HeightRequest from the collection's HeightRequest to
                // MaxCollectionHeight, for example up to 200 in 150 ms.
                new Animation(a => control.grid.HeightRequest = a, control.collection.HeightRequest, control.MaxCollectionHeight)
                                .Commit(control, "animationOpenCollection",5,control.animationTime,Easing.Linear, (a, b) =>
                                 {
                                     // The source may have been emptied while the grid was
                                     // opening, so it is checked again when the animation ends.
                                     if (!control.collection.Children.Any())
                                         control.CloseCollectionAnimation();
                                 });
            }
        }

        public static readonly BindableProperty SearchTextChangedCommandProperty = BindableProperty.Create(propertyName: "SearchTextChangedCommand", returnType: typeof(ICommand), declaringType: typeof(JaldeTixAutoSuggestBox), defaultBindingMode: BindingMode.OneWay);

        public ICommand SearchTextChangedCommand
        {
            get => (ICommand)GetValue(SearchTextChangedCommandProperty);
            set => SetValue(SearchTextChangedCommandProperty, value);
        }

        /// <summary>
        /// Public switch. While it is false, both change handlers skip their list animations.
        /// </summary>
        public bool IsEnabledAnimations = true;

        public JaldeTixAutoSuggestBox()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Empties the suggestions and collapses the list without the change handlers animating at
        /// the same time. Any exception is reported to App Center instead of being thrown.
        /// </summary>
        public async Task ClearData()
        {
            try {
                // Set first so that the ItemsSource change below returns before it animates.
                IsEnabledAnimations = false;
                ItemsSource = null;
                // Starts from the measured Height rather than HeightRequest, so the close begins
                // at the size actually shown.
                new Animation(a => grid.HeightRequest = a, grid.Height, 0)
                        .Commit(this, "animationCloseLoading",5,animationTime,Easing.Linear);
                // Waits one animation duration so that animations are re-enabled only after the
                // close has run.
                await Task.Delay((int)(animationTime));
                IsEnabledAnimations = true;
            }catch(Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Clearing SearchText also runs OnSearchTextChanged, which may itself shrink the label and
        /// close the list.
        /// </summary>
        private void cancelButtonTapped(object sender, EventArgs e)
        {
            SearchText = "";
            ItemsSource = null;
            // Uses the same animation name as the cancel-label animation started from
            // OnSearchTextChanged, so on this view it replaces any such animation still running.
            ShowCancelAnimation();
        }
        /// <summary>
        /// Shrinks the cancel label from its current width to 0.
        /// </summary>
        void ShowCancelAnimation()
        {
            new Animation(a => cancelLabel.WidthRequest = a, cancelLabel.Width, 0)
                                .Commit(this, "hideCancelAnimation",5,animationTime,Easing.Linear);
        }

        /// <summary>
        /// Collapses the grid from its current HeightRequest to 0. It shares its animation name
        /// with ClearData, so starting one replaces the other if that one is still running.
        /// </summary>
        void CloseCollectionAnimation()
        {
            new Animation(a => grid.HeightRequest = a, grid.HeightRequest, 0)
                        .Commit(this, "animationCloseLoading",5,this.animationTime,Easing.Linear);

        }

    }
}
