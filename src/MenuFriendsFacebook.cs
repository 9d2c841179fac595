/*
 * Runs a friends screen that shows friends four rows at a time. Opened as the friends page, it
 * lets the player pick a friend and one of that friend's chickens to fight, or invite the friend
 * when they have no game account; opened as the gift page, it gives the daily accessory gift to
 * the friend picked. EndInitInterface asks FriendsManager to load the list, Update polls until the
 * list is loaded, and InitFriendList fills the rows. A row click copies that friend into
 * m_currentFriend and rebuilds m_validChickenIndexList. The paging indexes m_indexFriend and
 * m_indexChicken are shared by the row, chicken and arrow views.
 */
using System.Collections.Generic;
using UnityEngine;
using BulkyPix.Unity;
using System;

public class MenuFriendsFacebook : MenuBase
{

  /// <summary>
  /// Button names, matched against buttonName in InitButton.
  /// </summary>
  private const string BTN_CHALLENGE = "btn_affronter";
  private const string BTN_DEATH_CHALLENGE = "btn_defier_mort";

  private const string BTN_CHICKEN_FRIEND = "btn_amis_application";
  private const string BTN_FACEBOOK_FRIEND = "btn_amis_facebook";

  private const string BTN_ARROW_CHICKEN_LEFT = "btn_fleche_monnaie01";
  private const string BTN_ARROW_CHICKEN_RIGHT = "btn_fleche_monnaie02";

  private const string BTN_OPPONENT_1 = "btn_opposants01";
  private const string BTN_OPPONENT_2 = "btn_opposants02";

  private const string BTN_BLUE_ARROW_1 = "btn_fleche_blue01";
  private const string BTN_BLUE_ARROW_2 = "btn_fleche_blue02";


  private const string MC_ENCART_FRIEND = "mc_encart_amis_facebook";
  private const string MC_COMPETENCE_FRIEND_CHICKEN = "mc_encart_vie_ami_facebook";
  private const string MC_FRIENDS_FACEBOOK_DEFIS = "mc_amis_facebook_defi";
  private const string MC_FRIENDS_GIFT = "mc_encart_amis_facebook_gift";
  /// <summary>
  /// Row clips are found by this base tag plus a two-digit, 1-based row number built in
  /// InitFriendsClip.
  /// </summary>
  private const string MC_BASE_FRIEND_DEFI = "mc_ligne_facebook_defi_";
  private const string MC_BASE_FRIEND_GIFT = "mc_ligne_facebook_";

  private const string MC_TXT_NAME_FRIEND = "mc_txt_defi_nom_joueur2";
  private const string MC_FAKE_PICTURE = "mc_fake_picture";

  private const string MC_TXT_NAME_CHICKEN = "mc_txt_name_poulet04";
  private const string MC_TXT_LEVEL_CHICKEN = "mc_txt_level04";
  private const string MC_FAKE_HEAD_CHICKEN = "mc_fake_tete_poulet";

  private const string MC_WEAPON = "mc_weapons_apercu";
  private const string MC_ARMOR = "mc_armures_apercu";
  private const string MC_HELMET = "mc_casques_apercu";

  /// <summary>
  /// Number of friend rows on one page, and the step the blue arrows move m_indexFriend by.
  /// </summary>
  private const int NB_LIGNE_DEFIS = 4;
  /// <summary>
  /// Number of chicken opponent slots; InitButton wires only BTN_OPPONENT_1, into slot 0.
  /// </summary>
  private const int NB_CHICKEN_PREVIEW = 1;
  /// <summary>
  /// Row buttons and their previews, created once in InitFriendsClip and reused when it runs again.
  /// </summary>
  private GUIButton[] m_mcListFriend;
  private FriendsPreview[] m_friendPreviews;
	
	

