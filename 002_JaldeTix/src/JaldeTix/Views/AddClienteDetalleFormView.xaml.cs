/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time.
 */
using JaldeTix.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeTix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddClienteDetalleFormView : ContentPage
    {
        public AddClienteDetalleFormView()
        {
            // Builds the XAML-declared controls, which are unavailable until this call returns.
            InitializeComponent();
        }
    }
}
