/*
 * Loading-screen popup that shows up to two progress fill bars, a warning for returning guest
 * players, and a rotating series of tips. Each tip can carry hint text, a hero illustration and,
 * for battle tips, a tutorial prefab. ShowUI resolves child references once, turns on the layout
 * matching the requested tip type, and starts a coroutine that cycles tips from the loading table.
 * HideUI stops that coroutine, clears the illustration sprites, releases cached illustration
 * assets recorded while shown, destroys the tutorial tip and unloads unused resources.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UISceneLoadingPanel : UISystemPopupBase
{
    private bool m_inited = false;
    private RectTransform m_fg_1;
    private RectTransform m_fg_2;
    /// <summary>
    /// Full width of the first bar, read at init; both bars scale from it, so an origin of 400 with
    /// ratio 0.5 gives width 200.
    /// </summary>
    private float m_fg_width_origin;
    private Text m_ProgressText;
    private Text m_HintText;
    private GameObject m_warningText;
    private GameObject m_usedTutorialTip;
    private List<Image> m_HeroImage = new List<Image>();

    public enum eTipType
    {
        None,
        Lobby,
        Battle,
    }
    private eTipType m_tipType = eTipType.Lobby;
    private Dictionary<eTipType, GameObject> m_layoutDic = new Dictionary<eTipType, GameObject>();
    /// <summary>
    /// Illustration paths loaded from the hero illustration bundle during this showing; HideUI
    /// removes each from the bundle cache, and the set keeps a repeated path from being removed
    /// twice.
    /// </summary>
    private HashSet<string> m_usedHeroImagePathList = new HashSet<string>();

    #region External Functions
    public override void InitOnce()
    {
        // ShowUI and HideUI both call this, so the guard matters: a second run would call
        // m_layoutDic.Add with existing keys and throw.
        if (m_inited)
            return;
        m_ProgressText = transform.FindChild<Text>("loading_progress/Text");
        m_fg_1 = transform.FindChild<RectTransform>("loading_progress/fg");
        m_fg_2 = transform.FindChild<RectTransform>("loading_progress/fg_2");
        m_HeroImage.Clear();
        // Index 0 is the lobby illustration and index 1 the battle one; every tip image is applied
        // to both.
        m_HeroImage.Add(transform.FindChild<Image>("UITipPannel/Illust_root/Illust"));
        m_HeroImage.Add(transform.FindChild<Image>("UIBattleTip/Illust_root/Illust"));
        m_HintText = transform.FindChild<Text>("UITipPannel/Hint_text");
        // Captured before any SetProgressBar call resizes the bar.
        m_fg_width_origin = m_fg_1.sizeDelta.x;
        m_warningText = transform.Find("Warning_text").gameObject;
        m_warningText.SetActive(false);
        m_layoutDic.Add(eTipType.Lobby, transform.Find("UITipPannel").gameObject);
        m_layoutDic.Add(eTipType.Battle, transform.Find("UIBattleTip").gameObject);
        m_inited = true;
    }

    public static void ShowUIHelper(eTipType _tip_type)
    {
        UIManager.Instance.ShowUI_N<UISceneLoadingPanel>(_tip_type);
    }

    public static void HideUIHelper()
    {
        UIManager.Instance.HideUI_N<UISceneLoadingPanel>();
    }

    public override void ShowUI(params object[] _params)
    {
        InitOnce();
        base.ShowUI(_params);
        // _params[0] must be an eTipType, as ShowUIHelper passes. With None, no layout is active
        // because the dictionary holds only Lobby and Battle.
        m_tipType = (eTipType)_params[0];
        m_layoutDic.ToList().ForEach(pair => pair.Value.SetActive(pair.Key == m_tipType));
        SetActiveProgressBar_1(true);
        // The warning shows only for a guest account with at least one recorded guest login, and
        // never with the None type.
        if (m_tipType != eTipType.None && SoulzData.hiveData.IsGuest() && PlayerPrefsManager.GetGuestLoginCount() >= 1)
        {
            m_warningText.SetActive(true);
        }
        else
        {
            m_warningText.SetActive(false);
        }
        if (m_tipType != eTipType.None)
        {
            Util.StartSafeCoroutine(this, coShowTips());
        }
    }

    public override void ManagedRefresh()
    {
    }

    public override void HideUI()
    {
        // Stopping coroutines first keeps coShowTips from assigning a sprite or creating a prefab
        // after cleanup has run.
        this.StopAllCoroutines();
        InitOnce();
        base.HideUI();
        SetActiveProgressBar_1(false);
        SetActiveProgressBar_2(false);
        // Sprites are cleared before the cached illustration assets are removed below.
        m_HeroImage.ForEach(it => it.sprite = null);

        foreach (string cachedAsset in m_usedHeroImagePathList)
        {
            AssetBundleManager.Instance.RemoveCachedAsset(AssetBundleType.ui_heroillust, cachedAsset);
        }
        Util.DestoryGameObject(m_usedTutorialTip);
        Resources.UnloadUnusedAssets();
    }

    public void SetActiveProgressBar_1(bool _val)
    {
        m_fg_1.gameObject.SetActive(_val);
    }

    public void SetActiveProgressBar_2(bool _val)
    {
        m_fg_2.gameObject.SetActive(_val);
    }

    public void SetText(string str)
    {
        m_ProgressText.text = str;
    }

    public void SetProgressBar_1(float ratio)
    {
        // Guards calls made before InitOnce has resolved the bar.
        if (m_fg_1 == null) return;

        float width = m_fg_width_origin * ratio;
        m_fg_1.sizeDelta = new Vector2(width, m_fg_1.sizeDelta.y);
    }

    public void SetProgressBar_2(float ratio)
    {
        if (m_fg_2 == null) return;

        float width = m_fg_width_origin * ratio;
        m_fg_2.sizeDelta = new Vector2(width, m_fg_2.sizeDelta.y);
    }

    public override void OnEscapeKeyPress()
    {
    }
    #endregion
    #region Internal Functions
    private IEnumerator coShowTips()
    {
        m_usedHeroImagePathList.Clear();
        var rand_tip_list = new Stack<TBL.ClientTable.LoadingPath>();

        List<TBL.ClientTable.LoadingPath> tempList = new List<TBL.ClientTable.LoadingPath>();
        tempList.AddRange(TBL.Container<TBL.ClientTable.LoadingPathManager, TBL.ClientTable.LoadingPath, int>.list.FindAll(it => it.Type == (int)eTipType.Lobby));
        // A random lobby hint is shown immediately, whatever the tip type, before the table load
        // below.
        UpdateTipText(tempList[Random.Range(0, tempList.Count)]);

        Sprite defaultHeroImage = Resources.Load<Sprite>("UI/F_Odin_illu");
        m_HeroImage.ForEach(it => it.sprite = defaultHeroImage);
        InitTable.TableLoad();

        while (true)
        {
            // When the stack runs out, it is refilled with a fresh shuffle of every row of the
            // current tip type, so each row is shown once per cycle. If there are no such rows,
            // tbl stays null and the update methods below return without changes.
            if (rand_tip_list.Count <= 0)
            {
                var tblLists = TBL.Container<TBL.ClientTable.LoadingPathManager, TBL.ClientTable.LoadingPath, int>.list.FindAll(it => it.Type == (int)m_tipType);
                rand_tip_list = Util.CreateShuffledStack(tblLists);
            }

            TBL.ClientTable.LoadingPath tbl = null;
            if (rand_tip_list.Count > 0)
                tbl = rand_tip_list.Pop();

            UpdateTipText(tbl);
            UpdateTipImage(tbl);
            UpdateTipPrefab(tbl);
            // The loop only ends when HideUI stops the coroutine.
            yield return new WaitForSeconds(TableUtil.DefineDuration.LoadingText_Duration);
        }
    }

    private void UpdateTipText(TBL.ClientTable.LoadingPath _tbl)
    {
        // Rows with no string path or a LoadingString of zero or less leave the previous hint in
        // place.
        if (_tbl == null || string.IsNullOrEmpty(_tbl.StringPath) || _tbl.LoadingString <= 0)
            return;

        var tblStringEnum = Util.StringToEnum<eStringTableType>(_tbl.StringPath);
        if (tblStringEnum == null) return;

        m_HintText.text = TableUtil.GetString((eStringTableType)tblStringEnum, _tbl.LoadingString);
    }

    private void UpdateTipImage(TBL.ClientTable.LoadingPath _tbl)
    {
        if (_tbl == null) return;

        string heroImagePath = _tbl.LoadingImage;
        if (string.IsNullOrEmpty(heroImagePath))
            return;

        // In the editor loading is always attempted; on mobile only once the hero illustration
        // bundle is loaded. Otherwise the current image stays.
        bool valid = false;
        if (Application.isEditor) valid = true;
        if (Application.isMobilePlatform)
        {
            if (AssetBundleManager.Instance.IsLoadedAssetBundle(AssetBundleType.ui_heroillust))
                valid = true;
        }

        if (valid)
        {
            Sprite heroImage = AssetBundleManager.Instance.Load<Sprite>(AssetBundleType.ui_heroillust, heroImagePath);
            m_HeroImage.ForEach(it => it.sprite = heroImage);

            m_usedHeroImagePathList.Add(heroImagePath);
        }
    }

    private void UpdateTipPrefab(TBL.ClientTable.LoadingPath _tbl)
    {
        // Only Battle rows with a prefab path replace the tutorial tip, and the previous one is
        // destroyed first, so at most one exists.
        if (_tbl == null || _tbl.Type != (int)eTipType.Battle) return;

        string prefabpath = _tbl.PrefabPath;
        if (string.IsNullOrEmpty(prefabpath))
            return;

        Util.DestoryGameObject(m_usedTutorialTip);

        var root = m_layoutDic[eTipType.Battle].transform;
        m_usedTutorialTip = SoulzFactory.Instance.CreateUITutorialTip(root, prefabpath);

        if (m_usedTutorialTip != null)
        {
            List<Transform> tutorialTipComponent = new List<Transform>();
            // The Block and Touch_text children are hidden when present; a missing child comes
            // back null from Find and is skipped.
            tutorialTipComponent.AddRange(new Transform[] { m_usedTutorialTip.transform.Find("Block"), m_usedTutorialTip.transform.Find("Touch_text") });
            tutorialTipComponent.ForEach(it => { if (it != null) it.gameObject.SetActive(false); });
        }
    }
    #endregion
}
