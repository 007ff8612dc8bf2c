/*
 * Fills cash-shop item detail panels in Unity from a CashShop table row, optional shop-limit data,
 * badge data and an optional in-app product. Each panel locates its child widgets by path in
 * InitOnce, which runs only once, and wires its buttons there. SetData stores the inputs and
 * redraws through UpdateUI. Three subclasses extend this base: one lists box contents, one shows
 * day-1 and day-2 rewards of a days pack with a grid built on first open, and one merges duplicate
 * box contents and runs a countdown. Button clicks go out through public delegates, and a separate
 * cell opens the offerwall.
 */
using System.Collections.Generic;
using TBL;
using UnityEngine.UI;
using UnityEngine.Events;
using TBL.DataTable;
using TBL.StringTable;
using static Net;
using System;
using ItemSubTypeEnum = eSectionType;
using Action = System.Action;

/// <summary>
/// Base detail panel. InitOnce must find the children before UpdateUI can write to them, and
/// SetData calls InitOnce first so that order always holds.
/// </summary>
public class UICashItemInfo : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Table row that drives every value UpdateUI writes; UpdateUI dereferences it, so it must be
    /// set before UpdateUI runs.
    /// </summary>
    protected TBL.DataTable.CashShop m_tbl = null;
    /// <summary>
    /// When non-null and the price type is KRW, its displayPrice replaces the table price text.
    /// </summary>
    private hive.IAPProduct m_inappProduct = null;

    /// <summary>
    /// Optional limit data: a negative count marks the item sold out, and the Special subclass
    /// reads end_time from it for its countdown.
    /// </summary>
    protected SoulShopItemBase m_soulShopData = null;
    protected BadgeData m_badgeData = null;

    /// <summary>
    /// Both delegates are invoked by the button handlers only when non-null, so leaving them unset
    /// makes the buttons do nothing.
    /// </summary>
    public Action m_OnClick_Close = null;
    public Action<UICashItemInfo, TBL.DataTable.CashShop> m_OnClick_Item = null;

    protected UnityEngine.UI.Text m_name = null;
    protected UnityEngine.UI.Text m_desc = null;
    protected UnityEngine.UI.Image m_illust = null;

    protected UnityEngine.UI.Text m_baseCount = null;
    protected UnityEngine.UI.Text m_bonusCount = null;
    protected UnityEngine.UI.Text m_totalCount = null;

    protected UnityEngine.UI.Image m_getItemIcon = null;

    protected UnityEngine.GameObject m_baseRoot = null;
    protected UnityEngine.GameObject m_bonusRoot = null;

    protected UnityEngine.Transform m_goldBG = null;
    protected UnityEngine.Transform m_stoneBG = null;
    protected UnityEngine.Transform m_grailBG = null;

    protected UnityEngine.GameObject m_Buy_buttons = null;
    protected UnityEngine.GameObject m_SoldOut = null;
    protected UnityEngine.UI.Text m_cost = null;

    /// <summary>
    /// Created from an asset bundle in InitOnce and refreshed with the badge and shop data on every
    /// UpdateUI.
    /// </summary>
    protected UIPartBadgeGrid_Info m_badgeGrid = null;

    /// <summary>
    /// Set only at the end of the base InitOnce, so subclass overrides that test it before calling
    /// base still run their own setup once and return early on later calls.
    /// </summary>
    protected bool m_init = false;

    public virtual void InitOnce()
    {
        if (m_init)
            return;

        // Instantiates the badge grid prefab under the placeholder child of the same name; passing
        // false to SetParent keeps the prefab's local layout instead of its world position.
        UnityEngine.GameObject obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, "UIPartBadgeGrid_Info");
        obj.transform.SetParent(this.transform.Find("UIPartBadgeGrid_Info"), false);
        m_badgeGrid = obj.AddComponent<UIPartBadgeGrid_Info>();

        // Name, illustration, cost and the two buttons are looked up without a null check, so each
        // prefab using this class must have those paths.
        m_name = this.transform.FindChild<UnityEngine.UI.Text>("NameClass/ItemName_text");
        // Optional children are probed with Find first and stay null when absent; UpdateUI skips
        // any null widget.
        if (this.transform.Find("NameClass/Des_text") != null)
        {
            m_desc = this.transform.FindChild<UnityEngine.UI.Text>("NameClass/Des_text");
        }
        m_illust = this.transform.FindChild<UnityEngine.UI.Image>("Item_ImageRoot/Image");

        if (this.transform.Find("DetailCount/General") != null)
        {
            m_baseCount = this.transform.FindChild<UnityEngine.UI.Text>("DetailCount/General/BonusCount_num");
            m_baseRoot = this.transform.Find("DetailCount/General").gameObject;
        }
        if (this.transform.Find("DetailCount/Bonus") != null)
        {
            m_bonusRoot = this.transform.Find("DetailCount/Bonus").gameObject;
            m_bonusCount = this.transform.FindChild<UnityEngine.UI.Text>("DetailCount/Bonus/BonusCount_num");
        }
        if (this.transform.Find("DetailCount/TotalGet/TotalCount_num") != null)
        {
            m_totalCount = this.transform.FindChild<UnityEngine.UI.Text>("DetailCount/TotalGet/TotalCount_num");
        }
        if (this.transform.Find("DetailCount/TotalGet/Item_icon") != null)
        {
            m_getItemIcon = this.transform.FindChild<UnityEngine.UI.Image>("DetailCount/TotalGet/Item_icon");
        }

        m_goldBG = this.transform.Find("Buy_buttons/BuyOneButton/GoldBG");
        m_stoneBG = this.transform.Find("Buy_buttons/BuyOneButton/StoneBG");
        m_grailBG = this.transform.Find("Buy_buttons/BuyOneButton/MedalBG");
        m_cost = this.transform.FindChild<UnityEngine.UI.Text>("Buy_buttons/BuyOneButton/Cost_num");

        {
            var button = this.transform.FindChild<UISoulzButton>("Buy_buttons/BuyOneButton/btn_Area");
            // Clears earlier onClick listeners before hooking OnClickItem, so a press reaches only
            // the delegate path.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(OnClickItem);
        }

        m_Buy_buttons = this.transform.Find("Buy_buttons").gameObject;
        if (this.transform.Find("SoldOut") != null)
        {
            m_SoldOut = this.transform.Find("SoldOut").gameObject;
        }

        {
            var button = this.transform.FindChild<UISoulzButton>("Close_button/btnClose");
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(OnClickClose);
        }

        m_init = true;
    }

    /// <summary>
    /// Replaces all four inputs, nulls included, then redraws; null limit data or product changes
    /// what UpdateUI shows rather than keeping the old values.
    /// </summary>
    public virtual void SetData(TBL.DataTable.CashShop _tbl, SoulShopItemBase _soulShopData, BadgeData _badgeData, hive.IAPProduct _inappProduct)
    {
        InitOnce();

        m_tbl = _tbl;
        m_inappProduct = _inappProduct;

        m_soulShopData = _soulShopData;
        m_badgeData = _badgeData;

        UpdateUI();
    }

    /// <summary>
    /// Redraws the panel from the stored fields. Text and illustration come from the string and
    /// asset tables keyed by m_tbl. Amounts depend on which optional widgets exist. Price and
    /// sold-out state come from PriceType and the limit data.
    /// </summary>
    public void UpdateUI()
    {
        m_badgeGrid.SetData(m_badgeData, m_soulShopData);

        // The string-table row shares the CashShop ID and supplies both the title and the optional
        // description.
        TBL.StringTable.CashShop str_data = Container<TBL.StringTable.CashShopManager, TBL.StringTable.CashShop, int>.map[m_tbl.ID];

        m_name.text = str_data.CashItem_Title; 
        m_illust.sprite = AssetBundleManager.Instance.Load<UnityEngine.Sprite>(AssetBundleType.ui_Itemillust, m_tbl.ShopImageIllu);

        TBL.StringTable.SkillAndItem item_data = Container<TBL.StringTable.SkillAndItemManager, TBL.StringTable.SkillAndItem, int>.map[m_tbl.GetItem];

        // Base and bonus rows are handled only when the bonus root exists, and m_baseRoot is then
        // expected too; a zero BonusAmount hides both rows instead of showing a bonus of 0.
        if (m_bonusRoot != null)
        {
            if (m_tbl.BonusAmount == 0)
            {
                m_baseRoot.SetActive(false);
                m_bonusRoot.SetActive(false);   
            }
            else
            {
                m_baseRoot.SetActive(true);
                m_baseCount.text = m_tbl.BaseAmount.ToPriceString();
                m_bonusRoot.SetActive(true);
                m_bonusCount.text = m_tbl.BonusAmount.ToPriceString();
            }
        }

        // When the icon widget exists, the shown icon and total depend on ListingType; without it,
        // only the plain Amount is written.
        if (m_getItemIcon != null)
        {
            int item_id = 0;

            // A single gacha pull resolves GetItem to a use item, then to its gacha row; the total
            // shows min~max, or one number when both are equal, e.g. min 3 and max 3 gives "3".
            if (m_tbl.ListingType == (int)CashShopType.GACHA_ONE)
            {
                UseItem use_data = Container<UseItemManager, UseItem, int>.GetData(m_tbl.GetItem);
                var gacha_data = Container<UseItem_GachaManager, UseItem_Gacha, int>.GetData(use_data.GachaID);

                // The icon shows the gacha's first box entry rather than the gacha item itself.
                item_id = gacha_data.InBox01;

                if (m_totalCount != null)
                {
                    int total_min = 0;
                    int total_max = 0;

                    gacha_data.GetAmountMinMax(out total_min, out total_max);
                    if (total_min != total_max)
                    {
                        m_totalCount.text = total_min.ToPriceString() + "~" + total_max.ToPriceString();
                    }
                    else
                    {
                        m_totalCount.text = total_min.ToPriceString();
                    }
                }
            }
            else if (m_tbl.ListingType == (int)CashShopType.GACHA_TEN)
            {
                UseItem use_data = Container<UseItemManager, UseItem, int>.GetData(m_tbl.GetItem);
                UseItem_Gacha gacha_data = Container<UseItem_GachaManager, UseItem_Gacha, int>.GetData(use_data.GachaID);

                item_id = gacha_data.InBox01;

                if (m_totalCount != null)
                {
                    int total_min = 0;
                    int total_max = 0;

                    gacha_data.GetAmountMinMax(out total_min, out total_max);
                    total_min *= 10;
                    total_max *= 10;

                    total_min += gacha_data.SpecialAmount;
                    total_max += gacha_data.SpecialAmount;

                    if (total_min != total_max)
                    {
                        m_totalCount.text = total_min.ToPriceString() + "~" + total_max.ToPriceString();
                    }
                    else
                    {
                        m_totalCount.text = total_min.ToPriceString();
                    }                    
                }
            }
            else
            {
                // Any other listing type shows the icon of the granted item directly.
                item_id = m_tbl.GetItem;
            }

            var getItem = Container<TBL.DataTable.SkillAndItemManager, TBL.DataTable.SkillAndItem, int>.map[item_id];
            m_getItemIcon.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.Item_Icon, getItem.Icon);
        }
        else
        {
            if (m_totalCount != null)
            {
                m_totalCount.text = m_tbl.Amount.ToPriceString();    
            }
        }

        if (m_desc != null)
        {
            m_desc.text = str_data.CashItem_Desc;
        }

        // At most one currency background is visible, the one whose PaymentType matches PriceType;
        // a KRW price leaves all three hidden.
        if (m_goldBG != null)
        {
            m_goldBG.gameObject.SetActive( (int)PaymentType.GOLD == m_tbl.PriceType);
        }
        if (m_stoneBG != null)
        {
            m_stoneBG.gameObject.SetActive((int)PaymentType.STONE == m_tbl.PriceType);
        }
        if (m_grailBG != null)
        {
            m_grailBG.gameObject.SetActive((int)PaymentType.GRAIL == m_tbl.PriceType);
        }

        // Real-money prices prefer the store's display string; without a product the table
        // PriceTag is shown after a "$ " prefix.
        if ((int)PaymentType.KRW == m_tbl.PriceType)
        {
            if (m_inappProduct != null)
            {
                m_cost.text = m_inappProduct.displayPrice;
            }
            else
            {
                m_cost.text = "$ " + m_tbl.PriceTag.ToPriceString();
            }
        }
        else
        {
            // In-game currency prices show PriceTag as an int through GetPriceTag.
            m_cost.text = GetPriceTag().ToPriceString();
        }

        // Sold-out state is applied only when the SoldOut child exists; null limit data counts as
        // available, and only a negative count swaps the buy buttons for the sold-out mark.
        if (m_SoldOut != null)
        {
            if (m_soulShopData != null && m_soulShopData.count < 0)
            {
                m_SoldOut.SetActive(true);
                m_Buy_buttons.SetActive(false);
            }
            else
            {
                m_SoldOut.SetActive(false);
                m_Buy_buttons.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Truncates PriceTag to int; used for the non-KRW cost text.
    /// </summary>
    public int GetPriceTag()
    {
        return (int)(m_tbl.PriceTag);
    }

    public void OnClickItem()
    {
        if (m_OnClick_Item != null)
        {
            m_OnClick_Item(this, m_tbl);
        }
    }

    public void OnClickClose()
    {
        if (m_OnClick_Close != null)
        {
            m_OnClick_Close();
        }
    }
}

/// <summary>
/// Package panel: after the base drawing, it fills five fixed slots with the use item's box entries
/// and can open a chest view of the contents.
/// </summary>
public class UICashItemInfo_Package : UICashItemInfo
{
    /// <summary>
    /// Slot widgets for one box entry; the element is a struct, so reading it from the list gives a
    /// copy, which still refers to the same Unity objects.
    /// </summary>
    struct PACK_ITEM
    {
        public UnityEngine.GameObject root;
        public UnityEngine.UI.Image Icon;
        public UnityEngine.UI.Text Count;
    }

    UIItemInfoChestInBox m_chestInbox = null;
    List<PACK_ITEM> m_itemList = new List<PACK_ITEM>();

    public override void InitOnce()
    {
        if (m_init)
            return;

        // Runs the base setup first, which also sets m_init, so the slots below are found only on
        // the first call.
        base.InitOnce();

        // string.Format with "0{0}" yields child names 01 through 05; each must exist, because
        // .gameObject is read from the Find result directly.
        for (int i = 1; i <= 5; ++i)
        {
            PACK_ITEM item;
            item.root = this.transform.Find(string.Format("DetailCount/0{0}", i)).gameObject;
            item.Icon = this.transform.FindChild<UnityEngine.UI.Image>(string.Format("DetailCount/0{0}/Icon", i));
            item.Count = this.transform.FindChild<UnityEngine.UI.Text>(string.Format("DetailCount/0{0}/TotalCount_num", i));
            m_itemList.Add(item);
        }

        // The chest view is optional, and the detail button is hooked only when it exists.
        if (this.transform.Find("InChest") != null)
        {
            m_chestInbox = this.transform.Find("InChest").gameObject.AddComponent<UIItemInfoChestInBox>();
            m_chestInbox.InitOnce();

            m_chestInbox.gameObject.SetActive(false);

            var button = this.transform.FindChild<UISoulzButton>("Detail_button/btn_Area");
            button.onClick.AddListener(OnClick_InChestView);
        }
    }

    public override void SetData(TBL.DataTable.CashShop _tbl, SoulShopItemBase _limitData, BadgeData _badgeData, hive.IAPProduct _inappProduct)
    {
        base.SetData(_tbl, _limitData, _badgeData, _inappProduct);

        // GetData may yield null, and then the slots keep whatever visibility they had.
        UseItem data = Container<UseItemManager, UseItem, int>.GetData(m_tbl.GetItem);
        if (data != null)
        {
            // Slot i shows box entry i+1; an entry with no id or a zero count hides its slot.
            for (int i = 0; i < m_itemList.Count; ++i)
            {
                int outTid = 0;
                int outCount = 0;
                int outWeight = 0;

                data.GetInBox(i + 1, out outTid, out outCount, out outWeight);
                if (outTid > 0 && outCount > 0)
                {
                    var item = m_itemList[i];
                    item.root.SetActive(true);

                    var itemData = Container<TBL.DataTable.SkillAndItemManager, TBL.DataTable.SkillAndItem, int>.map[outTid];
                    
                    // Hero entries take their icon from the hero card atlas; everything else uses
                    // the item icon atlas.
                    if (itemData.SectionType == (int)ItemSubTypeEnum.HERO)
                    {
                        var heroItem = m_itemList[i];
                        heroItem.Icon.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.CardHeroQuick, itemData.Icon);
                    }
                    else
                    {
                        var heroItem = m_itemList[i];
                        heroItem.Icon.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.Item_Icon, itemData.Icon);
                    }

                    // Gold and stone amounts use price formatting, and other items show a
                    // multiplier such as "X3".
                    if (outTid == (int)SoulzConstValue.GOLD || outTid == (int)SoulzConstValue.STONE)
                    {
                        var heroItem = m_itemList[i];
                        heroItem.Count.text = outCount.ToPriceString();
                    }
                    else
                    {
                        var heroItem = m_itemList[i];
                        heroItem.Count.text = "X" + outCount.ToString();
                    }
                }
                else
                {
                    m_itemList[i].root.SetActive(false);
                }
            }
        }

        // Hides the chest on every SetData so a newly set item does not open over old contents.
        if (m_chestInbox != null)
        {
            m_chestInbox.gameObject.SetActive(false);
        }
    }

    void OnClick_InChestView()
    {
        if (m_chestInbox != null)
        {
            m_chestInbox.ShowUI(this.m_tbl.GetItem);
        }
    }
}

