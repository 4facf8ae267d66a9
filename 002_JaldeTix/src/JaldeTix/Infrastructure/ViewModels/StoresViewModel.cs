/*
 * Abstract base holding the bindable state of a store-locator map screen: the map center and zoom,
 * search text and place predictions, the store list and its map pins, and the selected store with
 * its distance text. Every setter goes through SetProperty, so bound views refresh only on real
 * changes. Commands have protected setters and are created by subclasses.
 */
using System.Collections.ObjectModel;
using JaldeTix.Controls;
using JaldeTix.Models.Preditions;
using JaldeTix.Models.Stores;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace JaldeTix.Infrastructure.ViewModels
{
    public abstract class StoresViewModel : BaseViewModel
    {
        /// <summary>
        /// Fixed starting coordinates that serve as the map center until a subclass assigns a
        /// location.
        /// </summary>
        Position myCurrentLocation = new Position(20.9802115, -89.7029585);
        public Position MyCurrentLocation
        {
            get { return myCurrentLocation; }
            set { SetProperty(ref myCurrentLocation, value); }
        }

        int zoomDistance;
        public int ZoomDistance
        {
            get
            {
                return zoomDistance;
            }
            set
            {
                SetProperty(ref zoomDistance, value);
            }
        }

        public Command BackToSearchAnotherPlaceCommand { get; protected set; }
        public Command SearchAnotherPlaceCommand { get; protected set; }

        public Command MoveToMyLocationCommand { get; protected set; }

        public Command SelectedItemCommand { get; protected set; }

        /// <summary>
        /// Receives the tapped CustomPin as its parameter.
        /// </summary>
        public Command<CustomPin> SelectedPinChangedCommand { get; protected set; }

        public Command GetStoreDirectionsCommand { get; protected set; }

        string textSearch;
        public string TextSearch
        {
            get { return textSearch; }
            set { SetProperty(ref textSearch, value); }
        }

        ObservableCollection<Prediction> searchResult;
        public ObservableCollection<Prediction> SearchResult
        {
            get { return searchResult; }
            set { SetProperty(ref searchResult, value); }
        }

        Prediction currentPrediction;
        public Prediction CurrentPrediction
        {
            get { return currentPrediction; }
            set { SetProperty(ref currentPrediction, value); }
        }

        /// <summary>
        /// These Spanish texts describe the empty state and are not computed from Stores, so they
        /// change only when assigned.
        /// </summary>
        string nearbyStoresText = "No se han encontrado sucursales cerca de ti.";
        public string NearbyStoresText
        {
            get { return nearbyStoresText; }
            set { SetProperty(ref nearbyStoresText, value); }
        }

        string nearbyPlacesStoresCount = "0 sucursales";
        public string NearbyPlacesStoresCount
        {
            get { return nearbyPlacesStoresCount; }
            set { SetProperty(ref nearbyPlacesStoresCount, value); }
        }

        ObservableCollection<StoreItem> stores;
        /// <summary>
        /// Assigning a new collection raises PropertyChanged, while adding items relies on the
        /// collection's own change events.
        /// </summary>
        public ObservableCollection<StoreItem> Stores
        {
            get { return stores; }
            set { SetProperty(ref stores, value); }
        }

        ObservableCollection<CustomPin> storesPins;
        public ObservableCollection<CustomPin> StoresPins
        {
            get { return storesPins; }
            set { SetProperty(ref storesPins, value); }
        }

        StoreItem currentStore;
        public StoreItem CurrentStore
        {
            get { return currentStore; }
            set { SetProperty(ref currentStore, value); }
        }

        /// <summary>
        /// A preformatted string rather than a number, so whoever sets it decides the distance
        /// formatting.
        /// </summary>
        string currentStoreDistance = "0KM";
        public string CurrentStoreDistance
        {
            get { return currentStoreDistance; }
            set { SetProperty(ref currentStoreDistance, value); }
        }
    }
}
