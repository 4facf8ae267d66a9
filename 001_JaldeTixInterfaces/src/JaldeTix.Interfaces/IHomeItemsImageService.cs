/*
 * Contract for asynchronously loading the home screen item images as a sequence of HomeItemImage.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using JaldeTix.Models.Home;

namespace JaldeTix.Interfaces
{
    public interface IHomeItemsImageService
    {
        Task<IEnumerable<HomeItemImage>> GetAllHomeItemsImagesAsync();
    }
}
