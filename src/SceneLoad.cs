using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoad : MonoBehaviour
{
    private int sceneIndex;

    /// <summary>
    /// Loads scene sceneIndex once seconds have passed.
    /// </summary>
    public void StartSplash(int sceneIndex, float seconds)
    {
        this.sceneIndex = sceneIndex;
        Invoke("load", seconds);
    }

    private void load()
    {
        SceneManager.LoadScene(sceneIndex);
    }
}
