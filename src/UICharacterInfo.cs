/*
 * Shows the player's profile panel with name, card count and collection percentage, fight
 * strength, arena rank, three soldier levels, a challenge-disable switch and a friend ID, plus a
 * rename dialog. Init builds each line of text into BaseCharInfo and pairs it with its label in
 * InfoLabels. Start and Update copy that text onto the labels; Update does so only when the user
 * data dirty flag changes. Renaming runs from OnBtnChangeName through the checks in OnClickBtn and
 * a confirm dialog to OnChangeNameOk, which checks money and sends a game event. Closing plays the
 * panel animation backwards and closes the UI 0.3 seconds later.
 */
using UnityEngine;
using sanguoprotocol;
using System.Text.RegularExpressions;

public class UICharacterInfo : MonoBehaviour
{
      /// <summary>
      /// Each value is a slot index shared by BaseCharInfo and InfoLabels, and info_Count sets the
      /// length of both arrays, so a new entry must go before info_Count.
      /// </summary>
      enum info
      {
            info_playername,
            info_cardcount,
            info_cardcollect,
            info_fightStrength,
            info_athlete,
            info_gong,
            info_qiang,
            info_qi,
            info_challengeDisable,
            info_FriendID,
            info_Count
      }

      public UILabel m_kCardCount;
      public UILabel m_kCollectPercent;
      public UILabel m_kFightLevel;
      public UILabel m_kFightStrength;
      public UILabel m_kAthleteLevel;
      public UILabel m_kPlayerName;
      public UILabel m_kDebugInfo;
      public UILabel m_kQiang;
      public UILabel m_kGong;
      public UILabel m_kQi;
      public UILabel m_kChallengeDisableLabel;
      public UILabel m_kLabFrinedID;
      public GameObject m_kChallengeDisableToggle;
      public UILabel m_kChallengeDisableToggleLabel;
      public UISprite m_kChallengeDisableToggleSprite;
      public GameObject m_kBtnClose;
      public GameObject m_kBtnChangeName;
      public GameObject m_kBtnRandomName;
      public GameObject m_kChangeNewName;
      public GameObject m_kBtnShut;
      public GameObject m_kConfirm;
      public UIInput m_kCharName;
      public GameObject m_kAnimationPanel;
      private int m_nCharSelected;
      /// <summary>
      /// Holds the text for each info slot; the label at the same index in InfoLabels shows it, and
      /// a slot whose label is still null is skipped when copying.
      /// </summary>
      private string[] BaseCharInfo = new string[(int)info.info_Count];
      private UILabel[] InfoLabels = new UILabel[(int)info.info_Count];
      /// <summary>
      /// Last seen DTI_User dirty flag; Update rebuilds the text whenever the current flag differs
      /// from it.
      /// </summary>
      private int m_iDirtyFlag;
      /// <summary>
      /// Upper bound on trimmed name length checked in OnClickBtn, which raises it to 10 for
      /// CAH_America.
      /// </summary>
      public int nameLength = 8;
      /// <summary>
      /// Values are used as indexes into UTF8String.m_kCharacterNameError, so their order must
      /// match that array.
      /// </summary>
      enum NameError
      {
            NE_Short,
            NE_Long,
            NE_SensitiveWord,
            NE_Count
      }
      /// <summary>
      /// Sprite names for the challenge switch; UpdateToggleStatus picks one of them.
      /// </summary>
      const string Toggle_ON = "SwitchButton01_Atlas";
      const string Toggle_OFF = "SwitchButton02_Atlas";
      // Use this for initialization
      void Start()
      {
            // Init fills both arrays before the loop below copies the text into the labels. The
            // slots that an early return in Init left unset are skipped.
            Init();
            for (int i = 0; i < (int)info.info_Count; i++)
            {
                  if (InfoLabels[i] != null)
                        InfoLabels[i].text = BaseCharInfo[i];
            }
            UIEventListener.Get(m_kBtnClose.gameObject).onClick += OnBtnClose;
            UIEventListener.Get(m_kBtnChangeName).onClick += OnBtnChangeName;
            // The random-name click handler is attached only in the default branch, so Japanese
            // and Korean clients never get it.
            switch (Singleton<SdkInterface>.Instance().Data.Language)
            {
                  case RegionLanguage.Japanese:
                  case RegionLanguage.Korean:
                        m_kBtnRandomName.SetActive(false);
                        break;
                  default:
                        m_kBtnRandomName.SetActive(true);
                        UIEventListener.Get(m_kBtnRandomName).onClick += OnBtnRandomName;
                        break;
            }
            UIEventListener.Get(m_kConfirm).onClick += OnClickBtn;
            UIEventListener.Get(m_kBtnShut).onClick += OnBtnShut;
            UIEventListener.Get(m_kChallengeDisableToggle).onClick += OnChanllengeToggle;
            m_kChangeNewName.gameObject.SetActive(false);
            // Stores the current flag so the first Update does not rebuild what Init has just
            // built.
            m_iDirtyFlag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_User);
            // Version strings are shown only when BeConnectLan is set; otherwise the debug label
            // is hidden.
            if (SYSServerSystem.Instance().BeConnectLan)
            {
                  m_kDebugInfo.text = "DebugInfo: CRID-" + SYSInfoSystem.Instance().m_strClinetVersion + " SRID-" + SYSInfoSystem.Instance().m_strServerCsvVersion + " SID-" + SYSInfoSystem.Instance().m_strServerVersion;
                  m_kDebugInfo.gameObject.SetActive(true);

            }
            else
            {
                  m_kDebugInfo.gameObject.SetActive(false);
            }

