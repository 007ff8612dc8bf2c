/*
 * A board tile component that stores its grid coordinates, tile type and owning team, and tracks
 * the buffs placed on it. It also answers whether a summon or card may target it. InitOnce must
 * run before any buff with an effect arrives, because AddBuffReal uses the EffectController it
 * adds. SetData then sizes the colliders, spawns the tile's resource objects and applies team
 * colours. Buffs enter through SetBuffs or AddBuff: enemy-owned traps are held in a hidden list
 * until UpdateTrap or ActiveBuff releases them, and the other buffs go into m_tileBuffs, each with
 * an optional attached effect object keyed by buff_uid. RemoveBuff, ClearTile and ExplicitDestroy
 * tear this state down, while the targeting queries combine the tile type, its buffs and the pawn
 * that BoardManager reports at the tile's coordinates.
 */
using UnityEngine;
using System.Collections.Generic;
using static BattleNet;
using TBL;
using TBL.DataTable;

public class Tile_N : MonoBehaviour
{
    /// <summary>
    /// Grid column, -1 until SetData runs; SetData treats columns 0 and 4 as the board's outer
    /// edges and gives them wider colliders.
    /// </summary>
    public int m_x = -1;
    /// <summary>
    /// Grid row, -1 until SetData runs; SetData compares it with the opponent-side row index to
    /// decide whether the tile gets the extra vertical collider.
    /// </summary>
    public int m_z = -1;

    /// <summary>
    /// Second collider, created only for tiles on the opponent-side row; it is a vertical plane of
    /// zero depth along z, standing on one edge of the tile.
    /// </summary>
    public BoxCollider m_colliderSub;
    /// <summary>
    /// Visible buffs on the tile; HasBuff, FindBuff and both stat methods read only this list.
    /// </summary>
    [SerializeField] List<TileBuff> m_tileBuffs = new List<TileBuff>();

    /// <summary>
    /// Attached effect objects keyed by buff_uid, parented to this tile; RemoveBuff and
    /// ExplicitDestroy destroy them.
    /// </summary>
    Dictionary<int, GameObject> m_tileBuffEffects = new Dictionary<int, GameObject>();
    /// <summary>
    /// Enemy-owned trap buffs kept out of m_tileBuffs, so they spawn no effects and never count
    /// toward HasBuff or the stat sums.
    /// </summary>
    List<TileBuff> m_hideTraps = new List<TileBuff>();

    public BoxCollider m_collider;
    public GameObject m_dropItem;

    /// <summary>
    /// Raw team number; SetData sets 1 or 2 for team base tiles, and Team() turns it into an eTeam.
    /// </summary>
    int m_regenTeam;

    /// <summary>
    /// Stays null until InitOnce adds the component.
    /// </summary>
    EffectController m_effectController = null;
    TileResType m_tileResType;

    // 自軍の駐屯地 ゲート判断のため
    public GameObject m_gate;
    /// <summary>
    /// Blue and Red child objects of the base resource; ReflashTeamColor shows at most one of them.
    /// </summary>
    public GameObject m_Team_My;
    public GameObject m_Team_Enemy;

    TileMarker_Target m_TileMarker_Target = null;
    /// <summary>
    /// Set by InitOnce so that repeated calls do not create a second marker or EffectController.
    /// </summary>
    bool is_inited = false;

    public TileResType GetTileType()
    {
        return m_tileResType;
    }

    /// <summary>
    /// Safe to call more than once; it must run before AddBuffReal, which calls m_effectController
    /// without a null check.
    /// </summary>
    public void InitOnce()
    {
        if (is_inited)
        {
            return;
        }

        m_TileMarker_Target = SoulzFactory.Instance.CreateTileMarker_Target(transform);
        m_effectController = gameObject.AddComponent<EffectController>();

        is_inited = true;
    }


    public List<TileBuff> TileBuffs {
        get { return m_tileBuffs; }
    }

