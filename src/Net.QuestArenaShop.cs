/*
 * Wraps the server calls for crafting, quests, achievements, arena drafting, the soul shop with
 * in-app purchases, and rankings. Nearly every request method builds a request object, serializes
 * it with ToJson, runs Send on an "auth/..." endpoint inside Util.StartSafeCoroutine, and parses
 * the reply with SoulzJson. When ERRORCODE is 0 it writes the results into SoulzData, refreshes
 * the UI through UIManager.ManagedRefresh, and invokes the caller's callback; a nonzero code goes
 * to OnErrorHandler instead. Shop purchases split on price type and InappConfig: the in-app path
 * runs NewHiveManager.PurchaseInapp, then OnPurchaseSuccess, and falls back to RestoreInapp on
 * NEED_RESTORE, while the other path goes through _BuySoulShop. Quest progress checks the local
 * count against the table requirement before UpdateQuestReq is sent.
 */
using System;
using UnityEngine;
using TBL;
using System.Collections.Generic;
using Edelweiss.Coroutine;
using Newtonsoft.Json;
using System.Text;
using hive;

public partial class Net : MonoBehaviour
{
    /// <summary>
    /// Starts a craft in the slot given by the enum and applies the server's reply. The slot branch
    /// uses the craft_index echoed in the ack, not the argument. The callback runs only on success.
    /// </summary>
    public void ReqCraftStart(eCraftSlotType _craft_type, int _item_tid, int _craft_count, Action _callback)
	{	
		CraftStartReq _req = new CraftStartReq();
		// The enum is sent as an int, and the reply is compared against 1, 2 and 3, so the enum
		// values must line up with those slot numbers.
		_req.craft_index = (int)_craft_type;
		_req.item_tid = _item_tid;
		_req.craft_count = _craft_count;
		
		string json = _req.ToJson();

		Util.StartSafeCoroutine(this, Send("auth/ReqCraftStart", json, (result) =>
        {
			CraftStartAck _ack = SoulzJson.FromJson<CraftStartAck>(result);
			if (_ack.ERRORCODE == 0)
			{
				// An echoed index outside 1 to 3 skips every slot write, but gold and medal below
				// are still applied.
				if (_ack.craft_index == 1)
				{
                    // Slot 1 stores the constant 1 and deducts nothing locally. Slot 2 stores the
                    // consumed item tid and slot 3 stores craft_item_tid.
                    SoulzData.mainData.t_craft.item_tid1 = 1;
					SoulzData.SetCraftEndTime((eCraftSlotType)_ack.craft_index, _ack.craft_end_time);
				}
				else if (_ack.craft_index == 2)
				{
                    // Materials are subtracted locally using the tid and count the server reports,
                    // not the values the caller sent.
                    SoulzData.DecItem(_ack.craft_dec_item_tid, _ack.craft_dec_item_count);
                    SoulzData.mainData.t_craft.item_tid2 = _ack.craft_dec_item_tid;
					SoulzData.SetCraftEndTime((eCraftSlotType)_ack.craft_index, _ack.craft_end_time);
				}
				else if (_ack.craft_index == 3)
				{
                    SoulzData.DecItem(_ack.craft_dec_item_tid, _ack.craft_dec_item_count);
                    SoulzData.mainData.t_craft.item_tid3 = _ack.craft_item_tid;
					SoulzData.SetCraftEndTime((eCraftSlotType)_ack.craft_index, _ack.craft_end_time);
				}

				// Both setters get the server's values from the ack. ReqCraftEnd uses the return
				// value of SetSoulGold as the amount of gold gained.
				SoulzData.SetSoulGold(_ack.soul_gold);
				SoulzData.SetSoulMedal(_ack.soul_medal);
				// The refresh comes after every state write so the UI reads updated data, and it
				// runs before the caller's callback.
				UIManager.Instance.ManagedRefresh();

                if (_callback != null)
					_callback.Invoke();
			}
			else
			{
				OnErrorHandler(_ack);
			}
		}));
	}

