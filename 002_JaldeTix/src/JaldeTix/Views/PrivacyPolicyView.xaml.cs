/*
 * Shows a fixed privacy notice on a page. A hard-coded block of HTML markup is kept in a private
 * field, and the constructor hands it to a label declared in the page's XAML once that XAML has
 * been loaded. Nothing is fetched, computed or changed at run time. To change what users read,
 * edit the string literal and rebuild. There is no other path into the label's text in this class,
 * so the field and the constructor's single assignment are the whole data flow.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeTix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrivacyPolicyView : ContentPage
    {
        /// <summary>
        /// This is a verbatim string literal, so line breaks and indentation in the source become
        /// part of the text. Each doubled quote ("") yields one double-quote character, as in
        /// style=""text-align:justify;"". The markup uses only b, p and br tags plus inline styles
        /// for justified paragraphs. Bullet points are drawn with the numeric entity &amp;#183; (a
        /// middle dot) followed by br, not with list elements. An HTML renderer normally collapses
        /// runs of whitespace and newlines between tags, so visible layout comes from the p and br
        /// tags; the blank lines near the end add no space when the text is rendered as HTML.
        /// </summary>
        private string htmlText = @"<b>AVISO DE PRIVACIDAD</b>
<p style=""text-align:justify;"">Distribuidora Ficticia, S.A. de C.V. (en adelante denominada como “Jaldetix” o
    “nosotros”), con domicilio ubicado en Calle Ejemplo 123, Col. Centro, Ciudad Ejemplo, C.P. 00000, pone a
    disposición de los Usuarios de la aplicación móvil denominada Maxi Ofertas (en adelante la “App”) el Presente Aviso
    de Privacidad. </p>
<p style=""text-align:justify;"">La App tiene como finalidad proporcionar descuentos en la compra de productos de Jaldetix a los
    empleados de Jaldetix o de alguna de las empresas pertenecientes a su mismo Grupo Corporativo, así como a un número
    determinado de familiares y/o amigos de éstos y/o a clientes externos, de acuerdo al segmento de mercado que decida
    Jaldetix, en lo sucesivo y en su conjunto los “Usuarios”. Este Aviso de Privacidad rige exclusivamente el
    tratamiento de los Datos Personales de los Usuarios de la App.</p>
<p><b>¿Qué Datos Personales recabamos de nuestros Usuarios?</b></p>
<p>Jaldetix podrá recabar todos o algunos de los siguientes Datos Personales: </p>
<p>
    <b>Datos de identificación:</b> nombre, edad, nombre de usuario y contraseña.<br>
    <b>Datos de contacto:</b> correo electrónico, número de teléfono.<br>
    <b>Datos laborales: </b>empresa para la que labora, número de empleado, en su caso. <br>
    <b>Datos sobre los descuentos aplicables para cada Usuario y el número de kilogramos de carne que tienen permitido
        comprar durante un periodo determinado. </b><br>
    <b>Datos de geolocalización:</b> Ubicación geográfica real del dispositivo móvil desde el que utiliza la App. <br>
    <b>Número de kilogramos de carne comprados por cada Usuario. </b><br>
</p>

<b>¿Para qué utilizamos los Datos Personales recabados? </b>
<p>Podremos utilizar los Datos Personales recabados de los Usuarios con las siguientes finalidades <b>necesarias:</b>
</p>

<p>&#183;Permitir a los Usuarios descargar, instalar y hacer uso de la App.<br>
    &#183;Crear una cuenta para cada Usuario. <br>
    &#183;Llevar un registro de los Usuarios. <br>
    &#183;Ponernos en contacto con los Usuarios en relación con el uso de la App y los servicios que se ofrecen a través
    de la misma.<br>
    &#183;Determinar el descuento y la cantidad máxima de carne que cada Usuario puede comprar con descuento.<br>
    &#183;Llevar un registro de la cantidad de carne comprada por cada Usuario. <br>
    &#183;Permitir al Usuario ubicar y seleccionar, a través de la App, las sucursales de Jaldetix más cercanas para
    que pueda recoger su pedido. <br>
    &#183;Brindar a los Usuarios soporte técnico en relación con la App. <br>
    &#183;Cancelar el acceso de los Usuarios a la App, en los casos en que resulte procedente, conforme a nuestros
    Términos y Condiciones de uso.<br>
    &#183;Personalizar su experiencia como Usuario en la App, conocer sus preferencias, evaluar y, en su caso, mejorar
    el rendimiento de la App, para lo cual podemos valernos del uso de Cookies. <br>
    &#183;En general, prestar los servicios relacionados con la App. <br>
    &#183;Asegurarnos de que se haga un buen uso de la App, particularmente prevenir fraudes.<br>
    &#183;Procurar la seguridad de la App, sus Usuarios, Jaldetix y sus empresas relacionadas así como la seguridad de
    terceros. <br>
    &#183;Atender a las solicitudes que los Usuarios nos hagan llegar en relación con sus Datos Personales. <br>
    &#183;Cumplir con obligaciones legales y requerimientos de las autoridades competentes; así como para el ejercicio o
    defensa de una acción legal.<br>
    &#183;Llevar a cabo las transferencias que se enuncian más adelante.<br>
</p>

<p><b>No utilizaremos los Datos Personales de los Usuarios para hacerles llegar publicidad ni con otras finalidades
        voluntarias.</b></p>

<p><b>¿Con quién compartiremos los Datos Personales?</b></p>

<p>Podremos compartir los Datos Personales recabados de los Usuarios, a través de o en relación con el uso de la App, a los
siguientes terceros con las finalidades que se enuncian.</p>

<b>Empresas pertenecientes al mismo Grupo Corporativo de Jaldetix:</b> Para cumplir con cualquiera de las finalidades enunciadas en el apartado correspondiente.<br>
<b>Autoridades competentes:</b> Para cumplimentar requerimientos legales o solicitudes de autoridades; para el reconocimiento, ejercicio o
defensa de un derecho; así como en los casos específicamente permitidos por la Ley.

<p><b>¿Qué derechos tienen los Usuarios en relación con sus Datos Personales?</b></p>

<p>Usted, como Usuario, tiene derecho a conocer qué Datos Personales tenemos de usted, para qué y cómo los utilizamos, así
como el Aviso de Privacidad que rige su tratamiento (<b>Acceso</b>). Asimismo, puede solicitar la corrección o actualización de
sus Datos Personales (<b>Rectificación</b>); que eliminemos sus Datos Personales en situaciones en que esto sea posible
(<b>Cancelación</b>); así como a oponerse al tratamiento de sus Datos Personales para fines específicos (<b>Oposición</b>)
(conjuntamente “<b>derechos ARCO</b>”). De igual forma, podrá <b>limitar el uso y divulgación de sus datos o revocar</b> el
consentimiento que haya otorgado para su tratamiento, cuando esto sea posible y aplicable.</p>

<p>Para el ejercicio de cualquiera de sus derechos, por favor envíe su solicitud a nuestro Comité de Datos Personales al
correo electrónico: datos.personales@empresa.example.</p>

<p>Su solicitud deberá contener, al menos, la siguiente información: i) su nombre completo, domicilio y correo electrónico
para poder comunicarle la respuesta a la solicitud; ii) el documento que acredite su identidad (copia de identificación
oficial) y, en su caso, personalidad de su representante (con copia de la identificación oficial que corresponda); iii)
la descripción clara y precisa de los Datos Personales respecto de los cuales busca ejercer alguno de los derechos y el
derecho que ejerce; iii) cualquier documento o información que facilite la localización de sus Datos Personales; iv) en
caso de solicitar una rectificación de Datos Personales, deberá indicar también las modificaciones a realizarse y
aportar la documentación que sustente su petición.</p>

<p>Le responderemos sobre la procedencia de su solicitud en un plazo máximo de 20 días hábiles contados a partir de su
recepción y, de ser procedente, tendremos 15 días hábiles para hacer efectivo el derecho que haya solicitado.</p>

<p>Se considerará que se ha otorgado acceso a sus Datos Personales cuando éstos sean puestos a su disposición, sin importar
por qué medio o formato; o bien, cuando se le proporcionen copias simples de sus Datos Personales, a elección de
Jaldetix.</p>

<p>En caso de que usted no desee que la App tenga acceso a su ubicación geográfica en tiempo real, usted puede, desde las
configuraciones de Seguridad y Privacidad de su dispositivo móvil, oponerse a que la App tenga acceso a esta
información. Si usted deshabilita esta opción, es probable que algunas de las funcionalidades de la App, concretamente
la función que le permite ubicar la sucursal de Jaldetix más cercana, no funcionen correctamente.</p>

<p><b>Cookies y otras tecnologías de seguimiento</b></p>

<p>Hacemos uso de cookies y otras tecnologías de seguimiento en la App, a través de las cuales podemos recabar <b>datos sobre
su dispositivo y sus preferencias de navegación (preferencias de navegación, dispositivo desde el que accede, dirección
IP, uso que hace de la App).</b> Esta información se recaba de forma automática al tiempo en que interactúa como Usuario de
la App. Esta información no identifica a usted directamente, pero alguna de ella lo puede hacer identificable. Podremos
usar esta información con el fin de saber con qué frecuencia visita la App, desde qué dispositivo, personalizar su
navegación y recordar sus preferencias de navegación cuando acceda nuevamente a la App; así como para evaluar y, en su
caso, mejorar el rendimiento de la App, y procurar nuestra seguridad, la de la App y otros Usuarios.</p>

<p>Usted, como usuario de la App, puede bloquear o eliminar las cookies a través de las opciones de configuración de su
dispositivo móvil, disponibles en el menú de Ajustes. Al realizar estas acciones, es posible que algunas de las
funcionalidades de la App no se muestren correctamente.</p>

<p>Invitamos a los Usuarios a obtener más información sobre qué son y cómo funcionan las cookies en el sitio web:
www.allaboutcookies.org/es.</p>

<p><b>Cambios al Aviso de Privacidad</b></p>

<p>Jaldetix se reserva el derecho de hacer modificaciones al presente Aviso de Privacidad, ya sea por reformas a las leyes
aplicables, cambios en nuestras prácticas de privacidad, o por cualesquiera otras circunstancias. Cualquier cambio
sustancial a este Aviso de Privacidad será publicado en la App, y podrá ser consultado por los Usuarios en cualquier
momento, en la sección destinada al Aviso de Privacidad dentro de la App. Le sugerimos consultar frecuentemente la
sección mencionada para que se encuentre al tanto de los cambios que ocurran a este documento.</p>

<p><b>Consentimiento</b></p>

<p>Al descargar y hacer uso de la App, usted, como Usuario, consiente expresamente el tratamiento de sus Datos Personales
en los términos descritos en este Aviso de Privacidad.</p>





<p><b>Última actualización: septiembre 2019.</b></p>";
        /// <summary>
        /// This parameterless constructor is the only member that touches the label. The text is
        /// assigned once here, and this class never updates it afterwards. Each new instance of the
        /// page repeats the same assignment from the same field.
        /// </summary>
        public PrivacyPolicyView()
        {
            // This call must come first. It loads the compiled XAML and assigns the fields named
            // with x:Name, including policyLabel. Before this call that field is null, so setting
            // its Text any earlier would throw a NullReferenceException.
            InitializeComponent();
            // The raw markup goes into Text unchanged. Xamarin.Forms renders the tags as bold text
            // and paragraphs only when the label's TextType is Html. With the default Text type,
            // the tags and entities such as &#183; are shown to the user literally. The field is
            // read once at construction, so reassigning htmlText later would not refresh what the
            // label displays unless Text is set again.
            this.policyLabel.Text = htmlText;
        }
    }
}
