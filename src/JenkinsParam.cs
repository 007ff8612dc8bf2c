/*
 * Holds the parameters of a CI build: a JSON string of key/value entries plus git commit info,
 * serialized by Unity. The constructor fills two fixed tables, one mapping server names to URLs
 * and one mapping iOS provisioning types to signing data. Parse turns the JSON into m_jsonDic, and
 * most getters read from that, so Parse must run after SetData or CopyFrom. Other getters read
 * environment variables and throw when they are unset. iOS getters pick their entry using the
 * ios_provision_type value from the JSON.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

[Serializable]
public class JenkinsParam
{
	/// <summary>
	/// Only these serialized fields survive Unity serialization, since Unity does not serialize
	/// Dictionary; after deserialization m_jsonDic stays empty until Parse runs.
	/// </summary>
	[SerializeField] string m_json;
	[SerializeField] string m_gitCommitCount;
	[SerializeField] string m_gitCommitHash;

	public JenkinsParam()
	{
		// Fixed table of six server names that GetAskServerUrl reads; a server name not listed
		// here makes that getter throw.
		m_askServerUrlDic.Clear();
		m_askServerUrlDic.Add(Net.ServerName.torsaria,			"http://dev-server.example:8999/");
		m_askServerUrlDic.Add(Net.ServerName.steam,				"http://steam-server.example:8888/");
		m_askServerUrlDic.Add(Net.ServerName.syvolin_multi,		"http://dev-server.example:8999/");
		m_askServerUrlDic.Add(Net.ServerName.syvolin_nas,			"http://dev-server.example:8889/");
		m_askServerUrlDic.Add(Net.ServerName.staging,			"http://staging-server.example:8889/");
		m_askServerUrlDic.Add(Net.ServerName.master,			"https://lobby-server.example:8888/");

        // Signing data keyed by provisioning type: enterprise, develop and service, one entry
        // each, since Add throws on a duplicate key.
        m_iosProvisionInfoDic.Clear();

		IOS_PROVISION_INFO provis = null;

		//배포용
		provis = new IOS_PROVISION_INFO ();
		provis.ios_provision_type				= eIosProvisionType.enterprise;
		provis.bundle_id						= "com.example.ENT.soulz";
		provis.code_sign_ideltity				= "iPhone Distribution: Example Corporation";
		provis.provisioning_profile_uuid		= "PROVISIONING_PROFILE_UUID_ENTERPRISE";
		provis.googleplus_client_id			= "GOOGLEPLUS_CLIENT_ID_ENTERPRISE.apps.googleusercontent.com";
		provis.google_service_info_reversed_client_id = "com.googleusercontent.apps.GOOGLEPLUS_CLIENT_ID_ENTERPRISE";
		
		m_iosProvisionInfoDic.Add(provis.ios_provision_type, provis);

		//개발디바이스용
		provis = new IOS_PROVISION_INFO ();
		provis.ios_provision_type				= eIosProvisionType.develop;
		provis.bundle_id						= "com.example.soulz.normal.freefull.apple.global.ios.universal";
		provis.code_sign_ideltity				= "iPhone Developer: Dev User (DEVTEAMID)";
		provis.provisioning_profile_uuid		= "PROVISIONING_PROFILE_UUID_DEVELOP";
		provis.googleplus_client_id			= "GOOGLEPLUS_CLIENT_ID_SERVICE.apps.googleusercontent.com";
		provis.google_service_info_reversed_client_id = "com.googleusercontent.apps.GOOGLEPLUS_CLIENT_ID_SERVICE";

		m_iosProvisionInfoDic.Add(provis.ios_provision_type, provis);

		//서비스용
		provis = new IOS_PROVISION_INFO ();
		provis.ios_provision_type				= eIosProvisionType.service;
		provis.bundle_id						= "com.example.soulz.normal.freefull.apple.global.ios.universal";
		provis.code_sign_ideltity				= "iPhone Distribution: Example Corp. (TEAMID)";
		provis.provisioning_profile_uuid		= "PROVISIONING_PROFILE_UUID_SERVICE";
		provis.googleplus_client_id			= "GOOGLEPLUS_CLIENT_ID_SERVICE.apps.googleusercontent.com";
		provis.google_service_info_reversed_client_id = "com.googleusercontent.apps.GOOGLEPLUS_CLIENT_ID_SERVICE";
		
		m_iosProvisionInfoDic.Add(provis.ios_provision_type, provis);
	}

	public void SetData(string _json)
	{
		m_json = _json;
	}

	/// <summary>
	/// Copies only the serialized fields, not m_jsonDic, so Parse must run again before the getters
	/// reflect the copied JSON.
	/// </summary>
	public void CopyFrom(JenkinsParam _other)
	{
		this.m_json				= _other.m_json;
		this.m_gitCommitCount	= _other.m_gitCommitCount;
		this.m_gitCommitHash	= _other.m_gitCommitHash;
	}

	/// <summary>
	/// Expects a JSON array of objects that each have "key" and "value"; for example,
	/// [{"key":"show_log","value":"true"}] becomes the entry show_log → "true". Null or empty JSON
	/// returns early and leaves the previous dictionary as it was. An object without "key" or
	/// "value" throws from the indexer, and a repeated key throws from Add.
	/// </summary>
	public void Parse()
	{
		if (string.IsNullOrEmpty(m_json))
		{
			return;
		}

		List<Dictionary<string, object>> jsonDicList = SoulzJson.FromJson<List<Dictionary<string, object>>>(m_json);

		// Cleared only after deserialization has succeeded, so a FromJson failure leaves the old
		// entries in place.
		m_jsonDic.Clear();

		foreach (Dictionary<string, object> jsonDic in jsonDicList)
		{
			string key = jsonDic["key"] as string;
			object val = jsonDic["value"];
			m_jsonDic.Add(key, val);
		}
	}

	/// <summary>
	/// Produces one "key : value" line per parsed entry.
	/// </summary>
	public string ToDebugString()
	{
		StringBuilder sb = new StringBuilder();

		foreach (var pair in m_jsonDic)
		{
			sb.AppendFormat("{0} : {1}", pair.Key, pair.Value);
			sb.AppendLine();
		}

		return sb.ToString();
	}

	//---------------------------------------------

	Dictionary<string, object> m_jsonDic = new Dictionary<string, object>();
    Dictionary<Net.ServerName, string> m_askServerUrlDic = new Dictionary<Net.ServerName, string>();
	Dictionary<eIosProvisionType, IOS_PROVISION_INFO> m_iosProvisionInfoDic = new Dictionary<eIosProvisionType, IOS_PROVISION_INFO>();

    public string GitCommitCount
    {
        get { return m_gitCommitCount; }
        set { m_gitCommitCount = value; }
    }

    public string GitCommitAbbrev
    {
        get { return m_gitCommitHash; }
        set { m_gitCommitHash = value; }
    }
    

    /// <summary>
    /// Returns null for a missing key, and also for a value that is not a string because of the as
    /// cast.
    /// </summary>
    string TryGetValue(string _key)
	{
		object value;
		m_jsonDic.TryGetValue(_key, out value);

		return value as string;
	}

	string GetStringValue(string _key)
	{
		return TryGetValue(_key);
	}

	/// <summary>
	/// Compares case-insensitively, so "TRUE" and "True" also count as true.
	/// </summary>
	bool GetBoolValue(string _key)
	{
		return Util.EqualIgnoreCase(TryGetValue(_key), "true");
	}

	/// <summary>
	/// Throws when the variable is unset or empty, so callers never receive an empty string.
	/// </summary>
	public static string GetEnvironmentValue(string _env_key)
	{
		string value = System.Environment.GetEnvironmentVariable(_env_key);
		if (string.IsNullOrEmpty(value))
		{
			throw new Exception("unknown environment variable, " + _env_key);
		}
		return value;
	}

	public static string GetEnvGitCommitCount()
	{
		return GetEnvironmentValue("git_commit_count");
	}

	public static string GetEnvGitCommitAbbrev()
	{
		return GetEnvironmentValue("git_commit_abbrev");
	}

	public string GetJobName()
	{
		return GetEnvironmentValue("JOB_NAME");
	}

    public string GetAndroidHome()
    {
        return GetEnvironmentValue("ANDROID_HOME");
    }

    public string GetAntHome()
    {
        return GetEnvironmentValue("ANT_HOME");
    }

	public string GetSoulzAppName()
    {
		return GetStringValue("app_name");
    }

	/// <summary>
	/// For example, server_version_m "1" and server_version_n "23" give "1.23".
	/// </summary>
	public string GetBuiltInServerVersion()
	{
		string serverVersionM = GetEnvironmentValue("server_version_m");
		string serverVersionN = GetEnvironmentValue("server_version_n");
		return Util.Format("{0}.{1}", serverVersionM, serverVersionN);
	}

	public string GetEnvAndroidStorePass()
    {
        return GetEnvironmentValue("SOULZ_ANDROID_STORE_PASS");
    }

    public string GetEnvAndroidAliasPass()
    {
        return GetEnvironmentValue("SOULZ_ANDROID_ALIAS_PASS");
    }

    /// <summary>
    /// Android reads bundle_id from the JSON, and iPhone takes it from the provisioning table. Any
    /// other platform returns "isEditor" when running in the editor and throws otherwise. The
    /// platform argument is checked before the editor flag, so passing Android in the editor still
    /// reads the JSON.
    /// </summary>
    public string GetSoulzBundleId(RuntimePlatform _runtimePlatform)
    {
        if (_runtimePlatform == RuntimePlatform.Android)
        {
			return GetStringValue("bundle_id");
        }

		if (_runtimePlatform == RuntimePlatform.IPhonePlayer)
		{
			eIosProvisionType ios_provision_type = GetIosProvisioinType();
			// The indexer throws KeyNotFoundException when the provision type has no entry in the
			// table.
			return m_iosProvisionInfoDic[ios_provision_type].bundle_id;
		}

		if (Application.isEditor)
		{
			return "isEditor";
		}

		string msg = "GetSoulzBundleId(), not supported platform: " + _runtimePlatform;
		throw new Exception(msg);
    }

	public string GetCodeSignIdentity()
	{
		eIosProvisionType ios_provision_type = GetIosProvisioinType();
		return m_iosProvisionInfoDic[ios_provision_type].code_sign_ideltity;
	}

	public string GetProvisioningProfileUuid()
	{
		eIosProvisionType ios_provision_type = GetIosProvisioinType();
		return m_iosProvisionInfoDic[ios_provision_type].provisioning_profile_uuid;
	}

	public string GetFacebookAppId()
    {
		return GetStringValue("facebook_app_id");
    }

    /// <summary>
    /// Unlike GetSoulzBundleId, there is no editor fallback: every platform other than Android and
    /// iPhone throws.
    /// </summary>
    public string GetGoogleplusClientId(RuntimePlatform _runtimePlatform)
	{
		if (_runtimePlatform == RuntimePlatform.Android)
		{
			return GetStringValue("googleplus_client_id");
		}
		else if (_runtimePlatform == RuntimePlatform.IPhonePlayer)
		{
			eIosProvisionType ios_provision_type = GetIosProvisioinType();
			return m_iosProvisionInfoDic[ios_provision_type].googleplus_client_id;
		}

		string msg = "GetGoogleplusClientId(), not supported platform: " + _runtimePlatform;
		throw new Exception(msg);
    }

   	public string GetGoogleServiceInfoReversedClientId_IOS()
   	{
		eIosProvisionType ios_provision_type = GetIosProvisioinType();
		return m_iosProvisionInfoDic[ios_provision_type].google_service_info_reversed_client_id;
    }

    /// <summary>
    /// Always true in the editor, whatever the JSON says.
    /// </summary>
    public bool IsFramerateShow()
    {
		if (Application.isEditor) return true;

		return GetBoolValue("framerate_show");
	}

	public bool IsFramerateLimit()
	{
		return GetBoolValue("framerate_limit");
	}

    public bool IsShowLog()
    {
		return GetBoolValue("show_log");
    }

	public bool IsDumpLog()
	{
		return GetBoolValue("dump_log");
	}

    public bool EnableInapp()
    {
		return GetBoolValue("enable_inapp");
    }
    
    /// <summary>
    /// For example, "42" becomes 42; how a missing or non-numeric value converts is left to
    /// Util.ConvertToInt32.
    /// </summary>
    public int GetAndroidBundleVersionCode()
    {
		string code = GetStringValue("bundle_version_code");
		return Util.ConvertToInt32(code);
    }

	public string GetIosBuildNumber()
	{
		return GetStringValue("ios_build_number");
	}
    
   	/// <summary>
   	/// Throws when the value is missing or empty, or is the literal "null" in any letter case.
   	/// </summary>
   	public string GetPublishRemoteDir()
    {
		string remoteDir = GetStringValue("publish_remote_dir");
		if (string.IsNullOrEmpty(remoteDir))
		{
			string msg = this.GetType() + "::GetPublishRemoteDir(), publish_remote_dir IsNullOrEmpty";
			throw new Exception(msg);
		}
		else if (Util.EqualIgnoreCase(remoteDir, "null"))
		{
			string msg = this.GetType() + "::GetPublishRemoteDir(), publish_remote_dir null";
			throw new Exception(msg);
		}
		return remoteDir;
    }

	/// <summary>
	/// Compares the enum name case-insensitively; any exception from GetPublishRemoteDir passes
	/// through.
	/// </summary>
	public bool IsPublishRemoteDir(ePublishRemoteDir _remoteDir)
	{
		return Util.EqualIgnoreCase(GetPublishRemoteDir(), _remoteDir.ToString());
	}

    /// <summary>
    /// Counts as CDN only for build, buildStaging or buildCdnTest.
    /// </summary>
    public bool IsPublishRemoteDirCdn()
    {
		string remoteDir = GetPublishRemoteDir();
		bool isCdn = Util.EqualIgnoreCase(remoteDir, ePublishRemoteDir.build.ToString()) ||
				Util.EqualIgnoreCase(remoteDir, ePublishRemoteDir.buildStaging.ToString()) ||
				Util.EqualIgnoreCase(remoteDir, ePublishRemoteDir.buildCdnTest.ToString());
		return isCdn;
    }

    /// <summary>
    /// Uses the indexer directly, so a missing key throws instead of yielding null. Only the exact
    /// lowercase "release" and "debug" are accepted; any other value throws.
    /// </summary>
    public BuildConfiguration GetBuildConfiguration()
    {
		BuildConfiguration bc = BuildConfiguration.None;

		string buildConfig = m_jsonDic["build_configuration"] as string;

		if (buildConfig == "release")
		{
			bc = BuildConfiguration.Release;
		}
		else if (buildConfig == "debug")
		{
			bc = BuildConfiguration.Debug;
		}
		else
		{
			throw new Exception("unknown BuildConfiguration");
		}
        
        return bc;
    }

	public bool HasBuildOptionIL2CPP()
    {
		return GetBoolValue("il2cpp");
    }

	/// <summary>
	/// A null result from StringToEnum means the stored name did not convert, and the method
	/// throws.
	/// </summary>
	public Net.ServerName GetSoulzServerName()
	{
		string serverNameStr = TryGetValue("soulz_server_name");

		object obj = Util.StringToEnum<Net.ServerName>(serverNameStr);

		if (obj == null)
		{
			throw new Exception("ERROR, Can not convert soulz server name: " + serverNameStr);
		}

		return (Net.ServerName)obj;
	}

	public eIosProvisionType GetIosProvisioinType()
	{
		string str = TryGetValue("ios_provision_type");

		object obj = Util.StringToEnum<eIosProvisionType>(str);

		if (obj == null)
		{
			throw new Exception("ERROR, Can not convert ios_provision_type: " + str);
		}

		return (eIosProvisionType)obj;
	}

	/// <summary>
	/// Works in two steps: the JSON name becomes a Net.ServerName, which is then looked up in the
	/// fixed URL table.
	/// </summary>
	public string GetAskServerUrl()
    {
		Net.ServerName serverName = GetSoulzServerName();

		if (m_askServerUrlDic.ContainsKey(serverName) == false)
		{
			throw new Exception("ERROR, Can not find askServerUrl from soulzServerName " + serverName);
		}

		return m_askServerUrlDic[serverName];
    }

	public eHiveServerName GetHiveServer()
	{
		string serverNameStr = TryGetValue("hive_server_name");

		object obj = Util.StringToEnum<eHiveServerName>(serverNameStr);

		if (obj == null)
		{
			throw new Exception("ERROR, Can not convert hive server name: " + serverNameStr);
		}

		return (eHiveServerName)obj;
	}

	/// <summary>
	/// live maps to REAL; real_sandbox and any other server name map to SANDBOX.
	/// </summary>
	public hive.ZoneType GetHiveZoneType()
	{
		eHiveServerName serverName = GetHiveServer();

		if(serverName == eHiveServerName.live)
		{
			return hive.ZoneType.REAL;
		}
		else if(serverName == eHiveServerName.real_sandbox)
		{
			return hive.ZoneType.SANDBOX;
		}

		return hive.ZoneType.SANDBOX;
	}

	/// <summary>
	/// On iPhone, calls the two getters only for their exceptions: validation fails if
	/// ios_provision_type is missing, cannot be converted, or has no table entry.
	/// </summary>
	public void CheckValidation()
	{
		string json = JsonUtility.ToJson(this, true);

		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			GetCodeSignIdentity();
			GetProvisioningProfileUuid();
		}
	}
}
