/*
 * Holds per-channel remote settings and starts channel-specific services. InitWithChannel records
 * the channel in a static field and initialises ToutiaoAd and Umeng.Analytics with that channel's
 * id. Awake registers the first instance and starts a coroutine that downloads JSON and, on
 * success, replaces the whole ConfigRoot. GetConfig then hands out the section for the recorded
 * channel, so it reflects whichever download has completed.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public class ConfigCenter : MonoBehaviour
{
    public static ConfigCenter instance;
    private static string TaptapChannelId = "taptap";
    private static string HykbChannelId = "3389";

    public enum Channel
    {
        TAPTAP, HYKB
    }

    /// <summary>
    /// Holds TAPTAP, the first enum value, until InitWithChannel runs, so GetConfig returns the
    /// taptap section before that.
    /// </summary>
    private static Channel currentChannel;
    
    [Serializable]
    public class Config {
        public bool forceVideo;
    }
    
    [Serializable]
    public class ConfigRoot
    {
        public Config taptap;
        public Config hykb;
    }
    
    private ConfigRoot root = new ConfigRoot { taptap = new Config(), hykb = new Config() };

    public string ConfigUrl = "https://config.example/res/skyroyale/config.json";
    
    private void Awake() {

        if (instance == null) {
            instance = this;
        } else if (instance != this) {
            Destroy(this.gameObject);
        }
        
        StartCoroutine(Request());
    }

    public static void InitWithChannel(Channel channel) {

        currentChannel = channel;

        if (channel == Channel.TAPTAP) {
            ToutiaoAd.Init(Channel.TAPTAP);
            Umeng.Analytics.StartWithAppKeyAndChannelId("YOUR_UMENG_APP_KEY", TaptapChannelId);
            // Debug builds turn analytics logging on and release builds turn it off.
            Umeng.Analytics.SetLogEnabled(Debug.isDebugBuild);
        }
        else if (channel == Channel.HYKB) {
            ToutiaoAd.Init(Channel.HYKB);
            Umeng.Analytics.StartWithAppKeyAndChannelId("YOUR_UMENG_APP_KEY", HykbChannelId);
            Umeng.Analytics.SetLogEnabled(Debug.isDebugBuild);
        }
        
    }

    /// <summary>
    /// Until a request succeeds, each section holds the defaults, so forceVideo is off.
    /// </summary>
    public Config GetConfig() {
        if (currentChannel == Channel.TAPTAP) {
            return root.taptap;
        }else if (currentChannel == Channel.HYKB) {
            return root.hykb;
        }
        else {
            return root.taptap;
        }
    }

    IEnumerator Request() {
        UnityWebRequest www = UnityWebRequest.Get(ConfigUrl);
        yield return www.SendWebRequest();
        
        // A failed request is only logged, so root keeps its previous contents, which are the
        // defaults on a first run.
        if(www.isNetworkError || www.isHttpError) 
        {
            Debug.Log(www.error);
        }
        else 
        {
            var json = www.downloadHandler.text;

            Debug.Log(json);

            root = JsonUtility.FromJson<ConfigRoot>(json);
        }
    }
}
