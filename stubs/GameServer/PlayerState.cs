// Stands in for the game's server: one player's state (account, name, currencies, cards, troops...), kept in memory while the server runs.
using System.Collections.Generic;
using sanguoprotocol;

public class PlayerState
{
    public const int ms_nTroops = 5;
    public const int ms_nLevels = 64;

    public string m_strAccount;
    public string m_strMac;
    public int m_nUid;
    public int m_nNextCardGuid = 1;
    public ClientInfo m_kClientInfo;

    public SCDataUser m_kUser = new SCDataUser();
    public SCDataMyAssets m_kAssets = new SCDataMyAssets();
    public SCDataCards m_kCards = new SCDataCards();
    public SCDataTroops m_kTroops = new SCDataTroops();
    public SCDataSoldiresTech m_kTech = new SCDataSoldiresTech();
    public SCDataLevels m_kLevels = new SCDataLevels();
    public SCDataMyTasks m_kTasks = new SCDataMyTasks();
    public SCDataGuide m_kGuide = new SCDataGuide();
    public SCResourceProduceAsset m_kRes = new SCResourceProduceAsset();
    public SCTuituRewardAsset m_kTuitu = new SCTuituRewardAsset();
    public SCAdventureArchive m_kAdventure = new SCAdventureArchive();

    /// <summary>A new player: no name yet (character creation), no cards, empty troops, level 1 open, a start purse.</summary>
    public PlayerState(int nUid, string strAccount, string strMac)
    {
        m_nUid = nUid;
        m_strAccount = strAccount;
        m_strMac = strMac;
        m_kUser.uiPlayerID = (uint)nUid;
        m_kUser.avatarmodel = SanguoDef.INVALID_CHARID;
        m_kAssets.money = 100;
        m_kAssets.nGoldCoin = 1000;
        m_kAssets.nSilverCoin = 1000;
        m_kAssets.nMilitaryOrder = 20;
        for (int i = 0; i < ms_nTroops; ++i)
        {
            m_kTroops.troops.Add(new SCDataTroops.OneTroop());
        }
        for (int i = 0; i < (int)EMiliType.MT_Count; ++i)
        {
            m_kTech.soldires.Add(new SCDataSoldiresTech.Soldire { level = 1 });
        }
        for (int i = 0; i < ms_nLevels; ++i)
        {
            m_kLevels.normalopen.Add(i == 1 ? 1 : 0);
            m_kLevels.normalstars.Add(0);
            m_kLevels.hellstars.Add(0);
        }
    }

    public SCDataCards.OneCard AddCard(int nCardID)
    {
        SCDataCards.OneCard kCard = new SCDataCards.OneCard { guid = m_nNextCardGuid++, cardID = nCardID, cardLevel = 1 };
        m_kCards.cards.Add(kCard);
        return kCard;
    }
}
