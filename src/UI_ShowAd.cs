/*
 * Bridges Unity to native ads on Android by calling named methods on the current UnityPlayer
 * activity. LoadNShow stores a delay flag, asks the activity to load, and two seconds later shows
 * the ad through a throttle that allows at most one show per 30 seconds and, when the flag is set,
 * none before the fixed date-time in strDateTime.
 */
using UnityEngine;
using System;
public class UI_ShowAd : Singleton<UI_ShowAd>
{
    private AndroidJavaObject ajc;
    private DateTime lastTimeInterval;

    public bool isShowNative = true;
    public bool isShowInterstitial = true;
    public bool isVideoAd = false;
    private string strDateTime = "2019-10-16 18:00:00";
    public bool NextAdDelay=false;
    private void Awake()
    {
        // Reading Instance finds the first UI_ShowAd in the scene, so every other copy destroys
        // its own GameObject.
        if (Instance.gameObject != gameObject)
        {
            Destroy(gameObject);
        }
        else
        {
            DontDestroyOnLoad(gameObject);
        }
    }

    private void Start()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        ajc = jc.GetStatic<AndroidJavaObject>("currentActivity");
    }

    public void HideNative()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        ajc = jc.GetStatic<AndroidJavaObject>("currentActivity");
        ajc.Call("HideAllAds");
    }

    private void LoadNative()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        ajc = jc.GetStatic<AndroidJavaObject>("currentActivity");
        ajc.Call("LoadMyNativeAd");


    }
    private void ShowNative()
    {
        if (isShowNative == false)
        {
            Debug.Log("已禁止广告");
            return;
        }
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        ajc = jc.GetStatic<AndroidJavaObject>("currentActivity");
        ajc.Call("ShowMyNativeAd");
        
    }
    private void ShowNativeInterval(bool isDelay ,float seconds)
    {
        if (isShowNative == false)
        {
            Debug.Log("已禁止广告");

            return;
        }
        // MinValue means nothing has been shown yet. Example: after a show at 10:00:00, a request
        // at 10:00:20 is 20 s, not above 30, and is dropped, while one at 10:00:31 goes through.
        if (lastTimeInterval != DateTime.MinValue)
        {
            if ((DateTime.Now - lastTimeInterval).TotalSeconds <= seconds)
            {
                return;
            }
        }
        Debug.Log("这里弹出广告");
        if(isDelay)
        {
            DateTime dt = Convert.ToDateTime(strDateTime);
            int ret = DateTime.Compare(dt, System.DateTime.Now);
            if (ret > 0)
            {
                return;
            }
        }
        Debug.Log("弹插屏");
        ShowNative();
        lastTimeInterval = System.DateTime.Now;
    }

    public void LoadNShow(bool _nextAdDelay = false)
    {
        NextAdDelay = _nextAdDelay;
        LoadNative();
        // Invoke finds the method by its name string, so renaming Invoke_ShowNativeAd breaks the
        // delayed show.
        Invoke("Invoke_ShowNativeAd", 2f);
    }
    public void Invoke_ShowNativeAd()
    {
        ShowNativeInterval(NextAdDelay, 30);
    }

}
