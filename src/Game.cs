/*
 * Runs a vertical climbing round: taps make the bird fly while spending wing charges, the camera
 * follows it upward, and pooled clouds and props are recycled around the view. Update handles
 * input, horizontal wraparound, cloud and prop recycling, the fall check and the score.
 * FixedUpdate moves the camera and spawns a prop group each time the camera passes another
 * combineDisY of height. Falling below the bottom of the view calls end, which freezes both loops
 * through gameStatus and, 1.3 seconds later, saves the score and coins and starts the scene
 * transition. Wing and coin counts live here and change through the public update methods.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class Game : MonoBehaviour
{
    public GameObject go_bird;
    public GameObject go_test_knives;
    private int gameStatus = 1;//1游戏进行 0游戏结束
    private Vector2 size_bird;
    private Vector2 v2_worldH;
    private float maxVabs_cloud = 3;
    private float minVabs_cloud = 1;
    private ObjectManager cloudManager;
    private ObjectManager propMoneyManager;
    private ObjectManager propWingsManager;
    private ObjectManager propKnivesManager;
    private ObjectManager propMaxManager;
    public GameObject go_text_best;
    public GameObject go_text_score;
    public GameObject go_text_times;
    public Text text_propWingsNum;//翅膀初
    public Text text_propMoneyNum;//金币初
    public Image img_wingsRing;
    public GameObject go_btn_rank;
    public GameObject go_btn_rate;

    /// <summary>
    /// Capped at getMaxWingsNum by updatePropWingsNum. There is no lower clamp.
    /// </summary>
    private int propWingsNum;
    private int propMoneyNum;
    private int score;
    private int fixUpdateCount;
    /// <summary>
    /// Number of prop groups spawned so far. Group n is placed at height combineDisY × n.
    /// </summary>
    private int combineCreatIndex;
    /// <summary>
    /// Public, but Start overwrites it.
    /// </summary>
    public float combineDisY;

    private bool isStartToGameUIAnim;

    /// <summary>
    /// Taps are ignored while this is false.
    /// </summary>
    public bool startJump;

    public Animator animtor_bird;
    public Animator animtor_ui;

    public AudioSource wav_emptyWings;
    public AudioSource wav_warnWings;

    void Awake()
    {
        Application.targetFrameRate = 60;
    }

    void Start()
    {
        size_bird = JGUtil.getInstant().getBoundSize(go_bird);
        v2_worldH = JGUtil.getInstant().getWorldWHHalf();
        cloudManager = new ObjectManager("cloud");
        creatClouds();

        propMoneyManager = new ObjectManager("propMoney");
        propWingsManager = new ObjectManager("propWings");
        propKnivesManager = new ObjectManager("propKnives");
        propMaxManager = new ObjectManager("propMax");

        // Spacing between prop groups. A half-height of 5 gives 12.5 units.
        combineDisY = v2_worldH.y * 2.5f;

        isStartToGameUIAnim = false;

        go_text_best.GetComponent<NumCustom>().set(PlayerPrefs.GetInt(Constants.getInstant().PREF_Best));
        go_text_score.GetComponent<NumCustom>().set(score);
        go_text_times.GetComponent<NumCustom>().set(PlayerPrefs.GetInt(Constants.getInstant().PREF_Times, 1));


        // The round starts with a full set of wings.
        updatePropWingsNum(Constants.getInstant().getMaxWingsNum());

        go_btn_rank.SetActive(false);
        go_btn_rate.SetActive(true);

    }

    private void clearAll()
    {
        PlayerPrefs.DeleteAll();
    }

    private void creatClouds()
    {
        // Clouds are stacked upward from y = -20, each 1 to 20 units above the previous one, so
        // the 20 clouds end at a height between 0 and 380.
        float posY = -20;
        for (int i = 0; i < 20; i++)
        {
            GameObject go_cloud = cloudManager.getOne();
            float scale = Random.Range(2f, 3f);
            go_cloud.transform.localScale = new Vector2(scale, scale);
            posY += Random.Range(1f, 20f);
            go_cloud.transform.position = new Vector2(Random.Range(-v2_worldH.x, v2_worldH.x), posY);
            go_cloud.GetComponent<Rigidbody2D>().velocity = new Vector2(getVxInit_cloud(), 0);

            // The sprite follows direction: cloud1 for leftward clouds, cloud2 for rightward ones.
            if (go_cloud.GetComponent<Rigidbody2D>().velocity.x < 0)
            {
                go_cloud.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("drawable/cloud1");
            }
            else
            {
                go_cloud.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("drawable/cloud2");
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (gameStatus == 0)
        {
            return;
        }

        doInput();
        birdForceInside();
        updateClouds();
        updateProps();
        endJudge();
        updateScore();
    }

    void FixedUpdate()
    {
        if (gameStatus == 0)
        {
            return;
        }
        fixUpdateCount++;
        // Wraps the counter back to 0 so it stays bounded.
        if (fixUpdateCount == 10000)
        {
            fixUpdateCount = 0;
        }

        moveCamera();
        creatProps();
    }

    private void doInput()
    {
        if (go_bird.GetComponent<Bird>().status == 0)
        {
            // Taps on UI elements do not count as flight input.
            if (Input.GetMouseButtonDown(0) && !JGUtil.getInstant().isHitUI(Input.mousePosition))
            {//up
                if (!startJump)
                {
                    return;
                }
                // With no wings left, a tap only plays the empty sound. This also applies to the
                // very first tap.
                if (propWingsNum <= 0)
                {
                    JGUtil.getInstant().sound(wav_emptyWings);
                    return;
                }
                // The first valid tap plays the toGame UI animation and costs no wing. Each later
                // tap spends one.
                if (!isStartToGameUIAnim)
                {
                    isStartToGameUIAnim = true;
                    animtor_ui.Play("toGame");
                }
                else
                {
                    updatePropWingsNumAdd(-1);
                }
                go_bird.GetComponent<Bird>().fly();
            }
        }
    }

    /// <summary>
    /// Once the bird is past a side edge by half its width and still moving outward, it is moved to
    /// the opposite edge. Checking the velocity keeps it from being teleported again while it turns
    /// back.
    /// </summary>
    private void birdForceInside()
    {
        if (go_bird.transform.position.x > v2_worldH.x + size_bird.x / 2f)
        {
            if (go_bird.GetComponent<Rigidbody2D>().velocity.x > 0)
            {
                go_bird.transform.position = new Vector2(-(v2_worldH.x + size_bird.x / 2f), go_bird.transform.position.y);
            }
        }
        if (go_bird.transform.position.x < -(v2_worldH.x + size_bird.x / 2f))
        {
            if (go_bird.GetComponent<Rigidbody2D>().velocity.x < 0)
            {
                go_bird.transform.position = new Vector2((v2_worldH.x + size_bird.x / 2f), go_bird.transform.position.y);
            }
        }
    }

    private void updateClouds(){
        List<GameObject> list_cloud = cloudManager.getActivesObject();
        foreach (GameObject tmp_go_cloud in list_cloud)
        {
            Vector2 size_cloud = JGUtil.getInstant().getBoundSize(tmp_go_cloud);
            // A cloud fully off one side re-enters from that same side with a new inward speed and
            // the sprite for its new direction. It is reversed rather than wrapped.
            if (Mathf.Abs(tmp_go_cloud.transform.position.x) > v2_worldH.x + size_cloud.x / 2f)
            {
                if (tmp_go_cloud.transform.position.x < 0)
                {
                    tmp_go_cloud.transform.position = new Vector2(-(v2_worldH.x + size_cloud.x / 2f), tmp_go_cloud.transform.position.y);
                    tmp_go_cloud.GetComponent<Rigidbody2D>().velocity = new Vector2(Random.Range(minVabs_cloud, maxVabs_cloud), 0);
                    tmp_go_cloud.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("drawable/cloud2");
                }
                else
                {
                    tmp_go_cloud.transform.position = new Vector2((v2_worldH.x + size_cloud.x / 2f), tmp_go_cloud.transform.position.y);
                    tmp_go_cloud.GetComponent<Rigidbody2D>().velocity = new Vector2(-Random.Range(minVabs_cloud, maxVabs_cloud), 0);
                    tmp_go_cloud.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("drawable/cloud1");
                }
            }
            // A cloud below the view is moved far to the side that matches its direction and given
            // a new height 1.2 to 8 half-heights above the camera. On the next frame the side
            // check snaps it to that edge and sends it inward.
            if (tmp_go_cloud.transform.position.y < Camera.main.transform.position.y - v2_worldH.y - size_cloud.y / 2f)
            {
                if (tmp_go_cloud.GetComponent<Rigidbody2D>().velocity.x > 0)
                {
                    tmp_go_cloud.transform.position = new Vector2(10000, getPosY_cloud());
                }
                else
                {
                    tmp_go_cloud.transform.position = new Vector2(-10000, getPosY_cloud());
                }
            }
        }
    }

    private void updateProps()
    {
        List<GameObject> list_prop = propWingsManager.getActivesObject();
        list_prop.AddRange(propMaxManager.getActivesObject());
        list_prop.AddRange(propMoneyManager.getActivesObject());
        list_prop.AddRange(propKnivesManager.getActivesObject());
        foreach(GameObject go_prop in list_prop){
            // The cutoff lies one half-height below the bottom edge of the view, so props are
            // dropped only after they are well out of sight.
            if(go_prop.transform.position.y < Camera.main.transform.position.y - v2_worldH.y*2){
                go_prop.SetActive(false);
            }
        }
    }

    //获取云朵初始速度
    private float getVxInit_cloud()
    {
        // Returns a speed between min and max in either direction with equal odds. With min 1 and
        // max 3, dis is 2 and v falls in [0,4). Below 2 it maps to [-3,-1), otherwise to [1,3).
        float dis = maxVabs_cloud - minVabs_cloud;
        float v = Random.Range(0, dis * 2);
        if (v < dis)
        {
            v -= dis + minVabs_cloud;
        }
        else
        {
            v -= dis - minVabs_cloud;
        }
        return v;
    }

    private float getPosY_cloud()
    {
        return Camera.main.transform.position.y + Random.Range(v2_worldH.y * 1.2f, v2_worldH.y * 8);
    }

    private void moveCamera()
    {
        // The target keeps the bird half a half-height below the centre of the view. The camera
        // only ever moves up, closing 10% of the gap each fixed step.
        float tmp_y = go_bird.transform.position.y + (v2_worldH.y * 0.5f);
        if (Camera.main.transform.position.y < tmp_y)
        {
            Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position, new Vector3(0, tmp_y, -10), 0.1f);
        }
    }

    private void endJudge()
    {
        // The round ends once the bird reaches the bottom edge of the view.
        if (go_bird.transform.position.y <= Camera.main.transform.position.y - v2_worldH.y)
        {
            end();
        }
    }

    public void end()
    {
        // Later calls are ignored, so the death animation and the scene change happen only once.
        if(gameStatus==0){
            return;
        }
        animtor_bird.Play("die");
        go_bird.GetComponent<Bird>().die();
        gameStatus = 0;
        Invoke("endJump",1.3f);
    }

    private void endJump()
    {
        PlayerPrefs.SetInt(Constants.getInstant().PREF_Score, score);
        // Hands the collected coins to Constants, where End reads them to compute the payout.
        Constants.getInstant().propMoneyNum = propMoneyNum;
        GameObject.Find("SceneFade").GetComponent<SceneLoad>().StartSplash(1,1);
    }

    public void updatePropWingsNumAdd(int addNum)
    {
        updatePropWingsNum(propWingsNum + addNum);
    }

    public void updatePropWingsNum(int num)
    {
        // Clamps above only. With a maximum of 5, adding 3 to 4 gives 5.
        if(num>Constants.getInstant().getMaxWingsNum()){
            num = Constants.getInstant().getMaxWingsNum();
        }
        int oriPropWingsNum = propWingsNum;
        propWingsNum = num;
        text_propWingsNum.GetComponent<RollingText>().set(propWingsNum);
        // The highlight plays at full wings or at 2 or fewer. The warning sound needs a drop into
        // that range: going from 3 to 2 plays it, going from 1 to 2 does not.
        if (num == Constants.getInstant().getMaxWingsNum() || num<=2)
        {
            text_propWingsNum.GetComponent<Animator>().Play("propWingsGet");
        }
        if (num <= 2 && num < oriPropWingsNum)
        {
            JGUtil.getInstant().sound(wav_warnWings);
        }

        // Float division gives the ring's fill fraction, for example 2 of 5 gives 0.4 rather than
        // the 0 that integer division would give.
        img_wingsRing.GetComponent<RollingImg>().set((float)num/Constants.getInstant().getMaxWingsNum());
    }

    public void updatePropMoneyNumAdd(int addNum)
    {
        updatePropMoneyNum(propMoneyNum + addNum);
    }

    public void updatePropMoneyNum(int num)
    {
        propMoneyNum = num;
        text_propMoneyNum.text = propMoneyNum.ToString();
    }

    private void updateScore()
    {
        // Ten units of height are one point: y = 37.2 rounds up to 38 and gives 3. A negative
        // height gives 0 or less, and the score never goes down.
        int tmp_score = Mathf.CeilToInt(go_bird.transform.position.y) / 10;
        if (tmp_score > score)
        {
            score = tmp_score;
            go_text_score.GetComponent<NumCustom>().set(score);
        }
    }

    private void creatProps()
    {
        float cameraPosY = Camera.main.transform.position.y;
        // index is the next group number, 1-based. Group k is due once the camera reaches
        // combineDisY × (k - 1), so it is placed one spacing above its trigger height. At the
        // start the camera is at 0 and group 1 spawns at once. If the camera has jumped, the loop
        // catches up with several groups in one step.
        int index = combineCreatIndex + 1;
        while (true)
        {
            if (cameraPosY >= combineDisY * (index - 1))
            {
                creatCombine();
                combineCreatIndex++;
            }
            else
            {
                break;
            }
            index++;
        }
    }

    private void creatCombine()
    {
        CombineData.DataSingle[] list_datasingle = CombineData.getInstant().getData();
        foreach (CombineData.DataSingle data in list_datasingle)
        {
            GameObject go_prop = null;
            // Types 1 to 4 map to the money, wings, knives and max pools. Any other type leaves
            // go_prop null and is skipped.
            if (data.type == 1)
            {
                go_prop = propMoneyManager.getOne();
            }
            else if (data.type == 2)
            {
                go_prop = propWingsManager.getOne();
            }
            else if (data.type == 3)
			{
				go_prop = propKnivesManager.getOne();
			}
            else if (data.type == 4)
			{
				go_prop = propMaxManager.getOne();
			}

            if (go_prop == null)
            {
                continue;
            }
            // The data supplies x directly, while y is offset into the band of the group just
            // counted.
            go_prop.transform.position = new Vector2(data.pos.x, combineDisY * (combineCreatIndex + 1) + data.pos.y);
        }
    }

}
