/*
 * Drives the lobby training panel with its three hero training slots. InitOnce builds the slot
 * cells and wires the title and timer bar callbacks; ShowUI and ManagedRefresh then push each
 * slot's train state from SoulzData into its slot. Slot clicks record the selected slot number,
 * and the start, finish and tier-up requests all read that shared field. While the hero list or a
 * result popup is open, the panel hides itself with SetActive(false) and turns itself back on when
 * the popup or server reply returns. Most user callbacks first check EnableInput, so they are
 * ignored while loading or during an input delay.
 */
using System.Collections.Generic;
using UnityEngine;
using static Net;
using UnityEngine.UI;
using System;
using Edelweiss.Coroutine;
using TBL;
using TBL.DataTable;
using System.Linq;

public class UITrainPanel_new : UIPanelBase
{
    /// <summary>
    /// A slot reports one of these ids when clicked. OnClick_HeroSlot handles Ready, DuringTraining
    /// and Completed, and has no branch for Locked.
    /// </summary>
    public enum eHeroBarClickID
    {
        Locked,         // 잠김 아이디
        DuringTraining, // 훈련 중
        Completed,      // 훈련 완료
        Ready           // 준비 중
    }

    /// <summary>
    /// Slots call this with themselves and the click id. InitOnce binds it to OnClick_HeroSlot.
    /// </summary>
    public delegate void TrainHeroBarClick_Delegate(UITrainPanel_Slot _train_hero_bar, eHeroBarClickID _click_id);

    /// <summary>
    /// Set on every accepted slot click and read later by the async request methods. A "next train"
    /// after a result popup therefore reuses the last clicked slot. It stays at the enum default
    /// until the first click.
    /// </summary>
    private eTrainSlotNumber                                m_SelectedTrainNumber;     // 선택된 훈련소 넘버
    /// <summary>
    /// Filled in InitOnce with keys 1 to 3, matching the TrainingHeroBar_1..3 child objects.
    /// </summary>
    private Dictionary<eTrainSlotNumber, UITrainPanel_Slot> m_TrainSlotDic          = new Dictionary<eTrainSlotNumber, UITrainPanel_Slot>();
    private UITweenActivator                                m_TweenActivator;

    private bool                                            m_inited = false;

    public override void InitOnce()
    {
        // Stops repeat ShowUI calls from building the cells again. A second Dictionary.Add with
        // the same key would throw.
        if (m_inited) return;

        // UITweenActivator 캐싱
        m_TweenActivator = gameObject.GetComponent<UITweenActivator>();
        if (m_TweenActivator == null)
        {
            m_TweenActivator = gameObject.AddComponent<UITweenActivator>();
        }
        // Tweens are started explicitly by UpdateUI(true), which only ShowUI passes.
        m_TweenActivator.playOnEnable = false;

        for (int i = 1; i <= 3; ++i)
        {
            GameObject slot_obj = SoulzFactory.Instance.CreateUIcellObject(transform.Find("TrainingHeroBar_" + i), "UICell_TrainingHeroBar");
            slot_obj.SetActive(true);
            // The int loop index is cast to the slot enum, so each key matches the number in the
            // child object's name.
            m_TrainSlotDic.Add((eTrainSlotNumber)i, slot_obj.AddComponent<UITrainPanel_Slot>());
        }

        // Slots are initialised only after all three are created, each with its own key and the
        // shared click handler.
        foreach (var pair in m_TrainSlotDic)
        {
            pair.Value.InitOnce(pair.Key, OnClick_HeroSlot);
        }

        // Each timer bar and title bar callback is gated by EnableInput, so clicks during loading
        // or an input delay are dropped.
        CreateTimerBar().InitOnce(null, null, null, (_quickMenu) =>
        {
            if (EnableInput() == false)
                return;

            OnClick_QuickMenu(_quickMenu);
        });

        // The first two title actions both close the panel through OnClick_Exit.
        CreateTitleTop().InitOnce(new System.Action(() =>
        {
            if (EnableInput() == false)
                return;

            OnClick_Exit();
        }), new System.Action(() =>
        {
            if (EnableInput() == false)
                return;

            OnClick_Exit();
        }), (__marketMenu) =>
        {
            if (EnableInput() == false)
                return;

            PopUp_SoulCashPanel(__marketMenu);
        }, (int __helpId)=> 
        {
            if (EnableInput() == false)
                return;
            
            PopUp_HelpPanel(__helpId);
        }, null);

        m_inited = true;
    }

