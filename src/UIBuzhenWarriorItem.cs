/*
 * Drives one of the player's own troop icons on the formation screen: it shows unit art, base
 * frame, name and tactic arrow, lets the icon be dragged between grid cells and records tactic
 * changes. A click or drag activates the item and broadcasts MN_BuZhenObjClick, which returns the
 * others to NORMAL. While ACTIVE, Update snaps the icon to the cell under the drag button and
 * pushes it to SYSBattleSystem. LateUpdate keeps the button inside the grid and returns it on
 * release. Init must precede RefreshUI, and IsMoved, SavePostion and Reset work against the
 * position loaded in Init.
 */
using UnityEngine;

using System.Collections;

using System.Collections.Generic;



public class UIBuzhenWarriorItem : MonoBehaviour
{
    /// <summary>
    /// ACTIVE means the item follows its drag button and answers tactic selections; activating one
    /// item broadcasts a click that sets every other ACTIVE item back to NORMAL.
    /// </summary>
    public enum State
    {
        NORMAL = 0, ACTIVE = 1
    };

    public State m_eState;

    public GameObject m_kDragBtnObj;
    public GameObject m_kIconBlockObj;

    public UITexture m_kTexArrorw;
    public UITexture m_kMilitypeSprite;
    public UISprite m_kBaseSprite;
    public UILabel m_kName;
    public GameObject m_kMoveArrow;
    public Matrix4x4 m_kMatCell2UI;
    public Matrix4x4 m_kMatUI2Cell;

    /// <summary>
    /// Current position as grid fractions (cell x over column count, cell y over row count);
    /// m_kOldPosRelative is the committed position that IsMoved compares against and Reset returns
    /// to.
    /// </summary>
    private Vector2 m_kPosRelative = Vector2.zero;
    private Vector2 m_kOldPosRelative = Vector2.zero;

    /// <summary>
    /// Tactic code 0–7, with each unit type using its own band as set in _clapZhanfa.
    /// </summary>
    private int m_nZhanfa = 0;

    private int m_nIndexOfTroop;
    private EMiliType m_eMiliType;
    public UIBuzhenMain.UIMyWarriors m_kParentScript;

    /// <summary>
    /// True while the ScaleChange bounce runs, so repeated clicks don't start overlapping tweens.
    /// </summary>
    private bool m_bChange;
    // Use this for initialization
    void Start()
    {
        initEvnet();

        MessageHelper.AddListener<int, EMiliType>(MessageName.MN_BuZhenObjClick, OnMSGBuZhenObjClick);
        MessageHelper.AddListener<int>(MessageName.MN_ZhanfaSelect, OnMSGZhanfaSelect);

        m_bChange = false;
    }

    void OnDestroy()
    {
        MessageHelper.RemoveListener<int, EMiliType>(MessageName.MN_BuZhenObjClick, OnMSGBuZhenObjClick);
        MessageHelper.RemoveListener<int>(MessageName.MN_ZhanfaSelect, OnMSGZhanfaSelect);

        m_kParentScript = null;
    }

    void initEvnet()
    {
        UIEventListener.Get(m_kDragBtnObj).onClick += OnDragBtnClick;
    }

    // Update is called once per frame
    void Update()
    {
        // Depth is re-read from the battle system every frame rather than cached.
        int nDepth = Singleton<SYSBattleSystem>.Instance().GetTroopsDepth(m_nIndexOfTroop);
        m_kMilitypeSprite.depth = nDepth;

        if (m_eState == State.ACTIVE)
        {
            checkMove();
        }
    }

    void LateUpdate()
    {
        if (m_eState == State.ACTIVE)
        {
            // Runs after Update's checkMove, so the cell taken this frame comes from the unclamped
            // button; clamping then limits the button, and on release it is put back onto the
            // icon.
            restrictDragBtnMove();
            moveDragBtn2Icon();
        }

        // Z is rebuilt from y every frame so vertical placement orders the icons in depth, e.g. y
        // = 200 gives z = -0.8; this replaces the z written in checkMove and setPosition.
        m_kIconBlockObj.transform.localPosition = new Vector3(m_kIconBlockObj.transform.localPosition.x, m_kIconBlockObj.transform.localPosition.y,
                                                                                        m_kIconBlockObj.transform.localPosition.y / 1000f - 1);
    }

