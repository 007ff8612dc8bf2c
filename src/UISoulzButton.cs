using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 창치 제공용 버튼(Pressed, Active, Disable, Scale 등을 커스터마이징 처리함)
/// </summary>
[Serializable]
public class UISoulzButton : Button, IPointerDownHandler, IPointerUpHandler
{

#region - 색상 변경 설정용

  // 색상 변경 설정용
  [Serializable]
  public class ColorParam
  {
    // Color 컴포넌트
    public Graphic target;

    // Normal 상태 컬러
    public Color normal;
    // Pressed 상태 컬러
    public Color pressed;
    // Disable 상태 컬러
    public Color disable;

    // Layout Normal 상태로 설정
    public void SetLayoutNormal()
    {
      if (this.target != null)
      {
        this.target.color = this.normal;
      }
    }

    // Layout Pressed 상태로 설정
    public void SetLayoutPressed()
    {
      if (this.target != null)
      {
        this.target.color = this.pressed;
      }
    }

    // Layout Disable 상태로 설정
    public void SetLayoutDisable()
    {
      if (this.target != null)
      {
        this.target.color = this.disable;
      }
    }
  }

  // 색상 변경 설정용
  [SerializeField]
  private List<ColorParam> colorParamList = new List<ColorParam>();

#endregion

#region - 활용성 설정용

  // 활용성 설정용
  [Serializable]
  public class ActiveParam
  {
    // Active 컴포넌트
    public GameObject target;

    // Normal 상태 활용성
    public bool normal;
    // Pressed 상태 활용성
    public bool pressed;
    // Disable 상태 활용성
    public bool disable;

    // Layout Normal 상태로 설정
    public void SetLayoutNormal()
    {
      if (this.target != null)
      {
        this.target.SetActive(this.normal);
      }
    }

    // Layout Pressed 상태로 설정
    public void SetLayoutPressed()
    {
      if (this.target != null)
      {
        this.target.SetActive(this.pressed);
      }
    }

    // Layout Disable 상태로 설정
    public void SetLayoutDisable()
    {
      if (this.target != null)
      {
        this.target.SetActive(this.disable);
      }
    }
  }

  // 활용성 설정용
  [SerializeField]
  private List<ActiveParam>   activeParamList = new List<ActiveParam>();

#endregion

  // Scale 컴포넌트
  [SerializeField]
  private GameObject      m_scaleTarget;
  // Scale Normal 상태 값
  [SerializeField]
  private Vector2         m_scalePointerUp = Vector2.one;
  // Scale Pressed 상태 값
  [SerializeField]
  private Vector2         m_scalePointerDown = Vector2.one;

  // Scale 적용 Tween 타입
  private iTween.EaseType m_scaleEaseType = iTween.EaseType.linear;
  // Scale 적용 Tween 속도
  [SerializeField]
  private float           m_scaleDuration = 0.2f;

  /// <summary>
  /// This tween drives the scale animation when a pointer goes down or up; direct state setters
  /// apply the scale at once without it.
  /// </summary>
  private SoulzTween      m_soulzTween = new SoulzTween();

  // UISoulzButton 상태 타입
  private eSoulzButtonState m_state = eSoulzButtonState.Normal;
  public  eSoulzButtonState State
  {
    get
    {
      return m_state;
    }
  }

  // 이벤트 핸들러 - UISoulzButton 사운드 
  public string clickSound = "sound_Basic_Button_Click";

  // 이벤트 핸들러 - 터치 다운
  public Action m_onPointerDown_Handler;
  // 이벤트 핸들러 - 터치 업
  public Action m_onPointerUp_Handler;


  /// <summary>
  /// Enabling keeps a Disable state and resets every other state to Normal.
  /// </summary>
  protected override void OnEnable()
  {
    base.OnEnable();

    if (m_state == eSoulzButtonState.Disable)
    {
      this.SetLayoutDisable_Process();

      m_state   = eSoulzButtonState.Disable;
    }
    else
    {
      this.SetLayoutNormal_Process(true, false);
      m_state   = eSoulzButtonState.Normal;
    }
    
  }

  // Normal 상태로 설정
  public void SetLayoutNormal()
  {
    this.SetLayoutNormal_Process(true, false);
    m_state   = eSoulzButtonState.Normal;
  }

  // Disable 상태로 설정
  public void SetLayoutDisable()
  {
    // This leaves enabled unchanged; SetLayoutActive(false) is the variant that also turns the
    // component off.
    this.SetLayoutDisable_Process();
  }