            // Matches the limit of 10 that OnClickBtn applies for this region, so the input cannot
            // accept more than the check allows.
            if (Singleton<SdkInterface>.Instance().Data.Language == RegionLanguage.CAH_America)
            { m_kCharName.maxChars = 10; }
      }

      // Update is called once per frame
      void Update()
      {
            int iRefreshFlag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_User);
            if (m_iDirtyFlag != iRefreshFlag)
            {
                  Init();
                  for (int i = 0; i < (int)info.info_Count; i++)
                        if (InfoLabels[i] != null)
                              InfoLabels[i].text = BaseCharInfo[i];
                  m_iDirtyFlag = iRefreshFlag;
            }
      }

      /// <summary>
      /// Fills the slots in enum order; the change-name button is visible only when IsOpened
      /// returns true for the given id.
      /// </summary>
      void Init()
      {
            m_kBtnChangeName.SetActive(SYSInfoSystem.Instance().IsOpened(1004));
            switch (Singleton<SdkInterface>.Instance().Data.Language)
            {
                  case RegionLanguage.Japanese:
                  case RegionLanguage.Korean:
                  case RegionLanguage.Thailand:
                        m_kBtnRandomName.SetActive(false);
                        break;
                  default:
                        m_kBtnRandomName.SetActive(true);
                        break;
            }
            // The bracketed hex tag colors the caption and "[-]" ends the color, so the player
            // name itself keeps the label's default color.
            BaseCharInfo[(int)info.info_playername] = "[fedc6f]" + ConstString.UI_CupTeam_Name + " : [-]" + PlayerData.Instance().GetPlayerName();
            InfoLabels[(int)info.info_playername] = m_kPlayerName;
            BaseCharInfo[(int)info.info_cardcount] = ConstString.CharInfContent14 + Singleton<SYSCardSystem>.Instance().CollectCount() + ConstString.Piece;
            InfoLabels[(int)info.info_cardcount] = m_kCardCount;
            // The collection fraction is scaled to a percentage with two decimals; for example
            // 0.4567 becomes "45.67%".
            BaseCharInfo[(int)info.info_cardcollect] = ConstString.CharInfContent16 + (Singleton<SYSCardSystem>.Instance().GetCardCollectPercent() * 100.0f).ToString("f2") + "%";
            InfoLabels[(int)info.info_cardcollect] = m_kCollectPercent;
            BaseCharInfo[(int)info.info_fightStrength] = ConstString.CharInfContent15 + PlayerData.Instance().GetReservedInt32Value(0).ToString();
            InfoLabels[(int)info.info_fightStrength] = m_kFightStrength;
            int iZhanliLevel = SYSInfoSystem.Instance().GetZhanliLevel();
            string ZhanliLevelStr = SYSInfoSystem.Instance().GetZhanliLevelTitle(iZhanliLevel);
            ArenaAesst kar = PlayerData.Instance().GetDataObject<ArenaAesst>(DataTypeIndex.DTI_ArenaAesst);
            // An early return here leaves the athlete, soldier, challenge and friend ID slots and
            // the switch untouched: on the first call their labels stay null and are skipped, and
            // on later calls they keep their previous text.
            if (kar == null)
                  return;
            CSVArenaLevel.Item it = CSVArenaLevel.Instance().GetItem(kar.iArenaLevel);
            if (it == null)
                  return;
            BaseCharInfo[(int)info.info_athlete] = ConstString.CharInfContent13 + it.strName;
            InfoLabels[(int)info.info_athlete] = m_kAthleteLevel;

            // The soldier-name index and the soldires index must match: 1 for gong, 0 for qiang
            // and 2 for qi.
            BaseCharInfo[(int)info.info_gong] = "[fedc6f]" + UTF8String.ms_StrMiliName[1] + ": [-]Lv. "
            + PlayerData.Instance().GetDataObject<sanguoprotocol.SCDataSoldiresTech>(DataTypeIndex.DTI_Tech).soldires[1].level.ToString();
            InfoLabels[(int)info.info_gong] = m_kGong;

            BaseCharInfo[(int)info.info_qiang] = "[fedc6f]" + UTF8String.ms_StrMiliName[0] + ": [-]Lv. "
                  + PlayerData.Instance().GetDataObject<sanguoprotocol.SCDataSoldiresTech>(DataTypeIndex.DTI_Tech).soldires[0].level.ToString();
            InfoLabels[(int)info.info_qiang] = m_kQiang;

            BaseCharInfo[(int)info.info_qi] = "[fedc6f]" + UTF8String.ms_StrMiliName[2] + ": [-]Lv. "
                  + PlayerData.Instance().GetDataObject<sanguoprotocol.SCDataSoldiresTech>(DataTypeIndex.DTI_Tech).soldires[2].level.ToString();
            InfoLabels[(int)info.info_qi] = m_kQi;

            BaseCharInfo[(int)info.info_challengeDisable] = ConstString.CharInfContent26;
            InfoLabels[(int)info.info_challengeDisable] = m_kChallengeDisableLabel;
            BaseCharInfo[(int)info.info_FriendID] = ConstString.UI_FRIEND_YouFriendID + " " + GetMyFriendID().ToString();
            InfoLabels[(int)info.info_FriendID] = m_kLabFrinedID;
            // The switch shows ON when reserved value 4 is 0.
            UpdateToggleStatus(PlayerData.Instance().GetReservedInt32Value(4) == 0);
      }
      public void ChangeNewName(string str)
      {
            Singleton<SYSEventSystem>.Instance().SendGameEvent((int)SYSEventSystem.GameEvent.ge_changeName, str);
      }

      void OnBtnClose(GameObject KGo)
      {
            // Delays the close by 0.3 seconds so the backwards animation can run first.
            Invoke("CloseUI", 0.3f);
            ResourceMgr.ReplayAnimatioinBackwards(m_kAnimationPanel, 1.5f);
      }

      void CloseUI()
      {
            Singleton<UIManager>.Instance().CloseCharInfoUI();
      }

      void OnReturn ()
      {
            // OnBtnClose ignores its argument, so passing null is enough.
            OnBtnClose(null);
      }

      void OnBtnShut(GameObject KGo)
      {
            // Cancelling also clears the typed name so the dialog opens empty next time.
            m_kChangeNewName.gameObject.SetActive(false);
            m_kCharName.text = string.Empty;
      }

      void OnBtnChangeName(GameObject kGo)
      {
            m_kChangeNewName.gameObject.SetActive(true);
      }

      void OnBtnRandomName(GameObject KGo)
      {
            // The random name depends on the player's avatar ID.
            m_nCharSelected = PlayerData.Instance().GetCharAvatarID(); 
            m_kCharName.text = SYSNameSystem.Instance().GetRandomName(m_nCharSelected);
      }
      void OnClickBtn(GameObject kGo)
      {
            // The checks run on the trimmed text in this order: bad characters, too short, too
            // long, sensitive word. The first one that fails shows its notice and returns; for
            // example "A" fails with NE_Short.
            string CharacterName = m_kCharName.text.Trim();
            // Matches any whitespace, double or single quote, question mark, pipe, asterisk or
            // slash; for example "Li Bai" is rejected because of its space.
            Regex r = new Regex(@"[\s\""\'?|*/]+");
            Match m = r.Match(CharacterName);
            // Once set for CAH_America, nameLength stays 10 for the life of this component.
            if (Singleton<SdkInterface>.Instance().Data.Language == RegionLanguage.CAH_America) { nameLength = 10; }
            if (m.Success)
            {
                  SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.InvalidName);
                  return;
            }
            if (CharacterName.Length < 2)
            {
                  SYSInfoSystem.Instance().AddUIMessageNotice(UTF8String.m_kCharacterNameError[(int)NameError.NE_Short]);
                  return;
            }
            if (CharacterName.Length > nameLength)
            {
                  SYSInfoSystem.Instance().AddUIMessageNotice(UTF8String.m_kCharacterNameError[(int)NameError.NE_Long]);
                  return;
            }
            if (Singleton<SYSSensitiveWord>.Instance().CheckSensitiveWord(CharacterName))
            {
                  SYSInfoSystem.Instance().AddUIMessageNotice(UTF8String.m_kCharacterNameError[(int)NameError.NE_SensitiveWord]);
                  return;
            }

            // A name passes only after all checks succeed; the dialog then routes confirm to
            // OnChangeNameOk and cancel to OnCloseAskUI.
            GameObject ConfirmUI = Singleton<UIManager>.Instance().ShowConfirmAskUI(ConstString.WeatherToChangeName);
            ConfirmUI.GetComponent<UIMessageBoxConfirm>().m_eventOnConfirm += OnChangeNameOk;
            ConfirmUI.GetComponent<UIMessageBoxConfirm>().m_eventOnCancel += OnCloseAskUI;
      }

      void OnChangeNameOk()
      {
            int Howmany = SYSInfoSystem.Instance().GetMoney();
            // Needs at least 50 money. On success it sends the input's text as it stands, then
            // hides the dialog and clears the input.
            if (Howmany >= 50)
            {
                  string str = this.m_kCharName.text;
                  this.ChangeNewName(str);
                  m_kChangeNewName.gameObject.SetActive(false);
                  m_kCharName.text = string.Empty;
            }
            else
            {
                  SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.MoneyNotEnough);
            }
      }

      void OnCloseAskUI()
      {
            Singleton<UIManager>.Instance().OnCloseConfirmAskUI();
      }

      private uint GetMyFriendID()
      {
            uint playerID = PlayerData.Instance().GetPlayerID();
            // The friend ID is playerID plus avatar ID times 100000000; for example avatar 2 and
            // player 12345 give 200012345. The product is computed as int before the cast, so it
            // fits only while the avatar ID is at most 21.
            uint charID = (uint)(PlayerData.Instance().GetCharAvatarID() * 100000000);
            uint friendID = playerID + charID;
            return friendID;
      }

      void OnChanllengeToggle(GameObject go)
      {
            // Reserved value 4 is treated as 0 or 1, and 1 - oldValue flips it.
            int oldValue = PlayerData.Instance().GetReservedInt32Value(4);
            Singleton<SYSEventSystem>.Instance().SendGameEvent((int)SYSEventSystem.GameEvent.ge_changeChallengeDisable, 1 - oldValue);
            // The display is updated before any server reply: the new value is 1 - oldValue, and
            // it shows ON when that new value is 0, which is when oldValue was 1.
            UpdateToggleStatus(oldValue == 1);
      }

      void UpdateToggleStatus(bool isOn)
      {
            m_kChallengeDisableToggleSprite.spriteName = isOn ? Toggle_ON : Toggle_OFF;
            m_kChallengeDisableToggleLabel.text = isOn ? ConstString.Open : ConstString.Close;
      }
};
