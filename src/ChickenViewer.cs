/*
 * Shows one Chicken model as a set of ChickenClips movie clips on this GameObject. SetParameters
 * or SetChicken must run first with a non-null chicken: it parents and places the object, then
 * fetches or reuses clips for the chicken's category and head-only mode. It then attaches
 * accessories, body parts and colors from the model and starts the stand animation. Most other
 * methods read m_chickenClips, so they need those clips to exist. Temporary accessories and parts
 * overlay the model's look, and BlinkRed tints the five color slots red for 0.2 seconds before
 * restoring the model colors.
 */
#define BE_DEBUG
using UnityEngine;
using System.Collections;
using System;
using BulkyPix.Unity;

public class ChickenViewer : MonoBehaviour
{
	/// <summary>
	/// Clips owned by this viewer. Release frees them, and SetChicken replaces them when the
	/// category or head-only mode changes. The field is null after Release or after SetChicken with
	/// a null chicken.
	/// </summary>
	private ChickenClips m_chickenClips;
	private Chicken m_currentChicken;
	private bool m_headOnly;
	/// <summary>
	/// Set by SetTempAccessorie and cleared by InitChickenFromModel, but only in the non-rabbit
	/// branch.
	/// </summary>
	private bool m_hasTempAccessory;

	public virtual void OnDestroy()
	{
		Release();
	}

	/// <summary>
	/// Nulls the field after releasing, so a second call does nothing and the next SetChicken
	/// fetches new clips.
	/// </summary>
	public void Release()
	{
		if (m_chickenClips != null)
		{
			m_chickenClips.Release();
		}
		m_chickenClips = null;
	}

	public void SetParameters(Chicken _chickenToShow, Transform _chickenParent, Vector3 _chickenPosition, int _layer, bool _headOnly = false, bool _miniHead = true, float _offsetZ = -10)
	{
		SetPosition(_chickenParent, _chickenPosition, _offsetZ);
		SetChicken(_chickenToShow, _headOnly, _miniHead);
		SetLayer(_layer);
	}

