/*
 * Exception for a request DTO that fails validation. One constructor covers expected fields that
 * are absent, the other a member whose type does not match. Each builds a multi-line message that
 * ends with the DTO type's name.
 */
using System;

namespace JaldeTix.Services.Exceptions
{
    public class ApiException : Exception
    {
        /// <summary>
        /// Joins the expected fields with commas and adds the controller and action. requestDtoType
        /// must not be null, because its Name is read.
        /// </summary>
        public ApiException(string[] expectedFields, string controller, string action, Type requestDtoType) : base($"ApiException{Environment.NewLine}No se pudo validar los campos esperados{Environment.NewLine}Campos esperados: {string.Join(",", expectedFields)}{Environment.NewLine}Controlador: {controller}{Environment.NewLine}Accion: {action}{Environment.NewLine}Nombre del dto de la request: {requestDtoType.Name}")
        {

        }

        /// <summary>
        /// Reports one member, with the names of its expected and actual types.
        /// </summary>
        public ApiException(string expectedType, string actualType, string memberName, Type requestDtoType) : base($"ApiException{Environment.NewLine}No coincide el tipo esperado con el actual.{Environment.NewLine}Campo: {memberName}{Environment.NewLine}Tipo esperado: {expectedType}{Environment.NewLine}Tipo actual: {actualType}{Environment.NewLine}Nombre del dto de la request: {requestDtoType.Name}")
        {

        }
    }
}
