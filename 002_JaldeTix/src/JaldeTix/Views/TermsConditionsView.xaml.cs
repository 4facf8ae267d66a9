/*
 * Page that shows the terms and conditions. Its constructor builds the XAML-defined controls and
 * then puts the fixed HTML text into termsLabel.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeTix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TermsConditionsView : ContentPage
    {
        private string htmlText = @"<b>TÉRMINOS Y CONDICIONES</b>
<p style=""text-align:justify;"">Al descargar y hacer uso de la App, usted, como Usuario, acepta los presentes Términos y
    Condiciones de uso, así como el Aviso de Privacidad de Jaldetix.</p>";
        public TermsConditionsView()
        {
            InitializeComponent();
            // This must come after InitializeComponent, since termsLabel is null until then. The
            // tags only format the text if the label's TextType is Html.
            this.termsLabel.Text = htmlText;
        }
    }
}
