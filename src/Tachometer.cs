/*
 * Turns a value into a needle angle: v maps linearly and clamped from
 * vMinORrotationMax..vMaxORrotationMax onto minAngle..maxAngle, and Update applies the result as
 * the X rotation each frame.
 */
using UnityEngine;

public class Tachometer:MonoBehaviour {
	public float vMinORrotationMax;
	public float vMaxORrotationMax;
	public float minAngle;
	public float maxAngle;
	private float angle;
	
	
	void Update () {
		transform.localEulerAngles=new Vector3(angle,-90,90);
	}
	
	private float CountTachometerAngle(float v){
		return Mathf.Lerp(minAngle,maxAngle,Mathf.InverseLerp(vMinORrotationMax,vMaxORrotationMax,v));
	}
	
	public void moveTachometer(float v){
		angle=CountTachometerAngle(v);
	}
}
