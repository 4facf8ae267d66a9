using System.Collections.Generic;
using System.Threading.Tasks;
using JaldeTix.Interfaces;
using JaldeTix.Models.MaxiTips;

namespace JaldeTix.Services
{
    public class MaxiTipsService : IMaxiTipsService
    {
        /// <summary>
        /// All tips come in one request, with no query parameters.
        /// </summary>
        public Task<IEnumerable<MaxiTip>> GetAllMaxiTipsAsync() => SapApi.ListAsync<MaxiTip>(SapApi.Url("sap", "tips"));
    }
}
