/*
 * Pickup item: status 0 is idle, 1 is being collected, and 2 is collected.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;

public class Prop : MonoBehaviour {
	public int status = 0;
	private Vector2 v2_worldH;
	void Start () {
	
	}

	void OnEnable(){
		status = 0;
		// Objects whose name contains "Knives" float without gravity and spin at -90 degrees per
		// second; other props only get their scale reset.
		if (gameObject.name.Contains ("Knives")) {
			transform.localScale = new Vector2 (1.35f, 1.35f);
			GetComponent<Rigidbody2D> ().gravityScale = 0;
			GetComponent<Rigidbody2D> ().velocity = Vector2.zero;
			GetComponent<Rigidbody2D> ().angularVelocity = -90f;
		} else {
			transform.localScale = new Vector2(1.5f, 1.5f);
		}
		v2_worldH = JGUtil.getInstant ().getWorldWHHalf ();
	}
	
	void Update () {
		if (status == 1){
			if (!gameObject.name.Contains("Money")){
				Vector2 v2_p1 = GameObject.Find ("birdg").transform.position;

				transform.position = Vector2.Lerp (transform.position, v2_p1, 0.2f);
				transform.localScale = Vector2.Lerp(transform.localScale, Vector2.zero, 0.15f);
				// The Lerp runs once per frame, so it depends on frame rate. Starting from a scale
				// of 1.5, shrinking by 15% per frame falls below 0.2 on frame 13. The lower 0.08
				// threshold used for Money is reached on frame 19.
				if (transform.localScale.x <= 0.2f){
					status = 2;
					gameObject.SetActive(false);
				}
			}
			else{
				Vector2 v2_p1 = GameObject.Find ("birdg").transform.position;
				
				transform.position = Vector2.Lerp (transform.position, v2_p1, 0.2f);
				transform.localScale = Vector2.Lerp(transform.localScale, Vector2.zero, 0.15f);
				if (transform.localScale.x <= 0.08f){
					status = 2;
					gameObject.SetActive(false);
				}
			}
		}
	}

	public void get(){
		status = 1;
	}
}
