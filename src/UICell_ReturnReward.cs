/*
 * Shows one tier of a return-reward track: the reward item, progress toward the tier's
 * refund_criteria, and a claim button. SetData compares two values against the tier threshold to
 * decide whether the tier is completed, claimable or still in progress: the caller's total_use,
 * and the user's already-claimed return_reward_value checked against
 * SoulzData.returnReward.refund_list. InitOnce binds the claim button once. OnClick_Cell sends
 * this tier's threshold to the server as the claim key.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public class UICell_ReturnReward : MonoBehaviour {
    Net.ReturnItemData _data;

    /// <summary>
    /// Guards InitOnce so the click listener is added only once, even though SetData calls InitOnce
    /// on every refresh.
    /// </summary>
    private bool is_inited;

    public void InitOnce() {
        if( is_inited == true ) {
            return;
        }

        var btn = transform.FindChild<UISoulzButton>( "BasicSlot/Get_Button/btnGet" );
        btn.onClick.AddListener( OnClick_Cell );
        is_inited = true;
    }

    public void SetData(Net.ReturnItemData data, int total_use) {
        InitOnce();

        _data = data;
        gameObject.SetActive( true );

        // isSelect means this tier is already claimed because the claimed value has reached its
        // threshold; it shows Completed and hides the Get_Button below.
        bool isSelect = SoulzData.mainData.t_user.return_reward_value >= data.refund_criteria;
        bool isLast = false;

        if (total_use >= data.refund_criteria)
        {
            transform.Find("BasicSlot/Get_Button").gameObject.SetActive(true);
            // total_use is clamped to the threshold so the bar stops at 1 and the text reads, for
            // example, 200/200 instead of 350/200.
            total_use = data.refund_criteria;

            isLast = false;
            // Finds the first tier above the claimed value, and only that tier gets an active
            // button. Example: claimed 100, tiers 50/100/200/300, total_use 350 gives tier 200 an
            // active button, tier 300 a visible but inactive one, and tiers 50/100 none. If no
            // tier lies above the claimed value, isLast stays false.
            for (int i = 0; i < SoulzData.returnReward.refund_list.Count; i++)
            {
                var nextData = SoulzData.returnReward.refund_list[i];
                if (nextData.refund_criteria > SoulzData.mainData.t_user.return_reward_value)
                {
                    isLast = nextData.refund_criteria == data.refund_criteria;
                    break;
                }                
            }
            transform.FindChild<UISoulzButton>("BasicSlot/Get_Button/btnGet").SetLayoutActive(isLast);
            transform.Find("BasicSlot/Get_Button").gameObject.SetActive(!isSelect);
        }
        else
        {
            transform.Find("BasicSlot/Get_Button").gameObject.SetActive(false);
        }

        // 보상 아이템 정보 받아오기.
        TBL.DataTable.SkillAndItem reward_data = TBL.Container<TBL.DataTable.SkillAndItemManager, TBL.DataTable.SkillAndItem, Int32>.GetData( data.reward_id );

        transform.Find( "BasicSlot/Completed" ).gameObject.SetActive( isSelect == true );
        // The float cast keeps the fraction, so 150 toward a threshold of 200 gives 0.75.
        transform.FindChild<Slider>( "BasicSlot/AmountBar" ).value = total_use / (float)data.refund_criteria;

        
        if (DefineValue.IsSkillTid(data.reward_id)) {
            transform.FindChild<Image>("BasicSlot/Reward/Icon").sprite = AssetBundleManager.Instance.Load<Sprite>(AssetBundleType.ui_skillicon, reward_data.Icon);
        } else {
            transform.FindChild<Image>("BasicSlot/Reward/Icon").sprite = AssetBundleManager.Instance.GetSprite(AtlasType.Item_Icon, reward_data.Icon);
        }
        transform.FindChild<Text>( "BasicSlot/Reward/Reward_text" ).text = TableLocalize.Text_Name( reward_data );
        transform.FindChild<Text>( "BasicSlot/Reward/Reward_amount" ).text = data.refund_count.ToString();

        transform.FindChild<Text>( "Text/PrizeTitle_text" ).text = Util.Format(TableUtil.GetString(1100005020), data.refund_criteria);
        transform.FindChild<Text>( "Text/AmountCount" ).text = total_use + "/" + data.refund_criteria;
    }

    void OnClick_Cell() 
    {
        if (_data == null)
            return;

        // The callback ignores the result, so this cell is not refreshed from here after a claim.
        Net.Instance.GetReturnReward(_data.refund_criteria, (bool success) =>
        {
            return;
        });
    }


}
