// Stand-in for the platform's push service: init, then bind answering the device's push user id, to PushCallbackObject as UnitySendMessage does.
using System.Collections.Generic;
using UnityEngine;

public static class PlatformPush
{
    public const string CallbackObject = "PushCallbackObject";

    static bool ms_bInited = false;
    static readonly Queue<KeyValuePair<string, string>> ms_kReplies = new Queue<KeyValuePair<string, string>>();

    /// <summary>The push user id that bind answers: "push-" and the signed-in user.</summary>
    public static string UserId
    {
        get { return "push-" + PlatformSdk.User; }
    }

    public static object Handle(string strMethod, object[] args)
    {
        switch (strMethod)
        {
            case "PushInit":
                ms_bInited = true;
                Reply("OnPushInitResult", 0, "");
                break;
            case "PushBind":
                Reply("OnBindResult", ms_bInited ? 0 : 1, ms_bInited ? UserId : "not inited");
                break;
        }
        return null;
    }

    // {"code":n,"data":"..."}, sent on the next frame.
    static void Reply(string strMethod, int nCode, string strData)
    {
        ms_kReplies.Enqueue(new KeyValuePair<string, string>(strMethod, "{\"code\":" + nCode + ",\"data\":\"" + strData.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"}"));
        if (GameObject.Find("PlatformPush") == null)
        {
            GameObject kPump = new GameObject("PlatformPush");
            GameObject.DontDestroyOnLoad(kPump);
            kPump.AddComponent<PlatformPushPump>();
        }
    }

    internal static void Deliver()
    {
        while (ms_kReplies.Count > 0)
        {
            KeyValuePair<string, string> kReply = ms_kReplies.Dequeue();
            GameObject kTarget = GameObject.Find(CallbackObject);
            if (kTarget == null)
            {
                Debug.LogWarning("PlatformPush: no " + CallbackObject + " for " + kReply.Key);
                continue;
            }
            kTarget.SendMessage(kReply.Key, kReply.Value);
        }
    }

    internal static void Reset()
    {
        ms_bInited = false;
        ms_kReplies.Clear();
    }
}

/// <summary>Sends the queued push answers once a frame.</summary>
public class PlatformPushPump : MonoBehaviour
{
    void Update()
    {
        PlatformPush.Deliver();
    }
}
