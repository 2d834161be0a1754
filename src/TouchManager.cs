/*
 * A single instance is kept across scenes and tracks one finger. When exactly one touch is down
 * and nothing is held, it raycasts up to 1000 units against this object's layer and sends
 * OnTouchDown to the Touchable it hits. While held, it forwards drags. It sends OnTouchUp only
 * once no fingers remain.
 */
using UnityEngine;

public class TouchManager : MonoBehaviour {

	public static TouchManager instance;
	public Camera interfaceCamera;
	public bool blockTouch;
	private Touchable buttonPressed;

	[System.NonSerialized]
	public Vector3 leftTop;
	[System.NonSerialized]
	public Vector3 rightBottom;
	[System.NonSerialized]
	public Vector3 center;

	public void Awake()
	{
		// A later copy destroys itself, so the first instance stays in charge.
		if (instance != null && instance != this)
		{
			Destroy(gameObject);
			return;
		}
		DontDestroyOnLoad (gameObject);
		instance = this;
		interfaceCamera = GetComponent<Camera> ();
	}

	/// <summary>
	/// Stores the world points of the screen corners (0,0) and (width,height) and their midpoint,
	/// with z set to 0.
	/// </summary>
	public void SetScreenData(Camera cam)
	{
		interfaceCamera = cam;
		leftTop = interfaceCamera.ScreenToWorldPoint(new Vector3(0,0, 0));
		rightBottom = interfaceCamera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
		
		center.x = (rightBottom.x + leftTop.x) / 2;
		center.y = (rightBottom.y + leftTop.y) / 2;
		center.z = 0;
	}

	void Update()
	{
		// A second finger while an object is held sends neither drag nor release, and the object
		// stays held until every finger lifts.
		if (Input.touchCount == 1 && !instance.blockTouch && interfaceCamera != null)
        { // user is touching the screen with a single touch
			if (buttonPressed == null)
            {
      			Ray ray = interfaceCamera.ScreenPointToRay(Input.touches[0].position);
        		RaycastHit hit;
      			if (Physics.Raycast(ray, out hit, 1000, 1 << gameObject.layer))
                {
					Touchable touchedObject = hit.collider.gameObject.GetComponent<Touchable>();
					if (touchedObject != null)
                    {
						touchedObject.OnTouchDown(Input.touches[0].position);
						buttonPressed = touchedObject;
					}
				}
			} else {
				buttonPressed.OnTouchDrag(Input.touches[0].position);
			}
		} else if (Input.touchCount == 0 && buttonPressed != null) { // finger left
			buttonPressed.OnTouchUp();
			buttonPressed = null;
		}
	}

}
