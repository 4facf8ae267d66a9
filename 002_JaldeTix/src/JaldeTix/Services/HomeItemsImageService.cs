/*
 * Fetches all HomeItemImage entries from sap/homeimages; a reply without a list gives an empty
 * sequence.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using JaldeTix.Interfaces;
using JaldeTix.Models.Home;

namespace JaldeTix.Services
{
    public class HomeItemsImageService : IHomeItemsImageService
    {
        public Task<IEnumerable<HomeItemImage>> GetAllHomeItemsImagesAsync() => SapApi.ListAsync<HomeItemImage>(SapApi.Url("sap", "homeimages"));
    }
}
