/*
 * Draws a rank number and chooses a cup or shield icon for it, writing the same string to both the
 * main and the background number text.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRankMark : MonoBehaviour
{
    Text m_Rank_num;            // 순위
    Text m_Rank_num_sub;        // Rank 아이콘 백그라운드의 순위.
    Image m_Cup_IconImage;
    Image m_Shield_IconImage;

    bool is_inited;

    public void InitOnce()
    {
        if (is_inited) return;

        m_Rank_num = this.transform.FindChild<Text>("Rank_num_size/Rank_num");
        m_Rank_num_sub = this.transform.FindChild<Text>("Rank_num_size");

        m_Cup_IconImage = this.transform.FindChild<Image>("Cup_IconImage");
        m_Shield_IconImage = this.transform.FindChild<Image>("Shield_IconImage");

        is_inited = true;
    }

    public void SetData(int _rank)
    {
        InitOnce();

        string number = "-";

        // Ranks outside 1 to 999, including 0 and negative values, show "-"; e.g. 1000 shows "-".
        if (1 <= _rank && _rank <= 999)
        {
            number = _rank.ToString();
        }

        m_Rank_num.text = number;
        m_Rank_num_sub.text = number;

        // Ranks 1 to 10 get the cup; every other value, including those shown as "-", gets the
        // shield.
        if (1 <= _rank && _rank <= 10)
        {
            // 컵
            m_Cup_IconImage.gameObject.SetActive(true);
            m_Shield_IconImage.gameObject.SetActive(false);
        }
        else
        {
            // 방패
            m_Cup_IconImage.gameObject.SetActive(false);
            m_Shield_IconImage.gameObject.SetActive(true);
        }
    }

}
