/*
 * Loads game assets from downloaded asset bundles and from the built-in Resources folder, and
 * keeps them in four dictionary caches keyed by a lowercased "bundle directory/asset name" path.
 * SetClientPatchInfo must run first: it orders the server's patch list. NeedAssetBundleDownload
 * compares that list with the one saved through PlayerPrefsManager, and coDownloadAssetBundleList
 * then fetches every entry through Unity's cache, registers each bundle in m_assetBundleDic and
 * saves progress after each bundle. Load, coLoadAsync, GetSprite and CreateObject check the caches
 * first, then the first registered bundle of the requested type, and file each result into a cache
 * chosen by bundle type, asset name and scene. ExplicitDestroy and the Remove methods drop cache
 * entries, and the debug helpers report what the caches and Unity currently hold.
 */
using BestHTTP;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using TBL;
using UnityEngine;
using LanguageTable = TBL.LanguageTable;

/// <summary>
/// Process-wide manager reached through Instance; all caches, the loaded bundle table and the patch
/// lists live on that one object, so every caller shares the same state.
/// </summary>
[Serializable]
public class AssetBundleManager
{
    #region SINGLETON
    /// <summary>
    /// Created on the first read of Instance and never replaced afterwards, so cached assets
    /// outlive scene changes unless they are cleared explicitly.
    /// </summary>
    private static AssetBundleManager s_Instance = null;
    public static AssetBundleManager Instance
    {
        get
        {
            if (s_Instance == null)
                s_Instance = new AssetBundleManager();
            return s_Instance;
        }
    }
    #endregion

    public const string RESOURCE_DIR_NAME = "Resources";
    public const string RESOURCE_PATCH_DIR_NAME = "ResourcesPatch";

    /// <summary>
    /// Base hosts picked by GetAssetBundleBaseUrl_Cdn_OR_Nas; these are non-const statics, so
    /// assigning them elsewhere changes every download URL built after that point.
    /// </summary>
    public static  string m_ASSET_BUNDLE_NAS_URL    = "http://assets-nas.example";
    public static  string m_ASSET_BUNDLE_CDN_URL    = "https://assets-cdn.example/soulz";

    /// <summary>
    /// Bundles registered by coDownloadAssetBundleList, one list per bundle type; lookups through
    /// FindAssetBundleRef only ever use element 0 of a list, and the whole table is unloaded and
    /// cleared at the start of each download run.
    /// </summary>
    Dictionary<AssetBundleType, List<AssetBundleRef>> m_assetBundleDic = new Dictionary<AssetBundleType, List<AssetBundleRef>>();

    /// <summary>
    /// 내장된 리소스. resource 폴더
    /// </summary>
    Dictionary<string, UnityEngine.Object> m_cachedAsset_Built_In = new Dictionary<string, UnityEngine.Object>();

    /// <summary>
    /// 서버에서 다운로드한 에셋
    /// </summary>
    Dictionary<string, UnityEngine.Object> m_cachedAsset = new Dictionary<string, UnityEngine.Object>();


    /// <summary>
    /// 항상 비워지는 캐싱 데이터
    /// 튜토리얼 리소스 , 아틀라스 전체 통합 문양..
    /// </summary>
    Dictionary<string, UnityEngine.Object> m_alwaysReleaseCachedAsset = new Dictionary<string, UnityEngine.Object>();

    /// <summary>
    /// 씬이 변경되어도 파괴되지 않는 캐싱된 데이터
    /// </summary>
    public Dictionary<string, UnityEngine.Object> m_cachedAsset_DontDestory = new Dictionary<string, UnityEngine.Object>();


    /// <summary>
    /// 서버에 요청을 보낸 뒤 받아서 다운로드해야할 patch 파일들입니다.
    /// </summary>
    [SerializeField] List<AssetBundlePatchInfo> m_newPatchList = new List<AssetBundlePatchInfo>();

    /// <summary>
    /// 한번이라도 에셋 번들 다운로드를 성공하면 이 객체롤 patch 리스트를 저장합니다.
    /// 실제로는 서버로부터 패치 파일 내용을 받아서 새로 다운로드 받을 패치만 다운로드합니다.
    /// </summary>
    [SerializeField] ClientPatchInfo m_downloadedPatchInfo = new ClientPatchInfo();


    /// <summary>
    /// 씬을 통하여 에셋 번들이 파괴되었는지 확인용
    /// </summary>
    [SerializeField] bool m_isDownloadComplete = false;
    public bool IsDownloadComplete
    {
        get
        {
            // In the editor the property always reports true, whatever the stored flag says, so
            // editor code paths never wait for a download.
            if (UnityEngine.Application.isEditor)
                return true;
            return m_isDownloadComplete;
        }
        set
        {
            m_isDownloadComplete = value;
        }
    }

    /// <summary>
    /// 클라이언트 서버 버전 가져오기
    /// </summary>
    /// <returns></returns>
    public string GetAssetVersion()
    {
        // Returns the commit count copied in by SetClientPatchInfo; before that call it holds
        // whatever the new ClientPatchInfo started with.
        return m_downloadedPatchInfo.git_commit_count;
    }

    /// <summary>
    /// 다운로드한 에셋과 항상 비워지는 에셋을 합친 캐시
    /// </summary>
    /// <returns></returns>
    public Dictionary<string, UnityEngine.Object> GetCachedAsset()
    {
        // Builds a new dictionary, so changing the result does not touch the caches. Built-in and
        // don't-destroy entries are left out. Union drops a pair only when both key and value
        // match, so if one key maps to different objects in the two caches, ToDictionary throws on
        // the duplicate key.
        var tmp = m_cachedAsset.Union(m_alwaysReleaseCachedAsset).ToDictionary( pair => pair.Key, pair => pair.Value );
        return tmp;

    }



