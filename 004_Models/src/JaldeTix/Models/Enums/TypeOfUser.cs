/*
 * User kinds with five distinct values, 0 to 4, and many alias names that compare equal to one of
 * them.
 */
namespace JaldeTix.Models.Enums
{
    public enum TypeOfUser
    {
        /// <summary>
        /// Also the value of any unset TypeOfUser field, and of Mostrador, Public and Anonymous.
        /// </summary>
        Unregister,
        Client,
        Employee,
        ClientAdditional,
        EmployeeAdditional,

        // Names used across the app for the same five kinds of user (log-in sets Cliente, Empleado, Adicional, AdicionalEmpleado)
        Cliente = Client,
        Empleado = Employee,
        Adicional = ClientAdditional,
        AdicionalEmpleado = EmployeeAdditional,
        /// <summary>
        /// Aliases equal their targets, so a switch cannot list both as case labels, and a value's
        /// ToString may return any of its names.
        /// </summary>
        PrivilegeCard = ClientAdditional,
        PrivilegeEmployee = EmployeeAdditional,
        ClientWithWhatsApp = Client,
        EmployeeWithWhatsApp = Employee,
        ClientNoWhatsApp = ClientAdditional,
        EmployeeNoWhatsApp = EmployeeAdditional,
        RegularClient = Client,
        EmployeeRegular = Employee,
        ClientPreferential = ClientAdditional,
        EmployeePreferential = EmployeeAdditional,
        ClientCard = ClientAdditional,
        EmployeeCard = EmployeeAdditional,
        MaxiTienda = Client,
        Maxigasolinera = Employee,
        Principal = Client,
        User = Client,
        Colaborator = Employee,
        Normal = Client,
        NotSignedout = ClientAdditional,
        Driver = EmployeeAdditional,
        Mostrador = Unregister,
        Public = Unregister,
        Anonymous = Unregister
    }
}
