/*
 * Title screen that starts loading an extra scene in the background as soon as it opens. When
 * Start is pressed, it waits for that load and then calls auto-login. A static flag records that
 * the scene finished loading, so later openings skip both the load and the wait. A per-instance
 * flag lets only the first Start press launch the coroutine.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class MenuTitle : MenuBase
{
    // GUI + data
    const string  BTN_START =  "btn_start";
    
    
    const string LEVEL_DELAYED = "ChickenFightDelayed";
	/// <summary>
	/// Static, so it is shared by every instance of this menu for the rest of the run.
	/// </summary>
	private static bool bDelayedLevelDone_ = false;
    UnityEngine.AsyncOperation asyncLoad_;
    
    bool bStartClicked_;

    public MenuTitle() : base(GUIConstants.MenuType.Title, "chicken_interface_splash/CLIP_mc_ecran_splash_prefab")
    {
    }

    /*********************************
     * implemented functions
     *********************************/

    public override void SetParams(params object[] parameters)
    {
        BEDebug.Log("Nb paramters title : " + parameters.Length);
    }

    protected override void InitInterface()
    {
        // Reset each time the interface is built, so a reopened title screen accepts Start again.
        bStartClicked_ = false;
        
        // no need to destroy this level, since it will be destroyed when login
        LoadDelayedLevel();
        
    }
    protected override void InitButton(GUIButton _button)
    {
        base.InitButton(_button);

        if (_button == null)
        {
            return;
        }
        // Runs for every non-null button initialised on this screen, not only the Start button.
        ChickenAds.trackStartEventWithFlurry();
        if (_button.buttonName == BTN_START)
        {
            _button.SetCallBack(OnStart);
        }
    }

    bool OnStart(GUIButton _button)
    {
        BEDebug.Log("MenuTitle.OnStart()");
        
        if (!bStartClicked_)
        {
            bStartClicked_ = true;
            StartCoroutine(_OnStart());
        }
        
        return true;
        
    }   

    #region private methods

	void LoadDelayedLevel()
	{
		// Skipped when a load is already in flight on this instance or the scene finished loading
		// earlier.
		if ((asyncLoad_ != null) || (bDelayedLevelDone_))
		{
			return;
		}
		BEDebug.Log(string.Format("Load delayed level: start \"{0}\"", LEVEL_DELAYED));
		asyncLoad_ = Application.LoadLevelAdditiveAsync(LEVEL_DELAYED);
	}
	
	
	IEnumerator _OnStart()
	{
		if ((asyncLoad_ != null) && (!bDelayedLevelDone_))
		{
            BEDebug.Log(string.Format("Load delayed level: STATUS done={0} progress={1}%", asyncLoad_.isDone, 100.0f*asyncLoad_.progress));
            // The loading screen is opened only if the load is still running when Start is
            // pressed, and only then closed afterwards.
            bool bOpenLoadingScreen = (!asyncLoad_.isDone);
			if (bOpenLoadingScreen)
			{
                LoadingManager.instance.OpenLoadingScreen();
            }
            // Yielding the AsyncOperation suspends the coroutine until the scene load completes.
            yield return asyncLoad_;
            if (bOpenLoadingScreen)
            {
                LoadingManager.instance.CloseLoadingScreen(false);
            }
            bDelayedLevelDone_ = true;
            asyncLoad_ = null;
            BEDebug.Log("Load delayed level: finished");
         }
         // Reached whether or not a load was pending, so auto-login always follows the first Start
         // press.
         CFMain.Instance.autoLogin();
	}

    #endregion
    
}