    /// <summary>
    /// Returns false while the loading UI is active or InputDelayManager has a pending delay, for
    /// example the 0.1 s delay set by OnClick_HeroSlot.
    /// </summary>
    private bool EnableInput()
    {
        if (UIManager.Instance.IsActiveLoadingUI() || InputDelayManager.Instance.HasDelay())
            return false;

        return true;
    }

    /// <summary>
    /// Hides the default lobby panel before showing this one through UIManager.
    /// </summary>
    public static void ShowUIHelper()
    {
        LobbyController.Instance.HideLobbyDefaultPanel();
        UIManager.Instance.ShowUI_N<UITrainPanel_new>();
    }

    public override void ShowUI(params object[] _params)
    {
        // InitOnce must run before UpdateUI, because UpdateUI iterates m_TrainSlotDic and uses
        // m_TweenActivator.
        InitOnce();
        base.ShowUI(_params);

        UpdateUI(true);
    }

    /// <summary>
    /// Runs after showing: it rebinds the tutorial exit button, sends quest update 23105, and
    /// handles a pending train shortcut.
    /// </summary>
    public override void ShowUI_PostProcess()
    {
        TutorialManager.Instance.ResetTutorialButton(eTutBtnID_Arg0.UITrainPanel_Exit, m_TitleTopPanel.GetExitButton());

        bool in_tutorial = TutorialManager.Instance.CheckTutorialExcute(eTutorialActivateLocation.LobbyTrainPanel);

        Net.Instance.Update_QuestUpdateType_0(23105, null);

        // A running train shortcut outside the tutorial presses Ready on the first empty slot
        // found. If no slot is empty, the shortcut is stopped.
        if ((in_tutorial == false) &&
            (LobbyController.Instance.shortcutProcesserTrain.IsPlaying() == true))
        {
            UITrainPanel_Slot __train_slot = m_TrainSlotDic.Values.ToList().Find(it=>it.IsEmptySlot());

            if ((in_tutorial == false) &&
                (__train_slot != null))
            {
                __train_slot.PressBtnReady();
            }
            else
                LobbyController.Instance.shortcutProcesserTrain.Stop();
        }
    }

    public override void ManagedRefresh()
    {
        // Refreshes slot states without replaying the open tween.
        UpdateUI(false);
    }

    private void UpdateUI(bool _playTween)
    {
        if (_playTween)
        {
            m_TweenActivator.ResetToBeginningAll();
            m_TweenActivator.PlayForwardAll();
        }

        m_TimerBarPanel.SetData(eTitleMenuID.Train);
        m_TitleTopPanel.SetData(eTitleMenuID.Train);

        // Text keys indexed by slot number. Index 0 is never read, because the keys only go from 1
        // to 3.
        int[] _table_key_name = { 0, 1100003113, 1100003114, 1100003115 };
        foreach (var pair in m_TrainSlotDic)
        {
            eTrainState _state = SoulzData.GetTrainState(pair.Key);
            pair.Value.SetData(_state);

            // Slot 2, for example, reads _table_key_name[2] for its Ready label text.
            pair.Value.transform.FindChild<UnityEngine.UI.Text>("Ready/AltarNum_text").text = TableUtil.GetString(_table_key_name[(int)pair.Key]);
        }
        
    }

    public override void HideUI()
    {
        // Clears the training notification before hiding, then tells the lobby that this panel
        // closed.
        NotifyManager.Instance.RemoveNotify(eNotifyType.Train);
        base.HideUI();
        LobbyController.Instance.OnHideUI(this);
    }

    private void OnClick_Exit()
    {
        HideUISelf();
    }