	/// <summary>
	/// Finishes the craft in a slot, optionally paying with soul stone or soul time. On success it
	/// builds the reward list handed to the callback, applies the crafted item, and marks the slot
	/// empty.
	/// </summary>
	public void ReqCraftEnd(eCraftSlotType _craft_type, bool _use_soul_stone, bool _use_soul_time, Action<List<RewardData>> _callback)
	{
		CraftEndReq _req = new CraftEndReq();
		_req.craft_index = (int)_craft_type;
		// The request fields are ints, so each bool is encoded as 0 or 1.
		_req.use_soul_stone = (_use_soul_stone == false) ? 0 : 1;
		_req.use_soul_time = (_use_soul_time == false) ? 0 : 1;

		string json = _req.ToJson();

		Util.StartSafeCoroutine(this, Send("auth/ReqCraftEnd", json, (result) =>
		{
			CraftEndAck _ack = SoulzJson.FromJson<CraftEndAck>(result);
			if (_ack.ERRORCODE == 0)
			{
				// The return value of SetSoulGold is taken as gold gained. For example, a return
				// of 150 appends a second RewardData with tid 4001 and count 150, while 0 or less
				// appends nothing.
				int _add_gold = SoulzData.SetSoulGold(_ack.soul_gold);
				SoulzData.SetSoulStone(_ack.soul_stone);
				SoulzData.SetSoulTimeBase(_ack.soul_time_base, _ack.soul_time_extra);

                // The crafted item is always the first entry in the list. The gold entry, when
                // present, is the second.
                var rewardlist = new List<RewardData>();
				var add_item = new RewardData();
				add_item.tid = _ack.craft_add_item_tid;
				add_item.reward_count = _ack.craft_add_item_count;
				rewardlist.Add(add_item);
                // The item is added to the local inventory here. The same RewardData object stays
                // in the list given to the callback.
                SoulzData.IncItem(add_item);
				if (_add_gold > 0)
				{
					var add_gold = new RewardData();
					add_gold.tid = 4001;
					add_gold.reward_count = _add_gold;
					rewardlist.Add(add_gold);
				}

				// Writing 0 clears the nonzero value that ReqCraftStart stored for the same slot.
				if (_ack.craft_index == 1)
				{
					SoulzData.mainData.t_craft.item_tid1 = 0;
				}
				else if (_ack.craft_index == 2)
				{
					SoulzData.mainData.t_craft.item_tid2 = 0;
				}
				else if (_ack.craft_index == 3)
				{
					SoulzData.mainData.t_craft.item_tid3 = 0;
				}

				UIManager.Instance.ManagedRefresh();

				if (_callback != null)
					_callback.Invoke(rewardlist);
			}
			else
			{
				OnErrorHandler(_ack);
			}
		}));
	}

	/// <summary>
	/// Decides whether a quest's progress needs reporting to the server. Example: with cnt 2 and
	/// RequirementTotal 5 it sends UpdateQuestReq; with cnt 5 it only runs the callback. The
	/// callback runs once on every path, either directly or through UpdateQuestReq, which calls it
	/// even after an error. The local cnt is not changed here.
	/// </summary>
	public void Update_QuestUpdateType_0(int _quest_id, Action _callback = null)
	{
		var userQuest = default(QuestData);
		// On a miss TryGetValue leaves userQuest at its null default, which the next check
		// catches.
		SoulzData.mainData.t_quest.TryGetValue(_quest_id, out userQuest);
		if (userQuest == null)
		{
			if (_callback != null)
				_callback.Invoke();

			return;
		}
		
		// The table row is looked up by the quest's tid, which can differ from the dictionary key
		// _quest_id.
		var tbl_quest = Container<TBL.DataTable.QuestManager, TBL.DataTable.Quest, int>.GetData(userQuest.tid);
		// The callback runs here when the table row is missing, and execution ends without the count
		// check below.
		if (tbl_quest == null)
        {
			if (_callback != null)
				_callback.Invoke();

			return;
		}

		if (userQuest.cnt < tbl_quest.RequirementTotal())
		{
			UpdateQuestReq(userQuest.tid, _callback);
		}
		else
		{
            if (_callback != null)
                _callback.Invoke();
		}
	}

	/// <summary>
	/// Reports a quest update. A success reply writes nothing locally.
	/// </summary>
	protected void UpdateQuestReq(int quest_tid, Action _callback)
	{
		QuestReq _req = new QuestReq();
		_req.quest_tid = quest_tid;
		string json = _req.ToJson();

		Util.StartSafeCoroutine(this, Send("auth/UpdateQuestReq", json, (result) =>
		{
			AckBase _ack = SoulzJson.FromJson<AckBase>(result);
			if (_ack.ERRORCODE == 0)
			{
			}
			else
			{
				OnErrorHandler(_ack);
			}
			
			// This sits outside the error branch, so a chained caller continues even when the
			// server returns an error.
			if (_callback != null)
				_callback.Invoke();
		}));
	}

	/// <summary>
	/// Claims a quest reward. On success it updates the daily quest count, drops the quest locally,
	/// and starts the reward UI. Only after that does it add gold, stone, medal and item, then
	/// refresh and run the callback. On error the callback is not called.
	/// </summary>
	public void RewardQuestReq(int quest_tid, System.Action callback)
	{
		QuestReq _req = new QuestReq();
		_req.quest_tid = quest_tid;
		string json = _req.ToJson();

		Util.StartSafeCoroutine(this, Send("auth/RewardQuestReq", json, (result) =>
		{
			var _ack = SoulzJson.FromJson<RewardQuestAck>(result);
			if (_ack.ERRORCODE == 0)
			{
				SoulzData.mainData.t_user.daily_quest_count = _ack.daily_quest_count;
				SoulzData.RemoveQuest(quest_tid);
				
                // This is called before the currency and item additions below, so anything it
                // reads synchronously still sees the pre-reward totals.
                CallBackRewardQuestUI(_ack, quest_tid, _ack.add_exp);
				SoulzData.AddSoulGold(_ack.reward_soul_gold);
				SoulzData.AddSoulStone(_ack.reward_soul_stone);
                SoulzData.AddSoulMedal(_ack.reward_soul_medal);
				SoulzData.AddRewardItem(_ack.reward_item);

				UIManager.Instance.ManagedRefresh();

				if (callback != null)
				{
					callback.Invoke();
				}
			}
			else
			{
				OnErrorHandler(_ack);
			}
		}));
	}

