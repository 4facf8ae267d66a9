/*
 * Fetches all RecetaItem entries from sap/recipes; a reply without a list gives an empty sequence.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using JaldeTix.Interfaces;
using JaldeTix.Models.Recipes;

namespace JaldeTix.Services
{
    public class RecipesService : IRecipesService
    {
        public Task<IEnumerable<RecetaItem>> GetAllMaxiRecetasAsync() => SapApi.ListAsync<RecetaItem>(SapApi.Url("sap", "recipes"));
    }
}
