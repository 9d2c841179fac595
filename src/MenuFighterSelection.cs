/*
 * Fighter-selection menu that shows the player's current chicken beside the chosen opponent, plus
 * up to three candidate opponents, each drawn by a ChickenPreview bound to named clips.
 * InitInterface builds the two main previews and registers a static callback with SelectOpponent.
 * InitButton builds the three candidate previews as each opponent button is wired, and InitButtons
 * then fills every preview through UpdateOpponents. A static Instance, set in Awake and cleared in
 * CloseInterface, lets that static callback reach the live menu. Release frees all previews and
 * runs on both prepare-close and close; its null checks make the second run do nothing.
 */
using UnityEngine;

public class MenuFighterSelection : MenuBase
{

    public override void PrepareCloseInterface()
    {
        Release();

        base.PrepareCloseInterface();
    }

    public override void CloseInterface()
    {
        // Clearing Instance first makes OnNewOpponents do nothing once the menu is closing, even
        // if SelectOpponent still fires it.
        Instance = null;

        Release();
        base.CloseInterface();
    }

    /// <summary>
    /// Matched against GUIButton.buttonName in InitButton; the three opponent buttons map to
    /// preview slots 0, 1 and 2.
    /// </summary>
    private const string BTN_FIGHT = "btn_combat_go";
    private const string BTN_OPPONENT_1 = "btn_opposants01";
    private const string BTN_OPPONENT_2 = "btn_opposants02";
    private const string BTN_OPPONENT_3 = "btn_opposants03";
    private const string BTN_REFRESH_OPPONENT = "btn_refresh";

    private const string LAYER_POTIONS = "layer_btn_potions";

    /// <summary>
    /// Size of m_opponentPreviewsTab; InitOpponentPreview ignores any index at or beyond it.
    /// </summary>
    private const int OPPONENT_PREVIEW_COUNT = 3;

    /// <summary>
    /// Set in Awake and cleared in CloseInterface; the static OnNewOpponents and InitButtons reach
    /// the menu through it.
    /// </summary>
    private static MenuFighterSelection Instance = null;
    private ChickenPreview m_myChickenPreview;
    private ChickenPreview m_opponentPreview;

    /// <summary>
    /// Slot i displays SelectOpponent's bot i; a slot stays null until InitOpponentPreview fills
    /// it.
    /// </summary>
    private ChickenPreview[] m_opponentPreviewsTab = new ChickenPreview[OPPONENT_PREVIEW_COUNT];

    public MenuFighterSelection()
        : base(GUIConstants.MenuType.FighterSelection, "chicken_interface/CLIP_mc_ecran_selection_combattant_prefab")
    {
        // Back navigation from this menu returns to the main menu.
        m_backMenu = GUIConstants.MenuType.Main;
    }

    public void Awake()
    {
        base.Awake();
        Instance = this;
    }

    public override void SetParams(params System.Object[] parameters)
    {
    }

    protected override void InitInterface()
    {
        base.InitInterface();

        m_movieClip.GetLayer(LAYER_POTIONS).Visible = false;

        // The player's chicken uses the unsuffixed clips; the opponent preview below uses the same
        // clip names with a "02" suffix.
        m_myChickenPreview = new ChickenPreview(ChickenManager.Instance.CurrentChicken);
        m_myChickenPreview.SetClipSkills((BulkyPix.Unity.UMovieClip)m_movieClip.FindByTag("mc_encart_comp"));
        m_myChickenPreview.SetClipName(m_movieClip, "mc_txt_name_poulet");
        m_myChickenPreview.SetClipLevel(m_movieClip, "mc_txt_level");
        m_myChickenPreview.SetClipChickenViewer(guiMovieClip, "mc_fake_poulet", false);

        m_opponentPreview = new ChickenPreview(ChickenManager.Instance.Opponent);
        m_opponentPreview.SetClipSkills((BulkyPix.Unity.UMovieClip)m_movieClip.FindByTag("mc_encart_comp02"));
        m_opponentPreview.SetClipName(m_movieClip, "mc_txt_name_poulet02");
        m_opponentPreview.SetClipLevel(m_movieClip, "mc_txt_level02");
        m_opponentPreview.SetClipChickenViewer(guiMovieClip, "mc_fake_poulet02", false);

        // Flipping the opponent viewer makes the two chickens face each other; the null check
        // covers a preview that got no viewer.
        if (m_opponentPreview.chickenViewer != null)
        {
            m_opponentPreview.chickenViewer.SetFlipped(true);
        }
        // Whenever SelectOpponent reports new opponents, OnNewOpponents refreshes the previews
        // through Instance.
        SelectOpponent.Instance.setCallBackNewOpponents(OnNewOpponents);
    }