/// <summary>
/// Period panel: shows the first two reward items of day 1 and day 2 of a days pack, and on first
/// open builds a grid with one cell per day.
/// </summary>
public class UICashItemInfo_Period : UICashItemInfo
{
    private UnityEngine.UI.Image m_iconDay1_1 = null;
    private UnityEngine.UI.Text m_countDay1_1 = null;
    private UnityEngine.UI.Image m_iconDay1_2 = null;
    private UnityEngine.UI.Text m_countDay1_2 = null;
    private UnityEngine.UI.Image m_iconDay2_1 = null;
    private UnityEngine.UI.Text m_countDay2_1 = null;
    private UnityEngine.UI.Image m_iconDay2_2 = null;
    private UnityEngine.UI.Text m_countDay2_2 = null;

    /// <summary>
    /// Held as a plain GameObject and shown or hidden directly, unlike the component used by the
    /// other subclasses.
    /// </summary>
    private UnityEngine.GameObject m_chestInbox = null;
    /// <summary>
    /// Cells built on the first open of the chest; while the list is non-empty the grid is not
    /// rebuilt.
    /// </summary>
    private List<UnityEngine.GameObject> m_CellList = new List<UnityEngine.GameObject>();

    public override void InitOnce()
    {
        if (m_init)
            return;

        base.InitOnce();

        // All of these paths, the chest and both buttons are looked up without checks, so the
        // prefab must contain them.
        m_iconDay1_1 = this.transform.FindChild<UnityEngine.UI.Image>("DetailCount/01/Icon");
        m_countDay1_1 = this.transform.FindChild<UnityEngine.UI.Text>("DetailCount/01/TotalCount_num");
        m_iconDay1_2 = this.transform.FindChild<UnityEngine.UI.Image>("DetailCount/02/Icon");
        m_countDay1_2 = this.transform.FindChild<UnityEngine.UI.Text>("DetailCount/02/TotalCount_num");

        m_iconDay2_1 = this.transform.FindChild<UnityEngine.UI.Image>("DailyCount/01/Icon");
        m_countDay2_1 = this.transform.FindChild<UnityEngine.UI.Text>("DailyCount/01/TotalCount_num");
        m_iconDay2_2 = this.transform.FindChild<UnityEngine.UI.Image>("DailyCount/02/Icon");
        m_countDay2_2 = this.transform.FindChild<UnityEngine.UI.Text>("DailyCount/02/TotalCount_num");

        m_chestInbox = this.transform.Find("InChest").gameObject;

        this.transform.FindChild<UISoulzButton>("Detail_button/btn_Area").onClick.AddListener(OnClick_InChestView);
        // The chest's own close button just hides it; the built cells stay in the grid.
        this.transform.FindChild<UISoulzButton>("InChest/bg/Close_button/btnClose").onClick.AddListener(
            () =>
            {
                m_chestInbox.SetActive(false);
            });
    }

