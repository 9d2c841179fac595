using System.Collections.Generic;

/// <summary>
/// A friend in the friends lists: his game uid ("" for a Facebook friend without a game account),
/// Facebook id, nickname and chickens.
/// </summary>
public class FriendsDatas
{
	public string m_uid = string.Empty;
	public string m_fid = string.Empty;
	public string m_nickname = string.Empty;
	public List<Chicken> m_chickens = new List<Chicken>();
}
