/*
 * Tests the chicken display. ChickenPreview fills the name, level and skill texts of a loaded
 * screen clip and puts one ChickenViewer in place of a placeholder clip. ChickenViewer builds a
 * clip tree from a Chicken model read from XML, sets clip states for accessories and body parts,
 * tints colour slots, plays animations, flips and blinks red. Read, which turns the XML into a
 * Chicken, is inherited from EngineTest.
 */
using System;
using BulkyPix.Unity;
using UnityEngine;
using Xunit;

public class ViewerTests : EngineTest
{
	/// <summary>
	/// The expected clip states below follow from these attributes. For example, comb="3" gives
	/// mc_crete state 3 and paws="1" gives mc_pattes state 1.
	/// </summary>
	private const string ROXY = "<chicken name=\"Roxy\" id=\"11\" level=\"16\" strength=\"40\" category=\"2\" beak=\"2\" paws=\"1\" comb=\"3\" skinColor=\"#E0C080\" combColor=\"#D03020\" beakColor=\"#F0B020\" pawsColor=\"#F0A030\" eyesColor=\"#202020\">" +
		"<accessory id=\"101\" type=\"0\" subtype=\"2\" frame=\"3\"/><accessory id=\"102\" type=\"1\" subtype=\"0\" frame=\"2\"/><accessory id=\"103\" type=\"2\" subtype=\"0\" frame=\"1\"/></chicken>";

	private static UMovieClip[] Tagged(Component a_root, string a_tag)
	{
		// The search includes inactive children, so hidden clips are found too, and it matches on
		// the GameObject name.
		return Array.FindAll(a_root.GetComponentsInChildren<UMovieClip>(true), c => c.name == a_tag);
	}

	private static Color Slot(Component a_root, string a_slot)
	{
		return Array.Find(a_root.GetComponentsInChildren<UMovieClipElement>(true), e => e.name == a_slot).Color;
	}

	[Fact]
	public void PreviewShowsNameLevelSkillsAndAViewerInPlaceOfThePlaceholder()
	{
		UMovieClip view = UMovieClip.Load("chicken_interface/CLIP_mc_ecran_selection_combattant_prefab");
		UMovieClipBase placeholder = view.FindByTag("mc_fake_poulet");
		ChickenPreview preview = new ChickenPreview(Read(ROXY));
		preview.SetClipSkills((UMovieClip)view.FindByTag("mc_encart_comp"));
		preview.SetClipName(view, "mc_txt_name_poulet");
		preview.SetClipLevel(view, "mc_txt_level");
		preview.SetClipChickenViewer(view, "mc_fake_poulet", true);
		// The repeated call is deliberate: the Single assertion shows that a second call reuses
		// the viewer instead of adding another one.
		preview.SetClipChickenViewer(view, "mc_fake_poulet", true);

		Assert.Single(view.GetComponentsInChildren<ChickenViewer>(true));
		Assert.False(placeholder.Visible);
		Assert.Equal(placeholder.transform.position.x, preview.chickenViewer.transform.position.x);
		Assert.Equal("Roxy", view.FindByTag("mc_txt_name_poulet").Text);
		Assert.Equal("Lv. 16", view.FindByTag("mc_txt_level").Text);
		// The fifth UMovieClip under mc_encart_comp holds the strength value, 40 for ROXY.
		Assert.Equal("40", view.FindByTag("mc_encart_comp").GetComponentsInChildren<UMovieClip>()[4].Text);
		Assert.Equal("Roxy", preview.chickenViewer.name);

		// Changing the chicken rewrites the texts already bound, with no new SetClip calls.
		preview.SetChicken(Read("<chicken name=\"Pepite\" id=\"12\" level=\"3\" strength=\"14\" category=\"1\"/>"));
		Assert.Equal("Pepite", view.FindByTag("mc_txt_name_poulet").Text);
		Assert.Equal("Lv. 3", view.FindByTag("mc_txt_level").Text);
		preview.ShowGain(ChickenStat.strength, 2);
		// ShowGain appends the gain to the current strength, so 14 and 2 give "14 (+2)".
		Assert.Equal("14 (+2)", view.FindByTag("mc_encart_comp").GetComponentsInChildren<UMovieClip>()[4].Text);
		Assert.True(preview.chickenViewer.IsHeadOnly);
		Assert.Equal("mc_chick_head", preview.chickenViewer.GetMovieClip().name);

		// A null chicken empties the name, renames the viewer noChicken and leaves it with no
		// clips.
		preview.SetChicken(null);
		Assert.Equal("", view.FindByTag("mc_txt_name_poulet").Text);
		Assert.Equal("noChicken", preview.chickenViewer.name);
		Assert.Empty(preview.chickenViewer.GetComponentsInChildren<UMovieClip>(true));
	}

