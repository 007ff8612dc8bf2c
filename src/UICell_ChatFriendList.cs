/*
 * Renders one friend-list row. InitOnce caches the child Text, Image and GameObject references and
 * wires the send button once. SetUserData fills those references from a user record and stores a
 * click callback, and the button then invokes that callback with the stored record. SetUserData
 * calls InitOnce itself, so a fresh row can be filled directly.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UICell_ChatFriendList : MonoBehaviour {
	[SerializeField]
	private Net.UserData m_userData;														// 유저 정보

	public System.Action<Net.UserData> m_OnClick_Event;

	private Text		m_user_id;
	private Text		m_clan_name;
	private Text		m_game_point;

	//GradeIcon
	private Text		m_grade_num;														// 등급 숫자
	private Image		m_grade_icon;													// 등급 아이콘

	private GameObject	m_OnLine;														// 접속중...
	private GameObject	m_OffLine;													// 오프라인...
	private GameObject m_OnGoing;

	private bool is_inited;
	/// <summary>
	/// The is_inited guard keeps repeat calls from adding the OnClick_Root listener a second time.
	/// </summary>
	public void InitOnce() {
		if (is_inited) {
			return;
		}

		//GradeIcon
		m_grade_num = transform.FindChild<Text>("UserGrade/Grade_num");
		m_grade_num.text = string.Empty;
		m_grade_icon = transform.FindChild<Image>("UserGrade/GradeIcon");
		m_grade_icon.sprite = null;

		m_user_id = transform.FindChild<Text>("Text/UserID_text");
		m_user_id.text = string.Empty;
		m_clan_name = transform.FindChild<Text>("Text/ClanTitle_Text");
		m_clan_name.text = string.Empty;

		m_OnLine = transform.Find("OnLine").gameObject;
		m_OffLine = transform.Find("Offline").gameObject;
		m_OnGoing = transform.Find("Button/OnGoing").gameObject;
		transform.FindChild<UISoulzButton>("Button/Send/btn_Area").onClick
			.AddListener(OnClick_Root);

		is_inited = true;
	}

	public void SetUserData(Net.UserData _data, bool _onGoing,  Action<Net.UserData> _clickEvent) {
		InitOnce();
		m_userData = _data;
		m_OnClick_Event = _clickEvent;

		bool is_online;

		// Exactly one of the online and offline markers is active for any record.
		is_online = m_userData.IsOnline();
		m_OnLine.SetActive(is_online);
		m_OffLine.SetActive(!is_online);
		m_OnGoing.SetActive(_onGoing);

		if (m_grade_icon != null) {
			Sprite grade_sprite = TableUtil.GetPlayerGradeImage(m_userData.user_grade);

			// When the table has no sprite for the grade, the icon keeps whatever sprite it
			// already had, which is null right after InitOnce.
			if (grade_sprite != null) {
				m_grade_icon.sprite = grade_sprite;
			}
		}
		m_grade_num.text = m_userData.user_grade.ToString();
		m_user_id.text = m_userData.nick;
		m_clan_name.text = m_userData.clan_name;
	}

	public Net.UserData GetUserData() {
		return m_userData;
	}

	private void OnClick_Root() {
		if (m_OnClick_Event != null) {
			m_OnClick_Event(m_userData);
		}
	}
}
