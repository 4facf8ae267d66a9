/*
 * Contract for asynchronously loading the list of recipes as RecetaItem entries.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using JaldeTix.Models.Recipes;

namespace JaldeTix.Interfaces
{
    public interface IRecipesService
    {
        Task<IEnumerable<RecetaItem>> GetAllMaxiRecetasAsync();
    }
}