    /// <summary>
    /// Sends the tier-up request for the selected slot. Its reply feeds the same result popup as a
    /// normal train end.
    /// </summary>
    public void ReqTierUpBuyAllTrain(Net.CardData _card_data)
    {
        int __slot_number = (int)m_SelectedTrainNumber;
        Net.Instance.ReqTierUpByAllTrain(__slot_number, _card_data.uid, OnReply_TierUpByAllTrain);
    }

    public void OnReply_TierUpByAllTrain(Net.CardData _card_data_prev, Net.TierUpByAllTrainAck _ack)
    {
        OnReply_ReqTrainEnd(_card_data_prev, _ack.card, _ack.get_item);
    }

    /// <summary>
    /// Returns without a message when the card can't train, no slot has been selected yet (the
    /// value is 0 or less), or the card uid isn't found in SoulzData.
    /// </summary>
    public void ReqTrainStart(Net.CardData _card_data)
    {
        HeroTrainableResult __result;
        GameUtil.CanTrainableCard(_card_data, out __result);
        if (__result.state != eTrainableState.CanTrain)
            return;

        if ((int)m_SelectedTrainNumber <= 0)
        {
            return;
        }

        CardData cardData = SoulzData.FindCard(_card_data.uid);
        if (cardData == null)
        {
            return;
        }
        
		Net.Instance.ReqTrainStart(_card_data.uid, (int)m_SelectedTrainNumber, OnReply_ReqTrainStart);		
    }

    public void OnReply_ReqTrainStart(bool _success, int _train_index)
    {
        // 훈련 후 훈련소 결과 화면에서 영웅 배치 화면으로 넘어오는 현상 때문에 추가
        this.gameObject.SetActive(true);

        if (false == _success)
        {
            return;
        }

        // Only a slot number present in the dictionary updates its slot. Any other index is
        // ignored.
        eTrainSlotNumber cur_train_number = (eTrainSlotNumber)(_train_index);
        if (m_TrainSlotDic.ContainsKey(cur_train_number))
        {
            m_TrainSlotDic[cur_train_number].UpdateUI_TrainStart();
        }
    }

