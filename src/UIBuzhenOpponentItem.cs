/*
 * Shows one enemy troop on the formation screen for a PVE level, with the slot index given to Init
 * choosing which of five warrior ids and five strategy coordinates are read. ShowPVE looks the
 * level up and hides the item when that slot has no warrior; otherwise it fills the name, unit
 * texture and base sprite, then places the item. Placement turns the strategy's world X/Z into
 * fractions of the battlefield, scales them to cell units, snaps them to a cell centre and maps
 * them to UI space with the matrix from calcTrans. Init must therefore run before ShowPVE.
 */
using UnityEngine;

public class UIBuzhenOpponentItem : MonoBehaviour
{
    public GameObject m_kPVPRoot;

    public UISprite m_kArrorSprite;
    public UITexture m_kMilitypeSprite;
    public UISprite m_kBaseSprite;
    public UILabel m_kName;

    /// <summary>
    /// Slot 0–4 in the level's troop list; it picks both the warrior id in ShowPVE and the strategy
    /// coordinates in getOpponentWorldPos.
    /// </summary>
    int m_nIndexOfTroop;

    /// <summary>
    /// Cell-to-UI transform built by calcTrans; m_kMatUI2Cell holds its inverse.
    /// </summary>
    public Matrix4x4 m_kMatCell2UI;
    public Matrix4x4 m_kMatUI2Cell;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Init(int nIndex)
    {
        m_nIndexOfTroop = nIndex;

        calcTrans();
    }

    public void ShowPVE(int nLevel)
    {
        CSVLevel.Item pkLevel = CSVLevel.Instance().GetItem(nLevel);
        if (pkLevel == null)
        {
            return;
        }

        // An index outside 0–4 leaves the id at 0, which then goes through the same lookup and
        // hide-on-null path as any other id.
        int nWarriorId = 0;
        switch (m_nIndexOfTroop)
        {
            case 0:
                nWarriorId = pkLevel.nWarrior0;
                break;
            case 1:
                nWarriorId = pkLevel.nWarrior1;
                break;
            case 2:
                nWarriorId = pkLevel.nWarrior2;
                break;
            case 3:
                nWarriorId = pkLevel.nWarrior3;
                break;
            case 4:
                nWarriorId = pkLevel.nWarrior4;
                break;
        }

        CSVLevelWarriors.Item pkLevelWarrior = CSVLevelWarriors.Instance().GetItem(nWarriorId);
        if (pkLevelWarrior == null)
        {
            this.gameObject.SetActive(false);
            return;

        }
        this.gameObject.SetActive(true);

        m_kName.text = pkLevelWarrior.strName;

        setMilitypeSprite(pkLevelWarrior.nType, pkLevelWarrior.nLevel);

        // The base frame follows quality, e.g. quality 3 selects sprite "di3".
        string strBase = "di" + pkLevelWarrior.nQuality.ToString();
        m_kBaseSprite.spriteName = strBase;

        setPosition(nLevel, m_nIndexOfTroop);
    }

    void setMilitypeSprite(int nMiliType, int iLevel)
    {
        string name = string.Empty;
        switch ((EMiliType)nMiliType)
        {
            case EMiliType.MT_QiangBing:
                name = "UI/BuZhen/qiang_blue_0";
                break;
            case EMiliType.MT_GongBing:
                name = "UI/BuZhen/gong_blue_0";
                break;
            case EMiliType.MT_QiBing:
                name = "UI/BuZhen/qi_blue_0";
                break;
            default:
                name = "UI/BuZhen/qiang_blue_0";
                break;
        }

        // The level is appended to a prefix ending in "_0", so a GongBing at level 2 loads
        // "UI/BuZhen/gong_blue_02"; unknown types fall back to the QiangBing art.
        name += iLevel.ToString();

        RenderUtility.LoadUITexture(m_kMilitypeSprite, name, RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED);
    }

    void setPosition(int nLevel, int nTroop)
    {
        Vector3 vPos = TransOpponentWorldPosToUI(nLevel, nTroop);
        this.transform.localPosition = vPos;
    }

