using UnityEngine;
using System.Xml;
using System.Collections.Generic;


[System.Serializable]
public class LinkSoundAttack
{
	[SerializeField] public List<AudioClip> 	m_hitSoundsList;	
	[SerializeField] public AudioClip 			m_dodgeSound;	 
	[SerializeField] public List<AudioClip> 	m_groanSounds;	

	public void playHitSound(typeWeapon a_typeWeapon, Defense a_defense)
	{
		if (a_defense == Defense.Dodge)
		{
			MESound.PlayOneShot(m_dodgeSound, 1.0f);
		}
		else
		{
			// The weapon enum value is used directly as the list index, so m_hitSoundsList must
			// hold one clip per typeWeapon in enum order.
			MESound.PlayOneShot(m_hitSoundsList[(int)a_typeWeapon], 1.0f);
			// if the player is blocking he won't groan
			if (a_defense != Defense.Block)
				MESound.PlayOneShot(m_groanSounds[UnityEngine.Random.Range(0, m_groanSounds.Count)], 0.2f);
		}
	}
}

public class ChickenAction
{
	public List<Defense>			m_defense 		= new List<Defense>();
	public List<int> 				m_hits 			= new List<int>();
	public int 						m_id_fighter;
	public int 						nbAttack;
	public FightBenefits			m_benefits;
	/// <summary>
	/// -1 means no weapon is set.
	/// </summary>
	public int 						m_weapon 		= -1;
	public bool 					start;
	public bool 					end;
	public bool 					m_win;
	public List<int> 				m_opponentHP 	= new List<int>();
	public List<string> 			m_abilities 	= new List<string>();
	public Dictionary<int,List<string>> m_abilitiesOpponent = new Dictionary<int,List<string>>();
}

/// <summary>
/// A chicken: its stats, the buffs a fight works on, and what it wears. Read from and written to a
/// &lt;chicken name="" id="" level="" HP="" ...&gt; element (one attribute per ChickenStat) holding
/// the worn &lt;accessory&gt; elements.
/// </summary>
public class Chicken
{
	public bool m_isMine;
	public string m_name = string.Empty;
	public Dictionary<ChickenStat, int> m_stats = new Dictionary<ChickenStat, int>();
	public Dictionary<ChickenStat, int> m_buffs = new Dictionary<ChickenStat, int>();
	public List<ChickenAccessory> m_wornAccessories = new List<ChickenAccessory>();

	public Chicken(bool a_isMine)
	{
		m_isMine = a_isMine;
		foreach (ChickenStat stat in System.Enum.GetValues(typeof(ChickenStat)))
			m_stats[stat] = 0;
		ResetBuffs();
	}

	public ChickenAccessory actualWeapon
	{
		get { return m_wornAccessories.Find(a => a.m_type == typeAccessory.WEAPON); }
	}

	/// <summary>
	/// The buffs start each fight equal to the stats.
	/// </summary>
	public void ResetBuffs()
	{
		m_buffs = new Dictionary<ChickenStat, int>(m_stats);
	}

	public void SetFromXmlNode(XmlNode a_node)
	{
		m_name = a_node.Attributes["name"] != null ? a_node.Attributes["name"].Value : string.Empty;
		foreach (ChickenStat stat in System.Enum.GetValues(typeof(ChickenStat)))
		{
			XmlAttribute attr = a_node.Attributes[stat.ToString()];
			if (attr != null)
				m_stats[stat] = int.Parse(attr.Value);
		}
		m_wornAccessories.Clear();
		foreach (XmlNode node in a_node.SelectNodes("accessory"))
			m_wornAccessories.Add(new ChickenAccessory(node));
		ResetBuffs();
	}

	/// <summary>
	/// Writes this chicken as one &lt;chicken&gt; element; a_ownerUid is written as "owner" unless -1.
	/// </summary>
	public void generateXML(XmlWriter a_writer, int a_ownerUid)
	{
		a_writer.WriteStartElement("chicken");
		a_writer.WriteAttributeString("name", m_name);
		if (a_ownerUid != -1)
			a_writer.WriteAttributeString("owner", a_ownerUid.ToString());
		foreach (KeyValuePair<ChickenStat, int> stat in m_stats)
			a_writer.WriteAttributeString(stat.Key.ToString(), stat.Value.ToString());
		foreach (ChickenAccessory accessory in m_wornAccessories)
			accessory.generateXML(a_writer);
		a_writer.WriteEndElement();
	}

	public override string ToString()
	{
		return "Chicken " + m_name + " (" + m_stats[ChickenStat.id] + ", level " + m_stats[ChickenStat.level] + ")";
	}
}
