/*
 * Static helpers for Android: they call methods on a Java utility class through AndroidJavaObject,
 * open a store URL taken from the ini config, and format the local time for logs. Alert boxes are
 * shown natively, and the callback passed in is stored in the static ShowAlertCallback.
 */
using UnityEngine;
using System.Text;

public class Platform {
	private const string IOS_NAME = "iOS";
	private const string ANDROID_NAME = "Android";
	private const string WP8_NAME = "WP8";

    public static System.Text.Encoding CurrentEncoding { get; set; }

    public static string PLATFORM_NAME
    {
        get { return ANDROID_NAME; }
    }

    private const string UTILS_JAVA_CLASS = "com.alveto.papasg.Utils";

    public delegate void ShowAlertDelegate(int result);
    public static ShowAlertDelegate ShowAlertCallback = null;

    public static void GoToMarket()
    {  
        string uri;
		// The key is "URL0" + 1, which concatenates to "URL01", read under section "CAHFacebook".
		Singleton<UT_IniConfigSystem>.Instance().Get("CAHFacebook", "URL0" + 1, out uri);
        Application.OpenURL(uri);
    }

    public static string GetSystemTime()
    {
        return System.DateTime.Now.ToString();
    }

    static void _CallSdkApi(string apiName, params object[] args)
    {
        // A new Java object is created for each call and released when the using block ends.
        using (AndroidJavaObject sdk = new AndroidJavaObject(UTILS_JAVA_CLASS))
        {
            sdk.Call(apiName, args);
        }
    }

    static int _CallSdkApiReturnInt(string apiName, params object[] args)
    {
        int ret;
        using (AndroidJavaObject sdk = new AndroidJavaObject(UTILS_JAVA_CLASS))
        {
            ret = sdk.Call<int>(apiName, args);
        }
        return ret;
	}

	// 展示确定取消
    public static void ShowAlertBoxOkCancel(string title, string msg, string ok, string cancel, ShowAlertDelegate callback) {
        // Replaces any callback stored by an earlier alert.
        ShowAlertCallback = callback;
        _CallSdkApi("ShowAlertDialogOkCancel", title, msg, ok, cancel);
    }

	// 展示网络出错
	public static void ShowAlertBoxAndExit(ShowAlertDelegate callback)
	{
		// Shows an empty title and ok label, with "Exit" as the cancel label.
		ShowAlertBoxOkCancel(string.Empty, "Network failure!", string.Empty, "Exit", callback);
	}
}
