/*
 * Contract for store data. It provides the store list, place predictions near a latitude and
 * longitude for a search text, the location for a zip code, and the zip codes with delivery
 * available.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using JaldeTix.Models.Location;
using JaldeTix.Models.Preditions;
using JaldeTix.Models.Stores;

namespace JaldeTix.Interfaces
{
    public interface IStoresService
    {
        Task<IEnumerable<StoreItem>> GetStoresAsync();
        Task<IEnumerable<Prediction>> GetNearbyPlacesAsync(double latitude, double longitude, string text);
        Task<LocationItem> GetLocationByZipCodeAsync(string zipCode);
        Task<IEnumerable<CodigosPostales>> GetDeliveryAvailabilityZipCodesAsync();
    }
}
