using UnityEngine;
using System.Text;
using System.Xml;
using System.Collections.Generic;
using BulkyPix.Unity;

/// <summary>
/// Lives on a GameObject that may also carry the MEPage whose "BTList" element sets where the
/// device list is drawn.
/// </summary>
public class BluetoothFight : MonoBehaviour
{
	// Smart singleton
	private static BluetoothFight m_instance = null;
	
	// Private attribut
	private BTFIGHT_STATE_t m_state;
	/// <summary>
	/// Proposed fight kind; UNCHOOSE until a challenge is sent or received. When the fight is
	/// generated, DEATH_FIGHT selects THREE_FIGHTS and anything else selects ONE_FIGHT.
	/// </summary>
	private BTFIGHT_GAME_t m_game;
	/// <summary>
	/// Negotiation stage: REFUSED when idle or declined, WAITING while a challenge is pending,
	/// ACCEPTED once agreed; challenges can only be sent while it is neither WAITING nor ACCEPTED.
	/// </summary>
	private BTFIGHT_GAMESTATE_t m_game_state;
	
    /// <summary>
    /// REFRESHING while a device search runs and DONE once receivedDeviceList has filled m_devices;
    /// it gates both refreshList and whether the list or a loading label is drawn.
    /// </summary>
    private BTFIGHT_LISTSTATE_t m_list_state;

	/// <summary>
	/// Mirrors the Android scan mode reported through onScanModeChanged, so setDiscovereable only
	/// asks Android when the device is not already discoverable.
	/// </summary>
	private bool m_isDiscovereable;
	
	/// <summary>
	/// Display strings in the order of the list passed to receivedDeviceList, so a list position is
	/// also the index given to connectToServer.
	/// </summary>
	private List<string> m_devices;				// Sources device
	private List<string> m_devices_ids;
	private Vector2 m_scrollPosition;		
	/// <summary>
	/// Filled by the MyInfo command and null until then; every challenge, accept and refuse action
	/// requires it.
	/// </summary>
	private Chicken m_friendsChicken;   	    // Chicken of friends
	/// <summary>
	/// True on the side that sent the challenge. Only the other side may accept or refuse, and a
	/// challenge arriving while this is set is declined locally.
	/// </summary>
	private bool m_server;
	/// <summary>
	/// -1 means nothing is selected; a usable selection lies in 0..m_devices.Count-1.
	/// </summary>
	private int m_selected = -1;				// Select item into device list
	private string m_peerId = string.Empty;
	private int m_server_score;
	
	public MEPage m_selection;					// Menu to select device
	/// <summary>
	/// When unassigned, the MyInfo handler falls back to the menu named "ChickenBTChallenge".
	/// </summary>
	public MEPage m_challenge;					// Menu to challenge
	public MEPage m_outPage;					// Menu to got if user canel action

	/// <summary>
	/// Call counter and dot string for the animated loading label in OnGUIShowDeviceList.
	/// </summary>
	protected int m_incr;
	protected string toAppend = string.Empty;
	
	public static BluetoothFight Instance
	{
		get
		{
			return m_instance;
		}
		set
		{
			if(m_instance == null)
			{
				m_instance = value;
			}
		}
	}
	
	void Start ()
	{		
        // Leaves m_state at NONE; the session only starts when OnEnterPage runs.
        m_server = false;
        m_peerId = string.Empty;
		
		// Init all private attribut.
		m_devices = new List<string>();
		m_devices_ids = new List<string>();
		m_list_state = BTFIGHT_LISTSTATE_t.REFRESHING;
		m_game = BTFIGHT_GAME_t.UNCHOOSE;
		m_game_state = BTFIGHT_GAMESTATE_t.REFUSED;
		m_state = BTFIGHT_STATE_t.NONE;
		
		Instance = this;
	}
	
	void Update ()
	{

	}
	
