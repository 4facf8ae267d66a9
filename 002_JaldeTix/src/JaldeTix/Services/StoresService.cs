/*
 * Fetches the store list, place autocomplete around a point, a location by zip code and the
 * delivery zip codes, all through back-end addresses built by SapApi.Url. List endpoints return an
 * empty sequence on an empty reply; the other two read raw JSON or a typed response and turn
 * missing data into an empty result or null.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Flurl.Http;
using JaldeTix.Interfaces;
using JaldeTix.Models.Location;
using JaldeTix.Models.Preditions;
using JaldeTix.Models.Stores;
using Newtonsoft.Json.Linq;

namespace JaldeTix.Services
{
    public class StoresService : IStoresService
    {
        public Task<IEnumerable<StoreItem>> GetStoresAsync() => SapApi.ListAsync<StoreItem>(SapApi.Url("sap", "stores"));

        public async Task<IEnumerable<Prediction>> GetNearbyPlacesAsync(double latitude, double longitude, string text)
        {
            // Invariant culture keeps the decimal point as "."; under a culture with comma
            // decimals, 19.43 would print as "19,43" and clash with the comma separator.
            var location = latitude.ToString(CultureInfo.InvariantCulture) + "," + longitude.ToString(CultureInfo.InvariantCulture);
            var result = await SapApi.Url("maps", "api", "place", "autocomplete", "json")
                .SetQueryParams(new { input = text, location, radius = 50000, language = "es" }).GetJsonAsync<JObject>();
            // A missing reply or a missing "predictions" array gives an empty sequence instead of
            // null.
            return result?["predictions"]?.ToObject<List<Prediction>>() ?? Enumerable.Empty<Prediction>();
        }

        public async Task<LocationItem> GetLocationByZipCodeAsync(string zipCode)
        {
            // A 404 reply does not throw. If the body it brings back is null or marks Error, the
            // method returns null.
            var result = await SapApi.Url("sepomex", zipCode ?? "").AllowHttpStatus("404").GetJsonAsync<LocationResponse>();
            return result == null || result.Error ? null : result.Response;
        }

        public Task<IEnumerable<CodigosPostales>> GetDeliveryAvailabilityZipCodesAsync() =>
            SapApi.ListAsync<CodigosPostales>(SapApi.Url("sap", "zipcodes", "delivery"));
    }
}
