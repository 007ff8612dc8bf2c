/*
 * Builds JSON requests, posts them to the lobby server through BestHTTP, and routes each reply
 * either into the shared SoulzData cache and the UI or into one common error handler. Each public
 * request method serializes a request with SoulzJson and starts the Send coroutine with a page
 * path and a reply lambda. Send drops a call whose URL is already in m_webPacketList, shows a
 * loading indicator for most pages, and starts _SendBest, which posts the JSON as a url-encoded
 * "JSON" form field. A successful HTTP body goes to OnReplyProcess_Prev, then to the caller's
 * lambda, then to the tutorial manager. A nonzero ERRORCODE goes to OnErrorHandler, which can fall
 * back to RestoreLogin; RestoreLogin uses the IsRestoreLogin flag to block a second restore while
 * one is running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;
using System.Linq;
using BestHTTP;
#pragma warning disable 0168 // variable declared but not used.
#pragma warning disable 0219 // variable assigned but not used.
#pragma warning disable 0414 // private field assigned but not used.

public partial class Net : MonoBehaviour
{
    /// <summary>
    /// Fills only challenge_id on the shared CheatLobby request. The callback runs only when
    /// ERRORCODE is 0; on any other code OnErrorHandler shows the error and the callback is never
    /// invoked.
    /// </summary>
    public void CheatClearChallenge(int challenge_id, Action<CheatAck> callback) {
        var req = new CheatLobby();
        req.challenge_id = challenge_id;

        string json = SoulzJson.ToJson(req);
        Util.StartSafeCoroutine(this, Send("auth/CheatClearChallenge", json, (string result) => {
            var ack = SoulzJson.FromJson<CheatAck>(result);

            if (ack.ERRORCODE == 0) {
                if (callback != null)
                    callback(ack);
            } else {
                OnErrorHandler(ack);
            }
        }));
    }

    /// <summary>
    /// Fills only altar_index on CheatLobby. The GetUserInfoAck is handed to the callback as
    /// received, and no local data is changed here, so the caller has to apply it.
    /// </summary>
    public void CheatEndTrain(int altar_index, Action<GetUserInfoAck> callback) {
        var req = new CheatLobby();
        req.altar_index = altar_index;

        string json = SoulzJson.ToJson(req);
        Util.StartSafeCoroutine(this, Send("auth/CheatEndTrain", json, (string result) => {
            var ack = SoulzJson.FromJson<GetUserInfoAck>(result);

            if (ack.ERRORCODE == 0) {
                if (callback != null)
                    callback(ack);
            } else {
                OnErrorHandler(ack);
            }
        }));
    }

    /// <summary>
    /// Sends card_uid, tier and training_cnt together in one CheatLobby request. As with the other
    /// cheat calls, the reply reaches the callback only on success.
    /// </summary>
    public void CheatChangeTrain(ulong card_uid, int tier, int training_cnt, Action<GetUserInfoAck> callback) {
        var req = new CheatLobby();
        req.card_uid = card_uid;
        req.tier = tier;
        req.training_cnt = training_cnt;

        string json = SoulzJson.ToJson(req);
        Util.StartSafeCoroutine(this, Send("auth/CheatChangeTrain", json, (string result) => {
            var ack = SoulzJson.FromJson<GetUserInfoAck>(result);

            if (ack.ERRORCODE == 0) {
                if (callback != null)
                    callback(ack);
            } else {
                OnErrorHandler(ack);
            }
        }));
    }

    /// <summary>
    /// Sets the card's base through card_uid and base_id. Success and failure handling match the
    /// other cheat calls.
    /// </summary>
    public void CheatChangeBase(ulong card_uid, int base_id, Action<GetUserInfoAck> callback) {
        var req = new CheatLobby();
        req.card_uid = card_uid;
        req.base_id = base_id;

        string json = SoulzJson.ToJson(req);
        Util.StartSafeCoroutine(this, Send("auth/CheatChangeBase", json, (string result) => {
            var ack = SoulzJson.FromJson<GetUserInfoAck>(result);

            if (ack.ERRORCODE == 0) {
                if (callback != null)
                    callback(ack);
            } else {
                OnErrorHandler(ack);
            }
        }));
    }

    /// <summary>
    /// skill_index selects the slot and skill_tid the new skill. The ack goes to the callback
    /// untouched.
    /// </summary>
    public void CheatChangeSkill(ulong card_uid, int skill_index, int skill_tid, Action<GetUserInfoAck> callback) {
        var req = new CheatLobby();
        req.card_uid = card_uid;
        req.skill_index = skill_index;
        req.skill_tid = skill_tid;

        string json = SoulzJson.ToJson(req);
        Util.StartSafeCoroutine(this, Send("auth/CheatChangeSkill", json, (string result) => {
            var ack = SoulzJson.FromJson<GetUserInfoAck>(result);

            if (ack.ERRORCODE == 0) {
                if (callback != null)
                    callback(ack);
            } else {
                OnErrorHandler(ack);
            }
        }));
    }

    /// <summary>
    /// Same slot addressing as CheatChangeSkill, but it carries skill_level instead of a skill id.
    /// </summary>
    public void CheatChangeSkillLevel(ulong card_uid, int skill_index, int skill_level, Action<GetUserInfoAck> callback) {
        var req = new CheatLobby();
        req.card_uid = card_uid;
        req.skill_index = skill_index;
        req.skill_level = skill_level;

        string json = SoulzJson.ToJson(req);
        Util.StartSafeCoroutine(this, Send("auth/CheatChangeSkillLevel", json, (string result) => {
            var ack = SoulzJson.FromJson<GetUserInfoAck>(result);

            if (ack.ERRORCODE == 0) {
                if (callback != null)
                    callback(ack);
            } else {
                OnErrorHandler(ack);
            }
        }));
    }    

    /// <summary>
    /// Takes no callback, and the success branch is empty. Local quest state changes only if the
    /// reply carries quest updates, which OnReplyProcess_Prev applies to every successful reply.
    /// </summary>
    public void CheatClearQuest(int quest_tid) {
        var req = new QuestReq();
        req.quest_tid = quest_tid;

        string json = SoulzJson.ToJson(req);
        Util.StartSafeCoroutine(this, Send("auth/CheatClearQuest", json, (string result) => {
            var ack = SoulzJson.FromJson<AckBase>(result);

            if (ack.ERRORCODE == 0) {
            } else {
                OnErrorHandler(ack);
            }
        }));
    }

    /// <summary>
    /// On success it copies the four daily counters into t_user and appends new_quests. Only then
    /// does it refresh the UI, so the refreshed views read the new values.
    /// </summary>
    public void CheatResetDailyQuest() {
        var req = new ReqBase();

        string json = SoulzJson.ToJson(req);
        Util.StartSafeCoroutine(this, Send("auth/CheatResetDailyQuest", json, (string result) => {
            var ack = SoulzJson.FromJson<RewardQuestAck>(result);

            if (ack.ERRORCODE == 0) {
                SoulzData.mainData.t_user.daily_quest_count = ack.daily_quest_count;
                SoulzData.mainData.t_user.daily_battle_win_count = ack.daily_battle_win_count;
                SoulzData.mainData.t_user.daily_battle_win_reward = ack.daily_battle_win_reward;
                SoulzData.mainData.t_user.attendance_reward = ack.attendance_reward;

                SoulzData.AddQuests(ack.new_quests);

                UIManager.Instance.ManagedRefresh();
                UIManager.Instance.RefreshQuestUI();
            } else {
                OnErrorHandler(ack);
            }
        }));
    }    

	/// <summary>
	/// The display number is sent in the single_tutorial_tid field. The callback receives (true,
	/// ack) after tutorial_step is stored, or (false, null) after OnErrorHandler has run.
	/// </summary>
	public void ClearChallengeSingle(int _challenge_display_num, int _play_time_sec, int _win_type, Action<bool, ClearChallengeSingleAck> _callback) {
		ClearChallengeSingleReq req = new ClearChallengeSingleReq();
        req.single_tutorial_tid = _challenge_display_num;
        req.play_time_sec = _play_time_sec;
        req.win_type = _win_type;
		
		string json = SoulzJson.ToJson(req);
		Util.StartSafeCoroutine(this, Send("auth/clearSingle", json, (string result) => {
            var ack = SoulzJson.FromJson<ClearChallengeSingleAck>(result);

			if (ack.ERRORCODE == 0) {	
				SoulzData.mainData.t_user.tutorial_step = ack.tutorial_step;
				
				if (_callback != null) {
					_callback(true, ack);
				}
			}
            else {
                OnErrorHandler(ack);
				if (_callback != null) {
					_callback(false, null);
				}
			}
		}));
    }

    /// <summary>
    /// On success it stores tutorial_step, adds every returned card and merges the returned decks
    /// into t_deck before it calls back with true.
    /// </summary>
    public void SelectInitDeck(int _select_deck, Action<bool> _callback)
    {
        var req = new SelectInitDeckReq();
        req.select_deck = _select_deck;

        string json = SoulzJson.ToJson(req);
        Util.StartSafeCoroutine(this, Send("auth/selectInitDeck", json, (string result) =>
        {
            var ack = SoulzJson.FromJson<SelectInitDeckAck>(result);
            if (ack.ERRORCODE == 0)
            {
                SoulzData.mainData.t_user.tutorial_step = ack.tutorial_step;

                ack.add_cards.ForEach(it =>
                {
                    SoulzData.AddCard(it);
                });

                foreach (KeyValuePair<ulong, DeckData> kvp in ack.decks)
                {
                    // Existing uids are overwritten in place because Dictionary.Add throws on a
                    // duplicate key. Uids not yet present are inserted, and local decks that are
                    // absent from the reply stay as they are.
                    if (SoulzData.mainData.t_deck.ContainsKey(kvp.Key))
                        SoulzData.mainData.t_deck[kvp.Key] = kvp.Value;
                    else
                        SoulzData.mainData.t_deck.Add(kvp.Key, kvp.Value);
                }

                // The saved deck index is set back to 0 after the decks are merged.
                PlayerPrefsManager.SetDeckIndex(0);

                if (_callback != null)
                    _callback(true);
            }
            else
            {
                OnErrorHandler(ack);
                if (_callback != null)
                    _callback(false);
            }
        }));
    }

    /// <summary>
    /// Runs for every successful HTTP reply before the caller's lambda, whatever the endpoint, by
    /// parsing the body as QuestAck. Only a zero ERRORCODE pushes quest updates and new special
    /// items; errors are left to the caller's own lambda.
    /// </summary>
    private void OnReplyProcess_Prev(string json) {
        // 서버와 연결이 끊기거나 해서 메시지를 받지 못하는 경우가 있다.
        // 이 경우는 무시하고 그냥 넘어간다.
        if (string.IsNullOrEmpty(json))
            return;

        var ack = SoulzJson.FromJson<QuestAck>(json);

        if (ack.ERRORCODE == 0) {
            SoulzData.UpdateQuest(ack.UpdateQuest);
			SoulzData.SetNewSpecialItems(ack.new_special_items);
        }
    }

    /// <summary>
    /// Returns at once for code 0. Otherwise it hides the loading panel, builds the message from
    /// the code and ERRORMSG, and picks exactly one branch by code.
    /// </summary>
    private void OnErrorHandler(AckBase ack) {
        if (ack.ERRORCODE == 0)
            return;

        UILoadingPanel.HideUIHelper();

        string message = TableUtil.GetServerErrorMessage(ack.ERRORCODE, ack.ERRORMSG);
        // Codes in this list share one handling: a popup, then a shortcut to the lobby menu, but
        // only when the lobby scene is active.
        var clan_board_errors = new List<int> { 159, 168, 169, 538 };

        // Clearing the flag before the branches lets the RestoreLogin calls below get past its
        // re-entry guard.
        IsRestoreLogin = false;

        // 세션이 끊길 경우는 바로 로그인으로 가고 RestoreLogin한다.

        if (ack.ERRORCODE == 400) // 세션 키 오류
        {
            // In replay challenge mode a session error goes straight to the login scene instead of
            // trying RestoreLogin.
            UIManager.Instance.LogSystemMsg(message);

            if (BattleNet.Instance.GetBattleNetMode() == BattleNetMode.replay_challenge)
                SoulzMain.Instance.ChangeScene(SceneName.login);
            else
                RestoreLogin(null);
        }
        else if (ack.ERRORCODE == 526)
        {
            // RestoreLogin waits until the popup is dismissed.
            UIPopUp_ServerError.ShowUIHelper(message, (__ask_result) => {
                RestoreLogin(null);
            });
        }
        else if (ack.ERRORCODE == 191) {
            // RestoreLogin starts immediately. The popup appears only in the Windows editor, and
            // its callback does nothing.
            RestoreLogin(null);
            if (Application.platform == RuntimePlatform.WindowsEditor) {
                UIPopUp_ServerError.ShowUIHelper(message, (__ask_result) => {
                });
            }
        }
        else if (ack.ERRORCODE == 401 || ack.ERRORCODE == 402)
        {
            // For 401 on the login scene nothing is shown. Otherwise both battle connections are
            // shut down, each null-checked, and dismissing the popup returns to login.
            UIPopup_NotifyReconnect.HideUIHelper();

            // 다른 계정에 의한 Connect Error인 경우
            if (ack.ERRORCODE == 401 && SoulzMain.GetActiveScene() == SceneName.login) {
                // 로그인 화면에서는 보여주지 않는다.
                return;
            }
            if (BattlenetController.Instance != null)
                BattlenetController.Instance.ShutDownBattlenet(false);
            if (BattleNet.Instance != null)
                BattleNet.Instance.Disconnect();

            UIPopUp_ServerError.ShowUIHelper(message, (__ask_result) => {
                SoulzMain.Instance.ChangeScene(SceneName.login);
            });
        }
        else if (ack.ERRORCODE == 5)
        {
            // After the popup, the battleNet scene disconnects back to the lobby. Any other scene
            // opens the lobby's Battle menu, which assumes LobbyController.Instance exists there.
            UIPopUp_ServerError.ShowUIHelper(message, (__ask_result) => {
                if (SoulzMain.IsActiveScene(SceneName.battleNet))
                    BattlenetController.Instance.Disconnect_And_GoToLobby(false);
                else
                    LobbyController.Instance.Shortcut(LobbyMenu.Battle);
            });
        }
        else if (clan_board_errors.Contains(ack.ERRORCODE)) {
            UIPopUp_ServerError.ShowUIHelper(message, (__ask_result) => {
                if (SoulzMain.GetActiveScene() == SceneName.lobby)
                    LobbyController.Instance.Shortcut(LobbyMenu.Lobby);
            });
        }
        else
        {
            // goto_login and need_relogin append the same table string. goto_login is tested first
            // here and in the popup callback, so it wins when both are set; with neither set the
            // popup only closes.
            if (ack.goto_login)
            {  // 게임 로그인으로 이동시킬 필요가 있는 오류
                message = $"{message}\n{TableUtil.GetString(1200000007)}";
            }
            else if (ack.need_relogin)
            { // 로비 로그인을 시도해볼 필요가 있는 오류
                message = $"{message}\n{TableUtil.GetString(1200000007)}";
            }

            UIPopUp_ServerError.ShowUIHelper(message, (__ask_result) => {
                if (ack.goto_login)
                {
                    SoulzMain.Instance.ChangeScene(SceneName.login);
                }
                else if (ack.need_relogin)
                {
                    RestoreLogin(null);
                }
            });
        }
    }

	/// <summary>
	/// Returns false when the URI contains any of these substrings, using case-sensitive Contains.
	/// For example "auth/clan/boardList" matches "auth/clan/board" and runs with no loading panel.
	/// Send passes the page and _SendBest the full URL, and substring matching lets one list serve
	/// both.
	/// </summary>
	private bool ShowIndicator(string _uri) {
		// 우선 auth/alive 는 indicator 차단
		string[] ex_words = {
			"auth/Alive", "auth/clan/board", "auth/clan/resetBasic", "auth/clan/resetRequest",
		};

		bool result = true;
		foreach (var it in ex_words) {
			if (_uri.Contains(it)) {
				result = false;
				break;
			}
		}

		return result;
	}

    /// <summary>
    /// The key is the full URL alone. A second call to a page that is still in flight ends here,
    /// even with a different JSON body, and its callback never fires.
    /// </summary>
    public IEnumerator Send(string page, string json, Action<string> callback)
    {
        if (m_webPacketList.Contains(lobbyServerUrl + page))
            yield break;

        if (ShowIndicator(page))
            UILoadingPanel.ShowUIHelper(eLoadingWaitType.WaitNetReq);

        string url_build = lobbyServerUrl + page;
        // The URL is added to m_webPacketList inside _SendBest, not here.
        Util.StartSafeCoroutine(this, _SendBest(url_build, json, callback));

        // Yields a single frame and then ends; Send never waits for the reply, which arrives only
        // through the callback.
        yield return null;
    }

    private IEnumerator _SendBest(string _url_build, string _json, Action<string> _callback) {
        // Marks the URL as in flight. The response callback removes it first, on success and
        // failure alike.
        m_webPacketList.Add(_url_build);

        // send_log and reply_log are shared builders of Unity rich text. Each new request or reply
        // clears them, so they hold only the latest exchange.
        send_log.Length = 0;
        send_log.AppendFormat("<color=#90EE90>==> {0}</color>\n", _url_build);
        send_log.AppendFormat("<color=white>{0}</color>", _json);

		var request = new HTTPRequest(new Uri(_url_build), HTTPMethods.Post, (originalRequest, response) => {
			m_webPacketList.Remove(_url_build);

			// Uses the same rule as Send, so the panel is hidden only for requests that showed it.
			if (ShowIndicator(_url_build))
				UILoadingPanel.HideUIHelper();

            reply_log.Length = 0;
            reply_log.AppendLine(Util.ToColorString("<== " + _url_build, Color.yellow));

            // 실패인 경우
            if (response == null || response.IsSuccess == false) {
                // Alive requests get the plain string "alive_fail" instead of a popup, so their
                // lambda must handle a body that is not JSON.
                if (_url_build.Contains("auth/Alive")) {
                    _callback("alive_fail");
                } else {
                    // status_code stays 0 when there is no response at all, and reason stays empty
                    // when the request recorded no exception.
                    int status_code = 0;
                    if (response != null) {
                        status_code = response.StatusCode;
                    }

                    string reason = string.Empty;
                    if (originalRequest.Exception != null) {
                        reason = originalRequest.Exception.Message;
                    }

                    reply_log.AppendFormat("request error: {0}, {1}\n", status_code, reason);
                    reply_log.AppendLine("request.url: " + originalRequest.Uri);
                    reply_log.Append(TableUtil.GetString(1200000000));

					// clan board에서만 나온다.
					if (SoulzUnityExtention.ContainsIgnoreCaseEx(originalRequest.Uri.ToString(), "auth/clan/board")) {
						string message = TableUtil.GetString(eStringID.NETWORK_UNSTABLE) + status_code + " 00002";
						UIPopUp_NetworkUnstable.ShowUIHelper(message);
					} else {
						// Every other transport failure shows a Yes/No popup. Yes shows the
						// loading panel again and resends the same request object after 1 second;
						// No returns to the login scene. The caller's lambda is not called on this
						// path.
						string message = TableUtil.GetString(1200001016);
						UIPopUp_ServerError.ShowUIHelper(UIPopUp_ServerError.eLayout.YesNo,
							eStringID.RETRY_REQUEST,
							eStringID.APP_RESTART,
							message, (__result) => {
								if (__result == UIPopUp_ServerError.eAskResult.Yes) {
									UILoadingPanel.ShowUIHelper(eLoadingWaitType.WaitNetReq);
									SoulzUnityExtention.WaitCoroutine(this, 1.0f, () => {
										originalRequest.Send();
									});

								} else if (__result == UIPopUp_ServerError.eAskResult.No) {
									SoulzMain.Instance.ChangeScene(SceneName.login);
								}
							}
							);
					}
                }
            }
            else
            {
                // Order matters here: quest data is updated before the caller's lambda reads the
                // reply, and the tutorial manager sees the same body afterwards.
                string result = response.DataAsText;
                reply_log.AppendFormat("{0}\n", result);
                OnReplyProcess_Prev(result);
                _callback(result);
                TutorialManager.Instance.OnReplyProcess_Post(_url_build, result);
            }
        });

        // The server reads the body from one url-encoded form field named "JSON". The header asks
        // for a gzip-compressed reply.
        request.AddField("JSON", _json);
        request.AddHeader("Accept-Encoding", "gzip");
        request.FormUsage = BestHTTP.Forms.HTTPFormUsage.UrlEncoded;

        // The alternate SSL handler is switched on only for an https scheme, compared without
        // regard to case.
        if (request.Uri.ToString().StartsWith("https", StringComparison.OrdinalIgnoreCase)) {
            request.UseAlternateSSL = true;
        } else {
            request.UseAlternateSSL = false;
        }

        request.Send();
        // After Send is issued, the coroutine yields on the request object itself.
        yield return Util.StartSafeCoroutine(this, request);
    }

    /// <summary>
    /// Splits on commas and converts each piece to ulong, so repeated ids collapse: "10,20,10"
    /// yields {10, 20}. Null or empty input returns an empty set rather than null.
    /// </summary>
    public HashSet<ulong> ConvertToDeckHashSet(string cards) {
        HashSet<ulong> deck_hs = new HashSet<ulong>();

        if (string.IsNullOrEmpty(cards))
            return deck_hs;

        var arr = cards.Split(new char[] { ',' });
        foreach(string it in arr) {
            deck_hs.Add(Util.ConvertToUInt64(it));
        }

        return deck_hs;
    }

    /// <summary>
    /// Returns null when mainData or t_deck is missing, and also when the uid is not in t_deck.
    /// </summary>
    public DeckData FindDeckFromUID(ulong deck_uid) {
        if (SoulzData.mainData == null || SoulzData.mainData.t_deck == null)
            return null;

        DeckData deck;
        return SoulzData.mainData.t_deck.TryGetValue(deck_uid, out deck) ? deck : null;
    }

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

	/// <summary>
	/// Returns without calling the callback when the lobby is not active, when the card is null, or
	/// when the card is not in the local cache. The max-tier check reads the cached card's tier,
	/// not the passed object's.
	/// </summary>
	public void ReqTierUp(CardData _card_data, Action<bool, CardData> _callback) {
		if (SoulzMain.IsActiveScene(SceneName.lobby) == false)
			return;

		if (_card_data == null)
			return;
			
		CardData card = SoulzData.FindCard(_card_data.uid);
		if (card == null)
			return;

        if (card.tier >= TableUtil.InitData.CurrentMaxTier) {
            UIManager.Instance.LogSystemMsg(eStringID.ALREADY_MAX_LEVEL);
            return;
        }

        TierUpReq req = new TierUpReq();
        req.card_uid = _card_data.uid;

		string json = SoulzJson.ToJson(req);
		Util.StartSafeCoroutine(this, Send("auth/ReqTierUp", json, (string result) => {
			var ack = SoulzJson.FromJson<TierUpAck>(result);

			if (ack.ERRORCODE == 0)
			{
				// The card replacement, the tier counter, the refresh and the success callback all
				// run inside AddExp's completion action, so they happen only when that action is
				// invoked.
				SoulzData.AddExp(ack.add_exp, () =>
				{
					SoulzData.AddCard(ack.card);

					LobbyArrowManager.IncHeroTier();

					UIManager.Instance.ManagedRefresh();

					if (_callback != null)
						_callback(true, ack.card);
				});
			}
			else
			{
				OnErrorHandler(ack);
				// 실패.
				if (_callback != null)
					_callback(false, null);
			}
		}));
	}

    public void ReqChangeSkill(ulong _card_uid, eHeroSlotIndex _hero_slot_index, int _change_skill_tid, bool _use_medal, Action _callback = null) {
        // The enum is turned into a 1-based slot number; an enum value of 0 becomes slot 1.
        var skill_slot_number = (int)_hero_slot_index + 1;
        ReqChangeSkill(_card_uid, skill_slot_number, _change_skill_tid, _use_medal, _callback);
    }

	/// <summary>
	/// On success the callback runs whether or not the card is cached; on failure it is never
	/// invoked.
	/// </summary>
	public void ReqChangeSkill(ulong _card_uid, int _skill_slot_number, int _change_skill_tid, bool _use_medal, Action _callback) {
		ChangeSkillReq req = new ChangeSkillReq();
		req.card_uid = _card_uid;
		req.skill_index = _skill_slot_number;
		req.skill_tid = _change_skill_tid;
		// 네트워크 통신을 위해 1,0 으로 변경.
		req.use_medal = _use_medal ? 1 : 0;

		string json = SoulzJson.ToJson(req);
		Util.StartSafeCoroutine(this, Send("auth/ChangeSkill", json, (string result) => {
			var ack = SoulzJson.FromJson<ChangeSkillAck>(result);

            if (ack.ERRORCODE == 0) {
                // 슬롯에 대한 스킬 변경임.
                CardData t_card = SoulzData.FindCard(ack.card_uid);
                if (t_card != null) {
                    // The decrement uses the skill tid sent in the request, with the count the
                    // server reports.
                    SoulzData.DecItem(_change_skill_tid, ack.use_count);
                    SoulzData.SetSoulMedal(ack.soul_medal);

                    // The replaced skill comes back as an item only when the server grants a
                    // positive gain_count.
                    if (ack.gain_count > 0) {
                        var tItemData = new ItemData();
                        tItemData.tid = ack.old_skill_tid;
                        tItemData.cnt = ack.gain_count;
                        SoulzData.IncItem(tItemData);
                    }

                    // These stay 0 when skill_index is outside 1 to 3. In that case the card is
                    // left unchanged and the popup shows 0 for the old skill and level.
                    int old_skill_tid = 0, old_skill_level = 0;

                    if ((int)ack.skill_index == 1) {
                        old_skill_tid = t_card.skill1_tid;
                        old_skill_level = t_card.skill1_level;
                        t_card.skill1_tid = ack.skill_tid;
                        t_card.skill1_level = ack.skill_level;
                    } else if ((int)ack.skill_index == 2) {
                        old_skill_tid = t_card.skill2_tid;
                        old_skill_level = t_card.skill2_level;
                        t_card.skill2_tid = ack.skill_tid;
                        t_card.skill2_level = ack.skill_level;
                    } else if ((int)ack.skill_index == 3) {
                        old_skill_tid = t_card.skill3_tid;
                        old_skill_level = t_card.skill3_level;
                        t_card.skill3_tid = ack.skill_tid;
                        t_card.skill3_level = ack.skill_level;
                    }

                    UIPopUpSkillItem_Changes.ShowUIHelper(old_skill_tid, old_skill_level, ack.skill_tid, ack.skill_level);
                }

                // Refreshes even when the card was not found locally.
                UIManager.Instance.ManagedRefresh();
                
                if (_callback != null)
                    _callback();

            } else {
                OnErrorHandler(ack);
            }
        }));
	}

    /// <summary>
    /// A call made while a restore is running returns without calling _callback. On mobile the Hive
    /// maintenance check runs first, and the restore proceeds whatever its result.
    /// </summary>
    public void RestoreLogin(Action<bool> _callback) {
        if (IsRestoreLogin)
            return;

        IsRestoreLogin = true;

        if (Application.isMobilePlatform) {
            hive.Auth.checkMaintenance(true, (hive.ResultAPI __result, hive.AuthMaintenanceInfo __authMaintenanceInfo) =>
            {
                hive.Logger.log("checkMaintenance() Callback\nresult = " + __result.toString() + "\n");

                RestoreLoginProcess(_callback);
            });
        } else {
            RestoreLoginProcess(_callback);
        }
    }

    private void RestoreLoginProcess(Action<bool> _callback) {
        string json = string.Empty;
        string uri = string.Empty;

        // loginReq is preferred when set; otherwise the stored Hive login request is sent to the
        // Hive endpoint.
        if (loginReq != null) {
            json = SoulzJson.ToJson(loginReq);
            uri = "game/Login";
        } else {
            json = SoulzJson.ToJson(loginHiveReq);
            uri = "game/LoginWithHive";
        }

        // The alive state is marked as an expired session before the login request goes out.
        AliveManager.Instance.SetState(eAliveState.ExpiredSession);

        Util.StartSafeCoroutine(this, Send(uri, json, (string result) =>
        {
            var ack = SoulzJson.FromJson<LoginAck>(result);

            if (ack.ERRORCODE == 0)
            {
                // Scene Change
                if (SoulzMain.GetActiveScene() == SceneName.battleNet) {
                    UIPopup_NotifyReconnect.HideUIHelper();
                    SoulzMain.Instance.ChangeScene(SceneName.lobby);
                } else {
                    SoulzMain.Instance.ResetScene(SceneName.lobby);
                }

                InitLoginSuccess(ack);
                UIManager.Instance.RefreshQuestUI();

                if (_callback != null)
                    _callback(true);
            }
            else
            {
                // This lambda handles its own failure instead of calling OnErrorHandler. It calls
                // back with false at once, without waiting for the popup that leads to login.
                string message = TableUtil.GetServerErrorMessage(ack.ERRORCODE, ack.ERRORMSG);

                UIPopUp_ServerError.ShowUIHelper(message, (__ask_result) =>
                {
                    SoulzMain.Instance.ChangeScene(SceneName.login);
                });

                if (_callback != null)
                    _callback(false);
            }

            // Cleared only once a reply is received, success or failure, and this lets the next
            // RestoreLogin run.
            IsRestoreLogin = false;
        }));
    }

    public void UseSoulTime(eSoulTimeBaseUseType _use_type, Action _callback) {
        UseSoulTimeReq req = new UseSoulTimeReq();
        req.use_type = (int)_use_type;

        string json = SoulzJson.ToJson(req);
        Util.StartSafeCoroutine(this, Send("auth/UseSoulTime", json, (string result) => {
            var ack = SoulzJson.FromJson<UseSoulTimeAck>(result);

            if (ack.ERRORCODE == 0) {
                // The soul time totals are stored first. The use type then picks which timer
                // receives result_reset_time.
                SoulzData.SetSoulTimeBase(ack.soul_time_base, ack.soul_time_extra);
                switch (_use_type) {
                case eSoulTimeBaseUseType.CRAFT_1:
                    SoulzData.SetCraftEndTime(eCraftSlotType.FreeTreasure, ack.result_reset_time);
                    break;
                case eSoulTimeBaseUseType.CRAFT_2:
                    SoulzData.SetCraftEndTime(eCraftSlotType.Extraction, ack.result_reset_time);
                    break;
                case eSoulTimeBaseUseType.CRAFT_3:
                    SoulzData.SetCraftEndTime(eCraftSlotType.Crafting, ack.result_reset_time);
                    break;
                case eSoulTimeBaseUseType.TRAIN_1:
                    SoulzData.SetTrainEndTime(eTrainSlotNumber._1st, ack.result_reset_time);
                    break;
                case eSoulTimeBaseUseType.TRAIN_2:
                    SoulzData.SetTrainEndTime(eTrainSlotNumber._2nd, ack.result_reset_time);
                    break;
                case eSoulTimeBaseUseType.TRAIN_3:
                    SoulzData.SetTrainEndTime(eTrainSlotNumber._3rd, ack.result_reset_time);
                    break;
                // SHOP_1 to SHOP_3 all set the market reset time, SHOP_4 sets the temple reset
                // time, and a type not listed updates only the soul time totals.
                case eSoulTimeBaseUseType.SHOP_1:
                    SoulzData.SetMarketResetTime(ack.result_reset_time);
                    break;
                case eSoulTimeBaseUseType.SHOP_2:
                    SoulzData.SetMarketResetTime(ack.result_reset_time);
                    break;
                case eSoulTimeBaseUseType.SHOP_3:
                    SoulzData.SetMarketResetTime(ack.result_reset_time);
                    break;
                case eSoulTimeBaseUseType.SHOP_4:
                    SoulzData.SetTempleResetTime(ack.result_reset_time);
                    break;
                case eSoulTimeBaseUseType.ARENA:
                    SoulzData.SetArenaResetTime(ack.result_reset_time);
                    break;
                }

                // The used seconds are converted to a digit string and inserted into the notice
                // text.
                string log_text = Util.Format(TableUtil.GetString(eStringID.NOTIFY_USED_SOUL_TIME),
                            Util.ConvertSecondTimeToDigitString(ack.use_soul_time));
                UIManager.Instance.LogSystemMsg(log_text);

                UIManager.Instance.ManagedRefresh();
                if (_callback != null)
                    _callback();
            } else {
                OnErrorHandler(ack);
            }
        }));
    }

	/// <summary>
	/// The request carries the ladder grade range. The callback receives the ack on success or null
	/// after OnErrorHandler.
	/// </summary>
	public void ReplayRandomList(int ladder_grade_min, int ladder_grade_max, Action<ReplayListAck> _callback) {
		var req = new ReplayListReq();
        req.ladder_grade_min = ladder_grade_min;
        req.ladder_grade_max = ladder_grade_max;
        
		string json = SoulzJson.ToJson(req);
		Util.StartSafeCoroutine(this, Send("auth/replayRandomList", json, (result) => {
			var ack = SoulzJson.FromJson<ReplayListAck>(result);

			if (ack.ERRORCODE == 0) {
				if (_callback != null)
					_callback(ack);
			} else {
				OnErrorHandler(ack);
				if (_callback != null)
					_callback(null);
			}
		}));
	}

    /// <summary>
    /// Sends an empty base request. The callback gets null on failure, so it must check for it.
    /// </summary>
    public void ReplayList(Action<ReplayListAck> _callback) {
        var req = new ReqBase();

        string json = SoulzJson.ToJson(req);
        Util.StartSafeCoroutine(this, Send("auth/replayList", json, (result) => {
            var ack = SoulzJson.FromJson<ReplayListAck>(result);

            if (ack.ERRORCODE == 0) {
                if (_callback != null)
                    _callback(ack);
            } else {
                OnErrorHandler(ack);
                if (_callback != null)
                    _callback(null);
            }
        }));
    }

    public void FriendReplayList(Action<ReplayListAck> _callback) {
        var req = new ReqBase();

        string json = SoulzJson.ToJson(req);
        Util.StartSafeCoroutine(this, Send("auth/friendReplayList", json, (result) => {
            var ack = SoulzJson.FromJson<ReplayListAck>(result);

            if (ack.ERRORCODE == 0) {
                if (_callback != null)
                    _callback(ack);
            } else {
                OnErrorHandler(ack);
                if (_callback != null)
                    _callback(null);
            }
        }));
    }

    /// <summary>
    /// Reads clan_uid from t_user when the call is made.
    /// </summary>
    public void ClanReplayList(Action<ReplayListAck> _callback) {
        var req = new ClanInfoReq();
        req.clan_uid = SoulzData.mainData.t_user.clan_uid;

        string json = SoulzJson.ToJson(req);
        Util.StartSafeCoroutine(this, Send("auth/clanReplayList", json, (result) => {
            var ack = SoulzJson.FromJson<ReplayListAck>(result);

            if (ack.ERRORCODE == 0) {
                if (_callback != null)
                    _callback(ack);
            } else {
                OnErrorHandler(ack);
                if (_callback != null)
                    _callback(null);
            }
        }));
    }

    /// <summary>
    /// Unlike the other replay lists, the callback is not invoked on failure.
    /// </summary>
    public void ReplayFreeBattleList(Action<ReplayListAck> _callback) {
        var req = new ReqBase();

        string json = SoulzJson.ToJson(req);
        Util.StartSafeCoroutine(this, Send("auth/replayFreeBattleList", json, (result) => {
            var ack = SoulzJson.FromJson<ReplayListAck>(result);

            if (ack.ERRORCODE == 0) {
                if (_callback != null)
                    _callback(ack);
            } else {
                OnErrorHandler(ack);
            }
        }));
    }

    /// <summary>
    /// The cached mail list is replaced only when the server sets refresh. The callback gets true
    /// on success even when the list was kept.
    /// </summary>
    public void MailList(Action<bool> _callback) {
        var req = new ReqBase();

        string json = SoulzJson.ToJson(req);
        Util.StartSafeCoroutine(this, Send("auth/mailbox/getList", json, (result) => {
            var ack = SoulzJson.FromJson<MailAck>(result);

            if (ack.ERRORCODE == 0) {
                if (ack.refresh) {
                    SoulzData.SetMailList(ack.mails);
                }

                if (_callback != null)
                    _callback(true);
            } else {
                OnErrorHandler(ack);

                if (_callback != null)
                    _callback(false);
            }
        }));
    }
}
