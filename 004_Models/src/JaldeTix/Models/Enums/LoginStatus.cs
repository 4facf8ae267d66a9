namespace JaldeTix.Models.Enums
{
	public enum LoginStatus
	{
		LoggedIn,
		LoggedOut,
		Failed
	}
}
