/*
 * Keeps the client's game state in static fields, rooted at the login acknowledgement held in
 * mainData, and offers read and write helpers over it for currencies, experience, items, cards,
 * decks, quests, friends, clans, crafting and training slots, shops and timed events. Most methods
 * read or write mainData.t_user or one of mainData's tables directly, so mainData must be assigned
 * before they run. Server time is kept as the last server millisecond timestamp plus the local UTC
 * ticks recorded when it was set, and the arena, clan-cache and hot-time helpers derive from that
 * clock. Setters that change visible values push the change to UIManager, NotifyManager,
 * LobbyArrowManager or ContentsManager right after writing. Game table rows are read through the
 * generic Container accessors keyed by table id.
 */
using static Net;
using System;
using System.Collections.Generic;
using System.Linq;
using TBL;
using TBL.DataTable;
using TBL.TermGoods;
using UnityEngine;

public static class SoulzData 
{

    /// <summary>
    /// Root of all per-user state; t_user, t_item, t_card, t_deck, t_quest, t_craft, t_train,
    /// t_shop and t_user_shop are read through it, so it must be set before almost any other member
    /// is used.
    /// </summary>
    public static LoginAck mainData;
        
    /// <summary>
    /// Stays null until assigned; DeleteFriend, IsMyFriend and GetFriendCount check for null, but
    /// GetFriendStatus, AddFriend, UpdateFriend and OnlineFriendCount index it directly, so callers
    /// of those need a loaded list.
    /// </summary>
    public static List<UserData> friend_list = null;
    public static List<UserData> friend_request_list = null;

    /// <summary>
    /// Filled by SetMailList in descending key order and shrunk by RemoveMail; it is cleared and
    /// rebuilt on every SetMailList call.
    /// </summary>
    public static List<MailData> mail_list = new List<MailData>();

    //유니온 세력 데이터
    public static List<ClanCard> clanCards = new List<ClanCard>();

    public static NewHiveData hiveData = new NewHiveData();
    public static List<LimitedItemData> limited_items = new List<LimitedItemData>();
    public static List<SpecialItemData> new_special_items = new List<SpecialItemData>();
    public static GetRankTotalBackupAck m_RankTotalBackup = null;
    public static ReturnReward returnReward = null;
    /// <summary>
    /// Server time in whole seconds at which myClanData was last assigned, stamped by that
    /// property's setter from ServerTimeSeconds.
    /// </summary>
    public static int myClanDataTime = 0;

    /// <summary>
    /// Backing cache for myClanData; the property getter clears it when it no longer matches the
    /// user's current clan.
    /// </summary>
    public static ClanInfoData m_myClanData;
    public static ClanInfoData myClanData
    {
        get 
        {
            // If the user has left or changed clans since the cache was stored, the stale clan
            // data is dropped here so callers get null instead of another clan's data.
            if (m_myClanData != null && m_myClanData.clan_uid != mainData.t_user.clan_uid)
            {
                m_myClanData = null;
            }
            return m_myClanData; 
        }
        // Each assignment, including null, also records the current server second so callers can
        // tell how old the cached clan data is.
        set { m_myClanData = value; SoulzData.myClanDataTime = ServerTimeSeconds; }
    }

    //일주, 절기 이벤트
    static List<Hottime> hottime_list_Org = new List<Hottime>();
    /// <summary>
    /// Exposes only hot-time entries that currently resolve to a window through
    /// GetLocalHottimeDate, and returns null rather than an empty list when none do, so every
    /// caller checks for null.
    /// </summary>
    public static List<Hottime> hottime_list
    {
        get
        {
            if (hottime_list_Org != null)
            {
                List<Hottime> temp = hottime_list_Org;
                // FindAll builds a new list on each get, so callers never modify hottime_list_Org
                // through the returned list.
                List<Hottime> temp2 = temp.FindAll(x =>
                {
                    if (GetLocalHottimeDate(x) == null)
                    {
                        return false;
                    }
                    return true;
                });
                if (temp2.Count > 0)
                {
                    return temp2;
                }
            }
            return null;
        }
        // The setter stores the raw list unfiltered; filtering happens lazily on every read.
        set { hottime_list_Org = value; }
    }

    /// <summary>
    /// A null or empty argument is ignored, so the previous special items and their notification
    /// stay in place; otherwise the list is replaced wholesale and the ItemShop notification is
    /// raised.
    /// </summary>
    public static void SetNewSpecialItems(List<SpecialItemData> _items)
    {
        if (_items == null || _items.Count <= 0)
        {
            return;
        }

        new_special_items.Clear();
        new_special_items.AddRange(_items);
        NotifyManager.Instance.SetNotify(eNotifyType.ItemShop);
    }

    /// <summary>
    /// Local UTC tick count captured when ServerTime was last assigned; ServerTime measures elapsed
    /// local time from this point.
    /// </summary>
    static long m_syncTicks = 0;
    public static double ServerTime
    {
        get
        {
            // Server time is extrapolated: the stored server milliseconds plus the local time
            // elapsed since the last sync. Example: set to 1,000,000 ms, read 2.5 s later, returns
            // 1,002,500.
            double msec = mainData.server_time + TimeSpan.FromTicks(DateTime.UtcNow.Ticks - m_syncTicks).TotalMilliseconds;
            return msec;
        }
        // Writing records the local tick and the server value together, so the next read starts
        // extrapolating from exactly this moment.
        set { m_syncTicks = DateTime.UtcNow.Ticks; mainData.server_time = value; }
    }

    /// <summary>
    /// Converts the extrapolated millisecond server time into a DateTime via Util; the hot-time
    /// window code uses it as "now".
    /// </summary>
    public static DateTime ServerUTCNow()
    {
        return Util.ConvertFromUnixTimestampMilliSec(ServerTime);
    }

    /// <summary>
    /// Rebuilds mail_list from the server dictionary, newest key first, and immediately claims any
    /// clan-subtype mail through Net so it disappears from the list once the claim succeeds.
    /// </summary>
    public static void SetMailList(Dictionary<int, MailData> maillist)
    {
        mail_list.Clear();
        // Keys are sorted ascending and then reversed, giving descending order; keys 3, 7, 5
        // produce mail order 7, 5, 3.
        List<int> sortedlist = maillist.Keys.ToList();
        sortedlist.Sort();
        sortedlist.Reverse();

        foreach (int key in sortedlist)
        {
            mail_list.Add(maillist[key]);

            // The mail is added to mail_list before the claim request goes out, so RemoveMail in
            // the callback finds it and takes it out again.
            if (maillist[key].mail_sub_type == (int)eMailType.Clan)
            {
                //유니온 초대 메일 이라면
                Net.Instance.MailReward(maillist[key].mail_id, false, (ack) =>
                {
                    // A null acknowledgement leaves the mail in mail_list; only a successful claim
                    // removes it and shows the reward popup built from the reward's table name and
                    // count.
                    if (ack != null)
                    {
                        RemoveMail(maillist[key].mail_id);

                        SkillAndItem tbl_skillandItem = Container<SkillAndItemManager, SkillAndItem, int>.GetData(ack.reward.tid);
                        string title = TableUtil.GetString((int)(TBL.Define.eString_Define.Proposal_Mail_4));
                        string content = Util.Format(TableUtil.GetString((int)(TBL.Define.eString_Define.Proposal_Mail_3)), UIUtil.ToPriceString(ack.reward.reward_count), TableLocalize.Text_Name(tbl_skillandItem));

                        UIPopUpAward_Small_New.ShowUIHelper(ack.reward, title, content, 0, () =>
                        {
                            UIManager.Instance.ManagedRefresh();
                        });
                    }
                });
            }
        }
    }

