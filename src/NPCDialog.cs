/*
 * Shows a random line of NPC dialogue in a bubble sized to its text, then hides it after three
 * seconds. SetDialogDate must run first to choose the line list. ShowDialog then picks a line and
 * starts the Clock coroutine, and HideDialog stops it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NPCDialog : MonoBehaviour
{
    public UILabel m_kLabDialog;
    public UISprite m_kBg;

    List<string> kList = new List<string>();

    void Awake()
    {

    }

    /// <summary>
    /// Types 1 to 4 and 5 to 8 both map to dialog groups 1 to 4 in order, so type 6 uses group 2.
    /// Type 100 uses group 5, and any other type keeps the previous list.
    /// </summary>
    public void SetDialogDate(int nCardType)
    {
        switch (nCardType)
        {
            case 1:
                {
                    kList = Singleton<SysDispatch>.Instance().GetDialog(1);
                }
                break;
            case 2:
                {
                    kList = Singleton<SysDispatch>.Instance().GetDialog(2);
                }
                break;
            case 3:
                {
                    kList = Singleton<SysDispatch>.Instance().GetDialog(3);
                }
                break;
            case 4:
                {
                    kList = Singleton<SysDispatch>.Instance().GetDialog(4);
                }
                break;
            case 5:
                {
                    kList = Singleton<SysDispatch>.Instance().GetDialog(1);
                }
                break;
            case 6:
                {
                    kList = Singleton<SysDispatch>.Instance().GetDialog(2);
                }
                break;
            case 7:
                {
                    kList = Singleton<SysDispatch>.Instance().GetDialog(3);
                }
                break;
            case 8:
                {
                    kList = Singleton<SysDispatch>.Instance().GetDialog(4);
                }
                break;
            //随军士兵
            case 100:
                {
                    kList = Singleton<SysDispatch>.Instance().GetDialog(5);
                }
                break;
            default:
                break;
        }
    }

    public void ShowDialog()
    {
        // The integer overload of Random.Range excludes the upper bound, so any returned index is
        // valid. On an empty list, index 0 is out of range and the lookup throws.
        int nIndex = Random.Range(0, kList.Count);
        m_kLabDialog.text = kList[nIndex];
        // The background grows 22 units per unit of label width plus 15, so a relative width of 4
        // gives 103; the height stays 70.
        m_kBg.transform.localScale = new Vector3(15.0f + m_kLabDialog.relativeSize.x * 22.0f, 70.0f, 1.0f);

        this.gameObject.SetActive(true);
        // Started by name so that HideDialog can stop it by that same name.
        StartCoroutine("Clock", 3.0f);
    }
    IEnumerator Clock()
    {
        yield return new WaitForSeconds(3.0f);
        HideDialog();
    }

    public void HideDialog()
    {
        // Stopping first cancels a pending hide; deactivating the object also stops its running
        // coroutines.
        StopCoroutine("Clock");
        this.gameObject.SetActive(false);
    }
}
