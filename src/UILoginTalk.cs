using UnityEngine;

/// <summary>
/// The login screen's talk panel, shown while the game starts up; the end flag closes it.
/// </summary>
public class UILoginTalk : MonoBehaviour
{
    public void StartTalk()
    {
        gameObject.SetActive(true);
    }

    public void SetEndFlag(bool bEnd)
    {
        gameObject.SetActive(!bEnd);
    }
}
