/*
 * Drives the lobby's guide arrows. Update polls the arena reset timer every 5 seconds and the
 * promotion badges every 60 seconds. UpdateUI hides every arrow, then for each lobby feature
 * builds the set of things currently claimable or available and compares it with the snapshot kept
 * from its previous call. Only entries missing from the snapshot raise a NotifyManager flag, and
 * every arrow whose flag is set is shown. Arrow markers register through AddToArrowList, and
 * static hooks mark the skill and item check dirty so its scan runs only when needed.
 */
using System.Collections.Generic;

using hive;

using static Net;

using UnityEngine;

public class LobbyArrowManager : MonoBehaviour {
  private const float UPDATE_TICK = 1f;

  private float m_lastUpdateTime;

  /// <summary>
  /// Each arrow id maps to every marker registered for it. Only AddToArrowList fills this map;
  /// ShowArrowProcess and HideArrowAll walk its lists.
  /// </summary>
  private Dictionary<eLobbyArrowID, List<LobbyArrowInfo>> m_arrowMarkerDic = new Dictionary<eLobbyArrowID, List<LobbyArrowInfo>>();

  /// <summary>
  /// Starts at -1 so that the first completable main quest raises CurrentMission.
  /// </summary>
  private int m_lastCurrMissionTid = -1;

  /// <summary>
  /// Snapshot of guide quest tids that were claimable at the previous UpdateUI. Like the other
  /// m_last* sets, a notify is raised only for tids absent from it, so a reward that stays
  /// claimable does not notify again.
  /// </summary>
  private HashSet<int> m_lastGuideClaimList = new HashSet<int>();

  /// <summary>
  /// Unlike the other snapshots, this set is only added to and never replaced. Each level-up reward
  /// tid therefore notifies at most once for the life of this component.
  /// </summary>
  private HashSet<int> m_lastLevelUpClaimList = new HashSet<int>();

  private string m_lastReturnEventName = string.Empty;

  private HashSet<int> m_lastCanActivateHeroList = new HashSet<int>();

  /// <summary>
  /// Keyed by card tid. Values are compared with IsDifferent, so a card already listed notifies
  /// again when its entry changes.
  /// </summary>
  private Dictionary<int, NotifiableHeroTier> m_lastHeroTierList = new Dictionary<int, NotifiableHeroTier>();

  private HashSet<int> m_lastInStockHeroList = new HashSet<int>();

  /// <summary>
  /// Time of the last arena timer poll in Update.
  /// </summary>
  private float m_lastArenaResetCheckTime;

  /// <summary>
  /// Update sets this to true once the arena timer reaches zero. Only OnSuccessArenaResetTimer
  /// clears it.
  /// </summary>
  [SerializeField] private bool m_arenaResetNeed;

  /// <summary>
  /// While true, UpdateUI stops raising Arena even if a reset is still needed.
  /// </summary>
  public bool m_arenaResetChecked;

  private HashSet<int> m_lastAchieveClaimList = new HashSet<int>();

  private HashSet<eSoulTimeBaseUseType> m_lastCraftClaimList = new HashSet<eSoulTimeBaseUseType>();

  private HashSet<eTrainSlotNumber> m_lastTranClaimList = new HashSet<eTrainSlotNumber>();

  private HashSet<eTrainSlotNumber> m_lastTrainEmptySlotList = new HashSet<eTrainSlotNumber>();

  private HashSet<int> m_lastMarketItemFreeList = new HashSet<int>();

  private HashSet<int> m_lastTempleHeroFreeList = new HashSet<int>();

  /// <summary>
  /// Keyed by card tid, and rebuilt only when m_lastUpgradableCardSkillAndItemDirty is set.
  /// </summary>
  private Dictionary<int, NotifiableUpgradeCardSkillAndItem> m_lastUpgradableCardSkillAndItem = new Dictionary<int, NotifiableUpgradeCardSkillAndItem>();

  /// <summary>
  /// Challenge snapshots start at 0 and are overwritten on every UpdateUI.
  /// </summary>
  private int m_lastChallengeClearedTid;

  private int m_lastChallengeUnlockedMaxStage;

  /// <summary>
  /// Starts at -1, so the first reset time seen as elapsed raises Clan.
  /// </summary>
  private int m_lastClanResetDonationTime = -1;

  private int m_lastClanResetCardTime = -1;

