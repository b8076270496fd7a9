/*
 * Builds, once per prefab path, a table of vertex frames for each named animation, using the first
 * mesh and the first Animation found in the prefab's children. Each animation's frame count comes
 * from its clip length and the sample step. Every frame holds a copy of the mesh's vertices, while
 * UVs and triangles are stored once per prefab. Remove drops an entry, so a later Add builds it
 * again.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Bakes each soldier prefab's animations into per-frame vertex lists once, at a fixed sample
/// step, so MeshAnimation only copies vertices. The pose of each sample is the prefab mesh's.
/// </summary>
public class SampAnimSystem : Singleton<SampAnimSystem>
{
    public class AnimEventInfo
    {
        public float fTime;
        public int intParam;
    }

    public class MeshAnimInfo
    {
        public WrapMode m_eWrapMode;
        public int m_iNumFrames;
        public int m_iNumVertices;
        /// <summary>
        /// Frame-major: the vertices of frame i start at i * m_iNumVertices.
        /// </summary>
        public Vector3[] m_kMeshList;
        /// <summary>
        /// Sized for exactly one frame of vertices.
        /// </summary>
        public Vector3[] m_kVertexList;
        public List<AnimEventInfo> kAnimationEvent;
    }

    public class PrefabAnimInfo
    {
        public string m_strPrefab;
        public float m_fFrequency;
        public Vector2[] m_kUV;
        public int[] m_kTriangles;
        public Dictionary<string, MeshAnimInfo> m_kVertices = new Dictionary<string, MeshAnimInfo>();
    }

    Dictionary<string, PrefabAnimInfo> m_kPrefabs = new Dictionary<string, PrefabAnimInfo>();

    public void Add(string strPrefab, float fSample, List<string> kAnims)
    {
        // A path that was already added is kept as is, even if the sample step or animation list
        // differ.
        if (m_kPrefabs.ContainsKey(strPrefab))
        {
            return;
        }
        GameObject kGo = Resources.Load<GameObject>(strPrefab);
        Animation kAnim = kGo != null ? kGo.GetComponentInChildren<Animation>() : null;
        MeshFilter kFilter = kGo != null ? kGo.GetComponentInChildren<MeshFilter>() : null;
        // Without a prefab or mesh filter, an empty mesh is used, which gives no vertices, UVs or
        // triangles.
        Mesh kMesh = kFilter != null ? kFilter.mesh : new Mesh();
        Vector3[] kPose = kMesh.vertices;

        PrefabAnimInfo kInfo = new PrefabAnimInfo();
        kInfo.m_strPrefab = strPrefab;
        kInfo.m_fFrequency = fSample;
        kInfo.m_kUV = kMesh.uv;
        kInfo.m_kTriangles = kMesh.triangles;
        foreach (string strName in kAnims)
        {
            float fLength = kAnim != null ? kAnim.GetClip(strName).length : 0f;
            MeshAnimInfo kMA = new MeshAnimInfo();
            // Animations whose name starts with die play once; all others loop.
            kMA.m_eWrapMode = strName.StartsWith("die") ? WrapMode.Once : WrapMode.Loop;
            // One frame per whole sample step, plus the frame at time 0; e.g. a 2 s clip sampled
            // every 0.5 s gives 5 frames, and a length of 0 gives 1 frame.
            kMA.m_iNumFrames = Mathf.FloorToInt(fLength / fSample) + 1;
            kMA.m_iNumVertices = kPose.Length;
            kMA.m_kMeshList = new Vector3[kMA.m_iNumFrames * kPose.Length];
            for (int i = 0; i < kMA.m_iNumFrames; i++)
            {
                System.Array.Copy(kPose, 0, kMA.m_kMeshList, i * kPose.Length, kPose.Length);
            }
            kMA.m_kVertexList = new Vector3[kPose.Length];
            kInfo.m_kVertices[strName] = kMA;
        }
        m_kPrefabs[strPrefab] = kInfo;
    }

    public void Remove(string strPrefab)
    {
        m_kPrefabs.Remove(strPrefab);
    }

    public PrefabAnimInfo GetPrefabAnimInfo(string strPrefab)
    {
        PrefabAnimInfo kInfo;
        m_kPrefabs.TryGetValue(strPrefab, out kInfo);
        return kInfo;
    }
}
