/*
 * Turns battle action packets into log entries that know their owning team and which row layout
 * shows them. Create picks the entry class from the packet's action type and returns the entry
 * only when its SetData accepts the packet, otherwise null. Each subclass's SetData stores the
 * packet through the base and reads its own fields and team. GetHistoryType then maps the entry,
 * mostly by team, to a row type. Point and attack entries can also absorb a later packet, which
 * the popup uses to merge consecutive log lines.
 */
using UnityEngine;

public class ActionHistoryBase
{
	public eTeam m_team;

	public ActionPacketBase m_action;

	public ActionHistoryBase()
	{

	}

    static public ActionHistoryBase Create(ActionPacketBase _action, bool _isSummon = false)
	{
		switch (_action.GetActionType())
		{
			case eActionPacketType.damage:
			case eActionPacketType.attackerDamage:
			case eActionPacketType.defenderDamage:
                var attack = _action as AP_damage;

                // Damage with a positive attacker uid becomes an attack entry; damage with no
                // attacker, such as uid zero, becomes a unit entry.
                if (attack.attack_info.attacker_card_uid > 0)
                {
				    var data = new ActionHistoryAttack();

				    if (data.SetData(_action))
					    return data;
                }
                else
                {
                    var data = new ActionHistoryUnit();

                    if (data.SetData(_action))
                        return data;
                }

				break;

			case eActionPacketType.useMagicCard:
				var data2 = new ActionHistoryMagic();

				if (data2.SetData(_action))
					return data2;

				break;

			case eActionPacketType.turnStart:
				var dataTurn = new ActionHistoryTurn();

				if (dataTurn.SetData(_action))
					return dataTurn;

				break;

			case eActionPacketType.addPoint:
				var dataPoint = new ActionHistoryPoint();

				if (dataPoint.SetData(_action))
					return dataPoint;

				break;

			case eActionPacketType.addResource:
				var dataResource = new ActionHistoryResource();

				if (dataResource.SetData(_action))
					return dataResource;

				break;

            case eActionPacketType.useSkill:
                {
                    var item = _action as AP_useSkill;

                    //소환수 아닌데 먼저 스킬 써진거면 버려
                    if (_isSummon == false)
                    {
                        // The popup passes the summon flag only for the skill that comes with a
                        // summoned unit; every other skill whose table Slot is 1 yields no entry.
                        if (TBL.Container<TBL.DataTable.SkillAndItemManager, TBL.DataTable.SkillAndItem, int>.GetData(item.skill_tid).Slot == 1) // 아이템
                            return null;
                    }

                    var data3 = new ActionHistoryUnit();

                    if (data3.SetData(_action))
                        return data3;

                }
                break;

            case eActionPacketType.move:
            case eActionPacketType.dead:
            case eActionPacketType.useUnitCard:
            case eActionPacketType.addUnitBuff:
            case eActionPacketType.recovery:
            case eActionPacketType.activateSoulItem:
                var data4 = new ActionHistoryUnit();

                if (data4.SetData(_action))
                    return data4;

                break;

        }

        return null;
	}

	/// <summary>
	/// Stores the packet and reports failure; subclasses call this first and then return their own
	/// result, so Create yields null for any packet a subclass rejects.
	/// </summary>
	public virtual bool SetData(ActionPacketBase _action)
	{
		m_action = _action;
		return false;
	}

	public virtual eHistoryType GetHistoryType()
	{
		// Fallback row type for entries that do not override this.
		return eHistoryType.Point_B;
	}
}

public class ActionHistoryPoint : ActionHistoryBase
{
	public int addPoint;
	public int remainPoint;

	public ActionHistoryPoint() {}

	public override bool SetData(ActionPacketBase _action)
	{
		base.SetData(_action);
		var data = _action as AP_addPoint;
		addPoint = data.add_point;

        // Remaining points are the mode's win target minus the current total: with a target of 10
        // and current_point 7, remainPoint is 3.
        if (BattleNet.Instance.IsArenaMode())
            remainPoint = TableUtil.InitData.WinPointMaxArena - data.current_point;
        else
            remainPoint = TableUtil.InitData.WinPointMax - data.current_point;

        // Without a local user the team cannot be decided, so the packet is rejected and Create
        // returns null.
        if (BattlenetController.Instance.m_myUser == null)
            return false;

		if (data.team == BattlenetController.Instance.m_myUser.Team)
			m_team = eTeam.MyTeam;
		else
			m_team = eTeam.EnemyTeam;

		return true;
	}

	public bool AddPoint(ActionPacketBase _action)
	{
        var myInfo = m_action as AP_addPoint;

        // Only plain point gains merge; if either this entry's packet or the new one carries a
        // skill tid, they stay separate rows. Merging sums the gains, so 2 then 3 gives 5, and
        // takes the remainder from the newer packet.
        if (myInfo.skill_tid > 0)
            return false;

		if (_action.GetActionType() == eActionPacketType.addPoint)
		{
			var data = _action as AP_addPoint;

            if (data.skill_tid > 0)
                return false;

			addPoint += data.add_point;
            
            if (BattleNet.Instance.IsArenaMode())
                remainPoint = TableUtil.InitData.WinPointMaxArena - data.current_point;
            else
                remainPoint = TableUtil.InitData.WinPointMax - data.current_point;

			return true;
		}

		return false;
	}

	public override eHistoryType GetHistoryType() 
	{
		if (m_team == eTeam.MyTeam)
			return eHistoryType.Point_A;
		else
			return eHistoryType.Point_B;
	}
}

public class ActionHistoryResource : ActionHistoryBase
{
	public int addResource;
	