  /// <summary>
  /// Resolved through LobbyController and null when none exists, which turns the static hooks and
  /// UpdateUIHelper into no-ops.
  /// </summary>
  public static LobbyArrowManager Instance {
    get {
      if (LobbyController.Instance == null) {
        return null;
      }

      return LobbyController.Instance.m_lobbyArrowManager;
    }
  }

  /// <summary>
  /// Entering the lobby forces the skill and item upgrade scan to run on the next UpdateUI.
  /// </summary>
  public void OnLobbyEnter() => SetDirtySkillAndItem();

  public static void IncItem() => SetDirtySkillAndItem();

  public static void IncHeroTier() => SetDirtySkillAndItem();

  public static void BuyNewHero() => SetDirtySkillAndItem();

  /// <summary>
  /// Every static hook funnels here. The scan through FindUpgradableHeroWithSkillAndItem in
  /// UpdateUI runs only after this flag is set.
  /// </summary>
  private static void SetDirtySkillAndItem() {
    if (Instance != null) {
      Instance.m_lastUpgradableCardSkillAndItemDirty = true;
    }
  }

  /// <summary>
  /// Clears both arena flags, so UpdateUI stops raising Arena until Update sees the timer at zero
  /// again.
  /// </summary>
  public void OnSuccessArenaResetTimer() {
    m_arenaResetNeed = false;
    m_arenaResetChecked = false;
  }

  /// <summary>
  /// Update only polls timers and badge data; it never calls UpdateUI or touches arrows.
  /// </summary>
  private void Update() {
    if (SoulzMain.IsChangingScene()) {
      return;
    }

    if (!SoulzMain.IsActiveScene(SceneName.lobby)) {
      return;
    }

    // Example: last check at 7.0 and Time.time at 12.3 gives 5.3, which is at least 5, so the
    // timer is read. This branch can only set m_arenaResetNeed to true, never back to false.
    if (Time.time - m_lastArenaResetCheckTime >= 5f) {
      m_lastArenaResetCheckTime = Time.time;
      if (GameUtil.GetRemainSeconds(eSoulTimeBaseUseType.ARENA) <= 0) {
        m_arenaResetNeed = true;
      }
    }

    // The badge timer starts at 0, so the first request goes out once Time.time is at least 60.
    if (Time.time - m_lastUpdateTimePromoBadge >= 60.0f) {
      m_lastUpdateTimePromoBadge = Time.time;
      // The callback stores the badge list and raises HiveNewsOrNotice for any NEWS or NOTICE
      // badge whose type matches "new" ignoring case. The arrow for it appears on a later
      // UpdateUI.
      NewHiveManager.Instance.GetPromotionBadge((_success, _badgeInfo) => {
        if (_success && _badgeInfo != null) {
          SoulzData.hiveData.promotionBadgeInfoList = _badgeInfo;
          foreach (PromotionBadgeInfo badgeInfo in _badgeInfo) {
            if (badgeInfo == null) {
              continue;
            }

            bool isNewsTarget = badgeInfo.target == PromotionBadgeTarget.NEWS || badgeInfo.target == PromotionBadgeTarget.NOTICE;
            if (isNewsTarget && badgeInfo.badgeType.EqualIgnoreCase("new")) {
              NotifyManager.Instance.SetNotify(eNotifyType.HiveNewsOrNotice);
            }
          }
        }
      });
    }
  }

  /// <summary>
  /// Static entry point that does nothing when no lobby is active.
  /// </summary>
  public static void UpdateUIHelper() {
    if (LobbyController.Instance != null && Instance != null) {
      Instance.UpdateUI();
    }
  }

  #region 업데이트

  private float m_lastUpdateTimePromoBadge;

  /// <summary>
  /// Set by the static hooks and cleared by UpdateUI right before the upgrade scan.
  /// </summary>
  private bool m_lastUpgradableCardSkillAndItemDirty;

