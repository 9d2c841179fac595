/*
 * Writes one chicken's name, level and stats into a panel's text clips; the constructor,
 * SetClipRoot and SetChicken each rerun Refresh. A null chicken blanks the stats and name, and the
 * name is written only when m_showName is set.
 */
using BulkyPix.Unity;

/// <summary>
/// The skills panel of a chicken: its name, level and stats in the panel's text clips
/// (mc_txt_nom, mc_txt_niveau, mc_txt_&lt;stat&gt;); a gain is shown beside its stat.
/// </summary>
public class SousMenuCompetence
{
	/// <summary>
	/// SelectOpponent.ResetOpponents also scales every bot stat over this array, so a stat added
	/// here changes the bots too.
	/// </summary>
	public static ChickenStat[] STATS = { ChickenStat.HP, ChickenStat.strength, ChickenStat.stamina, ChickenStat.speed, ChickenStat.intelligence, ChickenStat.moral, ChickenStat.fatigue };

	private UMovieClip m_root;
	private Chicken m_chicken;
	private bool m_showName;

	public SousMenuCompetence(UMovieClip a_root, Chicken a_chicken, bool a_showName)
	{
		m_root = a_root;
		m_chicken = a_chicken;
		m_showName = a_showName;
		Refresh();
	}

	public bool Visible
	{
		set
		{
			if (m_root != null)
			{
				m_root.Visible = value;
			}
		}
	}

	public void SetClipRoot(UMovieClip a_root)
	{
		m_root = a_root;
		Refresh();
	}

	public void SetChicken(Chicken a_chicken)
	{
		m_chicken = a_chicken;
		Refresh();
	}

	public void Refresh()
	{
		RefreshName();
		Utils.SetClipText(m_root, "mc_txt_niveau", Chicken.GetLevelTxt(m_chicken));
		foreach (ChickenStat stat in STATS)
		{
			// A tag is built from the enum name: ChickenStat.speed is written to mc_txt_speed.
			Utils.SetClipText(m_root, "mc_txt_" + stat, m_chicken == null ? string.Empty : m_chicken.m_stats[stat].ToString());
		}
	}

	public void RefreshName()
	{
		if (m_showName)
		{
			Utils.SetClipText(m_root, "mc_txt_nom", m_chicken == null ? string.Empty : m_chicken.m_name);
		}
	}

	public void ShowGain(ChickenStat a_stat, int a_gain)
	{
		if (m_chicken != null)
		{
			// Stat 12 with gain 3 reads "12 (+3)" until the next Refresh.
			Utils.SetClipText(m_root, "mc_txt_" + a_stat, m_chicken.m_stats[a_stat] + " (+" + a_gain + ")");
		}
	}
}
