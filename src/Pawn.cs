/*
 * Drives one piece on a turn-based battle grid. coSetData builds the piece from a CardData: a
 * center hero or unit model, formation troops, a squad, the status bars, and the auras and buff
 * stats the piece gives off. Stats come from three sources: the card's own buffs (m_buffStat, via
 * CalBuffStat), auras received from other pawns (m_auraBuffStat, via AddAuraBuff and then
 * CalAllAuraBuffStats), and the tile the piece stands on. Move and attack rules, animation
 * triggers and effect objects all read these values. After buffs or auras change, the
 * recalculation must run, then UpdataAuraEffect or UpdateBuffEffect, then RefreshTeamIndicator.
 */
using static BattleNet;
using Edelweiss.Coroutine;
using static Net;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using static TableUtil;
using TBL;
using TBL.DataTable;
using UnityEngine;
using SkillManager = TBL.FXTable.SkillManager;
using Action = System.Action;

public class Pawn : MonoBehaviour
{
    [SerializeField]
    public BuffStat m_buffStat = new BuffStat();//보정치를 포함한 최종 계산 스탯

    /// <summary>
    /// Guards InitOnce so that the team indicator and the EffectController are created only once,
    /// even when coSetData reuses this pawn for another card.
    /// </summary>
    private bool m_inited;

    /// <summary>
    /// Current animation state. A timer returns it to none when the trigger's duration ends. IsDead
    /// reads die from here, and SetAniTrigger refuses new triggers once it holds die.
    /// </summary>
    [SerializeField]
    private CharacterTrigger m_trigger_cur;
    /// <summary>
    /// The trigger most recently passed to SetAniTrigger. The reset timer does not clear it; only
    /// ClearLastTrigger or the next SetAniTrigger changes it. coUseSkill checks it so the skill
    /// sign does not play twice in a row.
    /// </summary>
    [SerializeField]
    private CharacterTrigger m_trigger_last;
    /// <summary>
    /// One pending reset timer shared by SetAniTrigger, SetAniTrigger_Hero and coPlaySkillAttack
    /// through WaitCoroutineUnique. It is stopped directly for hit_threat, block and die, so an
    /// earlier timer cannot clear those held states.
    /// </summary>
    private SafeCoroutine m_triggerCoroutine;
    /// <summary>
    /// Handle of the coMove interpolation started in Move. coSetData stops it first, so a reused
    /// pawn does not keep sliding toward the old card's destination.
    /// </summary>
    private SafeCoroutine m_moveCoroutine;

    [SerializeField]
    private CardData m_CardData;
    /// <summary>
    /// Added in InitOnce. FireEffect and the Self attach root both go through it, so effects need
    /// InitOnce to have run.
    /// </summary>
    private EffectController m_effectController;
    /// <summary>
    /// Attached buff effect objects keyed by buff_uid, one per uid. AddBuff and UpdateBuffEffect
    /// fill it; RemoveBuff, UpdateBuffEffect and ExplicitDestroy empty it.
    /// </summary>
    private Dictionary<int, GameObject> m_buffEffects = new Dictionary<int, GameObject>();

    /// <summary>
    /// Auras this pawn gives off. coSetData rebuilds it from the three skill slots and the card's
    /// buffs, and AddBuff and RemoveBuff extend or trim it. Entries with an ownerBuffUid of 0 count
    /// as coming from skills; the rest count as coming from buffs.
    /// </summary>
    private List<AuraData> m_auraOrg = new List<AuraData>();
    /// <summary>
    /// Auras applied to this pawn through AddAuraBuff, at most one per skillTid.
    /// CalAllAuraBuffStats sums them into m_auraBuffStat.
    /// </summary>
    private List<AuraData> m_auraBuffs = new List<AuraData>();
    /// <summary>
    /// CalAllAuraBuffStats and ClearAuraBuffs replace this object rather than update it. Between an
    /// AddAuraBuff call and the next recalculation it still holds the old totals.
    /// </summary>
    [SerializeField]
    public BuffStat m_auraBuffStat = new BuffStat();//오라 스킬 스탯 합계
    /// <summary>
    /// Visual effect entries for m_auraBuffs. UpdataAuraEffect pairs each entry with its aura by
    /// ownerUid plus skillTid.
    /// </summary>
    private List<AuraEffectData> m_auraBuffEffects = new List<AuraEffectData>();

    //AuraSkillData
    private List<AuraEffectData> m_auraEffects = new List<AuraEffectData>();
    
    /// <summary>
    /// coSetData sets this from the card table. It drives the move and attack ranges, the formation
    /// offsets, the class counters and which troop and squad models are created.
    /// </summary>
    public eJobClass m_jobClass;

    /// <summary>
    /// A hero model when HasHero is true; otherwise a unit model scaled by CenterModelScale. It
    /// comes from the pool, and coSetData keeps it only when it is a PawnHero with the same tid.
    /// </summary>
    private PawnTroopBase m_CenterTroop;
    /// <summary>
    /// Recreated on every coReloadTroops. It is also the attach root for Squad effects and the
    /// fallback when the Hero root has no hero.
    /// </summary>
    private PawnSquad m_TroopSquad;
    /// <summary>
    /// Formation troops beside the center model. The troop at list index i sits at formation offset
    /// i + 1. ResetTroopNum keeps the count in step with soldierCount.
    /// </summary>
    private List<PawnTroop> m_Troops = new List<PawnTroop>();

    [SerializeField]
    private BattleStatusFlag_N m_StatusBar;
    [SerializeField]
    private UIBattleBuffFlag m_BuffBar;
    private TeamIndicator m_TeamIndicator;

    /// <summary>
    /// True while coMove runs. GetBuffDataAll skips tile buffs during that time, because Move has
    /// already written the destination into m_CardData.
    /// </summary>
    private bool m_isMove;
    public CardData Data { get { return m_CardData; } }
    /// <summary>
    /// When not empty, replaces the four attack trigger names for the center model only. Troops and
    /// the squad still get the normal trigger.
    /// </summary>
    public string m_replaceAttackAni = string.Empty;
    /// <summary>
    /// Set to 1 while a slot-2 skill animation plays and to 2 once it ends. coRateDestroy waits
    /// while it is 1, and coSetData resets it to 0.
    /// </summary>
    public int m_rateDead = 0;//0:normal, 1:max, 2:2nd

    /// <summary>
    /// coSetData calls this every time the pawn is reused; the flag makes the second and later
    /// calls return at once.
    /// </summary>
    public void InitOnce()
    {
        if (m_inited)
        {
            return;
        }
        // The indicator and EffectController live as long as the GameObject and are shared by
        // every card this pawn later shows.
        m_TeamIndicator = SoulzFactory.Instance.CreateTeamIndicator(transform);
        m_effectController = gameObject.AddComponent<EffectController>();
        m_inited = true;
    }

    /// <summary>
    /// Rebinds this pawn to a card, reusing what it can. The troop reload spreads over several
    /// frames. The completion callback runs only at the very end, so callers must not treat the
    /// pawn as ready before it fires.
    /// </summary>
    public IEnumerator coSetData(CardData _cardData, Action _compateAction)
    {
        m_rateDead = 0;
        // A pawn taken over mid-move would otherwise finish lerping to the old destination and
        // then run coMove's selection logic for the new card.
        if (m_moveCoroutine != null)
        {
            this.StopAniTrigger();

            Util.StopSafeCoroutine(this, m_moveCoroutine);
        }

        gameObject.name = string.Format("Pawn_team{0}_uid{1}", _cardData.team, _cardData.uid);

        InitOnce();

        // The status bar is created with a flag for a positive soul_item. It is thrown away
        // whenever soul_item differs from the previous card's, and recreated below; on the first
        // card nothing is destroyed.
        if (m_StatusBar != null && m_CardData != null && m_CardData.soul_item != _cardData.soul_item)
        {
            Destroy(m_StatusBar.gameObject);
            m_StatusBar = null;
        }

        m_CardData = _cardData;

        if (m_StatusBar == null)
        {
            m_StatusBar = SoulzFactory.Instance.CreateBattleStatusFlag(
                transform,
                _cardData.soul_item > 0);
            m_StatusBar.SetTeam(Team());
        }
        eJobClass jobClass = eJobClass.None;
        // Hero cards take their job class from the base_id row; unit cards take it from their own
        // tid row.
        if (HasHero())
        {
            var t_card = TBL.Container<CardManager, Card, int>.GetData(m_CardData.base_id);
            jobClass = DataTableExtention.GetJobClass(t_card);
            // An existing center model survives only if it is a PawnHero for the same hero tid.
            // Anything else goes back to the pool.
            if (m_CenterTroop != null)
            {
                var heroTroop = m_CenterTroop as PawnHero;
                if (heroTroop != null)
                {
                    if (heroTroop.m_heroTid != m_CardData.tid)
                    {
                        SoulzPoolManager.Recycle(m_CenterTroop);
                        m_CenterTroop = null;
                    }
                }
                else
                {
                    SoulzPoolManager.Recycle(m_CenterTroop);
                    m_CenterTroop = null;
                }
            }
            if (m_CenterTroop == null)
            {
                // The hero model is created inactive (see below) and is only shown at the end of
                // this coroutine, after troops, stats and rotation are set up.
                m_CenterTroop = SoulzFactory.Instance.CreatePawnHero(m_CardData.tid, m_CardData.soul_item > 0);
                m_CenterTroop.transform.SetParent(transform, false);
                m_CenterTroop.transform.localPosition = Vector3.zero;
                m_CenterTroop.shadow.CalcRotate();
                m_CenterTroop.gameObject.SetActive(false);
            }
        }
        else
        {
            var t_card = TBL.Container<CardManager, Card, int>.GetData(m_CardData.tid);
            jobClass = DataTableExtention.GetJobClass(t_card);
            // A unit center model is always recycled and rebuilt here, since its union look and
            // job class come from the new card.
            if (m_CenterTroop != null)
            {
                SoulzPoolManager.Recycle(m_CenterTroop);
                m_CenterTroop = null;
            }
            // The union tid of the card's team selects the troop look; the formation troops use
            // the same value.
            int unionTid = BattlenetController.Instance.FindUserUnion(m_CardData.team);
            m_CenterTroop = SoulzFactory.Instance.CreatePawnTroop(unionTid, jobClass);
            m_CenterTroop.transform.SetParent(transform, false);
            m_CenterTroop.transform.localPosition = Vector3.zero;
            m_CenterTroop.transform.localScale = Vector3.one * TableUtil.Define.CenterModelScale;
            m_CenterTroop.shadow.CalcRotate();
        }

        if (m_jobClass != jobClass)
        {
            this.m_jobClass = jobClass;
        }

        m_StatusBar.SetTeam(Team());
        m_StatusBar.SetSkills(m_CardData.skill1_level, m_CardData.skill1_tid, m_CardData.skill2_level, m_CardData.skill2_tid, m_CardData.skill3_level, m_CardData.skill3_tid);
        // Class activity here still reads the previous stats, because CalBuffStat runs further
        // down. RefreshTeamIndicator at the end sets it again.
        m_StatusBar.SetJobClass(IsClassActive(), m_jobClass);
        m_StatusBar.SetHp(m_CardData.soldierCount);

        // Waits for the full troop rebuild. This coroutine is started on BoardManager rather than
        // on this pawn.
        yield return Util.StartSafeCoroutine(BoardManager.Instance, coReloadTroops());

        // If the previous card owned auras under another uid, every board-wide entry is re-keyed
        // from the old uid to the new one, so receivers keep matching them.
        if (0 < m_auraOrg.Count && m_auraOrg[0].ownerUid != m_CardData.uid)
        {
            BoardManager.Instance.ChangeAuraUid_All(m_auraOrg[0].ownerUid, m_CardData.uid);
        }
        // Rebuilt in skill-slot order, then buff-granted auras. SkillToAura returns null for
        // skills that are not player buffs or debuffs, so such slots add nothing.
        m_auraOrg.Clear();
        {
            var auraData = this.SkillToAura(m_CardData.skill1_level, m_CardData.skill1_tid);
            if (auraData != null)
            {
                m_auraOrg.Add(auraData);
            }
        }
        {
            var auraData = this.SkillToAura(m_CardData.skill2_level, m_CardData.skill2_tid);
            if (auraData != null)
            {
                m_auraOrg.Add(auraData);
            }
        }
        {
            var auraData = this.SkillToAura(m_CardData.skill3_level, m_CardData.skill3_tid);
            if (auraData != null)
            {
                m_auraOrg.Add(auraData);
            }
        }
        // The buff bar is created once per pawn and only refilled later by RefreshTeamIndicator.
        if (m_BuffBar == null)
        {
            m_BuffBar = SoulzFactory.Instance.CreateUIBattleBuffFlag(Team(), transform);
        }
        // Only buffs with a positive buff_add_skill yield an aura here; the others are ignored by
        // BuffToAura.
        foreach (var buff in m_CardData.buffs.Iter())
        {
            var auraData = BuffToAura(buff);
            if (auraData != null)
            {
                m_auraOrg.Add(auraData);
            }
        }

        // CalBuffStat runs before UpdateBuffEffect and RefreshTeamIndicator, which read
        // DoNotUnitBuff, DoNotSkill and class activity from m_buffStat. ResetTroopNum(true) then
        // recycles surplus troops at once instead of playing death animations.
        this.UpdataAuraEffect();
        this.CalBuffStat();
        this.UpdateBuffEffect();
        this.ResetTroopNum(true);
        this.RefreshTeamIndicator();
        this.SetRotate_Init();
        // For a hero this reveals the model hidden above; for a unit model it is already active.
        m_CenterTroop.gameObject.SetActive(true);

        if (_compateAction != null)
        {
            _compateAction();
        }
    }

