/*
 * Controls the general options page: graphics quality, frame-rate mode, one-line chat and the
 * music and effect volume sliders. Each toggle pair is a pair of buttons, and the chosen option's
 * button gets false from SetLayoutActive while its partner gets true. Choices are written to
 * PlayerPrefsManager.Option and the graphics settings are reloaded at once. Volume changes take
 * effect immediately through SoundManager but are saved only in HideUI, and Update plays one click
 * sound when the pointer is released after a slider change.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIOptionPanel_General_N : UIBase
{
	private UISoulzButton m_Graphic_Performance;

	private UISoulzButton m_Graphic_Quality;

	private UISoulzButton m_FPS_Performance;

	private UISoulzButton m_FPS_Quality;

	private UISoulzButton m_Chat_On;

	private UISoulzButton m_Chat_Off;

	private Slider m_BGMValume;

	private Slider m_FXValume;

	private bool m_Inited;

	/// <summary>
	/// Set by either slider's change handler and cleared in Update on pointer release, so a whole
	/// drag plays one click sound instead of one per value step.
	/// </summary>
	private bool m_changeSlider;

	/// <summary>
	/// The guard keeps repeated ShowUI calls from adding duplicate listeners to the buttons and
	/// sliders.
	/// </summary>
	public override void InitOnce()
	{
		if (this.m_Inited)
		{
			return;
		}
		this.m_Graphic_Performance = base.transform.FindChild<UISoulzButton>("MenuGrid/Graphic/Performance/btnOff");
		this.m_Graphic_Performance.onClick.AddListener(delegate()
		{
			this.OnClick_Graphic(eGraphicOption.Performance);
		});
		this.m_Graphic_Quality = base.transform.FindChild<UISoulzButton>("MenuGrid/Graphic/Quality/btnOn");
		this.m_Graphic_Quality.onClick.AddListener(delegate()
		{
			this.OnClick_Graphic(eGraphicOption.Quality);
		});
		this.m_FPS_Performance = base.transform.FindChild<UISoulzButton>("MenuGrid/FPS/30/btnOff");
		this.m_FPS_Performance.onClick.AddListener(delegate()
		{
			this.OnClick_FPS(eGraphicOption.Performance);
		});
		this.m_FPS_Quality = base.transform.FindChild<UISoulzButton>("MenuGrid/FPS/60/btnOn");
		this.m_FPS_Quality.onClick.AddListener(delegate()
		{
			this.OnClick_FPS(eGraphicOption.Quality);
		});
		this.m_Chat_On = base.transform.FindChild<UISoulzButton>("MenuGrid/Chat/On/btnOn");
		this.m_Chat_On.onClick.AddListener(delegate()
		{
			this.OnClick_Chat(true);
		});
		this.m_Chat_Off = base.transform.FindChild<UISoulzButton>("MenuGrid/Chat/Off/btnOff");
		this.m_Chat_Off.onClick.AddListener(delegate()
		{
			this.OnClick_Chat(false);
		});
		this.m_BGMValume = base.transform.FindChild<Slider>("MenuGrid/BGSound/Slider");
		this.m_BGMValume.onValueChanged.AddListener(new UnityAction<float>(this.OnChangeBGM));
		this.m_FXValume = base.transform.FindChild<Slider>("MenuGrid/FXSound/Slider");
		this.m_FXValume.onValueChanged.AddListener(new UnityAction<float>(this.OnChangeFX));
		this.m_Inited = true;
	}

	/// <summary>
	/// Applies the volume live; it is stored in player prefs only in HideUI.
	/// </summary>
	private void OnChangeBGM(float _value)
	{
		this.m_changeSlider = true;
		SingletonDestroy<SoundManager>.Instance.SetBGMVolume(_value);
	}

	private void OnChangeFX(float _value)
	{
		this.m_changeSlider = true;
		SingletonDestroy<SoundManager>.Instance.SetVolume(_value);
	}

	private void Update()
	{
		if (Util.GetPointUp())
		{
			if (this.m_changeSlider)
			{
				SingletonDestroy<SoundManager>.Instance.PlaySound(TableUtil.DefineSound.ClickSound, 0f, default(Vector3), false);
				this.m_changeSlider = false;
			}
		}
	}

	private void OnClick_Graphic(eGraphicOption _option)
	{
		// Example: choosing Quality passes true to the Performance button and false to the Quality
		// button.
		this.m_Graphic_Performance.SetLayoutActive(_option != eGraphicOption.Performance);
		this.m_Graphic_Quality.SetLayoutActive(_option != eGraphicOption.Quality);
		PlayerPrefsManager.Option.SetGraphicOption(_option);
		// Graphics quality is reloaded in both SoulzMain and LobbyController, while the FPS choice
		// below reloads only SoulzMain.
		SoulzMain.Instance.LoadGraphicSetting();
		LobbyController.Instance.LoadGraphicSetting();
	}

	private void OnClick_FPS(eGraphicOption _option)
	{
		this.m_FPS_Performance.SetLayoutActive(_option != eGraphicOption.Performance);
		this.m_FPS_Quality.SetLayoutActive(_option != eGraphicOption.Quality);
		PlayerPrefsManager.Option.SetFPSOption(_option);
		SoulzMain.Instance.LoadGraphicSetting();
	}

	private void OnClick_Chat(bool _option)
	{
		// true means one-line chat: the On button gets false and the Off button gets true.
		this.m_Chat_On.SetLayoutActive(!_option);
		this.m_Chat_Off.SetLayoutActive(_option);
		PlayerPrefsManager.Option.SetOneLineChat(_option);
	}

	public override void ShowUI(params object[] _params)
	{
		this.InitOnce();
		base.gameObject.SetActive(true);
		this.m_Graphic_Performance.SetLayoutActive(SoulzMain.s_graphic != eGraphicOption.Performance);
		this.m_Graphic_Quality.SetLayoutActive(SoulzMain.s_graphic != eGraphicOption.Quality);
		this.m_FPS_Performance.SetLayoutActive(SoulzMain.s_fps != eGraphicOption.Performance);
		this.m_FPS_Quality.SetLayoutActive(SoulzMain.s_fps != eGraphicOption.Quality);
		// Setting a slider's value fires onValueChanged when the value differs, so opening the
		// page also runs the volume handlers and sets m_changeSlider.
		this.m_BGMValume.value = PlayerPrefsManager.Option.GetBGMVolume();
		this.m_FXValume.value = PlayerPrefsManager.Option.GetFXVolume();
		this.m_Chat_On.SetLayoutActive(!SoulzMain.s_onelineChat);
		this.m_Chat_Off.SetLayoutActive(SoulzMain.s_onelineChat);
	}

	public override void HideUI()
	{
		// The null checks cover HideUI running before InitOnce has found the sliders.
		if (this.m_BGMValume != null)
		{
			PlayerPrefsManager.Option.SetBGMVolume(this.m_BGMValume.value);
		}
		if (this.m_FXValume != null)
		{
			PlayerPrefsManager.Option.SetFXVolume(this.m_FXValume.value);
		}
		base.HideUI();
	}
}