	/// <summary>
	/// Picks how a quest reward is presented. For an item-box reward it adds exp and opens the box
	/// at once through UseItem. Otherwise it adds exp and shows the small award popup. Both paths
	/// pass false to AddExp and run CheckLevelUp only in a later callback, so the level-up check
	/// comes after the reward handling.
	/// </summary>
	private void CallBackRewardQuestUI(RewardQuestAck ack, int quest_tid, int _addExp)
	{
		//팝업 분기 처리
		bool isSynthesisResult = true;

		TBL.DataTable.Quest tbl_quest = Container<TBL.DataTable.QuestManager, TBL.DataTable.Quest, int>.GetData(quest_tid);
		if (tbl_quest == null)
		{
			//여기로 들어오면 절대 안되는 부분
		}

		// isSynthesisResult is true, so this requires IsItemBoxTid to return true. A null
		// reward_item short-circuits the check to false.
		bool isItemBox = ack.reward_item != null && DefineValue.IsItemBoxTid(ack.reward_item.tid) == isSynthesisResult;

		if (isItemBox)
		{
			int itemTid = ack.reward_item.tid;
			long itemUID = 0;
			int trialDay = 0;

            SoulzData.AddExp(_addExp, false, () => 
			{
				UIManager.Instance.ManagedRefresh();
			});

            // Zero is passed for the uid and trial day. UseItem takes the uid as a ulong, hence
            // the cast.
            UseItem(itemTid, (ulong)itemUID, trialDay, null, (__success) =>
            {
				SoulzData.CheckLevelUp(()=> 
				{
					UIManager.Instance.ManagedRefresh();
				});                
            });
        }
		else
		{
            SoulzData.AddExp(_addExp, false, () =>
            {
                UIManager.Instance.ManagedRefresh();
            });

            int __quest_tid = quest_tid;
            var __ack = ack;

            // CheckLevelUp runs only when the popup's delegate fires, not when the popup is first
            // shown.
            UIPopUpAward_Small_New.ShowUIHelper_RewardQuestReq(__quest_tid, __ack, delegate
            {
				SoulzData.CheckLevelUp(() =>
				{
					UIManager.Instance.ManagedRefresh();
				});
			});
		}
	}

    /// <summary>
    /// Claims several achievements in one request. Every entry in reward_infos adds its gold,
    /// stone, medal and item. Each tid from the caller's list is then removed locally. Exp is added
    /// with no level callback; the level check, the rate-link prompt and a refresh all run when the
    /// award popup's callback fires.
    /// </summary>
    public void AchieveRewards(List<int> achieve_list, System.Action callback)
    {
        AchieveRewardsReq _req = new AchieveRewardsReq();
        _req.achieve_list = achieve_list;
        string json = _req.ToJson();

        Util.StartSafeCoroutine(this, Send("auth/achieveRewards", json, (result) =>
        {
            var _ack = SoulzJson.FromJson<AchieveRewardsAck>(result);
            if (_ack.ERRORCODE == 0)
            {
                foreach (var data in _ack.reward_infos.Iter())
                {
                    SoulzData.AddSoulGold(data.reward_soul_gold);
                    SoulzData.AddSoulStone(data.reward_soul_stone);
                    SoulzData.AddSoulMedal(data.reward_soul_medal);
                    SoulzData.AddRewardItem(data.reward_item);
                }
                // Removal walks the request list, not the reply, so the local state assumes the
                // server rewarded exactly what was sent.
                foreach (int achieve_quest_tid in achieve_list.Iter())
                {
                    SoulzData.RemoveQuest(achieve_quest_tid);
                }

                UIManager.Instance.ManagedRefresh();
				// The exp is added after the refresh, and this AddExp call takes no callback. The
				// level-up check happens inside the popup callback below.
				SoulzData.AddExp(_ack.add_exp, false, null);
                UIPopUpAward_Small_New.ShowUIHelper_AchieveRewardsReq(_ack, () => 
                {
                    SoulzData.CheckLevelUp(()=> 
                    {                        
                        UIManager.Instance.TryPopUp_AskPanel_RateLink();

                        UIManager.Instance.ManagedRefresh();
                    });                  
					
                });

                // The callback and OnRewardQuest run right after the popup is shown, without
                // waiting for it to close.
                if (callback != null)
                {
                    callback.Invoke();
                }

                SoulzData.OnRewardQuest();
            }
            else
            {
                OnErrorHandler(_ack);
            }
        }));
    }

