/*
 * Fades the material's alpha by 2 per second down to 0, so a fully opaque object turns clear in
 * 0.5 s.
 */
using UnityEngine;

public class AlphaDown:MonoBehaviour{

	private Material material;

	void Start () {
		material=GetComponent<Renderer>().material;
	}
	
	void Update () {
		Color matColor=material.color;
		matColor.a-=Time.deltaTime*2f;
		if(matColor.a<0){
			matColor.a=0;
		}
		material.color=matColor;
	}
}
