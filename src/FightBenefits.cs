using System.Xml;

/// <summary>
/// What a fight brings to the player's chicken: experience (its evaluation) and feathers and eggs.
/// </summary>
public class FightBenefits
{
	public int m_xp;
	public int m_feathers;
	public int m_eggs;

	public FightBenefits(XmlElement a_node)
	{
		m_xp = int.Parse(a_node.GetAttribute("xp"));
		m_feathers = int.Parse(a_node.GetAttribute("feathers"));
		m_eggs = int.Parse(a_node.GetAttribute("eggs"));
	}
}