    /// <summary>
    /// Abandons a quest. On success it updates the daily count and removes the quest locally. If
    /// SoulzData.newQuestTid is positive, it logs a system message built from that quest's Name in
    /// the string table.
    /// </summary>
    public void RemoveQuestReq(int quest_tid, System.Action callback)
	{

		QuestReq _req = new QuestReq();
		_req.quest_tid = quest_tid;
		string json = _req.ToJson();

		Util.StartSafeCoroutine(this, Send("auth/RemoveQuestReq", json, (result) =>
		{
			var _ack = SoulzJson.FromJson<RewardQuestAck>(result);
			if (_ack.ERRORCODE == 0)
			{
				SoulzData.mainData.t_user.daily_quest_count = _ack.daily_quest_count;
				SoulzData.RemoveQuest(quest_tid);

				if (SoulzData.newQuestTid > 0)
				{
                    string __msg = Util.Format(TableUtil.GetString(1200001579), Container<TBL.StringTable.QuestManager, TBL.StringTable.Quest, int>.map[SoulzData.newQuestTid].Name);
					UIManager.Instance.LogSystemMsg(__msg);

					// The tid is reset to 0 so the same message is logged only once.
					SoulzData.newQuestTid = 0;
				}

				if (callback != null)
				{
					callback.Invoke();
				}
			}
			else
			{
				OnErrorHandler(_ack);
			}
		}));
	}

	/// <summary>
	/// Requests a quest reset. No quest_tid is set. On success it copies the daily quest count, the
	/// battle win counters and the attendance flag from the reply, then adds the new quests. There
	/// is no callback.
	/// </summary>
	public void ResetQuestReq()
	{
		QuestReq _req = new QuestReq();
		string json = _req.ToJson();

		Util.StartSafeCoroutine(this, Send("auth/ResetQuestReq", json, (result) =>
		{
			var _ack = SoulzJson.FromJson<RewardQuestAck>(result);
			if (_ack.ERRORCODE == 0)
			{
				SoulzData.mainData.t_user.daily_quest_count = _ack.daily_quest_count;
                SoulzData.mainData.t_user.daily_battle_win_count = _ack.daily_battle_win_count;
                SoulzData.mainData.t_user.daily_battle_win_reward = _ack.daily_battle_win_reward;
                SoulzData.mainData.t_user.attendance_reward = _ack.attendance_reward;

                SoulzData.AddQuests(_ack.new_quests);

				UIManager.Instance.ManagedRefresh();
			}
			else
			{
				OnErrorHandler(_ack);
				// The quest UI is redrawn after an error as well, from the unchanged local data.
				UIManager.Instance.RefreshQuestUI();
			}
		}));
	}

	/// <summary>
	/// Starts a new arena run and collects the previous run's rewards. The processing flag is
	/// raised before sending. The error path clears it at once, while the success path clears it
	/// only after a 1.1 second wait. If callback is given, it replaces the default refresh of the
	/// arena panel, the pick-card popup and the deck-start popup.
	/// </summary>
	public void InitArena(bool _use_stone, bool _use_time, System.Action callback = null)
    {
		InitArenaReq _req = new InitArenaReq();
		_req.use_soul_stone = (_use_stone == false) ? 0 : 1;
		_req.use_soul_time = (_use_time == false) ? 0 : 1;
		string json = _req.ToJson();

        LobbyController.SetInitArenaProcessing(true);

		Util.StartSafeCoroutine(this, Send("auth/InitArena", json, (result) =>
		{
			var _ack = SoulzJson.FromJson<InitArenaAck>(result);
			if (_ack.ERRORCODE == 0)
			{
				// The win count is read here, before the line below sets it to 0, so the award
				// message shows the wins of the run that just ended.
				var arena_win_ticket = SoulzData.mainData.t_user.arena_ticket_win;
				SoulzData.mainData.t_user.arena_select_group = _ack.arena_select_index;
				SoulzData.SetSoulStone(_ack.soul_stone);
                SoulzData.mainData.t_user.arena_ticket = _ack.arena_ticket;
                SoulzData.mainData.t_user.arena_ticket_win = 0;
                SoulzData.SetArenaResetTime(_ack.arena_reset_time);
				SoulzData.SetSoulTimeBase(_ack.soul_time_base, _ack.soul_time_extra);
				// The arena deck's card string is emptied. SelectArenaCardReq later overwrites it
				// with the deck string from the server.
				var deckData = SoulzData.FindArenaDeck();
				deckData.cards = string.Empty;
				
				foreach (var _card in _ack.new_arena_cards)
				{
					SoulzData.AddCard(_card);
				}
                
                // The key is the user_uid followed by "recommandIndex", so the value is stored per
                // user on the device. It is set to -1 when a new run starts.
                PlayerPrefs.SetInt(SoulzData.mainData.t_user.user_uid + "recommandIndex", -1);
                PlayerPrefs.Save();

                SingletonDestroy<EffectInstance>.Instance.FireLocal(935, UIManager.Instance.transform, Vector3.zero);

                string award_message = Util.Format(TableUtil.GetString(1100000875), arena_win_ticket);
				// The reply's rewards are stored on the rewards member before PopBoxReward is
				// called with a null final argument.
				rewards = _ack.rewards;
				PopBoxReward(0, TableUtil.GetString(1100000874), award_message, null);
				UIManager.Instance.ManagedRefresh();

                // The 1.2 second input delay outlasts the 1.1 second wait before the deferred step
                // below.
                InputDelayManager.Instance.SetDelay(1.2f);
                SoulzMain.Instance.WaitCoroutine(1.1f, () => 
				{
                    if(callback != null)
                    {
                        callback.Invoke();
                    }
					else
                    {
						UIArenaPanelNew arenaPanel = UIManager.Instance.GetUI_N<UIArenaPanelNew>();
						if (arenaPanel != null && arenaPanel.IsActiveUI())
						{
							arenaPanel.UpdateUI();
						}

                        UIPopUp_PickCardsNew pickCard = UIManager.Instance.GetUI_N<UIPopUp_PickCardsNew>();
                        if (pickCard != null && pickCard.IsActiveUI())
                        {
                            pickCard.RefreshUI();
                        }

                        var barckDeckStartUI = UIManager.Instance.GetUI_N<UIPopUp_DeckStartNew>();
						if (barckDeckStartUI != null && barckDeckStartUI.IsActiveUI())
						{
                            barckDeckStartUI.HideUISelf();
						}
					}


                    // The success path and the error path both clear the flag raised at the start.
                    LobbyController.SetInitArenaProcessing(false);
                });
			}
			else
			{
				OnErrorHandler(_ack);
                LobbyController.SetInitArenaProcessing(false);

            }
		}));
	}

