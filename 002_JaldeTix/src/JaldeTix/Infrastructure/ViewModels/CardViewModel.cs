/*
 * Holds the bindable state for a card screen: user and employee identifiers, a validity date,
 * kilograms, week labels, a collection of cards and additionals with the current one, and flags
 * that show or hide buttons and sections. Setters route through SetProperty. The card collection
 * creates a default card on first read, so the view has an item before a subclass supplies its own
 * collection. Commands for settings, login, adding or deleting additionals, client registration
 * and notifications are declared here and assigned by subclasses.
 */
using System.Collections.ObjectModel;
using JaldeTix.Models.Card;

using Xamarin.Forms;
using JaldeTix.Payloads;

namespace JaldeTix.Infrastructure.ViewModels
{
    public abstract class CardViewModel : BaseViewModel
    {
        #region Private Properties
        private string currentEmployeeNumber;
        private string currentUserName;
        private string validityDate;
        /// <summary>
        /// Starts as "-" rather than null, so a bound label shows a placeholder until a real value
        /// is set.
        /// </summary>
        private string kilograms = "-";
        private bool isExpandCardButtonVisible;
        private ObservableCollection<CardItem> cardsAndAdditionals;
        private CardItem currentCardItem;
        private bool isVisibleBottomCardSection;
        private bool isVisibleAddButton;
        private bool isVisibleDeleteAdditional;
        private bool isClient;
        private string weekOfYear;
        private string weekDays;
        /// <summary>
        /// Holds a Xamarin.Forms view itself, letting a subclass swap the content shown below the
        /// card.
        /// </summary>
        private ContentView cardBottomContent;

        #endregion

        #region Initial properties
        /// <summary>
        /// Every command here has a protected setter and stays null until a derived class assigns
        /// it.
        /// </summary>
        public Command OpenSettingsCommand { get; protected set; }
        public Command LoginWithEmployeeNumberCommand { get; protected set; }
        public Command AddFamilyMemberCommand { get; protected set; }
        public Command DeleteAdditionalCommand { get; protected set; }
        public Command RegisterClientCommand { get; protected set; }
        public Command RegisterClientDetalleCommand { get; protected set; }
        public Command ShowNotificationsCommand { get; protected set; }
        #endregion
        #region Public Properties
        public string CurrentEmployeeNumber
        {
            get => currentEmployeeNumber;
            set => SetProperty(ref currentEmployeeNumber, value);
        }

        public string CurrentUserName
        {
            get => currentUserName;
            set => SetProperty(ref currentUserName, value);
        }

        public string ValidityDate
        {
            get => validityDate;
            set => SetProperty(ref validityDate, value);
        }

        public string Kilograms
        {
            get => kilograms;
            set => SetProperty(ref kilograms, value);
        }

        public bool IsExpandCardButtonVisible
        {
            get => isExpandCardButtonVisible;
            set => SetProperty(ref isExpandCardButtonVisible, value);
        }

        public ObservableCollection<CardItem> CardsAndAdditionals
        {
            get
            {
                // Lazy creation happens inside the getter and raises no PropertyChanged. The first
                // read returns a one-item collection holding a Default card with no bar code.
                if (cardsAndAdditionals == null)
                {
                    cardsAndAdditionals = new ObservableCollection<CardItem>()
                    {
                        new CardItem(){ CardType = TypeOfCard.Default, HasBarCode = false }
                    };
                }
                return cardsAndAdditionals;
            }
            // Assigning null is accepted and notified; the next read then builds a fresh default
            // collection, so the getter never returns null.
            set => SetProperty(ref cardsAndAdditionals, value);
        }

        public CardItem CurrentCardItem
        {
            get => currentCardItem;
            set => SetProperty(ref currentCardItem, value);
        }

        public bool IsVisibleBottomCardSection
        {
            get => isVisibleBottomCardSection;
            set => SetProperty(ref isVisibleBottomCardSection, value);
        }

        public bool IsVisibleAddButton
        {
            get => isVisibleAddButton;
            set => SetProperty(ref isVisibleAddButton, value);
        }

        public bool IsVisibleDeleteAdditional
        {
            get => isVisibleDeleteAdditional;
            set => SetProperty(ref isVisibleDeleteAdditional, value);
        }

        public bool IsClient
        {
            get => isClient;
            set => SetProperty(ref isClient, value);
        }

        public string WeekOfYear
        {
            get => weekOfYear;
            set => SetProperty(ref weekOfYear, value);
        }

        public string WeekDays
        {
            get => weekDays;
            set => SetProperty(ref weekDays, value);
        }

        public ContentView CardBottomContent
        {
            get => cardBottomContent;
            set => SetProperty(ref cardBottomContent, value);
        }
        #endregion
    }
}
