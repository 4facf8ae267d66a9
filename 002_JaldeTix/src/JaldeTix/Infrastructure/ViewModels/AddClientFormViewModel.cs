/*
 * Holds the bindable fields of a client registration form: contact and business data, an address
 * block tied to a zip code, several catalog pick lists with their selections, and a store list.
 * Fields that need checking are wrapped in ValidatableObject, while free text and the optional
 * picks are plain values. Every setter goes through BaseViewModel.SetProperty, so a change
 * notification fires only when the stored reference or value actually changes. The catalog lists
 * are read from CatalogsHelper on each access rather than stored. Subclasses provide the zip code
 * and submit commands.
 */
using Xamarin.Forms;
using JaldeTix.Validations;
using System.Collections.ObjectModel;
using JaldeTix.Helpers;

namespace JaldeTix.Infrastructure.ViewModels
{
    public abstract class AddClientFormViewModel : BaseViewModel
    {
        #region Private properties
        /// <summary>
        /// A ValidatableObject field raises PropertyChanged here only when the wrapper itself is
        /// replaced; edits to the value inside the wrapper never reach this class's setter.
        /// </summary>
        private ValidatableObject<string> zipcode;
        private string state;
        private string city;
        /// <summary>
        /// Filled for the address block. SelectedNeighborhood is a validated string rather than an
        /// item of this list, so nothing here ties the selection to the list's contents.
        /// </summary>
        private ObservableCollection<string> neighborhoods;
        private ValidatableObject<string> selectedNeighborhood;
        /// <summary>
        /// Plain flag for showing the address inputs; no code in this class sets it, so it stays
        /// false until a subclass does.
        /// </summary>
        private bool isVisibleAddressFields;
        private string name;
        private string lastName;
        private string clientPhone;
        private ValidatableObject<string> businessName;
        private ValidatableObject<string> businessPhone;
        private ValidatableObject<string> businessEmail;
        private ValidatableObject<string> streetNumber;
        private ValidatableObject<BaseItem> selectedTypeOfBusiness;
        private ValidatableObject<BaseItem> selectedConsumibleKGs;
        private ValidatableObject<BaseItem> selectedTypeOfProduct;
        private ValidatableObject<BaseItem> selectedTypeOfFrecuency;
        private ValidatableObject<BaseItem> selectedIsJaldeTixClient;
        /// <summary>
        /// IsClient and NoClient are stored separately and nothing in this class keeps them
        /// opposite, so code that wants them to agree has to set both.
        /// </summary>
        private bool isClient;
        private bool noClient;
        private string currentProteinProvider;
        private string branches;
        /// <summary>
        /// These four selections are plain BaseItem values with no validation wrapper, unlike the
        /// selections above.
        /// </summary>
        private BaseItem selectedTypeOfSchedule;
        private BaseItem selectedHasDinningRoom;
        private BaseItem selectedHasDeliveryService;
        private BaseItem selectedTypeOfStablishment;
        private ObservableCollection<StoreItem> stores;
        private StoreItem selectedStore;
        #endregion

        #region Initial properties
        /// <summary>
        /// Both commands have protected setters and stay null until a derived class assigns them.
        /// </summary>
        public Command ValidateZipCodeCommand { get; protected set; }
        public Command SendRequestCommand { get; protected set; }
        #endregion

        #region Public Properties

        public ValidatableObject<string> Zipcode
        {
            get => zipcode;
            set => SetProperty(ref zipcode, value);
        }

        public string State
        {
            get => state;
            set => SetProperty(ref state, value);
        }

        public string City
        {
            get => city;
            set => SetProperty(ref city, value);
        }

        public ObservableCollection<string> Neighborhoods
        {
            get => neighborhoods;
            set => SetProperty(ref neighborhoods, value);
        }

        public ValidatableObject<string> SelectedNeighborhood
        {
            get => selectedNeighborhood;
            set => SetProperty(ref selectedNeighborhood, value);
        }

        public bool IsVisibleAddressFields
        {
            get => isVisibleAddressFields;
            set => SetProperty(ref isVisibleAddressFields, value);
        }

        public string Name
        {
            get => name;
            set => SetProperty(ref name, value);
        }

        public string LastName
        {
            get => lastName;
            set => SetProperty(ref lastName, value);
        }

        public string ClientPhone
        {
            get => clientPhone;
            set => SetProperty(ref clientPhone, value);
        }

        public ValidatableObject<string> BusinessName
        {
            get => businessName;
            set => SetProperty(ref businessName, value);
        }

        public ValidatableObject<string> BusinessPhone
        {
            get => businessPhone;
            set => SetProperty(ref businessPhone, value);
        }

        public ValidatableObject<string> BusinessEmail
        {
            get => businessEmail;
            set => SetProperty(ref businessEmail, value);
        }

        public ValidatableObject<string> StreetNumber
        {
            get => streetNumber;
            set => SetProperty(ref streetNumber, value);
        }


