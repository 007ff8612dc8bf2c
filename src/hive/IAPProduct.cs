/*
 * Plain data holders for in-app purchase products, series info, badges and receipts, each of which
 * can be built from explicit values or from a parsed JSONObject. The JSON constructors copy
 * same-named keys into the public fields with GetField by ref. If the input is null or has no
 * entries, they return at once and every field keeps its default. IAPReceipt builds its nested
 * IAPProduct from the "product" sub-object, and IAPProduct builds an IAPSeriesInfo only when a
 * "seriesInfo" sub-object is returned. Each type's toString writes its fields as one line of "name
 * = value" pairs, ending with a newline.
 */
using System.Text;

namespace hive
{
	/// <summary>
	/// Product as reported for a purchase: the game-side and market-side ids, the price, and many
	/// fields marked Obsolete. Both constructors still fill the obsolete fields and toString still
	/// prints them, so callers that read them only get compiler warnings.
	/// </summary>
	public class IAPProduct
	{
		public string gamePid;
		public string marketPid;
		public string currency;
		public double price;
		public string displayPrice;
		[System.Obsolete("Deprecated")]
		public string title;
		[System.Obsolete("Deprecated")]
		public string productDescription;
		[System.Obsolete("Deprecated")]
		public string productImageUrl;
		[System.Obsolete("Deprecated")]
		public string badgeImageUrl;
		[System.Obsolete("Deprecated")]
		public string titleLandscapeImageUrl;
		[System.Obsolete("Deprecated")]
		public string titlePortraitImageUrl;
		[System.Obsolete("Deprecated")]
		public string descLandscapeImageUrl;
		[System.Obsolete("Deprecated")]
		public string descPortraitImageUrl;
		[System.Obsolete("Deprecated")]
		public long salesStartUTC;
		[System.Obsolete("Deprecated")]
		public long salesExpireUTC;
		[System.Obsolete("Deprecated")]
		public string productType;
		[System.Obsolete("Deprecated")]
		public IAPSeriesInfo seriesInfo;
		/// <summary>
		/// Filled from the input's own "originalJson" key. The JSON constructor does not
		/// re-serialize the object it is given.
		/// </summary>
		public string originalJson;

		public IAPProduct() { }

		/// <summary>
		/// Copies each argument into the field with the same name, in parameter order, with no
		/// validation. Null strings and zero or negative numbers are stored as given.
		/// </summary>
		public IAPProduct(string gamePid, string marketPid, string currency, double price, string displayPrice,
		                  string title, string productDescription, string productImageUrl, string badgeImageUrl,
		                  string titleLandscapeImageUrl, string titlePortraitImageUrl, string descLandscapeImageUrl,
		                  string descPortraitImageUrl, long salesStartUTC, long salesExpireUTC, string productType,
		                  IAPSeriesInfo seriesInfo, string originalJson)
		{
			this.gamePid = gamePid;
			this.marketPid = marketPid;
			this.currency = currency;
			this.price = price;
			this.displayPrice = displayPrice;
			this.title = title;
			this.productDescription = productDescription;
			this.productImageUrl = productImageUrl;
			this.badgeImageUrl = badgeImageUrl;
			this.titleLandscapeImageUrl = titleLandscapeImageUrl;
			this.titlePortraitImageUrl = titlePortraitImageUrl;
			this.descLandscapeImageUrl = descLandscapeImageUrl;
			this.descPortraitImageUrl = descPortraitImageUrl;
			this.salesStartUTC = salesStartUTC;
			this.salesExpireUTC = salesExpireUTC;
			this.productType = productType;
			this.seriesInfo = seriesInfo;
			this.originalJson = originalJson;
		}

		public IAPProduct(JSONObject resJsonParam)
		{
			// For a null or empty object, strings and seriesInfo stay null and price,
			// salesStartUTC and salesExpireUTC stay 0.
			if (resJsonParam == null || resJsonParam.Count <= 0)
			{
				return;
			}

			resJsonParam.GetField(ref this.gamePid, "gamePid");
			resJsonParam.GetField (ref this.marketPid, "marketPid");
			resJsonParam.GetField (ref this.currency, "currency");
			resJsonParam.GetField (ref this.price, "price");
			resJsonParam.GetField(ref this.displayPrice, "displayPrice");
			resJsonParam.GetField (ref this.title, "title");
			resJsonParam.GetField (ref this.productDescription, "productDescription");
			resJsonParam.GetField (ref this.productImageUrl, "productImageUrl");
			resJsonParam.GetField (ref this.badgeImageUrl, "badgeImageUrl");
			resJsonParam.GetField (ref this.titleLandscapeImageUrl, "titleLandscapeImageUrl");
			resJsonParam.GetField (ref this.titlePortraitImageUrl, "titlePortraitImageUrl");
			resJsonParam.GetField (ref this.descLandscapeImageUrl, "descLandscapeImageUrl");
			resJsonParam.GetField (ref this.descPortraitImageUrl, "descPortraitImageUrl");
			resJsonParam.GetField (ref this.salesStartUTC, "salesStartUTC");
			resJsonParam.GetField (ref this.salesExpireUTC, "salesExpireUTC");
			resJsonParam.GetField (ref this.productType, "productType");
            // seriesInfo is read as a nested object rather than by ref, because it needs its own
            // constructor. An empty "seriesInfo" object still yields an IAPSeriesInfo whose fields
            // are all defaults, because that constructor returns early.
            JSONObject seriesInfoJson = resJsonParam.GetField("seriesInfo");
			if (seriesInfoJson != null)
			{
				IAPSeriesInfo seriesInfoNew = new IAPSeriesInfo(seriesInfoJson);
				this.seriesInfo = seriesInfoNew;
			}
			resJsonParam.GetField (ref this.originalJson, "originalJson");
		}
			