    protected override void EndInitInterface()
    {
        base.EndInitInterface();

        Chicken chicken = ChickenManager.Instance.CurrentChicken;

        // Check for a child that evolve
        if (!chicken.HasAlreadyEvolved(chicken.CATEGORY))
        {
            // Close this interface to avoid back buttom
            CloseInterface();

            // The level-up check runs before switching to the evolution menu, which the interface
            // was closed for just above.
            ChickenManager.Instance.CheckLvlUp();
            GUIManager.GotoMenu(GUIConstants.MenuType.Evolution, false);
        }
    }

    /// <summary>
    /// Builds a preview with no chicken on the given button clip, using head-only clip names;
    /// UpdateOpponents assigns its chicken later. An index of 3 or more returns without storing
    /// anything.
    /// </summary>
    private void InitOpponentPreview(int idx, BulkyPix.Unity.UMovieClip clip)
    {
        if (idx >= OPPONENT_PREVIEW_COUNT)
        {
            return;
        }

        ChickenPreview preview = new ChickenPreview(null);
        preview.SetClipName(clip, "mc_txt_name_poulet04");
        preview.SetClipLevel(clip, "mc_txt_level04");
        preview.SetClipChickenViewer(clip, "mc_fake_tete_poulet", true);

        m_opponentPreviewsTab[idx] = preview;
    }

    /// <summary>
    /// Releases each preview and nulls its reference, so a second call (close after prepare-close)
    /// finds nothing left to free.
    /// </summary>
    private void Release()
    {
        if (null != m_myChickenPreview)
        {
            m_myChickenPreview.Release();
            m_myChickenPreview = null;
        }
        if (null != m_opponentPreview)
        {
            m_opponentPreview.Release();
            m_opponentPreview = null;
        }

        if (null != m_opponentPreviewsTab)
        {
            for (int i = 0; i < m_opponentPreviewsTab.Length; i++)
            {
                ChickenPreview c = m_opponentPreviewsTab[i];
                if (null != c)
                {
                    c.Release();
                    m_opponentPreviewsTab[i] = null;
                }
            }
        }
    }

    /// <summary>
    /// Points the main opponent preview at ChickenManager's opponent and slot i at SelectOpponent's
    /// bot i. For example, with two bots, slots 0 and 1 get bots and slot 2 gets null. A missing
    /// bot list also gives null.
    /// </summary>
    private void UpdateOpponents()
    {
        if (m_opponentPreview != null)
        {
            m_opponentPreview.SetChicken(ChickenManager.Instance.Opponent);
            // The flip is set again after SetChicken so the opponent keeps facing the player.
            m_opponentPreview.chickenViewer.SetFlipped(true);
        }

        int i = 0;
        foreach (ChickenPreview preview in m_opponentPreviewsTab)
        {
            if (preview != null)
            {
                Chicken chick = null;
                if (SelectOpponent.Instance.m_chickenBots != null && SelectOpponent.Instance.m_chickenBots.Count > i)
                {
                    chick = SelectOpponent.Instance.m_chickenBots[i];
                }
                preview.SetChicken(chick);
            }
            // The index advances even for empty slots, keeping slot i aligned with bot i.
            ++i;
        }
    }