    /// <summary>
    /// Re-keys auras received from a pawn whose uid changed. UpdataAuraEffect pairs effects with
    /// auras by ownerUid and skillTid. If only one list changed, the effect would stop matching and
    /// would be destroyed and fired again.
    /// </summary>
    public void ChangeAuraUid(ulong _preUid, ulong _changeUid)
    {
        for (int i = 0; i < m_auraBuffEffects.Count; i++)
        {
            if (m_auraBuffEffects[i].auraData.ownerUid == _preUid)
            {
                m_auraBuffEffects[i].auraData.ownerUid = _changeUid;
            }
        }
        for (int i = 0; i < m_auraBuffs.Count; i++)
        {
            if (m_auraBuffs[i].ownerUid == _preUid)
            {
                m_auraBuffs[i].ownerUid = _changeUid;
            }
        }
    }

    /// <summary>
    /// Returns null when the skill row or its buff row is missing, or when the buff is not a player
    /// buff or debuff. The aura's grade is the skill level. ownerBuffUid is left unassigned here;
    /// BuffToAura sets it for buff-granted auras.
    /// </summary>
    private AuraData SkillToAura(int _skillLevel, int _skillTid)
    {
        var skillTbl = TBL.Container<SkillAndItemManager, SkillAndItem, int>.GetData(_skillTid);
        if (skillTbl == null)
        {
            return null;
        }
        var buffTbl = TBL.Container<TBL.DataTable.BuffManager, TBL.DataTable.Buff, int>.GetData(skillTbl.Buff_ID);
        if (buffTbl == null)
        {
            return null;
        }
        if (buffTbl.BuffType == (int)eBuffType.eBUFT_PLAYERBUFF
            || buffTbl.BuffType == (int)eBuffType.eBUFT_PLAYERDEBUFF)
        {
            AuraData auraData = new AuraData();
            auraData.ownerUid = m_CardData.uid;
            auraData.skillTid = _skillTid;
            auraData.grade = _skillLevel;
            auraData.areaType = (SkillAreaType)skillTbl.AreaType;
            auraData.tblBuff = buffTbl;
            return auraData;
        }
        return null;
    }

    /// <summary>
    /// Only buffs with a positive buff_add_skill grant an aura, always at grade 0. The aura is
    /// tagged with the buff's uid so RemoveBuff can later drop it.
    /// </summary>
    private AuraData BuffToAura(BattleNet.Buff _buff)
    {
        if (_buff == null)
        {
            return null;
        }
        if (_buff.buff_add_skill <= 0)
        {
            return null;
        }
        var auraData = SkillToAura(0, _buff.buff_add_skill);
        if (auraData != null)
        {
            auraData.ownerBuffUid = _buff.buff_uid;
        }
        return auraData;
    }

    /// <summary>
    /// Returns this pawn's auras of one area type, leaving out those whose buff carries DoNotSkill.
    /// While silenced, skill-sourced entries (ownerBuffUid 0) drop out; under DoNotUnitBuff,
    /// buff-sourced ones drop out. With both set the list is empty.
    /// </summary>
    public List<AuraData> GetAuraOrg_Normal(SkillAreaType _AreaType)
    {
        var findDatas = m_auraOrg.FindAll(x => x.tblBuff.DoNotSkill <= 0 && x.areaType == _AreaType);
        if (IsDoNotSkill())
        {
            findDatas.RemoveAll(x => x.ownerBuffUid == 0);
        }
        if (IsDoNotUnitBuff())
        {
            findDatas.RemoveAll(x => x.ownerBuffUid != 0);
        }
        return findDatas;
    }

    /// <summary>
    /// Each of these three checks is true when any of the tile, own buffs or received auras sets
    /// the stat. GetTile must find a tile at the card's coordinates.
    /// </summary>
    public bool IsHideAwaken()
    {
        return GetTile().GetBuffStatValue(StatType.HideAwaken) > 0f || m_buffStat.HideAwaken > 0 || m_auraBuffStat.HideAwaken > 0;
    }

    public bool IsDoNotSkill()
    {
        return GetTile().GetBuffStatValue(StatType.DoNotSkill) > 0f || m_buffStat.DoNotSkill > 0 || m_auraBuffStat.DoNotSkill > 0;
    }

    public bool IsDoNotUnitBuff()
    {
        return GetTile().GetBuffStatValue(StatType.DoNotUnitBuff) > 0f || m_buffStat.DoNotUnitBuff > 0 || m_auraBuffStat.DoNotUnitBuff > 0;
    }

    /// <summary>
    /// Gods_Shield counts only while the pawn is not silenced, because HasSkill returns false under
    /// DoNotSkill.
    /// </summary>
    public bool IsNonTacticTarget()
    {
        return HasSkill(eSkillTid.Gods_Shield) || GetBuffStatValue(StatType.NonTacticTarget) > 0f;
    }

    /// <summary>
    /// Returns the first own aura whose buff carries DoNotSkill, or null. Unlike GetAuraOrg_Normal,
    /// the filters read only m_buffStat (not tile or aura values), and no area type is checked.
    /// </summary>
    public AuraData GetAuraOrg_DoNotSkill()
    {
        var findData = m_auraOrg.FindAll(x => x.tblBuff.DoNotSkill > 0);
        if (m_buffStat.DoNotSkill > 0)
        {
            findData.RemoveAll(x => x.ownerBuffUid == 0);
        }
        if (m_buffStat.DoNotUnitBuff > 0)
        {
            findData.RemoveAll(x => x.ownerBuffUid != 0);
        }

        if (0 < findData.Count)
        {
            return findData[0];
        }
        return null;
    }

    /// <summary>
    /// Finds which buff causes immobility. It checks card buffs, then received auras, then the
    /// tile, and returns the first buff id found, or -1 when none applies.
    /// </summary>
    public int GetBuffTid_DoNotMove()
    {
        //입결
        var findBuff = m_CardData.buffs.Find(x => TBL.Container<TBL.DataTable.BuffManager, TBL.DataTable.Buff, int>.GetData(x.buff_tid).DoNotMove > 0);
        if (findBuff != null)
        {
            return findBuff.buff_tid;
        }
        //오라
        var findAura = m_auraBuffs.Find(x => x.tblBuff.DoNotMove > 0);
        if (findAura != null)
        {
            return findAura.tblBuff.ID;
        }
        //지역
        var findStatBuff = this.GetTile().GetBuffStatHasBuff(StatType.DoNotMove);
        if (findStatBuff != null)
        {
            return findStatBuff.buff_tid;
        }
        return -1;
    }

    /// <summary>
    /// Same priority as GetBuffTid_DoNotMove (card buffs, received auras, tile), applied to
    /// DoNotAttack.
    /// </summary>
    public int GetBuffTid_DoNotAttack()
    {
        //입결
        var findBuff = m_CardData.buffs.Find(x => TBL.Container<TBL.DataTable.BuffManager, TBL.DataTable.Buff, int>.GetData(x.buff_tid).DoNotAttack > 0);
        if (findBuff != null)
        {
            return findBuff.buff_tid;
        }
        //오라
        var findAura = m_auraBuffs.Find(x => x.tblBuff.DoNotAttack > 0);
        if (findAura != null)
        {
            return findAura.tblBuff.ID;
        }
        //지역
        var findStatBuff = this.GetTile().GetBuffStatHasBuff(StatType.DoNotAttack);
        if (findStatBuff != null)
        {
            return findStatBuff.buff_tid;
        }
        return -1;
    }

    /// <summary>
    /// Received auras are deduplicated by skillTid alone, whoever owns them. A higher grade
    /// replaces the held one; an equal or lower grade is dropped. For example, holding grade 2, a
    /// grade 3 copy replaces it and another grade 2 copy is ignored. Stats are not recalculated
    /// here; CalAllAuraBuffStats must follow.
    /// </summary>
    public void AddAuraBuff(AuraData _newData)
    {
        //block area
        if (this.GetBuffStatValue(StatType.BlockTile) > 0f)
        {
            // Reached when the pawn's tile has BlockTile. GetBuffStatValue has no BlockTile case,
            // so only the tile's value decides (unless DoNotTileBuff zeroes it), and no aura is
            // stored.
            return;
        }

        var findData = m_auraBuffs.Find(x => x.skillTid == _newData.skillTid);
        if (findData != null)
        {
            if (findData.grade < _newData.grade)
            {
                m_auraBuffs.Remove(findData);
                m_auraBuffs.Add(_newData);
            }
        }
        else
        {
            m_auraBuffs.Add(_newData);
        }
    }

    /// <summary>
    /// Applies AddAuraBuff in list order, so the highest grade per skill wins within one list as
    /// well.
    /// </summary>
    public void AddAuraBuffs(List<AuraData> _dataList)
    {
        foreach (var data in _dataList.Iter())
        {
            this.AddAuraBuff(data);
        }
    }

    /// <summary>
    /// Rebuilds the aura total from m_auraBuffs. Auras whose buff carries DoNotUnitBuff are added
    /// first and the rest after, the same order CalBuffStat uses; each aura is counted exactly
    /// once.
    /// </summary>
    public void CalAllAuraBuffStats()
    {
        m_auraBuffStat = new BuffStat();

        foreach (var aura in m_auraBuffs.Iter())
        {
            if (aura.tblBuff.DoNotUnitBuff <= 0)
            {
                continue;
            }
            var newBuff = BuffStat.Create(aura.tblBuff, aura.grade);
            m_auraBuffStat.AddValue(newBuff);
        }
        foreach (var aura in m_auraBuffs.Iter())
        {
            if (aura.tblBuff.DoNotUnitBuff > 0)
            {
                continue;
            }

            var newBuff = BuffStat.Create(aura.tblBuff, aura.grade);
            m_auraBuffStat.AddValue(newBuff);
        }
    }
    /// <summary>
    /// Keeps one looping visual per own aura skill that has an AuraEffectID. Missing ones are
    /// fired. Ones whose skill no longer passes the silence and DoNotUnitBuff filters are
    /// destroyed. For example, once silenced, every skill-sourced aura leaves the list and loses
    /// its effect, while buff-granted auras keep theirs.
    /// </summary>
    public void SkillEffectCheck()
    {
        // A copy, so the filtering below never changes m_auraOrg itself.
        var auraDatas = new List<AuraData>(m_auraOrg);
        if (IsDoNotSkill())
        {
            auraDatas.RemoveAll(x => x.ownerBuffUid == 0);
        }
        if (IsDoNotUnitBuff())
        {
            auraDatas.RemoveAll(x => x.ownerBuffUid != 0);
        }
        foreach (var aura in auraDatas.Iter())
        {
            var skillTbl = Container<SkillManager, TBL.FXTable.Skill, int>.GetData(aura.skillTid);
            if (skillTbl.AuraEffectID > 0)
            {
                // Effects are keyed by skillTid only, so two own auras from the same skill share
                // one visual.
                var findEffect = this.m_auraEffects.Exists(x => x.auraData.skillTid == aura.skillTid);
                if (findEffect == false)
                {
                    this.m_auraEffects.Add(new AuraEffectData
                    {
                        auraData = aura,
                        effect = this.m_effectController.FireEffect(skillTbl.AuraEffectID),
                        initEffect = true,
                    });
                }
            }
        }
        var removeEffects = new List<AuraEffectData>();
        foreach (var effect in this.m_auraEffects.Iter())
        {
            if (auraDatas.Exists(x => x.skillTid == effect.auraData.skillTid) == false)
            {
                removeEffects.Add(effect);
            }
        }
        foreach (var effect in removeEffects.Iter())
        {
            UnityEngine.Object.Destroy(effect.effect);
            this.m_auraEffects.Remove(effect);
        }
    }
    /// <summary>
    /// Syncs m_auraBuffEffects with m_auraBuffs, matching entries by ownerUid plus skillTid.
    /// Returns the auras that got a new entry in this call, so callers can react to freshly applied
    /// auras.
    /// </summary>
    public List<AuraData> UpdataAuraEffect()
    {
        this.SkillEffectCheck();

        var removeAuraEffects = new List<AuraEffectData>();
        for (int i = 0; i < m_auraBuffEffects.Count; i++)
        {
            var auraBuffEffect = m_auraBuffEffects[i];
            // An effect that was fired and later destroyed compares equal to null in Unity. It is
            // fired again while its aura remains; otherwise the entry is dropped. Entries still
            // waiting for a delayed start have initEffect false and are left alone.
            if (auraBuffEffect.effect == null && auraBuffEffect.initEffect)
            {
                var findAuraBuff = m_auraBuffs.Find(x => x.ownerUid == auraBuffEffect.auraData.ownerUid && x.skillTid == auraBuffEffect.auraData.skillTid);
                if (findAuraBuff != null)
                {
                    m_auraBuffEffects[i].effect = this.FireBuffEffect(findAuraBuff.tblBuff);
                }
                else
                {
                    removeAuraEffects.Add(auraBuffEffect);
                }
            }
        }
        foreach (var effect in removeAuraEffects)
        {
            UnityEngine.Object.Destroy(effect.effect);
            m_auraBuffEffects.Remove(effect);
        }
        removeAuraEffects.Clear();

        var updateAuraBuffs = new List<AuraData>();
        
        foreach (var buff in m_auraBuffs.Iter())
        {
            var exist = m_auraBuffEffects.Exists(x => x.auraData.ownerUid == buff.ownerUid && x.auraData.skillTid == buff.skillTid);
            if (exist == false)
            {
                // A Menace aura puts the pawn into the threatened pose as soon as it arrives.
                if (buff.skillTid == (int)eSkillTid.Menace)
                {
                    this.SetAniTrigger(CharacterTrigger.hit_threat);
                }

                var EffectData = new AuraEffectData();
                EffectData.auraData = buff;
                m_auraBuffEffects.Add(EffectData);
                var skillTbl = TBL.Container<SkillManager, TBL.FXTable.Skill, int>.GetData(buff.skillTid);
                // With a start delay the effect is fired by a timer. The callback first checks
                // that the entry is still listed, since the aura may be removed during the delay.
                if (skillTbl.SkillStart_Duration > 0f)
                {
                    EffectData.initEffect = false;
                    SoulzUnityExtention.WaitCoroutine(this, skillTbl.SkillStart_Duration, () =>
                    {
                        if (EffectData != null && this.m_auraBuffEffects.Contains(EffectData))
                        {
                            EffectData.effect = this.FireBuffEffect(buff.tblBuff);
                            EffectData.initEffect = true;
                        }
                    });
                }
                else
                {
                    EffectData.effect = this.FireBuffEffect(buff.tblBuff);
                    EffectData.initEffect = true;
                }


                // Only auras that had no entry before this call are returned.
                updateAuraBuffs.Add(buff);
            }
        }

        // Entries whose aura is gone, including delayed ones not yet fired, are destroyed and
        // dropped.
        foreach (var buffEffect in m_auraBuffEffects.Iter())
        {
            var exist = m_auraBuffs.Exists(x => x.ownerUid == buffEffect.auraData.ownerUid && x.skillTid == buffEffect.auraData.skillTid);
            if (exist == false)
            {
                removeAuraEffects.Add(buffEffect);
            }
        }
        foreach (var effect in removeAuraEffects)
        {
            UnityEngine.Object.Destroy(effect.effect);
            m_auraBuffEffects.Remove(effect);
        }
        //공포 UpdateAura...
        if (m_trigger_cur == CharacterTrigger.hit_threat)
        {
            var exist = m_auraBuffs.Exists(x => x.skillTid == (int)eSkillTid.Menace);
            if (exist == false)
            {
                this.SetAniTrigger(CharacterTrigger.init);
            }
        }
        return updateAuraBuffs;
    }

