/*
 * Bridges video-ad events from the Android side to C# actions: AndroidJavaProxy implements a Java
 * interface, and a finished load immediately shows the video. Load errors, closes and completions
 * run the actions given to the constructor. AnalogData just groups two vectors and an active flag.
 */
using System;
using UnityEngine;

/// <summary>
/// The Java side calls these handlers by method name, so each name has to match the interface
/// method it implements.
/// </summary>
public class AndroidVideoCallback: AndroidJavaProxy {
    
    private Action closeAction;
    private Action completeAction;
    private Action loadErrorAction;
    
    public AndroidVideoCallback(Action loadErrorAction, Action closeAction, Action completeAction): base("cn.jalmevel.unityplugin.VideoCallback") {
        this.closeAction = closeAction;
        this.completeAction = completeAction;
        this.loadErrorAction = loadErrorAction;
    }

    public void onVideoLoad () {
        Debug.Log("onVideoLoad");
        ToutiaoAd.ShowVideo();
    }

    public void onVideoLoadError () {
        Debug.Log("onVideoLoadError");
        loadErrorAction();
    }

    public void onVideoClose () {
        Debug.Log("onVideoClose");
        closeAction();
    }

    public void onVideoComplete () {
        Debug.Log("onVideoComplete");
        completeAction();
    }

    public void onVideoError () {
        Debug.Log("onVideoError");
        
    }

}

public struct AnalogData
{
    public Vector2 axes;
    public Vector2 deltaPosition;
    public bool isActive;

    public AnalogData(Vector2 axes, Vector2 deltaPosition, bool isActive)
    {
        this.axes = axes;
        this.deltaPosition = deltaPosition;
        this.isActive = isActive;
    }
}
