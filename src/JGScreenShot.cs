/*
 * Pressing P while this component runs saves a full-screen PNG named Screenshot.png. The capture
 * runs as a coroutine that waits for the frame to finish rendering before reading pixels. Because
 * the file name is relative, the file lands in the process's working directory.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;


public class JGScreenShot : MonoBehaviour
{
    string mFileName = "Screenshot.png";

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.P))
        {
            StartCoroutine(CaptureByRect(new Rect(0, 0, Screen.width, Screen.height), mFileName));
        }
    }

    IEnumerator CaptureByRect(Rect mRect, string mFileName)
    {
        
        // ReadPixels needs the finished frame, so the copy waits until rendering ends.
        yield return new WaitForEndOfFrame();

        Texture2D mTexture = new Texture2D((int)mRect.width, (int)mRect.height, TextureFormat.RGB24, false);
        mTexture.ReadPixels(mRect, 0, 0);
        mTexture.Apply();
        byte[] bytes = mTexture.EncodeToPNG();
        Destroy(mTexture);
        File.WriteAllBytes(mFileName, bytes);
        
    }

}
