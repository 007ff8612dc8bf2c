/*
 * Schedules local notifications on device players when the app pauses and cancels them when it
 * resumes. CheckPush always queues a rejoin reminder, then, if the user enabled game
 * notifications, gathers end times for arena, temple, market, soul timer, train and craft and
 * sends only the earliest one still more than RemoveTime seconds away. Send drops night-time
 * messages unless night push was agreed, and on Android calls a Java plugin and records each
 * scheduled id in m_notiDataMain so cancel calls can clear that list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TBL;
using AsyncOperation = UnityEngine.AsyncOperation;
using Assets.SimpleAndroidNotifications;


/// <summary>
/// One candidate or scheduled notification: its type, plugin id and end time in server seconds.
/// </summary>
public class NotiData
{
	public eNotificationType notiType;
	public int id;
	public int endTime;

	public NotiData(eNotificationType _notiType, int _endTime, int _id)
	{
		notiType = _notiType;
		id = _id;
		endTime = _endTime;
	}
}

public class NotiDataMain
{
	/// <summary>
	/// Next plugin id; Send post-increments it, so ids start at 0 and each Send gets a new one.
	/// </summary>
	public int lastUid;
	public List<NotiData> m_notificationDatas = new List<NotiData>();
}

public class SoulzNotificationManager : MonoBehaviour
{
	/// <summary>
	/// Candidates ending within this many seconds of server time are skipped.
	/// </summary>
	const int RemoveTime = 5;


	public static SoulzNotificationManager Instance
	{
		get
		{
			return SoulzMain.Instance.m_notificationManager;
		}
	}

	const string IosNotiKey = "eNotificationType";
	const string FullClassName = "com.hippogames.simpleandroidnotifications.Controller";
	const string MainActivityClassName = "com.hive.UnityPlayerActivity";
	const string appIcon = "";
	const string notiIcon = "notification_icon_soulz";

	// 알림 받도록 설정했는지 여부 플래그. 이 값을 PlayerPrefsManager에서 불러와 할당합니다.
	public static bool s_noti_Option = false;

	private bool isInited;


	private NotiDataMain m_notiDataMain = new NotiDataMain();

	public void InitOnce()
	{
		if (isInited)
			return;

		s_noti_Option = PlayerPrefsManager.Option.GetNotification_Game();
		NewHiveManager.Instance.GetRemotePush(null);

		isInited = true;
	}

	/// <summary>
	/// True only on iPhone or Android players; the editor always yields false.
	/// </summary>
	static bool EnableNoti()
	{
		bool ret = false;
		if (Application.isEditor) ret = false;
		else if (Application.platform == RuntimePlatform.IPhonePlayer) ret = true;
		else if (Application.platform == RuntimePlatform.Android) ret = true;

		return ret;
	}

	/// <summary>
	/// Maps a type to its row id in the push data and string tables; the three train types share
	/// row 5, and unlisted types give 0.
	/// </summary>
	public static int NotiType2TableID(eNotificationType _type)
	{
		if (_type == eNotificationType.Arena) return 1;
		else if (_type == eNotificationType.Temple) return 2;
		else if (_type == eNotificationType.Market) return 3;
		else if (_type == eNotificationType.SoulTimer) return 4;
		else if (_type == eNotificationType.Train_1 || _type == eNotificationType.Train_2 || _type == eNotificationType.Train_3) return 5;
		else if (_type == eNotificationType.Craft_1) return 8;
		else if (_type == eNotificationType.Craft_2) return 9;
		else if (_type == eNotificationType.Craft_3) return 6;
		else if (_type == eNotificationType.Rejoin) return 7;
		return 0;
	}

	void OnApplicationPause(bool pause)
	{
		// Going to background schedules notifications and coming back cancels all of them, so
		// pending ones do not fire once the app is active.
		if (isInited && pause)
			CheckPush();
		else if (isInited && !pause)
			CancelAll();
	}

	public static void CheckPush()
	{
		if (!EnableNoti())
			return;

		Instance.InitOnce();

		TBL.DataTable.Push push = Container<TBL.DataTable.PushManager, TBL.DataTable.Push, int>.GetData(SoulzNotificationManager.NotiType2TableID(eNotificationType.Rejoin));
		TBL.StringTable.Push strings = Container<TBL.StringTable.PushManager, TBL.StringTable.Push, int>.GetData(SoulzNotificationManager.NotiType2TableID(eNotificationType.Rejoin));
		// DelayTime is in minutes; e.g. 30 becomes 1800 seconds added to the current server time.
		var _secondDelay = 0;
		{
			var ts = TimeSpan.FromMinutes(push.DelayTime);
			_secondDelay = (int)ts.TotalSeconds;
		}
		// Queued before the option check, so the rejoin reminder is scheduled even with game
		// notifications off.
		SoulzNotificationManager.Send(eNotificationType.Rejoin, SoulzData.ServerTimeSeconds + _secondDelay, strings.Text);

		if (!s_noti_Option)
			return;

		List<NotiData> arr = new List<NotiData>();

		// 결투장
		{
			NotiData _data = new NotiData(eNotificationType.Arena,
				SoulzData.mainData.t_user.arena_reset_time, 0);

			arr.Add(_data);
		}

		// 신전
		{
			NotiData _data = new NotiData(eNotificationType.Temple,
				SoulzData.mainData.t_user_shop.reset_time4, 0);

			arr.Add(_data);
		}

		// 마켓
		{
			NotiData _data = new NotiData(eNotificationType.Market,
				SoulzData.mainData.t_user_shop.reset_time1, 0);

			arr.Add(_data);
		}

		// 소울타이머
		{
			TBL.DataTable.UserGrade grade = TableUtil.GetPlayerGrade(SoulzData.mainData.t_user.user_grade);
			// Soul timer counts as full when its cap in minutes has passed since the base
			// timestamp; extra seconds are not counted here.
			int _endtime = SoulzData.mainData.t_user.soul_time_base + (grade.SoulTimerMax * 60);
			NotiData _data = new NotiData(eNotificationType.SoulTimer,
				_endtime, 0);

			arr.Add(_data);
		}

		// 열차
		{
			NotiData _data = new NotiData(eNotificationType.Train_1,
				SoulzData.mainData.t_train.end_time1, 0);

			arr.Add(_data);

			_data = new NotiData(eNotificationType.Train_2,
				SoulzData.mainData.t_train.end_time2, 0);

			arr.Add(_data);

			_data = new NotiData(eNotificationType.Train_3,
				SoulzData.mainData.t_train.end_time3, 0);

			arr.Add(_data);
		}

		// 제작
		{
			NotiData _data = new NotiData(eNotificationType.Craft_1,
				SoulzData.mainData.t_craft.end_time1, 0);

			arr.Add(_data);

			_data = new NotiData(eNotificationType.Craft_2,
				SoulzData.mainData.t_craft.end_time2, 0);

			arr.Add(_data);

			_data = new NotiData(eNotificationType.Craft_3,
				SoulzData.mainData.t_craft.end_time3, 0);

			arr.Add(_data);
		}

		// Ascending end time plus the break below means at most one candidate is sent: the first
		// ending more than RemoveTime seconds away. With server time 1000, arena at 1003 and
		// market at 1200, arena is skipped and market is sent. End times of 0 or in the past never
		// qualify.
		arr.Sort((l, r) => l.endTime.CompareTo(r.endTime));
		foreach (NotiData _data in arr.Iter())
		{
			if (_data.endTime - SoulzData.ServerTimeSeconds > RemoveTime)
			{
				TBL.StringTable.Push pushStrings = Container<TBL.StringTable.PushManager, TBL.StringTable.Push, int>.GetData(SoulzNotificationManager.NotiType2TableID(_data.notiType));
				string _text = pushStrings.Text;
				// Train texts are format strings filled with the trained card's name; if the card
				// or its string row is missing, the unformatted text is used.
				if (_data.notiType == eNotificationType.Train_1)
				{
					Net.CardData _cardData = SoulzData.FindCard(SoulzData.mainData.t_train.card_uid1);
					if (_cardData != null)
					{
						TBL.StringTable.Card _cardt = TBL.Container<TBL.StringTable.CardManager, TBL.StringTable.Card, int>.GetData(_cardData.tid);
						if (_cardt != null)
						{
							_text = string.Format(pushStrings.Text, _cardt.Name);
						}
					}
				}
				else if (_data.notiType == eNotificationType.Train_2)
				{
					Net.CardData _cardData = SoulzData.FindCard(SoulzData.mainData.t_train.card_uid2);
					if (_cardData != null)
					{
						TBL.StringTable.Card _cardt = TBL.Container<TBL.StringTable.CardManager, TBL.StringTable.Card, int>.GetData(_cardData.tid);
						if (_cardt != null)
						{
							_text = string.Format(pushStrings.Text, _cardt.Name);
						}
					}
				}
				else if (_data.notiType == eNotificationType.Train_3)
				{
					Net.CardData _cardData = SoulzData.FindCard(SoulzData.mainData.t_train.card_uid3);
					if (_cardData != null)
					{
						TBL.StringTable.Card _cardt = TBL.Container<TBL.StringTable.CardManager, TBL.StringTable.Card, int>.GetData(_cardData.tid);
						if (_cardt != null)
						{
							_text = string.Format(pushStrings.Text, _cardt.Name);
						}
					}
				}
				else if (_data.notiType == eNotificationType.Craft_1)
				{
				}
				else if (_data.notiType == eNotificationType.Craft_2)
				{
				}
				else if (_data.notiType == eNotificationType.Craft_3)
				{
					// Only the third craft slot fills in the item name; the first two keep the
					// unformatted text.
					TBL.StringTable.SkillAndItem itemt = TBL.Container<TBL.StringTable.SkillAndItemManager, TBL.StringTable.SkillAndItem, int>.GetData(SoulzData.mainData.t_craft.item_tid3);
					if (itemt != null)
					{
						_text = string.Format(pushStrings.Text, itemt.Name);
					}
				}


				SoulzNotificationManager.Send(_data.notiType, _data.endTime, _text);
				// Breaks even when Send drops the message for night hours, so no later candidate
				// is tried.
				break;
			}


		}
	}

	static void Send(eNotificationType _type, int _endTime, string message)
	{
		// nightPush
		if (SoulzData.hiveData.remotePush != null && !SoulzData.hiveData.remotePush.isAgreeNight)
		{
			var d = Util.UTC2KST(TimeSpan.FromSeconds(_endTime));
			if (d.Hours >= 21 || d.Hours <= 8)
				return;
		}

		string title = TableUtil.GetString(3);
		// The iOS branch schedules nothing.
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
		}
		else if (Application.platform == RuntimePlatform.Android &&
				 Application.isEditor == false)
		{
			// Delay is in milliseconds from now; e.g. an end of 1200 at server time 1000 gives
			// 200000.
			long delay = (long)TimeSpan.FromSeconds(_endTime - SoulzData.ServerTimeSeconds).TotalMilliseconds;

			Color32 color = new Color(0.44921875f, 0.55859375f, 0.64453125f);
			// Packs the color's bytes into one RGB integer, red in the highest byte.
			int colorInt = color.r * 65536 +
				color.g * 256 +
				color.b;


			int id = Instance.m_notiDataMain.lastUid++;
			int[] sound = new int[] { 1000, 1000 }; //진동수, 무진동수 -> 진동 1000, 무진동 1000 반복

			// The joined pattern is "1000,1000".
			string pattern = String.Join(",", sound.Select(i => i.ToString()).ToArray());

			TimeSpan repeatInterVal = default(TimeSpan);
			bool repeatable = false;
			// repeatable is false, so the interval passed is 0.
			long repeatInterVal2x = repeatable ? (long)repeatInterVal.TotalMilliseconds : 0;

			int m_vibrationTime = 3000;
			int m_capricious = 3000;
			NotificationExecuteMode notificationExecuteMode = NotificationExecuteMode.Exact;
			string customData = "notification created at " + DateTime.Now;

			AndroidJavaClass jc = new AndroidJavaClass(FullClassName);
			jc.CallStatic(
				"SetNotification",
				  id,
				  delay,
				   repeatable ? 1 : 0,
				repeatInterVal2x,
				  title,
				  message,
				  message,
				  1,
				  1,
                  pattern,
				  0,
				  m_vibrationTime,
				  m_capricious,
				  colorInt,
				  String.Empty,
				  notiIcon,
				  colorInt,
				  (int)notificationExecuteMode,
				  customData,
				  MainActivityClassName

                );

			// Recorded under the plugin id so CancelNotiData can cancel and remove this entry.
			SoulzNotificationManager.Instance.m_notiDataMain.m_notificationDatas.Add(new NotiData(_type, _endTime, id));
		}
	}


	private static void CancelNotiData(NotiData _data)
	{
		if (!EnableNoti())
			return;

		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			// 사용하지 않는다.
		}
		else if (Application.platform == RuntimePlatform.Android)
		{
			AndroidJavaClass jc = new AndroidJavaClass(FullClassName);
			jc.CallStatic("CancelNotificationEx", _data.id);

			SoulzNotificationManager.Instance.m_notiDataMain.m_notificationDatas.Remove(_data);

		}
	}

	public static void CancelAll()
	{
		if (!EnableNoti())
			return;

		Instance.InitOnce();

		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
		}
		else if (Application.platform == RuntimePlatform.Android && Application.isEditor == false)
		{
			AndroidJavaClass jc = new AndroidJavaClass(FullClassName);
			// Cancels on the plugin side and empties the local record, keeping the two in step.
			jc.CallStatic("CancelAllNotificationsEx");

			SoulzNotificationManager.Instance.m_notiDataMain.m_notificationDatas.Clear();


		}
	}
}
