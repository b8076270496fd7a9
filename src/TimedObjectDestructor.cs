using UnityEngine;

class TimedObjectDestructor : MonoBehaviour
{
    public float timeOut = 1.0f;
    public bool detachChildren = false;

    void Awake()
    {
        // The timer starts at Awake, so later changes to timeOut have no effect.
        Invoke("DestroyNow", timeOut);
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    void DestroyNow()
    {
        // Detached children stay in the scene instead of being destroyed with this object.
        if (detachChildren)
        {
            transform.DetachChildren();
        }
        DestroyObject(gameObject);
    }
}
