/// <summary>The arrow pool of the battle scene (ArrowPoolPrefab); the archers' arrows take one of its colours.</summary>
public class BattlefieldArrowPool : UnityEngine.MonoBehaviour
{
    public enum eArrowColor
    {
        AC_RED,
        AC_BLUE,
        AC_Super,
    }
}