    /// <summary>
    /// 서버로 부터 amazon S3 URL 에서 받은 patch file 정보를 이곳에 넣어 줍니다.
    /// </summary>
    /// <param name="_clientPatchInfo"></param>
    public void SetClientPatchInfo( ClientPatchInfo _clientPatchInfo )
    {
        // A null argument leaves the previous patch lists and commit count untouched.
        if ( _clientPatchInfo == null )
            return;

        // Only the commit count comes from the server; the downloaded list is reloaded from the
        // copy saved on the device, so it describes what is actually on disk rather than what the
        // server offers.
        m_downloadedPatchInfo.git_commit_count = _clientPatchInfo.git_commit_count;
        m_downloadedPatchInfo.patch_list = PlayerPrefsManager.GetDownloadPatchInfo().patch_list;

        m_newPatchList.Clear();

        // One slot per prioritised type; if the server lists the same special type twice, only the
        // last entry survives because each match overwrites the slot.
        var scriptTablePatchInfo = (AssetBundlePatchInfo)null;
        var ui_heroillustPatchInfo = (AssetBundlePatchInfo)null;
        var soundPatchInfo = (AssetBundlePatchInfo)null;
        List<AssetBundlePatchInfo> etcList = new List<AssetBundlePatchInfo>();

        // Entries of type None are dropped. The sound, script table and ui_heroillust bundles are
        // held back so they can be queued ahead of the rest. All remaining entries keep their
        // server order.
        foreach ( AssetBundlePatchInfo patchInfo in _clientPatchInfo.patch_list.Iter() )
        {
            if ( patchInfo.GetAssetBundleType() == AssetBundleType.None )
                continue;

            if ( patchInfo.GetAssetBundleType() == AssetBundleType.ScriptTable )
            {
                scriptTablePatchInfo = patchInfo;
                continue;
            }

            if( patchInfo.GetAssetBundleType() == AssetBundleType.ui_heroillust )
            {
                ui_heroillustPatchInfo = patchInfo;
                continue;
            }

            if( patchInfo.GetAssetBundleType() == AssetBundleType.sound )
            {
                soundPatchInfo = patchInfo;
                continue;
            }
            etcList.Add(patchInfo);
        }

        // Final queue order is sound, then script table, then ui_heroillust, then everything else;
        // coDownloadAssetBundleList downloads in exactly this order.
        if ( soundPatchInfo != null ) 
        { 
            m_newPatchList.Add( soundPatchInfo ); 
        }
        
        if ( scriptTablePatchInfo != null )
        {
            // 스크립트 테이블 번들 추가
            m_newPatchList.Add( scriptTablePatchInfo );
        }
      
        if ( ui_heroillustPatchInfo != null )
        {
            m_newPatchList.Add( ui_heroillustPatchInfo );
        }
       
        m_newPatchList.AddRange(etcList);

        // Builds a text dump of the ordered queue with each entry's key when logging is enabled.
        if ( SoulzMain.IsShowLog() )
        {
            var sb = Util.GetStringBuilderWithCleard();
            sb.AppendLine( typeof( AssetBundleManager ) + "::SetPatchList()" );
            foreach ( AssetBundlePatchInfo patchInfo in m_newPatchList.Iter() )
            {
                sb.Append( SoulzJson.ToJson( patchInfo ) );
                sb.AppendFormat( ", AssetBundlePatchInfo.GetKey(): " + patchInfo.GetKey() );
            }
        }
    }

    /// <summary>
    /// 내장된 리소스 제거
    /// return value : is successed removing
    /// </summary>
    public bool RemoveCachedAsset_BuiltIn( AssetBundleType _asset_bundle_type, string _asset_name )
    {
        // Only the built-in cache is searched; the name is lowercased to match the keys that
        // CombineFullAssetPath produces.
        string fullAssetPath = CombineFullAssetPath( _asset_bundle_type, _asset_name.ToLower() );
        bool is_success = m_cachedAsset_Built_In.Remove( fullAssetPath );
        return is_success;
    }

    public bool RemoveCachedAsset( AssetBundleType _asset_bundle_type, string _asset_name )
    {
        // Tries the downloaded-asset cache first and falls back to the always-released cache;
        // don't-destroy and built-in entries are never removed here.
        string fullAssetPath = CombineFullAssetPath( _asset_bundle_type, _asset_name.ToLower() );
        bool is_success = m_cachedAsset.Remove( fullAssetPath );
        if ( !is_success )
        {
            is_success = m_alwaysReleaseCachedAsset.Remove( fullAssetPath );
        }
        return is_success;
    }
 
    /// <summary>
    ///  씬 네비게이션 => NavigationManager
    ///  툴 통한 리소스 갱신 에셋=>
    ///  둘중 하나에서 강제 청소하는 기능
    /// </summary>
    /// <param name="_cleanupMemory"></param>
    public void ExplicitDestroy( bool _cleanupMemory )
    {
        // Only references held by the dictionaries are dropped; the loaded bundles stay in
        // m_assetBundleDic, so later Load calls can fetch the same assets again.
        if ( _cleanupMemory )
        {
            m_cachedAsset.Clear();
        }

        // The always-released cache is emptied on every call, whatever the flag is; built-in and
        // don't-destroy entries survive both cases.
        m_alwaysReleaseCachedAsset.Clear();
    }

    /// <summary>
    /// m_cachedAsset_Built_In(내장된 에셋정보)에 리소스를 추가
    /// 오브젝트 풀링에서 사용
    /// </summary>
    public void AddToBuiltinAsset( AssetBundleType _abt, string _asset_name, UnityEngine.Object _asset )
    {
        // Unlike GetCachedAsset, the name is not lowercased first, but CombineFullAssetPath
        // lowercases the whole key anyway, so both produce the same key.
        string fullAssetPath = CombineFullAssetPath( _abt, _asset_name );
        AddToCachedAssetHelper( m_cachedAsset_Built_In, fullAssetPath, _asset );
    }

    /// <summary>
    /// Shared insert used by every cache: empty keys and null assets are ignored, and an existing
    /// key keeps its first asset instead of throwing, so the first object stored under a key wins.
    /// </summary>
    static void AddToCachedAssetHelper( Dictionary<string, UnityEngine.Object> _cachedContanier, string _fullAssetPath, UnityEngine.Object _asset )
    {
        if ( string.IsNullOrEmpty( _fullAssetPath ) )
            return;

        if ( _asset == null )
            return;

        if ( _cachedContanier.ContainsKey( _fullAssetPath ) )
            //key 중복방지
            return;
            
        _cachedContanier.Add( _fullAssetPath, _asset );
    }

  
    /// <summary>
    /// An entry that exists but cannot be cast to T counts as not cached, because the lookup
    /// returns null in that case.
    /// </summary>
    public bool IsCachedAsset<T>( AssetBundleType _asset_bundle_type, string _asset_name ) where T : UnityEngine.Object
    {
        var res_load = this.GetCachedAsset<T>( _asset_bundle_type, _asset_name );
        return ( res_load != null );
    }


    public T GetCachedAsset<T>( AssetBundleType _asset_bundle_type, string _asset_name ) where T : UnityEngine.Object
    {
        string fullAssetPath = CombineFullAssetPath( _asset_bundle_type, _asset_name.ToLower() );
        T res = this._GetCachedAsset<T>( fullAssetPath );
        return res;
    }

