/*
 * Fills a tactic card info panel with its name, tactic type, duration, target, extra cost and
 * description, all looked up from string and data tables by the card tid. SetData stores the tid
 * and calls SetUI, which lazily resolves the child Text fields through InitOnce before filling
 * them.
 */
using UnityEngine;
using UnityEngine.UI;

using TBL;
using TBL.StringTable;
using TBL.DataTable;
using TBL.GeneralCard;
using DataTable = TBL.DataTable;
using StringTable = TBL.StringTable;
using GeneralCard = TBL.GeneralCard;

public class UITactic_Info : MonoBehaviour
{
    /// <summary>
    /// Key for every table lookup in SetUI.
    /// </summary>
    protected int 			m_tid;

    protected Text			m_cardDesc;
    protected Text			m_cardName;
    protected Text          m_TacticType;
    protected Text			m_Duration;
    protected Text			m_Target;
    protected Text			m_AddCost;

	protected bool			is_inited = false;

	/// <summary>
	/// Resolves the child Text fields by path once; only the name and description are cleared here,
	/// since SetUI overwrites all of them.
	/// </summary>
	public virtual void InitOnce()
	{
		if( is_inited ) { return; }

		m_cardDesc		= this.transform.FindChild<Text>("Detail/Detail_text");			m_cardDesc.text = string.Empty;
		m_cardName		= this.transform.FindChild<Text>("Name_text");					m_cardName.text = string.Empty;
        m_TacticType    = this.transform.FindChild<Text>("ActiveType/Detail_text");
		m_Duration		= this.transform.FindChild<Text>("ActiveTime/Detail_text");
		m_Target		= this.transform.FindChild<Text>("Target/Detail_text");
        m_AddCost       = this.transform.FindChild<Text>("AddCost/Detail_text"); 

		is_inited 		= true;
	}

    public void SetData(int _tid)
    {
        m_tid = _tid;
		SetUI();
    }

    /// <summary>
    /// Can be called on its own to redraw the panel for the stored tid; it runs InitOnce first, so
    /// it works even before initialisation.
    /// </summary>
    public void SetUI()
    {
		InitOnce();
		
		m_cardName.text = Container<StringTable.CardManager, StringTable.Card, int>.GetData(m_tid).Name;

        GeneralCard.TacticGuide data = Container<GeneralCard.TacticGuideManager, GeneralCard.TacticGuide, int>.GetData(m_tid);
        m_TacticType.text = Container<StringTable.TacticGuideManager, StringTable.TacticGuide, int>.GetData(data.TacticTypeStringID).Text;

        // Only for duration string id 2002 is the text used as a format string, filled with the
        // LifeTurn of the buff referenced by the card's Buff_ID; any other id is shown as is.
        if (data.DurationStringID == 2002)
        {
            string str = Container<StringTable.TacticGuideManager, StringTable.TacticGuide, int>.GetData(data.DurationStringID).Text;
            TBL.DataTable.Buff buffTable = Container<TBL.DataTable.BuffManager, TBL.DataTable.Buff, int>.GetData(Container<DataTable.CardManager, DataTable.Card, int>.GetData(m_tid).Buff_ID);
            m_Duration.text = string.Format(str, buffTable.LifeTurn);
        }
        else
        {
            m_Duration.text = TBL.Container<StringTable.TacticGuideManager, StringTable.TacticGuide, int>.GetData(data.DurationStringID).Text;
        }
        m_Target.text = TBL.Container<StringTable.TacticGuideManager, StringTable.TacticGuide, int>.GetData(data.TargetStringID).Text;
        // The cost comes from the card data table row, not from the tactic guide.
        m_AddCost.text = Container<DataTable.CardManager, DataTable.Card, int>.GetData(m_tid).Cost.ToString();
        m_cardDesc.text = TableLocalize.Text_TacticString(data);
    }
}
