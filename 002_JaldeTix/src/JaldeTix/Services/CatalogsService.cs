/*
 * Fetches the CFDI catalog from sap/cfdi; a reply without a list gives an empty sequence.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using JaldeTix.Interfaces;
using JaldeTix.Models.Catalogs;

namespace JaldeTix.Services
{
    public class CatalogsService : ICatalogsService
    {
        public Task<IEnumerable<CFDIModel>> GetAllCFDIAsync() => SapApi.ListAsync<CFDIModel>(SapApi.Url("sap", "cfdi"));
    }
}
