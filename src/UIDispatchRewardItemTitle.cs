/*
 * Shows a tooltip, then hides it after five seconds through a coroutine started by name.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class UIDispatchRewardItemtitle : MonoBehaviour
{
    public void ShowTitle()
    {
        gameObject.SetActive(true);

        StartCoroutine("Clock");
    }

    /// <summary>
    /// Deactivating the object earlier stops this coroutine, as Unity does for inactive objects.
    /// </summary>
    IEnumerator Clock()
    {
        yield return new WaitForSeconds(5f);

        gameObject.SetActive(false);
    }
}
