/*
 * Asks the player to confirm swapping a current skill for another one and reports the choice
 * through a callback. ShowUIHelper packs seven values for UIManager, and ShowUI unpacks them by
 * position into the m_data fields before UpdateUI runs. UpdateUI fills the texts from the hero
 * grade and skill tables, then shows either the Change or the Equip button depending on
 * m_use_medal. Both of those buttons report Yes and Close reports Cancel. HideProcess hides the
 * popup before it calls the stored handler.
 */
using static Net;
using TBL;
using UnityEngine;
using UnityEngine.UI;
using TBL.DataTable;

public class UIPopUp_AskPanel_SkillChange : UISystemPopupBase 
{
	public enum eAskResult
	{
		Yes,
		/// <summary>
		/// OK has the same value as Yes, so a handler sees no difference between them.
		/// </summary>
		OK = Yes,
		Cancel
	}
	public delegate void OnResult_Delegate( eAskResult _result );

	public int	m_data_card_tier;
	public int	m_data_curr_skill_tid;
	public int	m_data_curr_skill_level;
	public int	m_data_change_skill_tid;
	public int	m_data_change_skill_level;
	public bool	m_use_medal;

	private OnResult_Delegate m_OnResult_Handler = null;

	public Text			m_question					= null;
	public Text			m_desc_need_piece			= null;
	public Text			m_desc_skill_change_return	= null;

	public UISkillIcon	m_curr_skill_icon			= null;
	public Text			m_curr_skill_title			= null;
	public Text			m_curr_skill_level			= null;

	public UISkillIcon	m_change_skill_icon			= null;
	public Text			m_change_skill_title		= null;
	public Text			m_change_skill_level		= null;

	/// <summary>
	/// Set only at the end of InitOnce, after every lookup and listener has been done.
	/// </summary>
	bool m_inited;

	public override void InitOnce()
	{
		if (m_inited)
			return;

		// UISkillIcon is added with AddComponent, so running this body twice would add a second
		// icon component and double every button listener.
		transform.Find("SkillChange").gameObject.SetActive( true );
		m_question					= transform.FindChild<Text>( "SkillChange/Question_text" );
		m_desc_need_piece			= transform.FindChild<Text>( "SkillChange/Amount_text" );
		// UpdateUI writes formatted text into this label and the return label at runtime, so both
		// are passed to SetDisableUITextLocalize.
		GameUtil.SetDisableUITextLocalize( m_desc_need_piece.gameObject );

		m_desc_skill_change_return	= transform.FindChild<Text>( "SkillChange/UseStoneButtons/Change_button/Get_text" );
		GameUtil.SetDisableUITextLocalize( m_desc_skill_change_return.gameObject );

		m_curr_skill_icon			= transform.Find( "SkillChange/Skills/CurrentSkill (1)/SkillIcon" ).gameObject.AddComponent<UISkillIcon>();
		m_curr_skill_title			= transform.FindChild<Text>( "SkillChange/Skills/CurrentSkill (1)/SkillTiltle_text" );
		m_curr_skill_level			= transform.FindChild<Text>( "SkillChange/Skills/CurrentSkill (1)/SkillLv_text" );

		m_change_skill_icon			= transform.Find( "SkillChange/Skills/AvailSkill (1)/SkillIcon" ).gameObject.AddComponent<UISkillIcon>();
		m_change_skill_title		= transform.FindChild<Text>( "SkillChange/Skills/AvailSkill (1)/SkillTiltle_text" );
		m_change_skill_level		= transform.FindChild<Text>( "SkillChange/Skills/AvailSkill (1)/SkillLv_text" );

		transform.FindChild<UISoulzButton>( "SkillChange/UseStoneButtons/Change_button/btn_area" ).onClick.AddListener( OnClick_Change_button );
		transform.FindChild<UISoulzButton>( "SkillChange/UseStoneButtons/Equip_button/btn_area" ).onClick.AddListener( OnClick_Equip_button );
		transform.FindChild<UISoulzButton>( "SkillChange/Close_button/btn_Area" ).onClick.AddListener( OnClick_Cancel );

		m_inited = true;
	}

	/// <summary>
	/// The argument order must match the indices ShowUI reads: tier, current tid and level, new tid
	/// and level, medal flag, handler.
	/// </summary>
	public static void ShowUIHelper( int _card_tier, int _curr_skill_tid, int _curr_skill_level, int _change_skill_tid, int _change_skill_level, bool use_medal, OnResult_Delegate _OnResult_Handler )
	{
		UIManager.Instance.ShowUI_N<UIPopUp_AskPanel_SkillChange>( _card_tier, _curr_skill_tid, _curr_skill_level, _change_skill_tid, _change_skill_level, use_medal, _OnResult_Handler );
	}

