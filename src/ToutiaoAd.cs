/*
 * Wraps an Android ad plugin. Init fills map with the channel's app and slot ids, fetches the Java
 * singleton into ttAd and configures it; LoadBanner, HideBanner, LoadVideo and ShowVideo then
 * forward calls to it. Init has to run before any of them, since ttAd is set only there. A video
 * is shown by its callback's onVideoLoad rather than by the caller.
 */
using System.Collections.Generic;
using UnityEngine;

public class ToutiaoAd : MonoBehaviour
{
    public enum AdCode
    {
        APP, APP_NAME, // app info
        BANNER, // banner
        FORCE, REVIVE, TRY, WATCH, STRONGER, // video 
    }

    /// <summary>
    /// Rebuilt by Init and cleared first, so a second Init does not throw on duplicate keys.
    /// </summary>
    private static Dictionary<AdCode, string> map = new Dictionary<AdCode, string>();
    private static AndroidJavaObject ttAd;
    
    private class AndroidBannerCallback: AndroidJavaProxy {
        
        public AndroidBannerCallback(): base("cn.jalmevel.unityplugin.BannerCallback") {
        }

        public void onSuccess () {
            // The nested class sets the outer static flag that HideBanner checks.
            bannerLoaded = true;
            Debug.Log("ENTER callback onSuccess ");
        }
 
        public void onError (int code, string message) {
            bannerLoaded = false;
            Debug.Log("ENTER callback onError: " + code + " " + message);
        }
    }

    private static bool bannerLoaded = false;
    private static bool videoLoaded = false;

    public static void Init(ConfigCenter.Channel channel) {
        
        if (channel == ConfigCenter.Channel.TAPTAP) {
            map.Clear();
            map.Add(AdCode.APP, "YOUR_TAPTAP_APP_ID");
            map.Add(AdCode.APP_NAME, "王牌空战taptap");
            map.Add(AdCode.BANNER, "YOUR_TAPTAP_BANNER_SLOT_ID");
            map.Add(AdCode.FORCE, "YOUR_TAPTAP_FORCE_SLOT_ID");
            map.Add(AdCode.REVIVE, "YOUR_TAPTAP_REVIVE_SLOT_ID");
            map.Add(AdCode.TRY, "YOUR_TAPTAP_TRY_SLOT_ID");
            map.Add(AdCode.WATCH, "YOUR_TAPTAP_WATCH_SLOT_ID");
            map.Add(AdCode.STRONGER, "YOUR_TAPTAP_STRONGER_SLOT_ID");
            
        }
        else if (channel == ConfigCenter.Channel.HYKB) {
            map.Clear();
            map.Add(AdCode.APP, "YOUR_HYKB_APP_ID");
            map.Add(AdCode.APP_NAME, "王牌空战-好游快爆");
            map.Add(AdCode.BANNER, "YOUR_HYKB_BANNER_SLOT_ID");
            map.Add(AdCode.FORCE, "YOUR_HYKB_FORCE_SLOT_ID");
            map.Add(AdCode.REVIVE, "YOUR_HYKB_REVIVE_SLOT_ID");
            map.Add(AdCode.TRY, "YOUR_HYKB_TRY_SLOT_ID");
            map.Add(AdCode.WATCH, "YOUR_HYKB_WATCH_SLOT_ID");
            map.Add(AdCode.STRONGER, "YOUR_HYKB_STRONGER_SLOT_ID");
        }

        AndroidJavaClass cls_ToutiaoAd = new AndroidJavaClass("cn.jalmevel.unityplugin.ToutiaoAd");
        ttAd = cls_ToutiaoAd.CallStatic<AndroidJavaObject>("getInstance");
        // Passes the app id, the app name, the debug-build flag and 15 to the Java config method.
        ttAd.Call("config", map[AdCode.APP], map[AdCode.APP_NAME], Debug.isDebugBuild, 15);
    }

    public static void LoadBanner()
    {
        
        // No request is made while offline; otherwise the flag stays cleared until the new banner
        // reports success.
        if (Application.internetReachability != NetworkReachability.NotReachable) {
            bannerLoaded = false;
            ttAd.Call("loadBanner", map[AdCode.BANNER], new AndroidBannerCallback());
        }
        
    }
    
    public static void HideBanner()
    {
        // Hiding is skipped unless the last banner load succeeded.
        if(bannerLoaded)
            ttAd.Call("hideBanner");
    }

    public static void LoadVideo(AdCode adCode, AndroidVideoCallback callback)
    {


        ttAd.Call("loadRewardVideo", map[adCode], callback);
    }
    
    public static void ShowVideo() {
        ttAd.Call("showRewardVideo");
    }

}
