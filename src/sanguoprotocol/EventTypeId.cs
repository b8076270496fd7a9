namespace sanguoprotocol
{
    /// <summary>Game event ids that the screen waits for.</summary>
    public static class EventTypeId
    {
        public const int EVENT_SHOP_BUY = GameEventType.BUY_ONE_GOOD;
    }
}