    /// <summary>
    /// Search order is don't-destroy, built-in, downloaded, then always-released. The first cache
    /// that holds the key decides the result: if that object is not a T, null is returned and the
    /// later caches are not consulted.
    /// </summary>
    T _GetCachedAsset<T>( string key ) where T : UnityEngine.Object
    {
        UnityEngine.Object cached_object = null;
        if (m_cachedAsset_DontDestory.TryGetValue( key, out cached_object ))
        {
            return cached_object as T;
        }

        if (m_cachedAsset_Built_In.TryGetValue( key, out cached_object ))
        {
            return cached_object as T;
        }
        if ( m_cachedAsset.TryGetValue( key, out cached_object ) )
        {
            return cached_object as T;
        }
        if ( m_alwaysReleaseCachedAsset.TryGetValue( key, out cached_object ) )
        {
            return cached_object as T;
        }
        return null;
    }

    /// <summary>
    /// Optional AssetBundle CDN URL get
    /// </summary>
    /// <returns></returns>
    public string GetAssetBundleBaseUrl_Cdn_OR_Nas()
    {
        // The publish settings decide the host: the CDN base when they ask for a CDN remote dir,
        // otherwise the NAS base.
        string baseUrl = string.Empty;
        var jenkinsParam = SoulzMain.Instance.m_JenkinsParam;
        if ( jenkinsParam.IsPublishRemoteDirCdn() ) 
             baseUrl = AssetBundleManager.m_ASSET_BUNDLE_CDN_URL;
           else
             baseUrl = AssetBundleManager.m_ASSET_BUNDLE_NAS_URL;
        return baseUrl;
    }

    public string GetAssetBundleDownloadUrl( Net.SysMsgAck _sysMsg )
    {
        // Example: with base B, remote dir R, server_ver 3, asset_bundle_ver 12 on Android, the
        // result is "B/R/asset_bundle/3.12/android".
        JenkinsParam jenkinsParam   = SoulzMain.Instance.m_JenkinsParam;
        //런타임 에셋빌드을 위한 URL 
        string projectAssetBuildUrl =  GetAssetBundleBaseUrl_Cdn_OR_Nas() + "/" + jenkinsParam.GetPublishRemoteDir() ;

        // The asset version segment joins the server and bundle versions with a dot, so a change
        // to either one moves to a new folder.
        string assetVer             = string.Format( "{0}.{1}", _sysMsg.server_ver, _sysMsg.asset_bundle_ver) ; 
        string platformDirName      = AssetBundleManager.GetAssetBundlePlatformDirName();
        string downloadUrl          = Util.Format( "{0}/asset_bundle/{1}/{2}", projectAssetBuildUrl, assetVer, platformDirName );
        return downloadUrl;

    }

    /// <summary>
    /// 로드해야할 에셋번들의 패치파일 url
    /// 패치파일을 다운로드 받기위해서도 필요하니 public
    /// </summary>
    /// <param name="sysMsg"></param>
    /// <returns></returns>
    public string GetPatchListUrl_IOS_Or_Android( Net.SysMsgAck sysMsg)
    {
        // The patch list lives beside the bundles in the same platform folder, so it uses exactly
        // the URL that GetAssetBundleDownloadUrl builds.
        string downloadUrl = GetAssetBundleDownloadUrl(sysMsg) + "/patch_list.json" ;
        return downloadUrl;
    }


    /// <summary>
    /// 모든 에셋번들에 포함된 프리팹 에셋을 로드 할 수 있어여함
    /// </summary>
    public T Load<T>( AssetBundleType _assetBundleType, string _assetName ) where T : UnityEngine.Object
    {
        // The key is built from the unlowered name, but CombineFullAssetPath lowercases it, so it
        // matches keys from GetCachedAsset.
        string full_asset_path = this.CombineFullAssetPath( _assetBundleType, _assetName );

        var cached_object = this._GetCachedAsset<T>( full_asset_path );
        // A cache hit returns at once without checking whether the bundle is still registered, so
        // assets survive the bundle table being cleared by a new download run.
        if ( cached_object != null )
        {
            return cached_object;
        }


        // assetbundle에서 로드하기
        T load_object = null;
        {
       
            //  에셋번들이 로드되어 있지 않으면(로드된 에셋번들 컨테이너에 에셋번들이 없으면) null 리턴
            var assetBundleRef = FindAssetBundleRef<T>( m_assetBundleDic, _assetBundleType, _assetName );
            // Without a registered bundle of that type the result is null; null results are never
            // cached, so each later call searches again.
            if ( assetBundleRef == null ) 
            {
                load_object = null;
            } 
            else
            {
                 load_object = assetBundleRef.Load<T>( _assetName );
            }
        }


        // 캐싱하기
        if ( load_object != null )
        {
            // Assets from the ui bundle loaded outside the login scene go to the don't-destroy
            // cache, which no clearing method in this class empties. The tutorial and type checks
            // in isAlwaysReleaseAsset apply only when that first rule does not match.
            if( _assetBundleType == AssetBundleType.ui && SoulzMain.IsActiveScene( SceneName.login) == false)
            {
                AddToCachedAssetHelper( this.m_cachedAsset_DontDestory, full_asset_path, load_object );
            }
            else if ( isAlwaysReleaseAsset( _assetBundleType, _assetName ) )
            {
                AddToCachedAssetHelper( this.m_alwaysReleaseCachedAsset, full_asset_path, load_object );
            }
            else
            {
                AddToCachedAssetHelper( this.m_cachedAsset, full_asset_path, load_object );
            }
        }
        return load_object;
    }
    /// <summary>
    /// 항상 비워지는 캐시에 넣을 에셋인지 확인
    /// </summary>
    /// <param name="_assetBundleType"></param>
    /// <param name="_assetName"></param>
    /// <returns></returns>
    bool isAlwaysReleaseAsset( AssetBundleType _assetBundleType, string _assetName )
    {

       //튜토리얼 연출 버전에서 사용하지 않는 에셋 로드를 잡음
       if (  
             _assetName == "Map_Lobby"
          || _assetName == "UILobbyTutorialPanelN"
          || _assetName == "UIBattleTutorialPanel"
          || _assetName == "UIPart_TutorialSmallHint"
          || _assetName == "UITutorialCompImage"
          || _assetName == "UITutorialEnd" )
        {
            return true;
        }

        //Tutorial 연출 버전
        if ( _assetName.ContainsIgnoreCaseEx( "UITutorial_" ) )
        {
            return true;
        }
        // Besides the tutorial names, every asset from the listed illustration, skill icon,
        // character, stage map and union bundle types is always released, whatever its name.
        return (
         //일러스트 캐릭터 , 스킬아이콘, 맵 프리팹 씬 변경시 dontDesroy 오브젝트에서 어펙트 받음으로 다른 에셋 번들 얼려놔야함.
            _assetBundleType == AssetBundleType.ui_heroillust
         || _assetBundleType == AssetBundleType.ui_HeroIllustFX6T
         || _assetBundleType == AssetBundleType.ui_HeroIllustFX6TA
         || _assetBundleType == AssetBundleType.ui_Itemillust
         || _assetBundleType == AssetBundleType.ui_ItemillustFX
         || _assetBundleType == AssetBundleType.ui_skillicon
         || _assetBundleType == AssetBundleType.CharacterHero
         || _assetBundleType == AssetBundleType.CharacterSoldier
         || _assetBundleType == AssetBundleType.StageMap
         || _assetBundleType == AssetBundleType.ui_union
        );

    }




