/*
 * Fills the help page for one guide: an optional image and an optional prefab on the left, and a
 * list of detail texts on the right. GuideType decides what shows. Image and Image_Prefab enable
 * the image, Prefab and Image_Prefab create the guide prefab, and NONE hides the whole left side.
 * Detail text cells are pooled in m_texts, created when a guide needs more and hidden, not
 * destroyed, when it needs fewer.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// 도움말 Design 파일
public class UIHelp_General : UIBase
{
	private Transform m_textRoot;
    private Image m_image;
	private Transform m_prefabRoot;

	private GameObject m_preFab;

    private List<UICell_HelpDetailText> m_texts = new List<UICell_HelpDetailText>();

	private bool m_inited;

 	public override void InitOnce()
	{
		if (m_inited == true)	return;
        
		m_image = transform.FindChild<Image>("LeftContent/Graphic_image");
        m_prefabRoot = (Transform)transform.Find("LeftContent/Prefab_root");
        m_textRoot = (Transform)transform.Find("RightContent/Detail_Scroll/Viewport/Content");

		m_inited = true;
	}
	
	public void SetData(TBL.GuideTable.Guide _data)
	{
		InitOnce();

		// The previous guide's prefab is destroyed on every call, so switching guides leaves at
		// most one prefab under the root.
		if (m_preFab != null) Destroy(m_preFab);

		if (_data.GuideType == (int)eHelpGuideContent.Image || _data.GuideType == (int)eHelpGuideContent.Image_Prefab)
		{
			m_image.gameObject.SetActive(true);

			// An empty path clears the sprite instead of keeping the previous guide's image.
			if (string.IsNullOrEmpty(_data.GuideImagePath) == false)
				m_image.sprite = AssetBundleManager.Instance.Load<Sprite>(AssetBundleType.ui, _data.GuideImagePath);
			else
				m_image.sprite = null;
		}
		else
		{
			m_image.gameObject.SetActive(false);
		}

		if (_data.GuideType == (int)eHelpGuideContent.Prefab || _data.GuideType == (int)eHelpGuideContent.Image_Prefab)
		{
            m_preFab = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, _data.GuidePrefab);
			m_preFab.transform.SetParent(m_prefabRoot , false);
			m_preFab.SetActive(true);
		}

		if (_data.GuideType == (int)eHelpGuideContent.NONE)
			transform.Find("LeftContent").gameObject.SetActive(false);
		else
			transform.Find("LeftContent").gameObject.SetActive(true);

		// Only positive ids count as detail texts; zero and negative entries are dropped.
		List<int> mTxts = _data.DetailText.FindAll(x => x > 0);

		// Only the missing cells are created: 5 texts with 3 pooled cells runs the loop twice, and
		// fewer texts than cells skips it.
		for (int i = mTxts.Count - m_texts.Count; 0 < i; --i)
		{
            GameObject obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, "UICell_HelpDetailText");
			obj.transform.SetParent(m_textRoot , false);
			UICell_HelpDetailText text = obj.AddComponent<UICell_HelpDetailText>();
			m_texts.Add(text);
		}

		for (int i = 0; i < m_texts.Count; ++i)
		{
			// Cells past the current text count are hidden but kept for later guides.
			if (mTxts.Count <= i)
			{
				m_texts[i].gameObject.SetActive(false);
				continue;
			}

			m_texts[i].gameObject.SetActive(true);

			string mText = TableUtil.GetGuideString(mTxts[i]);

			m_texts[i].SetData(mText);

		}
	}
 }
