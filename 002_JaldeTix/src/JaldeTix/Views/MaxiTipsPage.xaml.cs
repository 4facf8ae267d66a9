/*
 * Page whose constructor builds its compiled XAML layout, then starts a data load through an
 * extension method.
 */
using JaldeTix.Extensions;
using JaldeTix.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace JaldeTix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MaxiTipsPage : ContentPage
    {
        public MaxiTipsPage()
        {
            // Runs first, so XAML elements exist before loading starts.
            InitializeComponent();

            //LOAD ONE TIME
            this.LoadDataOneTimeAsync();

        }
    }
}