  private const string LAYER_ARMOR_APERCU = "layer_armor_apercu";
  private const string LAYER_POTIONS = "layer_potions";
  private const string LAYER_FRIEND_GIFT = "layer_encart_amis_facebook_gift";
  private const string MC_TXT_X = "mc_txt_x";


  
  private GUIButton[] m_opponents = new GUIButton[NB_CHICKEN_PREVIEW];
  private ChickenPreview[] m_preview = new ChickenPreview[NB_CHICKEN_PREVIEW];

  /// <summary>
  /// Index 0 is the back arrow and 1 the forward arrow; UpdateChickenArrows and UpdateFriendArrows
  /// show or hide them.
  /// </summary>
  private UMovieClip[] m_chickenArrowTab = new UMovieClip[2];
  private UMovieClip[] m_friendArrowTab = new UMovieClip[2];

  /// <summary>
  /// Set when a list load is requested; Update clears it once the list is loaded.
  /// </summary>
  private bool m_waitLoadList = false;
  /// <summary>
  /// Position in the friend list of the friend shown in the top row.
  /// </summary>
  private int m_indexFriend;
  /// <summary>
  /// Position in m_validChickenIndexList, not in the friend's m_chickens.
  /// </summary>
  private int m_indexChicken;
  /// <summary>
  /// Indexes into m_currentFriend.m_chickens of the chickens that pass isValidOpponent; null until
  /// a friend with chickens is chosen.
  /// </summary>
  private List<int> m_validChickenIndexList = null;
  private Chicken m_currentChicken = null;
  private SousMenuCompetence m_comp = null;
	
  /// <summary>
  /// Challenge button; UpdateFightBtn switches its label between invite and affront.
  /// </summary>
  private GUIButton m_btnFriendAffrontInvite = null;
  private FriendsDatas m_currentFriend = null;

  public MenuFriendsFacebook()
      : base(GUIConstants.MenuType.FriendsPage, "chicken_interface/CLIP_mc_ecran_facebook_prefab")
  {
  }
  

  /// <summary>
  /// Releases the chicken previews created in UpdateChickenView before the base class closes the
  /// screen.
  /// </summary>
  public override void PrepareCloseInterface()
  {
    if (m_preview != null)
    {
      foreach (ChickenPreview chicken in m_preview)
      {
        if (chicken != null)
          chicken.Release();
      }
    }
    base.PrepareCloseInterface();
  }

  public override void CloseInterface()
  {
    base.CloseInterface();
  }

  /// <summary>
  /// The arrow clips are cached here because every later call of UpdateChickenArrows and
  /// UpdateFriendArrows reads them.
  /// </summary>
  protected override void InitInterface()
  {
    guiMovieClip.GetLayer(LAYER_POTIONS).Visible = false;
    switch ((GUIConstants.MenuType) m_interfaceID)
    {
    case GUIConstants.MenuType.FriendsPage:
      InitFriendPage();
      break;
    case GUIConstants.MenuType.GiftPage:
      InitGiftPage();
      break;
    }
    m_friendArrowTab[0] = guiMovieClip.FindByTag(BTN_BLUE_ARROW_1) as UMovieClip;
    m_friendArrowTab[1] = guiMovieClip.FindByTag(BTN_BLUE_ARROW_2) as UMovieClip;

    m_chickenArrowTab[0] = guiMovieClip.FindByTag(BTN_ARROW_CHICKEN_LEFT) as UMovieClip;
    m_chickenArrowTab[1] = guiMovieClip.FindByTag(BTN_ARROW_CHICKEN_RIGHT) as UMovieClip;
  }