  /// <summary>
  /// Every section follows the same order: build the current set, raise a flag for anything new,
  /// replace the snapshot, then show the arrow if the flag is set. This method never clears a
  /// notify flag, so once a flag is raised its arrow is shown again on every later call.
  /// </summary>
  public void UpdateUI() {
    const bool COMPLETE = true;

    // Hiding first leaves visible only the arrows whose flags are set during this call.
    HideArrowAll();

    // 메인 퀘스트
    QuestData curr_quest = SoulzData.GetMainQuest(index: 1);               // 메인으로 구분하지만 단련
    bool curr_quest_can_recv = (UIQuestGrid.isComplete(curr_quest) == COMPLETE);
    if (curr_quest != null) {
      // CurrentMission is raised once per quest tid. A quest that stays completable across calls
      // does not notify again.
      if (curr_quest_can_recv && m_lastCurrMissionTid != curr_quest.tid) {
        m_lastCurrMissionTid = curr_quest.tid;
        NotifyManager.Instance.SetNotify(eNotifyType.CurrentMission);
      }
    }

    if (NotifyManager.Instance.HasNotify(eNotifyType.CurrentMission)) {
      ShowArrow(eLobbyArrowID.current_mission);
    }

    {
      // 현재 가능한 가이드 미션 보상
      HashSet<int> currentGuideClaimTidList = new HashSet<int>();
      // Guide quests are the quest table rows whose QuestType equals eQuestType.Guide; the state
      // out-parameter is discarded.
      var guideQuestList = TBL.Container<TBL.DataTable.QuestManager, TBL.DataTable.Quest, int>.list.FindAll((it) => { return it.QuestType == (int) eQuestType.Guide; });
      guideQuestList.ForEach((it) => {
        int unused = 0;
        UICell_GuideMission.eState state = UICell_GuideMission.GuideQuestState(it, out unused);
        if (UICell_GuideMission.eState.Claim == state) {
          currentGuideClaimTidList.Add(it.ID);
        }
      });

      // 새로 활성화된 게 있어?
      foreach (var tid in currentGuideClaimTidList) {
        // A single new tid is enough to raise Event, so the loop stops at the first one.
        if (!m_lastGuideClaimList.Contains(tid)) {
          NotifyManager.Instance.SetNotify(eNotifyType.Event);
          break;
        }
      }

      // 저장
      m_lastGuideClaimList = currentGuideClaimTidList;

      // 레벨업 보상
      int levelUpRewardTid;
      // Only the tid reported by HasLevelUpReward is checked, and the set remembers it
      // permanently.
      bool hasLocalNotifyLevelUp = UICell_LvUpReward.HasLevelUpReward(out levelUpRewardTid);
      if (hasLocalNotifyLevelUp && !m_lastLevelUpClaimList.Contains(levelUpRewardTid)) {
        NotifyManager.Instance.SetNotify(eNotifyType.Event);
        m_lastLevelUpClaimList.Add(levelUpRewardTid);
      }

      // 복귀 이벤트
      {
        string event_name;
        // Any change of the returned event name raises Event once. Repeating the same name does
        // not.
        if (SoulzData.isExistRewardReturnReward(out event_name) && m_lastReturnEventName != event_name) {
          NotifyManager.Instance.SetNotify(eNotifyType.Event);
          m_lastReturnEventName = event_name;
        }

        // The event arrow covers the guide, level-up and return-event checks above, plus any Event
        // flag already set.
        if (NotifyManager.Instance.HasNotify(eNotifyType.Event)) {
          ShowArrow(eLobbyArrowID.event_panel);
        }

        // The mail arrow is shown only when the mailbox is unlocked. Its count is the size of
        // SoulzData.mail_list.
        if (!ContentsManager.Instance.IsLocked(eTitleMenuID.MailBox)) {
          if (NotifyManager.Instance.HasNotify(eNotifyType.Mail)) {
            ShowArrow(eLobbyArrowID.quick_menu_btn);
            ShowArrow(eLobbyArrowID.mail, SoulzData.mail_list.Count);
          }
        }
      }

      {
        // 현재 가능한 영웅 활성화
        HashSet<int> currentHeroList = new HashSet<int>();

        // 현재 가능한 승급/훈련
        Dictionary<int, NotifiableHeroTier> currentIncHeroTierList = new Dictionary<int, NotifiableHeroTier>();

        // 현재 인벤에 있는 영웅
        HashSet<int> currentStockList = new HashSet<int>();

        // Because of the continue statements, each card lands in at most one bucket, in priority
        // order: activatable, then trainable or tier-up, then in stock.
        foreach (var it in SoulzData.mainData.t_card.Values) {
          if (SoulzData.CanActivateHero(it)) {
            currentHeroList.Add(it.tid);
            continue;
          }

          HeroTrainableResult result;
          GameUtil.CanTrainableCard(it, out result);

          // 승급/훈련 가능
          if (result.state == eTrainableState.CanTierUp || result.state == eTrainableState.CanTrain) {
            // Only the card tid and tier are stored, and these fields are what the next call
            // compares with IsDifferent.
            NotifiableHeroTier notifyTarget = default(NotifiableHeroTier);
            notifyTarget.card_tid = it.tid;
            notifyTarget.card_tier = it.tier;
            currentIncHeroTierList.Add(notifyTarget.card_tid, notifyTarget);
            continue;
          }

          // 품절영웅 목록에 있고 해금했을때
          if (GameUtil.IsInStock(eMarketID.Temple, it.tid)) {
            currentStockList.Add(it.tid);
            continue;
          }
        }

        // Once one bucket raises HeroCollection, the later buckets skip their checks but still
        // overwrite their snapshots.
        bool hasnotify = false;

        // 품절
        if (!hasnotify) {
          foreach (var tid in currentStockList) {
            if (!m_lastInStockHeroList.Contains(tid)) {
              NotifyManager.Instance.SetNotify(eNotifyType.HeroCollection);
              hasnotify = true;
              break;
            }
          }
        }

        // The snapshot is stored even when a check was skipped. Example: if in-stock tid 5
        // notifies and activatable tid 9 is also new, tid 9 is remembered without notifying and
        // will not notify later.
        m_lastInStockHeroList = currentStockList;

        // 활성
        if (!hasnotify) {
          foreach (var tid in currentHeroList) {
            if (!m_lastCanActivateHeroList.Contains(tid)) {
              NotifyManager.Instance.SetNotify(eNotifyType.HeroCollection);
              hasnotify = true;
              break;
            }
          }
        }

        m_lastCanActivateHeroList = currentHeroList;

        // 승급/훈련
        if (!hasnotify) {
          foreach (var kvp in currentIncHeroTierList) {
            NotifiableHeroTier notifyTarget;
            // A card that is newly trainable always notifies. One already in the snapshot notifies
            // only when IsDifferent reports a change.
            if (!m_lastHeroTierList.TryGetValue(kvp.Key, out notifyTarget)) {
              NotifyManager.Instance.SetNotify(eNotifyType.HeroCollection);
              hasnotify = true;
              break;
            }

            if (notifyTarget.IsDifferent(kvp.Value)) {
              NotifyManager.Instance.SetNotify(eNotifyType.HeroCollection);
              break;
            }
          }
        }

        m_lastHeroTierList = currentIncHeroTierList;

        // Hero collection also lights the quick menu arrow, the same way the mail and achievement
        // arrows do.
        if (NotifyManager.Instance.HasNotify(eNotifyType.HeroCollection)) {
          ShowArrow(eLobbyArrowID.quick_menu_btn);
          ShowArrow(eLobbyArrowID.hero_collection);
        }
      }

      {
        // 현재 가능한 업적 보상
        HashSet<int> currentAchieveClaimList = SoulzData.GetCompleteAchieveQuestList();
        // Completed achievement tids come from SoulzData, and one new tid is enough to raise
        // AchieveQuest.
        foreach (int tid in currentAchieveClaimList) {
          if (!m_lastAchieveClaimList.Contains(tid)) {
            NotifyManager.Instance.SetNotify(eNotifyType.AchieveQuest);
            break;
          }
        }

        m_lastAchieveClaimList = currentAchieveClaimList;

        if (NotifyManager.Instance.HasNotify(eNotifyType.AchieveQuest)) {
          ShowArrow(eLobbyArrowID.quick_menu_btn);
          // The count shown is the number of currently complete achievements, not only the new
          // ones.
          ShowArrow(eLobbyArrowID.achieve_quest, m_lastAchieveClaimList.Count);
        }

        {
          // 아레나
          if (m_arenaResetNeed && !m_arenaResetChecked) {
            // Arena is raised on every call while a reset is needed and has not been checked.
            NotifyManager.Instance.SetNotify(eNotifyType.Arena);
          }

          // The arena arrow also requires that the Arena menu is unlocked.
          if (NotifyManager.Instance.HasNotify(eNotifyType.Arena) && !ContentsManager.Instance.IsLocked(eTitleMenuID.Arena)) {
            ShowArrow(eLobbyArrowID.arena);
          }
        }

        {
          // 현재 가능한 제작 보상
          HashSet<eSoulTimeBaseUseType> currentCraftClaimList = new HashSet<eSoulTimeBaseUseType>();
          // Each craft slot is claimable when it is not locked, is crafting, and its timer is at
          // or below zero. FreeTreasure uses CRAFT_1, Extraction uses CRAFT_2 and Crafting uses
          // CRAFT_3.
          bool is_lock = false;
          bool is_craft = false;

          float remain = 0f;

          is_lock = SoulzData.GetCraftState(eCraftSlotType.FreeTreasure) == eCraftState.Lock;
          is_craft = SoulzData.GetCraftState(eCraftSlotType.FreeTreasure) == eCraftState.Crafting;
          remain = GameUtil.GetRemainSeconds(eSoulTimeBaseUseType.CRAFT_1);
          if (!is_lock && is_craft && remain <= 0f) {
            currentCraftClaimList.Add(eSoulTimeBaseUseType.CRAFT_1);
          }

          is_lock = SoulzData.GetCraftState(eCraftSlotType.Extraction) == eCraftState.Lock;
          is_craft = SoulzData.GetCraftState(eCraftSlotType.Extraction) == eCraftState.Crafting;
          remain = GameUtil.GetRemainSeconds(eSoulTimeBaseUseType.CRAFT_2);
          if (!is_lock && is_craft && remain <= 0f) {
            currentCraftClaimList.Add(eSoulTimeBaseUseType.CRAFT_2);
          }

          is_lock = SoulzData.GetCraftState(eCraftSlotType.Crafting) == eCraftState.Lock;
          is_craft = SoulzData.GetCraftState(eCraftSlotType.Crafting) == eCraftState.Crafting;
          remain = GameUtil.GetRemainSeconds(eSoulTimeBaseUseType.CRAFT_3);
          if (!is_lock && is_craft && remain <= 0f) {
            currentCraftClaimList.Add(eSoulTimeBaseUseType.CRAFT_3);
          }

          // Craft is raised only when a slot becomes claimable that was not claimable on the
          // previous call.
          foreach (var type in currentCraftClaimList) {
            if (!m_lastCraftClaimList.Contains(type)) {
              NotifyManager.Instance.SetNotify(eNotifyType.Craft);
              break;
            }
          }

          // 저장
          m_lastCraftClaimList = currentCraftClaimList;

          // 등잔 뜸
          if (NotifyManager.Instance.HasNotify(eNotifyType.Craft)) {
            ShowArrow(eLobbyArrowID.craft);
          }
        }

        {
          // 훈련

          // 현재 가능한 훈련 보상
          HashSet<eTrainSlotNumber> currentTrainToClaimList = new HashSet<eTrainSlotNumber>();

          // 훈련 가능한 슬롯이 있는지
          bool hasTrainableSlot = false;
          bool isLock = false;
          bool isTraining = false;
          bool isEmpty = false;

          float remainTime = 0f;

          {
            // 영웅 보유했는지
            bool hasHero = false;
            // Finds the first card with gid not above 0, a hero tid, and CanTrain state. The
            // result gates the train arrow but not the Train notify.
            foreach (var it in SoulzData.mainData.t_card.Values) {
              if (it.gid > 0) {
                continue;
              }

              if (!DefineValue.IsHero(it.tid)) {
                continue;
              }

              HeroTrainableResult result;
              GameUtil.CanTrainableCard(it, out result);

              if (result.state != eTrainableState.CanTrain) {
                continue;
              }

              hasHero = true;
              break;
            }

            // Collects unlocked slots that are empty. A slot that becomes empty counts as news the
            // same way a finished slot does.
            HashSet<eTrainSlotNumber> emptySlotList = new HashSet<eTrainSlotNumber>();

            {
              isLock = SoulzData.GetTrainState(eTrainSlotNumber._1st) == eTrainState.Lock;
              isTraining = SoulzData.GetTrainState(eTrainSlotNumber._1st) == eTrainState.Training;
              isEmpty = SoulzData.GetTrainState(eTrainSlotNumber._1st) == eTrainState.Empty;

              remainTime = GameUtil.GetRemainSeconds(eSoulTimeBaseUseType.TRAIN_1);

              // A slot is claimable when it is training and its timer has run out. Locked and
              // empty slots are excluded.
              if (!isLock && !isEmpty) {
                if (isTraining && remainTime <= 0f) {
                  hasTrainableSlot = true;
                  currentTrainToClaimList.Add(eTrainSlotNumber._1st);
                }
              }

              if (!isLock) {
                if (isEmpty) {
                  emptySlotList.Add(eTrainSlotNumber._1st);
                }
              }
            }

            {
              isLock = SoulzData.GetTrainState(eTrainSlotNumber._2nd) == eTrainState.Lock;
              isTraining = SoulzData.GetTrainState(eTrainSlotNumber._2nd) == eTrainState.Training;
              isEmpty = SoulzData.GetTrainState(eTrainSlotNumber._2nd) == eTrainState.Empty;

              remainTime = GameUtil.GetRemainSeconds(eSoulTimeBaseUseType.TRAIN_2);

              if (!isLock && !isEmpty) {
                if (isTraining && remainTime <= 0f) {
                  hasTrainableSlot = true;
                  currentTrainToClaimList.Add(eTrainSlotNumber._2nd);
                }
              }

              if (!isLock) {
                if (isEmpty) {
                  emptySlotList.Add(eTrainSlotNumber._2nd);
                }
              }
            }

            // The third slot repeats the checks of the first two, using the TRAIN_3 timer.
            isLock = SoulzData.GetTrainState(eTrainSlotNumber._3rd) == eTrainState.Lock;
            isTraining = SoulzData.GetTrainState(eTrainSlotNumber._3rd) == eTrainState.Training;
            isEmpty = SoulzData.GetTrainState(eTrainSlotNumber._3rd) == eTrainState.Empty;

            remainTime = GameUtil.GetRemainSeconds(eSoulTimeBaseUseType.TRAIN_3);

            if (!isLock && !isEmpty) {
              if (isTraining && remainTime <= 0f) {
                hasTrainableSlot = true;
                currentTrainToClaimList.Add(eTrainSlotNumber._3rd);
              }
            }

            if (!isLock) {
              if (isEmpty) {
                emptySlotList.Add(eTrainSlotNumber._3rd);
              }
            }

            // Train is raised for a newly claimable slot here, or for a newly empty slot in the
            // loop below.
            foreach (var en in currentTrainToClaimList) {
              if (!m_lastTranClaimList.Contains(en)) {
                NotifyManager.Instance.SetNotify(eNotifyType.Train);
                break;
              }
            }

            // 저장
            m_lastTranClaimList = currentTrainToClaimList;

            foreach (var slotnumber in emptySlotList) {
              if (!m_lastTrainEmptySlotList.Contains(slotnumber)) {
                NotifyManager.Instance.SetNotify(eNotifyType.Train);
                break;
              }
            }

            // 저장
            m_lastTrainEmptySlotList = emptySlotList;

            // Even with Train set, the arrow stays hidden unless some owned hero can currently
            // train.
            if (hasHero && NotifyManager.Instance.HasNotify(eNotifyType.Train)) {
              ShowArrow(eLobbyArrowID.train);
            }
          }
        }

        {
          // 아이템 & 스킬 상점 무료
          List<ShopData> currentItemAndSkillList = new List<ShopData>();
          // Item and skill shop entries share one tid set, so a tid present in both shops is
          // tracked once.
          currentItemAndSkillList.AddRange(SoulzData.GetShopDataList(eMarketID.Item));
          currentItemAndSkillList.AddRange(SoulzData.GetShopDataList(eMarketID.Skill));

          HashSet<int> currentItemFreeList = new HashSet<int>();

          foreach (var it in currentItemAndSkillList) {
            if (it == null) {
              continue;
            }
            // Only entries that IsPriceFreeSkillAndItem reports as free are tracked. Null entries
            // are skipped.
            if (GameUtil.IsPriceFreeSkillAndItem(it)) {
              currentItemFreeList.Add(it.tid);
              continue;
            }
          }

          foreach (var tid in currentItemFreeList) {
            if (!m_lastMarketItemFreeList.Contains(tid)) {
              NotifyManager.Instance.SetNotify(eNotifyType.ItemShop);
              break;
            }
          }

          m_lastMarketItemFreeList = currentItemFreeList;

          // The item shop arrow also needs Market_Basic to be unlocked.
          if (NotifyManager.Instance.HasNotify(eNotifyType.ItemShop) && !ContentsManager.Instance.IsLocked(eTitleMenuID.Market_Basic)) {
            ShowArrow(eLobbyArrowID.Item_shop);
          }

          // 전당 무료
          List<ShopData> templeHeroList = new List<ShopData>();
          templeHeroList.AddRange(SoulzData.GetShopDataList(eMarketID.Temple));

          HashSet<int> currentTempleHeroFreeList = new HashSet<int>();

          foreach (var it in templeHeroList) {
            if (it == null) {
              continue;
            }
            // Temple entries for cards the player does not own are skipped before the price check.
            if (!SoulzData.HasCard(it.tid)) {
              continue;
            }
            if (GameUtil.IsPriceFreeTempleHero(it)) {
              currentTempleHeroFreeList.Add(it.tid);
              continue;
            }
          }

          // 새로 활성화된 게 있어?
          foreach (var tid in currentTempleHeroFreeList) {
            // Temple is raised when a newly free temple hero appears.
            if (!m_lastTempleHeroFreeList.Contains(tid)) {
              NotifyManager.Instance.SetNotify(eNotifyType.Temple);
              break;
            }
          }

          // 저장
          m_lastTempleHeroFreeList = currentTempleHeroFreeList;

          if (NotifyManager.Instance.HasNotify(eNotifyType.Temple)) {
            ShowArrow(eLobbyArrowID.temple);
          }
        }

        {
          // 스테이지
          int myChallengeTid = SoulzData.GetClearedChallengeTid();
          int currChallengeUnlockedMaxStage = ContentsManager.Instance.GetUnlockedSingleChallengeMax();
          // Example: with both snapshots at 0, a cleared tid of 12 and an unlocked max of 15 make
          // curr_cleared true and both values changed, so challenge is raised. The same values on
          // the next call do not notify.
          bool curr_cleared = myChallengeTid < currChallengeUnlockedMaxStage;
          bool challenge_hasnt_stage_num_cleared = m_lastChallengeClearedTid != myChallengeTid;
          bool challenge_unlocked_max_changed = m_lastChallengeUnlockedMaxStage != currChallengeUnlockedMaxStage;
          if (curr_cleared) {
            if (challenge_hasnt_stage_num_cleared || challenge_unlocked_max_changed) {
              NotifyManager.Instance.SetNotify(eNotifyType.challenge);
            }
          }

          // Both snapshots are updated whether or not a notify was raised.
          m_lastChallengeClearedTid = myChallengeTid;
          m_lastChallengeUnlockedMaxStage = currChallengeUnlockedMaxStage;

          if (NotifyManager.Instance.HasNotify(eNotifyType.challenge)) {
            ShowArrow(eLobbyArrowID.challenge);
          }
        }

        {
          // 친구
          if (NotifyManager.Instance.HasNotify(eNotifyType.Friend)) {
            ShowArrow(eLobbyArrowID.friend);
          }
        }

        {
          // 하이브 공지, 소식
          if (NotifyManager.Instance.HasNotify(eNotifyType.HiveNewsOrNotice)) {
            ShowArrow(eLobbyArrowID.bottom_panel_hive_btn);
            ShowArrow(eLobbyArrowID.hiveNewOrNotice);
          }
        }

        {
          // 보물, 비전
          if (m_lastUpgradableCardSkillAndItemDirty) {
            // The flag is cleared before scanning, so each hook call triggers exactly one scan.
            m_lastUpgradableCardSkillAndItemDirty = false;

            List<NotifiableUpgradeCardSkillAndItem> arr = SoulzData.FindUpgradableHeroWithSkillAndItem();
            foreach (var it in arr) {
              NotifiableUpgradeCardSkillAndItem temp;
              // A new card tid or a changed entry raises Inven, and one hit is enough.
              if (!m_lastUpgradableCardSkillAndItem.TryGetValue(it.card_tid, out temp)) {
                NotifyManager.Instance.SetNotify(eNotifyType.Inven);
                break;
              }

              if (temp.IsDifferent(it)) {
                NotifyManager.Instance.SetNotify(eNotifyType.Inven);
                break;
              }
            }

            // The snapshot is rebuilt from the full scan result, not merged with the old one.
            m_lastUpgradableCardSkillAndItem.Clear();
            arr.ForEach(it => { m_lastUpgradableCardSkillAndItem.Add(it.card_tid, it); });
          }

          if (NotifyManager.Instance.HasNotify(eNotifyType.Inven)) {
            ShowArrow(eLobbyArrowID.inven);
          }
        }

        {
          // 길드 
          bool is_top = (SoulzData.mainData.t_user.clan_uid > 0);

          if (is_top) {
            int n_reset_donation = SoulzData.mainData.t_user.clan_card_reset_time + 1;       // 다음 초기화 되는 시간
            // Example: a reset time of 1000 gives next 1001, and a server time of 1001 leaves 0.
            // Clan is raised if 1000 was not the last reset time seen.
            int n_remainSecond_donation = n_reset_donation - SoulzData.ServerTimeSeconds;
            if (n_remainSecond_donation <= 0) {
              if (m_lastClanResetDonationTime != SoulzData.mainData.t_user.clan_card_reset_time) {
                NotifyManager.Instance.SetNotify(eNotifyType.Clan);
              }

              m_lastClanResetDonationTime = SoulzData.mainData.t_user.clan_card_reset_time;
            }
          }

          if (is_top) {
            // Only the first entry of clanCards is checked, and only when the list is non-null,
            // non-empty and its first element is non-null.
            if (SoulzData.clanCards != null && SoulzData.clanCards.Count > 0 && SoulzData.clanCards[0] != null) {
              var card = SoulzData.clanCards[0];

              int n_reset_card = card.next_reset_time + 1;                               // 다음 초기화 되는 시간
              int n_remainSecond_card = n_reset_card - SoulzData.ServerTimeSeconds;
              if (n_remainSecond_card <= 0) {
                if (m_lastClanResetCardTime != card.next_reset_time) {
                  NotifyManager.Instance.SetNotify(eNotifyType.Clan);
                }

                // Recorded only once the reset time has passed, so a card whose reset is still
                // pending notifies later.
                m_lastClanResetCardTime = card.next_reset_time;
              }
            }
          }

          if (NotifyManager.Instance.HasNotify(eNotifyType.Clan)) {
            ShowArrow(eLobbyArrowID.clan);
          }
        }
      }
    }
  }

