// Stand-in for the Android ad plugin cn.jalmevel.unityplugin.ToutiaoAd (reached through
// AndroidJavaClass/AndroidJavaObject): a plain ad service whose banners load and whose rewarded
// videos load and play to their end, calling the proxies back by method name.
using UnityEngine;

namespace cn.jalmevel.unityplugin
{
    public class ToutiaoAd
    {
        private static readonly ToutiaoAd m_Instance = new ToutiaoAd();

        private string m_VideoSlotId;
        private AndroidJavaProxy m_VideoCallback;

        // For tests: the next loadRewardVideo fails (onVideoLoadError); clears itself.
        public static bool FailNextLoad { get; set; }

        // For tests: the next shown video closes unfinished (only onVideoClose); clears itself.
        public static bool CloseNextUnfinished { get; set; }

        public static ToutiaoAd getInstance()
        {
            return m_Instance;
        }

        public void config(string appId, string appName, bool debug, int n)
        {
            Debug.Log("ToutiaoAd.config(" + appId + ", " + appName + ", " + debug + ", " + n + ")");
        }

        public void loadBanner(string slotId, AndroidJavaProxy callback)
        {
            Debug.Log("ToutiaoAd.loadBanner(" + slotId + ")");
            callback.Invoke("onSuccess", new object[0]);
        }

        public void hideBanner()
        {
            Debug.Log("ToutiaoAd.hideBanner()");
        }

        public void loadRewardVideo(string slotId, AndroidJavaProxy callback)
        {
            Debug.Log("ToutiaoAd.loadRewardVideo(" + slotId + ")");
            if (FailNextLoad)
            {
                FailNextLoad = false;
                callback.Invoke("onVideoLoadError", new object[0]);
                return;
            }
            m_VideoSlotId = slotId;
            m_VideoCallback = callback;
            callback.Invoke("onVideoLoad", new object[0]);
        }

        public void showRewardVideo()
        {
            AndroidJavaProxy callback = m_VideoCallback;
            Debug.Log("ToutiaoAd.showRewardVideo(" + m_VideoSlotId + ")");
            m_VideoCallback = null;
            if (callback == null)
                return;
            if (CloseNextUnfinished)
            {
                CloseNextUnfinished = false;
                callback.Invoke("onVideoClose", new object[0]);
                return;
            }
            callback.Invoke("onVideoComplete", new object[0]);
            callback.Invoke("onVideoClose", new object[0]);
        }
    }
}
