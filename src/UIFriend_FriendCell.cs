/*
 * A friend-list row showing a friend's grade, name, clan title and rank, plus one button group
 * chosen from the friend's state. InitOnce maps each Net.FriendState to its child group under
 * FriendListButtons and wires that group's buttons to forwarding methods. SetData fills the texts
 * and calls SetState, so only the group for the resolved state is active. Owners react through the
 * public Action fields, each called with this cell.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIFriend_FriendCell : MonoBehaviour
{
	/// <summary>
	/// Each OnClick method calls its delegate directly, so every delegate reachable from a visible
	/// button must be assigned by the owner.
	/// </summary>
	public System.Action<UIFriend_FriendCell> onClick_FriendDelete;
	public System.Action<UIFriend_FriendCell> onClick_BattleApply;
	public System.Action<UIFriend_FriendCell> onClick_FriendRequestCancel;
	public System.Action<UIFriend_FriendCell> onClick_Observe;
	public System.Action<UIFriend_FriendCell> onClick_JoinObserve;
	public System.Action<UIFriend_FriendCell> onClick_UserInfo;

	/// <summary>
	/// The state last passed to SetState. The local with the same name in SetData shadows it.
	/// </summary>
	Net.FriendState state;
	/// <summary>
	/// SetState indexes every value from OnLine to OnReplay, so each value in that range needs an
	/// entry here or the lookup throws KeyNotFoundException.
	/// </summary>
	Dictionary<Net.FriendState, Transform> stateRoot = new Dictionary<Net.FriendState, Transform>();

	/// <summary>
	/// Set by SetData, including to null. Owners reach it through the cell passed to each callback.
	/// </summary>
	public Net.UserData userData = null;

	Transform online;
	Transform offline;

	Text userGrade;
	Text userID;
	Text clanTilte;
	Image gradeIcon;
	Text Rank_num_size;
	Image m_Cup_IconImage;
	Image m_Shield_IconImage;

	bool is_inited = false;
	public void InitOnce()
	{
		if (this.is_inited == true)
		{
			return;
		}

		stateRoot.Add(Net.FriendState.OnLine, this.transform.Find("FriendListButtons/Online"));
		stateRoot.Add(Net.FriendState.Offline, this.transform.Find("FriendListButtons/Offline"));
		stateRoot.Add(Net.FriendState.FriendRequestCancel, this.transform.Find("FriendListButtons/FriendRequestCancel"));
		stateRoot.Add(Net.FriendState.InBattle, this.transform.Find("FriendListButtons/InBattle"));
		stateRoot.Add(Net.FriendState.InObserve, this.transform.Find("FriendListButtons/InObserve"));
		stateRoot.Add(Net.FriendState.OnReplay, this.transform.Find("FriendListButtons/OnReplay"));

		stateRoot[Net.FriendState.OnLine].FindChild<UISoulzButton>("BattleApply/btn_Area").onClick.AddListener(OnClick_BattleApply);
		stateRoot[Net.FriendState.OnLine].FindChild<UISoulzButton>("Delete/btn_Area").onClick.AddListener(OnClick_FriendDelete);

		stateRoot[Net.FriendState.Offline].FindChild<UISoulzButton>("Delete/btn_Area").onClick.AddListener(OnClick_FriendDelete);

		stateRoot[Net.FriendState.FriendRequestCancel].FindChild<UISoulzButton>("Cancel/btn_Area").onClick.AddListener(OnClick_FriendRequestCancel);

		stateRoot[Net.FriendState.InBattle].FindChild<UISoulzButton>("Observe/btn_Area").onClick.AddListener(OnClick_Observe);
		stateRoot[Net.FriendState.InBattle].FindChild<UISoulzButton>("Delete/btn_Area").onClick.AddListener(OnClick_FriendDelete);

		stateRoot[Net.FriendState.InObserve].FindChild<UISoulzButton>("JoinObserve/btn_Area").onClick.AddListener(OnClick_JoinObserve);
		stateRoot[Net.FriendState.InObserve].FindChild<UISoulzButton>("Delete/btn_Area").onClick.AddListener(OnClick_FriendDelete);

		stateRoot[Net.FriendState.OnReplay].FindChild<UISoulzButton>("BattleApply/btn_Area").onClick.AddListener(OnClick_BattleApply);
		stateRoot[Net.FriendState.OnReplay].FindChild<UISoulzButton>("Delete/btn_Area").onClick.AddListener(OnClick_FriendDelete);
		
		online = this.transform.Find("OnLine");
		offline = this.transform.Find("Offline");

		this.userGrade		= this.transform.FindChild<Text>("UserGrade/Grade_num");
		this.gradeIcon		= this.transform.FindChild<Image>("UserGrade/GradeIcon");
		this.userID			= this.transform.FindChild<Text>("Text/UserID_text");
		this.clanTilte		= this.transform.FindChild<Text>("Text/ClanTitle_Text");
		this.Rank_num_size	= this.transform.FindChild<Text>("Rank/Rank_num_size");
		this.m_Cup_IconImage	= this.transform.FindChild<Image>("Rank/Cup_IconImage");
		this.m_Shield_IconImage	= this.transform.FindChild<Image>("Rank/Shield_IconImage");

		this.transform.FindChild<UISoulzButton>("btnArea").onClick.AddListener(OnClick_UserInfo);

		// 친구수락 버튼은 더이상 사용하지 않는다
		var friendRequestButton = this.transform.Find("FriendListButtons/AcceptFriend");
		// The AcceptFriend group is optional in the prefab and is hidden when present.
		if (null != friendRequestButton)
			friendRequestButton.gameObject.SetActive(false);

		this.is_inited = true;
	}
	
	public void SetData(Net.UserData _userData, int _rank)
	{
		this.InitOnce();

		this.userData = _userData;

		// With null data the previous texts and button group stay visible.
		if (null == this.userData)
		{
			return;
		}

		// The sprite is replaced only when both the icon and the table sprite exist; otherwise the
		// previous sprite stays.
		if (null != this.gradeIcon)
		{
			Sprite gradeIconSprite = TableUtil.GetPlayerGradeImage(this.userData.user_grade);
			if (null != gradeIconSprite)
			{
				this.gradeIcon.sprite = gradeIconSprite;
			}
		}

		this.userGrade.text		= this.userData.user_grade.ToString();
		this.userID.text		= this.userData.nick;
		this.clanTilte.text		= userData.clan_name; // 클랜 칭호
		// A rank of 0 or less shows "-". Ranks 1 to 10 show the cup icon and all others show the
		// shield; for example, rank 11 shows "11" with the shield.
		this.Rank_num_size.text	= _rank <= 0 ? "-" : _rank.ToString();
		if(1 <= _rank && _rank <= 10)
		{
			this.m_Cup_IconImage.gameObject.SetActive(true);
			this.m_Shield_IconImage.gameObject.SetActive(false);
		}
		else
		{
			this.m_Cup_IconImage.gameObject.SetActive(false);
			this.m_Shield_IconImage.gameObject.SetActive(true);
		}

		bool isOnline = SoulzData.IsOnlineState(_userData);
		Net.FriendState state = SoulzData.GetFriendState(_userData);

		{
			// Pending requests keep their Cancel group even when the friend is offline. Other
			// offline friends get the Offline group with the time since their last login.
			if (isOnline == true || state == Net.FriendState.FriendRequestCancel)
			{
				SetState(state);
			}
			else
			{
				SetState(Net.FriendState.Offline);

				stateRoot[Net.FriendState.Offline].Find("TimePast").gameObject.SetActive(true);
				// Elapsed seconds are server time minus last_login_at, turned into text by Util
				// and inserted into a string table format.
				var timePast = Util.ConvertSecondTimeToString(SoulzData.ServerTimeSeconds-_userData.last_login_at);
				stateRoot[Net.FriendState.Offline].FindChild<Text>("TimePast/Title_text").text = string.Format(TableUtil.GetString(1000000068),timePast);
			}
		}

		// The indicators follow isOnline alone, so an offline pending request shows the Offline
		// indicator next to the Cancel group.
		online.gameObject.SetActive(isOnline);
		offline.gameObject.SetActive(!isOnline);

		// 일단 튜토리얼 끝난사람만 대전신청 버튼을 보여준다
		bool isDoneTutorial = TutorialManager.Instance.IsClearTutorial_FirstDeckSelect();

		// 로그인 중
		stateRoot[Net.FriendState.OnLine].Find("BattleApply").gameObject.SetActive(isDoneTutorial);

		// 대전기록 확인중
		stateRoot[Net.FriendState.OnReplay].Find("BattleApply").gameObject.SetActive(isDoneTutorial);
	}

	void SetState(Net.FriendState _state)
	{
		this.state = _state;

		// Walks the enum values from OnLine to OnReplay by integer and leaves active only the
		// group equal to the stored state.
		for (int i = (int)Net.FriendState.OnLine; i <= (int)Net.FriendState.OnReplay; ++i)
        {
            stateRoot[(Net.FriendState)i].gameObject.SetActive(state == (Net.FriendState)i ? true : false);
        }
	}

	public void OnClick_UserInfo()
	{
		this.onClick_UserInfo(this);
	}

	public void OnClick_FriendDelete()
	{
		this.onClick_FriendDelete(this);
	}

	public void OnClick_BattleApply()
	{
		this.onClick_BattleApply(this);
	}

	public void OnClick_FriendRequestCancel()
	{
		// 신청 취소하기
		this.onClick_FriendRequestCancel(this);
	}
	
	public void OnClick_Observe()
	{
		this.onClick_Observe(this);
	}

	public void OnClick_JoinObserve()
	{
		this.onClick_JoinObserve(this);
	}
}
