/*
 * Destroys its GameObject whenever MessageDispatcher raises the clear-UI event, subscribing in
 * Awake and unsubscribing in OnDestroy.
 */
using UnityEngine;

public class UIDestroyOnClear : MonoBehaviour
{
    void Awake()
    {
        MessageDispatcher.Instance().m_kOnClearUI += OnClear;
    }

    void OnDestroy()
    {
        MessageDispatcher.Instance().m_kOnClearUI -= OnClear;
    }

    void OnClear()
    {
        GameObject.Destroy(this.gameObject);
    }
}
