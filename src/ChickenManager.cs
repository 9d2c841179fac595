using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;
using UnityEngine;

/// <summary>
/// The player's chickens and money (feathers, the low money, and eggs), and the chosen opponent.
/// </summary>
public class ChickenManager : MonoBehaviour
{
	public static ChickenManager Instance;

	public List<Chicken> m_chickens = new List<Chicken>();
	/// <summary>
	/// The player's current chicken.
	/// </summary>
	public Chicken m_ChickenPlayer;
	public int m_feathers;
	public int m_eggs;
	public int m_xpFactor = 1;
	public int m_featherFactor = 1;
	public int m_nbSlots = 2;

	private const int EVALUATION_PER_LEVEL = 40;
	private const int FIGHT_FATIGUE = 20;

	/// <summary>
	/// The tournament the player is in (null when none), its chickens by id, the player's chicken
	/// in it and its announcement (shown once).
	/// </summary>
	public METournamentManager m_tournament;
	private Dictionary<int, Chicken> m_tournamentChickens = new Dictionary<int, Chicken>();
	private int m_tournamentChickenId = -1;
	private string m_tournamentMessage;

	/// <summary>
	/// The accessories the player owns and does not wear.
	/// </summary>
	public List<ChickenAccessory> m_inventory = new List<ChickenAccessory>();

	public Chicken CurrentChicken
	{
		get { return m_ChickenPlayer; }
	}

	public Chicken Opponent { get; set; }

	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// The player's chickens from the server's &lt;root&gt; of chickens; the first one is current.
	/// </summary>
	public void SetChickens(string a_xml)
	{
		m_chickens.Clear();
		foreach (XmlNode node in MEData.LoadXML(a_xml, true).GetElementsByTagName("chicken"))
		{
			Chicken chicken = new Chicken(true);
			chicken.SetFromXmlNode(node);
			m_chickens.Add(chicken);
		}
		m_ChickenPlayer = m_chickens.Count > 0 ? m_chickens[0] : null;
	}

	public void LoadInventory()
	{
		HttpRequests.getInventory((string a_xml) =>
		{
			m_inventory.Clear();
			foreach (XmlNode node in MEData.LoadXML(a_xml).DocumentElement.ChildNodes)
			{
				m_inventory.Add(new ChickenAccessory(node));
			}
		}, (string a_error) => BEDebug.LogWarning("[ChickenManager] no inventory: " + a_error));
	}

	public void RemoveOneAccessory(int a_accessoryId)
	{
		m_inventory.RemoveAt(m_inventory.FindIndex(a => a.m_id == a_accessoryId));
	}

	public static void AddLowMoney(int a_amount, bool a_save = true)
	{
		Instance.m_feathers += a_amount;
		if (a_save)
		{
			Instance.UpdateChickenProfile();
		}
	}

	/// <summary>
	/// Saves the current chicken and the money on the server.
	/// </summary>
	public void UpdateChickenProfile()
	{
		StringBuilder xml = new StringBuilder();
		using (XmlWriter writer = XmlWriter.Create(xml, new XmlWriterSettings { OmitXmlDeclaration = true }))
			CurrentChicken.generateXML(writer, -1);
		HttpRequests.saveProfile(m_feathers, m_eggs, xml.ToString(), (string a_reply) => BEDebug.Log("[ChickenManager] profile saved"), (string a_error) => BEDebug.LogWarning("[ChickenManager] profile not saved: " + a_error));
	}

	public bool CanPayTraining(bool a_mind)
	{
		CurrentChicken.SetNotes();
		return m_feathers >= (a_mind ? CurrentChicken.m_priceTrainIntelligence : CurrentChicken.m_priceTrainPhysics);
	}

	/// <summary>
	/// Raises the current chicken to the level its evaluation reached, and saves it.
	/// </summary>
	public void CheckLvlUp()
	{
		int level = 1 + CurrentChicken.m_stats[ChickenStat.evaluation] / EVALUATION_PER_LEVEL;
		if (level > CurrentChicken.m_stats[ChickenStat.level])
		{
			CurrentChicken.m_stats[ChickenStat.level] = level;
			UpdateChickenProfile();
		}
	}

