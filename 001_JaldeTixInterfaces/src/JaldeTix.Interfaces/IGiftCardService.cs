/*
 * Contract for loading gift cards as CouponModel sequences. They can be loaded for one employee,
 * for one client, or for employees with no id given.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using JaldeTix.Models.Coupons;

namespace JaldeTix.Interfaces
{
    public interface IGiftCardService
    {
        Task<IEnumerable<CouponModel>> GetGiftCardsByEmployeeId(string employeeId);
        Task<IEnumerable<CouponModel>> GetGiftCardsForEmployes();
        Task<IEnumerable<CouponModel>> GetGiftCardsByClientId(string clientId);
    }
}
