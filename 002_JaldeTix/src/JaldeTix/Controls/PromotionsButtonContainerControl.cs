/*
 * Turns child promotion buttons into a single-choice selector driven by a bound product item. Each
 * CustomPromotionButton added to the layout starts unselected and gets a tap gesture that sends
 * its TypePromotion to SelectedItemChangedCommand. The tap does not restyle anything itself.
 * Restyling happens only when CurrentPromotionItem changes to a different promotion type: every
 * button is reset, then the buttons with that type get a shadow, selected image and selected text
 * state.
 */
using System;
using System.Linq;
using System.Windows.Input;
using JaldeTix.Models;
using JaldeTix.Models.Enums;
using Xamarin.Forms;

namespace JaldeTix.Controls
{
    public class PromotionsButtonContainerControl : FlexLayout
    {
        /// <summary>
        /// A change to this property is handled in
        /// PromotionsButtonContainerControl_PropertyChanged, which reads its TypePromotion to
        /// choose the highlighted buttons.
        /// </summary>
        public static readonly BindableProperty CurrentPromotionItemProperty =
            BindableProperty.Create(nameof(CurrentPromotionItem), typeof(ProductItem),
            typeof(PromotionsButtonContainerControl), null, BindingMode.OneWay);
        public ProductItem CurrentPromotionItem
        {
            get => (ProductItem)GetValue(CurrentPromotionItemProperty);
            set => SetValue(CurrentPromotionItemProperty, value);
        }

        /// <summary>
        /// Receives the tapped button's TypePromotion as the command parameter.
        /// </summary>
        public static readonly BindableProperty SelectedItemChangedCommandProperty =
            BindableProperty.Create(nameof(SelectedItemChangedCommand), typeof(ICommand),
            typeof(PromotionsButtonContainerControl), null, BindingMode.OneWay);
        public ICommand SelectedItemChangedCommand
        {
            get => (ICommand)GetValue(SelectedItemChangedCommandProperty);
            set => SetValue(SelectedItemChangedCommandProperty, value);
        }

        /// <summary>
        /// Last type applied to the buttons, so a new item with the same type skips restyling.
        /// </summary>
        private TypePromotionEnum CurrentPromotionType { get; set; }

        private bool IsFromTappedItem { get; set; }

        public PromotionsButtonContainerControl()
        {
            // Removing the handler before adding it keeps at most one subscription per event.
            ChildAdded -= PromotionsButtonContainerControl_ChildAdded;
            ChildAdded += PromotionsButtonContainerControl_ChildAdded;

            PropertyChanged -= PromotionsButtonContainerControl_PropertyChanged;
            PropertyChanged += PromotionsButtonContainerControl_PropertyChanged;
        }

        private void PromotionsButtonContainerControl_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals(nameof(CurrentPromotionItem)))
            {
                if (CurrentPromotionItem == null) return;
                if (IsFromTappedItem) return;
                // For example, if type A is shown and a new item also has type A, nothing changes;
                // an item with type B restyles the buttons.
                if (CurrentPromotionType == CurrentPromotionItem.TypePromotion) return;

                CurrentPromotionType = CurrentPromotionItem.TypePromotion;
                var filterChilds = Children.Where(a => a is CustomPromotionButton button && button.TypePromotion == CurrentPromotionItem.TypePromotion).ToList();

                // Resetting every button first leaves the previously highlighted ones unselected.
                foreach (var child in Children)
                {
                    var childItem = child as CustomPromotionButton;
                    if (childItem == null) continue;
                    childItem.Shadow = null;
                    childItem.SetCurrentImageSource(childItem.UnselectedImageSource);
                    childItem.SetCurrentTextState(false);
                }

                // Every button whose type matches is highlighted, so several can be selected at
                // once.
                foreach (var child in filterChilds)
                {
                    var childItem = child as CustomPromotionButton;
                    childItem.Shadow = new Xamarin.Forms.PancakeView.DropShadow
                    {
                        Color = childItem.SelectedShadowColor
                    };

                    childItem.SetCurrentImageSource(childItem.SelectedImageSource);
                    childItem.SetCurrentTextState(true);
                }
            }
        }

        private void PromotionsButtonContainerControl_ChildAdded(object sender, ElementEventArgs e)
        {
            var child = e.Element as CustomPromotionButton;
            if (child == null) return;

            child.SetCurrentImageSource(child.UnselectedImageSource);

            // Clearing first leaves each added button with exactly one tap recognizer from this
            // container.
            child.GestureRecognizers.Clear();
            var tapGesture = new TapGestureRecognizer();
            tapGesture.Tapped -= TapGesture_Tapped;
            tapGesture.Tapped += TapGesture_Tapped;
            child.GestureRecognizers.Add(tapGesture);
        }

        private void TapGesture_Tapped(object sender, EventArgs e)
        {
            // Taps from non-button senders are ignored, and nothing runs when no command is bound.
            var promotionButton = sender as CustomPromotionButton;
            if (promotionButton != null)
                SelectedItemChangedCommand?.Execute(promotionButton.TypePromotion);
        }
    }
}
