/// <summary>An edge of the guild war map: two city indexes and the cost of going between them.</summary>
public class stEdgeNode
{
    public int m_nFrom;
    public int m_nTo;
    public int m_nWeight;

    public stEdgeNode(int nFrom, int nTo, int nWeight)
    {
        m_nFrom = nFrom;
        m_nTo = nTo;
        m_nWeight = nWeight;
    }
}