	/// <summary>
	/// Call when entering in page.
	/// </summary>
	public void OnEnterPage()
	{
        BEDebug.Log("BluetoothFight : OnEnterPage",true);
        // Resets all session state so each entry starts a fresh session; m_state stays
        // WAITING_INIT until the Android init callback arrives.
        m_isDiscovereable = false;
        m_server = false;
        m_peerId = string.Empty;
		
		// Init all private attribut.
		m_devices = new List<string>();
		m_devices_ids = new List<string>();
		m_list_state = BTFIGHT_LISTSTATE_t.REFRESHING;
		m_game = BTFIGHT_GAME_t.UNCHOOSE;
		m_game_state = BTFIGHT_GAMESTATE_t.REFUSED;
		m_state = BTFIGHT_STATE_t.WAITING_INIT;

		// Hook on BluetoothAndroid
        BEDebug.Log("BluetoothFight : OnEnterPage - Android init start", true);
		// Handlers are attached before init() is started below, so callbacks raised during init
		// reach this object.
		BluetoothAndroid.Instance.onInitialization += startWaitingConnections;
        BEDebug.Log("BluetoothFight : OnEnterPage - Android init startWaitingConnections",true);
        BluetoothAndroid.Instance.onMessageReceived += onMessageReceived;
        BEDebug.Log("BluetoothFight : OnEnterPage - Android init onMessageReceived",true);
        BluetoothAndroid.Instance.onDeviceListReceived += receivedDeviceList;
        BEDebug.Log("BluetoothFight : OnEnterPage - Android init receivedDeviceList",true);
        BluetoothAndroid.Instance.onConnection += onConnection;
        BEDebug.Log("BluetoothFight : OnEnterPage - Android init onConnection",true);
        BluetoothAndroid.Instance.onConnectionError += onErrorConnection;
        BEDebug.Log("BluetoothFight : OnEnterPage - Android init onErrorConnection",true);
        BluetoothAndroid.Instance.onPendingConnection += onPendingConnection;
        BEDebug.Log("BluetoothFight : OnEnterPage - Android init onPendingConnection",true);
        BluetoothAndroid.Instance.onScanModeChanged += onScanModeChanged;
        BEDebug.Log("BluetoothFight : OnEnterPage - Android init onScanModeChanged",true);
        
        // Start the hole thing.
		BluetoothAndroid.Instance.init();	
        BEDebug.Log("BluetoothFight : OnEnterPage - Android init end", true);
        BEDebug.Log("BluetoothFight : OnEnterPage - end", true);
	}
	
	/// <summary>
	/// Step when init from Android is done.
	/// </summary>
	private void startWaitingConnections()
	{
        BEDebug.Log("BluetoothFight : startWaitingConnections", true);
		// Runs both roles at once: the server accepts incoming connections while the search looks
		// for peers, and the list shows loading until receivedDeviceList.
		m_state = BTFIGHT_STATE_t.INIT;
        m_list_state = BTFIGHT_LISTSTATE_t.REFRESHING;
		BluetoothAndroid.Instance.startServer();
		BluetoothAndroid.Instance.searchDevices();
	}

