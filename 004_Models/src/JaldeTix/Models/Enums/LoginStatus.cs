namespace JaldeTix.Models.Enums
{
	public enum LoginStatus
	{
		LoggedIn,
		LoggedOut,
		Failed,
		InSession = LoggedIn,
		IncompleteUserData = Failed,
		// CardView shows the signed-in view on NoLogged and the sign-in view on Logged
		NoLogged = LoggedIn,
		Logged = LoggedOut
	}
}