        /// <summary>
        /// Builds a new ObservableCollection around CatalogsHelper's result on every read and
        /// raises no change notification. The list is not cached, so a binding gets a different
        /// collection object each time it reads.
        /// </summary>
        public ObservableCollection<BaseItem> TypesOfBusiness
        {
            get => new ObservableCollection<BaseItem>(CatalogsHelper.GetTypesOfBusiness());
        }

        public ValidatableObject<BaseItem> SelectedTypeOfBusiness
        {
            get => selectedTypeOfBusiness;
            set => SetProperty(ref selectedTypeOfBusiness, value);
        }

        public ObservableCollection<BaseItem> ConsumiblesKGs
        {
            get => new ObservableCollection<BaseItem>(CatalogsHelper.GetTypesConsumibleKGs());
        }

        public ValidatableObject<BaseItem> SelectedConsumibleKGs
        {
            get => selectedConsumibleKGs;
            set => SetProperty(ref selectedConsumibleKGs, value);
        }

        public ObservableCollection<BaseItem> TypesOfProducts
        {
            get => new ObservableCollection<BaseItem>(CatalogsHelper.GetTypesOfProducts());
        }

        public ValidatableObject<BaseItem> SelectedTypeOfProduct
        {
            get => selectedTypeOfProduct;
            set => SetProperty(ref selectedTypeOfProduct, value);
        }

        public ObservableCollection<BaseItem> TypesOfFrecuencies
        {
            get => new ObservableCollection<BaseItem>(CatalogsHelper.GetTypeOfFrecuencies());
        }

        public ValidatableObject<BaseItem> SelectedTypeOfFrecuency
        {
            get => selectedTypeOfFrecuency;
            set => SetProperty(ref selectedTypeOfFrecuency, value);
        }

        /// <summary>
        /// Despite its name this is a pick list, not a flag: it returns the yes/no catalog items,
        /// and the chosen answer is kept in SelectedIsJaldeTixClient.
        /// </summary>
        public ObservableCollection<BaseItem> IsJaldeTixClient
        {
            get => new ObservableCollection<BaseItem>(CatalogsHelper.GetTypeOfYesNoQuestionItems());
        }

        public ValidatableObject<BaseItem> SelectedIsJaldeTixClient
        {
            get => selectedIsJaldeTixClient;
            set => SetProperty(ref selectedIsJaldeTixClient, value);
        }

        public bool IsClient
        {
            get => isClient;
            set => SetProperty(ref isClient, value);
        }

        public bool NoClient
        {
            get => noClient;
            set => SetProperty(ref noClient, value);
        }

        public string CurrentProteinProvider
        {
            get => currentProteinProvider;
            set => SetProperty(ref currentProteinProvider, value);
        }

        public string Branches
        {
            get => branches;
            set => SetProperty(ref branches, value);
        }

        public ObservableCollection<BaseItem> TypesOfSchedules
        {
            get => new ObservableCollection<BaseItem>(CatalogsHelper.GetTypesOfSchedules());
        }

        public BaseItem SelectedTypeOfSchedule
        {
            get => selectedTypeOfSchedule;
            set => SetProperty(ref selectedTypeOfSchedule, value);
        }

        /// <summary>
        /// Three properties read the same yes/no catalog. Each read wraps a fresh collection, so
        /// the three lists are separate collection objects even though they come from the same
        /// call.
        /// </summary>
        public ObservableCollection<BaseItem> HasDinningRoomItems
        {
            get => new ObservableCollection<BaseItem>(CatalogsHelper.GetTypeOfYesNoQuestionItems());
        }

        public BaseItem SelectedHasDinningRoom
        {
            get => selectedHasDinningRoom;
            set => SetProperty(ref selectedHasDinningRoom, value);
        }

        public ObservableCollection<BaseItem> HasDeliveryServiceItems
        {
            get => new ObservableCollection<BaseItem>(CatalogsHelper.GetTypeOfYesNoQuestionItems());
        }

        public BaseItem SelectedHasDeliveryService
        {
            get => selectedHasDeliveryService;
            set => SetProperty(ref selectedHasDeliveryService, value);
        }

        public ObservableCollection<BaseItem> StablishmentFixedOrMobileItems
        {
            get => new ObservableCollection<BaseItem>(CatalogsHelper.GetTypesOfStablishments());
        }

        public BaseItem SelectedTypeOfStablishment
        {
            get => selectedTypeOfStablishment;
            set => SetProperty(ref selectedTypeOfStablishment, value);
        }

        /// <summary>
        /// Unlike the catalogs, the store list is stored and replaced through SetProperty, so a
        /// subclass assigns it once it has stores to show. SelectedStore is kept independently of
        /// it.
        /// </summary>
        public ObservableCollection<StoreItem> Stores
        {
            get => stores;
            set => SetProperty(ref stores, value);
        }

        public StoreItem SelectedStore
        {
            get => selectedStore;
            set => SetProperty(ref selectedStore, value);
        }
        #endregion
    }
}
