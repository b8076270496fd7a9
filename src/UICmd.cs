/*
 * Sends a typed command line to the server as a GM command request when confirm is clicked.
 */
using System;
using UnityEngine;
using sanguoprotocol;

public class UICmd : MonoBehaviour
{
	public GameObject m_kConfirm;

	private void Start()
	{
		UIEventListener.Get(m_kConfirm).onClick += OnConfirm;
	}

	private void OnConfirm(GameObject kGo)
	{
		// The input is hidden before it is checked, so an empty entry shows a notice and also
		// closes the input.
		string text = base.gameObject.GetComponent<UIInput>().text;
		base.gameObject.SetActive(false);
		if (text == string.Empty)
		{
			SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.Chat_EmptyInput);
			return;
		}
		// Text containing qq gets the player id inserted after its first space; with id 123, "qq
		// 5" becomes "qq 123 5". Text without a space is sent unchanged.
		if (text.Contains("qq"))
		{
			string value = " ";
			int num = -1;
			num = text.IndexOf(value);
			if (num >= 0 && num < text.Length)
			{
				string value2 = PlayerData.Instance().GetPlayerID() + " ";
				text = text.Insert(num + 1, value2);
			}
		}
		SendCmdToServer(text);
		base.gameObject.GetComponent<UIInput>().text = string.Empty;
	}

	public void SendCmdToServer(string strparam)
	{
		// The text goes as the only string parameter, along with one int parameter of 0, zero
		// server and client fields, and an empty signature.
		GMClientUpdateRequest gMClientUpdateRequest = new GMClientUpdateRequest();
		gMClientUpdateRequest.strparam = new System.Collections.Generic.List<string>();
		gMClientUpdateRequest.intparam = new System.Collections.Generic.List<int>();
		gMClientUpdateRequest.destServer = 0;
		gMClientUpdateRequest.srcClient = 0;
		gMClientUpdateRequest.signature = string.Empty;
		gMClientUpdateRequest.intparam.Add(0);
		gMClientUpdateRequest.strparam.Add(strparam);
		Game.Instance().GetNetMsgSender().Send(gMClientUpdateRequest, ProtocolType.GM_CS_REQ_CMD);
	}
}