    public override void SetData(TBL.DataTable.CashShop _tbl, SoulShopItemBase _limitData, BadgeData _badgeData, hive.IAPProduct _inappProduct)
    {
        base.SetData(_tbl, _limitData, _badgeData, _inappProduct);

        // Picks the rows whose PackID equals GetItem with DayNo 1 and 2; day 1 fills the
        // DetailCount slots and day 2 fills the DailyCount slots.
        TBL.TermGoods.Days14Pack data1_1 = TBL.Container<TBL.TermGoods.Days14PackManager, TBL.TermGoods.Days14Pack, int>.list.Find(x => x.PackID == m_tbl.GetItem && x.DayNo == 1);
        TBL.TermGoods.Days14Pack data2_1 = TBL.Container<TBL.TermGoods.Days14PackManager, TBL.TermGoods.Days14Pack, int>.list.Find(x => x.PackID == m_tbl.GetItem && x.DayNo == 2);

        TBL.DataTable.SkillAndItem show1_1 = TBL.Container<TBL.DataTable.SkillAndItemManager, TBL.DataTable.SkillAndItem, int>.GetData(data1_1.ShowItem01ID);
        m_iconDay1_1.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.Item_Icon, show1_1.Icon);
        // Same display rule as the grid cells: gold and stone use price formatting, other items
        // show a multiplier such as "X2".
        if (data1_1.ShowItem01ID == (int)SoulzConstValue.GOLD || data1_1.ShowItem01ID == (int)SoulzConstValue.STONE)
        {
            m_countDay1_1.text = data1_1.ShowAmount01.ToPriceString();
        }
        else
        {
            m_countDay1_1.text = "X" + data1_1.ShowAmount01.ToString();
        }

