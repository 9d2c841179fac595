/// <summary>
/// The signed-in player's profile.
/// </summary>
public static class MEProfile
{
	public static string UserID;
	/// <summary>
	/// "-1" while the account is not linked to Facebook.
	/// </summary>
	public static string FacebookID = "-1";
}
