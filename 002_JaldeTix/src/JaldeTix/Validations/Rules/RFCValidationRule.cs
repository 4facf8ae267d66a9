/*
 * Fails null up front and otherwise passes only when the whole string matches the two-branch RFC
 * pattern below.
 */
using System.Text.RegularExpressions;

namespace JaldeTix.Validations.Rules
{
    public class RFCValidationRule<T> : IValidationRule<T>
    {
        public string ValidationMessage { get; set; } = "RFC invalido";

        public bool Check(T value)
        {
            if (value == null)
            {
                return false;
            }

            var str = value as string;

            // Both branches need three letters (Ñ and & allowed) or four letters, then a two-digit
            // year, a month and day, two word characters and an A or digit. The first branch
            // allows day 29 and 30 only outside month 02 and day 31 only in long months. The
            // second branch admits 0229 only after years like 96 or 00.
            string rx = "^(([ÑA-Z|ña-z|&]{3}|[A-Z|a-z]{4})\\d{2}" //Primera parte del RFC (Alfanumerico - 2 digitos), ejemplos: BASS, Bass95
                         + "((0[1-9]|1[012])(0[1-9]|1\\d|2[0-8])"
                         + "|"
                         + "(0[13456789]|1[012])(29|30)|"
                         + "(0[13578]|1[02])31)"
                         + "(\\w{2})"
                         + "([A|a|0-9]{1}))$"
                         + "|"
                         + "^(([ÑA-Z|ña-z|&]{3}"
                         + "|[A-Z|a-z]{4})([02468][048]|[13579][26])0229)(\\w{2})([A|a|0-9]{1})$";

            var match = Regex.Match(str, rx);

            return match.Success;
        }
    }
}