		/// <summary>
		/// Named toString in lower case, so it does not override Object.ToString. Interpolating or
		/// appending an IAPProduct will not call it.
		/// </summary>
		public string toString()
		{
			StringBuilder builder = new StringBuilder();
			builder.Append("IAPProduct { gamePid = ");
			builder.Append(gamePid);
			builder.Append(", marketPid = ");
			builder.Append(marketPid);
			builder.Append(", currency = ");
			builder.Append(currency);
			builder.Append(", price = ");
			// price is a double, so StringBuilder formats it with the current culture, and the
			// decimal separator can differ between devices.
			builder.Append(price);
			builder.Append(", displayPrice = ");
			builder.Append(displayPrice);
			builder.Append(", title = ");
			builder.Append(title);
			builder.Append(", productDescription = ");
			builder.Append(productDescription);
			builder.Append(", productImageUrl = ");
			builder.Append(productImageUrl);
			builder.Append(", badgeImageUrl = ");
			builder.Append(badgeImageUrl);
			builder.Append(", titleLandscapeImageUrl = ");
			builder.Append(titleLandscapeImageUrl);
			builder.Append(", titlePortraitImageUrl = ");
			builder.Append(titlePortraitImageUrl);
			builder.Append(", descLandscapeImageUrl = ");
			builder.Append(descLandscapeImageUrl);
			builder.Append(", descPortraitImageUrl = ");
			builder.Append(descPortraitImageUrl);
			builder.Append(", salesStartUTC = ");
			builder.Append(salesStartUTC);
			builder.Append(", salesExpireUTC = ");
			builder.Append(salesExpireUTC);
			builder.Append(", productType = ");
			builder.Append(productType);
			builder.Append(", seriesInfo = ");
			// StringBuilder.Append(object) calls the object's ToString, not
			// IAPSeriesInfo.toString, so the nested fields are not written here. A null seriesInfo
			// appends nothing.
			builder.Append(seriesInfo);
			builder.Append(", originalJson = ");
			builder.Append(originalJson);
			// The trailing newline lets several of these strings be concatenated one per line, as
			// IAPReceipt.toString does with its product.
			builder.Append(" }\n");
			return builder.ToString();
		}
	}

	/// <summary>
	/// Position of a product within a series: its sequence number, the series' total count and a
	/// purchase status code, all stored as plain ints.
	/// </summary>
	[System.Obsolete("Deprecated")]
	public class IAPSeriesInfo
	{
		public int seriesSeq;
		public int seriesTotalCount;
		public int seriesPurchaseStatus;
		public string originalJson;

		public IAPSeriesInfo() { }

		public IAPSeriesInfo(int seriesSeq, int seriesTotalCount, int seriesPurchaseStatus, string originalJson)
		{
			this.seriesSeq = seriesSeq;
			this.seriesTotalCount = seriesTotalCount;
			this.seriesPurchaseStatus = seriesPurchaseStatus;
			this.originalJson = originalJson;
		}

		/// <summary>
		/// Same early-return rule as IAPProduct: a null or empty object leaves the three ints at 0
		/// and originalJson null.
		/// </summary>
		public IAPSeriesInfo(JSONObject resJsonParam)
		{
			if (resJsonParam == null || resJsonParam.Count <= 0)
			{
				return;
			}

			resJsonParam.GetField (ref this.seriesSeq, "seriesSeq");
			resJsonParam.GetField (ref this.seriesTotalCount, "seriesTotalCount");
			resJsonParam.GetField (ref this.seriesPurchaseStatus, "seriesPurchaseStatus");
			resJsonParam.GetField (ref this.originalJson, "originalJson");
		}

