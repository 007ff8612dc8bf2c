/*
 * Client handlers for lobby server calls about rewards, mail, item use, tier-ups, union buffs,
 * events and battle recovery, plus the reply types for clan calls. The request methods serialize a
 * request with SoulzJson and run Send in a coroutine through Util.StartSafeCoroutine. When the
 * reply's ERRORCODE is 0, the handler updates SoulzData, refreshes the UI and calls back. Any
 * other code goes to OnErrorHandler. ApplyReward is the shared step that turns a RewardData into
 * local currency, card or item changes. MailReward, PopBoxReward and GetReturnReward feed rewards
 * into it, and PopBoxReward drains the shared rewards list that UseItem fills.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Debug = UnityEngine.Debug;
using Newtonsoft.Json;
using System.Text;
using BestHTTP;
using System.Diagnostics;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.Security.Cryptography;
using TBL;
using TBL.DataTable;

/// <summary>
/// 네트워크 클라이언트
/// 
///   WWW사용
/// 
/// </summary>
public partial class Net : MonoBehaviour
{
	public static string login_hash = string.Empty;

	/// <summary>
	/// Checks tid before reward_type. Tids 4001, 4002 and 4004 add reward_count to soul gold, stone
	/// and medal. 4003 resets soul time from cnt and extra. Type 2 adds card_info. Anything else
	/// becomes an item. A null reward or one with reward_count 0 is ignored, so even a 4003 reward
	/// needs a nonzero reward_count to take effect.
	/// </summary>
	public void ApplyReward(RewardData rd) {
		if (rd == null || rd.reward_count == 0) return;

		if (rd.tid == 4001) 
		{
			SoulzData.AddSoulGold(rd.reward_count);
		}
		else if (rd.tid == 4002) {
			SoulzData.AddSoulStone(rd.reward_count);
		}
		else if (rd.tid == 4004) {
			SoulzData.AddSoulMedal(rd.reward_count);
		}
		else if (rd.tid == 4003) {
			SoulzData.SetSoulTimeBase(rd.cnt, rd.extra);
		}
		else if (rd.reward_type == 2) {
			SoulzData.AddCard(rd.card_info);
		}
		else {
			// The item is added to the inventory first. If its tid is an item box, it is then
			// opened at once through UseItem, whose success path decrements that tid by one.
			ItemData item = new ItemData	();
			item.tid = rd.tid;
			item.cnt = rd.reward_count;
			
			SoulzData.IncItem(item);
			if (DefineValue.IsItemBoxTid(rd.tid))
			{
				int item_tid = rd.tid;
				ulong card_uid = 0;
				int base_id = 0;
				// card_uid 0 and base_id 0 skip UseItem's hero base change branch, and the empty
				// callback ignores the outcome.
				UseItem(item_tid, card_uid, base_id, null, (bool __success) => { });
			}
		}
	}

	public class ClanCreateAck : AckBase {
		public int clan_uid;
		public int soul_gold;
		public List<CardData> clan_cards = new List<CardData>();
	}

	public class ClanJoinAck : AckBase {
		public bool pre_join = false;// 가입 대기상태
		public List<CardData> clan_cards = new List<CardData>();
	}

	public class ClanInfoAck : AckBase {
		public ClanInfoData clan;
	}

	public class ClanChangeInfoAck : AckBase {
		public int clan_uid;
		public int  pre_clan_uid;
		public int invite_clan_uid;
		public int  clan_change_info_type;
		public string  clan_name;
		public int clan_role;
		public List<CardData> clan_cards = new List<CardData>();
	}
	public class ClanAcceptInviteAck : AckBase {
		public int clan_uid;
		public string clan_name;
		public int clan_role;
		public List<CardData> clan_cards = new List<CardData>();
	}

	public class EventRewardLevelAck : AckBase {
		public int event_reward_level;
		public RewardData reward;
	}

	public class ClanSearchAck : AckBase {
		public List<ClanInfoData> clans = new List<ClanInfoData>();
	}

	public class ClanInfoData {
		public int clan_uid;
		public string title;
		public uint leader_uid;
		public string leader_nick;
		public int join_type;
		public int req_point;
		public int point;
		public int battle_win;
		public int battle_cnt;
		public int flag;
		public String description;
		public int lang_code;
		public int member;

		/// <summary>
		/// MemberwiseClone copies each field, and every field here is a value type or a string, so
		/// editing the copy's fields leaves the original unchanged.
		/// </summary>
		public ClanInfoData ShallowCopy()
		{
			return this.MemberwiseClone() as ClanInfoData;
		}
	}

	public class ClanMemberAck : AckBase {
		public List<ClanMemberData> members = new List<ClanMemberData>();
	}

	public partial class ClanMemberData {
		public uint user_uid;
		public string nick;
		public int user_grade;
		public int role;
		public int point;
		public int alive_time;
		public int last_login_at;
		public String battle_mode;
		public String battle_room_name;
		public int battle_team;
		public int join_status;
	} 

	/// <summary>
	/// Claims one mail's reward. On success ack.reward is applied locally before the optional UI
	/// refresh and the callback, so the callback sees updated SoulzData. On failure only
	/// OnErrorHandler runs and the callback is not called.
	/// </summary>
	public void MailReward (long mail_id, bool refresh, System.Action<MailRewardAck> _callback) {
		MailReq req = new MailReq ();
		req.mail_id = mail_id;
		string sendData = SoulzJson.ToJson(req);
		Util.StartSafeCoroutine(this, Send ("auth/mailbox/reward", sendData, (string result) => {
			MailRewardAck ack = SoulzJson.FromJson<MailRewardAck> (result);
			if (ack.ERRORCODE == 0) {
				ApplyReward (ack.reward);

				if(refresh)
					UIManager.Instance.ManagedRefresh();

				if (_callback != null) _callback (ack);
			} else {
				OnErrorHandler (ack);
			}
		}));

	}

	/// <summary>
	/// Unlike MailReward, no reward is applied locally here; the success path only refreshes the UI
	/// and passes the ack on.
	/// </summary>
	public void MailRewardAll (System.Action<MailRewardAllAck> _callback) {
		ReqBase req = new ReqBase ();
		string sendData = SoulzJson.ToJson(req);
		Util.StartSafeCoroutine(this, Send ("auth/mailbox/rewardAll", sendData, (string result) => {
			MailRewardAllAck ack = SoulzJson.FromJson<MailRewardAllAck> (result);
			if (ack.ERRORCODE == 0) {
				UIManager.Instance.ManagedRefresh();

				if (_callback != null) _callback (ack);
			} else {
				OnErrorHandler (ack);
			}
		}));
	}
	
	public void GetUserInfosByUserGrade(System.Action<GetUserInfosByUserGradeAck> _callback) {
		ReqBase req = new ReqBase ();
		string sendData = SoulzJson.ToJson(req);
		Util.StartSafeCoroutine(this, Send ("auth/GetUserInfosByUserGrade", sendData, (string result) => {
			GetUserInfosByUserGradeAck ack = SoulzJson.FromJson<GetUserInfosByUserGradeAck> (result);
			if (ack.ERRORCODE == 0) {
				if (_callback != null) _callback (ack);
			} else {
				OnErrorHandler (ack);
			}
		}));
	}
	
	/// <summary>
	/// The callback is told of both outcomes: true with the ack on success, or false after
	/// OnErrorHandler has run.
	/// </summary>
	public void GetLastCID(System.Action<bool, GetLastCidAck> _callback) {
		GetLastCidReq req = new GetLastCidReq ();
		string sendData = SoulzJson.ToJson(req);
		Util.StartSafeCoroutine(this, Send ("auth/GetLastCID", sendData, (string result) => {
			GetLastCidAck ack = SoulzJson.FromJson<GetLastCidAck> (result);
			if (ack.ERRORCODE == 0) {
				if (_callback != null) _callback (true, ack);
			} else {
				OnErrorHandler (ack);
				if (_callback != null) _callback (false, ack);
			}
		}));
	}

	public void GetLastTranID(System.Action<bool, GetLastTranIDAck> _callback) {
		// Uses a GetLastCidReq body like GetLastCID. On success it stores iap_tran_id in mainData
		// before calling back.
		GetLastCidReq req = new GetLastCidReq ();
		string sendData = SoulzJson.ToJson(req);
		Util.StartSafeCoroutine(this, Send ("auth/GetLastTranID", sendData, (string result) => {
			GetLastTranIDAck ack = SoulzJson.FromJson<GetLastTranIDAck> (result);
			if (ack.ERRORCODE == 0) {
				SoulzData.mainData.iap_tran_id = ack.iap_tran_id;
				if (_callback != null) _callback (true, ack);
			} else {
				OnErrorHandler (ack);
				if (_callback != null) _callback (false, ack);
			}
		}));
	}

	/// <summary>
	/// Uses one item of tid on the server. The success handler runs these steps in order: decrement
	/// the item by one, copy the ticket dates, maybe show emoticon selection, reset soul time,
	/// apply a hero base change when both card_uid and base_id are positive, store an upgraded
	/// card, then put ack.rewards into the shared rewards list and call PopBoxReward. _callback
	/// receives true or false.
	/// </summary>
	public void UseItem (int tid, ulong card_uid, int base_id, System.Action _updateCall, System.Action<bool> _callback = null) {
		UIManager.Instance.HideUI_N<UIPopUpAward_Small_New>();
		useItemReq req = new useItemReq ();
		req.tid = tid;
		req.card_uid = card_uid;
		req.base_id = base_id;

		string sendData = SoulzJson.ToJson(req);
		Util.StartSafeCoroutine(this, Send ("auth/useItem", sendData, (string result) => {

			useItemAck ack = SoulzJson.FromJson<useItemAck> (result);
			
			if (ack.ERRORCODE == 0) 
			{
				SoulzData.DecItem(tid, 1);

				SoulzData.mainData.t_user.term2week_ticket_date1 = ack.term2week_ticket_date1;
				SoulzData.mainData.t_user.term2week_ticket_date2 = ack.term2week_ticket_date2;
				if (ack.emoticon.tid > 0) {
					
					// Gold, medal and the emoticon are credited only inside the callback handed to
					// the popup, not directly in this handler.
					UIPopUp_SimbolHeroSelect_List.ShowUIHelper (ack.emoticon, ack.slot_index, ack.emoticon_gold_get, ack.emoticon_medal_get, (bool changed)=> {
						SoulzData.AddSoulGold (ack.emoticon_gold_get);
						SoulzData.AddSoulMedal (ack.emoticon_medal_get);
						SoulzData.AddEmoticon (ack.emoticon);
						UIManager.Instance.ManagedRefresh ();
					});
				}

				if (ack.add_soul_time > 0) {
					SoulzData.SetSoulTimeBase (ack.soul_time_base, ack.soul_time_extra);

					// map is indexed directly, so tid must exist in the SkillAndItem table. The
					// log message names the used item, the 4003 entry and the added time as text.
					var itemData = Container<SkillAndItemManager, SkillAndItem, int>.map [tid];
					
					var time = Util.ConvertSecondTimeToString (ack.add_soul_time);
					var message = Util.Format( TableUtil.GetString( 1000011030 ) , TableLocalize.Text_Name( itemData ) , TableLocalize.Text_Name( Container<SkillAndItemManager, SkillAndItem, int>.map [4003] ), time);

					UIManager.Instance.LogSystemMsg (message);
				}

				if (card_uid > 0 && base_id > 0) 
				{
					// The before value is taken ahead of the base_id write, and FindCard is called
					// again afterwards for the after value shown next to it.
					var beforeCard = SoulzData.FindCard (card_uid).ShallowCopy ();

					SoulzData.FindCard (card_uid).base_id = base_id;

					UIPopUpHeroCard_Changes.ShowUIHelper (beforeCard, SoulzData.FindCard (card_uid));
				}
				if (ack.updated_card != null) {
					var oldCardData = SoulzData.FindCard (ack.updated_card.uid);
					SoulzData.AddCard (ack.updated_card);
					LobbyArrowManager.IncHeroTier ();
					UIManager.Instance.ManagedRefresh ();
					UIPopUp_TierUpResult.ShowUIHelper (ack.updated_card, () => { });			
				}

				// rewards is state shared with PopBoxReward. Assigning it here replaces whatever
				// list it held before PopBoxReward drains it.
				rewards = ack.rewards;
				PopBoxReward (tid, string.Empty, string.Empty, _updateCall);

				if (_callback != null) _callback (true);
			} else {
				OnErrorHandler (ack);
				if (_callback != null) _callback (false);
			}
		}));
	}

	/// <summary>
	/// Runs the caller's callback first. If rewards has entries, it moves all of them into a local
	/// batch, empties rewards, shows the batch in one popup and applies each entry. The popup's
	/// close action calls PopBoxReward again, so entries placed in rewards in the meantime appear
	/// next. Once rewards is empty, that repeat call only runs callback and returns.
	/// </summary>
	public void PopBoxReward (int useItemTid, string _title, string _msg, System.Action callback) {
		if (callback != null) callback ();

		if (rewards == null || rewards.Count == 0)
			return;

		var currentSize = rewards.Count;
		string title, msg;
		// A positive useItemTid shows a fixed title string with the used item's localized name.
		// Zero or below uses the caller's _title and _msg.
		if (useItemTid > 0) {
			title = TableUtil.GetString (1000013146);
			msg = TableLocalize.Text_Name (Container<SkillAndItemManager, SkillAndItem, int>.map [useItemTid]);
		} else {
			title = _title;
			msg = _msg;
		}

		// Copying the full count and then removing it turns rewards into an empty list, so this
		// batch stays separate from whatever rewards holds later.
		var rewardItems = rewards.GetRange (0, currentSize);
		rewards.RemoveRange (0, currentSize);

		UIPopUpAward_Small_New.ShowUIHelper (rewardItems, title, msg, useItemTid, ()=> {
			PopBoxReward (useItemTid, _title, _msg, callback);
		});

		// Rewards are applied after the popup is opened, and ManagedRefresh runs once after all of
		// them.
		foreach (var rd in rewardItems.Iter()) {
			ApplyReward (rd);
		}

		UIManager.Instance.ManagedRefresh ();
	}

	/// <summary>
	/// Adds exp first and makes every other state update inside AddExp's completion callback.
	/// before is read with FindCard ahead of AddCard(ack.card), and that card reference goes to the
	/// caller with the ack. _callback is called without a null check, so callers must pass one. On
	/// error it is never called.
	/// </summary>
	public void ReqTierUpByAllTrain(int altar_index, ulong card_uid, System.Action<CardData, TierUpByAllTrainAck> _callback)
	{
		TierUpByAllTrainReq req = new TierUpByAllTrainReq ();
		req.altar_index = altar_index;
		req.card_uid = card_uid;

		string sendData = SoulzJson.ToJson(req);
		Util.StartSafeCoroutine(this, Send ("auth/ReqTierUpByAllTrain", sendData, (string result) => {
			TierUpByAllTrainAck ack = SoulzJson.FromJson<TierUpByAllTrainAck> (result);
			
			if (ack.ERRORCODE == 0) {
				SoulzData.AddExp (ack.add_exp, ()=>
				{
					SoulzData.mainData.t_user.user_grade = ack.user_grade;
					SoulzData.mainData.t_user.train_count = ack.user_train_count;

					SoulzData.SetSoulStone (ack.soul_stone);

					CardData before = SoulzData.FindCard (card_uid);

					SoulzData.AddCard (ack.card);
					SoulzData.IncItem (ack.get_item);

					UIManager.Instance.ResetUIActive_TrainPopups();

					UIManager.Instance.ManagedRefresh ();

					_callback(before, ack);
				});
			} else {
				OnErrorHandler (ack);
			}
		}));
	}


	/// <summary>
	/// item_level is read before AddCard stores the changed card, so the popup receives both the
	/// old and new levels. Stone, gold, medal and soul time are set to the server's values, not
	/// added. The callback runs before the change popup is shown.
	/// </summary>
	public void ActivateSoulItem(ulong card_uid, System.Action _callback)
	{
		TierUpReq req = new TierUpReq ();
		req.card_uid = card_uid;

		string sendData = SoulzJson.ToJson(req);
		Util.StartSafeCoroutine(this, Send ("auth/activateSoulItem", sendData, (string result) => {
			ActivateSoulItemAck ack = SoulzJson.FromJson<ActivateSoulItemAck> (result);
			
			if (ack.ERRORCODE == 0) 
			{
				// Card table row for the new tid; it supplies DefaultItem and SoulItemID for the
				// popup.
				var changedCard = Container<CardManager, Card, int>.GetData(ack.changed_card.tid);
				var originalCard = SoulzData.FindCard (card_uid);
				int originalLevel = originalCard.item_level;
				int changedLevel = ack.changed_card.item_level;
				SoulzData.SetSoulStone (ack.soul_stone);
				SoulzData.SetSoulGold(ack.soul_gold);
				SoulzData.SetSoulMedal(ack.soul_medal);
				SoulzData.SetSoulTimeBase (ack.soul_time_base, ack.soul_time_extra);
				SoulzData.AddCard (ack.changed_card);
				SoulzData.SetItem (ack.essence_item);
				UIManager.Instance.ManagedRefresh ();

				if (_callback != null) _callback ();

				UIPopUpSkillItem_Changes.ShowUIHelper(changedCard.DefaultItem, originalLevel, changedCard.SoulItemID, changedLevel);
			} else {
				OnErrorHandler (ack);
			}
		}));
	}

	/// <summary>
	/// Abandons the battle stored in t_user.last_cid. On success it settles any pay_cost and
	/// end_battle data, clears the stored cid, and returns the lobby to its default panel when a
	/// LobbyController exists.
	/// </summary>
	public void GiveUpLastBattle() {
		GiveUpLastBattleReq req = new GiveUpLastBattleReq ();
		req.last_cid = SoulzData.mainData.t_user.last_cid;

		// 보낼 값이 없으면 콜백하지 않음
		if (string.IsNullOrEmpty (req.last_cid))
			return;

		string sendData = SoulzJson.ToJson(req);
		Util.StartSafeCoroutine(this, Send ("auth/GiveUpLastBattle", sendData, (string result) => {
			GiveUpLastBattleAck ack = SoulzJson.FromJson<GiveUpLastBattleAck> (result);
			
			if (ack.ERRORCODE == 0) {
				if (ack.pay_cost != null)
					BattleNet.PayCost (ack.pay_cost);
				if (ack.end_battle != null)
					EndBattle (ack.end_battle);
				
				SoulzData.ClearLastCid ();

				if (LobbyController.Instance != null)
					LobbyController.Instance.ShowLobbyDefaultPanelWithCurrentZone ();
			} else {
				OnErrorHandler (ack);
			}
		}));
		
	}


	/// <summary>
	/// Merges a battle result into local data. Gold and stone are added. Win counts are copied only
	/// when they are 0 or more, so a negative value keeps the stored count. mmr and ladder_grade
	/// change together only when ladder_grade is positive, and soul time only when soul_time_base
	/// is positive. Exp is added last with no completion callback.
	/// </summary>
	private void EndBattle(BattleNet.PacketEndBattle _packet) {
		SoulzData.mainData.t_user.winning_streak = _packet.winning_streak;
		SoulzData.AddSoulGold (_packet.add_item_soul_gold);
		SoulzData.AddSoulStone (_packet.add_soul_stone);

		if (_packet.soul_time_base > 0)
			SoulzData.SetSoulTimeBase (_packet.soul_time_base, _packet.soul_time_extra);

		if( _packet.battle_win_count >= 0 ) {
			SoulzData.mainData.t_user.battle_win_count = _packet.battle_win_count;
		}
		if( _packet.arena_win_count >= 0 ) {
			SoulzData.mainData.t_user.arena_win_count = _packet.arena_win_count;
		}
		if( _packet.daily_battle_win_count >= 0 ) {
			SoulzData.mainData.t_user.daily_battle_win_count = _packet.daily_battle_win_count;
		}
		SoulzData.IncItems (_packet.add_items);

		if (_packet.ladder_grade > 0) {
			SoulzData.mainData.t_user.mmr = _packet.mmr;
			SoulzData.mainData.t_user.ladder_grade = _packet.ladder_grade;
		}

		SoulzData.UpdateQuest (_packet.update_quest);
		SoulzData.SetNewSpecialItems (_packet.new_special_items);

		SoulzData.AddExp (_packet.add_exp, null);
	}

	/// <summary>
	/// Downloads the replay JSON from _url, connects BattleNet in replay mode for _team, then
	/// starts playback from the StartBattle packet's json. An empty url does nothing.
	/// </summary>
	public void ReqReplay(string _url, int _team) {
		if (string.IsNullOrEmpty (_url))
			return;

		Util.StartSafeCoroutine (this, coReqReplay (_url, (string result) => {
			List<ReplayJson> replayJson = SoulzJson.FromJson<List<ReplayJson>>(result);

			BattleNet.Instance.Connect_Replay(_team);

			// StartBattle data를 취득합니다.
			var startInfo =	replayJson.Find(x => ((BattleNetPacketReply)Util.StringToEnum<BattleNetPacketReply>(x.packet)) == BattleNetPacketReply.StartBattle);
			// With no StartBattle entry, an OK popup is shown and playback is not started, even
			// though Connect_Replay has already run.
			if (startInfo == null) {
				UIPopUp_AskPanel_General.ShowUIHelper(UIPopUp_AskPanel_General.eOpenType.Ok, TableUtil.GetString(1000014014));
				return;
			}

			// The whole packet list is stored on the packet manager before OnStartBattle runs.
			BattleNet.Instance.m_packetManager.m_ReplayJson = replayJson;
			BattleNet.Instance.OnStartBattle(null, null, new object[]{startInfo.json});

		}));
	}

	/// <summary>
	/// Success has no local effect and there is no callback; only errors are reported.
	/// </summary>
	public void gmsSystemMsg(string msg_type) {
		gmsSystemMsgReq req = new gmsSystemMsgReq ();
		req.msg_type = msg_type;

		string sendData = SoulzJson.ToJson(req);
		Util.StartSafeCoroutine(this, Send ("auth/gmsSystemMsg", sendData, (string result) => {
			
			var ack = SoulzJson.FromJson<AckBase> (result);
			if (ack.ERRORCODE != 0) {
				OnErrorHandler (ack);
			}
		}));
	}

	/// <summary>
	/// The callback's first argument is true when attendance is null, has rid 0, or does not have
	/// exactly 7 contents. So true means there is nothing to show. The callback is not called on
	/// error and is called without a null check.
	/// </summary>
	public void GetAttendanceData(System.Action<bool, Attendance> _callback) {
		ReqBase req = new ReqBase ();
		string sendData = SoulzJson.ToJson(req);
		Util.StartSafeCoroutine(this, Send ("auth/attendanceData", sendData, (string result) => {
			
			AttendanceAck ack = SoulzJson.FromJson<AttendanceAck> (result);
			
			if (ack.ERRORCODE != 0) {
				OnErrorHandler (ack);
			}
			else
			{
				// e.g. rid 12 with 7 contents gives false, while rid 12 with 6 contents gives
				// true.
				bool no_check = (ack.attendance == null || ack.attendance.rid == 0 || !(ack.attendance.contents.Count == 7));

				_callback(no_check, ack.attendance);
			}
		}));
	}

	/// <summary>
	/// Unlike most calls here, the callback gets (false, null) on error. On success the value and
	/// the reward are cached in SoulzData before calling back.
	/// </summary>
	public void GetReturnRewardData(System.Action<bool, ReturnReward> _callback) 
	{
		ReqBase req = new ReqBase ();
		string sendData = SoulzJson.ToJson(req);
		Util.StartSafeCoroutine(this, Send ("auth/eventReturnReward", sendData, (string result) => 
		{
			ReturnRewardAck ack = SoulzJson.FromJson<ReturnRewardAck>(result);

			if (ack.ERRORCODE != 0) 
			{
				OnErrorHandler (ack);
				_callback(false, null);
			}
			else
			{
				SoulzData.mainData.t_user.return_reward_value = ack.return_reward_value;
				SoulzData.returnReward = ack.return_reward;
					_callback(true, ack.return_reward);
			}
		}));
	}
	
	/// <summary>
	/// On success it shows ack.reward in the award popup with a message formatted from
	/// refund_criteria, applies it, refreshes the UI and reports true. Errors only reach
	/// OnErrorHandler and do not call back.
	/// </summary>
	public void GetReturnReward(int refund_criteria, System.Action<bool> _callback) 
	{
		GetReturnRewardReq req = new GetReturnRewardReq();
		req.refund_criteria = refund_criteria;

		string sendData = SoulzJson.ToJson(req);
		Util.StartSafeCoroutine(this, Send ("auth/getReturnReward", sendData, (string result) => 
		{
			GetReturnRewardAck ack = SoulzJson.FromJson<GetReturnRewardAck>(result);
			
			if (ack.ERRORCODE != 0) 
			{
				OnErrorHandler (ack);
			}
			else
			{
				SoulzData.mainData.t_user.return_reward_value = ack.return_reward_value;

				var title = TableUtil.GetString(1100005013);
				var message = string.Format( TableUtil.GetString(1100005020) , refund_criteria);

				// Passes useItemTid 0 and a null close action, so this popup does not chain into
				// PopBoxReward.
				UIPopUpAward_Small_New.ShowUIHelper(ack.reward, title, message, 0, null);
				ApplyReward(ack.reward);
				UIManager.Instance.ManagedRefresh ();
				_callback(true);
			}
		}));		
	}

	////////////////hot time
	
	public void GetHottimeData(System.Action _callback)
	{
		// Stores the event list in SoulzData.hottime_list, asks the lobby bottom panel and the
		// zone menu to show hot time if either UI is found, then calls the optional callback.
		ReqBase req = new ReqBase ();
		string sendData = SoulzJson.ToJson(req);
		Util.StartSafeCoroutine(this, Send ("auth/eventHottimeList", sendData, (string result) => {
			
			HottimeAck ack = SoulzJson.FromJson<HottimeAck>(result);

			if (ack.ERRORCODE != 0) 
			{
				OnErrorHandler (ack);
			}
			else
			{
				SoulzData.hottime_list = ack.hottime_list;

				if(UIManager.Instance.GetUI_N<UILobbyBottomPanel>() != null)
					UIManager.Instance.GetUI_N<UILobbyBottomPanel>().ShowHotTimeEvent();

				if(UIManager.Instance.GetUI_N<UILobbyZoneMenu>() != null)
					UIManager.Instance.GetUI_N<UILobbyZoneMenu>().ShowHotTimeEvent();

				if ( _callback != null )
					_callback();
			}
		}));
	}
	


	/// <summary>
	/// Stores the selected_union_buff the server confirmed, refreshes the UI and reloads the lobby
	/// dragon through LobbyController.Instance before the optional callback.
	/// </summary>
	public void SelectUnionBuffReq(int selected_union_buff, System.Action _callback)
	{
		var req = new UnionBuffSelectReq();
		req.selected_union_buff = selected_union_buff;

		string sendData = SoulzJson.ToJson(req);
		Util.StartSafeCoroutine(this, Send ("auth/selectUnionBuff", sendData, (string result) => {
			
			var ack = SoulzJson.FromJson<UnionBuffSelectAck> (result);
			
			if (ack.ERRORCODE != 0) 
			{
				OnErrorHandler (ack);
			}
			else
			{
				SoulzData.mainData.t_user.selected_union_buff = ack.selected_union_buff;
				UIManager.Instance.ManagedRefresh ();
				LobbyController.Instance.LoadSelectDragon();

				if (_callback != null)
					_callback ();
			}
		}));
	}

	/// <summary>
	/// On success each donation's count is subtracted from its card's piece_cnt and the card is
	/// added back. Two donations for the same card with counts 3 and 2 therefore lower piece_cnt by
	/// 5. If no union buff is selected yet (0 or below), the category just levelled is selected
	/// automatically through SelectUnionBuffReq with no callback.
	/// </summary>
	public void UnionBuffLevelupReq(int hero_category, int next_level, List<UnionBuffDonation> donations, System.Action _callback)
	{
		var req = new UnionBuffReq();
		req.hero_category = hero_category;
		req.next_level = next_level;
		req.donations = donations;

		string sendData = SoulzJson.ToJson(req);
		Util.StartSafeCoroutine(this, Send ("auth/unionBuffLevelup", sendData, (string result) => {
			
			var ack = SoulzJson.FromJson<UnionBuffAck> (result);
			
			if (ack.ERRORCODE != 0) 
			{
				OnErrorHandler (ack);
			}
			else
			{
				foreach (var donation in donations) 
				{
					var card = SoulzData.FindCard(donation.card_uid);
					card.piece_cnt -= donation.count;
					SoulzData.AddCard(card);
				}
				
				SoulzData.SetUnionLevel((eUnion)hero_category, ack.level);
				SoulzData.SetItem (ack.essence_item);

				UIManager.Instance.ManagedRefresh ();
				
				if(SoulzData.mainData.t_user.selected_union_buff <= 0)
					SelectUnionBuffReq((int)hero_category, null);

				if (_callback != null)
					_callback ();
			}
		}));
	}



	/// <summary>
	/// Splits SystemInfo.operatingSystem on spaces and returns the first token made only of digits
	/// and dots, padded to three parts. With no such token it returns "0.0.0". An empty token from
	/// two adjacent spaces also passes the scan and yields ".0.0".
	/// </summary>
	public string GetOsVersion ()
	{
		var clientVer = SystemInfo.operatingSystem;
		string[] spVerNumArr = clientVer.Split (new char[] {' '} );

		int ix = 0, jx = 0;
		for (; ix < spVerNumArr.Length; ++ix) {
			for (jx = 0; jx < spVerNumArr[ix].Length; ++jx) {
				if( ! (   (   '0' <= spVerNumArr[ix][jx] && spVerNumArr[ix][jx] <= '9' )
				         ||   spVerNumArr[ix][jx] == '.'   ) ) 
				{ break; }
			}

			// e.g. the token "9" gives "9.0.0", "12.1" gives "12.1.0", and "10.3.1" is returned
			// unchanged.
			if( jx == spVerNumArr[ix].Length ) 
			{
				var tempArr = spVerNumArr[ix].Split('.');
				if(tempArr.Length == 1)
				{
					return spVerNumArr[ix] + ".0.0";
				}
				else if(tempArr.Length == 2)
				{
					return spVerNumArr[ix] + ".0";
				}
				else 
				{
					return spVerNumArr[ix];
				}
				
			}
		}
		return "0.0.0";
	}

	/// <summary>
	/// Records room_id as the last battle and asks Yes/No. Yes reconnects to the battle. Any other
	/// answer calls GiveUpLastBattle, which sends that same last_cid.
	/// </summary>
	public void aliveMessageConnectedBattle(string room_id) {
		SoulzData.mainData.t_user.last_cid = room_id;

		var message = TableUtil.GetString( 1100000906 );

		var option = (int)UIPopUp_AskPanel_General.eOpenType.YesNo;
		var content = message;
		UIPopUp_AskPanel_General.ShowUIHelper((UIPopUp_AskPanel_General.eOpenType)option, content, (ePopUpAskResult __ask_result) => {
			if (__ask_result == ePopUpAskResult.Yes) {
				BattleNet.Instance.ConnectBattleReLogin ();
			} else {
				Instance.GiveUpLastBattle ();
			}
		}, default(UIPopUp_AskPanel_General.eOption));
	}

}
