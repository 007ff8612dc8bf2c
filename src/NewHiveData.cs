/*
 * Holds the hive session state for the current player: ids, access token, push and shop objects,
 * profiles, a coupon queue and promotion badges. It converts between CashShop table rows and hive
 * IAP products in both directions, choosing the product-id column by server and store name. Guest
 * status depends only on whether uid is empty. ClearAuthData resets the identity fields before a
 * reconnect. HiveExtention adds an email getter to profiles that turns a missing email into an
 * empty string.
 */
using hive;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// [2020. 11] hive new idp
/// </summary>
public class NewHiveData
{
    public bool isHiveInitialized;
    public bool wasShownNotice;
    public bool wasShownEvent;
    public string vid;
    public string uid;
    public string did;
    public string accessToken;
    public int newMessageCount;
    public hive.RemotePush remotePush;
    public hive.IAPShop iapShop;
    /// <summary>
    /// Replaced as a whole by SetProfileList and searched by vid to find the player's own profile.
    /// </summary>
    List<ProfileHive> profileList = new List<ProfileHive>();
    public Queue<HiveEngagementCoupon> engagmentCouponQueue = new Queue<HiveEngagementCoupon>();
    public List<hive.PromotionBadgeInfo> promotionBadgeInfoList = new List<hive.PromotionBadgeInfo>();

    /// <summary>
    /// Returns null when in-app config is off or the table row, shop or product list is missing.
    /// Otherwise List.Find returns the first product whose gamePid matches, or null.
    /// </summary>
    public IAPProduct GetIAPProduct(TBL.DataTable.CashShop _tbl)
    {
        if (!Net.Instance.InappConfig())
        {
            return null;
        }

        if (_tbl == null)
        {
            return null;
        }

        if (iapShop == null)
        {
            return null;
        }

        if (iapShop.productList == null)
        {
            return null;
        }

        string find_gpid = string.Empty;
        // The master server reads the _M product-id columns, and other servers read the plain
        // ones. Within each, the store name selects the column.
        if (Net.Instance.serverName == Net.ServerName.master)
        {
            if (Net.Instance.GetStoreName() == "google")
            {
                find_gpid = _tbl.GPID_Google_M.ToString();
            }
            else if (Net.Instance.GetStoreName() == "apple")
            {
                find_gpid = _tbl.GPID_Apple_M.ToString();
            }
        }
        else
        {
            if (Net.Instance.GetStoreName() == "google")
            {
                find_gpid = _tbl.GPID_Google.ToString();
            }
            else if (Net.Instance.GetStoreName() == "apple")
            {
                find_gpid = _tbl.GPID_Apple.ToString();
            }
        }

        IAPProduct iap_product = iapShop.productList.Find(it => it.gamePid == find_gpid);

        return iap_product;
    }

    public TBL.DataTable.CashShop FindCashShopItem(IAPProduct _product)
    {
        if (_product == null)
        {
            return null;
        }

        TBL.DataTable.CashShop tbl_shop = null;

        string find_pid = _product.gamePid;
        // Linear scan of the CashShop table. Server and store are re-checked for every row, and
        // the loop stops at the first row whose product id matches.
        foreach (TBL.DataTable.CashShop tbl_temp in TBL.Container<TBL.DataTable.CashShopManager, TBL.DataTable.CashShop, int>.list)
        {
            if (Net.Instance.serverName == Net.ServerName.master)
            {
                if (Net.Instance.GetStoreName() == "google" && tbl_temp.GPID_Google_M.ToString() == find_pid)
                {
                    tbl_shop = tbl_temp;
                }
                else if (Net.Instance.GetStoreName() == "apple" && tbl_temp.GPID_Apple_M.ToString() == find_pid)
                {
                    tbl_shop = tbl_temp;
                }
            }
            else
            {
                if (Net.Instance.GetStoreName() == "google" && tbl_temp.GPID_Google.ToString() == find_pid)
                {
                    tbl_shop = tbl_temp;
                }
                else if (Net.Instance.GetStoreName() == "apple" && tbl_temp.GPID_Apple.ToString() == find_pid)
                {
                    tbl_shop = tbl_temp;
                }
            }

            if (tbl_shop != null)
            {
                break;
            }
        }

        return tbl_shop;
    }

    /// <summary>
    /// A null list is ignored, so the previous profiles stay in place.
    /// </summary>
    public void SetProfileList(List<hive.ProfileHive> _profileList)
    {
        if (_profileList == null)
        {
            return;
        }

        profileList = _profileList;
    }

    public hive.ProfileHive GetMyProfile()
    {
        // Guests have no profile. This checks the shared SoulzData.hiveData instance rather than
        // this object's own uid.
        if (SoulzData.hiveData.IsGuest())
        {
            return null;
        }

        hive.ProfileHive find_profile = profileList.Find(it => it.vid == vid);
        if ( find_profile == null )
        {
            return null;
        }

        return find_profile;
    }

    /// <summary>
    /// Empty string when there is no own profile, so callers never receive null.
    /// </summary>
    public string MyProfile_Identifier
    {
        get 
        {
            string re_identifier = string.Empty;
            hive.ProfileHive my_profile = GetMyProfile();
            if(my_profile != null )
            {
                re_identifier = my_profile.identifier;
            }

            return re_identifier;
        }
    }

    /// <summary>
    /// Clear data before reconnect SoulZ
    /// </summary>
    public void ClearAuthData()
    {
        // did is kept and only the login-bound fields are cleared. Engagement is then marked not
        // ready until it is set again.
        vid = string.Empty;
        uid = string.Empty;
        accessToken = string.Empty;

        NewHiveManager.Instance.SetEngagementReady(false);
    }

    /// <summary>
    /// A null or empty uid counts as a guest.
    /// </summary>
    public bool IsGuest()
    {
        if(string.IsNullOrEmpty(uid) == true)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Builds a multi-line text of the ids, token, push settings, own profile and each promotion
    /// badge. Null parts print as "null".
    /// </summary>
    public string ToDebugString()
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        builder.AppendLine("vid: " + vid);
        builder.AppendLine("uid: " + uid);
        builder.AppendLine("did: " + did);
        builder.AppendLine("accessToken: " + accessToken);


        builder.AppendLine();
        if (remotePush == null)
        {
            builder.AppendLine("remotePush: null");
        }
        else
        {
            builder.AppendLine("remotePush: \n" + remotePush.toString());
        }

        builder.AppendLine();
        ProfileHive myProfile = GetMyProfile();
        if (myProfile == null)
        {
            builder.AppendLine("myProfile: null");
        }
        else
        {
            builder.AppendLine("myProfile: " + myProfile.toString());
        }

        builder.AppendLine();
        if (promotionBadgeInfoList != null)
        {
            builder.AppendLine("promotionBadgeInfoList: \n");
            foreach (hive.PromotionBadgeInfo it in promotionBadgeInfoList)
            {
                builder.AppendLine(it.toString() + "\n");
            }
        }

        return builder.ToString();
    }
}

public static class HiveExtention
{
    /// <summary>
    /// null check
    /// </summary>
    public static string EmailEx(this ProfileHive _thisObj)
    {
        // A null or empty email becomes an empty string.
        if ( string.IsNullOrEmpty(_thisObj.email) == true )
        {
            return string.Empty;
        }

        // An email that Util.EqualIgnoreCase matches against the text "null" is also treated as
        // absent.
        if(Util.EqualIgnoreCase(_thisObj.email, "null") == true)
        {
            return string.Empty;
        }

        return _thisObj.email;
    }


}
