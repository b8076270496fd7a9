/*
 * Receives the JSON results of push calls as Unity messages and updates the shared push data when
 * a call succeeds. Each payload is parsed into an integer code and a string data field, and a code
 * of zero means success.
 */
using UnityEngine;

public class PushCallback : MonoBehaviour
{
    public void OnPushInitResult(string json)
    {
        Debug.Log(string.Format("PushCallback - OnPushInitResult: {0}", json));
        int code;
        string data;
        _ParseJsonData(json, out code, out data);
        Debug.Log(string.Format("PushCallback - OnPushInitResult: code = {0}", code));
        if (0 == code)
        {
            Debug.Log("Init Push succeeded.");
            // Only success sets the flag that makes AndroidPushInterface.InitPush skip later
            // calls; a failure leaves it false so init is sent again.
            Singleton<PushInterface>.Instance().PushData.IsPushInited = true;
        }
        else
        {
            Debug.Log("Init Push failed!");
        }
    }

    public void OnBindResult(string json)
    {
        Debug.Log(string.Format("PushCallback - OnBindResult:{0}", json));
        int code;
        string data;
        _ParseJsonData(json, out code, out data);
        Debug.Log(string.Format("PushCallback - OnBindResult: code = {0}", code));
        if (0 == code)
        {
            Debug.Log("Push bind succeeded.");
            // The data field becomes the push user id. IsPushBind is not set here.
            Singleton<PushInterface>.Instance().PushData.PushUserId = data;
        }
        else
        {
            Debug.Log("Push bind failed!!");
        }
    }

    /// <summary>
    /// Reads both keys by explicit cast, so the payload must contain "code" as an integer and
    /// "data" as a string.
    /// </summary>
    private void _ParseJsonData(string json, out int code, out string data)
    {
        LitJson.JsonData jsonRoot = LitJson.JsonMapper.ToObject(json);
        code = (int)jsonRoot["code"];
        data = (string)jsonRoot["data"];
    }
}
