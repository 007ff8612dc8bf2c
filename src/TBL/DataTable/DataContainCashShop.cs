/*
 * Defines the CashShop row and the CashShopManager container keyed by the same integer. The row is
 * an integer-keyed record of mostly integer fields, plus a float PriceTag and several string
 * fields.
 */
using System;

namespace TBL.DataTable
{
    [Serializable]
    public class CashShop : ITBL<int>
    {
        public int ID;
        public int GPID_Apple;
        public int GPID_Google;
        public int GPID_Apple_M;
        public int GPID_Google_M;
        public int ShopCategory;
        public int SortinfOrder;
        public int SoldOutDestrory;
        public string ShopImage;
        public string ShopImageIllu;
        public int ListingType;
        public string Prefab4list;
        public string Prefab4Info;
        public int RecvType;
        public int ExposeType;
        public int NoteString;
        public int LimitedDay;
        public int PriceType;
        public int Get_Type;
        public int GetItem;
        public int GetAmount;
        public int Amount;
        public int BaseAmount;
        public int BonusAmount;
        public float PriceTag;
        public int DiscountPer;
        public string applePID;
        public string googlePID;

        /// <summary>
        /// Returns ID so the container can key this row by it; the key type matches the
        /// System.Int32 argument given to CashShopManager.
        /// </summary>
        public int TBL_ID
        {
            get { return ID; }
        }

        /// <summary>
        /// The copy shares its string fields with the source, which is harmless because strings are
        /// immutable.
        /// </summary>
        public CashShop ShallowCopy()
        {
            return ((CashShop)MemberwiseClone());
        }
    };

    public class CashShopManager : Container<CashShopManager, CashShop, System.Int32>
    {
    }
}
