using UnityEngine;

/// <summary>
/// A fight displayer's graphics: a full-body viewer of the player's chicken, or of the opponent
/// facing it.
/// </summary>
public class ChickenGraphicsSWF : MonoBehaviour
{
	public bool m_isPlayer;
	public ChickenViewer m_viewer;

	public void Init()
	{
		Chicken chicken = m_isPlayer ? ChickenFight.Instance.m_player ?? ChickenManager.Instance.m_ChickenPlayer : ChickenManager.Instance.Opponent;
		if (m_viewer == null)
		{
			m_viewer = new GameObject().AddComponent<ChickenViewer>();
		}
		m_viewer.SetParameters(chicken, transform, transform.position, gameObject.layer);
		if (!m_isPlayer)
		{
			m_viewer.SetFlipped(true);
		}
	}

	/// <summary>
	/// Back to standing, with or without the fire and attack effects.
	/// </summary>
	public void ResetDisplay(bool a_fire, bool a_attackFx)
	{
		m_viewer.SetFireFXVisible(a_fire);
		m_viewer.SetAttackFxVisible(a_attackFx);
		m_viewer.playAnim(ChickenClips.STATE.STAND);
	}

	public void Release()
	{
		if (m_viewer != null)
		{
			Destroy(m_viewer.gameObject);
		}
		m_viewer = null;
	}
}
