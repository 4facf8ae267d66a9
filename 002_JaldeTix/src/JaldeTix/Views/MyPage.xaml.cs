/*
 * Code-behind for a Xamarin.Forms page built from compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace JaldeTix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyPage : ContentPage
    {
        public MyPage()
        {
            // Loads the XAML-declared content; it must run before named elements are used.
            InitializeComponent();
        }
    }
}