  /// <summary>
  /// Registers a marker under its ArrowID, creating the list on first use. It then drops every
  /// marker whose root is null, the new one included, walking backward so RemoveAt does not skip
  /// elements.
  /// </summary>
  public void AddToArrowList(LobbyArrowInfo _arrow_info) {
    List<LobbyArrowInfo> arrowList = null;
    if (!m_arrowMarkerDic.TryGetValue(_arrow_info.ArrowID, out arrowList)) {
      arrowList = new List<LobbyArrowInfo>();
      m_arrowMarkerDic.Add(_arrow_info.ArrowID, arrowList);
    }

    arrowList.Add(_arrow_info);

    for (int i = arrowList.Count - 1; i >= 0; --i) {
      if (arrowList[i].IsNullArrowRoot()) {
        arrowList.RemoveAt(i);
      }
    }
  }

  #endregion 업데이트

  #region 화살표

  private void ShowArrow(eLobbyArrowID _arrow_id) {
    // A count of -1 is passed when the arrow shows no number.
    ShowArrowProcess(_arrow_id, -1);
  }

  private void ShowArrow(eLobbyArrowID _arrow_id, int _arrow_count) {
    ShowArrowProcess(_arrow_id, _arrow_count);
  }

  /// <summary>
  /// An id with no registered markers is silently ignored.
  /// </summary>
  private void ShowArrowProcess(eLobbyArrowID _arrow_id, int _arrow_count) {
    List<LobbyArrowInfo> arrowList = null;
    m_arrowMarkerDic.TryGetValue(_arrow_id, out arrowList);
    if (arrowList == null) {
      return;
    }

    arrowList.ForEach((_arrow_info) => { _arrow_info.ShowArrow(_arrow_count); });
  }

