/*
 * Configures this region: passes the channel and SDK source to the base with a null third
 * argument, then sets HTTPS server-list, battle-record, cup-team and client-log endpoints on one
 * host and its own version string.
 */
using System;
using UnityEngine;

public class SoltanexClashSdkData : SdkDataBase
{
    public SoltanexClashSdkData(SdkSource channelType, SdkSource sdkType)
        : base(channelType, sdkType, null)
    {
        ServerListUrl = "https://wog.gameservice.example/info.php";
        BattleRecordUrl = "https://wog.gameservice.example/battlerecord.php";
        CupTeamUrl = "https://wog.gameservice.example/cupteam.php";
        ClientLogUrl = "https://wog.gameservice.example/php_stat/stat_input.php?stat_type=";
        Version = "1.2.1";
    }
}
