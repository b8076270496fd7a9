/*
 * Holds the encouragement popup's texture and sprite parts for UIBattlefield.
 */
using UnityEngine;

public class UIBattlefieldEncourage : MonoBehaviour {

    public UITexture m_kTextureEncourageWarrior;
    public UISprite m_kAddMoraleNum;
    public UITexture m_kSuccess;
}
