/*
 * Each frame parents the flashlight to the hand bone while the shooter input reports aiming, and
 * to the head bone otherwise, keeping its local offset; makeChild only logs the aiming state.
 */
using UnityEngine;
using Invector.CharacterController;

public class FlashLightScript : MonoBehaviour {



	public GameObject flashLight;


	public vShooterMeleeInput meleeInputScript;

	public Transform headBonePosition;
	public Transform HandBonePosition;
	void Start () {

		meleeInputScript = gameObject.GetComponent<vShooterMeleeInput> ();
	
		
	}

	void Update () {


		if (meleeInputScript.isAiming == true) {
			flashLight.transform.SetParent (HandBonePosition.transform, false);

		} else {
			flashLight.transform.SetParent (headBonePosition.transform, false);
		}



	}

	public void makeChild(){

		if (meleeInputScript.isAiming == true) {
			print("ITS TRUE");

		}
		
	
	}

}
