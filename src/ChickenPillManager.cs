using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// The dopings sold to the current chicken, read from Resources/data/dopings.xml: seeds (on the
/// moral stat) and pills (on the others); one of each kind is shown at a time.
/// </summary>
public class ChickenPillManager
{
	private static ChickenPillManager m_instance;

	public static bool m_seedDisplayed;
	public static ChickenStat currentStatPill;
	public static ChickenStat currentStatSeed;

	private List<Doping> m_dopings = new List<Doping>();
	private Dictionary<DopeType, Doping> m_actual = new Dictionary<DopeType, Doping>();

	public static ChickenPillManager Instance
	{
		get
		{
			if (m_instance == null)
			{
				m_instance = new ChickenPillManager();
			}
			return m_instance;
		}
	}

	private ChickenPillManager()
	{
		TextAsset data = Resources.Load("data/dopings") as TextAsset;
		foreach (XmlNode node in MEData.LoadXML(data.text).DocumentElement.ChildNodes)
		{
			m_dopings.Add(new Doping(node));
		}
	}

	private List<Doping> OfType(DopeType a_type)
	{
		return m_dopings.FindAll(d => d.m_category == (int)a_type);
	}

	private void SetActual(DopeType a_type, Doping a_doping)
	{
		m_actual[a_type] = a_doping;
		if (a_type == DopeType.PILLS)
		{
			currentStatPill = a_doping.m_link;
		}
		else
		{
			currentStatSeed = a_doping.m_link;
		}
	}

	/// <summary>
	/// Shows the first doping of that type on that stat (or the first of that type).
	/// </summary>
	public void DisplayDopingOfType(ChickenStat a_stat, DopeType a_type)
	{
		List<Doping> dopings = OfType(a_type);
		SetActual(a_type, dopings.Find(d => d.m_link == a_stat) ?? dopings[0]);
	}

	public void PreviousOrNextPill(DopeType a_type, bool a_next)
	{
		List<Doping> dopings = OfType(a_type);
		int index = dopings.IndexOf(m_actual[a_type]) + (a_next ? 1 : -1);
		SetActual(a_type, dopings[(index + dopings.Count) % dopings.Count]);
	}

	/// <summary>
	/// A high-priced doping costs eggs, the others feathers.
	/// </summary>
	public bool IsHighPriced(DopeType a_type)
	{
		return m_actual[a_type].m_highPrice > 0;
	}

	public int GetActualDopingPrice(DopeType a_type)
	{
		return IsHighPriced(a_type) ? m_actual[a_type].m_highPrice : m_actual[a_type].m_price;
	}

	public bool canPayDoping(DopeType a_type)
	{
		ChickenManager manager = ChickenManager.Instance;
		return (IsHighPriced(a_type) ? manager.m_eggs : manager.m_feathers) >= GetActualDopingPrice(a_type);
	}

	/// <summary>
	/// Pays the doping, applies its boosts to the current chicken and saves it; returns the boosts.
	/// </summary>
	public Dictionary<ChickenStat, int> BuyDoping(DopeType a_type)
	{
		ChickenManager manager = ChickenManager.Instance;
		if (IsHighPriced(a_type))
		{
			manager.m_eggs -= GetActualDopingPrice(a_type);
		}
		else
		{
			manager.m_feathers -= GetActualDopingPrice(a_type);
		}
		foreach (KeyValuePair<ChickenStat, int> boost in m_actual[a_type].m_boosts)
		{
			manager.CurrentChicken.m_stats[boost.Key] += boost.Value;
		}
		manager.UpdateChickenProfile();
		return m_actual[a_type].m_boosts;
	}

	/// <summary>
	/// The doping's text key, without its "txt_" prefix.
	/// </summary>
	public string GetActualDopingDescription(DopeType a_type)
	{
		return m_actual[a_type].m_name;
	}

	public int GetActualDopingFrame(DopeType a_type)
	{
		return m_actual[a_type].m_frame;
	}

	public int GetActualDopingID(DopeType a_type)
	{
		return m_actual[a_type].m_id;
	}
}
