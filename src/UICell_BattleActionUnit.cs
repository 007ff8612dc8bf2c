/*
 * Fills one battle-history row for a unit entry. InitOnce caches the child widgets and attaches a
 * UIBattleAction_Unit to the UnitAction node. SetData then shows one of two panels: the skill
 * panel when the entry carries a skill tid, or the general panel with the unit's card name and
 * text. The troop object is shown only when the unit tid is not a hero's.
 */
using TBL;
using UnityEngine;
using UnityEngine.UI;

public class UICell_BattleActionUnit : UICell_BattleActionBase
{
	UIBattleAction_Unit m_Unit;
	GameObject m_troop;

	GameObject m_general;
    Text m_unitName;
	Text m_text;

	GameObject m_skill;
	Text m_skillTitle;
	Text m_skillDesc;
	Image m_skillIcon;

	/// <summary>
	/// Guards InitOnce so the AddComponent call and the child lookups run only on the first call; a
	/// second AddComponent would attach another UIBattleAction_Unit.
	/// </summary>
	bool is_inited = false;

	public UICell_BattleActionUnit()
	{

	}

	public void InitOnce()
	{
		if (is_inited)
			return;

		m_Unit = transform.Find("UnitAction").gameObject.AddComponent<UIBattleAction_Unit>();
		m_Unit.InitOnce();

		m_troop = transform.Find("UnitAction/Troop").gameObject;

		m_general = transform.Find("UnitAction/GeneralAction").gameObject;
        m_unitName = transform.FindChild<Text>("UnitAction/GeneralAction/Name_text");
		m_text = transform.FindChild<Text>("UnitAction/GeneralAction/Action_text");

		m_skill = transform.Find("UnitAction/Skill_grid").gameObject;
		m_skillTitle = transform.FindChild<Text>("UnitAction/Skill_grid/Skill_Box0/text");
		m_skillDesc = transform.FindChild<Text>("UnitAction/Skill_grid/Skill_Box0/Desc_text");
		m_skillIcon = transform.FindChild<Image>("UnitAction/Skill_grid/Skill_Box0/SkillIcon/Skill_icon");

		is_inited = true;
	}

	public override void SetData(ActionHistoryBase _data)
	{
		// SetData can arrive before any explicit initialisation, so initialisation happens lazily
		// here and returns at once on later calls.
		InitOnce();

		base.SetData(_data);

		// This cell is only handed unit entries, so the entry stored by the base is read back as
		// ActionHistoryUnit.
		ActionHistoryUnit data = m_data as ActionHistoryUnit;

		m_Unit.SetData(data.m_unitTid, data.m_unitJob);

        if (DefineValue.IsHero(data.m_unitTid))
			m_troop.SetActive(false);
		else
			m_troop.SetActive(true);

		// A positive skill tid selects the skill panel and hides the general one; zero or less
		// does the reverse, so only one of the two panels is ever visible.
		if (data.skillTid > 0)
		{
			m_skill.SetActive(true);
			m_general.SetActive(false);
			var skill = Container<TBL.DataTable.SkillAndItemManager, TBL.DataTable.SkillAndItem, int>.GetData(data.skillTid);
			var str = Container<TBL.StringTable.SkillAndItemManager, TBL.StringTable.SkillAndItem, int>.GetData(data.skillTid);

			m_skillTitle.text = str.Name;
			// Cleared first so a reused cell shows no stale description when the guide or string
			// lookups below find nothing.
			m_skillDesc.text = string.Empty;
			if (DefineValue.IsSkillTid(data.skillTid))
			{
				// 스테이터스 스킬
                m_skillTitle.color = TableUtil.GetSkillClassColor((eSkillClass)skill.SkillClass1);
                m_skillIcon.sprite = AssetBundleManager.Instance.Load<Sprite>(AssetBundleType.ui_skillicon, skill.Icon);

				var skillExp = Container<TBL.SkillGuideTable.SkillGuideManager, TBL.SkillGuideTable.SkillGuide, int>.GetData(data.skillTid);

				if (skillExp != null)
				{
					var explain = Container<TBL.StringTable.SkillGuideManager, TBL.StringTable.SkillGuide, int>.GetData(skillExp.ActiveStringID);

					if (explain != null)
						m_skillDesc.text = explain.Text;
				}
			}
			else
			{
				// 소울 아이템
                m_skillTitle.color = Util.GetColor(TableUtil.Define.ClassColor_SoulItem);
                m_skillIcon.sprite = AssetBundleManager.Instance.Load<Sprite>(AssetBundleType.ui_skillicon, skill.Icon);

                // The soul item guide is looked up by the unit tid, not by the skill tid used
                // above for the name and icon.
                var soulItem = Container<TBL.DataTable.SoulItemManager, TBL.DataTable.SoulItem, int>.GetData(data.m_unitTid);

                if (soulItem != null)
                {
                    var explain = Container<TBL.StringTable.SkillGuideManager, TBL.StringTable.SkillGuide, int>.GetData(soulItem.ActiveStringID);

                    if (explain != null)
                        m_skillDesc.text = explain.Text;
                }
			}
		}
		else
		{
			m_skill.SetActive(false);
			m_general.SetActive(true);
			// The name comes from the card string table keyed by unit tid; the action text is
			// whatever the entry prepared in m_generalText.
			m_unitName.text = Container<TBL.StringTable.CardManager, TBL.StringTable.Card, int>.GetData(data.m_unitTid).Name;
			m_text.text = data.m_generalText;
		}
	}
}
