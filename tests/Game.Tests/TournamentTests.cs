/*
 * Tests of METournamentManager build a bracket by locking the participant count, setting the
 * matches and pairing first-round fighters, then end matches round by round and check advancement,
 * lookups, refusals and which round a viewer should watch given the round dates. The Bracket
 * helper makes a filled bracket, and the PlayRounds helper ends matches so that the first listed
 * fighter of each pair wins. Each test builds its own managers, and the last test changes the TZ
 * environment variable only inside a try whose finally restores it.
 */
using System;
using System.Collections.Generic;
using Xunit;

public class TournamentTests
{
	/// <summary>
	/// Setup runs in a fixed order: count, then matches, then pairs 1-2, 3-4 and so on. Each call
	/// is asserted true, so a refused setup fails the calling test here.
	/// </summary>
	private static METournamentManager Bracket(int a_nbParticipants)
	{
		METournamentManager t = new METournamentManager();
		Assert.True(t.LockNbParticipants(a_nbParticipants));
		Assert.True(t.SetTournamentMatches(7));
		for (int i = 1; i <= a_nbParticipants; i += 2)
			Assert.True(t.LockMatch(i, i + 1));
		return t;
	}

	// plays the first rounds in order: the first fighter of each match wins
	private static void PlayRounds(METournamentManager a_t, int a_nbRounds)
	{
		// Each round keeps every other survivor. For 8 fighters and 2 rounds, round 0 ends matches
		// with winners 1, 3, 5 and 7, and round 1 leaves 1 and 5.
		List<int> alive = new List<int>();
		for (int i = 1; i <= a_t.m_nbParticipants; i++)
			alive.Add(i);
		int matchId = 1;
		for (int round = 0; round < a_nbRounds; round++)
		{
			List<int> next = new List<int>();
			for (int i = 0; i < alive.Count; i += 2)
			{
				a_t.EndMatch(alive[i], matchId++);
				next.Add(alive[i]);
			}
			alive = next;
		}
	}

	[Theory]
	[InlineData(8, 3)]
	public void BracketFillsAndPlaysToItsChampion(int a_nb, int a_nbRounds)
	{
		METournamentManager t = Bracket(a_nb);
		Assert.Equal(a_nb / 2, t.m_matches.Count);
		Assert.True(t.IsSubscriptionComplete());
		// Refused here, with every first-round pair already locked and both ids above the
		// participant count.
		Assert.False(t.LockMatch(100, 101));

		PlayRounds(t, a_nbRounds - 1);
		Assert.False(t.IsTournamentFinished());
		// Matches are addressed as (round, position in round), both from 1, so (3, 1) is the final
		// of an 8-fighter bracket.
		TournamentMatch final = t.GetMatchInfos(a_nbRounds, 1);
		Assert.Same(t.m_Finale, final);
		// The winners that PlayRounds leaves for 8 fighters give a final of 1 against 8 / 2 + 1 =
		// 5.
		Assert.Equal(new[] { 1, a_nb / 2 + 1 }, new[] { final.m_firstP_id, final.m_secondP_id });

		t.EndMatch(a_nb / 2 + 1, 99);
		Assert.True(t.IsTournamentFinished());
		Assert.Equal(a_nb / 2 + 1, t.GetWinner());

		TournamentMatch first = t.GetMatchInfos(1, 2);
		Assert.Equal(new[] { 3, 4, 3 }, new[] { first.m_firstP_id, first.m_secondP_id, first.m_winner });
		TournamentMatch second = t.GetMatchInfos(2, 2);
		Assert.Equal(new[] { 5, 7, 5 }, new[] { second.m_firstP_id, second.m_secondP_id, second.m_winner });
		// Fighter 6 lost in the first round, yet still maps to the next match fed by his first
		// pair. The round argument counts from 0 here, so 1 is the second round and 2 is the
		// final.
		Assert.Same(second, t.GetMatchIdWithFighterAndRound(6, 1));
		Assert.Same(t.m_Finale, t.GetMatchIdWithFighterAndRound(2, a_nbRounds - 1));
		// Round 5 is past the last round, so the lookup finds nothing.
		Assert.Null(t.GetMatchInfos(a_nb / 2 + 1, 1));
		Assert.Null(t.GetMatchIdWithFighterAndRound(99, 0));
	}

