/*
 * Waits, spread over frames, until every CSV table's asset has loaded or is known to be
 * unloadable. ms_kTables holds one readiness check per table. PreloadAssets copies the checks into
 * a pending list and polls each one once per frame. A table leaves the list when its check reports
 * success, or when the asset loader says its "CSV/" plus type name asset cannot be loaded.
 * LoadedCount and FailedCount grow as tables leave, so a caller can show progress against
 * TableCount; when the coroutine ends the two add up to TableCount.
 */
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Preloads every CSV table's asset through its IsAssetPreloaded before the table's first
/// Instance(), as each table requires. Run PreloadAssets as a coroutine; the counts show progress.
/// </summary>
public static class CsvManager
{
    /// <summary>
    /// Each entry is bound to a table class's static IsAssetPreloaded. PreloadAssets rebuilds the
    /// asset path from the declaring type's name, so each entry must be declared on the table class
    /// itself, not inherited from a shared base. The order of entries does not matter, because
    /// every entry is polled each round.
    /// </summary>
    private static readonly Func<bool>[] ms_kTables =
    {
        CSVAccreditEventCountReward.IsAssetPreloaded, CSVAccreditEventPos.IsAssetPreloaded,
        CSVAccreditMap.IsAssetPreloaded, CSVActivity.IsAssetPreloaded, CSVActivityPrompt.IsAssetPreloaded,
        CSVActivityPromptCard.IsAssetPreloaded, CSVActivityPromptRich.IsAssetPreloaded,
        CSVAdventure.IsAssetPreloaded, CSVAdventureBig.IsAssetPreloaded,
        CSVAdventureBigConfig.IsAssetPreloaded, CSVArcherFormation.IsAssetPreloaded,
        CSVArenaLevel.IsAssetPreloaded, CSVArenaLevelReward.IsAssetPreloaded,
        CSVArenaSeasonInfo.IsAssetPreloaded, CSVArenaSeasonReward.IsAssetPreloaded,
        CSVArenaSeasonRewardClient.IsAssetPreloaded, CSVArenaTextInfo.IsAssetPreloaded,
        CSVBattleWeather.IsAssetPreloaded, CSVBattlefield.IsAssetPreloaded, CSVCard.IsAssetPreloaded,
        CSVCardAdvanceLevel.IsAssetPreloaded, CSVCardAdvanced.IsAssetPreloaded,
        CSVCardLevel.IsAssetPreloaded, CSVCardRecommend.IsAssetPreloaded,
        CSVCardShopShowOrder.IsAssetPreloaded, CSVCardStyleBonus.IsAssetPreloaded,
        CSVChallenge.IsAssetPreloaded, CSVChannelName.IsAssetPreloaded, CSVCharList.IsAssetPreloaded,
        CSVChatFace.IsAssetPreloaded, CSVCommanderShinvBonus.IsAssetPreloaded,
        CSVCommanderSuicongBonus.IsAssetPreloaded, CSVCompetitorInfo.IsAssetPreloaded,
        CSVCompetitorTextInfo.IsAssetPreloaded, CSVConversationLogic.IsAssetPreloaded,
        CSVCupTeam.IsAssetPreloaded, CSVCupTeamBet.IsAssetPreloaded, CSVDamageFormula.IsAssetPreloaded,
        CSVDispatchDialog.IsAssetPreloaded, CSVEvaluateConfig.IsAssetPreloaded, CSVEvent.IsAssetPreloaded,
        CSVEventShow.IsAssetPreloaded, CSVFacebookInviteConfig.IsAssetPreloaded,
        CSVFirstCard.IsAssetPreloaded, CSVFixedCardSoul.IsAssetPreloaded,
        CSVFormationCavalry.IsAssetPreloaded, CSVFormationSpear.IsAssetPreloaded,
        CSVGiftPackage.IsAssetPreloaded, CSVGiftPackageCondition.IsAssetPreloaded,
        CSVGiftPackageRefresh.IsAssetPreloaded, CSVGiftPackageUIType.IsAssetPreloaded,
        CSVGuildBuy.IsAssetPreloaded, CSVGuildLevel.IsAssetPreloaded, CSVGuildTech.IsAssetPreloaded,
        CSVInviteConfig.IsAssetPreloaded, CSVLevel.IsAssetPreloaded, CSVLevelBossBattle.IsAssetPreloaded,
        CSVLevelWarriors.IsAssetPreloaded, CSVLoading.IsAssetPreloaded, CSVLotteryType.IsAssetPreloaded,
        CSVMagicWeapon.IsAssetPreloaded, CSVMagicWeaponAttr.IsAssetPreloaded,
        CSVMagicWeaponConf.IsAssetPreloaded, CSVMagicWeaponEnhance.IsAssetPreloaded,
        CSVMagicWeaponFormula.IsAssetPreloaded, CSVMagicWeaponLevel.IsAssetPreloaded,
        CSVMagicWeaponMaterial.IsAssetPreloaded, CSVMail.IsAssetPreloaded,
        CSVMailAttachment.IsAssetPreloaded, CSVMovePosition.IsAssetPreloaded, CSVNPC.IsAssetPreloaded,
        CSVName.IsAssetPreloaded, CSVNavNPC.IsAssetPreloaded, CSVOnGoingStory.IsAssetPreloaded,
        CSVOperation.IsAssetPreloaded, CSVOperationGong.IsAssetPreloaded, CSVOperationQi.IsAssetPreloaded,
        CSVOperationQiang.IsAssetPreloaded, CSVOutsideAward.IsAssetPreloaded,
        CSVPassiveSkill.IsAssetPreloaded, CSVPathDef.IsAssetPreloaded,
        CSVRepeatBattleBusiness.IsAssetPreloaded, CSVResProductConfig.IsAssetPreloaded,
        CSVResProductUnit.IsAssetPreloaded, CSVResources.IsAssetPreloaded, CSVRestraint.IsAssetPreloaded,
        CSVSdkServerList.IsAssetPreloaded, CSVServerList.IsAssetPreloaded, CSVShop.IsAssetPreloaded,
        CSVShopCard.IsAssetPreloaded, CSVShopFushang.IsAssetPreloaded, CSVShopMoney.IsAssetPreloaded,
        CSVSkill.IsAssetPreloaded, CSVSkillCondition.IsAssetPreloaded, CSVSoldier.IsAssetPreloaded,
        CSVSpecialAttack.IsAssetPreloaded, CSVStone.IsAssetPreloaded, CSVStory.IsAssetPreloaded,
        CSVStrategy.IsAssetPreloaded, CSVSystemLimit.IsAssetPreloaded, CSVTechLevel.IsAssetPreloaded,
        CSVTopList.IsAssetPreloaded, CSVVersion.IsAssetPreloaded, CSVWeatherAudio.IsAssetPreloaded,
        CSVYellowBattleLevel.IsAssetPreloaded, CSVYellowBattleNPCOpen.IsAssetPreloaded,
        CSVYellowBattleNotice.IsAssetPreloaded, CSVZhanfa.IsAssetPreloaded, CSVZhanliLevel.IsAssetPreloaded
    };