    /// <summary>
    /// Lets coUseSkill play the skill sign again for the next skill, even if the last trigger was
    /// skill.
    /// </summary>
    public void ClearLastTrigger()
    {
        m_trigger_last = CharacterTrigger.none;
    }

    /// <summary>
    /// Drops received auras and their totals, but not m_auraBuffEffects. A following
    /// UpdataAuraEffect destroys those effects, since they no longer match any aura.
    /// </summary>
    public void ClearAuraBuffs()
    {
        m_auraBuffs.Clear();
        m_auraBuffStat = new BuffStat();
    }

    /// <summary>
    /// Grows or trims the formation over MaxModel - 1 slots to MinimumTroop plus soldierCount
    /// divided by TroopPerModel. For example, with num 3 and MaxModel 6, slots 0 to 2 get a troop
    /// if missing and any troop in slots 3 and 4 is removed. _immediate sends removed troops
    /// straight to the pool; otherwise they play Dead. Troops that stay are not repositioned.
    /// </summary>
    private void ResetTroopNum(bool _immediate)
    {
        // Unity's overloaded equality makes this true for a destroyed component, so a call that
        // arrives after the pawn is gone does nothing.
        if (this == null)
        {
            return;
        }
        

        // Same count formula as coReloadTroops, so a reload followed by this call leaves the count
        // unchanged.
        int num = TableUtil.Define.MinimumTroop + Mathf.CeilToInt(m_CardData.soldierCount / TableUtil.Define.TroopPerModel);
        var unionTid = BattlenetController.Instance.FindUserUnion(m_CardData.team);

        List<PawnTroop> _remove = new List<PawnTroop>();
        for (int i = 0; i < TableUtil.Define.MaxModel - 1; i++)
        {
            if (num > i && num > 0)
            {
                // Only ever appends. Since slot i is filled only after slots 0 to i-1 exist, list
                // index and formation slot stay equal.
                if (m_Troops.Count <= i)
                {
                    var troop = SoulzFactory.Instance.CreatePawnTroop(unionTid, m_jobClass);
                    troop.transform.SetParent(transform, false);
                    troop.transform.localPosition = BattlenetController.Instance.GetFormationOffset(m_jobClass, i + 1);
                    troop.transform.localRotation = m_CenterTroop.transform.localRotation;
                    troop.shadow.CalcRotate();
                    troop.name = Util.Format("{0}_{1}", i + 1, troop.name);
                    m_Troops.Add(troop);
                }
            }
            else if (m_Troops.Count > i)
            {
                // Collected by index first, so every index still refers to the list as it was
                // before any removal.
                _remove.Add(m_Troops[i]);
            }
        }
        foreach (var arrayIndex in _remove.Iter())
        {
            m_Troops.Remove(arrayIndex);

            {
                if(arrayIndex==null)
                {
                    continue;
                }

                if (_immediate)
                {
                    SoulzPoolManager.Recycle(arrayIndex);
                }
                else
                {
                    arrayIndex.Dead();
                }
            }
        }
        // The status bar shows the raw soldierCount, not the troop count.
        if (m_StatusBar != null)
        {
            m_StatusBar.SetHp(m_CardData.soldierCount);
        }
    }

    /// <summary>
    /// Recycles every troop and the squad, then builds the formation from scratch. It yields a
    /// frame whenever 100000 DateTime ticks (10 ms, one tick being 100 ns) have passed. Unlike
    /// ResetTroopNum, it creates a troop for every one of the MaxModel - 1 slots and at once
    /// recycles the ones at or beyond num.
    /// </summary>
    IEnumerator coReloadTroops()
    {
        float waitTick = 100000;
        var loopTick = DateTime.UtcNow.Ticks + waitTick;
        foreach (var troop in m_Troops.Iter())
        {
            if (DateTime.UtcNow.Ticks >= loopTick)
            {
                loopTick = DateTime.UtcNow.Ticks + waitTick;
                yield return null;
            }
            if (troop != null)
            {
                SoulzPoolManager.Recycle(troop);
            }
        }
        m_Troops.Clear();
        if (m_TroopSquad != null)
        {
            // The squad is destroyed rather than pooled, and a new one is made for the current job
            // class.
            Destroy(m_TroopSquad.gameObject);
        }
        m_TroopSquad = SoulzFactory.Instance.CreatePawnSquad(m_jobClass);
        m_TroopSquad.transform.SetParent(transform, false);

        int num = TableUtil.Define.MinimumTroop + Mathf.CeilToInt(m_CardData.soldierCount / TableUtil.Define.TroopPerModel);
        var unionTid = BattlenetController.Instance.FindUserUnion(m_CardData.team);
        for (int i = 0; i < TableUtil.Define.MaxModel - 1; i++)
        {
            if (DateTime.UtcNow.Ticks >= loopTick)
            {
                loopTick = DateTime.UtcNow.Ticks + waitTick;
                yield return null;
            }
            var troop = SoulzFactory.Instance.CreatePawnTroop(unionTid, m_jobClass);
            troop.transform.SetParent(transform, false);
            troop.transform.localPosition = BattlenetController.Instance.GetFormationOffset(m_jobClass, i + 1);
            troop.transform.localRotation = m_CenterTroop.transform.localRotation;
            troop.shadow.CalcRotate();
            troop.name = Util.Format("{0}_{1}", i + 1, troop.name);
            // A troop is kept only for slots below num; the rest go straight back to the pool.
            if (num > i && num > 0)
            {
                m_Troops.Add(troop);
            }
            else
            {
                SoulzPoolManager.Recycle(troop);
            }
        }
    }

    /// <summary>
    /// Maps the card's raw team through BattlenetController into eTeam. Move, attack and UI checks
    /// compare these mapped values, while RefreshTeamIndicator compares the raw team.
    /// </summary>
    public eTeam Team()
    {
        return BattlenetController.Instance.WhereTeam(m_CardData.team);
    }

    public bool HasHero()
    {
        return DefineValue.IsHero(m_CardData.tid);
    }

    public bool HasUnit()
    {
        return DefineValue.IsUnit(m_CardData.soldier_tid);
    }

    /// <summary>
    /// A couple is a hero card that also carries a unit in soldier_tid. IsClassActive uses it as
    /// the default for class activation.
    /// </summary>
    public bool IsCouple()
    {
        return HasHero() && HasUnit();
    }

    /// <summary>
    /// Sums ActivateSameClass from own buffs and received auras (the tile is not included). A
    /// positive total forces the class bonus on, a negative one forces it off, and zero falls back
    /// to IsCouple. For example, +1 from a buff and -1 from an aura give 0, so a couple is active
    /// and a lone hero is not.
    /// </summary>
    public bool IsClassActive()
    {
        if (m_buffStat.ActivateSameClass + m_auraBuffStat.ActivateSameClass > 0)
        {
            return true;
        }
        else if (m_buffStat.ActivateSameClass + m_auraBuffStat.ActivateSameClass < 0)
        {
            return false;
        }
        else
        {
            return IsCouple();
        }
    }

    public CharacterTrigger GetAniTrigger()
    {
        return m_trigger_cur;
    }

    public bool IsDead()
    {
        return m_trigger_cur == CharacterTrigger.die;
    }

    /// <summary>
    /// Plays a trigger on troops, center model and squad, and returns the longest of their
    /// durations for callers to wait on. A dead pawn ignores every trigger. block is accepted only
    /// from none or combat, so a hit during an attack or move does not interrupt it, and a repeated
    /// block is ignored.
    /// </summary>
    public float SetAniTrigger(CharacterTrigger trigger)
    {
        if (IsDead())
        {
            return 0f;
        }
        if (trigger == CharacterTrigger.block && m_trigger_cur != CharacterTrigger.none && m_trigger_cur != CharacterTrigger.combat)
        {
            return 0f;
        }
        if (trigger == CharacterTrigger.block && m_trigger_cur == CharacterTrigger.block)
        {
            return 0f;
        }
        m_trigger_cur = trigger;
        // m_trigger_last keeps this trigger after the timer below resets m_trigger_cur.
        m_trigger_last = m_trigger_cur;
        float duration = 0f;
        float duration_c = 0f;
        float duration_s = 0f;

        // Each live troop overwrites duration, so the value kept is the last living troop's.
        foreach (var troop in m_Troops.Iter())
        {
            if (troop.m_isDie)
            {
                continue;
            }
            duration = troop.SetAniTrigger(trigger);
        }

        if (m_CenterTroop != null)
        {
            // Attack triggers of all four kinds are swapped for m_replaceAttackAni on the center
            // model when it is set.
            if (string.IsNullOrEmpty(m_replaceAttackAni) == false && (trigger == CharacterTrigger.attack || trigger == CharacterTrigger.attack_hard || trigger == CharacterTrigger.attack_long || trigger == CharacterTrigger.attack_long_hard))
            {
                duration_c = m_CenterTroop.SetAniTrigger(m_replaceAttackAni);
            }
            else
            {
                duration_c = m_CenterTroop.SetAniTrigger(trigger);
            }
        }
        if (m_TroopSquad != null)
        {
            duration_s = m_TroopSquad.SetAniTrigger(trigger);
        }

        float maxDuration = Mathf.Max(new float[] { duration, duration_c, duration_s });
        // Threat, block and die are held states: the pending reset timer is stopped so they stay
        // until something replaces them. Any other trigger schedules a reset to none after
        // maxDuration. That reset restores the threatened pose if a Menace aura is still present
        // and the pawn is alive.
        if (m_trigger_cur == CharacterTrigger.hit_threat ||
            m_trigger_cur == CharacterTrigger.block ||
            m_trigger_cur == CharacterTrigger.die)
        {
            if (m_triggerCoroutine != null && m_triggerCoroutine.IsRunning)
            {
                m_triggerCoroutine.Stop();
            }
        }
        else
        {
            SoulzUnityExtention.WaitCoroutineUnique(this, ref this.m_triggerCoroutine, maxDuration, () =>
            {
                m_trigger_cur = CharacterTrigger.none;
                if (this.HasAuraBuff(eSkillTid.Menace))
                {
                    if (IsDead() == false)
                    {
                        this.SetAniTrigger(CharacterTrigger.hit_threat);
                    }
                }
            });
        }

        return maxDuration;
    }

