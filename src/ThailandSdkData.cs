/*
 * Channel data that sets the server list and channel info endpoints and a version string, passing
 * null as the base's third argument.
 */
using UnityEngine;

public class ThailandSdkData : SdkDataBase
{
    public ThailandSdkData(SdkSource channelType, SdkSource sdkType)
        : base(channelType, sdkType, null)
    {
        ServerListUrl = "http://th.gameserver.example/info.php";
        ChannelInfoUrl = "http://th.gameserver.example/channelurlinfo.php";

        Version = "2.5.1";
    }
}
