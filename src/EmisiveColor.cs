/*
 * Each frame sets the material's emission to a random bright hue divided by elapsed time, so the
 * glow dims as the game runs.
 */
using UnityEngine;

public class EmisiveColor : MonoBehaviour {

	public Material mat;
	void Start () {
	
	}
	

	void Update () {
		Color color = Random.ColorHSV(0.0f, 1.0f, 1.0f, 1.0f, 0.5f, 1.0f) / Time.time;
		mat.SetColor("_EmissionColor", color);
	
	}
	void changecolor(){
	}
}
