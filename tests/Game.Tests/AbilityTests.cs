/*
 * Builds ability triggers from small XML snippets and checks how they change chickens' buffs. The
 * `Ability` helper parses an `<ability>` element under a comma-decimal culture, and `Fighter`
 * reads a chicken with fixed strength 20 and speed 5, so every expected number is a shift from
 * those base values. Each test fires `Trigger`, then checks `Continue`, `Untrigger` or the
 * ability's `Activate`/`Clear` cycle. Together they show that buffs move while base stats stay
 * put, that changes never stack on a repeat, and what a reset puts back.
 */
using System.Globalization;
using System.Xml;
using Xunit;

public class AbilityTests : EngineTest
{
	private static ChickenAbility Ability(string a_triggers)
	{
		XmlDocument doc = new XmlDocument();
		doc.LoadXml("<ability id=\"4\" name=\"Rage\">" + a_triggers + "</ability>");
		ChickenAbility ability = new ChickenAbility();
		// read on a phone whose language writes decimals with a comma
		CultureInfo culture = CultureInfo.CurrentCulture;
		// Under fr-FR, a culture-dependent parse of ratio="0.5" would not give 0.5, so the later
		// `m_ratio` assertion shows the reader parses decimals independently of the current
		// culture.
		CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
		try
		{
			ability.setFromXml(doc.DocumentElement);
		}
		finally
		{
			// Restored in `finally` so a failed parse does not leave fr-FR set for later tests on
			// this thread.
			CultureInfo.CurrentCulture = culture;
		}
		return ability;
	}

	private static Chicken Fighter(int a_hp, string a_weapon = "")
	{
		return Read("<chicken name=\"Roxy\" id=\"1\" HP=\"" + a_hp + "\" strength=\"20\" speed=\"5\">" + a_weapon + "</chicken>");
	}

	/// <summary>
	/// Strength +10 and speed -2: on a base of 20/5 a buffed chicken reads 30 strength and 3 speed.
	/// </summary>
	private const string MOD = "<modifier stat=\"strength\" value=\"10\"/><modifier stat=\"speed\" value=\"-2\"/>";

	/// <summary>
	/// The expected values show target 0 buffs only the owner (30 against 20), 1 only the other
	/// chicken, and 2 both.
	/// </summary>
	[Theory]
	[InlineData(0, 30, 20)]
	[InlineData(1, 20, 30)]
	[InlineData(2, 30, 30)]
	public void TriggerChangesTheBuffsOfItsTarget(int a_target, int a_myStrength, int a_hisStrength)
	{
		// Type 1 is read as a `PROBABILITY` life, and ratio 0.5 is asserted as parsed. Duration 0
		// and occur 0 are the inputs under which `Continue` and `Untrigger` are then checked.
		ChickenAbility ability = Ability("<t type=\"1\" target=\"" + a_target + "\" ratio=\"0.5\" duration=\"0\" occur=\"0\">" + MOD + "</t>");
		Assert.Equal(4, ability.m_id);
		Assert.Equal("Rage", ability.m_name);
		AbilityTrigger trigger = ability.m_triggers[0];
		Assert.Equal(AbilityLife.PROBABILITY, trigger.m_life);
		Assert.Equal(0.5f, trigger.m_ratio);
		Assert.Equal(2, trigger.m_modifiers.Count);

		Chicken me = Fighter(100), him = Fighter(100);
		Assert.True(trigger.Trigger(me, him));
		Assert.Equal(a_myStrength, me.m_buffs[ChickenStat.strength]);
		Assert.Equal(a_hisStrength, him.m_buffs[ChickenStat.strength]);
		// Only `m_buffs` changes; the base `m_stats` strength stays 20.
		Assert.Equal(20, me.m_stats[ChickenStat.strength]);

		// Continue keeps the change without stacking it; a probability trigger is not reverted
		trigger.Continue(me, him);
		Assert.Equal(a_myStrength, me.m_buffs[ChickenStat.strength]);
		// The one `Trigger` plus the one `Continue` give the count of 2.
		Assert.Equal(2, trigger.m_nbTurnTriggered);
		trigger.Untrigger(me, him);
		// After `Untrigger` the other chicken's buff is unchanged, while the turn count drops back
		// to 0.
		Assert.Equal(a_hisStrength, him.m_buffs[ChickenStat.strength]);
		Assert.Equal(0, trigger.m_nbTurnTriggered);
	}

