/*
 * Base for tutorial UI pieces: InitOnce records the component id, Show decides visibility from a
 * tutorial row, and Hide deactivates it.
 */
using UnityEngine;
using UnityEngine.UI;

using TBL;
using TutorialTable = TBL.TutorialTable;

public abstract class UITutorialCompBase : MonoBehaviour
{
    protected eTutorialComponentID m_ResType;
    public abstract void InitOnce(eTutorialComponentID _res_type);
    public abstract void Show(TutorialTable.Tutorial _tbl);
    public virtual void Hide()
    {
        gameObject.SetActive(false);
    }
}
