/*
 * Fills the versus screen shown at battle start with both players' profiles and the battle mode.
 * InitOnce caches the UI references for PlayerA and PlayerB into two USER_INFO structs. ShowUI,
 * reached through ShowUIHelper, reads the mode from BattleNet's start-battle packet and runs
 * SetUserInfo once for the local user and once for the opponent. The mode label is shared by both
 * calls, so the second call's settings are what remain on screen.
 */
using UnityEngine;
using UnityEngine.UI;
using TBL;
using MatchingTable = TBL.MatchingTable;
using StringTable = TBL.StringTable;
using UnionTable = TBL.UnionTable;

public class UIBattleStart : UIPanelBase
{
    /// <summary>
    /// References for one player's side. Since the fields are references, a copy of this struct
    /// still points at the same components, so writing text or sprites through a copy changes what
    /// is on screen.
    /// </summary>
    struct USER_INFO
    {
        public Text m_UserName;
        public Text m_DeckCat;
        public GameObject m_BattleGradeRoot;
        public Image m_BattleGrade;
        public Image m_BattleGradeStar;
        public Text m_BattleGradeMmr;
        public Text m_GradeNum;
        public Image m_GradeImage;
        public Text m_ClanName;
        public GameObject m_Union;
        public Image m_UnionGrade;
        public Text m_UnionName;
        public Image m_UnionImage;
    }

    private Text m_BattleModeText;

    private USER_INFO m_myInfo = new USER_INFO();
    private USER_INFO m_opponentInfo = new USER_INFO();

    private bool m_inited;

    public override void InitOnce()
    {
        // Later calls return at once, so the child lookups run only once.
        if (m_inited)
            return;

        m_myInfo.m_UserName = transform.FindChild<Text>("PlayerA/UserNameA_text");
        m_myInfo.m_DeckCat = transform.FindChild<Text>("PlayerA/DeckCategoryA_Text");

        m_myInfo.m_BattleGradeRoot = transform.Find("PlayerA/UIPart_BattleGrade").gameObject;
        m_myInfo.m_BattleGrade = transform.FindChild<Image>("PlayerA/UIPart_BattleGrade/GradeIcon");
        m_myInfo.m_BattleGradeStar = transform.FindChild<Image>("PlayerA/UIPart_BattleGrade/GradeStar");
        m_myInfo.m_BattleGradeMmr = transform.FindChild<Text>("PlayerA/UIPart_BattleGrade/MMR_num");
        // MMR text starts empty until SetUserInfo writes it.
        m_myInfo.m_BattleGradeMmr.text = string.Empty;

        m_myInfo.m_GradeNum = transform.FindChild<Text>("PlayerA/UserGradeA_image/Grade_num");
        m_myInfo.m_GradeImage = transform.FindChild<Image>("PlayerA/UserGradeA_image");
        m_myInfo.m_ClanName = transform.FindChild<Text>("PlayerA/ClanName_Text");

        m_myInfo.m_Union = transform.Find("PlayerA/Union").gameObject;
        m_myInfo.m_UnionGrade = transform.FindChild<Image>("PlayerA/Union/Union_Grade");
        m_myInfo.m_UnionName = transform.FindChild<Text>("PlayerA/Union/Union_Text");
        m_myInfo.m_UnionImage = transform.FindChild<Image>("PlayerA/Union/Union_image");




        // B
        m_opponentInfo.m_UserName = transform.FindChild<Text>("PlayerB/UserNameB_text");
        m_opponentInfo.m_DeckCat = transform.FindChild<Text>("PlayerB/DeckCategoryB_Text");

        m_opponentInfo.m_BattleGradeRoot = transform.Find("PlayerB/UIPart_BattleGrade").gameObject;
        m_opponentInfo.m_BattleGrade = transform.FindChild<Image>("PlayerB/UIPart_BattleGrade/GradeIcon");
        m_opponentInfo.m_BattleGradeStar = transform.FindChild<Image>("PlayerB/UIPart_BattleGrade/GradeStar");
        m_opponentInfo.m_BattleGradeMmr = transform.FindChild<Text>("PlayerB/UIPart_BattleGrade/MMR_num");
        m_opponentInfo.m_BattleGradeMmr.text = string.Empty;

        m_opponentInfo.m_GradeNum = transform.FindChild<Text>("PlayerB/UserGradeB_image/Grade_num");
        m_opponentInfo.m_GradeImage = transform.FindChild<Image>("PlayerB/UserGradeB_image");
        m_opponentInfo.m_ClanName = transform.FindChild<Text>("PlayerB/ClanName_Text");

        m_opponentInfo.m_Union = transform.Find("PlayerB/Union").gameObject;
        m_opponentInfo.m_UnionGrade = transform.FindChild<Image>("PlayerB/Union/Union_Grade");
        m_opponentInfo.m_UnionName = transform.FindChild<Text>("PlayerB/Union/Union_Text");
        m_opponentInfo.m_UnionImage = transform.FindChild<Image>("PlayerB/Union/Union_image");

        m_BattleModeText = transform.FindChild<Text>("VS_image/Mode_text");
        // Mode label starts empty until SetUserInfo picks the text for the mode.
        m_BattleModeText.text = string.Empty;

        m_inited = true;
    }

    public static void ShowUIHelper(BattlenetUser _myUser, BattlenetUser _opponentUser)
    {
        // Passes the local user first and the opponent second, matching the indexes ShowUI reads.
        UIManager.Instance.ShowUI_N<UIBattleStart>(_myUser, _opponentUser);
    }

