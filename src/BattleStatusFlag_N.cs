/*
 * A Unity component drives a battle status flag: a team-colored banner with a unit count, up to
 * three skill icons, and a job-class marker with an activation effect. InitOnce must run before
 * the other methods, because it caches child objects by path; the m_inited guard makes repeat
 * calls return at once. SetTeam places and tints the flag, and SetSkills fills m_skill_list, the
 * icons and the banner height. SetDoNotSkill reuses the list from the last SetSkills call to swap
 * icons. SetJobClass toggles the class markers and plays the activation animations, and OnDisable
 * moves those animations to their end.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleStatusFlag_N : MonoBehaviour {

	GameObject m_jobClassActive;

	[SerializeField] List<SpriteRenderer> m_iconList = new List<SpriteRenderer>();
	Transform m_flag_color;
	Renderer m_flag_color_renderer;
	TextMesh m_unit_count;
	Dictionary<eJobClass, GameObject> m_jobClass = new Dictionary<eJobClass, GameObject>();
	/// <summary>
	/// Banner sizes indexed by the listed skill count minus one; only y is read, to scale the
	/// colored flag.
	/// </summary>
	Vector2[] m_flagSize = new Vector2[]{new Vector2( 3.3f, 0.36f ), new Vector2(3.3f, 0.7f), new Vector2(3.3f, 1.03f)};
	/// <summary>
	/// Clears a sprite; it is applied to each icon during init so no stale icon shows before
	/// SetSkills runs.
	/// </summary>
	System.Action<SpriteRenderer> action_InvisarableSelf_Back = delegate(SpriteRenderer it) {
		it.sprite = null;
	};
	List<TBL.DataTable.SkillAndItem> m_skill_list = new List<TBL.DataTable.SkillAndItem>();
	private bool m_inited = false;

	public void InitOnce()
	{
		if( m_inited == true )
			return;
		
		m_jobClass.Clear();
		m_jobClass.Add( eJobClass.Archer, transform.Find("root/Archer").gameObject );
		m_jobClass.Add( eJobClass.Spear, transform.Find("root/Spear").gameObject );
		m_jobClass.Add( eJobClass.Rider, transform.Find("root/Rider").gameObject );

		m_jobClassActive = transform.Find("root/Activation").gameObject;
		// Autoplay is turned off so the activation animations start only when SetJobClass plays
		// them.
		Animation [] anime = m_jobClassActive.GetComponentsInChildren<Animation>(true);
		foreach ( Animation it in anime ) {
			it.playAutomatically = false;
		}

		m_iconList.Add( transform.FindChild<SpriteRenderer>("root/Skill01") );
		m_iconList.Add( transform.FindChild<SpriteRenderer>("root/Skill02") );
		m_iconList.Add( transform.FindChild<SpriteRenderer>("root/Skill03") );
		m_iconList.ForEach( action_InvisarableSelf_Back );
		m_flag_color = transform.FindChild<Transform>("root/UIFlag_color");
		m_flag_color_renderer = transform.FindChild<Renderer>("root/UIFlag_color");

		m_unit_count = transform.FindChild<TextMesh>("root/UnitCount");
		m_inited = true;
	}

	public void SetTeam( eTeam _team )
	{
		Vector3 barOffset = DefineValue.Instance.skillStatusBarOffset;
		Vector3 finalBarOffset = Vector3.zero;
		// Enemy flags mirror the configured offset on x only; for example, an offset x of 1.5
		// becomes -1.5.
		if( _team == eTeam.MyTeam ) {
			finalBarOffset.x = barOffset.x;
			finalBarOffset.y = barOffset.y;
			finalBarOffset.z = barOffset.z;
		} else {
			finalBarOffset.x = barOffset.x * -1.0f;
			finalBarOffset.y = barOffset.y;
			finalBarOffset.z = barOffset.z;
		}
		transform.localPosition = finalBarOffset;
		BillboardY_AlignWith_WorldMgr.UpdateProcess( transform, 180.0f );

		gameObject.SetActive( true );
		Color team_base_color = TableUtil.GetTeamBaseColor( (int)_team );

		m_flag_color_renderer.material.SetColor( "_Color", team_base_color );
		if( m_unit_count != null ) {
			m_unit_count.color = team_base_color;
		}

		// The true argument includes inactive children, so every activation renderer gets the team
		// tint even while hidden.
		Renderer [] renderer = m_jobClassActive.GetComponentsInChildren<Renderer>(true);
		foreach ( Renderer it in renderer ) {
			if( _team == eTeam.MyTeam ) {
				it.material.SetColor( "_Color",Util.GetColor( "33A8FFFF" ) );
			} else {
				it.material.SetColor( "_Color", Util.GetColor("FF97AAFF") );
			}
		}
	}

	public void SetSkills( int _skill1_level, int _skill1_tid, int _skill2_level, int _skill2_tid, int _skill3_level, int _skill3_tid )
	{
		m_skill_list.Clear();
		// A slot is listed only when both its level and its id are positive; a skipped slot shifts
		// later skills forward, so skills 1 and 3 fill icons 0 and 1.
		if( _skill1_level > 0 && _skill1_tid > 0 ) {
			m_skill_list.Add( TBL.Container<TBL.DataTable.SkillAndItemManager, TBL.DataTable.SkillAndItem,int>.GetData( _skill1_tid ) );
		}
		if( _skill2_level > 0 && _skill2_tid > 0 ) {
			m_skill_list.Add( TBL.Container<TBL.DataTable.SkillAndItemManager, TBL.DataTable.SkillAndItem,int>.GetData( _skill2_tid ) );
		}
		if( _skill3_level > 0 && _skill3_tid > 0 ) {
			m_skill_list.Add( TBL.Container<TBL.DataTable.SkillAndItemManager, TBL.DataTable.SkillAndItem,int>.GetData( _skill3_tid ) );
		}

		// Icons beyond the listed skill count are hidden rather than cleared.
		for( int i = 0; i < m_iconList.Count; ++i ) {
			if( i < m_skill_list.Count ) {
				TBL.DataTable.SkillAndItem data = m_skill_list[i];
				m_iconList[i].gameObject.SetActive( true );
				m_iconList[i].sprite = AssetBundleManager.Instance.Load<Sprite>( AssetBundleType.ui_skillicon, data.Icon );
			} else {
				m_iconList[i].gameObject.SetActive( false );
			}
		}

		// For three skills the index is 2, giving a height of 1.03; for one or zero skills Max
		// clamps the index to 0, giving 0.36.
		int flagIdx = Mathf.Max( m_skill_list.Count - 1, 0 );
		float flagHeight = m_flagSize[flagIdx].y;
		m_flag_color.SetLocalScaleY( flagHeight );
	}

	public void SetDoNotSkill( bool _donotSkill, bool _hideAwaken )
	{
		// The skill whose ID is 70 follows _hideAwaken, and every other skill follows _donotSkill;
		// a blocked icon gets the "Skill000_block" sprite, otherwise its own icon.
		for( int i = 0; i < m_skill_list.Count; ++i ) {
			if( i < m_iconList.Count ) {
				TBL.DataTable.SkillAndItem data = m_skill_list[i];
				if( data.ID == 70 ) {
					if( _hideAwaken ) {
						m_iconList[i].sprite = AssetBundleManager.Instance.Load<Sprite>( AssetBundleType.ui_skillicon, "Skill000_block" );
					} else {
						m_iconList[i].sprite = AssetBundleManager.Instance.Load<Sprite>( AssetBundleType.ui_skillicon, data.Icon );
					}
				} else {
					if( _donotSkill ) {
						m_iconList[i].sprite = AssetBundleManager.Instance.Load<Sprite>( AssetBundleType.ui_skillicon, "Skill000_block" );
					} else {
						m_iconList[i].sprite = AssetBundleManager.Instance.Load<Sprite>( AssetBundleType.ui_skillicon, data.Icon );
					}
				}
			}
		}
	}
		
	public void SetHp( int val )
	{
		if( m_unit_count != null ) {
			m_unit_count.text = val.ToString();
		}
	}

	public void SetJobClass( bool _isActiveClass, eJobClass _job_class )
	{
		foreach ( KeyValuePair<eJobClass, GameObject> it in m_jobClass ) {
			it.Value.SetActive( it.Key == _job_class );
		}

		// The previous state is captured so the animations react only to an off-to-on change.
		bool activate_state_before = m_jobClassActive.activeSelf;
		m_jobClassActive.SetActive( _isActiveClass );
		// When the flag is visible and the effect was just switched on, each clip is rewound to 0
		// and played from the start.
		if( gameObject.activeInHierarchy == true && activate_state_before == false && _isActiveClass == true ) {
			Animation [] anime = m_jobClassActive.GetComponentsInChildren<Animation>(true);
			foreach ( Animation it in anime ) {
				it[it.clip.name].time = 0.0f;
				it.Play();
			}
		} else if( activate_state_before == false ) {
			if( _isActiveClass == true ) {
				Animation [] anime = m_jobClassActive.GetComponentsInChildren<Animation>(true);
				foreach ( Animation it in anime ) {
					it[it.clip.name].time = it.clip.length;
					it.Play();
				}
			}
		}
	}

	void OnDisable()
	{
		// Returns early if InitOnce never ran or the effect is off.
		if( m_jobClassActive == null || m_jobClassActive.activeSelf == false ) {
			return;
		}
		
		// Each active clip is moved to its end, so the effect shows its finished state when the
		// flag is next displayed.
		Animation [] anime = m_jobClassActive.GetComponentsInChildren<Animation>(true);
		foreach ( Animation it in anime ) {
			it[it.clip.name].time = it.clip.length;
			it.Play();
		}
	}
}
