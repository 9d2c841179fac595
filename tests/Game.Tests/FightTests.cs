/*
 * Checks fight generation and playback. Fights are generated as XML, whose action elements carry
 * hit values and remaining HP. They are then replayed against the signed-in player through the
 * fighting page and the fight HUD, and sounds are checked through the list of clips that
 * AudioSource records. The tests rely on ServerTest's Start, SignIn and Wait, and run the engine
 * frame by frame, so screens, playback and preloading progress only when frames are run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using UnityEngine;
using Xunit;

public class FightTests : ServerTest
{
	/// <summary>
	/// Builds a level-5 chicken with 100 HP and fixed stamina, speed and intelligence, so strength
	/// and the abilities attribute are the only inputs that vary. The id becomes the fighter
	/// attribute in generated actions.
	/// </summary>
	private static Chicken Fighter(int a_id, int a_strength, string a_abilities = "")
	{
		return Read("<chicken name=\"F" + a_id + "\" id=\"" + a_id + "\" level=\"5\" HP=\"100\" strength=\"" + a_strength + "\" stamina=\"10\" speed=\"10\" intelligence=\"5\" abilities=\"" + a_abilities + "\"/>");
	}

	/// <summary>
	/// Top-level action elements in document order, as an array, so Last() and indexing by round
	/// work.
	/// </summary>
	private static XmlElement[] Actions(XmlDocument a_fight)
	{
		return a_fight.DocumentElement.SelectNodes("action").Cast<XmlElement>().ToArray();
	}

	[Fact]
	public void GeneratedFightsFollowStatsAbilitiesAndRounds()
	{
		Start();
		Chicken strong = Fighter(1, 30), weak = Fighter(2, 10);
		// The weak chicken is passed first and the strong one second, yet the winner attribute
		// must still be the strong chicken's id, "1".
		XmlDocument fight = ChickenFight.Instance.GenerateFight(weak, strong, true, FightType.ONE_FIGHT);
		Assert.Equal("1", fight.DocumentElement.GetAttribute("winner"));
		// Replays every hit against a running HP tally that starts at both fighters' 100 HP. The
		// defender is whichever fighter did not act, and HP is clamped at 0. For example, hits of
		// 30 and then 80 on fighter 2 must show hp 70 and then 0, not -10.
		Dictionary<string, int> hp = new Dictionary<string, int> { { "1", 100 }, { "2", 100 } };
		foreach (XmlElement action in Actions(fight))
		{
			string defender = action.GetAttribute("fighter") == "1" ? "2" : "1";
			foreach (XmlElement hit in action.SelectNodes("hit"))
			{
				hp[defender] = Math.Max(0, hp[defender] - int.Parse(hit.GetAttribute("value")));
				Assert.Equal(hp[defender], int.Parse(hit.GetAttribute("hp")));
			}
		}
		Assert.Equal(0, hp["2"]);
		XmlElement last = Actions(fight).Last();
		Assert.Equal(new[] { "1", "1" }, new[] { last.GetAttribute("end"), last.GetAttribute("win") });
		Assert.Equal("10", ((XmlElement)last.SelectSingleNode("benefits")).GetAttribute("feathers"));
		// Generating the fight must leave the weak chicken's HP buff at 100.
		Assert.Equal(100, weak.m_buffs[ChickenStat.HP]);

		// Rage (+20 strength) makes every blow its owner lands harder, and is written in its action
		UnityEngine.Random.InitState(7);
		// Both fights are generated after seeding with 7, so they draw the same random sequence
		// and differ only in ability "1". Comparing the largest hit in the first action isolates
		// that ability's effect.
		int plain = Actions(ChickenFight.Instance.GenerateFight(Fighter(3, 10), Fighter(4, 10), true, FightType.ONE_FIGHT))[0].SelectNodes("hit").Cast<XmlElement>().Max(h => int.Parse(h.GetAttribute("value")));
		UnityEngine.Random.InitState(7);
		XmlElement raging = Actions(ChickenFight.Instance.GenerateFight(Fighter(3, 10, "1"), Fighter(4, 10), true, FightType.ONE_FIGHT))[0];
		Assert.True(raging.SelectNodes("hit").Cast<XmlElement>().Max(h => int.Parse(h.GetAttribute("value"))) > plain);
		Assert.Equal("Rage", ((XmlElement)raging.SelectSingleNode("ability")).GetAttribute("name"));

		// In a three-fight match, exactly three actions open a round (start="1") and three close
		// one (end="1").
		XmlDocument death = ChickenFight.Instance.GenerateFight(strong, weak, false, FightType.THREE_FIGHTS);
		Assert.Equal(3, Actions(death).Count(a => a.GetAttribute("start") == "1"));
		Assert.Equal(3, Actions(death).Count(a => a.GetAttribute("end") == "1"));
	}

	[Fact]
	public void AbilitiesActInEveryRound()
	{
		Start();
		// Blade master (+8 strength with a blade): all blows alike, round 3's too, on a chicken that cannot block
		Chicken blade = Fighter(1, 10, "3"), target = Fighter(2, 10);
		blade.m_wornAccessories.Add(ChickenAccessoryManager.GetAccessory(101, false));
		target.m_stats[ChickenStat.intelligence] = 0;
		XmlDocument death = ChickenFight.Instance.GenerateFight(blade, target, true, FightType.THREE_FIGHTS);
		// Every hit by fighter 1, across all three rounds, must be 18, which is its strength of 10
		// plus the blade bonus of 8.
		Assert.Equal(new[] { "18" }, Actions(death).Where(a => a.GetAttribute("fighter") == "1").SelectMany(a => a.SelectNodes("hit").Cast<XmlElement>()).Select(h => h.GetAttribute("value")).Distinct());
	}

	[Fact]
	public void WatchingTheLastMatchCreditsNothing()
	{
		SignIn();
		ChickenManager manager = ChickenManager.Instance;
		int evaluation = manager.CurrentChicken.m_stats[ChickenStat.evaluation], feathers = manager.m_feathers;
		// Replaying the last match must change neither the evaluation nor the feathers read before
		// it, even after playback ends (waits up to 3000 frames).
		manager.SeeLastMatch();
		Assert.True(Wait(() => Screen() is MenuFightingPage));
		Assert.True(Engine.FramesUntil(() => !ChickenFight.Instance.m_playing, 3000));
		Assert.Equal(new[] { evaluation, feathers }, new[] { manager.CurrentChicken.m_stats[ChickenStat.evaluation], manager.m_feathers });
	}

	[Fact]
	public void PlayingAFightShowsItToTheEndAndCreditsThePlayer()
	{
		SignIn();
		ChickenManager manager = ChickenManager.Instance;
		Assert.True(Wait(() => manager.CanWatchLastTournamentMatch()));
		int evaluation = manager.CurrentChicken.m_stats[ChickenStat.evaluation], feathers = manager.m_feathers;
		// The fight is generated here and parsed with ReadActions, so the expected HUD text,
		// sounds and benefits come from the same document that StartFight plays.
		XmlDocument fight = ChickenFight.Instance.GenerateFight(manager.CurrentChicken, manager.Opponent, true, FightType.ONE_FIGHT);
		List<ChickenAction> actions = ChickenFight.ReadActions(fight);
		// Cleared so that only sounds from this fight's playback are counted.
		AudioSource.Played.Clear();

		ChickenFight.Instance.StartFight(fight);
		// One frame after StartFight is enough for the fighting page to be the current screen.
		Engine.Frame();
		Assert.IsType<MenuFightingPage>(Screen());
		Assert.Contains(Screen().GetComponentInChildren<BulkyPix.Unity.UMovieClip>().name, new[] { "mc_decor_ferme", "mc_decor_grange" });
		Assert.True(MenuManager.instance.m_chickenDisplayerPlayer.activeSelf);
		Assert.Equal("Roxy", MenuManager.instance.m_chickenDisplayerPlayer.GetComponent<ChickenGraphicsSWF>().m_viewer.name);
		// Waits until playback stops, for up to 3000 frames.
		Assert.True(Engine.FramesUntil(() => !ChickenFight.Instance.m_playing, 3000));

		HudFight hud = (HudFight)GUIManager.GetHud(GUIConstants.HudType.Fight);
		// At the end, the HUD's opponent-life text shows the last opponent HP value in fighter
		// 11's last action.
		ChickenAction lastBlowOnOpponent = actions.Last(a => a.m_id_fighter == 11);
		Assert.Equal(lastBlowOnOpponent.m_opponentHP.Last().ToString(), Clip("mc_txt_vie_adversaire", hud).Text);
		List<Defense> defenses = actions.SelectMany(a => a.m_defense).ToList();
		// Each defense other than Dodge must play exactly one sound starting with "hit_", and each
		// Dodge must play one "dodge".
		Assert.Equal(defenses.Count(d => d != Defense.Dodge), AudioSource.Played.Count(p => p.StartsWith("hit_")));
		Assert.Equal(defenses.Count(d => d == Defense.Dodge), AudioSource.Played.Count(p => p == "dodge"));
		Assert.Contains("Roxy", Clip("mc_txt_resultat", hud).Text);
		// The last action's benefits are added exactly once to the evaluation and to the feathers.
		FightBenefits benefits = actions.Last().m_benefits;
		Assert.Equal(evaluation + benefits.m_xp, manager.CurrentChicken.m_stats[ChickenStat.evaluation]);
		Assert.Equal(feathers + benefits.m_feathers, manager.m_feathers);

		// leaving the page hides the displayers, releases their graphics and closes the HUD
		GUIManager.GotoMenu(GUIConstants.MenuType.Tournament);
		Assert.False(MenuManager.instance.m_chickenDisplayerPlayer.activeSelf);
		Assert.Null(MenuManager.instance.m_chickenDisplayerOpponent.GetComponent<ChickenGraphicsSWF>().m_viewer);
		Assert.Null(GUIManager.GetHud(GUIConstants.HudType.Fight));

		// the tournament's watch button replays the player's last match (its announcement closed first)
		Tap("btn_valid", GUIManager.Instance.m_popups[0]);
		// Watching the last match again must load opponent 1031 and show the fighting page.
		Tap("btn_regarder_combat");
		Assert.True(Wait(() => Screen() is MenuFightingPage));
		Assert.Equal(1031, manager.Opponent.m_stats[ChickenStat.id]);
		// Any error logged by the engine during the whole flow fails the test.
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void SoundsPlayLoopPauseAndPreload()
	{
		Start();
		SoundManager sound = SoundManager.Instance;
		AudioSource music = sound.GetComponents<AudioSource>()[0];
		// Asking twice for the music that is already playing must start it only once.
		sound.PlayMusic("Fight_Theme");
		sound.PlayMusic("Fight_Theme");
		Assert.Equal(new[] { "Fight_Theme" }, AudioSource.Played);
		Assert.True(music.loop && music.isPlaying);
		// Pausing stops the music source, and unpausing resumes it.
		sound.Pause(true);
		Assert.False(music.isPlaying);
		sound.Pause(false);
		Assert.True(music.isPlaying);
		// Stopping the music clears the first source's clip.
		sound.StopMusic("Fight_Theme");
		Assert.Null(music.clip);

		AudioSource.Played.Clear();
		sound.PlaySFX("dodge");
		sound.PlayBtn("hit_none");
		// An effect played while muted is not recorded, so only "dodge" and "hit_none" appear.
		SoundManager.Mute(true);
		sound.PlaySFX("dodge");
		SoundManager.Mute(false);
		Assert.Equal(new[] { "dodge", "hit_none" }, AudioSource.Played);
		// A looping effect plays on the second AudioSource component, not on the music source.
		sound.PlaySFX("dodge", true);
		AudioSource sfx = sound.GetComponents<AudioSource>()[1];
		Assert.True(sfx.loop && sfx.isPlaying);
		Assert.Equal("dodge", AudioSource.Played.Last());
		// A list holding only an empty name marks preloading over without running any frame.
		sound.PreloadSound(new List<string> { "" });
		Assert.True(sound.PreloadOver);

		StringWriter log = new StringWriter();
		TextWriter error = Console.Error;
		// Standard error is captured so that the warning for the missing sound can be checked, and
		// it is restored afterwards.
		Console.SetError(log);
		sound.PreloadSound(new List<string> { "crowd", "nothing_here" });
		Assert.True(Engine.FramesUntil(() => sound.PreloadOver, 200, 5));
		Console.SetError(error);
		Assert.Contains("Sound not preloaded : nothing_here", log.ToString());
		AudioSource.Played.Clear();
		// A sound preloaded in the batch can be played as an effect.
		sound.PlaySFX("crowd");
		Assert.Equal(new[] { "crowd" }, AudioSource.Played);
	}
}