	[Fact]
	public void ViewerShowsTheModelAnimatesAndBlinksRed()
	{
		Chicken roxy = Read(ROXY);
		ChickenViewer viewer = new GameObject().AddComponent<ChickenViewer>();
		viewer.SetChicken(roxy);
		UMovieClip root = viewer.GetMovieClip();
		Assert.All(Tagged(root, ChickenClips.MC_WEAPON), w => Assert.Equal(3, w.CurrentState));
		Assert.Equal(new[] { 2, 1, 2, 1, 3 }, Array.ConvertAll(new[] { "mc_armure", "mc_casque", "mc_barbillons", "mc_pattes", "mc_crete" }, t => Tagged(root, t)[0].CurrentState));
		Assert.Equal(roxy.BeakColor, Slot(root, "color_beak"));
		Assert.Equal(roxy.PawsColor, Slot(root, "color_paws"));

		viewer.playAnim(ChickenClips.STATE.ATTACK2);
		Assert.Equal(ChickenClips.STATE.ATTACK2, viewer.GetCurrentState());
		// Playing the current state again keeps it and keeps the clip playing. ATTACK2 lasts 0.7.
		viewer.playAnim(ChickenClips.STATE.ATTACK2);
		Assert.Equal(ChickenClips.STATE.ATTACK2, viewer.GetCurrentState());
		Assert.True(root.IsPlaying);
		Assert.Equal(0.7f, viewer.GetCurrentAnimationLength());
		viewer.SetFlipped(true);
		// A second SetFlipped(true) still leaves the root scale at -1, while Flip acts on the
		// viewer's own transform.
		viewer.SetFlipped(true);
		Assert.Equal(-1f, root.transform.localScale.x);
		viewer.Flip();
		Assert.Equal(-1f, viewer.transform.localScale.x);

		// These temporary changes override the model until InitChickenFromModel restores it. ARMOR
		// 5 leaves mc_armure at state 2 here, and WEAPON -1 hides the weapon.
		viewer.SetTempAccessorie(typeAccessory.ARMOR, 5);
		viewer.SetTempAccessorie(typeAccessory.WEAPON, -1);
		Assert.Equal(2, Tagged(root, "mc_armure")[0].CurrentState);
		Assert.False(Tagged(root, ChickenClips.MC_WEAPON)[0].Visible);
		viewer.SetTempAppearence(typeMember.COMB, 4);
		Assert.Equal(4, Tagged(root, "mc_crete")[0].CurrentState);
		viewer.InitChickenFromModel();
		Assert.True(Tagged(root, ChickenClips.MC_WEAPON)[0].Visible);
		Assert.Equal(3, Tagged(root, "mc_crete")[0].CurrentState);

		viewer.BlinkRed();
		Assert.Equal(Color.red, Slot(root, "color_beak"));
		// Ten frames are enough for the red tint to end and the model's beak and paw colours to
		// return.
		Engine.Frames(10);
		Assert.Equal(roxy.BeakColor, Slot(root, "color_beak"));
		Assert.Equal(roxy.PawsColor, Slot(root, "color_paws"));

		roxy.m_wornAccessories.Clear();
		// SetChicken rereads the model, so with the worn accessories cleared, the weapon and
		// armour clips are hidden.
		viewer.SetChicken(roxy);
		Assert.All(Tagged(viewer, ChickenClips.MC_WEAPON), w => Assert.False(w.Visible));
		Assert.All(Tagged(viewer, "mc_armure"), w => Assert.False(w.Visible));

		Chicken rabbit = Read("<chicken name=\"Bunny\" id=\"9\" category=\"3\" skinColor=\"#808080\"/>");
		viewer.SetChicken(rabbit);
		// For this category-3 model, every colour element takes the skin colour.
		Assert.All(viewer.GetComponentsInChildren<UMovieClipElement>(true), e => Assert.Equal(rabbit.SkinColor, e.Color));
		Assert.Empty(Engine.Errors);
	}
}
