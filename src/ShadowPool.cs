/// <summary>The fake-shadow settings shared by the scene's units; Game holds the one instance.</summary>
public class ShadowPool
{
    public enum SHADOWTYPE
    {
        ST_CORNERS,
        ST_ATTACH_FEET,
    }

    public enum ShadowMaterial
    {
        SM_ATLAS,
        SM_TEXTURE,
    }

    public ShadowMaterial m_eMtlType = ShadowMaterial.SM_ATLAS;
}
