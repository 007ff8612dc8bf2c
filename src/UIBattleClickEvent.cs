/*
 * Shows a popup with information about a selected battle pawn. It covers team colour, class, name,
 * troop count, attack, defense, a grid of buff icons and attack and move status icons.
 * ShowUIHelper and ShowUI block the popup during tutorial locks and for single-mode challenges not
 * configured for it. ShowUI then refreshes once and keeps one coroutine running that refreshes
 * every second until the pawn is null or dead, and then hides the popup. Tapping an icon opens a
 * shared tooltip, and a tap on the info button loads the card detail panel on demand.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using Object = UnityEngine.Object;

public class UIBattleClickEvent : UIPopupBase
{
    /// <summary>
    /// Set by ShowUI and read by every refresh and tooltip handler.
    /// </summary>
    public Pawn m_infoPawn;
    private GameObject m_InfoOpenBtn;
    private GameObject m_InfoCloseBtn;
    private Image m_ActivatedL_icon;
    private Image m_ActivatedR_icon;
    private Image m_teamBG;
    private Image m_classIcon;
    private Text m_UnitName;
    private Text m_Troop_num;
    private Text m_AttackPower_num;
    private Text m_Defense_num;
    private UIBuffSubInfo m_UIBuffSubInfo;
    private UIBattleBuffGrid m_UIBattleBuffGrid;
    /// <summary>
    /// This stays null until the "BattleCardsInfo" part is loaded and OnLoadedPart assigns it.
    /// </summary>
    public UIBattleClickEvent_BattleCardsInfo m_BattleCardsInfo;

    private bool m_inited = false;
    /// <summary>
    /// This is the handle of the once-per-second refresh loop, kept so ShowUI does not start a
    /// second loop and HideUI can stop it.
    /// </summary>
    private Edelweiss.Coroutine.SafeCoroutine m_coroutine;
    /// <summary>
    /// Cleared and refilled on each refresh with the buffs the grid displays.
    /// </summary>
    private List<BuffData> m_collectBuffList = new List<BuffData>();

    /// <summary>
    /// When false, ShowUI returns without showing anything.
    /// </summary>
    public bool m_show = true;

    public override void InitOnce()
    {
        if (m_inited)
        {
            return;
        }

        // The object named CloseInfo holds the button that opens the details, and Info holds the
        // one that closes them. Only the open button starts visible.
        m_InfoOpenBtn = transform.Find("InfoGrid/IconGrid/CloseInfo").gameObject;
        m_InfoOpenBtn.SetActive(true);
        m_InfoCloseBtn = transform.Find("InfoGrid/IconGrid/Info").gameObject;
        m_InfoCloseBtn.SetActive(false);
        transform.FindChild<UISoulzButton>("InfoGrid/IconGrid/CloseInfo/btn_Area").onClick.AddListener(OnClick_InfoOpen);
        transform.FindChild<UISoulzButton>("InfoGrid/IconGrid/Info/btn_Area").onClick.AddListener(OnClick_InfoClose);
        
        m_ActivatedL_icon = transform.FindChild<Image>("InfoGrid/Info/Class/ActivatedL_icon");
        m_ActivatedR_icon = transform.FindChild<Image>("InfoGrid/Info/Class/ActivatedR_icon");
        m_teamBG = transform.FindChild<Image>("BG");
        m_classIcon = transform.FindChild<Image>("InfoGrid/Info/Class/icon");
        m_UnitName = transform.FindChild<Text>("InfoGrid/Info/Info/UnitName");
        m_Troop_num = transform.FindChild<Text>("InfoGrid/Info/Info/Troop_num");
        m_AttackPower_num = transform.FindChild<Text>("InfoGrid/Info/Info/AttackPower_num");
        m_Defense_num = transform.FindChild<Text>("InfoGrid/Info/Info/Defense_num");

        // The tooltip is parented without keeping its world position and made the first sibling,
        // so the other children draw over it. It starts hidden.
        GameObject bufInfoObject = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, "UIPopup_SubInfo");
        bufInfoObject.transform.SetParent(transform, false);
        bufInfoObject.transform.SetAsFirstSibling();
        m_UIBuffSubInfo = bufInfoObject.AddComponent<UIBuffSubInfo>();
        m_UIBuffSubInfo.HideUI();

        m_UIBattleBuffGrid = transform.Find("InfoGrid").gameObject.AddComponent<UIBattleBuffGrid>();
        // The grid calls back into this popup for buff, attack and move icon taps, and each of
        // those opens the tooltip.
        m_UIBattleBuffGrid.InitOnce(OnClick_Buff, OnClick_Attack, OnClick_Move);

        transform.FindChild<UISoulzButton>("Close_button/btn_Area").onClick.AddListener(OnClick_Close);

        m_inited = true;
    }

    void OnClick_Close()
    {
        // Closing only deselects through the battle controller and does not call HideUI here.
        BattlenetController.Instance.DeSelect();
    }


    public static void ShowUIHelper(Pawn _pawn)
    {
        if (TutorialManager.Instance.IsLockedOnTutorial())
            return;

        //싱글튜토리얼일경우 튜토리얼 설정이 아니면 그냥 리턴
        if (BattleNet.Instance.IsSingleMode())
        {
            // In single mode the popup appears only for challenges whose ChallengeType is 2, and
            // for any other type this returns without showing.
            int cids = BattleNet.Instance.GetChallengeTid();
            TBL.ChallengeTable.Challenge temp = TBL.Container<TBL.ChallengeTable.ChallengeManager, TBL.ChallengeTable.Challenge, int>.GetData(cids);
            if (temp.ChallengeType != 2)
            {
                return;
            }
        }

        UIManager.Instance.ShowUI_N<UIBattleClickEvent>(_pawn);
    }

    public override void ShowUI(params object[] _params)
    {
        InitOnce();

        bool flag = true;

        //싱글튜토리얼일경우 턴체크
        if (BattleNet.Instance.IsSingleMode())
        {
            int cids = BattleNet.Instance.GetChallengeTid();
            TBL.ChallengeTable.Challenge temp = TBL.Container<TBL.ChallengeTable.ChallengeManager, TBL.ChallengeTable.Challenge, int>.GetData(cids);
            // The popup stays hidden until the current turn reaches the challenge's UIOn value.
            // For example, with UIOn 3 it is skipped on turn 2 and shown from turn 3.
            if (temp.UIOn > BattlenetController.Instance.GetTurnNumber())
            {
                flag = false;
            }
        }

        if (m_show == false || flag == false)
            return;

        base.ShowUI();

        // A first parameter that is not a Pawn leaves this null. UpdateInfo then returns at once,
        // and the refresh loop ends straight away and hides the popup.
        m_infoPawn = _params[0] as Pawn;

        m_UIBuffSubInfo.HideUI();
        UpdateInfo();

        // A loop that is already running is kept. Because it reads m_infoPawn on every pass, it
        // picks up the new pawn without a restart.
        if (m_coroutine == null || m_coroutine.State == Edelweiss.Coroutine.SafeCoroutineState.Terminated)
        {
            m_coroutine = Util.StartSafeCoroutine(this, coUpdateInfo());
        }
    }

    /// <summary>
    /// Returns true when the screen point lies over the buff grid, the team background, or the
    /// visible card panel's blur background, so taps there count as hitting the popup.
    /// </summary>
    public bool GetPointOver(Vector2 _point)
    {
        if (m_UIBattleBuffGrid.GetPointOver(_point))
        {
            return true;
        }

        Camera uiCam = SoulzMain.Instance.GetUICamera();

        if (RectTransformUtility.RectangleContainsScreenPoint(m_teamBG.rectTransform, _point, uiCam))
        {
            return true;
        }

        if (m_BattleCardsInfo != null && m_BattleCardsInfo.gameObject.activeSelf && RectTransformUtility.RectangleContainsScreenPoint(m_BattleCardsInfo.m_blurBG, _point, uiCam))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// The loop refreshes once per second and hides the popup as soon as the pawn is gone or dead.
    /// </summary>
    IEnumerator coUpdateInfo()
    {
        while (m_infoPawn != null && !m_infoPawn.IsDead())
        {
            UpdateInfo();
            yield return new WaitForSeconds(1);
        }
        HideUISelf();
    }

    private void UpdateInfo()
    {
        if (m_infoPawn == null)
        {
            return;
        }

        m_teamBG.color = TableUtil.GetTeamBaseColor((int)m_infoPawn.Team());

        eJobClass jobClass = m_infoPawn.m_jobClass;
        bool isClassActive = m_infoPawn.IsClassActive();

        m_ActivatedL_icon.gameObject.SetActive(isClassActive);
        m_ActivatedR_icon.gameObject.SetActive(isClassActive);
        m_classIcon.sprite = GameUtil.GetClassIcon(jobClass);

        // 부대에 영웅이 없는경우
        if (m_infoPawn.HasHero() == false)
        {
            string cName = DefineValue.GetJobClassName(jobClass);
            string cActivatedText = isClassActive ? DefineValue.GetJobClassActivatedText(jobClass) : string.Empty;
            m_UnitName.text = cActivatedText + cName;
        }
        else
        {
            m_UnitName.text = TableLocalize.Text_Name(TableUtil.GetCard(m_infoPawn.Data));
        }

        m_Troop_num.text = m_infoPawn.Data.soldierCount.ToString();
        m_AttackPower_num.text = m_infoPawn.GetTotalStatValue(StatType.Attack).ToString();
        // Defense is shown with up to two decimals and a percent sign. For example, 12.5 shows as
        // "12.5%" and 10 as "10%".
        m_Defense_num.text = m_infoPawn.GetTotalStatValue(StatType.Defense).ToString("0.##") + "%";

        // Buffs with no table row are left out. For buffs whose RenewType is not 1, only the first
        // entry per buff id is kept, so two entries of such a buff make one icon. With RenewType 1
        // the same two entries make two icons.
        m_collectBuffList.Clear();

        var bufflist = m_infoPawn.GetBuffDataAll();
        foreach (var newBuff in bufflist.Iter())
        {
            TBL.DataTable.Buff ref_buff = TBL.Container<TBL.DataTable.BuffManager, TBL.DataTable.Buff, int>.GetData(newBuff.buffTid);
            if (ref_buff != null)
            {
                if (ref_buff.RenewType != 1)
                {
                    if (m_collectBuffList.Exists(x => x.buffTid == newBuff.buffTid))
                    {
                        continue;
                    }
                }
                m_collectBuffList.Add(newBuff);
            }
        }

        m_UIBattleBuffGrid.UpdateUI(m_infoPawn.CanAttack(), m_infoPawn.CanMove(), m_collectBuffList);

        // An open tooltip is rebuilt without the click flag, so it keeps showing current data. Its
        // stored index picks the source: -2 for attack, -3 for move, otherwise a buff icon index.
        // The tooltip is hidden if that icon no longer exists.
        if (m_UIBuffSubInfo.gameObject.activeSelf)
        {
            if (m_UIBuffSubInfo.m_dataIndex == -2)
            {
                SubInfo_Attack(m_UIBattleBuffGrid.m_Attack_Root, false);
            }
            else if (m_UIBuffSubInfo.m_dataIndex == -3)
            {
                SubInfo_Move(m_UIBattleBuffGrid.m_Move_Root, false);
            }
            else
            {
                UIBattleBuffIcon icon = m_UIBattleBuffGrid.GetIcon(m_UIBuffSubInfo.m_dataIndex);
                if (icon != null)
                {
                    SubInfo_Buff(icon, false);
                }
                else
                {
                    m_UIBuffSubInfo.HideUI();
                }
            }
        }
        //유닛 스탯부분
        if (m_BattleCardsInfo != null && m_BattleCardsInfo.gameObject.activeSelf)
        {
            m_BattleCardsInfo.UpdateUI_Info(m_infoPawn);
        }
    }
    private void OnClick_Attack(GameObject _go)
    {
        SubInfo_Attack(_go, true);
    }
    /// <summary>
    /// The title and description pair depends on whether the pawn can attack now. The remaining
    /// value is 0, and index -2 lets later refreshes recognise this tooltip.
    /// </summary>
    private void SubInfo_Attack(GameObject _go, bool _isClick)
    {
        string title;
        string desc;
        int remain = 0;
        if (m_infoPawn.CanAttack())
        {
            title = TableUtil.GetString(1000010049);
            desc = TableUtil.GetString(1000010050);
        }
        else
        {
            title = TableUtil.GetString(1000010051);
            desc = TableUtil.GetString(1000010052);
        }
        m_UIBuffSubInfo.ShowUI(title, desc, remain, -2, _isClick);
        // The tooltip is moved to the anchor icon's world position.
        m_UIBuffSubInfo.transform.position = _go.transform.position;
    }
    private void OnClick_Move(GameObject _go)
    {
        SubInfo_Move(_go, true);
    }
    /// <summary>
    /// Works like SubInfo_Attack but checks CanMove, and uses index -3 so refreshes rebuild the
    /// move tooltip.
    /// </summary>
    private void SubInfo_Move(GameObject _go, bool _isClick)
    {
        string title;
        string desc;
        int remain = 0;
        if (m_infoPawn.CanMove())
        {
            title = TableUtil.GetString(1000010045);
            desc = TableUtil.GetString(1000010046);
        }
        else
        {
            title = TableUtil.GetString(1000010047);
            desc = TableUtil.GetString(1000010048);
        }
        m_UIBuffSubInfo.ShowUI(title, desc, remain, -3, _isClick);
        m_UIBuffSubInfo.transform.position = _go.transform.position;
    }
    private void OnClick_Buff(UIBattleBuffIcon _Icon)
    {
        SubInfo_Buff(_Icon, true);
    }
    private void SubInfo_Buff(UIBattleBuffIcon _Icon, bool _isClick)
    {
        BuffData buff = _Icon.m_buffData;
        int tid = buff.buffTid;
        int grade = buff.buffGrade;

        string buffname;
        string buffdesc;
        string buffgrade;
        GameUtil.GetBuffInfo(tid, grade, out buffname, out buffdesc, out buffgrade);
        // The buff's end_turn goes in as the remaining value, and the icon's grid index is stored
        // so a refresh can find the same icon again.
        m_UIBuffSubInfo.ShowUI(buffname, buffdesc, buff.end_turn, _Icon.m_index, _isClick);
        m_UIBuffSubInfo.transform.position = _Icon.transform.position;
    }

    public override void HideUI()
    {
        // The refresh loop is stopped first so it cannot refresh or hide the popup after it has
        // closed.
        if (m_coroutine != null)
        {
            Util.StopSafeCoroutine(this, m_coroutine);
            m_coroutine = null;
        }

        base.HideUI();
    }

    /// <summary>
    /// The escape key is not offered to this popup, and its escape handler does nothing.
    /// </summary>
    public override bool CanEscapeKeyPress()
    {
        return false;
    }

    public override void OnEscapeKeyPress()
    {
    }

    /// <summary>
    /// Ignored while no pawn is selected, so the buttons do not swap with nothing to show.
    /// </summary>
    void OnClick_InfoOpen()
    {
        if (m_infoPawn == null)
            return;

        m_InfoOpenBtn.SetActive(false);
        m_InfoCloseBtn.SetActive(true);

        if (m_BattleCardsInfo == null)
        {
            // The panel is used right after LoadPart, so OnLoadedPart must have assigned it during
            // that call.
            LoadPart("BattleCardsInfo");
        }
        m_BattleCardsInfo.ShowUI(m_infoPawn);
    }
    void OnClick_InfoClose()
    {
        m_InfoOpenBtn.SetActive(true);
        m_InfoCloseBtn.SetActive(false);

        if (m_BattleCardsInfo != null)
        {
            m_BattleCardsInfo.HideUI();
        }
    }

    public override void OnLoadedPart(string str)
    {
        base.OnLoadedPart(str);

        if(str == "BattleCardsInfo")
        {
            // The panel component is attached to the loaded child, found by the same name as the
            // part, and initialised once.
            m_BattleCardsInfo = transform.Find("BattleCardsInfo").gameObject.AddComponent<UIBattleClickEvent_BattleCardsInfo>();
            m_BattleCardsInfo.InitOnce();
        }
    }
}
