/*
 * Builds five card UI elements once, one under each child CardRoot_0 to CardRoot_4, through the
 * factory for the given category, and keeps them in m_Cards.
 */
using System.Collections.Generic;
using UnityEngine;
// 统一由这一个脚本管理所有不同种类的卡牌
public class UICell_CardDeckmanager : MonoBehaviour
{
    public const int BUNDLE_COUNT = 5;
    public CardCategory m_cardCat;
    private bool isInited = false;
    public List<UICardBase_N> m_Cards = new List<UICardBase_N>();
    /// <summary>
    /// 首次初始化，先取数据（游戏种类，卡或物的类型）
    /// </summary>
    public void InitOnce(CardCategory _cardCat)
    {
        // Repeat calls return early, so m_cardCat and m_Cards keep what the first call set.
        if (isInited)
            return;
        m_cardCat = _cardCat;
        // 这里先都保持相同数量5个，保证界面不需要调度
        for (int i = 0; i < BUNDLE_COUNT; i++)
        {
            // The child is found by name, so i = 2 looks up CardRoot_2.
            Transform parent_trans = this.transform.Find($"CardRoot_{i}");
            // 下面调用 统一的方法，传入不同的参数，实现不同的效果
            UICardBase_N card = SoulzFactory.Instance.CreateUICardPrefab_Nx2(parent_trans, m_cardCat);
            m_Cards.Add(card);
        }
        isInited = true;
    }
}
