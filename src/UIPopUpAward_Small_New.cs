/*
 * Shows a reward popup that lists earned items, optionally after a chest-opening animation. Static
 * helpers turn a cash-shop purchase, a quest reward or achievement rewards into a list of
 * Net.RewardData. They pass that list, with a title, message, box tid and close callback, through
 * UIManager to ShowUI. ShowUI builds hidden item views and starts a coroutine that reveals them.
 * Items appear one after another, or, for box type 10, one per button press next to a row of small
 * icons. The coroutines and click handlers share isDelayActive and m_coroutine, so a click during
 * a reveal finishes it instead of closing the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
///아이템 획득 팝업시에 보여주는 UI - Small 연출
public class UIPopUpAward_Small_New : UIPopupBase
{
    /// <summary>
    /// Seconds allowed for the chest animation before items start appearing; it is also part of
    /// every gacha reveal wait (BOX_OPEN_TIME + ItemGetDelay).
    /// </summary>
    const float BOX_OPEN_TIME = 1.7f;

    [SerializeField]
    protected bool isHero;

    /// <summary>
    /// Replaced on each ShowUI by the list passed as the first parameter.
    /// </summary>
    List<Net.RewardData> m_rewardList = new List<Net.RewardData>();

    int m_ItemTid;
    int m_ItemCount;
    protected Transform m_AwardItemRoot;
    ScrollRect m_scrollRect;
    
    /// <summary>
    /// Large item views, one per reward, created hidden in ShowUI and destroyed by
    /// DestoryAwardItem; the coroutines and click handlers only toggle their visibility.
    /// </summary>
    protected List<UIAwardItem_N> m_AwardItems = new List<UIAwardItem_N>();
    
    Text m_Title = null;
    Text m_ConfirmText = null;
    protected Transform m_AwardItemSmallRoot;
	/// <summary>
	/// Small icons are built only in box type 10 mode, in the same order as m_AwardItems, so
	/// GachaActiveItem can index both lists with the same i.
	/// </summary>
	List<UIAwardItem_N> m_AwardItems_Small = new List<UIAwardItem_N>();
    
    UITweenActivator m_Tween = null;
    UISoulzButton m_btnOK = null;
    GameObject m_btnOK_Root = null;
	GameObject m_btnSkip_Root = null;
    GameObject m_skipText = null;
	GameObject m_10Gacha_Root = null;
    GameObject m_cashInfoText = null;
    //UIPopup창 닫을때의 콜백
    Action onHideCallback = null;

    Animation openChestAnim = null;
    
    private bool    m_Inited = false;

    public override void InitOnce()
    {
        // ShowUI calls InitOnce on every show; the flag limits the lookups, the added
        // UITweenActivator and the listener registrations to one pass, so buttons never gain
        // duplicate handlers.
        if(m_Inited) return;
        
        m_btnOK_Root = transform.Find("Ok").gameObject;
        m_10Gacha_Root = transform.Find("10Gacha").gameObject;
        m_btnSkip_Root = transform.Find("10Gacha/Skip_button").gameObject;
        m_skipText = transform.Find("10Gacha/AllOpen_text").gameObject;
        transform.FindChild<UISoulzButton>("10Gacha/BT_Ok_button/btn_Area").onClick.AddListener(OnClickGachaBtn);
        transform.FindChild<UISoulzButton>("10Gacha/Skip_button/btnArena").onClick.AddListener(OnClickGachaSkipBtn);

        m_btnOK = transform.FindChild<UISoulzButton>("Ok/BT_Ok_button/btn_Area");
        m_btnOK.onClick.AddListener(OnClickBtn);
        // The close button shares OnClickBtn with OK, so closing during a reveal first shows all
        // items instead of hiding the popup.
        transform.FindChild<UISoulzButton>("Close_button/btn_Area").onClick.AddListener(OnClickBtn);

        m_AwardItemRoot = transform.Find("Scroll View/Viewport/ItemGird");
        m_scrollRect = transform.FindChild<ScrollRect>("Scroll View");

		m_AwardItemSmallRoot = transform.Find("10Gacha/ItemGird_Small");

        m_Title = transform.FindChild<Text>("Title");
        m_Title.text = string.Empty;
        m_ConfirmText = transform.FindChild<Text>("Confirm_text");
        m_ConfirmText.text = string.Empty;

        m_Tween = gameObject.AddComponent<UITweenActivator>();
        m_Tween.ResetToBeginningAll();
        // playOnEnable is off so the tween runs only when ShowUI resets and plays it.
        m_Tween.playOnEnable = false;

        openChestAnim = transform.FindChild<Animation>("Open_chest");

        m_cashInfoText = transform.Find("CashInfo").gameObject;

        CreateTitleTop().InitOnce(HideUISelf, HideUISelf, PopUp_SoulCashPanel, PopUp_HelpPanel, HideUISelf);

        m_Inited = true;
    }

    public static void ShowUIHelper_BuySoulShop(int soul_shop_tid)
    {
        // Returns without showing anything when the cash-shop tid has no table row.
        var data = TBL.DataTable.CashShopManager.GetData(soul_shop_tid);
        if(data == null) return;

        var skillAndItemTid = data.GetItem;
        var itemSkillAndItem = TBL.DataTable.SkillAndItemManager.GetData(skillAndItemTid);

        var msg = string.Empty;
        var boxTid = 0;
        var msgFormat = data.NoteString;
        msg = Util.Format(
            TableUtil.GetString(msgFormat),
            TableLocalize.Text_CashItem_Title(data).Replace("\n"," "),
            UIUtil.ToPriceString(data.Amount),
            TableLocalize.Text_Name(itemSkillAndItem)
            );
        Net.RewardData reward = new Net.RewardData();
        reward.tid = itemSkillAndItem.ID;
        reward.reward_count = data.GetAmount;
        // boxTid stays 0 here, so ShowUI takes the no-chest branch and reveals items without the
        // opening delay.
        ShowUIHelper(reward,
            TableUtil.GetString(1000013148),
            msg,
            boxTid,
            null
            );
    }
    /// <summary>
    /// Wraps one reward in a list so every path reaches ShowUI with the same parameter shape.
    /// </summary>
    public static void ShowUIHelper(Net.RewardData _reward, string _title, string _msg,  int boxTid, System.Action callback)
    {
        List<Net.RewardData> arry = new List<Net.RewardData>();
        arry.Add(_reward);
        ShowUIHelper(arry, _title, _msg, boxTid, callback);
    }
    public static void ShowUIHelper(List<Net.RewardData> _rewardList, string _title, string _msg, int boxTid, System.Action callback)
    {
        // The parameter order (list, title, message, box tid, callback) must match the casts in
        // ShowUI, which read the values by index.
        UIManager.Instance.ShowUI_N<UIPopUpAward_Small_New>(_rewardList, _title, _msg, boxTid, callback);
    }
    
    public static void ShowUIHelper_RewardQuestReq(int quest_tid, Net.RewardQuestAck ack, System.Action closeCallBack)
    {
        // Adds one entry per non-zero reward in a fixed order: the item, then each currency under
        // its own fixed tid, then experience; fields at zero add nothing.
        List<Net.RewardData> list = new List<Net.RewardData>();
        if (ack.reward_item != null)
        {
            Net.RewardData add = new Net.RewardData();
            add.tid = ack.reward_item.tid;
            add.reward_count = ack.reward_item.reward_count;
            list.Add(add);
        }
        if (ack.reward_soul_gold > 0)
        {
            Net.RewardData addGold = new Net.RewardData();
            addGold.tid = 4001;
            addGold.reward_count = ack.reward_soul_gold;
            list.Add(addGold);
        }
        if (ack.reward_soul_stone > 0)
        {
            Net.RewardData add = new Net.RewardData();
            add.tid = 4002;
            add.reward_count = ack.reward_soul_stone;
            list.Add(add);
        }
        if (ack.reward_soul_medal > 0)
        {
            Net.RewardData add = new Net.RewardData();
            add.tid = 4004;
            add.reward_count = ack.reward_soul_medal;
            list.Add(add);
        }
        if (ack.add_exp > 0)
        {
            Net.RewardData add = new Net.RewardData();
            add.tid = 4006;
            add.reward_count = ack.add_exp;
            list.Add(add);
        }

        var questData = TBL.StringTable.QuestManager.GetData(quest_tid);
        string title = questData.Name;
        string msg = questData.Completed;
        
        ShowUIHelper(list, title, msg, 0, closeCallBack);
    }

    public static void ShowUIHelper_AchieveRewardsReq(Net.AchieveRewardsAck ack, System.Action closeCallBack)
    {
        List<Net.RewardData> list = new List<Net.RewardData>();
        // Items from each reward info become separate entries, while each currency is summed into
        // one entry per tid. For example, two infos with reward_soul_gold 100 and 50 give a single
        // tid 4001 entry of 150. Find returns the first entry with that tid, so an item entry that
        // already has the same tid would also receive the sum.
        foreach (var it in ack.reward_infos)
        {
            if (it.reward_item != null)
            {
                Net.RewardData add = new Net.RewardData();
                add.tid = it.reward_item.tid;
                add.reward_count = it.reward_item.reward_count;
                list.Add(add);
            }
            if (it.reward_soul_gold > 0)
            {
                var find = list.Find(x => x.tid == 4001);
                if (find == null)
                {
                    find = new Net.RewardData();
                    find.tid = 4001;
                    list.Add(find);
                }
                find.reward_count += it.reward_soul_gold;
            }
            if (it.reward_soul_stone > 0)
            {
                var find = list.Find(x => x.tid == 4002);
                if (find == null)
                {
                    find = new Net.RewardData();
                    find.tid = 4002;
                    list.Add(find);
                }
                find.reward_count += it.reward_soul_stone;
            }
            if (it.reward_soul_medal > 0)
            {
                var find = list.Find(x => x.tid == 4004);
                if (find == null)
                {
                    find = new Net.RewardData();
                    find.tid = 4004;
                    list.Add(find);
                }
                find.reward_count += it.reward_soul_medal;
            }
        }
        // Experience is read once from the ack, not once per reward info.
        if (ack.add_exp > 0)
        {
            Net.RewardData add = new Net.RewardData();
            add.tid = 4006;
            add.reward_count = ack.add_exp;
            list.Add(add);
        }

        ShowUIHelper_AchieveRewardsReqReal(list, ack.reward_infos.Count, closeCallBack);
    }

    static void ShowUIHelper_AchieveRewardsReqReal(List<Net.RewardData> _rewardList, int _count, System.Action callback)
    {
        string title = TableUtil.GetString(1000013024);
        // The number of reward infos, not the length of the merged list, fills the message format.
        string msg = string.Format(TableUtil.GetString(1000013025), _count);

        ShowUIHelper(_rewardList, title, msg, 0, callback);
    }
    
    public override void ShowUI(params object[] _params)
    {
        // InitOnce must run before base.ShowUI and the field accesses below, because the cached
        // references are set there.
        InitOnce();
        base.ShowUI(_params);
        TutorialManager.Instance.ResetTutorialButton(eTutBtnID_Arg0.UIPopUpAward_Ok, m_btnOK);
        m_rewardList = (List<Net.RewardData>)_params[0];
        var _title = (string)_params[1];
        var _msg = (string)_params[2];
        var _boxTid = (int)_params[3];
        onHideCallback = (System.Action)_params[4];
        
        m_Tween.ResetToBeginningAll();
        m_Tween.PlayForwardAll();

        // Removes views left from a previous showing before new ones are built for this reward
        // list.
        DestoryAwardItem();
        m_Title.text = _title;
        m_ConfirmText.text = _msg;
        
        m_skipText.SetActive(false);
        m_cashInfoText.SetActive(false);

        // For example, eight rewards set this true, while seven or fewer leave it false.
        m_AwardItemRoot.GetComponent<Image>().raycastTarget = (m_rewardList.Count > 7); // UICloseRaycast때문에 false상태


        foreach (var it in m_rewardList)
        {
            var uiAwardItem = SoulzFactory.Instance.CreateUIAwardItem_N(m_AwardItemRoot, it.tid);
            var itemData = new Net.ItemData();
            itemData.tid = it.tid;
            itemData.cnt = it.reward_count;
            uiAwardItem.SetData(itemData);

            m_AwardItems.Add(uiAwardItem);
            // Created hidden; coDelayActive, GachaActiveItem or OnClickBtn makes them visible
            // later.
            uiAwardItem.gameObject.SetActive(false);
        }
        
        // A positive box tid selects the chest presentation, whose illustration and extras are
        // read from both item tables.
        if (_boxTid > 0)
        {
            transform.Find("Open_chest").gameObject.SetActive(true);

            var searchItem = TBL.DataTable.SkillAndItemManager.map[_boxTid];
            var searchUseItem = TBL.DataTable.UseItemManager.map[_boxTid];
            transform.Find("Open_chest/additionalEffect").gameObject.SetActive(searchUseItem.OpenFX > 0);

            transform.FindChild<Image>("Open_chest/Chest_close/image").sprite = AssetBundleManager.Instance.Load<Sprite>(AssetBundleType.ui_Itemillust, searchItem.ItemIllust);
            if (searchUseItem.Type == 8 || searchUseItem.Type == 11) //상자로 사용되는 스킬은 중첩해서 사용 할 수 있으므로 무조건 열린 이미지로 교체
                transform.FindChild<Image>("Open_chest/Chest_open/image").sprite = AssetBundleManager.Instance.Load<Sprite>(AssetBundleType.ui_Itemillust, searchItem.ItemIllust);
            else
                transform.FindChild<Image>("Open_chest/Chest_open/image").sprite = AssetBundleManager.Instance.Load<Sprite>(AssetBundleType.ui_Itemillust, searchItem.ItemIllust + "_open");

            transform.Find("Double").gameObject.SetActive(searchUseItem.Double > 0);
            // The hot-time marker needs both a Double value above zero and remaining hot-time
            // seconds above zero.
            bool showHotTime = searchUseItem.Double > 0 && SoulzData.remainSecHotTime(DefineValue.HotTime.WIN_QUEST_DOUBLE_RATE) > 0;
            transform.Find("Double/HotTime_marker").gameObject.SetActive(showHotTime);

            OpenChestVisible(true);

            if (searchUseItem.Type == 10) //10연차중 쓰는 상자
            {
                m_btnOK_Root.SetActive(false);
                m_10Gacha_Root.SetActive(true);

                // Starts at -1 because coGachaActive increments the count before showing anything,
                // so the first reveal shows index 0.
                m_gachaCount = -1;
                foreach (var it in m_rewardList)
                {
                    var uiAwardItem = SoulzFactory.Instance.CreateUIAwardItem_Small(m_AwardItemSmallRoot, it.tid);
                    var itemData = new Net.ItemData();
                    itemData.tid = it.tid;
                    itemData.cnt = it.reward_count;
                    uiAwardItem.SetData(itemData);

                    m_AwardItems_Small.Add(uiAwardItem);
                    uiAwardItem.gameObject.SetActive(false);
                }
                // Type 10 reveals one reward per press of the gacha button; every other box type
                // reveals all rewards in sequence after BOX_OPEN_TIME.
                m_coroutine = Util.StartSafeCoroutine(this, coGachaActive());
			}
			else
			{
	            m_btnOK_Root.SetActive(true);
				m_10Gacha_Root.SetActive(false);
                m_coroutine = Util.StartSafeCoroutine(this, coDelayActive(BOX_OPEN_TIME));
			}
        }
        else //일반팝업인데 10연차 끝나서 나올수도 있음
        {
            m_btnOK_Root.SetActive(true);
            m_10Gacha_Root.SetActive(false);
            transform.Find("Open_chest").gameObject.SetActive(false);
            transform.Find("Double").gameObject.SetActive(false);
            // Without a chest there is no opening wait, so the first item appears after only
            // ItemGetDelay.
            m_coroutine = Util.StartSafeCoroutine(this, coDelayActive(0));
        }

        m_TitleTopPanel.SetData(eTitleMenuID.Award_Small);
    }

    public override void ManagedRefresh()
    {
        base.ManagedRefresh();
    }
    
    /// <summary>
    /// Runs after each reveal step, so the scroll position follows newly shown items and the title
    /// bar refreshes.
    /// </summary>
    void UpdateUI()
    {
        //Set the scrollview to show the items in dec order 
        m_scrollRect.horizontalNormalizedPosition = 1f;
        TitleTopRefresh();
    }

    /// <summary>
    /// True while a reveal coroutine is waiting; OnClickBtn and OnClickGachaBtn read it to decide
    /// between finishing the reveal and closing.
    /// </summary>
    bool isDelayActive = false;
    /// <summary>
    /// Handle of the running reveal coroutine, kept so the click handlers can stop it.
    /// </summary>
    Edelweiss.Coroutine.SafeCoroutine m_coroutine;
    /// <summary>
    /// For example, with delay 1.7 and three items, they appear at 1.7 + d, 1.7 + 2d and 1.7 + 3d
    /// seconds, where d is ItemGetDelay.
    /// </summary>
    IEnumerator coDelayActive(float delay)
    {
        isDelayActive = true;
        yield return new WaitForSeconds(delay);
        foreach(var rewardUI in m_AwardItems)
        {
            yield return new WaitForSeconds(TableUtil.Define.ItemGetDelay);
            if(rewardUI != null)
                rewardUI.gameObject.SetActive(true);
            UpdateUI();
        }
        isDelayActive = false;
    }

    /// <summary>
    /// Index of the reward being revealed in gacha mode; a value at or past the last index means
    /// every reward has been shown.
    /// </summary>
    int m_gachaCount = -1;
    IEnumerator coGachaActive()
    {
        // Each call advances by one reward, and the large view for it stays hidden until the wait
        // ends.
        m_gachaCount++;

        for (int i = 0; i<m_AwardItems.Count; i++)
            m_AwardItems[i].gameObject.SetActive(false);
        isDelayActive = true;
        yield return new WaitForSeconds(BOX_OPEN_TIME + TableUtil.Define.ItemGetDelay);
        GachaActiveItem();
        isDelayActive = false;
    }

    /// <summary>
    /// With ten rewards and m_gachaCount 3, only large item 3 is shown, small icons 0 through 3 are
    /// shown and the skip button stays visible. At m_gachaCount 10, no large item matches, all
    /// small icons show and the skip button hides.
    /// </summary>
    void GachaActiveItem()
    {
        for (int i = 0; i<m_AwardItems.Count; i++)
        {
            m_AwardItems[i].gameObject.SetActive(m_gachaCount == i);
            m_AwardItems_Small[i].gameObject.SetActive(m_gachaCount >= i);
        }

        m_btnSkip_Root.SetActive(m_gachaCount < m_AwardItems.Count - 1);
    }

	void OpenChestVisible(bool visible)
	{
        // Does nothing when no Animation was found under Open_chest in InitOnce.
        if(openChestAnim == null) return;

        if(visible)
        {
            openChestAnim.Play("openChest_start");
			// PlayQueued starts the end clip after the start clip finishes.
			openChestAnim.PlayQueued("openChest_end");
        }
        else
            openChestAnim.Stop("openChest_start");

	}

    void OnClickGachaBtn()
    {
        // A press during the wait cuts it short and shows the current reward at once, without
        // advancing to the next one.
        if(isDelayActive)
        {
            Util.StopSafeCoroutine(this, m_coroutine);
            GachaActiveItem();
            OpenChestVisible(false);
            isDelayActive = false;
            return;
        }
        
        // Rewards remain, so the press starts the next reveal instead of closing.
        if(m_gachaCount < m_AwardItems.Count - 1)
        {
			OpenChestVisible(true);
			m_coroutine = Util.StartSafeCoroutine(this, coGachaActive());
			return;
		}
		
        HideUISelf();
    }

    void OnClickGachaSkipBtn()
    {
		OpenChestVisible(true);
		// Setting the count past the last index makes GachaActiveItem show every small icon, no
		// large item and no skip button.
		m_gachaCount = m_AwardItems.Count;
        for (int i = 0; i<m_AwardItems.Count; i++)
            m_AwardItems[i].gameObject.SetActive(false);

		// The result appears after the same wait a single reveal uses, while the chest animation
		// plays.
		SoulzUnityExtention.WaitCoroutine(this, BOX_OPEN_TIME + TableUtil.Define.ItemGetDelay, ()=> {
            m_skipText.SetActive(true);
			GachaActiveItem();
		});
    }

    void OnClickBtn()
    {
        // In gacha mode this check is false, so OK, close and Escape always close the popup there.
        if(isDelayActive && !m_10Gacha_Root.activeSelf)
        {
            // Stops the staggered reveal and shows every item at once, then snaps the scroll as
            // the last reveal step would.
            Util.StopSafeCoroutine(this, m_coroutine);

            foreach (var it in m_AwardItems)
            {
                it.gameObject.SetActive(true);
            }
            OpenChestVisible(false);
            isDelayActive = false;

            UpdateUI();
            return;
        }
        
        HideUISelf();
    }

    public override void HideUI()
    {
        // Item views are destroyed before the base hide runs.
        DestoryAwardItem();
        base.HideUI();
        // 팝업창 닫을때 콜백이 있으면 실행시켜줌
        if(onHideCallback != null)
        {
            onHideCallback();
            // Cleared after it runs, so the callback fires once per ShowUI.
            onHideCallback = null;
        }
    }
    
    /// <summary>
    /// Virtual so a subclass can destroy extra views; both ShowUI and HideUI call it.
    /// </summary>
    protected virtual void DestoryAwardItem()
    {
        SoulzUnityExtention.ClearAndDestroy(m_AwardItems);
        SoulzUnityExtention.ClearAndDestroy(m_AwardItems_Small);
    }

    public override void OnEscapeKeyPress()
    {
        // Escape behaves like OK: it finishes a running reveal, otherwise it closes the popup.
        OnClickBtn();
    }
    /// <summary>
    /// ShowUI hides the cash info text on every show, so this has an effect only when called after
    /// ShowUI.
    /// </summary>
    public void ActiveCashInfoText()
    {
        if(m_cashInfoText != null) m_cashInfoText.SetActive(true);
    }
}
