/*
 * Picks the view that renders each card item in a templated list. A null item gets the empty-card
 * view, partner and employee cards share one card view, and guest cards get the guest view.
 * Additional cards have their own template slot, built from the same card view by default. The
 * four templates are public settable properties, so markup can replace the defaults set in the
 * constructor.
 */
using JaldeTix.Components;
using JaldeTix.Models.Card;
using Xamarin.Forms;

namespace JaldeTix.Resources.Templates
{
    public class CardTemplateSelector : DataTemplateSelector
    {
        #region BindingProperties

        public DataTemplate EmptyCardTemplate { get; set; }

        public DataTemplate EmployeeClientTemplate { get; set; }

        public DataTemplate AdditionalTemplate { get; set; }

        public DataTemplate GuestCardTemplate { get; set; }

        #endregion BindingProperties

        public CardTemplateSelector()
        {
            EmptyCardTemplate = new DataTemplate(typeof(EmptyCardComponent));
            EmployeeClientTemplate = new DataTemplate(typeof(CardComponent));
            GuestCardTemplate = new DataTemplate(typeof(GuestCardComponent));
            AdditionalTemplate = new DataTemplate(typeof(CardComponent));
        }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // The hard cast throws for any non-null item that is not a CardItem, so only null
            // reaches the empty template here.
            var model = (CardItem)item;

            if (model == null)
            {
                return EmptyCardTemplate;
            }

            switch (model.CardType)
            {
                case TypeOfCard.Partner:
                case TypeOfCard.Employee:
                    return EmployeeClientTemplate;
                case TypeOfCard.Additional:
                    return AdditionalTemplate;
                case TypeOfCard.Guest:
                    return GuestCardTemplate;
                // Any other card type value falls back to the empty-card view.
                default:
                    return EmptyCardTemplate;
            }
        }
    }
}
