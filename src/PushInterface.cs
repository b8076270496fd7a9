/*
 * Sets up push data with a post URL built from the SDK host and makes sure a persistent GameObject
 * with a PushCallback exists.
 */
using UnityEngine;


/// <summary>
/// The manager of Android push function.
/// </summary>
public class PushInterface : AndroidPushInterface<PushInterface>
{
	public PushInterface ()
	{
		PushData = new PushDataBase ();
		PushData.PostDataUrl = SdkDataBase.HostUrl + "push.php";
		
		_CreateCallbackObject ();
	}
	
	//create a push callback receiver
	protected void _CreateCallbackObject ()
	{
		// Reuses an object with this name, so repeated construction creates neither a second
		// receiver nor a second component.
		var objPayment = GameObject.Find ("PushCallbackObject");
		if (objPayment == null) {
			objPayment = new GameObject ("PushCallbackObject");
			GameObject.DontDestroyOnLoad (objPayment);
			
		}
		
		if (objPayment != null) {
			var paymentCallback = objPayment.GetComponent<PushCallback> ();
			if (paymentCallback == null) {
				objPayment.AddComponent<PushCallback> ();
			}
		}	
	}
}
