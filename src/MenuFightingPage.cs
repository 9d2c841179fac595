/*
 * Fight screen that picks a random decor asset when constructed and drives the two chicken
 * displayers held by MenuManager. Show activates both displayers and their ChickenGraphicsSWF
 * components, pushes the foreground back in depth, and opens the fight HUD, resetting it with the
 * player and opponent. It then initialises both graphics and resets their display. Hide turns the
 * displayers off and closes the HUD, while PrepareCloseInterface releases both graphics
 * components.
 */
using UnityEngine;


using BulkyPix.Unity;
using BulkyPix.Common;

public class MenuFightingPage : MenuBase
{
    public override void PrepareCloseInterface()
    {
        ChickenGraphicsSWF cgsPlayer = MenuManager.instance.m_chickenDisplayerPlayer.GetComponent<ChickenGraphicsSWF>();
        ChickenGraphicsSWF cgsOpponent = MenuManager.instance.m_chickenDisplayerOpponent.GetComponent<ChickenGraphicsSWF>();

        cgsPlayer.Release();
        cgsOpponent.Release();

        base.PrepareCloseInterface();
    }

    public MenuFightingPage()
        : base(GUIConstants.MenuType.FightingPage, string.Empty)
    {
        // Random.Range with int bounds excludes the maximum, so any index from 0 to Length-1 can
        // be picked; with three decors, 0, 1 or 2.
        m_assetName = GUIConstants.ASSET_DECOR_TAB[Random.Range(0, GUIConstants.ASSET_DECOR_TAB.Length)];
    }

    public override void SetParams(params System.Object[] parameters)
    {
        BEDebug.Log("Nb paramters fighting page : " + parameters.Length);
    }

    protected override void InitMusic()
    {
        SoundManager.Instance.PlayMusic("Fight_Theme");
    }

    protected override void InitInterface()
    {
        base.InitInterface();
    }

    protected override void InitButton(GUIButton _button)
    {
        base.InitButton(_button);

        if (_button == null)
        {
            return;
        }
    }

    // ------------------
    // Callbacks

    private bool OnStart(GUIButton _button)
    {
        CFMain.Instance.autoLogin(false);
        return true;
    }

    public override void Show()
    {
        base.Show();

        MenuManager.instance.m_chickenDisplayerPlayer.SetActive(true);
        MenuManager.instance.m_chickenDisplayerOpponent.SetActive(true);

        ChickenGraphicsSWF cgsPlayer = MenuManager.instance.m_chickenDisplayerPlayer.GetComponent<ChickenGraphicsSWF>();
        ChickenGraphicsSWF cgsOpponent = MenuManager.instance.m_chickenDisplayerOpponent.GetComponent<ChickenGraphicsSWF>();

        cgsPlayer.enabled = true;
        cgsOpponent.enabled = true;

        {
            // The foreground clip is optional; when it exists, only its z is set to -27, and x and
            // y are kept.
            UMovieClipBase foreground = guiMovieClip.FindByTag("fg");
            if (foreground != null)
            {
                foreground.transform.localPosition = new Vector3(foreground.transform.localPosition.x, foreground.transform.localPosition.y, -27);
            }
        }

        InterfaceBase currHud = GUIManager.OpenHud(GUIConstants.HudType.Fight);
        // The assert confirms the opened HUD is the fight HUD before the cast below.
        BEDebug.Assert((currHud != null) && (currHud.interfaceID == (int)GUIConstants.HudType.Fight), "Current interface is not Fight hud");

        // Reset the fight hud
        ((HudFight)currHud).Reset(ChickenManager.Instance.m_ChickenPlayer, ChickenManager.Instance.Opponent);

        {
            // The graphics are initialised and their display reset only after the HUD has been
            // reset with both chickens.
            cgsPlayer.Init();
            cgsOpponent.Init();

            cgsPlayer.ResetDisplay(false, false);
            cgsOpponent.ResetDisplay(false, false);
        }
    }

    public override void Hide()
    {
        base.Hide();

        MenuManager.instance.m_chickenDisplayerPlayer.SetActive(false);
        MenuManager.instance.m_chickenDisplayerOpponent.SetActive(false);

        // Disables the graphics components as well as the displayers, undoing both steps of Show.
        MenuManager.instance.m_chickenDisplayerPlayer.GetComponent<ChickenGraphicsSWF>().enabled = false;
        MenuManager.instance.m_chickenDisplayerOpponent.GetComponent<ChickenGraphicsSWF>().enabled = false;

        // Closes the fight HUD that Show opened.
        GUIManager.CloseHud(GUIConstants.HudType.Fight);
    }
}
