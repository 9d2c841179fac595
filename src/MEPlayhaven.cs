#if BE_DEBUG
#define BE_DEBUG_INFO
#endif
using UnityEngine;

#if UNITY_ANDROID
public class MEPlayHaven : MonoBehaviour 
{
    // - Public interface

    private static bool init = false;

    private static GameObject m_inst = null;
	public static void Init()
    {
        if (init == true) //init once
            return;
        m_inst = GameObject.Find("PlayHavenManager");
        if (m_inst != null)
        {
            init = true;
        }
        else
        {
            BEDebug.Log("Cannot Load The PlayHavenManager", true);
        }
    }
    
    public void showMoreApps()
    {
    }
}
#endif
///////////////////////////////////////////////////////////////////////////////////////////////
