/*
 * Contract for loading the CFDI catalog asynchronously as a sequence of CFDIModel items.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using JaldeTix.Models.Catalogs;

namespace JaldeTix.Interfaces
{
    public interface ICatalogsService
    {
        Task<IEnumerable<CFDIModel>> GetAllCFDIAsync();
    }
}
