/*
 * Finds the cheapest route between two guild-war cities. MakeGraph builds a symmetric weight
 * matrix indexed by city id minus nMin, where a weight above zero marks a road. Search runs
 * Dijkstra over that matrix and needs MakeGraph first, since after Init it always returns false.
 */
using System.Collections.Generic;

/// <summary>
/// Cheapest paths over the guild war map: an undirected graph of the city indexes nMin..nMax (MakeGraph),
/// searched with Dijkstra.
/// </summary>
public class PathFinder
{
    private int m_nMin;
    private int[,] m_kWeight;

    public void Init()
    {
        m_kWeight = null;
    }

    public void MakeGraph(int nMin, int nMax, List<stEdgeNode> kEdges)
    {
        m_nMin = nMin;
        // For example, nMin 3 and nMax 7 give a 5 by 5 matrix, and city 5 sits at index 2.
        int n = nMax - nMin + 1;
        m_kWeight = new int[n, n];
        foreach (stEdgeNode e in kEdges)
        {
            // Both directions are set, so roads are two-way, and a repeated edge keeps its last
            // weight.
            m_kWeight[e.m_nFrom - nMin, e.m_nTo - nMin] = e.m_nWeight;
            m_kWeight[e.m_nTo - nMin, e.m_nFrom - nMin] = e.m_nWeight;
        }
    }

    /// <summary>False when there is no way from nFrom to another city nTo; else kPath holds the cities after nFrom up to nTo.</summary>
    public bool Search(uint nFrom, uint nTo, List<uint> kPath)
    {
        int n = m_kWeight == null ? 0 : m_kWeight.GetLength(0);
        // Using long keeps the offset exact for any uint id, so ids out of range fail the bounds
        // test.
        long s = (long)nFrom - m_nMin, t = (long)nTo - m_nMin;
        if (s < 0 || t < 0 || s >= n || t >= n || s == t)
        {
            return false;
        }
        long[] kDist = new long[n];
        int[] kPrev = new int[n];
        bool[] kDone = new bool[n];
        for (int i = 0; i < n; ++i)
        {
            kDist[i] = long.MaxValue;
            kPrev[i] = -1;
        }
        kDist[s] = 0;
        // The loop ends once the target is settled, or when Nearest returns -1 because no
        // reachable unsettled city is left.
        for (int u = (int)s; u >= 0 && u != t; u = Nearest(kDist, kDone))
        {
            kDone[u] = true;
            for (int v = 0; v < n; ++v)
            {
                if (m_kWeight[u, v] > 0 && !kDone[v] && kDist[u] + m_kWeight[u, v] < kDist[v])
                {
                    kDist[v] = kDist[u] + m_kWeight[u, v];
                    kPrev[v] = u;
                }
            }
        }
        if (kPrev[t] < 0)
        {
            return false;
        }
        kPath.Clear();
        // This walks back from t, inserting each city at the front so the path runs in travel
        // order.
        for (int v = (int)t; v != s; v = kPrev[v])
        {
            kPath.Insert(0, (uint)(v + m_nMin));
        }
        return true;
    }

    static int Nearest(long[] kDist, bool[] kDone)
    {
        int nBest = -1;
        for (int i = 0; i < kDist.Length; ++i)
        {
            if (!kDone[i] && kDist[i] != long.MaxValue && (nBest < 0 || kDist[i] < kDist[nBest]))
            {
                nBest = i;
            }
        }
        return nBest;
    }
}
