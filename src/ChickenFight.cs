/*
 * Simulates a fight between two chickens into an XML document, and later replays such a document
 * on the fighting page with animations, HUD updates and sounds. GenerateFight builds the document
 * round by round, alternating attacker and defender and calling RunAbilities and then Blow on each
 * turn. ReadActions turns the action elements back into ChickenAction objects, which StartFight
 * and PlayFight animate before crediting the benefits. During generation, the chickens' m_buffs
 * are the working state, reset before each round and at the end. Ability XML is loaded once into a
 * static cache shared by every instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// Generates fights between two chickens and plays them. A fight is XML (the server's format too):
/// &lt;fight type="" winner=""&gt; with both &lt;chicken&gt;s, then one &lt;action fighter="" weapon=""
/// start="" end="" win=""&gt; per turn holding its &lt;hit value="" defense="" hp=""/&gt; blows, the
/// &lt;ability name=""/&gt;s that fired and, on the last one, the player's &lt;benefits/&gt;.
/// </summary>
public class ChickenFight : MonoBehaviour
{
	/// <summary>
	/// Caps the turns in a round, so a round ends even when neither chicken reaches 0 HP; the
	/// higher HP then takes it.
	/// </summary>
	private const int MAX_ACTIONS = 40;
	private const int MAX_BLOWS = 3;
	/// <summary>
	/// Seconds between an attack animation starting and the defender's reaction during playback.
	/// </summary>
	private const float BLOW_TIME = 0.4f;
	/// <summary>
	/// Loaded from Resources/Audio in Awake, in this order, into m_linkSound's hit sound list.
	/// </summary>
	private static string[] HIT_SOUNDS = { "hit_none", "hit_blade", "hit_blunt", "hit_spear" };

	public static ChickenFight Instance;

	public LinkSoundAttack m_linkSound = new LinkSoundAttack();
	public List<ChickenAction> m_actions = new List<ChickenAction>();
	public Chicken m_player;
	public Chicken m_opponent;
	public bool m_playing;
	/// <summary>
	/// The winner's chicken id read from the document, compared after playback to choose the win or
	/// lose animations.
	/// </summary>
	private int m_winnerId;
	/// <summary>
	/// Ability XML nodes by id, filled on first use and kept for every later fight.
	/// </summary>
	private static Dictionary<int, XmlNode> m_abilities;

	void Awake()
	{
		Instance = this;
		m_linkSound.m_hitSoundsList = new List<string>(HIT_SOUNDS).ConvertAll(Sound);
		m_linkSound.m_dodgeSound = Sound("dodge");
		m_linkSound.m_groanSounds = new List<AudioClip> { Sound("groan1"), Sound("groan2") };
	}

	private static AudioClip Sound(string a_name)
	{
		// The as-cast gives null when the clip is missing or is not audio.
		return Resources.Load("Audio/" + a_name) as AudioClip;
	}

	/// <summary>
	/// New instances of the chicken's abilities, read from Resources/data/abilities.xml.
	/// </summary>
	private static List<ChickenAbility> Abilities(Chicken a_chicken)
	{
		if (m_abilities == null)
		{
			m_abilities = new Dictionary<int, XmlNode>();
			foreach (XmlNode node in MEData.LoadXML((Resources.Load("data/abilities") as TextAsset).text).DocumentElement.ChildNodes)
			{
				m_abilities[int.Parse(node.Attributes["id"].Value)] = node;
			}
		}
		List<ChickenAbility> abilities = new List<ChickenAbility>();
		foreach (int id in a_chicken.m_abilityIds)
		{
			ChickenAbility ability = new ChickenAbility();
			// An id missing from abilities.xml throws KeyNotFoundException; each call builds fresh
			// ChickenAbility objects, so trigger state never carries over between rounds.
			ability.setFromXml(m_abilities[id]);
			abilities.Add(ability);
		}
		return abilities;
	}

	/// <summary>
	/// A fight of a_me against a_opponent from their stats, weapons and (a_useAbilities) abilities:
	/// one round, or three for THREE_FIGHTS; benefits are for a_me.
	/// </summary>
	public XmlDocument GenerateFight(Chicken a_me, Chicken a_opponent, bool a_useAbilities, FightType a_type)
	{
		XmlDocument doc = new XmlDocument();
		XmlElement fight = doc.CreateElement("fight");
		doc.AppendChild(fight);
		// Any type other than THREE_FIGHTS is written as ONE_FIGHT.
		fight.SetAttribute("type", a_type == FightType.THREE_FIGHTS ? FightType.THREE_FIGHTS.ToString() : FightType.ONE_FIGHT.ToString());
		foreach (Chicken chicken in new[] { a_me, a_opponent })
		{
			// The writer appends the chicken element under fight, and the content is committed
			// when the using block disposes it.
			using (XmlWriter writer = fight.CreateNavigator().AppendChild())
				chicken.generateXML(writer, -1);
		}
		int rounds = a_type == FightType.THREE_FIGHTS ? 3 : 1;
		int myWins = 0;
		XmlElement action = null;
		for (int round = 0; round < rounds; round++)
		{
			// Blows and ability modifiers change m_buffs during a round, so both chickens start
			// each round from reset buffs.
			a_me.ResetBuffs();
			a_opponent.ResetBuffs();
			Dictionary<Chicken, List<ChickenAbility>> abilities = new Dictionary<Chicken, List<ChickenAbility>>();
			abilities[a_me] = a_useAbilities ? Abilities(a_me) : new List<ChickenAbility>();
			abilities[a_opponent] = a_useAbilities ? Abilities(a_opponent) : new List<ChickenAbility>();
			// Chickens that have had a turn this round; BEGINNING triggers may fire only on a
			// chicken's first turn.
			List<Chicken> started = new List<Chicken>();
			foreach (List<ChickenAbility> list in abilities.Values)
			{
				list.ForEach(a => a.Activate());
			}
			// The faster chicken attacks first, and equal speed favours a_me.
			Chicken attacker = a_me.m_buffs[ChickenStat.speed] >= a_opponent.m_buffs[ChickenStat.speed] ? a_me : a_opponent;
			Chicken defender = attacker == a_me ? a_opponent : a_me;
			for (int n = 0; n < MAX_ACTIONS && a_me.m_buffs[ChickenStat.HP] > 0 && a_opponent.m_buffs[ChickenStat.HP] > 0; n++)
			{
				action = doc.CreateElement("action");
				fight.AppendChild(action);
				action.SetAttribute("fighter", attacker.m_stats[ChickenStat.id].ToString());
				action.SetAttribute("weapon", attacker.actualWeapon != null ? attacker.actualWeapon.m_id.ToString() : "-1");
				// start=1 marks a round's first turn; playback resets the HUD there.
				action.SetAttribute("start", n == 0 ? "1" : "0");
				action.SetAttribute("end", "0");
				// Abilities run before the blows, so their modifiers already count toward this
				// turn's damage.
				RunAbilities(attacker, defender, abilities[attacker], !started.Contains(attacker), action);
				started.Add(attacker);
				// Blows grow with speed: 0 to 9 gives 1, 10 to 19 gives 2, and 20 or more gives 3
				// (MAX_BLOWS); a speed of -15 gives 1 + (-1) = 0, which is clamped up to 1.
				int blows = Mathf.Clamp(1 + attacker.m_buffs[ChickenStat.speed] / 10, 1, MAX_BLOWS);
				for (int blow = 0; blow < blows && defender.m_buffs[ChickenStat.HP] > 0; blow++)
				{
					Blow(attacker, defender, action);
				}
				Chicken swap = attacker;
				attacker = defender;
				defender = swap;
			}
			// The higher remaining HP takes the round, and a tie goes to a_me.
			Chicken roundWinner = a_me.m_buffs[ChickenStat.HP] >= a_opponent.m_buffs[ChickenStat.HP] ? a_me : a_opponent;
			if (roundWinner == a_me)
			{
				myWins++;
			}
			// action is now the round's last turn: it gets end=1, and win=1 when its attacker won
			// the round.
			action.SetAttribute("end", "1");
			action.SetAttribute("win", action.GetAttribute("fighter") == roundWinner.m_stats[ChickenStat.id].ToString() ? "1" : "0");
			foreach (KeyValuePair<Chicken, List<ChickenAbility>> pair in abilities)
			{
				// Clear receives each owner and its opponent, so triggers can revert what they
				// applied to either chicken.
				pair.Value.ForEach(a => a.Clear(pair.Key, pair.Key == a_me ? a_opponent : a_me));
			}
		}
		// The fight is won by a majority of rounds, for example 2 of 3 or 1 of 1.
		bool won = 2 * myWins > rounds;
		fight.SetAttribute("winner", (won ? a_me : a_opponent).m_stats[ChickenStat.id].ToString());
		// The benefits are for a_me only, built from whether it won and from the opponent's level;
		// this generator always writes 0 eggs.
		FightBenefits mine = new FightBenefits(won, a_opponent.m_stats[ChickenStat.level]);
		XmlElement benefits = doc.CreateElement("benefits");
		benefits.SetAttribute("xp", mine.m_xp.ToString());
		benefits.SetAttribute("feathers", mine.m_feathers.ToString());
		benefits.SetAttribute("eggs", "0");
		// The benefits hang on the last action element, where ReadActions picks them up.
		action.AppendChild(benefits);
		// Buffs are reset once more, so the chickens leave the generator without this fight's
		// damage or modifiers.
		a_me.ResetBuffs();
		a_opponent.ResetBuffs();
		return doc;
	}

	// Runs the attacker's triggers before its blows: running ones go on (or stop once their turns are
	// done or their condition fails); the others fire at their ratio, BEGINNING ones on the first turn.
	private static void RunAbilities(Chicken a_owner, Chicken a_other, List<ChickenAbility> a_abilities, bool a_firstTurn, XmlElement a_action)
	{
		foreach (ChickenAbility ability in a_abilities)
		{
			foreach (AbilityTrigger trigger in ability.m_triggers)
			{
				// Inactive triggers are skipped entirely.
				if (!trigger.m_active)
				{
					continue;
				}
				// A trigger that has fired before is in progress: it is either ended or kept
				// going, and it does not fire again here.
				if (trigger.m_nbTurnTriggered > 0)
				{
					// A FIXED trigger ends after m_nbTurn turns, and a CONDITION trigger ends as
					// soon as its check on the owner fails.
					if ((trigger.m_duration == AbilityDuration.FIXED && trigger.m_nbTurnTriggered >= trigger.m_nbTurn) || (trigger.m_life == AbilityLife.CONDITION && !trigger.CheckCondition(a_owner)))
					{
						trigger.Untrigger(a_owner, a_other);
					}
					else
					{
						trigger.Continue(a_owner, a_other);
					}
					continue;
				}
				// A BEGINNING trigger fires only on its owner's first turn; other triggers fire
				// when Random.value falls below m_ratio, so a ratio of 0.3 fires about 30% of the
				// time.
				bool fire = trigger.m_life == AbilityLife.BEGINNING ? a_firstTurn : UnityEngine.Random.value < trigger.m_ratio;
				// An ACCESSORY trigger never fires while its owner has no weapon.
				if (trigger.m_life == AbilityLife.ACCESSORY && a_owner.actualWeapon == null)
				{
					fire = false;
				}
				// Only a Trigger call that returns true records an ability element naming it.
				if (fire && trigger.Trigger(a_owner, a_other))
				{
					XmlElement fired = a_action.OwnerDocument.CreateElement("ability");
					fired.SetAttribute("name", ability.m_name);
					a_action.AppendChild(fired);
				}
			}
		}
	}

	// One blow: damage from the attacker's strength, level and weapon against the defender's stamina
	// and armour; the defender may dodge it (speed) or block half of it (intelligence).
	private static void Blow(Chicken a_attacker, Chicken a_defender, XmlElement a_action)
	{
		// Example: strength 10, level 6 and a weapon of subtype 1 give 10 + 3 + (3 + 2) = 18.
		int attack = a_attacker.m_buffs[ChickenStat.strength] + a_attacker.m_stats[ChickenStat.level] / 2 + (a_attacker.actualWeapon != null ? 3 + 2 * a_attacker.actualWeapon.m_subType : 0);
		// Negative stamina counts as 0. Example: stamina 6 with armour and helmet gives 6 + 4 + 2
		// = 12.
		int defense = Math.Max(0, a_defender.m_buffs[ChickenStat.stamina]) + (a_defender.GetActualAccessory(typeAccessory.ARMOR) != -1 ? 4 : 0) + (a_defender.GetActualAccessory(typeAccessory.HELMET) != -1 ? 2 : 0);
		// Integer division: 18 * 20 / (20 + 12) = 360 / 32 = 11; damage is at least 1.
		int damage = Math.Max(1, attack * 20 / (20 + defense));
		Defense parry = Defense.None;
		// Range(20, 120) returns an int from 20 to 119, so a speed of 20 or less never dodges and
		// 120 or more always does.
		if (a_defender.m_buffs[ChickenStat.speed] > UnityEngine.Random.Range(20, 120))
		{
			parry = Defense.Dodge;
			damage = 0;
		}
		else if (a_defender.m_buffs[ChickenStat.intelligence] > UnityEngine.Random.Range(0, 100))
		{
			// A block is tried only after a failed dodge: intelligence above a random 0 to 99
			// halves the damage, keeping at least 1.
			parry = Defense.Block;
			damage = Math.Max(1, damage / 2);
		}
		// HP never drops below 0, which is what ends the turn loops.
		a_defender.m_buffs[ChickenStat.HP] = Math.Max(0, a_defender.m_buffs[ChickenStat.HP] - damage);
		XmlElement hit = a_action.OwnerDocument.CreateElement("hit");
		hit.SetAttribute("value", damage.ToString());
		hit.SetAttribute("defense", parry.ToString());
		// hp records the defender's HP after this blow, which the HUD shows during playback.
		hit.SetAttribute("hp", a_defender.m_buffs[ChickenStat.HP].ToString());
		a_action.AppendChild(hit);
	}

	/// <summary>
	/// Reverses GenerateFight's action writing. A missing fighter, weapon, value or hp attribute
	/// reads as empty and makes int.Parse throw, while a missing start, end or win reads as false.
	/// </summary>
	public static List<ChickenAction> ReadActions(XmlDocument a_fight)
	{
		List<ChickenAction> actions = new List<ChickenAction>();
		foreach (XmlElement node in a_fight.DocumentElement.SelectNodes("action"))
		{
			ChickenAction action = new ChickenAction();
			action.m_id_fighter = int.Parse(node.GetAttribute("fighter"));
			action.m_weapon = int.Parse(node.GetAttribute("weapon"));
			action.start = node.GetAttribute("start") == "1";
			action.end = node.GetAttribute("end") == "1";
			action.m_win = node.GetAttribute("win") == "1";
			foreach (XmlElement hit in node.SelectNodes("hit"))
			{
				action.m_hits.Add(int.Parse(hit.GetAttribute("value")));
				// The defense text must match a Defense name, as parry.ToString() writes it.
				action.m_defense.Add((Defense)Enum.Parse(typeof(Defense), hit.GetAttribute("defense")));
				action.m_opponentHP.Add(int.Parse(hit.GetAttribute("hp")));
			}
			action.nbAttack = action.m_hits.Count;
			foreach (XmlElement ability in node.SelectNodes("ability"))
			{
				action.m_abilities.Add(ability.GetAttribute("name"));
			}
			// In a generated fight, only the last action carries benefits.
			XmlElement benefits = (XmlElement)node.SelectSingleNode("benefits");
			if (benefits != null)
			{
				action.m_benefits = new FightBenefits(benefits);
			}
			actions.Add(action);
		}
		return actions;
	}

	/// <summary>
	/// Plays a fight on the fighting page: the player's chicken is the one of the fight that is his
	/// current chicken (else the first), the other becomes the opponent. A replay credits nothing.
	/// </summary>
	public void StartFight(XmlDocument a_fight, bool a_replay = false)
	{
		// The fighters are the chicken elements in document order; with fewer than two,
		// fighters[1] throws.
		List<Chicken> fighters = new List<Chicken>();
		foreach (XmlNode node in a_fight.DocumentElement.SelectNodes("chicken"))
		{
			Chicken chicken = new Chicken(false);
			chicken.SetFromXmlNode(node);
			fighters.Add(chicken);
		}
		Chicken mine = ChickenManager.Instance.CurrentChicken;
		// second is true when the player's current chicken is the second one written, which is the
		// generator's opponent side.
		bool second = mine != null && fighters[1].m_stats[ChickenStat.id] == mine.m_stats[ChickenStat.id];
		m_player = fighters[second ? 1 : 0];
		m_opponent = fighters[second ? 0 : 1];
		ChickenManager.Instance.Opponent = m_opponent;
		m_actions = ReadActions(a_fight);
		m_winnerId = int.Parse(a_fight.DocumentElement.GetAttribute("winner"));
		GUIManager.GotoMenu(GUIConstants.MenuType.FightingPage);
		// Any fight still playing is stopped before the new one starts.
		StopAllCoroutines();
		// !second tells PlayFight whether the benefits in the document belong to the player.
		StartCoroutine(PlayFight(!second, a_replay));
	}

	private IEnumerator PlayFight(bool a_playerFirst, bool a_replay)
	{
		m_playing = true;
		HudFight hud = (HudFight)GUIManager.GetHud(GUIConstants.HudType.Fight);
		ChickenViewer playerViewer = MenuManager.instance.m_chickenDisplayerPlayer.GetComponent<ChickenGraphicsSWF>().m_viewer;
		ChickenViewer opponentViewer = MenuManager.instance.m_chickenDisplayerOpponent.GetComponent<ChickenGraphicsSWF>().m_viewer;
		FightBenefits benefits = null;
		foreach (ChickenAction action in m_actions)
		{
			// The attacking side is found by comparing the action's fighter id with the player's
			// chicken.
			bool playerAttacks = action.m_id_fighter == m_player.m_stats[ChickenStat.id];
			ChickenViewer attacker = playerAttacks ? playerViewer : opponentViewer;
			ChickenViewer defender = playerAttacks ? opponentViewer : playerViewer;
			if (action.start)
			{
				hud.Reset(m_player, m_opponent);
			}
			// A weapon of -1 or an unknown id gives null, and its hit sound is played as
			// typeWeapon.NONE.
			ChickenAccessory weapon = ChickenAccessoryManager.GetAccessory(action.m_weapon, false);
			for (int i = 0; i < action.nbAttack; i++)
			{
				// The attack animations cycle: blows 0, 1, 2 and 3 play ATTACK1, ATTACK2, ATTACK3
				// and then ATTACK1 again.
				attacker.playAnim(ChickenClips.STATE.ATTACK1 + i % ChickenClips.NB_ATTACK);
				yield return new WaitForSeconds(BLOW_TIME);
				Defense parry = action.m_defense[i];
				defender.playAnim(parry == Defense.Dodge ? ChickenClips.STATE.DODGE : parry == Defense.Block ? ChickenClips.STATE.BLOCK : ChickenClips.STATE.HURT);
				if (parry == Defense.None)
				{
					defender.BlinkRed();
				}
				// The bar is chosen by !playerAttacks, which is true when the player's chicken is
				// the one being hit.
				hud.SetHP(!playerAttacks, action.m_opponentHP[i]);
				m_linkSound.playHitSound(weapon != null ? (typeWeapon)weapon.m_subType : typeWeapon.NONE, parry);
			}
			// The last benefits found in the actions are kept.
			if (action.m_benefits != null)
			{
				benefits = action.m_benefits;
			}
		}
		bool playerWon = m_winnerId == m_player.m_stats[ChickenStat.id];
		hud.ShowWinner(playerWon ? m_player : m_opponent);
		playerViewer.playAnim(playerWon ? ChickenClips.STATE.WIN : ChickenClips.STATE.LOSE);
		opponentViewer.playAnim(playerWon ? ChickenClips.STATE.LOSE : ChickenClips.STATE.WIN);
		// the second chicken's phone (a Bluetooth duel) works out its own result as the generator does
		if (!a_playerFirst)
		{
			// When the player's chicken was the generator's opponent, the document's benefits
			// belong to the other side, so they are recomputed here from this side's result.
			benefits = new FightBenefits(playerWon, m_opponent.m_stats[ChickenStat.level]);
		}
		if (!a_replay && benefits != null)
		{
			ApplyBenefits(benefits);
		}
		m_playing = false;
	}

	/// <summary>
	/// The benefits go to the player's current chicken (its evaluation) and money, saved.
	/// </summary>
	private void ApplyBenefits(FightBenefits a_benefits)
	{
		ChickenManager manager = ChickenManager.Instance;
		// XP goes to the evaluation stat, multiplied by m_xpFactor: 30 xp with a factor of 2 adds
		// 60.
		manager.CurrentChicken.m_stats[ChickenStat.evaluation] += a_benefits.m_xp * manager.m_xpFactor;
		manager.m_eggs += a_benefits.m_eggs;
		// Feathers are multiplied by m_featherFactor before AddLowMoney receives them.
		ChickenManager.AddLowMoney(a_benefits.m_feathers * manager.m_featherFactor);
	}
}
