/*
 * Runs a scripted mulligan screen for a tutorial. A static helper builds two card lists, the
 * starting hand and the hand after the swap, spawns the card-select prefab under the popup root
 * and adds this component to it. Show fills six slots with the starting cards and registers the
 * confirm and slot buttons with TutorialManager. Pressing confirm runs a coroutine that swaps the
 * slots to the second list, calls the completion handler and hides the screen 2.5 seconds later.
 * Only one instance is kept at a time, in s_Instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using TBL;

public class UITutorialMulligan : MonoBehaviour
{
    private static UITutorialMulligan s_Instance = null;

    /// <summary>
    /// Set by ShowUIHelper on every call, including calls that end early, and nothing in this class
    /// clears it.
    /// </summary>
    public static bool s_playOnce = false;
    const int MULIGUN_CARD_COUNT = 6;

    System.Action m_completeHandler = null;

    private Text m_sceneTitle;
    private GameObject m_confirmButton;
    private GameObject m_selectText;
    private UISoulzButton m_confirmBtnArea;

    private List<Net.CardData> m_currentData = new List<Net.CardData>();
    private List<Net.CardData> m_changedData = new List<Net.CardData>();

    private List<UICardChangeSlot_N> m_uiCardList = new List<UICardChangeSlot_N>();

    private bool m_inited = false;


    void InitOnce()
    {
        if (m_inited) { return; }

        // Slots Card_Root_1 to Card_Root_6 each get a new UICardChangeSlot_N, so m_uiCardList
        // holds six entries in slot order.
        for (int i = 1; i <= 6; i++)
        {
            GameObject cardObj = transform.Find("Cards/Card_Root_" + i).gameObject;
            UICardChangeSlot_N ui = cardObj.AddComponent<UICardChangeSlot_N>();

            m_uiCardList.Add(ui);
        }

        // The turn labels, timer and detail text of the shared prefab are hidden, and this
        // component never turns them back on.
        transform.Find("FrontTurn_text").gameObject.SetActive(false);
        transform.Find("BackTurn_text").gameObject.SetActive(false);
        transform.FindChild<Text>("Timer_count").gameObject.SetActive(false);
        transform.Find("Details/Text").gameObject.SetActive(false);

        m_sceneTitle = transform.FindChild<Text>("Details/MapTitle");

        m_confirmButton = transform.Find("Confirm_button").gameObject;
        m_selectText = transform.Find("Details/Select_text").gameObject;
        m_confirmBtnArea = transform.FindChild<UISoulzButton>("Confirm_button/btn_Area");

        m_confirmBtnArea.onClick.AddListener(this.OnClick_Confirm);

        m_inited = true;
    }

    static List<Net.CardData> CreateCardDataFromClientTable(int[] _tid_list)
    {
        List<Net.CardData> card_data_list = new List<Net.CardData>();

        // 리스트에 카드 셋팅
        for (int i = 0; i < _tid_list.Length; ++i)
        {
            int tid = _tid_list[i];

            TBL.DataTable.Card card = TBL.Container<TBL.DataTable.CardManager, TBL.DataTable.Card, int>.GetData(tid);

            // Ids with no card row, or that yield no card data, are skipped, so the result can be
            // shorter than the input.
            if (card == null)
            {
                continue;
            }

            // CardData 생성
            Net.CardData card_data = SoulzFactory.Instance.CreateCardDataFromClientTable(card, 1);

            if (card_data != null)
            {
                card_data_list.Add(card_data);
            }
        }

        return card_data_list;
    }

    public static void ShowUIHelper(int _challenge_tid, System.Action _complete_handler)
    {
        s_playOnce = true;

        var challenge_table = TBL.Container<TBL.ChallengeTable.ChallengeManager, TBL.ChallengeTable.Challenge, int>.GetData(_challenge_tid);

        if (null == challenge_table)
        {
            // With no challenge row the handler is called at once and no screen is created.
            _complete_handler();
            return;
        }

        string[] tids = challenge_table.UserCardUseOrder.Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);

        int[] cur_tid_list = new int[MULIGUN_CARD_COUNT];
        int[] changed_tid_list = new int[MULIGUN_CARD_COUNT];

        try
        {
            int index = 0;
            index = 0;
            // Example with eight entries t1 to t8: the starting hand is t1, t2, t7, t8, t5, t6 and
            // the changed hand is t1 to t6.
            cur_tid_list[index++] = Util.ConvertToInt32(tids[0]);
            cur_tid_list[index++] = Util.ConvertToInt32(tids[1]);
            cur_tid_list[index++] = Util.ConvertToInt32(tids[tids.Length - 2]);
            cur_tid_list[index++] = Util.ConvertToInt32(tids[tids.Length - 1]);
            cur_tid_list[index++] = Util.ConvertToInt32(tids[4]);
            cur_tid_list[index++] = Util.ConvertToInt32(tids[5]);

            index = 0;
            changed_tid_list[index] = Util.ConvertToInt32(tids[index]);
            ++index;
            changed_tid_list[index] = Util.ConvertToInt32(tids[index]);
            ++index;
            changed_tid_list[index] = Util.ConvertToInt32(tids[index]);
            ++index;
            changed_tid_list[index] = Util.ConvertToInt32(tids[index]);
            ++index;
            changed_tid_list[index] = Util.ConvertToInt32(tids[index]);
            ++index;
            changed_tid_list[index] = Util.ConvertToInt32(tids[index]);
            ++index;
        }
        catch (System.Exception)
        {
            // Fewer than six entries makes the indexing throw, and the catch then calls the
            // handler directly without showing any screen.
            _complete_handler();
            return;
        }

        List<Net.CardData> current_data = CreateCardDataFromClientTable(cur_tid_list);
        List<Net.CardData> changed_data = CreateCardDataFromClientTable(changed_tid_list);

        _ShowUIHelper(current_data, changed_data, _complete_handler);
    }

    public static void ShowUIHelper_Test(System.Action _complete_handler)
    {
        // Each list has four ids, so two slots stay empty.
        List<Net.CardData> current_data = CreateCardDataFromClientTable(new[] { 3, 7, 9, 2 });
        List<Net.CardData> changed_data = CreateCardDataFromClientTable(new[] { 3, 7, 140, 145 });

        _ShowUIHelper(current_data, changed_data, _complete_handler);
    }

    private static void _ShowUIHelper(List<Net.CardData> _curr_data, List<Net.CardData> _changed_data, System.Action _complete_handler)
    {
        // Destroys any screen left from an earlier call before creating a new one.
        ExplicitDestroy();

        // The prefab is loaded by the UIBattleCardSelectNew type name, and this component is added
        // on top of it.
        string prefab_path = typeof(UIBattleCardSelectNew).ToString();
        GameObject go = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, prefab_path);
        go.transform.SetParent(UIManager.Instance.GetUIRootPopup(), false);

        go.SetActive(true);

        s_Instance = go.AddComponent<UITutorialMulligan>();
        s_Instance.Show(_curr_data, _changed_data, _complete_handler);
    }

    private void Show(List<Net.CardData> _current_data, List<Net.CardData> _changed_data, System.Action _complete_handler)
    {
        InitOnce();

        gameObject.SetActive(true);

        m_currentData = _current_data;
        m_changedData = _changed_data;

        m_completeHandler = _complete_handler;

        TutorialManager.Instance.ResetTutorialButton(eTutBtnID_Arg0.UITutorialMulligan_Confirm, m_confirmBtnArea);

        for (int i = 0; i < m_uiCardList.Count; ++i)
        {
            // Slots beyond the list length get null data. A slot whose select button is missing is
            // simply not registered under its index.
            if (i < m_currentData.Count)
            {
                m_uiCardList[i].SetData(_current_data[i]);
                m_uiCardList[i].SetActiveFrameCover(false);

                UISoulzButton selectBtn = m_uiCardList[i].GetSelectButton();
                if (selectBtn == null) continue;
                TutorialManager.Instance.ResetTutorialButton(eTutBtnID_Arg0.UITutorialMulligan_Slot, i, selectBtn);
            }
            else
            {
                m_uiCardList[i].SetData(null);
            }
        }

        m_selectText.SetActive(true);
        m_confirmButton.SetActive(true);

        m_sceneTitle.text = GameUtil.GetMapTitle();
    }

    public static void ExplicitDestroy()
    {
        if (s_Instance != null)
        {
            Util.DestoryGameObject(s_Instance.gameObject);
        }

        s_Instance = null;
    }

    void OnClick_Confirm()
    {
        m_selectText.SetActive(false);
        m_confirmButton.SetActive(false);

        Util.StartSafeCoroutine(this, coChangeHand(m_changedData));
    }

    IEnumerator coChangeHand(List<Net.CardData> _changed_data_list)
    {
        UILoadingPanel.ShowUIHelper(eLoadingWaitType.ShowIndicator_WithoutErrorPopup_10sec);
        yield return new WaitForSeconds(0.5f);

        Queue<Net.CardData> change_queue = new Queue<Net.CardData>(_changed_data_list);

        for (int i = 0; i < m_uiCardList.Count; i++)
        {
            // Slots are replaced in order from the changed list, and an empty queue or a null
            // entry stops the loop, leaving the remaining slots with their starting cards.
            if (change_queue.Count <= 0)
            {
                break;
            }

            Net.CardData card_data = change_queue.Dequeue();

            if (card_data == null)
            {
                break;
            }

            m_uiCardList[i].SetData(card_data);
            m_uiCardList[i].SetActiveFrameCover(false);
        }

        // The handler runs before the loading indicator is hidden, so the swapped hand stays on
        // screen for 2.5 seconds after the handler returns.
        m_completeHandler();

        UILoadingPanel.HideUIHelper();

        yield return new WaitForSeconds(2.5f);

        // The object is only deactivated, not destroyed; ExplicitDestroy or the next ShowUIHelper
        // call removes it.
        gameObject.SetActive(false);
    }
}
