/*
 * Animates an Image's fillAmount toward a target value on a repeating 0.05 second timer.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RollingImg : MonoBehaviour {
	private float newFill;
	private Image img;
	void Start () {
	
	}

	void Update () {
	
	}
	
	public void set(float newFill){
		if (img == null){
			img = gameObject.GetComponent<Image> ();
		}
		float myFill = img.fillAmount;
		if (newFill == myFill){
			return;
		}
		this.newFill = newFill;
		
		InvokeRepeating ("setFill", 0, 0.05f);
	}
	
	private void setFill(){
		float myFill = img.fillAmount;
		if (myFill != newFill){
			float tempFill = Mathf.Lerp (myFill, newFill, 0.5f);
			// Each tick halves the gap. For example, going from 0 to 1 gives 0.5, 0.75, 0.875,
			// 0.9375, 0.96875, and then 0.984 is within 0.02, so it snaps to 1 and the next tick
			// cancels the timer.
			if (Mathf.Abs (tempFill - newFill) < 0.02f){
				myFill = newFill;
			}
			else{
				myFill = tempFill;
			}
			img.fillAmount = myFill;
		}
		else{
			CancelInvoke("setFill");
		}
	}
}