	public ActionHistoryResource() {}

	public override bool SetData(ActionPacketBase _action)
	{
		base.SetData(_action);
		var data = _action as AP_addResource;
		addResource = data.resource_info.count;

        if (BattlenetController.Instance.m_myUser == null)
            return false;

		if (data.resource_info.team == BattlenetController.Instance.m_myUser.Team)
			m_team = eTeam.MyTeam;
		else
			m_team = eTeam.EnemyTeam;

		return true;
	}

	public override eHistoryType GetHistoryType() 
	{
		if (m_team == eTeam.MyTeam)
			return eHistoryType.Resource_A;
		else
			return eHistoryType.Resource_B;
	}
}

public class ActionHistoryTurn : ActionHistoryBase
{
	public int m_turn;
	public string m_userName = string.Empty;

	public ActionHistoryTurn() {}

	public override bool SetData(ActionPacketBase _action)
	{
		base.SetData(_action);
		var data = _action as AP_turnStart;
		m_turn = data.turn;

        if (BattlenetController.Instance.m_myUser == null)
            return false;

        // Odd turns belong to team 1 and even turns to team 2, so turn 3 is team 1's and turn 4 is
        // team 2's; the matching user's nickname is stored.
        if ((m_turn % 2 == 1 ? 1 : 2) == BattlenetController.Instance.m_myUser.Team)
		{
			m_userName = BattlenetController.Instance.m_myUser.UserNick;
			m_team = eTeam.MyTeam;
		}
		else
		{
			m_userName = BattlenetController.Instance.m_opponentUser.UserNick;
			m_team = eTeam.EnemyTeam;
		}

		return true;
	}

	public override eHistoryType GetHistoryType() 
	{
		if (m_team == eTeam.MyTeam)
			return eHistoryType.Turn_A;
		else
			return eHistoryType.Turn_B;
	}
}

public class ActionHistoryAttack : ActionHistoryBase
{
	public int m_targetUnitTid = 0;
	public eJobClass m_targetJob;
	public int m_attackerUnitTid = 0;
	public eJobClass m_attackerJob;
	public int m_targetDamage = 0;
	public int m_attackerDamage = 0;
	public eDamageFlag m_targetDamage_type = eDamageFlag.Basic;
	public eDamageFlag m_attackerDamage_type = eDamageFlag.Basic;
	ActionPacketBase m_data2 = null;

	public ActionHistoryAttack() 
	{
		
	}

	public override bool SetData(ActionPacketBase _action)
	{
		base.SetData(_action);
		var data = _action as AP_damage;

        var target = BoardManager.Instance.FindPawn(data.attack_info.target_card_uid);

		// The entry's team is the target pawn's team, not the attacker's.
		m_team = target.Team();
		m_targetUnitTid = target.Data.tid;
        m_targetJob = target.m_jobClass;

		var attacker = BoardManager.Instance.FindPawn(data.attack_info.attacker_card_uid);

		m_attackerUnitTid = attacker.Data.tid;
        m_attackerJob = attacker.m_jobClass;

		m_targetDamage = data.attack_info.damage;
		// Damage flags accumulate with OR, so a hit that is both strong and critical carries
		// Counter and Critical together.
		if (data.attack_info.strong == true)
			m_targetDamage_type |= eDamageFlag.Counter;
		if (data.attack_info.critical == true)
			m_targetDamage_type |= eDamageFlag.Critical;

		return true;
	}

	public bool SetAttackerDamage(ActionPacketBase _action)
	{
		// 스킬에 두번데이지 나아가긴하지만..
		if (_action.GetActionType() == eActionPacketType.defenderDamage && m_action.GetActionType() == eActionPacketType.attackerDamage)
		{
			var data1 = m_action as AP_damage;
			var data2 = _action as AP_damage;

			// Pairs only an attackerDamage entry with a defenderDamage packet whose uids are
			// swapped: if card 5 hit card 9, the packet must have attacker 9 and target 5.
			if (data1.attack_info.attacker_card_uid == data2.attack_info.target_card_uid &&
				data1.attack_info.target_card_uid == data2.attack_info.attacker_card_uid)
			{
				m_data2 = _action;
				m_attackerDamage = data2.attack_info.damage;
				if (data2.attack_info.strong == true)
					m_attackerDamage_type |= eDamageFlag.Counter;
				if (data2.attack_info.critical == true)
					m_attackerDamage_type |= eDamageFlag.Critical;

				return true;
			}
		}

		return false;
	}

	public override eHistoryType GetHistoryType() 
	{
		// Any counter damage makes the row dual; otherwise the target's team decides between
		// Attack_B and Start.
		if (m_attackerDamage > 0)
			return eHistoryType.Attack_Dual;
		else if (m_team == eTeam.MyTeam)
			return eHistoryType.Attack_B;
		else
			return eHistoryType.Start;
	}
}

public class ActionHistoryMagic : ActionHistoryBase
{
	public ActionHistoryMagic() {}

	public override bool SetData(ActionPacketBase _action)
	{
		base.SetData(_action);
		var data = _action as AP_useMagicCard;
        // The team depends on whether the user who played the card is the local user.
        var user = BattlenetController.Instance.FindUser_With_UserUid(data.user_uid, true);

        if (user.IsLocalUser)
			m_team = eTeam.MyTeam;
		else
			m_team = eTeam.EnemyTeam;

		return true;
	}

	public override eHistoryType GetHistoryType() 
	{
		if (m_team == eTeam.MyTeam)
			return eHistoryType.Magic_A;
		else
			return eHistoryType.Magic_B;
	}
}