	public void LoadTournament()
	{
		HttpRequests.getTournament(SetTournament, (string a_error) => BEDebug.LogWarning("[ChickenManager] no tournament: " + a_error));
	}

	/// <summary>
	/// Builds the bracket of the server's tournament: its chickens in bracket order, the round
	/// dates, the matches played, and the round the player watches.
	/// </summary>
	public void SetTournament(string a_xml)
	{
		m_tournament = null;
		if (a_xml == "none")
		{
			return;
		}
		XmlElement root = MEData.LoadXML(a_xml).DocumentElement;
		METournamentManager tournament = new METournamentManager();
		tournament.LockNbParticipants(int.Parse(root.GetAttribute("size")));
		tournament.SetTournamentMatches(int.Parse(root.GetAttribute("id")));
		m_tournamentChickens.Clear();
		List<int> ids = new List<int>();
		foreach (XmlElement node in root.SelectNodes("chicken"))
		{
			Chicken chicken = new Chicken(false);
			chicken.SetFromXmlNode(node);
			int id = chicken.m_stats[ChickenStat.id];
			m_tournamentChickens[id] = chicken;
			ids.Add(id);
			if (node.GetAttribute("owner") == MEProfile.UserID)
			{
				m_tournamentChickenId = id;
			}
		}
		for (int i = 0; i + 1 < ids.Count; i += 2)
		{
			tournament.LockMatch(ids[i], ids[i + 1]);
		}
		foreach (XmlElement round in root.SelectNodes("round"))
		{
			tournament.SetRoundsDate(int.Parse(round.GetAttribute("number")), ReadDate(round.GetAttribute("date")));
		}
		int matchId = 0;
		foreach (XmlElement match in root.SelectNodes("match"))
		{
			tournament.EndMatch(int.Parse(match.GetAttribute("winner")), ++matchId);
		}
		tournament.SetLastRoundToWatch(ReadDate(root.GetAttribute("lastRound")).ToLocalTime(), m_tournamentChickenId);
		m_tournamentMessage = root.GetAttribute("message");
		m_tournament = tournament;
	}

	private static DateTime ReadDate(string a_date)
	{
		return DateTime.Parse(a_date, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
	}

	/// <summary>
	/// The first or second fighter of a match (round and position from 1), null when unknown yet.
	/// </summary>
	public Chicken getTournamentChallenger(int a_round, int a_pos, bool a_first)
	{
		TournamentMatch match = m_tournament != null ? m_tournament.GetMatchInfos(a_round, a_pos) : null;
		int id = match == null ? -1 : a_first ? match.m_firstP_id : match.m_secondP_id;
		return id != -1 ? m_tournamentChickens[id] : null;
	}

	/// <summary>
	/// The tournament's announcement, until the player has left the tournament page once.
	/// </summary>
	public string getTournamentInfos()
	{
		return m_tournament != null ? m_tournamentMessage : null;
	}

	public bool IsPlayerOutOfTournament()
	{
		return m_tournament != null && m_tournament.PlayerIsOut;
	}

	public void QuitTournament()
	{
		m_tournament = null;
		HttpRequests.quitTournament((string a_reply) => BEDebug.Log("[ChickenManager] left the tournament"), (string a_error) => BEDebug.LogWarning("[ChickenManager] " + a_error));
	}

	public void QuitTournamentPage()
	{
		m_tournamentMessage = null;
	}

	public bool CanWatchLastTournamentMatch()
	{
		return m_tournament != null && m_tournament.m_lastRound > 0;
	}

	/// <summary>
	/// Replays the player's last tournament match.
	/// </summary>
	public void SeeLastMatch()
	{
		HttpRequests.getLastTournamentFight((string a_fight) => ChickenFight.Instance.StartFight(MEData.LoadXML(a_fight), true), (string a_error) => BEDebug.LogWarning("[ChickenManager] " + a_error));
	}

	/// <summary>
	/// A fight tires the current chicken; a_save saves it (the server has counted the friends' fights).
	/// </summary>
	public void ParticipateFight(bool a_save)
	{
		CurrentChicken.m_stats[ChickenStat.fatigue] = Math.Min(100, CurrentChicken.m_stats[ChickenStat.fatigue] + FIGHT_FATIGUE);
		if (a_save)
		{
			UpdateChickenProfile();
		}
	}
}
