/*
 * Shows one recipe by setting the upper-cased title, passing the recipe to the BindingContext view
 * model, then starting the data load.
 */
using System;
using Xamarin.Forms;
using JaldeTix.Extensions;
using JaldeTix.ViewModels;

namespace JaldeTix.Views
{
    public partial class RecipeDetailsPage : ContentPage
    {
        RecipeDetailsViewModel viewModel => BindingContext as RecipeDetailsViewModel;

        public RecipeDetailsPage(Models.Recipes.RecetaItem currentRecipe)
        {
            InitializeComponent();
            Title = currentRecipe.Titulo?.ToUpper();
            // The recipe is dropped when BindingContext is not a RecipeDetailsViewModel.
            if (viewModel != null)
                viewModel.CurrentRecipe = currentRecipe;
            this.LoadDataOneTimeAsync();
        }
    }
}