	/// <summary>
	/// Chooses the arena pick mode, sent as 1 when arena_pick_type_my is true and 0 otherwise. The
	/// value the server echoes back is stored locally. The callback runs only on success.
	/// </summary>
	public void SelectArenaPickMode(bool arena_pick_type_my, System.Action callback = null)
	{
		SelectArenaPickModeReq _req = new SelectArenaPickModeReq();
		_req.arena_pick_type = (arena_pick_type_my == false) ? 0 : 1;//아레나 카드   : 내카드 : cd, cd_hero : my_id, my_id_hero
		string json = _req.ToJson();

		Util.StartSafeCoroutine(this, Send("auth/SelectArenaPickMode", json, (result) =>
		{
			var _ack = SoulzJson.FromJson<SelectArenaPickModeAck>(result);
			if (_ack.ERRORCODE == 0)
			{
				SoulzData.mainData.t_user.arena_pick_type = _ack.arena_pick_type;

				if (callback != null)
				{
					callback.Invoke();
				}
			}
			else
			{
				OnErrorHandler(_ack);
			}
		}));
	}

    /// <summary>
    /// Picks one card in the current arena draft. It sends the current select group and the chosen
    /// card's seq_num. On success it adds the picked card and any newly offered cards, moves to the
    /// next select group, and replaces the arena deck string with the server's copy.
    /// </summary>
    public void SelectArenaCardReq(CardData arena_card, System.Action callback = null)
    {
        ArenaCardReq _req = new ArenaCardReq();
        _req.arena_card_index = SoulzData.mainData.t_user.arena_select_group;
        _req.select_index = arena_card.seq_num;
        string json = _req.ToJson();

        Util.StartSafeCoroutine(this, Send("auth/SelectArenaCard", json, (result) =>
        {
            var _ack = SoulzJson.FromJson<ArenaCardAck>(result);
            if (_ack.ERRORCODE == 0)
            {
                SoulzData.AddCard(_ack.card);
                // new_arena_cards may be absent from the reply, so it is checked for null before
                // the loop.
                if (_ack.new_arena_cards != null)
                {
                    foreach (CardData carditem in _ack.new_arena_cards)
                    {
                        SoulzData.AddCard(carditem);
                    }
                }

                SoulzData.mainData.t_user.arena_select_group = _ack.arena_select_index;
				var deckData = SoulzData.FindArenaDeck();
				deckData.cards = _ack.deck;

				if (callback != null)
                {
                    callback.Invoke();
                }
            }
            else
            {
                OnErrorHandler(_ack);
            }
        }));
    }

    /// <summary>
    /// Returns false on any non-mobile platform. Otherwise the result comes from
    /// m_JenkinsParam.EnableInapp(). BuySoulShop and BuySoulShop_Limit use it to choose between the
    /// in-app path and the server purchase path.
    /// </summary>
    public bool InappConfig()
    {
        if(Application.isMobilePlatform == false)
            return false;

        return SoulzMain.Instance.m_JenkinsParam.EnableInapp();
    }

    /// <summary>
    /// Finishes a granted in-app product. When isUseCashItem holds for the product, it fetches the
    /// mail list and runs the callback once that fetch returns. Otherwise it sets the mail
    /// notification, shows the cash info text on any existing award popup, refreshes, and runs the
    /// callback right away. Either way the callback runs once.
    /// </summary>
    void OnPurchaseSuccess(TBL.DataTable.CashShop _tbl, bool showAward, Action _callback)
    {
        if(showAward)
        {
            //인앱 상품 종류
            UIPopUpAward_Small_New.ShowUIHelper_BuySoulShop(_tbl.ID);
        }            

        if (DefineValue.isUseCashItem(_tbl.ID))
        {
            MailList((__success) =>
            {
                UIManager.Instance.ManagedRefresh();
                if (_callback != null)
                    _callback.Invoke();

            });
        }
        else
        {
            NotifyManager.Instance.SetNotify(eNotifyType.Mail);

			// GetUI_N can return null, and the null case is checked before the popup is used.
			var uiRewardResult = UIManager.Instance.GetUI_N<UIPopUpAward_Small_New>();
			if(uiRewardResult != null)
            {
                uiRewardResult.ActiveCashInfoText();
			}

            UIManager.Instance.ManagedRefresh();

            if (_callback != null)
                _callback.Invoke();
        }     
    }

