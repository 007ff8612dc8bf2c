using hive;

/// <summary>
/// 하이브 오퍼월 및 리뷰 발급 클래스.
/// </summary>
public partial class NewHiveManager : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// 오퍼월이 제공되는 국가인지 확인하는 함수.
    /// </summary>
    /// <returns></returns>
    public bool IsOfferwallEnable()
    {

        // iOS is always treated as having no offerwall, without asking the SDK.
        if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer)
        {
            return false;
        }

        // 허브로 부터 오퍼월을 받아 올 수 있는지 알아온다.
        hive.OfferwallState __offerwallEnable = hive.Promotion.getOfferwallState();


        // Only REWARD_ENABLED counts as available; every other state returns false.
        if (__offerwallEnable == hive.OfferwallState.REWARD_ENABLED)
            return true;

        return false;
    }

    /// <summary>
    /// 오퍼월을 보여줍니다.
    /// </summary>
    public void ShowOfferwall()
    {
        if (UnityEngine.Application.isEditor == true)
        {
            return;
        }

        UILoadingPanel.ShowUIHelper(eLoadingWaitType.WaitHiveSdkTimeout);

        // 프로모션 객체에서 오퍼월(EnableOfferwall) 호출
        hive.Promotion.showOfferwall(
            (ResultAPI result, PromotionEventType promotionEventType, OfferwallReward offerwallReward) =>
            {
                UILoadingPanel.HideUIHelper();

                hive.Logger.log("PromotionTestView.onPromotionViewCB() Callback\nresult = " + result.toString() + "\n");
            });
    }

    /// <summary>
    /// 리뷰을 요청.
    /// </summary>
    /// 사용시 참고 사항 : 플랫폼마다 리뷰 이벤트 보상 기준이 다르며 각 마켓에서 정한 사항에 의존하며 매우 제한적이므로
    /// 반드시 1대1 의뢰바랍니다.
    public void ShowReview()
    {
        if (UnityEngine.Application.isEditor == true)
        {
            return;
        }

        UILoadingPanel.ShowUIHelper(eLoadingWaitType.WaitHiveSdkTimeout);

        // The panel is hidden on the first callback, whatever its event type. The review result is
        // only logged.
        hive.Promotion.showReview(
            (ResultAPI result, PromotionEventType promotionEventType, OfferwallReward offerwallReward) =>
            {
                UILoadingPanel.HideUIHelper();

                hive.Logger.log("PromotionTestView.onPromotionViewCB() Callback\nresult = " + result.toString() + "\n");
            });
    }
}
