/*
 * Free-currency bonus menu that sets a welcome text and labels each reward button with its egg
 * gain. InitButton matches each button by name and writes "X" followed by the gain, so the like
 * button shows "X2". The buy-feathers button gets no label.
 */
using UnityEngine;

using BulkyPix.Unity;

public class MenuFreeMoney : MenuBase
{
    private const string BTN_BUY_FEATHERS = "btn_gratos";
    private const string BTN_LINK = "btn_lier";
    private const string BTN_LIKE = "btn_aimer";
    private const string BTN_FOLLOW = "btn_suivre";
    private const string BTN_DAILY = "btn_daily_connexion";

    private const string MC_TXT_GAIN_EGGS = "mc_gain_oeuf_offert";

    /// <summary>
    /// Gains used only as label text on the buttons, formatted as "X" plus the number.
    /// </summary>
    private const int GAIN_LINK_FACEBOOK = 1;
    private const int GAIN_LIKE_FACEBOOK = 2;
    private const int GAIN_FOLLOW_TWITTER = 3;
    private const int GAIN_DAILY = 4;

    public MenuFreeMoney()
        : base(GUIConstants.MenuType.Bonus, "chicken_interface/CLIP_mc_selection_monnaie_gratuite_prefab")
    {
    }

    public override void SetParams(params System.Object[] parameters)
    {
    }

    protected override void InitInterface()
    {
        Utils.SetClipText(guiMovieClip, "mc_txt_bienvenue", UTextManager.GetText("txt__Info_labo"));
    }
    protected override void InitButton(GUIButton _button)
    {
        base.InitButton(_button);

        switch (_button.buttonName)
        {
            case BTN_BUY_FEATHERS:
            break;
            case BTN_LINK:
            // Writes the label into the gain clip inside the button's own movie clip.
            Utils.SetClipText(_button.GetMovieClip(), MC_TXT_GAIN_EGGS, "X" + GAIN_LINK_FACEBOOK.ToString());
            break;
            case BTN_LIKE:
            Utils.SetClipText(_button.GetMovieClip(), MC_TXT_GAIN_EGGS, "X" + GAIN_LIKE_FACEBOOK.ToString());
            break;
            case BTN_FOLLOW:
            Utils.SetClipText(_button.GetMovieClip(), MC_TXT_GAIN_EGGS, "X" + GAIN_FOLLOW_TWITTER.ToString());
            break;
            case BTN_DAILY:
            Utils.SetClipText(_button.GetMovieClip(), MC_TXT_GAIN_EGGS, "X" + GAIN_DAILY.ToString());
            break;
        }
    }
}
