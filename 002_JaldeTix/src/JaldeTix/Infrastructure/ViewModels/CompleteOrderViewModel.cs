/*
 * Holds the bindable state for an order-completion screen: the pickup store choice, order totals,
 * delivery and payment options, card type, fields named RazonSocial, RFC, CFDI use and regimes,
 * and the delivery address and contact inputs. Derived classes supply the three commands and any
 * logic, and this base only stores values, routing every setter through the inherited SetProperty.
 * Fields wrapped in ValidatableObject are null until something creates them, so a subclass or view
 * must assign them before binding to their members. Of the option lists, FormasEntrega and
 * FormasPago are rebuilt on every read, while TypesOfCards and TiposPersonas are built once and
 * cached.
 */
using System.Collections.ObjectModel;
using JaldeTix.Helpers;
using JaldeTix.Interfaces;
using JaldeTix.Models.Catalogs;
using JaldeTix.Models.Enums;
using JaldeTix.Models.Orders;
using JaldeTix.Models.Topics;
using JaldeTix.Models.User;
using JaldeTix.Services.MaxiErp;
using JaldeTix.Validations;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace JaldeTix.Infrastructure.ViewModels
{
    public abstract class CompleteOrderViewModel : BaseViewModel
    {
        /// <summary>
        /// Null until assigned from outside. Replacing the whole collection goes through
        /// SetProperty, while adding or removing stores relies on the collection's own change
        /// events.
        /// </summary>
        ObservableCollection<StoreItem> _pickupStores;
        public ObservableCollection<StoreItem> PickupStores
        {
            get => _pickupStores;
            set => SetProperty(ref _pickupStores, value);
        }

        StoreItem _selectedPickupStore;
        public StoreItem SelectedPickupStore
        {
            get => _selectedPickupStore;
            set => SetProperty(ref _selectedPickupStore, value);
        }

        /// <summary>
        /// Subtotal, TotalPromotions and TotalParcial are independent doubles set from outside.
        /// Nothing here derives one from the others, so whoever sets them has to keep them
        /// consistent.
        /// </summary>
        double _subtotal;
        public double Subtotal
        {
            get => _subtotal;
            set => SetProperty(ref _subtotal, value);
        }

        double _totalPromotions;
        public double TotalPromotions
        {
            get => _totalPromotions;
            set => SetProperty(ref _totalPromotions, value);
        }

        double _totalParcial;
        public double TotalParcial
        {
            get => _totalParcial;
            set => SetProperty(ref _totalParcial, value);
        }

        /// <summary>
        /// Plain flag; turning it off does not clear RazonSocial, RFC or the other fields below.
        /// </summary>
        bool _isFacturaRequired;
        public bool IsFacturaRequired
        {
            get => _isFacturaRequired;
            set => SetProperty(ref _isFacturaRequired, value);
        }

        /// <summary>
        /// IsVisibleUserAddress and IsVisiblePickupStore are separate flags, and nothing here keeps
        /// them mutually exclusive.
        /// </summary>
        bool _isVisibleUserAddress;
        public bool IsVisibleUserAddress
        {
            get => _isVisibleUserAddress;
            set => SetProperty(ref _isVisibleUserAddress, value);
        }



        bool _isVisiblePickupStore;
        public bool IsVisiblePickupStore
        {
            get => _isVisiblePickupStore;
            set => SetProperty(ref _isVisiblePickupStore, value);
        }

        bool _isChangedRequired;
        public bool IsChangedRequired
        {
            get => _isChangedRequired;
            set => SetProperty(ref _isChangedRequired, value);
        }

        /// <summary>
        /// Typed int, so it holds whole amounts only, unlike the double totals above.
        /// </summary>
        int _changedAmount;
        public int ChangedAmount
        {
            get => _changedAmount;
            set => SetProperty(ref _changedAmount, value);
        }

        /// <summary>
        /// Held as a bare FormaEntrega, unlike the payment choice, which is wrapped in
        /// ValidatableObject.
        /// </summary>
        FormaEntrega _selectedFormaEntrega;
        public FormaEntrega SelectedFormaEntrega
        {
            get => _selectedFormaEntrega;
            set => SetProperty(ref _selectedFormaEntrega, value);
        }

        /// <summary>
        /// Built anew on every read with its single Domicilio entry, so two reads give different
        /// instances. An item taken from one read is not the same object as the entry in a later
        /// read.
        /// </summary>
        public ObservableCollection<FormaEntrega> FormasEntrega => new ObservableCollection<FormaEntrega>
        {
            new FormaEntrega
            {
                Kind ="Domicilio",
                KindEntrega = KindEntrega.Domicilio
            }
        };

        /// <summary>
        /// Null until something creates the wrapper; the chosen FormaPago lives inside it, not in
        /// this property directly.
        /// </summary>
        ValidatableObject<FormaPago> _selectedFormaPago;
        public ValidatableObject<FormaPago> SelectedFormaPago
        {
            get => _selectedFormaPago;
            set => SetProperty(ref _selectedFormaPago, value);
        }

        /// <summary>
        /// Also rebuilt on every read, with two entries, Efectivo and Tarjeta, each pairing a
        /// display name with its KindFormaPago value.
        /// </summary>
        public ObservableCollection<FormaPago> FormasPago => new ObservableCollection<FormaPago>
        {
            new FormaPago
            {
                Name = "Efectivo",
                KindFormaPago = KindFormaPago.Efectivo
            },
            new FormaPago
            {
                Name = "Tarjeta",
                KindFormaPago = KindFormaPago.Tarjeta
            }
        };

        ValidatableObject<string> _selectedTypeOfCard;
        public ValidatableObject<string> SelectedTypeOfCard
        {
            get => _selectedTypeOfCard;
            set => SetProperty(ref _selectedTypeOfCard, value);
        }

        /// <summary>
        /// Backing field is public. Setting it to null makes the getter rebuild the default list on
        /// the next read, and assigning another collection replaces it without going through
        /// SetProperty.
        /// </summary>
        public ObservableCollection<string> typesOfCards;
        public ObservableCollection<string> TypesOfCards
        {
            get
            {
                // Lazy creation: the first read builds Credito and Debito, and later reads return
                // that same instance.
                if (typesOfCards == null)
                {
                    typesOfCards = new ObservableCollection<string>
                    {
                        "Credito",
                        "Debito"
                    };

                }
                return typesOfCards;
            }
        }

        /// <summary>
        /// Separate flag; choosing Tarjeta in SelectedFormaPago does not set it here.
        /// </summary>
        bool _isVisibleTypesOfCards;
        public bool IsVisibleTypesOfCards
        {
            get => _isVisibleTypesOfCards;
            set => SetProperty(ref _isVisibleTypesOfCards, value);
        }


        /// <summary>
        /// Protected setters mean only derived classes assign these, and they are null until then.
        /// </summary>
        public Command ContinueCompleteOrderCommand { get; protected set; }
        public Command UseUserAddressCommand { get; protected set; }
        public Command UseTaxDataFromLastPurchaseCommand { get; protected set; }

        ValidatableObject<string> _razonSocial;
        public ValidatableObject<string> RazonSocial
        {
            get => _razonSocial;
            set => SetProperty(ref _razonSocial, value);
        }
        ValidatableObject<string> _rfc;
        public ValidatableObject<string> RFC
        {
            get => _rfc;
            set => SetProperty(ref _rfc, value);
        }
        ObservableCollection<BaseItem> tiposPersonas;
        /// <summary>
        /// These constants are the Name values of the two TiposPersonas entries, so a selection's
        /// Name can be compared against them instead of against literals.
        /// </summary>
        public const string PersonaFisicaName = "Física";
        public const string PersonaMoralName = "Moral";
        public ObservableCollection<BaseItem> TiposPersonas
        {
            get
            {
                // Same lazy pattern as TypesOfCards: built once on first read, and rebuilt only if
                // the field is null again.
                if (tiposPersonas == null)
                {
                    tiposPersonas = new ObservableCollection<BaseItem>
                    {
                        new BaseItem
                        {
                            Name = PersonaFisicaName
                        },
                        new BaseItem
                        {
                            Name = PersonaMoralName
                        }
                    };
                }

                return tiposPersonas;
            }
        }
        ValidatableObject<BaseItem> _selectedTipoPersona;
        public ValidatableObject<BaseItem> SelectedTipoPersona
        {
            get => _selectedTipoPersona;
            set => SetProperty(ref _selectedTipoPersona, value);
        }

        /// <summary>
        /// A plain string, not wrapped in ValidatableObject like the other text inputs.
        /// </summary>
        string _orderComments;
        public string OrderComments
        {
            get => _orderComments;
            set => SetProperty(ref _orderComments, value);
        }

        /// <summary>
        /// Unlike the hard-coded lists above, UsosCFDI and RegimenesTributarios are supplied from
        /// outside and stay null until set.
        /// </summary>
        ObservableCollection<CFDIModel> _usosCFDI;
        public ObservableCollection<CFDIModel> UsosCFDI
        {
            get => _usosCFDI;
            set => SetProperty(ref _usosCFDI, value);
        }

        ValidatableObject<CFDIModel> _selectedUsoCFDI;
        public ValidatableObject<CFDIModel> SelectedUsoCFDI
        {
            get => _selectedUsoCFDI;
            set => SetProperty(ref _selectedUsoCFDI, value);
        }

        ObservableCollection<CFDIModel> _regimenesTributarios;
        public ObservableCollection<CFDIModel> RegimenesTributarios
        {
            get => _regimenesTributarios;
            set => SetProperty(ref _regimenesTributarios, value);
        }
        ValidatableObject<CFDIModel> _selectedRegimenTributario;
        public ValidatableObject<CFDIModel> SelectedRegimenTributario
        {
            get => _selectedRegimenTributario;
            set => SetProperty(ref _selectedRegimenTributario, value);
        }
        ValidatableObject<string> _regimenSocietario;
        public ValidatableObject<string> RegimenSocietario
        {
            get => _regimenSocietario;
            set => SetProperty(ref _regimenSocietario, value);
        }
        /// <summary>
        /// Plain visibility flag for the command UseTaxDataFromLastPurchaseCommand; this class
        /// never sets it.
        /// </summary>
        bool _isVisibleUseTaxDataFromLastPurchaseButton;
        public bool IsVisibleUseTaxDataFromLastPurchaseButton
        {
            get => _isVisibleUseTaxDataFromLastPurchaseButton;
            set => SetProperty(ref _isVisibleUseTaxDataFromLastPurchaseButton, value);
        }

        ValidatableObject<string> _addressReference;
        public ValidatableObject<string> AddressReference
        {
            get => _addressReference;
            set => SetProperty(ref _addressReference, value);
        }
        /// <summary>
        /// Read through from Settings.CurrentZipCode on every get. Nothing here signals a change,
        /// so a bound view sees a new zip code only when it reads the property again.
        /// </summary>
        public string ZipCode => Settings.CurrentZipCode;

        /// <summary>
        /// Street, HomeNumber, Neighborhood, Name, Phone and Email are each a
        /// ValidatableObject&lt;string&gt;, null until created.
        /// </summary>
        ValidatableObject<string> _street;
        public ValidatableObject<string> Street
        {
            get => _street;
            set => SetProperty(ref _street, value);
        }
        ValidatableObject<string> _homeNumber;
        public ValidatableObject<string> HomeNumber
        {
            get => _homeNumber;
            set => SetProperty(ref _homeNumber, value);
        }
        ValidatableObject<string> _neighborhood;
        public ValidatableObject<string> Neighborhood
        {
            get => _neighborhood;
            set => SetProperty(ref _neighborhood, value);
        }
        ValidatableObject<string> _name;
        public ValidatableObject<string> Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }
        ValidatableObject<string> _phone;
        public ValidatableObject<string> Phone
        {
            get => _phone;
            set => SetProperty(ref _phone, value);
        }
        ValidatableObject<string> _email;
        public ValidatableObject<string> Email
        {
            get => _email;
            set => SetProperty(ref _email, value);
        }
    }
}
