/*
 * Three states; an unset value reads as LoggedIn, 0, and the rest are aliases.
 */
namespace JaldeTix.Models.Enums
{
	public enum LoginStatus
	{
		LoggedIn,
		LoggedOut,
		Failed,
		InSession = LoggedIn,
		IncompleteUserData = Failed,
		Logged = LoggedIn,
		NoLogged = LoggedOut
	}
}
