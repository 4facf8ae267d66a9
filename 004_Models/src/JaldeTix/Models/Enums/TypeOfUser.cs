namespace JaldeTix.Models.Enums
{
    public enum TypeOfUser
    {
        Unregister,
        Client,
        Employee,
        ClientAdditional,
        EmployeeAdditional
    }
}