    /// <summary>
    /// Snaps a cell-space point to its cell centre, changing only x and y. The 0.1 subtracted
    /// before flooring sends values just above a whole number to the lower cell: 2.7 gives 2.5, and
    /// 3.05 gives floor(2.95) + 0.5 = 2.5.
    /// </summary>
    void clapToCellCenter(ref Vector3 kPosCell)
    {

        kPosCell.x = Mathf.Floor(Mathf.Abs(kPosCell.x - 0.1f)) * Mathf.Sign(kPosCell.x) + 0.5f;
        kPosCell.y = Mathf.Floor(Mathf.Abs(kPosCell.y - 0.1f)) * Mathf.Sign(kPosCell.y) + 0.5f;
    }

    Vector3 TransRalativePosToUI(float fx, float fy, float zUI)
    {
        // Grid fractions become cell units, are snapped to a centre and are then mapped into UI
        // coordinates.
        Vector3 kPos = new Vector3(fx * UIBuzhenMain.ms_nCellCol, fy * UIBuzhenMain.ms_nCellRow, 0);
        clapToCellCenter(ref kPos);
        kPos = m_kMatCell2UI.MultiplyPoint(kPos);

        return kPos;
    }

    Vector3 TransOpponentWorldPosToUI(int nLevel, int nTroop)
    {
        CSVBattlefield.Item pkBattlefield = CSVBattlefield.Instance().GetItem(0);
        float grid_width = pkBattlefield.fWidth;
        float grid_height = pkBattlefield.fHeight;

        // Reference point built from battlefield entry 0; row fractions are measured from its Z
        // and column fractions from its X.
        Vector3 worldCenter = new Vector3(-pkBattlefield.fBuzhenLeftTopX + grid_height, 0f,
                                                                pkBattlefield.fBuzhenLeftTopY);
        Vector3 pos_up = getOpponentWorldPos(nLevel, nTroop);
        // Gaps from the reference are divided by the field size, e.g. a Z gap of 5 on a width of
        // 20 gives r = 0.25. r feeds the column axis and c the row axis of TransRalativePosToUI.
        float r = (worldCenter.z - pos_up.z) / grid_width;
        float c = (worldCenter.x - pos_up.x) / grid_height;
        Vector3 kPos = TransRalativePosToUI(r, c, this.transform.localPosition.z);

        return kPos;
    }

    Vector3 getOpponentWorldPos(int nLevel, int nTroop)
    {
        CSVLevel.Item pkLevel = CSVLevel.Instance().GetItem(nLevel);
        if (pkLevel == null)
        {
            // A missing level or strategy yields the world origin instead of failing.
            return Vector3.zero;
        }

        CSVStrategy.Item pkStrategy = CSVStrategy.Instance().GetItem(pkLevel.nStrategy);
        if (pkStrategy == null)
        {
            return Vector3.zero;
        }

        Vector3 kPos = Vector3.zero;
        switch (nTroop)
        {
            case 0:
                kPos.x = pkStrategy.fx0;
                kPos.z = pkStrategy.fz0;
                break;
            case 1:
                kPos.x = pkStrategy.fx1;
                kPos.z = pkStrategy.fz1;
                break;
            case 2:
                kPos.x = pkStrategy.fx2;
                kPos.z = pkStrategy.fz2;
                break;
            case 3:
                kPos.x = pkStrategy.fx3;
                kPos.z = pkStrategy.fz3;
                break;
            case 4:
                kPos.x = pkStrategy.fx4;
                kPos.z = pkStrategy.fz4;
                break;
        }

        return kPos;
    }

    void calcTrans()
    {
        // The cell point is sheared first (x shifted by tan(-23°)·y, about -0.42 per row), then
        // scaled by cell width, flipped about X, turned -33.51° about Z and offset to (210, 547).
        // The inverse is kept for UI-to-cell conversion.
        Vector3 translation = new Vector3(210, 547, 0);
        Quaternion rotationZ = Quaternion.AngleAxis(-33.51f, Vector3.forward);
        Quaternion rotationX = Quaternion.AngleAxis(180, Vector3.right);
        Quaternion rotation = rotationZ * rotationX;

        Vector3 scale = new Vector3(UIBuzhenMain.ms_fCellWidth, UIBuzhenMain.ms_fCellWidth, 1);

        // trs is translation * rotation * scale.
        Matrix4x4 trs = Matrix4x4.TRS(translation, rotation, scale);
        Matrix4x4 AXY2RXY = Matrix4x4.identity;
        AXY2RXY.m01 = Mathf.Tan(-23f * Mathf.PI / 180.0f);
        m_kMatCell2UI = trs * AXY2RXY;
        m_kMatUI2Cell = m_kMatCell2UI.inverse;
    }
}
