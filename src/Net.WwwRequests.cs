/*
 * HTTP helpers built as coroutines on Unity's WWW class. Each one starts a request, yields once
 * per frame until isDone, then reports through a callback. coSendPing checks connectivity by
 * trying the lobby ask server first and falling back to a ping file on the CDN. It shows the
 * loading panel throughout and hides it on each exit path. SendGet sends its JSON in the query
 * string and unescapes the reply before passing it on.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Debug = UnityEngine.Debug;
using System.Diagnostics;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.Security.Cryptography;

public partial class Net : MonoBehaviour
{
    public IEnumerator coReqReplay(string _url, System.Action<string> _callback) {
        UILoadingPanel.ShowUIHelper(eLoadingWaitType.WaitNetReq);
        WWW www = new WWW(_url);
        while (!www.isDone)
            yield return null;

        UILoadingPanel.HideUIHelper();

        if (_callback != null)
        	_callback (www.text);
    }


    /// <summary>
    /// Builds lobbyServerUrl + page + "?JSON=" + json with json inserted as is. On a network error
    /// an OK popup is shown and callback is not called.
    /// </summary>
    public IEnumerator SendGet (string page, string json, Util.DelegateString1 callback) {
        string url_build = lobbyServerUrl + page + "?JSON=" + json;
        
        using (WWW request = new WWW(url_build)) 
        {
            while (!request.isDone) 
            {
                yield return null;
            }
            
            if (!string.IsNullOrEmpty(request.error))
            {
                UIPopUp_AskPanel_General.ShowUIHelper(UIPopUp_AskPanel_General.eOpenType.Ok, "서버에 접속할수가 없습니다.");
            }
            else 
            {
                // Replaces escaped quotes with plain ones, then drops the quotes around bracketed
                // arrays. e.g. a value \"[1]\" first becomes "[1]" and then the bare array [1].
                string res = request.text.Replace("\\\"", "\"");
                res = res.Replace("\"[", "[");
                res = res.Replace("]\"", "]");
                callback(res);
            }
        }
    }

    // home 서버와 hive의 cdn 서버의 ping을 보내 끊김을 감지한다.
    public void SendPingToSoulzServer(Action<bool> callback)
    {
        // callback is invoked without a null check, so callers must pass one.
        Util.StartSafeCoroutine(this, coSendPing((bool __success) => {
        	callback(__success);
        }));
    }

    public IEnumerator coSendPing(Action<bool> callback)
    {
        // Each ping's callback sets ret, and ret is read after the yield on that ping.
        bool ret = false;
        
        UILoadingPanel.ShowUIHelper(eLoadingWaitType.WaitNetReq);
        yield return Util.StartSafeCoroutine(this, coSendPingToSoulzServer((bool __success) => {
            ret = __success;
        }));
        
        if (ret)
        {
            UILoadingPanel.HideUIHelper();
            callback(true);
            yield break;
        }

        // Reached only when the server ping failed; the CDN is tried as a second route.
        yield return Util.StartSafeCoroutine(this, coSendPingToCdn((bool __success) => {
            ret = __success;
        }));

        if( ret ) 
        {
            UILoadingPanel.HideUIHelper();
            callback(true);
            yield break;
        }

        UILoadingPanel.HideUIHelper();
        callback(false);
    }

    IEnumerator coSendPingToSoulzServer(Action<bool> callback)
    {
        // Succeeds if this URL returns without a WWW error; the response body is ignored.
        string url_build = this.askServerUrl + "game/ping";

        using (WWW request = new WWW(url_build)) 
        {
            while (!request.isDone) 
            {
                yield return null;
            }

            if( ! string.IsNullOrEmpty(request.error)) 
            {
                if(callback != null)
                    callback(false);
            }
            else 
            {
                if(callback != null)
                    callback(true);
            }
        }
    }

    IEnumerator coSendPingToCdn(Action<bool> callback)
    {
        string assetBundleBaseUrl = AssetBundleManager.Instance.GetAssetBundleBaseUrl_Cdn_OR_Nas();
        string publishRemoteDir = SoulzMain.Instance.m_JenkinsParam.GetPublishRemoteDir();

        // Combines the asset bundle base URL, the publish remote directory and a fixed
        // ping_test.text file name.
        string url_build = string.Format("{0}/{1}/ping_test.text", assetBundleBaseUrl, publishRemoteDir);
        
        using (WWW request = new WWW(url_build)) {
            while (!request.isDone) {
                yield return null;
            }
            
            if (!string.IsNullOrEmpty(request.error)) {
                if(callback != null)
                    callback(false);
            }
            else {
                if(callback != null)
                    callback(true);
            }
        }
    }
    

    // country code in hive
    public static IEnumerator coGetHiveCountry(System.Action<bool, GetHiveCountryAck> callback) {
        // Looks up the country for the local player IP. On error the callback gets false and an
        // ack holding the IP with an empty country. Otherwise it gets true and the parsed JSON
        // reply.
        var ip = Network.player.ipAddress;
        var url_build = Util.Format("{0}?ip={1}" , /*hive_country_service_url*/"https://ip-country.example/api/ip_country.php", ip);
        
        using (WWW request = new WWW(url_build)) {
            while (!request.isDone) {
                yield return null;
            }
            
            if (!string.IsNullOrEmpty(request.error)) {
                var ack = new GetHiveCountryAck();
                ack.ip = ip;
                ack.country = string.Empty;
                if (callback != null) callback(false, ack);
            }
            else {
                var ack = SoulzJson.FromJson<GetHiveCountryAck>(request.text);
                if (callback != null) callback(true, ack);
            }
        }
    }
    
}