    /// <summary>
    /// Call when Android receive a message.
    /// </summary>
    /// <param name="a_message"></param>
    public void onMessageReceived(string a_message)
    {
        BEDebug.Log("BluetoothFight : onMessageReceived - "+a_message,true);
        string[] values = a_message.Split('\u0001');
        if (values.Length > 0)
        {
            BEDebug.Log("BluetoothFight : onMessageReceived Commande - " + values[0], true);
            switch (values[0])
            {
                // Request my chicken.
                case "GetYourInfo":
                    // Writes the current chicken inside a root element to a string and replies
                    // with MyInfo plus that XML, which the peer parses in its own MyInfo branch.
                    XmlWriterSettings settings = new XmlWriterSettings();
                    settings.Encoding = Encoding.UTF8;
                    StringBuilder stringBuilder = new StringBuilder();
                    XmlWriter writer = XmlWriter.Create(stringBuilder, settings);
                    writer.WriteStartDocument();
                    writer.WriteStartElement("root");
                    ChickenManager.Instance.CurrentChicken.generateXML(writer, -1);
                    writer.WriteEndElement();
                    writer.Flush();
                    writer.Close();
                    string chickensXml = stringBuilder.ToString();
                    BluetoothAndroid.Instance.sendMessage("MyInfo" + '\u0001' + chickensXml);
                    break;
                // Received enemy chicken.
                case "MyInfo":
                    BEDebug.Log("BluetoothFight : MyInfo Command - " + values.Length,true);
                    // A MyInfo without a payload is ignored.
                    if (values.Length > 1)
                    {
                        XmlDocument xmldoc = MEData.LoadXML(values[1], false);
                        // Only the first chicken element is used; the break leaves the loop after
                        // SetCurrentEnnemy has handed that chicken to ChickenManager as Opponent.
                        foreach (XmlNode node in xmldoc.GetElementsByTagName("chicken"))
                        {
                            m_friendsChicken = new Chicken(false);
                            m_friendsChicken.SetFromXmlNode(node);
                            SetCurrentEnnemy();
                            break;
                        }
                        BEDebug.Log("BluetoothFight : MyInfo Command - " + m_friendsChicken.ToString(), true);
                        // Closes interface 5, which onConnection opened, before switching to the
                        // challenge menu.
                        PopupManager.instance.CloseInterface(5);
                        if (m_challenge != null)
                        {
                            GUIManager.GotoMenu(m_challenge);
                        }
                        else
                        {
                            GUIManager.GotoMenu("ChickenBTChallenge");
                        }
                    }
                    break;
                case "deathFight":
                    BEDebug.Log("BluetoothFight : deathFight Command - ", true);
                    // A challenge that arrives while this side has sent its own is declined
                    // locally: the state goes to REFUSED and the server role is dropped, with no
                    // reply. Otherwise the challenge becomes pending for acceptChallenge or
                    // refuseChallenge.
                    if (!m_server)
                    {
                        m_game_state = BTFIGHT_GAMESTATE_t.WAITING;
                        m_game = BTFIGHT_GAME_t.DEATH_FIGHT;
                    }
                    else
                    {
                        m_game_state = BTFIGHT_GAMESTATE_t.REFUSED;
                        m_server = false;
                    }
                    break;
                case "friendFight":
                    BEDebug.Log("BluetoothFight : friendFight Command - ", true);
                    if (!m_server)
                    {
                        m_game_state = BTFIGHT_GAMESTATE_t.WAITING;
                        m_game = BTFIGHT_GAME_t.FRIEND_FIGHT;
                    }
                    else
                    {
                        m_game_state = BTFIGHT_GAMESTATE_t.REFUSED;
                        m_server = false;
                    }
                    break;
                case "acceptDeathFight":
                    BEDebug.Log("BluetoothFight : acceptDeathFight Command Call " + m_friendsChicken + " " + m_game_state, true);
                    // Acts only while a challenge is pending and the peer's chicken is known.
                    if (m_friendsChicken != null && m_game_state == BTFIGHT_GAMESTATE_t.WAITING)
                    {
                        // m_game is forced to DEATH_FIGHT before generating, so the ternary below
                        // always picks THREE_FIGHTS in this branch.
                        m_game = BTFIGHT_GAME_t.DEATH_FIGHT;
                        m_game_state = BTFIGHT_GAMESTATE_t.ACCEPTED;
                        BEDebug.Log("BluetoothFight : acceptFight Command IN - " + m_friendsChicken.ToString(), true);
                        XmlDocument fight = ChickenFight.Instance.GenerateFight(ChickenManager.Instance.CurrentChicken, ChickenManager.Instance.Opponent, true, m_game == BTFIGHT_GAME_t.DEATH_FIGHT ? FightType.THREE_FIGHTS : FightType.ONE_FIGHT);
                        SelectOpponent.Instance.m_currentFightType = FightType.BLUETOOTH;
                        string xml = MEData.GetXMLAsString(fight);
                        BEDebug.Log("BluetoothFight : acceptFight Command IN2 - " + xml, true);
                        // The same document is sent to the peer and then started locally, so both
                        // devices play one fight.
                        BluetoothAndroid.Instance.sendMessage("sendFight" + '\u0001' + xml);
                        ChickenFight.Instance.StartFight(fight);
                    }
                    break;
                case "acceptFight":
                    BEDebug.Log("BluetoothFight : acceptFight Command Call " + m_friendsChicken + " " + m_game_state, true);
                    // Runs on the challenger while its own challenge is WAITING. It removes the
                    // Loading popup shown by challengeOnDeathFight and keeps the proposed m_game,
                    // so DEATH_FIGHT gives THREE_FIGHTS and FRIEND_FIGHT gives ONE_FIGHT.
                    if (m_friendsChicken != null && m_game_state == BTFIGHT_GAMESTATE_t.WAITING)
                    {
                        m_game_state = BTFIGHT_GAMESTATE_t.ACCEPTED;
                        MEMenu.RemovePopup(UTextManager.GetText("txt__Loading"), true);
                        BEDebug.Log("BluetoothFight : acceptFight Command IN - " + m_friendsChicken.ToString(), true);
                        XmlDocument fight = ChickenFight.Instance.GenerateFight(ChickenManager.Instance.CurrentChicken, ChickenManager.Instance.Opponent, true, m_game == BTFIGHT_GAME_t.DEATH_FIGHT ? FightType.THREE_FIGHTS : FightType.ONE_FIGHT);
                        SelectOpponent.Instance.m_currentFightType = FightType.BLUETOOTH;
                        string xml = MEData.GetXMLAsString(fight);
                        BEDebug.Log("BluetoothFight : acceptFight Command IN2 - " + xml, true);
                        // Sending before StartFight means the peer receives this exact XML through
                        // sendFight rather than generating its own.
                        BluetoothAndroid.Instance.sendMessage("sendFight" + '\u0001' + xml);
                        ChickenFight.Instance.StartFight(fight);
                    }
                    break;
                case "cancelFight":
                    // The peer declined, so the pending challenge and its Loading popup are
                    // cleared and the server role is dropped, letting a new challenge be sent.
                    m_game_state = BTFIGHT_GAMESTATE_t.REFUSED;
                    MEMenu.RemovePopup(UTextManager.GetText("txt__Loading"), true);
                    m_server = false;
                    break;
                case "sendFight":
                    BEDebug.Log("BluetoothFight : sendFight Command - ", true);
                    // The receiving side starts the fight from the peer's XML without calling
                    // GenerateFight.
                    if (values.Length > 1)
                    {
                        BEDebug.Log("BluetoothFight : sendFight Command IN - " + values[1], true);
                        XmlDocument fight = MEData.LoadXML(values[1], false);
                        ChickenFight.Instance.StartFight(fight);
                    }
                    break;
            }
        }
        else
        {
            BEDebug.Log("BluetoothFight : onMessageReceived LENGTH - " + values.Length, true);
        }
    }
	