    private void OnClick_HeroSlot(UITrainPanel_Slot _train_bar, eHeroBarClickID _click_id)
    {
        if(EnableInput() == false)
            return;

        // The 0.1 s delay makes EnableInput reject a second tap that arrives right after this one.
        InputDelayManager.Instance.SetDelay(0.1f);

        m_SelectedTrainNumber = _train_bar.GetTrainNumber();

        // Ready hides the panel and opens the hero list in training mode. The panel is shown again
        // when that list returns a result.
        if (_click_id == eHeroBarClickID.Ready)
        {
            gameObject.SetActive(false);
            UIPopUp_HeroList.ShowUIHelper(UIPopUp_HeroList.eGridType.HeroTrainList
                                        , eHeroSortType.HeroPieces_Descending
                                        , eUnion.None, true, false, true
                                        , (__result) =>
            {
                gameObject.SetActive(true);
            });
        }
        else if (_click_id == eHeroBarClickID.DuringTraining)
        {
            // The stone price is derived from the slot's remaining seconds at the moment of the
            // click.
            double remain_time = _train_bar.GetRemainTimeListener().GetCurrentRemainTime();
            int price_stone = GameUtil.SoulTimeSecond_To_SoulStone(remain_time);
            UIPopUp_AskPanel_General.eOpenType __ask_type;
            // If the charged soul time covers the remaining time, the popup offers to spend that
            // time. Otherwise it offers to reduce time. For example, 600 s remaining with 900 s
            // charged gives BuyStone_Or_BuyTime, and with 300 s charged gives
            // BuyStone_Or_BuyReduceTime.
            if (SoulTimeBaseListener.Instance.GetChargedTotalSeconds() >= remain_time)
            {
                __ask_type = UIPopUp_AskPanel_General.eOpenType.BuyStone_Or_BuyTime;
            }
            else
            {
                __ask_type = UIPopUp_AskPanel_General.eOpenType.BuyStone_Or_BuyReduceTime;
            }

            // Hot time is active when a TRAIN_COST entry exists. Its application_figures adjusts
            // the stone price as a percentage.
            Net.Hottime hd = SoulzData.GetHotTime(DefineValue.HotTime.TRAIN_COST);
            bool isHottime = hd != null;

            UIPopUp_AskPanel_General.ShowUIHelper(__ask_type
                                                , TableUtil.GetString(1200002004)
                                                , remain_time, price_stone
                                                , (ePopUpAskResult __ask_result) =>
                                                {
                                                    if (__ask_result == ePopUpAskResult.BuyStone)
                                                    {
                                                        // The price is recomputed when the choice is made,
                                                        // because the remaining time kept falling while the
                                                        // popup was open.
                                                        long __price = GameUtil.SoulTimeSecond_To_SoulStone(_train_bar.GetRemainTimeListener().GetCurrentRemainTime());
                                                        if (isHottime)
                                                        {
                                                            // With a price of 120 and an application_figures of
                                                            // 20, the new price is round(120 × 120 / 100) = 144.
                                                            // A value of −10 gives 108.
                                                            __price = (int)Math.Round(__price * (100 + hd.application_figures) / 100f);
                                                        }
                                                        // The end request is sent only when this check
                                                        // returns true.
                                                        bool __is_enough = GameUtil.CanBuy_And_ShowGotoCashShopPopup(PriceType.Stone, __price, PopUp_SoulCashPanel);
                                                        if (__is_enough)
                                                        {
                                                            // The BuyStone branch sends true for the first flag,
                                                            // BuyTime sends true for the second, and the
                                                            // Completed branch sends both as false.
                                                            Net.Instance.ReqTrainEnd((int)m_SelectedTrainNumber, true, false, OnReply_ReqTrainEnd);
                                                        }
                                                    }
                                                    else if (__ask_result == ePopUpAskResult.BuyTime)
                                                    {
                                                        Net.Instance.ReqTrainEnd((int)m_SelectedTrainNumber, false, true, OnReply_ReqTrainEnd);
                                                    }
                                                    else if (__ask_result == ePopUpAskResult.BuyUseSoulTime)
                                                    {
                                                        // Soul time is used on this slot's use type, and
                                                        // then every managed UI is refreshed.
                                                        Net.Instance.UseSoulTime(GameUtil.ToSoulTimeUseType(_train_bar.GetTrainNumber()), () =>
                                                        {
                                                            UIManager.Instance.ManagedRefresh();
                                                        });
                                                    }
                                                });
            // Gets the ask panel that was just shown, so a live price updater can be attached to
            // it.
            UIPopUp_AskPanel_General __askPanel = UIManager.Instance.GetUI_N<UIPopUp_AskPanel_General>();
            // 가격 레이블 업데이트 함수
            __askPanel.UpdateSoulTimePrice((ref double _price_soul_time, ref int _price_soul_stone) =>
            {
                if (__ask_type == UIPopUp_AskPanel_General.eOpenType.BuyStone_Or_BuyTime)
                {
                    _train_bar.GetRemainTimeListener().UpdateProcess();
                    _price_soul_time = _train_bar.GetRemainTimeListener().GetCurrentRemainTime();
                }
                else if (__ask_type == UIPopUp_AskPanel_General.eOpenType.BuyStone_Or_BuyReduceTime)
                {
                    SoulTimeBaseListener.Instance.UpdateProcess();
                    _price_soul_time = SoulTimeBaseListener.Instance.GetChargedTotalSeconds();
                }
                _price_soul_stone = GameUtil.SoulTimeSecond_To_SoulStone(_train_bar.GetRemainTimeListener().GetCurrentRemainTime());
                if (isHottime)
                {
                    _price_soul_stone = (int)Math.Round(_price_soul_stone * (100 + hd.application_figures) / 100f);
                }
            });
            __askPanel.setHottimeButton(isHottime);
        }
        else if (_click_id == eHeroBarClickID.Completed)
        {
            // A finished slot ends without any payment flag.
            Net.Instance.ReqTrainEnd((int)m_SelectedTrainNumber, false, false, OnReply_ReqTrainEnd);
        }
    }