    static void OnNewOpponents()
    {
        if (Instance != null)
        {
            Instance.UpdateOpponents();
        }
    }

    protected override void InitButtons()
    {
        base.InitButtons();

        // Runs after base.InitButtons, so any candidate previews made while buttons were set up
        // receive their bots.
        Instance.UpdateOpponents();
    }

    protected override void InitButton(GUIButton _button)
    {
        base.InitButton(_button);

        if (_button == null)
        {
            return;
        }

        switch (_button.buttonName)
        {
            case BTN_FIGHT:
                _button.SetCallBack(OnBtnFight);
                break;
            case BTN_OPPONENT_1:
                // The button parameter stores the slot index, which OnBtnOpponent and
                // OnCheckOpponent read back.
                _button.SetCallBack(OnBtnOpponent, OnCheckOpponent, null, null, null);
                _button.SetParam(0);
                InitOpponentPreview(0, _button.GetMovieClip());
                _button.LockState = "on";
                break;
            case BTN_OPPONENT_2:
                _button.SetCallBack(OnBtnOpponent, OnCheckOpponent, null, null, null);
                _button.SetParam(1);
                InitOpponentPreview(1, _button.GetMovieClip());
                _button.LockState = "on";
                break;
            case BTN_OPPONENT_3:
                _button.SetCallBack(OnBtnOpponent, OnCheckOpponent, null, null, null);
                _button.SetParam(2);
                InitOpponentPreview(2, _button.GetMovieClip());
                _button.LockState = "on";
                break;
            case BTN_REFRESH_OPPONENT:
                _button.SetCallBack(OnBtnRefreshOpponent, OnCheckBtnRefreshOpponent);
                break;
        }
    }

    // ------------------
    // Callbacks

    private bool OnBtnFight(GUIButton _button)
    {
        // Marks a solo fight flow before moving on to weapon selection.
        GUIManager.Instance.m_fightingFlow = GUIManager.fightFlow.FightFlowAlone;
        GUIManager.GotoMenu(GUIConstants.MenuType.WeaponSelection);
        return true;
    }

    private bool OnBtnOpponent(GUIButton _button)
    {
        SelectOpponent.Instance.setCurrentOpponent((int)_button.GetParam());
        return true;
    }

    private bool OnCheckOpponent(GUIButton _button)
    {
        int index = (int)_button.GetParam();
        // Returns false only for the button of the currently selected opponent. For example, if
        // the current opponent is 1, only the second button gets false.
        return (SelectOpponent.Instance.m_currentOpponent != index);
    }

    private bool OnBtnRefreshOpponent(GUIButton _button)
    {
        // Passes this menu's type to ResetOpponents; the new opponents come back through
        // OnNewOpponents.
        SelectOpponent.Instance.ResetOpponents(menuType);
        return true;
    }

    private bool OnCheckBtnRefreshOpponent(GUIButton _button)
    {
        // Hides the refresh button during DEATH_FRIENDS fights and shows it otherwise, changing
        // Visible only when it differs; the check always returns true.
        if (SelectOpponent.Instance.IsFightOfType(FightType.DEATH_FRIENDS) && _button.Visible)
        {
            _button.Visible = false;
        }
        else if (!SelectOpponent.Instance.IsFightOfType(FightType.DEATH_FRIENDS) && !_button.Visible)
        {
            _button.Visible = true;
        }
        return true;
    }

    private bool OnBtnBuyFeather(GUIButton _button)
    {
        return true;
    }

    private bool OnGoToPage(GUIButton _button)
    {
        // The button parameter holds a MenuType stored as an int.
        GUIConstants.MenuType menuPageType = (GUIConstants.MenuType)((int)_button.GetParam());

        GUIManager.GotoMenu(menuPageType);

        return true;
    }

    public override void Refresh()
    {
        base.Refresh();
        // Only the player's preview is refreshed here; the opponent previews update through
        // UpdateOpponents.
        if (m_myChickenPreview != null)
        {
            m_myChickenPreview.RefreshPreview();
        }
    }
}