    public void Init(int nIndex)
    {
        m_nIndexOfTroop = nIndex;

        // The saved layout for this slot becomes the committed position. The matrices are also
        // built here, so Init must run before RefreshUI or any drag.
        sanguoprotocol.SCDataTroops pkTroops = PlayerData.Instance().GetDataObject<sanguoprotocol.SCDataTroops>(DataTypeIndex.DTI_Troops);
        sanguoprotocol.SCDataTroops.OneTroop p_troop = pkTroops.troops[m_nIndexOfTroop];
        m_kOldPosRelative.x = p_troop.fx;
        m_kOldPosRelative.y = p_troop.fy;

        calcTrans();
    }

    public void RefreshUI()
    {

        // Empty slots are hidden and their battle-system position is reset to the origin.
        if (!SYSBuduiSystem.HasValidWarriorInPosition(m_nIndexOfTroop))
        {
            this.gameObject.SetActive(false);

            Singleton<SYSBattleSystem>.Instance().SetTroopsPos(m_nIndexOfTroop, Vector3.zero);
            return;
        }

        m_eMiliType = SYSBuduiSystem.GetTroopMilitype(m_nIndexOfTroop);

        this.gameObject.SetActive(true);

        setMilitypeSprite();

        setPosition();

        sanguoprotocol.SCDataTroops pkTroops = PlayerData.Instance().GetDataObject<sanguoprotocol.SCDataTroops>(DataTypeIndex.DTI_Troops);
        sanguoprotocol.SCDataTroops.OneTroop p_troop = pkTroops.troops[m_nIndexOfTroop];
        // The saved tactic is forced into this unit type's band, which needs m_eMiliType set as
        // above.
        m_nZhanfa = _clapZhanfa(p_troop.zhanfa);

        setZhanfaArrow(m_nZhanfa);

        setName();

        setBaseSprite();
    }


    void setName()
    {
        m_kName.text = SYSBuduiSystem.GetTroopName_UTF_8(m_nIndexOfTroop);
    }

    public Vector2 GetRelativePos()
    {
        return m_kPosRelative;
    }

    void setBtnText(GameObject kBtn, string strText)
    {
        UILabel kBtnTxt = kBtn.GetComponentInChildren<UILabel>();
        if (kBtnTxt != null)
        {
            kBtnTxt.text = strText;
        }
    }

    void setMilitypeSprite()
    {
        int nMiliat = (int)m_eMiliType;

        sanguoprotocol.SCDataSoldiresTech pkTech= PlayerData.Instance().GetDataObject<sanguoprotocol.SCDataSoldiresTech>(DataTypeIndex.DTI_Tech);

        // Tech level is read with the unit type as array index and appended to the path, e.g.
        // GongBing at level 2 loads "UI/BuZhen/gong_red_02".
        int nLevel = pkTech.soldires[nMiliat].level;

        string name = string.Empty;
        switch (m_eMiliType)
        {
            case EMiliType.MT_QiangBing:
                name = "UI/BuZhen/qiang_red_0";
                break;
            case EMiliType.MT_GongBing:
                name = "UI/BuZhen/gong_red_0";
                break;
            case EMiliType.MT_QiBing:
                name = "UI/BuZhen/qi_red_0";
                break;
            default:
                name = "UI/BuZhen/qiang_red_0";
                break;
        }

        name += nLevel.ToString();

        RenderUtility.LoadUITexture(m_kMilitypeSprite, name, RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED);
    }

    void setBaseSprite()
    {
        int nChiefCardQuality = SYSBuduiSystem.GetChiefCardQuality(m_nIndexOfTroop);
        string sprName = "di" + nChiefCardQuality.ToString();
        m_kBaseSprite.spriteName = sprName;
    }

