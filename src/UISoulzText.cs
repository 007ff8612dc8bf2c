/*
 * Text subclass that is registered with UITextFontManager for its whole life, added in Awake and
 * removed in OnDestroy, and that reloads its font for soulzFontType on Start and on every enable.
 * Outside play mode, or without the asset bundle manager, the serialized font is kept.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UGUI Text 컴포넌트에 특정 폰트를 입히기 위함
/// </summary>
public class UISoulzText : Text
{
  // 폰트 종류
  public eSoulzFont soulzFontType = eSoulzFont.Type_1;

  protected override void Awake()
  {
    base.Awake();
    
    UITextFontManager.Instance.Add(this);
  }

  protected override void OnDestroy()
  {
    UITextFontManager.Instance.Remove(this);

    base.OnDestroy();
  }
  
  protected override void OnEnable()
  {
    base.OnEnable();

    this.ResetTextFont();
  }

  protected override void Start()
  {
    base.Start();

    this.ResetTextFont();
  }

  #region [사용자 함수]

  // Text 컴포넌트 폰트 교체
  public void ResetTextFont()
  {
    if (Application.isPlaying && AssetBundleManager.Instance != null)
    {
      this.font = AssetBundleManager.Instance.LoadFont(this.soulzFontType);
    }
  }

  #endregion


}
