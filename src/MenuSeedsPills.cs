/*
 * Shop screen where the current chicken buys seeds or pills. InitInterface binds the description,
 * price and item clips, builds a skills submenu for the current chicken, and picks seeds or pills
 * from the interface ID, asking ChickenPillManager to start on a matching stat. The arrow buttons
 * step the pill manager's selection, and ShowPillsSeedsEffect redraws the item frame, description
 * and price from it. Buying goes through ChickenPillManager; the submenu then refreshes and shows
 * each stat gain, and when the player cannot pay, a popup offers the store.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using BulkyPix.Unity;

public class MenuSeedsPills : MenuBase
{
    const string MC_COMP = "mc_encart_comp_nourrir";

    const string MC_ENCART_LVL = "mc_encart_level";

    const string MC_PRICE_FEATHER = "mc_prix_plume";
    const string MC_PRICE_EGGS = "mc_prix_oeuf";

    const string LAYER_EGG_PRICE = "layer_oeuf";
    const string LAYER_FEATHER_PRICE = "layer_plume";


    const string MC_DESCRIPTION = "mc_txt_info_nourriture_chauffeuse";

    const string MC_ENCART_LEVEL = "mc_encart_level";

    const string MC_ACHAT_OBJECT = "mc_achat_objet";

    const string MC_POTION = "mc_potion";
    const string MC_SEED = "mc_graines";
    const string MC_PILLS = "mc_pilule";


    const string MC_DESC_PILLS = "mc_txt_info_general_labo";
    const string MC_DESC_SEEDS = "mc_txt_info_general_nourrir";

    const string BTN_BLUE_ARROW_LEFT = "btn_fleche_blue01";
    const string BTN_BLUE_ARROW_RIGHT = "btn_fleche_blue02";

    const string BTN_BUY = "btn_achat";

    /// <summary>
    /// Skills submenu built in InitInterface on the current chicken; refreshed after each purchase
    /// and by Refresh.
    /// </summary>
    SousMenuCompetence m_menuComp = null;

    /// <summary>
    /// Which doping kind this screen sells. It is set once in InitInterface and passed to every
    /// ChickenPillManager call.
    /// </summary>
    DopeType m_typeShow = DopeType.NONE;

    UMovieClipBase m_txtDesc = null;

    UMovieClip m_txtPriceFeather = null;
    UMovieClip m_txtPriceEggs = null;

    UMovieClip m_pills = null;
    UMovieClip m_seeds = null;

    /// <summary>
    /// Item clip matching m_typeShow, chosen by UpdateClipShow; it is null for any other type,
    /// which skips the frame update.
    /// </summary>
    UMovieClip m_currentClipShow = null;


    public MenuSeedsPills() : base(GUIConstants.MenuType.SeedsWindow, "chicken_interface/CLIP_mc_ecran_achat_prefab")
    {
    }

    protected override void InitInterface()
    {
        Chicken currentChicken = ChickenManager.Instance.CurrentChicken;

        m_txtDesc = guiMovieClip.FindByTag(MC_DESCRIPTION);

        m_txtPriceFeather = guiMovieClip.FindByTag(MC_PRICE_FEATHER) as UMovieClip;
        m_txtPriceEggs = guiMovieClip.FindByTag(MC_PRICE_EGGS) as UMovieClip;

        UMovieClip clipLvl = guiMovieClip.FindByTag(MC_COMP) as UMovieClip;

        m_menuComp = new SousMenuCompetence(clipLvl, currentChicken, true);

        UMovieClip clipObject = guiMovieClip.FindByTag(MC_ACHAT_OBJECT) as UMovieClip;
        m_pills = clipObject.FindByTag(MC_PILLS) as UMovieClip;
        m_seeds = clipObject.FindByTag(MC_SEED) as UMovieClip;

        // The interface ID decides the kind. Seeds start on the moral stat; any other ID shows
        // pills, starting on stamina.
        if (m_interfaceID == (int)GUIConstants.MenuType.SeedsWindow)
        {
            ChickenPillManager.Instance.DisplayDopingOfType(ChickenStat.moral, DopeType.SEEDS);
            m_typeShow = DopeType.SEEDS;
        }
        else
        {
            ChickenPillManager.Instance.DisplayDopingOfType(ChickenStat.stamina, DopeType.PILLS);
            m_typeShow = DopeType.PILLS;
        }

        guiMovieClip.FindByTag(MC_DESC_PILLS).Visible = m_typeShow == DopeType.PILLS;
        guiMovieClip.FindByTag(MC_DESC_SEEDS).Visible = m_typeShow == DopeType.SEEDS;

        // Static flag on the pill manager recording whether seeds are the kind on screen.
        ChickenPillManager.m_seedDisplayed = m_typeShow == DopeType.SEEDS;

        // Must run after the clips above are found, since it toggles m_pills and m_seeds and
        // writes to both price clips.
        ShowPillsSeedsEffect();

        // Only when SetNewMenu returns true is the chicken profile updated.
        bool notesChanged = false;
        if (m_typeShow == DopeType.PILLS)
        {
            notesChanged = ChickenManager.Instance.CurrentChicken.SetNewMenu(Chicken.NewMenu.PILLS);
        }
        else if (m_typeShow == DopeType.SEEDS)
        {
            notesChanged = ChickenManager.Instance.CurrentChicken.SetNewMenu(Chicken.NewMenu.SEEDS);
        }

        if (notesChanged)
        {

            ChickenManager.Instance.UpdateChickenProfile();
        }

    }

    public override void SetParams(params object[] _parameters)
    {

    }

    protected override void InitButton(GUIButton _button)
    {
        base.InitButton(_button);

        switch (_button.buttonName)
        {
            case BTN_BLUE_ARROW_LEFT:
                _button.SetCallBack(OnArrows);
                // The bool is the direction read back in OnArrows: false for the left arrow, true
                // for the right.
                _button.SetParam(false);
                break;

            case BTN_BLUE_ARROW_RIGHT:
                _button.SetCallBack(OnArrows);
                _button.SetParam(true);
                break;

            case BTN_BUY:
                _button.SetCallBack(OnBuy);
                break;
        }
    }

    bool OnArrows(GUIButton _button)
    {
        bool next = (bool)_button.GetParam();

        // Moves the selection for this kind one step back or forward; the redraw below reads the
        // new selection.
        ChickenPillManager.Instance.PreviousOrNextPill(m_typeShow, next);

        ShowPillsSeedsEffect();

        return true;
    }

    bool OnBuy(GUIButton _button)
    {
        if (ChickenPillManager.Instance.canPayDoping(m_typeShow))
        {
            // BuyDoping returns the gain per stat. The submenu is refreshed before each returned
            // stat and amount is passed to ShowGain.
            Dictionary<ChickenStat, int> listUpdated = ChickenPillManager.Instance.BuyDoping(m_typeShow);

            m_menuComp.Refresh();

            // Show effect on skills
            foreach (KeyValuePair<ChickenStat, int> valuePair in listUpdated)
            {
                m_menuComp.ShowGain(valuePair.Key, valuePair.Value);
            }
        }
        else
        {
            PopupBase.PopupConfig popupConfig = new PopupBase.PopupConfig();
            popupConfig.SetText("Title", UTextManager.GetText("txt__NotEnoughMoneyTitle"));
            popupConfig.SetText("Message", UTextManager.GetText("txt__NotEnoughMoney"));
            popupConfig.SetBtnVisible("btn_valid", true);
            popupConfig.SetBtnVisible(BTN_BACK, true);
            // Only a true answer leads to the store menu.
            popupConfig.OnAnswer = (obj) => {if(obj) GUIManager.GotoMenu(GUIConstants.MenuType.AppStore);};
            GUIManager.OpenPopup(GUIConstants.PopupType.Generic, false, popupConfig);
        }

        return true;
    }

    void UpdateClipShow()
    {
        // Only the clip of the current kind is visible; for NONE both are hidden.
        m_seeds.Visible = m_typeShow == DopeType.SEEDS;
        m_pills.Visible = m_typeShow == DopeType.PILLS;

        switch (m_typeShow)
        {
            case DopeType.PILLS:
                m_currentClipShow = m_pills;
                break;

            case DopeType.SEEDS:
                m_currentClipShow = m_seeds;
                break;

            default:
                m_currentClipShow = null;
                break;
        }
    }

    void ShowPillsSeedsEffect()
    {
        
		bool showHighPrice = true;
        
        UpdateClipShow();

        // Update description
        Utils.SetClipText(m_txtDesc, UTextManager.GetText("txt_" + ChickenPillManager.Instance.GetActualDopingDescription(m_typeShow)));

        // Update price
        int currentPrice = ChickenPillManager.Instance.GetActualDopingPrice(m_typeShow);
        // Both price clips get the same number; the visibility lines below decide which one is
        // shown.
        Utils.SetClipText(m_txtPriceFeather, currentPrice.ToString());
        Utils.SetClipText(m_txtPriceEggs, currentPrice.ToString());

		// High-priced items show the egg price clip and all others show the feather price clip, so
		// exactly one of the two is visible. Since showHighPrice is true, the comparison equals
		// IsHighPriced itself.
		m_txtPriceEggs.Visible = ChickenPillManager.Instance.IsHighPriced(m_typeShow) == showHighPrice;
		m_txtPriceFeather.Visible = !ChickenPillManager.Instance.IsHighPriced(m_typeShow);

        // Update lvl display
        if (m_currentClipShow != null)
        {
            // The manager's frame is clamped to the clip's states. With 5 states, a frame of 7
            // shows state 4 and -1 shows state 0.
            int actualFrame = Mathf.Clamp(ChickenPillManager.Instance.GetActualDopingFrame(m_typeShow),
                                                            0, 
                                                            m_currentClipShow.NbStates - 1);

            m_currentClipShow.SetState(actualFrame);
        }

        // Debug trace of the current selection. The stat comes from the pill or the seed static
        // field, depending on the kind.
        BEDebug.Log("");
        BEDebug.Log("Type: " + m_typeShow);
        BEDebug.Log("ID: " + ChickenPillManager.Instance.GetActualDopingID(m_typeShow));
        if (m_typeShow == DopeType.PILLS)
        {
            BEDebug.Log("Stat: " + ChickenPillManager.currentStatPill);
        }
        else
        {
            BEDebug.Log("Stat: " + ChickenPillManager.currentStatSeed);
        }
        BEDebug.Log("Description: " + ChickenPillManager.Instance.GetActualDopingDescription(m_typeShow));
        BEDebug.Log("FRAME: " + ChickenPillManager.Instance.GetActualDopingFrame(m_typeShow));
        BEDebug.Log("PRICE: " + ChickenPillManager.Instance.GetActualDopingPrice(m_typeShow));
    }

    public override void Refresh()
    {
        // Besides the base refresh, the skills submenu is refreshed once it has been built.
        base.Refresh();

        if (m_menuComp != null)
        {
            m_menuComp.Refresh();
        }
    }
}
