/*
 * Drives the stores map screen by loading stores from the stores service, turning stores with
 * coordinates into map pins and counting how many lie within 3 km of the current position. The
 * constructor wires the commands and subscribes to "SelectedItemChanged", so the first switch to
 * the Stores view locates the device and then loads data. MyCurrentLocation is shared state: it is
 * set from the device location or a chosen place prediction, and it feeds the nearby count and the
 * place search. TextSearch changes trigger a debounced search through PropertyChanged.
 */
using Acr.UserDialogs;
using JaldeTix.Controls;
using JaldeTix.Infrastructure.ViewModels;
using JaldeTix.Interfaces;
using JaldeTix.Models;
using JaldeTix.Models.Preditions;
using JaldeTix.Models.Stores;
using Microsoft.AppCenter.Crashes;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using static JaldeTix.Helpers.PermissionsHelper;
using Location = Xamarin.Essentials.Location;

namespace JaldeTix.ViewModels
{
    public class StoresViewModel : Infrastructure.ViewModels.StoresViewModel
    {
        private readonly IJaldetixService jaldetixService;
        private readonly IStoresService storesService;
        /// <summary>
        /// Ensures the location move and data load run only on the first switch to the Stores view.
        /// </summary>
        private bool executedFirstTime;
        /// <summary>
        /// Set true only by GetCurrentLocation when a permission request is granted;
        /// MoveToMyLocationCommandExecute reads it to skip one move and then clears it.
        /// </summary>
        private bool IsActiveLocation;

        public StoresViewModel()
        {
            jaldetixService = DependencyService.Get<IJaldetixService>();
            storesService = DependencyService.Get<IStoresService>();

            SearchAnotherPlaceCommand = new Command(SearchAnotherPlaceCommandExecute);
            BackToSearchAnotherPlaceCommand = new Command(BackToSearchAnotherPlaceCommandExecute);
            SelectedItemCommand = new Command(SelectedItemCommandExecute);
            MoveToMyLocationCommand = new Command(MoveToMyLocationCommandExecute);
            SelectedPinChangedCommand = new Command<CustomPin>(SelectedPinChangedCommandExecute);
            GetStoreDirectionsCommand = new Command(GetStoreDirectionsCommandExecute);

            MessagingCenter.Subscribe<SelectedItemChanged>(this, "SelectedItemChanged", (parameter) =>
            {
                if (parameter != null && parameter.CurrentView == SelectedItem.Stores)
                {
                    if (!executedFirstTime)
                    {
                        // MoveToMyLocationCommandExecute is async void, so LoadDataAsync starts
                        // without waiting for the location to resolve.
                        _ = MainThread.InvokeOnMainThreadAsync(async () =>
                        {
                            await Task.Delay(300);
                            MoveToMyLocationCommandExecute(null);
                            // Load
                            await LoadDataAsync();
                        });
                    }

                    // Set right after scheduling, not inside the lambda, so a second selection
                    // arriving during the 300 ms delay does not schedule another load.
                    executedFirstTime = true;
                }
            });

            PropertyChanged += StoresViewModel_PropertyChanged;
        }

