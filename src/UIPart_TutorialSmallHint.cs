/*
 * Shows a tutorial hint made of a hero illustration and a tooltip text. SetData initialises the
 * part and activates it on each call.
 */
using UnityEngine;
using UnityEngine.UI;

// 튜토리얼 부분에 표시되는 추가 이미지, 텍스트 파트 
public class UIPart_TutorialSmallHint : MonoBehaviour {

    private Image       m_heroImage;
    private Text        m_tooptip;

    private bool    m_inited = false;

    public void InitOnce()
    {
        if (m_inited) return;

        m_heroImage = transform.FindChild<Image>("HeroImage");
        m_tooptip   = transform.FindChild<Text>("TextBox/Detail_text");
        
        m_inited = true;
    }

    public void SetData(string _illust_path, string _tooltip)
    {
        // Because SetData calls InitOnce itself, callers need no separate init step.
        InitOnce();
        gameObject.SetActive(true);
        // 히어로 이미지
        var spr = AssetBundleManager.Instance.Load<Sprite>(AssetBundleType.ui_heroillust, _illust_path);
        // A failed load hides the image object; the null sprite is still assigned on the next
        // line.
        if (spr == null)
        {
            m_heroImage.gameObject.SetActive(false);
        }
        else
        {
            m_heroImage.gameObject.SetActive(true);
        }
        m_heroImage.sprite = spr;

        // 툴팁 텍스트
        m_tooptip.text = _tooltip;
    }
}
