/*
 * Exception for app configuration failures; it puts the given message under a fixed multi-line
 * header.
 */
using System;

namespace JaldeTix.Services.Exceptions
{
    public class ConfigAppException : Exception
    {
        public ConfigAppException(string message) : base($"ConfigAppException{Environment.NewLine}Ocurrió una excepción con la configuración de la app.{Environment.NewLine}Mensaje: {message}")
        {

        }
    }
}
