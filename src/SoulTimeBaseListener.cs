/*
 * Tracks how many seconds of soul time the user has charged and pushes that value to registered
 * handlers. Init copies the base timestamp and extra seconds from user data and loads the grade
 * row whose cap limits the charge. Update, throttled to once per UPDATE_TICK and only in the
 * lobby, calls UpdateProcess, which re-reads server values, recomputes the charge, calls every
 * change handler and fires completion handlers once per full charge.
 */
using System;
using ZalranexDebug = NLib.Log;
using System.Collections.Generic;
using UnityEngine;
using TBL;
using TBL.DataTable;

public class SoulTimeBaseListener : MonoBehaviour
{
	public delegate void OnChanged_Delegate(double _total_seconds);
	/// <summary>
	/// Keyed by the caller's instance id, so registering again replaces the handler rather than
	/// adding another.
	/// </summary>
	private Dictionary<int, OnChanged_Delegate> m_OnChanged_Handler_Dic = new Dictionary<int, OnChanged_Delegate>();

	public delegate void OnComplete_Delegate();
	private Dictionary<int, OnComplete_Delegate> m_OnComplete_Handler_Dic = new Dictionary<int, OnComplete_Delegate>();

	public static SoulTimeBaseListener Instance
	{
		get
		{
			return SoulzMain.Instance.m_SoulTimeBaseListener;
		}
	}

	private const float UPDATE_TICK = 1f;

	[SerializeField]
	private int m_soulTimeBase;

	private int m_soulTimeExtra;

	private double m_soulTimeBaseClearedAppTime = 0f;

	[SerializeField]
	private double m_ChargedTotalSeconds;

	[SerializeField]
	private TBL.DataTable.UserGrade m_TblUserGrade;

	// 최적화를 위한 마지막 업데이트 셋팅 시간값.
	private float m_LastUpdateTime = 0f;
	private bool m_wasComplete;


	public void Init(int _user_grade)
	{
		m_soulTimeBase = SoulzData.mainData.t_user.soul_time_base; 
		m_soulTimeExtra = SoulzData.mainData.t_user.soul_time_extra;

		var r = TableUtil.GetPlayerGrade(_user_grade);
		if(r == null)
		{
			ZalranexDebug.FatalError("UserGrade is empty!!");
		}
		m_TblUserGrade = r;

		this.enabled = true;
		gameObject.SetActive(true);

		UpdateProcess();
	}

	public void SetEventHandler(int _instance_id, OnChanged_Delegate _on_changed_handler, OnComplete_Delegate _on_complete_handler)
	{
		// 설정
		if(m_OnChanged_Handler_Dic.ContainsKey(_instance_id))
		{
			m_OnChanged_Handler_Dic[_instance_id] = _on_changed_handler;
		}
		else
		{
			m_OnChanged_Handler_Dic.Add(_instance_id, _on_changed_handler);
		}

		if(m_OnComplete_Handler_Dic.ContainsKey(_instance_id))
		{
			m_OnComplete_Handler_Dic[_instance_id] = _on_complete_handler;
		}
		else
		{
			m_OnComplete_Handler_Dic.Add(_instance_id, _on_complete_handler);
		}

		// 현재값 셋팅
		UpdateProcess();
	}

	public void RemoveEventHandler(int _instance_id)
	{
		// 제거
		m_OnChanged_Handler_Dic.Remove(_instance_id);
		m_OnComplete_Handler_Dic.Remove(_instance_id);
	}

	public double GetTotalSeconds()
	{
		// Returns the value cached by the last UpdateProcess; it is not recomputed here.
		return m_ChargedTotalSeconds;	
	}

	public double GetRemainTotalSeconds_Until_FullCharge()
	{
		// Goes negative when extra seconds push the charge past the cap.
		double that = GetSoulTimeBaseMaxSeconds() - GetChargedTotalSeconds();
		return that;
	}

	public double GetChargedTotalSeconds()
	{
		System.DateTime dt_servertime = Util.ConvertFromUnixTimestampMilliSec(SoulzData.ServerTime);
		System.DateTime dt_soultimebase = Util.ConvertFromUnixTimestamp(m_soulTimeBase);

		// Server time is in milliseconds, the base in seconds. With a 30 minute cap (1800 s), a
		// base 1000 s ago and 60 extra: min(1000, 1800) + 60 = 1060; a base 2000 s ago gives 1860.
		// Max(0, …) keeps a future base from yielding a negative charge.
		TimeSpan tp = dt_servertime.Subtract(dt_soultimebase);
		double that = Math.Min(tp.TotalSeconds, GetSoulTimeBaseMaxSeconds()) + m_soulTimeExtra;
		return Math.Max(0, that);
	}

	private double GetSoulTimeBaseMaxSeconds()
	{
		double that = m_TblUserGrade.SoulTimerMax * 60;
		return that;
	}
	
	public void OnChangeScene()
	{
		m_OnChanged_Handler_Dic.Clear();
		m_OnComplete_Handler_Dic.Clear();
	}

	private void Update()
	{
		if(SoulzMain.IsChangingScene())
		{
			return;
		}

		if(SoulzMain.IsActiveScene(SceneName.lobby) == false)
		{
			return;
		}

		if (SoulzData.mainData == null)
		{
			return;
		}

		// 자주 호출되면 느리다.. 1초마다 호출로 수정
		if (Time.time - m_LastUpdateTime >= UPDATE_TICK)
		{
			UpdateProcess();
		}
	}

	public void UpdateProcess()
	{
		if(this.enabled == false)
		{
			return;
		}

		if (m_TblUserGrade == null)
		{
			// 아직 레벨업 업데이트가 안됐다면 여기서 리턴 처리..
			return;
		}

		if (SoulzData.mainData == null)
		{
			return;
		}

		// Stamping here also resets the Update throttle when this is called from outside.
		m_LastUpdateTime = Time.time;

		// New server values mean a new charge cycle, so completion is rearmed.
		if(m_soulTimeBase != SoulzData.mainData.t_user.soul_time_base || m_soulTimeExtra != SoulzData.mainData.t_user.soul_time_extra)
		{
			m_soulTimeBase = SoulzData.mainData.t_user.soul_time_base; 
			m_soulTimeExtra = SoulzData.mainData.t_user.soul_time_extra;

			m_wasComplete = false;
		}

		m_ChargedTotalSeconds = GetChargedTotalSeconds();

		// OnChanged Event
		foreach (var obj in m_OnChanged_Handler_Dic)
		{
			if (obj.Value != null)
			{
				obj.Value(m_ChargedTotalSeconds);
			}
		}

		// 만약 완전 충전했으면 Completed 이벤트 발생
		if (m_ChargedTotalSeconds >= GetSoulTimeBaseMaxSeconds())
		{
			// m_wasComplete makes completion fire once per cycle even though this check repeats
			// every tick.
			if (m_wasComplete == false)
			{
				OnComplete();
			}
		}
	}

	private void OnComplete()
	{
		m_wasComplete = true;

		foreach (var obj in m_OnComplete_Handler_Dic)
		{
			if (obj.Value != null)
			{
				obj.Value();
			}
		}
	}
}
