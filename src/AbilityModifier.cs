using System;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// One stat change of an ability trigger, read from a child element of the trigger:
/// &lt;modifier stat="strength" value="5"/&gt;. Modify applies it to a chicken's buffs, Continue keeps
/// it in force, Unmodify reverts what was applied.
/// </summary>
public class AbilityModifier
{
	public ChickenStat m_stat;
	public int m_value;

	// what this modifier has added to each chicken's buffs and not reverted yet
	private Dictionary<Chicken, int> m_applied = new Dictionary<Chicken, int>();

	public AbilityModifier(XmlNode a_node)
	{
		m_stat = (ChickenStat)Enum.Parse(typeof(ChickenStat), a_node.Attributes["stat"].Value);
		m_value = int.Parse(a_node.Attributes["value"].Value);
	}

	/// <summary>
	/// Applies the change to a_chicken (and a_other when given); an accessory's change does not stack.
	/// </summary>
	public void Modify(bool a_isAccessory, Chicken a_chicken, Chicken a_other)
	{
		foreach (Chicken c in Targets(a_chicken, a_other))
		{
			if (!a_isAccessory || Applied(c) == 0)
			{
				Apply(c);
			}
		}
	}

	/// <summary>
	/// Keeps the change in force: applies it where it is not applied.
	/// </summary>
	public void Continue(bool a_isAccessory, Chicken a_chicken, Chicken a_other)
	{
		foreach (Chicken c in Targets(a_chicken, a_other))
		{
			if (Applied(c) == 0)
			{
				Apply(c);
			}
		}
	}

	public void Unmodify(Chicken a_chicken, Chicken a_other)
	{
		foreach (Chicken c in Targets(a_chicken, a_other))
		{
			c.m_buffs[m_stat] -= Applied(c);
			m_applied.Remove(c);
		}
	}

	private void Apply(Chicken a_chicken)
	{
		a_chicken.m_buffs[m_stat] += m_value;
		m_applied[a_chicken] = Applied(a_chicken) + m_value;
	}

	private int Applied(Chicken a_chicken)
	{
		int applied;
		return m_applied.TryGetValue(a_chicken, out applied) ? applied : 0;
	}

	private static IEnumerable<Chicken> Targets(Chicken a_chicken, Chicken a_other)
	{
		yield return a_chicken;
		if (a_other != null)
		{
			yield return a_other;
		}
	}

	public override string ToString()
	{
		return " [" + m_stat + (m_value >= 0 ? " +" : " ") + m_value + "]";
	}
}
