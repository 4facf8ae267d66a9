/*
 * This is the main back-end client for logins, additional users, kg figures, client sign-up,
 * promotions, products and place details. Every call builds its address with SapApi.Url and uses
 * Flurl to get, post or delete JSON; list endpoints go through SapApi.ListAsync, which gives an
 * empty sequence when there is no list. Several replies carry a Code string, and ToClientResponse
 * and SendNewClientAsync turn it into the IsSuccessfull flag by comparing it with the constants
 * below. The methods keep no state, so they can be called in any order.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Flurl.Http;
using JaldeTix.Interfaces;
using JaldeTix.Libraries.Places.Models;
using JaldeTix.Models;
using JaldeTix.Models.Card;
using JaldeTix.Models.Client;
using JaldeTix.Models.Enums;
using JaldeTix.Models.Guest;
using JaldeTix.Models.Login;
using JaldeTix.Models.Products;
using Newtonsoft.Json.Linq;

namespace JaldeTix.Services
{
    public class JaldetixService : IJaldetixService
    {
        /// <summary>
        /// These are the codes that mean success in a reply's Code field: 11 for an additional
        /// user's login, 13 for an additional client that was added, and 01 for a created client.
        /// Any other code counts as failure, and the reply's Message is still passed on.
        /// </summary>
        const string AdditionalLoggedCode = "11", AdditionalAddedCode = "13", ClientCreatedCode = "01";

        public Task<LoginResponse> LoginByEmployeeAsync(string employeeNumber, string rfc) =>
            SapApi.Url("sap", "login", "employee").SetQueryParams(new { number = employeeNumber, rfc }).GetJsonAsync<LoginResponse>();

        public Task<LoginClientResponse> LoginByClientAsync(string clientNumber, string phone) =>
            SapApi.Url("sap", "login", "client").SetQueryParams(new { number = clientNumber, phone }).GetJsonAsync<LoginClientResponse>();

        public Task<ClientResponseModel> LoginAsAdditionalClientAsync(string additionalPhone, string principalClient) =>
            LoginAdditionalAsync(additionalPhone, principalClient, "client");

        public Task<ClientResponseModel> LoginByAdditionalAsync(string additionalPhone, string rfc) =>
            LoginAdditionalAsync(additionalPhone, rfc, "employee");

        /// <summary>
        /// Both additional-user logins share sap/login/additional. The kind tells the back end
        /// whether principal holds a principal client number ("client") or an employee RFC
        /// ("employee"). An empty reply gives null, not an exception.
        /// </summary>
        async Task<ClientResponseModel> LoginAdditionalAsync(string phone, string principal, string kind) =>
            ToClientResponse((await SapApi.Url("sap", "login", "additional").SetQueryParams(new { phone, principal, kind })
                .GetJsonAsync<AdditionalUserAddedResponse>())?.AdditionalUserAdded, AdditionalLoggedCode);

        /// <summary>
        /// A null number becomes an empty path segment rather than null; the same pattern is used
        /// in the other number-based paths below.
        /// </summary>
        public async Task<GuestData> LoadAdditionalsAsync(string number, string rfc) =>
            (await SapApi.Url("sap", "employees", number ?? "", "additionals").SetQueryParam("rfc", rfc).GetJsonAsync<GuestsResponse>())?.GuestData;

        public async Task<GuestData> LoadClientAdditionalsAsync(string clientNumber) =>
            (await SapApi.Url("sap", "clients", clientNumber ?? "", "additionals").GetJsonAsync<GuestsResponse>())?.GuestData;

        public Task<AdditionalUserAdded> RegisterAdditionalUserAsync(string employeeNumber, string phone, string name, string rfc) =>
            AddAdditionalAsync("employees", employeeNumber, phone, name, rfc);

        /// <summary>
        /// Parameters arrive in the order rfc, name, phone but are passed on as phone, name, rfc.
        /// Unlike the employee variant above, which returns the raw record, this one judges success
        /// by code 13.
        /// </summary>
        public async Task<ClientResponseModel> RegisterAdditionalClientUserAsync(string clientNumber, string rfc, string name, string phone) =>
            ToClientResponse(await AddAdditionalAsync("clients", clientNumber, phone, name, rfc), AdditionalAddedCode);

        /// <summary>
        /// The method POSTs to sap/{employees|clients}/{number}/additionals using the field names
        /// NUM_TEL, NOMBRE and RFC. It returns the AdditionalUserAdded from the reply, or null when
        /// the reply has none.
        /// </summary>
        async Task<AdditionalUserAdded> AddAdditionalAsync(string principalKind, string number, string phone, string name, string rfc) =>
            (await SapApi.Url("sap", principalKind, number ?? "", "additionals").PostJsonAsync(new { NUM_TEL = phone, NOMBRE = name, RFC = rfc })
                .ReceiveJson<AdditionalUserAddedResponse>())?.AdditionalUserAdded;

        /// <summary>
        /// This sends a DELETE to sap/additionals/{phone}?principal={number}; the reply is read the
        /// same way as for an add.
        /// </summary>
        public async Task<AdditionalUserAdded> UnregisterAdditionalUserAsync(string number, string phone) =>
            (await SapApi.Url("sap", "additionals", phone ?? "").SetQueryParam("principal", number).DeleteAsync()
                .ReceiveJson<AdditionalUserAddedResponse>())?.AdditionalUserAdded;

        public Task<KgRequest> GetRemainingKGAsync(string number) =>
            SapApi.Url("sap", "employees", number ?? "", "kg").GetJsonAsync<KgRequest>();

        public Task<KgRequest> GetRemainingClientKGAsync(string number) =>
            SapApi.Url("sap", "clients", number ?? "", "kg").GetJsonAsync<KgRequest>();

        public async Task<ClientResponseModel> SendNewClientAsync(ClientCreation client)
        {
            // The result is null when the reply carries no item, and the method then returns null
            // instead of a model.
            var result = (await SapApi.Url("sap", "clients").PostJsonAsync(client).ReceiveJson<ClientResponse>())?.ClientResponseItem;
            // Success only when the code is exactly "01"; for example, "1" or "02" gives
            // IsSuccessfull=false, with the back end's message kept.
            return result == null ? null : new ClientResponseModel { IsSuccessfull = result.Code == ClientCreatedCode, Message = result.Message };
        }

        public Task<IEnumerable<ProductItem>> GetPromotionsByUserTypeAsync(TypeOfUser userType)
        {
            // Employee and EmployeeAdditional map to EMPLEADO; Client and ClientAdditional map to
            // CLIENTE; every other user type falls through to PUBLICO.
            var segment = userType == TypeOfUser.Employee || userType == TypeOfUser.EmployeeAdditional ? "EMPLEADO"
                : userType == TypeOfUser.Client || userType == TypeOfUser.ClientAdditional ? "CLIENTE" : "PUBLICO";
            return SapApi.ListAsync<ProductItem>(SapApi.Url("sap", "promotions").SetQueryParam("segment", segment));
        }

        public Task<IEnumerable<MaxiProducto>> GetProductItemsAsync(string codArtType, string zone) =>
            SapApi.ListAsync<MaxiProducto>(SapApi.Url("sap", "products").SetQueryParams(new { category = codArtType, zone }));

        /// <summary>
        /// This uses the same products endpoint as GetProductItemsAsync, but with the category
        /// fixed to IMP and no zone parameter.
        /// </summary>
        public Task<IEnumerable<MaxiProducto>> GetProductosImpulsoAsync() =>
            SapApi.ListAsync<MaxiProducto>(SapApi.Url("sap", "products").SetQueryParam("category", "IMP"));

        /// <summary>
        /// Fetches place details through the back end's maps/api/place/details/json. Only the
        /// "result" object is converted, and a missing reply or missing result gives null.
        /// </summary>
        public async Task<PlaceDetails> GetPlaceDetailsById(string placeId) =>
            (await SapApi.Url("maps", "api", "place", "details", "json").SetQueryParam("place_id", placeId).GetJsonAsync<JObject>())?["result"]?.ToObject<PlaceDetails>();

        /// <summary>
        /// This helper is shared by the additional-user calls: a null record gives null; otherwise
        /// the method compares Code with the given success code and keeps the whole record in
        /// AdditionalItem.
        /// </summary>
        static ClientResponseModel ToClientResponse(AdditionalUserAdded result, string successCode) =>
            result == null ? null : new ClientResponseModel { IsSuccessfull = result.Code == successCode, Message = result.Message, AdditionalItem = result };
    }
}
