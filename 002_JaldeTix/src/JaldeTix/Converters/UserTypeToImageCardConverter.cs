/*
 * Picks an image resource name for a bound card from its CardType. Client and collaborator cards
 * each get their own image. App cards take the image that matches the current user's type, read
 * from Settings. Anything else falls back to a logo, including values that are not a CardItem.
 */
using JaldeTix.Helpers;
using JaldeTix.Models.Card;
using JaldeTix.Models.Enums;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace JaldeTix.Converters
{
    public class UserTypeToImageCardConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is CardItem)
            {
                CardItem card = value as CardItem;
                if (card != null)
                {
                    switch (card.CardType)
                    {
                        case TypeOfCard.Client: return "client_card_image";
                        case TypeOfCard.Collaborator: return "colaborator_card_image";
                        // For App cards the image depends on the signed-in user rather than on the
                        // card. A user type other than Client or Colaborator breaks out to the
                        // fallback.
                        case TypeOfCard.App:
                            if (Settings.CurrentUser.UserType == TypeOfUser.Client) return "client_card_image";
                            if (Settings.CurrentUser.UserType == TypeOfUser.Colaborator) return "colaborator_card_image";
                            break;
                    }
                }
            }

            // Reached for null, non-CardItem values, unmatched card types and App cards whose user
            // type has no image.
            return "maLogoBig";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
