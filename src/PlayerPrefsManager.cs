/*
 * Wraps Unity's PlayerPrefs store with static getters and setters for device settings, counters,
 * cached server data and per-user flags. Most keys are eKey member names turned into strings by
 * ToString, and the rest are literal strings. Several keys append the uid from
 * SoulzData.mainData.t_user, so each account on the device keeps its own value. Option caches
 * three per-user toggles in static fields, while Notify, BattleOpponentUserInfo and
 * PlayFirstTutorialSaveData each build their key through a PrefsKey property. ResetAccount clears
 * the tutorial flag, the opponent list and the lobby counter in one call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerPrefsManager : MonoBehaviour
{
	/// <summary>
	/// Keys are stored by member name, not by number, so renaming a member changes the stored key
	/// and strands the saved value; LobbyEnterCount, for example, is stored under
	/// "LobbyEnterCount".
	/// </summary>
	public enum eKey
	{
		last_deck_uid = 0,
		GuestLoginCount = 1,
		NotifyData = 2,
		ClientPatchInfoKey = 3,
		BattleOpponentUserInfoKey = 4,
		SaveTutorialFlagKey = 5,
		LobbyEnterCount = 6,
		LastRatePopupTime = 7,
		LastRatePopupActive = 8,
		LastJoinHivePopupTime = 9,
		HiveUnselecctedVid = 10
	}

	public static void SetID(string id)
	{
		PlayerPrefs.SetString("id", id);
	}

	public static void SetPW(string pw)
	{
		PlayerPrefs.SetString("pw", pw);
	}

	/// <summary>
	/// When no id has been saved, PlayerPrefs.GetString returns its empty-string default.
	/// </summary>
	public static string GetID()
	{
		return PlayerPrefs.GetString("id");
	}

	public static string GetPW()
	{
		return PlayerPrefs.GetString("pw");
	}

	/// <summary>
	/// Reads the counter, or 0 when it is absent, adds one and writes it back; the int.MaxValue
	/// check holds the counter at its maximum instead of letting it wrap to a negative number.
	/// </summary>
	public static void IncLobbyEnterCount()
	{
		string key = PlayerPrefsManager.eKey.LobbyEnterCount.ToString();
		int num = 0;
		if (PlayerPrefs.HasKey(key))
		{
			num = PlayerPrefs.GetInt(key);
		}
		if (num < int.MaxValue)
		{
			num++;
			PlayerPrefs.SetInt(key, num);
		}
	}

	/// <summary>
	/// Returns 0 when the key was never set or was removed by DeleteLobbyEnterCount.
	/// </summary>
	public static int GetLobbyEnterCount()
	{
		string key = PlayerPrefsManager.eKey.LobbyEnterCount.ToString();
		int result = 0;
		if (PlayerPrefs.HasKey(key))
		{
			result = PlayerPrefs.GetInt(key);
		}
		return result;
	}

	public static void DeleteLobbyEnterCount()
	{
		string key = PlayerPrefsManager.eKey.LobbyEnterCount.ToString();
		PlayerPrefs.DeleteKey(key);
	}

	/// <summary>
	/// Reads through GetGuestLoginCount, whose default is 0, so the first call on a device stores
	/// 1.
	/// </summary>
	public static void IncreaseGuestLoginCount()
	{
		int num = PlayerPrefsManager.GetGuestLoginCount();
		num++;
		PlayerPrefs.SetInt(PlayerPrefsManager.eKey.GuestLoginCount.ToString(), num);
	}

	public static void ResetGuestLoginCount()
	{
		PlayerPrefs.SetInt(PlayerPrefsManager.eKey.GuestLoginCount.ToString(), 0);
	}

	public static int GetGuestLoginCount()
	{
		int defaultValue = 0;
		return PlayerPrefs.GetInt(PlayerPrefsManager.eKey.GuestLoginCount.ToString(), defaultValue);
	}

	public static void SetDeckIndex(int index)
	{
		PlayerPrefs.SetInt("DeckIndex", index);
	}

	/// <summary>
	/// Falls back to deck index 0 when nothing has been saved.
	/// </summary>
	public static int GetDeckIndex()
	{
		int defaultValue = 0;
		int result = PlayerPrefs.GetInt("DeckIndex", defaultValue);
		return result;
	}

	/// <summary>
	/// The index is clamped to 0..2, so 5 writes slot 2 and -1 writes slot 0. The stored value is
	/// the shop's current reset_time4, which GetUnLockTemple compares against later, so a slot
	/// counts as unlocked only until reset_time4 changes.
	/// </summary>
	public static void SetUnLockTemple(int _index)
	{
		int num = Mathf.Clamp(_index, 0, 2);
		string key = string.Format("UnLockTemple_{0}_{1}", SoulzData.mainData.t_user.user_uid, num);
		PlayerPrefs.SetInt(key, SoulzData.mainData.t_user_shop.reset_time4);
	}

	/// <summary>
	/// Returns true only when the slot's stored stamp equals the current reset_time4. A missing key
	/// reads as 0, so if reset_time4 is also 0, an unset slot reports true.
	/// </summary>
	public static bool GetUnLockTemple(int _index)
	{
		int num = Mathf.Clamp(_index, 0, 2);
		int defaultValue = 0;
		string key = string.Format("UnLockTemple_{0}_{1}", SoulzData.mainData.t_user.user_uid, num);
		int @int = PlayerPrefs.GetInt(key, defaultValue);
		return @int == SoulzData.mainData.t_user_shop.reset_time4;
	}

	/// <summary>
	/// Writes 0 to all three slots of the current user, the same 0..2 range that the setter and
	/// getter clamp to.
	/// </summary>
	public static void ClearUnLockTemple()
	{
		for (int i = 0; i < 3; i++)
		{
			string key = string.Format("UnLockTemple_{0}_{1}", SoulzData.mainData.t_user.user_uid, i);
			PlayerPrefs.SetInt(key, 0);
		}
	}

	/// <summary>
	/// Stores the current UTC time as total hours since DateTime's tick zero. It is written as a
	/// string because PlayerPrefs has no double type, and Save flushes the value to disk at once.
	/// </summary>
	public static void SetLastRatePopupTime()
	{
		double totalHours = TimeSpan.FromTicks(DateTime.UtcNow.Ticks).TotalHours;
		PlayerPrefs.SetString(PlayerPrefsManager.eKey.LastRatePopupTime.ToString(), totalHours.ToString());
		PlayerPrefs.Save();
	}

	/// <summary>
	/// A missing key parses the default "0", so this returns 0.0.
	/// </summary>
	public static double GetLastRatePopupTime()
	{
		return double.Parse(PlayerPrefs.GetString(PlayerPrefsManager.eKey.LastRatePopupTime.ToString(), "0"));
	}

	public static void SetLastRatePopupActive()
	{
		PlayerPrefs.SetInt(PlayerPrefsManager.eKey.LastRatePopupActive.ToString(), 1);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Only ever set to 1, so the flag stays false until SetLastRatePopupActive runs for the first
	/// time.
	/// </summary>
	public static bool GetLastRatePopupActive()
	{
		return PlayerPrefs.GetInt(PlayerPrefsManager.eKey.LastRatePopupActive.ToString(), 0) > 0;
	}

	/// <summary>
	/// Only guests can get true. The stored value is a tick count; once the current UTC ticks pass
	/// it, the method stores now plus HiveLoginDelay hours as the next threshold and returns true,
	/// so it answers true at most once per delay window.
	/// </summary>
	public static bool IsShowJoinHiveUserPopup()
	{
		if (!SoulzData.hiveData.IsGuest())
		{
			return false;
		}
		string key;
		key = PlayerPrefsManager.eKey.LastJoinHivePopupTime.ToString();
		// A missing key parses "0", so the first check for a guest passes, because the current
		// ticks are above zero.
		long ticks = long.Parse(PlayerPrefs.GetString(key, "0"));
		double hiveLoginDelay = (double)TableUtil.DefineNotify.HiveLoginDelay;
		TimeSpan t = TimeSpan.FromTicks(DateTime.UtcNow.Ticks);
		TimeSpan timeSpan = TimeSpan.FromTicks(ticks);
		timeSpan.Add(TimeSpan.FromHours(hiveLoginDelay));
		if (t > timeSpan)
		{
			TimeSpan timeSpan2 = new TimeSpan(t.Ticks);
			timeSpan2 = timeSpan2.Add(TimeSpan.FromHours(hiveLoginDelay));
			PlayerPrefs.SetString(key, timeSpan2.Ticks.ToString());
			return true;
		}
		return false;
	}

	public static void SetDownloadPatchInfo(ClientPatchInfo _info)
	{
		string value = SoulzJson.ToJson(_info);
		PlayerPrefs.SetString(PlayerPrefsManager.eKey.ClientPatchInfoKey.ToString(), value);
	}

	/// <summary>
	/// Returns a fresh ClientPatchInfo rather than null when nothing has been stored.
	/// </summary>
	public static ClientPatchInfo GetDownloadPatchInfo()
	{
		ClientPatchInfo clientPatchInfo = null;
		string @string = PlayerPrefs.GetString(PlayerPrefsManager.eKey.ClientPatchInfoKey.ToString());
		if (string.IsNullOrEmpty(@string))
		{
			return new ClientPatchInfo();
		}
		return SoulzJson.FromJson<ClientPatchInfo>(@string);
	}

	/// <summary>
	/// The tutorial and opponent keys include the current uid, so only the active user's entries
	/// are cleared, along with the device-wide lobby counter. Notify data and the guest login count
	/// are left untouched.
	/// </summary>
	public static void ResetAccount()
	{
		PlayerPrefsManager.PlayFirstTutorialSaveData.Delete();
		PlayerPrefsManager.BattleOpponentUserInfo.Delete();
		PlayerPrefsManager.DeleteLobbyEnterCount();
	}

	/// <summary>
	/// The s_ fields cache per-user toggles: -1 means not yet read from prefs, -2 means read but
	/// never saved, and 0 or 1 is the saved choice. The cache is loaded once and is not reloaded
	/// for another uid unless a field is set back to -1.
	/// </summary>
	public static class Option
	{
		public static int s_GuideAuto = -1;

		public static int s_BattleAuto = -1;

		public static int s_QuaterView = -1;

		/// <summary>
		/// Stored values of 0 or 1 count as unset, because GetInt returns 0 for a missing key. In
		/// that case the system language is checked and saved through SetLanguage; larger stored
		/// values are cast back without checking support again.
		/// </summary>
		public static SystemLanguage GetLanguage()
		{
			int @int = PlayerPrefs.GetInt("Language_ISO");
			if (@int <= 1)
			{
				return PlayerPrefsManager.Option.SetLanguage(Application.systemLanguage, false);
			}
			return (SystemLanguage)@int;
		}

		/// <summary>
		/// Falls back to English when the language table has no row for the enum name, or when the
		/// row's Support is 0 or below and _isCheat is false. The chosen value is both stored and
		/// returned, so a language row with Support 0 is saved as English.
		/// </summary>
		public static SystemLanguage SetLanguage(SystemLanguage _languageType, bool _isCheat = false)
		{
			TBL.LanguageTable.Language data = TBL.LanguageTable.LanguageManager.GetData(_languageType.ToString());
			if (data == null || (data.Support <= 0 && !_isCheat))
			{
				_languageType = SystemLanguage.English;
			}
			PlayerPrefs.SetInt("Language_ISO", (int)_languageType);
			return _languageType;
		}

		/// <summary>
		/// The defaults of 0.7 for BGM and 1.0 for FX apply only while no value is stored.
		/// </summary>
		public static float GetBGMVolume()
		{
			return PlayerPrefs.GetFloat("BGMVolume", 0.7f);
		}

		public static void SetBGMVolume(float _volume)
		{
			PlayerPrefs.SetFloat("BGMVolume", _volume);
		}

		public static float GetFXVolume()
		{
			return PlayerPrefs.GetFloat("FXVolume", 1f);
		}

		public static void SetFXVolume(float _volume)
		{
			PlayerPrefs.SetFloat("FXVolume", _volume);
		}

		public static eGraphicOption GetGraphicOption()
		{
			// The graphics and FPS settings both use eGraphicOption and are stored as ints, with
			// defaults of 1 and 0.
			return (eGraphicOption)PlayerPrefs.GetInt("GraphicOption", 1);
		}

		public static void SetGraphicOption(eGraphicOption _option)
		{
			int value = (int)_option;
			PlayerPrefs.SetInt("GraphicOption", value);
		}

		public static eGraphicOption GetFPSOption()
		{
			return (eGraphicOption)PlayerPrefs.GetInt("FPSOption", 0);
		}

		public static void SetFPSOption(eGraphicOption _option)
		{
			int value = (int)_option;
			PlayerPrefs.SetInt("FPSOption", value);
		}

		public static bool GetOneLineChat()
		{
			// Only a stored 1 reads as true; a missing key defaults to 1, so the option starts on,
			// and any other stored value reads as false.
			return (PlayerPrefs.GetInt("OneLineChat", 1) != 1) ? false : true;
		}

		public static void SetOneLineChat(bool _value)
		{
			int value = (!_value) ? 0 : 1;
			PlayerPrefs.SetInt("OneLineChat", value);
			// Also updates SoulzMain.s_onelineChat, so the running session sees the change without
			// reading prefs again.
			SoulzMain.s_onelineChat = _value;
		}

		public static bool GetNotification_All()
		{
			// Same rule as OneLineChat: on by default, true only for a stored 1.
			return (PlayerPrefs.GetInt("Notification_All", 1) != 1) ? false : true;
		}

		public static void SetNotification_All(bool _value)
		{
			int value = (!_value) ? 0 : 1;
			PlayerPrefs.SetInt("Notification_All", value);
		}

		public static bool GetNotification_Game()
		{
			return (PlayerPrefs.GetInt("Notification_Game", 1) != 1) ? false : true;
		}

		public static void SetNotification_Game(bool _value)
		{
			int value = (!_value) ? 0 : 1;
			PlayerPrefs.SetInt("Notification_Game", value);
		}

		/// <summary>
		/// An unsaved value (-2) reads as on.
		/// </summary>
		public static bool GetGuideAuto()
		{
			if (s_GuideAuto == -1)
			{
				s_GuideAuto = PlayerPrefs.GetInt("GuideAuto" + SoulzData.mainData.t_user.user_uid, -2);
			}
			if (s_GuideAuto == -2)
			{
				return true;
			}
			return (s_GuideAuto == 1) ? true : false;
		}

		public static void SetGuideAuto(bool _value)
		{
			s_GuideAuto = ((!_value) ? 0 : 1);
			PlayerPrefs.SetInt("GuideAuto" + SoulzData.mainData.t_user.user_uid, s_GuideAuto);
		}

		public static bool GetBattleAuto()
		{
			// When ActivateAuto is 0 the option reads false whatever was saved; otherwise an
			// unsaved value (-2) reads as off, unlike GuideAuto and QuaterView, which default to
			// on.
			if (TableUtil.InitData.ActivateAuto == 0)
			{
				return false;
			}
			if (s_BattleAuto == -1)
			{
				s_BattleAuto = PlayerPrefs.GetInt("BattleAuto" + SoulzData.mainData.t_user.user_uid, -2);
			}
			if (s_BattleAuto == -2)
			{
				return false;
			}
			return (s_BattleAuto == 1) ? true : false;
		}

		public static void SetBattleAuto(bool _value)
		{
			// Updates the cache and prefs together, so later reads skip PlayerPrefs and still
			// match the stored value.
			s_BattleAuto = ((!_value) ? 0 : 1);
			PlayerPrefs.SetInt("BattleAuto" + SoulzData.mainData.t_user.user_uid, s_BattleAuto);
		}

		public static bool GetQuaterView()
		{
			if (s_QuaterView == -1)
			{
				s_QuaterView = PlayerPrefs.GetInt("QuaterView" + SoulzData.mainData.t_user.user_uid, -2);
			}
			if (s_QuaterView == -2)
			{
				return true;
			}
			return (s_QuaterView == 1) ? true : false;
		}

		public static void SetQuaterView(bool _value)
		{
			s_QuaterView = ((!_value) ? 0 : 1);
			PlayerPrefs.SetInt("QuaterView" + SoulzData.mainData.t_user.user_uid, s_QuaterView);
		}
	}

	public class Notify
	{
		/// <summary>
		/// Without loaded user data the key ends in "_default", so notify data can still be saved
		/// and read; otherwise uid 123 gives "NotifyData_123".
		/// </summary>
		private static string PrefsKey
		{
			get
			{
				if (SoulzData.mainData == null || SoulzData.mainData.t_user == null)
				{
					return PlayerPrefsManager.eKey.NotifyData + "_default";
				}
				return PlayerPrefsManager.eKey.NotifyData + "_" + SoulzData.mainData.t_user.user_uid;
			}
		}

		public static void SaveNotifyData(NotifyDataContanier _notifyData)
		{
			string value = SoulzJson.ToJson(_notifyData);
			PlayerPrefs.SetString(PrefsKey, value);
		}

		/// <summary>
		/// Returns an empty container rather than null when nothing is stored.
		/// </summary>
		public static NotifyDataContanier LoadNotifyData()
		{
			string @string = PlayerPrefs.GetString(PrefsKey);
			if (string.IsNullOrEmpty(@string))
			{
				return new NotifyDataContanier();
			}
			NotifyDataContanier result = SoulzJson.FromJson<NotifyDataContanier>(@string);
			return result;
		}

		public static void Delete()
		{
			if (!string.IsNullOrEmpty(PrefsKey))
			{
				PlayerPrefs.DeleteKey(PrefsKey);
			}
		}
	}

	/// <summary>
	/// Holds the current user's recent battle opponents in memory; Load fills the list from prefs
	/// and AddLastOpponentUser writes it back through Save after each change.
	/// </summary>
	public static class BattleOpponentUserInfo
	{
		private static List<RecommandFriendDataBattle> m_opponentUserList = new List<RecommandFriendDataBattle>();

		/// <summary>
		/// Empty when no user data is loaded, in which case Delete does nothing.
		/// </summary>
		private static string PrefsKey
		{
			get
			{
				if (SoulzData.mainData == null || SoulzData.mainData.t_user == null)
				{
					return string.Empty;
				}
				return PlayerPrefsManager.eKey.BattleOpponentUserInfoKey + "_" + SoulzData.mainData.t_user.user_uid;
			}
		}

		public static void Load()
		{
			// Clears the list first, so a missing or empty entry leaves it empty; otherwise the
			// parsed list replaces it.
			m_opponentUserList.Clear();
			string @string = PlayerPrefs.GetString(PrefsKey);
			if (!string.IsNullOrEmpty(@string))
			{
				m_opponentUserList = Util.ListFromJson<RecommandFriendDataBattle>(@string);
			}
		}

		public static void Save()
		{
			string value = SoulzJson.ToJson(m_opponentUserList);
			PlayerPrefs.SetString(PrefsKey, value);
		}

		public static void Delete()
		{
			if (!string.IsNullOrEmpty(PrefsKey))
			{
				PlayerPrefs.DeleteKey(PrefsKey);
			}
		}

		/// <summary>
		/// Ignores uid 0, a friend list that has not loaded and existing friends. A repeated uid is
		/// removed and added again at the end, keeping the list ordered from oldest to newest, and
		/// past 5 entries the oldest is dropped: from A,B,C,D,E, adding B gives A,C,D,E,B, then
		/// adding F gives C,D,E,B,F.
		/// </summary>
		public static void AddLastOpponentUser(uint _user_uid, int _user_grade, string _user_nick, string _clan_name)
		{
			if (_user_uid <= 0 || SoulzData.friend_list == null || SoulzData.IsMyFriend(_user_uid))
			{
				return;
			}
			RecommandFriendDataBattle item = new RecommandFriendDataBattle
			{
				user_uid = _user_uid,
				user_grade = _user_grade,
				nick = _user_nick,
				tag = _clan_name
			};
			int num = m_opponentUserList.FindIndex((RecommandFriendDataBattle it) => it.user_uid == _user_uid);
			if (num >= 0)
			{
				m_opponentUserList.RemoveAt(num);
			}
			m_opponentUserList.Add(item);
			if (m_opponentUserList.Count > 5)
			{
				m_opponentUserList.RemoveAt(0);
			}
			Save();
		}

		/// <summary>
		/// Builds a new list on each read, dropping duplicate uids and keeping the first
		/// occurrence, so callers can change the returned list without changing the stored one.
		/// </summary>
		public static List<RecommandFriendDataBattle> OpponentUserList
		{
			get
			{
				List<RecommandFriendDataBattle> list = new List<RecommandFriendDataBattle>();
				{
					foreach (RecommandFriendDataBattle opponentUser in m_opponentUserList)
					{
						if (list.FindIndex((RecommandFriendDataBattle it) => it.user_uid == opponentUser.user_uid) == -1)
						{
							list.Add(opponentUser);
						}
					}
					return list;
				}
			}
		}
	}

	/// <summary>
	/// Stores one int tutorial flag per user. Load returns 0 when none is stored, and Delete skips
	/// when no user is loaded and the key is empty.
	/// </summary>
	public static class PlayFirstTutorialSaveData
	{
		private static string PrefsKey
		{
			get
			{
				if (SoulzData.mainData == null || SoulzData.mainData.t_user == null)
				{
					return string.Empty;
				}
				return PlayerPrefsManager.eKey.SaveTutorialFlagKey + "_" + SoulzData.mainData.t_user.user_uid;
			}
		}

		public static void Save(int _saveFlag)
		{
			PlayerPrefs.SetInt(PrefsKey, _saveFlag);
		}

		public static int Load()
		{
			int result = 0;
			if (PlayerPrefs.HasKey(PrefsKey))
			{
				result = PlayerPrefs.GetInt(PrefsKey);
			}
			return result;
		}

		public static void Delete()
		{
			if (!string.IsNullOrEmpty(PrefsKey))
			{
				PlayerPrefs.DeleteKey(PrefsKey);
			}
		}
	}
}
