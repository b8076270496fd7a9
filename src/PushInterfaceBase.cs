/*
 * Holds the push state flags and the base push interface. The base init and bind only mark
 * themselves done, and platform subclasses override them to call native code.
 */
using UnityEngine;

public class PushDataBase
{
    public PushDataBase()
    {
        IsStartUp = false;
        IsPushInited = false;
        IsPushBind = false;
        PushUserId = string.Empty;
        PostDataUrl = string.Empty;
    }

    public string PushUserId { get; set; }

    public bool IsStartUp { get; set; }

    public bool IsPushInited { get; set; }

    public bool IsPushBind { get; set; }

    public string PostDataUrl { get; set; }
}

public class PushInterfaceBase<T> : Singleton<T>
    where T : class, new()
{
    public PushInterfaceBase()
    {
    }

    /// <summary>
    /// Nothing in this class assigns it, yet InitPush and BindPush dereference it, so it has to be
    /// set first.
    /// </summary>
    public PushDataBase PushData { get; protected set; }

    public virtual bool InitPush()
    {
        PushData.IsPushInited = true;
        return true;
    }

    public virtual bool BindPush()
    {
        PushData.IsPushBind = true;
        return true;
    }
}
