using UnityEngine;

/// <summary>
/// Puts textures loaded by path on UI textures, with a material of the asked kind.
/// </summary>
public static class RenderUtility
{
    public enum MATERIALTYPE
    {
        MT_UNLIT_TEXTRUE,
        MT_UNLIT_TEXTRUE_ALPHA,
        MT_UNLIT_TEXTRUE_ALPHA_CUT,
        MT_UNLIT_TRANSPARENT,
        MT_UNLIT_TRANSPARENT_COLORED,
    }

    public static Material CreateMaterial(MATERIALTYPE eType)
    {
        return new Material(Shader.Find(eType.ToString()));
    }

    /// <summary>
    /// Loads the texture at strPath (or, failing that, at strDefaultPath) onto kTex; false when neither loads.
    /// </summary>
    public static bool LoadUITexture(UITexture kTex, string strPath, MATERIALTYPE eType = MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED, string strDefaultPath = null)
    {
        Texture kTexture = Resources.Load(strPath, typeof(Texture2D)) as Texture;
        if (kTexture == null && strDefaultPath != null)
        {
            kTexture = Resources.Load(strDefaultPath, typeof(Texture2D)) as Texture;
        }
        if (kTex == null || kTexture == null)
        {
            return false;
        }
        kTex.material = CreateMaterial(eType);
        kTex.mainTexture = kTexture;
        return true;
    }
}
