/*
 * Runs the character-creation screen: it animates six character buttons in, plays a chosen
 * character's pose and idle loops, then checks the entered name and optional invite code before
 * sending a create request to the server. Start wires the button handlers and the create-result
 * message, hides everything, and starts the delayed fly-in. A click on a character leads through
 * OnSelectOneChar to PlayPose, which reveals the name controls and hands off to a looping
 * PlayIdle. OnBtnReturn stops those loops by name and reverses the sequence. The character index
 * stored in m_nCharSelected is shared by name generation, the description textures and the create
 * request.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using UnityEngine;

public class UICharacterSelect : MonoBehaviour
{
	/// <summary>
	/// Parallel to m_kChar: button i selects model i, and that index becomes the avatar sent to the
	/// server and picks PlayerDesc0 to PlayerDesc5.
	/// </summary>
	public GameObject[] m_kBtnChar = new GameObject[6];

	public GameObject[] m_kChar = new GameObject[6];

	public GameObject m_kBtnCharSelectOK;

	/// <summary>
	/// Stays 0 until a button is clicked, so Start's random name is generated for character 0.
	/// </summary>
	private int m_nCharSelected;

	public GameObject m_kBtnReturn;

	public GameObject m_kBtnRandomName;

	public GameObject m_kTexChooseChar;

	public GameObject m_kBtnNameInputOK;

	public UIInput m_kCharName;

	public UIInput m_kInvite;

	public GameObject m_kCharBGGray;

	public GameObject m_kCharBGIcon;

	public GameObject m_kCharGBWords;

	public UITexture m_kTexCharHead;

	public UITexture m_kTexWord;

	public GameObject m_kOBJInvite;

	public GameObject m_kTexBg;

	public int nameLength = 8;

	public AudioClip m_kGBAudio;

	public AudioClip m_kBtnFlyAudio;

	public AudioClip m_kCharLanding;

	public AudioClip m_kCharBtnClickAudio;

	/// <summary>
	/// Plays the click, fly and landing clips; each Play replaces the clip the previous one was
	/// playing.
	/// </summary>
	private AudioSource m_kEnvSource;

	private void Start()
	{
		foreach (GameObject gameObject in this.m_kBtnChar)
		{
			UIEventListener.Get(gameObject).onClick += new UIEventListener.VoidDelegate(this.OnCharBtnClick);
		}
		UIEventListener.Get(this.m_kBtnNameInputOK).onClick += new UIEventListener.VoidDelegate(this.OnCreateCharOk);
		UIEventListener.Get(this.m_kBtnReturn).onClick += new UIEventListener.VoidDelegate(this.OnBtnReturn);
		UIEventListener.Get(this.m_kBtnRandomName).onClick += new UIEventListener.VoidDelegate(this.OnBtnRandomName);
		MessageDispatcher.Instance().RegeditMsgFunc((int)ProtocolType.SC_CREATE_CHAR_RESULT, this.OnRecCreateChar);
		this.setAllCharActive(false);
		this.setCharBtnActive(false);
		base.StartCoroutine(this.BtnFlyIn());
		this.setFunctionBtnsActive(false);
		// Three sources are added, but only the third is kept in a field; the other two are never
		// referenced here.
		base.gameObject.AddComponent<AudioSource>();
		base.gameObject.AddComponent<AudioSource>();
		this.m_kEnvSource = base.gameObject.AddComponent<AudioSource>();
		AudioPlayer.Instance().Play(AUDIO_TYPE.AT_SCENE_BGM, "cityBG/CreateChar", true, 1f, null);
		switch (Singleton<SdkInterface>.Instance().Data.Language)
		{
		case RegionLanguage.Japanese:
		case RegionLanguage.Korean:
			break;
		default:
			// Japanese and Korean skip the prefilled random name, which matches the random-name
			// button being hidden for them in setFunctionBtnsActive.
			this.m_kCharName.text = SYSNameSystem.Instance().GetRandomName(this.m_nCharSelected);
			break;
		}
		this.SetInvitObj(false);
		if (Singleton<SdkInterface>.Instance().Data.Language == RegionLanguage.CAH_America)
		{
			this._AdjustBackgroundImage(this.m_kTexBg);
			this.m_kCharName.maxChars = 10;
		}
	}

	/// <summary>
	/// Scales the background against a 960x640 reference. For a 1136x640 screen the width ratio is
	/// 1.18 and the height ratio 1.0, so the else branch runs: num3 = 1136, num4 = 1136*640/960 =
	/// 757 after integer division. Screens proportionally taller than 3:2 use the camera's
	/// orthographic size instead.
	/// </summary>
	private void _AdjustBackgroundImage(GameObject bg)
	{
		float num = (float)Screen.width / 960f;
		float num2 = (float)Screen.height / 640f;
		if (num < num2)
		{
			GameObject gameObject = GameObject.Find("UI_CAMERA_Prefab");
			UISingleCamera uisingleCamera = gameObject.GetComponent("UISingleCamera") as UISingleCamera;
			bg.transform.localScale = new Vector3(960f * uisingleCamera.m_kCam.orthographicSize, 640f * uisingleCamera.m_kCam.orthographicSize, 1f);
		}
		else
		{
			int num3 = Screen.width * 640 / Screen.height;
			int num4 = num3 * 640 / 960;
			bg.transform.localScale = new Vector3((float)num3, (float)num4, 1f);
		}
	}

	private void SetInvitObj(bool bFlag)
	{
		// The invite box appears only when SYSInfoSystem reports id 1002 as opened, whatever bFlag
		// is.
		this.m_kOBJInvite.SetActive((!SYSInfoSystem.Instance().IsOpened(1002)) ? false : bFlag);
	}

	/// <summary>
	/// The waits let the button fly-out finish before the detail panels slide in, and let the
	/// panels land before the model appears.
	/// </summary>
	private IEnumerator OnSelectOneChar(int nChar)
	{
		this.m_kEnvSource.clip = this.m_kCharBtnClickAudio;
		this.m_kEnvSource.Play();
		this.charBtnFlyOut();
		yield return new WaitForSeconds(0.4f);
		this.setDetailSprite(nChar);
		this.selectedCharDetailFly(true);
		yield return new WaitForSeconds(0.5f);
		this.setCharActive(this.m_nCharSelected, true);
		// Started by name so that OnBtnReturn can stop it with StopCoroutine("PlayPose").
		base.StartCoroutine("PlayPose", this.m_nCharSelected);
		yield break;
	}

	private IEnumerator OnReSelectChar(int nChar)
	{
		// Waits for the "fly" clip's length plus 0.2 s before hiding the model, so the exit
		// animation finishes before the buttons return.
		float fLength = this.m_kChar[nChar].animation.GetClip("fly").length;
		this.m_kChar[nChar].animation.CrossFade("fly");
		Debug.Log("play 'pose', and wait for " + fLength.ToString() + "seconds");
		this.selectedCharDetailFly(false);
		yield return new WaitForSeconds(fLength);
		yield return new WaitForSeconds(0.2f);
		this.setCharActive(this.m_nCharSelected, false);
		this.playFunctionBtnsFly(false);
		this.charBtnFlyIn();
		yield break;
	}

	private IEnumerator PlayIdle(int nChar)
	{
		string strAnim = "idle0";
		float fLength = this.m_kChar[nChar].animation.GetClip(strAnim).length;
		this.m_kChar[nChar].animation.CrossFade(strAnim);
		Debug.Log("play idle");
		yield return new WaitForSeconds(fLength);
		// Restarts itself by name after each clip, giving an endless idle loop that only
		// StopCoroutine("PlayIdle") ends.
		base.StartCoroutine("PlayIdle", nChar);
		yield break;
	}

	private IEnumerator PlayPose(int nChar)
	{
		float fLength;
		// CAH_America uses a fixed 3 s instead of the clip length and also skips the landing sound
		// below.
		if (Singleton<SdkInterface>.Instance().Data.Language == RegionLanguage.CAH_America)
		{
			fLength = 3f;
		}
		else
		{
			fLength = this.m_kChar[nChar].animation.GetClip("pose").length;
		}
		this.m_kChar[nChar].animation.Play("pose");
		Debug.Log("play 'pose', and wait for " + fLength.ToString() + "seconds");
		yield return new WaitForSeconds(0.4f);
		if (Singleton<SdkInterface>.Instance().Data.Language != RegionLanguage.CAH_America)
		{
			this.m_kEnvSource.clip = this.m_kCharLanding;
			this.m_kEnvSource.Play();
		}
		string strChar = "charCreateScene/char" + nChar;
		AudioPlayer.Instance().Play(AUDIO_TYPE.AT_NPC, strChar, false, 1f, null);
		// Subtracts the 0.4 s already waited so the total matches fLength; Mathf.Max keeps the
		// wait at zero or more for clips shorter than 0.4 s.
		yield return new WaitForSeconds(Mathf.Max(fLength - 0.4f, 0f));
		// The name controls fly in only after the pose, then the idle loop takes over.
		this.playFunctionBtnsFly(true);
		base.StartCoroutine("PlayIdle", nChar);
		yield break;
	}

	private IEnumerator BtnFlyIn()
	{
		yield return new WaitForSeconds(1f);
		this.charBtnFlyIn();
		this.m_kTexChooseChar.SetActive(true);
		yield break;
	}

	private void charBtnFlyIn()
	{
		this.setCharBtnActive(true);
		foreach (GameObject go in this.m_kBtnChar)
		{
			// Every button replays its animation forwards at speed 1; OnCharBtnClick rejects
			// clicks until these animations stop.
			ResourceMgr.ReplayAnimatioinForwards(go, 1f);
		}
		this.m_kEnvSource.clip = this.m_kBtnFlyAudio;
		this.m_kEnvSource.Play();
	}

	private void charBtnFlyOut()
	{
		foreach (GameObject go in this.m_kBtnChar)
		{
			ResourceMgr.ReplayAnimatioinBackwards(go, 1f);
		}
		this.m_kEnvSource.clip = this.m_kBtnFlyAudio;
		this.m_kEnvSource.Play();
	}

	private void setCharBtnActive(bool bActive)
	{
		foreach (GameObject gameObject in this.m_kBtnChar)
		{
			gameObject.SetActive(bActive);
		}
	}

	private void setAllCharActive(bool bActive)
	{
		foreach (GameObject gameObject in this.m_kChar)
		{
			gameObject.SetActive(bActive);
		}
	}

	private void setCharActive(int nIndex, bool bActive)
	{
		this.m_kChar[nIndex].SetActive(bActive);
	}

	private void playFunctionBtnsFly(bool bIn)
	{
		if (bIn)
		{
			this.setFunctionBtnsActive(true);
			this.SetInvitObj(true);
			ResourceMgr.ReplayAnimatioinForwards(this.m_kBtnReturn, 2f);
			ResourceMgr.ReplayAnimatioinForwards(this.m_kBtnCharSelectOK, 2f);
			// Entering controls play at speed 2, while leaving ones in the else branch play at
			// speed 1.
			ResourceMgr.ReplayAnimatioinForwards(this.m_kCharName.gameObject, 2f);
			ResourceMgr.ReplayAnimatioinForwards(this.m_kBtnRandomName, 2f);
		}
		else
		{
			this.SetInvitObj(false);
			ResourceMgr.ReplayAnimatioinBackwards(this.m_kBtnReturn, 1f);
			ResourceMgr.ReplayAnimatioinBackwards(this.m_kBtnCharSelectOK, 1f);
			ResourceMgr.ReplayAnimatioinBackwards(this.m_kCharName.gameObject, 1f);
			ResourceMgr.ReplayAnimatioinBackwards(this.m_kBtnRandomName, 1f);
		}
	}

	private void setFunctionBtnsActive(bool bActive)
	{
		this.m_kBtnReturn.SetActive(bActive);
		this.m_kBtnCharSelectOK.SetActive(bActive);
		this.m_kCharName.gameObject.SetActive(bActive);
		// The random-name button stays hidden for Japanese and Korean even when bActive is true.
		switch (Singleton<SdkInterface>.Instance().Data.Language)
		{
		case RegionLanguage.Japanese:
		case RegionLanguage.Korean:
			this.m_kBtnRandomName.SetActive(false);
			break;
		default:
			this.m_kBtnRandomName.SetActive(bActive);
			break;
		}
	}

	private void selectedCharDetailFly(bool bInOrOut)
	{
		if (bInOrOut)
		{
			ResourceMgr.ReplayAnimatioinForwards(this.m_kCharBGGray, 1f);
			ResourceMgr.ReplayAnimatioinForwards(this.m_kCharBGIcon.gameObject, 1f);
			ResourceMgr.ReplayAnimatioinForwards(this.m_kCharGBWords.gameObject, 1f);
		}
		else
		{
			// Retraction speeds (3 and 4) differ from the entry speed of 1.
			ResourceMgr.ReplayAnimatioinBackwards(this.m_kCharBGGray, 3f);
			ResourceMgr.ReplayAnimatioinBackwards(this.m_kCharBGIcon.gameObject, 4f);
			ResourceMgr.ReplayAnimatioinBackwards(this.m_kCharGBWords.gameObject, 4f);
		}
	}

	private void setDetailSprite(int nSelectedChar)
	{
		this.SetHeadTex(nSelectedChar);
	}

	private void SetHeadTex(int nCharType)
	{
		// The head texture name comes from SYSInfoSystem; the description path is built only for
		// types 0 to 5, and any other value leaves it empty.
		string charBigHeadTexName = SYSInfoSystem.Instance().GetCharBigHeadTexName(nCharType);
		string path = string.Empty;
		switch (nCharType)
		{
		case 0:
			path = "UI/CreateChar/PlayerDesc0";
			break;
		case 1:
			path = "UI/CreateChar/PlayerDesc1";
			break;
		case 2:
			path = "UI/CreateChar/PlayerDesc2";
			break;
		case 3:
			path = "UI/CreateChar/PlayerDesc3";
			break;
		case 4:
			path = "UI/CreateChar/PlayerDesc4";
			break;
		case 5:
			path = "UI/CreateChar/PlayerDesc5";
			break;
		}
		RenderUtility.LoadUITexture(this.m_kTexCharHead, charBigHeadTexName, RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED, null);
		RenderUtility.LoadUITexture(this.m_kTexWord, path, RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED, null);
		// Only the head texture is resized to its pixel size; the description texture keeps its
		// layout size.
		this.m_kTexCharHead.MakePixelPerfect();
	}

	private void OnDestroy()
	{
		// Pairs with the registration in Start so the dispatcher stops calling into a destroyed
		// component.
		MessageDispatcher.Instance().UnRegeditMsgFunc((int)ProtocolType.SC_CREATE_CHAR_RESULT, this.OnRecCreateChar);
		AudioPlayer.Instance().Release("cityBG/CreateChar");
	}

	private void Update()
	{
	}

	private void OnCharBtnClick(GameObject kGo)
	{
		// Ignores the click if any button lacks an Animation or is still animating, so a choice
		// can't start during fly-in or fly-out.
		foreach (GameObject gameObject in this.m_kBtnChar)
		{
			Animation component = gameObject.GetComponent<Animation>();
			if (component == null || component.isPlaying)
			{
				return;
			}
		}
		int num = 0;
		// Finds the clicked button's index by reference comparison.
		foreach (GameObject gameObject2 in this.m_kBtnChar)
		{
			if (kGo == gameObject2)
			{
				break;
			}
			num++;
		}
		this.m_nCharSelected = num;
		base.StartCoroutine(this.OnSelectOneChar(this.m_nCharSelected));
		this.m_kTexChooseChar.SetActive(false);
		// Replaces any typed name with a random one for the new character, including for Japanese
		// and Korean.
		this.m_kCharName.text = SYSNameSystem.Instance().GetRandomName(this.m_nCharSelected);
	}

	private void OnCreateCharOk(GameObject kGo)
	{
		sanguoprotocol.CSCreateChar csCreateChar = new sanguoprotocol.CSCreateChar();
		csCreateChar.prototype = 29u;
		csCreateChar.avatar = (uint)this.m_nCharSelected;
		csCreateChar.name = this.m_kCharName.text.Trim();
		// Matches any run of whitespace, double quote, single quote, ?, |, * or /. Trim has
		// already removed the outer whitespace, so a space inside the name is rejected.
		Regex regex = new Regex("[\\s\\\"\\'?|*/]+");
		Match match = regex.Match(csCreateChar.name);
		if (Singleton<SdkInterface>.Instance().Data.Language == RegionLanguage.CAH_America)
		{
			this.nameLength = 10;
		}
		// Checks run in order and only the first failure is reported: bad characters, fewer than 2
		// chars, more than nameLength (8, or 10 for CAH_America), then sensitive words. Length
		// counts UTF-16 code units.
		if (match.Success)
		{
			SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.InvalidName);
		}
		else if (csCreateChar.name.Length < 2)
		{
			SYSInfoSystem.Instance().AddUIMessageNotice(UTF8String.m_kCharacterNameError[0]);
		}
		else if (csCreateChar.name.Length > this.nameLength)
		{
			SYSInfoSystem.Instance().AddUIMessageNotice(UTF8String.m_kCharacterNameError[1]);
		}
		else if (Singleton<SYSSensitiveWord>.Instance().CheckSensitiveWord(csCreateChar.name))
		{
			SYSInfoSystem.Instance().AddUIMessageNotice(UTF8String.m_kCharacterNameError[2]);
		}
		else if (this.m_kInvite.text == string.Empty)
		{
			Game.Instance().GetNetMsgSender().Send(csCreateChar, ProtocolType.CS_CREATE_CHAR);
		}
		else
		{
			int num = 0;
			try
			{
				// The invite is digits followed by one check letter. A one-character code yields
				// an empty string here, which Convert rejects, and that shows the invite error.
				num = Convert.ToInt32(this.m_kInvite.text.Substring(0, this.m_kInvite.text.Length - 1));
			}
			catch (Exception)
			{
				SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.UI_Invite_ID_ERROOR);
				return;
			}
			// A numeric part of zero or less ends the handler with no request and no notice.
			if (num > 0)
			{
				uint playerID = PlayerData.Instance().GetPlayerID();
				uint num2 = (uint)(PlayerData.Instance().GetCharAvatarID() * 100000000);
				// Rejects the player's own code, formed as player id plus avatar id times
				// 100000000.
				if ((long)((ulong)(playerID + num2)) == (long)num)
				{
					SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.UI_Invite_ID_ERROOR);
					return;
				}
				int num3 = num;
				int num4 = 0;
				// The check letter is the digit sum mod 26 counted from A. For "123G", the digits
				// 1+2+3 give 6, 'A'+6 = 'G', so "123G" and "123g" pass.
				while (num3 > 0)
				{
					num4 += num3 % 10;
					num3 /= 10;
				}
				char c = 'A';
				char c2 = 'a';
				c += (char)(num4 % 26);
				c2 += (char)(num4 % 26);
				char c3 = this.m_kInvite.text[this.m_kInvite.text.Length - 1];
				if (c == c3 || c2 == c3)
				{
					Game.Instance().GetNetMsgSender().Send(csCreateChar, ProtocolType.CS_CREATE_CHAR);
					Singleton<SYSEventSystem>.Instance().SendGameEvent(GameEventType.GMET_INVITECODE_VALID, num);
				}
				else
				{
					SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.UI_Invite_ID_ERROOR);
				}
			}
		}
	}

	private void OnRecCreateChar(int iMsgType, System.IO.MemoryStream kStream)
	{
		// Decodes the SC_CREATE_CHAR_RESULT payload and hands only its result code on.
		sanguoprotocol.SCCreateCharResult kResult = NetReciever.m_kSerializer.Deserialize(kStream, null, typeof(sanguoprotocol.SCCreateCharResult)) as sanguoprotocol.SCCreateCharResult;
		this.OnMSGCreateCharReturned(kResult.result);
	}

	private void OnMSGCreateCharReturned(int nResult)
	{
		// Result 0 takes no action here; 1 only logs; any other code is ignored.
		if (nResult == 0)
		{
		}
		else if (nResult == 1)
		{
			Debug.LogError("the name your registering is existed!");
		}
	}

	private void OnBtnRandomName(GameObject kGo)
	{
		this.m_kCharName.text = SYSNameSystem.Instance().GetRandomName(this.m_nCharSelected);
	}

	private void OnBtnReturn(GameObject kGo)
	{
		Debug.Log("stop");
		// Stops both looping coroutines by the names they were started with before running the
		// reverse sequence.
		base.StopCoroutine("PlayIdle");
		base.StopCoroutine("PlayPose");
		base.StartCoroutine(this.OnReSelectChar(this.m_nCharSelected));
	}

	/// <summary>
	/// The first three values follow indices 0 to 2 of UTF8String.m_kCharacterNameError as used in
	/// OnCreateCharOk: too short, too long, sensitive word.
	/// </summary>
	private enum NameError
	{
		NE_Short,
		NE_Long,
		NE_SensitiveWord,
		NE_Count
	}
}
