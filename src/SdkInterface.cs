using UnityEngine;
using System.Text;

/// <summary>
/// The manager of Android SDK function, will deal with sdk login, pay, logout
/// </summary>
public class SdkInterface : AndroidSdkInterfaceBase<SdkInterface>
{
	
	public SdkInterface ()
	{

		Data = new SoltanexClashSdkData (SdkSource.VALSANEX_GooglePlay, SdkSource.VALSANEX_GooglePlay);
		Data.UseHostSetting ();
		// The native SDK answers as UnitySendMessage does, to this object by name (as PushInterface's).
		GameObject objCallback = new GameObject ("SdkCallbackObject");
		GameObject.DontDestroyOnLoad (objCallback);
		objCallback.AddComponent<SdkCallback> ();
	}

	public override bool HasObb ()
	{
		return false;
	}

	public override bool HasDoSomething5 ()
	{
		return true;
	}

	/// <summary>
	/// Only opens an external page through Application.OpenURL.
	/// </summary>
	public override void DoSomething5 ()
	{
		Application.OpenURL ("https://www.facebook.com/exampleGamePage");
	}

	public override void CallSdkMethodLogout ()
	{
		Logout ();
	}

	public override void CallSdkMethodFacebookGameInvite()
	{
		Debug.Log ("********facebook friend Invite api***");
		
		_CallSdkApi ("SdkFacebookGameInviteFriends");		
	}

	public override int  CallSdkMethodReturnFacebookIdInt()
	{
		Debug.Log ("********facebook friend Id return int api***");
		
		return _CallSdkApiReturnInt ("SdkGetFacebookIdLength");		
	}

	/// <summary>
	/// The builder is passed to the native API inside an object array, and this method reads
	/// nothing back from it.
	/// </summary>
	public override void CallSdkMethodFacebookGameInviteResult(StringBuilder outHello)
	{
		Debug.Log ("******facebook Game Invite Result api***");
		
		_CallSdkApi ("SdkFacebookGameInviteResult", new object[]{ outHello });
	}

	/// <summary>
	/// A paid order (the SDK's order result) goes to the game server, which credits its goods.
	/// </summary>
	public override void PostOrder (string orderNumber)
	{
		sanguoprotocol.GameEvent kEvent = new sanguoprotocol.GameEvent ();
		kEvent.strparam.Add (orderNumber);
		Game.Instance ().GetNetMsgSender ().Send (kEvent, ProtocolType.MG_PG_REQ_PAYORDER);
	}

}
