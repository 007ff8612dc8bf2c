/*
 * Serves as the shared base for UI screens. It owns an optional timer bar and title bar, both made
 * through the factory singleton, and offers empty virtual lifecycle hooks for subclasses to
 * override. Self-hiding and Escape handling go through the UI manager. ShowUI activates the
 * object, brings it in front of its siblings and, for a few listed popup types, swaps the
 * background through ChangeBlurBg. Awake records each UIAttach child's part name in partLoadList
 * and OnLoadedPart removes names as parts arrive, so the list holds the parts still awaited.
 * GetUIRootType classifies a type by which of three abstract bases it derives from.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System;


/*
*		description : FRAME구조에서 사용되는 모든 UI의 상위 BASE 
*/




public class UIBase : MonoBehaviour
{
    //=====================================================
    //                    변수(VARIABLES)
    //-----------------------------------------------------

    protected UITimerBar_comp m_TimerBarPanel = null;
    /// <summary>
    /// Only the instance made by the instance CreateTitleTop is tracked here. GetTitleTop,
    /// TitleTopRefresh, CurrencyIconAni and GetCurrencyIconPosition read it and do nothing useful
    /// while it is null.
    /// </summary>
    protected UITitleTop_Panel m_TitleTopPanel = null;

    /// <summary>
    /// Popups listed here get their background swapped by ChangeBlurBg in ShowUI. The match is on
    /// the exact runtime type from GetType, so subclasses of these types are not included.
    /// </summary>
    HashSet<System.Type> m_changeBlurList = new HashSet<System.Type>
        (new List<System.Type>()
        {
            typeof(UIPopUp_ServerError)
            ,typeof(UIPopUp_NetworkUnstable)
            ,typeof(UIPopUp_QuitApp)
        });

    /// <summary>
    /// Which UI root a screen belongs to, as decided by GetUIRootType from its base class.
    /// </summary>
    public enum UIRootType
    {
        None,
        Main,
        Popup,
        SystemPopup
    }

    //=====================================================
    //                  함수(FUNCTIONS)
    //-----------------------------------------------------
    /******************************
	 * Description : TimeBarPanel Create Func
	 ******************************/
    protected UITimerBar_comp CreateTimerBar()
    {
        // The previous bar is destroyed first, so repeated calls keep one bar on this screen
        // instead of stacking copies.
        Util.DestoryGameObject(m_TimerBarPanel);
        m_TimerBarPanel = null;

        m_TimerBarPanel = SoulzFactory .Instance.CreateUITimerBar_comp(transform);

        return m_TimerBarPanel;
    }

    /******************************
	 * Description : TitleTopPanel Create Func
	 ******************************/
    public static UITitleTop_Panel CreateTitleTop(Transform _parent)
    {
        // Unlike the instance overload, this does not store the result in m_TitleTopPanel, so this
        // screen's refresh and icon helpers never see it and the caller keeps it.
        UITitleTop_Panel title_top = SoulzFactory.Instance.CreateUITitleTop_Panel(_parent);

        return title_top;
    }

    protected UITitleTop_Panel CreateTitleTop()
    {
        // Same replace pattern as CreateTimerBar: the old panel is destroyed before a new one is
        // parented under this transform.
        Util.DestoryGameObject(m_TitleTopPanel);
        m_TitleTopPanel = null;

        m_TitleTopPanel = SoulzFactory.Instance.CreateUITitleTop_Panel(transform);
        

        return m_TitleTopPanel;
    }

    /******************************
	 * Description : UI Reset Func
	 ******************************/
    public virtual void ResetUI()
    {
    }

    /******************************
	 * Description : UI Init Func
	 * 해당 UI에 처음 들어갈때 호출
    ******************************/
    public virtual void InitOnce()
    {
    }

    /******************************
	 * Description : UI Clear Func
	 * 해당 UI 지우기 전에 호출
    ******************************/
    public virtual void ExplicitDestroy()
    {
    }

    /******************************
	 * Description : UI Refresh Func
	 * 해당 UI에 들어 왔을 때 호출
    ******************************/
    public virtual void ManagedRefresh()
    {
        // Overrides that skip the base call lose this title bar update.
        TitleTopRefresh();
    }

    /******************************
	 * Description : UITitleTop을 가져온다.
    ******************************/
    public UITitleTop_Panel GetTitleTop()
    {
        return m_TitleTopPanel;
    }