		public string toString()
		{
			StringBuilder builder = new StringBuilder();
			builder.Append("IAPSeriesInfo { seriesSeq = ");
			builder.Append(seriesSeq);
			builder.Append(", seriesTotalCount = ");
			builder.Append(seriesTotalCount);
			builder.Append(", seriesPurchaseStatus = ");
			builder.Append(seriesPurchaseStatus);
			builder.Append(", originalJson = ");
			builder.Append(originalJson);
			builder.Append(" }\n");
			return builder.ToString();
		}
	}

	/// <summary>
	/// Shop badge record, addressed by location code, shop id and shop type. badgeExist says
	/// whether badgeImageUrl is meaningful.
	/// </summary>
	[System.Obsolete("Deprecated")]
	public class IAPBadge
	{		
		public string locationCode;
		public int shopId;
		public string shopType;
		public bool badgeExist;
		public string badgeImageUrl;
		public string originalJson;

		public IAPBadge() {}
		public IAPBadge(string locationCode, int shopId, string shopType, bool badgeExist, string badgeImageUrl, string originalJson)
		{
			this.locationCode = locationCode;
			this.shopId = shopId;
			this.shopType = shopType;
			this.badgeExist = badgeExist;
			this.badgeImageUrl = badgeImageUrl;
			this.originalJson = originalJson;
		}

		/// <summary>
		/// An empty or null object gives shopId 0, badgeExist false and null strings.
		/// </summary>
		public IAPBadge( JSONObject resJsonParam )
		{
			if( resJsonParam == null || resJsonParam.Count <= 0 )
			{
				return;
			}

			resJsonParam.GetField (ref this.locationCode, "locationCode");
			resJsonParam.GetField (ref this.shopId, "shopId");
			resJsonParam.GetField (ref this.shopType, "shopType");
			resJsonParam.GetField (ref this.badgeExist, "badgeExist");
			resJsonParam.GetField (ref this.badgeImageUrl, "badgeImageUrl");
			resJsonParam.GetField (ref this.originalJson, "originalJson");
		}

		public string toString()
		{
			StringBuilder builder = new StringBuilder();
			builder.Append ("IAPBadge { locationCode = ");
			builder.Append (locationCode);
			builder.Append (", shopId = ");
			builder.Append (shopId);
			builder.Append (", shopType = ");
			builder.Append (shopType);
			builder.Append (", badgeExist = ");
			builder.Append (badgeExist);
			builder.Append (", badgeImageUrl = ");
			builder.Append (badgeImageUrl);
			builder.Append (", originalJson = ");
			builder.Append (originalJson);
			builder.Append (" }\n");
			return builder.ToString ();
		}
	}

	/// <summary>
	/// Result of a purchase: the product bought, the transaction id, free-form additional info and
	/// the raw JSON.
	/// </summary>
	public class IAPReceipt
	{
		public IAPProduct product;
		public string iapTransactionId;
		public string additionalInfo;
		public string originalJson;

		public IAPReceipt() {}

		public IAPReceipt(
			IAPProduct		product,
			string			iapTransactionId,
			string			additionalInfo,
			string			originalJson
		)
		{
			this.product = product;
			this.iapTransactionId = iapTransactionId;
			this.additionalInfo = additionalInfo;
			this.originalJson = originalJson;
		}

		/// <summary>
		/// The JSON constructor reads only product, iapTransactionId and additionalInfo.
		/// originalJson is never set from the input and stays null here.
		/// </summary>
		public IAPReceipt( JSONObject resJsonParam )
		{
			if( resJsonParam == null || resJsonParam.Count <= 0 )
			{
				return;
			}

            // product is always assigned, even when the "product" key is missing. If productJson
            // is null or empty, the IAPProduct has only default fields, so a parsed receipt never
            // has a null product.
            JSONObject productJson = resJsonParam.GetField("product");
			product = new IAPProduct(productJson);
			resJsonParam.GetField (ref this.iapTransactionId, "iapTransactionId");
			resJsonParam.GetField (ref this.additionalInfo, "additionalInfo");
		}

		/// <summary>
		/// Writes product, iapTransactionId and additionalInfo but leaves out originalJson.
		/// </summary>
		public string toString()
		{
			StringBuilder builder = new StringBuilder();
			builder.Append ("IAPReceipt { product = ");
			// Calls product.toString directly, so product must be non-null. A receipt made with
			// the empty constructor, or given a null product, throws NullReferenceException here.
			// The product text ends with a newline, so the rest of the receipt starts on a new
			// line.
			builder.Append (product.toString());
			builder.Append (", iapTransactionId = ");
			builder.Append (iapTransactionId);
			builder.Append (", additionalInfo = ");
			builder.Append (additionalInfo);
			builder.Append (" }\n");
			return builder.ToString ();
		}
	}
}