    /// <summary>
    /// Sets the coordinates and type, builds the colliders, spawns the resource objects for the
    /// tile type and renames the GameObject; InitOnce is a separate step.
    /// </summary>
    public void SetData(int _x, int _z, TileResType _tileResType, TBL.DataTable.Stage _tblStage)
    {
        m_x = _x;
        m_z = _z;
        m_tileResType = _tileResType;

        // Reuses a BoxCollider already on the object and adds one only when none exists.
        m_collider = gameObject.GetComponent<BoxCollider>();
        if (m_collider == null)
        {
            m_collider = gameObject.AddComponent<BoxCollider>();
        }

        // When the local user's Team is 1 the opponent-side row is z = 2; for any other team value
        // it is z = 0.
        int opTeamIndex = 2;
        if (BattlenetController.Instance.m_myUser.Team != 1)
        {
            opTeamIndex = 0;
        }

        if (m_z == opTeamIndex)
        {
            // Sign that sends the sub collider to the far edge: row 2 gives +1, so the centre sits
            // at z = +2.5; row 0 gives -1, so it sits at z = -2.5, which is half the 5-unit tile
            // depth in each case.
            float flag = -1;
            if (opTeamIndex == 2)
            {
                flag = 1;
            }

            // Sub Set
            if (m_colliderSub == null)
            {
                // The new child sits at the tile's local origin, so the collider centres set below
                // are measured from the tile itself.
                var subGameObject = new GameObject();
                subGameObject.transform.SetParent(transform);
                subGameObject.transform.localPosition = Vector3.zero;
                m_colliderSub = subGameObject.AddComponent<BoxCollider>();
            }

            // Edge columns stretch to a width of 6.5 and shift the centre outward by 0.75. For x =
            // 0 the span is -0.75 ± 3.25, giving -4.0 to 2.5, so the inner edge still meets its
            // neighbour at 2.5 and the extra 1.5 lies outside the board.
            if (m_x == 0)
            {
                // Multiplying 0 by flag leaves the z centre at 0 for either side; only the sub
                // collider actually uses flag.
                m_collider.center = new Vector3(-0.75f, 0.01f, 0f * flag);
                m_collider.size = new Vector3(6.5f, 0f, 5f);

                // The sub collider has a height of 2.5 and is centred at y 1.25, so it covers y 0
                // to 2.5 as a wall of zero depth along the tile edge.
                m_colliderSub.center = new Vector3(-0.75f, 1.25f, 2.5f * flag);
                m_colliderSub.size = new Vector3(6.5f, 2.5f, 0f);
            }
            else if (m_x == 4)
            {
                // Mirror of column 0: a centre of +0.75 with half-width 3.25 spans -2.5 to 4.0.
                m_collider.center = new Vector3(0.75f, 0.01f, 0f * flag);
                m_collider.size = new Vector3(6.5f, 0f, 5f);

                m_colliderSub.center = new Vector3(0.75f, 1.25f, 2.5f * flag);
                m_colliderSub.size = new Vector3(6.5f, 2.5f, 0f);
            }
            else
            {
                m_collider.center = new Vector3(0f, 0.01f, 0f * flag);
                m_collider.size = new Vector3(5f, 0f, 5f);

                m_colliderSub.center = new Vector3(0f, 1.25f, 2.5f * flag);
                m_colliderSub.size = new Vector3(5f, 2.5f, 0f);
            }
        }
        else
        {
            // Rows away from the opponent side get only a flat 5 by 5 collider of zero height,
            // raised 0.01 above the tile; an existing m_colliderSub is left as it is.
            m_collider.center = new Vector3(0f, 0.01f, 0f);
            m_collider.size = new Vector3(5f, 0f, 5f);
        }

        // Only forward bases and team bases keep their spawned object here, because only those
        // carry the Blue and Red team-colour children.
        GameObject tileBase = null;
        switch (m_tileResType)
        {
            case TileResType.Tile_AddResource:
                SoulzFactory.Instance.CreateTileRes(transform, m_tileResType, _tblStage);
                break;
            case TileResType.Tile_ForwardBase:
                tileBase = SoulzFactory.Instance.CreateTileRes(transform, m_tileResType, _tblStage);
                break;
            case TileResType.Tile_TeamBase_1:
                {
                    // Team base 1 belongs to team 1; the gate is created for that team using the
                    // union value looked up for it.
                    m_regenTeam = 1;
                    tileBase = SoulzFactory.Instance.CreateTileRes(transform, m_tileResType, _tblStage);
                    int union = BattlenetController.Instance.FindUserUnion(m_regenTeam);
                    m_gate = SoulzFactory.Instance.CreateTileGate(transform, m_regenTeam, union);
                }
                break;
            // Same as team base 1, but for team 2.
            case TileResType.Tile_TeamBase_2:
                {
                    m_regenTeam = 2;
                    tileBase = SoulzFactory.Instance.CreateTileRes(transform, m_tileResType, _tblStage);
                    int union = BattlenetController.Instance.FindUserUnion(m_regenTeam);
                    m_gate = SoulzFactory.Instance.CreateTileGate(transform, m_regenTeam, union);
                }
                break;
            case TileResType.Tile_Default:
                break;
        }

        // A resource tile or default tile leaves tileBase null, so it keeps no colour objects and
        // SetRegenTeam is not called here.
        if (tileBase != null)
        {
            // The spawned base is expected to contain children named Blue and Red.
            m_Team_My = tileBase.transform.Find("Blue").gameObject;
            m_Team_Enemy = tileBase.transform.Find("Red").gameObject;

            // For a forward base m_regenTeam keeps its current value, which is 0 on a new
            // component, and the default _viewUI of true can show the in-foot grid UI.
            SetRegenTeam(m_regenTeam);
        }

        name = Util.Format("tile_{0}_{1}_{2}", m_x, m_z, _tileResType.ToString());
    }

    /// <summary>
    /// Stores the team and recolours the tile; only forward bases can also show a UI helper, chosen
    /// by the resulting side.
    /// </summary>
    public void SetRegenTeam(int _team, bool _viewUI = true)
    {
        m_regenTeam = _team;

        if (m_tileResType == TileResType.Tile_ForwardBase)
        {
            if (_viewUI)
            {
                // MyTeam shows the A grid helper and EnemyTeam shows the B one; any other team
                // value shows neither.
                if (Team() == eTeam.MyTeam)
                {
                    UIBattleSkillGrid_A_New.ShowUIHelper(eBattleGridType.InFoot, 0, 0);
                }
                else if (Team() == eTeam.EnemyTeam)
                {
                    UIBattleSkillGrid_B_New.ShowUIHelper(eBattleGridType.InFoot, 0, 0);
                }
            }
        }

        ReflashTeamColor();
    }

