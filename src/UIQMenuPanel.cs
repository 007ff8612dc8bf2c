/*
 * Quick menu panel of lobby shortcut buttons. InitOnce wires each button to OnClick_QuickMenu with
 * its menu id, keeps the lockable buttons in m_buttons, and registers their arrow markers with
 * LobbyArrowManager. UpdateUI runs on every show and every managed refresh and hides buttons whose
 * content is locked. ShowUIHelper calls SetScale_QuickMenuBtn_RedDot(false) on the lobby bottom
 * panel, and HideUI calls it with true.
 */
using UnityEngine;

using UnityEngine.UI; // Required when using UI elements.
using UnityEngine.Events; // Required for UnityEvent
using System.Collections.Generic;

public class UIQMenuPanel : UIPanelBase
{

    public static eTitleMenuID[] m_Menus = new eTitleMenuID[]
    {
        eTitleMenuID.Deck ,
        eTitleMenuID.Quest ,
        eTitleMenuID.Inventory ,
        eTitleMenuID.MailBox,

        eTitleMenuID.HeroCollection
    };

    bool m_inited = false;

    /// <summary>
    /// Maps each menu id to its button root for UpdateUI; the option button is left out, so the
    /// lock check never hides it.
    /// </summary>
    Dictionary<eTitleMenuID, GameObject> m_buttons = new Dictionary<eTitleMenuID, GameObject>();

    public override void InitOnce()
    {
        // Dictionary.Add throws on a duplicate key, so this guard stops a second ShowUI from
        // adding the buttons again; m_inited is set only at the end.
        if (m_inited) return;

        var optBtnRoot = this.transform.Find("Option_button").gameObject;
        // Each lambda captures its own constant menu id, so a click passes that button's menu to
        // OnClick_QuickMenu.
        SoulzUnityExtention.FindChild<UISoulzButton>(optBtnRoot.transform, "btnArea").onClick.AddListener(() => OnClick_QuickMenu(eTitleMenuID.Option));


        var deckBtnRoot = this.transform.Find("Deck_button").gameObject;
        m_buttons.Add(eTitleMenuID.Deck, deckBtnRoot);
        SoulzUnityExtention.FindChild<UISoulzButton>(deckBtnRoot.transform, "btnArea").onClick.AddListener(() => OnClick_QuickMenu(eTitleMenuID.Deck));


        var questBtnRoot = this.transform.Find("Quest_button").gameObject;
        m_buttons.Add(eTitleMenuID.Quest, questBtnRoot);
        SoulzUnityExtention.FindChild<UISoulzButton>(questBtnRoot.transform, "btnArea").onClick.AddListener(() => OnClick_QuickMenu(eTitleMenuID.Quest));

        var invenBtnRoot = this.transform.Find("Inventory_button").gameObject;
        m_buttons.Add(eTitleMenuID.Inventory, invenBtnRoot);
        SoulzUnityExtention.FindChild<UISoulzButton>(invenBtnRoot.transform, "btnArea").onClick.AddListener(() => OnClick_QuickMenu(eTitleMenuID.Inventory));

        var mailBtnRoot = this.transform.Find("Mail_button").gameObject;
        m_buttons.Add(eTitleMenuID.MailBox, mailBtnRoot);
        SoulzUnityExtention.FindChild<UISoulzButton>(mailBtnRoot.transform, "btnArea").onClick.AddListener(() => OnClick_QuickMenu(eTitleMenuID.MailBox));


        var heroBtnRoot = this.transform.Find("Hero_button").gameObject;
        m_buttons.Add(eTitleMenuID.HeroCollection, heroBtnRoot);
        SoulzUnityExtention.FindChild<UISoulzButton>(heroBtnRoot.transform, "btnArea").onClick.AddListener(() => OnClick_QuickMenu(eTitleMenuID.HeroCollection));


        //알림 ui 오브젝트 리스트에 추가.
        LobbyArrowManager.Instance.AddToArrowList(LobbyArrowInfo.Create(eLobbyArrowID.inven
            , SoulzUnityExtention.FindChild<Transform>(this.transform, "Inventory_button/ArrowMarker").gameObject
            , SoulzUnityExtention.FindChild<Text>(this.transform, "Inventory_button/ArrowMarker/UIPart_PointMarker/Count_num")));
        LobbyArrowManager.Instance.AddToArrowList(LobbyArrowInfo.Create(eLobbyArrowID.achieve_quest
            , SoulzUnityExtention.FindChild<Transform>(this.transform, "Quest_button/ArrowMarker").gameObject
            , SoulzUnityExtention.FindChild<Text>(this.transform, "Quest_button/ArrowMarker/UIPart_PointMarker/Count_num")));
        LobbyArrowManager.Instance.AddToArrowList(LobbyArrowInfo.Create(eLobbyArrowID.mail
            , SoulzUnityExtention.FindChild<Transform>(this.transform, "Mail_button/ArrowMarker").gameObject
            , SoulzUnityExtention.FindChild<Text>(this.transform, "Mail_button/ArrowMarker/UIPart_PointMarker/Count_num")));
        LobbyArrowManager.Instance.AddToArrowList(LobbyArrowInfo.Create(eLobbyArrowID.deck
            , SoulzUnityExtention.FindChild<Transform>(this.transform, "Deck_button/ArrowMarker").gameObject
            , SoulzUnityExtention.FindChild<Text>(this.transform, "Deck_button/ArrowMarker/UIPart_PointMarker/Count_num")));
        LobbyArrowManager.Instance.AddToArrowList(LobbyArrowInfo.Create(eLobbyArrowID.hero_collection
            , SoulzUnityExtention.FindChild<Transform>(this.transform, "Hero_button/ArrowMarker").gameObject
            , SoulzUnityExtention.FindChild<Text>(this.transform, "Hero_button/ArrowMarker/UIPart_PointMarker/Count_num")));


        // Set last, so the arrow markers are also registered only once.
        m_inited = true;
    }

