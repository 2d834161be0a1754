/*
 * Sets up ads and entry parameters when the loader wakes, then starts loading by coroutine name;
 * the object survives scene changes until the Autodestroy callback destroys it.
 */
using MIVEFEN.MoPubLib;
using UnityEngine;
using UnityEngine.SceneManagement;

//
//
public class LoaderExample : LoaderBase<LoaderExample>
{
    //
    //
    int timeLeft;
    static string LogTag { get { return "[Loader]"; } }
    float adLoadTimeout = 20;

    //
    bool autoShowEntryInterstitial = true;
	//
	//
	void Awake()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		DontDestroyOnLoad( gameObject );
		AdManagerExample.Instance.Init();
		SetEntryParameters( Autodestroy, adLoadTimeout, "MenuSceneExample", autoShowEntryInterstitial );
	}
	//
	//
	void Start()
	{
		StartCoroutine( "StartLoading" );
	}
	//
	//
	public void Autodestroy()
	{
		Destroy( gameObject );
	}
}
