/*
 * Shows the user's name, grade number, grade title, grade icon and experience progress from the
 * user data in SoulzData.mainData. InitOnce caches the child widgets and blanks them. UpdateUI
 * fills them on each call and stores the callback that the user button invokes. InitOnce must run
 * before UpdateUI.
 */
using System.Linq;
using TBL;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIUserInfo : MonoBehaviour
{
	System.Action m_OnClick_UserName;
	Text m_UserName;
    Text m_UserGradeNum;        //계급번호
    Text m_UserGradeTitle;       //계급명
    Image m_UserGradeIcon;       //기본 계급장
    Text m_UserExpNum;           //경험치
    Slider m_UserExpGuageBar;    //경험치 그래프
    
    bool m_inited;

    //==============================================================================
	public void InitOnce()
    {
        if (m_inited)
        {
            return;
        }
        
        transform.FindChild<UISoulzButton>("btnUser").onClick.AddListener(OnClick_UserName);
        m_UserName = transform.FindChild<Text>("UserName_text");
        m_UserName.text = string.Empty;
        m_UserGradeNum = transform.FindChild<Text>("Grade_num");
        m_UserGradeNum.text = string.Empty;
        m_UserGradeTitle = transform.FindChild<Text>("Title_text");
        m_UserGradeTitle.text = string.Empty;
        m_UserGradeIcon = transform.FindChild<Image>("UserGrade_icon");
        m_UserGradeIcon.sprite = null;
        m_UserExpNum = transform.FindChild<Text>("Exp_num");
        m_UserExpNum.text = string.Empty;
        m_UserExpGuageBar = transform.FindChild<Slider>("ExpGuageBar");
        m_UserExpGuageBar.value = 0f;

        m_inited = true;
    }

	public void UpdateUI(System.Action _OnClick_UserName)
    {
		// The callback is stored before the early return, so the button still works when the grade
		// row is missing.
		m_OnClick_UserName = _OnClick_UserName;
        
        var currGrade = SoulzData.mainData.t_user.user_grade;
        var currGradeTable = TableUtil.GetPlayerGrade(currGrade);
        // With no grade row, every widget keeps its previous values.
        if (currGradeTable == null)
        {
            return;
        }
        var currgradeString = TBL.Container<TBL.StringTable.UserGradeManager, TBL.StringTable.UserGrade, int>.GetData(currGradeTable.ID);
       
        m_UserName.text = SoulzData.mainData.t_user.nick;
        m_UserGradeNum.text = currGrade.ToString();
        m_UserGradeTitle.text = currgradeString.UserGradeName;
        m_UserGradeTitle.color = Util.GetColor(currGradeTable.GradeTextColor);
        m_UserGradeIcon.sprite = TableUtil.GetPlayerGradeImage(currGrade);

        // Progress is measured from the grade's ExpOffset, and the target is clamped to at least 1
        // to avoid dividing by zero. Example: exp 1250, offset 1000 and TrainTime4Next 500 show
        // "250/500" and a bar value of 0.5.
        var currExp = SoulzData.mainData.t_user.exp - currGradeTable.ExpOffset;
        var nextExp = Mathf.Max(currGradeTable.TrainTime4Next, 1);
        m_UserExpNum.text = Util.Format("{0}/{1}", currExp, nextExp);
        m_UserExpGuageBar.value = (float)currExp / nextExp;

        var NoticeIcon = transform.Find("Ready");
        // Example: 450/500 gives 0.9 and shows Ready, while 400/500 gives exactly 0.8 and hides
        // it.
        NoticeIcon.gameObject.SetActive(m_UserExpGuageBar.value > 0.8f);
    }

    void OnClick_UserName()
    {
		// With no callback stored, the click does nothing.
		if (m_OnClick_UserName != null)
		{
			m_OnClick_UserName ();
		}
    }
}