    /******************************
	 * Description : TitleTopPanel Refresh Func
	 ******************************/
    public virtual void TitleTopRefresh()
    {
        if (m_TitleTopPanel != null)
        {
            this.m_TitleTopPanel.UpdateUI();
        }
    }

    public virtual void CurrencyIconAni(PriceType _type)
    {
        // The animation only plays while the panel is visible in the hierarchy. Types other than
        // Gold and Stone play nothing.
        if (m_TitleTopPanel != null && m_TitleTopPanel.gameObject.activeInHierarchy)
        {
            if (_type == PriceType.Gold)
            {
                m_TitleTopPanel.m_soulGold_icon.Play();
            }else  if (_type == PriceType.Stone)
            {
                m_TitleTopPanel.m_soulStone_icon.Play();
            }
        }
    }

    /// <summary>
    /// Writes the world position of the matching title bar icon into _position and returns true.
    /// With no title bar, or with a type other than Gold, Stone or Exp, it returns false and leaves
    /// _position unchanged.
    /// </summary>
    public virtual bool GetCurrencyIconPosition(PriceType _type,ref Vector3 _position)
    {
        if (m_TitleTopPanel)
        {
            if (_type == PriceType.Gold)
            {
                _position = m_TitleTopPanel.m_soulGold_icon.transform.position;
                return true;
            }
            else  if (_type == PriceType.Stone)
            {
                _position = m_TitleTopPanel.m_soulStone_icon.transform.position;
                return true;
            }
            else if (_type == PriceType.Exp)
            {
                _position = m_TitleTopPanel.GetExpPotion();
                return true;
            }
        }

        return false;
    }


    public virtual bool IsBlockTutorial()
    {
        return false;
    }

    //강제적으로 부모를 닫히게 하기
    public virtual bool IsParantClose()
    {
        return false;
    }

    /// <summary>
    /// UI에 들어갈 때마다 호출해줌, OnEnabled와 차이-> 비활성화된 UI가 다시 활성화될때 불려짐!
    /// </summary>
    /// <param name="_params"></param>
    public virtual void ShowUI(params object[] _params)
    {
        gameObject.SetActive(true);
        // The last sibling is drawn above its siblings in the canvas, so a reopened screen comes
        // to the front.
        transform.SetAsLastSibling();

        if (m_changeBlurList.Contains(this.GetType()))
        {
            ChangeBlurBg(transform);
        }
    }



    public virtual void HideUI()
    {
        gameObject.SetActive(false);
    }


    /// <summary>
    /// 자기자신(UI)을 숨겨줍니다. HideUI_N()가 호출됩니다.
    /// </summary>
    public virtual void HideUISelf()
    {
        // Hiding is requested from the UI manager rather than done here directly; OnEscapeKeyPress
        // uses the same call.
        UIManager.Instance.HideUI_N(this);
    }

    public bool IsActiveUI()
    {
        // activeSelf reports this object's own flag, so it is true even while a parent is
        // inactive.
        return gameObject.activeSelf;
    }

    //==========================================================================================
    //  Attaches
    //------------------------------------------------------------------------------------------
    //데이터에서 UI를 할당받은 다음에 리스트를 갱신시켜줌.
    public virtual void OnLoadedPart(string str)
    {
        // Awake filled partLoadList with every attachment's part name, so removing here leaves
        // only the parts not yet loaded. List.Remove ignores a name that is not present.
        partLoadList.Remove(str);
    }

    public GameObject LoadPart(string str)
    {
        // Attachments are named "<screen>_<part>", with the "(Clone)" suffix Unity adds to
        // instantiated objects stripped. For example, a screen named "UIShop(Clone)" loading "Top"
        // looks for "UIShop_Top".
        string findStr = name.Replace("(Clone)", string.Empty) + "_" + str;
        // Passing true includes inactive children, so parts under hidden objects are found too.
        List<UIAttach> attaches = new List<UIAttach>(GetComponentsInChildren<UIAttach>(true));
        var find = attaches.Find((it) => it.name == findStr);
        var go = find.Load();
        return go;
    }

