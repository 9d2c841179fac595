/// <summary>
/// The friends lists: game friends (the default), Facebook friends, invitations.
/// </summary>
public enum STATE_CURRENT_FRIENDSLIST
{
	FRIENDSLIST_INTERNAL,
	FRIENDSLIST_FACEBOOK,
	FRIENDSLIST_REQUEST
}
