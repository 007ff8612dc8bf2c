/*
 * Runs a pop-up where the player picks one of three starting decks. ShowUI stores a result
 * callback, then shows three summary cards inside a horizontal scroll view. Tapping a summary card
 * swaps it for a detail card, built on first use from the deck's id list. Selecting from a detail
 * card sends the choice to the server. On success, a selection effect plays for a fixed time, and
 * then the pop-up closes and reports SelectedDeck. Back and Escape close it and report None, but
 * both are ignored while an input delay is active.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UIPopUp_StartDeckSelect : UIPopupBase
{
    /// <summary>
    /// The declaration order sets the values 0 to 5, which index m_partPrefab and drive the scroll
    /// position in OnClick_Cell, so the order must stay in step with that array.
    /// </summary>
    private enum ePartUI
    {
        Fantasy,
        Fantasy_Detail,
        Olympus,
        Olympus_Detail,
        Dark,
        Dark_Detail,
    }

    /// <summary>
    /// The prefab names are indexed by ePartUI, for example Olympus (2) gives "OlympusHero".
    /// </summary>
    public  string[] m_partPrefab = new string[] {"FantasyHero", "FantasyHeroDetail", "OlympusHero", "OlympusHeroDetail", "DarkHero", "DarkHeroDetail" };
    /// <summary>
    /// Cache of every part created so far, filled only by GetPart. HidePartAll switches off only
    /// the parts in this cache.
    /// </summary>
    private Dictionary<ePartUI, GameObject> m_partDic = new Dictionary<ePartUI, GameObject>();
    /// <summary>
    /// Selection effect objects, keyed by detail part. OnClick_CellDetail turns on the effect whose
    /// key matches the selected detail.
    /// </summary>
    private Dictionary<ePartUI, GameObject> m_deckSelectEffect = new Dictionary<ePartUI, GameObject>();

    ScrollRect m_scrollRect;

    private const float m_deckSelectEffectDuration = 5.0f;



    /// <summary>
    /// Set from the first ShowUI parameter and invoked by HideProcess.
    /// </summary>
    private Action<eResult> m_OnResult_Event{ set; get;}
    public enum eResult
    {
        None,
        SelectedDeck
    }

    private bool m_inited = false;

    public override void InitOnce()
    {
        // Guards against repeat calls, since ShowUI calls this every time the pop-up opens and the
        // listener and dictionary adds below must happen only once.
        if (m_inited)
        {
            return;
        }

        List<UIAttach> uiAttachList = new List<UIAttach>();
        uiAttachList.Add(transform.FindChild<UIAttach>("DeckSelect_grid/Viewport/DeckSelect_grid/UIPopUp_StartDeckSelect_DarkHero"));
        uiAttachList.Add(transform.FindChild<UIAttach>("DeckSelect_grid/Viewport/DeckSelect_grid/UIPopUp_StartDeckSelect_DarkHeroDetail"));
        uiAttachList.Add(transform.FindChild<UIAttach>("DeckSelect_grid/Viewport/DeckSelect_grid/UIPopUp_StartDeckSelect_FantasyHero"));
        uiAttachList.Add(transform.FindChild<UIAttach>("DeckSelect_grid/Viewport/DeckSelect_grid/UIPopUp_StartDeckSelect_FantasyHeroDetail"));
        uiAttachList.Add(transform.FindChild<UIAttach>("DeckSelect_grid/Viewport/DeckSelect_grid/UIPopUp_StartDeckSelect_OlympusHero"));
        uiAttachList.Add(transform.FindChild<UIAttach>("DeckSelect_grid/Viewport/DeckSelect_grid/UIPopUp_StartDeckSelect_OlympusHeroDetail"));
        // Turns off autoLoad on all six attach points.
        uiAttachList.ForEach(it => it.autoLoad = false);
        // Only the three summary parts are created up front. Detail parts are created when their
        // summary is first tapped.
        this.GetPart(ePartUI.Fantasy);
        this.GetPart(ePartUI.Olympus);
        this.GetPart(ePartUI.Dark);
        m_scrollRect = transform.FindChild<ScrollRect>("DeckSelect_grid");

        transform.FindChild<UISoulzButton>("Back_button/btn_Area").onClick.AddListener(OnClick_Close);

        // Dictionary.Add would throw on a second run, which the m_inited guard prevents.
        m_deckSelectEffect.Add(ePartUI.Dark_Detail, transform.Find("DeckSelection_Dark").gameObject);
        m_deckSelectEffect.Add(ePartUI.Fantasy_Detail, transform.Find("DeckSelection_Fantasy").gameObject);
        m_deckSelectEffect.Add(ePartUI.Olympus_Detail, transform.Find("DeckSelection_Olympus").gameObject);

        m_inited = true;
    }

    private GameObject GetPart(ePartUI _partType)
    {
        // Each part is created and wired once. Later calls return the cached object, so listeners
        // are never added twice.
        if (m_partDic.ContainsKey(_partType))
        {
            return m_partDic[_partType];
        }

        string partPrefab = m_partPrefab[(int)_partType];
        GameObject part = LoadPart(partPrefab);


        // Summary parts get a tap handler that opens their detail. Detail parts get a select
        // handler and are filled with the deck contents below.
        if (_partType == ePartUI.Fantasy || _partType == ePartUI.Olympus || _partType == ePartUI.Dark)
        {
            UISoulzButton btnArea = part.transform.FindChild<UISoulzButton>("btn_Area");
            btnArea.onClick.AddListener(() => { OnClick_Cell(_partType); });
        }
        else if (_partType == ePartUI.Fantasy_Detail || _partType == ePartUI.Olympus_Detail || _partType == ePartUI.Dark_Detail)
        {
            UISoulzButton btnArea = part.transform.FindChild<UISoulzButton>("Detail_Info/Select_button/btn_Area");
            btnArea.onClick.AddListener(() => { OnClick_CellDetail(_partType); });


            string deckTid = string.Empty;

            if (_partType == ePartUI.Fantasy_Detail)
            {
                deckTid = TableUtil.InitData.DefenseDeckTid;
            }
            else if (_partType == ePartUI.Olympus_Detail)
            {
                deckTid = TableUtil.InitData.BalanceDeckTid;
            }
            else if (_partType == ePartUI.Dark_Detail)
            {
                deckTid = TableUtil.InitData.AggressiveDeckTid;
            }

            List<int> heroList = new List<int>();
            List<int> magicList = new List<int>();
            // The deck id string is comma separated, with empty entries dropped. Ids that convert
            // to zero or less, or that are missing from the card table, are skipped. The remaining
            // ids are sorted into hero and magic lists, and ids that are neither are dropped.
            string[] tidStrList = deckTid.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string tidStr in tidStrList)
            {
                int tid = Util.ConvertToInt32(tidStr);
                if (tid <= 0)
                {
                    continue;
                }

                var cardData = TBL.StringTable.CardManager.GetData(tid);
                if (cardData == null)
                {
                    continue;
                }

                if (DefineValue.IsHero(tid))
                {
                    heroList.Add(tid);
                }
                else if (DefineValue.IsMagic(tid))
                {
                    magicList.Add(tid);
                }
            }

            System.Text.StringBuilder stbHero = new System.Text.StringBuilder();
            bool changeLine = false;
            // Each name is followed by " / ", including the last one. A single line break is added
            // after the third name, so heroes A, B, C and D give "A / B / C / " then a new line,
            // then "D / ".
            for (int i = 0; i < heroList.Count; i++)
            {
                var cardData = TBL.StringTable.CardManager.GetData(heroList[i]);
                stbHero.Append(cardData.Name);
                stbHero.Append(" / ");

                if (!changeLine && i >= 2)
                {
                    changeLine = true;
                    stbHero.AppendLine();
                }
            }
            part.transform.FindChild<Text>("Detail_Info/SelectedHero/Detail_text").text = stbHero.ToString();

            System.Text.StringBuilder stbMagic = new System.Text.StringBuilder();
            bool changeLineMagic = false;
            for (int i = 0; i < magicList.Count; i++)
            {
                var cardData = TBL.StringTable.CardManager.GetData(magicList[i]);
                stbMagic.Append(cardData.Name);
                stbMagic.Append(" / ");

                if (!changeLineMagic && i >= 2)
                {
                    changeLineMagic = true;
                    stbMagic.AppendLine();
                }
            }
            // Magic card names are written into the RandomHero text, using the same format as the
            // hero list.
            part.transform.FindChild<Text>("Detail_Info/RandomHero/Detail_text").text = stbMagic.ToString();
        }

        // Only reached on the first creation of a part type, so Add cannot hit a duplicate key.
        m_partDic.Add(_partType, part);

        return part;
    }

    /// <summary>
    /// Creates a part through GetPart if it does not exist yet, then activates it. Nothing is
    /// hidden here, so callers run HidePartAll first.
    /// </summary>
    void ShowPart(params ePartUI[] args)
    {
        foreach (ePartUI partType in args)
        {
            GameObject go = GetPart(partType);
            go.SetActive(true);

        }
    }

    private void HidePartAll()
    {
        m_partDic.Values.ToList().ForEach(it => it.SetActive(false));

        m_deckSelectEffect.Values.ToList().ForEach(it => it.SetActive(false));
    }

    /// <summary>
    /// Hides the lobby's default panel before opening the pop-up. HideUI shows that panel again.
    /// </summary>
    public static void ShowUIHelper(Action<eResult> _OnResult_Event)
    {
        if (LobbyController.Instance != null)
        {
            LobbyController.Instance.HideLobbyDefaultPanel();
        }

        UIManager.Instance.ShowUI<UIPopUp_StartDeckSelect>(
            new object[] { 
                _OnResult_Event
            });
    }

    public override void ShowUI(params object[] _params)
    {
        this.InitOnce();
        base.ShowUI(_params);

        // Assumes the caller passed the callback as the first parameter, as ShowUIHelper does. A
        // missing parameter would throw here.
        m_OnResult_Event = (Action<eResult>)_params[0];

        // Resets to the three summary cards, clearing any detail or effect left on from the last
        // time the pop-up was open.
        HidePartAll();
        ShowPart(ePartUI.Fantasy, ePartUI.Olympus, ePartUI.Dark);
    }

    private void OnClick_Cell(ePartUI _partType)
    {
        HidePartAll();

        // The tapped summary is replaced by its detail card, and the other two summaries stay
        // visible.
        if (_partType == ePartUI.Fantasy)
        {
            ShowPart(ePartUI.Fantasy_Detail, ePartUI.Olympus, ePartUI.Dark);
        }
        else if (_partType == ePartUI.Olympus)
        {
            ShowPart(ePartUI.Olympus_Detail, ePartUI.Fantasy, ePartUI.Dark);
        }
        else if (_partType == ePartUI.Dark)
        {
            ShowPart(ePartUI.Dark_Detail, ePartUI.Fantasy, ePartUI.Olympus);
        }

        // The scroll position is set 0.033 seconds later instead of in the same call as the
        // activation changes. The value is the enum index divided by 3, so Fantasy (0) gives 0 and
        // Olympus (2) gives about 0.67.
        this.WaitCoroutine(0.033f, () =>
        {
            m_scrollRect.horizontalNormalizedPosition = ((int)_partType) / 3.0f;
        });
    }

    private void OnClick_CellDetail(ePartUI _partUI)
    {
        if(InputDelayManager.Instance.HasDelay())
        {
            return;
        }

        // The detail card is mapped to the deck type number sent to the server: Fantasy 1, Olympus
        // 2, Dark 3.
        int selectInitDeckType = -1;
        if (_partUI == ePartUI.Fantasy_Detail)
        {
            selectInitDeckType = 1;
        }
        else if (_partUI == ePartUI.Olympus_Detail)
        {
            selectInitDeckType = 2;
        }
        else if (_partUI == ePartUI.Dark_Detail)
        {
            selectInitDeckType = 3;
        }

        Net.Instance.SelectInitDeck(selectInitDeckType, (__success) =>
        {
            // If the request fails, nothing changes and the detail card stays open.
            if(__success == true)
            {
                m_deckSelectEffect.ToList().ForEach(pair => {
                    pair.Value.SetActive(pair.Key == _partUI);
                });

                // The input delay is 0.5 seconds longer than the effect wait. This blocks Back,
                // Escape and repeat selects until after HideProcess has closed the pop-up.
                InputDelayManager.Instance.SetDelay(m_deckSelectEffectDuration + 0.5f);
                this.WaitCoroutine(m_deckSelectEffectDuration , () =>
                {
                    HideProcess(eResult.SelectedDeck);
                });
            }
        });

    }

    /// <summary>
    /// Restores the lobby panel that ShowUIHelper hid. This runs on every close path, because
    /// HideProcess goes through HideUISelf.
    /// </summary>
    public override void HideUI()
    {
        base.HideUI();

        if (LobbyController.Instance != null)
        {
            LobbyController.Instance.ShowLobbyDefaultPanelWithCurrentZone();
        }
    }

    private void HideProcess(eResult _result)
    {
        // The pop-up hides itself before the callback runs, so the callback sees it already
        // closed.
        HideUISelf();
        if (m_OnResult_Event != null)
        {
            m_OnResult_Event(_result);
        }
    }

    private void OnClick_Close()
    {
        if (InputDelayManager.Instance.HasDelay())
        {
            return;
        }

        HideProcess(eResult.None);
    }

    public override void OnEscapeKeyPress()
    {
        if (InputDelayManager.Instance.HasDelay())
        {
            return;
        }

        HideProcess(eResult.None);
    }
}