  /// <summary>
  /// The gift page hides the chicken, skills and fight layers and shows the gift choice text.
  /// </summary>
  private void InitGiftPage()
  {
    guiMovieClip.GetLayer("mc_encart_poulets_amis_facebook").Visible = false;
    guiMovieClip.GetLayer("layer_encart_vie_ami_facebook").Visible = false;
    guiMovieClip.GetLayer("layer_btn_affronter").Visible = false;
    guiMovieClip.GetLayer("layer_btn_defier_mort").Visible = false;
    guiMovieClip.GetLayer("layer_encart_amis_facebook").Visible = false;
    guiMovieClip.GetLayer(LAYER_POTIONS).Visible = false;
    Utils.SetClipText(guiMovieClip, "mc_txt_description_training", UTextManager.GetText("txt__DailyBonusChoice"));
    InitFriendsClip(MC_FRIENDS_GIFT, MC_BASE_FRIEND_GIFT);
  }
  /// <summary>
  /// The friend page hides the gift layer and the three accessory preview clips, which only
  /// UpdateGift uses.
  /// </summary>
  private void InitFriendPage()
  {
    guiMovieClip.FindByTag(MC_TXT_X).Visible = false;
    guiMovieClip.GetLayer(LAYER_FRIEND_GIFT).Visible = false;
    guiMovieClip.GetLayer(LAYER_ARMOR_APERCU).Visible = false;
    UMovieClipBase weapon = guiMovieClip.FindByTag(MC_WEAPON);
    UMovieClipBase armor = guiMovieClip.FindByTag(MC_ARMOR);
    UMovieClipBase helmet = guiMovieClip.FindByTag(MC_HELMET);
    if (weapon != null)
    {
      weapon.Visible = false;
    }
    if (armor != null)
    {
      armor.Visible = false;
    }
    if (helmet != null)
    {
      helmet.Visible = false;
    }
    InitFriendsClip(MC_FRIENDS_FACEBOOK_DEFIS, MC_BASE_FRIEND_DEFI);
  }
  /// <summary>
  /// Arrays are created only on the first call, and components are added to a row only when its
  /// slot is empty, so a second call reuses them and just hides the rows again.
  /// </summary>
  private void InitFriendsClip(string tagFriends, string baseLigne)
  {
    if (m_mcListFriend == null)
    {
      m_mcListFriend = new GUIButton[NB_LIGNE_DEFIS];
      m_friendPreviews = new FriendsPreview[NB_LIGNE_DEFIS];
    }
    for (int i = 0; i < m_mcListFriend.Length; ++i)
    {
      // For example, baseLigne "mc_ligne_facebook_" gives "mc_ligne_facebook_01" for i = 0 and
      // "..._04" for i = 3.
      string curTag = baseLigne + (i < 9 ? "0" : string.Empty) + (i + 1).ToString();
      UMovieClip line = guiMovieClip.FindByTag(curTag) as UMovieClip;
      if (m_mcListFriend[i] == null)
      {
        m_mcListFriend[i] = line.gameObject.AddComponent<GUIButton>();
        m_mcListFriend[i].SetCallBack(OnFriendClick, null, null, null, null);
        m_friendPreviews[i] = line.gameObject.AddComponent<FriendsPreview>();
      }
      m_mcListFriend[i].Visible = false;
    }
  }

  /// <summary>
  /// Refreshes the part of the screen that matches the menu type; other types do nothing.
  /// </summary>
  private void updateCurrentView()
  {
    if (m_interfaceID == (int)GUIConstants.MenuType.FriendsPage)
    {
      UpdateChickenView();
    }
    else if (m_interfaceID == (int)GUIConstants.MenuType.GiftPage)
    {
      UpdateGift();
    }
  }

  /// <summary>
  /// The view is drawn before the list arrives, so the rows stay hidden until Update sees the
  /// loaded state.
  /// </summary>
  protected override void EndInitInterface()
  {
    base.EndInitInterface();
    updateCurrentView();
    this.m_waitLoadList = true;
    FriendsManager.Instance.initFriendsList(STATE_CURRENT_FRIENDSLIST.FRIENDSLIST_FACEBOOK);
  }

  /// <summary>
  /// Polls every frame; clearing the flag makes the fill run once per request, and both paging
  /// indexes restart at 0.
  /// </summary>
  void Update()
  {
    if (m_waitLoadList && FriendsManager.Instance.GetStateList() == STATE_FRIENDSLIST.LOADED)
    {
      BEDebug.Log("Wait over");
      this.m_waitLoadList = false;

      m_indexFriend = 0;
      m_indexChicken = 0;
      InitFriendList();
    }
  }

