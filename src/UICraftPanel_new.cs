/*
 * Runs the craft panel, which holds one slot for each craft type. InitOnce, reached through
 * ShowUI, builds a UICell_CraftBar under each CraftBar_ anchor, attaches a UICraftPanel_Slot to it
 * and routes its clicks to OnClick_CraftBar. OnClick_CraftBar opens a slot, starts a craft,
 * finishes one early or collects it, through Net requests and pop-ups. Server callbacks, ShowUI
 * and ManagedRefresh each end in UpdateUI, which replays the tweens and pushes each slot's state
 * from SoulzData into its slot. After the panel is shown, a coroutine waits for a quest update,
 * starts the free treasure craft if that slot is empty, and then checks for tutorials.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Edelweiss.Coroutine;
using UnityEngine;
using UnityEngine.UI;

public class UICraftPanel_new : UIPanelBase
{
    /// <summary>
    /// Every UpdateUI replays these tweens from the start, which is why InitOnce turns playOnEnable
    /// off.
    /// </summary>
    private UITweenActivator        m_TweenActivator;

    /// <summary>
    /// Kept so ShowUI_PostProcess can stop the previous run before starting a new one.
    /// </summary>
    private SafeCoroutine           m_coShowUI_PostProcess;

    /// <summary>
    /// Keyed by slot type. Filled once in InitOnce, then read by UpdateUI and ExplicitDestroy.
    /// </summary>
    private Dictionary<eCraftSlotType, UICraftPanel_Slot> m_CraftSlotDic = new Dictionary<eCraftSlotType, UICraftPanel_Slot>();

    /// <summary>
    /// ShowUI calls InitOnce every time the panel is shown; this flag makes the setup run only the
    /// first time.
    /// </summary>
    private bool m_inited = false;
    public override void InitOnce()
    {
        if (m_inited == true)
        {
            return;
        }

        m_TweenActivator = gameObject.GetComponent<UITweenActivator>();
        m_TweenActivator.playOnEnable = false;

        // Walks the integer values from FreeTreasure to Crafting inclusive. Each value names its
        // anchor, CraftBar_ followed by the number, and is cast back to the slot type used as the
        // dictionary key.
        for (int craft_type = (int)eCraftSlotType.FreeTreasure; craft_type <= (int)eCraftSlotType.Crafting; ++craft_type)
        {
            GameObject obj = SoulzFactory.Instance.CreateUIcellObject(transform.Find("CraftBar_" + craft_type), "UICell_CraftBar");
            obj.SetActive(true);

            m_CraftSlotDic.Add((eCraftSlotType)craft_type, obj.AddComponent<UICraftPanel_Slot>());
        }

        // Slots are initialised only after all of them exist. Each one is told its own key and
        // reports clicks to OnClick_CraftBar.
        foreach (var slot in m_CraftSlotDic)
        {
            slot.Value.InitOnce(slot.Key, OnClick_CraftBar);
        }


        {
            // The timer bar is given only the quick-menu callback.
            this.CreateTimerBar().InitOnce(null, null, null, OnClick_QuickMenu);
        }

        // Both exit callbacks of the title bar close the panel.
        this.CreateTitleTop()
            .InitOnce(this.OnClick_Exit, this.OnClick_Exit, PopUp_SoulCashPanel, this.PopUp_HelpPanel, null);


        m_inited = true;
    }

    /// <summary>
    /// One ID for each slot subtree; each slot button sends exactly one of them.
    /// </summary>
    public enum eCraftBarClickID { Locked, OpenSlot, DuringCrafting, Completed, Ready }
    /// <summary>
    /// Locked clicks do nothing, and so do OpenSlot clicks while CanCraftOpen returns false. Every
    /// action that changes state waits for its server callback before refreshing.
    /// </summary>
    private void OnClick_CraftBar(UICraftPanel_Slot _craft_bar, eCraftBarClickID _click_id)
    {
        UICraftPanel_Slot craft_bar = _craft_bar;
        eCraftSlotType craft_type = craft_bar.GetCraftType();

        if (_click_id == eCraftBarClickID.OpenSlot && CanCraftOpen(craft_type) == true)
        {//모든 조건이 맞았을 때만, 열 수 있다.
            // Only Extraction and Crafting can be opened; CanCraftOpen already returns false for
            // FreeTreasure.
            if (craft_type == eCraftSlotType.Extraction ||
                craft_type == eCraftSlotType.Crafting)
            {
                string __content = TableUtil.GetString(eStringID.CRAFT_SLOT_OPEN_MSG);
                // Opening costs stones only, so the soul time price is zero. GetCraftOpenCost
                // gives -1 when the grade row is missing.
                double __price_soul_time = 0;
                int __price_soul_stone = GetCraftOpenCost(craft_bar.GetCraftType());
                UIPopUp_AskPanel_General.ShowUIHelper(UIPopUp_AskPanel_General.eOpenType.BuyStone_Or_BuyTime,
                    __content, __price_soul_time, __price_soul_stone, (__ask_result) =>
                    {
                        bool __is_okay_to_process = false;
                        // Any answer other than BuyStone leaves the flag false, and then no
                        // request is sent. With BuyStone, the open request goes out only if the
                        // affordability check returns true.
                        if (__ask_result == ePopUpAskResult.BuyStone)
                        {
                            __is_okay_to_process = GameUtil.CanBuy_And_ShowGotoCashShopPopup(
                                PriceType.Stone, __price_soul_stone,
                                PopUp_SoulCashPanel);
                        }

                        if (__is_okay_to_process == true)
                        {
                            Net.Instance.ReqCraftOpen(craft_type, () =>
                                {
                                    // The callback refreshes the clicked slot from the updated
                                    // SoulzData, then runs the full UpdateUI, then fires the
                                    // open-success tutorial trigger.
                                    var craft_state = SoulzData.GetCraftState(craft_type);
                                    craft_bar.SetData(craft_state);
                                    UpdateUI();

                                    TutorialManager.Instance.CheckTutorialExcute(eTutorialActivateLocation.LobbyCraftPanelCraftOpenSuccess);
                                });
                        }
                    });
            }
        }
        else if (_click_id == eCraftBarClickID.Ready)
        {
            if (craft_type == eCraftSlotType.FreeTreasure)
            {
                // The free treasure slot starts without an item choice.
                Net.Instance.ReqCraftStart_FreeTreasure(() =>
                    {
                        UpdateUI();
                    });
            }
            else
            {
                UIPopUp_ItemSelect.eOpenType __select_item_type = UIPopUp_ItemSelect.eOpenType.None;
                if (craft_type == eCraftSlotType.Extraction)
                {
                    __select_item_type = UIPopUp_ItemSelect.eOpenType.Extraction;
                }
                else if (craft_type == eCraftSlotType.Crafting)
                {
                    __select_item_type = UIPopUp_ItemSelect.eOpenType.Crafting;
                }

                this.gameObject.SetActive(false);   // HACK: 템 선택 팝업에서 아이템 종류 눌렀을 때, Lobby 하단바 버튼에 대한 ignore 해야해서 임시로 꺼 놓음.
                UIPopUp_ItemSelect.ShowUIHelper(__select_item_type, (__select_result, __selected_item_tid, __selected_item_count) =>
                    {
                        // The panel is turned back on for every result, a cancel included, before
                        // the Yes check.
                        this.gameObject.SetActive(true);

                        if (__select_result == UIPopUp_ItemSelect.eSelectResult.Yes)
                        {
                            // The chosen item ID and count go to the server, and the panel
                            // refreshes only in its callback.
                            Net.Instance.ReqCraftStart(craft_type, __selected_item_tid, __selected_item_count, () =>
                                {
                                    UpdateUI();
                                });
                        }
                    });
            }
        }
        else if (_click_id == eCraftBarClickID.DuringCrafting)
        {
            // The early-finish price comes from the slot's live countdown: its remaining seconds
            // and their stone equivalent.
            double __remain_soul_time = craft_bar.GetRemainTimeListener().GetCurrentRemainTime();
            int __remain_soul_stone = GameUtil.SoulTimeSecond_To_SoulStone(__remain_soul_time);

            string __soul_time_ask_msg = TableUtil.GetString(1200002011);

            UIPopUp_AskPanel_General.eOpenType __ask_type;

            // If the charged soul time covers the remaining time, the pop-up offers to spend it;
            // otherwise it offers to reduce the time. For example, 600 charged seconds against 450
            // remaining selects BuyStone_Or_BuyTime.
            if (SoulTimeBaseListener.Instance.GetChargedTotalSeconds() >= __remain_soul_time)
            {//충전된 소울타임으로 대체 가능
                __ask_type = UIPopUp_AskPanel_General.eOpenType.BuyStone_Or_BuyTime;
            }
            else
            {
                __ask_type = UIPopUp_AskPanel_General.eOpenType.BuyStone_Or_BuyReduceTime;
            }

            UIPopUp_AskPanel_General.ShowUIHelper(__ask_type, __soul_time_ask_msg,
                __remain_soul_time, __remain_soul_stone, (__ask_result) =>
                {
                    if (__ask_result == ePopUpAskResult.BuyStone)
                    {
                        // The stone cost is worked out again when the player answers, because the
                        // countdown kept running while the pop-up was open.
                        long total_stone = GameUtil.SoulTimeSecond_To_SoulStone(craft_bar.GetRemainTimeListener().GetCurrentRemainTime());

                        bool __is_okay_to_process = GameUtil.CanBuy_And_ShowGotoCashShopPopup(
                            PriceType.Stone, total_stone,
                            PopUp_SoulCashPanel);

                        if (__is_okay_to_process == true)
                        {
                            // The two flags are true and false when paying stones, false and true
                            // when paying soul time, and both false when collecting a finished
                            // craft.
                            Net.Instance.ReqCraftEnd(craft_type, true, false, (__itemData) =>
                                {
                                    UpdateUI();
                                    OnCraftEnd_Success(__itemData);
                                });
                        }
                    }
                    else if (__ask_result == ePopUpAskResult.BuyTime)
                    {
                        Net.Instance.ReqCraftEnd(craft_type, false, true, (__itemData) =>
                            {
                                UpdateUI();
                                OnCraftEnd_Success(__itemData);
                            });
                    }
                    else if (__ask_result == ePopUpAskResult.BuyUseSoulTime)
                    {
                        // Spending soul time only refreshes the panel; no reward pop-up follows.
                        Net.Instance.UseSoulTime(GameUtil.ToSoulTimeUseType(craft_type), () =>
                            {
                                UpdateUI();
                            });
                    }
                });

            // Registers a price updater on the pop-up just shown. Each branch ticks its listener
            // before reading it, so the soul time follows either the charged soul time or the
            // slot's remaining time, depending on the offer. The stone price always follows the
            // slot's remaining time.
            UIManager.Instance.GetUI_N<UIPopUp_AskPanel_General>().UpdateSoulTimePrice(
                (ref double _price_soul_time, ref int _price_soul_stone) =>
                {
                    if (__ask_type == UIPopUp_AskPanel_General.eOpenType.BuyStone_Or_BuyReduceTime)
                    {
                        SoulTimeBaseListener.Instance.UpdateProcess();
                        _price_soul_time = SoulTimeBaseListener.Instance.GetChargedTotalSeconds();
                    }
                    else if (__ask_type == UIPopUp_AskPanel_General.eOpenType.BuyStone_Or_BuyTime)
                    {
                        craft_bar.GetRemainTimeListener().UpdateProcess();
                        _price_soul_time = craft_bar.GetRemainTimeListener().GetCurrentRemainTime();
                    }

                    _price_soul_stone = GameUtil.SoulTimeSecond_To_SoulStone(craft_bar.GetRemainTimeListener().GetCurrentRemainTime());
                });
        }
        else if (_click_id == eCraftBarClickID.Completed)
        {
            Net.Instance.ReqCraftEnd(craft_type, false, false, (__itemData) =>
                {
                    UpdateUI();
                    OnCraftEnd_Success(__itemData);
                });
        }
    }

    /// <summary>
    /// Shows rewards only for a non-empty list. When that pop-up closes, the free treasure craft is
    /// restarted if its slot is empty.
    /// </summary>
    void OnCraftEnd_Success(List<Net.RewardData> _itemDataList)
    {
        if (_itemDataList == null || _itemDataList.Count <= 0)
        {
            return;
        }
        UIPopUpAward_Small_New.ShowUIHelper(_itemDataList, TableUtil.GetString(1000013147), string.Empty, 0,
            () =>
            {
                Util.StartSafeCoroutine(LobbyController.Instance, coAutoCraftFreeTresure());
            });
    }

    public static void ShowUIHelper()
    {
        // The lobby's default panel is hidden before this panel is shown.
        LobbyController.Instance.HideLobbyDefaultPanel();
        UIManager.Instance.ShowUI_N<UICraftPanel_new>();
    }

    public override void ShowUI(params object[] _params)
    {
        // InitOnce runs before the base ShowUI so the slots exist by the time of the first
        // UpdateUI.
        InitOnce();

        base.ShowUI();

        UpdateUI();
    }

    public override void ShowUI_PostProcess()
    {
        // Stopping the stored coroutine first keeps two post-process runs from overlapping if the
        // panel is shown again quickly.
        Util.StopSafeCoroutine(LobbyController.Instance, m_coShowUI_PostProcess);
        m_coShowUI_PostProcess = Util.StartSafeCoroutine(LobbyController.Instance, coShowUI_PostProcess());
    }

    IEnumerator coShowUI_PostProcess()
    {
        //api 완료 대기
        bool api_complete = false;
        // The flag is checked once per frame, so the auto craft and the tutorial check run only
        // after this callback has fired.
        Net.Instance.Update_QuestUpdateType_0(23107, () =>
            {
                api_complete = true;
            });
        while (!api_complete)
        {
            yield return null;
        }


        //자동 제조
        yield return Util.StartSafeCoroutine(LobbyController.Instance, coAutoCraftFreeTresure());

        //튜토리얼 체크
        TutorialManager.Instance.CheckTutorialExcute(eTutorialActivateLocation.LobbyCraftPanel);
    }

    /// <summary>
    /// Does nothing unless the free treasure slot is Empty. Otherwise it requests a start and
    /// yields frame by frame until the callback has refreshed the panel.
    /// </summary>
    IEnumerator coAutoCraftFreeTresure()
    {
        if (SoulzData.GetCraftState(eCraftSlotType.FreeTreasure) == eCraftState.Empty)
        {
            bool api_complete = false;
            Net.Instance.ReqCraftStart_FreeTreasure(() =>
                {
                    api_complete = true;
                    UpdateUI();
                });
            while (!api_complete)
            {
                yield return null;
            }
        }
    }

    public override void ManagedRefresh()
    {
        base.ManagedRefresh();

        UpdateUI();
    }




    /// <summary>
    /// UI를 파라미터에 맞게 갱신.
    /// </summary>
    private void UpdateUI()
    {
        // Tweens restart on every refresh, after each server callback as well.
        m_TweenActivator.ResetToBeginningAll();
        m_TweenActivator.PlayForwardAll();

        {
            m_TimerBarPanel.SetData(eTitleMenuID.Craft);
            m_TitleTopPanel.SetData(eTitleMenuID.Craft);
        }

        {
            // Both arrays are indexed by each slot type's integer value, so those values must lie
            // between 0 and 3.
            int[] Num_TID = { 0, 1100003004, 1100003012, 1100003013 };
            int[] Des_TID = { 0, 1100003017, 1100003010, 1100003011 };

            foreach (var craft_info in m_CraftSlotDic)
            {
                // The state is read fresh for each slot and passed to SetData, which also
                // re-initialises the hammer animation and the tutorial registration.
                var craft_state = SoulzData.GetCraftState(craft_info.Key);
                craft_info.Value.SetData(craft_state);

                // The Ready texts are looked up on every refresh rather than cached.
                Text TableNum_Text = craft_info.Value.transform.FindChild<Text>("Ready/TableNum_text");
                Text Des_Text = craft_info.Value.transform.FindChild<Text>("Ready/Des_text");

                TableNum_Text.text = TableUtil.GetString(Num_TID[(int)craft_info.Key]);
                Des_Text.text = TableUtil.GetString(Des_TID[(int)craft_info.Key]);
            }
        }
    }

    public override void HideUI()
    {
        // The craft notification is cleared before the base hide runs and before the lobby
        // controller is told.
        NotifyManager.Instance.RemoveNotify(eNotifyType.Craft);

        base.HideUI();

        LobbyController.Instance.OnHideUI(this);
    }

    /// <summary>
    /// 종료
    /// </summary>
    public void ExitProcess()
    {
        HideUISelf();
    }

    public override void OnEscapeKeyPress()
    {
        ExitProcess();
    }

    void OnClick_Exit()
    {
        ExitProcess();
    }

    /// <summary>
    /// 초재료/초가루 제조 가능 여부 체크
    /// </summary>
    /// <param name="_craft_type"></param>
    /// <returns></returns>
    public static bool CanCraftOpen(eCraftSlotType _craft_type)
    {
        // The user's grade is compared with TableOpenGrade in grade row 2 for Extraction or row 3
        // for Crafting; FreeTreasure is never openable. The slot's Locked view and the OpenSlot
        // click both depend on this result.
        if (_craft_type == eCraftSlotType.FreeTreasure)
        {//초인 슬롯은 실행 불가능

            return false;
        }

        int table_grade_index = -1;
        if (_craft_type == eCraftSlotType.Extraction)
        {
            table_grade_index = 2;
        }
        else if (_craft_type == eCraftSlotType.Crafting)
        {
            table_grade_index = 3;
        }

        var craft_open_data = TBL.Container<TBL.DataTable.GradeManager, TBL.DataTable.Grade, int>.GetData(table_grade_index);
        return (SoulzData.mainData.t_user.user_grade >= craft_open_data.TableOpenGrade);
    }

    static public int GetCraftOpenCost(eCraftSlotType _craft_type)
    {
        // Returns OpenTable from the grade row keyed by the slot type's integer value, or -1 when
        // that row is missing.
        int ret_cost = -1;

        int table_open_index = (int)_craft_type;
        var craft_open_data = TBL.Container<TBL.DataTable.GradeManager, TBL.DataTable.Grade, int>.GetData(table_open_index);
        if (craft_open_data != null)
        {
            ret_cost = craft_open_data.OpenTable;
        }
        return ret_cost;
    }


    void OnClick_QuickMenu(UITimerBar_comp.eQuickMenu _menu)
    {
        // Only the inventory entry is handled. The panel is hidden while the inventory is open and
        // shown again when it closes.
        if (_menu == UITimerBar_comp.eQuickMenu.Inven)
        {
            this.gameObject.SetActive(false);   // HACK: 아이템 선택 팝업에서 아이템 종류 눌렀을 때, Lobby 하단바 버튼에 대한 ignore 해야해서 임시로 꺼 놓음.
            UIInventoryPanel_New.ShowUIHelper(UIInventoryPanel_New.eOpenType.Craft, () =>
                {
                    this.gameObject.SetActive(true);
                });
        }
    }

    public override void ExplicitDestroy()
    {
        // Destroys each slot's hammer, since the hammers live outside the panel hierarchy.
        m_CraftSlotDic.Values.ToList().ForEach(_it => _it.ExplicitDestroy());
    }

}
