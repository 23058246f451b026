/*
 * Drives the player bird: each fly call sets an impulse velocity and spin and drops a feather,
 * while status steps through the rocket sequence across Update, FixedUpdate and Invoke. Pickups
 * from trigger contacts and knife collisions are reported to the Game component found on the
 * GameLogic object. A repeating timer, idle until enter_end runs, spawns trail objects that Update
 * shrinks and then disables. Two ObjectManager pools created in Start supply the feathers and the
 * trail objects.
 */
using System.Collections.Generic;
using UnityEngine;

public class Bird : MonoBehaviour
{
    public GameObject go_rocket;
    ObjectManager featherManager;
    ObjectManager followManager;

    // 0:使用完火箭等待下次使用 1:火箭与人已结合开始走Y轴 2：人旋转 3：火箭启动 4：火箭脱落 5：死亡
    public int status = 0;

    /// <summary>
    /// Vertical step read once from Game and then cached; zero means it has not been fetched yet.
    /// </summary>
    float combineDisY = 0;

    /// <summary>
    /// The y at which the rocket climb ends, set when status moves from 2 to 3.
    /// </summary>
    float targetPosY = 0;


    private bool startCreatFollows = false;
    // Use this for initialization
    void Start()
    {

        featherManager = new ObjectManager("feather");
        followManager = new ObjectManager("fly_follow");
        // Runs from the start, but creatFlyFollow returns early until enter_end sets
        // startCreatFollows.
        InvokeRepeating("creatFlyFollow", 0, 0.15f);
    }

