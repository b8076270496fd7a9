/*
 * Plays soldier animations by rewriting a mesh's vertices from frames pre-sampled into a shared
 * SampAnimSystem cache. GenerateAnimationCache fills that cache for every basic and high-level
 * prefab at a rate set by the quality level, and ReleaseAnimationCache removes those entries. Each
 * instance picks its prefab in SetPrefab, and PlayAnimation loads one clip and enables the
 * component. Update then advances time, writes the current frame into the mesh, blending frames on
 * High quality, and raises m_kCallBack for clip events crossed this frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MeshAnimation : MonoBehaviour 
{
    /// <summary>
    /// The three tables are indexed by (int)EMiliType, and entry i of both prefab tables uses
    /// animation list i, so the tables must stay the same length and order.
    /// </summary>
    public static string[] MILITARY_PREFAB_NAMES = {
        "qiangbingPrefab", 
		"gongbingPrefab",
        "qibingPrefab",
    };
	 public static string[] High_MILITARY_PREFAB_NAMES = {
        "highqiangbingPrefab",
		"highgongbingPrefab",
        "highqibingPrefab",
    };
    public static List<string>[] MILITARY_ANIM_NAMES = new List<string>[] {
        new List<string>{ "attack1", "die", "diefly", "hit", "idle1", "idle2", "run" },
        new List<string>{ "attack1", "die", "diefly", "hit", "idle1", "idle2", "longdist-attack", "run" },
        new List<string>{ "attack1", "attack2", "die", "diefly", "hit", "idle1", "run", "walk"  }
    };

    public MeshFilter m_kMeshFilter;
    public Bounds m_kBounds;
	public int nTroopLevel = 1;
    EMiliType m_eMilitypeMesh;
    SampAnimSystem.PrefabAnimInfo m_kPrefabAnimInfo;
    SampAnimSystem.MeshAnimInfo m_kMeshAnimInfo;

    float m_fTime;
    /// <summary>
    /// Last fractional frame position written to the mesh; Update skips the vertex upload while it
    /// has not changed.
    /// </summary>
    float m_nIndex;
    bool  m_bPlay = true;
    float m_fSpeedScale = 1f;


    public delegate void CallBack(int nValue);
    /// <summary>
    /// Raised with an animation event's intParam when playback time crosses that event's time.
    /// </summary>
    public event CallBack m_kCallBack;

    void Awake()
    {
        // Starts disabled so that Update, which reads m_kMeshAnimInfo, does not run until
        // PlayAnimation has set a clip and re-enabled the component.
        enabled = false;
        m_kMeshFilter.mesh.MarkDynamic();
        m_kBounds.size = new Vector3(1, 1, 1);
    }

    public static void GenerateAnimationCache()
    {
        float frequency;
        switch (QualityManager.Instance().CurrentQualityLevel)
        {
            case QualityLevel.Medium:
                frequency = 24;
                break;
            case QualityLevel.High:
                frequency = 30;
                break;
            default:
                frequency = 15;
                break;
        }

        // Sample interval in seconds per frame; for example, Medium gives 1/24, about 0.042.
        float _sample = 1.0f/frequency;

        for (int i = 0; i < 3; i++)
        {
            SampAnimSystem.Instance().Add(MILITARY_PREFAB_NAMES[i], _sample, MILITARY_ANIM_NAMES[i]);
			SampAnimSystem.Instance().Add(High_MILITARY_PREFAB_NAMES[i], _sample, MILITARY_ANIM_NAMES[i]);
        }
    }

    public static void ReleaseAnimationCache()
    {
        for (int i = 0; i < 3; i++)
        {
            SampAnimSystem.Instance().Remove(MILITARY_PREFAB_NAMES[i]);
			SampAnimSystem.Instance().Remove(High_MILITARY_PREFAB_NAMES[i]);
        }
    }
    //------------------------------------------------------------------------------
    public void SetPrefab(EMiliType eMilitype)
    {
		// Troop level comes from the player's soldier tech data for this type; a level of 2 or
		// less picks the basic prefab, and anything above it picks the high prefab.
		nTroopLevel = PlayerData.Instance().GetDataObject<sanguoprotocol.SCDataSoldiresTech>(DataTypeIndex.DTI_Tech).soldires[(int)eMilitype].level;
        m_eMilitypeMesh       = eMilitype;
		if(nTroopLevel <= 2)
		{
			m_kPrefabAnimInfo = SampAnimSystem.Instance().GetPrefabAnimInfo(MILITARY_PREFAB_NAMES[(int)m_eMilitypeMesh]);
		}
		else
		{
			m_kPrefabAnimInfo = SampAnimSystem.Instance().GetPrefabAnimInfo(High_MILITARY_PREFAB_NAMES[(int)m_eMilitypeMesh]);
		}
        if (m_kPrefabAnimInfo == null) { Debug.LogError("m_kPrefabAnimInfo init error"); return; }
    }

    //------------------------------------------------------------------------------
    public void PlayAnimation(string strAnimation)
    {
        // When no prefab info is held yet, this repeats SetPrefab's lookup with the stored type
        // and level; if the info is still missing, the call does nothing.
        if (m_kPrefabAnimInfo == null)
        {
			if(nTroopLevel <= 2)
			{
				m_kPrefabAnimInfo = SampAnimSystem.Instance().GetPrefabAnimInfo(MILITARY_PREFAB_NAMES[(int)m_eMilitypeMesh]);
			}
			else
			{
				m_kPrefabAnimInfo = SampAnimSystem.Instance().GetPrefabAnimInfo(High_MILITARY_PREFAB_NAMES[(int)m_eMilitypeMesh]);
			}
        }
        if (m_kPrefabAnimInfo == null) { return; }

        if (!m_kPrefabAnimInfo.m_kVertices.ContainsKey(strAnimation))
        { 
            // Clips that are not in the prefab's list fall back: attack2 to attack1, and idle2 to
            // idle1.
            if (strAnimation == "attack2")
			{
				strAnimation = "attack1";
			}
			else if(strAnimation == "idle2")
			{
				strAnimation = "idle1";
			}

			if (!m_kPrefabAnimInfo.m_kVertices.ContainsKey(strAnimation))
			{
				Debug.LogError("prefab: [" + m_kPrefabAnimInfo.m_strPrefab + "] doesn't have animation: [" + strAnimation + "]") ;
				return;
			}
        }


        m_kMeshAnimInfo = m_kPrefabAnimInfo.m_kVertices[strAnimation];

        // Loads frame 0, the first m_iNumVertices entries of the flat frame array, so the mesh
        // shows the new clip at once with the prefab's UV and triangles.
        System.Array.Copy(m_kMeshAnimInfo.m_kMeshList, 0, m_kMeshAnimInfo.m_kVertexList, 0, m_kMeshAnimInfo.m_iNumVertices);

        m_kMeshFilter.mesh.vertices = m_kMeshAnimInfo.m_kVertexList;
        m_kMeshFilter.mesh.uv = m_kPrefabAnimInfo.m_kUV;
        m_kMeshFilter.mesh.triangles = m_kPrefabAnimInfo.m_kTriangles;

        m_fTime = 0;
        enabled = true;
    }

    //------------------------------------------------------------------------------
    public void SetSpeedScale(float fSpeedScale)
    {
        m_fSpeedScale = fSpeedScale;
    }

    public void Stop()
    {
        m_bPlay = false;
    }

    public void Resume()
    {
        m_bPlay = true;
    }
    //------------------------------------------------------------------------------
    void Update()
    {
        // Stop halts everything here, including time and events; Resume continues from the same
        // time.
        if (!m_bPlay) return;
        
        float index = 0f;
        int idx0 = 0, idx1 = 0;

        if (m_kMeshAnimInfo.m_eWrapMode == WrapMode.Loop || m_kMeshAnimInfo.m_eWrapMode == WrapMode.Default)
        {
            // m_fFrequency is divided into time, so it acts as seconds per frame, and index is the
            // fractional frame position; with 10 frames at 0.1, a time of 0.45 gives 4.5, blending
            // frames 4 and 5 halfway.
            index = (m_fTime / m_kPrefabAnimInfo.m_fFrequency) % m_kMeshAnimInfo.m_iNumFrames;
            // Past the last frame the loop restarts: time resets and the last frame blends toward
            // frame 0. With 10 frames, position 9.5 gives idx0 at frame 9 and idx1 at frame 0.
            if (m_fTime / m_kPrefabAnimInfo.m_fFrequency > m_kMeshAnimInfo.m_iNumFrames-1)
            {
                m_fTime = 0;
                idx0 = m_kMeshAnimInfo.m_iNumVertices * (int)Math.Floor(index);
                idx1 = 0;
            }
            else
            {
                idx0 = m_kMeshAnimInfo.m_iNumVertices * (int)Math.Floor(index);
                idx1 = m_kMeshAnimInfo.m_iNumVertices * (int)Math.Ceiling(index);
            }
        }
        else if (m_kMeshAnimInfo.m_eWrapMode == WrapMode.Once)
        {
            index = (m_fTime / m_kPrefabAnimInfo.m_fFrequency) % m_kMeshAnimInfo.m_iNumFrames;
            // A Once clip past its last frame returns before time advances, so the last pose stays
            // on screen and no further events fire.
            if (m_fTime / m_kPrefabAnimInfo.m_fFrequency > m_kMeshAnimInfo.m_iNumFrames-1)
            {
                enabled = true;
                return;
            }
            idx0 = m_kMeshAnimInfo.m_iNumVertices * (int)Math.Floor(index);
            idx1 = m_kMeshAnimInfo.m_iNumVertices * (int)Math.Ceiling(index);
        }
        else
        {
            return;
        }

        if (m_nIndex != index)
        {
            m_nIndex = index;

            if (QualityManager.Instance().CurrentQualityLevel == QualityLevel.High)
            {
                float t = m_nIndex % 1f;
                for (int i = 0; i < m_kMeshAnimInfo.m_iNumVertices; i++)
                {
                    m_kMeshAnimInfo.m_kVertexList[i] = Vector3.Lerp(m_kMeshAnimInfo.m_kMeshList[idx0 + i], m_kMeshAnimInfo.m_kMeshList[idx1 + i], t);
                }
            }
            else
            {
                System.Array.Copy(m_kMeshAnimInfo.m_kMeshList, idx0, m_kMeshAnimInfo.m_kVertexList, 0, m_kMeshAnimInfo.m_iNumVertices);
            }

            m_kMeshFilter.mesh.vertices = m_kMeshAnimInfo.m_kVertexList;
        }

        if (m_kMeshAnimInfo.kAnimationEvent != null) 
        {
            foreach (SampAnimSystem.AnimEventInfo kEvent in m_kMeshAnimInfo.kAnimationEvent)
            {
                // An event fires when its time lies in [m_fTime, m_fTime + scaled delta), so each
                // pass through a clip fires it once.
                if (m_fTime <= kEvent.fTime && m_fTime + +Time.deltaTime * m_fSpeedScale > kEvent.fTime)
                {
                    if (m_kCallBack != null)
                    {
                        m_kCallBack(kEvent.intParam);
                    }
                }
               
            }

            
        }
            // Time advances by the scaled delta after events are checked, so a speed scale of 0
            // freezes the clip.
            m_fTime += Time.deltaTime * m_fSpeedScale;
        m_kBounds = m_kMeshFilter.mesh.bounds;
    }
    void OnDestroy()
    {
        m_kPrefabAnimInfo = null;
        m_kMeshAnimInfo   = null;
    }
}
