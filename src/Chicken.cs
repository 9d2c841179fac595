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
	public string m_name = string.Empty;
	public Dictionary<ChickenStat, int> m_stats = new Dictionary<ChickenStat, int>();
	public Dictionary<ChickenStat, int> m_buffs = new Dictionary<ChickenStat, int>();
	public List<ChickenAccessory> m_wornAccessories = new List<ChickenAccessory>();
	public ChickenDefines.CATEGORY CATEGORY;
	public Color SkinColor = Color.white;
	public Color CombColor = Color.red;
	public Color BeakColor = Color.white;
	public Color PawsColor = Color.white;
	public Color EyesColor = Color.black;
	public const int EVOLUTION_LEVEL = 10;
	public int m_priceTrainIntelligence;
	public int m_priceTrainPhysics;
	// the ids of the chicken's abilities (Resources/data/abilities.xml)
	public List<int> m_abilityIds = new List<int>();
	// the screens the chicken has already seen
	public List<NewMenu> m_seenMenus = new List<NewMenu>();
	// the frames of the chicken's body parts
	public int m_typeBeak;
	public int m_typePaws;
	public int m_typeComb;

	/// <summary>
	/// The screens a chicken sees a first time.
	/// </summary>
	public enum NewMenu
	{
		PILLS,
		SEEDS
	}

	public Chicken(bool a_isMine)
	{
		foreach (ChickenStat stat in System.Enum.GetValues(typeof(ChickenStat)))
		{
			m_stats[stat] = 0;
		}
		ResetBuffs();
	}

	public int ID
	{
		get { return m_stats[ChickenStat.id]; }
	}

	public ChickenAccessory actualWeapon
	{
		get { return m_wornAccessories.Find(a => a.m_type == typeAccessory.WEAPON); }
	}

	/// <summary>
	/// The id of the worn accessory of that type, -1 for none.
	/// </summary>
	public int GetActualAccessory(typeAccessory a_type)
	{
		ChickenAccessory worn = m_wornAccessories.Find(a => a.m_type == a_type);
		return worn != null ? worn.m_id : -1;
	}

	/// <summary>
	/// The two trainings' prices in feathers, from the level.
	/// </summary>
	public void SetNotes()
	{
		m_priceTrainIntelligence = 50 + 25 * m_stats[ChickenStat.level];
		m_priceTrainPhysics = 40 + 20 * m_stats[ChickenStat.level];
	}

	/// <summary>
	/// Marks that screen as seen; true the first time (the chicken then needs saving).
	/// </summary>
	public bool SetNewMenu(NewMenu a_menu)
	{
		if (m_seenMenus.Contains(a_menu))
		{
			return false;
		}
		m_seenMenus.Add(a_menu);
		return true;
	}

	/// <summary>
	/// False for a chick that has reached the evolution level but not evolved yet.
	/// </summary>
	public bool HasAlreadyEvolved(ChickenDefines.CATEGORY a_category)
	{
		return a_category != ChickenDefines.CATEGORY.CHICK || m_stats[ChickenStat.level] < EVOLUTION_LEVEL;
	}

	public static string GetLevelTxt(Chicken a_chicken)
	{
		return a_chicken == null ? string.Empty : UTextManager.GetText("txt__Level") + " " + a_chicken.m_stats[ChickenStat.level];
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
			m_stats[stat] = ReadInt(a_node, stat.ToString(), m_stats[stat]);
		}
		CATEGORY = (ChickenDefines.CATEGORY)ReadInt(a_node, "category", (int)CATEGORY);
		m_typeBeak = ReadInt(a_node, "beak", m_typeBeak);
		m_typePaws = ReadInt(a_node, "paws", m_typePaws);
		m_typeComb = ReadInt(a_node, "comb", m_typeComb);
		SkinColor = ReadColor(a_node, "skinColor", SkinColor);
		CombColor = ReadColor(a_node, "combColor", CombColor);
		BeakColor = ReadColor(a_node, "beakColor", BeakColor);
		PawsColor = ReadColor(a_node, "pawsColor", PawsColor);
		EyesColor = ReadColor(a_node, "eyesColor", EyesColor);
		if (a_node.Attributes["abilities"] != null)
		{
			m_abilityIds = Utils.ReadList(a_node.Attributes["abilities"].Value).ConvertAll(int.Parse);
		}
		if (a_node.Attributes["seen"] != null)
		{
			m_seenMenus = Utils.ReadList(a_node.Attributes["seen"].Value).ConvertAll(m => (NewMenu)System.Enum.Parse(typeof(NewMenu), m));
		}
		m_wornAccessories.Clear();
		foreach (XmlNode node in a_node.SelectNodes("accessory"))
		{
			m_wornAccessories.Add(new ChickenAccessory(node));
		}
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
		{
			a_writer.WriteAttributeString("owner", a_ownerUid.ToString());
		}
		foreach (KeyValuePair<ChickenStat, int> stat in m_stats)
		{
			a_writer.WriteAttributeString(stat.Key.ToString(), stat.Value.ToString());
		}
		a_writer.WriteAttributeString("category", ((int)CATEGORY).ToString());
		a_writer.WriteAttributeString("beak", m_typeBeak.ToString());
		a_writer.WriteAttributeString("paws", m_typePaws.ToString());
		a_writer.WriteAttributeString("comb", m_typeComb.ToString());
		a_writer.WriteAttributeString("skinColor", ColorText(SkinColor));
		a_writer.WriteAttributeString("combColor", ColorText(CombColor));
		a_writer.WriteAttributeString("beakColor", ColorText(BeakColor));
		a_writer.WriteAttributeString("pawsColor", ColorText(PawsColor));
		a_writer.WriteAttributeString("eyesColor", ColorText(EyesColor));
		a_writer.WriteAttributeString("seen", string.Join(",", m_seenMenus));
		a_writer.WriteAttributeString("abilities", string.Join(",", m_abilityIds));
		foreach (ChickenAccessory accessory in m_wornAccessories)
		{
			accessory.generateXML(a_writer);
		}
		a_writer.WriteEndElement();
	}

	private static int ReadInt(XmlNode a_node, string a_name, int a_default)
	{
		XmlAttribute attr = a_node.Attributes[a_name];
		return attr != null ? int.Parse(attr.Value) : a_default;
	}

	// a colour is written "#RRGGBB"
	private static Color ReadColor(XmlNode a_node, string a_name, Color a_default)
	{
		XmlAttribute attr = a_node.Attributes[a_name];
		if (attr == null)
		{
			return a_default;
		}
		int rgb = System.Convert.ToInt32(attr.Value.TrimStart('#'), 16);
		return new Color((rgb >> 16 & 255) / 255f, (rgb >> 8 & 255) / 255f, (rgb & 255) / 255f);
	}

	private static string ColorText(Color a_color)
	{
		return "#" + ((int)System.Math.Round(a_color.r * 255)).ToString("X2") + ((int)System.Math.Round(a_color.g * 255)).ToString("X2") + ((int)System.Math.Round(a_color.b * 255)).ToString("X2");
	}

	public override string ToString()
	{
		return "Chicken " + m_name + " (" + m_stats[ChickenStat.id] + ", level " + m_stats[ChickenStat.level] + ")";
	}
}