        TBL.DataTable.SkillAndItem show1_2 = TBL.Container<TBL.DataTable.SkillAndItemManager, TBL.DataTable.SkillAndItem, int>.GetData(data1_1.ShowItem02ID);
        m_iconDay1_2.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.Item_Icon, show1_2.Icon);
        if (data1_1.ShowItem02ID == (int)SoulzConstValue.GOLD || data1_1.ShowItem02ID == (int)SoulzConstValue.STONE)
        {
            m_countDay1_2.text = data1_1.ShowAmount02.ToPriceString();
        }
        else
        {
            m_countDay1_2.text = "X" + data1_1.ShowAmount02.ToString();
        }

        TBL.DataTable.SkillAndItem show2_1 = TBL.Container<TBL.DataTable.SkillAndItemManager, TBL.DataTable.SkillAndItem, int>.GetData(data2_1.ShowItem01ID);
        m_iconDay2_1.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.Item_Icon, show2_1.Icon);
        if (data2_1.ShowItem01ID == (int)SoulzConstValue.GOLD || data2_1.ShowItem01ID == (int)SoulzConstValue.STONE)
        {
            m_countDay2_1.text = data2_1.ShowAmount01.ToPriceString();
        }
        else
        {
            m_countDay2_1.text = "X" + data2_1.ShowAmount01.ToString();
        }

        TBL.DataTable.SkillAndItem show2_2 = TBL.Container<TBL.DataTable.SkillAndItemManager, TBL.DataTable.SkillAndItem, int>.GetData(data2_1.ShowItem02ID);
        m_iconDay2_2.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.Item_Icon, show2_2.Icon);
        if (data2_1.ShowItem02ID == (int)SoulzConstValue.GOLD || data2_1.ShowItem02ID == (int)SoulzConstValue.STONE)
        {
            m_countDay2_2.text = data2_1.ShowAmount02.ToPriceString();
        }
        else
        {
            m_countDay2_2.text = "X" + data2_1.ShowAmount02.ToString();
        }

        // Hides the chest on every SetData.
        if (m_chestInbox != null)
        {
            m_chestInbox.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the chest; the grid cells are created only when none exist yet, so later opens reuse
    /// the cells made for the pack set at that first open.
    /// </summary>
    void OnClick_InChestView()
    {
        if (m_chestInbox != null)
        {
            m_chestInbox.SetActive(true);

            if (m_CellList.Count <= 0)
            {
                // Collects every day row of this pack and sorts them by DayNo so the grid runs in
                // day order whatever the table order.
                List<TBL.TermGoods.Days14Pack> datalist = TBL.Container<TBL.TermGoods.Days14PackManager, TBL.TermGoods.Days14Pack, int>.list.FindAll(x => x.PackID == m_tbl.GetItem);
                datalist.Sort((l, r) => l.DayNo.CompareTo(r.DayNo));

                for (int i = 0; i < datalist.Count; ++i)
                {
                    UnityEngine.GameObject goods = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, "UICell_TermGoods");
                    goods.SetActive(true);
                    // Parents each new cell under InChest/Grid, keeping its local layout.
                    goods.transform.SetParent(this.transform.Find("InChest/Grid"), false);

                    m_CellList.Add(goods);

                    var data = datalist[i];

                    UnityEngine.UI.Text title_text = goods.transform.FindChild<UnityEngine.UI.Text>("Title_text");
                    // The localized title string is formatted with the day number.
                    title_text.text = string.Format(TableUtil.GetString(1100005011), data.DayNo);

                    UnityEngine.UI.Image icon1 = goods.transform.FindChild<UnityEngine.UI.Image>("Goods/Reward_icon01");
                    UnityEngine.UI.Text icon1Count = goods.transform.FindChild<UnityEngine.UI.Text>("Goods/Reward_icon01/Reward_num01");
                    UnityEngine.UI.Image icon2 = goods.transform.FindChild<UnityEngine.UI.Image>("Goods/Reward_icon02");
                    UnityEngine.UI.Text icon2Count = goods.transform.FindChild<UnityEngine.UI.Text>("Goods/Reward_icon02/Reward_num02");

                    TBL.DataTable.SkillAndItem showItem1 = TBL.Container<TBL.DataTable.SkillAndItemManager, TBL.DataTable.SkillAndItem, int>.GetData(data.ShowItem01ID);
                    icon1.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.Item_Icon, showItem1.Icon);
                    if (data.ShowItem01ID == (int)SoulzConstValue.GOLD || data.ShowItem01ID == (int)SoulzConstValue.STONE)
                    {
                        icon1Count.text = data.ShowAmount01.ToPriceString();
                    }
                    else
                    {
                        icon1Count.text = "X" + data.ShowAmount01.ToString();
                    }

                    TBL.DataTable.SkillAndItem showItem2 = TBL.Container<TBL.DataTable.SkillAndItemManager, TBL.DataTable.SkillAndItem, int>.GetData(data.ShowItem02ID);
                    icon2.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.Item_Icon, showItem2.Icon);
                    if (data.ShowItem02ID == (int)SoulzConstValue.GOLD || data.ShowItem02ID == (int)SoulzConstValue.STONE)
                    {
                        icon2Count.text = data.ShowAmount02.ToPriceString();
                    }
                    else
                    {
                        icon2Count.text = "X" + data.ShowAmount02.ToString();
                    }
                }
            }
        }
    }
}