    /// <summary>
    /// The bounce stretches the unit art to 1.05×1.2 and raises its y by 20% over 0.15 s, then
    /// waits 0.2 s. It tweens back to the captured scale and position and waits again. Finally it
    /// clears m_bChange so another click can bounce it.
    /// </summary>
    IEnumerator ScaleChange()
    {
        Vector3 OldScale = m_kMilitypeSprite.gameObject.transform.localScale;
        Vector3 OldPos = m_kMilitypeSprite.gameObject.transform.localPosition;

        Vector3 ScaleVec = new Vector3(1.05f, 1.2f, 1.0f);
        Vector3 PosVec = new Vector3(OldPos.x, OldPos.y * 1.2f, OldPos.z);
        TweenScale.Begin(m_kMilitypeSprite.gameObject, 0.15f, Vector3.Scale(OldScale, ScaleVec)).method = UITweener.Method.EaseInOut;
        TweenPosition.Begin(m_kMilitypeSprite.gameObject, 0.15f, PosVec).method = UITweener.Method.EaseInOut;
        yield return new WaitForSeconds(0.2f);
        ScaleVec = new Vector3(1.0f, 1.0f, 1.0f);
        TweenScale.Begin(m_kMilitypeSprite.gameObject, 0.15f, OldScale).method = UITweener.Method.EaseInOut;
        TweenPosition.Begin(m_kMilitypeSprite.gameObject, 0.15f, OldPos).method = UITweener.Method.EaseInOut;
        yield return new WaitForSeconds(0.2f);
        m_bChange = false;
    }

    void setActive()
    {
        m_eState = State.ACTIVE;
        showMoveArrow(true);
    }

    void setNormal()
    {
        m_eState = State.NORMAL;
        showMoveArrow(false);
    }

    /// <summary>
    /// Cell units to grid fractions; with 10 columns a snapped x of 3.5 becomes 0.35.
    /// </summary>
    void calcRelativePos(Vector2 kPosCell)
    {
        m_kPosRelative.x = kPosCell.x / UIBuzhenMain.ms_nCellCol;
        m_kPosRelative.y = kPosCell.y / UIBuzhenMain.ms_nCellRow;
    }

    void checkMove()
    {
        // The drag button is mapped into cell space and snapped. The relative position is recorded
        // before the occupancy test, and when the battle system reports the cell taken the icon
        // stays where it was.
        Vector3 kPos = m_kMatUI2Cell.MultiplyPoint(m_kDragBtnObj.transform.localPosition);

        clapToCellCenter(ref kPos);

        calcRelativePos(kPos);

        bool bOccupied = Singleton<SYSBattleSystem>.Instance().IsHaveTroopsPos(kPos);

        if (bOccupied) // occupied
        {
            return;
        }

        // drag to Cell

        Vector3 kWorldPos = m_kMatCell2UI.MultiplyPoint(kPos);
        // z comes from the icon's y before the move; LateUpdate then replaces it with y/1000 - 1.
        kWorldPos.z = m_kIconBlockObj.transform.localPosition.y / 1000f;

        m_kIconBlockObj.transform.localPosition = kWorldPos;

        Singleton<SYSBattleSystem>.Instance().SetTroopsPos(m_nIndexOfTroop, kPos);
        int nDepth = Singleton<SYSBattleSystem>.Instance().GetTroopsDepth(m_nIndexOfTroop);
        m_kMilitypeSprite.depth = nDepth;
    }

    /// <summary>
    /// Snaps to the centre of the containing cell with no offset, e.g. 2.7 gives 2.5 and 3.05 gives
    /// 3.5.
    /// </summary>
    void clapToCellCenter(ref Vector3 kPosCell)
    {
        kPosCell.x = Mathf.Floor(Mathf.Abs(kPosCell.x)) * Mathf.Sign(kPosCell.x) + 0.5f;
        kPosCell.y = Mathf.Floor(Mathf.Abs(kPosCell.y)) * Mathf.Sign(kPosCell.y) + 0.5f;
    }

    void showMoveArrow(bool bShow)
    {
        m_kMoveArrow.SetActive(bShow);
    }

    /// <summary>
    /// The button goes back onto the icon only when no touch or left mouse button is held. During a
    /// drag it follows the pointer while the icon moves by whole cells.
    /// </summary>
    void moveDragBtn2Icon()
    {
        bool bIdle = false;
        if (SanguoDef.canTouch())
        {
            if (Input.touchCount == 0)
            {
                bIdle = true;
            }
        }
        else
        {
            if (!Input.GetMouseButton(0))
            {
                //mouse up
                bIdle = true;
            }
        }

        if (bIdle)
        {
            m_kDragBtnObj.transform.localPosition = m_kIconBlockObj.transform.localPosition;
        }
    }

    void saveZhanfa(int nIndex)
    {
        int nzhanfa = m_nZhanfa;

        PlayerData.Instance().SaveZhanfa(nIndex, nzhanfa);
    }

