/*
 * Shows a guide overlay picked by two names from a tutorial row. The child named GuideType is
 * turned on and, inside it, only the grandchild named Masking_Arrow, with every sibling at both
 * levels turned off.
 */
using UnityEngine;

using TBL;
using TutorialTable = TBL.TutorialTable;


public class UITutorialCompGuide : UITutorialCompBase
{
    bool m_Inited = false;

    public override void InitOnce(eTutorialComponentID _id)
    {
        if (m_Inited) return;

        m_ResType = _id;
        m_Inited = true;
    }

    public override void Show(TutorialTable.Tutorial _tbl)
    {
        // A row with either name empty, or with the arrow name "4_Turn", hides the whole component
        // instead.
        if (_tbl == null || string.IsNullOrEmpty(_tbl.GuideType) || string.IsNullOrEmpty(_tbl.Masking_Arrow))
        {
            gameObject.SetActive(false);
        }
        else if (_tbl.Masking_Arrow == "4_Turn")
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);

            // Names are compared exactly, so if no child matches GuideType the root stays active
            // with every child hidden; m_ResType is not checked, so any row can drive this piece.
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform childTransform = transform.GetChild(i);
                if (childTransform.name == _tbl.GuideType) // show 
                {
                    childTransform.gameObject.SetActive(true);

                    // Arrow & Masking state
                    for (int j = 0; j < childTransform.childCount; j++)
                    {
                        Transform arTransform = childTransform.GetChild(j);
                        if (arTransform.name == _tbl.Masking_Arrow) // show
                        {
                            arTransform.gameObject.SetActive(true);
                        }
                        else // hide
                        {
                            arTransform.gameObject.SetActive(false);
                        }
                    }
                }

                else // hide
                {
                    childTransform.gameObject.SetActive(false);
                }
            } // for (int i = 0; i < transform.childCount; i++)

        }
    }
}
