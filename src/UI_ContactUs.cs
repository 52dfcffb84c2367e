/*
 * Calls Java methods on the current Android activity to start email or QQ contact, and every
 * public action resets Time.timeScale to 1.
 */
using UnityEngine;

public class UI_ContactUs : MonoBehaviour
{
    private AndroidJavaObject ajc;

    // Use this for initialization
    void Start()
    {
        AndroidJavaClass ajclass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        // SendEmail and SendQQ both use this reference, so Start must run before either is called.
        ajc = ajclass.GetStatic<AndroidJavaObject>("currentActivity");
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    
    public void SendEmail()
    {
        ajc.Call("SendEmail", new string[1] { "support@studio.example" });

        Time.timeScale = 1;
    }

    public void Back()
    {
        Time.timeScale = 1;
    }

    public void SendQQ()
    {
        ajc.Call("SendQQMsg", new string[1] { "10000000" });
        Time.timeScale = 1;
    }
}
