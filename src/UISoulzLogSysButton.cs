using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 로그에 텍스트를 출력하는 버튼 
/// </summary>
public class UISoulzLogSysButton : MonoBehaviour
{
  // 출력할 텍스트
  [SerializeField]
  public int txtID;


  // 초기화 완료 여부
  private bool is_inited = false;


  // 초기화
  private void InitOnce()
  {
    if (is_inited)
    {
      return;
    }

    UISoulzButton btnInfo = this.transform.FindChild<UISoulzButton>("btnInfo");
    btnInfo.onClick.AddListener(OnClick_Info);

    is_inited = true;
  }

  #region 이벤트
  private void Awake()
  {
    // 초기화
    this.InitOnce();
  }

  // 핸들러 - 정보 버튼 클릭
  private void OnClick_Info()
  {
    // Kept here as well as in Awake; the guard makes the second call do nothing.
    this.InitOnce();

    // 설정된 텍스트가 있을 경우 클라이언트 로그 출력
    if (txtID > 0)
    {
      UIManager.Instance.LogSystemMsg(TableUtil.GetString(txtID));
    }

    return;
  }

  #endregion
}
