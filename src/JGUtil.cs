/*
 * Collects shared helpers behind a lazily created singleton. It covers loading Resources text,
 * picking 2D objects under a touch, and hit-testing UI on canvas-tagged objects. It also clamps
 * positions, measures sprite bounds, draws distinct random ints, adjusts alpha, reads Unix time,
 * plays sounds by the sound setting, and builds angle vectors.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class JGUtil
{
    private static JGUtil instant=null;
    public static JGUtil getInstant() {
        if (instant==null)
        {
            instant = new JGUtil();
        }
        return instant;
    }



    public string readFile(string fileName) {
        TextAsset bindata = Resources.Load(fileName, typeof(TextAsset)) as TextAsset;
        // Resources.Load returns null for a missing asset, and reading .text then throws.
        return bindata.text;
    }

    //触点击gameobject
    public string touchHitObject(int cameraIndex, Vector2 touchpos)
    {
        // cameraIndex indexes Camera.allCameras, and only the x and y of the 3D ray feed the 2D
        // raycast. The hit object's name is returned, or string.Empty on a miss.
        Ray ray = Camera.allCameras[cameraIndex].ScreenPointToRay(touchpos);
        RaycastHit2D hit2d = Physics2D.Raycast(new Vector2(ray.origin.x, ray.origin.y), new Vector2(ray.direction.x, ray.direction.y));

        if (hit2d != null && hit2d.collider != null)
        {

            Debug.Log(hit2d.point.ToString()+" "+ touchpos.ToString());
            return hit2d.collider.gameObject.name;
        }
        return string.Empty;
    }

    //触点击gameobject返回世界坐标系位置
    public string touchHitObjectReturnPos(int cameraIndex, Vector2 touchpos, ref Vector2 WorldPos)
    {
        Ray ray = Camera.allCameras[cameraIndex].ScreenPointToRay(touchpos);
        RaycastHit2D hit2d = Physics2D.Raycast(new Vector2(ray.origin.x, ray.origin.y), new Vector2(ray.direction.x, ray.direction.y));

        if (hit2d != null && hit2d.collider != null)
        {
            // WorldPos is written only on a hit; on a miss it keeps the caller's value.
            WorldPos = hit2d.point;
            return hit2d.collider.gameObject.name;
        }
        return string.Empty;
    }


    public string touchHitObject(Vector2 touchpos) {
        // These overloads use the camera at index 0.
        return touchHitObject(0,touchpos);
    }

    public string touchHitObjectReturnPos(Vector2 touchpos, ref Vector2 WorldPos)
    {
        return touchHitObjectReturnPos(0, touchpos,ref WorldPos);
    }

    //判断触摸点是否在canvas上
    public bool isHitUI(Vector2 touchPos) {
        // Raycasts a pointer event at the current mouse position through the BaseRaycaster on each
        // object tagged "canvas". It returns true at the first canvas with any hit, so each tagged
        // object needs a BaseRaycaster.
        UnityEngine.EventSystems.PointerEventData eventData = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);
        eventData.pressPosition = Input.mousePosition;
        eventData.position = Input.mousePosition;

        GameObject[] canvasList = GameObject.FindGameObjectsWithTag("canvas");
        for (int i = 0; i < canvasList.Length; i++)
        {
            List<UnityEngine.EventSystems.RaycastResult> rlist = new List<UnityEngine.EventSystems.RaycastResult>();
            canvasList[i].GetComponent<UnityEngine.EventSystems.BaseRaycaster>().Raycast(eventData, rlist);
            if (rlist.Count > 0)
            {
                return true;
            }
        }

        return false;
    }





    //工具，保证纸片坐标点在矩形范围内
    public Vector2 forceInRect(Vector2 srcPos,float w,float h,float rectW,float rectH) {
        // Keeps a w×h object inside a rectW×rectH rectangle centred on the origin. Example:
        // rectW=10 and w=2 limit x to [-4,4], so x=5 becomes 4.
        Vector2 nowPos = srcPos;
        nowPos.x = Mathf.Max(-rectW / 2 + w / 2, nowPos.x);
        nowPos.x = Mathf.Min(rectW / 2 - w / 2, nowPos.x);

        nowPos.y = Mathf.Max(-rectH / 2 + h / 2, nowPos.y);
        nowPos.y = Mathf.Min(rectH / 2 - h / 2, nowPos.y);

        return nowPos;
    }

    //获取 scale过后的实际长宽
    public Vector3 getBoundSize(GameObject go)
    {
        // The root must have a SpriteRenderer, and GetComponentsInChildren also returns the root's
        // own renderer.
        Bounds bounds = go.GetComponent<SpriteRenderer>().bounds;
        SpriteRenderer[] renderers = go.GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer renderer in renderers)
            bounds.Encapsulate(renderer.bounds);

        return bounds.size;
    }

    //获取中点坐标
    public Vector2 getMidP(Vector2 a,Vector2 b) {
        return new Vector2( (a.x+b.x)/2 , (a.y+b.y)/2 );
    }

    //产生随机数
    public int[] getSomeRandInt(int randNum,int randMin,int randMax) {
        // Draws randNum distinct values from randMin..randMax, so randNum must not exceed that
        // range's count.
        int[] retArray = new int[randNum];
        int allNumCount = randMax - randMin + 1;
        int[] allNum = new int[allNumCount];
        for (int i = randMin; i <= randMax; i++)
        {
            allNum[i - randMin] = i;
        }

        int selectableLen = allNumCount - 1;
        for (int i = 0; i < randNum; i++)
        {
            // Integer Random.Range excludes its max, hence the +1. Each picked slot is overwritten
            // by the last selectable value, and the selectable range then shrinks. Example: for
            // 1..3, picking index 0 leaves [3,2] to choose from next.
            int index = UnityEngine.Random.Range(0, selectableLen + 1);
            retArray[i] = allNum[index];
            allNum[index] = allNum[selectableLen];
            selectableLen--;

        }


        return retArray;
    }

    public Color getColorReduceA(GameObject go, float a)
    {
        Color endColor = go.GetComponent<SpriteRenderer>().color;
        // Alpha is clamped at 0 only; there is no upper limit.
        endColor.a -= a;
        if (endColor.a < 0)
        {
            endColor.a = 0;
        }
        return endColor;
    }

    public Color getColorSetA(GameObject go, float a)
    {
        Color endColor = go.GetComponent<SpriteRenderer>().color;
        endColor.a = a;
        if (endColor.a < 0)
        {
            endColor.a = 0;
        }
        return endColor;
    }
    public Color getColorSetA(Image img, float a) {
        Color endColor = img.color;
        endColor.a = a;
        if (endColor.a < 0)
        {
            endColor.a = 0;
        }
        return endColor;
    }

    //获取时间戳
    public long getTimeStamp()
    {
        // Milliseconds since the Unix epoch in UTC.
        return Convert.ToInt64((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalMilliseconds);
    }

    public long getTimeSecondNow() {
        // Convert.ToInt64 rounds to the nearest whole second, so 1.5 s becomes 2. AD_End's
        // cooldown and toComment both rely on this value.
        return Convert.ToInt64((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0)).TotalSeconds);
    }

    public void sound(AudioSource wav) {
        // With no setting saved the default is 1, so sound plays until it is turned off.
        if (PlayerPrefs.GetInt(Constants.getInstant().PREF_SETTING_SOUND, 1)==1) {
            wav.Play();
        }
    }


    public Vector2 getWorldWHHalf() {
        // Half-height is the orthographic size, and half-width scales it by the aspect ratio.
        // Example: size 5 at 1920×1080 gives about 8.89.
        float h = Camera.main.orthographicSize;
        float w = h * Screen.width / Screen.height;
        return new Vector2(w,h);
    }




    public Vector2 onUnitCircle(float minAngle,float maxAngle) {
        // Angles are in degrees, chosen by the float Random.Range.
        return onUnitCircle(UnityEngine.Random.Range(minAngle, maxAngle));
    }

    public Vector2 onUnitCircle(float angle) {
        // Example: 90 degrees gives (0, 1).
        float radian = angle * Mathf.PI / 180f;
        return new Vector2(Mathf.Cos(radian), Mathf.Sin(radian));
    }



    public Quaternion RandomRotation2D()
    {
        // A random rotation about the z axis only, between 0 and 360 degrees.
        return Quaternion.Euler(0.0f, 0.0f, UnityEngine.Random.Range(0.0f, 360.0f));
    }
}
