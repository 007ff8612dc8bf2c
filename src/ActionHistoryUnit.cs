/*
 * Builds one unit entry for the battle action history from an action packet. It finds the unit
 * involved, records its team, card tid and job class, and composes a localized line of text.
 * SetData switches on the packet type and returns false when it cannot build a usable entry.
 * Recovery packets take two steps: SetData accepts them without setting anything, and
 * SetRecoveryData must then be called with a recovery record. GetHistoryType sorts the finished
 * entry by team.
 */
using UnityEngine;
using TBL;
using TBL.StringTable;
using static Net;
public class ActionHistoryUnit : ActionHistoryBase
{
    /// <summary>
    /// Card table tid of the unit. It comes from the pawn on the board or, for a played unit card,
    /// from the packet's card data.
    /// </summary>
    public int m_unitTid ;
    public eJobClass m_unitJob ;

    /// <summary>
    /// Only the useSkill and activateSoulItem packets set this value.
    /// </summary>
    public int skillTid;

    public string m_generalText = string.Empty;

    public override bool SetData(ActionPacketBase _action)
    {
        base.SetData(_action);
        // The switch reads the packet back through m_action after the base call, then casts it to
        // the class that matches its reported type.
        switch( m_action.GetActionType() )
        {
            case eActionPacketType.useSkill:
            {
                var use_skill = m_action as AP_useSkill;
                var pawn = BoardManager.Instance.FindPawn( use_skill.card_uid );
                // Only this case allows the pawn to be missing from the board. Team, tid and job
                // then keep their previous values, but skillTid is still recorded.
                if( pawn != null )
                {
                    m_team = pawn.Team();
                    m_unitTid = pawn.Data.tid;
                    m_unitJob = pawn.m_jobClass;
                }
                this.skillTid = use_skill.skill_tid;
                break;
            }
            case eActionPacketType.activateSoulItem:
            {
                var active_effect = m_action as AP_activateSoulItem;
                var pawn = BoardManager.Instance.FindPawn( active_effect.card_uid );
                m_team = pawn.Team();
                m_unitTid = pawn.Data.tid;
                m_unitJob = pawn.m_jobClass;

                // For a soul item, the skill recorded is the item id from the unit's card data
                // row, not a value carried in the packet.
                this.skillTid = TBL.Container<TBL.DataTable.CardManager, TBL.DataTable.Card, int>.GetData( m_unitTid ).SoulItemID;
                break;
            }
            case eActionPacketType.damage:
            {
                var damage = m_action as AP_damage;
                // The entry is about the unit that took the damage; the attacker only supplies the
                // name in the text.
                var pawn = BoardManager.Instance.FindPawn( damage.attack_info.target_card_uid );
                m_team = pawn.Team();
                m_unitTid = pawn.Data.tid;
                m_unitJob = pawn.m_jobClass;

                // An attacking card takes priority over a buff as the damage source. If neither
                // tid is positive, the entry is rejected.
                if( damage.attack_info.attacker_card_tid > 0 )
                {
                    var tabledata_buff = TBL.Container<TBL.StringTable.CardManager, TBL.StringTable.Card, int>.GetData( damage.attack_info.attacker_card_tid );
                    m_generalText = string.Format( TableUtil.GetString( 1400010006), tabledata_buff.Name, damage.attack_info.damage );
                }
                else if( damage.attack_info.buff_tid > 0 )
                {
                    var tabledata_buff = TBL.Container<TBL.StringTable.BuffManager, TBL.StringTable.Buff, int>.GetData( damage.attack_info.buff_tid );
                    // The buff name is passed through string.Format with an empty argument, which
                    // blanks out any placeholder in it before it goes into the damage line.
                    m_generalText = string.Format( TableUtil.GetString( 1400010006), string.Format( tabledata_buff.Name, string.Empty ), damage.attack_info.damage );
                }
                else
                {
                    return false;
                }

                break;
            }
            case eActionPacketType.move:
            {
                var move_ = m_action as AP_move;
                var pawn = BoardManager.Instance.FindPawn( move_.move_info.card_uid );
                m_team = pawn.Team();
                m_unitTid = pawn.Data.tid;
                m_unitJob = pawn.m_jobClass;

                // The origin is read from the pawn's current tile, so this must run before the
                // board applies the move; after that, both indices would be the same.
                var from_origin_tile = pawn.GetTile();
                var beforeX = from_origin_tile.m_x;
                var beforeZ = from_origin_tile.m_z;
                var beforeIndex = GameUtil.TileVisibleIndex( beforeX, beforeZ );
                var afterIndex = GameUtil.TileVisibleIndex( move_.move_info.x, move_.move_info.z );
                m_generalText = string.Format( TableUtil.GetString( 1400010007), beforeIndex, afterIndex );
                break;
            }
            case eActionPacketType.useUnitCard:
            {
                var useUnitCard = m_action as AP_useUnitCard;
                // A played unit card has no pawn to ask. The team comes from whether the owning
                // user is local, and tid and job come from the packet's card data.
                var bu = BattlenetController.Instance.FindUser_With_UserUid( useUnitCard.user_uid, true );
                if( bu.IsLocalUser )
                {
                    m_team = eTeam.MyTeam;
                }
                else
                {
                    m_team = eTeam.EnemyTeam;
                }
                m_unitTid = useUnitCard.card_data.tid;
                m_unitJob = SoulzData.GetJobClass( useUnitCard.card_data );
                var tileIndex = GameUtil.TileVisibleIndex( useUnitCard.x, useUnitCard.z );
                m_generalText = string.Format( TableUtil.GetString( 1400010008), tileIndex );
                break;
            }
            case eActionPacketType.addUnitBuff:
            {
                var addUnitBuff = m_action as AP_addUnitBuff;
                var pawn = BoardManager.Instance.FindPawn( addUnitBuff.target_card_uid );

                m_team = pawn.Team();
                m_unitTid = pawn.Data.tid;
                m_unitJob = pawn.m_jobClass;

                var buffdata = TBL.Container<TBL.DataTable.BuffManager, TBL.DataTable.Buff, int>.GetData( addUnitBuff.buff.buff_tid );
                // BuffType 1 and 2 choose different wordings; any other type returns false.
                if( buffdata.BuffType == 1 ) // 버프
                {
                    m_generalText = string.Format( TableUtil.GetString( 1400010009), GameUtil.GetBuffName( addUnitBuff.buff.buff_tid,addUnitBuff.buff.buff_grade ) );
                }
                else if( buffdata.BuffType == 2 ) // 디버프
                {
                    m_generalText = string.Format(  TableUtil.GetString( 1400010010),  GameUtil.GetBuffName( addUnitBuff.buff.buff_tid,addUnitBuff.buff.buff_grade  ) );
                }
                else
                {
                    return false;
                }
                break;
            }
            case eActionPacketType.dead:
            {
                var dead = m_action as AP_dead;
                var pawn = BoardManager.Instance.FindPawn( dead.card_uid );

                m_team = pawn.Team();
                m_unitTid = pawn.Data.tid;
                m_unitJob = pawn.m_jobClass;

                m_generalText = TableUtil.GetString( 1400010011);
                break;
            }
            case eActionPacketType.recovery:
            {
                // Nothing is set here; SetRecoveryData fills this entry afterwards.
                break;
            }
            default:
                return false;
        }
        return true;
    }

