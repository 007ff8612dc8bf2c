// Stands in for the platform SDK (hive): sign-in. It answers for one local guest account whose made-up
// ids are kept in a file under the engine's data folder, so they stay the same across runs. No real credentials.
using System;
using System.IO;
using Newtonsoft.Json.Linq;

namespace hive
{
	public enum LoginType
	{
		GUEST,
		ACCOUNT,
		SELECT,
		AUTO,
	}

	public enum AuthMaintenanceActionType
	{
		OPEN_URL,
		EXIT,
		DONE,
	}

	public class Auth
	{
		public delegate void onAuthInit(ResultAPI result, AuthInitResult authInitResult);
		public delegate void onAuthLogin(ResultAPI result, LoginType loginType, Account currentAccount, Account usedAccount);
		public delegate void onAuthLogout(ResultAPI result);
		public delegate void onAuthShowTerms(ResultAPI result);
		public delegate void onAuthMaintenanceInfo(ResultAPI result, AuthMaintenanceInfo maintenanceInfo);

		const string GuestFileName = "hive_guest.json";

		static Account s_guest;
		static string s_guestPath;
		static Account s_current;

		public static void initialize(onAuthInit listener, UserEngagement.onEngagement engagementListener)
		{
			UserEngagement.setEngagementListener(engagementListener);
			Account guest = GetGuest();
			AuthInitResult initResult = new AuthInitResult(s_current != null, LoginType.GUEST, guest.did, false, null, null);
			Callback.Post(() => listener(Callback.Success(), initResult));
		}

		/// <summary>The stand-in knows only the local guest account.</summary>
		public static LoginType getLoginType()
		{
			return LoginType.GUEST;
		}

		/// <summary>Every login type signs in the local guest account.</summary>
		public static void login(LoginType loginType, onAuthLogin listener)
		{
			s_current = GetGuest();
			Account current = Copy(s_current);
			Callback.Post(() => listener(Callback.Success(), LoginType.GUEST, current, new Account()));
		}

		public static void logout(onAuthLogout listener)
		{
			s_current = null;
			Callback.Post(() => listener(Callback.Success()));
		}

		/// <summary>Never needed here (login never answers SELECT): the current account stays chosen.</summary>
		public static void showLoginSelection(JSONObject currentVidData, JSONObject usedVidData, onAuthLogin listener)
		{
			if (s_current == null)
				s_current = GetGuest();
			Account current = Copy(s_current);
			Callback.Post(() => listener(Callback.Success(), LoginType.GUEST, current, new Account()));
		}

		/// <summary>Binding to another player's account is not possible with a local guest account.</summary>
		public static void bindLogin(string vid, onAuthLogin listener)
		{
			Account current = s_current == null ? new Account() : Copy(s_current);
			ResultAPI result = new ResultAPI(ResultAPI.ErrorCode.NOT_SUPPORTED, "NOT_SUPPORTED");
			Callback.Post(() => listener(result, LoginType.GUEST, current, new Account()));
		}

		public static void showTerms(onAuthShowTerms listener)
		{
			Callback.Post(() => listener(Callback.Success()));
		}

		/// <summary>There is never a maintenance: success with no maintenance info.</summary>
		public static void checkMaintenance(bool isShow, onAuthMaintenanceInfo listener)
		{
			Callback.Post(() => listener(Callback.Success(), null));
		}

		public static bool setEngagementReady(bool isReady)
		{
			return UserEngagement.setEngagementReady(isReady).isSuccess();
		}

		static Account Copy(Account account)
		{
			return new Account(account.vid, account.uid, account.did, account.accessToken);
		}

		// The guest's vid and did, read from the file or made up once and written there.
		// A guest has no uid; its access token is made up locally from its vid.
		static Account GetGuest()
		{
			string path = Path.Combine(DataFolder(), GuestFileName);
			if (s_guest != null && s_guestPath == path)
				return s_guest;

			string vid = null;
			string did = null;
			try
			{
				if (File.Exists(path))
				{
					JObject saved = JObject.Parse(File.ReadAllText(path));
					vid = (string)saved["vid"];
					did = (string)saved["did"];
				}
			}
			catch (Exception)
			{
				vid = null;
			}

			if (string.IsNullOrEmpty(vid) || string.IsNullOrEmpty(did))
			{
				Random random = new Random();
				vid = (20000000000L + (long)(random.NextDouble() * 9000000000L)).ToString();
				did = (1000000000L + (long)(random.NextDouble() * 900000000L)).ToString();
				try
				{
					JObject saved = new JObject();
					saved["vid"] = vid;
					saved["did"] = did;
					Directory.CreateDirectory(Path.GetDirectoryName(path));
					File.WriteAllText(path, saved.ToString());
				}
				catch (Exception e)
				{
					UnityEngine.Debug.LogWarning("hive stand-in: cannot keep the guest account in " + path + ": " + e.Message);
				}
			}

			s_guest = new Account(vid, null, did, "local-guest-" + vid);
			s_guestPath = path;
			return s_guest;
		}

		static string DataFolder()
		{
			string folder = UnityEngine.Application.persistentDataPath;
			if (string.IsNullOrEmpty(folder))
				folder = AppContext.BaseDirectory;
			return folder;
		}
	}
}
