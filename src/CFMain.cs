using UnityEngine;

/// <summary>
/// The game's entry: the object the host creates. Its Awake creates the scene's objects, and the
/// menu then opens the start screen.
/// </summary>
public class CFMain : MonoBehaviour
{
	public static CFMain Instance;

	public GUIConstants.MenuType m_startMenu = GUIConstants.MenuType.Bonus;

	void Awake()
	{
		Instance = this;
		new GameObject("GUIManager").AddComponent<GUIManager>();
		new GameObject("PopupManager").AddComponent<PopupManager>();
		MEMenu.Check().m_startPage = m_startMenu.ToString();
	}
}
