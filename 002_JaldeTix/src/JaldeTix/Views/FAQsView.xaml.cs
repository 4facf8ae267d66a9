/*
 * Shows a fixed set of frequently asked questions: the constructor builds the page from its XAML,
 * then copies one hard-coded markup string into a label.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeTix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FAQsView : ContentPage
    {
        /// <summary>
        /// The questions and answers live in this single literal as bold and paragraph tags, so
        /// editing the FAQ means editing this string.
        /// </summary>
        private string htmlText = "<b>PREGUNTAS FRECUENTES</b>\n<p><b>1. ¿Cada cuánto tiempo se actualiza el kilaje?</b></p>\n<p>Semanalmente, cada domingo.</p>\n<p><b>2. ¿Hasta con cuántas personas puedo compartir la tarjeta electrónica?</b></p>\n<p>\nPuedes compartirlo con 5 beneficiarios.</p>\n<p><b>3. Si un producto ya tiene descuento, ¿adicional es el descuento de empleado? </b></p>\n<p>\nSe aplica el descuento que tenga un mayor beneficio. </p>\n<p><b>4. ¿Cómo cancelo la aplicación si cambio mi teléfono?</b></p>\n<p>\nAutomáticamente al registrarte en otro teléfono, se cierra la aplicación anterior.</p>\n<p><b>5. ¿Cómo doy de baja la tarjeta electrónica a alguien que ya le haya compartido mi acceso?</b></p>\n<p>\nEn la sección de tarjeta, seleccionas al familiar y eliminas directamente.<p><b>6. Si el kilaje semanal no es gastado, ¿es acumulable?</b></p>\n<p>\nLos kilos se renuevan cada domingo, no son acumulables. </p>\n<p><b>7. ¿En qué sucursales puedo utilizar el descuento? </b></p>\n<p>En todas las sucursales Jaldetix de México.</p>\n";

        public FAQsView()
        {
            // This call has to come first because it creates faqsLabel; without it the next line
            // would find the field null.
            InitializeComponent();

            // The text is set once here and nothing changes it later.
            faqsLabel.Text = htmlText;
        }
    }
}
