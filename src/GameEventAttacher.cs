using System;

/// <summary>
/// Calls a handler on one kind of game event for as long as the attacher is referenced; once it is dropped and
/// collected, its relay unregisters itself.
/// </summary>
public class GameEventAttacher
{
    private MessageDispatcher.GameEventFunc m_kFunc;

    public GameEventAttacher(int nEventType, MessageDispatcher.GameEventFunc kFunc)
    {
        m_kFunc = kFunc;
        WeakReference<GameEventAttacher> kSelf = new WeakReference<GameEventAttacher>(this);
        MessageDispatcher.GameEventFunc kRelay = null;
        kRelay = () =>
        {
            GameEventAttacher kAttacher;
            if (kSelf.TryGetTarget(out kAttacher))
            {
                kAttacher.m_kFunc();
            }
            else
            {
                MessageDispatcher.Instance().UnRegeditEventFunc(nEventType, kRelay);
            }
        };
        MessageDispatcher.Instance().RegeditEventFunc(nEventType, kRelay);
    }
}
