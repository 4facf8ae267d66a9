/*
 * Looks up gift cards, returned as coupon models, for one employee, for all employees or for one
 * client. Each public method only chooses the owner code and id that it passes to GetAsync.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Flurl.Http;
using JaldeTix.Interfaces;
using JaldeTix.Models.Coupons;

namespace JaldeTix.Services
{
    public class GiftCardService : IGiftCardService
    {
        public Task<IEnumerable<CouponModel>> GetGiftCardsByEmployeeId(string employeeId) => GetAsync("EMPLEADO", employeeId);

        public Task<IEnumerable<CouponModel>> GetGiftCardsForEmployes() => GetAsync("EMPLEADOS", null);

        public Task<IEnumerable<CouponModel>> GetGiftCardsByClientId(string clientId) => GetAsync("CLIENTE", clientId);

        /// <summary>
        /// This builds sap/giftcards?for=OWNER&amp;id=ID. For the all-employees call the id is
        /// null, and Flurl by default leaves a null parameter out.
        /// </summary>
        static Task<IEnumerable<CouponModel>> GetAsync(string owner, string id) =>
            SapApi.ListAsync<CouponModel>(SapApi.Url("sap", "giftcards").SetQueryParams(new { @for = owner, id }));
    }
}
