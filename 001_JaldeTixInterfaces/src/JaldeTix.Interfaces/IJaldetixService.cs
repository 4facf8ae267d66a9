/*
 * Main backend contract of the app. It covers sign-in for employees, clients and additional users,
 * loading, registering and unregistering additional users, and remaining-KG queries. It also
 * covers client sign-up, promotions by user type, product lists and place details by id. Every
 * member is asynchronous and returns a response model, and the interface itself sets no call order
 * between them.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using JaldeTix.Libraries.Places.Models;
using JaldeTix.Models;
using JaldeTix.Models.Card;
using JaldeTix.Models.Client;
using JaldeTix.Models.Enums;
using JaldeTix.Models.Guest;
using JaldeTix.Models.Login;
using JaldeTix.Models.Products;

namespace JaldeTix.Interfaces
{
    public interface IJaldetixService
    {
        Task<LoginResponse> LoginByEmployeeAsync(string employeeNumber, string rfc);
        Task<LoginClientResponse> LoginByClientAsync(string clientNumber, string phone);
        /// <summary>
        /// LoginAsAdditionalClientAsync pairs the additional phone with the principal client
        /// number, while LoginByAdditionalAsync pairs it with an RFC instead.
        /// </summary>
        Task<ClientResponseModel> LoginAsAdditionalClientAsync(string additionalPhone, string principalClient);
        Task<ClientResponseModel> LoginByAdditionalAsync(string additionalPhone, string rfc);
        Task<GuestData> LoadAdditionalsAsync(string number, string rfc);
        Task<GuestData> LoadClientAdditionalsAsync(string clientNumber);
        Task<AdditionalUserAdded> RegisterAdditionalUserAsync(string employeeNumber, string phone, string name, string rfc);
        Task<ClientResponseModel> RegisterAdditionalClientUserAsync(string clientNumber, string rfc, string name, string phone);
        Task<AdditionalUserAdded> UnregisterAdditionalUserAsync(string number, string phone);
        Task<KgRequest> GetRemainingKGAsync(string number);
        /// <summary>
        /// Employee and client variants are separate calls with the same KgRequest result, so the
        /// caller must pick the one that matches the user type.
        /// </summary>
        Task<KgRequest> GetRemainingClientKGAsync(string number);
        Task<ClientResponseModel> SendNewClientAsync(ClientCreation client);
        Task<IEnumerable<ProductItem>> GetPromotionsByUserTypeAsync(TypeOfUser userType);
        Task<IEnumerable<MaxiProducto>> GetProductItemsAsync(string codArtType, string zone);
        Task<IEnumerable<MaxiProducto>> GetProductosImpulsoAsync();
        Task<PlaceDetails> GetPlaceDetailsById(string placeId);
    }
}
