using System.Collections.Generic;

/// <summary>
/// The rich-card activity (EAT_RichCard).
/// </summary>
public class SYSAcivityRichCard : SYSAcivityBase
{
    // The extra data of a restarted rich-card battle (event 27's params after the activity id).
    public List<int> m_kRestartParams = new List<int>();

    public void OnBattleRestartUpdate(sanguoprotocol.GameEvent kEvent)
    {
        m_kRestartParams = kEvent.intparam.GetRange(1, kEvent.intparam.Count - 1);
    }
}
