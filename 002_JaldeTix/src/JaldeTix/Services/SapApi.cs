using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Flurl;
using Flurl.Http;
using JaldeTix.Helpers;
using JaldeTix.Models.Generics;

namespace JaldeTix.Services
{
    /// <summary>Addresses of the back end and the reading of SAP OData lists ({"d":{"results":[...]}}).</summary>
    static class SapApi
    {
        public static Url Url(params object[] segments) => AppSettings.ApiBaseUrl.AppendPathSegments(segments);

        /// <summary>
        /// A missing body, "d" or "results" yields an empty sequence instead of null. HTTP error
        /// statuses still throw from Flurl.
        /// </summary>
        public static async Task<IEnumerable<T>> ListAsync<T>(Url url) where T : class =>
            (await url.GetJsonAsync<SAPGenericResponse<T>>())?.Result?.ResultItem ?? Enumerable.Empty<T>();
    }
}