    public override void ShowUI(params object[] _params)
    {
        InitOnce();
        base.ShowUI(_params);

        // The mode comes from the stored start-battle packet, not from the parameters, so that
        // packet must be set before the screen opens.
        string battle_mode = BattleNet.Instance.m_packet_start_battle.battle_mode;

        // The as cast yields null for any other parameter type, and the member reads below would
        // then throw.
        BattlenetUser me = _params[0] as BattlenetUser;
        USER_INFO myInfo = m_myInfo;
        SetUserInfo(
            myInfo,
            me.UserNick,
            me.UserGrade,
            me.UnionTid,
            me.Ladder_grade,
            me.MMR,
            me.ClanName,
            me.SelectedUnionBuff,
            me.Union_Lv,
            battle_mode
        );

        BattlenetUser opponent = _params[1] as BattlenetUser;
        USER_INFO opponentInfo = m_opponentInfo;
        SetUserInfo(
            opponentInfo, 
            opponent.UserNick,
            opponent.UserGrade,
            opponent.UnionTid, 
            opponent.Ladder_grade, 
            opponent.MMR,
            opponent.ClanName, 
            opponent.SelectedUnionBuff,
            opponent.Union_Lv,
            battle_mode
        );
    }

    void SetUserInfo(USER_INFO _info, string _user_nick, int _user_grade, int _union_tid, int _ladder_grade, int _mmr, string _clan_name, int _SelectedUnionBuff, int _Union_Lv, string _battle_mode)
    {
        _info.m_UserName.text = _user_nick;
        _info.m_GradeNum.text = _user_grade.ToString();

        string path = TableUtil.GetPlayerGradeImagePath(_user_grade);
        _info.m_GradeImage.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.Grade_Icon, path);

        // 진영 출력
        StringTable.Unions aUnion = StringTable.UnionsManager.GetData(_union_tid);

        // An unknown union id leaves the deck category text empty.
        if (aUnion == null)
        {
            _info.m_DeckCat.text = string.Empty;
        }
        else
        {
            _info.m_DeckCat.text = aUnion.Union;
        }

        // 티어, 별 출력
        MatchingTable.BattleGrade grade = GameUtil.GetBattleGrade(_ladder_grade);
        _info.m_BattleGrade.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.BattleGrade_Icon, grade.GradeIcon);

        // Grades with no star icon hide the star; otherwise both the sprite and the color come
        // from the grade row.
        if (string.IsNullOrEmpty(grade.StarIcon))
        {
            _info.m_BattleGradeStar.gameObject.SetActive(false);
        }
        else
        {
            _info.m_BattleGradeStar.gameObject.SetActive(true);
            _info.m_BattleGradeStar.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.BattleGrade_Icon, grade.StarIcon);
            _info.m_BattleGradeStar.color = Util.GetColor(grade.StarColor);
        }
        _info.m_BattleGradeMmr.text = _mmr.ToString();
        
        _info.m_ClanName.text = _clan_name;

        // 연습모드일경우 등급 숨김
        bool user_grade_active = true;
        // Practice modes single and replay_challenge hide the battle grade, clan name, player
        // grade image and mode label.
        if (Util.EqualIgnoreCase(_battle_mode, BattleNetMode.single.ToString()) || Util.EqualIgnoreCase(_battle_mode, BattleNetMode.replay_challenge.ToString()))
        {
            user_grade_active = false;
        }
        else
        {
            user_grade_active = true;
        }

        _info.m_BattleGradeRoot.gameObject.SetActive(user_grade_active);
        _info.m_ClanName.gameObject.SetActive(user_grade_active);
        _info.m_GradeImage.gameObject.SetActive(user_grade_active);
        m_BattleModeText.gameObject.SetActive(user_grade_active);

        

        // Mode label by mode: single gets text but stays hidden from the step above; arena also
        // hides the battle grade block while clan and player grade stay visible; any unlisted
        // mode, replay_challenge included, hides the label.
        if (Util.EqualIgnoreCase(_battle_mode, BattleNetMode.single.ToString()))
        {
            m_BattleModeText.text = TableUtil.GetString(1100001203);
        }
        else if (Util.EqualIgnoreCase(_battle_mode, BattleNetMode.free_battle.ToString()))
        {
            m_BattleModeText.text = TableUtil.GetString(1000014012);
        }
        else if (Util.EqualIgnoreCase(_battle_mode, BattleNetMode.battle.ToString()))
        {
            m_BattleModeText.text = TableUtil.GetString(1100001202);
        }
        else if (Util.EqualIgnoreCase(_battle_mode, BattleNetMode.arena.ToString()))
        {
            m_BattleModeText.text = TableUtil.GetString(1100001201);
            _info.m_BattleGradeRoot.gameObject.SetActive(false);
        }
        else
        {
            m_BattleModeText.gameObject.SetActive(false);
        }

        // A positive buff id shows the union block, with the union name formatted into a localized
        // string and an illustration from the buff row; zero or less hides the block.
        if (_SelectedUnionBuff > 0)
        {
            _info.m_Union.SetActive(true);
            UnionTable.UnionBuff unionBuff = UnionTable.UnionBuffManager.GetData(_SelectedUnionBuff);
            string unionName = StringTable.UnionsManager.GetData(unionBuff.ID).Union;
            _info.m_UnionName.text = string.Format(TableUtil.GetString(1200004004), unionName);
            _info.m_UnionImage.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.Union, unionBuff.UnionIllustQ);
            UnionTable.UnionLeveling unionLeveling = UnionTable.UnionLevelingManager.GetData(_Union_Lv);
            // With no leveling row for _Union_Lv, the grade image keeps whatever sprite it had
            // before.
            if (unionLeveling != null)
            {
                _info.m_UnionGrade.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.Card, unionLeveling.LV_icon);
            }
        }
        else
        {
            _info.m_Union.SetActive(false);
        }
    }
}
