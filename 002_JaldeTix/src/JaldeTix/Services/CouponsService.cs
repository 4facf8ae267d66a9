/*
 * Reads coupon lists from the back end, either by client id or segment (sap/coupons?id=…) or for
 * one employee (sap/coupons/employee?id=…). Both calls go through SapApi.ListAsync, so an empty
 * reply gives an empty sequence.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Flurl.Http;
using JaldeTix.Interfaces;
using JaldeTix.Models.Coupons;

namespace JaldeTix.Services
{
    public class CouponsService : ICouponsService
    {
        public Task<IEnumerable<CouponModel>> GetCouponsByIdClientAsync(string idClientOrSegment) =>
            SapApi.ListAsync<CouponModel>(SapApi.Url("sap", "coupons").SetQueryParam("id", idClientOrSegment));

        public Task<IEnumerable<CouponModel>> GetEmployeeSpecificCouponsAsync(string employeeId) =>
            SapApi.ListAsync<CouponModel>(SapApi.Url("sap", "coupons", "employee").SetQueryParam("id", employeeId));
    }
}