    /// <summary>
    /// Blue is shown only for MyTeam and Red only for EnemyTeam, so a tile of any other team shows
    /// neither; missing colour objects are skipped.
    /// </summary>
    public void ReflashTeamColor()
    {
        if (m_Team_My != null)
        {
            m_Team_My.SetActive(Team() == eTeam.MyTeam);
        }
        if (m_Team_Enemy != null)
        {
            m_Team_Enemy.SetActive(Team() == eTeam.EnemyTeam);
        }
    }

    /// <summary>
    /// Adds a batch without cast effects and then runs UpdateTrap once, so the DeathMark check sees
    /// the whole batch before any hidden trap is released.
    /// </summary>
    public void SetBuffs(List<TileBuff> _buffs)
    {
        foreach (var _tileBuff in _buffs.Iter())
        {
            AddBuff(_tileBuff, false);
        }
        // Passing false here keeps released traps from firing their cast effect during the batch
        // load.
        UpdateTrap(false);
    }

    /// <summary>
    /// A hidden trap stays hidden only while m_tileBuffs holds a DeathMark buff with the same
    /// group_uid; every other hidden trap moves to the visible list.
    /// </summary>
    public void UpdateTrap(bool _cast=true)
    {
        // The traps are collected first and removed in a second loop, so m_hideTraps is not
        // changed while it is being enumerated.
        var activeTraps = new List<TileBuff>();
        foreach (var trap in m_hideTraps.Iter())
        {
            var overlap = m_tileBuffs.Exists(x => x.buff_tid == (int)eBuffTid.DeathMark && x.group_uid == trap.group_uid);
            if (!overlap)
            {
                activeTraps.Add(trap);
            }
        }

        foreach(var activeTrap in activeTraps.Iter())
        {
            m_hideTraps.Remove(activeTrap);
            // Goes straight to AddBuffReal, bypassing AddBuff's enemy-trap check, which would
            // otherwise hide the trap again.
            AddBuffReal(activeTrap, _cast);
        }
    }

    /// <summary>
    /// Any trap-type buff whose owner team resolves to EnemyTeam is stored hidden and gets no
    /// effect; everything else goes through AddBuffReal.
    /// </summary>
    public void AddBuff(TileBuff _tileBuff, bool _cast=true)
    {
        if (eBuffTid.Trap.CompareBuffTid(_tileBuff.buff_tid) && BattlenetController.Instance.WhereTeam(_tileBuff.owner_team) == eTeam.EnemyTeam)
        {
            m_hideTraps.Add(_tileBuff);
            return;
        }
        AddBuffReal(_tileBuff, _cast);
    }

    public void AddBuffReal(TileBuff _tileBuff, bool _cast)
    {
        // A buff id with no table row is dropped: it is not stored, and no effect is fired.
        TBL.DataTable.Buff tblBuff = Container<TBL.DataTable.BuffManager, TBL.DataTable.Buff, int>.GetData(_tileBuff.buff_tid);
        if (tblBuff == null)
        {
            return;
        }

        // RenewType 0 replaces an earlier buff: the first stored buff matching this tid is
        // removed, which fires its deactivate effect, not its remove effect.
        if (tblBuff.RenewType == 0)
        {
            eBuffTid buffTid = (eBuffTid)_tileBuff.buff_tid;
            TileBuff findBuff = m_tileBuffs.Find(x => buffTid.CompareBuffTid(x.buff_tid));
            if (findBuff != null)
            {
                RemoveBuff(findBuff.buff_uid, false);
            }
        }

        // The buff is stored before the effect checks, so a local DeathMark is still tracked even
        // though it returns early below.
        m_tileBuffs.Add(_tileBuff);
        
        // 別途動的にバフを追加のため
        if (_tileBuff.buff_tid == (int)eBuffTid.DeathMark && BattlenetController.Instance.IsLocalUser(_tileBuff.owner_team))
        {
            return;
        }

        // The cast effect is a one-shot play and depends on _cast; the attach effect below is kept
        // for the buff's lifetime.
        if (tblBuff.EffectCastID > 0)
        {
            if (_cast)
            {
                m_effectController.FireEffect(tblBuff.EffectCastID);
            }
        }

        if (tblBuff.EffectAttachID > 0)
        {
            // Only one attached effect is kept per buff_uid; a repeated uid keeps its existing
            // effect object.
            if (!m_tileBuffEffects.ContainsKey(_tileBuff.buff_uid))
            {
                GameObject tileBuffEffect = m_effectController.FireEffect(tblBuff.EffectAttachID);
                if (tileBuffEffect != null)
                {
                    // 타일이 회전할 수 있어서 로컬 정규화 해줌.
                    tileBuffEffect.transform.SetParent(transform, false);
                    // The effect is parented with worldPositionStays false and then given a zero
                    // local offset and rotation, so it sits at the tile centre and turns with the
                    // tile.
                    tileBuffEffect.transform.localRotation = Quaternion.identity;
                    tileBuffEffect.transform.localPosition = Vector3.zero;

                    // 포탈은 Gate 위치로 조정
                    if (eBuffTid.ResRequest.CompareBuffTid(tblBuff.ID))
                    {
                        // The world position is moved to the gate's Portal child; this relies on
                        // m_gate, which SetData creates only on team base tiles.
                        tileBuffEffect.transform.position = m_gate.transform.Find("Portal").position;
                    }
                    // Only an effect that was actually created is registered, so a null result
                    // leaves no dictionary entry.
                    m_tileBuffEffects.Add(_tileBuff.buff_uid, tileBuffEffect);
                }
            }
        }
    }