    /// <summary>
    /// Plays a named trigger on the center model only, without changing m_trigger_cur. After its
    /// duration, the pawn returns to hit_threat under Menace if no other trigger took over
    /// meanwhile; otherwise it goes to none. m_CenterTroop must exist.
    /// </summary>
    public float SetAniTrigger_Hero(string _trigger)
    {
        var preTrigger = this.m_trigger_cur;
        float duration_c = m_CenterTroop.SetAniTrigger(_trigger);

        SoulzUnityExtention.WaitCoroutineUnique(this, ref this.m_triggerCoroutine, duration_c, () =>
         {
             if (this.HasAuraBuff(eSkillTid.Menace) && preTrigger == m_trigger_cur && IsDead() == false)
             {
                 this.SetAniTrigger(CharacterTrigger.hit_threat);
             }
             else
             {
                 m_trigger_cur = CharacterTrigger.none;
             }
         }); return duration_c;
    }

    /// <summary>
    /// Named trigger for troops and squad only. The returned duration is the last living troop's;
    /// the squad's is ignored, and m_trigger_cur is left untouched.
    /// </summary>
    public float SetAniTrigger_Troops(string _trigger)
    {
        float duration_t = 0f;
        foreach (var troop in m_Troops.Iter())
        {
            if (troop.m_isDie)
            {
                continue;
            }
            duration_t = troop.SetAniTrigger(_trigger);
        }
        if (m_TroopSquad != null)
        {
            m_TroopSquad.SetAniTrigger(_trigger);
        }
        return duration_t;
    }

    /// <summary>
    /// Applies a world-space yaw to every model and recomputes shadows. SetRotate_Init later
    /// returns them to the pawn's own facing.
    /// </summary>
    public void SetRotate(float _angle)
    {
        foreach (var troop in m_Troops.Iter())
        {
            troop.transform.rotation = Quaternion.AngleAxis(_angle, Vector3.up);
            troop.shadow.CalcRotate();
        }
        if (m_CenterTroop != null)
        {
            m_CenterTroop.transform.rotation = Quaternion.AngleAxis(_angle, Vector3.up);
            m_CenterTroop.shadow.CalcRotate();
        }
        if (m_TroopSquad != null)
        {
            m_TroopSquad.transform.rotation = Quaternion.AngleAxis(_angle, Vector3.up);
        }
    }

    /// <summary>
    /// Zero local yaw for all models, so they face whatever the pawn transform faces. Called on
    /// setup and when animations stop.
    /// </summary>
    public void SetRotate_Init()
    {
        foreach (var troop in m_Troops.Iter())
        {
            troop.transform.localRotation = Quaternion.AngleAxis(0, Vector3.up);
            troop.shadow.CalcRotate();
        }
        if (m_CenterTroop != null)
        {
            m_CenterTroop.transform.localRotation = Quaternion.AngleAxis(0, Vector3.up);
            m_CenterTroop.shadow.CalcRotate();
        }
        if (m_TroopSquad != null)
        {
            m_TroopSquad.transform.localRotation = Quaternion.AngleAxis(0, Vector3.up);
        }
    }

