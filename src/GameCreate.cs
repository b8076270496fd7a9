using UnityEngine;

/// <summary>
/// Adds the Game component only when Game.Instance() returns null, avoiding duplicates.
/// </summary>
public class GameCreate : MonoBehaviour
{
    void Start()
    {
        if (Game.Instance() == null)
        {
            gameObject.AddComponent<Game>();
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
