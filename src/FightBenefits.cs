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

	/// <summary>
	/// What a generated fight brings, won or lost against a chicken of level a_opponentLevel.
	/// </summary>
	public FightBenefits(bool a_won, int a_opponentLevel)
	{
		m_xp = a_won ? 20 + 5 * a_opponentLevel : 5 + a_opponentLevel;
		m_feathers = a_won ? 50 + 10 * a_opponentLevel : 10;
	}
}
