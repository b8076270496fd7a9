/// <summary>
/// Statistics element ids; callers use an element id as the message id that a screen wait ends on.
/// </summary>
public static class CSVTalkingData
{
    public static class Item
    {
        public enum ElementType
        {
            ChakanZudui = (int)ProtocolType.SC_REMOTEPLAYER_DETAILEDINFO,
        }
    }
}