    // 타일에 뿌려진 모든 효과를 제거하는 곳
    public void ClearTile()
    {
        // Hidden traps are dropped without any effect, while each visible buff goes through
        // RemoveBuff and fires its deactivate effect.
        RemoveItemBox();

        m_hideTraps.Clear();
        // RemoveBuff removes entries from m_tileBuffs, so the loop walks a copy of the list
        // instead of the live list.
        var baseTileBuffs = new List<TileBuff>();
        baseTileBuffs.AddRange(m_tileBuffs);
        foreach(var tileBuff in baseTileBuffs)
        {
            RemoveBuff(tileBuff.buff_uid, false);
        }
        baseTileBuffs.Clear();
    }

    /// <summary>
    /// Returns true when the uid is found in either list. For a visible buff, _isSkill chooses the
    /// remove effect (true) or the deactivate effect (false).
    /// </summary>
    public bool RemoveBuff(int _buffUid, bool _isSkill)
    {
        // 우선순위 m_tileBuffs에서 찾기
        TileBuff findBuff = FindBuff(_buffUid);
        if (findBuff != null)
        {
            GameObject removeBuffEffect = null;
            m_tileBuffEffects.TryGetValue(_buffUid, out removeBuffEffect);

            // 타일의 자식으로 등록된 버프
            if (removeBuffEffect !=null)
            {
                Destroy(removeBuffEffect);
                m_tileBuffEffects.Remove(_buffUid);
            }

            // effect activate
            int effectID = 0;
            // The table lookup is not null-checked; buffs reach m_tileBuffs only after
            // AddBuffReal's own lookup has succeeded.
            if (_isSkill)
                effectID = Container<TBL.DataTable.BuffManager, TBL.DataTable.Buff, int>.GetData(findBuff.buff_tid).EffectRemoveID;
            else
                effectID = Container<TBL.DataTable.BuffManager, TBL.DataTable.Buff, int>.GetData(findBuff.buff_tid).EffectDeactivateID;

            // An effect ID of 0 or less means no effect; otherwise it is fired in world space at
            // the tile position rather than parented to the tile.
            if (effectID > 0)
            {
                // 타일 효과는 월드 이펙트 호출
                EffectInstance.Instance.FireWorld(effectID, transform.position, default(Quaternion));
            }

            m_tileBuffs.Remove(findBuff);

            return true;
        }

        // 2순위 트랩 찾기
        TileBuff hideTrap = m_hideTraps.Find(x => x.buff_uid == _buffUid);
        if (hideTrap != null)
        {
            m_hideTraps.Remove(hideTrap);
            return true;
        }

        return  false;
    }

    /// <summary>
    /// Searches only the visible buffs; hidden traps are not found here.
    /// </summary>
    public TileBuff FindBuff( int _buffUid )
    {
        return m_tileBuffs.Find(x => x.buff_uid == _buffUid);
    }

    /// <summary>
    /// Compares the tid exactly, while the eBuffTid overload matches through CompareBuffTid.
    /// </summary>
    public bool HasBuff( int _buffTid )
    {
        return m_tileBuffs.Exists(x => x.buff_tid == _buffTid);
    }

    public bool HasBuff(eBuffTid _buffTid)
    {
        return m_tileBuffs.Exists(x => _buffTid.CompareBuffTid(x.buff_tid));
    }

    /// <summary>
    /// Looks for the uid in the visible list first and then in the hidden traps. A hidden trap
    /// found here is removed from hiding but not added to m_tileBuffs. Trap and Ignition buffs fire
    /// their activate effect at the tile and return the table's post-effect delay; any other buff,
    /// or an unknown uid, returns 0.
    /// </summary>
    public float ActiveBuff( int _buffUid )
    {
        TileBuff findBuff = FindBuff(_buffUid);
        if (findBuff == null)
        {
            findBuff = m_hideTraps.Find(x => x.buff_uid == _buffUid);
            if (findBuff != null)
            {
                m_hideTraps.Remove(findBuff);
            }
        }

        if (findBuff != null)
        {
            if (eBuffTid.Trap.CompareBuffTid(findBuff.buff_tid) ||
                eBuffTid.Ignition.CompareBuffTid(findBuff.buff_tid))
            {
                TBL.DataTable.Buff buff = Container<TBL.DataTable.BuffManager, TBL.DataTable.Buff, int>.GetData(findBuff.buff_tid);
                EffectInstance.Instance.FireWorld(buff.EffectActivateID, transform.position, default(Quaternion));
                return buff.DelayAfterEffectActivate;
            }
        }
        return 0.0f;
    }