    public static void ShowUIHelper()
    {
        UIManager.Instance.ShowUI_N<UIQMenuPanel>();

        // GetUI_N may return null when the bottom panel is not present; in that case only the
        // quick menu is shown.
        var lobbyBottom = UIManager.Instance.GetUI_N<UILobbyBottomPanel>();
        if (lobbyBottom != null)
            lobbyBottom.SetScale_QuickMenuBtn_RedDot(false);
    }

    public override void ShowUI(params object[] _params)
    {
        InitOnce();
        base.ShowUI(_params);
        UpdateUI();
    }

    void UpdateUI()
    {
        foreach (var item in m_buttons)
        {
            // A locked menu hides its whole button root, including the arrow marker under it.
            var isLocked = ContentsManager.Instance.IsLocked(item.Key);

            item.Value.SetActive(!isLocked);
        }
    }

    public override void HideUI()
    {
        base.HideUI();

        var lobbyBottom = UIManager.Instance.GetUI_N<UILobbyBottomPanel>();
        if (lobbyBottom != null)
            lobbyBottom.SetScale_QuickMenuBtn_RedDot(true);
    }

    void OnClick_QuickMenu(eTitleMenuID _menu)
    {
        // Clicks are dropped while the lobby controller reports that input is disabled.
        if (LobbyController.Instance.EnableInput() == false)
            return;

        LobbyController.Instance.TryShowQuickMenu(_menu);
    }

    public override bool CanEscapeKeyPress()
    {
        // Reports that escape is not handled here; the override below does nothing if it is called
        // anyway.
        return false;
    }
    public override void OnEscapeKeyPress()
    {
    }

    public override void ManagedRefresh()
    {
        // Unlike ShowUI, this skips the base class and only rechecks locks, so a button unlocked
        // while the panel is open appears on the next refresh.
        UpdateUI();
    }
}
