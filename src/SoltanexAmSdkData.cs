/*
 * Configures this region: passes the channel and SDK source to the base with a null third
 * argument, then sets its own server-list, battle-record, cup-team and client-log endpoints and
 * version string.
 */
using System;
using UnityEngine;

public class SoltanexAmSdkData : SdkDataBase
{
    public SoltanexAmSdkData(SdkSource channelType, SdkSource sdkType)
        : base(channelType, sdkType, null)
    {
        ServerListUrl = "http://usmc.gameservice.example/info.php";
        BattleRecordUrl = "http://usmcp.gameservice.example/battlerecord.php";
        CupTeamUrl = "http://usmcp.gameservice.example/cupteam.php";
        ClientLogUrl = "http://usd1.gameservice.example/php_stat/stat_input.php?stat_type=";
        Version = "1.4.0";
    }
}