    /// <summary>
    /// The marker methods do nothing until InitOnce has created the marker.
    /// </summary>
    public void ShowMarker(eTileMarker_Target _markerType)
    {
        if (m_TileMarker_Target != null)
        {
            m_TileMarker_Target.ShowMarker(_markerType);
        }
    }

    public void HideMarker(eTileMarker_Target _markerType)
    {
        if (m_TileMarker_Target != null)
        {
            m_TileMarker_Target.HideMarker(_markerType);
        }
    }

    public void HideMarkerAll()
    {
        if (m_TileMarker_Target != null)
        {
            m_TileMarker_Target.HideMarkerAll();
        }
    }

    // 반응 외 타일 정보 헬퍼
    public Pawn GetPawn()
    {
        // Looks up the pawn on this tile by its grid coordinates; null means the tile is empty.
        return BoardManager.Instance.FindPawn(m_x, m_z);
    }

    /// <summary>
    /// An empty tile never counter-attacks; otherwise the pawn decides for the given target cell.
    /// </summary>
    public bool EnabledCounterAttack(int _targetX, int _targetZ)
    {
        Pawn pc = GetPawn();
        if (pc == null)
        {
            return false;
        }

        return pc.EnabledCounterAttack(_targetX, _targetZ);
    }

    /// <summary>
    /// Turns the stored raw team number into the local player's view of the team.
    /// </summary>
    public eTeam Team()
    {
        return BattlenetController.Instance.WhereTeam(m_regenTeam);
    }

    /// <summary>
    /// The checks run in order: null card, missing table row, magic card, then a tile block from
    /// BlockTile buffs. An occupied tile accepts only an own, non-coupled pawn whose HasHero
    /// differs from the card's hero flag, and then only if the job class matches or any of the
    /// three skills is Summon. For example, a hero card on an own soldier-only pawn of the same
    /// class returns true. An empty tile follows the same base and SummonTile rule as
    /// IsSummonEnable.
    /// </summary>
    public bool IsTargetSummon(Net.CardData _cardData)
    {
        if (_cardData == null)
        {
            return false;
        }

        var tblCard = TableUtil.GetCard(_cardData);
        if (tblCard == null)
        {
            return false;
        }

        if (DefineValue.IsMagic(_cardData.tid))
        {
            return false;
        }

        if (GetBuffStatValue(StatType.BlockTile) > 0)
        {
            return false;
        }

        Pawn pc = GetPawn();
        if (pc)
        {
            if (pc.Team() == eTeam.MyTeam && !pc.IsCouple())
            {
                if (DefineValue.IsHero(_cardData.tid) != pc.HasHero())
                {
                    if (tblCard.GetJobClass() == pc.m_jobClass || _cardData.skill1_tid == (int)eSkill.Summon || 
                        _cardData.skill2_tid == (int)eSkill.Summon || _cardData.skill3_tid == (int)eSkill.Summon)
                    {
                        return true;
                    }
                }
            }
        }
        else
        {
            // Team bases and forward bases accept a summon only when they belong to MyTeam.
            if (m_tileResType == TileResType.Tile_TeamBase_1 ||
                m_tileResType == TileResType.Tile_TeamBase_2 ||
                m_tileResType == TileResType.Tile_ForwardBase)
            {
                return Team() == eTeam.MyTeam;
            }

            // Any other empty tile needs a buff with a non-zero SummonTile value placed by the
            // local user; only the first such buff is checked.
            TileBuff summonFind = GetBuffStatHasBuff(StatType.SummonTile);
            if (summonFind != null)
            {
                return BattlenetController.Instance.IsLocalUser(summonFind.owner_team);
            }
        }

        return false;
    }

    /// <summary>
    /// The same rule as IsTargetSummon uses for an empty tile, except that the pawn is ignored: a
    /// block buff refuses, a base needs MyTeam, and otherwise a local SummonTile buff is needed.
    /// </summary>
    public bool IsSummonEnable()
    {
        if (GetBuffStatValue(StatType.BlockTile) > 0)
        {
            return false;
        }

        if (m_tileResType == TileResType.Tile_TeamBase_1 ||
            m_tileResType == TileResType.Tile_TeamBase_2 ||
            m_tileResType == TileResType.Tile_ForwardBase)
        {
            return Team() == eTeam.MyTeam;
        }

        TileBuff summonFind = GetBuffStatHasBuff(StatType.SummonTile);
        if (summonFind != null)
        {
            return BattlenetController.Instance.IsLocalUser(summonFind.owner_team);
        }

        return false;
    }