	/// <summary>
	/// Call with abn error is detected with android
	/// </summary>
	/// <param name="a_message"></param>
	private void onErrorConnection(string a_message)
	{
        BEDebug.Log("BluetoothFight : onErrorConnection - "+a_message, true);
        // Closes the interface opened in onConnection. The alert appears only if the error arrives
        // while a connection is pending; in every case the state becomes DISCONNECTED and the
        // selection menu opens when it is assigned.
        PopupManager.instance.CloseInterface(5);
        if (m_state == BTFIGHT_STATE_t.WAITING_CONNEXION)
		{
			MEMenu.AddPopup(UTextManager.GetText("txt__Error"),
				UTextManager.GetText("txt__CannotConnectDeviceBT"), MEPopupType.Alert);
		}
		m_state = BTFIGHT_STATE_t.DISCONNECTED;
        if (m_selection != null)
        {
            GUIManager.GotoMenu(m_selection);
        }
	}
	
	/// <summary>
	/// Call when device is a server or client to allow device to be discovrable.
	/// </summary>
	/// <param name="a_discovereable"></param>
	private void onScanModeChanged(bool a_discovereable)
	{
        // Stored so setDiscovereable can skip the request when the device is already discoverable.
        m_isDiscovereable = a_discovereable;
	}
	
