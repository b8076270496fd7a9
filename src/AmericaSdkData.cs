/*
 * Configures the America region: passes the channel and SDK source to the base with a null third
 * argument, then sets its own server-list, battle-record, cup-team and client-log endpoints and a
 * version string.
 */
using System;
using UnityEngine;

public class AmericaSdkData : SdkDataBase
{
    public AmericaSdkData(SdkSource channelType, SdkSource sdkType)
        : base(channelType, sdkType, null)
    {
        ServerListUrl = "http://us.gameservice.example/info.php";
        BattleRecordUrl = "http://usp.gameservice.example/battlerecord.php";
        CupTeamUrl = "http://usp.gameservice.example/cupteam.php";
        ClientLogUrl = "http://usd1.gameservice.example/php_stat/stat_input.php?stat_type=";
        Version = "1.2.0";
    }
}
