/*
 * Builds a page from compiled XAML, then hands the page to an extension method from
 * JaldeTix.Extensions.
 */
using JaldeTix.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeTix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationsView : ContentPage
    {
        public NotificationsView()
        {
            InitializeComponent();
            // Called after InitializeComponent so the XAML-defined elements already exist.
            this.LoadDataOneTimeAsync();
        }
    }
}