	public override void ShowUI( params object[] _params )
	{
		InitOnce();
		base.ShowUI( _params );

		// Each cast throws InvalidCastException if ShowUI_N is given a different type at that
		// position, for example an int at index 5.
		m_data_card_tier		= (int)_params[0];
		m_data_curr_skill_tid	= (int)_params[1];
		m_data_curr_skill_level	= (int)_params[2];
		m_data_change_skill_tid	= (int)_params[3];
		m_data_change_skill_level = (int)_params[4];
		m_use_medal				= (bool)_params[5];
		m_OnResult_Handler		= (OnResult_Delegate)_params[6];

		UpdateUI();
	}

	/// <summary>
	/// If any of the three lookups fails, the method returns before writing anything, so the labels
	/// keep the text from the previous show.
	/// </summary>
	private void UpdateUI()
	{
		var heroGrade = Container<HeroGradeManager, HeroGrade, int>.GetData( m_data_card_tier );
		if (heroGrade == null)
		{
			// error
		}

		var currItem = Container<SkillAndItemManager, SkillAndItem, int>.GetData( m_data_curr_skill_tid );
		if (currItem == null)
		{
			// error
		}

		var changeItem = Container<SkillAndItemManager, SkillAndItem, int>.GetData( m_data_change_skill_tid );
		if (changeItem == null)
		{
			// error
		}

		if (heroGrade == null || currItem == null || changeItem == null)
		{
			return;
		}

		// Both names are resolved once and reused for the question, the requirement, the return
		// text and the two titles.
		var curr_skill_name   = TableLocalize.Text_Name(currItem);
		var change_skill_name = TableLocalize.Text_Name(changeItem);

		this.m_question.text = Util.Format( TableUtil.GetString( 1100000207 ), change_skill_name );

		// The requirement is computed from the current skill's level, not from the new skill's
		// level.
		this.m_desc_need_piece.text	= Util.Format( TableUtil.GetString( 1100000208 ),
						GameUtil.GetSkillChangeRequirement( m_data_curr_skill_level ),
						change_skill_name );

		// returnAmt feeds both the return text and the cost label: for example, 3 with
		// ReternRate4Grail 1.5 gives 4.5, which the cost label shows as 5.
		int returnAmt = GameUtil.GetSkillChangeReturn( m_data_curr_skill_level );
		this.m_desc_skill_change_return.text = Util.Format( TableUtil.GetString( 1100000209 ),
						returnAmt,
						curr_skill_name );

		this.m_curr_skill_title.text = curr_skill_name;
		this.m_curr_skill_level.text = Util.Format( TableUtil.GetString( eStringID.Level_Arg0 ), m_data_curr_skill_level );
		this.m_curr_skill_icon.SetIcon( m_data_curr_skill_tid, m_data_curr_skill_level, true );

		this.m_change_skill_title.text = change_skill_name;
		this.m_change_skill_level.text = Util.Format( TableUtil.GetString( eStringID.Level_Arg0 ), m_data_change_skill_level );
		this.m_change_skill_icon.SetIcon( m_data_change_skill_tid, m_data_change_skill_level, true );

		// The cost label shows the medal cost that UIPopUp_SkillChanger checks: the return amount times the current level's ReternRate4Grail, rounded up.
		transform.FindChild<Text>( "SkillChange/UseStoneButtons/Change_button/Cost_num" ).text = Util.Format( TableUtil.GetString( 1100000214 ),
						(int)Mathf.Ceil( returnAmt * Container<HeroGradeManager, HeroGrade, int>.GetData( m_data_curr_skill_level ).ReternRate4Grail ) );

		// Exactly one of the two buttons is visible; both lead to the same Yes result.
		transform.Find( "SkillChange/UseStoneButtons/Change_button" ).gameObject.SetActive( m_use_medal );
		transform.Find( "SkillChange/UseStoneButtons/Equip_button" ).gameObject.SetActive( !m_use_medal );
	}

	private void OnClick_Change_button()
	{
		HideProcess( eAskResult.Yes );
	}

	private void OnClick_Equip_button()
	{
		HideProcess( eAskResult.Yes );
	}

	private void OnClick_Cancel()
	{
		HideProcess( eAskResult.Cancel );
	}

	/// <summary>
	/// Hiding happens first, so a handler that opens this popup again is not hidden straight
	/// afterwards. The handler is kept after the call and is only replaced by the next ShowUI.
	/// </summary>
	private void HideProcess( eAskResult _result )
	{
		base.HideUISelf();

		if (m_OnResult_Handler != null)
		{
			m_OnResult_Handler( _result );
		}
	}
}
