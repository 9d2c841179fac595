using System;
using System.Collections.Generic;
using BulkyPix.Unity;
using UnityEngine;

/// <summary>
/// A chicken's clips, built from the view of its category, head only or full body
/// (Resources/chicken_models/CLIP_mc_&lt;category&gt;[_head]_prefab): the root clip has one state per
/// animation; the full body has a clip per state, each with its weapon clip; accessories and body
/// parts are shown at a frame; colour slots tint the elements.
/// </summary>
public class ChickenClips
{
	public enum STATE
	{
		STAND,
		WALK,
		ATTACK1,
		ATTACK2,
		ATTACK3,
		HURT,
		DODGE,
		BLOCK,
		WIN,
		LOSE
	}

	/// <summary>
	/// The colour slots, in SetColor's order.
	/// </summary>
	public enum COLOR
	{
		BODY,
		COMB,
		BEAK,
		PAWS,
		EYES
	}

	public static string[] ANIMATIONS = { "stand", "walk", "attack1", "attack2", "attack3", "hurt", "dodge", "block", "win", "lose" };
	public static string[] CLIP_TAG = { "mc_stand", "mc_walk", "mc_attack1", "mc_attack2", "mc_attack3", "mc_hurt", "mc_dodge", "mc_block", "mc_win", "mc_lose" };
	public const string MC_WEAPON = "mc_arme";
	public const int NB_ATTACK = 3;
	public static int[] ATTACK_HIT_FRAME = { 6, 8, 7 };
	private static string[] COLOR_TAG = { "color_body", "color_comb", "color_beak", "color_paws", "color_eyes" };

	public ChickenDefines.CATEGORY category;
	public bool headOnly;
	public UMovieClip rootClip;
	public UMovieClip[] states = new UMovieClip[0];
	public UMovieClipBase[] weapon;
	public UMovieClipBase[] fxFire;

	public static ChickenClips GetChickenClips(GameObject a_parent, ChickenDefines.CATEGORY a_category, bool a_headOnly)
	{
		ChickenClips clips = new ChickenClips();
		clips.category = a_category;
		clips.headOnly = a_headOnly;
		clips.rootClip = UMovieClip.Load("chicken_models/CLIP_mc_" + a_category.ToString().ToLower() + (a_headOnly ? "_head" : "") + "_prefab");
		clips.rootClip.transform.parent = a_parent.transform;
		if (!a_headOnly)
		{
			clips.states = Array.ConvertAll(CLIP_TAG, (string tag) => (UMovieClip)clips.rootClip.FindByTag(tag));
		}
		clips.weapon = clips.Tagged(MC_WEAPON);
		clips.fxFire = clips.Tagged("mc_fx_feu");
		return clips;
	}

	public void Release()
	{
		if (rootClip != null)
		{
			UnityEngine.Object.Destroy(rootClip.gameObject);
		}
		rootClip = null;
	}

	private UMovieClipBase[] Tagged(string a_tag)
	{
		return Array.FindAll(rootClip.GetComponentsInChildren<UMovieClipBase>(true), (UMovieClipBase clip) => clip.name == a_tag);
	}

	// shows the tagged clips at that frame, hides them for a negative one
	private void Attach(string a_tag, int a_frame)
	{
		foreach (UMovieClip clip in Tagged(a_tag))
		{
			clip.Visible = a_frame >= 0;
			if (a_frame >= 0)
			{
				clip.SetState(a_frame);
			}
		}
	}

	public void AttachArmors(int a_frame)
	{
		Attach("mc_armure", a_frame);
	}

	public void AttachHelmets(int a_frame)
	{
		Attach("mc_casque", a_frame);
	}

	public void AttachWattles(int a_frame)
	{
		Attach("mc_barbillons", a_frame);
	}

	public void AttachFoot(int a_frame)
	{
		Attach("mc_pattes", a_frame);
	}

	public void AttachCombs(int a_frame)
	{
		Attach("mc_crete", a_frame);
	}

	public void SetColor(int a_slot, Color a_color)
	{
		foreach (UMovieClipElement element in rootClip.GetComponentsInChildren<UMovieClipElement>(true))
		{
			if (element.name == COLOR_TAG[a_slot])
			{
				element.Color = a_color;
			}
		}
	}
}
