// Stand-in for the game's server: its tournaments. A tournament holds its rounds (dates set from
// the server's start time), its chickens in bracket order (<entry owner chicken/>) and the matches
// played so far. A round is played as soon as its date has passed: each pair fights (a one-round
// fight from the two chickens as they are then) and the match keeps the winner and the two
// fighters as they were, so the fight can be shown again with the same outcome.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

public partial class GameServer
{
	const string IsoFormat = "yyyy-MM-dd'T'HH:mm:ss'Z'";

	static string Iso(DateTime a_utc) => a_utc.ToString(IsoFormat, CultureInfo.InvariantCulture);

	static DateTime Date(XElement a_round) =>
		DateTime.ParseExact((string)a_round.Attribute("date"), IsoFormat, CultureInfo.InvariantCulture,
			DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);

	// Turns the seed's relative round dates (daysFromStart) into dates, then plays the rounds
	// already past.
	void InitTournaments()
	{
		foreach (XElement tournament in m_db.Elements("tournament"))
		{
			foreach (XElement round in tournament.Elements("round").Where(r => r.Attribute("daysFromStart") != null))
			{
				double days = double.Parse((string)round.Attribute("daysFromStart"), CultureInfo.InvariantCulture);
				round.SetAttributeValue("date", Iso(m_startTime.AddDays(days)));
				round.SetAttributeValue("daysFromStart", null);
			}
			PlayRounds(tournament);
		}
	}

	static IEnumerable<XElement> Rounds(XElement a_tournament) =>
		a_tournament.Elements("round").OrderBy(r => Int(r, "number"));

	static IEnumerable<XElement> Matches(XElement a_tournament, int a_round) =>
		a_tournament.Elements("match").Where(m => Int(m, "round") == a_round).OrderBy(m => Int(m, "pos"));

	// The chicken as its owner holds it now, marked with its owner; null when he has it no more.
	XElement OwnedChicken(string a_owner, int a_id)
	{
		XElement owner = Players.FirstOrDefault(p => Uid(p) == a_owner);
		XElement chicken = owner != null ? Chicken(owner, a_id) : null;
		return chicken == null ? null : new XElement("chicken", new XAttribute("owner", a_owner),
			chicken.Attributes().Where(a => a.Name != "owner"), chicken.Nodes());
	}

	void PlayRounds(XElement a_tournament)
	{
		foreach (XElement round in Rounds(a_tournament))
		{
			int number = Int(round, "number");
			if (Date(round) > DateTime.UtcNow)
				break;
			if (Matches(a_tournament, number).Any())
				continue;
			// The fighters: the bracket's chickens for round 1, else the previous round's winners.
			List<XElement> fighters = number == 1
				? a_tournament.Elements("entry").Select(e => OwnedChicken((string)e.Attribute("owner"), Int(e, "chicken"))).ToList()
				: Matches(a_tournament, number - 1).Select(m =>
				{
					XElement was = m.Elements("chicken").First(c => Int(c, "id") == Int(m, "winner"));
					return OwnedChicken((string)was.Attribute("owner"), Int(was, "id")) ?? new XElement(was);
				}).ToList();
			if (fighters.Count < 2 || fighters.Any(f => f == null))
				break;
			for (int pos = 1; pos * 2 <= fighters.Count; pos++)
			{
				XElement first = fighters[pos * 2 - 2], second = fighters[pos * 2 - 1];
				XElement fight = Fight.Compute(first, second, 1, null);
				a_tournament.Add(new XElement("match", new XAttribute("round", number), new XAttribute("pos", pos),
					new XAttribute("winner", (string)fight.Attribute("winner")), first, second));
			}
		}
	}

	// The tournament the player has a chicken in and has not quit.
	XElement MyTournament(XElement a_me)
	{
		XElement tournament = m_db.Elements("tournament").FirstOrDefault(t =>
			t.Elements("entry").Any(e => (string)e.Attribute("owner") == Uid(a_me)) &&
			!t.Elements("left").Any(l => (string)l.Attribute("uid") == Uid(a_me)));
		if (tournament != null)
			PlayRounds(tournament);
		return tournament;
	}

	string GetTournament(XElement a_me, Dictionary<string, string> a_form)
	{
		XElement tournament = MyTournament(a_me);
		if (tournament == null)
			return "none";
		List<XElement> rounds = Rounds(tournament).ToList();
		List<XElement> played = rounds.Where(r => Matches(tournament, Int(r, "number")).Any()).ToList();
		// With no round played yet, a date before the first round.
		DateTime lastRound = played.Count > 0 ? played.Max(Date) : rounds.Count > 0 ? Date(rounds[0]).AddDays(-1) : m_startTime;
		List<XElement> entries = tournament.Elements("entry").ToList();
		XElement reply = new XElement("tournament",
			new XAttribute("id", (string)tournament.Attribute("id")),
			new XAttribute("size", entries.Count),
			new XAttribute("message", (string)tournament.Attribute("message") ?? ""),
			new XAttribute("lastRound", Iso(lastRound)),
			rounds.Select(r => new XElement("round", new XAttribute("number", Int(r, "number")), new XAttribute("date", (string)r.Attribute("date")))),
			entries.Select(e => OwnedChicken((string)e.Attribute("owner"), Int(e, "chicken"))
				?? new XElement("chicken", new XAttribute("owner", (string)e.Attribute("owner")), new XAttribute("id", Int(e, "chicken")))),
			tournament.Elements("match").Select(m => new XElement("match", m.Attributes())));
		return reply.ToString(SaveOptions.DisableFormatting);
	}

	string QuitTournament(XElement a_me, Dictionary<string, string> a_form)
	{
		XElement tournament = MyTournament(a_me) ?? throw new Refused("not in a tournament");
		tournament.Add(new XElement("left", new XAttribute("uid", Uid(a_me))));
		return "ok";
	}

	string GetLastTournamentFight(XElement a_me, Dictionary<string, string> a_form)
	{
		XElement match = MyTournament(a_me).Elements("match")
			.Where(m => m.Elements("chicken").Any(c => (string)c.Attribute("owner") == Uid(a_me)))
			.OrderBy(m => Int(m, "round")).Last();
		XElement mine = match.Elements("chicken").First(c => (string)c.Attribute("owner") == Uid(a_me));
		XElement other = match.Elements("chicken").First(c => c != mine);
		return Fight.Compute(mine, other, 1, null).ToString(SaveOptions.DisableFormatting);
	}
}
