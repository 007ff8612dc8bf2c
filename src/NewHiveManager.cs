using UnityEngine;

public partial class NewHiveManager : MonoBehaviour
{
}   // public partial class NewHiveManager : MonoBehaviour

// 하이브 프로모션 콜백매서드들.
public partial class NewHiveManager : MonoBehaviour
{
    /// <summary>
    /// These four reserved callbacks are static, so they are shared by every NewHiveManager
    /// instance.
    /// </summary>
    private static hive.Auth.onAuthShowTerms m_OnTermsResult_Reserved;
    private static hive.Promotion.onPromotionView m_OnNewsResult_Reserved;
    private static hive.Promotion.onPromotionView m_OnPromotionBoardResult_Reserved;
    private static hive.Promotion.onPromotionView m_OnNoticeResult_Reserved;
}   // public partial class NewHiveManager : MonoBehaviour
