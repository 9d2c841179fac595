/*
 * Runs a single-elimination bracket built as a tree of TournamentMatch nodes rooted at m_Finale.
 * LockNbParticipants fixes a power-of-two size. SetTournamentMatches then grows the tree and keeps
 * its first-round leaves in m_matches, and LockMatch fills those leaves in order. EndMatch records
 * results from the root and moves the winner up. Round start times, kept in local time, let
 * SetLastRoundToWatch work out which round a player should see and whether the tournament is
 * pending or over for them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class METournamentManager{

	public int m_id = -1;
	public int m_id_winner;
	public System.DateTime m_dateCreation;
	public System.DateTime m_dateBeginning;
	public System.DateTime m_dateEnding;
	public List<int> m_idParticipants = new List<int>();
	public List<DateTime> m_RoundsTimeStamp = new List<DateTime>();
	public TournamentMatch m_Finale;
	/// <summary>
	/// First-round matches in bracket order; adjacent pairs (0 and 1, 2 and 3) feed the same
	/// next-round match.
	/// </summary>
	public List<TournamentMatch> m_matches = new List<TournamentMatch>();
	public int m_nbParticipants = -1;
	public bool PlayerIsOut = false;
    public int m_lastRound = -1;
    public TournamentState m_actualState;


	public METournamentManager()
	{
		m_Finale = new TournamentMatch();
	}

    /// <summary>
    /// Counts how many round start times are at or before a_lastRoundDate; with times t1, t2, t3
    /// and a date between t2 and t3, m_lastRound ends at 2. IsPlayerStillInCourse reads that value,
    /// so it must be set first; an eliminated player is moved to the last round index with ENDED.
    /// </summary>
    public void SetLastRoundToWatch(System.DateTime a_lastRoundDate, int a_id)
    {
        if (m_RoundsTimeStamp.Count > 0 && DateTime.Now < m_RoundsTimeStamp[0])
        {
            m_actualState = TournamentState.PENDING;
            m_lastRound = 0;

        }
        else
        {
            m_lastRound = 0;
        }
        while(m_lastRound >= 0 && m_lastRound < m_RoundsTimeStamp.Count && a_lastRoundDate >= m_RoundsTimeStamp[m_lastRound])
        {
            BEDebug.Log(m_RoundsTimeStamp[m_lastRound]);
            m_lastRound++;
        }
        BEDebug.Log("checking on round" + m_lastRound);
        IsPlayerStillInCourse(a_id);
        if (PlayerIsOut && m_lastRound > 0)
        {
            m_lastRound = m_RoundsTimeStamp.Count - 1;
            m_actualState = TournamentState.ENDED;
        }
        // Stored dates were converted to local time, so compare with local time.
        if(m_lastRound > -1 && m_lastRound < m_RoundsTimeStamp.Count && DateTime.Now < m_RoundsTimeStamp[m_lastRound])
        {
            m_actualState = TournamentState.PENDING;
        }
    }

    /// <summary>
    /// Starts from the player's first-round match and follows m_next m_lastRound - 1 times,
    /// flagging the player out when a visited match was won by someone else. This method only ever
    /// sets PlayerIsOut to true, never back to false.
    /// </summary>
    public void IsPlayerStillInCourse(int a_id)
    {
        TournamentMatch hisMatch = null;
        foreach(TournamentMatch t in m_matches)
        {
            if(t.m_firstP_id == a_id || t.m_secondP_id == a_id)
            {
                hisMatch = t;
                if (hisMatch.m_winner != a_id && m_lastRound == 1)
                    PlayerIsOut = true;
                for(int i = 0; i < m_lastRound - 1; i++)
                {
                    hisMatch = hisMatch.m_next;
                    if (hisMatch.m_winner != a_id)
                        PlayerIsOut = true;
                }
                break;
            }
        }
        // A player in no first-round match leaves hisMatch null and is not counted out.
        if (hisMatch != null && hisMatch.m_next == null)
        {
            BEDebug.Log("Le match etait la finale");
            PlayerIsOut = true;
        }
        
    }

    public void SetRoundsDate(int a_round, System.DateTime a_RoundTimeStamp)
	{
		// Rounds are numbered from one; a round past the end is appended, so it takes the next
		// free slot whatever its number.
		if (a_round > m_RoundsTimeStamp.Count)
			m_RoundsTimeStamp.Add(a_RoundTimeStamp.ToLocalTime());
		else
			m_RoundsTimeStamp[a_round - 1] = a_RoundTimeStamp.ToLocalTime();
	}

	public bool SetTournamentMatches(int a_id)
	{
		if (a_id > 0)
		{
			m_id = a_id;
			if (m_nbParticipants >= 2)
			{
				// Each AddRound doubles the leaf count; for 8 participants the loop runs for i = 1
				// and 2, giving 2 then 4 first-round matches. With 2 participants it never runs
				// and m_matches stays empty.
				for (int i = 1; i < m_nbParticipants / 2; i *= 2)
				{
					m_matches = m_Finale.AddRound();
				}
				return true;
			} else
				BEDebug.Log("[TournamentManager]Must lock number of participants before");
			return false;
		}
		else
			BEDebug.Log("[METournamentManager] tournament has wrong id, can't create one");
        return false;
    }

	public int GetWinner()
	{
		return m_Finale.m_winner;
	}

	public bool IsTournamentFinished()
	{
		return (m_Finale.m_winner != -1);
	}

	public void EndMatch(int a_winner, int a_id)
	{
        if (!m_Finale.EndMatch(a_winner, a_id))
            BEDebug.Log("on essaie de faire gagner un participant qui ne fait pas/plus partie du tournoi");
	}

	public bool IsSubscriptionComplete()
	{
		return m_Finale.m_subscriptionComplete;
	}

	public bool LockMatch(int a_challenger_id1, int a_challenger_id2)
	{
        bool result = m_Finale.AutoLockMatch(a_challenger_id1, a_challenger_id2);
        if (!result)
        {
            BEDebug.Log("[TournamentManager]Le tournoi est maintenant complet, impossible d'y ajouter des participants");
            return false;
        }
        return true;
    }

	public bool LockNbParticipants(int a_nbPartic)
	{
        if (Mathf.IsPowerOfTwo(a_nbPartic))
        {
            m_nbParticipants = a_nbPartic;
            return true;
        }
        BEDebug.Log("[TournamentManager]Vous essayez de crï¿½er un tournoi sans avoir le bon nombre de participants");
        return false;
    }

	public TournamentMatch GetMatchIdWithFighterAndRound(int a_idFighter, int a_round)
	{
		TournamentMatch result = null;
		foreach (TournamentMatch t in m_matches)
        {
			
            if (t.m_firstP_id == a_idFighter || t.m_secondP_id == a_idFighter)
            {
				result = t;
				for(int i = 0; i < a_round; i++)
				{
					result = result.m_next;
					BEDebug.Log("match entre "+ t.m_firstP_id + " et " + t.m_secondP_id);
				}
                break;
            }
        }
		return result;
	}

    public TournamentMatch GetMatchInfos(int a_round, int a_pos)
    {
		TournamentMatch result = new TournamentMatch();
        if (a_round <= m_nbParticipants / 2)
        {
			for(int i = 0; i < a_round; i++)
			{
				if (i > 0)
					result = result.m_next;
				else
                {
					// For round 2, position 2 this gives index 3: m_matches[3], one step up, is
					// the second semi-final of an 8-player bracket.
					int id_tournamentMatch = (int)Mathf.Pow(2, a_round - 1) * a_pos;
					BEDebug.Log( " GetMatchInfos: " + id_tournamentMatch + " a_round: " + a_round + " a_pos: " + a_pos);
					result = m_matches[id_tournamentMatch - 1];
				}
			}
			return result;
            
        }
        return null;
    }
}