    public Animator animtor_bird;
    private void OnEnable()
    {
        animtor_bird.Play("enter");
    }
    // Update is called once per frame
    void Update()
    {
        List<GameObject> actives = followManager.getActivesObject();
        for (int i = 0; i < actives.Count; i++)
        {
            // Each trail object shrinks by 0.08 per frame, so one spawned at scale 1 reaches zero
            // after 13 frames and is disabled for reuse.
            actives[i].transform.localScale = Vector2.MoveTowards(actives[i].transform.localScale, Vector2.zero, 0.08f);
            if (actives[i].transform.localScale.x == 0)
            {
                actives[i].SetActive(false);
            }
        }
        if (status == 2)
        {
            // A Lerp factor of 0.5 halves the remaining tilt each frame; once the tilt is within
            // 0.1 degrees, the climb begins.
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(0, 0, 0), 0.5f);
            if (Quaternion.Angle(transform.rotation, Quaternion.Euler(0, 0, 0)) <= 0.1f)
            {
                status = 3;
                if (combineDisY == 0)
                    combineDisY = GameObject.Find("GameLogic").GetComponent<Game>().combineDisY;
                targetPosY = transform.position.y + 2 * combineDisY;
                // Snaps the target to the step grid. Worked: y=3 and combineDisY=5 give 3+10=13,
                // then 13+(6-13%5)=13+3=16. C# float % keeps the dividend's sign, so a negative y
                // gives a different offset.
                targetPosY = targetPosY + (combineDisY * 1.2f - targetPosY % combineDisY);
                go_rocket.GetComponent<Rocket>().status = 3;
            }
        }
    }
    private void FixedUpdate()
    {
        if (status == 3)
        {
            // Moves at most 1.08 toward x=0 and 0.66 toward targetPosY per physics step;
            // rocketFall fires once the bird is within 0.01 of (0, targetPosY).
            transform.position = new Vector2(Mathf.MoveTowards(transform.position.x, 0, 1.08f), Mathf.MoveTowards(transform.position.y, targetPosY, 0.66f));


            if (Vector2.Distance(transform.position, new Vector2(0, targetPosY)) <= 0.01f)
            {
                rocketFall();
            }
        }
    }
    public void fly()
    {
        sound_fly();
        // rocketStart sets gravity to 0; the first fly afterwards turns it back on.
        if (GetComponent<Rigidbody2D>().gravityScale == 0)
        {
            GetComponent<Rigidbody2D>().gravityScale = 4;
        }
        // Converts Euler z from degrees to radians. At 0 degrees the velocity is (0, 50), and a
        // tilt pushes sideways at 70 percent of the sine. The spin sign follows the horizontal
        // direction, so x=0 spins at -550.
        float angle = (transform.eulerAngles.z) * Mathf.PI / 180;
        float v = 50;
        float rotateVz = 550;

        GetComponent<Rigidbody2D>().velocity = new Vector2(-v * Mathf.Sin(angle) * 0.7f, v * Mathf.Cos(angle));

        if (GetComponent<Rigidbody2D>().velocity.x < 0)
            GetComponent<Rigidbody2D>().angularVelocity = rotateVz;
        else
            GetComponent<Rigidbody2D>().angularVelocity = -rotateVz;
        GetComponent<Animator>().Play("fly");
        flyDropFeather();
    }
    void creatFlyFollow()
    {
        if (!startCreatFollows) return;
        GameObject go_follow = followManager.getOne();
        go_follow.transform.position = gameObject.transform.position;
        go_follow.transform.localScale = new Vector2(1, 1);
    }
    public void rocketStart()
    {
        status = 1;
        GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        GetComponent<Rigidbody2D>().angularVelocity = 0;
        // Zero velocity, spin and gravity hold the bird in place while the rocket attaches.
        GetComponent<Rigidbody2D>().gravityScale = 0;
    }
    public void rocketFall()
    {
        status = 4;
        go_rocket.GetComponent<Rocket>().fall();
        GetComponent<Animator>().Play("rocketFall");
        // Status returns to 0 one second later, allowing the next rocket.
        Invoke("afterRocket", 1);
    }
    void afterRocket()
    {
        status = 0;
    }
    public void rocketOn()
    {
        GetComponent<Animator>().Play("rocketOn");
        status = 2;
    }
    public void die()
    {
        status = 5;
        // AudioSource indices used here are 0 pickup, 1 fly, 2 die, 3 enter_end and 4 step, so the
        // object needs at least five AudioSource components or these calls throw.
        JGUtil.getInstant().sound(GetComponents<AudioSource>()[2]);
        int num = 5;
        for (int i = 0; i < num; i++)
        {
            GameObject go_feather = featherManager.getOne();
            go_feather.transform.position = transform.position;
        }

    }
    public void OnTriggerEnter2D(Collider2D collider)
    {
        // Only a prop in status 0 counts; a trigger collider without a Prop is ignored.
        Prop prop = collider.gameObject.GetComponent<Prop>();
        if(prop == null || prop.status != 0)
        {
            return;
        }
        prop.get();
        logicOnTriggerEnter2D(collider);
    }
    public void logicOnTriggerEnter2D(Collider2D collider)
    {
        // A dead bird ignores pickups, although OnTriggerEnter2D has already called prop.get() by
        // this point.
        if (status == 5)
        {
            return;
        }
        JGUtil.getInstant().sound(GetComponents<AudioSource>()[0]);
        string name = collider.gameObject.name;
        // Props are matched by name substring; propMax sets wings to the maximum instead of adding
        // one.
        if (name.Contains("propMoney"))
        {
            GameObject.Find("GameLogic").GetComponent<Game>().updatePropMoneyNumAdd(1);
        }
        else if (name.Contains("propWings"))
        {
            GameObject.Find("GameLogic").GetComponent<Game>().updatePropWingsNumAdd(1);
        }
        else if (name.Contains("propMax"))
        {
            GameObject.Find("GameLogic").GetComponent<Game>().updatePropWingsNum(Constants.getInstant().getMaxWingsNum());
        }

    }
    private void OnCollisionEnter2D(Collision2D collision)
    {
        string name = collision.gameObject.name;
        // Knife contact ends the game whatever the status.
        if (name.Contains("propKnives"))
        {
            GameObject.Find("GameLogic").GetComponent<Game>().end();
        }
    }
    public void flyDropFeather()
    {
        GameObject go_feather = featherManager.getOne();
        go_feather.transform.position = transform.position;
    }

    public void enter_end()
    {
        Debug.Log("enter_end ");
        JGUtil.getInstant().sound(GetComponents<AudioSource>()[3]);
        // Enables trail spawning and lets Game start accepting jumps.
        startCreatFollows = true;
        GameObject.Find("GameLogic").GetComponent<Game>().startJump = true;
    }
    public void sound_fly()
    {
        JGUtil.getInstant().sound(GetComponents<AudioSource>()[1]);
    }
    public void sound_step()
    {
        JGUtil.getInstant().sound(GetComponents<AudioSource>()[4]);
    }
}
