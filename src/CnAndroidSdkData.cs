/*
 * Configures China Android with its own server-list, character-info, client-log, battle-record,
 * cup-team and channel-info endpoints. It sets CharInfo and ChannelInfoUrl, and leaves Version to
 * the base.
 */
using UnityEngine;

public class CnAndroidSdkData : SdkDataBase
{
    public CnAndroidSdkData(SdkSource channelType, SdkSource sdkType)
        : base(channelType, sdkType, null)
    {
        ServerListUrl = "http://ad.gameservice.example/info.php";
        CharInfo = "http://ad.gameservice.example/view_server_chars/check_server_list.php?platform=";
        ClientLogUrl = "http://d1.gameservice.example/php_stat/stat_input.php?stat_type=";
        BattleRecordUrl = "http://adp.gameservice.example/battlerecord.php";
        CupTeamUrl = "http://adp.gameservice.example/cupteam.php";
        ChannelInfoUrl = "http://ad.gameservice.example/channelurlinfo.php";
    }
}