	/// <summary>
	/// Operator 0 fires and operators 2 and 9 do not, with the owner at 40 HP tested against 50.
	/// The other chicken's HP is 60, so the cases show whose HP is compared.
	/// </summary>
	[Theory]
	[InlineData(0, true)]
	[InlineData(2, false)]
	[InlineData(9, false)]
	public void ConditionComparesTheOwnersBuffAndIsReverted(int a_operator, bool a_fires)
	{
		AbilityTrigger trigger = Ability("<t type=\"2\" target=\"1\" ratio=\"1\" ifcondition=\"HP\" operator=\"" + a_operator + "\" ifvalue=\"50\">" + MOD + "</t>").m_triggers[0];
		Chicken me = Fighter(40), him = Fighter(60);
		Assert.Equal(a_fires, trigger.Trigger(me, him));
		Assert.Equal(a_fires ? 30 : 20, him.m_buffs[ChickenStat.strength]);
		// When it fires, speed goes from 5 to 3 through the -2 modifier; otherwise both stats keep
		// their base values.
		Assert.Equal(a_fires ? 3 : 5, him.m_buffs[ChickenStat.speed]);
		Assert.Equal(20, me.m_buffs[ChickenStat.strength]);

		// `Untrigger` on this condition trigger puts strength and speed back to 20 and 5, which
		// the probability trigger in the previous test did not do.
		trigger.Untrigger(me, him);
		Assert.Equal(20, him.m_buffs[ChickenStat.strength]);
		Assert.Equal(5, him.m_buffs[ChickenStat.speed]);
	}

	/// <summary>
	/// A trigger matches the current weapon either by accessory id or by type and subtype together;
	/// a wrong id or subtype does not fire.
	/// </summary>
	[Theory]
	[InlineData("accessoryID=\"12\"", true)]
	[InlineData("accessoryID=\"13\"", false)]
	[InlineData("accessoryType=\"0\" accessorySubType=\"2\"", true)]
	[InlineData("accessoryType=\"0\" accessorySubType=\"1\"", false)]
	public void AccessoryTriggerMatchesTheCurrentWeapon(string a_match, bool a_fires)
	{
		AbilityTrigger trigger = Ability("<t type=\"3\" target=\"0\" ratio=\"1\" " + a_match + ">" + MOD + "</t>").m_triggers[0];
		// Two accessories are read: id 12 (type 0, subtype 2) and id 30 (type 1). The assertion
		// shows id 12 becomes `actualWeapon`, so matching is against it.
		Chicken me = Fighter(100, "<accessory id=\"12\" type=\"0\" subtype=\"2\" frame=\"3\"/><accessory id=\"30\" type=\"1\" subtype=\"0\" frame=\"1\"/>");
		Assert.Equal(12, me.actualWeapon.m_id);
		Assert.Equal(a_fires, trigger.Trigger(me, Fighter(100)));
		// an accessory's change does not stack
		trigger.Trigger(me, null);
		Assert.Equal(a_fires ? 30 : 20, me.m_buffs[ChickenStat.strength]);
	}

	[Fact]
	public void OccurrencesAreCountedUntilTheTriggerDeactivates()
	{
		// Three triggers: one with a fixed count of 2 occurrences (nbOccur), one whose occur 3
		// comes with a 1..3 range, and one whose drawn count is fixed by a 2..2 range, so
		// `Activate` must set it to 2.
		ChickenAbility ability = Ability(
			"<t type=\"0\" target=\"0\" duration=\"1\" nbTurn=\"2\" occur=\"1\" nbOccur=\"2\">" + MOD + "</t>" +
			"<t type=\"1\" target=\"0\" ratio=\"1\" duration=\"2\" rangeMin=\"1\" rangeMax=\"3\" occur=\"3\">" + MOD + "</t>" +
			"<t type=\"1\" target=\"0\" ratio=\"1\" duration=\"0\" occur=\"2\" rangeMinOccur=\"2\" rangeMaxOccur=\"2\">" + MOD + "</t>");
		AbilityTrigger fixedOccur = ability.m_triggers[0], infinite = ability.m_triggers[1], drawn = ability.m_triggers[2];
		Assert.Equal(new[] { 2, 1, 3 }, new[] { fixedOccur.m_nbTurn, infinite.m_minRangeD, infinite.m_maxRangeD });
		Chicken me = Fighter(100), him = Fighter(100);

		ability.Activate();
		Assert.Equal(2, drawn.m_nbOccur);
		fixedOccur.Trigger(me, him);
		// `Clear` ends a turn: after one turn both counted triggers stay active, and after the
		// second, their count of 2 is used up and both deactivate.
		ability.Clear(me, him);
		Assert.True(fixedOccur.m_active);
		Assert.True(drawn.m_active);
		fixedOccur.Trigger(me, him);
		ability.Clear(me, him);
		Assert.False(fixedOccur.m_active);
		Assert.False(drawn.m_active);
		Assert.True(infinite.m_active);
		// The occur 3 trigger stays active, with `m_nbTurnOccured` still 0, after the two `Clear`
		// calls that stopped the others.
		Assert.Equal(0, infinite.m_nbTurnOccured);

		// A second `Activate` reactivates a spent trigger and zeroes both of its counters.
		ability.Activate();
		Assert.True(fixedOccur.m_active);
		Assert.Equal(0, fixedOccur.m_nbTurnOccured);
		Assert.Equal(0, fixedOccur.m_nbTurnTriggered);
	}
}