    /// <summary>
    /// Works only after SetData with an AP_recovery packet, because the cast below is null for any
    /// other packet. The unit and soldier count come from _recovery, while the recovery type and
    /// skill tid come from the packet. arg_1 is read only for the CARD type, as the card tid whose
    /// name is shown.
    /// </summary>
    public void SetRecoveryData( BattleNet.RecoveryData _recovery, int arg_1 )
    {
        var _actionPacket = m_action as AP_recovery;
        var pawn = BoardManager.Instance.FindPawn( _recovery.recovery_card_uid );
        m_team = pawn.Team();
        m_unitTid = pawn.Data.tid;
        m_unitJob = pawn.m_jobClass;

        var count = _recovery.recovery_soldier_count;

        // A recovery type not listed below leaves the name empty in the final text.
        string name = string.Empty;
        switch( (BattleNet.eRECOVERY_TYPE)_actionPacket.recovery.recovery_type )
        {
            case BattleNet.eRECOVERY_TYPE.ACTIVATE_CLASS:

                name = TableUtil.GetString( 102 );
                break;
            case BattleNet.eRECOVERY_TYPE.BUFF:

                name = TableUtil.GetString( 1400010013);
                break;
            case BattleNet.eRECOVERY_TYPE.CARD:{
                name = Container<TBL.StringTable.CardManager, TBL.StringTable.Card, int>.GetData( arg_1 ).Name;
                break;}
            case BattleNet.eRECOVERY_TYPE.ITEM:{

                var tabledata_card = Container<TBL.DataTable.CardManager, TBL.DataTable.Card, int>.GetData( pawn.Data.tid );
                // A unit with a soul item shows that item's name; otherwise its card's default
                // item is named.
                if( pawn.Data.soul_item > 0 )
                {
                    name = Container<TBL.StringTable.SkillAndItemManager, TBL.StringTable.SkillAndItem, int>.GetData( tabledata_card.SoulItemID ).Name;
                }
                else
                {
                    name = Container<TBL.StringTable.SkillAndItemManager, TBL.StringTable.SkillAndItem, int>.GetData( tabledata_card.DefaultItem ).Name;
                }
               
                break;}
            case BattleNet.eRECOVERY_TYPE.SKILL:

                name = Container<TBL.StringTable.SkillAndItemManager, TBL.StringTable.SkillAndItem, int>.GetData( _actionPacket.recovery.skill_tid ).Name;
                break;
        }
        // Example: a SKILL recovery of 3 soldiers fills string 1400010005 with the skill's name
        // and 3.
        m_generalText = string.Format( TableUtil.GetString( 1400010005 ), name, count );
    }

    /// <summary>
    /// MyTeam maps to Unit_A; every other team maps to Unit_B.
    /// </summary>
    public override eHistoryType GetHistoryType()
    {
        if( m_team == eTeam.MyTeam )
        {
            return eHistoryType.Unit_A;
        }
        else
        {
            return eHistoryType.Unit_B;
        }
    }
}
