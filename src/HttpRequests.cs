/*
 * Each public method names a server action and lays out its arguments as alternating field-name
 * and value strings for Send. Send builds the form and starts a coroutine on CFMain.Instance, so
 * every call returns at once. The callbacks run later, one frame step after their reply arrives,
 * and not necessarily in call order. CFMain.Instance and MEngine.Instance must exist before any
 * request is made.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The client of the game's server: each request posts form fields (with the signed-in player's
/// uid) to the server address of the settings followed by the action's name; the reply's text
/// goes to a_onOk, a failure to a_onError.
/// </summary>
public static class HttpRequests
{
	public static void login(string a_device, Action<string> a_onOk, Action<string> a_onError)
	{
		Send("login", a_onOk, a_onError, "device", a_device);
	}

	public static void getChickens(Action<string> a_onOk, Action<string> a_onError)
	{
		Send("getChickens", a_onOk, a_onError);
	}

	public static void saveProfile(int a_feathers, int a_eggs, string a_chickenXml, Action<string> a_onOk, Action<string> a_onError)
	{
		// The counts are sent as their ToString text, and the chicken XML goes in a single field
		// value.
		Send("saveProfile", a_onOk, a_onError, "feathers", a_feathers.ToString(), "eggs", a_eggs.ToString(), "chicken", a_chickenXml);
	}

	public static void GetPacksProductIds(Action<string> a_onOk)
	{
		// No error callback is passed, so a failed request is only logged by Request.
		Send("getPacks", a_onOk, null);
	}

	public static void getTournament(Action<string> a_onOk, Action<string> a_onError)
	{
		Send("getTournament", a_onOk, a_onError);
	}

	public static void quitTournament(Action<string> a_onOk, Action<string> a_onError)
	{
		Send("quitTournament", a_onOk, a_onError);
	}

	public static void getLastTournamentFight(Action<string> a_onOk, Action<string> a_onError)
	{
		Send("getLastTournamentFight", a_onOk, a_onError);
	}

	public static void getInventory(Action<string> a_onOk, Action<string> a_onError)
	{
		Send("getInventory", a_onOk, a_onError);
	}

	public static void getNormalFriendsChickens(Action<string> a_onOk, Action<string> a_onError)
	{
		Send("getNormalFriendsChickens", a_onOk, a_onError);
	}

	public static void getFBFriendsChickens(List<MEFacebookFriend> a_friends, Action<string> a_onOk, Action<string> a_onError)
	{
		// Facebook ids are joined with commas into one field, e.g. ids 12 and 34 become "12,34".
		Send("getFBFriendsChickens", a_onOk, a_onError, "fids", string.Join(",", a_friends.ConvertAll(f => f.id)));
	}

	public static void AssociateAuthFB(string a_fid, Action<string> a_onOk, Action<string> a_onError)
	{
		Send("AssociateAuthFB", a_onOk, a_onError, "fid", a_fid);
	}

	public static void getInvitations(Action<string> a_onOk, Action<string> a_onError)
	{
		Send("getInvitations", a_onOk, a_onError);
	}

	public static void getSendedInvitations(Action<string> a_onOk, Action<string> a_onError)
	{
		Send("getSendedInvitations", a_onOk, a_onError);
	}

	public static void answerInvitations(string a_friendUid, bool a_accept, Action<string> a_onOk, Action<string> a_onError)
	{
		// The answer is sent as "1" for accept and "0" for refuse.
		Send("answerInvitations", a_onOk, a_onError, "friend", a_friendUid, "accept", a_accept ? "1" : "0");
	}

	public static void inviteFriend(string a_nickname, Action<string> a_onOk, Action<string> a_onError)
	{
		Send("inviteFriend", a_onOk, a_onError, "nickname", a_nickname);
	}

	public static void cancelInvitations(string a_friendUid, Action<string> a_onOk, Action<string> a_onError)
	{
		Send("cancelInvitations", a_onOk, a_onError, "friend", a_friendUid);
	}

	public static void removeFriend(string a_friendUid, Action<string> a_onOk, Action<string> a_onError)
	{
		Send("removeFriend", a_onOk, a_onError, "friend", a_friendUid);
	}

	public static void giveGiftToFriend(string a_friendUid, int a_accessoryId, Action<string> a_onOk, Action<string> a_onError)
	{
		Send("giveGiftToFriend", a_onOk, a_onError, "friend", a_friendUid, "accessory", a_accessoryId.ToString());
	}

	public static void fight(int a_myChickenId, List<int> a_weaponIds, int a_friendUid, int a_friendChickenId, Action<string> a_onOk, Action<string> a_onError)
	{
		SendFight("fight", a_myChickenId, a_weaponIds, a_friendUid, a_friendChickenId, a_onOk, a_onError);
	}

	public static void deathFight(int a_myChickenId, List<int> a_weaponIds, int a_friendUid, int a_friendChickenId, Action<string> a_onOk, Action<string> a_onError)
	{
		SendFight("deathFight", a_myChickenId, a_weaponIds, a_friendUid, a_friendChickenId, a_onOk, a_onError);
	}

	/// <summary>
	/// Serves both fight and deathFight, which differ only in the action name; weapon ids are
	/// comma-joined, e.g. 3 and 7 become "3,7".
	/// </summary>
	private static void SendFight(string a_action, int a_myChickenId, List<int> a_weaponIds, int a_friendUid, int a_friendChickenId, Action<string> a_onOk, Action<string> a_onError)
	{
		Send(a_action, a_onOk, a_onError, "myChicken", a_myChickenId.ToString(), "weapons", string.Join(",", a_weaponIds), "friend", a_friendUid.ToString(), "friendChicken", a_friendChickenId.ToString());
	}

	private static void Send(string a_action, Action<string> a_onOk, Action<string> a_onError, params string[] a_fields)
	{
		WWWForm form = new WWWForm();
		// The uid field is added only while UserID is non-null; otherwise the form carries no uid.
		if (MEProfile.UserID != null)
		{
			form.AddField("uid", MEProfile.UserID);
		}
		// Fields are read as name and value pairs. With an odd count, the last name has no value
		// and is skipped, e.g. five strings give two fields.
		for (int i = 0; i + 1 < a_fields.Length; i += 2)
		{
			form.AddField(a_fields[i], a_fields[i + 1]);
		}
		// The action name is appended directly to m_serverUrl with no separator inserted.
		CFMain.Instance.StartCoroutine(Request(MEngine.Instance.m_serverUrl + a_action, form, a_onOk, a_onError));
	}

	private static IEnumerator Request(string a_url, WWWForm a_form, Action<string> a_onOk, Action<string> a_onError)
	{
		WWW www = new WWW(a_url, a_form);
		// Yielding the WWW suspends the coroutine until the download finishes or fails.
		yield return www;
		// A non-empty error takes precedence even if text came back. That text is only logged, and
		// a_onError receives just the error string.
		if (!string.IsNullOrEmpty(www.error))
		{
			BEDebug.LogWarning("[HttpRequests] " + a_url + ": " + www.error + " " + www.text);
			if (a_onError != null)
			{
				a_onError(www.error);
			}
		}
		else if (a_onOk != null)
		{
			// Success passes the raw reply text, which each caller parses itself.
			a_onOk(www.text);
		}
	}
}
