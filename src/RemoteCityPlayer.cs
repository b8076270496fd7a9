/*
 * Controls another player's avatar in a city scene. It is either a real player, whose name and
 * level come from SetPlayerInfo(int, string), or a robot that wanders between CSVMovePosition
 * points. SetPlayerInfo must run before Start for its values to be kept; otherwise Init makes the
 * avatar a robot with a random name and level. Each frame Update stops a stuck agent and lets
 * robots pick a new destination after their stay time. UpdatePlayer then detects arrival, turns
 * the avatar to any target NPC and records the robot's arrival time.
 */
using UnityEngine;
using System.Collections.Generic;

public class RemoteCityPlayer : MonoBehaviour
{	
	bool m_bInit = false;
	float m_fArrivedTime = 0.0f;
	float m_fMaxStayTime;

	bool m_bMoving = false;
	
	NavMeshAgent m_kNavAgent;
	UIPlayerNameBarItem m_kUIName;
	
	bool m_bRobot;
	string m_kName;
	int m_nZhanLvl;
	/// <summary>
	/// Counts consecutive frames during which local x has not changed; past 1000 the agent is
	/// stopped.
	/// </summary>
	float time = 0;
	float xPos = 0;
    /// <summary>
    /// Id of the NPC in the last NPC-type table entry picked, so the same NPC is not chosen twice
    /// running; 0 after a plain point.
    /// </summary>
    int m_iPreviousNpcId = 0;
    int m_iTargetNpcId = 0;

	private int m_nCurMap = -1;

	public void SetDestination(Vector3 dest, int npcId = 0)
    {	
		float testDistance = CityHelper.GetHorizontalDistance(dest, m_kNavAgent.destination);
		if(testDistance > CityHelper.m_fValidDestinaionDistance)
        {
            if (npcId == 0)
            {
                // With no NPC given, CityHelper.GetNearbyNPC is asked for one so the avatar can
                // face it on arrival.
                CityHelper.GetNearbyNPC(dest, ref npcId);
            }
			m_kNavAgent.destination = dest;

            m_iTargetNpcId = npcId;
			m_bMoving = true;
			transform.animation.CrossFade("run");
        }
    }
	
	void StopNavigation()
    {
        m_bMoving = false;
        transform.animation.CrossFade("idle0");
		m_kNavAgent.Stop();
    }
	
	bool GetMoving()
	{
		return m_bMoving;
	}

	void Start()
	{
		Init ();
		gameObject.layer = 15;
		
		CapsuleCollider kCollider = gameObject.AddComponent<CapsuleCollider>();
		kCollider.radius = 0.5f;
		kCollider.height = 1.7f;
		kCollider.center = new Vector3(0, 0.9f, 0);
		
		m_kNavAgent = gameObject.AddComponent<NavMeshAgent>();
		m_kNavAgent.angularSpeed = 360.0f;
		m_kNavAgent.radius = 0.01f;
		m_kNavAgent.autoRepath = true;
		m_kNavAgent.acceleration = 20.0f;
		m_kNavAgent.speed = 4.5f;
		m_kNavAgent.baseOffset = 0.0041f;
		
		FakeShadow fake = gameObject.AddComponent<FakeShadow>();
		fake.m_eShadowType = ShadowPool.SHADOWTYPE.ST_ATTACH_FEET;
		
		if(m_kUIName == null)
		{
			m_kUIName = UIPlayerNameBarMgr.Instance.GetFreeNameBar();
		}
		
		if(m_kUIName != null)
		{
			m_kUIName.SetName(m_kName, transform, m_nZhanLvl);
		}
		m_nCurMap = (int)Game.Instance().GetCurScene();
		// Places the avatar on a random table point and stops the agent, so it starts out idle.
		CSVMovePosition.Item item = GetRandomPosItem();
		if (item == null) return;

		Vector3 kDestination = new Vector3(item.fX, 0, item.fZ);
		SetPosition (kDestination);
		SetDestination (kDestination);
		m_kNavAgent.Stop();
	}
	
	void OnDestroy()
	{
		if ((bool)m_kUIName)
		{
			UIPlayerNameBarMgr.Instance.Release(m_kUIName);
		}
	}
	
	string GetFreeName(int avatar)
	{
		return SYSNameSystem.Instance().GetRandomName(avatar);
	}
	
	/// <summary>
	/// Picks a level near the local player's level: levels above 20 are treated as 10, the spread
	/// is an odd number from 1 to 7, and the result lies in [min, max). Example: level 8 with
	/// spread 3 gives min 5 and max 11, so a result from 5 to 10.
	/// </summary>
	int GetZhanliLevel()
	{
		int zhanli = SYSInfoSystem.Instance().GetZhanliLevel();

        if (zhanli > 20)
		{
			zhanli = 10;
		}

		int range = 5;
		range = Random.Range(1, range) * 2 - 1;
		int min = 0;
		
		int max = 36;
		if (zhanli > range)
		{
			min = zhanli - range;
		}
		
		if (zhanli < max - range)
		{
			max = zhanli + range;
		}

		int result = Random.Range(min, max);
		return result;
	}
	
	public void SetPosition(Vector3 kPos)
	{
		// Jumps only when the new position is beyond the destination threshold, so small
		// corrections do not move the avatar.
		float testDistance = CityHelper.GetHorizontalDistance(kPos, transform.position);
		if(testDistance > CityHelper.m_fValidDestinaionDistance)
		{
			transform.position = kPos;
		}
	}

