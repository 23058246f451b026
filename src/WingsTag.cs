/*
 * A single tag that slides into its slot when added, then later slides down while shrinking and
 * deactivates.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class WingsTag : MonoBehaviour {
	public int status;// 0: normal. 1: adding. 2: have added. 3: dropping. 
	private Vector2 pos;
	private Vector2 dropPos;

	void Start () {
	
	}

	void Update () {
		if (status == 1){
			transform.localPosition = Vector2.Lerp(transform.localPosition, pos, 0.1f);
			if (Vector2.Distance(transform.localPosition, pos) <= 0.1f){
				status = 2;
			}
		}
		if (status == 3){
			transform.localPosition = Vector2.Lerp(transform.localPosition, dropPos, 0.1f);
			transform.localScale = Vector2.Lerp(transform.localScale, Vector2.zero, 0.1f);
			if (Vector2.Distance(transform.localPosition, dropPos) <= 0.1f){
				status = 0;
				gameObject.SetActive(false);
			}
		}
	}

	public void add(Vector2 pos){
		status = 1;
		this.pos = pos;
	}

	public void drop(){
		status = 3;
		// The drop target is 200 units below the slot given to the last add call. Reaching it sets
		// status back to 0.
		dropPos = pos + new Vector2(0, -200f);
	}
}
