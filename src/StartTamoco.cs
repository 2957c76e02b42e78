/*
 * Starts a proximity-service Android plugin at most once per app run, after the
 * StartAgeDependentPlugins event and a real-time delay. Awake reads the plugin id and secret and
 * stops there if either is empty; otherwise it subscribes StartPlugin and keeps the object alive
 * across scene loads. Init sets the static flag, waits, then passes the current Android activity
 * and the credentials to the plugin's Java class. It logs any exception and destroys its own
 * object.
 */
using ImxIIGLh4696je7325RT1295XSnIMYE;

using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class StartTamoco : MonoBehaviour
{
    private static bool isInited;
    private string apiId = string.Empty;
    private string apiSecret = string.Empty;

    public float delay = 20f;

    private void Awake()
    {
        apiId = SDKInfo.GetKey("tamocoapiid");
        apiSecret = SDKInfo.GetKey("tamocoapisecret");

        if (string.IsNullOrEmpty(apiId) || string.IsNullOrEmpty(apiSecret))
            return;
            
        // Removing before adding keeps StartPlugin from being subscribed twice.
        EventBus.RemoveEventListener("StartAgeDependentPlugins", StartPlugin);
        EventBus.AddEventListener("StartAgeDependentPlugins", StartPlugin);

        if (!isInited)
        {

            DontDestroyOnLoad(gameObject);
        }
    }

    private void OnDestroy()
    {
        EventBus.RemoveEventListener("StartAgeDependentPlugins", StartPlugin);
    }

    private void StartPlugin()
    {
        if (!isInited)
        {
            StartCoroutine(Init());
        }
    }

    private IEnumerator Init()
    {
        // The flag is set before the wait, so an event arriving during the delay does not start a
        // second coroutine.
        isInited = true;

        // The real-time wait is unaffected by Time.timeScale.
        yield return new WaitForSecondsRealtime(delay);

        try
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");

                using (AndroidJavaClass jcTamoco = new AndroidJavaClass("co.tamo.proximity.ProximityServiceManager"))
                {
                    jcTamoco.CallStatic("setApiIdAndSecret", jo, apiId, apiSecret);
                    jcTamoco.CallStatic("onApplicationCreate", jo);
                }
            }
        }
        catch (Exception exception)
        {
            Debug.Log(exception.Message);
        }

        Destroy(gameObject);
    }
}