    /// <summary>
    /// Callbacks fire in a fixed order: progress 0 first, then the completion handler, then
    /// progress 1. On failure the completion handler still runs and receives null.
    /// </summary>
    public IEnumerator coLoadAsync<T>( AssetBundleType _assetBundleType, string _assetName, Action<float> _progress_handler, Action<UnityEngine.Object> _complete_handler ) where T : UnityEngine.Object
    {
        if ( _progress_handler != null )
        {
            _progress_handler( 0f );
        }

        string fullAssetPath = this.CombineFullAssetPath( _assetBundleType, _assetName );

        // A cache hit completes in the same frame as the call, before the first yield.
        var cachedAsset = this._GetCachedAsset<T>( fullAssetPath );
        if ( cachedAsset != null )
        {
            if ( _complete_handler != null )
            {
                _complete_handler( cachedAsset );
            }
            if ( _progress_handler != null )
            {
                _progress_handler( 1f );
            }
            yield break;
        }



        T loadedAsset = null;

        var asset_ref = FindAssetBundleRef<T>( m_assetBundleDic, _assetBundleType, _assetName );

        if ( asset_ref == null )
        {
            loadedAsset = null;// 로딩 실패
        }
        else
        {
            // The bundle's own load runs as a separate coroutine on SoulzMain's instance, and this
            // one resumes only after it finishes; the delegate captures its result into
            // loadedAsset.
            yield return SoulzMain.Instance.StartCoroutine( asset_ref.coLoadAsset<T>( _assetName, _progress_handler, delegate( T __result )
                {
                    loadedAsset = __result;
                } ) );
        }

        if ( loadedAsset != null )
        {
            // Unlike Load, there is no special case here for ui bundles outside the login scene,
            // so async loads go only to the always-released or the downloaded cache.
            if ( isAlwaysReleaseAsset( _assetBundleType, _assetName ) )
            {
                AddToCachedAssetHelper( m_alwaysReleaseCachedAsset, fullAssetPath, loadedAsset );
            }
            else
            {
                AddToCachedAssetHelper( m_cachedAsset, fullAssetPath, loadedAsset );
            }
        }

        if ( _complete_handler != null )
        {
            _complete_handler( loadedAsset );
        }

        if ( _progress_handler != null )
        {
            _progress_handler( 1f );
        }
    }

    /// <summary>
    /// 번들에서 오는 에셋을 파괴되지 않는 캐시에 넣음
    /// </summary>
    IEnumerator coLoadAyncDontDestoryAsset<T>( AssetBundleType _assetBundleType, string _assetName ) where T : UnityEngine.Object
    {
       

        // coLoadAsync first files the asset in its normal cache; the completion handler then also
        // stores it in the don't-destroy cache, which wins later lookups because it is searched
        // first.
        yield return Util.StartSafeCoroutine( SoulzMain.Instance, coLoadAsync<T>( _assetBundleType, _assetName, delegate( float __progress )
        {
     
        }, delegate( UnityEngine.Object __loadedAsset )
        {
            string full_asset_path = this.CombineFullAssetPath( _assetBundleType, _assetName );
            AddToCachedAssetHelper( m_cachedAsset_DontDestory, full_asset_path, __loadedAsset );

        } ) );
    }

    public IEnumerator coLoadDontDestoryAssetList()
    {
        // Three atlases are kept for the whole session: Card and Card_illust from the ui_atlas
        // bundle and All_Atlas from the ui bundle.
        var assetList = new AssetBundleLoadInfo[]
        {
              AssetBundleLoadInfo.Create( AssetBundleType.ui_atlas, AtlasType.Card.ToString() ),
              AssetBundleLoadInfo.Create( AssetBundleType.ui_atlas, AtlasType.Card_illust.ToString() ),
              AssetBundleLoadInfo.Create( AssetBundleType.ui,       AtlasType.All_Atlas.ToString() )
        };

        foreach ( var asset in assetList )
        {
            // An atlas already in any cache as an SpAtlas is skipped, so running this method again
            // loads nothing twice.
            if ( this.IsCachedAsset<SpAtlas>( asset.abType, asset.assetName ) )
            {
                //해당 resource caching을 체크
                continue;
            }
            // Each load is awaited before the next one starts, so the atlases load one after
            // another, in array order.
            yield return Util.StartSafeCoroutine( SoulzMain.Instance, this.coLoadAsync<SpAtlas>( asset.abType, asset.assetName, delegate( float __progress )
            {
            }, delegate( UnityEngine.Object __loadedAsset )
            {
                string full_asset_path = this.CombineFullAssetPath( asset.abType, asset.assetName );
                AddToCachedAssetHelper( m_cachedAsset_DontDestory, full_asset_path, __loadedAsset );
            } ) );
        }
    }

    /// <summary>
    /// 내재 된 에셋번들( unity resource폴더 )을 안에 있는 에셋을 로드 할 수 있어여함
    /// ex) 회색 실루엣, 우편함 등등은 내깃 에셋 번들에 포함시킴...
    /// </summary>
    public T LoadBuiltinResource<T>( AssetBundleType _assetBundleType, string _assetName ) where T : UnityEngine.Object
    {
        // For built-in resources the cache key is also the Resources path, so the bundle type must
        // map to a folder under Resources.
        string full_asset_path = this.CombineFullAssetPath( _assetBundleType, _assetName );
        var cached_object = this._GetCachedAsset<T>( full_asset_path );
        if ( cached_object != null )
        {
            return cached_object;
        }

        // Only the Resources folder is searched here; the registered bundles are never consulted,
        // even if they contain an asset of the same name.
        T load_object = Resources.Load<T>( full_asset_path );

        if ( load_object != null )
        {
            AddToCachedAssetHelper( m_cachedAsset_Built_In, full_asset_path, load_object );
        }

        return load_object;
    }

