/*
 * Pairs a Chicken with its leaderboard position and win count.
 */
using UnityEngine;


class LeaderBoardInfos
{
	public Chicken m_chicken;
	public int pos;
	public int nb_Wins;

	public LeaderBoardInfos(Chicken a_chicken)
	{
		m_chicken = a_chicken;
	}
}