/// <summary>
/// Special panel: merges the use item's box entries by item id into up to five slots and, when the
/// limit data has an end time, shows a countdown in the SoldOut area.
/// </summary>
public class UICashItemInfo_Special : UICashItemInfo
{
    RemainTimeListener m_TimeListener = null;
    UnityEngine.UI.Text m_Season_text = null;

    struct PACK_ITEM
    {
        public UnityEngine.GameObject root;
        public UnityEngine.UI.Image Icon;
        public UnityEngine.UI.Text Count;
    }

    /// <summary>
    /// A class rather than a struct, so count can be increased in place through the list indexer
    /// during merging.
    /// </summary>
    class PACK_ITEM_DATA
    {
        public int tid = 0;
        public int count = 0;
        public PACK_ITEM_DATA(int _tid, int _count)
        {
            tid = _tid;
            count = _count;
        }
    }

    UIItemInfoChestInBox m_chestInbox = null;
    List<PACK_ITEM> m_itemList = new List<PACK_ITEM>();

    public override void InitOnce()
    {
        if (m_init)
            return;

        base.InitOnce();

        // Adds a timer component once; SetData later starts it with this panel's callbacks.
        m_TimeListener = this.gameObject.AddComponent<RemainTimeListener>();
        m_Season_text = this.transform.FindChild<UnityEngine.UI.Text>("SoldOut/Time_Text");

        // Same five-slot lookup as the Package panel; every child 01 through 05 must exist.
        for (int i = 1; i <= 5; ++i)
        {
            PACK_ITEM item;
            item.root = this.transform.Find(string.Format("DetailCount/0{0}", i)).gameObject;
            item.Icon = this.transform.FindChild<UnityEngine.UI.Image>(string.Format("DetailCount/0{0}/Icon", i));
            item.Count = this.transform.FindChild<UnityEngine.UI.Text>(string.Format("DetailCount/0{0}/TotalCount_num", i));
            m_itemList.Add(item);
        }

        if (this.transform.Find("InChest") != null)
        {
            m_chestInbox = this.transform.Find("InChest").gameObject.AddComponent<UIItemInfoChestInBox>();
            m_chestInbox.InitOnce();

            m_chestInbox.gameObject.SetActive(false);

            var button = this.transform.FindChild<UISoulzButton>("Detail_button/btn_Area");
            button.onClick.AddListener(OnClick_InChestView);
        }
    }