    /// <summary>
    /// Codes 0, 2 and 4 show the normal arrow, 1, 3 and 5 the front arrow, 6 left and 7 right; any
    /// other code falls back to front.
    /// </summary>
    void setZhanfaArrow(int nZhanfa)
    {
        string zhanfaTexAsset;
        switch (nZhanfa)
        {
            case 0:
            case 2:
            case 4:
                zhanfaTexAsset = "UI/BuZhen/Arrow_Normal";
                break;
            case 1:
            case 3:
            case 5:
                zhanfaTexAsset = "UI/BuZhen/Arrow_Front";
                break;
            case 6:
                zhanfaTexAsset = "UI/BuZhen/Arrow_Left";
                break;
            case 7:
                zhanfaTexAsset = "UI/BuZhen/Arrow_Right";
                break;
            default:
                zhanfaTexAsset = "UI/BuZhen/Arrow_Front";
                break;
        }
        RenderUtility.LoadUITexture(m_kTexArrorw, zhanfaTexAsset, RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED);
        m_kTexArrorw.MakePixelPerfect();
    }

    void setPosition()
    {
        sanguoprotocol.SCDataTroops pkTroops = PlayerData.Instance().GetDataObject<sanguoprotocol.SCDataTroops>(DataTypeIndex.DTI_Troops);
        sanguoprotocol.SCDataTroops.OneTroop p_troop = pkTroops.troops[m_nIndexOfTroop];

        // Raw saved fractions are stored first, then replaced below by the snapped value from the
        // UI-to-cell round trip.
        m_kPosRelative.x = p_troop.fx;
        m_kPosRelative.y = p_troop.fy;
        Vector3 kPosUI = TransRalativePosToUI(p_troop.fx, p_troop.fy, m_kIconBlockObj.transform.localPosition.z);
        kPosUI.z = m_kIconBlockObj.transform.localPosition.y / 1000f;
        m_kIconBlockObj.transform.localPosition = kPosUI;

        m_kDragBtnObj.transform.localPosition = kPosUI;

        // TransRalativePosToUI does not snap, so the UI point is taken back to cells, snapped,
        // turned into fractions and registered with the battle system.
        Vector3 kPosCell = m_kMatUI2Cell.MultiplyPoint(kPosUI);
        clapToCellCenter(ref kPosCell);
        calcRelativePos(kPosCell);

        Singleton<SYSBattleSystem>.Instance().SetTroopsPos(m_nIndexOfTroop, kPosCell);
    }

    /// <summary>
    /// Same placement as setPosition but from a given relative position; Reset uses it to restore
    /// the committed cell, and it logs both the UI and the cell position.
    /// </summary>
    void SetPosition(Vector2 pos)
    {
        Vector3 kPosUI = TransRalativePosToUI(pos.x, pos.y, m_kIconBlockObj.transform.localPosition.z);
        kPosUI.z = m_kIconBlockObj.transform.localPosition.y / 1000f;
        m_kIconBlockObj.transform.localPosition = kPosUI;

        m_kDragBtnObj.transform.localPosition = kPosUI;
        Debug.Log("index: " + m_nIndexOfTroop + " pos: " + kPosUI.ToString());
        Vector3 kPosCell = m_kMatUI2Cell.MultiplyPoint(kPosUI);
        clapToCellCenter(ref kPosCell);
        calcRelativePos(kPosCell);

        Debug.Log("index: " + m_nIndexOfTroop + "Cell pos: " + kPosCell.ToString());
        Singleton<SYSBattleSystem>.Instance().SetTroopsPos(m_nIndexOfTroop, kPosCell);
    }


    Vector3 TransRalativePosToUI(float fx, float fy, float zUI)
    {
        // No snapping happens here; callers snap after converting back to cell space.
        Vector3 kPos = new Vector3(fx * UIBuzhenMain.ms_nCellCol, fy * UIBuzhenMain.ms_nCellRow, 0);
        kPos = m_kMatCell2UI.MultiplyPoint(kPos);

        return kPos;
    }

