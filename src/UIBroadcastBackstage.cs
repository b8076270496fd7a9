using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The main screen's broadcast marquee.
/// </summary>
public class UIBroadcastBackstage : MonoBehaviour
{
    /// <summary>The broadcast texts waiting to scroll; the marquee shows while there are any.</summary>
    public class BroadcastDataSingleton
    {
        private Queue<string> m_kTexts = new Queue<string>();
        private int m_nActiveDirtyflag = 0;

        public bool GetActive()
        {
            return m_kTexts.Count > 0;
        }

        public int GetActiveDirtyflag()
        {
            return m_nActiveDirtyflag;
        }
    }
}
