/*
 * Keeps one menu component that scales the immediate-mode GUI skin to the screen, switches between
 * child pages and queues popups that are drawn one at a time. Static fields hold the shared state
 * (instance, menu status, popup list, delayed pages, input cool-down and scale ratio), so static
 * methods reach the component through Instance. Awake records the instance and fills the language
 * font table, and OnGUI runs Init on the first GUI pass before drawing the front popup on every
 * pass. GotoMenuMorphee deactivates or fades out the current page, pushes its type onto
 * GUIManager's back stack and raises the unload and load callbacks. Popup requests go first to
 * GUIManager.OpenPopup and become queued MEPopup entries only when that call returns false. A font
 * change unloads and reloads a language bundle, polls it once a second and rebuilds the skin once
 * it has loaded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MelviFen.Unity;
using System;
using MelviFen.Mobage.UI;
using MelviFen;

[System.Serializable]
public class MEMenu : MonoBehaviour
{
  public delegate void EventHandler(MEPage p);

	/// <summary>
	/// Add attaches a handler only when it is not already in the invocation list, so subscribing
	/// the same delegate twice still produces one call per CallPageDisabledEvent. Remove does no
	/// such check.
	/// </summary>
	public event EventHandler PageDisabled
	{
	  add
	  {
		if (m_pageDisabled == null || !m_pageDisabled.GetInvocationList().Contains(value))
		{
		  m_pageDisabled += value;
		}
	  }

	  remove
	  {
		m_pageDisabled -= value;
	  }
	}
	
  /// <summary>
  /// Ordered popup queue. Index 0 is the popup that gets drawn, and it is the one that the
  /// tutorial, close and IsDisplayed checks inspect.
  /// </summary>
  public static List<MEPopup> m_popupList = new List<MEPopup>();
  private static MEMenu m_instance = null;
  private static Vector2 m_screenCenter;
  private static MENU_STATUS_t _menuStatus = MENU_STATUS_t.UNKNOW;
  public static string OBJECT_NAME = "MEMenu";
  public static bool m_hideThisFrame = false;
  /// <summary>
  /// Keyed by the absolute Time.time at which the page should open. Two requests that work out to
  /// the same time collide in Dictionary.Add.
  /// </summary>
  public static Dictionary<float, MEPage> m_delayedPage = new Dictionary<float, MEPage>();
  public static Vector2 m_referenceResolution = new Vector2(1024, 768);
  protected static bool m_initialized = false;
  /// <summary>
  /// Scale factor computed by Init and clamped to at least 0.5. The thresholds 1.5 and 0.8 choose
  /// the High, Medium or Low font variants and the bundle suffix.
  /// </summary>
  protected static float m_ratio = 1.0f;
  protected static bool m_blockthisframe = false;
  public static float m_fixedUpdateTime = 0.2f;
  protected static UnityEngine.Object m_targetObject = null;
  /// <summary>
  /// Minimum lock, in seconds, that LockInputs applies when it is called without a larger forced
  /// value.
  /// </summary>
  private static float m_CoolDownTimer = 0.2f;
  /// <summary>
  /// Seconds of input lock still remaining. Update counts it down, and IsReady is true only once it
  /// reaches exactly zero.
  /// </summary>
  private static float m_mouseCoolDown = 0f;

  public Action<string> OnPageLoad;
	
  public Action<string> OnPageUnload;
	
  public Action OnPopupActive;
	
  public Action OnPopupUnActive;

	
  private MEPage m_pageActive;

	public string m_startPage;
  public GUISkin m_skin;
  public GUISkin m_backUpSkin;

  public bool m_zoomOnHoverButtons = false;
  public static Rect m_safeFrame;


  private bool m_reinitGuiskin;
	public static Dictionary<string, Font> m_loadedFonts;
	protected string m_bundleName;
	protected string m_language;
	protected Dictionary<string,string> m_fontsNames;
	protected string m_font_name;
	protected bool m_loaded=false;
	protected AssetBundle m_bundle;
	protected  bool m_startLoaded=false;

  private GUILayoutOption[] m_guiLayoutOptions = new GUILayoutOption[3];
  private GUIStyle imageStyle = new GUIStyle();

  private static MENU_STATUS_t m_menuStatus
  {
    get
    {
      return _menuStatus;
    }
    set
    {
      _menuStatus = value;
    }
  }

  public static MENU_STATUS_t Status
  {
    get { return m_menuStatus; }
  }

  public static float GlobalRatio
  {
    get { return m_ratio; }
  }

	/// <summary>
	/// Bit mask of popup types that may be drawn. A queued popup whose type is not fully covered by
	/// the mask stays in the list but is not displayed.
	/// </summary>
	protected MEPopupType m_allowedPopupTypes = MEPopupType.Alert | MEPopupType.Confirm | MEPopupType.Transition | MEPopupType.Notif | MEPopupType.Load;

  private List<MEPage> m_pageList = new List<MEPage>();

  public AnimationCurve m_fadeInCurve = new AnimationCurve();
  public AnimationCurve m_fadeOutCurve = new AnimationCurve();

  public Dictionary<string, string> m_formData = new Dictionary<string, string>();

	public int m_defaultFontSize = 16;
	public int m_referenceScreenDPI = 160;

  public List<FontSize> m_fontSizes = new List<FontSize>();

  public float m_referenceScreenSize
  {
    get
    {
      // Reference diagonal in inches. With a 1024x768 resolution the magnitude is 1280, and at 160
      // DPI that gives 8.
      return m_referenceResolution.magnitude / m_referenceScreenDPI;
    }
  }

  public static List<FontSize> FontSizes
  {
    get
    {
      return Instance.m_fontSizes;
    }
    set
    {
      Instance.m_fontSizes = value;
    }
  }
  public static int GetFontSize(string a_fontName)
  {
    // Returns 0 when no FontSize entry carries that name.
    FontSize fontSize = FontSizes.Find((FontSize a_fontSize) => { return a_fontSize.name == a_fontName; });
    if (fontSize != null)
      return fontSize.size;
    return 0;
  }

  public static UnityEngine.Object TargetObject
  {
    get
    {
      // Each read calls SetTargetObject(false) on an MEObject target before returning it, so
      // reading the property unmarks the target. The setter marks a new target with
      // SetTargetObject(true).
      if (m_targetObject != null && m_targetObject is MEObject)
        ((MEObject)m_targetObject).SetTargetObject(false);
      return m_targetObject;
    }
    set
    {
      m_targetObject = value;
      if (m_targetObject is MEObject)
        ((MEObject)m_targetObject).SetTargetObject(true);
    }
  }
  public static bool IsReady
  {
    get { return m_mouseCoolDown == 0; }
  }
  /// <summary>
  /// Only ever raises the cool-down. With 0.05 s left and no forced value it becomes 0.2. A forced
  /// 0.5 over 0.2 becomes 0.5. A forced 0.1 while 0.3 remains changes nothing, because neither
  /// branch applies.
  /// </summary>
  public static void LockInputs(float a_forceValue = 0f)
  {
    if (a_forceValue > m_mouseCoolDown)
    {
      m_mouseCoolDown = a_forceValue;
    }
    else if (m_mouseCoolDown < m_CoolDownTimer)
    {
      m_mouseCoolDown = m_CoolDownTimer;
    }
  }
  public static void BlockPageTransitions()
  {
    // OnGUI clears this flag at the start of every GUI event. While the flag is set,
    // GotoMenuMorphee refuses page changes.
    m_blockthisframe = true;
  }
  public static bool IsInit
  {
    get { return m_initialized; }
  }
  public List<MEPage> PageList
  {
    get
    {
      // In edit mode the list is filled lazily from active child pages. In play mode Start and
      // RegisterPage fill it.
      if (!Application.isPlaying && m_pageList.Count == 0)
      {
        MEPage[] pages = GetComponentsInChildren<MEPage>(false);
        m_pageList.AddRange(pages);
      }
      return m_pageList;
    }
  }
  public static GUISkin GUISkin
  {
    get
    {
      // Falls back to the current GUI.skin when no skin is assigned and keeps it, so the warning
      // is logged only once.
      if (Instance.m_skin == null)
      {
        BEDebug.Log("No GUI Skin set", true);
        Instance.m_skin = GUI.skin;
      }
      return Instance.m_skin;
    }
  }
  /// <summary>
  /// Always looks up the GameObject by name again and creates one carrying MEMenu if it is missing,
  /// whereas Instance searches only when no instance is cached.
  /// </summary>
  public static MEMenu Check()
  {
    GameObject obj = GameObject.Find(OBJECT_NAME);
    if (obj == null)
    {
      obj = new GameObject(OBJECT_NAME, typeof(MEMenu));
    }
    m_instance = obj.GetComponent<MEMenu>();
    return m_instance;
  }
  public static float ReferenceScreenDPI
  {
    get
    {
      // Reads m_instance directly without the Instance fallback, so it works only after Awake or
      // Check has set the instance.
      return m_instance.m_referenceScreenDPI;
    }
  }
  public static float ReferenceScreenSize
  {
    get
    {
      return m_instance.m_referenceScreenSize;
    }
  }
	// Use this for initialization
  private void Awake()
  {
    // The tag is forced to "MEMenu". The backup skin is copied from m_skin here, before Init
    // rescales m_skin on the first GUI pass.
    if (tag != "MEMenu")
    {
      tag = "MEMenu";
    }
    onInitialisation();
    m_loadedFonts=new Dictionary<string, Font>();
    m_instance = this;
    Screen.sleepTimeout = SleepTimeout.NeverSleep;
    if (m_skin != null)
    {
      CopyGUISkin(ref m_backUpSkin, m_skin);   
    }
  }
  public static Font TryMobileFont(Font a_font, MEFontStyle a_style)
  {
    Font font;
    // Builds the key as font name + "_" + style enum name, for example name + "_Bold_High",
    // matching the keys isLoaded adds. When no bundle font is loaded, the font passed in is
    // returned unchanged.
    if (m_loadedFonts != null && Instance.m_font_name != null && m_loadedFonts.TryGetValue(Instance.m_font_name + "_" + a_style, out font))
    {
      return font;
    }
    return a_font;
  }

  /// <summary>
  /// Changes the given RectOffset in place and returns the same object. Values are truncated, so
  /// left 10 at ratio 1.25 becomes 12.
  /// </summary>
  public RectOffset RectOffsetRatio(RectOffset a_rectOffset, float a_ratio)
  {
    a_rectOffset.left = (int)(a_rectOffset.left * a_ratio);
    a_rectOffset.right = (int)(a_rectOffset.right * a_ratio);
    a_rectOffset.top = (int)(a_rectOffset.top * a_ratio);
    a_rectOffset.bottom = (int)(a_rectOffset.bottom * a_ratio);
    return a_rectOffset;
  }
  private UnityEngine.GUIStyle PrepareStyle(UnityEngine.GUIStyle a_style, float a_ratio)
  {
	  // Works on a copy of the style. It picks a font variant from the bundle table according to
	  // the ratio and bold flag, then resets size and weight. Padding and margin are scaled only
	  // during the first initialisation.
	  GUIStyle style = new GUIStyle(a_style);

    //In case of using the old system
    if (GUISkin.font == null)
      return style;

    // As GUISkin's Font may not be the one used in style we first get the size of GUISkin's Font
    int fontSize = GetFontSize(GUISkin.font.name);
    // If the style has a specific font, we take the size of that font
    if (style.font != null && style.fontSize > 0)
      fontSize = GetFontSize(style.font.name);
    // And finaly, the style may hace its own fontSize defined. So we take the max of both fonts and style fontsizes.
    int fontSizeMax = Mathf.Max(a_style.fontSize, fontSize);
		
    // For example, a ratio of 1.6 with a bold style looks up the Bold_High font, a ratio of 1.0
    // looks up Medium, and a ratio of 0.6 looks up Low.
    if (m_ratio >= 1.5f)
    {
      if (style.fontStyle == FontStyle.Bold) style.font = TryMobileFont(style.font, MEFontStyle.Bold_High);
      else style.font = TryMobileFont(style.font, MEFontStyle.High);
    }
    else if (m_ratio >= 0.8f)
    {
      if ((style.fontStyle == FontStyle.Bold)) style.font = TryMobileFont(style.font, MEFontStyle.Bold_Medium);
      else  style.font = TryMobileFont(style.font, MEFontStyle.Medium);
    }
    else
    {
      if ((style.fontStyle == FontStyle.Bold)) style.font = TryMobileFont(style.font, MEFontStyle.Bold_Low);
      else style.font = TryMobileFont(style.font, MEFontStyle.Low);
    }

    // Size 0 and Normal weight let the chosen font's own size and weight apply. Boldness is
    // carried by the Bold variant chosen above.
    style.fontSize = 0;
    style.fontStyle = FontStyle.Normal;

	// Guarded by m_initialized so that later skin rebuilds from ChangeMainFontTrigger do not scale
	// padding and margin a second time.
	if (!m_initialized)
	{
    // Padding in Unity is (left,right,up,down) Border is (left,up,right,down)... We apply padding only once, but with border(left,up,right,down) info we divide by ratio again
    if (style.padding.left != style.border.left || style.padding.right != style.border.right || style.padding.top != style.border.top || style.padding.bottom != style.border.bottom)
      style.padding = RectOffsetRatio(a_style.padding, a_ratio);
		

    style.margin = RectOffsetRatio(a_style.margin, a_ratio);
	}
	
    return style;
  }

  private void Init()
  {
    // Init runs on the first GUI pass and again from every UpdateWindow call, so the safe frame,
    // ratio, screen center and image style are recomputed each time a popup is drawn.
    m_safeFrame = MEUtilities.GetSafeFrame(m_referenceResolution);

    //Get the screen diagonal in pixels
    m_ratio = MEUtilities.GetScreenDiagonal(new Vector2(m_safeFrame.width, m_safeFrame.height), m_referenceScreenDPI) / m_referenceScreenSize;
    m_ratio = Mathf.Max(0.5f, m_ratio);
    // Outside the editor, on a screen that reports a DPI below the reference, a ratio of 2 or more
    // is reset to 1.
    if (m_ratio >= 2f && !Application.isEditor && Screen.dpi < m_referenceScreenDPI)
      m_ratio = 1;

    // The skin is rescaled only on the first Init, because PrepareGUISkin changes the skin asset
    // in place and repeat calls would compound the scaling.
    if (!m_initialized) Instance.PrepareGUISkin(ref m_skin);

    GUI.skin = GUISkin;

    m_screenCenter = MEUtilities.GetScreenCenter();

    // The style is fetched by name from the current GUI skin, and its fixed width and height are
    // multiplied by the ratio.
    imageStyle = new GUIStyle("PopUp Image");
    imageStyle.fixedWidth = imageStyle.fixedWidth * m_ratio;
    imageStyle.fixedHeight = imageStyle.fixedHeight * m_ratio;

    m_initialized = true;
  }


  /// <summary>
  /// Changes the skin passed in place, replacing its font and its label, button, textField and
  /// window styles. A null skin is returned as is.
  /// </summary>
  public GUISkin PrepareGUISkin(ref GUISkin a_skin)
  {
    if (a_skin == null)
    {
      return a_skin;
    }
    a_skin.font = TryMobileFont(a_skin.font, m_ratio >= 1.5f ? MEFontStyle.High : m_ratio >= 0.8f ? MEFontStyle.Medium : MEFontStyle.Low);
    a_skin.label = PrepareStyle(a_skin.label, m_ratio);
    a_skin.button = PrepareStyle(a_skin.button, m_ratio);
    a_skin.textField = PrepareStyle(a_skin.textField, m_ratio);
    a_skin.window = PrepareStyle(a_skin.window, m_ratio);
    return a_skin;
  }
	// Use this for initialization
  private void Start()
  {
    // Rebuilds the page list from active child pages, discarding anything added in edit mode. The
    // start page's name is passed to GUIManager.GotoMenu rather than activated directly.
    m_pageList.Clear();
    MEPage[] pages = GetComponentsInChildren<MEPage>(false);
    m_pageList.AddRange(pages);
	
    if (m_startPage == null) {
		// Takes the name of the first child page found. This assumes at least one MEPage child
		// exists.
		m_startPage = GetComponentInChildren<MEPage>().name;
	}

    if (m_startPage != null)
    {
      m_menuStatus = MENU_STATUS_t.ACTIVE;
      GUIManager.GotoMenu(m_startPage);
    }
    else
    {
      m_menuStatus = MENU_STATUS_t.UNKNOW;
    }
	
  }
  private void CopyGUISkin(ref GUISkin a_copy, GUISkin a_toCopy)
  {
    // Creates a fresh GUISkin and assigns the source's style references to it. The customStyles
    // array is cloned, so replacing array entries in one skin does not affect the other.
    string skinName = a_copy != null ? a_copy.name : a_toCopy.name;
    a_copy = ScriptableObject.CreateInstance<GUISkin>();
    a_copy.box = a_toCopy.box;
    a_copy.button = a_toCopy.button;
    a_copy.toggle = a_toCopy.toggle;
    a_copy.label = a_toCopy.label;
    a_copy.textField = a_toCopy.textField;
    a_copy.textArea = a_toCopy.textArea;
    a_copy.window = a_toCopy.window;
    a_copy.horizontalSlider = a_toCopy.horizontalSlider;
    a_copy.horizontalSliderThumb = a_toCopy.horizontalSliderThumb;
    a_copy.verticalSlider = a_toCopy.verticalSlider;
    a_copy.verticalSliderThumb = a_toCopy.verticalSliderThumb;
    a_copy.horizontalScrollbar = a_toCopy.horizontalScrollbar;
    a_copy.horizontalScrollbarThumb = a_toCopy.horizontalScrollbarThumb;
    a_copy.horizontalScrollbarLeftButton = a_toCopy.horizontalScrollbarLeftButton;
    a_copy.horizontalScrollbarRightButton = a_toCopy.horizontalScrollbarRightButton;
    a_copy.verticalScrollbar = a_toCopy.verticalScrollbar;
    a_copy.verticalScrollbarThumb = a_toCopy.verticalScrollbarThumb;
    a_copy.verticalScrollbarUpButton = a_toCopy.verticalScrollbarUpButton;
    a_copy.verticalScrollbarDownButton = a_toCopy.verticalScrollbarDownButton;
    a_copy.scrollView = a_toCopy.scrollView;
    a_copy.customStyles = (GUIStyle[])a_toCopy.customStyles.Clone();
  }
	// Update is called once per frame
  public void Update()
  {
    // Clearing this every frame limits a hide request to the frame in which it was set.
    m_hideThisFrame = false;
    if (m_mouseCoolDown > 0)
    {
      m_mouseCoolDown = Mathf.Max(0, m_mouseCoolDown - Time.deltaTime);
    }
    if (m_delayedPage != null && m_delayedPage.Count > 0)
    {
      // Iterates over a copy because entries are removed inside the loop. A page queued at
      // Time.time 10 with a 2-second delay has key 12 and opens on the first Update where
      // Time.time is at least 12.
      foreach (KeyValuePair<float, MEPage> pair in new List<KeyValuePair<float, MEPage>>(m_delayedPage))
      {
        if (Time.time >= pair.Key)
        {
          BEDebug.Log("Delayed GoToPage " + pair.Value.name, true);

          m_delayedPage.Remove(pair.Key);
          GUIManager.GotoMenu(pair.Value);
        }
      }
    }
	
  }

  public static MEMenu Instance
  {
    get
    {
      if (m_instance == null)
      {
        GameObject obj = GameObject.Find(OBJECT_NAME);
        if (obj == null)
        {
          obj = new GameObject(OBJECT_NAME, typeof(MEMenu));
        }
        m_instance = obj.GetComponent<MEMenu>();
      }
      return m_instance;
    }
  }

  /// <summary>
  /// Returns the page's index in the list. A page already present keeps its existing index, and a
  /// null page returns -1.
  /// </summary>
  public static int RegisterPage(MEPage a_page)
  {
    if (a_page == null)
    {
      return -1;
    }
    if (Instance.m_pageList.Contains(a_page))
    {
      return Instance.m_pageList.IndexOf(a_page);
    }
    Instance.m_pageList.Add(a_page);
    return Instance.m_pageList.Count - 1;
  }
  public static MEPage pageActive
  {
    get
    {
      return Instance.m_pageActive;

    }
  }

  /// <summary>
  /// The order matters. The page is deactivated, its type is pushed onto the back stack, pending
  /// delayed pages are dropped, and the unload callback runs while m_pageActive still holds the
  /// page name. Only then is the status reset and the page cleared.
  /// </summary>
  public static void CloseCurrentMenu()
  {
    if (Instance.m_pageActive != null)
    {
      Instance.m_pageActive.Desactive(false);
      AddPreviousPage(Instance.m_pageActive);
      m_delayedPage.Clear();
      if (Instance.OnPageUnload != null) Instance.OnPageUnload(Instance.m_pageActive.name);
      m_menuStatus = MENU_STATUS_t.UNKNOW;
      Instance.m_pageActive = null;
    }
  }
  public static void AddPreviousPage(MEPage page)
  {
    if (page != null)
    {
      AddPreviousPage(GUIConstants.GetMenuType(page));
    }
  }


  public static void AddPreviousPage(GUIConstants.MenuType typePage)
  {
    GUIManager.Instance.m_previousMenus.Add(typePage);
  }
  /// <summary>
  /// Ids at or past the end of the page list are ignored.
  /// </summary>
  public static void GotoMenuMorphee(int a_pageId)
  {
    if (a_pageId < Instance.m_pageList.Count)
      GotoMenuMorphee(Instance.m_pageList[a_pageId]);
  }
  public static void GotoMenuMorphee(string a_name)
  {
    MEPage page = GetPage(a_name);
    if (page != null)
    {
      GotoMenuMorphee(page);
    }
  }
  /// <summary>
  /// Ignores a null target, a request for the page already active, and any request in a GUI event
  /// after BlockPageTransitions.
  /// </summary>
  public static void GotoMenuMorphee(MEPage a_page)
  {
    if (a_page == null || a_page == Instance.m_pageActive)
      return;

    if (m_blockthisframe)
    {
      Debug.LogWarning("No page change this frame");
      return;
    }

    if (Instance.m_pageActive != null)
    {
      // A fading page sets the status to FADEOUT and stays visible. FadeOutCompleted later
      // deactivates it and activates the new page.
      if (Instance.m_pageActive.HasFade)
      {
        m_menuStatus = MENU_STATUS_t.FADEOUT;
        Instance.m_pageActive.StartFadeOut();
      }
      else
      {
        Instance.m_pageActive.Desactive(false);
      }
      AddPreviousPage(Instance.m_pageActive);
    }

    m_delayedPage.Clear();

    // Runs before the reassignment below, so the callback receives the outgoing page's name.
    if (Instance.OnPageUnload != null && Instance.m_pageActive != null) Instance.OnPageUnload(Instance.m_pageActive.name);

    Instance.m_pageActive = a_page;
    // Without a fade the new page is activated at once and the status becomes ACTIVE. With a fade,
    // activation waits for FadeOutCompleted.
    if (m_menuStatus != MENU_STATUS_t.FADEOUT)
    {
      Instance.ActivePage();
      a_page.Active();
    }

    // Each page sets the GUI input lock to match its own m_lockInput flag.
    if (a_page.m_lockInput) MEInput.GUILockInputs();
    else MEInput.GUIUnlockInputs();

    LockInputs();

    if (Instance.OnPageLoad != null) Instance.OnPageLoad(Instance.m_pageActive.name);
  }

  /// <summary>
  /// Input state and the cool-down are applied immediately, while the page itself opens later from
  /// Update. CloseCurrentMenu and GotoMenuMorphee discard pending entries.
  /// </summary>
  public static void GotoPageMorphee(MEPage a_page, float a_delay)
  {
    if (a_page.m_lockInput) MEInput.GUILockInputs();
    else MEInput.GUIUnlockInputs();

    LockInputs();

    float t = Time.time + a_delay;
    m_delayedPage.Add(t, a_page);
  }

  public void GotoPageMorpheeNamed(string a_name)
  {
    MEPage page = GetPage(a_name);
    if (page != null)
    {
      GotoMenuMorphee(page);
    }
    else
    {
      Debug.LogWarning("Unable to find " + a_name + " page");
    }
  }

  public static MEPage GetPage(string a_name)
  {
    // Matches on the GameObject name and returns the first hit, or null when no page matches.
    return Instance.PageList.Find((MEPage page) => { return page.name == a_name; });
  }

  public static void GoBackPage()
  {
    GUIManager.GoBackMenu();
  }
  public static void AddBackPage(GUIConstants.MenuType a_page)
  {
    AddPreviousPage(a_page);
  }

  /// <summary>
  /// Reports whether a point is covered by menu GUI. An open popup or a fade counts as covering the
  /// whole screen.
  /// </summary>
  public bool TestGUIElements(Vector2 a_position)
  {
    if (Status == MENU_STATUS_t.POPUP)
      return true;
    if (m_pageActive != null && m_menuStatus != MENU_STATUS_t.DISABLED)
    {
      if (m_menuStatus == MENU_STATUS_t.FADEIN || m_menuStatus == MENU_STATUS_t.FADEOUT)
      {
        return true;
      }
      Vector2 resolution = MEUtilities.GetResolution();
      // Flips the y axis from bottom-origin input coordinates to top-origin GUI coordinates. With
      // a height of 768, a y of 700 becomes 68.
      a_position.y = resolution.y - a_position.y;
		
      foreach (MEGUIElement element in m_pageActive.m_elementsList)
      {
        if (element.rect.Contains(a_position))
          return true;
      }
    }
    return false;
  }

  public void UpdateHierarchy()
  {
    if (transform.childCount > 0)
    {
      int between = 10;
      int height = 0;
      for (int childNumber = 0; childNumber < transform.childCount; childNumber++)
      {
        Transform child = transform.GetChild(childNumber);
        // Spreads children 10 units apart around the parent. With 5 children, integer division
        // gives childCount/2 = 2, so the x offsets are -20, -10, 0, 10 and 20, added to
        // transform.position.
        child.localPosition = transform.position + new Vector3((childNumber - transform.childCount / 2) * between, height, 0);
      }
    }

    for (int childNumber = 0; childNumber < transform.childCount; childNumber++)
    {
      // Each child is asked to lay out its own children. Children without an UpdateHierarchy
      // method are skipped silently.
      transform.GetChild(childNumber).SendMessage("UpdateHierarchy", SendMessageOptions.DontRequireReceiver);
    }
  }

  public void StartFadeIn()
  {
    m_menuStatus = MENU_STATUS_t.FADEIN;
  }
  public void ActivePage()
  {
    m_menuStatus = MENU_STATUS_t.ACTIVE;
  }
  public void FadeInCompleted()
  {
    m_menuStatus = MENU_STATUS_t.ACTIVE;
  }
  /// <summary>
  /// By this point m_pageActive is already the new page. The page named by the last back-stack
  /// entry, which is the one just faded out, is deactivated, and the new page starts its fade in.
  /// </summary>
  public void FadeOutCompleted()
  {
    if (m_pageActive != null)
    {
      m_menuStatus = MENU_STATUS_t.FADEIN;
      GetPage(GUIManager.GetPreviousMenu().ToString()).Desactive(false);//Previous page
      Instance.m_pageActive.Active();
    }
    else
    {
      m_menuStatus = MENU_STATUS_t.UNKNOW;
    }
  }

  /// <summary>
  /// Runs for every GUI event. The page-transition block lasts only until the next event, and the
  /// skin is rebuilt here once a font bundle has finished loading.
  /// </summary>
  private void OnGUI()
  {
    m_blockthisframe = false;
    if (!m_initialized)
    {
      Init();
    }
    
    if (m_reinitGuiskin)
    {
			ChangeMainFontTrigger();
		}

    GUI.color = Color.white;

    DisplayPopUp();
  
  }
  /// <summary>
  /// Closes any queued transition popups without running their actions, so that only the new
  /// transition popup remains.
  /// </summary>
  public void ShowPopupTransition(MEPage a_page, string a_description)
  {
    if (m_popupList != null)
    {
      foreach (MEPopup popup in m_popupList.ToArray())
      {
        if (popup.type == MEPopupType.Transition)
        {
          ClosePopup(popup, false);
        }
      }
    }
    ShowPopupTransition(a_page, a_description, null);
  }
	
  public void ShowPopupTransition(MEPage a_page, string a_description, Texture a_image)
  {
    if (a_page != null)
    {
      // Builds an action that calls GUIManager's GotoMenu(MEPage) through reflection with a_page
      // as its argument. The message comes from text key "txt_" + description, so "shop" reads
      // "txt_shop". A null page adds nothing.
      MEAction action = new MEAction();
      action.component = this;
      Type[] types = { typeof(MEPage)};
      action.method = GUIManager.Instance.GetType().GetMethod("GotoMenu", types);
      action.AddParamValue(typeof(MEPage), a_page);
      AddPopup(a_page.GetPageTitle(), UTextManager.GetText("txt_" + a_description), MEPopupType.Transition, action, a_image, null);
    }
  }
  public static void ClosePopup()
  {
    if (m_popupList.Count > 0)
    {
      ClosePopup(m_popupList[0]);
    }
  }
  public static void ClosePopup(MEPopup popup, bool a_execute = false)
  {	  
    BEDebug.Log("[MEMenu] ClosePopup " + popup.title.text, true);
    // The status returns to ACTIVE even when more popups remain queued. The action runs before the
    // popup is removed from the list.
    m_menuStatus = MENU_STATUS_t.ACTIVE;
    LockInputs();
    if (a_execute && popup.action != null)
    {
      popup.action.ExecuteMethod();
    }
    m_popupList.Remove(popup);

    if (Instance.OnPopupUnActive != null) Instance.OnPopupUnActive();
  }
	
  /// <summary>
  /// Same steps as ClosePopup but deferred to the end of the frame. It must be started with
  /// StartCoroutine.
  /// </summary>
  public IEnumerator ClosePopupSafe(MEPopup popup, bool a_execute = false){
	yield return new WaitForEndOfFrame();
	BEDebug.Log("[MEMenu] ClosePopup " + popup.title.text, true);
	m_menuStatus = MENU_STATUS_t.ACTIVE;
    LockInputs();
    if (a_execute && popup.action != null)
    {
      popup.action.ExecuteMethod();
    }
    m_popupList.Remove(popup);

    if (Instance.OnPopupUnActive != null) Instance.OnPopupUnActive();

  }
  
  public static bool IsPopUpActive()
  {
    return m_popupList.Count > 0;
  }
  
  public static bool isTutoActive(){
    
    // A tutorial counts as active only while the front popup is of type Tuto.
    return m_popupList.Count>0?m_popupList [0].type==MEPopupType.Tuto:false;
  }
  public static MEPopup AddPopup(string a_title, string a_message, MEPopupType a_type, MEAction a_action = null, Texture a_image = null, GUISkin a_skin = null, float displayTime = 0, params GUILayoutOption[] a_layoutOptions)
  {
    PopupBase.PopupConfig config = new PopupBase.PopupConfig();
    config.SetText("Title", a_title);
    config.SetText("Message", a_message);
    config.OnClose = a_action;
    config.OnAnswer = null;
    config.displayTime = displayTime;
    // GUIManager.OpenPopup gets the first chance at the request. When it returns true, nothing is
    // queued and null is returned, so callers must accept null.
    if(GUIManager.OpenPopup(a_type, false, new object[] { config }))
      return null;
    
	MEPopup newPopup = new MEPopup(a_type, a_title, a_message, a_action, a_image, a_skin, displayTime, a_layoutOptions);
    return AddPopup(newPopup);
  }

  //Simple Confirm Popup
  public static MEPopup AddPopup(string a_title, string a_message, MEPopupType a_type, System.Action<bool> a_OnAnswer,MEAction a_action = null, Texture a_image = null, GUISkin a_skin = null, float displayTime = 0, TutoType a_tutoType = TutoType.NONE, int a_tutoSlideID = -1, params GUILayoutOption[] a_layoutOptions)
  {
    PopupBase.PopupConfig config = new PopupBase.PopupConfig();
    config.SetText("Title", a_title);
    config.SetText("Message", a_message);
    config.OnClose = a_action;
    config.OnAnswer = a_OnAnswer;
    config.displayTime = displayTime;
	if(GUIManager.OpenPopup(a_type, false, new object[] { config }))
      return null;
	  
    MEPopup newPopup = new MEPopup(a_type, a_title, a_message, a_action, a_image, a_skin, displayTime, a_tutoType, a_tutoSlideID, a_layoutOptions);
	newPopup.addACallBackOnClosePopup(a_OnAnswer);
	return AddPopup(newPopup);
  }

  /// <summary>
  /// Variant that places the popup at an explicit rect.
  /// </summary>
  public static MEPopup AddPopup(Rect a_rect, string a_title, string a_message, MEPopupType a_type, System.Action<bool> a_OnAnswer, MEAction a_action = null, Texture a_image = null, GUISkin a_skin = null, float displayTime = 0, params GUILayoutOption[] a_layoutOptions)
  {
    PopupBase.PopupConfig config = new PopupBase.PopupConfig();
    config.SetText("Title", a_title);
    config.SetText("Message", a_message);
    config.OnClose = a_action;
    config.OnAnswer = a_OnAnswer;
    config.displayTime = displayTime;
	if(GUIManager.OpenPopup(a_type, false, new object[] { config }))
      return null;
	  
    MEPopup newPopup = new MEPopup(a_rect, a_type, a_title, a_message, a_action, a_image, a_skin, displayTime, a_layoutOptions);
	newPopup.addACallBackOnClosePopup(a_OnAnswer);

  	BEDebug.Log("Popup added"+newPopup.m_tutoType, false);
    return AddPopup(newPopup);
  }

  /// <summary>
  /// Variant whose body is drawn by a_drawGUI. GUIManager receives an empty message for it.
  /// </summary>
  public static MEPopup AddPopup(string a_title, System.Action<Rect> a_drawGUI, MEPopupType a_type, System.Action<bool> a_OnAnswer,MEAction a_action = null, Texture a_image = null, GUISkin a_skin = null, float displayTime = 0, params GUILayoutOption[] a_layoutOptions)
  {
    PopupBase.PopupConfig config = new PopupBase.PopupConfig();
    config.SetText("Title", a_title);
    config.SetText("Message", string.Empty);
    config.OnClose = a_action;
    config.OnAnswer = a_OnAnswer;
    config.displayTime = displayTime;
    if(GUIManager.OpenPopup(a_type, false, new object[] { config }))
      return null;
    
    MEPopup newPopup = new MEPopup(a_type, a_title, a_drawGUI, a_action, a_image, a_skin, displayTime, a_layoutOptions);
    newPopup.addACallBackOnClosePopup(a_OnAnswer);
    return AddPopup(newPopup);
  }


  /// <summary>
  /// A new popup is inserted before the first queued popup whose type is outside the allowed mask,
  /// and is otherwise appended. For example, [Alert, X] where X is not allowed becomes [Alert, New,
  /// X].
  /// </summary>
  public static MEPopup AddPopup(MEPopup newPopup)
  {
    if (newPopup == null) return null;
    bool add = true;
    bool inserted = false;
    if (m_popupList.Count > 0)
    {
      foreach (MEPopup p in m_popupList)
      {
        if ((p.type & m_instance.m_allowedPopupTypes) != p.type)
        {
          Debug.LogError("Insert");
          m_popupList.Insert(m_popupList.IndexOf(p), newPopup);
          add = false;
          inserted = true;
          break;
        }
      }
    }
    else
    {
      add = false;
      inserted = true;
      m_popupList.Add(newPopup);
    }


    if (!inserted)
    {
      m_popupList.Add(newPopup);
      inserted = true;
    }

    // The status switches to POPUP only when the popup went in ahead of a blocked one or into an
    // empty list, and only for an allowed type that is not Notif.
    if (!add)
    {
      if (IsAllowedPopUpType(newPopup.type) && newPopup.type != MEPopupType.Notif)
      {
        m_menuStatus = MENU_STATUS_t.POPUP;
        LockInputs();
      }
    }

    if (MESound.Instance.m_popUpSound != null)
      MESound.PlayOneShot(MESound.Instance.m_popUpSound,1f);
    
    Instance.OnPopupActive();
    
    return newPopup;
  }


  public static void ReplaceTutoFromContainer(Rect a_container){
    // Moves the front tutorial popup to the given container, and only when its rect differs.
    if(isTutoActive()&&m_popupList[0].rect!=a_container)
      m_popupList[0].rect=a_container;
    
  }
	
  /// <summary>
  /// Runs the front popup's answer callback first, then closes it with its action executed. The
  /// 0.5-second input lock applies even when the queue is empty.
  /// </summary>
  public static void RemoveCurrentPopup(bool a_executeCallBack= false,bool a_answer = true)
  {
	if (m_popupList.Count > 0)
		BEDebug.Log("removingPopup "+m_popupList[0].title.text+m_popupList[0].m_tutoType, false);
	if(a_executeCallBack && m_popupList.Count > 0)
		m_popupList[0].onAnswerAction(a_answer);
	
    if (m_popupList.Count > 0)
    {
	  BEDebug.Log("removingPopup "+m_popupList[0].title.text, false);
      ClosePopup(m_popupList[0],true);
    }
    LockInputs(0.5f);
  }
  
  public static void RemovePopup(string a_title,bool forceIfDisplayed=false)
  {
    // GUIManager is asked to close the popup first. Queued popups are then matched by substring of
    // their title, and the front one survives unless forceIfDisplayed is set.
    GUIManager.ClosePopup(a_title);
  	BEDebug.Log("[MEMenu] RemovePopup "+a_title, false);
    List<MEPopup> popups = m_popupList.FindAll((MEPopup popup) => { return popup.title.text.Contains(a_title); });
    foreach (MEPopup popup in popups)
    {
	  if(forceIfDisplayed||!IsDisplayed(popup)) 
	      ClosePopup(popup,true);
    }

    if (Instance.OnPopupUnActive != null) Instance.OnPopupUnActive();
  }
  
  public static MEPopup GetPopup(string a_title)
  {
    return m_popupList.Find((MEPopup popup) => { return popup.title.text == a_title; });
  }
  
  public static bool isThisTutoSlide(TutoType a_type, int a_nb)
  {
    
    if(isTutoActive()){
      // TutoType.ALL matches any tutorial type, and a negative number matches any slide. (ALL, -1)
      // is true whenever a tutorial is active, while (type, 2) needs that exact type on slide 2.
      return ((a_type==TutoType.ALL||a_type==m_popupList[0].m_tutoType)&&(a_nb<0||a_nb==m_popupList[0].m_tutoSlideID));
    }
    
    return false;

  }

	public static bool IsDisplayed(MEPopup a_popup){
	if(m_popupList.Count==0) return false;
	// Displayed means being at index 0 of the queue.
	return m_popupList.Contains(a_popup)&&m_popupList.IndexOf(a_popup)==0;
	}
	
  public static int GetPopupIndex(MEPopup a_popup)
  {
    return m_popupList.IndexOf(a_popup);
  }
	
  public static void ReplacePopup(MEPopup popup, int a_index)
  {
    // Indexes at or past the end of the list are ignored.
    if (m_popupList.Count>0 && a_index<m_popupList.Count) m_popupList[a_index] = popup;
  }

  public void DisplayPopUp()
  {
    if (m_hideThisFrame)
      return;
    if (m_popupList.Count > 0)
    {
      // A front popup in the Closing state is dropped here, and the next one is drawn in the same
      // pass.
      if (m_popupList[0].state == MEPopupState.Closing)
      {
        m_popupList.RemoveAt(0);
        if (m_popupList.Count == 0)
        {
          return;
        }
      }
      MEPopup window = m_popupList[0];

      // A front popup of a type outside the mask is not drawn, and it holds back every popup
      // queued behind it.
      if ((window.type & m_allowedPopupTypes) == window.type)
      {
        UpdateWindow(ref window);

		if (window.skin != null)
          GUILayout.Window(window.id, window.rect, DisplayPopup, string.Empty, window.skin.window, m_guiLayoutOptions);
        else
          GUILayout.Window(window.id, window.rect, DisplayPopup, string.Empty, m_guiLayoutOptions);

        // Writes the entry that UpdateWindow may have changed back into the front slot.
        m_popupList[0] = window;
      }
    }
  }

  public static void DisallowPopUpType(MEPopupType a_type)
  {
    // XOR clears the bits only when all of them are set, so this never switches a type on.
    if (IsAllowedPopUpType(a_type))
      m_instance.m_allowedPopupTypes ^= a_type;
  }
  public static void AllowPopUpType(MEPopupType a_type)
  {
    m_instance.m_allowedPopupTypes |= a_type;
    // Returns the status to POPUP when the front popup is of the type just re-enabled, except for
    // Notif.
    if (m_popupList.Count > 0 && m_popupList[0].type == a_type && IsAllowedPopUpType(a_type) && a_type != MEPopupType.Notif)
    {
      m_menuStatus = MENU_STATUS_t.POPUP;
    }
  }
  public static bool IsAllowedPopUpType(MEPopupType a_type)
  {
    // True only when every bit of a_type is present in the mask.
    return (m_instance.m_allowedPopupTypes & a_type) == a_type;
  }

  private void UpdateWindow(ref MEPopup window)
  {
    Init();

    // Window width is bounded between 10% and 80% of the safe frame, with a minimum height of 10%.
    // A 1000-wide frame gives 100 to 800.
    m_guiLayoutOptions[0] = GUILayout.MinWidth(m_safeFrame.width * 0.1f);
    m_guiLayoutOptions[1] = GUILayout.MaxWidth(m_safeFrame.width * 0.8f);
    m_guiLayoutOptions[2] = GUILayout.MinHeight(m_safeFrame.height * 0.1f);

    // A popup that is not ready and has zero width is parked at the bottom-right screen corner
    // until a later pass gives it a width. It is then marked ready.
    if (!window.ready)
		    if (window.rect.width == 0)
		    {
      			window.rect.x = Screen.width;
			    window.rect.y = Screen.height;
		    }
		    else
			    window.ready = true;

  }
  private void DisplayPopup(int a_id)
  {
    // Ignores window ids that do not fall inside the current queue.
    if (a_id < 0 || a_id >= m_popupList.Count)
      return;
    m_popupList[a_id].MyOnGUI();
  }

  public string GetMenuStatus()
  {
    return m_menuStatus.ToString();
  }

  public static Dictionary<string, string> formData
  {
    get
    {
      return Instance.m_formData;
    }
    set
    {
      Instance.m_formData = value;
    }
  }
	
	/// <summary>
	/// Backing delegate for PageDisabled, raised through CallPageDisabledEvent.
	/// </summary>
	private event EventHandler m_pageDisabled;
	
	public void CallPageDisabledEvent(MEPage a_page)
	{
	    EventHandler handle = m_pageDisabled;
	    if (handle != null) handle(a_page);
	}
	
	public void onInitialisation(){
		// Maps language enum names to font base names. isLoaded reads this table with m_language
		// to build the font keys.
		m_fontsNames=new Dictionary<string, string>();
		m_fontsNames.Add(LANGUAGES.JAP.ToString(),"epgyosho_jap");
		m_fontsNames.Add(LANGUAGES.KOR.ToString(),"MALGUN_Korean");
		m_fontsNames.Add(LANGUAGES.CHI.ToString(),"wts11_CHI");
		m_fontsNames.Add(LANGUAGES.RUS.ToString(),"xsuni_russian");
		m_fontsNames.Add(LANGUAGES.AUTO.ToString(),"BradBunR");
		m_fontsNames.Add(LANGUAGES.DE.ToString(),"BradBunR");
		m_fontsNames.Add(LANGUAGES.FR.ToString(),"BradBunR");
		m_fontsNames.Add(LANGUAGES.ES.ToString(),"BradBunR");
		m_fontsNames.Add(LANGUAGES.IT.ToString(),"BradBunR");
		m_fontsNames.Add(LANGUAGES.PT.ToString(),"BradBunR");
		m_fontsNames.Add(LANGUAGES.DUT.ToString(),"BradBunR");
	}
	
	//retourne vrai si le jeu est en cours ou pendant un tuto concernée par l'élément.	
  internal static bool StatusClickable(bool a_elementTuto)
  {
	// Only ACTIVE lets elements respond, with one exception: during a tutorial popup, elements
	// flagged for the tutorial stay clickable.
	return Status == MENU_STATUS_t.ACTIVE || (Status == MENU_STATUS_t.POPUP && isTutoActive() && a_elementTuto) ;
  }
	
  internal static void ChangeMainFontTrigger()
  {
    // The flag is cleared first, so the skin is rebuilt once per load, and the rebuild uses the
    // bundle fonts that are now in m_loadedFonts.
    Instance.m_reinitGuiskin = false;
    Instance.PrepareGUISkin(ref Instance.m_skin);
    Instance.StartCoroutine(Instance.updateLanguageThread());
	
  }

  internal static void ChangeMainFont(string a_language)
  {
	  
    // m_language must be a language key present in m_fontsNames, since isLoaded indexes that
    // dictionary with it.
    Instance.m_language=a_language;
    // unloadBundle acts only after a finished load, and loadFromBundle then starts the new one.
    Instance.unloadBundle();
    Instance.loadFromBundle();
  }

  private IEnumerator updateLanguageThread(){
	yield return new WaitForEndOfFrame();
	
    BEDebug.Log("language has been updated to "+LANGUAGES.FR, false);
  }
  
  internal static void ReinitFont(){
    // Resets to the AUTO language, unloads the bundle and flags a skin rebuild. It does not start
    // a new load.
    Instance.m_language=LANGUAGES.AUTO.ToString();
    Instance.unloadBundle();
    Instance.m_reinitGuiskin=true;
  }

  public void loadFromBundle(){
	  m_bundle=null;
	  // The name is language + quality + platform. "FR" at ratio 1.0 on Android gives
	  // "FR_Medium_Android". The editor and other platforms use the WebPlayer suffix.
	  m_bundleName = "" + m_language;
	  if (m_ratio >= 1.5f)
	  {
		  m_bundleName += "_High";
	  }
	  else if (m_ratio >= 0.8f)
	  {
		  m_bundleName += "_Medium";
	  }
	  else
	  {
		  m_bundleName += "_Low";
	  }
	
	  if (Application.platform == RuntimePlatform.Android)
	  {
		  m_bundleName += "_Android";
	  }
	  else if (Application.platform == RuntimePlatform.IPhonePlayer)
	  {
		  m_bundleName += "_IOS";
	  }
	  else if (Application.platform == RuntimePlatform.OSXWebPlayer || Application.platform == RuntimePlatform.WindowsWebPlayer || Application.isWebPlayer)
	  {
		  m_bundleName += "_WebPlayer";
	  }
	  else // Any editor platform
	  {
		  m_bundleName += "_WebPlayer";
	  }
	  BEDebug.Log("Load m_bundleName " + m_bundleName, true);
	  // Only marks the load as started. The bundle is fetched by isLoaded, which CheckLoadedBundle
	  // polls.
	  m_startLoaded = true;
	  StartCoroutine(CheckLoadedBundle());
  }

  public bool isLoaded()
    {
        if (m_loaded)
        {
            return true;
        }
        if (m_startLoaded)
        {
            // The bundle is taken from MEBundleManager when available. Until then this returns
            // false and polling continues.
            if ((m_bundle = MEBundleManager.Instance.GetAssetBundle(m_bundleName)) != null)
            {
                m_loaded = true;

                // Throws KeyNotFoundException if m_language is not one of the language keys
                // added in onInitialisation.
                m_font_name = m_fontsNames[m_language];
                Font unpackedFont;
                BEDebug.Log("Unpack " + m_font_name, true);

                if (m_ratio >= 1.5f)
                {
                    // One font asset is stored under both the bold and the regular key for the
                    // current quality. The Add calls require the table to be free of these keys,
                    // which unloadBundle ensures.
                    unpackedFont = m_bundle.Load(m_font_name + "_High", typeof(Font)) as Font;
                    m_loadedFonts.Add(m_font_name + "_Bold_High", unpackedFont);
                    m_loadedFonts.Add(m_font_name + "_High", unpackedFont);
                }
                else if (m_ratio >= 0.8f)
                {
                    unpackedFont = m_bundle.Load(m_font_name + "_Medium", typeof(Font)) as Font;
                    m_loadedFonts.Add(m_font_name + "_Bold_Medium", unpackedFont);
                    m_loadedFonts.Add(m_font_name + "_Medium", unpackedFont);
                }
                else
                {
                    unpackedFont = m_bundle.Load(m_font_name + "_Low", typeof(Font)) as Font;
                    m_loadedFonts.Add(m_font_name + "_Bold_Low", unpackedFont);
                    m_loadedFonts.Add(m_font_name + "_Low", unpackedFont);
                }

                // Makes the next OnGUI pass rebuild the skin with the new fonts.
                Instance.m_reinitGuiskin = true;
                return true;
            }
        }
        return false;
    }
	
  public bool isStartedLoaded(){
    return m_startLoaded;
  }

  public void unloadBundle() {
	  // A load still in progress is not cancelled here. Only a completed load resets the flags,
	  // empties the font table and unloads the named bundle.
	  if(!m_loaded)
		  return;
	  m_loaded=false;
	  m_startLoaded=false;
	  m_loadedFonts.Clear();
	  m_loadedFonts=new Dictionary<string, Font>();
	  MEBundleManager.UnloadBundle(m_bundleName, true);
  }

  public bool isDebugMode(){
    return Debug.isDebugBuild;
  }
  
  public IEnumerator CheckLoadedBundle()
  {
    // Polls once a second. After isLoaded succeeds the coroutine waits one more second, and the
    // loop condition then ends it.
    while (!Instance.m_loaded)
    {
      if (Instance.isLoaded())
      {
        BEDebug.Log("Is Loaded Font", true);
        yield return new WaitForSeconds(1);
        continue;
      }
      BEDebug.Log("Not Already Loaded " + Instance.m_bundleName, true);
      yield return new WaitForSeconds(1);
    }
    
  }
}
