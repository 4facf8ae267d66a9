/*
 * Contract for asynchronously loading the list of MaxiTip entries.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using JaldeTix.Models.MaxiTips;

namespace JaldeTix.Interfaces
{
    public interface IMaxiTipsService
    {
        Task<IEnumerable<MaxiTip>> GetAllMaxiTipsAsync();
    }
}
