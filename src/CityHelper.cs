/*
 * Static helpers for the city scene: a name-keyed lookup of NPC GameObjects, filled by scanning
 * objects tagged NPC, plus geometry around them. InitialiseNpc must run before id-based lookups
 * find anything, because ids reach GameObjects through GetNpcKey, which maps the last decimal
 * digit of an id to an object name. GetNearbyNPC checks the initialised flag before scanning,
 * while DeinitialiseNpc only clears that flag and leaves the dictionary filled. GetMovingMap
 * builds a per-map list of move-position ids from a CSV table on first use and caches it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CityHelper
{
    private CityHelper() { }

    /// <summary>
    /// NPC对象集合
    /// </summary>
    static Dictionary<string, GameObject> m_kNpcGo = new Dictionary<string, GameObject>();

    /// <summary>
    /// 目的地距离判定
    /// </summary>
    public static readonly float m_fValidDestinaionDistance = 0.1f;
    /// <summary>
    /// NPC直接命令距离判定
    /// </summary>
    public static readonly float m_fValidNpcInteractDistance = 1.8f;
    /// <summary>
    /// 是否已经完成NPC位置图映射
    /// </summary>
    private static bool m_bNpcInitialized = false;
    /// <summary>
    /// 扫描第一次场景加载所有NPC对象和id
    /// </summary>
	public static void InitialiseNpc()
    {
        GameObject[] gos = GameObject.FindGameObjectsWithTag("NPC");
        // Clearing first lets a rescan replace the whole map; Dictionary.Add throws if two tagged
        // objects share a name.
        m_kNpcGo.Clear();

        foreach (GameObject go in gos)
        {
            m_kNpcGo.Add(go.name, go);
        }
        m_bNpcInitialized = true;
    }
    /// <summary>
    /// 反初始化
    /// </summary>
	public static void DeinitialiseNpc()
    {
        m_bNpcInitialized = false;
    }
    /// <summary>
    /// 查询是否已经初始化
    /// </summary>
	public static bool HasInitializedNpc()
    {
        return m_bNpcInitialized;
    }
    /// <summary>
    /// 计算moving map上的一个随机点
    /// </summary>
    /// <param name="pointPos"></param>
    /// <param name="orientation"></param>
    /// <param name="angle"></param>
    /// <param name="radius"></param>
    /// <returns></returns>
    private static Vector3 GetRandomPositionFromPoint(Vector3 pointPos, Vector3 orientation, float angle, float radius)
    {
        // Only the size of the spread is used, so a negative angle gives the same cone as its
        // positive value.
        if (angle < 0)
        {
            angle *= -1f;
        }

        float random = UnityEngine.Random.Range(-angle / 2f, angle / 2f);
        // The distance from the point is random between 0.7 and 1.7, which keeps it below the 1.8
        // interaction distance.
        float rld = UnityEngine.Random.Range(0.7f, CityHelper.m_fValidNpcInteractDistance - 0.1f);
        Vector3 destination = Vector3.zero;

        Vector2 a = new Vector2(orientation.x, orientation.z);
        // Vector2.Angle only returns 0 to 180, so facings with negative z are mirrored to 180 to
        // 360 to get a full heading from +x toward +z; e.g. facing (0, 0, -1) gives 90, mirrored
        // to 270.
        float b = Vector2.Angle(Vector2.right, a);
        if (a.y < 0)
        {
            b = 360.0f - b;
        }
        float c = b + random;

        // Only x and z are set and y stays 0, so the result lies on the ground plane. With heading
        // 90 and distance 1, the point is 1 unit along +z from pointPos.
        destination.x = pointPos.x + rld * Mathf.Cos(c * Mathf.Deg2Rad);
        destination.z = pointPos.z + rld * Mathf.Sin(c * Mathf.Deg2Rad);

        return destination;
    }
    /// <summary>
    /// 在NPC附近获得一个随机点
    /// </summary>
    /// <param name="npcId"></param>
    /// <param name="dest"></param>
    public static void GetRandomPositionAroundNpc(int npcId, out Vector3 dest)
    {
        // The id must resolve to a loaded NPC, since the returned object is used directly.
        GameObject npcGo = GetNpcGo(npcId);
        Vector3 orientation = npcGo.transform.localToWorldMatrix.MultiplyVector(Vector3.forward);
        // The 180 degree cone is centred on the NPC's forward, so the point lands in front of it,
        // within 90 degrees to either side.
        dest = GetRandomPositionFromPoint(npcGo.transform.position, orientation, 180f, 1f);
    }
    /// <summary>
    /// 获取NPC位置
    /// </summary>
    public static bool GetNpcPosition(int npcId, ref Vector3 pos)
    {
        GameObject havenNpc = GetNpcGo(npcId);
        if (havenNpc != null)
        {
            pos = havenNpc.transform.position;
            return true;
        }
        return false;
    }
    /// <summary>
    /// 计算水平面距离
    /// </summary>
    public static float GetHorizontalDistance(Vector3 from, Vector3 to)
    {
        Vector3 temp = from - to;
        // Zeroing y measures distance on the ground plane only; e.g. (3, 5, 4) to the origin gives
        // 5.
        temp.y = 0f;
        return temp.magnitude;
    }
    /// <summary>
    /// 获取NPC对象
    /// </summary>
    public static GameObject GetNpcGo(int id)
    {
        GameObject go = null;
        // TryGetValue leaves go null when the key is absent, so callers must check for null.
        m_kNpcGo.TryGetValue(GetNpcKey(id), out go);
        return go;
    }
    /// <summary>
    /// NPC对象名
    /// </summary>
    public static string GetNpcKey(int id)
    {
        string key = string.Empty;
        // Only the last decimal digit selects the name, so ids such as 13 and 23 resolve to the
        // same NPC object.
        switch (id % 10)
        {
            case CSVNpcInfo.RoleType.HanXian:
                key = "hanxiandi_prefab";
                break;
            case CSVNpcInfo.RoleType.ZhangRang:
                key = "zhangrang_prefab";
                break;
            case CSVNpcInfo.RoleType.HeTui:
                key = "hetui_prefab";
                break;
            case CSVNpcInfo.RoleType.WangWeiFeng:
                key = "wangweifeng_prefab";
                break;
            case CSVNpcInfo.RoleType.WangYuYan:
                key = "wangyuyan_prefab";
                break;
            case CSVNpcInfo.RoleType.Equipment:
                key = "PortalFx";
                break;
            case CSVNpcInfo.RoleType.ZhuGeLiang:
                key = "robot_prefab";
                break;
            default:
                // Unrecognised digits log an error and leave the key empty.
                Debug.LogError(string.Format("{0} absence", id));
                break;
        }
        return key;
    }
    /// <summary>
    /// 玩家朝向NPC
    /// </summary>
	public static void AdjustPlayerOrientationToNpc(Transform tran, int npcId)
    {
        GameObject go = GetNpcGo(npcId);
        if (go == null)
        {
            Debug.LogError(string.Format("doesn't get npc {0}", npcId));
            return;
        }

        // Only the horizontal components are used, so a height difference does not tilt the
        // player.
        Vector3 temp = go.transform.position - tran.position;
        Vector2 dir = new Vector2(temp.x, temp.z);
        float a = Vector2.Angle(Vector2.up, dir); //找到夹角，但是正负值还没找到
        Vector2 u = Vector2.up;
        // 2D cross product of up and dir; with up = (0, 1) it reduces to -dir.x, which is negative
        // when the NPC is to the right.
        float corss = u.x * dir.y - Vector2.up.y * dir.x;

        if (corss < 0)
        {
            a = 360f - a;
        }

        // The two flips give a clockwise yaw from +z. For an NPC straight to the right, dir (1, 0)
        // gives 90, the cross flip makes 270, and 360 - 270 leaves 90, Unity's yaw for facing +x.
        // An NPC to the left gives 90, kept, then 270.
        a = 360f - a;
        tran.localEulerAngles = new Vector3(tran.localEulerAngles.x, a, tran.localEulerAngles.z);
    }
    /// <summary>
    /// 寻找直接命令NPC范围内的最近NPC
    /// </summary>
    public static void GetNearbyNPC(Vector3 dest, ref int npcId)
    {
        // Nothing is scanned before InitialiseNpc, and npcId keeps its passed-in value when no NPC
        // is in range.
        if (m_bNpcInitialized)
        {
            foreach (KeyValuePair<string, GameObject> go in m_kNpcGo)
            {
                Vector3 npcPosition = go.Value.transform.position;
                float distance = Vector2.Distance(new Vector2(dest.x, dest.z), new Vector2(npcPosition.x, npcPosition.z));

                // The first NPC found within range, in dictionary order, ends the search; if it
                // lacks CP_ConversationNpc, npcId stays as passed in.
                if (distance < m_fValidNpcInteractDistance)
                {
                    CP_ConversationNpc comGo = go.Value.GetComponent<CP_ConversationNpc>();
                    if (comGo != null)
                    {
                        npcId = go.Value.GetComponent<CP_ConversationNpc>().m_nNpcId;
                    }
                    return;
                }
            }
        }
    }
    /// <summary>
    /// 返回int是地图ID，List<int>是每个地图可移动的格子
    /// </summary>
    private static Dictionary<int, List<int>> m_dictCSVMap = null;
    /// <summary>
    /// Built on the first call and cached, so later calls return the same dictionary instance.
    /// </summary>
    public static Dictionary<int, List<int>> GetMovingMap()
    {
        if (m_dictCSVMap == null)
        {
            m_dictCSVMap = new Dictionary<int, List<int>>();
            int i = 1;
            while (true)
            {
                // Ids are read from 1 upward until GetItem returns null, so the first gap in the
                // ids ends the scan.
                CSVMovePosition.Item item = CSVMovePosition.Instance().GetItem(i++);
                if (item == null)
                {
                    break;
                }
                if (!m_dictCSVMap.ContainsKey(item.iMapID))
                {
                    m_dictCSVMap.Add(item.iMapID, new List<int>());
                }
                // An id already listed under a map is skipped, so each list holds distinct ids.
                if (m_dictCSVMap[item.iMapID].Contains(item.id))
                {
                    continue;
                }
                m_dictCSVMap[item.iMapID].Add(item.id);
            }
        }
        return m_dictCSVMap;
    }
}
