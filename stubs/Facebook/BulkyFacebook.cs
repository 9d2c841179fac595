// Stand-in for the Facebook sign-in SDK, which does not run here: the phone's Facebook user and his
// friends who have the game are given by the game (from its settings); Login opens a session for
// that user, and invitations are recorded.
using System;
using System.Collections.Generic;

public class MEFacebookFriend
{
	public string id;
	public string name;
}

public class BulkyFacebook
{
	private static BulkyFacebook s_instance;

	public bool isSessionValid;
	public MEFacebookFriend myUser;
	public List<MEFacebookFriend> friendListWithApp = new List<MEFacebookFriend>();
	public List<string> m_invitations = new List<string>();
	private MEFacebookFriend m_deviceUser;
	private List<MEFacebookFriend> m_friends = new List<MEFacebookFriend>();

	public static BulkyFacebook Instance
	{
		get
		{
			if (s_instance == null)
				s_instance = new BulkyFacebook();
			return s_instance;
		}
	}

	// The Facebook user of this device (null for none) and his friends who have the game; no session yet.
	public void Configure(MEFacebookFriend a_user, List<MEFacebookFriend> a_friends)
	{
		m_deviceUser = a_user;
		m_friends = a_friends;
		isSessionValid = false;
		myUser = null;
		friendListWithApp = new List<MEFacebookFriend>();
		m_invitations.Clear();
	}

	public void Login(Action a_onSuccess, Action<string> a_onError)
	{
		isSessionValid = m_deviceUser != null;
		if (isSessionValid)
			a_onSuccess();
		else if (a_onError != null)
			a_onError("no Facebook account on this device");
	}

	public void GetMyInfos(Action a_onSuccess, Action a_onError)
	{
		myUser = isSessionValid ? m_deviceUser : null;
		if (myUser != null)
			a_onSuccess();
		else if (a_onError != null)
			a_onError();
	}

	public void GetFriendListAppUser(Action a_onDone)
	{
		friendListWithApp = isSessionValid ? new List<MEFacebookFriend>(m_friends) : new List<MEFacebookFriend>();
		a_onDone();
	}

	// The friends dialog: recorded, as no dialog is shown here.
	public void InviteFriends()
	{
		m_invitations.Add(myUser != null ? myUser.id : "");
	}
}
