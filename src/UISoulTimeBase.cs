/*
 * Shows a charging timer as text and a fill bar and drives a reset/buy button from it. InitOnce
 * wires the button to an external callback and caches the UI parts; UpdateUI, also run by OnEnable
 * once initialised, reads the user's grade, computes the maximum seconds and registers this
 * instance's change and completion handlers with SoulTimeBaseListener under its instance ID.
 * OnDisable and ExplicitDestroy remove that registration. BuySoulTimeBase converts the seconds
 * left until full into a stone cost and asks the player to confirm a recharge.
 */
using TBL.DataTable;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 소울 메일 타이머 UI
/// </summary>
public class UISoulTimeBase : MonoBehaviour
{
  // 소울 메일 타이머 - 소모된 시간(초) / 소울 메일 최대 충전시간(초)
  private int m_soulTimerMax;

  // 소울 메일 타이머 - 유저 남은 시간
  private Text            m_SoulTimeText;
  // 소울 메일 타이머 - 유저 회수 시간
  private Text            m_SoulTimeGradeText;
  // 소울 메일 타이머 - UI 타이머 게이지
  private Image           m_SoulTimeFillBar;

  // 개체 파괴 시 이벤트 전송 방지
  private bool            m_destroying;

  // 외부 - 소울 메일 타이머- 소울스톤 구입 처리 액션
  private System.Action   m_OnClick_BuySoulTimeBase;

  #region 초기화

  // 초기화 됬는가
  private bool            m_inited;

  // 초기화
  public void InitOnce(System.Action _OnClick_BuySoulTimeBase)
  {
    if (m_inited)
    {
      return;
    }

    m_OnClick_BuySoulTimeBase       = _OnClick_BuySoulTimeBase;

    UISoulzButton resetBtn          = this.transform.FindChild<UISoulzButton>("ResetButton/btn_Area");
    // Makes the button image receive pointer events so clicks reach the listener.
    resetBtn.image.raycastTarget    = true;
    resetBtn.onClick.AddListener(OnClick_BuySoulTimeBase);

    m_SoulTimeText                  = this.transform.FindChild<Text>("SoulTime/Time_num");
    m_SoulTimeGradeText             = this.transform.FindChild<Text>("TimerGrade/Grade_num");

    m_SoulTimeFillBar               = this.transform.FindChild<Image>("Timer/FillBar");

    m_inited = true;
  }

  #endregion

  #region 이벤트

  // 유니티 이벤트 - 활성화
  private void OnEnable()
  {
    // OnEnable can fire before InitOnce has cached the texts, so it waits until initialisation is
    // done.
    if (!m_inited)
    {
      return;
    }

    this.UpdateUI();
  }

  #endregion

  // 초기화 및 UI 업데이트
  public void UpdateUI()
  {
    // After ExplicitDestroy this returns, so callers such as the recharge callback cannot register
    // the handlers again.
    if (m_destroying)
    {
      return;
    }

    // 유저 등급에 따른 소울 타임 정보
    int user_grade                  = SoulzData.mainData.t_user.user_grade;
    UserGrade userInfo              = TableUtil.GetPlayerGrade(user_grade);
    if (userInfo == null)
    {
      // With no grade row, nothing is registered and m_soulTimerMax keeps its previous value.
      return;
    }

    // 소울 타임 기준 시간(초)
    this.m_soulTimerMax             = userInfo.SoulTimerMax * 60;
    // The table value is multiplied by 60 to get seconds, e.g. 30 gives 1800; registration uses
    // the same instance ID that OnDisable and ExplicitDestroy remove.
    SoulTimeBaseListener.Instance.SetEventHandler(base.GetInstanceID(), OnChanged_SoulTimeBase, OnComplete_SoulTimeBase);

    this.m_SoulTimeGradeText.text   = userInfo.SoulTimerGrade.ToString();
  }

