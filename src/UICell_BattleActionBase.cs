/*
 * Stores the history entry that derived cells read back after calling base.SetData.
 */
using UnityEngine;

public class UICell_BattleActionBase : MonoBehaviour
{
    public ActionHistoryBase m_data;

	public virtual void SetData(ActionHistoryBase _data)
    {
        m_data = _data;
    }

}
