/*
 * Holds one IAP shop response, with its location code, shop id, type, badge fields, raw JSON and
 * product list. It can be built from explicit values or parsed from a JSONObject, where each
 * element of "productList" becomes an IAPProduct. toString renders the scalar fields as text.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace hive
{
    /**
     * IAP 에 등록한 상품 응답 데이터를 나타냅니다.
     */
    public class IAPShop
    {
        public string locationCode;
        public int shopId;
        public string shopType;
        public bool badgeExist;
        public string badgeImageUrl;
        public string originalJson;
        public List<IAPProduct> productList;

        public IAPShop() { }

        public IAPShop(string locationCode, int shopId, string shopType, bool badgeExist, string badgeImageUrl, string originalJson, List<IAPProduct> productList)
        {
            this.locationCode = locationCode;
            this.shopId = shopId;
            this.shopType = shopType;
            this.badgeExist = badgeExist;
            this.badgeImageUrl = badgeImageUrl;
            this.originalJson = originalJson;
            this.productList = productList;
        }

        public IAPShop(JSONObject resJsonParam)
        {
            // A null or empty object returns at once, leaving every field at its default, so
            // productList stays null here.
            if (resJsonParam == null || resJsonParam.Count < 1) { return; }

            resJsonParam.GetField(ref this.locationCode, "locationCode");
            resJsonParam.GetField(ref this.shopId, "shopId");
            resJsonParam.GetField(ref this.shopType, "shopType");
            resJsonParam.GetField(ref this.badgeExist, "badgeExist");
            resJsonParam.GetField(ref this.badgeImageUrl, "badgeImageUrl");
            resJsonParam.GetField(ref this.originalJson, "originalJson");

            // Any object that gets past the early return ends with a non-null productList. It is
            // empty when "productList" is absent or not an array, and otherwise holds one
            // IAPProduct per element, in array order.
            List<IAPProduct> list = new List<IAPProduct>();
            JSONObject arrayJson = resJsonParam.GetField("productList");
            if (arrayJson != null && arrayJson.IsArray)
            {
                List<JSONObject> jsonList = arrayJson.list;
                foreach (JSONObject json in jsonList)
                {
                    IAPProduct instance = new IAPProduct(json);
                    list.Add(instance);
                }
            }
            this.productList = list;
        }

        /// <summary>
        /// The lowercase name does not override object.ToString. productList is left out of the
        /// output.
        /// </summary>
        public string toString()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("IAPShop {\n");
            builder.Append("locationCode = ");
            builder.Append(locationCode);
            builder.Append(", shopId = ");
            builder.Append(shopId);
            builder.Append(", shopType = ");
            builder.Append(shopType);
            builder.Append(", badgeExist = ");
            builder.Append(badgeExist);
            builder.Append(", badgeImageUrl = ");
            builder.Append(badgeImageUrl);
            builder.Append(", originalJson = ");
            builder.Append(originalJson);
            builder.Append(" }\n");
            return builder.ToString();
        }
    }
}
