/*
 * Builds and runs the battle board. CreateTile reads a stage table row and a scene map and makes
 * one Tile_N per grid cell (5 by 3 by default). It marks each cell as a resource, forward base,
 * team base or default tile, and places the two soul orbs and the tile markers. Pawns are kept in
 * m_pawnList and tiles in m_tileList; nearly every query and marker method scans one of these
 * lists by coordinates, team or card table fields. coLoadPawnData, coAddPawn, MovePawn, DeadPawn
 * and the buff methods change pawns and tiles, and UpdateAura rebuilds aura buffs from scratch.
 * CreateTile must run before the marker and orb methods, because those objects are made there.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TBL.DataTable;
using static Net;
using TBL;
using static BattleNet;

/// <summary>
/// Reached through the static Instance property, which goes through BattlenetController rather than
/// a static field of this class.
/// </summary>
public class BoardManager : MonoBehaviour
{
    /// <summary>
    /// Found by path in CreateTile; while it is set, CreateTile returns at once, so the board is
    /// built only once.
    /// </summary>
    public GameObject m_mapObj;
    /// <summary>
    /// Orb animators made in CreateTile. Their "orb" and "goal" children are moved onto the team
    /// base portals, and PlayWinEffect gives the losing side's orb a "lose" trigger.
    /// </summary>
    public Animator m_soulOrb_mine;
    public Animator m_soulOrb_opponents;

    /// <summary>
    /// Shows the selected pawn and its move or attack range; created in CreateTile and used without
    /// a null check by HideMarker_Range.
    /// </summary>
    TileMarker_Select m_TileMarker_Select;

    /// <summary>
    /// Hover marker created in CreateTile; the ShowMarker_Hover overloads do nothing while it is
    /// null.
    /// </summary>
    TileMarker_Hover m_TileMarker_Hover;

    /// <summary>
    /// Placed once at the center tile and used by ShowMarker_TargetMagic for the vertical,
    /// horizontal and full area shapes.
    /// </summary>
    TileMarker_Target_Center m_TileMarker_Target_Center;

    /// <summary>
    /// Every pawn on the board. The buff, aura and lookup methods scan it. coAddPawn adds pawns,
    /// and coLoadPawnData and DeadPawn remove them.
    /// </summary>
    public List<Pawn> m_pawnList = new List<Pawn>();
    
    /// <summary>
    /// Grid size: tiles get x from 0 to MAX_TILE_X-1 and z from 0 to MAX_TILE_Z-1, so the defaults
    /// give 15 tiles and make (2, 1), used by CenterTile, the middle cell.
    /// </summary>
    public int MAX_TILE_X = 5;
    public int MAX_TILE_Z = 3;
    List<Tile_N> m_tileList = new List<Tile_N>();

    /// <summary>
    /// Last value passed to SetActiveStatusBars; coAddPawn applies it to pawns added later so they
    /// match the rest.
    /// </summary>
    bool m_activeStatusBars = true;
    /// <summary>
    /// Null when no BattlenetController exists, so callers outside a battle must check for null.
    /// </summary>
    public static BoardManager Instance
    {
        get
        {
            if (BattlenetController.Instance == null)
                return null;
            return BattlenetController.Instance.m_boardManager;
        }
    }
    // 1 보드 생성
    [SerializeField]
    public void CreateTile(Stage _tblStage, string _mapPath)
    {
        // A second call is ignored while a map object is set, so tiles, orbs and markers are not
        // created twice.
        if(m_mapObj != null)
        {
            return;
        }

        // Tiles from an earlier build are released and the list emptied before the new tiles are
        // added.
        m_tileList.ForEach(it => it.ExplicitDestroy());
        m_tileList.ClearAndDestroy();
        
        Transform sceneRoot = SoulzMain.Instance.GetSceneRoot();

        // The map is looked up by scene path; its children, named by the digits of x and z, mark
        // where each tile goes.
        m_mapObj = GameObject.Find(_mapPath);

        m_soulOrb_mine = SoulzFactory.Instance.CreateSoulOrb(true, sceneRoot);
        m_soulOrb_opponents = SoulzFactory.Instance.CreateSoulOrb(false, sceneRoot);
        // The orbs are rotated before their orb and goal children are placed below, so the world
        // positions set there are not moved by a later rotation of the parent.
        RotateOrb();

        BlurBehind.SetPause(false);
        for (int x = 0; x < MAX_TILE_X; x++)
        {
            for (int z = 0; z < MAX_TILE_Z; z++)
            {
                // The child name joins x and z with no separator: x=3, z=1 looks up "31". This
                // works only while both values are single digits.
                Transform tileTransform = m_mapObj.transform.FindChild<Transform>(string.Format("{0}{1}",x,z));

                // 타일 타입
                TileResType tileType = TileResType.Tile_Default;

                // 자원 타일 
                if ((_tblStage.AddResource1X == x && _tblStage.AddResource1Z == z) ||
                    (_tblStage.AddResource2X == x && _tblStage.AddResource2Z == z) ||
                    (_tblStage.AddResource3X == x && _tblStage.AddResource3Z == z) ||
                    _tblStage.AddResource4X == x && _tblStage.AddResource4Z == z)
                {
                    // Resource coordinates are checked first, so a cell listed as both a resource
                    // and a base counts as a resource. Because && binds tighter than ||, each of
                    // the four coordinate pairs is matched as a unit.
                    tileType = TileResType.Tile_AddResource;
                }
                // 재생성 타일
                else if ((_tblStage.ForwardBase1X == x && _tblStage.ForwardBase1Z == z) ||
                    (_tblStage.ForwardBase2X == x && _tblStage.ForwardBase2Z == z) ||
                    (_tblStage.ForwardBase3X == x && _tblStage.ForwardBase3Z == z) ||
                    _tblStage.ForwardBase4X == x && _tblStage.ForwardBase4Z == z)
                {
                    // Forward base and team base cells hide the map's own tile object; the Tile_N
                    // created below still takes that object's position.
                    tileType = TileResType.Tile_ForwardBase;
                    tileTransform.gameObject.SetActive(false);
                }
                // 진영 타일
                else if (_tblStage.Team1BaseX == x && _tblStage.Team1BaseZ == z)
                {
                    tileType = TileResType.Tile_TeamBase_1;
                    tileTransform.gameObject.SetActive(false);
                }
                else if (_tblStage.Team2BaseX == x && _tblStage.Team2BaseZ == z)
                {
                    tileType = TileResType.Tile_TeamBase_2;
                    tileTransform.gameObject.SetActive(false);
                }
                else
                {
                    tileType = TileResType.Tile_Default;
                }

                // Each tile is created as a child of the board and then moved to the position of
                // the map child found above.
                Tile_N tile = SoulzFactory.Instance.CreateTile_N( transform );
                tile.SetData(x, z, tileType, _tblStage);
                tile.transform.position = tileTransform.transform.position;

                // For a team base with a gate, the portal position becomes the home of that side's
                // orb and the goal of the other side's orb. Each orb keeps its own height.
                if (tile.GetTileType() == TileResType.Tile_TeamBase_1 ||
                    tile.GetTileType() == TileResType.Tile_TeamBase_2)
                {
                    if (tile.m_gate != null)
                    {
                        Vector3 pos = tile.m_gate.transform.Find("Portal").position;
                        // The tile's team decides which orb moves. For example, my base moves my
                        // orb onto its portal and sets the opponents' goal there.
                        if(tile.Team() == eTeam.MyTeam)
                        {
                            Vector3 src = m_soulOrb_mine.transform.Find("orb").position;

                            pos.y = src.y;
                            m_soulOrb_mine.transform.Find("orb").position = pos;
                            m_soulOrb_opponents.transform.Find("goal").position = pos;
                        }
                        else
                        {
                            pos.y = m_soulOrb_opponents.transform.Find("orb").position.y;
                            m_soulOrb_opponents.transform.Find("orb").position = pos;
                            m_soulOrb_mine.transform.Find("goal").position = pos;
                        }
                    }
                }
                // Tiles are added in x-major order: (0,0), (0,1), (0,2), (1,0) and so on. PickTile
                // tests them in this order.
                m_tileList.Add(tile);
            }
        }

        m_TileMarker_Select = SoulzFactory.Instance.CreateTileMarker_Select(transform);
        m_TileMarker_Hover = SoulzFactory.Instance.CreateTileMarker_Hover(transform);
        m_TileMarker_Target_Center = SoulzFactory.Instance.CreateTileMarker_Target_Center(transform);
        // The center marker is placed once, at CenterTile's position, after all tiles exist.
        m_TileMarker_Target_Center.transform.position = CenterTile().transform.position;
    }
    /// <summary>
    /// Needs both orbs to exist; CreateTile calls it right after creating them.
    /// </summary>
    public void RotateOrb()
    {
        BattlenetController.Instance.WorldRotate(m_soulOrb_mine.transform);
        BattlenetController.Instance.WorldRotate(m_soulOrb_opponents.transform);
    }
    /// <summary>
    /// Returns whatever PlayCameraAni returns for the chosen victory camera animation. Only the
    /// losing side's orb gets the "lose" trigger.
    /// </summary>
    public float PlayWinEffect( bool _win )
    {
        float aniLength = 0.0f;
        BattlenetWorldManager wm = BattlenetController.Instance.GetWorldManager();
        if( _win )
        {
            aniLength = wm.PlayCameraAni(BattlenetWorldManager.CamAniName.StageCamera_Animation_victory_mine);
            m_soulOrb_opponents.SetTrigger("lose");
        }
        else
        {
            aniLength = wm.PlayCameraAni(BattlenetWorldManager.CamAniName.StageCamera_Animation_victory_opponents);
			m_soulOrb_mine.SetTrigger("lose");
        }

        return aniLength;
    }
    /// <summary>
    /// Puts both orbs back to "idle". The null checks let this run before CreateTile or after the
    /// orbs are gone.
    /// </summary>
    public void StopWinEffect()
    {
        if (m_soulOrb_opponents != null)
        {
            m_soulOrb_opponents.SetTrigger("idle");
        }
        if (m_soulOrb_mine != null)
        {
            m_soulOrb_mine.SetTrigger("idle");
        }
    }
    public void ClearLastTrigger()
    {
        foreach (var pawn in m_pawnList.Iter())
        {
            pawn.ClearLastTrigger();
        }
    }
    /// <summary>
    /// The flag is stored as well as applied, so coAddPawn can give the same state to pawns created
    /// later.
    /// </summary>
    public void SetActiveStatusBars(bool _active)
    {
        m_activeStatusBars = _active;
        foreach (var pawn in m_pawnList.Iter())
        {
            pawn.SetActiveStatusBar(_active);
        }
    }
    /// <summary>
    /// Passes the old and new aura uid to every pawn's ChangeAuraUid.
    /// </summary>
    public void ChangeAuraUid_All( ulong _preUid, ulong _changeUid )
    {
        foreach (var pawn in m_pawnList.Iter())
        {
            pawn.ChangeAuraUid(_preUid, _changeUid);
        }
    }
    /// <summary>
    /// Rebuilds all aura effects in a fixed order. Traps are updated and every pawn's aura buffs
    /// are cleared. Auras are then spread to neighbours by area type, and stats are recalculated.
    /// Finally, auras that pawns report make their owners use the skill, and each use is logged.
    /// Returns true when at least one such skill was used. coAddPawn calls this after each pawn
    /// finishes loading.
    /// </summary>
    public bool UpdateAura()
    {
        foreach (var tile in m_tileList.Iter())
        {
            tile.UpdateTrap(true);
        }

        // Clearing every pawn before any aura is added makes this a full rebuild; buffs from pawns
        // that have since moved or died would otherwise remain.
        foreach(var pawn in m_pawnList.Iter())
        {
            pawn.ClearLastTrigger();
            pawn.ClearAuraBuffs();
        }

        // 자신을 시전자로하는 오라 스킬
        foreach (var pawn in m_pawnList.Iter())
        {
            // First pass: auras from GetAuraOrg_DoNotSkill act here only in the EnemyAround_4
            // shape; any other area type is skipped in this pass.
            AuraData aura = pawn.GetAuraOrg_DoNotSkill();
            if (aura == null)
            {
                continue;
            }

            // With an owner buff uid, IsDoNotUnitBuff blocks the aura; without one, IsDoNotSkill
            // blocks it. A BlockTile stat above zero blocks it in either case.
            if (aura.areaType == SkillAreaType.EnemyAround_4)
            {
                // 대상이 버프 상태
                if (aura.ownerBuffUid > 0 && pawn.IsDoNotUnitBuff())
                {
                    continue;
                }
                // 대상이 스킬 사용불가 상태
                else if(aura.ownerBuffUid <= 0 && pawn.IsDoNotSkill())
                {
                    continue;
                }
                // 대상이 타일 이벤트 발생 불가 상태
                else if(pawn.GetBuffStatValue(StatType.BlockTile) > 0.0f)
                {
                    continue;
                }

                List<Tile_N> findTileList = FindAroundTile(4, pawn.Data.x, pawn.Data.z);
                foreach (var tile in findTileList.Iter())
                {
                    Pawn targetPawn = tile.GetPawn();
                    if (targetPawn == null || targetPawn.Team() == pawn.Team())
                        continue;

                    // An enemy that holds an aura of this kind itself is not affected. Stats are
                    // recalculated right after each add, before the second pass runs.
                    if (targetPawn.GetAuraOrg_DoNotSkill() == null)
                    {
                        targetPawn.AddAuraBuff(aura);
                        targetPawn.CalAllAuraBuffStats();
                    }
                }
            }
        }

        // 오라 시전들
        foreach (var pawn in m_pawnList.Iter())
        {
            // Second pass, normal auras by shape. The enemy shapes buff opposing pawns on the 4 or
            // 8 around tiles. The MyAround shapes buff the caster itself, then allied pawns on the
            // 4 or 8 around tiles.
            var auraTargets = pawn.GetAuraOrg_Normal(SkillAreaType.EnemyAround_4);
            if(auraTargets.Count > 0)
            {
                List<Tile_N> findTileList = FindAroundTile(4, pawn.Data.x, pawn.Data.z);

                foreach (var tile in findTileList.Iter())
                {
                    Pawn targetPawn = tile.GetPawn();
                    if (targetPawn == null || targetPawn.Team() == pawn.Team())
                        continue;

                    targetPawn.AddAuraBuffs(auraTargets);
                }
            }

            auraTargets = pawn.GetAuraOrg_Normal(SkillAreaType.EnemyAround_8);
            if (auraTargets.Count > 0)
            {
                List<Tile_N> findTileList = FindAroundTile(8, pawn.Data.x, pawn.Data.z);

                foreach (var tile in findTileList.Iter())
                {
                    Pawn targetPawn = tile.GetPawn();
                    if (targetPawn == null || targetPawn.Team() == pawn.Team())
                        continue;

                    targetPawn.AddAuraBuffs(auraTargets);
                }
            }

            auraTargets = pawn.GetAuraOrg_Normal(SkillAreaType.MyAround_5);
            if (auraTargets.Count > 0)
            {
                pawn.AddAuraBuffs(auraTargets);

                List<Tile_N> findTileList = FindAroundTile(4, pawn.Data.x, pawn.Data.z);
                foreach (var tile in findTileList.Iter())
                {
                    Pawn targetPawn = tile.GetPawn();
                    // The team test is inverted here compared with the enemy shapes: only pawns on
                    // the caster's own team receive the aura.
                    if (targetPawn == null || targetPawn.Team() != pawn.Team())
                        continue;

                    targetPawn.AddAuraBuffs(auraTargets);
                }
            }
            
            auraTargets = pawn.GetAuraOrg_Normal(SkillAreaType.MyAround_9);
            if (auraTargets.Count > 0)
            {
                pawn.AddAuraBuffs(auraTargets);

                List<Tile_N> findTileList = FindAroundTile(8, pawn.Data.x, pawn.Data.z);
                foreach (var tile in findTileList.Iter())
                {
                    Pawn targetPawn = tile.GetPawn();
                    if (targetPawn == null || targetPawn.Team() != pawn.Team())
                        continue;

                    targetPawn.AddAuraBuffs(auraTargets);
                }
            }
        }

        // Third pass: every pawn recalculates stats and effects and reports auras. A report with
        // the same owner uid and skill tid as one already collected is dropped, so each owner
        // fires each skill once even when several pawns report it.
        List<AuraData> newAurs = new List<AuraData>();
        foreach (var pawn in m_pawnList.Iter())
        {
            pawn.CalAllAuraBuffStats();
            pawn.UpdateBuffEffect();
            List<AuraData> ary = pawn.UpdataAuraEffect();
            foreach (var aura in ary)
            {
                if( newAurs.Exists(x=>x.ownerUid == aura.ownerUid && x.skillTid == aura.skillTid) == false )
                {
                    newAurs.Add(aura);
                }
            }
        }

        foreach (var next in newAurs)
        {
            // Each collected aura makes its owner use the skill. A useSkill action carrying the
            // owner's uid and the skill tid is added to the battle history.
            var pawn = FindPawn(next.ownerUid);
            pawn.UseSkill(next.skillTid);
            // 로그 저장
            AP_useSkill a_useSkill = new AP_useSkill();
            a_useSkill.action = eActionPacketType.useSkill.ToString();
            a_useSkill.card_uid = pawn.Data.uid;
            a_useSkill.skill_tid = next.skillTid;
            BattleNetPacketManager.Instance.AddActionHistory(a_useSkill);
        }

        // Team indicators are refreshed once, after all stat changes are done.
        RefreshStatusUI();
        return newAurs.Count > 0;
    }
    /// <summary>
    /// Casts a ray from the world camera through the screen point and tests each tile's main
    /// collider, then its optional sub collider, in list order. Returns the first tile hit, which
    /// is not necessarily the nearest. With no hit it returns null and a default RaycastHit, so the
    /// out value is always set.
    /// </summary>
    public Tile_N PickTile(Vector3 screen_point, out RaycastHit hit_info)
    {
        Ray ray = SoulzMain.Instance.GetWorldCamera().ScreenPointToRay(screen_point);

        foreach (var tile in m_tileList.Iter())
        {
            if (tile.m_collider.Raycast(ray, out hit_info, float.MaxValue))
            {
                return tile;
            }

            if (tile.m_colliderSub != null && tile.m_colliderSub.Raycast(ray, out hit_info, float.MaxValue))
            {
                return tile;
            }
        }
        
        hit_info = new RaycastHit();
        return null;
    }
    /// <summary>
    /// Linear search by grid coordinates; returns null when no tile has them, for example outside
    /// the grid or before CreateTile.
    /// </summary>
    public Tile_N FindTile(int _x, int _z)
    {
        return m_tileList.Find(tile => tile.m_x == _x && tile.m_z == _z);
    }
    /// <summary>
    /// Tile_N.IsAround decides which tiles count as around for a given number. This file passes 4
    /// or 8 for auras and the pawn's attack range for attack targets.
    /// </summary>
    public List<Tile_N> FindAroundTile(int _aroundNum, int _sourceX, int _sourceZ)
    {
        return m_tileList.FindAll(tile => tile.IsAround(_aroundNum, _sourceX, _sourceZ));
    }
    /// <summary>
    /// (2, 1) is the middle of the default 5 by 3 grid.
    /// </summary>
    public Tile_N CenterTile()
    {
        return FindTile(2, 1);
    }

    /// <summary>
    /// Team 1 and team 2 map to the two team base tile types; any other value gives null.
    /// </summary>
    public Tile_N BaseTile(int _team)
    {
        if (_team == 1)
        {
            return m_tileList.Find(tile => tile.GetTileType() == TileResType.Tile_TeamBase_1);
        }
        else if (_team == 2)
        {
            return m_tileList.Find(tile => tile.GetTileType() == TileResType.Tile_TeamBase_2);
        }
        return null;
    }

    /// <summary>
    /// The three overloads differ only in where the marker goes: a given tile, a coordinate lookup,
    /// or the center tile.
    /// </summary>
    public void ShowMarker_Hover(eTileMarker_Hover _markerType, Tile_N _tile)
    {
        if (m_TileMarker_Hover != null)
        {
            m_TileMarker_Hover.ShowMarker(_markerType, _tile.transform.position);
        }
    }
    public void ShowMarker_Hover(eTileMarker_Hover _markerType, int _x, int _z)
    {
        if (m_TileMarker_Hover != null)
        {
            m_TileMarker_Hover.ShowMarker(_markerType, FindTile(_x, _z).transform.position);
        }
    }
    public void ShowMarker_HoverCenter(eTileMarker_Hover _markerType)
    {
        if (m_TileMarker_Hover != null)
        {
            m_TileMarker_Hover.ShowMarker(_markerType, CenterTile().transform.position);
        }
    }

    /// <summary>
    /// Runs only during my active turn. Every tile that accepts the card gets the summon marker;
    /// other tiles are left unchanged.
    /// </summary>
    public void ShowMarker_TargetSummon(CardData _cardData)
    {
        if (!BattlenetController.Instance.m_myUser.IsActiveTurn)
            return;

        if (_cardData == null)
            return;

        foreach (var tile in m_tileList)
        {
            if( tile.IsTargetSummon( _cardData ) )
            {
                tile.ShowMarker(eTileMarker_Target.TargetSummon);
            }
        }
    }

    // 좋은 기물을 찾는다.
    public List<Pawn> Collect_MySoloPawn(bool _isHero)
    {
        // Selects my pawns that are not coupled and whose HasHero result equals _isHero.
        return m_pawnList.FindAll(x => x.Team() == eTeam.MyTeam && x.IsCouple() == false && x.HasHero() == _isHero);
    }
    /// <summary>
    /// For each of the archer, rider and spear classes, sorts my matching solo pawns with
    /// GameUtil's hero or unit comparison and takes the first. A class with no such pawn leaves its
    /// out value null.
    /// </summary>
    public void GetBestPawns( out Pawn _Archer, out Pawn _Rider, out Pawn _Spear, bool _isHero )
    {
        _Archer = null;
        _Rider = null;
        _Spear = null;
        List<Pawn> myPawns = Collect_MySoloPawn(_isHero);
        // The cast gives the conditional operator a delegate type, because two bare method groups
        // give it no type to choose.
        System.Comparison<Pawn> sortMethod = _isHero ? (System.Comparison<Pawn>)GameUtil.BestPawnSort_Hero : GameUtil.BestPawnSort_Unit;
        if ( myPawns.Count > 0)
        {
            List<Pawn> archer = myPawns.FindAll(x=>x.m_jobClass == eJobClass.Archer);
            if( archer.Count > 0 )
            {
                archer.Sort(sortMethod);
                _Archer = archer.First();
            }

            List<Pawn> rider = myPawns.FindAll(x => x.m_jobClass == eJobClass.Rider);
            if( rider.Count > 0 )
            {
                rider.Sort(sortMethod);
                _Rider = rider.First();
            }

            List<Pawn> spear = myPawns.FindAll(x => x.m_jobClass == eJobClass.Spear);
            if( spear.Count > 0 )
            {
                spear.Sort(sortMethod);
                _Spear = spear.First();
            }
        }
    }
    // 카드가 사용가능한 타일들
    public List<Tile_N> Collect_TargetSummon(CardData _cardData)
    {
        // Returns an empty list, not null, for a null card.
        List<Tile_N> tileList = new List<Tile_N>();
        if (_cardData == null)
        {
            return tileList;
        }

        foreach (var tile in m_tileList)
        {
            if (tile.IsTargetSummon(_cardData))
            {
                tileList.Add(tile);
            }
        }
        return tileList;
    }
    // 소환가능한 이곳저곳
    public List<Tile_N> Collect_SummonEnableTile()
    {
        return m_tileList.FindAll(x => x.IsSummonEnable());
    }

    /// <summary>
    /// Tile target types 8 to 11 are treated as area shapes: every tile qualifies when
    /// Magic_TargetAllyType is 0, otherwise the tile's ally check decides. All other types ask each
    /// tile IsTargetCard for my team. A null card, or one not found in the table, gives an empty
    /// list.
    /// </summary>
    public List<Tile_N> Collect_TargetMagic(CardData _cardData)
    {
        List<Tile_N> tileList = new List<Tile_N>();
        if (_cardData == null)
        {
            return tileList;
        }

        Card tblCard = TableUtil.GetCard(_cardData);
        if (tblCard == null)
        {
            return tileList;
        }

        foreach (var tile in m_tileList)
        {
            if (tblCard.Magic_TargetTileType == 8 || tblCard.Magic_TargetTileType == 9 || tblCard.Magic_TargetTileType == 10 || tblCard.Magic_TargetTileType == 11)
            {
                if (tblCard.Magic_TargetAllyType == 0 ||
                    tile.IsSkillTargetAllyType(tblCard.Magic_TargetAllyType) == eCardTargetReturn.True)
                {
                    tileList.Add(tile);
                }
            }
            else
            {
                if (tile.IsTargetCard(tblCard, eTeam.MyTeam) == eCardTargetReturn.True)
                {
                    tileList.Add(tile);
                }
            }
        }

        return tileList;
    }
    /// <summary>
    /// Runs only during my active turn. Types 8, 9 and 10 show the vertical, horizontal or full
    /// center marker; the full marker uses its buff variant when the ally type is 1. Type 11 gets
    /// no center marker and goes through the per-tile IsTargetCard branch below, unlike in
    /// Collect_TargetMagic.
    /// </summary>
    public void ShowMarker_TargetMagic(CardData _cardData)
    {
        if (!BattlenetController.Instance.m_myUser.IsActiveTurn)
            return;
        if (_cardData == null)
            return;
        Card tblCard = TableUtil.GetCard(_cardData);
        if (tblCard == null)
            return;

        if (tblCard.Magic_TargetTileType == 8)
        {
            m_TileMarker_Target_Center.ShowMarker(eTileMarker_Target_Center.TargetMagic_Vertical);
        }
        else if (tblCard.Magic_TargetTileType == 9)
        {
            m_TileMarker_Target_Center.ShowMarker(eTileMarker_Target_Center.TargetMagic_Horizon);
        }
        else if (tblCard.Magic_TargetTileType == 10)
        {
            if (tblCard.Magic_TargetAllyType == 1)
            {
                m_TileMarker_Target_Center.ShowMarker(eTileMarker_Target_Center.TargetMagic_Full_Buff);
            }
            else
            {
                m_TileMarker_Target_Center.ShowMarker(eTileMarker_Target_Center.TargetMagic_Full);
            }
        }

        // Enhanced comes from any of my pawns having Enhanced_Tactic, divined from any enemy
        // having Divined_Tactic. Both are cleared unless TacticType is 1, so other cards always
        // get the normal strength marker.
        bool enhanced = HasEnhanced_Tactic();   // 강화
        bool divined = HasDivined_Tactic();  // 간파

        if (tblCard.TacticType != 1)
        {
            enhanced = false;
            divined = false;
        }

        foreach (var tile in m_tileList)
        {
            // 주변 사각형 또는 직선
            // 진형 대상의 상태는
            if (tblCard.Magic_TargetTileType == 8 || tblCard.Magic_TargetTileType == 9 || tblCard.Magic_TargetTileType == 10)
            {
                // Area cards mark only occupied tiles. Buff cards mark my pawns and attack cards
                // mark enemies. The strength marker follows enhanced and divined, and both
                // together give strongNweak.
                Pawn targetPawn = tile.GetPawn();
                if( targetPawn != null )
                {
                    eTargetMarkerType markerType = (eTargetMarkerType)tblCard.TargetMarkerType;
                    if (markerType == eTargetMarkerType.Buff && targetPawn.Team() == eTeam.MyTeam)
                    {
                        if (enhanced && divined)
                        {
                            tile.ShowMarker(eTileMarker_Target.TargetAttack_Tactic_strongNweak);
                        }
                        else if (enhanced)
                        {
                            tile.ShowMarker(eTileMarker_Target.TargetAttack_Tactic_strong);
                        }
                        else if (divined)
                        {
                            tile.ShowMarker(eTileMarker_Target.TargetAttack_Tactic_weak);
                        }
                        else
                        {
                            tile.ShowMarker(eTileMarker_Target.TargetAttack_Tactic_normal);
                        }
                    }
                    else if (markerType == eTargetMarkerType.Attack && targetPawn.Team() == eTeam.EnemyTeam)
                    {
                        if (enhanced && divined)
                        {
                            tile.ShowMarker(eTileMarker_Target.TargetAttack_Tactic_strongNweak);
                        }
                        else if (enhanced)
                        {
                            tile.ShowMarker(eTileMarker_Target.TargetAttack_Tactic_strong);
                        }
                        else if (divined)
                        {
                            tile.ShowMarker(eTileMarker_Target.TargetAttack_Tactic_weak);
                        }
                        else
                        {
                            tile.ShowMarker(eTileMarker_Target.TargetAttack_Tactic_normal);
                        }
                    }
                }
            }
            // 타겟이 지정된 형태는
            else if(tile.IsTargetCard( tblCard, eTeam.MyTeam ) == eCardTargetReturn.True)
            {
                // Single-target tiles get a strength marker plus a type marker. For TargetBy, a
                // tile holding my pawn gets the buff marker; any other tile, including an empty
                // one, gets the attack marker.
                if (enhanced && divined)
                {
                    tile.ShowMarker(eTileMarker_Target.TargetAttack_Tactic_strongNweak);
                }
                else if (enhanced)
                {
                    tile.ShowMarker(eTileMarker_Target.TargetAttack_Tactic_strong);
                }
                else if (divined)
                {
                    tile.ShowMarker(eTileMarker_Target.TargetAttack_Tactic_weak);
                }
                else
                {
                    tile.ShowMarker(eTileMarker_Target.TargetAttack_Tactic_normal);
                }

                eTargetMarkerType tagMarkerType = (eTargetMarkerType)tblCard.TargetMarkerType;
                if( tagMarkerType == eTargetMarkerType.Buff )
                {
                    tile.ShowMarker(eTileMarker_Target.TargetMagic_Buff);
                }
                else if (tagMarkerType == eTargetMarkerType.Attack)
                {
                    tile.ShowMarker(eTileMarker_Target.TargetAttack);
                }
                else if (tagMarkerType == eTargetMarkerType.TargetBy)
                {
                    // 아군에게 선택이면, 비프 타겟으로 간다.
                    if(tile.GetPawn() != null && tile.GetPawn().Team() == eTeam.MyTeam)
                    {
                        tile.ShowMarker(eTileMarker_Target.TargetMagic_Buff);
                    }
                    // 적군이면, 일반
                    else
                    {
                        tile.ShowMarker(eTileMarker_Target.TargetAttack);
                    }
                }
			}
            // 모두, 자리바꾸기 - 마법 대상
            else if (tblCard.Magic_TargetType > 0)
            {
                // For other cards with a magic target type, pawns that pass the ally check and are
                // non-tactic targets get the immune marker. A pawn that has Gods_Shield also calls
                // UseSkill(20).
                Pawn pawn = tile.GetPawn();
                if (pawn != null && pawn.IsSkillTargetAllyType(tblCard.Magic_TargetAllyType, eTeam.MyTeam) == eCardTargetReturn.True)
                {
                    if (pawn.IsNonTacticTarget())
                    {
                        if (pawn.HasSkill(eSkillTid.Gods_Shield))
                        {
                            pawn.UseSkill(20);
                        }

                        tile.ShowMarker(eTileMarker_Target.TargetImmune);
                    }
                }
            }
        }
    }

    /// <summary>
    /// True when any pawn on my team has Enhanced_Tactic.
    /// </summary>
    public bool HasEnhanced_Tactic()
    {
        return m_pawnList.Exists(x => x.Team() == eTeam.MyTeam && x.HasSkill(eSkillTid.Enhanced_Tactic) == true);
    }
    /// <summary>
    /// Checks the enemy team, not mine: true when any enemy pawn has Divined_Tactic.
    /// </summary>
    public bool HasDivined_Tactic()
    {
        return m_pawnList.Exists(x => x.Team() == eTeam.EnemyTeam && x.HasSkill(eSkillTid.Divined_Tactic) == true);
    }

    /// <summary>
    /// For area types 8 to 10, the card has a target when the ally type is 0 or any pawn passes the
    /// ally check. Otherwise, any tile that passes IsTargetCard for my team counts, and type 11
    /// also takes this tile path.
    /// </summary>
    public bool HasCardTaget(CardData _cardData)
    {
        if (_cardData == null)
            return false;

        Card tblCard = TableUtil.GetCard(_cardData);
        if ( tblCard == null )
            return false;

        if (tblCard.Magic_TargetTileType == 8
            || tblCard.Magic_TargetTileType == 9
            || tblCard.Magic_TargetTileType == 10)
        {
            if (tblCard.Magic_TargetAllyType == 0)
            {
                return true;
            }
            else
            {
                return m_pawnList.Exists(x => x.IsSkillTargetAllyType(tblCard.Magic_TargetAllyType, eTeam.MyTeam) == eCardTargetReturn.True);
            }
        }

        return m_tileList.Exists(item=>item.IsTargetCard( tblCard, eTeam.MyTeam ) == eCardTargetReturn.True);
    }

    /// <summary>
    /// Uses the same test as ShowMarker_TargetSummon but stops at the first accepting tile.
    /// </summary>
    public bool HasCardSummon(CardData _cardData)
    {
        if (_cardData == null)
            return false;

        return m_tileList.Find(item=>item.IsTargetSummon( _cardData )) != null;
    }
    
    /// <summary>
    /// Each bool and list pair shares one filter. The bool form stops at the first match; the list
    /// form collects all my pawns that can move, or that can attack.
    /// </summary>
    public bool HasMovePawn()
    {
        return m_pawnList.Exists(x => x.CanMoveEnable() && x.Team() == eTeam.MyTeam);
    }
    public List<Pawn> HasMovePawnList()
    {
        return m_pawnList.FindAll(x => x.CanMoveEnable() && x.Team() == eTeam.MyTeam);
    }
    public bool HasAttackPawn()
    {
        return m_pawnList.Exists(x => x.CanAttackEnable() && x.Team() == eTeam.MyTeam);
    }
    public List<Pawn> HasAttackPawnList()
    {
        return m_pawnList.FindAll(x => x.CanAttackEnable() && x.Team() == eTeam.MyTeam);
    }
    /// <summary>
    /// An enemy pawn gets only the opponent select marker. My pawn gets the select marker and then,
    /// only on my active turn, a move range marker if it can move, otherwise an attack range marker
    /// if it can attack. Only ranges 4, 8 and 12 have markers; any other range shows none.
    /// </summary>
    public void ShowMarker_SelectPawn(Pawn _selectedPawn)
    {
        if(_selectedPawn == null)
        {
            return;
        }
        Tile_N tile = FindTile(_selectedPawn.Data.x, _selectedPawn.Data.z);
        if(tile == null)
        {
            return;
        }

        if (_selectedPawn.Team() == eTeam.EnemyTeam)
        {
            m_TileMarker_Select.ShowMarker(eTileMarker_Select.SelectOpponent, tile.transform.position);
        }
        else if(_selectedPawn.Team() == eTeam.MyTeam)
        {
            m_TileMarker_Select.ShowMarker(eTileMarker_Select.SelectPawn, tile.transform.position);

            if (!BattlenetController.Instance.m_myUser.IsActiveTurn)
                return;

            if (_selectedPawn.CanMove())
            {
                int range = _selectedPawn.GetRange_Move();
                if (range == 4)
                {
                    m_TileMarker_Select.ShowMarker(eTileMarker_Select.RangeMove_4, tile.transform.position);
                }
                else if (range == 8)
                {
                    m_TileMarker_Select.ShowMarker(eTileMarker_Select.RangeMove_8, tile.transform.position);
                }
                else if (range == 12)
                {
                    m_TileMarker_Select.ShowMarker(eTileMarker_Select.RangeMove_12, tile.transform.position);
                }
            }
            else if (_selectedPawn.CanAttack())
            {
                int range = _selectedPawn.GetRange_Attack();
                if (range == 4)
                {
                    m_TileMarker_Select.ShowMarker(eTileMarker_Select.RangeAttack_4, tile.transform.position);
                }
                else if (range == 8)
                {
                    m_TileMarker_Select.ShowMarker(eTileMarker_Select.RangeAttack_8, tile.transform.position);
                }
                else if (range == 12)
                {
                    m_TileMarker_Select.ShowMarker(eTileMarker_Select.RangeAttack_12, tile.transform.position);
                }
            }

            // Attack targets are marked separately from the range marker, so a pawn that can both
            // move and attack shows its move range together with its attack targets.
            if (_selectedPawn.CanAttack())
            {
                List<Tile_N> findList = FindAroundTile(_selectedPawn.GetRange_Attack(), _selectedPawn.Data.x, _selectedPawn.Data.z);
                foreach (var tile2 in findList.Iter())
                {
                    if (_selectedPawn.IsAttackTile(tile2))
                    {
                        tile2.ShowMarker(eTileMarker_Target.TargetAttack_Normal);
                    }
                }
            }
        }
    }
    /// <summary>
    /// The null checks let this run before CreateTile. The single-marker hide methods below have no
    /// such checks and need CreateTile to have run.
    /// </summary>
    public void HideMarkerAll()
    {
        if (m_TileMarker_Select != null)
        {
            m_TileMarker_Select.HideMarkerAll();
        }
        if (m_TileMarker_Hover != null)
        {
            m_TileMarker_Hover.HideMarkerAll();
        }
        if (m_TileMarker_Target_Center != null)
        {
            m_TileMarker_Target_Center.HideMarkerAll();
        }
        foreach (var tile in m_tileList.Iter())
        {
            tile.HideMarkerAll();
        }
    }
    public void HideMarker_Range()
    {
        m_TileMarker_Select.HideMarkerAll();
    }
    public void HideMarker_Hover()
    {
        m_TileMarker_Hover.HideMarkerAll();
    }
    public void HideMarker_Target()
    {
        m_TileMarker_Target_Center.HideMarkerAll();

        foreach (var tile in m_tileList.Iter())
        {
            tile.HideMarkerAll();
        }
    }
    /// <summary>
    /// Tiles stay in place; each one is reset through ClearTile.
    /// </summary>
    public void ClearTiles()
    {
        foreach (var tile in m_tileList.Iter())
        {
            tile.ClearTile();
        }
    }
    /// <summary>
    /// Each tile gets the buffs whose coordinates match its own, or an empty list when none match.
    /// A buff with coordinates outside the grid reaches no tile.
    /// </summary>
    public void SetTileBuffs( List< BattleNet.TileBuff > _tileBuffs )
    {
        foreach (var tile in m_tileList.Iter())
        {
            List<BattleNet.TileBuff> findList = _tileBuffs.FindAll(buff => buff.x == tile.m_x && buff.z == tile.m_z );
            tile.SetBuffs(findList);
        }
    }

    /// <summary>
    /// Needs a tile at the buff's coordinates, since FindTile's result is used directly.
    /// </summary>
    public void AddTileBuff(BattleNet.TileBuff _tileBuff)
    {
        Tile_N tile = FindTile(_tileBuff.x, _tileBuff.z);
        tile.AddBuff(_tileBuff, true);
    }
    /// <summary>
    /// Pawns are searched before tiles, and the search stops at the first holder that removes the
    /// uid. Returns false when no holder does.
    /// </summary>
    public bool RemoveBuff(int _buffUid, bool _isSkill)
    {
        foreach( var pawn in m_pawnList.Iter() )
        {
            if (pawn.RemoveBuff(_buffUid, _isSkill))
            {
                return true;
            }
        }

        foreach (var tile in m_tileList.Iter())
        {
            if (tile.RemoveBuff(_buffUid, _isSkill))
            {
                return true;
            }
        }

        return false;
    }
    /// <summary>
    /// Scans pawns in list order; FindPawnBuff below uses the same scan but returns the buff
    /// instead of the pawn.
    /// </summary>
    public Pawn FindBuffHasPawn(int _buffUid)
    {
        foreach (var pawn in m_pawnList.Iter())
        {
            BattleNet.Buff buff = pawn.FindBuff(_buffUid);
            if (buff != null)
            {
                return pawn;
            }
        }

        return null;
    }
    public BattleNet.Buff FindPawnBuff(int _buffUid)
    {
        foreach (var pawn in m_pawnList.Iter())
        {
            BattleNet.Buff buff = pawn.FindBuff(_buffUid);
            if (buff != null)
            {
                return buff;
            }
        }

        return null;
    }
    /// <summary>
    /// Same first-match scan as FindPawnBuff, run over tiles.
    /// </summary>
    public TileBuff FindTileBuff(int _buffUid)
    {
        foreach (var tile in m_tileList.Iter())
        {
            TileBuff buff = tile.FindBuff(_buffUid);
            if (buff != null)
            {
                return buff;
            }
        }

        return null;
    }
    
    public void ReflashTeamColor()
    {
        foreach (var tile in m_tileList.Iter())
        {
            tile.ReflashTeamColor();
        }
    }
    /// <summary>
    /// Returns the tile's ActiveBuff result; needs a tile at (_x, _z).
    /// </summary>
    public float ActiveTileBuff(int _buffUid, int _x, int _z)
    {
        Tile_N tile = FindTile(_x, _z);
        return tile.ActiveBuff(_buffUid);
    }
    /// <summary>
    /// Brings m_pawnList in line with the given card list. Pawns whose uid is not in the list are
    /// removed and destroyed first. Then each card is loaded in order: a new uid plays the summon
    /// trigger and waits 0.5 seconds before the next card, while a known uid is updated with no
    /// wait.
    /// </summary>
    public IEnumerator coLoadPawnData(List<Net.CardData> _bards)
    {
        List<Pawn> deleteList = new List<Pawn>();
        foreach (var pawn in m_pawnList.Iter())
        {
            if (_bards.Exists(x => x.uid == pawn.Data.uid) == false)
            {
                deleteList.Add(pawn);
            }
        }

        // Dropped pawns are removed before any card loads, so coAddPawn's lookup by position
        // cannot reuse one of them.
        foreach (var pawn in deleteList.Iter())
        {
            m_pawnList.Remove(pawn);
            pawn.ExplicitDestroy();
            Destroy(pawn.gameObject);
        }

        foreach (var board in _bards.Iter())
        {
            if (m_pawnList.Exists(x => x.Data.uid == board.uid) == false)
            {
                yield return Util.StartSafeCoroutine(this, coAddPawn(board, (pawn) =>
                {
                    pawn.SetAniTrigger(CharacterTrigger.summon);
                }));
                yield return new WaitForSeconds(0.5f);
            }
            else
            {
                yield return Util.StartSafeCoroutine(this, coAddPawn(board, null));
            }
        }
    }
    /// <summary>
    /// Looks up the pawn by uid, then by the card's position, and only then creates a new inactive
    /// pawn and adds it to the list. A card with a new uid on an occupied tile therefore reuses the
    /// pawn already there.
    /// </summary>
    public IEnumerator coAddPawn(CardData _cardData, System.Action<Pawn> _complateAction)
    {
        Pawn pawn = m_pawnList.Find(item => item.Data.uid == _cardData.uid);
        if (pawn == null)
        {
            pawn = m_pawnList.Find(item => item.Data.x == _cardData.x && item.Data.z == _cardData.z);
            if(pawn == null)
            {
                pawn = SoulzFactory.Instance.CreatePawn( transform );
                pawn.gameObject.SetActive(false);
                m_pawnList.Add(pawn);
            }
        }

        if (pawn != null)
        {
            Tile_N tile = FindTile(_cardData.x, _cardData.z);
            pawn.transform.position = tile.transform.position;

            // A pawn placed on a forward base claims that base for the card's team.
            if (tile.GetTileType() == TileResType.Tile_ForwardBase)
            {
                tile.SetRegenTeam(_cardData.team, true);
            }

            // Team 1 faces +90 degrees about Y; any other team value faces -90.
            if (_cardData.team == 1)
            {
                pawn.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
            }
            else
            {
                pawn.transform.rotation = Quaternion.Euler(0f, -90f, 0f);
            }

            // The pawn is shown, and auras rebuilt, only when coSetData runs its callback, so
            // UpdateAura sees the new card data.
            yield return Util.StartSafeCoroutine(this, pawn.coSetData(_cardData, () =>
            {
                pawn.gameObject.SetActive(true);
                UpdateAura();
            }));
        }

        // Applies the board's stored status bar state, then runs the optional callback, such as
        // the summon trigger from coLoadPawnData.
        pawn.SetActiveStatusBar(m_activeStatusBars);

        if (_complateAction != null)
        {
            _complateAction(pawn);
        }
    }
    /// <summary>
    /// Both FindPawn overloads return the first match in list order, or null.
    /// </summary>
    public Pawn FindPawn(ulong _uid)
    {
        return m_pawnList.Find(x => x.Data.uid == _uid);
    }
    public Pawn FindPawn(int _x, int _z)
    {
        return m_pawnList.Find(x => x.Data.x == _x && x.Data.z == _z);
    }
    /// <summary>
    /// When nothing matches, both overloads pass a null pawn on, and the Pawn overload then only
    /// refreshes the select mode.
    /// </summary>
    public void DeadPawn(ulong _uid, bool _playAni)
    {
        var pawn = FindPawn(_uid);
        DeadPawn(pawn, _playAni);
    }
    public void DeadPawn(int _x, int _z, bool _playAni )
    {
        var pawn = FindPawn(_x, _z);
        DeadPawn(pawn, _playAni);
    }

    /// <summary>
    /// Deselects the pawn if it is the selected one and removes it from the list at once, so later
    /// scans skip it. It then plays the death animation or calls RateDestroy. SelectModeRefresh
    /// runs even for a null pawn.
    /// </summary>
    public void DeadPawn(Pawn _pawn, bool _playAni = false)
    {
        if (_pawn != null)
        {
            if (BattlenetController.Instance.m_selectedPawn == _pawn)
            {
                BattlenetController.Instance.DeSelect();
            }

            m_pawnList.Remove(_pawn);

            if (_playAni)
            {
                _pawn.PlayDead();
            }
            else
            {
                _pawn.RateDestroy();
            }
        }

        BattlenetController.Instance.SelectModeRefresh();
    }
    /// <summary>
    /// Moves the pawn, records its move turn, and claims a forward base target for the pawn's team.
    /// Selection is cleared if this pawn was selected. The uid must belong to a pawn on the board.
    /// </summary>
    public void MovePawn(ulong _uid, int _target_x, int _target_z, int _moveTurn)
    {
        var pawn = FindPawn(_uid);
        pawn.Move(_target_x, _target_z);
        pawn.SetMoveTurn(_moveTurn);

        Tile_N tile = FindTile(_target_x, _target_z);
        if (tile.GetTileType() == TileResType.Tile_ForwardBase)
        {
            tile.SetRegenTeam(pawn.Data.team, true);
        }


        if (BattlenetController.Instance.m_selectedPawn == pawn)
        {
            BattlenetController.Instance.DeSelect();
        }
    }
    /// <summary>
    /// Returns the pawn's AddBuff result; the uid must match a pawn on the board.
    /// </summary>
    public float AddPawnBuff(ulong _target_uid, BattleNet.Buff _Buff)
    {
        var pawn = FindPawn(_target_uid);
        return pawn.AddBuff(_Buff);
    }
    /// <summary>
    /// Refreshes only the team indicators, once per pawn.
    /// </summary>
    public void RefreshStatusUI()
    {
        foreach (var pawn in m_pawnList.Iter())
        {
            pawn.RefreshTeamIndicator();
        }
    }
    /// <summary>
    /// Destroys the map and both orbs, then releases and clears pawns and tiles. It needs the orbs
    /// that CreateTile made.
    /// </summary>
    public void ExplicitDestroy()
    {
        Destroy(m_mapObj);
        Destroy(m_soulOrb_mine.gameObject);
        Destroy(m_soulOrb_opponents.gameObject);

        m_pawnList.ForEach(it => it.ExplicitDestroy());
        m_tileList.ForEach(it => it.ExplicitDestroy());
        m_pawnList.ClearAndDestroy();
        m_tileList.ClearAndDestroy();
    }
    /// <summary>
    /// Unlike ExplicitDestroy, this keeps the map, orbs and tiles. Pawns are destroyed and each
    /// tile is cleared, ready for a new pawn load.
    /// </summary>
    public void ClearBoard()
    {
        m_pawnList.ForEach(it => it.ExplicitDestroy());
        m_pawnList.ClearAndDestroy();
        ClearTiles();
    }
}