  /// <summary>
  /// Row i shows the friend at i + m_indexFriend and is hidden when there is no such friend. For
  /// example, with 10 friends and m_indexFriend 8, rows 0 and 1 show friends 8 and 9, and rows 2
  /// and 3 are hidden.
  /// </summary>
  void InitFriendList()
  {
    BEDebug.Log("MAXDEBUG : InitFriendList :state :  " + FriendsManager.Instance.GetStateList());
    if (FriendsManager.Instance.GetStateList() == STATE_FRIENDSLIST.LOADED)
    {
      List<FriendsDatas> fList = FriendsManager.Instance.GetListFriend();
      BEDebug.Log("MAXDEBUG : InitFreindList : friends number : " + m_mcListFriend.Length);
      for (int i = 0; i < m_mcListFriend.Length; ++i)
      {
        GUIButton line = m_mcListFriend[i];
        FriendsPreview friendPreview = m_friendPreviews[i];
        if (fList.Count > i + m_indexFriend)
        {
          line.Visible = true;
          FriendsDatas f = fList[i + m_indexFriend];
          Utils.SetClipText(line.GetMovieClip(), MC_TXT_NAME_FRIEND, f.m_nickname);
          if (f.m_fid != string.Empty)
          {
            BEDebug.Log("facebook friend " + f.m_fid);
            if (f.m_uid == string.Empty)
            {
              BEDebug.Log("facebook friend not on chicken");
            }
            else
            {
              BEDebug.Log("facebook friend with chicken : " + f.m_uid);
            }
          }
          else
          {
            BEDebug.Log("not a facebook friend " + f.m_uid); 
          }

          // The row keeps the friend as its param, and OnFriendClick reads it back.
          line.SetParam(f);
          friendPreview.SetParams(f);
          // A row is greyed when any of the friend's chickens fails isValidOpponent, and the loop
          // stops at the first failure. A friend with no chickens is not greyed.
          bool allValid = true;
          for (int j = 0; j < f.m_chickens.Count && allValid; ++j)
          {
            bool opponentIsValid = isValidOpponent(f.m_chickens[j]);
            if (!opponentIsValid)
            {
              allValid = false;
            }
          }
          line.SetGrey(!allValid);
        }
        else
        {
          line.Visible = false;
        }
      }
    }
    // Runs even when the list is not loaded, so the chicken or gift view and the arrows are still
    // refreshed.
    updateCurrentView();
  }

  /// <summary>
  /// The current chicken is the valid chicken at m_indexChicken; with no friend, no valid list or
  /// an index past the end, it becomes null.
  /// </summary>
  private void UpdateChickenView()
  {
    BEDebug.Log("UpdateChickenView");
    if (m_currentFriend != null && m_validChickenIndexList != null && m_validChickenIndexList.Count > m_indexChicken)
    {
      m_currentChicken = m_currentFriend.m_chickens[m_validChickenIndexList[m_indexChicken]];
    }
    else
    {
      m_currentChicken = null;
    }
    if (m_comp == null)
    {
      m_comp = new SousMenuCompetence(guiMovieClip.FindByTag(MC_COMPETENCE_FRIEND_CHICKEN) as UMovieClip, null, true);
    }
    // The skills panel and the slots are shown only when a friend is chosen and a valid chicken
    // exists at m_indexChicken; otherwise both are hidden.
    if (m_currentFriend != null && m_validChickenIndexList.Count > m_indexChicken)
    {
      m_comp.Visible = true;
      m_comp.SetChicken(m_currentChicken);
      for (int i = 0; i < m_preview.Length; ++i)
      {
        // Slot i shows valid chicken m_indexChicken + i; with one slot this is the same chicken as
        // m_currentChicken.
        int index = m_indexChicken + i;
        if (index < m_validChickenIndexList.Count)
        {
          m_opponents[i].Visible = true;

          // Previews are created on first use and then re-pointed with SetChicken.
          if (m_preview[i] == null)
          {
            m_preview[i] = new ChickenPreview(m_currentFriend.m_chickens[m_validChickenIndexList[index]]);
          }
          else
          {
            m_preview[i].SetChicken(m_currentFriend.m_chickens[m_validChickenIndexList[index]]);
          }
          m_preview[i].SetClipChickenViewer(m_opponents[i].GetMovieClip(), MC_FAKE_HEAD_CHICKEN, true);
          m_preview[i].SetClipLevel(m_opponents[i].GetMovieClip(), MC_TXT_LEVEL_CHICKEN);
          m_preview[i].SetClipName(m_opponents[i].GetMovieClip(), MC_TXT_NAME_CHICKEN);
          // The slot keeps the chicken as its param for OnOpponents.
          m_opponents[i].SetParam(m_currentFriend.m_chickens[m_validChickenIndexList[index]]);
        }
        else
        {
          m_opponents[i].Visible = false;
        }
      }
    }
    else
    {
      for (int i = 0; i < m_preview.Length; ++i)
      {
        m_opponents[i].Visible = false;
      }
      m_comp.Visible = false;
    }
    UpdateChickenArrows();
    UpdateFriendArrows();
  }

