/*
 * Shows one tip by titling the page with its uppercased title, passing the tip to the bound view
 * model, then starting the main view's one-time load.
 */
using System;
using JaldeTix.Extensions;
using JaldeTix.Models.MaxiTips;
using JaldeTix.Infrastructure.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeTix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MaxiTipsDetailsPage : ContentPage
    {
        MaxiTipsDetailsViewModel viewModel => BindingContext as MaxiTipsDetailsViewModel;

        public MaxiTipsDetailsPage(MaxiTip maxiTip)
        {
            InitializeComponent();

            this.Title = maxiTip?.Titulo?.ToUpper();
            // If BindingContext is not a MaxiTipsDetailsViewModel, the tip is not stored.
            if (viewModel != null)
                viewModel.CurrentMaxiTip = maxiTip;

            mainView.LoadDataOneTimeAsync();
        }
    }
}
