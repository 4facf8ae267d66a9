/*
 * Holds the recipe list and the command a derived class assigns to handle a selected recipe. Both
 * stay null until assigned.
 */
using System.Collections.ObjectModel;
using JaldeTix.Models.Recipes;
using Xamarin.Forms;

namespace JaldeTix.Infrastructure.ViewModels
{
    public abstract class RecipesViewModel : BaseViewModel
    {
        ObservableCollection<RecetaItem> _recipes;
        public ObservableCollection<RecetaItem> Recipes
        {
            get => _recipes;
            set => SetProperty(ref _recipes, value);
        }

        public Command<RecetaItem> SelectRecipeCommand { get; protected set; }
    }
}
