/*
 * Runs a 14-day pack purchase popup. ShowUI loads the shop row for the given id and gathers that
 * pack's daily reward rows sorted by day. It adds up the rows' amounts for a summary row and sets
 * the price text. UpadteUI reads the current day number. A positive day hides the buy buttons and
 * lists only the daily rows. Otherwise, the buy buttons are shown and a summary row is put at the
 * top. The scroller calls GetPrefabType and SetCellView, which read the same day number and row
 * list to pick and fill each cell.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;


public class UIPopUp_14DaysPack : UIPopupBase 
{
    // 출석 성격별 보상 정보 테이블 & 별도 옵션 테이블 정보
    private TBL.DataTable.CashShop                      m_tbl;
    /// <summary>
    /// Daily reward rows of the pack, kept in ascending DayNo order; scroller index maps onto this
    /// list.
    /// </summary>
    private List<TBL.TermGoods.Days14Pack>              m_tblList = new List<TBL.TermGoods.Days14Pack>();
    /// <summary>
    /// The _1 and _2 totals are the summed amounts of the two shown reward slots across all days,
    /// with the types taken from the first day's row.
    /// </summary>
    private int                                         m_totalCount_1;
    private int                                         m_totalType_1;
    private int                                         m_totalCount_2;
    private int                                         m_totalType_2;
    
    // Scroller Components
    private SoulzScrollerController_Multi               m_scroller;
    private List<GameObject>                            m_scrollerPrefabList;
    private List<float>                                 m_scrollerSizeList;
    // UI Components
    private Text                                        m_cost;
    private GameObject                                  m_KorMoreInfo;
    private GameObject                                  m_buyBtnRoot;

    // 보상에서 0번 인덱스부터 시작.. 0번 날짜 부터 기록꺼내서 사용..
    private int                                         m_nowDayNo;

    private bool                                        is_inited = false;

    public override void InitOnce()
    {
        if (is_inited) return;

        var layout = transform.Find("Board/Grid");
        m_scrollerPrefabList = new List<GameObject>(); 
        m_scrollerSizeList = new List<float>();
        // prefab 0
        {
            // The template made with true becomes prefab 0 (summary row); the one made with false
            // becomes prefab 1 (day row). This order must match the values GetPrefabType returns.
            var cell = SoulzFactory.Instance.Create_UICell_14daysList(layout, true);
            m_scrollerPrefabList.Add(cell.gameObject);
            m_scrollerSizeList.Add(cell.GetComponent<LayoutElement>().minHeight);
        }
        // prefab 1
        {
            var cell = SoulzFactory.Instance.Create_UICell_14daysList(layout, false);
            m_scrollerPrefabList.Add(cell.gameObject);
            m_scrollerSizeList.Add(cell.GetComponent<LayoutElement>().minHeight);
        }

        m_scroller = layout.gameObject.AddComponent<SoulzScrollerController_Multi>();
        // Row heights come from each template's LayoutElement.minHeight, listed in the same order
        // as the prefabs.
        m_scroller.Set(0, m_scrollerSizeList, m_scrollerPrefabList, GetPrefabType, SetCellView);


        // 틀만들어주고 바로 끄기 
        foreach (var iter in m_scrollerPrefabList)
        {
            // The templates are hidden once registered; SetCellView activates each cell it fills.
            iter.SetActive(false);
        }

        m_cost                  = transform.FindChild<Text>("Buy_buttons/BuyOneButton/Cost_num");
        transform.FindChild<UISoulzButton>("Buy_buttons/BuyOneButton/btn_Area").onClick.AddListener(OnClick_Buy);

        m_KorMoreInfo           = transform.Find("KorMoreInfo").gameObject;
        transform.FindChild<UISoulzButton>("KorMoreInfo/Link_Button/btn_Area").onClick.AddListener(()=>{
            NewHiveManager.Instance.ShowCustomWebview("300003");        // 한국인 웹뷰 출력
        });

        m_buyBtnRoot            = transform.Find("Buy_buttons").gameObject;
        transform.FindChild<UISoulzButton>("Close_button/btnClose").onClick.AddListener(HideUISelf);
        
        is_inited = true;
    }


    /// <summary>
    /// 탭, 인앱, 팝업 보여주기 
    /// </summary>
    /// <param name="_id"></param>
    public static void ShowUIHelper(int _id)
    {
        // With in-app config on, the popup opens only after store init and shop-info lookup
        // finish. A shop-info result with error code RESPONSE_FAIL still opens it.
        if (Net.Instance.InappConfig())
        {
            NewHiveManager.Instance.InitializeInapp((__initSuccess, __initResult) => {
                if (__initSuccess)
                {
                    NewHiveManager.Instance.GetShopInfoInapp((__shopInfoSuccess, __shopInfoResult) => {
                        if (__shopInfoSuccess || __shopInfoResult.errorCode == hive.ResultAPI.ErrorCode.RESPONSE_FAIL)
                        {
                            UIManager.Instance.ShowUI< UIPopUp_14DaysPack>(new object[] { _id });
                        }
                        else // 상품정보 실패
                        {
                            GameUtil.OnFail_ShopInfoInapp(__shopInfoResult);
                        }
                    });
                }
                else // 초기화 실패
                {
                    GameUtil.OnFail_InitializeInapp(__initResult);
                }
            });
        }
        else
        {
            UIManager.Instance.ShowUI< UIPopUp_14DaysPack>(new object[] { _id });
        }
    }

    void OnClick_Buy()
    {
        // On a successful purchase the popup closes itself; on failure it stays open and the
        // failure goes to the shared handler.
        Net.Instance.BuySoulShop(m_tbl, (bool __success, hive.ResultAPI __resultApi, eInappResultType __resultType) => {
            if (__success)
            {
                HideUISelf();
            }
            else
            {
                GameUtil.OnPurchaseOrRestoreFail(__resultApi, __resultType);
            }
        });
    }

    public override void ShowUI(params object[] _params)
    {
        var itemID      = (int)_params[0];
        m_tbl           = TBL.Container<TBL.DataTable.CashShopManager, TBL.DataTable.CashShop, int>.GetData(itemID);
        // A shop row whose ListingType is not 8 returns here, before init and before base.ShowUI,
        // so the popup is not shown.
        if (m_tbl.ListingType != 8) return;


        InitOnce();
        base.ShowUI(_params);

        // Keeps only the rows whose PackID equals the shop row's GetItem, then sorts them by DayNo
        // so index 0 is the earliest day.
        var list                                    = TBL.Container< TBL.TermGoods.Days14PackManager, TBL.TermGoods.Days14Pack, int>.list.FindAll((TBL.TermGoods.Days14Pack x)=>{
            return x.PackID == m_tbl.GetItem;
        });

        // DateNo Sorting
        list.Sort((TBL.TermGoods.Days14Pack l, TBL.TermGoods.Days14Pack r) => {
            return l.DayNo.CompareTo(r.DayNo);
        });

        m_tblList                                   = list;
        m_totalCount_1                              = 0;
        m_totalCount_2                              = 0;
        // With no rows the counts stay 0, but the two type fields keep their values from an
        // earlier show.
        if(m_tblList.Count > 0)
        {
            m_totalType_1                               = m_tblList[0].ShowItem01ID;
            m_totalType_2                               = m_tblList[0].ShowItem02ID;
            foreach (TBL.TermGoods.Days14Pack iter in list)
            {
                m_totalCount_1                              += iter.ShowAmount01;
                m_totalCount_2                              += iter.ShowAmount02;
            }
        }


        // For PriceType 4000 the store's display price is preferred; without it, "$ " plus the
        // formatted PriceTag is shown.
        if (m_tbl.PriceType == 4000)
        {
            hive.IAPProduct hiveCashShopInfo = null;
            if (Net.Instance.InappConfig())
            {
                hiveCashShopInfo = SoulzData.hiveData.GetIAPProduct(m_tbl);
            }
            if (hiveCashShopInfo != null)
            {
                m_cost.text = hiveCashShopInfo.displayPrice;
            }
            else
            {
                m_cost.text = "$ " + UIUtil.ToPriceString(m_tbl.PriceTag);
            }
        }
        else
        {
            m_cost.text = UIUtil.ToPriceString(m_tbl.PriceTag);
        }
        m_KorMoreInfo.SetActive(PlayerPrefsManager.Option.GetLanguage() == SystemLanguage.Korean);
        
        UpadteUI();

        // m_nowDayNo was just set by UpadteUI. With no summary row, day N sits at index N-1; for
        // example day 3 jumps to index 2.
        if(m_nowDayNo > 0)
        {
            m_scroller.JumpToIndexForce(m_nowDayNo - 1, 0.0f);
        }
    }


    public override void ManagedRefresh()
    {
        base.ManagedRefresh();
        UpadteUI();
    }

    void UpadteUI()
    {
        // Re-read on each refresh. The row count, prefab choice and index shift in the cell
        // callbacks all follow this value.
        m_nowDayNo                                  = SoulzData.GetTerm2Week(m_tbl.GetItem);
        if (m_nowDayNo > 0)
        {
            m_buyBtnRoot.SetActive(false);
            m_scroller.SetCount(m_tblList.Count);
        }
        else
        {
            m_buyBtnRoot.SetActive(true);
            // The extra row is the summary at index 0. For example, 14 daily rows give a count of
            // 15.
            m_scroller.SetCount(m_tblList.Count + 1);
        }
    }

    int GetPrefabType(int _dataIndex)
    {
        // Only index 0, and only while the day is not positive, uses the summary template.
        if (m_nowDayNo <= 0 && _dataIndex == 0)
        {
            return 0;
        }

        return 1;
    }

    void SetCellView(GameObject _Go, int _index)
    {
        // 방어코드
        if(_Go == null)
            return;

        _Go.SetActive(true);        // UICell_14daysList

        var component                                = _Go.GetComponent<UICell_14daysList>();
        if (m_nowDayNo <= 0)
        {
            // Shifts past the summary row: index 0 becomes -1 (summary) and index 5 becomes day
            // row 4.
            _index--;
        }

        if (_index < 0)
        {
            component.SetData(0, m_totalType_1, m_totalCount_1, m_totalType_2, m_totalCount_2);
        }
        else
        {
            var tbl                                     = m_tblList[_index];
            component.SetData(tbl.DayNo, tbl.ShowItem01ID, tbl.ShowAmount01, tbl.ShowItem02ID, tbl.ShowAmount02);
            component.SetDay(m_nowDayNo);
        }
    }
}
