/*
 * Client-side wrappers for the game server's clan, friend free-battle, lobby free-reward,
 * level-event and user-info endpoints, added to the Net MonoBehaviour as one part of a partial
 * class. Every method follows one path: build a request object, serialize it with SoulzJson, start
 * Send on an "auth/..." path inside Util.StartSafeCoroutine, then deserialize the reply in the
 * result lambda. A nonzero ERRORCODE goes to OnErrorHandler; otherwise the reply is copied into
 * shared state such as SoulzData.mainData.t_user or t_card, the UI is refreshed through UIManager,
 * and the caller's callback runs. Because the reply handling runs later inside the coroutine,
 * callers see results only through their callbacks, never when the method returns. ClanChangeInfo
 * is the hub: it applies a clan status change and may chain into ClanAcceptInvite,
 * ClanRefuseInvite or, through CompleteClanChangeInfo, ClanMember.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public partial class Net : MonoBehaviour
{
    /// <summary>
    /// Fetches the local user's latest clan state, copies it into t_user, builds a message from the
    /// reply's clan_change_info_type, and shows it either as a system log line or an OK popup,
    /// depending on _useLogSystemMsg. _callback runs once the message is handled, after the invite
    /// prompt resolves for type 5, or before the error handler on failure.
    /// </summary>
    public void ClanChangeInfo(bool _useLogSystemMsg, System.Action _callback)
    {
        ReqBase req = new ReqBase();

        string req_json = SoulzJson.ToJson(req);

        Util.StartSafeCoroutine(this, Send("auth/clanChangeInfo", req_json, result =>
        {
            ClanChangeInfoAck resData = SoulzJson.FromJson<ClanChangeInfoAck>(result);
            // On failure _callback is invoked before OnErrorHandler, so the caller's flow
            // continues even though no local state was changed.
            if (resData.ERRORCODE != 0)
            {
                _callback?.Invoke();
                OnErrorHandler(resData);
                return;
            }

            // The old role is compared before the overwrite below, because after clan_role is
            // replaced both sides would be equal. Example: old role 3 and new role 2 gives o =
            // true.
            bool o = (SoulzData.mainData.t_user.clan_role > resData.clan_role);

            // Every clan field is overwritten from the reply, whatever the change type, before any
            // branch runs.
            SoulzData.mainData.t_user.clan_uid = resData.clan_uid;
            SoulzData.mainData.t_user.pre_clan_uid = resData.pre_clan_uid;
            SoulzData.mainData.t_user.invite_clan_uid = resData.invite_clan_uid;
            SoulzData.mainData.t_user.clan_name = resData.clan_name;
            SoulzData.mainData.t_user.clan_role = resData.clan_role;

            string msg = string.Empty;
            // Type 1 clears the clan board and hides the clan panel, but only if the panel
            // instance exists.
            if(resData.clan_change_info_type == 1)
            {
                //퇴출
                UIClanPanel uni = UIManager.Instance.GetUI_N<UIClanPanel>();
                if (uni != null)
                {
                    uni.ClearBoard();
                    UIManager.Instance.HideUI_N<UIClanPanel>();
                }
                msg = TableUtil.GetString(1100004097);
            }
            else if (resData.clan_change_info_type == 2)
            {
                //승인 or 임명

                //혈맹병
                var preCards = SoulzData.mainData.t_card.ToList().FindAll(x => x.Value.gid == 10);
                // preCards is a snapshot taken by ToList, so entries can be removed from t_card
                // while iterating; every card with gid 10 is dropped before the reply's clan_cards
                // are added.
                foreach(var it in preCards)
                {
                    SoulzData.mainData.t_card.Remove(it.Key);
                }
                // Each card from the reply is added under its own uid, replacing the set removed
                // above.
                foreach(var it in resData.clan_cards)
                {
                    SoulzData.mainData.t_card.Add(it.uid, it);
                }

                msg = string.Format(TableUtil.GetString(1100004132), resData.clan_name);
            }
            else if (resData.clan_change_info_type == 3)
            {
                //거절
                msg = TableUtil.GetString(1100004134);
            }
            else if (resData.clan_change_info_type == 5)
            {
                //초대수락/거절
                msg = string.Format(TableUtil.GetString(1100004130), resData.clan_name);

                // Type 5 ends in a three-way prompt, and each answer decides how _callback is
                // reached: directly for Reject_All, after ClanAcceptInvite succeeds for Yes, or
                // through ClanRefuseInvite otherwise.
                UIPopUp_AskPanel_ClanInvite.ShowUIHelper(msg, (askResult) =>
                {
                    if (askResult == UIPopUp_AskPanel_ClanInvite.eResult.Reject_All)
                    {
                        // The UI is refreshed only when TrySetClanNotify reports true; _callback
                        // runs either way.
                        if (TrySetClanNotify())
                        {
                            UIManager.Instance.ManagedRefresh();
                        }

                        _callback?.Invoke();
                    }
                    else if (askResult == UIPopUp_AskPanel_ClanInvite.eResult.Yes)
                    {
                        // Accepting sends the invite_clan_uid just stored from this reply, and
                        // _callback waits for that request's success.
                        ClanAcceptInvite(resData.invite_clan_uid, () =>
                        {
                            _callback?.Invoke();
                            return;
                        });
                    }
                    else
                    {
                        // Any other answer refuses the same invite and passes _callback on, so it
                        // runs only when the refusal succeeds.
                        ClanRefuseInvite(resData.invite_clan_uid, _callback);
                    }
                });
                // Returning here skips the shared message display and CompleteClanChangeInfo
                // below, since the invite popup already showed msg.
                return;
            }
            else if (resData.clan_change_info_type == 4)
            {
                // Role 0 after a type 4 change hides the clan panel and reuses the type 1 message.
                if (resData.clan_role == 0)
                {
                    UIManager.Instance.HideUI_N<UIClanPanel>();
                    msg = TableUtil.GetString(1100004097);
                }
                else
                {
                    // With o true, the new role picks one message. Example: old 3 and new 2 gives
                    // the second string. Role 4 has no entry in this group, so msg stays empty.
                    if (o)
                    {
                        if (resData.clan_role == 1)
                        {
                            msg = TableUtil.GetString(1100004093);
                        }
                        if (resData.clan_role == 2)
                        {
                            msg = TableUtil.GetString(1100004092);
                        }
                        if (resData.clan_role == 3)
                        {
                            msg = TableUtil.GetString(1100004091);
                        }
                    }
                    else
                    {
                        // This group covers a new role greater than or equal to the old one. Role
                        // 1 has no entry here, so msg stays empty for it.
                        if (resData.clan_role == 2)
                        {
                            msg = TableUtil.GetString(1100004094);
                        }
                        if (resData.clan_role == 3)
                        {
                            msg = TableUtil.GetString(1100004095);
                        }
                        if (resData.clan_role == 4)
                        {
                            msg = TableUtil.GetString(1100004096);
                        }
                    }
                }
            }

            // msg can still be empty when the type is none of 1 to 5 or the role matched no
            // branch; it is shown anyway.
            if (_useLogSystemMsg)
            {
                UIManager.Instance.LogSystemMsg(msg);
                CompleteClanChangeInfo();
                _callback?.Invoke();
            }
            else
            {
                // In the popup path, CompleteClanChangeInfo and _callback wait until the user
                // closes the OK popup.
                UIPopUp_AskPanel_General.ShowUIHelper(UIPopUp_AskPanel_General.eOpenType.Ok, msg, (ePopUpAskResult askResult) =>
                {
                    CompleteClanChangeInfo();
                    _callback?.Invoke();
                });
            }
        }));
    }

    /// <summary>
    /// Refreshes the managed UI and, if the member list popup is open, requests the member list
    /// again for the clan now stored in t_user, so the list matches the changed membership.
    /// </summary>
    private void CompleteClanChangeInfo()
    {
        UIManager.Instance.ManagedRefresh();
        if (UIManager.Instance.IsActiveUI<UIPopUp_ClanMemberList>())
        {
            // ClanMember reopens the popup through ShowUIHelper with the fresh member list.
            ClanMember(SoulzData.mainData.t_user.clan_uid, SoulzData.mainData.t_user.clan_name);
        }
    }

    /// <summary>
    /// Sends the edited clan info and, on success, makes it the local copy and shows the ClanInfo
    /// tab before calling _callback.
    /// </summary>
    public void ClanEdit(ClanInfoData _clanData, System.Action _callback)
    {
        ClanEditReq _req = new ClanEditReq();
        _req.clan = _clanData;

        string req_json = SoulzJson.ToJson(_req);

        Util.StartSafeCoroutine(this, Send("auth/clan/edit", req_json, result =>
        {
            // The reply is read only as AckBase, so on success the locally submitted _clanData
            // becomes SoulzData.myClanData, since the server sends no clan data back.
            AckBase resData = SoulzJson.FromJson<AckBase>(result);
            if (resData.ERRORCODE != 0)
            {
                OnErrorHandler(resData);
                return;
            }

            // 로컬 데이터 갱신.
            SoulzData.myClanData = _clanData;
            // Switching to the ClanInfo tab redraws the panel with the values just stored.
            var uni = UIManager.Instance.GetUI_N<UIClanPanel>();
            uni.SetTab(UIClanPanel.eTabPageMain.ClanInfo);

            _callback?.Invoke();
        }));
    }
    /// <summary>
    /// Searches clans by name and passes the reply's clans list to _callback; nothing is stored
    /// locally.
    /// </summary>
    public void ClanSearch(string _find_clan_name, System.Action<List<ClanInfoData>> _callback)
    {
        ClanSearchReq _req = new ClanSearchReq();
        _req.find_clan_name = _find_clan_name;

        string req_json = SoulzJson.ToJson(_req);

        Util.StartSafeCoroutine(this, Send("auth/clan/find", req_json, result =>
        {
            ClanSearchAck resData = SoulzJson.FromJson<ClanSearchAck>(result);
            if (resData.ERRORCODE != 0)
            {
                OnErrorHandler(resData);
                return;
            }

            _callback?.Invoke(resData.clans);
        }));
    }

    /// <summary>
    /// Uses the same ClanSearchAck reply shape as ClanSearch, but the request carries no search
    /// term.
    /// </summary>
    public void ClanRecommend(System.Action<List<ClanInfoData>> _callback)
    {
        ReqBase _req = new ReqBase();

        string req_json = SoulzJson.ToJson(_req);

        Util.StartSafeCoroutine(this, Send("auth/clan/recommend", req_json, result =>
        {
            ClanSearchAck resData = SoulzJson.FromJson<ClanSearchAck>(result);
            if (resData.ERRORCODE != 0)
            {
                OnErrorHandler(resData);
                return;
            }

            _callback?.Invoke(resData.clans);
        }));
    }
    /// <summary>
    /// Ranking results arrive in the same ClanSearchAck shape and go to _callback unchanged.
    /// </summary>
    public void ClanRankingList(System.Action<List<ClanInfoData>> _callback)
    {
        ReqBase _req = new ReqBase();

        string req_json = SoulzJson.ToJson(_req);

        Util.StartSafeCoroutine(this, Send("auth/clan/rankingList", req_json, result =>
        {
            ClanSearchAck resData = SoulzJson.FromJson<ClanSearchAck>(result);
            if (resData.ERRORCODE != 0)
            {
                OnErrorHandler(resData);
                return;
            }

            _callback?.Invoke(resData.clans);
        }));
    }

    /// <summary>
    /// Fetches the members of _clan_uid and opens the member list popup titled _clanTitle; the
    /// optional callback runs after the popup is shown.
    /// </summary>
    public void ClanMember(int _clan_uid, string _clanTitle, System.Action _callback = null)
    {
        ClanMemberReq _req = new ClanMemberReq();
        _req.clan_uid = _clan_uid;

        string req_json = SoulzJson.ToJson(_req);

        Util.StartSafeCoroutine(this, Send("auth/clan/member", req_json, result =>
        {
            ClanMemberAck resData = SoulzJson.FromJson<ClanMemberAck>(result);
            if (resData.ERRORCODE != 0)
            {
                OnErrorHandler(resData);
                return;
            }

            UIPopUp_ClanMemberList.ShowUIHelper(_clan_uid, _clanTitle, resData.members);
            _callback?.Invoke();
        }));
    }

    /// <summary>
    /// Fetches pending members of a clan and hands the list to _callback without opening any UI.
    /// </summary>
    public void ClanPreMember(int _clan_uid, System.Action<List<ClanMemberData>> _callback)
    {
        ClanMemberReq _req = new ClanMemberReq();
        _req.clan_uid = _clan_uid;

        string req_json = SoulzJson.ToJson(_req);

        Util.StartSafeCoroutine(this, Send("auth/clan/preMember", req_json, result =>
        {
            ClanMemberAck resData = SoulzJson.FromJson<ClanMemberAck>(result);
            if (resData.ERRORCODE != 0)
            {
                OnErrorHandler(resData);
                return;
            }

            _callback?.Invoke(resData.members);
        }));
    }

    /// <summary>
    /// Accepts a pending member. Refresh runs before the error check, so the UI updates whether or
    /// not the server accepted.
    /// </summary>
    public void ClanAcceptMember(uint _member_uid, System.Action _callback)
    {
        ClanAcceptMemberReq _req = new ClanAcceptMemberReq();
        _req.member_uid = _member_uid;

        string req_json = SoulzJson.ToJson(_req);

        Util.StartSafeCoroutine(this, Send("auth/clan/acceptMember", req_json, result =>
        {
            AckBase resData = SoulzJson.FromJson<AckBase>(result);
            // Refreshing first lets the pending list redraw even when the request failed.
            UIManager.Instance.ManagedRefresh();

            if (resData.ERRORCODE != 0)
            {
                OnErrorHandler(resData);
                return;
            }

            _callback?.Invoke();
        }));
    }
    /// <summary>
    /// Refuses a pending member, reusing ClanAcceptMemberReq as the request shape because it
    /// carries the member_uid needed here.
    /// </summary>
    public void ClanRefuseMember(uint _member_uid, System.Action _callback)
    {
        ClanAcceptMemberReq _req = new ClanAcceptMemberReq();
        _req.member_uid = _member_uid;

        string req_json = SoulzJson.ToJson(_req);

        Util.StartSafeCoroutine(this, Send("auth/clan/refuseMember", req_json, result =>
        {
            AckBase resData = SoulzJson.FromJson<AckBase>(result);
            UIManager.Instance.ManagedRefresh();

            if (resData.ERRORCODE != 0)
            {
                OnErrorHandler(resData);
                return;
            }

            _callback?.Invoke();
        }));
    }
    /// <summary>
    /// Withdraws the local user's pending join request; on success pre_clan_uid is cleared locally
    /// to match.
    /// </summary>
    public void ClanCancelPreMember(System.Action _callback = null)
    {
        ReqBase _req = new ReqBase();

        string req_json = SoulzJson.ToJson(_req);

        Util.StartSafeCoroutine(this, Send("auth/clan/cancelPreMember", req_json, result =>
        {
            AckBase resData = SoulzJson.FromJson<AckBase>(result);
            if (resData.ERRORCODE != 0)
            {
                OnErrorHandler(resData);
                return;
            }

            // Zero is written locally because the reply carries no clan fields.
            SoulzData.mainData.t_user.pre_clan_uid = 0;

            UIManager.Instance.ManagedRefresh();

            _callback?.Invoke();
        }));
    }

    /// <summary>
    /// Cancels an invite sent to _member_uid, again through ClanAcceptMemberReq; like accept and
    /// refuse, it refreshes the UI before the error check.
    /// </summary>
    public void ClanCancelInvite(uint _member_uid, System.Action _callback)
    {
        ClanAcceptMemberReq _req = new ClanAcceptMemberReq();
        _req.member_uid = _member_uid;

        string req_json = SoulzJson.ToJson(_req);

        Util.StartSafeCoroutine(this, Send("auth/clan/cancelInvite", req_json, result =>
        {
            AckBase resData = SoulzJson.FromJson<AckBase>(result);
            UIManager.Instance.ManagedRefresh();

            if (resData.ERRORCODE != 0)
            {
                OnErrorHandler(resData);
                return;
            }

            _callback?.Invoke();
        }));
    }

    /// <summary>
    /// Invites a user to the clan; unlike cancel, refresh happens only after success.
    /// </summary>
    public void ClanInvite(uint _member_uid, System.Action _callback)
    {
        ClanInviteReq _req = new ClanInviteReq();
        _req.member_uid = _member_uid;

        string req_json = SoulzJson.ToJson(_req);

        Util.StartSafeCoroutine(this, Send("auth/clan/invite", req_json, result =>
        {
            AckBase resData = SoulzJson.FromJson<AckBase>(result);
            if (resData.ERRORCODE != 0)
            {
                OnErrorHandler(resData);
                return;
            }

            UIManager.Instance.ManagedRefresh();

            _callback?.Invoke();
        }));
    }
    /// <summary>
    /// Joins the clan that invited the user. On success pending and invite ids are cleared, clan
    /// identity fields come from the reply, and clan cards are swapped in the same way as type 2 of
    /// ClanChangeInfo.
    /// </summary>
    public void ClanAcceptInvite(int _clan_uid, System.Action _callback)
    {
        ClanAcceptInviteReq _req = new ClanAcceptInviteReq();
        _req.clan_uid = _clan_uid;

        string req_json = SoulzJson.ToJson(_req);

        Util.StartSafeCoroutine(this, Send("auth/clan/acceptInvite", req_json, result =>
        {
            ClanAcceptInviteAck resData = SoulzJson.FromJson<ClanAcceptInviteAck>(result);
            if (resData.ERRORCODE != 0)
            {
                // Refreshing on error lets invite UI state redraw before the error is reported.
                UIManager.Instance.ManagedRefresh();
                OnErrorHandler(resData);
                return;
            }

            // Both ids are cleared because joining ends any pending request and the invite itself.
            SoulzData.mainData.t_user.pre_clan_uid = 0;
            SoulzData.mainData.t_user.invite_clan_uid = 0;

            SoulzData.mainData.t_user.clan_uid = resData.clan_uid;
            SoulzData.mainData.t_user.clan_name = resData.clan_name;
            SoulzData.mainData.t_user.clan_role = resData.clan_role;

            // The gid 10 cards are replaced by the reply's clan_cards, with the ToList snapshot
            // allowing removal during iteration.
            var preCards = SoulzData.mainData.t_card.ToList().FindAll(x => x.Value.gid == 10);
            foreach (var it in preCards)
            {
                SoulzData.mainData.t_card.Remove(it.Key);
            }
            foreach (var it in resData.clan_cards)
            {
                SoulzData.mainData.t_card.Add(it.uid, it);
            }

            // An open clan panel is reshown through ShowUIHelper so it redraws for the new clan;
            // otherwise a general refresh is enough.
            if (UIManager.Instance.IsActiveUI<UIClanPanel>())
            {
                UIClanPanel.ShowUIHelper();
            }
            else
            {
                UIManager.Instance.ManagedRefresh();
            }
            _callback?.Invoke();
        }));
    }
    /// <summary>
    /// Declines a clan invite; on success only invite_clan_uid is cleared, and the UI refreshes on
    /// both success and failure.
    /// </summary>
    public void ClanRefuseInvite(int _clan_uid, System.Action _callback)
    {
        ClanRefuseInviteReq _req = new ClanRefuseInviteReq();
        _req.clan_uid = _clan_uid;

        string req_json = SoulzJson.ToJson(_req);

        Util.StartSafeCoroutine(this, Send("auth/clan/refuseInvite", req_json, result =>
        {
            AckBase resData = SoulzJson.FromJson<AckBase>(result);
            if (resData.ERRORCODE != 0)
            {
                UIManager.Instance.ManagedRefresh();
                OnErrorHandler(resData);
                return;
            }

            SoulzData.mainData.t_user.invite_clan_uid = 0;
            UIManager.Instance.ManagedRefresh();

            _callback?.Invoke();
        }));
    }
    /// <summary>
    /// Kicks _target_uid, sending the nickname along, and on success removes that member from the
    /// open member list popup instead of fetching the list again.
    /// </summary>
    public void ClanKick(uint _target_uid, string _nick, System.Action _callback = null)
    {
        ClanKickReq _req = new ClanKickReq();
        _req.target_uid = _target_uid;
        _req.target_nick = _nick;

        string req_json = SoulzJson.ToJson(_req);

        Util.StartSafeCoroutine(this, Send("auth/clan/kick", req_json, result =>
        {
            AckBase resData = SoulzJson.FromJson<AckBase>(result);
            if (resData.ERRORCODE != 0)
            {
                OnErrorHandler(resData);
                return;
            }

            UIManager.Instance.GetUI_N<UIPopUp_ClanMemberList>().RemoveMember(_target_uid);
            _callback?.Invoke();
        }));
    }
    /// <summary>
    /// Raises or lowers the target's role. The reply's change_list can hold several users; if the
    /// local user is among them, t_user.clan_role is updated, then the member list popup and
    /// _callback get the whole list.
    /// </summary>
    public void ClanChangeRole(uint _target_uid, bool _is_role_up, System.Action<List<ChangeRoleData>> _callback = null)
    {
        ChangeRoleReq _req = new ChangeRoleReq();
        _req.target_uid = _target_uid;
        _req.is_role_up = _is_role_up;

        string req_json = SoulzJson.ToJson(_req);

        Util.StartSafeCoroutine(this, Send("auth/clan/changeRole", req_json, result =>
        {
            ChangeRoleAck resData = SoulzJson.FromJson<ChangeRoleAck>(result);
            if (resData.ERRORCODE != 0)
            {
                OnErrorHandler(resData);
                return;
            }

            // Find returns null when the local user's role did not change, which leaves clan_role
            // untouched.
            ChangeRoleData changeRoleData = resData.change_list.Find(it => it.user_uid == SoulzData.mainData.t_user.user_uid);

            if (changeRoleData != null)
            {
                SoulzData.mainData.t_user.clan_role = changeRoleData.role;
            }

            UIManager.Instance.GetUI_N<UIPopUp_ClanMemberList>().UpdateRole(resData.change_list);
            _callback?.Invoke(resData.change_list);
        }));
    }

    /// <summary>
    /// Loads board posts for _board_id and hands both the post list and the notice to _callback.
    /// </summary>
    public void ClanBoard(uint _board_id, System.Action<List<ClanBoardData>, ClanBoardData> _callback)
    {
        ChangeBoardReq _req = new ChangeBoardReq();
        _req.board_id = _board_id;

        string req_json = SoulzJson.ToJson(_req);

        Util.StartSafeCoroutine(this, Send("auth/clan/board", req_json, result =>
        {
            ClanBoardAck resData = SoulzJson.FromJson<ClanBoardAck>(result);
            if (resData.ERRORCODE != 0)
            {
                OnErrorHandler(resData);
                return;
            }

            _callback?.Invoke(resData.board, resData.notice);
        }));
    }
    /// <summary>
    /// Posts _msg with msg_type to the board; the reply returns the updated posts and notice in the
    /// same shape as ClanBoard.
    /// </summary>
    public void ClanWrite(uint _board_id, string _msg, int msg_type, System.Action<List<ClanBoardData>, ClanBoardData> _callback)
    {
        ChangeWriteReq _req = new ChangeWriteReq();
        _req.board_id = _board_id;
        _req.msg = _msg;
        _req.msg_type = msg_type;

        string req_json = SoulzJson.ToJson(_req);

        Util.StartSafeCoroutine(this, Send("auth/clan/write", req_json, result =>
        {
            ClanWriteAck resData = SoulzJson.FromJson<ClanWriteAck>(result);
            if (resData.ERRORCODE != 0)
            {
                OnErrorHandler(resData);
                return;
            }

            _callback?.Invoke(resData.board, resData.notice);
        }));
    }
    /// <summary>
    /// Fetches the clan's cards and replaces SoulzData.clanCards with them wholesale before calling
    /// _callback.
    /// </summary>
    public void ClanGetCards(int _clan_uid, System.Action _callback)
    {
        ClanGetCardsReq _req = new ClanGetCardsReq();
        _req.clan_uid = _clan_uid;

        string req_json = SoulzJson.ToJson(_req);

        Util.StartSafeCoroutine(this, Send("auth/clan/getCards", req_json, result =>
        {
            ClanGetCardsAck resData = SoulzJson.FromJson<ClanGetCardsAck>(result);
            if (resData.ERRORCODE != 0)
            {
                OnErrorHandler(resData);
                return;
            }

            SoulzData.clanCards = resData.cards;

            _callback?.Invoke();
        }));
    }
    /// <summary>
    /// Donates cards. _serial travels with the request and is not used locally. On success the
    /// state update waits on AddExp's completion callback.
    /// </summary>
    public void ClanCardDonation(List<CardDonationData> _donations, ulong _serial, System.Action _callback)
    {
        CardDonationReq _req = new CardDonationReq();
        _req.donations = _donations;
        _req.serial = _serial;

        string req_json = SoulzJson.ToJson(_req);

        Util.StartSafeCoroutine(this, Send("auth/clan/cardDonation", req_json, result =>
        {
            CardDonationAck resData = SoulzJson.FromJson<CardDonationAck>(result);
            if (resData.ERRORCODE != 0)
            {
                OnErrorHandler(resData);
                return;
            }

            // Gold, soul time and donation counters are written only after AddExp finishes, and
            // _callback runs inside that continuation, so it is not reached until AddExp calls
            // back.
            SoulzData.AddExp(resData.add_exp, () =>
            {

                SoulzData.SetSoulGold(resData.soul_gold);
                SoulzData.SetSoulTimeBase(resData.soul_time_base, resData.soul_time_extra);

                SoulzData.mainData.t_user.clan_card_donation = resData.clan_card_donation;
                SoulzData.mainData.t_user.clan_card_reset_time = resData.clan_card_reset_time;

                // _callback runs before ManagedRefresh, so it sees the new data but the UI is not
                // yet redrawn.
                _callback?.Invoke();

                UIManager.Instance.ManagedRefresh();
            });
        }));
    }

    /// <summary>
    /// Claims the level event reward: stores the new event_reward_level, shows an award popup with
    /// a message formatted from that level, applies the reward locally, then refreshes and calls
    /// _callback.
    /// </summary>
    public void EventRewardLevel(System.Action _callback)
    {
        ReqBase _req = new ReqBase();

        string req_json = SoulzJson.ToJson(_req);

        Util.StartSafeCoroutine(this, Send("auth/eventRewardLevel", req_json, result =>
        {
            EventRewardLevelAck resData = SoulzJson.FromJson<EventRewardLevelAck>(result);
            if (resData.ERRORCODE != 0)
            {
                UIManager.Instance.ManagedRefresh();
                OnErrorHandler(resData);
                return;
            }

            SoulzData.mainData.t_user.event_reward_level = resData.event_reward_level;

            string msg = string.Format(TableUtil.GetString(1100005019), resData.event_reward_level);
            // The popup is shown before ApplyReward, and both use the same resData.reward.
            UIPopUpAward_Small_New.ShowUIHelper(resData.reward, msg, string.Empty, 0, null);

            ApplyReward(resData.reward);

            UIManager.Instance.ManagedRefresh();

            _callback?.Invoke();
        }));
    }

    /// <summary>
    /// Sends a free battle request to a friend with roomName. Outside the lobby and battleNet
    /// scenes it returns at once and callback is never invoked.
    /// </summary>
    public void FreeBattle(ulong friend_uid, string roomName, System.Action<bool> callback)
    {
        if(!(SoulzMain.GetActiveScene() == SceneName.lobby || SoulzMain.GetActiveScene() == SceneName.battleNet))
        {
            return;
        }

        FriendReq _req = new FriendReq();
        _req.friend_uid = friend_uid;
        _req.room_name = roomName;

        string req_json = SoulzJson.ToJson(_req);
        Util.StartSafeCoroutine(this, Send("auth/FreeBattle", req_json, result =>
        {
            AckBase resData = SoulzJson.FromJson<AckBase>(result);
            if (resData.ERRORCODE != 0)
            {
                // On failure the battle wait panel is hidden and its pending invoke cancelled
                // before the error is reported and callback gets false.
                UIManager.Instance.HideUI_N<UIBattleWaitPanel>();

                CancelInvokeUIBattleWaitPanel();
                OnErrorHandler(resData);
                callback?.Invoke(false);
                return;
            }

            callback?.Invoke(true);
        }));
    }
    /// <summary>
    /// Sends the response to a friend's free battle request, under the same scene guard; success
    /// produces no local effect.
    /// </summary>
    public void FreeBattleAck(ulong friend_uid)
    {
        if( !(SoulzMain.GetActiveScene() == SceneName.lobby || SoulzMain.GetActiveScene() == SceneName.battleNet))
        {
            return;
        }

        FriendReq _req = new FriendReq();
        _req.friend_uid = friend_uid;

        string req_json = SoulzJson.ToJson(_req);
        Util.StartSafeCoroutine(this, Send("auth/FreeBattleAck", req_json, result =>
        {
            AckBase resData = SoulzJson.FromJson<AckBase>(result);
            if (resData.ERRORCODE != 0)
            {
                OnErrorHandler(resData);
                return;
            }
        }));
    }

    /// <summary>
    /// Declines a friend's free battle request under the same scene guard, with nothing done on
    /// success.
    /// </summary>
    public void RefuseFreeBattle(ulong friend_uid)
    {
        if ( !(SoulzMain.GetActiveScene() == SceneName.lobby || SoulzMain.GetActiveScene() == SceneName.battleNet))
        {
            return;
        }

        FriendReq _req = new FriendReq();
        _req.friend_uid = friend_uid;

        string req_json = SoulzJson.ToJson(_req);
        Util.StartSafeCoroutine(this, Send("auth/RefuseFreeBattle", req_json, result =>
        {
            AckBase resData = SoulzJson.FromJson<AckBase>(result);
            if (resData.ERRORCODE != 0)
            {
                OnErrorHandler(resData);
                return;
            }
        }));
    }

    /// <summary>
    /// Tells the server a deck was chosen for the free battle, under the same scene guard, with
    /// nothing done on success.
    /// </summary>
    public void SelectDeckFreeBattle(ulong friend_uid)
    {
        if ( !(SoulzMain.GetActiveScene() == SceneName.lobby || SoulzMain.GetActiveScene() == SceneName.battleNet))
        {
            return;
        }

        FriendReq _req = new FriendReq();
        _req.friend_uid = friend_uid;

        string req_json = SoulzJson.ToJson(_req);
        Util.StartSafeCoroutine(this, Send("auth/SelectDeckFreeBattle", req_json, result =>
        {
            AckBase resData = SoulzJson.FromJson<AckBase>(result);
            if (resData.ERRORCODE != 0)
            {
                OnErrorHandler(resData);
                return;
            }
        }));
    }

    /// <summary>
    /// Cancels a free battle with the friend; callback gets true or false by outcome, but is
    /// skipped entirely when the scene guard returns early.
    /// </summary>
    public void CancelFreeBattle(ulong friend_uid, System.Action<bool> callback = null)
    {
        if (!(SoulzMain.GetActiveScene() == SceneName.lobby || SoulzMain.GetActiveScene() == SceneName.battleNet))
        {
            return;
        }

        CancelFreeBattleReq _req = new CancelFreeBattleReq();
        _req.friend_uid = friend_uid;

        string req_json = SoulzJson.ToJson(_req);
        Util.StartSafeCoroutine(this, Send("auth/CancelFreeBattle", req_json, result =>
        {
            AckBase resData = SoulzJson.FromJson<AckBase>(result);
            if (resData.ERRORCODE != 0)
            {
                OnErrorHandler(resData);
                callback?.Invoke(false);
                return;
            }
            callback?.Invoke(true);
        }));
    }

    /// <summary>
    /// Claims a random soul stone. picking_gen_index is not sent; it is only echoed back to
    /// callback on success so the caller knows which slot it was for.
    /// </summary>
    public void LobbyFreeStoneReq(int picking_gen_index, System.Action<int> callback)
    {
        ReqBase _req = new ReqBase();

        string req_json = SoulzJson.ToJson(_req);

        Util.StartSafeCoroutine(this, Send("auth/GetRandomSoulStone", req_json, result =>
        {
            RandomSoulStoneAck resData = SoulzJson.FromJson<RandomSoulStoneAck>(result);
            if (resData.ERRORCODE == 0)
            {
                SoulzData.SetSoulStone(resData.soul_stone);
                SoulzData.mainData.t_user.soul_stone_gen_time = resData.soul_stone_gen_time;

                UIManager.Instance.ManagedRefresh();

                callback?.Invoke(picking_gen_index);
            }
            else
            {
                // On failure callback is not invoked, so a caller waiting on it gets no signal.
                OnErrorHandler(resData);
            }
        }));
    }

    /// <summary>
    /// Claims a free box, stores the resulting item and the box time and count, then uses the item
    /// at once. callback gets picking_gen_index when UseItem succeeds and -1 on any failure.
    /// </summary>
    public void LobbyFreeBoxReq(int picking_gen_index, System.Action<int> callback)
    {
        ReqBase _req = new ReqBase();

        string req_json = SoulzJson.ToJson(_req);

        Util.StartSafeCoroutine(this, Send("auth/GetFreeBox", req_json, result =>
        {
            FreeBoxAck resData = SoulzJson.FromJson<FreeBoxAck>(result);
            if (resData.ERRORCODE == 0)
            {
                SoulzData.SetItem(resData.result_item);
                SoulzData.mainData.t_user.last_get_free_box_time = resData.last_get_free_box_time;
                SoulzData.mainData.t_user.free_box_get_count = resData.free_box_get_count;

                UIManager.Instance.ManagedRefresh();

                // The box item is used with rate and index 0; success of this UseItem, not of the
                // box request, decides what callback receives.
                UseItem(resData.result_item.tid, 0, 0, null, (bool __success) =>
                {
                    if (callback != null && __success is true)
                        callback.Invoke(picking_gen_index);
                    else if (callback != null && __success is false)
                        callback.Invoke(-1);
                });

            }
            else
            {
                OnErrorHandler(resData);
                callback?.Invoke(-1);
            }
        }));
    }
    /// <summary>
    /// A no-op completion handler for UseItem, created once by BattleRewardsReq and reused on later
    /// calls.
    /// </summary>
    System.Action<bool> atk;
    /// <summary>
    /// Claims the battle win reward, stores the item and daily_battle_win_reward, then uses the
    /// item. callback runs on both success and failure, and on success it does not wait for UseItem
    /// to finish.
    /// </summary>
    public void BattleRewardsReq(Action callback)
    {
        ReqBase _req = new ReqBase();

        string req_json = SoulzJson.ToJson(_req);

        Util.StartSafeCoroutine(this, Send("auth/battleRewards", req_json, result =>
        {
            BattleRewardsAck resData = SoulzJson.FromJson<BattleRewardsAck>(result);

            if (resData.ERRORCODE == 0)
            {
                SoulzData.SetItem(resData.result_item);
                SoulzData.mainData.t_user.daily_battle_win_reward = resData.daily_battle_win_reward;

                UIManager.Instance.ManagedRefresh();

                int tid = resData.result_item.tid;
                long rate = 0;
                int picking_gen_index = 0;
                // atk is created lazily on first use, so later calls pass the same delegate
                // instead of a new one.
                if(atk == null)
                {
                    atk = (bool __success) =>
                    {
                    };
                }
                UseItem(tid, (ulong)rate, picking_gen_index, null, atk);
                callback?.Invoke();
            }
            else
            {
                OnErrorHandler(resData);
                callback?.Invoke();
            }
        }));
    }
    /// <summary>
    /// Resets the daily clan ticket values. The clan notify flag is set before the request is sent,
    /// whenever the clan panel is not active, so it is set even if the request later fails.
    /// </summary>
    public void ClanResetBasic()
    {
        if(!UIManager.Instance.IsActiveUI<UIClanPanel>())
            NotifyManager.Instance.SetNotify(eNotifyType.Clan);

        ClanJoinReq _req = new ClanJoinReq();

        string req_json = SoulzJson.ToJson(_req);

        Util.StartSafeCoroutine(this, Send("auth/clan/resetBasic", req_json, result =>
        {
            ClanResetAck resData = SoulzJson.FromJson<ClanResetAck>(result);
            if (resData.ERRORCODE == 0)
            {
                SoulzData.mainData.t_user.clan_ticket_reset_time = resData.clan_ticket_reset_time;
                SoulzData.mainData.t_user.clan_ticket = resData.clan_ticket;
                SoulzData.mainData.t_user.clan_donation_cnt = resData.clan_donation_cnt;

                // The clan battle view refreshes only if a clan panel instance exists; no general
                // refresh happens here.
                UIClanPanel uni = UIManager.Instance.GetUI_N<UIClanPanel>();
                if (uni != null)
                    uni.TryClanBattleRefresh();
            }
            else
            {
                OnErrorHandler(resData);
            }
        }));
    }

    /// <summary>
    /// Resets clan card donation state, copying the reset time and donation count from the reply,
    /// then refreshes the UI.
    /// </summary>
    public void ClanResetRequest()
    {
        ClanJoinReq _req = new ClanJoinReq();

        string req_json = SoulzJson.ToJson(_req);

        Util.StartSafeCoroutine(this, Send("auth/clan/resetRequest", req_json, result =>
        {
            ClanResetAck resData = SoulzJson.FromJson<ClanResetAck>(result);
            if (resData.ERRORCODE == 0)
            {
                SoulzData.mainData.t_user.clan_card_reset_time = resData.clan_card_reset_time;
                SoulzData.mainData.t_user.clan_card_donation = resData.clan_card_donation;

                UIManager.Instance.ManagedRefresh();
            }
            else
            {
                OnErrorHandler(resData);
            }
        }));
    }
    /// <summary>
    /// Fetches another user's info, sending user_uid in the request's friend_uid field. Success
    /// updates the stored friend data; callback reports the outcome and always gets the reply.
    /// </summary>
    public void GetUserInfo(uint user_uid, System.Action<bool, GetUserInfoAck> callback)
    {
        GetUserInfoReq _req = new GetUserInfoReq();
        _req.friend_uid = user_uid;

        string req_json = SoulzJson.ToJson(_req);

        Util.StartSafeCoroutine(this, Send("auth/GetUserInfo", req_json, result =>
        {
            GetUserInfoAck resData = SoulzJson.FromJson<GetUserInfoAck>(result);
            if (resData.ERRORCODE == 0)
            {
                SoulzData.UpdateFriend(resData.user_info);
                callback?.Invoke(true, resData);
            }
            else
            {
                // Error 568 is shown as a specific system log message instead of going through
                // OnErrorHandler; callback still gets false.
                if (resData.ERRORCODE == 568)
                {
                    UIManager.Instance.LogSystemMsg(1200001561);
                }
                else
                {
                    OnErrorHandler(resData);
                }
                callback?.Invoke(false, resData);
            }
        }));
    }
}
