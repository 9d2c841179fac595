/*
 * Loads, shows and acts on a player's friends in three tabs: friends from the game server,
 * Facebook friends who use the app, and invitations. A tab switch through setTypeOfList or
 * initFriendsList sets the load state to WAIT_LOAD, clears the current friend, chicken and
 * invitations, and fires HttpRequests calls. Their callbacks parse records split by U+0003 and
 * fields split by U+0002 into FriendsDatas lists and nickname-keyed picture dictionaries, then set
 * LOADED. The OnGUI methods run during GUI passes and draw a loading label until then. Afterwards
 * they turn row indices into the current friend, chicken or invitation. Those selections gate the
 * button checks, the fight launches, friend removal and gift sending.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BulkyPix.Unity;
using System.Xml;

public class FriendsManager : MonoBehaviour
{
	MEFacebookFriend m_current_friend;
	List<MEFacebookFriend> m_friends_list;
	/// <summary>
	/// Set on each GUI pass by OnGUIShowSelectedFriendChicken and non-null only while the chicken
	/// index is inside the selected friend's chicken list; canShowFightButton depends on it.
	/// </summary>
	Chicken m_current_selected_chicken;
	
	/// <summary>
	/// Placeholder picture put into every new entry of both description dictionaries; for Facebook
	/// entries, loadAnImage later replaces it with the downloaded profile picture.
	/// </summary>
	public Texture2D m_empty_picture;
		
	/// <summary>
	/// Server friends keyed by uid, rebuilt from scratch by each onFriendsChickensReturn.
	/// </summary>
	Dictionary<string, FriendsDatas > m_other_friends_data = new Dictionary<string, FriendsDatas>();
	/// <summary>
	/// Server friends whose record carried non-empty chicken data, in arrival order; m_selected
	/// indexes it and GetListFriend returns it for the internal tab.
	/// </summary>
	List< FriendsDatas > m_datas_other_content = new List<FriendsDatas>();
	/// <summary>
	/// Nickname to picture, drawn as the internal tab's friend column; because it is keyed by
	/// nickname, a second friend with the same nickname adds no row.
	/// </summary>
	Dictionary< string, Texture2D > m_datas_other_description = new Dictionary<string, Texture2D>();
	
	/// <summary>
	/// Facebook friends keyed by Facebook id (fid); a record whose fid already appeared in the same
	/// reply is skipped.
	/// </summary>
	Dictionary<string, FriendsDatas > m_fb_friends_data = new Dictionary<string, FriendsDatas>();
	/// <summary>
	/// Every parsed Facebook friend, including those with no chickens; m_selected indexes it on the
	/// Facebook tab.
	/// </summary>
	List< FriendsDatas > m_datas_fb_content = new List<FriendsDatas>();
	/// <summary>
	/// Nickname to profile picture for the Facebook tab; the placeholder stays until loadAnImage
	/// finishes.
	/// </summary>
	Dictionary< string, Texture2D > m_datas_fb_description = new Dictionary<string, Texture2D>();
	
	/// <summary>
	/// Received invitations, drawn in the first column of the request tab and indexed by
	/// m_selectedRequest.
	/// </summary>
	List< FriendsDatas > m_datas_request_content = new List<FriendsDatas>();
	List< string > m_datas_request_description = new List<string>();
	/// <summary>
	/// Sent invitations, drawn in the second column of the request tab and indexed by
	/// m_selectedSendedRequest.
	/// </summary>
	List< FriendsDatas > m_datas_send_request_content = new List<FriendsDatas>();
	List< string > m_datas_send_request_description = new List<string>();
	
	/// <summary>
	/// Load state of the shown tab: WAIT_LOAD after a request, LOADED after a parsed reply, NONE
	/// after an error. The OnGUI methods show the loading label for both WAIT_LOAD and NONE.
	/// </summary>
	STATE_FRIENDSLIST m_state_friendslist;
	/// <summary>
	/// Which tab is shown; it decides which lists the OnGUI methods, GetListFriend and the button
	/// checks use.
	/// </summary>
	STATE_CURRENT_FRIENDSLIST m_current_state = STATE_CURRENT_FRIENDSLIST.FRIENDSLIST_INTERNAL;
	/// <summary>
	/// Kept between inviteFriend and onInvitationFriend so that the typed nickname can be read from
	/// its m_field.
	/// </summary>
	MEPopup m_invitation_popup;
	
	/// <summary>
	/// Row index of the selected friend, shared by the internal and Facebook tabs. It is not reset
	/// on a tab switch, so the OnGUI readers check it against the list count before indexing.
	/// </summary>
	int m_selected = 0;
	/// <summary>
	/// Row index into the selected friend's chickens; it is also not reset and is checked against
	/// m_chickens.Count before use.
	/// </summary>
	int m_selectedChicken = 0;
	int m_selectedRequest = 0;
	int m_selectedSendedRequest = 0;
	/// <summary>
	/// Invitation picked in the received list; acceptInvitation and refuseInvitation do nothing
	/// while it is null.
	/// </summary>
	FriendsDatas m_current_request;
	/// <summary>
	/// Invitation picked in the sent list; cancelInvitation does nothing while it is null.
	/// </summary>
	FriendsDatas m_current_sendedRequest;
	
	/// <summary>
	/// Scroll positions passed to MEGUIList.GUIList. The first is used by every left column and the
	/// second by the chicken and sent-invitation columns.
	/// </summary>
	Vector2 scrollPositionList1 = Vector2.zero;
	Vector2 scrollPositionList2 = Vector2.zero;
	Vector2 scrollPositionList3 = Vector2.zero;
	
	static FriendsManager m_instance;
	public static FriendsManager Instance
	{
		get { return m_instance; }
		// Only the first assignment sticks, so a later FriendsManager setting Instance leaves the
		// first one in place.
		set
		{
			if( m_instance==null )
			{
				m_instance = value;
			}
		}
	}
	
	// Use this for initialization
	void Awake()
	{
		Instance = this;
	}
	
	public void Start()
	{
		// Registers OnFriendSelection as MEGUIList's static selection callback, so a row chosen in
		// a GUIList reaches OnFriendSelection.
		MEGUIList.m_onSelectionList = OnFriendSelection;
	}
	
	/// <summary>
	/// Starts loading the tab given by askState, without the loading popup that setTypeOfList
	/// opens. A state equal to zero takes both branches below, so the Facebook list and the server
	/// list are requested together. Each reply then sets the load state when it arrives. Without a
	/// valid Facebook session, the Facebook branch sends nothing.
	/// </summary>
	public void initFriendsList( STATE_CURRENT_FRIENDSLIST askState = STATE_CURRENT_FRIENDSLIST.FRIENDSLIST_INTERNAL )
	{
		m_current_state = askState;
		
		m_state_friendslist = STATE_FRIENDSLIST.WAIT_LOAD;
		m_current_friend = null;
		m_current_selected_chicken = null;
		if( m_current_state == 0 || m_current_state == STATE_CURRENT_FRIENDSLIST.FRIENDSLIST_FACEBOOK )
		{
			if( BulkyFacebook.Instance.isSessionValid ){
				BulkyFacebook.Instance.GetFriendListAppUser( getFriendsChicken );
			}
		}
		if( m_current_state == 0 || m_current_state == STATE_CURRENT_FRIENDSLIST.FRIENDSLIST_INTERNAL )
		{
			HttpRequests.getNormalFriendsChickens( onFriendsChickensReturn, onErrorFriendChickenReturn );
		}
	}
	
	/// <summary>
	/// Login callback of the Facebook tab: it fetches the user's own profile and then runs
	/// requestFriendsChicken.
	/// </summary>
	private void initFBInfos()
	{
		BEDebug.Log( "initFBInfos session valid => " + BulkyFacebook.Instance.isSessionValid);
		
		if( BulkyFacebook.Instance.isSessionValid ){
			BulkyFacebook.Instance.GetMyInfos( requestFriendsChicken, null );
		}
	}
	
	private void requestFriendsChicken()
	{	BEDebug.Log( "requestFriendsChicken" );
		BEDebug.Log("Player Fight : " + MEProfile.FacebookID );
		// Offers to link the game account to the Facebook account when the player is authenticated
		// and MEProfile.FacebookID is still "-1". The friend list below is fetched in either case,
		// without waiting for the answer.
		if( BulkyFacebook.Instance.isSessionValid && CFMain.Instance.isAuthentified() && MEProfile.FacebookID == "-1" ) {
			MEMenu.AddPopup(UTextManager.GetText("txt__AssociateAccount"), UTextManager.GetText("txt__AssociateMessage"), MEPopupType.Confirm, onAcceptAssociate);
		}
		BulkyFacebook.Instance.GetFriendListAppUser(getFriendsChicken );
	}
	
	/// <summary>
	/// Popup answer. An accept with a live session sends the Facebook user id to the server;
	/// anything else is only logged.
	/// </summary>
	private void onAcceptAssociate( bool a_accept )
	{
		BEDebug.Log( "onAcceptAssociate " + a_accept + " " + BulkyFacebook.Instance.myUser, true );
		if( BulkyFacebook.Instance.isSessionValid && a_accept )
		{
			HttpRequests.AssociateAuthFB(BulkyFacebook.Instance.myUser.id, onReturnAcceptAssociate, onErrorFriendChickenReturn );
		} else {
			
			BEDebug.Log( "=> " + (BulkyFacebook.Instance.isSessionValid && a_accept) + " " + BulkyFacebook.Instance.isSessionValid, true );
		}
	}
	
	private void onReturnAcceptAssociate( string a_ret )
	{
		BEDebug.Log( "onReturnAcceptAssociate " + a_ret, true );
		// The reply text is not checked. Storing the id makes FacebookID differ from "-1", so
		// requestFriendsChicken no longer offers the association.
		MEProfile.FacebookID = BulkyFacebook.Instance.myUser.id;
	}
	
	/// <summary>
	/// Callback of GetFriendListAppUser: it keeps the friends who use the app and asks the server
	/// for their chickens.
	/// </summary>
	private void getFriendsChicken()
	{
		BEDebug.Log( "getFriendsChicken - NB friends : " + BulkyFacebook.Instance.friendListWithApp.Count );
		m_friends_list = BulkyFacebook.Instance.friendListWithApp;
		getChickenForFriend();
	}
	
	/// <summary>
	/// Facebook Graph profile-picture URL for a Facebook id, used by loadAnImage.
	/// </summary>
	private string getProfileUrlWithID( string a_fb_id )
	{
		return "https://graph.facebook.com/"+a_fb_id+"/picture";
	}
	
	private void getChickenForFriend()
	{
		BEDebug.Log( "getChickenForFriend" );
		// Nothing is sent while no friend list has been received.
		if( m_friends_list!=null )
		{
			BEDebug.Log( "getChickenForFriend success" );
			HttpRequests.getFBFriendsChickens( m_friends_list, onFBFriendChickenReturn, onErrorFriendChickenReturn);
		}
	}
	
	/// <summary>
	/// Rebuilds the internal tab. A record with one field, such as the empty string after a
	/// trailing U+0003, is skipped. Each &lt;chicken&gt; element of the third field becomes a
	/// Chicken. A friend enters the list and the picture dictionary only when that field is
	/// non-empty. For example, a record of just "7", U+0002, "Bob" is stored by uid but never
	/// shown.
	/// </summary>
	private void onFriendsChickensReturn( string a_data )
	{	BEDebug.Log( "onFriendsChickensReturn" );
		//structure of a_data <string id>U+0002<string nickname>U+0002<string chickens>U+0003<string id>U+0002<string nickname>U+0002<string chickens>
		
		m_other_friends_data = new Dictionary<string, FriendsDatas>();
		m_datas_other_content = new List<FriendsDatas>();
		m_datas_other_description = new Dictionary<string, Texture2D>();
		
		string[] records = a_data.Split( new char[]{'\u0003'} );
		foreach( string data in records )
		{
			string[] fields = data.Split( new char[]{'\u0002'} );
			if( fields.Length<=1 ) {
				BEDebug.Log( "continue" );
				continue;
			}
			string uid = fields[0];
			string nickname = fields[1];
			if( !m_other_friends_data.ContainsKey(uid) ) {
				m_other_friends_data.Add(uid, new FriendsDatas());
			}
			m_other_friends_data[uid].m_uid = uid;
			m_other_friends_data[uid].m_nickname = nickname;
			// A repeated uid reuses its entry but resets the chickens, so the last record for that
			// uid wins.
			m_other_friends_data[uid].m_chickens = new List<Chicken>();
			if( fields.Length>2 && fields[2].Trim().Length>0 )
			{
				XmlDocument l_xml = MEData.LoadXML( fields[2].Trim() );
				BEDebug.Log( "xml charge pour l'ami " + nickname + " : \n" + MEData.GetXMLAsString(l_xml) + "\n" );
				
				XmlNodeList l_nodes = l_xml.GetElementsByTagName( "chicken" );
				foreach( XmlNode l_node in l_nodes )
				{
					// Unlike the Facebook parser, this keeps every chicken whatever its CATEGORY.
					m_other_friends_data[uid].m_chickens.Add( new Chicken(false) );
					m_other_friends_data[uid].m_chickens[m_other_friends_data[uid].m_chickens.Count-1].SetFromXmlNode( l_node );
					BEDebug.Log( "poulet charge: " + m_other_friends_data[uid].m_chickens[m_other_friends_data[uid].m_chickens.Count-1] );
				}
				
				// Keeps a friend from being listed twice when its uid repeats in the reply.
				if( !m_datas_other_content.Exists(obj => obj.m_uid == uid) )
				{
					m_datas_other_content.Add( m_other_friends_data[uid] );
				}
				if( !m_datas_other_description.ContainsKey(m_other_friends_data[uid].m_nickname) )
				{
					m_datas_other_description.Add( m_other_friends_data[uid].m_nickname, m_empty_picture );
				}
			}
		}
		// Set even when every record was skipped, which leaves an empty list; the loading popup
		// opened by setTypeOfList is closed here.
		m_state_friendslist = STATE_FRIENDSLIST.LOADED;
		PopupManager.instance.CloseInterface( PopupManager.LOADING );
	}
	
	/// <summary>
	/// Rebuilds the Facebook tab. Records need fid, uid and nickname; an optional fourth field
	/// holds chicken XML. For example, "f1", U+0002, "9", U+0002, "Ann" gives a listed friend with
	/// no chickens, while a record with only two fields is skipped.
	/// </summary>
	private void onFBFriendChickenReturn( string a_data )
	{
		BEDebug.Log("onFBFriendChickenReturn : " + a_data );
		m_fb_friends_data = new Dictionary<string, FriendsDatas>();
		m_datas_fb_content = new List<FriendsDatas>();
		m_datas_fb_description = new Dictionary<string, Texture2D>();
		
		string[] records = a_data.Split( new char[]{'\u0003'} );
		foreach( string data in records )
		{
			string[] fields = data.Split( new char[]{'\u0002'} );
			if( fields.Length<=2 ) {
				continue;
			}
			string fid = fields[0];
			string uid = fields[1];
			string nickname = fields[2];
			if( m_fb_friends_data.ContainsKey(fid) ) {
				
				BEDebug.Log("onFBFriendChickenReturn continue");
				continue;
			}

			m_fb_friends_data.Add(fid, new FriendsDatas());
			m_fb_friends_data[fid].m_fid = fid;
			m_fb_friends_data[fid].m_uid = uid;
			m_fb_friends_data[fid].m_nickname = nickname;
			m_fb_friends_data[fid].m_chickens = new List<Chicken>();
			if( fields.Length>3 && fields[3].Trim().Length>0 )
			{
				BEDebug.Log( fields[3] );
				XmlDocument l_xml = MEData.LoadXML( fields[3], true );
				XmlNodeList l_nodes = l_xml.GetElementsByTagName( "chicken" );
				foreach( XmlNode l_node in l_nodes )
				{
					Chicken l_chicken = new Chicken(false);
					l_chicken.SetFromXmlNode( l_node );
					// Only chickens whose CATEGORY is above zero are kept; the others are logged
					// and dropped.
					if(l_chicken.CATEGORY>0){
						m_fb_friends_data[fid].m_chickens.Add( l_chicken );
						BEDebug.Log( "poulet charge: " + l_chicken.ToString() );
					} else {
						BEDebug.Log( "Poulet non charge: " + l_chicken.ToString() );
					}
				}
			}
			if( !m_datas_fb_content.Contains( m_fb_friends_data[fid] ) )
			{
				m_datas_fb_content.Add( m_fb_friends_data[fid] );
			}
			if( !m_datas_fb_description.ContainsKey(m_fb_friends_data[fid].m_nickname) )
			{
				m_datas_fb_description.Add( m_fb_friends_data[fid].m_nickname, m_empty_picture );
				// The picture download starts only for the first friend with a given nickname,
				// because later friends with that nickname get no row.
				StartCoroutine( loadAnImage(getProfileUrlWithID(fid), fid) );
			}
		}
		// Unlike the internal parser, this does not close the loading popup; setTypeOfList closes
		// it before the Facebook request.
		m_state_friendslist = STATE_FRIENDSLIST.LOADED;
	}
	
	/// <summary>
	/// Waits for the download to finish, then puts its texture in place of the placeholder under
	/// the friend's nickname. The fid is looked up in m_fb_friends_data at that moment.
	/// </summary>
	IEnumerator loadAnImage( string a_url, string a_fid )
	{
		WWW mwww = new WWW(a_url);
		yield return mwww;
		m_datas_fb_description[m_fb_friends_data[a_fid].m_nickname] = mwww.texture;
	}
	/// <summary>
	/// Error handler for the list, invitation and association calls. It sets NONE, which keeps the
	/// OnGUI methods on the loading label, closes the loading popup and shows the no-friends alert.
	/// </summary>
	private void onErrorFriendChickenReturn( string a_error )
	{
		m_state_friendslist = STATE_FRIENDSLIST.NONE;
		PopupManager.instance.CloseInterface( PopupManager.LOADING );
		MEMenu.AddPopup("", UTextManager.GetText("txt__nofriends"), MEPopupType.Alert);
	}
	
	/// <summary>
	/// Switches tab and reloads it behind a loading popup. The internal tab asks the server. The
	/// Facebook tab closes the popup at once and either fetches friends or logs in first, with
	/// initFBInfos continuing after login. The request tab empties both invitation lists and asks
	/// for received and sent invitations.
	/// </summary>
	public void setTypeOfList( STATE_CURRENT_FRIENDSLIST a_type)
	{
		MEMenu.AddPopup(UTextManager.GetText("txt__Loading"), UTextManager.GetText("txt__PleaseWait"), MEPopupType.Load);
		m_current_state = a_type;
		switch( m_current_state )
		{
			case STATE_CURRENT_FRIENDSLIST.FRIENDSLIST_INTERNAL:
				m_state_friendslist = STATE_FRIENDSLIST.WAIT_LOAD;
				m_current_friend = null;
				m_current_selected_chicken = null;
				
				m_current_request = null;
				m_current_sendedRequest = null;
				HttpRequests.getNormalFriendsChickens( onFriendsChickensReturn, onErrorFriendChickenReturn );
			break;
			case STATE_CURRENT_FRIENDSLIST.FRIENDSLIST_FACEBOOK:
				m_state_friendslist = STATE_FRIENDSLIST.WAIT_LOAD;
				m_current_friend = null;
				m_current_selected_chicken = null;
				m_current_request = null;
				m_current_sendedRequest=null;
				if( BulkyFacebook.Instance!=null && BulkyFacebook.Instance.isSessionValid )
				{
					PopupManager.instance.CloseInterface( PopupManager.LOADING );
					requestFriendsChicken();
				} else {
					PopupManager.instance.CloseInterface( PopupManager.LOADING );
					BulkyFacebook.Instance.Login(initFBInfos, null);
				}
			break;
			case STATE_CURRENT_FRIENDSLIST.FRIENDSLIST_REQUEST:
				m_state_friendslist = STATE_FRIENDSLIST.WAIT_LOAD;
				m_current_friend = null;
				m_current_selected_chicken = null;
			
				m_current_request = null;
				m_current_sendedRequest=null;
				m_datas_request_content = new List<FriendsDatas>();
				m_datas_send_request_content = new List<FriendsDatas>();
				HttpRequests.getInvitations( onInvitationReceived, onErrorFriendChickenReturn );
				// Two replies are awaited. The first to arrive already sets LOADED and closes the
				// popup, so one column can be drawn before the other is filled.
				HttpRequests.getSendedInvitations( onSendedInvitationReceived, onErrorFriendChickenReturn );
			break;
		}
	}
	
	/// <summary>
	/// Builds the received list; each record needs uid and nickname, and any further fields are
	/// ignored.
	/// </summary>
	private void onInvitationReceived( string a_data )
	{
		BEDebug.Log( "onInvitationReceived", true );
		m_datas_request_content = new List<FriendsDatas>();
		string[] records = a_data.Split( new char[]{'\u0003'} );
		foreach( string data in records )
		{
			string[] fields = data.Split( new char[]{'\u0002'} );
			if( fields.Length<=1 ) {
				BEDebug.Log( "continue", true );
				continue;
			}
			string uid = fields[0];
			string nickname = fields[1];
			FriendsDatas l_friend = new FriendsDatas();
			l_friend.m_uid = uid;
			l_friend.m_nickname = nickname;
			m_datas_request_content.Add( l_friend );
		}
		m_state_friendslist = STATE_FRIENDSLIST.LOADED;
		PopupManager.instance.CloseInterface( PopupManager.LOADING );
	}
	/// <summary>
	/// Shows a confirm popup for the first pending invitation only. After the answer is sent,
	/// CheckInvitations runs again, so pending invitations are offered one after another until the
	/// first record has fewer than two fields. Errors from both calls are ignored.
	/// </summary>
	private void InvitationPopup( string a_data )
	{
	    
		BEDebug.Log( "onInvitationReceived", true );
		m_datas_request_content = new List<FriendsDatas>();
		string[] records = a_data.Split( new char[]{'\u0003'} );
        
		if (records.Length > 0) {
            string[] fields = records[0].Split(new char[] { '\u0002' });
			if( fields.Length<=1 ) {
				return;
			}
			string uid = fields[0];
			string nickname = fields[1];
            MEMenu.AddPopup(UTextManager.GetText("txt__InvitationReceived"), UTextManager.GetText("txt__InvitedMessage").Replace("{login}", nickname), MEPopupType.Confirm, (bool a_accept) => {
                HttpRequests.answerInvitations(uid, a_accept, (string a_result) => {
                    CheckInvitations();
                }, (string a_error) => { });
            });
		}
        
	}

    /// <summary>
    /// Starts the chain of invitation popups; InvitationPopup handles the reply.
    /// </summary>
    public void CheckInvitations()
    {
        HttpRequests.getInvitations(InvitationPopup, (string a_error) => { });
    }
	
	/// <summary>
	/// Same parsing as onInvitationReceived, but fills the sent list.
	/// </summary>
	private void onSendedInvitationReceived( string a_data )
	{
		BEDebug.Log( "onInvitationReceived", true );
		m_datas_send_request_content = new List<FriendsDatas>();
		string[] records = a_data.Split( new char[]{'\u0003'} );
		foreach( string data in records )
		{
			string[] fields = data.Split( new char[]{'\u0002'} );
			if( fields.Length<=1 ) {
				BEDebug.Log( "continue", true );
				continue;
			}
			string uid = fields[0];
			string nickname = fields[1];
			FriendsDatas l_friend = new FriendsDatas();
			l_friend.m_uid = uid;
			l_friend.m_nickname = nickname;
			m_datas_send_request_content.Add( l_friend );
		}
		m_state_friendslist = STATE_FRIENDSLIST.LOADED;
		PopupManager.instance.CloseInterface( PopupManager.LOADING );
	}
	
	public bool isCurrentState( STATE_CURRENT_FRIENDSLIST a_type ){
		return m_current_state == a_type;
	}
	
	/// <summary>
	/// True only on the request tab after an OnGUI pass has picked a received invitation.
	/// </summary>
	public bool canShowRequestButton(){
		return isCurrentState( STATE_CURRENT_FRIENDSLIST.FRIENDSLIST_REQUEST ) && m_current_request!=null;
	}
	/// <summary>
	/// True only on the request tab after an OnGUI pass has picked a sent invitation.
	/// </summary>
	public bool canShowSendedRequestButton(){
		return isCurrentState( STATE_CURRENT_FRIENDSLIST.FRIENDSLIST_REQUEST ) && m_current_sendedRequest!=null;
	}
	/// <summary>
	/// The fight button is offered on both friend tabs once a chicken is selected.
	/// </summary>
	public bool canShowFightButton(){
		return ( isCurrentState( STATE_CURRENT_FRIENDSLIST.FRIENDSLIST_FACEBOOK ) || isCurrentState( STATE_CURRENT_FRIENDSLIST.FRIENDSLIST_INTERNAL ) ) && m_current_selected_chicken!=null;
	}
	
	public void inviteFriend()
	{
		// The popup is kept so that onInvitationFriend can read the entered nickname.
		m_invitation_popup = MEMenu.AddPopup("Invite A friend", "Enter his Nickname:", MEPopupType.Ask, onInvitationFriend);
	}
	
	/// <summary>
	/// The friend argument is only logged; the invite goes through the Facebook wrapper's general
	/// invite call.
	/// </summary>
	public void InviteFacebookFriend(FriendsDatas _friend)
	{
		BEDebug.Log("invitation facebook " + _friend.m_fid );
		BulkyFacebook.Instance.InviteFriends();
	}
	
	/// <summary>
	/// A declined prompt leaves m_invitation_popup set; an accepted one sends the nickname to the
	/// server.
	/// </summary>
	public void onInvitationFriend( bool a_answer )
	{
		if( a_answer )
		{
			string nickname = m_invitation_popup.m_field;
			m_invitation_popup = null;
			HttpRequests.inviteFriend(nickname, onRequestInvitationFriend, onErrorFriendChickenReturn );
		}
	}
	/// <summary>
	/// Only the exact reply "ok" counts. It notifies and reloads both invitation lists the same way
	/// as the request tab in setTypeOfList; any other reply changes nothing.
	/// </summary>
	public void onRequestInvitationFriend( string a_data )
	{
		if( a_data.CompareTo("ok") == 0 ) {
			MEMenu.AddPopup("Invitation", "Invitation Sended", MEPopupType.Notif);
			m_state_friendslist = STATE_FRIENDSLIST.WAIT_LOAD;
			m_current_friend = null;
			m_current_selected_chicken = null;
		
			m_current_request = null;
			m_current_sendedRequest=null;
			m_datas_request_content = new List<FriendsDatas>();
			m_datas_send_request_content = new List<FriendsDatas>();
			HttpRequests.getInvitations( onInvitationReceived, onErrorFriendChickenReturn );
			HttpRequests.getSendedInvitations( onSendedInvitationReceived, onErrorFriendChickenReturn );
		}
	}
	/// <summary>
	/// Accepts the invitation picked in the received list; nothing happens without one.
	/// </summary>
	public void acceptInvitation() {
		if( m_current_request!=null )
		{
			HttpRequests.answerInvitations( m_current_request.m_uid, true, onReturnInvitation, onErrorFriendChickenReturn );
		}
	}
	/// <summary>
	/// On "ok", notifies and reloads both invitation lists like onRequestInvitationFriend.
	/// </summary>
	public void onReturnInvitation( string a_data )
	{
		if( a_data.CompareTo("ok") == 0 ) {
			MEMenu.AddPopup("Invitation", "Invitation Accept", MEPopupType.Notif);
			m_state_friendslist = STATE_FRIENDSLIST.WAIT_LOAD;
			m_current_friend = null;
			m_current_selected_chicken = null;
		
			m_current_request = null;
			m_current_sendedRequest=null;
			m_datas_request_content = new List<FriendsDatas>();
			m_datas_send_request_content = new List<FriendsDatas>();
			HttpRequests.getInvitations( onInvitationReceived, onErrorFriendChickenReturn );
			HttpRequests.getSendedInvitations( onSendedInvitationReceived, onErrorFriendChickenReturn );
		}
	}
	
	/// <summary>
	/// Refuses the picked received invitation; nothing happens without one.
	/// </summary>
	public void refuseInvitation() {
		if( m_current_request!=null )
		{
			HttpRequests.answerInvitations( m_current_request.m_uid, false, onRefuseInvitation, onErrorFriendChickenReturn );
		}
	}
	/// <summary>
	/// On "ok", notifies and reloads both invitation lists.
	/// </summary>
	public void onRefuseInvitation( string a_data )
	{
		if( a_data.CompareTo("ok") == 0 ) {
			MEMenu.AddPopup("Invitation", "Invitation Refused", MEPopupType.Notif);
			m_state_friendslist = STATE_FRIENDSLIST.WAIT_LOAD;
			m_current_friend = null;
			m_current_selected_chicken = null;
		
			m_current_request = null;
			m_current_sendedRequest=null;
			m_datas_request_content = new List<FriendsDatas>();
			m_datas_send_request_content = new List<FriendsDatas>();
			HttpRequests.getInvitations( onInvitationReceived, onErrorFriendChickenReturn );
			HttpRequests.getSendedInvitations( onSendedInvitationReceived, onErrorFriendChickenReturn );
		}
	}
	
	/// <summary>
	/// Withdraws the picked sent invitation; nothing happens without one.
	/// </summary>
	public void cancelInvitation() {
		if( m_current_sendedRequest!=null )
		{
			HttpRequests.cancelInvitations( m_current_sendedRequest.m_uid, onCancelInvitation, onErrorFriendChickenReturn );
		}
	}
	/// <summary>
	/// On "ok", notifies and reloads both invitation lists.
	/// </summary>
	public void onCancelInvitation( string a_data )
	{
		if( a_data.CompareTo("ok") == 0 ) {
			MEMenu.AddPopup("Invitation", "Invitation Cancelled", MEPopupType.Notif);
			m_state_friendslist = STATE_FRIENDSLIST.WAIT_LOAD;
			m_current_friend = null;
			m_current_selected_chicken = null;
		
			m_current_request = null;
			m_current_sendedRequest=null;
			m_datas_request_content = new List<FriendsDatas>();
			m_datas_send_request_content = new List<FriendsDatas>();
			HttpRequests.getInvitations( onInvitationReceived, onErrorFriendChickenReturn );
			HttpRequests.getSendedInvitations( onSendedInvitationReceived, onErrorFriendChickenReturn );
		}
	}
	
	
	
	/// <summary>
	/// Starts a DEATH_FRIENDS fight between the current chicken and the friend's chicken. The fight
	/// type is set before the request, so it stays set even if the call fails. The reply
	/// "not_enough_energy" is dropped silently. Any other reply is parsed as fight XML:
	/// ParticipateFight(false) runs first, then the fight starts.
	/// </summary>
	public void BulkyDeathLaunch( int _friendId, int _chickenId, List<int> my_weaponIds) {		
		SelectOpponent.Instance.m_currentFightType = FightType.DEATH_FRIENDS;
		HttpRequests.deathFight(ChickenManager.Instance.CurrentChicken.m_stats[ChickenStat.id],
								my_weaponIds, 
								_friendId, 
								_chickenId,
								(string a_result) => {
									if(a_result!="not_enough_energy"){
										ChickenManager.Instance.ParticipateFight(false);
										ChickenFight.Instance.StartFight(MEData.LoadXML(a_result));
									}
								},(string a_error) => { 
									BEDebug.Log("Error fightFriend:" + a_error, true); 
								});
	}
	
	/// <summary>
	/// Same flow as BulkyDeathLaunch, with fight type MULTI_FRIENDLY and HttpRequests.fight; errors
	/// go to LogError.
	/// </summary>
	public void BulkyBattleLaunch( int _friendId, int _chickenId, List<int> my_weaponIds ) {
		SelectOpponent.Instance.m_currentFightType = FightType.MULTI_FRIENDLY;
		
		HttpRequests.fight(ChickenManager.Instance.CurrentChicken.m_stats[ChickenStat.id],
							my_weaponIds, 
							_friendId, 
							_chickenId,
							(string a_result) => {
								if(a_result!="not_enough_energy"){
									BEDebug.Log("xml result : " + a_result);
									ChickenManager.Instance.ParticipateFight(false);
									ChickenFight.Instance.StartFight(MEData.LoadXML(a_result));
								}
							}, (string a_error) => { 
								BEDebug.LogError("Error fightFriend:" + a_error); 
							});
	}
	
	/// <summary>
	/// Waits until the end of the frame so the opponent list changes after the current GUI pass has
	/// finished. The index is read from the list of the tab that is shown.
	/// </summary>
	public IEnumerator triggerSelection( int a_selection ){
		yield return new WaitForEndOfFrame();
		// GetListFriend returns null outside the two friend tabs, so the selection must come from
		// one of them.
		SelectOpponent.Instance.SetOpponentList(GetListFriend()[a_selection].m_chickens);
		PopupManager.instance.CloseInterface( PopupManager.LOADING );
	}
	
	public void OnFriendSelection( int a_selection )
	{
		// Skipped while the active page name starts with "Gift", so picking a friend there leaves
		// the opponent list and popups alone.
		if( !MEMenu.pageActive.name.StartsWith("Gift")){
			MEMenu.AddPopup(UTextManager.GetText("txt__Loading"), UTextManager.GetText("txt__PleaseWait"), MEPopupType.Load);
			StartCoroutine( triggerSelection(a_selection) );
		}
	}
		
	/// <summary>
	/// Draws the left column of the shown tab and returns a_rect unchanged. On the friend tabs it
	/// only updates m_selected. On the request tab it also sets m_current_request while the index
	/// is inside the list; an index outside it keeps the previous invitation.
	/// </summary>
	public Rect OnGUIShowFriendList( Rect a_rect )
	{
		if( m_current_state == STATE_CURRENT_FRIENDSLIST.FRIENDSLIST_INTERNAL ){
			if( m_state_friendslist == STATE_FRIENDSLIST.WAIT_LOAD || m_state_friendslist == STATE_FRIENDSLIST.NONE ){
				GUILayout.Label( UTextManager.GetText( "txt__Loading" ) );
			} else {
				m_selected = MEGUIList.GUIList( m_datas_other_description, m_selected, scrollPositionList1, a_rect );
			}
		}
		else if( m_current_state == STATE_CURRENT_FRIENDSLIST.FRIENDSLIST_FACEBOOK ){
			if( m_state_friendslist == STATE_FRIENDSLIST.WAIT_LOAD || m_state_friendslist == STATE_FRIENDSLIST.NONE){
				GUILayout.Label( UTextManager.GetText( "txt__Loading" ) );
			} else {
				m_selected = MEGUIList.GUIList( m_datas_fb_description, m_selected, scrollPositionList1, a_rect );
			}
		}		
		else if( m_current_state == STATE_CURRENT_FRIENDSLIST.FRIENDSLIST_REQUEST ){
			if( m_state_friendslist == STATE_FRIENDSLIST.WAIT_LOAD || m_state_friendslist == STATE_FRIENDSLIST.NONE){
				GUILayout.Label( UTextManager.GetText( "txt__Loading" ) );
			} else {
				var content = new List<GUIContent>();
				foreach( var l_request in m_datas_request_content )
				{
					content.Add( new GUIContent(l_request.m_nickname) );
				}
				m_selectedRequest = MEGUIList.GUIList( content.ToArray(), m_selectedRequest, scrollPositionList1, a_rect );
				
				if( m_selectedRequest < m_datas_request_content.Count )
				{
					m_current_request = m_datas_request_content[ m_selectedRequest ];
				}
			}			
		}
		return a_rect;
	}
	
	/// <summary>
	/// Draws the middle column: the selected friend's chickens as "name LVL:level" rows, or the
	/// sent invitations on the request tab. When m_selected is past the end, for example 3 with two
	/// friends, nothing is drawn.
	/// </summary>
	public Rect OnGUIShowFriendsChicken( Rect a_rect )
	{
		if( m_current_state == STATE_CURRENT_FRIENDSLIST.FRIENDSLIST_INTERNAL )
		{
			if( m_state_friendslist == STATE_FRIENDSLIST.WAIT_LOAD || m_state_friendslist == STATE_FRIENDSLIST.NONE){
				GUILayout.Label( UTextManager.GetText( "txt__Loading" ) );
			} else {
				FriendsDatas l_datas = null;
				if( m_selected >= m_datas_other_content.Count){
					return a_rect;
				}
				l_datas = m_datas_other_content[ m_selected ];
				if(l_datas!=null)
				{
					List<GUIContent> content = new List<GUIContent>();
					foreach( var l_chicken in l_datas.m_chickens )
					{
						content.Add( new GUIContent(l_chicken.m_name + " LVL:" + l_chicken.m_stats[ChickenStat.level]) );
					}
					m_selectedChicken = MEGUIList.GUIList( content.ToArray(), m_selectedChicken, scrollPositionList2, a_rect );
				}
			}
		}
		else if( m_current_state == STATE_CURRENT_FRIENDSLIST.FRIENDSLIST_FACEBOOK ){
			if( m_state_friendslist == STATE_FRIENDSLIST.WAIT_LOAD || m_state_friendslist == STATE_FRIENDSLIST.NONE){
				GUILayout.Label( UTextManager.GetText( "txt__Loading" ) );
			} else {
				FriendsDatas l_datas = null;
				if( m_selected >= m_datas_fb_content.Count){
					return a_rect;
				}
				l_datas = m_datas_fb_content[ m_selected ];
				if(l_datas!=null)
				{
					List<GUIContent> content = new List<GUIContent>();
					foreach( var l_chicken in l_datas.m_chickens )
					{
						content.Add( new GUIContent(l_chicken.m_name + " LVL:" + l_chicken.m_stats[ChickenStat.level]));
					}
					m_selectedChicken = MEGUIList.GUIList( content.ToArray(), m_selectedChicken, scrollPositionList2, a_rect );
				}
			}
		}
		else if( m_current_state == STATE_CURRENT_FRIENDSLIST.FRIENDSLIST_REQUEST ){
			if( m_state_friendslist == STATE_FRIENDSLIST.WAIT_LOAD || m_state_friendslist == STATE_FRIENDSLIST.NONE){
				GUILayout.Label( UTextManager.GetText( "txt__Loading" ) );
			} else {
				var content = new List<GUIContent>();
				foreach( var l_request in m_datas_send_request_content )
				{
					content.Add( new GUIContent(l_request.m_nickname) );
				}
				m_selectedSendedRequest = MEGUIList.GUIList( content.ToArray(), m_selectedSendedRequest, scrollPositionList2, a_rect );
				
				if( m_selectedSendedRequest < m_datas_send_request_content.Count )
				{
					m_current_sendedRequest = m_datas_send_request_content[ m_selectedSendedRequest ];
				}
			}			
		}
		return a_rect;
	}
	
	/// <summary>
	/// Draws the stats of the selected chicken and recomputes m_current_selected_chicken on each
	/// pass. Any out-of-range index clears it, which hides the fight button.
	/// </summary>
	public Rect OnGUIShowSelectedFriendChicken( Rect a_rect )
	{
		if( m_current_state == STATE_CURRENT_FRIENDSLIST.FRIENDSLIST_INTERNAL )
		{
			if( m_state_friendslist == STATE_FRIENDSLIST.WAIT_LOAD || m_state_friendslist == STATE_FRIENDSLIST.NONE){
				GUILayout.Label( UTextManager.GetText( "txt__Loading" ) );
			} else {
				FriendsDatas l_datas = null;
				if( m_selected >= m_datas_other_content.Count){
					m_current_selected_chicken = null;
					return a_rect;
				}
				l_datas = m_datas_other_content[ m_selected ];
				if(l_datas!=null)
				{
					if( m_selectedChicken >= l_datas.m_chickens.Count) {
						m_current_selected_chicken = null;
						return a_rect;
					}
					m_current_selected_chicken = l_datas.m_chickens[m_selectedChicken];
					if( m_current_selected_chicken!=null )
					{
						GUILayout.BeginVertical();
						GUILayout.Label("Chicken " + m_current_selected_chicken.m_name, 									GUILayout.Width( a_rect.width ) );
						GUILayout.Label("Level: " + m_current_selected_chicken.m_stats[ChickenStat.level],					GUILayout.Width( a_rect.width ) );
						GUILayout.Label("Evaluation: " + m_current_selected_chicken.m_stats[ChickenStat.evaluation],		GUILayout.Width( a_rect.width ) );
						GUILayout.Label("Intelligence: " + m_current_selected_chicken.m_stats[ChickenStat.intelligence],	GUILayout.Width( a_rect.width ) );
						GUILayout.Label("Strength: " + m_current_selected_chicken.m_stats[ChickenStat.strength],				GUILayout.Width( a_rect.width ) );
						// The stamina stat is shown under the "Defense" label.
						GUILayout.Label("Defense: " + m_current_selected_chicken.m_stats[ChickenStat.stamina],				GUILayout.Width( a_rect.width ) );
						GUILayout.EndVertical();
					}
				}
			}
		}
		else if( m_current_state == STATE_CURRENT_FRIENDSLIST.FRIENDSLIST_FACEBOOK ){
			if( m_state_friendslist == STATE_FRIENDSLIST.WAIT_LOAD || m_state_friendslist == STATE_FRIENDSLIST.NONE){
				GUILayout.Label( UTextManager.GetText( "txt__Loading" ) );
			} else {
				FriendsDatas l_datas = null;
				if( m_selected >= m_datas_fb_content.Count){
					m_current_selected_chicken = null;
					return a_rect;
				}
				l_datas = m_datas_fb_content[ m_selected ];
				if(l_datas!=null)
				{
					if( m_selectedChicken >= l_datas.m_chickens.Count) {
						m_current_selected_chicken = null;
						return a_rect;
					}
					m_current_selected_chicken = l_datas.m_chickens[m_selectedChicken];
					if( m_current_selected_chicken!=null )
					{
						GUILayout.BeginVertical();
						GUILayout.Label("Chicken " + m_current_selected_chicken.m_name, 									GUILayout.Width( a_rect.width ) );
						GUILayout.Label("Level: " + m_current_selected_chicken.m_stats[ChickenStat.level],					GUILayout.Width( a_rect.width ) );
						GUILayout.Label("Evaluation: " + m_current_selected_chicken.m_stats[ChickenStat.evaluation],		GUILayout.Width( a_rect.width ) );
						GUILayout.Label("Intelligence: " + m_current_selected_chicken.m_stats[ChickenStat.intelligence],	GUILayout.Width( a_rect.width ) );
						GUILayout.Label("Strength: " + m_current_selected_chicken.m_stats[ChickenStat.strength],				GUILayout.Width( a_rect.width ) );
						GUILayout.Label("Defense: " + m_current_selected_chicken.m_stats[ChickenStat.stamina],				GUILayout.Width( a_rect.width ) );
						GUILayout.EndVertical();
					}
				}
			}		
		}
		return a_rect;
	}
	
	#region Gift to Friend Management
	/// <summary>
	/// Id of the accessory chosen as a gift; -1 means none.
	/// </summary>
	int m_AccessoryGift = -1;
	/// <summary>
	/// Leaves the gift page and forgets the chosen accessory.
	/// </summary>
	public void QuitGiftPage(){
		m_AccessoryGift = -1;
		MEMenu.GoBackPage();
	}
	public void SetAccessoryGift( MEPage a_toGo, ChickenAccessory accessory )
	{
		// Converts the page to its menu type and hands over to the overload below.
		SetAccessoryGift( GUIConstants.GetMenuType( a_toGo ), accessory );
	}
	public void SetAccessoryGift( GUIConstants.MenuType a_toGo, ChickenAccessory accessory )
	{
		m_AccessoryGift = accessory.m_id;
		BEDebug.Log( "accessory chosen:" + m_AccessoryGift );
		// -1 is the no-gift marker, so an accessory with that id shows an error popup instead of
		// opening the menu.
		if( m_AccessoryGift != -1 ) {
			GUIManager.GotoMenu( a_toGo );
		} else {
			MEMenu.AddPopup( "Erreur", "une erreur avec l'offre de cadeau a ete detectee", MEPopupType.Alert );
		}
	}
	/// <summary>
	/// Sends the gift to the friend at m_selected in the internal list, whatever tab is shown. On
	/// success the accessory is removed locally, the gift id is reset and the page is left. On
	/// failure the gift id is kept.
	/// </summary>
	public void GiveAccessoryToFriend( )
	{
		HttpRequests.giveGiftToFriend( m_datas_other_content[m_selected].m_uid,  m_AccessoryGift,
			(string a_result)=>
			{
				BEDebug.Log( a_result );
				ChickenManager.Instance.RemoveOneAccessory( m_AccessoryGift );
				MEMenu.AddPopup( "Cadeau envoye", "votre cadeau a bien ete envoye a votre ami", MEPopupType.Alert );
				m_AccessoryGift = -1;
				
				MEMenu.GoBackPage();
			},(string a_error)=>
			{
				BEDebug.Log( a_error );
				MEMenu.AddPopup( "Erreur", "Votre cadeau n'a pu etre envoye a votre ami", MEPopupType.Alert );
			}
		);
	}
	/// <summary>
	/// Same as the overload above, but for the given friend's uid.
	/// </summary>
	public void GiveAccessoryToFriend( FriendsDatas _friend )
	{
		HttpRequests.giveGiftToFriend( _friend.m_uid,  m_AccessoryGift,
			(string a_result)=>
			{
				BEDebug.Log( a_result );
				ChickenManager.Instance.RemoveOneAccessory( m_AccessoryGift );
				MEMenu.AddPopup( "Cadeau envoye", "votre cadeau a bien ete envoye a votre ami", MEPopupType.Alert );
				m_AccessoryGift = -1;
				
				MEMenu.GoBackPage();
			},(string a_error)=>
			{
				BEDebug.Log( a_error );
				MEMenu.AddPopup( "Erreur", "Votre cadeau n'a pu etre envoye a votre ami", MEPopupType.Alert );
			}
		);
	}
	public Texture2D ShowGift()
	{
		// Outside play mode, for example in the editor, an empty 0x0 texture is returned instead
		// of looking up the accessory.
		if (Application.isPlaying){
			return ChickenAccessoryManager.GetAccessory(m_AccessoryGift, true).m_image;
		}
		else {
			return new Texture2D(0, 0);
		}
	}
	
	/// <summary>
	/// True only on the friend tabs, when m_selected is inside the shown list and that entry is not
	/// null.
	/// </summary>
	public bool HasFriendSelected(){
		if( m_current_state == STATE_CURRENT_FRIENDSLIST.FRIENDSLIST_INTERNAL || m_current_state == STATE_CURRENT_FRIENDSLIST.FRIENDSLIST_FACEBOOK )
		{
			return GetListFriend().Count > m_selected && GetListFriend()[m_selected]!=null;
		}
		return false;
	}
	
	public void removeFriend(){
		// Removes the friend at m_selected in the shown list. On success it reloads the current tab and
		// resets the opponent picker so the removed friend's chickens disappear.
		HttpRequests.removeFriend( GetListFriend()[m_selected].m_uid,
								(string a_result) => { 
									MEMenu.AddPopup(UTextManager.GetText("txt__Success"), UTextManager.GetText("txt__FriendRemoved"), MEPopupType.Notif); 
									// Reloads the same tab, which reopens the loading popup.
									setTypeOfList(m_current_state);
									SelectOpponent.Instance.Reinit();
								}, (string a_error) => { 
									MEMenu.AddPopup(UTextManager.GetText("txt__Error"), UTextManager.GetText("txt__FriendRemoveError"), MEPopupType.Notif); 
								});
	}
	#endregion

	public STATE_FRIENDSLIST GetStateList(){
		return m_state_friendslist;
	}
	
	/// <summary>
	/// Content list of the shown friend tab, or null on the request tab; callers on the request tab
	/// must not index it.
	/// </summary>
	public List<FriendsDatas> GetListFriend(){
		if( m_current_state == STATE_CURRENT_FRIENDSLIST.FRIENDSLIST_FACEBOOK )
		{
			return m_datas_fb_content;
		}
		else if( m_current_state == STATE_CURRENT_FRIENDSLIST.FRIENDSLIST_INTERNAL )
		{
			return m_datas_other_content;
		}
		return null;
	}
	
	public int AccessoryGiftId{
		get{ return m_AccessoryGift;}
	}
}
