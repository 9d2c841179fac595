/*
 * Training screen offering a mental and a physical training. InitInterface marks each training
 * button with the stats it boosts, through SetLayerStatVisible and the STATE_STAT table, then
 * writes the current chicken's two training prices. Each button carries a bool telling
 * OnCheckTraining which training to price. On success the price is taken off and the matching mini
 * game opens; otherwise a popup offers the store.
 */
using UnityEngine;
using System.Collections.Generic;
using BulkyPix.Unity;

public class MenuTraining : MenuBase
{
    const string BTN_TRAIN_PHYSYC = "btn_encart_training_physique";
    const string BTN_TRAIN_MIND = "btn_encart_training_cerebral";

    const string TXT_PRICE_MIND = "mc_txt_price_training02";
    const string TXT_PRICE_PHYSICS = "mc_txt_price_training01";

    const string MC_COMP_BONUS = "mc_comp_bonus";
    const string MC_ELEMENT_COMP = "mc_elements_comp";
    const int NB_ELEMENT_COMP = 5;
    
    /// <summary>
    /// Maps each stat to the state name its icon clip switches to. Any stat passed to
    /// SetLayerStatVisible must be a key here, or the dictionary indexer throws.
    /// </summary>
    private static readonly Dictionary<ChickenStat, string> STATE_STAT = new Dictionary<ChickenStat, string>() 
    {
        {ChickenStat.strength, "comp_attaque"}, 
        {ChickenStat.stamina, "comp_defense"}, 
        {ChickenStat.speed, "comp_vitesse"}, 
        {ChickenStat.HP, "comp_vie"}, 
        {ChickenStat.intelligence, "comp_apprentissage"}, 
        {ChickenStat.moral, "comp_faim"}, 
        {ChickenStat.fatigue, "comp_energie"}
    };

    public MenuTraining() : base(GUIConstants.MenuType.Training,"chicken_interface/CLIP_mc_ecran_entrainement_prefab")
    {
    }

    /*********************************
     * implemented functions
     *********************************/
    protected override void InitInterface()
    {
        UMovieClip physycButton = guiMovieClip.FindByTag(BTN_TRAIN_PHYSYC) as UMovieClip;
        UMovieClip mindButton = guiMovieClip.FindByTag(BTN_TRAIN_MIND) as UMovieClip;

        SetLayerStatVisible(mindButton, MC_COMP_BONUS, Const.MIND_BOOST);
        SetLayerStatVisible(physycButton, MC_COMP_BONUS, Const.PHYSIC_BOOST);

        SetLayerStatVisible(mindButton, MC_COMP_BONUS, Const.MIND_BOOST);
        SetLayerStatVisible(physycButton, MC_COMP_BONUS, Const.PHYSIC_BOOST);
        ChickenManager.Instance.CurrentChicken.SetNotes();
        // These are the same price fields that OnTrainMind and OnTrainPhysic deduct, read after
        // SetNotes as they are there.
        Utils.SetClipText(guiMovieClip.FindByTag(TXT_PRICE_MIND), ChickenManager.Instance.CurrentChicken.m_priceTrainIntelligence.ToString());
        Utils.SetClipText(guiMovieClip.FindByTag(TXT_PRICE_PHYSICS), ChickenManager.Instance.CurrentChicken.m_priceTrainPhysics.ToString());

        Utils.SetClipText(guiMovieClip, "mc_txt_description_training", UTextManager.GetText("txt__RETURN_FIRST_FIGHT5Title"));
    }

    /**
     * clipToModifie = clip that contains "mc_comp_bonus" that contains "mc_elements_comp"
     * tagToGet = "mc_comp_bonus"
     * tabToSearch = stats to set visible
     * */
    void SetLayerStatVisible(UMovieClip clipToModifie, string tagToGet, ChickenStat[] tabToSearch)
    {
        UMovieClip clipComp = clipToModifie.FindByTag(tagToGet) as UMovieClip;

        // Always walks the five icon slots: the array's stats fill slots in order, leftover slots
        // are hidden, and stats past the fifth are ignored. For example, a two-stat array shows
        // slots 01 and 02 and hides 03 to 05.
        for (int i = 0; i < NB_ELEMENT_COMP; i++)
        {
            // Which stat to update
            string ident = ((i < 9) ? "0" : "") + (i + 1).ToString();

            UMovieClip clipSkill = clipComp.FindByTag(MC_ELEMENT_COMP + ident) as UMovieClip;

            // Search the right tag
            if (tabToSearch.Length > i)
            {
                // Update state
                clipSkill.Visible = true;
                // The state name comes from STATE_STAT; for example, ChickenStat.speed selects
                // "comp_vitesse".
                clipSkill.SetState(STATE_STAT[tabToSearch[i]]);
            }
            else
            {
                clipSkill.Visible = false;
            }
        }
    }

    protected override void InitButton(GUIButton _button)
    {
        base.InitButton(_button);
        switch (_button.buttonName)
        {
            // Training mind
            case BTN_TRAIN_MIND:

                _button.SetCallBack(OnTrainMind);
                // OnCheckTraining passes this parameter unchanged to CanPayTraining(mind).
                _button.SetParam(true);

                break;

                // Training physic
            case BTN_TRAIN_PHYSYC:

                _button.SetCallBack(OnTrainPhysic);
                // false selects the physical training for the same check.
                _button.SetParam(false);

                break;
        }
    }

    bool OnTrainMind(GUIButton _button)
    {
        if (!OnCheckTraining(_button))
        {
            NoEnoughtMoney();
        }
        else
        {
            ChickenManager.Instance.CurrentChicken.SetNotes();
            // Adding the negated intelligence price takes it off the player's money before the
            // mental mini game opens.
            ChickenManager.AddLowMoney(-ChickenManager.Instance.CurrentChicken.m_priceTrainIntelligence);
            GUIManager.GotoMenu(GUIConstants.MenuType.MiniGame_2);
        }
        return true;
    }

    bool OnTrainPhysic(GUIButton _button)
    {
        if (!OnCheckTraining(_button))
        {
            NoEnoughtMoney();
        }
        else
        {
            ChickenManager.Instance.CurrentChicken.SetNotes();
            // Same flow for the physical price, leading to the other mini game.
            ChickenManager.AddLowMoney(-ChickenManager.Instance.CurrentChicken.m_priceTrainPhysics);
            GUIManager.GotoMenu(GUIConstants.MenuType.MiniGame_1);
        }
        return true;
    }

    bool OnCheckTraining(GUIButton _button)
    {
        bool mind = (bool)_button.GetParam();
        // This only asks whether the chosen training can be paid; no money is taken here.
        return ChickenManager.Instance.CanPayTraining(mind);
    }

    void NoEnoughtMoney()
    {
        PopupBase.PopupConfig popupConfig = new PopupBase.PopupConfig();
        popupConfig.SetText("Message", UTextManager.GetText("txt__NotEnoughMoney"));
        popupConfig.SetText("Title", UTextManager.GetText("txt__NotEnoughMoneyTitle"));
        popupConfig.SetBtnVisible("btn_valid", true);
        popupConfig.SetBtnVisible(BTN_BACK, true);
        // Only a true answer leads to the store menu.
        popupConfig.OnAnswer = (obj) => {if(obj) GUIManager.GotoMenu(GUIConstants.MenuType.AppStore);};
        GUIManager.OpenPopup(GUIConstants.PopupType.Generic, true, popupConfig);
    }
}