  /// <summary>
  /// Shows only the preview clip that matches the gift accessory's type and sets it to the
  /// accessory's frame. Armor also shows the preview layer, and any other type hides all of them.
  /// </summary>
  private void UpdateGift()
  {
    int giftId = FriendsManager.Instance.AccessoryGiftId;
    ChickenAccessory giftAccessory = ChickenAccessoryManager.GetAccessory(giftId, false);
    UMovieClip armorClip = guiMovieClip.FindByTag(MC_ARMOR) as UMovieClip;
    UMovieClip helmetClip = guiMovieClip.FindByTag(MC_HELMET) as UMovieClip;
    UMovieClip weaponClip = guiMovieClip.FindByTag(MC_WEAPON) as UMovieClip;
    UMovieClipLayer apercuLayer = guiMovieClip.GetLayer(LAYER_ARMOR_APERCU);

    if (giftAccessory.m_type == typeAccessory.WEAPON)
    {
      armorClip.Visible = false;
      apercuLayer.Visible = false;
      helmetClip.Visible = false;
      weaponClip.Visible = true;
      weaponClip.SetState(giftAccessory.m_frame);
    }
    else if (giftAccessory.m_type == typeAccessory.ARMOR)
    {
      armorClip.Visible = true;
      apercuLayer.Visible = true;
      helmetClip.Visible = false;
      weaponClip.Visible = false;
      armorClip.SetState(giftAccessory.m_frame);
    }
    else if (giftAccessory.m_type == typeAccessory.HELMET)
    {
      armorClip.Visible = false;
      apercuLayer.Visible = false;
      helmetClip.Visible = true;
      weaponClip.Visible = false;
      helmetClip.SetState(giftAccessory.m_frame);
    }
    else
    {
      armorClip.Visible = false;
      apercuLayer.Visible = false;
      helmetClip.Visible = false;
      weaponClip.Visible = false;
    }
    UpdateChickenArrows();
    UpdateFriendArrows();
  }

  /// <summary>
  /// An empty m_uid marks a friend who is not on the game, so the button reads as an invitation.
  /// Needs m_currentFriend and m_btnFriendAffrontInvite to be set.
  /// </summary>
  void UpdateFightBtn()
  {
    if (m_currentFriend.m_uid == string.Empty)
    {
      Utils.SetClipText(m_btnFriendAffrontInvite.GetMovieClip(), UTextManager.GetText("txt__FriendsInvitation"));
    }
    else
    {
      Utils.SetClipText(m_btnFriendAffrontInvite.GetMovieClip(), UTextManager.GetText("txt__Affront"));
    }
  }