	[Fact]
	public void WrongCountIdOrWinnerAreRefused()
	{
		METournamentManager t = new METournamentManager();
		// A count of 6 is refused while 4 is accepted, and matches cannot be set before any count
		// is locked.
		Assert.False(t.LockNbParticipants(6));
		Assert.False(t.SetTournamentMatches(3));
		Assert.True(t.LockNbParticipants(4));
		Assert.False(t.SetTournamentMatches(0));

		t = Bracket(4);
		// Fighter 42 is in no match, so nothing changes: every winner stays -1 and the final keeps
		// -1 as its first fighter.
		t.EndMatch(42, 1);
		Assert.All(t.m_matches, m => Assert.Equal(-1, m.m_winner));
		Assert.Equal(-1, t.m_Finale.m_firstP_id);
	}

	[Fact]
	public void LastRoundToWatchFollowsTheDates()
	{
		DateTime now = DateTime.UtcNow;
		METournamentManager t = Bracket(8);
		t.SetRoundsDate(1, now.AddDays(-2));
		t.SetRoundsDate(2, now.AddDays(-1));
		t.SetRoundsDate(3, now.AddDays(1));
		// Setting round 3 again replaces its date rather than adding one, and dates are read back
		// in local time.
		t.SetRoundsDate(3, now.AddDays(2));
		Assert.Equal(3, t.m_RoundsTimeStamp.Count);
		Assert.Equal(now.AddDays(2).ToLocalTime(), t.m_RoundsTimeStamp[2]);
		PlayRounds(t, 2);

		// player 1 won both rounds played: he watches round 2 and waits for the final
		t.SetLastRoundToWatch(now.AddDays(-1).ToLocalTime(), 1);
		Assert.Equal(2, t.m_lastRound);
		Assert.False(t.PlayerIsOut);
		Assert.Equal(TournamentState.PENDING, t.m_actualState);

		// player 2 lost the first round: he is out and jumps to the last round
		METournamentManager lost = Bracket(8);
		lost.SetRoundsDate(1, now.AddDays(-2));
		lost.SetRoundsDate(2, now.AddDays(-1));
		// All three rounds now lie in the past, which is what lets the state reach ENDED.
		lost.SetRoundsDate(3, now.AddHours(-1));
		PlayRounds(lost, 1);
		lost.SetLastRoundToWatch(now.AddDays(-2).ToLocalTime(), 2);
		Assert.True(lost.PlayerIsOut);
		Assert.Equal(2, lost.m_lastRound);
		Assert.Equal(TournamentState.ENDED, lost.m_actualState);

		// before the first round everything waits
		METournamentManager early = Bracket(8);
		early.SetRoundsDate(1, now.AddDays(1));
		early.SetLastRoundToWatch(now.ToLocalTime(), 3);
		// With round 1 still in the future, no round is watched yet.
		Assert.Equal(0, early.m_lastRound);
		Assert.Equal(TournamentState.PENDING, early.m_actualState);

		// a chicken in no match is not out
		METournamentManager watcher = Bracket(8);
		watcher.SetRoundsDate(1, now.AddDays(-1));
		watcher.SetLastRoundToWatch(now.ToLocalTime(), 42);
		Assert.False(watcher.PlayerIsOut);
	}

	[Fact]
	public void ARoundBegunAnHourAgoNoLongerWaitsEastOfUtc()
	{
		// Etc/GMT-9 is UTC+9, as checked below. ClearCachedData makes TimeZoneInfo.Local read the
		// new zone both here and after the restore in finally.
		string zone = Environment.GetEnvironmentVariable("TZ");
		Environment.SetEnvironmentVariable("TZ", "Etc/GMT-9");
		TimeZoneInfo.ClearCachedData();
		try
		{
			DateTime now = DateTime.UtcNow;
			METournamentManager t = Bracket(8);
			t.SetRoundsDate(1, now.AddDays(-1));
			// Round 2 started an hour ago in UTC. With a nine-hour local offset, it must still
			// count as started, so the state is asserted to be anything but PENDING.
			t.SetRoundsDate(2, now.AddHours(-1));
			t.SetRoundsDate(3, now.AddDays(1));
			PlayRounds(t, 1);
			t.SetLastRoundToWatch(now.AddDays(-1).ToLocalTime(), 1);
			Assert.Equal(1, t.m_lastRound);
			Assert.Equal(TimeSpan.FromHours(9), TimeZoneInfo.Local.BaseUtcOffset);
			Assert.NotEqual(TournamentState.PENDING, t.m_actualState);
		}
		finally
		{
			Environment.SetEnvironmentVariable("TZ", zone);
			TimeZoneInfo.ClearCachedData();
		}
	}
}