    /// <summary>
    /// A return reward counts as present only when the object exists and its rid is positive.
    /// </summary>
    public static bool isExistReturnReward()
    {
        if (returnReward != null && returnReward.rid > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Reports whether any refund tier is claimable: its criteria must be above what the user has
    /// already reached in return_reward_value and at or below the total_use accumulated.
    /// </summary>
    public static bool isExistRewardReturnReward(out string _eventName)
    {
        // The name is filled as soon as a return reward exists, even if the method then returns
        // false because no tier qualifies.
        _eventName = string.Empty;

        if (isExistReturnReward() == false)
        {
            return false;
        }
        _eventName = returnReward.refund_event_name;

        for (int i = 0; i < returnReward.refund_list.Count; ++i)
        {
            // Example: criteria 100, 300, 500, return_reward_value 100, total_use 350; 100 is not
            // above 100, 300 is above 100 and at most 350, so the method returns true.
            if (returnReward.refund_list[i].refund_criteria > mainData.t_user.return_reward_value)
            {
                if (returnReward.refund_list[i].refund_criteria <= returnReward.total_use)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Removes only the first mail with the given id; an unknown id leaves the list unchanged.
    /// </summary>
    public static void RemoveMail(long mail_id)
    {
        int index = mail_list.FindIndex((it) => { return (it.mail_id == mail_id); });
        if (index < 0)
        {
            return;
        }

        mail_list.RemoveAt(index);
    }

    public static int ServerTimeSeconds
    {
        // Truncates the extrapolated server milliseconds to whole seconds; 1,002,500 ms gives
        // 1002. Arena reset checks and the clan-cache stamp compare against this value.
        get { return (int)(TimeSpan.FromMilliseconds(ServerTime).TotalSeconds); }
    }

    //entry_point에서 얻어온 정보 : 세력레벨
    public static int GetUnionLevel(eUnion _hero_category)
    {
        // An eUnion value outside the five handled ones yields 0.
        int level = 0;
        if (_hero_category == eUnion.Western)
        {
            level = mainData.t_user.west_lv;
        }
        else if (_hero_category == eUnion.Eastern)
        {
            level = mainData.t_user.east_lv;
        }
        else if(_hero_category == eUnion.Olympus)
        {
            level = mainData.t_user.olympus_lv;
        }
        else if (_hero_category == eUnion.Fantasy)
        {
            level = mainData.t_user.fantasy_lv;
        }
        else if (_hero_category == eUnion.Dark)
        {
            level = mainData.t_user.dark_lv;
        }

        // Negative stored levels are reported as 0, so callers always see a non-negative level.
        if (level < 0)
            level = 0;

        return level;
    }

    /// <summary>
    /// Writes the level as given, without the clamp GetUnionLevel applies on read; an unhandled
    /// eUnion value changes nothing.
    /// </summary>
    public static void SetUnionLevel(eUnion _hero_category, int _level)
    {
        if (_hero_category == eUnion.Western)
        {
            mainData.t_user.west_lv = _level;
        }
        else if (_hero_category == eUnion.Eastern)
        {
            mainData.t_user.east_lv = _level;
        }
        else if (_hero_category == eUnion.Olympus)
        {
            mainData.t_user.olympus_lv = _level;
        }
        else if (_hero_category == eUnion.Fantasy)
        {
            mainData.t_user.fantasy_lv = _level;
        }
        else if (_hero_category == eUnion.Dark)
        {
            mainData.t_user.dark_lv = _level;
        }
    }

    public static int GetSoulGold()
    {
        return mainData.t_user.soul_gold;
    }

    public static void AddSoulGold(int _add_value)
    {
        // Negative amounts are treated as 0, so this only ever raises gold: with 500 gold, adding
        // -50 writes 500 back, and adding 50 writes 550.
        int origin_gold = mainData.t_user.soul_gold + Math.Max(0, _add_value);
        SetSoulGold(origin_gold);
    }

    /// <summary>
    /// Overwrites gold with an absolute value and returns the change: from 500 to 420 it returns
    /// -80.
    /// </summary>
    public static int SetSoulGold(int _value)
    {
        int origin_gold = mainData.t_user.soul_gold;
        mainData.t_user.soul_gold = _value;
        int result_add_value = _value - origin_gold;

        // The UI update receives both old and new values; it is skipped when no UIManager instance
        // exists, as during startup, and the stored value changes either way.
        if (UIManager.Instance != null)
        {
            UIManager.Instance.SetGold(origin_gold, _value);
        }
        
        return result_add_value;
    }

    /// <summary>
    /// Same pattern as SetSoulGold for soul stone, but no delta is returned.
    /// </summary>
    public static void SetSoulStone(int _value)
    {
        int origin_stone = mainData.t_user.soul_stone;
        mainData.t_user.soul_stone = _value;

        if (UIManager.Instance != null)
        {
            UIManager.Instance.SetStone(origin_stone, _value);
        }
    }

    /// <summary>
    /// Like AddSoulGold, a negative amount is clamped to 0 and the current stone count is written
    /// back unchanged.
    /// </summary>
    public static void AddSoulStone(int _add_value)
    {
        int origin_stone = mainData.t_user.soul_stone + Math.Max(0, _add_value);
        SetSoulStone(origin_stone);
    }

    /// <summary>
    /// Soul medals have no UI notification; only the stored value changes.
    /// </summary>
    public static void SetSoulMedal(int _value)
    {
        mainData.t_user.soul_medal = _value;
    }

    /// <summary>
    /// Negative amounts add nothing, matching the other Add helpers.
    /// </summary>
    public static void AddSoulMedal(int _add_value)
    {
        mainData.t_user.soul_medal += Math.Max(0, _add_value);
    }

    public static int getUserGrade(int exp)
    {
        for (int grade = 1; grade <= 30;grade++)
		{
            // Each grade's TotalTimeAtGrade acts as the exclusive upper experience bound of that
            // grade; the first grade whose bound exceeds exp is returned. Example: bounds 100 and
            // 300 for grades 1 and 2 and exp 150 give grade 2. Rows 1 to 30 must exist in the
            // table.
            if (exp < Container<UserGradeManager, UserGrade, int>.map[grade].TotalTimeAtGrade)
            {
                return grade;
            }
		}
        // Experience at or above grade 30's bound stays capped at grade 30.
        return 30;
    }

    /// <summary>
    /// Shorthand that always checks for a level-up after adding experience.
    /// </summary>
    public static void AddExp(int _add_value, System.Action _endAction)//경험치는 자동으로 레벨업한다.
    {
        AddExp(_add_value, true, _endAction);
    }

    public static int GetSoldierNum(CardData data)
    {
        if (data == null)
        {
            return 0;
        }

        Card card_tbl = Container<CardManager, Card, int>.GetData(data.tid);
        // Cards whose table SectionType is 3 take their soldier count from the row of their
        // base_id instead of their own tid.
        if (card_tbl.SectionType == 3)
        {
            card_tbl = Container<CardManager, Card, int>.GetData(data.base_id);
        }

        // The table soldier count is scaled by the card's tier and training count through
        // GameUtil.CalTrainHP to produce the returned number.
        int health = GameUtil.CalTrainHP(DataTableExtention.GetSoldierNum(card_tbl), data.tier, data.training_cnt);

        return health;
    }

    public static void AddExp(int _add_value, bool _checkLevelUp, System.Action _endAction)//경험치는 자동으로 레벨업한다.
    {
        // Zero experience skips the effect and the level check but still runs the end action, so
        // callers' continuations always fire.
        if (_add_value == 0)
        {
            if (_endAction != null) { _endAction(); }
            return;
        }

        // Negative amounts leave exp unchanged here and PlayAddExpEffect ignores them, yet the
        // level check below still runs.
        mainData.t_user.exp += Math.Max(0, _add_value);
        PlayAddExpEffect(_add_value);

        int grade = getUserGrade(mainData.t_user.exp);

        // With _checkLevelUp false the end action runs at once; otherwise CheckLevelUp decides
        // whether it runs now or is handed to the level-up popup.
        if (_checkLevelUp)
        {
            CheckLevelUp(_endAction);
        }
        else
        {
            if (_endAction != null) { _endAction(); }
        }
    }

    public static void CheckLevelUp(System.Action _endAction)//경험치는 자동으로 레벨업한다.
    {
        int grade = getUserGrade(mainData.t_user.exp);

        // Any difference between the grade derived from exp and the stored grade triggers the
        // update, downward as well as upward.
        if (grade != mainData.t_user.user_grade)
        {
            int origin_user_grade = mainData.t_user.user_grade;
            
            mainData.t_user.user_grade = grade;
            // The clan ticket count is reset to the new grade's ClanTicketMax, not added to.
            mainData.t_user.clan_ticket = Container<UserGradeManager, UserGrade, int>.map[grade].ClanTicketMax;

            // The end action is passed to the popup instead of being invoked here, so in this
            // branch its timing is left to the popup.
            UIPopUp_UserLV_Up.ShowUIHelper(origin_user_grade, mainData.t_user.user_grade, _endAction);

            ContentsManager.Instance.UpdateNewUnlocked();
            if (SoulTimeBaseListener.Instance != null)
            {
                SoulTimeBaseListener.Instance.Init(mainData.t_user.user_grade);
            }
            UIManager.Instance.TitleTopRefresh();
        }
        else
        {
            if (_endAction != null) { _endAction(); }
        }
    }

    /// <summary>
    /// Shows a particle burst from the experience currency icon for positive amounts only.
    /// </summary>
    public static void PlayAddExpEffect(int _add_value)
    {
        if (_add_value <= 0)
            return;


        GameObject eff_go = SingletonDestroy<EffectInstance>.Instance.FireLocal(939, UIManager.Instance.transform, Vector3.zero,false);
        eff_go.transform.position = UIManager.Instance.GetCurrencyIconPosition(PriceType.Exp);
        ParticleSystem ps = eff_go.transform.FindChild<ParticleSystem>("particle");
        ParticleSystem.EmissionModule ps_emission = ps.emission;
        // The burst count is capped at 50 particles: adding 120 exp emits 50, adding 7 emits 7.
        ParticleSystem.Burst[] bursts = { new ParticleSystem.Burst(0.0f, (short)Mathf.Min(50, _add_value)) };
        ps_emission.SetBursts(bursts);
    }

    /// <summary>
    /// reward_type 1 is routed to IncItem and 2 to AddCard; any other type or a null reward is
    /// ignored.
    /// </summary>
    public static void AddRewardItem(RewardData _add_reward)
    {
        if (_add_reward == null)
            return;

        if (_add_reward.reward_type == 1)//Item
        {
            IncItem(_add_reward);
        }
        else if (_add_reward.reward_type == 2)//Card
        {
            AddCard(_add_reward.card_info);
        }
    }

    public static class MailReceiveType
    {
        public const int MailIconType = 0;    // value not known; 0 keeps the item's own icon
    }

    public static string GetMailIconPath(int item_id, int fix_item_id = 0)
    {
        // An explicit fix_item_id overrides everything; otherwise skill tids and item tids are
        // mapped to the shared Skill and Item ids, and any other id is looked up as is.
        if (fix_item_id > 0)
        {
            item_id = fix_item_id;
        }
        else if (DefineValue.IsSkillTid(item_id))
        {
            item_id = UserItemID.Skill;
        }
        else if (DefineValue.IsItemTid(item_id))
        {
            item_id = UserItemID.Item;
        }

        SkillAndItem item_table = Container<SkillAndItemManager, SkillAndItem, int>.GetData(item_id);
        return item_table.Icon;
    }

    #region Char
    /// <summary>
    /// Stores both soul time values as given, with no clamping or notification.
    /// </summary>
    public static void SetSoulTimeBase(int _value, int extra)
    {
        mainData.t_user.soul_time_base = _value;
        mainData.t_user.soul_time_extra = extra;
    }
    #endregion

    #region Arena
    public static void SetArenaResetTime(int _value)
    {
        mainData.t_user.arena_reset_time = _value;
    }
    #endregion

    #region Market - Shop
    /// <summary>
    /// Only reset_time1 is written here; SetShopResetTime routes markets 1, 2 and 3 through this
    /// same field.
    /// </summary>
    public static void SetMarketResetTime(int _value)
    {
        mainData.t_user_shop.reset_time1 = _value;//상점리셋 시간
    }
    #endregion

    #region TempleShop - Shop
    /// <summary>
    /// When the new temple reset time is earlier than the stored one, the temple entries currently
    /// marked unlocked in PlayerPrefsManager are collected first, the new time is stored, and the
    /// same keys are marked unlocked again afterwards.
    /// </summary>
    public static void SetTempleResetTime(int _value)
    {
        if (mainData.t_user_shop.reset_time4 > _value)
        {
            // The unlocked keys must be read before reset_time4 changes and written back after it,
            // which is why the write sits between the two loops.
            List<int> save_unlock = new List<int>();

            foreach (KeyValuePair<int, ShopData> pair in mainData.t_shop[(int)eMarketID.Temple])
            {
                if (PlayerPrefsManager.GetUnLockTemple(pair.Key) == true)
                {
                    save_unlock.Add(pair.Key);
                }
            }

            mainData.t_user_shop.reset_time4 = _value;

            foreach (int save in save_unlock)
            {
                PlayerPrefsManager.SetUnLockTemple(save);
            }
        }
        else
        {
            // A later or equal reset time is stored directly, without touching the unlock flags.
            mainData.t_user_shop.reset_time4 = _value;
        }
    }
    #endregion

    #region Arena

    /// <summary>
    /// Math.Abs makes the sign irrelevant: both 2 and -2 subtract 2. The count is not floored, so
    /// it can fall below zero.
    /// </summary>
    public static void DecArenaTicket(int _dec_value)
    {
        mainData.t_user.arena_ticket -= Math.Abs(_dec_value);
    }

    /// <summary>
    /// Same rule as DecArenaTicket: the absolute value is subtracted and no floor is applied.
    /// </summary>
    public static void DecWatchTicket(int _dec_value)
    {
        mainData.t_user.watch_ticket -= Math.Abs(_dec_value);
    }

    public static bool HasArenaTicket()
    {
        return mainData.t_user.arena_ticket > 0;
    }

    /// <summary>
    /// True once the extrapolated server second reaches the stored arena_reset_time; both are whole
    /// seconds.
    /// </summary>
    public static bool canResetArena()
    {
        return ServerTimeSeconds >= mainData.t_user.arena_reset_time;
    }
    #endregion

    /// <summary>
    /// Clearing the last cid also switches BattleNet back to the plain battle login packet, so both
    /// must change together.
    /// </summary>
    public static void ClearLastCid()
    {
        mainData.t_user.last_cid = string.Empty;
        
        BattleNet.Instance.m_LoginType = BattleNetPacketSend.BattleLogin;
    }

    /// <summary>
    /// Slot index 1 to 3 selects end_time1 to end_time3; any other index leaves end_time at 0
    /// before the comparison.
    /// </summary>
    public static bool CheckEndCraft(int index)
    {
        int end_time = 0;
        if (index == 1)
        {
            end_time = mainData.t_craft.end_time1;
        }
        if (index == 2)
        {
            end_time = mainData.t_craft.end_time2;
        }
        if (index == 3)
        {
            end_time = mainData.t_craft.end_time3;
        }

        TimeSpan ts = Util.GetTimeDiffFromNow(end_time);

        // A time difference of zero or less means the craft end time has been reached.
        return ts.TotalSeconds <= 0;
    }

    /// <summary>
    /// Same slot selection and end test as CheckEndCraft, applied to the training end times.
    /// </summary>
    public static bool CheckEndTrain(int index)
    {
        int end_time = 0;
        if (index == 1)
        {
            end_time = mainData.t_train.end_time1;
        }
        if (index == 2)
        {
            end_time = mainData.t_train.end_time2;
        }
        if (index == 3)
        {
            end_time = mainData.t_train.end_time3;
        }

        TimeSpan ts = Util.GetTimeDiffFromNow(end_time);

        return ts.TotalSeconds <= 0;
    }

    #region Deck

    #region deck
    /// <summary>
    /// Counts only normal decks, type 0 or below, that have a positive uid; arena decks with a
    /// positive type are skipped.
    /// </summary>
    public static int GetUnlockedDeckCount()
    {
        int unlockedCount = 0;
        foreach (var item in mainData.t_deck.Values)
        {
            if(item.type > 0)
                continue;

            if (item.uid > 0)
                unlockedCount++;
        }
        return unlockedCount;
    }
    #endregion
    #endregion

    #region Shop : Shop Time
    /// <summary>
    /// Markets 1, 2 and 3 all update the shared reset_time1, market 4 updates the temple time, and
    /// any other id is ignored.
    /// </summary>
    public static void SetShopResetTime(int market_id, int new_shop_reset_time)
    {
        if (market_id == 1)
        {
            SetMarketResetTime(new_shop_reset_time);
        }
        else if (market_id == 2)
        {
            SetMarketResetTime(new_shop_reset_time);
        }
        else if (market_id == 3)
        {
            SetMarketResetTime(new_shop_reset_time);
        }
        else if (market_id == 4)
        {
            SetTempleResetTime(new_shop_reset_time);
        }
    }
    #endregion

    #region Friend
    public static int GetFriendStatus(ulong user_uid)
    {
        // Returns -1 when the user is not in friend_list, otherwise the stored friendship status
        // code.
        int find_index = friend_list.FindIndex((it) => { return (it.user_uid == user_uid); });
        if (find_index < 0)
        {
            return -1;
        }

        return friend_list[find_index].status;
    }

    /// <summary>
    /// The checks are ordered: self, then strangers, then pending friendships, then battle mode,
    /// then plain online status; an earlier match hides all later ones.
    /// </summary>
    public static FriendState GetFriendState(UserData ud)
    {
        if (ud.user_uid == SoulzData.mainData.t_user.user_uid)
        {
            return FriendState.OnLine;
        }
        else if (IsMyFriend(ud.user_uid) == false && isMyClanMember(ud.clan_uid) == false)
        {
            return FriendState.Offline;
        }

        // A friend entry whose status is anything but accepted shows as a cancelled request unless
        // the user is also a clanmate.
        if (GetFriendStatus(ud.user_uid) != FriendStatus.REQUEST_RESPONSE_ACCEPT && isMyClanMember(ud.clan_uid) == false)
        {
            return FriendState.FriendRequestCancel;
        }
        
        // battle_mode is compared as an exact string, so an unlisted mode falls through to the
        // online check.
        if (ud.battle_mode == "replay")
        {
            return FriendState.OnReplay;
        }
        else if (ud.battle_mode == "free_battle" || ud.battle_mode == "battle" || ud.battle_mode == "arena" || ud.battle_mode == "single")
        {
            return FriendState.InBattle;
        }
        else if (ud.battle_mode == "observe")
        {
            return FriendState.InObserve;
        }
        else if (IsOnlineState(ud) == false)
        {
            return FriendState.Offline;
        }

        return FriendState.OnLine;
    }

    /// <summary>
    /// Same mode mapping as GetFriendState but without the friend checks; here a replaying member
    /// shows as OnLine instead of OnReplay.
    /// </summary>
    public static FriendState GetClanMemberState(ClanMemberData ud)       
    {
        if (ud.user_uid == SoulzData.mainData.t_user.user_uid)
        {
            return FriendState.OnLine;
        }

        if (ud.battle_mode == "replay")
        {
            return FriendState.OnLine;
        }
        else if (ud.battle_mode == "free_battle" || ud.battle_mode == "battle" || ud.battle_mode == "arena" || ud.battle_mode == "single")
        {
            return FriendState.InBattle;
        }
        else if (ud.battle_mode == "observe")
        {
            return FriendState.InObserve;
        }
        else if (ud.IsOnline() == false)
        {
            return FriendState.Offline;
        }

        return FriendState.OnLine;
    }

    public static bool isMyClanMember(int clan_uid)
    {
        // A clan_uid of 0 means no clan, so it never matches even when the local user also has
        // clan_uid 0.
        if (clan_uid == 0)
        {
            return false;
        }

        return mainData.t_user.clan_uid == clan_uid;
    }

    /// <summary>
    /// Self always counts as online; others must be accepted friends or clanmates before their own
    /// online flag is consulted.
    /// </summary>
    public static bool IsOnlineState(UserData ud)
    {
        if (ud.user_uid == SoulzData.mainData.t_user.user_uid)
        {
            return true;
        }

        if (GetFriendStatus(ud.user_uid) != FriendStatus.REQUEST_RESPONSE_ACCEPT && isMyClanMember(ud.clan_uid) == false)
        {
            return false;
        }

        return ud.IsOnline();
    }

    /// <summary>
    /// Counts entries passing IsOnlineState, so friends whose request is not accepted never count.
    /// </summary>
    public static int OnlineFriendCount()
    {
        int count = 0;
        friend_list.ForEach((it) =>
        {
            if (IsOnlineState(it) == true)
            {
                ++count;
            }

        });

        return count;
    }

    /// <summary>
    /// Null input and a uid already in friend_list are ignored, so the list holds at most one entry
    /// per uid.
    /// </summary>
    public static void AddFriend(UserData user_data)
    {
        if (user_data == null)
            return;

        if (IsMyFriend(user_data.user_uid) == true)
        {
            return;
        }

        friend_list.Add(user_data);
    }

    public static void UpdateFriend(FindUserInfo finfo)
    {
        for (int i = 0; i < friend_list.Count; ++i)
        {
            if (friend_list[i].user_uid == finfo.user_uid)
            {
                // A lookup result without a status code removes the friend; otherwise the stored
                // entry is updated in place. Only the first matching entry is handled.
                if (finfo.HasStatusCode() == false)
                {
                    friend_list.RemoveAt(i);
                }
                else
                {
                    friend_list[i].SetData(finfo);
                }
                break;
            }
        }
    }

    /// <summary>
    /// Any online mode other than lobby counts as battle here, including observe and replay.
    /// </summary>
    public static bool IsBattle(UserData ud)
    {
        return ud.IsOnline() == true && ud.battle_mode != "lobby";
    }

    public static bool IsObserve(UserData ud)
    {
        return ud.battle_mode == "observe";
    }
    #endregion

    #region Craft
    /// <summary>
    /// Slot types map to item_tid1 to item_tid3; any other type returns 0, which GetCraftState
    /// reads as an empty slot.
    /// </summary>
    public static int GetCraftItemTid(eCraftSlotType _craft_type)
    {
        if (_craft_type == eCraftSlotType.FreeTreasure)
        {
            return mainData.t_craft.item_tid1;
        }
        else if (_craft_type == eCraftSlotType.Extraction)
        {
            return mainData.t_craft.item_tid2;
        }
        else if (_craft_type == eCraftSlotType.Crafting)
        {
            return mainData.t_craft.item_tid3;
        }

        return 0;
    }

    //[강화하기] unix 
    public static int GetCraftEndTime(eCraftSlotType _craft_type)
    {
        // End times are stored per slot; an unhandled slot type returns 0.
        if (_craft_type == eCraftSlotType.FreeTreasure)
        {
            return mainData.t_craft.end_time1;
        }
        else if (_craft_type == eCraftSlotType.Extraction)
        {
            return mainData.t_craft.end_time2;
        }
        else if (_craft_type == eCraftSlotType.Crafting)
        {
            return mainData.t_craft.end_time3;
        }

        return 0;
    }

    /// <summary>
    /// An unhandled slot type leaves all three end times unchanged.
    /// </summary>
    public static void SetCraftEndTime(eCraftSlotType _craft_type, int _new_end_time)
    {
        if (_craft_type == eCraftSlotType.FreeTreasure)
        {
            mainData.t_craft.end_time1 = _new_end_time;
        }
        else if (_craft_type == eCraftSlotType.Extraction)
        {
            mainData.t_craft.end_time2 = _new_end_time;
        }
        else if (_craft_type == eCraftSlotType.Crafting)
        {
            mainData.t_craft.end_time3 = _new_end_time;
        }
    }

    public static eCraftState GetCraftState(eCraftSlotType _craft_type)
    {
        int item_tid = 0;
        if (_craft_type == eCraftSlotType.FreeTreasure)
        {
            item_tid = mainData.t_craft.item_tid1;
        }
        else if (_craft_type == eCraftSlotType.Extraction)
        {
            item_tid = mainData.t_craft.item_tid2;
        }
        else if (_craft_type == eCraftSlotType.Crafting)
        {
            item_tid = mainData.t_craft.item_tid3;
        }

        // The grade lock is checked first against the Grade row keyed by the slot type's numeric
        // value, so a slot below its TableOpenGrade reads as Lock whatever its stored item.
        if (mainData.t_user.user_grade < Container<GradeManager, Grade, int>.GetData((int)_craft_type).TableOpenGrade)
        {
            return eCraftState.Lock;
        }
        else if (item_tid < 0)
        {
            return eCraftState.Lock;
        }
        else if (item_tid == 0)
        {
            return eCraftState.Empty;
        }

        return eCraftState.Crafting;
    }

    /// <summary>
    /// 제작슬롯중 하나라도 작업중인게 있는지 여부
    /// </summary>
    /// <returns></returns>
    public static bool IsWorkingCraft()
    {
        // True when at least one of the three craft slots resolves to Crafting through
        // GetCraftState, so grade locks apply here too.
        bool bWorking = (GetCraftState(eCraftSlotType.FreeTreasure) == eCraftState.Crafting ||
            GetCraftState(eCraftSlotType.Crafting) == eCraftState.Crafting ||
            GetCraftState(eCraftSlotType.Extraction) == eCraftState.Crafting);

        return bWorking;
    }

    /// <summary>
    /// 현재 오픈된 제작슬롯 갯수
    /// </summary>
    /// <returns></returns>
    public static int GetCraftSlotOpenCount()
    {
        // Counts slots that are not Lock, giving a value from 0 to 3.
        int open_count = 0;

        if (GetCraftState(eCraftSlotType.FreeTreasure) != eCraftState.Lock)
        {
            open_count++;
        }

        if (GetCraftState(eCraftSlotType.Extraction) != eCraftState.Lock)
        {
            open_count++;
        }

        if (GetCraftState(eCraftSlotType.Crafting) != eCraftState.Lock)
        {
            open_count++;
        }

        return open_count;
    }
    #endregion

    #region Train
    /// <summary>
    /// Returns the card uid occupying the given altar slot, or 0 for an unhandled slot value.
    /// </summary>
    public static ulong GetTrainAltarUid(eTrainSlotNumber _train_slot_number)
    {
        if (_train_slot_number == eTrainSlotNumber._1st)
        {
            return mainData.t_train.card_uid1;
        }
        else if (_train_slot_number == eTrainSlotNumber._2nd)
        {
            return mainData.t_train.card_uid2;
        }
        else if (_train_slot_number == eTrainSlotNumber._3rd)
        {
            return mainData.t_train.card_uid3;
        }

        return 0;
    }

    public static int GetTrainEndTime(eTrainSlotNumber _train_slot_number)
    {
        if (_train_slot_number == eTrainSlotNumber._1st)
        {
            return mainData.t_train.end_time1;
        }
        else if (_train_slot_number == eTrainSlotNumber._2nd)
        {
            return mainData.t_train.end_time2;
        }
        else if (_train_slot_number == eTrainSlotNumber._3rd)
        {
            return mainData.t_train.end_time3;
        }

        return 0;
    }

    /// <summary>
    /// An unhandled slot value leaves all three end times unchanged.
    /// </summary>
    public static void SetTrainEndTime(eTrainSlotNumber _train_slot_number, int _new_end_time)
    {
        if (_train_slot_number == eTrainSlotNumber._1st)
        {
            mainData.t_train.end_time1 = _new_end_time;
        }
        else if (_train_slot_number == eTrainSlotNumber._2nd)
        {
            mainData.t_train.end_time2 = _new_end_time;
        }
        else if (_train_slot_number == eTrainSlotNumber._3rd)
        {
            mainData.t_train.end_time3 = _new_end_time;
        }
    }

    /// <summary>
    /// 훈련소 셋팅
    /// </summary>
    /// <param name="index"></param>
    /// <param name="uid"></param>
    /// <param name="time"></param>
    /// <param name="piece_cnt"></param>
    public static void SetTrainAltar(int index, ulong uid, int time, int piece_cnt)
    {
        // Index 1 to 3 selects the slot; any other index writes no slot but still reaches the
        // piece count update below.
        if (index == 1)
        {
            mainData.t_train.card_uid1 = uid;//카드가 만들어지는 중이면 카드 UID, 제작중이 아닌데 0 < 이면 잠금
            mainData.t_train.end_time1 = time;
        }
        else if (index == 2)
        {
            mainData.t_train.card_uid2 = uid;//카드가 만들어지는 중이면 카드 UID, 제작중이 아닌데 0 < 이면 잠금
            mainData.t_train.end_time2 = time;
        }
        else if (index == 3)
        {
            mainData.t_train.card_uid3 = uid;//카드가 만들어지는 중이면 카드 UID, 제작중이 아닌데 0 < 이면 잠금
            mainData.t_train.end_time3 = time;
        }


        // With a positive uid the piece count is written onto that card through the t_card
        // indexer, so the uid must already be in t_card or the indexer throws.
        if (uid > 0)
            mainData.t_card[uid].piece_cnt = piece_cnt;
    }

    /// <summary>
    /// 내가 훈련소를 돌리고 있는 카드인지 확인 합니다.
    /// </summary>
    /// <param name="card_uid"></param>
    /// <returns></returns>
    public static bool IsTranningCard(ulong card_uid)
    {
        // A uid of 0 never matches, so empty altar slots with uid 0 are never reported as
        // training.
        ulong[] arr_uids = { mainData.t_train.card_uid1, mainData.t_train.card_uid2, mainData.t_train.card_uid3 };

        for (int i = 0; i < arr_uids.Length; ++i)
        {
            if (card_uid > 0 && arr_uids[i] == card_uid)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Stores the raw state number; GetTrainState later casts it to eTrainState. Indexes outside 1
    /// to 3 are ignored.
    /// </summary>
    public static void SetTrainState(int _train_index, int _train_state)
    {
        if (_train_index == 1)
        {
            mainData.t_train.state1 = _train_state;
        }
        else if (_train_index == 2)
        {
            mainData.t_train.state2 = _train_state;
        }
        else if (_train_index == 3)
        {
            mainData.t_train.state3 = _train_state;
        }
    }

    /// <summary>
    /// 훈련소 상태(0:잠금, 1:해금, 2:훈련중)
    /// </summary>
    /// <param name="_train_index"></param>
    /// <returns></returns>
    public static eTrainState GetTrainState(eTrainSlotNumber _train_index)
    {
        // Each slot is locked below the AltarOpenGrade of Grade rows 1, 2 and 3 respectively;
        // above that, the stored state is returned as is.
        if (_train_index == eTrainSlotNumber._1st)
        {
            if (mainData.t_user.user_grade < Container<GradeManager, Grade, int>.GetData(1).AltarOpenGrade)
            {
                return eTrainState.Lock;
            }

            return (eTrainState)mainData.t_train.state1;
        }
        else if (_train_index == eTrainSlotNumber._2nd)
        {
            if (mainData.t_user.user_grade < Container<GradeManager, Grade, int>.GetData(2).AltarOpenGrade)
            {
                return eTrainState.Lock;
            }

            return (eTrainState)mainData.t_train.state2;
        }
        else if (_train_index == eTrainSlotNumber._3rd)
        {
            if (mainData.t_user.user_grade < Container<GradeManager, Grade, int>.GetData(3).AltarOpenGrade)
            {
                return eTrainState.Lock;
            }

            return (eTrainState)mainData.t_train.state3;
        }

        return eTrainState.None;
    }

    /// <summary>
    /// 훈련슬롯중 하나라도 작업중인게 있는지 여부
    /// </summary>
    /// <returns></returns>
    public static bool IsWorkingTrain()
    {
        // True when any slot, after the grade locks in GetTrainState, is in the Training state.
        bool bWorking = (GetTrainState(eTrainSlotNumber._1st) == eTrainState.Training ||
            GetTrainState(eTrainSlotNumber._2nd) == eTrainState.Training ||
            GetTrainState(eTrainSlotNumber._3rd) == eTrainState.Training);

        return bWorking;
    }

    /// <summary>
    /// 현재 오픈된 훈련슬롯 갯수
    /// </summary>
    /// <returns></returns>
    public static int GetTrainSlotOpenCount()
    {
        // Counts stored states above 0 directly, without the grade checks GetTrainState applies,
        // so it can disagree with GetTrainState for a low-grade user.
        int open_count = 0;

        if (mainData.t_train.state1 > 0)
        {
            open_count++;
        }

        if (mainData.t_train.state2 > 0)
        {
            open_count++;
        }

        if (mainData.t_train.state3 > 0)
        {
            open_count++;
        }

        return open_count;
    }
    #endregion

    #region User
    /// <summary>
    /// Matches on exact nickname equality.
    /// </summary>
    public static bool IsLocalUser(string _nick_name)
    {
        return (mainData.t_user.nick == _nick_name);
    }

    public static bool IsLocalUser(uint _user_uid)
    {
        return (mainData.t_user.user_uid == _user_uid);
    }
    #endregion

    #region Deck
    public static List<DeckData> GetAllDeck()
    {
        List<DeckData> lstDeck = mainData.t_deck.Values.ToList();
        // Keeps only normal decks, in the order the deck dictionary enumerates them; FindDeckIndex
        // and GetSavedLastDeck index into this same order.
        return lstDeck.FindAll(item => item.type == (int)eDeckType.Normal);
    }

    /// <summary>
    /// Returns the deck's position among normal decks; an unknown uid gives 0, the same as the
    /// first deck.
    /// </summary>
    public static int FindDeckIndex(ulong _uid)
    {
        int deck_index = 0;

        int found_index = 0;
        found_index = GetAllDeck().FindIndex( (it) => { return it.uid == _uid; });
        if (found_index >= 0)
        {//찾았다.
            deck_index = found_index;
        }

        return deck_index;
    }


    public static DeckData GetSavedLastDeck()
    {
        List<DeckData> lstDeck = GetAllDeck();
        int deckIndex = PlayerPrefsManager.GetDeckIndex();

        DeckData data = null;

        // A saved index at or beyond the number of normal decks yields null instead of a deck.
        if (deckIndex < lstDeck.Count)
        {
            data = lstDeck[deckIndex];
        }

        return data;
    }

    public static eJobClass GetJobClass(CardData _card)
    {
        eJobClass jobClass = eJobClass.None;

        // Heroes resolve their job class from the base_id row and units from their own tid; any
        // other card returns None.
        if (DefineValue.IsHero(_card.tid))
        {
            Card tbl_hero = TBL.Container<CardManager, Card, int>.GetData(_card.base_id);
            jobClass = tbl_hero.GetJobClass();
        }
        else if (DefineValue.IsUnit(_card.tid))
        {
            Card tbl_unit = TBL.Container<CardManager, Card, int>.GetData(_card.tid);
            jobClass = tbl_unit.GetJobClass();
        }

        return jobClass;
    }

    /// <summary>
    /// 아레나 덱을 찾아서 넘겨준다.
    /// </summary>
    /// <returns></returns>
    public static DeckData FindArenaDeck()
    {
        foreach (DeckData deckData in mainData.t_deck.Values)
        {
            //type (현재) - (0:일반, 1:아레나)
            if (deckData.type > (int)eDeckType.Normal)
            {
                return deckData;
            }
        }

        return null;
    }

    public static List<CardData> GetArenaDeckCardList()
    {
        DeckData arenaDeckData = FindArenaDeck();

        // A missing arena deck yields an empty list, never null.
        if (arenaDeckData == null)
        {
            return new List<CardData>();
        }

        return StringToCards(arenaDeckData.cards);
    }

    #region 데이터(서버형식으로->클라형식으로) 값 만들기

    /// <summary>
    /// Joins the uids with commas and no trailing comma: 5, 9, 12 gives "5,9,12"; an empty list
    /// gives an empty string.
    /// </summary>
    public static string UIDsToString(List<ulong> _uids)
    {
        string reform_cards = string.Empty;

        for (int i = 0; i < _uids.Count; ++i)
        {
            reform_cards += _uids[i].ToString();
            if ((_uids.Count > 1) && (i < _uids.Count - 1))
            {
                reform_cards += ",";
            }
        }

        return reform_cards;
    }

    /// <summary>
    /// Same format as UIDsToString, built from each card's uid; StringToCards reads this format
    /// back.
    /// </summary>
    public static string CardsToString(List<CardData> _cards)
    {
        string reform_cards = string.Empty;

        for (int i = 0; i < _cards.Count; ++i)
        {
            reform_cards += _cards[i].uid.ToString();
            if (i < _cards.Count - 1)
            {
                reform_cards += ",";
            }
        }

        return reform_cards;
    }

    public static List<CardData> StringToCards(string _cardsString)
    {
        List<CardData> ret = new List<CardData>();

        // Each comma-separated entry is converted to a uid; entries that convert to 0, uids not in
        // t_card and clan entries that cannot be resolved are dropped, so the result can be
        // shorter than the input.
        string[] arrCardUIDStr = _cardsString.Split(',');
        foreach (string strCardUID in arrCardUIDStr)
        {
            ulong card_uid = Util.ConvertToUInt64(strCardUID);
            if (card_uid <= 0)
            {
                continue;
            }

            CardData target = SoulzData.FindCard(card_uid);
            if(target == null)
            {
                continue;                
            }

            // Cards with gid 10 are replaced by the clan view built from clanCards by seq_num, so
            // the returned object is a new CardData, not the stored one.
            if (target.gid == 10)
            {
                target = SoulzData.FindClanCard(target.seq_num);

                if (target == null)
                {
                    continue;
                }
            }

            ret.Add(target);
        }

        return ret;
    }

    #endregion

    #region 내부 검증후 사용가능하면 서버에 전달!

    /// <summary>
    /// The arena deck counts as ready once at least 7 of its uids resolve to cards through
    /// StringToCards.
    /// </summary>
    public static bool IsReadyArenaDeck()
    {
        return GetArenaDeckCardList().Count >= 7;
    }
    #endregion


    #endregion

    #region Weekly Hot time
    /// <summary>
    /// A resolved hot-time window; start, end and Now are all shifted by the user's
    /// local_time_offset_min, so they compare with each other directly.
    /// </summary>
    public class HottimeDate
    {
        public DateTime start;
        public DateTime end;
        public DateTime Now;
    }

    /// <summary>
    /// Turns a server hot-time record into the concrete window that applies now, or null when no
    /// window remains; the hottime_list getter uses the null result to hide entries.
    /// </summary>
    public static HottimeDate GetLocalHottimeDate(Hottime data)
    {
        if (data == null) { return null; }

        HottimeDate hottimeLocalData = new HottimeDate();

        DateTime dt = Util.ConvertFromUnixTimestampMilliSec(data.start_date);
        // Server millisecond timestamps become DateTime values shifted by the user's offset in
        // minutes; "now" comes from the extrapolated server clock, not the device clock.
        DateTime date_start = dt.AddMinutes(mainData.t_user.local_time_offset_min);
                
        dt = Util.ConvertFromUnixTimestampMilliSec(data.end_date);
        DateTime date_end = dt.AddMinutes(mainData.t_user.local_time_offset_min);

        dt = SoulzData.ServerUTCNow();
        DateTime date_now = dt.AddMinutes(mainData.t_user.local_time_offset_min);
        
        // Rebuilding from components drops milliseconds, so windows are compared at whole-second
        // precision.
        DateTime local_start = new DateTime(date_start.Year, date_start.Month, date_start.Day, date_start.Hour, date_start.Minute, date_start.Second);
        DateTime local_end = new DateTime(date_end.Year, date_end.Month, date_end.Day, date_end.Hour, date_end.Minute, date_end.Second);

        // Repeat types other than Everyday and Weekly keep the single window from start_date to
        // end_date.
        switch (data.repeat_settings)
        {
            case (int)Day.Everyday:
                {
                    // Everyday windows use the time of day of start and end. If the first start is
                    // still ahead, the window is that first day; this branch never returns null.
                    if (date_start > date_now)
                    {
                        local_start = new DateTime(date_start.Year, date_start.Month, date_start.Day, date_start.Hour, date_start.Minute, date_start.Second);
                        local_end = new DateTime(date_start.Year, date_start.Month, date_start.Day, date_end.Hour, date_end.Minute, date_end.Second);
                    }
                    else
                    {
                        local_start = new DateTime(date_now.Year, date_now.Month, date_now.Day, date_start.Hour, date_start.Minute, date_start.Second);
                        local_end = new DateTime(date_now.Year, date_now.Month, date_now.Day, date_end.Hour, date_end.Minute, date_end.Second);

                        // Example: window 10:00 to 12:00 and now 13:00; today's end is past, so
                        // both bounds move to tomorrow 10:00 to 12:00.
                        if (local_end.Subtract(date_now).TotalSeconds < 0)//종료됐다.
                        {
                            local_start = local_start.AddDays(1);
                            local_end = local_end.AddDays(1);
                        }
                    }
                }
                break;
            case (int)Day.Weekly:
                {
                    // Weekly events past end_date return null; otherwise the search starts on the
                    // start date's day with the daily start and end times.
                    if (date_now <= date_end)
                    {
                        local_start = new DateTime(date_start.Year, date_start.Month, date_start.Day, date_start.Hour, date_start.Minute, date_start.Second);
                        local_end = new DateTime(date_start.Year, date_start.Month, date_start.Day, date_end.Hour, date_end.Minute, date_end.Second);

                        // DayOfWeek gives Sunday as 0; it is remapped to 7 so day_list uses 1 for
                        // Monday through 7 for Sunday.
                        int idx = (int)local_start.DayOfWeek;
                        if (idx == 0) idx = 7;

                        // Steps one day at a time until the day is listed and its window has not
                        // already ended. Example: day_list 6 and 7, start on a Wednesday, now
                        // Thursday morning, stops on the Saturday.
                        while (!data.day_list.Contains(idx) || local_end < date_now)
                        {
                            local_start = local_start.AddDays(1);
                            local_end = local_end.AddDays(1);
                            idx = (int)local_start.DayOfWeek;
                            if (idx == 0) idx = 7;                            
                        }

                        // If the next listed day starts after end_date, no occurrence remains and
                        // the event is treated as absent.
                        if (local_start > date_end)
                        {
                            return null;
                        }
                    }
                    else
                    {
                        return null;
                    }
                }
                break;
        }

        hottimeLocalData.start = local_start;
        hottimeLocalData.end = local_end;
        hottimeLocalData.Now = date_now;
        return hottimeLocalData;
    }

    /// <summary>
    /// Only the first entry with the requested effect is examined: -1 if it has not started,
    /// otherwise seconds until its window ends; -1 also when no entry matches or the list is null.
    /// </summary>
    public static float remainSecHotTime(DefineValue.HotTime eventType)
    {
        List<Hottime> lst_HotTime = hottime_list;

        if (lst_HotTime == null)
        {
            return -1;
        }

        for (int i = 0; i < lst_HotTime.Count; ++i)//eventType
        {
            if (lst_HotTime[i].hottime_effect == (int)eventType)
            {
                HottimeDate hottimeLocalData = GetLocalHottimeDate(lst_HotTime[i]);

                TimeSpan startTs = hottimeLocalData.start.Subtract(hottimeLocalData.Now);
                // A window that has not started yet returns -1 immediately, even if another entry
                // with the same effect could be active.
                if (startTs.TotalSeconds > 0)//아직 시작시간이 아니다.
                {
                    return -1;
                }

                return (float)hottimeLocalData.end.Subtract(hottimeLocalData.Now).TotalSeconds;
            }
        }
        return -1;
    }

    /// <summary>
    /// ANY matches the first filtered entry; NONE returns null without looking at the list.
    /// </summary>
    public static Hottime GetHotTime(DefineValue.HotTime eventType)
    {
        if(eventType == DefineValue.HotTime.NONE)
            return null;
        
        List<Hottime> lst_HotTime = hottime_list;
        if (lst_HotTime == null)
            return null;

        for (int i = 0; i < lst_HotTime.Count; ++i)//eventType
        {
            if (eventType == DefineValue.HotTime.ANY || lst_HotTime[i].hottime_effect == (int)eventType)
            {
                HottimeDate hottimeLocalData = GetLocalHottimeDate(lst_HotTime[i]);

                // As in remainSecHotTime, only the first matching entry is decided: not started or
                // already ended both give null.
                TimeSpan startTs = hottimeLocalData.start.Subtract(hottimeLocalData.Now);
                if (startTs.TotalSeconds > 0) //아직 시작시간이 아니다.
                {
                    return null;
                }

                TimeSpan endTs = hottimeLocalData.end.Subtract(hottimeLocalData.Now);
                return (endTs.TotalSeconds > 0) ? lst_HotTime[i] : null;                         
            }
        }
        return null;
    }

    /// <summary>
    /// Scans every filtered entry, skipping those not yet started, and keeps the largest remaining
    /// seconds; -1 when nothing has started.
    /// </summary>
    public static float remainMaxHotTime()    // 현재 이벤트중 남은 시간이 가장 큰 시간을 구하고 반환
    {
        List<Hottime> lst_HotTime = hottime_list;

        if (lst_HotTime == null)
            return -1;

        float maxTime = -1;

        for (int i = 0; i < lst_HotTime.Count; ++i)
        {
            HottimeDate hottimeLocalData = GetLocalHottimeDate(lst_HotTime[i]);

            TimeSpan startTs = hottimeLocalData.start.Subtract(hottimeLocalData.Now);
            if (startTs.TotalSeconds > 0)//아직 시작시간이 아니다.
            {
                continue;
            }

            // The remaining time is computed twice with the same inputs; the stored maximum equals
            // the compared value.
            if (maxTime < (float)hottimeLocalData.end.Subtract(hottimeLocalData.Now).TotalSeconds)
                maxTime = (float)hottimeLocalData.end.Subtract(hottimeLocalData.Now).TotalSeconds;
        }

        return maxTime;
    }

    #endregion

    #region Achieve
    /// <summary>
    /// Builds the daily achievement window from daily_reset_date: that date at 00:00:00 through the
    /// same date at 23:59:59.
    /// </summary>
    public static void GetLocalAchieveDailyDate(out DateTime _start,out DateTime _end, out DateTime _now)
    {
        try
        {
            // Only the first three dash-separated parts are read as year, month and day; any
            // missing part or non-numeric text throws and falls to the catch below.
            string[] arrStrDate = mainData.t_user.daily_reset_date.Split('-');
            
            string strYear = arrStrDate[0];
            string strMonth= arrStrDate[1];
            string strDay = arrStrDate[2];

            DateTime dt = new DateTime(Int32.Parse(strYear), Int32.Parse(strMonth), Int32.Parse(strDay), 0, 0, 0);

            // end is one day later minus one second, the last whole second of the reset day.
            DateTime end = new DateTime(dt.Ticks);
            end = end.AddDays(1);
            end = end.Subtract(TimeSpan.FromSeconds(1));

            // Both bounds pass through Util.KST2UTC and are then shifted by the device's current
            // UTC offset, so they are expressed in device-local time.
            DateTime _kst2utcStart = new DateTime(Util.KST2UTC(TimeSpan.FromTicks(dt.Ticks)).Ticks);
            _start = _kst2utcStart.AddMinutes(DateTimeOffset.Now.Offset.TotalMinutes);

            DateTime _kst2utcEnd = new DateTime(Util.KST2UTC(TimeSpan.FromTicks(end.Ticks)).Ticks);
            _end = _kst2utcEnd.AddMinutes(DateTimeOffset.Now.Offset.TotalMinutes);
            
            // now is the device UTC clock shifted the same way, not the extrapolated server clock
            // used by the hot-time code.
            _now = DateTime.UtcNow.AddMinutes(DateTimeOffset.Now.Offset.TotalMinutes);
        }
        catch (Exception)
        {
            // On any parse failure all three outputs are the same local time, giving an empty
            // window instead of an exception.
            _start = System.DateTime.Now;
            _end = System.DateTime.Now;
            _now = System.DateTime.Now;
        }
    }

    /// <summary>
    /// Weekly counterpart of GetLocalAchieveDailyDate with the same parsing, conversion and
    /// fallback.
    /// </summary>
    public static void GetLocalAchieveWeeklyDate(out DateTime _start, out DateTime _end, out DateTime _now)
    {
        try
        {
            string[] arrStrDate = mainData.t_user.weekly_reset_date.Split('-');

            string strYear = arrStrDate[0];
            string strMonth = arrStrDate[1];
            string strDay = arrStrDate[2];

            DateTime dt = new DateTime(Int32.Parse(strYear), Int32.Parse(strMonth), Int32.Parse(strDay), 0, 0, 0);

            DateTime end = new DateTime(dt.Ticks);
            // Seven days minus one second: start day 00:00:00 through the sixth following day at
            // 23:59:59.
            end = end.AddDays(7);
            end = end.Subtract(TimeSpan.FromSeconds(1));

            DateTime _kst2utcStart = new DateTime( Util.KST2UTC(TimeSpan.FromTicks(dt.Ticks)).Ticks);
            _start = _kst2utcStart.AddMinutes(DateTimeOffset.Now.Offset.TotalMinutes);

            DateTime _kst2utcEnd = new DateTime(Util.KST2UTC(TimeSpan.FromTicks(end.Ticks)).Ticks);
            _end = _kst2utcEnd.AddMinutes(DateTimeOffset.Now.Offset.TotalMinutes);

            _now = DateTime.UtcNow.AddMinutes(DateTimeOffset.Now.Offset.TotalMinutes);
        }
        catch (Exception)
        {
            _start = System.DateTime.Now;
            _end = System.DateTime.Now;
            _now = System.DateTime.Now;
        }
    }
    #endregion

    #region Challenge
    public static int GetClearedChallengeTid()
    {
        return mainData.t_user.single_tutorial_tid;
    }

    public static void SetClearedChallengeTid(int _challenge_tid)
    {
        mainData.t_user.single_tutorial_tid = _challenge_tid;
    }
    #endregion

    #region Item
    /// <summary>
    /// Replaces a stored item with the given object or adds it, removes it when its count is zero
    /// or less, and may raise the lobby item arrow. Null input and non-positive tids are ignored.
    /// </summary>
    public static void SetItem(ItemData _item)
    {
        if (_item == null)
            return;

        if (_item.tid <= 0)
            return;
        
        bool bFirst = false;
        bool bIsRemove = false;
		int _origin_cnt = 0;
		int _increase_cnt = 0;
        
        // The stored entry is replaced rather than summed, so the given count becomes the new
        // total.
        if (mainData.t_item.ContainsKey(_item.tid))
        {
			_origin_cnt = mainData.t_item[_item.tid].cnt;
            mainData.t_item[_item.tid] = _item;
        }
        else
        {
            bFirst = true;
			_increase_cnt = _item.cnt;
            mainData.t_item.Add(_item.tid, _item);
        }
        
        // The check reads the entry just written, so a server update with count 0 deletes the
        // item.
        if (mainData.t_item[_item.tid].cnt <= 0)
        {
            bIsRemove = true;
            mainData.t_item.Remove(_item.tid);
        }

		// _increase_cnt is set only for a new tid, so the arrow fires for a newly added item with
		// positive count; for an existing tid the difference is minus the old count, positive only
		// if that count was negative.
		if(_increase_cnt - _origin_cnt > 0){ LobbyArrowManager.IncItem();}
    }

    public static void IncItems(List<ItemData> _items)
    {
        // Tids that are defined PriceType values are filtered out before incrementing, so currency
        // entries in the list never reach t_item.
        List<ItemData> temp = _items.FindAll(x => !Enum.IsDefined(typeof(PriceType), x.tid));
        foreach (ItemData item in temp.Iter())
        {
            IncItem(item);
        }
    }

    /// <summary>
    /// Wraps a reward as an ItemData with its tid and reward_count and sends it through the same
    /// increment path.
    /// </summary>
    public static void IncItem(RewardData _item)
    {
        ItemData added_item = new ItemData();
        added_item.tid = _item.tid;
        added_item.cnt = _item.reward_count;
        IncItem(added_item);
    }

    public static void IncItem(ItemData _item)
    {
        if (_item == null)
            return;


        if (_item.tid <= 0)
            return;

        // Adds to the stored count, or stores the given object when the tid is absent. Unlike
        // DecItem and SetItem, nothing is removed here even if the sum falls to zero or below.
        if (mainData.t_item.ContainsKey(_item.tid))
        {
            mainData.t_item[_item.tid].cnt += _item.cnt;
        }
        else
        {//서버에 없을 때
            mainData.t_item.Add(_item.tid, _item);
        }
    }

    /// <summary>
    /// Unknown tids are ignored; the entry is removed once its count reaches zero or less, so a
    /// later HasItem reports false.
    /// </summary>
    public static void DecItem(int item_tid, int count)
    {
        if (mainData.t_item.ContainsKey(item_tid))
        {
            mainData.t_item[item_tid].cnt -= count;

            if (mainData.t_item[item_tid].cnt <= 0)
            {
                mainData.t_item.Remove(item_tid);
            }
        }
    }

    /// <summary>
    /// 아이템 보유 여부
    /// </summary>
    /// <param name="_item_tid"></param>
    /// <returns></returns>
    public static bool HasItem(int _item_tid)
    {
        return mainData.t_item.ContainsKey(_item_tid);
    }

    /// <summary>
    /// 아이템 갯수 가져오기
    /// </summary>
    /// <param name="_item_tid"></param>
    /// <returns></returns>
    public static int GetItemCount(int _item_tid)
    {
        // Missing tids and null entries both count as 0.
        int nRet = 0;
        ItemData item = null;
        if (mainData.t_item.TryGetValue(_item_tid, out item))
        {
            if (item != null)
            {
                nRet = item.cnt;
            }
        }

        return nRet;
    }

    /// <summary>
    /// 아이템 데이터 가져오기
    /// </summary>
    /// <param name="_item_tid"></param>
    /// <returns></returns>
    public static ItemData FindItem(int _item_tid)
    {
        // Returns the stored object itself, or null when absent.
        ItemData item = null;
        mainData.t_item.TryGetValue(_item_tid, out item);
        return item;
    }

    /// <summary>
    /// 강화정수 갯수 가져오기
    /// </summary>
    /// <returns></returns>
    public static int GetItemCountEssence()
    {
        return GetItemCount(4005);
    }

    public static int MaxClanTicket()
    {
        // Tickets grow by one every ten grades above a base of 3: grade 9 gives 3, grade 27 gives
        // 2 + 3 = 5.
        return (int)Math.Floor(mainData.t_user.user_grade / 10f) + 3;
    }
    #endregion

    #region Quest

    /// <summary>
    /// Tid of the last quest added by UpdateQuest that was not held before; with several new quests
    /// in one update the last in enumeration wins.
    /// </summary>
    public static int newQuestTid = 0;
    public static void UpdateQuest(Dictionary<int, QuestData> _updateQuest)
    {
        if (_updateQuest == null)
            return;

        // A null mainData or an empty update skips both the merge and the UI refresh calls below.
        if (mainData != null && _updateQuest.Count > 0)
        {
            foreach (var v in _updateQuest.Values)
            {
                // A log line is written only on the transition from below the requirement total to
                // at or above it, so resending an already completed quest logs nothing.
                if (mainData.t_quest.ContainsKey(v.tid))
                {//잇으면 업데이트
					//퀘스트 임무 달성 및 수령의 경우
					if (    (mainData.t_quest[v.tid].cnt < DataTableExtention.RequirementTotal(Container<TBL.DataTable.QuestManager, Quest, int>.GetData(v.tid)))
						 && (v.cnt >= DataTableExtention.RequirementTotal(Container<TBL.DataTable.QuestManager, Quest, int>.GetData(v.tid))) )
					{
						if (Container<TBL.DataTable.QuestManager, Quest, int>.GetData(v.tid).QuestType == 4 || 
							Container<TBL.DataTable.QuestManager, Quest, int>.GetData(v.tid).QuestType == 6 ||
							Container<TBL.DataTable.QuestManager, Quest, int>.GetData(v.tid).QuestType == 7)
						{//업적일경우 로그
							string log = Util.Format(TableUtil.GetString((int)TBL.Define.eString_Define.LogSystem_59), TableLocalize.Text_Name(Container<TBL.DataTable.QuestManager, Quest, int>.GetData(v.tid)));	
							UIManager.Instance.LogSystemMsg(log);
						}
						else if (Container<TBL.DataTable.QuestManager, Quest, int>.GetData(v.tid).QuestType == 3)
						{//일일/주간 일경우는 로그
							string log = Util.Format(TableUtil.GetString((int)TBL.Define.eString_Define.LogSystem_58), TableLocalize.Text_Name(Container<TBL.DataTable.QuestManager, Quest, int>.GetData(v.tid)));	
							UIManager.Instance.LogSystemMsg(log);
						}
					}
                    // The server entry replaces the stored one whole, including its count.
                    mainData.t_quest[v.tid] = v;
                }
                else
                {
                    newQuestTid = v.tid;
                    mainData.t_quest.Add(v.tid, v);
                    
                }
            }
            
            // The refreshes run once after the whole batch, not per quest.
            UIManager.Instance.RefreshQuestUI();        // 퀘스트 변경 알림
            LobbyArrowManager.UpdateUIHelper();         // 로비 화살표 갱신(가능)
            ContentsManager.Instance.UpdateNewUnlocked();//콘텐츠 해금 레벨 도달?
            
        }
    }
    
    /// <summary>
    /// Steps the enumerator index times and returns Current's value, so index 1 gives the first
    /// entry; index 0 or an index past the end yields null.
    /// </summary>
    public static QuestData GetMainQuest(int index)
    {
        Dictionary<int, QuestData> list = GetMainQuest();
        Dictionary<int, QuestData>.Enumerator enumerator = list.GetEnumerator();

        for (int i = 0; i < index; ++i)
        {
            enumerator.MoveNext();
        }

        return enumerator.Current.Value;
    }

    public static Dictionary<int, QuestData> GetMainQuest()
    {
        // Obsolete quests are removed first so a hidden or tableless quest is never returned.
        RemoveObsoleteQuest();

        Dictionary<int,QuestData> main = new Dictionary<int,QuestData>();
        foreach (var v in mainData.t_quest.Values)
        {
            // Returns as soon as the first Daily_Random quest is found, so the dictionary holds
            // zero or one entry.
            if (v.type == (int)eQuestType.Daily_Random)
            {
                main.Add(v.tid, v);
                return main;

            }
        }
        return main;
    }

    // 퀘스트 목록 만들어질때 단 한번만 호출.
    public static void RemoveObsoleteQuest()
    {
        // Keys are copied to a list first so entries can be removed from t_quest during the loop.
        List<int> removeQuestIds = mainData.t_quest.Keys.ToList();
        foreach (int t in removeQuestIds)
        {
            Quest data = Container<TBL.DataTable.QuestManager, Quest, int>.GetData(t);
            // Quests with no table row or with HideQuest set to 1 are deleted from the user's
            // data, not just hidden.
            if (data == null || data.HideQuest == 1)
            {
                mainData.t_quest.Remove(t);
            }
        }
    }

    public static int GetActiveMainQuestCount()
    {
        int activeCnt = 0;
        Dictionary<int, QuestData> main = GetMainQuest();
        Dictionary<int, QuestData>.Enumerator enumerator = main.GetEnumerator();

        // Counts up to three entries; since GetMainQuest returns at most one, the result is 0 or
        // 1.
        if (enumerator.MoveNext())
        {
            activeCnt += 1;
        }

        if (enumerator.MoveNext())
        {
            activeCnt += 1;
        }

        if (enumerator.MoveNext())
        {
            activeCnt += 1;
        }

        return activeCnt;
    }

    public static List<QuestData> GetAchieveQuestList()
    {
        RemoveObsoleteQuest();

        List<QuestData> questData = new List<QuestData>();
        var groups = new Dictionary<int, List<QuestData>>();
        foreach (QuestData qd in mainData.t_quest.Values)
        {
            Quest quest = Container<TBL.DataTable.QuestManager, Quest, int>.GetData(qd.tid);
            if (quest == null)
            {
                continue;
            }

            // Grouping uses the server's quest type, while the daily and weekly lists below filter
            // on the table's QuestType.
            if (qd.type == (int)eQuestType.Archieve)
            {
                if (groups.ContainsKey(quest.QuestGroup) == false)
                {
                    groups[quest.QuestGroup] = new List<QuestData>();
                }
                groups[quest.QuestGroup].Add(qd);
            }
        }

        foreach (KeyValuePair<int, List<QuestData>> g in groups)
        {
            // Within a group quests run in table QuestSequence order; the group comparison never
            // differs inside one group.
            g.Value.Sort((q1, q2) =>
                {
                    Quest q11 = Container<TBL.DataTable.QuestManager, Quest, int>.GetData(q1.tid);
                    Quest q21 = Container<TBL.DataTable.QuestManager, Quest, int>.GetData(q2.tid);

                    if (q11.QuestGroup < q21.QuestGroup)
                    {
                        return -1;
                    }
                    else if (q11.QuestGroup > q21.QuestGroup)
                    {
                        return 1;
                    }
                    else
                    {
                        if (q11.QuestSequence < q21.QuestSequence)
                        {
                            return -1;
                        }
                        else if (q11.QuestSequence > q21.QuestSequence)
                        {
                            return 1;
                        }
                        else
                        {
                            return 0;
                        }
                    }
            });

            for (int i = 0; i < g.Value.Count; i++)
            {
                Quest q1 = Container<TBL.DataTable.QuestManager, Quest, int>.GetData(g.Value[i].tid);
                // Walks the ordered group keeping every rewarded (cnt -1) or reached quest, then
                // keeps the first unfinished one and stops. Example: sequences 1 done, 2 rewarded,
                // 3 at 4 of 10, 4 at 0 keep 1, 2 and 3.
                if (g.Value[i].cnt == -1 || g.Value[i].cnt >= DataTableExtention.RequirementTotal(q1))//완료
                {
                    questData.Add(g.Value[i]);
                }
                else if (
                    (g.Value[i].cnt < DataTableExtention.RequirementTotal(q1))//미완료
                   )
                {
                    questData.Add(g.Value[i]);
                    break;
                }
            }
        }
        // 달성의 경우 그룹별로 1개만 남는다.
        // 그룹의 퀘스트를 다 끝냈을 경우 or 하나인 경우 : 보상 받을수 있는 퀘스트
        // 미완료 중 그룹의 첫번째 : 그룹별로 첫번째 하나만 선정 

        questData.Sort((q1, q2) =>
        {
            Quest q11 = Container<TBL.DataTable.QuestManager, Quest, int>.GetData(q1.tid);
            Quest q21 = Container<TBL.DataTable.QuestManager, Quest, int>.GetData(q2.tid);

            int isReward1 = (q1.cnt < DataTableExtention.RequirementTotal(q11)) ? 0 : 10;
            int isReward2 = (q2.cnt < DataTableExtention.RequirementTotal(q21)) ? 0 : 10;

            // The values that decide the order are set here: any quest with cnt 0 or more ranks
            // before rewarded quests with cnt -1.
            if (q1.cnt < 0) isReward1 = 0;
            else isReward1 = 1;

            if (q2.cnt < 0) isReward2 = 0;
            else isReward2 = 1;

            if (isReward1 > isReward2)
            {
                return -1;
            }
            else if (isReward1 < isReward2)
            {
                return 1;
            }
            else
            {
                // Among equal rank, higher progress comes first: 5 of 10 (0.5) before 3 of 10
                // (0.3).
                float percent1 = (float)(q1.cnt) / DataTableExtention.RequirementTotal(q11);
                float percent2 = (float)(q2.cnt) / DataTableExtention.RequirementTotal(q21);

                // Win-streak quests below 100 percent measure progress by the user's current
                // winning_streak against ShownRequirement instead of the stored count.
                if (percent1 < 1 && q11.RequirementType == (int)TBL.Define.eRequirementType.connect_win)
                {
                    percent1 = (float)mainData.t_user.winning_streak / (float)q11.ShownRequirement;
                }

                if (percent2 < 1 && q21.RequirementType == (int)TBL.Define.eRequirementType.connect_win)
                {
                    percent2 = (float)mainData.t_user.winning_streak / (float)q21.ShownRequirement;
                }
                // Progress is capped at 1 so all reached quests tie and fall through to group and
                // sequence order.
                if (percent1 > 1) percent1 = 1;
                if (percent2 > 1) percent2 = 1;

                if (percent1 > percent2)
                {
                    return -1;
                }
                else if (percent1 < percent2)
                {
                    return 1;
                }
                else
                {
                    if (q11.QuestGroup < q21.QuestGroup)
                    {
                        return -1;
                    }
                    else if (q11.QuestGroup > q21.QuestGroup)
                    {
                        return 1;
                    }
                    else
                    {
                        if (q11.QuestSequence < q21.QuestSequence)
                        {
                            return -1;
                        }
                        else if (q11.QuestSequence > q21.QuestSequence)
                        {
                            return 1;
                        }
                        else
                        {
                            return 0;
                        }
                    }
                }
            }
        });

        return questData;
    }

    public static List<QuestData> GetAchieveDailyQuestList()
    {
        RemoveObsoleteQuest();

        List<QuestData> quest = new List<QuestData>();

        foreach (QuestData qd in mainData.t_quest.Values)
        {
            // Filtering uses the table QuestType, so a stored quest without a table row is
            // skipped.
            Quest tbl_quest = Container<TBL.DataTable.QuestManager, Quest, int>.GetData(qd.tid);
            if (tbl_quest == null)
            {
                continue;
            }

            if ((eQuestType)tbl_quest.QuestType == eQuestType.Archieve_Daily)
            {
                quest.Add(qd);
            }
        }

        return quest;
    }

    public static List<QuestData> GetAchieveWeeklyQuestList()
    {
        RemoveObsoleteQuest();

        List<QuestData> quest = new List<QuestData>();

        foreach (QuestData qd in mainData.t_quest.Values)
        {
            Quest tbl_quest = Container<TBL.DataTable.QuestManager, Quest, int>.GetData(qd.tid);
            if (tbl_quest == null)
            {
                continue;
            }

            if ((eQuestType)tbl_quest.QuestType == eQuestType.Archieve_Weekly)
            {
                quest.Add(qd);
            }
        }

        return quest;
    }

    /// <summary>
    /// Splits quests into three buckets and concatenates them: reached but not yet rewarded first,
    /// in progress second, rewarded last.
    /// </summary>
    public static List<QuestData> SorteAchieveDailyOrWeekly(List<QuestData> _quests)
    {
        List<QuestData> temp1 = new List<QuestData>();
        List<QuestData> temp2 = new List<QuestData>();
        List<QuestData> temp3 = new List<QuestData>();

        foreach (QuestData qd in _quests)
        {
            Quest tbl_quest = Container<TBL.DataTable.QuestManager, Quest, int>.GetData(qd.tid);
            if (tbl_quest == null)
            {
                continue;
            }
            else if (IsCompleteQuestReward(qd.tid) == true)
            {
                temp3.Add(qd);
            }

            else if (qd.cnt >= DataTableExtention.RequirementTotal(tbl_quest))
            {
                temp1.Add(qd);
            }
            else
            {
                temp2.Add(qd);
            }
        }

        // Each bucket is sorted independently by table ID, so the bucket order above is kept.
        SorteAchieveDailyOrWeekly_2(temp1);
        SorteAchieveDailyOrWeekly_2(temp2);
        SorteAchieveDailyOrWeekly_2(temp3);
        {
            List<QuestData> resultData = new List<QuestData>();
            resultData.AddRange(temp1);
            resultData.AddRange(temp2);
            resultData.AddRange(temp3);
            return resultData;
        }
    }

    static void SorteAchieveDailyOrWeekly_2(List<QuestData> _quests)
    {
        _quests.Sort((q1, q2) =>
        {
            int num = 0;
            // Sorts by table ID descending; if a comparison throws, for example on a tid without a
            // table row, the pair is treated as equal.
            try
            {
                Quest q11 = Container<TBL.DataTable.QuestManager, Quest, int>.GetData(q1.tid);
                Quest q21 = Container<TBL.DataTable.QuestManager, Quest, int>.GetData(q2.tid);

                if (q11.ID > q21.ID)
                {
                    num = -1;
                }
                else if (q11.ID < q21.ID)
                {
                    num = 1;
                }
                else
                {
                    num = 0;
                }
            }
            catch (Exception)
            {
            }

            return num;
        });
    }

    public static void RemoveQuest(int _tid)
    {
        if (mainData != null && mainData.t_quest.ContainsKey(_tid) == true)
        {
            // Guide and Daily_Random quests are deleted outright, matching IsCompleteQuestReward,
            // which treats their absence as rewarded.
            if (TBL.Container<TBL.DataTable.QuestManager, Quest, int>.map[_tid].QuestType == (int)eQuestType.Guide || TBL.Container<TBL.DataTable.QuestManager, Quest, int>.map[_tid].QuestType == (int)eQuestType.Daily_Random)
            {
                mainData.t_quest.Remove(_tid);
            }
            else if (TBL.Container<TBL.DataTable.QuestManager, Quest, int>.map[_tid].QuestType == (int)eQuestType.Archieve
                     || TBL.Container<TBL.DataTable.QuestManager, Quest, int>.map[_tid].QuestType == (int)eQuestType.Archieve_Daily
                     || TBL.Container<TBL.DataTable.QuestManager, Quest, int>.map[_tid].QuestType == (int)eQuestType.Archieve_Weekly)
            {
                // Achievement quests stay in t_quest with cnt -1 so the lists can still show them
                // as rewarded; other quest types are left unchanged.
                mainData.t_quest[_tid].cnt = -1;//보상받음 표시
            }
            ContentsManager.Instance.UpdateNewUnlocked();//콘텐츠 해금 레벨 도달?
        }
    }

    /// <summary>
    /// Inserts or overwrites each given quest without the completion logging or UI refresh
    /// UpdateQuest performs.
    /// </summary>
    public static void AddQuests(Dictionary<int, QuestData> quests)
    {
        if (mainData != null && quests.Count > 0)
        {
            List<KeyValuePair<int, QuestData>> list = quests.ToList();
            list.ForEach((x) =>
                {
                    mainData.t_quest[x.Key] = x.Value;
                });
        }
    }

    public static bool hasQuest(int questID)
    {
        if (mainData == null)
        {
            return false;
        }

        return mainData.t_quest.ContainsKey(questID);
    }

    public static bool RemainGuideQuest()
    {
        List<Quest> listGuide = TBL.Container<TBL.DataTable.QuestManager, Quest, int>.list.FindAll(it => it.QuestType == (int)eQuestType.Guide);
        
        // For guide quests IsCompleteQuestReward is true only once the quest is gone from t_quest,
        // so this is true while any guide-type quest is still held, or when the always-incomplete
        // quest id is a guide quest.
        return listGuide.Exists(it => hasQuestNotComplete(it.ID) == true || IsCompleteQuestReward(it.ID) == false);
    }

    public static bool IsCompleteQuestReward(int questID)
    {
        if (mainData == null)
        {
            return false;
        }

        Quest quest = Container<TBL.DataTable.QuestManager, Quest, int>.GetData(questID);
        if (quest == null)
        {
            return false;
        }

        eQuestType questType = (eQuestType)quest.QuestType;
        bool bCompleted = false;

        // Daily_Random and Guide quests count as rewarded once they are absent from t_quest.
        if (questType == eQuestType.Daily_Random ||  questType == eQuestType.Guide)//일일이나 가이드는 지급과동시에 사라짐.
        {
            bCompleted = !hasQuest(questID);
        }
        else if (questType == eQuestType.Archieve ||
                 questType == eQuestType.Archieve_Daily ||
                 questType == eQuestType.Archieve_Weekly)
        {
            // Achievement types count as rewarded only when cnt is -1; the t_quest indexer
            // requires the quest to be held, or it throws.
            bCompleted = (mainData.t_quest[questID].cnt == -1); //등록안됨, 보상미완료, 보상완료
        }

        return bCompleted;
    }

    /// <summary>
    /// Returns null when mainData is unset or the quest is not held.
    /// </summary>
    public static QuestData FindQuest(int questID)
    {
        if (mainData == null)
        {
            return null;
        }

        QuestData targetQuest;
        mainData.t_quest.TryGetValue(questID,out targetQuest);

        return targetQuest;
    }

    public static bool completeQuest(int questID)
    {
        if (!hasQuest(questID))
        {
            return false;
        }
        // True only while the quest is held and its count has reached the table total; a rewarded
        // achievement with cnt -1 reports false.
        return mainData.t_quest[questID].cnt >= DataTableExtention.RequirementTotal(TBL.Container<TBL.DataTable.QuestManager, Quest, int>.map[questID]);
    }

    public static bool hasQuestNotComplete(int questID)
    {
        // This quest id is always reported as not complete, whatever t_quest holds.
        if (questID == DefineValue.FOREVER_ALONE_QUEST_TID)
        {
            return true;
        }

        // A held quest with cnt -1 also passes this comparison whenever its requirement total is
        // positive.
        return (hasQuest(questID) == true && mainData.t_quest[questID].cnt < DataTableExtention.RequirementTotal(TBL.Container<TBL.DataTable.QuestManager, Quest, int>.map[questID]));
    }

    /// <summary>
    /// Quick battle is available once its quest is no longer held with an unmet requirement,
    /// whether reached or removed.
    /// </summary>
    public static bool IsActivatedQuickBattle()
    {
        return !hasQuestNotComplete(QuestID.QUICK_BATTLE);
    }

    /// <summary>
    /// Lobby arrows are refreshed only when the lobby scene is active.
    /// </summary>
    public static void OnRewardQuest()
    {
        if (SoulzMain.IsActiveScene(SceneName.lobby) == true)
        {
            LobbyArrowManager.UpdateUIHelper();
        }
    }


    public static HashSet<int> GetCompleteAchieveQuestList()
    {
        HashSet<int> ret = new HashSet<int>();

        List<QuestData> all = new List<QuestData>();
        all.AddRange(GetAchieveQuestList());
        all.AddRange(GetAchieveDailyQuestList());
        all.AddRange(GetAchieveWeeklyQuestList());

        // Combines the three achievement lists and keeps tids that are reached but not yet
        // rewarded; the set removes duplicates across lists.
        for (int i = 0; i < all.Count; ++i)
        {
            if (all[i] == null)
            {
                continue;
            }

            if (completeQuest(all[i].tid) == true)
            {
                ret.Add(all[i].tid);
            }
        }

        return ret;
    }

    #endregion

    #region Card
    public static void AddCard(CardData _card)
    {
        if (_card == null)
            return;

        if (_card.uid <= 0)
            return;

        // A card without a tid is still accepted when it carries origin_uid.
        if (_card.tid <= 0 && _card.origin_uid <= 0)//변한 카드는 origin_uid만 보내준다.
            return;

        // The previous own card with this tid is looked up before the write, so the comparison
        // below sees the old tier.
        CardData origin_card = FindCard(_card.tid);

        if (mainData.t_card.ContainsKey(_card.uid))
        {
            mainData.t_card[_card.uid] = _card;
        }
        else
        {
            mainData.t_card.Add(_card.uid, _card);
        }

        // The collection notification fires only when a tid becomes activated: no previous card or
        // a previous tier of 0 or less, and a positive new tier.
        if ((origin_card == null && _card.tier > 0) || (origin_card != null && origin_card.tier <= 0 && _card.tier > 0))
        {
            NotifyManager.Instance.SetNotify(eNotifyType.HeroCollection);
        }
    }

    /// <summary>
    /// Ignores null and non-positive tids; otherwise inserts or replaces the emoticon by tid.
    /// </summary>
    public static void AddEmoticon(Emoticon _emoticon)
    {
        if (_emoticon == null || _emoticon.tid <= 0)
        {
            return;
        }

        if (mainData.t_emoticon.ContainsKey(_emoticon.tid))
        {
            mainData.t_emoticon[_emoticon.tid] = _emoticon;
        }
        else
        {
            mainData.t_emoticon.Add(_emoticon.tid, _emoticon);
        }
    }

    public static int EmoticonCount(int tid)
    {
        if (!mainData.t_emoticon.ContainsKey(tid))
        {
            return 0;
        }

        Emoticon netEmoticon = mainData.t_emoticon[tid];

        // The count is the sum of all six slot values; an emoticon not held counts as 0.
        return netEmoticon.slot1 + netEmoticon.slot2 + netEmoticon.slot3 + netEmoticon.slot4 + netEmoticon.slot5 + netEmoticon.slot6;
    }

    public static List<CardData> GetCards(CardCategory card_category)
    {
        switch (card_category)
        {
            case CardCategory.Hero:
                {
                    List<CardData> lstCard = mainData.t_card.Values.ToList();
                    // Each category keeps only own cards with gid 0 or less, in dictionary order;
                    // unhandled categories return an empty list.
                    return lstCard.FindAll(item => item.gid <= 0 && DefineValue.IsHero(item.tid));
                }
            case CardCategory.Magic:
                {
                    List<CardData> lstCard = mainData.t_card.Values.ToList();                    
                    return lstCard.FindAll(item => item.gid <= 0 && DefineValue.IsMagic(item.tid));
                }
            case CardCategory.Unit:
                {
                    List<CardData> lstCard = mainData.t_card.Values.ToList();
                    return lstCard.FindAll(item => item.gid <= 0 && DefineValue.IsUnit(item.tid));
                }
        }

        return new List<CardData>();
    }

    /// <summary>
    /// Same as GetCards but also drops cards not yet activated, with tier 0 or less.
    /// </summary>
    public static List<CardData> GetCardsNot0Tier(CardCategory card_category)
    {
        switch (card_category)
        {
            case CardCategory.Hero:
                {
                    List<CardData> lstCard = mainData.t_card.Values.ToList();
                    return lstCard.FindAll(item => item.gid <= 0 && item.tier > 0 && DefineValue.IsHero(item.tid));
                }
            case CardCategory.Magic:
                {
                    List<CardData> lstCard = mainData.t_card.Values.ToList();
                    return lstCard.FindAll(item => item.gid <= 0 && item.tier > 0 && DefineValue.IsMagic(item.tid));
                }
            case CardCategory.Unit:
                {
                    List<CardData> lstCard = mainData.t_card.Values.ToList();
                    return lstCard.FindAll(item => item.gid <= 0 && item.tier > 0 && DefineValue.IsUnit(item.tid));
                }
        }

        return new List<CardData>();
    }

    /// <summary>
    /// 내 소속 유니온에 소속되어있는 카드 데이터를 돌려줍니다.
    /// </summary>
    /// <param name="_seq_num"></param> 
    /// <returns></returns>
    public static CardData FindClanCard(int _seq_num)
    {
        // Without a clan, or when no clan card has the seq_num, the result is null.
        if (mainData.t_user.clan_uid <= 0)
        {
            return null;
        }

        ClanCard target = clanCards.Find((x) => { return x.seq_num == _seq_num; });
        if (target == null)
        {
            return null;
        }
        return ClanCard2CardData(target);
    }

    public static List<CardData> GetClanCards()
    {
        List<CardData> ret = new List<CardData>();
        if (mainData.t_user.clan_uid > 0)
        {
            foreach (ClanCard v in clanCards)
            {
                // Each clan card is converted through ClanCard2CardData, so an entry whose
                // conversion finds no matching own card is added as null.
                ret.Add(ClanCard2CardData(v));
            }
        }

        return ret;
    }

    public static CardData ClanCard2CardData(ClanCard _clanCard)
    {
        // The uid comes from the user's own clan-gid card with the same seq_num; without such a
        // card there is nothing to attach the view to and null is returned.
        CardData myClanCardData = mainData.t_card.Values.ToList().Find((CardData x) => { return (x.gid == (int)eHeroGID.Clan) && x.seq_num == _clanCard.seq_num; });
        if (myClanCardData == null)
        {
            return null;
        }

        // A fresh CardData is built, so changes to the result do not reach t_card.
        CardData changed = new CardData();
        changed.gid = (int)eHeroGID.Clan;

        changed.tid = _clanCard.tid;
        changed.base_id = _clanCard.base_id;
        changed.uid = myClanCardData.uid;

        TBL.ClanTable.ClanCardExp cardGrade = TableUtil.ClanCardExp2Table(_clanCard.exp);

        // The tier is the grade derived from the clan card's exp, capped at CurrentMaxTier.
        int grade = Mathf.Min(cardGrade.ID, TableUtil.InitData.CurrentMaxTier);

        // The soul item flag is set only when the exp grade ID exceeds 6 and the init table's
        // PublishSoulItem is positive.
        bool isSoulItem = (cardGrade.ID > 6 && Container<InitDataManager, InitData, int>.map[1].PublishSoulItem > 0);

        changed.soul_item = isSoulItem ? 1 : 0;
        changed.tier = grade;

        HeroGrade gradeData = Container<HeroGradeManager, HeroGrade, int>.GetData(grade);
        // Training count comes from the HeroGrade row for the capped grade.
        changed.training_cnt = gradeData.TrainTimes2Next;

        changed.skill1_tid = _clanCard.skill1_tid;
        // Each skill and the item get a level equal to the grade only once the grade reaches that
        // slot's activation threshold. Example: grade 5 with thresholds 1, 3, 7 sets skill1 and
        // skill2 to 5 and leaves skill3 at its default.
        if (TableUtil.InitData.SkillAct1 <= grade)
            changed.skill1_level = grade;

        changed.skill2_tid = _clanCard.skill2_tid;
        if (TableUtil.InitData.SkillAct2 <= grade)
            changed.skill2_level = grade;

        changed.skill3_tid = _clanCard.skill3_tid;
        if (TableUtil.InitData.SkillAct3 <= grade)
            changed.skill3_level = grade;

        if (TableUtil.InitData.ItemAct <= grade)
            changed.item_level = grade;

        return changed;
    }
    #endregion

    #region Card Skill&Item
    /// <summary>
    /// 특정스킬을 변경하고자 하는 영웅 리스트
    /// </summary>
    /// <param name="_itemTid"></param>
    /// <returns></returns>
    public static List<CardData> GetChangeSkillHeros(int _itemTid)
    {
        // Heroes qualify when activated, at or above SkillChangeGrade, and holding in some slot a
        // different skill of the same SkillClass1 as the given tid.
        int skillClass = Container<SkillAndItemManager, SkillAndItem, int>.GetData(_itemTid).SkillClass1;
       
        List<CardData> orgHeros = GetCards(CardCategory.Hero);

        List<CardData> GrnHeros = orgHeros.FindAll(x => { return (x.tier > 0); });

        return GrnHeros.FindAll(x =>
            {
                if ((x.tier >= TableUtil.InitData.SkillChangeGrade) &&
                   ((x.skill1_tid != _itemTid && skillClass == Container<SkillAndItemManager, SkillAndItem, int>.GetData(x.skill1_tid).SkillClass1) ||
                    (x.skill2_tid != _itemTid && skillClass == Container<SkillAndItemManager, SkillAndItem, int>.GetData(x.skill2_tid).SkillClass1) ||
                    (x.skill3_tid != _itemTid && skillClass == Container<SkillAndItemManager, SkillAndItem, int>.GetData(x.skill3_tid).SkillClass1)))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            });
    }

    /// <summary>
    /// 스킬&아이템을 보유한 카드들을 돌려주는 기능(지 등급이 낮더라도)
    /// </summary>
    /// <param name="_itemTid"></param>
    /// <returns></returns>
    public static List<CardData> GetSkillAndItemHasHeros(int _itemTid)
    {
        // Item tids take a separate path from skill tids; the item list also includes table-only
        // placeholder cards.
        if (DefineValue.IsItemTid(_itemTid))
        {
            List<CardData> itemHeros = GetCards(CardCategory.Hero);
            // Own heroes match when their table DefaultItem or SoulItemID equals the tid,
            // including heroes not yet activated.
            itemHeros = itemHeros.FindAll(x => 
            {
                if (Container<CardManager, Card, int>.GetData(x.tid).DefaultItem == _itemTid || Container<CardManager, Card, int>.GetData(x.tid).SoulItemID == _itemTid)
                {
                    return true;
                }
                return false;
            });

            // Every table card using the item as DefaultItem that the user does not already hold
            // by tid is added as a card built from the client table with 0 as the second argument.
            foreach (Card tbl in Container<CardManager, Card, int>.list)
            {
                if (tbl.DefaultItem == _itemTid && itemHeros.Exists(x => x.tid == tbl.ID) == false)
                {
                    CardData cardData2 = SoulzFactory.Instance.CreateCardDataFromClientTable(tbl , 0);
                    itemHeros.Add(cardData2);
                }
            }

            return itemHeros;
        }

        List<CardData> orgHeros = GetCards(CardCategory.Hero);

        List<CardData> GrnHeros = orgHeros.FindAll(x => { return ( x.tier > 0 ); });

        List<CardData> finalHeros = GrnHeros.FindAll(x => 
            { 
                // Skill tids keep activated heroes holding the skill in a slot whose level is
                // still below CurrentMaxTier.
                if ((x.skill1_tid == _itemTid && x.skill1_level < TableUtil.InitData.CurrentMaxTier ) ||
                    (x.skill2_tid == _itemTid && x.skill2_level < TableUtil.InitData.CurrentMaxTier ) ||
                    (x.skill3_tid == _itemTid && x.skill3_level < TableUtil.InitData.CurrentMaxTier ))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            });

        return finalHeros;
    }

    public static List<CardData> GetLevelUpSkillAndItemHasHeros(int _itemTid, int _count)
    {
        // Reads the same item tid as GetItemCountEssence; the count is taken once and reused for
        // every candidate.
        int haveEssense = GetItemCount(4005);
        List<CardData> targets = GetSkillAndItemHasHeros(_itemTid);

        if (DefineValue.IsItemTid(_itemTid))
        {
            List<CardData> itemHeros = targets;
            itemHeros = itemHeros.FindAll(x =>
            {
                // Item upgrades need the hero tier to reach ItemAct and the item level to be below
                // the tier; pieces and essence must then cover the cost for the current level.
                if (x.tier < TableUtil.InitData.ItemAct) { return false; }

                if (Container<CardManager, Card, int>.GetData(x.tid).DefaultItem == _itemTid && x.item_level < x.tier)
                {
                    // Cost is looked up at level 1 or above: an item level of 0 is priced as level
                    // 1.
                    if (GameUtil.NeedUpgradePieces_SkillAndItem(Mathf.Max(1, x.item_level)) > _count)
                    {
                        return false;
                    }

                    if (GameUtil.NeedUpgradeEssence_SkillAndItem(Mathf.Max(1, x.item_level)) > haveEssense)
                    {
                        return false;
                    }

                    // Cards already at the maximum tier or with the soul item active are excluded
                    // even when they can pay.
                    if (x.item_level >= TableUtil.InitData.CurrentMaxTier || x.soul_item > 0)
                    {
                        return false;
                    }

                    {
                        return true;
                    }
                }
                else
                {
                    return false;
                }
            });

            return itemHeros;
        }

        //스킬레벨업 조건 대상 제외
        if (Container<SkillAndItemManager, SkillAndItem, int>.GetData(_itemTid).SkillClass1 == 6)
        {
            // Skills of SkillClass1 6 are never offered for level-up.
            return new List<CardData>();
        }

        return targets.FindAll(x =>
            {
                // Only the first slot that holds the skill, is unlocked and is below the tier is
                // evaluated; if that slot cannot pay, the card is rejected without checking later
                // slots.
                if ((x.tier >= TableUtil.InitData.SkillAct1) && (x.skill1_tid == _itemTid) && (x.skill1_level < x.tier))
                {
                    if (GameUtil.NeedUpgradePieces_SkillAndItem(Mathf.Max(1, x.skill1_level)) > _count)
                    {
                        return false;
                    }

                    if (GameUtil.NeedUpgradeEssence_SkillAndItem(Mathf.Max(1, x.skill1_level)) > haveEssense)
                    {
                        return false;
                    }

                    if (x.skill1_level >= TableUtil.InitData.CurrentMaxTier)
                    {
                        return false;
                    }

                    {
                        return true;
                    }
                }
                else if ( (x.tier >= TableUtil.InitData.SkillAct2) && (x.skill2_tid == _itemTid) && (x.skill2_level < x.tier))
                {
                    if (GameUtil.NeedUpgradePieces_SkillAndItem(Mathf.Max(1, x.skill2_level)) > _count)
                    {
                        return false;
                    }

                    if (GameUtil.NeedUpgradeEssence_SkillAndItem(Mathf.Max(1, x.skill2_level)) > haveEssense)
                    {
                        return false;
                    }

                    if (x.skill2_level >= TableUtil.InitData.CurrentMaxTier)
                    {
                        return false;
                    }

                    {
                        return true;
                    }
                }
                else if ((x.tier >= TableUtil.InitData.SkillAct3) && (x.skill3_tid == _itemTid) && (x.skill3_level < x.tier))
                {
                    if (GameUtil.NeedUpgradePieces_SkillAndItem(Mathf.Max(1, x.skill3_level)) > _count)
                    {
                        return false;
                    }

                    if (GameUtil.NeedUpgradeEssence_SkillAndItem(Mathf.Max(1, x.skill3_level)) > haveEssense)
                    {
                        return false;
                    }

                    if (x.skill3_level >= TableUtil.InitData.CurrentMaxTier)
                    {
                        return false;
                    }

                    {
                        return true;
                    }
                }
                else
                {
                    return false;
                }
            });
    }
    #endregion

    #region Card - Hero(No Pet)

    /// <summary>
    /// Counts own heroes regardless of tier, so heroes not yet activated are included.
    /// </summary>
    public static int GetHeroCount()
    {
        return GetCards(CardCategory.Hero).Count;
    }

    /// <summary>
    /// Sums tiers of all own heroes whose table union matches, including tier 0 heroes.
    /// </summary>
    public static int GetUnionHeroTotalTier(eUnion _union)
    {
        List<CardData> unionHeroList = GetUnionHeroList(_union);
        int unionTotalTier = 0;
        foreach (CardData card in unionHeroList)
        {
            unionTotalTier += card.tier;
        }
        return unionTotalTier;
    }

    /// <summary>
    /// Sums piece counts across the union's own heroes.
    /// </summary>
    public static int GetUnionTotalSoul(eUnion _union)
    {
        List<CardData> unionHeroList = GetUnionHeroList(_union);
        int unionTotalSoul = 0;
        foreach (CardData card in unionHeroList)
        {
            unionTotalSoul += card.piece_cnt;
        }

        return unionTotalSoul;
    }

    public static List<CardData> GetUnionHeroList(eUnion _union)
    {
        return GetCards(CardCategory.Hero).FindAll(x => Container<CardManager, Card, int>.GetData(x.tid).GetUnionType() == _union);
    }

    public static bool CanUpgrade(int level)
    {
        // Upgrading needs the hero count to reach the next level's UpgradeLimit, or a level of 6
        // or more; the next level's row is read first, so it must exist even for high levels.
        return GetHeroCount() >= Container<GradeManager, Grade, int>.map[level + 1].UpgradeLimit || level >= 6;
    }

    public static int NeedForUpgrade(int level)
    {
        // Remaining heroes needed, floored at 0: limit 20 with 14 heroes gives 6, with 25 heroes
        // gives 0.
        int remain = Container<GradeManager, Grade, int>.map[level + 1].UpgradeLimit - GetHeroCount();

        if (remain < 0)
        {
            return 0;
        }

        return remain;
    }
    #endregion

    #region Card
    /// <summary>
    /// Returns null when the uid is not in t_card.
    /// </summary>
    public static CardData FindCard(ulong _cardUid)
    {
        CardData card = null;
        mainData.t_card.TryGetValue(_cardUid, out card);
        return card;
    }

    public static CardData FindCard(int _tid)
    {
        if (_tid <= 0)
            return null;
               
        // Returns the first own card with this tid in dictionary order; non-positive tids return
        // null.
        return mainData.t_card.Values.ToList().Find(item => item.gid <= 0 && item.tid == _tid);
    }

    public static CardData FindCardFromMyCollection(int _tid)
    {
        CardData ret = null;

        List<CardData> founds = mainData.t_card.Values.ToList();
        foreach( var sData in founds.Iter())
        {
            if(sData.gid > 0)
                continue;
            
            if(sData.tid != _tid)
                continue;

            // The loop does not stop at a match, so the last matching own card wins, unlike
            // FindCard(int), which returns the first.
            ret = sData;
        }                       
        
        return ret;
    }
    
    public static List<NotifiableUpgradeCardSkillAndItem> FindUpgradableHeroWithSkillAndItem()
    {
        List<NotifiableUpgradeCardSkillAndItem> infoList = new List<NotifiableUpgradeCardSkillAndItem>();

        //업그레이드 가능한 목록 추출
        foreach (CardData card in mainData.t_card.Values)
        {
            if (card.gid > 0)
                continue;

            if (card.tier <= 0)
                continue;

            NotifiableUpgradeCardSkillAndItem temp = default(NotifiableUpgradeCardSkillAndItem);

            temp.card_tid = card.tid;
            temp.card_soul_item = card.soul_item;
            // Only own, activated cards with at least one upgradable slot from
            // GameUtil.FindUpgradableSlotList are reported.
            temp.upgradableSlotList = GameUtil.FindUpgradableSlotList(card);
            if (temp.upgradableSlotList.Count > 0)
            {
                infoList.Add(temp);
            }
        }
        
        return infoList;
    }

    /// <summary>
    /// Filters all stored cards through CanActivateHero.
    /// </summary>
    public static List<CardData> CanActivateHeroList()
    {
        List<CardData> card = mainData.t_card.Values.ToList();
        return card.FindAll(CanActivateHero);
    }

    public static bool CanActivateHero(CardData _card)
    {
        if (_card == null)
            return false;

        if (DefineValue.IsHero(_card.tid) == false)
            return false;

        if (_card.gid > 0)//용병은 활성화 체크 안함
            return false;

        if (_card.tier > 0)
            return false;

        // A card qualifies when it is an own hero, not yet activated, and holds at least the
        // activation cost in pieces.
        if (_card.piece_cnt < TableUtil.GetActivateHeroCost())
            return false;

        return true;
    }

    public static CardData CanLevelUpEquipmentCard()
    {
        CardData card = null;
        List<CardData> lstCard = mainData.t_card.Values.ToList();

        // Returns the first own activated card whose item slot passes GameUtil.CanUpgradeSlot, in
        // dictionary order, or null.
        foreach (var v in lstCard.Iter())
        {
            if (v.gid > 0)
                continue;

            if (GameUtil.IsActivateCard(v.uid, v.tid) == false)
                continue;

            eCanUpgradeResult_DefaultItem eResult;
            if (GameUtil.CanUpgradeSlot(v, eHeroSlotIndex.Item, out eResult) == false)
                continue;

            card = v;
            break;
        }

        return card;
    }
#endregion

    #region ArenaCard
    /// <summary>
    /// Any positive gid counts, not only the arena gid.
    /// </summary>
    public static bool IsArenaCard(CardData _cardData)
    {
        return _cardData != null && _cardData.gid > 0;
    }

    /// <summary>
    /// A positive uid not in t_card is treated as another player's card; uid 0 never is.
    /// </summary>
    public static bool IsOtherUserCard(ulong _card_uid)
    {
        if (_card_uid > 0 && mainData.t_card.ContainsKey(_card_uid) == false)
        {//내 카드 정보가 없다면 상대방의 카드(아레나)
            return true;
        }

        return false;
    }
#endregion

    #region Union
    public static List<CardData> GetActivatedUnionCards(eUnion _union)
    {
        List<CardData> retCards = new List<CardData>();

        foreach (CardData card in GetCards(CardCategory.Hero))
        {
            // All returns every activated own hero; other values also require the table
            // HeroCategory to equal the union's number.
            if (_union == eUnion.All)
            {
                if (card.gid <= 0 && card.tier > 0)
                {
                    retCards.Add(card);
                }
            }
            else if (card.gid <= 0 && card.tier > 0 && Container<CardManager, Card, int>.map[card.tid].HeroCategory == (int)_union)
            {
                retCards.Add(card);
            }
        }
        return retCards;
    }
    #endregion

    /// <summary>
    /// Only an own, activated card counts as held.
    /// </summary>
    public static bool HasCard(int tid)
    {
        int find_index = mainData.t_card.Values.ToList().FindIndex((item) => { return (item.gid <= 0 && item.tid == tid && item.tier > 0); });
        return find_index >= 0;
    }

    public static bool IsActivatedSoulItem(CardData _data)
    {
        bool is_true = false;
        if (_data != null)
        {
            // Only a soul_item value of exactly 1 counts as active.
            is_true = (_data.soul_item == 1);
        }

        return is_true;
    }

    /// <summary>
    /// Checks every stored card, including cards with a positive gid, and stops at the first one
    /// GameUtil.ChangeableJobClassCard accepts.
    /// </summary>
    public static bool HasChangeableJobClassCard()
    {
        bool bResult = false;
        List<CardData> lstCard = mainData.t_card.Values.ToList();
        foreach (CardData card_data in lstCard)
        {
            eChangeableJobClassCardResult eResult;
            if (GameUtil.ChangeableJobClassCard(card_data, out eResult) == false)
            {
                continue;
            }

            bResult = true;
            break;
        }
        return bResult;
    }

    #region AreanCard
    /// <summary>
    /// Returns stored cards whose gid equals the arena gid.
    /// </summary>
    public static List<CardData> GetArenaCard_Source()
    {
        List<CardData> finalHeros = mainData.t_card.Values.ToList().FindAll(item => item.gid == (int)eHeroGID.Arena);
        return finalHeros;
    }

    /// <summary>
    /// 만료되었는가
    /// </summary>
    public static bool IsExpiredMarket(eMarketID _market_id)
    {
        // Item and Temple markets compare their own reset times; any other market never reports
        // expiry.
        if (eMarketID.Item == _market_id)
        {
            TimeSpan ts = Util.GetTimeDiffFromNow(mainData.t_user_shop.reset_time1);
            return ts.TotalSeconds <= 0;
        }
        else if (eMarketID.Temple == _market_id)
        {
            TimeSpan ts = Util.GetTimeDiffFromNow(mainData.t_user_shop.reset_time4);
            return ts.TotalSeconds <= 0;
        }

        return false;
    }

    public static List<ShopData> GetShopDataList(eMarketID _market_id)
    {
        List<ShopData> shopList = new List<ShopData>();

        // The t_shop indexer requires the market id to be present; a present but null dictionary
        // yields an empty list, and the returned list is a copy.
        Dictionary<int, ShopData> targetShop = mainData.t_shop[(int)_market_id];
        if (targetShop == null)
            return shopList;

        shopList.AddRange(targetShop.Values);

        return shopList;
    }

    /// <summary>
    /// -1 : 식량 주간 패스 기간이 아님
    ///  1~14 : 2주 패스 날짜 차이
    /// </summary>
    /// <param name="item_tid"></param>
    /// <returns></returns>
    public static int GetTerm2Week(int item_tid)
    {
        int cnt_term2week = 0;

        int i;
        // The pack length is the largest DayNo among Days14Pack rows for this pack id; with no
        // rows it stays 0 and the method returns -1.
        for (i = 0; i < Container<TBL.TermGoods.Days14PackManager, TBL.TermGoods.Days14Pack, int>.list.Count; i++)
        {
            if (Container<TBL.TermGoods.Days14PackManager, TBL.TermGoods.Days14Pack, int>.list[i].PackID == item_tid)
            {
                if (cnt_term2week < Container<TBL.TermGoods.Days14PackManager, TBL.TermGoods.Days14Pack, int>.list[i].DayNo)
                {
                    cnt_term2week = Container<TBL.TermGoods.Days14PackManager, TBL.TermGoods.Days14Pack, int>.list[i].DayNo;//구매한 날수
                }
            }
        }

        // PASSWEEKLY2 reads the second purchase date; every other tid reads the first.
        string strTicketPurDate = mainData.t_user.term2week_ticket_date1;

        if (item_tid == UserItemID.PASSWEEKLY2)
        {
            strTicketPurDate = mainData.t_user.term2week_ticket_date2;
        }

        // Only the date before the first space is used, split into year, month and day at
        // midnight.
        string[] temp1 = strTicketPurDate.Split(' ');
        string[] temp2 = temp1[0].Split('-');
        string str_user_year = temp2[0];
        string str_user_month = temp2[1];
        string str_user_day = temp2[2]; // UTC
        DateTime dt1 = new DateTime(Int32.Parse(str_user_year), Int32.Parse(str_user_month), Int32.Parse(str_user_day), 0, 0, 0);
        DateTime ticket_date = dt1;

        // Server time is shifted 9 hours forward, per the code's own notes, before being compared
        // with the purchase date.
        DateTime serv_current_time = Util.ConvertFromUnixTimestampMilliSec(SoulzData.ServerTime);   // UTC
        serv_current_time = serv_current_time.AddHours(9);  // KST
        TimeSpan servTs = serv_current_time.Subtract(ticket_date);

        // Returns the 1-based day within the pass: 3.5 days after purchase with a 14-day pack
        // gives 4; once the elapsed days reach the pack length the result is -1.
        if (cnt_term2week > servTs.TotalDays)
        {
            return (int)servTs.TotalDays + 1;
        }
        else
        {
            return -1;
        }
    }


    #endregion
    
    #region Friend

	public static void DeleteFriend(ulong _user_uid)
	{
		// Unlike GetFriendStatus, a null friend_list is tolerated here; an unknown uid changes
		// nothing.
		if (friend_list == null){ return ;}

        int find_index = friend_list.FindIndex((it) => { return it.user_uid == _user_uid; });

		if (find_index >= 0)
		{
			friend_list.RemoveAt(find_index);				
		}
	}

    /// <summary>
    /// A null friend_list counts as having no friends.
    /// </summary>
    public static bool IsMyFriend(uint _user_uid)
    {
        if (friend_list == null)
        {
            return false;
        }

        int find_index = friend_list.FindIndex((it) => { return it.user_uid == _user_uid; });

        return find_index >= 0;
    }

    /// <summary>
    /// Returns 0 while friend_list is still null.
    /// </summary>
    public static int GetFriendCount()
    {
        if (friend_list != null)
        {
            return friend_list.Count;
        }

        return 0;
    }

    #endregion
}
