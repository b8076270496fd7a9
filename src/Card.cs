using System.Collections.Generic;

/// <summary>
/// One card: its table id, level and advance level.
/// </summary>
public class Card
{
    private int m_iCsvId;
    private int m_iLevel;
    private int m_iAdvancedLevel;
    private int m_iStar;
    private int[] m_arrStone = new int[4];

    public Card()
    {
    }

    public Card(int iCsvId, int iLevel, int iAdvancedLevel)
    {
        m_iCsvId = iCsvId;
        m_iLevel = iLevel;
        m_iAdvancedLevel = iAdvancedLevel;
    }

    public int GetCsvId()
    {
        return m_iCsvId;
    }

    public int GetLevel()
    {
        return m_iLevel;
    }

    public int GetAdvancedLevel()
    {
        return m_iAdvancedLevel;
    }

    public void SetCsvId(int iCsvId)
    {
        m_iCsvId = iCsvId;
    }

    public void SetLevel(int iLevel)
    {
        m_iLevel = iLevel;
    }

    public void SetAdvancedLevel(int iAdvancedLevel)
    {
        m_iAdvancedLevel = iAdvancedLevel;
    }

    /// <summary>Star level gained by star advance (0 for none).</summary>
    public int GetStar()
    {
        return m_iStar;
    }

    public void SetStar(int iStar)
    {
        m_iStar = iStar;
    }

    /// <summary>Level of the stone of one EGemType inset in the card (0 for none).</summary>
    public int GetStone(int iGem)
    {
        return m_arrStone[iGem];
    }

    public void SetStone(int iGem, int iLevel)
    {
        m_arrStone[iGem] = iLevel;
    }

    public Card Clone()
    {
        Card kCard = (Card)MemberwiseClone();
        kCard.m_arrStone = (int[])m_arrStone.Clone();
        return kCard;
    }

    private CSVCard.Item Csv()
    {
        return CSVCard.Instance().GetItem(m_iCsvId);
    }

    public string CsvName()
    {
        CSVCard.Item kItem = Csv();
        return kItem != null ? kItem.strName : string.Empty;
    }

    public string Name()
    {
        return CsvName();
    }

    /// <summary>The advance level's prefix (CSVCardAdvanced).</summary>
    public string PrefixName()
    {
        CSVCardAdvanced.Item kItem = CSVCardAdvanced.Instance().GetItem(m_iAdvancedLevel);
        return kItem != null ? kItem.strPrefix : string.Empty;
    }

    public int Quality()
    {
        CSVCard.Item kItem = Csv();
        return kItem != null ? kItem.nQuality : 0;
    }

    public int Country()
    {
        CSVCard.Item kItem = Csv();
        return kItem != null ? kItem.nCountry : 0;
    }

    public int Gender()
    {
        CSVCard.Item kItem = Csv();
        return kItem != null ? kItem.nGender : 0;
    }

    public EMiliType Militype()
    {
        CSVCard.Item kItem = Csv();
        return kItem != null ? (EMiliType)kItem.nMiliType : EMiliType.MT_Count;
    }

    public int Style()
    {
        CSVCard.Item kItem = Csv();
        return kItem != null ? kItem.nStyle : 0;
    }

    /// <summary>Nonzero for the uncommon cards (such as holiday cards) that are not trained.</summary>
    public int Common()
    {
        CSVCard.Item kItem = Csv();
        return kItem != null ? kItem.nUncommon : 0;
    }

    /// <summary>The warrior a card stands for: its star-advance parent, else itself.</summary>
    public int TroopID()
    {
        CSVCard.Item kItem = Csv();
        return kItem != null && kItem.nParentID != 0 ? kItem.nParentID : m_iCsvId;
    }

    /// <summary>The active skill; each advance level moves to the next skill row.</summary>
    public int SkillId()
    {
        CSVCard.Item kItem = Csv();
        return kItem != null ? kItem.nNormalSkill + m_iAdvancedLevel : 0;
    }

    /// <summary>The card table has no assist skill or description column: none.</summary>
    public int FriendSkillId()
    {
        return 0;
    }

    public string Desc()
    {
        return string.Empty;
    }

    /// <summary>The card table has no cooperation columns, so no card has a cooperation.</summary>
    public List<CoopInfo> GetCoopInfo()
    {
        return new List<CoopInfo>();
    }

    /// <summary>Morale a maid of this quality brings (CSVCommanderShinvBonus).</summary>
    public float BattleMoraleBonus()
    {
        CSVCommanderShinvBonus.Item kItem = CSVCommanderShinvBonus.Instance().GetItem(Quality());
        return kItem != null ? kItem.nMoraleBonus : 0;
    }
}
