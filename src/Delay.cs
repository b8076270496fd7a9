/*
 * Hides its GameObject on the first enable and shows it again after delayTime seconds.
 */
using UnityEngine;

public class Delay : MonoBehaviour {

    public float delayTime = 1f; // delay for 1 second
    bool isDelayActive = false;


    void OnEnable()
    {
        if (!isDelayActive)
        {
            gameObject.SetActiveRecursively(false);
            Invoke("DelayFunc", delayTime);
        }
    }

    void OnDisable()
    {
        if (isDelayActive)
        {
            isDelayActive = false;
        }

    }

    void DelayFunc()
    {
        // The flag is set before reactivating, so the OnEnable this triggers does not hide the
        // object again, and OnDisable clears the flag so the next enable delays again.
        isDelayActive = true;
        gameObject.SetActiveRecursively(true);
    }


}
