using UnityEngine;
using System.Collections.Generic;


[System.Serializable]
public class LinkSoundAttack
{
	[SerializeField] public List<AudioClip> 	m_hitSoundsList;	
	[SerializeField] public AudioClip 			m_dodgeSound;	 
	[SerializeField] public List<AudioClip> 	m_groanSounds;	

	public void playHitSound(typeWeapon a_typeWeapon, Defense a_defense)
	{
		if (a_defense == Defense.Dodge)
		{
			MESound.PlayOneShot(m_dodgeSound, 1.0f);
		}
		else
		{
			// The weapon enum value is used directly as the list index, so m_hitSoundsList must
			// hold one clip per typeWeapon in enum order.
			MESound.PlayOneShot(m_hitSoundsList[(int)a_typeWeapon], 1.0f);
			// if the player is blocking he won't groan
			if (a_defense != Defense.Block)
				MESound.PlayOneShot(m_groanSounds[UnityEngine.Random.Range(0, m_groanSounds.Count)], 0.2f);
		}
	}
}

public class ChickenAction
{
	public List<Defense>			m_defense 		= new List<Defense>();
	public List<int> 				m_hits 			= new List<int>();
	public int 						m_id_fighter;
	public int 						nbAttack;
	public FightBenefits			m_benefits;
	/// <summary>
	/// -1 means no weapon is set.
	/// </summary>
	public int 						m_weapon 		= -1;
	public bool 					start;
	public bool 					end;
	public bool 					m_win;
	public List<int> 				m_opponentHP 	= new List<int>();
	public List<string> 			m_abilities 	= new List<string>();
	public Dictionary<int,List<string>> m_abilitiesOpponent = new Dictionary<int,List<string>>();
}