    /// <summary>
    /// 앱삭제 후 재설치경우 복원(끝나고 _callback이 호출되는것과 다른 팝업이 백스택에 있을경우 처리됨)
    /// </summary>
    public void RestoreInapp(string iap_tran_id,Action<bool,hive.ResultAPI, eInappResultType> _callback)
    {        
        // A restored transaction equal to the stored SoulzData.mainData.iap_tran_id is granted
        // without the award popup. Any other restored product is granted with the award popup once
        // the ask panel returns, whatever its answer. On failure, NOT_OWNED and RESPONSE_FAIL
        // report None, and every other error reports FailRestore.
        NewHiveManager.Instance.RestoreInapp((__restoreSuccess, __restoreRresult, __restoreProduct, __restoreTransaction) =>
        {
            if(__restoreSuccess)
            {
                // An empty transaction string never takes the silent path, even if the stored id
                // is also empty.
                if (__restoreTransaction != string.Empty && __restoreTransaction == SoulzData.mainData.iap_tran_id)
                {
                    OnPurchaseSuccess(__restoreProduct, false, () =>
                    {
                        if (_callback != null)
                            _callback.Invoke(true, __restoreRresult, eInappResultType.None);
                    });
                }
                else
                {
                    string __msg = Util.Format(TableUtil.GetString(1200002012), TableLocalize.Text_CashItem_Title(__restoreProduct));
                    UIPopUp_AskPanel_Inapp.ShowUIHelper(__msg, (__ask_ret) =>
                    {
                        OnPurchaseSuccess(__restoreProduct, true, () =>
                        {
                            if (_callback != null)
                                _callback.Invoke(true, __restoreRresult, eInappResultType.None);
                        });
                    });
                }
            }
            else
            {
                if (__restoreRresult.errorCode == hive.ResultAPI.ErrorCode.NOT_OWNED || __restoreRresult.errorCode == hive.ResultAPI.ErrorCode.RESPONSE_FAIL)
                {
                    //복원할것이 없거나(119) 복원응답이 NONE
                    if (_callback != null)
                        _callback.Invoke(false, __restoreRresult, eInappResultType.None);
                }
                else
                {
                    //복원실패
                    if (_callback != null)
                        _callback.Invoke(false, __restoreRresult, eInappResultType.FailRestore);
                }
            }
        });
    }
    
	/// <summary>
	/// Buys a shop entry. PriceType 4000 together with InappConfig() true uses the store. A missing
	/// product reports NotFoundProduct. On NEED_RESTORE the user is asked and the results of
	/// RestoreInapp are passed through. Any other failure reports false with the store result.
	/// Every other case goes through _BuySoulShop, which calls back only on a server success, so a
	/// server error leaves _callback uncalled.
	/// </summary>
	public void BuySoulShop(TBL.DataTable.CashShop _tbl, Action<bool, hive.ResultAPI, eInappResultType> _callback = null)
    {
        if(_tbl.PriceType == 4000 && InappConfig())
        {
            var __iapProduct = SoulzData.hiveData.GetIAPProduct(_tbl);
            if (__iapProduct == null)
            {
                //인앱아이템 정보 없음
                if (_callback != null)
                    _callback.Invoke(false, null, eInappResultType.NotFoundProduct);
            }
            else
            {
                NewHiveManager.Instance.PurchaseInapp(__iapProduct, (__success, __resultApi) =>
                {
                    if (__success)
                    {
                        OnPurchaseSuccess(_tbl, true, () =>
                        {
                            if (_callback != null)
                                _callback.Invoke(true, null, eInappResultType.None);
                        });
                    }
                    else
                    {
                        if (__resultApi.errorCode == hive.ResultAPI.ErrorCode.NEED_RESTORE)
                        {
                            UIPopUp_AskPanel_Inapp.ShowUIHelper(TableUtil.GetString(eStringID.INAPP_TRY_RESTORE), (__ask_result) =>
                            {
                                RestoreInapp(SoulzData.mainData.iap_tran_id, (__restoreSuccess, __restoreResult, __restoreResultType) =>
                                {
                                    if (_callback != null)
                                        _callback.Invoke(__restoreSuccess, __restoreResult, __restoreResultType);
                                });
                            });
                        }
                        else
                        {
                            if (_callback != null)
                                _callback.Invoke(false, __resultApi, eInappResultType.None);
                        }
                    }
                });
            }
        }
        else
        {
            // No offer ids and no product info are sent on this path. The mail list is fetched
            // afterwards for cash items.
            _BuySoulShop(_tbl.ID, 0, 0, null, (__success, __serverErrorCode) =>
            {
                if (DefineValue.isUseCashItem(_tbl.ID))
                {
                    MailList(null);
                }

                if (_callback != null)
                    _callback.Invoke(__success, null, eInappResultType.None);
            });
        }        
    }

