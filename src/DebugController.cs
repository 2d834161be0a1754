/*
 * Debug overlay helper that measures frame rate and pushes camera offset and tilt values onto cam;
 * its Awake schedules the destruction of its own GameObject as soon as it loads.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugController : MonoBehaviour{

	enum Weather{Rain, Snow, None}
	public GUIStyle customButton;
	public int UnlockedLevels;
	public bool unlockLevels;

	private Weather currentWeather;

	private bool disableRest=false;
	//These two variables will make FPScounter refresh
	private int m_frameCounter = 0;
	private float m_timeCounter = 0.0f;
	private float m_lastFramerate = 0.0f;
	private float m_refreshTime = 0.1f;
	private void Awake(){
		Destroy(gameObject);
	}
	
	public static float sCamFront=0;
	private Camera cam;
	private float sCamUp=1.1f;
	private float sCamUpTemp=1.1f;
	private float sCamRotation=13;
	private float sCamRotationTemp=13;
	private float sCamFrontTemp;
	private Transform tr;
	
	/// <summary>
	/// Ratio of the screen to a 1600 by 900 reference; an 800-pixel-wide screen gives 0.5.
	/// </summary>
	private float scaledWidth{
		get{
			return Screen.width/1600f;
		}
	}

	private float scaledHeight{
		get{
			return Screen.height/900f;
		}
	}

	void Update () {
		// Frame rate is frames divided by elapsed time over a window of at least 0.1 s; for
		// example, 6 frames in 0.1 s gives 60.
		if(m_timeCounter < m_refreshTime)
		{
			m_timeCounter += Time.deltaTime;
			m_frameCounter++;
		}
		else
		{
			//This code will break if you set your m_refreshTime to 0, which makes no sense.
			m_lastFramerate = m_frameCounter/m_timeCounter;
			m_frameCounter = 0;
			m_timeCounter = 0.0f;
		}
		// Camera values are written only when they differ from the copies last applied.
		if(sCamFront!=sCamFrontTemp){
			cam.transform.localPosition=new Vector3(0,sCamUp,sCamFront);
			sCamFrontTemp=sCamFront;
		}
		if(sCamUp!=sCamUpTemp){
			cam.transform.localPosition=new Vector3(0,sCamUp,0);
			sCamUpTemp=sCamUp;
		}
		if(sCamRotation!=sCamRotationTemp){
			cam.transform.localEulerAngles=new Vector3(sCamRotation,0,0);
			sCamRotationTemp=sCamRotation;
		}
	}
}
