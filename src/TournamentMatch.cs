/*
 * One match of a knock-out bracket, linked as a binary tree: m_next leads to the following round
 * and m_previous1/m_previous2 to the two matches feeding it. The tree is grown from the final by
 * AddRound, filled with players by AutoLockMatch and resolved by EndMatch, all recursing from the
 * root; winners move up through AddChallenger.
 */
using System.Collections.Generic;
using UnityEngine;


public class TournamentMatch{

	public int m_firstP_id = -1;
	public int m_secondP_id = -1;
	public int m_winner = -1;
	public int m_id = -1;
	public TournamentMatch m_previous1;
	public TournamentMatch m_previous2;
	public TournamentMatch m_next;
    public bool locked = false;
    public bool m_subscriptionComplete = false;
	
	public TournamentMatch(TournamentMatch a_next = null)
	{
		m_next = a_next;
	}

    public bool LockMatch(int a_firstId, int a_secondID)
    {
        if(!locked)
        {
            m_firstP_id = a_firstId;
            m_secondP_id = a_secondID;
            locked = true;
            m_subscriptionComplete = true;
            return true;
        }
        return false;
    }

	public void NextMatch(TournamentMatch a_previous1, TournamentMatch a_previous2)
	{
		m_firstP_id = a_previous1.m_winner;
		m_secondP_id = a_previous2.m_winner;
		m_previous1 = a_previous1;
		m_previous2 = a_previous2;
	}

    /// <summary>
    /// Splits every current leaf into two new matches pointing back to it and returns all new
    /// leaves left to right, so sibling matches sit next to each other.
    /// </summary>
    public List<TournamentMatch> AddRound(List<TournamentMatch> a_result = null)
    {
        if (a_result == null)
            a_result = new List<TournamentMatch>();
        if (m_previous1 != null)
        {
            a_result.AddRange(m_previous1.AddRound());
            a_result.AddRange(m_previous2.AddRound());

        }
        else
        {
            a_result.Add(new TournamentMatch(this));
            m_previous1 = a_result[a_result.Count - 1];
            a_result.Add(new TournamentMatch(this));
            m_previous2 = a_result[a_result.Count - 1];
        }
        return a_result;
    }

    /// <summary>
    /// Fills the leftmost unlocked leaf; a node becomes complete once both children are, after
    /// which calls on it return false, so a full bracket rejects further pairs.
    /// </summary>
    public bool AutoLockMatch(int a_challenger_id1, int a_challenger_id2, bool a_result = false)
    {
        if(m_previous1 != null)
        {
            if(!m_subscriptionComplete)
            {
                a_result = m_previous1.AutoLockMatch(a_challenger_id1, a_challenger_id2);
                if (!a_result)
                {
                    a_result = m_previous2.AutoLockMatch(a_challenger_id1, a_challenger_id2);
                }
            }
            else
            {
                a_result = false;
            }
            if (m_previous1.m_subscriptionComplete && m_previous2.m_subscriptionComplete)
                m_subscriptionComplete = true;
        }
        else
        {
            a_result = LockMatch(a_challenger_id1, a_challenger_id2);
        }
        return a_result;
    }

	public void AddChallenger(int a_challenger)
	{
		// A slot holding -1 is empty; the second arrival locks the match.
		if (m_firstP_id == -1)
			m_firstP_id = a_challenger;
		else if (m_secondP_id == -1)
        {
			m_secondP_id = a_challenger;
            locked = true;
        }
		else
            BEDebug.Log("[Tournament]we are trying to affect a third challenger to a match");
	}

    /// <summary>
    /// Searched from the root, the first match holding a_winner is the latest round that player
    /// reached; the children of a match that already has a winner are not searched.
    /// </summary>
    public bool EndMatch(int a_winner, int a_id, bool a_exist = false)
	{
        if(m_firstP_id == a_winner || m_secondP_id == a_winner)
        {
            m_winner = a_winner;
            m_id = a_id;
            if (m_next != null)
                m_next.AddChallenger(m_winner);
            a_exist = true;
        }
        else if(m_winner == -1 && m_previous1 != null)
        {
            a_exist = m_previous1.EndMatch(a_winner, a_id, false);
            if(!a_exist)
            {
                a_exist = m_previous2.EndMatch(a_winner, a_id);
            }
        }
        return a_exist;
    }

	public void Win(int a_winner)
	{
        m_winner = a_winner;
    }
}