    public override void SetData(TBL.DataTable.CashShop _tbl, SoulShopItemBase _limitData, BadgeData _badgeData, hive.IAPProduct _inappProduct)
    {
        base.SetData(_tbl, _limitData, _badgeData, _inappProduct);
        // Hides the chest on every SetData.
        if (m_chestInbox != null)
        {
            m_chestInbox.gameObject.SetActive(false);
        }

        // Merges box entries by item id: entries (gold,100), (gold,50), (A,1) become two rows,
        // gold 150 and A 1, kept in first-seen order.
        List<PACK_ITEM_DATA> m_dataList = new List<PACK_ITEM_DATA>();

        UseItem data = Container<UseItemManager, UseItem, int>.GetData(m_tbl.GetItem);
        if (data != null)
        {
            // Box indexes are 1-based and run through ITEM_INBOX inclusive; entries with id 0 are
            // skipped, but a zero count is still merged.
            for (int i = 1; i <= SoulzConstValue.ITEM_INBOX; ++i)
            {
                int outTid = 0;
                int outCount = 0;
                int outWeight = 0;

                data.GetInBox(i, out outTid, out outCount, out outWeight);
                if (outTid == 0) continue;

                int max_idx = m_dataList.FindIndex(x => x.tid == outTid);
                if (max_idx >= 0)
                {
                    m_dataList[max_idx].count += outCount;
                }
                else
                {
                    m_dataList.Add(new PACK_ITEM_DATA(outTid, outCount));
                }
            }
        }

        // The first m_itemList.Count merged entries fill the slots in order; merged entries beyond
        // the slot count are not shown, and unused slots are hidden.
        for (int i = 0; i < m_itemList.Count; ++i)
        {
            if (i < m_dataList.Count)
            {
                var pdata = m_dataList[i];

                var item = m_itemList[i];
                item.root.SetActive(true);

                // Unlike the Package panel, every icon here comes from the item icon atlas, with
                // no hero case.
                var itemData = Container<TBL.DataTable.SkillAndItemManager, TBL.DataTable.SkillAndItem, int>.map[pdata.tid];

                var item_obj = m_itemList[i];
                item_obj.Icon.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.Item_Icon, itemData.Icon);

                if (pdata.tid == (int)SoulzConstValue.GOLD || pdata.tid == (int)SoulzConstValue.STONE)
                {
                    var heroItem = m_itemList[i];
                    heroItem.Count.text = pdata.count.ToPriceString();
                }
                else
                {
                    var heroItem = m_itemList[i];
                    heroItem.Count.text = "X" + pdata.count.ToString();
                }                
            }
            else
            {
                m_itemList[i].root.SetActive(false);
            }
        }

