/*
 * Swaps the garage car's four wheel objects for another tire model loaded from Resources. Each new
 * wheel keeps the old wheel's parent, local position, rotation and scale. It is then rescaled on
 * its local y and z so that its rendered width matches the wheel it replaced.
 */
using UnityEngine;

public class GarageCar : MonoBehaviour
{
	public Renderer renderer;
	public GameObject[] tears;
	public bool special;

	/// <summary>
	/// Replaces the four wheels in the order left, right, back left, back right with the Resources
	/// prefabs Garage/Wheel_{tireIndex+1}_{L,R,BL,BR}. A tireIndex of 0 loads Wheel_1.
	/// </summary>
	public void ChangeTear(int tireIndex)
	{
		Transform oldTire = tears[0].transform;
		// The layer of wheel 0 is reused for all four new wheels.
		int layer = tears[0].layer;
		// The old wheel's world-space bounds are read before Destroy. Unity destroys objects only
		// at the end of the frame, so oldTire's transform values stay readable below.
		Vector3 scale1 = tears[0].GetComponent<Renderer>().bounds.size;
		Destroy(tears[0]);
		string tireName = "Garage/Wheel_";
		tireName += (tireIndex + 1).ToString();
		tireName += "_L";
		tears[0] = Instantiate(Resources.Load<GameObject>(tireName));
		tears[0].transform.parent = oldTire.parent;
		tears[0].transform.localPosition = oldTire.localPosition;
		tears[0].transform.localEulerAngles = oldTire.localEulerAngles;
		tears[0].transform.localScale = oldTire.localScale;
		tears[0].layer = layer;
		Vector3 scaleL = tears[0].transform.localScale;
		// Ratio of old to new wheel width: an old width of 0.6 and a new one of 0.4 give 1.5,
		// applied to y and z while x keeps the copied scale.
		float scaleF = scale1.x / tears[0].GetComponent<Renderer>().bounds.size.x;
		scaleL.z *= scaleF;
		scaleL.y *= scaleF;
		tears[0].transform.localScale = scaleL;

		// The same steps follow for the right wheel, then for the back left and back right wheels.
		oldTire = tears[1].transform;
		scale1 = tears[1].GetComponent<Renderer>().bounds.size;
		Destroy(tears[1]);
		tireName = "Garage/Wheel_";
		tireName += (tireIndex + 1).ToString();
		tireName += "_R";
		tears[1] = Instantiate(Resources.Load<GameObject>(tireName));
		tears[1].transform.parent = oldTire.parent;
		tears[1].transform.localPosition = oldTire.localPosition;
		tears[1].transform.localEulerAngles = oldTire.localEulerAngles;
		tears[1].transform.localScale = oldTire.localScale;
		tears[1].layer = layer;
		scaleL = tears[1].transform.localScale;
		scaleF = scale1.x / tears[1].GetComponent<Renderer>().bounds.size.x;
		scaleL.z *= scaleF;
		scaleL.y *= scaleF;
		tears[1].transform.localScale = scaleL;

		oldTire = tears[2].transform;
		scale1 = tears[2].GetComponent<Renderer>().bounds.size;
		Destroy(tears[2]);
		tireName = "Garage/Wheel_";
		tireName += (tireIndex + 1).ToString();
		tireName += "_BL";
		tears[2] = Instantiate(Resources.Load<GameObject>(tireName));
		tears[2].transform.parent = oldTire.parent;
		tears[2].transform.localPosition = oldTire.localPosition;
		tears[2].transform.localEulerAngles = oldTire.localEulerAngles;
		tears[2].transform.localScale = oldTire.localScale;
		tears[2].layer = layer;
		scaleL = tears[2].transform.localScale;
		scaleF = scale1.x / tears[2].GetComponent<Renderer>().bounds.size.x;
		scaleL.z *= scaleF;
		scaleL.y *= scaleF;
		tears[2].transform.localScale = scaleL;

		oldTire = tears[3].transform;
		scale1 = tears[3].GetComponent<Renderer>().bounds.size;
		Destroy(tears[3]);
		tireName = "Garage/Wheel_";
		tireName += (tireIndex + 1).ToString();
		tireName += "_BR";
		tears[3] = Instantiate(Resources.Load<GameObject>(tireName));
		tears[3].transform.parent = oldTire.parent;
		tears[3].transform.localPosition = oldTire.localPosition;
		tears[3].transform.localEulerAngles = oldTire.localEulerAngles;
		tears[3].transform.localScale = oldTire.localScale;
		tears[3].layer = layer;
		scaleL = tears[3].transform.localScale;
		scaleF = scale1.x / tears[3].GetComponent<Renderer>().bounds.size.x;
		scaleL.z *= scaleF;
		scaleL.y *= scaleF;
		tears[3].transform.localScale = scaleL;
	}
}