    /// <summary>
    /// Works like BuySoulShop with limited-time and special offer ids. On the store path,
    /// PreCheckSoulShop must succeed before PurchaseInapp starts. A failed pre-check goes to
    /// OnErrorHandler and never reaches _callback.
    /// </summary>
    public void BuySoulShop_Limit(TBL.DataTable.CashShop _tbl, int _limit_time_offer_id, int _special_offer_id, Action<bool, hive.ResultAPI, eInappResultType> _callback = null)
    {
        if (_tbl.PriceType == 4000 && InappConfig())
        {
            var __iapProduct = SoulzData.hiveData.GetIAPProduct(_tbl);
            if (__iapProduct == null)
            {
                if (_callback != null)
					_callback.Invoke(false, null, eInappResultType.NotFoundProduct);
            }
            else
            {
                PreCheckSoulShop(_tbl.ID, _limit_time_offer_id, _special_offer_id, () =>
                {
                    NewHiveManager.Instance.PurchaseInapp(__iapProduct, (__success, __resultApi) =>
                    {
                        if (__success)
                        {
                            OnPurchaseSuccess(_tbl, true, () =>
                            {
                                if (_callback != null)
                                    _callback.Invoke(true, null, eInappResultType.None);
                            });
                        }
                        else
						{
                            if (__resultApi.errorCode == hive.ResultAPI.ErrorCode.NEED_RESTORE)
                            {
                                UIPopUp_AskPanel_Inapp.ShowUIHelper(TableUtil.GetString(eStringID.INAPP_TRY_RESTORE), (__ask_result) =>
                                {
                                    RestoreInapp(SoulzData.mainData.iap_tran_id, (__restoreSuccess, __restoreResultApi, __restoreResultType) =>
                                    {
                                        if (_callback != null)
                                            _callback.Invoke(__restoreSuccess, __restoreResultApi, __restoreResultType);
                                    });
                                });
                            }
                            else
                            {
                                if (_callback != null)
                                    _callback.Invoke(false, __resultApi, eInappResultType.None);
                            }
                        }
                    });
                });                            
            }
        }
        else
        {
            _BuySoulShop(_tbl.ID, _limit_time_offer_id, _special_offer_id, null, (__success, __serverErrorCode) =>
            {
                if (_tbl.RecvType == 1)//우편으로 오는 아이템은 우체통 알림
                {
                    // This skips the mail notice exactly for the item-box, PriceType 4002 case
                    // that _BuySoulShop opens at once with UseItem.
                    if (!DefineValue.IsItemBoxTid(_tbl.GetItem) || _tbl.PriceType != 4002)
                    {
                        NotifyManager.Instance.SetNotify(eNotifyType.Mail);
                    }
                }

                UIManager.Instance.ManagedRefresh();

                if (_callback != null)
                    _callback.Invoke(__success, null, eInappResultType.None);
            });
        }        
    }

	/// <summary>
	/// Sends a purchase to the server. On success it shows the award popup, copies the two ticket
	/// dates, gold and stone, and opens item-box products with PriceType 4002 right away through
	/// UseItem. It then refreshes and calls back with true and the error code 0. On error only
	/// OnErrorHandler runs, so the callback never receives false.
	/// </summary>
	public void _BuySoulShop(int soul_shop_tid, int _limit_time_offer_id, int _special_offer_id, hive.IAPProduct inAppInfo, Action<bool, int> callback = null)
	{ 
		BuySoulShopReq _req = new BuySoulShopReq();
		_req.soul_shop_tid = soul_shop_tid;
		_req.limit_time_offer_id = _limit_time_offer_id;
		_req.special_offer_id = _special_offer_id;
		//구매 영수증 체크(잉앱)
		if (inAppInfo != null)
		{
		}

		string json = _req.ToJson();

		Util.StartSafeCoroutine(this, Send("auth/BuySoulShop", json, (result) =>
		{
			var _ack = SoulzJson.FromJson<BuySoulShopAck>(result);
			if (_ack.ERRORCODE == 0)
			{
                UIPopUpAward_Small_New.ShowUIHelper_BuySoulShop(soul_shop_tid);
				
				//구매 성공
				SoulzData.mainData.t_user.term2week_ticket_date1 = _ack.term2week_ticket_date1;
				SoulzData.mainData.t_user.term2week_ticket_date2 = _ack.term2week_ticket_date2;
				SoulzData.SetSoulGold(_ack.soul_gold);
				SoulzData.SetSoulStone(_ack.soul_stone);

                //우체통이 아닌 곳에 아이콘을 보여 줄 방법이 없습니다.
                TBL.DataTable.CashShop shopTbl = Container<TBL.DataTable.CashShopManager, TBL.DataTable.CashShop, int>.GetData(soul_shop_tid);
                if (shopTbl != null && DefineValue.IsItemBoxTid(shopTbl.GetItem) && shopTbl.PriceType == 4002)
                {
                    UseItem(shopTbl.GetItem, 0, 0, null, null);
                }
                UIManager.Instance.ManagedRefresh();

				if (callback != null)
					callback.Invoke(true, _ack.ERRORCODE);
			}
			else
			{
				OnErrorHandler(_ack);
			}
		}));
	}