	/// <summary>
	/// Call when a connection is pending.
	/// </summary>
	/// <param name="a_isServer">
	/// A <see cref="System.Boolean"/>
	/// </param>
	private void onPendingConnection(bool a_isServer)
	{
		// Only a server-side pending connection sets WAITING_CONNEXION here; the connecting side
		// already set it in connectToSelectedDevice.
		if (a_isServer)
		{
			m_state = BTFIGHT_STATE_t.WAITING_CONNEXION;
		}
	}
	
	/// <summary>
	/// Call to know when devices is connected.
	/// </summary>
	/// <param name="a_device">
	/// A <see cref="BTAndroidDevice"/>
	/// </param>
	private void onConnection(BTAndroidDevice a_device)
	{
        // Opens interface 5, which MyInfo or an error closes, and immediately requests the peer's
        // chicken, which starts the info exchange.
        PopupManager.instance.OpenInterface(5);
        BEDebug.Log("BluetoothFight : onConnection - "+a_device.m_name,true);
        m_state = BTFIGHT_STATE_t.CONNECTED;
        BluetoothAndroid.Instance.sendMessage("GetYourInfo");
	}
	
	/// <summary>
	/// Call when search process is done and list of device has been return.
	/// </summary>
	/// <param name="a_liste"></param>
	private void receivedDeviceList(List<BTAndroidDevice> a_liste)
	{
		BEDebug.Log("BluetoothFight : receivedDeviceList - "+a_liste.Count, true);
		// Rebuilds the list from scratch; a device named X at address A shows as "X (A)".
		m_devices = new List<string>();
		foreach(BTAndroidDevice device in a_liste)
		{
			m_devices.Add(device.m_name + " (" + device.m_address +")");
		}
        // Switching to DONE makes OnGUIShowDeviceList draw the list and allows refreshList to
        // start another search.
        m_list_state = BTFIGHT_LISTSTATE_t.DONE;
	}
	
	public List<string> getListOfDevice()
	{
		return m_devices;
	}

    public BTFIGHT_LISTSTATE_t GetListState()
    { 
        return m_list_state; 
    }

	public void refreshList()
	{
        BEDebug.Log("BluetoothFight : refreshList - ", true);
		// The shown list is cleared at once. A new search starts only when the previous one has
		// finished and no connection is pending or open; otherwise the clearing is all that
		// happens.
		m_devices = new List<string>();
        if (m_list_state == BTFIGHT_LISTSTATE_t.DONE && m_state != BTFIGHT_STATE_t.WAITING_CONNEXION &&
                m_state != BTFIGHT_STATE_t.CONNECTED)
        {
            m_list_state = BTFIGHT_LISTSTATE_t.REFRESHING;
		    BluetoothAndroid.Instance.searchDevices();
        }
	}
	
	/*
	 * Discoverable mode
	 */	
	public void setDiscovereable()
	{
		if (m_isDiscovereable == false)
		{
			// m_isDiscovereable is updated later through onScanModeChanged, not here.
			BluetoothAndroid.Instance.setDiscovereable();
		}
	} 
	
	public bool isDiscovereable()
	{	
		return m_isDiscovereable;
	}
	
	
	/*
	 * Duel connection
	 */ 
	public bool isAServer()
	{
		return m_server;
	}
	
	public void SetCurrentEnnemy()
	{
		// GenerateFight in the accept handlers reads this Opponent.
		ChickenManager.Instance.Opponent = m_friendsChicken;
	}