    /// <summary>
    /// Fixed for the life of the program; it is the total against which LoadedCount plus
    /// FailedCount is measured.
    /// </summary>
    public static int TableCount
    {
        get { return ms_kTables.Length; }
    }

    public static int LoadedCount { get; private set; }

    public static int FailedCount { get; private set; }

    /// <summary>
    /// Polls every table each frame until its asset is loaded; a table whose asset no bundle holds
    /// is logged by the table and counted as failed.
    /// </summary>
    public static IEnumerator PreloadAssets()
    {
        // Both counters are reset, so running the coroutine a second time reports fresh totals
        // rather than adding to the previous run's.
        LoadedCount = 0;
        FailedCount = 0;
        // Working on a copy leaves the static array intact for TableCount and for later runs while
        // entries are removed here.
        List<Func<bool>> kPending = new List<Func<bool>>(ms_kTables);
        while (kPending.Count > 0)
        {
            // The loop walks backwards so RemoveAt(i) only shifts entries already visited. For
            // example, with three pending and index 2 removed, indices 1 and 0 still point at
            // unvisited entries.
            for (int i = kPending.Count - 1; i >= 0; i--)
            {
                // A true result counts the table as loaded; a false result means it is still
                // loading or cannot load, which the next test tells apart.
                if (kPending[i]())
                {
                    LoadedCount++;
                    kPending.RemoveAt(i);
                }
                else if (!Singleton<AssetLoader>.Instance().IsExternalAssetLoadable("CSV/" + kPending[i].Method.DeclaringType.Name))
                {
                    // Without this branch, an asset that no source can load would stay pending
                    // forever and the coroutine would never finish.
                    FailedCount++;
                    kPending.RemoveAt(i);
                }
            }
            // Yielding only while tables remain lets the coroutine end in the same frame the last
            // table resolves, and gives each remaining table one poll per frame.
            if (kPending.Count > 0)
            {
                yield return null;
            }
        }
    }
}