        private async void GetStoreDirectionsCommandExecute()
        {
            try
            {
                if (CurrentStore == null)
                {
                    return;
                }

                // A failed parse leaves 0, which the check below treats as missing, so stores with
                // either coordinate at exactly 0 also get no directions.
                double.TryParse(CurrentStore.Latitud, out double lattitudeStore);
                double.TryParse(CurrentStore.Longitud, out double longitudeStore);

                if (lattitudeStore == default ||
                    longitudeStore == default)
                {
                    return;
                }

                await Xamarin.Essentials.Map.OpenAsync(new Location(lattitudeStore, longitudeStore));
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private async void SelectedPinChangedCommandExecute(CustomPin pin)
        {
            try
            {
                CurrentStoreDistance = "0KM";

                // Matches by name and by exact double equality with the pin's position; this works
                // because LoadDataAsync built each pin's position by parsing these same strings.
                CurrentStore = Stores.Where(a => a.Branchname == pin.Name
                                                && double.TryParse(a.Longitud, out var longitud) && longitud == pin.Position.Longitude
                                                && double.TryParse(a.Latitud, out var latitud) && latitud == pin.Position.Latitude)?.FirstOrDefault();

                if (CurrentStore != null)
                {
                    var currentLocation = await GetCurrentLocation();

                    double.TryParse(CurrentStore.Latitud, out var lat);
                    double.TryParse(CurrentStore.Longitud, out var lon);

                    var distance = Location.CalculateDistance(currentLocation, new Location(lat, lon), DistanceUnits.Kilometers);

                    // "N2" gives two decimals, e.g. 1.2345 km becomes "1.23KM"; on any failure the
                    // catch below leaves CurrentStore null and the distance at "0KM".
                    CurrentStoreDistance = distance.ToString("N2") + "KM";
                }
            }
            catch (Exception ex)
            {
                CurrentStore = null;
                Crashes.TrackError(ex);
            }
        }

        private async Task LoadDataAsync()
        {
            try
            {
                using (UserDialogs.Instance.Loading("Cargando...", null, null, true, MaskType.Black))
                {
                    var stores = await storesService.GetStoresAsync();

                    if (stores != null && stores.Any())
                    {
                        Stores = new System.Collections.ObjectModel.ObservableCollection<StoreItem>(stores);

                        var pins = new List<CustomPin>();

                        foreach (var item in Stores)
                        {
                            try
                            {
                                // Only stores with both coordinates empty are skipped here; a
                                // store with just one empty value gets 0 from TryParse for it and
                                // goes on.
                                if (string.IsNullOrEmpty(item.Latitud)
                                    && string.IsNullOrEmpty(item.Longitud))
                                {
                                    continue;
                                }

                                double.TryParse(item.Latitud, out double latitud);
                                double.TryParse(item.Longitud, out double longitud);

                                // A store whose coordinates parse to (0,0) is treated as having no
                                // location.
                                if (latitud == 0 && longitud == 0)
                                {
                                    continue;
                                }

                                // double.Parse throws on a string that TryParse rejected, and the
                                // empty catch below then skips just that store.
                                var customPin = new CustomPin
                                {
                                    Name = item.Branchname,
                                    Position = new Position(double.Parse(item.Latitud), double.Parse(item.Longitud)),
                                    Address = item.Address,
                                    Type = PinType.SavedPin,
                                    Label = item.Branchname
                                };

                                pins.Add(customPin);
                            }
                            catch { }
                        }

                        StoresPins = new System.Collections.ObjectModel.ObservableCollection<CustomPin>(pins);

                        // The count uses MyCurrentLocation as it stands now, which may not yet
                        // hold the device location.
                        NearbyStoresText = $"Se han encontrado {GetNearbyItems()} sucursales cerca de ti.";
                    }
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private int GetNearbyItems()
        {
            try
            {
                // Counts pins strictly closer than 3 km to MyCurrentLocation, e.g. a pin 2.9 km
                // away counts but one at 3.0 km does not; any exception, such as StoresPins still
                // being null, yields 0.
                return StoresPins.Where(store => Location.CalculateDistance(new Location(MyCurrentLocation.Latitude, MyCurrentLocation.Longitude), new Location(store.Position.Latitude, store.Position.Longitude), DistanceUnits.Kilometers) < 3).Count();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }

            return 0;
        }

        private async void SelectedItemCommandExecute(object parameter)
        {
            try
            {
                if (parameter == null)
                {
                    return;
                }

                // Only Prediction parameters are handled; the chosen place becomes the new
                // MyCurrentLocation when its details include a location, and the nearby count is
                // recomputed for it.
                if (parameter is Prediction)
                {
                    CurrentPrediction = parameter as Prediction;

                    var place = await jaldetixService.GetPlaceDetailsById(CurrentPrediction.PlaceId);
                    if (place?.Geometry?.Location != null)
                    {
                        MyCurrentLocation = new Position(place.Geometry.Location.Lat, place.Geometry.Location.Lng);
                    }

                    NearbyPlacesStoresCount = $"{GetNearbyItems()} sucursales";
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private async void StoresViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("TextSearch"))
            {
                await SearchPlacesAsync();
            }
        }

        /// <summary>
        /// Holds the source of the pending search delay so that a newer keystroke can cancel it.
        /// </summary>
        private CancellationTokenSource cancelToken { get; set; }

        private async Task SearchPlacesAsync()
        {
            // Empty text clears results and cancels any pending delayed search.
            if (string.IsNullOrEmpty(TextSearch))
            {
                IsBusy = false;
                SearchResult?.Clear();
                cancelToken?.Cancel();
                return;
            }

            // Texts of one or two characters neither search nor cancel a pending search.
            if (TextSearch.Length < 3)
            {
                return;
            }

            try
            {
                IsBusy = true;
                cancelToken?.Cancel();
                cancelToken = new CancellationTokenSource();

                // Debounce: each new text cancels the previous delay, so typing "caf" then "cafe"
                // within one second queries only "cafe". The token covers only this delay, not the
                // service call after it.
                await Task.Delay(1000, cancelToken.Token);

                var predictions = await storesService.GetNearbyPlacesAsync(MyCurrentLocation.Latitude, MyCurrentLocation.Longitude, TextSearch);

                SearchResult = new System.Collections.ObjectModel.ObservableCollection<Prediction>(predictions);

                IsBusy = false;
            }
            catch (TaskCanceledException ex)
            {
                Crashes.TrackError(ex);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                IsBusy = false;
            }
            IsBusy = false;
        }

        private async void MoveToMyLocationCommandExecute(object parameter)
        {
            try
            {
                // Read before GetCurrentLocation runs, so a permission granted during this call
                // still moves the map; a flag set by an earlier pin selection makes this call skip
                // the move once.
                var moveIt = !IsActiveLocation;
               
                if (moveIt)
                {
                    var result = await GetCurrentLocation();
                    if (result != null)
                    {
                        // Assigning default first makes the value change twice, so a setter that
                        // only notifies on a changed value still notifies when the new position
                        // equals the old one.
                        MyCurrentLocation = default(Position);
                        MyCurrentLocation = new Position(result.Latitude, result.Longitude);
                    }
                }

                // Cleared on every path that does not throw, so the skip applies to at most one
                // call.
                IsActiveLocation = false;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private async Task<Location> GetCurrentLocation()
        {
            try
            {
                // When permission is not granted, the request below is made; the location is still
                // queried whatever its outcome, and errors there return null.
                var status = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();
                if (status != PermissionStatus.Granted)
                {
                    if (await RequestAsyncFixed<Permissions.LocationWhenInUse>() == PermissionStatus.Granted)
                    {
                        IsActiveLocation = true;
                    }
                }
                return await Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.Medium));
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
            return null;
        }

        private void BackToSearchAnotherPlaceCommandExecute(object obj)
        {
            // Clearing TextSearch also raises PropertyChanged, which reaches SearchPlacesAsync's
            // empty-text path if the setter notifies; this command also resets IsBusy, unlike
            // SearchAnotherPlaceCommandExecute.
            TextSearch = null;
            SearchResult?.Clear();
            IsBusy = false;
        }

        private void SearchAnotherPlaceCommandExecute(object obj)
        {
            TextSearch = null;
            SearchResult?.Clear();
        }
    }
}