	/// <summary>
	/// Fetches shop state and passes the whole ack to the callback without storing anything.
	/// </summary>
	public void OpenSoulShop(System.Action<OpenSoulShopAck> callback = null)
	{
		ReqBase _req = new ReqBase();
		string json = _req.ToJson();

		Util.StartSafeCoroutine(this, Send("auth/OpenSoulShop", json, (result) =>
		{
			var _ack = SoulzJson.FromJson<OpenSoulShopAck>(result);
			if (_ack.ERRORCODE == 0)
			{
				if (callback != null)
					callback.Invoke(_ack);
			}
			else
			{
				OnErrorHandler(_ack);
			}
		}));
	}

	/// <summary>
	/// Stores the limited items list on SoulzData, then updates the shop button on the lobby bottom
	/// panel if that panel exists. There is no callback.
	/// </summary>
	public void GetLimitedItems()
    {
        ReqBase _req = new ReqBase();
        string json = _req.ToJson();

        Util.StartSafeCoroutine(this, Send("auth/GetLimitedItems", json, (result) =>
        {
            var _ack = SoulzJson.FromJson<GetLimitedItemsAck>(result);
            if (_ack.ERRORCODE == 0)
            {
                SoulzData.limited_items = _ack.limited_items;

                //Shop버튼도 갱신
                var lobbyBottomUI = UIManager.Instance.GetUI_N<UILobbyBottomPanel>();
                if(lobbyBottomUI != null)
                {
                    lobbyBottomUI.ShowLimitCashShop();
                }

            }
            else
            {
                OnErrorHandler(_ack);
            }
        }));
    }

	/// <summary>
	/// Asks the server to validate a purchase before the store flow starts. The callback, which
	/// starts the store purchase in BuySoulShop_Limit, runs only when ERRORCODE is 0.
	/// </summary>
	public void PreCheckSoulShop(int _soul_shop_tid, int _limit_time_offer_id, int _special_offer_id, System.Action callback = null)
    {
        PreCheckSoulShopReq _req = new PreCheckSoulShopReq();
        _req.soul_shop_tid = _soul_shop_tid;
        _req.limit_time_offer_id = _limit_time_offer_id;
        _req.special_offer_id = _special_offer_id;
        string json = _req.ToJson();

        Util.StartSafeCoroutine(this, Send("auth/PreCheckSoulShop", json, (result) =>
        {
            var _ack = SoulzJson.FromJson<AckBase>(result);
            if (_ack.ERRORCODE == 0)
            {
	            if(callback != null)
		            callback.Invoke();
            }
            else
            {
                OnErrorHandler(_ack);
            }
        }));
    }
	
	/// <summary>
	/// Fetches the ranking for one ladder grade. The rank name is the string form of
	/// RankName.Rank_mmr, and the rows are converted with ToRankList before being passed to the
	/// callback.
	/// </summary>
	public void GetRankList(int _ladder_grade, System.Action<List<RankData>> callback = null)
    {
        GetRankReq _req = new GetRankReq();
        _req.rank_name = RankName.Rank_mmr.ToString();
        _req.ladder_grade = _ladder_grade;
        string json = _req.ToJson();

        Util.StartSafeCoroutine(this, Send("auth/GetRankList", json, (result) =>
        {
            var _ack = SoulzJson.FromJson<GetRankListAck>(result);
            if (_ack.ERRORCODE == 0)
            {
                List<RankData> list = _ack.rank_list.ToRankList(RankName.Rank_mmr);
                if (callback != null)
                {
                    callback.Invoke(list);
                }
            }
            else
            {
                OnErrorHandler(_ack);
            }
        }));
    }

    /// <summary>
    /// Fetches the overall ranking with no ladder grade. It uses the same ack type and the same
    /// ToRankList conversion as GetRankList.
    /// </summary>
    public void GetRankTotal(System.Action<List<RankData>> callback = null)
    {
        GetRankTotalReq _req = new GetRankTotalReq();
        _req.rank_name = RankName.Rank_mmr.ToString();
        string json = _req.ToJson();

        Util.StartSafeCoroutine(this, Send("auth/GetRankTotal", json, (result) =>
        {
            var _ack = SoulzJson.FromJson<GetRankListAck>(result);
            if (_ack.ERRORCODE == 0)
            {
                List<RankData> list = _ack.rank_list.ToRankList(RankName.Rank_mmr);
                if (callback != null)
                {
                    callback.Invoke(list);
                }
            }
            else
            {
                OnErrorHandler(_ack);
            }
        }));
    }

    /// <summary>
    /// Fetches the user's own rank using their current ladder_grade. The raw ack is passed to the
    /// callback without conversion.
    /// </summary>
    public void GetMyRank(System.Action<GetRankAck> callback = null)
    {
        GetRankReq _req = new GetRankReq();
        _req.rank_name = RankName.Rank_mmr.ToString();
        _req.ladder_grade = SoulzData.mainData.t_user.ladder_grade;
        string json = _req.ToJson();

        Util.StartSafeCoroutine(this, Send("auth/GetRank", json, (result) =>
        {
            var _ack = SoulzJson.FromJson<GetRankAck>(result);
            if (_ack.ERRORCODE == 0)
            {
                if (callback != null)
                {
                    callback.Invoke(_ack);
                }
            }
            else
            {
                OnErrorHandler(_ack);
            }
        }));
    }
}
