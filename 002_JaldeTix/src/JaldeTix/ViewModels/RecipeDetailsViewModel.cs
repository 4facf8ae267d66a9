/*
 * A concrete subclass with an empty constructor that adds no behavior to the inherited
 * recipe-detail view model.
 */
using JaldeTix.Infrastructure.ViewModels;

namespace JaldeTix.ViewModels
{
    public class RecipeDetailsViewModel : Infrastructure.ViewModels.RecipeDetailsViewModel
    {
        public RecipeDetailsViewModel()
        {
        }
    }
}