  // 처음 활성화 됬는가를 활용성을 한가지 기준으로 정할경우
  public void SetLayoutActive(bool _active)
  {
    if (_active)
    {
      this.SetLayoutNormal_Process(true, false);
      // The layout is drawn as Normal, but the state is recorded as Pressed.
      m_state   = eSoulzButtonState.Pressed;

      this.enabled  = true;
    }
    else
    {
      this.SetLayoutDisable_Process();

      m_state       = eSoulzButtonState.Disable;

      // With the component disabled, the base Button no longer handles interaction.
      this.enabled  = false;
    }
  }

  // Pressed 상태로 설정
  public void SetSelect(bool _value)
  {
    if (_value)
    {
      this.SetLayoutPressed_Process(true, false);
      m_state   = eSoulzButtonState.Pressed;
    }
    else
    {
      this.SetLayoutNormal_Process(true, false);
      m_state   = eSoulzButtonState.Normal;
    }
  }

  // Pressed 상태로 설정
  private void SetLayoutPressed_Process(bool _colorTrans, bool _scale_tween)
  {
    if (_colorTrans)
    {
      for (int i = 0; i < this.colorParamList.Count; i++)
      {
        this.colorParamList[i].SetLayoutPressed();
      }

      for (int i = 0; i < this.activeParamList.Count; i++)
      {
        this.activeParamList[i].SetLayoutPressed();
      }
    }

    // Only x and y are configurable; z is always 1.
    if (m_scaleTarget != null)
    {
      Vector3 endScale = Vector3.one;
                          endScale.x = this.m_scalePointerDown.x;
                          endScale.y = this.m_scalePointerDown.y;

      if (!_scale_tween)
      {
        m_scaleTarget.transform.localScale = endScale;
      }
      else
      {
        m_soulzTween.PlayTween(this, this.m_scaleTarget, this.m_scaleTarget.transform.localScale, endScale, this.m_scaleDuration, this.m_scaleEaseType);
      }
      
    }
  }

  // Normal 상태로 설정
  private void SetLayoutNormal_Process(bool _colorTrans, bool _scale_tween)
  {
    if (_colorTrans)
    {
      for (int i = 0; i < this.colorParamList.Count; i++)
      {
        this.colorParamList[i].SetLayoutNormal();
      }

      for (int i = 0; i < this.activeParamList.Count; i++)
      {
        this.activeParamList[i].SetLayoutNormal();
      }
    }

    if (m_scaleTarget != null)
    {
      Vector3 endScale = Vector3.one;
                          endScale.x = this.m_scalePointerUp.x;
                          endScale.y = this.m_scalePointerUp.y;

      if (!_scale_tween)
      {
        m_scaleTarget.transform.localScale = endScale;
      }
      else
      {
        this.m_soulzTween.PlayTween(this, this.m_scaleTarget, this.m_scaleTarget.transform.localScale, endScale, this.m_scaleDuration, this.m_scaleEaseType);
      }
    }
  }

  // Disable 상태로 설정
  private void SetLayoutDisable_Process()
  {
    for (int i = 0; i < this.colorParamList.Count; i++)
    {
      this.colorParamList[i].SetLayoutDisable();
    }

    for (int i = 0; i < this.activeParamList.Count; i++)
    {
      this.activeParamList[i].SetLayoutDisable();
    }

    m_state = eSoulzButtonState.Disable;
  }

  // PointerDown 이벤트 핸들러
  void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
  {
    // A disabled button still animates its scale on press, but its colors and active objects keep
    // their Disable look and its state is not changed.
    if (m_state == eSoulzButtonState.Disable)
    {
      this.SetLayoutPressed_Process(false, true);

      m_state = eSoulzButtonState.Disable;
    }
    else
    {
      this.SetLayoutPressed_Process(true, true);

      m_state = eSoulzButtonState.Pressed;
    }
    
    // 터치 다운 등록된 메서드 호출
    if (this.m_onPointerDown_Handler != null)
    {
      this.m_onPointerDown_Handler();
    }
  }

  // PointerUp 이벤트 핸들러
  void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
  {
    // 팝업의 UI버튼 사운드
    SingletonDestroy<SoundManager>.Instance.PlaySound(this.clickSound);

    if (m_state == eSoulzButtonState.Disable)
    {
      this.SetLayoutNormal_Process(false, true);

      m_state = eSoulzButtonState.Disable;
    }
    else
    {
      this.SetLayoutNormal_Process(true, true);

      m_state = eSoulzButtonState.Normal;
    }

    
    // 터취 업 등록된 메서드 호출
    if (this.m_onPointerUp_Handler != null)
    {
      this.m_onPointerUp_Handler();
    }
  }
}
