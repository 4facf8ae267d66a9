/*
 * Xamarin.Forms content view whose layout comes from its XAML, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeTix.Controls.CardBotomContentView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CardBotomContentWithoutUserView : ContentView
    {
        public CardBotomContentWithoutUserView()
        {
            // Builds the XAML-defined child elements; without this call the view stays empty.
            InitializeComponent();
        }
    }
}