    public IEnumerator coLoadBuiltinResourceAsync<T>( AssetBundleType _assetBundleType, string _assetName, Action<float> _progress_handler = null, Action<UnityEngine.Object> _complete_handler = null ) where T : UnityEngine.Object
    {
        string fullAssetPath = this.CombineFullAssetPath( _assetBundleType, _assetName );
        var cachedAsset      = this._GetCachedAsset<T>( fullAssetPath );
       
        // found from cached asset
        if ( cachedAsset != null )
        {
            if ( _complete_handler != null )
            {
                _complete_handler( cachedAsset );
            }
            if ( _progress_handler != null )
            {
                _progress_handler( 1f );
            }
            yield break;
        }

        // load builtin res
        var resReq = Resources.LoadAsync<T>( fullAssetPath );
        // Progress is reported once per frame while the request runs, followed by a final 1 after
        // the completion handler.
        while ( !resReq.isDone )
        {
            if ( _progress_handler != null )
            {
                _progress_handler( resReq.progress );
            }
            yield return null;
        }

        // A missing resource or one of another type yields null, which is passed to the completion
        // handler and not cached.
        var loadedAsset = resReq.asset as T;

        if ( loadedAsset != null )
        {
            AddToCachedAssetHelper( m_cachedAsset_Built_In, fullAssetPath, loadedAsset );
        }

        if ( _complete_handler != null )
        {
            _complete_handler( loadedAsset );
        }

        if ( _progress_handler != null )
        {
            _progress_handler( 1f );
        }
    }


    static void DebugDependency( UnityEngine.Object _loadedAsset )
    {
    }

    /// <summary>
    /// 로드가 완료된 에셋번들인지 체크
    /// m_assetBundleDic의 목적
    /// </summary>
    public bool IsLoadedAssetBundle( AssetBundleType _asset_bundle_type )
    {
        // True only for types registered by the current download run, because
        // coDownloadAssetBundleList clears the table before it downloads.
        return m_assetBundleDic.ContainsKey( _asset_bundle_type );
    }

    /// <summary>
    /// 이미지(스프라이트) 캐싱을 할 키
    /// AssetBundleType/sprite_name
    /// </summary>
    string CombineFullAssetPath( AssetBundleType _asset_bundle_type, string _asset_name )
    {
        string res = string.Empty;
        // Every cache key comes from here, for example a dir path of "UI\Atlas" and the name
        // "Card" give "ui/atlas/card": joined, lowercased, and backslashes turned into forward
        // slashes.
        string resource_path = AssetBundleTypeUtil.AssetBundleType_To_AssetBundleDirPath( _asset_bundle_type );
        res = Path.Combine( resource_path, _asset_name ).ToLower().Replace( '\\', '/' );
        return res;
    }

    public UnityEngine.GameObject CreateObject( AssetBundleType _asset_bundle_type, string _asset_name )
    {
        // Empty names and assets that cannot be loaded both return null instead of an instance.
        if ( string.IsNullOrEmpty( _asset_name ) )
        {
            return null;
        }
        var asset = this.Load<UnityEngine.GameObject>( _asset_bundle_type, _asset_name );
        if ( asset == null )
        {
            return null;
        }
        return CreateObject( asset );
    }

    public UnityEngine.GameObject CreateObject( UnityEngine.GameObject _asset )
    {
        UnityEngine.GameObject inst = null;
        if ( _asset == null )
        {
            return null;
        }
        // The copy takes the prefab's own position and rotation and has no parent; the caller owns
        // the new object.
        inst = GameObject.Instantiate( _asset, _asset.transform.position, _asset.transform.rotation )as GameObject;
        return inst;
    }
    //=======================================================
    // 다운모드
    //=======================================================
    public bool NeedAssetBundleDownload( out long _need_download_size )
    {
        // Map of the bundles saved on the device, keyed by lowercased tag; Dictionary.Add throws
        // if the saved list holds two entries whose tags differ only in case or repeat.
        var patchInfo = PlayerPrefsManager.GetDownloadPatchInfo();
        var patchInfoMap = new Dictionary<string, AssetBundlePatchInfo>();
        foreach ( var it in patchInfo.patch_list.Iter() )
            patchInfoMap.Add( it.GetAssetBundleTag().ToLower(), it );

        bool needDownload = false;
        _need_download_size = 0;
        // A bundle counts as needed when its tag is unknown locally or its CRC differs. Example:
        // queue A (crc 5, 100 bytes) and B (crc 7, 50 bytes), saved A with crc 5: only B counts,
        // the size is 50 and the result is true.
        foreach (var it in m_newPatchList.Iter())
        {
            bool added = false;
            string url = it.GetUrl();

            AssetBundlePatchInfo oldPatch;
            patchInfoMap.TryGetValue(it.GetAssetBundleTag().ToLower(), out oldPatch);

            if(oldPatch == null)
            {
                needDownload = true;
                added = true;
            }
            if(oldPatch != null && it.GetCrc() != oldPatch.GetCrc()) // 같은 이름으로 올렸지만 내용이 변경된 번들파일.
            {
                needDownload = true;
                added = true;
            }

            if (added)
            {
                _need_download_size += it.GetFileSize();
            }
        }

        return needDownload;
    }

    /// <summary>
    ///  아틀라스 에셋에서 스프라이트를 찾음
    /// </summary>
    public Sprite GetSpriteFromString( string _atlas_asset_name, string _sprite_name )
    {
        // Names that do not parse to an AtlasType return null before any load is tried.
        var _res = Util.StringToEnum<AtlasType>( _atlas_asset_name );
        if ( _res == null )
        {
            return null;
        }
        return GetSprite( (AtlasType)_res, _sprite_name );
    }
    public Sprite GetSprite( AtlasType _atlas_asset_name, string _sprite_name )
    {
        if ( _atlas_asset_name == AtlasType.None )
        {
            return null;
        }

        if ( string.IsNullOrEmpty( _sprite_name ) )
        {
            return null;
        }

        AssetBundleType assetBundleType = AssetBundleType.None;
        string dirForCache              = string.Empty;
        string spriteCacheKey           = string.Empty;
        // All_Atlas is loaded from the ui bundle; every other atlas type comes from ui_atlas, and
        // the cache dir is built the same way in both cases.
        if ( _atlas_asset_name == AtlasType.All_Atlas )
        {
            assetBundleType = AssetBundleType.ui;
            dirForCache     = this.CombineFullAssetPath( assetBundleType, _atlas_asset_name.ToString() );   
        }
        else
        {
            assetBundleType = AssetBundleType.ui_atlas;
            dirForCache     = this.CombineFullAssetPath( assetBundleType, _atlas_asset_name.ToString() );
        }

        // The sprite key is the atlas key with the sprite name appended and lowercased, so each
        // sprite gets its own cache entry beside its atlas.
        spriteCacheKey = Path.Combine( dirForCache, _sprite_name ).ToLower();

        var cachedSprite = this._GetCachedAsset<Sprite>( spriteCacheKey );
        if ( cachedSprite != null )
        {
            return cachedSprite;
        }

        // On a sprite cache miss the whole atlas goes through Load, which also caches the atlas
        // under its own rules.
        SpAtlas atlasAsset = this.Load<SpAtlas>( assetBundleType, _atlas_asset_name.ToString() );


        if ( atlasAsset == null )
        {
            //load fail
            return null;
        } 

        // Names are compared ignoring case and the first match in the atlas is used.
        var spriteAsset = atlasAsset.Sprites.Find( it => Util.EqualIgnoreCase( it.name, _sprite_name ) );

        if ( spriteAsset == null )
        {
            string s = string.Empty;
            s = Util.Format("can not found sprite\n AtlasType: {0}, SpriteName: {1}", _atlas_asset_name, _sprite_name);
        }
        else
        {
            // Found sprites always go to the downloaded-asset cache, whatever cache their atlas
            // was filed into.
            AddToCachedAssetHelper( this.m_cachedAsset, spriteCacheKey, spriteAsset );
        }

        return spriteAsset;
    }

