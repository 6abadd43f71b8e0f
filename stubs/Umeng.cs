// Stand-in for the Umeng analytics SDK: logs the calls instead of reporting anything.
using UnityEngine;

namespace Umeng
{
    public static class Analytics
    {
        public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
        {
            Debug.Log("Umeng.Analytics.StartWithAppKeyAndChannelId(" + appKey + ", " + channelId + ")");
        }

        public static void SetLogEnabled(bool value)
        {
            Debug.Log("Umeng.Analytics.SetLogEnabled(" + value + ")");
        }
    }
}