  /// <summary>
  /// Wires buttons by name. The params stored here are read back by the callbacks, and the
  /// death-challenge and in-game friends buttons start hidden.
  /// </summary>
  protected override void InitButton(GUIButton _button)
  {
    base.InitButton(_button);
    switch (_button.buttonName)
    {
    case BTN_CHALLENGE:
      m_btnFriendAffrontInvite = _button;
      _button.SetCallBack(OnChallenge, null, null, null, null);
      break;
    case BTN_DEATH_CHALLENGE:
      _button.Visible = false;
      break;

    case BTN_CHICKEN_FRIEND:
      _button.Visible = false;
      _button.SetParam(STATE_CURRENT_FRIENDSLIST.FRIENDSLIST_INTERNAL);
      _button.SetCallBack(OnChickenFriend, OnCheckFriendBtn, null, null, null);
      break;
    case BTN_FACEBOOK_FRIEND:
      _button.SetParam(STATE_CURRENT_FRIENDSLIST.FRIENDSLIST_FACEBOOK);
      _button.SetCallBack(OnFacebookFriend, null, null, null, null);
      Utils.SetClipText(_button.GetMovieClip(), UTextManager.GetText("txt__FriendsInvitation"));
      break;

    case BTN_ARROW_CHICKEN_LEFT:
      // The chicken arrows step m_indexChicken by -1 or +1 in OnChickenArrows.
      _button.SetParam(-1);
      _button.SetCallBack(OnChickenArrows, null, null, null, null);
      break;
    case BTN_ARROW_CHICKEN_RIGHT:
      _button.SetCallBack(OnChickenArrows, null, null, null, null);
      _button.SetParam(1);
      break;

    case BTN_OPPONENT_1:
      m_opponents[0] = _button;
      _button.SetCallBack(OnOpponents, null, null, null, null);
      break;

    case BTN_BLUE_ARROW_1:
      _button.SetCallBack(OnArrowFriend, null, null, null, null);
      _button.SetParam(-NB_LIGNE_DEFIS);
      break;
    case BTN_BLUE_ARROW_2:
      _button.SetCallBack(OnArrowFriend, null, null, null, null);
      _button.SetParam(NB_LIGNE_DEFIS);
      break;
    }
  }

  /// <summary>
  /// Parameters passed to this screen are ignored.
  /// </summary>
  public override void SetParams(params object[] _parameters)
  {

  }

  /// <summary>
  /// Falls back on the button's param, set by OnFriendClick, when no friend is chosen. A friend
  /// with an empty m_uid is invited; otherwise the fight data is stored and the game moves to
  /// weapon selection. int.Parse requires a numeric m_uid and throws FormatException otherwise.
  /// </summary>
  bool OnChallenge(GUIButton _button)
  {
    if (m_currentFriend == null)
    {
      m_currentFriend = (FriendsDatas)_button.GetParam();
    }
    if (m_validChickenIndexList == null)
    {
      generateValidChickenList();
    }
    if (m_currentChicken == null && m_validChickenIndexList != null && m_validChickenIndexList.Count > m_indexChicken)
    {
      m_currentChicken = m_currentFriend.m_chickens[m_validChickenIndexList[m_indexChicken]];
    }
    if (m_currentFriend != null && m_currentFriend.m_uid == string.Empty)
    {
      FriendsManager.Instance.InviteFacebookFriend(m_currentFriend);
    }
    else if (m_currentFriend != null && m_currentChicken != null)
    {
      GUIManager.Instance.m_fightingFlow = GUIManager.fightFlow.FightFlowFriend;
      GUIManager.Instance.m_fightFlowData[0] = int.Parse(m_currentFriend.m_uid);
      GUIManager.Instance.m_fightFlowData[1] = m_currentChicken.ID;
      ChickenManager.Instance.Opponent = m_currentChicken;
      GUIManager.GotoMenu(GUIConstants.MenuType.WeaponSelection);
    }
    return (true);
  }