  // 핸들러 - 소울 타임 기준 타이머 업데이트
  private void OnChanged_SoulTimeBase(double _total_seconds)
  {
    // Ticks arriving while the object is hidden are ignored.
    if (!this.gameObject.activeInHierarchy)
    {
      return;
    }

    this.m_SoulTimeText.text        = Util.ConvertSecondTimeToDigitStringForSoulTimeBase(_total_seconds);
    // The bar fills in proportion to the reported seconds, e.g. 900 of 1800 gives 0.5.
    this.m_SoulTimeFillBar.fillAmount = (float)_total_seconds / this.m_soulTimerMax;

    // Below the maximum, the button text and active layout are reapplied only when the text
    // differs, so repeated ticks do not call SetLayoutActive again; at or past the maximum the
    // other text and the Ready marker are shown.
    if (this.m_soulTimerMax > (int)_total_seconds)
    {
      Text resetBtnText             = this.transform.FindChild<Text>("ResetButton/Text");
      if (resetBtnText.text        != TableUtil.GetString(1000000210))
      {
        resetBtnText.text           = TableUtil.GetString(1000000210);
        
        UISoulzButton resetBtn      = this.transform.FindChild<UISoulzButton>("ResetButton/btn_Area");
        resetBtn.SetLayoutActive(true);
      }

      this.transform.Find("Ready").gameObject.SetActive(false);
    }
    else
    {
      Text resetBtnText             = this.transform.FindChild<Text>("ResetButton/Text");
      resetBtnText.text             = TableUtil.GetString(1000000220);

      this.transform.Find("Ready").gameObject.SetActive(true);
    }
  }

  // 핸들러 - 소울 타임 기준 타이머 종료
  private void OnComplete_SoulTimeBase()
  {
    // On completion SetLayoutActive(false) puts the button into its disabled layout and also
    // disables the component.
    Text resetBtnText               = this.transform.FindChild<Text>("ResetButton/Text");
    resetBtnText.text               = TableUtil.GetString(1000000220);

    UISoulzButton resetBtn          = this.transform.FindChild<UISoulzButton>("ResetButton/btn_Area");
    resetBtn.SetLayoutActive(false);
  }

  // 핸들러 - 소울스톤 결제 요청
  private void OnClick_BuySoulTimeBase()
  {
    if (this.m_OnClick_BuySoulTimeBase != null)
    {
      this.m_OnClick_BuySoulTimeBase();
    }
  }
  

  // 소울스톤 구입 처리
  public void BuySoulTimeBase(GameUtil.OnGotoCashShop_Delegate _OnGotoCashShop_Event)
  {
    double remainSeconds_until_full           = SoulTimeBaseListener.Instance.GetRemainTotalSeconds_Until_FullCharge();
    int soulStone_amount_until_full           = GameUtil.SoulTimeSecond_To_SoulStone(remainSeconds_until_full);

    // A cost of zero or less means nothing to buy, so only an OK notice is shown.
    if (soulStone_amount_until_full <= 0)
    {
      string messge                           = TableUtil.GetString(1200002009);
      UIPopUp_AskPanel_General.ShowUIHelper(UIPopUp_AskPanel_General.eOpenType.Ok, messge, null);
      return;
    }

    // The purchase popup opens only when the affordability check passes, and only the BuyStone
    // answer sends the recharge request, whose callback refreshes the UI.
    if (GameUtil.CanBuy_And_ShowGotoCashShopPopup(PriceType.Stone, soulStone_amount_until_full, _OnGotoCashShop_Event))
    {
      string messge                           = TableUtil.GetString(1200002008);
      UIPopUp_AskPanel_General.ShowUIHelper(UIPopUp_AskPanel_General.eOpenType.BuyStone_Or_BuyTime, messge, 0, soulStone_amount_until_full, delegate (ePopUpAskResult __ask_result)
      {
        if (__ask_result == ePopUpAskResult.BuyStone)
        {
          Net.Instance.RechargeSoulTime(delegate()
          {
            this.UpdateUI();
          });
        }
      });
      return;
    }
  }

  #region 이벤트

  // 유니티 이벤트 - 비활성화
  private void OnDisable()
  {
    // Stops ticks while disabled; the next OnEnable registers again through UpdateUI.
    SoulTimeBaseListener.Instance.RemoveEventHandler(base.GetInstanceID());
  }

  #endregion

  // 소멸 처리
  public void ExplicitDestroy()
  {
    // The flag is set before the handler is removed, so no later UpdateUI can add it back.
    m_destroying    = true;
    SoulTimeBaseListener.Instance.RemoveEventHandler(base.GetInstanceID());
  }
}
