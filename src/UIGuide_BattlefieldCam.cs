/*
 * Full-screen battlefield overlay that broadcasts a battle pause while enabled and a resume when
 * disabled. Show enables it and hooks the full-screen button. A click sends "Exit" up the
 * hierarchy.
 */
using UnityEngine;

public class UIGuide_BattlefieldCam : MonoBehaviour
{
    public GameObject m_kFullScreenBtn;

    #region Unity Functions
    void OnEnable()
    {
        MessageHelper.Broadcast(MessageName.MN_BattlePause, true);
    }

    void OnDisable()
    {
        MessageHelper.Broadcast(MessageName.MN_BattlePause, false);
    }
    #endregion

    #region Public Functions
    public void Show()
    {
        gameObject.SetActive(true);
        UIEventListener.Get(m_kFullScreenBtn).onClick += OnClick;
    }
    #endregion

    #region Private Functions
    void ShowFirstFinger()
    {
        gameObject.SetActive(true);
    }
    void OnClick(GameObject kGo)
    {
        // SendMessageUpwards calls Exit on components of this object and of its parents.
        SendMessageUpwards("Exit");
    }
    #endregion
}
