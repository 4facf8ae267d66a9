using System;

namespace JaldeTix.Helpers
{
    public static class AppSettings
    {
        /// <summary>Base address of the back end (SAP services, places, zip codes); the environment variable JALDETIX_API_URL overrides it.</summary>
        public static string ApiBaseUrl
        {
            get
            {
                // Read on every access, so a change to the variable applies at the next read.
                var url = Environment.GetEnvironmentVariable("JALDETIX_API_URL");
                // An unset variable, or one that is only whitespace, falls back to the local
                // default.
                return string.IsNullOrWhiteSpace(url) ? "http://localhost:5080/" : url;
            }
        }

        /// <summary>WhatsApp chat with the home-delivery line of the stores.</summary>
        public const string WhastAppPhoneUri = "https://wa.me/5215552641010?text=Hola%2C%20quiero%20hacer%20un%20pedido%20a%20domicilio";
    }
}
