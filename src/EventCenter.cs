/*
 * Holds static game events; the battlefield opening-show-completed event fires through
 * RaiseOpeningShowCompletedEvent, which does nothing when no handler is subscribed.
 */
using UnityEngine;

/// <summary>  
/// 事件集合  
/// </summary>  
class EventCenter
{
    #region 战场
    public class Battlefield
    {
        public delegate void OpeningShowCompletedHandler();
        public static event OpeningShowCompletedHandler OpeningShowCompletedEvent;

        public static void RaiseOpeningShowCompletedEvent()
        {
            if(OpeningShowCompletedEvent != null)
            {
                OpeningShowCompletedEvent();
            }
        }
    }
    #endregion
}
