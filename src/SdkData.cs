/// <summary>
/// Channel numbers shared by several channels.
/// </summary>
public static class SdkData
{
    public enum SdkChannelType
    {
        /// <summary>All the Kakao channels give their accounts this one prefix.</summary>
        GLOBAL_KAKAO = (int)SdkSource.Ios_kakao,
    }
}
