/*
 * Drives the in-battle info panel. InitOnce binds the close, history and exit buttons to actions
 * supplied by the caller and caches the child UI elements by path. It must run before the other
 * methods, and UpdateUI returns early until it has. Show opens the panel and shows the recommend
 * toggle only while BattleNet reports a connection, matching the stored guide-auto option.
 * UpdateUI fills the win-point text, the map or stage title, and both players' grades, names and
 * clans from BattlenetController's two users. Collected-box counts arrive separately through
 * OnWatcherList and SetGainItemCount.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TBL;
using TBL.DataTable;
using TBL.StringTable;
using TBL.MatchingTable;
using static Net;

/// <summary>
/// 배틀 화면
/// </summary>
public class UIBattle_Info : MonoBehaviour
{
	/// <summary>
	/// Looked up at the same path as m_playerA_CollectedBox_Item_num, so OnWatcherList and
	/// SetGainItemCount with mine true both write this one label.
	/// </summary>
	private Text m_collectBoxNum_My;


	//전투정보창////////////////////
	private GameObject m_mapTitle;
	private Text m_mapTitleText;
	private GameObject m_stageTitle;
	private Text m_stageTitleText;
	private Text m_winPointCondition;

	private Image	m_PlayerA_BattleGradeIcon;
	private Image	m_PlayerA_BattleGradeStar;
	private Image	m_PlayerB_BattleGradeIcon;
	private Image	m_PlayerB_BattleGradeStar;

	private Text m_playerA_Name;
	private Text m_playerB_Name;

	private GameObject m_playerA_ClanInfo;
	private Image m_PlayerA_ClanFlag;
	private Text m_playerA_ClanName;
	private GameObject m_playerB_ClanInfo;
	private Image m_PlayerB_ClanFlag;
	private Text m_playerB_ClanName;

	private Text m_playerA_CollectedBox_Item_num;
	private Text m_playerB_CollectedBox_Item_num;
	//전투정보창 끝/////////////////////

	private GameObject m_History;

	private GameObject m_Recommend;
	private UISoulzButton m_Recommend_On;
	private UISoulzButton m_Recommend_Off;

	private bool m_inited = false;
	/// <summary>
	/// The m_inited guard stops repeated calls from adding duplicate listeners. Show, UpdateUI and
	/// the click handlers all use the fields cached here.
	/// </summary>
	public void	InitOnce(UnityAction _OnClick_CloseMenu, UnityAction _OnClick_ViewHistory, UnityAction _OnClick_ExitBattle)
	{
		if (m_inited) { return; }

		transform.FindChild<UISoulzButton>("Close/btnClose").onClick.AddListener(_OnClick_CloseMenu);
		transform.FindChild<UISoulzButton>("Info_grid/History/btnHistory").onClick.AddListener(_OnClick_ViewHistory);
		transform.FindChild<UISoulzButton>("Info_grid/btnEndBattle/btnEndBattle").onClick.AddListener(_OnClick_ExitBattle);

		m_collectBoxNum_My = transform.FindChild<Text>("PlayerA/CollectedBox/Item_num");
		// The own box counter starts at X0 until a watcher list or a gain count updates it.
		m_collectBoxNum_My.text = "X" + "0";

		m_mapTitle = transform.Find("Info_grid/MapTitle").gameObject;
		m_mapTitleText = transform.FindChild<Text>("Info_grid/MapTitle/Text");
		m_stageTitle = transform.Find("Info_grid/StageTitle").gameObject;
		m_stageTitleText = transform.FindChild<Text>("Info_grid/StageTitle/Text");
		m_winPointCondition = transform.FindChild<Text>("Info_grid/Wincondition03/Text");

		m_History = transform.FindChild<Transform>("Info_grid/History").gameObject;
		// The history button starts visible; SetActiveHistoryButton can hide it later.
		m_History.gameObject.SetActive(true);


		m_PlayerA_BattleGradeIcon	= transform.FindChild<Image>("PlayerA/UserInfo/UIPart_BattleGrade/GradeIcon");
		m_PlayerA_BattleGradeStar	= transform.FindChild<Image>("PlayerA/UserInfo/UIPart_BattleGrade/GradeStar");
		m_PlayerB_BattleGradeIcon	= transform.FindChild<Image>("PlayerB/UserInfo/UIPart_BattleGrade/GradeIcon");
		m_PlayerB_BattleGradeStar	= transform.FindChild<Image>("PlayerB/UserInfo/UIPart_BattleGrade/GradeStar");

		m_playerA_Name = transform.FindChild<Text>("PlayerA/MyName_text");
		m_playerB_Name = transform.FindChild<Text>("PlayerB/EnemyName_text");

		m_playerA_CollectedBox_Item_num = transform.FindChild<Text>("PlayerA/CollectedBox/Item_num");
		m_playerB_CollectedBox_Item_num = transform.FindChild<Text>("PlayerB/CollectedBox/Item_num");

		m_playerA_ClanInfo = transform.Find("PlayerA/ClanInfo").gameObject;
		m_PlayerA_ClanFlag = transform.FindChild<Image>("PlayerA/ClanInfo/Clan_icon");
		m_playerA_ClanName = transform.FindChild<Text>("PlayerA/ClanInfo/ClanTitle_text");

		m_playerB_ClanInfo = transform.Find("PlayerB/ClanInfo").gameObject;
		m_PlayerB_ClanFlag = transform.FindChild<Image>("PlayerB/ClanInfo/Clan_icon");
		m_playerB_ClanName = transform.FindChild<Text>("PlayerB/ClanInfo/ClanTitle_text");

		m_Recommend = transform.Find("Info_grid/Recommend").gameObject;
		m_Recommend_On = transform.FindChild<UISoulzButton>("Info_grid/Recommend/On/btnOn");
		m_Recommend_Off = transform.FindChild<UISoulzButton>("Info_grid/Recommend/Off/btnOff");
		// Each button stores the state it stands for: On stores true and Off stores false.
		m_Recommend_On.onClick.AddListener(() => { OnClick_Recommend(true); });
		m_Recommend_Off.onClick.AddListener(() => { OnClick_Recommend(false); });

		m_inited = true;
	}
	

	public void	Show()
	{
		gameObject.SetActive(true);
		UIHudTextManager.Instance.ClearResouceEffect();

		// Without a connection the whole recommend group is hidden and the option is left
		// unchanged.
		if (BattleNet.Instance.IsConnected())
		{
			m_Recommend.SetActive(true);
			bool auto = PlayerPrefsManager.Option.GetGuideAuto();
			// Only the button for the opposite state is shown. With guide-auto true, only Off is
			// laid out, so pressing it turns the option off.
			m_Recommend_On.SetLayoutActive(!auto);
			m_Recommend_Off.SetLayoutActive(auto);
		}
		else
		{
			m_Recommend.SetActive(false);
		}
	}

	void OnClick_Recommend(bool _value)
	{
		// Stores the choice first, then swaps the visible button the same way Show does, so the
		// button shown always offers the other state.
		PlayerPrefsManager.Option.SetGuideAuto(_value);
		m_Recommend_On.SetLayoutActive(!_value);
		m_Recommend_Off.SetLayoutActive(_value);
	}

	public void	Hide()
	{
		gameObject.SetActive(false);
	}

	public void UpdateUI()
	{
		// Every step below reads the cached fields and the controller's users, so nothing is drawn
		// before InitOnce or while the controller is missing.
		if (!m_inited) { return; }

		if (BattlenetController.Instance == null) { return; }

		if (BattleNet.Instance.IsArenaMode())
		{
			// Both modes use the same format string. Only the maximum differs: WinPointMaxArena in
			// arena mode, WinPointMax otherwise.
			m_winPointCondition.text = string.Format(TableUtil.GetString(1100000703), TableUtil.InitData.WinPointMaxArena);
		}
		else
		{
			m_winPointCondition.text = string.Format(TableUtil.GetString(1100000703), TableUtil.InitData.WinPointMax);
		}


		int stageTid = BattleNet.Instance.GetStageTid();

		// Single mode shows the stage name from the challenge table; other modes show the map
		// title from the stage table. Each text is cleared first, so a missing table row leaves it
		// empty instead of stale.
		if (BattleNet.Instance.IsSingleMode())
		{
			m_mapTitle.SetActive(false);
			m_stageTitle.SetActive(true);

			m_stageTitleText.text = string.Empty;
			int challengeTid = BattleNet.Instance.GetChallengeTid();
			TBL.StringTable.Challenge data = TBL.StringTable.ChallengeManager.GetData(challengeTid);
			if (data != null)
			{
				m_stageTitleText.text = data.StageName;
			}
		}
		else
		{
			m_mapTitle.SetActive(true);
			m_stageTitle.SetActive(false);

			m_mapTitleText.text = string.Empty;
			TBL.StringTable.Stage stageData = TBL.StringTable.StageManager.GetData(stageTid);
			if (stageData != null)
			{
				m_mapTitleText.text = stageData.MapTitle;
			}
		}


		// A :: 자신의 정보 세팅
		{
			BattlenetUser user = BattlenetController.Instance.m_myUser;
			// The grade comes from Ladder_grade. An empty StarIcon hides the star; otherwise the
			// star sprite and its StarColor tint are applied.
			BattleGrade grade_A = GameUtil.GetBattleGrade(user.Ladder_grade);

			m_PlayerA_BattleGradeIcon.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.BattleGrade_Icon, grade_A.GradeIcon);
			if (string.IsNullOrEmpty(grade_A.StarIcon))
				m_PlayerA_BattleGradeStar.gameObject.SetActive(false);
			else
			{
				m_PlayerA_BattleGradeStar.gameObject.SetActive(true);
				m_PlayerA_BattleGradeStar.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.BattleGrade_Icon, grade_A.StarIcon);
				m_PlayerA_BattleGradeStar.color = Util.GetColor(grade_A.StarColor);
			}			
		}

		// B :: 상대의 정보 세팅
		{
			BattlenetUser user = BattlenetController.Instance.m_opponentUser;
			// Same steps as player A, but for the opponent; grade_A holds the opponent's grade
			// here.
			BattleGrade grade_A = GameUtil.GetBattleGrade(user.Ladder_grade);

			m_PlayerB_BattleGradeIcon.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.BattleGrade_Icon, grade_A.GradeIcon);
			if (string.IsNullOrEmpty(grade_A.StarIcon))
				m_PlayerB_BattleGradeStar.gameObject.SetActive(false);
			else
			{
				m_PlayerB_BattleGradeStar.gameObject.SetActive(true);
				m_PlayerB_BattleGradeStar.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.BattleGrade_Icon, grade_A.StarIcon);
				m_PlayerB_BattleGradeStar.color = Util.GetColor(grade_A.StarColor);
			}
		}

		if (BattleNet.Instance.IsSingleMode())
		{
			// In single mode the own name comes from the saved main user data, not from m_myUser.
			m_playerA_Name.text = SoulzData.mainData.t_user.nick;
			m_playerB_Name.text = BattlenetController.Instance.m_opponentUser.UserNick;
		}
		else
		{
			m_playerA_Name.text = BattlenetController.Instance.m_myUser.UserNick;
			m_playerB_Name.text = BattlenetController.Instance.m_opponentUser.UserNick;	
		}

		BattlenetUser myUser = BattlenetController.Instance.m_myUser;
		// The clan block is shown only for a non-empty clan name. Flag and name are written only
		// then, so a hidden block keeps its old values.
		if(!string.IsNullOrEmpty(myUser.ClanName))
		{
			m_playerA_ClanInfo.SetActive(true);
			m_PlayerA_ClanFlag.sprite = GameUtil.GetFlagImage(myUser.ClanFlag);
			m_playerA_ClanName.text = myUser.ClanName;
		}
		else
		{
			m_playerA_ClanInfo.SetActive(false);
		}
   
		BattlenetUser opUser = BattlenetController.Instance.m_opponentUser;
		if(!string.IsNullOrEmpty(opUser.ClanName))
		{
			m_playerB_ClanInfo.SetActive(true);
			m_PlayerB_ClanFlag.sprite = GameUtil.GetFlagImage(opUser.ClanFlag);
			m_playerB_ClanName.text = opUser.ClanName;
		}
		else
		{
			m_playerB_ClanInfo.SetActive(false);
		}
	}
	public void	SetActiveHistoryButton(bool _isActive) { m_History.SetActive(_isActive); }

	public void OnWatcherList(BattleNet.PacketWatcherList.Reply reply)
	{
		// Team 1 reads team_1's box count; any other team value reads team_2's.
		int myTeam = BattlenetController.Instance.m_myUser.Team;
		if (myTeam == 1)
			m_collectBoxNum_My.text = "X" + reply.team_1_gain_drop_box;
		else
			m_collectBoxNum_My.text = "X" + reply.team_2_gain_drop_box;
	}

	public void SetGainItemCount(int count, bool mine)
	{
		// mine true writes the PlayerA label and false writes the PlayerB label, each as X
		// followed by the count.
		if (mine) m_playerA_CollectedBox_Item_num.text = "X" + count;
		else m_playerB_CollectedBox_Item_num.text = "X" + count;
	}
}
