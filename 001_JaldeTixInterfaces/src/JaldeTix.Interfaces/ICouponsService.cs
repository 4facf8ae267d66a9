/*
 * Contract for loading coupons asynchronously. One method takes a client id or segment, the other
 * one employee's id, and both return CouponModel sequences.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using JaldeTix.Models.Coupons;

namespace JaldeTix.Interfaces
{
    public interface ICouponsService
    {
        Task<IEnumerable<CouponModel>> GetCouponsByIdClientAsync(string idClientOrSegment);
        Task<IEnumerable<CouponModel>> GetEmployeeSpecificCouponsAsync(string employeeId);
    }
}
