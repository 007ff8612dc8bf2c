using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 특정 정보를 표시하는 버튼 
/// </summary>
public class UISoulzInfoButton : MonoBehaviour
{
  // 특정 정보를 출력하기 위해 선언된 타입
  [SerializeField]
  private UIPopUp_MenuInfo.eInfoType m_infoType;


  // 출력할 텍스트
  public int m_txtID;


  // 초기화 완료 여부
  private bool is_inited = false;


  // 초기화
  private void InitOnce()
  {
    if (is_inited)
    {
      return;
    }

    UISoulzButton btnInfo   = this.transform.FindChild<UISoulzButton>("btnInfo");
    btnInfo.onClick.AddListener(OnClick_Info);

    is_inited               = true;
  }

  #region 이벤트
  /// <summary>
  /// Initialised in Awake so the listener exists before any click can arrive.
  /// </summary>
  private void Awake()
  {
    // 초기화
    this.InitOnce();
  }

  // 핸들러 - 정보 버튼 클릭
  private void OnClick_Info()
  {
    // The popup is placed at this object's world position and shows the current m_txtID, which
    // SetTextID can change at any time.
    UIPopUp_MenuInfo.ShowUIHelper(this.m_infoType, this.m_txtID, this.transform.position);

    return;
  }

  #endregion

  // 텍스트 ID 설정
  public void SetTextID(int _id)
  {
    m_txtID     = _id;
  } 
}
