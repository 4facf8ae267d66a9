/*
 * Holds the recipe shown on a details screen. The value is set from outside, and nothing here
 * loads it.
 */
using JaldeTix.Models.Recipes;
using Xamarin.Forms;

namespace JaldeTix.Infrastructure.ViewModels
{
    public abstract class RecipeDetailsViewModel : BaseViewModel
    {
        RecetaItem _currentRecipe;
        public RecetaItem CurrentRecipe
        {
            get => _currentRecipe;
            set => SetProperty(ref _currentRecipe, value);
        }
    }
}