    public void LoadPartAsync(string _str, System.Action<GameObject> _complete)
    {
        // Uses the same name lookup as LoadPart, but the loaded object is delivered through
        // _complete instead of being returned.
        string findStr = name.Replace("(Clone)", string.Empty) + "_" + _str;
        List<UIAttach> attaches = new List<UIAttach>(GetComponentsInChildren<UIAttach>(true));
        var find = attaches.Find((it) => it.name == findStr);
        find.LoadAsync(_complete);
    }

    protected virtual void Awake()
    {
        var attaches = GetComponentsInChildren<UIAttach>(true);
        string header = name.Replace("(Clone)", string.Empty);
        for (int i = 0; i < attaches.Length; ++i)
        {
            // Reverses the naming used in LoadPart, so "UIShop_Top" becomes "Top". Replace removes
            // every occurrence of the header plus underscore, not only a leading one.
            partLoadList.Add(attaches[i].name.Replace(header + "_", string.Empty));
        }
    }

    /// <summary>
    /// Names of parts still waiting for OnLoadedPart; Awake fills it.
    /// </summary>
    protected List<string> partLoadList = new List<string>();

    // ESC UI
    /// <summary>
    /// Check ESC key event
    /// </summary>
    /// <returns>ESC event enable(true : can play, false : can't play)</returns>
    public virtual bool CanEscapeKeyPress()
    {
        return true;
    }

    /// <summary>
    /// Progress ESC key event
    /// </summary>
    public virtual void OnEscapeKeyPress()
    {
		// By default Escape closes this screen through the UI manager. Screens that must ignore
		// Escape override CanEscapeKeyPress.
		UIManager.Instance.HideUI_N(this);
    }

    public static void RemoveChildren(Transform root)
    {
        // Destroy is deferred to the end of the frame, so childCount does not shrink while the
        // loop runs and every child is reached.
        for (int i = 0; i < root.childCount; i++)
        {
            Destroy(root.GetChild(i).gameObject);
        }
    }

    public static UIRootType GetUIRootType(System.Type ty)
    {
        // SystemPopup is tested first, then Popup, then Main. A type that derives from none of the
        // three bases gives None.
        if (typeof(UISystemPopupBase).IsAssignableFrom(ty))
            return UIRootType.SystemPopup;
        if (typeof(UIPopupBase).IsAssignableFrom(ty))
            return UIRootType.Popup;
        if (typeof(UIPanelBase).IsAssignableFrom(ty))
            return UIRootType.Main;
        return UIRootType.None;
    }



    public virtual void PopUp_SoulCashPanel(eMarketMenu _marketMenu = eMarketMenu.Cash_Default)
    {
        // A locked shop menu leaves this screen as it is.
        if (LobbyController.IsLockedSoulShop(_marketMenu))
        {
            return;
        }

        this.gameObject.SetActive(false);

        // This screen is deactivated before the shop opens, and the callback passed to the shop
        // reactivates it.
        UIPopUp_CashShop.ShowUIHelper(_marketMenu, false, true, () => { this.gameObject.SetActive(true); });

        return;
    }

    public void PopUp_HelpPanel(int _help_id = 0)
    {
        this.gameObject.SetActive(false);

        // Same hide-and-restore pattern as PopUp_SoulCashPanel, with the help id passed on.
        UIHelpPanel.ShowUIHelper(_help_id, false, true, () => { this.gameObject.SetActive(true); });
    }

    public virtual void ShowUI_PostProcess()
    {
        
    }

    public virtual bool DoDestoryWhenChangeScene()
    {
        return false;
    }

    // Helper function(s).

    //UI 최상위 Parent로는 BlurBG를 놔주세요, 하단 등록됨.
    public static void ChangeBlurBg(Transform _find_root)
    {
        if (_find_root == null)
            return;

        var BG_Intro = _find_root.FindChild<Transform>("BG_Intro");
        var BlurBG = _find_root.FindChild<Transform>("BlurBG");

        // Both backgrounds must exist under _find_root; if either is missing, nothing changes.
        if (BG_Intro == null || BlurBG == null)
            return;

        // The login scene shows the intro background and hides the blur; every other scene does
        // the reverse.
        if (SoulzMain.IsActiveScene(SceneName.login))
        {
            BG_Intro.gameObject.SetActive(true);
            BlurBG.gameObject.SetActive(false);
        }
        else
        {
            BG_Intro.gameObject.SetActive(false);
            BlurBG.gameObject.SetActive(true);
        }
    }
}