    /// <summary>
    /// Blocked by DoNotMove on the tile, on own buffs or on received auras, or when this turn's
    /// move is used up.
    /// </summary>
    public bool CanMove()
    {
        if (GetTile().GetBuffStatValue(StatType.DoNotMove) > 0f)
        {
            return false;
        }
        if (m_buffStat.DoNotMove > 0)
        {
            return false;
        }
        if (m_auraBuffStat.DoNotMove > 0)
        {
            return false;
        }
        if (IsMoveTurn() == false)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// True when at least one tile in move range passes IsMoveTile.
    /// </summary>
    public bool CanMoveEnable()
    {
        if (CanMove() == false)
        {
            return false;
        }

        var tiles = BoardManager.Instance.FindAroundTile(GetRange_Move(), m_CardData.x, m_CardData.z);

        return tiles.Exists(x =>
        {
            var result = true;
            return IsMoveTile(x) == result;
        });
    }

    /// <summary>
    /// Tiles within move range that pass IsMoveTile, or an empty list when the pawn cannot move.
    /// </summary>
    public List<Tile_N> CollectMoveEnableTiles()
    {
        if (CanMove() == false)
        {
            return new List<Tile_N>();
        }

        var tiles = BoardManager.Instance.FindAroundTile(GetRange_Move(), m_CardData.x, m_CardData.z);
        tiles=tiles.FindAll(x =>
        {
            var result = true;
            return IsMoveTile(x) == result;
        });
        return tiles.FindAll(x =>
        {
            var result = true;
            return IsMoveTile(x) == result;
        });
    }

    /// <summary>
    /// Same three sources as CanMove, using DoNotAttack, plus the per-turn attack limit.
    /// </summary>
    public bool CanAttack()
    {
        if (GetTile().GetBuffStatValue(StatType.DoNotAttack) > 0f)
        {
            return false;
        }
        if (m_buffStat.DoNotAttack > 0)
        {
            return false;
        }
        if (m_auraBuffStat.DoNotAttack > 0)
        {
            return false;
        }
        if (IsAttackTurn() == false)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Same as CanAttack without the turn check, so a pawn that already attacked this turn can
    /// still strike back.
    /// </summary>
    public bool CanCounterAttack()
    {
        if (GetTile().GetBuffStatValue(StatType.DoNotAttack) > 0f)
        {
            return false;
        }
        if (m_buffStat.DoNotAttack > 0)
        {
            return false;
        }
        if (m_auraBuffStat.DoNotAttack > 0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// attackTurn holds the turn of the last attack; attacking is allowed again only in a later
    /// turn. For example, attackTurn 5 gives false in turn 5 and true in turn 6.
    /// </summary>
    public bool IsAttackTurn()
    {
        return m_CardData.attackTurn < BattlenetController.Instance.GetTurnNumber();
    }

    public bool CanAttackEnable()
    {
        if (CanAttack() == false)
        {
            return false;
        }
        var tiles = BoardManager.Instance.FindAroundTile(GetRange_Attack(), m_CardData.x, m_CardData.z);
        return tiles.Exists(x =>
        {
            var result = true;
            return IsAttackTile(x) == result;
        });
    }

    public List<Tile_N> CollectAttackEnableTiles()
    {
        if (CanAttack() == false)
        {
            return new List<Tile_N>();
        }
        var tiles = BoardManager.Instance.FindAroundTile(GetRange_Attack(), m_CardData.x, m_CardData.z);
        return tiles.FindAll(x =>
        {
            bool result = true;
            return IsAttackTile(x) == result;
        });
    }

    /// <summary>
    /// A tile is attackable when it is not blocked and holds a pawn whose Team() is EnemyTeam
    /// within attack range, while this pawn may attack. Beyond ct_Long range, a straight-line shot
    /// is also stopped by a BlockTile buff on any tile strictly between the two. Targets off the
    /// pawn's row and column skip that check.
    /// </summary>
    public bool IsAttackTile(Tile_N _tile)
    {
        //block area
        if (_tile.GetBuffStatValue(StatType.BlockTile) > 0f)
        {
            return false;
        }

        var pawn = _tile.GetPawn();
        // Range is measured to the occupant's coordinates, which equal the tile's.
        if (pawn != null && pawn.Team() == eTeam.EnemyTeam && CanAttack() && IsAroundAttack(pawn.Data.x, pawn.Data.z))
        {
            if (this.GetRange_Attack() > (int)eCastType.ct_Long)
            {
                if (Data.x == _tile.m_x)
                {
                    // For example, from z 1 to a target at z 4, zGap is 3 and the tiles at z 2 and
                    // 3 are checked. A gap of 1 needs no check.
                    int zGap = _tile.m_z - Data.z;
                    if (zGap > 1)
                    {
                        for (int i = 1; i < zGap; i++)
                        {
                            int z = Data.z + i;
                            if (BoardManager.Instance.FindTile(Data.x, z).GetBuffStatHasBuff(StatType.BlockTile) != null)
                            {
                                return false;
                            }
                        }
                    }
                    else if (zGap < -1)
                    {
                        for (int i = -1; i > zGap; i--)
                        {
                            int z = Data.z + i;
                            if (BoardManager.Instance.FindTile(Data.x, z).GetBuffStatHasBuff(StatType.BlockTile) != null)
                            {
                                return false;
                            }
                        }
                    }
                }
                else if (Data.z == _tile.m_z)
                {
                    int xGap = _tile.m_x - Data.x;
                    if (xGap > 1)
                    {
                        for (int i = 1; i < xGap; i++)
                        {
                            int x = Data.x + i;
                            if (BoardManager.Instance.FindTile(x, Data.z).GetBuffStatHasBuff(StatType.BlockTile) != null)
                            {
                                return false;
                            }
                        }
                    }
                    else if (xGap < -1)
                    {
                        for (int i = -1; i > xGap; i--)
                        {
                            int x = Data.x + i;
                            if (BoardManager.Instance.FindTile(x, Data.z).GetBuffStatHasBuff(StatType.BlockTile) != null)
                            {
                                return false;
                            }
                        }
                    }
                }
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// An empty reachable tile is valid. An ally-occupied tile is valid only with
    /// Relieving_Position, which HasSkill denies while silenced. Any other occupant makes the tile
    /// invalid. Blocked tiles and paths crossed by an obstacle are rejected first.
    /// </summary>
    public bool IsMoveTile(Tile_N _tile)
    {
        //block area
        if (_tile.GetBuffStatValue(StatType.BlockTile) > 0f)
        {
            return false;
        }

        if (CanMove() && IsAroundMove(_tile.m_x, _tile.m_z))
        {
            //이동 방해
            if (HasLongMoveObstacle(_tile))
            {
                return false;
            }
            var pawn = _tile.GetPawn();
            if (pawn == null)
            {
                return true;
            }
            if (pawn != null && pawn.Team() == eTeam.MyTeam)
            {
                if (this.HasSkill(eSkillTid.Relieving_Position))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Walks the straight row or column from the target back toward the pawn, excluding both ends.
    /// Reports a blocked tile or a pawn of another team. For example, pawn at (1,1) and target at
    /// (1,4): tiles (1,3) and (1,2) are checked. Targets not on the same row or column return
    /// false, and missing tiles are skipped.
    /// </summary>
    public bool HasLongMoveObstacle(Tile_N _tile)
    {
        int i_x = _tile.m_x;
        int i_z = _tile.m_z;
        if (i_x == Data.x)
        {
            if (i_z > Data.z)
            {
                i_z--;
                for (; i_z > Data.z; i_z--)
                {
                    Tile_N tile = BoardManager.Instance.FindTile(i_x, i_z);
                    if (tile != null)
                    {
                        if (tile.GetBuffStatValue(StatType.BlockTile) > 0f)
                        {
                            return true;
                        }

                        var pawn = tile.GetPawn();
                        if (pawn != null && pawn.Team() != this.Team())
                        {
                            return true;
                        }
                    }
                }
            }
            else if (i_z < Data.z)
            {
                i_z++;
                for (; i_z < Data.z; i_z++)
                {
                    Tile_N tile = BoardManager.Instance.FindTile(i_x, i_z);
                    if (tile != null)
                    {
                        if (tile.GetBuffStatValue(StatType.BlockTile) > 0f)
                        {
                            return true;
                        }

                        var pawn = tile.GetPawn();
                        if (pawn != null && pawn.Team() != this.Team())
                        {
                            return true;
                        }
                    }
                }
            }
        }
        else if (i_z == Data.z)
        {
            if (i_x > Data.x)
            {
                i_x--;
                for (; i_x > Data.x; i_x--)
                {
                    Tile_N tile = BoardManager.Instance.FindTile(i_x, i_z);
                    if (tile != null)
                    {
                        if (tile.GetBuffStatValue(StatType.BlockTile) > 0f)
                        {
                            return true;
                        }

                        var pawn = tile.GetPawn();
                        if (pawn != null && pawn.Team() != this.Team())
                        {
                            return true;
                        }
                    }
                }
            }
            else if (i_x < Data.x)
            {
                i_x++;
                for (; i_x < Data.x; i_x++)
                {
                    Tile_N tile = BoardManager.Instance.FindTile(i_x, i_z);
                    if (tile != null)
                    {
                        if (tile.GetBuffStatValue(StatType.BlockTile) > 0f)
                        {
                            return true;
                        }

                        var pawn = tile.GetPawn();
                        if (pawn != null && pawn.Team() != this.Team())
                        {
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Same rule as IsAttackTurn, using moveTurn.
    /// </summary>
    public bool IsMoveTurn()
    {
        return m_CardData.moveTurn < BattlenetController.Instance.GetTurnNumber();
    }

    /// <summary>
    /// The tile at the card's current coordinates. During a move these already hold the
    /// destination.
    /// </summary>
    public Tile_N GetTile()
    {
        return BoardManager.Instance.FindTile(m_CardData.x, m_CardData.z);
    }

    /// <summary>
    /// Range codes are eCastType values passed to Util.IsAround. A Rider with class activity uses
    /// the charge range, and classes other than Rider, Archer and Spear return 0.
    /// </summary>
    public int GetRange_Move()
    {
        switch (m_jobClass)
        {
            case eJobClass.Rider:
                if (IsClassActive())
                {
                    return (int)eCastType.ct_RiderCharge;
                }
                else
                {
                    return (int)eCastType.ct_RidgerMove;
                }
            case eJobClass.Archer:
                return (int)eCastType.ct_Short;
            case eJobClass.Spear:
                return (int)eCastType.ct_Short;
        }
        return 0;
    }

    /// <summary>
    /// Only Archers change attack range with class activity. Classes other than the three return 0.
    /// </summary>
    public int GetRange_Attack()
    {
        switch (m_jobClass)
        {
            case eJobClass.Rider:
                return (int)eCastType.ct_Short;
            case eJobClass.Archer:
                if (IsClassActive())
                {
                    return (int)eCastType.ct_AchChar;
                }
                else
                {
                    return (int)eCastType.ct_Long;
                }
            case eJobClass.Spear:
                return (int)eCastType.ct_Short;
        }
        return 0;
    }

    /// <summary>
    /// A counter-attack ignores the turn but still needs the attack range to reach the attacker.
    /// </summary>
    public bool EnabledCounterAttack(int _targetX, int _targetZ)
    {
        bool ret = CanCounterAttack() && IsAround(GetRange_Attack(), _targetX, _targetZ);
        return ret;
    }

    public bool IsAroundAttack(int _targetX, int _targetZ)
    {
        return IsAround(GetRange_Attack(), _targetX, _targetZ);
    }

    public bool IsAroundMove(int _targetX, int _targetZ)
    {
        return IsAround(GetRange_Move(), _targetX, _targetZ);
    }

    public bool IsAround(int _aroundNum, int _targetX, int _targetZ)
    {
        return Util.IsAround(_aroundNum, m_CardData.x, m_CardData.z, _targetX, _targetZ);
    }

    /// <summary>
    /// Updates the card's turn marker and the indicator, whose attack and move icons depend on it.
    /// </summary>
    public void SetAttackTurn(int _attackTurn)
    {
        m_CardData.attackTurn = _attackTurn;

        this.RefreshTeamIndicator();
    }

    public void SetMoveTurn(int _moveTurn)
    {
        m_CardData.moveTurn = _moveTurn;

        this.RefreshTeamIndicator();
    }

    /// <summary>
    /// Faces the destination, writes the new coordinates into m_CardData at once, picks move or
    /// move_long, and starts coMove. For example, from (2,3) to (2,5) the larger gap is 2, so
    /// move_long plays; a single step plays move.
    /// </summary>
    public void Move(int _x, int _z)
    {
        var tile = BoardManager.Instance.FindTile(_x, _z);
        var vcDiretion = tile.transform.position - this.transform.position;
        var angle = Util.VectorBetweenContAngle(vcDiretion.normalized);
        this.SetRotate(angle);

        int i_x = m_CardData.x;
        int i_z = m_CardData.z;
        m_CardData.x = _x;
        m_CardData.z = _z;
        int gap_x = Mathf.Abs(Mathf.Abs(i_x) - Mathf.Abs(_x));
        int gap_z = Mathf.Abs(Mathf.Abs(i_z) - Mathf.Abs(_z));
        if (Mathf.Max(gap_x, gap_z) > 1)
        {
            SetAniTrigger(CharacterTrigger.move_long);
        }
        else
        {
            SetAniTrigger(CharacterTrigger.move);
        }

        // The handle is kept so that coSetData can stop the slide when the pawn is reused.
        m_moveCoroutine = Util.StartSafeCoroutine(this, coMove(this.transform.position, tile.transform.position));
    }

    /// <summary>
    /// Interpolates over MoveTime with t falling from 1 to 0 and the Lerp arguments reversed, so it
    /// starts at the origin and ends at the target. For example, MoveTime 0.5 with 0.125 s elapsed
    /// gives t 0.75, a quarter of the way. The final position is then snapped exactly.
    /// </summary>
    IEnumerator coMove(Vector3 _startPosition, Vector3 _targetPosition)
    {
        m_isMove = true;
        float endTime = Time.time + DefinePlayerParam.Instance.MoveTime;
        while (endTime > Time.time)
        {
            var t = (endTime - Time.time) / DefinePlayerParam.Instance.MoveTime;
            transform.position = Vector3.Lerp(_targetPosition, _startPosition, t);
            yield return null;
        }

        transform.position = _targetPosition;

        // Landing on a resource tile shows the resource helper on the grid side that matches the
        // pawn's team.
        Tile_N tile = GetTile();
        if (tile.GetTileType() == TileResType.Tile_AddResource)
        {
            if (Team() == eTeam.MyTeam)
            {
                UIBattleSkillGrid_A_New.ShowUIHelper(eBattleGridType.OnResource, 0);
            }
            else if (Team() == eTeam.EnemyTeam)
            {
                UIBattleSkillGrid_B_New.ShowUIHelper(eBattleGridType.OnResource, 0);
            }
        }

        StopAniTrigger();
        m_isMove = false;

        this.RefreshTeamIndicator();

        // After an own-team move, the pawn is auto-selected when nothing else is selected, unless
        // auto guide is on, the client is an observer, or a replay is playing.
        if (this.Team() == eTeam.MyTeam)
        {
            if (BattlenetController.Instance.m_selectedPawn == null && BattlenetController.Instance.m_selectedCard == null)
            {
                if (!(PlayerPrefsManager.Option.GetGuideAuto() || BattleNet.Instance.IsObserver() || BattleNet.Instance.GetBattleNetMode() == BattleNetMode.replay))
                {
                    BattlenetController.Instance.SelectPickPawn(this);
                }
            }
        }

        BattlenetController.Instance.SelectModeRefresh();
    }

    /// <summary>
    /// Resets rotation and stops animation on active, living models, then clears m_trigger_cur
    /// without touching the reset timer.
    /// </summary>
    public void StopAniTrigger()
    {
        this.SetRotate_Init();
        foreach (var troop in m_Troops.Iter())
        {
            if (troop.m_isDie || troop.gameObject.activeInHierarchy == false)
            {
                continue;
            }
            troop.StopAniTrigger();
        }
        if (m_CenterTroop != null && m_CenterTroop.gameObject.activeInHierarchy)
        {
            m_CenterTroop.StopAniTrigger();
        }
        if (m_TroopSquad != null && m_CenterTroop.gameObject.activeInHierarchy)
        {
            m_TroopSquad.StopAniTrigger();
        }
        m_trigger_cur = CharacterTrigger.none;
    }

    /// <summary>
    /// Turns both pawns toward each other, picks long or short and hard or normal attack from
    /// distance and the Counter flag, and returns the duration. With _all false only troops and
    /// squad animate, leaving the hero for a separate skill trigger. Returns 0 with a null target.
    /// </summary>
    public float PlayAttack(Pawn _target, eDamageFlag _damageType, bool _all = true)
    {
        float duration = 0f;
        if (_target != null)
        {
            var vcDiretion = _target.transform.position - this.transform.position;
            var angle = Util.VectorBetweenContAngle(vcDiretion.normalized);
            this.SetRotate(angle);
            // The target faces back along the same line, 180 degrees opposite.
            _target.SetRotate(angle - 180f);

            if (m_jobClass == eJobClass.Archer)
            {
                if (_damageType.HasBitFlag(eDamageFlag.Counter))
                {
                    var objEffect = SingletonDestroy<EffectInstance>.Instance.FireWorld((int)eEffectTable.EFT_CrossBowCounterLanding, _target.transform.position, default(Quaternion));
                }
            }
            // Distance uses the larger coordinate gap; more than one tile selects the long
            // variants. For example, gaps 2 and 0 give attack_long, or attack_long_hard when
            // Counter is set.
            int gap_x = Mathf.Abs(Mathf.Abs(_target.Data.x) - Mathf.Abs(Data.x));
            int gap_z = Mathf.Abs(Mathf.Abs(_target.Data.z) - Mathf.Abs(Data.z));
            if (Mathf.Max(gap_x, gap_z) > 1)
            {
                if (_damageType.HasBitFlag(eDamageFlag.Counter))
                {
                    if (_all)
                    {
                        duration = SetAniTrigger(CharacterTrigger.attack_long_hard);
                    }
                    else
                    {
                        duration = SetAniTrigger_Troops(CharacterTrigger.attack_long_hard.ToString());
                    }
                }
                else
                {
                    if (_all)
                    {
                        duration = SetAniTrigger(CharacterTrigger.attack_long);
                    }
                    else
                    {
                        duration = SetAniTrigger_Troops(CharacterTrigger.attack_long.ToString());
                    }
                }
            }
            else
            {
                if (_damageType.HasBitFlag(eDamageFlag.Counter))
                {
                    if (_all)
                    {
                        duration = SetAniTrigger(CharacterTrigger.attack_hard);
                    }
                    else
                    {
                        duration = SetAniTrigger_Troops(CharacterTrigger.attack_hard.ToString());
                    }
                }
                else
                {
                    if (_all)
                    {
                        duration = SetAniTrigger(CharacterTrigger.attack);
                    }
                    else
                    {
                        duration = SetAniTrigger_Troops(CharacterTrigger.attack.ToString());
                    }
                }
            }
        }
        return duration;
    }

    /// <summary>
    /// Shows a hit: a critical effect, the block pose (ignored while busy), the new soldier count
    /// with dying troops animated, and the floating damage label placed at the pawn's grid cell.
    /// </summary>
    public void PlayDamage(eDamageFlag _damage_type, int _damage, int _hp)
    {
        if (_damage_type.HasBitFlag(eDamageFlag.Critical))
        {
            this.FireEffect((int)eSkillEffect.Critical);
        }

        SetAniTrigger(CharacterTrigger.block);
        this.SetHP(_hp);

        UIHudTextManager.Instance.CreateDamageLabel(_damage_type, m_CardData.x, m_CardData.z, this.Team() == eTeam.MyTeam, _damage.ToString());
    }

    /// <summary>
    /// Times a skill hit. With a hero trigger, damage lands after SkillAction_DamageDelay and the
    /// coroutine then waits out the rest of the hero animation. Otherwise a normal attack plays and
    /// damage lands after AttackAniTime, with no extra wait. For example, a hero duration of 2.0
    /// and a delay of 0.6 give a 0.6 s wait, the damage, then 1.4 s.
    /// </summary>
    public IEnumerator coPlaySkillAttack(Pawn _target, eSkillTid _skillTid, eDamageFlag _damage_type, int _damage, int _hp)
    {
        PawnHero attackerHero = m_CenterTroop as PawnHero;
        if (attackerHero != null)
        {
            // Gives the hero a target transform for the skill; it is cleared again at the end.
            attackerHero.m_targetTile = _target.GetTile().transform;
        }

        var tbl = Container<SkillManager, TBL.FXTable.Skill, int>.map[(int)_skillTid];
        float action_time = DefinePlayerParam.Instance.AttackAniTime;
        float end_time = 0f;
        if (string.IsNullOrEmpty(tbl.SkillAction_Trigger) == false && attackerHero != null)
        {
            if (tbl.SkillAction_SoldierAttack == 1)
            {
                this.PlayAttack(_target, _damage_type, false);
            }

            end_time = this.SetAniTrigger_Hero(tbl.SkillAction_Trigger);
            // Set after SetAniTrigger_Hero, which leaves m_trigger_cur alone; the timer below
            // clears it again.
            m_trigger_cur = CharacterTrigger.skill;
            // A slot-2 skill holds m_rateDead at 1, so coRateDestroy waits until the animation
            // plus 0.1 s has passed.
            if (TBL.Container<SkillAndItemManager, SkillAndItem, int>.GetData((int)_skillTid).Slot == 2)
            {
                m_rateDead = 1;
                SoulzUnityExtention.WaitCoroutine(this, end_time + 0.1f, () =>
                {
                    m_rateDead = 2;
                });
            }
            SoulzUnityExtention.WaitCoroutineUnique(this, ref this.m_triggerCoroutine, end_time, () =>
            {
                m_trigger_cur = CharacterTrigger.none;
            });
            end_time -= tbl.SkillAction_DamageDelay;
            action_time = tbl.SkillAction_DamageDelay;
        }
        else
        {
            this.PlayAttack(_target, _damage_type, true);
        }

        // The target effect goes on the attacker or the target by SkillAction_TargetType, either
        // at once or after its own delay; other target types fire nothing.
        if (tbl.SkillAction_TargetEffectID > 0)
        {
            if (tbl.SkillAction_TargetEffectDelay > 0f)
            {
                SoulzUnityExtention.WaitCoroutine(this, tbl.SkillAction_TargetEffectDelay, () =>
                {
                    if (tbl.SkillAction_TargetType == (int)eFightSkillTargetType.Attacker)
                    {
                        this.FireEffect(tbl.SkillAction_TargetEffectID);
                    }
                    else if (tbl.SkillAction_TargetType == (int)eFightSkillTargetType.Target)
                    {
                        _target.FireEffect(tbl.SkillAction_TargetEffectID);
                    }
                });
            }
            else if (tbl.SkillAction_TargetType == (int)eFightSkillTargetType.Attacker)
            {
                this.FireEffect(tbl.SkillAction_TargetEffectID);
            }
            else if (tbl.SkillAction_TargetType == (int)eFightSkillTargetType.Target)
            {
                _target.FireEffect(tbl.SkillAction_TargetEffectID);
            }
        }
        yield return new WaitForSeconds(action_time);

        // Skips the damage if the target was destroyed during the wait.
        if (_target != null && _target.gameObject != null)
        {
            _target.PlayDamage(_damage_type, _damage, _hp);
        }

        if (end_time > 0)
        {
            yield return new WaitForSeconds(end_time);
        }

        if (attackerHero != null)
        {
            attackerHero.m_targetTile = null;
        }
    }

    /// <summary>
    /// Surplus troops are removed with death animations here, not recycled straight to the pool.
    /// </summary>
    public void SetHP(int _hp)
    {
        m_CardData.soldierCount = _hp;
        ResetTroopNum(false);
    }

    public void UseSkill(int _skillTid)
    {
        Util.StartSafeCoroutine(this, coUseSkill(_skillTid));
    }

    /// <summary>
    /// Plays a skill's start sequence: UI notice, optional camera facing, one skill sign unless it
    /// was the last trigger, start effect, sound and hero trigger, then a wait of
    /// SkillStart_Duration. Slot 1 skills stop at once unless summoned, and a missing FX row stops
    /// right after the UI notice.
    /// </summary>
    public IEnumerator coUseSkill(int _skillTid, bool _isSummon = false)
    {
        var skillData = TBL.Container<SkillAndItemManager, SkillAndItem, int>.GetData(_skillTid);
        if (!_isSummon && skillData.Slot == 1)// 1 : 액티브, 2 : 패시브
        {
            yield break;
        }

        this.UseSkill_UIBattleGrid(_skillTid);

        var tbl = Container<SkillManager, TBL.FXTable.Skill, int>.GetData(_skillTid);
        if (tbl == null)
        {
            yield break;
        }
        PawnHero attackerHero = m_CenterTroop as PawnHero;

        // Camera facing applies only to hero models with SkillStart_CameraZoom set to 1.
        if (tbl.SkillStart_CameraZoom == 1 && attackerHero != null)
        {
            LookAtCamera();
        }

        // m_trigger_last being skill means the sign was already shown; ClearLastTrigger re-enables
        // it.
        if (tbl.SkillStart_Sign == 1 && m_trigger_last != CharacterTrigger.skill)
        {
            SetAniTrigger(CharacterTrigger.skill);
            yield return new WaitForSeconds(DefinePlayerParam.Instance.HeroSkillNotifyTime);
        }
        if (tbl.SkillStart_EffectID > 0)
        {
            if (tbl.SkillStart_EffectDelay > 0f)
            {
                SoulzUnityExtention.WaitCoroutine(this, tbl.SkillStart_EffectDelay, () =>
                {
                    this.FireEffect(tbl.SkillStart_EffectID, tbl.SkillStart_EffectAttachRoot);
                });
            }
            else
            {
                this.FireEffect(tbl.SkillStart_EffectID, tbl.SkillStart_EffectAttachRoot);
            }
        }
        if (string.IsNullOrEmpty(tbl.SkillStart_SoundPath) == false)
        {
            SoundManager.Instance.PlaySound(tbl.SkillStart_SoundPath, tbl.SkillStart_SoundDelay);
        }
        if (string.IsNullOrEmpty(tbl.SkillStart_Trigger) == false && attackerHero != null)
        {
            var duration_c = this.SetAniTrigger_Hero(tbl.SkillStart_Trigger);
            // Same m_rateDead hold as in coPlaySkillAttack, here for exactly the hero trigger's
            // duration.
            if (TBL.Container<SkillAndItemManager, SkillAndItem, int>.GetData(_skillTid).Slot == 2)
            {
                m_rateDead = 1;
                SoulzUnityExtention.WaitCoroutine(this, duration_c, () =>
                {
                    m_rateDead = 2;
                });
            }
        }
        yield return new WaitForSeconds(tbl.SkillStart_Duration);
    }

    public void UseSkill_UIBattleGrid(int _skillTid)
    {
        if (this.Team() == eTeam.MyTeam)
        {
            UIBattleSkillGrid_A_New.ShowUIHelper(eBattleGridType.Skill, m_CardData.tid, _skillTid);
        }
        else
        {
            UIBattleSkillGrid_B_New.ShowUIHelper(eBattleGridType.Skill, m_CardData.tid, _skillTid);
        }
    }

    public void FireEffect(int _tid)
    {
        this.m_effectController.FireEffect(_tid);
    }

    /// <summary>
    /// Chooses the EffectController by attach root. Hero falls back to the squad when the center
    /// model is not a hero, and other root values fire nothing.
    /// </summary>
    public void FireEffect(int _tid, int _attachType)
    {
        switch ((eSkillEffectAttachRoot)_attachType)
        {
            case eSkillEffectAttachRoot.Self:
                {
                    this.m_effectController.FireEffect(_tid);
                }
                break;
            case eSkillEffectAttachRoot.Squad:
                {
                    this.m_TroopSquad.m_effectController.FireEffect(_tid);
                }
                break;
            case eSkillEffectAttachRoot.Hero:
                {
                    var pawnHero = m_CenterTroop as PawnHero;
                    if (pawnHero != null)
                    {
                        pawnHero.m_effectController.FireEffect(_tid);
                    }
                    else
                    {
                        this.m_TroopSquad.m_effectController.FireEffect(_tid);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Turns the pawn toward the camera on the ground plane. Vector3.Angle is unsigned (0 to 180),
    /// so the angle from Vector3.back carries no left or right sign.
    /// </summary>
    public void LookAtCamera()
    {
        Vector3 cameraPos = SoulzMain.Instance.GetWorldCamera().transform.position;
        cameraPos.y = transform.position.y;

        var angle = Vector3.Angle(Vector3.back, transform.position - cameraPos);

        this.SetRotate(angle);
    }

    /// <summary>
    /// Pushes buffs, class activity and silence state to the bars. The indicator shows attack and
    /// move availability only on a started turn whose active user's team equals this card's raw
    /// team; otherwise both show as unavailable.
    /// </summary>
    public void RefreshTeamIndicator()
    {
        if (this.m_BuffBar != null)
        {
            this.m_BuffBar.SetBuff(this.GetBuffDataAll());
        }

        bool bDoNotSkill = this.IsDoNotSkill();//침묵일 때
        bool bIsHideAwaken = this.IsHideAwaken();//각성가림

        this.m_StatusBar.SetJobClass(this.IsClassActive(), m_jobClass);
        this.m_StatusBar.SetDoNotSkill(bDoNotSkill, bIsHideAwaken);

        if (m_TeamIndicator == null)
        {
            return;
        }

        if (BattlenetController.Instance.m_turnNumber > 0 && BattlenetController.Instance.GetActiveTurnUser().Team == m_CardData.team)
        {
            m_TeamIndicator.SetData(m_CardData.team, this.CanAttack(), this.CanMove());
        }
        else
        {
            m_TeamIndicator.SetData(m_CardData.team, false, false);
        }
    }

    public void SetActiveStatusBar(bool _active)
    {
        if (m_StatusBar != null)
        {
            m_StatusBar.gameObject.SetActive(_active);
        }
    }

    /// <summary>
    /// die becomes a held state that blocks further triggers. After two seconds, troops and buff
    /// effects are released and the object is destroyed.
    /// </summary>
    public void PlayDead()
    {
        this.SetAniTrigger(CharacterTrigger.die);
        SoulzUnityExtention.WaitCoroutine(this, 2f, () =>
        {
            this.ExplicitDestroy();
            GameObject.Destroy(this.gameObject);
        });
    }

    /// <summary>
    /// Class triangle: Spear beats Rider, Rider beats Archer, Archer beats Spear. A null target or
    /// any other pairing gives false.
    /// </summary>
    public bool IsCounter(Pawn target)
    {
        if (target == null)
        {
            return false;
        }
        return (m_jobClass == eJobClass.Spear && target.m_jobClass == eJobClass.Rider)
            || (m_jobClass == eJobClass.Rider && target.m_jobClass == eJobClass.Archer)
            || (m_jobClass == eJobClass.Archer && target.m_jobClass == eJobClass.Spear);
    }

    /// <summary>
    /// The same triangle from this pawn's side: Strong when it beats the target, Weak when beaten,
    /// Normal for the same class or any pairing outside the three. For example, Archer against
    /// Rider gives Weak. target must not be null.
    /// </summary>
    public eCounterAttribute GetCounterAttribute(Pawn target)
    {
        if (m_jobClass == target.m_jobClass)
        {
            return eCounterAttribute.Normal;
        }
        else if (m_jobClass == eJobClass.Spear)
        {
            if (target.m_jobClass == eJobClass.Rider)
            {
                return eCounterAttribute.Strong;
            }
            else if (target.m_jobClass == eJobClass.Archer)
            {
                return eCounterAttribute.Weak;
            }
        }
        else if (m_jobClass == eJobClass.Rider)
        {
            if (target.m_jobClass == eJobClass.Archer)
            {
                return eCounterAttribute.Strong;
            }
            else if (target.m_jobClass == eJobClass.Spear)
            {
                return eCounterAttribute.Weak;
            }
        }
        else if (m_jobClass == eJobClass.Archer)
        {
            if (target.m_jobClass == eJobClass.Spear)
            {
                return eCounterAttribute.Strong;
            }
            else if (target.m_jobClass == eJobClass.Rider)
            {
                return eCounterAttribute.Weak;
            }
        }
        return eCounterAttribute.Normal;
    }

    /// <summary>
    /// Adds a buff and returns the length of any animation it triggered (0 if none). Animations and
    /// the class-activation notice play only when no buff with this tid is held yet. The notice
    /// also needs the buff to carry ActivateSameClass while class activity was off beforehand.
    /// </summary>
    public float AddBuff(BattleNet.Buff _buff)
    {
        bool bPreActiveSameClass = IsClassActive();

        var buffTbl = Container<TBL.DataTable.BuffManager, TBL.DataTable.Buff, int>.GetData(_buff.buff_tid);
        float duration = 0f;
        if (string.IsNullOrEmpty(buffTbl.TargetTrigger) == false)
        {
            var findBuff = m_CardData.buffs.Exists(x => x.buff_tid == _buff.buff_tid);
            if (findBuff == false)
            {
                if (buffTbl.ActivateSameClass > 0 && bPreActiveSameClass == false)
                {
                    if (this.Team() == eTeam.MyTeam)
                    {
                        UIBattleSkillGrid_A_New.ShowUIHelper(eBattleGridType.ActivateClass, (int)m_jobClass);
                    }
                    else
                    {
                        UIBattleSkillGrid_B_New.ShowUIHelper(eBattleGridType.ActivateClass, (int)m_jobClass);
                    }
                    FireEffect((int)eSkillEffectTid.ActiveSameClass);
                }
                if (buffTbl.ScaleByBuff > 0f)
                {
                    // Scale buffs animate only the model that CalBuffStat resizes: the first troop
                    // under a hero, otherwise the center model.
                    if (this.m_CenterTroop is PawnHero)
                    {
                        duration = m_Troops[0].SetAniTrigger(buffTbl.TargetTrigger);
                    }
                    else
                    {
                        duration = m_CenterTroop.SetAniTrigger(buffTbl.TargetTrigger);
                    }
                }
                else
                {
                    var duration_c = this.SetAniTrigger_Hero(buffTbl.TargetTrigger);
                    var duration_s = this.SetAniTrigger_Troops(buffTbl.TargetTrigger);
                    duration = Mathf.Max(duration_c, duration_s);
                }
            }
        }
        // A ReleaseBuff renewal first removes the matching held buff with the same added skill,
        // using its deactivate effect rather than its removal effect.
        if (buffTbl.RenewType == (int)eBuffRenewType.eBUT_ReleaseBuff)
        {
            eBuffTid buffTid = (eBuffTid)_buff.buff_tid;
            var findBuff = m_CardData.buffs.Find(x => buffTid.CompareBuffTid(x.buff_tid) && x.buff_add_skill == _buff.buff_add_skill);
            if (findBuff != null)
            {
                RemoveBuff(findBuff.buff_uid, false);
            }
        }

        // For a repeated tid, no effect is fired here; UpdateBuffEffect below fires one for any
        // buff_uid without an entry.
        if (m_CardData.buffs.Exists(x => x.buff_tid == _buff.buff_tid) == false)
        {
            var buffEffect = this.FireBuffEffect(buffTbl);
            if (buffEffect != null)
            {
                m_buffEffects.Add(_buff.buff_uid, buffEffect);
            }
        }
        m_CardData.buffs.Add(_buff);
        this.CalBuffStat();
        this.UpdateBuffEffect();

        // The granted aura is appended after the stats, so it does not affect this call's
        // recalculation.
        var addedAuraData = BuffToAura(_buff);
        if (addedAuraData != null)
        {
            m_auraOrg.Add(addedAuraData);
        }
        return duration;
    }

    /// <summary>
    /// Reconciles m_buffEffects with the card's buffs. Each buff without a live effect gets one,
    /// except unit-type buffs under DoNotUnitBuff. Effects of removed or suppressed buffs are
    /// destroyed. Ends by refreshing the indicator.
    /// </summary>
    public void UpdateBuffEffect()
    {
        foreach (var buff in m_CardData.buffs)
        {
            if (this.m_buffEffects.ContainsKey(buff.buff_uid))
            {
                // A destroyed effect object compares equal to null; its key is dropped and the
                // effect is fired again below.
                if (m_buffEffects[buff.buff_uid] != null)
                {
                    continue;
                }
                else
                {
                    m_buffEffects.Remove(buff.buff_uid);
                }
            }
            var buffTbl = TBL.Container<TBL.DataTable.BuffManager, TBL.DataTable.Buff, int>.GetData(buff.buff_tid);
            if (IsDoNotUnitBuff() && buffTbl.BuffType == (int)eBuffType.eBUFT_UNITBUFF)
            {
                continue;
            }
            var buffEffect = this.FireBuffEffect(buffTbl);
            if (buffEffect != null)
            {
                m_buffEffects.Add(buff.buff_uid, buffEffect);
            }
        }
        // Keys are collected first and removed afterwards, while the dictionary is no longer being
        // enumerated.
        var removeKeys = new List<int>();
        foreach (var buffEffect in this.m_buffEffects.Keys)
        {
            var findBuff = this.m_CardData.buffs.Exists(x => x.buff_uid == buffEffect);
            if (findBuff == false)
            {
                removeKeys.Add(buffEffect);
            }
            else if (IsDoNotUnitBuff())
            {
                var buffData = m_CardData.buffs.Find(x => x.buff_uid == buffEffect);
                if (buffData != null)
                {
                    var buffTbl = TBL.Container<TBL.DataTable.BuffManager, TBL.DataTable.Buff, int>.GetData(buffData.buff_tid);
                    if (buffTbl.BuffType == (int)eBuffType.eBUFT_UNITBUFF)
                    {
                        removeKeys.Add(buffEffect);
                    }
                }
            }
        }
        foreach (var buffUid in removeKeys)
        {
            GameObject findEffect = null;
            this.m_buffEffects.TryGetValue(buffUid, out findEffect);
            if (findEffect != null)
            {
                Destroy(findEffect);
                this.m_buffEffects.Remove(buffUid);
            }
        }

        this.RefreshTeamIndicator();
    }

    /// <summary>
    /// Fires a one-shot cast effect turned 180 degrees about Y. Returns only the attached looping
    /// effect, which callers store, or null when the row has no attach effect.
    /// </summary>
    public GameObject FireBuffEffect(TBL.DataTable.Buff _tbl)
    {
        if (_tbl == null)
        {
            return null;
        }
        if (_tbl.EffectCastID > 0)
        {
            var castEffect = this.m_effectController.FireEffect(_tbl.EffectCastID);
            if (castEffect != null)
            {
                castEffect.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
            }
        }

        if (_tbl.EffectAttachID > 0)
        {
            // The Squad root, and the Hero root's fallback when there is no hero model, both use
            // m_TroopSquad.
            eBuffEffectAttachRoot attach = (eBuffEffectAttachRoot)_tbl.EffectAttachRoot;
            EffectController attachController = null;
            switch (attach)
            {
                case eBuffEffectAttachRoot.Self:
                    attachController = this.m_effectController;
                    break;
                case eBuffEffectAttachRoot.Squad:
                    attachController = this.m_TroopSquad.m_effectController;
                    break;
                case eBuffEffectAttachRoot.Hero:
                    if (m_CenterTroop != null)
                    {
                        var pawnHero = m_CenterTroop as PawnHero;
                        if (pawnHero != null)
                        {
                            attachController = pawnHero.m_effectController;
                        }
                        else
                        {
                            attachController = this.m_TroopSquad.m_effectController;
                        }
                    }
                    else
                    {
                        attachController = this.m_TroopSquad.m_effectController;
                    }
                    break;
            }

            var addEffect = attachController.FireEffect(_tbl.EffectAttachID);
            return addEffect;
        }
        return null;
    }

    public BattleNet.Buff FindBuff(int _buffUid)
    {
        return m_CardData.buffs.Find(x => x.buff_uid == _buffUid);
    }

    /// <summary>
    /// Matches through CompareBuffTid. Under DoNotUnitBuff, a unit-type buff, or one missing from
    /// the table, counts as absent.
    /// </summary>
    public bool HasBuff(eBuffTid _buffTid)
    {
        if (IsDoNotUnitBuff())
        {
            var buffTbl = TBL.Container<TBL.DataTable.BuffManager, TBL.DataTable.Buff, int>.GetData((int)_buffTid);
            if (buffTbl == null || buffTbl.BuffType == (int)eBuffType.eBUFT_UNITBUFF)
            {
                return false;
            }
        }
        return m_CardData.buffs.Exists(x => _buffTid.CompareBuffTid(x.buff_tid));
    }

    public bool HasAuraBuff(eSkillTid _skillTid)
    {
        return m_auraBuffs.Exists(x => x.skillTid == (int)_skillTid);
    }

    /// <summary>
    /// Buffs that carry DoNotUnitBuff are never suppressed, and they also count when an own aura
    /// with DoNotSkill uses the same buff id. All other buffs count as absent under DoNotUnitBuff.
    /// </summary>
    public bool HasBuff(int _buffTid)
    {
        var buffTbl = TBL.Container<TBL.DataTable.BuffManager, TBL.DataTable.Buff, int>.GetData(_buffTid);
        if (buffTbl == null)
        {
            return false;
        }
        if (buffTbl.DoNotUnitBuff > 0)
        {
            if (m_CardData.buffs.Exists(x => x.buff_tid == _buffTid))
            {
                return true;
            }
            var findData = m_auraOrg.FindAll(x => x.tblBuff.DoNotSkill > 0);
            return findData.Exists(x => x.tblBuff.ID == _buffTid);
        }
        else
        {
            if (IsDoNotUnitBuff())
            {
                return false;
            }
            return m_CardData.buffs.Exists(x => x.buff_tid == _buffTid);
        }
    }

    /// <summary>
    /// Under DoNotUnitBuff positive buffs count as absent; HasAnyDeBuff below has no such rule.
    /// </summary>
    public bool HasAnyBuff()
    {
        if (IsDoNotUnitBuff())
        {
            return false;
        }
        return m_CardData.buffs.Exists(x => GameUtil.IsBuff((eBuffType)TBL.Container<TBL.DataTable.BuffManager, TBL.DataTable.Buff, int>.GetData(x.buff_tid).BuffType));
    }

    public bool HasAnyDeBuff()
    {
        return m_CardData.buffs.Exists(x => GameUtil.IsDebuff((eBuffType)TBL.Container<TBL.DataTable.BuffManager, TBL.DataTable.Buff, int>.GetData(x.buff_tid).BuffType));
    }

    /// <summary>
    /// _isSkill picks EffectRemoveID, otherwise EffectDeactivateID, played at the pawn's world
    /// position. Stats, effects and own auras granted under this buff uid are updated even when the
    /// uid is unknown. Returns whether the buff was held.
    /// </summary>
    public bool RemoveBuff(int _buffUid, bool _isSkill)
    {
        bool bRet = false;
        var findBuff = FindBuff(_buffUid);
        if (findBuff != null)
        {
            GameObject findEffect = null;
            this.m_buffEffects.TryGetValue(_buffUid, out findEffect);
            if (findEffect != null)
            {
                Destroy(findEffect);
                this.m_buffEffects.Remove(_buffUid);
            }
            var removeEffectTid = 0;
            if (_isSkill)
            {
                removeEffectTid = Container<TBL.DataTable.BuffManager, TBL.DataTable.Buff, int>.GetData(findBuff.buff_tid).EffectRemoveID;
            }
            else
            {
                removeEffectTid = Container<TBL.DataTable.BuffManager, TBL.DataTable.Buff, int>.GetData(findBuff.buff_tid).EffectDeactivateID;
            }
            if (removeEffectTid > 0)
            {
                SingletonDestroy<EffectInstance>.Instance.FireWorld(removeEffectTid, this.transform.position, default(Quaternion));
            }
            m_CardData.buffs.Remove(findBuff);
            bRet = true;
        }
        this.CalBuffStat();
        this.UpdateBuffEffect();

        var removedDatas = this.m_auraOrg.FindAll(x => x.ownerBuffUid == _buffUid);
        foreach (var removeData in removedDatas)
        {
            this.m_auraOrg.Remove(removeData);
        }

        return bRet;
    }

    /// <summary>
    /// Returns the table's delay so callers can wait for the activation effect; 0 for an unknown
    /// uid.
    /// </summary>
    public float ActiveBuff(int _buffUid)
    {
        var findBuff = this.FindBuff(_buffUid);
        if (findBuff != null)
        {
            var buffTbl = Container<TBL.DataTable.BuffManager, TBL.DataTable.Buff, int>.GetData(findBuff.buff_tid);
            this.FireEffect(buffTbl.EffectActivateID);
            return buffTbl.DelayAfterEffectActivate;
        }
        return 0f;
    }

    /// <summary>
    /// Sums card buffs in two passes. Buffs carrying DoNotUnitBuff go first, so IsDoNotUnitBuff in
    /// the second pass already sees them and can skip unit-type buffs. The largest ScaleByBuff
    /// among counted buffs, or 1, sizes the model. For example, buffs with 1.2 and 1.5 give 1.5 ×
    /// CenterModelScale on a unit's center model.
    /// </summary>
    private void CalBuffStat()
    {
        m_buffStat = new BuffStat();

        float fScaleByBuff = 0f;
        foreach (var buff in m_CardData.buffs)
        {
            var buffStat = BuffStat.Create(buff.buff_tid, buff.buff_grade);
            if (buffStat.DoNotUnitBuff > 0)
            {
                m_buffStat.AddValue(buffStat);
                TBL.DataTable.Buff t_card = TBL.Container<TBL.DataTable.BuffManager, TBL.DataTable.Buff, int>.GetData(buff.buff_tid);
                if (t_card.ScaleByBuff > 0f)
                {
                    fScaleByBuff = Mathf.Max(fScaleByBuff, t_card.ScaleByBuff);
                }
            }
        }

        foreach (var buff in m_CardData.buffs)
        {
            var buffStat = BuffStat.Create(buff.buff_tid, buff.buff_grade);
            if (buffStat.DoNotUnitBuff > 0)
            {
                continue;
            }
            if (IsDoNotUnitBuff() && TBL.Container<TBL.DataTable.BuffManager, TBL.DataTable.Buff, int>.GetData(buff.buff_tid).BuffType == (int)eBuffType.eBUFT_UNITBUFF)
            {
                continue;
            }
            m_buffStat.AddValue(buffStat);
            TBL.DataTable.Buff t_card = TBL.Container<TBL.DataTable.BuffManager, TBL.DataTable.Buff, int>.GetData(buff.buff_tid);
            if (t_card.ScaleByBuff > 0f)
            {
                fScaleByBuff = Mathf.Max(fScaleByBuff, t_card.ScaleByBuff);
            }
        }

        if (fScaleByBuff <= 0f)
        {
            fScaleByBuff = 1f;
        }

        // On a hero pawn the first troop is scaled instead, and goes back to ModelScale when the
        // factor is 1. At least one troop must exist for it to change.
        if (this.m_CenterTroop is PawnHero)
        {
            if (m_Troops.Count > 0)
            {
                if (fScaleByBuff == 1f)
                {
                    m_Troops[0].transform.localScale = Vector3.one * TableUtil.Define.ModelScale;
                }
                else
                {
                    m_Troops[0].transform.localScale = Vector3.one * fScaleByBuff * TableUtil.Define.CenterModelScale;
                }
            }
        }
        else
        {
            m_CenterTroop.transform.localScale = Vector3.one * fScaleByBuff * TableUtil.Define.CenterModelScale;
        }
    }

    /// <summary>
    /// Card buffs keep their end turn and auras report 0. Tile buffs are left out during a move,
    /// because the coordinates already point at the destination.
    /// </summary>
    public List<BuffData> GetBuffDataAll()
    {
        var buffs = new List<BuffData>();
        foreach (var original in m_CardData.buffs.Iter())
        {
            buffs.Add(new BuffData(original.buff_tid, original.buff_grade, original.end_turn));
        }
        foreach (var aura in m_auraBuffs.Iter())
        {
            buffs.Add(new BuffData(aura.tblBuff.ID, aura.grade, 0));
        }
        if (m_isMove == false)
        {
            var areaBuffs = GetTile().TileBuffs;
            foreach (var area in areaBuffs)
            {
                buffs.Add(new BuffData(area.buff_tid, area.buff_grade, area.end_turn));
            }
        }
        return buffs;
    }

    public eCardTargetReturn IsSkillTargetAllyType(int _skillTargetAllyType, eTeam _team)
    {
        return IsSkillTargetAllyType((eTargetAllyType)_skillTargetAllyType, _team);
    }

    /// <summary>
    /// Returns True, or the reason code for a failed team test. AllTeam always passes and unknown
    /// types give False. OpponentTeam also fails for a pawn on NoneTeam.
    /// </summary>
    public eCardTargetReturn IsSkillTargetAllyType(eTargetAllyType _skillTargetAllyType, eTeam _team)
    {
        switch (_skillTargetAllyType)
        {
            case eTargetAllyType.MyTeam:
                if (Team() == _team)
                {
                    return eCardTargetReturn.True;
                }
                else
                {
                    return eCardTargetReturn.AllyType_MyTeam;
                }
            case eTargetAllyType.OpponentTeam:
                if (Team() != _team && Team() != eTeam.NoneTeam)
                {
                    return eCardTargetReturn.True;
                }
                else
                {
                    return eCardTargetReturn.AllyType_EnemyTeam;
                }
            case eTargetAllyType.AllTeam:
                return eCardTargetReturn.True;
        }
        return eCardTargetReturn.False;
    }

    /// <summary>
    /// Checks the three skill slots; silence hides every skill.
    /// </summary>
    public bool HasSkill(eSkillTid _skillTid)
    {
        if (IsDoNotSkill())
        {
            return false;
        }
        return m_CardData.skill1_tid == (int)_skillTid
            || m_CardData.skill2_tid == (int)_skillTid
            || m_CardData.skill3_tid == (int)_skillTid;
    }

    /// <summary>
    /// Returns the tid of the buff that supplies a stat: the tile's first, then card buffs, then
    /// received auras, or -1 if none. Within card buffs and within auras the last match wins, since
    /// the loop keeps overwriting. Attack and other unlisted stats have no case, so only the tile
    /// can answer for them.
    /// </summary>
    public int GetBuffStatHasBuffTID(StatType _type)
    {
        var statBuff = this.GetTile().GetBuffStatHasBuff(_type);
        if (statBuff != null)
        {
            return statBuff.buff_tid;
        }

        int retTID = -1;
        foreach (BattleNet.Buff buff in Data.buffs)
        {
            TBL.DataTable.Buff tbl = Container<TBL.DataTable.BuffManager, TBL.DataTable.Buff, int>.GetData(buff.buff_tid);
            if (tbl == null)
            {
                continue;
            }
            switch (_type)
            {
                case StatType.Defense:
                    {
                        if (tbl.Defense != 0)
                        {
                            retTID = buff.buff_tid;
                        }
                    }
                    break;
                case StatType.Critical:
                    {
                        if (tbl.CriticalRate != 0)
                        {
                            retTID = buff.buff_tid;
                        }
                    }
                    break;
                case StatType.Pierce:
                    {
                        if (tbl.PierceDefense != 0)
                        {
                            retTID = buff.buff_tid;
                        }
                    }
                    break;
                case StatType.DefanseTatic:
                    {
                        if (tbl.SpellResist != 0)
                        {
                            retTID = buff.buff_tid;
                        }
                    }
                    break;
                case StatType.BlockTile:
                    {
                        if (tbl.BlockTile != 0)
                        {
                            retTID = buff.buff_tid;
                        }
                    }
                    break;
                case StatType.SummonTile:
                    {
                        if (tbl.SummonTile != 0)
                        {
                            retTID = buff.buff_tid;
                        }
                    }
                    break;
                case StatType.DoNotMove:
                    {
                        if (tbl.DoNotMove != 0)
                        {
                            retTID = buff.buff_tid;
                        }
                    }
                    break;
                case StatType.DoNotAttack:
                    {
                        if (tbl.DoNotAttack != 0)
                        {
                            retTID = buff.buff_tid;
                        }
                    }
                    break;
                case StatType.NonTacticTarget:
                    {
                        if (tbl.NonTacticTarget != 0)
                        {
                            retTID = buff.buff_tid;
                        }
                    }
                    break;
            }
        }
        // Only a positive tid from the card buffs counts as found; otherwise the auras are
        // searched next.
        if (retTID > 0)
        {
            return retTID;
        }
        foreach (AuraData auraData in m_auraBuffs)
        {
            switch (_type)
            {
                case StatType.Defense:
                    {
                        if (auraData.tblBuff.Defense != 0)
                        {
                            retTID = auraData.tblBuff.ID;
                        }
                    }
                    break;
                case StatType.Critical:
                    {
                        if (auraData.tblBuff.CriticalRate != 0)
                        {
                            retTID = auraData.tblBuff.ID;
                        }
                    }
                    break;
                case StatType.Pierce:
                    {
                        if (auraData.tblBuff.PierceDefense != 0)
                        {
                            retTID = auraData.tblBuff.ID;
                        }
                    }
                    break;
                case StatType.DefanseTatic:
                    {
                        if (auraData.tblBuff.SpellResist != 0)
                        {
                            retTID = auraData.tblBuff.ID;
                        }
                    }
                    break;
                case StatType.BlockTile:
                    {
                        if (auraData.tblBuff.BlockTile != 0)
                        {
                            retTID = auraData.tblBuff.ID;
                        }
                    }
                    break;
                case StatType.SummonTile:
                    {
                        if (auraData.tblBuff.SummonTile != 0)
                        {
                            retTID = auraData.tblBuff.ID;
                        }
                    }
                    break;
                case StatType.DoNotMove:
                    {
                        if (auraData.tblBuff.DoNotMove != 0)
                        {
                            retTID = auraData.tblBuff.ID;
                        }
                    }
                    break;
                case StatType.DoNotAttack:
                    {
                        if (auraData.tblBuff.DoNotAttack != 0)
                        {
                            retTID = auraData.tblBuff.ID;
                        }
                    }
                    break;
                case StatType.NonTacticTarget:
                    {
                        if (auraData.tblBuff.NonTacticTarget != 0)
                        {
                            retTID = auraData.tblBuff.ID;
                        }
                    }
                    break;
            }
        }
        return retTID;
    }

    /// <summary>
    /// Adds tile, own and aura values for the listed stats. Any other stat, such as BlockTile or
    /// DoNotMove, returns the tile value alone. DoNotTileBuff drops the tile part: for example, own
    /// 10, aura 5 and tile 20 give 35, or 15 with DoNotTileBuff.
    /// </summary>
    public float GetBuffStatValue(StatType _type)
    {
        float tileStat = this.GetTile().GetBuffStatValue(_type);

        float buffStat = 0f, auraStat = 0f;
        switch (_type)
        {
            case StatType.Attack:
                buffStat = m_buffStat.AttackPower;
                auraStat = m_auraBuffStat.AttackPower;
                break;
            case StatType.Defense:
                buffStat = m_buffStat.Defense;
                auraStat = m_auraBuffStat.Defense;
                break;
            case StatType.Critical:
                buffStat = m_buffStat.CriticalRate;
                auraStat = m_auraBuffStat.CriticalRate;
                break;
            case StatType.Pierce:
                buffStat = m_buffStat.PierceDefense;
                auraStat = m_auraBuffStat.PierceDefense;
                break;
            case StatType.DefanseTatic:
                buffStat = m_buffStat.SpellResist;
                auraStat = m_auraBuffStat.SpellResist;
                break;
            case StatType.NonTacticTarget:
                buffStat = m_buffStat.NonTacticTarget;
                auraStat = m_auraBuffStat.NonTacticTarget;
                break;
            case StatType.Cost:
                buffStat = 0f;
                auraStat = 0f;
                break;
        }
        if (m_buffStat.DoNotTileBuff > 0)
        {
            tileStat = 0f;
        }
        return buffStat + tileStat + auraStat;
    }

    //unit death animate
    public void RateDestroy()
    {
        // Destroys the pawn once any running slot-2 skill animation has finished.
        Util.StartSafeCoroutine(this, coRateDestroy());
    }

    /// <summary>
    /// Polls each frame while m_rateDead is 1; at 0 or 2 it destroys at once.
    /// </summary>
    public IEnumerator coRateDestroy()
    {
        while (m_rateDead == 1)
        {
            yield return null;
        }

        this.ExplicitDestroy();
        GameObject.Destroy(this.gameObject);
    }

    /// <summary>
    /// Returns troops to the pool and destroys buff effects. The center model and squad are
    /// children of this transform and go with the GameObject destroy that callers issue next.
    /// </summary>
    public void ExplicitDestroy()
    {
        foreach (var troop in m_Troops.Iter())
        {
            if (troop != null)
            {
                SoulzPoolManager.Recycle(troop);
            }
        }
        m_Troops.Clear();
        foreach (var valueGameObject in m_buffEffects.Values)
        {
            if (valueGameObject != null)
            {
                GameObject.Destroy(valueGameObject);
            }
        }
        m_buffEffects.Clear();
    }

    /// <summary>
    /// Couple: the unit card's SoldierNum plus the hero's trained soldier count from base_id. Hero
    /// alone: the trained count only. Unit: its own SoldierNum.
    /// </summary>
    public int GetMaxHP()
    {
        Card unionCard = Container<CardManager, Card, int>.GetData(Data.tid);

        if (GameUtil.IsCouple(Data))
        {
            int heroSoldierCnt = Container<CardManager, Card, int>.map[Data.base_id].SoldierNum;
            return Container<CardManager, Card, int>.map[Data.soldier_tid].SoldierNum + GameUtil.CalTrainHP(heroSoldierCnt,Data.tier, Data.training_cnt);
        }
        else if (DefineValue.IsHero(Data.tid))
        {
            int heroSoldierCnt = Container<CardManager, Card, int>.map[Data.base_id].SoldierNum;
            return GameUtil.CalTrainHP(heroSoldierCnt,Data.tier, Data.training_cnt);
        }
        return Container<CardManager, Card, int>.map[Data.tid].SoldierNum;
    }

    /// <summary>
    /// Final value of a stat: a base from GameUtil plus buffs from GetBuffStatValue, clamped per
    /// stat. Cost returns early as hero cost plus unit card cost. Missing card data gives 0.
    /// </summary>
    public float GetTotalStatValue(StatType _stat_type)
    {
        float statValue = 0;

        if (Data == null)
        {
            return statValue;
        }

        bool isClassActive = IsClassActive();
        // HasAnyBuff already reports false under DoNotUnitBuff, so the GameUtil formulas see no
        // positive buffs then.
        bool isUsingBuff = HasAnyBuff();
        bool isUsingDeBuff = HasAnyDeBuff();
        bool isDoNotSkill = IsDoNotSkill();

        float myUnitStat = 0;
        if (_stat_type == StatType.Attack)
        {
            myUnitStat = GameUtil.CalAttack_N(Data, isClassActive, isUsingBuff, isUsingDeBuff, isDoNotSkill);
        }
        else if (_stat_type == StatType.Defense)
        {
            myUnitStat = GameUtil.CalDefense_N(Data, isClassActive, isUsingBuff, isUsingDeBuff, isDoNotSkill);
        }
        else if (_stat_type == StatType.Critical)
        {
            myUnitStat = GameUtil.CalCritical_N(Data, isClassActive, isUsingBuff, isUsingDeBuff, isDoNotSkill);
        }
        else if (_stat_type == StatType.Pierce)
        {
            myUnitStat = GameUtil.CalPierce_N(Data, isClassActive, isUsingBuff, isUsingDeBuff, isDoNotSkill);
        }
        else if (_stat_type == StatType.DefanseTatic)
        {
            myUnitStat = GameUtil.CalDefenseTatic_N(Data, isClassActive, isUsingBuff, isUsingDeBuff, isDoNotSkill);
        }
        else if (_stat_type == StatType.Cost)
        {
            if (GameUtil.IsCouple(Data))
            {
                myUnitStat = GameUtil.CalCost(Data);
                Card unit_card = Container<CardManager, Card, int>.GetData(Data.soldier_tid);
                if (unit_card != null)
                {
                    myUnitStat += unit_card.Cost;
                }
            }
            else if (DefineValue.IsHero(Data.tid))
            {
                myUnitStat = GameUtil.CalCost(Data);
            }
            else
            {
                Card unit_card = Container<CardManager, Card, int>.GetData(Data.tid);
                if (unit_card != null)
                {
                    myUnitStat += unit_card.Cost;
                }
            }
            return myUnitStat;
        }
        float buffstat = GetBuffStatValue(_stat_type);//상태효과 + 버프 수치

        if (_stat_type == StatType.Attack)
        {
            // Attack buffs are a percentage of the unbuffed damage. For example, if originalDamage
            // is 100, the buff rate 0.2 and MaxAttackRate 0.5, the result is the base plus 20,
            // capped at 150, floored at 0 and rounded up.
            float originalDamage = this.Data.soldierCount * TableUtil.DamageFactor.Attack;
            float buffDamage = GameUtil.PercentToRate(buffstat) * originalDamage;
            float final = myUnitStat + buffDamage;
            //공격력 최대치 제한
            float max = originalDamage + originalDamage * TableUtil.DamageFactor.MaxAttackRate;
            statValue = Mathf.CeilToInt(Mathf.Max(0f, Mathf.Min(final, max)));
        }
        else if (_stat_type == StatType.Defense)
        {
            float final = myUnitStat + buffstat;
            // Defense, critical and tactic defense are percentages capped by the damage factors.
            // Tactic defense is forced to 100 when NonTacticTarget is active.
            float max = GameUtil.RateToPercent(1f - TableUtil.DamageFactor.MaxDefenseRate);
            statValue = Mathf.Max(0f, Mathf.Min(final, max));
        }
        else if (_stat_type == StatType.Critical)
        {
            float final = myUnitStat + buffstat;
            float max = GameUtil.RateToPercent(TableUtil.DamageFactor.MaxCriticalRate);
            statValue = Mathf.Max(0f, Mathf.Min(final, max));
        }
        else if (_stat_type == StatType.DefanseTatic)
        {
            if (GetBuffStatValue(StatType.NonTacticTarget) > 0f)
            {
                statValue = 100f;
            }
            else
            {
                float final = myUnitStat + buffstat;
                float max = GameUtil.RateToPercent(1f - TableUtil.DamageFactor.MaxTacticDefenseRate);
                statValue = Mathf.Max(0f, Mathf.Min(final, max));
            }
        }
        else
        {
            // Pierce and other stats are only floored at 0, with no cap.
            statValue = Mathf.Max(0f, myUnitStat + buffstat);
        }
        return statValue;
    }
}
