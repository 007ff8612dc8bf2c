/*
 * Shows a rating prompt whose description line depends on whether it is the first prompt. Yes
 * records the prompt through PlayerPrefsManager, opens the review URL from the server's system
 * message reply when one is set, then hides. No and Close only hide.
 */
using UnityEngine;

public class UIPopUp_AskPanel_RateLink : UISystemPopupBase 
{
	private bool m_inited;
	private GameObject m_firstText;
    private GameObject m_otherext;

    public override void InitOnce()
	{
		// The guard keeps repeated shows from adding the three click listeners again.
		if (m_inited)
			return;
		m_inited = true;
        m_firstText = transform.Find("Rate/1stDes_text").gameObject;
        m_otherext = transform.Find("Rate/2ndDes_text").gameObject;

        transform.FindChild<UISoulzButton>("Rate/Buttons/YesButton/btn_Area").onClick.AddListener(OnClick_OK);
		transform.FindChild<UISoulzButton>("Rate/Buttons/NoButton/btn_Area").onClick.AddListener(HideUISelf);
        transform.FindChild<UISoulzButton>("Rate/Close_button/btn_Area").onClick.AddListener(HideUISelf);
    }

    public static void ShowUIHelper(bool _isFirst)
    {
        UIManager.Instance.ShowUI_N<UIPopUp_AskPanel_RateLink>(_isFirst);
    }

    public override void ShowUI(params object[] _params)
	{
		InitOnce();
		base.ShowUI(_params);
        // _params[0] must be a boxed bool, which ShowUIHelper passes; exactly one of the two
        // description texts stays active.
        var isFirst = (bool)_params[0];
        m_firstText.SetActive(isFirst);
        m_otherext.SetActive(!isFirst);
    }

	public override void ManagedRefresh()
	{
		base.ManagedRefresh();
	}

    private void OnClick_OK()
    {
        // This runs before the URL check, so the prompt is recorded even when no review URL is
        // set.
        PlayerPrefsManager.SetLastRatePopupActive();

        var url = Net.Instance.m_SysMsgAck.review_url;
        if (!string.IsNullOrEmpty(url))
        {
            Application.OpenURL(url);
        }
        HideUISelf();
    }
}
