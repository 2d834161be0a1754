/*
 * Tracks which objects on this camera's layer are held by touches and turns raw touches into down,
 * drag and up calls on their Multitouchable components. Each Update makes three passes over the
 * shared pressedObjectList. The first registers newly hit objects with their finger id. The second
 * releases entries whose finger is gone and that no touch still hits. The third drags objects
 * under moving fingers, or releases them when the finger leaves the layer.
 */
using UnityEngine;
using System.Collections;

public class MultiTouchManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it refers to the most recently awoken manager.
	/// </summary>
	public static MultiTouchManager instance;
	[System.NonSerialized]
	public Camera interfaceCamera;

	[System.NonSerialized]
	public Vector3 leftTop, rightBottom,center;

	Ray ray;
	RaycastHit hit;

	bool add;
	Multitouchable newObject;
	/// <summary>
	/// Holds MultiTouch entries, at most one per touched GameObject, since a second finger on an
	/// already held object is ignored.
	/// </summary>
	ArrayList pressedObjectList = new ArrayList();

	void Awake()
	{
		instance = this;

		interfaceCamera = GetComponent<Camera> ();
		// World points of the screen origin and of the opposite screen corner, taken with a z of
		// 0.
		leftTop = interfaceCamera.ScreenToWorldPoint (Vector3.zero);
		rightBottom = interfaceCamera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
		// Midpoint of the two corners in x and y with z forced to 0, e.g. corners (-5,-3) and
		// (5,3) give (0,0,0).
		center = new Vector3 ((rightBottom.x + leftTop.x) / 2, (rightBottom.y + leftTop.y) / 2, 0);
	}

	//on destroy object
	void OnDestroy()
	{
		instance = null;

		Destroy(gameObject.GetComponent<Rigidbody>());
		Destroy(gameObject.GetComponent<Collider>());
		Destroy(gameObject);

		Destroy (this);
	}

	//touch objects list
	class MultiTouch
	{
		/// <summary>
		/// Id of the finger that first grabbed the object; it is not updated when another touch
		/// keeps the object held.
		/// </summary>
		public int fingerId;
		public Multitouchable touchObject;

		public MultiTouch(int id, Multitouchable obj)
		{
			fingerId = id;
			touchObject = obj;
		}
	}

	void Update () 
	{
		//get touches
		if (interfaceCamera != null)
		{
			for (int i = 0; i < Input.touches.Length; i ++)
			{
				// The raycast below reaches 300 units and only hits colliders on this object's own
				// layer, e.g. layer 5 gives mask 32.
				ray = interfaceCamera.ScreenPointToRay(Input.touches[i].position);
				
				//touch raycast
				if (Physics.Raycast (ray, out hit, 300, 1 << gameObject.layer))
				{
					add = true;
					
					//add object if it don't exist in list
					for (int j = 0; j < pressedObjectList.Count; j ++)
					{
						// Compares GameObjects, so an object already held by any finger is not
						// added again.
						if (((MultiTouch)(pressedObjectList[j])).touchObject.gameObject == hit.collider.gameObject)
							add = false;
					}
					
					if(add)
					{
						newObject = hit.collider.gameObject.GetComponent<Multitouchable>();
						if(newObject != null)
						{
							// OnTouchDown receives the screen position, and the object is only
							// tracked if it has a Multitouchable component.
							newObject.OnTouchDown(Input.touches[i].position);
							pressedObjectList.Add(new MultiTouch(Input.touches[i].fingerId,newObject));
						}
					}
				}
			}
		}

		//other touch objects list
		if (pressedObjectList.Count > 0)
		{
			// A held object is kept while its finger is down, or while another touch still hits it.
			for (int i = 0; i < pressedObjectList.Count; i ++)
			{
				GameObject heldObject =((MultiTouch)(pressedObjectList[i])).touchObject.gameObject;
				bool exist = false;
				foreach (Touch touch in Input.touches)
					if (touch.fingerId == ((MultiTouch)(pressedObjectList[i])).fingerId) exist = true;

				if (interfaceCamera != null && !exist)
				{
					for (int j = 0; j < Input.touches.Length; j ++)
					{
						ray = interfaceCamera.ScreenPointToRay(Input.touches[j].position);

						//touch raycast
						if (Physics.Raycast (ray, out hit, 300, 1 << gameObject.layer))
						{
							if(heldObject == hit.collider.gameObject)
							{
								exist = true;
								break;
							}
						}
					}
				}

				if(!exist)
				{
					((MultiTouch)(pressedObjectList[i])).touchObject.OnTouchUp();
					// After the release, i is stepped back because the next entry shifts into
					// index i and would otherwise be skipped.
					pressedObjectList.Remove(pressedObjectList[i]);
					i--;
				}
			}

		}

		//move touch
	   	for (int i = 0; i < pressedObjectList.Count; i ++)
		{
			MultiTouch multiTouch = ((MultiTouch)(pressedObjectList[i]));
	
			for (int k = 0; k < Input.touchCount; k ++)
			{
				if(Input.touches[k].fingerId == multiTouch.fingerId)
				{
					// Only Moved touches are handled, so a stationary finger produces no drag
					// calls.
					if(Input.touches[k].phase == TouchPhase.Moved && interfaceCamera != null)
					{
						ray = interfaceCamera.ScreenPointToRay(Input.touches[k].position);
						
						// The ray only has to hit any collider on the layer, not the held one, so
						// sliding onto another object on the layer keeps dragging; canMoveOutside
						// keeps the object held even off the layer.
						if (!Physics.Raycast (ray, out hit, 300, 1 << gameObject.layer) && !multiTouch.touchObject.canMoveOutside)
						{
							multiTouch.touchObject.OnTouchUp();
							pressedObjectList.Remove(multiTouch);
							i--;
						}
						else
							multiTouch.touchObject.OnTouchDrag(Input.touches[k].position);
					}
					
					// Finger ids are unique within a frame, so the search stops at the first
					// match.
					break;
				}
			}
		}
	}
}