  	public Rect OnGUIShowEnnemy(Rect a_rect)
 	{	
		// Draws an error label only when no peer chicken is known and otherwise draws nothing;
		// a_rect is returned unchanged either way.
		if (m_friendsChicken == null)
		{
		    GUILayout.Label("INTERNAL ERROR");
            return a_rect;
		}
		return a_rect;
	}
 
 
 	/// <summary>
 	/// OnGUIShowDeviceList
 	/// </summary>
 	/// <param name="a_rect"></param>
 	/// <returns></returns>
	public Rect OnGUIShowDeviceList(Rect a_rect)
	{
        // Draws into the rect of a "BTList" element on this object's MEPage when one exists, else
        // into a_rect; the returned rect is always the input a_rect.
        Rect adjustedRect = a_rect;
        MEPage page = this.gameObject.GetComponent<MEPage>();
        if (page != null)
        {
            MEGUIElement listElement = page.m_elementsList.Find(delegate(MEGUIElement element) { return element.name == "BTList"; });
            if (listElement != null)
            {
                adjustedRect = listElement.rect;
            }
        }

        if (m_list_state == BTFIGHT_LISTSTATE_t.DONE)
        {
            // Display device list
            m_selected = MEGUIList.GUIList(m_devices.ToArray(), m_selected, m_scrollPosition, adjustedRect);
        }
        else
        {
            // While searching, a dot is added every 3000 calls and the text resets every 12000. At
            // m_incr 0 both conditions hold, so the text is cleared; at 3000, 6000 and 9000 a dot
            // is added each time, giving up to three dots before the reset at 12000.
            if (m_incr % 3000 == 0)
            {
                toAppend += ".";
            }
            if (m_incr % 12000 == 0)
            {
                toAppend = string.Empty;
                m_incr = 0;
            }
            m_incr++;
            GUILayout.Label(UTextManager.GetText("txt__Loading") + toAppend, MEMenu.GUISkin.GetStyle("helloLabel"));
        }
		return a_rect;
	}
	
	public string getSelectedPhoneName()
	{
		// Returns an empty string for -1 or for an index equal to Count.
		if (m_selected >= 0 && m_selected < m_devices.Count)
		{
			return m_devices[m_selected];
		}
		return string.Empty;
	} 

	public void setSelectedIndex(int selectedIndex)
	{
		m_selected = selectedIndex;
		// Clamping to 0..Count turns -1 into 0, so any call selects the first entry of a non-empty
		// list. On an empty list the result is 0, which the range checks elsewhere treat as no
		// selection.
		m_selected = Mathf.Clamp(m_selected, 0, m_devices.Count);
	} 
	
	public int getSelectedIndex()
	{
		// Reading has a side effect: it clamps m_selected in place, so -1 becomes 0 from then on.
		m_selected = Mathf.Clamp(m_selected, 0, m_devices.Count);
		return m_selected;
	} 
	
	/// <summary>
	/// connectToSelectedDevice
	/// </summary>
	public void connectToSelectedDevice()
	{
		BEDebug.Log("BluetoothFight : m_selected - "+m_selected,true);
		// The state check stops a second attempt while one is pending; the index passed is the
		// position in the displayed list.
		if (m_selected >= 0 && m_selected < m_devices.Count && m_state != BTFIGHT_STATE_t.WAITING_CONNEXION)
		{
            BEDebug.Log("BluetoothFight : SELECT m_selected - " + m_selected + " IN", true);
			m_state = BTFIGHT_STATE_t.WAITING_CONNEXION;
			BluetoothAndroid.Instance.connectToServer(m_selected);
		}
        else
        {
            BEDebug.Log("BluetoothFight : not m_selected - " + m_selected + " "+m_devices.Count, true);
        }
	}
	
