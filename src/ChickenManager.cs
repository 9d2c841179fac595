using System.Collections.Generic;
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

	public static void AddLowMoney(int a_amount, bool a_save = true)
	{
		Instance.m_feathers += a_amount;
		if (a_save)
			Instance.UpdateChickenProfile();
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
}
