using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 이미지 로딩(리소스로드) 및 경고(대체이미지)
/// </summary>
[RequireComponent(typeof(Image))]
public class UISoulzImageFullLoader : MonoBehaviour
{
  /// <summary>
  /// 에디터 상에서 만들어진 리소스는 반드시 있어야 한다. 없으면 경고 한다.
  /// </summary>
  
  /// <summary>
  /// 에셋 번들 종류(리스소 로드 타입)
  /// </summary>
  [HideInInspector, Obsolete]
  public AssetBundleType    m_assetBundleType;
  public string             m_assetBundleTypeStr = string.Empty;

  /// <summary>
  /// 스프라이트 네임(리스소 로드 키값)
  /// </summary>
  public string             m_spriteName         = string.Empty;

  /// <summary>
  /// Image 컴포넌트
  /// </summary>
  private Image             m_imgComp;
  
  /// <summary>
  /// 초기화 완료 여부
  /// </summary>
  private bool              m_inited;


  /// <summary>
  /// 컴포넌트 초기화
  /// </summary>
  private void InitOnce()
  {
    if (this.m_inited)
    {
      return;
    }

    this.m_imgComp  = base.gameObject.GetComponent<Image>();

    this.m_inited   = true;
  }

  #region [이벤트]

  // Awake 이벤트
  private void Awake()
  {
    
  }

  // Start 이벤트
  private void Start()
  {
    this.UpdateUI();

    // 플레이 중일 경우
    if (Application.isPlaying)
    {
      // 리소스 로딩이 끝나면 바로 컴포넌트를 제거 시킨다. 
      Destroy(this);
    }
  }

  #endregion

  public void SetSprite(AssetBundleType _assetBundleType, string _spriteName)
  {
    this.m_assetBundleTypeStr  = _assetBundleType.ToString();
    this.m_spriteName   = _spriteName;

    this.UpdateUI();
  }


  // UI 업데이트
  private void UpdateUI()
  {
    this.InitOnce();

    bool isError = false;

    if (string.IsNullOrEmpty(m_assetBundleTypeStr))
    {
      isError   = true;
    }

    if (string.IsNullOrEmpty(this.m_spriteName))
    {
      isError   = true;
    }

    if (isError)
    {
#if UNITY_EDITOR
      Debug.LogErrorFormat("UISoulzImageFullLoader::UpdateUI, 필수 파라미터가 NULL 입니다. Path:{0}, Name:{1}", this.gameObject.GetFullPath(), this.name);
#endif // UNITY_EDITOR

      return;
    }

    object result = Util.StringToEnum<AssetBundleType>(m_assetBundleTypeStr);
    if (result == null)
    {
      return;
    }

    if (this.m_imgComp != null)
    {
      this.m_imgComp.sprite     = AssetBundleManager.Instance.Load<Sprite>((AssetBundleType)result, this.m_spriteName);
    }
  }
}
