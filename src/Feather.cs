/*
 * Launches the object at a random velocity of up to 30 units per second, picks a new random target
 * rotation every half second, and eases toward that rotation by 10% of the remaining turn each
 * frame.
 */
using UnityEngine;

public class Feather : MonoBehaviour {

    private Quaternion target_qt;
    void Start () {
        GetComponent<Rigidbody2D>().velocity = Random.insideUnitCircle*30;
        InvokeRepeating("flip",0,0.5f);
    }
	
	// Update is called once per frame
	void Update () {
        transform.rotation = Quaternion.Lerp(transform.rotation, target_qt, 0.1f);
    }

    private void flip()
    {
        target_qt = Random.rotation;
    }
}