        // A positive end_time starts the countdown; otherwise the time text is cleared, which also
        // covers null limit data.
        if (m_soulShopData != null && m_soulShopData.end_time  > 0)
        {
            m_TimeListener.Init(OnTime_Changed, OnTime_Complate, m_soulShopData.end_time);
        }
        else
        {
            m_Season_text.text = string.Empty;
        }
    }

    /// <summary>
    /// Timer callback: formats the remaining seconds as a time string and inserts it into the
    /// localized label.
    /// </summary>
    void OnTime_Changed(double remain_total_seconds)
    {
        m_Season_text.text = string.Format(TableUtil.GetString(1000013130), Util.ConvertSecondTimeToString(remain_total_seconds));
    }
    void OnTime_Complate()
    {
    }

    /// <summary>
    /// Opens the chest component with the use item id so it can list that item's contents.
    /// </summary>
    void OnClick_InChestView()
    {
        if (m_chestInbox != null)
        {
            m_chestInbox.ShowUI(this.m_tbl.GetItem);
        }
    }
}

/// <summary>
/// Offerwall cell: its single button opens the offerwall through the Hive manager.
/// </summary>
public class UICell_CashOfferWall : UnityEngine.MonoBehaviour
{
    bool m_inited = false;

    /// <summary>
    /// Guarded by m_inited so repeated calls do not add the listener again.
    /// </summary>
    public void InitOnce()
    {
        if (m_inited)
            return;

        this.transform.FindChild<UISoulzButton>("btn_Area").onClick.AddListener(() =>
            {
                NewHiveManager.Instance.ShowOfferwall();
            });

        m_inited = true;
    }
}