    void calcTrans()
    {
        // Same shear, scale, flip and rotate construction as the opponent item, with its own UI
        // offset of (-389, 124).
        Vector3 translation = new Vector3(-389, 124, 0);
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

    void restrictDragBtnMove()
    {
        Vector3 kPos = m_kDragBtnObj.transform.localPosition;
        Vector3 kPosCell = m_kMatUI2Cell.MultiplyPoint(kPos);

        // The button is held inside the grid in cell space, from 0 up to half a cell short of the
        // far edge; with 10 columns x stays in [0, 9.5]. The clamped point is then mapped back to
        // UI.
        float fMaxX = UIBuzhenMain.ms_nCellCol - 0.5f;
        float fMaxY = UIBuzhenMain.ms_nCellRow - 0.5f;

        kPosCell.x = Mathf.Max(0, kPosCell.x);
        kPosCell.x = Mathf.Min(kPosCell.x, fMaxX);
        kPosCell.y = Mathf.Max(0, kPosCell.y);
        kPosCell.y = Mathf.Min(kPosCell.y, fMaxY);

        kPos = m_kMatCell2UI.MultiplyPoint(kPosCell);
        m_kDragBtnObj.transform.localPosition = kPos;
    }

    void OnDragStart()
    {
        _active();
    }

    void OnDragEnd()
    {
    }

    void OnDragBtnClick(GameObject kGo)
    {
        _active();
    }

    /// <summary>
    /// Activates on the first click and broadcasts on every click so other items deactivate, since
    /// each item ignores its own index. It then starts the bounce unless one is still running.
    /// </summary>
    void _active()
    {
        if (m_eState == State.NORMAL)
        {
            setActive();
        }
        MessageHelper.Broadcast<int, EMiliType>(MessageName.MN_BuZhenObjClick, m_nIndexOfTroop, m_eMiliType);

        if (m_bChange)
        {
            return;
        }
        m_bChange = true;
        StartCoroutine(ScaleChange());
    }

    void OnMSGBuZhenObjClick(int nIndex, EMiliType eType)
    {
        if (nIndex != m_nIndexOfTroop)
        {
            if (m_eState == State.ACTIVE)
            {
                setNormal();
            }
        }
    }

    /// <summary>
    /// Only the ACTIVE item reacts. The selection index is shifted into its unit's band, shown and
    /// saved under this slot; e.g. a GongBing choosing index 1 gets code 3 and the front arrow.
    /// </summary>
    void OnMSGZhanfaSelect(int nIndex)
    {
        if (m_eState == State.ACTIVE)
        {
            m_nZhanfa = _getZhanfaFromIndex(nIndex);

            setZhanfaArrow(m_nZhanfa);
            saveZhanfa(m_nIndexOfTroop);
        }
    }

    int _getZhanfaFromIndex(int nIndex)
    {
        if (m_eMiliType == EMiliType.MT_QiangBing)
        {
            return nIndex;
        }
        else if (m_eMiliType == EMiliType.MT_GongBing)
        {
            return nIndex + 2;
        }
        else
        {
            return nIndex + 4;
        }
    }

    public void SetIconDepth(int iDepth)
    {
        m_kMilitypeSprite.depth = iDepth;
    }
	/// <summary>
	/// Bands are QiangBing 0–1, GongBing 2–3 and any other type 4–7; e.g. a saved 5 on a GongBing
	/// becomes 3. A warning is logged on every call.
	/// </summary>
	private int _clapZhanfa(int nZhanfa)
	{
		int nRtnZhanfa = 0;
		if (m_eMiliType == EMiliType.MT_QiangBing)
		{
			nRtnZhanfa = Mathf.Clamp (nZhanfa, 0, 1);
		}
		else if (m_eMiliType == EMiliType.MT_GongBing)
		{
			nRtnZhanfa = Mathf.Clamp (nZhanfa, 2, 3);
		}
		else
		{
			nRtnZhanfa = Mathf.Clamp (nZhanfa, 4, 7);
		}
		Debug.LogWarning("clamp zhanfa (" + nZhanfa + "->" + nRtnZhanfa);
		return nRtnZhanfa;
	}

    /// <summary>
    /// Empty slots never count as moved; otherwise the current and committed fractions are compared
    /// exactly.
    /// </summary>
    public bool IsMoved()
    {
        if (!SYSBuduiSystem.HasValidWarriorInPosition(m_nIndexOfTroop))
        {
            return false;
        }

        return m_kOldPosRelative != m_kPosRelative;
    }

    /// <summary>
    /// Commits the current position, so IsMoved returns false until the next drag.
    /// </summary>
    public void SavePostion()
    {
        m_kOldPosRelative = m_kPosRelative;
    }

    public void Reset()
    {
        // Restores the committed position, then re-places icon and button and re-registers the
        // cell with the battle system.
        m_kPosRelative = m_kOldPosRelative;

        SetPosition(m_kPosRelative);
    }
}
