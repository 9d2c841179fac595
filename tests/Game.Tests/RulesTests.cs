using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using Xunit;

public class RulesTests : EngineTest
{
	[Fact]
	public void DopingReadsBoostsBonusesPricesAndFrame()
	{
		XmlDocument doc = new XmlDocument();
		doc.LoadXml("<dopings>" +
			"<doping id=\"7\" name=\"seed_gold\" frame=\"3\" category=\"2\" price=\"150\" highPrice=\"4\">" +
			"<bonus stat=\"moral\" type=\"1\" value=\"25\"/><boost stat=\"stamina\" value=\"5\"/><boost stat=\"HP\" value=\"10\"/></doping>" +
			"<doping id=\"8\" name=\"pill\" frame=\"1\"><boost stat=\"speed\" value=\"2\"/></doping></dopings>");
		Doping seed = new Doping(doc.DocumentElement.ChildNodes[0]);
		Assert.Equal(new object[] { 7, "seed_gold", 3, 2, 150, 4 }, new object[] { seed.m_id, seed.m_name, seed.m_frame, seed.m_category, seed.m_price, seed.m_highPrice });
		Assert.Equal(ChickenStat.moral, seed.m_link);
		Assert.Equal(new Dictionary<ChickenStat, int> { { ChickenStat.stamina, 5 }, { ChickenStat.HP, 10 } }, seed.m_boosts);
		Assert.Equal(new Dictionary<int, int> { { 1, 25 } }, seed.m_bonus);

		Doping pill = new Doping(doc.DocumentElement.ChildNodes[1]);
		Assert.Equal(new[] { 0, 0, 0 }, new[] { pill.m_category, pill.m_price, pill.m_highPrice });
		Assert.Equal(ChickenStat.speed, pill.m_link);
	}

	[Fact]
	public void HitSoundsFollowTheWeaponAndTheDefense()
	{
		LinkSoundAttack link = new LinkSoundAttack();
		link.m_hitSoundsList = new List<AudioClip>();
		foreach (string name in new[] { "hit_none", "hit_blade", "hit_blunt", "hit_spear" })
			link.m_hitSoundsList.Add(new AudioClip { name = name });
		link.m_dodgeSound = new AudioClip { name = "dodge" };
		link.m_groanSounds = new List<AudioClip> { new AudioClip { name = "groan" } };

		link.playHitSound(typeWeapon.BLUNT, Defense.None);
		link.playHitSound(typeWeapon.BLADE, Defense.Block);
		link.playHitSound(typeWeapon.SPEAR, Defense.Dodge);
		Assert.Equal(new[] { "hit_blunt", "groan", "hit_blade", "dodge" }, AudioSource.Played);
	}

	[Fact]
	public void ChickenXmlRoundTrips()
	{
		XmlDocument doc = new XmlDocument();
		doc.LoadXml("<root><chicken name=\"Roxy\" id=\"3\" level=\"4\" HP=\"90\"><accessory id=\"12\" type=\"0\" subtype=\"2\" frame=\"3\"/></chicken></root>");
		Chicken chicken = new Chicken(false);
		chicken.SetFromXmlNode(doc.DocumentElement.FirstChild);

		System.Text.StringBuilder text = new System.Text.StringBuilder();
		using (XmlWriter writer = XmlWriter.Create(text))
		{
			writer.WriteStartElement("root");
			chicken.generateXML(writer, -1);
			writer.WriteEndElement();
		}
		doc.LoadXml(text.ToString());
		Chicken copy = new Chicken(false);
		copy.SetFromXmlNode(doc.GetElementsByTagName("chicken")[0]);
		Assert.Equal("Roxy", copy.m_name);
		Assert.Equal(chicken.m_stats, copy.m_stats);
		Assert.Equal(90, copy.m_buffs[ChickenStat.HP]);
		Assert.Equal(new[] { 12, 2, 3 }, new[] { copy.actualWeapon.m_id, copy.actualWeapon.m_subType, copy.actualWeapon.m_frame });
	}

	[Fact]
	public void MEVec2AndMEMaths()
	{
		MEVec2 v = new MEVec2(3, 4);
		Assert.Equal(5, v.Magnitude);
		Assert.Equal("3.5", v.Up.ToString());
		Assert.Equal("3.3", v.Down.ToString());
		Assert.Equal("2.4", v.Left.ToString());
		Assert.Equal("4.4", v.Right.ToString());
		Assert.Equal(new Vector2(3, 4), v.ToVector2());

		Rect moved = MEMaths.RectMove(new Rect(1, 2, 10, 10), new Vector2(2, 3));
		Assert.Equal(new Vector2(3, 5), MEMaths.RectPosition(moved));
		Vector3 up = new Vector3(0, 1, 0);
		Assert.Equal(3f, MEMaths.SignedDistancePlanePoint(up, new Vector3(0, 1, 0), new Vector3(5, 4, 2)));
		Assert.Equal(new Vector3(5, 1, 2), MEMaths.ProjectPointOnPlane(up, new Vector3(0, 1, 0), new Vector3(5, 4, 2)));
		Assert.Equal(new Vector3(0, 0, 2), MEMaths.SetVectorLength(new Vector3(0, 0, 5), 2));
	}
}
