/// <summary>
/// A screen of the game, opened by GUIManager.GotoMenu with its parameters.
/// </summary>
public class MenuBase : InterfaceBase
{
	protected const string BTN_BACK = "btn_back";

	/// <summary>
	/// Where the back button goes when there is no previous screen.
	/// </summary>
	protected GUIConstants.MenuType m_backMenu = GUIConstants.MenuType.Main;

	public MenuBase(GUIConstants.MenuType a_type, string a_assetName)
	{
		m_interfaceID = (int)a_type;
		m_assetName = a_assetName;
	}

	public GUIConstants.MenuType menuType
	{
		get { return (GUIConstants.MenuType)m_interfaceID; }
	}

	public GUIConstants.MenuType BackMenu
	{
		get { return m_backMenu; }
	}

	public virtual void SetParams(params object[] parameters)
	{
	}

	public virtual void Refresh()
	{
	}

	protected virtual void InitMusic()
	{
	}

	/// <summary>
	/// Opens the screen as the menu type it was asked for (a class may serve several types).
	/// </summary>
	public void Open(GUIConstants.MenuType a_type)
	{
		m_interfaceID = (int)a_type;
		Open();
		InitMusic();
	}

	protected override void InitButton(GUIButton _button)
	{
		if (_button.buttonName == BTN_BACK)
		{
			_button.SetCallBack(OnBack);
		}
	}

	private bool OnBack(GUIButton _button)
	{
		GUIManager.GoBackMenu();
		return true;
	}
}
