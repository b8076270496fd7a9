// Stand-in for the platform SDK (the activity and Utils class behind AndroidJavaObject): sign-in as a set user, billing unpaid, Facebook invites of the friends a setting names, no other features.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class PlatformSdk
{
    /// <summary>The GameObject that the answers go to by name, as UnitySendMessage sends them.</summary>
    public const string CallbackObject = "SdkCallbackObject";

    /// <summary>Orders are answered unpaid unless a test sets this.</summary>
    public static bool ms_bPaid = false;

    static readonly Queue<KeyValuePair<string, string>> ms_kReplies = new Queue<KeyValuePair<string, string>>();
    static GameObject ms_kPump;

    /// <summary>The signed-in user: the setting GAME_SDK_USER, else "testuser".</summary>
    public static string User
    {
        get
        {
            string s = Environment.GetEnvironmentVariable("GAME_SDK_USER");
            return string.IsNullOrEmpty(s) ? "testuser" : s;
        }
    }

    public static void Install()
    {
        ms_kReplies.Clear();
        PlatformPush.Reset();
        AndroidJavaObject.PlatformHandler = Handle;
    }

    // Class, method and arguments of a call; its result (null: false, 0 or no object for a device without the feature).
    static object Handle(string strClass, string strMethod, object[] args)
    {
        switch (strMethod)
        {
            case "currentActivity":
                return new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity");
            case "SdkInit":
                Reply("OnSdkInitResult", 0, "msg", "");
                break;
            case "SdkLogin":
                Reply("OnSdkLoginResult", 0, "msg", "", "uid", User, "sid", "session-" + User, "klUname", User, "Ipv4", "127.0.0.1", "isNewUser", "0");
                break;
            case "SdkLogout":
                Reply("OnSdkLogout", 0, "msg", "");
                break;
            case "SdkOrderGoods":
                Reply("OnSdkOrderResult", ms_bPaid ? 0 : 1, "msg", ms_bPaid ? Convert.ToString(args[0]) : "unpaid");
                break;
            case "SdkFacebookGameInviteFriends":
                string strFriends = Environment.GetEnvironmentVariable("GAME_SDK_FRIENDS");
                Reply("onFacebookInvitedResult", string.IsNullOrEmpty(strFriends) ? 1 : 0, "msg", "", "facebookId", strFriends ?? "");
                break;
            default:
                return PlatformPush.Handle(strMethod, args);
        }
        return null;
    }

    // Queues {"code":n,"data":"{...}"} for the callback object; it is sent on the next frame, as the SDK answers later.
    static void Reply(string strMethod, int nCode, params string[] kData)
    {
        StringBuilder b = new StringBuilder("{");
        for (int i = 0; i < kData.Length; i += 2)
        {
            b.Append(i == 0 ? "" : ",").Append(Quote(kData[i])).Append(':').Append(Quote(kData[i + 1]));
        }
        ms_kReplies.Enqueue(new KeyValuePair<string, string>(strMethod, "{\"code\":" + nCode + ",\"data\":" + Quote(b.Append('}').ToString()) + "}"));
        if (ms_kPump == null)
        {
            ms_kPump = new GameObject("PlatformSdk");
            GameObject.DontDestroyOnLoad(ms_kPump);
            ms_kPump.AddComponent<PlatformSdkPump>();
        }
    }

    static string Quote(string s)
    {
        return "\"" + s.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
    }

    internal static void Deliver()
    {
        while (ms_kReplies.Count > 0)
        {
            KeyValuePair<string, string> kReply = ms_kReplies.Dequeue();
            GameObject kTarget = GameObject.Find(CallbackObject);
            if (kTarget == null)
            {
                Debug.LogWarning("PlatformSdk: no " + CallbackObject + " for " + kReply.Key);
                continue;
            }
            kTarget.SendMessage(kReply.Key, kReply.Value);
        }
    }
}

/// <summary>Sends the queued answers once a frame.</summary>
public class PlatformSdkPump : MonoBehaviour
{
    void Update()
    {
        PlatformSdk.Deliver();
    }
}
