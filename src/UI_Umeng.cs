/*
 * Keeps one analytics object across scene loads, destroying duplicates, and starts Umeng analytics
 * with the configured key and channel, logging only in debug builds.
 */
using UnityEngine;
using Umeng;

public class UI_Umeng :Singleton<UI_Umeng>
{
    public string umengId;
    public string channelName;

    void Awake()
    {
        // Any copy other than the singleton's own object is destroyed.
        if (Instance.gameObject != gameObject)
        {
            DestroyObject(gameObject);
        }
        else
        {
            DontDestroyOnLoad(gameObject);
        }

    }
    // Use this for initialization
    public void Start() {
        Debug.Log("UI_Umeng");

        Analytics.StartWithAppKeyAndChannelId(umengId,channelName);
        Analytics.SetLogEnabled(Debug.isDebugBuild);
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
