/*
 * Wraps the hive SDK for the game: SDK configuration and start-up, guest, account and automatic
 * login, account selection or forced binding, promotion and web views, social profiles and
 * messages, push settings, in-app purchases, tracking, and the final login to the game server. A
 * common pattern is to show a loading panel of type WaitHiveSdkTimeout, start an asynchronous SDK
 * call, hide the panel inside its callback, log the result, and hand the caller a success flag.
 * The methods share state through SoulzData.hiveData. Login stores vid, uid, did and access token
 * there, and profile, push, shop and coupon data are stored there too. coLoginSoulzServer reads
 * the stored vid, did and token, so it needs a successful login before it runs.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using hive;
using System.Text;

public partial class NewHiveManager
{
    /// <summary>
    /// The manager is not held by this class; each access goes through SoulzMain.Instance and
    /// returns its m_newHiveManager field, so it is only valid while SoulzMain.Instance exists.
    /// </summary>
    public static NewHiveManager Instance
    {
        get { return SoulzMain.Instance.m_newHiveManager; }
    }

    /// <summary>
    /// Reports the end of account selection or forced binding: success, the vid that is now active
    /// (empty on failure), whether OnHiveLoginFailCommon should show a popup, the SDK error code,
    /// and an optional localized message that takes priority over code-based text.
    /// </summary>
    public delegate void LoginSelectionResult(bool _success, string _selectedVid, bool _popupErrorMsg, ResultAPI.ErrorCode _errorCode, string _localizedErrorMsg);
    /// <summary>
    /// Reports the end of an SDK login attempt; SelectAccount carries both the current and the used
    /// account so the caller can start coSelectLoginOrBindLogin.
    /// </summary>
    public delegate void LoginWithHiveResult(eHiveLoginResult _success, ResultAPI _result, LoginType _loginType, Account _currentAccount, Account _usedAccount);

    #region 초기화
    /// <summary>
    /// Becomes true only after IAP.initialize succeeds, and is never reset here, so later
    /// InitializeInapp calls return at once instead of initializing the store again.
    /// </summary>
    private bool m_initialized_inapp = false;
    
    /// <summary>
    /// The plugin is only initialized on mobile platforms; in the editor and on desktop this is a
    /// no-op.
    /// </summary>
    public void CreatePluginObject()
    {
        if (UnityEngine.Application.isMobilePlatform == false)
        {
            return;
        }

        HIVEUnityPlugin.InitPlugin();
    }

    /// <summary>
    /// Every Configuration setter runs before Auth.initialize so the SDK starts with the app id,
    /// zone, server id, log flag, game language, push flag and company already set. On success the
    /// device id is stored, tracking is enabled and the caller gets true. On failure only the raw
    /// ResultAPI goes back.
    /// </summary>
    public void Initialize(Action<bool, ResultAPI> _complete)
    {
        JenkinsParam jenkins_param = SoulzMain.Instance.m_JenkinsParam;

        // The app id depends on the running platform, so each platform gets its own id from the
        // same parameter object.
        Configuration.setAppId(jenkins_param.GetSoulzBundleId(UnityEngine.Application.platform));
        Configuration.setZone(jenkins_param.GetHiveZoneType());
        Configuration.setServerId("GLOBAL");
        Configuration.setUseLog(jenkins_param.IsShowLog());
        Configuration.setGameLanguage(GameUtil.GetHiveGameLanguage());
        Configuration.setUsePush(true);
        Configuration.setCompany("C2S");

        UILoadingPanel.ShowUIHelper(eLoadingWaitType.WaitHiveSdkTimeout);
    
        // OnEngagement is registered as the engagement listener in the same call. It can fire
        // later for coupons and other events, independent of this callback.
        Auth.initialize( (__result, __authInitResult) =>
        {
            UILoadingPanel.HideUIHelper();

            PrintLog("hive.Auth.initialize() Callback result = " + __result.toString());
            PrintLog("authInitResult = " + __authInitResult.toString());

            if (__result.isSuccess())
            {
                // Stores the device id right away; SetLoginAuthData later overwrites it with the
                // did of the logged-in account.
                SoulzData.hiveData.did = __authInitResult.did;
                // Trackers are switched on only after a successful initialization, and InitTracker
                // itself does nothing off mobile.
                InitTracker();
                _complete(true, __result);
            }
            else
            {
                _complete(false, __result);
            }
        },
        OnEngagement);
    }

    /// <summary>
    /// Engagement listener registered in Initialize. It logs each event and then acts on the event
    /// type. Coupon events are turned into HiveEngagementCoupon entries on
    /// SoulzData.hiveData.engagmentCouponQueue instead of being handled here, so whoever reads that
    /// queue decides how to show them.
    /// </summary>
    private void OnEngagement(hive.ResultAPI _result, hive.EngagementEventType _engagementEventType, hive.JSONObject _param)
    {
        StringBuilder resultLog = new StringBuilder();
        resultLog.AppendLine(name + "::OnEngagement() callback");
        resultLog.AppendFormat("result = {0}\n", _result.toString());
        resultLog.AppendFormat("engagementEventType = {0}\n", _engagementEventType);
        // _param is optional in the log, so a null parameter object is simply left out of the
        // text.
        if (_param != null)
        {
            resultLog.AppendFormat("param = {0}", _param.ToString());
        }
        PrintLog(resultLog.ToString());

        if(_engagementEventType == hive.EngagementEventType.START)
        {
        }
        else if(_engagementEventType == hive.EngagementEventType.END)
        {
        }
        //커스텀 이벤트
        else if(_engagementEventType == hive.EngagementEventType.EVENT)
        {
            string api_name = string.Empty;
            _param.GetField(ref api_name, "api", null);
            string event_param = string.Empty;
            _param.GetField(ref event_param, "param", null);
        }
        //쿠폰 등록
        else if(_engagementEventType == hive.EngagementEventType.COUPON)
        {
            // The code starts at -1 and the message at empty before the fields are read from the
            // event parameters.
            int __coupon_result = -1;
            _param.GetField(ref __coupon_result, "code", null);
            string coupon_message = string.Empty;
            _param.GetField(ref coupon_message, "message", null);

            // Only the code and message are kept; the coupon is queued, not processed, so several
            // coupon events in a row pile up in order.
            var __coupon = new HiveEngagementCoupon();
            __coupon.code = __coupon_result;
            __coupon.message = coupon_message;
            SoulzData.hiveData.engagmentCouponQueue.Enqueue(__coupon);
        }
        //외부 로그인
        else if(_engagementEventType == hive.EngagementEventType.AUTH_LOGIN)
        {
        }
        //인앱 구매정보
        else if(_engagementEventType == hive.EngagementEventType.IAP_UPDATED)
        {
        }
    }

    /// <summary>
    /// Passes the flag straight to Auth.setEngagementReady and returns its answer unchanged,
    /// logging the call before and after so both the request and the result appear in the log.
    /// </summary>
    public bool SetEngagementReady(bool _enable)
    {
        PrintLog(Util.Format("{0}::SetEngagementReady( {1} )", name, _enable));
        bool result = Auth.setEngagementReady(_enable);
        PrintLog(Util.Format("{0}::SetEngagementReady( {1} ), success: {2}", name, _enable, result));
        return result;
    }
    #endregion // 초기화

    #region 게스트 로그인

    /// <summary>
    /// Guest, account and automatic login differ only in the LoginType passed to Auth.login; all
    /// three show the loading panel here and rely on onAuthLoginCB to hide it and report to the
    /// caller.
    /// </summary>
    public void LoginGuest( LoginWithHiveResult _LoginWithHiveResult )
    {
        PrintLog(name + "::LoginWithHiveGuest()");
    
        UILoadingPanel.ShowUIHelper( eLoadingWaitType.WaitHiveSdkTimeout );

        // The caller's delegate is captured and passed through, so the shared handler can report
        // back to whichever of the three login methods started the request.
        Auth.login(LoginType.GUEST, (_result, _loginType, _currentAccount, _usedAccount) =>
        {
            onAuthLoginCB( _result, _loginType, _currentAccount, _usedAccount, _LoginWithHiveResult );
        });
    }

    public void LoginAccount( LoginWithHiveResult _LoginWithHiveResult )
    {
        PrintLog(name + "::LoginWithHiveAccount()");
    
        UILoadingPanel.ShowUIHelper( eLoadingWaitType.WaitHiveSdkTimeout );
    
        Auth.login(LoginType.ACCOUNT, (_result, _loginType, _currentAccount, _usedAccount) =>
        {
            onAuthLoginCB( _result, _loginType, _currentAccount, _usedAccount, _LoginWithHiveResult );
        });
    }

    public void LoginAuto( LoginWithHiveResult _LoginWithHiveResult )
    {
        PrintLog(name + "::LoginWithHiveAuto()");
    
        UILoadingPanel.ShowUIHelper( eLoadingWaitType.WaitHiveSdkTimeout );
    
        Auth.login(LoginType.AUTO, (_result, _loginType, _currentAccount, _usedAccount) =>
        {
            onAuthLoginCB( _result, _loginType, _currentAccount, _usedAccount, _LoginWithHiveResult );
        });
    }

    /// <summary>
    /// Shared result handler for the three login methods. It hides the loading panel, logs result,
    /// type and both accounts, and then sorts the outcome: a SELECT login type goes to the caller
    /// as SelectAccount, and a successful login with a usable account stores the auth data before
    /// reporting Success.
    /// </summary>
    void onAuthLoginCB(ResultAPI _result, LoginType _loginType, Account _currentAccount, Account _usedAccount, LoginWithHiveResult _LoginWithHiveComplete)
    {
        UILoadingPanel.HideUIHelper();

        PrintLog(name + "::onAuthLoginCB() callback \n result = " + _result.toString());
        PrintLog(name + "::onAuthLoginCB() callback \n loginType = " + _loginType);
        // A null account from the SDK is logged as "null" rather than dereferenced.
        PrintLog(name + "::onAuthLoginCB() callback \n currentAccount = " + (_currentAccount != null ? _currentAccount.toString() : "null"));
        PrintLog(name + "::onAuthLoginCB() callback \n usedAccount = " + (_usedAccount != null ? _usedAccount.toString() : "null"));

        // SELECT is checked before the result so a selection request is always reported as
        // SelectAccount whatever isSuccess returns; the caller then has both accounts to pass to
        // coSelectLoginOrBindLogin.
        if (_loginType == LoginType.SELECT)
        {
            _LoginWithHiveComplete(eHiveLoginResult.SelectAccount, _result, _loginType, _currentAccount, _usedAccount);
        }
        else
        {
            // Success needs all three: a successful result, a non-null account and a non-null vid,
            // because SetLoginAuthData copies the vid into SoulzData.hiveData.
            if (_result.isSuccess() && _currentAccount != null && _currentAccount.vid != null)
            {
                // Auth data is written before the delegate runs, so the caller already sees the
                // new vid, uid, did and token in SoulzData.hiveData.
                SetLoginAuthData(_currentAccount);
                _LoginWithHiveComplete( eHiveLoginResult.Success, _result, _loginType, _currentAccount, _usedAccount );
            }
            else if(_result.isSuccess() == false)
            {
                _LoginWithHiveComplete( eHiveLoginResult.Fail, _result, _loginType, _currentAccount, _usedAccount );
            }
        }
    }

    /// <summary>
    /// Coroutine that decides between letting the user pick an account and forcing a bind. It first
    /// asks the game server for both accounts' profiles and a forced vid, waits for the reply, then
    /// builds one JSON object per account. A zero force_vid opens the SDK selection dialog; any
    /// other value binds straight to that vid. Both accounts must be non-null because their vids
    /// are read at once.
    /// </summary>
    public IEnumerator coSelectLoginOrBindLogin( Account _currentAccount, Account _usedAccount, LoginSelectionResult _LoginSelectionResult )
    {
        PrintLog(name + "::ShowLoginSelection()");
    
        // -> 시작 처리를 서버 처리로 변경됨.
        Net.SelectInfoAck selectInfoAck = new Net.SelectInfoAck();
        {
            bool isComplete = false;
            bool isSuccess = false;
            // Sends both vids to the game server; the lambda records completion, success and the
            // reply so the coroutine can pick them up after it resumes.
            Net.Instance.SelectInfo(_currentAccount.vid, _usedAccount.vid, (__success, __select_info_ack ) =>
            {
                isComplete = true;
                isSuccess = __success;
                selectInfoAck = __select_info_ack;
            });

            // Waits one frame per loop until the server callback has set isComplete; there is no
            // timeout here, so the coroutine waits as long as the callback takes.
            while( isComplete == false )
                yield return null;

            if( isSuccess == false )
            {
                // A server failure is reported with popupErrorMsg false and code SUCCESS, so
                // OnHiveLoginFailCommon returns without showing anything for this case.
                _LoginSelectionResult( false, string.Empty, false, ResultAPI.ErrorCode.SUCCESS, string.Empty );
                yield break;
            }
        }
        // <- 시작 처리를 서버 처리로 변경됨.

        string KEY_USER_NICK = TableUtil.GetString(1000013392);
        // The labels come from the string table and are used as the keys of each account's data
        // object, so the same label set is shared by both accounts.
        string KEY_SOUL_LEVEL = TableUtil.GetString(1100004099);
        string KEY_SOUL_STONE = TableUtil.GetString(1000000041);
        string KEY_SOUL_GOLD = TableUtil.GetString(1000000043);
        
        //vid 구성
        JSONObject currentVidData = new JSONObject();
        // Each account becomes an object with a "vid" field and a "data" object holding nickname,
        // level and two currency values; fields ending in 1 describe the current account.
        currentVidData.AddField("vid", _currentAccount.vid);
        {
        //data
            JSONObject __profileData = new JSONObject();
            __profileData.AddField(KEY_USER_NICK, selectInfoAck.user_nick1 );
            __profileData.AddField(KEY_SOUL_LEVEL, selectInfoAck.user_grade1);
            __profileData.AddField(KEY_SOUL_STONE, selectInfoAck.soul_stone1);
            __profileData.AddField(KEY_SOUL_GOLD, selectInfoAck.soul_gold1);
            currentVidData.AddField("data", __profileData);
        }

        JSONObject usedVidData = new JSONObject();
        // The used account gets the same shape, filled from the fields ending in 2 of the same
        // server reply.
        usedVidData.AddField("vid", _usedAccount.vid);
        {
            JSONObject __profileData = new JSONObject();
            __profileData.AddField(KEY_USER_NICK, selectInfoAck.user_nick2 );
            __profileData.AddField(KEY_SOUL_LEVEL, selectInfoAck.user_grade2);
            __profileData.AddField(KEY_SOUL_STONE, selectInfoAck.soul_stone2);
            __profileData.AddField(KEY_SOUL_GOLD, selectInfoAck.soul_gold2);
            usedVidData.AddField("data", __profileData);
        }

        // 강제 연동 계정이 없을 때.
        if (selectInfoAck.force_vid == 0)
        {
            // No forced account means the user chooses in the SDK selection dialog.
            LoginSelectionProcess(currentVidData, usedVidData, _currentAccount, _usedAccount, _LoginSelectionResult);
        }
        // 강제 연동 계정이 원래 계정에 있을 때.
        else
        {
            // A non-zero force_vid skips the dialog; the number is converted to a string because
            // bindLogin takes the vid as text.
            BindLoginProcess(selectInfoAck.force_vid.ToString(), _LoginSelectionResult);
        }
    }

    /// <summary>
    /// Shows the SDK login selection dialog with both prepared account objects. The fourth callback
    /// argument is not used. Success stores the chosen account's auth data and reports its vid;
    /// failure asks for a popup with the SDK error code and no localized text, so
    /// OnHiveLoginFailCommon builds the message from the code.
    /// </summary>
    void LoginSelectionProcess(JSONObject _currentVidData, JSONObject _usedVidData, Account _currentAccount, Account _usedAccount, LoginSelectionResult _LoginSelectionResult)
    {
        PrintLog(name + "::LoginSelectionProcess()");

        UILoadingPanel.ShowUIHelper( eLoadingWaitType.WaitHiveSdkTimeout );

        Auth.showLoginSelection(_currentVidData, _usedVidData, (__result, __loginType, __selectionResultCurrentAccount, __uselessParam) =>
        {
            UILoadingPanel.HideUIHelper();

            PrintLog(name + "::LoginSelectionProcess() callback result = " + __result.toString());

            if (__result.isSuccess() == true)
            {
                SetLoginAuthData(__selectionResultCurrentAccount);
                // popupErrorMsg is false on success, so nothing is shown, and the reported vid is
                // the one the user picked.
                _LoginSelectionResult(true, __selectionResultCurrentAccount.vid, false, ResultAPI.ErrorCode.SUCCESS, string.Empty);
            }
            else
            {
                _LoginSelectionResult(false, string.Empty, true, __result.errorCode, string.Empty);
            }
        });      
    }

    /// <summary>
    /// Binds the session to the forced vid without asking the user. It shows the loading panel and
    /// reports through the same LoginSelectionResult shape as LoginSelectionProcess, so callers
    /// handle both paths alike.
    /// </summary>
    void BindLoginProcess(string _forced_vid, LoginSelectionResult _LoginSelectionResult)
    {
        PrintLog(name + "::BindLoginProcess() force_vid: " + _forced_vid);
        
        UILoadingPanel.ShowUIHelper(eLoadingWaitType.WaitHiveSdkTimeout);
        
        //강제 연동 계정으로 강제연동 진행.
        Auth.bindLogin(_forced_vid, (__result, __loginType, __currentAccount, __usedAccount) =>
        {
            UILoadingPanel.HideUIHelper();

            PrintLog(name + "::Auth.bindLogin() callback result = " + __result.toString());

            if (__result.isSuccess() == true)
            {
                // The account in the callback, not the forced vid string, is the source of the
                // stored vid, uid, did and token.
                SetLoginAuthData(__currentAccount);
                _LoginSelectionResult(true, __currentAccount.vid, false, ResultAPI.ErrorCode.SUCCESS, string.Empty);
            }
            else
            {
                _LoginSelectionResult(false, string.Empty, true, __result.errorCode, string.Empty);
            }
        });
    }

    /// <summary>
    /// Overwrites all four login fields at once from the given account; the account must be
    /// non-null. The did set during Initialize is replaced here.
    /// </summary>
    void SetLoginAuthData(Account _currentAccount)
    {
        SoulzData.hiveData.vid = _currentAccount.vid;
        SoulzData.hiveData.uid = _currentAccount.uid;
        SoulzData.hiveData.did = _currentAccount.did;
        SoulzData.hiveData.accessToken = _currentAccount.accessToken;
    }
    #endregion // 게스트 로그인

    #region 프로모션

    /// <summary>
    /// Shows the banner promotion. In the editor it only logs a system message and completes at
    /// once. On a device the SDK callback can arrive with an OPEN event; that one is ignored, so
    /// the loading panel stays up and _complete only runs on a later, non-OPEN event.
    /// </summary>
    public void ShowPromotionBanner( bool _isForced, Action _complete )
    {
        if (UnityEngine.Application.isEditor == true)
        {
            UIManager.Instance.LogSystemMsg(eStringID.HACK_NOT_WORK_IN_EDITOR);
            if(_complete != null)
            {
                _complete();
            }
            return;
        }

        PromotionType promoType = hive.PromotionType.BANNER;
        UILoadingPanel.ShowUIHelper(eLoadingWaitType.WaitHiveSdkTimeout);

        Promotion.showPromotion(promoType, _isForced, ( result, promotionEventType, offerwallReward ) =>
        {
            // OPEN only signals that the view appeared; returning early keeps the panel and the
            // completion for the event that ends the view.
            if(promotionEventType == hive.PromotionEventType.OPEN)
            {
                return;
            }
            UILoadingPanel.HideUIHelper();
            PrintLog(Util.Format( "{0}::Promotion.showPromotion() PromotionType:{1}, IsForced:{2}, callback result = {3}",
                                    name, promoType, _isForced, result.toString() ));
            if(_complete != null)
            {
                _complete();
            }
        });
    }

    /// <summary>
    /// 프로모션 뉴스를 보여주고 그 결과를 bool값으로 체크할수 있도록하는 용도.
    /// </summary>
    public void ShowPromotionNews( bool _isForced, Action<bool> _callback )
    {
        // In the editor the caller always gets false, so code that checks the result behaves as if
        // the news view did not succeed.
        if (UnityEngine.Application.isEditor == true)
        {
            string ignore_text = Util.Format("ShowPromotionNews(isForced:{0})\n{1}", _isForced, TableUtil.GetString(eStringID.HACK_NOT_WORK_IN_EDITOR));
            UIManager.Instance.LogSystemMsg(ignore_text);
            if(_callback != null)
            {
                _callback(false);
            }
            return;
        }

        PromotionType promoType = hive.PromotionType.NEWS;
        UILoadingPanel.ShowUIHelper( eLoadingWaitType.WaitHiveSdkTimeout );

        Promotion.showPromotion( promoType, _isForced, ( result, promotionEventType, offerwallReward ) =>
        {
            // As with the banner, the OPEN event is skipped and only a later event hides the panel
            // and reports.
            if(promotionEventType == hive.PromotionEventType.OPEN)
            {
                return;
            }
            UILoadingPanel.HideUIHelper();
            PrintLog(Util.Format( "{0}::Promotion.showPromotion() PromotionType:{1}, IsForced:{2}, callback result = {3}",
                                    name, promoType, _isForced, result.toString() ));

            if( _callback != null )
            {
                // The bool handed back is result.isSuccess() of the event that ended the view; a
                // null callback is allowed.
                _callback( result.isSuccess() );
            }
        });
    }

    /// <summary>
    /// Same flow as ShowPromotionBanner with the NOTICE type: the editor completes at once, and on
    /// device completion waits for the first non-OPEN event.
    /// </summary>
    public void ShowPromotionNotice( bool _isForced, Action _complete )
    {
        if (UnityEngine.Application.isEditor == true)
        {
            UIManager.Instance.LogSystemMsg(eStringID.HACK_NOT_WORK_IN_EDITOR);
            if(_complete != null)
            {
                _complete();
            }
            return;
        }

        PromotionType promoType = hive.PromotionType.NOTICE;
        UILoadingPanel.ShowUIHelper(eLoadingWaitType.WaitHiveSdkTimeout);

        Promotion.showPromotion(promoType, _isForced, ( result, promotionEventType, offerwallReward ) =>
        {
            if(promotionEventType == hive.PromotionEventType.OPEN)
            {
                return;
            }
            UILoadingPanel.HideUIHelper();
            PrintLog(Util.Format( "{0}::Promotion.showPromotion() PromotionType:{1}, IsForced:{2}, callback result = {3}",
                                    name, promoType, _isForced, result.toString() ));
            if(_complete != null)
            {
                _complete();
            }
        });
    }

    /// <summary>
    /// 약관을 보여준다.
    /// </summary>
    public void ShowTerms()
    {
        // In the editor only a system message is logged; nothing tells the caller, since this
        // method has no callback.
        if(UnityEngine.Application.isEditor)
        {
            UIManager.Instance.LogSystemMsg(eStringID.HACK_NOT_WORK_IN_EDITOR);
            return;
        }
                
        UILoadingPanel.ShowUIHelper( eLoadingWaitType.WaitHiveSdkTimeout );
        
        Auth.showTerms( ( result ) =>
        {
            UILoadingPanel.HideUIHelper();
            PrintLog("Auth.showTerms() Callback\nresult = " + result.toString());
        });
    }

    /// <summary>
    /// 허브 컨텐츠를 띄운다.
    /// </summary>
    /// <param name="contentsKey">컨텐츠 Key</param>
    public void ShowCustomWebview(string contentsKey)
    {
        if(UnityEngine.Application.isEditor)
        {
            string text = Util.Format("ShowCustomWebview( {0} ), {1}", contentsKey, TableUtil.GetString(eStringID.HACK_NOT_WORK_IN_EDITOR) );
            UIManager.Instance.LogSystemMsg(text);
            return;
        }

        // Always opens the custom content as a VIEW; contentsKey selects which content, and the
        // result is only logged.
        PromotionCustomType promoType = PromotionCustomType.VIEW;
        UILoadingPanel.ShowUIHelper( eLoadingWaitType.WaitHiveSdkTimeout );
        
        Promotion.showCustomContents(promoType, contentsKey, (result, promotionEventType, offerwallReward) =>
        {
            UILoadingPanel.HideUIHelper();
            PrintLog("Promotion.showCustomContents() Callback\nresult = " + result.toString());
        });
    }

    /// <summary>
    /// Guest users cannot log out through the SDK, so they get false at once with no SDK call.
    /// Otherwise Auth.logout runs and the stored auth data is cleared only when it succeeds.
    /// _complete is called on every path and must not be null.
    /// </summary>
    public void Logout( Action<bool> _complete )
    {
        if( SoulzData.hiveData.IsGuest() )
        {
            PrintLog( name + "::Logout(), do not call from guest user" );
            _complete(false);
            return;
        }
        
        UILoadingPanel.ShowUIHelper( eLoadingWaitType.WaitHiveSdkTimeout );
        
        Auth.logout( ( __result ) =>
        {
            UILoadingPanel.HideUIHelper();

            PrintLog( name + "logout(), Callback\nresult = " + __result.toString() + "\n" );

            if( __result.isSuccess() == true )
            {
                // Auth data is cleared before the callback runs, so the caller already sees the
                // cleared state when it gets true.
                SoulzData.hiveData.ClearAuthData();
                _complete(true);
            }
            else
            {
                _complete(false);
            }
        });
    }
    #endregion // 프로모션

    #region 소셜
    /// <summary>
    /// Fetches the social badge info and passes the success flag and badge through; no loading
    /// panel is shown and a null callback is accepted.
    /// </summary>
    private void GetSocialBadge( Action<bool, SocialBadge> _complete )
    {
        SocialHive.getBadgeInfo( ( __result, __badge ) =>
        {
            PrintLog( "SocialHive.getBadgeInfo() callback result = " + __result.toString() );
            if(_complete != null)
            {
                _complete(__result.isSuccess(), __badge);
            }
        });
    }

    public void GetNewMessageCount()
    {
    }

    /// <summary>
    /// Off mobile the caller gets false and a null list without any SDK call. On device every badge
    /// is logged, and then the SDK list itself is passed on together with the success flag.
    /// </summary>
    public void GetPromotionBadge( Action<bool, List<PromotionBadgeInfo>> _complete )
    {
        if (UnityEngine.Application.isMobilePlatform == false)
        {
            if(_complete != null)
            {
                _complete(false, null);
            }
            return;
        }

        Promotion.getBadgeInfo((ResultAPI result, List<PromotionBadgeInfo> badgeInfoList) =>
        {
            PrintLog("Promotion.getBadgeInfo() Callback\nresult = " + result.toString() + "\n");
            PrintLog("badgeInfoList = \n");
            foreach (PromotionBadgeInfo badgeInfo in badgeInfoList)
            {
                PrintLog(badgeInfo.toString() + "\n");
            }

            if(_complete != null)
            {
                _complete(result.isSuccess(), badgeInfoList);
            }
        });
    }

    /// <summary>
    /// 내 하이브 프로필을 요청한다.
    /// </summary>
    ///
    /// <para>
    /// 첫 인자인 bool 값 : 요청 성공 여부.
    /// 둘 째 인자 ResultAPI 인스턴스 : 어떠한 이유로 실패했는지. 
    /// </para>
    public void GetMyProfile( Action<bool, ResultAPI> _complete )
    {
        // The editor path returns false with a null ResultAPI, so callers reading the error code
        // from the second argument must handle null.
        if( UnityEngine.Application.isEditor == true )
        {
            UIManager.Instance.LogSystemMsg( eStringID.HACK_NOT_WORK_IN_EDITOR );
            _complete( false, null );
            return;
        }
                
        UILoadingPanel.ShowUIHelper( eLoadingWaitType.WaitHiveSdkTimeout );
        
        SocialHive.getMyProfile(( __result, __profileList ) =>
        {
            UILoadingPanel.HideUIHelper();

            PrintLog( "SocialHiveTestView.onProfileHiveCB() Callback\nresult = " + __result.toString() + "\n" );
            PrintLog( "profileList = \n" );
            
            if( __result.isSuccess() == true )
            {
                // The profile list is stored before the callback runs; coLoginSoulzServer reads it
                // back through SoulzData.hiveData.GetMyProfile after this returns true.
                SoulzData.hiveData.SetProfileList( __profileList );

                foreach( ProfileHive profile in __profileList )
                {
                    PrintLog( profile.toString() );
                }

                _complete( true, __result );
            }
            else
            {
                _complete( false, __result );
            }
        });
    }

    /// <summary>
    /// Returns the friend list for the given type. In the editor it returns one made-up profile
    /// with the identifier "editor test01". On device the SDK list is copied into a new list, so
    /// the callback gets an empty list when the SDK passes null and never sees null.
    /// </summary>
    public void GetFriends( FriendType _friendType, Action<List<ProfileHive> > _complete )
    {
        PrintLog( name + "::GetFriends() " + _friendType );
        
        if( UnityEngine.Application.isEditor == true )
        {
            List<ProfileHive> profileList = new List<ProfileHive>( );
            ProfileHive profile = new hive.ProfileHive( );
            profile.identifier = "editor test01";
            profileList.Add( profile );
            _complete( profileList );
            return;
        }
        
        UILoadingPanel.ShowUIHelper( eLoadingWaitType.WaitHiveSdkTimeout );

        SocialHive.getFriends( _friendType, ( __result, __profileList ) =>
        {
            UILoadingPanel.HideUIHelper();

            PrintLog( name + "::SocialHive.getFriends() callback result = " + __result.toString() );
            PrintLog( name + "profileList = " );

            if( __profileList != null )
            {
                foreach( ProfileHive profile in __profileList )
                    PrintLog( profile.toString() );
            }

            // Copying into a new list means a null SDK list and an empty one both show up as zero
            // friends.
            List<ProfileHive> friends = new List<ProfileHive>( );

            if( __profileList != null )
            {
                friends.AddRange( __profileList );
            }

            if( _complete != null )
            {
                _complete( friends );
            }
        });
    }
    #endregion // 소셜

    #region 메시지

    /// <summary>
    /// Sends without a loading panel and without telling the caller anything; the result is only
    /// logged.
    /// </summary>
    public void SendMessage(string _vid, string _msg)
    {
        MessageContent msg = new MessageContent();
        msg.vid = _vid;
        msg.message = _msg;

        SocialHive.sendMessage( msg, ( __result ) =>
        {
            PrintLog( name + "::SendMessage() result = " + __result.toString() + "\n" );
        });
    }

    public void SendInvitationMessage(string _vid, string _uid, string _msg)
    {
        if (UnityEngine.Application.isEditor == true)
        {
            UIManager.Instance.LogSystemMsg(TableUtil.GetString(eStringID.HACK_NOT_WORK_IN_EDITOR));
            return;
        }

        MessageContent msg = new MessageContent();
        long __num = 0;
        // uid and vid are kept only if they parse as a long, otherwise they are sent as empty
        // strings; for example "12345" stays "12345" while "abc" becomes empty. The parsed number
        // itself is not used.
        msg.uid = false == long.TryParse(_uid, out __num) ? string.Empty : _uid;
        msg.vid = false == long.TryParse(_vid, out __num) ? string.Empty : _vid;
        msg.message = _msg;
        UILoadingPanel.ShowUIHelper( eLoadingWaitType.WaitHiveSdkTimeout );

        PrintLog( name + "::SendInvitationMessage(), " + SoulzJson.ToJson( msg ) );

        SocialHive.sendInvitationMessage(msg, ( __result ) =>
        {
            UILoadingPanel.HideUIHelper( );
            PrintLog( name + "::SendInvitationMessage() result = " + __result.toString() );

            // The user sees one of two system messages chosen by the SDK result; the caller gets
            // no callback.
            if( __result.isSuccess() == true )
            {
                UIManager.Instance.LogSystemMsg( 1200001570 );
            }
            else
            {
                UIManager.Instance.LogSystemMsg( 1200001571 );
            }
        });
    }
    #endregion // 메시지

    #region 허브 다이얼로그

    /// <summary>
    /// The overload without a vid passes an empty string, so both overloads go through
    /// ShowHiveDialogProcess.
    /// </summary>
    public void ShowHiveDialog(HiveDialogType _hiveDialogType)
    {
        ShowHiveDialogProcess(_hiveDialogType, string.Empty);
    }

    public void ShowHiveDialog(HiveDialogType _hiveDialogType, string _vid)
    {
        ShowHiveDialogProcess(_hiveDialogType, _vid);
    }

    void ShowHiveDialogProcess(HiveDialogType _hiveDialogType, string _vid)
    {
        if (UnityEngine.Application.isEditor == true)
        {
            UIManager.Instance.LogSystemMsg(eStringID.HACK_NOT_WORK_IN_EDITOR);
            return;
        }

        UILoadingPanel.ShowUIHelper( eLoadingWaitType.WaitHiveSdkTimeout );

        SocialHive.showHiveDialog(_hiveDialogType, _vid, ( __result ) =>
        {
            UILoadingPanel.HideUIHelper();

            PrintLog( name + "::showHiveDialog() callback result = " + __result.toString() );
        });
    }

    #endregion // 허브 다이얼로그

    #region 원격 푸시

    /// <summary>
    /// In the editor a default RemotePush is stored and true is reported, so later code always
    /// finds push settings. On device the settings are replaced only when the SDK succeeds, and the
    /// success flag is passed on.
    /// </summary>
    public void GetRemotePush( Action<bool> _complete )
    {
        if (UnityEngine.Application.isEditor == true)
        {
            UIManager.Instance.LogSystemMsg(eStringID.HACK_NOT_WORK_IN_EDITOR);
            SoulzData.hiveData.remotePush = new RemotePush();
            _complete(true);
            return;
        }

        UILoadingPanel.ShowUIHelper( eLoadingWaitType.WaitHiveSdkTimeout );
    
        Push.getRemotePush( ( __result, __remotePush ) =>
        {
            UILoadingPanel.HideUIHelper();

            PrintLog( name + "Push.getRemotePush() callback result = " + __result.toString() );

            if( __result.isSuccess() == true )
            {
                SoulzData.hiveData.remotePush = __remotePush;
            }

            if(_complete != null)
            {
                _complete(__result.isSuccess());
            }
        });
    }

    /// <summary>
    /// Builds the requested push settings first so the editor path can store them as they are. On
    /// device they are sent to the SDK, and the settings the SDK returns are stored only on
    /// success. _complete runs either way and does not say whether the change worked.
    /// </summary>
    public void SetRemotePush( bool _isAgreeNotice, bool _isAgreeNight, Action _complete )
    {
        RemotePush remotePush = new RemotePush();
        remotePush.isAgreeNotice = _isAgreeNotice;
        remotePush.isAgreeNight = _isAgreeNight;
        
        if (UnityEngine.Application.isEditor == true)
        {
            UIManager.Instance.LogSystemMsg(eStringID.HACK_NOT_WORK_IN_EDITOR);
            SoulzData.hiveData.remotePush = remotePush;
            if(_complete != null)
            {
                _complete();
            }
            return;
        }

        // This SDK call does not show a loading panel, unlike GetRemotePush.
        Push.setRemotePush
        (
            remotePush
        ,
            ( ResultAPI __result, RemotePush __remotePush ) =>
            {
                PrintLog( name + "Push.setRemotePush() callback result = " + __result.toString() );

                if( __result.isSuccess() == true )
                {
                    SoulzData.hiveData.remotePush = __remotePush;
                }

                if(_complete != null)
                {
                    _complete();
                }
            }
        );
    }
    #endregion // 원격 푸시

    #region 소울즈 서버 로그인

    /// <summary>
    /// Coroutine for the final login to the game server. Guests skip the profile step and send uid
    /// "-1" with empty nickname, email and country. Other users need a working ping and then a
    /// successful GetMyProfile. The request is filled from SoulzData.hiveData, device and version
    /// info, and the language table, and the server answer goes to either handler.
    /// </summary>
    public IEnumerator coLoginSoulzServer( Action<string> _OnErrorHandler, Action _OnSuccessHandler )
    {
        string hive_uid = "-1"; // 로그아웃 등에 사용함.
        string hive_nick_name = string.Empty;
        string hive_email = string.Empty;
        string hive_country = string.Empty;
        if (SoulzData.hiveData.IsGuest() == false)
        {
            if (LoginController.Instance != null)
            {
                LoginController.Instance.SetNotifyText(TableUtil.GetString(eStringID.NOTIFY_LOGIN_REQ_HIVEUSERINFO));
            }

            bool enableNetwork = false;
            // The network is checked with a ping before any profile request; the coroutine waits
            // for the ping coroutine to finish.
            yield return Util.StartSafeCoroutine(SoulzMain.Instance, Net.Instance.coSendPing((__success) => { enableNetwork = __success; }));
            if( enableNetwork == false )
            {
                string popup_text = TableUtil.GetString(eStringID.NETWORK_UNSTABLE) + " 00011";
                // A failed ping shows a popup whose confirmation reloads the login scene, and the
                // coroutine ends without calling either handler.
                UIPopUp_NetworkUnstable.ShowUIHelper(UIPopUp_NetworkUnstable.eOpenType.Ok, popup_text, (__result) =>
                {
                    SoulzMain.Instance.ChangeScene(SceneName.login);
                });
                yield break;
            }
            // 하이브 유저 정보 받아옴.
            bool completeApi = false;
            bool getMyProfileSuccess = false;
            ResultAPI getMyProfileResultApi = new ResultAPI();
            // GetMyProfile's callback only sets flags; the loop below waits one frame at a time
            // until completeApi is true.
            GetMyProfile((__success, __result) => { 
                completeApi = true;
                getMyProfileSuccess = __success;
                getMyProfileResultApi = __result;
            });
            while( completeApi == false )
                yield return null;

            if( getMyProfileSuccess == false )
            {
                // The SDK code is shown with a P prefix in front of ErrorCodeToString's H form;
                // for a code whose integer value is 7 the text is the LOGIN_FAIL string followed
                // by " P.H7".
                string codeStr = ErrorCodeToString(getMyProfileResultApi.errorCode);
                // 소울즈 서버에러 처리 실패 코드는 앞단에 P
         
                string error_text = Util.Format("{0} P.{1}", TableUtil.GetString(eStringID.LOGIN_FAIL), codeStr);
                _OnErrorHandler(error_text);
                yield break;
            }

            // The profile is read from SoulzData.hiveData, where GetMyProfile stored it just
            // before reporting success.
            ProfileHive myHiveProfile = SoulzData.hiveData.GetMyProfile();
            hive_uid = SoulzData.hiveData.uid; // 로그아웃, 로그인 등에 사용함.
            hive_nick_name = myHiveProfile.identifier;
            hive_email = myHiveProfile.EmailEx();
            hive_country = myHiveProfile.country;
        }
        else
        {
            // Guests send the same placeholder uid "-1" and empty profile fields.
            hive_uid = "-1";
            hive_nick_name = string.Empty;
            hive_email = string.Empty;
            hive_country = string.Empty;
        }

        UnityEngine.SystemLanguage languageType = PlayerPrefsManager.Option.GetLanguage();

        // The language option is looked up by its enum name, and its isoCode is what the server
        // receives.
        var tblLang = TBL.Container<TBL.LanguageTable.LanguageManager,
            TBL.LanguageTable.Language, string>.GetData(languageType.ToString());

        if (LoginController.Instance != null)
        {
            LoginController.Instance.SetNotifyText(TableUtil.GetString(eStringID.NOTIFY_LOGIN_TEXT));
        }
        Net.LoginWithHiveReq req = new Net.LoginWithHiveReq();
        req.vid = SoulzData.hiveData.vid;
        // hive_uid is "-1" for guests and the stored hive uid for everyone else.
        req.uid = hive_uid;
        //Server에서 로그인할때 Enum 체크함. 
        req.language = tblLang.isoCode;
        req.nick = hive_nick_name;
        req.sessionkey = SoulzData.hiveData.accessToken;
        req.login_type = SoulzMain.Instance.GetSoulzServerLoginType();
        req.email = hive_email;
        req.device_name = UnityEngine.SystemInfo.deviceName;
        req.device_model = UnityEngine.SystemInfo.deviceModel;
        req.os_version = Net.Instance.GetOsVersion();
        req.market_name = Net.Instance.GetStoreName();
        req.version = Net.Instance.full_version;
        req.did = SoulzData.hiveData.did;
        req.country = hive_country;
        // The local UTC offset is sent in whole minutes; for example UTC+9 gives 540 and UTC-5
        // gives -300.
        req.local_time_offset_min = (int)System.DateTimeOffset.Now.Offset.TotalMinutes;

        // The notify text is cleared on both outcomes. On failure the server's code and message
        // are turned into display text for _OnErrorHandler; on success _OnSuccessHandler runs with
        // no arguments.
        Net.Instance.LoginWithHive(req, (__success, __server_error_code, __server_error_msg) =>
        {
            if (LoginController.Instance != null)
            {
                LoginController.Instance.ClearNotifyText();
            }

            if( __success == false )
            {
                string error_text = TableUtil.GetServerErrorMessage( __server_error_code, __server_error_msg );
                _OnErrorHandler( error_text );
            }
            else
            {
                _OnSuccessHandler();
            }
        });
    }

    #endregion // 소울즈 서버 로그인

    /// <summary>
    /// Static, so the static ErrorCode helpers and instance methods share one log path; a newline
    /// is added to every entry.
    /// </summary>
    public static void PrintLog(string _log)
    {
        Logger.log(_log + "\n");
    }

    public void AcquisitionSharePopup(eHiveAcquisitionShareType _type)
    {
        if( UnityEngine.Application.isEditor == true )
        {
            return;
        }
    }

    #region 인앱

    /// <summary>
    /// A null callback makes this return without initializing the store at all. Once initialized,
    /// later calls return true at once with a null ResultAPI. Otherwise IAP.initialize runs, every
    /// store type it lists is logged, and the flag is set on success so a failed attempt can be
    /// retried.
    /// </summary>
    public void InitializeInapp( Action<bool, ResultAPI> _complete )
    {
        if(_complete == null)
        {
            return;
        }
        if( m_initialized_inapp == true )
        {
            // The ResultAPI is null on this cached path, so callers must not read an error code
            // from it when the first argument is true.
            _complete(true, null);
            return;
        }

        UILoadingPanel.ShowUIHelper( eLoadingWaitType.WaitHiveSdkTimeout );

        IAP.initialize((__result, __iapTypeList) =>
        {
            UILoadingPanel.HideUIHelper();

            PrintLog("hive.IAP.initialize() callback result = " + __result.toString());

            StringBuilder result = new StringBuilder();
            result.AppendLine("iapTypeList");
            foreach ( IAPType type in __iapTypeList )
            {
                result.AppendLine(type.ToString());
            }
            PrintLog(result.ToString());

            if( __result.isSuccess() == true )
            {
                // The flag changes only on success, which keeps a failed initialization retryable.
                m_initialized_inapp = true;
            }

            _complete(__result.isSuccess(), __result);
        });
    }

    /// <summary>
    /// Requests shop info for the "DEFAULT" location. The returned shop is stored in
    /// SoulzData.hiveData.iapShop before the result is checked. The balance from the callback is
    /// not used, and a null callback is allowed.
    /// </summary>
    public void GetShopInfoInapp( Action<bool, ResultAPI> _oncomplete )
    {
        UILoadingPanel.ShowUIHelper( eLoadingWaitType.WaitHiveSdkTimeout );
        IAP.getShopInfo( "DEFAULT", ( __result, __iapShop, __balance) =>
        {
            UILoadingPanel.HideUIHelper();

            PrintLog("IAP.getShopInfo() callback result = " + __result.toString());
            
            SoulzData.hiveData.iapShop = __iapShop;

            if(_oncomplete != null)
            {
                _oncomplete(__result.isSuccess(), __result);
            }
        });
    }

    /// <summary>
    /// Buys the product by its gamePid. A null product returns false and a null ResultAPI at once.
    /// The purchased product and transaction id from the callback are not passed on; only the
    /// success flag and result are.
    /// </summary>
    public void PurchaseInapp(IAPProduct _iapProduct, Action<bool, ResultAPI> _oncomplete)
    {
        if(_iapProduct == null)
        {
            _oncomplete(false, null);
            return;
        }

        UILoadingPanel.ShowUIHelper( eLoadingWaitType.WaitHiveSdkTimeout );
        PrintLog( name + "::PurchaseInapp(), gamePid:" + _iapProduct.gamePid );

        IAP.purchase( _iapProduct.gamePid, ( __result, __iapProduct, __iapTransactionId ) =>
        {
            UILoadingPanel.HideUIHelper();
            
            PrintLog("IAP.purchase() callback result = " + __result.toString());

            if(_oncomplete != null)
            {
                _oncomplete(__result.isSuccess(), __result);
            }
        });
    }

    /// <summary>
    /// 복원 기능.
    /// </summary>
    /// <param name="_oncomplete">복원 성공이든 실패든 결과가 나오면 호출됨.</param>
    public void RestoreInapp( Action<bool, ResultAPI, TBL.DataTable.CashShop, string> _oncomplete )
    {
        // Off mobile the caller gets false, nulls and an empty transaction id, with no SDK call
        // and no loading panel.
        if( UnityEngine.Application.isMobilePlatform == false )
        {
            if( _oncomplete != null )
            {
                _oncomplete( false, null, null, string.Empty );
            }

            return;
        }

        UILoadingPanel.ShowUIHelper( eLoadingWaitType.WaitHiveSdkTimeout );

        // 복원 실패해도 결과가 나옵니다. 콜백 파라미터로 product list와 transaction id list가 리턴됩니다. 
        IAP.restore( ( __result, __productList, __iapTransactionIdList ) =>
        {
            UILoadingPanel.HideUIHelper();
            
            PrintLog( "IAP.restore() callback result = " + __result.toString() );

            TBL.DataTable.CashShop cashShopItem = null;

            if( __result.isSuccess() == true )
            {
                if( __productList.Count <= 0 )
                {
                    // 복구할 꺼리가 없음.
                }
                else
                {
                    // Only the first restored product is looked up in the cash shop data; for
                    // example, with two restorable products only the first one's cash-shop entry
                    // is reported.
                    cashShopItem = SoulzData.hiveData.FindCashShopItem( __productList.First() );
                }

                if( _oncomplete != null )
                {
                    string transactionId = string.Empty;

                    // Likewise only the first transaction id is passed on, and an empty list gives
                    // an empty string.
                    if( __iapTransactionIdList.Count > 0 )
                    {
                        transactionId = __iapTransactionIdList[ 0 ];
                    }

                    _oncomplete( __result.isSuccess(), __result, cashShopItem, transactionId );
                }
            }
            else
            {
                if( _oncomplete != null )
                {
                    // On failure the item is still null and the transaction id is empty, so
                    // callers get the same shape on both paths.
                    _oncomplete( __result.isSuccess(), __result, cashShopItem, string.Empty );
                }
            }
        });
    }
    #endregion // 인앱

    #region 트래킹

    /// <summary>
    /// 트래킹 초기화.
    /// 
    /// 트래킹 사용을 정하기 위해 초기화.
    /// </summary>
    /// <para>Initialize</para>
    public void InitTracker()
    {
        // Called from Initialize after the SDK starts; off mobile it leaves all trackers as they
        // are.
        if( UnityEngine.Application.isMobilePlatform == false )
        {
            return;
        }

        // Two tracker types are enabled and one is explicitly disabled, each by its own call.
        Analytics.setEnableTracker( TrackingType.TUNE, true );
        Analytics.setEnableTracker( TrackingType.PARTYTRACK, true );
        Analytics.setEnableTracker( TrackingType.ADJUST, false );
    }

    /// <summary>
    /// 트래킹.
    /// </summary>
    public void Tracking( string _eventName )
    {
        // Off mobile events are dropped silently; on device the event name is sent unchanged.
        if( UnityEngine.Application.isMobilePlatform == false )
        {
            return;
        }

        Analytics.sendEvent( _eventName );
    }
    #endregion // 트래킹

    #region API 에러 코드 처리

    /// <summary>
    /// Turns an SDK error code into "H" followed by its integer value; for an integer value of 7
    /// the text is "H7".
    /// </summary>
    public static string ErrorCodeToString( ResultAPI.ErrorCode _error_code )
    {
        return Util.Format( "H{0}", (int)_error_code );
    }

    /// <summary>
    /// Coupon error codes use the same "H" format, so they look the same as SDK error codes in
    /// messages.
    /// </summary>
    public static string ErrorCodeToString( eHiveErrorCoupon _error_code )
    {
        return Util.Format( "H{0}", (int)_error_code );
    }

    /// <summary>
    /// <para>
    /// code == ERR_CANCELED(-3000), 사용자 취소,
    /// code == ERR_INVALID_SESSION(-314), 세션 만료,
    /// code == ERR_NETWORK (-500) 일 때, 에러 메시지를 비워둠.
    /// </para>
    /// </summary>
    /// <param name="_popupErrorMsg">에러 메시지를 Toast로 보여줄건지 유무. 같이 리턴 될 에러 코드가 유저의 '취소'가 아니어야함.</param>
    /// <param name="_hiveErrorCode">하이브 에러코드</param>
    public void OnHiveLoginFailCommon( bool _popupErrorMsg, ResultAPI.ErrorCode _hiveErrorCode, string _localizedErrorMsg )
    {
        // Checks run in order: no popup requested, then a user cancel, and both return without
        // showing anything.
        if( _popupErrorMsg == false )
            return;

        if( _hiveErrorCode == ResultAPI.ErrorCode.CANCELED )
            return;

        string errMsg = string.Empty;

        // A localized message from the caller wins. Otherwise an invalid session gets a table
        // string without a code, a network error gets the network-unstable text plus the H code,
        // and every other code gets the login-fail text plus the H code.
        if( string.IsNullOrEmpty( _localizedErrorMsg ) == false )
        {
            errMsg = _localizedErrorMsg;
        }
        else if( _hiveErrorCode == ResultAPI.ErrorCode.INVALID_SESSION )
        {
            errMsg = TableUtil.GetString( 1200001051 );
        }
        else if( _hiveErrorCode == ResultAPI.ErrorCode.NETWORK )
        {
            errMsg = Util.Format( "{0} {1}", TableUtil.GetString( eStringID.NETWORK_UNSTABLE ), ErrorCodeToString( _hiveErrorCode ) );
        }
        else
        {
            errMsg = Util.Format( "{0} {1}", TableUtil.GetString( eStringID.LOGIN_FAIL ), ErrorCodeToString( _hiveErrorCode ) );
        }

        // The popup's answer is ignored; it only informs the user.
        UIPopUp_NetworkUnstable.ShowUIHelper( UIPopUp_NetworkUnstable.eOpenType.Ok, errMsg, (__ask_ret) =>
        {

        } );
    }

    /// <summary>
    /// In the login scene the server login success is handed to SoulzMain. In the lobby the game
    /// goes back to the login scene. In any other scene nothing happens.
    /// </summary>
    public void OnLoginSoulzServerSuccess( )
    {
        if( SoulzMain.IsActiveScene( SceneName.login ) )
        {
            SoulzMain.Instance.OnSoulzServerLoginSuccess( );
        }
        else if( SoulzMain.IsActiveScene( SceneName.lobby ) )
        {
            SoulzMain.Instance.ChangeScene( SceneName.login );
        }
    }

    #endregion // API 에러 코드 처리

}   // public class NewHiveManager