	public void SetPosition(Transform _chickenParent, Vector3 _chickenPosition, float _offsetZ = -10)
	{
		transform.parent = _chickenParent;
		transform.position = _chickenPosition;
		// Setting the world position first keeps x and y where the caller asked under the new
		// parent; only the local z is then forced, for example to -10 by default.
		transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, _offsetZ);
	}

	public void SetLayer(int _layer)
	{
		// Sets the layer on this GameObject only, not on its children.
		gameObject.layer = _layer;
	}

	public void SetChicken(Chicken _chickenToShow, bool _headOnly = false, bool _miniHead = true)
	{
		m_currentChicken = _chickenToShow;
		m_headOnly = _headOnly;

		//Name
		string name = "noChicken";
		// A null chicken names the object "noChicken", then releases the clips and returns before
		// any clip work.
		if (_chickenToShow != null)
		{
			name = _chickenToShow.m_name;
		}
		gameObject.name = name;

		//Clips
		if (m_currentChicken == null)
		{
			Release();
			return;
		}

		// Existing clips are reused only when both the category and the head-only flag match;
		// otherwise they are released and rebuilt.
		if (m_chickenClips == null || m_chickenClips.category != m_currentChicken.CATEGORY || m_chickenClips.headOnly != _headOnly)
		{
			Release();
			m_chickenClips = ChickenClips.GetChickenClips(gameObject, m_currentChicken.CATEGORY, _headOnly);
		}

		//Accessories
		InitChickenFromModel();

		//First Anim
		playAnim(ChickenClips.STATE.STAND);

		//FX
		SetFireFXVisible(false);

		//Flip
		if (_headOnly && _miniHead)
		{
			// Sets the magnitude to 0.7 on x and y but keeps each axis's sign, so a Flip done
			// earlier survives. For example, x = -1 becomes -0.7.
			transform.localScale = new Vector3(0.7f * (transform.localScale.x > 0 ? 1 : -1), 0.7f * (transform.localScale.y > 0 ? 1 : -1), 1 * (transform.localScale.z > 0 ? 1 : -1));
		}
		else
		{
			transform.localScale = new Vector3(1 * (transform.localScale.x > 0 ? 1 : -1), 1 * (transform.localScale.y > 0 ? 1 : -1), 1 * (transform.localScale.z > 0 ? 1 : -1));
		}
	}

	public void InitChickenFromModel()
	{
		// Rabbits only get a color tint. Accessories are untouched, and m_hasTempAccessory is not
		// cleared.
		if (m_currentChicken.CATEGORY == ChickenDefines.CATEGORY.RABBIT)
		{
			InitColors();
		}
		else
		{
			//Get Indices
			int armorId = m_currentChicken.GetActualAccessory(typeAccessory.ARMOR);
			int helmetId = m_currentChicken.GetActualAccessory(typeAccessory.HELMET);
			// With no weapon the frame is -1, which SetAllClipToIndex turns into hiding every
			// weapon clip.
			int weaponFrame = m_currentChicken.actualWeapon != null ? m_currentChicken.actualWeapon.m_frame : -1;

			//Set
			SetAllClipToIndex(m_chickenClips.weapon, weaponFrame, true);

			m_chickenClips.AttachArmors(ChickenAccessoryManager.GetFrameForAccessorieById(armorId));
			m_chickenClips.AttachHelmets(ChickenAccessoryManager.GetFrameForAccessorieById(helmetId));

			m_chickenClips.AttachWattles(m_currentChicken.m_typeBeak);
			m_chickenClips.AttachFoot(m_currentChicken.m_typePaws);
			m_chickenClips.AttachCombs(m_currentChicken.m_typeComb);

			InitColors();

			m_hasTempAccessory = false;
		}
	}

	public void InitColors()
	{
		if (m_currentChicken.CATEGORY == ChickenDefines.CATEGORY.RABBIT)
		{
			// The true argument also collects elements on inactive children.
			UMovieClipElement[] elements = m_chickenClips.rootClip.GetComponentsInChildren<UMovieClipElement>(true);
			if (elements.Length > 0)
			{
				foreach (UMovieClipElement elem in elements)
				{
					elem.Color = m_currentChicken.SkinColor;
				}
			}
		}
		else
		{
			Color body = m_currentChicken.SkinColor;
			Color comb = m_currentChicken.CombColor;
			Color paws = m_currentChicken.PawsColor;
			Color beak = m_currentChicken.BeakColor;
			Color eyes = m_currentChicken.EyesColor;

			// The array position is the color slot passed to SetColor: 0 body, 1 comb, 2 beak, 3
			// paws, 4 eyes.
			Color[] colors = new [] { body, comb, beak, paws, eyes };

			for (int i = 0; i < colors.Length; ++i)
			{
				m_chickenClips.SetColor(i, colors[i]);
			}
		}
	}

	/// <summary>
	/// With _invisible true, a negative index hides the clips. With it false, the index is clamped,
	/// so -1 shows the clips at state 0. Null entries are skipped.
	/// </summary>
	private void SetAllClipToIndex(UMovieClipBase[] _tabClip, int _index, bool _invisible = true)
	{
		int useIndex;
		if (_invisible)
		{
			useIndex = _index; //-1 => invisible
		}
		else
		{
			useIndex = Math.Max(0, _index);
		}

		foreach (UMovieClip mc in _tabClip)
		{
			if (mc == null)
			{
				continue;
			}
			if (useIndex < 0)
			{
				mc.Visible = false;
			}
			else
			{
				mc.Visible = true;
				mc.SetState(useIndex);
			}
		}
	}

	public void SetTempAccessorie(typeAccessory _type, int _frame)
	{
		// Restores the model's look first, so a temporary item of another type applied earlier
		// does not stay attached.
		if (HasTempAccessory)
		{
			InitChickenFromModel();
		}

		//Set
		switch (_type)
		{
		case typeAccessory.ARMOR:
			m_chickenClips.AttachArmors(_frame);
			break;
		case typeAccessory.HELMET:
			m_chickenClips.AttachHelmets(_frame);
			break;
		case typeAccessory.WEAPON:
			// A negative frame here hides the weapon clips.
			SetAllClipToIndex(m_chickenClips.weapon, _frame);
			break;
		}

		m_hasTempAccessory = true;
	}

	/// <summary>
	/// Does not set m_hasTempAccessory, so these changes are not undone by the next
	/// SetTempAccessorie. Each attached part is recolored with the model's color for that part.
	/// </summary>
	public void SetTempAppearence(typeMember _type, int _frame)
	{
		switch (_type)
		{
		case typeMember.BEAK:
			m_chickenClips.AttachWattles(_frame);
			m_chickenClips.SetColor((int)ChickenClips.COLOR.BEAK, m_currentChicken.BeakColor);
			break;
		case typeMember.COMB:
			m_chickenClips.AttachCombs(_frame);
			m_chickenClips.SetColor((int)ChickenClips.COLOR.COMB, m_currentChicken.CombColor);
			break;
		case typeMember.PAWS:
			m_chickenClips.AttachFoot(_frame);
			m_chickenClips.SetColor((int)ChickenClips.COLOR.PAWS, m_currentChicken.PawsColor);
			break;
		}
	}

	public void Flip()
	{
		// Negates the whole object's x scale. SetFlipped instead sets the sign of the root clip's
		// x scale absolutely.
		gameObject.transform.localScale = new Vector3(-gameObject.transform.localScale.x, gameObject.transform.localScale.y, gameObject.transform.localScale.z);
	}

	public bool IsHeadOnly
	{
		get
		{
			if (m_chickenClips != null)
			{
				// Refreshes the cached flag from the clips when they exist; after Release it
				// returns the last cached value.
				m_headOnly = m_chickenClips.headOnly;
			}
			return m_headOnly;
		}
	}

	public UMovieClip GetMovieClip()
	{
		return m_chickenClips.rootClip;
	}

	public string GetAnimationName(ChickenClips.STATE _animId)
	{
		int index = (int)_animId;
		// Only the upper bound is asserted.
		BEDebug.Assert(index < ChickenClips.ANIMATIONS.Length, "GetAnimationName - Index out of range : " + index);
		return ChickenClips.ANIMATIONS[index];
	}

	public string GetAnimationMovieClipName(ChickenClips.STATE _animId)
	{
		int index = (int)_animId;
		BEDebug.Assert(index < ChickenClips.CLIP_TAG.Length, "GetAnimationMovieClipName - Index out of range : " + index);
		return ChickenClips.CLIP_TAG[index];
	}

	public ChickenClips.STATE GetAnimationId(string _animationName)
	{
		// Exact, case-sensitive match. An unknown name gives -1, which is cast to STATE after the
		// assert.
		int index = Array.FindIndex(ChickenClips.ANIMATIONS, delegate(string s)
		{
			return s.Equals(_animationName);
		});
		BEDebug.Assert(index != -1, "GetAnimationId - Animation not found : " + _animationName);
		return (ChickenClips.STATE)index;
	}

	public Vector3 GetCurrentWeaponPosition()
	{
		UMovieClip currentClip = GetCurrentAnimationMovieClip();
		UMovieClip weaponClip = currentClip.FindByTag(ChickenClips.MC_WEAPON) as UMovieClip;
		BEDebug.Assert(weaponClip != null, "GetCurrentWeaponPosition - Weapon Movie Clip not found for anim : " + m_chickenClips.rootClip.CurrentState);
		return weaponClip.transform.position;
	}

	public UMovieClip GetCurrentAnimationMovieClip()
	{
		// Head-only clips do not fill the states array, so indexing it would fail.
		BEDebug.Assert(!m_chickenClips.headOnly, "GetCurrentAnimationMovieClip - Head only => CLIP[] not filled.");

		int currentAnim = m_chickenClips.rootClip.CurrentState;
		UMovieClip currentClip = m_chickenClips.states[currentAnim];
		return currentClip;
	}

	public float GetCurrentAnimationLength()
	{
		BEDebug.Assert(!m_chickenClips.headOnly, "GetCurrentAnimationMovieClip - Head only => CLIP[] not filled.");

		int currentAnim = m_chickenClips.rootClip.CurrentState;

		UMovieClip currentClip = m_chickenClips.states[currentAnim];

		return Utils.GetUpperAnimationTime(currentClip.gameObject);
	}

	public void SetFlipped(bool _flipped)
	{
		Vector3 tmpScale = m_chickenClips.rootClip.transform.localScale;
		// For example, x = -2 with _flipped false becomes 2, and with true becomes -2.
		tmpScale.x = Math.Abs(tmpScale.x) * (_flipped ? -1 : 1);
		m_chickenClips.rootClip.transform.localScale = tmpScale;
	}

	public ChickenClips.STATE GetCurrentState()
	{
		return (ChickenClips.STATE)GetMovieClip().CurrentState;
	}

	public void playAnim(ChickenClips.STATE _state)
	{
		// Asking for the state already playing rewinds and plays it again instead of leaving it
		// running.
		if (GetMovieClip().CurrentState == (int)_state)
		{
			//Force restart
			GetMovieClip().Rewind();
			GetMovieClip().Play();
		}
		else
		{
			GetMovieClip().SetState((int)_state);
		}
	}

	public void Pause(bool toPause)
	{
		UMovieClip currentClip = GetCurrentAnimationMovieClip();
		// Acts only on the clip for the current state.
		Utils.EnableAnimationRecursively(currentClip.gameObject, !toPause);
	}

	public int GetAttackHitFrame(ChickenClips.STATE _state)
	{
		BEDebug.Assert((int)_state >= (int)ChickenClips.STATE.ATTACK1 && (int)_state < (int)ChickenClips.STATE.ATTACK1 + ChickenClips.NB_ATTACK);
		// The table is indexed from ATTACK1, so ATTACK1 + 1 reads entry 1.
		return ChickenClips.ATTACK_HIT_FRAME[(int)_state - (int)ChickenClips.STATE.ATTACK1];
	}

	public void SetAttackFxVisible(bool _visible)
	{
	}

	public void SetFireFXVisible(bool _visible)
	{
		foreach (UMovieClip fxClip in m_chickenClips.fxFire)
		{
			fxClip.Visible = _visible;
		}
	}

	public System.Collections.IEnumerator onBlickRed()
	{
		// The model colors are read before tinting, so the restore uses the model's values rather
		// than the tint.
		Color body = m_currentChicken.SkinColor;
		Color comb = m_currentChicken.CombColor;
		Color paws = m_currentChicken.PawsColor;
		Color beak = m_currentChicken.BeakColor;
		Color eyes = m_currentChicken.EyesColor;

		// The order is body, comb, beak, paws, eyes, the same slot order InitColors uses.
		Color[] colors = new [] { body, comb, beak, paws, eyes };

		for (int i = 0; i < colors.Length; ++i)
		{
			m_chickenClips.SetColor(i, Color.red);
		}
		// WaitForSeconds uses scaled time, so a zero timeScale holds the red tint.
		yield return new WaitForSeconds(0.2f);

		for (int i = 0; i < colors.Length; ++i)
		{
			m_chickenClips.SetColor(i, colors[i]);
		}
	}

	public void BlinkRed()
	{
		// Started by name, so the string must match the coroutine method exactly.
		StartCoroutine("onBlickRed");
	}

	public bool HasTempAccessory
	{
		get
		{
			return m_hasTempAccessory;
		}
	}
}
