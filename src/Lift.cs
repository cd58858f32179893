/*
 * Each button press fires LiftUp when IsUp is set, otherwise LiftDown, then flips IsUp.
 */
using UnityEngine;
using UnityEngine.Events;
public class Lift : MonoBehaviour {

	public bool IsUp;
	public UnityEvent LiftUp;
	public UnityEvent LiftDown;

	public void LiftButton(){
		if (IsUp) {

			LiftUp.Invoke();
			IsUp=false;
		} else {
			LiftDown.Invoke();
			IsUp = true;
		}
	}
}
