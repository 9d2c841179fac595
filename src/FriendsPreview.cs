using BulkyPix.Unity;
using UnityEngine;

/// <summary>
/// A friend's row: the head of his first chicken in place of the row's picture.
/// </summary>
public class FriendsPreview : MonoBehaviour
{
	private ChickenPreview m_preview = new ChickenPreview();

	public void SetParams(FriendsDatas a_friend)
	{
		m_preview.SetChicken(a_friend.m_chickens.Count > 0 ? a_friend.m_chickens[0] : null);
		if (m_preview.chickenViewer == null)
		{
			m_preview.SetClipChickenViewer(GetComponent<UMovieClip>(), "mc_fake_picture", true);
		}
	}
}
