#region Debug
#if BE_DEBUG
#define BE_DEBUG_INFO
#endif
#endregion
using System;
using UnityEngine;

public class TapjoyAndroidManager : MonoBehaviour {


	public static event Action<int> getTappointsEvent;
	public static event Action<string> getTappointsFailedEvent;
	public static event Action<int> spendtapPointsEvent;
	public static event Action<string> spendtapPointsFailedEvent;
	public static event Action<int> tappointsEarnedEvent;
	
	// Use this for initialization

	void Awake()
	{
		name = GetType().ToString();
		DontDestroyOnLoad(this);	
	}

	public void earnedTapPoints(string a_tappoints){
		if(tappointsEarnedEvent != null){
			tappointsEarnedEvent( int.Parse(a_tappoints) );
		}
	}

	public void getTapPoints(string a_tappoints){
        BEDebug.Log("points : "+a_tappoints, false);
        BEDebug.PrintStack();
		if(getTappointsEvent != null){
			getTappointsEvent( int.Parse(a_tappoints) );
		}
	}
	
	public void getTapPointsFailed(string error) {
		if(getTappointsFailedEvent != null){
			getTappointsFailedEvent( error );
		}
	}

	public void spendTapPoints(string a_tappoints){
		if(spendtapPointsEvent != null){
			spendtapPointsEvent( int.Parse(a_tappoints) );
		}
	}
	
	public void spendTapPointsFailed(string error) 
	{
		if(spendtapPointsFailedEvent != null){
			spendtapPointsFailedEvent ( error );
		}
	}
}