	void Update ()
	{		
		// Counts frames rather than seconds, so the 1000-frame limit lasts longer at low frame
		// rates.
		if (xPos != gameObject.transform.localPosition.x)
		{
			xPos = gameObject.transform.localPosition.x;
			time = 0;
		}
		else
		{
			time += 1;
		}
		if (time > 1000)
		{
			StopNavigation();
			time = 0;
		}

		if (m_kUIName == null)
		{
			Debug.LogError("every remote player should have a UIName");
		}
		
		if (m_bRobot)
		{
			ProduceRandomDestination();
		}
		
		UpdatePlayer();
	}
	
	private CSVMovePosition.Item GetRandomPosItem()
	{
		if (!CityHelper.GetMovingMap().ContainsKey(m_nCurMap))
		{
			Debug.LogError(string.Format("mapId {0} is not contained in CSVMovingMap", m_nCurMap));
            return null;
		}

		int itemid = 0;
		List<int> lst = CityHelper.GetMovingMap()[m_nCurMap];
		float difference = 0.0f;

        CSVMovePosition.Item kItem = null;
        bool bSame = false;
        // Retries while the pick repeats the previous NPC entry or lies within the threshold of
        // the current destination; with a single entry, the first pick is taken. A missing table
        // item ends the loop and returns null.
        do
        {
            bSame = false;
            itemid = Random.Range(0, lst.Count);

            kItem = CSVMovePosition.Instance().GetItem(lst[itemid]);           

            if (kItem == null)
            {
                Debug.LogError(string.Format("item {0} is not contained in CSVMovePosition items list", itemid));
            }
            else if ((int)kItem.fX == 1000)
            {
                // Items whose fX truncates to 1000 are NPC entries that carry the NPC id in fZ,
                // matching how ProduceRandomDestination treats them.
                if ((int)kItem.fZ == m_iPreviousNpcId)
                {
                    bSame = true;
                }
                m_iPreviousNpcId = (int)kItem.fZ;
            }
            else
            {
                difference = CityHelper.GetHorizontalDistance(new Vector3(kItem.fX, 0, kItem.fZ), m_kNavAgent.destination);
                m_iPreviousNpcId = 0;
                if (difference < CityHelper.m_fValidDestinaionDistance)
                {
                    bSame = true;
                }
            }
        } while (bSame && lst.Count > 1);

		return kItem;
	}
	
	private void ProduceRandomDestination()
	{
		if (GetMoving())
		{			
			return;
		}
		
		// m_fArrivedTime is zeroed when a trip starts and set to Time.time on arrival, so during a
		// trip this difference is large and the GetMoving check above is what holds the robot
		// back.
		if(Time.time - m_fArrivedTime > m_fMaxStayTime)
		{
			CSVMovePosition.Item item = GetRandomPosItem();
			if (item == null)
			{
				return;
			}

			m_fArrivedTime = 0f;
			// The stay time after the next arrival is the item's fMaxTime minus 0 to 4 seconds.
			m_fMaxStayTime = item.fMaxTime - Random.Range(0f, 4f);
			
			Vector3 kDestination = Vector3.zero;
			if ((int)item.fX == 1000)
			{
				int npcId = (int)item.fZ;
                CityHelper.GetRandomPositionAroundNpc(npcId, out kDestination);
                SetDestination(kDestination, npcId);
			}
			else
			{
				float randomRadius = 1.0f;
				float randomAngle = Random.Range(0, 360.0f);
				// Plain points are offset by radius 1 in a random direction, so robots sharing a
				// point spread out.
				kDestination = new Vector3(item.fX + randomRadius * Mathf.Cos(randomAngle), 0, item.fZ + randomRadius * Mathf.Sin(randomAngle));
                SetDestination(kDestination);
			}

		}
		else if (Time.time - m_fArrivedTime < 0)
		{
			Debug.LogError("Time.time - m_fArrivedTime < 0");
		}
	}
	
	void UpdatePlayer()
	{
		if (GetMoving())
		{
			float distance = CityHelper.GetHorizontalDistance(transform.position, m_kNavAgent.destination);
			if(distance < CityHelper.m_fValidDestinaionDistance)
			{
				if (m_bRobot)
				{
					m_fArrivedTime = Time.time;
				}

                if (m_iTargetNpcId != 0)
                {
                    CityHelper.AdjustPlayerOrientationToNpc(gameObject.transform, m_iTargetNpcId);
                    m_iTargetNpcId = 0;
                }

				StopNavigation ();
			}
		}
	}
	
	public void SetPlayerInfo(int nZhanliLevel, string strName)
	{
		m_nZhanLvl = nZhanliLevel;
		m_kName = strName;
		m_bRobot = false;
		m_bInit = true;
	}

	public void SetPlayerInfo(int avatarID)
	{
		m_nZhanLvl = GetZhanliLevel();
		m_kName = GetFreeName(avatarID);
		m_bRobot = true;
		m_bInit = true;
	}
	
	void Init()
	{
		if (m_bInit)
		{
			return;
		}

		m_nZhanLvl = GetZhanliLevel();
		m_kName = GetFreeName(Random.Range(0, 5));
		m_bRobot = true;
		m_bInit = true;
	}
}
