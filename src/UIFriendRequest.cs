using UnityEngine;
using UnityEngine.UI;

using System.Text;

public class UIFriendRequest : MonoBehaviour {
	private bool m_inited;
	public uint user_uid; 
	public string nick_name;					//상대편 닉네임
	private Text m_Time;						//기다린 시간
	private Text m_Message;						//메세지
	private int m_MessageLocalTxtID;			//메세지 텍스트
	
	public void InitOnce() {
		if (m_inited) {
			return;
		}
		//불러오기
		m_Message = transform.FindChild<Text>("Message");
		UITextLocalize localize = m_Message.GetComponent<UITextLocalize>();
		// The localizer is turned off so it cannot overwrite the formatted message. Its txtID is
		// kept as the format template.
		localize.enabled = false;	//텍스트로컬라이즈 꺼줌
		m_MessageLocalTxtID = localize.txtID; //텍스트 ID 불러오기

		m_Time = transform.FindChild<Text>("Time");
		// The waiting time label is always hidden.
		m_Time.gameObject.SetActive(false);		//수락기간

		transform.FindChild<UISoulzButton>("AcceptButton/btnArea").onClick.AddListener(OnClick_AcceptButton);
		transform.FindChild<UISoulzButton>("RefuseButton/btnArea").onClick.AddListener(OnClick_RefuseButton);
		
		m_inited = true;
	}

	/// <summary>
	/// 컨텐츠에 대한 설정을 해줍니다.
	/// </summary>
	public void SetData(uint _user_uid, string _nick_name) {
		InitOnce();

		user_uid = _user_uid;
		nick_name = _nick_name;

		//User nick name
		StringBuilder sb = Util.GetStringBuilderWithCleard();
		// The shared builder is cleared first, and its text is read out right away.
		sb.AppendFormatEx(TableUtil.GetString(m_MessageLocalTxtID), nick_name);
		m_Message.text = sb.ToString();
	}

	/// <summary>
	/// 수락 버튼 이벤트
	/// </summary>
	private void OnClick_AcceptButton() {
	}
	
	/// <summary>
	/// 거절 버튼 이벤트
	/// </summary>
	private void OnClick_RefuseButton() {
	}
}
