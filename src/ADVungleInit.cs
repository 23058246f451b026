using UnityEngine;

/// <summary>
/// 示例：手动调用 Vungle 的初始化方法
/// </summary>
public class ADVungleInit : MonoBehaviour
{

    //-------------------------------------
    // Init Methods
    //-------------------------------------

    void Awake()
    {
        // Init runs only while the end placement has no ad ready, so an SDK that already serves
        // ads is not initialised again.
        if (!Vungle.isAdvertAvailable(ADVungleValue.getInstant().EndID))
        {
            // All three placement IDs are registered here, together with the app ID, in one call.
            Vungle.init(ADVungleValue.getInstant().appID, new string[] { ADVungleValue.getInstant().BanID, ADVungleValue.getInstant().ContinueID, ADVungleValue.getInstant().EndID });
        }
    }

    // Register for SDK events
    void OnEnable()
    {
        addHandlers();
    }

    // Unregister for SDK events
    void OnDisable()
    {
        removeHandlers();
    }

    // Pause or resume when app pauses
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            Vungle.onPause();
        }
        else
        {
            Vungle.onResume();
        }
    }

    /// <summary>
    /// Added in OnEnable and removed in OnDisable, so a disable and enable cycle never leaves the
    /// listeners attached twice.
    /// </summary>
    private void addHandlers()
    {
        Vungle.onLogEvent += logListener;
        Vungle.onInitializeEvent += initListener;
    }



    private void removeHandlers()
    {
        Vungle.onLogEvent -= logListener;
        Vungle.onInitializeEvent -= initListener;
    }

    // Handle logs from the SDK
    void logListener(string log)
    {
    }

    // Track SDK initialization complete
    void initListener()
    {
    }
}
