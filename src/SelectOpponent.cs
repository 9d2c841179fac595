using System;
using System.Collections.Generic;

/// <summary>
/// Picks the current chicken's opponent: three computer opponents made around the player's chicken
/// (or a list handed in, e.g. a friend's chickens), the current one, and the kind of fight.
/// </summary>
public class SelectOpponent
{
	private const int NB_BOTS = 3;
	private static string[] BOT_NAMES = { "Brutus", "Caramel", "Plumette", "Tornade", "Cocorico", "Bagarreur" };

	private static SelectOpponent m_instance;

	public List<Chicken> m_chickenBots = new List<Chicken>();
	public int m_currentOpponent;
	public FightType m_currentFightType = FightType.ONE_FIGHT;
	private Action m_onNewOpponents;
	private Random m_random = new Random();

	public static SelectOpponent Instance
	{
		get
		{
			if (m_instance == null)
			{
				m_instance = new SelectOpponent();
			}
			return m_instance;
		}
	}

	/// <summary>
	/// The same value as m_currentFightType.
	/// </summary>
	public FightType _currentFightType
	{
		get { return m_currentFightType; }
	}

	public bool IsFightOfType(FightType a_type)
	{
		return m_currentFightType == a_type;
	}

	/// <summary>
	/// Called whenever the opponents or the current one change.
	/// </summary>
	public void setCallBackNewOpponents(Action a_onNewOpponents)
	{
		m_onNewOpponents = a_onNewOpponents;
	}

	/// <summary>
	/// Three new computer opponents, one level under, at and over the player's chicken, for the
	/// menu that asks.
	/// </summary>
	public void ResetOpponents(GUIConstants.MenuType a_menu)
	{
		BEDebug.Log("[SelectOpponent] new opponents for " + a_menu);
		Chicken mine = ChickenManager.Instance.CurrentChicken;
		List<Chicken> bots = new List<Chicken>();
		for (int i = 0; i < NB_BOTS; i++)
		{
			Chicken bot = new Chicken(false);
			bot.m_name = BOT_NAMES[m_random.Next(BOT_NAMES.Length)];
			bot.CATEGORY = mine.CATEGORY;
			foreach (ChickenStat stat in SousMenuCompetence.STATS)
			{
				bot.m_stats[stat] = Math.Max(1, mine.m_stats[stat] * (85 + 10 * i + m_random.Next(11)) / 100);
			}
			bot.m_stats[ChickenStat.id] = -1 - i;
			bot.m_stats[ChickenStat.level] = Math.Max(1, mine.m_stats[ChickenStat.level] - 1 + i);
			bot.m_stats[ChickenStat.fatigue] = 0;
			bot.SkinColor = new UnityEngine.Color((float)m_random.NextDouble(), (float)m_random.NextDouble(), (float)m_random.NextDouble());
			bot.ResetBuffs();
			bots.Add(bot);
		}
		SetOpponentList(bots);
	}

	public void SetOpponentList(List<Chicken> a_opponents)
	{
		m_chickenBots = a_opponents;
		setCurrentOpponent(0);
	}

	public void setCurrentOpponent(int a_index)
	{
		m_currentOpponent = a_index;
		ChickenManager.Instance.Opponent = a_index < m_chickenBots.Count ? m_chickenBots[a_index] : null;
		if (m_onNewOpponents != null)
		{
			m_onNewOpponents();
		}
	}

	/// <summary>
	/// Back to solo fights against new computer opponents.
	/// </summary>
	public void Reinit()
	{
		m_currentFightType = FightType.ONE_FIGHT;
		ResetOpponents(GUIConstants.MenuType.Main);
	}
}