    /// <summary>
    /// 설정된 언어에 맞는 폰트 로드
    /// </summary>
    public Font LoadFont( eSoulzFont _fontType )
    {
        // The language is looked up by its enum name in the language table; an empty table returns
        // null, and an unknown language falls back to the first row.
        SystemLanguage SystemLang = PlayerPrefsManager.Option.GetLanguage();
        var find_language = Container<LanguageTable.LanguageManager, LanguageTable.Language, string>.GetData( SystemLang.ToString());

        if (Container<LanguageTable.LanguageManager, LanguageTable.Language, string>.list.Count <= 0)
            return null;

        if(find_language == null)
            find_language = Container<LanguageTable.LanguageManager, LanguageTable.Language, string>.list[0];

        String find_font = string.Empty;
        // A font type without a case leaves the name empty, so the load path becomes just "Fonts".
        switch (_fontType)
        {
            case eSoulzFont.Type_1:
                find_font = find_language.FontType_1;
                break;
            case eSoulzFont.Type_2:
                find_font = find_language.FontType_2;
                break;
            case eSoulzFont.Type_3 :
                find_font = find_language.FontType_3;
                break;
            case eSoulzFont.Type_4:
                find_font = find_language.FontType_4;
                break;
        }

        string loadFontName = Path.Combine( "Fonts", find_font );
        // Fonts are always read from the Resources folder and are not put in any cache, so each
        // call loads again.
        Font font_asset = Resources.Load<Font>(loadFontName);

        return font_asset;
    }



    #region AssetBundle에서 Resource 소환
    public int GetLoadedAssetCount()
    {
        // The don't-destroy cache is not counted.
        return m_alwaysReleaseCachedAsset.Count + m_cachedAsset.Count + m_cachedAsset_Built_In.Count;
    }
    public string DebugProfileString()
    {
        StringBuilder loadedAsset = new StringBuilder();
        var hashByType = new Dictionary<string, List<DEBUG_LOADED_ASSET>>();
        // All four caches are merged into one map grouped by runtime type name; an asset stored in
        // two caches shows up twice.
        foreach ( var it in DebugCollectTarget( this.m_cachedAsset ) )
        {
            if ( !hashByType.ContainsKey( it.Key ) )
            {
                hashByType.Add( it.Key, it.Value );
            }
            else
            {
                hashByType[it.Key].AddRange( it.Value );
            }
        }
        foreach ( var it in DebugCollectTarget( this.m_alwaysReleaseCachedAsset ) )
        {
            if ( !hashByType.ContainsKey( it.Key ) )
            {
                hashByType.Add( it.Key, it.Value );
            }
            else
            {
                hashByType[it.Key].AddRange( it.Value );
            }
        }
        foreach ( var it in DebugCollectTarget( this.m_cachedAsset_Built_In ) )
        {
            if ( !hashByType.ContainsKey( it.Key ) )
            {
                hashByType.Add( it.Key, it.Value );
            }
            else
            {
                hashByType[it.Key].AddRange( it.Value );
            }
        }

        foreach ( var it in DebugCollectTarget( this.m_cachedAsset_DontDestory ) )
        {
            if ( !hashByType.ContainsKey( it.Key ) )
            {
                hashByType.Add( it.Key, it.Value );
            }
            else
            {
                hashByType[it.Key].AddRange( it.Value );
            }
        }

        foreach ( var typeAndLoaded in hashByType )
        {
            foreach ( var loaded in typeAndLoaded.Value )
            {
                // Each line gives the cache key, object name, type and the size that ProfilerEx
                // reports in bytes.
                var usingMemory = ProfilerEx.GetRuntimeMemorySizeLong( loaded.assetObject );
                loadedAsset.AppendFormat( "AssetKey:{0}, Name:{1}, Type:{2}, usingMemory:{3} Bytes", loaded.assetFullPath, loaded.assetObject.name, loaded.assetObject.GetType().ToString(), usingMemory );
                loadedAsset.AppendLine();
            }
        }

        return loadedAsset.ToString();
    }

    struct DEBUG_LOADED_ASSET
    {
        public string assetFullPath;
        public UnityEngine.Object assetObject;
    }

    /// <summary>
    /// Groups one cache's entries by the full type name of each stored object, creating a list the
    /// first time a type appears.
    /// </summary>
    static Dictionary<string, List<DEBUG_LOADED_ASSET>> DebugCollectTarget( Dictionary<string, UnityEngine.Object> _cachedAsset )
    {
        var assetListByType = new Dictionary<string, List<DEBUG_LOADED_ASSET>>();
        foreach ( var loadedAssetPair in _cachedAsset )
        {
            var assetType = loadedAssetPair.Value.GetType().ToString();
            List<DEBUG_LOADED_ASSET> loadedAssetList;
            assetListByType.TryGetValue(assetType, out loadedAssetList );
            if ( loadedAssetList == null )
            {
                loadedAssetList = new List<DEBUG_LOADED_ASSET>();

                assetListByType.Add(assetType, loadedAssetList ); 
            }
            DEBUG_LOADED_ASSET assetInfo;
            assetInfo.assetFullPath = loadedAssetPair.Key;
            assetInfo.assetObject = loadedAssetPair.Value;

            loadedAssetList.Add( assetInfo );
        }

        return assetListByType;
    }
    /// <summary>
    /// The type parameter and the asset name are not used for the lookup: the first bundle
    /// registered for the type is returned, or null when the type is missing or its list is empty.
    /// </summary>
    static AssetBundleRef FindAssetBundleRef<T>(Dictionary<AssetBundleType, List<AssetBundleRef>> _assetBundleDic, AssetBundleType _assetBundleType, string _assetName)
    {
        var asset_ref = (AssetBundleRef)null;
        List<AssetBundleRef> assetbundle_refs = null;
        if (!_assetBundleDic.TryGetValue(_assetBundleType, out assetbundle_refs))
        {
            asset_ref = null;
        }else if ( assetbundle_refs.Count < 1 )
        {
            asset_ref = null; // not found
        } else
        {
            asset_ref = assetbundle_refs[0];
        }
        return asset_ref;
    }

