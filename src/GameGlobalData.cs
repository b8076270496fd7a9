/*
 * Holds player state that must outlive a scene change: the position, the last map IDs, the
 * selected level and whether automatic path-finding is on. It is a singleton of plain getters and
 * setters. GetPlayerLocation is the one exception, since it works out the location type afresh
 * from the current scene on every call.
 */
using UnityEngine;

/// <summary>
/// Player state kept across scenes: position, maps visited, selected level, auto path-finding.
/// </summary>
public class GameGlobalData : Singleton<GameGlobalData>
{
    public class PlayerLocation
    {
        public ELocationType m_eType;
    }

    /// <summary>
    /// One instance is reused and rewritten by every GetPlayerLocation call, so a caller holding it
    /// sees later changes.
    /// </summary>
    private PlayerLocation m_kLocation = new PlayerLocation();
    private bool m_bFindPath = false;
    private Vector3 m_kPlayerPos = Vector3.zero;
    private int m_nLastCityMapID = 0;
    private int m_nLastMapID = 0;
    /// <summary>
    /// Stays -1 until SetSelectedLevel is called.
    /// </summary>
    private int m_nSelectedLevel = -1;

    /// <summary> Where the player is, from the current scene's kind. </summary>
    public PlayerLocation GetPlayerLocation()
    {
        // Only city and battlefield scenes are told apart; every other scene type reports
        // LT_LoginScene.
        SceneType eType = Singleton<SYSSceneHelp>.Instance().GetPlayerSceneType((int)Game.Instance().GetCurScene());
        m_kLocation.m_eType = eType == SceneType.ST_CITY ? ELocationType.LT_CityScene
            : eType == SceneType.ST_BATTLEFIELD ? ELocationType.LT_BattleScene : ELocationType.LT_LoginScene;
        return m_kLocation;
    }

    public bool GetFindPathState()
    {
        return m_bFindPath;
    }

    public void SetFindPathState(bool bFindPath)
    {
        m_bFindPath = bFindPath;
    }

    public Vector3 GetPlayerPos()
    {
        return m_kPlayerPos;
    }

    public void SetPlayerPos(Vector3 kPos)
    {
        m_kPlayerPos = kPos;
    }

    public void SetLastCityMapID(int nMapID)
    {
        m_nLastCityMapID = nMapID;
    }

    public int GetLastMapID()
    {
        return m_nLastMapID;
    }

    public void SetLastMapID(int nMapID)
    {
        m_nLastMapID = nMapID;
    }

    public int GetSelectedLevel()
    {
        return m_nSelectedLevel;
    }

    public void SetSelectedLevel(int nLevel)
    {
        m_nSelectedLevel = nLevel;
    }
}
