/*
 * Tournament bracket screen. As buttons are initialised, those whose names carry a round prefix
 * become ButtonMatch entries stored by round and position in a four-level table. EndInitInterface
 * refreshes them all with the current fighters and shows any tournament message in a popup.
 * Closing the screen quits the tournament when the player is out of it, otherwise only leaves the
 * page, and clears every fighter preview.
 */
using System.Collections.Generic;

public partial class MenuTournament : MenuBase
{
    // Button to watch my tournament fight
    const string BTN_WATCH = "btn_regarder_combat";
    const string BTN_QUIT = "btn_quit";

    // Button to displayed matches
    const string BTN_FINAL = "btn_finale";
    const string BTN_DEMI_FINAL = "btn_demi_finale";
    const string BTN_QUART_FINAL = "btn_quart_finale";
    const string BTN_HUIT_FINAL = "btn_vs";

    public MenuTournament() : base(GUIConstants.MenuType.Tournament, "chicken_interface/CLIP_mc_ecran_tournoi_prefab")
    {
        // Round 0 has 8 slots, round 1 has 4, round 2 has 2 and the final has 1, indexed as
        // [round][pos] by InitMatchButton. Slots stay null until a matching button is found.
        m_btnMatchList = new List<List<MenuTournament.ButtonMatch>>();
        m_btnMatchList.Add(new List<MenuTournament.ButtonMatch>() { null, null, null, null, null, null, null, null });
        m_btnMatchList.Add(new List<MenuTournament.ButtonMatch>() { null, null, null, null });
        m_btnMatchList.Add(new List<MenuTournament.ButtonMatch>() { null, null });
        m_btnMatchList.Add(new List<MenuTournament.ButtonMatch>() { null });
    }

    /// <summary>
    /// The null initializer runs before the constructor body, so the table built there is kept.
    /// </summary>
    List<List<MenuTournament.ButtonMatch>> m_btnMatchList = null;
    
    public override void CloseInterface()
    {
        if (ChickenManager.Instance.IsPlayerOutOfTournament())
        {
            ChickenManager.Instance.QuitTournament();
        }
        else
        {
            ChickenManager.Instance.QuitTournamentPage();
        }

        // Setting both fighters to null blanks each preview's chicken.
        foreach (List<MenuTournament.ButtonMatch> buttonList in m_btnMatchList)
        {
            foreach (MenuTournament.ButtonMatch buttonMatch in buttonList)
            {
                if (buttonMatch != null)
                {
                    buttonMatch.SetFighter(0, null);
                    buttonMatch.SetFighter(1, null);
                }
            }
        }

        base.CloseInterface();
    }

    public override void SetParams(params object[] parameters)
    {

    }

    protected override void EndInitInterface()
    {
        // Runs after the buttons are initialised, so every slot that will be filled already is.
        RefreshMatchButtons();

        string msg = ChickenManager.Instance.getTournamentInfos();
        // Only a non-null, non-empty message opens the popup, with the back button hidden and only
        // the valid button shown.
        if (msg != null && msg != string.Empty)
        {
            PopupBase.PopupConfig popupConfig = new PopupBase.PopupConfig();
            popupConfig.SetShare("join", "tournament");
            popupConfig.SetText("Message",msg);
            popupConfig.SetBtnVisible(BTN_BACK, false);
            popupConfig.SetBtnVisible("btn_valid", true);
            GUIManager.OpenPopup(GUIConstants.PopupType.Generic, false, popupConfig);
        }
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
            case BTN_WATCH:
                // The second delegate decides whether the watch button is enabled, based on
                // CanWatchLastTournamentMatch.
                _button.SetCallBack(OnWatchMatch, IsBtnWatchMatchEnable);
                break;

            case BTN_QUIT:
                _button.SetCallBack(OnQuitTournament);
                break;

            default:
                break;
        }


        // Every button, including watch and quit, is also offered to the bracket table. Names
        // without a round prefix give null and are ignored.
        InitMatchButton(_button);
    }

    bool OnWatchMatch(GUIButton _button)
    {
        ChickenManager.Instance.SeeLastMatch();
        return true;
    }
    bool IsBtnWatchMatchEnable(GUIButton _button)
    {
        return ChickenManager.Instance.CanWatchLastTournamentMatch();
    }

    bool OnQuitTournament(GUIButton _button)
    {
        ChickenManager.Instance.QuitTournament();
        return true;
    }

    void InitMatchButton(GUIButton _button)
    {
        if (_button == null)
        {
            return;
        }

        MenuTournament.ButtonMatch buttonMatch = MenuTournament.ButtonMatch.ComputeButtonMatch(_button);
        if (buttonMatch != null)
        {
            // A later button with the same round and position replaces the earlier one.
            m_btnMatchList[buttonMatch.round][buttonMatch.pos] = buttonMatch;
        }
    }

    void RefreshMatchButtons()
    {
        foreach (List<MenuTournament.ButtonMatch> buttonMatchList in m_btnMatchList)
        {
            foreach (MenuTournament.ButtonMatch buttonMatch in buttonMatchList)
            {
                if (buttonMatch != null)
                {
                    buttonMatch.Refresh();
                }
            }
        }
    }
}
