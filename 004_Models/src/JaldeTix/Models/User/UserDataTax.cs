/*
 * Invoice tax data for a user: business name, CFDI use code, company and tax regime, RFC and
 * person type, all as strings.
 */
namespace JaldeTix.Models.User
{
    public class UserDataTax
    {
        public string RazonSocial { get; set; }
        public string UsoCFDICode { get; set; }
        public string RegimenSocietario { get; set; }
        public string RegimenTributarioCode { get; set; }
        public string RFC { get; set; }
        public string TipoPersona { get; set; }
    }
}