  /// <summary>
  /// Switches the list to in-game friends and sets the wait flag, so Update refills the rows once
  /// the new list is loaded.
  /// </summary>
  bool OnChickenFriend(GUIButton _button)
  {
      this.m_waitLoadList = true;
      FriendsManager.Instance.setTypeOfList(STATE_CURRENT_FRIENDSLIST.FRIENDSLIST_INTERNAL);
    return (true);
  }

  /// <summary>
  /// With a valid Facebook session, calls the page's inviteFriendsOnFacebook function and opens the
  /// invite. Otherwise a popup offers to log in, and a confirmed answer starts the login chain
  /// OnLoginSuccessful, then GetMyInfos, then OnInfosSuccessful.
  /// </summary>
  bool OnFacebookFriend(GUIButton _button)
  {
    if (BulkyFacebook.Instance.isSessionValid)
    {
      Application.ExternalCall("inviteFriendsOnFacebook");
      BulkyFacebook.Instance.InviteFriends();
    }
    else
    {
      PopupBase.PopupConfig config = new PopupBase.PopupConfig();
      config.SetText("Title", UTextManager.GetText("txt__facebook_not_linked_title"));
      config.SetText("Message", UTextManager.GetText("txt__facebook_not_linked"));
      config.SetBtnVisible("btn_valid", true);
      config.SetBtnVisible(BTN_BACK, true);
      config.OnAnswer = (bool obj) =>
      {
        if (obj)
          BulkyFacebook.Instance.Login(OnLoginSuccessful, OnLoginFailed);
      };
      GUIManager.OpenPopup(GUIConstants.PopupType.Generic, false, config);
    }

    return (true);
  }

  private void OnLoginSuccessful()
  {
    BulkyFacebook.Instance.GetMyInfos(OnInfosSuccessful, OnInfosFailed);
  }
  
  private void OnLoginFailed(string error)
  {
    BEDebug.Log("Login failed : " + error);
  }

  /// <summary>
  /// Links the current game account once the player's Facebook info has been fetched.
  /// </summary>
  private void OnInfosSuccessful()
  {
    CFMain.Instance.BulkyAssociateCurrentAccount(false);
  }

  private void OnInfosFailed()
  {
    BEDebug.Log("Get infos failed");
  }

  /// <summary>
  /// Returns false when the list already shows the type stored as this button's param.
  /// </summary>
  bool OnCheckFriendBtn(GUIButton _button)
  {
    STATE_CURRENT_FRIENDSLIST state = (STATE_CURRENT_FRIENDSLIST)_button.GetParam();

    return (!FriendsManager.Instance.isCurrentState(state));
  }

  /// <summary>
  /// Clamped between 0 and the valid count minus the slot count. For example, with 3 valid chickens
  /// and 1 slot, the index stays in 0..2.
  /// </summary>
  bool OnChickenArrows(GUIButton _button)
  {
    int iIndex = (int)_button.GetParam();
    if (m_currentFriend != null && m_validChickenIndexList != null && m_opponents != null)
    {
      m_indexChicken = Mathf.Clamp(m_indexChicken + iIndex, 0, m_validChickenIndexList.Count - m_opponents.Length);
      UpdateChickenView();
    }
    return (true);
  }

  /// <summary>
  /// Makes the chicken stored on the clicked slot current and shows its skills, without moving the
  /// paging.
  /// </summary>
  bool OnOpponents(GUIButton _button)
  {
    m_currentChicken = (Chicken)_button.GetParam();
    if (m_comp != null)
    {
      m_comp.SetChicken(m_currentChicken);
    }
    UpdateChickenArrows();
    UpdateFriendArrows();
    return (true);
  }

