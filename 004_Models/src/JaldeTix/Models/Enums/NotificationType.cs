/*
 * Enumerates notification audiences; None, Usuario and General reuse existing member values.
 */
namespace JaldeTix.Models.Enums
{
	/// <summary>
	/// Notification type.
	/// </summary>
	public enum NotificationType
	{
		NoRegistrado,
		Cliente,
		Empleado,
		Todos,
		None = NoRegistrado,
		Usuario = Empleado,
		General = Todos
	}
}
