using UnityEngine;

/// <summary>
/// 战士们的模型.
/// </summary>
public class BattleWarriorModel : MonoBehaviour
{
	/// <summary>
	/// The mesh animation behavior.
	/// </summary>
	public MeshAnimation m_kMeshAnimation;

	public MeshAnimation GetMeshAnimation()
	{
		return this.m_kMeshAnimation;
	}

	/// <summary>
	/// Archer units also get an extra GongAnimEvent component.
	/// </summary>
	public void SetMilitype(EMiliType eMilitype)
	{
		this.m_kMeshAnimation.SetPrefab(eMilitype);
		if (eMilitype == EMiliType.MT_GongBing)
		{
			base.gameObject.AddComponent<GongAnimEvent>();
		}
	}
}
