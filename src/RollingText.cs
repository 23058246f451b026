/*
 * Counts a Text number toward a target value on a 0.05 second timer; the text must always parse as
 * an int.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RollingText : MonoBehaviour {
	private int newNum;
	private Text text;
	void Start () {
		text = gameObject.GetComponent<Text> ();
	}

	void Update () {
	
	}
	
	public void set(int newNum){
		this.newNum = newNum;
		if (text == null){
			text = gameObject.GetComponent<Text> ();
		}
		int num = int.Parse (text.text);
		if (newNum == num){
			return;
		}

		InvokeRepeating ("setNum", 0, 0.05f);
	}
	
	private void setNum(){
		int num = int.Parse (text.text);
		if (num != newNum){
			float tempNum = Mathf.Lerp (num, newNum, 0.5f);
			// For example, going from 0 to 100 shows 50, 75, 87, 93, 96, 98, 99, and then 99.5 is
			// less than 1 away, so it snaps to 100.
			if (Mathf.Abs (tempNum - newNum) < 1){
				num = newNum;
			}
			else{
				num = (int)tempNum;
			}
			text.text = num + "";
		}
		else{
			CancelInvoke("setNum");
		}
	}
}
