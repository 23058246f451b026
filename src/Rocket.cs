/*
 * Drives a rocket through a status machine. Clicking in status 0 spends a rocket and starts flying
 * to the bird. Once aligned with it, the rocket calls Bird.rocketOn and keeps following. fall
 * sends it down and away, and when it arrives it returns to status 0 so it can be clicked again.
 * While attached, it passes props it touches to the bird and knocks knives aside.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;

public class Rocket : MonoBehaviour {
	public GameObject go_bird;
	public int status;// 0: normal. 1: start. 2: flying. 3: burst
	private float fallTargetY;
	private int rocketsNum = 0;
	public Text text_rocketsNum;
	public Animator animtor_ui;

	void Start () {
		rocketsNum = Constants.getInstant ().getMaxRocketsNum ();
		text_rocketsNum.text = rocketsNum + "";
	}

	void Update () {
		if (status == 1 || status == 2){
			transform.position = Vector2.Lerp(transform.position, go_bird.transform.position, 0.5f);
			transform.rotation = Quaternion.Lerp(transform.rotation, go_bird.transform.rotation, 0.5f);
		}
		// Each frame covers half of the remaining gap, so docking needs both a distance of 0.01 or
		// less and an angle of 0.1 degrees or less.
		if (status == 1 && 
		    Vector2.Distance (transform.position, go_bird.transform.position) <= 0.01f &&
		    Quaternion.Angle (transform.rotation, go_bird.transform.rotation) <= 0.1f){
			status = 2;
			go_bird.GetComponent<Bird>().rocketOn();
		}
		if (status == 3){
			transform.position = go_bird.transform.position;
			transform.rotation = go_bird.transform.rotation;
		}
	}

	void FixedUpdate(){
		if (status == 4){
			// The rocket moves in fixed steps of 1.08 along x toward 0 and 0.5 along y toward a
			// point 50 units below the camera, taken when fall was called.
			transform.position = new Vector2(Mathf.MoveTowards(transform.position.x, 0f, 1.08f), Mathf.MoveTowards(transform.position.y, fallTargetY, 0.5f));
			if (Vector2.Distance(transform.position, new Vector2(0f, fallTargetY)) <= 0.01f){
				status = 0;
			}
		}
	}

	public void click_rocket(){
		if (status != 0){
			return;
		}
		if (rocketsNum <= 0){
			animtor_ui.Play ("emptyRockets");
			// At least two AudioSources are required: index 0 plays on launch and index 1 plays
			// when no rockets are left.
			JGUtil.getInstant().sound(GetComponents<AudioSource>()[1]);
			return;
		}
		status = 1;
		go_bird.GetComponent<Bird> ().rocketStart ();
		rocketsNum--;
		text_rocketsNum.text = rocketsNum + "";
		JGUtil.getInstant ().sound(GetComponents<AudioSource>()[0]);
	}

	public void fall(){
		fallTargetY = Camera.main.transform.position.y - 50f;
		status = 4;
		GetComponent<Animator> ().Play ("fall");
	}

	void OnTriggerEnter2D(Collider2D collider) {
		Prop prop = collider.gameObject.GetComponent<Prop> ();
		if (prop == null || prop.status != 0){
			return;
		}
		string name = collider.gameObject.name;
		if (name.Contains ("prop")){
			// Only props still at status 0 are forwarded, so a prop that is already being
			// collected is not counted twice.
			go_bird.GetComponent<Bird>().OnTriggerEnter2D(collider);
		}
	}

	void OnCollisionEnter2D(Collision2D collision){
		string name = collision.gameObject.name;
		if (name.Contains ("propKnives")){
			collision.gameObject.GetComponent<Rigidbody2D>().gravityScale = 6f;
			float offx = 100;
			float x;
			if (collision.gameObject.transform.position.x < transform.position.x){
				x = -offx;
			}
			else{
				x = offx;
			}
			// The knife is sent 100 units per second away from the rocket's side and takes twice
			// the rocket's vertical speed, with gravity turned on.
			collision.gameObject.GetComponent<Rigidbody2D>().velocity = new Vector2(x, 
			                   GetComponent<Rigidbody2D>().velocity.y * 2);
		}
	}
}
