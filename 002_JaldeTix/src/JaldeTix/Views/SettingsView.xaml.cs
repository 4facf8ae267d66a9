/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeTix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsView : ContentPage
    {
        #region Constructors

        public SettingsView()
        {
            // Builds the controls declared in XAML; without this call the page stays empty.
            InitializeComponent();
        }

        #endregion
    }
}