    /// <summary>
    /// Magic_TargetType above 0 takes precedence and needs a pawn on the tile; otherwise
    /// Magic_TargetTileType decides, and False is returned when neither is set or no case matches.
    /// </summary>
    public eCardTargetReturn IsTargetCard(Card _tblCard, eTeam _team)
    {
        if (_tblCard.Magic_TargetType > 0)
        {
            Pawn pc = GetPawn();
            if (pc != null)
            {
                if (pc.IsNonTacticTarget())
                {
                    return eCardTargetReturn.Immune;
                }

                // The unit type is checked only after the ally check returns True; a failed ally
                // check returns its own reason, and target types not listed below also return that
                // True.
                var flag = pc.IsSkillTargetAllyType(_tblCard.Magic_TargetAllyType, _team);
                if (flag == eCardTargetReturn.True)
                {
                    switch ((SkillTargetType)_tblCard.Magic_TargetType)
                    {
                        case SkillTargetType.Soldier:
                            {
                                if (!pc.HasHero())
                                {
                                    return eCardTargetReturn.True;
                                }
                                else
                                {
                                    // A Soldier card needs a pawn without a hero; the special
                                    // return value tells the caller why the pawn was refused.
                                    return eCardTargetReturn.TargetType_Soldier;
                                }
                            }
                        case SkillTargetType.Hero:
                            {
                                if (pc.HasHero())
                                {
                                    return eCardTargetReturn.True;
                                }
                                else
                                {
                                    return eCardTargetReturn.TargetType_Hero;
                                }
                            }
                        case SkillTargetType.AllUnit:
                            return eCardTargetReturn.True;
                        case SkillTargetType.Chain_Lightning:
                            return eCardTargetReturn.True;
                        case SkillTargetType.Without_EnemyBaseTile:
                            if (GetTileType() == TileResType.Tile_TeamBase_1 || 
                                GetTileType() == TileResType.Tile_TeamBase_2)
                            {
                                if (Team() == eTeam.EnemyTeam)
                                {
                                    // Only enemy team bases are refused; own bases and all other
                                    // tiles are allowed.
                                    return eCardTargetReturn.NoUseBaseTile;
                                }
                            }
                            return eCardTargetReturn.True;
                    }
                }
                return flag;
            }
            else
            {
                return eCardTargetReturn.NoUnit;
            }
        }
        else if (_tblCard.Magic_TargetTileType > 0)
        {
            // For a buff that may be applied only once, a tile that already carries the same tid
            // is rejected.
            var buffData = Container<TBL.DataTable.BuffManager, TBL.DataTable.Buff, int>.GetData(_tblCard.Buff_ID);
            if (buffData != null && buffData.RenewType == (int)eBuffRenewType.Once)
            {
                if (HasBuff(buffData.ID))
                    return eCardTargetReturn.False;
            }

            var mtt = (eMagic_TargetTileType)_tblCard.Magic_TargetTileType;
            switch (mtt)
            {
                case eMagic_TargetTileType.SelectVertTile:
                case eMagic_TargetTileType.SelectHoriTile:
				case eMagic_TargetTileType.All_Tile:
                case eMagic_TargetTileType.All_One_Tile:
                    {
                        return eCardTargetReturn.True;
                    }
                case eMagic_TargetTileType.BaseTile:
                    if (m_tileResType == TileResType.Tile_TeamBase_1 || m_tileResType == TileResType.Tile_TeamBase_2)
                    {
                        // This overload checks against eTeam.MyTeam rather than the _team
                        // argument.
                        var specialMagicEnableFlag = IsSkillTargetAllyType(_tblCard.Magic_TargetAllyType);
                        if (specialMagicEnableFlag == eCardTargetReturn.True)
                        {
                            return eCardTargetReturn.True;
                        }
                    }
                    return eCardTargetReturn.NoBaseTile;
                case eMagic_TargetTileType.EmptyTile:
                    // An empty tile here means a non-team-base tile with no pawn; forward bases
                    // and resource tiles qualify.
                    if (m_tileResType != TileResType.Tile_TeamBase_1 &&
                        m_tileResType != TileResType.Tile_TeamBase_2 &&
                        GetPawn() == null)
                    {
                        return eCardTargetReturn.True;
                    }
                    return eCardTargetReturn.NoEmptyTile;
                case eMagic_TargetTileType.ResourceTile:
                    if (m_tileResType == TileResType.Tile_AddResource)
                    {
                        var specialMagicEnableFlag = IsSkillTargetAllyType(_tblCard.Magic_TargetAllyType);
                        if (specialMagicEnableFlag == eCardTargetReturn.True)
                        {
                            return eCardTargetReturn.True;
                        }
                    }
                    return eCardTargetReturn.NoResTile;
                case eMagic_TargetTileType.ForwardTile:
                    if (m_tileResType == TileResType.Tile_ForwardBase)
                    {
                        var specialMagicEnableFlag = IsSkillTargetAllyType(_tblCard.Magic_TargetAllyType);
                        if (specialMagicEnableFlag == eCardTargetReturn.True)
                        {
                            return eCardTargetReturn.True;
                        }
                    }
                    return eCardTargetReturn.NoFowardBaseTile;
                case eMagic_TargetTileType.OnPlayerTile:
                    {
                        Pawn opPc = GetPawn();
                        if (opPc != null)
                        {
                            // The pawn's own ally check decides; the tile's ownership plays no
                            // part.
                            return opPc.IsSkillTargetAllyType(_tblCard.Magic_TargetAllyType, _team);
                        }
                        return eCardTargetReturn.NoUnit;
                    }
                case eMagic_TargetTileType.EmptyTile_WithUnit_WithBaseTile:
                    {
                        // Trap placement follows IsTrapEnable and reports TrapDisable when it
                        // fails.
                        if (IsTrapEnable(_team))
                        {
                            return eCardTargetReturn.True;
                        }
                        return eCardTargetReturn.TrapDisable;
                    }
                case eMagic_TargetTileType.EmptyTile_WithUnit_WithBaseTile_2:
                    {
                        // The neighbour rule is the same as IsTrapEnable's, but an occupied
                        // non-base tile is also accepted when the pawn belongs to _team and the
                        // card ID equals T08.
                        if (m_tileResType != TileResType.Tile_TeamBase_1 && m_tileResType != TileResType.Tile_TeamBase_2)
                        {
                            Pawn basePc = GetPawn();
                            if (basePc == null)
                            {
                                List<Tile_N> findTiles = BoardManager.Instance.FindAroundTile((int)eAroundNumber.MooreNeighborhood1, m_x, m_z);
                                foreach (Tile_N findTile in findTiles)
                                {
                                    if (findTile.GetTileType() == TileResType.Tile_TeamBase_1 || findTile.GetTileType() == TileResType.Tile_TeamBase_2)
                                    {
                                        if (findTile.Team() == _team)
                                        {
                                            return eCardTargetReturn.True;
                                        }
                                    }

                                    Pawn aroundPc = findTile.GetPawn();
                                    if (aroundPc != null && aroundPc.Team() == _team)
                                    {
                                        return eCardTargetReturn.True;
                                    }
                                }
                            }
                            else
                            {
                                if (basePc.Team() == _team && _tblCard.ID == (int)eSkill.T08)
                                {
                                    return eCardTargetReturn.True;
                                }
                            }
                        }
                        // Team bases, and tiles that fail both rules, report StrongholdDisable.
                        return eCardTargetReturn.StrongholdDisable;
                    }
                case eMagic_TargetTileType.Without_EnemyBaseTile:
                    if (GetTileType() == TileResType.Tile_TeamBase_1 ||
                        GetTileType() == TileResType.Tile_TeamBase_2)
                    {
                        if (Team() == eTeam.EnemyTeam)
                        {
                            return eCardTargetReturn.NoUseBaseTile;
                        }
                    }
                    return eCardTargetReturn.True;
            }
        }

        return eCardTargetReturn.False;
    }

