using UnityEngine;

/// <summary>
/// Holds the two chicken displayers of the fights, the player's on the left and the opponent's on
/// the right; they stay hidden until a fighting page shows them.
/// </summary>
public class MenuManager : MonoBehaviour
{
	public static MenuManager instance;

	public GameObject m_chickenDisplayerPlayer;
	public GameObject m_chickenDisplayerOpponent;

	void Awake()
	{
		instance = this;
		m_chickenDisplayerPlayer = CreateDisplayer("ChickenDisplayerPlayer", true, -200);
		m_chickenDisplayerOpponent = CreateDisplayer("ChickenDisplayerOpponent", false, 200);
	}

	private GameObject CreateDisplayer(string a_name, bool a_isPlayer, float a_x)
	{
		GameObject displayer = new GameObject(a_name);
		displayer.transform.parent = transform;
		displayer.transform.localPosition = new Vector3(a_x, 0, 0);
		displayer.AddComponent<ChickenGraphicsSWF>().m_isPlayer = a_isPlayer;
		displayer.SetActive(false);
		return displayer;
	}
}