    #endregion
    

    #region 메모리 프로파일

    /// <summary>
    /// Scans every object Unity has loaded and keeps those of at least one whole MB; integer
    /// division turns 1,048,575 bytes into 0, so such objects are skipped. Entries are keyed by
    /// instance ID.
    /// </summary>
    Dictionary<int, string> GetBigResourceList()
    {
        Dictionary<int, string> resourceInfoList = new Dictionary<int, string>();
       
        UnityEngine.Object[] preLoadedResource = Resources.FindObjectsOfTypeAll(typeof(UnityEngine.Object));
        foreach( var it in preLoadedResource)
        {
            long usingMemory = ProfilerEx.GetRuntimeMemorySizeLong(it);
            long usingMemoryAsMb = usingMemory / 1024 / 1024;
            if(usingMemoryAsMb < 1)
                continue;

            int instanceID = it.GetInstanceID();
            string resourceInfo = Util.Format("objName:{0}, objType:{1}, using:{2}",it.ToString(), it.GetType(), Util.ToMbStr(usingMemory));
            if ( resourceInfoList.ContainsKey( instanceID ) )
                continue;

            resourceInfoList.Add( instanceID, resourceInfo );
        }
     

        return resourceInfoList;
    }

    Dictionary<int,string> GetNewResourceList( Dictionary<int, string> old )
    {
        // The field is replaced with a fresh snapshot, but the old parameter still points at the
        // previous dictionary, so the result holds only objects new since that snapshot.
        preList = GetBigResourceList();

        var newResource = new Dictionary<int,string>( preList) ;
        foreach ( var it in old )
            newResource.Remove( it.Key );

        return newResource;
    }

    void logNewResource()
    {
        string log = string.Empty;
        
        // Each call compares against the snapshot taken by the previous call, then makes the
        // current scan the new baseline.
        Dictionary<int, string> newUsingResource = GetNewResourceList( preList );

        foreach ( var it in newUsingResource )
        {
            log += it.Value + "\n";
        }
    }
    Dictionary<int, string> preList = new Dictionary<int, string>();

