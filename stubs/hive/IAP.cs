// Stands in for the platform SDK (hive): in-app purchase (billing). Nothing is ever paid: the shop has no
// products, a purchase answers CANCELED and a restore answers NOT_OWNED. Only a test's own call may set
// otherwise, through the two TestXxx members below.
using System.Collections.Generic;

namespace hive
{
	/// <summary>The markets billing can go through; the stand-in offers none.</summary>
	public enum IAPType
	{
	}

	public class IAP
	{
		public delegate void onIAPMarketInfo(ResultAPI result, List<IAPType> iapTypeList);
		public delegate void onIAPShopInfo(ResultAPI result, IAPShop iapShop, int balance);
		public delegate void onIAPPurchase(ResultAPI result, IAPProduct iapProduct, string iapTransactionId);
		public delegate void onIAPRestore(ResultAPI result, List<IAPProduct> iapProductList, List<string> iapTransactionIdList);

		/// <summary>FOR TESTS ONLY: the answer of the next purchases (null: CANCELED, the default).</summary>
		public static ResultAPI TestPurchaseResult;

		/// <summary>FOR TESTS ONLY: the products the shop lists (null: none, the default).</summary>
		public static List<IAPProduct> TestProducts;

		static int s_testTransactionCount;

		public static void initialize(onIAPMarketInfo listener)
		{
			Callback.Post(() => listener(Callback.Success(), new List<IAPType>()));
		}

		public static void getShopInfo(string locationCode, onIAPShopInfo listener)
		{
			List<IAPProduct> products = TestProducts == null ? new List<IAPProduct>() : new List<IAPProduct>(TestProducts);
			IAPShop shop = new IAPShop(locationCode, 0, null, false, null, null, products);
			Callback.Post(() => listener(Callback.Success(), shop, 0));
		}

		public static void purchase(string gamePid, onIAPPurchase listener)
		{
			ResultAPI result = TestPurchaseResult;
			if (result == null || !result.isSuccess())
			{
				ResultAPI failure = result != null ? result : new ResultAPI(ResultAPI.ErrorCode.CANCELED, "CANCELED");
				Callback.Post(() => listener(failure, null, null));
				return;
			}

			IAPProduct product = null;
			if (TestProducts != null)
				product = TestProducts.Find(it => it.gamePid == gamePid);
			if (product == null)
			{
				product = new IAPProduct();
				product.gamePid = gamePid;
			}
			s_testTransactionCount++;
			string transactionId = "test-" + s_testTransactionCount;
			Callback.Post(() => listener(result, product, transactionId));
		}

		public static void restore(onIAPRestore listener)
		{
			ResultAPI result = new ResultAPI(ResultAPI.ErrorCode.NOT_OWNED, "NOT_OWNED");
			Callback.Post(() => listener(result, new List<IAPProduct>(), new List<string>()));
		}
	}
}
