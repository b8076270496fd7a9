/*
 * Forwards push requests to the Android side by calling a method of that name on the current Unity
 * activity. Each request is skipped when the shared push data already records that step as done.
 */
using UnityEngine;

public class AndroidPushInterface<T> : PushInterfaceBase<T>
    where T : class, new()
{
    public AndroidPushInterface()
    {
    }

    /// <summary>
    /// True only means PushInit was sent. IsPushInited is set later by
    /// PushCallback.OnPushInitResult, and only when the returned code is zero. Until then, repeated
    /// calls send the request again.
    /// </summary>
    public override bool InitPush()
    {
        if (PushData.IsPushInited)
        {
            return false;
        }

        _CallPushApi("PushInit");
        return true;
    }

    public override bool BindPush()
    {
        if (PushData.IsPushBind)
        {
            return false;
        }

        _CallPushApi("PushBind");
        return true;
    }

    private void _CallPushApi(string apiname, params object[] args)
    {
        Debug.Log("Calling Android method: " + apiname);
        AndroidJavaObject ajo = _GetCurrentAndroidJavaObject();
        ajo.Call(apiname, args);
    }

    /// <summary>
    /// The activity is looked up anew on every call and is not cached.
    /// </summary>
    private AndroidJavaObject _GetCurrentAndroidJavaObject()
    {
        AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        return cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
    }
}
