/*
 * Shows the battle log as a scrolling popup of typed rows. InitOnce builds one template cell per
 * history type and hands them to a multi-prefab scroller, with GetPrefabType and SetCellView as
 * callbacks. It then replays the packets already held by BattleNetPacketManager through AddAction.
 * AddAction turns each action packet into one or more ActionHistoryBase entries in m_historyDatas:
 * it either merges the packet into the last entry or adds synthetic skill and soul item entries
 * ahead of it. It then updates the scroller count and scrolls to the end. The scroller reads
 * m_historyDatas by index through the two callbacks, so list order is display order.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Edelweiss.Coroutine;
using System;
using System.Collections.Generic;
using System.Linq;
using TBL;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIPopUp_BattleHistory : UIPopupBase
{
	SoulzScrollerController_Multi m_scroller;
	/// <summary>
	/// Display order of the rows; each index is one row the scroller asks for.
	/// </summary>
	List<ActionHistoryBase> m_historyDatas = new List<ActionHistoryBase>();
	bool is_inited = false;

	public override void InitOnce()
	{
		if (is_inited)
			return;

		List<GameObject> Cells = new List<GameObject>();
		List<float> CellSizes = new List<float>();

		// One template per history type, in enum order from Start to Turn_B; each template's
		// preferred height becomes the row size the scroller uses for that type.
		for (eHistoryType type = eHistoryType.Start; type <= eHistoryType.Turn_B; type++)
		{
			var effect = SoulzFactory.Instance.CreateUICell_BattleAction(transform, type).gameObject;
			Cells.Add(effect.gameObject);
			CellSizes.Add(effect.GetComponent<LayoutElement>().preferredHeight);
		}

		m_scroller = transform.Find("ScrollRect").gameObject.AddComponent<SoulzScrollerController_Multi>();
		m_scroller.Set(0, CellSizes, Cells, GetPrefabType, SetCellView);

		// The templates are only patterns for the scroller, so they are hidden once registered.
		foreach (var cell in Cells)
			cell.SetActive(false);

		transform.FindChild<UISoulzButton>("Close/btn_Area").onClick.AddListener(HideUISelf);

		// Packets received before the popup was first built are replayed here so the log starts
		// complete.
		var actionHistory = BattleNetPacketManager.Instance.m_actionHistory;
		{
			for (int i = 0; i < actionHistory.Count;++i )
				AddAction(actionHistory[i]);
		}

		// Turns off this component's per-frame callbacks; the popup is driven only by calls into
		// it.
		enabled = false;
		is_inited = true;
	}

	/// <summary>
	/// Gives the scroller the row kind for a data index: the entry's own history type, or Start
	/// when the index is past the end of the list.
	/// </summary>
	int GetPrefabType(int _dataIndex)
	{
		if (m_historyDatas != null)
		{
			if (m_historyDatas.Count > _dataIndex)
			{
				var data = m_historyDatas[_dataIndex];

				return (int)data.GetHistoryType();
			}
		}

		return (int)eHistoryType.Start;
	}

	void SetCellView(GameObject _Go, int _dataIndex)
	{
        if (_Go == null)
            return;
        else
        {
            // Rows requested beyond the data, for example index 5 with four entries, are hidden
            // rather than filled.
            if (m_historyDatas == null || m_historyDatas.Count <= _dataIndex)
            {
                _Go.SetActive(false);
                return;
            }
            else
                _Go.SetActive(true);
        }

		var cell = _Go.GetComponent<UICell_BattleActionBase>();
		cell.SetData(m_historyDatas[_dataIndex]);
	}

	public override void ShowUI(params object[] _params)
	{
		// Builds the popup on first show, so ShowUI works without a prior InitOnce call.
		InitOnce();
		base.ShowUI();

		if (m_historyDatas.Count > 0)
			m_scroller.JumpToLastPage();
	}

	public override void HideUI()
	{
		base.HideUI();
	}

	public override void ResetUI()
	{
		base.ResetUI();

		// Only the entries are cleared here; the scroller keeps its count until the next AddAction
		// sets it from the list.
		m_historyDatas.Clear(); // 다시 셋팅하고
	}

	string GetBattleLogText(string key)
	{
		// Returns an empty string for keys missing from the battle log table instead of reaching
		// the indexer, which would throw.
		if (!Container<TBL.ServerStringTable.BattleLogManager, TBL.ServerStringTable.BattleLog, string>.map.ContainsKey(key))
			return string.Empty;

		return Container<TBL.ServerStringTable.BattleLogManager, TBL.ServerStringTable.BattleLog, string>.map[key].Text;
	}
    
    public void AddAction(ActionPacketBase _action)
    {
        // Any exception while building rows is caught and dropped: rows added before it stay in
        // the list, but the scroller count is not updated for that call.
        try
        {
            // First tries to fold the packet into the last row: an attackerDamage row can absorb
            // the matching counter defenderDamage, and a point row can absorb a further point
            // gain. When that succeeds no row is added, so only the visible cells are redrawn
            // before returning.
            if (m_historyDatas.Count > 0)
            {
                var last = m_historyDatas.Last<ActionHistoryBase>();

                if (last.m_action.GetActionType() == eActionPacketType.attackerDamage)
                {
                    var lastAttack = last as ActionHistoryAttack;
                    if (lastAttack.SetAttackerDamage(_action))
                    {
                        m_scroller.RefreshActiveCellViews();
                        return;
                    }
                }
                else if (last.m_action.GetActionType() == eActionPacketType.addPoint)
                {
                    var lastPoint = last as ActionHistoryPoint;

                    if (lastPoint.AddPoint(_action))
                    {
                        m_scroller.RefreshActiveCellViews();
                        return;
                    }
                }
            }

            // Point, move and resource packets caused by a skill get a synthetic useSkill row
            // first, naming the pawn on the packet's tile, so the skill appears in the log just
            // above its effect.
            if (_action.GetActionType() == eActionPacketType.addPoint)
            {
                var packet = _action as AP_addPoint;

                if (packet.skill_tid > 0)
                {
                    var tile = BoardManager.Instance.FindTile(packet.x, packet.z);
                    var pawn = tile.GetPawn();
                    var useSkill = new AP_useSkill();
                    useSkill.action = eActionPacketType.useSkill.ToString();
                    useSkill.skill_tid = packet.skill_tid;
                    useSkill.card_uid = pawn.Data.uid;

                    var history = ActionHistoryBase.Create(useSkill);

                    if (history != null)
                        m_historyDatas.Add(history);
                }

                var history2 = ActionHistoryBase.Create(_action);

                if (history2 != null)
                    m_historyDatas.Add(history2);
            }
            else if (_action.GetActionType() == eActionPacketType.move)
            {
                var move = _action as AP_move;

                if (move.move_info.skill_tid > 0)
                {
                    var tile = BoardManager.Instance.FindTile(move.move_info.x, move.move_info.z);
                    var pawn = tile.GetPawn();
                    var useSkill = new AP_useSkill();
                    useSkill.action = eActionPacketType.useSkill.ToString();
                    useSkill.skill_tid = move.move_info.skill_tid;
                    useSkill.card_uid = pawn.Data.uid;

                    var history = ActionHistoryBase.Create(useSkill);

                    if (history != null)
                        m_historyDatas.Add(history);
                }

                var history2 = ActionHistoryBase.Create(_action);

                if (history2 != null)
                    m_historyDatas.Add(history2);
            }
            else if (_action.GetActionType() == eActionPacketType.addResource)
            {
                var resource = _action as AP_addResource;

                if (resource.skill_tid > 0)
                {
                    var tile = BoardManager.Instance.FindTile(resource.resource_info.x, resource.resource_info.z);
                    var pawn = tile.GetPawn();
                    var useSkill = new AP_useSkill();
                    useSkill.action = eActionPacketType.useSkill.ToString();
                    useSkill.skill_tid = resource.skill_tid;
                    useSkill.card_uid = pawn.Data.uid;

                    var history = ActionHistoryBase.Create(useSkill);

                    if (history != null)
                        m_historyDatas.Add(history);
                }

                var history2 = ActionHistoryBase.Create(_action);

                if (history2 != null)
                    m_historyDatas.Add(history2);
            }
            else if (_action.GetActionType() == eActionPacketType.useUnitCard)
            {
                // Here the unit row goes first and the skill row follows it. Create is called with
                // the summon flag so the skill is not discarded by its slot check, and the row is
                // given the summoned unit's tid, job class and team.
                var history = ActionHistoryBase.Create(_action);

                if (history != null)
                    m_historyDatas.Add(history);

                var unit = _action as AP_useUnitCard;

                if (unit.skill_tid > 0)
                {
                    var item = new AP_useSkill();
                    item.action = eActionPacketType.useSkill.ToString();
                    item.skill_tid = unit.skill_tid;

                    var history2 = ActionHistoryBase.Create(item, true) as ActionHistoryUnit;
                    history2.m_unitTid = unit.board_unit.tid;
                    history2.m_unitJob = SoulzData.GetJobClass(unit.board_unit);

                    if (unit.board_unit.team == BattlenetController.Instance.m_myUser.Team)
                        history2.m_team = eTeam.MyTeam;
                    else
                        history2.m_team = eTeam.EnemyTeam;

                    if (history2 != null)
                        m_historyDatas.Add(history2);
                }
            }
            else if (_action.GetActionType() == eActionPacketType.useMagicCard)
            {
                var magic = _action as AP_useMagicCard;

                // One row per affected card, added before the magic card row itself: a positive
                // skill tid gives a useSkill row, otherwise an activateSoulItem row built from the
                // card tid. Cards whose pawn is not on the board are skipped.
                foreach (var skillData in magic.affected_by_skill.Iter())
                {
                    var pawn = BoardManager.Instance.FindPawn(skillData.card_uid);

                    if (pawn == false)
                        continue;

                    if (skillData.skill_tid > 0)
                    {
                        var skill = new AP_useSkill();
                        skill.action = eActionPacketType.useSkill.ToString();
                        skill.skill_tid = skillData.skill_tid;
                        skill.card_uid = pawn.Data.uid;

                        var history = ActionHistoryBase.Create(skill);

                        if (history != null)
                            m_historyDatas.Add(history);
                    }
                    else
                    {
                        var soulItem = new AP_activateSoulItem();
                        soulItem.action = eActionPacketType.activateSoulItem.ToString();
                        soulItem.card_tid = skillData.card_tid;
                        soulItem.card_uid = pawn.Data.uid;

                        var history = ActionHistoryBase.Create(soulItem);

                        if (history != null)
                            m_historyDatas.Add(history);
                    }
                }

                var history2 = ActionHistoryBase.Create(_action);

                if (history2 != null)
                    m_historyDatas.Add(history2);
            }
            else if (_action.GetActionType() == eActionPacketType.removeBuffs)
            {
                var buffs = _action as AP_removeBuffs;

                if (buffs.skill_tid > 0)
                {
                    var skill = new AP_useSkill();
                    skill.action = eActionPacketType.useSkill.ToString();
                    skill.skill_tid = buffs.skill_tid;
                    // The caster uid is taken straight from the packet, so no board lookup is
                    // needed.
                    skill.card_uid = buffs.caster_card_uid;

                    var history = ActionHistoryBase.Create(skill);

                    if (history != null)
                        m_historyDatas.Add(history);
                }

                var history2 = ActionHistoryBase.Create(_action);

                if (history2 != null)
                    m_historyDatas.Add(history2);
            }
            else if (_action.GetActionType() == eActionPacketType.recovery)
            {
                var recovery = _action as AP_recovery;

                int magicCardTid = 0;

                // For recovery type 5 the rows need the tid of the magic card behind them, found
                // as the earlier useMagicCard row whose card uid equals the caster's. Without such
                // a row nothing is added and the scroller is not updated.
                if (recovery.recovery.recovery_type == 5)
                {
                    var target = m_historyDatas.Find(x =>
                        x.m_action.GetActionType() == eActionPacketType.useMagicCard && ((x.m_action as AP_useMagicCard).card_uid == recovery.recovery.caster_card_uid));

                    if(target != null)
                        magicCardTid = (target.m_action as AP_useMagicCard).apply_card_tid;
                    else
                        return;
                }

                if (recovery.recovery.recovery_type == 1)
                {
                    // Type 1 drops zero-count targets first; if none remain the packet adds no
                    // rows, otherwise a skill row for the caster precedes them.
                    recovery.recovery.recovery_list.RemoveAll(_x => _x.recovery_soldier_count == 0);

                    if (recovery.recovery.recovery_list.Count <= 0)
                        return;

                    var skill = new AP_useSkill();
                    skill.action = eActionPacketType.useSkill.ToString();
                    skill.skill_tid = recovery.recovery.skill_tid;
                    skill.card_uid = recovery.recovery.caster_card_uid;

                    var history = ActionHistoryBase.Create(skill);

                    if (history != null)
                        m_historyDatas.Add(history);
                }

                // Each target with soldiers recovered gets its own row built from the same packet,
                // carrying its item and the magic card tid (0 unless type 5). For example, three
                // targets with counts 4, 0 and 2 give two rows.
                foreach (var item in recovery.recovery.recovery_list)
                {
                    var history = ActionHistoryBase.Create(_action) as ActionHistoryUnit;

                    if (history != null)
                    {
                        if (item.recovery_soldier_count > 0)
                        {
                            history.SetRecoveryData(item, magicCardTid);
                            m_historyDatas.Add(history);
                        }
                    }
                }
            }
            else
            {
                var history = ActionHistoryBase.Create(_action);

                if (history != null)
                    m_historyDatas.Add(history);
            }

            // The new count must reach the scroller before the jump, so the added rows exist when
            // it scrolls to the last page.
            m_scroller.SetCount(m_historyDatas.Count);
            m_scroller.JumpToLastPage();
        }
        catch (Exception) { }
    }
}