	public void challengeOnDeathFight()
	{
        BEDebug.Log("BluetoothFight : challengeOnDeathFight - ",true);
		// A challenge needs an open connection, the peer's chicken and no negotiation in progress.
		// Sending it makes this side the server that generates the fight when acceptFight comes
		// back.
		if (m_friendsChicken != null && m_state == BTFIGHT_STATE_t.CONNECTED 
				&& m_game_state != BTFIGHT_GAMESTATE_t.ACCEPTED && m_game_state != BTFIGHT_GAMESTATE_t.WAITING)
		{
            m_server = true;
            BEDebug.Log("BluetoothFight : challengeOnDeathFight - IN ", true);
            m_game = BTFIGHT_GAME_t.DEATH_FIGHT;
			m_game_state = BTFIGHT_GAMESTATE_t.WAITING;
			// The Loading popup stays until acceptFight or cancelFight removes it.
			MEMenu.AddPopup(UTextManager.GetText("txt__Loading"),
				UTextManager.GetText("txt__Message_Challenge_BT_Send"), MEPopupType.Load);
            BluetoothAndroid.Instance.sendMessage("deathFight");			
		}
	}

	public void challengeOnFriendFight()
	{
        BEDebug.Log("BluetoothFight : challengeOnFriendFight - m_state = " + m_state + " && m_game_state = " + m_game_state, true);
		// Same checks and role as the death-fight challenge, but no Loading popup is shown.
		if (m_friendsChicken != null && m_state == BTFIGHT_STATE_t.CONNECTED
				&& m_game_state != BTFIGHT_GAMESTATE_t.ACCEPTED && m_game_state != BTFIGHT_GAMESTATE_t.WAITING)
		{
            m_server = true;
            BEDebug.Log("BluetoothFight : challengeOnFriendFight - IN ", true);            
			m_game = BTFIGHT_GAME_t.FRIEND_FIGHT;
			m_game_state = BTFIGHT_GAMESTATE_t.WAITING;
            BluetoothAndroid.Instance.sendMessage("friendFight");	
		}
	}
	
	public void acceptChallenge()
	{
        BEDebug.Log("BluetoothFight : acceptChallenge - ",true);
		// Only the side that received a challenge can accept. After sending acceptFight it waits
		// for sendFight, since the challenger generates the fight.
		if (m_friendsChicken != null && m_state == BTFIGHT_STATE_t.CONNECTED && m_server == false
				&& m_game_state == BTFIGHT_GAMESTATE_t.WAITING)
		{
            BEDebug.Log("BluetoothFight : acceptChallenge - IN ", true);
            m_game_state = BTFIGHT_GAMESTATE_t.ACCEPTED;
            BluetoothAndroid.Instance.sendMessage("acceptFight");
		}
	}
	
	public void refuseChallenge()
	{
        BEDebug.Log("BluetoothFight : refuseChallenge - ",true);
		// The challenger clears its pending challenge when it handles the cancelFight sent here.
		if (m_friendsChicken != null && m_state == BTFIGHT_STATE_t.CONNECTED && m_server == false
				&& m_game_state == BTFIGHT_GAMESTATE_t.WAITING)
		{
            BEDebug.Log("BluetoothFight : refuseChallenge - IN ", true);
            m_game_state = BTFIGHT_GAMESTATE_t.REFUSED;
			MEMenu.RemovePopup(UTextManager.GetText("txt__Loading"), true);
            BluetoothAndroid.Instance.sendMessage("cancelFight");
		}
	}

    public void cancelAndDisconnect()
    {
        BEDebug.Log("BluetoothFight : refuseChallenge - ", true);
        // Acts only on an open connection; this method leaves m_state unchanged.
        if (m_state == BTFIGHT_STATE_t.CONNECTED)
        {
            BEDebug.Log("BluetoothFight : refuseChallenge - IN ", true);
            m_game_state = BTFIGHT_GAMESTATE_t.REFUSED;
            BluetoothAndroid.Instance.disconnect();
        }
    }

	public bool isOnGameMod(BTFIGHT_GAME_t a_state)
	{
		// Lets menus query the game choice and negotiation stage without exposing the fields.
		return (m_game == a_state);
	}
	
	public bool isOnGameStateMod(BTFIGHT_GAMESTATE_t a_state)
	{
		return (m_game_state == a_state);
	}
}
