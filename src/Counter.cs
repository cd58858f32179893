/*
 * Counts calls to decrement down from 3; the third and every later call schedules
 * OnCounterReachesZero three seconds out.
 */
using UnityEngine;
using UnityEngine.Events;
public class Counter : MonoBehaviour {

	public UnityEvent OnCounterReachesZero;
	private int counter = 3;

	void Delay () {
		OnCounterReachesZero.Invoke();

	}

	public void decrement(){
		if(counter > 1){
			counter--;
		}
		else if(counter <= 1){
			Invoke("Delay",3);
		}

	}
}