    /// <summary>
    /// True only for an empty tile that is not a team base and has, in its Moore neighbourhood,
    /// either a team base of _team or a _team pawn. A forward base counts as an ordinary tile here.
    /// </summary>
    public bool IsTrapEnable(eTeam _team)
    {
        if (m_tileResType != TileResType.Tile_TeamBase_1 &&
            m_tileResType != TileResType.Tile_TeamBase_2 &&
            GetPawn() == null)
        {
            List<Tile_N> findTiles = BoardManager.Instance.FindAroundTile((int)eAroundNumber.MooreNeighborhood1, m_x, m_z);
            foreach (Tile_N findTile in findTiles)
            {
                // 거점, 기지화 및 자신의 팀 여부 확인
                if (findTile.GetTileType() == TileResType.Tile_TeamBase_1 || findTile.GetTileType() == TileResType.Tile_TeamBase_2)
                {
                    if (findTile.Team() == _team)
                    {
                        return true;
                    }
                }

                Pawn aroundPc = findTile.GetPawn();
                if (aroundPc != null && aroundPc.Team() == _team)
                {
                    return true;
                }
            }
        }

        return false;
    }

    public bool IsAroundTeamPawn(int _around, eTeam _team)
    {
        // 자신의 팀으로 확인하기 / 어차피 다른 팀 타일이라면 검색도 안됨.
        return BoardManager.Instance.FindAroundTile(_around, m_x, m_z).Exists(findTile => findTile.GetPawn() != null && findTile.GetPawn().Team() == _team);
    }

    /// <summary>
    /// Uses MyTeam as the reference team; IsTargetCard's tile cases rely on this overload.
    /// </summary>
    public eCardTargetReturn IsSkillTargetAllyType(int _skillTargetAllyType)
    {
        return IsSkillTargetAllyType((eTargetAllyType)(_skillTargetAllyType), eTeam.MyTeam); 
    }

    public eCardTargetReturn IsSkillTargetAllyType(int _skillTargetAllyType, eTeam _team)
    {
        return IsSkillTargetAllyType((eTargetAllyType)(_skillTargetAllyType), _team);
    }

