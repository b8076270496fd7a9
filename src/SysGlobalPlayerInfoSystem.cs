/// <summary>
/// Global data player system.
/// 玩家主动查询全局数据系统
/// </summary>

using UnityEngine;
using System.Collections.Generic;

using sanguoprotocol;

/// <summary>
/// Caches the basic info of one other player at a time: ReqGetPlayerInfoByID sends the query, and
/// OnReceivedGlobalPlayerInfo copies the reply kept in PlayerData into the single cached item.
/// </summary>
public class SysGlobalPlayerInfoSystem : Singleton<SysGlobalPlayerInfoSystem> {

    public GlobalPlayerInfoData m_kGlobalPlayerInfoDataItem = new GlobalPlayerInfoData();

    public SysGlobalPlayerInfoSystem() {

    }

    //获取某玩家的全局信息
    public GlobalPlayerInfoData GetGlobalPlayerInfoData(uint targetPlayerID) {
        // Only the most recently received player is kept, so asking for any other ID returns null
        // until that player's reply has been copied in.
        if (targetPlayerID == m_kGlobalPlayerInfoDataItem.m_uiPlayerid)
            return m_kGlobalPlayerInfoDataItem;

        return null;
    }

    //查找某玩家的全局信息
    public void ReqGetPlayerInfoByID(uint targetPlayerID) {
        // Sends the request only; the cache changes later, when OnReceivedGlobalPlayerInfo runs.
        CSGetPlayerBasicInfo kGameevent = new CSGetPlayerBasicInfo();
        kGameevent.plid = targetPlayerID;
        Game.Instance().GetNetMsgSender().Send(kGameevent, (int)ProtocolType.CS_GET_PLAYER_BASIC_INFO);
    }
	
    //获取到某玩家的全局信息
    public void OnReceivedGlobalPlayerInfo() {
		// Reads the reply PlayerData holds under DTI_GlobalPlayerInfo, and does nothing while it
		// is absent.
		SCGetPlayerBasicInfo kGlobalPlayerInfo = PlayerData.Instance().GetDataObject<SCGetPlayerBasicInfo>(DataTypeIndex.DTI_GlobalPlayerInfo);
		if(kGlobalPlayerInfo == null)
			return;
		
		m_kGlobalPlayerInfoDataItem.OnSetGlobalPlayerInfo(kGlobalPlayerInfo);
    }

    /// <summary>
    /// 单个全局玩家信息类
    /// </summary>
    public class GlobalPlayerInfoData {
        private const int m_nMaxWarriors = 5;
        public uint    m_uiPlayerid    = 0; //玩家ID
        public string  m_strPlayerName = null;
        public int     m_iZhanValue; //战力值
        public int     m_iZhanLvl; //战力等级
        public int     m_iArenaLvl; //斗技场等级
        public int     m_iChallengeDisable = 0; //是否允许被挑战
        public int     m_iTechGong; //点将台-弓科技等级
        public int     m_iTechQiang; //点将台-枪科技等级
        public int     m_iTechQi; //点将台-骑科技等级
		public int     m_nWarriorsOnBattle = 0;
        //前台阵卡牌头像
        public List<string> m_sCardHeadPath = new List<string>(); 
        //前台阵卡牌名字
        public List<string> m_sCardName = new List<string>();
        //前台阵卡牌边框
        public List<string> m_sCardBorder = new List<string>();

        public GlobalPlayerInfoData () {

        }
        //数据初始化设置
        public void OnSetGlobalPlayerInfo(SCGetPlayerBasicInfo kSCGlobalPlayerInfo) {
            // An err of 1 leaves every field of the previous player in place. tech_lv is read at
            // indexes 0, 1 and 2, so the reply must carry at least three levels.
            if (kSCGlobalPlayerInfo.err == 1)
            {
                Debug.LogError(" failed find player !");
                return;
            }
            m_uiPlayerid = kSCGlobalPlayerInfo.plid;
            m_strPlayerName = kSCGlobalPlayerInfo.name;
            m_iZhanValue = kSCGlobalPlayerInfo.zhanli;
            m_iArenaLvl = kSCGlobalPlayerInfo.arena_lv;
            m_iTechGong = kSCGlobalPlayerInfo.tech_lv[0];
            m_iTechQiang = kSCGlobalPlayerInfo.tech_lv[1];
            m_iTechQi = kSCGlobalPlayerInfo.tech_lv[2];

            if (kSCGlobalPlayerInfo.warr_card_id.Count != 0)
            {
                GetCardHeadPathByCsvID(kSCGlobalPlayerInfo.warr_card_id);
                GetCardNameByID(kSCGlobalPlayerInfo.warr_card_id);
                GetCardBorderByCsvID(kSCGlobalPlayerInfo.warr_card_id);
                // The three lists are built separately, and each skips cards whose lookup gives
                // "none", so they can differ in length; the on-battle count follows the portrait
                // list.
                m_nWarriorsOnBattle = m_sCardHeadPath.Count;
            }
        }
        private void GetCardHeadPathByCsvID(List<int> cardCsvID) {
            // Clears first so that a new reply replaces the previous player's portraits instead of
            // adding to them.
            m_sCardHeadPath.Clear();
            if (cardCsvID.Count == 0)
                return;
            //获取战斗列表武将头像iconPath
            foreach (int cardId in cardCsvID) {
                string iconPath = CSVUtility.GetWarriorBitIconPortrait(cardId);
                if (iconPath == "none") continue;
                m_sCardHeadPath.Add(iconPath);
            }
        }

        private void GetCardNameByID(List<int> CardcsvID) {
            m_sCardName.Clear();
            if (CardcsvID.Count == 0)
                return;
            foreach (int cardId in CardcsvID) {
                string name = CSVUtility.GetWarriorName(cardId);
                if (name == "none") continue;
                m_sCardName.Add(name);
            }
        }

        private void GetCardBorderByCsvID(List<int> CardcsvID) {
            m_sCardBorder.Clear();
            if (CardcsvID.Count == 0)
                return;
            //获取战斗列表武将卡牌边框
            foreach (int cardId in CardcsvID) {
                string border = GetCardBorderByQuality(CSVUtility.GetWarriorQuality(cardId));
                if (border == "none") continue;
                m_sCardBorder.Add(border);
            }
        }
        /// <summary>
        /// Qualities 1 to 5 map to a frame sprite name; any other value stays "none", and
        /// GetCardBorderByCsvID drops that card.
        /// </summary>
        private string GetCardBorderByQuality(int quality) {
            string iconName = "none";
            switch (quality) {
                case 1:
                    iconName = "armysmall_card_white";
                    break;
                case 2:
                    iconName = "armysmall_card_black";
                    break;
                case 3:
					iconName = "armysmall_card_silvery";
                    break;
                case 4:
					iconName = "armysmall_card_gold";
                    break;
                case 5:
                    iconName = "DiamondFrame";
                    break;
            }
            return iconName;
        }
               
    }
}
