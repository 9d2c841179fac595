// Stand-in for the game's server: the fights it computes. A plain exchange of blows from the two
// chickens' stats, in the fight XML the game's ChickenFight reads. It is deterministic: the same
// two chickens (and weapons) always give the same fight, whichever of them is given first.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

static class Fight
{
	const int MaxActions = 40;

	static int Stat(XElement a_chicken, string a_name)
	{
		int.TryParse((string)a_chicken.Attribute(a_name), out int value);
		return value;
	}

	static XElement Worn(XElement a_chicken, int a_type) =>
		a_chicken.Elements("accessory").FirstOrDefault(a => Stat(a, "type") == a_type);

	// Attack: strength, half the level, and the weapon (3, 5, 7 or 9 from its kind).
	static int Power(XElement a_chicken, XElement a_weapon) =>
		Stat(a_chicken, "strength") + Stat(a_chicken, "level") / 2 + (a_weapon != null ? 3 + 2 * Stat(a_weapon, "subtype") : 0);

	// Defence: stamina, plus 4 for a worn armour and 2 for a worn helmet. A blow deals
	// attack * 20 / (20 + defence), at least 1.
	static int Guard(XElement a_chicken) =>
		Stat(a_chicken, "stamina") + (Worn(a_chicken, 1) != null ? 4 : 0) + (Worn(a_chicken, 2) != null ? 2 : 0);

	/// <summary>
	/// A fight of a_rounds rounds (1: ONE_FIGHT, 3: THREE_FIGHTS) between a_first (the requesting
	/// player's chicken) and a_second. a_firstWeapons, when given, are the first chicken's weapons,
	/// one per round in turn; otherwise each chicken fights with the weapon it wears, if any.
	/// </summary>
	public static XElement Compute(XElement a_first, XElement a_second, int a_rounds, IList<XElement> a_firstWeapons)
	{
		XElement[] chicken = { a_first, a_second };
		int[] id = { Stat(a_first, "id"), Stat(a_second, "id") };
		Random random = new Random(Math.Min(id[0], id[1]) * 7919 + Math.Max(id[0], id[1]));
		// The faster chicken opens the first round (the lower id on a tie); rounds alternate.
		int opener = Stat(a_first, "speed") != Stat(a_second, "speed")
			? (Stat(a_first, "speed") > Stat(a_second, "speed") ? 0 : 1)
			: (id[0] <= id[1] ? 0 : 1);
		XElement fight = new XElement("fight",
			new XAttribute("type", a_rounds == 1 ? "ONE_FIGHT" : "THREE_FIGHTS"),
			new XAttribute("winner", -1), new XElement(a_first), new XElement(a_second));
		int[] wins = new int[2];
		XElement lastAction = null;
		for (int round = 0; round < a_rounds && wins[0] * 2 <= a_rounds && wins[1] * 2 <= a_rounds; round++)
		{
			XElement[] weapon = {
				a_firstWeapons != null && a_firstWeapons.Count > 0 ? a_firstWeapons[round % a_firstWeapons.Count] : Worn(a_first, 0),
				Worn(a_second, 0) };
			int[] hp = { Math.Max(1, Stat(a_first, "HP")), Math.Max(1, Stat(a_second, "HP")) };
			int attacker = round % 2 == 0 ? opener : 1 - opener;
			for (int n = 0; ; n++)
			{
				int defender = 1 - attacker;
				XElement action = new XElement("action",
					new XAttribute("fighter", id[attacker]),
					new XAttribute("weapon", weapon[attacker] != null ? Stat(weapon[attacker], "id") : -1),
					new XAttribute("start", n == 0 ? 1 : 0));
				// 1 to 3 blows from the attacker's speed.
				int blows = Math.Clamp(1 + Stat(chicken[attacker], "speed") / 10, 1, 3);
				for (int blow = 0; blow < blows && hp[defender] > 0; blow++)
				{
					int dodgeRoll = random.Next(20, 120), blockRoll = random.Next(100);
					int damage = Math.Max(1, Power(chicken[attacker], weapon[attacker]) * 20 / (20 + Guard(chicken[defender])));
					string defense = "None";
					if (Stat(chicken[defender], "speed") > dodgeRoll)
					{
						defense = "Dodge";
						damage = 0;
					}
					else if (Stat(chicken[defender], "intelligence") > blockRoll)
					{
						defense = "Block";
						damage = Math.Max(1, damage / 2);
					}
					hp[defender] = Math.Max(0, hp[defender] - damage);
					action.Add(new XElement("hit", new XAttribute("value", damage), new XAttribute("defense", defense), new XAttribute("hp", hp[defender])));
				}
				bool over = hp[defender] == 0 || n == MaxActions - 1;
				// Past the cap, the one with more HP left wins (the lower id on a tie).
				int winner = hp[defender] == 0 ? attacker
					: hp[0] != hp[1] ? (hp[0] > hp[1] ? 0 : 1)
					: (id[0] <= id[1] ? 0 : 1);
				action.Add(new XAttribute("end", over ? 1 : 0), new XAttribute("win", over && winner == attacker ? 1 : 0));
				fight.Add(action);
				lastAction = action;
				if (over)
				{
					wins[winner]++;
					break;
				}
				attacker = defender;
			}
		}
		bool firstWon = wins[0] > wins[1];
		fight.SetAttributeValue("winner", id[firstWon ? 0 : 1]);
		int opponentLevel = Math.Max(1, Stat(a_second, "level"));
		lastAction.Add(new XElement("benefits",
			new XAttribute("xp", firstWon ? 20 + 5 * opponentLevel : 5 + opponentLevel),
			new XAttribute("feathers", firstWon ? 50 + 10 * opponentLevel : 10),
			new XAttribute("eggs", 0)));
		return fight;
	}
}