    /// <summary>
    /// An occupied tile defers to its pawn; only an empty tile is judged by the tile's own Team().
    /// </summary>
    public eCardTargetReturn IsSkillTargetAllyType(eTargetAllyType _skillTargetAllyType, eTeam _team)
    {
        Pawn pc = GetPawn();
        if (pc != null)
        {
            return pc.IsSkillTargetAllyType(_skillTargetAllyType, _team);
        }

        switch (_skillTargetAllyType)
        {
            case eTargetAllyType.MyTeam:
                {
                    if (Team() == _team)
                    {
                        return eCardTargetReturn.True;
                    }
                    else
                    {
                        return eCardTargetReturn.AllyType_MyTeam;
                    }
                }
            case eTargetAllyType.OpponentTeam:
                // OpponentTeam needs a tile that has an owner, not NoneUser, and whose owner
                // differs from _team; unowned tiles report AllyType_EnemyTeam.
                if (Team() != eTeam.NoneUser && Team() != _team)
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

        // Ally types not handled above return False.
        return eCardTargetReturn.False;
    }

    public bool IsAround(int _aroundNum, int _targetX, int _targetZ)
    {
        // Delegates to the shared neighbourhood test, using this tile's coordinates as the centre.
        return Util.IsAround(_aroundNum, m_x, m_z, _targetX, _targetZ);
    }

    // 아이템 박스 생성 / 현재 보드 시스템상에선 주울 수 있는 조건이
    // 반드시 기사일 필요가 없기 때문에 대원도 생성하여 추후 BoardManager에서 조건을 체크함.
    public void AddItemBox(int _itemGrade)
    {
        if (m_dropItem == null)
        {
            // A tile holds at most one drop box; further calls keep the existing box.
            m_dropItem = SoulzFactory.Instance.CreateItemDropBox(transform);
        }
    }

    public void RemoveItemBox()
    {
        if (m_dropItem != null)
        {
            // The reference is cleared after Destroy so that a later AddItemBox creates a new box.
            Destroy(m_dropItem);
            m_dropItem = null;
        }
    }

    /// <summary>
    /// Adds up the chosen table column over the visible buffs only, skipping buffs with no table
    /// row. For example, buffs with Defense 5 and -2 give 3. Cost and any type not listed return 0.
    /// </summary>
    public float GetBuffStatValue(StatType _type)
    {
        float result = 0.0f;
        foreach (TileBuff buff in m_tileBuffs)
        {
            TBL.DataTable.Buff tblBuff = Container<TBL.DataTable.BuffManager, TBL.DataTable.Buff, int>.GetData(buff.buff_tid);
            if (tblBuff == null)
            {
                continue;
            }

            switch (_type)
            {
                case StatType.Attack:
                    result += tblBuff.AttackPower;
                    break;
                case StatType.Defense:
                    result += tblBuff.Defense;
                    break;
                case StatType.Critical:
                    result += tblBuff.CriticalRate;
                    break;
                case StatType.Pierce:
                    result += tblBuff.PierceDefense;
                    break;
                case StatType.DefanseTatic:
                    result += tblBuff.SpellResist;
                    break;
                case StatType.Cost:
                    break;
                case StatType.BlockTile:
                    result += tblBuff.BlockTile;
                    break;
                case StatType.SummonTile:
                    result += tblBuff.SummonTile;
                    break;
                case StatType.DoNotMove:
                    result += tblBuff.DoNotMove;
                    break;
                case StatType.DoNotAttack:
                    result += tblBuff.DoNotAttack;
                    break;
                case StatType.NonTacticTarget:
                    result += tblBuff.NonTacticTarget;
                    break;
                case StatType.DoNotUnitBuff:
                    result += tblBuff.DoNotUnitBuff;
                    break;
                case StatType.DoNotSkill:
                    result += tblBuff.DoNotSkill;
                    break;
                case StatType.HideAwaken:
                    result += tblBuff.HideAwaken;
                    break;
            }
        }
        
        return result;
    }

    /// <summary>
    /// Returns the first visible buff, in insertion order, whose chosen column is non-zero. Attack,
    /// Cost, DoNotUnitBuff, DoNotSkill and unlisted types always return null.
    /// </summary>
    public TileBuff GetBuffStatHasBuff(StatType _type)
    {
        foreach (TileBuff buff in m_tileBuffs)
        {
            TBL.DataTable.Buff tblBuff = Container<TBL.DataTable.BuffManager, TBL.DataTable.Buff, int>.GetData(buff.buff_tid);
            if (tblBuff == null)
            {
                continue;
            }

            switch (_type)
            {
                case StatType.Attack:
                    break;
                case StatType.Defense:
                    if (tblBuff.Defense != 0)
                        return buff;
                    break;
                case StatType.Critical:
                    if (tblBuff.CriticalRate != 0)
                        return buff;
                    break;
                case StatType.Pierce:
                    if (tblBuff.PierceDefense != 0)
                        return buff;
                    break;
                case StatType.DefanseTatic:
                    if (tblBuff.SpellResist != 0)
                        return buff;
                    break;
                case StatType.Cost:
                    break;
                case StatType.BlockTile:
                    if (tblBuff.BlockTile != 0)
                        return buff;
                    break;
                case StatType.SummonTile:
                    if (tblBuff.SummonTile != 0)
                        return buff;
                    break;
                case StatType.DoNotMove:
                    if (tblBuff.DoNotMove != 0)
                        return buff;
                    break;
                case StatType.DoNotAttack:
                    if (tblBuff.DoNotAttack != 0)
                        return buff;
                    break;
                case StatType.NonTacticTarget:
                    if (tblBuff.NonTacticTarget != 0)
                        return buff;
                    break;
                case StatType.DoNotUnitBuff:
                    break;
                case StatType.DoNotSkill:
                    break;
            }
        }

        return null;
    }

    /// <summary>
    /// Destroys only the attached effect objects and clears their map; both buff lists are left
    /// unchanged.
    /// </summary>
    public void ExplicitDestroy()
    {
        foreach(GameObject tileEffect in m_tileBuffEffects.Values) {
            // The null check skips entries whose effect object has already been destroyed, which
            // Unity reports as null.
            if (tileEffect != null)
                Destroy(tileEffect);
        }
        m_tileBuffEffects.Clear();
    }
}
