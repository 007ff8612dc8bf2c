/*
 * One row of the add-friend list, able to show any of three kinds of user data. SetData first runs
 * InitOnce to find the child widgets and wire the two buttons. It then clears every stored data
 * reference, fills the one that matches the runtime type, and picks which layout object is
 * visible. Clicks go to the owner through onClick_Event and onClick_UserInfo. The owner then reads
 * the stored data back through GetUserUid, GetHiveVid and GetHiveIdentifier to decide which
 * request to send.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIFriend_AddFriendCell : MonoBehaviour
{
	/// <summary>
	/// OnClick_Add calls this delegate directly, so the owner must assign it before the row can be
	/// clicked.
	/// </summary>
	public System.Action<UIFriend_AddFriendCell> onClick_Event;

	public System.Action<UIFriend_AddFriendCell> onClick_UserInfo;

	enum eFriendType
	{
		None,
		InGame,
		Hive,
		Facebook,
	}
	/// <summary>
	/// Holds one layout object per kind. None has no entry, so SetFriendLayout(None) turns every
	/// layout off.
	/// </summary>
	Dictionary<eFriendType, GameObject> m_friendLayoutDic = new Dictionary<eFriendType, GameObject>();

	[SerializeField] RecommandFriendDataBattle m_recommandFriendData;

	[SerializeField] Net.FindUserData m_userData;

	[SerializeField] hive.ProfileHive m_hiveFriendData;

	Text m_userGrade;
	Text m_userID;
	Text m_tag;
	Image m_gradeIcon;

	UISoulzButton m_addButtonArea;

	/// <summary>
	/// Stops InitOnce from running twice. A second AddListener would fire each handler twice per
	/// click, and a second Add on the dictionary would throw on the duplicate key.
	/// </summary>
	bool is_inited = false;
	public void InitOnce()
	{
		if (this.is_inited == true)
		{
			return;
		}
		m_addButtonArea		= this.transform.FindChild<UISoulzButton>("AddRequest/btn_Area");
		m_addButtonArea.onClick.AddListener(this.OnClick_Add);
		this.transform.FindChild<UISoulzButton>("btnArea").onClick.AddListener(this.OnClick_UserInfo);

		m_friendLayoutDic.Clear();
		m_friendLayoutDic.Add(eFriendType.InGame,	this.transform.FindChild<Transform>("InGame").gameObject);
		m_friendLayoutDic.Add(eFriendType.Hive,		this.transform.FindChild<Transform>("Hive").gameObject);
		m_friendLayoutDic.Add(eFriendType.Facebook,	this.transform.FindChild<Transform>("Facebook").gameObject);

		this.m_userGrade	= this.transform.FindChild<Text>("UserGrade/Grade_num");
		this.m_gradeIcon	= this.transform.FindChild<Image>("UserGrade/GradeIcon");
		this.m_userID		= this.transform.FindChild<Text>("Text/UserID_text");
		this.m_tag			= this.transform.FindChild<Text>("Text/Tag_Text");

		this.is_inited = true;
	}

	public void SetData(object _userData) 
	{
		this.InitOnce();

		// All three references are reset so a reused row never keeps the previous row's data. The
		// getters rely on only the current type's field being non-null.
		m_recommandFriendData	= null;
		m_userData				= null;
		m_hiveFriendData		= null;

		// With null input the texts and layout from the last row stay on screen, but GetUserUid
		// returns 0 and the Hive getters return empty strings.
		if (_userData == null)
		{
			return;
		}

		// 친구정보로부터 
		if (_userData is RecommandFriendDataBattle)
		{
			this.SetFriendLayout(eFriendType.InGame);

			m_recommandFriendData = _userData as RecommandFriendDataBattle;

			this.m_gradeIcon.sprite = TableUtil.GetPlayerGradeImage(m_recommandFriendData.user_grade);
			this.m_userGrade.text	= m_recommandFriendData.user_grade.ToString();
			this.m_userID.text		= m_recommandFriendData.nick;
			this.m_tag.text			= m_recommandFriendData.tag;

			var isAlreadyFriend = SoulzData.IsMyFriend(m_recommandFriendData.user_uid);	// 이미 친구인가
			// The AddRequest group is hidden for users already in the friend list, so a request
			// can only be sent to non-friends.
			this.transform.Find("AddRequest").gameObject.SetActive(isAlreadyFriend == false);
		}
		else if (_userData is Net.FindUserData)
		{
			this.SetFriendLayout(eFriendType.InGame);

			m_userData = _userData as Net.FindUserData;

			this.m_gradeIcon.sprite = TableUtil.GetPlayerGradeImage(m_userData.user_grade);
			this.m_userGrade.text	= m_userData.user_grade.ToString();
			this.m_userID.text		= m_userData.nick;

			this.m_tag.text = m_userData.tag;

			var isAlreadyFriend = SoulzData.IsMyFriend(m_userData.user_uid);	// 이미 친구인가
			this.transform.Find("AddRequest").gameObject.SetActive(isAlreadyFriend == false);
		}
		else if (_userData is hive.ProfileHive)
		{
			this.SetFriendLayout(eFriendType.Hive);

			m_hiveFriendData = _userData as hive.ProfileHive;

			// Hive profiles carry no grade here, so grade 1 is shown and the tag comes from a
			// string table entry. The AddRequest group is always shown because no friend check is
			// made for these profiles.
			this.m_gradeIcon.sprite = TableUtil.GetPlayerGradeImage(1);
			this.m_userGrade.text	= "1";
			this.m_userID.text		= m_hiveFriendData.identifier;

			this.m_tag.text = TableUtil.GetString(1000013385);
			this.transform.Find("AddRequest").gameObject.SetActive(true);
		}
		else
		{
			// An unsupported type hides all three layouts and leaves the texts unchanged.
			this.SetFriendLayout(eFriendType.None);
		}
	}

	void SetFriendLayout(eFriendType _friendType)
	{
		foreach (var it in m_friendLayoutDic)
		{
			// Only the entry whose key matches stays active. For example, Hive turns InGame and
			// Facebook off.
			it.Value.SetActive(it.Key == _friendType);
		}
	}

	public void OnClick_Add()
	{
		this.onClick_Event(this);
	}

	public void OnClick_UserInfo()
	{
		this.onClick_UserInfo(this);
	}

	public uint GetUserUid()
	{
		// Returns the first positive uid of the two in-game data kinds. A result of 0 means the
		// row holds Hive data or nothing, and the list then falls back to the Hive vid.
		if (m_recommandFriendData != null && m_recommandFriendData.user_uid > 0)
			return m_recommandFriendData.user_uid;

		if (m_userData != null && m_userData.user_uid > 0)
			return m_userData.user_uid;

		return 0;
	}

	public string GetHiveVid()
	{
		if (m_hiveFriendData != null)
		{
			return m_hiveFriendData.vid;
		}

		// An empty string marks a row that holds no Hive profile.
		return string.Empty;
	}

	public string GetHiveIdentifier()
	{
		if (m_hiveFriendData != null)
		{
			return m_hiveFriendData.identifier;
		}

		return string.Empty;
	}

	public UISoulzButton GetAddButtonArea()
	{
		return m_addButtonArea;
	}
}
