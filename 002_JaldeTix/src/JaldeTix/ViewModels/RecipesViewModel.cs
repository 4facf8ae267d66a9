/*
 * Fills the inherited Recipes collection from the recipes service under a loading overlay and
 * opens a recipe detail page when a recipe is selected. The service is resolved once in the
 * constructor through Xamarin.Forms DependencyService. Load failures go to App Center crash
 * reporting, and the using block still disposes the overlay.
 */
using Acr.UserDialogs;
using JaldeTix.Infrastructure.ViewModels;
using JaldeTix.Interfaces;
using JaldeTix.Models.Recipes;
using JaldeTix.Views;
using Microsoft.AppCenter.Crashes;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace JaldeTix.ViewModels
{
    public class RecipesViewModel : Infrastructure.ViewModels.RecipesViewModel
    {
        private readonly IRecipesService recipesService;

        public RecipesViewModel()
        {
            recipesService = DependencyService.Get<IRecipesService>();

            SelectRecipeCommand = new Command<RecetaItem>(SelectRecipeCommandExecute);
        }

        private async void SelectRecipeCommandExecute(RecetaItem recipe)
        {
            // A null selection does nothing.
            if (recipe != null)
            {
                await Application.Current.MainPage.Navigation.PushAsync(new RecipeDetailsPage(recipe));
            }
        }

        public async override Task LoadDataAsync()
        {
            using (UserDialogs.Instance.Loading("Cargando recetas"))
            {
                try
                {
                    var recipes = await recipesService.GetAllMaxiRecetasAsync();

                    // A null or empty result leaves the existing collection as it was rather than
                    // clearing it.
                    if (recipes != null && recipes.Any())
                    {
                        Recipes = new System.Collections.ObjectModel.ObservableCollection<RecetaItem>(recipes);
                    }
                }
                catch (Exception Ex)
                {
                    Crashes.TrackError(Ex);
                }
            }
        }
    }
}