    #endregion

   
    /// <summary>
    /// 패치 리스트의 에셋번들을 다운로드(또는 캐시에서 로드)
    /// </summary>
    public IEnumerator coDownloadAssetBundleList( bool _show_download_page, Action<float> _progress_handler )
    {
        // The loading panel is used for progress text even when the page is not shown, so it must
        // already exist in UIManager.
        var sceneLodingPanel = UIManager.Instance.GetUI_N<UISceneLoadingPanel>();
        if ( _show_download_page )
        {
            UISceneLoadingPanel.ShowUIHelper( UISceneLoadingPanel.eTipType.None );
            sceneLodingPanel.SetActiveProgressBar_1( true );
            sceneLodingPanel.SetActiveProgressBar_2( true );
        }

        // The Unity cache limit is set to 1.5 times the queue's total size, for example 200 MB of
        // patches allows 300 MB.
        long patchTotalSize = this.GetPatchTotalSize( m_newPatchList );

        Caching.maximumAvailableDiskSpace = patchTotalSize + patchTotalSize / 2;

        // Every bundle from a previous run is unloaded and the table is cleared before
        // downloading, so Load and IsLoadedAssetBundle see only bundles from this run.
        foreach ( var abTypeAndList in m_assetBundleDic )
        {
            var ls = abTypeAndList.Value.ToList();
            ls.ForEach( it => it.Unload() );
        }
        m_assetBundleDic.Clear();

        int downloadRetryCount = 0;
        int downloadIndex      = 0;

       
        bool downloadFailAndGotoTitle = false;

        // The index advances only when a download succeeds; a retry keeps the same index, so the
        // same bundle is requested again.
        while ( downloadIndex < m_newPatchList.Count )
        {
            var assetBundlePatchInfo = m_newPatchList[downloadIndex];

            if ( assetBundlePatchInfo == null )
            {
            }
            else
            {
                sceneLodingPanel.SetText( string.Empty );

                string assetBundleUrl = assetBundlePatchInfo.GetUrl();

                // Unity's cache is polled each frame until it is ready, because loading from the
                // cache before then is not possible.
                while ( Caching.ready == false )
                {
                    yield return null;
                }

                // The hash and CRC from the patch entry let Unity reuse a cached copy when they
                // match and download otherwise.
                using ( var www = WWW.LoadFromCacheOrDownload( assetBundleUrl, assetBundlePatchInfo.GetHash128(), assetBundlePatchInfo.GetCrc() ) )
                {
                    // 파일 다운받는 동안
                    while ( !www.isDone && ( www.error == null ) )
                    {
                        sceneLodingPanel.SetProgressBar_2( www.progress );

                        // Bytes already done plus the share of the current file. Example: sizes
                        // 100 and 300, index 1 at progress 0.5 give 250 of 400, shown as "62.5%".
                        long downloadIndicatteSize      = this.GetPatchDownloadedSize( m_newPatchList, downloadIndex, www.progress );
                        string downladIndicateText      = ((double)downloadIndicatteSize / (double)patchTotalSize * 100.0).ToString( "N1" );
                        
                        // When the count reaches the total, exactly "100" is shown instead of the
                        // formatted ratio.
                        if (downloadIndicatteSize == patchTotalSize)
                        {
                            downladIndicateText = "100";
                        }

                        sceneLodingPanel.SetText( Util.Format( "{0}%", downladIndicateText ) );

                        float totalProgressPercent = (float)downloadIndicatteSize / (float)patchTotalSize;
                        sceneLodingPanel.SetProgressBar_1( totalProgressPercent );

                        if ( _progress_handler != null )
                        {
                            _progress_handler( totalProgressPercent );
                        }
                        yield return null;
                    }
                    // 에러가 있다면
                    if ( www.error != null )
                    {
                        bool isActivePopup = true;
                        string errMsg = TableUtil.GetString( 1200001016 );
                        // Yes increments the retry count and leaves the index unchanged; No sets
                        // the flag that stops the loop and returns to the login scene.
                        UIPopUp_ServerError.ShowUIHelper( UIPopUp_ServerError.eLayout.YesNo, eStringID.RETRY_REQUEST, eStringID.APP_RESTART, errMsg, delegate( UIPopUp_ServerError.eAskResult __result )
                         {
                             isActivePopup = false;
                             // 재시도
                             if ( __result == UIPopUp_ServerError.eAskResult.Yes )
                             {
                                 downloadRetryCount++;
                             }
                             // 사용자에게 재시작을 요청하는 화면으로
                             else
                             {
                                 downloadFailAndGotoTitle = true;
                             }
                         } );

                        // The coroutine waits a frame at a time until the popup callback clears
                        // the flag.
                        while ( isActivePopup )
                        {
                            yield return null;
                        }


                        // A one-second indicator runs before the next attempt, whichever button
                        // was pressed.
                        UILoadingPanel.ShowUIHelper( eLoadingWaitType.ShowIndicator_WithoutErrorPopup_5sec );
                        yield return new WaitForSeconds( 1f );
                        UILoadingPanel.HideUIHelper();

                    }
                    // 에러가 없다면 성공!
                    else
                    {
                        sceneLodingPanel.SetProgressBar_2( 1f );
                        // The index advances even when the WWW holds no bundle; that case only
                        // writes a message to the panel and registers nothing.
                        downloadIndex++;
                        downloadRetryCount = 0;
                        var downloadAndCachedAssetBundle = www.assetBundle;
                        if ( downloadAndCachedAssetBundle == null )
                        {
                            sceneLodingPanel.SetText( "download fail, " + assetBundlePatchInfo.GetAssetBundleType() );
                        }
                        else
                        {
                            if ( SoulzMain.IsShowLog() )
                            {
                                StringBuilder assetNames = new StringBuilder();
                                assetNames.AppendLine( "www.assetBundle.GetAllAssetNames():" );
                                foreach ( var it in downloadAndCachedAssetBundle.GetAllAssetNames() )
                                {
                                    assetNames.AppendFormat( "- {0}\n", it );
                                }
                            }

                            // 서버로 부터 전달받은 ClientPatchInfo에서 동일한 버전 번들이 있는지 찾아서 있으면 지운다.
                            var newBundleIndex = m_downloadedPatchInfo.patch_list.FindIndex(
                                ( it ) => {
                                    return Util.EqualIgnoreCase( it.GetAssetBundleTag(), assetBundlePatchInfo.GetAssetBundleTag() );
                                } );
                            if ( newBundleIndex >= 0 )
                            {
                                m_downloadedPatchInfo.patch_list.RemoveAt( newBundleIndex );
                            }

                            // 서버로 부터 전달받은 ClientPatchInfo의 마지막에 방금 다운로드 받았던 번들을 추가한다.
                            m_downloadedPatchInfo.patch_list.Add( assetBundlePatchInfo );
                            // 갱신이 필요한 번들에 대한 정보를 가진 ClientPatchInfo를 로컬에 저장한다.
                            PlayerPrefsManager.SetDownloadPatchInfo( m_downloadedPatchInfo );

                            var assetBundleRef = AssetBundleRef.Create( assetBundlePatchInfo, downloadAndCachedAssetBundle );
                            var eAbType        = assetBundlePatchInfo.GetAssetBundleType();
                            List<AssetBundleRef> assetBundleRefList;
                            if ( ! m_assetBundleDic.TryGetValue( eAbType, out assetBundleRefList ) )
                            {
                                assetBundleRefList = new List<AssetBundleRef>();
                                m_assetBundleDic.Add( eAbType, assetBundleRefList );
                            }
                            // Several bundles of one type are all kept, but lookups use only the
                            // first one added.
                            assetBundleRefList.Add( assetBundleRef );

                            if ( !Caching.MarkAsUsed( assetBundleUrl, assetBundlePatchInfo.GetHash128() ) )
                            {
                                //already cached return false
                            }
                        }
                    }
                }
                // Leaves the loop right after a No answer; bundles already registered stay loaded.
                if ( downloadFailAndGotoTitle )
                {
                    break;
                }
            }
        }

        // After a No answer the game returns to the login scene; otherwise the loading panel is
        // hidden.
        if ( downloadFailAndGotoTitle )
        {
            SoulzMain.Instance.ChangeScene( SceneName.login );
        }
        else
        {
            UIManager.Instance.HideUI_N<UISceneLoadingPanel>();
        }
    }

    public static string GetAssetBundlePlatformDirName()
    {
        // The editor always uses the Windows folder; any platform other than Windows, Android or
        // iPhone throws instead of returning a name.
        if ( Application.isEditor || Application.platform == RuntimePlatform.WindowsPlayer )
        {
            return "windows";
        }
        if ( Application.platform == RuntimePlatform.Android )
        {
            return "android";
        }
        if ( Application.platform == RuntimePlatform.IPhonePlayer )
        {
            return "ios";
        }
        throw new Exception( "not supported assetbundle target " + Application.platform );
    }

    static void Clean_AssetBundle_Cache()
    {
        // Clears all asset bundles stored in Unity's cache.
        Caching.CleanCache();
    }

    /// <summary>
    /// Sum of every entry's file size; coDownloadAssetBundleList uses it both for the cache limit
    /// and as the denominator of the progress percentage.
    /// </summary>
    long GetPatchTotalSize( List<AssetBundlePatchInfo> _download_success_list )
    {
        long totalSize = 0;
        foreach ( var assetBundlePatch in _download_success_list )
        {
            totalSize += assetBundlePatch.GetFileSize();
        }
        return totalSize;
    }

    /// <summary>
    /// Entries before the index count in full, the entry at the index counts by the given ratio,
    /// and the loop stops after it; the cast truncates, so 0.5 of 101 bytes counts as 50.
    /// </summary>
    long GetPatchDownloadedSize( List<AssetBundlePatchInfo> _download_success_list, int _download_index, float _ratio )
    {
        long downloadedSize = 0;
        for ( int iTmp = 0; iTmp < _download_success_list.Count; ++iTmp )
        {
            if ( iTmp < _download_index )
            {
                downloadedSize += _download_success_list[iTmp].GetFileSize();
            }
            else if ( iTmp == _download_index )
            {
                downloadedSize += ( long )( _download_success_list[iTmp].GetFileSize() * _ratio );
            }
            else
            {
                break;
            }
        }
        return downloadedSize;
    }
}