    private void OnReply_ReqTrainEnd(Net.CardData _card_data_prev, Net.CardData _card_data_curr, Net.ItemData _getItem)
    {
        // The panel stays hidden while the result popup is open. OnUIPopUp_TrainResult decides
        // whether to show it again.
        gameObject.SetActive(false);
        UIPopUp_TrainResult.ShowUIHelper(_card_data_prev, _card_data_curr, _getItem, OnUIPopUp_TrainResult);
    }

    void OnUIPopUp_TrainResult(UIPopUp_TrainResult.eResult __popup_result, Net.CardData _card_data)
    {
        // ClickTierUp leaves the panel hidden until OnReply_ReqTierUp runs. The other handled
        // results reactivate it here.
        if (__popup_result == UIPopUp_TrainResult.eResult.ClickNextGeneralTrain)
        {
            // "Next train" starts the returned hero in the same selected slot; the panel is shown
            // first because ReqTrainStart may return early.
            gameObject.SetActive(true);
            ReqTrainStart(_card_data);
        }
        else if ((__popup_result == UIPopUp_TrainResult.eResult.ClickGeneralTrain) ||
                 (__popup_result == UIPopUp_TrainResult.eResult.ClickSkip))
        {
            gameObject.SetActive(true);
        }
        else if (__popup_result == UIPopUp_TrainResult.eResult.ClickTierUp)
        {
            if (_card_data != null)
                Net.Instance.ReqTierUp(_card_data, OnReply_ReqTierUp);
        }
    }

    private void OnReply_ReqTierUp(bool _success, Net.CardData _cardData)
    {
        // On a failed tier-up the panel is shown again at once. On success it reappears only after
        // the tier-up result popup closes.
        if (_success == false)
        {
            gameObject.SetActive(true);
            return;
        }

        UIPopUp_TierUpResult.ShowUIHelper(_cardData, () =>
        {
            gameObject.SetActive(true);
        });               
    }

    public static bool CanTrainOpen(eTrainSlotNumber _train_number)
    {
        // The first slot always returns false. The second and third slots look up grade rows 2 and
        // 3.
        if (_train_number == eTrainSlotNumber._1st)
            return false;
        
        int __open_grade = -1;
        if (_train_number == eTrainSlotNumber._2nd)
            __open_grade = 2;
        else if (_train_number == eTrainSlotNumber._3rd)
            __open_grade = 3;

        Grade __data = TBL.Container<TBL.DataTable.GradeManager, TBL.DataTable.Grade, int>.GetData(__open_grade);
        if (__data == null)
            return false;

        // The slot counts as open when the user's grade is at least that row's AltarOpenGrade. A
        // missing row counts as closed.
        return (SoulzData.mainData.t_user.user_grade >= __data.AltarOpenGrade);
    }

    public static int GetTrainOpenCost(eTrainSlotNumber _train_number)
    {
        // Returns −1 when no grade row exists for the slot number. Otherwise it returns that row's
        // OpenAltar value.
        int train_open_cost = -1;

        TBL.DataTable.Grade grade = TBL.Container<TBL.DataTable.GradeManager, TBL.DataTable.Grade, int>.GetData((int)_train_number);
        if (grade == null)
        {
            return train_open_cost;
        }

        train_open_cost = grade.OpenAltar;
        return train_open_cost;
    }

    /// <summary>
    /// Collection hides the panel, opens the hero list in collection mode, and shows the panel
    /// again when the list returns. Temple uses the lobby shortcut instead.
    /// </summary>
    private void OnClick_QuickMenu(UITimerBar_comp.eQuickMenu _menu)
    {
        if (_menu == UITimerBar_comp.eQuickMenu.Collection)
        {
            gameObject.SetActive(false);
            UIPopUp_HeroList.ShowUIHelper(UIPopUp_HeroList.eGridType.HeroCollectionList, eHeroSortType.HeroPieces_Descending, eUnion.None, false, false, true
                                            , (__result) =>
                                            {
                                                gameObject.SetActive(true);
                                            });
        }
        else if (_menu == UITimerBar_comp.eQuickMenu.Temple)
        {
            LobbyController.Instance.Shortcut(LobbyMenu.Temple);
        }
    }
}