  /// <summary>
  /// Copies four fields into a new FriendsDatas; m_chickens is a reference copy, so both objects
  /// share the same list. On the gift page the click gives the accessory at once instead of showing
  /// chickens.
  /// </summary>
  bool OnFriendClick(GUIButton _button)
  {
    BEDebug.Log("OnFriendClick : " + _button.GetParam());
    FriendsDatas f = (FriendsDatas)_button.GetParam();
    if (f != null)
    {
      m_currentFriend = new FriendsDatas();
      m_currentFriend.m_chickens = f.m_chickens;
      m_currentFriend.m_fid = f.m_fid;
      m_currentFriend.m_nickname = f.m_nickname;
      m_currentFriend.m_uid = f.m_uid;
      m_btnFriendAffrontInvite.SetParam(m_currentFriend);
      UpdateFightBtn();
      generateValidChickenList();
      if (m_interfaceID == (int)GUIConstants.MenuType.FriendsPage)
      {
        m_indexChicken = 0;
        UpdateChickenView();
      }
      else
      {
        FriendsManager.Instance.GiveAccessoryToFriend(m_currentFriend);
      }
      BEDebug.Log("m_currentFriend : " + m_currentFriend.m_nickname);
    }
    else
    {
      BEDebug.Log("OnFriendClick friend data null");
    }
    UpdateChickenArrows();
    UpdateFriendArrows();
    return (true);
  }

  /// <summary>
  /// Pages by the button's step, then clamps to the list size minus the row count. For example,
  /// with 10 friends at index 8, the forward arrow gives 12, clamped to 6, which shows friends 6 to
  /// 9.
  /// </summary>
  bool OnArrowFriend(GUIButton _btn)
  {
    List<FriendsDatas> fList = FriendsManager.Instance.GetListFriend();
    int iIndex = (int)_btn.GetParam();
    m_indexFriend += iIndex;
    m_indexFriend = Mathf.Clamp(m_indexFriend, 0, fList.Count - NB_LIGNE_DEFIS);
    InitFriendList();
    UpdateChickenArrows();
    UpdateFriendArrows();
    return (true);
  }

  public override void Refresh()
  {
    base.Refresh();
    if (m_comp != null)
    {
      m_comp.Refresh();
    }
  }

  /// <summary>
  /// The forward arrow is shown while there is a valid chicken after the current one. The friend
  /// check comes first, so the list is only read when a friend is chosen.
  /// </summary>
  public void UpdateChickenArrows()
  {
    m_chickenArrowTab[0].Visible = m_currentFriend != null && m_indexChicken > 0;
    m_chickenArrowTab[1].Visible = m_currentFriend != null && m_indexChicken + 1 < m_validChickenIndexList.Count;
  }
  /// <summary>
  /// The back arrow is shown past the first page, and the forward arrow while friends remain beyond
  /// the four shown.
  /// </summary>
  public void UpdateFriendArrows()
  {
    m_friendArrowTab[0].Visible = m_indexFriend > 0;
    m_friendArrowTab[1].Visible = m_indexFriend + NB_LIGNE_DEFIS < FriendsManager.Instance.GetListFriend().Count;
  }
  /// <summary>
  /// Any chicken is valid outside DEATH and DEATH_FRIENDS fights; in those two types, its level
  /// stat must be at least 15.
  /// </summary>
  public bool isValidOpponent(Chicken _chicken)
  {
    FightType fightType = SelectOpponent.Instance._currentFightType;
    if (fightType != FightType.DEATH && fightType != FightType.DEATH_FRIENDS)
    {
      return true;
    }
    return (_chicken.m_stats[ChickenStat.level] >= 15);
  }
  /// <summary>
  /// Clears the list first, so with no friend or no chickens it stays null. For example, in a death
  /// fight with chicken levels 20, 10 and 15, the list becomes [0, 2].
  /// </summary>
  public void generateValidChickenList()
  {
    BEDebug.Log("generateValidChickenList()");
    m_validChickenIndexList = null;
    if (m_currentFriend == null || m_currentFriend.m_chickens == null)
    {
      return;
    }
    m_validChickenIndexList = new List<int>();
    for (int i = 0; i < m_currentFriend.m_chickens.Count; ++i)
    {
      bool isValid = isValidOpponent(m_currentFriend.m_chickens[i]);
      if (isValid)
      {
        m_validChickenIndexList.Add(i);
      }
    }
  }
}