  private void HideArrowAll() {
    foreach (var it in m_arrowMarkerDic.Values) {
      it.ForEach((_arrow_info) => { _arrow_info.HideArrow(); });
    }
  }

  private void HideArrow(eLobbyArrowID _arrow_id) {
    List<LobbyArrowInfo> arrowList = null;
    m_arrowMarkerDic.TryGetValue(_arrow_id, out arrowList);
    if (arrowList == null) {
      return;
    }

    arrowList.ForEach((_arrow_info) => { _arrow_info.HideArrow(); });
  }

  #endregion 화살표


  // 전당 무료 확인용
  private bool TempleHasLeftFreeHero() {
    // Looks up price row 4007 on every iteration and prices purchase index buy_cnt - 1. Returns
    // true at the first owned card that is below max_cnt and priced at or below 0.
    Dictionary<int, Net.ShopData> shop_temple = SoulzData.mainData.t_shop[(int) eMarketID.Temple];
    if (shop_temple == null) {
      return false;
    }

    bool result = false;
    foreach (var item in shop_temple) {
      var price = TBL.Container<TBL.DataTable.PriceManager, TBL.DataTable.Price, int>.GetData(4007);

      int price_soul = price.GetPrice(item.Value.buy_cnt - 1, 1);
      if (SoulzData.HasCard(item.Value.tid)) {
        if (item.Value.buy_cnt >= item.Value.max_cnt) {
          continue;
        }
        if (price_soul <= 0) {
          result = true;
          break;
        }
      }
    }

    return result;
  }
}
